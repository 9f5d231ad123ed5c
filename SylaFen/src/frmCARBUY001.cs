/*
 * Builds a one-day purchase report for the logged-in customer from a single query result: a
 * 15-column detail grid (dgv) plus a two-row summary grid (dgvHap) holding the day and month
 * lines. BuildFilters creates the date box and also builds and docks dgvHap, BuildColumns lays out
 * dgv, and ProSearch clears and refills both. The query runs through the API client when logged in
 * and through the local service otherwise, and it spans the month up to the chosen day so both
 * summary lines come back together. Printing and Excel export pass both grids to GridReportHelper
 * and are triggered by the toolbar buttons or by F9/F10.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SylaFen;
using SylaFen.Core.Models;

namespace SylaFen
{
    /// <summary>
    /// 본사매입일보(차량) v2.2.6 (PB d_1260b) — 상단 매입집계(dgvHap 2행: 일계/월계) + 하단 매입명세(15컬럼).
    /// 일계/월계 현잔액 = 전잔액 + 매입합 + 반품 − 지급 − 할인.
    /// 조회: 로그인 상태면 API, 아니면 로컬 서비스.
    /// </summary>
    public class frmCARBUY001 : CarReportBase
    {
        public frmCARBUY001() : base("frmCARBUY001", "본사매입일보(차량)") { }

        private ToolStripButton _btnPrint, _btnExcel;
        /// <summary>
        /// The setter unhooks the old button before hooking the new one, so reassigning the
        /// property never leaves two Click handlers attached; null is accepted on either side.
        /// </summary>
        protected override ToolStripButton? btnPrint
        {
            get => _btnPrint;
            set { if (_btnPrint != null) _btnPrint.Click -= OnPrintClick; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += OnPrintClick; }
        }
        protected override ToolStripButton? btnExcel
        {
            get => _btnExcel;
            set { if (_btnExcel != null) _btnExcel.Click -= OnExcelClick; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += OnExcelClick; }
        }
        private void OnPrintClick(object? s, EventArgs e) => DoPrint();
        private void OnExcelClick(object? s, EventArgs e) => DoExcel();
        /// <summary>
        /// F9 and F10 are handled here before the base sees them and report the key as consumed;
        /// every other key goes to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys k)
        {
            switch (k)
            {
                case Keys.F9: DoPrint(); return true;
                case Keys.F10: DoExcel(); return true;
                default: return base.ProcessCmdKey(ref msg, k);
            }
        }

        /// <summary>
        /// The only filter input; its Value sets the query range and also the date printed in the
        /// print and Excel headers.
        /// </summary>
        private readonly CarYmdBox dtpYmd = new CarYmdBox("");   // 조회 기준일 (PB dtp1 — 매입일)
        private readonly DataGridView dgvHap = new DataGridView();              // PB uo_docking.dw_sel = d_1260b_hap (2행 상단 집계)

        private void DoPrint()
        {
            // 명세(dgv) + 상단 집계(dgvHap) 한 장.
            GridReportHelper.PrintSale001Report(this, dgv, dgvHap, Text, $"{dtpYmd.Value:yyyy-MM-dd}", CustDisplay(), false, true);
        }
        private void DoExcel()
        {
            GridReportHelper.ExcelExportSale001(this, dgv, dgvHap, Text, $"{dtpYmd.Value:yyyy-MM-dd}", CustDisplay(), true);
        }
        /// <summary>
        /// Picks the customer label for the print and Excel headers: with code "A01" and name "X"
        /// it gives "X (A01)", with only one of them that one alone, and with neither an empty
        /// string.
        /// </summary>
        private static string CustDisplay()
        {
            string c = (AppGlobals.LogCustCd ?? "").Trim(), n = (AppGlobals.LogCustNm ?? "").Trim();
            return c.Length > 0 && n.Length > 0 ? $"{n} ({c})" : n.Length > 0 ? n : c;
        }

        /// <summary>상단 필터 — 매입일 1컬럼. 집계 그리드(dgvHap)도 여기서 구성.</summary>
        protected override void BuildFilters(Panel p)
        {
            p.Height = 48; p.Padding = new Padding(0); p.BackColor = SaleReportHelper.PanelBg;
            dtpYmd.Value = DateTime.Today; SaleReportHelper.PlaceDateInline(p, "매입일", 0, 1, 23, dtpYmd.YY, dtpYmd.MM, dtpYmd.DD, dtpYmd.Pick);
            DateInputFormatter.Attach(dtpYmd.YY, dtpYmd.MM, dtpYmd.DD);

            // 매입집계(PB d_1260b_hap) — 집계
            const DataGridViewContentAlignment C = DataGridViewContentAlignment.MiddleCenter, R = DataGridViewContentAlignment.MiddleRight;
            CarFormHelper.ConfigureGrid(dgvHap); dgvHap.Name = "dgvHap"; dgvHap.Dock = DockStyle.Bottom; dgvHap.ReadOnly = true;
            dgvHap.ScrollBars = ScrollBars.Horizontal; dgvHap.BorderStyle = BorderStyle.FixedSingle;
            dgvHap.Columns.Add(CarFormHelper.ColTxt("구분", 60, true, C));  // [0] 레이블 — 일계/월계
            // Summary columns sit at indexes 1–8 after the label column, and ProSearch bolds index
            // 8 as the closing balance, so this order must stay fixed.
            foreach ((string h, int w) in new[] { ("전잔액", 130), ("공급가", 130), ("부가세", 110), ("매입합", 130), ("반품", 110), ("지급", 130), ("할인", 110), ("현잔액", 140) })
                dgvHap.Columns.Add(CarFormHelper.ColTxt(h, w, true, R));
            dgvHap.Columns[0].DefaultCellStyle.BackColor = Color.FromArgb(230, 235, 248);   // 일계/월계 레이블 컬럼 강조
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            // Clearing on every selection change keeps any row from showing as highlighted, since
            // the grid is display-only.
            dgvHap.SelectionChanged += (s, e) => dgvHap.ClearSelection();   // 셀 선택 표시 제거
            FitHap();
            // WinForms docks controls from the back of the z-order first, so dgvHap is brought
            // forward and then dgv again, keeping dgvHap's bottom strip reserved when dgv is laid
            // out.
            Controls.Add(dgvHap); dgvHap.BringToFront();   // 집계 그리드(Dock.Bottom) 배치
            dgv.BringToFront();   // 명세(dgv) 를 다시 앞으로
        }
        /// <summary>
        /// Sizes the grid to exactly the header plus two rows plus 3 pixels, which with only a
        /// horizontal scrollbar shows both lines with nothing to scroll; e.g. a 25 header and 22
        /// rows give 72.
        /// </summary>
        private void FitHap() => dgvHap.Height = dgvHap.ColumnHeadersHeight + dgvHap.RowTemplate.Height * 2 + 3;

        protected override void BuildColumns(DataGridView g)
        {
            const DataGridViewContentAlignment L = DataGridViewContentAlignment.MiddleLeft, C = DataGridViewContentAlignment.MiddleCenter, R = DataGridViewContentAlignment.MiddleRight;
            // 하단 매입명세: jpcd, jpnm, unit, danwi, boxqty, eaqty, totqty, slboxga, sleaga, amt, vat, hap, gubun, vatgb, memo.
            g.Columns.Add(CarFormHelper.ColTxt("품번", 80, true, L));
            g.Columns.Add(CarFormHelper.ColTxt("품명", 220, true, L));
            g.Columns.Add(CarFormHelper.ColTxt("규격", 80, true, L));
            g.Columns.Add(CarFormHelper.ColTxt("단위", 70, true, L));
            // These land at indexes 4–11; ApplyQtyGroupHeader groups indexes 4–8 by position, so
            // inserting a column before them shifts the grouping.
            foreach ((string h, int w) in new[] { ("박스수", 60), ("낱개수", 60), ("총수량", 70), ("박스단가", 80), ("낱개단가", 80), ("공급가", 100), ("부가세", 90), ("금액", 110) })
                g.Columns.Add(CarFormHelper.ColTxt(h, w, true, R));
            g.Columns.Add(CarFormHelper.ColTxt("구분", 60, true, C));
            g.Columns.Add(CarFormHelper.ColTxt("과세", 50, true, C));
            g.Columns.Add(CarFormHelper.ColTxt("참고사항", 180, true, L));
            // 수량 계층 헤더: 수량 4~6(박스·낱개·총수량) 묶음, 단가 7~8(박스·낱개) 묶음.
            ApplyQtyGroupHeader(g);
        }
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            try
            {
                // Indexes point at the BuildColumns positions: 4–6 under one group header and 7–8
                // under another, with the short labels below replacing the column captions.
                var groups = new List<(string, int[])> { new("수량", new[] { 4, 5, 6 }), new("단가", new[] { 7, 8 }) };
                var labels = new Dictionary<int, string> { { 4, "박스" }, { 5, "낱개" }, { 6, "총수량" }, { 7, "박스" }, { 8, "낱개" } };
                GridGroupHeader.Attach(g, groups, labels);
            }
            catch (Exception ex) { ErrorLogger.Log(nameof(frmCARBUY001) + ".ApplyQtyGroupHeader", ex); }
        }
        /// <summary>
        /// The condition text reads the customer from the login globals, not from the value
        /// ProSearch validated.
        /// </summary>
        protected override string BuildCondition() => $"[ 매입일: {dtpYmd.Value:yyyy-MM-dd}   거래처: {AppGlobals.LogCustCd} {AppGlobals.LogCustNm} ]";   // 양식: "[ 매입일: yyyy-MM-dd   거래처: 코드 이름 ]"

        protected override void ProSearch()
        {
            // An empty result means no customer is set; CustOrWarn has already told the user, so
            // the search simply stops.
            string cust = CarHqSale.CustOrWarn(Text);   // 거래처 미지정 시 차단
            if (cust.Length == 0) return;
            try
            {
                // Both grids are cleared before querying, so a failed or empty search never leaves
                // the previous results showing.
                Cursor = Cursors.WaitCursor; dgv.Rows.Clear(); dgvHap.Rows.Clear();
                DateTime d = dtpYmd.Value;
                // The range starts at day "00" of the month so the month's opening-balance row is
                // included; day 15 gives "yyyyMM00" to "yyyyMM15", letting one call return both
                // the day and month totals.
                var q = new LedgerQuery { Saup = AppGlobals.SaupCd, StartYmd = d.ToString("yyyyMM") + "00", EndYmd = d.ToString("yyyyMMdd"), CustCd = cust };
                Sale001Result r = QuatafenApiClient.Instance.IsLoggedIn ? QuatafenApiClient.Instance.GetSaleDailyReportAsync(q).GetAwaiter().GetResult() : CarHqSale.Service().GetDailyReport(q);   // 로그인 상태면 API, 아니면 로컬 서비스
                // Only the detail list is tested, so a day with no detail rows shows no summary
                // lines even if balances exist.
                if (r.Details.Count == 0)
                { lblStatus.Text = "  조회 결과 없음"; MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
                foreach (Sale001DetailRow x in r.Details)
                {
                    // The normal kind is blanked so only exceptional line types stand out in the
                    // 구분 column.
                    string gb = CarHqSale.Gubun(x.gubun); if (gb == "정상") gb = "";
                    dgv.Rows.Add((x.jpcd ?? "").Trim(), (x.jpnm ?? "").Trim(), (x.unit ?? "").Trim(), (x.danwi ?? "").Trim(), CarHqSale.N(x.boxqty), CarHqSale.N(x.eaqty), CarHqSale.N(x.totqty), CarHqSale.N(x.slboxga), CarHqSale.N(x.sleaga), CarHqSale.N(x.amt), CarHqSale.N(x.vat), CarHqSale.N(x.hap), gb, CarHqSale.VatGb(x.vatgb), (x.memo ?? "").Trim());
                }
                decimal jun = r.Ipwol;   // 상단 매입집계 — 0행 일계 / 1행 월계
                Sale001HapRow sg = r.DaySum ?? new Sale001HapRow();
                // Null summary parts count as 0; e.g. opening 1,000 + purchases 300 + returns 50 −
                // paid 200 − discount 10 gives 1,140.
                decimal dayHun = jun + (sg.slhap ?? 0) + (sg.bphap ?? 0) - (sg.ibgum ?? 0) - (sg.halin ?? 0);
                dgvHap.Rows.Add("일계", CarHqSale.N(jun), CarHqSale.N(sg.slamt), CarHqSale.N(sg.slvat), CarHqSale.N(sg.slhap), CarHqSale.N(sg.bphap), CarHqSale.N(sg.ibgum), CarHqSale.N(sg.halin), CarHqSale.N(dayHun));
                // The month line starts from the month-opening balance, not the day's prior
                // balance, and applies the same formula to the month totals.
                decimal wolIp = r.WolIp;
                Sale001HapRow ms = r.MonSum ?? new Sale001HapRow();
                decimal monHun = wolIp + (ms.slhap ?? 0) + (ms.bphap ?? 0) - (ms.ibgum ?? 0) - (ms.halin ?? 0);
                dgvHap.Rows.Add("월계", CarHqSale.N(wolIp), CarHqSale.N(ms.slamt), CarHqSale.N(ms.slvat), CarHqSale.N(ms.slhap), CarHqSale.N(ms.bphap), CarHqSale.N(ms.ibgum), CarHqSale.N(ms.halin), CarHqSale.N(monHun));
                // A new bold font is set on the closing-balance column each search.
                dgvHap.Columns[8].DefaultCellStyle.Font = new Font(dgvHap.Font, FontStyle.Bold);   // 현잔액 컬럼 굵게 강조
                FitHap();   // 2행 고정 높이 재계산
                // The status line reports the day's closing balance, not the month's.
                lblStatus.Text = $"  조회 완료 — 명세 {dgv.Rows.Count:#,##0}건  /  매입일 {d:yyyy-MM-dd}  /  현잔액 {dayHun:N0}";
            }
            catch (Exception ex) { ErrorLogger.Log(Tag + ".ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
            finally { Cursor = Cursors.Default; }
        }
    }
}
