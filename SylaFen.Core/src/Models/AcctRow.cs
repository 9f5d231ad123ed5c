namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetMonthSettlement, SalesRepository.GetMonthStockSettlement; its properties are the column aliases Dapper maps.
/// </summary>
public class AcctRow
{
    public decimal? chulgum { get; set; }
    public decimal? ibgum { get; set; }
    public string? name { get; set; }
}
