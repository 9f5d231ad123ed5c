namespace SylaFen.Core.Models;

/// <summary>
/// Day settlement: sale and purchase totals, profit, cash and the department, customer and account rows.
/// </summary>
public class DaySettlementData
{
    public TwoVal TotalSale { get; set; } = new();
    public TwoVal TotalBuy { get; set; } = new();
    public ProfitSum Profit { get; set; } = new();
    public decimal CashPrev { get; set; }
    public decimal CashIbgum { get; set; }
    public decimal CashChulgum { get; set; }
    public List<BuseRow> BuseRows { get; set; } = new();
    public List<CustRow> CustRows { get; set; } = new();
    public List<AccountRow> AccountRows { get; set; } = new();
}
