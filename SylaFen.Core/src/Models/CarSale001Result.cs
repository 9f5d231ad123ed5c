/*
 * Pairs a detail list with day and month totals, plus two standalone decimals that default to 0.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Unlike CarBuy001HapRow, every field here is nullable, so a new instance holds nulls rather than
/// zeros.
/// </summary>
public class CarSale001HapRow
{
    public decimal? slamt { get; set; }
    public decimal? slvat { get; set; }
    public decimal? slhap { get; set; }
    public decimal? bphap { get; set; }
    public decimal? slbpamt { get; set; }
    public decimal? slbpvat { get; set; }
    public decimal? ibgum { get; set; }
    public decimal? halin { get; set; }
    public decimal? dache { get; set; }
}

public class CarSale001Result
{
    public decimal Ipwol { get; set; }
    public decimal WolIp { get; set; }
    /// <summary>
    /// A mutable List that starts empty, so callers can add rows directly without a null check.
    /// </summary>
    public List<Sale001DetailRow> Details { get; set; } = new();
    public CarSale001HapRow DaySum { get; set; } = new();
    public CarSale001HapRow MonSum { get; set; } = new();
}
