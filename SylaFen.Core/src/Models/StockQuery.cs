/*
 * Holds the search conditions the stock queries read; it has no behaviour of its own. Text filters
 * are nullable, the mode is an enum, and the repository decides how each filter is applied.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Conditions of the stock searches. Dates are 'yyyyMMdd' text; an empty filter drops its condition.
/// </summary>
public class StockQuery
{
    public string Saup { get; set; } = "";
    /// <summary>
    /// This and PeriodStartYmd are separate dates, so a query that needs a range must have both
    /// set.
    /// </summary>
    public string? AsOfYmd { get; set; }
    public string? PeriodStartYmd { get; set; }
    public string? Center { get; set; }
    public string? CustCd { get; set; }
    public string? EmpCd { get; set; }
    /// <summary>
    /// The jpcd and jpnm bounds come in start/end pairs, as do LotStart and LotEnd.
    /// </summary>
    public string? StartJpCd { get; set; }
    public string? EndJpCd { get; set; }
    public string? StartJpNm { get; set; }
    public string? EndJpNm { get; set; }
    public string? Sort1 { get; set; }
    public string? Sort2 { get; set; }
    public string? Sort3 { get; set; }
    public string? Lot { get; set; }
    public string? LotStart { get; set; }
    public string? LotEnd { get; set; }
    public string? Orgb { get; set; }
    public string? Sacd { get; set; }
    public string? Silsa { get; set; }
    public string? Stop { get; set; }
    public string? TypeCd { get; set; }
    /// <summary>
    /// Being a non-nullable enum, Mode defaults to InOutHasStock (value 0) when a caller never sets
    /// it.
    /// </summary>
    public StockSearchMode Mode { get; set; }
}
