/*
 * Serves purchase ledger queries by passing each one to the PurchaseRepository. Each query exists
 * as an async method and a synchronous twin with the same parameter and result type. Three query
 * shapes (purchases, by-product and ledger) return PurchaseRow lists, and Summarize wraps those
 * into a PurchaseResult with a row count and column totals. Every other method returns the
 * repository's result unchanged, so any paging, grouping or totalling in those results comes from
 * the repository. The only state is the repository reference given to the constructor.
 */
using SylaFen.Core.Data;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

public class PurchaseService : IPurchaseService
{
    /// <summary>
    /// Sole dependency and the only field; every public method reads it and none replaces it, so
    /// all calls on one instance reach the same repository.
    /// </summary>
    private readonly PurchaseRepository _repo;
    public PurchaseService(PurchaseRepository repo) { _repo = repo; }

    // ── 비동기 (Dapper.AsyncOnly 빌드 호환) ──
    public async Task<PurchaseResult> GetPurchasesAsync(LedgerQuery q) => Summarize(await _repo.GetPurchasesAsync(q));
    /// <summary>
    /// Async and sync twins differ only in how the repository is awaited; both run the same
    /// Summarize step, so their totals match for the same rows.
    /// </summary>
    public async Task<PurchaseResult> GetByProductAsync(LedgerQuery q) => Summarize(await _repo.GetByProductAsync(q));
    public async Task<PurchaseResult> GetLedgerAsync(LedgerQuery q) => Summarize(await _repo.GetLedgerAsync(q));
    /// <summary>
    /// From here on the results pass straight through, so no count or total is added to these row
    /// types.
    /// </summary>
    public Task<IReadOnlyList<PurchaseProductSummaryRow>> GetProductSummaryAsync(LedgerQuery q) => _repo.GetProductSummaryAsync(q);
    public Task<IReadOnlyList<SingleItemPurchaseRow>> GetSingleItemSummaryAsync(LedgerQuery q) => _repo.GetSingleItemSummaryAsync(q);
    public Task<IReadOnlyList<PaymentLedgerRow>> GetPaymentLedgerAsync(LedgerQuery q) => _repo.GetPaymentLedgerAsync(q);
    public Task<IReadOnlyList<BuyMisuRow>> GetMisuAsync(LedgerQuery q) => _repo.GetMisuAsync(q);
    public Task<Buy001Result> GetDailyReportAsync(LedgerQuery q) => _repo.GetDailyReportAsync(q);
    public Task<Buy002Result> GetSummaryAsync(LedgerQuery q) => _repo.GetSummaryAsync(q);
    public Task<Buy003Result> GetDailyByCustAsync(LedgerQuery q) => _repo.GetDailyByCustAsync(q);
    public Task<BuyLedgerData> GetBuyLedgerAsync(LedgerQuery q) => _repo.GetBuyLedgerAsync(q);
    public Task<IReadOnlyList<Buy012Row>> GetSingleItemSalesAsync(LedgerQuery q) => _repo.GetSingleItemSalesAsync(q);
    public Task<IReadOnlyList<Buy015Row>> GetMonthlyGrowthAsync(LedgerQuery q) => _repo.GetMonthlyGrowthAsync(q);
    public Task<IReadOnlyList<Buy016Row>> GetQuarterlyAsync(LedgerQuery q) => _repo.GetQuarterlyAsync(q);
    public Task<IReadOnlyList<TaxExemptPurchaseSummaryRow>> GetTaxExemptSummaryAsync(LedgerQuery q) => _repo.GetTaxExemptSummaryAsync(q);
    public Task<IReadOnlyList<TaxExemptPurchaseSummaryRow>> GetSegQuarterlyTaxExemptSummaryAsync(LedgerQuery q) => _repo.GetSegQuarterlyTaxExemptSummaryAsync(q);
    public Task<IReadOnlyList<AnnualPurchaseRow>> GetAnnualAsync(LedgerQuery q) => _repo.GetAnnualAsync(q);

    /// <summary>
    /// Synchronous counterparts of the async methods above, in the same order and with the same
    /// Summarize split.
    /// </summary>
    public PurchaseResult GetPurchases(LedgerQuery q) => Summarize(_repo.GetPurchases(q));
    public PurchaseResult GetByProduct(LedgerQuery q) => Summarize(_repo.GetByProduct(q));
    public PurchaseResult GetLedger(LedgerQuery q) => Summarize(_repo.GetLedger(q));
    public IReadOnlyList<PurchaseProductSummaryRow> GetProductSummary(LedgerQuery q) => _repo.GetProductSummary(q);
    public IReadOnlyList<SingleItemPurchaseRow> GetSingleItemSummary(LedgerQuery q) => _repo.GetSingleItemSummary(q);
    public IReadOnlyList<PaymentLedgerRow> GetPaymentLedger(LedgerQuery q) => _repo.GetPaymentLedger(q);
    public IReadOnlyList<BuyMisuRow> GetMisu(LedgerQuery q) => _repo.GetMisu(q);
    public Buy001Result GetDailyReport(LedgerQuery q) => _repo.GetDailyReport(q);
    public Buy002Result GetSummary(LedgerQuery q) => _repo.GetSummary(q);
    public Buy003Result GetDailyByCust(LedgerQuery q) => _repo.GetDailyByCust(q);
    public BuyLedgerData GetBuyLedger(LedgerQuery q) => _repo.GetBuyLedger(q);
    public IReadOnlyList<Buy012Row> GetSingleItemSales(LedgerQuery q) => _repo.GetSingleItemSales(q);
    public IReadOnlyList<Buy015Row> GetMonthlyGrowth(LedgerQuery q) => _repo.GetMonthlyGrowth(q);
    public IReadOnlyList<Buy016Row> GetQuarterly(LedgerQuery q) => _repo.GetQuarterly(q);
    public IReadOnlyList<TaxExemptPurchaseSummaryRow> GetTaxExemptSummary(LedgerQuery q) => _repo.GetTaxExemptSummary(q);
    public IReadOnlyList<TaxExemptPurchaseSummaryRow> GetSegQuarterlyTaxExemptSummary(LedgerQuery q) => _repo.GetSegQuarterlyTaxExemptSummary(q);
    public IReadOnlyList<AnnualPurchaseRow> GetAnnual(LedgerQuery q) => _repo.GetAnnual(q);

    /// <summary>
    /// TotalCount is the number of rows, and each total skips nulls by counting them as 0. For
    /// example, amt_110 values 100, null and 250 give TotalAmt 350 and TotalCount 3. The rows list
    /// must not be null, because Count and Sum are read from it directly; an empty list gives a
    /// count and all totals of 0.
    /// </summary>
    private static PurchaseResult Summarize(IReadOnlyList<PurchaseRow> rows) => new()
    {
        Rows = rows,
        TotalCount = rows.Count,
        TotalQty = rows.Sum(r => r.totqty_110 ?? 0),
        TotalAmt = rows.Sum(r => r.amt_110 ?? 0),
        TotalVat = rows.Sum(r => r.vat_110 ?? 0),
        TotalHap = rows.Sum(r => r.hap_110 ?? 0),
    };
}
