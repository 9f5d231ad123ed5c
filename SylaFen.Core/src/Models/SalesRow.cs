namespace SylaFen.Core.Models;

/// <summary>
/// Row of CarPurchaseRepository.GetHqProductLedger, CarPurchaseRepository.GetHqPurchaseLedger, CarSalesRepository.GetByProduct, CarSalesRepository.GetDeliveryNote and others; its properties are the column aliases Dapper maps.
/// </summary>
public class SalesRow
{
    public decimal? amt_120 { get; set; }
    public decimal? boxqty_120 { get; set; }
    public string? custcd_120 { get; set; }
    public string? danwi_020 { get; set; }
    public decimal? eaqty_120 { get; set; }
    public string? gubun_120 { get; set; }
    public decimal? hap_120 { get; set; }
    public decimal? ibhap_120 { get; set; }
    public string? jpcd_120 { get; set; }
    public string? jpnm_020 { get; set; }
    public string? junno_120 { get; set; }
    public string? memo_120 { get; set; }
    public string? sangho_030 { get; set; }
    public int? seq_120 { get; set; }
    public decimal? slboxga_120 { get; set; }
    public decimal? sleaga_120 { get; set; }
    public decimal? totqty_120 { get; set; }
    public string? unit_020 { get; set; }
    public decimal? vat_120 { get; set; }
    public string? vatgb_120 { get; set; }
    public string? ymd { get; set; }
    /// <summary>The date column as the screens show it: yyyy-MM-dd for an 8-digit ymd, else ymd as is.</summary>
    public string? YmdText => ymd is { Length: 8 } d ? $"{d.Substring(0, 4)}-{d.Substring(4, 2)}-{d.Substring(6, 2)}" : ymd;
}
