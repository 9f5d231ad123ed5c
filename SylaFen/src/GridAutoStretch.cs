/*
 * Keeps DataGridView columns filling the visible width in proportion to remembered base widths.
 * Each grid's State lives in a weak table. Attach wires the grid events: Resize and visibility
 * changes call Stretch directly, while the other events go through Schedule, which merges them
 * into one BeginInvoke. Stretch splits visible columns into autosized (fixed) and stretchable
 * ones, fills in missing base widths, computes the available width and lets Fit distribute it. The
 * Busy flag stops OnWidthChanged from treating Stretch's own width writes as new bases.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 그리드(DataGridView) 자동 탄성 폭.
    /// 각 컬럼의 기준폭(Base)을 저장해 두고, 그리드 크기나 컬럼 구성이 바뀌면
    /// 기준폭 비율대로 보이는 폭 전체를 채우도록 컬럼 폭을 다시 나눈다.
    /// </summary>
    public static class GridAutoStretch
    {

        /// <summary>축소 시 유지할 최소폭 = 기준폭에 곱하는 비율.</summary>
        public const double MIN_SHRINK_RATIO = 0.5;
        /// <summary>축소 시 최소폭 하한(px).</summary>
        public const int MIN_SHRINK_WIDTH = 24;

        /// <summary>
        /// Keys are held weakly, so a collected grid does not keep its State and column dictionary
        /// alive.
        /// </summary>
        private static readonly ConditionalWeakTable<DataGridView, State> _map =
            new ConditionalWeakTable<DataGridView, State>();

        private sealed class State
        {
            /// <summary>
            /// Set only around Stretch's width assignments, so the ColumnWidthChanged events they
            /// raise neither rebase nor re-enter.
            /// </summary>
            public bool Busy;                                  // 자체 폭 조정 중 재진입 차단
            /// <summary>
            /// True from BeginInvoke until its callback runs, so a burst of events queues a single
            /// Stretch.
            /// </summary>
            public bool Pending;                               // BeginInvoke 1회 예약
            /// <summary>
            /// When a different scrollbar instance is found later, that one is hooked too; the
            /// earlier handler stays attached.
            /// </summary>
            public VScrollBar? HookedVs;                            // VScroll 가시성 이벤트 1회 부착 대상
            /// <summary>
            /// Only ratios among stretchable columns matter. Entries are added lazily by Stretch,
            /// replaced on programmatic width changes and rebuilt while the user resizes.
            /// </summary>
            public readonly Dictionary<DataGridViewColumn, int> Base = new Dictionary<DataGridViewColumn, int>();
        }

        private static State Get(DataGridView dgv) => _map.GetValue(dgv, _ => new State());

        /// <summary>그리드가 자체 폭 조정 중인지 여부.</summary>
        public static bool IsAdjusting(DataGridView? dgv)
            => dgv != null && _map.TryGetValue(dgv, out State? st) && st!.Busy;

        /// <summary>그리드 1개에 자동 탄성 폭을 붙인다.</summary>
        public static void Attach(DataGridView dgv)
        {
            if (dgv == null) return;
            // Grids already in Fill mode, without scrollbars, or reported as fixed by
            // GridStyleHelper keep their own sizing.
            if (dgv.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill) return;
            if (dgv.ScrollBars == ScrollBars.None) return;
            if (GridStyleHelper.IsFixedColumns(dgv)) return;
            try
            {
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    // The grid sizes Fill columns itself, so switching them to NotSet leaves their
                    // widths to Stretch.
                    if (c.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                        c.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                }

                // Removing each handler before adding it keeps one subscription when Attach runs
                // again on the same grid.
                dgv.Resize -= OnResize;
                dgv.Resize += OnResize;
                dgv.ColumnAdded -= OnColumnAdded;
                dgv.ColumnAdded += OnColumnAdded;
                dgv.ColumnRemoved -= OnColumnRemoved;
                dgv.ColumnRemoved += OnColumnRemoved;
                dgv.ColumnStateChanged -= OnColumnStateChanged;
                dgv.ColumnStateChanged += OnColumnStateChanged;
                dgv.ColumnWidthChanged -= OnWidthChanged;
                dgv.ColumnWidthChanged += OnWidthChanged;
                dgv.RowHeadersWidthChanged -= OnRowHeadersWidthChanged;
                dgv.RowHeadersWidthChanged += OnRowHeadersWidthChanged;
                dgv.HandleCreated -= OnHandleCreated;
                dgv.HandleCreated += OnHandleCreated;
                HookVScroll(dgv);
                Stretch(dgv);
            }
            catch (Exception ex) { ErrorLogger.Log("GridAutoStretch.Attach", ex); }
        }

        /// <summary>저장된 기준폭을 버리고 현재 폭으로 다시 잡는다.</summary>
        public static void Rebase(DataGridView dgv)
        {
            if (dgv == null) return;
            // With Base empty, Stretch takes every visible column's current width as its new base.
            Get(dgv).Base.Clear();
            Stretch(dgv);
        }

        /// <summary>그리드의 수직 스크롤바 가시성 변경 시 폭을 다시 나누도록 1회 부착한다.</summary>
        private static void HookVScroll(DataGridView dgv)
        {
            try
            {
                State st = Get(dgv);
                foreach (Control c in dgv.Controls)
                    if (c is VScrollBar vs)
                    {
                        // Only the first VScrollBar child is considered. If it is already hooked,
                        // the method returns without adding a duplicate handler.
                        if (ReferenceEquals(st.HookedVs, vs)) return;
                        // Showing or hiding the scrollbar changes the available width by the
                        // scrollbar's width.
                        vs.VisibleChanged += (s, e) => Schedule(dgv);
                        st.HookedVs = vs;
                        return;
                    }
            }
            catch (Exception ex) { ErrorLogger.Log("GridAutoStretch.HookVScroll", ex); }
        }

        /// <summary>핸들 생성 시 스크롤바 부착 후 폭 재분배를 예약한다.</summary>
        private static void OnHandleCreated(object? sender, EventArgs e)
        {
            if (sender is not DataGridView dgv) return;
            HookVScroll(dgv);
            Schedule(dgv);
        }

        /// <summary>
        /// Resize stretches immediately rather than scheduling, so columns follow the grid while it
        /// is being resized.
        /// </summary>
        private static void OnResize(object? sender, EventArgs e)
            => Stretch(sender as DataGridView);
        private static void OnRowHeadersWidthChanged(object? sender, EventArgs e)
            => Schedule(sender as DataGridView);

        private static void OnColumnAdded(object? sender, DataGridViewColumnEventArgs e)
        {
            if (!(sender is DataGridView dgv)) return;
            if (e?.Column?.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                e.Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            Schedule(dgv);
        }
        private static void OnColumnRemoved(object? sender, DataGridViewColumnEventArgs e)
        {
            if (!(sender is DataGridView dgv)) return;
            // Dropping the removed column's entry keeps Base from holding it.
            if (e?.Column != null) Get(dgv).Base.Remove(e.Column);
            Schedule(dgv);
        }
        private static void OnColumnStateChanged(object? sender, DataGridViewColumnStateChangedEventArgs e)
        {
            // Only visibility changes trigger a pass; other state bits such as Selected or Frozen
            // are ignored.
            if (e == null || (e.StateChanged & DataGridViewElementStates.Visible) == 0) return;
            Stretch(sender as DataGridView);
        }

        private static void OnWidthChanged(object? sender, DataGridViewColumnEventArgs e)
        {
            if (!(sender is DataGridView dgv) || e?.Column == null) return;
            State st = Get(dgv);
            if (st.Busy) return;
            // While the user drags a column edge, every visible column's current width becomes its
            // base and no pass is scheduled, so the user's layout becomes the new proportions.
            if (GridColumnChooser.IsUserResizing(dgv))
            {
                st.Base.Clear();
                foreach (DataGridViewColumn c in dgv.Columns)
                    if (c.Visible) st.Base[c] = c.Width;
                return;
            }
            // 바뀐 폭을 새 기준폭으로 저장하고 재분배를 예약한다.
            st.Base[e.Column] = e.Column.Width;
            Schedule(dgv);
        }

        private static void Schedule(DataGridView? dgv)
        {
            if (dgv == null || dgv.IsDisposed) return;
            State st = Get(dgv);
            // BeginInvoke needs a window handle, so without one the pass runs now.
            if (!dgv.IsHandleCreated)
            {
                Stretch(dgv);
                return;
            }
            if (st.Pending) return;
            st.Pending = true;
            // The callback clears Pending before stretching, so events raised during that pass can
            // queue another. If BeginInvoke throws, Pending is reset so that later events are not
            // blocked.
            try { dgv.BeginInvoke(new MethodInvoker(() => { st.Pending = false; Stretch(dgv); })); }
            catch { st.Pending = false; }
        }

        /// <summary>폭 분배. 가변 컬럼들의 기준폭 비율대로 그리드의 남은 보이는 폭을 채운다.
        /// 남는 폭이 너무 작으면(숨겨진 그리드 등) 변경 없이 넘어간다.</summary>
        private static void Stretch(DataGridView? dgv)
        {
            if (dgv == null || dgv.IsDisposed || dgv.Columns.Count == 0) return;
            State st = Get(dgv);
            if (st.Busy) return;
            // Widths held by GridColumnChooser take precedence over proportional filling.
            if (GridColumnChooser.HasUserWidths(dgv)) return;
            if (dgv.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill) return;

            // 다른 그리드로 옮겨졌거나 제거된 컬럼의 Base 항목은 버린다.
            if (st.Base.Count > 0)
            {
                List<DataGridViewColumn>? orphan = null;
                foreach (DataGridViewColumn k in st.Base.Keys)
                    if (!ReferenceEquals(k.DataGridView, dgv)) (orphan ??= new List<DataGridViewColumn>()).Add(k);
                if (orphan != null) foreach (DataGridViewColumn k in orphan) st.Base.Remove(k);
            }

            int fixedSum = 0;
            var fillCols = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                if (col.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                if (!col.Visible) continue;
                // Columns with an inherited autosize mode other than None or NotSet are sized by
                // the grid. Their widths are subtracted as fixed, and they are not stretched.
                DataGridViewAutoSizeColumnMode m = col.InheritedAutoSizeMode;
                if (m != DataGridViewAutoSizeColumnMode.None && m != DataGridViewAutoSizeColumnMode.NotSet)
                    fixedSum += col.Width;
                else
                    fillCols.Add(col);
            }
            if (fillCols.Count == 0) return;

            // Ordering by DisplayIndex makes Fit's rounding remainder go to the leftmost of
            // equally widest columns.
            fillCols.Sort((a, b) => a.DisplayIndex.CompareTo(b.DisplayIndex));
            int n = fillCols.Count;
            var bw = new int[n];
            int baseSum = 0;
            for (int i = 0; i < n; i++)
            {
                DataGridViewColumn col = fillCols[i];
                if (!st.Base.TryGetValue(col, out int b) || b <= 0)
                {
                    // A missing or non-positive base becomes the current width, at least 1.
                    b = System.Math.Max(col.Width, 1);
                    st.Base[col] = b;
                }
                bw[i] = b;
                baseSum += b;
            }
            if (baseSum <= 0) return;

            // Example: a client width of 800, row headers of 41 and a visible scrollbar of 17,
            // with no fixed columns, gives 800-41-17-0-2 = 740.
            int avail = dgv.ClientSize.Width
                      - (dgv.RowHeadersVisible ? dgv.RowHeadersWidth : 0)
                      - VScrollWidth(dgv) - fixedSum - 2;
            // With 3 stretchable columns, a pass needs more than 15 px.
            if (avail <= n * 5) return;   // 가용폭이 거의 없음 — 다음 Resize 까지 보류

            int[] widths = GridAutoStretch.Fit(bw, baseSum, avail);
            st.Busy = true;
            try
            {
                for (int i = 0; i < n; i++)
                    if (fillCols[i].Width != widths[i]) fillCols[i].Width = System.Math.Max(widths[i], fillCols[i].MinimumWidth);
            }
            catch (Exception ex) { ErrorLogger.Log("GridAutoStretch.Stretch", ex); }
            finally { st.Busy = false; }
        }

        /// <summary>기준폭(bw)을 가용폭(avail)에 맞게 비례 배분한다.
        /// 가용폭이 기준합과 같으면 그대로, 넓으면 최소 5px, 좁으면 기준폭의 MIN_SHRINK_RATIO 배(하한 MIN_SHRINK_WIDTH,
        /// 기준폭 이하)까지만 줄인다. 최소폭에 걸린 컬럼은 고정하고 나머지로 다시 비례를 구하며,
        /// 반올림 오차는 가장 넓은 가변 컬럼에 더한다.</summary>
        private static int[] Fit(int[] bw, int baseSum, int avail)
        {
            int n = bw.Length;
            var result = new int[n];
            if (avail == baseSum)
            {
                Array.Copy(bw, result, n);
                return result;
            }
            int[] floors = new int[n];
            for (int i = 0; i < n; i++)
            {
                // When growing, every floor is 5 px. When shrinking, the floor is max(24,
                // ceil(base*0.5)), capped at the base: base 100 gives 50, base 30 gives 24, base
                // 10 gives 10.
                if (avail > baseSum)
                {
                    floors[i] = 5;
                }
                else
                {
                    int half = System.Math.Max(MIN_SHRINK_WIDTH, (int)System.Math.Ceiling(bw[i] * MIN_SHRINK_RATIO));
                    floors[i] = System.Math.Max(5, System.Math.Min(bw[i], half));
                }
            }
            var atFloor = new bool[n];
            double scale = 1;
            // Each pass pins the columns whose scaled width falls below their floor and recomputes
            // the scale from the rest. Every pass except the last pins at least one column, so n+1
            // passes are enough.
            for (int iter = 0; iter <= n; iter++)
            {
                int fixedSum = 0, freeBase = 0;
                for (int i = 0; i < n; i++)
                    if (atFloor[i]) fixedSum += floors[i];
                    else freeBase += bw[i];
                // With every column pinned, the scale from the previous pass stays in place.
                // Example: bases {200,40} with avail 120 pin 40 first and then 200, giving
                // {100,24}, which sums to 124.
                if (freeBase <= 0) break;
                scale = (double)(avail - fixedSum) / freeBase;
                bool bust = false;
                for (int i = 0; i < n; i++)
                {
                    if (!atFloor[i] && bw[i] * scale < floors[i])
                    {
                        atFloor[i] = true;
                        bust = true;
                    }
                }
                if (!bust) break;
            }
            int sum = 0, biggest = -1;
            for (int i = 0; i < n; i++)
            {
                int w = atFloor[i] ? floors[i] : (int)System.Math.Round(bw[i] * scale);
                // Rounding can land below the floor, so the value is clamped up.
                if (w < floors[i]) w = floors[i];
                result[i] = w;
                sum += w;
                if (!atFloor[i] && (biggest < 0 || result[i] > result[biggest])) biggest = i;
            }
            int rem = avail - sum;                          // 반올림·바닥 오차 — 나머지는 최대 컬럼에
            // Example: three bases of 100 with avail 200 scale to 67 each (201). The remainder of
            // -1 goes to the first of them, giving 66, 67, 67. The remainder is skipped if it
            // would push that column below its floor.
            if (biggest >= 0 && rem != 0 && result[biggest] + rem >= floors[biggest]) result[biggest] += rem;
            return result;
        }

        /// <summary>보이는 수직 스크롤바의 폭, 없으면 0.</summary>
        private static int VScrollWidth(DataGridView dgv)
        {
            foreach (Control c in dgv.Controls)
                if (c is VScrollBar vs && vs.Visible) return vs.Width;
            return 0;
        }
    }
}
