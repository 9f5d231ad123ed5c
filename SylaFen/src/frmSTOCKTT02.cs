namespace SylaFen;

/// <summary>월재고현황 (STOCKTT02) — frmSTOCK02 와 같은 화면을 자기 프로그램 ID 로 연다.</summary>
public class frmSTOCKTT02 : frmSTOCK02
{
    public frmSTOCKTT02(string progId = "FRMSTOCKTT02") : base(progId) { }
}
