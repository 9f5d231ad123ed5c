namespace SylaFen.Core.Models;

/// <summary>
/// Row of CarSalesRepository.GetPurchaseProductSummary, PurchaseRepository.GetProductSummary; its properties are the column aliases Dapper maps.
/// </summary>
public class PurchaseProductSummaryRow
{
    public decimal? amt_110 { get; set; }
    public decimal? cnt_020 { get; set; }
    public string? danwi_020 { get; set; }
    public string? gubun_110 { get; set; }
    public decimal? hap_110 { get; set; }
    public string? jpcd_110 { get; set; }
    public string? jpnm_020 { get; set; }
    public decimal? totqty_110 { get; set; }
    public string? unit_020 { get; set; }
    public decimal? vat_110 { get; set; }
}
