/*
 * Builds a date entry made of year and month text boxes, an optional day box, and a date button,
 * all named from a common key. Value reads the boxes back into a DateTime, falling back to the
 * last valid date when the text does not form a real date. Setting Value writes normalized text
 * into the boxes. KeepLook restyles a panel's calendar buttons and "~" labels once the form is
 * shown.
 */
using System;
using System.Windows.Forms;

namespace SylaFen
{
    // ─── 연/월/일 분리 입력 + 날짜 버튼 공통 헬퍼 ──────────────────
    internal sealed class CarYmdBox
    {
        /// <summary>
        /// These controls are created here but not added to any parent, so the caller must place
        /// them.
        /// </summary>
        public readonly TextBox YY, MM, DD;   // withDay=false 면 DD=null
        public readonly Button Pick;
        /// <summary>
        /// Holds the last date that parsed as valid, so half-typed or invalid text in the boxes
        /// never produces an invalid date.
        /// </summary>
        private DateTime _last;

        /// <param name="key">컨트롤 이름 접두 (예: CarSt → txtCarStYY/txtCarStMM, btnCarStDatePick)</param>
        /// <param name="withDay">false 면 월까지만 (DD 없음, 달력 선택 시 1일로 채움)</param>
        public CarYmdBox(string key, bool withDay = true)
        {
            YY = new TextBox { Name = "txt" + key + "YY" };
            MM = new TextBox { Name = "txt" + key + "MM" };
            if (withDay) DD = new TextBox { Name = "txt" + key + "DD" };
            // A click handler is attached only in month-only mode below, so in day mode the caller
            // must wire the button.
            Pick = new Button { Name = "btn" + key + "DatePick" };
            // 월만 모드에서는 달력 버튼이 월 선택 창을 연다
            if (!withDay)
                Pick.Click += delegate { SaleReportHelper.ShowMonthPicker(Pick, YY, MM); };
            // Goes through the setter, which fills the boxes and seeds _last, so the getter never
            // falls back to DateTime's default value.
            Value = DateTime.Today;
        }

        public DateTime Value
        {
            get
            {
                // d starts at 1 because in month-only mode DD is null and the day parse is
                // skipped, giving the first of the month. For example, 2024 / 02 / 30 fails the
                // DaysInMonth check (29 days), so _last is kept and the previous date is returned.
                int y, m, d = 1;
                if (int.TryParse((YY.Text ?? "").Trim(), out y) && int.TryParse((MM.Text ?? "").Trim(), out m)
                    && (DD == null || int.TryParse((DD.Text ?? "").Trim(), out d))
                    && y >= 1900 && y <= 2100 && m >= 1 && m <= 12
                    && d >= 1 && d <= DateTime.DaysInMonth(y, m))
                    _last = new DateTime(y, m, d);
                return _last;
            }
            set
            {
                // In month-only mode the day is forced to 1, so 2024-03-17 is stored as
                // 2024-03-01. In day mode only the time part is dropped, and the month and day
                // text is zero-padded, as in "03".
                _last = DD != null ? value.Date : new DateTime(value.Year, value.Month, 1);
                YY.Text = _last.ToString("yyyy");
                MM.Text = _last.ToString("MM");
                if (DD != null) DD.Text = _last.ToString("dd");
            }
        }

        /// <summary>폼이 열린 뒤 달력("📅") 버튼 색을 고정 + "~" 라벨의 테두리/배경 제거.</summary>
        public static void KeepLook(Form f, Control p)
        {
            // Runs on Shown and only visits direct children of p at that moment, so controls
            // inside nested containers are not restyled.
            f.Shown += delegate
            {
                try
                {
                    foreach (Control c in p.Controls)
                    {
                        Button b = c as Button;
                        if (b != null)
                        {
                            if ((b.Text ?? "").Contains("📅"))
                            {
                                b.FlatStyle = FlatStyle.Flat;
                                b.FlatAppearance.BorderSize = 0;
                                b.UseVisualStyleBackColor = false;
                                b.BackColor = System.Drawing.Color.FromArgb(60, 80, 120);
                                b.ForeColor = System.Drawing.Color.White;
                            }
                            // Every button, styled or not, skips the label check.
                            continue;
                        }
                        Label l = c as Label;
                        if (l != null && (l.Text ?? "").Trim() == "~")
                        {
                            l.BorderStyle = BorderStyle.None;
                            l.BackColor = System.Drawing.Color.Transparent;
                            l.ForeColor = System.Drawing.SystemColors.ControlText;
                        }
                    }
                }
                catch (Exception ex) { ErrorLogger.Log("CarYmdBox.KeepLook", ex); }
            };
        }
    }
}
