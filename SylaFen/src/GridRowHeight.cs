/*
 * Applies the configured row height (AppFontManager.GridRowHeight) to grids, raising it where
 * needed so rows still fit the grid fonts. Apply walks the whole control tree, and for each
 * eligible grid saves the original template height on first use, subscribes to RowsAdded so later
 * rows match, then sets the template and existing rows. A setting of zero or less restores the
 * saved height only for grids changed earlier; grids never touched are left alone.
 */
using System;

using System.Collections.Generic;

using System.Runtime.CompilerServices;

using System.Windows.Forms;



namespace SylaFen

{

    /// <summary>글씨크기 슬라이더(AppFontManager.GridRowHeight)로 그리드 행높이 조절 (v3.3.9)

    /// 그리드의 RowTemplate.Height를 설정값으로 — 적용 시 기존 행 + 이후 추가분.

    /// AutoSizeRowsMode가 None인 일반 그리드만 대상(요약그리드·행유지 그리드 제외). 0=기본.</summary>

    public static class GridRowHeight

    {

        private sealed class State { public int OrigTemplate; }

        /// <summary>
        /// The weak table lets state die with the grid; an entry means the original height is saved
        /// and the RowsAdded handler is attached.
        /// </summary>
        private static readonly ConditionalWeakTable<DataGridView, State> _state = new();



        /// <summary>폼 콘텐츠의 모든 그리드에 일괄 적용.</summary>

        public static void Apply(Control? root)

        {

            if (root == null || root.IsDisposed) return;

            var list = new List<DataGridView>();

            Collect(root, list);

            // Each grid is handled on its own, so a failure is logged and the remaining grids are
            // still processed.
            foreach (var g in list) { try { ApplyGrid(g); } catch (Exception ex) { ErrorLogger.Log("GridRowHeight.Apply", ex); } }

        }

        private static void Collect(Control parent, List<DataGridView> list)

        {

            foreach (Control c in parent.Controls)

            {

                if (c is DataGridView g) list.Add(g);

                if (c.HasChildren) Collect(c, list);

            }

        }



        /// <summary>
        /// Grids with automatic row sizing, grids flagged by IsKeepRows and summary grids are
        /// excluded, so their row heights are not overwritten.
        /// </summary>
        public static bool IsTarget(DataGridView dgv)

        {

            if (dgv == null || dgv.IsDisposed) return false;

            if (dgv.AutoSizeRowsMode != DataGridViewAutoSizeRowsMode.None) return false;

            if (GridGroupHeader.IsKeepRows(dgv)) return false;

            if (GridColumnChooser.IsSummaryGrid(dgv)) return false;

            return true;

        }



        private static void ApplyGrid(DataGridView dgv)

        {

            int v = AppFontManager.GridRowHeight;

            bool was = _state.TryGetValue(dgv, out var st);

            // Restoring runs before the IsTarget check, so a previously changed grid returns to
            // its original height even if it no longer qualifies.
            if (v <= 0)

            {

                if (was) SetHeights(dgv, st!.OrigTemplate);

                return;

            }

            if (!IsTarget(dgv)) return;

            // The original height is captured only on the first application, so later calls never
            // replace it with an already-changed value.
            if (!was)

            {

                st = new State { OrigTemplate = dgv.RowTemplate.Height };

                _state.Add(dgv, st);

                dgv.RowsAdded += OnRowsAdded;

                // The handler is detached when the grid is disposed; the state entry goes away
                // with the grid through the weak table.
                dgv.Disposed += (_, _) => { try { dgv.RowsAdded -= OnRowsAdded; } catch { } };

            }

            SetHeights(dgv, Effective(dgv, v));

        }



        /// <summary>설정 행높이와 그리드 폰트 높이+4 중 큰 값</summary>
        private static int Effective(DataGridView dgv, int setH)

        {

            int fontH = 0;

            try

            {

                // The tallest of the default, rows-default and alternating-rows fonts is used,
                // since any of them may draw a row.
                var f1 = dgv.DefaultCellStyle?.Font ?? dgv.Font;

                if (f1 != null) fontH = Math.Max(fontH, f1.Height);

                var f2 = dgv.RowsDefaultCellStyle?.Font;

                if (f2 != null) fontH = Math.Max(fontH, f2.Height);

                var f3 = dgv.AlternatingRowsDefaultCellStyle?.Font;

                if (f3 != null) fontH = Math.Max(fontH, f3.Height);

            }

            catch { }

            // Example: a setting of 20 with a tallest font Height of 18 gives max(20, 22) = 22, so
            // text is not clipped.
            return Math.Max(setH, fontH + 4);

        }



        private static void SetHeights(DataGridView dgv, int h)

        {

            if (h < 2) return;

            if (dgv.RowTemplate.Height != h) dgv.RowTemplate.Height = h;

            int n = dgv.Rows.Count;

            // SharedRow reads the height without unsharing the row; only rows whose height differs
            // are written through Rows[i].
            for (int i = 0; i < n; i++)

                if (dgv.Rows.SharedRow(i).Height != h) dgv.Rows[i].Height = h;

        }



        private static void OnRowsAdded(object? sender, DataGridViewRowsAddedEventArgs e)

        {

            if (sender is not DataGridView g) return;

            // Rows added while the setting is zero or less keep whatever template height the grid
            // already has.
            int v = AppFontManager.GridRowHeight;

            if (v <= 0) return;

            try

            {

                int h = Effective(g, v);

                if (g.RowTemplate.Height != h) g.RowTemplate.Height = h;

                // The event range is clamped to zero and to the current row count before rows are
                // indexed.
                int end = Math.Min(g.Rows.Count, e.RowIndex + e.RowCount);

                for (int i = Math.Max(0, e.RowIndex); i < end; i++)

                    if (g.Rows.SharedRow(i).Height != h) g.Rows[i].Height = h;

            }

            catch (Exception ex) { ErrorLogger.Log("GridRowHeight.OnRowsAdded", ex); }

        }

    }

}
