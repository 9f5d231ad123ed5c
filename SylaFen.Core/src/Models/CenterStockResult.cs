namespace SylaFen.Core.Models;

/// <summary>
/// Centre line stock rows with their count.
/// </summary>
public class CenterStockResult
{
    public IReadOnlyList<CenterStockRow> Rows { get; set; } = Array.Empty<CenterStockRow>();
    public int TotalCount { get; set; }
}
