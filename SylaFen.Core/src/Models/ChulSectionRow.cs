/*
 * Declares six row classes with no behavior that share suffixed names such as jpcd_120 and
 * jpnm_020. None refers to another. Every value except ChulQtySummaryRow.seq is nullable and
 * starts null.
 */
namespace SylaFen.Core.Models;

public class PurchaseBookItemRow
{
    public string? custcd_020 { get; set; }
    public string? sangho { get; set; }
    public string? jpcd_120 { get; set; }
    public string? jpnm_020 { get; set; }
    public string? danwi_020 { get; set; }
    /// <summary>
    /// psqty is a string while totqty is a decimal, so summing or comparing psqty needs parsing
    /// elsewhere; nothing here keeps the two consistent.
    /// </summary>
    public string? psqty { get; set; }
    public decimal? totqty { get; set; }
}

public class PackingListRow
{
    public string? buse_030 { get; set; }
    public string? name_010 { get; set; }
    public string? custcd_120 { get; set; }
    public string? sangho_030 { get; set; }
    public string? jpcd_120 { get; set; }
    public string? jpnm_020 { get; set; }
    public string? unit_020 { get; set; }
    public string? danwi_020 { get; set; }
    public decimal? eaqty_120 { get; set; }
    public string? memo_120 { get; set; }
}

public class MarketOrderRow
{
    public string? custcd_020 { get; set; }
    public string? sangho_030 { get; set; }
    public string? jpcd_120 { get; set; }
    public string? jpnm_020 { get; set; }
    public string? unit_020 { get; set; }
    public string? danwi_020 { get; set; }
    /// <summary>
    /// This quantity lacks the _120 suffix that eaqty_120 carries in PackingListRow and
    /// DeliveryPickingRow.
    /// </summary>
    public decimal? eaqty { get; set; }
}

public class DeliveryPickingRow
{
    public string? custcd_120 { get; set; }
    public string? sangho_030 { get; set; }
    public string? jpcd_120 { get; set; }
    public string? jpnm_020 { get; set; }
    public string? unit_020 { get; set; }
    public string? danwi_020 { get; set; }
    public decimal? eaqty_120 { get; set; }
}

/// <summary>
/// Holds both boxqty and eaqty per item; no conversion between them happens here.
/// </summary>
public class ChulSectionRow
{
    public string? jpcd_120 { get; set; }
    public string? jpnm_020 { get; set; }
    public string? danwi_020 { get; set; }
    public decimal? boxqty { get; set; }
    public decimal? eaqty { get; set; }
}

public class ChulQtySummaryRow
{
    /// <summary>
    /// A plain int, so an unset seq reads as 0 rather than null.
    /// </summary>
    public int seq { get; set; }
    public string? jpcd_120 { get; set; }
    public string? jpnm_020 { get; set; }
    public string? unit_020 { get; set; }
    public string? danwi_020 { get; set; }
    public decimal? boxqty { get; set; }
    public decimal? eaqty { get; set; }
}
