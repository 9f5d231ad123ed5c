namespace SylaFen.Core.Models;

/// <summary>
/// Monthly stock (or adjustment) rows with their count and amount total.
/// </summary>
public class MonthlyStockResult
{
    public IReadOnlyList<MonthlyStockRow> Rows { get; set; } = Array.Empty<MonthlyStockRow>();
    public int TotalCount { get; set; }
    public decimal TotalAmt { get; set; }
}
