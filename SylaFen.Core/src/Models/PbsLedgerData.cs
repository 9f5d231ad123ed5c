namespace SylaFen.Core.Models;

/// <summary>
/// Sale and purchase balances carried in plus the combined ledger rows.
/// </summary>
public class PbsLedgerData
{
    public decimal BaseSale { get; set; }
    public decimal BasePurchase { get; set; }
    public List<PbsLedgerRow> Rows { get; set; } = new();
}
