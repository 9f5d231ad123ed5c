namespace SylaFen;

/// <summary>
/// 단가변경현황(FRMGAMJPLIST11) — frmJPLIST11 화면을 자기 프로그램 ID·설정 키로 연다
/// (frmJPLIST11 의 ProgId/RegRoot 는 파생 화면용 가상 멤버).
/// </summary>
public class frmGamJPLIST11 : frmJPLIST11
{
    protected override string ProgId => "frmGamJPLIST11";
    protected override string RegRoot => @"SOFTWARE\QUATAFEN\SETTINGS\frmGamJPLIST11";
}
