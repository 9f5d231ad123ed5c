namespace SylaFen.Core.Models;

/// <summary>
/// Asset stock rows with their count and amount total.
/// </summary>
public class AssetStockResult
{
    public IReadOnlyList<AssetStockRow> Rows { get; set; } = Array.Empty<AssetStockRow>();
    public int TotalCount { get; set; }
    public decimal TotalAmt { get; set; }
}
