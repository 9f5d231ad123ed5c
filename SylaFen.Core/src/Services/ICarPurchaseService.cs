using System.Collections.Generic;
using System.Threading.Tasks;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

/// <summary>
/// Head-office purchase reports of the car (vehicle sales) family, each as an async and blocking pair.
/// </summary>
public interface ICarPurchaseService
{
    Task<Sale002Result> GetSummaryAsync(LedgerQuery q);
    Sale002Result GetSummary(LedgerQuery q);
    Task<IReadOnlyList<SalesRow>> GetHqPurchaseLedgerAsync(LedgerQuery q);
    IReadOnlyList<SalesRow> GetHqPurchaseLedger(LedgerQuery q);
    Task<IReadOnlyList<SalesRow>> GetHqProductLedgerAsync(LedgerQuery q);
    IReadOnlyList<SalesRow> GetHqProductLedger(LedgerQuery q);
    Task<IReadOnlyList<CarHqReceiptLedgerRow>> GetHqReceiptLedgerAsync(LedgerQuery q);
    IReadOnlyList<CarHqReceiptLedgerRow> GetHqReceiptLedger(LedgerQuery q);
    Task<IReadOnlyList<SaleMisuRow>> GetHqMisuAsync(LedgerQuery q);
    IReadOnlyList<SaleMisuRow> GetHqMisu(LedgerQuery q);
}
