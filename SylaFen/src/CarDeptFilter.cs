using System;
using System.Linq;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 차량업무 일부 폼에서 「부서」선택 줄(라벨·콤보)을 실행 중에 숨기고,
    /// 비워진 칸만큼 오른쪽 컨트롤을 당긴다. 폼마다 고치지 않고
    /// 폼 생성 뒤 한 곳에서 적용한다.
    /// </summary>
    public static class CarDeptFilter
    {
        /// <summary>부서 줄을 숨길 프로그램 ID 접두어.</summary>
        private static readonly string[] Prefix =
        {
            "FRMCARSALE", "FRMCAR04", "FRMCARPRO", "FRMCARSEG",
            "FRMCARBUY", "FRMCARTAXBATCH", "FRMCAR05"
        };

        public static void Apply(Form form, string progId)
        {
            try
            {
                string id = (progId ?? "").ToUpperInvariant();
                // The ID is upper-cased but StartsWith runs with the current culture.
                if (!Prefix.Any(p => id.StartsWith(p))) return;
                HideIn(form);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("CarDeptFilter.Apply", ex);
            }
        }

        /// <summary>부서 라벨과 짝인 콤보를 찾아 라벨과 함께 숨기고,
        ///  사라진 칸만큼 같은 줄 오른쪽 컨트롤을 당긴다. 콤보를 찾지 못하면 건드리지 않는다.
        ///  숨긴 줄 수를 돌려준다.</summary>
        public static int HideIn(Control root)
        {
            int n = 0;
            // Children are processed first; TabControl itself is skipped, so tab pages inside it
            // are not searched.
            foreach (Control c in root.Controls)
                if (!(c is TabControl) && c.HasChildren) n += HideIn(c);

            // 오른쪽 라벨부터 처리한다
            foreach (var lbl in root.Controls.OfType<Label>()
                                    .Where(l => Titles.Contains((l.Text ?? "").Trim()))
                                    .OrderByDescending(l => l.Left).ToList())
            {
                ComboBox cbo = FindCombo(root, lbl);
                if (cbo == null) continue;

                // A combo placed directly under the label frees only the label's width; a combo
                // beside it frees the span from the label's left edge to the combo's right edge.
                // Example: label at 10, combo ending at 150 shifts controls by 140.
                int comboRight = (cbo.Left == lbl.Left && cbo.Top > lbl.Top)
                                 ? lbl.Width            // 라벨 아래 풀폭 콤보
                                 : cbo.Right - lbl.Left;
                int left = lbl.Left, top = Math.Min(lbl.Top, cbo.Top), bottom = Math.Max(lbl.Bottom, cbo.Bottom);

                lbl.Visible = false;
                cbo.Visible = false;
                ClearCombo(cbo);

                // Only undocked controls to the right whose vertical range overlaps the removed
                // row are moved.
                foreach (Control c in root.Controls)
                    if (c.Left > left && c.Dock == DockStyle.None && c.Top < bottom && c.Bottom > top)
                        c.Left -= comboRight;
                n++;
            }
            return n;
        }

        private static ComboBox FindCombo(Control root, Label lbl)
        {
            // Combos that are not yet created count as candidates because Visible reads false
            // before the form is shown.
            var all = root.Controls.OfType<ComboBox>().Where(c => c.Visible || !c.Created).ToList();
            // 라벨 바로 아래, 같은 왼쪽·같은 폭의 콤보
            var same = all.FirstOrDefault(c => c.Left == lbl.Left && c.Width == lbl.Width && c.Top > lbl.Top);
            if (same != null) return same;
            // 라벨 우측 + 세로 위치 12px 이내, 가장 왼쪽 콤보
            return all.Where(c => c.Left >= lbl.Left + lbl.Width - 4 && Math.Abs(c.Top - lbl.Top) <= 12)
                      .OrderBy(c => c.Left).FirstOrDefault();
        }

        private static readonly string[] Titles = { "영업부서", "배송부서" };

        /// <summary>빈 항목(모든부서)이 있으면 그 칸을 선택, 없으면 선택은 그대로 두고
        ///  기록을 남긴다.</summary>
        private static void ClearCombo(ComboBox cbo)
        {
            // Selecting the blank item means the hidden combo filters on no department.
            for (int i = 0; i < cbo.Items.Count; i++)
                if ((cbo.Items[i]?.ToString() ?? "").Trim().Length == 0) { cbo.SelectedIndex = i; return; }

            // 빈 항목이 없는 부서 콤보는 기록해 둔다.
            if (cbo.Items.Count > 0)
                ErrorLogger.Log("CarDeptFilter", new InvalidOperationException("빈 항목 없는 부서 콤보: " + cbo.Name));
        }
    }
}
