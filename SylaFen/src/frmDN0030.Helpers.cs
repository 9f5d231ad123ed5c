/*
 * Holds small helpers for the customer form. It provides a factory for styled caption labels,
 * index syncing between a visible name combo and a hidden code combo, 16x16 toolbar icons drawn
 * with GDI+, lenient number parsing, and handlers for the order-sequence buttons and
 * search-condition changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmDN0030
    {
        /// <summary>
        /// Creates a bordered, centred caption label of width w and fixed height 24 at (x, y), then
        /// adds it to parent, which holds it from then on.
        /// </summary>
        private Label AddLbl(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text      = text,
                Location  = new Point(x, y),
                Size      = new Size(w, 24),
                TextAlign = ContentAlignment.MiddleCenter,
                Font      = new Font("굴림", 10, FontStyle.Bold),
                BackColor = Color.FromArgb(214, 219, 227),
                ForeColor = Color.FromArgb(50, 60, 80),
                BorderStyle = BorderStyle.FixedSingle,
            };
            parent.Controls.Add(lbl);
            return lbl;
        }

        /// <summary>
        /// Copies source's selected index to target only when it falls within target's items, so
        /// the paired combos must list their items in the same order. No selection (-1), or an
        /// index past target's end, leaves target unchanged.
        /// </summary>
        private static void SyncComboIndex(System.Windows.Forms.ComboBox source, System.Windows.Forms.ComboBox target)
        {
            if (source.SelectedIndex >= 0 && source.SelectedIndex < target.Items.Count)
                target.SelectedIndex = source.SelectedIndex;
        }

        // ── GDI+ 도트 아이콘 ─────────────────────────────────────
        private static Bitmap DrawIcon_Search()
        {
            // Draws on a transparent 16x16 bitmap. The Graphics and pen are disposed here, while
            // the bitmap itself goes to the caller.
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            using var pen = new Pen(Color.White, 1.5f);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.DrawEllipse(pen, 2, 2, 8, 8);
            g.DrawLine(pen, 9, 9, 13, 13);
            return bmp;
        }

        private static Bitmap DrawIcon_New()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            using var pen = new Pen(Color.White, 2f);
            g.DrawLine(pen, 8, 3, 8, 13);
            g.DrawLine(pen, 3, 8, 13, 8);
            return bmp;
        }

        private static Bitmap DrawIcon_Save()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            using var brush = new SolidBrush(Color.White);
            g.FillRectangle(brush, 2, 2, 12, 12);
            g.FillRectangle(Brushes.DarkBlue, 5, 2, 6, 5);
            g.FillRectangle(Brushes.DarkBlue, 4, 9, 8, 4);
            return bmp;
        }

        private static Bitmap DrawIcon_Delete()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            using var pen = new Pen(Color.Tomato, 2f);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.DrawLine(pen, 3, 3, 13, 13);
            g.DrawLine(pen, 13, 3, 3, 13);
            return bmp;
        }

        private static Bitmap DrawIcon_Print()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            using var brush = new SolidBrush(Color.White);
            g.FillRectangle(brush, 3, 1, 10, 4);
            g.FillRectangle(brush, 1, 5, 14, 6);
            g.FillRectangle(brush, 4, 11, 8, 4);
            return bmp;
        }

        private static Bitmap DrawIcon_Excel()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            // Unlike the other icons, this one fills the whole background before drawing the
            // letter.
            g.Clear(Color.FromArgb(33, 115, 70));
            using var font = new Font("굴림", 9f, FontStyle.Bold);
            g.DrawString("X", font, Brushes.White, 2, 0);
            return bmp;
        }

        private static Bitmap DrawIcon_Close()
        {
            var bmp = new Bitmap(16, 16);
            using var g = Graphics.FromImage(bmp);
            using var pen = new Pen(Color.White, 2f);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.DrawLine(pen, 4, 4, 12, 12);
            g.DrawLine(pen, 12, 4, 4, 12);
            return bmp;
        }

        /// <summary>
        /// Returns 0 for null, empty or unparsable text, because TryParse leaves d at 0 on failure.
        /// Parsing follows the current culture's number format.
        /// </summary>
        private static double Val(string? s)
        {
            double.TryParse(s, out double d);
            return d;
        }

        private void btnOrderSearch_Click(object? sender, EventArgs e) => ProOrderSearch();
        /// <summary>
        /// Saves only after the user answers Yes.
        /// </summary>
        private void btnOrderSave_Click(object? sender, EventArgs e)
        {
            if (MessageBox.Show("주문순번을 저장하시겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProOrderSave();
        }

        // 프렌차이즈·웹주문 조회조건이 바뀌면 숨은 코드 콤보를 맞추고, 화면이 뜬 뒤라면 다시 조회한다.
        private void RefreshSearch()
        {
            SyncComboIndex(cboSearchFrnNm, cboSearchFrnCd);
            if (_formShown) ProSearch();
        }
    }
}
