/*
 * A nullable row with no behavior. profit, wonhap and hunmisu are stored values, not computed from
 * junmisu, hap or the payment fields, so whoever fills the row must keep them consistent.
 */
namespace SylaFen.Core.Models;

public class CarProfitSummaryRow
{
    public string? custcd { get; set; }
    public string? sangho { get; set; }
    public decimal? junmisu { get; set; }
    public decimal? hap { get; set; }
    public decimal? bphap { get; set; }
    public decimal? cash { get; set; }
    public decimal? bill { get; set; }
    public decimal? halin { get; set; }
    public decimal? wonhap { get; set; }
    public decimal? profit { get; set; }
    public decimal? hunmisu { get; set; }
}
