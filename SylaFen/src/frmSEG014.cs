/*
 * Shows, for one year-month, each supplier's purchase amounts in two columns headed 과세 and 면세,
 * plus their sum and bank and card figures, followed by a bold total row. Load restores the window
 * bounds from the registry, fills today's year and month, and fills both filter combos, one of
 * them from table WJ010. ProSearch reads the filters and runs a recompute procedure whose failure
 * is ignored. It then takes rows from the local SalesService when the API client is not logged in,
 * or from the remote API when it is, and fills the grid. Print and Excel export the grid with a
 * filter summary from BuildCond, and the window bounds are written back to the registry on resize
 * and on close.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

using SylaFen.Core.Data;
using SylaFen.Core.Services;

namespace SylaFen
{
    [DesignerGenerated]
    public class frmSEG014 : Form
    {
        // ── Registry Root ──────────────────────────────────────────────────
        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmSEG014";

        // ── 폼 표시 완료 플래그 (Resize 이벤트 가드) ─────────────────────
        private bool _formShown;

        // ── Fonts ─────────────────────────────────────────────────────────
        private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new("굴림", 10f, FontStyle.Bold);

        // ═══════════════════════════════════════════════════════════════════
        //  디자이너 컨트롤
        // ═══════════════════════════════════════════════════════════════════
        private IContainer components = null;
        /// <summary>
        /// Backing fields for the wrapper properties at the end of the class; assigning through
        /// those properties is what attaches and detaches the Click, KeyDown, Enter and TextChanged
        /// handlers.
        /// </summary>
        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private Panel pnlSearch;
        private TextBox _txtYY;
        private TextBox _txtMM;
        private Button _btnCal;
        private ComboBox _cboBuse;
        private TextBox _txtCust;
        private TextBox _txtCode;
        private ComboBox _cboGbvat;
        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        // ── Constructor ────────────────────────────────────────────────────
        public frmSEG014()
        {
            // InitializeComponent is an empty stub; InitializeComponent_Impl creates every
            // control, so it must run before the form-level handlers below can touch them.
            InitializeComponent();
            InitializeComponent_Impl();
            // These are attached after the controls exist; Load restores bounds and fills combos,
            // Shown arms the resize guard, and FormClosed and Resize persist bounds.
            base.Load += this.Form_Load;
            base.Shown += this.Form_Shown;
            base.FormClosed += this.Form_FormClosed;
            base.Resize += this.Form_Resize;
        }

        // ─────────────────────────────────────────────────────────────────
        //  Form Event Handlers
        // ─────────────────────────────────────────────────────────────────
        private void Form_Load(object sender, EventArgs e)
        {
            // Runs first so the stored bounds replace the size set in InitializeComponent_Impl
            // before the form appears.
            RestoreSettings();

            var now = DateTime.Now;
            // Defaults the filter to the current month, e.g. "2024" and "03"; MM always yields two
            // digits.
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");

            // 계산서발행 구분 콤보값
            cboGbvat.Items.AddRange(new object[] { "", "월발행", "일발행", "구간" });
            // Index 0 is the empty item, so ProSearch sends no bill-issue filter until the user
            // picks one.
            cboGbvat.SelectedIndex = 0;

            // Fills the department combo last; if its query fails, the error is only logged and
            // the combo keeps just its empty "all" item.
            LoadBuse();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // From here on Form_Resize may save bounds.
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Skipped when minimized because Left, Top, Width and Height then describe the
            // minimized window, which would overwrite the last normal bounds.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMSEG014");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Same guard as on close, plus the _formShown check, so layout during loading never
            // writes to the registry.
            if (!_formShown || WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }

        // ─────────────────────────────────────────────────────────────────
        //  Keyboard Shortcuts
        // ─────────────────────────────────────────────────────────────────
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Runs before the focused control sees the key, so these shortcuts work from any
            // input; returning true consumes the key. F9 and F10 pass the same title and BuildCond
            // text as the toolbar buttons.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "월과세면세매입현황", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "월과세면세매입현황", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            // Any other key goes through normal processing, so typing and Tab still reach the
            // controls.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ─────────────────────────────────────────────────────────────────
        //  영업부서 콤보 — WJ010, gubun_010 = 'P'
        // ─────────────────────────────────────────────────────────────────
        private void LoadBuse()
        {
            try
            {
                // Clearing first keeps repeated calls from stacking duplicate entries.
                cboBuse.Items.Clear();
                cboBuse.Items.Add(""); // 빈 항목 = 전체
                using (var con = DbHelper.GetMainConnection())
                {
                    // Items are stored as "code name", e.g. "P01 영업1팀"; CodeOf and NameOf2 split
                    // that text at the first space, so a code containing a space would be cut
                    // short.
                    var rows = con.Query(
                        "SELECT RTRIM(code_010) AS cd, RTRIM(name_010) AS nm FROM WJ010  WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd });
                    foreach (var r in rows)
                        cboBuse.Items.Add($"{r.cd} {r.nm}");
                }
                // Selects the empty entry, which CodeOf turns into "" and ProSearch into a null
                // department filter.
                cboBuse.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSEG014.LoadBuse", ex); }
        }

        /// <summary>
        /// Returns the text before the first space, or the whole trimmed text when there is none;
        /// e.g. "P01 영업1팀" gives "P01" and the empty item gives "". SelectedItem is used first, and
        /// Text only when nothing is selected.
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.SelectedItem?.ToString() ?? cbo.Text).Trim();
            int sp = t.IndexOf(' ');
            return (sp > 0 ? t.Substring(0, sp) : t).Trim();
        }
        /// <summary>
        /// Counterpart of CodeOf returning the part after the first space, e.g. "P01 영업1팀" gives
        /// "영업1팀"; with no space it returns "", which BuildCond prints as the all-departments
        /// label.
        /// </summary>
        private static string NameOf2(ComboBox cbo)
        {
            string t = (cbo.SelectedItem?.ToString() ?? cbo.Text).Trim();
            int sp = t.IndexOf(' ');
            return sp > 0 ? t.Substring(sp + 1).Trim() : "";
        }

        // ─────────────────────────────────────────────────────────────────
        //  Event Handlers
        // ─────────────────────────────────────────────────────────────────

        private void btnCal_Click(object sender, EventArgs e)
            => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

        // 조회월
        private void txtYY_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves on to the month box; SuppressKeyPress keeps the key from reaching the
            // text box, which would otherwise beep.
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
        }
        private void txtMM_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter steps forward to the department combo; F3 steps back to the year, the backward
            // key used across this search row.
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; cboBuse.Focus(); return; }
            if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
        }

        // 영업부서 — Enter→매입처, F3→조회월
        private void cboBuse_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter continues to the supplier box, F3 returns to the month, and F2 opens the list
            // because the combo is a DropDownList and cannot be typed into.
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; txtCust.Focus(); txtCust.SelectAll(); return; }
            if (e.KeyCode == Keys.F3) { txtMM.Focus(); txtMM.SelectAll(); return; }
            if (e.KeyCode == Keys.F2) { cboBuse.DroppedDown = true; return; }
        }

        // 매입처
        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter starts the supplier lookup, which on a successful pick also runs the search.
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoCustSearch(); return; }
            if (e.KeyCode == Keys.F3) { cboBuse.Focus(); }
        }
        private void txtCust_TextChanged(object sender, EventArgs e)
        {
            // Changing the supplier name also clears the code, so ProSearch no longer filters by
            // the old supplier; a new supplier must be picked to filter again.
            txtCode.Text = "";
        }

        /// <summary>
        /// Shared Enter handler for the year, month and supplier boxes.
        /// </summary>
        private void txt_Enter(object sender, EventArgs e)
        {
            var tb = sender as TextBox;
            // BeginInvoke defers SelectAll until focus handling has finished; selecting directly
            // inside Enter can be undone by the mouse click that gave the box focus.
            if (tb != null) BeginInvoke(new System.Action(() => tb.SelectAll()));
        }

        // ── 매입처 단축팝업 ─────
        private void DoCustSearch()
        {
            string key = txtCust.Text.Trim();
            // With an empty name no popup is shown and the existing code, if any, is left alone.
            if (key.Length == 0) { txtCust.Focus(); return; }
            try
            {
                // Asks the shared lookup for suppliers of kind 매입처 matching the typed text; null
                // means nothing was chosen, so the code is cleared and the supplier filter
                // dropped.
                var r = SylaFen.CustSearchHelper.Search(key, custGb: "매입처", owner: this);
                if (r == null) { txtCode.Text = ""; txtCust.Focus(); txtCust.SelectAll(); return; }
                // Order matters: setting txtCust.Text fires txtCust_TextChanged, which blanks
                // txtCode, so the code has to be written afterwards or it would be lost.
                txtCust.Text = r.Sangho;
                txtCode.Text = r.CustCd;
                // Searching right away means a supplier pick refreshes the grid without pressing
                // F6.
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmSEG014.DoCustSearch", ex); }
        }

        // ═════════════════════════════════════════════════════════════════
        //  조회처리
        // ═════════════════════════════════════════════════════════════════
        private void ProSearch()
        {
            // Conversion.Val reads leading digits and yields 0 when there are none; e.g. "2024"
            // gives 2024 and "" gives 0, which the check below rejects.
            int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            // Accepts years from 1900 and months 1 through 12; anything else warns and returns
            // focus to the year without touching the grid.
            if (yy < 1900 || mm < 1 || mm > 12)
            {
                MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus(); return;
            }
            // Zero-padded year-month key, e.g. yy=2024 and mm=3 give "202403".
            string ym = $"{yy:0000}{mm:00}";
            string buse = CodeOf(cboBuse);
            // Filled only by DoCustSearch and blanked whenever the supplier name is edited, so a
            // typed but unpicked name never filters.
            string cust = txtCode.Text.Trim();
            // The empty item yields "", which becomes a null BillGb below.
            string gbvat = cboGbvat.Text.Trim();

            try
            {
                // The cursor is restored in the finally block, including after an error.
                Cursor = Cursors.WaitCursor;

                // 조회 전 월계 재계산
                // best-effort precompute (PG가 없거나 실패해도 본 조회는 진행)
                try
                {
                    // A separate connection is used for the precompute, so its failure cannot
                    // affect the query that follows.
                    using var con0 = DbHelper.GetMainConnection();
                    // Called with the month's first day as the start, e.g. "20240301", the
                    // business code and the employee code; the 300-second timeout allows a long
                    // recompute, and any exception is swallowed so the report still loads.
                    con0.Execute("EXEC pg_WJ324_recovery @S,@ST,@ED,@U",
                        new { S = AppGlobals.SaupCd, ST = ym + "01", ED = ym + "31", U = AppGlobals.EmpCd },
                        commandTimeout: 300);
                }
                catch { /* PG_QUATAFEN 미구성 등 — silent */ }

                // Layout is suspended while rows are replaced and resumed in finally, so a failed
                // query still leaves the grid usable, though possibly empty.
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                // Running totals for the 합계 row: sm sums ibamt (과세 column), sw sums ibvat (면세
                // column), smw their sum, sb bank and sc card.
                decimal sw = 0, sm = 0, smw = 0, sb = 0, sc = 0;
                int rowCount = 0;

                // 하이브리드 원격 전환: 월과세면세매입현황(매입원장 PIVOT)
                var query = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup = AppGlobals.SaupCd,
                    Ym = ym,
                    Buse = buse.Length > 0 ? buse : null,
                    CustCd = cust.Length > 0 ? cust : null,
                    BillGb = gbvat.Length > 0 ? gbvat : null,
                };

                // Both branches return the same row type, so the loop below does not depend on
                // where the data came from.
                System.Collections.Generic.IReadOnlyList<SylaFen.Core.Models.MonthlyTaxExemptPurchaseRow> rows;
                // Without an API login the data comes from the local repository and service; with
                // one it comes from the remote client.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                {
                    var repo = new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance);
                    var svc = new SylaFen.Core.Services.SalesService(repo);
                    rows = svc.GetMonthlyTaxExemptPurchase(query);
                }
                else
                {
                    // Blocks the UI thread until the remote call completes; any exception it
                    // raises is handled by the catch below.
                    rows = QuatafenApiClient.Instance.GetSaleMonthlyTaxExemptPurchaseAsync(query)
                        .GetAwaiter().GetResult();
                }

                foreach (var t in rows)
                {
                    // Null amounts count as zero for both display and totals.
                    decimal ai = t.ibamt ?? 0m, av = t.ibvat ?? 0m, bk = t.bank ?? 0m, cd = t.card ?? 0m;
                    // Rows where both main amounts are zero are dropped entirely, even if bank or
                    // card are nonzero, and are left out of rowCount and every total.
                    if (ai == 0 && av == 0) continue;
                    // Row sum, e.g. ibamt 1,000,000 plus ibvat 50,000 gives 1,050,000.
                    decimal rowMW = ai + av;

                    // Values must follow the seven-column order built in InitializeComponent_Impl.
                    // "#,##0.##" adds thousands separators and at most two decimals, e.g.
                    // 1234567.5 shows as "1,234,567.5" and 1000 as "1,000"; the cells hold
                    // strings, not numbers.
                    dgv.Rows.Add(
                        (t.custcd ?? "").Trim(),
                        t.sangho ?? "",
                        ai.ToString("#,##0.##"), av.ToString("#,##0.##"),
                        rowMW.ToString("#,##0.##"),
                        bk.ToString("#,##0.##"), cd.ToString("#,##0.##"));

                    // Totals add the unformatted decimals, so rounding in the display text does
                    // not accumulate.
                    sm += ai; sw += av; smw += rowMW; sb += bk; sc += cd;
                    rowCount++;
                }

                // 합계 행
                int sumIdx = dgv.Rows.Add("", "합계",
                    sm.ToString("#,##0.##"), sw.ToString("#,##0.##"),
                    smw.ToString("#,##0.##"),
                    sb.ToString("#,##0.##"), sc.ToString("#,##0.##"));
                // The total row is added even when no rows match, showing zeros; its shading and
                // bold font set it apart from data rows.
                dgv.Rows[sumIdx].DefaultCellStyle.BackColor = Color.FromArgb(232, 236, 246);
                dgv.Rows[sumIdx].DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);

                // rowCount counts only rows actually added; "#,##0" shows the totals without
                // decimals.
                lblStatus.Text = $"  조회 완료 — {ym}   매입처 {rowCount:#,##0}건   과세합 {sm:#,##0}   면세합 {sw:#,##0}   매입합 {smw:#,##0}";
            }
            catch (Exception ex)
            {
                // Logged and shown to the user; rows added before the failure stay in the grid.
                ErrorLogger.Log("frmSEG014.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Builds the header text for print and Excel, e.g. "조회월 : 2024-03   영업부서 : 전체"; it reads
        /// the raw year and month text, not the validated values.
        /// </summary>
        private string BuildCond()
        {
            string b = NameOf2(cboBuse);
            string s = $"조회월 : {txtYY.Text}-{txtMM.Text}   영업부서 : {(b.Length > 0 ? b : "전체")}";
            // The bill-issue part is appended only when a non-empty type is selected.
            if (cboGbvat.Text.Trim().Length > 0) s += "   계산서발행 : " + cboGbvat.Text.Trim();
            // The supplier part is keyed on the code, so a name typed without a completed lookup
            // is left out, matching what ProSearch filtered on.
            if (txtCode.Text.Trim().Length > 0) s += "   매입처 : " + txtCust.Text.Trim();
            return s;
        }

        /// <summary>
        /// The toolbar buttons call the same actions as the F6, F9, F10, F12 and Escape shortcuts.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "월과세면세매입현황", BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "월과세면세매입현황", BuildCond());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ═════════════════════════════════════════════════════════════════
        //  Registry Save / Restore
        // ═════════════════════════════════════════════════════════════════
        private void SaveSettings()
        {
            // Registry errors are ignored so saving bounds can never interrupt resizing or
            // closing.
            try
            {
                using RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                // Stored as DWORDs, which RestoreSettings reads back through
                // Conversions.ToInteger.
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// Any read or conversion error leaves the designer size unchanged.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                // On first use the key is absent and nothing is applied.
                if (key == null) return;
                // Each missing value falls back on its own default (60, 60, 940, 760); width and
                // height are raised to MinimumSize, e.g. a stored width of 500 becomes 940.
                SetBounds(
                    Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)),
                    Conversions.ToInteger(key.GetValue("FORM_TOP", 60)),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 940)), MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
            }
            catch { }
        }

        // ═════════════════════════════════════════════════════════════════
        //  InitializeComponent – 동적 UI 구성
        // ═════════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // Assigning through the wrapper properties, not the fields, attaches each control's
            // handlers.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            btnCal = new Button();
            cboBuse = new ComboBox();
            txtCust = new TextBox();
            txtCode = new TextBox();
            cboGbvat = new ComboBox();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            Text = "월과세면세매입현황";
            // Same string that Form_FormClosed passes to RemoveMenuTab.
            base.Tag = "FRMSEG014";
            BackColor = Color.FromArgb(240, 242, 248);
            // With scaling off, the pixel coordinates below are used exactly as written.
            base.AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(940, 620);
            base.KeyPreview = true;
            // Initial size that RestoreSettings replaces when stored bounds exist.
            base.Size = new Size(1020, 760);

            // ── ToolStrip ──────────────────────────────────────────────
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // DarkRenderer paints the strip in its flat color instead of the default gradient.
            tsMain.Renderer = new DarkRenderer();
            // Each button gets a white letter icon from Ic on its own background color.
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[]
            {
        btnSearch, new ToolStripSeparator(),
        btnPrint, btnExcel,
        new ToolStripSeparator(),
        btnPrintSetup, btnClose
            });

            // ── 검색 패널 ──────────────────────────────────────────────
            pnlSearch.Dock = DockStyle.Top;
            // 48 pixels fits a header at y 1 (height 22) above inputs at y 23 (height 24), which
            // end at 47.
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // Row: 조회월 — 라벨(y1,h22) / 입력·캘린더(y23,h24)
            AddHdr(pnlSearch, "년월", 2, 1, 116);
            // StyleNum takes x, width, then y; year sits at x 2–50, month at 50–84 and the
            // calendar button at 84–118, filling the 116-wide header.
            StyleNum(txtYY, 2, 48, 23);
            StyleNum(txtMM, 50, 34, 23);
            // Overrides the right alignment StyleNum applies.
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            StyleCal(btnCal, 84, 23);

            // Row: 영업부서
            AddHdr(pnlSearch, "영업부서", 118, 1, 150);
            cboBuse.SetBounds(118, 23, 150, 24);
            // DropDownList blocks free text, so CodeOf and NameOf2 always see one of the loaded
            // "code name" items.
            cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
            cboBuse.Font = _tbFont;
            cboBuse.FlatStyle = FlatStyle.Flat;

            // 매입처
            AddHdr(pnlSearch, "매입처", 268, 1, 280);
            // Name box at x 268–488 and code box at 488–548 share the 280-wide header.
            txtCust.SetBounds(268, 23, 220, 24);
            txtCust.Font = _tbFont;
            txtCust.BorderStyle = BorderStyle.FixedSingle;
            txtCust.BackColor = Color.White;
            txtCust.ImeMode = ImeMode.Hangul; // 한글 입력
            txtCode.SetBounds(488, 23, 60, 24);
            txtCode.Font = _tbFont;
            txtCode.BorderStyle = BorderStyle.FixedSingle;
            // Read-only and out of the Tab order; DoCustSearch fills it and txtCust_TextChanged
            // clears it.
            txtCode.ReadOnly = true;
            txtCode.BackColor = Color.FromArgb(245, 247, 252);
            txtCode.TabStop = false;
            txtCode.TextAlign = HorizontalAlignment.Left;

            // Row: 계산서발행
            AddHdr(pnlSearch, "계산서발행", 548, 1, 120);
            cboGbvat.SetBounds(548, 23, 120, 24);
            cboGbvat.DropDownStyle = ComboBoxStyle.DropDownList;
            cboGbvat.Font = _tbFont;
            cboGbvat.FlatStyle = FlatStyle.Flat;

            // The header labels were already added by AddHdr; only the inputs are added here.
            pnlSearch.Controls.AddRange(new Control[]
            {
        txtYY, txtMM, btnCal,
        cboBuse,
        txtCust, txtCode,
        cboGbvat
            });

            // ── DataGridView ───────────────────────────────────────────
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;

            // 코드/상호/과세/면세/매입합/은행/카드  = 7열
            dgv.Columns.Add(NewCol("코드", 80, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("상호", 200, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("과세", 150, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("면세", 150, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매입합", 150, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("은행", 150, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("카드", 150, ContentAlignment.MiddleRight));

            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is off so the 합계 row stays last; the cells are strings, so sorting would
            // also be textual.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── Status Bar ─────────────────────────────────────────────
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring lets the label take the whole status bar width.
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── Form에 추가 ─────────────────────────────────────────────
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM);
            ResumeLayout(false);
            PerformLayout();
        }

        // ── 컨트롤 생성 헬퍼 ─────────────────────────────────────────────
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // Width is the measured text plus 14 pixels of padding, height fixed at 20.
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        // 헤더 라벨 — 전 폴더 공통 스타일 (자동폭 라벨 X — 고정폭 버튼형)
        // h=22 로 고정 → 인접 입력 컨트롤(y=23, h=24)과 간격 최소화
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // Fixed width and a height of 22 keep the label flush above the inputs at y 23.
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleCal(Button b, int x, int y)
        {
            // The 34-pixel width spans x 84–118, between the month box and the department column.
            b.SetBounds(x, y, 34, 24);
            b.Text = "📅";
            b.Font = new Font("Segoe UI Symbol", 10f);
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Cursor = Cursors.Hand;
            // Kept out of the Tab order so Tab moves between the inputs only.
            b.TabStop = false;
        }

        /// <summary>
        /// Argument order is x, width, y.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Right;
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            // Read-only with no user add or delete rows, so the grid changes only through
            // ProSearch.
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            // 헤더 본문 굴림체 + 셀 세로 중앙 정렬
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // Alternate rows are white too, so only the total row is shaded.
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only MiddleRight and MiddleCenter are mapped; every other ContentAlignment becomes
            // MiddleLeft.
            DataGridViewContentAlignment dgvAlign = align switch
            {
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                _ => DataGridViewContentAlignment.MiddleLeft,
            };
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = dgvAlign,
                    ForeColor = Color.Black,
                },
            };
        }

        // 툴스트립 + 아이콘
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt;
            // AutoSize off keeps every toolbar button at the same 110×32 size.
            b.AutoSize = false;
            b.Size = new Size(110, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;   // 아이콘 좌측 고정
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        private static Image Ic(string letter)
        {
            // The bitmap is 20×20 to match the ToolStrip ImageScalingSize and is returned
            // undisposed, since the button keeps using it.
            var b = new Bitmap(20, 20);
            using var gr = Graphics.FromImage(b);
            gr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            gr.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            // The letter is centered both ways in the full bitmap.
            gr.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return b;
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Only components is disposed here; controls added to Controls are disposed by the
                // base class.
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Empty designer stub; the controls are built in InitializeComponent_Impl.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        // ── 행 모델 ──────────────────────────────────────────────
        private class CustRow
        {
            public string? custcd { get; set; }
            public string? sangho { get; set; }
            public decimal? gw { get; set; }
            public decimal? mn { get; set; }
            public decimal? bk { get; set; }
            public decimal? cd { get; set; }
        }

        /// <summary>
        /// Uses DarkColors so the toolbar background and border are painted in one flat color.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// Begin, middle and end are equal, so the gradient is flat and matches the tsMain and
            /// stBar color.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        // ═══ Designer-safe accessors (auto-generated) ═══
        private ToolStrip tsMain
        {
            // Synchronized accessors lock on the form instance for each get and set.
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _tsMain;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tsMain = value;
            }
        }

        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnSearch;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Detaching from the old button before storing the new one keeps a replaced
                // control from still calling btnSearch_Click.
                if (_btnSearch != null)
                {
                    _btnSearch.Click -= this.btnSearch_Click;
                }

                _btnSearch = value;
                if (_btnSearch != null)
                {
                    _btnSearch.Click += this.btnSearch_Click;
                }
            }
        }

        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrint;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null)
                {
                    _btnPrint.Click -= this.btnPrint_Click;
                }

                _btnPrint = value;
                if (_btnPrint != null)
                {
                    _btnPrint.Click += this.btnPrint_Click;
                }
            }
        }

        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnExcel;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null)
                {
                    _btnExcel.Click -= this.btnExcel_Click;
                }

                _btnExcel = value;
                if (_btnExcel != null)
                {
                    _btnExcel.Click += this.btnExcel_Click;
                }
            }
        }

        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrintSetup;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null)
                {
                    _btnPrintSetup.Click -= this.btnPrintSetup_Click;
                }

                _btnPrintSetup = value;
                if (_btnPrintSetup != null)
                {
                    _btnPrintSetup.Click += this.btnPrintSetup_Click;
                }
            }
        }

        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnClose;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null)
                {
                    _btnClose.Click -= this.btnClose_Click;
                }

                _btnClose = value;
                if (_btnClose != null)
                {
                    _btnClose.Click += this.btnClose_Click;
                }
            }
        }

        private TextBox txtYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtYY;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The year box gets both its Enter-key navigation and the shared select-all on
                // focus.
                if (_txtYY != null)
                {
                    _txtYY.KeyDown -= this.txtYY_KeyDown;
                    _txtYY.Enter -= this.txt_Enter;
                }

                _txtYY = value;
                if (_txtYY != null)
                {
                    _txtYY.KeyDown += this.txtYY_KeyDown;
                    _txtYY.Enter += this.txt_Enter;
                }
            }
        }

        private TextBox txtMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtMM;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMM != null)
                {
                    _txtMM.KeyDown -= this.txtMM_KeyDown;
                    _txtMM.Enter -= this.txt_Enter;
                }

                _txtMM = value;
                if (_txtMM != null)
                {
                    _txtMM.KeyDown += this.txtMM_KeyDown;
                    _txtMM.Enter += this.txt_Enter;
                }
            }
        }

        private Button btnCal
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnCal;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnCal != null)
                {
                    _btnCal.Click -= this.btnCal_Click;
                }

                _btnCal = value;
                if (_btnCal != null)
                {
                    _btnCal.Click += this.btnCal_Click;
                }
            }
        }

        private ComboBox cboBuse
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboBuse;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_cboBuse != null)
                {
                    _cboBuse.KeyDown -= this.cboBuse_KeyDown;
                }

                _cboBuse = value;
                if (_cboBuse != null)
                {
                    _cboBuse.KeyDown += this.cboBuse_KeyDown;
                }
            }
        }

        private TextBox txtCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtCust;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // TextChanged must travel with the control, since it is what clears txtCode when
                // the name changes.
                if (_txtCust != null)
                {
                    _txtCust.KeyDown -= this.txtCust_KeyDown;
                    _txtCust.TextChanged -= this.txtCust_TextChanged;
                    _txtCust.Enter -= this.txt_Enter;
                }

                _txtCust = value;
                if (_txtCust != null)
                {
                    _txtCust.KeyDown += this.txtCust_KeyDown;
                    _txtCust.TextChanged += this.txtCust_TextChanged;
                    _txtCust.Enter += this.txt_Enter;
                }
            }
        }

        private TextBox txtCode
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtCode;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // No handlers: the code box is read-only and only changed from code.
                _txtCode = value;
            }
        }

        private ComboBox cboGbvat
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboGbvat;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // No handlers; the selected text is read only when searching and building the
                // print header.
                _cboGbvat = value;
            }
        }

        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _dgv;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _dgv = value;
            }
        }
    }
}
