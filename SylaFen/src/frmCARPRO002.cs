/*
 * A vehicle sales-profit report form. It reads sales lines for a date range from CAR120, joined to
 * WJ020 for item details and to CAR030 for the business's sales customers, with an optional
 * customer code and VAT-type filter. Each line is shown with its profit and margin, followed by a
 * bold total row, and the totals are repeated in a one-row grid docked above. The constructor
 * builds the controls and then the grouped column headers, and Load applies permissions, restores
 * the saved window bounds, fills the VAT combo and sets both dates to today. Window bounds are
 * written to the current user's registry on resize and on close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen
{
    public class frmCARPRO002 : Form
    {
        /// <summary>
        /// Key passed to CarFormHelper.GetUseKey to read this form's permission string in
        /// ApplyPerm.
        /// </summary>
        private const string PROG_ID = "frmCARPRO002";
        /// <summary>
        /// Set as the form's Tag and passed to frmMain.RemoveMenuTab when the form closes, so both
        /// must use the same value.
        /// </summary>
        private const string TAG_ID = "FRMCARPRO002";
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER that holds the saved form bounds.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARPRO002";
        private const string RPT_TITLE = "매출처이익현황";

        /// <summary>
        /// Stays false until Shown fires, so Form_Resize ignores the resize events raised while the
        /// form is built and while RestoreSettings calls SetBounds in Load. Those events would
        /// otherwise save interim bounds.
        /// </summary>
        private bool _formShown;

        // 툴바
        private ToolStrip tsMain;
        private ToolStripButton btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose;

        // 조회조건
        private Panel pnlSearch;
        private TextBox txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD;
        private TextBox txtCustNm, txtCustCd;
        private ComboBox cboVatGb;
        /// <summary>
        /// All start true, so every function stays enabled when ApplyPerm finds no permission
        /// string.
        /// </summary>
        private bool _canSearch = true, _canPrint = true, _canExcel = true;
        /// <summary>
        /// Field initializers run before the constructor body, so these boxes and their year, month
        /// and day text boxes already exist when InitializeComponent_Impl takes references to them.
        /// </summary>
        private readonly CarYmdBox dtpSt = new CarYmdBox("St", true), dtpEd = new CarYmdBox("Ed", true);

        // 그리드
        private DataGridView dgv, dgvHap;

        // 상태바
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// 매출처이익현황(차량) — CAR120(거래, INNER JOIN) + 품목명 + 거래처명 + 세액 합산 + 지급이익 계산
        /// </summary>
        public frmCARPRO002()
        {
            InitializeComponent_Impl();
            // Must run after InitializeComponent_Impl, because it finds the columns by header text
            // and finds nothing on an empty grid.
            ApplyGridGroupHeader(dgv);
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            ApplyPerm();
            RestoreSettings();
            LoadCombos();
            // Runs after RestoreSettings and LoadCombos, so the dates always open on today's date
            // and are not restored from the registry.
            InitDateInputs();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtStYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds taken while minimized are not saved, so the last normal-size bounds are kept
            // for next time.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(TAG_ID);
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Each function key returns true even when its permission is off, so the key is
            // consumed and never reaches the focused control.
            switch (keyData)
            {
                case Keys.F6: if (_canSearch) ProSearch(); return true;
                case Keys.F9: if (_canPrint) GridReportHelper.PrintGrid(this, dgv, RPT_TITLE, BuildCond()); return true;
                case Keys.F10: if (_canExcel) GridReportHelper.ExcelExport(this, dgv, RPT_TITLE, BuildCond()); return true;
                case Keys.F12: if (_canPrint) AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ══════════════════════════ 권한 ═════════════════════════════
        private void ApplyPerm()
        {
            // An empty or null permission string leaves all three flags true and all buttons
            // visible.
            string key = CarFormHelper.GetUseKey(PROG_ID);
            if (string.IsNullOrEmpty(key)) return;
            // Bit 1 gates searching, bit 5 gates printing and printer setup, and bit 6 gates Excel
            // export, as the assignments below show.
            _canSearch = CarFormHelper.HasBit(key, 1);
            _canPrint = CarFormHelper.HasBit(key, 5);
            _canExcel = CarFormHelper.HasBit(key, 6);
            btnSearch.Visible = _canSearch;
            btnPrint.Visible = _canPrint;
            btnPrintSetup.Visible = _canPrint;
            btnExcel.Visible = _canExcel;
        }

        private void InitDateInputs()
        {
            dtpSt.Value = DateTime.Today;
            dtpEd.Value = DateTime.Today;
        }

        private void LoadCombos()
        {
            // 과세 콤보 (구 TbxL17Combo: "", "과세", "면세")
            cboVatGb.Items.Clear();
            // The empty first item means no VAT filter, because ProSearch adds the vatgb_120
            // condition only when the combo text is not empty.
            cboVatGb.Items.AddRange(new object[] { "", "과세", "면세" });
            cboVatGb.SelectedIndex = 0;
        }

        // ── 매출처 검색 (구 TbxL08Key) ─────────────────────────────────
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter: e.SuppressKeyPress = true; DoCustSearch(); break;
                // F1 also sets Handled so no other handler acts on the key, while Enter only
                // suppresses the key press.
                case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); break;
            }
        }

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Any change of the name also clears the code, which removes the customer filter from the
            // next search until a customer is picked.
            txtCustCd.Text = "";
        }

        private void DoCustSearch()
        {
            string s = (txtCustNm.Text ?? "").Trim();
            // With a blank name the code is cleared and the search runs for all customers in the
            // date range.
            if (s.Length == 0) { txtCustCd.Text = ""; if (_canSearch) ProSearch(); return; }
            try
            {
                var c = CarCustSearchHelper.SearchSales(s, true);
                // A null result, such as a cancelled lookup, returns focus to the name box with
                // its text selected and does not search.
                if (c == null) { StayHere(txtCustNm); return; }
                // Setting the name raises TextChanged, which clears the code, so the code must be
                // assigned after the name as done here.
                txtCustNm.Text = (c.Name ?? "").Trim();
                txtCustCd.Text = (c.Code ?? "").Trim();
                if (_canSearch) ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARPRO002.DoCustSearch", ex); }
        }

        private void StayHere(TextBox tb)
        {
            // Deferred with BeginInvoke so focus and selection are applied after the current event
            // finishes.
            BeginInvoke(new Action(() => { tb.Focus(); tb.SelectAll(); }));
        }

        /// <summary>매출일: Enter → 다음 칸</summary>
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            TextBox[] order = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm };
            // The loop stops before the last element, so Enter in any date box moves to the next
            // box, Enter in the end-day box moves to the customer name, and the name box itself is
            // never handled here.
            for (int i = 0; i < order.Length - 1; i++)
            {
                if (sender != order[i]) continue;
                order[i + 1].Focus();
                order[i + 1].SelectAll();
                return;
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            if (sender is TextBox tb && !tb.ReadOnly)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void cboVatGb_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; if (_canSearch) ProSearch(); }
        }

        // ══════════════════════════ 조회 ═════════════════════════════
        private void ProSearch()
        {
            // Covers a name cleared by hand, so a blank name never leaves a stale customer filter.
            if (txtCustNm.Text.Trim().Length == 0) txtCustCd.Text = "";

            // The three boxes are joined and left-padded to 8 characters, then compared as text
            // with BETWEEN. Month and day are padded to two digits, so "2024", "3", "5" becomes
            // "20240305". Padding only adds zeros when the joined text is shorter than 8.
            string ymdStart = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string ymdEnd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string custCd = txtCustCd.Text.Trim();
            string vatGb = (cboVatGb.Text ?? "").Trim();
            // One value feeds @S for both the CAR030 join and the CAR120 filter, so lines and
            // customers come from the same business.
            string saupCd = AppGlobals.CarSaupCD;

            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended while rows are added, and the finally block always resumes
                // it.
                dgv.SuspendLayout(); dgv.Rows.Clear();
                dgvHap.SuspendLayout(); dgvHap.Rows.Clear();

                // Running totals built from the same null-to-zero values that are shown in each
                // row.
                decimal tAmt = 0, tVat = 0, tHap = 0, tIb = 0, tProfit = 0;
                int cnt = 0;

                var sb = new System.Text.StringBuilder();
                // The INNER JOIN to WJ020 drops any line whose item code has no WJ020 row. Dates
                // are compared as text, so both bounds must be eight-digit strings like those
                // built above.
                sb.Append("SELECT t.jpcd_120 AS jpcd_120, j.jpnm_020 AS jpnm_020, j.unit_020 AS unit_020, j.danwi_020 AS danwi_020, ")
                  .Append("       t.boxqty_120 AS boxqty_120, t.eaqty_120 AS eaqty_120, t.totqty_120 AS totqty_120, ")
                  .Append("       t.slboxga_120 AS slboxga_120, t.sleaga_120 AS sleaga_120, ")
                  .Append("       t.amt_120 AS amt_120, t.vat_120 AS vat_120, t.hap_120 AS hap_120, t.ibhap_120 AS ibhap_120, ")
                  .Append("       t.gubun_120 AS gubun_120, t.vatgb_120 AS vatgb_120, t.memo_120 AS memo_120 ")
                  .Append("  FROM CAR120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ")
                  // CAR030 매출처만 (구 frmCARPRO002: INNER JOIN CAR030 — 매출처가 아니면 제외)
                  .Append("  INNER JOIN CAR030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ")
                  .Append(" WHERE t.saup_120 = @S AND t.ymd_120 BETWEEN @ST AND @ED ");
                // The anonymous parameter object always carries C and VAT, but the query uses them
                // only when these conditions are appended.
                if (custCd.Length > 0) sb.Append(" AND t.custcd_120 = @C ");
                // 과세(vatgb_120) 필터 — 구 frmCARPRO002 의 cboL17 조건 (간이과세 "GAN" 은 구 코드에도 없음)
                if (vatGb.Length > 0) sb.Append(" AND t.vatgb_120 = @VAT ");
                sb.Append(" ORDER BY t.junno_120, t.seq_120");

                List<LineRow> rows;
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Dapper maps each column alias to the LineRow property of the same name. The
                    // 300-second timeout allows long date ranges.
                    rows = cn.Query<LineRow>(sb.ToString(), new { S = saupCd, ST = ymdStart, ED = ymdEnd, C = custCd, VAT = vatGb }, commandTimeout: 300).AsList();
                }

                foreach (var r in rows)
                {
                    // A null amount shows as 0 and adds 0 to the totals.
                    decimal amt = r.amt_120 ?? 0, vatA = r.vat_120 ?? 0, hapA = r.hap_120 ?? 0, ibA = r.ibhap_120 ?? 0;
                    // Profit is total minus cost. For example, hap 11,000 and ibhap 8,000 give
                    // profit 3,000 and a margin of 27.27 on the total.
                    decimal profit = hapA - ibA;
                    string gubun = (r.gubun_120 ?? "").Trim(), vgb = (r.vatgb_120 ?? "").Trim();

                    // The 18 values follow the 18 column order of dgv. A gubun of "매출" and a VAT
                    // type of "과세" are shown blank, so only other values stand out.
                    dgv.Rows.Add(
                        (r.jpcd_120 ?? "").Trim(), (r.jpnm_020 ?? "").Trim(), (r.unit_020 ?? "").Trim(), (r.danwi_020 ?? "").Trim(),
                        FmtN(r.boxqty_120), FmtN(r.eaqty_120), FmtN(r.totqty_120),
                        FmtN(r.slboxga_120), FmtN(r.sleaga_120),
                        FmtN(amt), FmtN(vatA), FmtN(hapA), FmtN(ibA), FmtN(profit), FmtRate(profit, hapA),
                        gubun == "매출" ? "" : gubun, vgb == "과세" ? "" : vgb, (r.memo_120 ?? "").Trim());
                    cnt++;
                    tAmt += amt; tVat += vatA; tHap += hapA; tIb += ibA; tProfit += profit;
                }

                // The total row is added only when lines exist. It is an ordinary grid row, so
                // printing and Excel export include it.
                if (cnt > 0)
                {
                    // Every cell starts as an empty string. Indexes 9 to 14 are the supply, VAT,
                    // total, cost, profit and margin columns in the order InitializeComponent_Impl
                    // adds them, so adding or moving a column means changing these indexes.
                    object[] sum = new object[dgv.Columns.Count];
                    for (int i = 0; i < sum.Length; i++) sum[i] = "";
                    sum[1] = "[합계]";
                    sum[9] = FmtN(tAmt);
                    sum[10] = FmtN(tVat);
                    sum[11] = FmtN(tHap);
                    sum[12] = FmtN(tIb);
                    sum[13] = FmtN(tProfit);
                    // The total margin is computed from the summed profit and total, not by
                    // averaging the row margins.
                    sum[14] = FmtRate(tProfit, tHap);
                    int si = dgv.Rows.Add(sum);
                    var ss = dgv.Rows[si].DefaultCellStyle;
                    ss.BackColor = Color.FromArgb(255, 245, 220);
                    ss.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                    ss.ForeColor = Color.Black;
                }

                // 하단 합계 그리드
                dgvHap.Rows.Add(FmtN(tAmt), FmtN(tVat), FmtN(tHap), FmtN(tIb), FmtN(tProfit), FmtRate(tProfit, tHap));
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
                var hs = dgvHap.Rows[0].DefaultCellStyle;
                hs.BackColor = Color.FromArgb(255, 245, 220); hs.Font = new Font("굴림", 10F, FontStyle.Bold); hs.ForeColor = Color.Black;

                // Shows the padded date strings that were actually sent to the query.
                lblStatus.Text = $"  조회 완료 — 전체자료수:{cnt:#,##0}건   /   매출일 {ymdStart}~{ymdEnd}";
                if (cnt == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Errors are logged and shown, and any rows added before the failure stay in the
                // grids.
                ErrorLogger.Log("frmCARPRO002.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout(); dgvHap.ResumeLayout(); Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Up to two decimals with thousands separators, so 1234.5 shows as "1,234.5", 1000 as
        /// "1,000" and null as "0".
        /// </summary>
        private static string FmtN(decimal? v) { return (v ?? 0).ToString("#,##0.##"); }
        private static string FmtN(decimal v) { return v.ToString("#,##0.##"); }

        /// <summary>구 FnnFNNum2Format: Int((profit/base*100)*100)/100</summary>
        private static string FmtRate(decimal profit, decimal baseAmt)
        {
            // A zero base returns "0.00" and skips the division. Other results use "0.##", so a
            // margin of exactly 50 shows as "50".
            if (baseAmt == 0) return "0.00";
            // The margin is truncated toward zero at two decimals, not rounded. For example, profit 1
            // on a base of 3 gives 3333.33…, which truncates to 3333 and shows as 33.33; profit -1
            // on the same base shows -33.33.
            return (System.Math.Truncate(profit / baseAmt * 100m * 100m) / 100m).ToString("0.##");
        }

        /// <summary>
        /// Uses the raw box text without padding, so the printed condition can read "2024-3-5"
        /// while the query used "20240305".
        /// </summary>
        private string BuildCond()
        {
            // Builds the heading line for print and Excel output.
            string s = $"{txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text}", e = $"{txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
            string cond = "매출일 : " + s + " ~ " + e;
            string nm = (txtCustNm.Text ?? "").Trim();
            // The customer part is added only when a name is entered.
            if (nm.Length > 0) cond += "    매출처 : " + nm;
            return cond;
        }

        /// <summary>
        /// Row shape for the Dapper query. Property names must match the SQL aliases, or the values
        /// stay null and are treated as zero or empty.
        /// </summary>
        class LineRow
        {
            public string jpcd_120 { get; set; }
            public string jpnm_020 { get; set; }
            public string unit_020 { get; set; }
            public string danwi_020 { get; set; }
            /// <summary>
            /// Nullable so that NULL columns map without error. ProSearch and FmtN turn them into
            /// zero.
            /// </summary>
            public decimal? boxqty_120 { get; set; }
            public decimal? eaqty_120 { get; set; }
            public decimal? totqty_120 { get; set; }
            public decimal? slboxga_120 { get; set; }
            public decimal? sleaga_120 { get; set; }
            public decimal? amt_120 { get; set; }
            public decimal? vat_120 { get; set; }
            public decimal? hap_120 { get; set; }
            public decimal? ibhap_120 { get; set; }
            public string gubun_120 { get; set; }
            public string vatgb_120 { get; set; }
            public string memo_120 { get; set; }
        }

        // ══════════════════════════ 툴바 핸들러 ═════════════════════════
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        /// <summary>
        /// Print and export take dgv, including its total row, with the title and the condition
        /// text from BuildCond.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintGrid(this, dgv, RPT_TITLE, BuildCond()); }
        private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExport(this, dgv, RPT_TITLE, BuildCond()); }
        private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e) { Close(); }

        // ══════════════════════════ 레이아웃/설정 ════════════════════════
        private void SaveSettings()
        {
            // Any registry failure is ignored, so saving bounds never interrupts the user.
            try
            {
                // CreateSubKey opens the key or creates it when missing. The using declaration
                // closes it when the method returns.
                using var k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (k == null) return;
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
                // OpenSubKey returns null before the first save, which leaves the 1500×820 size
                // set in InitializeComponent_Impl.
                using var k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (k == null) return;
                // Each missing value falls back to its own default, and width and height never go
                // below MinimumSize.
                SetBounds(
                    Convert.ToInt32(k.GetValue("FORM_LEFT", 60)),
                    Convert.ToInt32(k.GetValue("FORM_TOP", 60)),
                    Math.Max(Convert.ToInt32(k.GetValue("FORM_WIDTH", 1500)), MinimumSize.Width),
                    Math.Max(Convert.ToInt32(k.GetValue("FORM_HEIGHT", 820)), MinimumSize.Height));
            }
            catch { }
        }

        // ══════════════════════════ UI 구성 ═════════════════════════
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            // These are the text boxes owned by the two CarYmdBox instances, not new controls, so
            // both names refer to the same boxes.
            txtStYY = dtpSt.YY; txtStMM = dtpSt.MM; txtStDD = dtpSt.DD;
            txtEdYY = dtpEd.YY; txtEdMM = dtpEd.MM; txtEdDD = dtpEd.DD;
            cboVatGb = new ComboBox { Name = "cboVatGb" };
            txtCustNm = new TextBox { Name = "txtCustNm" }; txtCustCd = new TextBox { Name = "txtCustCd" };
            dgv = new DataGridView { Name = "dgv" };
            dgvHap = new DataGridView { Name = "dgvHap" };
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            Text = "매출처이익현황(차량)";
            Tag = TAG_ID;
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            ImeMode = ImeMode.Hangul;
            MinimumSize = new Size(1400, 720);
            // KeyPreview lets the form see keys before its controls do.
            KeyPreview = true;
            Size = new Size(1500, 820);

            btnSearch.Click += btnSearch_Click; btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click; btnPrintSetup.Click += btnPrintSetup_Click; btnClose.Click += btnClose_Click;

            // Only the six date boxes get the Enter-to-next-box handler. The customer box has its
            // own search handler.
            foreach (TextBox t in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
            { t.KeyDown += ymd_KeyDown; t.Enter += txt_Enter; }
            txtCustNm.KeyDown += txtCustNm_KeyDown; txtCustNm.TextChanged += txtCustNm_TextChanged; txtCustNm.Enter += txt_Enter;
            cboVatGb.KeyDown += cboVatGb_KeyDown;

            // 툴바 색상 = #334464 (51, 68, 100), 텍스트 굴림 10 Bold
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden; tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("S"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
                                                         new ToolStripSeparator(), btnClose });

            // 조회조건
            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = SaleReportHelper.PanelBg;
            // The numbers give each group's x position on the search panel, so the customer group
            // at 328 and the VAT group at 588 follow the date range.
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, dtpSt.Pick, dtpEd.Pick);
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 328, 1, 23, txtCustNm, txtCustCd, null, 200, 60, false);
            // The code box can't be edited or reached with Tab. Only DoCustSearch fills it, and
            // the name box's TextChanged clears it.
            txtCustCd.ReadOnly = true; txtCustCd.TabStop = false;
            txtCustCd.BackColor = Color.FromArgb(238, 240, 246);
            cboVatGb.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 588, 1, 23, cboVatGb, 70);
            // Called after all search controls are placed on the panel.
            CarYmdBox.KeepLook(this, pnlSearch);

            // 하단 합계그리드
            ConfigGrid(dgvHap, 30);
            dgvHap.Dock = DockStyle.Top; dgvHap.Height = 60;
            dgvHap.Columns.Add(NewCol("공급가", 140, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("부가세", 120, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("매출", 140, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("원가", 140, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("이익", 130, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("이익율", 80, System.Drawing.ContentAlignment.MiddleRight));
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // 메인 그리드 — 재무최신 (T여신 기준): 헤더 가운데 정렬, 숫자칸 우측 정렬
            ConfigGrid(dgv, 28);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("품번", 60, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 200, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 80, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 45, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("박스수", 50, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 50, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량", 60, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스가", 75, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개가", 75, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 90, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 80, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액", 90, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("원가", 90, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이익", 85, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이익율", 55, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분", 50, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("과세", 50, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("참고사항", 120, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Programmatic sort mode means header clicks never reorder rows, so the total row
            // stays last.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // 상태바 = #334464, 흰 글자 굴림 10 Bold
            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // WinForms docks controls in reverse order of adding, so the status bar takes the
            // bottom, the toolbar the top, the search panel sits below the toolbar, the summary
            // grid below the panel, and dgv fills what is left.
            Controls.Add(dgv); Controls.Add(dgvHap); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);

            // 날짜 입력 규칙 (숫자만/포커스/붙여넣기/오늘)
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            ResumeLayout(false); PerformLayout();
        }

        // ──────────── GridGroupHeader (박스·낱개 그룹 헤더) ────────────
        private static void ApplyGridGroupHeader(DataGridView g)
        {
            try
            {
                int iBox = -1, iEa = -1, iTot = -1, iBoxDan = -1, iEaDan = -1;
                foreach (DataGridViewColumn col in g.Columns)
                {
                    string h = (col.HeaderText ?? "").Trim();
                    if (h == "박스수") iBox = col.Index;
                    else if (h == "낱개수") iEa = col.Index;
                    else if (h == "총수량" || h == "수량") iTot = col.Index;
                    else if (h == "박스가") iBoxDan = col.Index;
                    else if (h == "낱개가") iEaDan = col.Index;
                }
                var groups = new System.Collections.Generic.List<(string, int[])>();
                var sub = new System.Collections.Generic.Dictionary<int, string>();
                if (iBox >= 0 && iEa == iBox + 1)
                {
                    // The total-quantity column joins the group only when it directly follows the
                    // piece column.
                    bool hasTot = iTot == iEa + 1;
                    groups.Add(("수량", hasTot ? new[] { iBox, iEa, iTot } : new[] { iBox, iEa }));
                    sub[iBox] = "박스"; sub[iEa] = "낱개";
                    if (hasTot) sub[iTot] = "총수량";
                }
                if (iBoxDan >= 0 && iEaDan == iBoxDan + 1)
                {
                    groups.Add(("단가", new[] { iBoxDan, iEaDan }));
                    sub[iBoxDan] = "박스"; sub[iEaDan] = "낱개";
                }
                // With no adjacent pair found, any group header already attached is removed.
                if (groups.Count > 0) GridGroupHeader.Attach(g, groups, sub);
                else GridGroupHeader.Detach(g);
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the grid keeps its plain headers.
                ErrorLogger.Log("frmCARPRO002.ApplyGridGroupHeader", ex);
            }
        }

        /// <summary>구 TbxConfigGrid: 헤더 #334464 + 흰 글자</summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false;
            g.ReadOnly = true;
            // (1,1) 기준 — 그리드 기본 12 → 굴림 10 ≈ (1,1) 굴림 12
            g.Font = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;

            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;

            // 선택/평시 모두 흰색 — 행 색은 특수행(합계 등)만 지정 — txtCARB022 와 동일
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>
        /// Maps a drawing alignment to a grid cell alignment. MiddleCenter and MiddleRight map
        /// across, and any other value becomes MiddleLeft. isLabel adds a shaded bold style.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align, bool isLabel = false)
        {
            // 재무최신: 숫자/금액 칸은 우측(Far) 정렬이 읽기 쉬움 — 라벨·코드·문자 칸은 좌측
            var da = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case System.Drawing.ContentAlignment.MiddleCenter: da = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter; break;
                case System.Drawing.ContentAlignment.MiddleRight: da = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight; break;
            }
            var s = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black };
            if (isLabel) { s.BackColor = Color.FromArgb(230, 235, 248); s.Font = new Font("굴림", 10F, FontStyle.Bold); }
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = s };
        }

        /// <summary>구 SetBtn: 10 Bold, 110×32</summary>
        private static void SetTsBtn(ToolStripButton b, string txt, System.Drawing.Image icon, Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
            b.Image = icon; b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            b.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10F, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        /// <summary>
        /// Draws one white letter centered in a new 20×20 bitmap. The graphics object, font and
        /// format are disposed, and the bitmap is returned to the caller.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10F, FontStyle.Bold))
                using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        // ── 툴바 Fill(#334464) ─────────────────────────────────────────
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
