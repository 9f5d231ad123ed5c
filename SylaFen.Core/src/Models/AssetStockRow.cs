namespace SylaFen.Core.Models;

/// <summary>
/// Row of StockRepository.GetAsset; its properties are the column aliases Dapper maps.
/// </summary>
public class AssetStockRow
{
    public decimal? cnt { get; set; }
    public decimal? danga { get; set; }
    public decimal? eaamt { get; set; }
    public decimal? eahun { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? unit { get; set; }
}
