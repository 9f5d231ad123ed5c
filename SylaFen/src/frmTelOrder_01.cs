using System.Data;
using Microsoft.Data.SqlClient;
using Dapper;

using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// 컴퓨터관리 조회 (PC010 테이블)
    /// </summary>
    public class frmTelOrder_01 : Form
    {
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmTelOrder_01";
        private bool _formShown = false;

        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        public frmTelOrder_01()
        {
            InitializeComponent();
            InitializeComponent_Impl();

            this.Load        += Form_Load;
            this.Shown       += Form_Shown;
            this.FormClosed  += Form_FormClosed;
            this.Resize      += Form_Resize;
        }

        // =====================================================================
        // Events
        // =====================================================================
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // Set before the search so that later resizes persist. Shown fires after the form is
            // first displayed, so an empty-result message box appears over a visible form.
            _formShown = true;
            ProSearch();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Only normal-state bounds are saved, so closing while maximized keeps the last normal
            // size in the registry.
            if (this.WindowState == FormWindowState.Normal)
                SaveSettings();
            // The key must match the Tag set in InitializeComponent_Impl, or the host's tab for
            // this form is not removed.
            if (this.MdiParent is frmMain main)
                main.RemoveMenuTab("FRMTELORDER_01");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Load's SetBounds and the first layout both raise Resize; until Shown sets the flag,
            // saving here would overwrite the stored bounds with values not yet restored.
            // Minimized and maximized bounds are never stored.
            if (!_formShown || this.WindowState != FormWindowState.Normal)
                return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // KeyPreview lets these keys reach the form while the grid has focus. keyData includes
            // modifiers, so Shift+F6 falls through to the base handling.
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F9:
                    DoPrint();
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // =====================================================================
        // DB
        // =====================================================================
        private void ProSearch()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // Rows are cleared before the query, so if the query fails the grid stays empty
                // rather than showing stale rows.
                dgv.Rows.Clear();
                int cnt = 0;

                using (var conn = DbHelper.GetMainConnection())
                {
                    var rows = conn.Query<Pc010Row>(
                        "SELECT gubun_010, pcname_010, pcip_010, port_010 FROM PC010 ORDER BY gubun_010, pcname_010").AsList();

                    foreach (var f in rows)
                    {
                        // Values are passed in the same order as the four columns added in
                        // InitializeComponent_Impl.
                        dgv.Rows.Add(
                            FmtGubun(f.gubun_010),
                            SS(f.pcname_010),
                            SS(f.pcip_010),
                            SS(f.port_010));
                        cnt++;
                    }
                }

                // The count is formatted with thousands separators, for example 1234 becomes
                // "1,234".
                lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건";

                if (cnt == 0)
                    MessageBox.Show("등록된 컴퓨터/단말 정보가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmTelOrder_01.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs even when the query throws, so the grid layout and the cursor are always
                // restored.
                dgv.ResumeLayout();
                this.Cursor = Cursors.Default;
            }
        }

        // =====================================================================
        // Toolbar
        // =====================================================================
        private void btnSearch_Click(object sender, EventArgs e)      => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e)        => DoPrint();

        private void btnExcel_Click(object sender, EventArgs e)
        {
            // Export and print are refused on an empty grid before any helper is called.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("내보낼 자료가 없습니다.", this.Text);
                return;
            }
            GridReportHelper.ExcelExport(this, dgv, "컴퓨터관리");
        }

        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e)      => Close();

        private void DoPrint()
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("인쇄할 자료가 없습니다.", this.Text);
                return;
            }
            GridReportHelper.PrintGrid(this, dgv, "컴퓨터관리");
        }

        // =====================================================================
        // Helpers
        // =====================================================================
        private static string FmtGubun(decimal? v) => v == null ? "" : ((long)Math.Round(v.Value)).ToString();
        /// <summary>
        /// A null becomes empty, and padding from fixed-width columns is trimmed.
        /// </summary>
        private static string SS(string? s) => (s ?? "").Trim();

        /// <summary>
        /// Dapper maps columns to these properties by name, so they must keep the same names as the
        /// SELECT list in ProSearch.
        /// </summary>
        private sealed class Pc010Row
        {
            public decimal? gubun_010 { get; set; }
            public string? pcname_010 { get; set; }
            public string? pcip_010 { get; set; }
            public string? port_010 { get; set; }
        }

        private void SaveSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT",   this.Left,   RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    this.Top,    RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  this.Width,  RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;

                // The defaults apply only when the key exists but a value is missing. With no key
                // at all, the 900x600 size from InitializeComponent_Impl stays.
                int left   = Convert.ToInt32(key.GetValue("FORM_LEFT",   40));
                int top    = Convert.ToInt32(key.GetValue("FORM_TOP",    40));
                // Width and height are clamped to MinimumSize (720x480), which is set in
                // InitializeComponent_Impl before Load runs. A stored width of 500 restores as
                // 720. Left and top are not clamped.
                int width  = Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH",  900)), MinimumSize.Width);
                int height = Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 560)), MinimumSize.Height);

                this.SetBounds(left, top, width, height);
            }
            catch { }
        }

        // =====================================================================
        // Controls
        // =====================================================================
        private void InitializeComponent_Impl()
        {
            this.tsMain = new ToolStrip();
            this.btnSearch = new ToolStripButton();
            this.btnPrint = new ToolStripButton();
            this.btnExcel = new ToolStripButton();
            this.btnPrintSetup = new ToolStripButton();
            this.btnClose = new ToolStripButton();

            this.btnSearch.Click     += btnSearch_Click;
            this.btnPrint.Click      += btnPrint_Click;
            this.btnExcel.Click      += btnExcel_Click;
            this.btnPrintSetup.Click += btnPrintSetup_Click;
            this.btnClose.Click      += btnClose_Click;

            this.dgv = new DataGridView();

            this.stBar = new StatusStrip();
            this.lblStatus = new ToolStripStatusLabel();

            this.SuspendLayout();

            this.Text = "컴퓨터관리";
            // This Tag is the same key that Form_FormClosed passes to RemoveMenuTab.
            this.Tag = "FRMTELORDER_01";
            this.BackColor = Color.FromArgb(240, 242, 248);
            // With no auto-scaling, the sizes here and the bounds saved to the registry are plain
            // pixels.
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(720, 480);
            this.KeyPreview = true;
            this.Size = new Size(900, 600);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            // The icons are drawn at 16x16 and are scaled up to this size.
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();

            ToolBarHelper.SetTsBtn(btnSearch,     "조회(F6)",  DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnPrint,      "인쇄(F9)",  DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel,      "엑셀",      DrawIcon_Excel(),  ToolBarHelper.TbColorExcel);
            // The print-setup button reuses the print icon and is told apart by its text and
            // colour.
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정",      DrawIcon_Print(),  ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose,      "종료(ESC)", DrawIcon_Close(),  ToolBarHelper.TbColorClose);

            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(),
                btnClose
            });

            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor    = Color.White;
            dgv.BorderStyle        = BorderStyle.None;
            dgv.RowHeadersVisible  = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.AllowUserToResizeRows = false;
            dgv.ReadOnly = true;
            dgv.MultiSelect = false;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.Font = new Font("굴림", 10, FontStyle.Bold);
            dgv.GridColor = Color.FromArgb(210, 215, 230);
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 30;
            dgv.RowTemplate.Height = 26;

            var hdrStyle = dgv.ColumnHeadersDefaultCellStyle;
            hdrStyle.BackColor = Color.FromArgb(51, 68, 100);
            hdrStyle.ForeColor = Color.White;
            hdrStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hdrStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
            dgv.DefaultCellStyle.ForeColor = Color.Black;

            dgv.Columns.Add(NewCol("구분"    , 90  , DataGridViewContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("컴퓨터명", 220 , DataGridViewContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("IP주소"  , 200 , DataGridViewContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("포트번호", 130 , DataGridViewContentAlignment.MiddleLeft));

            foreach (DataGridViewColumn col in dgv.Columns)
            {
                // Sorting is disabled, so rows keep the ORDER BY gubun_010, pcname_010 order from
                // the query.
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.ReadOnly = true;
            }

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // The docked controls are laid out in reverse of the order they are added. The fill
            // grid is added first so it is laid out last and takes only the space left by the
            // toolbar and the status bar.
            this.Controls.Add(dgv);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);

            GridStyleHelper.Apply(dgv);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width,
            DataGridViewContentAlignment align)
        {
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = align,
                    ForeColor = Color.Black
                }
            };
        }

        private Image DrawIcon_Search()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 2f);
            g.DrawEllipse(p, 1, 1, 9, 9);
            g.DrawLine(p, 9, 9, 14, 14);
            return bmp;
        }

        private Image DrawIcon_Print()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 1.5f);
            g.DrawRectangle(p, 3, 2, 9, 4);
            g.DrawRectangle(p, 1, 6, 13, 6);
            g.DrawRectangle(p, 4, 9, 7, 5);
            return bmp;
        }

        private Image DrawIcon_Excel()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 1.5f);
            g.DrawRectangle(p, 2, 2, 11, 11);
            g.DrawLine(p, 4, 4, 11, 11);
            g.DrawLine(p, 11, 4, 4, 11);
            return bmp;
        }

        private Image DrawIcon_Close()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var p = new Pen(Color.White, 2f);
            g.DrawLine(p, 3, 3, 12, 12);
            g.DrawLine(p, 12, 3, 3, 12);
            return bmp;
        }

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

        private void InitializeComponent()
        {
        }
    }
}
