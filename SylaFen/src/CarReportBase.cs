/*
 * Provides an abstract report window that builds a toolbar, a filter panel, a list grid and a
 * status bar, and leaves the filters, the columns and the search to subclasses. Permission bits
 * read for the program id hide toolbar buttons, and the window's position and size are kept in the
 * current user's registry under a per-program key. Totals rows sit in a separate headerless grid
 * docked under the list grid, whose column widths, order, visibility and horizontal scroll follow
 * the list. For printing and Excel export, those rows are appended to the list grid for the length
 * of the output call and then removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ClosedXML.Excel;
using Microsoft.VisualBasic.CompilerServices;
using Font = System.Drawing.Font;

#nullable disable

namespace SylaFen;

public abstract class CarReportBase : Form
{
    private ToolStrip _tsMain;
    protected virtual ToolStrip tsMain
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _tsMain;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _tsMain = value;
    }

    private ToolStripButton _btnSearch;
    protected virtual ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnSearch;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            // Detach the handler from the button being replaced so it no longer triggers a search
            // once a new button is assigned.
            if (_btnSearch != null)
                _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null)
                _btnSearch.Click += btnSearch_Click;
        }
    }

    private ToolStripButton _btnPrint;
    protected virtual ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPrint;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null)
                _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null)
                _btnPrint.Click += btnPrint_Click;
        }
    }

    private ToolStripButton _btnExcel;
    protected virtual ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnExcel;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null)
                _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null)
                _btnExcel.Click += btnExcel_Click;
        }
    }

    private ToolStripButton _btnPrintSetup;
    protected virtual ToolStripButton btnPrintSetup
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPrintSetup;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null)
                _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null)
                _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }

    private ToolStripButton _btnClose;
    protected virtual ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnClose;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null)
                _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null)
                _btnClose.Click += btnClose_Click;
        }
    }

    protected Panel pnlFilter;
    private DataGridView _dgv;
    protected virtual DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _dgv;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _dgv = value;
    }

    protected StatusStrip stBar;
    protected ToolStripStatusLabel lblStatus;
    protected readonly string ProgId;
    protected readonly string RegRoot;
    private bool _settingsRestored;

    /// <summary>
    /// The progId names both the permission lookup and the registry key, so two report windows that
    /// share a progId share their saved bounds.
    /// </summary>
    protected CarReportBase(string progId, string caption)
    {
        ProgId = progId;
        RegRoot = @"SOFTWARE\QUATAFEN\SETTINGS\" + progId;
        Text = caption;
        Tag = progId;
        BackColor = Color.FromArgb(240, 242, 248);
        KeyPreview = true;
        ImeMode = ImeMode.Hangul;
        MinimumSize = new Size(1000, 600);
        Size = new Size(1200, 700);
        BuildBaseUI();
    }

    private void BuildBaseUI()
    {
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlFilter = new Panel
        {
            Dock = DockStyle.Top,
            Height = 60,
            BackColor = Color.FromArgb(230, 235, 248),
            Padding = new Padding(6)
        };
        dgv = new DataGridView();
        CarFormHelper.BuildReportToolbar(tsMain, btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose);
        CarFormHelper.ConfigureGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        stBar = CarFormHelper.MakeStatusBar(ref lblStatus);

        // Docking is laid out in reverse of this add order, so the status bar, toolbar and filter
        // panel claim their edges first and the Fill grid, added first, gets only the space left
        // over.
        Controls.Add(dgv);
        Controls.Add(pnlFilter);
        Controls.Add(tsMain);
        Controls.Add(stBar);
    }

    /// <summary>
    /// Filters and columns are built here rather than in the constructor, so the abstract overrides
    /// run after the subclass constructor has finished.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        ApplyPerm();
        // SetBounds during the restore raises OnResize while the flag is still false, which keeps
        // the defaults from being written over the stored values before they are read.
        RestoreSettings();     // 창 크기·위치 레지스트리에서 복원
        _settingsRestored = true;
        BuildFilters(pnlFilter);
        BuildColumns(dgv);
        // ※ 자동 ProSearch() 없음 — 조회 조건을 넣고 조회 버튼(F6)을 눌러야 조회됨.
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        AppFontManager.Apply(this);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        base.OnFormClosed(e);
        // Bounds of a minimized window are not the real size, so they are not saved.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(ProgId);
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        // Saves on every resize and move-driven resize once restoring is done, so the last size
        // survives even if closing fails.
        if (_settingsRestored && WindowState != FormWindowState.Minimized)
            SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys k)
    {
        switch (k)
        {
            // Each key returns true even when its button is hidden, so a function key whose
            // permission is missing is swallowed instead of reaching the base handler.
            case Keys.F6: if (btnSearch.Available) ProSearch(); return true;
            case Keys.F9: if (btnPrint.Available) WithSumRows(() => GridReportHelper.PrintGrid(this, dgv, Text, BuildCondition())); return true;
            case Keys.F10: if (btnExcel.Available) WithSumRows(() => GridReportHelper.ExcelExport(this, dgv, Text, BuildCondition())); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, k);
    }

    protected virtual string BuildCondition() => "";

    protected abstract void BuildFilters(Panel pnl);
    protected abstract void BuildColumns(DataGridView g);
    protected abstract void ProSearch();

    private void ApplyPerm()
    {
        // With no use key the permissions are skipped and every button keeps its default
        // visibility.
        var useStr = CarFormHelper.GetUseKey(ProgId);
        if (string.IsNullOrEmpty(useStr))
            return;
        // Bit 1 controls search, bit 5 both print and print setup, and bit 6 Excel.
        btnSearch.Visible = CarFormHelper.HasBit(useStr, 1);
        btnPrint.Visible = CarFormHelper.HasBit(useStr, 5);
        btnPrintSetup.Visible = CarFormHelper.HasBit(useStr, 5);
        btnExcel.Visible = CarFormHelper.HasBit(useStr, 6);
    }

    private void btnSearch_Click(object s, EventArgs e) => ProSearch();

    private void btnPrint_Click(object s, EventArgs e) =>
        WithSumRows(() => GridReportHelper.PrintGrid(this, dgv, Text, BuildCondition()));

    private void btnExcel_Click(object s, EventArgs e) =>
        WithSumRows(() => GridReportHelper.ExcelExport(this, dgv, Text, BuildCondition()));

    private DataGridView _dgvSum;              // 합계 행(고정, bgSum) — 헤더 없는 별도 그리드
    private bool _sumSyncing;                  // 열 폭·위치 동기화 재진입 방지

    /// <summary>
    /// Does nothing when no totals row was ever added; otherwise FitSum hides the emptied grid.
    /// </summary>
    protected void ClearSum()
    {
        if (_dgvSum == null)
            return;
        _dgvSum.Rows.Clear();
        FitSum();
    }

    // 합계 행: bgSum(다른 색) + 굵게, 열 폭은 목록 그리드와 1:1로 맞춰짐
    protected int AddSumRow(object[] values, Color back)
    {
        EnsureSum();
        // Values are placed by column index, so the array must follow the list grid's column order
        // at the time EnsureSum copied it.
        var idx = _dgvSum.Rows.Add(values);
        var st = _dgvSum.Rows[idx].DefaultCellStyle;
        st.BackColor = back;
        // Selection colours match the normal ones, so a selected totals row looks the same.
        st.SelectionBackColor = back;
        st.SelectionForeColor = Color.FromArgb(20, 40, 120);
        st.ForeColor = Color.FromArgb(20, 40, 120);
        st.Font = new Font("굴림", 10f, FontStyle.Bold);
        FitSum();
        return idx;
    }

    private void EnsureSum()
    {
        // The totals grid is created on the first AddSumRow and copies the list grid's columns
        // only then, so BuildColumns must already have run; SyncSum later matches columns by index
        // only.
        if (_dgvSum != null)
            return;
        // 합계행은 목록 그리드와 별도 그리드 (컨트롤명 "dgvSum")
        var sum = new DataGridView();
        CarFormHelper.ConfigureGrid(sum);
        sum.Name = "dgvSum";
        sum.Dock = DockStyle.Bottom;                 // 목록 그리드 아래 하단 고정, 열 폭은 목록과 1:1
        sum.ReadOnly = true;
        sum.ColumnHeadersVisible = false;
        sum.ScrollBars = ScrollBars.None;
        sum.AllowUserToAddRows = false;
        sum.AllowUserToDeleteRows = false;
        sum.AllowUserToResizeColumns = false;
        sum.AllowUserToResizeRows = false;
        sum.TabStop = false;
        sum.BorderStyle = BorderStyle.FixedSingle;   // 목록과 좌우 폭이 같도록 테두리 포함
        sum.RowTemplate.Height = dgv.RowTemplate.Height;
        foreach (DataGridViewColumn oc in dgv.Columns)
        {
            var c = new DataGridViewTextBoxColumn
            {
                Name = oc.Name,
                HeaderText = oc.HeaderText,
                Width = oc.Width,
                Visible = oc.Visible,
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            c.DefaultCellStyle.Alignment = oc.DefaultCellStyle.Alignment;
            c.DefaultCellStyle.Format = oc.DefaultCellStyle.Format;
            sum.Columns.Add(c);
        }
        // Clearing every selection keeps the totals row from ever showing as selected or current.
        sum.SelectionChanged += (_, _) => sum.ClearSelection();
        _dgvSum = sum;
        Controls.Add(sum);
        // Bringing the list grid in front last makes it dock after the totals grid, so it fills
        // the space above the bottom-docked totals.
        sum.BringToFront();
        dgv.BringToFront();
        // 목록 그리드 열 폭(수동 조절)·순서·숨김·행머리 폭이 바뀌면 합계행에 즉시 반영
        dgv.ColumnWidthChanged += (_, _) => SyncSum();
        dgv.ColumnDisplayIndexChanged += (_, _) => SyncSum();
        dgv.ColumnStateChanged += (_, _) => SyncSum();
        dgv.RowHeadersWidthChanged += (_, _) => SyncSum();
        // Only horizontal scrolling is mirrored, because the totals grid has no scroll bars and
        // shows every row.
        dgv.Scroll += (_, a) =>
        {
            if (a.ScrollOrientation == ScrollOrientation.HorizontalScroll)
                SyncSum();
        };
        SyncSum();
    }

    private void SyncSum()
    {
        if (_dgvSum == null || _sumSyncing)
            return;
        _sumSyncing = true;
        try
        {
            _dgvSum.RowHeadersVisible = dgv.RowHeadersVisible;
            if (dgv.RowHeadersVisible && _dgvSum.RowHeadersWidth != dgv.RowHeadersWidth)
                _dgvSum.RowHeadersWidth = dgv.RowHeadersWidth;
            {
                var loopTo = _dgvSum.Columns.Count - 1;
                // Columns are paired by position, and DisplayIndex is copied as well, so a column
                // the user dragged in the list lines up with its total.
                for (var i = 0; i <= loopTo; i++)
                {
                    if (i >= dgv.Columns.Count)
                        break;
                    var src = dgv.Columns[i];
                    var dst = _dgvSum.Columns[i];
                    if (dst.Visible != src.Visible)
                        dst.Visible = src.Visible;
                    if (dst.Width != src.Width)
                        dst.Width = src.Width;
                    if (dst.DisplayIndex != src.DisplayIndex)
                        dst.DisplayIndex = src.DisplayIndex;
                }
            }
            // The offset is copied only when rows exist.
            if (_dgvSum.Rows.Count > 0)
                _dgvSum.HorizontalScrollingOffset = dgv.HorizontalScrollingOffset;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("CarReportBase.SyncSum", ex);
        }
        finally
        {
            _sumSyncing = false;
        }
    }

    private void FitSum()
    {
        if (_dgvSum == null)
            return;
        var rows = _dgvSum.Rows.Count;
        _dgvSum.Visible = rows > 0;
        // With 2 rows and a row height of 22 the height becomes 2 × 22 + 3 = 47; with 0 rows the
        // grid is hidden.
        _dgvSum.Height = rows * _dgvSum.RowTemplate.Height + 3; // 하단고정 시 세로 맞춤 + 위 여백
        SyncSum();
    }

    // 인쇄·Excel 출력 시 합계 행을 목록 그리드 끝에 일시 추가 → 기본 출력 경로로 처리(재사용)
    private void WithSumRows(Action output)
    {
        // Indexes of the rows appended to the list grid, kept so exactly those rows are removed
        // afterwards.
        var added = new List<int>();
        try
        {
            if (_dgvSum != null)
                foreach (DataGridViewRow r in _dgvSum.Rows)
                {
                    var vals = new object[dgv.Columns.Count];
                    // Copies up to the smaller of the list's column count and the row's cell
                    // count; any remaining slots stay null.
                    for (var i = 0; i < vals.Length && i < r.Cells.Count; i++)
                        vals[i] = r.Cells[i].Value;
                    var idx = dgv.Rows.Add(vals);
                    dgv.Rows[idx].DefaultCellStyle.BackColor = r.DefaultCellStyle.BackColor;
                    dgv.Rows[idx].DefaultCellStyle.Font = r.DefaultCellStyle.Font;
                    added.Add(idx);
                }
            output();
        }
        finally
        {
            // Removing from the last index back keeps the earlier indexes valid, and the finally
            // block removes the rows even when printing or export throws.
            for (var i = added.Count - 1; i >= 0; i--)
                if (added[i] < dgv.Rows.Count)
                    dgv.Rows.RemoveAt(added[i]);
        }
    }

    private void btnPrintSetup_Click(object s, EventArgs e)
    {
        try
        {
            // Only shows the dialog; its result is not used, and any error is ignored.
            using var dlg = new PrintDialog();
            dlg.ShowDialog(this);
        }
        catch
        {
        }
    }

    private void btnClose_Click(object s, EventArgs e) => Close();

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey creates the per-program key if it does not exist yet; any registry
            // error is ignored so closing or resizing never fails on it.
            using var root = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegRoot);
            if (root == null)
                return;
            root.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            root.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            root.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            root.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Returns the value as trimmed text, or an empty string when the key is missing or holds null
    /// or DBNull.
    /// </summary>
    protected string S(IDictionary<string, object> d, string k)
    {
        if (d.TryGetValue(k, out var v) && v != null && !ReferenceEquals(v, DBNull.Value))
            return v.ToString().Trim();
        return "";
    }

    /// <summary>
    /// Returns the value as a whole number with group separators, e.g. 1234567.8 becomes
    /// "1,234,568" under a comma-grouping culture; missing, null, DBNull, unparsable and zero
    /// values all give an empty string.
    /// </summary>
    protected string N(IDictionary<string, object> d, string k)
    {
        if (!d.TryGetValue(k, out var v) || v == null || ReferenceEquals(v, DBNull.Value))
            return "";
        return decimal.TryParse(v.ToString(), out var n) && n != 0m ? n.ToString("N0") : "";
    }

    private void RestoreSettings()
    {
        try
        {
            // OpenSubKey returns null when the key was never written, and the form then keeps the
            // size set in the constructor.
            using var root = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegRoot);
            if (root == null)
                return;
            // Missing values fall back to 60, 60, 1200 and 700, and width and height are raised to
            // at least the minimum size, so a stored width of 800 becomes 1000.
            SetBounds(
                Conversions.ToInteger(root.GetValue("FORM_LEFT", 60)),
                Conversions.ToInteger(root.GetValue("FORM_TOP", 60)),
                Math.Max(Conversions.ToInteger(root.GetValue("FORM_WIDTH", 1200)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(root.GetValue("FORM_HEIGHT", 700)), MinimumSize.Height));
        }
        catch
        {
        }
    }
}
