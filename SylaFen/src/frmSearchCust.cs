/*
 * Shows a modal customer picker. On Load, on 조회, and on Enter in the keyword box, it asks
 * CustSearchHelper.QueryList for rows under the filters fixed at construction, and lists each row
 * with its Wj030Row kept in the grid row's Tag. Double-click or Enter on a row turns that row into
 * SelectedResult through CustSearchHelper.BuildResult, puts its CustCd in the form's Tag and
 * closes with OK. Esc or 닫기 clears SelectedResult and closes with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>거래처 선택 팝업 — CustSearchHelper 가 여러 건일 때 띄운다(같은 조건으로 다시 조회).
/// 인자 없이 열면(다른 화면의 거래처 찾기) 전체 거래처를 보이고, 고른 코드를 Tag 로 돌려준다.</summary>
public class frmSearchCust : Form
{
    /// <summary>
    /// These filters are set once by the constructor and reused by every query. _custGb and
    /// _custStop are never null, and _saup falls back to AppGlobals.SaupCd when given null or
    /// empty.
    /// </summary>
    private readonly string _custGb, _custStop, _saup, _sacd, _table;
    private readonly bool _pinSaup, _withName;
    private readonly TextBox txtKeyword = new TextBox();
    private readonly Button btnSearch = new Button();
    private readonly Button btnClose = new Button();
    private readonly DataGridView dgv = new DataGridView();
    private readonly Label lblCount = new Label();
    private List<Wj030Row> _rows = new List<Wj030Row>();

    public CustSearchResult SelectedResult { get; set; }

    /// <summary>
    /// Opens with no preset keyword, an empty customer type, the stop filter "중단", the current
    /// AppGlobals.SaupCd and nothing pinned, so the first query lists customers broadly.
    /// </summary>
    public frmSearchCust() : this("", "", "중단", AppGlobals.SaupCd, false, null, null, false) { }

    public frmSearchCust(string kw, string custGb, string custStop, string saup, bool pinSaup, string sacd, string table, bool withName)
    {
        _custGb = custGb ?? "";
        _custStop = custStop ?? "";
        _saup = string.IsNullOrEmpty(saup) ? AppGlobals.SaupCd : saup;
        _pinSaup = pinSaup;
        _sacd = sacd;
        _table = table;
        _withName = withName;

        Text = "거래처 검색";
        Font = new Font("굴림", 9f, FontStyle.Bold);
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = false; MaximizeBox = false; ShowInTaskbar = false;
        KeyPreview = true;
        ClientSize = new Size(640, 480);
        BackColor = Color.FromArgb(240, 242, 248);

        var top = new Panel { Dock = DockStyle.Top, Height = 38 };
        txtKeyword.SetBounds(8, 8, 220, 22);
        txtKeyword.Text = kw ?? "";
        btnSearch.Text = "조회"; btnSearch.SetBounds(234, 6, 70, 26);
        btnClose.Text = "닫기"; btnClose.SetBounds(310, 6, 70, 26);
        lblCount.SetBounds(390, 8, 240, 22); lblCount.TextAlign = ContentAlignment.MiddleLeft;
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
        dgv.Columns.Add(Col("코드", 80, DataGridViewContentAlignment.MiddleCenter));
        dgv.Columns.Add(Col("상호", 220, DataGridViewContentAlignment.MiddleLeft));
        dgv.Columns.Add(Col("대표자", 110, DataGridViewContentAlignment.MiddleLeft));
        dgv.Columns.Add(Col("센터", 170, DataGridViewContentAlignment.MiddleLeft));

        // The Fill grid is added before the Top panel because WinForms docks the last-added
        // control first. In the other order the grid would sit under the panel.
        Controls.Add(dgv);
        Controls.Add(top);

        Load += (s, e) => { GridStyleHelper.ApplyPopup(this); AppFontManager.Apply(this); DoQuery(); };
        btnSearch.Click += (s, e) => DoQuery();
        btnClose.Click += (s, e) => { SelectedResult = null; DialogResult = DialogResult.Cancel; Close(); };
        // Header clicks give RowIndex -1 and are ignored.
        dgv.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) SelectCurrentRow(); };
    }

    private static DataGridViewTextBoxColumn Col(string header, int width, DataGridViewContentAlignment align) =>
        new DataGridViewTextBoxColumn { HeaderText = header, Width = width, SortMode = DataGridViewColumnSortMode.NotSortable,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = align } };

    /// <summary>
    /// Enter re-queries while the keyword box has focus and otherwise picks the current row.
    /// Returning true swallows Esc and Enter so the focused control never handles them.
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
        string kw = (txtKeyword.Text ?? "").Trim();
        // Each query replaces _rows and rebuilds the grid from scratch. No exception is caught
        // here, so a failing query propagates out of the Load or click handler.
        _rows = CustSearchHelper.QueryList(kw, false, _custGb, _custStop, _saup, _pinSaup, _sacd, _table, _withName);
        dgv.Rows.Clear();
        foreach (var r in _rows)
        {
            // Values are trimmed and null becomes empty, e.g. "C001  " shows as "C001". The row's
            // Tag keeps the untrimmed Wj030Row.
            int i = dgv.Rows.Add(r.custcd_030?.Trim() ?? "", r.sangho_030?.Trim() ?? "", r.name_030?.Trim() ?? "", r.centernm?.Trim() ?? "");
            dgv.Rows[i].Tag = r;
        }
        // The format #,##0 groups thousands, so 1234 rows reads "DataCount : 1,234" and none reads
        // "DataCount : 0".
        lblCount.Text = $"DataCount : {_rows.Count:#,##0}";
        // Only when there is at least one row is the first row made current and focused, which
        // lets Enter pick it at once.
        if (dgv.Rows.Count > 0)
        {
            dgv.CurrentCell = dgv.Rows[0].Cells[0];
            dgv.Focus();
        }
    }

    private void SelectCurrentRow()
    {
        // With no current row, as on an empty grid, this returns and the dialog stays open.
        if (!(dgv.CurrentRow?.Tag is Wj030Row row)) return;
        SelectedResult = CustSearchHelper.BuildResult(row, _table);
        // Tag carries the plain code for callers that read only the form's Tag.
        Tag = SelectedResult.CustCd;
        DialogResult = DialogResult.OK;
        Close();
    }
}
