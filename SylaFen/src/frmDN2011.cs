using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// 경비장부 (frmDN2011) — 경비(WJ200) 전표를 일자순으로 조회. ExpenseService.GetExpenseLedger
    /// (API 로그인 시 QuatafenApiClient.GetExpenseLedgerAsync)를 그대로 쓰며, 조건은 계정별집계
    /// (frmDN2012)와 같다: 경비일 구간, 영업부서, 계정.
    /// </summary>
    public class frmDN2011 : Form
    {
        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmDN2011";
        /// <summary>
        /// Set only in Shown. Resize events raised while the form is built and while
        /// RestoreSettings calls SetBounds would otherwise save half-built bounds over the stored
        /// ones.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Totals of the last successful search. btnOutput_Click reuses them for its temporary
        /// total row instead of re-summing the grid.
        /// </summary>
        private decimal _ibTot;
        private decimal _chulTot;

        public frmDN2011()
        {
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += (s, e) => { _formShown = true; txtSTYY.Focus(); };
            // Bounds are not saved while minimized, because Left/Top/Width/Height then describe
            // the minimized window and would be restored on the next open.
            FormClosed += (s, e) => { if (WindowState != FormWindowState.Minimized) SaveSettings(); (MdiParent as frmMain)?.RemoveMenuTab("FRMDN2011"); };
            Resize += (s, e) => { if (_formShown && WindowState != FormWindowState.Minimized) SaveSettings(); };
        }

        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            LoadCombos();
            DateTime now = DateTime.Now;
            // Default range runs from the first of the current month to today.
            txtSTYY.Text = now.ToString("yyyy"); txtSTMM.Text = now.ToString("MM"); txtSTDD.Text = "01";
            txtEDYY.Text = now.ToString("yyyy"); txtEDMM.Text = now.ToString("MM"); txtEDDD.Text = now.ToString("dd");
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F6) { ProSearch(); return true; }
            if (keyData == Keys.Escape) { Close(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void LoadCombos()
        {
            // Index 0 is the blank entry meaning "all". CodeOf returns "" for it and CondText
            // shows 전체.
            cboAcct.Items.Clear();
            cboBuse.Items.Clear();
            cboAcct.Items.Add("");
            cboBuse.Items.Add("");
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // Accounts are WJ010 rows with gubun 'G' except code '999'; sales departments
                    // are gubun 'P'. Each item is "code name", which CodeOf splits on the first
                    // space.
                    foreach (var t in conn.Query<(string, string)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='G' AND code_010<>'999' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
                        cboAcct.Items.Add((t.Item1 + " " + t.Item2).Trim());
                    foreach (var t in conn.Query<(string, string)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
                        cboBuse.Items.Add((t.Item1 + " " + t.Item2).Trim());
                }
            }
            catch (Exception ex)
            {
                // On failure each combo still holds its blank entry, so setting SelectedIndex to 0
                // below cannot go out of range.
                ErrorLogger.Log("frmDN2011.LoadCombos", ex);
            }
            cboAcct.SelectedIndex = 0;
            cboBuse.SelectedIndex = 0;
        }

        /// <summary>
        /// Each part is padded but not checked, e.g. month "3" and day "5" become "03" and "05".
        /// ProSearch validates the result with IsYmd8.
        /// </summary>
        private string StYmd() => txtSTYY.Text.Trim().PadLeft(4, '0') + txtSTMM.Text.Trim().PadLeft(2, '0') + txtSTDD.Text.Trim().PadLeft(2, '0');
        private string EdYmd() => txtEDYY.Text.Trim().PadLeft(4, '0') + txtEDMM.Text.Trim().PadLeft(2, '0') + txtEDDD.Text.Trim().PadLeft(2, '0');

        /// <summary>
        /// Returns the text before the first space, e.g. "511 여비" gives "511". It returns the whole
        /// text when there is no space and "" for the blank entry. The text is trimmed first, so a
        /// found space is never at position 0.
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int pos = t.IndexOf(' ');
            return (pos > 0 ? t.Substring(0, pos) : t).Trim();
        }

        private string CondText()
        {
            string b = SS(cboBuse.Text), a = SS(cboAcct.Text);
            return "조회구간 : " + StYmd() + " ~ " + EdYmd() + "    영업부서 : " + (b.Length > 0 ? b : "전체") + "    계정 : " + (a.Length > 0 ? a : "전체");
        }

        private void ProSearch()
        {
            string st = StYmd();
            string ed = EdYmd();
            // Rejects impossible dates such as month 13 or day 32 before querying. Start after end
            // is not checked here.
            if (!IsYmd8(st) || !IsYmd8(ed))
            {
                MessageBox.Show("조회일자를 확인하세요.", Text);
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.Rows.Clear();
                decimal gIb = 0m, gChul = 0m;
                var q = new SylaFen.Core.Models.LedgerQuery { Saup = AppGlobals.SaupCd, StartYmd = st, EndYmd = ed, Buse = CodeOf(cboBuse), AcctCd = CodeOf(cboAcct) };
                // When logged in to the API the call is awaited synchronously on the UI thread. A
                // null API result is treated as no rows. Otherwise the local ExpenseService query
                // runs with the same LedgerQuery.
                IEnumerable<SylaFen.Core.Models.ExpenseLedgerRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetExpenseLedgerAsync(q).GetAwaiter().GetResult() ?? new List<SylaFen.Core.Models.ExpenseLedgerRow>()
                    : new SylaFen.Core.Services.ExpenseService(new SylaFen.Core.Data.ExpenseRepository(WinFormsDbConnectionProvider.Instance)).GetExpenseLedger(q);
                foreach (var r in rows)
                {
                    // A null amount counts as 0, and FmtN then shows it as blank.
                    decimal ib = r.ibgum ?? 0m;
                    decimal chul = r.chulgum ?? 0m;
                    dgv.Rows.Add(SS(r.ymd), SS(r.manager), SS(r.mname), SS(r.gname), FmtN(ib), FmtN(chul), SS(r.bankno), SS(r.memo));
                    gIb += ib;
                    gChul += chul;
                }
                _ibTot = gIb;
                _chulTot = gChul;
                txtIbHap.Text = FmtN(gIb);
                txtChulHap.Text = FmtN(gChul);
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}건  /  {st}~{ed}";
                if (dgv.Rows.Count == 0)
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN2011.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void btnOutput_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("출력할 자료가 없습니다.", Text);
                return;
            }
            // 합계 행은 출력하는 동안만 붙였다가 뗀다(frmDN2012와 같은 방식).
            int i = dgv.Rows.Add("", "", "", "합계", FmtN(_ibTot), FmtN(_chulTot), "", "");
            // The row index from Rows.Add is removed in finally, so the total row is gone even if
            // export or printing throws. A later search or export never sees it twice.
            try
            {
                // Print and Excel share this handler, and the sender decides which output runs.
                if (sender == btnExcel) GridReportHelper.ExcelExport(this, dgv, "경비장부", CondText());
                else GridReportHelper.PrintGrid(this, dgv, "경비장부", CondText());
            }
            finally
            {
                dgv.Rows.RemoveAt(i);
            }
        }

        private static string SS(string? s) => (s ?? "").Trim();
        private static bool IsYmd8(string s) => DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        /// <summary>
        /// Zero is shown as blank. Otherwise up to two decimals with current-culture grouping, e.g.
        /// 1234.5 gives "1,234.5" and 1000 gives "1,000".
        /// </summary>
        private static string FmtN(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");

        private void SaveSettings()
        {
            try
            {
                using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (registryKey == null) return;
                registryKey.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                registryKey.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                registryKey.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                registryKey.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (registryKey == null) return;
                // Missing values fall back to 40, 40, 1060 x 640. Width and height are never
                // smaller than MinimumSize (900 x 520). The position is not checked against the
                // screen.
                SetBounds(Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 40)), Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 40)), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1060)), MinimumSize.Width), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 640)), MinimumSize.Height));
            }
            catch { }
        }

        #region ── UI 코드 ─────────────────────────────────
        private ToolStrip tsMain;
        private ToolStripButton btnSearch, btnPrint, btnExcel, btnSettings, btnClose;
        private Panel pnlSearch;
        private TextBox txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD, txtIbHap, txtChulHap;
        private ComboBox cboBuse, cboAcct;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton();
            btnSettings = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtSTYY = new TextBox(); txtSTMM = new TextBox(); txtSTDD = new TextBox();
            txtEDYY = new TextBox(); txtEDMM = new TextBox(); txtEDDD = new TextBox();
            txtIbHap = new TextBox(); txtChulHap = new TextBox();
            cboBuse = new ComboBox(); cboAcct = new ComboBox();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            SuspendLayout();
            Text = "경비장부";
            Tag = "FRMDN2011";
            BackColor = Color.FromArgb(240, 242, 248);
            // No DPI scaling, so every position in this form is in fixed pixels.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(900, 520);
            KeyPreview = true;
            Size = new Size(1060, 640);
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings, "설정", Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(140, 30, 30));
            btnSearch.Click += (s, e) => ProSearch();
            btnPrint.Click += btnOutput_Click;
            btnExcel.Click += btnOutput_Click;
            btnSettings.Click += (s, e) => AppGlobals.ShowPrinterSetupDialog(this);
            btnClose.Click += (s, e) => Close();
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose });
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 56;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);
            AddHdr(pnlSearch, "경비일", 2, 1, 258);
            StyleBox(txtSTYY, 2, 50, 23); StyleBox(txtSTMM, 52, 34, 23); StyleBox(txtSTDD, 86, 34, 23);
            pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(122, 23), Size = new Size(16, 24), TextAlign = ContentAlignment.MiddleCenter });
            StyleBox(txtEDYY, 140, 50, 23); StyleBox(txtEDMM, 190, 34, 23); StyleBox(txtEDDD, 224, 34, 23);
            AddHdr(pnlSearch, "영업부서", 262, 1, 160);
            StyleCbo(cboBuse, 262, 160, 23);
            AddHdr(pnlSearch, "계정", 424, 1, 200);
            StyleCbo(cboAcct, 424, 200, 23);
            AddHdr(pnlSearch, "입금합", 630, 1, 130);
            StyleBox(txtIbHap, 630, 130, 23);
            AddHdr(pnlSearch, "출금합", 762, 1, 130);
            StyleBox(txtChulHap, 762, 130, 23);
            foreach (TextBox t in new[] { txtIbHap, txtChulHap }) { t.ReadOnly = true; t.TextAlign = HorizontalAlignment.Right; t.TabStop = false; }
            pnlSearch.Controls.AddRange(new Control[] { txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD, cboBuse, cboAcct, txtIbHap, txtChulHap });
            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor = Color.White;
            dgv.RowHeadersVisible = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            // Column order must match the argument order of dgv.Rows.Add in ProSearch and in the
            // total row of btnOutput_Click.
            AddCol("일자", 100, false); AddCol("부서", 70, false); AddCol("부서명", 140, false); AddCol("계정명", 180, false);
            AddCol("입금", 120, true); AddCol("출금", 120, true); AddCol("계좌", 140, false); AddCol("적요", 260, false);
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            lblStatus.ForeColor = Color.White;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);
            // Docking is laid out from the last added control: stBar at the bottom, tsMain at the
            // top, pnlSearch under it, and dgv fills the rest. Changing this order changes the
            // layout.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }

        private void AddCol(string text, int width, bool right)
        {
            dgv.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = text, Width = width, SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = right ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft }
            });
        }

        private static void AddHdr(Control parent, string text, int x, int y, int w)
        {
            parent.Controls.Add(new Label
            {
                Text = text, AutoSize = false, TextAlign = ContentAlignment.MiddleCenter,
                ForeColor = Color.FromArgb(50, 60, 80), BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle, Bounds = new Rectangle(x, y, w, 22)
            });
        }

        /// <summary>
        /// Parameter order is (x, w, y), unlike SetBounds.
        /// </summary>
        private static void StyleBox(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// DropDownList allows only listed items, so the text always has the "code name" form that
        /// CodeOf expects.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int w, int y)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Color bg)
        {
            b.Text = txt;
            b.AutoSize = false;
            b.Size = new Size(92, 32);
            b.BackColor = bg;
            b.ForeColor = Color.White;
        }
        #endregion
    }
}
