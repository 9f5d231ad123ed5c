/*
 * Wraps stock query rows from StockRepository into result objects for the stock screens. Each
 * method fetches rows, then attaches a row count and, for most screens, summed amounts. Screens
 * that share a row type share a private summary helper, so their totals are computed the same way.
 * Synchronous variants either call the repository's own synchronous query or block on the async
 * method through Task.Run. Item ledger data is returned as the repository gives it.
 */
using System.Linq;
using SylaFen.Contracts;
using SylaFen.Core.Data;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services
{
    public class StockService : IStockService
    {
        /// <summary>
        /// This is the only state the service holds, so its calls do not depend on each other or on
        /// call order.
        /// </summary>
        private readonly StockRepository _repo;

        public StockService(StockRepository repo)
        {
            _repo = repo;
        }

        // -----------------------------------------------------------------
        // 재고현황 조회
        // -----------------------------------------------------------------
        public async System.Threading.Tasks.Task<StockResult> GetStockAsync(StockQuery q)
        {
            var rows = await _repo.GetStockAsync(q);
            // Summarize counts the rows and totals eaamt. An empty result gives a count of 0 and a
            // total of 0.
            return Summarize(rows);
        }

        public StockResult GetStock(StockQuery q)
        {
            // Calls the repository's synchronous query directly rather than blocking on
            // GetStockAsync.
            var rows = _repo.GetStock(q);
            return Summarize(rows);
        }

        // -----------------------------------------------------------------
        // 월재고현황 조회
        // -----------------------------------------------------------------
        public async System.Threading.Tasks.Task<MonthlyStockResult> GetMonthlyAsync(StockQuery q)
        {
            var rows = await _repo.GetMonthlyAsync(q);
            // Monthly rows share SummarizeMonthly with the adjustment table, so both report an
            // eaamt total.
            return SummarizeMonthly(rows);
        }

        public MonthlyStockResult GetMonthly(StockQuery q)
        {
            var rows = _repo.GetMonthly(q);
            return SummarizeMonthly(rows);
        }

        // -----------------------------------------------------------------
        // 재고조사표
        // -----------------------------------------------------------------
        public async System.Threading.Tasks.Task<StockAuditResult> GetAuditAsync(StockQuery q)
        {
            var rows = await _repo.GetAuditAsync(q);
            // Audit results carry three separate amount totals instead of a single TotalAmt.
            return SummarizeAudit(rows);
        }

        public StockAuditResult GetAudit(StockQuery q)
        {
            var rows = _repo.GetAudit(q);
            return SummarizeAudit(rows);
        }

        // -----------------------------------------------------------------
        // 적정재고 조회
        // -----------------------------------------------------------------
        public async System.Threading.Tasks.Task<ProperStockResult> GetProperAsync(StockQuery q)
        {
            var rows = await _repo.GetProperAsync(q);
            return SummarizeProper(rows);
        }

        public ProperStockResult GetProper(StockQuery q)
        {
            var rows = _repo.GetProper(q);
            return SummarizeProper(rows);
        }

        // -----------------------------------------------------------------
        // 재고수불부
        // -----------------------------------------------------------------
        public async System.Threading.Tasks.Task<InventoryLedgerResult> GetInventoryLedgerAsync(StockQuery q)
        {
            var rows = await _repo.GetInventoryLedgerAsync(q);
            // The ledger result has rows and a count but no amount total.
            return new InventoryLedgerResult
            {
                Rows = rows,
                TotalCount = rows.Count,
            };
        }

        public InventoryLedgerResult GetInventoryLedger(StockQuery q)
        {
            // Runs the async version on the thread pool and waits for it. A query exception comes
            // out unwrapped through GetResult.
            return System.Threading.Tasks.Task.Run(() => GetInventoryLedgerAsync(q)).GetAwaiter().GetResult();
        }

        // -----------------------------------------------------------------
        // 실사 조회
        // -----------------------------------------------------------------
        public async System.Threading.Tasks.Task<StockSurveyResult> GetSurveyAsync(StockQuery q)
        {
            var rows = await _repo.GetSurveyAsync(q);
            // Like the ledger, survey results carry only rows and a count.
            return new StockSurveyResult
            {
                Rows = rows,
                TotalCount = rows.Count,
            };
        }

        public StockSurveyResult GetSurvey(StockQuery q)
        {
            return System.Threading.Tasks.Task.Run(() => GetSurveyAsync(q)).GetAwaiter().GetResult();
        }

        // -----------------------------------------------------------------
        // 상품이력 / 재고임의조정 분석
        // -----------------------------------------------------------------
        public System.Threading.Tasks.Task<ItemLedgerData> GetItemLedgerAsync(StockQuery q)
        {
            // No count or totals are added. The repository's task is returned directly without an
            // extra await.
            return _repo.GetItemLedgerAsync(q);
        }

        public ItemLedgerData GetItemLedger(StockQuery q)
        {
            return _repo.GetItemLedger(q);
        }

        // -----------------------------------------------------------------
        // 미검수조회
        // -----------------------------------------------------------------
        public async System.Threading.Tasks.Task<StockResult> GetUnauditedAsync(StockQuery q)
        {
            var rows = await _repo.GetUnauditedAsync(q);
            // Unaudited rows are StockRow, so they reuse Summarize and get the same eaamt total as
            // current stock.
            return Summarize(rows);
        }

        public StockResult GetUnaudited(StockQuery q)
        {
            var rows = _repo.GetUnaudited(q);
            return Summarize(rows);
        }

        public async System.Threading.Tasks.Task<ProcurementStockResult> GetProcurementAsync(StockQuery q)
        {
            var rows = await _repo.GetProcurementAsync(q);
            return new ProcurementStockResult
            {
                Rows = rows,
                TotalCount = rows.Count,
                TotalAmt = rows.Sum(r => r.amt ?? 0m),
            };
        }

        public ProcurementStockResult GetProcurement(StockQuery q)
        {
            return System.Threading.Tasks.Task.Run(() => GetProcurementAsync(q)).GetAwaiter().GetResult();
        }

        // -----------------------------------------------------------------
        // 재고임의 조정표
        // -----------------------------------------------------------------
        public async System.Threading.Tasks.Task<MonthlyStockResult> GetAdjustmentAsync(StockQuery q)
        {
            var rows = await _repo.GetAdjustmentAsync(q);
            // Adjustment rows have the monthly row shape, so the monthly summary totals their
            // eaamt.
            return SummarizeMonthly(rows);
        }

        public MonthlyStockResult GetAdjustment(StockQuery q)
        {
            var rows = _repo.GetAdjustment(q);
            return SummarizeMonthly(rows);
        }

        // -----------------------------------------------------------------
        // 센터 라인 재고금액
        // -----------------------------------------------------------------
        public async System.Threading.Tasks.Task<CenterStockResult> GetCenterStockAsync(StockQuery q)
        {
            var rows = await _repo.GetCenterStockAsync(q);
            // Center line results carry only rows and a count.
            return new CenterStockResult
            {
                Rows = rows,
                TotalCount = rows.Count,
            };
        }

        public CenterStockResult GetCenterStock(StockQuery q)
        {
            return System.Threading.Tasks.Task.Run(() => GetCenterStockAsync(q)).GetAwaiter().GetResult();
        }

        public async System.Threading.Tasks.Task<AssetStockResult> GetAssetAsync(StockQuery q)
        {
            var rows = await _repo.GetAssetAsync(q);
            return new AssetStockResult
            {
                Rows = rows,
                TotalCount = rows.Count,
                TotalAmt = rows.Sum(r => r.eaamt ?? 0m),
            };
        }

        public AssetStockResult GetAsset(StockQuery q)
        {
            return System.Threading.Tasks.Task.Run(() => GetAssetAsync(q)).GetAwaiter().GetResult();
        }

        /// <summary>
        /// A null eaamt counts as 0. For example, eaamt values of 1000, null and 250 give
        /// TotalCount 3 and TotalAmt 1250.
        /// </summary>
        private static StockResult Summarize(System.Collections.Generic.IReadOnlyList<StockRow> rows) =>
            new StockResult
            {
                Rows = rows,
                TotalCount = rows.Count,
                TotalAmt = rows.Sum(r => r.eaamt ?? 0m),
            };

        /// <summary>
        /// This is the same rule as Summarize, but for MonthlyStockRow. It is used by both the
        /// monthly and the adjustment queries.
        /// </summary>
        private static MonthlyStockResult SummarizeMonthly(System.Collections.Generic.IReadOnlyList<MonthlyStockRow> rows) =>
            new MonthlyStockResult
            {
                Rows = rows,
                TotalCount = rows.Count,
                TotalAmt = rows.Sum(r => r.eaamt ?? 0m),
            };

        /// <summary>
        /// Each of the three sums makes its own pass over the rows and treats null as 0. For
        /// example, hunamt values of 10 and null give TotalHunAmt 10, while silamt and buamt are
        /// totalled separately.
        /// </summary>
        private static StockAuditResult SummarizeAudit(System.Collections.Generic.IReadOnlyList<StockAuditRow> rows) =>
            new StockAuditResult
            {
                Rows = rows,
                TotalCount = rows.Count,
                TotalHunAmt = rows.Sum(r => r.hunamt ?? 0m),
                TotalSilAmt = rows.Sum(r => r.silamt ?? 0m),
                TotalBuAmt = rows.Sum(r => r.buamt ?? 0m),
            };

        /// <summary>
        /// Only buamt is totalled. Proper stock results have no hunamt, silamt or eaamt sums.
        /// </summary>
        private static ProperStockResult SummarizeProper(System.Collections.Generic.IReadOnlyList<ProperStockRow> rows) =>
            new ProperStockResult
            {
                Rows = rows,
                TotalCount = rows.Count,
                TotalBuAmt = rows.Sum(r => r.buamt ?? 0m),
            };
    }
}
