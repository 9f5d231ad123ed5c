namespace SylaFen.Core.Models;

/// <summary>
/// Row of PurchaseRepository.GetAnnual; its properties are the column aliases Dapper maps.
/// </summary>
public class AnnualPurchaseRow
{
    public string? cust { get; set; }
    public string? nm { get; set; }
    public decimal? qty { get; set; }
    public string? ym { get; set; }
}
