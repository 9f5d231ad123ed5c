namespace SylaFen;

/// <summary>SAWON011 = SALE011 상속, Scope=ForSawon(). 원장 ProgId 를 사원 화면으로 오버라이드.</summary>
public class frmSAWON011 : frmSALE011 {
    /// <summary>
    /// Sets the employee scope; the drill-down target is overridden below.
    /// </summary>
    public frmSAWON011() {
        Scope = SalesScope.ForSawon();
    }
    /// <summary>
    /// Single-item drill-down goes to the employee ledger screen FRMSAWON007.
    /// </summary>
    protected override string LedgerProgId => "FRMSAWON007"; // 단품매출원장(사원) = FRMSAWON007
    protected override string LedgerProgNm => "단품매출원장(사원)";
}
