namespace SylaFen.Core.Models;

/// <summary>
/// Opening balance plus one purchase row per day.
/// </summary>
public class Buy003Result
{
    public decimal OpeningBalance { get; set; }
    public List<Buy003DayRow> Rows { get; set; } = new();
}
