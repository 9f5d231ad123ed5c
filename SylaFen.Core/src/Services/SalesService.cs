/*
 * Exposes the sales, ledger, profit and invoice reports as a service layer over one
 * SalesRepository held for the object's lifetime. Only the three query families that take a
 * SalesQuery (sales, by product, product ledger) do work of their own: they pass the repository's
 * row list through the private Summarize step, which attaches the row count and the sums of
 * totqty_120, amt_120, vat_120 and hap_120 in a SalesResult. Every other method takes a
 * LedgerQuery and returns the repository's result unchanged. Each report comes as an async Task
 * method and a blocking twin with the same argument, and the pair share no state beyond the
 * repository.
 */
using SylaFen.Core.Data;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

/// <summary>ISalesService 구현 — SalesRepository 위임 + 합계 조립.</summary>
public class SalesService : ISalesService
{
    /// <summary>
    /// The repository is the only field and is set once in the constructor, so every query goes
    /// through the same instance and the service keeps no per-call state between calls.
    /// </summary>
    private readonly SalesRepository _repo;
    /// <summary>
    /// The repository is stored as given, with no null check. A null repository is only noticed on
    /// the first query, when calling through _repo throws NullReferenceException.
    /// </summary>
    public SalesService(SalesRepository repo) { _repo = repo; }

    /// <summary>
    /// The repository rows are awaited first, and only then summarized. If the repository fails,
    /// the exception comes out through the returned task and no SalesResult is built. Summarize
    /// counts null totqty_120, amt_120, vat_120 or hap_120 as 0m. For example, two rows with
    /// amt_120 of 1000 and null give TotalAmt 1000 and TotalCount 2. An empty list gives TotalCount
    /// 0 and all four totals 0m.
    /// </summary>
    public async Task<SalesResult> GetSalesAsync(SalesQuery q) => Summarize(await _repo.GetSalesAsync(q));
    /// <summary>
    /// Blocking twin of the method above. It runs the same Summarize step, so sync and async
    /// callers get the same totals for the same rows.
    /// </summary>
    public SalesResult GetSales(SalesQuery q) => Summarize(_repo.GetSales(q));

    /// <summary>
    /// By-product rows get the same four sums over every returned row. Any per-product subtotal has
    /// to be read from Rows, since Summarize adds nothing per product.
    /// </summary>
    public async Task<SalesResult> GetByProductAsync(SalesQuery q) => Summarize(await _repo.GetByProductAsync(q));
    /// <summary>
    /// The sums cover whatever rows the repository returns, so the repository's filtering of the
    /// SalesQuery decides what the totals include.
    /// </summary>
    public SalesResult GetByProduct(SalesQuery q) => Summarize(_repo.GetByProduct(q));

    /// <summary>
    /// Same pattern for the product ledger: await the repository, then wrap with count and sums.
    /// The result type and the totals fields are the same as for GetSalesAsync.
    /// </summary>
    public async Task<SalesResult> GetProductLedgerAsync(SalesQuery q) => Summarize(await _repo.GetProductLedgerAsync(q));
    /// <summary>
    /// This is the last method that builds totals in the service. From here on the methods take a
    /// LedgerQuery and pass the repository result through untouched.
    /// </summary>
    public SalesResult GetProductLedger(SalesQuery q) => Summarize(_repo.GetProductLedger(q));

    // === 미/미수 03 제품별 입출고 상자/낱개 요약 ===
    public Task<IReadOnlyList<SaleProductBoxEaSummaryRow>> GetProductBoxEaSummaryAsync(LedgerQuery q) => _repo.GetProductBoxEaSummaryAsync(q);
    /// <summary>
    /// The async twin just above returns the repository's task without awaiting it. If the
    /// repository throws before it hands back a task, the exception comes from the call itself
    /// instead of from the awaited task. This holds for every Task method below.
    /// </summary>
    public IReadOnlyList<SaleProductBoxEaSummaryRow> GetProductBoxEaSummary(LedgerQuery q) => _repo.GetProductBoxEaSummary(q);

    // === 미/미수 04 화원 입출고 원장 ===
    public Task<IReadOnlyList<GaReceiptLedgerRow>> GetGaReceiptLedgerAsync(LedgerQuery q) => _repo.GetGaReceiptLedgerAsync(q);
    /// <summary>
    /// Plain pass-through for the GaReceiptLedgerRow list. Any row order or totals are whatever the
    /// repository produces.
    /// </summary>
    public IReadOnlyList<GaReceiptLedgerRow> GetGaReceiptLedger(LedgerQuery q) => _repo.GetGaReceiptLedger(q);

    // === 손익 01 배송차량팀별 손익 요약 ===
    public Task<IReadOnlyList<DeliveryProfitRow>> GetProfitSummaryAsync(LedgerQuery q) => _repo.GetProfitSummaryAsync(q);
    /// <summary>
    /// Returns DeliveryProfitRow rows as-is. The service adds no profit arithmetic.
    /// </summary>
    public IReadOnlyList<DeliveryProfitRow> GetProfitSummary(LedgerQuery q) => _repo.GetProfitSummary(q);

    // === 손익 02 차량별 간이 손익 상세 ===
    public Task<IReadOnlyList<SalesRow>> GetProfitLinesAsync(LedgerQuery q) => _repo.GetProfitLinesAsync(q);
    /// <summary>
    /// Returns the same SalesRow type that GetSales wraps, but as a bare list. No count or sums are
    /// attached, so a caller that needs totals must add them up itself.
    /// </summary>
    public IReadOnlyList<SalesRow> GetProfitLines(LedgerQuery q) => _repo.GetProfitLines(q);

    // === 손익 03 손익원장 ===
    public Task<IReadOnlyList<SalesRow>> GetProfitLedgerAsync(LedgerQuery q) => _repo.GetProfitLedgerAsync(q);
    /// <summary>
    /// Also a bare SalesRow list with no Summarize step, like GetProfitLines. The two differ only
    /// in which repository query runs.
    /// </summary>
    public IReadOnlyList<SalesRow> GetProfitLedger(LedgerQuery q) => _repo.GetProfitLedger(q);

    // === 손익 04 차량 품목별 손익 ===
    public Task<IReadOnlyList<CarProductProfitRow>> GetProductProfitAsync(LedgerQuery q) => _repo.GetProductProfitAsync(q);
    /// <summary>
    /// CarProductProfitRow is shared with the supplier variant below. Code that reads or changes
    /// this row type affects both reports.
    /// </summary>
    public IReadOnlyList<CarProductProfitRow> GetProductProfit(LedgerQuery q) => _repo.GetProductProfit(q);

    // === 손익 05 차량 공급처 품목별 손익 ===
    public Task<IReadOnlyList<CarProductProfitRow>> GetSupplierProductProfitAsync(LedgerQuery q) => _repo.GetSupplierProductProfitAsync(q);
    /// <summary>
    /// Same row type as GetProductProfit, filled by a separate repository query.
    /// </summary>
    public IReadOnlyList<CarProductProfitRow> GetSupplierProductProfit(LedgerQuery q) => _repo.GetSupplierProductProfit(q);

    // === PBS002 매입매출 현황 ===
    public Task<IReadOnlyList<Pbs001DayRow>> GetSalePurchaseDailyByCustAsync(LedgerQuery q) => _repo.GetSalePurchaseDailyByCustAsync(q);
    /// <summary>
    /// Pass-through of Pbs001DayRow rows. The service does no grouping by customer or day.
    /// </summary>
    public IReadOnlyList<Pbs001DayRow> GetSalePurchaseDailyByCust(LedgerQuery q) => _repo.GetSalePurchaseDailyByCust(q);

    // === PBS003 매입매출 원장 ===
    public Task<PbsLedgerData> GetSalesPurchaseLedgerAsync(LedgerQuery q) => _repo.GetSalesPurchaseLedgerAsync(q);
    /// <summary>
    /// Returns one PbsLedgerData object rather than a list, so whatever sections it holds are put
    /// together in the repository.
    /// </summary>
    public PbsLedgerData GetSalesPurchaseLedger(LedgerQuery q) => _repo.GetSalesPurchaseLedger(q);

    // === PBS004 품목별 입출고현황 ===
    public Task<IReadOnlyList<ProductBuySaleRow>> GetProductBuySaleSummaryPbsAsync(LedgerQuery q) => _repo.GetProductBuySaleSummaryPbsAsync(q);
    /// <summary>
    /// ProductBuySaleRow is also returned by GetProductBuySaleSummary and
    /// GetProductBuySaleQtySummary. Three repository queries fill one row shape.
    /// </summary>
    public IReadOnlyList<ProductBuySaleRow> GetProductBuySaleSummaryPbs(LedgerQuery q) => _repo.GetProductBuySaleSummaryPbs(q);

    // ---- 매출 원장 라운드: 일/월·분기 다건 + 집계 비다건 + 별칭 ----
    public Task<Sale001Result> GetDailyReportAsync(LedgerQuery q) => _repo.GetDailyReportAsync(q);
    /// <summary>
    /// Returns the repository's Sale001Result object directly. Unlike SalesResult, no totals are
    /// computed here.
    /// </summary>
    public Sale001Result GetDailyReport(LedgerQuery q) => _repo.GetDailyReport(q);
    public Task<Sale002Result> GetSummaryAsync(LedgerQuery q) => _repo.GetSummaryAsync(q);
    /// <summary>
    /// Returns a Sale002Result object from the repository unchanged.
    /// </summary>
    public Sale002Result GetSummary(LedgerQuery q) => _repo.GetSummary(q);
    public Task<Sale003Result> GetDailyByCustAsync(LedgerQuery q) => _repo.GetDailyByCustAsync(q);
    /// <summary>
    /// Returns a Sale003Result object from the repository unchanged.
    /// </summary>
    public Sale003Result GetDailyByCust(LedgerQuery q) => _repo.GetDailyByCust(q);
    public Task<SaleLedgerData> GetSaleLedgerAsync(LedgerQuery q) => _repo.GetSaleLedgerAsync(q);
    /// <summary>
    /// The SaleLedgerData object comes back exactly as the repository built it.
    /// </summary>
    public SaleLedgerData GetSaleLedger(LedgerQuery q) => _repo.GetSaleLedger(q);
    public Task<IReadOnlyList<SaleProductSummaryRow>> GetProductSummaryAsync(LedgerQuery q) => _repo.GetProductSummaryAsync(q);
    /// <summary>
    /// Pass-through list of SaleProductSummaryRow. The by-price variant further down uses its own
    /// row type.
    /// </summary>
    public IReadOnlyList<SaleProductSummaryRow> GetProductSummary(LedgerQuery q) => _repo.GetProductSummary(q);
    public Task<IReadOnlyList<SingleItemSaleRow>> GetSingleItemSummaryAsync(LedgerQuery q) => _repo.GetSingleItemSummaryAsync(q);
    /// <summary>
    /// Pass-through list of SingleItemSaleRow.
    /// </summary>
    public IReadOnlyList<SingleItemSaleRow> GetSingleItemSummary(LedgerQuery q) => _repo.GetSingleItemSummary(q);
    public Task<IReadOnlyList<ReceiptLedgerRow>> GetReceiptLedgerAsync(LedgerQuery q) => _repo.GetReceiptLedgerAsync(q);
    /// <summary>
    /// Pass-through list of ReceiptLedgerRow. Compare GetGaReceiptLedger, which uses its own row
    /// type.
    /// </summary>
    public IReadOnlyList<ReceiptLedgerRow> GetReceiptLedger(LedgerQuery q) => _repo.GetReceiptLedger(q);
    public Task<IReadOnlyList<SaleMisuRow>> GetMisuAsync(LedgerQuery q) => _repo.GetMisuAsync(q);
    /// <summary>
    /// SaleMisuRow is also returned by GetMisuTax. The two reports share the row shape but run
    /// separate queries.
    /// </summary>
    public IReadOnlyList<SaleMisuRow> GetMisu(LedgerQuery q) => _repo.GetMisu(q);
    public Task<IReadOnlyList<Sale015Row>> GetMonthlyGrowthAsync(LedgerQuery q) => _repo.GetMonthlyGrowthAsync(q);
    /// <summary>
    /// Pass-through list of Sale015Row from the repository.
    /// </summary>
    public IReadOnlyList<Sale015Row> GetMonthlyGrowth(LedgerQuery q) => _repo.GetMonthlyGrowth(q);
    public Task<IReadOnlyList<Sale016Row>> GetQuarterlyAsync(LedgerQuery q) => _repo.GetQuarterlyAsync(q);
    /// <summary>
    /// Pass-through list of Sale016Row from the repository.
    /// </summary>
    public IReadOnlyList<Sale016Row> GetQuarterly(LedgerQuery q) => _repo.GetQuarterly(q);
    public Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetTaxExemptSummaryAsync(LedgerQuery q) => _repo.GetTaxExemptSummaryAsync(q);
    /// <summary>
    /// TaxExemptSalesSummaryRow is shared with the quarterly sale and quarterly buy variants. A
    /// change to this row type touches three reports.
    /// </summary>
    public IReadOnlyList<TaxExemptSalesSummaryRow> GetTaxExemptSummary(LedgerQuery q) => _repo.GetTaxExemptSummary(q);
    public Task<IReadOnlyList<AnnualSaleRow>> GetAnnualAsync(LedgerQuery q) => _repo.GetAnnualAsync(q);
    /// <summary>
    /// AnnualSaleRow is shared with GetAnnualByProduct.
    /// </summary>
    public IReadOnlyList<AnnualSaleRow> GetAnnual(LedgerQuery q) => _repo.GetAnnual(q);
    public Task<IReadOnlyList<ProductBuySaleRow>> GetProductBuySaleSummaryAsync(LedgerQuery q) => _repo.GetProductBuySaleSummaryAsync(q);
    /// <summary>
    /// Pass-through. This is one of the three producers of ProductBuySaleRow.
    /// </summary>
    public IReadOnlyList<ProductBuySaleRow> GetProductBuySaleSummary(LedgerQuery q) => _repo.GetProductBuySaleSummary(q);
    public Task<IReadOnlyList<Sale013Row>> GetBelowCostAsync(LedgerQuery q) => _repo.GetBelowCostAsync(q);
    /// <summary>
    /// Pass-through list of Sale013Row.
    /// </summary>
    public IReadOnlyList<Sale013Row> GetBelowCost(LedgerQuery q) => _repo.GetBelowCost(q);
    public Task<IReadOnlyList<DailySaleRow>> GetDailySalesAsync(LedgerQuery q) => _repo.GetDailySalesAsync(q);
    /// <summary>
    /// Pass-through list of DailySaleRow. The daily ledger variant further down returns
    /// SaleLineDaily instead.
    /// </summary>
    public IReadOnlyList<DailySaleRow> GetDailySales(LedgerQuery q) => _repo.GetDailySales(q);
    public Task<IReadOnlyList<SettlementRow>> GetSettlementAsync(LedgerQuery q) => _repo.GetSettlementAsync(q);
    /// <summary>
    /// Pass-through list of SettlementRow.
    /// </summary>
    public IReadOnlyList<SettlementRow> GetSettlement(LedgerQuery q) => _repo.GetSettlement(q);
    public Task<MonthlyVisitData> GetMonthlyVisitAsync(LedgerQuery q) => _repo.GetMonthlyVisitAsync(q);
    /// <summary>
    /// Returns one MonthlyVisitData object rather than a list.
    /// </summary>
    public MonthlyVisitData GetMonthlyVisit(LedgerQuery q) => _repo.GetMonthlyVisit(q);

    // ---- 매출 후속 라운드 ----
    public Task<IReadOnlyList<SortSumRow>> GetSortSumAsync(LedgerQuery q) => _repo.GetSortSumAsync(q); public IReadOnlyList<SortSumRow> GetSortSum(LedgerQuery q) => _repo.GetSortSum(q);
    /// <summary>
    /// From here on, each line holds both the async and the blocking method of one report. Both
    /// forward the same LedgerQuery to the matching repository pair.
    /// </summary>
    public Task<IReadOnlyList<AnnualSalePurchaseRow>> GetAnnualSalePurchaseAsync(LedgerQuery q) => _repo.GetAnnualSalePurchaseAsync(q); public IReadOnlyList<AnnualSalePurchaseRow> GetAnnualSalePurchase(LedgerQuery q) => _repo.GetAnnualSalePurchase(q);
    /// <summary>
    /// Pass-through pair for AnnualSaleAmtRow.
    /// </summary>
    public Task<IReadOnlyList<AnnualSaleAmtRow>> GetAnnualAmountAsync(LedgerQuery q) => _repo.GetAnnualAmountAsync(q); public IReadOnlyList<AnnualSaleAmtRow> GetAnnualAmount(LedgerQuery q) => _repo.GetAnnualAmount(q);
    /// <summary>
    /// Pass-through pair that reuses AnnualSaleRow from GetAnnual.
    /// </summary>
    public Task<IReadOnlyList<AnnualSaleRow>> GetAnnualByProductAsync(LedgerQuery q) => _repo.GetAnnualByProductAsync(q); public IReadOnlyList<AnnualSaleRow> GetAnnualByProduct(LedgerQuery q) => _repo.GetAnnualByProduct(q);
    /// <summary>
    /// Pass-through pair that reuses TaxExemptSalesSummaryRow.
    /// </summary>
    public Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetQuarterlyTaxExemptSummaryAsync(LedgerQuery q) => _repo.GetQuarterlyTaxExemptSummaryAsync(q); public IReadOnlyList<TaxExemptSalesSummaryRow> GetQuarterlyTaxExemptSummary(LedgerQuery q) => _repo.GetQuarterlyTaxExemptSummary(q);
    /// <summary>
    /// Pass-through pair for SaleProductSummaryByPriceRow.
    /// </summary>
    public Task<IReadOnlyList<SaleProductSummaryByPriceRow>> GetProductSummaryByPriceAsync(LedgerQuery q) => _repo.GetProductSummaryByPriceAsync(q); public IReadOnlyList<SaleProductSummaryByPriceRow> GetProductSummaryByPrice(LedgerQuery q) => _repo.GetProductSummaryByPrice(q);
    /// <summary>
    /// Pass-through pair for Sale034Row.
    /// </summary>
    public Task<IReadOnlyList<Sale034Row>> GetChangeLedgerAsync(LedgerQuery q) => _repo.GetChangeLedgerAsync(q); public IReadOnlyList<Sale034Row> GetChangeLedger(LedgerQuery q) => _repo.GetChangeLedger(q);
    /// <summary>
    /// Pass-through pair that reuses SaleMisuRow from GetMisu.
    /// </summary>
    public Task<IReadOnlyList<SaleMisuRow>> GetMisuTaxAsync(LedgerQuery q) => _repo.GetMisuTaxAsync(q); public IReadOnlyList<SaleMisuRow> GetMisuTax(LedgerQuery q) => _repo.GetMisuTax(q);
    /// <summary>
    /// Pass-through pair that reuses ProductBuySaleRow.
    /// </summary>
    public Task<IReadOnlyList<ProductBuySaleRow>> GetProductBuySaleQtySummaryAsync(LedgerQuery q) => _repo.GetProductBuySaleQtySummaryAsync(q); public IReadOnlyList<ProductBuySaleRow> GetProductBuySaleQtySummary(LedgerQuery q) => _repo.GetProductBuySaleQtySummary(q);
    /// <summary>
    /// Returns one BalanceConfirmData object per call, as built by the repository.
    /// </summary>
    public Task<BalanceConfirmData> GetBalanceConfirmAsync(LedgerQuery q) => _repo.GetBalanceConfirmAsync(q); public BalanceConfirmData GetBalanceConfirm(LedgerQuery q) => _repo.GetBalanceConfirm(q);
    /// <summary>
    /// Pass-through pair for SaleLineDaily rows.
    /// </summary>
    public Task<IReadOnlyList<SaleLineDaily>> GetDailySalesLedgerAsync(LedgerQuery q) => _repo.GetDailySalesLedgerAsync(q); public IReadOnlyList<SaleLineDaily> GetDailySalesLedger(LedgerQuery q) => _repo.GetDailySalesLedger(q);
    /// <summary>
    /// Pass-through pair for Sale029Row.
    /// </summary>
    public Task<IReadOnlyList<Sale029Row>> GetDistributionHistoryAsync(LedgerQuery q) => _repo.GetDistributionHistoryAsync(q); public IReadOnlyList<Sale029Row> GetDistributionHistory(LedgerQuery q) => _repo.GetDistributionHistory(q);
    /// <summary>
    /// Pass-through pair for Sale030Row, separate from GetDistributionHistory.
    /// </summary>
    public Task<IReadOnlyList<Sale030Row>> GetDistributionHistory2Async(LedgerQuery q) => _repo.GetDistributionHistory2Async(q); public IReadOnlyList<Sale030Row> GetDistributionHistory2(LedgerQuery q) => _repo.GetDistributionHistory2(q);
    /// <summary>
    /// Pass-through pair for Row037.
    /// </summary>
    public Task<IReadOnlyList<Row037>> GetItemInspectionAsync(LedgerQuery q) => _repo.GetItemInspectionAsync(q); public IReadOnlyList<Row037> GetItemInspection(LedgerQuery q) => _repo.GetItemInspection(q);
    /// <summary>
    /// Returns one MonthSettlementData object, as built by the repository.
    /// </summary>
    public Task<MonthSettlementData> GetMonthSettlementAsync(LedgerQuery q) => _repo.GetMonthSettlementAsync(q); public MonthSettlementData GetMonthSettlement(LedgerQuery q) => _repo.GetMonthSettlement(q);
    /// <summary>
    /// Returns one MonthStockSettlementData object, as built by the repository.
    /// </summary>
    public Task<MonthStockSettlementData> GetMonthStockSettlementAsync(LedgerQuery q) => _repo.GetMonthStockSettlementAsync(q); public MonthStockSettlementData GetMonthStockSettlement(LedgerQuery q) => _repo.GetMonthStockSettlement(q);
    /// <summary>
    /// Returns one DaySettlementData object, as built by the repository.
    /// </summary>
    public Task<DaySettlementData> GetDaySettlementAsync(LedgerQuery q) => _repo.GetDaySettlementAsync(q); public DaySettlementData GetDaySettlement(LedgerQuery q) => _repo.GetDaySettlement(q);
    /// <summary>
    /// Pass-through pair for TaxInvoiceWorkRow.
    /// </summary>
    public Task<IReadOnlyList<TaxInvoiceWorkRow>> GetTaxInvoiceWorkAsync(LedgerQuery q) => _repo.GetTaxInvoiceWorkAsync(q); public IReadOnlyList<TaxInvoiceWorkRow> GetTaxInvoiceWork(LedgerQuery q) => _repo.GetTaxInvoiceWork(q);
    /// <summary>
    /// Pass-through pair for BillWorkRow.
    /// </summary>
    public Task<IReadOnlyList<BillWorkRow>> GetBillWorkAsync(LedgerQuery q) => _repo.GetBillWorkAsync(q); public IReadOnlyList<BillWorkRow> GetBillWork(LedgerQuery q) => _repo.GetBillWork(q);
    /// <summary>
    /// InvoiceMonthlyRow is shared by four monthly reports: tax invoice, bill, and their two
    /// purchase variants.
    /// </summary>
    public Task<IReadOnlyList<InvoiceMonthlyRow>> GetTaxInvoiceMonthlyAsync(LedgerQuery q) => _repo.GetTaxInvoiceMonthlyAsync(q); public IReadOnlyList<InvoiceMonthlyRow> GetTaxInvoiceMonthly(LedgerQuery q) => _repo.GetTaxInvoiceMonthly(q);
    /// <summary>
    /// Same InvoiceMonthlyRow shape as the tax-invoice monthly report, filled by the bill query.
    /// </summary>
    public Task<IReadOnlyList<InvoiceMonthlyRow>> GetBillMonthlyAsync(LedgerQuery q) => _repo.GetBillMonthlyAsync(q); public IReadOnlyList<InvoiceMonthlyRow> GetBillMonthly(LedgerQuery q) => _repo.GetBillMonthly(q);
    /// <summary>
    /// InvoiceQuarterRow is shared by the four quarterly reports that follow.
    /// </summary>
    public Task<IReadOnlyList<InvoiceQuarterRow>> GetTaxInvoiceQuarterAsync(LedgerQuery q) => _repo.GetTaxInvoiceQuarterAsync(q); public IReadOnlyList<InvoiceQuarterRow> GetTaxInvoiceQuarter(LedgerQuery q) => _repo.GetTaxInvoiceQuarter(q);
    /// <summary>
    /// Pass-through pair that reuses InvoiceQuarterRow.
    /// </summary>
    public Task<IReadOnlyList<InvoiceQuarterRow>> GetBillQuarterAsync(LedgerQuery q) => _repo.GetBillQuarterAsync(q); public IReadOnlyList<InvoiceQuarterRow> GetBillQuarter(LedgerQuery q) => _repo.GetBillQuarter(q);
    /// <summary>
    /// Pass-through pair that reuses InvoiceQuarterRow.
    /// </summary>
    public Task<IReadOnlyList<InvoiceQuarterRow>> GetTaxInvoicePurchaseQuarterAsync(LedgerQuery q) => _repo.GetTaxInvoicePurchaseQuarterAsync(q); public IReadOnlyList<InvoiceQuarterRow> GetTaxInvoicePurchaseQuarter(LedgerQuery q) => _repo.GetTaxInvoicePurchaseQuarter(q);
    /// <summary>
    /// Pass-through pair that reuses InvoiceQuarterRow.
    /// </summary>
    public Task<IReadOnlyList<InvoiceQuarterRow>> GetBillPurchaseQuarterAsync(LedgerQuery q) => _repo.GetBillPurchaseQuarterAsync(q); public IReadOnlyList<InvoiceQuarterRow> GetBillPurchaseQuarter(LedgerQuery q) => _repo.GetBillPurchaseQuarter(q);
    /// <summary>
    /// Pass-through pair that reuses TaxExemptSalesSummaryRow.
    /// </summary>
    public Task<IReadOnlyList<TaxExemptSalesSummaryRow>> GetQuarterlyTaxExemptBuySummaryAsync(LedgerQuery q) => _repo.GetQuarterlyTaxExemptBuySummaryAsync(q); public IReadOnlyList<TaxExemptSalesSummaryRow> GetQuarterlyTaxExemptBuySummary(LedgerQuery q) => _repo.GetQuarterlyTaxExemptBuySummary(q);
    /// <summary>
    /// Pass-through pair that reuses InvoiceMonthlyRow.
    /// </summary>
    public Task<IReadOnlyList<InvoiceMonthlyRow>> GetTaxInvoicePurchaseMonthlyAsync(LedgerQuery q) => _repo.GetTaxInvoicePurchaseMonthlyAsync(q); public IReadOnlyList<InvoiceMonthlyRow> GetTaxInvoicePurchaseMonthly(LedgerQuery q) => _repo.GetTaxInvoicePurchaseMonthly(q);
    /// <summary>
    /// Pass-through pair that reuses InvoiceMonthlyRow.
    /// </summary>
    public Task<IReadOnlyList<InvoiceMonthlyRow>> GetBillPurchaseMonthlyAsync(LedgerQuery q) => _repo.GetBillPurchaseMonthlyAsync(q); public IReadOnlyList<InvoiceMonthlyRow> GetBillPurchaseMonthly(LedgerQuery q) => _repo.GetBillPurchaseMonthly(q);
    /// <summary>
    /// Pass-through pair for MonthlyTaxExemptSalesSummaryRow.
    /// </summary>
    public Task<IReadOnlyList<MonthlyTaxExemptSalesSummaryRow>> GetMonthlyTaxExemptSummaryAsync(LedgerQuery q) => _repo.GetMonthlyTaxExemptSummaryAsync(q); public IReadOnlyList<MonthlyTaxExemptSalesSummaryRow> GetMonthlyTaxExemptSummary(LedgerQuery q) => _repo.GetMonthlyTaxExemptSummary(q);
    /// <summary>
    /// Pass-through pair for MonthlyTaxExemptPurchaseRow.
    /// </summary>
    public Task<IReadOnlyList<MonthlyTaxExemptPurchaseRow>> GetMonthlyTaxExemptPurchaseAsync(LedgerQuery q) => _repo.GetMonthlyTaxExemptPurchaseAsync(q); public IReadOnlyList<MonthlyTaxExemptPurchaseRow> GetMonthlyTaxExemptPurchase(LedgerQuery q) => _repo.GetMonthlyTaxExemptPurchase(q);
    /// <summary>
    /// InvoiceReconcileRow is shared with the purchase reconcile report below.
    /// </summary>
    public Task<IReadOnlyList<InvoiceReconcileRow>> GetSalesInvoiceReconcileAsync(LedgerQuery q) => _repo.GetSalesInvoiceReconcileAsync(q); public IReadOnlyList<InvoiceReconcileRow> GetSalesInvoiceReconcile(LedgerQuery q) => _repo.GetSalesInvoiceReconcile(q);
    /// <summary>
    /// Pass-through pair that reuses InvoiceReconcileRow.
    /// </summary>
    public Task<IReadOnlyList<InvoiceReconcileRow>> GetPurchaseInvoiceReconcileAsync(LedgerQuery q) => _repo.GetPurchaseInvoiceReconcileAsync(q); public IReadOnlyList<InvoiceReconcileRow> GetPurchaseInvoiceReconcile(LedgerQuery q) => _repo.GetPurchaseInvoiceReconcile(q);
    /// <summary>
    /// Pass-through pair for PurchaseBookItemRow.
    /// </summary>
    public Task<IReadOnlyList<PurchaseBookItemRow>> GetPurchaseBookAsync(LedgerQuery q) => _repo.GetPurchaseBookAsync(q); public IReadOnlyList<PurchaseBookItemRow> GetPurchaseBook(LedgerQuery q) => _repo.GetPurchaseBook(q);
    /// <summary>
    /// Pass-through pair for PackingListRow.
    /// </summary>
    public Task<IReadOnlyList<PackingListRow>> GetPackingListAsync(LedgerQuery q) => _repo.GetPackingListAsync(q); public IReadOnlyList<PackingListRow> GetPackingList(LedgerQuery q) => _repo.GetPackingList(q);
    /// <summary>
    /// Pass-through pair for MarketOrderRow.
    /// </summary>
    public Task<IReadOnlyList<MarketOrderRow>> GetMarketOrderSummaryAsync(LedgerQuery q) => _repo.GetMarketOrderSummaryAsync(q); public IReadOnlyList<MarketOrderRow> GetMarketOrderSummary(LedgerQuery q) => _repo.GetMarketOrderSummary(q);
    /// <summary>
    /// Pass-through pair for DeliveryPickingRow.
    /// </summary>
    public Task<IReadOnlyList<DeliveryPickingRow>> GetDeliveryPickingAsync(LedgerQuery q) => _repo.GetDeliveryPickingAsync(q); public IReadOnlyList<DeliveryPickingRow> GetDeliveryPicking(LedgerQuery q) => _repo.GetDeliveryPicking(q);
    /// <summary>
    /// Pass-through pair for ChulSectionRow.
    /// </summary>
    public Task<IReadOnlyList<ChulSectionRow>> GetChulSectionSummaryAsync(LedgerQuery q) => _repo.GetChulSectionSummaryAsync(q); public IReadOnlyList<ChulSectionRow> GetChulSectionSummary(LedgerQuery q) => _repo.GetChulSectionSummary(q);
    /// <summary>
    /// Pass-through pair for ChulQtySummaryRow.
    /// </summary>
    public Task<IReadOnlyList<ChulQtySummaryRow>> GetChulQtySummaryAsync(LedgerQuery q) => _repo.GetChulQtySummaryAsync(q); public IReadOnlyList<ChulQtySummaryRow> GetChulQtySummary(LedgerQuery q) => _repo.GetChulQtySummary(q);
    /// <summary>
    /// Pass-through pair for EventBoxSalesRow.
    /// </summary>
    public Task<IReadOnlyList<EventBoxSalesRow>> GetEventBoxSalesAsync(LedgerQuery q) => _repo.GetEventBoxSalesAsync(q); public IReadOnlyList<EventBoxSalesRow> GetEventBoxSales(LedgerQuery q) => _repo.GetEventBoxSales(q);
    /// <summary>
    /// Pass-through pair for BillStatusRow.
    /// </summary>
    public Task<IReadOnlyList<BillStatusRow>> GetBillStatusAsync(LedgerQuery q) => _repo.GetBillStatusAsync(q); public IReadOnlyList<BillStatusRow> GetBillStatus(LedgerQuery q) => _repo.GetBillStatus(q);
    /// <summary>
    /// Pass-through pair for DayCloseStatusRow.
    /// </summary>
    public Task<IReadOnlyList<DayCloseStatusRow>> GetDayCloseStatusAsync(LedgerQuery q) => _repo.GetDayCloseStatusAsync(q); public IReadOnlyList<DayCloseStatusRow> GetDayCloseStatus(LedgerQuery q) => _repo.GetDayCloseStatus(q);
    /// <summary>
    /// Last pass-through pair. Summarize below is used only by the three SalesQuery families at the
    /// top.
    /// </summary>
    public Task<IReadOnlyList<QuoteLedgerRow>> GetQuoteLedgerAsync(LedgerQuery q) => _repo.GetQuoteLedgerAsync(q); public IReadOnlyList<QuoteLedgerRow> GetQuoteLedger(LedgerQuery q) => _repo.GetQuoteLedger(q);

    /// <summary>합계 조립 — 건수와 수량·금액·부가세·합계를 Service 에서 집계.</summary>
    private static SalesResult Summarize(IReadOnlyList<SalesRow> rows) => new()
    {
        Rows = rows,
        TotalCount = rows.Count,
        TotalQty = rows.Sum(r => r.totqty_120 ?? 0m),
        TotalAmt = rows.Sum(r => r.amt_120 ?? 0m),
        TotalVat = rows.Sum(r => r.vat_120 ?? 0m),
        TotalHap = rows.Sum(r => r.hap_120 ?? 0m),
    };
}
