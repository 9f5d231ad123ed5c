namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetDaySettlement; its properties are the column aliases Dapper maps.
/// </summary>
public class AccountRow
{
    public decimal? chulgum { get; set; }
    public decimal? ibgum { get; set; }
    public string? memo_200 { get; set; }
    public string? name_010 { get; set; }
}
