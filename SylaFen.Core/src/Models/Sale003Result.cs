namespace SylaFen.Core.Models;

/// <summary>
/// Opening balance plus one sales row per day.
/// </summary>
public class Sale003Result
{
    public decimal OpeningBalance { get; set; }
    public List<Sale003DayRow> Rows { get; set; } = new();
}
