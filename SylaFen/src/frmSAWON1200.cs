namespace SylaFen;

/// <summary>
/// SAWON1200 (사원 거래명세서) = DN1200 상속, Scope 필터만 다름.
/// </summary>
public class frmSAWON1200 : frmDN1200 {
    /// <summary>
    /// Only the Scope differs; everything else comes from frmDN1200.
    /// </summary>
    public frmSAWON1200() {
        Scope = SalesScope.ForSawon();
    }
}
