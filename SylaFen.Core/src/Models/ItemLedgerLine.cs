namespace SylaFen.Core.Models;

/// <summary>
/// Row of StockRepository.GetItemLedger; its properties are the column aliases Dapper maps.
/// </summary>
public class ItemLedgerLine
{
    public decimal? cnt_020 { get; set; }
    public decimal? eaga { get; set; }
    public string? gb { get; set; }
    public decimal? hap { get; set; }
    public string? juk { get; set; }
    public string? memo { get; set; }
    public decimal? qbox { get; set; }
    public decimal? qea { get; set; }
    public string? ymd { get; set; }
}
