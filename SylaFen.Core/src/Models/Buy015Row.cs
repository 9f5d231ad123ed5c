namespace SylaFen.Core.Models;

/// <summary>
/// Row of PurchaseRepository.GetMonthlyGrowth; its properties are the column aliases Dapper maps.
/// </summary>
public class Buy015Row
{
    public string? custcd { get; set; }
    public decimal? dang { get; set; }
    public decimal? jun { get; set; }
    public string? sangho { get; set; }
}
