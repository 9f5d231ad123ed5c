/*
 * Builds a window that totals, per customer code, the rows returned for one required product over
 * a date range, with two optional department filters, and shows the totals in a main grid and a
 * one-row sum grid below it. Load restores the window bounds from the current user's registry,
 * fills both department combos from WJ010 and sets the range to the first of this month through
 * today. After Shown, resizing writes the bounds back, and closing does too unless the window is
 * minimized. A search runs only after the product lookup has filled the code box, because any edit
 * of the name clears that code. The search reads through the API client when it is logged in, or
 * through the local service otherwise, and splits each quantity into boxes and loose units while
 * adding up the sums. Double-clicking a row passes the product, range and customer to the
 * frmBUY007 form in the same MDI parent, and print and Excel hand both grids plus the period and
 * filter text to the report helper.
 */
namespace SylaFen
{
    using Dapper;
    using Microsoft.Data.SqlClient;
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 단품매입집계 (구 BUY011).
    /// 상단 메인 그리드: 코드/상호/박스수/낱개수/총수량/공급가/부가세/금액/구분 9열
    /// GROUP_SPAN: 박스수·낱개수·총수량 → "수량"
    /// HAP_GRID 6열: 박스수 / 낱개수 / 총수량 / 공급가 / 부가세 / 금액
    /// </summary>
    [DesignerGenerated]
    public class frmBUY011 : Form
    {
        // =====================================================================
        // F5.2 — 레지스트리 REG_ROOT (Win32 Me.Name 기준)
        // =====================================================================
        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmBUY011";

        // =====================================================================
        // 폼 shown 플래그 (SaveSettings 조건)
        // =====================================================================
        private bool _formShown = false;

        // =====================================================================
        // F7 — 공통 코드그리드
        // =====================================================================
        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        /// <summary>
        /// Maps each combo display string back to its code, and _buseMap above does the same for
        /// the other combo. LoadCombos seeds both maps with a blank key so that the blank "all"
        /// entry resolves to an empty code.
        /// </summary>
        private Dictionary<string, string> _carMap = new Dictionary<string, string>();

        // =====================================================================
        // 필드 선언
        // =====================================================================
        private ToolStrip _tsMain;
        /// <summary>
        /// These are the backing fields for the controls. InitializeComponent_Impl assigns most of
        /// them through the same-named properties in the designer region, and those setters attach
        /// the event handlers. Assigning a field directly would leave that control without its
        /// handlers.
        /// </summary>
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;

        /// <summary>
        /// The search panel, status strip and status label are assigned straight to their fields,
        /// so no event handlers are attached to them.
        /// </summary>
        private Panel pnlSearch;
        private TextBox _txtStYY;
        private TextBox _txtStMM;
        private TextBox _txtStDD;
        private TextBox _txtEdYY;
        private TextBox _txtEdMM;
        private TextBox _txtEdDD;
        private Button _btnStPick;
        private Button _btnEdPick;
        private ComboBox _cboBuseCd;
        private ComboBox _cboCarCd;
        private TextBox _txtJpNm;
        private TextBox _txtJpCd;
        private Button _btnPickJp;

        /// <summary>
        /// The main grid gets one row per returned record. The sum grid is cleared on every search
        /// and then receives exactly one totals row.
        /// </summary>
        private DataGridView _dgv;
        private DataGridView _dgvHap;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// The designer stub is empty, and the real controls come from InitializeComponent_Impl.
        /// Group headers are applied only after that, because ApplyGridGroupHeader finds its
        /// columns by header text and needs them to exist already.
        /// </summary>
        public frmBUY011()
        {
            InitializeComponent();

            // 실제 UI 생성은 아래에서 수행
            InitializeComponent_Impl();

            // ⑦ GroupHeader: 메인 그리드 + 합계 그리드 각각 attach
            ApplyGridGroupHeader(_dgv);
            // The sum grid's header height is read before the group header is attached and again
            // after it. The grid then grows by the difference, so its fixed 60-pixel height still
            // has room for the totals row under the taller header.
            var mainH1 = _dgvHap.ColumnHeadersHeight;
            ApplyGridGroupHeader(_dgvHap);
            _dgvHap.Height += (_dgvHap.ColumnHeadersHeight - mainH1);
            GridGroupHeader.KeepRowsVisible(_dgvHap, 1);

            // The handlers are attached at the end of the constructor, so Load, Shown, FormClosed
            // and Resize only ever see fully built controls.
            Load += new EventHandler(Form_Load);
            Shown += new EventHandler(Form_Shown);
            FormClosed += new FormClosedEventHandler(Form_FormClosed);
            Resize += new EventHandler(Form_Resize);
        }

        // =====================================================================
        // F5.3~5.5 — 폼 이벤트
        // =====================================================================

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored first, then the combos are filled, then the default dates are
            // set. None of these saves settings, because _formShown is still false during Load.
            RestoreSettings();
            LoadCombos();
            InitDateInputs();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // Once this flag is set, Form_Resize starts saving bounds. Resizes caused by
            // RestoreSettings' SetBounds during Load are therefore not written back.
            _formShown = true;
            // Focus starts on the product name because ProSearch refuses to run until a product
            // code has been looked up.
            _txtJpNm.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window's position is not stored. After saving, the form asks the MDI
            // parent to drop the menu tab whose key matches the Tag "FRMBUY011" set in
            // InitializeComponent_Impl.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMBUY011");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Ignores every resize until the form has been shown, and also ignores minimizing. Any
            // other size or position change is written straight to the registry.
            if (!_formShown)
                return;

            // F5.5: 최소화 제외 저장
            if (WindowState == FormWindowState.Minimized)
                return;

            SaveSettings();
        }

        // =====================================================================
        // 전역 키 처리 (Win32 Form_KeyDown 매크로 이식)
        // =====================================================================

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // These form-wide shortcuts run before the focused control gets the key. F6 searches,
            // F9 prints, F10 exports and Escape closes. Returning true stops the key from reaching
            // the control, and any other key goes to the base handling.
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F9:
                    // Print and export take both grids as they are currently filled, plus period
                    // and filter text rebuilt from the input boxes at the moment the key is
                    // pressed.
                    GridReportHelper.PrintBuy011Report(this, _dgv, _dgvHap, "단품매입집계", BuildPeriodStr(), BuildOptStr());
                    return true;
                case Keys.F10:
                    GridReportHelper.ExcelExportBuy011(this, _dgv, _dgvHap, "단품매입집계", BuildPeriodStr(), BuildOptStr());
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // =====================================================================
        // 날짜 입력 초기화 (이번달 1일 ~ 오늘)
        // =====================================================================

        private void InitDateInputs()
        {
            DateTime now = DateTime.Now;
            // Builds the first day of the current month from today's year and month. Only the year
            // and month come from it, because the start day is written as the literal "01" below.
            DateTime firstDay = new DateTime(now.Year, now.Month, 1);
            _txtStYY.Text = firstDay.ToString("yyyy");
            _txtStMM.Text = firstDay.ToString("MM");
            _txtStDD.Text = "01";
            _txtEdYY.Text = now.ToString("yyyy");
            _txtEdMM.Text = now.ToString("MM");
            _txtEdDD.Text = now.ToString("dd");
        }

        // =====================================================================
        // F7 — 콤보 로딩 (영업·배송 부서 gubun_010='P'/'C')
        // =====================================================================

        private void LoadCombos()
        {
            // 영업부서 — 첫 항목 "" 공란 (전체)
            _cboBuseCd.Items.Clear();
            // The blank first item and its blank map entry stay in place even if the database read
            // fails, so SelectedIndex 0 below is always valid.
            _buseMap.Clear();
            _cboBuseCd.Items.Add("");
            _buseMap.Add("", "");

            // 배송부서 — 첫 항목 "" 공란 (전체)
            _cboCarCd.Items.Clear();
            _carMap.Clear();
            _cboCarCd.Items.Add("");
            _carMap.Add("", "");

            // A single connection serves both queries. The rows with gubun_010 'P' fill the first
            // combo and the rows with 'C' fill the second, each for the current AppGlobals.SaupCd
            // and ordered by code.
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    var rowsP = conn.Query<(string code_010, string name_010)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }).AsList();

                    foreach (var r in rowsP)
                    {
                        // The display text is the code and name joined by a space and then
                        // trimmed. A row with code A01 and an empty name therefore shows as "A01"
                        // with no trailing space.
                        string display = (r.code_010 + " " + r.name_010).Trim();
                        _cboBuseCd.Items.Add(display);
                        // Duplicate display strings still appear in the combo, but the map keeps
                        // only the first code seen for each one.
                        if (!_buseMap.ContainsKey(display))
                            _buseMap.Add(display, r.code_010);
                    }

                    var rowsC = conn.Query<(string code_010, string name_010)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }).AsList();

                    foreach (var r in rowsC)
                    {
                        string display = (r.code_010 + " " + r.name_010).Trim();
                        _cboCarCd.Items.Add(display);
                        if (!_carMap.ContainsKey(display))
                            _carMap.Add(display, r.code_010);
                    }
                }
            }
            catch (Exception ex)
            {
                // On a read failure the error is logged and the combo keeps only the blank entry,
                // which means no filter.
                ErrorLogger.Log("frmBUY011.LoadCombos", ex);
            }

            // Both combos start on the blank entry, so a fresh search is not filtered by
            // department.
            _cboBuseCd.SelectedIndex = 0;
            _cboCarCd.SelectedIndex = 0;
        }

        // =====================================================================
        // 부서 코드 추출 - 콤보 표시값("A01 영업")에서 코드만 추출
        // =====================================================================

        private string GetBuseCd()
        {
            // Turns the combo text into a department code. Blank text returns an empty string,
            // which ProSearch treats as no filter. Text found in the map returns its stored code.
            string text = (_cboBuseCd.Text ?? "").Trim();
            if (text.Length == 0)
                return "";

            string code;
            if (_buseMap.TryGetValue(text, out code))
                return code;

            // When the text is not in the map, the code falls back to everything before the first
            // space, so "A01 name" gives "A01". Text with no space, or with a space at the start,
            // is returned whole.
            int spIdx = text.IndexOf(' ');
            if (spIdx > 0)
                return text.Substring(0, spIdx);
            return text;
        }

        /// <summary>
        /// Works the same way as GetBuseCd, but uses the second combo and _carMap.
        /// </summary>
        private string GetCarCd()
        {
            string text = (_cboCarCd.Text ?? "").Trim();
            if (text.Length == 0)
                return "";

            string code;
            if (_carMap.TryGetValue(text, out code))
                return code;

            int spIdx = text.IndexOf(' ');
            if (spIdx > 0)
                return text.Substring(0, spIdx);
            return text;
        }

        // =====================================================================
        // 상품 F1-3 자동 진입 (Win32 txt_JEPUM_NM KEYUP 매크로 이식)
        // =====================================================================

        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and F1 in the name box both open the product lookup. SuppressKeyPress stops
            // the key from reaching the text box, so no beep or character is produced. F1 also
            // sets Handled.
            switch (e.KeyCode)
            {
                case Keys.Return:
                    e.SuppressKeyPress = true;
                    DoJepumSearch();
                    return;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoJepumSearch();
                    return;
            }
        }

        /// <summary>
        /// Any edit of the name, typed or set by code, blanks the product code. This forces a new
        /// lookup before ProSearch will accept the product.
        /// </summary>
        private void txtJpNm_TextChanged(object sender, EventArgs e)
        {
            // 텍스트가 바뀌면 코드만 비움. _txtJpNm.Text 는 DoJepumSearch 가 단독 처리.
            _txtJpCd.Text = "";
        }

        private void btnPickJp_Click(object sender, EventArgs e)
        {
            DoJepumSearch();
        }

        /// <summary>
        /// An empty name only puts focus back in the name box. Otherwise the trimmed name goes to
        /// the lookup helper, and the chosen product's name and code are copied back into the two
        /// boxes.
        /// </summary>
        private void DoJepumSearch()
        {
            string nm = (_txtJpNm.Text ?? "").Trim();
            if (nm.Length == 0)
            {
                _txtJpNm.Focus();
                return;
            }

            try
            {
                JepumSearchResult result = JepumSearchHelper.Search(nm, "", "매입처", "", "", "B", this);
                // A null result means nothing was chosen. The typed name stays and is selected, so
                // it can be retyped.
                if (result == null) { _txtJpNm.SelectAll(); return; }
                // The name must be set before the code. Setting the name fires TextChanged, which
                // clears the code, and the code assignment that follows then restores it.
                _txtJpNm.Text = result.JpNm;
                _txtJpCd.Text = result.JpCd;
            }
            catch (Exception ex)
            {
                // Lookup errors are logged without a message box, and both boxes keep whatever
                // they held at that moment.
                ErrorLogger.Log("frmBUY011.DoJepumSearch", ex);
            }
        }

        // =====================================================================
        // 조회 — 단일 조회 후 매입처별 행 표시 + 합계 행 직접 집계
        // =====================================================================

        private void ProSearch()
        {
            // 입력값을 PadLeft(8,'0') 로 직접 조합.
            string dtA = (_txtStYY.Text.Trim() + _txtStMM.Text.Trim().PadLeft(2, '0') + _txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // Both dates are built from the three boxes as year text plus a two-digit month and a
            // two-digit day. A month of 3 and a day of 5 become 03 and 05. The final PadLeft(8)
            // adds leading zeros only when the year text is shorter than four characters.
            string dtB = (_txtEdYY.Text.Trim() + _txtEdMM.Text.Trim().PadLeft(2, '0') + _txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

            string selBuse = GetBuseCd();
            string selCar = GetCarCd();

            // The product code is required. It is filled only by DoJepumSearch and cleared by
            // every name edit, so a typed name without a finished lookup stops the search here.
            string jpCd = _txtJpCd.Text.Trim();
            if (jpCd.Length == 0)
            {
                MessageBox.Show("상품을 입력 후 조회하세요.", Text);
                _txtJpNm.Focus();
                return;
            }

            try
            {
                // Both grids are cleared before the data is read. An empty result or an error
                // therefore leaves them empty instead of showing stale rows.
                Cursor = Cursors.WaitCursor;
                _dgv.SuspendLayout();
                _dgv.Rows.Clear();
                _dgvHap.SuspendLayout();
                _dgvHap.Rows.Clear();

                // API 로그인 상태면 서버 조회, 아니면 로컬 DB 조회
                var rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetSingleItemPurchaseAsync(
                            new SylaFen.Core.Models.LedgerQuery
                            {
                                Saup = AppGlobals.SaupCd,
                                StartYmd = dtA,
                                EndYmd = dtB,
                                JpCd = jpCd,
                                Buse = selBuse.Length > 0 ? selBuse : null,
                                Car = selCar.Length > 0 ? selCar : null
                            }).GetAwaiter().GetResult()
                    : new SylaFen.Core.Services.PurchaseService(
                            new SylaFen.Core.Data.PurchaseRepository(WinFormsDbConnectionProvider.Instance)).GetSingleItemSummary(
                            new SylaFen.Core.Models.LedgerQuery
                            {
                                Saup = AppGlobals.SaupCd,
                                StartYmd = dtA,
                                EndYmd = dtB,
                                JpCd = jpCd,
                                Buse = selBuse.Length > 0 ? selBuse : null,
                                Car = selCar.Length > 0 ? selCar : null
                            });

                // When nothing is returned, the early return still passes through finally, which
                // resumes layout and restores the cursor.
                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", Text);
                    return;
                }

                // ── 합계 누적 버퍼 ──
                decimal sumBox = 0m;   // 박스수 전체합
                decimal sumEra = 0m;   // 낱개수 전체합
                decimal sumQty = 0m;   // 총수량(낱개 환산) 전체합
                decimal sumCost = 0m;  // 공급가
                decimal sumVat = 0m;   // 부가세
                decimal sumHap = 0m;   // 금액

                foreach (var r in rows)
                {
                    // A null quantity counts as 0.
                    decimal qty = r.eaqty_110 ?? 0m;             // 낱개수(QTY)
                    // The pack size defaults to 1 when it is null or 0. This avoids dividing by
                    // zero and puts the whole quantity into boxes with no loose units.
                    decimal cnt20 = r.cnt_020 ?? 1m;
                    if (cnt20 == 0m) cnt20 = 1m;

                    // Boxes are the whole number of packs, and the loose count is the remainder. A
                    // quantity of 25 with a pack size of 12 gives 2 boxes and 1 loose unit.
                    decimal box = Math.Floor(qty / cnt20);       // 박스수(BOX)
                    decimal era = qty - box * cnt20;             // 낱개수(ERA)

                    string gb = (r.gubun_110 ?? "").Trim();
                    // A blank kind, or the kind "매입", shows as an empty cell. Only other kinds are
                    // displayed.
                    string gbDisp = (string.IsNullOrEmpty(gb) || gb == "매입") ? "" : gb;

                    // The cell order must match the nine columns added in
                    // InitializeComponent_Impl. Zero box, loose and total quantities are passed as
                    // null, and FmtN turns both null and zero into blank cells.
                    _dgv.Rows.Add(
                        (r.custcd_110 ?? "").Trim(),
                        (r.sangho_030 ?? "").Trim(),
                        FmtN(box == 0m ? (decimal?)null : box),
                        FmtN(era == 0m ? (decimal?)null : era),
                        FmtN(qty == 0m ? (decimal?)null : qty),
                        FmtN(r.amt_110),
                        FmtN(r.vat_110),
                        FmtN(r.hap_110),
                        gbDisp);

                    // Totals use the same computed boxes and loose units as the displayed row.
                    // Null money values are added as 0.
                    sumBox += box;
                    sumEra += era;
                    sumQty += qty;
                    sumCost += r.amt_110 ?? 0m;
                    sumVat += r.vat_110 ?? 0m;
                    sumHap += r.hap_110 ?? 0m;
                }

                // 합계 6컬럼
                _dgvHap.Rows.Add(
                    FmtN(sumBox == 0m ? (decimal?)null : sumBox),
                    FmtN(sumEra == 0m ? (decimal?)null : sumEra),
                    FmtN(sumQty),
                    FmtN(sumCost),
                    FmtN(sumVat),
                    FmtN(sumHap)
                );

                // Labels the last row, which is the single totals row just added.
                _dgvHap.Rows[_dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";

                // Index 0 is safe because the sum grid was cleared above and now holds exactly one
                // row.
                DataGridViewCellStyle cs0 = _dgvHap.Rows[0].DefaultCellStyle;
                cs0.BackColor = Color.FromArgb(255, 245, 220);
                cs0.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                cs0.ForeColor = Color.Black;

                // The status shows how many rows the main grid now holds, formatted with thousands
                // separators.
                lblStatus.Text = $"  조회 완료 — 매입처 {_dgv.Rows.Count:#,##0}곳";
            }
            catch (Exception ex)
            {
                // Any failure in the read or in filling the grids is logged and then shown with
                // the exception message. Rows added before the failure stay in the grid.
                ErrorLogger.Log("frmBUY011.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs on success, on the empty-result return and on errors, so layout is always
                // resumed and the wait cursor is always removed.
                _dgv.ResumeLayout();
                _dgvHap.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // 숫자 포맷 헬퍼 - 빈 값/0 은 공백
        private static string FmtN(decimal? v)
        {
            // Null and zero both become an empty string. Other values get thousands separators and
            // at most two decimals, so 1234.5 shows as "1,234.5" and 1234.567 as "1,234.57".
            if (!v.HasValue || v.Value == 0m) return "";
            return v.Value.ToString("#,##0.##");
        }

        // 숫자 포맷 헬퍼 - 빈 값/0 은 공백
        private static string FmtN(decimal v)
        {
            // The non-nullable overload used for the totals follows the same rule, so a zero total
            // also shows blank.
            if (v == 0m) return "";
            return v.ToString("#,##0.##");
        }

        // =====================================================================
        // 인쇄 헬퍼 메서드
        // =====================================================================

        private string BuildPeriodStr()
        {
            // txt 날짜 → YYYY-MM-DD
            string y1 = _txtStYY.Text.Trim();
            // Produces the period text for print and export. Month and day are padded to two
            // digits and the year is used as typed, giving a "Y-MM-DD ~ Y-MM-DD" form.
            string m1 = _txtStMM.Text.Trim().PadLeft(2, '0');
            string d1 = _txtStDD.Text.Trim().PadLeft(2, '0');
            string y2 = _txtEdYY.Text.Trim();
            string m2 = _txtEdMM.Text.Trim().PadLeft(2, '0');
            string d2 = _txtEdDD.Text.Trim().PadLeft(2, '0');
            return $"{y1}-{m1}-{d1} ~ {y2}-{m2}-{d2}";
        }

        private string BuildOptStr()
        {
            // Collects only the filters that are set. The product appears with its code in
            // parentheses when a code is known. The departments are shown by their combo display
            // text, not their codes.
            var opts = new System.Collections.Generic.List<string>();
            string jpNm = (_txtJpNm.Text ?? "").Trim();
            string jpCd = (_txtJpCd.Text ?? "").Trim();
            string buse = (_cboBuseCd.Text ?? "").Trim();
            string car = (_cboCarCd.Text ?? "").Trim();
            if (jpNm.Length > 0)
                opts.Add(jpCd.Length > 0 ? $"상품 : {jpNm} ({jpCd})" : $"상품 : {jpNm}");
            if (buse.Length > 0) opts.Add("영업부서:" + buse);
            if (car.Length > 0) opts.Add("배송부서:" + car);
            // The parts are joined with three spaces. With no filters set, the result is an empty
            // string.
            return string.Join("   ", opts);
        }

        // =====================================================================
        // dgv 행 더블클릭 → 해당 상품의 매입원장(frmBUY007) 이동
        // =====================================================================

        private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A RowIndex of -1 is the header row, so a double-click there does nothing.
            if (e.RowIndex < 0 || e.RowIndex >= _dgv.Rows.Count) return;

            // Cells 0 and 1 are the code and name columns, as ordered when the main grid's columns
            // are added.
            string custCd = Conversions.ToString(_dgv.Rows[e.RowIndex].Cells[0].Value ?? "").Trim();
            string custName = Conversions.ToString(_dgv.Rows[e.RowIndex].Cells[1].Value ?? "").Trim();
            if (custCd.Length == 0) return;

            // The dates and product are read from the input boxes at double-click time, using the
            // same composition as ProSearch.
            string dtA = (_txtStYY.Text.Trim() + _txtStMM.Text.Trim().PadLeft(2, '0') + _txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string dtB = (_txtEdYY.Text.Trim() + _txtEdMM.Text.Trim().PadLeft(2, '0') + _txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string jpCd = _txtJpCd.Text.Trim();
            string jpNm = _txtJpNm.Text.Trim();

            // Navigation needs the frmMain MDI parent. Without one the double-click does nothing.
            frmMain parent = MdiParent as frmMain;
            if (parent == null) return;

            // The parent is asked to open the FRMBUY007 menu form. The code then searches the MDI
            // children for that form, identified by both its type and its Tag.
            parent.OpenMenuForm("FRMBUY007", "단품매입원장");

            frmBUY007 frm = null;
            foreach (Form child in parent.MdiChildren)
            {
                frmBUY007 child007 = child as frmBUY007;
                if (child007 != null)
                {
                    // The tag comparison trims the tag and ignores case.
                    string tag = (child.Tag ?? "").ToString().Trim();
                    if (string.Equals(tag, "FRMBUY007", StringComparison.OrdinalIgnoreCase))
                    {
                        frm = child007;
                        break;
                    }
                }
            }
            // If no matching child is found after the open request, the double-click ends without
            // any message.
            if (frm == null) return;

            // The target form receives the product, the period and this row's customer, and is
            // then brought to the front.
            frm.PreloadAndSearch(jpCd, jpNm, dtA, dtB, custCd, custName);
            frm.Activate();
        }

        // =====================================================================
        // 버튼 핸들러
        // =====================================================================

        private void btnSearch_Click(object sender, EventArgs e)
        {
            ProSearch();
        }

        /// <summary>
        /// The buttons call the same operations as the F6, F9 and F10 keys handled in
        /// ProcessCmdKey.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
        {
            GridReportHelper.PrintBuy011Report(this, _dgv, _dgvHap, "단품매입집계", BuildPeriodStr(), BuildOptStr());
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            GridReportHelper.ExcelExportBuy011(this, _dgv, _dgvHap, "단품매입집계", BuildPeriodStr(), BuildOptStr());
        }

        private void btnPrintSetup_Click(object sender, EventArgs e)
        {
            // The printer setup dialog is owned by the shared application globals, with this form
            // as its owner.
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter is handled. Suppressing the key press stops the default beep in a
            // single-line text box.
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            // This is the Enter order. This handler is attached to the six date boxes and the code
            // box. Enter in the end-day box therefore moves to the product name, which has its own
            // KeyDown handler.
            TextBox[] fields = { _txtStYY, _txtStMM, _txtStDD, _txtEdYY, _txtEdMM, _txtEdDD, _txtJpNm, _txtJpCd };
            for (int i = 0; i < fields.Length; i++)
            {
                if (sender != fields[i]) continue;
                // Enter in the product code box runs the search instead of moving on.
                if (sender == _txtJpCd) { ProSearch(); return; }
                if (i + 1 < fields.Length) { fields[i + 1].Focus(); fields[i + 1].SelectAll(); }
                return;
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is posted with BeginInvoke, so it runs after the focus change has finished
            // instead of being overwritten while focus is still being processed.
            TextBox tb = sender as TextBox;
            if (tb != null)
                BeginInvoke(new Action(delegate { tb.SelectAll(); }));
        }

        // =====================================================================
        // F5.3 — 폼 상태 저장 (HKCU 레지스트리)
        // =====================================================================

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key under the current user, or creates it when it is
                // missing.
                using (var key = Microsoft.Win32.Registry.CurrentUser
                    .CreateSubKey(REG_ROOT))
                {
                    // A null key skips the save.
                    if (key == null) return;
                    // The bounds are stored as DWORD values, which come back as int and let
                    // RestoreSettings cast them directly.
                    key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        // =====================================================================
        // F5.4 — 폼 상태 복원
        // =====================================================================

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null when nothing has been saved yet. The form then keeps the
                // 1300x800 size from InitializeComponent_Impl and the default position.
                using (var key = Microsoft.Win32.Registry.CurrentUser
                    .OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // Each value falls back separately to its own default when it is missing.
                    int w = (int)key.GetValue("FORM_WIDTH", 1300);
                    int h = (int)key.GetValue("FORM_HEIGHT", 800);
                    int l = (int)key.GetValue("FORM_LEFT", 60);
                    int t = (int)key.GetValue("FORM_TOP", 60);
                    // Width and height are clamped to MinimumSize, so a stored width of 1000 is
                    // restored as 1200. The position is used as stored. Any read or cast error
                    // leaves the current bounds unchanged.
                    SetBounds(l, t,
                        Math.Max(w, MinimumSize.Width),
                        Math.Max(h, MinimumSize.Height));
                }
            }
            catch { }
        }

        // =====================================================================
        // Designer (60px 합계 패널)
        // =====================================================================

        private void InitializeComponent_Impl()
        {
            // Controls are assigned through the designer-region properties, and their setters
            // attach the Click, KeyDown, Enter, TextChanged and CellDoubleClick handlers as each
            // control is created.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
            txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
            btnStPick = new Button(); btnEdPick = new Button();
            cboBuseCd = new ComboBox(); cboCarCd = new ComboBox();
            txtJpNm = new TextBox(); txtJpCd = new TextBox(); btnPickJp = new Button();
            dgv = new DataGridView();
            dgvHap = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            SuspendLayout();

            Text = "단품매입집계";
            // This Tag is the key that FormClosed uses to remove the menu tab, and frmBUY007 is
            // found by the same kind of tag.
            Tag = "FRMBUY011";
            BackColor = Color.FromArgb(240, 242, 248);
            // With no automatic scaling, the fixed pixel positions in the search panel stay
            // exactly as written.
            AutoScaleMode = AutoScaleMode.None;
            // This minimum size also clamps the bounds restored from the registry.
            MinimumSize = new Size(1200, 700);
            KeyPreview = true;
            Size = new Size(1300, 800);

            // 상단 툴바
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            // The button captions show the shortcut keys that ProcessCmdKey handles.
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            // The toolbar order is search, separator, print, printer setup, Excel, separator,
            // close.
            tsMain.Items.AddRange(new ToolStripItem[]{
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 매입기간 — 인라인 배치
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매입기간",
                0, 1, 23,
                _txtStYY, _txtStMM, _txtStDD, _txtEdYY, _txtEdMM, _txtEdDD, _btnStPick, _btnEdPick);

            // 영업부서 — 배송부서/상품과 동일한 인라인 행으로 배치
            _cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            // The filters sit on one row. The first combo starts at x 328 and is 134 wide, so the
            // second starts at 462, and 462 + 134 = 596 is where the product input starts.
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, _cboBuseCd, 134);

            // 배송부서 — 영업부서 콤보에 이어 한 줄 배치
            _cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, _cboCarCd, 134);

            // 상품 (필수 입력, 확대 라벨로 명시)
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품 (필수)",
                596, 1, 23, _txtJpNm, _txtJpCd, _btnPickJp, 200, 60, false);

            // ⑥ 합계 그리드 6열
            ConfigGrid(_dgvHap);
            // The sum grid is docked to the top under the search panel at 60 pixels. The
            // constructor adds the extra group-header height to that value.
            _dgvHap.Dock = DockStyle.Top;
            _dgvHap.Height = 60;
            // The header texts must match the strings that ApplyGridGroupHeader looks for. Here
            // the box, loose and total columns are at indexes 0, 1 and 2.
            _dgvHap.Columns.Add(NewCol("박스수", 90, ContentAlignment.MiddleRight));
            _dgvHap.Columns.Add(NewCol("낱개수", 90, ContentAlignment.MiddleRight));
            _dgvHap.Columns.Add(NewCol("총수량", 110, ContentAlignment.MiddleRight));
            _dgvHap.Columns.Add(NewCol("공급가", 150, ContentAlignment.MiddleRight));
            _dgvHap.Columns.Add(NewCol("부가세", 140, ContentAlignment.MiddleRight));
            _dgvHap.Columns.Add(NewCol("금액", 170, ContentAlignment.MiddleRight));
            // Sorting is turned off so the single totals row cannot be reordered.
            foreach (DataGridViewColumn c in _dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
            _dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            _dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            // ⑤ 메인 그리드 9열
            ConfigGrid(_dgv);
            // The main grid fills whatever space the other docked controls leave.
            _dgv.Dock = DockStyle.Fill;
            // The column order is fixed: code, name, boxes, loose units, total, supply price, tax,
            // amount, kind. ProSearch adds its cells in this order, and the double-click reads
            // cells 0 and 1.
            _dgv.Columns.Add(NewCol("코드", 90, ContentAlignment.MiddleLeft));
            _dgv.Columns.Add(NewCol("상호", 260, ContentAlignment.MiddleLeft));
            _dgv.Columns.Add(NewCol("박스수", 70, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("낱개수", 70, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("총수량", 85, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("공급가", 120, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("부가세", 110, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("금액", 140, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("구분", 60, ContentAlignment.MiddleCenter));
            _dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in _dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Automatic;

            // 상태바
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out from the last added control backwards. The status bar and
            // toolbar claim their edges first, then the search panel and the sum grid stack under
            // the toolbar, and the main grid fills what remains. Changing this add order changes
            // the stacking.
            Controls.Add(_dgv);
            Controls.Add(_dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // ⑬ 날짜 입력 포맷터 부착 (Win32 da_dts 피커 → 텍스트 입력 전환)
            DateInputFormatter.Attach(_txtStYY, _txtStMM, _txtStDD);
            DateInputFormatter.Attach(_txtEdYY, _txtEdMM, _txtEdDD);

            // Layout is suspended for the whole build and applied once at the end.
            ResumeLayout(false);
            PerformLayout();
        }

        // ⑦ 그룹: 박스수·낱개수(·총수량) → "수량", 박스가·낱개가 → "단가"
        private static void ApplyGridGroupHeader(DataGridView g)
        {
            try
            {
                // Finds columns by their trimmed header text, and both "총수량" and "수량" count as the
                // total column. An index stays at -1 when no header matches.
                int boxIdx = -1, eraIdx = -1, qtyIdx = -1, boxPriceIdx = -1, eraPriceIdx = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": boxIdx = c.Index; break;
                        case "낱개수": eraIdx = c.Index; break;
                        case "총수량":
                        case "수량":   qtyIdx = c.Index; break;
                        case "박스가": boxPriceIdx = c.Index; break;
                        case "낱개가": eraPriceIdx = c.Index; break;
                    }
                }

                var groups = new System.Collections.Generic.List<(string, int[])>();
                // 헤더 라벨은 L2: 그룹명 / L3: 자식 라벨 로 분리한다.
                var labels = new System.Collections.Generic.Dictionary<int, string>();
                // A quantity group is made only when the loose column sits directly after the box
                // column. On the main grid, boxes at 2 and loose units at 3 qualify.
                if (boxIdx >= 0 && eraIdx == boxIdx + 1)
                {
                    // The total column joins the group only when it sits directly after the loose
                    // column. On the main grid that gives the group columns 2, 3 and 4, and on the
                    // sum grid 0, 1 and 2.
                    bool hasQty = qtyIdx == eraIdx + 1;
                    groups.Add(("수량", hasQty
                        ? new[] { boxIdx, eraIdx, qtyIdx }
                        : new[] { boxIdx, eraIdx }));
                    // The child labels replace the full header texts under the shared group title.
                    labels[boxIdx] = "박스";
                    labels[eraIdx] = "낱개";
                    if (hasQty) labels[qtyIdx] = "총수량";
                }
                // A price group is formed the same way from adjacent price columns. Neither grid
                // here has those headers, so only the quantity group is built.
                if (boxPriceIdx >= 0 && eraPriceIdx == boxPriceIdx + 1)
                {
                    groups.Add(("단가", new[] { boxPriceIdx, eraPriceIdx }));
                    labels[boxPriceIdx] = "박스";
                    labels[eraPriceIdx] = "낱개";
                }
                // With at least one group the header is attached. Otherwise any existing group
                // header is removed. Failures are logged and the grid keeps its plain headers.
                if (groups.Count > 0)
                    GridGroupHeader.Attach(g, groups, labels);
                else
                    GridGroupHeader.Detach(g);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmBUY011.ApplyGridGroupHeader", ex);
            }
        }

        private void ConfigGrid(DataGridView g)
        {
            // Both grids get the same settings: read-only, single full-row selection, no row
            // headers, no user-added or deleted rows, 28-pixel headers and rows, and custom header
            // colors.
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
            // In Fill mode the columns stretch across the grid width.
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 28;
            DataGridViewCellStyle hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // ContentAlignment → DataGridViewContentAlignment 변환
            DataGridViewContentAlignment alignEnum = DataGridViewContentAlignment.MiddleLeft;
            // Only MiddleCenter and MiddleRight are mapped. Every other alignment becomes
            // MiddleLeft.
            switch (align)
            {
                case ContentAlignment.MiddleCenter: alignEnum = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: alignEnum = DataGridViewContentAlignment.MiddleRight; break;
            }
            // Each column gets a new cell style with its own alignment and black text.
            var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            c.DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = alignEnum,
                ForeColor = Color.Black
            };
            return c;
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            // Every toolbar button gets the same fixed 110x36 size with white bold text shown as
            // text only, and differs only in its caption and background color.
            btn.Text = txt;
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        #region 자동 생성 (WinForms Designer 영역 보존)

        /// <summary>
        /// 기존 InitializeComponent() 는 빈 본문.
        /// 실제 UI 생성은 InitializeComponent_Impl() 에서 수행.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent() { }

        // ─ 컨트롤 선언 (WithEvents 패턴) ─

        private ToolStrip tsMain
        {
            // Synchronized accessors lock on the form instance for each get and set. This property
            // has no handlers, so it only stores the value.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _tsMain;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tsMain = value;
            }
        }
        private ToolStripButton btnSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnSearch;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // The setter removes the handler from the old button before storing the new one
                // and then attaches it to the new one. Reassigning the property never leaves the
                // old button wired and never attaches the handler twice.
                if (_btnSearch != null)
                {
                    _btnSearch.Click -= btnSearch_Click;
                }
                _btnSearch = value;
                if (_btnSearch != null)
                {
                    _btnSearch.Click += btnSearch_Click;
                }
            }
        }
        private ToolStripButton btnPrint
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrint;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null)
                {
                    _btnPrint.Click -= btnPrint_Click;
                }
                _btnPrint = value;
                if (_btnPrint != null)
                {
                    _btnPrint.Click += btnPrint_Click;
                }
            }
        }
        private ToolStripButton btnExcel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnExcel;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null)
                {
                    _btnExcel.Click -= btnExcel_Click;
                }
                _btnExcel = value;
                if (_btnExcel != null)
                {
                    _btnExcel.Click += btnExcel_Click;
                }
            }
        }
        private ToolStripButton btnPrintSetup
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrintSetup;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null)
                {
                    _btnPrintSetup.Click -= btnPrintSetup_Click;
                }
                _btnPrintSetup = value;
                if (_btnPrintSetup != null)
                {
                    _btnPrintSetup.Click += btnPrintSetup_Click;
                }
            }
        }
        private ToolStripButton btnClose
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnClose;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null)
                {
                    _btnClose.Click -= btnClose_Click;
                }
                _btnClose = value;
                if (_btnClose != null)
                {
                    _btnClose.Click += btnClose_Click;
                }
            }
        }
        private TextBox txtStYY
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtStYY;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStYY != null)
                {
                    // Each date box gets the Enter-key navigation and the select-all-on-focus
                    // handlers. The other date properties below repeat this pattern.
                    _txtStYY.KeyDown -= ymd_KeyDown;
                    _txtStYY.Enter -= txt_Enter;
                }
                _txtStYY = value;
                if (_txtStYY != null)
                {
                    _txtStYY.KeyDown += ymd_KeyDown;
                    _txtStYY.Enter += txt_Enter;
                }
            }
        }

        private TextBox txtStMM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtStMM;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStMM != null)
                {
                    _txtStMM.KeyDown -= ymd_KeyDown;
                    _txtStMM.Enter -= txt_Enter;
                }
                _txtStMM = value;
                if (_txtStMM != null)
                {
                    _txtStMM.KeyDown += ymd_KeyDown;
                    _txtStMM.Enter += txt_Enter;
                }
            }
        }

        private TextBox txtStDD
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtStDD;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStDD != null)
                {
                    _txtStDD.KeyDown -= ymd_KeyDown;
                    _txtStDD.Enter -= txt_Enter;
                }
                _txtStDD = value;
                if (_txtStDD != null)
                {
                    _txtStDD.KeyDown += ymd_KeyDown;
                    _txtStDD.Enter += txt_Enter;
                }
            }
        }

        private TextBox txtEdYY
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtEdYY;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdYY != null)
                {
                    _txtEdYY.KeyDown -= ymd_KeyDown;
                    _txtEdYY.Enter -= txt_Enter;
                }
                _txtEdYY = value;
                if (_txtEdYY != null)
                {
                    _txtEdYY.KeyDown += ymd_KeyDown;
                    _txtEdYY.Enter += txt_Enter;
                }
            }
        }

        private TextBox txtEdMM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtEdMM;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdMM != null)
                {
                    _txtEdMM.KeyDown -= ymd_KeyDown;
                    _txtEdMM.Enter -= txt_Enter;
                }
                _txtEdMM = value;
                if (_txtEdMM != null)
                {
                    _txtEdMM.KeyDown += ymd_KeyDown;
                    _txtEdMM.Enter += txt_Enter;
                }
            }
        }

        private TextBox txtEdDD
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtEdDD;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdDD != null)
                {
                    _txtEdDD.KeyDown -= ymd_KeyDown;
                    _txtEdDD.Enter -= txt_Enter;
                }
                _txtEdDD = value;
                if (_txtEdDD != null)
                {
                    _txtEdDD.KeyDown += ymd_KeyDown;
                    _txtEdDD.Enter += txt_Enter;
                }
            }
        }

        private Button btnStPick
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnStPick;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // The date picker buttons have no handlers attached here, so this property only
                // stores the control.
                _btnStPick = value;
            }
        }

        private Button btnEdPick
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnEdPick;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _btnEdPick = value;
            }
        }

        private ComboBox cboBuseCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboBuseCd;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboBuseCd = value;
            }
        }

        private ComboBox cboCarCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboCarCd;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboCarCd = value;
            }
        }
        private TextBox txtJpNm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtJpNm;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // The name box gets its own KeyDown handler for lookup, the TextChanged handler
                // that clears the code, and select-all on focus.
                if (_txtJpNm != null)
                {
                    _txtJpNm.KeyDown -= txtJpNm_KeyDown;
                    _txtJpNm.TextChanged -= txtJpNm_TextChanged;
                    _txtJpNm.Enter -= txt_Enter;
                }
                _txtJpNm = value;
                if (_txtJpNm != null)
                {
                    _txtJpNm.KeyDown += txtJpNm_KeyDown;
                    _txtJpNm.TextChanged += txtJpNm_TextChanged;
                    _txtJpNm.Enter += txt_Enter;
                }
            }
        }
        private TextBox txtJpCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtJpCd;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // The code box shares the date boxes' KeyDown handler. In that handler, Enter in
                // this box runs the search.
                if (_txtJpCd != null)
                {
                    _txtJpCd.KeyDown -= ymd_KeyDown;
                    _txtJpCd.Enter -= txt_Enter;
                }
                _txtJpCd = value;
                if (_txtJpCd != null)
                {
                    _txtJpCd.KeyDown += ymd_KeyDown;
                    _txtJpCd.Enter += txt_Enter;
                }
            }
        }
        private Button btnPickJp
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPickJp;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickJp != null)
                {
                    _btnPickJp.Click -= btnPickJp_Click;
                }
                _btnPickJp = value;
                if (_btnPickJp != null)
                {
                    _btnPickJp.Click += btnPickJp_Click;
                }
            }
        }
        private DataGridView dgv
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _dgv;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // The main grid's double-click opens frmBUY007 for the clicked row.
                if (_dgv != null)
                {
                    _dgv.CellDoubleClick -= dgv_CellDoubleClick;
                }
                _dgv = value;
                if (_dgv != null)
                {
                    _dgv.CellDoubleClick += dgv_CellDoubleClick;
                }
            }
        }
        private DataGridView dgvHap
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _dgvHap;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // The sum grid has no event handlers, so its setter only stores the value.
                _dgvHap = value;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The component container is disposed only on an explicit dispose when it exists.
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                // Base disposal runs in finally, so it still happens if disposing the container
                // throws.
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Container for designer components, disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion
    }
}
