/*
 * Declares three operation pairs, asynchronous and synchronous, that take a LedgerQuery and all
 * return read-only lists of the same MoveLedgerRow type. As a result, the plain ledger, the
 * by-location ledger and the product summary share one row model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

public interface IMoveService
{
    Task<IReadOnlyList<MoveLedgerRow>> GetMoveLedgerAsync(LedgerQuery q);
    IReadOnlyList<MoveLedgerRow>       GetMoveLedger(LedgerQuery q);
    Task<IReadOnlyList<MoveLedgerRow>> GetMoveLedgerByLocationAsync(LedgerQuery q);
    IReadOnlyList<MoveLedgerRow>       GetMoveLedgerByLocation(LedgerQuery q);
    Task<IReadOnlyList<MoveLedgerRow>> GetMoveProductSummaryAsync(LedgerQuery q);
    IReadOnlyList<MoveLedgerRow>       GetMoveProductSummary(LedgerQuery q);
}
