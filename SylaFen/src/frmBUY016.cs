/*
 * Shows a quarterly purchase comparison: for a chosen year and month it lists each supplier's
 * purchases in the three prior months, their average, the chosen month's purchases, the growth
 * amount and rate, and the matching unpaid figures, with a one-row totals grid above the detail
 * grid. Load restores the saved window bounds from the registry, fills year and month with the
 * current ones and loads the sales-department combo. ProSearch then reads those inputs plus the
 * supplier code set by DoCustSearch, fetches rows through the API client when logged in or through
 * a local PurchaseService otherwise, and fills both grids. Print and Excel export reuse both grids
 * with period and condition strings built from the same inputs. Controls are built in code by
 * InitializeComponent_Impl, and their event handlers are attached by the property setters at the
 * end, so assigning a control to its property is what wires it up.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    // ─────────────────────────────────────── 분기매입현황 (BUY016)
    // 도입월을 기준으로 직전 3개월(전3월~당월) 매입금액 및 미지급 비교.
    [DesignerGenerated]
    public class frmBUY016 : Form
    {
        /// <summary>
        /// Registry subkey under the current user where SaveSettings writes, and RestoreSettings
        /// reads, the form's left, top, width and height.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY016";
        /// <summary>
        /// Set in Form_Shown; until then Form_Resize ignores resizes caused by RestoreSettings'
        /// SetBounds and the initial layout, so start-up does not write bounds back to the
        /// registry.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Only read in Dispose; InitializeComponent is empty, so nothing here assigns it.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public frmBUY016()
        {
            InitializeComponent();
            // Builds every control before the Load, Shown, FormClosed and Resize handlers are
            // attached, since each of those handlers touches these controls.
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before the form is shown; year and month are reset to the
            // current ones on each load rather than remembered.
            RestoreSettings();
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            LoadBuse();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window's bounds are not the user's chosen size, so they are not saved;
            // the menu tab is removed with the same key set as Tag in InitializeComponent_Impl.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMBUY016");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ── 단축키 ──
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // This runs before the focused control handles the key, so the shortcuts work from any
            // input; returning true consumes the key, so Escape closes the form instead of
            // reaching a text box. Each case does what its toolbar button does.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.Print016Report(this, dgv, dgvHap, "분기매입현황", BuildPeriodStr(), BuildCondStr()); return true;
                case Keys.F10: GridReportHelper.ExcelExport016(this, dgv, dgvHap, "분기매입현황", BuildPeriodStr(), BuildCondStr()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // ════════════════════════════════════════════════════
        //  영업부서 콤보
        //  - SELECT code_010, name_010 FROM WJ010
        //    WHERE saup_010 = @S AND gubun_010 = 'P'  (gubun 'P' = 영업부서)
        // ════════════════════════════════════════════════════
        private void LoadBuse()
        {
            try
            {
                // The list is rebuilt from scratch with a blank first entry that stands for all
                // departments; CodeOf and NameOf2 both return an empty string for it.
                cboBuse.Items.Clear();
                cboBuse.Items.Add("");
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // Both columns are RTRIM'd so each item reads code, one space, name; CodeOf
                    // and NameOf2 split on the first space, so they rely on codes containing no
                    // space.
                    var list = conn.Query("SELECT RTRIM(code_010) AS cd, RTRIM(name_010) AS nm FROM WJ010  WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                                          new { S = AppGlobals.SaupCd }).AsList();
                    foreach (var r in list)
                    {
                        cboBuse.Items.Add(string.Format("{0} {1}", Conversions.ToString(r.cd), Conversions.ToString(r.nm)));
                    }
                }
                cboBuse.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // On failure the error is only logged, leaving whatever items were already added
                // and no selection set.
                ErrorLogger.Log("frmBUY016.LoadBuse", ex);
            }
        }

        /// <summary>콤보 항목에서 "코드" 부분만 추출</summary>
        private static string CodeOf(ComboBox cbo)
        {
            // Uses the selected item, falling back to the combo text. Example: "A01 Sales" gives
            // "A01", a string with no space is returned whole, and the blank entry gives an empty
            // string.
            var s = cbo.SelectedItem != null ? Conversions.ToString(cbo.SelectedItem) : cbo.Text;
            s = s.Trim();
            int i = s.IndexOf(' ');
            return (i > 0 ? s.Substring(0, i) : s).Trim();
        }
        /// <summary>
        /// Counterpart of CodeOf that keeps the part after the first space; with no space,
        /// including the blank entry, it returns an empty string, which BuildCondStr reports as all
        /// departments.
        /// </summary>
        private static string NameOf2(ComboBox cbo)
        {
            var s = cbo.SelectedItem != null ? Conversions.ToString(cbo.SelectedItem) : cbo.Text;
            s = s.Trim();
            int i = s.IndexOf(' ');
            return (i > 0 ? s.Substring(i + 1) : "").Trim();
        }

        private void btnCal_Click(object sender, EventArgs e) =>
            SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

        // ── Enter 로 다음 컨트롤 이동, F3 로 이전 컨트롤 이동 ──
        private void txtYY_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus forward through year, month, department and supplier, F3 moves
            // back; SuppressKeyPress keeps the Enter key from also being processed by the box.
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
        }
        private void txtMM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; cboBuse.Focus(); return; }
            if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
        }
        private void cboBuse_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; txtCust.Focus(); txtCust.SelectAll(); return; }
            if (e.KeyCode == Keys.F3) { txtMM.Focus(); txtMM.SelectAll(); return; }
            // F2 opens the department list from the keyboard.
            if (e.KeyCode == Keys.F2) cboBuse.DroppedDown = true;
        }
        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the supplier box runs the lookup instead of moving focus.
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoCustSearch(); return; }
            if (e.KeyCode == Keys.F3) cboBuse.Focus();
        }
        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is queued with BeginInvoke so it runs after focus handling completes;
            // selecting directly inside Enter can be undone by the mouse click that gave the box
            // focus.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        /// <summary>매입처 명으로 거래처 검색 → 코드/상호 셋팅</summary>
        private void DoCustSearch()
        {
            // ProSearch filters on txtCode, not the visible name, so each branch keeps the two in
            // step; an empty keyword clears both.
            var keyword = txtCust.Text.Trim();
            if (keyword.Length == 0)
            {
                txtCode.Text = "";
                txtCust.Text = "";
                txtCust.Focus();
                return;
            }
            try
            {
                var r = CustSearchHelper.Search(keyword, "매입처", "", this, null, null, null, false);
                // On a null result the typed text stays selected for retyping, but the code is
                // cleared so the next query is not filtered by an earlier supplier.
                if (r == null)
                {
                    txtCode.Text = "";
                    txtCust.Focus();
                    txtCust.SelectAll();
                    return;
                }
                // Replaces the keyword with the supplier's registered name and stores its code for
                // ProSearch and BuildCondStr.
                txtCode.Text = r.CustCd;
                txtCust.Text = r.Sangho;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmBUY016.DoCustSearch", ex);
            }
        }

        // ─────────────────────────────────────────────────────
        //  년월 ± n개월 → "yyyyMM"
        // ─────────────────────────────────────────────────────
        private static string YmAdd(int yy, int mm, int diff)
        {
            // Starts from the first of the month so AddMonths never has to clamp the day; crossing
            // a year is handled by DateTime, e.g. month 1 with diff -3 gives month 10 of the
            // previous year. Callers check the year and month before calling it.
            var d = new DateTime(yy, mm, 1).AddMonths(diff);
            return d.ToString("yyyyMM");
        }

        // ════════════════════════════════════════════════════
        //  조회 (ProSearch)
        //  년월 입력을 yy0(당월), yy1(-1개월), yy2(-2개월), yy3(-3개월) 로 셋팅 후
        //  거래처별 행을 Grid 에 셋팅하고, 합계행을 HapGrid 에 셋팅.
        // ════════════════════════════════════════════════════
        private void ProSearch()
        {
            // ── 년월 검증 ──
            int yyInt = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            // Conversion.Val reads the leading number and gives 0 for text that does not start
            // with one, so blank or non-numeric input fails the check below.
            int mmInt = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            if (yyInt < 1900 || mmInt < 1 || mmInt > 12)
            {
                MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus();
                return;
            }

            // yy0 is built directly from the inputs, while the other three step back one, two and
            // three months through YmAdd, all as yyyyMM.
            string yy0 = $"{yyInt:0000}{mmInt:00}";                 // 당월 = 도입월
            string yy1 = YmAdd(yyInt, mmInt, -1);                   // 전월
            string yy2 = YmAdd(yyInt, mmInt, -2);                   // 전월의2
            string yy3 = YmAdd(yyInt, mmInt, -3);                   // 전월의3
            // An empty department code or supplier code means that filter is not applied.
            string buse = CodeOf(cboBuse);
            string custCd = txtCode.Text.Trim();

            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended while both grids are cleared and refilled; the finally block
                // resumes it and resets the cursor even when the query fails.
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                dgvHap.SuspendLayout();
                dgvHap.Rows.Clear();

                var query = new LedgerQuery
                {
                    Saup = AppGlobals.SaupCd, // @SAUP
                    Ym0 = yy0, Ym1 = yy1, Ym2 = yy2, Ym3 = yy3 // 도입월 기준 전3월~당월
                };
                // Buse and CustCd are assigned only when non-blank; otherwise they keep the
                // query's defaults.
                if (buse.Length > 0) query.Buse = buse;
                if (custCd.Length > 0) query.CustCd = custCd;

                // ── 로그인 시 API, 아니면 로컬 Service 로 조회 ──
                System.Collections.Generic.IReadOnlyList<Buy016Row> rows;
                // The API task is blocked on with GetAwaiter().GetResult(), so the UI thread waits
                // for it and a failure reaches the catch below as the original exception rather
                // than wrapped.
                if (QuatafenApiClient.Instance.IsLoggedIn)
                    rows = QuatafenApiClient.Instance.GetQuarterlyAsync(query).GetAwaiter().GetResult();
                else
                    rows = new PurchaseService(new SylaFen.Core.Data.PurchaseRepository(WinFormsDbConnectionProvider.Instance)).GetQuarterly(query);

                // ── 누계 합계 ──
                decimal sH_cnt3 = 0, sH_cnt2 = 0, sH_cnt1 = 0, sH_avg = 0, sH_day = 0;
                decimal sH_cnt3_love = 0, sH_cnt2_love = 0, sH_cnt1_love = 0, sH_cnt0_love = 0, sH_love = 0;

                foreach (var row in rows)
                {
                    // A null code or name in a row becomes an empty string.
                    string custcd = (row.custcd ?? "").Trim();
                    decimal cnt3 = row.m3;      // 전3월
                    decimal cnt2 = row.m2;      // 전2월
                    decimal cnt1 = row.m1;      // 전월
                    decimal day = row.dang;     // 당월매입
                    decimal cnt3_love = row.mi3;
                    decimal cnt2_love = row.mi2;
                    decimal cnt1_love = row.mi1;
                    decimal cnt0_love = row.midang;

                    // ── 계산식 ──
                    decimal avg = (cnt1 + cnt2 + cnt3) / 3;      // 3개월평균 = (전월+전월의2+전월의3)/3
                    // Worked example: prior months 110, 100 and 90 give an average of 100; a
                    // current month of 120 gives growth 20 and rate 120/100*100-100 = 20. When the
                    // average is 0 the rate shows 0 whatever the current month, avoiding division
                    // by zero.
                    decimal upto = day - avg;                     // 신장액 = 당월매입 - 3개월평균
                    decimal rate = avg != 0 ? day / avg * 100 - 100 : 0;  // 신장율 = 당월매입/3개월평균*100 - 100
                    // Average of the three prior months' unpaid amounts, shown just before the
                    // current month's unpaid amount.
                    decimal cnt0_loveAvg = (cnt1_love + cnt2_love + cnt3_love) / 3;

                    // 미지급(전월+전월의2+전월의3) 누계 — 합계행의 미지급(3개월평균)에 쓴다.
                    sH_love += cnt1_love + cnt2_love + cnt3_love;

                    // Fourteen values in the same order as the dgv columns added in
                    // InitializeComponent_Impl, so changing one side means changing the other.
                    // Amounts show up to two decimals with thousands separators; the rate has no
                    // separators.
                    dgv.Rows.Add(new object[]
                    {
                        custcd,                                  // 코드
                        (row.sangho ?? "").Trim(),               // 상호
                        cnt3.ToString("#,##0.##"),               // 전3월
                        cnt2.ToString("#,##0.##"),               // 전2월
                        cnt1.ToString("#,##0.##"),               // 전월
                        avg.ToString("#,##0.##"),                // 3개월평균
                        day.ToString("#,##0.##"),                // 당월매입
                        upto.ToString("#,##0.##"),               // 신장액
                        rate.ToString("0.##"),                   // 신장율
                        cnt3_love.ToString("#,##0.##"),          // 미지급(3개월전)
                        cnt2_love.ToString("#,##0.##"),          // 미지급(2개월전)
                        cnt1_love.ToString("#,##0.##"),          // 미지급(전월)
                        cnt0_loveAvg.ToString("#,##0.##"),       // 미지급(3개월평균)
                        cnt0_love.ToString("#,##0.##"),          // 미지급(당월)
                    });

                    // Summing each row's average equals the three-month total divided by 3, so the
                    // totals row's average follows the same definition as each row.
                    sH_cnt3 += cnt3; sH_cnt2 += cnt2; sH_cnt1 += cnt1; sH_avg += avg;
                    sH_day += day;
                    sH_cnt3_love += cnt3_love; sH_cnt2_love += cnt2_love; sH_cnt1_love += cnt1_love; sH_cnt0_love += cnt0_love;
                }

                // ── HapGrid 합계행 ──
                //    신장액 = 당월합 - 3개월평균합, 신장율 = (당월합/3개월평균합)*100 - 100, 미지급(3개월평균) = 미지급 3개월합/3
                decimal sH_upto = sH_day - sH_avg;
                // The totals rate is computed from the summed amounts, not by averaging row rates,
                // so larger suppliers weigh more; as for rows, a zero average gives 0.
                decimal sH_rate = sH_avg != 0 ? sH_day / sH_avg * 100 - 100 : 0;
                // Equals, up to rounding, the sum of the per-row unpaid averages.
                decimal sH_loveAvg = sH_love / 3;
                // Twelve values matching the dgvHap columns, which are the dgv columns without
                // code and name.
                dgvHap.Rows.Add(new object[]
                {
                    sH_cnt3.ToString("#,##0.##"),
                    sH_cnt2.ToString("#,##0.##"),
                    sH_cnt1.ToString("#,##0.##"),
                    sH_avg.ToString("#,##0.##"),
                    sH_day.ToString("#,##0.##"),
                    sH_upto.ToString("#,##0.##"),
                    sH_rate.ToString("0.##"),
                    sH_cnt3_love.ToString("#,##0.##"),
                    sH_cnt2_love.ToString("#,##0.##"),
                    sH_cnt1_love.ToString("#,##0.##"),
                    sH_loveAvg.ToString("#,##0.##"),
                    sH_cnt0_love.ToString("#,##0.##"),
                });
                // 행 머리글에 "합계" 표시
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
                // dgvHap was cleared at the start, so Rows[0] is the single totals row just added.
                var hapRowStyle = dgvHap.Rows[0].DefaultCellStyle;
                hapRowStyle.BackColor = Color.FromArgb(232, 236, 246);
                hapRowStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);

                // dgv.Rows.Count equals the number of suppliers because ConfigGrid turns off the
                // user-add row.
                lblStatus.Text = $"  조회 완료 — 전3월 {yy3} · 전2월 {yy2} · 전월 {yy1} · 당월 {yy0}   {dgv.Rows.Count:#,##0}건   3개월평균합 {sH_avg:#,##0}   당월합 {sH_day:#,##0}";
            }
            catch (Exception ex)
            {
                // Errors are logged and shown; rows added before the failure stay in the grids.
                ErrorLogger.Log("frmBUY016.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgvHap.ResumeLayout();
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // ── 인쇄/엑셀 보조 ──
        private string BuildPeriodStr()
        {
            // Repeats ProSearch's validation; invalid input is echoed as typed instead of
            // computing a range, while valid input shows the typed text plus the month three back
            // and the chosen month.
            int yyInt = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int mmInt = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            if (yyInt < 1900 || mmInt < 1 || mmInt > 12) return txtYY.Text + "-" + txtMM.Text;
            return $"{txtYY.Text}-{txtMM.Text} (전3월 {YmAdd(yyInt, mmInt, -3)} ~ 당월 {yyInt:0000}{mmInt:00})";
        }
        private string BuildCondStr()
        {
            // Uses the department name, or 전체 for the blank entry; the supplier is added only when
            // a code was chosen, using the displayed name.
            string nm = NameOf2(cboBuse);
            string s = (nm.Length > 0 ? "영업부서 : " + nm : "영업부서 : 전체");
            if (txtCode.Text.Trim().Length > 0) s += "   매입처 : " + txtCust.Text.Trim();
            return s;
        }

        // ── 실행 메뉴 버튼 ──
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        /// <summary>
        /// Print and Excel pass both grids with the same title and header strings as the F9 and F10
        /// shortcuts.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e) =>
            GridReportHelper.Print016Report(this, dgv, dgvHap, "분기매입현황", BuildPeriodStr(), BuildCondStr());
        private void btnExcel_Click(object sender, EventArgs e) =>
            GridReportHelper.ExcelExport016(this, dgv, dgvHap, "분기매입현황", BuildPeriodStr(), BuildCondStr());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ── 폼 크기 저장/복원 ──
        private void SaveSettings()
        {
            // Any registry error is swallowed so resizing or closing is not interrupted by it.
            try
            {
                // CreateSubKey opens the key or creates it on first save; values are written as
                // DWORDs that RestoreSettings reads back.
                using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }
        private void RestoreSettings()
        {
            // A value that cannot be converted throws in ToInteger and is ignored, keeping the
            // current bounds.
            try
            {
                // OpenSubKey gives null when nothing has been saved yet, leaving the 1280x760 size
                // from InitializeComponent_Impl. Missing values fall back to 40, 40, 1280 and 760,
                // and width and height are raised to MinimumSize, e.g. a stored width of 900
                // becomes 1100.
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                          Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                          Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1280)), MinimumSize.Width),
                          Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
            }
            catch { }
        }

        // ════════════════════════════════════════════════════
        //  UI BUILD — frmBUY016
        //  레이아웃: ToolBar / 검색조건 Panel / 합계 1행 Grid(Dock Top) / 본 Grid(Dock Fill) / 상태바
        // ════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // ── ToolBar ──
            tsMain = new ToolStrip();
            // Assigning through the properties rather than the backing fields is what attaches
            // each control's handlers in its setter.
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();

            // ── 검색조건 Panel ──
            pnlSearch = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            btnCal = new Button();
            cboBuse = new ComboBox();
            txtCust = new TextBox();
            txtCode = new TextBox();

            // ── 그리드 ──
            dgvHap = new DataGridView();
            dgv = new DataGridView();

            // ── 상태바 ──
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // Layout stays suspended until every control is configured and added; ResumeLayout and
            // PerformLayout at the end lay everything out once.
            SuspendLayout();
            Text = "분기매입현황";
            // The same key is passed to RemoveMenuTab when the form closes.
            Tag = "FRMBUY016";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1100, 620);
            KeyPreview = true;
            // Size used when RestoreSettings finds no saved bounds.
            Size = new Size(1280, 760);

            // ── ToolBar ──
            tsMain.BackColor = Color.FromArgb(0x33, 0x44, 0x64);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            // DarkRenderer replaces the default gradient with the flat toolbar colour.
            tsMain.Renderer = new DarkRenderer();
            tsMain.ImageScalingSize = new Size(20, 20);
            // Each button shows a one-letter icon drawn by Ic; Excel and Close both use X.
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0x00, 0x64, 0xB4));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0x00, 0x82, 0x50));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(0x8C, 0x1E, 0x1E));
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(), btnPrint, btnExcel,
                new ToolStripSeparator(), btnPrintSetup, btnClose
            });

            // ── 검색조건 Panel (그리드 위) ──
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // Each header label spans the inputs under it: starting at 2 with width 118, it covers
            // txtYY (2, 48 wide), txtMM (50, 34 wide) and btnCal (84, 34 wide).
            AddHdr(pnlSearch, "년월", 2, 1, 118);
            // StyleNum right-aligns, so centre alignment is set after it.
            StyleNum(txtYY, 2, 48, 23); txtYY.TextAlign = HorizontalAlignment.Center;
            StyleNum(txtMM, 50, 34, 23); txtMM.TextAlign = HorizontalAlignment.Center;
            StylePick(btnCal, 84, 23);

            AddHdr(pnlSearch, "영업부서", 120, 1, 150);
            cboBuse.SetBounds(120, 23, 150, 24);
            cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
            cboBuse.Font = _tbFont;
            cboBuse.FlatStyle = FlatStyle.Flat;

            // The 320-wide header covers both txtCust (from 270, 250 wide) and the code box at 520
            // (70 wide).
            AddHdr(pnlSearch, "매입처", 270, 1, 320);
            txtCust.SetBounds(270, 23, 250, 24);
            txtCust.Font = _tbFont;
            txtCust.BorderStyle = BorderStyle.FixedSingle;
            txtCust.BackColor = Color.White;
            txtCust.ImeMode = ImeMode.Hangul;

            txtCode.SetBounds(520, 23, 70, 24);
            txtCode.Font = _tbFont;
            txtCode.BorderStyle = BorderStyle.FixedSingle;
            // Only DoCustSearch writes txtCode; it is read-only and skipped by Tab.
            txtCode.ReadOnly = true;
            txtCode.BackColor = Color.FromArgb(245, 247, 252);
            txtCode.TabStop = false;
            txtCode.TextAlign = HorizontalAlignment.Left;

            pnlSearch.Controls.AddRange(new Control[]
            {
                txtYY, txtMM, btnCal, cboBuse, txtCust, txtCode
            });

            // ── dgvHap 합계 1행 그리드 (Dock Top) ──
            ConfigGrid(dgvHap, 28);
            dgvHap.Dock = DockStyle.Top;
            // 60 pixels fit the 28-pixel header plus one 28-pixel row, so scrollbars are turned
            // off.
            dgvHap.Height = 60;
            dgvHap.ScrollBars = ScrollBars.None;
            // Columns mirror dgv from its third column on; ProSearch's totals row must supply
            // values in this order.
            dgvHap.Columns.Add(NewCol("3개월전", 95, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("2개월전", 95, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("전월", 95, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("3개월평균", 95, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("당월매입", 95, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("신장액", 95, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("신장율", 70, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("미지급(3개월전)", 95, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("미지급(2개월전)", 95, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("미지급(전월)", 95, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("미지급(3개월평균)", 95, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("미지급(당월)", 95, ContentAlignment.MiddleRight));
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is turned off so header clicks leave rows in the order ProSearch added them.
            foreach (DataGridViewColumn col in dgvHap.Columns) col.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── dgv 본 그리드 (Dock Fill) ──
            ConfigGrid(dgv, 28);
            dgv.Dock = DockStyle.Fill;
            // These fourteen columns match the value array built for each row in ProSearch.
            dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("상호", 170, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("3개월전", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("2개월전", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("전월", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("3개월평균", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("당월매입", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("신장액", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("신장율", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("미지급(3개월전)", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("미지급(2개월전)", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("미지급(전월)", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("미지급(3개월평균)", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("미지급(당월)", 95, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn col in dgv.Columns) col.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── 상태바 ──
            stBar.BackColor = Color.FromArgb(0x33, 0x44, 0x64);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring lets the label take all remaining status bar width.
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── Z-Order (Dock: 폼 컨트롤 컬렉션 역순 스태킹 — Bottom→Top 순으로 Add) ──
            //    폼 레벨 Fill = dgv, Top = dgvHap(합계), pnlSearch(검색조건), tsMain
            //    Bottom = stBar
            Controls.Add(dgv);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // ── 년/월 입력 형식 ──
            DateInputFormatter.Attach(txtYY, txtMM, null);

            ResumeLayout(false);
            PerformLayout();
        }

        // ── 헬퍼: 라벨/헤더/입력 ──
        private static readonly Font _lblFont = new Font("굴림", 9, FontStyle.Bold);
        /// <summary>
        /// Static fonts shared by all labels and inputs on every instance of the form.
        /// </summary>
        private static readonly Font _tbFont = new Font("굴림", 10, FontStyle.Bold);
        /// <summary>
        /// Label whose width is the measured text plus 14 pixels, 20 high.
        /// </summary>
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var l = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle,
            };
            l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(l);
        }
        /// <summary>
        /// Fixed-width header label, 22 high, placed above inputs that start at y 23.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle,
            };
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
        }
        /// <summary>
        /// Calendar button, 34x24, drawn as a symbol glyph; kept out of the Tab order so keyboard
        /// focus goes from month straight to department.
        /// </summary>
        private static void StylePick(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 24);
            b.Text = "📅";
            b.Font = new Font("Segoe UI Symbol", 10f);
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.BackColor = Color.FromArgb(0x3C, 0x50, 0x78);
            b.ForeColor = Color.White;
            b.TabStop = false;
            b.Cursor = Cursors.Hand;
        }
        /// <summary>
        /// Places the box at (x, y) with width w and height 24; note the parameter order x, w, y.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Right;
        }

        // ── 그리드 설정 헬퍼 ──
        private void ConfigGrid(DataGridView g, int rowH)
        {
            // rowH sets only the data row height; the header height is fixed at 28. Grids are
            // read-only with single full-row selection and no user-added or deleted rows.
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hdr = g.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = Color.FromArgb(0x33, 0x44, 0x64);
            hdr.ForeColor = Color.White;
            hdr.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }
        /// <summary>
        /// Maps the drawing alignment to the grid alignment; anything other than MiddleCenter or
        /// MiddleRight becomes MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var cell = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft,
            };
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = cell, ForeColor = Color.Black },
            };
        }

        // ── ToolBar 헬퍼 ──
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // Fixed 110x32 button with the icon on the left and the caption on the right; a new
            // Font is created for each call.
            b.Text = txt;
            b.AutoSize = false;
            b.Size = new Size(110, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }
        /// <summary>
        /// Draws the letter centred in white on a transparent 20x20 bitmap, matching
        /// ImageScalingSize; the bitmap is returned undisposed because the button keeps using it.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using var f = new Font("굴림", 10, FontStyle.Bold);
                using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }
        /// <summary>
        /// Professional renderer fed with DarkColors so the toolbar paints in one flat colour.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        /// <summary>
        /// Gradient begin, middle, end and border all equal the toolbar BackColor, so no gradient
        /// or border line shows.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override System.Drawing.Color ToolStripGradientBegin => Color.FromArgb(0x33, 0x44, 0x64);
            public override System.Drawing.Color ToolStripGradientMiddle => Color.FromArgb(0x33, 0x44, 0x64);
            public override System.Drawing.Color ToolStripGradientEnd => Color.FromArgb(0x33, 0x44, 0x64);
            public override System.Drawing.Color ToolStripBorder => Color.FromArgb(0x33, 0x44, 0x64);
        }

        /// <summary>
        /// components is not assigned in this class, so normally only base.Dispose does work; the
        /// finally runs it even if components.Dispose throws.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Empty; all construction is done by InitializeComponent_Impl, which the constructor calls
        /// right after it.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        // ── 컨트롤 필드 ──
        private Panel pnlSearch;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        private ToolStrip _tsMain; private ToolStrip tsMain
        {
            get { return _tsMain; }
            set { _tsMain = value; }
        }

        private ToolStripButton _btnSearch;
        /// <summary>
        /// Each setter unhooks its handler from the old control and hooks it on the new one, so
        /// replacing a control never leaves a handler on both or on a discarded instance.
        /// </summary>
        private ToolStripButton btnSearch
        {
            get { return _btnSearch; }
            set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; }
        }

        private ToolStripButton _btnPrint;
        private ToolStripButton btnPrint
        {
            get { return _btnPrint; }
            set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; }
        }

        private ToolStripButton _btnExcel;
        private ToolStripButton btnExcel
        {
            get { return _btnExcel; }
            set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; }
        }

        private ToolStripButton _btnPrintSetup;
        private ToolStripButton btnPrintSetup
        {
            get { return _btnPrintSetup; }
            set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; }
        }

        private ToolStripButton _btnClose;
        private ToolStripButton btnClose
        {
            get { return _btnClose; }
            set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; }
        }

        private TextBox _txtYY;
        private TextBox txtYY
        {
            get { return _txtYY; }
            // Year, month and supplier boxes get both keyboard navigation and the
            // select-all-on-focus handler.
            set { if (_txtYY != null) { _txtYY.KeyDown -= txtYY_KeyDown; _txtYY.Enter -= txt_Enter; } _txtYY = value; if (_txtYY != null) { _txtYY.KeyDown += txtYY_KeyDown; _txtYY.Enter += txt_Enter; } }
        }

        private TextBox _txtMM;
        private TextBox txtMM
        {
            get { return _txtMM; }
            set { if (_txtMM != null) { _txtMM.KeyDown -= txtMM_KeyDown; _txtMM.Enter -= txt_Enter; } _txtMM = value; if (_txtMM != null) { _txtMM.KeyDown += txtMM_KeyDown; _txtMM.Enter += txt_Enter; } }
        }

        private Button _btnCal;
        private Button btnCal
        {
            get { return _btnCal; }
            set { if (_btnCal != null) _btnCal.Click -= btnCal_Click; _btnCal = value; if (_btnCal != null) _btnCal.Click += btnCal_Click; }
        }

        private ComboBox _cboBuse;
        private ComboBox cboBuse
        {
            get { return _cboBuse; }
            // The combo gets keyboard navigation only, not the select-all handler.
            set { if (_cboBuse != null) _cboBuse.KeyDown -= cboBuse_KeyDown; _cboBuse = value; if (_cboBuse != null) _cboBuse.KeyDown += cboBuse_KeyDown; }
        }

        private TextBox _txtCust;
        private TextBox txtCust
        {
            get { return _txtCust; }
            set { if (_txtCust != null) { _txtCust.KeyDown -= txtCust_KeyDown; _txtCust.Enter -= txt_Enter; } _txtCust = value; if (_txtCust != null) { _txtCust.KeyDown += txtCust_KeyDown; _txtCust.Enter += txt_Enter; } }
        }

        private TextBox _txtCode;
        /// <summary>
        /// No handlers; DoCustSearch writes it and ProSearch and BuildCondStr read it.
        /// </summary>
        private TextBox txtCode
        {
            get { return _txtCode; }
            set { _txtCode = value; }
        }

        private DataGridView _dgvHap; private DataGridView dgvHap
        {
            get { return _dgvHap; }
            set { _dgvHap = value; }
        }

        private DataGridView _dgv; private DataGridView dgv
        {
            get { return _dgv; }
            set { _dgv = value; }
        }
    }
}
