namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetDaySettlement; its properties are the column aliases Dapper maps.
/// </summary>
public class ProfitSum
{
    public decimal? hap { get; set; }
    public decimal? pro { get; set; }
    public decimal? won { get; set; }
}
