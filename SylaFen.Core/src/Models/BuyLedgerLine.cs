/*
 * Holds one purchase ledger line as Dapper reads it; BuyLedgerData lists these after its
 * PrevBalance.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Row of PurchaseRepository.GetBuyLedger; its properties are the column aliases Dapper maps.
/// </summary>
public class BuyLedgerLine
{
    /// <summary>
    /// Each name, suffix included, must equal the query's column alias, because a renamed property
    /// matches no column and stays null.
    /// </summary>
    public decimal? amt_110 { get; set; }
    public decimal? boxga_110 { get; set; }
    public decimal? boxqty_110 { get; set; }
    public string? danwi_020 { get; set; }
    public decimal? eaqty_110 { get; set; }
    public string? gubun_110 { get; set; }
    public decimal? hap_110 { get; set; }
    public decimal? ibeaga_110 { get; set; }
    public string? jpcd_110 { get; set; }
    public string? jpnm_020 { get; set; }
    public string? junno_110 { get; set; }
    public string? memo_110 { get; set; }
    /// <summary>
    /// seq_110 is the only int here; every other number is decimal.
    /// </summary>
    public int? seq_110 { get; set; }
    public decimal? totqty_110 { get; set; }
    public string? unit_020 { get; set; }
    public decimal? vat_110 { get; set; }
    public string? vatgb_110 { get; set; }
    public string? ymd_110 { get; set; }
}
