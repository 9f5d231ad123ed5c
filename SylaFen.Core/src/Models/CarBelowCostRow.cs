/*
 * A nullable row of four strings and two decimals with no behavior; unset values stay null.
 */
namespace SylaFen.Core.Models;

public class CarBelowCostRow
{
    public string? ymd { get; set; }
    public string? custcd { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public decimal? sl { get; set; }
    public decimal? ib { get; set; }
}
