namespace SylaFen.Core.Models;

/// <summary>
/// Row of StockRepository.GetProper; its properties are the column aliases Dapper maps.
/// </summary>
public class ProperStockRow
{
    public decimal? ancnt { get; set; }
    public decimal? bu { get; set; }
    public decimal? buamt { get; set; }
    public decimal? cnt { get; set; }
    public string? danwi { get; set; }
    public decimal? eahun { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? unit { get; set; }
}
