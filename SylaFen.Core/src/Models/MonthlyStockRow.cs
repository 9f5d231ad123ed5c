/*
 * Holds one item row of the monthly stock or adjustment report; both StockRepository queries fill
 * this one shape, and MonthlyStockResult adds a count and an amount total.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Row of StockRepository.GetAdjustment, StockRepository.GetMonthly; its properties are the column aliases Dapper maps.
/// </summary>
public class MonthlyStockRow
{
    public decimal? cnt { get; set; }
    public string? danwi { get; set; }
    public decimal? eaamt { get; set; }
    public decimal? eahun { get; set; }
    /// <summary>
    /// The ea* columns match those of GaStockDayRow, which adds ymd and uses cnt_020 in place of
    /// cnt.
    /// </summary>
    public decimal? eaibbp { get; set; }
    public decimal? eaibgo { get; set; }
    public decimal? eajun { get; set; }
    public decimal? eamvchulgo { get; set; }
    public decimal? eamvibgo { get; set; }
    public decimal? easale { get; set; }
    public decimal? easilsa { get; set; }
    public decimal? easlbp { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    /// <summary>
    /// A query that doesn't alias lotnm leaves it null.
    /// </summary>
    public string? lotnm { get; set; }
    public string? unit { get; set; }
}
