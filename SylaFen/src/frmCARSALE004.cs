/*
 * Shows a sales ledger for one customer over a date range. The user types a customer name, and F1,
 * Enter or the pick button runs a count query and then a search popup that fills the code box.
 * ProSearch needs that code. It loads the opening balance and lines, from the API client when it
 * reports a login and from a local service otherwise. It then adds box prices from CAR120 and
 * fills the main grid by date with a running balance, day subtotals and a one-row totals grid.
 * Window bounds are saved per user in the registry, and print and Excel export pass both grids and
 * the period and customer strings to a report helper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>frmCARSALE004 - 매출처원장(차량 버전).</summary>
    public class frmCARSALE004 : Form
    {
        /// <summary>
        /// Passed to CarFormHelper.GetUseKey in ApplyPerm to fetch the permission string whose bits
        /// decide which toolbar buttons stay visible.
        /// </summary>
        private const string PermProgId = "frmCARSALE004";

        /// <summary>
        /// Built from the runtime type name, so any subclass gets its own registry subkey;
        /// SaveSettings and RestoreSettings both read and write here.
        /// </summary>
        private string REG_ROOT => @"SOFTWARE\QUATAFEN\SETTINGS\" + GetType().Name;
        /// <summary>
        /// Stays false until Form_Shown, so the SetBounds call in RestoreSettings during Load and
        /// resizes during construction raise Resize without writing to the registry.
        /// </summary>
        private bool _formShown;

        // ── 컨트롤 ──────────────────────────────────────────
        private SaleSumPanel _sum;
        private ToolStrip  tsMain;
        private ToolStripButton btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose;
        private Panel      pnlSearch;
        private TextBox    txtStYY, txtStMM, txtStDD;
        private TextBox    txtEdYY, txtEdMM, txtEdDD;
        private Button     btnStPick, btnEdPick;  // VB SDates picker
        // 매출처: txtCustNm(이름, 직접 입력·F1/Enter 검색팝업)
        //         txtCustCd(코드, 자동세팅)
        private TextBox    txtCustNm, txtCustCd;
        private Button     btnPickCust;   // 검색팝업
        /// <summary>
        /// Bottom totals grid with four columns; ProSearch clears it and adds one row per search.
        /// </summary>
        private DataGridView dgvHap;
        private Splitter   splitter;
        /// <summary>
        /// Main ledger grid with 15 columns; rows are added by position, so every Rows.Add in this
        /// class must pass values in the column order set up by AddMainCols.
        /// </summary>
        private DataGridView dgv;
        private StatusStrip  stBar;
        private ToolStripStatusLabel lblStatus;

        // ════════════════════════════════════════════════════
        public frmCARSALE004()
        {
            // Controls must exist before the handlers below, which touch them, can run.
            InitializeComponent_Impl();
            Load         += Form_Load;
            Shown        += Form_Shown;
            FormClosed   += Form_FormClosed;
            Resize       += Form_Resize;
        }

        // ── Form_Load ────────────────────────────────────────
        private void Form_Load(object sender, EventArgs e)
        {
            // Permissions first, then saved bounds, then the default period; the date boxes are
            // reset to the current month on every load.
            ApplyPerm();
            RestoreSettings();
            InitDateInputs();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // From here on Form_Resize persists the bounds.
            _formShown = true;
            txtCustNm.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Minimized bounds are not saved, so the next RestoreSettings does not reopen the form
            // at its minimized position; the MDI tab is then removed through the parent if it is a
            // frmMain.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Saves on every resize after the first show, except while minimized.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        private void ApplyPerm()
        {
            // Visibility is set only from bits 1, 5 and 6; the close button and the customer
            // controls are never affected.
            string useKey = CarFormHelper.GetUseKey(PermProgId);
            // With no permission key, every button keeps its default visibility. Print and print
            // setup share bit 5. The F9 and F10 shortcuts in ProcessCmdKey follow the print and
            // export buttons; F6 runs no matter what visibility these bits give the buttons.
            if (string.IsNullOrEmpty(useKey)) return;
            btnSearch.Visible     = CarFormHelper.HasBit(useKey, 1);
            btnPrint.Visible      = CarFormHelper.HasBit(useKey, 5);
            btnPrintSetup.Visible = CarFormHelper.HasBit(useKey, 5);
            btnExcel.Visible      = CarFormHelper.HasBit(useKey, 6);
        }

        // ── 단축키 ──────────────────────────────────────────
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true marks the key as handled, so the focused text box never receives F6,
            // F9, F10 or Escape; Available is false for a button hidden by ApplyPerm.
            switch (keyData)
            {
                case Keys.F6:  ProSearch();  return true;
                case Keys.F9:  if (btnPrint.Available) GridReportHelper.PrintSale004Report(this, dgv, dgvHap, "매출처원장", BuildPeriodStr(), BuildCustDisplay(), false); return true;
                case Keys.F10: if (btnExcel.Available) GridReportHelper.ExcelExportSale004(this, dgv, dgvHap, "매출처원장", BuildPeriodStr(), BuildCustDisplay(), false); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>기간·매출처를 넘겨받아 바로 조회.</summary>
        internal void SearchFrom(string sy, string sm, string sd, string ey, string em, string ed, string custCd, string custNm)
        {
            // Month and day text is passed as given; ProSearch pads single digits later.
            txtStYY.Text = sy; txtStMM.Text = sm; txtStDD.Text = sd;  // 시작일
            txtEdYY.Text = ey; txtEdMM.Text = em; txtEdDD.Text = ed;  // 종료일
            // The name must be set before the code, because setting txtCustNm.Text fires
            // TextChanged, which empties txtCustCd; in the other order ProSearch would find no
            // code and refuse to search.
            txtCustNm.Text = custNm;
            txtCustCd.Text = custCd;  // txtCustCd 에 코드 세팅 → ProSearch 에서 사용
            ProSearch();
        }

        // ══════════════════════════════════════════════════
        // 기본 기간: 이번달 1일 ~ 오늘
        // ══════════════════════════════════════════════════
        private void InitDateInputs()
        {
            // The start is always day 01 of the current month and the end is today, each part as
            // text with two-digit month and day.
            DateTime today = DateTime.Now;
            DateTime firstOfMonth = new DateTime(today.Year, today.Month, 1);

            txtStYY.Text = firstOfMonth.ToString("yyyy");
            txtStMM.Text = firstOfMonth.ToString("MM");
            txtStDD.Text = "01";

            txtEdYY.Text = today.ToString("yyyy");
            txtEdMM.Text = today.ToString("MM");
            txtEdDD.Text = today.ToString("dd");
        }

        // ══════════════════════════════════════════════════
        // 매출처 검색 (F1 / Enter): 이름 입력 후 검색팝업
        // ══════════════════════════════════════════════════
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 and Enter both open the customer search; SuppressKeyPress stops the key from
            // reaching the text box as a character, and F1 also sets Handled.
            switch (e.KeyCode)
            {
                case Keys.F1:
                    e.SuppressKeyPress = true; e.Handled = true;
                    DoCustSearch();
                    break;
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;
            }
        }

        /// <summary>
        /// Any change, typed or assigned in code, empties the code, so a name edited after a pick
        /// cannot keep the old customer's code.
        /// </summary>
        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // 텍스트가 바뀌면 코드 초기화
            txtCustCd.Text = "";
        }

        /// <summary>
        /// The button runs the same search as F1 and Enter.
        /// </summary>
        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        /// <summary>
        /// 1) 카운트 쿼리로 건수 파악
        /// 2) 0건 → 상태바 메시지 + 포커스 txtCustNm
        ///    그 외 → 검색팝업 표시
        ///             팝업 취소 → 포커스 txtCustNm
        ///             선택됨   → 코드·명칭 세팅 + 포커스 txtCustCd
        /// </summary>
        private void DoCustSearch()
        {
            // A blank name only refocuses the box and runs no query.
            string kw = (txtCustNm.Text ?? "").Trim();
            if (kw.Length == 0) { txtCustNm.Focus(); return; }

            try
            {
                // 1) 카운트
                int cnt = CarCustCount(kw);

                // With no match the popup is skipped and only the status bar reports it; the old
                // code was already cleared when the name changed.
                if (cnt == 0)
                {
                    lblStatus.Text = "  일치하는 매출처가 없습니다.";
                    txtCustNm.Focus(); txtCustNm.SelectAll();
                    return;
                }

                // 2) 건수 무관 검색팝업 표시
                CarCustResult? sel = CarCustSearchHelper.SearchSales(kw);

                // A null result is a cancelled popup; the code box stays empty.
                if (sel == null)
                {
                    // 취소 → 이름 포커스로 복귀
                    txtCustNm.Focus(); txtCustNm.SelectAll();
                    return;
                }

                // Name first, then code, because the name assignment clears txtCustCd through
                // TextChanged.
                txtCustNm.Text = (sel.Name ?? "").Trim();
                txtCustCd.Text = (sel.Code ?? "").Trim();
                // Focus moves to the code box, where Enter calls ProSearch through ymd_KeyDown.
                txtCustCd.Focus(); txtCustCd.SelectAll();
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the user sees no message and the code box may stay
                // empty.
                ErrorLogger.Log("frmCARSALE004.DoCustSearch", ex);
            }
        }

        /// <summary>검색어가 일치(코드/상호)하는 정상 매출처 건수.</summary>
        private static int CarCustCount(string kw)
        {
            // A blank keyword counts as zero without a query, which DoCustSearch treats as no
            // match.
            if (string.IsNullOrWhiteSpace(kw)) return 0;
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Counts CAR030 rows of the current business code (AppGlobals.CarSaupCD) whose
                // type is one of the two sales types and whose code equals the keyword or whose
                // trimmed trade name starts with it, because % is appended for LIKE.
                return conn.ExecuteScalar<int>(
                    @"SELECT COUNT(*) FROM CAR030 WHERE saup_030 = @S
                        AND custgb_030 IN ('매출처','매출입')
                        AND (custcd_030 = @K OR RTRIM(sangho_030) LIKE @KL)",
                    new { S = AppGlobals.CarSaupCD, K = kw, KL = kw + "%" });
            }
            catch { return 1; }   // 카운트 실패 시 보수적으로 검색창 진입
        }

        // ══════════════════════════════════════════════════
        // ProSearch – 매출처원장 조회
        // ══════════════════════════════════════════════════
        private void ProSearch()
        {
            // Joins year, month and day, month and day each padded to two digits. Both bounds go
            // to the ledger query and to FillBoxPrice as plain strings.
            string stYmd = txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0');
            // For example, a month typed as "3" becomes "03", so both bounds stay eight characters
            // when the year has four digits.
            string edYmd = txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0');
            // txtCustCd 에 코드가 안 들어있으면 에러 (F1/Enter 로 팝업에서 선택해야 함)
            string custCd = txtCustCd.Text.Trim();
            // The check runs before the grids are cleared, so a refused search leaves the previous
            // results on screen.
            if (custCd.Length == 0)
            {
                MessageBox.Show("거래처를 입력 후 조회하세요.", Text);
                txtCustNm.Focus(); return;
            }
            string saup   = AppGlobals.CarSaupCD;

            try
            {
                // The wait cursor and suspended layout are undone in finally, even when loading
                // throws.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout(); dgvHap.SuspendLayout();
                dgv.Rows.Clear(); dgvHap.Rows.Clear();
                _sum?.Clear();

                // ① 전잔액 + 라인 (로그인 시 API, 아니면 로컬 서비스)
                var q = new SylaFen.Core.Models.LedgerQuery {
                    Saup = saup, StartYmd = stYmd, EndYmd = edYmd, CustCd = custCd };
                // The API call is awaited synchronously with GetResult, so the UI thread blocks
                // until the ledger returns; without a login a new service and repository are built
                // for each search.
                CarSaleLedgerData res = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetCarSaleLedgerAsync(q).GetAwaiter().GetResult()
                    : new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetSaleLedger(q);
                // The running balance starts from the balance before the period, shown on the
                // highlighted opening row.
                decimal balance = res.PrevBalance;
                AddInitialRow(balance);

                // A null line list is treated as empty, giving only the opening row and a totals
                // row in which zero sums print as blanks.
                var detailList = res.Lines ?? new List<SaleLedgerLine>();

                // ② 라인별 박스가(slboxga_120) 보충
                FillBoxPrice(detailList, saup, custCd, stYmd, edYmd);

                // 날짜별 그루핑
                var groups = detailList.GroupBy(d => d.ymd_120).OrderBy(g => g.Key).ToList();

                // Grand totals over all days, shown in dgvHap and the status bar.
                decimal sAmt = 0, sVat = 0, sTot = 0;

                foreach (var grp in groups)
                {
                    string       ymd  = grp.Key;
                    var          rows = grp.ToList();
                    decimal      dAmt = 0, dVat = 0, dTot = 0;
                    string       ymdS = YmdShort(ymd);

                    foreach (var row in rows)
                    {
                        // The balance is updated before the row is added, so the balance column
                        // shows the amount after that line; for example, 1,000 carried in plus a
                        // line of 250 shows 1,250, and a following line of -100 shows 1,150.
                        balance += row.hap_120 ?? 0;

                        // Only an exact "반품" or "면세" after trimming is shown; any other value
                        // leaves the cell blank.
                        string strGub  = (row.gubun_120  ?? "").Trim() == "반품" ? "반품" : "";
                        string strVat2 = (row.vatgb_120  ?? "").Trim() == "면세" ? "면세" : "";

                        // VB 원본 컬럼 순서:
                        // TempMstDate, TempJPCD, TempJPNM, TempGUGEK, TempBOXQTY, TempEAQTY,
                        // TempQTY, TempBOXDAN, TempEADAN, TempAMT, TempVAT, TempHAP, TempJAN, TempGUBUN, TempBIGO
                        dgv.Rows.Add(
                            ymdS,
                            (row.jpcd_120 ?? "").Trim(),
                            (row.jpnm_020 ?? "").Trim(),
                            (row.unit_020 ?? "").Trim(),           // 규격
                            FmtN(row.boxqty_120),                  // 박스수
                            FmtN(row.eaqty_120),                   // 낱개수
                            FmtN(row.totqty_120),                  // 총수량
                            FmtN(row.slboxga_120),                 // 박스가
                            FmtN(row.sleaga_120),                  // 낱개가
                            FmtN(row.amt_120),                     // 공급가
                            FmtN(row.vat_120),                     // 부가세
                            FmtN(row.hap_120),                     // 금액
                            FmtN(balance),                         // 현미수
                            strGub,                                // 구분
                            strVat2                                // 과세
                        );

                        // Null amounts count as zero; the summary panel gets the raw type and VAT
                        // strings with the line amount.
                        dAmt += row.amt_120 ?? 0;
                        dVat += row.vat_120 ?? 0;
                        dTot += row.hap_120 ?? 0;
                        _sum?.Add(row.gubun_120, row.vatgb_120 ?? "", row.hap_120 ?? 0);
                    }

                    // 소계 행 (강조)
                    if (rows.Count > 0)
                    {
                        // The subtotal row carries the day's supply, VAT and total plus the
                        // balance at the end of that day; Add returns its index so the row can be
                        // styled.
                        int idx = dgv.Rows.Add(
                            "", "", $"[소계 {FormatYmd(ymd)}]", "", "", "", "", "", "",
                            FmtN(dAmt), FmtN(dVat), FmtN(dTot), FmtN(balance), "", ""
                        );
                        var sty = dgv.Rows[idx].DefaultCellStyle;
                        // Same highlight color as the opening row from AddInitialRow.
                        sty.BackColor = Color.FromArgb(232, 240, 252);
                        sty.ForeColor = Color.Black;
                    }

                    // Day sums roll into the grand totals after each day's subtotal row.
                    sAmt += dAmt; sVat += dVat; sTot += dTot;
                }

                // 매출합 하단그리드 - 4컬럼 (공급가, 부가세, 금액, 현미수)
                dgvHap.Rows.Add(FmtN(sAmt), FmtN(sVat), FmtN(sTot), FmtN(balance));
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "매출합";

                _sum?.Show();
                // The status text shows the period sales and closing balance.
                lblStatus.Text = $"  조회 완료 — 매출액 {FmtN(sAmt)}  /  최종잔액 {FmtN(balance)}";
            }
            catch (Exception ex)
            {
                // Rows added before the failure stay in the grids; the error is logged and shown.
                ErrorLogger.Log("frmCARSALE004.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout(); dgvHap.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// 라인행에 CAR120 의 박스가(slboxga_120)를 일자·전표번호·순번 키로 매칭해 덮어씀.
        /// </summary>
        private static void FillBoxPrice(List<SaleLedgerLine> lines,
            string saup, string custCd, string stYmd, string edYmd)
        {
            // Box prices are queried from CAR120 again for the same business, customer and period,
            // keyed by date, slip number and sequence, and written over the matching line objects
            // in place.
            if (lines == null || lines.Count == 0) return;
            try
            {
                // 메인 DB 에서 slboxga_120 조회
                var map = new Dictionary<string, decimal?>(StringComparer.Ordinal);
                using (var _conn = DbHelper.GetMainConnection())
                {
                    // The period bounds are compared as strings, which matches date order only
                    // because both sides use the same fixed eight-character form.
                    var rows = _conn.Query<(string ymd, decimal junno, decimal seq, decimal? boxga)>(
                        @"SELECT ymd_120 AS ymd, junno_120 AS junno, seq_120 AS seq, slboxga_120 AS boxga
                            FROM CAR120
                           WHERE saup_120 = @S AND custcd_120 = @C
                             AND ymd_120 >= @ST AND ymd_120 <= @ED",
                        new { S = saup, C = custCd, ST = stYmd, ED = edYmd });
                    foreach (var r in rows)
                    {
                        // Slip number and sequence are turned into whole numbers, so the database
                        // side yields keys such as "<ymd>|932331|2"; when keys repeat, the first
                        // row read wins.
                        string k = LineKey(r.ymd, decimal.ToInt64(r.junno).ToString(), decimal.ToInt64(r.seq));
                        if (!map.ContainsKey(k)) map.Add(k, r.boxga);
                    }
                }
                foreach (var d in lines)
                {
                    // Line slip numbers come as text and go through the same integer form as the
                    // database keys, or they would never match.
                    string junnoStr = (d.junno_120 ?? "").Trim();
                    // junno가 "00932331"처럼 숫자면 정수로 정규화 (앞자리 0 제거)
                    if (long.TryParse(junnoStr, out long numJunNo))
                        junnoStr = numJunNo.ToString();
                    else if (decimal.TryParse(junnoStr, out decimal decJunNo))
                        junnoStr = decimal.ToInt64(decJunNo).ToString();

                    // A null sequence is keyed as 0; a matched row with a null box price sets the
                    // line to null, which FmtN shows as blank, and unmatched lines keep their
                    // value.
                    if (map.TryGetValue(LineKey(d.ymd_120, junnoStr, d.seq_120 ?? 0), out decimal? b))
                        d.slboxga_120 = b;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an out-of-range decimal conversion, is logged and the
                // lines keep their loaded box prices.
                ErrorLogger.Log("frmCARSALE004.FillBoxPrice", ex);
            }
        }
        /// <summary>
        /// Both sides of the lookup trim the date and slip and join the parts with "|", so ordinal
        /// key equality depends on this shared form.
        /// </summary>
        private static string LineKey(string ymd, string junno, long seq)
            => $"{(ymd ?? "").Trim()}|{(junno ?? "").Trim()}|{seq}";

        // ── 기초 행 (VB: TempMst.FieldByName("TempGUGEK").AsString = "기초")
        private void AddInitialRow(decimal bal)
        {
            // The label "기초" goes in the product-name column and the opening balance in the
            // balance column; the remaining 13 cells are blank.
            int idx = dgv.Rows.Add("", "", "기초", "", "", "", "", "", "", "", "", "", FmtN(bal), "", "");
            var sty = dgv.Rows[idx].DefaultCellStyle;
            sty.BackColor = Color.FromArgb(232, 240, 252);
            sty.ForeColor = Color.Black;
        }

        /// <summary>
        /// Values shorter than eight characters are returned unchanged, and null becomes an empty
        /// string; longer values use only characters 2 to 7.
        /// </summary>
        private static string YmdShort(string ymd)
        {
            // "YYYYMMDD" → "YY-MM-DD"
            if (ymd == null || ymd.Length < 8) return ymd ?? "";
            return ymd.Substring(2, 2) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
        }

        private static string FormatYmd(string ymd)
        {
            // Unlike YmdShort, a null input returns null, which the subtotal label interpolates as
            // empty text.
            if (ymd == null || ymd.Length < 8) return ymd;
            return ymd.Substring(0, 4) + "년" + ymd.Substring(4, 2) + "월" + ymd.Substring(6, 2) + "일";
        }

        // 값이 없거나 0이면 "" , 그 외 천단위 구분
        private static string FmtN(decimal? v)
        {
            // Zero and null both print as blank; otherwise the format gives group separators and
            // up to two decimals, for example 1234.5 as "1,234.5" and 1000 as "1,000".
            if (!v.HasValue || v.Value == 0) return "";
            return v.Value.ToString("#,##0.##");
        }
        private static string FmtN(decimal v)
        {
            // Non-nullable twin used for the running sums and balance, with the same
            // blank-for-zero rule.
            if (v == 0) return "";
            return v.ToString("#,##0.##");
        }

        // ── 출력용 기간 / 매출처 표시 문자열
        private string BuildPeriodStr()
        {
            // Reads the text boxes at print time with the same padding as ProSearch, so dates
            // edited after a search appear in the printout heading but not in the grid.
            string sy = txtStYY.Text.Trim();
            string sm = txtStMM.Text.Trim().PadLeft(2, '0');
            string sd = txtStDD.Text.Trim().PadLeft(2, '0');
            string ey = txtEdYY.Text.Trim();
            string em = txtEdMM.Text.Trim().PadLeft(2, '0');
            string ed = txtEdDD.Text.Trim().PadLeft(2, '0');
            return $"{sy}-{sm}-{sd} ~ {ey}-{em}-{ed}";
        }

        private string BuildCustDisplay()
        {
            string nm = (txtCustNm.Text ?? "").Trim();
            string cd = (txtCustCd.Text ?? "").Trim();
            // Both parts give "name (code)", otherwise whichever one is present; since a name edit
            // clears the code, an edited name prints without a code.
            if (nm.Length == 0 && cd.Length == 0) return "";
            if (cd.Length > 0 && nm.Length > 0) return nm + " (" + cd + ")";
            if (nm.Length > 0) return nm;
            return cd;
        }

        // ══════════════════════════════════════════════════
        // 버튼 이벤트
        // ══════════════════════════════════════════════════
        private void btnSearch_Click(object sender, EventArgs e)   => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Unlike F9, this handler does not check Available; the button can only be clicked
            // while visible.
            GridReportHelper.PrintSale004Report(this, dgv, dgvHap, "매출처원장", BuildPeriodStr(), BuildCustDisplay(), false);
        }
        private void btnExcel_Click(object sender, EventArgs e)
        {
            GridReportHelper.ExcelExportSale004(this, dgv, dgvHap, "매출처원장", BuildPeriodStr(), BuildCustDisplay(), false);
        }
        /// <summary>
        /// Opens the printer dialog owned by this form.
        /// </summary>
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e)     => Close();

        // ══════════════════════════════════════════════════
        // Enter / 포커스
        // ══════════════════════════════════════════════════
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter walks the fixed order below; txtCustNm handles its own KeyDown and is not
            // wired here, so only the date boxes and the code box reach this handler.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;

            TextBox[] ymdOrder = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd };
            for (int i = 0; i < ymdOrder.Length; i++)
            {
                if (sender != ymdOrder[i]) continue;

                // txtCustCd 에서 Enter → 조회 (팝업 재열기 대신 바로 조회)
                if (sender == txtCustCd)
                { ProSearch(); return; }

                if (i + 1 >= ymdOrder.Length) return;
                ymdOrder[i + 1].Focus();
                ymdOrder[i + 1].SelectAll();
                return;
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // BeginInvoke postpones SelectAll until the current focus handling has finished, so a
            // click that focused the box does not undo the selection.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ══════════════════════════════════════════════════
        // 설정 저장/복원
        // ══════════════════════════════════════════════════
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it; all four bounds are stored as DWORD
                // values.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Missing values fall back to 1500 by 800 at 60,60; width and height are raised to
                // at least MinimumSize, for example a stored width of 1200 becomes 1400, while
                // position is used as stored.
                int w = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1500));
                int h = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT",  800));
                int l = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT",     60));
                int t = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP",      60));
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        // ══════════════════════════════════════════════════
        // UI 초기화
        // ══════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            tsMain       = new ToolStrip();
            btnSearch    = new ToolStripButton();
            btnPrint     = new ToolStripButton();
            btnExcel     = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose     = new ToolStripButton();
            pnlSearch    = new Panel();
            txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
            txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
            btnStPick = new Button(); btnEdPick = new Button();
            txtCustNm = new TextBox(); txtCustCd = new TextBox();
            btnPickCust = new Button();
            dgvHap    = new DataGridView();
            splitter  = new Splitter();
            dgv       = new DataGridView();
            stBar     = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            SuspendLayout();

            // ── Form ──
            Text            = "매출처원장(차량)";
            Tag             = "FRMCARSALE004";
            BackColor       = Color.FromArgb(240, 242, 248);
            AutoScaleMode   = AutoScaleMode.None;
            // RestoreSettings depends on this minimum to clamp saved sizes.
            MinimumSize     = new Size(1400, 700);
            KeyPreview      = true;
            Size            = new Size(1500, 800);

            // ── 툴바 ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer  = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)",  Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,  "인쇄(F9)",  Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,  "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose,  "종료(ESC)", Color.FromArgb(180, 60, 60));
            // The separators split the toolbar into search, output and close groups.
            tsMain.Items.AddRange(new ToolStripItem[]
            { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });
            btnSearch.Click    += btnSearch_Click;
            btnPrint.Click     += btnPrint_Click;
            btnExcel.Click     += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click     += btnClose_Click;

            // ── 검색 패널 (기간 / 거래처) ──
            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 기간 + 매출처 한 줄
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD,
                txtEdYY, txtEdMM, txtEdDD,
                btnStPick, btnEdPick);
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처",
                328, 1, 23, txtCustNm, txtCustCd, btnPickCust, cdW: 60);

            // 매출액 요약 패널 (VB lblGubun)
            _sum = SaleSumPanel.Place(pnlSearch, 588, 1, 23).Accent();

            pnlSearch.Height = 48;

            // 이벤트
            foreach (var t in new[]{ txtStYY, txtStMM, txtStDD,
                                     txtEdYY, txtEdMM, txtEdDD, txtCustCd })
            {
                t.KeyDown += ymd_KeyDown;
                t.Enter   += txt_Enter;
            }
            txtCustNm.KeyDown   += txtCustNm_KeyDown;
            txtCustNm.TextChanged += txtCustNm_TextChanged;
            txtCustNm.Enter     += txt_Enter;
            btnPickCust.Click   += btnPickCust_Click;

            // ── 하단 매출합 그리드 (height=60) ──
            ConfigGrid(dgvHap, 30);
            dgvHap.Dock   = DockStyle.Bottom;
            dgvHap.Height = 60;
            dgvHap.Columns.Add(NewCol("공급가",   160, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("부가세",   140, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("금액",     160, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("현미수",   180, ContentAlignment.MiddleRight));
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            // Totals columns cannot be sorted by clicking.
            foreach (DataGridViewColumn hc in dgvHap.Columns)
                hc.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── Splitter ──
            splitter.Dock      = DockStyle.Bottom;
            splitter.Height    = 4;
            splitter.BackColor = Color.FromArgb(180, 190, 220);

            // ── 메인 그리드 ──
            ConfigGrid(dgv, 28);
            dgv.Dock = DockStyle.Fill;
            AddMainCols(dgv);
            ApplyQtyGroupHeader(dgv);
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Programmatic sort mode turns off automatic header-click sorting, so the opening row,
            // day lines and subtotal rows stay in the order ProSearch built them.
            foreach (DataGridViewColumn col in dgv.Columns)
                col.SortMode = DataGridViewColumnSortMode.Programmatic;

            // ── 상태바 ──
            stBar.BackColor  = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font      = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize  = true;
            lblStatus.Spring    = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── Controls 추가 순서 (DockStyle.Fill 이전에 Top/Bottom 먼저) ──
            Controls.Add(dgv);
            Controls.Add(splitter);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // 날짜 자동 포맷
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            // Layout is resumed only after all controls are added and docked.
            ResumeLayout(false); PerformLayout();
        }

        private void AddMainCols(DataGridView g)
        {
            // Fifteen columns, in the same order as the 15 values each Rows.Add call passes.
            g.Columns.Add(NewCol("일자",   70,  ContentAlignment.MiddleCenter));
            g.Columns.Add(NewCol("품번",   60,  ContentAlignment.MiddleLeft));
            g.Columns.Add(NewCol("품명",   240, ContentAlignment.MiddleLeft));
            g.Columns.Add(NewCol("규격",   80,  ContentAlignment.MiddleLeft));
            g.Columns.Add(NewCol("박스수", 50,  ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("낱개수", 50,  ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("총수량", 60,  ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("박스가", 85,  ContentAlignment.MiddleRight));
            // The box price column is always added but hidden by the QTY_SALE setting, so column
            // positions do not change when it is hidden.
            GridColumnChooser.SetSystemHidden(g.Columns[g.Columns.Count - 1],
                !QtyRule.UseBoxGa(AppSetting.QtyRuleOf("QTY_SALE", '3')));  // 설정 기반 숨김
            g.Columns.Add(NewCol("낱개가", 85,  ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("부가세", 80,  ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("금액",   100, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("현미수", 100, ContentAlignment.MiddleRight));
            g.Columns.Add(NewCol("구분",   60,  ContentAlignment.MiddleCenter));
            g.Columns.Add(NewCol("과세",   55,  ContentAlignment.MiddleCenter));
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            // Grids are read-only, select full rows only and have no row headers or user-added
            // rows.
            g.BackgroundColor  = Color.White;
            g.BorderStyle      = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows    = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode  = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect    = false;
            g.ReadOnly       = true;
            g.Font           = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor      = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height  = rowH;
            var h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = Color.FromArgb(51, 68, 100);
            h.ForeColor = Color.White;
            h.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            h.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        // 수량그룹(박스수·낱개수·총수량 → "수량"), 단가그룹(박스가·낱개가 → "단가")
        //  그룹 라벨 행 1줄 추가.  컬럼 이름으로 박스/낱개/총수량 찾음.
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            try
            {
                // Columns are found by header text, so renaming a header in AddMainCols silently
                // removes it from the group headers.
                int iB = -1, iE = -1, iS = -1, iBg = -1, iEg = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수":   iB  = c.Index; break;
                        case "낱개수":   iE  = c.Index; break;
                        case "총수량":   iS  = c.Index; break;
                        case "박스가":   iBg = c.Index; break;
                        case "낱개가":   iEg = c.Index; break;
                    }
                }
                // DisplayIndex 기준 연속 여부
                bool Adj(int a, int l) => a >= 0 && l >= 0
                    && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
                var groups = new List<(string label, int[] cols)>();
                var subs = new Dictionary<int, string>();
                if (Adj(iB, iE))
                {
                    subs[iB] = "박스"; subs[iE] = "낱개";
                    // The total column joins the quantity group only if it directly follows the
                    // unit-count column; otherwise the group covers two columns.
                    if (Adj(iE, iS)) { groups.Add(("수량", new[] { iB, iE, iS })); subs[iS] = "총수량"; }
                    else             groups.Add(("수량", new[] { iB, iE }));
                }
                if (Adj(iBg, iEg))
                {
                    groups.Add(("단가", new[] { iBg, iEg }));
                    subs[iBg] = "박스"; subs[iEg] = "낱개";
                }
                // No group header is attached when no adjacent pair was found; any failure is
                // logged and the grid keeps plain headers.
                if (groups.Count > 0) GridGroupHeader.Attach(g, groups, subs);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARSALE004.ApplyQtyGroupHeader", ex);
            }
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width,
            ContentAlignment align, bool isLabel = false)
        {
            // Any alignment other than middle-center or middle-right maps to middle-left.
            var alignVal = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
                _                             => DataGridViewContentAlignment.MiddleLeft
            };
            var cellStyle = new DataGridViewCellStyle { Alignment = alignVal, ForeColor = Color.Black };
            if (isLabel)
            {
                cellStyle.BackColor = Color.FromArgb(230, 235, 248);
                cellStyle.Font      = new Font("굴림", 10F, FontStyle.Bold);
            }
            // Each column gets its own cell style with black text and the mapped alignment.
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = cellStyle };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text        = txt;
            // AutoSize is off, so every toolbar button keeps the fixed 110 by 36 size whatever its
            // label length.
            btn.AutoSize    = false;
            btn.Size        = new Size(110, 36);
            btn.Font        = new Font("굴림", 10F, FontStyle.Bold);
            btn.ForeColor   = Color.White;
            btn.BackColor   = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }
    }
}
