namespace SylaFen.Core.Models;

/// <summary>
/// Row built in code by the repository; null sums stay null until a value is added.
/// </summary>
public class SettlementRow
{
    public decimal? bank { get; set; }
    public decimal? card { get; set; }
    public decimal? cash { get; set; }
    public string? custcd { get; set; }
    public decimal? gw { get; set; }
    public decimal? halin { get; set; }
    public decimal? mn { get; set; }
    public string? sangho { get; set; }
    public string? taxno { get; set; }
}
