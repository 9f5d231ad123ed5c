namespace SylaFen.Core.Models;

/// <summary>
/// Daily visit rows and the month totals per customer.
/// </summary>
public class MonthlyVisitData
{
    public List<VisitDayRow> Days { get; set; } = new();
    public List<VisitMonRow> Totals { get; set; } = new();
}
