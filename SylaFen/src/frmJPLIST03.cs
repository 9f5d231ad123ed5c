using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// 상품조회 (FRMJPLIST03) — 품명/정렬 조건으로 상품 목록과 선택한 단가등급(A~H)의 박스가·낱개가를 조회.
    /// FixGrade 가 주어지면(자사몰 frmGAJPLIST03: 로그인 판매등급) 등급을 고정하고 선택을 잠금.
    /// </summary>
    public class frmJPLIST03 : Form
    {
        private const string REG_ROOT_BASE = "SOFTWARE\\QUATAFEN\\SETTINGS\\";
        private static readonly string[] DAN_NAMES = { "A", "B", "C", "D", "E", "F", "G", "H" };

        private bool _formShown;

        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtSearch;
        private ComboBox cboDan;
        private ComboBox cboStopGb;
        private RadioButton optSortName;
        private RadioButton optSortCode;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>고정 단가등급(A~H 한 글자). 비었거나 등급이 아니면 단가를 보이지 않음.</summary>
        internal string FixGrade { get; set; }

        /// <summary>메뉴 탭/설정 키. 파생 화면이 자기 프로그램 ID 로 바꾼다.</summary>
        protected virtual string MenuTag => "FRMJPLIST03";

        public frmJPLIST03()
        {
            // InitializeComponent is empty. InitializeComponent_Impl builds every control and
            // wires its events, so it must run before the form events are hooked.
            InitializeComponent();
            InitializeComponent_Impl();
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            cboStopGb.Items.AddRange(new object[] { "", "거래", "중단" });
            // Index 1 is 거래, so the list opens filtered to it. The blank first entry sends an
            // empty StopGb and is left out of the printed condition.
            cboStopGb.SelectedIndex = 1; // 기본 '거래'

            cboDan.Items.AddRange(DAN_NAMES);
            // Null leaves the grade free and starts it at A. Any non-null value, even a blank one,
            // locks the combo, so FixGrade has to be set before the form loads.
            if (FixGrade != null)
            {
                // 고정 등급: 유효한 등급이면 그 등급, 아니면 선택 없음(단가 비표시). 어느 쪽이든 바꿀 수 없음.
                cboDan.SelectedIndex = Array.IndexOf(DAN_NAMES, FixGrade.Trim().ToUpperInvariant());
                cboDan.Enabled = false;
            }
            else cboDan.SelectedIndex = 0;
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtSearch.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Minimized bounds are not saved, so the next open does not restore a collapsed
            // window.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(MenuTag);
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Resize also fires while RestoreSettings sets the bounds during Load. Waiting for
            // Shown keeps that from writing the bounds back. A minimized window's position is not
            // its normal one, so it is skipped.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // These keys are handled at form level before the focused control sees them.
                // Returning true stops them here, and other keys go to the base handling.
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, this.Text, BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, this.Text, BuildCond(), ""); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        private void ProSearch()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // The grid is cleared before the query, so a failed query leaves it empty instead
                // of showing the previous result.
                dgv.Rows.Clear();
                var query = new GaItemQuery
                {
                    Kw = txtSearch.Text.Trim(),
                    StopGb = cboStopGb.Text.Trim(),
                    SortByCode = optSortCode.Checked,
                };
                // A logged-in API client fetches the list through the service; otherwise it is
                // read from the local database. The call blocks the UI thread until it returns.
                var rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetGaJpListAsync(query).GetAwaiter().GetResult()
                    : new GaInquiryService(new GaRepository(WinFormsDbConnectionProvider.Instance)).GetJpList(query).ToList();
                // SelectedIndex follows DAN_NAMES order, so 0 is grade A and 7 is grade H.
                // BoxPrice and EaPrice depend on that same order.
                int dan = cboDan.SelectedIndex;   // -1 = 등급 없음
                int no = 0;
                foreach (var r in rows)
                {
                    no++;
                    // Values are added positionally in grid column order. Changing the column list
                    // in InitializeComponent_Impl means changing this call to match.
                    dgv.Rows.Add(no, (r.jpcd_020 ?? "").Trim(), (r.jpnm_020 ?? "").Trim(), (r.unit_020 ?? "").Trim(),
                        (r.danwi_020 ?? "").Trim(), FmtN(r.cnt_020),
                        dan < 0 ? "" : FmtN(BoxPrice(r, dan)), dan < 0 ? "" : FmtN(EaPrice(r, dan)),
                        (r.stop_020 ?? "").Trim());
                }
                // The count uses group separators, so 1234 rows read "1,234건".
                lblStatus.Text = no == 0 ? "  조회 결과 없음" : $"  조회 완료 — {no:#,##0}건";
                if (no == 0)
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmJPLIST03.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Maps a grade index to that grade's box price. The discard arm covers 7 (H). Callers pass
        /// only 0..7 because the index comes from the eight-item grade combo.
        /// </summary>
        private static decimal? BoxPrice(JpListRow r, int dan) => dan switch
        {
            0 => r.boxgaa_020, 1 => r.boxgab_020, 2 => r.boxgac_020, 3 => r.boxgad_020,
            4 => r.boxgae_020, 5 => r.boxgaf_020, 6 => r.boxgag_020, _ => r.boxgah_020
        };

        /// <summary>
        /// Same mapping as BoxPrice for the per-piece price. Keep both switches in DAN_NAMES order.
        /// </summary>
        private static decimal? EaPrice(JpListRow r, int dan) => dan switch
        {
            0 => r.eagaa_020, 1 => r.eagab_020, 2 => r.eagac_020, 3 => r.eagad_020,
            4 => r.eagae_020, 5 => r.eagaf_020, 6 => r.eagag_020, _ => r.eagah_020
        };

        /// <summary>
        /// Null counts as zero, so a missing price shows "0". Fractions are rounded to whole units,
        /// so 1234.6 shows as "1,235".
        /// </summary>
        private static string FmtN(decimal? v) => (v ?? 0m).ToString("#,##0");

        private string BuildCond()
        {
            var p = new List<string>();
            if (txtSearch.Text.Trim().Length > 0) p.Add("품명 " + txtSearch.Text.Trim());
            // The grade is listed only when one is selected, so a locked blank grade prints no
            // price condition.
            if (cboDan.SelectedIndex >= 0) p.Add("단가 " + cboDan.Text);
            if (cboStopGb.Text.Trim().Length > 0) p.Add("구분 " + cboStopGb.Text.Trim());
            return string.Join("   ", p);
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            // SuppressKeyPress keeps the Enter from reaching the text box as a key press.
            e.SuppressKeyPress = true;
            ProSearch();
        }

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, this.Text, BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, this.Text, BuildCond(), "");
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        private void SaveSettings()
        {
            try
            {
                // The key is built from MenuTag, so a derived form keeps its own position and
                // size.
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT_BASE + MenuTag))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT_BASE + MenuTag))
                {
                    if (key == null) return;
                    // Missing values fall back to 40,40 and 1000x680. A stored width or height
                    // below MinimumSize (900x560) is raised to it. The position is not checked
                    // against the screen.
                    SetBounds(Convert.ToInt32(key.GetValue("FORM_LEFT", 40)), Convert.ToInt32(key.GetValue("FORM_TOP", 40)),
                        Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH", 1000)), MinimumSize.Width),
                        Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 680)), MinimumSize.Height));
                }
            }
            catch { }
        }

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtSearch = new TextBox();
            cboDan = new ComboBox();
            cboStopGb = new ComboBox();
            optSortName = new RadioButton();
            optSortCode = new RadioButton();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            txtSearch.KeyDown += txtSearch_KeyDown;

            SuspendLayout();
            Text = "상품조회";
            Tag = "FRMJPLIST03";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(900, 560);
            KeyPreview = true;
            Size = new Size(1000, 680);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", null, ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", null, ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", null, ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", null, ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", null, ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel,
                new ToolStripSeparator(), btnPrintSetup, btnClose });

            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 40;
            pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            var fLbl = new Font("굴림", 10f, FontStyle.Bold);
            pnlSearch.Controls.Add(new Label { Text = "품명", Font = fLbl, Location = new Point(8, 10), Size = new Size(44, 22), TextAlign = ContentAlignment.MiddleRight });
            txtSearch.SetBounds(56, 8, 200, 24);
            txtSearch.Font = fLbl;
            txtSearch.ImeMode = ImeMode.Hangul;
            pnlSearch.Controls.Add(new Label { Text = "단가", Font = fLbl, Location = new Point(266, 10), Size = new Size(44, 22), TextAlign = ContentAlignment.MiddleRight });
            cboDan.SetBounds(314, 8, 60, 24);
            cboDan.DropDownStyle = ComboBoxStyle.DropDownList;
            cboDan.Font = fLbl;
            pnlSearch.Controls.Add(new Label { Text = "구분", Font = fLbl, Location = new Point(384, 10), Size = new Size(44, 22), TextAlign = ContentAlignment.MiddleRight });
            cboStopGb.SetBounds(432, 8, 80, 24);
            cboStopGb.DropDownStyle = ComboBoxStyle.DropDownList;
            cboStopGb.Font = fLbl;
            optSortName.Text = "품명순"; optSortName.Font = fLbl; optSortName.SetBounds(530, 9, 80, 24); optSortName.Checked = true;
            optSortCode.Text = "코드순"; optSortCode.Font = fLbl; optSortCode.SetBounds(612, 9, 80, 24);
            pnlSearch.Controls.AddRange(new Control[] { txtSearch, cboDan, cboStopGb, optSortName, optSortCode });

            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor = Color.White;
            dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.Font = new Font("굴림", 10f, FontStyle.Regular);
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28;
            dgv.RowTemplate.Height = 22;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
            dgv.Columns.AddRange(new DataGridViewColumn[] {
                Col("No", 50, DataGridViewContentAlignment.MiddleRight),
                Col("품번", 90, DataGridViewContentAlignment.MiddleCenter),
                Col("품명", 260, DataGridViewContentAlignment.MiddleLeft),
                Col("단위", 70, DataGridViewContentAlignment.MiddleCenter),
                Col("규격", 90, DataGridViewContentAlignment.MiddleLeft),
                Col("입수", 60, DataGridViewContentAlignment.MiddleRight),
                Col("박스가", 100, DataGridViewContentAlignment.MiddleRight),
                Col("낱개가", 100, DataGridViewContentAlignment.MiddleRight),
                Col("구분", 60, DataGridViewContentAlignment.MiddleCenter)
            });

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docked controls are laid out in reverse of the order added. The status strip and
            // toolbar claim their edges first, the search panel sits under the toolbar, and the
            // grid fills what remains.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }

        private static DataGridViewTextBoxColumn Col(string header, int width, DataGridViewContentAlignment align) =>
            new DataGridViewTextBoxColumn
            {
                HeaderText = header, Width = width, ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = align }
            };

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        private void InitializeComponent()
        {
        }
    }
}
