using System.Windows.Forms;

namespace SylaFen;

/// <summary>
/// 배송부서배송장 — 배송일자(txtYY/txtMM/txtDD) · 배송부서(cboCar) · 차수(cboChasu).
///
/// 차수 체계:
///   · 조회  : 배송일·배송부서 변경 시 해당 배송일+배송부서의 차수(WJ120.chasu_120 DISTINCT) 적재
///             조회는 해당 배송일+배송부서의 WJ120 전 건(거래처 그룹) 표시
///   · 출력  : 그리드 자료 전체 출력 후 WJ126(출력이력) 출력여부=1, 그 차수는 재출력 불가
///             (권한=1 이면 무시).
/// </summary>
public partial class frmDELI004 : Form
{
}
