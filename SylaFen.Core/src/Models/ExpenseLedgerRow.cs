/*
 * Declares two nullable row types and a result that wraps ExpenseAcctRow rows together with a
 * balance.
 */
namespace SylaFen.Core.Models;

public class ExpenseLedgerRow
{
    public string? ymd { get; set; }
    public string? manager { get; set; }
    public string? mname { get; set; }
    public string? gname { get; set; }
    public decimal? ibgum { get; set; }
    public decimal? chulgum { get; set; }
    public string? bankno { get; set; }
    public string? memo { get; set; }
}

public class ExpenseAcctRow
{
    public string? code { get; set; }
    public string? name { get; set; }
    public decimal? ibgum { get; set; }
    public decimal? chulgum { get; set; }
}

public class ExpenseAcctSummaryResult
{
    public decimal PrevBalance { get; set; }
    /// <summary>
    /// Defaults to an empty List behind IReadOnlyList, and PrevBalance defaults to 0, so a fresh
    /// result is usable without null checks.
    /// </summary>
    public IReadOnlyList<ExpenseAcctRow> Rows { get; set; } = new List<ExpenseAcctRow>();
}
