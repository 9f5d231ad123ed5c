/*
 * A single row type shared by three summary queries. It mixes unsuffixed aliases with _320 ones,
 * and a query that returns only some of them leaves the rest null, since Dapper fills only the
 * columns that are present. Renaming a property silently empties it for every query that still
 * uses the old alias.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Row of CarPurchaseRepository.GetSummary, CarSalesRepository.GetSummary, SalesRepository.GetSummary; its properties are the column aliases Dapper maps.
/// </summary>
public class SaleReportRow
{
    /// <summary>
    /// The unsuffixed amounts carry the same names as the fields of SaleMonthlyTotal, but here they
    /// are nullable, so copying or summing into that type needs a null rule.
    /// </summary>
    public decimal? bpsale { get; set; }
    public string? busecd { get; set; }
    public string? busenm { get; set; }
    public string? custcd { get; set; }
    /// <summary>
    /// This and saup_320 are the only text columns with the _320 suffix.
    /// </summary>
    public string? custcd_320 { get; set; }
    public decimal? halin { get; set; }
    public decimal? hun { get; set; }
    public decimal? jun { get; set; }
    public decimal? sale { get; set; }
    public string? sangho { get; set; }
    public string? saup_320 { get; set; }
    public decimal? slbank { get; set; }
    public decimal? slbank_320 { get; set; }
    public decimal? slbill { get; set; }
    public decimal? slbill_320 { get; set; }
    public decimal? slbphap_320 { get; set; }
    public decimal? slcard { get; set; }
    public decimal? slcard_320 { get; set; }
    public decimal? slcash { get; set; }
    public decimal? slcash_320 { get; set; }
    public decimal? slhalin_320 { get; set; }
    public decimal? slhap_320 { get; set; }
    public decimal? slkum { get; set; }
    public decimal? sunsale { get; set; }
}
