namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetBalanceConfirm; its properties are the column aliases Dapper maps.
/// </summary>
public class Row036
{
    public decimal? bphap { get; set; }
    public decimal? halin { get; set; }
    public decimal? slamt { get; set; }
    public decimal? slbank { get; set; }
    public decimal? slbill { get; set; }
    public decimal? slcard { get; set; }
    public decimal? slcash { get; set; }
    public decimal? slhap { get; set; }
    public decimal? slvat { get; set; }
    public string? ymd_320 { get; set; }
}
