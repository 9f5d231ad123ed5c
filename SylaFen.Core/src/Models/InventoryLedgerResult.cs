namespace SylaFen.Core.Models;

/// <summary>
/// Inventory ledger rows with their count; no amount total.
/// </summary>
public class InventoryLedgerResult
{
    public IReadOnlyList<InventoryLedgerRow> Rows { get; set; } = Array.Empty<InventoryLedgerRow>();
    public int TotalCount { get; set; }
}
