/*
 * Holds one customer row of the purchase summary as Dapper reads it; Buy002Result pairs a list of
 * these with a BuyMonthlyTotal.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Row of PurchaseRepository.GetSummary; its properties are the column aliases Dapper maps.
/// </summary>
public class BuyReportRow
{
    public decimal? bpsale { get; set; }
    public string? busecd { get; set; }
    public string? busenm { get; set; }
    public string? custcd { get; set; }
    public decimal? halin { get; set; }
    /// <summary>
    /// hun is read from the query here, while the BuyMonthlyTotal field of the same name is worked
    /// out by the repository and is not nullable.
    /// </summary>
    public decimal? hun { get; set; }
    public decimal? ibbank { get; set; }
    public decimal? ibbill { get; set; }
    public decimal? ibcard { get; set; }
    public decimal? ibcash { get; set; }
    public decimal? jun { get; set; }
    public decimal? sale { get; set; }
    public string? sangho { get; set; }
    public decimal? slkum { get; set; }
    public decimal? sunsale { get; set; }
}
