namespace SylaFen;

/// <summary>
/// SAWON005 (사원 단품별 매출현황) = SALE005 상속, Scope 필터만 다름.
/// </summary>
public class frmSAWON005 : frmSALE005 {
    /// <summary>
    /// Only the Scope differs; everything else comes from frmSALE005.
    /// </summary>
    public frmSAWON005() {
        Scope = SalesScope.ForSawon();
    }
}
