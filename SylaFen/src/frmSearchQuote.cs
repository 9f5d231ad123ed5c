/*
 * Shows a dialog that lists quotes for a date range and returns the one the user picks. The
 * constructor sets the range from the first of the base date's month through the base date. The
 * Load handler applies styling and then runs the first query. DoQuery fills the grid from
 * QuoteSearchHelper.QueryList and keeps each source row in its grid row's Tag. SelectCurrentRow
 * reads that Tag to build SelectedResult and closes with OK, while Escape or the close button sets
 * it to null and closes with Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

// =============================================================================
// frmSearchQuote.cs — 견적목록 조회(공용). 기간 조회 후 더블클릭/Enter로 선택 회수.
// => QuoteSearchResult(Ymd/CustCd/Sangho/JunNo)를 SelectedResult로 돌려준다.
// =============================================================================
public class frmSearchQuote : Form
{
    /// <summary>
    /// Hidden stops the designer from serializing this value, which is only set at run time.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public QuoteSearchResult? SelectedResult { get; set; }

    private readonly DateTimePicker dtpFrom = new(), dtpTo = new();
    private readonly Button btnQuery = new(), btnClose = new();
    private readonly DataGridView dgv = new();
    private readonly Panel pnlTop = new();
    private readonly StatusStrip stBar = new();
    private readonly ToolStripStatusLabel lblCount = new();

    internal frmSearchQuote(DateTime baseDate)
    {
        InitializeComponent();
        dtpFrom.Value = new DateTime(baseDate.Year, baseDate.Month, 1);
        dtpTo.Value = baseDate.Date;

        Load += (_, _) => { GridStyleHelper.ApplyPopup(this); AppFontManager.Apply(this); dgv.RowTemplate.Height = 30; DoQuery(); };
        btnQuery.Click += (_, _) => DoQuery();
        btnClose.Click += (_, _) => CancelClose();
        dgv.CellDoubleClick += (_, e) => { if (e.RowIndex >= 0) SelectCurrentRow(); };
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Enter)
        {
            // Enter depends on focus: in a date picker or on the query button it reruns the query,
            // and anywhere else it picks the current row. Returning true stops the grid from
            // moving down a row.
            if (dtpFrom.Focused || dtpTo.Focused || btnQuery.Focused) { DoQuery(); } else SelectCurrentRow();
            return true;
        }
        if (keyData == Keys.Escape) { CancelClose(); return true; }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void DoQuery()
    {
        // Only the date parts are compared, so the time of day never triggers this warning.
        if (dtpFrom.Value.Date > dtpTo.Value.Date)
        {
            MessageBox.Show(this, "시작일이 종료일보다 늦습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); dtpFrom.Focus(); return;
        }
        string ymdFrom = dtpFrom.Value.ToString("yyyyMMdd"), ymdTo = dtpTo.Value.ToString("yyyyMMdd");
        var rows = QuoteSearchHelper.QueryList(ymdFrom, ymdTo);
        dgv.Rows.Clear();
        foreach (var r in rows)
        {
            string ymd = (r.Ymd ?? "").Trim();
            // An 8-character yyyyMMdd value is shown as yyyy/MM/dd, and any other length is shown
            // as it is.
            string ymdDisp = ymd.Length == 8 ? $"{ymd[..4]}/{ymd.Substring(4, 2)}/{ymd[6..]}" : ymd;
            int i = dgv.Rows.Add(ymdDisp, (r.Sangho ?? "").Trim(), (r.CustCd ?? "").Trim(), r.JunNo.ToString(), r.Cnt.ToString("#,##0"), (r.Hap ?? 0m).ToString("#,##0"));
            // The original row goes in the Tag so that selection never has to parse the formatted
            // cells.
            dgv.Rows[i].Tag = r;
        }
        lblCount.Text = $"  {dtpFrom.Value:yyyy/MM/dd} ~ {dtpTo.Value:yyyy/MM/dd}   DataCount : {rows.Count:#,##0}";
        // Selecting row 0 and focusing the grid lets one Enter pick it. An empty result moves
        // focus back to the start date.
        if (dgv.Rows.Count > 0) { dgv.ClearSelection(); dgv.Rows[0].Selected = true; dgv.CurrentCell = dgv.Rows[0].Cells[0]; dgv.Focus(); }
        else { lblCount.Text += "   (해당 기간의 견적이 없습니다)"; dtpFrom.Focus(); }
    }

    private void SelectCurrentRow()
    {
        if (dgv.SelectedRows.Count == 0) return;
        // A row whose Tag is not a QuoteListRow is ignored, and the dialog stays open.
        if (dgv.SelectedRows[0].Tag is not QuoteListRow r) return;

        SelectedResult = new QuoteSearchResult
        {
            Ymd = (r.Ymd ?? "").Trim(),
            CustCd = (r.CustCd ?? "").Trim(),
            Sangho = (r.Sangho ?? "").Trim(),
            JunNo = r.JunNo
        };
        DialogResult = DialogResult.OK;
        Close();
    }

    private void CancelClose()
    {
        SelectedResult = null;                           // 취소 = null
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void InitializeComponent()
    {
        SuspendLayout();
        Text = "견적목록";
        Font = new Font("굴림", 10F, FontStyle.Bold);
        BackColor = Color.FromArgb(240, 242, 248);
        MinimumSize = new Size(640, 400);
        Size = new Size(820, 540);
        StartPosition = FormStartPosition.CenterParent;
        KeyPreview = true;
        FormBorderStyle = FormBorderStyle.Sizable;
        MaximizeBox = false;

        pnlTop.Dock = DockStyle.Top; pnlTop.Height = 42; pnlTop.BackColor = Color.FromArgb(51, 68, 100);
        var lblRange = new Label { Text = "구간", ForeColor = Color.White, Font = new Font("굴림", 10F, FontStyle.Bold), Location = new Point(8, 8), Size = new Size(40, 26), TextAlign = ContentAlignment.MiddleLeft };
        dtpFrom.Format = DateTimePickerFormat.Custom; dtpFrom.CustomFormat = "yyyy/MM/dd"; dtpFrom.SetBounds(50, 9, 120, 24);
        var lblTilde = new Label { Text = "~", ForeColor = Color.White, Location = new Point(172, 8), Size = new Size(18, 26), TextAlign = ContentAlignment.MiddleCenter };
        dtpTo.Format = DateTimePickerFormat.Custom; dtpTo.CustomFormat = "yyyy/MM/dd"; dtpTo.SetBounds(192, 9, 120, 24);
        btnQuery.Text = "조회"; btnQuery.FlatStyle = FlatStyle.Flat; btnQuery.BackColor = Color.FromArgb(0, 100, 180); btnQuery.ForeColor = Color.White;
        btnQuery.Font = new Font("굴림", 9F, FontStyle.Bold); btnQuery.FlatAppearance.BorderSize = 0; btnQuery.SetBounds(320, 8, 70, 26);
        var lblHint = new Label { Text = "더블클릭 또는 Enter : 선택", ForeColor = Color.White, Font = new Font("굴림", 9F, FontStyle.Bold), Location = new Point(400, 8), Size = new Size(200, 26), TextAlign = ContentAlignment.MiddleLeft };
        btnClose.Text = "종료 (ESC)"; btnClose.FlatStyle = FlatStyle.Flat; btnClose.FlatAppearance.BorderColor = Color.FromArgb(100, 120, 160);
        btnClose.BackColor = Color.FromArgb(180, 60, 60); btnClose.ForeColor = Color.White; btnClose.Font = new Font("굴림", 9F, FontStyle.Bold);
        btnClose.Size = new Size(90, 26); btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        btnClose.Location = new Point(pnlTop.Width - 98, 8);
        pnlTop.Controls.AddRange(new Control[] { lblRange, dtpFrom, lblTilde, dtpTo, btnQuery, lblHint, btnClose });

        stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
        lblCount.ForeColor = Color.White; lblCount.Font = new Font("굴림", 10F, FontStyle.Bold); lblCount.Spring = true; lblCount.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblCount);

        dgv.Dock = DockStyle.Fill; dgv.BackgroundColor = Color.White; dgv.BorderStyle = BorderStyle.None;
        dgv.RowHeadersVisible = false; dgv.AllowUserToAddRows = false; dgv.AllowUserToDeleteRows = false; dgv.ReadOnly = true;
        dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect; dgv.MultiSelect = false;
        dgv.GridColor = Color.FromArgb(210, 215, 230); dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        dgv.EnableHeadersVisualStyles = false; dgv.ColumnHeadersHeight = 28; dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgv.RowTemplate.Height = 30; dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        dgv.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100); dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
        dgv.ColumnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold); dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224); dgv.DefaultCellStyle.SelectionForeColor = Color.Black;
        foreach (var (hdr, align, width) in new[] {
            ("견적일", DataGridViewContentAlignment.MiddleCenter, 100),
            ("견적처", DataGridViewContentAlignment.MiddleLeft, 240),
            ("코드", DataGridViewContentAlignment.MiddleCenter, 80),
            ("전표", DataGridViewContentAlignment.MiddleCenter, 60),
            ("품목수", DataGridViewContentAlignment.MiddleRight, 70),
            ("금액", DataGridViewContentAlignment.MiddleRight, 120) })
        {
            var col = new DataGridViewTextBoxColumn { HeaderText = hdr, ReadOnly = true, SortMode = DataGridViewColumnSortMode.NotSortable, Width = width, MinimumWidth = 30 };
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = align, Padding = new Padding(4, 0, 4, 0) };
            dgv.Columns.Add(col);
        }

        Controls.Add(dgv);
        Controls.Add(pnlTop);
        Controls.Add(stBar);
        ResumeLayout(false);
        PerformLayout();
    }
}
