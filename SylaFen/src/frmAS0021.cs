/*
 * Shows the notices assigned to the logged-in employee that are flagged for them and whose posting
 * period covers today, and lets the employee mark one as read. NoticeSql is the shared base:
 * HasNotice wraps it in a count of unread rows, while ProSearch orders it newest first and fills
 * the grid, keeping each NoticeRow in the row Tag for ShowDetail and ProCheck. ProCheck writes the
 * read flag and date, then reloads through ProSearch. Window bounds are restored from a per-user
 * registry key on Load and written back on resize and close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// 공지사항 확인 (FRMAS0021) — frmAS0201 에서 작성·지정된 공지(AS020 / AS0201)를 받는 사원이 조회하고 확인.
    /// 로그인 후 frmMain 이 <see cref="HasNotice"/> 가 true 일 때 자동으로 연다.
    /// </summary>
    public class frmAS0021 : Form
    {
        /// <summary>
        /// Per-user key under HKEY_CURRENT_USER holding FORM_LEFT, FORM_TOP, FORM_WIDTH and
        /// FORM_HEIGHT as DWORD values.
        /// </summary>
        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmAS0021";
        /// <summary>
        /// Becomes true only in Shown. InitializeComponent_Impl sets Size in the constructor, and
        /// RestoreSettings calls SetBounds on Load, and both raise Resize. Without this flag those
        /// resizes would save bounds, and the constructor's 1100x680 would overwrite the stored
        /// values before Load reads them.
        /// </summary>
        private bool _formShown;

        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnCheck;
        private ToolStripButton btnClose;
        private SplitContainer split;
        private DataGridView dgvList;
        private TextBox txtTitle;
        private TextBox txtTip;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        // 받는 사원 기준 공지 목록: 공지 지정(gongchk_0201=1) + 오늘이 게시 기간 안.
        private const string NoticeSql =
            "SELECT a.seq_020, a.gubun_020, a.stymd_020, a.edymd_020, a.title_020, a.tip_020, b.chk_0201, b.chkymd_0201" +
            "  FROM AS020 a INNER JOIN AS0201 b ON b.seq_0201 = a.seq_020" +
            " WHERE b.sacd_0201 = @U AND b.gongchk_0201 = 1" +
            "   AND a.stymd_020 <= @D AND a.edymd_020 >= @D";

        public frmAS0021()
        {
            // The designer stub is empty, so every control is created by InitializeComponent_Impl,
            // and nothing may touch a control before this call.
            InitializeComponent();
            InitializeComponent_Impl();
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        /// <summary>
        /// 로그인 사원에게 아직 확인하지 않은(chk_0201=0) 게시 중 공지가 있는지. frmMain 이 UI 스레드 밖에서 부른다.
        /// </summary>
        public static bool HasNotice()
        {
            try
            {
                using (var con = DbHelper.GetMainConnection())
                {
                    // NoticeSql becomes a derived table that is counted, keeping only rows whose
                    // chk_0201 is null or 0. Today is passed as a yyyy-MM-dd string and compared
                    // in SQL against stymd_020 and edymd_020.
                    int n = con.ExecuteScalar<int>(
                        "SELECT COUNT(*) FROM (" + NoticeSql + ") t WHERE ISNULL(t.chk_0201, 0) = 0",
                        new { U = AppGlobals.EmpCd, D = DateTime.Today.ToString("yyyy-MM-dd") });
                    return n > 0;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a failed connection, is logged and reported as no notice,
                // so the form is then simply not opened automatically.
                ErrorLogger.Log("frmAS0021.HasNotice", ex);
                return false;
            }
        }

        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            ProSearch();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window's bounds are not its normal position and size, so nothing is
            // saved in that state. The tab key "FRMAS0021" is the same string as this.Tag. With no
            // frmMain MDI parent the cast yields null and no tab call is made.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMAS0021");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // KeyPreview is on, so F6, F8 and Escape reach this handler whichever control has
                // focus, and returning true consumes the key.
                case Keys.F6: ProSearch(); return true;
                case Keys.F8: ProCheck(); return true;
                case Keys.Escape: Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        private void ProSearch()
        {
            try
            {
                // The grid and detail boxes are reset first, so a failed query leaves an empty
                // form rather than the previous notices.
                dgvList.Rows.Clear();
                txtTitle.Text = "";
                txtTip.Text = "";
                using (var con = DbHelper.GetMainConnection())
                {
                    var rows = con.Query<NoticeRow>(NoticeSql + " ORDER BY a.seq_020 DESC",
                        new { U = AppGlobals.EmpCd, D = DateTime.Today.ToString("yyyy-MM-dd") }).AsList();
                    foreach (var r in rows)
                    {
                        // The decimal seq_020 is rounded to int for display, the same rounding
                        // ProCheck uses for its update key. The confirmation date cell stays blank
                        // while chk_0201 is 0, even if chkymd_0201 holds a value.
                        int i = dgvList.Rows.Add((int)Math.Round(r.seq_020), r.gubun_020, r.stymd_020, r.edymd_020, r.title_020,
                            r.chk_0201 != 0 ? (r.chkymd_0201 ?? "").Trim() : "");
                        dgvList.Rows[i].Tag = r;
                        // 미확인 공지는 굵은 파란 글씨
                        if (r.chk_0201 == 0) dgvList.Rows[i].DefaultCellStyle.ForeColor = Color.FromArgb(0, 70, 160);
                    }
                }
                lblStatus.Text = $"  조회 완료 — 총 {dgvList.Rows.Count:#,##0}건";
                // After each load the first row, the highest seq_020, fills the detail pane. With
                // no rows, the title and body stay empty from the reset above.
                if (dgvList.Rows.Count > 0) ShowDetail(dgvList.Rows[0]);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmAS0021.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
        }

        private void ShowDetail(DataGridViewRow row)
        {
            // A null row or a row without a NoticeRow tag leaves the pane unchanged. The title is
            // trimmed, but the body is kept as stored so its line breaks show in the multiline
            // box.
            if (!(row?.Tag is NoticeRow r)) return;
            txtTitle.Text = (r.title_020 ?? "").Trim();
            txtTip.Text = r.tip_020 ?? "";
        }

        /// <summary>선택한 공지를 확인 처리(chk_0201=1, chkymd_0201=오늘).</summary>
        private void ProCheck()
        {
            // Only the current row is acted on. With nothing selected, F8 and the toolbar button
            // do nothing.
            if (!(dgvList.CurrentRow?.Tag is NoticeRow r)) return;
            try
            {
                using (var con = DbHelper.GetMainConnection())
                {
                    // Matching both seq_0201 and sacd_0201 limits the update to this employee's
                    // assignment row for the notice. sys_update gets the server time in style 20,
                    // yyyy-mm-dd hh:mi:ss.
                    con.Execute(
                        "UPDATE AS0201 SET chk_0201=1, chkymd_0201=@D," +
                        " sys_update=convert(varchar(50),cast(getdate() as datetime),20)" +
                        " WHERE seq_0201=@S AND sacd_0201=@U",
                        new { D = DateTime.Today.ToString("yyyy-MM-dd"), S = (int)Math.Round(r.seq_020), U = AppGlobals.EmpCd });
                }
                // The reload redraws the confirmed row without the blue colour and with its date,
                // and the detail pane returns to the first row.
                ProSearch();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmAS0021.ProCheck", ex);
                MessageBox.Show("저장이 되지 않았습니다." + Environment.NewLine + ex.Message, this.Text);
            }
        }

        private void dgvList_CurrentCellChanged(object sender, EventArgs e)
        {
            // Skips the moments while the grid is being cleared or refilled and has no valid
            // current row.
            if (dgvList.CurrentRow == null || dgvList.CurrentRow.Index < 0) return;
            ShowDetail(dgvList.CurrentRow);
        }

        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnCheck_Click(object sender, EventArgs e) { ProCheck(); }
        private void btnClose_Click(object sender, EventArgs e) { this.Close(); }

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it. Every registry error is swallowed, so
                // saving bounds never interrupts a resize or close.
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT", this.Left, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", this.Top, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", this.Width, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", this.Height, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // Missing values fall back to 1100x680 at (60,60), and width and height are
                    // raised to MinimumSize, so a stored width of 600 becomes 800. If the key
                    // itself is absent, the size set in InitializeComponent_Impl stays.
                    int w = Convert.ToInt32(key.GetValue("FORM_WIDTH", 1100));
                    int h = Convert.ToInt32(key.GetValue("FORM_HEIGHT", 680));
                    int l = Convert.ToInt32(key.GetValue("FORM_LEFT", 60));
                    int t = Convert.ToInt32(key.GetValue("FORM_TOP", 60));
                    this.SetBounds(l, t, Math.Max(w, this.MinimumSize.Width), Math.Max(h, this.MinimumSize.Height));
                }
            }
            catch { }
        }

        /// <summary>
        /// Dapper fills these properties by matching the column names in NoticeSql. seq_020 is
        /// decimal, and it is rounded to int wherever it is shown or used as a key.
        /// </summary>
        private sealed class NoticeRow
        {
            public decimal seq_020 { get; set; }
            public string gubun_020 { get; set; }
            public string stymd_020 { get; set; }
            public string edymd_020 { get; set; }
            public string title_020 { get; set; }
            public string tip_020 { get; set; }
            public int chk_0201 { get; set; }
            public string chkymd_0201 { get; set; }
        }

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnCheck = new ToolStripButton();
            btnClose = new ToolStripButton();
            split = new SplitContainer();
            dgvList = new DataGridView();
            txtTitle = new TextBox();
            txtTip = new TextBox();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            btnSearch.Click += btnSearch_Click;
            btnCheck.Click += btnCheck_Click;
            btnClose.Click += btnClose_Click;
            dgvList.CurrentCellChanged += dgvList_CurrentCellChanged;

            this.SuspendLayout();
            this.Text = "공지사항";
            this.Tag = "FRMAS0021";
            this.BackColor = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(800, 500);
            this.KeyPreview = true;
            this.ImeMode = ImeMode.Hangul;
            this.Size = new Size(1100, 680);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", null, ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnCheck, "확인(F8)", null, ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", null, ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnCheck, new ToolStripSeparator(), btnClose });

            split.Dock = DockStyle.Fill;
            // The list sits in the left panel, and the selected notice's title and body sit in the
            // right panel.
            split.SplitterDistance = 560;
            split.Panel1.BackColor = Color.FromArgb(240, 242, 248);
            split.Panel2.BackColor = Color.FromArgb(240, 242, 248);

            dgvList.Dock = DockStyle.Fill;
            dgvList.BackgroundColor = Color.White;
            dgvList.BorderStyle = BorderStyle.None;
            dgvList.RowHeadersVisible = false;
            dgvList.AllowUserToAddRows = false;
            dgvList.AllowUserToDeleteRows = false;
            dgvList.ReadOnly = true;
            dgvList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvList.MultiSelect = false;
            dgvList.Font = new Font("굴림", 10f, FontStyle.Bold);
            dgvList.EnableHeadersVisualStyles = false;
            dgvList.ColumnHeadersHeight = 28;
            dgvList.RowTemplate.Height = 24;
            dgvList.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
            dgvList.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgvList.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // The six columns follow the order of the values ProSearch passes to Rows.Add: code,
            // type, start, end, title and confirmation date.
            dgvList.Columns.AddRange(new DataGridViewColumn[] {
                ColTxt("코드", 50, DataGridViewContentAlignment.MiddleRight),
                ColTxt("구분", 70, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("시작일", 90, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("종료일", 90, DataGridViewContentAlignment.MiddleCenter),
                ColTxt("제목", 260, DataGridViewContentAlignment.MiddleLeft),
                ColTxt("확인일", 90, DataGridViewContentAlignment.MiddleCenter)
            });
            split.Panel1.Controls.Add(dgvList);

            txtTitle.Dock = DockStyle.Top;
            txtTitle.ReadOnly = true;
            txtTitle.BackColor = Color.White;
            txtTitle.Font = new Font("굴림", 12f, FontStyle.Bold);
            txtTip.Dock = DockStyle.Fill;
            txtTip.ReadOnly = true;
            txtTip.BackColor = Color.White;
            txtTip.Multiline = true;
            txtTip.ScrollBars = ScrollBars.Vertical;
            txtTip.WordWrap = true;
            txtTip.Font = new Font("굴림", 11f, FontStyle.Regular);
            // txtTip (Fill) is added before txtTitle (Top), so the title takes the top strip and
            // the body fills what remains. The form adds split before tsMain and stBar for the
            // same reason.
            split.Panel2.Controls.Add(txtTip);
            split.Panel2.Controls.Add(txtTitle);

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            this.Controls.Add(split);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align)
        {
            // Columns cannot be sorted, so the grid keeps the seq_020 DESC order from the query.
            var c = new DataGridViewTextBoxColumn { HeaderText = header, ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable, Width = width };
            c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = align, Padding = new Padding(4, 0, 4, 0) };
            return c;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) { components.Dispose(); }
            }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }
    }
}
