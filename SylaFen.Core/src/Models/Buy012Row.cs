namespace SylaFen.Core.Models;

/// <summary>
/// Row of PurchaseRepository.GetSingleItemSales; its properties are the column aliases Dapper maps.
/// </summary>
public class Buy012Row
{
    public decimal? amt_120 { get; set; }
    public string? custcd_120 { get; set; }
    public decimal? eaqty_120 { get; set; }
    public string? gubun_120 { get; set; }
    public decimal? hap_120 { get; set; }
    public string? sangho_030 { get; set; }
    public decimal? vat_120 { get; set; }
}
