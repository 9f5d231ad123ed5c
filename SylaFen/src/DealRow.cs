namespace SylaFen;

/// <summary>명세서 목록(frmSearchDeal) 한 행 — DealSearchHelper.QueryList 의 조회 결과.</summary>
public class DealRow
{
    public decimal Seq { get; set; }
    public string CustCd { get; set; }
    public string Sangho { get; set; }
    public decimal JunNo { get; set; }
    public string Item { get; set; }
    public decimal? Sale { get; set; }
    public decimal? Kum { get; set; }
    public string Gubun { get; set; }
}
