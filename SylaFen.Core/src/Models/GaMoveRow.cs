namespace SylaFen.Core.Models;

/// <summary>
/// Row of GaRepository.GetItemMove; its properties are the column aliases Dapper maps.
/// </summary>
public class GaMoveRow
{
    public decimal? amt { get; set; }
    public decimal? boxga { get; set; }
    public decimal? boxqty { get; set; }
    public decimal? eaga { get; set; }
    public decimal? eaqty { get; set; }
    public string? frc { get; set; }
    public string? toc { get; set; }
    public decimal? totqty { get; set; }
    public string? ymd { get; set; }
}
