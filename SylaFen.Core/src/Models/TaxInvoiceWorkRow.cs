namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetTaxInvoiceWork; its properties are the column aliases Dapper maps.
/// </summary>
public class TaxInvoiceWorkRow
{
    public decimal? amt { get; set; }
    public decimal? cnt { get; set; }
    public string? custcd { get; set; }
    public decimal? danga { get; set; }
    public decimal? hap { get; set; }
    public string? jpnm { get; set; }
    public decimal? no_230 { get; set; }
    public string? sangho { get; set; }
    public decimal? vat { get; set; }
    public string? ymd { get; set; }
}
