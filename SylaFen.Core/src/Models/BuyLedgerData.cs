namespace SylaFen.Core.Models;

/// <summary>
/// Balance carried in plus the purchase ledger lines.
/// </summary>
public class BuyLedgerData
{
    public decimal PrevBalance { get; set; }
    public List<BuyLedgerLine> Lines { get; set; } = new();
}
