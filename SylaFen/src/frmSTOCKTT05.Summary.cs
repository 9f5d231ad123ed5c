using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 재고조사원장 — 기간·물류센터·품목으로 현재고/실사/부족 원장을 조회.
/// 조회는 로그인 시 QuatafenApiClient.GetInventoryLedgerAsync, 미로그인 시 로컬 StockService.
/// </summary>
public partial class frmSTOCKTT05
{
}
