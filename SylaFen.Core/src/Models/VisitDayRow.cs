namespace SylaFen.Core.Models;

/// <summary>
/// Row of CarSalesRepository.GetMonthlyVisit, SalesRepository.GetMonthlyVisit; its properties are the column aliases Dapper maps.
/// </summary>
public class VisitDayRow
{
    public decimal? cash { get; set; }
    public string? custcd { get; set; }
    public string? dd { get; set; }
    public decimal? hap { get; set; }
    public string? sangho { get; set; }
}
