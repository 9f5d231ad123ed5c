/*
 * Declares the purchase lookup contract that callers use for purchase reports. Each query takes a
 * single LedgerQuery and comes as a pair: a Task-returning asynchronous method and a synchronous
 * method with the same result type, so an implementation must provide both. Results are either a
 * dedicated result object or a read-only list of row models.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

/// <summary>매입 조회</summary>
public interface IPurchaseService
{
    /// <summary>
    /// These first three pairs share the PurchaseResult type, so callers can handle their outputs
    /// with the same code.
    /// </summary>
    Task<PurchaseResult> GetPurchasesAsync(LedgerQuery q);
    PurchaseResult GetPurchases(LedgerQuery q);

    Task<PurchaseResult> GetByProductAsync(LedgerQuery q);
    PurchaseResult GetByProduct(LedgerQuery q);

    Task<PurchaseResult> GetLedgerAsync(LedgerQuery q);
    PurchaseResult GetLedger(LedgerQuery q);

    /// <summary>
    /// List-returning queries such as this one use IReadOnlyList, so callers can read the rows but
    /// cannot add or remove them through the returned reference.
    /// </summary>
    Task<IReadOnlyList<PurchaseProductSummaryRow>> GetProductSummaryAsync(LedgerQuery q);
    IReadOnlyList<PurchaseProductSummaryRow> GetProductSummary(LedgerQuery q);

    Task<IReadOnlyList<SingleItemPurchaseRow>> GetSingleItemSummaryAsync(LedgerQuery q);
    IReadOnlyList<SingleItemPurchaseRow> GetSingleItemSummary(LedgerQuery q);

    Task<IReadOnlyList<PaymentLedgerRow>> GetPaymentLedgerAsync(LedgerQuery q);
    IReadOnlyList<PaymentLedgerRow> GetPaymentLedger(LedgerQuery q);

    Task<IReadOnlyList<BuyMisuRow>> GetMisuAsync(LedgerQuery q);
    IReadOnlyList<BuyMisuRow> GetMisu(LedgerQuery q);

    Task<Buy001Result> GetDailyReportAsync(LedgerQuery q);
    Buy001Result GetDailyReport(LedgerQuery q);

    Task<Buy002Result> GetSummaryAsync(LedgerQuery q);
    Buy002Result GetSummary(LedgerQuery q);

    Task<Buy003Result> GetDailyByCustAsync(LedgerQuery q);
    Buy003Result GetDailyByCust(LedgerQuery q);

    Task<BuyLedgerData> GetBuyLedgerAsync(LedgerQuery q);
    BuyLedgerData GetBuyLedger(LedgerQuery q);

    Task<IReadOnlyList<Buy012Row>> GetSingleItemSalesAsync(LedgerQuery q);
    IReadOnlyList<Buy012Row> GetSingleItemSales(LedgerQuery q);

    Task<IReadOnlyList<Buy015Row>> GetMonthlyGrowthAsync(LedgerQuery q);
    IReadOnlyList<Buy015Row> GetMonthlyGrowth(LedgerQuery q);

    Task<IReadOnlyList<Buy016Row>> GetQuarterlyAsync(LedgerQuery q);
    IReadOnlyList<Buy016Row> GetQuarterly(LedgerQuery q);

    Task<IReadOnlyList<TaxExemptPurchaseSummaryRow>> GetTaxExemptSummaryAsync(LedgerQuery q);
    IReadOnlyList<TaxExemptPurchaseSummaryRow> GetTaxExemptSummary(LedgerQuery q);

    /// <summary>
    /// This pair uses the same row type as the tax-exempt summary above, so both results can go
    /// through the same row-handling code.
    /// </summary>
    Task<IReadOnlyList<TaxExemptPurchaseSummaryRow>> GetSegQuarterlyTaxExemptSummaryAsync(LedgerQuery q);
    IReadOnlyList<TaxExemptPurchaseSummaryRow> GetSegQuarterlyTaxExemptSummary(LedgerQuery q);

    Task<IReadOnlyList<AnnualPurchaseRow>> GetAnnualAsync(LedgerQuery q);
    IReadOnlyList<AnnualPurchaseRow> GetAnnual(LedgerQuery q);
}
