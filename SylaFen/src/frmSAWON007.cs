namespace SylaFen;

/// <summary>
/// SAWON007 (사원 단품별 매출 잔액 현황 조회) = SALE007 상속, Scope 필터만 다름.
/// </summary>
public class frmSAWON007 : frmSALE007 {
    /// <summary>
    /// Only the Scope differs; everything else comes from frmSALE007.
    /// </summary>
    public frmSAWON007() {
        Scope = SalesScope.ForSawon();
    }
}
