
namespace SylaFen;

/// <summary>
/// 사원용 화면.
/// </summary>
public class frmDN1402 : frmDN1200
{
    /// <summary>
    /// Reuses the base form and narrows its data scope via SalesScope.ForSawon.
    /// </summary>
    public frmDN1402() => Scope = SalesScope.ForSawon();
}
