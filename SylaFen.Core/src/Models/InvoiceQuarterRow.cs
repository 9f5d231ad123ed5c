namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.Quarterly; its properties are the column aliases Dapper maps.
/// </summary>
public class InvoiceQuarterRow
{
    public string? custcd { get; set; }
    public decimal? m1amt { get; set; }
    public decimal? m1vat { get; set; }
    public decimal? m2amt { get; set; }
    public decimal? m2vat { get; set; }
    public decimal? m3amt { get; set; }
    public decimal? m3vat { get; set; }
    public string? name { get; set; }
    public string? sangho { get; set; }
    public string? taxno { get; set; }
}
