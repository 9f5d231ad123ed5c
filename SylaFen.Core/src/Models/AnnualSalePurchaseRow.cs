namespace SylaFen.Core.Models;

/// <summary>
/// Row of CarSalesRepository.GetAnnualSalePurchase, SalesRepository.GetAnnualSalePurchase; its properties are the column aliases Dapper maps.
/// </summary>
public class AnnualSalePurchaseRow
{
    public decimal? ib { get; set; }
    public decimal? sl { get; set; }
    public string? ym { get; set; }
}
