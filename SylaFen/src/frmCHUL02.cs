/*
 * Lists the customers that have sales records on one chosen day, filtered by an optional sales
 * department and a customer-code range, and shows their registration details in a grid with a
 * checkbox per row. ProSearch fills the grid, and the check handlers keep the status bar's totals
 * current. DoPrint raises a print counter for each checked customer on that day before passing the
 * grid to the print helper, and DoExcel exports the same grid. Every control is built in code, and
 * assigning a control to its property is also what attaches its event handlers. Window position
 * and size are saved to and restored from a per-user registry key.
 */
#nullable disable
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Win32;
using Popbill;

namespace SylaFen
{
    /// <summary>
    /// 매출일보 (FrmCHUL02)
    /// 매출일(wj120), 부서/거래처 범위 → 거래처 기본정보(wj030 JOIN)
    /// 인쇄 시 wj1201.prtcnt_1201 +1
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmCHUL02 : Form
    {
        /// <summary>
        /// Per-user registry key holding the window bounds; SaveSettings writes it and
        /// RestoreSettings reads it.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL02";
        /// <summary>
        /// Stays false until Shown fires, so Resize events raised during construction and by
        /// RestoreSettings' SetBounds in Load do not write bounds back before the user sees the
        /// window.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Index of the checkbox column, which InitializeComponent_Impl adds first; DoPrint also
        /// assumes the customer code sits right after it at index 1.
        /// </summary>
        private const int COL_CHK = 0;

        /// <summary>
        /// Static, so every instance of the form shares these two fonts and the styling helpers can
        /// use them.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont  = new Font("굴림", 10f, FontStyle.Bold);   // 데이터/입력 공통

        /// <summary>
        /// InitializeComponent is empty, so InitializeComponent_Impl builds everything; its
        /// property assignments hook the control handlers before the form-level events below are
        /// subscribed.
        /// </summary>
        public frmCHUL02()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load   += Form_Load;
            Shown  += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object? sender, EventArgs e)
        {
            // Bounds are restored first, then the department list is filled, then the date boxes
            // get today's date, all before the window first appears.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object? sender, EventArgs e)
        {
            // Setting the flag here lets later Resize events persist the bounds.
            _formShown = true;
            txtYY.Focus();
            txtYY.SelectAll();
        }

        private void Form_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // Bounds are skipped while minimized so the minimized placement is not stored as the
            // next starting size.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL02");
        }

        private void Form_Resize(object? sender, EventArgs e)
        {
            // Writes the registry on every size change once the form is shown, except while
            // minimized.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // These keys are caught before the focused control sees them, and returning true
            // consumes them; any other key, including the F1 used by the customer boxes, falls
            // through to normal handling.
            switch (keyData)
            {
                case Keys.F6:  ProSearch();  return true;
                case Keys.F9:  DoPrint();    return true;
                case Keys.F10: DoExcel();    return true;
                case Keys.Escape: Close();   return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ═════════════════════════════════════════════
        //  초기화 / 데이터 로드
        // ═════════════════════════════════════════════

        // 매출일 기본값 = 오늘
        private void InitDefaults()
        {
            // The "MM" and "dd" formats keep leading zeros, giving the four, two and two digit
            // form that SaleYmd joins into eight characters.
            DateTime now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        private void LoadCombos()
        {
            cboBuse.Items.Clear();
            // A blank first entry means "all departments"; CodeOf returns an empty code for it, so
            // no department condition is added to the search.
            cboBuse.Items.Add("");   // 전체
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Only WJ010 rows of type 'P' for the current business code are read; the tuple is
                // filled by column position, code first and name second.
                var rows = conn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd });
                // Each item is "code name" so CodeOf can recover the code by cutting at the first
                // space.
                foreach (var (code, name) in rows)
                    cboBuse.Items.Add($"{code} {name}".Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL02.LoadCombos", ex); }
            // Starts on the blank entry so the first search is unfiltered by department.
            cboBuse.SelectedIndex = 0;
        }

        // ═════════════════════════════════════════════
        //  날짜 핸들러
        // ═════════════════════════════════════════════

        private void date_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter moves focus year, month, day, then on to the start-customer box; suppressing
            // the key press stops the Enter being passed on as a character.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            TextBox?[] fields = { txtYY, txtMM, txtDD };
            // IndexOf compares references, so a sender that is not one of the three date boxes
            // gives -1 and falls through to the start-customer branch.
            int idx = Array.IndexOf(fields, sender);
            if (idx >= 0 && idx < fields.Length - 1)
            {
                fields[idx + 1]!.Focus();
                fields[idx + 1]!.SelectAll();
            }
            else
            {
                txtStCust.Focus();
            }
        }

        private void date_Enter(object? sender, EventArgs e)
        {
            // SelectAll is queued with BeginInvoke so it runs after the current focus change
            // finishes and selects the whole field.
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void btnCal_Click(object? sender, EventArgs e)
        {
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        // ═════════════════════════════════════════════
        //  거래처 검색 핸들러
        // ═════════════════════════════════════════════

        private void txtStCust_TextChanged(object? sender, EventArgs e)
        {
            // Emptying the name also empties the read-only code beside it, so a cleared box stops
            // filtering by the customer picked earlier.
            if (txtStCust.Text.Trim().Length == 0) txtStCode.Text = "";
        }

        private void txtEdCust_TextChanged(object? sender, EventArgs e)
        {
            if (txtEdCust.Text.Trim().Length == 0) txtEdCode.Text = "";
        }

        private void txtStCust_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter and F1 both open the customer search; F1 is also marked Handled.
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                DoCustSearch(isStart: true);
            }
            else if (e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoCustSearch(isStart: true);
            }
        }

        private void txtEdCust_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                DoCustSearch(isStart: false);
            }
            else if (e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoCustSearch(isStart: false);
            }
        }

        private void btnPickSt_Click(object? sender, EventArgs e) => DoCustSearch(isStart: true);
        private void btnPickEd_Click(object? sender, EventArgs e) => DoCustSearch(isStart: false);

        private void DoCustSearch(bool isStart)
        {
            // The typed name is the search keyword; an empty box only takes focus back without
            // searching.
            TextBox target = isStart ? txtStCust : txtEdCust;
            string keyword = (target.Text ?? "").Trim();
            if (keyword.Length == 0) { target.Focus(); return; }
            try
            {
                var r = CustSearchHelper.Search(keyword, "매출처", owner: this);
                // A null result means nothing was chosen, and both code and name stay as they
                // were.
                if (r == null) return;
                // Picking the start customer also copies it into the end fields, so the range
                // defaults to that single customer; picking the end customer changes only the end.
                // The code is set before the name, and the TextChanged handler clears a code only
                // when the name is blank, so the pair stays together.
                if (isStart) { txtStCode.Text = r.CustCd; txtStCust.Text = r.Sangho; txtEdCode.Text = r.CustCd; txtEdCust.Text = r.Sangho; }
                else         { txtEdCode.Text = r.CustCd; txtEdCust.Text = r.Sangho; }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL02.DoCustSearch", ex); }
        }

        // ═════════════════════════════════════════════
        //  조회
        // ═════════════════════════════════════════════

        private void ProSearch()
        {
            // SaleYmd pads each part and IsYmd8 then demands a real calendar date, so month 13 or
            // day 32 stops the search here with focus on the year.
            string saleYmd = SaleYmd();
            if (!IsYmd8(saleYmd))
            {
                MessageBox.Show("매출일자를 확인하세요.", Text);
                txtYY.Focus(); return;
            }

            // Codes come only from the read-only code boxes, which only a customer search fills,
            // so typed but unsearched names do not filter.
            string stCust = SS(txtStCode.Text);
            string edCust = SS(txtEdCode.Text);
            // With no end customer, this high string stands in as the BETWEEN upper bound so the
            // range runs upward from the start code; an empty start code works as the lower bound
            // "".
            if (edCust.Length == 0) edCust = "ZZZZZZZZZZ";
            // The department code is the text before the first space of the selected item, or ""
            // for the blank entry.
            string buse = CodeOf(cboBuse);

            try
            {
                Cursor = Cursors.WaitCursor;
                // Rows are cleared before querying, so a failed query leaves the grid empty rather
                // than showing the previous day's list.
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                using var conn = DbHelper.GetMainConnection();

                // The department condition is added to the SQL only when a department is chosen.
                string buseCond = buse.Length > 0 ? " AND b.buse_030=@buse" : "";
                // DISTINCT keeps one grid row per customer even when WJ120 holds several rows for
                // that customer on the day; both tables are limited to the current business code
                // and rows are ordered by customer code.
                string sql =
                    "SELECT DISTINCT a.custcd_120 AS custcd, b.sangho_030 AS sangho, b.name_030 AS name, " +
                        "b.upte_030 AS upte, b.jong_030 AS jong " +
                    "FROM WJ120 a INNER JOIN WJ030 b ON b.custcd_030 = a.custcd_120 " +
                    "WHERE a.saup_120=@S AND b.saup_030=@S AND a.ymd_120=@Y " +
                        "AND a.custcd_120 BETWEEN @ST AND @ED" + buseCond +
                    " ORDER BY a.custcd_120 ASC";

                int cnt = 0;
                foreach (var r in conn.Query<CustRow>(sql,
                    new { S = AppGlobals.SaupCd, Y = saleYmd, ST = stCust, ED = edCust, buse }))
                {
                    // Values are added in column order, and every customer starts checked so
                    // printing right after a search covers all of them.
                    dgv.Rows.Add(new object[]
                    {
                        true,                 // chk
                        SS(r.custcd),         // 코드
                        SS(r.sangho),         // 상호
                        SS(r.name),           // 대표자
                        SS(r.upte),           // 업태
                        SS(r.jong),           // 종목
                    });
                    cnt++;
                }

                // The status line is refreshed before the no-data message, so it already reads
                // zero when that message shows.
                UpdateStatus(cnt);
                if (cnt == 0)
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHUL02.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs on success and on error alike, so layout is resumed and the wait cursor is
                // always cleared.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        private void UpdateStatus(int total)
        {
            // The checked count is read from the grid while the total is supplied by the caller;
            // counts use thousands separators, so 1234 shows as "1,234", and the date comes from
            // the current date boxes.
            int chk = CheckedCount();
            lblStatus.Text = $"  전체 {total:#,##0}개   /   선택 {chk:#,##0}개   /   매출일 {FmtYmd(SaleYmd())}";
        }

        private int CheckedCount()
        {
            int n = 0;
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow) continue;
                // A cell with no value counts as unchecked.
                if (Convert.ToBoolean(row.Cells[COL_CHK].Value ?? false)) n++;
            }
            return n;
        }

        // ═════════════════════════════════════════════
        //  체크 컬럼 핸들러
        // ═════════════════════════════════════════════

        private void dgv_CellContentClick(object? sender, DataGridViewCellEventArgs e)
        {
            // Commits a checkbox click at once so its value changes without leaving the cell,
            // which then raises CellValueChanged.
            if (e.RowIndex < 0 || e.ColumnIndex != COL_CHK) return;
            dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgv_CurrentCellDirtyStateChanged(object? sender, EventArgs e)
        {
            // Covers toggles that dirty the cell without a content click, such as the space bar,
            // by committing them straight away as well.
            if (dgv.IsCurrentCellDirty && dgv.CurrentCell != null
                && dgv.CurrentCell.ColumnIndex == COL_CHK)
                dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgv_CellValueChanged(object? sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != COL_CHK) return;
            // Refreshes the selected count after each committed checkbox change; Rows.Count is the
            // total because the grid has no new-row placeholder.
            UpdateStatus(dgv.Rows.Count);
        }

        // ═════════════════════════════════════════════
        //  전체선택 / 전체취소
        // ═════════════════════════════════════════════

        private void btnCheckAll_Click(object? sender, EventArgs e)  => SetAllChecks(true);
        private void btnCheckNone_Click(object? sender, EventArgs e) => SetAllChecks(false);

        /// <summary>
        /// Each assignment raises CellValueChanged, which refreshes the status per row; the final
        /// call still updates it when the grid is empty.
        /// </summary>
        private void SetAllChecks(bool state)
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow) continue;
                row.Cells[COL_CHK].Value = state;
            }
            UpdateStatus(dgv.Rows.Count);
        }

        // ═════════════════════════════════════════════
        //  인쇄 (prtcnt_1201 +1)
        // ═════════════════════════════════════════════

        private void DoPrint()
        {
            // Two guards: nothing to print, then nothing checked.
            if (dgv.Rows.Count == 0)
            { MessageBox.Show("출력할 자료가 없습니다.", Text); return; }

            if (CheckedCount() == 0)
            { MessageBox.Show("출력할 거래처를 선택하세요.", Text); return; }

            // 1) prtcnt_1201 +1 (선택된 거래처만)
            string saleYmd = SaleYmd();
            // Counts UPDATE statements that ran without throwing, whether or not they matched a
            // WJ1201 row.
            int updated = 0;
            try
            {
                Cursor = Cursors.WaitCursor;
                // One connection serves every update, but each update stands alone with no
                // transaction, so one customer's failure is logged and the rest still run.
                using var conn = DbHelper.GetMainConnection();

                foreach (DataGridViewRow row in dgv.Rows)
                {
                    if (row.IsNewRow) continue;
                    if (!Convert.ToBoolean(row.Cells[COL_CHK].Value ?? false)) continue;
                    // The customer code is read from column 1, the code column; rows with an empty
                    // code are skipped.
                    string custcd = SS(Convert.ToString(row.Cells[1].Value));
                    if (custcd.Length == 0) continue;

                    try
                    {
                        // ISNULL turns a missing count into 0, so the first print sets it to 1;
                        // rows are matched by the day and customer code.
                        conn.Execute(
                            "UPDATE WJ1201 SET prtcnt_1201 = ISNULL(prtcnt_1201,0) + 1 " +
                            "WHERE ymd_1201=@Y AND custcd_1201=@C",
                            new { Y = saleYmd, C = custcd });
                        updated++;
                    }
                    catch (Exception exUpd)
                    {
                        ErrorLogger.Log("frmCHUL02.DoPrint.update", exUpd);
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch handles errors outside the per-row catch, such as opening the
                // connection; even then printing below still goes ahead.
                ErrorLogger.Log("frmCHUL02.DoPrint", ex);
                MessageBox.Show("발행 처리 오류: " + ex.Message, Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            // Printing follows the counter step whatever its outcome, and the status line is
            // rebuilt before the issued count is appended, because UpdateStatus replaces the whole
            // text.
            GridReportHelper.PrintGrid(this, dgv, "매출일보 " + FmtYmd(saleYmd));
            UpdateStatus(dgv.Rows.Count);
            lblStatus.Text += $"   /   발행 {updated:#,##0}개";
        }

        private void DoExcel()
        {
            if (dgv.Rows.Count == 0)
            { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            // The export title takes its date from the date boxes at the moment of export.
            GridReportHelper.ExcelExport(this, dgv, "매출일보 " + FmtYmd(SaleYmd()));
        }

        // ═════════════════════════════════════════════
        //  버튼 핸들러 (designer 가 호출하는 이름)
        // ═════════════════════════════════════════════

        private void btnSearch_Click(object? sender, EventArgs e)   => ProSearch();
        private void btnPrint_Click(object? sender, EventArgs e)    => DoPrint();
        private void btnExcel_Click(object? sender, EventArgs e)    => DoExcel();
        /// <summary>
        /// Opens the shared printer setup dialog with this form as owner.
        /// </summary>
        private void btnSettings_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e)    => Close();

        // ═════════════════════════════════════════════
        //  유틸
        // ═════════════════════════════════════════════

        private string SaleYmd()
        {
            // Each part is trimmed and left-padded with zeros, so a month typed as "3" becomes
            // "03" and a two-digit year such as "24" becomes "0024"; the result is always at least
            // eight characters but only IsYmd8 checks its content.
            return txtYY.Text.Trim().PadLeft(4, '0')
                 + txtMM.Text.Trim().PadLeft(2, '0')
                 + txtDD.Text.Trim().PadLeft(2, '0');
        }

        /// <summary>
        /// Returns the item text up to its first space, for example "P01 Sales" gives "P01"; text
        /// without a space is returned whole and blank text gives "". Since the text is trimmed
        /// first, a space can never be at index 0.
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int sp = t.IndexOf(' ');
            return (sp > 0 ? t.Substring(0, sp) : t).Trim();
        }

        /// <summary>
        /// Turns null into "" and trims, so the code can compare lengths without null checks.
        /// </summary>
        private static string SS(string? s) => (s ?? "").Trim();

        /// <summary>
        /// Exact "yyyyMMdd" parsing with the invariant culture: null, wrong length, non-digits or
        /// an impossible day such as the 31st of a 30-day month all return false.
        /// </summary>
        private static bool IsYmd8(string? s)
            => DateTime.TryParseExact(s, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);

        /// <summary>
        /// Drops the century and adds dashes, so an eight-digit "yyyyMMdd" string becomes
        /// "yy-MM-dd"; null gives "" and anything shorter than eight characters comes back
        /// unchanged.
        /// </summary>
        private static string FmtYmd(string? ymd)
        {
            if (ymd == null || ymd.Length < 8) return ymd ?? "";
            return ymd.Substring(2, 2) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it if it is missing; the four bounds are stored as
        /// DWORDs, and any registry error is swallowed so closing or resizing never fails.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                using RegistryKey? k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (k == null) return;
                k.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                k.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// With no key saved, the designer size of 1100 by 680 stays. A missing value falls back to
        /// its default here, and width and height are raised to at least MinimumSize, so a stored
        /// width of 800 comes back as 980; the position is not checked against the screen.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using RegistryKey? k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (k == null) return;
                SetBounds(
                    Convert.ToInt32(k.GetValue("FORM_LEFT",   30)),
                    Convert.ToInt32(k.GetValue("FORM_TOP",    30)),
                    Math.Max(Convert.ToInt32(k.GetValue("FORM_WIDTH",  1100)), MinimumSize.Width),
                    Math.Max(Convert.ToInt32(k.GetValue("FORM_HEIGHT", 680)),  MinimumSize.Height)
                );
            }
            catch { }
        }

        // ═════════════════════════════════════════════════
        //  UI 생성  (Designer 파일이 비어있으므로 코드로 생성)
        // ═════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // Each control assignment goes through a property whose setter attaches that control's
            // handlers, so this is where the events are wired.
            tsMain       = new ToolStrip();
            btnSearch    = new ToolStripButton();
            btnCheckAll  = new ToolStripButton();
            btnCheckNone = new ToolStripButton();
            btnPrint     = new ToolStripButton();
            btnExcel     = new ToolStripButton();
            btnSettings  = new ToolStripButton();
            btnClose     = new ToolStripButton();
            pnlSearch    = new Panel();
            txtYY        = new TextBox();
            txtMM        = new TextBox();
            txtDD        = new TextBox();
            btnCal       = new Button();
            cboBuse      = new ComboBox();
            txtStCode    = new TextBox();
            txtStCust    = new TextBox();
            btnPickSt    = new Button();
            txtEdCode    = new TextBox();
            txtEdCust    = new TextBox();
            btnPickEd    = new Button();
            dgv          = new DataGridView();
            stBar        = new StatusStrip();
            lblStatus    = new ToolStripStatusLabel();
            SuspendLayout();

            Text = "매출일보";
            // This Tag is the same key Form_FormClosed passes to RemoveMenuTab.
            Tag  = "FRMCHUL02";
            BackColor     = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize   = new Size(980, 560);
            KeyPreview    = true;
            Size          = new Size(1100, 680);

            // ── ToolStrip ────────────────────────────────
            tsMain.BackColor  = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle  = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // The renderer paints the strip's background and border in the same navy as BackColor,
            // which gives a flat bar.
            tsMain.Renderer   = new DarkRenderer();

            // Every icon is a white letter drawn at run time by Ic.
            SetTsBtn(btnSearch,   "조회(F6);",  Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnCheckAll, "전체선택",    Ic("A"), Color.FromArgb(70, 90, 130));
            SetTsBtn(btnCheckNone,"전체취소",    Ic("N"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnPrint,    "인쇄(F9)",    Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,    "엑셀",        Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings, "설정",        Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose,    "종료(ESC)",   Ic("X"), Color.FromArgb(140, 30, 30));

            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch,
                new ToolStripSeparator(),
                btnCheckAll, btnCheckNone,
                new ToolStripSeparator(),
                btnPrint, btnExcel,
                new ToolStripSeparator(),
                btnSettings, btnClose
            });

            // ── 검색패널 (높이 48) ────────────────────────
            pnlSearch.Dock = DockStyle.Top;
            // Header labels sit at y 1 with height 22 and the inputs at y 23 with height 24, so 48
            // pixels hold both rows.
            pnlSearch.Height = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            // 1행: 매출일(은회색 레이블) + 날짜텀
            AddHdr(pnlSearch, "매출일", 2, 1, 150);

            // The year, month and day boxes are placed edge to edge, 2 to 50, 50 to 84 and 84 to
            // 118, and the calendar button starts at 120.
            StyleNum(txtYY, 2, 23, 48); StyleNum(txtMM, 50, 23, 34); StyleNum(txtDD, 84, 23, 34);
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            txtDD.TextAlign = HorizontalAlignment.Center;
            StyleCalBtn(btnCal, 120, 23);

            // 영업부서
            AddHdr(pnlSearch, "영업부서", 152, 1, 150);
            StyleCbo(cboBuse, 152, 23, 150);

            // 매출처: 코드(readonly) + 상호 + 🔍
            AddHdr(pnlSearch, "매출처", 302, 1, 522);
            // The 522-wide customer header over 302 to 824 spans start name 302 to 452, start code
            // 452 to 522, its search button 522 to 556, the "~" 556 to 570, end name 570 to 720,
            // end code 720 to 790 and its button 790 to 824.
            StyleCode(txtStCode, 452, 23, 70);
            // The name boxes switch the input method to Hangul so customer names can be typed in
            // Korean directly.
            StyleName(txtStCust, 302, 23, 150); txtStCust.ImeMode = ImeMode.Hangul;
            StylePickBtn(btnPickSt, 522, 23);

            // '~' 구분자
            pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(556, 23), Size = new Size(14, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });

            StyleCode(txtEdCode, 720, 23, 70);
            StyleName(txtEdCust, 570, 23, 150); txtEdCust.ImeMode = ImeMode.Hangul;
            StylePickBtn(btnPickEd, 790, 23);

            pnlSearch.Controls.AddRange(new Control[]
                { txtYY,txtMM,txtDD,btnCal,
                  cboBuse,
                  txtStCode,txtStCust,btnPickSt,
                  txtEdCode,txtEdCust,btnPickEd });

            // ── 그리드 ────────────────────────────────────
            ConfigGrid(dgv, rowH: 24);
            dgv.Dock = DockStyle.Fill;

            // Added before the text columns so its index equals COL_CHK.
            var chkCol = new DataGridViewCheckBoxColumn
            {
                HeaderText = "출력", Width = 50, Name = "colChk",
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            chkCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.Columns.Add(chkCol);

            // Columns follow the order of the values ProSearch adds per row, with the code at
            // index 1 as DoPrint expects.
            dgv.Columns.Add(NewCol("코드",   100, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호",   230, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("대표자", 120, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("업태",   180, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("종목",   180, ContentAlignment.MiddleLeft));

            dgv.DefaultCellStyle.ForeColor = Color.Black;

            // 체크박스 컬럼만 편집 가능, 나머지는 readOnly
            dgv.ReadOnly = false;
            // Sorting is turned off for every column so rows keep the code order from the query,
            // and only the checkbox column can be edited.
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                col.SortMode  = DataGridViewColumnSortMode.NotSortable;
                col.ReadOnly  = col.Index != COL_CHK;
            }

            // ── 상태바 ────────────────────────────────────
            stBar.BackColor    = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip   = false;

            lblStatus.ForeColor = Color.White;
            lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize  = true;
            lblStatus.Spring    = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;

            stBar.Items.Add(lblStatus);

            // ── 폼에 추가 ────────────────────────────────
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // 날짜 자동 숫자 포맷 + 4↔2↔2 자동 이동
            DateInputFormatter.AttachYY(txtYY);
            DateInputFormatter.AttachMM(txtMM);
            DateInputFormatter.AttachDD(txtDD);

            // Layout is resumed without an immediate pass, and PerformLayout then applies the
            // docking once with every control in place.
            ResumeLayout(false);
            PerformLayout();
        }

        // ── Grid 설정 ────────────────────────────────────
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor               = Color.White;
            g.BorderStyle                   = BorderStyle.None;
            g.RowHeadersVisible             = false;
            g.AllowUserToAddRows            = false;
            g.AllowUserToDeleteRows         = false;
            g.SelectionMode                 = DataGridViewSelectionMode.CellSelect;
            g.MultiSelect                   = false;
            g.Font                          = new Font("굴림", 10, FontStyle.Bold);
            g.GridColor                     = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode           = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles     = false;
            g.ColumnHeadersHeight           = 28;
            g.RowTemplate.Height            = rowH;

            DataGridViewCellStyle h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = Color.FromArgb(51, 68, 100);
            h.ForeColor = Color.White;
            h.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            h.Alignment = DataGridViewContentAlignment.MiddleCenter;

            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>
        /// Only MiddleCenter and MiddleRight map to their grid alignments; any other
        /// ContentAlignment becomes MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width,
                                                  ContentAlignment align)
        {
            var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            DataGridViewContentAlignment da = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) da = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight) da = DataGridViewContentAlignment.MiddleRight;
            c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black };
            return c;
        }

        // ── 스타일 헬퍼 ──────────────────────────────────
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text, Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // The width is the measured text width plus 14 pixels of padding, at a fixed height of
            // 20.
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        // 회색 라벨, 가운데 정렬
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // Unlike AddLbl, the caller sets the width, so a header can span the inputs under it.
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.White;
            tb.TextAlign   = HorizontalAlignment.Left;
        }

        // 코드칸 전용 스타일 — 읽기전용(ReadOnly)
        private static void StyleCode(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.FromArgb(235, 235, 235);
            tb.TextAlign   = HorizontalAlignment.Left;
            // Read-only, so a code changes only through DoCustSearch or by being cleared when its
            // name box is emptied.
            tb.ReadOnly    = true;
        }

        private static void StyleName(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.White;
        }

        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font          = _tbFont;
            // DropDownList limits the text to the listed items, so CodeOf always sees either blank
            // or a "code name" entry.
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private static void StyleCalBtn(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 26); b.Text = "📅";
            b.FlatStyle   = FlatStyle.Flat;
            b.BackColor   = Color.FromArgb(60, 80, 120);
            b.ForeColor   = Color.White;
            b.Font        = new Font("Segoe UI Symbol", 10f);
            b.Cursor      = Cursors.Hand;
            // Taken out of the tab order so Tab moves between the input boxes and skips the icon
            // buttons.
            b.TabStop     = false;
            b.FlatAppearance.BorderSize = 0;
        }

        private static void StylePickBtn(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 26); b.Text = "🔍";
            b.FlatStyle   = FlatStyle.Flat;
            b.BackColor   = Color.FromArgb(60, 80, 120);
            b.ForeColor   = Color.White;
            b.Font        = new Font("Segoe UI Symbol", 10f);
            b.Cursor      = Cursors.Hand;
            b.TabStop     = false;
            b.FlatAppearance.BorderSize = 0;
        }

        private static void SetTsBtn(ToolStripButton b, string txt,
                                     Image icon, Color bg)
        {
            b.Text      = txt;
            // AutoSize is off so every button keeps the same 96 by 32 size whatever its label.
            b.AutoSize  = false;
            b.Size      = new Size(96, 32);
            b.Image     = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign  = ContentAlignment.MiddleRight;
            b.BackColor  = bg;
            b.ForeColor  = Color.White;
            b.Font       = new Font("굴림", 10, FontStyle.Bold);
            b.Padding    = new Padding(4, 0, 6, 0);
        }

        private static Image Ic(string letter)
        {
            const int S = 20;
            // The 20 by 20 bitmap matches the tool strip's ImageScalingSize, so it is drawn
            // without scaling; it is returned to be kept by the button.
            var bmp = new Bitmap(S, S);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode     = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var font = new Font("굴림", 10, FontStyle.Bold);
            using var sf   = new StringFormat
            {
                Alignment     = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
            g.DrawString(letter, font, Brushes.White,
                         new RectangleF(0, 0, S, S), sf);
            return bmp;
        }

        // ── Controls ─────────────────────────────────────
        private ToolStrip    _tsMain;
        private ToolStripButton _btnSearch, _btnCheckAll, _btnCheckNone, _btnPrint, _btnExcel, _btnSettings, _btnClose;
        private ToolStrip    tsMain
        { get => _tsMain; set => _tsMain = value; }
        /// <summary>
        /// Each setter detaches the handler from the control it replaces and attaches it to the new
        /// one, so reassigning a control moves the subscription instead of adding a second one.
        /// </summary>
        private ToolStripButton btnSearch   { get => _btnSearch;   set { if (_btnSearch!=null) _btnSearch.Click -= new EventHandler(this.btnSearch_Click); _btnSearch=value; if (_btnSearch!=null) _btnSearch.Click += new EventHandler(this.btnSearch_Click); } }
        private ToolStripButton btnCheckAll  { get => _btnCheckAll;  set { if (_btnCheckAll!=null) _btnCheckAll.Click -= new EventHandler(this.btnCheckAll_Click); _btnCheckAll=value; if (_btnCheckAll!=null) _btnCheckAll.Click += new EventHandler(this.btnCheckAll_Click); } }
        private ToolStripButton btnCheckNone { get => _btnCheckNone; set { if (_btnCheckNone!=null) _btnCheckNone.Click -= new EventHandler(this.btnCheckNone_Click); _btnCheckNone=value; if (_btnCheckNone!=null) _btnCheckNone.Click += new EventHandler(this.btnCheckNone_Click); } }
        private ToolStripButton btnPrint    { get => _btnPrint;    set { if (_btnPrint!=null) _btnPrint.Click -= new EventHandler(this.btnPrint_Click); _btnPrint=value; if (_btnPrint!=null) _btnPrint.Click += new EventHandler(this.btnPrint_Click); } }
        private ToolStripButton btnExcel    { get => _btnExcel;    set { if (_btnExcel!=null) _btnExcel.Click -= new EventHandler(this.btnExcel_Click); _btnExcel=value; if (_btnExcel!=null) _btnExcel.Click += new EventHandler(this.btnExcel_Click); } }
        private ToolStripButton btnSettings { get => _btnSettings; set { if (_btnSettings!=null) _btnSettings.Click -= new EventHandler(this.btnSettings_Click); _btnSettings=value; if (_btnSettings!=null) _btnSettings.Click += new EventHandler(this.btnSettings_Click); } }
        private ToolStripButton btnClose    { get => _btnClose;    set { if (_btnClose!=null) _btnClose.Click -= new EventHandler(this.btnClose_Click); _btnClose=value; if (_btnClose!=null) _btnClose.Click += new EventHandler(this.btnClose_Click); } }

        private TextBox _txtYY, _txtMM, _txtDD;
        /// <summary>
        /// All three date boxes share the same KeyDown and Enter handlers, which tell them apart by
        /// sender.
        /// </summary>
        private TextBox txtYY { get => _txtYY; set { if (_txtYY!=null) { _txtYY.KeyDown -= new KeyEventHandler(this.date_KeyDown); _txtYY.Enter -= new EventHandler(this.date_Enter); } _txtYY=value; if (_txtYY!=null) { _txtYY.KeyDown += new KeyEventHandler(this.date_KeyDown); _txtYY.Enter += new EventHandler(this.date_Enter); } } }
        private TextBox txtMM { get => _txtMM; set { if (_txtMM!=null) { _txtMM.KeyDown -= new KeyEventHandler(this.date_KeyDown); _txtMM.Enter -= new EventHandler(this.date_Enter); } _txtMM=value; if (_txtMM!=null) { _txtMM.KeyDown += new KeyEventHandler(this.date_KeyDown); _txtMM.Enter += new EventHandler(this.date_Enter); } } }
        private TextBox txtDD { get => _txtDD; set { if (_txtDD!=null) { _txtDD.KeyDown -= new KeyEventHandler(this.date_KeyDown); _txtDD.Enter -= new EventHandler(this.date_Enter); } _txtDD=value; if (_txtDD!=null) { _txtDD.KeyDown += new KeyEventHandler(this.date_KeyDown); _txtDD.Enter += new EventHandler(this.date_Enter); } } }

        private Button _btnCal;
        private Button btnCal { get => _btnCal; set { if (_btnCal!=null) _btnCal.Click -= new EventHandler(this.btnCal_Click); _btnCal=value; if (_btnCal!=null) _btnCal.Click += new EventHandler(this.btnCal_Click); } }

        private ComboBox _cboBuse;
        /// <summary>
        /// No handlers are attached; the department is read only when a search runs.
        /// </summary>
        private ComboBox cboBuse { get => _cboBuse; set => _cboBuse = value; }

        private TextBox _txtStCode, _txtStCust;
        /// <summary>
        /// The code boxes have no handlers of their own; the name box setters below carry the
        /// TextChanged that clears them.
        /// </summary>
        private TextBox txtStCode { get => _txtStCode; set => _txtStCode = value; }
        private TextBox txtStCust { get => _txtStCust; set { if (_txtStCust!=null) { _txtStCust.TextChanged -= new EventHandler(this.txtStCust_TextChanged); _txtStCust.KeyDown -= new KeyEventHandler(this.txtStCust_KeyDown); } _txtStCust=value; if (_txtStCust!=null) { _txtStCust.TextChanged += new EventHandler(this.txtStCust_TextChanged); _txtStCust.KeyDown += new KeyEventHandler(this.txtStCust_KeyDown); } } }

        private Button _btnPickSt;
        private Button btnPickSt { get => _btnPickSt; set { if (_btnPickSt!=null) _btnPickSt.Click -= new EventHandler(this.btnPickSt_Click); _btnPickSt=value; if (_btnPickSt!=null) _btnPickSt.Click += new EventHandler(this.btnPickSt_Click); } }

        private TextBox _txtEdCode, _txtEdCust;
        private TextBox txtEdCode { get => _txtEdCode; set => _txtEdCode = value; }
        private TextBox txtEdCust { get => _txtEdCust; set { if (_txtEdCust!=null) { _txtEdCust.TextChanged -= new EventHandler(this.txtEdCust_TextChanged); _txtEdCust.KeyDown -= new KeyEventHandler(this.txtEdCust_KeyDown); } _txtEdCust=value; if (_txtEdCust!=null) { _txtEdCust.TextChanged += new EventHandler(this.txtEdCust_TextChanged); _txtEdCust.KeyDown += new KeyEventHandler(this.txtEdCust_KeyDown); } } }

        private Button _btnPickEd;
        private Button btnPickEd { get => _btnPickEd; set { if (_btnPickEd!=null) _btnPickEd.Click -= new EventHandler(this.btnPickEd_Click); _btnPickEd=value; if (_btnPickEd!=null) _btnPickEd.Click += new EventHandler(this.btnPickEd_Click); } }

        private DataGridView _dgv;
        /// <summary>
        /// Attaches the three handlers that commit checkbox edits right away and refresh the
        /// selected count.
        /// </summary>
        private DataGridView dgv { get => _dgv; set { if (_dgv!=null) { _dgv.CellContentClick -= new DataGridViewCellEventHandler(this.dgv_CellContentClick); _dgv.CurrentCellDirtyStateChanged -= new EventHandler(this.dgv_CurrentCellDirtyStateChanged); _dgv.CellValueChanged -= new DataGridViewCellEventHandler(this.dgv_CellValueChanged); } _dgv=value; if (_dgv!=null) { _dgv.CellContentClick += new DataGridViewCellEventHandler(this.dgv_CellContentClick); _dgv.CurrentCellDirtyStateChanged += new EventHandler(this.dgv_CurrentCellDirtyStateChanged); _dgv.CellValueChanged += new DataGridViewCellEventHandler(this.dgv_CellValueChanged); } } }
        private StatusStrip       stBar;
        private ToolStripStatusLabel lblStatus;
        private Panel             pnlSearch;

        // ── DarkRenderer ─────────────────────────────────
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        /// <summary>
        /// All three gradient stops and the border use one color, so the strip paints as a solid
        /// flat bar.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        /// <summary>
        /// Property names match the SQL column aliases in ProSearch, which is how Dapper fills each
        /// row.
        /// </summary>
        private class CustRow
        {
            public string? custcd { get; set; }
            public string? sangho { get; set; }
            public string? name   { get; set; }
            public string? upte   { get; set; }
            public string? jong   { get; set; }
        }

        // Designer 기본 호출 (no-op; 실제 빌더는 InitializeComponent_Impl 에서)
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() { }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure base.Dispose runs even if disposing the container
            // throws.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        private System.ComponentModel.IContainer components;
    }
}
