namespace SylaFen;

/// <summary>명세서 목록 검색창(frmSearchDeal/frmSearchDealCar)에서 고른 명세서.</summary>
public class DealSearchResult
{
    public int Seq { get; set; }
    public string CustCd { get; set; }
    public string CustNm { get; set; }
    public int JunNo { get; set; }
}
