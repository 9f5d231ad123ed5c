namespace SylaFen
{
    /// <summary>
    /// WJ020 상품 검색 행 — Dapper 가 별칭으로 채운다. pgrp 가 있으면 단가1/2 가 박스·낱개(p1box…p2ea),
    /// 없으면(평면) boxga·eaga 두 단가. spflag=1 은 거래처 특가(단가1).
    /// </summary>
    public class Wj020Row
    {
        public string? jpcd_020 { get; set; }
        public string? jpnm_020 { get; set; }
        public string? unit_020 { get; set; }
        public string? danwi_020 { get; set; }
        public string? vat_020 { get; set; }
        public string? boxbarcode_020 { get; set; }
        public string? eabarcode_020 { get; set; }
        public decimal? cnt_020 { get; set; }
        public decimal? boxga { get; set; }
        public decimal? eaga { get; set; }
        public decimal? p1box { get; set; }
        public decimal? p1ea { get; set; }
        public decimal? p2box { get; set; }
        public decimal? p2ea { get; set; }
        public string? pgrp { get; set; }
        public int? spflag { get; set; }
        public string? sys_update { get; set; }
    }
}
