/*
 * ApplyToForm walks every nested control, runs Apply on each grid, then turns on sorting for the
 * whole form through GridSortHelper. Apply styles the headers and chooses row numbering from the
 * settings. It then attaches the date, auto-width, multi-resize, column-chooser and row-font
 * helpers. Exceptions are logged inside Apply, so one failing grid does not stop the rest of the
 * walk. ApplyPopup and ApplySelectionColor are lighter passes that only set colors. Row numbers
 * come from a shared RowPostPaint handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    // 화면을 열 때 모든 그리드에 공통 규격을 입힌다: 머리글 색·가운데 정렬, 선택색, 행번호(운영설정 GRID_ROWHDR),
    // 헤더 클릭 정렬·날짜 축약·폭 자동 맞춤·다중 열 폭 조정·열 선택·행 글꼴 동기화 연결.
    public static class GridStyleHelper
    {
        /// <summary>
        /// This is the same color the toolbar dark theme uses.
        /// </summary>
        public static readonly Color HeaderBack = Color.FromArgb(51, 68, 100);
        public static readonly Color SelectionBack = Color.FromArgb(224, 224, 224);

        /// <summary>폼의 모든 그리드에 공통 규격 적용.</summary>
        public static void ApplyToForm(Form form)
        {
            if (form == null) return;
            ForEachGrid(form, Apply);
            GridSortHelper.EnableForForm(form);
        }

        /// <summary>그리드 1개에 공통 규격 적용.</summary>
        public static void Apply(DataGridView dgv)
        {
            if (dgv == null) return;
            try
            {
                StyleHeaders(dgv);
                bool sum = GridColumnChooser.IsSummaryGrid(dgv);
                // Summary grids read GRID_ROWHDR_SUM, falling back to GRID_ROWHDR, which defaults
                // to true. Results: a normal grid with the setting on and row headers already
                // visible gets numbers. A setting of off hides row headers. A summary grid with
                // the setting on, or a grid with row headers hidden, is left unchanged.
                bool rowHdr = sum ? AppSetting.YnOf("GRID_ROWHDR_SUM", AppSetting.YnOf("GRID_ROWHDR", true))
                                  : AppSetting.YnOf("GRID_ROWHDR", true);
                if (!sum && rowHdr && dgv.RowHeadersVisible) ShowRowNumbers(dgv);
                else if (!rowHdr) dgv.RowHeadersVisible = false;
                GridSortHelper.EnableFor(dgv);
                GridDateShort.Attach(dgv);
                GridAutoStretch.Attach(dgv);
                GridMultiResize.Attach(dgv);
                GridColumnChooser.Attach(dgv);
                GridRowFontSync.Attach(dgv);
            }
            catch (Exception ex) { ErrorLogger.Log("GridStyleHelper.Apply", ex); }
        }

        /// <summary>검색 팝업: 머리글 색·선택색만 입힌다(열 선택/폭 저장은 팝업이 스스로 한다).</summary>
        public static void ApplyPopup(Form form)
        {
            if (form == null) return;
            ForEachGrid(form, g =>
            {
                StyleHeaders(g);
                g.DefaultCellStyle.SelectionBackColor = SelectionBack;
                g.DefaultCellStyle.SelectionForeColor = Color.Black;
            });
        }

        /// <summary>폼의 모든 그리드 선택색 통일.</summary>
        public static void ApplySelectionColor(Form form)
        {
            if (form == null) return;
            ForEachGrid(form, g =>
            {
                g.DefaultCellStyle.SelectionBackColor = SelectionBack;
                g.DefaultCellStyle.SelectionForeColor = Color.Black;
            });
        }

        /// <summary>열 머리글 가운데 정렬.</summary>
        public static void CenterHeaders(DataGridView dgv)
        {
            if (dgv == null) return;
            // Each existing column's header style is set as well as the default, because a
            // column's own alignment overrides the default.
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            foreach (DataGridViewColumn c in dgv.Columns)
                c.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        /// <summary>집계 결과 그리드 — 헤더 클릭 정렬 제외.</summary>
        public static void ExcludeSort(DataGridView dgv) => GridSortHelper.Exclude(dgv);

        /// <summary>사용자가 열 폭을 바꿀 수 없게 만든 그리드(고정 열)면 true — 자동 폭 맞춤 대상 아님.</summary>
        public static bool IsFixedColumns(DataGridView dgv) => dgv != null && !dgv.AllowUserToResizeColumns;

        /// <summary>행 머리글에 줄번호(1,2,3…)를 그린다.</summary>
        public static void ShowRowNumbers(DataGridView dgv)
        {
            if (dgv == null) return;
            dgv.RowHeadersVisible = true;
            // A width of at least 50 pixels leaves room for multi-digit numbers.
            if (dgv.RowHeadersWidth < 50) dgv.RowHeadersWidth = 50;
            // Removing the handler before adding it keeps repeated calls from drawing the numbers
            // twice.
            dgv.RowPostPaint -= OnRowPostPaint;
            dgv.RowPostPaint += OnRowPostPaint;
        }

        private static void OnRowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            if (!(sender is DataGridView dgv) || !dgv.RowHeadersVisible) return;
            // The new-row placeholder gets no number.
            if (e.RowIndex < 0 || dgv.Rows[e.RowIndex].IsNewRow) return;
            // The text box is 4 pixels narrower than the header so right-aligned numbers keep a
            // margin. Row index 0 is drawn as "1".
            var r = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, dgv.RowHeadersWidth - 4, e.RowBounds.Height);
            // When the row header style has no font, the grid's own font is used.
            TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), dgv.RowHeadersDefaultCellStyle.Font ?? dgv.Font,
                r, dgv.RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }

        private static void StyleHeaders(DataGridView dgv)
        {
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = HeaderBack;
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgv.ColumnHeadersDefaultCellStyle.SelectionBackColor = HeaderBack;
            // A header alignment set at design time is kept; only NotSet becomes centered.
            if (dgv.ColumnHeadersDefaultCellStyle.Alignment == DataGridViewContentAlignment.NotSet)
                dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        private static void ForEachGrid(Control root, Action<DataGridView> act)
        {
            foreach (Control c in root.Controls)
            {
                if (c is DataGridView g) act(g);
                // This walk goes into every control that has children, including grids.
                if (c.HasChildren) ForEachGrid(c, act);
            }
        }
    }
}
