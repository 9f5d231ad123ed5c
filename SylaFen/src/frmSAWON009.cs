namespace SylaFen;

/// <summary>
/// SAWON009 (사원 매출대장) = SALE009 상속, Scope 필터만 다름.
/// </summary>
public class frmSAWON009 : frmSALE009 {
    /// <summary>
    /// Only the Scope differs; everything else comes from frmSALE009.
    /// </summary>
    public frmSAWON009() {
        Scope = SalesScope.ForSawon();
    }
}
