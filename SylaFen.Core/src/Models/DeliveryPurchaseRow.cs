/*
 * Declares three rows with no behavior and nullable fields, so anything unset reads as null; none
 * refers to another.
 */
namespace SylaFen.Core.Models;

public class DeliveryPurchaseRow
{
    public string? custcd_020 { get; set; }
    public string? sangho { get; set; }
    public string? jpcd_120 { get; set; }
    public string? jpnm_020 { get; set; }
    /// <summary>
    /// qtyList is a string beside the numeric totQty; nothing here parses one or checks it against
    /// the other.
    /// </summary>
    public string? qtyList { get; set; }
    public decimal? totQty { get; set; }
    public string? danwi_020 { get; set; }
}

/// <summary>
/// Has the same fields as CarProfitSummaryRow plus buse and busenm; its totals are stored, not
/// derived.
/// </summary>
public class DeliveryProfitRow
{
    public string? buse { get; set; }
    public string? busenm { get; set; }
    public string? custcd { get; set; }
    public string? sangho { get; set; }
    public decimal? junmisu { get; set; }
    public decimal? hap { get; set; }
    public decimal? bphap { get; set; }
    public decimal? cash { get; set; }
    public decimal? bill { get; set; }
    public decimal? halin { get; set; }
    public decimal? wonhap { get; set; }
    public decimal? profit { get; set; }
    public decimal? hunmisu { get; set; }
}

public class DeliveryProductProfitRow
{
    public string? jpcd_120 { get; set; }
    public string? jpnm_020 { get; set; }
    public string? unit_020 { get; set; }
    public string? danwi_020 { get; set; }
    public decimal? eaqty { get; set; }
    public decimal? amt_120 { get; set; }
    public decimal? vat_120 { get; set; }
    public decimal? hap_120 { get; set; }
    public decimal? ibhap_120 { get; set; }
    /// <summary>
    /// profit is a stored field; nothing here computes it from hap_120 or ibhap_120.
    /// </summary>
    public decimal? profit { get; set; }
}
