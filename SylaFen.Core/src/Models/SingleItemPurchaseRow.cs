namespace SylaFen.Core.Models;

/// <summary>
/// Row of PurchaseRepository.GetSingleItemSummary; its properties are the column aliases Dapper maps.
/// </summary>
public class SingleItemPurchaseRow
{
    public decimal? amt_110 { get; set; }
    public decimal? cnt_020 { get; set; }
    public string? custcd_110 { get; set; }
    public decimal? eaqty_110 { get; set; }
    public string? gubun_110 { get; set; }
    public decimal? hap_110 { get; set; }
    public string? sangho_030 { get; set; }
    public decimal? vat_110 { get; set; }
}
