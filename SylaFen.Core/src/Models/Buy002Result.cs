namespace SylaFen.Core.Models;

/// <summary>
/// Purchase summary rows plus the month total line.
/// </summary>
public class Buy002Result
{
    public List<BuyReportRow> Rows { get; set; } = new();
    public BuyMonthlyTotal Monthly { get; set; } = new();
}
