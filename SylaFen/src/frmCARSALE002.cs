/*
 * Shows a per-customer vehicle sales summary for a chosen date range, with a small totals grid
 * (day total and monthly total) above the main grid. On Load the form applies permission bits to
 * the toolbar, restores saved bounds from the registry, fills the filter combo and presets the
 * dates. F6 or the search button runs ProSearch, which fetches rows from the API client when
 * logged in or from a local service otherwise. It passes them through PrepareRows to attach
 * department data, filter and sort, then fills both grids. Print and Excel hand both grids plus
 * period and option strings to GridReportHelper. Double-clicking a customer row opens the ledger
 * form and searches it for that customer and period.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// 매출집계표(차량) (frmCARSALE002.akl / .frm) — 차량판의 frmPRTSALE002(분류별 매출 집계)와 동일 구조.
    /// 차량 기간·조회조건(전체/매출발생) + 일계/월계 + 합계. 메인 그리드 행 더블클릭 → 매출처원장(frmCARSALE004) 조회.
    /// </summary>
    public class frmCARSALE002 : Form
    {
        /// <summary>
        /// Permission key passed to CarFormHelper.GetUseKey; it differs in case from the upper-case
        /// Tag set in the builder.
        /// </summary>
        private const string PermProgId = "frmCARSALE002";

        /// <summary>
        /// Set only once Shown fires, so Resize events raised during construction and by
        /// RestoreSettings' SetBounds in Load cannot write bounds back to the registry.
        /// </summary>
        private bool _formShown;

        private string REG_ROOT
        {
            // Subkey under HKCU built from the runtime type name, so every form class keeps its
            // own saved bounds.
            get { return @"SOFTWARE\QUATAFEN\SETTINGS\" + GetType().Name; }
        }

        private ToolStrip tsMain;
        private ToolStripButton btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose;
        private readonly Color TbColorSearch    = Color.FromArgb(0, 100, 180);
        private readonly Color TbColorPrint     = Color.FromArgb(80, 90, 120);
        private readonly Color TbColorExcel     = Color.FromArgb(0, 130, 80);
        private readonly Color TbColorPrintSetup= Color.FromArgb(80, 90, 120);
        private readonly Color TbColorClose     = Color.FromArgb(180, 60, 60);

        private Panel pnlSearch;
        private TextBox txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD;
        private Button btnStPick, btnEdPick;
        private ComboBox cboSearch;      // 조회조건: 전체 / 매출발생
        private DataGridView dgvHap;
        private Splitter splitter;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        public frmCARSALE002()
        {
            // Controls must exist before the handlers run, because Load reads MinimumSize and
            // fills the combo and text boxes created here.
            InitializeComponent_Impl();
            Load         += Form_Load;
            Shown        += Form_Shown;
            FormClosed   += Form_FormClosed;
            Resize       += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // RestoreSettings runs after the builder has set MinimumSize (1300x700), which it uses
            // to clamp the restored width and height.
            ApplyPerm();
            RestoreSettings();
            LoadCombos();
            InitDateInputs();
        }

        private void Form_Shown(object sender, EventArgs e) { _formShown = true; }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized, because Left/Top/Width/Height then describe
            // the minimized placement rather than the normal window.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        private void ApplyPerm()
        {
            string key = CarFormHelper.GetUseKey(PermProgId);
            // With no key every button keeps its default visibility. Otherwise bit 1 controls
            // search, bit 5 both print and print setup, and bit 6 Excel; the close button is never
            // hidden.
            if (string.IsNullOrEmpty(key)) return;
            btnSearch.Visible     = CarFormHelper.HasBit(key, 1);
            btnPrint.Visible      = CarFormHelper.HasBit(key, 5);
            btnPrintSetup.Visible = CarFormHelper.HasBit(key, 5);
            btnExcel.Visible      = CarFormHelper.HasBit(key, 6);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // Available is false for a button hidden by ApplyPerm, so the hotkeys follow the
                // same permissions. The key is consumed (true) even when the action is skipped,
                // and Escape always closes.
                case Keys.F6:  if (btnSearch.Available) ProSearch();       return true;
                case Keys.F9:  if (btnPrint.Available) GridReportHelper.PrintSale002Report(this, dgv, dgvHap, "매출집계", BuildPeriodStr(), BuildOptionStr(), false); return true;
                case Keys.F10: if (btnExcel.Available) GridReportHelper.ExcelExportSale002(this, dgv, dgvHap, "매출집계", BuildPeriodStr(), BuildOptionStr(), false); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── 날짜 초기화 (이번 달 1일 ~ 오늘) ──
        private void InitDateInputs()
        {
            DateTime today = DateTime.Now;
            DateTime first = new DateTime(today.Year, today.Month, 1);
            // The start day is written literally as "01"; first is used only for its year and
            // month.
            txtStYY.Text = first.ToString("yyyy"); txtStMM.Text = first.ToString("MM"); txtStDD.Text = "01";
            txtEdYY.Text = today.ToString("yyyy"); txtEdMM.Text = today.ToString("MM"); txtEdDD.Text = today.ToString("dd");
        }

        // ================================================================
        //  콤보
        // ================================================================
        private void LoadCombos()
        {
            cboSearch.Items.Clear();
            cboSearch.Items.AddRange(new object[] { "전체", "매출발생" });
            // Index 0 (전체) makes ProSearch pass occurredOnly = false to PrepareRows.
            cboSearch.SelectedIndex = 0;
        }

        // ================================================================
        //  KeyDown (Enter → 다음 입력란)
        // ================================================================
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            // Suppressing the key press keeps the Enter from reaching the text box. On the last
            // box (txtEdDD) nothing else happens, because there is no next box.
            e.SuppressKeyPress = true;
            TextBox[] seq = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
            for (int i = 0; i < seq.Length; i++)
            {
                if (sender != seq[i]) continue;
                if (i + 1 < seq.Length) { seq[i + 1].Focus(); seq[i + 1].SelectAll(); }
                break;
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            // SelectAll is queued with BeginInvoke so it runs after focus handling finishes;
            // called directly, a mouse click could reset the selection.
            if (tb != null) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ================================================================
        //  조회 — 차량 매출집계(SP_R_CARSALE02).
        //         거래처별 합계(순매출/수금합)와 월별 합계(월계)까지 한 번에.
        //         SP가 데이터 있는 거래처만 돌려주므로 프로그램에서 부서를 붙임.
        //         부서별 소계는 생략(구분 컬럼 없음).
        // ================================================================
        private void ProSearch()
        {
            // The three boxes are trimmed, month and day are padded on the left to 2 characters,
            // and then joined. For example, "2024"+"5"+"1" becomes "20240501", so any input not
            // totalling 8 characters fails the length check.
            string stDate = txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0');
            string edDate = txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0');
            // Only the combined length is checked here; the digits themselves go to the query as
            // typed.
            if (stDate.Length != 8 || edDate.Length != 8)
            {
                MessageBox.Show("일자(YYYYMMDD)를 정확히 입력하여 주십시오.", Text);
                txtStYY.Focus(); return;
            }

            string saup = AppGlobals.CarSaupCD;
            // 조회조건: 전체(0) / 매출발생(1). 매출발생 = 매출·할인·반품·수금 중 하나라도 있는 거래처.
            bool occurredOnly = cboSearch.SelectedIndex != 0;

            var q = new LedgerQuery { Saup = saup, StartYmd = stDate, EndYmd = edDate };

            try
            {
                Cursor = Cursors.WaitCursor;
                // Both grids are emptied before the fetch, so a failed or empty search leaves no
                // stale rows behind.
                dgv.Rows.Clear(); dgvHap.Rows.Clear();

                // Filled from the row objects' own fields, so index 7 holds each row's slkum as
                // received, not the reduced value PrepareRows computes for its filter.
                decimal[] sum = new decimal[10];   // jun sale bpsale sunsale slcash slcard slbank slkum halin hun

                // The API path blocks the UI thread with GetAwaiter().GetResult(); an exception
                // from either path lands in the catch below, and the finally restores the cursor.
                Sale002Result ds = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetCarSaleSummaryAsync(q).GetAwaiter().GetResult()
                    : new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetSummary(q);
                List<SaleReportRow> rows = PrepareRows(ds.Rows, saup, occurredOnly);

                // The early return still passes through finally, so the wait cursor is reset.
                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                foreach (SaleReportRow r in rows)
                {
                    // The twelve values follow the dgv column order; cells 0 and 1 (code and name)
                    // are what dgv_DoubleClick reads back. Null text becomes empty, and FmtN
                    // blanks zero amounts.
                    dgv.Rows.Add(
                        (r.custcd ?? "").Trim(),
                        (r.sangho ?? "").Trim(),
                        FmtN(r.jun), FmtN(r.sale), FmtN(r.bpsale), FmtN(r.sunsale),
                        FmtN(r.slcash), FmtN(r.slcard), FmtN(r.slbank), FmtN(r.slkum),
                        FmtN(r.halin), FmtN(r.hun));
                    AddToSum(sum, r);
                }

                // ── 일계(합계) ──
                dgvHap.Rows.Add("일계",
                    FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), FmtN(sum[3]),
                    FmtN(sum[4]), FmtN(sum[5]), FmtN(sum[6]), FmtN(sum[7]),
                    FmtN(sum[8]), FmtN(sum[9]));

                // ── 월계 ──
                ProSearchHap320(ds.Monthly);

                // Example: 1234 rows gives "1,234행" in the status bar, followed by the
                // unpadded-to-dash yyyymmdd period.
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행  /  기간 {stDate} ~ {edDate}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARSALE002.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>차량 SP_R_CARSALE02가 돌려준 거래처별 행 → 부서(코드·명) 붙이고 상호순 정렬.
        ///  부서는 CAR030(buse_030)·CAR010으로. occurredOnly면 '매출발생'만.</summary>
        private List<SaleReportRow> PrepareRows(IEnumerable<SaleReportRow> src, string saup, bool occurredOnly)
        {
            // 거래처코드 → (부서코드, 부서명). 매출처·매출입만.
            var name = new Dictionary<string, (string dumun, string dumunNm)>(StringComparer.OrdinalIgnoreCase);
            // A failure in the department lookup is only logged; rows are still returned, with
            // empty department fields.
            try
            {
                // The using declaration disposes the connection at the end of the try block, after
                // the loop has read every result.
                using var cn = DbHelper.GetMainConnection();
                // Dapper maps the three selected columns to the tuple by position; AsList
                // materializes the results before the loop.
                foreach (var r in cn.Query<(string cust,string bcd,string bnm)>(
                    @"SELECT c.custcd_030 AS custcd, ISNULL(RTRIM(c.buse_030),'') AS busecd, ISNULL(b.name_010,'') AS busenm
                      FROM CAR030 c LEFT JOIN CAR010 b ON b.saup_010 = c.saup_030 AND b.gubun_010 = 'P' AND b.code_010 = c.buse_030
                      WHERE c.saup_030 = @S AND c.custgb_030 IN ('매출처','매출입')", new { S = saup }).AsList())
                {
                    string cd = (r.cust ?? "").Trim();
                    // Blank codes are skipped and the first row per code wins. The comparer
                    // ignores case, so "a01" and "A01" count as one key.
                    if (cd.Length == 0 || name.ContainsKey(cd)) continue;
                    name.Add(cd, ((r.bcd ?? "").Trim(), (r.bnm ?? "").Trim()));
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE002.PrepareRows", ex); }

            var list = new List<SaleReportRow>();
            foreach (var r in src ?? Enumerable.Empty<SaleReportRow>())
            {
                decimal jun = r.jun ?? 0, sale = r.sale ?? 0, bp = r.bpsale ?? 0;
                decimal cash = r.slcash ?? 0, card = r.slcard ?? 0, bank = r.slbank ?? 0;
                // Cash, card and bank are subtracted from the total collection to leave the other
                // collection amount. For example, slkum 100,000 with cash 30,000 and card 50,000
                // gives 20,000. This local value feeds only the occurred test; the row keeps its
                // original slkum.
                decimal slkum = (r.slkum ?? 0) - cash - card - bank;
                decimal halin = r.halin ?? 0, hun = r.hun ?? 0;

                // Opening balance (jun) and closing balance (hun) do not count as activity, and
                // sunsale is not part of the test.
                bool occurred = sale != 0 || bp != 0 || cash != 0 || card != 0 || bank != 0 || slkum != 0 || halin != 0;
                if (occurredOnly) { if (!occurred) continue; }
                else if (!occurred && jun == 0 && hun == 0) continue;   // 전체: 전부 0인 잡음만 제외

                // The row object from the source is modified in place. A missing code gets empty
                // strings rather than nulls.
                if (name.TryGetValue((r.custcd ?? "").Trim(), out var bn)) { r.busecd = bn.dumun; r.busenm = bn.dumunNm; }
                else { r.busecd = ""; r.busenm = ""; }

                list.Add(r);
            }

            // Sorted by trimmed name under the current culture; null names sort as empty, and
            // OrderBy keeps the source order for equal names.
            return list.OrderBy(x => (x.sangho ?? "").Trim(), StringComparer.CurrentCulture).ToList();
        }

        // ── 월계 (SP_R_CARSALE02가 돌려준 월별 합계) ──
        private void ProSearchHap320(SaleMonthlyTotal m)
        {
            try
            {
                // A null monthly total is replaced by a default instance, so a 월계 row is still
                // added under 일계.
                if (m == null) m = new SaleMonthlyTotal();
                dgvHap.Rows.Add("월계", FmtN(m.jun), FmtN(m.sale), FmtN(m.bpsale), FmtN(m.sunsale),
                    FmtN(m.slcash), FmtN(m.slcard), FmtN(m.slbank), FmtN(m.slkum),
                    FmtN(m.halin), FmtN(m.hun));
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE002.ProSearchHap320", ex); }
        }

        // sum[] += r 필드. sum[]: jun sale bpsale sunsale slcash slcard slbank slkum halin hun
        private void AddToSum(decimal[] arr, SaleReportRow r)
        {
            // Null fields count as zero; the index order matches the 일계 row and the dgvHap columns
            // 1 to 10.
            arr[0] += r.jun ?? 0; arr[1] += r.sale ?? 0; arr[2] += r.bpsale ?? 0; arr[3] += r.sunsale ?? 0;
            arr[4] += r.slcash ?? 0; arr[5] += r.slcard ?? 0; arr[6] += r.slbank ?? 0; arr[7] += r.slkum ?? 0;
            arr[8] += r.halin ?? 0; arr[9] += r.hun ?? 0;
        }

        private void AddSubtotalRow(string buseNm, decimal[] sum)
        {
            // The code cell is left empty and the name is prefixed with "[", which is exactly what
            // dgv_DoubleClick skips, so a double-click on such a row opens nothing.
            int idx = dgv.Rows.Add("", "[소계] " + buseNm,
                FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), FmtN(sum[3]),
                FmtN(sum[4]), FmtN(sum[5]), FmtN(sum[6]), FmtN(sum[7]),
                FmtN(sum[8]), FmtN(sum[9]));
            DataGridViewCellStyle ss = dgv.Rows[idx].DefaultCellStyle;
            ss.BackColor = Color.FromArgb(232, 240, 252);
            ss.ForeColor = Color.Black;
        }

        private static string FmtN(decimal? v)
        {
            // Null and zero both show as blank. Otherwise up to two decimals are shown with group
            // separators from the current culture, e.g. 1234567.5 becomes "1,234,567.5" and 1000
            // becomes "1,000".
            if (!v.HasValue || v.Value == 0) return "";
            return v.Value.ToString("#,##0.##");
        }
        /// <summary>
        /// The non-nullable overload is used for the decimal[] sums and gives the same text as the
        /// nullable one.
        /// </summary>
        private static string FmtN(decimal v)
        {
            if (v == 0) return "";
            return v.ToString("#,##0.##");
        }

        private string BuildPeriodStr()
        {
            // Same padding as ProSearch, but the parts are joined with dashes for report headers,
            // e.g. "2024","5","1" becomes "2024-05-01"; nothing is validated here.
            string stYY = txtStYY.Text.Trim(), stMM = txtStMM.Text.Trim().PadLeft(2, '0'), stDD = txtStDD.Text.Trim().PadLeft(2, '0');
            string edYY = txtEdYY.Text.Trim(), edMM = txtEdMM.Text.Trim().PadLeft(2, '0'), edDD = txtEdDD.Text.Trim().PadLeft(2, '0');
            return $"{stYY}-{stMM}-{stDD} ~ {edYY}-{edMM}-{edDD}";
        }

        private string BuildOptionStr()
        {
            // With a DropDownList, Text is the selected item; an empty Text falls back to "전체".
            string opt = (cboSearch.Text ?? "").Trim();
            return "조회조건 : " + (opt.Length > 0 ? opt : "전체");
        }

        // ================================================================
        //  메인 그리드 더블클릭 → 매출처원장(frmCARSALE004) 해당 거래처로 조회
        // ================================================================
        private const string LedgerProgId = "FRMCARSALE004";
        private const string LedgerProgNm = "매출처원장";

        private void dgv_DoubleClick(object sender, EventArgs e)
        {
            if (dgv.CurrentRow == null) return;
            string cust = (dgv.CurrentRow.Cells[0].Value ?? "").ToString().Trim();   // 거래처코드
            string sangho = (dgv.CurrentRow.Cells[1].Value ?? "").ToString().Trim(); // 거래처명
            // Rows with no code, or with a name starting with "[" (the 소계 label form), are
            // ignored.
            if (cust.Length == 0 || sangho.StartsWith("[")) return;                   // 표식 행 제외

            frmMain main = this.MdiParent as frmMain;
            // Without an MDI parent of type frmMain there is no way to open the ledger, so the
            // click does nothing.
            if (main == null) return;

            // 매출처원장 폼을 열고, 기간·거래처를 넘겨 자동 조회
            main.OpenMenuForm(LedgerProgId, LedgerProgNm);
            foreach (Form f in main.MdiChildren)
            {
                frmCARSALE004 led = f as frmCARSALE004;
                if (led != null && string.Equals((led.Tag ?? "").ToString().Trim(), LedgerProgId, StringComparison.OrdinalIgnoreCase))
                {
                    // The raw text box values are passed unpadded, together with the trimmed code
                    // and name from the clicked row.
                    led.SearchFrom(txtStYY.Text, txtStMM.Text, txtStDD.Text, txtEdYY.Text, txtEdMM.Text, txtEdDD.Text, cust, sangho);
                    break;
                }
            }
        }

        // ================================================================
        //  버튼
        // ================================================================
        private void btnSearch_Click(object sender, EventArgs e)     { ProSearch(); }
        /// <summary>
        /// Unlike F9 and F10, these handlers need no Available check, because a hidden button
        /// cannot be clicked.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)       { GridReportHelper.PrintSale002Report(this, dgv, dgvHap, "매출집계", BuildPeriodStr(), BuildOptionStr(), false); }
        private void btnExcel_Click(object sender, EventArgs e)       { GridReportHelper.ExcelExportSale002(this, dgv, dgvHap, "매출집계", BuildPeriodStr(), BuildOptionStr(), false); }
        private void btnPrintSetup_Click(object sender, EventArgs e)  { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e)       { Close(); }

        // ================================================================
        //  레지스트리
        // ================================================================
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key for writing, creating it if needed. Sizes and
                // positions are stored as DWORD values.
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (k == null) return;
                    k.SetValue("FORM_LEFT",  Left,   RegistryValueKind.DWord);
                    k.SetValue("FORM_TOP",   Top,    RegistryValueKind.DWord);
                    k.SetValue("FORM_WIDTH", Width,  RegistryValueKind.DWord);
                    k.SetValue("FORM_HEIGHT",Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    // When the key is absent, the 1500x800 size set in the builder stays in
                    // effect.
                    if (k == null) return;
                    // Each default applies only when that value is missing. Conversions.ToInteger
                    // turns the stored object into an int.
                    int w = Conversions.ToInteger(k.GetValue("FORM_WIDTH",  1500));
                    int h = Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 800));
                    int l = Conversions.ToInteger(k.GetValue("FORM_LEFT",   60));
                    int t = Conversions.ToInteger(k.GetValue("FORM_TOP",    60));
                    // Width and height are raised to at least MinimumSize, e.g. a stored width of
                    // 900 becomes 1300. Left and top are used unchanged.
                    SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
                }
            }
            catch { }
        }

        // ================================================================
        //  UI 빌더
        // ================================================================
        private void InitializeComponent_Impl()
        {
            tsMain        = new ToolStrip();
            btnSearch     = new ToolStripButton();
            btnPrint      = new ToolStripButton();
            btnExcel      = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose      = new ToolStripButton();

            pnlSearch = new Panel();
            txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
            txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
            btnStPick = new Button(); btnEdPick = new Button();
            cboSearch = new ComboBox();
            dgvHap    = new DataGridView();
            splitter  = new Splitter();
            dgv       = new DataGridView();
            stBar     = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // Layout is suspended while the many docked controls are added, then resumed once at
            // the end.
            SuspendLayout();

            // ── Form ──
            Text = "매출집계표(차량)";
            // Tag holds the upper-case program id, the same form LedgerProgId uses for the ledger
            // window.
            Tag  = "FRMCARSALE002";
            BackColor = Color.FromArgb(240, 242, 248);
            // Automatic scaling is off, so the pixel widths and heights below are used as written.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1300, 700);
            KeyPreview  = true;
            Size = new Size(1500, 800);

            // ── 툴스트립 ──
            tsMain.BackColor    = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle    = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer     = new DarkRenderer();

            SetTsBtn(btnSearch,     "조회(F6)",  Ic("S"), TbColorSearch);
            SetTsBtn(btnPrint,      "인쇄(F9)",  Ic("P"), TbColorPrint);
            SetTsBtn(btnExcel,      "엑셀(F10)", Ic("X"), TbColorExcel);
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), TbColorPrintSetup);
            SetTsBtn(btnClose,      "종료(ESC)", Ic("X"), TbColorClose);

            // Print setup sits between print and Excel, and separators split search, output and
            // close.
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });
            btnSearch.Click     += btnSearch_Click;
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;

            // ── 조회조건 패널 ──
            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 차량: 매출기간(날짜) + 조회조건(전체/매출발생) 한 줄.
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);

            cboSearch.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "조회조건", 328, 1, 23, cboSearch, 134);

            pnlSearch.Height = 48;

            // 날짜 입력 이벤트
            foreach (TextBox t in new TextBox[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
            {
                t.KeyDown += txt_KeyDown;
                t.Enter   += txt_Enter;
            }

            // ── 상단 합계 그리드 ──
            ConfigureGrid(dgvHap, 28);
            dgvHap.Dock   = DockStyle.Top;
            // 88 px fits the 28 px header plus the 일계 and 월계 rows at 28 px each (84 px), with a
            // few pixels to spare.
            dgvHap.Height = 88;
            // After the label column, the ten amount columns line up with sum[0..9] and with dgv
            // columns 2 to 11.
            dgvHap.Columns.Add(NewCol("구분",   100, ContentAlignment.MiddleCenter, isLabel: true));
            dgvHap.Columns.Add(NewCol("전미수", 130, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("매출",   130, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("반품",   110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("순매출", 140, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("현금수금", 110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("카드수금", 110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("은행수금", 110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("수금합", 130, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("할인",   100, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("현미수", 140, ContentAlignment.MiddleRight));
            dgvHap.DefaultCellStyle.ForeColor = Color.FromArgb(0, 50, 150);
            dgvHap.DefaultCellStyle.BackColor = Color.FromArgb(255, 248, 205);
            dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(255, 248, 205);
            // Sorting is disabled so 일계 always stays above 월계.
            foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── Splitter ──
            splitter.Dock      = DockStyle.Top;
            splitter.Height    = 4;
            splitter.BackColor = Color.FromArgb(180, 190, 220);

            // ── 메인 그리드 ──
            ConfigureGrid(dgv, 30);
            dgv.Dock = DockStyle.Fill;
            dgv.DoubleClick += dgv_DoubleClick;
            dgv.Columns.Add(NewCol("코드",   80,  ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호",   240, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전미수", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출",   100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("반품",   90,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("순매출", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현금수금", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("카드수금", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("은행수금", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("수금합", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("할인",   90,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현미수", 120, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Programmatic mode means header clicks do not reorder rows on their own, so the name
            // order from PrepareRows stays.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // ── 상태바 ──
            stBar.BackColor          = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip         = false;
            lblStatus.ForeColor      = Color.White;
            lblStatus.Font           = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize       = true;
            lblStatus.Spring         = true;
            lblStatus.TextAlign      = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── Add 순서 (Fill 먼저 → 위쪽 Dock 순서대로) ──
            Controls.Add(dgv);
            Controls.Add(splitter);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            // Layout is resumed without an immediate pass; the explicit PerformLayout then applies
            // the docking once.
            ResumeLayout(false);
            PerformLayout();
        }

        // ================================================================
        //  UI 헬퍼
        // ================================================================
        private void ConfigureGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor               = Color.White;
            g.BorderStyle                   = BorderStyle.None;
            g.RowHeadersVisible             = false;
            g.AllowUserToAddRows            = false;
            g.AllowUserToDeleteRows         = false;
            g.SelectionMode                 = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect                   = false;
            g.ReadOnly                      = true;
            g.Font                          = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor                     = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode           = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles     = false;
            g.ColumnHeadersHeight           = 28;
            // The row height is given per grid (28 for totals, 30 for main); the header height is
            // fixed at 28 for both.
            g.RowTemplate.Height            = rowH;

            DataGridViewCellStyle hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;

            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
        {
            // Any alignment other than MiddleCenter or MiddleRight falls back to MiddleLeft.
            DataGridViewContentAlignment a =
                align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter :
                align == ContentAlignment.MiddleRight  ? DataGridViewContentAlignment.MiddleRight  :
                                                         DataGridViewContentAlignment.MiddleLeft;

            DataGridViewCellStyle cs = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black };
            // Only the 구분 label column of the totals grid gets the shaded bold style.
            if (isLabel)
            {
                cs.BackColor = Color.FromArgb(230, 235, 248);
                cs.Font      = new Font("굴림", 10f, FontStyle.Bold);
            }

            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = cs };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Image img, Color bg)
        {
            btn.Text              = txt;
            btn.Image             = img;
            btn.DisplayStyle      = ToolStripItemDisplayStyle.ImageAndText;
            btn.TextImageRelation = TextImageRelation.ImageBeforeText;
            // AutoSize is off so every toolbar button keeps the fixed 110x36 size regardless of
            // its text.
            btn.AutoSize          = false;
            btn.Size              = new Size(110, 36);
            btn.Font              = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor         = Color.White;
            btn.BackColor         = bg;
        }

        // ================================================================
        //  아이콘 (16×16 GDI+)
        // ================================================================
        private Image Ic(string kind)
        {
            // Draws a fresh 16x16 icon in a 2 px white pen and returns it to the caller: "S" is a
            // magnifier, "P" a printer, and any other kind (including "X") a cross.
            Bitmap bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (Pen p = new Pen(Color.White, 2f))
                {
                    switch (kind ?? "")
                    {
                        case "S":
                            g.DrawEllipse(p, 1, 1, 9, 9);
                            g.DrawLine(p, 9, 9, 14, 14);
                            break;
                        case "P":
                            g.DrawRectangle(p, 3, 2, 9, 4);
                            g.DrawRectangle(p, 1, 6, 13, 6);
                            g.DrawRectangle(p, 4, 9, 7, 5);
                            break;
                        default:
                            g.DrawLine(p, 3, 3, 12, 12);
                            g.DrawLine(p, 12, 3, 3, 12);
                            break;
                    }
                }
            }
            return bmp;
        }
    }
}
