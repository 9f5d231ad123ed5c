namespace SylaFen.Core.Models;

/// <summary>
/// Row of PurchaseRepository.GetDailyByCust; its properties are the column aliases Dapper maps.
/// </summary>
public class Buy003DayRow
{
    public decimal? bphap { get; set; }
    public decimal? halin { get; set; }
    public decimal? ibamt { get; set; }
    public decimal? ibbank { get; set; }
    public decimal? ibbill { get; set; }
    public decimal? ibcard { get; set; }
    public decimal? ibcash { get; set; }
    public decimal? ibhap { get; set; }
    public decimal? ibvat { get; set; }
    public decimal? slkum { get; set; }
    public string? ymd_320 { get; set; }
}
