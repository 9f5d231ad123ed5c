/*
 * Declares a ledger operation returning a read-only list of ExpenseLedgerRow and a summary
 * operation returning one ExpenseAcctSummaryResult, each in asynchronous and synchronous form
 * taking a LedgerQuery.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

public interface IExpenseService
{
    Task<IReadOnlyList<ExpenseLedgerRow>>  GetExpenseLedgerAsync(LedgerQuery q);
    IReadOnlyList<ExpenseLedgerRow>        GetExpenseLedger(LedgerQuery q);
    Task<ExpenseAcctSummaryResult>         GetExpenseAcctSummaryAsync(LedgerQuery q);
    ExpenseAcctSummaryResult               GetExpenseAcctSummary(LedgerQuery q);
}
