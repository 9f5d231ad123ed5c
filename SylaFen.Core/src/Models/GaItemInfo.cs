/*
 * Holds everything shown for one item: scalar fields first, then three price lists that start
 * empty, so callers can add to them without null checks.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Item card: master fields read from WJ020 plus the names, prices and special prices built around them.
/// </summary>
public class GaItemInfo
{
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? yakname { get; set; }
    public string? carname { get; set; }
    public string? unit { get; set; }
    public string? danwi { get; set; }
    /// <summary>
    /// cnt and ancnt are the only numbers here; vat, stop and silsa are text.
    /// </summary>
    public decimal? cnt { get; set; }
    public string? stop { get; set; }
    public string? vat { get; set; }
    public string? silsa { get; set; }
    public decimal? ancnt { get; set; }
    public string? boxbarcode { get; set; }
    public string? eabarcode { get; set; }
    public string? lastymd { get; set; }
    /// <summary>
    /// These four info fields are single strings, not structured rows.
    /// </summary>
    public string? custInfo { get; set; }
    public string? sortInfo { get; set; }
    public string? lotInfo { get; set; }
    public string? sysInfo { get; set; }
    public List<GaPriceRow> Prices { get; set; } = new();
    /// <summary>
    /// SalePrices and BuyPrices share one row type, so only the list a row sits in tells sale from
    /// buy.
    /// </summary>
    public List<GaSpecialPriceRow> SalePrices { get; set; } = new();
    public List<GaSpecialPriceRow> BuyPrices { get; set; } = new();
}
