/*
 * Standardises WinForms screens at load time: it works out a capped standard window size, restyles
 * short title labels and plain buttons on listed forms, rebuilds year/month/day text-box rows into
 * a fixed layout with a calendar button, renames "상품"/"상품명" titles, and hides customer-pick
 * buttons. Date work goes from NormalizeDateBoxesIn through NormalizeYmPairs and AttachYearOnly to
 * PullRightNeighbors, all sharing one snapshot of the original bounds so shrunk rows can close the
 * gap to controls on their right. Every public entry point logs exceptions through ErrorLogger
 * instead of rethrowing. The standard size is cached in a static field until
 * InvalidateStandardSize clears it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 규격 1280x768 통일 + 대상 폼의 라벨/버튼 스타일 및 날짜 입력 칸 배치 표준화
    /// </summary>
    public static class UiStandard
    {
        /// <summary>
        /// Upper bound on each axis of StandardSize; smaller screens lower it, larger ones never
        /// raise it.
        /// </summary>
        public const int BaseWidth  = 1280;
        public const int BaseHeight = 768;

        // 실행 중 한 번만 계산해 캐시 (InvalidateStandardSize로 재계산)
        private static Size? _std;

        /// <summary>
        /// Largest overlap, in pixels, that PullRightNeighbors will fix by pushing neighbours
        /// right; a bigger overlap leaves them where they are.
        /// </summary>
        private const int MaxPush = 120;

        public static Size StandardSize
        {
            // Computes on first read and stores the result, so later reads skip the screen query
            // until InvalidateStandardSize sets the cache back to null.
            get => _std ?? (_std = CalcStandard()).Value;
        }

        // MinimumSize는 StandardSize와 같게 둔다
        public static Size StandardMinSize => StandardSize;

        /// <summary>
        /// Clamps the base size to the primary screen's working area, then applies a floor of
        /// 800x560, so the floor wins on very small screens even if the form then overflows them.
        /// </summary>
        private static Size CalcStandard()
        {
            try
            {
                // 기준 화면(가로 1280 x 세로 768) 이상의 모니터는 그대로 1280x768
                // 이보다 작은 모니터에는 폼이 화면을 넘기지 않도록 축소 (최소 800x560)
                var screen = Screen.PrimaryScreen;
                // A missing primary screen gives an empty rectangle, whose zero width and height
                // fall back to the base size below.
                var wa = screen?.WorkingArea ?? Rectangle.Empty;

                // Example: a 1366x728 working area gives 1280 wide and 728 high; a 1024x600 area
                // gives 1024x600.
                int w = wa.Width  > 0 ? Math.Min(BaseWidth,  wa.Width)  : BaseWidth;
                int h = wa.Height > 0 ? Math.Min(BaseHeight, wa.Height) : BaseHeight;

                // Example: a 640x480 area would give 640x480 here and is raised to 800x560.
                if (w < 800) w = 800;
                if (h < 560) h = 560;

                return new Size(w, h);
            }
            catch (Exception ex)
            {
                // On any failure the base 1280x768 is returned, but it is not cached as a failure;
                // the getter stores whatever comes back.
                ErrorLogger.Log("UiStandard.CalcStandard", ex);
                return new Size(BaseWidth, BaseHeight);
            }
        }

        /// <summary>화면 해상도 변경 시 기준 크기 재계산</summary>
        public static void InvalidateStandardSize()
        {
            // Only clears the cache; forms that already took a MinimumSize keep it until
            // EnforceStandardMinSize runs again.
            _std = null;
        }

        /// <summary>
        /// 폼의 최소 크기를 규격값으로 설정
        /// </summary>
        public static void EnforceStandardMinSize(Form form)
        {
            // Size.Empty has zero on both axes, which fails the 200 px test below, so the full
            // standard size is used without capping.
            EnforceStandardMinSize(form, Size.Empty);
        }

        /// <summary>
        /// available = 폼이 실제 차지할 수 있는 사용 가능 영역.
        /// 각 축의 available이 200px보다 크면 최소 크기를 그 값 이하로 제한한다.
        /// </summary>
        public static void EnforceStandardMinSize(Form form, Size available)
        {
            if (form == null) return;
            try
            {
                var std = StandardMinSize;
                // Each axis is capped on its own, and only when the available value exceeds 200;
                // e.g. available 1000x150 gives width min(std,1000) and leaves the height
                // uncapped.
                if (available.Width > 200) std.Width = Math.Min(std.Width, available.Width);
                if (available.Height > 200) std.Height = Math.Min(std.Height, available.Height);

                // Assigns only when the value differs, avoiding a redundant MinimumSize change on
                // a form that already has it.
                if (form.MinimumSize != std)
                    form.MinimumSize = std;
            }
            catch (Exception ex) { ErrorLogger.Log("UiStandard.EnforceStandardMinSize", ex); }
        }

        /// <summary>작업 대상 폼 목록</summary>
        private static readonly HashSet<string> Targets = new(StringComparer.OrdinalIgnoreCase)
        {
            "FRMDN0000","FRMDN0009","FRMDN0010","FRMAS0020","FRMDN0050","FRMDN0051","FRMDN0030",
            "FRMCUST01","FRMDN0021","FRMDN0022","FRMDN0023","FRMDN0020","FRMDN0019","FRMDN00201",
            "FRMJPLIST01","FRMJPLIST02","FRMJPLIST03","FRMJPLIST04","FRMJPLIST05","FRMJPLIST06",
            "FRMJPLIST07","FRMJPLIST08","FRMJPLIST09","FRMJPLIST10","FRMJPLIST11","FRMGAMJPLIST11",
            "FRMDN0060","FRMDN0061","FRMDN0062","FRMDN0064","FRMDN0065","FRMDN0070","FRMDN0071",
            "MENUSCC010","MENUZBM010","MENUSEP010","MENUZBD021","MENUSEP020","MENUZBD022",
            "FRMAS0001","FRMAS0201","FRMJACODE", "FRMTEL1202","FRMDN0080", "FRMDN0211", "FRMCAR0000"
        };

        // 제목 라벨 배경/글자색
        private static readonly Color LblBack = Color.FromArgb(214, 219, 227);
        private static readonly Color LblFore = Color.FromArgb(50, 60, 80);

        /// <summary>대상 폼 여부 확인</summary>
        public static bool IsTarget(string progId)
        {
            // Null, empty, or names that differ only by surrounding whitespace or letter case are
            // handled here; the set is built case-insensitive.
            if (string.IsNullOrEmpty(progId)) return false;
            var id = progId.Trim();
            // Any id starting with this prefix counts, whether or not it is in the list.
            if (id.StartsWith("FRMCAR", StringComparison.OrdinalIgnoreCase)) return true;
            return Targets.Contains(id);
        }

        /// <summary>컨트롤 스타일 표준화 (폼 로드 시 1회 호출)</summary>
        public static void Apply(Form form, string progId)
        {
            // Non-listed ids do nothing; ApplyForce skips the check.
            if (form == null || !IsTarget(progId)) return;
            try { Walk(form); }
            catch (Exception ex) { ErrorLogger.Log("UiStandard.Apply", ex); }
        }

        /// <summary>
        /// 대상 여부와 관계없이 스타일 통일
        /// </summary>
        public static void ApplyForce(Form form)
        {
            if (form == null) return;
            try { Walk(form); }
            catch (Exception ex) { ErrorLogger.Log("UiStandard.ApplyForce", ex); }
        }

        // DataGridView 내부는 건드리지 않음
        private static void Walk(Control parent)
        {
            // Depth-first walk over every descendant, styling labels and buttons at each level.
            foreach (Control c in parent.Controls)
            {
                // The continue comes before the recursion, so nothing inside a grid is visited at
                // any depth.
                if (c is DataGridView) continue;

                switch (c)
                {
                    case Label lbl:   StyleLabel(lbl); break;
                    case Button btn:  StyleButton(btn); break;
                }

                if (c.HasChildren) Walk(c);
            }
        }

        /// <summary>버튼 스타일 통일</summary>
        private static void StyleButton(Button b)
        {
            // Skipped by runtime type name, so subclasses with other names are still restyled.
            if (b.GetType().Name == "RoundButton") return;
            if ((b.Text ?? "").Contains("📅")) return; // 달력 버튼은 그대로 둠

            // Highlight test: a yellow such as (255,255,0) is kept, while white (255,255,255)
            // fails the blue test and is restyled.
            var back = b.BackColor;
            // 노랑 계열 강조 버튼은 원색 유지
            if (back.R > 240 && back.G > 235 && back.B < 230) return;

            // Returns the button to the system look, dropping any custom flat style or colours.
            b.FlatStyle = FlatStyle.Standard;
            b.BackColor = SystemColors.Control;
            b.UseVisualStyleBackColor = true;
            b.ForeColor = SystemColors.ControlText;
        }

        /// <summary>라벨 스타일 통일</summary>
        // AutoSize 라벨은 건드리지 않음
        private static void StyleLabel(Label l)
        {
            // Only fixed-size labels with 1 to 12 trimmed characters are treated as titles; tilde
            // separators, names hinting at status/time/hint/msg/info/total, and yellow highlights
            // are left alone.
            if (l.Parent is StatusStrip || l.Parent is ToolStrip) return;
            if (l.AutoSize) return;
            var text = (l.Text ?? "").Trim();
            if (text.Length == 0 || text.Length > 12) return;          // 빈칸·긴 글자는 건드리지 않음
            if (text == "~" || text == "∼" || text == "～") return;    // 구분선은 배경을 칠하지 않음
            var nm = (l.Name ?? "").ToLowerInvariant();
            if (nm.Contains("status") || nm.Contains("time") || nm.Contains("hint") ||
                nm.Contains("msg")    || nm.Contains("info") || nm.Contains("total")) return;
            // A label already carrying the title border and colour is skipped, so applying the
            // style again changes nothing.
            if (l.BorderStyle == BorderStyle.FixedSingle && l.BackColor == LblBack) return; // 이미 적용된 제목
            var back = l.BackColor;
            if (back.R > 240 && back.G > 235 && back.B < 230) return; // 경고(노랑) 등 강조는 유지
            l.BackColor = LblBack;
            l.ForeColor = LblFore;
            l.TextAlign = ContentAlignment.MiddleCenter;
            l.BorderStyle = BorderStyle.FixedSingle;
        }

        /* ───── 날짜 입력 규격: 년/월/일 칸 묶음 ───── */
        private sealed class DateTrip
        {
            /// <summary>
            /// One recognised year/month/day row: the three boxes, its calendar button, the shared
            /// parent, the row's top and height.
            /// </summary>
            public TextBox yy, mm, dd;
            public Button cal;
            public Control par;
            /// <summary>
            /// oldRight is the largest original right edge among the boxes, the calendar button and
            /// any hidden "오늘" button, taken before resizing.
            /// </summary>
            public int top, h, oldRight;
        }

        /* 한 줄의 날짜 묶음(구분선 '~'로 이어진 두 묶음 포함)과 그 제목 라벨
           - oldRight = 조정 전 묶음의 오른쪽 끝
           - hdrOldRight = 조정 전 제목 라벨의 오른쪽 끝 */
        private sealed class DateGroup
        {
            /// <summary>
            /// One laid-out row handed to PullRightNeighbors: one or two date sets, an optional
            /// tilde between them, and the title label above.
            /// </summary>
            public Control par;
            public Label header;
            /// <summary>
            /// oldRight combines the sets' and header's original right ends; hdrOldRight alone
            /// marks where the group's own area ends for neighbour checks.
            /// </summary>
            public int top, h, oldRight, hdrOldRight;
            /// <summary>
            /// Every control that belongs to the row; PullRightNeighbors never moves these.
            /// </summary>
            public List<Control> members = new List<Control>();
        }

        /// <summary>날짜 입력 칸 규격 적용 (년/월/일 묶음 정렬 + 달력 버튼)</summary>
        public static void NormalizeDateBoxes(Form form)
        {
            if (form == null) return;
            try
            {
                // Layout runs before the tool-strip hook, so any date boxes the hook touches are
                // already in their final positions.
                NormalizeDateBoxesIn(form);
                DateValidator.HookToolStrips(form);
            }
            catch (Exception ex) { ErrorLogger.Log("UiStandard.NormalizeDateBoxes", ex); }
        }

        // 기존의 작은 날짜 선택 버튼('…', '...', '▼')을 달력 버튼으로 바꿔 씀
        private static Button AdoptOldPick(Control par, int top, int origRight, Dictionary<Control, Rectangle> orig)
        {
            // A zero right edge means the date box had no recorded bounds, so there is no position
            // to match against.
            if (origRight <= 0) return null;
            foreach (Control k in par.Controls)
            {
                // Only buttons present in the original snapshot qualify, so buttons created during
                // this pass are never adopted.
                if (!(k is Button oldB) || !orig.TryGetValue(oldB, out Rectangle kr)) continue;
                string ot = (oldB.Text ?? "").Trim();
                if (ot != "…" && ot != "..." && ot != "▼") continue;
                string on = (oldB.Name ?? "").ToLowerInvariant();
                // 고객/품목 찾기 버튼은 제외
                if (on.Contains("cust") || on.Contains("jp") || on.Contains("jepum") || on.Contains("item")) continue;
                // Matches a button within 8 px of the row's top, starting within 12 px of the
                // box's original right edge, and at most 40 px wide.
                if (Math.Abs(kr.Top - top) > 8 || Math.Abs(kr.Left - origRight) > 12 || kr.Width > 40) continue;
                oldB.Text = "\U0001F4C5";
                oldB.Font = new Font("Segoe UI Symbol", 10f);
                oldB.FlatStyle = FlatStyle.Flat;
                oldB.FlatAppearance.BorderSize = 0;
                oldB.BackColor = Color.FromArgb(60, 80, 120);
                oldB.ForeColor = Color.White;
                oldB.Cursor = Cursors.Hand;
                return oldB;
            }
            return null;
        }

        /// <summary>조정 전 위치의 오른쪽 끝 (기록이 없으면 0)</summary>
        private static int OrigRight(Dictionary<Control, Rectangle> orig, Control c)
            => c != null && orig.TryGetValue(c, out Rectangle r) ? r.Right : 0;

        /// <summary>
        /// Recurses into child containers before handling this level, then finds date rows among
        /// this level's direct TextBox children only.
        /// </summary>
        private static void NormalizeDateBoxesIn(Control root)
        {
            var boxes = new List<TextBox>();
            // The recursion is inside the loop, so nested containers are fully normalised before
            // this level's snapshot is taken.
            foreach (Control c in root.Controls)
            {
                if (c is TextBox tx) boxes.Add(tx);
                // 자식이 있는 컨트롤 내부도 처리(그리드는 제외)
                if (c.HasChildren && !(c is DataGridView)) NormalizeDateBoxesIn(c);
            }
            if (boxes.Count == 0) return;

            // Name lookup is case-insensitive; when two boxes share a name the first one found
            // wins.
            var byName = new Dictionary<string, TextBox>(StringComparer.OrdinalIgnoreCase);
            foreach (TextBox tx in boxes)
                if (!string.IsNullOrEmpty(tx.Name) && !byName.ContainsKey(tx.Name)) byName[tx.Name] = tx;

            // 조정 전 컨트롤 위치 기록
            var orig = new Dictionary<Control, Rectangle>();
            // Bounds of this level's direct children before any change; OrigRight reads it to
            // measure how much a row shrank.
            foreach (Control c in root.Controls) orig[c] = c.Bounds;

            // Controls hidden here are ignored as neighbours by PullRightNeighbors.
            var processed = new HashSet<Control>();          // 여기서 숨긴 컨트롤
            var dateGroups = new List<DateGroup>();
            var trips = new List<DateTrip>();

            foreach (TextBox yy in boxes)                              // ...YY / ...MM / ...DD 묶음
            {
                string nm = yy.Name ?? "";
                // Needs at least one character before "YY"; e.g. "dtFromYY" looks up "dtFromMM"
                // and "dtFromDD" in the same parent and on the same row within 6 px.
                if (nm.Length < 3 || !nm.EndsWith("YY", StringComparison.OrdinalIgnoreCase)) continue;
                string pre = nm.Substring(0, nm.Length - 2);
                if (!byName.TryGetValue(pre + "MM", out TextBox mmB) ||
                    !byName.TryGetValue(pre + "DD", out TextBox ddB)) continue;
                if (!ReferenceEquals(mmB.Parent, yy.Parent) || !ReferenceEquals(ddB.Parent, yy.Parent)) continue;
                if (Math.Abs(mmB.Top - yy.Top) > 6 || Math.Abs(ddB.Top - yy.Top) > 6) continue;

                int top = yy.Top, h = yy.Height;
                Control par = yy.Parent;
                int oldRight = 0;
                // Fixed widths 48/34/34 pack the boxes edge to edge; e.g. year at 100 gives year
                // 100–148, month 148–182, day 182–216 and, later, the calendar at 218–252.
                yy.Width = 48;
                mmB.SetBounds(yy.Right, top, 34, h);
                ddB.SetBounds(mmB.Right, top, 34, h);

                // 구분선 / 오늘 버튼 숨김
                foreach (Control o in par.Controls)
                {
                    if (o is Label lb)
                    {
                        string t = (lb.Text ?? "").Trim();
                        if (t != "-" && t != "/" && t != "." && t != "·" && t != "•") continue;
                        int cx = lb.Left + lb.Width / 2;
                        // Separator labels are hidden when their centre lies between 6 px left of
                        // the year box and 14 px right of the resized day box and they overlap the
                        // row vertically.
                        if (cx < yy.Left - 6 || cx > ddB.Right + 14) continue;
                        if (lb.Top >= yy.Bottom || lb.Bottom <= yy.Top) continue;
                        lb.Visible = false; processed.Add(lb);
                    }
                }
                foreach (Control o in par.Controls)
                {
                    if (!(o is Button ob)) continue;
                    string t = (ob.Text ?? "").Trim();
                    if (t != "오늘") continue;
                    // A "오늘" button on the same row, starting no more than 10 px left of the
                    // resized day box's right edge, is hidden.
                    if (Math.Abs(ob.Top - top) > 8 || ob.Left < ddB.Right - 10) continue;

                    ob.Visible = false; processed.Add(ob);
                    // Its original right end counts toward the row's old width only if it started
                    // within 60 px of the day box's original right edge.
                    if (orig.TryGetValue(ob, out Rectangle from) && from.Left <= OrigRight(orig, ddB) + 60)
                        oldRight = Math.Max(oldRight, from.Right); // 숨긴 '오늘' 버튼의 원래 오른쪽 끝
                }

                // 📅 달력 버튼: 기존 것을 찾고, 없으면 새로 만든다
                Button cal = null;
                foreach (Control o in par.Controls)
                {
                    if (!(o is Button ob)) continue;
                    if (!(ob.Text ?? "").Contains("\U0001F4C5")) continue;
                    // An existing calendar button is reused when it is on the row and starts
                    // between 40 px left and 220 px right of the day box's right edge.
                    if (Math.Abs(ob.Top - top) > 8 || ob.Left < ddB.Right - 40 || ob.Left > ddB.Right + 220) continue;
                    cal = ob; break;
                }
                // Order of preference is an existing calendar button, then an adopted small pick
                // button, and only then a new one.
                if (cal == null) cal = AdoptOldPick(par, top, OrigRight(orig, ddB), orig);
                if (cal == null)
                {
                    var yRef = yy; var mRef = mmB; var dRef = ddB;
                    Button calRef = new Button();
                    calRef.Text = "\U0001F4C5";
                    calRef.TabStop = false;
                    calRef.Cursor = Cursors.Hand;
                    calRef.FlatStyle = FlatStyle.Flat;
                    calRef.BackColor = Color.FromArgb(60, 80, 120);
                    calRef.ForeColor = Color.White;
                    calRef.Font = new Font("Segoe UI Symbol", 10f);
                    cal = calRef;
                    cal.FlatAppearance.BorderSize = 0;
                    // The handler captures the row's own boxes through the copied locals, so each
                    // new button opens the picker for its own row.
                    cal.Click += (s, e) => SaleReportHelper.ShowDatePicker(calRef, yRef, mRef, dRef);
                    par.Controls.Add(cal);
                }

                // A newly created button has no snapshot entry and adds 0, so the old width then
                // comes from the boxes and the hidden "오늘" button only.
                int dateRight = Math.Max(OrigRight(orig, yy), Math.Max(OrigRight(orig, mmB), OrigRight(orig, ddB)));
                dateRight = Math.Max(dateRight, Math.Max(OrigRight(orig, cal), oldRight));
                // Placed 2 px after the day box with the row's height, whether it was found,
                // adopted or created.
                cal.SetBounds(ddB.Right + 2, top, 34, h);
                cal.BringToFront();                              // 다른 컨트롤에 가리지 않도록 앞으로
                trips.Add(new DateTrip { yy = yy, mm = mmB, dd = ddB, cal = cal,
                                          par = par, top = top, h = h, oldRight = dateRight });
                DateValidator.Attach(yy, mmB, ddB);              // 입력값 검증 연결
                yy.TextAlign = mmB.TextAlign = ddB.TextAlign = HorizontalAlignment.Center;
            }
            // Year/month pairs add their groups to the same list before neighbours are pulled, so
            // both kinds of rows are compacted in one pass.
            NormalizeYmPairs(root, boxes, byName, orig, dateGroups);
            AttachYearOnly(boxes, byName);
            // Without full date rows, pulling still runs for any year/month groups.
            if (trips.Count == 0) { PullRightNeighbors(root, dateGroups, orig, processed); return; }

            // 같은 줄에 '~'로 이어진 두 묶음이 있으면 두 번째 묶음을 구분선 뒤로 붙인다
            trips.Sort((a, b) =>
            {
                // Keeps trips with the same parent together, then orders them top to bottom and
                // left to right, so two sets on one row become adjacent entries.
                int c = RuntimeHelpers.GetHashCode(a.par).CompareTo(RuntimeHelpers.GetHashCode(b.par));
                if (c != 0) return c;
                c = a.top.CompareTo(b.top);
                return c != 0 ? c : a.yy.Left.CompareTo(b.yy.Left);
            });
            var groupedAll = new HashSet<DateTrip>();
            for (int i = 0; i < trips.Count; i++)
            {
                DateTrip trip = trips[i];
                if (groupedAll.Contains(trip)) continue;
                groupedAll.Add(trip);
                DateTrip second = null;
                Label tilde = null;
                if (i + 1 < trips.Count)
                {
                    DateTrip cand = trips[i + 1];
                    // Only the next trip in sorted order can join as the second set: same parent,
                    // tops within 6 px, and starting right of the first set's day box.
                    if (ReferenceEquals(cand.par, trip.par) && Math.Abs(cand.top - trip.top) <= 6 &&
                        cand.yy.Left > trip.dd.Right)
                    {
                        // The two sets are joined only when a tilde label sits between them;
                        // otherwise each set forms its own group.
                        Label t = FindTilde(trip.par, trip.cal.Right, cand.yy.Left, trip.top, trip.h);
                        if (t != null)                                  // 구분선(～) 있는 경우에만 같은 줄로 본다
                        {
                            second = cand; groupedAll.Add(second);
                            tilde = t;
                            int gw = Math.Max(tilde.Width, 10);
                            int gx = trip.cal.Right + 6;                // 첫 달력 버튼 뒤
                            // Example: first calendar ends at 252 and the tilde is 12 wide, so the
                            // tilde goes to 258 and the second year box to 276; starting at 330
                            // gives dx = -54.
                            int dx = (gx + gw + 6) - second.yy.Left;    // 구분선 뒤로 옮길 거리
                            second.yy.Left += dx; second.mm.Left += dx; second.dd.Left += dx;
                            if (second.cal != null) second.cal.Left += dx;
                            tilde.Visible = true;
                            // Vertically centres the tilde in the row; e.g. height 21 with a 15 px
                            // label puts it 3 px below the row's top.
                            tilde.SetBounds(gx, trip.top + (trip.h - tilde.Height) / 2, gw, tilde.Height);
                        }
                    }
                }
                // Right end of the visible row after repositioning, used to size the title above
                // it.
                int rowRight = second != null ? second.cal.Right : trip.cal.Right;   // 행의 맨 오른쪽
                // The header may be widened or narrowed to this row end; its pre-change right end
                // comes back through hdrOldRight.
                Label header = FitHeader(trip.par, trip.top, trip.yy.Left, rowRight, orig, out int hdrOldRight);
                var g = new DateGroup { par = trip.par, header = header, top = trip.top, h = trip.h,
                                        oldRight = Math.Max(trip.oldRight, hdrOldRight), hdrOldRight = hdrOldRight };
                g.members.AddRange(new Control[] { trip.yy, trip.mm, trip.dd, trip.cal });
                if (second != null)
                {
                    g.members.AddRange(new Control[] { second.yy, second.mm, second.dd, second.cal });
                    if (tilde != null) g.members.Add(tilde);
                    g.oldRight = Math.Max(g.oldRight, second.oldRight);
                }
                dateGroups.Add(g);
            }
            PullRightNeighbors(root, dateGroups, orig, processed);
        }

        // 월 칸이 없는 연도 단독 칸(...YY)에 연도 검증 연결
        private static void AttachYearOnly(List<TextBox> boxes, Dictionary<string, TextBox> byName)
        {
            // A year box with no matching month box gets year-only validation; boxes with a month
            // sibling are handled by the other passes.
            foreach (TextBox tx in boxes)
            {
                string nm = tx.Name ?? "";
                if (nm.Length < 3 || !nm.EndsWith("YY", StringComparison.OrdinalIgnoreCase)) continue;
                string pre = nm.Substring(0, nm.Length - 2);
                // Any "MM" sibling excludes the box here, even one that was not paired because of
                // a parent or row mismatch.
                if (byName.ContainsKey(pre + "MM")) continue;     // 년월/년월일 분기가 담당함
                DateValidator.AttachYear(tx);
            }
        }

        /// <summary>
        /// 년+월 묶음(일 칸 없음): 년월일 묶음과 같은 방식으로 정렬하고 달력 버튼을 붙인다.</summary>
        private static void NormalizeYmPairs(Control root, List<TextBox> boxes, Dictionary<string, TextBox> byName,
            Dictionary<Control, Rectangle> orig, List<DateGroup> groups)
        {
            // Same layout steps as the full date rows, applied to year+month pairs that have no
            // day box; a calendar button is never created here.
            var pairs = new List<YmPair>();
            foreach (TextBox yy in boxes)
            {
                string nm = yy.Name ?? "";
                if (nm.Length < 3 || !nm.EndsWith("YY", StringComparison.OrdinalIgnoreCase)) continue;
                string pre = nm.Substring(0, nm.Length - 2);
                if (!byName.TryGetValue(pre + "MM", out TextBox mmB)) continue;
                // A day sibling means the full date pass owns these boxes, so they are never laid
                // out twice.
                if (byName.ContainsKey(pre + "DD")) continue;          // 일까지 있으면 년월일 분기가 담당함
                if (!ReferenceEquals(mmB.Parent, yy.Parent) || Math.Abs(mmB.Top - yy.Top) > 6) continue;

                int top = yy.Top, h = yy.Height;
                Control par = yy.Parent;
                // Original right ends of both boxes, read from the snapshot before the boxes are
                // resized.
                int oldRight = Math.Max(OrigRight(orig, yy), OrigRight(orig, mmB));
                yy.Width = 48;
                mmB.SetBounds(yy.Right, top, 34, h);
                yy.TextAlign = mmB.TextAlign = HorizontalAlignment.Center;
                DateValidator.AttachYm(yy, mmB);              // 년월 전용 검증

                // 구분선 숨김
                foreach (Control o in par.Controls)
                {
                    if (!(o is Label lb)) continue;
                    string t = (lb.Text ?? "").Trim();
                    if (t != "-" && t != "/" && t != "." && t != "·" && t != "•") continue;
                    int cx = lb.Left + lb.Width / 2;
                    // Hidden separators are not recorded in the processed set here.
                    if (cx < yy.Left - 6 || cx > mmB.Right + 14) continue;
                    if (lb.Top >= yy.Bottom || lb.Bottom <= yy.Top) continue;
                    lb.Visible = false;
                }
                Button cal = null;
                foreach (Control o in par.Controls)
                {
                    if (!(o is Button ob)) continue;
                    if (!(ob.Text ?? "").Contains("\U0001F4C5")) continue;
                    // The search window is wider than the date-row one: a calendar may start up to
                    // 60 px left of the month box's right edge.
                    if (Math.Abs(ob.Top - top) > 8 || ob.Left < mmB.Right - 60 || ob.Left > mmB.Right + 220) continue;
                    cal = ob; break;
                }
                if (cal == null) cal = AdoptOldPick(par, top, OrigRight(orig, mmB), orig);
                if (cal != null)
                {
                    oldRight = Math.Max(oldRight, OrigRight(orig, cal));
                    // Placed flush against the month box, with no 2 px gap.
                    cal.SetBounds(mmB.Right, top, 34, h);
                    cal.BringToFront();
                }
                pairs.Add(new YmPair { yy = yy, mm = mmB, cal = cal, par = par,
                                        top = top, h = h, oldRight = oldRight });
            }
            if (pairs.Count == 0) return;

            // 같은 줄에 '~'로 이어진 두 쌍이 있으면 두 번째 쌍을 구분선 뒤로 붙인다
            pairs.Sort((a, b) =>
            {
                int c = RuntimeHelpers.GetHashCode(a.par).CompareTo(RuntimeHelpers.GetHashCode(b.par));
                if (c != 0) return c;
                c = a.top.CompareTo(b.top);
                return c != 0 ? c : a.yy.Left.CompareTo(b.yy.Left);
            });
            var grouped = new HashSet<YmPair>();
            for (int i = 0; i < pairs.Count; i++)
            {
                YmPair p = pairs[i];
                if (grouped.Contains(p)) continue;
                grouped.Add(p);
                YmPair second = null;
                Label tilde = null;
                // When there is no calendar button, the month box's right edge marks where the
                // pair visibly ends.
                int leftRight = p.cal != null ? p.cal.Right : p.mm.Right;   // 묶음이 보이는 끝 위치
                if (i + 1 < pairs.Count)
                {
                    YmPair cand = pairs[i + 1];
                    if (ReferenceEquals(cand.par, p.par) && Math.Abs(cand.top - p.top) <= 6 &&
                        cand.yy.Left > p.mm.Right)
                    {
                        Label t = FindTilde(p.par, leftRight, cand.yy.Left, p.top, p.h);
                        if (t != null)
                        {
                            second = cand; grouped.Add(second);
                            tilde = t;
                            int gw = Math.Max(tilde.Width, 10);
                            int gx = leftRight + 6;
                            int dx = (gx + gw + 6) - second.yy.Left;
                            second.yy.Left += dx; second.mm.Left += dx;
                            if (second.cal != null) second.cal.Left += dx;
                            tilde.Visible = true;
                            tilde.SetBounds(gx, p.top + (p.h - tilde.Height) / 2, gw, tilde.Height);
                        }
                    }
                }
                // Takes the second pair's calendar right edge when one exists, otherwise its month
                // box, otherwise the first pair's visible end.
                int rowRight = second != null ? (second.cal != null ? second.cal.Right : second.mm.Right) : leftRight;
                Label header = FitHeader(p.par, p.top, p.yy.Left, rowRight, orig, out int hdrOldRight);
                var g = new DateGroup { par = p.par, header = header, top = p.top, h = p.h,
                                        oldRight = Math.Max(p.oldRight, hdrOldRight), hdrOldRight = hdrOldRight };
                g.members.Add(p.yy); g.members.Add(p.mm);
                if (p.cal != null) g.members.Add(p.cal);
                if (second != null)
                {
                    g.members.Add(second.yy); g.members.Add(second.mm);
                    if (second.cal != null) g.members.Add(second.cal);
                    if (tilde != null) g.members.Add(tilde);
                    g.oldRight = Math.Max(g.oldRight, second.oldRight);
                }
                groups.Add(g);
            }
        }

        private sealed class YmPair
        {
            public TextBox yy, mm;
            public Button cal;
            public Control par;
            public int top, h, oldRight;
        }

        /// <summary>두 날짜 묶음 사이의 구분선 라벨('~') — 부모 행에서 찾기</summary>
        private static Label FindTilde(Control par, int fromX, int toX, int rowTop, int h)
        {
            // Returns the first tilde-like label whose centre lies between 24 px left of fromX and
            // 24 px right of toX, with its top within one row height of the row's top.
            foreach (Control c in par.Controls)
            {
                if (!(c is Label lb)) continue;
                string t = (lb.Text ?? "").Trim();
                if (t != "~" && t != "∼" && t != "～") continue;
                int cx = lb.Left + lb.Width / 2;
                if (cx < fromX - 24 || cx > toX + 24) continue;
                if (Math.Abs(lb.Top - rowTop) > h) continue;             // 행 범위 밖이면 제외
                return lb;
            }
            return null;
        }

        /// <summary>날짜 묶음 바로 위의 제목 라벨을 찾아 묶음 오른쪽 끝까지 넓힌다(오른쪽 컨트롤과 겹치지 않는 범위)</summary>
        private static Label FitHeader(Control par, int rowTop, int leftX, int rightX, Dictionary<Control, Rectangle> orig, out int oldRight)
        {
            // Picks the widest visible label, at least 50 px wide, whose bottom is from 14 px
            // above to 2 px below the row's top and whose left is within 8 px of the row's left.
            oldRight = 0;
            Label header = null;
            foreach (Control c in par.Controls)
            {
                if (!(c is Label lb) || !lb.Visible) continue;
                if (lb.Bottom > rowTop + 2 || lb.Bottom < rowTop - 14) continue;
                if (Math.Abs(lb.Left - leftX) > 8 || lb.Width < 50) continue;
                if (header == null || lb.Width > header.Width) header = lb;
            }
            if (header != null)
            {
                oldRight = OrigRight(orig, header);
                // A header added after the snapshot uses its current right edge as the old one.
                if (oldRight == 0) oldRight = header.Right;
                int newW = rightX - header.Left;
                // 같은 줄 오른쪽에 컨트롤이 있으면 그 앞까지만 넓힌다
                int cap = int.MaxValue;
                // Finds the nearest left edge of any visible control to the right that overlaps
                // the header vertically, so widening stops before it.
                foreach (Control o in par.Controls)
                {
                    if (ReferenceEquals(o, header) || !o.Visible) continue;
                    if (o.Bottom <= header.Top || o.Top >= header.Bottom) continue;
                    if (o.Left <= header.Left) continue;
                    if (o.Left < cap) cap = o.Left;
                }
                if (cap != int.MaxValue && header.Left + newW > cap) newW = cap - header.Left;
                // Widths under 60 px are not applied; otherwise the header can also shrink, e.g.
                // left 100, width 200 and row end 252 gives width 152.
                if (newW >= 60) header.Width = newW;
            }
            return header;
        }

        /// <summary>날짜 묶음이 줄어든 만큼 같은 줄 오른쪽 컨트롤을 왼쪽으로 당긴다</summary>
        private static void PullRightNeighbors(Control par, List<DateGroup> groups, Dictionary<Control, Rectangle> orig,
            HashSet<Control> hiddenByUs)
        {
            // For each group of this parent, shifts the controls to its right on the same band by
            // the width the group lost, or pushes them right when the group now overlaps them.
            if (groups == null || groups.Count == 0) return;
            // Groups whose original right end is larger are handled first.
            groups.Sort((a, b) => b.oldRight.CompareTo(a.oldRight));                // 원래 오른쪽 끝이 큰 묶음부터
            foreach (DateGroup g in groups)
            {
                // Groups from nested containers are skipped; they were pulled when their own
                // container was processed.
                if (!ReferenceEquals(g.par, par)) continue;
                var members = new HashSet<Control>(g.members);
                if (g.header != null) members.Add(g.header);
                int memStart = int.MaxValue, memEnd = 0;
                foreach (Control m in g.members)
                {
                    memStart = Math.Min(memStart, m.Left);
                    // While the parent is hidden, Visible reads false for every child, so all
                    // members count then; once shown, hidden members are left out.
                    if (m.Visible || !par.Visible) memEnd = Math.Max(memEnd, m.Right);   // 숨긴 컨트롤은 제외(부모가 안 보이면 모두 포함)
                }
                if (g.header != null) memEnd = Math.Max(memEnd, g.header.Right);
                if (memEnd == 0) continue;
                // Width reclaimed by the row; e.g. an original end of 300 and a new end of 252
                // gives 48.
                int delta = g.oldRight - memEnd;                                    // 줄어든 폭
                // Controls starting left of this line lie inside the group's original area and are
                // never moved.
                int hdrRight = g.header != null && g.hdrOldRight > 0 ? g.hdrOldRight : g.oldRight;   // 이보다 왼쪽 컨트롤은 당기지 않음
                int band = g.top, bandEnd = g.top + g.h;
                if (g.header != null) { band = Math.Min(band, g.header.Top); bandEnd = Math.Max(bandEnd, g.header.Bottom); }
                bool blocked = false;
                int rMin = int.MaxValue, dockMin = int.MaxValue, anchMin = int.MaxValue;
                var compacted = new List<Control>();                    // 당길 대상
                foreach (Control q in par.Controls)
                {
                    if (members.Contains(q) || hiddenByUs.Contains(q)) continue;
                    if (q.Top >= bandEnd || q.Bottom <= band) continue;
                    bool visOk = q.Visible || !par.Visible;
                    // A visible control inside the group's area that starts within the group and
                    // runs past its new end blocks the whole group from pulling neighbours.
                    if (q.Left < hdrRight - 2)
                    {
                        // 묶음 영역 안에서 묶음 끝을 넘어서는 컨트롤이 있으면 이 묶음은 건너뜀
                        if (visOk && q.Left >= memStart && q.Right > memEnd + 1) { blocked = true; break; }
                        continue;
                    }
                    // Only controls fully inside the band, with 4 px spare above and 6 px below,
                    // are moved.
                    if (q.Top < band - 4 || q.Bottom > bandEnd + 6) continue;
                    // 도킹/오른쪽 앵커 컨트롤은 움직이지 않고 충돌 한계로만 쓴다
                    if (q.Dock != DockStyle.None || (q.Anchor & AnchorStyles.Right) != 0)
                    {
                        // Docked or right-anchored controls are never moved; the leftmost one
                        // becomes a limit for the collision check below.
                        rMin = Math.Min(rMin, q.Left); continue;
                    }
                    compacted.Add(q);
                    // Leftmost visible movable control; the shift is measured from the group's end
                    // to it.
                    if (visOk && q.Left < dockMin) dockMin = q.Left;
                    // Leftmost visible movable control sitting on the header's line, above the
                    // date row.
                    if (visOk && q.Bottom <= g.top + 2 && q.Left < anchMin) anchMin = q.Left;   // 묶음 윗줄(제목 줄)에 있는 컨트롤
                }
                if (blocked || compacted.Count == 0) continue;
                if (dockMin == int.MaxValue) continue;
                int shift = dockMin - memEnd;
                // Worked cases with memEnd 252 and delta 48: a neighbour at 310 gives 58, cut to
                // 48, so it lands at 262 and keeps its original 10 px gap; at 240 it gives -12 and
                // is pushed right 12; with a header-row neighbour leftmost, 58 exceeds 56 and
                // becomes 48.
                if (shift < 0)
                {
                    shift = shift >= -MaxPush ? shift : 0;      // 겹침이 크면 밀어내지 않음
                }
                else if (g.header != null && anchMin <= dockMin + 2)
                {
                    if (shift > Math.Max(delta, 0) + 8) shift = Math.Max(delta, 0);
                }
                else
                    shift = Math.Max(Math.Min(delta, shift), 0);
                // A zero shift leaves the band untouched.
                if (shift == 0) continue;
                // 옮긴 컨트롤이 도킹/앵커 컨트롤과 겹치게 되면 옮기지 않는다
                if (rMin != int.MaxValue)
                {
                    bool collide = false;
                    foreach (Control q in compacted)
                        if (q.Left > rMin || (shift < 0 && q.Right - shift > rMin)) { collide = true; break; }
                    if (collide) continue;
                }
                foreach (Control q in compacted) q.Left -= shift;
                // After a push the header is widened to the members' visible right end so it still
                // spans the row.
                if (shift < 0 && g.header != null)                          // 밀어냈으면 제목도 묶음 끝까지 넓힘
                {
                    int blkRight = 0;
                    foreach (Control m in g.members)
                        if (m.Visible || !par.Visible) blkRight = Math.Max(blkRight, m.Right);
                    if (blkRight > g.header.Right)
                        g.header.Width = blkRight - g.header.Left;
                }
            }
        }

        /// <summary>'상품'/'상품명' 제목을 '품명'으로 통일 (라벨 + 그리드 칼럼 머리글)</summary>
        public static void UnifyLabelTitles(Control root)
        {
            if (root == null) return;
            try
            {
                // Recurses into containers but not into grids; LinkLabels keep their text.
                foreach (Control c in root.Controls)
                {
                    if (c is Label lbl && !(c is LinkLabel))
                    {
                        string text = (lbl.Text ?? "").Trim();
                        if (text == "상품" || text == "상품명") lbl.Text = "품명";
                        else if (text == "상품(필수)" || text == "상품명(필수)") lbl.Text = "품명(필수)";
                    }
                    if (c is DataGridView grid)
                    {
                        foreach (DataGridViewColumn col in grid.Columns)
                        {
                            string hdr = (col.HeaderText ?? "").Trim();
                            if (hdr == "상품" || hdr == "상품명") col.HeaderText = "품명";
                        }
                        // 나중에 추가되는 칼럼도 같은 규칙 적용
                        grid.ColumnAdded -= OnGridColumnAdded;
                        // The handler is removed just before being added, so repeated calls leave
                        // exactly one subscription per grid.
                        grid.ColumnAdded += OnGridColumnAdded;
                    }
                    else if (c.HasChildren) UnifyLabelTitles(c);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("UiStandard.UnifyLabelTitles", ex); }
        }

        /// <summary>
        /// Applies the same header rename to columns added after UnifyLabelTitles ran.
        /// </summary>
        private static void OnGridColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            string hdr = (e.Column?.HeaderText ?? "").Trim();
            if (hdr == "상품" || hdr == "상품명") e.Column.HeaderText = "품명";
        }

        /// <summary>고객 찾기 버튼을 숨기고 바로 왼쪽 컨트롤을 그 자리까지 넓힌다</summary>
        public static void HideCustPickButtons(Control root)
        {
            if (root == null) return;
            try
            {
                foreach (Control c in root.Controls)
                {
                    if (c is Button btn)
                    {
                        string nm = (btn.Name ?? "").ToLowerInvariant();
                        if (nm.Contains("pickcust") || nm.Contains("custpick"))
                        {
                            // Widening happens only for a visible button with positive width and
                            // left; called before the form is shown, Visible reads false, so the
                            // button is only hidden.
                            if (btn.Visible && btn.Width > 0 && btn.Left > 0 && btn.Parent != null)
                            {
                                Control left = null;
                                foreach (Control o in btn.Parent.Controls)
                                {
                                    if (ReferenceEquals(o, btn) || !o.Visible) continue;
                                    // The left neighbour must be on the same row within 6 px,
                                    // start before the button, and end no more than 4 px past its
                                    // left edge; the one ending furthest right wins.
                                    if (Math.Abs(o.Top - btn.Top) > 6 || o.Left >= btn.Left || o.Right > btn.Left + 4) continue;
                                    if (left == null || o.Right > left.Right) left = o;
                                }
                                if (left != null && btn.Right > left.Right)
                                    left.Width = btn.Right - left.Left;
                            }
                            // Example: a box spanning 100–250 next to a button at 252 that is 24
                            // wide is widened to 176, ending at 276, and the button is hidden in
                            // every case.
                            btn.Visible = false;
                        }
                    }
                    // Buttons inside nested containers are handled too, except inside grids.
                    if (c.HasChildren && !(c is DataGridView)) HideCustPickButtons(c);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("UiStandard.HideCustPickButtons", ex); }
        }
    }
}
