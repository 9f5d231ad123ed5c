/*
 * A flat row with no behavior and all-nullable properties, so absent values read as null rather
 * than zero.
 */
namespace SylaFen.Core.Models;

public class CarChangeLedgerRow
{
    public string? ymd { get; set; }
    public string? custcd { get; set; }
    public string? sangho { get; set; }
    public string? junno { get; set; }
    public int? newseq { get; set; }
    public int? seq { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? unit { get; set; }
    public string? danwi { get; set; }
    /// <summary>
    /// boxqty1/eaqty1 and boxqty/eaqty, like slboxga1/sleaga1 and slboxga/sleaga below, come as
    /// suffixed and unsuffixed pairs; nothing here derives one from the other.
    /// </summary>
    public decimal? boxqty1 { get; set; }
    public decimal? eaqty1 { get; set; }
    public decimal? boxqty { get; set; }
    public decimal? eaqty { get; set; }
    public decimal? slboxga1 { get; set; }
    public decimal? sleaga1 { get; set; }
    public decimal? slboxga { get; set; }
    public decimal? sleaga { get; set; }
    public decimal? amt { get; set; }
    public decimal? vat { get; set; }
    public decimal? hap { get; set; }
    public string? gubun { get; set; }
    public string? vatgb { get; set; }
    public string? memo { get; set; }
    /// <summary>
    /// time is held as a string, not a date or time type, so nothing here parses or validates it.
    /// </summary>
    public string? time { get; set; }
    public string? sacd { get; set; }
}
