namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetMonthlyTaxExemptSummary; its properties are the column aliases Dapper maps.
/// </summary>
public class MonthlyTaxExemptSalesSummaryRow
{
    public decimal? bk { get; set; }
    public decimal? cb { get; set; }
    public decimal? cd { get; set; }
    public string? custcd { get; set; }
    public decimal? gw { get; set; }
    public decimal? mn { get; set; }
    public string? sangho { get; set; }
}
