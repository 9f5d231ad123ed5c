using System;
using System.Drawing;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// 본사매입(차량) 화면(frmCARBUY001~010) 공용 — 차량 사업장의 본사 매입은 본사 DB 의 매출
    /// (로그인 거래처 AppGlobals.LogCustCd 앞) 이므로 본사 매출 서비스로 조회한다.
    /// </summary>
    public static class CarHqSale
    {
        /// <summary>소계 행 배경.</summary>
        public static readonly Color SubBg = Color.FromArgb(255, 250, 220);
        /// <summary>합계 행 배경.</summary>
        public static readonly Color TotBg = Color.FromArgb(232, 240, 252);

        /// <summary>본사 매출 서비스(본사 DB).</summary>
        public static SalesService Service() => new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance));

        /// <summary>로그인 거래처 코드 — 없으면 알리고 "" (조회 차단).</summary>
        public static string CustOrWarn(string caption)
        {
            string c = (AppGlobals.LogCustCd ?? "").Trim();
            if (c.Length == 0)
                MessageBox.Show("본사 거래처가 지정되지 않았습니다.", caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return c;
        }

        /// <summary>출력 조건 "[ 기간: yyyy-MM-dd ~ yyyy-MM-dd   거래처: 코드 이름 ]".</summary>
        public static string Cond(DateTime st, DateTime ed) =>
            $"[ 기간: {st:yyyy-MM-dd} ~ {ed:yyyy-MM-dd}   거래처: {AppGlobals.LogCustCd} {AppGlobals.LogCustNm} ]";

        /// <summary>숫자 표시 — 0/null 은 빈칸.</summary>
        public static string N(decimal? v) => v is null or 0 ? "" : v.Value.ToString("#,##0.##");

        /// <summary>yyyyMMdd → yyyy-MM-dd (8자리가 아니면 그대로).</summary>
        public static string Ymd(string? ymd)
        {
            string s = (ymd ?? "").Trim();
            return s.Length == 8 ? s.Substring(0, 4) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2) : s;
        }

        public static string Gubun(string? gubun) => (gubun ?? "").Trim();

        public static string VatGb(string? vatgb) => (vatgb ?? "").Trim();

        /// <summary>행 배경(및 굵게) 강조.</summary>
        public static void Paint(DataGridView g, int row, Color back, bool bold)
        {
            var st = g.Rows[row].DefaultCellStyle;
            st.BackColor = back;
            if (bold) st.Font = new Font(g.Font, FontStyle.Bold);
        }
    }
}
