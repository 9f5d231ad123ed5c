/*
 * Builds and places the shared input widgets for the sales-lookup forms: boxed header-bar sections
 * holding date, date-range and customer inputs, and a flat layout that puts a header label above
 * each input for the statistics screens. Callers create the TextBoxes, Buttons, ComboBoxes and
 * RadioButtons and pass them in. The helpers set position, size, font, colors and max lengths, add
 * the controls to a parent, and wire calendar buttons to ShowDatePicker, which opens
 * frmDatePicker.ShowAt starting from the date typed in the boxes. The inline helpers put a
 * 22-pixel MakeHdr bar at hy and the inputs at vy. HideDeptInline and KeepDateConditionOnly later
 * find and rearrange those controls by their coordinates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace SylaFen;

// 매출조회 계열 폼들이 공유하는 UI 부품. (기간/거래처 패턴)
public static class SaleReportHelper
{
    /// <summary>
    /// Shared palette; BuildSection draws its title bar with HeaderBg and HeaderFore and fills the
    /// section with SectionBg.
    /// </summary>
    public static readonly Color HeaderBg   = Color.FromArgb(208, 217, 235);
    public static readonly Color HeaderFore = Color.FromArgb(40, 60, 100);
    public static readonly Color SectionBg  = Color.White;
    public static readonly Color SectionBdr = Color.FromArgb(150, 160, 190);
    public static readonly Color PanelBg    = Color.FromArgb(220, 226, 240);

    // 기간/그룹 등 헤더바 섹션 컨테이너
    public static Panel BuildSection(string title, int x, int y, int width, int height)
    {
        // The section is a bordered panel at absolute coordinates; it is returned to the caller,
        // which must add it to its own container.
        Panel sec = new()
        {
            Location = new Point(x, y),
            Size = new Size(width, height),
            BackColor = SectionBg,
            BorderStyle = BorderStyle.FixedSingle,
        };
        // Docked to the top, the title bar takes the first 24 pixels, so the builders below start
        // their inputs at y=32 to stay clear of it.
        Label hdr = new()
        {
            Text = title,
            Dock = DockStyle.Top,
            Height = 24,
            TextAlign = ContentAlignment.MiddleCenter,
            Font = new Font("굴림", 10f, FontStyle.Bold),
            BackColor = HeaderBg,
            ForeColor = HeaderFore,
            BorderStyle = BorderStyle.FixedSingle,
        };
        // The panel is returned holding only its title bar; the builders add their inputs to it
        // afterwards.
        sec.Controls.Add(hdr);
        return sec;
    }

    // YYYY · MM · DD 날짜 입력 + 📅/오늘 (매출일)
    public static Panel BuildDateSection(TextBox yy, TextBox mm, TextBox dd, Button btnPick,
                                         string title = "매출일", int x = 4, int y = 2)
    {
        // The fixed 340x64 size fits the year, month and day boxes, the calendar button and the
        // Today button, which ends at x=294.
        Panel sec = BuildSection(title, x, y, 340, 64);
        Font sf = new("굴림", 10f, FontStyle.Bold);

        // Year box is 64 wide at x=14; MaxLength limits typing only, and values set in code are
        // not cut.
        yy.Location = new Point(14, 32); yy.Size = new Size(64, 24); yy.Font = sf;
        yy.MaxLength = 4; yy.TextAlign = HorizontalAlignment.Center; yy.BorderStyle = BorderStyle.FixedSingle;
        sec.Controls.Add(yy);

        mm.Location = new Point(96, 32); mm.Size = new Size(40, 24); mm.Font = sf;
        mm.MaxLength = 2; mm.TextAlign = HorizontalAlignment.Center; mm.BorderStyle = BorderStyle.FixedSingle;
        sec.Controls.Add(mm);

        dd.Location = new Point(154, 32); dd.Size = new Size(40, 24); dd.Font = sf;
        dd.MaxLength = 2; dd.TextAlign = HorizontalAlignment.Center; dd.BorderStyle = BorderStyle.FixedSingle;
        sec.Controls.Add(dd);

        // The dot separators sit in the gaps between the boxes (78–96 and 136–154), 3 pixels lower
        // so they line up with the box text.
        sec.Controls.Add(new Label { Text = "·", Location = new Point(80, 35), Size = new Size(10, 22), Font = sf, TextAlign = ContentAlignment.MiddleCenter });
        sec.Controls.Add(new Label { Text = "·", Location = new Point(138, 35), Size = new Size(10, 22), Font = sf, TextAlign = ContentAlignment.MiddleCenter });

        // A symbol font is used so the calendar glyph draws.
        btnPick.Text = "\U0001F4C5";
        btnPick.Location = new Point(204, 32); btnPick.Size = new Size(34, 26);
        btnPick.FlatStyle = FlatStyle.Flat;
        btnPick.BackColor = Color.FromArgb(60, 80, 120); btnPick.ForeColor = Color.White;
        btnPick.Font = new Font("Segoe UI Symbol", 10f);
        btnPick.Cursor = Cursors.Hand;
        sec.Controls.Add(btnPick);

        // The Today button is created here and not returned, so callers cannot reach it; its click
        // writes the current date as zero-padded text, so month 3 and day 5 become "03" and "05".
        Button btnToday = new();
        btnToday.Text = "오늘";
        btnToday.Location = new Point(244, 32); btnToday.Size = new Size(50, 26);
        btnToday.FlatStyle = FlatStyle.Flat;
        btnToday.BackColor = Color.FromArgb(80, 100, 140); btnToday.ForeColor = Color.White;
        btnToday.Font = new Font("굴림", 9f, FontStyle.Bold);
        btnToday.Cursor = Cursors.Hand;
        btnToday.Click += (_, _) =>
        {
            // DateTime.Now is read once, so all three parts come from the same instant and cannot
            // straddle midnight.
            DateTime n = DateTime.Now;
            yy.Text = n.ToString("yyyy");
            mm.Text = n.ToString("MM");
            dd.Text = n.ToString("dd");
        };
        sec.Controls.Add(btnToday);

        // The picker is anchored to the button and fills this section's three boxes.
        btnPick.Click += (_, _) => ShowDatePicker(btnPick, yy, mm, dd);

        return sec;
    }

    // 기간 입력 (매출기간:  Y/M/D ~ Y/M/D)
    public static Panel BuildDateRangeSection(TextBox stYY, TextBox stMM, TextBox stDD,
                                              TextBox edYY, TextBox edMM, TextBox edDD,
                                              Button stPick, Button edPick,
                                              string title = "매출기간", int x = 4, int y = 2)
    {
        // The 440 width fits the start group (8–158), its calendar (162–196), the tilde (202–222),
        // the end group (226–376) and its calendar (380–414).
        Panel sec = BuildSection(title, x, y, 440, 64);
        Font sf = new("굴림", 10f, FontStyle.Bold);

        // These boxes (50/36/36 wide) are narrower than in BuildDateSection, so each Y/M/D group
        // spans 150 pixels from startX.
        SetupYmdInputsInline(sec, stYY, stMM, stDD, 8, sf);
        SetupPickButton(sec, stPick, 162, stYY, stMM, stDD);

        sec.Controls.Add(new Label
        {
            Text = "~", Location = new Point(202, 35), Size = new Size(20, 22),
            Font = new Font("굴림", 11f, FontStyle.Bold), TextAlign = ContentAlignment.MiddleCenter
        });

        SetupYmdInputsInline(sec, edYY, edMM, edDD, 226, sf);
        SetupPickButton(sec, edPick, 380, edYY, edMM, edDD);

        return sec;
    }

    // 섹션 내부에 Y/M/D 입력을 직접 배치
    static void SetupYmdInputsInline(Control host, TextBox yy, TextBox mm, TextBox dd, int startX, Font sf)
    {
        // Offsets from startX: year 0–50, dot at 52, month 64–100, dot at 102, day 114–150.
        yy.Location = new Point(startX, 32); yy.Size = new Size(50, 24); yy.Font = sf;
        yy.MaxLength = 4;  yy.TextAlign = HorizontalAlignment.Center; yy.BorderStyle = BorderStyle.FixedSingle;
        host.Controls.Add(yy);

        host.Controls.Add(new Label { Text = "·", Location = new Point(startX + 52, 35), Size = new Size(10, 22), Font = sf, TextAlign = ContentAlignment.MiddleCenter });

        mm.Location = new Point(startX + 64, 32); mm.Size = new Size(36, 24); mm.Font = sf;
        mm.MaxLength = 2;  mm.TextAlign = HorizontalAlignment.Center; mm.BorderStyle = BorderStyle.FixedSingle;
        host.Controls.Add(mm);

        host.Controls.Add(new Label { Text = "·", Location = new Point(startX + 102, 35), Size = new Size(10, 22), Font = sf, TextAlign = ContentAlignment.MiddleCenter });

        dd.Location = new Point(startX + 114, 32); dd.Size = new Size(36, 24); dd.Font = sf;
        dd.MaxLength = 2;  dd.TextAlign = HorizontalAlignment.Center; dd.BorderStyle = BorderStyle.FixedSingle;
        host.Controls.Add(dd);
    }

    /// <summary>
    /// Same look as the calendar button in BuildDateSection; the click handler captures the boxes
    /// passed in, so each button fills only its own three boxes.
    /// </summary>
    static void SetupPickButton(Control host, Button btn, int x, TextBox yy, TextBox mm, TextBox dd)
    {
        btn.Text = "\U0001F4C5"; btn.Location = new Point(x, 32); btn.Size = new Size(34, 26);
        btn.FlatStyle = FlatStyle.Flat;
        btn.BackColor = Color.FromArgb(60, 80, 120); btn.ForeColor = Color.White;
        btn.Font = new Font("Segoe UI Symbol", 10f); btn.Cursor = Cursors.Hand;
        host.Controls.Add(btn);
        // Each call adds another handler to this button's Click event.
        btn.Click += (_, _) => ShowDatePicker(btn, yy, mm, dd);
    }

    // 거래처 섹션 (거래처명 + 코드 + …)
    public static Panel BuildCustSection(TextBox custNm, TextBox custCd, Button btnPick,
                                         string title = "매출처", int x = 348, int y = 2, int width = 600)
    {
        // Height is fixed at 64; only the width can be set, with 600 as the default.
        Panel sec = BuildSection(title, x, y, width, 64);
        Font sf = new("굴림", 10f, FontStyle.Bold);

        int btnW = 30, codeW = 100;
        // With the default width 600 the name box gets 600-4-100-30-30 = 436 pixels.
        int nameW = width - 4 - codeW - btnW - 30;
        // The 200 minimum wins for narrow sections: width 300 gives 136, raised to 200, so the row
        // ends at 10+200+10+100+4+30 = 354, past the panel's width.
        if (nameW < 200) nameW = 200;

        custNm.Location = new Point(10, 32); custNm.Size = new Size(nameW, 24);
        custNm.Font = sf; custNm.BackColor = Color.White;
        custNm.BorderStyle = BorderStyle.FixedSingle;
        sec.Controls.Add(custNm);

        // The code box starts 10 pixels after the name box.
        custCd.Location = new Point(10 + nameW + 10, 32); custCd.Size = new Size(codeW, 24);
        custCd.Font = sf; custCd.BackColor = Color.White;
        custCd.MaxLength = 20;
        custCd.BorderStyle = BorderStyle.FixedSingle;
        sec.Controls.Add(custCd);

        // No Click handler is attached here; the caller wires what the button does.
        btnPick.Text = "…";
        btnPick.Location = new Point(10 + nameW + 10 + codeW + 4, 32);
        btnPick.Size = new Size(btnW, 24);
        btnPick.FlatStyle = FlatStyle.Flat;
        btnPick.BackColor = Color.FromArgb(60, 80, 120);
        btnPick.ForeColor = Color.White;
        btnPick.Font = new Font("굴림", 9f, FontStyle.Bold);
        btnPick.Cursor = Cursors.Hand;
        sec.Controls.Add(btnPick);

        return sec;
    }

    // [통계 레이아웃 공용 배치 헬퍼]
    // hy=라벨 줄 y, vy=입력칸 y. 라벨바 아래에 입력 컨트롤을 배치.
    public static Label MakeHdr(string title, int x, int hy, int w)
    {
        // AutoSize is off so the fixed 22-pixel height and the given width hold; the width is
        // meant to match the inputs placed below it.
        return new Label
        {
            Text = title,
            Font = new Font("굴림", 10f, FontStyle.Bold),
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
            Bounds = new Rectangle(x, hy, w, 22)
        };
    }

    /// <summary>
    /// Gives one 24-pixel-high box at vy; MaxLength is left to the callers.
    /// </summary>
    static void StyleDateTb(TextBox t, int x, int w, int vy)
    {
        t.Font = new Font("굴림", 10f, FontStyle.Bold);
        t.TextAlign = HorizontalAlignment.Center;
        t.BorderStyle = BorderStyle.FixedSingle;
        t.BackColor = Color.White;
        t.SetBounds(x, vy, w, 24);
    }

    /// <summary>
    /// TabStop is off so Tab moves between the date boxes and skips the calendar button.
    /// </summary>
    static void StylePickBtn(Button b, int x, int vy, TextBox yy, TextBox mm, TextBox dd)
    {
        b.Text = "\U0001F4C5";
        b.TabStop = false;
        b.Cursor = Cursors.Hand;
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.Font = new Font("Segoe UI Symbol", 10f);
        b.FlatAppearance.BorderSize = 0;
        b.SetBounds(x, vy, 34, 24);
        // The click handler captures these locals, so the picker fills this button's own three
        // boxes.
        TextBox yR = yy, mR = mm, dR = dd;
        Button bR = b;
        b.Click += (s, e) => ShowDatePicker(bR, yR, mR, dR);
    }

    // 단일일자(매출일): parent 가 "YYYY.MM.DD 📅" (기준 x,hy)
    public static void PlaceDateInline(Control parent, string title, int x, int hy, int vy,
                                       TextBox yy, TextBox mm, TextBox dd, Button pick)
    {
        // The 152-pixel header covers year 48 + month 34 + day 34 + calendar 34, from x to x+152.
        parent.Controls.Add(MakeHdr(title, x, hy, 152));
        yy.MaxLength = 4; mm.MaxLength = 2; dd.MaxLength = 2;
        StyleDateTb(yy, x, 48, vy);
        StyleDateTb(mm, x + 48, 34, vy);
        StyleDateTb(dd, x + 82, 34, vy);
        // The boxes are added here; the button is added after StylePickBtn has styled it.
        parent.Controls.AddRange(new Control[] { yy, mm, dd });
        StylePickBtn(pick, x + 118, vy, yy, mm, dd);
        parent.Controls.Add(pick);
    }

    // 기간: "YYYY.MM.DD 📅 ~ YYYY.MM.DD 📅"
    public static void PlaceDateRangeInline(Control parent, string title, int x, int hy, int vy,
        TextBox stYY, TextBox stMM, TextBox stDD, TextBox edYY, TextBox edMM, TextBox edDD,
        Button stPick, Button edPick)
    {
        // Start group runs from x to x+152 including its calendar, the tilde from x+156 to x+168,
        // and the end group from x+174 to x+326.
        parent.Controls.Add(MakeHdr(title, x, hy, 300));
        stYY.MaxLength = 4; stMM.MaxLength = 2; stDD.MaxLength = 2;
        edYY.MaxLength = 4; edMM.MaxLength = 2; edDD.MaxLength = 2;
        StyleDateTb(stYY, x, 48, vy);
        StyleDateTb(stMM, x + 48, 34, vy);
        StyleDateTb(stDD, x + 82, 34, vy);
        StylePickBtn(stPick, x + 118, vy, stYY, stMM, stDD);

        // The tilde sits in the gap between the start calendar (ends x+152) and the end year box
        // (starts x+174).
        Label tilde = new()
        {
            Text = "~", Font = new Font("굴림", 10f, FontStyle.Bold), AutoSize = false,
            TextAlign = ContentAlignment.MiddleCenter, Bounds = new Rectangle(x + 156, vy, 12, 24)
        };

        StyleDateTb(edYY, x + 174, 48, vy);
        StyleDateTb(edMM, x + 222, 34, vy);
        StyleDateTb(edDD, x + 256, 34, vy);
        StylePickBtn(edPick, x + 292, vy, edYY, edMM, edDD);

        // One AddRange adds every input plus the tilde label, which has no other owner.
        parent.Controls.AddRange(new Control[] {
            stYY, stMM, stDD, stPick, tilde, edYY, edMM, edDD, edPick });
    }

    // 단일칸(스타일/년월 값) — 기준 (x,hy)
    public static void PlaceInfoInline(Control parent, string title, int x, int hy, int vy, Control value, int w)
    {
        // The value can be any control; it is placed under a header of the same width.
        parent.Controls.Add(MakeHdr(title, x, hy, w));
        value.SetBounds(x, vy, w, 24);
        // A control that already has a parent stays in that parent, so its coordinates are read
        // relative to that parent.
        if (value.Parent == null) parent.Controls.Add(value);
        else { value.Location = new Point(x, vy); value.Size = new Size(w, 24); }
    }

    /// <summary>
    /// Splits w-6 pixels evenly among the radios from x+4: w=200 with 3 radios gives 64 each,
    /// ending at x+196. Each radio gets at least 40 pixels, so w=100 with 3 radios needs 120. With
    /// no radios, the count of 1 avoids dividing by zero and only the header is added.
    /// </summary>
    public static void PlaceRadioInline(Control parent, string title, int x, int hy, int vy, int w,
                                        params RadioButton[] radios)
    {
        parent.Controls.Add(MakeHdr(title, x, hy, w));

        int count = Math.Max(radios.Length, 1);
        int each = Math.Max((w - 6) / count, 40);
        int left = x + 4; // 4px 여백

        foreach (RadioButton r in radios)
        {
            // Fixed width with ellipsis, so long text is cut instead of widening into the next
            // slot.
            r.AutoSize = false;
            r.AutoEllipsis = true;
            r.Font = new Font("굴림", 10f, FontStyle.Bold);
            r.SetBounds(left, vy + 1, each, 22);
            // A radio that already belongs to a container stays there.
            if (r.Parent == null)
                parent.Controls.Add(r);
            // Brought to the front so it draws above any control it overlaps.
            r.BringToFront();

            left += each;
        }
    }

    // 거래처 범위: "명칭(130)+코드(50) ~ 명칭+코드"  총 374 (한 줄)
    // 라벨바는 hy, 입력칸은 vy 에 배치
    public static void PlaceCustRangeInline(Control parent, string title, int x, int hy, int vy,
        TextBox stNm, TextBox stCd, TextBox edNm, TextBox edCd,
        int nmW = 130, int cdW = 50)
    {
        // Local styler that captures vy; all four calls below pass center=false, so text is
        // left-aligned.
        void St(TextBox t, int xx, int w, bool center)
        {
            t.Font = new Font("굴림", 10f, FontStyle.Bold);
            t.BackColor = Color.White;
            t.BorderStyle = BorderStyle.FixedSingle;
            t.TextAlign = center ? HorizontalAlignment.Center : HorizontalAlignment.Left;
            t.SetBounds(xx, vy, w, 24);
        }

        // 명칭+코드 한 칸(130+50=180), ~는 그 뒤 gap 폭의 별칸 차지
        int fieldW = nmW + cdW;
        // With the defaults, total = 180*2 + 14 = 374, and the header spans all of it.
        int gap = 14;
        int total = fieldW * 2 + gap;

        parent.Controls.Add(MakeHdr(title, x, hy, total));
        St(stNm, x, nmW, false);
        // The code box sits flush against the name box with no gap.
        St(stCd, x + nmW, cdW, false);

        // The tilde fills the 14-pixel gap between the two pairs.
        Label tilde = new()
        {
            Text = "~", AutoSize = false, TextAlign = ContentAlignment.MiddleCenter,
            Font = new Font("굴림", 10f, FontStyle.Bold),
            Bounds = new Rectangle(x + fieldW, vy, gap, 24)
        };

        // Start x of the end pair; x+194 with the defaults.
        int band = x + fieldW + gap;
        St(edNm, band, nmW, false);
        St(edCd, band + nmW, cdW, false);

        parent.Controls.AddRange(new Control[] { stNm, stCd, tilde, edNm, edCd });
    }

    public static void PlaceComboInline(Control parent, string title, int x, int hy, int vy,
                                        ComboBox combo, int w)
    {
        // The header and the combo share x and width. HideDeptInline depends on that match to find
        // and hide both.
        parent.Controls.Add(MakeHdr(title, x, hy, w));
        combo.Font = new Font("굴림", 10f, FontStyle.Bold);
        combo.SetBounds(x, vy, w, 24);
        parent.Controls.Add(combo);
    }

    // 지사가 지정된 범위(HasSacd)이면 '지사' 콤보와 그 라벨을 숨김. 다음 칸들을 해당 폭만큼 왼쪽으로 당김.
    public static void HideDeptInline(Form form, Func<SalesScope> scope, Control parent, params ComboBox[] combos)
    {
        // Deferred to Load so that scope() is read when the form opens and every control is
        // already placed.
        form.Load += (s, e) =>
        {
            if (!scope().HasSacd) return;   // 지사 지정이 없으면 그대로 표시
            foreach (ComboBox combo in combos)
            {
                Control c = combo;
                // The combo's left edge and width, read fresh each pass, so a combo already moved
                // by an earlier one in the list is found at its new place.
                int left = c.Left, shift = c.Width;
                // 콤보 + 같은 줄(라벨 등)을 함께 숨기고, 콤보보다 오른쪽 컨트롤은 shift 만큼 당김
                int rTop = c.Top - 22, rBot = c.Bottom;
                foreach (Control k in parent.Controls)
                {
                    // Vertical-overlap test: only controls whose top and bottom cross the band are
                    // touched.
                    bool rowK = k.Top < rBot && k.Bottom > rTop;
                    if (!rowK) continue;
                    // The header and the combo from PlaceComboInline have the same left and width,
                    // so both are hidden here.
                    if (k.Left == left && k.Width == shift) { k.Visible = false; continue; } // 정확히 콤보+라벨
                    // Anything to the right moves left by the combo's width: a combo at 300 that
                    // is 120 wide moves a control at 430 to 310.
                    if (k.Left > left) k.Left -= shift;                                       // 오른쪽 칸 당김
                }
            }
        };
    }

    // 월(년/월): "YYYY.MM 📅"
    public static void PlaceMonthInline(Control parent, string title, int x, int hy, int vy,
                                        TextBox yy, TextBox mm, Button pick)
    {
        // The 118 width covers year 48 + month 34 + the 34-pixel calendar at x+84.
        parent.Controls.Add(MakeHdr(title, x, hy, 118));
        yy.MaxLength = 4;           // 년 4자리
        mm.MaxLength = 2;           // 월 2자리
        StyleDateTb(yy, x, 48, vy);
        StyleDateTb(mm, x + 48, 34, vy);
        parent.Controls.AddRange(new Control[] { yy, mm });

        // Styled like StylePickBtn, but no Click handler is attached here.
        pick.Text = "\U0001F4C5";
        pick.TabStop = false;
        pick.Cursor = Cursors.Hand;
        pick.FlatStyle = FlatStyle.Flat;
        pick.BackColor = Color.FromArgb(60, 80, 120);
        pick.ForeColor = Color.White;
        pick.Font = new Font("Segoe UI Symbol", 10f);
        pick.FlatAppearance.BorderSize = 0;
        pick.SetBounds(x + 84, vy, 34, 24);
        parent.Controls.Add(pick);
    }

    // 거래처: "명칭(200)+코드(90)[…]" — withPick 이 false 면 btnPick 은 숨김(null 허용)
    public static void PlaceCustInline(Control parent, string title, int x, int hy, int vy,
        TextBox custNm, TextBox custCd, Button btnPick,
        int nmW = 200, int cdW = 90, bool withPick = true)
    {
        // The header covers name and code (290 with the defaults), plus 26 when the button is
        // shown.
        int btnW = 26;
        parent.Controls.Add(MakeHdr(title, x, hy, nmW + cdW + (withPick ? btnW : 0)));
        Font sf = new("굴림", 10f, FontStyle.Bold);
        custNm.Font = sf; custNm.BackColor = Color.White;
        custNm.BorderStyle = BorderStyle.FixedSingle;
        custNm.SetBounds(x, vy, nmW, 24);

        custCd.Font = sf; custCd.BackColor = Color.White;
        custCd.BorderStyle = BorderStyle.FixedSingle;
        custCd.MaxLength = 20;
        custCd.SetBounds(x + nmW, vy, cdW, 24);
        parent.Controls.AddRange(new Control[] { custNm, custCd });
        // When withPick is true, btnPick must be non-null because its properties are set directly.
        if (withPick)
        {
            btnPick.Text = "…";
            btnPick.FlatStyle = FlatStyle.Flat;
            btnPick.BackColor = Color.FromArgb(60, 80, 120);
            btnPick.ForeColor = Color.White;
            btnPick.Font = new Font("굴림", 9f, FontStyle.Bold);
            btnPick.Cursor = Cursors.Hand;
            btnPick.SetBounds(x + nmW + cdW, vy, btnW, 24);
            parent.Controls.Add(btnPick);
        }
        else if (btnPick != null)
            btnPick.Visible = false;
    }

    // 매출조회: 기존 매출일/매출기간(상단) 조건만 남기고 나머지(스타일·년월·거래처·색상 등) 숨김
    // dateRight = 기간 입력의 오른쪽 경계. top>=47 인 행(배경 패널 포함)은 숨김.
    // keepFromX/To = 거래처 등 특정 가로범위만 노출하고 왼쪽으로 당김
    public static void KeepDateConditionOnly(Control panel, int dateRight, int keepFromX = -1, int keepToX = -1)
    {
        // A null panel is ignored.
        if (panel == null) return;
        // The kept range moves left so that its left edge lands on dateRight: dateRight 450 and
        // keepFromX 700 give shift 250, so a control at 720 moves to 470.
        int shift = keepFromX >= 0 ? (keepFromX - dateRight) : 0;
        // Layout is suspended while many controls change; the finally block always resumes it,
        // even if an exception is thrown.
        panel.SuspendLayout();
        try
        {
            foreach (Control c in panel.Controls)
            {
                // Anything starting at y 47 or lower counts as a lower row and is hidden.
                bool row1 = c.Top < 47;
                if (row1 && c.Left < dateRight) continue;                       // 기간 조건: 유지

                // 거래처 등: 특정 x 범위의 row1 컨트롤은 유지(왼쪽으로 당김)
                if (row1 && keepFromX >= 0 && c.Left >= keepFromX && c.Left < keepToX)
                {
                    c.Left -= shift;
                    continue;
                }

                // Hidden controls also lose TabStop, so keyboard focus skips them.
                c.Visible = false;
                c.TabStop = false;
            }
            // The panel shrinks to the first row.
            panel.Height = 48;
        }
        finally { panel.ResumeLayout(); }
    }

    /// <summary>
    /// Starts from now. Each part that fails to parse, such as an empty box, uses the current year,
    /// month or day. A parsed date passes the range check only when year, month and day are all in
    /// range.
    /// </summary>
    public static void ShowDatePicker(Control anchor, TextBox yy, TextBox mm, TextBox dd)
    {
        DateTime seed = DateTime.Now;

        try
        {
            int y = int.TryParse(yy.Text.Trim(), out int y0) ? int.Parse(yy.Text.Trim()) : seed.Year;
            int m = int.TryParse(mm.Text.Trim(), out int m0) ? int.Parse(mm.Text.Trim()) : seed.Month;
            int d = int.TryParse(dd.Text.Trim(), out int d0) ? int.Parse(dd.Text.Trim()) : seed.Day;
            // A day up to 31 passes this check, but DateTime throws for a day the month lacks,
            // such as 30 in month 2; the catch then keeps the whole seed at now.
            if (y >= 1900 && y <= 2100 && m >= 1 && m <= 12 && d >= 1 && d <= 31)
                seed = new DateTime(y, m, d);
        }
        catch { /* 입력칸이 이상하면 seed 유지 */ }

        // Passes the anchor, the seed date and the three target boxes to frmDatePicker.ShowAt.
        frmDatePicker.ShowAt(anchor, seed, yy, mm, dd);
    }

    // 월 선택(년/월)
    public static void ShowMonthPicker(Control anchor, TextBox yy, TextBox mm)
    {
        // No try is needed here: day is fixed at 1 and the year and month are range-checked, so
        // the constructor cannot throw.
        DateTime seed = DateTime.Now;
        int y = seed.Year, m = seed.Month;
        // Unparsable text keeps the current year or month; values out of range leave the seed at
        // now.
        if (int.TryParse(yy.Text.Trim(), out int y0)) y = y0;
        if (int.TryParse(mm.Text.Trim(), out int m0)) m = m0;
        if (y >= 1900 && y <= 2100 && m >= 1 && m <= 12)
            seed = new DateTime(y, m, 1);
        // Null is passed for the day box, since only the year and month boxes are filled.
        frmDatePicker.ShowAt(anchor, seed, yy, mm, null);
    }
}
