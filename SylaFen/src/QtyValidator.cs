using System;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>수량 미입력 가드 — 계산기준(입력방식)에 맞는 수량이 비어 있으면
    /// 저장을 막고 그 자리에서 안내한다.</summary>
    public static class QtyValidator
    {
        /// <summary>true면 진행을 중단했다(호출부는 return). false면 통과.</summary>
        /// <param name="frm">안내창의 부모 폼. null 가능.</param>
        /// <param name="tot">'3'(총수량환산) 전용 총수량 입력 창. null 가능.</param>
        public static bool BlockIfEmpty(Form frm, char rule, TextBox box, TextBox ea, TextBox tot)
        {
            try
            {
                if (QtyRule.HasQty(rule, Num(box), Num(ea), Num(tot))) return false;

                MessageBox.Show(frm, QtyRule.QtyRequiredMsg(rule),
                    frm != null && !string.IsNullOrEmpty(frm.Text) ? frm.Text : "수량 확인",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // 수량을 입력해야 할 칸으로 커서 이동 — 박스수량을 쓰는 기준이면 박스수량, 아니면 낱개수량
                TextBox target = QtyRule.UseBoxQty(rule) && box != null ? box : ea;
                if (target != null && !target.IsDisposed && target.Enabled && target.Visible)
                { target.Focus(); target.SelectAll(); }
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("QtyValidator.BlockIfEmpty", ex);
                // A failure inside the check lets the save go ahead rather than blocking work.
                return false;   // 안내 실패해도 업무는 막지 않음
            }
        }

        private static decimal Num(TextBox tb)
        {
            if (tb == null) return 0m;
            // Thousands separators are removed; any unparsable text reads as zero, so it counts as
            // empty.
            string t = (tb.Text ?? "").Trim().Replace(",", "");
            if (t.Length == 0) return 0m;
            decimal v;
            return decimal.TryParse(t, out v) ? v : 0m;
        }
    }
}
