/*
 * Shows car deal rows for one date in a grid and returns the row the user picks as a
 * DealSearchResult. The constructor stores the rows, builds the controls and wires the events.
 * Form_Load applies styles, restores bounds and column widths from the current user's registry,
 * fills the grid and cancels at once if it is empty. Double-click or Enter copies the current row
 * into SelectedResult with DialogResult OK, while Escape or the close button clears it with
 * Cancel. Every close writes column widths, and bounds in normal window state, back to the
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SylaFen
{
    public class frmSearchDealCar : Form
    {
        private readonly string _ymd;
        private readonly List<DealSearchCarHelper.CarDealRow> _rows;
        private readonly bool _unpub;
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public DealSearchResult SelectedResult { get; set; }

        /// <summary>
        /// The key depends on _unpub, so the unpublished-only view and the full view keep separate
        /// layouts.
        /// </summary>
        private string RegRoot => @"SOFTWARE\QUATAFEN\SETTINGS\"
            + (_unpub ? "frmSearchDealPrnCar" : "frmSearchDealCar");

        private readonly DataGridView dgv = new DataGridView();
        private readonly Panel pnlTop = new Panel();
        private readonly Button btnClose = new Button();
        private readonly StatusStrip stBar = new StatusStrip();
        private readonly ToolStripStatusLabel lblCount = new ToolStripStatusLabel();

        internal frmSearchDealCar(string ymd,
            List<DealSearchCarHelper.CarDealRow> rows, bool unpublishedOnly)
        {
            _ymd  = ymd;
            // A null list becomes empty, so Form_Load then closes the form with Cancel.
            _rows = rows ?? new List<DealSearchCarHelper.CarDealRow>();
            _unpub = unpublishedOnly;
            InitializeComponent();
            Text = DealSearchCarHelper.TitleOf(_unpub);
            Load += Form_Load;
            FormClosed += (s, e) => SaveSettings();
            // RowIndex is -1 for the header row, so double-clicking a header selects nothing.
            dgv.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) SelectCurrentRow(); };
            btnClose.Click += (s, e) => CancelClose();
        }

        private void Form_Load(object sender, EventArgs e)
        {
            GridStyleHelper.ApplyPopup(this);
            AppFontManager.Apply(this);
            dgv.RowTemplate.Height = 30;
            RestoreSettings();
            FillGrid();
            // Cancels before selecting, because dgv.Rows[0] would throw on an empty grid.
            if (dgv.Rows.Count == 0) { CancelClose(); return; }
            dgv.ClearSelection();
            dgv.Rows[0].Selected = true;
            // Setting CurrentCell gives SelectCurrentRow a row, so Enter works without a click.
            dgv.CurrentCell = dgv.Rows[0].Cells[0]; dgv.Focus();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handling the keys here means the grid never sees Enter, so the current row doesn't
            // move before it is taken.
            if (keyData == Keys.Escape) { CancelClose(); return true; }
            if (keyData == Keys.Enter) { SelectCurrentRow(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void FillGrid()
        {
            dgv.Rows.Clear();
            decimal total = 0m;
            foreach (DealSearchCarHelper.CarDealRow r in _rows)
            {
                // A null amount counts as 0 in the total and is shown as "0".
                decimal amt = r.Amt ?? 0m;
                total += amt;
                // Seq and JunNo round to even, so 12.5 shows 12 and 13.5 shows 14; PrtCnt 0 marks
                // the deal as unpublished.
                int idx = dgv.Rows.Add(
                    ((int)Math.Round(r.Seq)).ToString(),
                    (r.Sangho ?? "").Trim(),
                    ((int)Math.Round(r.JunNo)).ToString(),
                    (r.Item ?? "").Trim(),
                    amt.ToString("#,##0"),
                    r.PrtCnt == 0 ? "미발행" : "발행");
                dgv.Rows[idx].Tag = r;
            }
            // Expects _ymd as eight digits, so "YYYYMMDD" becomes "YYYY/MM/DD"; a shorter string
            // throws inside Form_Load.
            lblCount.Text = $"  {_ymd.Substring(0, 4)}/{_ymd.Substring(4, 2)}/{_ymd.Substring(6, 2)}"
                          + $"   DataCount : {_rows.Count:#,##0}   금액합계 : {total:#,##0}";
        }

        private void SelectCurrentRow()
        {
            if (dgv.CurrentRow == null) return;
            // Tag holds the CarDealRow that FillGrid stored, so the result uses the source values,
            // not the formatted cell text.
            DealSearchCarHelper.CarDealRow r = dgv.CurrentRow.Tag as DealSearchCarHelper.CarDealRow;
            if (r == null) return;
            SelectedResult = new DealSearchResult
            {
                Seq = (int)Math.Round(r.Seq),
                CustCd = (r.CustCd ?? "").Trim(),
                CustNm = (r.Sangho ?? "").Trim(),
                JunNo = (int)Math.Round(r.JunNo)
            };
            DialogResult = DialogResult.OK;
            Close();
        }
        private void CancelClose() { SelectedResult = null; DialogResult = DialogResult.Cancel; Close(); }

        private void SaveSettings()
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(RegRoot))
                {
                    // Only normal-state bounds are saved, so a minimized position never becomes
                    // the next start position.
                    if (WindowState == FormWindowState.Normal)
                    {
                        rk.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                        rk.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                        rk.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                        rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                    }
                    // Widths are stored by column index, so they follow the column order in
                    // InitializeComponent.
                    for (int i = 0; i < dgv.Columns.Count; i++)
                        rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmSearchDealCar.SaveSettings", ex); }
        }

        private void RestoreSettings()
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(RegRoot))
                {
                    // With no saved key, the designer size and CenterParent placement stay.
                    if (rk == null) return;
                    int l = RegInt(rk, "FORM_LEFT", 200), t = RegInt(rk, "FORM_TOP", 200);
                    int w = RegInt(rk, "FORM_WIDTH", 900), h = RegInt(rk, "FORM_HEIGHT", 520);
                    // Sizes below the form's MinimumSize fall back to the defaults.
                    if (w < 600) w = 900; if (h < 380) h = 520;
                    Rectangle wa = Screen.PrimaryScreen.WorkingArea;
                    // Only the primary screen is checked, so on a 1920-wide area a saved left of
                    // 1800 resets to 200.
                    if (l < 0 || l > wa.Width - 200) l = 200;
                    if (t < 0 || t > wa.Height - 200) t = 200;
                    SetBounds(l, t, w, h);
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        int cw = RegInt(rk, $"COL_W_{i}", 0);
                        // Widths of 10 or less, including the 0 used for a missing value, are
                        // ignored.
                        if (cw > 10) dgv.Columns[i].Width = cw;
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmSearchDealCar.RestoreSettings", ex); }
        }
        /// <summary>
        /// Returns def when the value is missing or is not an integer.
        /// </summary>
        private static int RegInt(RegistryKey rk, string name, int def)
        { int v; return int.TryParse(rk.GetValue(name)?.ToString(), out v) ? v : def; }

        /// <summary>
        /// The grid is added first and fills the space that the later top and bottom docked bars
        /// leave.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            Text = "거래명세서목록(차량)";
            Font = new Font("굴림", 10f, FontStyle.Bold);
            BackColor = Color.FromArgb(240, 242, 248);
            MinimumSize = new Size(600, 380);
            Size = new Size(900, 520);
            StartPosition = FormStartPosition.CenterParent;
            KeyPreview = true;
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = false;
            ShowInTaskbar = false;

            pnlTop.Dock = DockStyle.Top; pnlTop.Height = 42;
            pnlTop.BackColor = Color.FromArgb(51, 68, 100);
            pnlTop.Padding = new Padding(6, 6, 6, 4);
            var lbl = new Label
            {
                Text = "더블클릭 또는 Enter : 선택", ForeColor = Color.White,
                Font = new Font("굴림", 10f, FontStyle.Bold),
                Size = new Size(260, 26), Location = new Point(8, 8),
                TextAlign = ContentAlignment.MiddleLeft
            };
            btnClose.Text = "종료 (ESC)";
            btnClose.FlatStyle = FlatStyle.Flat;
            btnClose.FlatAppearance.BorderColor = Color.FromArgb(100, 120, 160);
            btnClose.BackColor = Color.FromArgb(180, 60, 60);
            btnClose.ForeColor = Color.White;
            btnClose.Font = new Font("굴림", 9f, FontStyle.Bold);
            btnClose.Size = new Size(90, 26);
            btnClose.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            btnClose.Location = new Point(pnlTop.Width - 98, 8);
            pnlTop.Controls.AddRange(new Control[] { lbl, btnClose });

            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblCount.ForeColor = Color.White;
            lblCount.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblCount.Spring = true; lblCount.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblCount);

            dgv.Dock = DockStyle.Fill; dgv.BackgroundColor = Color.White; dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false; dgv.AllowUserToAddRows = false; dgv.AllowUserToDeleteRows = false;
            dgv.ReadOnly = true; dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.GridColor = Color.FromArgb(210, 215, 230); dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv.EnableHeadersVisualStyles = false; dgv.ColumnHeadersHeight = 28;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.RowTemplate.Height = 30;
            dgv.AllowUserToResizeColumns = true;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgv.ColumnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

            var defs = new[]
            {
                new { H = "일련번호", Al = DataGridViewContentAlignment.MiddleCenter, W = 80 },
                new { H = "매출처",   Al = DataGridViewContentAlignment.MiddleLeft,   W = 220 },
                new { H = "전표번호", Al = DataGridViewContentAlignment.MiddleCenter, W = 80 },
                new { H = "항목",     Al = DataGridViewContentAlignment.MiddleLeft,   W = 250 },
                new { H = "금액",     Al = DataGridViewContentAlignment.MiddleRight,  W = 110 },
                new { H = "구분",     Al = DataGridViewContentAlignment.MiddleCenter, W = 80 }
            };
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            foreach (var d in defs)
                dgv.Columns.Add(new DataGridViewTextBoxColumn
                {
                    HeaderText = d.H, ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable,
                    Width = d.W, MinimumWidth = 30,
                    DefaultCellStyle = new DataGridViewCellStyle { Alignment = d.Al, Padding = new Padding(4, 0, 4, 0) }
                });

            Controls.Add(dgv); Controls.Add(pnlTop); Controls.Add(stBar);
            ResumeLayout(false); PerformLayout();
        }
    }
}
