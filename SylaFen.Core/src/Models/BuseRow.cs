namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetDaySettlement; its properties are the column aliases Dapper maps.
/// </summary>
public class BuseRow
{
    public string? code_010 { get; set; }
    public decimal? curJango { get; set; }
    public string? name_010 { get; set; }
    public decimal? prevJango { get; set; }
    public decimal? todayGum { get; set; }
    public decimal? todayHap { get; set; }
}
