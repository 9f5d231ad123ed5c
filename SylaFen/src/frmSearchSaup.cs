/*
 * Shows a modal 사업장 picker that works like the customer picker. Load, 조회 and Enter in the keyword
 * box run SaupSearchHelper.QueryList with the trimmed keyword on the table chosen by
 * SaupSearchHelper.SafeTable, and each Saup000Row lands in its grid row's Tag. Double-click or
 * Enter on a row builds SelectedResult through SaupSearchHelper.BuildResult and closes with OK.
 * Esc or 닫기 clears it and closes with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>사업장 선택 팝업 — SaupSearchHelper 가 여러 건일 때 띄운다(상호 LIKE 로 다시 조회).</summary>
public class frmSearchSaup : Form
{
    private readonly string _table;
    private readonly TextBox txtKeyword = new TextBox();
    private readonly Button btnSearch = new Button();
    private readonly Button btnClose = new Button();
    private readonly DataGridView dgv = new DataGridView();
    private readonly Label lblCount = new Label();

    public SaupSearchResult SelectedResult { get; set; }

    public frmSearchSaup(string kw, string table)
    {
        // The table name goes through SafeTable once, and that same value feeds both QueryList and
        // BuildResult.
        _table = SaupSearchHelper.SafeTable(table);
        Text = "사업장 검색";
        Font = new Font("굴림", 9f, FontStyle.Bold);
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = false; MaximizeBox = false; ShowInTaskbar = false;
        KeyPreview = true;
        ClientSize = new Size(600, 420);
        BackColor = Color.FromArgb(240, 242, 248);

        var top = new Panel { Dock = DockStyle.Top, Height = 38 };
        txtKeyword.SetBounds(8, 8, 220, 22);
        txtKeyword.Text = kw ?? "";
        btnSearch.Text = "조회"; btnSearch.SetBounds(234, 6, 70, 26);
        btnClose.Text = "닫기"; btnClose.SetBounds(310, 6, 70, 26);
        lblCount.SetBounds(390, 8, 200, 22); lblCount.TextAlign = ContentAlignment.MiddleLeft;
        top.Controls.AddRange(new Control[] { txtKeyword, btnSearch, btnClose, lblCount });

        dgv.Dock = DockStyle.Fill;
        dgv.ReadOnly = true;
        dgv.AllowUserToAddRows = false;
        dgv.AllowUserToDeleteRows = false;
        dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgv.MultiSelect = false;
        dgv.RowHeadersVisible = false;
        dgv.BackgroundColor = Color.White;
        dgv.RowTemplate.Height = 26;
        // These are header and width pairs. No per-column alignment is set here, unlike the
        // customer picker.
        foreach (var (h, w) in new[] { ("코드", 70), ("상호", 200), ("대표자", 100), ("사업자번호", 110) })
            dgv.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = h, Width = w, SortMode = DataGridViewColumnSortMode.NotSortable });

        // The grid is added first and the panel second, so the Top panel docks before the grid
        // fills the remaining space.
        Controls.Add(dgv);
        Controls.Add(top);

        Load += (s, e) => { GridStyleHelper.ApplyPopup(this); AppFontManager.Apply(this); DoQuery(); };
        btnSearch.Click += (s, e) => DoQuery();
        btnClose.Click += (s, e) => { SelectedResult = null; DialogResult = DialogResult.Cancel; Close(); };
        dgv.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) SelectCurrentRow(); };
    }

    /// <summary>
    /// Esc and Enter are swallowed by returning true. Enter re-queries from the keyword box and
    /// picks the current row from anywhere else.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Escape) { SelectedResult = null; DialogResult = DialogResult.Cancel; Close(); return true; }
        if (keyData == Keys.Enter)
        {
            if (ActiveControl == txtKeyword) DoQuery();
            else SelectCurrentRow();
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void DoQuery()
    {
        List<Saup000Row> rows;
        // On failure the error is logged and shown, and the method returns before touching the
        // grid. The earlier rows and count therefore stay on screen.
        try { rows = SaupSearchHelper.QueryList(_table, (txtKeyword.Text ?? "").Trim(), false); }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSearchSaup.DoQuery", ex);
            MessageBox.Show(this, "사업장 조회 중 오류가 발생했습니다.\n\n" + ex.Message, Text);
            return;
        }
        dgv.Rows.Clear();
        foreach (var r in rows)
        {
            int i = dgv.Rows.Add(r.code_000?.Trim() ?? "", r.sangho_000?.Trim() ?? "", r.name_000?.Trim() ?? "", r.taxno_000?.Trim() ?? "");
            dgv.Rows[i].Tag = r;
        }
        // For example, 1234 rows reads "DataCount : 1,234".
        lblCount.Text = $"DataCount : {rows.Count:#,##0}";
        // Only with at least one row is the first row made current and focused, ready for Enter.
        if (dgv.Rows.Count > 0) { dgv.CurrentCell = dgv.Rows[0].Cells[0]; dgv.Focus(); }
    }

    private void SelectCurrentRow()
    {
        // Nothing happens without a current row. Unlike the customer picker, the form's Tag is
        // left unset.
        if (!(dgv.CurrentRow?.Tag is Saup000Row row)) return;
        SelectedResult = SaupSearchHelper.BuildResult(_table, row);
        DialogResult = DialogResult.OK;
        Close();
    }
}
