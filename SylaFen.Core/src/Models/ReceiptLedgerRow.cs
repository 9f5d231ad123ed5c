namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetReceiptLedger; its properties are the column aliases Dapper maps.
/// </summary>
public class ReceiptLedgerRow
{
    public decimal? bank { get; set; }
    public string? busecd { get; set; }
    public string? busenm { get; set; }
    public decimal? card { get; set; }
    public decimal? cash { get; set; }
    public string? custcd { get; set; }
    public decimal? halin { get; set; }
    public string? memo { get; set; }
    public string? sangho { get; set; }
    public string? ymd { get; set; }
}
