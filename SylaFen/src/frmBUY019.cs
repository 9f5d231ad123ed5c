/*
 * Shows, per supplier, purchase totals split into taxed and tax-free amounts beside payment totals
 * by cash, card, bank and discount, over a date range with optional department and supplier
 * filters. On search, two grouped queries run on one connection: a purchase query on WJ110 and a
 * payment query on WJ130. Both join WJ030 for the supplier's name and number. Their rows merge
 * into one per-code dictionary, which fills the grid in code order with a total row at the end.
 * F6, F9, F10, F12 and Esc mirror the toolbar buttons. Window bounds are saved to and restored
 * from the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// 기간지급현황 (frmBUY019) — 매입처별 매입·지급 집계
    /// 지급기간 + 영업부서 + 매입처 필터, 매입(WJ110) / 지급(WJ130) 집계 → 조회.
    /// 컬럼: 코드 / 상호 / 사업자번호 / 과세 / 면세 / 합계 / 현금 / 카드 / 은행 / 할인.
    /// </summary>
    public class frmBUY019 : Form
    {
        /// <summary>
        /// Per-form subkey under HKEY_CURRENT_USER holding the FORM_LEFT, FORM_TOP, FORM_WIDTH and
        /// FORM_HEIGHT DWORD values.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY019";
        /// <summary>
        /// Stays false until Shown fires, so Resize events raised during construction and by
        /// RestoreSettings' SetBounds do not write settings back before the form is visible.
        /// </summary>
        private bool _formShown;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Static fonts shared by every header label and input box, created once for the process
        /// rather than per control.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch, _btnPrint, _btnExcel, _btnPrintSetup, _btnClose;

        private Panel pnlSearch;
        private TextBox _txtSTYY, _txtSTMM, _txtSTDD;
        private Button _btnStCal;
        private TextBox _txtEDYY, _txtEDMM, _txtEDDD;
        private Button _btnEdCal;
        private ComboBox _cboBuse;
        /// <summary>
        /// _txtCust holds the name the user typed or picked. _txtCode is read-only and holds the
        /// code picked by the search; ProSearch filters on _txtCode, not on the typed name.
        /// </summary>
        private TextBox _txtCust, _txtCode;
        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        // ── 집계 행 (매입 / 지급)
        private class BuyRow
        {
            public string custcd { get; set; }
            public string sangho { get; set; }
            public string taxno { get; set; }
            /// <summary>
            /// Nullable because a SQL SUM can come back NULL. The merge loop turns a null into 0m
            /// before adding.
            /// </summary>
            public decimal? gw { get; set; }
            public decimal? mn { get; set; }
        }
        private class PayRow
        {
            public string custcd { get; set; }
            public string sangho { get; set; }
            public string taxno { get; set; }
            /// <summary>
            /// Same nullable rule as BuyRow: each NULL sum counts as zero when merged.
            /// </summary>
            public decimal? cash { get; set; }
            public decimal? card { get; set; }
            public decimal? bank { get; set; }
            public decimal? halin { get; set; }
        }

        public frmBUY019()
        {
            InitializeComponent();
            // Builds every control and wires every event before Load runs, so MinimumSize is
            // already set when RestoreSettings clamps the saved size.
            InitializeComponent_Impl();

            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        // ════════════════════════════════════════════════════════════════════
        //  초기화
        // ════════════════════════════════════════════════════════════════════
        private void Form_Load(object sender, EventArgs e)
        {
            // Restores bounds first. Both date ranges then default to today, for example
            // 2024/03/05 ~ 2024/03/05, before the department list loads.
            RestoreSettings();

            var now = DateTime.Now;
            _txtSTYY.Text = now.ToString("yyyy"); _txtSTMM.Text = now.ToString("MM"); _txtSTDD.Text = now.ToString("dd");
            _txtEDYY.Text = now.ToString("yyyy"); _txtEDMM.Text = now.ToString("MM"); _txtEDDD.Text = now.ToString("dd");

            // Fills the department combo, leaving the blank first entry selected so no department
            // filter applies until the user picks one.
            LoadBuse();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // Puts the caret in the start year so the Enter-key chain begins at the first field.
            _txtSTYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized, since Left/Top/Width/Height then describe the
            // minimized window and would restore wrongly.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            // The tab key passed here matches the Tag set in InitializeComponent_Impl, so the MDI
            // parent can drop this form's menu tab.
            if (MdiParent is frmMain main)
                main.RemoveMenuTab("FRMBUY019");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Saves on every resize once shown, except while minimized, so the last normal size is
            // kept.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ════════════════════════════════════════════════════════════════════
        //  키
        // ════════════════════════════════════════════════════════════════════
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Keys handled here fire wherever focus is, even inside a text box. Returning true
            // stops the key from reaching the focused control. F9 and F10 pass the grid and the
            // BuildCond text as the report heading.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, _dgv, "기간지급현황", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, _dgv, "기간지급현황", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ════════════════════════════════════════════════════════════════════
        //  부서 콤보 (WJ010 gubun='P')
        // ════════════════════════════════════════════════════════════════════
        private void LoadBuse()
        {
            try
            {
                // Index 0 is always an empty item, which CodeOf turns into "" so ProSearch skips
                // the department condition, and NameOf2 turns into "" so BuildCond prints 전체.
                _cboBuse.Items.Clear();
                _cboBuse.Items.Add("");
                using var conn = DbHelper.GetMainConnection();
                var rows = conn.Query(
                    "SELECT RTRIM(code_010) AS cd, RTRIM(name_010) AS nm FROM WJ010 " +
                    " WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }).AsList();
                // Each item is "code name" with one space. CodeOf and NameOf2 split on that first
                // space, so a department code containing a space would be split wrongly.
                foreach (var r in rows) _cboBuse.Items.Add($"{r.cd} {r.nm}");
                _cboBuse.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY019.LoadBuse", ex); }
        }

        /// <summary>콤보 텍스트 "코드 명" → 코드</summary>
        private static string CodeOf(ComboBox cbo)
        {
            // Prefers the selected item and falls back to the typed text. For "A01 영업1팀" it
            // returns "A01"; text with no space comes back whole, and the blank item gives "".
            string t = (cbo.SelectedItem?.ToString() ?? cbo.Text).Trim();
            int i = t.IndexOf(' ');
            return (i > 0 ? t.Substring(0, i) : t).Trim();
        }

        private static string NameOf2(ComboBox cbo)
        {
            // Returns the part after the first space. For "A01 영업1팀" that is "영업1팀"; text with no
            // space yields "".
            string t = (cbo.SelectedItem?.ToString() ?? cbo.Text).Trim();
            int i = t.IndexOf(' ');
            return (i > 0 ? t.Substring(i + 1) : "").Trim();
        }

        // ════════════════════════════════════════════════════════════════════
        //  달력 / 6단계 엔터 점프 / 선택
        // ════════════════════════════════════════════════════════════════════
        private void btnStCal_Click(object sender, EventArgs e) => SaleReportHelper.ShowDatePicker(_btnStCal, _txtSTYY, _txtSTMM, _txtSTDD);
        private void btnEdCal_Click(object sender, EventArgs e) => SaleReportHelper.ShowDatePicker(_btnEdCal, _txtEDYY, _txtEDMM, _txtEDDD);

        /// <summary>
        /// Each date box chains forward on Enter and back on F3. SuppressKeyPress keeps the Enter
        /// keystroke from reaching the box.
        /// </summary>
        private void txtSTYY_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; _txtSTMM.Focus(); _txtSTMM.SelectAll(); }
        }
        private void txtSTMM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; _txtSTDD.Focus(); _txtSTDD.SelectAll(); return; }
            if (e.KeyCode == Keys.F3) { _txtSTYY.Focus(); _txtSTYY.SelectAll(); }
        }
        private void txtSTDD_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; _txtEDYY.Focus(); _txtEDYY.SelectAll(); return; }
            if (e.KeyCode == Keys.F3) { _txtSTMM.Focus(); _txtSTMM.SelectAll(); }
        }
        private void txtEDYY_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; _txtEDMM.Focus(); _txtEDMM.SelectAll(); return; }
            if (e.KeyCode == Keys.F3) { _txtSTDD.Focus(); _txtSTDD.SelectAll(); }
        }
        private void txtEDMM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; _txtEDDD.Focus(); _txtEDDD.SelectAll(); return; }
            if (e.KeyCode == Keys.F3) { _txtEDYY.Focus(); _txtEDYY.SelectAll(); }
        }
        private void txtEDDD_KeyDown(object sender, KeyEventArgs e)
        {   // 6단계: 끝일(일) → 부서
            // Enter on the end day leaves the date boxes for the department combo, skipping the
            // calendar button, which has TabStop off.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; _cboBuse.Focus(); return; }
            if (e.KeyCode == Keys.F3) { _txtEDMM.Focus(); _txtEDMM.SelectAll(); }
        }

        private void cboBuse_KeyDown(object sender, KeyEventArgs e)
        {   // 6단계: 부서 → 매입처
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; _txtCust.Focus(); _txtCust.SelectAll(); return; }
            if (e.KeyCode == Keys.F3) { _txtEDDD.Focus(); _txtEDDD.SelectAll(); return; }
            // F2 opens the department list from the keyboard.
            if (e.KeyCode == Keys.F2) _cboBuse.DroppedDown = true;
        }

        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on the supplier name runs the lookup instead of moving on. It is the last step
            // of the chain, so F6 is the next action.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); return; }
            if (e.KeyCode == Keys.F3) { _cboBuse.Focus(); }
        }

        private void txtCust_Leave(object sender, EventArgs e)
        {
            // Emptying the name also empties the hidden code, so a stale code cannot keep
            // filtering the search after the user clears the box.
            if (_txtCust.Text.Trim().Length == 0) _txtCode.Text = "";
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // Queued with BeginInvoke so SelectAll runs after the focus change finishes; a mouse
            // click that gave focus would otherwise reset the selection.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void DoCustSearch()
        {
            string kw = _txtCust.Text.Trim();
            // An empty keyword clears both code and name, which removes the supplier filter, and
            // focus stays on the box.
            if (kw.Length == 0) { _txtCode.Text = ""; _txtCust.Text = ""; _txtCust.Focus(); return; }
            try
            {
                // 매입처 검색
                var res = CustSearchHelper.Search(kw, "매입처", "", this);
                // The picked code fills the read-only box that ProSearch filters on, and the name
                // box is replaced by the official 상호.
                if (res != null) { _txtCode.Text = res.CustCd; _txtCust.Text = res.Sangho; }
                else
                {  // 못 찾음 → 코드 비우고 다시 입력
                    // When the lookup returns null the code is emptied, so a half-typed name never
                    // leaves an old code in force.
                    _txtCode.Text = "";
                    _txtCust.Focus(); _txtCust.SelectAll();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmBUY019.DoCustSearch", ex); }
        }

        /// <summary>yyyymmdd (8자리, 월·일 두 자리 패드)</summary>
        private string Ymd8(TextBox yy, TextBox mm, TextBox dd)
        {
            // Each part is left-padded with zeros and the whole is cut to 8 characters. For
            // "2024", "3", "5" this gives "20240305"; empty boxes give "00000000". Every part is
            // at least its width, so the result is always exactly 8 characters, and overlong input
            // is clipped.
            string y = yy.Text.Trim().PadLeft(4, '0');
            string m = mm.Text.Trim().PadLeft(2, '0');
            string d = dd.Text.Trim().PadLeft(2, '0');
            return (y + m + d).PadRight(8).Substring(0, 8);
        }

        // ════════════════════════════════════════════════════════════════════
        //  조회 — 매입처별 매입·지급 집계
        // ════════════════════════════════════════════════════════════════════
        private void ProSearch()
        {
            // Dates are compared as yyyymmdd strings with BETWEEN, which is inclusive at both
            // ends, so start and end day both count.
            string st = Ymd8(_txtSTYY, _txtSTMM, _txtSTDD), ed = Ymd8(_txtEDYY, _txtEDMM, _txtEDDD);
            string buse = CodeOf(_cboBuse), cust = _txtCode.Text.Trim();
            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended while rows are cleared and re-added. The finally block
                // resumes it and restores the cursor even when a query throws.
                _dgv.SuspendLayout(); _dgv.Rows.Clear();

                // Keyed by the trimmed supplier code. Purchase and payment rows for the same code
                // fold into one Agg, and the dictionary is the only link between the two queries.
                var agg = new Dictionary<string, Agg>();
                using (var conn = DbHelper.GetMainConnection())
                {
                    // 매입(WJ110) — 과세/면세 합계, 매입처/부서 필터
                    foreach (var r in conn.Query<BuyRow>(
                        @"SELECT t.custcd_110 AS custcd, RTRIM(j.sangho_030) AS sangho, RTRIM(j.taxno_030) AS taxno,
       SUM(CASE WHEN t.vatgb_110 = '과세' THEN t.hap_110 ELSE 0 END) AS gw,
       SUM(CASE WHEN t.vatgb_110 <> '과세' THEN t.hap_110 ELSE 0 END) AS mn
  FROM WJ110 t
 INNER JOIN WJ030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_110
 WHERE t.saup_110=@S AND t.ymd_110 BETWEEN @ST AND @ED "
                       + (cust.Length > 0 ? "   AND t.custcd_110 = @C " : "")
                       + (buse.Length > 0 ? "   AND j.buse_030 = @B " : "")
                       + " GROUP BY t.custcd_110, j.sangho_030, j.taxno_030",
                        new { S = AppGlobals.SaupCd, ST = st, ED = ed, C = cust, B = buse }).AsList())
                    {
                        // Agg is a struct, so TryGetValue hands back a copy. Writing it back with
                        // agg[key] = a is what keeps the changes; without it the sums would be
                        // lost.
                        string key = (r.custcd ?? "").Trim();
                        if (!agg.TryGetValue(key, out var a)) a = new Agg();
                        // The purchase pass always sets the name and business number from WJ030,
                        // and any NULL sum is added as zero.
                        a.sangho = r.sangho ?? ""; a.taxno = r.taxno ?? "";
                        a.gw += r.gw ?? 0m; a.mn += r.mn ?? 0m;
                        agg[key] = a;
                    }

                    // 지급(WJ130)
                    foreach (var r in conn.Query<PayRow>(
                        @"SELECT t.custcd_130 AS custcd, RTRIM(j.sangho_030) AS sangho, RTRIM(j.taxno_030) AS taxno,
       SUM(t.cash_130) AS cash, SUM(t.card_130) AS card, SUM(t.bank_130) AS bank, SUM(t.halin_130) AS halin
  FROM WJ130 t
 INNER JOIN WJ030 j ON j.saup_030 = @S AND j.custcd_030 = t.custcd_130
 WHERE t.saup_130=@S AND t.ymd_130 BETWEEN @ST AND @ED "
                       + (cust.Length > 0 ? "   AND t.custcd_130 = @C " : "")
                       + (buse.Length > 0 ? "   AND j.buse_030 = @B " : "")
                       + " GROUP BY t.custcd_130, j.sangho_030, j.taxno_030",
                        new { S = AppGlobals.SaupCd, ST = st, ED = ed, C = cust, B = buse }).AsList())
                    {
                        string key = (r.custcd ?? "").Trim();
                        if (!agg.TryGetValue(key, out var a)) a = new Agg();
                        // The payment pass fills the name and number only when the purchase pass
                        // left them empty. Suppliers with payments but no purchases still get a
                        // row, with zero taxed and tax-free amounts.
                        if (string.IsNullOrEmpty(a.sangho)) a.sangho = r.sangho ?? "";
                        if (string.IsNullOrEmpty(a.taxno)) a.taxno = r.taxno ?? "";
                        a.cash += r.cash ?? 0m; a.card += r.card ?? 0m; a.bank += r.bank ?? 0m; a.halin += r.halin ?? 0m;
                        agg[key] = a;
                    }
                }

                decimal tGw = 0, tMn = 0, tHap = 0, tCash = 0, tCard = 0, tBank = 0, tHalin = 0;
                // Rows come out sorted by code string, not in query order.
                foreach (var kv in agg.OrderBy(x => x.Key))
                {
                    var a = kv.Value;
                    // The 합계 column covers purchases only (taxed + tax-free): gw 1000 and mn 500
                    // give 1,500. Payment columns are not part of it.
                    decimal hap = a.gw + a.mn;
                    // "#,##0.##" adds group separators and shows up to two decimals without
                    // trailing zeros: 1234567.5 shows as 1,234,567.5 and zero as 0.
                    _dgv.Rows.Add(kv.Key, a.sangho, a.taxno,
                        a.gw.ToString("#,##0.##"), a.mn.ToString("#,##0.##"), hap.ToString("#,##0.##"),
                        a.cash.ToString("#,##0.##"), a.card.ToString("#,##0.##"), a.bank.ToString("#,##0.##"),
                        a.halin.ToString("#,##0.##"));
                    tGw += a.gw; tMn += a.mn; tHap += hap; tCash += a.cash; tCard += a.card; tBank += a.bank; tHalin += a.halin;
                }
                // Rows.Add returns the new index, which is used to fetch the total row and shade
                // it. Column sorting is turned off, so this row stays last.
                var tot = _dgv.Rows[_dgv.Rows.Add("", "합계", "", tGw.ToString("#,##0.##"), tMn.ToString("#,##0.##"),
                    tHap.ToString("#,##0.##"), tCash.ToString("#,##0.##"), tCard.ToString("#,##0.##"),
                    tBank.ToString("#,##0.##"), tHalin.ToString("#,##0.##"))];
                tot.DefaultCellStyle.BackColor = Color.FromArgb(232, 236, 246);
                tot.DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);

                // agg.Count counts suppliers and leaves out the total row. The amounts here use
                // "#,##0", so decimals are rounded away in the status bar only.
                lblStatus.Text = $"  조회 완료 — {st} ~ {ed}   매입처 {agg.Count:#,##0}건   합계 {tHap:#,##0}   현금 {tCash:#,##0}   카드 {tCard:#,##0}   은행 {tBank:#,##0}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmBUY019.ProSearch", ex);
                // The form's title is the caption, and the error is logged as well as shown.
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { _dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        /// <summary>매입처별 합산</summary>
        private struct Agg
        {
            /// <summary>
            /// A value type holding one supplier's running sums. Every update must be stored back
            /// into the dictionary.
            /// </summary>
            public string sangho, taxno;
            public decimal gw, mn, cash, card, bank, halin;
        }

        private string BuildCond()
        {
            // Builds the heading printed above the grid and Excel export. It uses the same Ymd8
            // dates as the search but shows the department name and the typed supplier name, not
            // their codes.
            string st = Ymd8(_txtSTYY, _txtSTMM, _txtSTDD), ed = Ymd8(_txtEDYY, _txtEDMM, _txtEDDD);
            string bn = NameOf2(_cboBuse);
            string c = $"기간 : {st} ~ {ed}   영업부서 : {(bn.Length > 0 ? bn : "전체")}";
            if (_txtCust.Text.Trim().Length > 0) c += "   매입처 : " + _txtCust.Text.Trim();
            return c;
        }

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, _dgv, "기간지급현황", BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, _dgv, "기간지급현황", BuildCond());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ════════════════════════════════════════════════════════════════════
        //  폼 위치/크기 저장·복원
        // ════════════════════════════════════════════════════════════════════
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it. Each bound is written as a DWORD, and
                // any registry error is ignored so closing or resizing never fails on it.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // Before the first save the key is missing, so the 1120×760 size set in
                // InitializeComponent_Impl stays.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // A missing value falls back to 50, 50, 1120 or 760. Width and height are raised
                // to at least MinimumSize (1040×620), so a saved width of 800 restores as 1040.
                SetBounds(Convert.ToInt32(key.GetValue("FORM_LEFT", 50)), Convert.ToInt32(key.GetValue("FORM_TOP", 50)),
                    Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH", 1120)), MinimumSize.Width),
                    Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
            }
            catch { }
        }

        // ════════════════════════════════════════════════════════════════════
        //  폼 / 컨트롤 배치
        // ════════════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            _tsMain = new ToolStrip(); _btnSearch = new ToolStripButton(); _btnPrint = new ToolStripButton();
            _btnExcel = new ToolStripButton(); _btnPrintSetup = new ToolStripButton(); _btnClose = new ToolStripButton();
            pnlSearch = new Panel(); _txtSTYY = new TextBox(); _txtSTMM = new TextBox(); _txtSTDD = new TextBox();
            _btnStCal = new Button(); _txtEDYY = new TextBox(); _txtEDMM = new TextBox(); _txtEDDD = new TextBox();
            _btnEdCal = new Button(); _cboBuse = new ComboBox(); _txtCust = new TextBox(); _txtCode = new TextBox();
            _dgv = new DataGridView(); stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

            // 이벤트
            _btnSearch.Click += btnSearch_Click; _btnPrint.Click += btnPrint_Click; _btnExcel.Click += btnExcel_Click;
            _btnPrintSetup.Click += btnPrintSetup_Click; _btnClose.Click += btnClose_Click;
            _txtSTYY.KeyDown += txtSTYY_KeyDown; _txtSTYY.Enter += txt_Enter;
            _txtSTMM.KeyDown += txtSTMM_KeyDown; _txtSTMM.Enter += txt_Enter;
            _txtSTDD.KeyDown += txtSTDD_KeyDown; _txtSTDD.Enter += txt_Enter;
            _btnStCal.Click += btnStCal_Click;
            _txtEDYY.KeyDown += txtEDYY_KeyDown; _txtEDYY.Enter += txt_Enter;
            _txtEDMM.KeyDown += txtEDMM_KeyDown; _txtEDMM.Enter += txt_Enter;
            _txtEDDD.KeyDown += txtEDDD_KeyDown; _txtEDDD.Enter += txt_Enter;
            _btnEdCal.Click += btnEdCal_Click;
            _cboBuse.KeyDown += cboBuse_KeyDown;
            _txtCust.KeyDown += txtCust_KeyDown; _txtCust.Leave += txtCust_Leave; _txtCust.Enter += txt_Enter;

            SuspendLayout();

            Text = "기간지급현황"; Tag = "FRMBUY019";
            BackColor = Color.FromArgb(240, 242, 248);
            // Scaling is off because every control below is placed at fixed pixel coordinates.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1040, 620);
            // Lets the form see keys before the focused control; ProcessCmdKey relies on this for
            // the function-key shortcuts.
            KeyPreview = true;
            Size = new Size(1120, 760);

            // 툴바
            _tsMain.BackColor = Color.FromArgb(51, 68, 100);
            _tsMain.GripStyle = ToolStripGripStyle.Hidden;
            _tsMain.ImageScalingSize = new Size(20, 20);
            // The custom color table paints the strip one solid color matching BackColor instead
            // of the default gradient.
            _tsMain.Renderer = new DarkRenderer();

            SetTsBtn(_btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(_btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(_btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(_btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(_btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            _tsMain.Items.AddRange(new ToolStripItem[] { _btnSearch, new ToolStripSeparator(),
                _btnPrint, _btnExcel, new ToolStripSeparator(), _btnPrintSetup, _btnClose });

            // 조회 패널
            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = SaleReportHelper.PanelBg;
            AddHdr(pnlSearch, "지급기간", 2, 1, 314);
            // StyleNum takes (x, width, y): _txtSTYY sits at x 2 with width 48 on row y 23,
            // _txtSTMM follows at 50 and _txtSTDD at 84, each ending where the next starts.
            StyleNum(_txtSTYY, 2, 48, 23); StyleNum(_txtSTMM, 50, 34, 23); StyleNum(_txtSTDD, 84, 34, 23);
            _txtSTYY.TextAlign = HorizontalAlignment.Center; _txtSTMM.TextAlign = HorizontalAlignment.Center; _txtSTDD.TextAlign = HorizontalAlignment.Center;
            StyleCal(_btnStCal, 118, 23);
            pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(152, 23), Size = new Size(14, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });
            StyleNum(_txtEDYY, 166, 48, 23); StyleNum(_txtEDMM, 214, 34, 23); StyleNum(_txtEDDD, 248, 34, 23);
            _txtEDYY.TextAlign = HorizontalAlignment.Center; _txtEDMM.TextAlign = HorizontalAlignment.Center; _txtEDDD.TextAlign = HorizontalAlignment.Center;
            StyleCal(_btnEdCal, 282, 23);

            AddHdr(pnlSearch, "영업부서", 316, 1, 150);
            // DropDownList lets only listed departments be chosen, so CodeOf always gets a "code
            // name" item or the blank one.
            _cboBuse.SetBounds(316, 23, 150, 24); _cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboBuse.Font = _tbFont; _cboBuse.FlatStyle = FlatStyle.Flat;

            AddHdr(pnlSearch, "매입처", 466, 1, 290);
            _txtCust.SetBounds(466, 23, 230, 24); _txtCust.Font = _tbFont; _txtCust.BorderStyle = BorderStyle.FixedSingle; _txtCust.BackColor = Color.White; _txtCust.ImeMode = ImeMode.Hangul;
            _txtCode.SetBounds(696, 23, 60, 24); _txtCode.Font = _tbFont; _txtCode.BorderStyle = BorderStyle.FixedSingle;
            // The code box is read-only and skipped by Tab, so it changes only through
            // DoCustSearch or txtCust_Leave.
            _txtCode.ReadOnly = true; _txtCode.BackColor = Color.FromArgb(245, 247, 252); _txtCode.TabStop = false; _txtCode.TextAlign = HorizontalAlignment.Left;

            pnlSearch.Controls.AddRange(new Control[] { _txtSTYY, _txtSTMM, _txtSTDD, _btnStCal,
                _txtEDYY, _txtEDMM, _txtEDDD, _btnEdCal, _cboBuse, _txtCust, _txtCode });

            // 그리드
            ConfigGrid(_dgv, 26);
            _dgv.Dock = DockStyle.Fill;
            _dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleCenter));
            _dgv.Columns.Add(NewCol("상호", 180, ContentAlignment.MiddleLeft));
            _dgv.Columns.Add(NewCol("사업자번호", 110, ContentAlignment.MiddleCenter));
            _dgv.Columns.Add(NewCol("과세", 120, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("면세", 120, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("합계", 120, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("현금", 110, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("카드", 110, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("은행", 110, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("할인", 110, ContentAlignment.MiddleRight));
            _dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is disabled because clicking a header would otherwise move the appended
            // total row in among the supplier rows.
            foreach (DataGridViewColumn c in _dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // 상태바
            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking runs from the last-added control back, so the status bar takes the bottom,
            // then the toolbar and search panel the top, and the Fill grid gets what remains.
            Controls.Add(_dgv); Controls.Add(pnlSearch); Controls.Add(_tsMain); Controls.Add(stBar);

            DateInputFormatter.Attach(_txtSTYY, _txtSTMM, _txtSTDD);
            DateInputFormatter.Attach(_txtEDYY, _txtEDMM, _txtEDDD);

            ResumeLayout(false); PerformLayout();
        }

        // ── 헬퍼 ──────────────────────────────────────────
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // Unlike AddHdr, the width fits the measured text plus 14 pixels of padding at a fixed
            // height of 20.
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // Header labels take the caller's width so each caption spans the inputs below it, for
            // example 314 pixels over both date groups.
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }
        private static void StyleCal(Button b, int x, int y)
        {
            // Fixed 34×24, and TabStop is off so the keyboard chain skips calendar buttons.
            b.SetBounds(x, y, 34, 24); b.Text = "📅";
            b.Font = new Font("Segoe UI Symbol", 10f); b.FlatStyle = FlatStyle.Flat; b.FlatAppearance.BorderSize = 0;
            b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White; b.Cursor = Cursors.Hand; b.TabStop = false;
        }
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle;
            // Right alignment is the default here; the date boxes set it to center afterwards.
            tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Right;
        }
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None; g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // Headers drop visual styles so the custom dark header colors take effect.
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Any alignment other than center or right maps to middle-left.
            var a = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) a = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight) a = DataGridViewContentAlignment.MiddleRight;
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text, Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
            };
        }
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // A fixed 110×32 size gives every toolbar button the same width whatever the text.
            b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }
        private static Image Ic(string letter)
        {
            // A 20×20 bitmap matches the strip's ImageScalingSize, so the icon is not rescaled.
            // The letter is drawn centered in white on a transparent background.
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // base.Dispose sits in finally so it runs even if disposing the components throws.
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        private void InitializeComponent()
        {
        }

        private class DarkRenderer : ToolStripProfessionalRenderer
        { public DarkRenderer() : base(new DarkColors()) { } }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// All three gradient stops and the border are one color, which makes the strip paint
            /// flat.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
