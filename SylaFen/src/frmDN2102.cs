/*
 * Shows quote ledger lines for a date range in a read-only grid. The lines can be filtered by
 * three cascading category combos, a customer and a tax type. A bold subtotal row is added
 * whenever the customer name changes, and one grand total closes the list. Load restores the
 * window bounds from the registry, fills the category combos, sets both dates to today and builds
 * the customer list for that range. Shown applies the quote display options once its handler
 * returns. ProSearch picks its data source from the API client's login state and the user's scope,
 * and the form saves its bounds on resize and close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// 일자별견적원장 (DN2102) — 견적 WJ260 기준.
    /// 거래처별 소계, 합계.
    /// </summary>
    public class frmDN2102 : Form
    {
        /// <summary>
        /// Registry key under HKEY_CURRENT_USER that SaveSettings writes and RestoreSettings reads;
        /// it holds only the four window bound values.
        /// </summary>
        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmDN2102";
        /// <summary>
        /// First entry of both the customer and the tax-type combos. ProSearch turns it into an
        /// empty customer filter, but passes the tax-type text, this value included, through
        /// unchanged.
        /// </summary>
        private const string CUST_ALL = "전체";

        /// <summary>
        /// Set once in Form_Shown; until then Form_Resize skips saving, so size changes made while
        /// the form is built and restored are not written to the registry.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// True while RefreshCustList rebuilds the customer combo, so its SelectedIndexChanged does
        /// not start a search for each programmatic change; the category handlers check it too.
        /// </summary>
        private bool _loadingCbo;

        private System.ComponentModel.IContainer components;

        public frmDN2102()
        {
            InitializeComponent();
            // Creates every control and wires their events; it must run before any handler below,
            // since all of them use these fields.
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>권한/세션 범위.</summary>
        private readonly SalesScope Scope = SalesScope.ForUser();

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored after InitializeComponent_Impl has set MinimumSize, which
            // RestoreSettings uses as the lower limit for width and height.
            RestoreSettings();
            LoadCombos();
            // Sets both dates to today and builds the customer list for that one-day range.
            InitDefaults();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // Posted with BeginInvoke so the column hiding and group header are applied from the
            // message loop after the Shown handler has returned.
            BeginInvoke(new System.Action(ApplyQuoteOption));
            txtSTYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window reports its minimized position, so bounds are only saved when the
            // window is normal or maximized.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();

            // Removes this form's tab from the MDI parent; the key matches the Tag set in
            // InitializeComponent_Impl.
            if (MdiParent is frmMain parent)
                parent.RemoveMenuTab("FRMDN2102");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Each resize after the first show writes the current bounds to the registry at once.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F6 and Esc are handled at form level, so they work whichever control has focus;
            // returning true keeps the key from reaching that control.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── 날짜/콤보 초기화 ─────────────────────────────────────────────────

        private void InitDefaults()
        {
            DateTime now = DateTime.Now;
            // The year, month and day boxes are filled separately; StYmd and EdYmd join them back
            // into yyyyMMdd.
            txtSTYY.Text = now.ToString("yyyy");
            txtSTMM.Text = now.ToString("MM");
            txtSTDD.Text = now.ToString("dd");

            txtEDYY.Text = now.ToString("yyyy");
            txtEDMM.Text = now.ToString("MM");
            txtEDDD.Text = now.ToString("dd");

            // Rebuilt here because the customer list only holds names that have quotes within the
            // date range.
            RefreshCustList();
        }

        /// <summary>
        /// Static, so one pair of fonts serves every instance of the form for header labels and
        /// input boxes.
        /// </summary>
        private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
        private static readonly System.Drawing.Font _tbFont = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);

        private void LoadCombos()
        {
            // 과세 — 전체/과세/면세
            cboVat.Items.Clear();
            // The tax-type text is sent to the query exactly as displayed, so these strings are
            // the filter values.
            cboVat.Items.AddRange(new[] { CUST_ALL, "과세", "면세" });
            cboVat.SelectedIndex = 0;

            // Each category combo starts with a blank entry that means no filter; CodeOf returns
            // an empty string for it.
            cboDS.Items.Clear(); cboDS.Items.Add("");
            cboJS.Items.Clear(); cboJS.Items.Add("");
            cboSS.Items.Clear(); cboSS.Items.Add("");

            try
            {
                // Category items are stored as code, space, name; CodeOf later takes the part
                // before the first space as the code.
                using var con = DbHelper.GetMainConnection();

                foreach (var row in con.Query<(string code, string name)>(
                    "SELECT code_021, name_021 FROM WJ021 WHERE saup_021=@S ORDER BY name_021 ASC",
                    new { S = AppGlobals.SaupCd }))
                    cboDS.Items.Add((row.code + " " + row.name).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN2102.LoadCombos", ex); }

            // Selecting index 0 raises cboDS_SelectedIndexChanged, since the guard flag is false
            // here, which resets cboJS and, through it, cboSS to their blank entries. The blank
            // entry added before the try keeps index 0 valid even when the query fails.
            cboDS.SelectedIndex = 0;
            cboJS.SelectedIndex = 0;
            cboSS.SelectedIndex = 0;
        }

        private void cboDS_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The middle combo is reloaded from the code chosen in the first; a blank first choice
            // leaves only the blank entry.
            if (_loadingCbo) return;
            string ds = CodeOf(cboDS);
            cboJS.Items.Clear(); cboJS.Items.Add("");
            if (ds.Length > 0)
            {
                try
                {
                    using var con = DbHelper.GetMainConnection();
                    foreach (var row in con.Query<(string code, string name)>(
                        "SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@S AND sort_022=@DS ORDER BY name_022 ASC",
                        new { S = AppGlobals.SaupCd, DS = ds }))
                        cboJS.Items.Add((row.code + " " + row.name).Trim());
                }
                catch (Exception ex) { ErrorLogger.Log("frmDN2102.cboDS", ex); }
            }
            // Setting the index raises cboJS_SelectedIndexChanged, so the third combo is cleared
            // whenever the first one changes.
            cboJS.SelectedIndex = 0;
        }

        private void cboJS_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingCbo) return;
            string ds = CodeOf(cboDS), js = CodeOf(cboJS);
            cboSS.Items.Clear(); cboSS.Items.Add("");
            // The third list depends on both higher codes, so it is queried only when both are
            // chosen.
            if (ds.Length > 0 && js.Length > 0)
            {
                try
                {
                    using var con = DbHelper.GetMainConnection();
                    foreach (var row in con.Query<(string code, string name)>(
                        "SELECT code_023, name_023 FROM WJ023 WHERE sort1_023=@DS AND sort2_023=@JS ORDER BY name_023 ASC",
                        new { DS = ds, JS = js }))
                        cboSS.Items.Add((row.code + " " + row.name).Trim());
                }
                catch (Exception ex) { ErrorLogger.Log("frmDN2102.cboJS", ex); }
            }
            cboSS.SelectedIndex = 0;
        }

        private void RefreshCustList()
        {
            _loadingCbo = true;
            // The current text is kept so the same customer stays selected if it still has quotes
            // in the new date range.
            string prev = cboCust.Text ?? "";
            cboCust.Items.Clear();
            cboCust.Items.Add(CUST_ALL);

            try
            {
                using var con = DbHelper.GetMainConnection();
                // The sacd_260 condition is appended only when Scope.HasSacd is true. The dates
                // are the raw text of the date boxes joined by StYmd and EdYmd, and they are not
                // validated here.
                var rows = con.Query<string>(
                    "SELECT DISTINCT sangho_260 FROM WJ260 " +
                    "WHERE saup_260=@S AND ymd_260 BETWEEN @ST AND @ED AND sangho_260 IS NOT NULL" +
                    (Scope.HasSacd ? " AND sacd_260=@SA" : "") +
                    " ORDER BY sangho_260",
                    new { S = AppGlobals.SaupCd, ST = StYmd(), ED = EdYmd(), SA = Scope.Sacd });
                foreach (var name in rows)
                {
                    // Names are trimmed and blanks dropped, so the list holds the same trimmed
                    // text that ProSearch sends as the customer filter.
                    string s = SS(name);
                    if (s.Length > 0) cboCust.Items.Add(s);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN2102.RefreshCustList", ex); }

            // Index 0 selects the all-customers entry, and the previous name is selected again if
            // it is in the new list; both changes happen with the guard set, so neither starts a
            // search.
            cboCust.SelectedIndex = 0;
            if (prev.Length > 0 && cboCust.Items.Contains(prev)) cboCust.Text = prev;
            _loadingCbo = false;
        }

        private void cboCust_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingCbo) return;
            // 거래처 선택 즉시 자동 조회.
            ProSearch();
        }

        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus along the six date boxes in order. Enter in the last box rebuilds
            // the customer list for the new range and moves on to the first category combo.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            var seq = new[] { txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD };
            // IndexOf returns -1 for a sender outside the array, which falls through to the
            // refresh just like the last box.
            int i = System.Array.IndexOf(seq, (TextBox)sender);
            if (i >= 0 && i < seq.Length - 1) { seq[i + 1].Focus(); seq[i + 1].SelectAll(); return; }
            RefreshCustList();
            cboDS.Focus();
        }

        // ── 조회 ────────────────────────────────────────────────────────────

        private void ProSearch()
        {
            string st = StYmd(), ed = EdYmd();
            // Both dates must parse as real calendar days, so 20240230 is rejected, before
            // anything is cleared or queried.
            if (!IsYmd8(st) || !IsYmd8(ed))
            {
                MessageBox.Show("조회일자를 확인하세요.", Text);
                return;
            }

            string ds = CodeOf(cboDS);
            string js = CodeOf(cboJS);
            string ss = CodeOf(cboSS);
            // The all-customers entry becomes an empty Sangho; any other text is sent as the
            // customer name.
            string cust = SS(cboCust.Text);
            if (cust == CUST_ALL) cust = "";
            string vatGb = SS(cboVat.Text);

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // Rows are cleared before the fetch, so a failed query leaves an empty grid rather
                // than the previous result.
                dgv.Rows.Clear();

                // The b totals cover the current customer run and are reset at each subtotal; the
                // g totals run over all rows for the final total.
                decimal bTot = 0m, bSup = 0m, bVatSum = 0m, bHap = 0m;
                decimal gTot = 0m, gSup = 0m, gVatSum = 0m, gHap = 0m;

                // Holds the previous row's trimmed customer name; null marks that no row has been
                // added yet, so no subtotal comes before the first group.
                string prev = null;
                int rows = 0;

                var q = new LedgerQuery
                {
                    Saup = AppGlobals.SaupCd,
                    StartYmd = st,
                    EndYmd = ed,
                    Sangho = cust,
                    Sort1 = ds,
                    Sort2 = js,
                    Sort3 = ss,
                    VatGb = vatGb,
                    Sacd = Scope.Sacd
                };
                // The API is used only when the client is logged in and the scope has no Sacd;
                // otherwise the local SalesService runs the same LedgerQuery. The async call is
                // waited on synchronously, so the UI thread is held until it returns.
                var data = (QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd
                    ? (IReadOnlyList<QuoteLedgerRow>)QuatafenApiClient.Instance.GetQuoteLedgerAsync(q).GetAwaiter().GetResult()
                    : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetQuoteLedger(q));
                foreach (var r in data)
                {
                    string sang = SS(r.sangho_260);

                    // A subtotal is written whenever the name differs from the row before, so
                    // grouping follows the order in which rows arrive. For rows A, A, B the grid
                    // gets A, A, the subtotal of A, B, and then after the loop the subtotal of B
                    // and the grand total; a customer that reappears later gets a second subtotal.
                    if (prev != null && prev != sang)
                    {
                        AddSumRow("소계", bTot, bSup, bVatSum, bHap);
                        bTot = bSup = bVatSum = bHap = 0m;
                    }

                    // Missing quantities and amounts count as zero, both in the row and in the
                    // running totals.
                    decimal tot = r.totqty_260 ?? 0, sup = r.amt_260 ?? 0, vat = r.vat_260 ?? 0, hap = r.hap_260 ?? 0;

                    dgv.Rows.Add(new object[]
                    {
                        SS(r.ymd),           // 0  일자
                        SS(r.custcd_260),     // 1  코드
                        sang,               // 2  상호
                        SS(r.jpcd_260),       // 3  품번
                        SS(r.jpnm_020),       // 4  품명
                        SS(r.unit_020),       // 5  규격
                        SS(r.danwi_260),      // 6  단위
                        FmtQ(r.cnt_260),      // 7  입수
                        FmtQ(r.boxqty_260),   // 8  박스수
                        FmtQ(r.eaqty_260),    // 9  낱개수
                        FmtQ(tot),            // 10 총수량
                        FmtN(r.slboxga_260 ?? 0), // 11 박스가
                        FmtN(r.sleaga_260 ?? 0),  // 12 낱개가
                        FmtN(sup),            // 13 공급가
                        FmtN(vat),            // 14 부가세
                        FmtN(hap),            // 15 합계
                        SS(r.gubun_260),     // 16 구분
                        SS(r.vatgb_260),     // 17 과세
                    });

                    // The group and grand accumulators take the same four values, so the grand
                    // total equals the sum of the subtotals.
                    bTot += tot; bSup += sup; bVatSum += vat; bHap += hap;
                    gTot += tot; gSup += sup; gVatSum += vat; gHap += hap;

                    prev = sang;
                    rows++;
                }

                // The trailing subtotal closes the last group; with no rows neither sum row is
                // written.
                if (rows > 0)
                {
                    AddSumRow("소계", bTot, bSup, bVatSum, bHap);
                    AddSumRow("합계", gTot, gSup, gVatSum, gHap);
                }

                // The count covers data rows only; subtotal and total rows are not included.
                lblStatus.Text = $"  조회 완료 — {rows:#,##0}건  /  {st}~{ed}";
                if (rows == 0) MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN2102.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs after success or failure, so the grid layout is always resumed and the
                // cursor restored.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>소계/합계 행 — 굵은 글씨 배경.</summary>
        private void AddSumRow(string label, decimal qty, decimal amt, decimal vat, decimal hap)
        {
            // The 18 values follow the column order in InitializeComponent_Impl. The label sits in
            // the 단위 column (index 6), the quantity in 총수량 (10) and the amounts in 공급가, 부가세 and 합계
            // (13 to 15). Adding or moving a column means updating this list and the one in
            // ProSearch.
            int ri = dgv.Rows.Add("", "", "", "", "", "", label, "", "", "",
                FmtQ(qty), "", "", FmtN(amt), FmtN(vat), FmtN(hap), "", "");

            // Only the 합계 label gets the darker background; every other label, 소계 included, gets
            // the lighter one.
            bool isTotal = label == "합계";
            var st = dgv.Rows[ri].DefaultCellStyle;
            st.BackColor = isTotal ? Color.FromArgb(0xDC, 0xE2, 0xF0) : Color.FromArgb(0xEC, 0xF0, 0xF8);
            st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        }

        /// <summary>견적 출력 옵션(QTY_QUOTE/AMT_QUOTE)에 따라 수량/금액 컬럼 숨김 + 단일/묶음 머리 토글. 박스수/낱개수/총수량 헤더 텍스트 식별.</summary>
        private void ApplyQuoteOption()
        {
            try
            {
                // '2' and true are passed as the fallback values for the quantity rule and the
                // amount display.
                char qtyRule    = AppSetting.QtyRuleOf("QTY_QUOTE", '2');
                bool showAmount = AppSetting.YnOf("AMT_QUOTE", true);

                // Columns are found by their header text, so renaming a header in
                // InitializeComponent_Impl stops that column from being hidden. 낱개수, 낱개가 and 합계
                // are never hidden here.
                foreach (DataGridViewColumn col in dgv.Columns)
                {
                    string h = (col.HeaderText ?? "").Trim();
                    if (h == "박스수")        GridColumnChooser.SetSystemHidden(col, !QtyRule.UseBoxQty(qtyRule));
                    else if (h == "총수량")   GridColumnChooser.SetSystemHidden(col, !QtyRule.UseTotQty(qtyRule));
                    else if (h == "박스가")   GridColumnChooser.SetSystemHidden(col, !QtyRule.UseBoxGa(qtyRule));
                    else if (h == "공급가" || h == "부가세") GridColumnChooser.SetSystemHidden(col, !showAmount);
                }
                // The group header is rebuilt from the same rule after the visibility changes.
                ApplyGridGroupHeader(qtyRule);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN2102.ApplyQuoteOption", ex); }
        }

        /// <summary>머리 모드: 2=박스수+낱개수 → [수량]/[단가], 3=박스수+낱개수+총수량 → [수량]만, 그 외=해제.</summary>
        private void ApplyGridGroupHeader(char rule)
        {
            try
            {
                // An index stays -1 when its header is not found, and each span below requires all
                // of its columns to be found.
                int iBox = -1, iEa = -1, iTot = -1, iBg = -1, iEg = -1;
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수":   iBox = c.Index; break;
                        case "낱개수":   iEa  = c.Index; break;
                        case "총수량":   iTot = c.Index; break;
                        case "박스가":   iBg  = c.Index; break;
                        case "낱개가":   iEg  = c.Index; break;
                    }
                }

                var spans = new List<(string Caption, int[] Cols)>();
                var subMap = new Dictionary<int, string>();

                // Rule '2' spans 수량 over the box and piece count columns and, when both price
                // columns exist, 단가 over the two prices; subMap gives each spanned column its sub
                // caption.
                if (rule == '2' && iBox >= 0 && iEa >= 0)
                {
                    spans.Add(("수량", new[] { iBox, iEa })); subMap[iBox] = "박스"; subMap[iEa] = "낱개";
                    if (iBg >= 0 && iEg >= 0)
                    {
                        spans.Add(("단가", new[] { iBg, iEg })); subMap[iBg] = "박스"; subMap[iEg] = "낱개";
                    }
                }
                else if (rule == '3' &&
                         iBox >= 0 && iEa >= 0 && iTot >= 0)
                {
                    // Rule '3' spans 수량 over all three quantity columns, and no price span is
                    // added.
                    spans.Add(("수량", new[] { iBox, iEa, iTot }));
                    subMap[iBox] = "박스"; subMap[iEa] = "낱개"; subMap[iTot] = "총수량";
                }

                // With no span, any header attached earlier is removed, so switching to another
                // rule clears it.
                if (spans.Count > 0) GridGroupHeader.Attach(dgv, spans, subMap);
                else                 GridGroupHeader.Detach(dgv);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN2102.ApplyGridGroupHeader", ex); }
        }

        // ── 툴바 ────────────────────────────────────────────────────────────

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // An empty grid is rejected before printing; the title carries the date range as typed
            // in the boxes, without validation.
            if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
            GridReportHelper.PrintGrid(this, dgv,
                "일자별견적원장 " + StYmd() + "~" + EdYmd());
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            // Same guard and title pattern as printing, used for the Excel export.
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            GridReportHelper.ExcelExport(this, dgv,
                "일자별견적원장 " + StYmd() + "~" + EdYmd());
        }
        private void btnSettings_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ── 유틸 ────────────────────────────────────────────────────────────

        private string StYmd() =>
            txtSTYY.Text.Trim().PadLeft(4, '0') + txtSTMM.Text.Trim().PadLeft(2, '0') + txtSTDD.Text.Trim().PadLeft(2, '0');

        /// <summary>
        /// Each part is trimmed and zero-padded to its width, so year 2024, month 3 and day 5 give
        /// 20240305; StYmd does the same with the start boxes.
        /// </summary>
        private string EdYmd() =>
            txtEDYY.Text.Trim().PadLeft(4, '0') + txtEDMM.Text.Trim().PadLeft(2, '0') + txtEDDD.Text.Trim().PadLeft(2, '0');

        /// <summary>
        /// Returns the text before the first space of a code-and-name item, so "A01 Snacks" gives
        /// A01. Text without a space is returned whole, and a blank entry gives an empty string.
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string v = (cbo.Text ?? "").Trim();
            if (v.Length == 0) return "";
            int sp = v.IndexOf(' ');
            return (sp > 0 ? v.Substring(0, sp) : v).Trim();
        }

        /// <summary>
        /// Null-safe trim used for every string taken from the data rows and the combos.
        /// </summary>
        private static string SS(string s) => (s ?? "").Trim();

        /// <summary>
        /// Exact yyyyMMdd parse with the invariant culture, so both the format and calendar
        /// validity are checked.
        /// </summary>
        private static bool IsYmd8(string s) =>
            DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                                   System.Globalization.DateTimeStyles.None, out _);

        /// <summary>
        /// Zero shows as an empty cell; other values get thousands separators and at most two
        /// decimals, so 1234.567 shows as 1,234.57 and 1500 as 1,500.
        /// </summary>
        private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
        /// <summary>
        /// Same format as FmtN, with null treated as zero and so shown blank.
        /// </summary>
        private static string FmtQ(decimal? v)
        {
            decimal val = v ?? 0;
            return val == 0 ? "" : val.ToString("#,##0.##");
        }

        // ── 폼/그리드 상태 저장 ───────────────────────────────────────────

        /// <summary>창 위치/크기를 HKCU 레지스트리에 저장.</summary>
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it when absent; any registry error is
                // swallowed, so saving never interrupts a resize or close.
                using var root = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (root == null) return;
                root.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                root.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                root.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                root.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>창 위치/크기 레지스트리 복원.</summary>
        private void RestoreSettings()
        {
            try
            {
                // If the key was never written, the size set in InitializeComponent_Impl stays.
                // Missing values fall back to 30, 30, 1300 and 700, width and height are raised to
                // MinimumSize (1100 by 560) when smaller, and any error leaves the bounds
                // unchanged.
                using var root = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (root == null) return;
                SetBounds(
                    Convert.ToInt32(root.GetValue("FORM_LEFT", 30)),
                    Convert.ToInt32(root.GetValue("FORM_TOP", 30)),
                    Math.Max(Convert.ToInt32(root.GetValue("FORM_WIDTH", 1300)), MinimumSize.Width),
                    Math.Max(Convert.ToInt32(root.GetValue("FORM_HEIGHT", 700)), MinimumSize.Height));
            }
            catch { }
        }

        /// <summary>
        /// Builds the toolbar, search panel, grid and status bar in code, wiring their events and
        /// placing them with fixed pixel layout.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnSettings = new ToolStripButton();
            btnClose = new ToolStripButton();

            pnlSearch = new Panel();
            txtSTYY = new TextBox();
            txtSTMM = new TextBox();
            txtSTDD = new TextBox();
            txtEDYY = new TextBox();
            txtEDMM = new TextBox();
            txtEDDD = new TextBox();
            cboDS = new ComboBox();
            cboJS = new ComboBox();
            cboSS = new ComboBox();
            cboCust = new ComboBox();
            cboVat = new ComboBox();

            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // cboSS and cboVat get no handler, so changing them takes effect only at the next
            // search; cboCust is wired further down.
            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnSettings.Click += btnSettings_Click;
            btnClose.Click += btnClose_Click;
            foreach (var tb in new[] { txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD })
                tb.KeyDown += date_KeyDown;
            cboDS.SelectedIndexChanged += cboDS_SelectedIndexChanged;
            cboJS.SelectedIndexChanged += cboJS_SelectedIndexChanged;

            SuspendLayout();

            Text = "일자별견적원장";
            Tag = "FRMDN2102";
            BackColor = Color.FromArgb(240, 242, 248);
            // Scaling is off, so the pixel positions used for the search panel controls apply as
            // written.
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            MinimumSize = new Size(1100, 560);
            KeyPreview = true;
            Size = new Size(1300, 700);

            // ── 툴바 ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // The custom renderer paints the strip in the same color as its BackColor, so the
            // toolbar shows as one flat band.
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings, "설정", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));

            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose
            });

            // ── 검색 패널 ──
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            // Headers sit at y 1 and their inputs at y 23, with each header as wide as the inputs
            // below it.
            AddHdr(pnlSearch, "견적기간", 2, 1, 332);
            StyleNum(txtSTYY, 2, 23, 48); StyleNum(txtSTMM, 50, 23, 34); StyleNum(txtSTDD, 84, 23, 34);
            pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(158, 23), Size = new Size(16, 24), TextAlign = System.Drawing.ContentAlignment.MiddleCenter, Font = _tbFont });
            StyleNum(txtEDYY, 180, 23, 48); StyleNum(txtEDMM, 228, 23, 34); StyleNum(txtEDDD, 262, 23, 34);

            AddHdr(pnlSearch, "대분류", 334, 1, 150);
            StyleCbo(cboDS, 334, 23, 150);
            AddHdr(pnlSearch, "중분류", 484, 1, 150);
            StyleCbo(cboJS, 484, 23, 150);
            AddHdr(pnlSearch, "소분류", 634, 1, 150);
            StyleCbo(cboSS, 634, 23, 150);

            AddHdr(pnlSearch, "견적처", 784, 1, 200);
            StyleCbo(cboCust, 784, 23, 200);
            // Any selection change made outside RefreshCustList starts a search at once.
            cboCust.SelectedIndexChanged += cboCust_SelectedIndexChanged;
            AddHdr(pnlSearch, "과세", 984, 1, 80);
            StyleCbo(cboVat, 984, 23, 80);

            pnlSearch.Controls.AddRange(new Control[]
            {
                txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD,
                cboDS, cboJS, cboSS, cboCust, cboVat
            });

            // ── 그리드 ──
            ConfigGrid(dgv, 23);
            dgv.Dock = DockStyle.Fill;

            // This column order fixes the indices that ProSearch and AddSumRow write to, and these
            // header texts are what ApplyQuoteOption and ApplyGridGroupHeader look up.
            dgv.Columns.Add(NewCol("일자", 80, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("코드", 70, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호", 150, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품번", 100, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 170, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 80, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 60, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("입수", 60, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스수", 70, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 70, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량", 80, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스가", 90, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개가", 90, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 100, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 90, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("합계", 110, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분", 60, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("과세", 60, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.DefaultCellStyle.ForeColor = Color.Black;

            foreach (DataGridViewColumn col in dgv.Columns)
            {
                // Sorting is off for every column, which keeps the subtotal and total rows where
                // ProSearch placed them.
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.ReadOnly = true;
            }

            // ── 상태바 ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // The fill grid is added first; docking is laid out from the last-added control
            // inward, so the status bar, toolbar and search panel take their edges before the grid
            // fills the rest.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Label sized to its text plus 14 pixels and 20 pixels high, in the same colors as AddHdr.
        /// </summary>
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        /// <summary>
        /// Header label with a given width and a height of 22 pixels, placed above an input.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        /// <summary>
        /// Positions a date box and gives it the shared input font and a flat border.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Left;
        }

        /// <summary>
        /// DropDownList stops typing, so each combo's text is always one of its items.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Sets the shared grid look; ReadOnly and the disabled add and delete rows keep the ledger
        /// display-only.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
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
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;

            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;

            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>
        /// Maps the drawing alignment to the grid's cell alignment: MiddleCenter and MiddleRight
        /// carry over, and anything else becomes MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
        {
            DataGridViewContentAlignment dgAlign = align == System.Drawing.ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter
                                                  : align == System.Drawing.ContentAlignment.MiddleRight ? DataGridViewContentAlignment.MiddleRight
                                                  : DataGridViewContentAlignment.MiddleLeft;

            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = dgAlign,
                    ForeColor = Color.Black
                }
            };
        }

        /// <summary>
        /// Gives each toolbar button a fixed 96 by 32 size, with the icon on the left and the text
        /// on the right over its own background color.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt;
            b.AutoSize = false;
            b.Size = new Size(96, 32);
            b.Image = icon;
            b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            b.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        /// <summary>
        /// Draws one white letter centered on a new 20 by 20 bitmap; the drawing objects are
        /// disposed here, while the bitmap is returned to the button that uses it.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        /// <summary>
        /// base.Dispose runs in finally, so it still happens if disposing the container throws.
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

        private void InitializeComponent()
        {
        }

        // ── 툴바 렌더러 ──────────────────────────────────────────────────────

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Passes the flat color table to the professional renderer.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// Begin, middle and end share one color, so the gradient draws as a solid fill, and
            /// the border matches it.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        // ── 필드 선언 ────────────────────────────────────────────────────────

        private ToolStrip tsMain;
        private ToolStripButton btnSearch, btnPrint, btnExcel, btnSettings, btnClose;

        private Panel pnlSearch;
        /// <summary>
        /// Start and end year, month and day boxes, joined into yyyyMMdd by StYmd and EdYmd.
        /// </summary>
        private TextBox txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD;
        /// <summary>
        /// Combos under the 대분류, 중분류, 소분류, 견적처 and 과세 headers, in that order.
        /// </summary>
        private ComboBox cboDS, cboJS, cboSS, cboCust, cboVat;

        /// <summary>
        /// Single grid holding the data rows together with the subtotal and total rows.
        /// </summary>
        private DataGridView dgv;
        private StatusStrip stBar; private ToolStripStatusLabel lblStatus;
    }
}
