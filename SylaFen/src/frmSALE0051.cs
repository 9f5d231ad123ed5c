/*
 * Runs a daily sales ledger search: the date range and the customer, sales department, major
 * class, middle class and tax filters become a LedgerQuery. The returned lines fill one read-only
 * grid, in the order they arrive, with a customer subtotal, a day subtotal and a closing total
 * inserted as the rows are walked. Load restores the window bounds from the registry and fills the
 * filter combos; Shown opens the resize-save path. Search, print and Excel export run from the
 * toolbar or from F6, F9 and F10. Print and export hand the filled grid and a condition caption to
 * GridReportHelper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// frmSALE0051 — 일자순매출원장 (Froms_owh/SALE0051L.frm).
    /// 조회기간(필수) + 매출처/영업부서/대분류/중분류/과세 필터 → wj120를 일자→매출처 순으로
    /// 평문 나열하고 매출처·일자 전환마다 소계, 마지막에 합계까지 낸다(VB6 wj120_1_Proc이 정렬
    /// 커서를 돌며 그리드에 분석 행을 끼워 넣던 방식). 조회 로직은 <see cref="SalesService.GetDailySalesLedger"/>.
    /// </summary>
    public class frmSALE0051 : Form
    {
        /// <summary>
        /// Per-user sales scope used in four places: it narrows the customer picker, Apply can veto
        /// or add to the query, HasSacd picks the data source, and AppendTo adds to the print
        /// caption.
        /// </summary>
        private readonly SalesScope Scope = SalesScope.ForUser();

        public frmSALE0051()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            // InitializeComponent_Impl must run before these hooks. Its property setters also
            // attach the control event handlers, so the controls exist and are wired before Load
            // fires.
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        /// <summary>
        /// The order matters. RestoreSettings calls SetBounds, which raises Resize, but _formShown
        /// is still false at that point, so nothing is written back. LoadCombos and InitDefaults
        /// then set the filters.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // Only from here on does Form_Resize persist the bounds. Moves and resizes during
            // construction and Load are never saved.
            _formShown = true;
            txtStYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window reports placeholder coordinates, so saving them would restore the
            // form off screen next time. The tab key passed to RemoveMenuTab matches the Tag set
            // in InitializeComponent_Impl.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMSALE0051");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Each resize of a visible, non-minimized form rewrites all four registry values.
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// KeyPreview is true, so these keys are handled wherever focus sits on the form. Returning
        /// true stops the key from reaching the focused control. Any other key falls through to the
        /// base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: DoPrint(); return true;
                case Keys.F10: DoExcel(); return true;
                case Keys.Escape: this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── 기본값 ─────────────────────────────────────────────
        private void InitDefaults()
        {
            // Both ends of the range start on the current day. Each part is written as its own
            // padded string, so StYmd/EdYmd rebuild an eight-digit value from them.
            DateTime d = DateTime.Now;
            txtStYY.Text = d.ToString("yyyy"); txtStMM.Text = d.ToString("MM"); txtStDD.Text = d.ToString("dd");
            txtEdYY.Text = d.ToString("yyyy"); txtEdMM.Text = d.ToString("MM"); txtEdDD.Text = d.ToString("dd");
        }

        /// <summary>
        /// Fills the four filter combos. Every combo gets a leading blank item that CodeOf turns
        /// into "", which ProSearch maps to a null (unfiltered) query field. A failed database read
        /// is logged and leaves just that blank item, so the form still opens.
        /// </summary>
        private void LoadCombos()
        {
            // While this flag is set, cboDS_SelectedIndexChanged returns at once, so setting
            // cboDS.SelectedIndex below does not refill the middle-class combo during the initial
            // load.
            _loadingCbo = true;

            // 과세구분
            cboVat.Items.Clear();
            cboVat.Items.AddRange(new[] { "전체", "과세", "면세" });
            cboVat.SelectedIndex = 0;

            // 영업부서 (WJ010, gubun='P')
            cboBuse.Items.Clear();
            // Blank first entry = no department filter. Items are shown as "code name", and CodeOf
            // later takes the text before the first space as the code.
            cboBuse.Items.Add("");
            try
            {
                using var conn = DbHelper.GetMainConnection();
                foreach (var t in conn.Query<(string Code, string Name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='P' AND saup_010=@S ORDER BY code_010 ASC",
                    new { S = AppGlobals.SaupCd }).AsList())
                {
                    // Trim keeps an item that has a code but an empty name from ending in a space.
                    // CodeOf then returns the whole text as the code.
                    cboBuse.Items.Add((t.Code + " " + t.Name).Trim());
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE0051.LoadCombos.buse", ex); }
            cboBuse.SelectedIndex = 0;

            // 품목분류 대분류 (WJ021)
            cboDS.Items.Clear();
            cboDS.Items.Add("");
            try
            {
                using var conn = DbHelper.GetMainConnection();
                foreach (var t in conn.Query<(string Code, string Name)>(
                    "SELECT code_021, name_021 FROM WJ021 WHERE saup_021=@S ORDER BY code_021 ASC",
                    new { S = AppGlobals.SaupCd }).AsList())
                {
                    cboDS.Items.Add((t.Code + " " + t.Name).Trim());
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE0051.LoadCombos.ds", ex); }
            cboDS.SelectedIndex = 0;

            // 중분류 — 대분류 선택에 따라 채움
            cboJS.Items.Clear();
            cboJS.Items.Add("");
            cboJS.SelectedIndex = 0;

            // Cleared only after all combos have their first selection, so later user picks of the
            // major class run the refill handler normally.
            _loadingCbo = false;
        }

        /// <summary>대분류 코드가 바뀌면 그에 속한 중분류(WJ022)로 중분류 콤보를 다시 채움.</summary>
        private void cboDS_SelectedIndexChanged(object sender, EventArgs e)
        {
            // String codes are compared as read from the "code name" text, so the blank item gives
            // "". In that case the middle-class list keeps only its blank entry and no query runs.
            if (_loadingCbo) return;
            string ds = CodeOf(cboDS);
            cboJS.Items.Clear();
            cboJS.Items.Add("");
            if (ds.Length > 0)
            {
                try
                {
                    using var conn = DbHelper.GetMainConnection();
                    // Middle classes are filtered by the chosen major-class code through sort_022
                    // and listed by name, not by code.
                    const string js = "SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@S AND sort_022=@DS ORDER BY name_022 ASC";
                    foreach (var t in conn.Query<(string Code, string Name)>(js, new { S = AppGlobals.SaupCd, DS = ds }).AsList())
                    {
                        cboJS.Items.Add((t.Code + " " + t.Name).Trim());
                    }
                }
                catch (Exception ex) { ErrorLogger.Log("frmSALE0051.cboDS", ex); }
            }
            // Resetting to the blank item means any earlier middle-class choice is dropped
            // whenever the major class changes.
            cboJS.SelectedIndex = 0;
        }

        // ── 매출처 ─────────────────────────────────────────────
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and F1 both open the customer picker. SuppressKeyPress stops the Enter beep
            // and keeps F1 from reaching the text box.
            switch (e.KeyCode)
            {
                case Keys.Enter: e.SuppressKeyPress = true; DoCustSearch(); break;
                case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); break;
            }
        }

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Changing the name also clears the code. Otherwise a hidden code from an earlier pick
            // would keep filtering the search.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        /// <summary>
        /// Looks up a customer by the typed name and, on a pick, fills both the name and the hidden
        /// code box. An empty name only refocuses the box. A cancel leaves both boxes unchanged,
        /// and an exception is logged only.
        /// </summary>
        private void DoCustSearch()
        {
            string txt = (txtCustNm.Text ?? "").Trim();
            if (txt.Length == 0) { txtCustNm.Focus(); return; }

            try
            {
                var picked = CustSearchHelper.Search(txt, "매출처", "", this, sacd: Scope.Sacd);
                if (picked == null) return;   // 취소하면 포커스는 상호입력란에 그대로

                // The name must be set before the code. Setting Text raises TextChanged, which
                // clears txtCustCd; assigning the code afterwards is what keeps it.
                txtCustNm.Text = picked.Sangho;
                txtCustCd.Text = picked.CustCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE0051.DoCustSearch", ex); }
        }

        // ── 조회 ──────────────────────────────────────────────
        private void ProSearch()
        {
            // Both dates must form a real calendar day in yyyyMMdd form. For example, month "13"
            // or day "31" in a 30-day month fails TryParseExact, and the search stops before the
            // grid is touched.
            string stYmd = StYmd(), edYmd = EdYmd();
            if (!IsYmd8(stYmd) || !IsYmd8(edYmd))
            {
                MessageBox.Show("조회일자를 확인하세요.", this.Text);
                return;
            }

            // The customer filter comes from the code box, not the name. Typing a name without
            // picking leaves the code empty (TextChanged clears it), so the search then covers all
            // customers.
            string custCd = (txtCustCd.Text ?? "").Trim();
            string buse   = CodeOf(cboBuse);
            string ds     = CodeOf(cboDS);
            string js     = CodeOf(cboJS);
            // "전체" or any other text becomes a null VatGb. Only the two exact tax labels are
            // passed on.
            string vat    = (cboVat.Text ?? "").Trim();

            try
            {
                this.Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid is cleared before the query. An error or a scope veto therefore leaves
                // an empty grid, and the finally block still resumes layout and restores the
                // cursor.
                dgv.Rows.Clear();

                // An empty filter becomes null rather than "", so the query side can treat it as
                // "no condition".
                var opt = new LedgerQuery
                {
                    Saup     = AppGlobals.SaupCd,
                    StartYmd = stYmd,
                    EndYmd   = edYmd,
                    CustCd   = custCd.Length > 0 ? custCd : null,
                    Buse     = buse.Length > 0 ? buse : null,
                    Sort1    = ds.Length > 0 ? ds : null,
                    Sort2    = js.Length > 0 ? js : null,
                    VatGb    = (vat == "과세" || vat == "면세") ? vat : null
                };
                // When Apply returns false the method returns inside the try. The grid stays
                // cleared and finally still runs.
                if (!Scope.Apply(opt, this, this.Text)) return;   // 영업담당 사용자인데 담당이 정의 안 됨

                // stCnt counts only detail lines; subtotal and total rows are not included. The
                // three sets of running sums are reset at different moments: the customer sums on
                // any date or customer change, the day sums on a date change, and the totals
                // never.
                int stCnt = 0;
                decimal subAmt = 0, subVat = 0, subHap = 0;        // 매출처 소계
                decimal dayAmt = 0, dayVat = 0, dayHap = 0;        // 일자 소계
                decimal totAmt = 0, totVat = 0, totHap = 0;        // 총합계
                // null here marks "no row seen yet", so the first row never emits a subtotal. An
                // empty customer code or date after S() is a real value, distinct from null.
                string lastCust = null, lastSangho = "", lastYmd = null;

                // 영업담당 범위가 있으면 로컬 DB에서 조회
                IReadOnlyList<SaleLineDaily> rows = (QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd)
                    ? QuatafenApiClient.Instance.GetDailySalesLedgerAsync(opt).GetAwaiter().GetResult()
                    : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetDailySalesLedger(opt);
                // The rows are not re-sorted here. Subtotals are correct only if the source
                // returns them grouped by date and then customer, since a change is detected only
                // against the previous row. When logged in to the API with no sacd scope, the
                // async call is blocked on synchronously on the UI thread; otherwise the local
                // SalesService answers.
                foreach (var r in rows)
                {
                    string cust   = S(r.custcd_120);
                    string sangho = S(r.sangho_030);
                    string ymd    = S(r.ymd);

                    // 소계는 매출처코드 + 일자 동시 구분
                    bool custChanged = lastCust  == null || !string.Equals(lastCust,  cust, StringComparison.Ordinal);
                    // Ordinal comparison of trimmed strings, so values differing only in case or
                    // inner spacing count as different groups.
                    bool dateChanged = lastYmd   == null || !string.Equals(lastYmd,   ymd,  StringComparison.Ordinal);

                    // A date change closes both levels: the previous customer's subtotal first,
                    // then the previous day's. Because of this, a customer that appears on two
                    // consecutive days gets one subtotal per day. Example with rows
                    // (D1,A),(D1,A),(D1,B),(D2,B): row 3 emits "A 소계"; row 4 emits "B 소계" then "D1
                    // 소계"; the end adds "B 소계", "D2 소계" and "합계".
                    if (lastYmd != null && dateChanged)
                    {
                        AddSumRow(lastSangho + " 소계", subAmt, subVat, subHap, false);   // 이전 매출처 소계
                        subAmt = 0; subVat = 0; subHap = 0;
                        AddSumRow(ShortYmd(lastYmd) + " 소계", dayAmt, dayVat, dayHap, false);   // 이전 날짜 소계
                        dayAmt = 0; dayVat = 0; dayHap = 0;
                    }
                    else if (lastCust != null && custChanged)
                    {
                        // A customer change within the same day closes only that customer's
                        // subtotal. The day sums keep accumulating.
                        AddSumRow(lastSangho + " 소계", subAmt, subVat, subHap, false);   // 이전 매출처 소계
                        subAmt = 0; subVat = 0; subHap = 0;
                    }

                    // 매출처 바뀔 때마다 ('일자-매출처' 또는 '매출처'만)
                    string ymdOut  = (dateChanged || custChanged) ? ShortYmd(ymd) : "";
                    // Code and name are printed only on the first line of a customer run;
                    // following lines of the same run leave those cells blank. The date cell shows
                    // on a customer or date change, so in the example above row 4 shows its date
                    // but blank code and name, since the customer did not change.
                    string custOut = custChanged ? cust : "";
                    string shoOut  = custChanged ? sangho : "";

                    // A blank kind or "매출" shows as an empty cell, so only other kinds stand out.
                    // Likewise only "면세" is shown in the tax column, and taxed lines stay blank.
                    string gub  = S(r.gubun_120);
                    string gubDisp = string.IsNullOrEmpty(gub) || gub == "매출" ? "" : gub;
                    // The 19 values below must follow the 19 column positions added in
                    // InitializeComponent_Impl. The hidden columns 3–5 (slip, seq, item code)
                    // still receive their values, so shifting any argument misaligns every later
                    // column.
                    string vatDisp = S(r.vatgb_120) == "면세" ? "면세" : "";

                    // ymd custCode sangho junno seq jpcode jpnm unit danwi boxQty eaQty boxGa eaGa amt vat hap gubun vatGb memo
                    dgv.Rows.Add(
                        ymdOut, custOut, shoOut,
                        S(r.junno_120), r.seq_120.HasValue ? r.seq_120.Value.ToString() : "",
                        S(r.jpcd_120), S(r.jpnm_020), S(r.unit_020), S(r.danwi_020),
                        FmtQty(r.boxqty_120), FmtQty(r.eaqty_120), FmtQty(r.slboxga_120), FmtQty(r.sleaga_120),
                        FmtN(r.amt_120), FmtN(r.vat_120), FmtN(r.hap_120),
                        gubDisp, vatDisp, S(r.memo_120));

                    // Null amounts count as zero in every level of sums, while FmtN shows them as
                    // blank cells.
                    decimal amt = r.amt_120 ?? 0, vt = r.vat_120 ?? 0, hap = r.hap_120 ?? 0;
                    subAmt += amt; subVat += vt; subHap += hap;                             // 매출처 소계
                    dayAmt += amt; dayVat += vt; dayHap += hap;                             // 일자 소계
                    totAmt += amt; totVat += vt; totHap += hap;                             // 총합계

                    // The trimmed values are stored, so the next row's comparisons and the
                    // subtotal labels use the same text that was displayed.
                    lastCust = cust; lastSangho = sangho; lastYmd = ymd;
                    stCnt++;
                }

                // 마지막 매출처 소계 + 마지막 날짜 소계 + 합계 (유효 건이 있을 때)
                if (stCnt > 0)
                {
                    // Closing rows are added only after at least one detail line, because lastYmd
                    // would still be null otherwise. The last customer subtotal comes before the
                    // last day subtotal, matching the order used on an in-loop date change.
                    AddSumRow(lastSangho + " 소계", subAmt, subVat, subHap, false);
                    AddSumRow(ShortYmd(lastYmd) + " 소계", dayAmt, dayVat, dayHap, false);
                    AddSumRow("합계", totAmt, totVat, totHap, true);
                }

                // The status line shows the detail count with thousands separators plus the raw
                // eight-digit range, e.g. 1234 lines shows "1,234건".
                lblStatus.Text = $"  조회 완료 — {stCnt:#,##0}건  /  {stYmd}~{edYmd}";

                // The no-data message appears only when the query itself succeeded; an exception
                // goes to the catch instead.
                if (stCnt == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSALE0051.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dgv.ResumeLayout();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>합계 행. 전체 합계면 다른 배경색.</summary>
        private void AddSumRow(string label, decimal amt, decimal vat, decimal hap, bool isTotal)
        {
            // A summary row puts its label in the name column (index 2), the three amounts in
            // columns 13–15, and "합계" or "소계" in the kind column. Zero sums show as blank, because
            // FmtN blanks zero.
            int rowIdx = dgv.Rows.Add(
                "", "", label, "", "", "", "", "", "",
                "", "", "", "",
                FmtN(amt), FmtN(vat), FmtN(hap),
                isTotal ? "합계" : "소계", "", "");
            // The row's own style overrides the grid default and the alternating-row color, so
            // summary rows keep their fill color on every row position.
            var st = dgv.Rows[rowIdx].DefaultCellStyle;
            st.BackColor = isTotal ? Color.FromArgb(255, 245, 220) : Color.FromArgb(232, 240, 252);
            st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            st.ForeColor = Color.Black;
        }

        // ── 버튼 ──────────────────────────────────────────────
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => DoPrint();
        private void btnExcel_Click(object sender, EventArgs e) => DoExcel();
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => this.Close();

        /// <summary>
        /// Prints whatever the grid currently holds, summary rows included. The guard only checks
        /// for a non-empty grid, not for a fresh search.
        /// </summary>
        private void DoPrint()
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", this.Text); return; }
            GridReportHelper.PrintGrid(this, dgv,
                "일자순매출원장",
                BuildCond());
        }

        /// <summary>
        /// The file title is built from the current date boxes at export time, while the grid holds
        /// the last search's rows.
        /// </summary>
        private void DoExcel()
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", this.Text); return; }
            GridReportHelper.ExcelExport(this, dgv,
                "일자순매출원장 " + StYmd() + "~" + EdYmd(), BuildCond(), "");
        }

        /// <summary>
        /// Builds the one-line condition caption for print and export. It includes the raw date-box
        /// text, the customer name or "전체", and the department only when one is chosen.
        /// Scope.AppendTo may extend the bracketed text.
        /// </summary>
        private string BuildCond()
        {
            var parts = new List<string>();
            parts.Add($"매출일 : {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}");
            string cust = (txtCustNm.Text ?? "").Trim();
            parts.Add(cust.Length > 0 ? "매출처 : " + cust : "매출처 : 전체");
            if (CodeOf(cboBuse).Length > 0) parts.Add("영업부서 : " + cboBuse.Text.Trim());
            return Scope.AppendTo("[ " + string.Join("   ", parts) + " ]");
        }

        // ── 포커스/날짜 입력 ──────────────────────────────────
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is handled here. Other keys go on to the text box, including digits
            // consumed by DateInputFormatter.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Focus chain for Enter. txtCustNm is listed as the successor of the last date box but
            // has its own KeyDown handler, so Enter there opens the customer picker instead of
            // moving on. Only txtCustCd starts a search.
            var order = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd };
            for (int i = 0; i < order.Length; i++)
            {
                if (sender == order[i])
                {
                    // Enter 끝 지점(매출처 코드 칸) — 즉시 조회한다
                    if (sender == txtCustCd) { ProSearch(); return; }
                    // SelectAll after Focus leaves the next box ready to overwrite. The last entry
                    // never reaches this line, because it returns through the search branch above.
                    if (i + 1 < order.Length) { order[i + 1].Focus(); order[i + 1].SelectAll(); }
                    return;
                }
            }
        }

        /// <summary>
        /// 입력칸에 포커스가 들어오면 그 내용을 전부 선택한다.
        /// WinForms의 캐럿 위치 조정이 끝난 다음 틱에 선택하도록 BeginInvoke로 호출한다.
        /// </summary>
        private void txt_Enter(object sender, EventArgs e)
        {
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ── 유틸 ──────────────────────────────────────────────
        private string StYmd() => (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        /// <summary>
        /// Month and day are left-padded to two digits, so "3" becomes "03". The outer PadLeft(8)
        /// adds zeros at the front only when the year part is short. The result is what IsYmd8
        /// validates and what goes into the query.
        /// </summary>
        private string EdYmd() => (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

        /// <summary>일자 소계 라벨용 — 일자 문자열의 끝 5자리.</summary>
        private static string ShortYmd(string ymd)
        {
            // Takes the last five characters of the trimmed row date. A value shorter than five
            // characters is returned whole, and a null row date gives "".
            string t = S(ymd);
            return t.Length < 5 ? t : t.Substring(t.Length - 5);
        }

        /// <summary>"코드 이름" 표시 문자열에서 앞 토큰(코드)만 추출. 항목 없으면 "".</summary>
        private static string CodeOf(ComboBox cbo)
        {
            // Reads the combo's displayed text, not SelectedItem. With DropDownList style the two
            // match.
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            // sp > 0 because the text is already trimmed, so a space can only sit after the code.
            // With no space, the whole text is taken as the code. For example, "P01 영업1팀" gives
            // "P01".
            int sp = t.IndexOf(' ');
            return (sp > 0 ? t.Substring(0, sp) : t).Trim();
        }

        /// <summary>
        /// Null-safe trim used for every database string field. null and whitespace both become "".
        /// </summary>
        private static string S(string s) => (s ?? "").Trim();

        /// <summary>
        /// Exact eight-digit parse in the invariant culture. Separators, extra characters and
        /// impossible days all return false.
        /// </summary>
        private static bool IsYmd8(string s)
            => DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                                      System.Globalization.DateTimeStyles.None, out _);

        /// <summary>
        /// Zero and null both show as a blank cell. Otherwise the value gets thousands separators
        /// and up to two decimals, so 1234567.5 shows "1,234,567.5" and 12.345 shows "12.35".
        /// </summary>
        private static string FmtN(decimal? v) => v.HasValue && v.Value != 0 ? v.Value.ToString("#,##0.##") : "";

        /// <summary>수량 전용 포맷 — 0도 빈칸.</summary>
        private static string FmtQty(decimal? v) => v.HasValue && v.Value != 0 ? v.Value.ToString("#,##0.##") : "";

        // ── 레지스트리 ────────────────────────────────────────
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSALE0051";

        /// <summary>
        /// Writes the form's current bounds as DWORDs under HKCU, creating the key if needed. Any
        /// registry exception is swallowed, so a failed save never interrupts closing or resizing.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                using (var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    rk.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs only when the key exists; on the first run the 1480×800 size from
        /// InitializeComponent_Impl stands. A missing value falls back to the default given to
        /// GetValue.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using (var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    // Conversions.ToInteger accepts the stored DWORD or a numeric string. A value
                    // it cannot convert throws, and the empty catch then leaves the current bounds
                    // untouched.
                    int w = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_WIDTH", 1500));
                    int h = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 800));
                    int l = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_LEFT", 60));
                    int t = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_TOP", 60));
                    // Width and height are clamped up to MinimumSize (1300×700), so a stored 1000
                    // width restores as 1300. The position is used as stored.
                    this.SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
                }
            }
            catch { }
        }

        // ── 폼/컨트롤 빌드 ───────────────────────────────────
        private void InitializeComponent_Impl()
        {
            // Every control is created before layout and assigned through the wrapper properties
            // below. Those setters attach the event handlers, so no separate wiring step is
            // needed.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtStYY = new TextBox();
            txtStMM = new TextBox();
            txtStDD = new TextBox();
            txtEdYY = new TextBox();
            txtEdMM = new TextBox();
            txtEdDD = new TextBox();
            btnStPick = new Button();
            btnEdPick = new Button();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            cboBuse = new ComboBox();
            cboDS = new ComboBox();
            cboJS = new ComboBox();
            cboVat = new ComboBox();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            // Layout is suspended while properties, children and docking are set, and resumed once
            // at the end to avoid repeated relayouts.
            this.SuspendLayout();

            this.Text = "일자순매출원장";
            this.Tag = "FRMSALE0051";
            this.BackColor = Color.FromArgb(240, 242, 248);
            // Scaling is off, so all the fixed pixel positions and widths below apply as written
            // at any DPI setting.
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(1300, 700);
            // Lets ProcessCmdKey see the function keys before the focused control does.
            this.KeyPreview = true;
            this.Size = new Size(1480, 800);

            // ── 메뉴 바 (상단) ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));

            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch,
                new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(),
                btnClose
            });

            // ── 검색 필터 영역 (매출기간 + 매출처/영업부서/대분류/중분류/과세 한 줄) ──
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // The numeric arguments are pixel x-positions along one row of the panel. Each next
            // group starts where the previous one's width ends, e.g. the combos step by 134 from
            // 588 to 990.
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);

            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 328, 1, 23,
                txtCustNm, txtCustCd, btnPickCust, 200, 60, false);

            cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 588, 1, 23, cboBuse, 134);

            cboDS.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "대분류", 722, 1, 23, cboDS, 134);

            cboJS.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "중분류", 856, 1, 23, cboJS, 134);

            cboVat.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 990, 1, 23, cboVat, 70);

            // Height is fixed after placement so the docked panel reserves exactly one filter row
            // above the grid.
            pnlSearch.Height = 48;

            // ── 그리드 ──
            ConfigGrid(dgv);
            // Fill docking takes the space left by the toolbar, the filter panel and the status
            // bar. This relies on the grid being added to Controls first below.
            dgv.Dock = DockStyle.Fill;

            // 순서: ymd custCode sangho junno seq jpcode jpnm unit danwi boxQty eaQty boxGa eaGa amt vat hap gubun vatGb memo
            dgv.Columns.Add(NewCol("일자", 70, ContentAlignment.MiddleCenter));
            // The order of these 19 columns is the order of values in ProSearch and AddSumRow, and
            // indexes 3–5 are hidden by position below.
            dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호", 200, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전표", 80, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("순번", 45, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품번", 90, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품명", 190, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 80, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 50, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("박스수", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스가", 80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개가", 80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("합계", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분", 50, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("과세", 50, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("참고사항", 150, ContentAlignment.MiddleLeft));

            // 수량(박스수·낱개수)·단가(박스가·낱개가)에 상위 그룹 열 표시
            ApplyQtyGroupHeader(dgv);

            // 전표·순번·품번은 표시만 하지 않음(VB6 jun_no/seq/jpCode = Visible False)
            dgv.Columns[3].Visible = false;   // 전표
            // Hiding by index depends on the column order above. The cells still hold values that
            // ProSearch writes.
            dgv.Columns[4].Visible = false;   // 순번
            dgv.Columns[5].Visible = false;   // 품번

            // 전 행 검정 글씨(원장류).
            dgv.DefaultCellStyle.ForeColor = Color.Black;

            // 헤더 클릭 정렬 차단(원장 순서 유지).
            foreach (DataGridViewColumn c in dgv.Columns) { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }

            // ── 상태바 ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // The order is deliberate. WinForms docks the last-added control first, so the status
            // bar and toolbar claim their edges, the panel sits under the toolbar, and the grid
            // added first fills what remains.
            this.Controls.Add(dgv);
            this.Controls.Add(pnlSearch);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);

            // 날짜 칸 입력 보조
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            // Each helper links the year, month and day boxes of one range end, so the start and
            // end dates are formatted independently.
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            // ResumeLayout(false) skips an immediate layout, and PerformLayout then runs a single
            // pass with all docking in place.
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(40, 60, 100),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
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

        private static readonly Font _lblFont = new Font("굴림", 9F, FontStyle.Bold);

        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = new Font("굴림", 10F, FontStyle.Bold);
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Sets grid-wide defaults only. Columns and their own styles are added afterward by the
        /// caller, and EnableHeadersVisualStyles must be false for the header colors to show.
        /// </summary>
        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 24;

            var hdrStyle = g.ColumnHeadersDefaultCellStyle;
            hdrStyle.BackColor = Color.FromArgb(51, 68, 100);
            hdrStyle.ForeColor = Color.White;
            hdrStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hdrStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>수량(박스수·낱개수)·단가(박스가·낱개가)에 상위 그룹 열 표시.
        /// 실제로 인접한 열 쌍에만 적용한다.</summary>
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // Two columns count as adjacent only when both were found and the second is displayed
            // right after the first. An index of -1 (header not found) is never adjacent.
            bool Adj(int ai, int li) => ai >= 0 && li >= 0 && g.Columns[li].DisplayIndex == g.Columns[ai].DisplayIndex + 1;
            try
            {
                // Columns are located by header text, not position. This grid has no "총수량" header,
                // so iTot stays -1 and the quantity group below is just the box and piece pair.
                int iBox = -1, iEa = -1, iBoxGa = -1, iEaGa = -1, iTot = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수":   iBox = c.Index; break;
                        case "낱개수":   iEa = c.Index; break;
                        case "총수량":   iTot = c.Index; break;
                        case "박스가":   iBoxGa = c.Index; break;
                        case "낱개가":   iEaGa = c.Index; break;
                    }
                }

                var groups = new List<(string Group, int[] Cols)>();
                var subMap = new Dictionary<int, string>();

                // With this grid's columns, 박스수/낱개수 (9, 10) and 박스가/낱개가 (11, 12) are both
                // adjacent. That gives two groups, each relabelled as "박스"/"낱개" under a shared
                // upper header.
                if (Adj(iBox, iEa))
                {
                    subMap[iBox] = "박스"; subMap[iEa] = "낱개";
                    if (Adj(iEa, iTot))
                    {
                        groups.Add(("수량", new[] { iBox, iEa, iTot }));
                        subMap[iTot] = "총수량";
                    }
                    else groups.Add(("수량", new[] { iBox, iEa }));
                }
                if (Adj(iBoxGa, iEaGa))
                {
                    groups.Add(("단가", new[] { iBoxGa, iEaGa }));
                    subMap[iBoxGa] = "박스"; subMap[iEaGa] = "낱개";
                }

                // When no pair is adjacent nothing is attached and the plain headers remain. Any
                // failure is logged and leaves the grid usable.
                if (groups.Count > 0) GridGroupHeader.Attach(g, groups, subMap);
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE0051.ApplyQtyGroupHeader", ex); }
        }

        /// <summary>
        /// Builds a read-only-ready text column with black text. Any alignment other than
        /// MiddleCenter or MiddleRight, e.g. TopRight, falls back to MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment a = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft,
            };
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
            };
        }

        // ── 메뉴바 버튼 헬퍼 ──
        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            // A fixed 110×36 size with AutoSize off keeps every toolbar button the same width
            // whatever its caption length.
            btn.Text = txt;
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10F, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        /// <summary>
        /// Disposes the designer container, if any, and always reaches the base Dispose through
        /// finally, even if that disposal throws.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        // ── 멤버 ────────────────────────────────────────────
        private bool _formShown;
        /// <summary>
        /// Set only during LoadCombos. It is the guard that keeps the major-class change handler
        /// from refilling the middle-class combo during setup.
        /// </summary>
        private bool _loadingCbo;

        // 멤버 선언부
        #region 멤버
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The backing fields hold the controls. The same-named properties below add the event
        /// wiring, so code should assign through the properties and not these fields.
        /// </summary>
        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;

        private Panel pnlSearch;
        private TextBox _txtStYY, _txtStMM, _txtStDD, _txtEdYY, _txtEdMM, _txtEdDD;
        private Button _btnStPick, _btnEdPick;   // 달력 버튼
        private TextBox _txtCustNm, _txtCustCd;
        private Button _btnPickCust;
        private ComboBox _cboBuse, _cboDS, _cboJS, _cboVat;

        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Synchronized get/set lock on the form instance for each access. Controls without events,
        /// like the toolbar, only store the value.
        /// </summary>
        private ToolStrip tsMain { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _tsMain; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _tsMain = value; }
        /// <summary>
        /// Reassigning detaches the Click handler from the old button before attaching it to the
        /// new one, so a button never ends up with a duplicate handler.
        /// </summary>
        private ToolStripButton btnSearch { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnSearch; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; } }
        private ToolStripButton btnPrint { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnPrint; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; } }
        private ToolStripButton btnExcel { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnExcel; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; } }
        private ToolStripButton btnPrintSetup { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnPrintSetup; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; } }
        private ToolStripButton btnClose { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnClose; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; } }

        /// <summary>
        /// Every date box shares ymd_KeyDown for the Enter focus chain and txt_Enter for
        /// select-all. The setter moves both handlers together when the control is replaced.
        /// </summary>
        private TextBox txtStYY { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtStYY; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_txtStYY != null) { _txtStYY.KeyDown -= ymd_KeyDown; _txtStYY.Enter -= txt_Enter; } _txtStYY = value; if (_txtStYY != null) { _txtStYY.KeyDown += ymd_KeyDown; _txtStYY.Enter += txt_Enter; } } }
        private TextBox txtStMM { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtStMM; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_txtStMM != null) { _txtStMM.KeyDown -= ymd_KeyDown; _txtStMM.Enter -= txt_Enter; } _txtStMM = value; if (_txtStMM != null) { _txtStMM.KeyDown += ymd_KeyDown; _txtStMM.Enter += txt_Enter; } } }
        private TextBox txtStDD { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtStDD; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_txtStDD != null) { _txtStDD.KeyDown -= ymd_KeyDown; _txtStDD.Enter -= txt_Enter; } _txtStDD = value; if (_txtStDD != null) { _txtStDD.KeyDown += ymd_KeyDown; _txtStDD.Enter += txt_Enter; } } }
        private TextBox txtEdYY { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtEdYY; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_txtEdYY != null) { _txtEdYY.KeyDown -= ymd_KeyDown; _txtEdYY.Enter -= txt_Enter; } _txtEdYY = value; if (_txtEdYY != null) { _txtEdYY.KeyDown += ymd_KeyDown; _txtEdYY.Enter += txt_Enter; } } }
        private TextBox txtEdMM { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtEdMM; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_txtEdMM != null) { _txtEdMM.KeyDown -= ymd_KeyDown; _txtEdMM.Enter -= txt_Enter; } _txtEdMM = value; if (_txtEdMM != null) { _txtEdMM.KeyDown += ymd_KeyDown; _txtEdMM.Enter += txt_Enter; } } }
        private TextBox txtEdDD { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtEdDD; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_txtEdDD != null) { _txtEdDD.KeyDown -= ymd_KeyDown; _txtEdDD.Enter -= txt_Enter; } _txtEdDD = value; if (_txtEdDD != null) { _txtEdDD.KeyDown += ymd_KeyDown; _txtEdDD.Enter += txt_Enter; } } }
        private Button btnStPick { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnStPick; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _btnStPick = value; }
        private Button btnEdPick { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnEdPick; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _btnEdPick = value; }

        private TextBox txtCustNm { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtCustNm; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_txtCustNm != null) { _txtCustNm.KeyDown -= txtCustNm_KeyDown; _txtCustNm.TextChanged -= txtCustNm_TextChanged; _txtCustNm.Enter -= txt_Enter; } _txtCustNm = value; if (_txtCustNm != null) { _txtCustNm.KeyDown += txtCustNm_KeyDown; _txtCustNm.TextChanged += txtCustNm_TextChanged; _txtCustNm.Enter += txt_Enter; } } }
        /// <summary>
        /// The code box gets ymd_KeyDown, which is why Enter in it starts ProSearch instead of
        /// moving focus.
        /// </summary>
        private TextBox txtCustCd { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _txtCustCd; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_txtCustCd != null) { _txtCustCd.KeyDown -= ymd_KeyDown; _txtCustCd.Enter -= txt_Enter; } _txtCustCd = value; if (_txtCustCd != null) { _txtCustCd.KeyDown += ymd_KeyDown; _txtCustCd.Enter += txt_Enter; } } }
        private Button btnPickCust { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _btnPickCust; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click; _btnPickCust = value; if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click; } }
        private ComboBox cboBuse { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _cboBuse; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _cboBuse = value; }
        /// <summary>
        /// Only the major-class combo carries a SelectedIndexChanged handler. The other combos are
        /// read at search time and need none.
        /// </summary>
        private ComboBox cboDS { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _cboDS; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (_cboDS != null) _cboDS.SelectedIndexChanged -= cboDS_SelectedIndexChanged; _cboDS = value; if (_cboDS != null) _cboDS.SelectedIndexChanged += cboDS_SelectedIndexChanged; } }
        private ComboBox cboJS { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _cboJS; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _cboJS = value; }
        private ComboBox cboVat { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _cboVat; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _cboVat = value; }

        private DataGridView dgv { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get => _dgv; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set => _dgv = value; }
        #endregion
    }
}
