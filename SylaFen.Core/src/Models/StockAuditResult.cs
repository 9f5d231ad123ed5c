namespace SylaFen.Core.Models;

/// <summary>
/// Stock audit rows with a count and the book, counted and purchase amount totals.
/// </summary>
public class StockAuditResult
{
    public IReadOnlyList<StockAuditRow> Rows { get; set; } = Array.Empty<StockAuditRow>();
    public int TotalCount { get; set; }
    public decimal TotalHunAmt { get; set; }
    public decimal TotalSilAmt { get; set; }
    public decimal TotalBuAmt { get; set; }
}
