/*
 * A row with a non-nullable int cust that defaults to 0, and nullable qty, amt and vat.
 */
namespace SylaFen.Core.Models;

public class CarDailyPurchaseSummaryRow
{
    public string? ymd { get; set; }
    public int cust { get; set; }
    public decimal? qty { get; set; }
    public decimal? amt { get; set; }
    public decimal? vat { get; set; }
}
