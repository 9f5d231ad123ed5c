/*
 * A row with an int cnt that defaults to 0 and nullable amt and vat; it has no behavior.
 */
namespace SylaFen.Core.Models;

public class CarTaxInvoiceMonthlySummaryRow
{
    public string? custcd { get; set; }
    public string? sangho { get; set; }
    public int cnt { get; set; }
    public decimal? amt { get; set; }
    public decimal? vat { get; set; }
}
