namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetBillWork; its properties are the column aliases Dapper maps.
/// </summary>
public class BillWorkRow
{
    public decimal? amt { get; set; }
    public decimal? cnt { get; set; }
    public string? custcd { get; set; }
    public decimal? danga { get; set; }
    public string? jpnm { get; set; }
    public decimal? no_240 { get; set; }
    public string? sangho { get; set; }
    public string? trandoc { get; set; }
    public string? ymd { get; set; }
}
