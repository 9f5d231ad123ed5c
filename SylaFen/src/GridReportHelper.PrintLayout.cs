using ClosedXML.Excel;
using ExcelDataReader;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>그리드 + 요약그리드 공용 인쇄/엑셀 (BUY040·SALE040 공통)</summary>
    public partial class GridReportHelper
    {
        // ── 인쇄 레이아웃 ──
        private int _printRows = PRINT_ROWS;
        private float _dataFontSize = 9f;
        private string _hdrLine1Full = "";
        private string _hdrLine2Full = "";
        private int _printPageNum = 1;
        private int _printTotalPage = 1;
        private bool _printAddSeqCol = true;
        private string _searchYmd = "";

        /// <summary>매입 미지급현황(BUY040) 인쇄 — 매출(SALE040) 인쇄를 매입 용어로 재사용.</summary>
        public static void PrintBuy040Report(Form owner,
            DataGridView dgvDetail, DataGridView? dgvSummary,
            string title, string periodStr, string custDisplay)
        {
            // The BUY040 print differs from SALE040 only in the purchase wording, so layout
            // changes made there also apply here.
            PrintSale040Report(owner, dgvDetail, dgvSummary,
                title, periodStr, custDisplay, isBuy: true);
        }

        /// <summary>매입 미지급현황(BUY040) 엑셀 — 매출(SALE040) 엑셀을 매입 용어로 재사용.</summary>
        public static void ExcelExportBuy040(Form owner,
            DataGridView dgvDetail, DataGridView? dgvSummary,
            string title, string periodStr, string custDisplay)
        {
            // Shares the SALE040 export, in purchase wording, so column and merge
            // changes there carry over.
            ExcelExportSale040(owner, dgvDetail, dgvSummary,
                title, periodStr, custDisplay, isBuy: true);
        }

        /// <summary>표준인쇄 1줄(밴드). Header=그룹헤더줄 / !Header=데이터줄</summary>
        public sealed class PrintBand
        {
            /// <summary>
            /// One string per printed column. Header bands hold group header text and the other
            /// bands hold data values.
            /// </summary>
            public string[] Cells;
            public bool Header;
        }

        private class Sale036Party
        {
            public string TaxNo { get; set; }
            public string Sangho { get; set; }
            public string Name { get; set; }
            public string Upte { get; set; }
            public string Jong { get; set; }
            public string TelNo { get; set; }
            public string Addr { get; set; }
        }

        /// <summary>
        /// First and Last are inclusive column indexes spanned by one group header cell. Band is
        /// the header line it sits on.
        /// </summary>
        private sealed class GrpHdrCell { public int First, Last, Band; public string Text; }
    }
}
