/*
 * Lets the user select several columns by clicking or dragging across the column headers and then
 * resize them all at once. Attach keeps one State per grid, holding the selected column indices,
 * an anchor and two flags. The mouse handlers fill that state, and OnPaint draws a blue overlay on
 * the selected headers. When the user drags one selected column's border while two or more columns
 * are selected, OnColumnWidthChanged copies that width to the rest of the selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>열너비 다중 조정 — 헤더 드래그로 여러 열 선택 → 한 열 폭 바꾸면 선택한 열 전체에 적용.
///   1) 헤더 좌클릭 드래그(또는 Shift+클릭 범위)로 ≥2열을 선택하면 선택된 열 폭 조정 시 그 열들 전체에 같은 값 적용
///   2) 폭 한 열만 조정하면 일반처럼 그대로
/// 선택된 열의 헤더는 파란색으로 표시한다.</summary>
public static class GridMultiResize
{
    /// <summary>
    /// The weak table links state to a grid without keeping the grid alive, and it lets Attach spot
    /// a grid that is already attached.
    /// </summary>
    private static readonly ConditionalWeakTable<DataGridView, State> _st = new();
    // 선택된 헤더 채움색/밑줄색
    private static readonly Color SelFill = Color.FromArgb(70, 60, 130, 230);
    private static readonly Color SelLine = Color.FromArgb(40, 90, 200);

    private sealed class State
    {
        public bool Dragging;      // 다중 선택 드래그 중
        /// <summary>
        /// Setting Width inside OnColumnWidthChanged raises the event again, so this flag makes
        /// those nested calls return early.
        /// </summary>
        public bool Applying;      // 자동 적용 중(재귀 방지)
        /// <summary>
        /// Holds Column.Index values, not display positions.
        /// </summary>
        public readonly HashSet<int> Sel = new();
        /// <summary>
        /// A value of -1 means there is no anchor, so Shift+click does nothing until a plain click
        /// sets one.
        /// </summary>
        public int Anchor = -1;
    }

    public static void Attach(DataGridView? dgv)
    {
        if (dgv == null || _st.TryGetValue(dgv, out _)) return;
        _st.Add(dgv, new State());
        dgv.MouseDown += OnMouseDown;
        dgv.MouseMove += OnMouseMove;
        dgv.MouseUp += OnMouseUp;
        dgv.ColumnWidthChanged += OnColumnWidthChanged;
        dgv.Paint += OnPaint;
        // Scrolling moves the header rectangles, so the overlay must be redrawn.
        dgv.Scroll += (s, e) => InvalidateHeader(dgv);
        // Removing a column shifts the stored indices, so the selection is dropped.
        dgv.ColumnRemoved += (s, e) => Clear(dgv);
    }

    private static State? Get(DataGridView dgv) => _st.TryGetValue(dgv, out var s) ? s : null;
    private static void Clear(DataGridView dgv) { var st = Get(dgv); if (st?.Sel.Count > 0) { st.Sel.Clear(); st.Anchor = -1; InvalidateHeader(dgv); } }

    // 폭 경계(구분선) 근처는 리사이즈가 먼저
    private static bool OnDivider(DataGridView dgv, MouseEventArgs e, DataGridView.HitTestInfo hit)
    {
        // A grid showing the resize cursor is treated as being on a divider. Otherwise a click
        // within 4 px of an edge counts, for example x=117 against a right edge at 120.
        if (dgv.Cursor == Cursors.SizeWE) return true;
        if (hit.Type != DataGridViewHitTestType.ColumnHeader || hit.ColumnIndex < 0) return false;
        var rect = dgv.GetColumnDisplayRectangle(hit.ColumnIndex, false);
        return Math.Abs(e.X - rect.Right) <= 4 || Math.Abs(e.X - rect.Left) <= 4;
    }

    // 헤더 좌클릭 드래그 = 범위 선택, Shift+클릭 = 앵커~현재 열, 헤더 밖 클릭 = 선택 해제
    private static void OnMouseDown(object? sender, MouseEventArgs e)
    {
        if (sender is not DataGridView dgv || e.Button != MouseButtons.Left) return;
        var st = Get(dgv); if (st == null) return;
        try
        {
            var hit = dgv.HitTest(e.X, e.Y);
            // The built-in resize handles divider clicks, and the selection stays so that the drag
            // can apply to the whole group.
            if (OnDivider(dgv, e, hit)) return;
            if (hit.Type != DataGridViewHitTestType.ColumnHeader || hit.ColumnIndex < 0)
            { Clear(dgv); return; }
            // Shift+click extends the selection from the anchor without moving the anchor or
            // starting a drag.
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift && st.Anchor >= 0)
            { SelectRange(dgv, st, st.Anchor, hit.ColumnIndex); return; }
            // A single selected column has no group effect and is not highlighted.
            st.Anchor = hit.ColumnIndex; st.Dragging = true;
            SelectRange(dgv, st, hit.ColumnIndex, hit.ColumnIndex);
        }
        catch (Exception ex) { ErrorLogger.Log("GridMultiResize.MouseDown", ex); }
    }

    private static void OnMouseMove(object? sender, MouseEventArgs e)
    {
        if (sender is not DataGridView dgv) return;
        var st = Get(dgv); if (st == null || !st.Dragging || (e.Button & MouseButtons.Left) == 0) return;
        try
        {
            // Y is clamped into the header strip, so dragging below it still picks a column by X.
            // For example, with a header height of 25, y=300 becomes 24.
            var hit = dgv.HitTest(e.X, Math.Max(1, Math.Min(e.Y, dgv.ColumnHeadersHeight - 1)));
            if (hit.ColumnIndex >= 0) SelectRange(dgv, st, st.Anchor, hit.ColumnIndex);
        }
        catch (Exception ex) { ErrorLogger.Log("GridMultiResize.MouseMove", ex); }
    }

    private static void OnMouseUp(object? sender, MouseEventArgs e)
    {
        if (sender is DataGridView dgv) { var st = Get(dgv); if (st != null) st.Dragging = false; }
    }

    private static void SelectRange(DataGridView dgv, State st, int anchor, int to)
    {
        if (anchor < 0 || to < 0 || anchor >= dgv.Columns.Count || to >= dgv.Columns.Count) return;
        // The range is taken by DisplayIndex, so reordered columns select what looks contiguous.
        // For example, display indices 5 and 2 give the range 2..5, and hidden columns are
        // skipped.
        int lo = dgv.Columns[anchor].DisplayIndex, hi = dgv.Columns[to].DisplayIndex;
        if (lo > hi) (lo, hi) = (hi, lo);
        var set = new HashSet<int>();
        foreach (DataGridViewColumn c in dgv.Columns)
            if (c.Visible && c.DisplayIndex >= lo && c.DisplayIndex <= hi) set.Add(c.Index);
        // An unchanged selection skips the repaint that would otherwise happen on every mouse
        // move.
        if (set.SetEquals(st.Sel)) return;
        st.Sel.Clear(); st.Sel.UnionWith(set);
        InvalidateHeader(dgv);
    }

    // 열 경계 드래그로 폭이 바뀌면 선택한 열 전체에 같은 폭 일괄 적용
    private static void OnColumnWidthChanged(object? sender, DataGridViewColumnEventArgs e)
    {
        if (sender is not DataGridView dgv || e?.Column == null) return;
        var st = Get(dgv); if (st == null || st.Applying || st.Sel.Count < 2) return;
        if (!st.Sel.Contains(e.Column.Index)) return;
        // Width is copied only when GridColumnChooser.IsUserResizing returns true.
        if (!GridColumnChooser.IsUserResizing(dgv)) return; // 사용자가 직접 조정할 때만 적용
        st.Applying = true;
        try
        {
            // Target widths are clamped to each column's minimum. For example, a target of 30 with
            // a minimum of 50 gives 50.
            int w = e.Column.Width;
            foreach (int idx in st.Sel)
            {
                if (idx == e.Column.Index) continue;
                if (idx < 0 || idx >= dgv.Columns.Count) continue;
                var col = dgv.Columns[idx];
                if (col.Visible && col.Resizable != DataGridViewTriState.False && col.Width != w)
                    col.Width = Math.Max(col.MinimumWidth, w);
            }
        }
        catch (Exception ex) { ErrorLogger.Log("GridMultiResize.WidthChanged", ex); }
        finally { st.Applying = false; }
        // Changed widths move the header rectangles, so the headers are redrawn.
        InvalidateHeader(dgv);
    }

    // 선택된 열(2개 이상)의 헤더를 채우고 밑줄을 그림
    private static void OnPaint(object? sender, PaintEventArgs e)
    {
        if (sender is not DataGridView dgv || !dgv.ColumnHeadersVisible) return;
        var st = Get(dgv); if (st == null || st.Sel.Count < 2) return;
        try
        {
            using var fill = new SolidBrush(SelFill);
            using var pen = new Pen(SelLine, 1f);
            foreach (int idx in st.Sel)
            {
                if (idx < 0 || idx >= dgv.Columns.Count) continue;
                var col = dgv.Columns[idx];
                if (!col.Visible) continue;
                // Row -1 returns the header cell. A width of 0 means the column has scrolled out
                // of view.
                var rect = dgv.GetCellDisplayRectangle(idx, -1, false);
                if (rect.Width <= 0) continue;
                e.Graphics.FillRectangle(fill, rect);
                e.Graphics.DrawLine(pen, rect.Left, rect.Bottom - 2, rect.Right - 1, rect.Bottom - 2);
            }
        }
        catch (Exception ex) { ErrorLogger.Log("GridMultiResize.Paint", ex); }
    }

    private static void InvalidateHeader(DataGridView dgv)
    {
        // Only the header strip is invalidated, and only once the grid has a window handle.
        if (dgv.ColumnHeadersVisible && dgv.IsHandleCreated)
            dgv.Invalidate(new Rectangle(0, 0, dgv.ClientSize.Width, dgv.ColumnHeadersHeight));
    }
}
