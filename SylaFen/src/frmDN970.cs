/*
 * A WinForms MDI child form that shows, for one year and month, whether each day's settlement is
 * closed, and lets the user close or reopen a single day. A search reads the rows through the API
 * client when it is logged in and through the local sales service otherwise, then fills a
 * three-column read-only grid. Clicking a row copies its date into the year, month and day boxes.
 * The two close buttons act on that date: they update or insert one WJ970 row and then search
 * again. The window's position and size are kept under the current user's registry key, and F6
 * searches while Escape closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using SylaFen.Contracts;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmDN970 : Form
    {
        /// <summary>
        /// These three controls are created at field initialisation, unlike the others. The day box
        /// is read only when a day is closed or reopened, because the search uses the year and
        /// month alone.
        /// </summary>
        private readonly TextBox txtSTDD = new TextBox();
        private readonly Button btnMagam = new Button();
        private readonly Button btnUnmagam = new Button();
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER that holds this form's left, top, width and
        /// height.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN970";

        /// <summary>
        /// Set to true in Form_Shown. Until then Form_Resize does not save, so the resize events
        /// raised when RestoreSettings applies bounds during Load write nothing back.
        /// </summary>
        private bool _formShown;
        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnSettings;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtSTYY;
        private TextBox txtSTMM;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        public frmDN970()
        {
            // InitializeComponent has no body. Every control is built in InitializeComponent_Impl,
            // which must run before the event handlers below can touch those controls.
            InitializeComponent();
            InitializeComponent_Impl();
            base.Load += Form_Load;
            base.Shown += Form_Shown;
            base.FormClosed += Form_FormClosed;
            base.Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // If no registry key exists, the 720x600 size set in InitializeComponent_Impl stays in
            // place.
            RestoreSettings();
            // Each time the form loads, the year, month and day boxes are reset to today's date.
            InitDefaults();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtSTYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Geometry is not saved while the form is minimised, so the minimised bounds never
            // replace the normal ones.
            if (base.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (base.MdiParent as frmMain)?.RemoveMenuTab("FRMDN970");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || base.WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // KeyPreview is on, so Escape and F6 are handled here before the focused control sees
            // them. Returning true stops any further processing of the key.
            if (keyData == Keys.Escape)
            {
                base.Close();
                return true;
            }
            if (keyData == Keys.F6)
            {
                ProSearch();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDefaults()
        {
            DateTime d = DateTime.Now;
            txtSTYY.Text = d.ToString("yyyy");
            txtSTMM.Text = d.ToString("MM");
            txtSTDD.Text = d.ToString("dd");
        }

        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves from year to month to day. For example, Enter in the month box (index 1)
            // focuses and selects the day box.
            if (e.KeyCode != Keys.Return)
                return;
            // Suppressing the key press stops the Enter from also reaching the text box as input.
            e.SuppressKeyPress = true;
            TextBox[] ctls = new TextBox[] { txtSTYY, txtSTMM, txtSTDD };
            int i = Array.IndexOf(ctls, sender);
            // Enter in the day box (the last index), or from a sender not in the array (index -1),
            // runs the search instead of moving focus.
            if (i >= 0 && i < ctls.Length - 1)
            {
                ctls[i + 1].Focus();
                ctls[i + 1].SelectAll();
            }
            else
            {
                ProSearch();
            }
        }

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("인쇄할 자료가 없습니다.", Text);
                return;
            }
            // The report title ends with the yyyyMM value now typed, e.g. "정산마감확인 202405". That
            // value may differ from the month shown in the grid if the boxes were edited after
            // searching.
            GridReportHelper.PrintGrid(this, dgv, "정산마감확인 " + AcYm());
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("내보낼 자료가 없습니다.", Text);
                return;
            }
            GridReportHelper.ExcelExport(this, dgv, "정산마감확인 " + AcYm());
        }

        private void btnSettings_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);

        private void btnClose_Click(object sender, EventArgs e) => base.Close();

        // 일자별 마감여부 조회 (월 전체)
        private void ProSearch()
        {
            // Only the year and month are used here. IsYm6 rejects values such as "202413" before
            // anything in the grid is cleared.
            string ym = AcYm();
            if (!IsYm6(ym))
            {
                MessageBox.Show("조회 년월을 확인하세요.", Text);
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended while the rows are added one by one, and resumed in the
                // finally block even if loading fails.
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                // When logged in, the async API call is waited on synchronously on the UI thread.
                // Otherwise the local repository chain is used. Both receive a LedgerQuery that
                // carries only Ym.
                var rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetSaleDayCloseStatusAsync(new LedgerQuery { Ym = ym }).GetAwaiter().GetResult()
                    : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetDayCloseStatus(new LedgerQuery { Ym = ym });
                foreach (DayCloseStatusRow x in rows)
                {
                    // A null Magam counts as 0. Any value of 1 or more shows "마감" in column 1 with
                    // dark red text, and anything else leaves that cell blank.
                    int mg = x.Magam.GetValueOrDefault(0);
                    int idx = dgv.Rows.Add(SS(x.Ymd), mg >= 1 ? "마감" : "", SS(x.SysUpdate));
                    if (mg >= 1)
                        dgv.Rows[idx].Cells[1].Style.ForeColor = Color.FromArgb(180, 30, 30);
                }
                // For example, ym "202405" with 31 rows gives "  조회 완료 — 31건  /  2024-05".
                lblStatus.Text = $"  조회 완료 — {rows.Count:#,##0}건  /  {ym.Substring(0, 4)}-{ym.Substring(4, 2)}";
                if (rows.Count == 0)
                    MessageBox.Show("조회 데이터가 없습니다.", Text);
            }
            catch (Exception ex)
            {
                // Any failure from either data source is logged under this method's name and shown
                // to the user. The grid is left with whatever rows were added before the error.
                ErrorLogger.Log("frmDN970.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // 정산마감(1) / 해제(0) — 단건 UPSERT
        private void SetDayClose(int magam)
        {
            // The target date is built as year + month + day padded to two digits. For example,
            // "2024", "5" and "3" give "20240503", and an empty day box becomes "00".
            string ymd = AcYm() + txtSTDD.Text.Trim().PadLeft(2, '0');
            // Both the month and the full date are checked, so "20240230" or a "00" day is
            // rejected and focus goes back to the day box.
            if (!IsYm6(ymd.Substring(0, 6)) || !DateTime.TryParseExact(ymd, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _))
            {
                MessageBox.Show("일자를 확인하세요.", Text);
                txtSTDD.Focus();
                return;
            }
            string ymdS = ymd.Substring(0, 4) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
            // No is the default button, and any answer other than Yes cancels. The close prompt
            // warns that sales, purchase and collection slips on a closed date cannot be edited.
            if (MessageBox.Show(
                magam == 1
                    ? ymdS + " 일자를 정산마감 하겠습니까?" + Environment.NewLine + "(마감된 일자는 매출·매입·수금 등 전표를 고칠 수 없습니다)"
                    : ymdS + " 일자의 정산마감을 해제 하겠습니까?",
                Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            try
            {
                Cursor = Cursors.WaitCursor;
                // The connection comes from DbHelper rather than the search's data providers, and
                // it is disposed when the block ends.
                using (var conn = DbHelper.GetMainConnection())
                {
                    // The UPDATE runs first. Style 20 of CONVERT stores the server's current time
                    // as text in the form yyyy-mm-dd hh:mi:ss. The employee code is bound as @U.
                    int cnt = conn.Execute(
                        "UPDATE WJ970 SET magam_970=@M, sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) WHERE ymd_970=@Y",
                        new { M = magam, U = AppGlobals.EmpCd, Y = ymd });
                    // Zero affected rows means no row exists yet for this date, so an INSERT
                    // creates one with the flag, the user and all three timestamps set to the
                    // current server time.
                    if (cnt <= 0)
                    {
                        conn.Execute(
                            "INSERT INTO WJ970 (ymd_970, magam_970, sys_user, sys_insert, sys_update, sys_delete) VALUES (@Y, @M, @U, CONVERT(varchar(50),CAST(GETDATE() AS datetime),20), CONVERT(varchar(50),CAST(GETDATE() AS datetime),20), CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))",
                            new { Y = ymd, M = magam, U = AppGlobals.EmpCd });
                    }
                }
                // Writes an info entry such as "정산마감 20240503 by " followed by the employee code.
                ErrorLogger.LogInfo("DAYCLOSE", $"{(magam == 1 ? "정산마감" : "마감해제")} {ymd} by {AppGlobals.EmpCd}");
                // The search runs again for the month now in the boxes, so the grid shows the new
                // flag before the confirmation message appears.
                ProSearch();
                MessageBox.Show(magam == 1 ? "정상적으로 마감 되었습니다." : "정상적으로 해제 되었습니다.", Text);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN970.SetDayClose", ex);
                MessageBox.Show((magam == 1 ? "마감" : "해제") + " 오류: " + ex.Message, Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // 행 선택 → 일자 필드 채움 (이후 마감/해제 대상)
            if (e.RowIndex < 0)
                return;
            // The date cell is expected to look like "2024-05-03": the year is read at 0, the
            // month at 5 and the day at 8. Values shorter than 10 characters leave the boxes
            // unchanged.
            string d = SS(Conversions.ToString(dgv.Rows[e.RowIndex].Cells[0].Value));
            if (d.Length >= 10)
            {
                txtSTYY.Text = d.Substring(0, 4);
                txtSTMM.Text = d.Substring(5, 2);
                txtSTDD.Text = d.Substring(8, 2);
            }
        }

        /// <summary>
        /// Builds yyyyMM from the boxes, padding each part with zeros. For example, year "2024" and
        /// month "5" give "202405".
        /// </summary>
        private string AcYm() => txtSTYY.Text.Trim().PadLeft(4, '0') + txtSTMM.Text.Trim().PadLeft(2, '0');

        /// <summary>
        /// Null becomes an empty string, and every grid value is trimmed.
        /// </summary>
        private static string SS(string? s) => (s ?? "").Trim();

        /// <summary>
        /// Adds day "01" and parses the result exactly as yyyyMMdd with the invariant culture, so
        /// it checks both the year digits and a month from 01 to 12.
        /// </summary>
        private static bool IsYm6(string s) =>
            DateTime.TryParseExact(s + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);

        /// <summary>
        /// CreateSubKey opens the key or creates it. Each value is written as a DWORD, and any
        /// registry error is swallowed so saving never interrupts the form.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                using RegistryKey? key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", base.Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", base.Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", base.Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", base.Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// Missing values fall back to 720x600 at (40,40). Width and height are raised to at least
        /// MinimumSize (560x460), and any error leaves the current bounds in place.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using RegistryKey? key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                int width = Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 720)), base.MinimumSize.Width);
                int height = Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 600)), base.MinimumSize.Height);
                base.SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)), Conversions.ToInteger(key.GetValue("FORM_TOP", 40)), width, height);
            }
            catch { }
        }

        // ══════════════════════════════════════════════════════════════════════
        //  UI INITIALISATION
        // ══════════════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // Click and KeyDown handlers are attached as each control is created. txtSTDD already
            // exists as a field, so its KeyDown is attached further down.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnSearch.Click += btnSearch_Click;
            btnPrint = new ToolStripButton();
            btnPrint.Click += btnPrint_Click;
            btnExcel = new ToolStripButton();
            btnExcel.Click += btnExcel_Click;
            btnSettings = new ToolStripButton();
            btnSettings.Click += btnSettings_Click;
            btnClose = new ToolStripButton();
            btnClose.Click += btnClose_Click;
            pnlSearch = new Panel();
            txtSTYY = new TextBox();
            txtSTYY.KeyDown += date_KeyDown;
            txtSTMM = new TextBox();
            txtSTMM.KeyDown += date_KeyDown;
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            base.SuspendLayout();

            this.Text = "정산마감확인";
            // This tag matches the name Form_FormClosed passes to RemoveMenuTab.
            this.Tag = "FRMDN970";
            this.BackColor = Color.FromArgb(240, 242, 248);
            base.AutoScaleMode = AutoScaleMode.None;
            base.MinimumSize = new Size(560, 460);
            // Needed so that ProcessCmdKey and the form-level key handling see Escape and F6
            // first.
            base.KeyPreview = true;
            base.Size = new Size(720, 600);

            // ── Toolbar ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            // Each toolbar icon is a white letter drawn by Ic on a 20x20 bitmap.
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings, "설정", Ic("I"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose });

            // ── Search panel: [일자 yyyy|MM|dd] [정산마감 해제][정산마감] ──
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            AddHdr(pnlSearch, "일자 (조회는 년월)", 2, 1, 136);
            StyleNum(txtSTYY, 2, 23, 56);
            StyleNum(txtSTMM, 58, 23, 40);
            StyleNum(txtSTDD, 98, 23, 40);
            txtSTYY.TextAlign = HorizontalAlignment.Center;
            txtSTMM.TextAlign = HorizontalAlignment.Center;
            txtSTDD.TextAlign = HorizontalAlignment.Center;
            txtSTYY.MaxLength = 4;
            txtSTMM.MaxLength = 2;
            txtSTDD.MaxLength = 2;
            txtSTDD.KeyDown += date_KeyDown;

            // The reopen button sends flag 0 and the close button sends flag 1 to SetDayClose.
            // They sit side by side to the right of the date boxes, at x 142 and x 262.
            foreach (var (b, label, bg, x, flag) in new (Button btn, string label, Color bg, int x, int flag)[] {
                (btnUnmagam, "정산마감 해제", Color.FromArgb(120, 90, 40), 142, 0),
                (btnMagam, "정산마감", Color.FromArgb(180, 30, 30), 262, 1) })
            {
                b.Text = label;
                b.SetBounds(x, 1, 116, 46);
                b.FlatStyle = FlatStyle.Flat;
                b.FlatAppearance.BorderSize = 0;
                b.BackColor = bg;
                b.ForeColor = Color.White;
                b.Font = new Font("굴림", 10f, FontStyle.Bold);
                b.TabStop = false;
                // Each button's handler captures its own flag value.
                int f = flag;
                b.Click += (s2, e2) => SetDayClose(f);
            }
            pnlSearch.Controls.AddRange(new Control[] { txtSTYY, txtSTMM, txtSTDD, btnUnmagam, btnMagam });

            // ── Grid ──
            ConfigGrid(dgv, 24);
            dgv.Dock = DockStyle.Fill;
            // The column order matches the values added in ProSearch. Index 0 is the date read by
            // dgv_CellClick, and index 1 is the close cell that gets coloured.
            dgv.Columns.Add(NewCol("일자", 130, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("마감여부", 100, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("최종처리", 200, ContentAlignment.MiddleLeft));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            dgv.CellClick += dgv_CellClick;
            // Sorting is turned off and every column is read-only, so the grid stays in the order
            // returned by the data source.
            foreach (DataGridViewColumn col2 in dgv.Columns)
            {
                col2.SortMode = DataGridViewColumnSortMode.NotSortable;
                col2.ReadOnly = true;
            }

            // ── StatusBar ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── Child controls — add in proper Z-order ──
            base.Controls.Add(dgv);
            base.Controls.Add(pnlSearch);
            base.Controls.Add(tsMain);
            base.Controls.Add(stBar);

            base.ResumeLayout(false);
            base.PerformLayout();
        }

        // ── UI helpers ─────────────────────────────────────────────────────────
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        private void AddLbl(Control parent, string text, int x, int y)
        {
            // The label is 14 pixels wider than its measured text and 20 pixels high, and it is
            // added straight to the parent.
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
            // Unlike AddLbl, the width is set by the caller and the height is fixed at 22.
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

        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            // The text is left-aligned here, so callers that want centred text must set it after
            // this call, as the date boxes do.
            tb.TextAlign = HorizontalAlignment.Left;
        }

        /// <summary>
        /// Turns the grid into a single-selection, read-only list with a dark header row and light
        /// alternating rows. rowH sets each new row's height.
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
            DataGridViewCellStyle ch = g.ColumnHeadersDefaultCellStyle;
            ch.BackColor = Color.FromArgb(51, 68, 100);
            ch.ForeColor = Color.White;
            ch.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            ch.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only MiddleCenter and MiddleRight are mapped. Any other ContentAlignment becomes
            // MiddleLeft.
            var a = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
            };
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt;
            b.AutoSize = false;
            // AutoSize is off, so every button is 96x32 whatever its text, with the icon on the
            // left and the text on the right.
            b.Size = new Size(96, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        private static Image Ic(string letter)
        {
            // A new bitmap is made on each call and handed to the caller. Only the Graphics, Font
            // and StringFormat are disposed here.
            var bmp = new Bitmap(20, 20);
            using Graphics g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), sf);
            return bmp;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // components is disposed only during explicit disposal and only when it was set.
                // The base form is always disposed through the finally block.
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

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Supplies DarkColors to the professional renderer, so the toolbar is painted in the
            /// same dark blue as the status bar.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// Begin, middle, end and border all use the same colour, which removes the default
            /// gradient and border contrast.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
