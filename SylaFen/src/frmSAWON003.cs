namespace SylaFen;

/// <summary>SAWON003 = SALE003 상속, Scope=ForSawon(). 원장 ProgId/명칭을 SAWON 용으로 오버라이드.</summary>
public class frmSAWON003 : frmSALE003 {
    /// <summary>
    /// Same pattern as frmSAWON002, with the scope set in the constructor.
    /// </summary>
    public frmSAWON003() {
        Scope = SalesScope.ForSawon();
    }
    /// <summary>
    /// Ledger drill-down goes to the employee ledger screen FRMSAWON004.
    /// </summary>
    protected override string LedgerProgId => "FRMSAWON004"; // 매출처원장(사원) = FRMSAWON004
    protected override string LedgerProgNm => "매출처원장(사원)";
}
