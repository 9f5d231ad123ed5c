/*
 * Declares the sales reporting contract, where each operation comes as a pair: a Task-returning
 * method with an Async suffix, and a blocking method with the same base name, the same single
 * parameter and the same result type. The first three pairs take a SalesQuery and return a
 * SalesResult. Every other pair takes a LedgerQuery and returns either a composite data object or
 * an IReadOnlyList of row records. The contract expresses no shared state or required call order,
 * so each method stands alone, and an implementing class must supply both forms of every pair.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

/// <summary>
/// Adding or renaming a member here forces the same change in every implementing class, and keeping
/// the pairing means adding two members whose parameter and result types match exactly.
/// </summary>
public interface ISalesService
{
    /// <summary>
    /// SalesQuery appears only in these three pairs, and all three return SalesResult, so code that
    /// consumes one of these results can consume the others. A caller holding only a LedgerQuery
    /// cannot reach these methods without building a SalesQuery.
    /// </summary>
    Task<SalesResult> GetSalesAsync(SalesQuery q);
    SalesResult GetSales(SalesQuery q);
    Task<SalesResult> GetByProductAsync(SalesQuery q);
    SalesResult GetByProduct(SalesQuery q);
    Task<SalesResult> GetProductLedgerAsync(SalesQuery q);
    SalesResult GetProductLedger(SalesQuery q);
    /// <summary>
    /// From here on every method takes a LedgerQuery, so a single query object built by a caller
    /// can be passed to any of the remaining reports.
    /// </summary>
    Task<IReadOnlyList<SaleProductBoxEaSummaryRow>> GetProductBoxEaSummaryAsync(LedgerQuery q);
    IReadOnlyList<SaleProductBoxEaSummaryRow> GetProductBoxEaSummary(LedgerQuery q);
    Task<IReadOnlyList<GaReceiptLedgerRow>> GetGaReceiptLedgerAsync(LedgerQuery q);
    IReadOnlyList<GaReceiptLedgerRow> GetGaReceiptLedger(LedgerQuery q);
    /// <summary>
    /// GetProfitSummary has its own DeliveryProfitRow, while GetProfitLines and GetProfitLedger
    /// below both return SalesRow lists, so a change to SalesRow reaches both of those reports.
    /// </summary>
    Task<IReadOnlyList<DeliveryProfitRow>> GetProfitSummaryAsync(LedgerQuery q);
    IReadOnlyList<DeliveryProfitRow> GetProfitSummary(LedgerQuery q);
    Task<IReadOnlyList<SalesRow>> GetProfitLinesAsync(LedgerQuery q);
    IReadOnlyList<SalesRow> GetProfitLines(LedgerQuery q);
    Task<IReadOnlyList<SalesRow>> GetProfitLedgerAsync(LedgerQuery q);
    IReadOnlyList<SalesRow> GetProfitLedger(LedgerQuery q);
    /// <summary>
    /// Both product-profit pairs return CarProductProfitRow. At this level the supplier variant
    /// differs only in name, so any difference in how rows are built lives in the implementation.
    /// </summary>
    Task<IReadOnlyList<CarProductProfitRow>> GetProductProfitAsync(LedgerQuery q);
    IReadOnlyList<CarProductProfitRow> GetProductProfit(LedgerQuery q);
    Task<IReadOnlyList<CarProductProfitRow>> GetSupplierProductProfitAsync(LedgerQuery q);
    IReadOnlyList<CarProductProfitRow> GetSupplierProductProfit(LedgerQuery q);
    Task<IReadOnlyList<Pbs001DayRow>> GetSalePurchaseDailyByCustAsync(LedgerQuery q);
    IReadOnlyList<Pbs001DayRow> GetSalePurchaseDailyByCust(LedgerQuery q);
    /// <summary>
    /// GetSalesPurchaseLedger returns a single PbsLedgerData object rather than a list, unlike its
    /// neighbours.
    /// </summary>
    Task<PbsLedgerData> GetSalesPurchaseLedgerAsync(LedgerQuery q);
    PbsLedgerData GetSalesPurchaseLedger(LedgerQuery q);
    /// <summary>
    /// ProductBuySaleRow is shared by this pair, GetProductBuySaleSummary and
    /// GetProductBuySaleQtySummary, so its shape is fixed for three reports at once.
    /// </summary>
    Task<IReadOnlyList<ProductBuySaleRow>> GetProductBuySaleSummaryPbsAsync(LedgerQuery q);
    IReadOnlyList<ProductBuySaleRow> GetProductBuySaleSummaryPbs(LedgerQuery q);
    /// <summary>
    /// GetDailyReport, GetSummary and GetDailyByCust each return their own numbered result type
    /// rather than a row list.
    /// </summary>
    Task<Sale001Result> GetDailyReportAsync(LedgerQuery q);
    Sale001Result GetDailyReport(LedgerQuery q);
    Task<Sale002Result> GetSummaryAsync(LedgerQuery q);
    Sale002Result GetSummary(LedgerQuery q);
    Task<Sale003Result> GetDailyByCustAsync(LedgerQuery q);
    Sale003Result GetDailyByCust(LedgerQuery q);
    Task<SaleLedgerData> GetSaleLedgerAsync(LedgerQuery q);
    SaleLedgerData GetSaleLedger(LedgerQuery q);
    Task<IReadOnlyList<SaleProductSummaryRow>> GetProductSummaryAsync(LedgerQuery q);
    IReadOnlyList<SaleProductSummaryRow> GetProductSummary(LedgerQuery q);
    Task<IReadOnlyList<SingleItemSaleRow>> GetSingleItemSummaryAsync(LedgerQuery q);
    IReadOnlyList<SingleItemSaleRow> GetSingleItemSummary(LedgerQuery q);
    Task<IReadOnlyList<ReceiptLedgerRow>> GetReceiptLedgerAsync(LedgerQuery q);
    IReadOnlyList<ReceiptLedgerRow> GetReceiptLedger(LedgerQuery q);
    /// <summary>
    /// GetMisu and GetMisuTax return the same SaleMisuRow list, just as GetAnnual and
    /// GetAnnualByProduct share AnnualSaleRow.
    /// </summary>
    Task<IReadOnlyList<SaleMisuRow>> GetMisuAsync(LedgerQuery q);
    IReadOnlyList<SaleMisuRow> GetMisu(LedgerQuery q);
    Task<IReadOnlyList<Sale015Row>> GetMonthlyGrowthAsync(LedgerQuery q);
    IReadOnlyList<Sale015Row> GetMonthlyGrowth(LedgerQuery q);
    Task<IReadOnlyList<Sale016Row>> GetQuarterlyAsync(LedgerQuery q);
    IReadOnlyList<Sale016Row> GetQuarterly(LedgerQuery q);
    /// <summary>
    /// TaxExemptSalesSummaryRow is shared by this pair, GetQuarterlyTaxExemptSummary and
    /// GetQuarterlyTaxExemptBuySummary. The monthly tax-exempt sales and purchase pairs use
    /// separate row types.
    /// </summary>
    Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetTaxExemptSummaryAsync(LedgerQuery q);
    IReadOnlyList<TaxExemptSalesSummaryRow> GetTaxExemptSummary(LedgerQuery q);
    Task<IReadOnlyList<AnnualSaleRow>> GetAnnualAsync(LedgerQuery q);
    IReadOnlyList<AnnualSaleRow> GetAnnual(LedgerQuery q);
    Task<IReadOnlyList<ProductBuySaleRow>> GetProductBuySaleSummaryAsync(LedgerQuery q);
    IReadOnlyList<ProductBuySaleRow> GetProductBuySaleSummary(LedgerQuery q);
    Task<IReadOnlyList<Sale013Row>> GetBelowCostAsync(LedgerQuery q);
    IReadOnlyList<Sale013Row> GetBelowCost(LedgerQuery q);
    /// <summary>
    /// GetDailySales returns DailySaleRow, while GetDailySalesLedger returns the distinct
    /// SaleLineDaily, so the two daily reports do not share a row shape.
    /// </summary>
    Task<IReadOnlyList<DailySaleRow>> GetDailySalesAsync(LedgerQuery q);
    IReadOnlyList<DailySaleRow> GetDailySales(LedgerQuery q);
    Task<IReadOnlyList<SettlementRow>> GetSettlementAsync(LedgerQuery q);
    IReadOnlyList<SettlementRow> GetSettlement(LedgerQuery q);
    Task<MonthlyVisitData> GetMonthlyVisitAsync(LedgerQuery q);
    MonthlyVisitData GetMonthlyVisit(LedgerQuery q);
    Task<IReadOnlyList<SortSumRow>> GetSortSumAsync(LedgerQuery q);
    IReadOnlyList<SortSumRow> GetSortSum(LedgerQuery q);
    Task<IReadOnlyList<AnnualSalePurchaseRow>> GetAnnualSalePurchaseAsync(LedgerQuery q);
    IReadOnlyList<AnnualSalePurchaseRow> GetAnnualSalePurchase(LedgerQuery q);
    Task<IReadOnlyList<AnnualSaleAmtRow>> GetAnnualAmountAsync(LedgerQuery q);
    IReadOnlyList<AnnualSaleAmtRow> GetAnnualAmount(LedgerQuery q);
    Task<IReadOnlyList<AnnualSaleRow>> GetAnnualByProductAsync(LedgerQuery q);
    IReadOnlyList<AnnualSaleRow> GetAnnualByProduct(LedgerQuery q);
    Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetQuarterlyTaxExemptSummaryAsync(LedgerQuery q);
    IReadOnlyList<TaxExemptSalesSummaryRow> GetQuarterlyTaxExemptSummary(LedgerQuery q);
    Task<IReadOnlyList<SaleProductSummaryByPriceRow>> GetProductSummaryByPriceAsync(LedgerQuery q);
    IReadOnlyList<SaleProductSummaryByPriceRow> GetProductSummaryByPrice(LedgerQuery q);
    Task<IReadOnlyList<Sale034Row>> GetChangeLedgerAsync(LedgerQuery q);
    IReadOnlyList<Sale034Row> GetChangeLedger(LedgerQuery q);
    Task<IReadOnlyList<SaleMisuRow>> GetMisuTaxAsync(LedgerQuery q);
    IReadOnlyList<SaleMisuRow> GetMisuTax(LedgerQuery q);
    Task<IReadOnlyList<ProductBuySaleRow>> GetProductBuySaleQtySummaryAsync(LedgerQuery q);
    IReadOnlyList<ProductBuySaleRow> GetProductBuySaleQtySummary(LedgerQuery q);
    /// <summary>
    /// GetBalanceConfirm, GetMonthlyVisit and the three settlement pairs below return composite
    /// data objects, so callers read named parts instead of iterating rows.
    /// </summary>
    Task<BalanceConfirmData> GetBalanceConfirmAsync(LedgerQuery q);
    BalanceConfirmData GetBalanceConfirm(LedgerQuery q);
    Task<IReadOnlyList<SaleLineDaily>> GetDailySalesLedgerAsync(LedgerQuery q);
    IReadOnlyList<SaleLineDaily> GetDailySalesLedger(LedgerQuery q);
    Task<IReadOnlyList<Sale029Row>> GetDistributionHistoryAsync(LedgerQuery q);
    IReadOnlyList<Sale029Row> GetDistributionHistory(LedgerQuery q);
    Task<IReadOnlyList<Sale030Row>> GetDistributionHistory2Async(LedgerQuery q);
    IReadOnlyList<Sale030Row> GetDistributionHistory2(LedgerQuery q);
    Task<IReadOnlyList<Row037>> GetItemInspectionAsync(LedgerQuery q);
    IReadOnlyList<Row037> GetItemInspection(LedgerQuery q);
    Task<MonthSettlementData> GetMonthSettlementAsync(LedgerQuery q);
    MonthSettlementData GetMonthSettlement(LedgerQuery q);
    Task<MonthStockSettlementData> GetMonthStockSettlementAsync(LedgerQuery q);
    MonthStockSettlementData GetMonthStockSettlement(LedgerQuery q);
    Task<DaySettlementData> GetDaySettlementAsync(LedgerQuery q);
    DaySettlementData GetDaySettlement(LedgerQuery q);
    /// <summary>
    /// The invoice and bill reports reuse two row types. InvoiceMonthlyRow serves the four monthly
    /// pairs and InvoiceQuarterRow the four quarterly pairs, both with and without Purchase in the
    /// name, so changing either type affects four reports.
    /// </summary>
    Task<IReadOnlyList<TaxInvoiceWorkRow>> GetTaxInvoiceWorkAsync(LedgerQuery q);
    IReadOnlyList<TaxInvoiceWorkRow> GetTaxInvoiceWork(LedgerQuery q);
    Task<IReadOnlyList<BillWorkRow>> GetBillWorkAsync(LedgerQuery q);
    IReadOnlyList<BillWorkRow> GetBillWork(LedgerQuery q);
    Task<IReadOnlyList<InvoiceMonthlyRow>> GetTaxInvoiceMonthlyAsync(LedgerQuery q);
    IReadOnlyList<InvoiceMonthlyRow> GetTaxInvoiceMonthly(LedgerQuery q);
    Task<IReadOnlyList<InvoiceMonthlyRow>> GetBillMonthlyAsync(LedgerQuery q);
    IReadOnlyList<InvoiceMonthlyRow> GetBillMonthly(LedgerQuery q);
    Task<IReadOnlyList<InvoiceQuarterRow>> GetTaxInvoiceQuarterAsync(LedgerQuery q);
    IReadOnlyList<InvoiceQuarterRow> GetTaxInvoiceQuarter(LedgerQuery q);
    Task<IReadOnlyList<InvoiceQuarterRow>> GetBillQuarterAsync(LedgerQuery q);
    IReadOnlyList<InvoiceQuarterRow> GetBillQuarter(LedgerQuery q);
    Task<IReadOnlyList<InvoiceQuarterRow>> GetTaxInvoicePurchaseQuarterAsync(LedgerQuery q);
    IReadOnlyList<InvoiceQuarterRow> GetTaxInvoicePurchaseQuarter(LedgerQuery q);
    Task<IReadOnlyList<InvoiceQuarterRow>> GetBillPurchaseQuarterAsync(LedgerQuery q);
    IReadOnlyList<InvoiceQuarterRow> GetBillPurchaseQuarter(LedgerQuery q);
    Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetQuarterlyTaxExemptBuySummaryAsync(LedgerQuery q);
    IReadOnlyList<TaxExemptSalesSummaryRow> GetQuarterlyTaxExemptBuySummary(LedgerQuery q);
    Task<IReadOnlyList<InvoiceMonthlyRow>> GetTaxInvoicePurchaseMonthlyAsync(LedgerQuery q);
    IReadOnlyList<InvoiceMonthlyRow> GetTaxInvoicePurchaseMonthly(LedgerQuery q);
    Task<IReadOnlyList<InvoiceMonthlyRow>> GetBillPurchaseMonthlyAsync(LedgerQuery q);
    IReadOnlyList<InvoiceMonthlyRow> GetBillPurchaseMonthly(LedgerQuery q);
    Task<IReadOnlyList<MonthlyTaxExemptSalesSummaryRow>> GetMonthlyTaxExemptSummaryAsync(LedgerQuery q);
    IReadOnlyList<MonthlyTaxExemptSalesSummaryRow> GetMonthlyTaxExemptSummary(LedgerQuery q);
    Task<IReadOnlyList<MonthlyTaxExemptPurchaseRow>> GetMonthlyTaxExemptPurchaseAsync(LedgerQuery q);
    IReadOnlyList<MonthlyTaxExemptPurchaseRow> GetMonthlyTaxExemptPurchase(LedgerQuery q);
    /// <summary>
    /// Both reconcile pairs return InvoiceReconcileRow; only the method name separates them here.
    /// </summary>
    Task<IReadOnlyList<InvoiceReconcileRow>> GetSalesInvoiceReconcileAsync(LedgerQuery q);
    IReadOnlyList<InvoiceReconcileRow> GetSalesInvoiceReconcile(LedgerQuery q);
    Task<IReadOnlyList<InvoiceReconcileRow>> GetPurchaseInvoiceReconcileAsync(LedgerQuery q);
    IReadOnlyList<InvoiceReconcileRow> GetPurchaseInvoiceReconcile(LedgerQuery q);
    Task<IReadOnlyList<PurchaseBookItemRow>> GetPurchaseBookAsync(LedgerQuery q);
    IReadOnlyList<PurchaseBookItemRow> GetPurchaseBook(LedgerQuery q);
    Task<IReadOnlyList<PackingListRow>> GetPackingListAsync(LedgerQuery q);
    IReadOnlyList<PackingListRow> GetPackingList(LedgerQuery q);
    Task<IReadOnlyList<MarketOrderRow>> GetMarketOrderSummaryAsync(LedgerQuery q);
    IReadOnlyList<MarketOrderRow> GetMarketOrderSummary(LedgerQuery q);
    Task<IReadOnlyList<DeliveryPickingRow>> GetDeliveryPickingAsync(LedgerQuery q);
    IReadOnlyList<DeliveryPickingRow> GetDeliveryPicking(LedgerQuery q);
    /// <summary>
    /// GetChulSectionSummary and GetChulQtySummary return distinct row types despite sharing a
    /// prefix.
    /// </summary>
    Task<IReadOnlyList<ChulSectionRow>> GetChulSectionSummaryAsync(LedgerQuery q);
    IReadOnlyList<ChulSectionRow> GetChulSectionSummary(LedgerQuery q);
    Task<IReadOnlyList<ChulQtySummaryRow>> GetChulQtySummaryAsync(LedgerQuery q);
    IReadOnlyList<ChulQtySummaryRow> GetChulQtySummary(LedgerQuery q);
    Task<IReadOnlyList<EventBoxSalesRow>> GetEventBoxSalesAsync(LedgerQuery q);
    IReadOnlyList<EventBoxSalesRow> GetEventBoxSales(LedgerQuery q);
    Task<IReadOnlyList<BillStatusRow>> GetBillStatusAsync(LedgerQuery q);
    IReadOnlyList<BillStatusRow> GetBillStatus(LedgerQuery q);
    Task<IReadOnlyList<DayCloseStatusRow>> GetDayCloseStatusAsync(LedgerQuery q);
    IReadOnlyList<DayCloseStatusRow> GetDayCloseStatus(LedgerQuery q);
    /// <summary>
    /// Like every pair above, neither form takes a cancellation token, so a caller cannot cancel a
    /// running query through this contract.
    /// </summary>
    Task<IReadOnlyList<QuoteLedgerRow>> GetQuoteLedgerAsync(LedgerQuery q);
    IReadOnlyList<QuoteLedgerRow> GetQuoteLedger(LedgerQuery q);
}
