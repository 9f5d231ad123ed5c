/*
 * A mapping-only row with no behaviour. Next to SaleProductSummaryRow it adds slboxga_120 and
 * sleaga_120, so a query feeding this type must alias both or they stay null.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetProductSummaryByPrice; its properties are the column aliases Dapper maps.
/// </summary>
public class SaleProductSummaryByPriceRow
{
    public decimal? amt_120 { get; set; }
    public decimal? cnt_020 { get; set; }
    public string? danwi_020 { get; set; }
    public string? gubun_120 { get; set; }
    public decimal? hap_120 { get; set; }
    /// <summary>
    /// This value maps straight from the query; nothing here relates it to hap_120.
    /// </summary>
    public decimal? hapms_120 { get; set; }
    public string? jpcd_120 { get; set; }
    public string? jpnm_020 { get; set; }
    public decimal? slboxga_120 { get; set; }
    public decimal? sleaga_120 { get; set; }
    public decimal? totqty_120 { get; set; }
    public string? unit_020 { get; set; }
    public decimal? vat_120 { get; set; }
}
