/*
 * Shows proper-stock status for a chosen date. The search panel's filters become a StockQuery,
 * which is sent to the API client when it reports a login and otherwise to a local StockService.
 * The returned rows fill the grid, and their buamt values are summed into txtHapAmt. Supplier and
 * product names are resolved to codes by search dialogs, and editing a name clears its code, so
 * only a resolved code ever filters. When the box/each display setting is on, each quantity column
 * is shown as two columns computed from the pack count. Window bounds persist in the current
 * user's registry.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using SylaFen.Core.Models;

namespace SylaFen
{
    /// <summary>
    /// 일자별 적정재고현황
    /// - 조회일 기준 현재고/적정재고/과부족과 과부족금액을 표시한다.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public partial class frmSTOCKTT04 : Form
    {
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER where SaveSettings writes and RestoreSettings
        /// reads the form's left, top, width and height.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSTOCKTT04";
        /// <summary>
        /// Set only in Form_Shown. It stops Form_Resize from saving bounds, and
        /// chkAll_CheckedChanged from querying, while the form is still being built and restored.
        /// </summary>
        private bool _formShown;

        // 그리드 수량열 논리 인덱스(박스/낱개 토글 대상)
        private int[] _qtyCols;   // 수량 그룹별 대표 열(현재고/적정재고/과부족)
        private int[] _boxCol;    // 해당 수량열 "박스"
        private int[] _eaCol;     // 해당 수량열 "낱개"

        /// <summary>
        /// Runs RestoreSettings before the combos are filled and the date is set. The SetBounds
        /// call inside RestoreSettings raises Resize, which does nothing yet because _formShown is
        /// still false.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();            // 저장된 크기/위치 복원
            LoadCombos();
            // 조회조건 날짜는 항상 당일로 초기화
            var _today = DateTime.Now;
            // The date is reset to today on every open and is never restored from saved settings.
            txtYY.Text = _today.ToString("yyyy");
            txtMM.Text = _today.ToString("MM");
            txtDD.Text = _today.ToString("dd");
        }

        /// <summary>
        /// Only from this point on do resizes persist the window bounds and does toggling chkAll
        /// trigger a query.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }

        // 닫힘 — 설정 저장 + 메뉴 탭 제거
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved for a minimized window, whose position and size would not be
            // meaningful. The MDI tab is removed whether or not the bounds were saved.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMSTOCKTT04");
        }

        // 최소화가 아닐 때 현재 크기·위치 저장
        private void Form_Resize(object sender, EventArgs e)
        {
            // Every size or position change after the form is shown writes straight to the
            // registry. A minimized window is skipped so the last normal bounds survive.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ---- 단축키 ----
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true consumes the key, so F6, F9, F10, F12 and Escape never reach the
            // focused control. Any other key falls through to the base handling.
            switch (keyData)
            {
                case Keys.F6:  ProSearch(); return true;
                // The condition text from BuildCond is passed to the print and Excel helpers
                // together with the grid and the title.
                case Keys.F9:  GridReportHelper.PrintGrid(this, dgv, "적정재고현황", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "적정재고현황", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ================================================================
        // 달력 / 일자-이동
        // ================================================================
        private void btnCal_Click(object sender, EventArgs e) =>
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);

        /// <summary>
        /// Both buttons move the query date by one day and run the search immediately.
        /// </summary>
        private void btnPrevDay_Click(object sender, EventArgs e) => ShiftDay(-1);
        private void btnNextDay_Click(object sender, EventArgs e) => ShiftDay(1);

        /// <summary>
        /// Rebuilds yyyyMMdd from the three boxes, shifts it by the given number of days, writes
        /// the result back and queries. For example, 2024-03-01 shifted by -1 becomes 2024-02-29,
        /// because AddDays handles month ends and leap years.
        /// </summary>
        private void ShiftDay(int days)
        {
            DateTime d;
            var s = txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');
            // If the boxes do not form a real date (for example 2024-02-30), the shift is taken
            // from today instead, so the result is yesterday or tomorrow.
            if (!DateTime.TryParseExact(s, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out d))
                d = DateTime.Today;
            d = d.AddDays(days);
            txtYY.Text = d.ToString("yyyy");
            txtMM.Text = d.ToString("MM");
            txtDD.Text = d.ToString("dd");
            ProSearch();
        }

        // ================================================================
        // 콤보 / 코드검색
        // ================================================================
        private void LoadCombos()
        {
            // Each combo starts with its "no filter" entry: "전체" for the center and an empty item
            // for the location. If the database read throws, the error is logged and only these
            // entries remain.
            cboCenterCd.Items.Clear(); cboCenterCd.Items.Add("전체");
            cboLot.Items.Clear();      cboLot.Items.Add("");
            try
            {
                // Each query result is turned into "code name" text. Trimming removes the trailing
                // space when the name is empty, and CodeOf later splits this text back at the
                // first space.
                using var cn = DbHelper.GetMainConnection();
                // 물류센터
                foreach (var r in cn.Query<(string code, string name)>(
                    @"SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }))
                    cboCenterCd.Items.Add($"{r.code} {r.name}".Trim());
                // 위치
                foreach (var r in cn.Query<(string code, string name)>(
                    @"SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='L' ORDER BY name_010"))
                    cboLot.Items.Add($"{r.code} {r.name}".Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT04.LoadCombos", ex); }

            // Selecting index 0 leaves the center on "전체" and the location on the empty entry, so
            // neither filters until the user picks a value.
            if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
            cboLot.SelectedIndex = 0;

            // 실사기준
            cboSilsa.Items.Clear();
            cboSilsa.Items.AddRange(new object[] { "", "실사", "미실사" });
            cboSilsa.SelectedIndex = 0;
            // 중단여부
            cboStop.Items.Clear();
            cboStop.Items.AddRange(new object[] { "", "거래", "중단" });
            // The stop filter starts on "거래" rather than empty, so a fresh form queries with that
            // value.
            cboStop.SelectedIndex = 1;
        }

        /// <summary>
        /// Reads the combo's display text and returns the part before the first space. For example,
        /// "M01 본사" becomes "M01", and text without a space is returned whole. "전체" or empty text
        /// returns "", which means no filter.
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            var t = (cbo.Text ?? "").Trim();
            if (t == "전체" || t.Length == 0) return "";
            var sp = t.IndexOf(' ');
            return sp > 0 ? t.Substring(0, sp) : t;
        }

        // ------- 매입처 -------
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and F1 both open the supplier search. F1 is also marked handled so the key
            // goes no further.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
            if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
        }
        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Changing the name also clears the hidden supplier code, so a stale code cannot keep
            // filtering after the user changes the name.
            txtCustCd.Text = "";
        }
        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        /// <summary>
        /// With an empty name the query runs unfiltered right away. Otherwise the supplier dialog
        /// is opened, and a null result, when nothing was chosen, leaves both boxes as they were.
        /// </summary>
        private void DoCustSearch()
        {
            var key = (txtCustNm.Text ?? "").Trim();
            if (key.Length == 0)
            {
                // 빈값이면 바로 조회
                ProSearch();
                return;
            }
            try
            {
                var r = CustSearchHelper.Search(key, "매입처", "", this);
                if (r == null) return;
                // The name must be set before the code. Setting the name raises
                // txtCustNm_TextChanged, which clears txtCustCd, so the reverse order would wipe
                // the code just chosen.
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
                txtJpNm.Focus();
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT04.DoCustSearch", ex); }
        }

        // ------- 품명 -------
        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJpSearch(); }
        }
        private void txtJpNm_TextChanged(object sender, EventArgs e)
        {
            txtJpCd.Text = "";
        }
        /// <summary>
        /// Same flow as DoCustSearch but for products: an empty name queries at once, and a chosen
        /// product fills name and code and then queries automatically.
        /// </summary>
        private void DoJpSearch()
        {
            var key = (txtJpNm.Text ?? "").Trim();
            if (key.Length == 0)
            {
                // 빈값이면 바로 조회
                ProSearch();
                return;
            }
            try
            {
                var r = JepumSearchHelper.SearchAll(key, this);
                // When no product is chosen, the code is cleared and the name is reselected so the
                // user can retype it.
                if (r == null) { txtJpCd.Text = ""; txtJpNm.Focus(); txtJpNm.SelectAll(); return; }
                // As with the supplier, the name is written first because its TextChanged handler
                // clears txtJpCd. The code is assigned only after that.
                txtJpNm.Text = r.JpNm;
                txtJpCd.Text = r.JpCd;
                ProSearch();   // 품명 지정 시 자동 조회
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT04.DoJpSearch", ex); }
        }

        /// <summary>
        /// Enter moves focus along year, month, day and then the center combo. Only one branch
        /// matches, because the check is on the sender, not on the newly focused box.
        /// </summary>
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            if (sender == txtDD) cboCenterCd.Focus();
        }

        // 입력칸 포커스 시 전체선택
        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is queued with BeginInvoke so it runs after the focus change has finished.
            // Called directly, the selection could be reset by the mouse click that gave the box
            // focus.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void cboCenterCd_KeyDown(object sender, KeyEventArgs e)
        {
            // In the center combo, Enter moves on to the supplier name instead of querying.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtCustNm.Focus(); }
        }
        private void cbo_KeyDown(object sender, KeyEventArgs e)
        {
            // Shared by the location, inventory-check and stop combos: Enter runs the query.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
        }
        private void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged can fire during setup. Before the form is shown this only flips the
            // flag, and afterwards each toggle re-queries.
            if (_formShown) ProSearch();
        }

        // ================================================================
        // 조회
        // ================================================================
        private void ProSearch()
        {
            // Month and day are padded to two digits and the concatenation to 8 characters. For
            // example "2024"+"3"+"5" gives "20240305", and ymd becomes "20240300", the period-start
            // key with day 00.
            var yymmdd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // For an 8-character date the period start replaces the day with "00", for example
            // 20240305 becomes 20240300. A longer string, such as from a five-digit year, is
            // passed on unchanged.
            var ymd = yymmdd.Length == 8 ? yymmdd.Substring(0, 6) + "00" : yymmdd;

            // 품명이 비어 있으면 품번도 비운다.
            if (txtJpNm.Text.Trim().Length == 0) txtJpCd.Text = "";
            // 매입처 입력칸이 비어 있으면 코드도 비워 전체 조회
            if (txtCustNm.Text.Trim().Length == 0) txtCustCd.Text = "";

            // Center and location send only the code part of their "code name" text, and "" when
            // nothing is selected.
            var center = CodeOf(cboCenterCd);
            var lot = CodeOf(cboLot);
            var jp = txtJpCd.Text.Trim();
            var cs = txtCustCd.Text.Trim();
            // The inventory-check and stop filters are sent as their displayed Korean text, with
            // "" meaning no filter.
            var silsa = (cboSilsa.Text ?? "").Trim();
            var stop = (cboStop.Text ?? "").Trim();

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                int rows = 0;
                decimal tot = 0;

                // The checked box maps to StockSearchMode.All, and the unchecked box to
                // StockSearchMode.InsufficientOnly.
                var q = new StockQuery
                {
                    AsOfYmd = yymmdd,
                    PeriodStartYmd = ymd,
                    Center = center, StartJpCd = jp, Lot = lot, CustCd = cs,
                    Silsa = silsa, Stop = stop,
                    Mode = chkAll.Checked ? StockSearchMode.All : StockSearchMode.InsufficientOnly,
                    Saup = AppGlobals.SaupCd, EmpCd = AppGlobals.EmpCd
                };
                // When the API client reports a login, the query goes through its async call,
                // which is waited on synchronously on the UI thread. Otherwise a StockService over
                // a StockRepository using the WinForms connection provider answers the same query.
                var result = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetProperStockAsync(q).GetAwaiter().GetResult()
                    : new SylaFen.Core.Services.StockService(
                        new SylaFen.Core.Data.StockRepository(SylaFen.WinFormsDbConnectionProvider.Instance))
                        .GetProper(q);

                foreach (var r in result.Rows)
                {
                    // Null numeric fields count as 0. The adjusted pack count feeds both the
                    // displayed count column and the box/each split.
                    decimal cnt = r.cnt ?? 0;
                    if (cnt <= 0) cnt = 1;   // 입수 0 이하 → 1
                    decimal buamt = r.buamt ?? 0;

                    // Values follow the grid's column order. The three quantities (eahun, ancnt,
                    // bu) land in columns 5, 6 and 7 and show blank when zero, while the amount
                    // keeps "0".
                    int ri = dgv.Rows.Add(
                        (r.jpcd ?? "").Trim(),
                        (r.jpnm ?? "").Trim(),
                        (r.unit ?? "").Trim(),
                        (r.danwi ?? "").Trim(),
                        FmtN(cnt),
                        QtyTxt(r.eahun ?? 0), QtyTxt(r.ancnt ?? 0), QtyTxt(r.bu ?? 0),
                        buamt.ToString("#,##0.##"));

                    // The quantities are passed in the same order as the column indices given to
                    // SetupBoxEaColumns. Nothing is written when box/each display is off.
                    FillBoxEa(dgv.Rows[ri], cnt, r.eahun ?? 0, r.ancnt ?? 0, r.bu ?? 0);
                    tot += buamt;
                    rows++;
                }

                // If the query threw, the previous total and status text stay in place, while the
                // grid has already been cleared.
                txtHapAmt.Text = tot.ToString("#,##0.##");
                lblStatus.Text = $"  조회 완료 — {rows:#,##0}건   /   조회일 {yymmdd}   /   {(chkAll.Checked ? "전체" : "부족재고만")}";
                // An empty result still updates the total to "0" and the status line before the
                // message box appears.
                if (rows == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Any failure in the query or while filling rows is logged and shown with the
                // exception message. The finally block still restores layout and the cursor.
                ErrorLogger.Log("frmSTOCKTT04.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // ================================================================
        // 공용 포맷터
        // ================================================================
        // ---- 박스/낱개 수량 표시 ----
        private static bool StockBoxDisp { get => AppSetting.StockBoxDisp(); }

        // 메인 셀용 수량 표시 (0이면 빈칸)
        private static string QtyTxt(decimal tot) => NumBlank(tot);

        /// <summary>
        /// Zero becomes an empty string, and other values get thousands separators with up to two
        /// decimals, for example 1234.5 → "1,234.5".
        /// </summary>
        private static string NumBlank(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        // 합계 수량(tot) + 입수(cnt) → 박스/낱개 (0 방향 절사)
        private static void SplitBoxEa(decimal tot, decimal cnt, out decimal box, out decimal ea)
        {
            // A pack count of 0 or less is treated as 1. With a count of 1 the whole quantity is
            // shown as eaches and the box count is 0.
            if (cnt <= 0) cnt = 1;
            if (cnt == 1) { box = 0; ea = tot; return; }
            var a = Math.Abs(tot);
            // The split works on the absolute value and then restores the sign on both parts. For
            // example, tot -25 with cnt 12 gives a = 25, box 2 and ea 1, which becomes box -2 and
            // ea -1.
            box = Math.Truncate(a / cnt);
            ea = a - box * cnt;
            if (tot < 0) { box = -box; ea = -ea; }
        }

        // "박스/낱개 수량 표시" ON 시 각 수량열(_qtyCols)을 "박스"+"낱개" 두 열로 확장.
        // 원본 수량열은 그리드에 남기고 표시에서 제외 — FillBoxEa 가 인덱스 그대로 동작.
        private void SetupBoxEaColumns(params int[] qtyCols)
        {
            // The setting is read only here, at construction, so changing it affects only forms
            // opened afterwards. When it is off, _boxCol stays null and FillBoxEa and
            // ApplyGridGroupHeader do nothing.
            _qtyCols = qtyCols;
            _boxCol = null; _eaCol = null;
            if (!StockBoxDisp) return;
            _boxCol = new int[qtyCols.Length];
            _eaCol = new int[qtyCols.Length];
            for (int i = 0; i < qtyCols.Length; i++)
            {
                var o = dgv.Columns[qtyCols[i]];
                string h = (o.HeaderText ?? "").Trim();
                // Each new column is 14 pixels narrower than its source column but at least 58
                // pixels wide. For example, 95 gives 81.
                int bw = Math.Max(58, o.Width - 14);
                var boxC = NewCol(h + " 박스", bw, ContentAlignment.MiddleRight);
                var eaC = NewCol(h + " 낱개", bw, ContentAlignment.MiddleRight);
                boxC.SortMode = DataGridViewColumnSortMode.NotSortable;
                eaC.SortMode = DataGridViewColumnSortMode.NotSortable;
                // The new columns are appended after the nine base columns, so their indices start
                // at 9: box 9 and each 10 for column 5, then 11 and 12, then 13 and 14.
                _boxCol[i] = dgv.Columns.Add(boxC);
                _eaCol[i] = dgv.Columns.Add(eaC);
            }
            for (int i = 0; i < qtyCols.Length; i++)
            {
                var o = dgv.Columns[qtyCols[i]];
                // The source column is hidden through GridColumnChooser, and its box and each
                // columns take its display position and the one after it. The data indices stay
                // unchanged while the visible order follows the quantity group.
                int di = o.DisplayIndex;
                GridColumnChooser.SetSystemHidden(o, true);
                dgv.Columns[_boxCol[i]].DisplayIndex = di;
                dgv.Columns[_eaCol[i]].DisplayIndex = di + 1;
            }
            ApplyGridGroupHeader();
            // The group header is applied now and again once the form is shown. That second call
            // is queued with BeginInvoke so it runs after the Shown handlers have finished.
            Shown += (_, __) => BeginInvoke(new Action(ApplyGridGroupHeader));
        }

        /// <summary>박스/낱개 확장열을 묶는 2단 헤더 — 상단 "[현재고] [적정재고] [과부족]" 묶음 + 하단 "박스/낱개".</summary>
        private void ApplyGridGroupHeader()
        {
            // Nothing is done unless box/each columns were created.
            if (_boxCol == null || _qtyCols == null) return;
            try
            {
                var groups = new System.Collections.Generic.List<(string, int[])>();
                var subs = new System.Collections.Generic.Dictionary<int, string>();
                for (int i = 0; i < _qtyCols.Length; i++)
                {
                    // Each group is titled with the hidden source column's header and spans that
                    // group's box and each columns. The lower header row labels each of them "박스"
                    // or "낱개".
                    groups.Add(((dgv.Columns[_qtyCols[i]].HeaderText ?? "").Trim(),
                        new[] { _boxCol[i], _eaCol[i] }));
                    subs[_boxCol[i]] = "박스";
                    subs[_eaCol[i]] = "낱개";
                }
                // Errors from attaching the header are logged and swallowed, so the grid still
                // works without the two-level header.
                GridGroupHeader.Attach(dgv, groups, subs);
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT04.ApplyGridGroupHeader", ex); }
        }

        // 합계 수량 묶음의 박스/낱개 채우기 — tots 순서는 SetupBoxEaColumns 의 qtyCols 순서.
        private void FillBoxEa(DataGridViewRow row, decimal cnt, params decimal[] tots)
        {
            if (_boxCol == null) return;
            // The loop stops at the shorter of the quantities passed and the configured groups, so
            // extra values are ignored.
            for (int i = 0; i < tots.Length && i < _boxCol.Length; i++)
            {
                SplitBoxEa(tots[i], cnt, out decimal b, out decimal e);
                row.Cells[_boxCol[i]].Value = NumBlank(b);
                row.Cells[_eaCol[i]].Value = NumBlank(e);
            }
        }

        /// <summary>
        /// Formats with thousands separators and up to two decimals, without blanking zero. For
        /// example, 12 → "12" and 1234.567 → "1,234.57".
        /// </summary>
        private static string FmtN(decimal v) => v.ToString("#,##0.##");

        // ================================================================
        // 버튼
        // ================================================================
        private string BuildCond()
        {
            // Builds the one-line condition text used by print and Excel export. The date always
            // comes first, and each filter is appended only when its text is non-empty. The center
            // part is included even when it reads "전체".
            var c = $"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
            var ct = (cboCenterCd.Text ?? "").Trim();
            if (ct.Length > 0) c += "    물류센터 : " + ct;
            var cs = (txtCustNm.Text ?? "").Trim();
            if (cs.Length > 0) c += "    매입처 : " + cs;
            var lo = (cboLot.Text ?? "").Trim();
            if (lo.Length > 0) c += "    위치 : " + lo;
            var sa = (cboSilsa.Text ?? "").Trim();
            if (sa.Length > 0) c += "    실사기준 : " + sa;
            var st = (cboStop.Text ?? "").Trim();
            if (st.Length > 0) c += "    중단 : " + st;
            // Ends with the display mode taken from chkAll, which matches the Mode choice made in
            // ProSearch.
            c += "    " + (chkAll.Checked ? "전체표시" : "부족재고만");
            return c;
        }

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "적정재고현황", BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "적정재고현황", BuildCond());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ================================================================
        // 폼 크기/위치 저장·복원
        // ================================================================
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key, or creates it when missing. Any registry error is
                // swallowed so saving never interrupts a resize or close.
                using var k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (k == null) return;
                // Bounds are stored as DWORDs. Negative positions, such as on a monitor left of
                // the primary one, are stored as they are.
                k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // If the key does not exist, the designer size and default position are kept.
                using var k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (k == null) return;
                int x = Convert.ToInt32(k.GetValue("FORM_LEFT", 50));
                int y = Convert.ToInt32(k.GetValue("FORM_TOP", 50));
                // Missing values fall back to 50, 50, 1280 and 800. Width and height are raised to
                // MinimumSize when the stored values are smaller.
                int w = Math.Max(Convert.ToInt32(k.GetValue("FORM_WIDTH", 1280)), MinimumSize.Width);
                int h = Math.Max(Convert.ToInt32(k.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height);
                SetBounds(x, y, w, h);
            }
            catch { }
        }

        // ================================================================
        // UI 빌드 — ToolStrip / pnlSearch(2행, 라벨+입력) / dgv / stBar
        // ================================================================
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Backing fields for the properties below. The properties' setters move event handlers
        /// from the old control to the new one whenever a control is assigned.
        /// </summary>
        private System.Windows.Forms.ToolStrip _tsMain;
        private System.Windows.Forms.ToolStripButton _btnSearch;
        private System.Windows.Forms.ToolStripButton _btnPrint;
        private System.Windows.Forms.ToolStripButton _btnExcel;
        private System.Windows.Forms.ToolStripButton _btnPrintSetup;
        private System.Windows.Forms.ToolStripButton _btnClose;

        private System.Windows.Forms.ToolStrip tsMain
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _tsMain; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _tsMain = value; }
        }
        /// <summary>
        /// Each accessor is Synchronized, so it runs under a lock on the form instance. The setter
        /// removes btnSearch_Click from the old button before attaching it to the new one, so
        /// reassigning never leaves a handler on both.
        /// </summary>
        private System.Windows.Forms.ToolStripButton btnSearch
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnSearch; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton btnPrint
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnPrint; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton btnExcel
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnExcel; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton btnPrintSetup
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnPrintSetup; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton btnClose
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnClose; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }

        private System.Windows.Forms.Panel pnlSearch;

        private System.Windows.Forms.TextBox _txtYY;
        private System.Windows.Forms.TextBox _txtMM;
        private System.Windows.Forms.TextBox _txtDD;
        private System.Windows.Forms.Button _btnCal;

        /// <summary>
        /// Each date box gets Enter-key navigation through ymd_KeyDown and select-all on focus
        /// through txt_Enter.
        /// </summary>
        private System.Windows.Forms.TextBox txtYY
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtYY; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtYY != null) { _txtYY.KeyDown -= ymd_KeyDown; _txtYY.Enter -= txt_Enter; }
                _txtYY = value;
                if (_txtYY != null) { _txtYY.KeyDown += ymd_KeyDown; _txtYY.Enter += txt_Enter; }
            }
        }
        private System.Windows.Forms.TextBox txtMM
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtMM; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMM != null) { _txtMM.KeyDown -= ymd_KeyDown; _txtMM.Enter -= txt_Enter; }
                _txtMM = value;
                if (_txtMM != null) { _txtMM.KeyDown += ymd_KeyDown; _txtMM.Enter += txt_Enter; }
            }
        }
        private System.Windows.Forms.TextBox txtDD
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtDD; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtDD != null) { _txtDD.KeyDown -= ymd_KeyDown; _txtDD.Enter -= txt_Enter; }
                _txtDD = value;
                if (_txtDD != null) { _txtDD.KeyDown += ymd_KeyDown; _txtDD.Enter += txt_Enter; }
            }
        }
        private System.Windows.Forms.Button btnCal
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnCal; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnCal != null) _btnCal.Click -= btnCal_Click;
                _btnCal = value;
                if (_btnCal != null) _btnCal.Click += btnCal_Click;
            }
        }

        private System.Windows.Forms.ComboBox _cboCenterCd;
        private System.Windows.Forms.TextBox _txtCustNm;
        private System.Windows.Forms.TextBox _txtCustCd;
        private System.Windows.Forms.Button _btnPickCust;
        private System.Windows.Forms.ComboBox _cboLot;
        private System.Windows.Forms.TextBox _txtJpNm;
        private System.Windows.Forms.TextBox _txtJpCd;
        private System.Windows.Forms.ComboBox _cboSilsa;
        private System.Windows.Forms.ComboBox _cboStop;
        private System.Windows.Forms.CheckBox _chkAll;
        private System.Windows.Forms.Button _btnPrevDay;
        private System.Windows.Forms.Button _btnNextDay;
        private System.Windows.Forms.TextBox txtHapAmt;

        /// <summary>
        /// In the center combo, Enter moves focus to the supplier name rather than running a query.
        /// </summary>
        private System.Windows.Forms.ComboBox cboCenterCd
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _cboCenterCd; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboCenterCd != null) _cboCenterCd.KeyDown -= cboCenterCd_KeyDown;
                _cboCenterCd = value;
                if (_cboCenterCd != null) _cboCenterCd.KeyDown += cboCenterCd_KeyDown;
            }
        }
        /// <summary>
        /// Wires three handlers: search on Enter or F1, clearing the supplier code on every text
        /// change, and select-all on focus.
        /// </summary>
        private System.Windows.Forms.TextBox txtCustNm
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtCustNm; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustNm != null) { _txtCustNm.KeyDown -= txtCustNm_KeyDown; _txtCustNm.TextChanged -= txtCustNm_TextChanged; _txtCustNm.Enter -= txt_Enter; }
                _txtCustNm = value;
                if (_txtCustNm != null) { _txtCustNm.KeyDown += txtCustNm_KeyDown; _txtCustNm.TextChanged += txtCustNm_TextChanged; _txtCustNm.Enter += txt_Enter; }
            }
        }
        /// <summary>
        /// No handlers are attached. The code is only written by DoCustSearch and cleared by
        /// txtCustNm_TextChanged and ProSearch.
        /// </summary>
        private System.Windows.Forms.TextBox txtCustCd
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtCustCd; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _txtCustCd = value; }
        }
        private System.Windows.Forms.Button btnPickCust
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnPickCust; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
                _btnPickCust = value;
                if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
            }
        }
        /// <summary>
        /// Location, inventory-check and stop combos share cbo_KeyDown, so Enter in any of them
        /// runs the query.
        /// </summary>
        private System.Windows.Forms.ComboBox cboLot
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _cboLot; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboLot != null) _cboLot.KeyDown -= cbo_KeyDown;
                _cboLot = value;
                if (_cboLot != null) _cboLot.KeyDown += cbo_KeyDown;
            }
        }
        private System.Windows.Forms.TextBox txtJpNm
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtJpNm; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtJpNm != null) { _txtJpNm.KeyDown -= txtJpNm_KeyDown; _txtJpNm.TextChanged -= txtJpNm_TextChanged; _txtJpNm.Enter -= txt_Enter; }
                _txtJpNm = value;
                if (_txtJpNm != null) { _txtJpNm.KeyDown += txtJpNm_KeyDown; _txtJpNm.TextChanged += txtJpNm_TextChanged; _txtJpNm.Enter += txt_Enter; }
            }
        }
        private System.Windows.Forms.TextBox txtJpCd
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _txtJpCd; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _txtJpCd = value; }
        }
        private System.Windows.Forms.ComboBox cboSilsa
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _cboSilsa; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboSilsa != null) _cboSilsa.KeyDown -= cbo_KeyDown;
                _cboSilsa = value;
                if (_cboSilsa != null) _cboSilsa.KeyDown += cbo_KeyDown;
            }
        }
        private System.Windows.Forms.ComboBox cboStop
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _cboStop; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboStop != null) _cboStop.KeyDown -= cbo_KeyDown;
                _cboStop = value;
                if (_cboStop != null) _cboStop.KeyDown += cbo_KeyDown;
            }
        }
        /// <summary>
        /// The setter attaches chkAll_CheckedChanged, which re-queries once the form has been
        /// shown.
        /// </summary>
        private System.Windows.Forms.CheckBox chkAll
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _chkAll; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_chkAll != null) _chkAll.CheckedChanged -= chkAll_CheckedChanged;
                _chkAll = value;
                if (_chkAll != null) _chkAll.CheckedChanged += chkAll_CheckedChanged;
            }
        }
        private System.Windows.Forms.Button btnPrevDay
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnPrevDay; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrevDay != null) _btnPrevDay.Click -= btnPrevDay_Click;
                _btnPrevDay = value;
                if (_btnPrevDay != null) _btnPrevDay.Click += btnPrevDay_Click;
            }
        }
        private System.Windows.Forms.Button btnNextDay
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _btnNextDay; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnNextDay != null) _btnNextDay.Click -= btnNextDay_Click;
                _btnNextDay = value;
                if (_btnNextDay != null) _btnNextDay.Click += btnNextDay_Click;
            }
        }

        private System.Windows.Forms.DataGridView _dgv;
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        /// <summary>
        /// The grid has no event handlers. It is filled only by ProSearch and FillBoxEa.
        /// </summary>
        private System.Windows.Forms.DataGridView dgv
        {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return _dgv; }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _dgv = value; }
        }

        /// <summary>
        /// These static fonts are shared by every instance of the form.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9F, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10F, FontStyle.Bold);

        /// <summary>
        /// A renderer that uses DarkColors so the tool strip draws one flat dark colour instead of
        /// a gradient.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
        /// <summary>
        /// All three gradient stops and the border use the same colour as tsMain.BackColor, so the
        /// strip looks like a single solid bar.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override System.Drawing.Color ToolStripGradientBegin => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripGradientMiddle => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripGradientEnd => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripBorder => System.Drawing.Color.FromArgb(51, 68, 100);
        }

        /// <summary>
        /// Creates a bordered label whose width fits its text.
        /// </summary>
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var l = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = System.Drawing.Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = System.Drawing.Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
            };
            // The width is the measured text width plus 14 pixels of padding, and the height is
            // fixed at 20.
            l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(l);
        }

        // 입력칸 위 고정폭 라벨
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            // A fixed-width header label, 22 pixels high. Placed at y 1 or 49, it ends exactly at
            // 23 or 71, where the inputs of that row begin.
            var l = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = System.Drawing.Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = System.Drawing.Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
            };
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
        }

        /// <summary>
        /// Gives every text box a height of 24, the bold input font, a single border and a white
        /// background. y defaults to 23, the first-row input line.
        /// </summary>
        private static void StyleTb(TextBox tb, int x, int w, int y = 23)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = System.Drawing.Color.White;
        }
        /// <summary>
        /// Right-aligns numeric boxes. Callers that need centred text set TextAlign again
        /// afterwards.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int w, int y = 23)
        {
            StyleTb(tb, x, w, y); tb.TextAlign = HorizontalAlignment.Right;
        }
        /// <summary>
        /// DropDownList allows only listed items, so CodeOf always receives one of the entries
        /// added in LoadCombos.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int w, int y = 23)
        {
            cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont; cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        /// <summary>
        /// A 30x24 flat picker button kept out of the tab order, so Tab skips it.
        /// </summary>
        private static void StylePick(Button b, int x, int y = 23)
        {
            b.SetBounds(x, y, 30, 24);
            b.FlatStyle = FlatStyle.Flat; b.BackColor = System.Drawing.Color.FromArgb(60, 80, 120);
            b.ForeColor = System.Drawing.Color.White; b.TabStop = false;
        }

        /// <summary>
        /// Makes the grid read-only with single full-row selection and no user-added or
        /// user-deleted rows. Cell text comes only from code.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = System.Drawing.Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // Header visual styles are turned off; without this, the header's custom back colour
            // would not be drawn.
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            hs.ForeColor = System.Drawing.Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// Maps ContentAlignment to the grid's alignment. Any value other than MiddleCenter or
        /// MiddleRight becomes MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var a = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) a = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight) a = DataGridViewContentAlignment.MiddleRight;
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text, Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = System.Drawing.Color.Black }
            };
        }

        /// <summary>
        /// Buttons get a fixed size of 110x32 with the icon on the left and the caption on the
        /// right. AutoSize is turned off so the size holds.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, System.Drawing.Color bg)
        {
            b.Text = txt;
            b.AutoSize = false;
            b.Size = new Size(110, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = System.Drawing.Color.White;
            b.Font = new Font("굴림", 10F, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0);
        }

        /// <summary>
        /// Draws the given letter in white, centred on a transparent 20x20 bitmap. The Graphics,
        /// font and format are disposed here, while the returned bitmap belongs to the caller.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10F, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        /// <summary>
        /// The components container is disposed only when disposing is true and it is not null.
        /// base.Dispose runs in all cases through finally.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try { if (disposing && (components != null)) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        /// <summary>
        /// Has an empty body. All controls are built by InitializeComponent_Impl, which the
        /// constructor calls right after this.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent() { /* 빌드.cs */ }
    }
}
