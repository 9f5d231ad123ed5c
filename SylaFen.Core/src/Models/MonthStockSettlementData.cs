namespace SylaFen.Core.Models;

/// <summary>
/// Month settlement with stock values, plus the expense and account in/out rows.
/// </summary>
public class MonthStockSettlementData
{
    public decimal slAmt { get; set; }
    public decimal ibAmt { get; set; }
    public decimal junAmt { get; set; }
    public decimal hunAmt { get; set; }
    public decimal slJango { get; set; }
    public decimal ibJango { get; set; }
    public decimal slHal { get; set; }
    public decimal ibHal { get; set; }
    public decimal cash { get; set; }
    public decimal jichul { get; set; }
    public List<AcctRow> ExpenseRows { get; set; } = new();
    public List<AcctRow> InOutRows { get; set; } = new();
}
