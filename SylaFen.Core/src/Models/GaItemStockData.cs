namespace SylaFen.Core.Models;

/// <summary>
/// Opening stock, box size and the daily stock rows of one item.
/// </summary>
public class GaItemStockData
{
    public decimal PrevStock { get; set; }
    public decimal BoxCnt { get; set; }
    public List<GaStockDayRow> Days { get; set; } = new();
}
