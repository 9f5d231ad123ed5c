/*
 * Declares three operation pairs, each an asynchronous Task-returning method and its synchronous
 * twin, that take a LedgerQuery and return a read-only list of a row type specific to that
 * operation; the interface holds no state and sets no call order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

public interface IDeliveryService
{
    Task<IReadOnlyList<DeliveryPurchaseRow>>   GetDeliverySaupPurchaseAsync(LedgerQuery q);
    IReadOnlyList<DeliveryPurchaseRow>         GetDeliverySaupPurchase(LedgerQuery q);
    Task<IReadOnlyList<DeliveryProfitRow>>     GetDeliveryProfitSummaryAsync(LedgerQuery q);
    IReadOnlyList<DeliveryProfitRow>           GetDeliveryProfitSummary(LedgerQuery q);
    Task<IReadOnlyList<DeliveryProductProfitRow>> GetDeliveryProductProfitAsync(LedgerQuery q);
    IReadOnlyList<DeliveryProductProfitRow>       GetDeliveryProductProfit(LedgerQuery q);
}
