/*
 * Declares a contract with no state, in which every operation takes a single LedgerQuery and comes
 * in two forms: an asynchronous method returning a Task and a synchronous method with the same
 * name minus the Async suffix and the same result type. Most operations yield an IReadOnlyList of
 * row models, and seven yield one composite result object instead. Several row types are shared by
 * more than one operation, so changing such a model changes every report that returns it. The
 * interface sets no call order, so an implementer must provide both forms of each pair and a
 * caller may use either one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

/// <summary>
/// Both members of each pair share one result type, so a caller can switch between the synchronous
/// and asynchronous form without changing how it reads the result.
/// </summary>
public interface ICarSalesService
{
    /// <summary>
    /// Returns one Sale002Result object rather than a list, so callers read a composite result
    /// instead of iterating rows.
    /// </summary>
    Task<Sale002Result> GetSummaryAsync(LedgerQuery q);
    Sale002Result GetSummary(LedgerQuery q);
    /// <summary>
    /// Despite the per-customer wording in the name, the result is a single Sale003Result, not a
    /// list of rows.
    /// </summary>
    Task<Sale003Result> GetDailyByCustAsync(LedgerQuery q);
    Sale003Result GetDailyByCust(LedgerQuery q);
    /// <summary>
    /// Returns a single CarSaleLedgerData object rather than a row list.
    /// </summary>
    Task<CarSaleLedgerData> GetSaleLedgerAsync(LedgerQuery q);
    CarSaleLedgerData GetSaleLedger(LedgerQuery q);
    /// <summary>
    /// SalesRow is the result row for six operations: this one, GetProductLedger, GetByProduct,
    /// GetProfitLines, GetProfitLedger and GetDeliveryNote. A field added to or removed from it
    /// therefore reaches all six.
    /// </summary>
    Task<IReadOnlyList<SalesRow>> GetSalesAsync(LedgerQuery q);
    IReadOnlyList<SalesRow> GetSales(LedgerQuery q);
    Task<IReadOnlyList<SalesRow>> GetProductLedgerAsync(LedgerQuery q);
    IReadOnlyList<SalesRow> GetProductLedger(LedgerQuery q);
    Task<IReadOnlyList<SalesRow>> GetByProductAsync(LedgerQuery q);
    IReadOnlyList<SalesRow> GetByProduct(LedgerQuery q);
    Task<IReadOnlyList<CarProductSummaryRow>> GetProductSummaryAsync(LedgerQuery q);
    IReadOnlyList<CarProductSummaryRow> GetProductSummary(LedgerQuery q);
    Task<IReadOnlyList<CarReceiptLedgerRow>> GetReceiptLedgerAsync(LedgerQuery q);
    IReadOnlyList<CarReceiptLedgerRow> GetReceiptLedger(LedgerQuery q);
    Task<IReadOnlyList<SingleItemSaleRow>> GetSingleItemSummaryAsync(LedgerQuery q);
    IReadOnlyList<SingleItemSaleRow> GetSingleItemSummary(LedgerQuery q);
    Task<IReadOnlyList<ProductBuySaleRow>> GetProductBuySaleSummaryAsync(LedgerQuery q);
    IReadOnlyList<ProductBuySaleRow> GetProductBuySaleSummary(LedgerQuery q);
    Task<IReadOnlyList<Sale016Row>> GetQuarterlyAsync(LedgerQuery q);
    IReadOnlyList<Sale016Row> GetQuarterly(LedgerQuery q);
    /// <summary>
    /// TaxExemptSalesSummaryRow is shared with GetQuarterlyTaxExemptSummary and
    /// GetQuarterlyTaxExemptBuySummary, so the buy-side quarterly summary uses the same row shape
    /// as the sales summaries.
    /// </summary>
    Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetTaxExemptSummaryAsync(LedgerQuery q);
    IReadOnlyList<TaxExemptSalesSummaryRow> GetTaxExemptSummary(LedgerQuery q);
    /// <summary>
    /// AnnualSaleRow also serves GetAnnualByProduct, while the amount and sale-purchase variants
    /// each have their own row type.
    /// </summary>
    Task<IReadOnlyList<AnnualSaleRow>> GetAnnualAsync(LedgerQuery q);
    IReadOnlyList<AnnualSaleRow> GetAnnual(LedgerQuery q);
    Task<IReadOnlyList<AnnualSaleAmtRow>> GetAnnualAmountAsync(LedgerQuery q);
    IReadOnlyList<AnnualSaleAmtRow> GetAnnualAmount(LedgerQuery q);
    Task<IReadOnlyList<AnnualSalePurchaseRow>> GetAnnualSalePurchaseAsync(LedgerQuery q);
    IReadOnlyList<AnnualSalePurchaseRow> GetAnnualSalePurchase(LedgerQuery q);
    Task<IReadOnlyList<SortSumRow>> GetSortSumAsync(LedgerQuery q);
    IReadOnlyList<SortSumRow> GetSortSum(LedgerQuery q);
    Task<IReadOnlyList<CarSortQtyAmtRow>> GetSortQtyAmtAsync(LedgerQuery q);
    IReadOnlyList<CarSortQtyAmtRow> GetSortQtyAmt(LedgerQuery q);
    Task<IReadOnlyList<AnnualSaleRow>> GetAnnualByProductAsync(LedgerQuery q);
    IReadOnlyList<AnnualSaleRow> GetAnnualByProduct(LedgerQuery q);
    Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetQuarterlyTaxExemptSummaryAsync(LedgerQuery q);
    IReadOnlyList<TaxExemptSalesSummaryRow> GetQuarterlyTaxExemptSummary(LedgerQuery q);
    /// <summary>
    /// Returns one CarSale001Result object; the counterpart GetPurchaseDailyReport returns a
    /// separate CarBuy001Result type for the same LedgerQuery input.
    /// </summary>
    Task<CarSale001Result> GetDailyReportAsync(LedgerQuery q);
    CarSale001Result GetDailyReport(LedgerQuery q);
    Task<IReadOnlyList<Sale029Row>> GetDistributionHistoryAsync(LedgerQuery q);
    IReadOnlyList<Sale029Row> GetDistributionHistory(LedgerQuery q);
    Task<IReadOnlyList<Sale030Row>> GetDistributionHistory2Async(LedgerQuery q);
    IReadOnlyList<Sale030Row> GetDistributionHistory2(LedgerQuery q);
    Task<IReadOnlyList<CarChangeLedgerRow>> GetChangeLedgerAsync(LedgerQuery q);
    IReadOnlyList<CarChangeLedgerRow> GetChangeLedger(LedgerQuery q);
    Task<IReadOnlyList<CarProfitSummaryRow>> GetProfitSummaryAsync(LedgerQuery q);
    IReadOnlyList<CarProfitSummaryRow> GetProfitSummary(LedgerQuery q);
    Task<IReadOnlyList<SalesRow>> GetProfitLinesAsync(LedgerQuery q);
    IReadOnlyList<SalesRow> GetProfitLines(LedgerQuery q);
    Task<IReadOnlyList<SalesRow>> GetProfitLedgerAsync(LedgerQuery q);
    IReadOnlyList<SalesRow> GetProfitLedger(LedgerQuery q);
    Task<IReadOnlyList<CarProductProfitRow>> GetProductProfitAsync(LedgerQuery q);
    IReadOnlyList<CarProductProfitRow> GetProductProfit(LedgerQuery q);
    Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetQuarterlyTaxExemptBuySummaryAsync(LedgerQuery q);
    IReadOnlyList<TaxExemptSalesSummaryRow> GetQuarterlyTaxExemptBuySummary(LedgerQuery q);
    Task<IReadOnlyList<MonthlyTaxExemptPurchaseRow>> GetMonthlyTaxExemptPurchaseAsync(LedgerQuery q);
    IReadOnlyList<MonthlyTaxExemptPurchaseRow> GetMonthlyTaxExemptPurchase(LedgerQuery q);
    /// <summary>
    /// CarSaleDailySummaryRow is reused by GetTaxInvoiceQuarterSummary, so the daily summary and
    /// the quarterly tax-invoice summary share one row model.
    /// </summary>
    Task<IReadOnlyList<CarSaleDailySummaryRow>> GetDailySummaryAsync(LedgerQuery q);
    IReadOnlyList<CarSaleDailySummaryRow> GetDailySummary(LedgerQuery q);
    Task<IReadOnlyList<SaleMisuRow>> GetMisuAsync(LedgerQuery q);
    IReadOnlyList<SaleMisuRow> GetMisu(LedgerQuery q);
    Task<IReadOnlyList<CarBelowCostRow>> GetBelowCostRawAsync(LedgerQuery q);
    IReadOnlyList<CarBelowCostRow> GetBelowCostRaw(LedgerQuery q);
    Task<IReadOnlyList<SettlementRow>> GetSettlementAsync(LedgerQuery q);
    IReadOnlyList<SettlementRow> GetSettlement(LedgerQuery q);
    Task<IReadOnlyList<CarDailySaleRow>> GetDailySalesAsync(LedgerQuery q);
    IReadOnlyList<CarDailySaleRow> GetDailySales(LedgerQuery q);
    Task<IReadOnlyList<Sale015Row>> GetMonthlyGrowthAsync(LedgerQuery q);
    IReadOnlyList<Sale015Row> GetMonthlyGrowth(LedgerQuery q);
    /// <summary>
    /// Returns one MonthlyVisitData object rather than a list.
    /// </summary>
    Task<MonthlyVisitData> GetMonthlyVisitAsync(LedgerQuery q);
    MonthlyVisitData GetMonthlyVisit(LedgerQuery q);
    Task<IReadOnlyList<CarSupplierProfitRow>> GetSupplierProfitAsync(LedgerQuery q);
    IReadOnlyList<CarSupplierProfitRow> GetSupplierProfit(LedgerQuery q);
    Task<CarBuy001Result> GetPurchaseDailyReportAsync(LedgerQuery q);
    CarBuy001Result GetPurchaseDailyReport(LedgerQuery q);
    Task<IReadOnlyList<CarDailyPurchaseSummaryRow>> GetDailyPurchaseSummaryAsync(LedgerQuery q);
    IReadOnlyList<CarDailyPurchaseSummaryRow> GetDailyPurchaseSummary(LedgerQuery q);
    /// <summary>
    /// PurchaseRow is shared with GetSingleItemPurchaseLedger, so both purchase ledgers expose
    /// identical columns.
    /// </summary>
    Task<IReadOnlyList<PurchaseRow>> GetPurchaseLedgerAsync(LedgerQuery q);
    IReadOnlyList<PurchaseRow> GetPurchaseLedger(LedgerQuery q);
    Task<IReadOnlyList<PurchaseRow>> GetSingleItemPurchaseLedgerAsync(LedgerQuery q);
    IReadOnlyList<PurchaseRow> GetSingleItemPurchaseLedger(LedgerQuery q);
    Task<IReadOnlyList<PurchaseProductSummaryRow>> GetPurchaseProductSummaryAsync(LedgerQuery q);
    IReadOnlyList<PurchaseProductSummaryRow> GetPurchaseProductSummary(LedgerQuery q);
    /// <summary>
    /// CarTaxInvoiceMonthlySummaryRow is also the result row of GetStatementSummary.
    /// </summary>
    Task<IReadOnlyList<CarTaxInvoiceMonthlySummaryRow>> GetTaxInvoiceMonthlySummaryAsync(LedgerQuery q);
    IReadOnlyList<CarTaxInvoiceMonthlySummaryRow> GetTaxInvoiceMonthlySummary(LedgerQuery q);
    /// <summary>
    /// CarBillMonthlySummaryRow serves both this monthly summary and GetBillQuarterSummary.
    /// </summary>
    Task<IReadOnlyList<CarBillMonthlySummaryRow>> GetMonthlyBillSummaryAsync(LedgerQuery q);
    IReadOnlyList<CarBillMonthlySummaryRow> GetMonthlyBillSummary(LedgerQuery q);
    Task<IReadOnlyList<CarSaleDailySummaryRow>> GetTaxInvoiceQuarterSummaryAsync(LedgerQuery q);
    IReadOnlyList<CarSaleDailySummaryRow> GetTaxInvoiceQuarterSummary(LedgerQuery q);
    Task<IReadOnlyList<CarBillMonthlySummaryRow>> GetBillQuarterSummaryAsync(LedgerQuery q);
    IReadOnlyList<CarBillMonthlySummaryRow> GetBillQuarterSummary(LedgerQuery q);
    /// <summary>
    /// Returns one MonthlyTaxExemptSalesSummary object, unlike GetMonthlyTaxExemptPurchase, which
    /// returns a list of MonthlyTaxExemptPurchaseRow.
    /// </summary>
    Task<MonthlyTaxExemptSalesSummary> GetMonthlyTaxExemptSalesSummaryAsync(LedgerQuery q);
    MonthlyTaxExemptSalesSummary GetMonthlyTaxExemptSalesSummary(LedgerQuery q);
    Task<IReadOnlyList<CarQuarterTaxExemptTotalRow>> GetQuarterTaxExemptTotalAsync(LedgerQuery q);
    IReadOnlyList<CarQuarterTaxExemptTotalRow> GetQuarterTaxExemptTotal(LedgerQuery q);
    Task<IReadOnlyList<CarQuarterTaxExemptByCustRow>> GetQuarterTaxExemptByCustAsync(LedgerQuery q);
    IReadOnlyList<CarQuarterTaxExemptByCustRow> GetQuarterTaxExemptByCust(LedgerQuery q);
    Task<IReadOnlyList<CarBatchStatementRow>> GetBatchStatementSummaryAsync(LedgerQuery q);
    IReadOnlyList<CarBatchStatementRow> GetBatchStatementSummary(LedgerQuery q);
    Task<IReadOnlyList<CarShipRow>> GetShipAllAsync(LedgerQuery q);
    IReadOnlyList<CarShipRow> GetShipAll(LedgerQuery q);
    Task<IReadOnlyList<SalesRow>> GetDeliveryNoteAsync(LedgerQuery q);
    IReadOnlyList<SalesRow> GetDeliveryNote(LedgerQuery q);
    Task<IReadOnlyList<CarTaxInvoiceMonthlySummaryRow>> GetStatementSummaryAsync(LedgerQuery q);
    IReadOnlyList<CarTaxInvoiceMonthlySummaryRow> GetStatementSummary(LedgerQuery q);
    /// <summary>
    /// Returns CarJpPriceRow, a different type from the JpPriceChangeRow returned by
    /// IGaInquiryService.GetJpPriceChangeList, and takes a LedgerQuery rather than a GaItemQuery.
    /// </summary>
    Task<IReadOnlyList<CarJpPriceRow>> GetJpPriceChangeAsync(LedgerQuery q);
    IReadOnlyList<CarJpPriceRow> GetJpPriceChange(LedgerQuery q);
}
