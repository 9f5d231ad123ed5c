/*
 * A mapping-only row with three parallel sets of amt, bank, card and vat columns. The properties
 * are listed alphabetically, so the sets are interleaved rather than grouped. A missing or NULL
 * column stays null.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Row of PurchaseRepository.GetSegQuarterlyTaxExemptSummary, PurchaseRepository.GetTaxExemptSummary; its properties are the column aliases Dapper maps.
/// </summary>
public class TaxExemptPurchaseSummaryRow
{
    /// <summary>
    /// Each of the one, two and three suffixes must be selected under exactly these alias names, or
    /// that column stays null.
    /// </summary>
    public decimal? amt_one { get; set; }
    public decimal? amt_three { get; set; }
    public decimal? amt_two { get; set; }
    public decimal? bank_one { get; set; }
    public decimal? bank_three { get; set; }
    public decimal? bank_two { get; set; }
    public decimal? card_one { get; set; }
    public decimal? card_three { get; set; }
    public decimal? card_two { get; set; }
    public string? custcd_110 { get; set; }
    public string? sangho_030 { get; set; }
    public decimal? vat_one { get; set; }
    public decimal? vat_three { get; set; }
    public decimal? vat_two { get; set; }
}
