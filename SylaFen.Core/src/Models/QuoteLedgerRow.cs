/*
 * Holds one quote ledger line as Dapper reads it, with no logic. Amounts and quantities are
 * nullable, so a NULL column arrives as null and needs coalescing before any sum.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetQuoteLedger; its properties are the column aliases Dapper maps.
/// </summary>
public class QuoteLedgerRow
{
    public decimal? amt_260 { get; set; }
    public decimal? boxqty_260 { get; set; }
    public decimal? cnt_260 { get; set; }
    public string? custcd_260 { get; set; }
    public string? danwi_260 { get; set; }
    public decimal? eaqty_260 { get; set; }
    public string? gubun_260 { get; set; }
    public decimal? hap_260 { get; set; }
    public string? jpcd_260 { get; set; }
    /// <summary>
    /// This and unit_020 carry the _020 suffix rather than _260, so the query must alias them that
    /// way or they stay null.
    /// </summary>
    public string? jpnm_020 { get; set; }
    public string? sangho_260 { get; set; }
    public decimal? slboxga_260 { get; set; }
    public decimal? sleaga_260 { get; set; }
    public decimal? totqty_260 { get; set; }
    public string? unit_020 { get; set; }
    public decimal? vat_260 { get; set; }
    public string? vatgb_260 { get; set; }
    /// <summary>
    /// The date alias has no suffix and is kept as raw text.
    /// </summary>
    public string? ymd { get; set; }
}
