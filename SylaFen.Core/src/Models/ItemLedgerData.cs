namespace SylaFen.Core.Models;

/// <summary>
/// Box size, opening stock and the movement lines of one item at one centre.
/// </summary>
public class ItemLedgerData
{
    public decimal BoxCnt { get; set; }
    public decimal PrevStock { get; set; }
    public List<ItemLedgerLine> Lines { get; set; } = new();
}
