/*
 * Chooses which cell of a product price row the cursor moves to, from the sale quantity rule and
 * the product's unit. First picks the starting slot after a product changes. Next is called again
 * and again with the current slot, and each call returns the following slot until Memo ends the
 * walk.
 */
using System;

namespace SylaFen
{
    /// <summary>
    /// 판매 계산기준에 따른 단가행 낱개/박스 칸 커서 이동.
    ///
    ///   3 총수량환산 — 박스수량 → 낱개수량 → 총수량 → 낱개단가
    ///   2 박스+낱개  — 단위(BOX/EA/B/E)에 따라 박스단가 또는 낱개단가로
    ///   1 낱개만     — 낱개수량 → 낱개단가
    /// </summary>
    public static class QtyCursorRule
    {
        public static string NormDanwi(string danwi)
        {
            string d = (danwi ?? "").Trim().ToUpperInvariant();
            // Any other value, including null or blank, is treated as the mixed B/E unit.
            return (d == "BOX" || d == "EA") ? d : "B/E";
        }

        /// <summary>제품이 바뀐 직후 첫 행의 CurrentCell.</summary>
        public static QtySlot First(char rule, string danwi, decimal cnt)
        {
            if (rule == QtyRule.TotQty) return QtySlot.BoxQty;
            if (rule == QtyRule.BoxEa)  return NormDanwi(danwi) == "EA" ? QtySlot.EaQty : QtySlot.BoxQty;
            // For rule '1' or any unknown rule, a product with one item per box starts on the
            // single-item quantity. Anything else, such as cnt 12, starts on the box quantity.
            return cnt == 1m ? QtySlot.EaQty : QtySlot.BoxQty;
        }

        /// <summary>현재 칸(from) 다음에 이어지는 칸.</summary>
        public static QtySlot Next(char rule, string danwi, QtySlot from)
        {
            if (rule == QtyRule.TotQty)
            {
                switch (from)
                {
                    case QtySlot.BoxQty: return QtySlot.EaQty;
                    case QtySlot.EaQty:  return QtySlot.TotQty;
                    case QtySlot.TotQty: return QtySlot.EaGa;
                    case QtySlot.BoxGa:  return QtySlot.EaGa;
                }
                // The total-rule walk goes BoxQty, EaQty, TotQty, then EaGa. Every slot not
                // listed, including EaGa itself, ends at Memo.
                return QtySlot.Memo;                             // 그 외 = 끝
            }

            if (rule == QtyRule.BoxEa)
            {
                string d = NormDanwi(danwi);
                if (d == "BOX")
                {
                    switch (from)
                    {
                        case QtySlot.BoxQty: return QtySlot.BoxGa;
                        case QtySlot.EaQty:  return QtySlot.BoxGa;
                        case QtySlot.TotQty: return QtySlot.BoxGa;
                    }
                    // For the BOX unit, any quantity slot jumps straight to the box price, and the
                    // box price itself ends the row.
                    return QtySlot.Memo;
                }
                if (d == "EA")
                {
                    switch (from)
                    {
                        case QtySlot.BoxQty: return QtySlot.EaQty;
                        case QtySlot.EaQty:  return QtySlot.EaGa;
                        case QtySlot.TotQty: return QtySlot.EaGa;
                        case QtySlot.BoxGa:  return QtySlot.EaGa;
                        // Only the EA branch sends the single-item price on to Amt instead of
                        // ending.
                        case QtySlot.EaGa:   return QtySlot.Amt;
                    }
                    return QtySlot.Memo;
                }
                switch (from)
                {
                    case QtySlot.BoxQty: return QtySlot.EaQty;       // B/E 흐름 (BoxQty→EaQty→BoxGa→EaGa→Memo)
                    case QtySlot.EaQty:  return QtySlot.BoxGa;
                    case QtySlot.TotQty: return QtySlot.BoxGa;
                    case QtySlot.BoxGa:  return QtySlot.EaGa;
                }
                return QtySlot.Memo;
            }

            // For rule '1' or any unrecognised rule, the quantity slots lead to the single-item
            // price, then to Memo.
            switch (from)
            {
                case QtySlot.BoxQty: return QtySlot.EaQty;
                case QtySlot.EaQty:  return QtySlot.EaGa;
                case QtySlot.TotQty: return QtySlot.EaGa;            // 혹시 남아 있으면
                case QtySlot.BoxGa:  return QtySlot.EaGa;
            }
            return QtySlot.Memo;                                     // 낱개만
        }
    }
}
