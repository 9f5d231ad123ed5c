/*
 * A nullable row with no behavior; tot is stored as given, not computed from kum and vat.
 */
namespace SylaFen.Core.Models;

public class CarSaleDailySummaryRow
{
    public string? custcd { get; set; }
    public string? sangho { get; set; }
    public decimal? qty { get; set; }
    public decimal? kum { get; set; }
    public decimal? vat { get; set; }
    public decimal? tot { get; set; }
}
