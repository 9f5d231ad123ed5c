/*
 * Remembers each form's splitter sizes in the current user's registry and puts them back when the
 * form is shown again. Attach walks the form's control tree, collecting Splitter and
 * SplitContainer controls in depth-first order, and that order index names the saved value
 * (SPLIT_n or SPLITC_n), so adding or reordering splitters shifts which value each one reads. Move
 * events save the new size immediately, and RestoreAll applies the saved values once, posted
 * through BeginInvoke. A thread-static flag raised during restore keeps the restore's own move
 * events from being written back.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>폼별 Splitter 비율 기억</summary>
    public static class SplitterMemory
    {
        /// <summary>
        /// Values live under this path plus the form's Name, or its type name, under
        /// HKEY_CURRENT_USER.
        /// </summary>
        private const string REG_BASE = @"SOFTWARE\QUATAFEN\SETTINGS\";

        // 분할 위치를 기억하지 않는 폼
        private static readonly HashSet<string> Excluded =
            new(StringComparer.OrdinalIgnoreCase) { "frmAS0021", "frmAS0201", "frmCAR0010", "frmGA0020" };

        /// <summary>
        /// Set only while RestoreAll runs; the move handlers fire on the same UI thread, so they
        /// see it.
        /// </summary>
        [ThreadStatic] private static bool _restoring;

        /// <summary>폼의 모든 Splitter를 찾아 이동을 기억하고 복원</summary>
        public static void Attach(Form frm)
        {
            // Exclusion is by type name, compared case-insensitively.
            if (frm == null || Excluded.Contains(frm.GetType().Name)) return;
            var sp = new List<Splitter>();
            var sc = new List<SplitContainer>();
            Collect(frm, sp, sc);
            if (sp.Count == 0 && sc.Count == 0) return;

            for (int i = 0; i < sp.Count; i++)
            {
                var s = sp[i];
                // Copied per iteration so each handler captures its own index rather than the
                // shared loop variable.
                int idx = i;
                s.SplitterMoved += (_, _) => SaveSplitter(frm, s, idx);
            }

            // SplitContainer — 가로세로 어디든
            for (int i = 0; i < sc.Count; i++)
            {
                var s = sc[i];
                int idx = i;
                // One flag per container: a SplitterMoved is saved only if a SplitterMoving came
                // before it.
                bool dragging = false;
                s.SplitterMoving += (_, _) => dragging = true;
                s.SplitterMoved += (_, _) =>
                {
                    if (dragging && !_restoring) SaveInt(frm, "SPLITC_" + idx, s.SplitterDistance);
                    dragging = false;
                };
            }

            // Posting defers the restore until the current layout pass has finished, so sizes are
            // final; an unshown form waits for its first Shown.
            if (frm.Visible && frm.IsHandleCreated)
                frm.BeginInvoke(new Action(() => RestoreAll(frm, sp, sc)));
            else
                frm.Shown += (_, _) => frm.BeginInvoke(new Action(() => RestoreAll(frm, sp, sc)));
        }

        private static void Collect(Control parent, List<Splitter> sp, List<SplitContainer> sc)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is Splitter s) sp.Add(s);
                else if (c is SplitContainer d) sc.Add(d);
                // Recursion also reaches controls nested inside SplitContainer panels, which are
                // numbered after their container.
                if (c.HasChildren) Collect(c, sp, sc);
            }
        }

        /// <summary>Dock 방향에서 분할할 대상(인접한 보이는 컨트롤)을 찾는다</summary>
        private static Control TargetOf(Splitter sp)
        {
            var parent = sp.Parent;
            if (parent == null) return null;
            foreach (Control c in parent.Controls)
            {
                // The resized control must be visible, share the splitter's dock side and touch
                // its edge.
                if (c == sp || !c.Visible || c.Dock != sp.Dock) continue;
                switch (sp.Dock)
                {
                    case DockStyle.Top: if (c.Bottom == sp.Top) return c; break;
                    case DockStyle.Bottom: if (c.Top == sp.Bottom) return c; break;
                    case DockStyle.Left: if (c.Right == sp.Left) return c; break;
                    case DockStyle.Right: if (c.Left == sp.Right) return c; break;
                }
            }
            return null;
        }

        private static bool Vertical(Splitter sp) =>
            sp.Dock == DockStyle.Top || sp.Dock == DockStyle.Bottom;

        private static void SaveSplitter(Form frm, Splitter sp, int idx)
        {
            if (_restoring) return;
            var target = TargetOf(sp);
            if (target == null) return;
            // Stores the neighbouring control's size, not the splitter's position.
            int v = Vertical(sp) ? target.Height : target.Width;
            SaveInt(frm, "SPLIT_" + idx, v);
        }

        private static void RestoreSplitter(Form frm, Splitter sp, int idx)
        {
            int v = ReadInt(frm, "SPLIT_" + idx);
            // Zero also covers a missing or unreadable value.
            if (v <= 0) return;
            var target = TargetOf(sp);
            if (target == null || target.Parent == null) return;

            int parentSize = Vertical(sp) ? target.Parent.ClientSize.Height : target.Parent.ClientSize.Width;
            int min = Math.Max(20, sp.MinSize);
            // For example, a parent 500 high with MinExtra 25 gives max 440 and min at least 20,
            // so a saved 450 is ignored.
            int max = parentSize - Math.Max(60, sp.MinExtra);
            if (v < min || v > max) return; // 화면에 안 들어가면 기본값 유지

            if (Vertical(sp)) target.Height = v;
            else target.Width = v;
        }
        private static string Root(Form frm)
        {
            string n = frm?.Name;
            // If both Name and type name are blank, saving and reading are skipped.
            if (string.IsNullOrWhiteSpace(n)) n = frm?.GetType().Name;
            return string.IsNullOrWhiteSpace(n) ? null : REG_BASE + n;
        }

        private static void RestoreAll(Form frm, List<Splitter> sp, List<SplitContainer> sc)
        {
            try
            {
                // Cleared in finally even when a restore step throws, so later user moves are
                // still saved.
                _restoring = true;
                for (int i = 0; i < sp.Count; i++) RestoreSplitter(frm, sp[i], i);
                for (int i = 0; i < sc.Count; i++)
                {
                    int d = ReadInt(frm, "SPLITC_" + i);
                    if (d <= 0) continue;
                    var s = sc[i];
                    int size = s.Orientation == Orientation.Horizontal ? s.Height : s.Width;
                    // For example, height 400, Panel2MinSize 25 and SplitterWidth 4 allow
                    // distances up to 371.
                    int min = size - s.Panel2MinSize - s.SplitterWidth;
                    if (d >= s.Panel1MinSize && d <= min) s.SplitterDistance = d;
                }
            }
            catch (Exception ex) { ErrorLogger.Log("SplitterMemory.Restore", ex); }
            finally { _restoring = false; }
        }

        private static void SaveInt(Form frm, string name, int val)
        {
            var root = Root(frm); if (root == null) return;
            try
            {
                using var k = Registry.CurrentUser.CreateSubKey(root);
                // Stored as a DWORD; failures are logged, not thrown.
                k?.SetValue(name, val, RegistryValueKind.DWord);
            }
            catch (Exception ex) { ErrorLogger.Log("SplitterMemory.Save", ex); }
        }

        private static int ReadInt(Form frm, string name)
        {
            var root = Root(frm); if (root == null) return 0;
            try
            {
                using var k = Registry.CurrentUser.OpenSubKey(root);
                var v = k?.GetValue(name);
                // Any value that does not parse as an int reads as 0, which callers treat as
                // nothing saved.
                return v != null && int.TryParse(v.ToString(), out var i) ? i : 0;
            }
            catch { return 0; }
        }
    }
}
