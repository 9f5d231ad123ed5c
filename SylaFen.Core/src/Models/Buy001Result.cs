namespace SylaFen.Core.Models;

/// <summary>
/// Daily purchase report: detail lines, carried balances and the day and month sums.
/// </summary>
public class Buy001Result
{
    public decimal Ipwol { get; set; }
    public decimal WolIp { get; set; }
    public List<Buy001DetailRow> Details { get; set; } = new();
    public Buy001HapRow DaySum { get; set; } = new();
    public Buy001HapRow MonSum { get; set; } = new();
}
