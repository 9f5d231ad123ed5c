/*
 * Shows a borderless, topmost calendar popup that writes a picked date into up to three text boxes
 * as year, month and day, then closes itself. ShowAt builds the form, ties its lifetime to the
 * anchor's form, shows it off-screen so AutoSize can settle its size, then moves it just below the
 * anchor inside the screen's working area. While the popup is open, a timer polls the cursor and
 * closes the popup once the cursor has stayed outside it long enough. Escape, the close button and
 * picking a date also close it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen {
    public class frmDatePicker : Form {

        private MonthCalendar cal;
        private Button btnClose;
        private System.Windows.Forms.Timer tmrCheck;
        private TextBox _yy;
        private TextBox _mm;
        private TextBox _dd;
        /// <summary>
        /// DateTime.MinValue means the cursor is near the form; any other value is when the cursor
        /// was first seen outside.
        /// </summary>
        private DateTime mouseLeaveStart = DateTime.MinValue;

        /// <summary>
        /// Any text box may be null and is then skipped. InitUI must run first because it creates
        /// cal. A date outside the calendar's allowed range throws, and the empty catch keeps the
        /// default selection.
        /// </summary>
        public frmDatePicker(DateTime initialDate, TextBox yy, TextBox mm, TextBox dd) {
            _yy = yy;
            _mm = mm;
            _dd = dd;
            InitUI();
            try {
                cal.SetSelectionRange(initialDate, initialDate);
                cal.SetDate(initialDate);
            } catch { }
        }

        private void InitUI() {
            Text = "일자선택";
            FormBorderStyle = FormBorderStyle.None;
            // Manual placement lets the Location set in ShowAt take effect.
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.FromArgb(60, 80, 120);
            Padding = new Padding(3);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // KeyPreview lets the form's KeyDown see Escape even while the calendar has focus.
            KeyPreview = true;
            AutoScaleMode = AutoScaleMode.None; // Font 이 폼 높이를 다시 키우지 않도록

            var panel = new TableLayoutPanel {
                Dock = DockStyle.Fill,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                ColumnCount = 1,
                RowCount = 2,
                BackColor = Color.White,
                Padding = new Padding(0),
                Margin = new Padding(0),
                CellBorderStyle = TableLayoutPanelCellBorderStyle.None
            };
            // Both rows and the single column auto-size, so with GrowAndShrink the form fits
            // tightly around the calendar and the button.
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            panel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));

            cal = new MonthCalendar {
                MaxSelectionCount = 1,
                Margin = new Padding(0),
                Font = new Font("굴림", 16, FontStyle.Regular),
                ShowToday = true,
                ShowTodayCircle = true,
                TitleBackColor = Color.FromArgb(60, 80, 120),
                TitleForeColor = Color.White,
                TrailingForeColor = Color.LightGray
            };
            cal.DateSelected += OnDateSelected;
            panel.Controls.Add(cal, 0, 0);

            btnClose = new Button {
                Text = "닫 기",
                Dock = DockStyle.Fill,
                Height = 40,
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.FromArgb(180, 60, 60),
                ForeColor = Color.White,
                Font = new Font("굴림", 12, FontStyle.Bold),
                Cursor = Cursors.Hand,
                Margin = new Padding(0),
                TextAlign = ContentAlignment.MiddleCenter,
                UseVisualStyleBackColor = false
            };
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.FlatAppearance.MouseOverBackColor = Color.FromArgb(210, 80, 80);
            btnClose.Click += (_, _) => Close();
            panel.Controls.Add(btnClose, 0, 1);

            Controls.Add(panel);

            // Ticks come every 120 ms, which sets how finely the leave delay is measured.
            tmrCheck = new System.Windows.Forms.Timer {
                Interval = 120
            };
            tmrCheck.Tick += OnMouseCheckTick;
            tmrCheck.Start();

            KeyDown += (s, e) => {
                if (e.KeyCode == Keys.Escape) {
                    Close();
                }
            };

            // Stopping the timer here keeps ticks from running against a closed form.
            FormClosed += (s, e) => {
                try {
                    tmrCheck.Stop();
                    tmrCheck.Dispose();
                } catch { }
            };
        }

        /// <summary>
        /// With MaxSelectionCount at 1, e.Start is the single picked day. Month and day are
        /// zero-padded, so March gives "03". Close runs even if writing a box fails.
        /// </summary>
        private void OnDateSelected(object sender, DateRangeEventArgs e) {
            try {
                DateTime selected = e.Start;
                if (_yy != null) {
                    _yy.Text = selected.ToString("yyyy");
                }
                if (_mm != null) {
                    _mm.Text = selected.ToString("MM");
                }
                if (_dd != null) {
                    _dd.Text = selected.ToString("dd");
                }
            } catch { }
            Close();
        }

        private void OnMouseCheckTick(object sender, EventArgs e) {
            try {
                if (IsDisposed || !Visible)
                    return;

                Point p = Cursor.Position;
                Rectangle r = new Rectangle(Location, Size);
                // Each side grows by 20 px, so a 300×250 form gets a 340×290 zone that tolerates
                // small overshoots.
                r.Inflate(20, 20);

                if (r.Contains(p)) {
                    mouseLeaveStart = DateTime.MinValue;
                    return;
                }

                // The first tick outside only starts the clock. With 120 ms ticks, the sixth tick
                // after that sees 720 ms > 700, so the popup closes about 0.7 s after leaving.
                if (mouseLeaveStart == DateTime.MinValue) {
                    mouseLeaveStart = DateTime.Now;
                    return;
                }

                if ((DateTime.Now - mouseLeaveStart).TotalMilliseconds > 700) {
                    Close();
                }
            } catch { }
        }

        /// <summary>
        /// The popup is modeless. Each date field is filled only when its text box is not null.
        /// </summary>
        public static void ShowAt(Control anchor, DateTime currentDate, TextBox yy, TextBox mm, TextBox dd) {
            var frm = new frmDatePicker(currentDate, yy, mm, dd);
            Form parent = anchor.FindForm();
            if (parent != null) {
                // Closing the parent form also closes the popup. The popup's own FormClosed then
                // unhooks this handler, so the parent does not keep the closed popup referenced.
                FormClosedEventHandler closeHandler = (s, e) => { try { frm.Close(); } catch { } };
                parent.FormClosed += closeHandler;
                frm.FormClosed += (s, e) => { try { parent.FormClosed -= closeHandler; } catch { } };
            }
            // Width and Height are only final after Show has run the AutoSize layout, so the form
            // is shown off-screen first and placed afterwards.
            frm.Location = new Point(-3000, -3000);
            frm.Show();

            // This is the anchor's bottom-left corner in screen coordinates.
            Point pos = anchor.PointToScreen(new Point(0, anchor.Height));
            Rectangle screen = Screen.FromControl(anchor).WorkingArea;
            // For example, with Right at 1920, a 300-wide form and pos.X 1800, pos.X becomes 1616,
            // which keeps a 4 px margin.
            if (pos.X + frm.Width > screen.Right) pos.X = screen.Right - frm.Width - 4;
            if (pos.Y + frm.Height > screen.Bottom) pos.Y = screen.Bottom - frm.Height - 4;
            if (pos.X < screen.Left) pos.X = screen.Left + 4;
            if (pos.Y < screen.Top) pos.Y = screen.Top + 4;
            frm.Location = pos;
        }
    }
}
