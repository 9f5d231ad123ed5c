using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen {
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmBUY022 : System.Windows.Forms.Form {

        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY022";

        private System.ComponentModel.IContainer components;
        private bool _formShown;

        // ── 컨트롤 ──
        private System.Windows.Forms.ToolStrip        _tsMain;
        private System.Windows.Forms.ToolStripButton  _btnSearch;
        private System.Windows.Forms.ToolStripButton  _btnPrint;
        private System.Windows.Forms.ToolStripButton  _btnExcel;
        private System.Windows.Forms.ToolStripButton  _btnPrintSetup;
        private System.Windows.Forms.ToolStripButton  _btnClose;
        private System.Windows.Forms.Panel            pnlSearch;
        private System.Windows.Forms.TextBox          _txtYY;
        private System.Windows.Forms.TextBox          _txtMM;
        private System.Windows.Forms.Button           _btnCal;
        private System.Windows.Forms.ComboBox         _cboBuse;
        private System.Windows.Forms.TextBox          _txtCust;
        private System.Windows.Forms.TextBox          _txtCode;
        private System.Windows.Forms.DataGridView     _dgv;
        private System.Windows.Forms.StatusStrip      stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
        private static readonly System.Drawing.Font _tbFont  = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);

        // ════════════════════════════════════════════════════════════════
        // 생성자
        // ════════════════════════════════════════════════════════════════
        public frmBUY022() {
            InitializeComponent();
            InitializeComponent_Impl();

            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, System.EventArgs e) {
            // This must run after InitializeComponent_Impl has set MinimumSize, because the
            // restored width and height are clamped to it.
            RestoreSettings();
            var now = System.DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            LoadBuse();
        }

        private void Form_Shown(object sender, System.EventArgs e) {
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e) {
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            // The key matches the Tag "FRMBUY022" set in InitializeComponent_Impl.
            if (MdiParent is frmMain m) m.RemoveMenuTab("FRMBUY022");
        }

        private void Form_Resize(object sender, System.EventArgs e) {
            // Resize also fires from SetBounds in RestoreSettings during Load. The flag limits
            // saving to changes made after the form is first shown. Minimized bounds are not the
            // normal window bounds, so they are never stored.
            if (!_formShown || WindowState == System.Windows.Forms.FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// ProcessCmdKey sees keys before the focused control, so these shortcuts work from any
        /// field. keyData carries modifier flags, so Shift+F6, for example, matches no case and
        /// goes to the base.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData) {
            switch (keyData) {
                case System.Windows.Forms.Keys.F6:  ProSearch();                                   return true;
                case System.Windows.Forms.Keys.F9:  GridReportHelper.PrintGrid(this, dgv, "년간매입집계", BuildCond());   return true;
                case System.Windows.Forms.Keys.F10: GridReportHelper.ExcelExport(this, dgv, "년간매입집계", BuildCond()); return true;
                case System.Windows.Forms.Keys.F12: AppGlobals.ShowPrinterSetupDialog(this);      return true;
                case System.Windows.Forms.Keys.Escape: Close();                                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── 데이터 & 비즈니스 로직 ──

        private void LoadBuse() {
            try {
                cboBuse.Items.Clear();
                // The empty first entry stands for all departments. Setting SelectedIndex to 0
                // after loading makes it the default.
                cboBuse.Items.Add("");
                using (var conn = DbHelper.GetMainConnection()) {
                    var dt = conn.Query("SELECT RTRIM(code_010) AS cd, RTRIM(name_010) AS nm " +
                               "FROM WJ010  " +
                               "WHERE saup_010 = @S AND gubun_010 = 'P' " +
                               "ORDER BY code_010",
                        new { S = AppGlobals.SaupCd });
                    // CodeOf takes everything before the first space of an item as the department
                    // code.
                    foreach (var r in dt)
                        cboBuse.Items.Add($"{r.cd} {r.nm}");
                }
                cboBuse.SelectedIndex = 0;
            } catch (System.Exception ex_ea) {
                ErrorLogger.Log("frmBUY022.LoadBuse", ex_ea);
            }
        }

        /// <summary>
        /// Returns the text before the first space, because LoadBuse builds each item as "code
        /// name". The blank first item yields "", which means no department filter. Text with no
        /// space is returned whole.
        /// </summary>
        private static string CodeOf(System.Windows.Forms.ComboBox cbo) {
            string t = (cbo.SelectedItem != null
                       ? cbo.SelectedItem.ToString()
                       : cbo.Text).Trim();
            int p = t.IndexOf(' ');
            return (p > 0 ? t.Substring(0, p) : t).Trim();
        }

        private void btnCal_Click(object sender, System.EventArgs e) {
            SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        }

        // ── 키 네비게이션 ──

        private void txtYY_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter) {
                // Suppressing the key press keeps Enter from reaching the text box. Enter moves
                // forward through the search fields and F3 moves back.
                e.SuppressKeyPress = true;
                txtMM.Focus(); txtMM.SelectAll();
            }
        }

        private void txtMM_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter) {
                e.SuppressKeyPress = true;
                cboBuse.Focus();
            } else if (e.KeyCode == System.Windows.Forms.Keys.F3) {
                txtYY.Focus(); txtYY.SelectAll();
            }
        }

        private void cboBuse_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter) {
                e.SuppressKeyPress = true;
                txtCust.Focus(); txtCust.SelectAll();
            } else if (e.KeyCode == System.Windows.Forms.Keys.F3) {
                txtMM.Focus(); txtMM.SelectAll();
            } else if (e.KeyCode == System.Windows.Forms.Keys.F2) {
                // F2 opens the department list without leaving the keyboard.
                cboBuse.DroppedDown = true;
            }
        }

        private void txtCust_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter) {
                e.SuppressKeyPress = true;
                DoCustSearch();
            } else if (e.KeyCode == System.Windows.Forms.Keys.F3) {
                cboBuse.Focus();
            }
        }

        /// <summary>
        /// SelectAll is queued with BeginInvoke so it runs after the focus change finishes. A mouse
        /// click that focused the box would otherwise place the caret and undo the selection.
        /// </summary>
        private void txt_Enter(object sender, System.EventArgs e) {
            if (sender is System.Windows.Forms.TextBox tb)
                BeginInvoke((System.Action)(() => tb.SelectAll()));
        }

        /// <summary>
        /// Empty input clears both the name and the code, so the next query has no customer filter.
        /// A null result clears only the code and leaves the typed text selected for retyping. A
        /// match sets both fields and runs the query at once.
        /// </summary>
        private void DoCustSearch() {
            string key = txtCust.Text.Trim();
            if (key.Length == 0) {
                txtCode.Text = "";
                txtCust.Text = "";
                txtCust.Focus();
                return;
            }
            try {
                var s = CustSearchHelper.Search(key, "매입처", "", this, null, null, null, false);
                if (s == null) {
                    txtCode.Text = "";
                    txtCust.Focus();
                    txtCust.SelectAll();
                    return;
                }
                txtCode.Text = s.CustCd;
                txtCust.Text = s.Sangho;
                ProSearch();       // 거래처 확정 즉시 자동 조회
            } catch (System.Exception ex_eb) {
                ErrorLogger.Log("frmBUY022.DoCustSearch", ex_eb);
            }
        }

        // ════════════════════════════════════════════════════════════
        // ProSearch — 매입 조회 (직전 12개월 집계)
        // ════════════════════════════════════════════════════════════
        private void ProSearch() {
            // Conversion.Val reads the leading number and returns 0 for text without one. Blank or
            // non-numeric input therefore fails the yy < 1900 check and returns focus to txtYY
            // without querying.
            int yy = (int)System.Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)System.Math.Round(Conversion.Val(txtMM.Text.Trim()));
            if (yy < 1900 || mm < 1 || mm > 12) {
                System.Windows.Forms.MessageBox.Show("년월을 확인하세요.", Text,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                txtYY.Focus(); return;
            }

            // 해당 월 + 직전 11개월 (총 12개월)
            int ys = yy, ms = mm;
            // The window ends at yy/mm and spans 12 months, so it starts one month later in the
            // previous year. Example: mm=3 gives ys=yy-1 and ms=4, which means months 4 to 12 of
            // yy-1 and then 1 to 3 of yy. mm=12 gives January to December of yy.
            if (ms == 12) { ms = 1; } else { ys -= 1; ms = ms + 1; }

            try {
                // The finally block resumes grid layout and resets the cursor whether the queries
                // succeed or throw.
                Cursor = System.Windows.Forms.Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                // 대상 월 목록 (YYYYMM)
                var ymList = new System.Collections.Generic.List<string>();
                {
                    // This builds exactly 12 "YYYYMM" keys and rolls into the next year after
                    // month 12. ymList[0] and ymList[11] bound the SQL range.
                    int cy = ys, cm = ms;
                    for (int i = 1; i <= 12; i++) {
                        ymList.Add($"{cy:0000}{cm:00}");
                        cm += 1;
                        if (cm > 12) { cm = 1; cy += 1; }
                    }
                }

                string code = txtCode.Text.Trim();
                string buseCd = CodeOf(cboBuse);

                // This filter applies even without a customer code. Only customers in WJ030 for
                // this saup with custgb_030 '매입처' or '매출입' are counted. When a department is
                // chosen, they must also have that buse_030. @B is always passed but is referenced
                // only when buseCd is not empty.
                string custWh = " AND custcd_320 IN (SELECT custcd_030 FROM WJ030 "
                              + "      WHERE saup_030 = @S AND (custgb_030 = '매입처' OR custgb_030 = '매출입') "
                              + (buseCd.Length > 0 ? "        AND buse_030 = @B " : "")
                              + ") ";
                // This filters on txtCode, the code confirmed by DoCustSearch. A name typed into
                // txtCust but never confirmed has no effect on the query.
                string codeWh = code.Length > 0 ? " AND custcd_320 = @C " : "";

                var byYm = new System.Collections.Generic.Dictionary<string,
                               (decimal ib, decimal ji, decimal mi)>();

                using (var conn = DbHelper.GetMainConnection()) {
                    // ST0 ends in "00", so the unpaid query also takes first-month ymd_320 values
                    // with day "00", which ST ("01") leaves out. ymd_320 is compared as text,
                    // since it is cut with SUBSTRING. ED ends in "31", so it reaches every day of
                    // the last month whatever that month's length. For a first month P and last
                    // month Q this gives ST=P01, ST0=P00 and ED=Q31. Query ① also drops day "00"
                    // rows in every later month, and query ② keeps them. Such rows therefore count
                    // toward unpaid but never toward purchase or payment.
                    var baseParam = new { S = AppGlobals.SaupCd, B = buseCd, C = code,
                                         ST  = ymList[0] + "01",
                                         ST0 = ymList[0] + "00",
                                         ED  = ymList[11] + "31" };

                    // ① 월 매입 합계 / 지급 합계
                    foreach (var r in conn.Query<YmRow>(
                        "SELECT SUBSTRING(ymd_320,1,6) AS ym, "
                      + "       SUM(ibhap_320 + ibbphap_320) AS ib, "
                      + "       SUM(ibcash_320 + ibcard_320 + ibbank_320 + ibbill_320) AS ji "
                      + "  FROM WJ320  "
                      + " WHERE saup_320 = @S AND ymd_320 BETWEEN @ST AND @ED "
                      + "   AND SUBSTRING(ymd_320,7,2) <> '00' "
                      + codeWh + custWh
                      + " GROUP BY SUBSTRING(ymd_320,1,6)", baseParam)) {
                        // Each query writes only its own parts of the month slot and keeps what
                        // the other wrote, so the two result sets merge in either order. A key
                        // that is not six characters long is skipped. A SUM that returns NULL
                        // becomes 0.
                        string ym = (r.ym ?? "").Trim();
                        if (ym.Length != 6) continue;
                        var slot = byYm.ContainsKey(ym) ? byYm[ym] : (ib: 0m, ji: 0m, mi: 0m);
                        byYm[ym] = (r.ib ?? 0m, r.ji ?? 0m, slot.mi);
                    }

                    // ② 월 미지급 합계
                    foreach (var r in conn.Query<YmRow>(
                        "SELECT SUBSTRING(ymd_320,1,6) AS ym, "
                      + "       SUM(ibhap_320 + ibbphap_320 "
                      + "         - ibcash_320 - ibcard_320 - ibbank_320 - ibbill_320 - ibhalin_320) AS mi "
                      + "  FROM WJ320  "
                      + " WHERE saup_320 = @S AND ymd_320 BETWEEN @ST0 AND @ED "
                      + codeWh + custWh
                      + " GROUP BY SUBSTRING(ymd_320,1,6)", baseParam)) {
                        // Unpaid also subtracts ibhalin_320, which the payment total does not. So
                        // mi for a month is generally not ib minus ji.
                        string ym = (r.ym ?? "").Trim();
                        if (ym.Length != 6) continue;
                        var slot = byYm.ContainsKey(ym) ? byYm[ym] : (ib: 0m, ji: 0m, mi: 0m);
                        byYm[ym] = (slot.ib, slot.ji, r.mi ?? 0m);
                    }
                }

                // 결과 행 추가 및 합계 계산
                decimal totIb = 0, totJi = 0, totMi = 0;
                foreach (string ym in ymList) {
                    // A month missing from both queries still gets a row of zeros. The grid
                    // therefore always shows 12 month rows in ymList order, followed by the total
                    // and average rows.
                    var v = byYm.ContainsKey(ym) ? byYm[ym] : (ib: 0m, ji: 0m, mi: 0m);
                    string ymLabel = ym.Substring(0, 4) + "년 " + ym.Substring(4, 2) + "월";
                    // Cells hold formatted strings, so printing and Excel export receive text
                    // rather than numbers. With "#,##0.##", 1234.5 shows as "1,234.5" and 1234 as
                    // "1,234".
                    dgv.Rows.Add(ymLabel,
                                 v.ib.ToString("#,##0.##"),
                                 v.ji.ToString("#,##0.##"),
                                 v.mi.ToString("#,##0.##"));
                    totIb += v.ib; totJi += v.ji; totMi += v.mi;
                }

                // 합계 행
                var totRow = dgv.Rows[dgv.Rows.Add("합계",
                    totIb.ToString("#,##0.##"),
                    totJi.ToString("#,##0.##"),
                    totMi.ToString("#,##0.##"))];
                // 평균 행
                var avgRow = dgv.Rows[dgv.Rows.Add("평균",
                    System.Math.Round(totIb / 12m, 0).ToString("#,##0.##"),
                    System.Math.Round(totJi / 12m, 0).ToString("#,##0.##"),
                    System.Math.Round(totMi / 12m, 0).ToString("#,##0.##"))];
                // The average always divides by 12, even when some months are empty. Math.Round on
                // decimal rounds halves to even, so 30/12 = 2.5 shows as 2 and 42/12 = 3.5 shows
                // as 4.
                foreach (System.Windows.Forms.DataGridViewRow tr in new[]{ totRow, avgRow }) {
                    tr.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(232, 236, 246);
                    tr.DefaultCellStyle.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
                }

                // "#,##0" rounds away the decimals that the grid cells still show.
                lblStatus.Text = $"  조회 완료 — 기간 {ymList[0]} ~ {ymList[11]}   매입합 {totIb:#,##0}   지급합 {totJi:#,##0}   미지급합 {totMi:#,##0}";
            } catch (System.Exception ex) {
                ErrorLogger.Log("frmBUY022.ProSearch", ex);
                System.Windows.Forms.MessageBox.Show("조회 오류: " + ex.Message, Text);
            } finally {
                dgv.ResumeLayout();
                Cursor = System.Windows.Forms.Cursors.Default;
            }
        }

        // SELECT 결과를 받을 Dapper 매핑용 POCO — 컬럼명을 그대로 속성명으로 사용
        private class YmRow {
            /// <summary>
            /// Property names must match the SQL aliases for Dapper to map them. The amounts are
            /// nullable because SUM returns NULL when there is nothing to add, and each query fills
            /// only some of them.
            /// </summary>
            public string   ym { get; set; }
            public decimal? ib { get; set; }
            public decimal? ji { get; set; }
            public decimal? mi { get; set; }
        }

        private string BuildCond() {
            // The heading uses the combo's full "code name" text, or "전체" for the blank item. The
            // customer name is printed only when a code has been confirmed.
            string buseCd = cboBuse.Text.Trim();
            string s = $"조회월 : {txtYY.Text}-{txtMM.Text} (직전 12개월)   영업부서 : {(buseCd.Length > 0 ? buseCd : "전체")}";
            if (txtCode.Text.Trim().Length > 0) s += $"   매입처 : {txtCust.Text.Trim()}";
            return s;
        }

        // ── 버튼 핸들러 ──
        private void btnSearch_Click(object sender, System.EventArgs e) { ProSearch(); }
        private void btnPrint_Click(object sender, System.EventArgs e) {
            GridReportHelper.PrintGrid(this, dgv, "년간매입집계", BuildCond());
        }
        private void btnExcel_Click(object sender, System.EventArgs e) {
            GridReportHelper.ExcelExport(this, dgv, "년간매입집계", BuildCond());
        }
        private void btnPrintSetup_Click(object sender, System.EventArgs e) {
            AppGlobals.ShowPrinterSetupDialog(this);
        }
        private void btnClose_Click(object sender, System.EventArgs e) { Close(); }

        // ── 설정 저장/복원 ──
        private void SaveSettings() {
            try {
                // CreateSubKey creates the key under the current user on first save. Registry
                // errors are swallowed so that resizing or closing the form never fails over
                // settings.
                using (var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT)) {
                    if (k == null) return;
                    k.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
                    k.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
                    k.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
                    k.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
                }
            } catch { }
        }

        private void RestoreSettings() {
            try {
                using (var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT)) {
                    if (k == null) return;
                    // Missing values fall back to 60, 60, 900 and 760. Width and height are raised
                    // to at least MinimumSize (820x620), so a stored width of 500 becomes 820. Any
                    // read or conversion failure keeps the size set in InitializeComponent_Impl.
                    SetBounds(Conversions.ToInteger(k.GetValue("FORM_LEFT",   60)),
                              Conversions.ToInteger(k.GetValue("FORM_TOP",    60)),
                              System.Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH",  900)), MinimumSize.Width),
                              System.Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
                }
            } catch { }
        }

        // ════════════════════════════════════════════════════════
        //  검색 패널 UI
        // ════════════════════════════════════════════════════════
        private void InitializeComponent_Impl() {
            tsMain        = new System.Windows.Forms.ToolStrip();
            btnSearch     = new System.Windows.Forms.ToolStripButton();
            btnPrint      = new System.Windows.Forms.ToolStripButton();
            btnExcel      = new System.Windows.Forms.ToolStripButton();
            btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            btnClose      = new System.Windows.Forms.ToolStripButton();
            pnlSearch     = new System.Windows.Forms.Panel();
            txtYY         = new System.Windows.Forms.TextBox();
            txtMM         = new System.Windows.Forms.TextBox();
            btnCal        = new System.Windows.Forms.Button();
            cboBuse       = new System.Windows.Forms.ComboBox();
            txtCust       = new System.Windows.Forms.TextBox();
            txtCode       = new System.Windows.Forms.TextBox();
            dgv           = new System.Windows.Forms.DataGridView();
            stBar         = new System.Windows.Forms.StatusStrip();
            lblStatus     = new System.Windows.Forms.ToolStripStatusLabel();

            SuspendLayout();

            // ── 폼 ──
            Text            = "년간매입집계";
            Tag             = "FRMBUY022";
            BackColor       = System.Drawing.Color.FromArgb(240, 242, 248);
            // This keeps the fixed pixel positions passed to SetBounds from being scaled.
            AutoScaleMode   = System.Windows.Forms.AutoScaleMode.None;
            MinimumSize     = new System.Drawing.Size(820, 620);
            KeyPreview      = true;
            Size            = new System.Drawing.Size(900, 760);

            // ── 툴스트립 ──
            tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch,     "조회(F6)",  Ic("V"), System.Drawing.Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,      "인쇄(F9)",  Ic("P"), System.Drawing.Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,      "엑셀(F10)", Ic("X"), System.Drawing.Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), System.Drawing.Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose,      "종료(ESC)", Ic("X"), System.Drawing.Color.FromArgb(140, 30, 30));

            tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                btnSearch,
                new System.Windows.Forms.ToolStripSeparator(),
                btnPrint, btnExcel,
                new System.Windows.Forms.ToolStripSeparator(),
                btnPrintSetup, btnClose
            });

            // ── 검색 패널 ──
            pnlSearch.Dock      = System.Windows.Forms.DockStyle.Top;
            pnlSearch.Height    = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 년월
            AddHdr(pnlSearch, "년월", 2, 1, 118);
            // StyleNum takes x, width and y in that order. txtYY sits at x=2 with width 48, txtMM
            // at x=50 with width 34, and both at y=23.
            StyleNum(txtYY,  2,  48, 23);
            StyleNum(txtMM,  50, 34, 23);
            // These lines must come after StyleNum, which sets right alignment.
            txtYY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            txtMM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;

            // 달력
            btnCal.SetBounds(84, 23, 34, 24);
            btnCal.Text      = "📅";
            btnCal.Font      = new System.Drawing.Font("Segoe UI Symbol", 10f);
            btnCal.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.BackColor = System.Drawing.Color.FromArgb(60, 80, 120);
            btnCal.ForeColor = System.Drawing.Color.White;
            btnCal.TabStop   = false;

            // 영업부서
            AddHdr(pnlSearch, "영업부서", 120, 1, 150);
            cboBuse.SetBounds(120, 23, 150, 24);
            cboBuse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cboBuse.Font      = _tbFont;
            cboBuse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;

            // 매입처
            AddHdr(pnlSearch, "매입처", 270, 1, 320);
            txtCust.SetBounds(270, 23, 250, 24);
            txtCust.Font        = _tbFont;
            txtCust.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            txtCust.BackColor   = System.Drawing.Color.White;
            txtCust.ImeMode     = System.Windows.Forms.ImeMode.Hangul;

            // 코드
            txtCode.SetBounds(520, 23, 70, 24);
            txtCode.Font        = _tbFont;
            txtCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            // Only DoCustSearch writes this box, and ProSearch filters on its value.
            txtCode.ReadOnly    = true;
            txtCode.BackColor   = System.Drawing.Color.FromArgb(245, 247, 252);
            txtCode.TabStop     = false;
            txtCode.TextAlign   = System.Windows.Forms.HorizontalAlignment.Left;

            pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[] {
                txtYY, txtMM, btnCal, cboBuse, txtCust, txtCode
            });

            // ── DataGridView ──
            ConfigGrid(dgv, 28);
            dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            dgv.Columns.Add(NewCol("년월",  150, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("매입",  190, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("지급",  190, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("미지급", 190, System.Drawing.ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            // Sorting is disabled so the month order holds and the total and average rows stay at
            // the bottom.
            foreach (System.Windows.Forms.DataGridViewColumn c in dgv.Columns)
                c.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;

            // ── 상태바 ──
            stBar.BackColor  = System.Drawing.Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = System.Drawing.Color.White;
            lblStatus.Font      = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            lblStatus.AutoSize  = true;
            lblStatus.Spring    = true;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out starting from the last control added. stBar and tsMain therefore
            // claim their edges first, pnlSearch docks under the toolstrip, and dgv, added first,
            // fills what remains. Reordering these calls changes the stacking.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // 날짜 자동 서식 (grid 없음)
            DateInputFormatter.Attach(txtYY, txtMM, null);

            ResumeLayout(false);
            PerformLayout();
        }

        private void AddLbl(System.Windows.Forms.Control parent, string text, int x, int y) {
            var lbl = new System.Windows.Forms.Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = System.Drawing.Color.FromArgb(50, 60, 80), TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                BackColor = System.Drawing.Color.FromArgb(214, 219, 227), BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        private void AddHdr(System.Windows.Forms.Control parent, string text, int x, int y, int w) {
            var lbl = new System.Windows.Forms.Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = System.Drawing.Color.FromArgb(50, 60, 80), TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                BackColor = System.Drawing.Color.FromArgb(214, 219, 227), BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleNum(System.Windows.Forms.TextBox tb, int x, int w, int y) {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tb.BackColor   = System.Drawing.Color.White;
            tb.TextAlign   = System.Windows.Forms.HorizontalAlignment.Right;
        }

        private void ConfigGrid(System.Windows.Forms.DataGridView g, int rowH) {
            g.BackgroundColor         = System.Drawing.Color.White;
            g.BorderStyle             = System.Windows.Forms.BorderStyle.None;
            g.RowHeadersVisible       = false;
            g.AllowUserToAddRows      = false;
            g.AllowUserToDeleteRows   = false;
            g.SelectionMode           = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect             = false;
            g.ReadOnly                = true;
            g.Font                    = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            g.GridColor               = System.Drawing.Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode     = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight     = 28;
            g.RowTemplate.Height      = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            hs.ForeColor = System.Drawing.Color.White;
            hs.Font      = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            hs.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
        }

        /// <summary>
        /// Only MiddleCenter and MiddleRight are mapped. Any other alignment becomes MiddleLeft.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align) {
            var col = new System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            var style = new System.Windows.Forms.DataGridViewCellStyle {
                Alignment = align == System.Drawing.ContentAlignment.MiddleCenter
                            ? System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter
                            : (align == System.Drawing.ContentAlignment.MiddleRight
                               ? System.Windows.Forms.DataGridViewContentAlignment.MiddleRight
                               : System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft),
                ForeColor = System.Drawing.Color.Black
            };
            col.DefaultCellStyle = style;
            return col;
        }

        private static void SetTsBtn(System.Windows.Forms.ToolStripButton b, string txt,
                                     System.Drawing.Image icon, System.Drawing.Color bg) {
            // A fixed 110x32 size keeps all toolbar buttons the same width regardless of caption
            // length.
            b.Text = txt; b.AutoSize = false; b.Size = new System.Drawing.Size(110, 32);
            b.Image = icon;
            b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            b.TextAlign  = System.Drawing.ContentAlignment.MiddleRight;
            b.BackColor  = bg;
            b.ForeColor  = System.Drawing.Color.White;
            b.Font       = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            b.Padding    = new System.Windows.Forms.Padding(4, 0, 8, 0);
        }

        /// <summary>
        /// Draws the letter centred in white on a transparent 20x20 bitmap. That matches
        /// tsMain.ImageScalingSize, so the icon is not rescaled.
        /// </summary>
        private static System.Drawing.Image Ic(string letter) {
            var bmp = new System.Drawing.Bitmap(20, 20);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp)) {
                g.SmoothingMode     = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold))
                using (var sf = new System.Drawing.StringFormat {
                    Alignment = System.Drawing.StringAlignment.Center,
                    LineAlignment = System.Drawing.StringAlignment.Center
                }) {
                    g.DrawString(letter, f, System.Drawing.Brushes.White,
                        new System.Drawing.RectangleF(0, 0, 20, 20), sf);
                }
            }
            return bmp;
        }

        private class DarkRenderer : System.Windows.Forms.ToolStripProfessionalRenderer {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : System.Windows.Forms.ProfessionalColorTable {
            /// <summary>
            /// Every gradient stop and the border match tsMain's BackColor, so the professional
            /// renderer paints a flat bar instead of its own gradient.
            /// </summary>
            public override System.Drawing.Color ToolStripGradientBegin  => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripGradientMiddle => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripGradientEnd    => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripBorder         => System.Drawing.Color.FromArgb(51, 68, 100);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing) {
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() { }

        private System.Windows.Forms.ToolStrip tsMain {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _tsMain;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _tsMain = value;
        }
        /// <summary>
        /// Like the other wrapped controls, this setter moves the handlers from the old control to
        /// the new one. InitializeComponent_Impl assigns through these properties, and that is what
        /// wires the events. Writing the backing field directly would leave the control without
        /// handlers.
        /// </summary>
        private System.Windows.Forms.ToolStripButton btnSearch {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnSearch;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton btnPrint {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnPrint;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton btnExcel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnExcel;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton btnPrintSetup {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnPrintSetup;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton btnClose {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnClose;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }
        private System.Windows.Forms.TextBox txtYY {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtYY;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
                if (_txtYY != null) { _txtYY.KeyDown -= txtYY_KeyDown; _txtYY.Enter -= txt_Enter; }
                _txtYY = value;
                if (_txtYY != null) { _txtYY.KeyDown += txtYY_KeyDown; _txtYY.Enter += txt_Enter; }
            }
        }
        private System.Windows.Forms.TextBox txtMM {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtMM;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
                if (_txtMM != null) { _txtMM.KeyDown -= txtMM_KeyDown; _txtMM.Enter -= txt_Enter; }
                _txtMM = value;
                if (_txtMM != null) { _txtMM.KeyDown += txtMM_KeyDown; _txtMM.Enter += txt_Enter; }
            }
        }
        private System.Windows.Forms.Button btnCal {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnCal;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
                if (_btnCal != null) _btnCal.Click -= btnCal_Click;
                _btnCal = value;
                if (_btnCal != null) _btnCal.Click += btnCal_Click;
            }
        }
        private System.Windows.Forms.ComboBox cboBuse {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _cboBuse;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
                if (_cboBuse != null) _cboBuse.KeyDown -= cboBuse_KeyDown;
                _cboBuse = value;
                if (_cboBuse != null) _cboBuse.KeyDown += cboBuse_KeyDown;
            }
        }
        private System.Windows.Forms.TextBox txtCust {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtCust;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set {
                if (_txtCust != null) { _txtCust.KeyDown -= txtCust_KeyDown; _txtCust.Enter -= txt_Enter; }
                _txtCust = value;
                if (_txtCust != null) { _txtCust.KeyDown += txtCust_KeyDown; _txtCust.Enter += txt_Enter; }
            }
        }
        private System.Windows.Forms.TextBox txtCode {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtCode;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _txtCode = value;
        }
        private System.Windows.Forms.DataGridView dgv {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _dgv;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _dgv = value;
        }
    }
}
