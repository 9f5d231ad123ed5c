/*
 * A nullable row with no behavior. cnt and totqty are decimals rather than integers, and nothing
 * here derives hap or ibhap from amt and vat.
 */
namespace SylaFen.Core.Models;

public class CarProductProfitRow
{
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? unit { get; set; }
    public string? danwi { get; set; }
    public decimal? cnt { get; set; }
    public decimal? totqty { get; set; }
    public decimal? amt { get; set; }
    public decimal? vat { get; set; }
    public decimal? hap { get; set; }
    public decimal? ibhap { get; set; }
}
