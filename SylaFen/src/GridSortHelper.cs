/*
 * Sorts grids when a column header is left-clicked, flipping direction on repeated clicks of the
 * same column. Grids registered through Exclude, or hosted on a form whose type name is in the
 * fixed list, are blocked, and a sort request on them does nothing. Bound grids sort by setting a
 * Sort expression on their BindingSource, DataTable view or DataView; unbound grids have their
 * rows taken out, sorted in memory and added back. Per-grid column and direction live in a weak
 * table that is released with the grid.
 */
using System;

using System.Collections.Generic;

using System.Data;

using System.Runtime.CompilerServices;

using System.Windows.Forms;



namespace SylaFen

{

    /// <summary>범용 그리드 헤더 클릭 정렬

    /// v3.3.16: SELECT 집계(GROUP BY/COUNT/DISTINCT) 쿼리 결과그리드는 원천 원본과 1:1이 아니므로

    /// 정렬 금지(강제 호출해도 무동작) — GridSortHelper.Exclude(dgv) 호출 또는 _noSortForms 폼명 판정으로 제외.</summary>

    public static class GridSortHelper

    {

        /// <summary>
        /// Column -1 means no sort yet, so the first click on any column sorts ascending.
        /// </summary>
        private sealed class SortState { public int Column = -1; public bool Ascending = true; }

        private static readonly ConditionalWeakTable<DataGridView, SortState> _sort = new();

        private static readonly ConditionalWeakTable<DataGridView, object> _noSort = new();

        /// <summary>
        /// Matched case-insensitively against the hosting form's type name; every grid on these
        /// forms is blocked.
        /// </summary>
        private static readonly HashSet<string> _noSortForms = new(StringComparer.OrdinalIgnoreCase)

        {

            "frmSALE003","frmSALE004","frmSALE005","frmSALE006",

            "frmCARSALE003","frmCARSALE004","frmCARSALE005","frmCARSALE006",

            "frmBUY003","frmBUY004","frmBUY005","frmBUY006",

            "frmSAWON003","frmSAWON004","frmSAWON005","frmSAWON006",

            "frmGA003","frmGA004","frmGA005","frmGA006",
        };

        /// <summary>제외 등록 그리드 또는 제외 폼의 그리드면 True — 정렬 무동작</summary>

        public static bool IsSortBlocked(DataGridView? dgv)

        {

            if (dgv == null) return true;

            if (_noSort.TryGetValue(dgv, out _)) return true;

            var frm = dgv.FindForm();

            // A grid not yet placed on a form has no form to match, so the form list does not
            // block it.
            return frm != null && _noSortForms.Contains(frm.GetType().Name);

        }

        /// <summary>호출부(SELECT)에서 명시 — 정렬 제외 등록(Remove→Add)</summary>
        public static void Exclude(DataGridView? dgv)

        {

            if (dgv == null) return;

            // ConditionalWeakTable.Add throws on an existing key, so removing first makes repeated
            // Exclude calls harmless.
            _noSort.Remove(dgv);

            _noSort.Add(dgv, new object());

        }



        public static void EnableFor(DataGridView? dgv)

        {

            if (dgv == null) return;

            // Removing before adding keeps a single click subscription when EnableFor or
            // EnableForForm runs more than once.
            dgv.ColumnHeaderMouseClick -= OnHeaderClick;

            dgv.ColumnHeaderMouseClick += OnHeaderClick;

        }



        public static void EnableForForm(Form? frm)

        {

            if (frm == null) return;

            EnableRecursive(frm.Controls);

        }



        private static void EnableRecursive(Control.ControlCollection coll)

        {

            foreach (Control c in coll)

            {

                if (c is DataGridView g) EnableFor(g);

                if (c.HasChildren) EnableRecursive(c.Controls);

            }

        }



        private static void OnHeaderClick(object? sender, DataGridViewCellMouseEventArgs e)

        {

            if (sender is not DataGridView dgv) return;

            if (e.Button != MouseButtons.Left) return;

            // Any exception from sorting is discarded here, so a header click raises no error to
            // the user.
            try { HandleHeaderClick(dgv, e.ColumnIndex); } catch { }

        }



        public static void HandleHeaderClick(DataGridView? dgv, int columnIndex)

        {

            if (dgv == null || columnIndex < 0 || columnIndex >= dgv.Columns.Count) return;

            if (dgv.Rows.Count == 0) return;

            if (IsSortBlocked(dgv)) return;

            var st = _sort.GetOrCreateValue(dgv);

            // The same column flips direction; a different column starts ascending. Example:
            // column 2 gives ASC, column 2 again gives DESC, then column 5 gives ASC.
            bool asc = st.Column == columnIndex ? !st.Ascending : true;

            st.Column = columnIndex; st.Ascending = asc;



            if (dgv.DataSource != null)

            {

                var prop = dgv.Columns[columnIndex].DataPropertyName;

                // A column with no DataPropertyName has no field to sort by, so the click is
                // ignored.
                if (string.IsNullOrEmpty(prop)) return;

                // Brackets let field names with spaces or symbols appear in the sort expression.
                var sortExpr = $"[{prop}]" + (asc ? " ASC" : " DESC");

                // Other source types, and a BindingSource without sorting support, match no case,
                // so the grid keeps its order.
                switch (dgv.DataSource)

                {

                    case BindingSource bs when bs.SupportsSorting:

                        bs.Sort = sortExpr;

                        break;

                    case DataTable dt:

                        dt.DefaultView.Sort = sortExpr;

                        break;

                    case DataView dv:

                        dv.Sort = sortExpr;

                        break;

                }

                return;

            }



            var rows = new List<DataGridViewRow>();

            // The new-row placeholder is left out so it is not moved among the data rows.
            foreach (DataGridViewRow r in dgv.Rows) if (!r.IsNewRow) rows.Add(r);

            rows.Sort((a, b) =>

            {

                string sa = a.Cells[columnIndex].Value?.ToString() ?? "";

                string sb = b.Cells[columnIndex].Value?.ToString() ?? "";

                // Both values are compared as numbers when they parse after removing thousands
                // commas and percent signs, so "1,200" sorts above "950"; otherwise a
                // case-insensitive ordinal text comparison decides.
                int cmp = decimal.TryParse(sa.Replace(",", "").Replace("%", "").Trim(), out var na)

                       && decimal.TryParse(sb.Replace(",", "").Replace("%", "").Trim(), out var nb)

                    ? na.CompareTo(nb)

                    : string.Compare(sa, sb, StringComparison.OrdinalIgnoreCase);

                return asc ? cmp : -cmp;

            });

            // An unbound grid has no view to reorder, so the same row objects are removed and
            // added back in sorted order.
            dgv.Rows.Clear();

            dgv.Rows.AddRange(rows.ToArray());

        }

    }

}
