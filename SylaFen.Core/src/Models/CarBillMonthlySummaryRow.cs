/*
 * A row where cnt is a plain int that defaults to 0 and amt may be null.
 */
namespace SylaFen.Core.Models;

public class CarBillMonthlySummaryRow
{
    public string? custcd { get; set; }
    public string? sangho { get; set; }
    public int cnt { get; set; }
    public decimal? amt { get; set; }
}
