/*
 * Lists sales vouchers for one sale date from the voucher header table joined to customers,
 * filtered by a customer-code range, sales department, delivery group and the user's sales scope,
 * and lets the user tick which ones to print as statements in one batch. ProSearch fills the grid
 * and records the searched date in _searchYmd. DoPrint, or DoNapPrint with a delivery-note form,
 * reads the ticked rows, loads each voucher through SaleStmtBatch and hands a single PrintDocument
 * to SaleDocForms.Output. Only when a real print (not a preview) ends does WritePrintLog raise
 * each voucher's print count, append a ledger row and refresh the grid's count column. The tick
 * helpers and the status line all work through the checkbox column, and window bounds are kept in
 * the current user's registry between sessions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// 거래명세표 일괄발행 (frmCHUL01)
    /// - WJ1201 (매출전표 헤더) JOIN WJ030 (거래처)
    /// - 매출처 & 날짜 & 부서 & 배송부서 조건으로 조회
    /// - 체크박스로 인쇄 대상 선택 (ALL / None)
    /// - 인쇄된 전표는 발행횟수 +1, WJ777(발행대장) 기록
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmCHUL01 : Form
    {
        /// <summary>
        /// Per-user key under HKEY_CURRENT_USER; SaveSettings creates it and writes the window
        /// bounds, and RestoreSettings reads them back on load.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL01";

        // 그리드 컬럼 인덱스
        private const int COL_CHK = 0;
        /// <summary>
        /// These indexes must follow the order in which InitializeComponent_Impl adds the grid
        /// columns (checkbox, code, name, voucher, print count, time slot). Every Cells[...] lookup
        /// and the argument order of Rows.Add in ProSearch depend on that order.
        /// </summary>
        private const int COL_CUST = 1;
        private const int COL_SANGHO = 2;
        private const int COL_JUNNO = 3;
        private const int COL_PRTCNT = 4;
        private const int COL_PRT = 5;

        private System.ComponentModel.IContainer components;

        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnCheckAll;
        private ToolStripButton btnCheckNone;
        private ToolStripButton btnInvert;
        private ToolStripButton btnAmPrt;
        private ToolStripButton btnPmPrt;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnSettings;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtYY;
        private TextBox txtMM;
        private TextBox txtDD;
        private Button btnCal;
        private ComboBox cboBuse;
        private ComboBox cboCar;
        private TextBox txtStCode;
        private TextBox txtStCust;
        private Button btnPickSt;
        private TextBox txtEdCode;
        private TextBox txtEdCust;
        private Button btnPickEd;
        private Button _btnNap;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Built once per form; its Sacd is passed to the customer search and, when HasSacd is
        /// true, ProSearch adds a matching filter on the customer table so only that scope's
        /// customers are listed.
        /// </summary>
        private readonly SalesScope Scope = SalesScope.ForUser();

        // 그리드에 조회된 매출일 (인쇄는 이 날짜 기준)
        private string _searchYmd = "";

        // ═════════ 초기화 ═════════
        public frmCHUL01()
        {
            // InitializeComponent_Impl runs here in the constructor, so every control exists and
            // MinimumSize is already set before Form_Load restores bounds and fills the combos.
            InitializeComponent();
            InitializeComponent_Impl();   // UserControl 에서 흡수한 코드
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before the combos and date are filled; the resizing this causes
            // does not save settings, because _formShown is still false.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        /// <summary>
        /// Stays false until Shown, so Resize events raised while the form is being built or while
        /// RestoreSettings moves it do not write bounds back to the registry.
        /// </summary>
        private bool _formShown = false;

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
            txtYY.SelectAll();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window reports minimized bounds, so saving is skipped in that state to
            // keep the last normal size for the next open.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL01");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Saves on every resize after the first show, so the registry tracks the latest normal
            // size even if the app ends without closing this form.
            if (!_formShown || WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }


        // 단축키 (F6 조회 / F9 인쇄 / F10 엑셀 / F12 설정 / Esc 닫기)
        // (MDI 에서는 PreviewKeyDown 보다 ProcessCmdKey 가 확실)
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true consumes the key so the focused control never sees it. F6, F9 and F10
            // run the same routines as the toolbar buttons, so the shortcuts and buttons behave
            // identically.
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F9:
                    DoPrint();
                    return true;
                case Keys.F10:
                    DoExcel();
                    return true;
                case Keys.F12:
                    SaleDocForms.ShowSetupMenu(this, "STMT");
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // ═════════ 기본값 / 콤보 ═════════
        private void InitDefaults()
        {
            // Each box is filled with exactly four, two and two digits, so SaleYmd yields a valid
            // yyyyMMdd string without relying on its padding.
            var today = DateTime.Now;
            txtYY.Text = today.ToString("yyyy");
            txtMM.Text = today.ToString("MM");
            txtDD.Text = today.ToString("dd");
        }

        private void LoadCombos()
        {
            // 영업부서 (WJ010 gubun_010 = 'P'), 첫 항목 전체
            cboBuse.Items.Clear();
            // The empty first entry means "all departments": CodeOf returns "" for it and
            // ProSearch then adds no department condition.
            cboBuse.Items.Add("");
            try
            {
                using var conn = DbHelper.GetMainConnection();
                foreach (var r in conn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }))
                    cboBuse.Items.Add($"{r.code} {r.name}".Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL01.LoadCombos", ex); }
            // Index 0 always exists because the blank entry is added before the query, so this
            // line is safe even when loading from the database failed and was only logged.
            cboBuse.SelectedIndex = 0;
            LoadCarCombo();       // 배송구분 (WJ010 gubun_010='C')
        }

        private void LoadCarCombo()
        {
            cboCar.Items.Clear();
            // The "(전체)" entry at index 0 means "no delivery filter"; GetCarCd checks the index
            // rather than the text to recognise it.
            cboCar.Items.Add("(전체)");
            try
            {
                using var conn = DbHelper.GetMainConnection();
                foreach (var r in conn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }))
                    cboCar.Items.Add($"{r.code} {r.name}".Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL01.LoadCarCombo", ex); }
            cboCar.SelectedIndex = 0;
        }

        // 콤보 표시값에서 코드만 추출 ("(전체)" 또는 빈 문자열이면 조건 없음)
        private string GetCarCd()
        {
            // The index check is needed because "(전체)" contains no space, so CodeOf would
            // otherwise return the whole label and ProSearch would filter on it as a code.
            if (cboCar == null || cboCar.SelectedIndex <= 0) return "";
            return CodeOf(cboCar);
        }

        // ═════════ 날짜 입력 ═════════
        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter = 다음 필드(전체 선택) / 마지막 필드에서 매출처로
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Enter moves year → month → day, selecting the text of the next box; Enter on the day
            // box, which is not followed by another entry, jumps to the start customer name.
            var order = new TextBox[] { txtYY, txtMM, txtDD };
            int idx = Array.IndexOf(order, sender);
            // IndexOf returns -1 for a sender outside the array, which also falls through to the
            // customer box.
            if (idx >= 0 && idx < order.Length - 1)
            {
                order[idx + 1].Focus();
                order[idx + 1].SelectAll();
            }
            else
                txtStCust.Focus();
        }

        private void date_Enter(object sender, EventArgs e)
        {
            // SelectAll is posted with BeginInvoke so that it runs after the focus change has been
            // fully processed; calling it directly inside Enter can leave the text unselected.
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void btnCal_Click(object sender, EventArgs e)
        {
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        // ═════════ 거래처 (시작 ~ 끝) ═════════
        private void txtStCust_TextChanged(object sender, EventArgs e)
        {
            // Any change of the name also clears the code, so that end of the range reverts to open.
            txtStCode.Text = "";
        }

        /// <summary>
        /// Clearing the end code makes ProSearch treat the range as open-ended, because an empty
        /// end code is replaced by its high sentinel.
        /// </summary>
        private void txtEdCust_TextChanged(object sender, EventArgs e)
        {
            txtEdCode.Text = "";
        }

        private void txtStCust_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and F1 both start a customer lookup on the start name; F1 also sets Handled so
            // no other handler reacts to it.
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                DoCustSearch(true);
            }
            else if (e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoCustSearch(true);
            }
        }

        private void txtEdCust_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                DoCustSearch(false);
            }
            else if (e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoCustSearch(false);
            }
        }

        private void btnPickSt_Click(object sender, EventArgs e) => DoCustSearch(true);
        private void btnPickEd_Click(object sender, EventArgs e) => DoCustSearch(false);

        // 시작/끝 거래처 선택 → 상호 + 코드. 시작 거래처를 고르면 종료 거래처도
        // 같은 값으로 채운다.
        private void DoCustSearch(bool isStart)
        {
            // The typed text in the start or end name box is the search keyword.
            TextBox target = isStart ? txtStCust : txtEdCust;
            string kw = (target.Text ?? "").Trim();
            // With an empty keyword no search is made; focus simply returns to the box.
            if (kw.Length == 0) { target.Focus(); return; }

            try
            {
                // A null result means the lookup found or returned nothing, and the current name
                // and code are left as they are.
                var hit = CustSearchHelper.Search(kw, "매출처", "", this, null, Scope.Sacd, null, false);
                if (hit == null) return;
                if (isStart)
                {
                    // Names are set before codes because each name change fires TextChanged, which
                    // clears the matching code; setting the code first would be wiped. Picking a
                    // start customer also copies it to the end, narrowing the range to that one
                    // customer until an end is chosen.
                    txtStCust.Text      = hit.Sangho;
                    txtStCode.Text      = hit.CustCd;
                    txtEdCust.Text      = hit.Sangho;
                    txtEdCode.Text      = hit.CustCd;
                }
                else
                {
                    txtEdCust.Text      = hit.Sangho;
                    txtEdCode.Text      = hit.CustCd;
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL01.DoCustSearch", ex); }
        }

        // ═════════ 메인: 조회 ═════════
        private void ProSearch()
        {
            // SaleYmd zero-pads each box, so year "24", month "3" and day "5" become "00240305";
            // IsYmd8 then rejects anything that is not a real calendar date, such as month "13".
            string acYmd = SaleYmd();
            if (!IsYmd8(acYmd))
            {
                MessageBox.Show("매출일자를 확인하세요.", Text);
                txtYY.Focus(); return;
            }
            // Kept so DoPrint loads vouchers for the date the grid was filled with, even if the
            // date boxes are edited afterwards.
            _searchYmd = acYmd;
            // An empty start code becomes "", which sorts before any non-empty code, so BETWEEN
            // then includes every code from the lowest up to the end bound.
            string stCust = SS(txtStCode.Text);
            string edCust = SS(txtEdCode.Text);
            if (edCust.Length == 0) edCust = "ZZZZZZZZZZ";   // VB6: 종료 미입력 = 끝까지
            string buse = CodeOf(cboBuse);
            string carCd = GetCarCd();

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // Rows are cleared before querying, so a failed query leaves an empty grid instead
                // of stale rows from an earlier date.
                dgv.Rows.Clear();

                int loaded = 0;
                using var conn = DbHelper.GetMainConnection();

                // Department and delivery conditions are appended only when a code was chosen; the
                // blank or "(전체)" selections add nothing.
                string extra = "";
                if (buse.Length > 0)
                    extra += " AND b.buse_030=@buse";
                if (carCd.Length > 0)
                    extra += " AND b.car_030=@car";

                // prtchk is 1 for vouchers never printed (print count 0 or NULL) and 0 otherwise,
                // so unprinted vouchers come back pre-ticked; a voucher printed twice gets prtchk
                // 0 and shows unticked. Rows are ordered by time slot, then print count, then
                // customer and voucher number, and vouchers flagged deleted are left out.
                string sql =
                    "SELECT (CASE WHEN ISNULL(a.prtcnt_1201,0) > 0 THEN 0 ELSE 1 END) AS prtchk" +
                    ", a.custcd_1201 AS custcd" +
                    ", b.sangho_030 AS sangho" +
                    ", CAST(a.junno_1201 AS int) AS junno" +
                    ", CAST(ISNULL(a.prtcnt_1201,0) AS int) AS prtcnt" +
                    ", ISNULL(a.prt_1201,'') AS prt " +
                    "FROM WJ1201 a " +
                    "INNER JOIN WJ030 b ON b.custcd_030 = a.custcd_1201 " +
                    "WHERE a.saup_1201 = @S AND b.saup_030 = @S AND a.ymd_1201 = @Y " +
                    "AND a.custcd_1201 BETWEEN @ST AND @ED" + extra +
                    (Scope.HasSacd ? " AND b." + SylaFen.Core.Data.ScopeCol.Sacd + " = @ScopeSa" : "") + " " +
                    "AND a.delchk_1201 <> 1 " +
                    "ORDER BY a.prt_1201, a.prtcnt_1201, a.custcd_1201, a.junno_1201 ASC";

                var rows = conn.Query<JunRow>(sql, new
                {
                    S = AppGlobals.SaupCd,
                    Y = acYmd,
                    ST = stCust,
                    ED = edCust,
                    buse,
                    car = carCd,
                    ScopeSa = Scope.Sacd,
                });

                foreach (var r in rows)
                {
                    // The argument order must match COL_CHK through COL_PRT; prtchk 1 becomes a
                    // ticked checkbox.
                    int rowIdx = dgv.Rows.Add(
                        (r.prtchk == 1),                  // 체크
                        SS(r.custcd),
                        SS(r.sangho),
                        r.junno,
                        r.prtcnt,
                        SS(r.prt)
                    );

                    // 오후 자료는 빨간색 표시
                    if (SS(r.prt) == "오후")
                        dgv.Rows[rowIdx].DefaultCellStyle.ForeColor = Color.Red;

                    loaded++;
                }

                // The status line is refreshed even when nothing was found, so it shows zero
                // totals instead of the previous search's counts.
                UpdateStatus(loaded);
                if (loaded == 0)
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHUL01.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        private void UpdateStatus(int total)
        {
            // The selected count is recomputed from the checkbox cells each time instead of being
            // tracked, so any path that changes ticks only has to call this method.
            int selected = CheckedCount();
            lblStatus.Text = $"  전체 {total:#,##0}건   /   선택 {selected:#,##0}건   /   매출일 {FmtYmd(SaleYmd())}";
        }

        private int CheckedCount()
        {
            int cnt = 0;
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                // A null cell value counts as unticked through the ?? false fallback.
                if (Conversions.ToBoolean(r.Cells[COL_CHK].Value ?? false))
                    cnt++;
            }
            return cnt;
        }

        private void dgv_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != COL_CHK) return;
            // Committing on click makes the checkbox value change at once, so CellValueChanged
            // fires and the status count updates without the user leaving the cell.
            dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgv_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Covers ticks changed by keyboard (space bar) as well as by mouse, again forcing an
            // immediate commit for the checkbox column only.
            if (dgv.IsCurrentCellDirty && dgv.CurrentCell?.ColumnIndex == COL_CHK)
                dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != COL_CHK) return;
            // Only changes in the checkbox column refresh the status line; the other columns are
            // read-only anyway.
            UpdateStatus(dgv.Rows.Count);
        }

        private void btnCheckAll_Click(object sender, EventArgs e) => SetAllChecks(true);
        private void btnCheckNone_Click(object sender, EventArgs e) => SetAllChecks(false);

        private void btnInvert_Click(object sender, EventArgs e)
        {
            // 선택 반전 — 현재 체크 상태를 모두 뒤집는다
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                // Each row's tick is flipped on its own, so 3 ticked out of 10 becomes the other 7
                // ticked.
                r.Cells[COL_CHK].Value = !Conversions.ToBoolean(r.Cells[COL_CHK].Value ?? false);
            }
            UpdateStatus(dgv.Rows.Count);
        }

        private void SetAllChecks(bool state)
        {
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                r.Cells[COL_CHK].Value = state;
            }
            UpdateStatus(dgv.Rows.Count);
        }

        // 오전/오후 일괄 선택 (구분 컬럼 = prt_1201: 오전/오후)
        private void btnAmPrt_Click(object sender, EventArgs e) => SelectByTime("오전");
        private void btnPmPrt_Click(object sender, EventArgs e) => SelectByTime("오후");

        private void SelectByTime(string timeGb)
        {
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                // This replaces the selection instead of adding to it: rows whose time-slot column
                // equals the given value are ticked and every other row is unticked.
                r.Cells[COL_CHK].Value = SS(Conversions.ToString(r.Cells[COL_PRT].Value)) == timeGb;
            }
            UpdateStatus(dgv.Rows.Count);
        }

        // ═════════ 조회 영역 [납품서] 버튼 ═════════
        private Button NapButton(int x, int y)
        {
            // Builds the delivery-note button shown in the search panel; its caption comes from
            // the current form setting and a click runs DoNapPrint.
            var b = new Button();
            b.Text = SaleDocForms.NapButtonText();
            b.BackColor = Color.FromArgb(70, 80, 150);
            b.ForeColor = Color.White;
            b.FlatStyle = FlatStyle.Flat;
            b.Font = _tbFont;
            b.Cursor = Cursors.Hand;
            b.TabStop = false;
            b.FlatAppearance.BorderSize = 0;
            b.SetBounds(x, y, 130, 46);
            b.Click += (s, e) => DoNapPrint();
            return b;
        }

        // 납품서 사용 양식(운영설정)으로 선택 전표 출력
        private void DoNapPrint()
        {
            // The caption is read again on every click, so a form choice changed in the settings
            // is shown without reopening the screen.
            _btnNap.Text = SaleDocForms.NapButtonText();      // 양식 변경이 바로 반영되도록 갱신
            string napForm = SaleDocForms.NapStmtForm();
            // A null form code means the delivery-note setting is on the first form, which this
            // screen does not print, so the user is told to pick a later form and nothing is
            // printed.
            if (napForm == null)
            {
                MessageBox.Show(
                    "운영설정 납품서 사용 양식이 '1 납품서' 입니다." + Environment.NewLine +
                    "납품서 양식은 매출등록에서 전표별로 출력합니다." + Environment.NewLine +
                    "여기서 출력하려면 납품서 사용 양식을 2번 이후(A4명세서)로 고르세요.", Text);
                return;
            }
            DoPrint(napForm, "NAP");
        }

        // ═════════ 인쇄: [거래명세표] 버튼 ═════════
        // 체크된 전표를 SaleStmtBatch 로 이어 찍는다.
        // 인쇄된 전표는 WJ777(발행대장) 기록 + prtcnt_1201 +1.
        private void DoPrint(string formCode = null, string docType = null)
        {
            // A call without arguments (toolbar button or F9) prints statements; DoNapPrint passes
            // its own form code and document type.
            if (docType == null) docType = "STMT";

            if (dgv.Rows.Count == 0)
            { MessageBox.Show("출력할 자료가 없습니다.", Text); return; }
            if (CheckedCount() == 0)
            { MessageBox.Show("출력할 전표를 선택하세요.", Text); return; }

            // The date comes from the last successful search, not the date boxes, so it always
            // matches the vouchers listed in the grid.
            string acYmd = _searchYmd;

            var batch = new SaleStmtBatch();
            var targets = new List<DataGridViewRow>();   // 생성에 성공한 전표 행 (프린트큐 갱신용)
            // Counts ticked vouchers for which SaleStmtBatch.Load returned null; they are reported
            // to the user but not printed.
            int excluded = 0;

            try
            {
                Cursor = Cursors.WaitCursor;
                using var conn = DbHelper.GetMainConnection();

                foreach (DataGridViewRow row in dgv.Rows)
                {
                    if (row.IsNewRow) continue;
                    if (!Conversions.ToBoolean(row.Cells[COL_CHK].Value ?? false)) continue;

                    string custCd = SS(Conversions.ToString(row.Cells[COL_CUST].Value));
                    int junNo = IntOf(row.Cells[COL_JUNNO].Value);
                    // Rows with an empty customer code are skipped silently and are not included
                    // in the excluded count.
                    if (custCd.Length == 0) continue;

                    // Vouchers and their grid rows are added in the same loop, so
                    // batch.Vouchers[i] and targets[i] always refer to the same voucher;
                    // WritePrintLog relies on this pairing.
                    var v = SaleStmtBatch.Load(conn, AppGlobals.SaupCd, acYmd, custCd, junNo);
                    if (v == null) { excluded++; continue; }

                    batch.Vouchers.Add(v);
                    targets.Add(row);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHUL01.DoPrint.load", ex);
                MessageBox.Show("인쇄 데이터 오류: " + ex.Message, Text);
                // Any load failure abandons the whole print; vouchers already collected are
                // neither printed nor logged.
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            // With nothing loadable the print is abandoned, and the message adds the excluded
            // count when there is one.
            if (batch.Vouchers.Count == 0)
            {
                MessageBox.Show("인쇄할 거래명세서가 없습니다." +
                    (excluded > 0 ? Environment.NewLine +
                        $"(거래명세서 '발행' 미지정 거래처 또는 명세 없는 전표 {excluded}건 제외)" : ""), Text);
                return;
            }

            // 사전 인쇄 양식이 아니면 빈 용지에 서식 직접 그림
            batch.DrawForm    = !SaleDocForms.IsPrePrinted(docType);
            batch.ContentMode = 0;
            batch.FormCode    = formCode;            // NAP 출력 시 납품서 양식(2번 이후)

            int updated = 0;
            var doc = new System.Drawing.Printing.PrintDocument();
            try
            {
                // VB6: Printppg.Orientation = 0 (Portrait)
                doc.DocumentName = "거래명세표";
                // Portrait paper; the margins are in hundredths of an inch, as usual for
                // PrintDocument.
                doc.DefaultPageSettings.Landscape = false;
                doc.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(25, 25, 20, 20);
                AppGlobals.ApplyPrinter(doc, this);
                SaleDocForms.AttachOffset(doc, docType);

                batch.Attach(doc);

                // Print counts and the ledger are updated only when a real print finishes; a
                // preview also ends a print run, but IsPreview keeps it from being logged.
                doc.EndPrint += (s, _e) =>
                {
                    if (!doc.PrintController.IsPreview)
                        updated += WritePrintLog(acYmd, batch.Vouchers, targets);
                };

                // The form override is set only for the duration of this output and reset to null
                // in finally, so a later print without a form code is not affected.
                StmtPrintTune.FormOverride = formCode;
                bool printed = SaleDocForms.Output(this, doc, docType, "거래명세표 인쇄 미리보기");

                // The status line is rebuilt first and the print summary appended; updated holds
                // whatever the EndPrint handler added before Output returned.
                UpdateStatus(dgv.Rows.Count);
                lblStatus.Text += $"   /   명세서 {batch.Vouchers.Count:#,##0}건 " +
                                  $"{(printed ? "인쇄" : "미리보기")}" + $"   /   발행 {updated:#,##0}건" +
                                  (excluded > 0 ? $"   /   제외 {excluded:#,##0}건" : "");
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHUL01.DoPrint", ex);
                MessageBox.Show("인쇄 오류: " + ex.Message, Text);
            }
            finally
            {
                // Always reset, even after an exception, so the override never carries over to
                // another screen's print.
                StmtPrintTune.FormOverride = null;
                doc.Dispose();
            }
        }

        // 발행 완료 전표 → WJ1201 횟수(+1) + WJ777(발행대장) 1건 추가.
        // 반환: 기록한 전표 수.
        private int WritePrintLog(string acYmd,
                                   List<SaleStmtBatch.Voucher> vs, List<DataGridViewRow> rows)
        {
            // Each voucher gets its own try, so one failed write is logged and the rest are still
            // recorded; n counts only vouchers whose update and insert both succeeded.
            int n = 0;
            try
            {
                using var conn = DbHelper.GetMainConnection();
                for (int i = 0; i < vs.Count; i++)
                {
                    string custCd = vs[i].CustCd;
                    int junNo = vs[i].JunNo;
                    // The print count is raised by one, treating NULL as 0; then the voucher's
                    // amount is summed from the detail table, with 0 when it has no lines.
                    try
                    {
                        conn.Execute(
                            "UPDATE WJ1201 SET prtcnt_1201 = ISNULL(prtcnt_1201,0) + 1 " +
                            "WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                            new { S = AppGlobals.SaupCd, Y = acYmd, C = custCd, J = junNo });
                        // WJ777: 발행자료 — 인쇄 누계 대장.
                        decimal amt = conn.ExecuteScalar<decimal?>(
                            "SELECT ISNULL(SUM(hap_120),0) FROM WJ120 WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                            new { S = AppGlobals.SaupCd, Y = acYmd, C = custCd, J = junNo }) ?? 0m;
                        // The ledger sequence runs per date over all customers: with a current
                        // maximum of 4 the new row gets 5, and with no rows for that date ISNULL
                        // gives 0 + 1 = 1.
                        int pSeq = conn.ExecuteScalar<int?>(
                            "SELECT CAST(ISNULL(MAX(seq_777),0) AS int) + 1 FROM WJ777 WHERE ymd_777=@Y",
                            new { Y = acYmd }) ?? 1;
                        conn.Execute(
                            "INSERT INTO WJ777 (ymd_777, junno_777, seq_777, custcd_777, amt_777) " +
                            "VALUES (@Y, @J, @SEQ, @C, @A)",
                            new { Y = acYmd, J = junNo, SEQ = pSeq, C = custCd, A = amt });
                        // The grid cell is bumped only when its row is still in the grid; a new
                        // search removes the old rows, and their DataGridView becomes null.
                        n++;
                        // DGV 갱신 (프린트 큐에서 발행횟수 +1)
                        if (i < rows.Count && rows[i].DataGridView != null)
                            rows[i].Cells[COL_PRTCNT].Value = IntOf(rows[i].Cells[COL_PRTCNT].Value) + 1;
                    }
                    catch (Exception ex) { ErrorLogger.Log("frmCHUL01.WritePrintLog.write", ex); }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL01.WritePrintLog", ex); }
            return n;
        }

        // ═════════ 엑셀: [엑셀] 버튼 ═════════
        private void DoExcel()
        {
            // The export writes the grid as shown, and the date in the file name comes from the
            // date boxes.
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            GridReportHelper.ExcelExport(this, dgv, "명세서일괄발행 " + FmtYmd(SaleYmd()));
        }

        // ═════════ 버튼 핸들러 ═════════
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnPrint_Click(object sender, EventArgs e) { DoPrint(); }
        private void btnExcel_Click(object sender, EventArgs e) { DoExcel(); }
        private void btnSettings_Click(object sender, EventArgs e)
        {
            SaleDocForms.ShowSetupMenu(this, "STMT");
        }
        private void btnClose_Click(object sender, EventArgs e) { Close(); }

        // ═════════ 내부 유틸 ═════════
        private string SaleYmd()
            => SS(txtYY.Text).PadLeft(4, '0') + SS(txtMM.Text).PadLeft(2, '0') + SS(txtDD.Text).PadLeft(2, '0');

        /// <summary>
        /// Returns the text before the first space of the combo text, so "A01 영업1부" gives "A01";
        /// text without a space is returned whole and empty text gives "".
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int sp = t.IndexOf(' ');
            return (sp > 0 ? t.Substring(0, sp) : t).Trim();
        }

        private static string SS(string s) => (s ?? "").Trim();

        /// <summary>
        /// Returns 0 for null, blank or non-numeric values, since TryParse sets its output to 0
        /// when it fails.
        /// </summary>
        private static int IntOf(object v)
        {
            int.TryParse(SS((v ?? "").ToString()), out int n);
            return n;
        }

        /// <summary>
        /// Accepts only an exact eight-digit yyyyMMdd that is a real date; "20230230" fails because
        /// that day does not exist.
        /// </summary>
        private static bool IsYmd8(string s)
            => DateTime.TryParseExact(s, "yyyyMMdd",
                   CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

        /// <summary>
        /// Turns yyyyMMdd into yy-MM-dd by dropping the first two year digits; a null or shorter
        /// string is returned unchanged (null as "").
        /// </summary>
        private static string FmtYmd(string ymd)
        {
            if (ymd == null || ymd.Length < 8) return ymd ?? "";
            return ymd.Substring(2, 2) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
        }

        // ═════════ 레지스트리 ═════════
        private void SaveSettings()
        {
            try
            {
                using RegistryKey rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                // CreateSubKey opens the key or creates it; a null result stops silently, and any
                // registry error is swallowed by the catch.
                if (rk == null) return;
                rk.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using RegistryKey rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                // Without a saved key the form keeps the 1100×680 size set in
                // InitializeComponent_Impl; the defaults below apply only to single values missing
                // from an existing key.
                if (rk == null) return;
                // Saved sizes are clamped to MinimumSize (980×560), so a smaller stored value
                // cannot shrink the form below its layout.
                int w = Math.Max(Conversions.ToInteger(rk.GetValue("FORM_WIDTH", 1100)), MinimumSize.Width);
                int h = Math.Max(Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 680)), MinimumSize.Height);
                SetBounds(Conversions.ToInteger(rk.GetValue("FORM_LEFT", 30)),
                          Conversions.ToInteger(rk.GetValue("FORM_TOP", 30)), w, h);
            }
            catch { }
        }

        // ════════════════════════════════════════════════════════════
        // UI 구성 (UserControl → Form 으로 흡수 + 네이비 테마)
        // ════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            tsMain   = new ToolStrip();
            btnSearch  = new ToolStripButton();
            btnCheckAll = new ToolStripButton();
            btnCheckNone = new ToolStripButton();
            btnInvert  = new ToolStripButton();
            btnAmPrt   = new ToolStripButton();
            btnPmPrt   = new ToolStripButton();
            btnPrint   = new ToolStripButton();
            btnExcel   = new ToolStripButton();
            btnSettings = new ToolStripButton();
            btnClose    = new ToolStripButton();

            pnlSearch  = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox();
            btnCal = new Button();
            cboBuse = new ComboBox(); cboCar = new ComboBox();
            txtStCode = new TextBox(); txtStCust = new TextBox(); btnPickSt = new Button();
            txtEdCode = new TextBox(); txtEdCust = new TextBox(); btnPickEd = new Button();

            dgv = new DataGridView();

            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // ── 이벤트 연결 ──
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
            // The three date boxes share one key handler and one enter handler, which work out the
            // position from the sender.
            foreach (var tb in new[] { txtYY, txtMM, txtDD })
            {
                tb.KeyDown += date_KeyDown;
                tb.Enter += date_Enter;
            }
            btnCal.Click += btnCal_Click;
            txtStCust.TextChanged += txtStCust_TextChanged;
            txtStCust.KeyDown += txtStCust_KeyDown;
            btnPickSt.Click += btnPickSt_Click;
            txtEdCust.TextChanged += txtEdCust_TextChanged;
            txtEdCust.KeyDown += txtEdCust_KeyDown;
            btnPickEd.Click += btnPickEd_Click;
            dgv.CellContentClick += dgv_CellContentClick;
            dgv.CurrentCellDirtyStateChanged += dgv_CurrentCellDirtyStateChanged;
            dgv.CellValueChanged += dgv_CellValueChanged;

            SuspendLayout();

            // Tag must match the key FormClosed passes to RemoveMenuTab to remove this form's MDI
            // tab.
            Text = "명세서일괄발행";          // Form.Text → MDI 탭 제목
            Tag  = "FRMCHUL01";
            BackColor  = Color.FromArgb(240, 242, 248);
            // Scaling is off because every control is placed at fixed pixel coordinates below.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(980, 560);
            KeyPreview = true;
            Size = new Size(1100, 680);

            // ── ToolStrip ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // The custom renderer paints the strip in its own background color instead of the
            // default gradient.
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6);", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnCheckAll, "전체선택", Ic("A"), Color.FromArgb(70, 90, 130));
            SetTsBtn(btnCheckNone, "전체취소", Ic("N"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnInvert, "선택반전", Ic("R"), Color.FromArgb(70, 90, 130));
            SetTsBtn(btnAmPrt, "오전선택", Ic("M"), Color.FromArgb(70, 90, 130));
            SetTsBtn(btnPmPrt, "오후선택", Ic("E"), Color.FromArgb(120, 60, 60));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnCheckAll, btnCheckNone, btnInvert, btnAmPrt, btnPmPrt,
                new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(),
                btnSettings, btnClose});

            // ── Search panel ──
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            // 행1: 라벨 + 매출일
            AddHdr(pnlSearch, "매출일", 2, 1, 150);
            // Year, month and day boxes sit side by side at x 2, 50 and 84, with the calendar
            // button right after them.
            StyleNum(txtYY, 2, 23, 48); StyleNum(txtMM, 50, 23, 34); StyleNum(txtDD, 84, 23, 34);
            txtYY.TextAlign = txtMM.TextAlign = txtDD.TextAlign = HorizontalAlignment.Center;
            StyleCalBtn(btnCal, 120, 23);

            // 영업부서 (매출일 우측)
            AddHdr(pnlSearch, "영업부서", 152, 1, 150);
            StyleCbo(cboBuse, 152, 23, 150);

            // 배송부서
            AddHdr(pnlSearch, "배송부서", 302, 1, 150);
            StyleCbo(cboCar, 302, 23, 150);

            // 행1 우측: 매출처 찾기
            AddHdr(pnlSearch, "매출처", 452, 1, 516);
            StyleName(txtStCust, 452, 23, 150);
            StyleCode(txtStCode, 602, 23, 70);
            // The name boxes switch to Hangul input so customer names can be typed without
            // toggling the IME.
            txtStCust.ImeMode = ImeMode.Hangul;
            StylePickBtn(btnPickSt, 672, 23);
            pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(702, 23), Size = new Size(16, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });
            StyleName(txtEdCust, 718, 23, 150);
            StyleCode(txtEdCode, 868, 23, 70);
            txtEdCust.ImeMode = ImeMode.Hangul;
            StylePickBtn(btnPickEd, 938, 23);

            pnlSearch.Controls.AddRange(new Control[] {
                txtYY, txtMM, txtDD, btnCal, cboBuse, cboCar,
                txtStCust, txtStCode, btnPickSt, txtEdCust, txtEdCode, btnPickEd });

            // 우상단 [납품서]
            _btnNap = NapButton(978, 1);
            // Placed at the right end of the search panel, past the end-customer picker.
            pnlSearch.Controls.Add(_btnNap);

            // ── Grid ──
            ConfigGrid(dgv, 24);
            dgv.Dock = DockStyle.Fill;

            // The checkbox column is added first so it lands at COL_CHK; the text columns follow
            // in COL_* order.
            var cCol = new DataGridViewCheckBoxColumn();
            cCol.HeaderText = "출력"; cCol.Width = 50; cCol.Name = "colChk"; cCol.SortMode = DataGridViewColumnSortMode.NotSortable;
            cCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.Columns.Add(cCol);
            dgv.Columns.Add(NewCol("코드", 110, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호", 280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전표", 60, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("발행횟수", 90, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("구분", 80, ContentAlignment.MiddleCenter));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            dgv.ReadOnly = false;
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                // Only the checkbox column is editable; the data columns stay read-only even
                // though the grid itself allows editing.
                col.ReadOnly = col.Index != COL_CHK;
            }

            // ── Status ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring lets the label take the whole status strip width, so the long summary text is
            // not cut short.
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // The grid is added first and the docked bars after it; WinForms docks later-added
            // controls first, so the status strip, toolbar and search panel take their edges and
            // the grid fills what is left, with the toolbar above the panel.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // 날짜 자동포맷
            DateInputFormatter.AttachYY(txtYY);
            // Attached after the boxes are built, so the date formatters act on the same text
            // boxes the key handlers use.
            DateInputFormatter.AttachMM(txtMM);
            DateInputFormatter.AttachDD(txtDD);

            // Layout is suspended during construction and performed once here, after every control
            // has been added.
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Adds a fixed-height (22 px) caption label above an input group at the given position and
        /// width.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label();
            l.Text = text; l.Font = _lblFont; l.AutoSize = false;
            l.ForeColor = Color.FromArgb(50, 60, 80); l.TextAlign = ContentAlignment.MiddleCenter;
            l.BackColor = Color.FromArgb(214, 219, 227); l.BorderStyle = BorderStyle.FixedSingle;
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
        }

        /// <summary>
        /// Shared static fonts reused by every label, text box and the delivery-note button.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Left;
        }

        /// <summary>
        /// Code boxes are read-only and grey; they are filled only by the customer search and
        /// cleared when the name changes.
        /// </summary>
        private static void StyleCode(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.FromArgb(235, 235, 235); tb.TextAlign = HorizontalAlignment.Left;
            tb.ReadOnly = true;
        }

        private static void StyleName(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
        }

        /// <summary>
        /// DropDownList allows only listed entries, so CodeOf always parses an entry loaded by
        /// LoadCombos or LoadCarCombo.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont; cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private static void StyleCalBtn(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 26); b.Text = "📅"; b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White;
            b.Font = new Font("Segoe UI Symbol", 10f); b.Cursor = Cursors.Hand;
            b.TabStop = false; b.FlatAppearance.BorderSize = 0;
        }

        private static void StylePickBtn(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 26); b.Text = "🔍"; b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White;
            b.Font = new Font("Segoe UI Symbol", 10f); b.Cursor = Cursors.Hand;
            b.TabStop = false; b.FlatAppearance.BorderSize = 0;
        }

        /// <summary>
        /// Applies the shared grid style: no row headers, no add or delete rows by the user, single
        /// cell selection, navy headers and alternating row shading.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.CellSelect;
            g.MultiSelect = false; g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = Color.FromArgb(51, 68, 100); h.ForeColor = Color.White;
            h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            h.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>
        /// Maps the drawing alignment to the grid's own alignment type; anything other than center
        /// or right becomes middle-left.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment da = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft
            };
            var c = new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black }
            };
            return c;
        }

        /// <summary>
        /// Gives every toolbar button the same fixed 96×32 size, icon on the left and caption on
        /// the right.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(96, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        /// <summary>
        /// Draws the letter centred in white on a 20×20 bitmap, which matches the toolbar's
        /// ImageScalingSize so no scaling is applied.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10f, FontStyle.Bold))
                using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        /// <summary>
        /// base.Dispose runs in finally, so it happens even if disposing components throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Left empty; the constructor still calls it, and the actual controls are built in
        /// InitializeComponent_Impl.
        /// </summary>
        private void InitializeComponent()
        {
        }

        // 조회 결과 행
        private class JunRow
        {
            /// <summary>
            /// Property names match the column aliases in ProSearch's SELECT, which is how Dapper
            /// maps each result row onto this class.
            /// </summary>
            public int prtchk { get; set; }
            public string custcd { get; set; }
            public string sangho { get; set; }
            public int junno { get; set; }
            public int prtcnt { get; set; }
            public string prt { get; set; }
        }

        // ToolStrip dark renderer
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Uses the color table below so the toolbar is painted in one flat color.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// Begin, middle and end are the same color, so the gradient the professional renderer
            /// draws looks like a single flat navy fill.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
