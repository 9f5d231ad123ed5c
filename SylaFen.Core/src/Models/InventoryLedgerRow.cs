/*
 * Holds one inventory ledger line as Dapper reads it; InventoryLedgerResult wraps these with their
 * count.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Row of StockRepository.GetInventoryLedger; its properties are the column aliases Dapper maps.
/// </summary>
public class InventoryLedgerRow
{
    /// <summary>
    /// Quantities come in box and each pairs (bubox/buea, hunbox/hunea, silsabox/silsaea), each
    /// part nullable on its own.
    /// </summary>
    public decimal? bubox { get; set; }
    public decimal? buea { get; set; }
    public string? center { get; set; }
    public string? centernm { get; set; }
    public decimal? cnt { get; set; }
    public string? danwi { get; set; }
    public decimal? hunbox { get; set; }
    public decimal? hunea { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    /// <summary>
    /// junno and seq are decimal here, while BuyLedgerLine's seq_110 is int.
    /// </summary>
    public decimal? junno { get; set; }
    public decimal? seq { get; set; }
    public decimal? silsabox { get; set; }
    public decimal? silsaea { get; set; }
    public string? unit { get; set; }
    public string? ymd { get; set; }
}
