using System;

namespace SylaFen
{
    /// <summary>수량 입력/계산 규칙 — 계산기준(입력방식)에 따라:
    ///   '1' = 낱개만      — 낱개수량 × 낱개단가
    ///   '2' = 박스+낱개   — 박스수량 × 박스단가 + 낱개수량 × 낱개단가
    ///   '3' = 총수량환산  — 박스수량 × 1박스수량(BOX_CNT) + 낱개수량 = 총수량,
    ///                      총수량 × 낱개단가 = 합계
    /// </summary>
    public static class QtyRule
    {
        public const char Ea = '1';      // 낱개만
        public const char BoxEa = '2';   // 박스수량+낱개수량
        public const char TotQty = '3';  // 총수량환산 = 박스수량×1박스수량+낱개수량

        /// <summary>수량 입력 유무 — BoxEa=박스수량/낱개수량 중 하나 이상, TotQty=총수량 또는 박스+낱개, Ea=낱개수량.</summary>
        public static bool HasQty(char rule, decimal box, decimal ea, decimal tot = 0m)
        {
            // The Ea rule looks only at each quantity; a box quantity alone counts as empty.
            if (rule == Ea) return ea != 0m;
            // Any nonzero value counts, negatives included, so return lines pass the check.
            if (rule == TotQty && tot != 0m) return true;   // 총수량환산 — 총수량을 입력했으면 유효
            return box != 0m || ea != 0m;
        }

        /// <summary>계산기준별 수량 필수 안내문 — Ea=낱개수량, 그 외=박스수/낱개수.</summary>
        public static string QtyRequiredMsg(char rule)
        {
            return rule == Ea ? "낱개수량을 입력하세요." : "박스수 또는 낱개수를 입력하세요.";
        }

        public static decimal CalcTot(decimal box, decimal ea, decimal cnt)
        {
            // A zero or negative per-box count is treated as one: 2 boxes, 3 each, count 0 gives
            // 5.
            return box * (cnt <= 0 ? 1m : cnt) + ea;   // 총수량 = 박스수량 × 1박스수량(BOX_CNT, 0이면 1) + 낱개수량
        }

        public static decimal Won(decimal v)
        {
            // Halves round away from zero: 2.5 becomes 3 and -2.5 becomes -3.
            return Math.Round(v, 0, MidpointRounding.AwayFromZero);   // 원단위 반올림
        }

        public static decimal CalcHap(char rule, decimal box, decimal ea, decimal cnt, decimal boxGa, decimal eaGa)
        {
            switch (rule)
            {
                case Ea: return Won(ea * eaGa);
                case TotQty: return Won(CalcTot(box, ea, cnt) * eaGa);
                // Any rule other than Ea or TotQty, including unknown chars, computes as box plus
                // each.
                default: return Won(box * boxGa + ea * eaGa);
            }
        }

        public static void SplitVat(string vatgb, decimal hap, out decimal amt, out decimal vat)
        {
            // Only the exact text 면세 is exempt; null, blank and every other value split at 10%.
            hap = Won(hap);   // 공급가+VAT 합 = 합계(반올림)
            if ((vatgb ?? "").Trim() != "면세")
            {
                amt = Won(hap / 1.1m);
                vat = hap - amt;
            }
            else { amt = hap; vat = 0; }
        }

        // ---------------------------------------------------------------
        // 헬퍼
        // ---------------------------------------------------------------

        /// <summary>합계 0원 입력 허용 구분(GUBUN) — 미송/샘플/증정.</summary>
        public static bool IsZeroAmountGubun(string gubun)
        {
            string g = (gubun ?? "").Trim();
            return g == "미송" || g == "샘플" || g == "증정";
        }

        /// <summary>BOX_QTY 칼럼 표시 여부 — '1'낱개만이면 숨김, '2'/'3'이면 표시.</summary>
        public static bool UseBoxQty(char rule)
        {
            return rule != Ea;   // '2'(박스수량) / '3'(총수량환산) = BOX_QTY 칼럼 표시
        }

        /// <summary>TOT_QTY 컬럼 표시 여부 — '3'(총수량환산)에서만 표시.</summary>
        public static bool UseTotQty(char rule)
        {
            return rule == TotQty;   // TOT_QTY 컬럼 '3'에서만 표시
        }

        /// <summary>계산기준별 박스단가 칸 사용 여부 — '2'에서만.</summary>
        public static bool UseBoxGa(char rule)
        {
            return rule == BoxEa;
        }

        /// <summary>규칙 명칭(알림창 문구용).</summary>
        public static string NameOf(char rule)
        {
            return rule == Ea ? "낱개만" : rule == TotQty ? "총수량환산" : "박스+낱개";
        }
    }
}
