/*
 * Bundles PrevBalance, which defaults to 0, with Lines and Pays, which start as empty lists rather
 * than null.
 */
namespace SylaFen.Core.Models;

public class CarSaleLedgerData
{
    public decimal PrevBalance { get; set; }
    public List<SaleLedgerLine> Lines { get; set; } = new();
    public List<CarLedgerPayRow> Pays { get; set; } = new();
}
