namespace SylaFen
{
    /// <summary>실사전표 검색 목록 한 행 (frmSearchSilSa 가 표시).</summary>
    internal sealed class SilSaRow
    {
        public string? Ymd { get; set; }        // 실사일자 yyyyMMdd
        public string? CenterCd { get; set; }   // 센터(창고) 코드
        public string? CenterNm { get; set; }   // 센터(창고) 명
        public int Junno { get; set; }          // 전표번호
        public decimal Cnt { get; set; }        // 수량
    }

    /// <summary>frmSearchSilSa 에서 선택한 실사전표.</summary>
    public sealed class SilSaResult
    {
        public string Ymd { get; set; } = "";
        public string CenterCd { get; set; } = "";
        public string CenterNm { get; set; } = "";
        public int Junno { get; set; }
    }
}
