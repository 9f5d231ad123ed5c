namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetBillPurchaseMonthly, SalesRepository.GetTaxInvoicePurchaseMonthly, SalesRepository.GetBillMonthly, SalesRepository.GetTaxInvoiceMonthly; its properties are the column aliases Dapper maps.
/// </summary>
public class InvoiceMonthlyRow
{
    public decimal? amt { get; set; }
    public string? custcd { get; set; }
    public decimal? hap { get; set; }
    public string? name { get; set; }
    public string? sangho { get; set; }
    public string? taxno { get; set; }
    public decimal? vat { get; set; }
    public string? ymd { get; set; }
}
