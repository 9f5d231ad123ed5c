namespace SylaFen.Core.Models;

/// <summary>
/// Row of PurchaseRepository.GetDailyReport; its properties are the column aliases Dapper maps.
/// </summary>
public class Buy001HapRow
{
    public decimal? bphap { get; set; }
    public decimal? halin { get; set; }
    public decimal? ibamt { get; set; }
    public decimal? ibgum { get; set; }
    public decimal? ibhap { get; set; }
    public decimal? ibvat { get; set; }
}
