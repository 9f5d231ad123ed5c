/*
 * Builds a product profit summary screen. The user enters a date range, picks optional sales and
 * delivery department codes from combo boxes, and can pick a product through a search dialog.
 * ProSearch turns these into a LedgerQuery. FetchRows fills that query either from the logged-in
 * API client or from a SalesService over the local database. Each non-zero row becomes a grid line
 * with box/piece quantities and a profit rate, and the running totals feed a bold total row in dgv
 * and the single row of dgvHap. The window bounds are restored from a per-user registry key at
 * Load and saved on resize and close, and function keys mirror the toolbar buttons.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using SylaFen.Core.Data;
using SylaFen.Core.Services;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// 프로그램명: 상품이익집계표 (frmPRO004)
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmPRO004 : Form
    {
        /// <summary>
        /// GetType().Name makes the registry subkey follow the runtime type, so a derived form
        /// keeps its bounds under its own name rather than sharing this form's key.
        /// </summary>
        private string REG_ROOT => "SOFTWARE\\QUATAFEN\\SETTINGS\\" + GetType().Name;

        /// <summary>
        /// Stays false until Shown fires. Resize events raised while controls are built and
        /// RestoreSettings applies bounds therefore do not write to the registry.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Maps each sales-department combo display string to its code. The blank entry maps to "",
        /// which ProSearch sends as no filter. When two rows produce the same display text, the
        /// first code is kept.
        /// </summary>
        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        /// <summary>
        /// Same mapping for the delivery-department combo, filled from the 'C' rows of WJ010.
        /// </summary>
        private Dictionary<string, string> _carMap = new Dictionary<string, string>();

        // ════════════════════════════════════════
        //  초기화
        // ════════════════════════════════════════
        public frmPRO004()
        {
            // The designer part's InitializeComponent has an empty body. Every control is created
            // and wired by InitializeComponent_Impl on the next line.
            InitializeComponent();
            InitializeComponent_Impl();
            // Must run after InitializeComponent_Impl has added dgv's columns, because it locates
            // the box/piece columns by scanning header texts.
            ApplyGridGroupHeader(dgv);
            // Load runs RestoreSettings, LoadCombos and InitDateInputs before the form is first
            // shown. Shown then enables the resize saving.
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// 폼 로드: 설정 복원, 콤보 채우기, 날짜 초기화
        /// </summary>
        private void Form_Load(object? sender, EventArgs e)
        {
            // LoadCombos logs a database failure and carries on, so the date fields are still set
            // to today even when the combos hold only the blank entry.
            RestoreSettings();
            LoadCombos();
            InitDateInputs();
        }

        /// <summary>
        /// 폼 표시 완료 후: 포커스 첫 번째 입력칸
        /// </summary>
        private void Form_Shown(object? sender, EventArgs e)
        {
            // Set before focusing, so every later resize that is not a minimize saves the bounds.
            _formShown = true;
            txtStYY.Focus();
        }

        /// <summary>
        /// 폼 닫힘 시: 설정 저장 및 메인 탭 제거
        /// </summary>
        private void Form_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized, so the next open restores the last normal
            // size. The menu tab is removed from the MDI parent only when that parent is a
            // frmMain.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }

        /// <summary>
        /// 폼 리사이즈: 설정 즉시 저장
        /// </summary>
        private void Form_Resize(object? sender, EventArgs e)
        {
            // Writes to the registry on every Resize event after Shown, so dragging a border
            // writes repeatedly.
            if (_formShown && WindowState != FormWindowState.Minimized)
            {
                SaveSettings();
            }
        }

        /// <summary>
        /// 단축키 처리: VB6 KeyDown → ProcessCmdKey
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // keyData includes modifier flags, so only the bare keys match here. For example,
            // Shift+F6 falls through to the base handling. Escape closes the form even while a
            // text box has focus.
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F9:
                    // Prints whatever dgv currently shows. The condition string is rebuilt from
                    // the input boxes at this moment, so it reflects edits made since the last
                    // search.
                    GridReportHelper.PrintGrid(this, dgv, ReportTitle, BuildCond());
                    return true;
                case Keys.F10:
                    GridReportHelper.ExcelExport(this, dgv, ReportTitle, BuildCond());
                    return true;
                case Keys.F12:
                    AppGlobals.ShowPrinterSetupDialog(this);
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }
            // Every other key gets the normal command-key processing.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ════════════════════════════════════════
        //  입력 초기화·콤보 로드
        // ════════════════════════════════════════
        /// <summary>
        /// 날짜 입력 초기화: 오늘 날짜로 시작일/종료일 설정
        /// </summary>
        private void InitDateInputs()
        {
            // Now is read once, so all six fields come from the same instant. Start and end both
            // default to today, giving a one-day range. The "MM" and "dd" formats give two-digit
            // values.
            var now = DateTime.Now;
            txtStYY.Text = now.ToString("yyyy");
            txtStMM.Text = now.ToString("MM");
            txtStDD.Text = now.ToString("dd");
            txtEdYY.Text = now.ToString("yyyy");
            txtEdMM.Text = now.ToString("MM");
            txtEdDD.Text = now.ToString("dd");
        }

        /// <summary>
        /// 영업부서·배송부서 콤보 채우기 (WJ010 gubun_010='P'/'C')
        /// </summary>
        private void LoadCombos()
        {
            // Each combo starts with a blank item mapped to "". Because it is added before the
            // try, index 0 exists even when the queries fail.
            cboBuseCd.Items.Clear();
            _buseMap.Clear();
            cboBuseCd.Items.Add("");
            _buseMap[""] = "";

            cboCarCd.Items.Clear();
            _carMap.Clear();
            cboCarCd.Items.Add("");
            _carMap[""] = "";

            try
            {
                // One connection serves both queries, and the using declaration disposes it when
                // the try block ends.
                using var conn = DbHelper.GetMainConnection();

                // The 'P' rows of WJ010, filtered by AppGlobals.SaupCd and ordered by code, fill
                // the sales-department combo.
                const string qB = "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010";
                foreach (var r in conn.Query<(string, string)>(qB, new { S = AppGlobals.SaupCd }).AsList())
                {
                    // The display string is code and name joined by a space, then trimmed. For
                    // example, code "101" with name "Main" gives "101 Main". A null name gives
                    // "101 ", which trims to "101".
                    string display = (r.Item1 + " " + r.Item2).Trim();
                    cboBuseCd.Items.Add(display);
                    // The first code wins for a duplicate display string, while the combo still
                    // lists the duplicate item.
                    if (!_buseMap.ContainsKey(display)) _buseMap[display] = r.Item1;
                }

                // The 'C' rows fill the delivery-department combo the same way.
                const string qC = "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010";
                foreach (var r in conn.Query<(string, string)>(qC, new { S = AppGlobals.SaupCd }).AsList())
                {
                    string display = (r.Item1 + " " + r.Item2).Trim();
                    cboCarCd.Items.Add(display);
                    if (!_carMap.ContainsKey(display)) _carMap[display] = r.Item1;
                }
            }
            catch (Exception ex)
            {
                // After a failure the combos keep the blank item plus any items added before the
                // exception.
                ErrorLogger.Log("frmPRO004.LoadCombos", ex);
            }

            // Index 0 is the blank item, so both filters start empty.
            cboBuseCd.SelectedIndex = 0;
            cboCarCd.SelectedIndex = 0;
        }

        /// <summary>
        /// 영업부서 콤보 선택값 → 코드 변환. "999 테스트" 형식에서 앞 3자리 추출
        /// </summary>
        private string GetBuseCd()
        {
            // Returns "" for the blank item. Otherwise the display string is looked up in
            // _buseMap. If it is not found, the text before the first space is used, or the whole
            // text when it has no space. For example, an unmapped "205 Sales" yields "205".
            string txt = (cboBuseCd.Text ?? "").Trim();
            if (txt.Length == 0) return "";
            if (_buseMap.TryGetValue(txt, out string code)) return code;
            int sp = txt.IndexOf(' ');
            return sp > 0 ? txt[..sp] : txt;
        }

        /// <summary>
        /// 배송부서 콤보 선택값 → 코드 변환. "999 테스트" 형식에서 앞 3자리 추출
        /// </summary>
        private string GetCarCd()
        {
            // Same lookup as GetBuseCd, against _carMap and the delivery combo.
            string txt = (cboCarCd.Text ?? "").Trim();
            if (txt.Length == 0) return "";
            if (_carMap.TryGetValue(txt, out string code)) return code;
            int sp = txt.IndexOf(' ');
            return sp > 0 ? txt[..sp] : txt;
        }

        // ════════════════════════════════════════
        //  상품명 검색·이벤트
        // ════════════════════════════════════════
        /// <summary>
        /// 상품명 텍스트박스 KeyDown: Enter/F1 → 검색
        /// </summary>
        private void txtJpNm_KeyDown(object? sender, KeyEventArgs e)
        {
            // txtJpNm is not wired to ymd_KeyDown, so Enter here opens the product search instead
            // of moving focus to txtJpCd. SuppressKeyPress keeps the key from reaching the text
            // box.
            switch (e.KeyCode)
            {
                case Keys.Return:
                    e.SuppressKeyPress = true;
                    DoJpSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoJpSearch();
                    break;
            }
        }

        /// <summary>
        /// 상품명 텍스트박스 텍스트 변경: 바뀌면 코드도 비우기
        /// </summary>
        private void txtJpNm_TextChanged(object? sender, EventArgs e)
        {
            // Changing the name also clears the code, so the old product filter is dropped on the
            // next search.
            txtJpCd.Text = "";
        }

        /// <summary>
        /// 상품 검색 버튼 클릭
        /// </summary>
        private void btnPickJp_Click(object? sender, EventArgs e)
        {
            // Runs the same search as Enter or F1 in the name box.
            DoJpSearch();
        }

        /// <summary>
        /// 부분검색 창(frmJepumPartSearch) 표시 → 선택값 반영 후 자동 조회
        /// </summary>
        private void DoJpSearch()
        {
            // With an empty keyword no dialog opens. Focus simply returns to the name box.
            string keyword = (txtJpNm.Text ?? "").Trim();
            if (keyword.Length == 0) { txtJpNm.Focus(); return; }

            try
            {
                // A null result means the dialog was cancelled. Both fields then stay unchanged
                // and no search runs.
                var result = SearchJp(keyword);
                if (result != null)
                {
                    // The name must be set before the code. Setting the name fires
                    // txtJpNm_TextChanged, which blanks txtJpCd, and the code assigned afterwards
                    // survives.
                    txtJpNm.Text = result.Value.Nm;
                    txtJpCd.Text = result.Value.Cd;
                    // A confirmed pick immediately runs the search with the new product code.
                    ProSearch();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the dialog or from the search it triggers are only logged here,
                // with no message to the user. ProSearch reports its own errors itself.
                ErrorLogger.Log("frmPRO004.DoJpSearch", ex);
            }
        }

        /// <summary>
        /// 상품 검색 창 표시 → 선택한 (코드, 이름), 취소 시 null
        /// </summary>
        protected virtual (string Cd, string Nm)? SearchJp(string keyword)
        {
            // Only the keyword is passed with this form as owner; the remaining arguments are
            // blanks and false. A derived class can override this method to supply a different
            // lookup.
            var result = JepumSearchHelper.Search(keyword, "", "", "", "", "", this, false);
            return result == null ? null : (result.JpCd, result.JpNm);
        }

        // ════════════════════════════════════════
        //  날짜·텍스트박스 이벤트
        // ════════════════════════════════════════
        /// <summary>
        /// 공통 날짜·코드 입력 KeyDown: Enter → 다음 칸 이동 / 마지막 칸 → 조회
        /// </summary>
        private void ymd_KeyDown(object? sender, KeyEventArgs e)
        {
            // Only Enter is handled. Any other key reaches the text box normally.
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;

            // Fixed Enter order: start date, end date, product name, product code. Enter in one
            // field focuses the next and selects its text. txtJpNm appears only as a target
            // because its KeyDown is a different handler.
            TextBox[] fields = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtJpNm, txtJpCd };
            for (int i = 0; i < fields.Length; i++)
            {
                // Compares control identity. A sender not in the list does nothing.
                if (ReferenceEquals(sender, fields[i]))
                {
                    if (ReferenceEquals(sender, txtJpCd))
                        ProSearch();
                    else if (i + 1 < fields.Length)
                    {
                        fields[i + 1].Focus();
                        fields[i + 1].SelectAll();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// 텍스트박스 포커스 진입 시 내용 전체 블록 (BeginInvoke로 이벤트 완료 후 실행)
        /// </summary>
        private void txt_Enter(object? sender, EventArgs e)
        {
            // The select-all is queued with BeginInvoke, so it runs after the focus change has
            // finished instead of inside the Enter event.
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ════════════════════════════════════════
        //  조회
        // ════════════════════════════════════════
        /// <summary>
        /// 조회: 기간·부서·상품 조건으로 상품별 매출 이익 집계 → dgv + dgvHap 표시
        /// </summary>
        private void ProSearch()
        {
            // Builds yyyyMMdd text with no validation. Month and day are padded to two digits,
            // then the whole string to eight. For example, "999", "1", "2" gives "9990102", padded
            // to "09990102". PadLeft never shortens, so longer input yields longer strings.
            string cd1 = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string cd2 = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // An empty code becomes a null JpCd, so no product filter is sent.
            string jpCode = txtJpCd.Text.Trim();
            // carValue receives the sales-department code and carValue2 the delivery-department
            // code. Each becomes null in the query when empty.
            string carValue = GetBuseCd();
            string carValue2 = GetCarCd();

            string sSaup = AppGlobals.SaupCd;

            try
            {
                // Both grids are cleared before fetching, so after an error they stay empty. The
                // finally block resumes layout and restores the cursor in every case.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                dgvHap.SuspendLayout();
                dgvHap.Rows.Clear();

                // 합계 누적
                decimal hapAmt = 0, hapVat = 0, hapHap = 0, hapIb = 0, hapI = 0;
                // Counts only the rows that pass the all-zero filter. The status line, the total
                // row and the no-data message all depend on this count.
                int cnt = 0;

                // 로그인 시 API 조회, 비로그인 시 직접 DB 조회
                var query = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup = sSaup,
                    StartYmd = cd1,
                    EndYmd = cd2,
                    Buse = carValue.Length > 0 ? carValue : null,
                    Car = carValue2.Length > 0 ? carValue2 : null,
                    JpCd = jpCode.Length > 0 ? jpCode : null,
                };
                // FetchRows picks the API or the database. Any exception it throws lands in the
                // catch below.
                IReadOnlyList<SylaFen.Core.Models.CarProductProfitRow> rows = FetchRows(query);
                foreach (var r in rows)
                {
                    decimal jgAmt = r.amt ?? 0;
                    decimal jgVat = r.vat ?? 0;
                    decimal jgHap = r.hap ?? 0;

                    // A row whose amount, VAT and total are all zero, with nulls counted as zero,
                    // is skipped entirely, even if it has a quantity or a cost.
                    if (jgAmt == 0 && jgVat == 0 && jgHap == 0) continue;

                    decimal jgIb = r.ibhap ?? 0;
                    // Profit is the total minus the cost, with nulls treated as zero. For example,
                    // hap 11000 and ibhap 8000 give 3000.
                    decimal jgI = (r.hap ?? 0) - (r.ibhap ?? 0);
                    decimal totQty = r.totqty ?? 0;
                    decimal cntPack = r.cnt ?? 0;

                    // 박스/낱개 분리 — 박스수 = Int(총수량 / 입수), 낱개수 = 총수량 - 박스수 * 입수
                    string sBoxQty, jgGianNo;
                    // A pack size of 0, 1, a negative value or null (read as 0) means no box
                    // split. The box cell is left blank and the whole quantity shows as pieces.
                    if (cntPack <= 1)
                    {
                        sBoxQty = "";
                        jgGianNo = FmtN(totQty);
                    }
                    else
                    {
                        // For example, quantity 25 with pack size 12 gives 25/12 = 2.08, truncated
                        // to 2 boxes, and 25 - 24 = 1 piece. Truncation is toward zero, so -25
                        // gives -2 boxes and -1 piece.
                        decimal boxQty = Math.Truncate(totQty / cntPack);
                        sBoxQty = FmtN(boxQty);
                        jgGianNo = FmtN(totQty - boxQty * cntPack);
                    }

                    // The 13 values must follow the column order added to dgv in
                    // InitializeComponent_Impl. Every cell holds formatted text, not a number.
                    dgv.Rows.Add(
                        (r.jpcd ?? "").Trim(),
                        (r.jpnm ?? "").Trim(),
                        (r.unit ?? "").Trim(),
                        (r.danwi ?? "").Trim(),
                        sBoxQty,
                        jgGianNo,
                        FmtN(totQty),
                        FmtN(jgAmt),
                        FmtN(jgVat),
                        FmtN(jgHap),
                        FmtN(jgIb),
                        FmtN(jgI),
                        FmtRate(jgI, jgHap));

                    // Totals accumulate the unrounded decimals. Only the displayed text is
                    // formatted.
                    cnt++;
                    hapAmt += jgAmt;
                    hapVat += jgVat;
                    hapHap += jgHap;
                    hapIb += jgIb;
                    hapI += jgI;
                }

                // 합계행 (박스수/낱개수 등 수량 셀은 비움)
                if (cnt > 0)
                {
                    // The total row is added only when at least one row was shown. Its box, piece
                    // and total-quantity cells are blank. It is an ordinary grid row appended
                    // after the data rows.
                    int hapIdx = dgv.Rows.Add(
                        "", "[합계]", "", "", "", "", "",
                        FmtN(hapAmt),
                        FmtN(hapVat),
                        FmtN(hapHap),
                        FmtN(hapIb),
                        FmtN(hapI),
                        FmtRate(hapI, hapHap)
                    );
                    // The style is set on this row only, so the data rows keep the grid defaults.
                    DataGridViewCellStyle hapStyle = dgv.Rows[hapIdx].DefaultCellStyle;
                    hapStyle.BackColor = System.Drawing.Color.FromArgb(255, 245, 220);
                    hapStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                    hapStyle.ForeColor = Color.Black;
                }

                // 상단 합계 Grid(dgvHap) 갱신
                dgvHap.Rows.Add(
                    FmtN(hapAmt), FmtN(hapVat), FmtN(hapHap),
                    FmtN(hapIb), FmtN(hapI), FmtRate(hapI, hapHap)
                );
                // dgvHap 행 헤더에 합계 표시
                dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
                // dgvHap always gets exactly one row, even when nothing matched: all zeros with
                // rate "0.00". Rows[0] is that row because the grid was cleared above.
                DataGridViewCellStyle dgvHapStyle = dgvHap.Rows[0].DefaultCellStyle;
                dgvHapStyle.BackColor = System.Drawing.Color.FromArgb(255, 245, 220);
                dgvHapStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
                dgvHapStyle.ForeColor = Color.Black;

                // The count uses thousands separators, and the dates shown are the padded cd1/cd2
                // strings sent in the query.
                lblStatus.Text = $"  조회 완료 — 전체자료수:{cnt:#,##0}건   /   매출일 {cd1}~{cd2}";

                // The message appears after both grids are filled, so the zero summary row is
                // already visible.
                if (cnt == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // The error is logged and shown. The finally block still restores layout and the
                // cursor.
                ErrorLogger.Log("frmPRO004.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                dgvHap.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// 상품별 매출 이익 집계 조회 (로그인 시 API, 비로그인 시 직접 DB)
        /// </summary>
        protected virtual IReadOnlyList<SylaFen.Core.Models.CarProductProfitRow> FetchRows(SylaFen.Core.Models.LedgerQuery query)
        {
            // The async API call is blocked on synchronously on the UI thread. The form does
            // not repaint until it returns, and any exception it throws is caught by ProSearch.
            if (QuatafenApiClient.Instance.IsLoggedIn)
                return QuatafenApiClient.Instance.GetSaleProductProfitAsync(query).GetAwaiter().GetResult();
            // Without a login, a new repository and service are built for each call. The login
            // state is checked on every search, so the data source can change between searches.
            return new SylaFen.Core.Services.SalesService(
                new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance))
                .GetProductProfit(query);
        }

        /// <summary>인쇄·엑셀 제목</summary>
        protected virtual string ReportTitle => "상품이익집계표";

        /// <summary>검색칸의 이름 (조건 라벨·인쇄 조건)</summary>
        protected virtual string JpCaption => "상품";

        /// <summary>
        /// decimal? → #,##0.## 포맷 문자열 (null → "0")
        /// </summary>
        private static string FmtN(decimal? v) => (v ?? 0).ToString("#,##0.##");

        /// <summary>
        /// decimal → #,##0.## 포맷 문자열
        /// </summary>
        private static string FmtN(decimal v) => v.ToString("#,##0.##");

        /// <summary>
        /// 이익율 계산: 이익/매출×100, 소수 2자리 절사 (0으로 나누기 방지)
        /// </summary>
        private static string FmtRate(decimal profit, decimal @base)
        {
            // A zero base gives "0.00". Other results use "0.##", so a whole rate such as 25 shows
            // as "25" and 33.3 shows as "33.3".
            if (@base == 0) return "0.00";
            // Cut to two decimals by truncation, not rounding. For example, profit 1 and base 3
            // give 1/3*100*100 = 3333.33, truncated to 3333, then 33.33. A negative ratio
            // truncates toward zero, so -1/3 gives -33.33.
            return (Math.Truncate(profit / @base * 100m * 100m) / 100m).ToString("0.##");
        }

        // ════════════════════════════════════════
        //  인쇄·엑셀 출력
        // ════════════════════════════════════════
        /// <summary>
        /// 현재 조건 문자열 반환 (인쇄/엑셀 출력용: 날짜, 부서, 상품)
        /// </summary>
        private string BuildCond()
        {
            // The raw text of the boxes is used without padding. A month typed as "3" therefore
            // prints as "3", unlike the padded query string.
            string stDate = $"{txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text}";
            string edDate = $"{txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
            string sCond = "매출일 : " + stDate + " ~ " + edDate;
            string buseCd = (cboBuseCd.Text ?? "").Trim();
            // The combo's display text (code and name) is printed, not the bare code. The delivery
            // department does not appear in the condition string.
            if (buseCd.Length > 0) sCond += "    영업부서 : " + buseCd;
            string jpNm = (txtJpNm.Text ?? "").Trim();
            // JpCaption supplies the label, so a derived form that overrides it changes the
            // printed caption too.
            if (jpNm.Length > 0) sCond += "    " + JpCaption + " : " + jpNm;
            return sCond;
        }

        /// <summary>
        /// 조회(F6) 버튼 클릭
        /// </summary>
        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();

        /// <summary>
        /// 인쇄(F9) 버튼 클릭
        /// </summary>
        private void btnPrint_Click(object? sender, EventArgs e) =>
            GridReportHelper.PrintGrid(this, dgv, ReportTitle, BuildCond());

        /// <summary>
        /// 엑셀(F10) 버튼 클릭
        /// </summary>
        private void btnExcel_Click(object? sender, EventArgs e) =>
            GridReportHelper.ExcelExport(this, dgv, ReportTitle, BuildCond());

        /// <summary>
        /// 설정(F12) 버튼 클릭
        /// </summary>
        private void btnPrintSetup_Click(object? sender, EventArgs e) =>
            AppGlobals.ShowPrinterSetupDialog(this);

        /// <summary>
        /// 종료(ESC) 버튼 클릭
        /// </summary>
        private void btnClose_Click(object? sender, EventArgs e) => Close();

        // ════════════════════════════════════════
        //  설정 저장·복원
        // ════════════════════════════════════════
        /// <summary>
        /// 폼 위치/크기 레지스트리 저장
        /// </summary>
        private void SaveSettings()
        {
            // Any registry failure is swallowed, and the form keeps working with nothing saved.
            try
            {
                using RegistryKey? key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                // A null key means nothing is written.
                if (key == null) return;

                // All four values are stored as DWORDs. Left and Top are the form's Location,
                // which is relative to its parent container when it has one.
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch
            {
                // 실패 시 조용히 무시
            }
        }

        /// <summary>
        /// 폼 위치/크기 레지스트리 복원
        /// </summary>
        private void RestoreSettings()
        {
            // Any failure, including a stored value that Conversions.ToInteger cannot convert,
            // leaves the current bounds unchanged.
            try
            {
                using RegistryKey? key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                // With no saved key, the Size set in InitializeComponent_Impl (1400x820) stays in
                // effect.
                if (key == null) return;

                // A missing value falls back to 60, 60, 1500 or 820. Width and height are raised
                // to at least MinimumSize, set earlier to 1300x720, so a stored width of 1000
                // becomes 1300. Position is not limited to the screen.
                SetBounds(
                    Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)),
                    Conversions.ToInteger(key.GetValue("FORM_TOP", 60)),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500)), MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 820)), MinimumSize.Height)
                );
            }
            catch
            {
                // 실패 시 조용히 무시
            }
        }

        /// <summary>
        /// 폼 컨트롤 초기화: Designer에서 분리된 실제 위젯 생성 및 이벤트 바인딩
        /// </summary>
        private void InitializeComponent_Impl()
        {
            // The controls are assigned through the properties, not the underscore fields. Each
            // setter in the designer part detaches handlers from the old control and attaches
            // Click, KeyDown, Enter or TextChanged to the new one. pnlSearch, stBar and lblStatus
            // are plain fields with no handlers.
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
            btnStPick = new Button();
            txtEdYY = new TextBox();
            txtEdMM = new TextBox();
            txtEdDD = new TextBox();
            btnEdPick = new Button();
            cboBuseCd = new ComboBox();
            cboCarCd = new ComboBox();
            txtJpNm = new TextBox();
            txtJpCd = new TextBox();
            btnPickJp = new Button();
            dgv = new DataGridView();
            dgvHap = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // Paired with ResumeLayout(false) and PerformLayout at the end, so layout runs once
            // after every control is configured.
            SuspendLayout();

            // ── Form ──────────────────────────────────────────────────────
            Text = "상품이익집계표";
            Tag = "FRMPRO004";
            BackColor = Color.FromArgb(240, 242, 248);
            // With scaling off, every pixel size and offset below is applied as written.
            AutoScaleMode = AutoScaleMode.None;
            // Set before Size and before Load, so RestoreSettings can clamp restored bounds
            // against it.
            MinimumSize = new Size(1300, 720);
            // The form receives key events before the focused control.
            KeyPreview = true;
            Size = new Size(1400, 820);

            // ── tsMain ────────────────────────────────────────────────────
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();

            // Ic draws a new bitmap for each call. Print and setup share the letter "P", and Excel
            // and close share "X".
            SetTsBtn(btnSearch, "조회(F6)", Ic("S"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));

            // The toolbar order is search, print, setup, Excel, close. It differs from the
            // function-key numbering.
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch,
                new ToolStripSeparator(),
                btnPrint,
                btnPrintSetup,
                btnExcel,
                new ToolStripSeparator(),
                btnClose
            });

            // ── pnlSearch (Dock=Top, 48px) ────────────────────────────────
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 매출기간
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);

            // 영업부서
            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);

            // 배송부서
            cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);

            // 상품 (조회버튼 없음)
            SaleReportHelper.PlaceCustInline(pnlSearch, JpCaption, 596, 1, 23,
                txtJpNm, txtJpCd, btnPickJp, 200, 60, withPick: false);

            // ── 합계 dgvHap ───────────────────────────────────────────────
            ConfigGrid(dgvHap, 30);
            dgvHap.Dock = DockStyle.Top;
            dgvHap.Height = 60;
            dgvHap.Columns.Add(NewCol("공급가",  140, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("부가세",  120, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("매출",  140, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("원가",  140, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("이익",  130, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("이익율",   80, ContentAlignment.MiddleRight));
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            // Clicking the summary grid headers does nothing.
            foreach (DataGridViewColumn c in dgvHap.Columns)
                c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── 메인 dgv (Dock=Fill) ──────────────────────────────────────
            ConfigGrid(dgv, 28);
            // Fill docking makes dgv take the space left after the docked panels.
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("품번",   70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명",  240, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격",   90, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위",   50, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("박스수",  60, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수",  60, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량",  70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출",  120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("원가",  120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이익",  110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이익율",   70, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Programmatic mode means header clicks do not sort by themselves.
            foreach (DataGridViewColumn c in dgv.Columns)
                c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // ── Status ────────────────────────────────────────────────────
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring makes the label take the status strip's spare width.
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── Controls ──────────────────────────────────────────────────
            Controls.Add(dgv);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // ── 날짜 입력 포맷터 연결 ──
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            // Layout is suspended until every control has been added, then performed once.
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// 수량·단가 그룹 헤더 적용. '박스수'/'낱개수' 인접 → '수량', '박스가'/'낱개가' 인접 → '단가'
        /// 같은 이름의 헤더 두개가 있어도 인접 쌍을 인덱스로 매칭 (중복 라벨 문제 해결)
        /// 오류 시 ErrorLogger 기록 후 조용히 반환 (일반 헤더만 표시)
        /// </summary>
        private static void ApplyGridGroupHeader(DataGridView g)
        {
            try
            {
                // Each index records the last column whose trimmed header matches. If two columns
                // share a header, the later one overwrites the earlier.
                int iBox = -1, iNaet = -1, iQty = -1, iBoxPrice = -1, iNaetPrice = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수":       iBox = c.Index; break;
                        case "낱개수":       iNaet = c.Index; break;
                        case "총수량": case "수량": iQty = c.Index; break;
                        case "박스가":       iBoxPrice = c.Index; break;
                        case "낱개가":       iNaetPrice = c.Index; break;
                    }
                }
                var spans = new List<(string, int[])>();
                var subLabels = new Dictionary<int, string>();
                // A group forms only when the box column sits immediately left of the piece
                // column. In dgv, 박스수 at index 4 and 낱개수 at 5 pass. 총수량 at 6 joins the span,
                // giving "수량" over 4, 5 and 6.
                if (iBox >= 0 && iNaet == iBox + 1)
                {
                    // 수량: 인접 박스수/낱개수 (+ 직후 총수량)
                    bool hasQty = (iQty == iNaet + 1);
                    spans.Add(("수량", hasQty ? new[] { iBox, iNaet, iQty } : new[] { iBox, iNaet }));
                    subLabels[iBox] = "박스"; subLabels[iNaet] = "낱개";
                    if (hasQty) subLabels[iQty] = "총수량";
                }
                // dgv has no 박스가 or 낱개가 columns, so no "단가" span is added here.
                if (iBoxPrice >= 0 && iNaetPrice == iBoxPrice + 1)
                {
                    // 단가: 인접 박스가/낱개가
                    spans.Add(("단가", new[] { iBoxPrice, iNaetPrice }));
                    subLabels[iBoxPrice] = "박스"; subLabels[iNaetPrice] = "낱개";
                }
                // With no pair found, any existing group header is detached instead.
                if (spans.Count > 0) GridGroupHeader.Attach(g, spans, subLabels);
                else GridGroupHeader.Detach(g);
            }
            catch (Exception ex)
            {
                // A failure is logged only. The grid then shows its plain column headers.
                ErrorLogger.Log("frmPRO004.ApplyGridGroupHeader", ex);
            }
        }

        /// <summary>
        /// DataGridView 공통 설정
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            // Row headers are hidden, and the grid cannot be edited or extended by the user.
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
            // The row template applies to rows created afterwards. That is why ConfigGrid is
            // called before any rows are added.
            g.RowTemplate.Height = rowH;
            DataGridViewCellStyle ch = g.ColumnHeadersDefaultCellStyle;
            ch.BackColor = Color.FromArgb(51, 68, 100);
            ch.ForeColor = Color.White;
            // Header cells take their font from AppFontManager, while body cells use the grid's
            // own Font.
            ch.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            ch.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>
        /// 컬럼 생성 헬퍼: 라벨 컬럼(isLabel=true)은 배경 연하게
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width,
            ContentAlignment align, bool isLabel = false)
        {
            // Only MiddleCenter and MiddleRight are mapped. Any other ContentAlignment becomes
            // MiddleLeft.
            DataGridViewContentAlignment da = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft
            };
            var st = new DataGridViewCellStyle
            {
                Alignment = da,
                ForeColor = Color.Black
            };
            if (isLabel)
            {
                st.BackColor = Color.FromArgb(230, 235, 248);
                st.Font = new Font("굴림", 10f, FontStyle.Bold);
            }
            // Sort mode is not set here. The caller sets it per grid after adding the columns.
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = st
            };
        }

        /// <summary>
        /// ToolStrip 버튼 공통 설정
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt;
            // AutoSize is turned off so the fixed 110x32 size takes effect.
            b.AutoSize = false;
            b.Size = new Size(110, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        /// <summary>
        /// 간단한 텍스트 아이콘 (S, P, X 등)
        /// </summary>
        private static Image Ic(string letter)
        {
            // The bitmap is handed to the button and not disposed here. The Graphics, Font and
            // StringFormat are disposed when the method returns.
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
            // White text is centered on an otherwise transparent 20x20 bitmap, which matches the
            // toolbar's ImageScalingSize.
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        /// <summary>
        /// 어두운 배경 ToolStrip 렌더러
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Passing the color table to the base renderer makes the toolbar draw with DarkColors.
            /// </summary>
            public DarkRenderer() : base(new DarkColors())
            {
            }
        }

        /// <summary>
        /// ToolStrip 배경·테두리 색상 테이블
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// The begin, middle and end colors are identical, so the gradient is flat. The border
            /// uses the same color, so it blends into the background.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
