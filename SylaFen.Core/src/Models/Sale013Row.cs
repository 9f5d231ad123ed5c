/*
 * A mapping-only row for one query, with no logic. Each numeric property is nullable, so a NULL
 * column stays null. The property names must match the query's aliases exactly, including the _120
 * and _020 suffixes.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetBelowCost; its properties are the column aliases Dapper maps.
/// </summary>
public class Sale013Row
{
    public decimal? amt_120 { get; set; }
    public string? custcd_120 { get; set; }
    public string? danwi_020 { get; set; }
    public string? gubun_120 { get; set; }
    public decimal? hap_120 { get; set; }
    /// <summary>
    /// This and sleaga_120 are separate columns; the row does no arithmetic between them.
    /// </summary>
    public decimal? ibeaga_120 { get; set; }
    public string? jpcd_120 { get; set; }
    public string? jpnm_020 { get; set; }
    public string? sangho_030 { get; set; }
    public decimal? sleaga_120 { get; set; }
    public decimal? totqty_120 { get; set; }
    public string? unit_020 { get; set; }
    public decimal? vat_120 { get; set; }
    public string? ymd { get; set; }
}
