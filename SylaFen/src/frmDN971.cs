/*
 * Manages the one web-order cutoff that applies to every store: a default cutoff time, a number of
 * orderable days and the no-delivery weekdays are kept in FO500, and per-date exceptions and memos
 * are kept in FO501. ProSearch reads the DB server time, the rules and the order counts for the
 * chosen month, then fills one grid row per day. RecalcAll then rebuilds the status of every row
 * from the on-screen inputs through CurrentRules and locks the days that have closed. Edits set
 * _dirty, and AskSaveIfDirty guards searching, moving to another month and closing the form.
 * ProSave writes everything in one transaction and then searches again, and the selected row
 * drives the per-store order grid on the right.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen;

namespace SylaFen
{
    /// <summary>
    /// 웹주문마감관리 (FRMDN971).
    ///
    /// ● 마감은 모든 가맹점이 똑같이 적용된다 — 배송일 전날 마감시각까지는 웹과 주문등록 모두 주문을 받고,
    ///   마감시각이 지나면 전화로만 받는다.
    /// ● 「마감시각」은 배송일 전날의 시각, 「마감 일시」는 그 전날의 마감시각(서버 시각 기준).
    /// ● 날짜별로 따로 정할 수 있다 (여기서 고치면 FO501에 저장되어 웹주문과 가맹점 주문등록에 바로 적용된다).
    /// ● 마감시각은 30분 단위, 마감된 날짜는 메모만 고칠 수 있다.
    ///
    /// 화면은 frmDN971.Designer.cs 의 BuildUi 에서 만든다.
    ///
    /// 구성
    ///  ┌ 상단: 마감시각 · 주문 가능 일수 · 배송 안 하는 요일(일~토) · 조회 년월 · 기준이 되는 현재 시각
    ///  │ 일자 그리드: 배송일 / 요일휴무 / 휴무 / 마감시각 / 마감 일시 / 상태 / 주문 매장 / 메모
    ///  └ 가맹점 주문 현황: 그리드에서 줄을 고르면(배송일이 바뀔 때만) 그 배송일의 가맹점별 주문여부·금액·최종수정
    ///
    /// 저장 규칙
    ///  · 요일 기본값과 같고 마감시각·메모가 없는 날짜는 FO501 에서 지운다 → 기본 규칙을 탄다
    ///  · 마감된 날짜의 휴무·마감시각은 바꾸지 않는다(메모만 저장)
    ///  · 마감 전 날짜를 고치면 FO501 에 예외로 저장한다
    /// </summary>
    public partial class frmDN971 : Form
    {
        /// <summary>
        /// Per-user registry key under HKCU where SaveSettings and RestoreSettings keep the window
        /// bounds and the splitter position.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN971";
        /// <summary>
        /// Text shown in a grid cutoff cell when the date has no cutoff override of its own.
        /// ParseCut turns this text into null, so the date follows the default cutoff.
        /// </summary>
        private const string NOT_SET = "기본";

        /// <summary>
        /// _formShown keeps Resize from saving bounds before the first show. _loading mutes the
        /// change handlers while code fills the controls. _dirty marks edits that have not been
        /// saved.
        /// </summary>
        private bool _formShown, _loading, _dirty;

        // ---- 현재 표시 기준 (조회할 때마다 DB 서버 시각으로 새로 잡는다) ----
        private bool _tablesOk = true;
        /// <summary>
        /// ProSearch replaces this with the DB server time. Every closed/open decision compares
        /// against this value, not against the local clock, so it stays fixed until the next
        /// search.
        /// </summary>
        private DateTime _now = DateTime.Now;
        /// <summary>
        /// No-delivery weekday flags ('1' = no delivery) as they were at the last search or the
        /// last applied change. Settings_Changed compares the current checkboxes with this to tell
        /// which rows still followed the old default.
        /// </summary>
        private string _lastWd = "0000000";

        /// <summary>가맹점 사용 기준의 주문 가능 조건 — webuser_030.
        /// WJ030 표에 webuser_030 컬럼이 아직 없는 DB에서는 pass_030(웹 비밀번호 지정 여부)으로
        /// 대신해 저장·조회가 깨지지 않게 한다.</summary>
        private static string StoreCond(string alias)
        {
            // An empty alias gives unprefixed columns; an alias of "c" gives "c.webuser_030" or
            // "c.pass_030".
            string a = alias.Length > 0 ? alias + "." : "";
            // The column check picks which condition is used, so the store count, the per-date
            // order counts and the store list all filter stores the same way on either schema.
            return SaleTables.HasColumn("WJ030", "webuser_030")
                ? "ISNULL(" + a + "webuser_030,0)=1"
                : "ISNULL(LTRIM(RTRIM(" + a + "pass_030)),'')<>''";
        }

        public frmDN971()
        {
            // The controls must exist before the Load and Shown handlers below can touch them.
            BuildUi();

            Load += (_, _) =>
            {
                // Caps the left pane at 690 but keeps at least 250 px for the right pane, with a
                // floor of 200. For example, a 1000 px split gives min(690, 750) = 690, and an 800
                // px split gives 550. RestoreSettings may then override this.
                split.SplitterDistance = Math.Max(200, Math.Min(690, split.Width - 250));
                RestoreSettings();
                // Fills the year and month from the local clock. The first search waits for Shown,
                // so it runs after the form is visible.
                InitDefaults();
            };
            Shown += (_, _) => { _formShown = true; ProSearch(); };
            FormClosing += Form_FormClosing;
            // Saves the bounds, then asks the MDI parent (when it is a frmMain) to drop this
            // form's menu tab.
            FormClosed += (_, _) => { SaveSettings(); (MdiParent as frmMain)?.RemoveMenuTab("FRMDN971"); };
            // 창이 보인 뒤, 최소화가 아닐 때만 크기를 저장한다.
            Resize += (_, _) => { if (_formShown && WindowState != FormWindowState.Minimized) SaveSettings(); };
        }

        // =====================================================================
        // 키 처리 / 닫기
        // =====================================================================
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // These keys are handled at form level, so they work whichever control has focus.
            // Returning true stops them from reaching that control.
            switch (keyData)
            {
                case Keys.F6: if (AskSaveIfDirty()) ProSearch(); return true;
                case Keys.F8: ProSave(); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // =====================================================================
        // 초기화
        // =====================================================================
        private void InitDefaults()
        {
            // Uses the local clock only to pick the first month to show. The cutoff logic itself
            // uses the server time in _now.
            DateTime now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
        }

        private void Form_FormClosing(object? sender, FormClosingEventArgs e)
        {
            // A Cancel answer, or a failed save after Yes, keeps the form open.
            if (!AskSaveIfDirty()) e.Cancel = true;
        }

        /// <summary>수정한 내용이 있으면 저장할지 물어보고 결과를 돌려준다(계속하면 true, 취소하면 false).</summary>
        private bool AskSaveIfDirty()
        {
            // When the FO500/FO501 tables are missing, nothing can be saved, so the question is
            // skipped.
            if (!_dirty || !_tablesOk) return true;
            DialogResult r = MessageBox.Show(this, "저장하지 않은 변경이 있습니다. 저장하겠습니까?", Text,
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (r == DialogResult.Cancel) return false;
            // Continues only if the save succeeds; a failed save blocks the search, the month move
            // or the close that asked.
            if (r == DialogResult.Yes) return ProSave();
            // Answering No throws away the edits, so later prompts are not repeated for them.
            _dirty = false;
            return true;
        }

        // =====================================================================
        // 조회
        // =====================================================================
        private string Ym() => txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0');

        private void ProSearch()
        {
            // Ym pads each part, so "25" and "3" become "00250301". That string is handed to
            // TryParseYmd, and if it fails, a message is shown and nothing is cleared.
            if (!WebCutoff.TryParseYmd(Ym() + "01", out DateTime first)) { MessageBox.Show("조회 년월을 확인하세요.", Text); return; }
            try
            {
                Cursor = Cursors.WaitCursor;
                // Kept true for the whole fill so that setting the checkbox, combo and cell values
                // does not fire Settings_Changed or CellValueChanged.
                _loading = true;
                dgv.Rows.Clear();
                dgvStore.Rows.Clear();

                string saup = AppGlobals.SaupCd;
                string ymd1 = WebCutoff.Ymd(first);
                // The last day of the month: the first day plus one month minus one day.
                string ymd2 = WebCutoff.Ymd(first.AddMonths(1).AddDays(-1));

                WebCutoffRules rules;
                var saved = new Dictionary<string, string>();
                var orderCnt = new Dictionary<string, int>();
                int storeCnt = 0;

                using (var con = DbHelper.GetMainConnection())
                {
                    // The server time is taken once here and reused by RecalcAll, so every row's
                    // status is judged at the same instant.
                    _now = WebCutoff.DbNow(con);
                    rules = WebCutoff.Load(con, saup, ymd1);
                    // Rules.Exists tells whether the cutoff tables are present. When false, memos
                    // are not read, and SetEnabled below locks every input.
                    _tablesOk = rules.Exists;

                    if (_tablesOk)
                        foreach (var m in con.Query<(string? Ymd, string? Memo)>(
                                     "SELECT delivymd_501, memo_501 FROM FO501 WHERE saup_501=@S AND delivymd_501 BETWEEN @F AND @T",
                                     new { S = saup, F = ymd1, T = ymd2 }))
                            saved[(m.Ymd ?? "").Trim()] = (m.Memo ?? "").Trim();

                    // 주문 가능 가맹점 수(분모)와 배송일별 주문한 가맹점 수 — 가맹점 조건은 오른쪽 가맹점 현황과 같은
                    // StoreCond 를 쓴다. 집계에 실패해도 조회는 계속한다.
                    try
                    {
                        // The denominator counts matching stores that are not marked stopped. The
                        // per-date numerator does not exclude stopped stores, so the two filters
                        // differ.
                        storeCnt = con.ExecuteScalar<int>(
                            "SELECT COUNT(*) FROM WJ030 WHERE saup_030=@S AND " + StoreCond("") + " AND ISNULL(stop_030,'')<>N'중단'",
                            new { S = saup });
                        // Counts distinct stores per delivery date that have a junno_120 = 1 order
                        // row, limited to stores that meet StoreCond.
                        foreach (var o in con.Query<(string? Ymd, int Cnt)>(
                                     "SELECT w.ymd_120, COUNT(DISTINCT w.custcd_120) FROM WJ120 w " +
                                     " WHERE w.saup_120=@S AND w.ymd_120 BETWEEN @F AND @T AND w.junno_120=1" +
                                     "   AND w.custcd_120 IN (SELECT custcd_030 FROM WJ030 WHERE saup_030=@S AND " + StoreCond("") + ")" +
                                     " GROUP BY w.ymd_120",
                                     new { S = saup, F = ymd1, T = ymd2 }))
                            orderCnt[(o.Ymd ?? "").Trim()] = o.Cnt;
                    }
                    catch (Exception exOrder) { ErrorLogger.Log("frmDN971.ProSearch.count", exOrder); }
                }

                // A stored cutoff that is missing from the combo list is added to it, so it still
                // displays.
                SelectCut(cboCut, rules.CutTm);
                txtMaxDay.Text = rules.MaxDay.ToString();
                // A short or null flag string is padded with '0', so any missing position counts
                // as a delivery day.
                string wd = (rules.NoDelWd ?? "").PadRight(7, '0');
                for (int w = 0; w < 7; w++) chkWd[w].Checked = wd[w] == '1';

                // Walks from day 1 to the end of the month, one row per day, so row index = day -
                // 1.
                for (DateTime d = first; d.Month == first.Month; d = d.AddDays(1))
                {
                    string ymd = WebCutoff.Ymd(d);
                    // A stored exception decides the no-delivery flag. Otherwise the weekday
                    // default does. When the lookup misses, ex keeps its default value, whose
                    // Item2 is null, so the cutoff cell shows NOT_SET.
                    bool noDel = rules.Exceptions.TryGetValue(ymd, out var ex)
                        ? ex.Item1
                        : WebCutoff.WeekdayNoDelivery(d, rules);

                    // The order column shows "ordered / total", for example "12 / 40", when the
                    // store count is known. It shows only the raw count, or blank, when the count
                    // is zero or failed.
                    int r = dgv.Rows.Add(
                        ymd,
                        $"{d.Month}/{d.Day}({WebCutoff.Wd(d)})",
                        "",                                              // 요일휴무 — 자동
                        noDel,
                        ex.Item2.HasValue ? WebCutoff.HhMm(ex.Item2.Value) : NOT_SET,
                        "",                                              // 마감 일시 — 자동
                        "",                                              // 상태 — 자동
                        storeCnt <= 0 ? (orderCnt.TryGetValue(ymd, out int oc) ? oc.ToString() : "")
                                      : $"{(orderCnt.TryGetValue(ymd, out int oc2) ? oc2 : 0)} / {storeCnt}",
                        saved.TryGetValue(ymd, out string? m) ? m : "");

                    dgv.Rows[r].Cells[D_DAY].Style.ForeColor = d.DayOfWeek == DayOfWeek.Sunday ? Color.FromArgb(200, 30, 30)
                        : d.DayOfWeek == DayOfWeek.Saturday ? Color.FromArgb(30, 70, 200) : Color.Black;
                }

                // Records the weekday flags just loaded, so the first checkbox change has a
                // baseline to compare with.
                _lastWd = CurWd();
                RecalcAll();
                // Reset after filling, because loading values is not a user edit.
                _dirty = false;
                SetEnabled(_tablesOk);

                if (!_tablesOk)
                    MessageBox.Show(this,
                        "이 DB 에는 웹주문 마감 표(FO500 / FO501)가 없습니다." + Environment.NewLine +
                        "sql\\FO500_FO501_웹주문마감_20261202.sql 을 먼저 실행하세요." + Environment.NewLine +
                        "(표가 없는 동안은 가맹점 주문등록도 마감 검사를 하지 않습니다)",
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

                // The status line shows the loaded month and the store count. Selecting a row then
                // replaces it with LoadStores's summary.
                lblStatus.Text = $"  조회 완료 — {first:yyyy-MM}  /  가맹점 {storeCnt:#,##0}곳";

                // 가장 빠른 배송일이 조회월 안이면 그 줄을, 아니면 첫 줄을 고른다
                DateTime? nextOne = WebCutoff.Earliest(_now, CurrentRules());
                // If the earliest open delivery date falls in the loaded month, its row is
                // selected. For example, the 15th gives row 14. Otherwise row 0 is selected.
                int curRow = (nextOne.HasValue && nextOne.Value.Year == first.Year && nextOne.Value.Month == first.Month)
                    ? (nextOne.Value.Day - 1) : 0;
                if (dgv.Rows.Count > 0)
                {
                    // This runs while _loading is still true, so SelectionChanged is muted and
                    // LoadStores is called directly on the next line.
                    dgv.CurrentCell = dgv.Rows[curRow].Cells[D_DAY];
                    LoadStores(dgv.Rows[curRow].Cells[D_YMD].Value?.ToString() ?? "");
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN971.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Reset in finally, so an error during the fill cannot leave the change handlers
                // muted.
                _loading = false;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Locks or unlocks the editable columns as a whole. RecalcAll then sets the per-cell
        /// read-only state for closed days on top of this.
        /// </summary>
        private void SetEnabled(bool on)
        {
            btnSave.Enabled = on;
            cboCut.Enabled = txtMaxDay.Enabled = on;
            foreach (var c in chkWd) c.Enabled = on;
            dgv.Columns[D_NODEL].ReadOnly = !on;
            dgv.Columns[D_CUT].ReadOnly = !on;
            dgv.Columns[D_MEMO].ReadOnly = !on;
        }

        // =====================================================================
        // 화면 규칙 — 입력값으로 만든다(DB에 저장하기 전)
        // =====================================================================
        private WebCutoffRules CurrentRules()
        {
            // Builds rules from unsaved screen values. An unparsable cutoff falls back to 2200 and
            // an invalid day count to 7, so previews still work while the input is bad.
            var r = new WebCutoffRules
            {
                Exists = _tablesOk,
                CutTm = ParseCut(cboCut.Text) ?? 2200,
                MaxDay = ParseMaxDay() ?? 7,
            };
            char[] wd = new char[7];
            for (int w = 0; w < 7; w++) wd[w] = chkWd[w].Checked ? '1' : '0';
            r.NoDelWd = new string(wd);

            // A row becomes an exception only when its no-delivery flag differs from the weekday
            // default or it has its own cutoff. Rows that match the default stay out of
            // Exceptions.
            foreach (DataGridViewRow row in dgv.Rows)
            {
                bool noDel = Conversions.ToBoolean(row.Cells[D_NODEL].Value ?? false);
                int? ct = ParseCut(row.Cells[D_CUT].Value?.ToString());
                string ymd = row.Cells[D_YMD].Value?.ToString() ?? "";
                // The weekday default is checked against r, whose weekday flags were set just
                // above, so the comparison uses the current checkboxes.
                WebCutoff.TryParseYmd(ymd, out DateTime d);
                if (noDel != WebCutoff.WeekdayNoDelivery(d, r) || ct != null)
                    r.Exceptions[ymd] = (noDel, ct);
            }
            return r;
        }

        /// <summary>
        /// 입력값과 조회 때 잡은 서버 시각으로 줄마다 요일휴무·마감 일시·상태를 다시 계산하고,
        /// 마감이 지난 날짜는 휴무·마감시각 칸을 잠근다.
        /// </summary>
        private void RecalcAll()
        {
            // Uses the screen values, so unsaved edits already change the deadlines and statuses
            // shown.
            WebCutoffRules rules = CurrentRules();
            DateTime? next = WebCutoff.Earliest(_now, rules);

            foreach (DataGridViewRow row in dgv.Rows)
            {
                WebCutoff.TryParseYmd(row.Cells[D_YMD].Value?.ToString() ?? "", out DateTime d);
                DateTime deadline = WebCutoff.Deadline(d, rules);
                // A day counts as closed once the server time at the last search has reached that
                // day's deadline.
                bool closed = _now >= deadline;

                row.Cells[D_WK].Value = WebCutoff.WeekdayNoDelivery(d, rules) ? "요일휴무" : "";
                row.Cells[D_DEAD].Value = WebCutoff.FmtDeadline(deadline, true);

                string stat;
                Color fc;
                // The checks run in order, so a non-delivery day is never shown as closed.
                // "Outside range" applies past today + MaxDay, with at least 1 day. For example,
                // with MaxDay = 7 on the 10th, dates after the 17th are outside.
                if (!WebCutoff.IsDeliveryDay(d, rules)) { stat = "배송없음"; fc = Color.Gray; }
                else if (closed) { stat = "마감"; fc = Color.FromArgb(180, 30, 30); }
                else if (next.HasValue && next.Value.Date == d.Date) { stat = "접수중 ★"; fc = Color.FromArgb(0, 130, 60); }
                else if (d > _now.Date.AddDays(Math.Max(1, rules.MaxDay))) { stat = "아직(가능일 밖)"; fc = Color.FromArgb(120, 120, 120); }
                else { stat = "접수중"; fc = Color.FromArgb(0, 100, 180); }

                row.Cells[D_STAT].Value = stat;
                row.Cells[D_STAT].Style.ForeColor = fc;

                foreach (int col in new[] { D_NODEL, D_CUT })
                {
                    // Closed days lock the no-delivery and cutoff cells; the yellow colour marks
                    // the cells that can still be edited.
                    row.Cells[col].ReadOnly = closed || !_tablesOk;
                    row.Cells[col].Style.BackColor = closed ? Color.FromArgb(236, 236, 236) : Color.FromArgb(255, 255, 220);
                }
                // Hiding the drop-down button on closed days makes the locked cutoff look like
                // plain text.
                if (row.Cells[D_CUT] is DataGridViewComboBoxCell cb)
                    cb.DisplayStyle = closed ? DataGridViewComboBoxDisplayStyle.Nothing : DataGridViewComboBoxDisplayStyle.DropDownButton;

                // The memo stays editable even on closed days; only missing tables lock it.
                row.Cells[D_MEMO].ReadOnly = !_tablesOk;
                row.Cells[D_MEMO].Style.BackColor = Color.FromArgb(255, 255, 220);
            }

            // The header line shows the server time used for the search and the earliest open
            // delivery date with its deadline, or a warning when none was found.
            lblNow.Text = next == null
                ? $"지금(서버) {_now:M/d HH:mm}   ·   60일 안에 주문받을 배송일이 없습니다 (휴무 설정 확인)"
                : $"지금(서버) {_now:M/d HH:mm}   ·   가장 빠른 배송일 {next.Value.Month}/{next.Value.Day}({WebCutoff.Wd(next.Value)})" +
                  $"  마감 {WebCutoff.FmtDeadline(WebCutoff.Deadline(next.Value, rules), false)}";
        }

        /// <summary>
        /// Flags in checkbox order, '1' for checked (no delivery), using the same layout as
        /// NoDelWd.
        /// </summary>
        private string CurWd()
        {
            char[] w = new char[7];
            for (int i = 0; i < 7; i++) w[i] = chkWd[i].Checked ? '1' : '0';
            return new string(w);
        }

        private void Settings_Changed(object? sender, EventArgs e)
        {
            // Value changes made by code during a search or a bulk update are ignored here.
            if (_loading) return;
            _dirty = true;

            // 요일 휴무를 바꾸면 아직 마감되지 않은 날짜를 새 기본값으로 맞춘다 (마감된 날짜는 고치지 않는다)
            string wd = CurWd();
            // Only a weekday change moves existing rows. Rows whose flag still matched the old
            // default switch to the new default, while rows overridden by hand keep their flag.
            if (wd != _lastWd)
            {
                var oldR = new WebCutoffRules { NoDelWd = _lastWd };
                var newR = new WebCutoffRules { NoDelWd = wd };
                // Muting the handlers stops each cell assignment from firing CellValueChanged and
                // a full RecalcAll per row.
                _loading = true;
                foreach (DataGridViewRow row in dgv.Rows)
                {
                    WebCutoff.TryParseYmd(row.Cells[D_YMD].Value?.ToString() ?? "", out DateTime d);
                    bool wasDefault = Conversions.ToBoolean(row.Cells[D_NODEL].Value ?? false) ==
                                      WebCutoff.WeekdayNoDelivery(d, oldR);
                    // Closed rows are read-only after RecalcAll, so their saved no-delivery flag
                    // is left as it is.
                    if (wasDefault && !row.Cells[D_NODEL].ReadOnly)
                        row.Cells[D_NODEL].Value = WebCutoff.WeekdayNoDelivery(d, newR);
                }
                _loading = false;
                _lastWd = wd;
            }
            // Runs for every setting change, including the cutoff time and the day count, not only
            // weekday changes.
            RecalcAll();
        }

        // =====================================================================
        // 일자별 그리드
        // =====================================================================
        private void dgv_CurrentCellDirtyStateChanged(object? sender, EventArgs e)
        {
            // The checkbox and combo cells are committed at once, so CellValueChanged fires
            // without leaving the cell. The memo commits only when its edit ends.
            if (dgv.IsCurrentCellDirty && (dgv.CurrentCell.ColumnIndex == D_NODEL || dgv.CurrentCell.ColumnIndex == D_CUT))
                dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgv_CellValueChanged(object? sender, DataGridViewCellEventArgs e)
        {
            if (_loading || e.RowIndex < 0) return;
            if (e.ColumnIndex == D_NODEL || e.ColumnIndex == D_CUT || e.ColumnIndex == D_MEMO)
            {
                _dirty = true;
                // A memo edit does not affect deadlines or status, so it only marks the form
                // dirty.
                if (e.ColumnIndex != D_MEMO) RecalcAll();
            }
        }

        /// <summary>줄을 옮길 때마다 가맹점 목록을 다시 읽지 않도록 날짜가 같으면 기존 그리드를 그대로 둔다.</summary>
        private string _storeYmd = "";

        private void dgv_SelectionChanged(object? sender, EventArgs e)
        {
            // Row selection changes during a search are ignored, because ProSearch loads the store
            // list itself.
            if (_loading || dgv.CurrentRow == null) return;
            LoadStores(dgv.CurrentRow.Cells[D_YMD].Value?.ToString() ?? "");
        }

        /// <summary>
        /// 선택한 배송일의 가맹점 주문 현황 (미주문 먼저).
        /// 마감이 지난 배송일도 보여 준다.
        /// </summary>
        private void LoadStores(string ymd)
        {
            // The reload is skipped only when the date is the same and the grid already has rows,
            // so a date with an empty result is queried again. Callers clear _storeYmd to force a
            // reload.
            if (ymd == _storeYmd && dgvStore.Rows.Count > 0) return;   // 같은 배송일이면 다시 읽지 않는다
            _storeYmd = ymd;
            dgvStore.Rows.Clear();

            try
            {
                using var con = DbHelper.GetMainConnection();
                // The LEFT JOIN keeps every active store; stores with no junno_120 = 1 order for
                // the date get null totals. Unordered stores sort first, then by store code.
                var rows = con.Query<(string Cd, string? Nm, string? Tel, decimal? Hap, string? Upd)>(
                    "SELECT c.custcd_030, c.sangho_030, c.telno1_030, o.hap, o.upd FROM WJ030 c " +
                    "  LEFT JOIN (SELECT custcd_120 AS custcd, SUM(hap_120) AS hap, MAX(sys_update) AS upd FROM WJ120 " +
                    "              WHERE saup_120=@S AND ymd_120=@Y AND junno_120=1 GROUP BY custcd_120) o ON o.custcd=c.custcd_030 " +
                    " WHERE c.saup_030=@S AND " + StoreCond("c") + " AND ISNULL(c.stop_030,'')<>N'중단' " +
                    " ORDER BY CASE WHEN o.custcd IS NULL THEN 0 ELSE 1 END, c.custcd_030",
                    new { S = AppGlobals.SaupCd, Y = ymd }).AsList();

                int ordered = 0;
                foreach (var x in rows)
                {
                    // Any joined value means the store has an order row for that date.
                    bool ord = x.Upd != null || x.Hap != null;
                    if (ord) ordered++;
                    int i = dgvStore.Rows.Add(SS(x.Cd), SS(x.Nm), SS(x.Tel),
                        ord ? "주문" : "미주문",
                        ord ? (x.Hap ?? 0m).ToString("#,##0") : "",
                        ord ? SS(x.Upd) : "");
                    // Column 3 is the ordered/not-ordered column: blue for ordered, red for not
                    // ordered.
                    dgvStore.Rows[i].Cells[3].Style.ForeColor = ord ? Color.FromArgb(0, 100, 180) : Color.FromArgb(200, 30, 30);
                }

                WebCutoff.TryParseYmd(ymd, out DateTime d);
                // For example, with 40 stores and 28 ordered, it reports 28 ordered and 12 not
                // ordered.
                lblStatus.Text = $"  {d.Month}/{d.Day}({WebCutoff.Wd(d)}) 배송 — 가맹점 {rows.Count:#,##0}곳 중 주문 {ordered:#,##0} · 미주문 {rows.Count - ordered:#,##0}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN971.LoadStores", ex);
                lblStatus.Text = "  가맹점 현황을 읽지 못했습니다 : " + ex.Message;
            }
        }

        // =====================================================================
        // 저장
        // =====================================================================
        /// <summary>저장에 성공하면 true.</summary>
        private bool ProSave()
        {
            // Returning false here lets AskSaveIfDirty keep the form from closing or searching.
            if (!_tablesOk) { MessageBox.Show("웹주문 마감 표(FO500 / FO501)가 없어 저장할 수 없습니다.", Text); return false; }
            // Commits any cell still being edited, so a memo typed without leaving the cell is
            // saved too.
            dgv.EndEdit();

            int? cut = ParseCut(cboCut.Text);
            int? maxDay = ParseMaxDay();
            if (cut == null) { MessageBox.Show("마감시각을 고르세요 (22:00 ~ 24:00).", Text); cboCut.Focus(); return false; }
            if (maxDay == null) { MessageBox.Show("주문 가능 일수는 1 ~ 31 입니다.", Text); txtMaxDay.Focus(); return false; }
            // At least one weekday must stay a delivery day.
            if (chkWd.All(c => c.Checked)) { MessageBox.Show("모든 요일을 배송 안 함으로 할 수 없습니다.", Text); return false; }
            // Memos longer than 100 characters stop the whole save before anything is written.
            foreach (DataGridViewRow row in dgv.Rows)
                if (SS(row.Cells[D_MEMO].Value?.ToString()).Length > 100)
                {
                    MessageBox.Show($"{row.Cells[D_DAY].Value} 메모는 100자까지입니다.", Text);
                    return false;
                }
            if (MessageBox.Show(this, "저장 하겠습니까?" + Environment.NewLine +
                "(웹주문과 가맹점 주문등록에 바로 적용됩니다)", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return false;

            string wd = new string(chkWd.Select(c => c.Checked ? '1' : '0').ToArray());
            string saup = AppGlobals.SaupCd;
            string user = AppGlobals.EmpCd;

            try
            {
                Cursor = Cursors.WaitCursor;
                using var con = DbHelper.GetMainConnection();
                // The save uses a fresh server time, which may be later than the _now used on
                // screen, so a day can close between the search and the save.
                DateTime now = WebCutoff.DbNow(con);

                using var tx = con.BeginTransaction();

                // Updates FO500 for this business first and inserts only when no row was updated.
                if (con.Execute(
                    "UPDATE FO500 SET cuttm_500=@C, nodelwd_500=@W, maxday_500=@M, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_500=@S",
                    new { S = saup, C = cut!.Value, W = wd, M = maxDay!.Value, U = user }, tx) <= 0)
                {
                    con.Execute(
                        "INSERT INTO FO500 (saup_500, cuttm_500, nodelwd_500, maxday_500, sys_user, sys_insert, sys_update, sys_delete) " +
                        "VALUES (@S, @C, @W, @M, @U, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), @U)",
                        new { S = saup, C = cut.Value, W = wd, M = maxDay.Value, U = user }, tx);
                }

                // vn holds only the default cutoff. It is used to judge whether a date has closed
                // when no override applies.
                var vn = new WebCutoffRules { CutTm = cut.Value };              // 기본 마감시각만 든 규칙
                foreach (DataGridViewRow row in dgv.Rows)
                {
                    string ymd = row.Cells[D_YMD].Value?.ToString() ?? "";
                    WebCutoff.TryParseYmd(ymd, out DateTime d);
                    bool noDel = Conversions.ToBoolean(row.Cells[D_NODEL].Value ?? false);
                    int? ct = ParseCut(row.Cells[D_CUT].Value?.ToString());
                    string memo = SS(row.Cells[D_MEMO].Value?.ToString());
                    // The weekday default for this date, used both to write a new row's flag and
                    // to find rows that can be deleted.
                    int wDefault = WebCutoff.WeekdayNoDelivery(d, new WebCutoffRules { NoDelWd = wd }) ? 1 : 0;

                    // 이 날짜에 적용될 마감시각
                    var dr = new WebCutoffRules { CutTm = cut.Value };
                    // The date's own cutoff override, if there is one.
                    if (ct != null) dr.Exceptions[ymd] = (false, ct);

                    // A date is treated as closed only when the deadline has passed under both its
                    // own cutoff and the default one. If either deadline is still ahead, all its
                    // fields are written.
                    if (now >= WebCutoff.Deadline(d, dr) && now >= WebCutoff.Deadline(d, vn))
                    {
                        // 마감이 지난 날짜 — 메모만 고친다
                        if (con.Execute(
                                "UPDATE FO501 SET memo_501=@MM, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_501=@S AND delivymd_501=@Y AND ISNULL(memo_501,'')<>@MM",
                                new { S = saup, Y = ymd, MM = memo, U = user }, tx) <= 0 && memo.Length > 0)
                        {
                            // The memo UPDATE matches nothing either when no row exists or when
                            // the memo is unchanged, so this count is checked before inserting.
                            if (con.ExecuteScalar<int>("SELECT COUNT(*) FROM FO501 WHERE saup_501=@S AND delivymd_501=@Y",
                                new { S = saup, Y = ymd }, tx) == 0)
                            {
                                // 저장된 행이 없는 날짜 — 요일 기본값으로 메모만 남긴다
                                con.Execute(
                                    "INSERT INTO FO501 (saup_501, delivymd_501, nodel_501, cuttm_501, memo_501, sys_user, sys_insert, sys_update, sys_delete) " +
                                    "VALUES (@S, @Y, @N, NULL, @MM, @U, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), @U)",
                                    new { S = saup, Y = ymd, N = wDefault, MM = memo, U = user }, tx);
                            }
                        }
                        // Removes a closed date's row when it holds nothing beyond the weekday
                        // default: no cutoff and an empty memo.
                        con.Execute(
                            "DELETE FROM FO501 WHERE saup_501=@S AND delivymd_501=@Y AND nodel_501=@N AND cuttm_501 IS NULL AND ISNULL(memo_501,'')=''",
                            new { S = saup, Y = ymd, N = wDefault }, tx);
                        continue;
                    }

                    // 아직 마감 전(서버 시각 기준) — 기본 규칙과 같고 메모도 없으면 남겨 둘 값이 없으니 행을 없앤다
                    if (noDel == (wDefault == 1) && ct == null && memo.Length == 0)
                    {
                        // An open date that matches the defaults and has no memo keeps no FO501
                        // row, so it follows the base rules.
                        con.Execute("DELETE FROM FO501 WHERE saup_501=@S AND delivymd_501=@Y", new { S = saup, Y = ymd }, tx);
                        continue;
                    }

                    // Updates the date's row, or inserts one when none was updated. ct may be
                    // null, storing a no-delivery-only exception.
                    if (con.Execute(
                        "UPDATE FO501 SET nodel_501=@N, cuttm_501=@C, memo_501=@MM, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_501=@S AND delivymd_501=@Y",
                        new { S = saup, Y = ymd, N = noDel ? 1 : 0, C = ct, MM = memo, U = user }, tx) <= 0)
                        con.Execute(
                            "INSERT INTO FO501 (saup_501, delivymd_501, nodel_501, cuttm_501, memo_501, sys_user, sys_insert, sys_update, sys_delete) " +
                            "VALUES (@S, @Y, @N, @C, @MM, @U, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), @U)",
                            new { S = saup, Y = ymd, N = noDel ? 1 : 0, C = ct, MM = memo, U = user }, tx);
                }

                // Every FO500 and FO501 change becomes visible together. Any exception before this
                // point leaves the transaction uncommitted.
                tx.Commit();
                ErrorLogger.LogInfo("WEBCUTOFF", $"웹주문마감 저장 {Ym()} cut={cut} wd={wd} max={maxDay} by {user}");
                _dirty = false;
                _storeYmd = "";          // 가맹점 현황도 다시 읽는다
                // Searching again reloads from the DB with the new server time, so newly closed
                // days lock and _dirty stays false.
                ProSearch();             // 잠금이 반영된 값으로 다시 그린다
                MessageBox.Show("저장 되었습니다.", Text);
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN971.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
                return false;
            }
            finally { Cursor = Cursors.Default; }
        }

        // =====================================================================
        // 조회 년월 이동
        // =====================================================================
        private void MoveMonth(int delta)
        {
            // Unsaved edits are asked about first. Cancel, or a failed save, leaves the month
            // unchanged.
            if (!AskSaveIfDirty()) return;
            // When the year or month is invalid, the move starts from the current local month.
            // December + 1 rolls over to January of the next year.
            if (!WebCutoff.TryParseYmd(Ym() + "01", out DateTime d)) d = DateTime.Now;
            d = d.AddMonths(delta);
            txtYY.Text = d.ToString("yyyy");
            txtMM.Text = d.ToString("MM");
            _storeYmd = "";       // 달이 바뀌면 가맹점 현황도 다시 읽는다
            ProSearch();
        }

        // =====================================================================
        // 유틸
        // =====================================================================
        private static string SS(string? s) => (s ?? "").Trim();


        /// <summary>마감시각 콤보값 → 시각(HHMM int). 비어 있거나 「기본」이거나 맞지 않으면 null.</summary>
        private static int? ParseCut(string? s)
        {
            // Colons are removed first, so "22:30" becomes 2230. NOT_SET, empty text or any value
            // IsValidCutTm rejects gives null.
            s = SS(s).Replace(":", "");
            if (s.Length == 0 || s == NOT_SET) return null;
            return int.TryParse(s, out int t) && WebCutoff.IsValidCutTm(t) ? t : null;
        }

        private int? ParseMaxDay()
            => int.TryParse(SS(txtMaxDay.Text), out int d) && d >= 1 && d <= 31 ? d : null;

        /// <summary>마감시각 선택 목록 (22:00 ~ 24:00, 30분 간격)</summary>
        private static string[] CutChoices(bool withDefault)
        {
            var l = new List<string>();
            if (withDefault) l.Add(NOT_SET);
            // The step runs 2200 → 2230 → 2300 → 2330 → 2400 and then stops, giving five times, or
            // six entries when NOT_SET is listed first.
            for (int t = 2200; t <= 2400; t += t % 100 == 0 ? 30 : 70)   // HHMM 표기: 정시에서 +30, 30분에서 +70
                l.Add(WebCutoff.HhMm(t));
            return l.ToArray();
        }

        /// <summary>콤보에서 시각에 해당하는 칸을 고른다(목록에 없으면 추가한다)</summary>
        private static void SelectCut(ComboBox cbo, int t)
        {
            string s = WebCutoff.HhMm(t);
            int i = cbo.Items.IndexOf(s);
            // Appends a value that is not in the list, so it can be selected.
            if (i < 0) { cbo.Items.Add(s); i = cbo.Items.Count - 1; }
            cbo.SelectedIndex = i;
        }

        // =====================================================================
        // 창 위치 / 분할 위치 기억
        // =====================================================================
        private void SaveSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                // While maximized or minimized, RestoreBounds is stored, so the next open uses the
                // normal window size.
                var b = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
                key.SetValue("FORM_LEFT", b.Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", b.Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", b.Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", b.Height, RegistryValueKind.DWord);
                key.SetValue("SPLIT", split.SplitterDistance, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Missing values fall back to 30, 30, 1240 and 720, and the size is never restored
                // smaller than MinimumSize.
                SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 30)),
                    Conversions.ToInteger(key.GetValue("FORM_TOP", 30)),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1240)), MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 720)), MinimumSize.Height));
                int sp = Conversions.ToInteger(key.GetValue("SPLIT", 690));
                // The saved splitter is used only when it leaves more than 200 px on each side;
                // otherwise the value set in Load is kept.
                if (sp > 200 && sp < Width - 200) split.SplitterDistance = sp;
            }
            catch { }
        }


    }
}
