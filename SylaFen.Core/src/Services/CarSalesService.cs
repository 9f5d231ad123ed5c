/*
 * Exposes car sales and purchase report queries behind ICarSalesService by handing each call, with
 * its LedgerQuery unchanged, to one CarSalesRepository supplied at construction. Every query comes
 * as a pair: an async method that returns the repository's Task, and a synchronous twin that
 * returns the result directly. Both members of a pair take the same LedgerQuery, so a caller can
 * switch between them without changing the filter. No method inspects, validates, copies or
 * reshapes the query or the result, so null handling, filtering, ordering and errors come entirely
 * from the repository. The service keeps no state besides the repository reference and imposes no
 * call order of its own.
 */
using Dapper;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

/// <summary>
/// The interface is implemented purely by delegation. Adding a query means adding an interface
/// member, a repository method and a one-line forward here. Keep the async and sync forms next to
/// each other so that neither variant is left out.
/// </summary>
public class CarSalesService : ICarSalesService
{
    /// <summary>
    /// This is the only field. It is set once in the constructor and never reassigned. Its type is
    /// the concrete repository class rather than an interface, so pointing the service at a
    /// different data source means changing this declared type.
    /// </summary>
    private readonly SylaFen.Core.Data.CarSalesRepository _repo;
    /// <summary>
    /// The constructor stores the argument without a null check. A null repository is accepted here
    /// and fails with a NullReferenceException only when the first query method is called.
    /// </summary>
    public CarSalesService(SylaFen.Core.Data.CarSalesRepository repo) { _repo = repo; }

    /// <summary>
    /// The async forwards return the repository's Task without awaiting it, so this class adds no
    /// state machine of its own. An exception stored in that Task surfaces when the caller awaits
    /// it. A repository method that throws before producing a Task throws straight out of this
    /// call.
    /// </summary>
    public Task<Sale002Result> GetSummaryAsync(LedgerQuery q) => _repo.GetSummaryAsync(q);
    /// <summary>
    /// Each synchronous twin calls a different repository method from its async form. A change to
    /// the behaviour of one query may therefore need to be made in both repository methods to keep
    /// the pair consistent.
    /// </summary>
    public Sale002Result GetSummary(LedgerQuery q) => _repo.GetSummary(q);
    public Task<Sale003Result> GetDailyByCustAsync(LedgerQuery q) => _repo.GetDailyByCustAsync(q);
    public Sale003Result GetDailyByCust(LedgerQuery q) => _repo.GetDailyByCust(q);
    /// <summary>
    /// The sale ledger, like the summary and daily-by-customer queries above, yields a single
    /// composite object rather than a list. Whatever that object holds comes straight from the
    /// repository.
    /// </summary>
    public Task<CarSaleLedgerData> GetSaleLedgerAsync(LedgerQuery q) => _repo.GetSaleLedgerAsync(q);
    public CarSaleLedgerData GetSaleLedger(LedgerQuery q) => _repo.GetSaleLedger(q);
    /// <summary>
    /// GetSales, GetProductLedger, GetByProduct, GetProfitLines, GetProfitLedger and
    /// GetDeliveryNote all yield SalesRow. Which rows each returns, and in what order, is decided
    /// by its repository method, not here.
    /// </summary>
    public Task<IReadOnlyList<SalesRow>> GetSalesAsync(LedgerQuery q) => _repo.GetSalesAsync(q);
    public IReadOnlyList<SalesRow> GetSales(LedgerQuery q) => _repo.GetSales(q);
    public Task<IReadOnlyList<SalesRow>> GetProductLedgerAsync(LedgerQuery q) => _repo.GetProductLedgerAsync(q);
    public IReadOnlyList<SalesRow> GetProductLedger(LedgerQuery q) => _repo.GetProductLedger(q);
    public Task<IReadOnlyList<SalesRow>> GetByProductAsync(LedgerQuery q) => _repo.GetByProductAsync(q);
    public IReadOnlyList<SalesRow> GetByProduct(LedgerQuery q) => _repo.GetByProduct(q);
    /// <summary>
    /// List results are typed as IReadOnlyList, so callers get no add or remove members through the
    /// declared type.
    /// </summary>
    public Task<IReadOnlyList<CarProductSummaryRow>> GetProductSummaryAsync(LedgerQuery q) => _repo.GetProductSummaryAsync(q);
    public IReadOnlyList<CarProductSummaryRow> GetProductSummary(LedgerQuery q) => _repo.GetProductSummary(q);
    public Task<IReadOnlyList<CarReceiptLedgerRow>> GetReceiptLedgerAsync(LedgerQuery q) => _repo.GetReceiptLedgerAsync(q);
    public IReadOnlyList<CarReceiptLedgerRow> GetReceiptLedger(LedgerQuery q) => _repo.GetReceiptLedger(q);
    public Task<IReadOnlyList<SingleItemSaleRow>> GetSingleItemSummaryAsync(LedgerQuery q) => _repo.GetSingleItemSummaryAsync(q);
    public IReadOnlyList<SingleItemSaleRow> GetSingleItemSummary(LedgerQuery q) => _repo.GetSingleItemSummary(q);
    public Task<IReadOnlyList<ProductBuySaleRow>> GetProductBuySaleSummaryAsync(LedgerQuery q) => _repo.GetProductBuySaleSummaryAsync(q);
    public IReadOnlyList<ProductBuySaleRow> GetProductBuySaleSummary(LedgerQuery q) => _repo.GetProductBuySaleSummary(q);
    /// <summary>
    /// The quarterly query yields Sale016Row, while the monthly growth query further down yields
    /// Sale015Row. These are separate row shapes and should not be mixed.
    /// </summary>
    public Task<IReadOnlyList<Sale016Row>> GetQuarterlyAsync(LedgerQuery q) => _repo.GetQuarterlyAsync(q);
    public IReadOnlyList<Sale016Row> GetQuarterly(LedgerQuery q) => _repo.GetQuarterly(q);
    /// <summary>
    /// TaxExemptSalesSummaryRow is shared by three queries: this tax-exempt summary, the quarterly
    /// tax-exempt summary and the quarterly tax-exempt buy summary. Changing that type affects all
    /// three.
    /// </summary>
    public Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetTaxExemptSummaryAsync(LedgerQuery q) => _repo.GetTaxExemptSummaryAsync(q);
    public IReadOnlyList<TaxExemptSalesSummaryRow> GetTaxExemptSummary(LedgerQuery q) => _repo.GetTaxExemptSummary(q);
    /// <summary>
    /// AnnualSaleRow is shared by GetAnnual and GetAnnualByProduct. The amount and sale-purchase
    /// variants use their own row types.
    /// </summary>
    public Task<IReadOnlyList<AnnualSaleRow>> GetAnnualAsync(LedgerQuery q) => _repo.GetAnnualAsync(q);
    public IReadOnlyList<AnnualSaleRow> GetAnnual(LedgerQuery q) => _repo.GetAnnual(q);
    public Task<IReadOnlyList<AnnualSaleAmtRow>> GetAnnualAmountAsync(LedgerQuery q) => _repo.GetAnnualAmountAsync(q);
    public IReadOnlyList<AnnualSaleAmtRow> GetAnnualAmount(LedgerQuery q) => _repo.GetAnnualAmount(q);
    public Task<IReadOnlyList<AnnualSalePurchaseRow>> GetAnnualSalePurchaseAsync(LedgerQuery q) => _repo.GetAnnualSalePurchaseAsync(q);
    public IReadOnlyList<AnnualSalePurchaseRow> GetAnnualSalePurchase(LedgerQuery q) => _repo.GetAnnualSalePurchase(q);
    /// <summary>
    /// The two sort queries return different shapes: SortSumRow here and CarSortQtyAmtRow in the
    /// next pair.
    /// </summary>
    public Task<IReadOnlyList<SortSumRow>> GetSortSumAsync(LedgerQuery q) => _repo.GetSortSumAsync(q);
    public IReadOnlyList<SortSumRow> GetSortSum(LedgerQuery q) => _repo.GetSortSum(q);
    public Task<IReadOnlyList<CarSortQtyAmtRow>> GetSortQtyAmtAsync(LedgerQuery q) => _repo.GetSortQtyAmtAsync(q);
    public IReadOnlyList<CarSortQtyAmtRow> GetSortQtyAmt(LedgerQuery q) => _repo.GetSortQtyAmt(q);
    public Task<IReadOnlyList<AnnualSaleRow>> GetAnnualByProductAsync(LedgerQuery q) => _repo.GetAnnualByProductAsync(q);
    public IReadOnlyList<AnnualSaleRow> GetAnnualByProduct(LedgerQuery q) => _repo.GetAnnualByProduct(q);
    public Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetQuarterlyTaxExemptSummaryAsync(LedgerQuery q) => _repo.GetQuarterlyTaxExemptSummaryAsync(q);
    public IReadOnlyList<TaxExemptSalesSummaryRow> GetQuarterlyTaxExemptSummary(LedgerQuery q) => _repo.GetQuarterlyTaxExemptSummary(q);
    /// <summary>
    /// The daily report returns the single CarSale001Result object. Its purchase counterpart,
    /// GetPurchaseDailyReport, returns CarBuy001Result.
    /// </summary>
    public Task<CarSale001Result> GetDailyReportAsync(LedgerQuery q) => _repo.GetDailyReportAsync(q);
    public CarSale001Result GetDailyReport(LedgerQuery q) => _repo.GetDailyReport(q);
    public Task<IReadOnlyList<Sale029Row>> GetDistributionHistoryAsync(LedgerQuery q) => _repo.GetDistributionHistoryAsync(q);
    public IReadOnlyList<Sale029Row> GetDistributionHistory(LedgerQuery q) => _repo.GetDistributionHistory(q);
    public Task<IReadOnlyList<Sale030Row>> GetDistributionHistory2Async(LedgerQuery q) => _repo.GetDistributionHistory2Async(q);
    public IReadOnlyList<Sale030Row> GetDistributionHistory2(LedgerQuery q) => _repo.GetDistributionHistory2(q);
    /// <summary>
    /// Change ledger, profit summary and product profit queries follow the same pattern. Each
    /// passes the LedgerQuery through untouched and returns the repository's rows as they are.
    /// </summary>
    public Task<IReadOnlyList<CarChangeLedgerRow>> GetChangeLedgerAsync(LedgerQuery q) => _repo.GetChangeLedgerAsync(q);
    public IReadOnlyList<CarChangeLedgerRow> GetChangeLedger(LedgerQuery q) => _repo.GetChangeLedger(q);
    public Task<IReadOnlyList<CarProfitSummaryRow>> GetProfitSummaryAsync(LedgerQuery q) => _repo.GetProfitSummaryAsync(q);
    public IReadOnlyList<CarProfitSummaryRow> GetProfitSummary(LedgerQuery q) => _repo.GetProfitSummary(q);
    public Task<IReadOnlyList<SalesRow>> GetProfitLinesAsync(LedgerQuery q) => _repo.GetProfitLinesAsync(q);
    public IReadOnlyList<SalesRow> GetProfitLines(LedgerQuery q) => _repo.GetProfitLines(q);
    public Task<IReadOnlyList<SalesRow>> GetProfitLedgerAsync(LedgerQuery q) => _repo.GetProfitLedgerAsync(q);
    public IReadOnlyList<SalesRow> GetProfitLedger(LedgerQuery q) => _repo.GetProfitLedger(q);
    public Task<IReadOnlyList<CarProductProfitRow>> GetProductProfitAsync(LedgerQuery q) => _repo.GetProductProfitAsync(q);
    public IReadOnlyList<CarProductProfitRow> GetProductProfit(LedgerQuery q) => _repo.GetProductProfit(q);
    public Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetQuarterlyTaxExemptBuySummaryAsync(LedgerQuery q) => _repo.GetQuarterlyTaxExemptBuySummaryAsync(q);
    public IReadOnlyList<TaxExemptSalesSummaryRow> GetQuarterlyTaxExemptBuySummary(LedgerQuery q) => _repo.GetQuarterlyTaxExemptBuySummary(q);
    public Task<IReadOnlyList<MonthlyTaxExemptPurchaseRow>> GetMonthlyTaxExemptPurchaseAsync(LedgerQuery q) => _repo.GetMonthlyTaxExemptPurchaseAsync(q);
    public IReadOnlyList<MonthlyTaxExemptPurchaseRow> GetMonthlyTaxExemptPurchase(LedgerQuery q) => _repo.GetMonthlyTaxExemptPurchase(q);
    /// <summary>
    /// CarSaleDailySummaryRow is shared between this daily summary and GetTaxInvoiceQuarterSummary,
    /// so a change to that type reaches both.
    /// </summary>
    public Task<IReadOnlyList<CarSaleDailySummaryRow>> GetDailySummaryAsync(LedgerQuery q) => _repo.GetDailySummaryAsync(q);
    public IReadOnlyList<CarSaleDailySummaryRow> GetDailySummary(LedgerQuery q) => _repo.GetDailySummary(q);
    /// <summary>
    /// GetMisu and GetBelowCostRaw, like every other member, return the repository output as is.
    /// Any further shaping of these rows is done by callers.
    /// </summary>
    public Task<IReadOnlyList<SaleMisuRow>> GetMisuAsync(LedgerQuery q) => _repo.GetMisuAsync(q);
    public IReadOnlyList<SaleMisuRow> GetMisu(LedgerQuery q) => _repo.GetMisu(q);
    public Task<IReadOnlyList<CarBelowCostRow>> GetBelowCostRawAsync(LedgerQuery q) => _repo.GetBelowCostRawAsync(q);
    public IReadOnlyList<CarBelowCostRow> GetBelowCostRaw(LedgerQuery q) => _repo.GetBelowCostRaw(q);
    public Task<IReadOnlyList<SettlementRow>> GetSettlementAsync(LedgerQuery q) => _repo.GetSettlementAsync(q);
    public IReadOnlyList<SettlementRow> GetSettlement(LedgerQuery q) => _repo.GetSettlement(q);
    public Task<IReadOnlyList<CarDailySaleRow>> GetDailySalesAsync(LedgerQuery q) => _repo.GetDailySalesAsync(q);
    public IReadOnlyList<CarDailySaleRow> GetDailySales(LedgerQuery q) => _repo.GetDailySales(q);
    public Task<IReadOnlyList<Sale015Row>> GetMonthlyGrowthAsync(LedgerQuery q) => _repo.GetMonthlyGrowthAsync(q);
    public IReadOnlyList<Sale015Row> GetMonthlyGrowth(LedgerQuery q) => _repo.GetMonthlyGrowth(q);
    /// <summary>
    /// The monthly visit query returns one MonthlyVisitData object rather than a list of rows.
    /// </summary>
    public Task<MonthlyVisitData> GetMonthlyVisitAsync(LedgerQuery q) => _repo.GetMonthlyVisitAsync(q);
    public MonthlyVisitData GetMonthlyVisit(LedgerQuery q) => _repo.GetMonthlyVisit(q);
    public Task<IReadOnlyList<CarSupplierProfitRow>> GetSupplierProfitAsync(LedgerQuery q) => _repo.GetSupplierProfitAsync(q);
    public IReadOnlyList<CarSupplierProfitRow> GetSupplierProfit(LedgerQuery q) => _repo.GetSupplierProfit(q);
    /// <summary>
    /// From here most pairs cover purchases, tax invoices, bills and statements. They still flow
    /// through the same CarSalesRepository instance.
    /// </summary>
    public Task<CarBuy001Result> GetPurchaseDailyReportAsync(LedgerQuery q) => _repo.GetPurchaseDailyReportAsync(q);
    public CarBuy001Result GetPurchaseDailyReport(LedgerQuery q) => _repo.GetPurchaseDailyReport(q);
    public Task<IReadOnlyList<CarDailyPurchaseSummaryRow>> GetDailyPurchaseSummaryAsync(LedgerQuery q) => _repo.GetDailyPurchaseSummaryAsync(q);
    public IReadOnlyList<CarDailyPurchaseSummaryRow> GetDailyPurchaseSummary(LedgerQuery q) => _repo.GetDailyPurchaseSummary(q);
    /// <summary>
    /// PurchaseRow is shared by the purchase ledger and the single-item purchase ledger.
    /// </summary>
    public Task<IReadOnlyList<PurchaseRow>> GetPurchaseLedgerAsync(LedgerQuery q) => _repo.GetPurchaseLedgerAsync(q);
    public IReadOnlyList<PurchaseRow> GetPurchaseLedger(LedgerQuery q) => _repo.GetPurchaseLedger(q);
    public Task<IReadOnlyList<PurchaseRow>> GetSingleItemPurchaseLedgerAsync(LedgerQuery q) => _repo.GetSingleItemPurchaseLedgerAsync(q);
    public IReadOnlyList<PurchaseRow> GetSingleItemPurchaseLedger(LedgerQuery q) => _repo.GetSingleItemPurchaseLedger(q);
    public Task<IReadOnlyList<PurchaseProductSummaryRow>> GetPurchaseProductSummaryAsync(LedgerQuery q) => _repo.GetPurchaseProductSummaryAsync(q);
    public IReadOnlyList<PurchaseProductSummaryRow> GetPurchaseProductSummary(LedgerQuery q) => _repo.GetPurchaseProductSummary(q);
    /// <summary>
    /// CarTaxInvoiceMonthlySummaryRow is shared with GetStatementSummary.
    /// </summary>
    public Task<IReadOnlyList<CarTaxInvoiceMonthlySummaryRow>> GetTaxInvoiceMonthlySummaryAsync(LedgerQuery q) => _repo.GetTaxInvoiceMonthlySummaryAsync(q);
    public IReadOnlyList<CarTaxInvoiceMonthlySummaryRow> GetTaxInvoiceMonthlySummary(LedgerQuery q) => _repo.GetTaxInvoiceMonthlySummary(q);
    /// <summary>
    /// CarBillMonthlySummaryRow is shared by the monthly and quarterly bill summaries.
    /// </summary>
    public Task<IReadOnlyList<CarBillMonthlySummaryRow>> GetMonthlyBillSummaryAsync(LedgerQuery q) => _repo.GetMonthlyBillSummaryAsync(q);
    public IReadOnlyList<CarBillMonthlySummaryRow> GetMonthlyBillSummary(LedgerQuery q) => _repo.GetMonthlyBillSummary(q);
    public Task<IReadOnlyList<CarSaleDailySummaryRow>> GetTaxInvoiceQuarterSummaryAsync(LedgerQuery q) => _repo.GetTaxInvoiceQuarterSummaryAsync(q);
    public IReadOnlyList<CarSaleDailySummaryRow> GetTaxInvoiceQuarterSummary(LedgerQuery q) => _repo.GetTaxInvoiceQuarterSummary(q);
    public Task<IReadOnlyList<CarBillMonthlySummaryRow>> GetBillQuarterSummaryAsync(LedgerQuery q) => _repo.GetBillQuarterSummaryAsync(q);
    public IReadOnlyList<CarBillMonthlySummaryRow> GetBillQuarterSummary(LedgerQuery q) => _repo.GetBillQuarterSummary(q);
    /// <summary>
    /// This monthly tax-exempt sales query returns one MonthlyTaxExemptSalesSummary object. The
    /// quarterly tax-exempt queries that follow return lists.
    /// </summary>
    public Task<MonthlyTaxExemptSalesSummary> GetMonthlyTaxExemptSalesSummaryAsync(LedgerQuery q) => _repo.GetMonthlyTaxExemptSalesSummaryAsync(q);
    public MonthlyTaxExemptSalesSummary GetMonthlyTaxExemptSalesSummary(LedgerQuery q) => _repo.GetMonthlyTaxExemptSalesSummary(q);
    public Task<IReadOnlyList<CarQuarterTaxExemptTotalRow>> GetQuarterTaxExemptTotalAsync(LedgerQuery q) => _repo.GetQuarterTaxExemptTotalAsync(q);
    public IReadOnlyList<CarQuarterTaxExemptTotalRow> GetQuarterTaxExemptTotal(LedgerQuery q) => _repo.GetQuarterTaxExemptTotal(q);
    public Task<IReadOnlyList<CarQuarterTaxExemptByCustRow>> GetQuarterTaxExemptByCustAsync(LedgerQuery q) => _repo.GetQuarterTaxExemptByCustAsync(q);
    public IReadOnlyList<CarQuarterTaxExemptByCustRow> GetQuarterTaxExemptByCust(LedgerQuery q) => _repo.GetQuarterTaxExemptByCust(q);
    /// <summary>
    /// The batch statement, ship-all, delivery note and statement summary pairs forward the
    /// LedgerQuery exactly like the rest.
    /// </summary>
    public Task<IReadOnlyList<CarBatchStatementRow>> GetBatchStatementSummaryAsync(LedgerQuery q) => _repo.GetBatchStatementSummaryAsync(q);
    public IReadOnlyList<CarBatchStatementRow> GetBatchStatementSummary(LedgerQuery q) => _repo.GetBatchStatementSummary(q);
    public Task<IReadOnlyList<CarShipRow>> GetShipAllAsync(LedgerQuery q) => _repo.GetShipAllAsync(q);
    public IReadOnlyList<CarShipRow> GetShipAll(LedgerQuery q) => _repo.GetShipAll(q);
    public Task<IReadOnlyList<SalesRow>> GetDeliveryNoteAsync(LedgerQuery q) => _repo.GetDeliveryNoteAsync(q);
    public IReadOnlyList<SalesRow> GetDeliveryNote(LedgerQuery q) => _repo.GetDeliveryNote(q);
    public Task<IReadOnlyList<CarTaxInvoiceMonthlySummaryRow>> GetStatementSummaryAsync(LedgerQuery q) => _repo.GetStatementSummaryAsync(q);
    public IReadOnlyList<CarTaxInvoiceMonthlySummaryRow> GetStatementSummary(LedgerQuery q) => _repo.GetStatementSummary(q);
    /// <summary>
    /// The last pair, GetJpPriceChange, yields CarJpPriceRow from the repository unchanged.
    /// </summary>
    public Task<IReadOnlyList<CarJpPriceRow>> GetJpPriceChangeAsync(LedgerQuery q) => _repo.GetJpPriceChangeAsync(q);
    public IReadOnlyList<CarJpPriceRow> GetJpPriceChange(LedgerQuery q) => _repo.GetJpPriceChange(q);
}
