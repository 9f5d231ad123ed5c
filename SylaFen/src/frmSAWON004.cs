namespace SylaFen;

/// <summary>
/// SAWON004 (사원 개인매출수금내역) = SALE004 상속, Scope 필터만 다름.
/// </summary>
public class frmSAWON004 : frmSALE004 {
    /// <summary>
    /// Only the Scope differs; the query and layout come from frmSALE004.
    /// </summary>
    public frmSAWON004() {
        Scope = SalesScope.ForSawon();
    }
}
