/*
 * Styles toolbar buttons and hides the ones a form can't use. DisableUnhandledButtons walks every
 * ToolStrip on a form and hides buttons that have no Click handler and no drop-down items, are
 * disabled, or fail the permission check, then tidies separators. Permissions come from a
 * per-user, per-program use_key string cached in _useKey. PrimeUseKeys loads them all in one
 * query, after which programs missing from the cache count as unrestricted; before priming,
 * UseKeyOf looks up each program singly.
 */
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Reflection;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    public static class ToolBarHelper
    {
        public const int BtnHeight = 52;

        public static readonly Color TbColorSearch = Color.FromArgb(30, 100, 200);
        public static readonly Color TbColorNew = Color.FromArgb(40, 140, 60);
        public static readonly Color TbColorSave = Color.FromArgb(20, 40, 120);
        public static readonly Color TbColorDelete = Color.FromArgb(190, 30, 30);
        public static readonly Color TbColorPrint = Color.FromArgb(100, 110, 120);
        public static readonly Color TbColorExcel = Color.FromArgb(33, 115, 70);
        public static readonly Color TbColorPrintSetup = Color.FromArgb(90, 100, 110);
        public static readonly Color TbColorClose = Color.FromArgb(140, 30, 30);

        public static void DisableUnhandledButtons(Form frm) => DisableUnhandledButtons(frm, null);

        public static void DisableUnhandledButtons(Form frm, string? progId)
        {
            if (frm == null) return;
            try
            {
                // use_key 는 호출당 한 번만 구해 모든 버튼 판정에 쓴다.
                string useKey = UseKeyOf(progId);

                bool printReplaced = false;
                var hiddenMgmt = new List<ToolStripItem>();

                foreach (var ts in EnumToolStrips(frm.Controls))
                {
                    foreach (ToolStripItem item in ts.Items)
                    {
                        if (item is not (ToolStripButton or ToolStripDropDownButton)) continue;

                        // Spaces are removed so spaced captions still match the keyword tests
                        // below.
                        string text = (item.Text ?? "").Replace(" ", "");
                        if (text.Contains("종료") || text.Contains("닫기")) continue;

                        bool isPrint = text.Contains("인쇄");
                        // Printer and setup buttons are collected here and, after the loop, are
                        // also hidden when no print button on the form stays usable.
                        bool isMgmt = text.Contains("설정") || text.Contains("프린터");
                        if (isMgmt) hiddenMgmt.Add(item);

                        // ToolStripSplitButton derives from ToolStripDropDownButton, so a split
                        // button with menu items also counts as having an action.
                        bool hasAction = (item is ToolStripDropDownButton && ((ToolStripDropDownButton)item).DropDownItems.Count > 0)
                                         || HasClickHandler(item);
                        bool authorized = HasAuth(useKey, text);

                        if (isPrint && hasAction && authorized && item.Enabled)
                            printReplaced = true;

                        // Hiding sets Available, which also drops the item from layout;
                        // TidySeparators later reads Available.
                        if (!(hasAction && authorized) || !item.Enabled)
                            item.Available = false;
                    }
                }

                if (!printReplaced)
                    foreach (var h in hiddenMgmt) h.Available = false;

                // This second pass runs after all hiding, so separators are judged against the
                // final visibility on every strip.
                foreach (var ts in EnumToolStrips(frm.Controls))
                    TidySeparators(ts);
            }
            catch (Exception ex) { ErrorLogger.Log("ToolBarHelper.DisableUnhandledButtons", ex); }
        }

        /// <summary>사용권한 캐시를 비운다. 다음 조회 때 다시 읽는다.</summary>
        public static void InvalidateUseKey()
        {
            // The dictionary itself is the lock object for every cache access. After invalidation,
            // UseKeyOf goes back to per-program queries until PrimeUseKeys runs again.
            lock (_useKey)
            {
                _useKey.Clear();
                _useKeyPrimed = false;
            }
        }

        private static bool _useKeyPrimed;

        /// <summary>
        /// Keys compare case-insensitively, so a lower-case progId still finds the upper-cased key
        /// stored by PrimeUseKeys.
        /// </summary>
        private static readonly Dictionary<string, string> _useKey =
            new(StringComparer.OrdinalIgnoreCase);
        // 프로그램별 사용권한 캐시(EMPCD|PROGID → use_key).

        /// <summary>로그인 사용자의 프로그램별 사용권한을 한 번에 읽어 캐시에 채운다.</summary>
        public static void PrimeUseKeys()
        {
            try
            {
                var rows = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // The query runs outside the lock, and only the merge below holds it. Existing
                // entries are overwritten, not cleared first.
                using (var cn = DbHelper.GetMainConnection())
                {
                    foreach (var t in cn.Query<(string ProgID, string UseKey)>(
                        "SELECT ProgID, use_key FROM menu021 WHERE saupgb=@S AND EMPCD=@E",
                        new { S = AppGlobals.SaupCd, E = AppGlobals.PermEmpCd }))
                    {
                        string pid = (t.ProgID ?? "").Trim().ToUpperInvariant();
                        if (pid.Length == 0) continue;
                        // Rows are read for PermEmpCd but stored under EmpCd, the same prefix
                        // UseKeyOf builds its key from.
                        rows[AppGlobals.EmpCd + "|" + pid] = (t.UseKey ?? "").Trim();
                    }
                }
                // UseKeyOf 와 같은 잠금 아래에서 채운다.
                lock (_useKey)
                {
                    foreach (var kv in rows) _useKey[kv.Key] = kv.Value;
                    _useKeyPrimed = true;   // 이후 UseKeyOf 는 캐시에 없는 프로그램을 '조회하지 않는다'
                }
            }
            catch (Exception ex) { ErrorLogger.Log("ToolBarHelper.PrimeUseKeys", ex); }
        }
        private static string UseKeyOf(string? progId)
        {
            // An empty use_key means no restriction, and HasAuth then allows every button.
            if (string.IsNullOrWhiteSpace(progId)) return "";
            // IsStore 로그인은 사용권한 제한이 없다.
            if (AppGlobals.IsStore) return "";

            string key = AppGlobals.EmpCd + "|" + progId;
            lock (_useKey)
            {
                if (_useKey.TryGetValue(key, out string? vv)) return vv;

                // 미리 읽은 목록에 없는 프로그램은 사용권한 제한 없음("")으로 기억한다.
                if (_useKeyPrimed) { _useKey[key] = ""; return ""; }
            }

            // PrimeUseKeys() 가 아직 못 돌았을 때만 개별 조회한다.
            string uk = "";
            // This lookup runs outside the lock. If it throws, an empty key is cached, so that
            // program is treated as unrestricted until the cache is invalidated.
            try { uk = CarFormHelper.GetUseKey(progId) ?? ""; }
            catch (Exception ex) { ErrorLogger.Log("ToolBarHelper.UseKeyOf", ex); }
            lock (_useKey) _useKey[key] = uk;
            return uk;
        }

        private static bool HasAuth(string useKey, string cap)
        {
            if (string.IsNullOrEmpty(useKey)) return true;    // 사용권한 없음 → 허용

            int bitNeeded = 0;
            // The first keyword matched in this order picks the bit, so a caption holding several
            // keywords gets the earlier keyword's bit; for example, "신규저장" needs bit 2, not 3.
            // Printer and setup buttons share the print bit.
            if (cap.Contains("불러오기")) bitNeeded = 2;      // 불러오기가 조회를 포함하므로 먼저 검사
            else if (cap.Contains("조회")) bitNeeded = 1;
            else if (cap.Contains("입력") || cap.Contains("신규")) bitNeeded = 2;
            else if (cap.Contains("저장")) bitNeeded = 3;
            else if (cap.Contains("삭제")) bitNeeded = 4;
            else if (cap.Contains("인쇄") || cap.Contains("설정") || cap.Contains("프린터")) bitNeeded = 5;
            else if (cap.Contains("엑셀")) bitNeeded = 6;

            if (bitNeeded == 0) return true;                  // 환경설정 등 권한과 무관한 버튼
            // How the bit is read from use_key is left to CarFormHelper.HasBit, given the chosen
            // bit number.
            return CarFormHelper.HasBit(useKey, bitNeeded);
        }

        private static void TidySeparators(ToolStrip ts)
        {
            // Every separator is hidden first, and one is shown again only when a visible item
            // lies before it and another after it, so leading, trailing and back-to-back
            // separators vanish. For example, [A, sep1, sep2, B] keeps only sep1: sep1 becomes
            // pending and clears hasBefore, so sep2 never becomes pending, and B shows sep1 again.
            bool hasBefore = false;
            ToolStripSeparator? pendingLeading = null;
            foreach (ToolStripItem it in ts.Items)
            {
                if (it is ToolStripSeparator sep)
                {
                    sep.Available = false;
                    if (hasBefore) { pendingLeading = sep; hasBefore = false; }
                }
                else if (it.Available)
                {
                    if (pendingLeading != null) { pendingLeading.Available = true; pendingLeading = null; }
                    hasBefore = true;
                }
            }
        }

        /// <summary>
        /// Recursive and lazy: strips nested inside a control are yielded after it, and each call
        /// enumerates afresh.
        /// </summary>
        private static IEnumerable<ToolStrip> EnumToolStrips(Control.ControlCollection coll)
        {
            foreach (Control c in coll)
            {
                if (c is ToolStrip ts) yield return ts;
                if (c.HasChildren)
                    foreach (var t in EnumToolStrips(c.Controls)) yield return t;
            }
        }

        private static bool HasClickHandler(ToolStripItem item)
        {
            try
            {
                // The Click handler list is read through non-public members (the key is EventClick on
                // .NET Framework, ClickEvent on Mono); if any lookup fails the button is assumed to
                // have a handler and stays visible.
                var f = typeof(ToolStripItem).GetField("EventClick", BindingFlags.NonPublic | BindingFlags.Static)
                        ?? typeof(ToolStripItem).GetField("ClickEvent", BindingFlags.NonPublic | BindingFlags.Static);
                var key = f?.GetValue(null);
                if (key == null) return true;
                var p = typeof(Component).GetProperty("Events", BindingFlags.NonPublic | BindingFlags.Instance);
                if (p?.GetValue(item) is not System.ComponentModel.EventHandlerList list) return true;
                // A non-null entry means at least one Click delegate is subscribed.
                return list[key] != null;
            }
            catch { return true; }
        }

        public static void SetTsBtn(ToolStripButton btn, string txt, Image? img, Color back)
        {
            btn.Text = txt;
            btn.Image = img;
            btn.ImageAlign = ContentAlignment.MiddleLeft;
            btn.TextAlign = ContentAlignment.MiddleRight;
            btn.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            btn.ForeColor = Color.White;
            btn.BackColor = back;
            btn.Font = new Font("굴림", 9f, FontStyle.Bold);
            btn.Margin = new Padding(0, 2, 0, 2);
            btn.Padding = new Padding(8, 0, 8, 0);
            // Width is the text width plus 24 for an image plus 26 of fixed space, which includes
            // the 8+8 horizontal padding. For example, 40-pixel text with an image gives a button
            // 90 wide by BtnHeight; AutoSize is turned off so this size is kept.
            int textW = TextRenderer.MeasureText(txt ?? "", btn.Font).Width;
            int imgW = img == null ? 0 : 24;
            btn.AutoSize = false;
            btn.Size = new Size(textW + imgW + 26, BtnHeight);
        }
    }
}
