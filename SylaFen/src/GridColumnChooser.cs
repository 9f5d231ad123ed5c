/*
 * Saves each grid's column visibility, column widths, row-header width and frozen columns under
 * the current user's registry hive, and restores them whenever the grid's window handle is
 * created. Attach hooks the grid's events once. The mouse-down and mouse-up handlers keep a
 * per-grid flag that marks a drag on a column border, so the width handler stores only widths the
 * user dragged. A right click on a header opens ColumnSetupForm, and on OK its choices are applied
 * and saved. Every read and write goes through RegRoot, which builds one registry path per grid
 * and caches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SylaFen
{
    public static class GridColumnChooser
    {
        /// <summary>
        /// Fixed base path under the current user hive. RegRoot appends the form name to it, and
        /// also a per-grid subkey for secondary grids. HasUserWidths uses its length to find where
        /// the form segment ends.
        /// </summary>
        private const string REG_BASE = @"SOFTWARE\QUATAFEN\SETTINGS\";
        /// <summary>
        /// Tag value that marks a column the screen itself hides. Only an exact ordinal match
        /// counts, so a column with any other Tag stays under user control.
        /// </summary>
        public const string TagSystemHidden = "SYSHIDE";
        /// <summary>
        /// True only when row headers are visible and a read-only column is headed "No" or one of
        /// two Korean numbering words, compared after trimming. RestoreVisibility hides such
        /// columns before it reads any saved preference.
        /// </summary>
        private static bool IsDupNo(DataGridView dgv, DataGridViewColumn col)
        {
            if (dgv == null || col == null || !dgv.RowHeadersVisible) return false;
            if (!col.ReadOnly) return false;
            string h = (col.HeaderText ?? "").Trim();
            return h.Equals("No", StringComparison.OrdinalIgnoreCase) || h == "번호" || h == "순번";
        }
        /// <summary>
        /// Weak table of grids already attached, so a repeated Attach on the same grid returns
        /// early. Entries vanish with their grid.
        /// </summary>
        static readonly ConditionalWeakTable<DataGridView, object> _hooked = new ConditionalWeakTable<DataGridView, object>();

        /// <summary>
        /// Each handler is removed before it is added, so a grid never gets the same handler twice
        /// even if it was hooked by another path.
        /// </summary>
        public static void Attach(DataGridView dgv)
        {
            if (dgv == null) return;
            if (_hooked.TryGetValue(dgv, out _)) return;
            _hooked.Add(dgv, new object());

            dgv.ColumnHeaderMouseClick -= OnHeaderMouseClick;
            dgv.ColumnHeaderMouseClick += OnHeaderMouseClick;

            dgv.RowHeadersWidthChanged -= OnRowHdrWidthChanged;
            dgv.RowHeadersWidthChanged += OnRowHdrWidthChanged;

            dgv.ColumnWidthChanged -= OnColWidthChanged;
            dgv.ColumnWidthChanged += OnColWidthChanged;

            // 마우스로 칼럼 폭을 끄는 중인지 기억한다
            dgv.MouseDown -= OnGridMouseDown;
            dgv.MouseDown += OnGridMouseDown;
            dgv.MouseUp -= OnGridMouseUp;
            dgv.MouseUp += OnGridMouseUp;
            GridMultiResize.Attach(dgv);
            dgv.HandleCreated -= OnHandleCreated;
            dgv.HandleCreated += OnHandleCreated;
            // When the handle already exists, HandleCreated will not fire until the handle is
            // recreated, so settings are restored right away.
            if (dgv.IsHandleCreated) RestoreVisibility(dgv);
        }

        /// <summary>
        /// Runs on every handle creation, including a recreation, so saved settings are applied
        /// again each time.
        /// </summary>
        static void OnHandleCreated(object sender, EventArgs e)
        {
            RestoreVisibility(sender as DataGridView);
        }
        /// <summary>
        /// Per-grid "user is dragging a border" flag. StrongBox lets the bool be changed in place
        /// inside the weak table.
        /// </summary>
        static readonly ConditionalWeakTable<DataGridView, StrongBox<bool>> _userResizing = new ConditionalWeakTable<DataGridView, StrongBox<bool>>();

        public static bool IsUserResizing(DataGridView dgv)
        {
            // False for a null grid and for a grid never pressed on.
            return dgv != null && _userResizing.TryGetValue(dgv, out var b) && b.Value;
        }
        static void SetUserResizing(DataGridView dgv, bool on)
        {
            // GetValue creates the box the first time a grid is seen.
            _userResizing.GetValue(dgv, _ => new StrongBox<bool>()).Value = on;
        }

        // 마우스로 칼럼 폭을 끄는 중이면 표지에 '사용자가 바꿨음'을 붙일 수 있게 한다
        static void OnGridMouseDown(object sender, MouseEventArgs e)
        {
            // Only a left press can start a drag. It counts as one when the SizeWE cursor is
            // showing, or when the press is on a column header within 4 px of its displayed left
            // or right edge. Example: a header spanning x 100 to 180 with a press at x 177 gives
            // |177 − 180| = 3, which is a drag. Errors from hit testing are swallowed and leave
            // drag false.
            var dgv = sender as DataGridView;
            if (dgv == null) return;
            bool drag = false;
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (dgv.Cursor == Cursors.SizeWE) drag = true;  // 칸 경계에서 좌우 화살표가 떠 있으면 사용자가 끄는 중
                    else
                    {
                        var hit = dgv.HitTest(e.X, e.Y);
                        if (hit.Type == DataGridViewHitTestType.ColumnHeader && hit.ColumnIndex >= 0)
                        {
                            var cr = dgv.GetColumnDisplayRectangle(hit.ColumnIndex, false);
                            // 칸의 오른쪽 4px 이내나 왼쪽 4px 이내에서 일어나는 것은 모두 폭 조절 동작이다
                            drag = Math.Abs(e.X - cr.Right) <= 4 || Math.Abs(e.X - cr.Left) <= 4;
                        }
                    }
                }
            }
            catch { }
            // The flag is written even when it is false, so a plain click clears a flag left over
            // from earlier.
            SetUserResizing(dgv, drag);
        }
        static void OnGridMouseUp(object sender, MouseEventArgs e)
        {
            // Clearing is posted with BeginInvoke, so width-change events raised while this
            // mouse-up is handled still see the flag set. With no handle, or if posting throws,
            // the flag is cleared at once.
            if (!(sender is DataGridView dgv) || !IsUserResizing(dgv)) return;
            // 한 번의 드래그 끝마다(헤더 구분선 클릭 포함) 폭을 저장할 기회를 준다
            try
            {
                if (dgv.IsHandleCreated) dgv.BeginInvoke((MethodInvoker)(() => SetUserResizing(dgv, false)));
                else SetUserResizing(dgv, false);
            }
            catch { SetUserResizing(dgv, false); }
        }

        static void OnColWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            var dgv = sender as DataGridView;
            // A width is stored only for a user drag, only outside grid-wide Fill mode, and only
            // when GridAutoStretch is not adjusting.
            if (dgv == null || e?.Column == null) return;
            // 사용자가 직접 끄는 중일 때만 폭을 보관한다(프로그램이 자동으로 맞춘 폭은 무시)
            if (!IsUserResizing(dgv)) return;
            // 칸을 가득 채우기 모드면 폭을 보관하지 않는다
            if (dgv.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill) return;
            if (GridAutoStretch.IsAdjusting(dgv)) return;                  // 자동 맞춤 실행 중이면 폭을 손대지 않는다
            // The key is COL_W_ plus the column's Index, for example COL_W_3. RestoreVisibility
            // reads widths back by the same index.
            SaveInt(dgv, "COL_W_" + e.Column.Index, e.Column.Width);
            // Drops the cached HasUserWidths answer, so the next query sees the new value.
            InvalidateUserWidths(dgv);
        }

        static void OnRowHdrWidthChanged(object sender, EventArgs e)
        {
            var dgv = sender as DataGridView;
            if (dgv == null || !dgv.RowHeadersVisible) return;
            // Saved on every change with no drag check. RestoreVisibility later applies only
            // values from 20 to 300.
            SaveInt(dgv, "ROWHDR_W", dgv.RowHeadersWidth);
        }

        static bool IsAllowed()
        {
            // Always true, so the header dialog is offered on every right click.
            return true;
        }

        /// <summary>
        /// Only a right click on a grid with columns opens the dialog. It is modal and owned by the
        /// grid's form. Cancel leaves the grid and the registry untouched.
        /// </summary>
        static void OnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            var dgv = sender as DataGridView;
            if (dgv == null || dgv.Columns.Count == 0) return;
            if (!IsAllowed()) return;

            using (var dlg = new ColumnSetupForm(dgv))
            {
                if (dlg.ShowDialog(dgv.FindForm()) != DialogResult.OK) return;

                // 사용자가 명시적으로 OK 를 눌러 확정한 칼럼 목록을 그대로 적용한다(임의 보정 없음)
                foreach (DataGridViewColumn col in dgv.Columns)
                {
                    if (IsSystemHidden(col)) continue;                     // 집계표처럼 시스템이 숨긴 칸은 사용자 설정과 무관하게 보이지 않는다
                    bool v = dlg.WantVisible(col);
                    if (col.Visible != v) col.Visible = v;
                    // Each column's choice is written even when it did not change, so every
                    // non-system-hidden column ends up with a stored value.
                    SaveVisibility(dgv, col, v);
                }

                // FreezeUpto is a display index. Columns at or before it become frozen.
                SetFreeze(dgv, dlg.FreezeUpto);
            }
        }

        /// <summary>
        /// Sets one column's visibility and saves it. A hide is refused with a message while one or
        /// no columns are visible. For example, with two visible columns the hide goes ahead.
        /// </summary>
        static void ToggleColumn(DataGridView dgv, DataGridViewColumn col, bool visible)
        {
            if (dgv == null || col == null) return;
            if (!visible)
            {
                int cnt = 0;
                foreach (DataGridViewColumn c in dgv.Columns) if (c.Visible) cnt++;
                if (cnt <= 1)
                {
                    MessageBox.Show("칼럼을 모두 숨길 수는 없습니다.", "칼럼 선택", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            col.Visible = visible;
            SaveVisibility(dgv, col, visible);
        }

        /// <summary>
        /// Returns null when there is no form or no usable name, and callers then neither read nor
        /// write. The form's Name is used, or else its type name, plus GridSubKey for secondary
        /// grids.
        /// </summary>
        static string RegRoot(DataGridView dgv)
        {
            if (dgv == null) return null;
            if (_rootCache.TryGetValue(dgv, out var cached)) return cached;
            var frm = dgv.FindForm();
            string comp = frm?.Name;
            if (string.IsNullOrWhiteSpace(comp)) comp = frm?.GetType().Name;   // 디자이너에서 Name 이 비는 폼 대비 안전장치
            if (string.IsNullOrWhiteSpace(comp)) return null;
            string root = REG_BASE + comp;
            string sub = GridSubKey(frm, dgv);                        // 한 화면에 표가 여럿이면 표마다 하위 경로를 둔다
            if (sub != null) root += @"\" + sub;
            // The path is cached only once the form's handle exists. A path built earlier is
            // computed again on later calls.
            if (frm.IsHandleCreated) _rootCache.Add(dgv, root);
            return root;
        }

        // 화면에 표가 여럿일 때 이 표가 본문 표(채우기 도킹 또는 첫 표)가 아닌 표인가
        public static bool IsSummaryGrid(DataGridView dgv)
        {
            // Uses the same rule as GridSubKey. The main grid is the first grid docked Fill, or
            // else the first grid found. Returns true for every other grid, but only when the form
            // holds at least two.
            var frm = dgv?.FindForm();
            if (frm == null) return false;
            var all = new List<DataGridView>();
            CollectGrids(frm, all);
            if (all.Count <= 1) return false;
            return !ReferenceEquals(all.Find(g => g.Dock == DockStyle.Fill) ?? all[0], dgv);
        }

        // 한 화면에 표가 여럿이면 본문 표가 아닌 표마다 칼럼 설정이 따로 저장되도록 표 이름(겹치면 순번)으로 하위 경로를 만든다
        static string GridSubKey(Form frm, DataGridView dgv)
        {
            // The main grid returns null and shares the form path. Another grid uses its trimmed
            // Name when no other grid has that name (ignoring case). Otherwise it uses GRID plus
            // its position in the collected list. Example: two grids both named "dgv", the second
            // at position 1, gives "GRID1" for that grid.
            var all = new List<DataGridView>();
            CollectGrids(frm, all);
            if (all.Count <= 1) return null;
            var reference = all.Find(g => g.Dock == DockStyle.Fill) ?? all[0];   // 한 화면에 표가 여러 장일 때 본문 표를 구분하는 기준
            if (ReferenceEquals(reference, dgv)) return null;
            string name = ((dgv.Name ?? "").Trim());
            if (name.Length > 0 && all.FindAll(g => string.Equals((g.Name ?? "").Trim(), name, StringComparison.OrdinalIgnoreCase)).Count == 1)
                return name;                                     // 표마다 Name 이 절로 정해진 디자이너들은 저장 경로도 (그대로) 지킨다
            return "GRID" + all.IndexOf(dgv);
        }

        /// <summary>
        /// Depth-first search in Controls order that also looks inside grids. This order decides
        /// the fallback main grid and the GRID numbers, so reordering controls moves saved settings
        /// to other paths.
        /// </summary>
        static void CollectGrids(Control parent, List<DataGridView> list)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is DataGridView dgv) list.Add(dgv);
                if (c.HasChildren) CollectGrids(c, list);
            }
        }

        static string KeyOf(DataGridView dgv, DataGridViewColumn col)
        {
            // 칼럼 이름(없으면 칼럼 번호)으로 표시 여부 저장 키를 만든다
            string n = col.Name;
            // Example: a column named colAmt gives COL_V_colAmt, and an unnamed column at index 2
            // gives COL_V_2.
            if (string.IsNullOrWhiteSpace(n)) n = col.Index.ToString();
            return "COL_V_" + n;
        }

        // 집계 표처럼 화면이 숨기기 전용으로 쓰는 칸은 Tag 로 표시해 두고, 어떤 설정·계산에서도 도로 켜지지 않게 한다
        public static bool IsSystemHidden(DataGridViewColumn col)
        {
            return col != null && col.Tag as string == TagSystemHidden;
        }
        public static void SetSystemHidden(DataGridViewColumn col, bool hidden)
        {
            if (col == null) return;
            // Hiding overwrites any existing Tag. Unhiding clears the Tag only if it holds the
            // system marker, then restores the saved preference, or shows the column when none can
            // be read.
            if (hidden) { col.Tag = TagSystemHidden; col.Visible = false; return; }
            if (col.Tag as string == TagSystemHidden) col.Tag = null;
            // 해제 시 저장된 사용자 선호로 되돌린다(저장값이 없으면 보임)
            col.Visible = UserVisiblePref(col) ?? true;
        }
        // 레지스트리에 저장된 사용자의 표시 선호(저장값이 없으면 null)
        static bool? UserVisiblePref(DataGridViewColumn col)
        {
            // Null when the column is not in a grid or there is no path, key, value or integer, or
            // when the registry throws. Any nonzero stored integer means visible.
            var dgv = col?.DataGridView;
            if (dgv == null) return null;
            string root = RegRoot(dgv);
            if (root == null) return null;
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(root))
                {
                    var v = rk?.GetValue(KeyOf(dgv, col));
                    if (v == null) return null;
                    return int.TryParse(v.ToString(), out int i) ? (bool?)(i != 0) : null;
                }
            }
            catch { return null; }
        }
        /// <summary>
        /// Checks only whether a value exists, so a stored 0 (hidden) still counts as a preference.
        /// </summary>
        public static bool HasUserPref(DataGridView dgv, DataGridViewColumn col)
        {
            if (dgv == null || col == null) return false;
            string root = RegRoot(dgv);
            if (root == null) return false;
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(root))
                    return rk?.GetValue(KeyOf(dgv, col)) != null;
            }
            catch { return false; }
        }

        /// <summary>
        /// Registry path per grid, filled by RegRoot.
        /// </summary>
        static readonly ConditionalWeakTable<DataGridView, string> _rootCache = new ConditionalWeakTable<DataGridView, string>();
        /// <summary>
        /// Boxed bool answer of HasUserWidths per grid, kept until InvalidateUserWidths.
        /// </summary>
        static readonly ConditionalWeakTable<DataGridView, object> _hasWidthCache = new ConditionalWeakTable<DataGridView, object>();

        /// <summary>
        /// True when the grid's own key has any COL_W_ value, or when the form-level key has a name
        /// IsPrivateWidthKey accepts. A null path returns false without caching. Errors are logged
        /// and the false result is cached.
        /// </summary>
        public static bool HasUserWidths(DataGridView dgv)
        {
            if (dgv == null) return false;
            if (_hasWidthCache.TryGetValue(dgv, out var v)) return (bool)v;
            string root = RegRoot(dgv);
            if (root == null) return false;
            bool result = false;
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(root))
                {
                    if (rk != null)
                    {
                        foreach (var n in rk.GetValueNames())
                            if (n.StartsWith("COL_W_", StringComparison.OrdinalIgnoreCase)) { result = true; break; }
                    }
                }
                if (!result)
                {
                    // Cuts the path at the first backslash after the base. REG_BASE + "frmA\GRID1"
                    // becomes REG_BASE + "frmA". A main-grid path has no such backslash, so i is
                    // −1 and the grid's own key is checked again.
                    int i = root.IndexOf('\\', REG_BASE.Length);
                    string shared = i > 0 ? root.Substring(0, i) : root;   // 화면 공통 경로(표 하위 경로를 뺀 부분)도 살핀다
                    using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(shared))
                        if (rk != null)
                            foreach (var n in rk.GetValueNames())
                                if (IsPrivateWidthKey(n)) { result = true; break; }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("GridColumnChooser.HasUserWidths", ex); }
            // ConditionalWeakTable.Add throws for a key that is already present, so the old entry
            // is removed first.
            _hasWidthCache.Remove(dgv);
            _hasWidthCache.Add(dgv, result);
            return result;
        }
        // 화면 공통 경로에 남은 다른 형식의 칼럼 폭 키(CW_, COLW_, COL…_W_)인지 판정
        static bool IsPrivateWidthKey(string n)
        {
            // CW_ and COLW_ prefixes match. COL_W_ is rejected because the grid-key scan already
            // handles it. Any other name matches when it contains COL and has _W_ after its first
            // character. Examples: "GRIDCOL3_W_1" matches, "COL_W_5" does not.
            if (string.IsNullOrEmpty(n)) return false;
            if (n.StartsWith("CW_", StringComparison.OrdinalIgnoreCase) || n.StartsWith("COLW_", StringComparison.OrdinalIgnoreCase)) return true;
            if (n.StartsWith("COL_W_", StringComparison.OrdinalIgnoreCase)) return false;
            return n.IndexOf("COL", StringComparison.OrdinalIgnoreCase) >= 0 && n.IndexOf("_W_", StringComparison.OrdinalIgnoreCase) > 0;
        }
        /// <summary>
        /// Forces the next HasUserWidths call to read the registry again.
        /// </summary>
        public static void InvalidateUserWidths(DataGridView dgv)
        {
            if (dgv != null) _hasWidthCache.Remove(dgv);
        }

        /// <summary>
        /// Every column at or before the display index is frozen and every later one is unfrozen.
        /// An index of −1 unfreezes all of them. The index is then saved as COL_FREEZE.
        /// </summary>
        static void SetFreeze(DataGridView dgv, int uptoDisplayIndex)
        {
            if (dgv == null) return;
            try
            {
                foreach (DataGridViewColumn col in dgv.Columns)
                    col.Frozen = col.DisplayIndex <= uptoDisplayIndex;
                SaveInt(dgv, "COL_FREEZE", uptoDisplayIndex);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("GridColumnChooser.SetFreeze", ex);
            }
        }

        /// <summary>
        /// Returns the highest display index among frozen columns, or −1 when none is frozen, which
        /// is the value SetFreeze expects.
        /// </summary>
        static int GetFreeze(DataGridView dgv)
        {
            int maxDisplay = -1;
            if (dgv == null) return -1;
            foreach (DataGridViewColumn col in dgv.Columns)
                if (col.Frozen && col.DisplayIndex > maxDisplay) maxDisplay = col.DisplayIndex;
            return maxDisplay;
        }

        static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            // A null key, a missing value or a non-integer gives defaultVal.
            var v = rk?.GetValue(name);
            if (v == null) return defaultVal;
            return int.TryParse(v.ToString(), out int i) ? i : defaultVal;
        }

        static void SaveInt(DataGridView dgv, string name, int val)
        {
            string root = RegRoot(dgv);
            if (root == null) return;
            try
            {
                // CreateSubKey creates any missing part of the path before the DWord is written.
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(root))
                    rk.SetValue(name, val, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("GridColumnChooser.SaveInt", ex);
            }
        }

        static void SaveVisibility(DataGridView dgv, DataGridViewColumn col, bool visible)
        {
            string root = RegRoot(dgv);
            if (root == null) return;
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(root))
                    rk.SetValue(KeyOf(dgv, col), visible ? 1 : 0, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("GridColumnChooser.SaveVisibility", ex);
            }
        }

        static void RestoreVisibility(DataGridView dgv)
        {
            // If the key is missing, nothing is changed, including the IsDupNo hiding. Steps run
            // in order: visibility first, then widths, row-header width and freeze.
            if (dgv == null || dgv.Columns.Count == 0) return;
            string root = RegRoot(dgv);
            if (root == null) return;
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(root))
                {
                    if (rk == null) return;
                    foreach (DataGridViewColumn col in dgv.Columns)
                    {
                        if (IsDupNo(dgv, col)) { col.Visible = false; continue; }
                        if (IsSystemHidden(col)) { col.Visible = false; continue; }   // 시스템 숨김 칸은 저장된 선호값보다 우선해 무조건 숨김
                        object v = rk.GetValue(KeyOf(dgv, col));
                        if (v != null && int.TryParse(v.ToString(), out int i))
                            col.Visible = (i != 0);
                    }

                    // 가득 채우기 모드는 폭이 창 크기를 따르므로 저장된 폭을 되살리지 않는다
                    if (dgv.AutoSizeColumnsMode != DataGridViewAutoSizeColumnsMode.Fill)
                    {
                        foreach (DataGridViewColumn col in dgv.Columns)
                        {
                            if (col.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill) continue;   // 단일 칸 가득 채우기도 폭을 따른다
                            int w = RegGetInt(rk, "COL_W_" + col.Index, 0);
                            // Only widths above 10 are applied. A value the column rejects is
                            // skipped silently.
                            if (w > 10) { try { col.Width = w; } catch { } }
                        }
                    }

                    int rhw = RegGetInt(rk, "ROWHDR_W", 0);
                    // Values outside 20 to 300, including the default 0, are ignored.
                    if (rhw >= 20 && rhw <= 300) dgv.RowHeadersWidth = rhw;

                    // −1 means no value is stored, and the current frozen state is kept.
                    int disp = RegGetInt(rk, "COL_FREEZE", -1);
                    if (disp >= 0)
                    {
                        foreach (DataGridViewColumn col in dgv.Columns)
                            col.Frozen = col.DisplayIndex <= disp;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("GridColumnChooser.RestoreVisibility", ex);
            }
        }
        /// <summary>
        /// Internal entry point to ResetSaved for the rest of the assembly.
        /// </summary>
        internal static void ResetSavedPublic(DataGridView dgv) { ResetSaved(dgv); }
        /// <summary>
        /// Deletes only COL_V_, COL_W_, COL_FREEZE and ROWHDR_W values in the grid's own key. The
        /// grid on screen keeps its current state until it is opened again. Form-level width keys
        /// stay, so HasUserWidths may still be true afterwards.
        /// </summary>
        static void ResetSaved(DataGridView dgv)
        {
            string root = RegRoot(dgv);
            if (root == null) return;
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(root, true))
                {
                    if (rk == null) return;
                    foreach (var n in new List<string>(rk.GetValueNames()))
                        if (n.StartsWith("COL_V_", StringComparison.OrdinalIgnoreCase) ||
                            n.StartsWith("COL_W_", StringComparison.OrdinalIgnoreCase) ||
                            n.Equals("COL_FREEZE", StringComparison.OrdinalIgnoreCase) ||
                            n.Equals("ROWHDR_W", StringComparison.OrdinalIgnoreCase))
                            rk.DeleteValue(n, false);
                }
                InvalidateUserWidths(dgv);
                MessageBox.Show("칼럼 표시·고정·행번호칸 폭 설정을 지웠습니다.\n\n메뉴를 닫았다 다시 열면 기본 상태로 돌아옵니다.",
                    "칼럼 선택", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("GridColumnChooser.ResetSaved", ex);
            }
        }

        public static void SetCurrentRow(DataGridView dgv, DataGridViewRow row)
        {
            try
            {
                if (dgv == null || row == null) return;
                if (row.Index < 0 || !row.Visible) return;

                // Picks the first visible column in Columns collection order, not display order.
                // Rows with a negative index or hidden rows are skipped. A failure setting
                // CurrentCell is logged.
                foreach (DataGridViewColumn c in dgv.Columns)
                    if (c.Visible) { dgv.CurrentCell = row.Cells[c.Index]; return; }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("GridColumnChooser.SetCurrentRow", ex);
            }
        }

    }
}
