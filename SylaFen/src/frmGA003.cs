namespace SylaFen;

/// <summary>frmSALE003 의 매입 특화 파생 폼 (외부).
/// 매입 전용: 행별 매입자 표시 + 매입자 선택 연결 + 매입원장(외부) 전환.
/// Scope(LOG_CUST) = 외부(거래처).</summary>
public class frmGA003 : frmSALE003
{
    public frmGA003() { Scope = SalesScope.ForLogCust(); }   // 외부(거래처)
    protected override bool BuyerView => true;               // 행별 매입자 표시

    protected override void OnShown(System.EventArgs e)
    {
        base.OnShown(e);
        // Attach runs after base.OnShown, so it acts on the form as the base class left it once
        // shown.
        BuyerTerms.Attach(this);                 // 매입자 선택 연결
    }

    /// <summary>
    /// Entry screen switches to the external purchase ledger, frmGA004, under this program id.
    /// </summary>
    protected override string LedgerProgId => "FRMGA004";
    protected override string LedgerProgNm => "매입원장(외부)";
}
