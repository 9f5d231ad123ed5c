using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SylaFen
{
    // ════════════════════════════════════════════════════════════════════════════
    // 항목명 라벨 + 입력칸 한 쌍(슬롯)을 가로로 나란히 놓는다.
    // 슬롯만 다시 놓는다. 보이기 외의 다른 속성은 손대지 않는다.
    // ════════════════════════════════════════════════════════════════════════════
    public sealed class LayoutSlot
    {
        public Label Header;      // 항목명 라벨 (없으면 null)
        public Control Input;     // 입력칸 (없으면 null)
        public int MinW;          // 이 칸의 최소 폭
        public float Weight;      // 남는 폭을 나누는 비율(0 이면 최소 폭만)
        public bool Visible = true;

        public LayoutSlot(Label header, Control input, int minW, float weight)
        {
            Header = header;
            Input = input;
            MinW = minW;
            Weight = weight;
        }
    }

    public static class SlotLayout
    {
        /// <summary>
        /// 창 너비 변화에 맞춰 슬롯을 폭 비율로 놓는다.
        /// left..right 사이의 가용 폭을 슬롯 수대로 잘라 배분하고, 마지막 칸은 right 에 맞춘다.
        /// 보이지 않는 슬롯은 자리를 차지하지 않는다(공란이 생기지 않게).
        /// </summary>
        public static void Apply(IList<LayoutSlot> slots, int left, int right,
                                 int headerY, int inputY, int headerH = 22, int inputH = 24)
        {
            if (slots == null || slots.Count == 0) return;
            try
            {
                var vis = new List<LayoutSlot>();
                foreach (var s in slots)
                {
                    // Null slots are skipped entirely and take no space.
                    if (s == null) continue;
                    // Hiding both controls here keeps a hidden slot from showing at its old
                    // position.
                    if (s.Header != null) s.Header.Visible = s.Visible;
                    if (s.Input != null) s.Input.Visible = s.Visible;
                    if (s.Visible) vis.Add(s);
                }
                if (vis.Count == 0) return;

                int avail = right - left;
                int minSum = 0; float wSum = 0;
                foreach (var s in vis) { minSum += s.MinW; wSum += s.Weight; }
                // Worked example: avail 600, minimums 100+100+100 give extra 300. With weights 1
                // and 2 before the last, the first gets 100+100 = 200, the second 100+200 = 300,
                // and the last takes right minus x.
                int extra = avail - minSum;
                if (extra < 0) extra = 0;  // 창이 너무 좁으면 최소 폭만 쓴다

                int x = left;
                for (int i = 0; i < vis.Count; i++)
                {
                    var s = vis[i];
                    int w;
                    if (i == vis.Count - 1)
                        w = right - x;                          // 마지막은 반올림 잔여를 흡수해 right 에 맞춘다
                    else
                    {
                        // When every weight is 0, no extra is handed out and the earlier slots
                        // keep only MinW.
                        float part = wSum > 0 ? extra * (s.Weight / wSum) : 0;
                        w = s.MinW + (int)Math.Round(part);
                    }
                    // The 8-pixel floor keeps controls from getting zero or negative width. That
                    // can push the row past right.
                    if (w < 8) w = 8;
                    if (s.Header != null) s.Header.SetBounds(x, headerY, w, headerH);
                    if (s.Input != null) s.Input.SetBounds(x, inputY, w, inputH);
                    x += w;
                }
            }
            catch (Exception ex) { ErrorLogger.Log("SlotLayout.Apply", ex); }
        }

        /// <summary>그리드 칼럼 폭을 갱신할 때 쓰기 좋은 보이는 입력칸 목록.</summary>
        public static List<Control> VisibleInputs(IList<LayoutSlot> slots)
        {
            var r = new List<Control>();
            if (slots == null) return r;
            foreach (var s in slots)
                if (s != null && s.Visible && s.Input != null) r.Add(s.Input);
            return r;
        }
    }
}
