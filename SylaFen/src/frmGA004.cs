namespace SylaFen;

/// <summary>frmSALE004 의 매입 특화 파생 폼 (외부).
/// 매입 전용: 행별 매입자 표시 + 매입자 선택 연결.
/// Scope(LOG_CUST) = 외부(거래처).</summary>
public class frmGA004 : frmSALE004
{
    /// <summary>
    /// Scope is set in the constructor, before any base OnShown logic runs.
    /// </summary>
    public frmGA004() { Scope = SalesScope.ForLogCust(); }   // 외부(거래처)

    protected override bool BuyerView => true;               // 행별 매입자 표시

    protected override void OnShown(System.EventArgs e)
    {
        base.OnShown(e);
        // As in frmGA003, attaching follows base.OnShown so base display setup comes first.
        BuyerTerms.Attach(this);                 // 매입자 선택 연결
    }
}
