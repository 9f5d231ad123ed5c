namespace SylaFen;

/// <summary>
/// SAWON006 (사원 기간별 매출임대내역) = SALE006 상속, Scope 필터만 다름.
/// </summary>
public class frmSAWON006 : frmSALE006 {
    /// <summary>
    /// Only the Scope differs; everything else comes from frmSALE006.
    /// </summary>
    public frmSAWON006() {
        Scope = SalesScope.ForSawon();
    }
}
