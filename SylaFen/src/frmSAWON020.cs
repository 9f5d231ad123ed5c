namespace SylaFen;

/// <summary>
/// SAWON020 (사원 매출계산서) = SALE020 상속, Scope 필터만 다름.
/// 세부 흐름(발행/취소/저장/세금계산서 연동)은 SALE020 로직 그대로.
/// </summary>
public class frmSAWON020 : frmSALE020 {
    /// <summary>
    /// Issue, cancel and save flows are inherited; only the Scope narrows the data.
    /// </summary>
    public frmSAWON020() {
        Scope = SalesScope.ForSawon();
    }
}
