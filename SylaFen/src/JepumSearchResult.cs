namespace SylaFen
{
    /// <summary>상품 검색 결과.</summary>
    public class JepumSearchResult
    {
        public string JpCd { get; set; } = "";
        public string JpNm { get; set; } = "";
        public string Unit { get; set; } = "";
        public string Danwi { get; set; } = "";
        public decimal BoxCnt { get; set; }
        public string VatGb { get; set; } = "";
        public string BoxBarcode { get; set; } = "";
        public string EaBarcode { get; set; } = "";
    }
}
