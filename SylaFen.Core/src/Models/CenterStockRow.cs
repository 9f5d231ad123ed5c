namespace SylaFen.Core.Models;

/// <summary>
/// Row of StockRepository.GetCenterStock; its properties are the column aliases Dapper maps.
/// </summary>
public class CenterStockRow
{
    public string? center { get; set; }
    public decimal? cnt { get; set; }
    public string? danwi { get; set; }
    public decimal? eahun { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? unit { get; set; }
}
