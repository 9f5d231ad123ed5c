/*
 * Forwards each LedgerQuery unchanged to CarPurchaseRepository, exposing a Sale002Result summary
 * and the HQ purchase, product, receipt and Misu ledgers in async and synchronous pairs. The
 * service adds no validation or state of its own, so query rules live in the repository.
 */
using SylaFen.Core.Data;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

public class CarPurchaseService : ICarPurchaseService
{
    private readonly CarPurchaseRepository _repo;
    public CarPurchaseService(CarPurchaseRepository repo) { _repo = repo; }

    /// <summary>
    /// The sync and async variants call separate repository methods, so changing a query means
    /// keeping both repository methods in step.
    /// </summary>
    public Task<Sale002Result> GetSummaryAsync(LedgerQuery q) => _repo.GetSummaryAsync(q);
    public Sale002Result GetSummary(LedgerQuery q) => _repo.GetSummary(q);

    public Task<IReadOnlyList<SalesRow>> GetHqPurchaseLedgerAsync(LedgerQuery q) => _repo.GetHqPurchaseLedgerAsync(q);
    public IReadOnlyList<SalesRow> GetHqPurchaseLedger(LedgerQuery q) => _repo.GetHqPurchaseLedger(q);

    public Task<IReadOnlyList<SalesRow>> GetHqProductLedgerAsync(LedgerQuery q) => _repo.GetHqProductLedgerAsync(q);
    public IReadOnlyList<SalesRow> GetHqProductLedger(LedgerQuery q) => _repo.GetHqProductLedger(q);

    public Task<IReadOnlyList<CarHqReceiptLedgerRow>> GetHqReceiptLedgerAsync(LedgerQuery q) => _repo.GetHqReceiptLedgerAsync(q);
    public IReadOnlyList<CarHqReceiptLedgerRow> GetHqReceiptLedger(LedgerQuery q) => _repo.GetHqReceiptLedger(q);

    public Task<IReadOnlyList<SaleMisuRow>> GetHqMisuAsync(LedgerQuery q) => _repo.GetHqMisuAsync(q);
    public IReadOnlyList<SaleMisuRow> GetHqMisu(LedgerQuery q) => _repo.GetHqMisu(q);
}
