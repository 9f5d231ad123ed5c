namespace SylaFen.Core.Models;

/// <summary>
/// Balance carried in plus the sales ledger lines.
/// </summary>
public class SaleLedgerData
{
    public decimal PrevBalance { get; set; }
    public List<SaleLedgerLine> Lines { get; set; } = new();
}
