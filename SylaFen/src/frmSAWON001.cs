using Microsoft.Data.SqlClient;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>
/// SAWON001 (사원 개인매출수금공급현황) = SALE001 상속, Scope 만 다름.
/// </summary>
public class frmSAWON001 : frmSALE001 {
    /// <summary>
    /// The whole difference from frmSALE001 is this Scope, which limits the inherited report to the
    /// signed-in employee's sales.
    /// </summary>
    public frmSAWON001() {
        Scope = SalesScope.ForSawon();
    }
}
