namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetItemInspection; its properties are the column aliases Dapper maps.
/// </summary>
public class Row037
{
    public decimal? boxqty_120 { get; set; }
    public decimal? eaqty_120 { get; set; }
    public string? jpcd_120 { get; set; }
    public string? jpnm_020 { get; set; }
    public string? unit_020 { get; set; }
}
