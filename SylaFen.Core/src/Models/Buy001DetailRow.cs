/*
 * Holds one detail line of the daily purchase report as Dapper reads it; Buy001Result.Details
 * keeps a list of these.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Row of PurchaseRepository.GetDailyReport; its properties are the column aliases Dapper maps.
/// </summary>
public class Buy001DetailRow
{
    /// <summary>
    /// Every number here is nullable, so a NULL column stays null instead of becoming zero, and
    /// callers must handle null before summing.
    /// </summary>
    public decimal? amt { get; set; }
    public decimal? boxga { get; set; }
    public decimal? boxqty { get; set; }
    public string? danwi { get; set; }
    public decimal? eaqty { get; set; }
    public string? gubun { get; set; }
    public decimal? hap { get; set; }
    public decimal? ibeaga { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? memo { get; set; }
    public decimal? totqty { get; set; }
    public string? unit { get; set; }
    public decimal? vat { get; set; }
    public string? vatgb { get; set; }
}
