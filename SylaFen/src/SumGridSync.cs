/*
 * Keeps a summary grid's columns lined up under a main grid by matching the two grids' columns on
 * header text with spaces removed. Attach hooks main-grid layout, scroll and data events, plus the
 * summary grid's handle and column events, to a single Sync call. A shared State object's Busy
 * flag stops Sync from re-entering itself. Matched summary columns take the main grid's offsets
 * and widths. Summary-only columns that come before the first match fill the leading gap; if there
 * are none, the summary row header fills it. The horizontal scroll offset is copied last.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 메인 그리드(DataGridView) 열 폭을 그 아래 합계 그리드(sumGrid)에 맞춤.
    /// 공통 배경: 화면마다 컬럼 구성이 달라서 합계 그리드 column 명칭을 키로 삼음.
    ///  - dgv 에 있는 동명 컬럼  → dgv 열의 위치·순서를 그대로 따름
    ///  - 첫 동명 컬럼보다 앞에 있는 합계 전용 컬럼(예: 수량 → 박스/낱개) → 맨 왼쪽부터 쌓여
    ///    dgv 열이 처음으로 나오는 지점까지의 여유를 채움 (첫 열이 나머지를, 그 뒤는 5px)
    ///  - 앞에 채울 합계 전용 컬럼이 없으면 합계 그리드 행 헤더를 켜서 그 폭으로 여유를 맞춤
    /// </summary>
    public static class SumGridSync
    {
        /// <summary>
        /// One instance per Attach call, captured by the Apply closure, so each grid pair has its
        /// own re-entry guard.
        /// </summary>
        private sealed class State { public bool Busy; }

        public static void Attach(DataGridView dgv, DataGridView sum)
        {
            if (dgv == null || sum == null) return;
            var st = new State();
            // The summary grid never scrolls by itself; its horizontal position is set from the
            // main grid at the end of Sync.
            sum.ScrollBars = ScrollBars.None;                       // 자체 스크롤바 제거
            sum.AllowUserToResizeColumns = false;
            sum.AllowUserToOrderColumns = false;

            dgv.ColumnWidthChanged += (s, e) => Apply();
            dgv.ColumnStateChanged += (s, e) => Apply();            // Visible 토글
            dgv.ColumnDisplayIndexChanged += (s, e) => Apply();
            dgv.RowHeadersWidthChanged += (s, e) => Apply();
            dgv.Scroll += (s, e) => Apply();
            dgv.SizeChanged += (s, e) => Apply();
            dgv.DataBindingComplete += (s, e) => Apply();
            dgv.RowsAdded += (s, e) => Apply();
            sum.HandleCreated += (s, e) => Apply();
            sum.ColumnAdded += (s, e) => Apply();
            // Runs once right away so the layout is correct before any event fires.
            Apply();

            void Apply() => Sync(dgv, sum, st);
        }

        private static void Sync(DataGridView dgv, DataGridView sum, State st)
        {
            // Sync changes widths, display indices and row headers, which can raise events that
            // call it again; the flag turns those nested calls into no-ops.
            if (st.Busy) return;
            if (dgv.Columns.Count == 0 || sum.Columns.Count == 0) return;
            st.Busy = true;
            try
            {
                var cols = GridReportHelper.OrderedVisible(dgv);
                var x0 = new Dictionary<DataGridViewColumn, int>();
                int x = 0;
                // Cumulative left offsets in the order returned, e.g. widths 80, 120, 60 give
                // offsets 0, 80, 200.
                foreach (var c in cols) { x0[c] = x; x += c.Width; }

                var byName = new Dictionary<string, DataGridViewColumn>();
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    string n = H(c);
                    // Scans every main column, hidden ones included; columns with empty names are
                    // skipped, and the first column with a given name wins.
                    if (n.Length > 0 && !byName.ContainsKey(n)) byName[n] = c;
                }

                var common = new List<(DataGridViewColumn S, DataGridViewColumn D)>();
                var leads = new List<DataGridViewColumn>();
                var trail = new List<DataGridViewColumn>();
                bool seenCommon = false;
                // Uses collection order: unmatched columns before the first name match become
                // leads, later ones become trail, and a summary column whose match is hidden is
                // hidden too.
                foreach (DataGridViewColumn sc in sum.Columns)
                {
                    if (byName.TryGetValue(H(sc), out var dc))
                    {
                        seenCommon = true;
                        if (dc.Visible) common.Add((sc, dc));
                        else if (sc.Visible) sc.Visible = false;
                    }
                    else if (!seenCommon) leads.Add(sc);
                    else trail.Add(sc);
                }
                // Nothing visible to align against, so the summary grid is left as it is; finally
                // still clears Busy.
                if (common.Count == 0) return;

                // Puts the summary columns in the main grid's left-to-right order.
                common.Sort((a, b) => x0[a.D].CompareTo(x0[b.D]));
                // 앞 여유 예약폭: 메인 행 헤더 + 첫 공통 열 앞까지의 폭
                int reserve = (dgv.RowHeadersVisible ? dgv.RowHeadersWidth : 0) + x0[common[0].D];

                // Next display index to assign, handed out to leads, then matched columns, then
                // trail.
                int di = 0;
                if (leads.Count > 0)
                {
                    int leadRh = sum.RowHeadersVisible ? sum.RowHeadersWidth : 0;
                    // The leads share the gap left after any summary row header, and never get
                    // less than 5.
                    int leadTotal = Math.Max(reserve - leadRh, 5);
                    int nLead = leads.Count;
                    for (int i = 0; i < nLead; i++)
                    {
                        var c = leads[i];
                        // With a gap of 150 and three leads, the first gets 150 - 2*5 = 140 and
                        // the others get 5 each, which adds back up to 150.
                        int w = i == 0 ? Math.Max(leadTotal - 5 * (nLead - 1), 5) : 5;
                        if (c.Width != w) c.Width = w;
                        if (c.DisplayIndex != di) c.DisplayIndex = di;
                        di++;
                    }
                }
                else
                {
                    // With no leads, the row header alone covers the gap; fixing its resize mode
                    // stops auto-sizing from changing the width set below.
                    sum.RowHeadersVisible = true;
                    if (sum.RowHeadersWidthSizeMode != DataGridViewRowHeadersWidthSizeMode.DisableResizing)
                        sum.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
                    // DataGridView rejects row header widths under 4.
                    reserve = Math.Max(reserve, 4);
                    if (sum.RowHeadersWidth != reserve) sum.RowHeadersWidth = reserve;
                }

                for (int i = 0; i < common.Count; i++)
                {
                    var (SumCol, DataCol) = common[i];
                    int sx = x0[DataCol];
                    // A column spans up to the next matched column, so unmatched main columns in
                    // between widen it; e.g. matches at 0 and 200 give the first a width of 200.
                    // The last one takes its own main-column width.
                    int nextX = (i + 1 < common.Count) ? x0[common[i + 1].D] : sx + DataCol.Width;
                    int w = Math.Max(nextX - sx, 5);
                    if (!SumCol.Visible) SumCol.Visible = true;
                    if (SumCol.Width != w) SumCol.Width = w;
                    if (SumCol.DisplayIndex != di) SumCol.DisplayIndex = di;
                    di++;
                }
                foreach (var c in trail)
                {
                    // Trailing columns follow in collection order; the bound keeps the index
                    // inside the valid range.
                    if (di < sum.Columns.Count && c.DisplayIndex != di) c.DisplayIndex = di;
                    di++;
                }

                // 가로 스크롤 위치를 메인 그리드와 맞춤
                try { sum.HorizontalScrollingOffset = dgv.HorizontalScrollingOffset; } catch { }
            }
            catch (Exception ex) { ErrorLogger.Log("SumGridSync.Sync", ex); }
            finally { st.Busy = false; }
        }

        /// <summary>
        /// Null headers become "", and internal spaces are removed so headers differing only in
        /// spacing still match.
        /// </summary>
        private static string H(DataGridViewColumn c) => (c.HeaderText ?? "").Replace(" ", "").Trim();
    }
}
