namespace SylaFen;

/// <summary>
/// SAWON002 = SALE002 상속, Scope=ForSawon(). SALE002 의 원장 ProgId/명칭을
/// 사원 화면 번호로 오버라이드.
/// </summary>
public class frmSAWON002 : frmSALE002 {
    /// <summary>
    /// Sets Scope in the constructor so the inherited screen filters by the signed-in employee.
    /// </summary>
    public frmSAWON002() {
        Scope = SalesScope.ForSawon();
    }
    /// <summary>
    /// Drill-down to the ledger must open the employee ledger screen, otherwise it would leave the
    /// employee scope.
    /// </summary>
    protected override string LedgerProgId => "FRMSAWON004"; // 매출처원장(사원) = FRMSAWON004
    protected override string LedgerProgNm => "매출처원장(사원)";
}
