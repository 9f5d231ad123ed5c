/*
 * Shows a read-only summary of two amount columns per account for a date range, with an optional
 * filter code from each of two combo boxes. On load it restores the window bounds from the current
 * user's registry, fills both combos from table WJ010 through Dapper, and sets both dates to
 * today. ProSearch runs from F6, the search button or Enter in cboAcct. It fetches the rows either
 * through the logged-in API client or through a local ExpenseService, fills dgv and the one-row
 * dgvHap, and caches the totals in _jun, _ibTot and _chulTot. Print and Excel export append total
 * and balance rows built from those caches and dgvHap, hand the grid to GridReportHelper, then
 * remove the rows again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using System.Globalization;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen;

namespace SylaFen
{
    /// <summary>
    /// WinForms screen whose controls are built in code by InitializeComponent_Impl, not by the
    /// designer. The control fields are reached through synchronized properties whose setters
    /// attach the event handlers.
    /// </summary>
    [DesignerGenerated]
    public class frmDN2012 : Form
    {
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that holds the four FORM_* bound values written by
        /// SaveSettings and read back by RestoreSettings.
        /// </summary>
        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmDN2012";
        /// <summary>
        /// These indices follow the order in which InitializeComponent_Impl adds the dgv columns:
        /// code, name, the two amount columns, then the memo column.
        /// </summary>
        private const int CCODE = 0;
        private const int CNAME = 1;
        private const int CIB = 2;
        private const int CCHUL = 3;
        private const int CMEMO = 4;
        /// <summary>
        /// Stays false until the Shown event. Form_Resize checks it so that the SetBounds call in
        /// RestoreSettings and the layout passes during loading do not write bounds back to the
        /// registry before the user can move the window.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Holds exactly one row of four figures, which ProSearch overwrites on each search.
        /// AddSumRowsForOutput copies its header texts and cell values into dgv for printing and
        /// export.
        /// </summary>
        private DataGridView dgvHap;
        /// <summary>
        /// These three fields cache the totals of the last successful search. AddSumRowsForOutput
        /// reads _ibTot and _chulTot for the appended total row, so they must be set before any
        /// print or export.
        /// </summary>
        private decimal _jun;
        private decimal _ibTot;
        private decimal _chulTot;

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The components container may be null because InitializeComponent creates none;
                // the null check keeps Dispose from throwing in that case.
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// InitializeComponent_Impl must run before the handlers are attached, because Form_Load
        /// and Form_Shown touch controls that only exist once it has run.
        /// </summary>
        public frmDN2012()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += new EventHandler(Form_Load);
            Shown += new EventHandler(Form_Shown);
            FormClosed += new FormClosedEventHandler(Form_FormClosed);
            Resize += new EventHandler(Form_Resize);
        }

        #region ── 폼 이벤트 ───────────────────────────────
        /// <summary>
        /// Order matters here. The saved bounds are applied first, then the combos are filled (each
        /// ending with its blank entry selected), then the six date boxes are set to today.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // From this point on, Form_Resize is allowed to persist the window bounds.
            _formShown = true;
            txtSTYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are saved only when the window is not minimized, because the Left, Top, Width
            // and Height of a minimized window are not its normal bounds. The tab key passed to
            // RemoveMenuTab is the same string that InitializeComponent_Impl stores in Tag.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMDN2012");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Skips saving before the first Shown event and while minimized, for the same reasons
            // Form_FormClosed gives.
            if (!_formShown || WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }

        /// <summary>
        /// Command keys reach this method before the focused control sees them, so Escape closes
        /// the form and F6 runs a search wherever the focus is. Returning true marks the key as
        /// handled; every other key falls through to the base class.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData != Keys.Escape)
            {
                if (keyData == Keys.F6)
                {
                    ProSearch();
                    return true;
                }
            }
            else
            {
                Close();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Start and end are both set to today, so the default search covers a single day. Each
        /// part is written already zero-padded, for example a month as two digits.
        /// </summary>
        private void InitDefaults()
        {
            DateTime now = DateTime.Now;
            txtSTYY.Text = now.ToString("yyyy");
            txtSTMM.Text = now.ToString("MM");
            txtSTDD.Text = now.ToString("dd");
            txtEDYY.Text = now.ToString("yyyy");
            txtEDMM.Text = now.ToString("MM");
            txtEDDD.Text = now.ToString("dd");
        }

        /// <summary>
        /// A blank entry is added to each combo before querying. If the query throws, the combo
        /// keeps only that entry, and index 0 always exists for the selection below. A blank
        /// selection makes CodeOf return an empty code.
        /// </summary>
        private void LoadCombos()
        {
            cboAcct.Items.Clear();
            cboBuse.Items.Clear();
            cboAcct.Items.Add("");
            cboBuse.Items.Add("");
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // Each item is stored as "code name" with a single space between the parts.
                    // CodeOf relies on this when it takes the text before the first space as the
                    // code. Rows with code 999 are left out of the account list.
                    foreach (var t in conn.Query<(string, string)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='G' AND code_010<>'999' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
                        cboAcct.Items.Add((t.Item1 + " " + t.Item2).Trim());
                    foreach (var t in conn.Query<(string, string)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
                        cboBuse.Items.Add((t.Item1 + " " + t.Item2).Trim());
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN2012.LoadCombos", ex);
            }

            cboAcct.SelectedIndex = 0;
            cboBuse.SelectedIndex = 0;
        }

        /// <summary>
        /// Enter only reaches this handler because the PreviewKeyDown hook in
        /// InitializeComponent_Impl marks Return as an input key. The open drop-down is closed
        /// before searching, and suppressing the key press stops the combo from handling Enter
        /// itself.
        /// </summary>
        private void cboAcct_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return)
                return;
            e.Handled = true;
            e.SuppressKeyPress = true;
            if (cboAcct.DroppedDown)
                cboAcct.DroppedDown = false;
            ProSearch();
        }

        /// <summary>
        /// Builds the condition line passed to print and export. Each date is shown in FmtYmd form,
        /// and an empty combo text is replaced by the fixed fallback word in the string.
        /// </summary>
        private string CondText()
        {
            string s = "조회구간 : " + FmtYmd(StYmd()) + " ~ " + FmtYmd(EdYmd());
            string b = SS(cboBuse.Text);
            string a = SS(cboAcct.Text);
            return s + "    영업부서 : " + (b.Length > 0 ? b : "전체") + "    계정 : " + (a.Length > 0 ? a : "전체");
        }

        /// <summary>
        /// Inserts dashes only into exactly eight-character input, giving yyyy-MM-dd. Any other
        /// length, for example a seven-character value, comes back unchanged.
        /// </summary>
        private static string FmtYmd(string ymd)
        {
            if (ymd.Length != 8)
                return ymd;
            return ymd.Substring(0, 4) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
        }

        /// <summary>
        /// Enter moves the focus through the six date boxes in the order start year, month, day,
        /// then end year, month, day, and selects the text of the next box. From the last box, or
        /// from a sender not in the array (pos is -1), the focus jumps to cboBuse.
        /// </summary>
        private void date_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return)
                return;
            e.SuppressKeyPress = true;
            TextBox[] dateBoxes = new TextBox[6] { txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD };
            int pos = Array.IndexOf(dateBoxes, sender);
            if (pos >= 0 && pos < dateBoxes.Length - 1)
            {
                dateBoxes[pos + 1].Focus();
                dateBoxes[pos + 1].SelectAll();
                return;
            }

            cboBuse.Focus();
        }

        /// <summary>
        /// Returns the part of the combo text before the first space, for example "101 X" gives
        /// "101". Text without a space comes back whole, and blank text gives "". Because the text
        /// is trimmed first, pos is either -1 or greater than 0.
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0)
                return "";
            int pos = t.IndexOf(' ');
            return (pos > 0 ? t.Substring(0, pos) : t).Trim();
        }
        #endregion

        /// <summary>
        /// Each part is trimmed and left-padded with zeros, so a month of "3" becomes "03". Parts
        /// that are too long, or that hold non-digits, produce a string that IsYmd8 rejects.
        /// </summary>
        private string StYmd() => txtSTYY.Text.Trim().PadLeft(4, '0') + txtSTMM.Text.Trim().PadLeft(2, '0') + txtSTDD.Text.Trim().PadLeft(2, '0');
        private string EdYmd() => txtEDYY.Text.Trim().PadLeft(4, '0') + txtEDMM.Text.Trim().PadLeft(2, '0') + txtEDDD.Text.Trim().PadLeft(2, '0');

        #region ── 이벤트 핸들러 ───────────────────────────
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        /// <summary>
        /// The summary rows are appended only for the export and are removed in the finally block,
        /// so dgv returns to the query rows even if the export throws.
        /// </summary>
        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("내보낼 자료가 없습니다.", Text);
                return;
            }

            List<int> added = AddSumRowsForOutput();
            try
            {
                GridReportHelper.ExcelExport(this, dgv, "계정별집계", CondText());
            }
            finally
            {
                RemoveSumRows(added);
            }
        }

        /// <summary>
        /// Uses the same append-then-remove bracket as the Excel export, so the printed page
        /// includes the total and balance rows while the on-screen grid does not keep them.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("인쇄할 자료가 없습니다.", Text);
                return;
            }

            List<int> added = AddSumRowsForOutput();
            try
            {
                GridReportHelper.PrintGrid(this, dgv, "계정별집계", CondText());
            }
            finally
            {
                RemoveSumRows(added);
            }
        }

        private void btnSettings_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);

        private void btnClose_Click(object sender, EventArgs e) => Close();
        #endregion

        #region ── 계정별 수입/지출 집계 ──
        /// <summary>
        /// Validates both dates, then clears dgv and refills it from one summary query. Each row
        /// adds its two amounts to the running totals, with null amounts counted as zero. The
        /// closing balance is the previous balance plus the first total minus the second: for
        /// example 1,000 + 500 - 300 gives 1,200.
        /// </summary>
        private void ProSearch()
        {
            string st = StYmd();
            string ed = EdYmd();
            if (!IsYmd8(st) || !IsYmd8(ed))
            {
                MessageBox.Show("조회일자를 확인하세요.", Text);
                return;
            }

            // An empty string is passed for a combo left on its blank entry.
            string acctCd = CodeOf(cboAcct);
            string buCd = CodeOf(cboBuse);
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                decimal gIb = 0m;
                decimal gChul = 0m;
                decimal jun = 0m;
                var q = new SylaFen.Core.Models.LedgerQuery { Saup = AppGlobals.SaupCd, StartYmd = st, EndYmd = ed, Buse = buCd, AcctCd = acctCd };
                // When the API client reports a login, the async call is waited on synchronously
                // on the UI thread. Otherwise a local service is built on a repository that uses
                // the WinForms connection provider. Both paths return the same result type.
                SylaFen.Core.Models.ExpenseAcctSummaryResult res = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetExpenseAcctSummaryAsync(q).GetAwaiter().GetResult()
                    : new SylaFen.Core.Services.ExpenseService(new SylaFen.Core.Data.ExpenseRepository(WinFormsDbConnectionProvider.Instance)).GetExpenseAcctSummary(q);
                jun = res.PrevBalance;
                foreach (SylaFen.Core.Models.ExpenseAcctRow r in res.Rows)
                {
                    decimal ib = r.ibgum ?? 0m;
                    decimal chul = r.chulgum ?? 0m;
                    // Zero amounts are shown as empty cells because of FmtN, and the memo column
                    // is always left empty.
                    dgv.Rows.Add(SS(r.code), SS(r.name), FmtN(ib), FmtN(chul), "");
                    gIb += ib;
                    gChul += chul;
                }

                txtJun.Text = FmtN(jun);
                txtIbHap.Text = FmtN(gIb);
                txtChulHap.Text = FmtN(gChul);
                txtHun.Text = FmtN(jun + gIb - gChul);
                // These caches are written only when the whole loop succeeds. If an exception is
                // thrown, the grid stays cleared while the summary row and the caches keep the
                // values from the previous search.
                _jun = jun;
                _ibTot = gIb;
                _chulTot = gChul;
                // SetValues fills the first four cells of the row that InitializeComponent_Impl
                // created, in the order of the dgvHap columns.
                dgvHap.Rows[0].SetValues(FmtN(jun), FmtN(gIb), FmtN(gChul), FmtN(jun + gIb - gChul));
                // The row count is formatted with thousands separators, and the two compact date
                // strings are shown as entered.
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}계정  /  {st}~{ed}";
                if (dgv.Rows.Count == 0)
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN2012.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs on success and on error alike, so the grid layout is always resumed and the
                // wait cursor is always cleared.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }
        #endregion

        /// <summary>
        /// Turns null into "" and trims the text, so callers can test Length safely.
        /// </summary>
        private static string SS(string? s) => (s ?? "").Trim();

        /// <summary>
        /// Succeeds only for exactly eight digits that form a real calendar date under the
        /// invariant culture. A month of 13 or a day past the end of its month fails.
        /// </summary>
        private static bool IsYmd8(string s)
        {
            DateTime _;
            return DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }

        /// <summary>
        /// Zero shows as an empty string. Other values get thousands separators and up to two
        /// decimals, so 1234.567 gives "1,234.57", 1000 gives "1,000" and -50 gives "-50".
        /// </summary>
        private static string FmtN(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");

        #region ── 설정 저장/복원 ──────────────────────────
        /// <summary>
        /// CreateSubKey creates the key if it is missing. Every exception is swallowed, so a
        /// registry failure never blocks a resize or a close.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (registryKey == null)
                        return;
                    registryKey.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    registryKey.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    registryKey.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    registryKey.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Finding no key leaves the size set in InitializeComponent_Impl. Missing values fall back
        /// to 40, 40, 1060 and 640. Width and height are raised to at least MinimumSize, so a
        /// stored width of 700 becomes 900; the position is used as stored.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (registryKey == null)
                        return;
                    SetBounds(Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 40)), Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 40)), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1060)), MinimumSize.Width), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 640)), MinimumSize.Height));
                }
            }
            catch
            {
            }
        }
        #endregion

        #region ── UI 코드 ─────────────────────────────────
        /// <summary>
        /// Creates every control, styles it and docks it. Assigning to the button and date-box
        /// properties wires their handlers through the property setters, so these assignments must
        /// come before any user input.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnNew = new ToolStripButton();
            btnSave = new ToolStripButton();
            btnDelete = new ToolStripButton();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnSettings = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtSTYY = new TextBox();
            txtSTMM = new TextBox();
            txtSTDD = new TextBox();
            txtEDYY = new TextBox();
            txtEDMM = new TextBox();
            txtEDDD = new TextBox();
            cboBuse = new ComboBox();
            cboAcct = new ComboBox();
            txtJun = new TextBox();
            txtIbHap = new TextBox();
            txtChulHap = new TextBox();
            txtHun = new TextBox();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            SuspendLayout();
            Text = "계정별집계";
            base.Tag = "FRMDN2012";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(900, 520);
            KeyPreview = true;
            Size = new Size(1060, 640);
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            // Each button gets a generated 20x20 letter icon and a fixed background color. The
            // Excel and close buttons both use the letter X.
            SetTsBtn(btnNew, "입력", Ic("N"), Color.FromArgb(40, 140, 60));
            SetTsBtn(btnSave, "저장", Ic("S"), Color.FromArgb(20, 40, 120));
            SetTsBtn(btnDelete, "삭제", Ic("D"), Color.FromArgb(190, 30, 30));
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings, "설정", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            // These three buttons are shown but disabled, and none of them has a Click handler
            // attached.
            btnNew.Enabled = false;
            btnSave.Enabled = false;
            btnDelete.Enabled = false;
            ToolStripItem[] items = new ToolStripItem[10] { btnNew, btnSave, btnDelete, new ToolStripSeparator(), btnSearch, btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose };
            tsMain.Items.AddRange(items);
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 56;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);
            // Header labels sit at y=1 with a height of 22, and inputs at y=23. The date header
            // spans x 2 to 334, covering the year, month and day boxes for both dates and the
            // tilde label; the next header starts at 334.
            AddHdr(pnlSearch, "경비일", 2, 1, 332);
            StyleNum(txtSTYY, 2, 50, 23);
            StyleNum(txtSTMM, 52, 34, 23);
            StyleNum(txtSTDD, 86, 34, 23);
            pnlSearch.Controls.Add(new Label
            {
                Text = "~",
                Location = new Point(128, 23),
                Size = new Size(16, 24),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = _tbFont
            });
            StyleNum(txtEDYY, 140, 50, 23);
            StyleNum(txtEDMM, 190, 34, 23);
            StyleNum(txtEDDD, 224, 34, 23);
            AddHdr(pnlSearch, "영업부서", 334, 1, 160);
            StyleCbo(cboBuse, 334, 160, 23);
            AddHdr(pnlSearch, "계정", 494, 1, 200);
            StyleCbo(cboAcct, 494, 200, 23);
            cboAcct.MaxDropDownItems = 20;
            // Without this hook the combo would not receive Enter in KeyDown. Setting IsInputKey
            // lets cboAcct_KeyDown run the search.
            cboAcct.PreviewKeyDown += delegate (object s0, PreviewKeyDownEventArgs e0)
            {
                if (e0.KeyCode == Keys.Return)
                {
                    e0.IsInputKey = true;
                }
            };
            cboAcct.KeyDown += new KeyEventHandler(cboAcct_KeyDown);
            // The grid is placed inside the search panel to the right of the combos. The single
            // row added below must exist before ProSearch calls Rows[0].SetValues.
            dgvHap = new DataGridView();
            ConfigGrid(dgvHap, 24);
            dgvHap.SetBounds(694, 1, 566, 50);
            dgvHap.ScrollBars = ScrollBars.None;
            dgvHap.RowHeadersVisible = false;
            dgvHap.ReadOnly = true;
            dgvHap.AllowUserToResizeRows = false;
            dgvHap.Columns.Add(NewCol("전잔고", 139, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("입금합", 139, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("출금합", 139, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("현잔고", 139, ContentAlignment.MiddleRight));
            // The four columns share the width equally through Fill mode, and sorting is turned
            // off so the single row always stays at index 0.
            foreach (DataGridViewColumn col in dgvHap.Columns)
            {
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dgvHap.Rows.Add("", "", "", "");
            dgvHap.Rows[0].DefaultCellStyle.BackColor = Color.FromArgb(232, 236, 246);
            dgvHap.Rows[0].DefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            pnlSearch.Controls.Add(dgvHap);
            pnlSearch.Controls.AddRange(new Control[8] { txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD, cboBuse, cboAcct });
            // These four boxes are placed and then hidden. ProSearch still writes the figures into
            // them, but the visible figures appear in dgvHap.
            StyleMoney(txtJun, 2, 130, 71);
            StyleMoney(txtIbHap, 136, 130, 71);
            StyleMoney(txtChulHap, 270, 130, 71);
            StyleMoney(txtHun, 404, 140, 71);
            TextBox[] hidden = new TextBox[] { txtJun, txtIbHap, txtChulHap, txtHun };
            foreach (TextBox t in hidden)
                t.Visible = false;
            pnlSearch.Controls.AddRange(new Control[4] { txtJun, txtIbHap, txtChulHap, txtHun });
            ConfigGrid(dgv, 24);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드", 80, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("계정명", 280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("수입", 130, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("지출", 130, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("참고사항", 280, ContentAlignment.MiddleLeft));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // With sorting disabled, the rows appended by AddSumRowsForOutput stay at the end, and
            // the indices it returns still point at them when RemoveSumRows runs.
            foreach (DataGridViewColumn col2 in dgv.Columns)
            {
                col2.SortMode = DataGridViewColumnSortMode.NotSortable;
                col2.ReadOnly = true;
            }
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);
            // Docking is applied from the last-added control backwards. stBar and tsMain take the
            // bottom and top edges first, pnlSearch docks under the toolbar, and dgv fills what is
            // left.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// These fonts are shared static instances used by every label, text box and combo styled
        /// here, so they are never disposed per control.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        /// <summary>
        /// Sizes the label to its measured text width plus 14 pixels, at a fixed height of 20.
        /// </summary>
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var l = new Label {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
            };
            Size size = TextRenderer.MeasureText(text, _lblFont);
            l.SetBounds(x, y, size.Width + 14, 20);
            parent.Controls.Add(l);
        }

        /// <summary>
        /// Unlike AddLbl, the width is given by the caller and the height is fixed at 22, so
        /// headers line up with the inputs placed under them.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            parent.Controls.Add(new Label {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle,
                Bounds = new Rectangle(x, y, w, 22)
            });
        }

        /// <summary>
        /// The parameter order is x, width, y, not x, y, width; the calls in
        /// InitializeComponent_Impl follow this order.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Left;
        }

        /// <summary>
        /// Read-only, right-aligned and left out of the tab order; it uses the same x, width, y
        /// parameter order as StyleNum.
        /// </summary>
        private static void StyleMoney(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.TextAlign = HorizontalAlignment.Right;   // 우측정렬
            tb.ReadOnly = true;
            tb.BackColor = Color.FromArgb(245, 247, 252);
            tb.TabStop = false;
        }

        /// <summary>
        /// Appends up to three rows: a total row from _ibTot and _chulTot, a row repeating the
        /// dgvHap headers, and a row copying the dgvHap values. It returns their indices; with five
        /// data rows these are 5, 6 and 7. If an exception is thrown, the rows already added are
        /// still returned so they can be removed.
        /// </summary>
        private List<int> AddSumRowsForOutput()
        {
            List<int> added = new List<int>();
            try
            {
                if (dgv.Rows.Count == 0)
                    return added;
                Color hapBg = Color.FromArgb(232, 236, 246);
                Color janBg = Color.FromArgb(214, 219, 227);
                Font boldF = AppFontManager.GridRowFont(FontStyle.Bold);

                int i = dgv.Rows.Add("", "합계", FmtN(_ibTot), FmtN(_chulTot), "");
                dgv.Rows[i].DefaultCellStyle.BackColor = hapBg;
                dgv.Rows[i].DefaultCellStyle.Font = boldF;
                added.Add(i);
                if (dgvHap != null && dgvHap.Rows.Count > 0 && dgvHap.Columns.Count >= 4)
                {
                    DataGridViewRow r0 = dgvHap.Rows[0];
                    // The balance label goes in the code column, and the four dgvHap header texts
                    // fill the name, both amount and memo columns, so the values row below lines
                    // up under them.
                    int j = dgv.Rows.Add("잔고", dgvHap.Columns[0].HeaderText, dgvHap.Columns[1].HeaderText, dgvHap.Columns[2].HeaderText, dgvHap.Columns[3].HeaderText);
                    dgv.Rows[j].DefaultCellStyle.BackColor = janBg;
                    dgv.Rows[j].DefaultCellStyle.Font = boldF;
                    added.Add(j);
                    int k = dgv.Rows.Add("", r0.Cells[0].Value?.ToString() ?? "", r0.Cells[1].Value?.ToString() ?? "", r0.Cells[2].Value?.ToString() ?? "", r0.Cells[3].Value?.ToString() ?? "");
                    dgv.Rows[k].DefaultCellStyle.BackColor = hapBg;
                    dgv.Rows[k].DefaultCellStyle.Font = boldF;
                    added.Add(k);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN2012.AddSumRowsForOutput", ex);
            }

            return added;
        }

        /// <summary>
        /// The indices are sorted and removed from the highest down, so each removal does not shift
        /// the rows still to be removed. For [5, 6, 7], rows 7, 6 and 5 are removed in that order.
        /// Indices outside the current row range are skipped.
        /// </summary>
        private void RemoveSumRows(List<int> added)
        {
            try
            {
                if (added == null)
                    return;
                added.Sort();
                for (int i = added.Count - 1; i >= 0; i += -1)
                {
                    if (added[i] >= 0 && added[i] < dgv.Rows.Count)
                        dgv.Rows.RemoveAt(added[i]);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN2012.RemoveSumRows", ex);
            }
        }

        /// <summary>
        /// DropDownList means the text can only come from the items, so CodeOf sees either "" or
        /// the "code name" form built in LoadCombos.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int w, int y)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Shared by dgv and dgvHap. It makes the grid read-only with single full-row selection and
        /// no user-added or user-deleted rows, and it uses rowH for the row template height. Each
        /// call assigns the grid a new Font instance.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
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
            DataGridViewCellStyle h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = Color.FromArgb(51, 68, 100);
            h.ForeColor = Color.White;
            h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            h.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>
        /// MiddleCenter and MiddleRight map to the matching grid alignments; any other value,
        /// including MiddleLeft, gives MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var da = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: da = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: da = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn {
                HeaderText = text, Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black }
            };
        }

        /// <summary>
        /// Gives every toolbar button a fixed 92x32 size, with the icon on the left, the text on
        /// the right and white bold text on the given background.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt;
            b.AutoSize = false;
            b.Size = new Size(92, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        /// <summary>
        /// Draws the letter in white, centered on a transparent 20x20 bitmap. The returned bitmap
        /// is not disposed here; it is kept by the button it is assigned to.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10f, FontStyle.Bold))
                {
                    using StringFormat sf = new() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), sf);
                }
            }
            return bmp;
        }

        #region Designer fields
        private IContainer? components;
        /// <summary>
        /// Each field below that carries this attribute is reached through the property of the same
        /// name further down. Assigning through that property is what attaches the event handlers.
        /// </summary>
        [AccessedThroughProperty("tsMain")]
        private ToolStrip? _tsMain;
        [AccessedThroughProperty("btnNew")]
        private ToolStripButton? _btnNew;
        [AccessedThroughProperty("btnSave")]
        private ToolStripButton? _btnSave;
        [AccessedThroughProperty("btnDelete")]
        private ToolStripButton? _btnDelete;
        [AccessedThroughProperty("btnSearch")]
        private ToolStripButton? _btnSearch;
        [AccessedThroughProperty("btnPrint")]
        private ToolStripButton? _btnPrint;
        [AccessedThroughProperty("btnExcel")]
        private ToolStripButton? _btnExcel;
        [AccessedThroughProperty("btnSettings")]
        private ToolStripButton? _btnSettings;
        [AccessedThroughProperty("btnClose")]
        private ToolStripButton? _btnClose;
        private Panel? pnlSearch;
        [AccessedThroughProperty("txtSTYY")]
        private TextBox? _txtSTYY;
        [AccessedThroughProperty("txtSTMM")]
        private TextBox? _txtSTMM;
        [AccessedThroughProperty("txtSTDD")]
        private TextBox? _txtSTDD;
        [AccessedThroughProperty("txtEDYY")]
        private TextBox? _txtEDYY;
        [AccessedThroughProperty("txtEDMM")]
        private TextBox? _txtEDMM;
        [AccessedThroughProperty("txtEDDD")]
        private TextBox? _txtEDDD;
        [AccessedThroughProperty("cboBuse")]
        private ComboBox? _cboBuse;
        [AccessedThroughProperty("cboAcct")]
        private ComboBox? _cboAcct;
        /// <summary>
        /// These four boxes are plain fields with no handlers; they are assigned only in
        /// InitializeComponent_Impl.
        /// </summary>
        private TextBox txtJun;
        private TextBox txtIbHap;
        private TextBox txtChulHap;
        private TextBox txtHun;
        [AccessedThroughProperty("dgv")]
        private DataGridView? _dgv;
        private StatusStrip? stBar;
        private ToolStripStatusLabel? lblStatus;
        /// <summary>
        /// Makes the toolbar background and border one flat color through DarkColors, matching
        /// tsMain.BackColor.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        /// <summary>
        /// Gives the three gradient stops and the border the same color, so the toolbar draws
        /// without a gradient.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
        #endregion

        /// <summary>
        /// This method is empty; InitializeComponent_Impl does the construction that the
        /// constructor relies on.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Synchronized accessors lock on the form instance for each get and set; this setter does
        /// no event wiring.
        /// </summary>
        private ToolStrip? tsMain
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _tsMain; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _tsMain = value; }
        }

        private ToolStripButton? btnNew
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnNew; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btnNew = value; }
        }

        private ToolStripButton? btnSave
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnSave; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btnSave = value; }
        }

        private ToolStripButton? btnDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnDelete; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btnDelete = value; }
        }

        /// <summary>
        /// Detaches btnSearch_Click from the old button before storing the new one and then
        /// attaches it to the new one. Reassigning the same button therefore leaves exactly one
        /// subscription.
        /// </summary>
        private ToolStripButton? btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnSearch; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null)
                    _btnSearch.Click -= new EventHandler(btnSearch_Click);
                _btnSearch = value;
                if (_btnSearch != null)
                    _btnSearch.Click += new EventHandler(btnSearch_Click);
            }
        }

        /// <summary>
        /// Uses the same detach-then-attach pattern for btnPrint_Click, so the print flow with its
        /// temporary sum rows is bound to whichever button is stored.
        /// </summary>
        private ToolStripButton? btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnPrint; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null)
                    _btnPrint.Click -= new EventHandler(btnPrint_Click);
                _btnPrint = value;
                if (_btnPrint != null)
                    _btnPrint.Click += new EventHandler(btnPrint_Click);
            }
        }

        private ToolStripButton? btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnExcel; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null)
                    _btnExcel.Click -= new EventHandler(btnExcel_Click);
                _btnExcel = value;
                if (_btnExcel != null)
                    _btnExcel.Click += new EventHandler(btnExcel_Click);
            }
        }

        private ToolStripButton? btnSettings
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnSettings; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSettings != null)
                    _btnSettings.Click -= new EventHandler(btnSettings_Click);
                _btnSettings = value;
                if (_btnSettings != null)
                    _btnSettings.Click += new EventHandler(btnSettings_Click);
            }
        }

        private ToolStripButton? btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnClose; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null)
                    _btnClose.Click -= new EventHandler(btnClose_Click);
                _btnClose = value;
                if (_btnClose != null)
                    _btnClose.Click += new EventHandler(btnClose_Click);
            }
        }

        /// <summary>
        /// All six date boxes share date_KeyDown, and the order of the array in that handler
        /// decides where Enter moves the focus next.
        /// </summary>
        private TextBox? txtSTYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtSTYY; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtSTYY != null)
                    _txtSTYY.KeyDown -= new KeyEventHandler(date_KeyDown);
                _txtSTYY = value;
                if (_txtSTYY != null)
                    _txtSTYY.KeyDown += new KeyEventHandler(date_KeyDown);
            }
        }

        private TextBox? txtSTMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtSTMM; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtSTMM != null)
                    _txtSTMM.KeyDown -= new KeyEventHandler(date_KeyDown);
                _txtSTMM = value;
                if (_txtSTMM != null)
                    _txtSTMM.KeyDown += new KeyEventHandler(date_KeyDown);
            }
        }

        private TextBox? txtSTDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtSTDD; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtSTDD != null)
                    _txtSTDD.KeyDown -= new KeyEventHandler(date_KeyDown);
                _txtSTDD = value;
                if (_txtSTDD != null)
                    _txtSTDD.KeyDown += new KeyEventHandler(date_KeyDown);
            }
        }

        private TextBox? txtEDYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtEDYY; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEDYY != null)
                    _txtEDYY.KeyDown -= new KeyEventHandler(date_KeyDown);
                _txtEDYY = value;
                if (_txtEDYY != null)
                    _txtEDYY.KeyDown += new KeyEventHandler(date_KeyDown);
            }
        }

        private TextBox? txtEDMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtEDMM; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEDMM != null)
                    _txtEDMM.KeyDown -= new KeyEventHandler(date_KeyDown);
                _txtEDMM = value;
                if (_txtEDMM != null)
                    _txtEDMM.KeyDown += new KeyEventHandler(date_KeyDown);
            }
        }

        private TextBox? txtEDDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtEDDD; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEDDD != null)
                    _txtEDDD.KeyDown -= new KeyEventHandler(date_KeyDown);
                _txtEDDD = value;
                if (_txtEDDD != null)
                    _txtEDDD.KeyDown += new KeyEventHandler(date_KeyDown);
            }
        }

        /// <summary>
        /// No handler is wired here. cboAcct's KeyDown and PreviewKeyDown are attached directly in
        /// InitializeComponent_Impl.
        /// </summary>
        private ComboBox? cboBuse
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _cboBuse; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _cboBuse = value; }
        }

        private ComboBox? cboAcct
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _cboAcct; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _cboAcct = value; }
        }

        /// <summary>
        /// Plain accessors. The grid's handlers are not set up here, and its columns are added once
        /// in InitializeComponent_Impl.
        /// </summary>
        private DataGridView? dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _dgv; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _dgv = value; }
        }
        #endregion
    }
}
