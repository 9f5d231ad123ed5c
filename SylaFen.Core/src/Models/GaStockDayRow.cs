namespace SylaFen.Core.Models;

/// <summary>
/// Row of GaRepository.GetItemStock; its properties are the column aliases Dapper maps.
/// </summary>
public class GaStockDayRow
{
    public decimal? cnt_020 { get; set; }
    public decimal? eaibbp { get; set; }
    public decimal? eaibgo { get; set; }
    public decimal? eajun { get; set; }
    public decimal? eamvchulgo { get; set; }
    public decimal? eamvibgo { get; set; }
    public decimal? easale { get; set; }
    public decimal? easilsa { get; set; }
    public decimal? easlbp { get; set; }
    public string? ymd { get; set; }
}
