using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// 인쇄 공용 규격 — 가로/세로 방향 + 인쇄할 열 선택을 화면별로 기억한다.
    /// <para>저장 위치는 현재 사용자 레지스트리(...\SOFTWARE\QUATAFEN\SETTINGS\＜화면 클래스 이름＞)이다.
    /// PrintDocument 마다 키·잠금 여부·기준 방향·그리드·열 선택 상태를 묶어 둔다.</para></summary>
    public static class PrintOrientationStore
    {
        /// <summary>
        /// Relative to HKEY_CURRENT_USER, so settings are kept per Windows user. The screen key is
        /// appended as a subkey.
        /// </summary>
        private const string REG_BASE = "SOFTWARE\\QUATAFEN\\SETTINGS\\";
        /// <summary>가로 인쇄 여부(1/0).</summary>
        public const string VAL_LANDSCAPE = "PRINT_LANDSCAPE";
        /// <summary>인쇄 열 선택 — 열 표시명을 "|"로 이은 목록(예: "ID|전화번호|등록일").</summary>
        public const string VAL_COLS = "PRINT_COLS";

        /// <summary>저장 키 — 화면의 클래스 이름.</summary>
        public static string KeyOf(Form owner)
        {
            if (owner == null) return "";
            // This is the plain type name without the namespace. Two screen classes with the same
            // name share one settings key.
            try { var t = owner.GetType(); return t.Name ?? ""; }
            catch { return ""; }
        }

        /// <summary>상단 메뉴에서 호출하는 화면 — MDI 컨테이너 안의 활성 자식이 있으면 그쪽.</summary>
        public static Form ActiveMenuForm()
        {
            try
            {
                var f = Form.ActiveForm;
                // For an MDI main window the active child is the screen the menu command applies
                // to, not the container.
                if (f != null && f.IsMdiContainer && f.ActiveMdiChild != null) f = f.ActiveMdiChild;
                return f;
            }
            catch { return null; }
        }

        // ----------------------------------------------------------------------
        // 레지스트리 (키 = 화면 클래스 이름)

        /// <summary>저장된 방향. 기록 없음/알 수 없는 값 = null(화면 기준으로 되돌림).</summary>
        public static bool? Load(string key)
        {
            if (string.IsNullOrEmpty(key)) return null;
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(REG_BASE + key))
                {
                    // Save writes a DWord, so the value comes back as an int. ToString turns it
                    // into "1" or "0" for comparison.
                    object v = rk == null ? null : rk.GetValue(VAL_LANDSCAPE);
                    if (v == null) return null;
                    string s = v.ToString().Trim();
                    // Any value other than "1" or "0" is treated as no record.
                    if (s == "1") return true;
                    if (s == "0") return false;
                }
            }
            catch { }
            return null;
        }

        /// <summary>사람이 고른 방향을 저장한다(화면 기준 방향과 같아도 저장 — ClearSaved 로 되돌린다).</summary>
        public static void Save(string key, bool landscape)
        {
            if (string.IsNullOrEmpty(key)) return;
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(REG_BASE + key))
                    rk.SetValue(VAL_LANDSCAPE, landscape ? 1 : 0, RegistryValueKind.DWord);
            }
            catch { }
        }

        // ----------------------------------------------------------------------
        // 문서에 묶기 (PrintPreviewDialog / PrintDialog 가 PrintDocument 를 받아 인쇄하므로
        // PrintDocument 당 하나의 상태를 공유하면 미리보기·인쇄 어느 경로로 와도 같은 방향이 쓰인다)

        private sealed class DocInfo
        {
            public string Key = "";
            /// <summary>
            /// A locked document ignores stored orientation and column choices. ColsOf and
            /// TryGetGrid treat it as having none, and RegisterGrid skips it.
            /// </summary>
            public bool Locked;     // true = 저장 무시
            public bool BaseLandscape; // 화면 기준 방향
            // Grid·DefaultHdrs = 미리보기를 연 화면이 넘긴 그리드·기본 열(RegisterGrid).
            public System.Windows.Forms.DataGridView Grid;
            public List<string> DefaultHdrs;
            // 인쇄할 열(표시명). null 또는 비면 "전체" — 화면 열 전부.
            public string[] Cols;
        }

        // 문서가 수거되면 묶인 상태도 함께 사라지도록 ConditionalWeakTable 에 둔다.
        private static readonly ConditionalWeakTable<PrintDocument, DocInfo> _docs
            = new ConditionalWeakTable<PrintDocument, DocInfo>();

        /// <summary>문서에 화면 키를 묶고, 저장된 방향을 문서에 적용한다.
        /// 적용한 방향을 돌려준다.</summary>
        public static bool Apply(PrintDocument pd, Form owner) { return ApplyKey(pd, KeyOf(owner)); }

        /// <summary>
        /// 문서에 키를 묶고, 저장된 방향을 문서에 적용한다. 적용 전 방향은 화면 기준 방향으로 기억한다.
        /// 적용한 방향을 돌려준다.
        /// </summary>
        public static bool ApplyKey(PrintDocument pd, string key)
        {
            if (pd == null) return false;
            // Bind runs before the saved orientation is applied, so BaseLandscape captures the
            // orientation the screen set. ClearSaved can then return to it.
            PrintOrientationStore.DocInfo info = Bind(pd, key, false);
            if (info != null)
            {
                try { info.BaseLandscape = pd.DefaultPageSettings.Landscape; }
                catch { }
            }
            bool? saved = Load(key);
            if (saved.HasValue)
            {
                // 저장값이 없으면 손대지 않는다 — 화면 기준 방향이 유지된다.
                try { pd.DefaultPageSettings.Landscape = saved.Value; }
                catch { }
            }
            // This returns the document's current orientation, which is the saved value or the
            // untouched screen default.
            return pd.DefaultPageSettings.Landscape;
        }

        /// <summary>문서를 잠금 상태로 묶는다 — 저장·열 선택을 쓰지 않는다.</summary>
        public static void Lock(PrintDocument pd, Form owner) { if (pd != null) Bind(pd, KeyOf(owner), true); }

        /// <summary>문서에 묶인 키·잠금 여부.</summary>
        public static bool TryGet(PrintDocument pd, out string key, out bool locked)
        {
            key = ""; locked = false;
            DocInfo info;
            if (pd == null || !_docs.TryGetValue(pd, out info)) return false;
            key = info.Key ?? ""; locked = info.Locked;
            return true;
        }

        private static DocInfo Bind(PrintDocument pd, string key, bool locked)
        {
            DocInfo info;
            if (!_docs.TryGetValue(pd, out info))
            {
                // This uses TryGetValue and then Add instead of an atomic call. If another thread
                // adds first, Add throws and that thread's entry is reused.
                info = new DocInfo();
                // 그사이 다른 경로가 먼저 추가했으면 그 값을 쓴다.
                try { _docs.Add(pd, info); }
                catch { _docs.TryGetValue(pd, out info); if (info == null) return null; }
            }
            // Rebinding overwrites the key and lock flag on an existing entry. Grid, columns and
            // base orientation are kept.
            info.Key = key ?? "";
            info.Locked = locked;
            return info;
        }

        // ----------------------------------------------------------------------
        // 그리드 열 선택

        /// <summary>화면 열 중 인쇄 대상 — 표시 순서대로, 시스템 숨김 열을 빼고 헤더가 있는 열만(같은 헤더는 앞의 것만).</summary>
        public static List<DataGridViewColumn> PrintableColumns(DataGridView dgv)
        {
            var cols = new List<DataGridViewColumn>();
            if (dgv == null) return cols;
            var byDisp = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn c in dgv.Columns) byDisp.Add(c);
            // The sort is by DisplayIndex, so printing follows the order the user sees after
            // reordering columns, not the collection order.
            byDisp.Sort(delegate(DataGridViewColumn a, DataGridViewColumn b) { return a.DisplayIndex.CompareTo(b.DisplayIndex); });
            var seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (DataGridViewColumn c in byDisp)
            {
                if (GridColumnChooser.IsSystemHidden(c)) continue;
                string hdr = (c.HeaderText ?? "").Trim();
                // Columns are identified only by their trimmed header text. Blank headers can't be
                // stored and duplicates would be ambiguous, so only the first of a duplicate set
                // is kept.
                if (hdr.Length == 0 || !seen.Add(hdr)) continue; // 중복 헤더는 앞에꺼만
                cols.Add(c);
            }
            return cols;
        }

        /// <summary>저장된 열 목록(표시명) → 화면 열. 없는 이름은 건너 뜸 — 전부 사라지면 null(= 전체 폴백).</summary>
        public static List<DataGridViewColumn> ResolveCols(DataGridView dgv, string[] hdrs)
        {
            if (dgv == null || hdrs == null || hdrs.Length == 0) return null;
            // Matching is ordinal and case-sensitive on trimmed headers. A renamed header silently
            // drops out of the saved selection.
            var chosen = new HashSet<string>(hdrs, StringComparer.Ordinal);
            var cols = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn c in PrintableColumns(dgv))
                if (chosen.Contains((c.HeaderText ?? "").Trim())) cols.Add(c);
            // An empty result becomes null so callers fall back to printing all columns instead of
            // nothing.
            return cols.Count == 0 ? null : cols;
        }

        /// <summary>현재 문서에 기억된 열의 실제 화면 열(없거나 전부 사라졌으면 null = 전체).</summary>
        public static List<DataGridViewColumn> CustomColsOf(PrintDocument pd, DataGridView dgv)
        {
            return ResolveCols(dgv, ColsOf(pd));
        }

        /// <summary>
        /// 문서에 화면 그리드와 기본 열을 묶고, 키에 저장된 열 선택을 불러온다.
        /// 잠긴 문서나 묶이지 않은 문서는 건드리지 않는다.
        /// </summary>
        public static void RegisterGrid(PrintDocument pd, DataGridView dgv, IEnumerable<string> defaultHdrs)
        {
            if (pd == null || dgv == null) return;
            DocInfo info;
            // Only documents already bound by ApplyKey or Lock are registered. Call Apply first,
            // or the grid is never attached.
            if (!_docs.TryGetValue(pd, out info) || info.Locked) return;
            info.Grid = dgv;
            info.DefaultHdrs = new List<string>();
            if (defaultHdrs != null)
                foreach (string h in defaultHdrs)
                {
                    string t = (h ?? "").Trim();
                    if (t.Length > 0 && !info.DefaultHdrs.Contains(t)) info.DefaultHdrs.Add(t);
                }
            // The saved column choice is reloaded on every registration, replacing any choice set
            // earlier with SetCols.
            info.Cols = LoadCols(info.Key);
        }

        /// <summary>문서에 묶인 화면 그리드·기본 열 — 미리보기를 열 때 쓴다.</summary>
        public static bool TryGetGrid(PrintDocument pd, out DataGridView dgv, out List<string> defaultHdrs)
        {
            dgv = null; defaultHdrs = null;
            DocInfo info;
            if (pd == null || !_docs.TryGetValue(pd, out info) || info.Locked || info.Grid == null) return false;
            dgv = info.Grid; defaultHdrs = info.DefaultHdrs ?? new List<string>();
            return true;
        }

        /// <summary>화면 기준 방향(묶이지 않은 문서 = 현재 방향).</summary>
        public static bool BaseLandscapeOf(PrintDocument pd)
        {
            DocInfo info;
            // A bound document reports the orientation from before the saved value was applied. An
            // unbound one reports its live setting.
            if (pd != null && _docs.TryGetValue(pd, out info)) return info.BaseLandscape;
            try { return pd != null && pd.DefaultPageSettings.Landscape; } catch { return false; }
        }

        /// <summary>지금 인쇄할 열(표시명). null/비면 전체. 잠긴 문서는 항상 전체.</summary>
        public static string[] ColsOf(PrintDocument pd)
        {
            DocInfo info;
            if (pd == null || !_docs.TryGetValue(pd, out info) || info.Locked) return null;
            return info.Cols;
        }

        /// <summary>이번 미리보기의 열 선택을 문서에 건다. null/빈 배열 = 전체.</summary>
        public static void SetCols(PrintDocument pd, string[] cols)
        {
            DocInfo info;
            if (pd == null || !_docs.TryGetValue(pd, out info)) return;
            // An empty array is stored as null, so "all columns" has only one representation.
            info.Cols = (cols == null || cols.Length == 0) ? null : cols;
        }

        /// <summary>키에 기억해 둔 열(표시명 목록). 없으면 null(= 전체).</summary>
        public static string[] LoadCols(string key)
        {
            if (string.IsNullOrEmpty(key)) return null;
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(REG_BASE + key))
                {
                    // A value that is not a string, for example one written with another kind,
                    // reads as null and means all columns.
                    string raw = rk == null ? null : rk.GetValue(VAL_COLS) as string;
                    if (string.IsNullOrWhiteSpace(raw)) return null;
                    var hdrs = new List<string>();
                    // The "|" separator is not escaped, so a header containing "|" is split into
                    // separate names that won't match.
                    foreach (string h in raw.Split('|'))
                    {
                        string t = h.Trim();
                        if (t.Length > 0 && !hdrs.Contains(t)) hdrs.Add(t);
                    }
                    return hdrs.Count == 0 ? null : hdrs.ToArray();
                }
            }
            catch { }
            return null;
        }

        /// <summary>키에 열 선택을 저장한다. 빈 목록 = 저장하지 않음.</summary>
        public static void SaveCols(string key, IList<string> hdrs)
        {
            // An empty selection is never written. An older stored list stays in place until
            // ClearSaved removes it.
            if (string.IsNullOrEmpty(key) || hdrs == null || hdrs.Count == 0) return;
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(REG_BASE + key))
                    rk.SetValue(VAL_COLS, string.Join("|", hdrs), RegistryValueKind.String);
            }
            catch { }
        }

        /// <summary>저장된 기억(방향 + 열)을 지운다. 다음 호출 때 화면 기준이 된다.</summary>
        public static void ClearSaved(string key)
        {
            if (string.IsNullOrEmpty(key)) return;
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(REG_BASE + key, true))
                {
                    if (rk == null) return;
                    // Only the two print values are removed. The per-screen subkey itself is left
                    // in place.
                    if (rk.GetValue(VAL_LANDSCAPE) != null) rk.DeleteValue(VAL_LANDSCAPE, false);
                    if (rk.GetValue(VAL_COLS) != null) rk.DeleteValue(VAL_COLS, false);
                }
            }
            catch { }
        }
    }
}
