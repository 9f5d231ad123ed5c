namespace SylaFen.Core.Models;

/// <summary>
/// Daily sales report: detail lines, carried balances and the day and month sums.
/// </summary>
public class Sale001Result
{
    public decimal Ipwol { get; set; }
    public decimal WolIp { get; set; }
    public decimal WolIpSl { get; set; }
    public decimal WolJi { get; set; }
    public List<Sale001DetailRow> Details { get; set; } = new();
    public Sale001HapRow DaySum { get; set; } = new();
    public Sale001HapRow MonSum { get; set; } = new();
}
