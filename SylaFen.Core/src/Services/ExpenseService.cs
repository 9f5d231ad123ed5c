/*
 * Exposes the expense ledger and per-account summary queries, passing each LedgerQuery unchanged
 * to ExpenseRepository in paired async and synchronous forms.
 */
using SylaFen.Core.Data;
using SylaFen.Core.Models;
namespace SylaFen.Core.Services;

public class ExpenseService : IExpenseService
{
    /// <summary>
    /// All work is done by this repository; the service adds no filtering, caching or error
    /// handling.
    /// </summary>
    private readonly ExpenseRepository _repo;
    public ExpenseService(ExpenseRepository repo) { _repo = repo; }

    public Task<IReadOnlyList<ExpenseLedgerRow>> GetExpenseLedgerAsync(LedgerQuery q) => _repo.GetExpenseLedgerAsync(q);
    public IReadOnlyList<ExpenseLedgerRow> GetExpenseLedger(LedgerQuery q) => _repo.GetExpenseLedger(q);
    public Task<ExpenseAcctSummaryResult> GetExpenseAcctSummaryAsync(LedgerQuery q) => _repo.GetExpenseAcctSummaryAsync(q);
    public ExpenseAcctSummaryResult GetExpenseAcctSummary(LedgerQuery q) => _repo.GetExpenseAcctSummary(q);
}
