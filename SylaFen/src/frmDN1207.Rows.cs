using System.Windows.Forms;

using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Dapper;

namespace SylaFen
{
    // ===== 헬퍼 =====
    public partial class frmDN1207
    {
        /// <summary>
        /// Holds one customer code/name pair from WJ030 for the four combos. The list order is also
        /// the combo index order that the sync logic relies on.
        /// </summary>
        private class CustItem
        {
            public string Cd { get; set; }
            public string Nm { get; set; }
        }

        // 출고 건 1행(WJ120 + WJ020 + WJ030 집계) — 조회 그리드 좌측 컬럼과 1:1
        private class ConvRow
        {
            public string jpcd { get; set; }
            public string jpnm { get; set; }
            public string unit { get; set; }
            public string danwi { get; set; }       // WJ020.danwi_020
            public string gubun { get; set; }
            public decimal? cnt { get; set; }        // WJ020.cnt_020    (입수)
            /// <summary>
            /// The query always fills this with the literal 'EA'.
            /// </summary>
            public string outdanwi { get; set; }     // 출고단위 ('EA')
            public decimal? boxqty { get; set; }
            public decimal? eaqty { get; set; }
            public decimal? totqty { get; set; }
            public decimal? eaga { get; set; }       // WJ020.eagah_020 (낱개가, h단가)
            public decimal? amt { get; set; }
            public decimal? vat { get; set; }
            public decimal? hap { get; set; }
            public string vatgb { get; set; }        // WJ030.vat_030
        }

        // 저장 대상 거래처(WJ030) 정보
        private class CustInfo
        {
            public string saup { get; set; }
            public string center { get; set; }
            public string buse { get; set; }
            public string sacd { get; set; }
            public string ibgb { get; set; }   // 매입단가구분 (WJ030.ibgb_030, 대문자)
            public string slgb { get; set; }   // 매출단가구분 (WJ030.slgb_030, 대문자)
            public string vat { get; set; }    // WJ030.vat_030 ('과세'|'면세')
        }

        // 전환 대상 그리드 라인(스냅샷)
        private class GridLine
        {
            public string jpcd;
            public string jpnm;
            public string danwi;
            public string vatgb;
            /// <summary>
            /// This value is stored as cnt on the rows. The prices themselves are recomputed using
            /// WJ020.cnt_020 from ReadEaga instead.
            /// </summary>
            public decimal boxCnt;   // 입수 (박스당 낱개)
            public decimal boxQty;
            public decimal eaQty;
        }
    }
}
