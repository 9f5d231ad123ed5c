namespace SylaFen.Core.Models;

/// <summary>
/// Stock survey rows with their count.
/// </summary>
public class StockSurveyResult
{
    public IReadOnlyList<StockSurveyRow> Rows { get; set; } = Array.Empty<StockSurveyRow>();
    public int TotalCount { get; set; }
}
