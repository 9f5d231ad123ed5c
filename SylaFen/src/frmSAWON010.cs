namespace SylaFen;

/// <summary>
/// SAWON010 (사원 매출대장_BY_P) = SALE010 상속, Scope 필터만 다름.
/// </summary>
public class frmSAWON010 : frmSALE010 {
    /// <summary>
    /// Only the Scope differs; everything else comes from frmSALE010.
    /// </summary>
    public frmSAWON010() {
        Scope = SalesScope.ForSawon();
    }
}
