namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetDailyReport; its properties are the column aliases Dapper maps.
/// </summary>
public class Sale001HapRow
{
    public decimal? bphap { get; set; }
    public decimal? halin { get; set; }
    public decimal? ibgum { get; set; }
    public decimal? slamt { get; set; }
    public decimal? slbpamt { get; set; }
    public decimal? slbpvat { get; set; }
    public decimal? slhap { get; set; }
    public decimal? slvat { get; set; }
}
