/*
 * Forces every formatted data cell to use the grid's default font name and size, keeping the
 * cell's own bold or italic style. Attach hooks CellFormatting once per grid, and the handler
 * swaps in a replacement whenever the cell font's name or size differs from DefaultCellStyle.Font
 * (or the grid font). Replacement fonts come from a lock-guarded cache keyed by name, size and
 * style, so repeated formatting reuses one Font per combination.
 */
using System;

using System.Collections.Generic;

using System.Drawing;

using System.Runtime.CompilerServices;

using System.Windows.Forms;



namespace SylaFen

{

    /// <summary>그리드 셀 폰트가 DefaultCellStyle.Font와 다르면 CellFormatting 시점에 강제로 맞춘다</summary>

    public static class GridRowFontSync

    {

        /// <summary>
        /// Entries are only added, never removed, so each name, size and style triple maps to one
        /// Font shared by all cells that need it.
        /// </summary>
        private static readonly Dictionary<(string name, float size, FontStyle style), Font> _cache = new();



        /// <summary>폼 로드 후 1회 호출 → CellFormatting 핸들러 등록(dgv당 1회, 중복은 -=가드)</summary>

        public static void Attach(DataGridView? dgv)

        {

            if (dgv == null) return;

            // Removing before adding keeps exactly one subscription even when Attach runs more
            // than once on the same grid.
            dgv.CellFormatting -= OnCellFormatting;

            dgv.CellFormatting += OnCellFormatting;

        }



        private static void OnCellFormatting(object? sender, DataGridViewCellFormattingEventArgs e)

        {

            try

            {

                // Header rows (RowIndex -1) and cells with no style font are left untouched.
                if (e.RowIndex < 0 || e.CellStyle?.Font == null) return;

                if (sender is not DataGridView dgv) return;

                var def = dgv.DefaultCellStyle.Font ?? dgv.Font;

                if (def == null) return;

                var f = e.CellStyle.Font;

                // Name is compared case-insensitively and size within 0.01 points, so 9.0 against
                // 9.004 counts as equal and no replacement is made.
                if (string.Equals(f.Name, def.Name, StringComparison.OrdinalIgnoreCase) &&

                    Math.Abs(f.Size - def.Size) < 0.01f) return;           // 이미 동일 → 건드리지 않음

                e.CellStyle.Font = Get(def.Name, def.Size, f.Style);       // 굵기/이탤릭은 셀 스타일 것 유지

            }

            catch { }

        }



        private static Font Get(string name, float size, FontStyle style)

        {

            var key = (name, size, style);

            lock (_cache)

            {

                // Lookup and insert happen under one lock, so two callers asking for the same key
                // cannot each create a Font.
                if (!_cache.TryGetValue(key, out var f)) { f = new Font(name, size, style); _cache[key] = f; }

                return f;

            }

        }

    }

}
