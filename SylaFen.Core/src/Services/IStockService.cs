/*
 * Declares the stock reporting contract, pairing each operation as a Task-returning Async method
 * and a blocking method with the same StockQuery parameter and result type. Every pair returns a
 * result object rather than a bare list.
 */
using System.Threading.Tasks;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

public interface IStockService
{
    Task<StockResult> GetStockAsync(StockQuery q);
    StockResult GetStock(StockQuery q);
    Task<MonthlyStockResult> GetMonthlyAsync(StockQuery q);
    MonthlyStockResult GetMonthly(StockQuery q);
    Task<StockAuditResult> GetAuditAsync(StockQuery q);
    StockAuditResult GetAudit(StockQuery q);
    Task<ProperStockResult> GetProperAsync(StockQuery q);
    ProperStockResult GetProper(StockQuery q);
    Task<InventoryLedgerResult> GetInventoryLedgerAsync(StockQuery q);
    InventoryLedgerResult GetInventoryLedger(StockQuery q);
    Task<StockSurveyResult> GetSurveyAsync(StockQuery q);
    StockSurveyResult GetSurvey(StockQuery q);
    Task<ItemLedgerData> GetItemLedgerAsync(StockQuery q);
    ItemLedgerData GetItemLedger(StockQuery q);
    /// <summary>
    /// GetUnaudited shares StockResult with GetStock, and GetAdjustment shares MonthlyStockResult
    /// with GetMonthly, so changing either of those types reaches two reports.
    /// </summary>
    Task<StockResult> GetUnauditedAsync(StockQuery q);
    StockResult GetUnaudited(StockQuery q);
    Task<ProcurementStockResult> GetProcurementAsync(StockQuery q);
    ProcurementStockResult GetProcurement(StockQuery q);
    Task<MonthlyStockResult> GetAdjustmentAsync(StockQuery q);
    MonthlyStockResult GetAdjustment(StockQuery q);
    Task<CenterStockResult> GetCenterStockAsync(StockQuery q);
    CenterStockResult GetCenterStock(StockQuery q);
    Task<AssetStockResult> GetAssetAsync(StockQuery q);
    AssetStockResult GetAsset(StockQuery q);
}
