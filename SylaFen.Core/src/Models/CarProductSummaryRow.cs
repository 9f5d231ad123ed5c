/*
 * A nullable row with no behavior that holds slboxga and sleaga beside boxqty, eaqty, amt, vat and
 * hap. No field is computed from another here, and gubun is an unchecked string.
 */
namespace SylaFen.Core.Models;

public class CarProductSummaryRow
{
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? unit { get; set; }
    public string? danwi { get; set; }
    public decimal? slboxga { get; set; }
    public decimal? sleaga { get; set; }
    public decimal? boxqty { get; set; }
    public decimal? eaqty { get; set; }
    public decimal? amt { get; set; }
    public decimal? vat { get; set; }
    public decimal? hap { get; set; }
    public string? gubun { get; set; }
}
