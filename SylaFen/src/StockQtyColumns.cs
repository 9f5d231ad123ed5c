using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 재고 수량 표시 통합 모듈.
    /// 재고수량을 총수량 또는 박스/낱개로 보여준다(박스모드/총수량모드).
    /// 박스/낱개 파생: 입수가 1 보다 크면 박스=총수량/입수 의 몫(0 방향 절단), 낱개=나머지.
    /// </summary>
    internal static class StockQtyColumns
    {
        /// <summary>
        /// Shows up to two decimals with no trailing zeros: 1234.5 → "1,234.5", 3 → "3".
        /// </summary>
        public const string NumFmt = "#,##0.##";

        /// <summary>셀에 넣을 값: 0 이면 공백.</summary>
        public static object Cell(decimal v) => v == 0 ? (object?)null : new Qty(v);

        /// <summary>
        /// 총수량을 박스/낱개로 분해한다.
        /// 단위가 1 이하이면 분해하지 않고(박스 공백) 총수량을 낱개로 본다.
        /// </summary>
        public static void Split(decimal tot, decimal cnt, out decimal box, out decimal ea)
        {
            // Also covers a unit of 0 or below, so the division further down never divides by
            // zero.
            if (cnt <= 1)
            {
                box = 0;
                ea = tot;
                return;
            }
            // Example: tot=-25, cnt=12 → a=25, box=2, ea=1, then -2 and -1. Floor would give box
            // -3 and ea 11.
            decimal a = Math.Abs(tot);
            // 몫은 바닥(Floor)이 아니라 0 방향 절단 — 재고 음수(반품·조정) 때만 차이가 난다
            box = Math.Truncate(a / cnt);
            // For positive tot, ea is in [0, cnt). Fractions stay in ea: 25.5 with 12 → box 2, ea
            // 1.5.
            ea = a - box * cnt;
            if (tot < 0)
            {
                box = -box;
                ea = -ea;
            }
        }

        /// <summary>숫자 컬럼 — 오른쪽 정렬 + 숫자 포맷.</summary>
        public static DataGridViewTextBoxColumn NewNumCol(string? name, string header, int width)
        {
            var c = new DataGridViewTextBoxColumn
            {
                HeaderText = header,
                Width = width,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = DataGridViewContentAlignment.MiddleRight,
                    ForeColor = System.Drawing.Color.Black,
                    Format = NumFmt,
                },
            };
            if (!string.IsNullOrEmpty(name)) c.Name = name;
            return c;
        }

        /// <summary> 한 재고 칸 — 박스/낱개 컬럼을 원본 바로 오른쪽에 붙인다. </summary>
        public static Pair AddPair (DataGridView dgv, int srcIndex, string? title = null, int boxW = 62, int eaW = 58)
        {
            var src = dgv.Columns[srcIndex];
            string t = title ?? (src.HeaderText ?? "").Trim ();
            var bx = NewNumCol ("QTYBOX_" + srcIndex, t + " 박스", boxW);
            var ea = NewNumCol ("QTYEA_" + srcIndex, t + " 낱개", eaW);
            bx.SortMode = src.SortMode; ea.SortMode = src.SortMode; // 정렬 방식은 원본과 같게
            // New columns go to the end of the collection. Their Index stays there, and only
            // DisplayIndex moves them next to the source.
            dgv.Columns.Add (bx);
            dgv.Columns.Add (ea);
            bx.DisplayIndex = src.DisplayIndex + 1; // 원본 바로 오른쪽에
            ea.DisplayIndex = src.DisplayIndex + 2;
            src.DefaultCellStyle.Format = NumFmt; // 숫자 포맷·정렬 보정
            src.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            // Src is never null in a Pair built here, and ApplyMode and Put dereference it
            // unchecked.
            return new Pair { Title = t, Src = src, Box = bx, Ea = ea };
        }

        /// <summary>
        /// 표시 방식 적용: true=박스모드(원본 숨김 + 박스/낱개 표시 + 2줄 묶음), false=총수량모드(원본 표시 + 쌍 숨김).
        /// 숨김은 사용자 숨김과 분리된 시스템 숨김으로 건다. 총수량모드에선 묶음 헤더를 뗀다.
        /// </summary>
        public static void ApplyMode (DataGridView dgv, IList<Pair> pairs, bool boxMode)
        {
            if (dgv == null || pairs == null) return;
            try
            {
                var ranges = new List<(string Title, int[] Src)>();
                var sub = new Dictionary<int, string>();
                foreach (var p in pairs)
                {
                    GridColumnChooser.SetSystemHidden (p.Src, boxMode);
                    GridColumnChooser.SetSystemHidden (p.Box, !boxMode);
                    GridColumnChooser.SetSystemHidden (p.Ea, !boxMode);
                    // Group ranges and sub-headers use collection Index, not display position.
                    ranges.Add ((p.Title, new[] { p.Box.Index, p.Ea.Index }));
                    sub[p.Box.Index] = "박스"; sub[p.Ea.Index] = "낱개";
                }
                // Also detaches when pairs is empty, so no stale group header remains.
                if (boxMode && ranges.Count > 0) GridGroupHeader.Attach (dgv, ranges, sub);
                else GridGroupHeader.Detach (dgv);
            }
            catch (Exception ex) { ErrorLogger.Log ("StockQtyColumns.ApplyMode", ex); }
        }

        /// <summary>사용자 설정이 바뀐 경우에만 표시 방식을 다시 건다. 반환 = 박스모드/총수량모드.</summary>
        public static bool EnsureMode (DataGridView dgv, IList<Pair> pairs, ref bool? applied)
        {
            bool box = AppSetting.StockBoxDisp ();
            // A null applied forces the first call to apply. Afterwards the grid is only touched
            // when the setting changes.
            if (applied != box) { ApplyMode (dgv, pairs, box); applied = box; }
            return box;
        }

        /// <summary> 행 배열 — 현재 컬럼 수만큼. </summary>
        public static object?[] NewRow (DataGridView dgv) => new object?[dgv.Columns.Count];

        /// <summary>
        /// 한 칸에 총수량(원본)+박스/낱개를 넣는다(원본은 모드에 따라 숨김).
        /// </summary>
        public static void Put (object?[] row, Pair p, decimal tot, decimal cnt)
        {
            // The row must come from NewRow after all AddPair calls, or the column indices fall
            // outside the array.
            Split (tot, cnt, out decimal bx, out decimal ea);
            row[p.Src.Index] = Cell (tot);
            row[p.Box.Index] = Cell (bx);
            row[p.Ea.Index] = Cell (ea);
        }

        /// <summary>
        /// 동적 컬럼 추가 — 박스모드이면 박스/낱개 2컬럼(묶음 헤더 정보 포함), 아니면 단일 컬럼을 추가한다.
        /// </summary>
        public static void AddDynamic (DataGridView dgv, string title, int width, bool boxMode,
            List<(string Title, int[] Src)> groups, Dictionary<int, string> subs)
        {
            if (!boxMode)
            {
                dgv.Columns.Add (NewNumCol (null, title, width));
                return;
            }
            // Box mode uses fixed 62/58 widths, the same as AddPair's defaults.
            int bi = dgv.Columns.Add (NewNumCol (null, title + " 박스", 62));
            int ei = dgv.Columns.Add (NewNumCol (null, title + " 낱개", 58));
            groups.Add ((title, new[] { bi, ei }));
            subs[bi] = "박스"; subs[ei] = "낱개";
        }

        /// <summary>동적 행 채우기의 한 칸 — 박스모드이면 박스/낱개 두 칸, 아니면 총수량 한 칸(AddDynamic 과 대칭).</summary>
        public static void AddCells (List<object?> cells, decimal tot, decimal cnt, bool boxMode)
        {
            // Cells must be added in the same order and count as the AddDynamic columns, or later
            // cells shift into the wrong columns.
            if (!boxMode) { cells.Add (Cell (tot)); return; }
            Split (tot, cnt, out decimal bx, out decimal ea);
            cells.Add (Cell (bx));
            cells.Add (Cell (ea));
        }

        /// <summary>숫자 IComparable — 표시는 포맷, 정렬 비교는 값 대 값</summary>
        public sealed class Qty : IComparable, IFormattable
        {
            public decimal V { get; }
            public Qty (decimal v) { V = v; }
            /// <summary>
            /// A Qty sorts above null (empty cells, since Cell leaves 0 blank). Any other type
            /// compares equal.
            /// </summary>
            public int CompareTo (object? obj) =>
                obj is Qty q ? V.CompareTo (q.V) :
                obj is decimal d ? V.CompareTo (d) :
                obj == null ? 1 : 0;
            public override string ToString () => V.ToString (NumFmt);
            /// <summary>
            /// An empty format falls back to NumFmt, so grid formatting and ToString() agree.
            /// </summary>
            public string ToString (string? format, IFormatProvider? formatProvider) =>
                V.ToString (string.IsNullOrEmpty (format) ? NumFmt : format, formatProvider);
            /// <summary>
            /// Equals and GetHashCode both follow decimal, so 1.0 and 1.00 are equal with the same
            /// hash.
            /// </summary>
            public override bool Equals (object? obj) => obj is Qty q && q.V == V;
            public override int GetHashCode () => V.GetHashCode ();
        }

        /// <summary>컬럼 쌍(원본+박스+낱개).</summary>
        public sealed class Pair
        {
            public string Title = "";
            public DataGridViewColumn? Src;
            /// <summary>
            /// Both are assigned by AddPair. null! only silences the nullable warning.
            /// </summary>
            public DataGridViewColumn Box = null!;
            public DataGridViewColumn Ea = null!;
        }
    }
}
