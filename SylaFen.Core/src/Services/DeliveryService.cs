/*
 * Serves three delivery queries, for purchases and profit, by passing each LedgerQuery unchanged
 * to the DeliveryRepository given at construction. Each query has an async form that hands back
 * the repository's Task and a synchronous twin.
 */
using Dapper;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

public class DeliveryService : IDeliveryService
{
    private readonly SylaFen.Core.Data.DeliveryRepository _repo;
    /// <summary>
    /// Stores the repository without a null check, so a null argument fails only when the first
    /// query is called.
    /// </summary>
    public DeliveryService(SylaFen.Core.Data.DeliveryRepository repo) { _repo = repo; }

    public Task<IReadOnlyList<DeliveryPurchaseRow>> GetDeliverySaupPurchaseAsync(LedgerQuery q) => _repo.GetDeliverySaupPurchaseAsync(q);
    public IReadOnlyList<DeliveryPurchaseRow> GetDeliverySaupPurchase(LedgerQuery q) => _repo.GetDeliverySaupPurchase(q);
    public Task<IReadOnlyList<DeliveryProfitRow>> GetDeliveryProfitSummaryAsync(LedgerQuery q) => _repo.GetDeliveryProfitSummaryAsync(q);
    public IReadOnlyList<DeliveryProfitRow> GetDeliveryProfitSummary(LedgerQuery q) => _repo.GetDeliveryProfitSummary(q);
    public Task<IReadOnlyList<DeliveryProductProfitRow>> GetDeliveryProductProfitAsync(LedgerQuery q) => _repo.GetDeliveryProductProfitAsync(q);
    public IReadOnlyList<DeliveryProductProfitRow> GetDeliveryProductProfit(LedgerQuery q) => _repo.GetDeliveryProductProfit(q);
}
