/*
 * Shows a per-customer profit summary for a date range, read from CAR320_VIEW_SALESUM, with prior
 * balance, sales, returns, net sales, collections, discount, current balance, cost, profit and
 * margin, plus a pinned one-row totals grid above the list. The constructor builds the controls
 * and wires events. Load applies permissions, restores the saved window bounds, fills the
 * condition combo and sets both dates. F6, the search button or Enter in the combo runs ProSearch,
 * which rebuilds both grids. Print and Excel hand dgv and the BuildCond text to GridReportHelper,
 * and a double-click opens the detail form for one customer. The permission flags gate both the
 * buttons and the function keys, and _formShown gates saving window bounds on resize.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using System.Data;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>이익집계표(차량)</summary>
    public class frmCARPRO001 : Form
    {
        /// <summary>
        /// Program id passed to CarFormHelper.GetUseKey in ApplyPerm to look up this form's
        /// permission key.
        /// </summary>
        private const string PROG_ID  = "frmCARPRO001";
        /// <summary>
        /// Set as the form's Tag and passed to the MDI parent's RemoveMenuTab on close, so both
        /// uses must match.
        /// </summary>
        private const string TAG_ID   = "FRMCARPRO001";
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that SaveSettings writes and RestoreSettings reads for
        /// the window bounds.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARPRO001";
        /// <summary>
        /// Title handed to GridReportHelper for both printing and Excel export.
        /// </summary>
        private const string RPT_TITLE = "이익집계표";

        // ── 툴바 ───────────────────────────────────────────────
        private ToolStrip        tsMain;
        private ToolStripButton  btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose;

        // ── 검색 패널 ───────────────────────────────────────────
        private Panel            pnlSearch;
        /// <summary>
        /// These six boxes are not created here: InitializeComponent_Impl takes them from dtpSt and
        /// dtpEd. ProSearch, BuildCond and the detail form read their raw text.
        /// </summary>
        private TextBox          txtStYY, txtStMM, txtStDD;
        private TextBox          txtEdYY, txtEdMM, txtEdDD;
        /// <summary>
        /// Field initializers run before the constructor body, so both boxes already exist when
        /// InitializeComponent_Impl copies out their YY, MM, DD and Pick members.
        /// </summary>
        private readonly CarYmdBox dtpSt = new CarYmdBox("St", true);
        private readonly CarYmdBox dtpEd = new CarYmdBox("Ed", true);
        private ComboBox         cboSearch;

        // ── 그리드 ─────────────────────────────────────────────
        private DataGridView     dgv;
        /// <summary>
        /// Holds one row after every search, all zeros when nothing matched. It has a single label
        /// column where dgv has code and name, so its cell indexes are shifted by one.
        /// </summary>
        private DataGridView     dgvHap;      // 고정행 (합계)
        private StatusStrip      stBar;
        private ToolStripStatusLabel lblStatus;

        // ── 권한 플래그 ─────────────────────────────────────────
        private bool _canSearch = true;
        /// <summary>
        /// All three flags start true, so everything stays enabled when ApplyPerm finds no key.
        /// They gate the visibility of the toolbar buttons and the function keys in ProcessCmdKey.
        /// </summary>
        private bool _canPrint  = true;
        private bool _canExcel  = true;

        /// <summary>
        /// Set in Form_Shown. Until then Form_Resize ignores size changes, so the resizes caused by
        /// layout and by RestoreSettings during loading are not written back to the registry.
        /// </summary>
        private bool _formShown;

        // ════════════════════════════════════════════════════════
        //  생성자
        // ════════════════════════════════════════════════════════
        public frmCARPRO001()
        {
            // Controls must exist before the handlers run, because Form_Load touches the toolbar
            // buttons, combo and date boxes.
            InitializeComponent_Impl();
            Load       += Form_Load;
            Shown      += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize     += Form_Resize;
        }

        // ════════════════════════════════════════════════════════
        //  Form 이벤트
        // ════════════════════════════════════════════════════════
        private void Form_Load(object sender, EventArgs e)
        {
            // ApplyPerm hides buttons by permission. RestoreSettings clamps to the MinimumSize set
            // during component setup. LoadCombos selects index 0, so a first search starts without
            // the activity filter.
            ApplyPerm();
            RestoreSettings();
            LoadCombos();
            InitDateInputs();
        }
        private void Form_Shown(object sender, EventArgs e)
        {
            // From here on resizes are saved. Focus goes to the start year box, the head of the
            // Enter-key chain in ymd_KeyDown.
            _formShown = true;
            txtStYY.Focus();
        }
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized, because Left, Top, Width and Height then
            // describe the minimized window rather than the size to restore.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(TAG_ID);
        }
        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            // Every Resize event after showing writes all four values to the registry.
            SaveSettings();
        }

        // ── 단축키 ──────────────────────────────────────────────
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Each handled key returns true even when its permission flag is false, so a blocked
            // F6, F9, F10 or F12 is swallowed and does not reach the controls. All other keys go
            // to the base handling. F12 uses the print flag, like the setup button.
            switch (keyData)
            {
                case Keys.F6:  if (_canSearch) ProSearch();   return true;
                // Printing and export take whatever dgv currently holds, including the grand total
                // row, with a condition line built from the raw date boxes.
                case Keys.F9:  if (_canPrint)  GridReportHelper.PrintGrid(this, dgv, RPT_TITLE, BuildCond());   return true;
                case Keys.F10: if (_canExcel)  GridReportHelper.ExcelExport(this, dgv, RPT_TITLE, BuildCond()); return true;
                case Keys.F12: if (_canPrint)  AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ════════════════════════════════════════════════════════
        //  권한 적용
        // ════════════════════════════════════════════════════════
        private void ApplyPerm()
        {
            // An empty or missing key leaves all three flags true and every button visible.
            // Otherwise search, print and Excel follow HasBit at positions 1, 5 and 6, and the
            // print setup button shares the print flag.
            string key = CarFormHelper.GetUseKey(PROG_ID);
            if (string.IsNullOrEmpty(key)) return;
            _canSearch = CarFormHelper.HasBit(key, 1);
            _canPrint  = CarFormHelper.HasBit(key, 5);
            _canExcel  = CarFormHelper.HasBit(key, 6);
            btnSearch.Visible     = _canSearch;
            btnPrint.Visible      = _canPrint;
            btnPrintSetup.Visible = _canPrint;
            btnExcel.Visible      = _canExcel;
        }

        // ════════════════════════════════════════════════════════
        //  초기화
        // ════════════════════════════════════════════════════════
        private void InitDateInputs()
        {
            // Both ends of the range start at today's date.
            dtpSt.Value = DateTime.Today;
            dtpEd.Value = DateTime.Today;
        }

        private void LoadCombos()
        {
            cboSearch.Items.Clear();
            // Index 0 shows every customer. Index 1 makes ProSearch add the HAVING filter that
            // keeps only customers with period activity.
            cboSearch.Items.AddRange(new object[] { "전체", "매출발생" });
            cboSearch.SelectedIndex = 0;
        }

        // ── 날짜 입력칸 키 이벤트 ───────────────────────────────
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter walks focus through start year, month and day, then end year, month and day,
            // and finally to the combo, where another Enter runs the search. SuppressKeyPress
            // keeps the Enter from also reaching the text box.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            TextBox[] chain = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
            for (int i = 0; i < chain.Length; i++)
            {
                if (sender != chain[i]) continue;
                // The next box's text is selected on arrival, so typing replaces it.
                if (i + 1 < chain.Length) { chain[i + 1].Focus(); chain[i + 1].SelectAll(); }
                else cboSearch.Focus();
                return;
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is posted with BeginInvoke so it runs after the focus change completes;
            // otherwise that change, for example from a mouse click, could reset the selection.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void cboSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the combo runs the search only when search is permitted.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; if (_canSearch) ProSearch(); }
        }

        // ════════════════════════════════════════════════════════
        //  조회 — CAR320_VIEW_SALESUM 거래처별 집계
        //   전미수 = 월초~시작일 전 (junmisu+hap+bphap-cash-slcard-slbank-bill-halin)
        //   수금   = cash+slcard+slbank (+bill)
        //   이익   = hap + bphap - wonhap
        //   현미수 = 전미수 + hap + bphap - cash - bill - halin
        //   이익율 = Trunc(이익/순매출*100*100)/100
        // ════════════════════════════════════════════════════════
        private void ProSearch()
        {
            // Dates are compared as yyyymmdd strings, so month and day are zero-padded to two
            // digits for the string order to match date order.
            string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // The end key follows the same rule. If the year box holds fewer than four digits, the
            // outer PadLeft(8, '0') adds leading zeros so the key still has eight characters. For
            // example, a two-digit year yy with month "3" and day "5" becomes "00yy0305".
            string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // This key is the start month with day "00", so month "3" gives a key ending in
            // "0300". As the lower bound of the prior-balance half of the query, it covers the
            // month's "00" carry-over row plus every day of the start month before stYmd.
            string giYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + "00").PadLeft(8, '0');
            string saup = AppGlobals.CarSaupCD;
            // Any selection past index 0 turns on the HAVING filter.
            bool chkZero = cboSearch.SelectedIndex > 0;   // 매출발생 자료만

            try
            {
                Cursor = Cursors.WaitCursor;
                // Both grids are cleared before the query runs, so a failed search leaves them
                // empty rather than showing the previous result.
                dgv.SuspendLayout(); dgv.Rows.Clear();
                dgvHap.SuspendLayout(); dgvHap.Rows.Clear();

                // Running totals for the grand total row and dgvHap, one per money column. ssSl
                // and ssBp keep sales and returns apart from their sum in ssSun.
                decimal ssJun = 0, ssSl = 0, ssBp = 0, ssSun = 0, ssWon = 0, ssProfit = 0, ssCash = 0, ssHal = 0, ssHun = 0;

                // The inner UNION ALL yields, per view row, either a prior-balance figure with
                // zero period amounts, or period amounts with a zero prior balance. The outer
                // query sums both halves per customer code and name.
                var sb = new System.Text.StringBuilder();
                sb.Append("SELECT custcd, sangho, ");
                sb.Append("       SUM(junmisu) AS junmisu, SUM(hap) AS hap, SUM(bphap) AS bphap, ");
                sb.Append("       SUM(cash) AS cash, SUM(bill) AS bill, SUM(halin) AS halin, SUM(wonhap) AS wonhap, ");
                sb.Append("       SUM(hap + bphap - wonhap) AS profit, ");
                sb.Append("       SUM(junmisu + hap + bphap - cash - bill - halin) AS hunmisu ");
                sb.Append("  FROM ( ");
                sb.Append("    SELECT custcd, sangho, ");
                // Prior balance per row is the stored junmisu plus sales and returns, less cash,
                // card, bank, bill and discount. It is taken for rows from giYmd up to but not
                // including stYmd.
                sb.Append("           (junmisu + hap + bphap - cash - slcard - slbank - bill - halin) AS junmisu, ");
                // The zero casts give both union halves matching column types.
                sb.Append("           CAST(0 AS DECIMAL(18,0)) AS hap, CAST(0 AS DECIMAL(18,0)) AS bphap, ");
                sb.Append("           CAST(0 AS DECIMAL(18,0)) AS cash, CAST(0 AS DECIMAL(18,0)) AS bill, ");
                sb.Append("           CAST(0 AS DECIMAL(18,0)) AS halin, CAST(0 AS DECIMAL(18,0)) AS wonhap ");
                sb.Append("      FROM CAR320_VIEW_SALESUM ");
                sb.Append("     WHERE saup = @S AND ymd >= @GI AND ymd < @ST ");
                sb.Append("    UNION ALL ");
                sb.Append("    SELECT custcd, sangho, ");
                sb.Append("           CAST(0 AS DECIMAL(18,0)) AS junmisu, ");
                // In the period half, card and bank collections are folded into cash, so the outer
                // hunmisu subtracts them through cash.
                sb.Append("           (hap) AS hap, (bphap) AS bphap, (cash + slcard + slbank) AS cash, (bill) AS bill, ");
                sb.Append("           (halin) AS halin, (wonhap) AS wonhap ");
                sb.Append("      FROM CAR320_VIEW_SALESUM ");
                // 기간 합산은 월 이월행(ymd 뒷자리 '00') 제외
                sb.Append("     WHERE saup = @S AND ymd BETWEEN @ST AND @ED AND SUBSTRING(ymd,7,2) <> '00' ");
                sb.Append("  ) aa ");
                // Grouping by both code and name means one code stored under two different names
                // yields two rows.
                sb.Append("  GROUP BY custcd, sangho ");
                // The filter looks only at period sales, returns, collections, bills and
                // discounts. A customer with only a prior balance or only a cost figure is
                // dropped.
                if (chkZero) sb.Append(" HAVING SUM(hap) <> 0 OR SUM(bphap) <> 0 OR SUM(cash) <> 0 OR SUM(bill) <> 0 OR SUM(halin) <> 0 ");
                sb.Append(" ORDER BY custcd ASC");

                List<ProfitRow> rows;
                // The connection is disposed after the query. AsList gives the materialized rows,
                // and the command timeout is 300 seconds.
                using (var con = DbHelper.GetMainConnection())
                    rows = con.Query<ProfitRow>(sb.ToString(),
                        new { S = saup, GI = giYmd, ST = stYmd, ED = edYmd }, commandTimeout: 300).AsList();

                int nTot = 0;
                foreach (var r in rows)
                {
                    // A null sum comes through as null on the nullable properties and counts as
                    // zero here.
                    decimal jun    = r.junmisu ?? 0;
                    decimal hap    = (r.hap    ?? 0);
                    decimal bphap  = (r.bphap  ?? 0);
                    decimal sun    = hap + bphap;                 // 순매출 = HAP+BPHAP
                    decimal won    = r.wonhap  ?? 0;
                    decimal profit = r.profit  ?? 0;              // 이익 = HAP+BPHAP-WONHAP
                    // The displayed collection column adds bill to cash, and cash already holds
                    // the cash, card and bank amounts from the query.
                    decimal cash   = (r.cash ?? 0) + (r.bill ?? 0);
                    decimal hal    = (r.halin ?? 0);
                    // The current balance is taken from the query, not recomputed from the values
                    // above.
                    decimal hun    = r.hunmisu ?? 0;              // 현미수 = Jun+Sun-Cash-Bill-Halin

                    // Values go in as formatted strings, so the grid holds text and print and
                    // Excel receive these strings. The order is code, name, prior balance, sales,
                    // returns, net sales, collections, discount, current balance, cost, profit,
                    // margin.
                    dgv.Rows.Add(
                        (r.custcd ?? "").Trim(),
                        (r.sangho ?? "").Trim(),
                        FmtN(jun),
                        FmtN(hap),
                        FmtN(bphap),
                        FmtN(sun),            // 순매출 = HAP+BPHAP
                        FmtN(cash),           // cash+bill
                        FmtN(hal),
                        FmtN(hun),            // 현미수 = Jun+Sun-Cash-Bill-Halin
                        FmtN(won),
                        FmtN(profit),         // 이익 = sun-wonhap
                        FmtRate(profit, sun)
                    );
                    // nTot counts customer rows only; the grand total row added below is not
                    // counted.
                    nTot++;

                    ssJun += jun; ssSl += hap; ssBp += bphap; ssSun += sun;
                    ssWon += won; ssProfit += profit; ssCash += cash; ssHal += hal; ssHun += hun;
                }

                // The grand total row is appended to dgv only when there is data. Its empty code
                // cell makes dgv_CellDoubleClick ignore it.
                if (nTot > 0) AddSumRow("[합계]", ssJun, ssSl, ssBp, ssSun, ssCash, ssHal, ssHun, ssWon, ssProfit, true);

                // ── 고정행 (합계) ──
                dgvHap.Rows.Add(
                    "합계",
                    FmtN(ssJun),                 // 전미수 합계
                    FmtN(ssSl),                  // 매출 합계
                    FmtN(ssBp),                  // 매출반품 합계
                    FmtN(ssSun),                 // 순매출 합계
                    FmtN(ssCash),                // 수금 = CASH+BILL 합계
                    FmtN(ssHal),                 // 할인 합계
                    FmtN(ssHun),                 // 현미수 합계
                    FmtN(ssWon),                 // 원가 합계
                    FmtN(ssProfit),              // 이익 합계
                    FmtRate(ssProfit, ssSl + ssBp));  // 이익율
                // dgvHap always gets its row, all zeros when nothing matched. Its margin uses ssSl
                // + ssBp, which equals ssSun. Row 0 is then styled like the grand total.
                var hs = dgvHap.Rows[0].DefaultCellStyle;
                hs.BackColor = Color.FromArgb(255, 245, 220); hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.ForeColor = Color.Black;

                // The status shows the customer count with thousands separators and the padded
                // keys actually queried.
                lblStatus.Text = $"  조회 완료 — 전체자료수:{nTot:#,##0}건   /   조회구간 {stYmd}~{edYmd}";
                if (nTot == 0) MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARPRO001.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
            finally { dgv.ResumeLayout(); dgvHap.ResumeLayout(); Cursor = Cursors.Default; }
        }

        // ── 소계/합계 행 ────────────────────────────────────────
        private void AddSumRow(string label, decimal jun, decimal sl, decimal bp, decimal sun,
                               decimal cash, decimal hal, decimal hun, decimal won, decimal prf, bool isGrand)
        {
            // Uses the same twelve columns as a customer row, with an empty code cell. The margin
            // comes from the net sales passed in, and the index returned by Rows.Add is used to
            // style that row.
            int r = dgv.Rows.Add("", label, FmtN(jun), FmtN(sl), FmtN(bp), FmtN(sun),
                                 FmtN(cash), FmtN(hal), FmtN(hun), FmtN(won), FmtN(prf),
                                 FmtRate(prf, sun));
            var rs = dgv.Rows[r].DefaultCellStyle;
            // When isGrand is true, the row gets the same background as the dgvHap totals row;
            // otherwise it gets a different one.
            rs.BackColor = isGrand ? Color.FromArgb(255, 245, 220) : Color.FromArgb(226, 234, 248);
            rs.Font = AppFontManager.GridRowFont(FontStyle.Bold); rs.ForeColor = Color.Black;
        }

        // 이익율 = Trunc(profit/sun*10000)/100, sun=0 이면 0
        private static string FmtN(decimal v) => v.ToString("#,##0.##");
        /// <summary>
        /// Margin is truncated, not rounded, to two decimals. For example, profit 1234 on net sales
        /// 5678 gives 21.7330…%, shown as 21.73. Zero net sales shows 0.00 instead of dividing by
        /// zero.
        /// </summary>
        private static string FmtRate(decimal profit, decimal sun)
        {
            if (sun == 0) return "0.00";
            decimal r = profit / sun * 100m;
            // "0.##" drops trailing zeros, so 21.70 shows as 21.7 and 25 as 25, while the
            // zero-sales case returns the literal "0.00".
            return (Math.Truncate(r * 100) / 100).ToString("0.##");
        }

        // 조회조건 텍스트: 조회구간 + 조회조건
        private string BuildCond()
        {
            // Uses the raw box text without padding, so the printed condition shows what was
            // typed; month "3" stays "3".
            string st = $"{txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text}";
            string ed = $"{txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
            // Empty combo text falls back to the first option's label.
            string sel = (cboSearch.Text ?? "").Trim();
            return "조회구간 : " + st + " ~ " + ed + "     조회조건 : " + (sel.Length > 0 ? sel : "전체");
        }

        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        /// <summary>
        /// Button clicks run their actions directly; permissions reach them only through ApplyPerm
        /// hiding the buttons.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)  { GridReportHelper.PrintGrid(this, dgv, RPT_TITLE, BuildCond()); }
        private void btnExcel_Click(object sender, EventArgs e)  { GridReportHelper.ExcelExport(this, dgv, RPT_TITLE, BuildCond()); }
        private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e)  { Close(); }

        // ════════════════════════════════════════════════════════
        //  더블클릭 — 상세 창 열기 (이익상세명세표 frmCARPRO003)
        // ════════════════════════════════════════════════════════
        private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A header click gives RowIndex -1.
            if (e.RowIndex < 0) return;
            string code  = dgv.Rows[e.RowIndex].Cells[0].Value as string;
            if (string.IsNullOrWhiteSpace(code)) return;                  // 합계행/빈행
            string wcd = code.Trim();
            // A null name cell is treated as empty.
            string sh  = (dgv.Rows[e.RowIndex].Cells[1].Value as string ?? "").Trim();

            // Passes the raw date box texts plus the trimmed code and name. A failure is only
            // logged, with no message to the user.
            try { frmCARPRO003.OpenFrom(this, txtStYY.Text, txtStMM.Text, txtStDD.Text,
                                        txtEdYY.Text, txtEdMM.Text, txtEdDD.Text, wcd, sh); }
            catch (Exception ex) { ErrorLogger.Log("frmCARPRO001.dgv_CellDoubleClick", ex); }
        }

        // ════════════════════════════════════════════════════════
        //  레지스트리
        // ════════════════════════════════════════════════════════
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it. Any registry error is swallowed, so
                // closing or resizing never fails on it.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }
        private void RestoreSettings()
        {
            try
            {
                // With no saved key, the size set during component setup and the default location
                // stay in effect.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // These defaults repeat the constructor size and apply when a single value is
                // missing.
                int w = Convert.ToInt32(key.GetValue("FORM_WIDTH", 1500));
                int h = Convert.ToInt32(key.GetValue("FORM_HEIGHT", 820));
                int l = Convert.ToInt32(key.GetValue("FORM_LEFT", 60));
                int t = Convert.ToInt32(key.GetValue("FORM_TOP", 60));
                // Width and height are raised to at least MinimumSize. The position is restored as
                // saved and is not checked against the screen.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        // ════════════════════════════════════════════════════════
        //  InitializeComponent
        // ════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // Builds every control, wires the events and sets the layout. It runs once from the
            // constructor, before Load.
            tsMain     = new ToolStrip();
            btnSearch  = new ToolStripButton();
            btnPrint   = new ToolStripButton();
            btnExcel   = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose   = new ToolStripButton();

            pnlSearch = new Panel();
            // The date text boxes belong to the CarYmdBox fields, so the same instances are shared
            // with their date pickers.
            txtStYY = dtpSt.YY; txtStMM = dtpSt.MM; txtStDD = dtpSt.DD;
            txtEdYY = dtpEd.YY; txtEdMM = dtpEd.MM; txtEdDD = dtpEd.DD;
            cboSearch = new ComboBox { Name = "cboSearch" };

            dgv    = new DataGridView { Name = "dgv" };
            dgvHap = new DataGridView { Name = "dgvHap" };

            stBar      = new StatusStrip();
            lblStatus  = new ToolStripStatusLabel();

            SuspendLayout();

            // ── Form ───────────────────────────────────────────
            Text = "이익집계표(차량)";
            Tag  = TAG_ID;
            BackColor     = Color.FromArgb(240, 242, 248);
            // With no automatic scaling, the pixel sizes below are used as given.
            AutoScaleMode = AutoScaleMode.None;
            ImeMode       = ImeMode.Hangul;
            MinimumSize   = new Size(1400, 720);
            // KeyPreview lets the form see key events before the focused control.
            KeyPreview    = true;
            // Matches the defaults in RestoreSettings.
            Size          = new Size(1500, 820);

            // ── 이벤트 ─────────────────────────────────────────
            btnSearch.Click += btnSearch_Click;
            btnPrint.Click  += btnPrint_Click;
            btnExcel.Click  += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click  += btnClose_Click;
            // All six date boxes share the Enter-chain handler and the select-on-entry handler.
            foreach (var tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
            {
                tb.KeyDown += ymd_KeyDown;
                tb.Enter   += txt_Enter;
            }
            cboSearch.KeyDown += cboSearch_KeyDown;
            dgv.CellDoubleClick += dgv_CellDoubleClick;

            // ── 툴바 ─────────────────────────────────────
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // DarkRenderer paints the toolbar background and border in the same color as
            // BackColor.
            tsMain.Renderer = new DarkRenderer();

            // Ic draws each button's letter onto a small generated bitmap.
            SetTsBtn(btnSearch,  "조회(F6)",  Ic("S"), Color.FromArgb(0,  100, 180));
            SetTsBtn(btnPrint,   "인쇄(F9)",  Ic("P"), Color.FromArgb(80,  90, 120));
            SetTsBtn(btnExcel,   "엑셀(F10)", Ic("X"), Color.FromArgb(0,  130,  80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose,   "종료(ESC)", Ic("X"), Color.FromArgb(180,  60,  60));

            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(),
                btnClose
            });

            // ── 검색 패널 ──
            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;
            // The report helper places the date range and the combo side by side in the panel; it
            // also receives the pickers' Pick controls.
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, dtpSt.Pick, dtpEd.Pick);
            cboSearch.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "조회조건", 328, 1, 23, cboSearch, 134);
            CarYmdBox.KeepLook(this, pnlSearch);

            // ── 고정행(합계) Grid ────────────────────────────────
            ConfigGrid(dgvHap, rowH: 30);
            // A height of 60 fits the 28-pixel header plus one 30-pixel row. Scroll bars and row
            // headers are off because the grid never holds more than one row.
            dgvHap.Dock = DockStyle.Top; dgvHap.Height = 60;
            dgvHap.Tag = "NOROWNO";
            dgvHap.RowHeadersVisible = false;
            dgvHap.ScrollBars = ScrollBars.None;
            GridGroupHeader.KeepRowsVisible(dgvHap, 1, null);
            // The label column stands in for dgv's code and name columns. The ten money columns
            // follow in dgv's order.
            dgvHap.Columns.Add(NewCol("", 318, ContentAlignment.MiddleCenter, isLabel: true));
            dgvHap.Columns.Add(NewCol("전미수", 120, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("매출",   110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("매출반품", 100, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("순매출", 110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("수금",   100, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("할인",    90, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("현미수", 120, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("원가",   110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("이익",   110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("이익율",  70, ContentAlignment.MiddleRight));
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            // With sorting off, the totals row keeps its layout under the matching headers.
            foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── 메인 그리드 ─────────────────────────────────
            ConfigGrid(dgv, rowH: 28);
            dgv.Dock = DockStyle.Fill;

            dgv.Columns.Add(NewCol("코드",   70,  ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호",   200, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전미수", 120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출",   110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출반품", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("순매출", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("수금",   100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("할인",    90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현미수", 120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("원가",   110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이익",   110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이익율",  70, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // With sorting off, rows keep the query's code order and the grand total stays last. A
            // sort on these text cells would also order amounts as strings.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── StatusBar ─────────────────────────────────
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out from the last-added control back. stBar takes the bottom, tsMain
            // the top, pnlSearch and dgvHap stack below the toolbar, and dgv, added first, fills
            // what is left.
            Controls.Add(dgv);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // Each start and end triple gets its own formatter.
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            ResumeLayout(false);
            PerformLayout();
        }

        // ════════════════════════════════════════════════════════
        //  헬퍼
        // ════════════════════════════════════════════════════════
        private void ConfigGrid(DataGridView g, int rowH)
        {
            // Shared grid setup: read-only, single full-row selection, no user add or delete, and
            // a fixed 28-pixel header, with the row height passed in.
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
        {
            // Only MiddleCenter and MiddleRight are mapped; every other ContentAlignment value
            // becomes MiddleLeft.
            var style = new DataGridViewCellStyle
            {
                Alignment = align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter
                           : align == ContentAlignment.MiddleRight  ? DataGridViewContentAlignment.MiddleRight
                                                                    : DataGridViewContentAlignment.MiddleLeft,
                ForeColor = Color.Black
            };
            // Label columns get a shaded background and their own bold font.
            if (isLabel)
            {
                style.BackColor = Color.FromArgb(230, 235, 248);
                style.Font = new Font("굴림", 10F, FontStyle.Bold);
            }
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = style };
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // With AutoSize off, every button keeps the same 110 by 32 size whatever its text.
            b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10F, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        private static Image Ic(string letter)
        {
            // The bitmap goes to the caller and is not disposed here. The Graphics, font and
            // string format are disposed when the method ends.
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp); g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10F, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        // ════════════════════════════════════════════════════════
        //  DB 행
        // ════════════════════════════════════════════════════════
        private class ProfitRow
        {
            /// <summary>
            /// Dapper fills these properties by matching the query's column aliases to property
            /// names, so an alias and its property must stay identical.
            /// </summary>
            public string  custcd   { get; set; }
            public string  sangho   { get; set; }
            public decimal? junmisu { get; set; }
            public decimal? hap     { get; set; }
            public decimal? bphap   { get; set; }
            public decimal? cash    { get; set; }
            public decimal? bill    { get; set; }
            public decimal? halin   { get; set; }
            public decimal? wonhap  { get; set; }
            /// <summary>
            /// profit and hunmisu are computed in SQL; the other amounts are plain sums.
            /// </summary>
            public decimal? profit  { get; set; }
            public decimal? hunmisu { get; set; }
        }

        /// <summary>
        /// The renderer is built on DarkColors so the gradient and border overrides take effect.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// All four overrides use the toolbar's BackColor, giving a flat bar with no gradient
            /// and no visible border.
            /// </summary>
            public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
        }
    }
}
