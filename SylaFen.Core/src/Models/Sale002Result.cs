namespace SylaFen.Core.Models;

/// <summary>
/// Sales summary rows plus the month total line.
/// </summary>
public class Sale002Result
{
    public List<SaleReportRow> Rows { get; set; } = new();
    public SaleMonthlyTotal Monthly { get; set; } = new();
}
