using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen
{
    // 돈(원) 입력칸 ― 화면에 .0 이 붙는 것을 막는다
    //   배경 : 납품수량·단가가 float/real(부동소수점) 이라, DB→화면으로 읽을 때 소수 오차가 생기고 그대로 .0 까지 찍힌다.
    //          (원은 정수인데 8.0, 1200000.0 처럼 보였다) — QtyRule.Won 이 그 값을 원으로 맞춰 준다.
    //   사용법: 화면 Load 에서 WonInput.Attach(txtQty, txtAmt); 또는 WonInput.AttachGrid(dgv, "col1","col2");
    //   소수점은 못 찍게 막고, 소수점이 들어오면 원으로 정리한다. 읽는 쪽(Parse)은 콤마를 떼어 내므로
    //   기존 화면 코드가 어느 쪽 모양을 넘겨도 그대로 돌아간다.
    //   붙여넣기/바인딩이 .0 을 넘겨도 CellParsing 에서 원으로 맞춘다.
    public static class WonInput
    {
        public const string Format = "#,##0";              // 정수 표시(원) — 소수점은 없다

        /// <summary>
        /// A single static flag is shared by every box; this relies on all events arriving on the
        /// UI thread.
        /// </summary>
        private static bool _fixing;                       // FixBox 재진입 방지(Text 를 바꾸면 TextChanged 가 다시 온다)

        // ---------------- 값 변환/표시 ----------------
        public static decimal Parse(string s)
        {
            string t = (s ?? "").Replace(",", "").Trim();
            if (t.Length == 0) return 0m;
            // Commas are stripped before parsing, so both "1,200" and "1200" give 1200; unparsable
            // text gives 0.
            return decimal.TryParse(t, NumberStyles.Number, CultureInfo.CurrentCulture, out var d)
                ? QtyRule.Won(d) : 0m;
        }
        public static decimal Parse(object v)
        {
            if (v == null || v == DBNull.Value) return 0m;
            if (v is decimal dd) return QtyRule.Won(dd);
            if (v is float || v is double)   // 큰 float/double 은 지수 표기(1E+07)로 바뀌므로 지수를 허용해 읽는다
                return decimal.TryParse(Convert.ToString(v, CultureInfo.CurrentCulture), NumberStyles.Float, CultureInfo.CurrentCulture, out var fd)
                    ? QtyRule.Won(fd) : 0m;
            return Parse(Convert.ToString(v, CultureInfo.CurrentCulture));
        }
        /// <summary>
        /// Fmt returns an empty string for zero, while Fmt0 prints "0".
        /// </summary>
        public static string Fmt(decimal v) { v = QtyRule.Won(v); return v == 0m ? "" : v.ToString(Format); }
        public static string Fmt(decimal? v) => Fmt(v ?? 0m);              // 0 이면 빈칸
        public static string Fmt0(decimal v) => QtyRule.Won(v).ToString(Format);  // 0 도 "0"

        // ---------------- 입력칸에 붙이기 ----------------
        public static void Attach(params TextBox[] boxes)
        {
            if (boxes == null) return;
            foreach (var b in boxes)
            {
                if (b == null) continue;
                b.TextAlign = HorizontalAlignment.Right;   // .ReadOnly 를 건드리지 않는다(편집 가능 여부는 화면 규칙 문제)
                // 소수점 입력을 막는다.
                b.KeyPress -= OnKeyPress; b.KeyPress += OnKeyPress;
                b.TextChanged -= OnTextChanged; b.TextChanged += OnTextChanged;   // 붙여넣기·코드에서 넣은 .0 정리(원은 정수)
                b.Leave -= OnLeave; b.Leave += OnLeave;                           // 벗어날 때 확실히 정리
            }
        }

        private static void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            // Only the key is blocked; a pasted dot gets past this and is cleaned up by
            // TextChanged or Leave.
            if (e.KeyChar == '.' || e.KeyChar == '\uFF0E' /* 전각 마침표 */) e.Handled = true;  // 소수점 치면 그냥 막힘(경고음 없이 무시)
        }

        private static void OnTextChanged(object sender, EventArgs e)
        {
            if (_fixing) return;
            if (sender is TextBox tb && (tb.Text ?? "").IndexOf('.') >= 0) FixBox(tb);  // 붙여넣기·코드 세팅으로 .0 이 들어온 경우(원은 정수)
        }

        private static void OnLeave(object sender, EventArgs e)
        {
            if (sender is TextBox tb && (tb.Text ?? "").IndexOf('.') >= 0) FixBox(tb);
        }

        // 숫자면 원(정수)으로, 숫자가 아니면 점만 뗀다.
        private static void FixBox(TextBox box)
        {
            string t = box.Text ?? "";
            string n;
            if (decimal.TryParse(t.Replace(",", "").Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out var d))
                n = QtyRule.Won(d).ToString(Format);
            else
                n = t.Replace(".", "");
            // Returning when nothing changed avoids moving the caret for no reason.
            if (n == t) return;
            _fixing = true;
            // FixBox sets Text, which raises TextChanged again, and the flag stops that from
            // re-entering.
            try { box.Text = n; box.SelectionStart = n.Length; } finally { _fixing = false; }   // 커서는 끝으로(중간 커서가 콤마에 갇히는 일 방지)
        }

        // ---------------- 그리드 셀에 붙이기 ----------------
        //   셀 편집란은 소수점 입력을 막고, 새 값이 들어올 때 원으로 정리한다.
        public static void AttachGrid(DataGridView dgv, params int[] cols)
        {
            if (dgv == null || cols == null) return;
            // Column sets are kept per grid in a weak table, so a disposed grid does not stay
            // alive because of this static.
            if (!_gridCols.TryGetValue(dgv, out var set)) { set = new HashSet<int>(); _gridCols.Add(dgv, set); }
            foreach (int c in cols) set.Add(c);
            dgv.EditingControlShowing -= OnGridEditingControlShowing; dgv.EditingControlShowing += OnGridEditingControlShowing;
            dgv.CellParsing -= OnGridCellParsing; dgv.CellParsing += OnGridCellParsing;
        }

        // 열 이름으로 붙이기(이름을 모르는 열은 건너뛴다)
        public static void AttachGrid(DataGridView dgv, params string[] colNames)
        {
            if (dgv == null || colNames == null) return;
            var ids = new List<int>();
            foreach (var n in colNames)
            {
                if (n == null) continue;
                // A name that is not found is skipped silently, so a typo leaves that column
                // unguarded.
                if (dgv.Columns.Contains(n)) ids.Add(dgv.Columns[n].Index);
            }
            AttachGrid(dgv, ids.ToArray());
        }

        private static bool IsWonCol(DataGridView dgv, int col)
            => dgv != null && _gridCols.TryGetValue(dgv, out var set) && set.Contains(col);

        private static void OnGridEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            var dgv = sender as DataGridView;
            if (!(e.Control is TextBox tb)) return;
            // The grid reuses one editing TextBox for every column, so the handler is always
            // removed first and added back only for won columns.
            tb.KeyPress -= OnKeyPress;
            int col = dgv?.CurrentCell?.ColumnIndex ?? -1;
            if (IsWonCol(dgv, col))
            {
                tb.KeyPress += OnKeyPress;
                // 화살표로 옮긴 칸은 편집이 곧바로 시작돼 원문으로 채워진다(BeginEdit 가 Text 덮어쓰기) — OLD 의 .0 복귀.
                //   편집 진입 직후(선택이 풀린 동안) 콤마 모양으로 다시 깐다: 마우스 더블클릭 편집은 선택이 유지돼 Text 를 건드리지 않으므로 화살표 이동만 영향.
                string cur = tb.Text ?? "";
                if (cur.IndexOf('.') >= 0 && decimal.TryParse(cur.Replace(",", "").Trim(),
                        NumberStyles.Number, CultureInfo.CurrentCulture, out var dd))
                    tb.Text = QtyRule.Won(dd).ToString(Format);                         // 숫자 칸은 소수점 없이
            }
        }

        private static void OnGridCellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            if (!IsWonCol(sender as DataGridView, e.ColumnIndex)) return;
            // 편집란 문자열에 소수점이 있으면 원으로 맞춰 DesiredType 으로 넘긴다.
            if (!(e.Value is string t) || t.IndexOf('.') < 0) return;
            if (!decimal.TryParse(t.Replace(",", "").Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out var d)) return;
            decimal won = QtyRule.Won(d);
            // The value is converted to the column's own type; any other type gets the formatted
            // string back.
            if (e.DesiredType == typeof(decimal)) e.Value = won;
            else if (e.DesiredType == typeof(double)) e.Value = (double)won;
            else if (e.DesiredType == typeof(int)) e.Value = (int)won;
            else if (e.DesiredType == typeof(long)) e.Value = (long)won;
            else e.Value = won.ToString(Format);
            // Without ParsingApplied the grid would parse the original string with the dot in it
            // again.
            e.ParsingApplied = true;
        }

        private static readonly ConditionalWeakTable<DataGridView, HashSet<int>> _gridCols = new ConditionalWeakTable<DataGridView, HashSet<int>>();
    }
}
