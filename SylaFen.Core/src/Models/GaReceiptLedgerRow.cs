namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetGaReceiptLedger; its properties are the column aliases Dapper maps.
/// </summary>
public class GaReceiptLedgerRow
{
    public decimal? bank { get; set; }
    public decimal? bill { get; set; }
    public string? busecd { get; set; }
    public decimal? card { get; set; }
    public decimal? cash { get; set; }
    public string? custcd { get; set; }
    public decimal? halin { get; set; }
    public decimal? hunjan { get; set; }
    public decimal? junjan { get; set; }
    public string? memo { get; set; }
    public string? sangho { get; set; }
    public string? ymd { get; set; }
}
