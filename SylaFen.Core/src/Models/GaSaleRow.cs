namespace SylaFen.Core.Models;

/// <summary>
/// Row of GaRepository.GetItemSale; its properties are the column aliases Dapper maps.
/// </summary>
public class GaSaleRow
{
    public decimal? amt { get; set; }
    public decimal? boxga { get; set; }
    public decimal? boxqty { get; set; }
    public string? custcd { get; set; }
    public decimal? eaga { get; set; }
    public decimal? eaqty { get; set; }
    public string? gubun { get; set; }
    public decimal? hap { get; set; }
    public string? sangho { get; set; }
    public decimal? totqty { get; set; }
    public string? ymd { get; set; }
}
