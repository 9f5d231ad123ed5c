namespace SylaFen.Core.Models;

/// <summary>
/// Procurement stock rows with their count and amount total.
/// </summary>
public class ProcurementStockResult
{
    public IReadOnlyList<ProcurementStockRow> Rows { get; set; } = Array.Empty<ProcurementStockRow>();
    public int TotalCount { get; set; }
    public decimal TotalAmt { get; set; }
}
