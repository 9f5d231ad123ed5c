using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Dapper;
using Microsoft.VisualBasic;
using SylaFen.Core.Data;
using SylaFen.Core.Services;
using SylaFen.Core.Models;

namespace SylaFen
{
    /// <summary>
    /// The form shows monthly taxable and exempt sales per customer, with a sum row. It also saves
    /// its bounds per user and prints or exports the grid with the current conditions.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmSEG013 : Form
    {
        #region Designer members
        private System.ComponentModel.IContainer components;
        private ToolStrip _tsMain; private ToolStripButton _btnSearch, _btnPrint, _btnExcel, _btnPrintSetup, _btnClose;
        private Panel pnlSearch;
        private TextBox _txtYY, _txtMM;
        private Button _btnCal;
        private ComboBox _cboBuse;
        private TextBox _txtCust, _txtCode;
        private ComboBox _cboGbvat;
        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        private ToolStrip tsMain { get => _tsMain; set => _tsMain = value; }
        /// <summary>
        /// Each setter moves its event subscription to the new control, so replacing a control
        /// keeps its handler attached to one instance only.
        /// </summary>
        private ToolStripButton btnSearch { get => _btnSearch; set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; } }
        private ToolStripButton btnPrint { get => _btnPrint; set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; } }
        private ToolStripButton btnExcel { get => _btnExcel; set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; } }
        private ToolStripButton btnPrintSetup { get => _btnPrintSetup; set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; } }
        private ToolStripButton btnClose { get => _btnClose; set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; } }
        private TextBox txtYY { get => _txtYY; set { if (_txtYY != null) { _txtYY.KeyDown -= txtYY_KeyDown; _txtYY.Enter -= txt_Enter; } _txtYY = value; if (_txtYY != null) { _txtYY.KeyDown += txtYY_KeyDown; _txtYY.Enter += txt_Enter; } } }
        private TextBox txtMM { get => _txtMM; set { if (_txtMM != null) { _txtMM.KeyDown -= txtMM_KeyDown; _txtMM.Enter -= txt_Enter; } _txtMM = value; if (_txtMM != null) { _txtMM.KeyDown += txtMM_KeyDown; _txtMM.Enter += txt_Enter; } } }
        private Button btnCal { get => _btnCal; set { if (_btnCal != null) _btnCal.Click -= btnCal_Click; _btnCal = value; if (_btnCal != null) _btnCal.Click += btnCal_Click; } }
        private ComboBox cboBuse { get => _cboBuse; set { if (_cboBuse != null) _cboBuse.KeyDown -= cboBuse_KeyDown; _cboBuse = value; if (_cboBuse != null) _cboBuse.KeyDown += cboBuse_KeyDown; } }
        private TextBox txtCust { get => _txtCust; set { if (_txtCust != null) { _txtCust.KeyDown -= txtCust_KeyDown; _txtCust.TextChanged -= txtCust_TextChanged; _txtCust.Enter -= txt_Enter; } _txtCust = value; if (_txtCust != null) { _txtCust.KeyDown += txtCust_KeyDown; _txtCust.TextChanged += txtCust_TextChanged; _txtCust.Enter += txt_Enter; } } }
        private TextBox txtCode { get => _txtCode; set => _txtCode = value; }
        private ComboBox cboGbvat { get => _cboGbvat; set => _cboGbvat = value; }
        private DataGridView dgv { get => _dgv; set => _dgv = value; }
        #endregion

        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSEG013";
        private bool _formShown;

        public frmSEG013()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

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

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        // ══════════════════════════════════════════════════════════════
        //  Form events
        // ══════════════════════════════════════════════════════════════
        private void Form_Load(object? sender, EventArgs e)
        {
            // This runs in Load, after InitializeComponent_Impl has set MinimumSize, so the
            // restored size can be clamped to it.
            RestoreSettings();
            // 기본 = 당월
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            // Index 0 is blank and means no billing filter. The other labels are sent to the query
            // as they are.
            cboGbvat.Items.AddRange(new object[] { "", "월발행", "일발행", "구간" });
            cboGbvat.SelectedIndex = 0;
            LoadBuse();
        }

        private void Form_Shown(object? sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // A minimized form reports off-screen Left/Top values. Saving them would restore the
            // window out of view.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMSEG013");
        }
        private void Form_Resize(object? sender, EventArgs e)
        {
            // Resize fires while the constructor sets Size and while RestoreSettings calls
            // SetBounds. Skipping those calls keeps them from overwriting the stored bounds.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ══════════════════════════════════════════════════════════════
        //  Keyboard shortcuts
        // ══════════════════════════════════════════════════════════════
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // With KeyPreview on, these keys are handled before the focused control sees them,
                // so the shortcuts work from any field.
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "월과세면세매출현황", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "월과세면세매출현황", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ══════════════════════════════════════════════════════════════
        //  영업부서 ComboBox 로드
        // ══════════════════════════════════════════════════════════════
        private void LoadBuse()
        {
            try
            {
                cboBuse.Items.Clear();
                // The blank first item stands for all departments. It is added before the query,
                // so it remains even if loading fails.
                cboBuse.Items.Add("");
                using var conn = DbHelper.GetMainConnection();
                var rows = conn.Query(
                    @"SELECT RTRIM(code_010) AS cd, RTRIM(name_010) AS nm
                      FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P'
                      ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }).AsList();
                foreach (var r in rows)
                    cboBuse.Items.Add($"{r.cd} {r.nm}");
                cboBuse.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSEG013.LoadBuse", ex); }
        }

        // 그리드 행 DTO
        private class CustRow
        {
            public string? custcd { get; set; }
            public string? sangho { get; set; }
            public decimal? gw { get; set; }
            public decimal? mn { get; set; }
            public decimal? bk { get; set; }
            public decimal? cd { get; set; }
            public decimal? cb { get; set; }
        }

        /// <summary>
        /// The first token of a "code name" item is returned, e.g. "01 Sales" gives "01". Text
        /// without a space is returned whole, and the blank item gives "".
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string s = (cbo.SelectedItem != null ? Convert.ToString(cbo.SelectedItem) : cbo.Text).Trim();
            int i = s.IndexOf(' ');
            return (i > 0 ? s.Substring(0, i) : s).Trim();
        }
        /// <summary>
        /// The text after the first space is returned, e.g. "01 Sales" gives "Sales". Text without
        /// a space gives "".
        /// </summary>
        private static string NameOf2(ComboBox cbo)
        {
            string s = (cbo.SelectedItem != null ? Convert.ToString(cbo.SelectedItem) : cbo.Text).Trim();
            int i = s.IndexOf(' ');
            return (i > 0 ? s.Substring(i + 1) : "").Trim();
        }

        // ══════════════════════════════════════════════════════════════
        //  달력 팝업
        // ══════════════════════════════════════════════════════════════
        private void btnCal_Click(object? sender, EventArgs e) =>
            SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

        // ══════════════════════════════════════════════════════════════
        //  Enter 네비게이션
        // ══════════════════════════════════════════════════════════════
        private void txtYY_KeyDown(object? sender, KeyEventArgs e)
        {
            // SuppressKeyPress stops the Enter key from reaching the text box and producing a
            // beep.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
        }
        private void txtMM_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; cboBuse.Focus(); return; }
            // F3 moves focus back to the previous field, and the other KeyDown handlers follow the
            // same pattern.
            if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
        }
        private void cboBuse_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtCust.Focus(); txtCust.SelectAll(); return; }
            if (e.KeyCode == Keys.F3)
            {
                txtMM.Focus(); txtMM.SelectAll();
                return;
            }
            if (e.KeyCode == Keys.F2) cboBuse.DroppedDown = true;
        }
        private void txtCust_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); return; }
            if (e.KeyCode == Keys.F3) { cboBuse.Focus(); }
        }
        private void txtCust_TextChanged(object? sender, EventArgs e)
        {
            // Any edit to the name invalidates a previously picked code. The query then no longer
            // filters by a customer the text doesn't match.
            txtCode.Text = "";
        }
        private void txt_Enter(object? sender, EventArgs e)
        {
            // SelectAll is deferred with BeginInvoke because a mouse click that gives focus would
            // otherwise reset the selection right after Enter.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ══════════════════════════════════════════════════════════════
        //  매출처 찾기 (CustSearchHelper 표준 패턴)
        // ══════════════════════════════════════════════════════════════
        private void DoCustSearch()
        {
            var q = txtCust.Text.Trim();
            // An empty name does not open the search dialog.
            if (q.Length == 0) { txtCust.Focus(); return; }
            try
            {
                var result = SylaFen.CustSearchHelper.Search(q, "매출처", "", this);
                // A null result clears the code, so no customer filter applies.
                if (result == null) { txtCode.Text = ""; txtCust.Focus(); txtCust.SelectAll(); return; }
                txtCust.Text = result.Sangho;
                txtCode.Text = result.CustCd;
                // A successful pick runs the query at once.
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmSEG013.DoCustSearch", ex); }
        }

        // ══════════════════════════════════════════════════════════════
        //  조회
        // ══════════════════════════════════════════════════════════════
        private void ProSearch()
        {
            // Conversion.Val reads the leading number and ignores the rest, e.g. "2024abc" gives
            // 2024 and "abc" gives 0. A result of 0 fails the range check below. Math.Round uses
            // banker's rounding, so "2.5" gives 2.
            int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            if (yy < 1900 || mm < 1 || mm > 12)
            {
                MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus(); return;
            }
            // Zero-padded to six digits, e.g. yy 2024 and mm 3 give "202403".
            string ym = $"{yy:0000}{mm:00}";
            string buse = CodeOf(cboBuse);
            // The customer filter comes from the code box, not the typed name. The code box only
            // holds a value after a search pick.
            string custCd = txtCode.Text.Trim();
            // The billing filter is the selected label text itself. The blank first item means no
            // filter.
            string gbVat = cboGbvat.Text.Trim();

            try
            {
                Cursor = Cursors.WaitCursor;
                // 그리드 채움 전에 하루매출 recovery 선행
                try
                {
                    using var c0 = DbHelper.GetMainConnection();
                    // Recovery runs before the grid is read so the totals reflect its result. The
                    // date range is built from the year-month, e.g. 2024 and 3 give ST "20240301"
                    // and ED "20240331". It may take up to 300 seconds, and any failure is
                    // swallowed so the query still runs.
                    c0.Execute("EXEC pg_WJ325_recovery @S,@ST,@ED,@U",
                        new { S = AppGlobals.SaupCd, ST = ym + "01", ED = ym + "31", U = AppGlobals.EmpCd }, commandTimeout: 300);
                }
                catch { /* recovery 실패해도 조회는 진행 */ }
                // The matching ResumeLayout is in finally so the grid resumes even when loading
                // throws. Validation returns before this point, so nothing is left suspended.
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                decimal tGw = 0, tMn = 0, tTot = 0, tBk = 0, tCd = 0, tCb = 0;
                int rowCnt = 0;
                // Blank department, customer or billing selections are passed as null instead of
                // empty strings.
                var ledgerQuery = new LedgerQuery
                {
                    Saup = AppGlobals.SaupCd,
                    Ym = ym,
                    Buse = buse.Length > 0 ? buse : null,
                    CustCd = custCd.Length > 0 ? custCd : null,
                    BillGb = gbVat.Length > 0 ? gbVat : null
                };

                // Logged-in sessions read through the API client and others read the database
                // through SalesService. Both loops below build the same eight cells and totals, so
                // a column change must be made in both.
                if (QuatafenApiClient.Instance.IsLoggedIn)
                {
                    // This blocks the UI thread until the API call completes. Any exception
                    // surfaces in the outer catch.
                    var apiRows = QuatafenApiClient.Instance.GetSaleMonthlyTaxExemptSummaryAsync(ledgerQuery)
                        .GetAwaiter().GetResult();

                    foreach (var r in apiRows)
                    {
                        decimal gw = r.gw ?? 0, mn = r.mn ?? 0, bk = r.bk ?? 0,
                            cd = r.cd ?? 0, cb = r.cb ?? 0;
                        // The sales total is taxable plus exempt only. Bank, card and cash-receipt
                        // amounts are shown but not added in, e.g. gw 1000 and mn 200 give 1,200.
                        decimal total = gw + mn;
                        // The "#,##0.##" format keeps up to two decimals and drops trailing zeros,
                        // e.g. 1234.5 shows as "1,234.5" and 1000 as "1,000". Null amounts count
                        // as 0.
                        dgv.Rows.Add((r.custcd ?? "").Trim(), r.sangho ?? "",
                            gw.ToString("#,##0.##"), mn.ToString("#,##0.##"),
                            total.ToString("#,##0.##"),
                            bk.ToString("#,##0.##"), cd.ToString("#,##0.##"), cb.ToString("#,##0.##"));
                        tGw += gw; tMn += mn; tTot += total;
                        tBk += bk; tCd += cd; tCb += cb;
                        rowCnt++;
                    }
                }
                else
                {
                    var svc = new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance));
                    IEnumerable<MonthlyTaxExemptSalesSummaryRow> apiRows = svc.GetMonthlyTaxExemptSummary(ledgerQuery);

                    foreach (var r in apiRows)
                    {
                        decimal gw = r.gw ?? 0, mn = r.mn ?? 0, bk = r.bk ?? 0,
                            cd = r.cd ?? 0, cb = r.cb ?? 0;
                        decimal total = gw + mn;
                        dgv.Rows.Add((r.custcd ?? "").Trim(), r.sangho ?? "",
                            gw.ToString("#,##0.##"), mn.ToString("#,##0.##"),
                            total.ToString("#,##0.##"),
                            bk.ToString("#,##0.##"), cd.ToString("#,##0.##"), cb.ToString("#,##0.##"));
                        tGw += gw; tMn += mn; tTot += total;
                        tBk += bk; tCd += cd; tCb += cb;
                        rowCnt++;
                    }
                }

                // 합계 row
                var sumRow = dgv.Rows[dgv.Rows.Add("", "합계", tGw.ToString("#,##0.##"),
                    tMn.ToString("#,##0.##"), tTot.ToString("#,##0.##"),
                    tBk.ToString("#,##0.##"), tCd.ToString("#,##0.##"), tCb.ToString("#,##0.##"))];
                sumRow.DefaultCellStyle.BackColor = Color.FromArgb(232, 236, 246);
                sumRow.DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
                // The status line uses "#,##0", so fractions are rounded here while the grid keeps
                // up to two decimals.
                lblStatus.Text = $"  조회 완료 — {ym}   매출처 {rowCnt:#,##0}건   과세합 {tGw:#,##0}   면세합 {tMn:#,##0}   매출합 {tTot:#,##0}";
            }
            catch (Exception ex)
            {
                // Rows added before an exception stay in the grid, without the sum row.
                ErrorLogger.Log("frmSEG013.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        private string BuildCond()
        {
            string buse = NameOf2(cboBuse);
            // A blank department prints as "전체".
            string c = $"조회월 : {txtYY.Text}-{txtMM.Text}   영업부서 : {(buse.Length > 0 ? buse : "전체")}";
            if (cboGbvat.Text.Trim().Length > 0) c += "   계산서발행 : " + cboGbvat.Text.Trim();
            // The customer appears in the conditions only when a code was picked, matching the
            // filter ProSearch actually applies.
            if (txtCode.Text.Trim().Length > 0) c += "   매출처 : " + txtCust.Text.Trim();
            return c;
        }

        // ══════════════════════════════════════════════════════════════
        //  버튼 핸들러
        // ══════════════════════════════════════════════════════════════
        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object? sender, EventArgs e) =>
            GridReportHelper.PrintGrid(this, dgv, "월과세면세매출현황", BuildCond());
        private void btnExcel_Click(object? sender, EventArgs e) =>
            GridReportHelper.ExcelExport(this, dgv, "월과세면세매출현황", BuildCond());
        private void btnPrintSetup_Click(object? sender, EventArgs e) =>
            AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e) => Close();

        // ══════════════════════════════════════════════════════════════
        //  폼 크기/위치 저장/복원
        // ══════════════════════════════════════════════════════════════
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens or creates the per-user key. Registry errors are ignored so
                // closing or resizing never fails.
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
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // The defaults apply only when the key exists but a value is missing. With no key,
                // the form keeps the 1100x760 set at construction. Width and height are clamped to
                // the 1020x620 minimum.
                SetBounds(
                    Convert.ToInt32(key.GetValue("FORM_LEFT", 60)),
                    Convert.ToInt32(key.GetValue("FORM_TOP", 60)),
                    Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH", 1020)), MinimumSize.Width),
                    Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
            }
            catch { }
        }

        // ══════════════════════════════════════════════════════════════
        //  UI 생성 (폼 폭 1100 기준)
        // ══════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip(); btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton(); btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); btnCal = new Button();
            cboBuse = new ComboBox(); txtCust = new TextBox(); txtCode = new TextBox(); cboGbvat = new ComboBox();
            dgv = new DataGridView();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            // ── Form ──
            Text = "월과세면세매출현황";
            Tag = "FRMSEG013";
            BackColor = Color.FromArgb(240, 242, 248);
            // Scaling is off, so the pixel coordinates below are used as written at every DPI.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1020, 620);
            KeyPreview = true;
            Size = new Size(1100, 760);

            // ── 툴바 ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnExcel,
                new ToolStripSeparator(), btnPrintSetup, btnClose });

            // ── 검색 패널 (높이 48, 단일행) ──
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 년월 (y=23) — 굴림10 Bold, 높이 24
            AddHdr(pnlSearch, "년월", 2, 1, 116);
            StyleNum(txtYY, 2, 48, 23);
            StyleNum(txtMM, 50, 34, 23);
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            StyleCal(btnCal, 84, 23);

            // 영업부서 (y=23)
            AddHdr(pnlSearch, "영업부서", 118, 1, 150);
            cboBuse.SetBounds(118, 23, 150, 24);
            cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
            cboBuse.Font = _tbFont; cboBuse.FlatStyle = FlatStyle.Flat;

            // 매출처 (y=23)
            AddHdr(pnlSearch, "매출처", 268, 1, 280);
            // The name box (268 to 488) and the read-only code box (488 to 548) together fill the
            // 280-wide customer header.
            txtCust.SetBounds(268, 23, 220, 24); txtCust.Font = _tbFont;
            txtCust.BorderStyle = BorderStyle.FixedSingle; txtCust.BackColor = Color.White;
            txtCust.ImeMode = ImeMode.Hangul;
            txtCode.SetBounds(488, 23, 60, 24); txtCode.Font = _tbFont;
            txtCode.BorderStyle = BorderStyle.FixedSingle; txtCode.ReadOnly = true;
            txtCode.BackColor = Color.FromArgb(245, 247, 252); txtCode.TabStop = false;
            txtCode.TextAlign = HorizontalAlignment.Left;

            // 계산서발행 (y=23) — 폼 폭 1100 전체 활용
            AddHdr(pnlSearch, "계산서발행", 548, 1, 120);
            cboGbvat.SetBounds(548, 23, 120, 24);
            cboGbvat.DropDownStyle = ComboBoxStyle.DropDownList;
            cboGbvat.Font = _tbFont; cboGbvat.FlatStyle = FlatStyle.Flat;

            pnlSearch.Controls.AddRange(new Control[] {
                txtYY, txtMM, btnCal,
                cboBuse, txtCust, txtCode, cboGbvat });

            // ── DataGrid ──
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드", 80, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("상호", 200, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("과세", 140, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("면세", 140, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출합", 140, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("은행", 140, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("카드", 140, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현금영수증", 130, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is disabled so the sum row cannot move away from the bottom.
            foreach (DataGridViewColumn col in dgv.Columns) col.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── StatusBar ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking follows reverse add order. The status bar docks to the bottom first, then
            // the toolbar and search panel take the top, and the grid fills what remains.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            DateInputFormatter.Attach(txtYY, txtMM);
            ResumeLayout(false);
            PerformLayout();
        }

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleCal(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 24); b.Text = "📅"; b.Font = new Font("Segoe UI Symbol", 10f);
            b.FlatStyle = FlatStyle.Flat; b.FlatAppearance.BorderSize = 0;
            b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White; b.Cursor = Cursors.Hand; b.TabStop = false;
        }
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
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = Color.FromArgb(51, 68, 100); h.ForeColor = Color.White;
            h.Font = AppFontManager.GridRowFont(FontStyle.Bold); h.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only right and center alignments are mapped. Any other ContentAlignment becomes
            // MiddleLeft.
            var a = align == ContentAlignment.MiddleRight ? DataGridViewContentAlignment.MiddleRight
                  : align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter
                  : DataGridViewContentAlignment.MiddleLeft;
            var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black };
            return col;
        }
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32); b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }
        private static Image Ic(string letter)
        {
            // The caller owns the returned bitmap.
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias; g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using var f = new Font("굴림", 10f, FontStyle.Bold);
                using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        // ── DarkRenderer ──
        private class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
        /// <summary>
        /// Every gradient and border color is the toolbar background, so the renderer draws a flat
        /// strip.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
