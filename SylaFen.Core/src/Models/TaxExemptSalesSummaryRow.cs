/*
 * Holds one row of the tax-exempt sales summary queries. Dapper fills each property from the
 * column whose alias matches its name, so renaming a property breaks that mapping without any
 * error.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Row of CarSalesRepository.GetQuarterlyTaxExemptBuySummary, CarSalesRepository.GetQuarterlyTaxExemptSummary, CarSalesRepository.GetTaxExemptSummary, SalesRepository.GetTaxExemptSummary and others; its properties are the column aliases Dapper maps.
/// </summary>
public class TaxExemptSalesSummaryRow
{
    /// <summary>
    /// Every amount is nullable, so a NULL column leaves its property null and readers can tell a
    /// missing value from zero.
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
    public string? custcd { get; set; }
    public string? custcd_120 { get; set; }
    public string? sangho { get; set; }
    public string? sangho_030 { get; set; }
    public decimal? vat_one { get; set; }
    public decimal? vat_three { get; set; }
    public decimal? vat_two { get; set; }
}
