/*
 * Builds a product sales ledger window that lists sales lines for a date range, grouped by
 * product, with a subtotal row after each product and one grand total row at the end. The
 * constructor creates every control in code, and the property setters at the bottom attach event
 * handlers as each control is assigned. On Load the form restores its saved bounds, fills the
 * department and tax combos, and sets both dates to today. ProSearch reads the filter boxes, gets
 * rows from the API client when it is logged in or from the local SalesService otherwise, and
 * writes them into the grid. Print and Excel export hand that grid to GridReportHelper, along with
 * a condition line built from the same inputs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    /// <summary>
    /// The designer's InitializeComponent is left empty; all layout is done by
    /// InitializeComponent_Impl, which the constructor calls right after it.
    /// </summary>
    [DesignerGenerated]
    public class frmCHUL08 : Form
    {
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER that holds the window's left, top, width and height as
        /// DWORDs. SaveSettings creates it, and RestoreSettings reads it only when it already
        /// exists.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL08";

        public frmCHUL08()
        {
            InitializeComponent();
            // Must run before the Load handler, because Form_Load reads and fills the controls
            // created here. Assigning each control through its property also wires that control's
            // event handlers.
            InitializeComponent_Impl();

            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// Stays false until the form is first shown, so that the SetBounds in RestoreSettings and
        /// the layout passes during load do not write bounds back to the registry through
        /// Form_Resize.
        /// </summary>
        private bool _formShown;
        private bool _loadingCbo;

        /* ============================================================ */
        /*  Lifecycle                                                    */
        /* ============================================================ */

        private void Form_Load(object sender, EventArgs e)
        {
            // Restores the saved bounds before the window appears, then fills the combos, then
            // puts today's date into both ends of the range.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // Starts input at the start year so the Enter chain in ymd_KeyDown can walk through
            // the filters from the first field.
            txtStYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are skipped while minimized, so the minimized position and size are never
            // stored as the ones to restore next time.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL08");
        }

        /// <summary>
        /// Every move of the size saves bounds once the form is visible and not minimized, so the
        /// registry tracks the last normal size even if the process ends without FormClosed.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// Handles the function keys at form level before the focused control sees them. Returning
        /// true consumes the key, so a text box never receives F6, F9, F10 or Escape.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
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
                case Keys.Escape:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDefaults()
        {
            // Both ends of the range default to today. Month and day come out two digits wide,
            // e.g. "2024","03","07", which is the same shape StYmd and EdYmd build.
            var now = DateTime.Now;
            txtStYY.Text = now.ToString("yyyy"); txtStMM.Text = now.ToString("MM"); txtStDD.Text = now.ToString("dd");
            txtEdYY.Text = now.ToString("yyyy"); txtEdMM.Text = now.ToString("MM"); txtEdDD.Text = now.ToString("dd");
        }

        /* ============================================================ */
        /*  Combo 채우기                                                */
        /* ============================================================ */

        private void LoadCombos()
        {
            _loadingCbo = true;
            try
            {
                // The blank first entry is the "no department" choice: CodeOf returns "" for it
                // and ProSearch passes that as Buse.
                cboBuse.Items.Clear();
                cboBuse.Items.Add("");
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Reads the departments of the current business code (AppGlobals.SaupCd) with
                    // gubun 'P', ordered by code. The business code is passed as the @S parameter.
                    var rows = cn.Query<(string code_010, string name_010)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010 ASC",
                        new { S = AppGlobals.SaupCd }).AsList();
                    // 영업부서는 코드+명 형태로 콤보. 첫 항목은 비움 — 전체 조회
                    foreach (var r in rows)
                        cboBuse.Items.Add(((r.code_010 + " " + r.name_010)).Trim());
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL08.LoadCombos", ex); }
            // Runs after the try so it also happens when the query fails. Index 0 always exists,
            // because the blank item is added before the connection opens.
            cboBuse.SelectedIndex = 0;

            cboVat.Items.Clear();
            // Only "과세" and "면세" become a VatGb filter in ProSearch; the blank entry maps to null.
            cboVat.Items.AddRange(new object[] { "", "과세", "면세" });
            cboVat.SelectedIndex = 0;

            _loadingCbo = false;
        }

        /* ============================================================ */
        /*  Picker (상품 / 매출처)                                        */
        /* ============================================================ */

        private void txtStJepum_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter or F1 opens the product picker for the typed text. SuppressKeyPress stops the
            // key from reaching the text box, so Enter inserts nothing and does not move focus.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJepumSearch(); return; }
            if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(); }
        }

        private void txtStJepum_TextChanged(object sender, EventArgs e)
        {
            // Any change of the name clears the hidden code, so that the product filter is dropped
            // rather than left on a code the user can no longer see.
            txtStJpCd.Text = "";
        }

        private void btnPickJepum_Click(object sender, EventArgs e) => DoJepumSearch();

        /// <summary>
        /// Opens the product picker with the trimmed name as the search key. An empty key only
        /// returns focus to the box, and a null selection (picker closed without a choice) leaves
        /// both boxes unchanged.
        /// </summary>
        private void DoJepumSearch()
        {
            string key = (txtStJepum.Text ?? "").Trim();
            if (key.Length == 0) { txtStJepum.Focus(); return; }
            try
            {
                var sel = JepumSearchHelper.SearchAll(key, this);
                if (sel == null) return;
                // The name must be written before the code: setting the name fires
                // txtStJepum_TextChanged, which blanks txtStJpCd, and only then is the chosen code
                // stored.
                txtStJepum.Text = sel.JpNm;
                txtStJpCd.Text = sel.JpCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL08.DoJepumSearch", ex); }
        }

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter/F1 handling as the product box, opening the customer picker instead.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); return; }
            if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
        }

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Any change of the customer name clears the customer code for the same reason, so the
            // filter cannot remain on an invisible code.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        /// <summary>
        /// Opens the customer picker, asking CustSearchHelper for "매출처" (sales customer) entries
        /// that match the trimmed name. An empty key or a cancelled pick changes nothing.
        /// </summary>
        private void DoCustSearch()
        {
            string key = (txtCustNm.Text ?? "").Trim();
            if (key.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                var sel = CustSearchHelper.Search(key, "매출처", "", this);
                if (sel == null) return;
                // Same ordering rule as in DoJepumSearch: the name goes first, because its
                // TextChanged handler clears txtCustCd, and then the picked code is written.
                txtCustNm.Text = sel.Sangho;
                txtCustCd.Text = sel.CustCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL08.DoCustSearch", ex); }
        }

        /* ============================================================ */
        /*  조회                                                         */
        /* ============================================================ */

        private void ProSearch()
        {
            // Validates both ends as real calendar dates before querying, e.g. 2023/02/29 builds
            // "20230229", which IsYmd8 rejects, so no query runs. The start is not checked against
            // the end.
            string stYmd = StYmd(), edYmd = EdYmd();
            if (!IsYmd8(stYmd) || !IsYmd8(edYmd))
            { MessageBox.Show("조회일자를 확인하세요.", Text); return; }

            // The filter codes come from the hidden code boxes, not from the visible names. A name
            // typed without using the picker therefore leaves the code empty.
            string jpCd = (txtStJpCd.Text ?? "").Trim();
            string custCd = (txtCustCd.Text ?? "").Trim();
            // Uses only the code part of the selected department item.
            string buse = CodeOf(cboBuse);
            string vatSel = (cboVat.Text ?? "").Trim();
            string saup = AppGlobals.SaupCd;

            Cursor = Cursors.WaitCursor;
            try
            {
                // The old result is cleared before the query, so after a failed query the grid
                // shows no stale rows from a previous search.
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                // Collects the filters for either data source. VatGb is set only for the two real
                // tax choices and is null for the blank one.
                var q = new SylaFen.Core.Models.SalesQuery
                {
                    Saup = saup,
                    StartYmd = stYmd,
                    EndYmd = edYmd,
                    JpCd = jpCd,
                    CustCd = custCd,
                    Buse = buse,
                    VatGb = vatSel == "과세" || vatSel == "면세" ? vatSel : null,
                };

                // When the API client is logged in, the async ledger call is waited on
                // synchronously and its result used. Otherwise a SalesService over a
                // SalesRepository reads through the WinForms connection provider. Both paths
                // return an object whose Rows are read below.
                var rowsResult = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetProductLedgerAsync(q).GetAwaiter().GetResult()
                    : new SylaFen.Core.Services.SalesService(
                        new SylaFen.Core.Data.SalesRepository(
                            WinFormsDbConnectionProvider.Instance)).GetProductLedger(q);

                var rows = rowsResult.Rows;

                // ─────────────────────────────────────────────
                //  품번이 바뀔 때마다 <<소계>> 행을 그대로 끼워 넣고,
                //  마지막에 합계 행을 추가한다.
                // ─────────────────────────────────────────────
                // 컬럼 표시: 품번 | 품명 | 일자 | 코드 | 상호 | 규격 | 단위 | 수량 | 단가 | 공급가 | 부가세 | 합계 | 구분 | 과세 | 참고사항 | 전표 | 순번
                int total = 0;
                // The sub_ values hold the current product's running totals and are reset at each
                // product change; the grp_ values hold the grand total and are never reset.
                decimal sub_qty = 0, sub_amt = 0, sub_vat = 0, sub_hap = 0;
                decimal grp_qty = 0, grp_amt = 0, grp_vat = 0, grp_hap = 0;
                // Null means no row has been seen yet, which tells the first row apart from a
                // product whose code is an empty string.
                string prevJp = null;
                string prevNm = "";

                foreach (var x in rows)
                {
                    string jpCdR = (x.jpcd_120 ?? "").Trim();
                    string jpNm = (x.jpnm_020 ?? "").Trim();

                    // 품번이 바뀌면 직전 그룹 소계 출력 후 누적 초기화
                    if (prevJp != null && (prevJp ?? "") != (jpCdR ?? ""))
                    {
                        AddSumRow("소계", prevNm, sub_qty, sub_amt, sub_vat, sub_hap, isTotal: false);
                        sub_qty = sub_amt = sub_vat = sub_hap = 0;
                    }

                    // The code and name show only on the first row of each product. Example for
                    // codes A, A, B: the rows are A, (blank), <<소계>>A, B, <<소계>>B, 합계.
                    bool firstInGroup = (prevJp == null) || ((prevJp ?? "") != (jpCdR ?? ""));
                    string showJpCd = firstInGroup ? jpCdR : "";
                    string showJpNm = firstInGroup ? jpNm : "";

                    // 단위(EA/BOX) 기준 수량/단가 선택
                    bool isEa = (x.eaqty_120 ?? 0) != 0;
                    // A row with a non-zero EA quantity is shown in EA with the per-EA price;
                    // otherwise the BOX quantity and box price are used. Example: eaqty 0, boxqty
                    // 3 shows "BOX" and 3. Subtotals add whichever quantity was shown, as a plain
                    // number.
                    string dan = isEa ? "EA" : "BOX";
                    decimal? qty = isEa ? x.eaqty_120 : x.boxqty_120;
                    decimal? dan_price = isEa ? x.sleaga_120 : x.slboxga_120;

                    string gubun = (x.gubun_120 ?? "").Trim();
                    // The default type "매출" and the default tax type "과세" are shown blank, just as
                    // empty values are. Only other values appear in the 구분 and 과세 columns.
                    string gubunSho = string.IsNullOrEmpty(gubun) || gubun == "매출" ? "" : gubun;
                    string vatGb = (x.vatgb_120 ?? "").Trim();
                    string vatSho = string.IsNullOrEmpty(vatGb) || vatGb == "과세" ? "" : vatGb;

                    // Positional values for the 17 columns defined in InitializeComponent_Impl.
                    // Their order must match that column list, including the two hidden columns at
                    // the end.
                    dgv.Rows.Add(
                        showJpCd, showJpNm,
                        (x.YmdText ?? "").Trim(),
                        (x.custcd_120 ?? "").Trim(),
                        (x.sangho_030 ?? "").Trim(),
                        (x.unit_020 ?? "").Trim(),
                        dan,
                        FmtN(qty),
                        FmtN(dan_price),
                        FmtN(x.amt_120),
                        FmtN(x.vat_120),
                        FmtN(x.hap_120),
                        gubunSho, vatSho,
                        (x.memo_120 ?? "").Trim(),
                        (x.junno_120 ?? "").Trim(),
                        x.seq_120.HasValue ? x.seq_120.Value.ToString() : ""
                    );

                    // Null amounts count as zero in both the subtotal and the grand total.
                    decimal qVal = qty ?? 0, amt = x.amt_120 ?? 0, vatV = x.vat_120 ?? 0, hapV = x.hap_120 ?? 0;
                    sub_qty += qVal; sub_amt += amt; sub_vat += vatV; sub_hap += hapV;
                    grp_qty += qVal; grp_amt += amt; grp_vat += vatV; grp_hap += hapV;

                    // The name is kept so the subtotal row written at the next product change, or
                    // after the loop, can still label the group that just ended.
                    prevJp = jpCdR; prevNm = jpNm;
                    // Counts only detail rows; subtotal and total rows are not included in the
                    // status count.
                    total++;
                }

                // With no detail rows no summary rows are added, so the grid stays empty, and
                // DoPrint and DoExcel then refuse to run.
                if (total > 0)
                {
                    AddSumRow("소계", prevNm, sub_qty, sub_amt, sub_vat, sub_hap, isTotal: false);
                    AddSumRow("합계", "", grp_qty, grp_amt, grp_vat, grp_hap, isTotal: true);
                }

                // The count uses thousands separators, e.g. 1234 → "1,234", followed by the
                // validated yyyyMMdd range.
                lblStatus.Text = $"  조회 완료 — {total:#,##0}건  /  {stYmd}~{edYmd}";
                if (total == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Detail rows added before the failure stay in the grid, and no summary rows are
                // added for them.
                ErrorLogger.Log("frmCHUL08.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on success and on failure, so the grid always resumes layout and the wait
                // cursor is always cleared.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>소계/합계 행</summary>
        private void AddSumRow(string label, string jpNm, decimal qty, decimal amt,
                               decimal vat, decimal hap, bool isTotal)
        {
            // Subtotals are titled "<<소계>>" plus the product name, or just "<<소계>>" when the name
            // is empty; the grand total is titled "합계". The title goes in the 품명 column, and the
            // label goes in the 구분 column.
            string title = isTotal ? "합계" : ("<<소계>>" + jpNm).Trim();
            // Positions match the detail rows: quantity at 7, supply amount at 9, VAT at 10 and
            // total at 11. The unit-price column is left blank because prices of different rows
            // are not summed.
            int idx = dgv.Rows.Add(
                "", title, "", "", "", "", "",
                FmtN(qty), "", FmtN(amt), FmtN(vat), FmtN(hap),
                label, "", "", "", ""
            );
            // A row's DefaultCellStyle takes precedence over the grid's alternating-row colour, so
            // summary rows keep their own background wherever they fall.
            var style = dgv.Rows[idx].DefaultCellStyle;
            style.BackColor = isTotal ? Color.FromArgb(255, 245, 220)   // 연노랑
                                      : Color.FromArgb(232, 240, 252);  // 연파랑
            style.Font = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            style.ForeColor = Color.Black;
        }

        /* ============================================================ */
        /*  이벤트 핸들러                                                */
        /* ============================================================ */

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => DoPrint();
        private void btnExcel_Click(object sender, EventArgs e) => DoExcel();
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        private void DoPrint()
        {
            // The row count includes summary rows, so it is zero only before the first search or
            // after a search with no data.
            if (dgv.Rows.Count == 0)
            { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
            string cond = BuildCond();
            GridReportHelper.PrintGrid(this, dgv, "상품매출장", cond);
        }

        private void DoExcel()
        {
            if (dgv.Rows.Count == 0)
            { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            string cond = BuildCond();
            // The file title carries the date range, e.g. "상품매출장 20240101~20240131", using the
            // same padded strings the search validated.
            GridReportHelper.ExcelExport(this, dgv, "상품매출장 " + StYmd() + "~" + EdYmd(), cond);
        }

        /// <summary>
        /// Builds the bracketed condition line printed with the grid, e.g. "[ 매출일 : 2024-01-01 ~
        /// 2024-01-31   상품 : 전체 ]". The dates come from the raw text boxes, so they are not padded.
        /// The customer and department parts are added only when they are set.
        /// </summary>
        private string BuildCond()
        {
            var sb = new List<string>();
            sb.Add($"매출일 : {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}");
            string jp = (txtStJepum.Text ?? "").Trim();
            sb.Add(jp.Length > 0 ? $"상품 : {jp}" : "상품 : 전체");
            string cn = (txtCustNm.Text ?? "").Trim();
            if (cn.Length > 0) sb.Add($"매출처 : {cn}");
            // Shows the full "code name" text of the department item, not just the code.
            if (CodeOf(cboBuse).Length > 0) sb.Add($"영업부서 : {cboBuse.Text.Trim()}");
            return "[ " + string.Join("   ", sb) + " ]";
        }

        /* YMD 입력 Enter 점프 */
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus through a fixed order and selects the next box's text. Example:
            // Enter in txtEdDD moves to txtStJepum. Enter in txtCustCd runs the search instead of
            // moving.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            var order = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtStJepum, txtCustNm, txtCustCd };
            for (int i = 0; i < order.Length; i++)
            {
                if (sender == order[i])
                {
                    if (sender == txtCustCd) { ProSearch(); return; }
                    // The bounds check keeps the last entry from stepping past the end of the
                    // order.
                    if (i + 1 < order.Length) { order[i + 1].Focus(); order[i + 1].SelectAll(); }
                    return;
                }
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is deferred with BeginInvoke because a mouse click that gives the box
            // focus would otherwise put the caret back and undo the selection.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        /* ============================================================ */
        /*  유틸                                                         */
        /* ============================================================ */

        private string StYmd() => (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        /// <summary>
        /// Like StYmd: joins the trimmed year with month and day each left-padded to two digits,
        /// then left-pads the whole to eight, e.g. "2024","3","7" → "20240307".
        /// </summary>
        private string EdYmd() => (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

        /// <summary>
        /// Returns the text before the first space, or the whole trimmed text when there is no
        /// space. Examples: "P01 영업1팀" → "P01", "P01" → "P01", and the blank item gives "".
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int sp = t.IndexOf(' ');
            // 공백 앞 부분이 코드 (없으면 전체를 코드로 간주)
            return (sp > 0 ? t.Substring(0, sp) : t).Trim();
        }

        private static string SS(string s) => (s ?? "").Trim();

        /// <summary>
        /// Accepts only exact yyyyMMdd strings that form a real date under the invariant culture,
        /// so wrong lengths or impossible days return false.
        /// </summary>
        private static bool IsYmd8(string s) =>
            DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);

        /// <summary>
        /// Null and zero both give an empty cell, and the same applies to zero subtotals. Other
        /// values get thousands separators and at most two decimals, e.g. 1234567.5 →
        /// "1,234,567.5", 3.456 → "3.46".
        /// </summary>
        private static string FmtN(decimal? v)
        {
            if (v == null || v == 0m) return "";
            return v.Value.ToString("#,##0.##");
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it. Every exception is swallowed, so a registry
        /// failure never interrupts a resize or a close.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// Without the key, the form keeps the size set in InitializeComponent_Impl. Missing values
        /// fall back to 1500x800 at (60,60). Width and height are raised to MinimumSize, e.g. a
        /// stored width of 1000 becomes 1300.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500));
                int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800));
                int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
                int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        /* ============================================================ */
        /*  UI 빌드                                                      */
        /* ============================================================ */

        private void InitializeComponent_Impl()
        {
            /* ----- ToolStrip ----- */
            tsMain = new ToolStrip();
            // Each assignment goes through a property setter that attaches the button's Click
            // handler. Creating the buttons here is therefore what connects them to search, print,
            // Excel, printer setup and close.
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();

            /* ----- 조회조건 패널 (단일 행에 인라인 라벨+입력) ----- */
            pnlSearch = new Panel();
            // The date boxes are assigned through properties that attach ymd_KeyDown and txt_Enter
            // to each of them.
            txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
            txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
            btnStPick = new Button(); btnEdPick = new Button();
            // The setters attach the picker key, TextChanged and Enter handlers to txtStJepum and
            // txtCustNm. txtStJpCd gets no handlers, and txtCustCd gets the Enter-chain handler.
            txtStJepum = new TextBox(); txtStJpCd = new TextBox(); btnPickJepum = new Button();
            txtCustNm = new TextBox(); txtCustCd = new TextBox(); btnPickCust = new Button();
            cboBuse = new ComboBox(); cboVat = new ComboBox();

            /* ----- Grid ----- */
            dgv = new DataGridView();

            /* ----- Status bar ----- */
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // Paired with ResumeLayout and PerformLayout at the end, so the controls are laid out
            // once after all of them are added.
            SuspendLayout();

            /* ===== Form ===== */
            Text = "상품매출장";
            // Same key that Form_FormClosed passes to RemoveMenuTab when the form closes.
            Tag = "FRMCHUL08";
            BackColor = Color.FromArgb(240, 242, 248);
            // With no auto scaling, the fixed pixel offsets used in the search panel and column
            // widths are applied as written.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1300, 700);
            KeyPreview = true;
            Size = new Size(1480, 800);

            /* ===== ToolStrip ===== */
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            // Toolbar order is search, separator, print, printer setup, Excel, separator, close.
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            /* ===== 조회 패널 — 단일 행 (높이 48, 입력 24x23) ===== */
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            /* ----- 단일 행: [매출기간] [상품] [매출처] [영업부서▼] [과세▼] ----- */
            // 컨트롤은 PlaceDateRangeInline / PlaceCustInline / PlaceComboInline 이 pnlSearch 에 add 한다.
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);

            // The sections sit left to right in one row: dates at x 0, product at 328, customer at
            // 588, department at 848, tax at 982.
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 328, 1, 23, txtStJepum, txtStJpCd, btnPickJepum, 200, 60, false);

            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 588, 1, 23, txtCustNm, txtCustCd, btnPickCust, 200, 60, false);

            // DropDownList allows only listed items, so CodeOf always sees the blank item or a
            // "code name" entry.
            cboBuse.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 848, 1, 23, cboBuse, 134);

            cboVat.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 982, 1, 23, cboVat, 70);

            /* ===== Grid ===== */
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            // Seventeen columns at indices 0 to 16. The value order in ProSearch and AddSumRow
            // depends on this order.
            dgv.Columns.Add(NewCol("품번", 90, ContentAlignment.MiddleCenter));      // JPCD
            dgv.Columns.Add(NewCol("품명", 220, ContentAlignment.MiddleLeft));       // JPNM
            dgv.Columns.Add(NewCol("일자", 95, ContentAlignment.MiddleCenter));      // YMD_120
            dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));        // CUSTCD_120
            dgv.Columns.Add(NewCol("상호", 210, ContentAlignment.MiddleLeft));       // SANGHO_030
            dgv.Columns.Add(NewCol("규격", 85, ContentAlignment.MiddleLeft));        // UNIT_020
            dgv.Columns.Add(NewCol("단위", 55, ContentAlignment.MiddleCenter));      // EA/BOX
            dgv.Columns.Add(NewCol("수량", 70, ContentAlignment.MiddleRight));       // EAQTY_120/BOXQTY_120
            dgv.Columns.Add(NewCol("단가", 85, ContentAlignment.MiddleRight));       // SLEAGA_120/SLBOXGA_120
            dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));    // AMT_120
            dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));     // VAT_120
            dgv.Columns.Add(NewCol("합계", 110, ContentAlignment.MiddleRight));      // HAP_120
            dgv.Columns.Add(NewCol("구분", 55, ContentAlignment.MiddleCenter));      // GUBUN_120
            dgv.Columns.Add(NewCol("과세", 55, ContentAlignment.MiddleCenter));      // VATGB_120
            dgv.Columns.Add(NewCol("참고사항", 160, ContentAlignment.MiddleLeft));   // MEMO_120
            dgv.Columns.Add(NewCol("전표", 80, ContentAlignment.MiddleCenter));      // JUNNO_120
            dgv.Columns.Add(NewCol("순번", 45, ContentAlignment.MiddleCenter));      // SEQ_120
            // 숨김 컬럼: 전표/순번
            dgv.Columns[15].Visible = false;
            // Columns 15 and 16 (전표, 순번) are filled for every row but hidden, so they are still
            // part of the grid for export helpers that read its columns.
            dgv.Columns[16].Visible = false;
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Column sorting is turned off, which keeps each inserted subtotal row directly under
            // its product group and the total row at the end.
            foreach (DataGridViewColumn c in dgv.Columns) { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }

            /* ===== StatusStrip ===== */
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring lets the status label take the free width of the strip, so long status text
            // is not cut off early.
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docked controls are laid out in reverse order of addition. The status strip and
            // toolstrip are placed first, then the search panel below the toolstrip, and the grid
            // fills the space left over.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            ResumeLayout(false);
            PerformLayout();
        }

        /* ---------------------------------------------------------- */
        /*  Helper builders                                            */
        /* ---------------------------------------------------------- */

        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);

        /// <summary>상품 입력 섹션: [이름 TextBox(좌)] [코드 TextBox(읽기전용)] [… 버튼]</summary>
        private Panel BuildJepumSection(TextBox jpNm, TextBox jpCd, Button btnPick, string title, int x, int y, int width)
        {
            var sec = SaleReportHelper.BuildSection(title, x, y, width, 64);
            var inputFont = new Font("굴림", 10f, FontStyle.Bold);

            int avail = width - 4;        // section border 보정
            int btnW = 30;                // [...] 버튼 폭
            int cdW = 100;                // 코드 입력 폭
            int nmW = avail - cdW - btnW - 30;   // 좌우 padding 30px
            if (nmW < 200) nmW = 200;

            jpNm.Location = new Point(10, 32);
            jpNm.Size = new Size(nmW, 24);
            jpNm.Font = inputFont;
            jpNm.BackColor = Color.White;
            jpNm.BorderStyle = BorderStyle.FixedSingle;
            sec.Controls.Add(jpNm);

            jpCd.Location = new Point(10 + nmW + 10, 32);
            jpCd.Size = new Size(cdW, 24);
            jpCd.Font = inputFont;
            jpCd.BackColor = Color.FromArgb(235, 235, 235);
            jpCd.MaxLength = 20;
            jpCd.ReadOnly = true;
            jpCd.BorderStyle = BorderStyle.FixedSingle;
            sec.Controls.Add(jpCd);

            btnPick.Text = "…";
            btnPick.Location = new Point(10 + nmW + 10 + cdW + 4, 32);
            btnPick.Size = new Size(btnW, 24);
            btnPick.FlatStyle = FlatStyle.Flat;
            btnPick.BackColor = Color.FromArgb(60, 80, 120);
            btnPick.ForeColor = Color.White;
            btnPick.Font = new Font("굴림", 9f, FontStyle.Bold);
            btnPick.Cursor = Cursors.Hand;
            sec.Controls.Add(btnPick);

            return sec;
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
                BackColor = Color.FromArgb(214, 219, 227), // 라벨 배경색 (옅고 어둡지 않게)
                BorderStyle = BorderStyle.FixedSingle,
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
                BackColor = Color.FromArgb(214, 219, 227), // 라벨 배경색 (옅고 어둡지 않게)
                BorderStyle = BorderStyle.FixedSingle,
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = new Font("굴림", 10f, FontStyle.Bold);
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Makes the grid a read-only, full-row, single-selection view with no row headers and no
        /// user-added rows.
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
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // Header visual styles must be off, or the custom header background and fore colours
            // set below would not be drawn.
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 24;

            var ch = g.ColumnHeadersDefaultCellStyle;
            ch.BackColor = Color.FromArgb(51, 68, 100);
            ch.ForeColor = Color.White;
            // 헤더 Bold — 시스템 표준 폰트 사용.
            ch.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            ch.Alignment = DataGridViewContentAlignment.MiddleCenter;

            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>
        /// Maps the two supported ContentAlignment values to the grid's alignment; any other value
        /// falls back to MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black },
            };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            // AutoSize is turned off so the fixed 110x36 size applies to each button regardless of
            // its text length.
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        /* ============================================================ */
        /*  Designer fields                                              */
        /* ============================================================ */

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // Disposes the component container only on explicit disposal, and the base class
            // dispose always runs even if that throws.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }
        private System.ComponentModel.IContainer components;

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() { }

        private ToolStrip _tsMain;
        private ToolStrip tsMain
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _tsMain;
            [MethodImpl(MethodImplOptions.Synchronized)] set => _tsMain = value;
        }
        /// <summary>
        /// Each setter removes the handler from the old control and adds it to the new one, so
        /// replacing a control never leaves two handlers attached.
        /// </summary>
        private ToolStripButton _btnSearch;
        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSearch;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; }
        }
        private ToolStripButton _btnPrint;
        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrint;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; }
        }
        private ToolStripButton _btnExcel;
        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnExcel;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; }
        }
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrintSetup;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; }
        }
        private ToolStripButton _btnClose;
        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnClose;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; }
        }

        private Panel pnlSearch;

        /* YMD inputs */
        private TextBox _txtStYY, _txtStMM, _txtStDD, _txtEdYY, _txtEdMM, _txtEdDD;
        /// <summary>
        /// All six date boxes share ymd_KeyDown for the Enter chain and txt_Enter for
        /// select-on-focus.
        /// </summary>
        private TextBox txtStYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStYY;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtStYY != null) { _txtStYY.KeyDown -= ymd_KeyDown; _txtStYY.Enter -= txt_Enter; } _txtStYY = value; if (_txtStYY != null) { _txtStYY.KeyDown += ymd_KeyDown; _txtStYY.Enter += txt_Enter; } }
        }
        private TextBox txtStMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStMM;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtStMM != null) { _txtStMM.KeyDown -= ymd_KeyDown; _txtStMM.Enter -= txt_Enter; } _txtStMM = value; if (_txtStMM != null) { _txtStMM.KeyDown += ymd_KeyDown; _txtStMM.Enter += txt_Enter; } }
        }
        private TextBox txtStDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStDD;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtStDD != null) { _txtStDD.KeyDown -= ymd_KeyDown; _txtStDD.Enter -= txt_Enter; } _txtStDD = value; if (_txtStDD != null) { _txtStDD.KeyDown += ymd_KeyDown; _txtStDD.Enter += txt_Enter; } }
        }
        private TextBox txtEdYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdYY;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtEdYY != null) { _txtEdYY.KeyDown -= ymd_KeyDown; _txtEdYY.Enter -= txt_Enter; } _txtEdYY = value; if (_txtEdYY != null) { _txtEdYY.KeyDown += ymd_KeyDown; _txtEdYY.Enter += txt_Enter; } }
        }
        private TextBox txtEdMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdMM;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtEdMM != null) { _txtEdMM.KeyDown -= ymd_KeyDown; _txtEdMM.Enter -= txt_Enter; } _txtEdMM = value; if (_txtEdMM != null) { _txtEdMM.KeyDown += ymd_KeyDown; _txtEdMM.Enter += txt_Enter; } }
        }
        private TextBox txtEdDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdDD;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtEdDD != null) { _txtEdDD.KeyDown -= ymd_KeyDown; _txtEdDD.Enter -= txt_Enter; } _txtEdDD = value; if (_txtEdDD != null) { _txtEdDD.KeyDown += ymd_KeyDown; _txtEdDD.Enter += txt_Enter; } }
        }
        private Button _btnStPick, _btnEdPick;
        private Button btnStPick
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnStPick;
            [MethodImpl(MethodImplOptions.Synchronized)] set => _btnStPick = value;
        }
        private Button btnEdPick
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnEdPick;
            [MethodImpl(MethodImplOptions.Synchronized)] set => _btnEdPick = value;
        }

        /* 상품 */
        private TextBox _txtStJepum, _txtStJpCd;
        private TextBox txtStJepum
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStJepum;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStJepum != null) { _txtStJepum.KeyDown -= txtStJepum_KeyDown; _txtStJepum.TextChanged -= txtStJepum_TextChanged; _txtStJepum.Enter -= txt_Enter; }
                _txtStJepum = value;
                if (_txtStJepum != null) { _txtStJepum.KeyDown += txtStJepum_KeyDown; _txtStJepum.TextChanged += txtStJepum_TextChanged; _txtStJepum.Enter += txt_Enter; }
            }
        }
        private TextBox txtStJpCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStJpCd;
            [MethodImpl(MethodImplOptions.Synchronized)] set => _txtStJpCd = value;
        }
        private Button _btnPickJepum;
        private Button btnPickJepum
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPickJepum;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnPickJepum != null) _btnPickJepum.Click -= btnPickJepum_Click; _btnPickJepum = value; if (_btnPickJepum != null) _btnPickJepum.Click += btnPickJepum_Click; }
        }

        /* 매출처 */
        private TextBox _txtCustNm, _txtCustCd;
        private TextBox txtCustNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCustNm;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustNm != null) { _txtCustNm.KeyDown -= txtCustNm_KeyDown; _txtCustNm.TextChanged -= txtCustNm_TextChanged; _txtCustNm.Enter -= txt_Enter; }
                _txtCustNm = value;
                if (_txtCustNm != null) { _txtCustNm.KeyDown += txtCustNm_KeyDown; _txtCustNm.TextChanged += txtCustNm_TextChanged; _txtCustNm.Enter += txt_Enter; }
            }
        }
        /// <summary>
        /// txtCustCd is wired to ymd_KeyDown, so Enter in this box runs the search.
        /// </summary>
        private TextBox txtCustCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCustCd;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_txtCustCd != null) { _txtCustCd.KeyDown -= ymd_KeyDown; _txtCustCd.Enter -= txt_Enter; } _txtCustCd = value; if (_txtCustCd != null) { _txtCustCd.KeyDown += ymd_KeyDown; _txtCustCd.Enter += txt_Enter; } }
        }
        private Button _btnPickCust;
        private Button btnPickCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPickCust;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click; _btnPickCust = value; if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click; }
        }

        /* 콤보 */
        private ComboBox _cboBuse, _cboVat;
        private ComboBox cboBuse
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _cboBuse;
            [MethodImpl(MethodImplOptions.Synchronized)] set => _cboBuse = value;
        }
        private ComboBox cboVat
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _cboVat;
            [MethodImpl(MethodImplOptions.Synchronized)] set => _cboVat = value;
        }

        private DataGridView _dgv;
        /// <summary>
        /// Filled only by ProSearch and AddSumRow, and read by DoPrint and DoExcel.
        /// </summary>
        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)] get => _dgv;
            [MethodImpl(MethodImplOptions.Synchronized)] set => _dgv = value;
        }

        private class SaleLine
        {
            public string ymd { get; set; }
            public string custcd_120 { get; set; }
            public string sangho_030 { get; set; }
            public string junno_120 { get; set; }
            public int? seq_120 { get; set; }
            public string jpcd_120 { get; set; }
            public string jpnm_020 { get; set; }
            public string unit_020 { get; set; }
            public string danwi_020 { get; set; }
            public decimal? eaqty_120 { get; set; }
            public decimal? sleaga_120 { get; set; }
            public decimal? amt_120 { get; set; }
            public decimal? vat_120 { get; set; }
            public decimal? hap_120 { get; set; }
            public string gubun_120 { get; set; }
            public string vatgb_120 { get; set; }
            public string memo_120 { get; set; }
        }

        // StatusStrip child
        private StatusStrip stBar;
        /// <summary>
        /// Updated by ProSearch with the row count and the searched date range.
        /// </summary>
        private ToolStripStatusLabel lblStatus;
    }
}
