namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetDaySettlement; its properties are the column aliases Dapper maps.
/// </summary>
public class CustRow
{
    public decimal? curJango { get; set; }
    public string? custcd_320 { get; set; }
    public decimal? prevJango { get; set; }
    public string? sangho_030 { get; set; }
    public decimal? todayGum { get; set; }
    public decimal? todayHap { get; set; }
}
