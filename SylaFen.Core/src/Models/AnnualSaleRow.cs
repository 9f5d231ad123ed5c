namespace SylaFen.Core.Models;

/// <summary>
/// Row of CarSalesRepository.GetAnnual, CarSalesRepository.GetAnnualByProduct, SalesRepository.GetAnnual, SalesRepository.GetAnnualByProduct; its properties are the column aliases Dapper maps.
/// </summary>
public class AnnualSaleRow
{
    public string? cust { get; set; }
    public string? nm { get; set; }
    public decimal? qty { get; set; }
    public string? ym { get; set; }
}
