/*
 * Shows a profit summary by customer, grouped by sales department. ProSearch turns the date boxes
 * and combo selections into a LedgerQuery. It fetches rows from the local sales service when the
 * API client is not logged in, and from the API client otherwise. It fills the detail grid with
 * customer rows, a subtotal row whenever the department value changes, and a final total row, then
 * mirrors the grand totals in the one-row summary grid. Window bounds are restored from the
 * current user's registry on Load and saved on Resize (only after Shown) and on close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Dapper;
using Microsoft.Win32;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// frmPRO001 - 이익집계표
    ///
    ///   - 합계 그리드: 1행 고정 — 전미수,매출,매출반품,순매출,수금,할인,현미수,원가,이익,이익율
    ///   - 상세 그리드 컬럼: 코드,상호,전미수,매출,매출반품,순매출,수금,할인,현미수,원가,이익,이익율
    ///   - 영업부서(buse) 변경 시 [소계] 삽입
    ///   - 최하단 [합계] 행
    ///   - 더블클릭 → frmPRO003 호출
    /// </summary>
    public partial class frmPRO001 : Form
    {
        /// <summary>
        /// Registry subkey under the current user that holds FORM_LEFT, FORM_TOP, FORM_WIDTH and
        /// FORM_HEIGHT.
        /// </summary>
        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmPRO001";
        /// <summary>
        /// Stays false until Shown fires, so Resize events raised during construction and by
        /// SetBounds in RestoreSettings don't overwrite the saved bounds.
        /// </summary>
        private bool _formShown;

        public frmPRO001()
        {
            // InitializeComponent is empty; every control is created in InitializeComponent_Impl,
            // and that must run before SumGridSync.Attach receives dgv and dgvHap, which are null
            // until then.
            InitializeComponent();
            InitializeComponent_Impl();
            SumGridSync.Attach(dgv, dgvHap);

            Load        += Form_Load;
            Shown       += Form_Shown;
            FormClosed  += Form_FormClosed;
            Resize      += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before the combos and dates are filled; any Resize this causes
            // is ignored because _formShown is still false.
            RestoreSettings();
            LoadCombos();
            InitDateInputs();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtStYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved when the form closes minimized, so the last normal-state values
            // stay in the registry.
            if (WindowState != FormWindowState.Minimized) SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMPRO001");
        }
        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ── 키보드 단축키 ────────────────────────────────────────────────
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // ProcessCmdKey sees keys before the focused control does, so these shortcuts work
            // from text boxes, combos and grids; returning true consumes the key. F9 and F10 print
            // or export whatever dgv currently holds, even before any search has run.
            switch (keyData)
            {
                case Keys.F6:  ProSearch(); return true;
                case Keys.F9:  GridReportHelper.PrintGrid(this, dgv, "이익집계표", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "이익집계표", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── 날짜 초기화 ─────────────────────────────────────────────────

        private void InitDateInputs()
        {
            // Start and end both default to today, so the first search covers a single day.
            DateTime now = DateTime.Now;
            txtStYY.Text = now.ToString("yyyy");
            txtStMM.Text = now.ToString("MM");
            txtStDD.Text = now.ToString("dd");
            txtEdYY.Text = now.ToString("yyyy");
            txtEdMM.Text = now.ToString("MM");
            txtEdDD.Text = now.ToString("dd");
        }

        // ── 콤보 초기화 ─────────────────────────────────────────────────

        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        /// <summary>
        /// Both maps turn the displayed "code name" text back into a code; the blank entry maps to
        /// "" and means all. When two rows produce the same display text, the first code is kept.
        /// </summary>
        private Dictionary<string, string> _carMap  = new Dictionary<string, string>();

        private void LoadCombos()
        {
            // Items and maps are cleared first so calling LoadCombos again doesn't add duplicates.
            cboBuseCd.Items.Clear(); _buseMap.Clear();
            cboCarCd.Items.Clear();  _carMap.Clear();

            // 빈 항목 = "전체"
            cboBuseCd.Items.Add("");
            _buseMap.Add("", "");
            cboCarCd.Items.Add("");
            _carMap.Add("", "");

            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Dapper maps code_010 and name_010 to the tuple by position; gubun 'P' rows fill
                // the sales department combo and 'C' rows fill the delivery combo.
                var rows = conn.Query<(string Code, string Name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd });
                foreach (var (code, name) in rows.AsList())
                {
                    // Trim drops the trailing space when the name is empty, so code "A01" with an
                    // empty name is displayed as "A01".
                    string display = (code + " " + name).Trim();
                    cboBuseCd.Items.Add(display);
                    if (!_buseMap.ContainsKey(display)) _buseMap.Add(display, code);
                }

                var rows2 = conn.Query<(string Code, string Name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd });
                foreach (var (code, name) in rows2.AsList())
                {
                    string display = (code + " " + name).Trim();
                    cboCarCd.Items.Add(display);
                    if (!_carMap.ContainsKey(display)) _carMap.Add(display, code);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmPRO001.LoadCombos", ex); }

            // Index 0 is the blank entry, which exists even when the query failed, because it is
            // added before the try.
            cboBuseCd.SelectedIndex = 0;  // 전체 기본
            cboCarCd.SelectedIndex  = 0;  // 전체 기본

            cboSearch.Items.Clear();
            // Index 1 ("매출발생") sets BuyOccurredOnly in ProSearch; index 0 leaves it false.
            cboSearch.Items.AddRange(new object[] { "전체", "매출발생" });
            cboSearch.SelectedIndex = 0;   // 전체
        }

        private string GetCarCd()
        {
            // An exact map hit returns the stored code. Otherwise the text before the first space
            // is used: "A01 East" becomes "A01", and text without a space is returned whole.
            string sel = (cboCarCd.Text ?? "").Trim();
            if (sel.Length == 0) return "";
            if (_carMap.TryGetValue(sel, out string cd)) return cd;
            int iSp = sel.IndexOf(' ');
            return iSp > 0 ? sel.Substring(0, iSp) : sel;
        }

        private string GetBuseCd()
        {
            string sel = (cboBuseCd.Text ?? "").Trim();
            if (sel.Length == 0) return "";
            if (_buseMap.TryGetValue(sel, out string cd)) return cd;
            int iSp = sel.IndexOf(' ');
            return iSp > 0 ? sel.Substring(0, iSp) : sel;
        }

        // ── 날짜 필드 네비게이션 + 위치 콤보 선택 ─────────────────────────
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus through the six date boxes in order, then to cboBuseCd, and from
            // there on to cboCarCd and cboSearch, where Enter runs the search. SuppressKeyPress
            // keeps the Enter key from reaching the text box.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            var seq = new TextBox[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
            for (int i = 0; i < seq.Length; i++)
                if (sender == seq[i])
                {
                    if (i + 1 < seq.Length) { seq[i + 1].Focus(); seq[i + 1].SelectAll(); }
                    else cboBuseCd.Focus();
                    return;
                }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // BeginInvoke defers SelectAll until the focus change has finished, so the whole field
            // is selected on entry.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void cboBuseCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; cboCarCd.Focus(); }
        }

        private void cboCarCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; cboSearch.Focus(); }
        }

        private void cboSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
        }

        // ── 조회 ─────────────────────────────────────────────────────────
        private void ProSearch()
        {
            // The date parts are joined as yyyyMMdd, month and day padded to two digits, and
            // left-padded with '0' to 8 characters. Example: "2024"+"3"+"5" gives "20240305".
            string stDate = string.Concat(new[] { txtStYY.Text.Trim(), txtStMM.Text.Trim().PadLeft(2, '0'), txtStDD.Text.Trim().PadLeft(2, '0') })
                            .PadLeft(8, '0');
            // Built like stDate: "2024", "3", "5" becomes "20240305".
            string edDate = string.Concat(new[] { txtEdYY.Text.Trim(), txtEdMM.Text.Trim().PadLeft(2, '0'), txtEdDD.Text.Trim().PadLeft(2, '0') })
                            .PadLeft(8, '0');

            string buseCd = GetBuseCd();
            string carCd  = GetCarCd();
            string saup   = AppGlobals.SaupCd;

            try
            {
                Cursor = Cursors.WaitCursor;
                // Both grids are emptied before the fetch, so a failed search leaves them blank.
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                dgvHap.SuspendLayout();
                dgvHap.Rows.Clear();

                // 소계 누산기
                decimal tJUN = 0, tSL = 0, tBP = 0, tSUN = 0;
                // The t* totals are per-department subtotals that reset at each department change;
                // the g* totals accumulate over every customer row.
                decimal tWON = 0, tPRF = 0, tCSH = 0, tHAL = 0, tHUN = 0;
                // 총합 누산기
                decimal gJUN = 0, gSL = 0, gBP = 0, gSUN = 0;
                decimal gWON = 0, gPRF = 0, gCSH = 0, gHAL = 0, gHUN = 0;

                // A null prevBuse means no row has been seen yet. This keeps the first row from
                // emitting a subtotal while still letting an empty department string form its own
                // group.
                string prevBuse = null;
                string prevBuseNm = "";

                // A blank department or delivery code becomes null in the query, which means no
                // filter on that field.
                var query = new LedgerQuery
                {
                    Saup         = saup,
                    StartYmd     = stDate,
                    EndYmd       = edDate,
                    Buse         = buseCd.Length > 0 ? buseCd : (string?)null,
                    Car          = carCd.Length > 0  ? carCd  : (string?)null,
                    BuyOccurredOnly = cboSearch.SelectedIndex > 0
                };

                IReadOnlyList<DeliveryProfitRow> rows;
                // The API branch waits synchronously; GetAwaiter().GetResult() rethrows the
                // original exception, so it reaches the catch below.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                    rows = new SylaFen.Core.Services.SalesService(
                            new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance))
                        .GetProfitSummary(query);
                else
                    rows = QuatafenApiClient.Instance.GetSaleProfitSummaryAsync(query).GetAwaiter().GetResult();

                // Counts customer rows only, not subtotal or total rows. It decides whether the
                // grand total row is added and whether the no-data message appears.
                int rowCnt = 0;

                foreach (var sRow in rows)
                {
                    decimal jun = sRow.junmisu ?? 0;
                    decimal sl  = sRow.hap     ?? 0;
                    decimal bp  = sRow.bphap   ?? 0;
                    // Net sales is sales plus the returns value exactly as received, with no sign
                    // change applied here.
                    decimal sun = sl + bp;
                    decimal won = sRow.wonhap  ?? 0;
                    // 이익은 조회값 그대로 — 재계산 없음
                    decimal prf = sRow.profit  ?? 0;
                    // The collections column combines cash and bill amounts.
                    decimal csh = (sRow.cash   ?? 0) + (sRow.bill ?? 0);
                    decimal hal = sRow.halin   ?? 0;
                    decimal hun = sRow.hunmisu ?? 0;

                    string buse   = (sRow.buse ?? "").Trim();
                    string busenm = (sRow.busenm ?? "").Trim();

                    // ── 상단 소계 ─────────────────────────────────────
                    if (prevBuse != null && prevBuse != buse)
                    {
                        // Grouping works only on consecutive rows. For departments A, A, B, the
                        // third row emits the A subtotal under the previous row's name and then
                        // resets t*. A department that reappears later gets a second subtotal.
                        AddSumRow("[소계] " + prevBuseNm, tJUN, tSL, tBP, tSUN, tCSH, tHAL, tHUN, tWON, tPRF, false);
                        tJUN = tSL = tBP = tSUN = tWON = tPRF = tCSH = tHAL = tHUN = 0;
                    }

                    // Cell order follows the column order: collections, discount and current
                    // receivable come before cost, profit and rate.
                    dgv.Rows.Add(
                        (sRow.custcd ?? "").Trim(), (sRow.sangho ?? "").Trim(),
                        FmtN(jun), FmtN(sl), FmtN(bp), FmtN(sun),
                        FmtN(csh), FmtN(hal), FmtN(hun), FmtN(won), FmtN(prf), FmtRate(prf, sun));
                    rowCnt++;

                    tJUN += jun; tSL += sl; tBP += bp; tSUN += sun;
                    tWON += won; tPRF += prf; tCSH += csh; tHAL += hal; tHUN += hun;
                    gJUN += jun; gSL += sl; gBP += bp; gSUN += sun;
                    gWON += won; gPRF += prf; gCSH += csh; gHAL += hal; gHUN += hun;
                    // The name is kept with the code so the subtotal label shows the department
                    // that just ended.
                    prevBuse   = buse;
                    prevBuseNm = busenm;
                }

                // 마지막 소계 행
                if (prevBuse != null)
                    AddSumRow("[소계] " + prevBuseNm, tJUN, tSL, tBP, tSUN, tCSH, tHAL, tHUN, tWON, tPRF, false);

                // rowCnt > 0 exactly when prevBuse is non-null, so the last subtotal and the grand
                // total row appear together or not at all.
                if (rowCnt > 0)
                    AddSumRow("[합계]", gJUN, gSL, gBP, gSUN, gCSH, gHAL, gHUN, gWON, gPRF, true);

                // ── 합계 그리드 1행 ───────────────────────────────────
                dgvHap.Rows.Add("합계",
                    FmtN(gJUN), FmtN(gSL), FmtN(gBP), FmtN(gSUN),
                    FmtN(gCSH), FmtN(gHAL), FmtN(gHUN), FmtN(gWON), FmtN(gPRF), FmtRate(gPRF, gSUN));
                // The summary row is always added, even with no data, so Rows[0] exists; it then
                // shows "0" amounts and a "0.00" rate.
                var hStyle = dgvHap.Rows[0].DefaultCellStyle;
                hStyle.BackColor = Color.FromArgb(255, 245, 220);
                hStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                hStyle.ForeColor = Color.Black;

                // The status line shows the padded yyyyMMdd strings actually sent to the query.
                lblStatus.Text = $"  조회 완료 — 전체자료수:{rowCnt:#,##0}건   /   조회구간 {stDate}~{edDate}";
                if (rowCnt == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmPRO001.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // The finally block resumes layout and restores the cursor on success, empty
                // results and errors alike.
                dgv.ResumeLayout();
                dgvHap.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        private void AddSumRow(string label, decimal jun, decimal sl, decimal bp, decimal sun,
                               decimal cash, decimal hal, decimal hun, decimal won, decimal prf,
                               bool isGrand)
        {
            // Summary rows leave the code cell empty, and dgv_CellDoubleClick uses that to ignore
            // them. The grand total uses the same pale yellow as the summary grid row, and
            // subtotals use pale blue.
            int ri = dgv.Rows.Add("", label,
                FmtN(jun), FmtN(sl), FmtN(bp), FmtN(sun),
                FmtN(cash), FmtN(hal), FmtN(hun), FmtN(won), FmtN(prf), FmtRate(prf, sun));
            var sty = dgv.Rows[ri].DefaultCellStyle;
            sty.BackColor = isGrand ? Color.FromArgb(255, 245, 220) : Color.FromArgb(226, 234, 248);
            sty.Font = AppFontManager.GridRowFont(FontStyle.Bold); sty.ForeColor = Color.Black;
        }

        private static string FmtN(decimal v)
        {
            // Thousands separators with at most two decimals and no trailing zeros: 1234.5 gives
            // "1,234.5", 1234.567 rounds to "1,234.57", and 0 gives "0".
            return v.ToString("#,##0.##");
        }

        // 이익율: 절삭(Trunc) 2자리 후 "0.##"로 표시해 뒤의 0을 떼어낸다. 매출 0이면 "0.00".
        private static string FmtRate(decimal profit, decimal sun) =>
            sun == 0 ? "0.00" :
                (Math.Truncate(profit / sun * 100m * 100m) / 100m).ToString("0.##");

        /// <summary>
        /// Uses the raw text box values without padding, so month 3 and day 5 print as "2024-3-5";
        /// blank combos are printed as 전체.
        /// </summary>
        private string BuildCond()
        {
            string st  = $"{txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text}";
            string ed  = $"{txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
            string bu  = (cboBuseCd.Text ?? "").Trim();
            string ca  = (cboCarCd.Text  ?? "").Trim();
            string sch = (cboSearch.Text ?? "").Trim();
            return $"조회구간 : {st} ~ {ed}     영업부서 : {(bu.Length > 0 ? bu : "전체")}     배송부서 : {(ca.Length > 0 ? ca : "전체")}     조회조건 : {(sch.Length > 0 ? sch : "전체")}";
        }

        // ── 툴바 버튼 ────────────────────────────────────────────────────

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        /// <summary>
        /// Prints the detail grid with the condition text from BuildCond as its caption.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)
            => GridReportHelper.PrintGrid(this, dgv, "이익집계표", BuildCond());

        private void btnExcel_Click(object sender, EventArgs e)
            => GridReportHelper.ExcelExport(this, dgv, "이익집계표", BuildCond());

        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);

        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ── 더블클릭 → frmPRO003 ─────────────────────────────────────────
        private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A header double-click (RowIndex -1) and subtotal or total rows with an empty code do
            // nothing.
            if (e.RowIndex < 0) return;
            string code = dgv.Rows[e.RowIndex].Cells[0].Value as string;
            if (string.IsNullOrWhiteSpace(code)) return;

            string name = dgv.Rows[e.RowIndex].Cells[1].Value as string;
            // The raw date parts are passed through unchanged; a failure to open the form is only
            // logged.
            try { frmPRO003.OpenFrom(this, txtStYY.Text, txtStMM.Text, txtStDD.Text, txtEdYY.Text, txtEdMM.Text, txtEdDD.Text, code.Trim(), (name ?? "").Trim()); }
            catch (Exception ex) { ErrorLogger.Log("frmPRO001.dgv_CellDoubleClick", ex); }
        }

        // ── 창 위치/크기 저장 / 복원 ──────────────────────────────────────
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it, and each bound is stored as a DWord.
                // Any registry error is ignored.
                using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null when nothing was ever saved, so the designer size stays
                // in effect.
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                int w = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500));
                int h = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 820));
                int l = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
                int t = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
                // Width and height are raised to MinimumSize, so a stored 1200 x 700 becomes 1400
                // x 720; left and top are used as stored.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }
    }
}
