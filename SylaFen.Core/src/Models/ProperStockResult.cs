namespace SylaFen.Core.Models;

/// <summary>
/// Proper-level stock rows with their count and purchase amount total.
/// </summary>
public class ProperStockResult
{
    public IReadOnlyList<ProperStockRow> Rows { get; set; } = Array.Empty<ProperStockRow>();
    public int TotalCount { get; set; }
    public decimal TotalBuAmt { get; set; }
}
