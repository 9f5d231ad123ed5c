using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>
/// DataGridView의 column header를 2줄로 쓴다 — 상위(그룹) + 하위(subheader).
///
/// 여기서는 column header를 OwnerDraw처럼 직접 그린다:
///   - 위 절반 : 그룹명 (같은 그룹의 열들을 하나의 셀처럼)
///   - 아래 절반: subheader (통화 PLN/BRL/IDR, 세부 항목명)
/// 컬럼은 건드리지 않는다 (순서·넓이·표시 그대로). 모든 멤버는 fail-soft.
///
/// dgv별 상태는 ConditionalWeakTable로 dgv에 묶는다 (정적 Dictionary는
/// dgv 소멸 후에도 남아 메모리 누수).
/// </summary>
public static class GridGroupHeader
{
    private const TextFormatFlags TF = TextFormatFlags.HorizontalCenter
                                     | TextFormatFlags.VerticalCenter
                                     | TextFormatFlags.SingleLine
                                     | TextFormatFlags.EndEllipsis
                                     | TextFormatFlags.NoPrefix;

    private sealed class State
    {
        public List<(string Group, int[] Cols)> Groups = new();
        public Dictionary<int, int> ColGroup = new();
        public Dictionary<int, string> SubCaps = new();
        public int OrigHeight;
        public DataGridViewColumnHeadersHeightSizeMode OrigMode;
    }

    private static readonly ConditionalWeakTable<DataGridView, State> _state = new();
    private static readonly ConditionalWeakTable<DataGridView, object> _keepRows = new();

    /// <summary>2줄 모드가 붙어 있는 dgv 인가.</summary>
    public static bool IsAttached(DataGridView dgv)
        => dgv != null && _state.TryGetValue(dgv, out _);

    /// <summary>
    /// 현재 부착된 layout (groups, 하위 캡션) 의 복사본.
    /// 그룹 헤더를 다시 그릴 때 같은 layout 을 다시 넘기는 데 쓴다.
    /// </summary>
    public static bool TryGetLayout(DataGridView dgv,
        out IReadOnlyList<(string Group, int[] Cols)> groups,
        out IReadOnlyDictionary<int, string> subCaptions)
    {
        groups = null;
        subCaptions = null;
        if (dgv == null || !_state.TryGetValue(dgv, out var st) || st.Groups.Count == 0)
            return false;
        // The column arrays are cloned and the captions copied, so callers cannot change the
        // attached state through the returned values.
        groups = st.Groups.Select(g => (g.Group, (int[])g.Cols.Clone())).ToList();
        subCaptions = new Dictionary<int, string>(st.SubCaps);
        return true;
    }

    /// <summary>
    /// groups는 상위(그룹) 헤더 줄 — 그룹명과 그 그룹에 속한 열 인덱스 목록.
    /// 열들은 DisplayIndex 순으로 인접해야 하며, 보이지 않는 열은 그리지 않는다.
    /// subCaptions는 열 인덱스별 하위 캡션. 없으면 HeaderText에서 앞의 그룹명을
    /// 떼어낸 나머지를 쓴다.
    /// </summary>
    public static void Attach(DataGridView dgv,
                              IEnumerable<(string Group, int[] Cols)> groups,
                              IDictionary<int, string> subCaptions = null)
    {
        if (dgv == null || groups == null) return;
        try
        {
            bool fresh = !_state.TryGetValue(dgv, out var st);
            // The original height and size mode are recorded only on the first Attach. Later
            // Attach calls must not overwrite them with the forced two-line values, or Detach
            // would not restore the one-line header.
            if (fresh) { st = new State { OrigHeight = dgv.ColumnHeadersHeight, OrigMode = dgv.ColumnHeadersHeightSizeMode }; _state.Add(dgv, st); }
            // Groups with a null or empty column list are dropped here, so later loops can assume
            // at least one index.
            st.Groups = groups.Where(g => g.Cols != null && g.Cols.Length > 0).ToList();
            st.ColGroup.Clear();
            st.SubCaps.Clear();
            for (int gi = 0; gi < st.Groups.Count; gi++)
            {
                var (gname, cols) = st.Groups[gi];
                foreach (var ci in cols)
                {
                    // Out-of-range indices are skipped without throwing. They get no sub-caption
                    // and no group membership.
                    if (ci < 0 || ci >= dgv.Columns.Count) continue;
                    st.ColGroup[ci] = gi;
                    string cap = null;
                    if (subCaptions != null && subCaptions.TryGetValue(ci, out var c)) cap = c;
                    if (cap == null)
                    {
                        cap = (dgv.Columns[ci].HeaderText ?? "").Replace("\r", " ").Replace("\n", " ").Trim();
                        // An ordinal prefix match strips a leading group name from the header
                        // text. For example, a group "Total" with header "Total PLN" gives the
                        // sub-caption "PLN".
                        if (!string.IsNullOrEmpty(gname) && cap.StartsWith(gname, System.StringComparison.Ordinal))
                            cap = cap.Substring(gname.Length).Trim();
                    }
                    st.SubCaps[ci] = cap;
                }
            }
            // Handlers are attached only once per grid. Re-attaching with a new layout only
            // replaces the state, so events are not hooked twice.
            if (fresh)
            {
                dgv.CellPainting += OnCellPainting;
                dgv.Paint += OnPaint;
                dgv.Scroll += OnInvalidate;
                dgv.ColumnWidthChanged += OnColumnEvent;
                dgv.ColumnDisplayIndexChanged += OnColumnEvent;
                dgv.ColumnStateChanged += OnColumnStateChanged;
                dgv.Resize += OnInvalidate;
                dgv.FontChanged += OnFontChanged;
                dgv.ColumnHeadersDefaultCellStyleChanged += OnFontChanged;
                dgv.CellStyleContentChanged += OnCellStyleContentChanged;
                dgv.VisibleChanged += OnFontChanged;
            }
            // 헤더 높이를 2줄 높이로 고정.
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.ColumnHeadersHeight = GroupHeight(dgv);
            InvalidateHeader(dgv);
        }
        catch (System.Exception ex) { ErrorLogger.Log("GridGroupHeader.Attach", ex); }
    }

    /// <summary>2줄 모드를 벗기고 원래 한 줄 헤더로 돌린다.</summary>
    public static void Detach(DataGridView dgv)
    {
        if (dgv == null || !_state.TryGetValue(dgv, out var st)) return;
        try
        {
            dgv.CellPainting -= OnCellPainting;
            dgv.Paint -= OnPaint;
            dgv.Scroll -= OnInvalidate;
            dgv.ColumnWidthChanged -= OnColumnEvent;
            dgv.ColumnDisplayIndexChanged -= OnColumnEvent;
            dgv.ColumnStateChanged -= OnColumnStateChanged;
            dgv.Resize -= OnInvalidate;
            dgv.FontChanged -= OnFontChanged;
            dgv.ColumnHeadersDefaultCellStyleChanged -= OnFontChanged;
            dgv.CellStyleContentChanged -= OnCellStyleContentChanged;
            dgv.VisibleChanged -= OnFontChanged;
            // The state is removed before the height is restored. The handlers are already
            // unhooked, so the restore does not trigger another Refit.
            _state.Remove(dgv);
            dgv.ColumnHeadersHeight = st.OrigHeight;
            dgv.ColumnHeadersHeightSizeMode = st.OrigMode;
            dgv.Invalidate();
        }
        catch (System.Exception ex) { ErrorLogger.Log("GridGroupHeader.Detach", ex); }
    }

    /// <summary>헤더 전체 높이 — 그룹행(위)과 하위행(아래) 합.</summary>
    private static int GroupHeight(DataGridView dgv)
    {
        var f = dgv.ColumnHeadersDefaultCellStyle.Font ?? dgv.Font;
        // 단일 줄 높이의 4/3배와 글꼴 두 줄 높이 중 큰 값.
        return System.Math.Max((int)System.Math.Round(2 * SingleHeight(dgv) * 2.0 / 3), 2 * (f.Height + 2));
    }

    /// <summary>단일 줄 헤더 높이.</summary>
    private static int SingleHeight(DataGridView dgv)
    {
        var f = dgv.ColumnHeadersDefaultCellStyle.Font ?? dgv.Font;
        // There is a floor of 26 pixels. Otherwise it is the font height plus 10 of padding.
        return System.Math.Max(26, f.Height + 10);
    }

    /// <summary>
    /// header 높이와 rows 행이 모두 들어가도록 dgv(또는 grow)의 높이를 키운다.
    /// header 높이가 바뀌거나 handle이 만들어질 때 다시 맞춘다.
    /// </summary>
    public static void KeepRowsVisible(DataGridView dgv, int rows, Control grow = null)
    {
        if (dgv == null || rows <= 0) return;
        bool fresh = !_keepRows.TryGetValue(dgv, out _);
        // An existing entry is removed and added again so the grid stays marked. The event
        // handlers are hooked only on the first call and keep the rows value captured then.
        if (!fresh) _keepRows.Remove(dgv); // 수동 제거 — ConditionalWeakTable에 Replace()는 없다
        _keepRows.Add(dgv, new object());
        if (fresh)
        {
            // The Grow logic runs again whenever the header height changes, such as after Attach
            // or Refit, and once the handle exists, when ClientSize becomes meaningful.
            dgv.ColumnHeadersHeightChanged += (s, e) => Grow();
            dgv.HandleCreated += (s, e) => Grow();
        }
        Grow();

        void Grow()
        {
            try
            {
                int inset = dgv.BorderStyle == BorderStyle.None ? 0 : 2;
                int extra = (dgv.ColumnHeadersVisible ? dgv.ColumnHeadersHeight : 0)
                            + rows * dgv.RowTemplate.Height + inset - dgv.ClientSize.Height - inset;
                // The grid only ever grows. If it is already tall enough, nothing shrinks.
                if (extra > 0)
                {
                    // When a container is given, it is enlarged instead of the grid, so a docked
                    // or anchored grid grows with it.
                    var target = grow ?? dgv;
                    target.Height += extra;
                }
            }
            catch (System.Exception ex) { ErrorLogger.Log("GridGroupHeader.KeepRowsVisible", ex); }
        }
    }

    /// <summary>KeepRowsVisible가 걸린 dgv 인가.</summary>
    public static bool IsKeepRows(DataGridView dgv)
        => dgv != null && _keepRows.TryGetValue(dgv, out _);

    /// <summary>폰트/스타일이 바뀌면 2줄 높이를 다시 맞춘다.</summary>
    private static void Refit(DataGridView dgv)
    {
        try
        {
            if (dgv == null || !_state.TryGetValue(dgv, out _)) return;
            int want = GroupHeight(dgv);
            // Each property is set only when it differs, to avoid header height change events and
            // repaints that would do nothing.
            if (dgv.ColumnHeadersHeightSizeMode != DataGridViewColumnHeadersHeightSizeMode.DisableResizing)
                dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            if (dgv.ColumnHeadersHeight != want) dgv.ColumnHeadersHeight = want;
            InvalidateHeader(dgv);
        }
        catch (System.Exception ex) { ErrorLogger.Log("GridGroupHeader.Refit", ex); }
    }

    private static void OnFontChanged(object sender, System.EventArgs e) => Refit(sender as DataGridView);
    private static void OnCellStyleContentChanged(object sender, DataGridViewCellStyleContentChangedEventArgs e)
    {
        // Only style changes that can affect header font or size trigger a refit. Changes to row
        // or cell styles are ignored.
        if (e.CellStyleScope == DataGridViewCellStyleScopes.ColumnHeaders
            || e.CellStyleScope == DataGridViewCellStyleScopes.DataGridView)
            Refit(sender as DataGridView);
    }

    private static void InvalidateHeader(DataGridView dgv)
    {
        // When headers are hidden there is nothing to repaint. Only the header strip is
        // invalidated, not the whole grid.
        if (dgv.ColumnHeadersVisible)
            dgv.Invalidate(new Rectangle(0, 0, dgv.ClientSize.Width, dgv.ColumnHeadersHeight));
    }

    private static void OnInvalidate(object sender, System.EventArgs e)
    {
        if (sender is DataGridView dgv) InvalidateHeader(dgv);
    }

    private static void OnColumnEvent(object sender, DataGridViewColumnEventArgs e)
    {
        if (sender is DataGridView dgv) InvalidateHeader(dgv);
    }

    private static void OnColumnStateChanged(object sender, DataGridViewColumnStateChangedEventArgs e)
    {
        if (sender is DataGridView dgv) InvalidateHeader(dgv);
    }

    private static Color LineColor(Color back, Color fore)
    {
        if (back.IsEmpty) back = SystemColors.Control;
        if (fore.IsEmpty) fore = SystemColors.ControlText;
        // The line colour is the midpoint between header back and fore colours. For example, back
        // 240 and fore 0 per channel give 120.
        return Color.FromArgb((int)(back.R + (fore.R - back.R) * 0.5f),
                              (int)(back.G + (fore.G - back.G) * 0.5f),
                              (int)(back.B + (fore.B - back.B) * 0.5f));
    }

    /// <summary>
    /// 각 헤더 셀을 그린다 — 그룹에 속한 열은 아래 절반에 subheader를, 그 외 열은
    /// 셀 전체에 HeaderText를 그리고, 정렬 중이면 오른쪽에 삼각형을 붙인다.
    /// 글꼴·색은 cellStyle → columnHeadersDefaultCellStyle 순으로 고른다.
    /// </summary>
    private static void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
        // Only column header cells are drawn here. The top-left corner cell (-1) and data rows
        // keep the default painting.
        if (e.RowIndex != -1 || e.ColumnIndex < 0) return;
        if (!(sender is DataGridView dgv) || !_state.TryGetValue(dgv, out var st)) return;
        try
        {
            var cb = e.CellBounds;
            Color back = e.CellStyle.BackColor.IsEmpty ? dgv.ColumnHeadersDefaultCellStyle.BackColor : e.CellStyle.BackColor;
            Color fore = e.CellStyle.ForeColor.IsEmpty ? dgv.ColumnHeadersDefaultCellStyle.ForeColor : e.CellStyle.ForeColor;
            var font = e.CellStyle.Font ?? dgv.ColumnHeadersDefaultCellStyle.Font ?? dgv.Font;
            Color line = LineColor(dgv.ColumnHeadersDefaultCellStyle.BackColor,
                dgv.ColumnHeadersDefaultCellStyle.ForeColor);

            using (var brush = new SolidBrush(back)) e.Graphics.FillRectangle(brush, cb);
            string caption;
            Rectangle slot;
            // A grouped column leaves the top half blank here. OnPaint fills that half with the
            // group caption after the cells are drawn, so the two must split the height the same
            // way (Height / 2).
            if (st.ColGroup.ContainsKey(e.ColumnIndex))
            {
                // 하위 줄: subheader
                int halfY = cb.Top + cb.Height / 2; // 상위(그룹명) 칸은 절반 높이. 하위(subheader) 칸은 나머지 전부임.
                slot = new Rectangle(cb.Left, halfY, cb.Width, cb.Bottom - halfY);
                st.SubCaps.TryGetValue(e.ColumnIndex, out caption);
            }
            else
            {
                // 그룹 밖 열: 헤더 전체 높이에 한 줄로.
                slot = cb;
                caption = (dgv.Columns[e.ColumnIndex].HeaderText ?? "").Replace("\r", "").Replace("\n", " ");
            }

            var sortDir = dgv.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection;
            // A sort glyph reserves 10 pixels on the right of the text area. The triangle is drawn
            // only when the slot is wider than 16 pixels.
            int glyphW = sortDir == SortOrder.None ? 0 : 10;
            TextRenderer.DrawText(e.Graphics, caption ?? "", font,
                new Rectangle(slot.Left + 2, slot.Top, System.Math.Max(0, slot.Width - 4 - glyphW), slot.Height),
                fore, TF);
            if (glyphW > 0 && slot.Width > 16)
            {
                int gx = slot.Right - 8;
                int gy = slot.Top + slot.Height / 2;
                Point[] tri = sortDir == SortOrder.Ascending
                    ? new[] { new Point(gx - 4, gy + 2), new Point(gx + 4, gy + 2), new Point(gx, gy - 3) }
                    : new[] { new Point(gx - 4, gy - 2), new Point(gx + 4, gy - 2), new Point(gx, gy + 3) };
                using (var brush = new SolidBrush(fore)) e.Graphics.FillPolygon(brush, tri);
            }
            using (var pen = new Pen(line))
            {
                // The right separator starts at slot.Top. For grouped columns it covers only the
                // lower half, so the group caption cell above has no inner vertical lines.
                e.Graphics.DrawLine(pen, cb.Right - 1, slot.Top, cb.Right - 1, cb.Bottom - 1);
                e.Graphics.DrawLine(pen, cb.Left, cb.Bottom - 1, cb.Right - 1, cb.Bottom - 1);
            }
            // Handled stops the default header painting, which would otherwise draw over the
            // two-line layout.
            e.Handled = true;
        }
        catch (System.Exception ex) { ErrorLogger.Log("GridGroupHeader.CellPainting", ex); }
    }

    /// <summary>
    /// 그룹명 하나 — 같은 그룹의 모든 visible 컬럼 전체 폭.
    /// </summary>
    private static void OnPaint(object sender, PaintEventArgs e)
    {
        if (!(sender is DataGridView dgv) || !_state.TryGetValue(dgv, out var st)) return;
        if (!dgv.ColumnHeadersVisible) return;
        try
        {
            int h = dgv.ColumnHeadersHeight;
            // The border widths here must match what the grid draws: 2 for Fixed3D, 1 for
            // FixedSingle, 0 for None. A wrong value shifts every group span.
            int bw = dgv.BorderStyle == BorderStyle.None ? 0
                   : dgv.BorderStyle == BorderStyle.Fixed3D ? 2 : 1;
            int headerLeft = (dgv.RowHeadersVisible ? dgv.RowHeadersWidth : 0) + bw;
            // This ends as the client x where scrolling columns begin: row header width plus
            // border plus every visible frozen column width.
            int frozenW = headerLeft; // frozen 열은 수평 스크롤에 따라 그 자리에 남는다
            foreach (DataGridViewColumn c in dgv.Columns)
                if (c.Visible && c.Frozen) frozenW += c.Width;

            var headerStyle = dgv.ColumnHeadersDefaultCellStyle;
            Color back = headerStyle.BackColor.IsEmpty ? SystemColors.Control : headerStyle.BackColor;
            Color fore = headerStyle.ForeColor.IsEmpty ? SystemColors.ControlText : headerStyle.ForeColor;
            var font = headerStyle.Font ?? dgv.Font;
            Color line = LineColor(back, fore);
            int hScroll = dgv.FirstDisplayedScrollingColumnIndex;

            // 1) 표시 순서대로 정규화: visible 만, DisplayIndex 순.
            //    '표시 순서로 인접'이라는 계약대로 DisplayIndex 로 정렬한다 (입력 순서 아님).
            // 2) 그룹이 frozen/scrolling 경계에 걸치면 두 run 으로 나눈다.
            //    frozen 영역은 수평 스크롤로 밀리지 않으므로 같은 그룹이라도 두 셀처럼 그려야
            //    스크롤 중 서로 어긋나지 않는다.
            var runs = new List<(string Group, List<DataGridViewColumn> Cols)>();
            foreach (var (gname, cols) in st.Groups)
            {
                var colsOrdered = cols
                                 .Where(ci => ci >= 0 && ci < dgv.Columns.Count && dgv.Columns[ci].Visible)
                               .Select(ci => dgv.Columns[ci])
                               .OrderBy(c => c.DisplayIndex)
                               .ToList();
                if (colsOrdered.Count == 0) continue;
                var frozen = colsOrdered.Where(c => c.Frozen).ToList();
                var scrolling = colsOrdered.Where(c => !c.Frozen).ToList();
                // A group with both frozen and scrolling columns becomes two runs. Frozen columns
                // stay put during horizontal scrolling, and one span across both areas would split
                // apart.
                if (frozen.Count > 0 && scrolling.Count > 0)
                {
                    runs.Add((gname, frozen));
                    runs.Add((gname, scrolling));
                    continue;
                }
                runs.Add((gname, colsOrdered));
            }
            foreach (var (gname, cols) in runs)
            {
                if (cols.Count == 0) continue;

                // 보이는 첫 열의 사각형에서, 스크롤로 가려진 앞 열들의 폭만큼 왼쪽으로 늘린 시작점.
                int x = int.MinValue;
                int xAcc = 0;
                int top = bw;
                // These are fallbacks only. They are replaced by the first visible column's header
                // rectangle below.
                int bottom = bw + (h - bw) / 2;
                foreach (var c in cols)
                {
                    var vr = dgv.GetCellDisplayRectangle(c.Index, -1, true);
                    if (vr.Width <= 0) { xAcc += c.Width; continue; }
                    top = vr.Top;
                    bottom = vr.Top + vr.Height / 2;
                    int cx = vr.X;
                    // When the first displayed scrolling column is cut off on the left, its
                    // display rectangle is only the visible part, so the start is moved back to
                    // where the whole column would begin. For example, a 100-wide column showing
                    // 30 pixels at X=150 gives cx = 180 - 100 = 80.
                    if (!c.Frozen && c.Index == hScroll && vr.Width < c.Width)
                        cx = vr.Right - c.Width;
                    x = cx - xAcc;
                    break;
                }
                // Leaving x at int.MinValue means no column of the run is on screen, so nothing is
                // drawn for it.
                if (x == int.MinValue) continue;
                int w = cols.Sum(c => c.Width);
                var span = new Rectangle(x, top, w, System.Math.Max(1, bottom - top));

                // 그릴 수 있는 영역: frozen run 은 row header 오른쪽부터, scrolling run 은
                // frozen 영역 오른쪽부터 — scrolling 그룹명이 frozen 열 위에 그려지지 않도록.
                int left = cols[0].Frozen ? headerLeft : frozenW;
                var heap = new Rectangle(left, top, System.Math.Max(0, dgv.ClientSize.Width - bw - left), System.Math.Max(0, bottom - top));
                var clip = Rectangle.Intersect(heap, e.ClipRectangle);
                if (clip.Width <= 0 || clip.Height <= 0) continue;
                if (Rectangle.Intersect(clip, span).IsEmpty) continue; // frozen은 headerLeft..right, 그 외는 frozenW..right

                var g = e.Graphics;
                // The old clip is saved and restored, so the clip for one run does not carry over
                // to later runs or to the rest of the grid's painting.
                var save = g.Clip;
                g.SetClip(clip);
                using (var brush = new SolidBrush(back)) g.FillRectangle(brush, span);
                TextRenderer.DrawText(g, gname ?? "", font,
                    new Rectangle(span.Left + 2, span.Top, System.Math.Max(0, span.Width - 4), span.Height),
                    fore, TF);
                using (var pen = new Pen(line))
                {
                    g.DrawLine(pen, span.Right - 1, span.Top, span.Right - 1, span.Bottom - 1);
                    g.DrawLine(pen, span.Left, span.Bottom - 1, span.Right - 1, span.Bottom - 1);
                }
                g.Clip = save;
                save.Dispose();
            }
        }
        catch (System.Exception ex) { ErrorLogger.Log("GridGroupHeader.Paint", ex); }
    }
}
