/*
 * Lists the sales vouchers for one sales date and lets the user tick some of them, then prints
 * transaction statements or delivery notes for the ticked ones in one batch. The search can be
 * limited by a customer code range, by an optional sales department and by the user's sales scope.
 * ProSearch fills the grid and stores the searched date in _searchYmd. DoPrint reads the ticked
 * rows, loads each voucher with SaleStmtBatch.Load for that stored date and passes the batch to
 * SaleDocForms.Output. When a print ends and it was not a preview, WritePrintLog raises each
 * voucher's print count, adds a history row and advances the count shown in the grid. The
 * check-box handlers commit each click at once so the selected count in the status line stays
 * current, and the form's bounds are kept in the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using SylaFen.Core.Data;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;


namespace SylaFen
{
    /// <summary>
    /// 거래명세서 일괄발행.
    /// 매출 전표를 매출일·거래처 범위·영업부서로 조회하여 체크(출력)하고, 일괄로
    /// 거래명세서를 인쇄하면서 발행횟수(WJ1201.prtcnt_1201)를 +1 증가시킨다.
    /// </summary>
    public class frmCHULTOT01 : Form
    {
        /// <summary>
        /// Registry key under HKEY_CURRENT_USER. SaveSettings writes the form's left, top, width
        /// and height here, and RestoreSettings reads them back.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHULTOT01";
        /// <summary>
        /// Sales scope for the current user. When HasSacd is set, its Sacd adds a filter to the
        /// search SQL, and it is always passed to the customer search dialog.
        /// </summary>
        private readonly SalesScope Scope = SalesScope.ForUser();
        /// <summary>
        /// Set to true in Form_Shown. Until then Form_Resize saves nothing.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Sales date as yyyyMMdd, stored by ProSearch just before it queries. DoPrint and
        /// WritePrintLog use this value and not the date boxes, so editing the date after a search
        /// does not change which vouchers are loaded or counted.
        /// </summary>
        private string _searchYmd = "";
        private System.ComponentModel.IContainer components;

        // ── 폰트 ─────────────────────────────────────────────
        private static readonly Font _lblFont = new Font("굴림", 9, FontStyle.Bold);
        /// <summary>
        /// Shared by the date, code and name boxes, the combo and the delivery-note button. Because
        /// it is static, every instance of the form uses the same Font object.
        /// </summary>
        private static readonly Font _tbFont = new Font("굴림", 10, FontStyle.Bold);

        // 그리드 열
        private const int COL_CHK = 0;     // 출력
        /// <summary>
        /// These indexes must match the order in which InitializeComponent_Impl adds the grid
        /// columns and the order of the values in ProSearch's Rows.Add call.
        /// </summary>
        private const int COL_CUST = 1;    // 거래처 코드
        private const int COL_SANGHO = 2;  // 상호
        private const int COL_JUNNO = 3;   // 전표
        private const int COL_PRTCNT = 4;  // 발행횟수
        private const int COL_PRT = 5;     // 구분(오전·오후)

        /// <summary>
        /// InitializeComponent is empty. InitializeComponent_Impl creates the controls and wires
        /// their events, and it has to run before the form events below can fire.
        /// </summary>
        public frmCHULTOT01()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        // ════════════════════════════════════════════════════════════
        //  초기화
        // ════════════════════════════════════════════════════════════
        private void Form_Load(object? sender, EventArgs e)
        {
            // Runs in this order: the stored bounds, then the department list, then today's date
            // in the date boxes. No search runs on load, so the grid stays empty until F6 or the
            // search button.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object? sender, EventArgs e)
        {
            // From here on, resizes are saved. Focus goes to the year box with its text selected,
            // so typing replaces it.
            _formShown = true;
            txtYY.Focus();
            txtYY.SelectAll();
        }

        private void Form_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // The bounds are saved on close unless the form is minimized. The MDI parent is then
            // asked to drop the menu tab with the same key that InitializeComponent_Impl puts in
            // Tag.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMCHULTOT01");
        }

        private void Form_Resize(object? sender, EventArgs e)
        {
            // Layout during startup and minimized sizes would store bad bounds, so saving waits
            // until the form is shown and skips the minimized state.
            if (!_formShown || WindowState == FormWindowState.Minimized)
                return;
            // Writes the current bounds to the registry on every resize event once the form has
            // been shown.
            SaveSettings();
        }

        // ════════════════════════════════════════════════════════════
        //  키보드 단축키 (F6 조회 / F9 일괄발행 / F10 엑셀 / F12 설정)
        // ════════════════════════════════════════════════════════════
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // KeyPreview is on, so these shortcuts work from any control on the form.
            switch (keyData)
            {
                // F6 runs the same search as the toolbar's search button.
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F9:
                    // F9 prints transaction statements with no form override, the same as the
                    // print button.
                    DoPrint();
                    return true;
                case Keys.F10:
                    DoExcel();
                    return true;
                case Keys.F12:
                    // F12 and the settings button open the same setup menu for the "STMT" document
                    // type.
                    SaleDocForms.ShowSetupMenu(this, "STMT");
                    return true;
                case Keys.Escape:
                    // Escape closes the form, so Form_FormClosed saves the bounds and removes the
                    // menu tab.
                    Close();
                    return true;
            }
            // Every other key goes to the base class, so normal editing keys still reach the
            // focused control.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ════════════════════════════════════════════════════════════
        //  기본값
        // ════════════════════════════════════════════════════════════
        private void InitDefaults()
        {
            // The three date boxes start at the local date: a four-digit year, a two-digit month
            // and a two-digit day.
            var today = DateTime.Now;
            txtYY.Text = today.ToString("yyyy");
            txtMM.Text = today.ToString("MM");
            txtDD.Text = today.ToString("dd");
        }

        // ════════════════════════════════════════════════════════════
        //  영업부서 콤보 로드 (WJ010, gubun='P', 사업장별)
        // ════════════════════════════════════════════════════════════
        private void LoadCombos()
        {
            // The list is cleared first, so calling this again does not add duplicate departments.
            cboBuse.Items.Clear();
            // The empty first item stands for all departments. CodeOf turns it into "", and the
            // department filter is then left out.
            cboBuse.Items.Add(""); // 전체
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Loads the WJ010 rows of this business site with gubun 'P', sorted by code. Each
                // item is shown as "code name" and trimmed, and CodeOf later splits it at the
                // first space.
                var rows = conn.Query<(string code_010, string name_010)>(
                    "SELECT code_010, name_010 FROM WJ010 " +
                    "WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd });
                foreach (var r in rows.AsList())
                    cboBuse.Items.Add((r.code_010 + " " + r.name_010).Trim());
            }
            catch (Exception ex)
            {
                // A failed load is only logged. The combo keeps just the blank item, so searches
                // run without a department filter.
                ErrorLogger.Log("frmCHULTOT01.LoadCombos", ex);
            }
            // Index 0 is always there because the blank item is added before the query, even when
            // loading fails.
            cboBuse.SelectedIndex = 0;
        }

        // ════════════════════════════════════════════════════════════
        //  날짜 입력 — Enter 시 다음 칸 포커스 후 SelectAll
        // ════════════════════════════════════════════════════════════
        private void date_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            TextBox[] chain = { txtYY, txtMM, txtDD };
            // Finds which date box raised the event. Any other sender gives -1 and falls to the
            // else branch.
            int idx = Array.IndexOf(chain, sender);
            // Enter moves YY to MM to DD. From the last box, or from any box not in the chain, it
            // moves to the start customer.
            if (idx >= 0 && idx < chain.Length - 1)
            {
                chain[idx + 1].Focus();
                chain[idx + 1].SelectAll();
            }
            else
            {
                txtStCust.Focus();
            }
        }

        private void date_Enter(object? sender, EventArgs e)
        {
            // SelectAll is queued with BeginInvoke, so it runs after the current focus handling
            // has finished and the whole text ends up selected.
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ════════════════════════════════════════════════════════════
        //  달력
        // ════════════════════════════════════════════════════════════
        private void btnCal_Click(object? sender, EventArgs e)
        {
            // Hands the three date boxes to the shared date picker, anchored at the calendar
            // button.
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        // ════════════════════════════════════════════════════════════
        //  거래처 검색
        // ════════════════════════════════════════════════════════════
        private void txtStCust_TextChanged(object? sender, EventArgs e)
        {
            // Editing the start name clears its code. The code box can then no longer hold a
            // customer that does not match the name. ProSearch reads only the code boxes, so a
            // typed name without a pick does not filter anything.
            txtStCode.Text = "";
        }

        private void txtEdCust_TextChanged(object? sender, EventArgs e)
        {
            // Same rule for the end customer: an edited name drops the end code, and ProSearch
            // then searches up to the top of the code range.
            txtEdCode.Text = "";
        }

        private void txtStCust_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter and F1 both open the search for the start customer. F1 also sets Handled, so
            // the key goes no further.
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
            // Enter and F1 both open the search for the end customer, the same way as for the
            // start box.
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

        private void btnPickSt_Click(object? sender, EventArgs e)
        {
            DoCustSearch(isStart: true);
        }

        private void btnPickEd_Click(object? sender, EventArgs e)
        {
            DoCustSearch(isStart: false);
        }

        /// <summary>
        /// CustSearchHelper 공용 다이얼로그로 매출처 선택.
        /// - 시작 선택 시 시작·끝 모두 같은 거래처(코드/상호)로 채움
        /// - 끝 선택 시 끝만 채움
        /// </summary>
        private void DoCustSearch(bool isStart)
        {
            var tx = isStart ? txtStCust : txtEdCust;
            // The text typed in the name box is passed to the search dialog as its starting
            // filter.
            string raw = (tx.Text ?? "").Trim();
            // An empty name does not open the search dialog. Focus just goes back to the box.
            if (raw.Length == 0) { tx.Focus(); return; }
            try
            {
                // The search uses the sales-customer type and the user's scope code. A null result
                // leaves both the name and code boxes unchanged.
                var picked = CustSearchHelper.Search(raw, "매출처", "", this, null, Scope.Sacd, null, false);
                if (picked == null) return;
                // Choosing a start customer fills the end customer as well, so one pick limits the
                // search to a single customer. Picking an end customer afterwards widens the range
                // again.
                if (isStart)
                {
                    // The name is set before the code on purpose. Setting the name raises
                    // TextChanged, which clears the code, and the next line then fills the code
                    // in. Swapped, the code would be wiped.
                    txtStCust.Text = picked.Sangho;
                    txtStCode.Text = picked.CustCd;
                    // Setting the end name clears txtEdCode through txtEdCust_TextChanged, and the
                    // next line then sets it to the picked code.
                    txtEdCust.Text = picked.Sangho;
                    txtEdCode.Text = picked.CustCd;
                }
                else
                {
                    // The name is again set before the code, because the name's TextChanged
                    // handler clears the code box.
                    txtEdCust.Text = picked.Sangho;
                    txtEdCode.Text = picked.CustCd;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHULTOT01.DoCustSearch", ex);
            }
        }

        // ════════════════════════════════════════════════════════════
        //  조회
        // ════════════════════════════════════════════════════════════
        private void ProSearch()
        {
            string ymd = SaleYmd();
            // IsYmd8 accepts only a real calendar date in exactly eight digits, so a month of 13
            // or a day past the month's end stops the search.
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("매출일자를 확인하세요.", Text);
                txtYY.Focus();
                return;
            }
            // Both codes come from the read-only code boxes, which are filled only by a customer
            // pick.
            string stCd = SS(txtStCode.Text);
            string edCd = SS(txtEdCode.Text);
            // An empty end code becomes a string of Z characters so that BETWEEN reaches the top
            // of the customer code range. An empty start code becomes "", which sorts below every
            // code.
            if (edCd.Length == 0) edCd = "ZZZZZZZZZZ";
            string buse = CodeOf(cboBuse);
            try
            {
                // The wait cursor and the suspended grid layout are restored in finally, even when
                // the query fails.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The rows are cleared before the query, so a failed search leaves the grid empty
                // and not holding rows from the last date.
                dgv.Rows.Clear();
                _searchYmd = ymd;
                int cnt = 0;
                using (var conn = DbHelper.GetMainConnection())
                {
                    // The department filter and the sales-scope filter are added to the SQL only
                    // when they apply. Their parameters are always passed, and Dapper ignores the
                    // ones the SQL does not use.
                    string bCond = buse.Length > 0 ? " AND b.buse_030=@buse" : "";
                    // prtchk is 1 for a voucher that has never been printed, so unprinted rows
                    // come up already ticked. Rows with delchk 1 are left out. Rows are ordered by
                    // 구분, then print count, customer and voucher, so within each 구분 the rows with
                    // lower counts come first. The scope column name is taken from ScopeCol.Sacd.
                    string sql =
                        "SELECT (CASE WHEN ISNULL(a.prtcnt_1201,0) > 0 THEN 0 ELSE 1 END) AS prtchk, " +
                        "a.custcd_1201 AS custcd, b.sangho_030 AS sangho, CAST(a.junno_1201 AS int) AS junno, " +
                        "CAST(ISNULL(a.prtcnt_1201,0) AS int) AS prtcnt, ISNULL(a.prt_1201,'') AS prt " +
                        "FROM WJ1201 a INNER JOIN WJ030 b ON b.custcd_030 = a.custcd_1201 " +
                        "WHERE saup_030=@S AND a.saup_1201=@S AND a.ymd_1201=@Y " +
                        "AND a.custcd_1201 BETWEEN @ST AND @ED" + bCond +
                        (Scope.HasSacd ? $" AND b.{ScopeCol.Sacd} = @ScopeSa" : "") +
                        " AND a.delchk_1201 <> 1 " +
                        "ORDER BY a.prt_1201, a.prtcnt_1201, a.custcd_1201, a.junno_1201 ASC";
                    // The anonymous object's member names must match the @ names in the SQL. The
                    // buse member takes its name from the local variable.
                    var rowList = conn.Query<JunRow>(sql,
                        new
                        {
                            S = AppGlobals.SaupCd, Y = ymd, ST = stCd, ED = edCd, buse,
                            ScopeSa = Scope.Sacd
                        }).AsList();
                    foreach (var r in rowList)
                    {
                        // The values follow the column order given by the COL_ constants. prtchk 1
                        // becomes a ticked box.
                        int ridx = dgv.Rows.Add(
                            r.prtchk == 1,
                            SS(r.custcd),
                            SS(r.sangho),
                            r.junno,
                            r.prtcnt,
                            SS(r.prt));
                        // Afternoon rows are shown in red. The comparison uses the trimmed prt
                        // text.
                        if (SS(r.prt) == "오후")
                            dgv.Rows[ridx].DefaultCellStyle.ForeColor = Color.Red;
                        cnt++;
                    }
                }
                // The status line is refreshed only after all rows are added, and cnt equals the
                // number of grid rows.
                UpdateStatus(cnt);
                if (cnt == 0)
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHULTOT01.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Shows the total, the ticked count and the date. The date comes from the date boxes as
        /// they are now, not from _searchYmd.
        /// </summary>
        private void UpdateStatus(int total)
        {
            int chk = CheckedCount();
            // Counts use #,##0 formatting, so 1234 shows as 1,234.
            lblStatus.Text = $"  전체 {total:#,##0}건   /   선택 {chk:#,##0}건   /   매출일 {FmtYmd(SaleYmd())}";
        }

        /// <summary>체크된(출력 대상) 건수.</summary>
        private int CheckedCount()
        {
            int n = 0;
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow) continue;
                // A cell with no value counts as unticked. Conversions.ToBoolean turns the cell
                // value into a bool.
                if (Conversions.ToBoolean(row.Cells[COL_CHK].Value ?? false)) n++;
            }
            return n;
        }

        // 체크박스 셀 변경 → 건수 표시 갱신
        private void dgv_CellContentClick(object? sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != COL_CHK) return;
            // BeginEdit 없이 클릭으로 체크되는 경우 대비 — 즉시 커밋
            dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgv_CurrentCellDirtyStateChanged(object? sender, EventArgs e)
        {
            // Commits the check-box edit as soon as the cell becomes dirty. CellValueChanged then
            // fires on each click, not only when the cell loses focus.
            if (dgv.IsCurrentCellDirty && dgv.CurrentCell != null && dgv.CurrentCell.ColumnIndex == COL_CHK)
                dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgv_CellValueChanged(object? sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != COL_CHK) return;
            // Rows.Count is passed as the total. AllowUserToAddRows is false, so there is no new
            // row to leave out.
            UpdateStatus(dgv.Rows.Count);
        }

        // ════════════════════════════════════════════════════════════
        //  전체선택 / 전체취소 / 선택반전
        // ════════════════════════════════════════════════════════════
        private void btnCheckAll_Click(object? sender, EventArgs e) => SetAllChecks(true);

        private void btnCheckNone_Click(object? sender, EventArgs e) => SetAllChecks(false);

        /// <summary>
        /// Flips every row's tick. Unset cells count as false and so become ticked.
        /// </summary>
        private void btnInvert_Click(object? sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow) continue;
                bool cur = Conversions.ToBoolean(row.Cells[COL_CHK].Value ?? false);
                row.Cells[COL_CHK].Value = !cur;
            }
            UpdateStatus(dgv.Rows.Count);
        }

        private void SetAllChecks(bool state)
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow) continue;
                // Setting a cell's value in code can also raise CellValueChanged. The UpdateStatus
                // call after the loop makes sure the final counts are shown.
                row.Cells[COL_CHK].Value = state;
            }
            UpdateStatus(dgv.Rows.Count);
        }

        private void btnAmPrt_Click(object? sender, EventArgs e) => SelectByTime("오전");

        private void btnPmPrt_Click(object? sender, EventArgs e) => SelectByTime("오후");

        /// <summary>
        /// Replaces the whole selection: rows whose trimmed 구분 equals timeGb are ticked, and every
        /// other row is unticked. For "오전", a row with "오후" or a blank 구분 ends up unticked.
        /// </summary>
        private void SelectByTime(string timeGb)
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow) continue;
                string prt = SS(Conversions.ToString(row.Cells[COL_PRT].Value));
                row.Cells[COL_CHK].Value = prt == timeGb;
            }
            UpdateStatus(dgv.Rows.Count);
        }

        // ════════════════════════════════════════════════════════════
        //  납품서(NAP)
        // ════════════════════════════════════════════════════════════
        private Button NapButton(int x, int y)
        {
            // Builds the delivery-note button on the search panel. Its label comes from the
            // operating settings, and a click runs DoNapPrint.
            var btn = new Button
            {
                Text = SaleDocForms.NapButtonText(),
                BackColor = Color.FromArgb(70, 80, 150),
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = _tbFont,
                Cursor = Cursors.Hand,
                TabStop = false
            };
            btn.FlatAppearance.BorderSize = 0;
            btn.SetBounds(x, y, 130, 46);
            // The click is bound to DoNapPrint through a lambda, so the sender and event arguments
            // are not used.
            btn.Click += (s, e) => DoNapPrint();
            return btn;
        }

        /// <summary>납품서(NAP) — 운영설정의 납품서 양식이 A4명세서 계열이면 그 양식으로 모아 출력,
        /// '1 납품서' 이면 안내만 한다.</summary>
        private void DoNapPrint()
        {
            // The button label is refreshed on every click, so a change to the operating settings
            // shows up without reopening the form.
            _btnNap.Text = SaleDocForms.NapButtonText();
            // Returns the statement form code set for delivery notes, or null for the '1 납품서'
            // setting.
            string? nap = SaleDocForms.NapStmtForm();
            // A null value means the setting is '1 납품서'. That form is printed per voucher
            // elsewhere, so this screen only shows guidance.
            if (nap == null)
            {
                MessageBox.Show("운영설정 납품서 사용 양식이 '1 납품서' 입니다." + Environment.NewLine +
                    "납품서 양식은 매출등록에서 전표별로 출력합니다." + Environment.NewLine +
                    "여기서 출력하려면 납품서 사용 양식을 2번 이후(A4명세서)로 고르세요.", Text);
                return;
            }
            // Prints the ticked vouchers with the delivery-note form code and the "NAP" document
            // type. Print counts are then raised the same way as for statements.
            DoPrint(nap, "NAP");
        }

        // ════════════════════════════════════════════════════════════
        //  일괄발행 (거래명세표 / 납품서 + 발행횟수 +1)
        // ════════════════════════════════════════════════════════════
        /// <summary>formCode 지정 시 그 양식(납품서)으로 모아 출력. docType 미지정 시 "STMT".</summary>
        private void DoPrint(string? formCode = null, string? docType = null)
        {
            // The F9 key and the print button call this with no arguments and print transaction
            // statements.
            if (docType == null)
                docType = "STMT";
            // With no rows, or with none ticked, nothing is loaded and the status line stays as it
            // was.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("출력할 자료가 없습니다.", Text);
                return;
            }
            if (CheckedCount() == 0)
            {
                MessageBox.Show("출력할 전표를 선택하세요.", Text);
                return;
            }
            // The date of the last search is used, not the date boxes. The rows in the grid came
            // from that date.
            string acYmd = _searchYmd;

            // 1) 선택 전표별 인쇄 데이터 적재 (WJ120 명세). batch 에 담고,
            //    명세있는 행만 targets에 함께 넣어 발행횟수를 1:1로 맞춘다.
            var batch = new SaleStmtBatch();
            // targets holds the grid row for each voucher added to batch.Vouchers, at the same
            // index. WritePrintLog relies on this to update the right row's count.
            var targets = new List<DataGridViewRow>();
            int skipped = 0;
            try
            {
                Cursor = Cursors.WaitCursor;
                using var conn = DbHelper.GetMainConnection();
                // Rows that are checked but whose SaleStmtBatch.Load returns null are counted in
                // skipped and left out of printing, logging and the status line. A row with an
                // empty customer code is dropped without being counted.
                foreach (DataGridViewRow row in dgv.Rows)
                {
                    if (row.IsNewRow) continue;
                    if (!Conversions.ToBoolean(row.Cells[COL_CHK].Value ?? false)) continue;
                    string custcd = SS(Conversions.ToString(row.Cells[COL_CUST].Value));
                    // A voucher number that cannot be read becomes 0 through IntOf.
                    int junno = IntOf(row.Cells[COL_JUNNO].Value);
                    if (custcd.Length == 0) continue;
                    // Loads the voucher's print data for this business site, date, customer and
                    // voucher number. A null result means there is nothing to print for it.
                    var v = SaleStmtBatch.Load(conn, AppGlobals.SaupCd, acYmd, custcd, junno);
                    if (v == null) { skipped++; continue; }
                    batch.Vouchers.Add(v);
                    targets.Add(row);
                }
            }
            catch (Exception ex)
            {
                // A load error cancels the whole print before anything goes to the printer, so no
                // print counts change.
                ErrorLogger.Log("frmCHULTOT01.DoPrint.load", ex);
                MessageBox.Show("인쇄 데이터 오류: " + ex.Message, Text);
                return;
            }
            finally { Cursor = Cursors.Default; }

            if (batch.Vouchers.Count == 0)
            {
                // When every ticked row was skipped, the message adds how many were left out.
                MessageBox.Show("인쇄할 거래명세서가 없습니다." +
                    (skipped > 0 ? Environment.NewLine + $"(거래명세서 '발행' 미지정 거래처 또는 명세 없는 전표 {skipped}건 제외)" : ""), Text);
                return;
            }

            // 2) 인쇄 (docType: STMT=거래명세표 / NAP=납품서)
            batch.DrawForm = !SaleDocForms.IsPrePrinted(docType);
            batch.ContentMode = 0;
            // formCode is null for statements and holds the delivery-note form code for "NAP".
            batch.FormCode = formCode;
            int updated = 0;
            bool printed;
            // The PrintDocument is created outside try, so the finally block can always dispose
            // it.
            var doc = new System.Drawing.Printing.PrintDocument();
            try
            {
                doc.DocumentName = "거래명세표";
                doc.DefaultPageSettings.Landscape = false;
                // PrintDocument margins are in hundredths of an inch, so 25 and 20 are a quarter
                // inch and a fifth of an inch.
                doc.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(25, 25, 20, 20);
                // The printer is chosen and the offsets for docType are set before batch.Attach is
                // called.
                AppGlobals.ApplyPrinter(doc, this);
                SaleDocForms.AttachOffset(doc, docType);
                batch.Attach(doc);

                // 실제 인쇄 완료된 경우에만 발행횟수를 증가시킨다 (미리보기는 저장하지 않음)
                doc.EndPrint += (s, ev) =>
                {
                    // updated is changed inside the handler, and that happens before Output
                    // returns, so the status line reads the final count.
                    if (!doc.PrintController.IsPreview)
                        updated += WritePrintLog(acYmd, batch.Vouchers, targets);
                };

                // FormOverride is a static value that is shared, so the finally block always sets
                // it back to null. Without that, a later statement print would keep the
                // delivery-note form.
                StmtPrintTune.FormOverride = formCode;
                // Output returns true when the document was printed and false when only the
                // preview was used. The summary below uses this to pick its word.
                printed = SaleDocForms.Output(this, doc, docType, "거래명세표 인쇄 미리보기");
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHULTOT01.DoPrint", ex);
                // After an error the status line is not rebuilt, and the finally block still
                // resets the override and disposes the document.
                MessageBox.Show("인쇄 오류: " + ex.Message, Text);
                return;
            }
            finally
            {
                // Reset to null in finally, so the override is cleared even when Output throws.
                StmtPrintTune.FormOverride = null;
                doc.Dispose();
            }
            // updated holds the number written by the EndPrint handler, or 0 if only a preview
            // ran.
            UpdateStatus(dgv.Rows.Count);
            // The status text is rebuilt first and then this summary is added to the end. Without
            // the rebuild, repeated prints would keep stacking summaries.
            lblStatus.Text += $"   /   명세서 {batch.Vouchers.Count:#,##0}건 " +
                (printed ? "인쇄" : "미리보기") + $"   /   발행 {updated:#,##0}건" +
                (skipped > 0 ? $"   /   제외 {skipped:#,##0}건" : "");
        }

        /// <summary>실제 출력된 전표만 발행횟수(WJ1201.prtcnt_1201)와 발행이력(WJ777)에 기록한다. 발행 건수를 반환.</summary>
        private int WritePrintLog(string acYmd, List<SaleStmtBatch.Voucher> vs, List<DataGridViewRow> rows)
        {
            // n counts the vouchers whose three database writes all finished. It is the value
            // DoPrint shows as 발행.
            int n = 0;
            try
            {
                // One connection is used for all vouchers. If opening it fails, the outer catch
                // logs the error and 0 is returned.
                using var conn = DbHelper.GetMainConnection();
                // Walks by index, so rows[i] is the grid row that belongs to vs[i].
                for (int i = 0; i < vs.Count; i++)
                {
                    string custcd = vs[i].CustCd;
                    int junno = vs[i].JunNo;
                    // Each voucher has its own try block, so one failed update or insert is logged
                    // and the loop moves on. The return value n counts only vouchers where all
                    // three writes finished.
                    try
                    {
                        // 1) WJ1201 발행횟수 +1
                        conn.Execute(
                            "UPDATE WJ1201 SET prtcnt_1201 = ISNULL(prtcnt_1201,0) + 1 " +
                            "WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                            new { S = AppGlobals.SaupCd, Y = acYmd, C = custcd, J = junno });

                        // 2) 발행이력 WJ777 — amt = 전표 합계(WJ120.hap_120 SUM).
                        decimal hapAmt = conn.ExecuteScalar<decimal?>(
                            "SELECT ISNULL(SUM(hap_120),0) FROM WJ120 " +
                            "WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                            new { S = AppGlobals.SaupCd, Y = acYmd, C = custcd, J = junno }) ?? 0m;
                        // The history row stores the voucher's total from WJ120, 0 when it has no
                        // lines, and a sequence number within the date. The next value is MAX plus
                        // one, so a date whose highest seq_777 is 7 gets 8, and a date with no
                        // rows gets 1.
                        const string INS = "INSERT INTO WJ777 (ymd_777, junno_777, seq_777, custcd_777, amt_777) " +
                                           "VALUES (@Y, @J, @SEQ, @C, @A)";
                        // seq = 해당 일자의 MAX(seq_777) + 1
                        int seq = conn.ExecuteScalar<int?>(
                            "SELECT CAST(ISNULL(MAX(seq_777),0) AS int) + 1 FROM WJ777 WHERE ymd_777=@Y",
                            new { Y = acYmd }) ?? 1;
                        // The insert uses the date of the search, the voucher number, the
                        // sequence, the customer and the summed amount read above.
                        conn.Execute(INS, new { Y = acYmd, J = junno, SEQ = seq, C = custcd, A = hapAmt });
                        // Counted only after the update, the total and the insert have all
                        // succeeded without an exception.
                        n++;

                        // Only the grid cell for a row whose database writes all succeeded is
                        // advanced. The DataGridView null check skips rows that were removed from
                        // the grid after the batch was built.
                        if (i < rows.Count && rows[i].DataGridView != null)
                            rows[i].Cells[COL_PRTCNT].Value = IntOf(rows[i].Cells[COL_PRTCNT].Value) + 1;
                    }
                    catch (Exception exRow)
                    {
                        // A failed voucher is logged, and the loop goes on with the next voucher.
                        // Its grid count is left as it was.
                        ErrorLogger.Log("frmCHULTOT01.WritePrintLog.write", exRow);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the per-voucher blocks, such as opening the connection,
                // so the print itself is never aborted by the log.
                ErrorLogger.Log("frmCHULTOT01.WritePrintLog", ex);
            }
            return n;
        }

        // ════════════════════════════════════════════════════════════
        //  목록 / 엑셀
        // ════════════════════════════════════════════════════════════
        private void PrintListOnly()
        {
            // Prints the grid as a plain list, titled with the date from the date boxes.
            GridReportHelper.PrintGrid(this, dgv,
                "명세서일괄발행(통합) " + FmtYmd(SaleYmd()), "");
        }

        private void DoExcel()
        {
            // With an empty grid no workbook is made. Otherwise the grid is exported under the
            // same title that PrintListOnly uses.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("내보낼 자료가 없습니다.", Text);
                return;
            }
            GridReportHelper.ExcelExport(this, dgv,
                "명세서일괄발행(통합) " + FmtYmd(SaleYmd()), "");
        }

        // ════════════════════════════════════════════════════════════
        //  툴바 이벤트
        // ════════════════════════════════════════════════════════════
        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object? sender, EventArgs e) => DoPrint();
        private void btnExcel_Click(object? sender, EventArgs e) => DoExcel();
        private void btnSettings_Click(object? sender, EventArgs e) => SaleDocForms.ShowSetupMenu(this, "STMT");
        private void btnClose_Click(object? sender, EventArgs e) => Close();

        // ════════════════════════════════════════════════════════════
        //  Helpers
        // ════════════════════════════════════════════════════════════
        private string SaleYmd()
        {
            // Each part is padded with zeros, so "2024", "3", "5" becomes "20240305". Text that is
            // not a number still goes through, and IsYmd8 rejects it later.
            return txtYY.Text.Trim().PadLeft(4, '0')
                + txtMM.Text.Trim().PadLeft(2, '0')
                + txtDD.Text.Trim().PadLeft(2, '0');
        }

        /// <summary>콤보박스 선택값("코드 이름")에서 코드 추출.</summary>
        private static string CodeOf(ComboBox cbo)
        {
            // Works on the combo's display text, which DropDownList keeps equal to one of the
            // items.
            string raw = (cbo.Text ?? "").Trim();
            if (raw.Length == 0) return "";
            // The code is the text before the first space. When there is no space, or the text
            // starts with a space, the whole trimmed text is used.
            int sp = raw.IndexOf(' ');
            // For "A1 North" the space is at index 2, so the code is "A1". For a single word such
            // as "A1" it is the whole text.
            string code = sp > 0 ? raw.Substring(0, sp) : raw;
            return code.Trim();
        }

        /// <summary>
        /// Turns null into "" and trims spaces at both ends. Nearly every value read from the grid
        /// and the text boxes goes through it.
        /// </summary>
        private static string SS(string? s) => (s ?? "").Trim();

        private static int IntOf(object? v)
        {
            // Null, blank or non-numeric values become 0.
            return int.TryParse(SS((v ?? "").ToString()), out var n) ? n : 0;
        }

        /// <summary>
        /// Needs exactly eight digits forming a real date in the yyyyMMdd pattern. A value such as
        /// "2024135" fails, and so does a day past the end of its month.
        /// </summary>
        private static bool IsYmd8(string s) =>
            DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

        private static string FmtYmd(string ymd)
        {
            // Text shorter than 8 characters is returned as it is. Otherwise the date is shown as
            // yy-MM-dd, so 20240305 becomes 24-03-05.
            if (ymd == null || ymd.Length < 8) return ymd ?? "";
            return ymd.Substring(2, 2) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
        }

        // ════════════════════════════════════════════════════════════
        //  Window state persist
        // ════════════════════════════════════════════════════════════
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it if it is missing. The four values are
                // stored as DWORDs.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null when nothing has been saved yet. The form then keeps the
                // 1100x680 size set in InitializeComponent_Impl.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Each GetValue default (30, 30, 1100, 680) applies only to a value that is
                // missing from the key.
                var l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 30));
                var t = Conversions.ToInteger(key.GetValue("FORM_TOP", 30));
                var w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1100));
                var h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 680));
                // The restored size is kept at or above MinimumSize. The position is not checked
                // against the screens that are there now.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        // ════════════════════════════════════════════════════════════
        //  그리드 행 (JOIN: chk / custcd / sangho / junno / prtcnt / prt)
        // ════════════════════════════════════════════════════════════
        private class JunRow
        {
            /// <summary>
            /// Filled by Dapper from the columns of the ProSearch query, so property names must
            /// match the SELECT aliases.
            /// </summary>
            public int prtchk { get; set; }       // 1=미발행(출력 체크) 0=발행됨
            public string? custcd { get; set; }
            public string? sangho { get; set; }
            public int junno { get; set; }
            public int prtcnt { get; set; }
            /// <summary>
            /// Holds '' when prt_1201 is null, because the query uses ISNULL.
            /// </summary>
            public string? prt { get; set; }       // 오전/오후
        }

        // ── 툴바 다크 렌더러 ───────────────────────────────────
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Renderer for tsMain that takes its colors from DarkColors.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// The begin, middle and end of the gradient are the same color, so the toolbar
            /// background is flat, and the border matches it.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        // ════════════════════════════════════════════════════════════
        //  UI
        // ════════════════════════════════════════════════════════════
        private ToolStrip tsMain;
        /// <summary>
        /// Toolbar buttons. Each is styled by SetTsBtn and wired in InitializeComponent_Impl.
        /// </summary>
        private ToolStripButton btnSearch, btnCheckAll, btnCheckNone, btnInvert,
                                 btnAmPrt, btnPmPrt, btnPrint, btnExcel, btnSettings, btnClose;
        // 단일 행 검색 패널 (높이 48)
        private Panel pnlSearch;
        private TextBox txtYY, txtMM, txtDD;
        private Button btnCal;
        private ComboBox cboBuse;
        /// <summary>
        /// Each customer has a name box that the user types in and a read-only code box that is
        /// filled by a pick.
        /// </summary>
        private TextBox txtStCode, txtStCust, txtEdCode, txtEdCust;
        /// <summary>
        /// _btnNap is created by NapButton, and DoNapPrint refreshes its label on every click.
        /// </summary>
        private Button btnPickSt, btnPickEd, _btnNap;
        private DataGridView dgv;
        private StatusStrip stBar; private ToolStripStatusLabel lblStatus;

        /// <summary>라벨 (Font 9 Bold, 텍스트 폭 맞춤)</summary>
        private void AddLbl(Control parent, string text, int x, int y)
        {
            // A label sized to its own text. Unlike AddHdr, the width is measured, not given.
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // The width is the measured text width plus 14 pixels of padding, and the height is
            // always 20.
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        /// <summary>헤더 라벨 (회색 박스)</summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            // A header box with the given width and a fixed height of 22, drawn above the inputs
            // in its section.
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        /// <summary>숫자 입력 (Font 10 Bold, 흰색 배경)</summary>
        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            // Date-part boxes are 24 pixels high. InitializeComponent_Impl then centers their
            // text.
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Left;
        }

        /// <summary>코드 입력 (Font 10 Bold, 회색 ReadOnly)</summary>
        private static void StyleCode(TextBox tb, int x, int y, int w)
        {
            // The code boxes are grey and read-only. DoCustSearch fills them, and editing the name
            // box clears them.
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.FromArgb(235, 235, 235);
            tb.TextAlign = HorizontalAlignment.Left;
            tb.ReadOnly = true; // 코드는 거래처명 선택으로만 채움
        }

        /// <summary>상호명 입력 (Font 10 Bold, 흰색 배경)</summary>
        private static void StyleName(TextBox tb, int x, int y, int w)
        {
            // Name boxes keep their default text alignment. Unlike StyleCode they stay editable,
            // because typing here starts the customer search.
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }

        /// <summary>ComboBox (Font 10 Bold)</summary>
        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            // DropDownList keeps the text equal to one of the items, so CodeOf only ever sees ""
            // or a "code name" item.
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>달력 버튼 (Segoe UI Symbol 10pt, 34x26)</summary>
        private static void StyleCalBtn(Button b, int x, int y)
        {
            // The calendar glyph is a character outside the Basic Multilingual Plane, so it is
            // written as a \U escape and drawn with Segoe UI Symbol.
            b.SetBounds(x, y, 34, 26);
            b.Text = "\U0001F4C5";
            b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Font = new Font("Segoe UI Symbol", 10);
            b.Cursor = Cursors.Hand;
            // TabStop is false, so Tab moves between the input boxes and skips this button.
            b.TabStop = false;
            b.FlatAppearance.BorderSize = 0;
        }

        /// <summary>거래처 검색 버튼 (Segoe UI Symbol 10pt, 34x26)</summary>
        private static void StylePickBtn(Button b, int x, int y)
        {
            // Same look as the calendar button, with a magnifier glyph. Each click opens the
            // customer search.
            b.SetBounds(x, y, 34, 26);
            b.Text = "\U0001F50D";
            b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Font = new Font("Segoe UI Symbol", 10);
            b.Cursor = Cursors.Hand;
            b.TabStop = false;
            b.FlatAppearance.BorderSize = 0;
        }

        /// <summary>그리드 다크블루 스타일 (굴림 10 Bold)</summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            // Configures the grid in code. AllowUserToAddRows is false, so the grid has no new-row
            // placeholder and Rows.Count equals the number of data rows.
            g.BackgroundColor = Color.White;
            g.BorderStyle     = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows    = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode   = DataGridViewSelectionMode.CellSelect;
            g.MultiSelect     = false;
            g.Font            = new Font("굴림", 10, FontStyle.Bold);
            g.GridColor       = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            // The header font comes from AppFontManager and overrides the grid's own font for the
            // header row only.
            hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Any alignment other than MiddleCenter or MiddleRight leaves the cell style at
            // MiddleLeft.
            var st = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleLeft, ForeColor = Color.Black };
            switch (align)
            {
                case ContentAlignment.MiddleCenter: st.Alignment = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight:  st.Alignment = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = st
            };
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt;
            b.AutoSize = false;
            // AutoSize is turned off so every toolbar button gets the same 96x32 size, with the
            // icon on the left and the text on the right.
            b.Size = new Size(96, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        /// <summary>단일 글자 아이콘 (20x20)</summary>
        private static Image Ic(string letter)
        {
            // Draws a white letter centered on a 20x20 bitmap with a transparent background. This
            // matches the toolbar's ImageScalingSize, so the icon is not scaled.
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using var font = new Font("굴림", 10, FontStyle.Bold);
                using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                g.DrawString(letter, font, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        /// <summary>
        /// Disposes the component container when it exists, and base.Dispose always runs through
        /// finally.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        /// <summary>
        /// Left empty. The controls are built in InitializeComponent_Impl, which the constructor
        /// calls right after this.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        // ════════════════════════════════════════════════════════════
        //  InitializeComponent
        // ════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // Every control is created before any event is wired and before layout starts, because
            // the wiring below uses all of them.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnCheckAll = new ToolStripButton();
            btnCheckNone = new ToolStripButton();
            btnInvert = new ToolStripButton();
            btnAmPrt = new ToolStripButton();
            btnPmPrt = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnSettings = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            txtDD = new TextBox();
            btnCal = new Button();
            cboBuse = new ComboBox();
            txtStCode = new TextBox();
            txtStCust = new TextBox();
            btnPickSt = new Button();
            txtEdCode = new TextBox();
            txtEdCust = new TextBox();
            btnPickEd = new Button();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // ── 이벤트 연결 ───────────────────────────────────────
            btnSearch.Click += btnSearch_Click;
            btnCheckAll.Click += btnCheckAll_Click;
            btnCheckNone.Click += btnCheckNone_Click;
            btnInvert.Click += btnInvert_Click;
            btnAmPrt.Click += btnAmPrt_Click;
            btnPmPrt.Click += btnPmPrt_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnSettings.Click += btnSettings_Click;
            btnClose.Click += btnClose_Click;
            // The three date boxes share the same KeyDown and Enter handlers. date_KeyDown tells
            // them apart by sender.
            txtYY.KeyDown += date_KeyDown;
            txtYY.Enter += date_Enter;
            txtMM.KeyDown += date_KeyDown;
            txtMM.Enter += date_Enter;
            txtDD.KeyDown += date_KeyDown;
            txtDD.Enter += date_Enter;
            btnCal.Click += btnCal_Click;
            txtStCust.TextChanged += txtStCust_TextChanged;
            txtStCust.KeyDown += txtStCust_KeyDown;
            btnPickSt.Click += btnPickSt_Click;
            txtEdCust.TextChanged += txtEdCust_TextChanged;
            txtEdCust.KeyDown += txtEdCust_KeyDown;
            btnPickEd.Click += btnPickEd_Click;
            // These three grid handlers work together. A click commits the check-box edit, and
            // CellValueChanged then refreshes the selected count.
            dgv.CellContentClick += dgv_CellContentClick;
            dgv.CurrentCellDirtyStateChanged += dgv_CurrentCellDirtyStateChanged;
            dgv.CellValueChanged += dgv_CellValueChanged;

            // Layout is suspended while controls are added. It is resumed and run once by the two
            // calls at the end of this method.
            SuspendLayout();

            // ── Form ─────────────────────────────────────────────
            Text            = "명세서일괄발행(통합);";
            // This key must match the one Form_FormClosed passes to RemoveMenuTab.
            Tag             = "FRMCHULTOT01";
            BackColor       = Color.FromArgb(240, 242, 248);
            // With no automatic scaling, the fixed pixel positions used on the search panel stay
            // as written.
            AutoScaleMode   = AutoScaleMode.None;
            // RestoreSettings also uses this minimum, so a stored smaller size is raised to
            // 980x560.
            MinimumSize     = new Size(980, 560);
            // With KeyPreview on, the form sees keys before its controls, so F6, F9, F10, F12 and
            // Escape work everywhere.
            KeyPreview      = true;
            Size            = new Size(1100, 680);

            // ── 툴바 ────────────────────────────────────────────
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // Without this renderer the professional renderer would paint its default gradient
            // over the toolbar's BackColor.
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch,   "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnCheckAll, "전체선택", Ic("A"), Color.FromArgb(70, 90, 130));
            SetTsBtn(btnCheckNone,"전체취소", Ic("N"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnInvert,   "선택반전", Ic("R"), Color.FromArgb(70, 90, 130));
            SetTsBtn(btnAmPrt,    "오전선택", Ic("M"), Color.FromArgb(70, 90, 130));
            SetTsBtn(btnPmPrt,    "오후선택", Ic("E"), Color.FromArgb(120, 60, 60));
            // These two buttons are hidden, but SelectByTime can still be called through them.
            btnAmPrt.Visible = false;
            btnPmPrt.Visible = false;
            SetTsBtn(btnPrint, "인쇄(F9)",    Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀",        Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose,  "종료(ESC)",  Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnCheckAll, btnCheckNone, btnInvert, btnAmPrt, btnPmPrt, new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose
            });

            // ── 검색 조건 패널 (단일 행 — 높이 48) ───────
            pnlSearch.Dock = DockStyle.Top;
            // Holds one row of 22-pixel headers at y 1 over 24-pixel inputs at y 23.
            pnlSearch.Height = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            // 매출일
            AddHdr(pnlSearch, "매출일", 2, 1, 150);
            // The year, month and day boxes sit next to each other at x 2, 50 and 84, under the
            // 매출일 header.
            StyleNum(txtYY, 2, 23, 48);
            StyleNum(txtMM, 50, 23, 34);
            StyleNum(txtDD, 84, 23, 34);
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            txtDD.TextAlign = HorizontalAlignment.Center;
            StyleCalBtn(btnCal, 120, 23);

            AddHdr(pnlSearch, "영업부서", 152, 1, 150);
            StyleCbo(cboBuse, 152, 23, 150);

            // 매출처 시작~끝: 상호명 | 코드 | 검색버튼 ~ 상호명 | 코드 | 검색버튼
            AddHdr(pnlSearch, "매출처", 302, 1, 516);
            StyleName(txtStCust, 302, 23, 150);
            StyleCode(txtStCode, 452, 23, 70);
            // The name boxes switch the IME to Hangul when they take focus.
            txtStCust.ImeMode = ImeMode.Hangul;
            StylePickBtn(btnPickSt, 522, 23);
            // The tilde between the start and end customers is a plain label that is not kept in a
            // field.
            pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(552, 23), Size = new Size(16, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });
            StyleName(txtEdCust, 568, 23, 150);
            StyleCode(txtEdCode, 718, 23, 70);
            txtEdCust.ImeMode = ImeMode.Hangul;
            StylePickBtn(btnPickEd, 788, 23);

            // AddRange keeps this order for the controls, which sets their order inside the panel.
            pnlSearch.Controls.AddRange(new Control[] {
                txtYY, txtMM, txtDD, btnCal, cboBuse,
                txtStCust, txtStCode, btnPickSt,
                txtEdCust, txtEdCode, btnPickEd
            });

            // 납품서(NAP) 버튼
            _btnNap = NapButton(828, 1);
            // The delivery-note button sits at x 828, right of the customer section, and spans the
            // header and input rows.
            pnlSearch.Controls.Add(_btnNap);

            // ── Grid (Dock.Fill) ──────────────────────────────────
            ConfigGrid(dgv, 24);
            // The grid fills whatever space the toolbar, search panel and status strip leave.
            dgv.Dock = DockStyle.Fill;

            // The only editable column. Its checked state marks a voucher for printing.
            var chk = new DataGridViewCheckBoxColumn
            {
                HeaderText = "출력", Width = 50, Name = "colChk",
                SortMode = DataGridViewColumnSortMode.NotSortable
            };
            chk.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // The check box column goes in first and the text columns follow, giving indexes 0 to
            // 5 as in the COL_ constants.
            dgv.Columns.Add(chk);
            dgv.Columns.Add(NewCol("코드", 110, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호", 280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전표", 60,  ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("발행횟수", 90, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("구분", 80, ContentAlignment.MiddleCenter));

            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // The grid as a whole is editable, and the loop below makes every column except the
            // check box read-only.
            dgv.ReadOnly = false;
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                // Sorting is turned off for every column. Sorting the rows would not change the
                // order of the search results as returned by the query.
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                // Only the check box column can be edited. Everything else is filled from the
                // query.
                col.ReadOnly = col.Index != COL_CHK;
            }

            // ── StatusStrip (다크블루) ────────────────────────
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring lets the label take all the width of the status strip.
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── Control add ──────────────────────────────────
            Controls.Add(dgv);
            // Docking is laid out from the last control added back to the first. stBar and tsMain
            // take their edges first, pnlSearch docks under the toolbar, and dgv, added first,
            // fills what is left.
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // YY/MM/DD 입력 포맷터
            DateInputFormatter.AttachYY(txtYY);
            // Date input formatters are attached to the year, month and day boxes. Their text is
            // what SaleYmd later pads and joins.
            DateInputFormatter.AttachMM(txtMM);
            DateInputFormatter.AttachDD(txtDD);

            // ResumeLayout(false) ends the suspension without a layout pass, and PerformLayout
            // then lays out the form once.
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
