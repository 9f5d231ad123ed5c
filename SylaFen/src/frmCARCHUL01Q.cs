using Dapper;

namespace SylaFen;

/// <summary>명세서일괄발행(차량) — Designer 파일 상단 주석 참고.</summary>
public partial class frmCARCHUL01Q : Form
{
}
