/*
 * Supplies the shared building blocks of the vehicle screens. A guard stops work until a vehicle
 * business site is chosen. GetUseKey fetches an employee's permission string for one program and
 * HasBit tests one position of it. The remaining methods build toolbars, grids, columns, labels,
 * date pickers and status bars with one fixed navy look, using ToolBarHelper for button text and
 * color and Ic for the one-letter icons.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Dapper;

namespace SylaFen
{
    /// <summary>차량 MIS(CAR*) 화면 공용: 툴바·그리드·라벨·날짜·상태줄 규격, 사용권한(use_key), 차량 사업장 선택 가드.</summary>
    public static class CarFormHelper
    {
        /// <summary>차량 사업장(AppGlobals.CarSaupCD)을 고르지 않았으면 알리고 false.</summary>
        public static bool CheckCarSaup(string caption)
        {
            // A code made only of whitespace counts as not chosen.
            if (!string.IsNullOrWhiteSpace(AppGlobals.CarSaupCD)) return true;
            MessageBox.Show("차량 사업장이 선택되지 않았습니다.\r\n메인 화면에서 차량 사업장을 먼저 선택하세요.",
                string.IsNullOrEmpty(caption) ? "확인" : caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>로그인 사원의 프로그램 사용권한(MENU021.use_key). 없으면 "".</summary>
        public static string GetUseKey(string progId)
        {
            // A blank program id skips the query and returns "", which HasBit reads as no
            // restriction.
            if (string.IsNullOrWhiteSpace(progId)) return "";
            // Opens a new main-database connection on each call and disposes it when the method
            // returns.
            using var conn = DbHelper.GetMainConnection();
            // When no row matches, the null result becomes "", so HasBit grants every right;
            // surrounding spaces are trimmed so positions count from the first real character.
            return (conn.QueryFirstOrDefault<string>(
                "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = progId }) ?? "").Trim();
        }

        /// <summary>use_key 의 idx 번째(1부터) 글자가 "0" 이면 false. 키가 비었거나 짧으면 true(제한 없음).
        /// 1 조회 / 2 입력 / 3 저장 / 4 삭제 / 5 인쇄·설정 / 6 엑셀.</summary>
        public static bool HasBit(string useKey, int idx)
        {
            if (string.IsNullOrEmpty(useKey)) return true;
            // Positions beyond the key are allowed: for key "10", idx 1 is true, idx 2 is false
            // and idx 3 is true.
            if (idx < 1 || idx > useKey.Length) return true;
            // Any character other than '0', including a space, grants the right.
            return useKey[idx - 1] != '0';
        }

        /// <summary>툴바 버튼 아이콘 — 20x20 흰 글자 한 자.</summary>
        public static Image Ic(string letter)
        {
            // A new bitmap starts transparent, so only the white letter shows over the button
            // color. The bitmap is returned undisposed for the caller to use as the button image.
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
            // The icon font stays fixed at 10pt whatever the AppFontManager settings are.
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        /// <summary>입력 화면 툴바: 조회 | 입력 저장 삭제 | 인쇄 설정 엑셀 | 종료.</summary>
        public static void BuildStandardToolbar(ToolStrip ts, ToolStripButton btnSearch, ToolStripButton btnNew,
            ToolStripButton btnSave, ToolStripButton btnDelete, ToolStripButton btnPrint, ToolStripButton btnExcel,
            ToolStripButton btnPrintSetup, ToolStripButton btnClose)
        {
            // The strip's image scaling is set to 20x20 to match the icons from Ic.
            StyleStrip(ts);
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", Ic("S"), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnNew, "입력(F7)", Ic("N"), ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(btnSave, "저장(F8)", Ic("V"), ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete, "삭제(F11)", Ic("X"), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), ToolBarHelper.TbColorPrint);
            // Print and setup share the P icon, and delete, Excel and close share X; only their
            // text and color tell them apart.
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", Ic("X"), ToolBarHelper.TbColorClose);
            // Items are appended rather than replaced, and on the strip setup comes between print
            // and Excel, unlike the parameter order.
            ts.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(),
                btnNew, btnSave, btnDelete, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(), btnClose });
        }

        /// <summary>조회 화면 툴바: 조회 | 인쇄 설정 엑셀 | 종료.</summary>
        public static void BuildReportToolbar(ToolStrip ts, ToolStripButton btnSearch, ToolStripButton btnPrint,
            ToolStripButton btnExcel, ToolStripButton btnPrintSetup, ToolStripButton btnClose)
        {
            StyleStrip(ts);
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", Ic("S"), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", Ic("X"), ToolBarHelper.TbColorClose);
            // Same grouping without the edit buttons: search, output, close.
            ts.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });
        }

        private static void StyleStrip(ToolStrip ts)
        {
            // Same navy as the grid headers and status bar.
            ts.BackColor = Color.FromArgb(51, 68, 100);
            ts.GripStyle = ToolStripGripStyle.Hidden;
            ts.ImageScalingSize = new Size(20, 20);
            ts.Dock = DockStyle.Top;
        }

        /// <summary>조회 그리드 규격: 읽기 전용, 행 전체 선택, 행 추가/삭제 없음, 머리글 색.</summary>
        public static void ConfigureGrid(DataGridView dgv)
        {
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            // The grid-wide ReadOnly makes every cell read-only whatever ColTxt set for each
            // column, so an editable grid must turn this back off.
            dgv.ReadOnly = true;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.BackgroundColor = Color.White;
            dgv.RowHeadersWidth = 30;
            // Header visual styles must be off, or the header back color set below is ignored.
            dgv.EnableHeadersVisualStyles = false;
            // Disabling resizing keeps the header at the 28 pixels set next, and users cannot drag
            // it.
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.ColumnHeadersHeight = 28;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            // These fixed 9pt fonts are replaced if AppFontManager.Apply later runs over the form,
            // since it sets the grid's default cell and header fonts.
            dgv.ColumnHeadersDefaultCellStyle.Font = new Font("굴림", 9f, FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.DefaultCellStyle.Font = new Font("굴림", 9f, FontStyle.Bold);
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
            // The row template only affects rows added after this call; existing rows keep their
            // height.
            dgv.RowTemplate.Height = 24;
        }

        /// <summary>읽기 전용 여부·정렬이 정해진 글자 열(정렬 클릭 없음 — 조회 순서 유지).</summary>
        public static DataGridViewTextBoxColumn ColTxt(string header, int width, bool readOnly, DataGridViewContentAlignment align)
        {
            // NotSortable stops header clicks from reordering the rows.
            var col = new DataGridViewTextBoxColumn { HeaderText = header, ReadOnly = readOnly, SortMode = DataGridViewColumnSortMode.NotSortable, Width = width };
            col.MinimumWidth = 30;
            // AutoSizeMode None keeps the width given here, and MinimumWidth 30 stops a column
            // being dragged narrower.
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            // Each column gets its own new style, so changing one column's alignment does not
            // affect the others; the padding leaves 4 pixels on each side.
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = align, Padding = new Padding(4, 0, 4, 0) };
            return col;
        }

        /// <summary>조건 패널 라벨.</summary>
        public static Label MakeLabel(string text, Point location, int width)
        {
            return new Label
            {
                Text = text,
                Location = location,
                Size = new Size(width, 22),
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font("굴림", 10f, FontStyle.Bold),
                ForeColor = Color.FromArgb(25, 45, 85)
            };
        }

        /// <summary>yyyy-MM-dd 날짜 선택 칸.</summary>
        public static DateTimePicker MakeDateTimePicker(Point location)
        {
            return new DateTimePicker
            {
                Location = location,
                Size = new Size(110, 24),
                Format = DateTimePickerFormat.Custom,
                CustomFormat = "yyyy-MM-dd",
                Font = new Font("굴림", 10f, FontStyle.Bold)
            };
        }

        /// <summary>아래 상태줄(크기 조절 손잡이 포함). lblStatus 에 상태 글자 칸을 돌려준다.</summary>
        public static StatusStrip MakeStatusBar(ref ToolStripStatusLabel lblStatus)
        {
            // lblStatus is replaced through ref, so the caller's field points at the new label
            // inside the returned strip; Spring lets the label take the leftover width.
            lblStatus = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.White };
            var st = new StatusStrip { BackColor = Color.FromArgb(51, 68, 100), SizingGrip = true, Dock = DockStyle.Bottom };
            st.Items.Add(lblStatus);
            return st;
        }
    }
}
