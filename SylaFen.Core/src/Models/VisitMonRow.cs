namespace SylaFen.Core.Models;

/// <summary>
/// Row of CarSalesRepository.GetMonthlyVisit, SalesRepository.GetMonthlyVisit; its properties are the column aliases Dapper maps.
/// </summary>
public class VisitMonRow
{
    public string? custcd { get; set; }
    public decimal? hap { get; set; }
    public decimal? jango { get; set; }
}
