/*
 * Groups are stored in a ConditionalWeakTable keyed by the year box, so every lookup goes through
 * the year TextBox. Register hooks Validating on each box of a group. That handler and
 * ValidateForm share IsValid, which decides, and Warn, which shows the message and puts focus
 * back. ValidateForm only knows groups registered earlier through Attach, AttachYm, AttachYear or
 * AttachAll. HookToolStrips covers toolbar clicks, which do not move focus.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen
{
    // 년/월/일 입력칸(…YY/…MM/…DD) 검증: 칸을 떠날 때 잘못된 날짜면 알리고 그 칸으로 돌아가며,
    // 조회·인쇄·엑셀 전에는 ValidateForm 으로 화면의 날짜칸을 한 번 더 확인한다. 빈 묶음은 통과(선택 입력).
    public static class DateValidator
    {
        private sealed class Group { public TextBox Yy, Mm, Dd; }

        /// <summary>
        /// The table is weak, so an entry goes away once its year TextBox can be collected.
        /// </summary>
        private static readonly ConditionalWeakTable<TextBox, Group> _groups = new ConditionalWeakTable<TextBox, Group>();

        /// <summary>년/월/일 묶음 검증 연결.</summary>
        public static void Attach(TextBox yy, TextBox mm, TextBox dd) => Register(new Group { Yy = yy, Mm = mm, Dd = dd });

        /// <summary>년/월 묶음 검증 연결.</summary>
        public static void AttachYm(TextBox yy, TextBox mm) => Register(new Group { Yy = yy, Mm = mm });

        /// <summary>년 단독 칸 검증 연결.</summary>
        public static void AttachYear(TextBox yy) => Register(new Group { Yy = yy });

        private static void Register(Group g)
        {
            if (g.Yy == null) return;
            // A second registration for the same year box is ignored, and the first group's month
            // and day boxes stay in effect.
            if (_groups.TryGetValue(g.Yy, out _)) return;   // 이미 연결됨
            _groups.Add(g.Yy, g);
            foreach (var tb in new[] { g.Yy, g.Mm, g.Dd })
            {
                if (tb == null) continue;
                tb.Validating += (s, e) =>
                {
                    // 묶음 안에서 칸을 옮겨 다닐 때는 검사하지 않는다(묶음을 벗어날 때만).
                    var next = tb.FindForm()?.ActiveControl;
                    // If focus is moving to another box of the same group, nothing is checked, so
                    // a partly typed date is not flagged mid-entry.
                    if (next == g.Yy || next == g.Mm || next == g.Dd) return;
                    if (!IsValid(g))
                    {
                        Warn(tb, g);
                        // Cancelling the event keeps focus in the box that failed.
                        e.Cancel = true;
                    }
                };
            }
        }

        /// <summary>화면의 …YY/…MM/…DD(또는 …YY/…MM) 이름 묶음을 모두 찾아 검증을 연결.</summary>
        public static void AttachAll(Control root)
        {
            if (root == null) return;
            var boxes = new List<TextBox>();
            Collect(root, boxes);
            var byName = new Dictionary<string, TextBox>(StringComparer.OrdinalIgnoreCase);
            foreach (var tx in boxes)
                if (!string.IsNullOrEmpty(tx.Name) && !byName.ContainsKey(tx.Name)) byName[tx.Name] = tx;
            foreach (var tx in boxes)
            {
                string nm = tx.Name ?? "";
                // At least one character must come before "YY". For example, "txtFromYY" gives the
                // prefix "txtFrom", and the method then looks for "txtFromMM" and "txtFromDD". A
                // year box without a matching MM box is skipped.
                if (nm.Length < 3 || !nm.EndsWith("YY", StringComparison.OrdinalIgnoreCase)) continue;
                string pre = nm.Substring(0, nm.Length - 2);
                if (!byName.TryGetValue(pre + "MM", out var mm)) continue;
                if (byName.TryGetValue(pre + "DD", out var dd)) Attach(tx, mm, dd);
                else AttachYm(tx, mm);
            }
        }

        /// <summary>툴바 버튼은 포커스를 가져가지 않아 칸 검증이 돌지 않으므로, 누르기 전에 폼 검증을 돌린다.</summary>
        public static void HookToolStrips(Form form)
        {
            if (form == null) return;
            foreach (var ts in ToolStripsOf(form))
            {
                // Removing the handler before adding it keeps repeated calls from hooking a tool
                // strip twice.
                ts.MouseDown -= ToolStrip_MouseDown;
                ts.MouseDown += ToolStrip_MouseDown;
            }
        }

        private static void ToolStrip_MouseDown(object sender, MouseEventArgs e)
        {
            // Validate raises Validating on the focused control, so a bad date is reported before
            // the toolbar action runs. Any exception is ignored.
            try { (sender as Control)?.FindForm()?.Validate(); } catch { }
        }

        /// <summary>화면에 연결된 날짜 묶음을 모두 확인. 잘못된 묶음이 있으면 알리고 false.</summary>
        public static bool ValidateForm(Control root)
        {
            if (root == null) return true;
            var boxes = new List<TextBox>();
            Collect(root, boxes);
            foreach (var tx in boxes)
            {
                // Only year boxes are keys, so each group is checked once. A hidden or disabled
                // year box skips its whole group.
                if (!_groups.TryGetValue(tx, out var g)) continue;
                if (!tx.Visible || !tx.Enabled) continue;
                if (!IsValid(g)) { Warn(tx, g); return false; }
            }
            return true;
        }

        private static void Collect(Control c, List<TextBox> list)
        {
            foreach (Control k in c.Controls)
            {
                if (k is TextBox tx) list.Add(tx);
                // Child controls of a DataGridView, such as its editing box, are not collected.
                if (k.HasChildren && !(k is DataGridView)) Collect(k, list);
            }
        }

        private static IEnumerable<ToolStrip> ToolStripsOf(Control c)
        {
            foreach (Control k in c.Controls)
            {
                if (k is ToolStrip ts) yield return ts;
                if (k.HasChildren && !(k is DataGridView))
                    foreach (var x in ToolStripsOf(k)) yield return x;
            }
        }

        private static bool IsValid(Group g)
        {
            string y = (g.Yy?.Text ?? "").Trim(), m = (g.Mm?.Text ?? "").Trim(), d = (g.Dd?.Text ?? "").Trim();
            if (y.Length == 0 && m.Length == 0 && d.Length == 0) return true;   // 빈 날짜는 선택 입력
            // Fields are checked in turn, stopping at the first field the group lacks. The year
            // must be exactly four characters between 1900 and 2099. Month and day length is not
            // checked, and the day is tested against the real month length. Example: "2024", "2",
            // "30" fails because DaysInMonth(2024, 2) is 29. A blank year with a filled month also
            // fails.
            if (y.Length != 4 || !int.TryParse(y, out int yi) || yi < 1900 || yi > 2099) return false;
            if (g.Mm == null) return true;
            if (!int.TryParse(m, out int mi) || mi < 1 || mi > 12) return false;
            if (g.Dd == null) return true;
            return int.TryParse(d, out int di) && di >= 1 && di <= DateTime.DaysInMonth(yi, mi);
        }

        private static void Warn(TextBox tb, Group g)
        {
            string what = g.Dd != null ? "년/월/일" : g.Mm != null ? "년/월" : "년도";
            var owner = tb.FindForm();
            MessageBox.Show(owner, $"날짜({what})를 바르게 입력하세요.", owner?.Text ?? "확인",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            // Errors from focusing the box are ignored.
            try { tb.Focus(); tb.SelectAll(); } catch { }
        }
    }
}
