namespace SylaFen.Core.Models;

/// <summary>
/// Row of CarSalesRepository.GetProductBuySaleSummary, SalesRepository.GetProductBuySaleSummaryPbs, SalesRepository.GetProductBuySaleSummary, SalesRepository.GetProductBuySaleQtySummary; its properties are the column aliases Dapper maps.
/// </summary>
public class ProductBuySaleRow
{
    public decimal? cnt { get; set; }
    public decimal? ibhap { get; set; }
    public decimal? ibqty { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public decimal? slhap { get; set; }
    public decimal? slqty { get; set; }
    public string? unit { get; set; }
}
