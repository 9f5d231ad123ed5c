using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 도킹(Top)된 입력 패널 높이를 컨트롤 배치에 맞춰 최소화한다.
    /// 같은 Top(±4px)끼리 행으로 묶어 행 간격을 2px로 당기고(라벨만 있는 행은 간격 없음),
    /// 머리말 라벨박스가 정확히 2줄이면 아래 줄을 위 줄 오른쪽으로 옮겨 한 줄로 합친다(폭이 넘치면 명칭박스를 줄임).
    /// 패널 안에 DataGridView가 있거나 높은 컨트롤이 있으면 건드리지 않는다.
    /// </summary>
    public static class PanelTightener
    {
        /// <summary>
        /// Controls whose Top is within this many pixels of a row's first control are treated as
        /// one row.
        /// </summary>
        private const int RowTol = 4;
        /// <summary>
        /// Any visible control taller than this stops Tighten entirely; IsHdr also uses it as the
        /// minimum header width.
        /// </summary>
        private const int MaxH = 30;
        private const int GapAfterInput = 2;
        private const int BottomPad = 2;
        private const int MinNameW = 150;

        public static void Apply(Form form)
        {
            if (form == null || form.IsDisposed) return;
            try
            {
                foreach (Control c in form.Controls)
                {
                    // Only direct Top-docked panels on the form are processed, and the merge runs
                    // before tightening so Tighten sees the merged layout.
                    if (c is Panel p && p.Dock == DockStyle.Top)
                    {
                        MergeTwoRows(form, p);
                        Tighten(p);
                    }
                }
            }
            catch (Exception e) { ErrorLogger.Log("PanelTightener.Apply", e); }
        }

        // 입력칸 머리말 라벨박스(테두리 있는 가로 Label, 높이 18~24)인지.
        private static bool IsHdr(Control c)
        {
            return c is Label b && b.BorderStyle == BorderStyle.FixedSingle
                   && b.Height >= 18 && b.Height <= 24 && b.Width >= MaxH;   // 가로 라벨박스만(정사각 기호 칸 제외)
        }

        /// <summary>
        /// 패널이 정확히 2줄(라벨박스와 입력칸이 나란히 한 행)일 때 한 줄로 합친다.
        /// 패널 높이는 줄이고, 폼 직속 바닥 컨트롤(버튼열 등)은 올리지 않는다 — 호출 폼 코드를 바꾸지 않음.
        /// </summary>
        private static void MergeTwoRows(Form form, Panel p)
        {
            try
            {
                string pn = (p.Name ?? "").ToLowerInvariant();
                // Panel-name filter: panels named as entry or input areas are never merged.
                if (pn.Contains("entry") || pn.Contains("input")) return;   // 입력 전용 패널은 제외
                var cs = new List<Control>();
                foreach (Control c in p.Controls)
                {
                    // Any nested container, or a docked or bottom-anchored child, stops the whole
                    // merge, because moving children could fight the layout engine.
                    if (c is DataGridView || c is Panel || c is GroupBox || c is TabControl) return;
                    if (!c.Visible) continue;
                    // 도킹/아래 앵커로 자리 잡는 컨트롤이 있으면 건드리지 않음 — Manual 배치만 허용
                    if (c.Dock != DockStyle.None || (c.Anchor & AnchorStyles.Bottom) != 0) return;
                    cs.Add(c);
                }
                // 머리말 라벨박스의 행 Top(±3) 모으기
                var tops = new List<int>();
                // Header row tops within 3 px of each other are grouped; exactly two distinct rows
                // are required.
                foreach (Control c in cs)
                    if (IsHdr(c)) { bool fnd = false; foreach (int a in tops) if (Math.Abs(a - c.Top) <= 3) { fnd = true; break; } if (!fnd) tops.Add(c.Top); }
                if (tops.Count != 2) return;
                tops.Sort();
                int t1 = tops[0], t2 = tops[1];
                // Rows closer than 40 px are not treated as two separate input rows.
                if (t2 - t1 < 40) return;
                var top1 = new List<Control>(); var bot1 = new List<Control>(); var rb = new List<Control>();
                // Anything above the first header row aborts; controls from t2-4 down form the
                // second row, and its headers go into rb.
                foreach (Control c in cs) { if (c.Top < t1 - 4) return; if (c.Top >= t2 - 4) { bot1.Add(c); if (IsHdr(c) && Math.Abs(c.Top - t2) <= 3) rb.Add(c); } else top1.Add(c); }
                // Requires content in row 1 and 1 to 4 headers in row 2.
                if (top1.Count == 0 || rb.Count == 0 || rb.Count > 4) return;      // 목록 패널 등(입력칸 없음) 제외
                foreach (Control c in bot1)                                        // 2행 칸은 2행 머리말 아래 40px 이내
                    if (c.Top > t2 + 40) return;
                foreach (Control rc in rb)                                         // 2행 머리말마다 그 아래 입력칸이 있어야 함
                {
                    if ((rc.Text ?? "").Contains("입력")) return;                   // '…입력' 구획막대는 대상 아님
                    bool haveInput = false;
                    foreach (Control c in bot1)
                    {
                        if (IsHdr(c)) continue;
                        if (c is TextBox || c is ComboBox || c is CheckBox || c is RadioButton || c is DateTimePicker)
                            if (c.Left >= rc.Left - 2 && c.Left < rc.Right - 1) { haveInput = true; break; }
                    }
                    if (!haveInput) return;
                }
                foreach (Control c in bot1)                                        // 그 외 2행 컨트롤은 머리말 Left-2 ~ Right+4 안
                    if (!IsHdr(c) || Math.Abs(c.Top - t2) > 3)
                    {
                        bool inTop = false;
                        foreach (Control rc in rb) if (c.Left >= rc.Left - 2 && c.Right <= rc.Right + 4) { inTop = true; break; }
                        if (!inTop) return;
                    }
                int rightMax = 0;
                // After the merge row 2 starts at rightMax, so the needed width is rightMax plus
                // row 2's own span.
                foreach (Control c in top1) rightMax = Math.Max(rightMax, c.Right);   // 합쳐지면 2행 전부가 1행 줄로 온다
                int botLeft = int.MaxValue, botRight = 0;
                foreach (Control c in bot1) { botLeft = Math.Min(botLeft, c.Left); botRight = Math.Max(botRight, c.Right); }
                // 폼 테두리 폭 = Form.Width − ClientSize.Width
                int frame = form.Width - form.ClientSize.Width;
                // Frame width is 0 before the form is shown, and a value over 40 is treated as
                // wrong; 16 is used instead.
                if (frame <= 0 || frame > 40) frame = 16;                             // 초기값 0/비정상은 SizableToolWin(16) 가정
                // The merged row must fit inside the standard form width, minus the frame, the
                // panel offset and a 2 px margin.
                int maxRight = UiStandard.StandardSize.Width - frame - p.Left - 2;
                int needS = rightMax + (botRight - botLeft);
                if (needS > maxRight)                                              // 표준 폭을 넘으면 명칭박스를 줄임
                {
                    int excess = needS - maxRight;                                 // 오른쪽 끝을 넘는 만큼
                    var cand = new List<TextBox>(); int can = 0;
                    foreach (Control c in bot1) if (c is TextBox t2c && !t2c.ReadOnly && t2c.Width > MinNameW) { cand.Add(t2c); can += t2c.Width - MinNameW; }
                    if (can < excess) return;                                     // 명칭박스도 모자라면 건드리지 않음(스크롤바로 보는 폼)
                    cand.Sort((a2, b2) => b2.Left.CompareTo(a2.Left));             // 오른쪽 명칭박스부터 줄임
                    int need = excess;
                    var tgt = new Dictionary<TextBox, int>();
                    foreach (TextBox cc in cand)
                    {
                        // The excess is shared in proportion to each box's width above MinNameW,
                        // rounded up. Example: excess 30, spare widths 100 and 50 (can 150) give
                        // 20 and 10.
                        int shl = (int)Math.Ceiling((double)excess * (cc.Width - MinNameW) / can);
                        // Capped so no box goes below MinNameW and the total never exceeds the
                        // excess; the rightmost box is sorted first and takes any rounding extra.
                        shl = Math.Min(Math.Min(shl, cc.Width - MinNameW), need);
                        tgt[cc] = shl; need -= shl;
                    }
                    // Targets are worked out in full before any control changes, so a shortfall
                    // leaves the layout untouched.
                    if (need > 0) return;
                    foreach (TextBox cc in cand)
                    {
                        int shl = tgt[cc];
                        if (shl <= 0) continue;
                        int ccR = cc.Right;
                        foreach (Control rc2 in rb)                               // 위에 있는 머리말 폭도 같이 줄임
                            if (cc.Left >= rc2.Left - 2 && cc.Left < rc2.Right - 1) rc2.Width -= shl;
                        foreach (Control c2 in bot1)                              // 명칭박스 오른쪽 컨트롤 당김
                            if (c2 != cc && c2.Left >= ccR - 1) c2.Left -= shl;
                        cc.Width -= shl;
                    }
                    botRight = 0; foreach (Control c in bot1) botRight = Math.Max(botRight, c.Right);   // 줄인 뒤 2행 오른쪽 재계산
                    if (rightMax + (botRight - botLeft) > maxRight) return;
                }
                // dx places row 2's left edge at row 1's right edge; dy is negative and lifts row
                // 2 onto row 1.
                int dx = rightMax - botLeft, dy = t1 - t2;                          // 2행을 1행 오른쪽·위로 이동
                p.SuspendLayout();
                try
                {
                    foreach (Control c in bot1)                                      // 폼 직속 컨트롤은 건드리지 않음
                    {
                        c.Left = c.Left + dx;
                        c.Top = c.Top + dy;
                    }
                    int b = 0;
                    foreach (Control c in cs) b = Math.Max(b, c.Bottom);             // 보이는 컨트롤 바닥 기준
                    // The panel only gets shorter, never taller; controls below it on the form are
                    // not moved.
                    if (b + 2 < p.Height) p.Height = b + 2;                           // 높이만 줄임
                }
                finally { p.ResumeLayout(); }
            }
            catch (Exception e) { ErrorLogger.Log("PanelTightener.MergeTwoRows", e); }
        }

        /// <summary>같은 Top(±4px)끼리 행으로 묶어 행 간격을 당기고 패널 높이를 줄인다.</summary>
        private static void Tighten(Panel p)
        {
            var cs = new List<Control>();
            foreach (Control c in p.Controls)
            {
                // A grid anywhere in the panel stops tightening.
                if (c is DataGridView) return;
                if (!c.Visible || c.Width <= 0 || c.Height <= 0) continue;
                if (c.Height > MaxH) return;                                         // 높은 컨트롤이 있으면 건드리지 않음
                cs.Add(c);
            }
            // Fewer than three visible controls, or a single row, is left as it is.
            if (cs.Count < 3) return;
            cs.Sort((a, b) => a.Top.CompareTo(b.Top));
            var rows = new List<List<Control>>();
            foreach (Control c in cs)
            {
                // Rows are grouped by comparing with the first control of the row, not the last,
                // so a slow drift in Top cannot chain rows together.
                if (rows.Count > 0 && Math.Abs(c.Top - rows[rows.Count - 1][0].Top) <= RowTol)
                    rows[rows.Count - 1].Add(c);
                else
                    rows.Add(new List<Control> { c });
            }
            if (rows.Count < 2) return;
            int y = rows[0][0].Top;
            var rowTops = new List<int>();
            for (int i = 0; i < rows.Count; i++)
            {
                rowTops.Add(y);
                int rowH = 0;
                bool labelsOnly = true;
                foreach (Control c in rows[i])
                {
                    if (c.Height > rowH) rowH = c.Height;
                    if (!(c is Label)) labelsOnly = false;
                }
                // Each row starts at the running y: its tallest control plus a 2 px gap after
                // inputs. Example: rows of height 21 and 21 from Top 5 give tops 5 and 28 and a
                // height of 53.
                y += rowH + (labelsOnly ? 0 : GapAfterInput);                        // 라벨만 있는 행은 간격 없음
            }
            int newH = y + BottomPad;
            // Applied only when it makes the panel shorter.
            if (newH >= p.Height) return;
            p.SuspendLayout();
            try
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    int top = rowTops[i];
                    foreach (Control c in rows[i])
                        if (c.Top != top) c.Top = top;
                }
                p.Height = newH;
            }
            finally { p.ResumeLayout(); }
        }
    }
}
