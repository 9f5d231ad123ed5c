namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetSalesPurchaseLedger; its properties are the column aliases Dapper maps.
/// </summary>
public class PbsLedgerRow
{
    public decimal? amt1 { get; set; }
    public decimal? amt2 { get; set; }
    public decimal? boxqty { get; set; }
    public decimal? danga { get; set; }
    public string? danwi { get; set; }
    public decimal? eaqty { get; set; }
    public string? gubun { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? subgb { get; set; }
    public decimal? totqty { get; set; }
    public string? unit { get; set; }
    public string? ymd { get; set; }
}
