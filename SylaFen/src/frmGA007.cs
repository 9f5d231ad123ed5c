/*
 * Shows a sales ledger for one date range. It can be narrowed to a single product code and a
 * single customer code, and it lists each sale with a subtotal row per date and a grand-total row
 * at the end. The product and customer name boxes open popup searches that fill read-only code
 * boxes, and only those codes are sent as filters. ProSearch builds a SalesQuery and sends it to
 * the API client when logged in, or to the local SalesService otherwise, then walks the returned
 * rows in order while accumulating per-date and overall sums. Print and Excel hand the filled grid
 * and a condition caption to GridReportHelper. Window bounds are kept per user in the registry.
 * All controls are reached through synchronized property wrappers whose setters attach the event
 * handlers, so assigning them in InitializeComponent_Impl is what wires the form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Contracts;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    // frmGA007 — 단품매출원장
    // 매출 현황을 상품 단일 필터(+ 매출처)로 조회, 일자별 소계와 합계 행 표시.

    [DesignerGenerated()]
    public class frmGA007 : Form
    {
        // ═══ 레지스트리 ═══
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmGA007";

        private System.ComponentModel.IContainer components;

        // ── 컨트롤 (디자이너 영역) ──────────────────────────────
        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private Panel pnlSearch;
        private TextBox _txtStYY, _txtStMM, _txtStDD;
        private TextBox _txtEdYY, _txtEdMM, _txtEdDD;
        private Button _btnStPick, _btnEdPick;
        private TextBox _txtStJepum, _txtStJpCd;     // 상품명, 상품코드 (단일 필터)
        private Button _btnPickJepum;
        private TextBox _txtCustNm, _txtCustCd;
        private Button _btnPickCust;
        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        // 폼 표시 완료 여부
        private bool _formShown;

        /// <summary>
        /// Order matters here: InitializeComponent_Impl must create the grid columns before
        /// ApplyGridGroupHeader runs, because that method finds columns by header text and detaches
        /// the two-row header when it finds none.
        /// </summary>
        public frmGA007()
        {
            InitializeComponent();
            // Creates every control by assigning it through its property wrapper, and each setter
            // attaches that control's handlers. This call also builds the layout and the 18 grid
            // columns.
            InitializeComponent_Impl();
            // 그리드 2줄 계층 헤더
            ApplyGridGroupHeader(_dgv);

            // Load restores bounds and fills the dates, and Shown enables resize saving; handlers
            // are attached here rather than through designer wiring.
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        // ═══════════════════════════════════════════════════════
        //  폼 이벤트
        // ═══════════════════════════════════════════════════════

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored first, then both date ranges are reset to today; dates and
            // filters are not persisted, so every opening starts at today.
            RestoreSettings();
            InitDefaults();
        }

        /// <summary>
        /// Setting _formShown here is what allows Form_Resize to start writing bounds, so the
        /// SetBounds call in RestoreSettings during Load does not trigger a save.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            _txtStYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are skipped while minimized so the iconic position and size do not overwrite
            // the last normal bounds; the tab key matches the Tag set in InitializeComponent_Impl.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMGA007");
        }

        /// <summary>
        /// Saves bounds on each resize after the form has been shown, so a later crash still keeps
        /// the last size; until _formShown is set, resizes from construction and Load are ignored.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }

        // ═══════════════════════════════════════════════════════
        //  단축키
        // ═══════════════════════════════════════════════════════

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // keyData carries modifier bits, so these exact comparisons only match the bare keys;
            // Shift+F6 and similar combinations fall through to the base handler. Returning true
            // consumes the key, so Escape closes the form from any focused control.
            var key = keyData;
            if (key == Keys.F6) { ProSearch();     return true; }
            if (key == Keys.F9) { DoPrint();       return true; }
            if (key == Keys.F10) { DoExcel();       return true; }
            if (key == Keys.Escape) { Close();         return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ═══════════════════════════════════════════════════════
        //  초기화
        // ═══════════════════════════════════════════════════════

        private void InitDefaults()
        {
            // Both ends of the range start at today; the "MM" and "dd" formats give two digits,
            // which matches the zero padding that StYmd and EdYmd apply to typed values.
            var now = DateTime.Now;
            _txtStYY.Text = now.ToString("yyyy");
            _txtStMM.Text = now.ToString("MM");
            _txtStDD.Text = now.ToString("dd");
            _txtEdYY.Text = now.ToString("yyyy");
            _txtEdMM.Text = now.ToString("MM");
            _txtEdDD.Text = now.ToString("dd");
        }

        // ═══════════════════════════════════════════════════════
        //  상품 (단일) 팝업 검색
        // ═══════════════════════════════════════════════════════

        private void txtStJepum_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and F1 both open the product popup, and suppressing the key press keeps the
            // key from reaching the text box. F1 also sets Handled so it is not processed further
            // as a help request.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoJepumSearch();
                    break;

                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoJepumSearch();
                    break;
            }
        }

        /// <summary>
        /// Runs on every text change, including the one DoJepumSearch makes when it writes the
        /// picked name.
        /// </summary>
        private void txtStJepum_TextChanged(object sender, EventArgs e)
        {
            // Changing the product name also clears its code, so an unpicked or empty name does not
            // filter by the old product.
            _txtStJpCd.Text = "";
        }

        private void btnPickJepum_Click(object sender, EventArgs e) => DoJepumSearch();

        /// <summary>
        /// Needs a non-empty fragment. A blank box only gets focus back and no popup opens.
        /// </summary>
        private void DoJepumSearch()
        {
            var text = (_txtStJepum.Text ?? "").Trim();
            if (text.Length == 0)
            {
                _txtStJepum.Focus();
                return;
            }
            try
            {
                // A null result, such as a cancelled popup, leaves both the name and the code
                // unchanged.
                var result = JepumSearchHelper.SearchAll(text, this);
                if (result == null) return;
                // The name must be written before the code. Writing the name fires
                // txtStJepum_TextChanged, which clears the code, and the next line then stores the
                // picked code.
                _txtStJepum.Text = result.JpNm;
                _txtStJpCd.Text = result.JpCd;
            }
            catch (Exception ex)
            {
                // Failures are only logged; the user sees no message, and the boxes keep whatever
                // they held before.
                ErrorLogger.Log("frmGA007.DoJepumSearch", ex);
            }
        }

        // ═══════════════════════════════════════════════════════
        //  매출처 팝업 검색
        // ═══════════════════════════════════════════════════════

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;

                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoCustSearch();
                    break;
            }
        }

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Changing the customer name also clears its code, so an unpicked or empty name does
            // not filter by the old customer.
            _txtCustCd.Text = "";
        }

        /// <summary>
        /// Same flow as the product search, using the customer popup helper and the customer name
        /// and code boxes.
        /// </summary>
        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            // A blank customer name refocuses the box instead of opening the popup.
            var text = (_txtCustNm.Text ?? "").Trim();
            if (text.Length == 0)
            {
                _txtCustNm.Focus();
                return;
            }
            try
            {
                // A null result leaves the name and code as they were. The name is set before the
                // code for the same reason as in DoJepumSearch.
                var result = CustSearchHelper.Search(text, "매출처", "", this);
                if (result == null) return;
                _txtCustNm.Text = result.Sangho;
                _txtCustCd.Text = result.CustCd;
            }
            catch (Exception ex)
            {
                // Logged without a user message, matching the product search.
                ErrorLogger.Log("frmGA007.DoCustSearch", ex);
            }
        }

        // ═══════════════════════════════════════════════════════
        //  조회
        //  매출 현황을 상품 단일 필터로 조회 (로그인 시 서버 API, 아니면 로컬 DB)
        // ═══════════════════════════════════════════════════════

        private void ProSearch()
        {
            // Builds yyyyMMdd strings from the six date boxes. IsYmd8 then rejects anything that
            // is not a real calendar date, for example month 13 or day 30 in month 02, before any
            // query runs.
            var stYmd = StYmd();
            var edYmd = EdYmd();

            if (!IsYmd8(stYmd) || !IsYmd8(edYmd))
            {
                MessageBox.Show("조회일자를 확인하세요.", Text);
                return;
            }

            // 항상 상품(jp_cd)·매출처(cust_cd) 값을 넘긴다(빈 값 = 전체).
            var jpFilter = (_txtStJpCd.Text ?? "").Trim();
            // Filters come from the code boxes, not the name boxes. A typed but unpicked name has
            // already had its code cleared by TextChanged, so it filters nothing and all rows are
            // returned.
            var custFilter = (_txtCustCd.Text ?? "").Trim();
            var saup = AppGlobals.SaupCd;

            try
            {
                // The grid is cleared before the query, so an exception leaves it empty rather
                // than showing the previous result. SuspendLayout keeps the many Rows.Add calls
                // from relaying out one by one.
                Cursor = Cursors.WaitCursor;
                _dgv.SuspendLayout();
                _dgv.Rows.Clear();
                var count = 0;
                // The s* sums hold the current date's subtotal and are reset at each date change;
                // the g* sums run across all rows. Each set covers box quantity, each quantity,
                // total quantity, supply amount, VAT and total amount.
                decimal sB = 0, sE = 0, sTot = 0, sAmt = 0, sVat = 0, sHap = 0;
                decimal gB = 0, gE = 0, gTot = 0, gAmt = 0, gVat = 0, gHap = 0;
                // A null lastDate means no data row has been added yet, so no subtotal is due
                // before the first row.
                string lastDate = null;

                var qry = new SalesQuery
                {
                    Saup = saup,
                    StartYmd = stYmd,
                    EndYmd = edYmd,
                    JpCd = jpFilter,
                    CustCd = custFilter
                };
                // The API call is waited on synchronously, so the UI thread blocks until it
                // returns. An exception from either branch lands in the catch below, which logs it
                // and shows it.
                SalesResult sr = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetProductLedgerAsync(qry).GetAwaiter().GetResult()
                    : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetProductLedger(qry);

                // Subtotals rely on the rows arriving grouped by date. A subtotal is emitted at
                // every change of date text, so a date that appears in two separate runs gets two
                // subtotal rows.
                foreach (var r in sr.Rows)
                {
                    // Dates are compared as trimmed text, so trailing spaces do not start a new
                    // group.
                    var curDate = SS(r.YmdText);

                    // 날짜가 바뀌면 직전 날짜 소계 행 삽입
                    if (lastDate != null && lastDate != curDate)
                    {
                        // For dates A, A, B, the third row sees B differ from A. It inserts "A 소계"
                        // carrying the two A rows' sums, resets the s* values, and then adds the B
                        // row.
                        AddSumRow(lastDate + " 소계", sB, sE, sTot, sAmt, sVat, sHap, false);
                        sB = 0; sE = 0; sTot = 0; sAmt = 0; sVat = 0; sHap = 0;
                    }

                    // The date is printed only on the first row of each date; the rows that follow
                    // leave the cell blank.
                    var dispDate = (lastDate == null || lastDate != curDate) ? curDate : "";
                    var gb = SS(r.gubun_120);
                    // The common values "매출" in 구분 and "과세" in 과세 are shown blank, so only
                    // exceptions stand out; empty values are blank as well.
                    var gbDisp = string.IsNullOrEmpty(gb) || gb == "매출" ? "" : gb;
                    var vat = SS(r.vatgb_120);
                    var vatDisp = string.IsNullOrEmpty(vat) || vat == "과세" ? "" : vat;

                    // Values follow the 18 columns in order, and index 3 (product code) is a
                    // hidden column. FmtN shows thousands separators and up to two decimals and
                    // leaves null or zero blank, so 1234.5 shows as "1,234.5".
                    _dgv.Rows.Add(new object[]
                    {
                        dispDate, SS(r.custcd_120), SS(r.sangho_030),
                        SS(r.jpcd_120), SS(r.jpnm_020), SS(r.unit_020), SS(r.danwi_020),
                        FmtN(r.boxqty_120), FmtN(r.eaqty_120), FmtN(r.totqty_120),
                        FmtN(r.slboxga_120), FmtN(r.sleaga_120),
                        FmtN(r.amt_120), FmtN(r.vat_120), FmtN(r.hap_120),
                        gbDisp, vatDisp, SS(r.memo_120)
                    });

                    // Null amounts count as 0 in the sums, while the cell itself shows blank
                    // through FmtN.
                    var b = r.boxqty_120 ?? 0; var e = r.eaqty_120 ?? 0; var tot = r.totqty_120 ?? 0;
                    var amt = r.amt_120 ?? 0; var vt = r.vat_120 ?? 0; var hp = r.hap_120 ?? 0;

                    sB += b; sE += e; sTot += tot; sAmt += amt; sVat += vt; sHap += hp;
                    gB += b; gE += e; gTot += tot; gAmt += amt; gVat += vt; gHap += hp;
                    // count counts data rows only; subtotal and total rows are not included.
                    lastDate = curDate; count++;
                }

                // 마지막 날짜 소계 + 합계 행
                if (count > 0)
                {
                    // The loop only closes a date when a later date arrives, so the last date's
                    // subtotal is added here, followed by the grand total. With no rows, neither
                    // summary row is added and the grid stays empty.
                    AddSumRow(lastDate + " 소계", sB, sE, sTot, sAmt, sVat, sHap, false);
                    AddSumRow("합계", gB, gE, gTot, gAmt, gVat, gHap, true);
                }

                // The count reported excludes summary rows, and the range is shown as the yyyyMMdd
                // strings used in the query.
                lblStatus.Text = $"  조회 완료 — {count:#,##0}건  /  {stYmd}~{edYmd}";

                if (count == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmGA007.ProSearch", ex);
                // Every failure, API or local, is logged and also shown with its message.
                MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on success and failure alike, so layout and the cursor are always restored.
                _dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Adds a bold, tinted summary row. Only quantity and amount columns get values; the
        /// unit-price columns stay blank because prices are not summed.
        /// </summary>
        private void AddSumRow(string label, decimal box, decimal ea, decimal tot,
                               decimal amt, decimal vat, decimal hap, bool isTotal)
        {
            // Grand-total rows and date subtotals get different backgrounds so the two kinds can
            // be told apart in the grid and on print.
            var bg = isTotal ? Color.FromArgb(0xFF, 0xF5, 0xDC) : Color.FromArgb(0xE8, 0xF0, 0xFC);
            var fg = Color.Black;

            // 품명 자리에 요약 라벨, 구분 자리에 "소계"/"합계"
            var rowIdx = _dgv.Rows.Add(new object[]
            {
                "", "", "", "",                           // 일자, 코드, 상호, 품번
                isTotal ? "합계" : "<<" + label + ">>",    // 품명
                "", "",                                    // 규격, 단위
                FmtN(box), FmtN(ea), FmtN(tot),            // 박스수, 낱개수, 총수량
                "", "", FmtN(amt), FmtN(vat), FmtN(hap),   // 박스가, 낱개가, 공급가, 부가세, 합계
                isTotal ? "합계" : "소계", "", ""           // 구분, 과세, 참고사항
            });
            // Rows.Add returns the new row's index, which is used to style just that row.
            var row = _dgv.Rows[rowIdx];
            // A row's DefaultCellStyle takes precedence over AlternatingRowsDefaultCellStyle, so
            // summary rows keep this color whichever position they land in.
            row.DefaultCellStyle.BackColor = bg;
            row.DefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            row.DefaultCellStyle.ForeColor = fg;
        }

        // ═══════════════════════════════════════════════════════
        //  조회/인쇄/Excel/종료
        // ═══════════════════════════════════════════════════════

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        private void btnPrint_Click(object sender, EventArgs e) => DoPrint();

        private void btnExcel_Click(object sender, EventArgs e) => DoExcel();

        /// <summary>
        /// The F12 shown on this button's caption is not handled in ProcessCmdKey, so the dialog
        /// opens only through the button.
        /// </summary>
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);

        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ═══════════════════════════════════════════════════════
        //  인쇄 / Excel
        // ═══════════════════════════════════════════════════════

        private void DoPrint()
        {
            // An empty grid means no search has run, or the last one returned nothing, because
            // summary rows are only added when there are data rows.
            if (_dgv.Rows.Count == 0)
            {
                MessageBox.Show("인쇄할 자료가 없습니다.", Text);
                return;
            }
            // The caption from BuildCond is passed along with the grid so the printout records the
            // filters.
            GridReportHelper.PrintGrid(this, _dgv, "단품매출원장", BuildCond());
        }

        private void DoExcel()
        {
            if (_dgv.Rows.Count == 0)
            {
                MessageBox.Show("내보낼 자료가 없습니다.", Text);
                return;
            }
            // The Excel title embeds the range rebuilt from the current date boxes, such as
            // "단품매출원장 " followed by start, "~", end.
            GridReportHelper.ExcelExport(this, _dgv, "단품매출원장 " + StYmd() + "~" + EdYmd(), BuildCond());
        }

        /// <summary>
        /// Builds the caption from the raw box text, with no zero padding. The product part falls
        /// back to "전체" when empty, and the customer part is left out when empty. With product "A"
        /// and no customer, the result is "[ 매출일 : y-m-d ~ y-m-d   상품 : A ]" using the typed
        /// values.
        /// </summary>
        private string BuildCond()
        {
            var parts = new List<string>();
            parts.Add($"매출일 : {_txtStYY.Text}-{_txtStMM.Text}-{_txtStDD.Text} ~ {_txtEdYY.Text}-{_txtEdMM.Text}-{_txtEdDD.Text}");

            var jpNm = (_txtStJepum.Text ?? "").Trim();
            parts.Add(jpNm.Length > 0 ? "상품 : " + jpNm : "상품 : 전체");

            var custNm = (_txtCustNm.Text ?? "").Trim();
            if (custNm.Length > 0) parts.Add("매출처 : " + custNm);

            return "[ " + string.Join("   ", parts) + " ]";
        }

        // Enter 키로 다음 입력칸 이동, 매출처코드 칸에서는 조회
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Attached through the setters to the six date boxes and the customer code box. Other
            // keys pass through untouched.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;

            // Fixes the Enter order. From the end day, focus moves to the product name. The
            // product and customer name boxes appear only as targets, since their own KeyDown
            // handlers open popups instead.
            TextBox[] tbs = { _txtStYY, _txtStMM, _txtStDD, _txtEdYY, _txtEdMM, _txtEdDD, _txtStJepum, _txtCustNm, _txtCustCd };
            for (var i = 0; i < tbs.Length; i++)
            {
                if (sender == tbs[i])
                {
                    // Enter in the customer code box, the last stop, runs the search instead of
                    // moving focus.
                    if (sender == _txtCustCd) { ProSearch(); return; }
                    // The next box's text is selected so typing replaces it.
                    if (i + 1 < tbs.Length) { tbs[i + 1].Focus(); tbs[i + 1].SelectAll(); }
                    return;
                }
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // BeginInvoke defers SelectAll until the focus change has finished. Selecting inside
            // Enter itself can be undone by the mouse click that caused the focus.
            if (sender is TextBox tb) BeginInvoke((Action)(() => tb.SelectAll()));
        }

        // ═══════════════════════════════════════════════════════
        //  유틸
        // ═══════════════════════════════════════════════════════

        private string StYmd() => (_txtStYY.Text.Trim() + _txtStMM.Text.Trim().PadLeft(2, '0') + _txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        /// <summary>
        /// Month and day are padded to two digits, so "3" and "7" become "03" and "07". The outer
        /// PadLeft(8) only pads when the total is still shorter than eight characters, such as with
        /// a short year.
        /// </summary>
        private string EdYmd() => (_txtEdYY.Text.Trim() + _txtEdMM.Text.Trim().PadLeft(2, '0') + _txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        /// <summary>
        /// Turns a null into an empty string and trims spaces, so blank database values compare and
        /// display uniformly.
        /// </summary>
        private static string SS(string s) => (s ?? "").Trim();
        /// <summary>
        /// Accepts only an exact eight-digit yyyyMMdd that is a real date, parsed with the
        /// invariant culture so the parse does not depend on the user's regional settings.
        /// </summary>
        private static bool IsYmd8(string s) => DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _);
        // 값 없음·0 은 빈 문자열
        private static string FmtN(decimal? v) => (!v.HasValue || v.Value == 0m) ? "" : v.Value.ToString("#,##0.##");

        // ═══════════════════════════════════════════════════════
        //  레지스트리
        // ═══════════════════════════════════════════════════════

        private void SaveSettings()
        {
            // Stores only the window bounds as DWORDs under the current user. CreateSubKey opens
            // the key or creates it, and any registry error is swallowed so closing and resizing
            // never fail because of it.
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
        /// With no saved key, the form keeps the 1480x800 size set in InitializeComponent_Impl.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Each value falls back on its own default when missing, and Conversions.ToInteger
                // converts the stored object to int.
                int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500));
                int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800));
                int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
                int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
                // Width and height are raised to at least the 1300x700 minimum, so a stored width
                // of 900 becomes 1300. The position is used as stored.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        #region "Windows Form Designer generated code "

        /// <summary>
        /// Each new control is assigned through its property wrapper, whose setter attaches the
        /// handlers. The layout calls that follow use the backing fields those setters filled.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            // ═══════════════════════════════════════════════════════
            //  1) 공통 툴스트립
            // ═══════════════════════════════════════════════════════
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();

            // ═══════════════════════════════════════════════════════
            //  2) 조회조건 패널
            // ═══════════════════════════════════════════════════════
            pnlSearch = new Panel();
            txtStYY = new TextBox();
            txtStMM = new TextBox();
            txtStDD = new TextBox();
            txtEdYY = new TextBox();
            txtEdMM = new TextBox();
            txtEdDD = new TextBox();
            btnStPick = new Button();
            btnEdPick = new Button();
            txtStJepum = new TextBox();
            txtStJpCd = new TextBox();
            btnPickJepum = new Button();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();

            // ═══════════════════════════════════════════════════════
            //  3) 데이터 그리드
            // ═══════════════════════════════════════════════════════
            dgv = new DataGridView();

            // ═══════════════════════════════════════════════════════
            //  4) 상태바
            // ═══════════════════════════════════════════════════════
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            SuspendLayout();

            // ─── Form ───
            Text = "단품매출원장";
            // This tag is the same key Form_FormClosed passes to RemoveMenuTab.
            Tag = "FRMGA007";
            BackColor = Color.FromArgb(0xF0, 0xF2, 0xF8);
            // Scaling is off, so every size and position below is in plain pixels.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1300, 700);
            // Lets the form see key events before the focused control.
            KeyPreview = true;
            Size = new Size(1480, 800);

            // ─── 툴스트립 (DarkRenderer) ───
            tsMain.BackColor = Color.FromArgb(0x33, 0x44, 0x64);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0x00, 0x64, 0xB4));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(0x50, 0x5A, 0x78));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0x00, 0x82, 0x50));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(0x50, 0x5A, 0x78));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(0xB4, 0x3C, 0x3C));

            // The items' order on the bar is search, print, print setup, Excel, close, with
            // separators around the middle group.
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(), btnClose
            });

            // ─── 조회조건 패널 (상품 단일) ───
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 한 줄: 매출기간 + 상품 + 매출처 (y=23)
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                _txtStYY, _txtStMM, _txtStDD, _txtEdYY, _txtEdMM, _txtEdDD, _btnStPick, _btnEdPick);
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 328, 1, 23,
                _txtStJepum, _txtStJpCd, _btnPickJepum, 200, 60);
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 588, 1, 23,
                _txtCustNm, _txtCustCd, _btnPickCust, 200, 60);
            // Fixed height for the single search row; the panel is docked to the top.
            pnlSearch.Height = 48;

            // ─── 그리드 ───
            ConfigGrid(_dgv);
            // Fill lets the grid take whatever space the docked top and bottom bars leave.
            _dgv.Dock = DockStyle.Fill;

            // 컬럼: 일자, 코드, 상호, 품번, 품명, 규격, 단위, 박스수, 낱개수, 총수량,
            //        박스가, 낱개가, 공급가(합계), 부가세, 합계, 구분, 과세, 참고사항 (18개)
            _dgv.Columns.Add(NewCol("일자", 95, ContentAlignment.MiddleCenter));
            _dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
            _dgv.Columns.Add(NewCol("상호", 230, ContentAlignment.MiddleLeft));
            _dgv.Columns.Add(NewCol("품번", 90, ContentAlignment.MiddleCenter));
            _dgv.Columns.Add(NewCol("품명", 220, ContentAlignment.MiddleLeft));
            _dgv.Columns.Add(NewCol("규격", 90, ContentAlignment.MiddleLeft));
            _dgv.Columns.Add(NewCol("단위", 55, ContentAlignment.MiddleCenter));
            _dgv.Columns.Add(NewCol("박스수", 75, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("낱개수", 75, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("총수량", 75, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("박스가", 85, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("낱개가", 85, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("합계", 110, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("구분", 55, ContentAlignment.MiddleCenter));
            _dgv.Columns.Add(NewCol("과세", 55, ContentAlignment.MiddleCenter));
            _dgv.Columns.Add(NewCol("참고사항", 160, ContentAlignment.MiddleLeft));

            // 품번(3) 숨김
            _dgv.Columns[3].Visible = false;

            // 기본 검은색 글씨
            _dgv.DefaultCellStyle.ForeColor = Color.Black;

            // Sorting is turned off because summary rows are ordinary grid rows; a sort would move
            // them away from the data rows they sum.
            foreach (DataGridViewColumn c in _dgv.Columns)
            {
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = true;
            }

            // ─── 상태바 ───
            stBar.BackColor = Color.FromArgb(0x33, 0x44, 0x64);
            // Spring makes the status label take the whole strip width, so long messages are not
            // cut at an auto size.
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ─── Controls.Add (Fill 먼저 → Top) ───
            Controls.Add(_dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // 날짜 입력 자동 숫자필터
            DateInputFormatter.Attach(_txtStYY, _txtStMM, _txtStDD);
            // Both date triples get the same input filtering.
            DateInputFormatter.Attach(_txtEdYY, _txtEdMM, _txtEdDD);

            // Layout is suspended while everything is built and then performed once.
            ResumeLayout(false);
            PerformLayout();
        }

        // ─── 코드 기반 섹션 빌더 (상품명 + 상품코드 + 선택 버튼) ───
        private Panel BuildJepumSection(TextBox jpNm, TextBox jpCd, Button btnPick, string title, int x, int y, int width)
        {
            var sec = SaleReportHelper.BuildSection(title, x, y, width, 64);

            var font = new Font("굴림", 10, FontStyle.Bold);
            var totalInner = width - 4;   // BuildSection 내부 여백 4
            var btnW = 30;
            var jpCdW = 100;
            var jpNmW = totalInner - jpCdW - btnW - 30;
            if (jpNmW < 200) jpNmW = 200;

            // 상품명 (왼쪽 큰 칸)
            jpNm.Location = new Point(10, 32);
            jpNm.Size = new Size(jpNmW, 24);
            jpNm.Font = font;
            jpNm.BackColor = Color.White;
            jpNm.BorderStyle = BorderStyle.FixedSingle;
            sec.Controls.Add(jpNm);

            // 상품코드 (가운데 좁은 칸)
            jpCd.Location = new Point(20 + jpNmW, 32);
            jpCd.Size = new Size(jpCdW, 24);
            jpCd.Font = font;
            jpCd.BackColor = Color.FromArgb(0xEB, 0xEB, 0xEB);
            jpCd.MaxLength = 20;
            jpCd.ReadOnly = true;
            jpCd.BorderStyle = BorderStyle.FixedSingle;
            sec.Controls.Add(jpCd);

            // [...] 버튼 (맨 오른쪽)
            btnPick.Text = "…";
            btnPick.Location = new Point(24 + jpNmW + jpCdW, 32);
            btnPick.Size = new Size(btnW, 24);
            btnPick.FlatStyle = FlatStyle.Flat;
            btnPick.BackColor = Color.FromArgb(0x3C, 0x50, 0x78);
            btnPick.ForeColor = Color.White;
            btnPick.Font = new Font("굴림", 9, FontStyle.Bold);
            btnPick.Cursor = Cursors.Hand;
            sec.Controls.Add(btnPick);

            return sec;
        }

        // ─── 2줄 계층 헤더 ───
        // 상위 그룹명은 위 행 단독열(수량 박스│낱개[│총수량], 단가 박스│낱개)에,
        // 하위 라벨(박스/낱개/총수량)은 아래 행.
        private static void ApplyGridGroupHeader(DataGridView g)
        {
            // Works for any grid by matching trimmed header texts, where "총수량" or "수량" counts as
            // the total column. A group forms only when its columns are adjacent. In this grid,
            // indices 7, 8 and 9 form "수량" with the labels 박스, 낱개 and 총수량, and 10 and 11 form
            // "단가".
            try
            {
                int idxBox = -1, idxEa = -1, idxTot = -1, idxBoxGa = -1, idxEaGa = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": idxBox = c.Index; break;
                        case "낱개수": idxEa = c.Index; break;
                        case "총수량":
                        case "수량": idxTot = c.Index; break;
                        case "박스가": idxBoxGa = c.Index; break;
                        case "낱개가": idxEaGa = c.Index; break;
                    }
                }
                var groups = new List<(string, int[])>();
                var labels = new Dictionary<int, string>();
                if (idxBox >= 0 && idxEa == idxBox + 1)
                {
                    // The total column joins the quantity group only when it sits directly after
                    // the each column; otherwise the group has two columns.
                    bool withTot = idxTot == idxEa + 1;
                    groups.Add(("수량", withTot ? new[] { idxBox, idxEa, idxTot } : new[] { idxBox, idxEa }));
                    labels[idxBox] = "박스"; labels[idxEa] = "낱개";
                    if (withTot) labels[idxTot] = "총수량";
                }
                if (idxBoxGa >= 0 && idxEaGa == idxBoxGa + 1)
                {
                    groups.Add(("단가", new[] { idxBoxGa, idxEaGa }));
                    labels[idxBoxGa] = "박스"; labels[idxEaGa] = "낱개";
                }
                // When no group qualifies, any previous group header is removed so the grid falls
                // back to its single header row.
                if (groups.Count > 0) GridGroupHeader.Attach(g, groups, labels);
                else GridGroupHeader.Detach(g);
            }
            catch (Exception ex)
            {
                // Errors are logged and the grid keeps its plain one-row header.
                ErrorLogger.Log("frmGA007.ApplyGridGroupHeader", ex);
            }
        }

        /// <summary>
        /// The grid is view-only, with no user-added or deleted rows and one full row selected at a
        /// time. Visual header styles are off so the custom header colors below take effect.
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
            g.Font = new Font("굴림", 10, FontStyle.Bold);
            g.GridColor = Color.FromArgb(0xD2, 0xD7, 0xE6);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 24;

            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(0x33, 0x44, 0x64);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Alternate rows get a light tint, which summary rows override with their own row
            // style.
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(0xF8, 0xFA, 0xFD);
        }

        /// <summary>
        /// Only MiddleCenter and MiddleRight are mapped; every other alignment becomes MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var da = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft
            };
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black }
            };
        }

        /// <summary>
        /// Gives every toolbar button the same fixed 110x36 text-only look, with only the
        /// background color differing.
        /// </summary>
        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Disposes the container only when disposing and when it exists, then always calls
                // the base.
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        #endregion

        // ═══════════════════════════════════════════════════════
        //  컨트롤 접근자
        // ═══════════════════════════════════════════════════════

        private ToolStrip tsMain
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _tsMain;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _tsMain = value;
        }

        /// <summary>
        /// Each accessor takes the instance lock through Synchronized. Setters detach handlers from
        /// the old control before attaching them to the new one, so reassigning never leaves
        /// duplicates or keeps the old control live.
        /// </summary>
        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnSearch;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }

        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPrint;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }

        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnExcel;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }

        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPrintSetup;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }

        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnClose;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }

        /// <summary>
        /// The date boxes share ymd_KeyDown for Enter navigation and txt_Enter for select-on-focus;
        /// the other date boxes below follow the same wiring.
        /// </summary>
        private TextBox txtStYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtStYY;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStYY != null) { _txtStYY.KeyDown -= ymd_KeyDown; _txtStYY.Enter -= txt_Enter; }
                _txtStYY = value;
                if (_txtStYY != null) { _txtStYY.KeyDown += ymd_KeyDown; _txtStYY.Enter += txt_Enter; }
            }
        }

        private TextBox txtStMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtStMM;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStMM != null) { _txtStMM.KeyDown -= ymd_KeyDown; _txtStMM.Enter -= txt_Enter; }
                _txtStMM = value;
                if (_txtStMM != null) { _txtStMM.KeyDown += ymd_KeyDown; _txtStMM.Enter += txt_Enter; }
            }
        }

        private TextBox txtStDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtStDD;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStDD != null) { _txtStDD.KeyDown -= ymd_KeyDown; _txtStDD.Enter -= txt_Enter; }
                _txtStDD = value;
                if (_txtStDD != null) { _txtStDD.KeyDown += ymd_KeyDown; _txtStDD.Enter += txt_Enter; }
            }
        }

        private TextBox txtEdYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtEdYY;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdYY != null) { _txtEdYY.KeyDown -= ymd_KeyDown; _txtEdYY.Enter -= txt_Enter; }
                _txtEdYY = value;
                if (_txtEdYY != null) { _txtEdYY.KeyDown += ymd_KeyDown; _txtEdYY.Enter += txt_Enter; }
            }
        }

        private TextBox txtEdMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtEdMM;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdMM != null) { _txtEdMM.KeyDown -= ymd_KeyDown; _txtEdMM.Enter -= txt_Enter; }
                _txtEdMM = value;
                if (_txtEdMM != null) { _txtEdMM.KeyDown += ymd_KeyDown; _txtEdMM.Enter += txt_Enter; }
            }
        }

        private TextBox txtEdDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtEdDD;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdDD != null) { _txtEdDD.KeyDown -= ymd_KeyDown; _txtEdDD.Enter -= txt_Enter; }
                _txtEdDD = value;
                if (_txtEdDD != null) { _txtEdDD.KeyDown += ymd_KeyDown; _txtEdDD.Enter += txt_Enter; }
            }
        }

        private Button btnStPick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnStPick;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btnStPick = value; }
        }

        private Button btnEdPick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnEdPick;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btnEdPick = value; }
        }

        /// <summary>
        /// The product name box gets its own KeyDown for the popup and TextChanged to clear the
        /// code, in place of ymd_KeyDown.
        /// </summary>
        private TextBox txtStJepum
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtStJepum;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStJepum != null)
                {
                    _txtStJepum.KeyDown -= txtStJepum_KeyDown;
                    _txtStJepum.TextChanged -= txtStJepum_TextChanged;
                    _txtStJepum.Enter -= txt_Enter;
                }
                _txtStJepum = value;
                if (_txtStJepum != null)
                {
                    _txtStJepum.KeyDown += txtStJepum_KeyDown;
                    _txtStJepum.TextChanged += txtStJepum_TextChanged;
                    _txtStJepum.Enter += txt_Enter;
                }
            }
        }

        /// <summary>
        /// The code box has no handlers; it is filled only by DoJepumSearch and cleared by the name
        /// box's TextChanged.
        /// </summary>
        private TextBox txtStJpCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtStJpCd;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _txtStJpCd = value; }
        }

        private Button btnPickJepum
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPickJepum;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickJepum != null) _btnPickJepum.Click -= btnPickJepum_Click;
                _btnPickJepum = value;
                if (_btnPickJepum != null) _btnPickJepum.Click += btnPickJepum_Click;
            }
        }

        /// <summary>
        /// Wired like the product name box, with the customer popup and code clearing.
        /// </summary>
        private TextBox txtCustNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtCustNm;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown -= txtCustNm_KeyDown;
                    _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                    _txtCustNm.Enter -= txt_Enter;
                }
                _txtCustNm = value;
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown += txtCustNm_KeyDown;
                    _txtCustNm.TextChanged += txtCustNm_TextChanged;
                    _txtCustNm.Enter += txt_Enter;
                }
            }
        }

        /// <summary>
        /// Gets ymd_KeyDown, so Enter here is the shortcut that runs the search.
        /// </summary>
        private TextBox txtCustCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtCustCd;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustCd != null) { _txtCustCd.KeyDown -= ymd_KeyDown; _txtCustCd.Enter -= txt_Enter; }
                _txtCustCd = value;
                if (_txtCustCd != null) { _txtCustCd.KeyDown += ymd_KeyDown; _txtCustCd.Enter += txt_Enter; }
            }
        }

        private Button btnPickCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPickCust;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
                _btnPickCust = value;
                if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
            }
        }

        /// <summary>
        /// The grid needs no event handlers; ProSearch fills it directly.
        /// </summary>
        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _dgv;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _dgv = value; }
        }
    }
}
