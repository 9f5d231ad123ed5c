namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetDaySettlement; its properties are the column aliases Dapper maps.
/// </summary>
public class TwoVal
{
    public decimal? gum { get; set; }
    public decimal? hap { get; set; }
}
