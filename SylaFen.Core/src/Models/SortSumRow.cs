namespace SylaFen.Core.Models;

/// <summary>
/// Row of CarSalesRepository.GetSortSum, SalesRepository.GetSortSum; its properties are the column aliases Dapper maps.
/// </summary>
public class SortSumRow
{
    public decimal? ibhap { get; set; }
    public string? nm { get; set; }
    public string? nm1 { get; set; }
    public string? nm2 { get; set; }
    public decimal? prohap { get; set; }
    public decimal? slhap { get; set; }
    public decimal? wonhap { get; set; }
}
