/*
 * Passes move ledger queries (plain, by location and per-product summary) straight to
 * MoveRepository, each in an async and a synchronous form.
 */
using SylaFen.Core.Data;
using SylaFen.Core.Models;
namespace SylaFen.Core.Services;

public class MoveService : IMoveService
{
    private readonly MoveRepository _repo;
    public MoveService(MoveRepository repo) { _repo = repo; }

    public Task<IReadOnlyList<MoveLedgerRow>> GetMoveLedgerAsync(LedgerQuery q) => _repo.GetMoveLedgerAsync(q);
    public IReadOnlyList<MoveLedgerRow> GetMoveLedger(LedgerQuery q) => _repo.GetMoveLedger(q);
    public Task<IReadOnlyList<MoveLedgerRow>> GetMoveLedgerByLocationAsync(LedgerQuery q) => _repo.GetMoveLedgerByLocationAsync(q);
    public IReadOnlyList<MoveLedgerRow> GetMoveLedgerByLocation(LedgerQuery q) => _repo.GetMoveLedgerByLocation(q);
    /// <summary>
    /// The product summary returns the same MoveLedgerRow type as the ledger queries, so callers
    /// read summary data through ledger-shaped rows.
    /// </summary>
    public Task<IReadOnlyList<MoveLedgerRow>> GetMoveProductSummaryAsync(LedgerQuery q) => _repo.GetMoveProductSummaryAsync(q);
    public IReadOnlyList<MoveLedgerRow> GetMoveProductSummary(LedgerQuery q) => _repo.GetMoveProductSummary(q);
}
