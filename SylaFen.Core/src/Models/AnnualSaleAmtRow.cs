namespace SylaFen.Core.Models;

/// <summary>
/// Row built in code by the repository; null sums stay null until a value is added.
/// </summary>
public class AnnualSaleAmtRow
{
    public decimal? misu { get; set; }
    public decimal? sl { get; set; }
    public decimal? su { get; set; }
    public string? ym { get; set; }
}
