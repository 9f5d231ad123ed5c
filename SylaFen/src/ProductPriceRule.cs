/*
 * Decides, per screen id, whether the box-price, box-quantity, total-quantity and supply/VAT
 * columns are hidden, then hides them in every grid of a form. SideOf maps a screen id to Sale,
 * Buy or Both. The Hide/Show*For methods read the matching QTY_SALE, QTY_BUY, AMT_SALE or AMT_BUY
 * setting through AppSetting, and for Both they combine the two sides. Apply passes the four
 * resulting flags into a recursive walk over the form's controls, skipping exempt screens.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 제품 단가행 — 메뉴별 '박스단가'·'박스수량'·'총수량'·공급가/부가세 칼럼 표시 정책.
    /// 판매 화면은 QTY_SALE, 매입 화면은 QTY_BUY 계산기준을 따르고,
    /// 공급가/부가세 칼럼은 AMT_SALE / AMT_BUY 설정을 따른다.
    /// </summary>
    public static class ProductPriceRule
    {
        public enum Side
        {
            Sale = 0,
            Buy = 1,
            Both = 2
        }

        /// <summary>
        /// 화면(progId)이 판매·매입 중 어느 쪽 설정을 따르는지. 그 외 화면은 Both.
        /// </summary>
        public static Side SideOf(string progId)
        {
            // Matching ignores case and surrounding spaces; for example ' frmSale0010 ' becomes
            // FRMSALE0010 and hits the sale prefix. A null or blank id counts as Both.
            string p = (progId ?? "").Trim().ToUpperInvariant();
            if (p.Length == 0) return Side.Both;

            // ── 판매(영업) — QTY_SALE
            if (p.StartsWith("FRMSALE") || p.StartsWith("FRMSAWON") || p.StartsWith("FRMPRO")
                || p.StartsWith("FRMPBS") || p.StartsWith("FRMSEG") || p.StartsWith("FRMDN12")
                || p.StartsWith("FRMCARSALE") || p.StartsWith("FRMCARPRO") || p.StartsWith("FRMCARSEG")
                || p.StartsWith("FRMCAR12")
                || p == "FRMDN0060" || p == "FRMDN0061" || p == "FRMDN0064" || p == "FRMDN0065" || p.StartsWith("FRMCHUL")
                || p == "FRMCAR0060" || p == "FRMCAR0061" || p == "FRMCAR0064" || p == "FRMCAR0065" || p.StartsWith("FRMCARCHUL"))
                return Side.Sale;

            // ── 매입(구매) — QTY_BUY
            if (p.StartsWith("FRMBUY") || p.StartsWith("FRMCARBUY") || p.StartsWith("FRMDN11")
                || p == "FRMDN0070" || p == "FRMDN0071"
                || p.StartsWith("FRMJUM11") || p.StartsWith("FRMCAR11"))
                return Side.Buy;

            // ── 조회 화면 — 판매 쪽 설정을 그대로 적용
            if (p.StartsWith("FRMJPLIST") || p.StartsWith("FRMGAMJPLIST") || p == "FRMJPBAR")
                return Side.Sale;

            // Any id that matches no prefix or exact name, such as FRMDN0020, lands here.
            return Side.Both;               // 그 외 — 마스터/등록현황/전표 등
        }

        public static bool HideBoxPrice
        {
            // True only when the sale rule is Ea ('1'); TotQty is passed as the fallback when
            // QTY_SALE is read.
            get { return AppSetting.QtyRuleOf("QTY_SALE", QtyRule.TotQty) == QtyRule.Ea; }
        }

        public static bool HideBoxPriceBuy
        {
            // Same test on QTY_BUY, read with BoxEa as the fallback.
            get { return AppSetting.QtyRuleOf("QTY_BUY", QtyRule.BoxEa) == QtyRule.Ea; }   // 매입 기본 2(박스단가 표시)
        }

        // ---------------------------------------------------------------
        // 칼럼 표시 여부 — 판매 화면은 QTY_SALE, 매입 화면은 QTY_BUY 를 따른다.
        // ---------------------------------------------------------------

        public static bool HideFor(string progId)
        {
            Side s = SideOf(progId);
            if (s == Side.Sale) return HideBoxPrice;
            if (s == Side.Buy)  return HideBoxPriceBuy;
            // For example, sale rule '1' with buy rule '2' gives true and false, so a Both screen
            // keeps the box-price column.
            return HideBoxPrice && HideBoxPriceBuy;   // 마스터·등록현황·전표 등은 판매·매입 모두 숨김일 때만 숨김
        }

        public static bool ShowBoxQtyFor(string progId)
        {
            Side s = SideOf(progId);
            if (s == Side.Sale) return QtyRule.UseBoxQty(SaleRule);
            if (s == Side.Buy)  return QtyRule.UseBoxQty(BuyRule);
            // On a Both screen the column shows if either rule is not Ea.
            return ShowBoxQty;
        }
        public static bool ShowAmtFor(string progId)
        {
            Side s = SideOf(progId);
            if (s == Side.Sale) return AppSetting.YnOf("AMT_SALE", true);
            if (s == Side.Buy)  return AppSetting.YnOf("AMT_BUY", true);
            // Both settings are read with true as the fallback, so a Both screen shows supply/VAT
            // unless both are off.
            return AppSetting.YnOf("AMT_SALE", true) || AppSetting.YnOf("AMT_BUY", true);
        }
        public static bool ShowTotQtyFor(string progId)
        {
            Side s = SideOf(progId);
            if (s == Side.Sale) return QtyRule.UseTotQty(SaleRule);
            if (s == Side.Buy)  return QtyRule.UseTotQty(BuyRule);
            // On a Both screen total quantity shows if either rule is TotQty ('3').
            return ShowTotQty;
        }

        static char SaleRule { get { return AppSetting.QtyRuleOf("QTY_SALE", QtyRule.TotQty); } }
        static char BuyRule  { get { return AppSetting.QtyRuleOf("QTY_BUY", QtyRule.BoxEa);  } }

        // 전역 — 판매·매입 합집합
        public static bool ShowBoxQty { get { return QtyRule.UseBoxQty(SaleRule) || QtyRule.UseBoxQty(BuyRule); } }
        public static bool ShowTotQty { get { return QtyRule.UseTotQty(SaleRule) || QtyRule.UseTotQty(BuyRule); } }

        /// <summary>
        /// 폼 안의 모든 그리드에서 '박스단가'·'박스수량'·'총수량'·공급가/부가세 칼럼을
        /// 화면(progId)의 설정에 맞게 시스템 숨김 처리한다. 예외 화면은 건드리지 않는다.
        /// </summary>
        public static void Apply(Form frm, string progId)
        {
            if (frm == null) return;
            // The exempt lookup uses the trimmed id and ignores case. A null or empty id is not
            // exempt and is treated as Both.
            if (!string.IsNullOrEmpty(progId) && Exempt.Contains(progId.Trim())) return;   // 예외 화면(마스터 등) 그대로 둠
            // The four flags are computed once, before the walk starts. Any exception during the
            // walk is logged, and columns already hidden stay hidden.
            try { HideIn(frm.Controls, HideFor(progId), ShowBoxQtyFor(progId), ShowTotQtyFor(progId), ShowAmtFor(progId)); }
            catch (Exception ex) { ErrorLogger.Log("ProductPriceRule.Apply", ex); }
        }

        // 숨김 적용 예외 화면(마스터·단가 편집 화면 등).
        static readonly HashSet<string> Exempt = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "FRMDN0020", "FRMDN0020B", "FRMDN0019", "FRMDN00201", "FRMDN1200",
            "FRMDN1100", "FRMDN1101", "FRMCAR0020", "FRMCAR1200"
        };

        static void HideIn(Control.ControlCollection coll, bool hideBoxPrice, bool showBoxQty, bool showTotQty, bool showAmt)
        {
            foreach (Control c in coll)
            {
                DataGridView dg = c as DataGridView;
                if (dg != null)
                {
                    foreach (DataGridViewColumn col in dg.Columns)
                    {
                        // Spaces anywhere in the header are removed, so '박스 수량' matches '박스수량'.
                        string h = (col.HeaderText ?? "").Replace(" ", "");   // '박스 단가' 공백 변형도 대응
                        // The else-if chain applies at most one rule per column, and every branch
                        // only hides; nothing here makes a column visible again.
                        if (hideBoxPrice && IsBoxPrice(h))
                            GridColumnChooser.SetSystemHidden(col, true);
                        else if (!showBoxQty && (h == "박스수" || h == "박스수량"))
                            GridColumnChooser.SetSystemHidden(col, true);
                        else if (!showTotQty && h == "총수량")
                            GridColumnChooser.SetSystemHidden(col, true);
                        else if (!showAmt && (h == "공급가" || h == "부가세" || h == "공급가액" || h == "세액"))
                            GridColumnChooser.SetSystemHidden(col, true);
                    }
                }
                // Recurses into containers such as panels, so grids nested at any depth are
                // reached.
                if (c.HasChildren) HideIn(c.Controls, hideBoxPrice, showBoxQty, showTotQty, showAmt);
            }
        }

        /// <summary>칼럼 헤더가 '박스단가'/'박스가'인지 (공백 유무 관계없이).</summary>
        public static bool IsBoxPrice(string header)
        {
            string h = (header ?? "").Replace(" ", "");
            // Prefix match, so a header with a suffix such as '박스단가(원)' also counts.
            return h.StartsWith("박스가") || h.StartsWith("박스단가");
        }
    }
}
