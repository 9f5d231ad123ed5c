/*
 * Shows a per-customer sales summary for a chosen date range, with optional sales-department and
 * delivery-department filters and an option to list only customers that had sales. On Load, the
 * form restores its saved window bounds from the current user's registry, fills the department
 * combos from WJ010 and sets a default date range. ProSearch then fetches a report, either through
 * the API client when it is logged in or through a local SalesService. It fills the detail grid
 * sorted by customer name and adds two bold total rows to the small grid above. Print and Excel
 * export take the detail grid plus a condition line built from the same inputs. The shared state
 * is limited to the two combo text-to-code maps and the _formShown flag, which controls when
 * resizing saves the window bounds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// 배송부서매출집계(frmDELI001.frm 포팅)
    /// 매출처별로 전미수 · 매출 · 반품 · 순매출 · 현금 · 카드 · 은행 · 수금합 · 할인 · 현미수를 집계한다
    /// </summary>
    public class frmDELI001 : Form
    {
        /// <summary>
        /// Per-form key under HKEY_CURRENT_USER. SaveSettings writes FORM_LEFT, FORM_TOP,
        /// FORM_WIDTH and FORM_HEIGHT here as DWORDs, and RestoreSettings reads the same four names
        /// back.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDELI001";
        /// <summary>
        /// Stays false until Shown fires, so the resizes caused by building the controls and by
        /// RestoreSettings' SetBounds during Load are not written back to the registry as if the
        /// user had made them.
        /// </summary>
        private bool _formShown;

        // 영업부서 / 배송부서 콤보 — 마스터 한글명을 표시하고 코드값을 보관
        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        /// <summary>
        /// Each map is keyed by the exact trimmed text shown in its combo ("code name") and holds
        /// the bare code. Both maps always hold an "" to "" entry, so the blank first item maps to
        /// an empty code, which ProSearch treats as no filter.
        /// </summary>
        private Dictionary<string, string> _carMap = new Dictionary<string, string>();

        /// <summary>
        /// The controls are created in InitializeComponent_Impl before the form events are
        /// attached, so Load can already fill the combos and text boxes.
        /// </summary>
        public frmDELI001()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        // ═══════════════════════════════════════════════════════
        // 폼 이벤트
        // ═══════════════════════════════════════════════════════
        private void Form_Load(object sender, EventArgs e)
        {
            // Restoring bounds first, while _formShown is still false, means the Resize raised by
            // SetBounds returns early instead of saving. The combos and dates are filled
            // afterwards on the now-sized form.
            RestoreSettings();
            LoadCombos();
            InitDateInputs();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // Puts the caret in the start-year box so dates can be typed right away, with Enter
            // moving through the boxes via ymd_KeyDown.
            txtStYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window reports its minimized position and size, so skipping the save
            // here keeps the last normal or maximized bounds for the next open.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMDELI001");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Before Shown, or while minimized, nothing is saved. After that, every resize step
            // overwrites the stored bounds, so the last size the user sees is what RestoreSettings
            // gets.
            if (!_formShown || this.WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }

        /// <summary>
        /// ProcessCmdKey runs before the focused child control handles the key, so F6, F9, F10 and
        /// Esc work even while typing in a date box or combo. Returning true stops the key from
        /// going any further, and all other keys fall through to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: DoPrint(); return true;
                case Keys.F10: DoExcel(); return true;
                case Keys.Escape: this.Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        /// <summary>
        /// Defaults the range to the first day of the current month through today, taking every
        /// part from one DateTime.Now read. For example, on the 15th the start day is "01" and the
        /// end day is "15", with the same year and month in both.
        /// </summary>
        private void InitDateInputs()
        {
            var dt = DateTime.Now;
            txtStYY.Text = dt.ToString("yyyy");
            txtStMM.Text = dt.ToString("MM");
            txtStDD.Text = "01";

            txtEdYY.Text = dt.ToString("yyyy");
            txtEdMM.Text = dt.ToString("MM");
            txtEdDD.Text = dt.ToString("dd");
        }

        // ═══════════════════════════════════════════════════════
        // 콤보박스 초기화
        // ═══════════════════════════════════════════════════════
        private void LoadCombos()
        {
            // 영업부서 ― 마스터(WJ010 gubun_010='P')
            cboBuseCd.Items.Clear();
            // The map is cleared together with its combo so a second call cannot leave stale keys
            // that point at removed items.
            _buseMap.Clear();
            cboBuseCd.Items.Add("");
            // Index 0 is the blank "all departments" choice, and its map entry makes CodeOf return
            // "" without reaching the split fallback.
            _buseMap.Add("", "");
            // 배송부서 ― 마스터(WJ010 gubun_010='C')
            cboCarCd.Items.Clear();
            _carMap.Clear();
            cboCarCd.Items.Add("");
            _carMap.Add("", "");
            try
            {
                // Both lists come from one connection. If either query throws, the error is only
                // logged and the combos keep whatever was added so far, at least the blank entry,
                // so the form still opens.
                using var conn = DbHelper.GetMainConnection();
                foreach (var m in conn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }).AsList())
                {
                    // Concatenating a null name yields just the code plus a space, and Trim
                    // removes it. For example, code "P1" with no name is shown and keyed as "P1".
                    string disp = (m.code + " " + m.name).Trim();
                    cboBuseCd.Items.Add(disp);
                    // If two rows produce the same text, both items appear in the list but the map
                    // keeps the first code, so picking either one filters by that first code.
                    if (!_buseMap.ContainsKey(disp)) _buseMap.Add(disp, m.code);
                }
                foreach (var m in conn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }).AsList())
                {
                    string disp = (m.code + " " + m.name).Trim();
                    cboCarCd.Items.Add(disp);
                    if (!_carMap.ContainsKey(disp)) _carMap.Add(disp, m.code);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDELI001.LoadCombos", ex);
            }

            // Starts both filters on the blank entry, which means no department filter until the
            // user picks one.
            cboBuseCd.SelectedIndex = 0;
            cboCarCd.SelectedIndex = 0;

            // 조회조건 ― '' / 매출발생
            cboSearch.Items.Clear();
            // Index 0 means every customer and index 1 means only customers with sales. ProSearch
            // reads this by index, so the item order must not change.
            cboSearch.Items.Add("");
            cboSearch.Items.Add("매출발생");
            cboSearch.SelectedIndex = 0;
        }

        /// <summary>콤보 표시문자열("코드 이름" 또는 코드 직접입력)에서 코드값을 뽑아낸다</summary>
        private string CodeOf(ComboBox cbo, Dictionary<string, string> map)
        {
            // Resolution order is: blank text gives "" (no filter), an exact map hit gives the
            // stored code, and anything else falls back to the text before the first space. For
            // example, "P01 영업1팀" missing from the map gives "P01", and a bare "P01" is returned
            // as-is.
            string s = (cbo.Text ?? "").Trim();
            if (s.Length == 0) return "";
            if (map.TryGetValue(s, out string code)) return code;
            // "코드 이름" 형태이거나 사용자가 코드만 타이핑한 경우 — 앞 토큰을 취한다
            int idx = s.IndexOf(' ');
            // Because the text is already trimmed, a space can never be at index 0, so idx > 0
            // just means "there is a second token".
            return idx > 0 ? s.Substring(0, idx) : s;
        }

        // ═══════════════════════════════════════════════════════
        // F6 조회
        // ═══════════════════════════════════════════════════════
        private void ProSearch()
        {
            // 조회일자 검증 (yyyyMMdd)
            string stYmd = StYmd();
            // Both values are built by padding the three boxes, so a one-digit month or day is
            // accepted but an empty box becomes "00" and fails the check below.
            string edYmd = EdYmd();

            // The start and end are each checked as real calendar days, for example a 13th month
            // or a 30th day in February is rejected. The search then stops before any grid is
            // cleared.
            if (!IsYmd8(stYmd) || !IsYmd8(edYmd))
            {
                MessageBox.Show("조회일자를 확인하세요.", Text);
                return;
            }

            // The codes, not the display text, go into the query. An empty string leaves that
            // department unfiltered.
            string buse = CodeOf(cboBuseCd, _buseMap);   // 영업부서
            string car = CodeOf(cboCarCd, _carMap);      // 배송부서

            // 조회조건 — '매출발생' 이면 매출이 발생한 매출처만 조회한다
            bool buyOnly = cboSearch.SelectedIndex == 1;

            // Everything below runs inside try/finally so the wait cursor and suspended layout are
            // always restored, even when the fetch throws.
            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended while both grids are emptied and refilled, and resumed in
                // finally. Clearing first means an error leaves the grids empty rather than
                // showing an older result.
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                dgvHap.SuspendLayout();
                dgvHap.Rows.Clear();

                // Running totals over the detail rows. They feed the first summary row, so it
                // always matches the sum of the grid's columns.
                decimal totJun = 0, totSale = 0, totBp = 0, totSun = 0;
                decimal totCash = 0, totCard = 0, totBank = 0, totKum = 0, totHalin = 0, totHun = 0;
                int detailRows = 0;

                var query = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup = AppGlobals.SaupCd, StartYmd = stYmd, EndYmd = edYmd, Buse = buse, Car = car, BuyOccurredOnly = buyOnly,
                };
                // When the API client reports a login, the async call is waited on synchronously
                // so the rest of the method runs in order on this thread. Otherwise the same query
                // goes to a SalesService built over a repository with the WinForms connection
                // provider. Either way the code below needs Rows and Monthly on the result.
                var report = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetSaleSummaryAsync(query).GetAwaiter().GetResult()
                    : new SylaFen.Core.Services.SalesService(new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance))
                        .GetSummary(query);

                // 상호순 정렬 — Ordinal 비교
                foreach (var src in report.Rows.OrderBy(x => (x.sangho ?? "").Trim(), StringComparer.Ordinal))
                {
                    // Every nullable amount is read as 0, so a missing value shows as a blank cell
                    // (see FmtN) and adds nothing to the totals.
                    decimal jun = src.jun ?? 0, sale = src.sale ?? 0, bp = src.bpsale ?? 0, sun = src.sunsale ?? 0;
                    decimal cash = src.slcash ?? 0, card = src.slcard ?? 0, bank = src.slbank ?? 0, kum = src.slkum ?? 0;
                    decimal halin = src.halin ?? 0, hun = src.hun ?? 0;

                    // Twelve cells in the same order as the dgv columns: code, name, then the ten
                    // amounts. Adding or moving a column here means changing the grid definition
                    // too.
                    dgv.Rows.Add(new object[]
                    {
                        (src.custcd ?? "").Trim(), (src.sangho ?? "").Trim(),
                        FmtN(jun), FmtN(sale), FmtN(bp), FmtN(sun),
                        FmtN(cash), FmtN(card), FmtN(bank), FmtN(kum),
                        FmtN(halin), FmtN(hun)
                    });

                    // Totals are added from the same zero-defaulted values that were displayed,
                    // never from formatted strings.
                    totJun += jun; totSale += sale; totBp += bp; totSun += sun;
                    totCash += cash; totCard += card; totBank += bank; totKum += kum;
                    totHalin += halin; totHun += hun;
                    // Counts the customers listed, which is shown in the status bar after the
                    // loop.
                    detailRows++;
                }

                // First summary row, the sum of the rows now on screen.
                AddHapRow("일계", totJun, totSale, totBp, totSun, totCash, totCard, totBank, totKum, totHalin, totHun,
                    Color.FromArgb(255, 245, 220));

                // 월계(VB6 Print_Month)
                var mth = report.Monthly;
                // Second summary row, taken as-is from report.Monthly rather than summed here, so
                // its values can differ from the first row.
                AddHapRow("월계", mth.jun, mth.sale, mth.bpsale, mth.sunsale, mth.slcash, mth.slcard, mth.slbank, mth.slkum, mth.halin, mth.hun,
                    Color.FromArgb(232, 240, 252));

                // For example, 1234 customers prints as "1,234", followed by the two yyyyMMdd
                // strings that were searched.
                lblStatus.Text = $"  조회 완료 — 매출처 {detailRows:#,##0}곳  /  {stYmd}~{edYmd}";
                // Shown even when no rows came back. The empty grid and a zero count in the status
                // line are the only sign of that.
                MessageBox.Show("조회 되었습니다.", Text);
            }
            catch (Exception ex)
            {
                // The exception is logged and its message shown. The grids stay in the cleared
                // state from the top of the try, possibly with some rows already added.
                ErrorLogger.Log("frmDELI001.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // These run whether or not the search succeeded, undoing the SuspendLayout calls
                // and the wait cursor set above.
                dgv.ResumeLayout();
                dgvHap.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>매출처별 1차 집계 — VB6 Cust_Sql (WJ320 × WJ030, 구분 매출처/매출입)</summary>
        private string BuildDetailSql(string buse, string car)
        {
            var sb = new StringBuilder();
            sb.Append("SELECT custcd_320, sangho_030, ");
            // 전미수 — 기초(GI~ST 이전), 매출, 반품(bpsale)
            sb.Append("  SUM(jun) AS jun, SUM(sale) AS sale, SUM(bpsale) AS bpsale, ");
            sb.Append("  SUM(sale + bpsale) AS sunsale, ");
            sb.Append("  SUM(slcash) AS slcash, SUM(slcard) AS slcard, SUM(slbank) AS slbank, SUM(slbill) AS slbill, ");
            sb.Append("  SUM(slcash + slcard + slbank + slbill) AS slkum, SUM(halin) AS halin, ");
            sb.Append("  SUM(jun + sale + bpsale - slcash - slcard - slbank - slbill - halin) AS hun ");
            sb.Append("FROM ( ");
            // 기초금
            sb.Append("  SELECT custcd_320, ");
            sb.Append("    (slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320) AS jun, ");
            sb.Append("    0 AS sale, 0 AS bpsale, 0 AS sunsale, 0 AS slcash, 0 AS slcard, 0 AS slbank, 0 AS slbill, 0 AS slkum, 0 AS halin ");
            sb.Append("  FROM WJ320 ");
            sb.Append("  WHERE saup_320 = @S AND ymd_320 >= @GI AND ymd_320 < @ST ");
            sb.Append("  UNION ALL ");
            // 매출
            sb.Append("  SELECT custcd_320, ");
            sb.Append("    0 AS jun, slhap_320 AS sale, slbphap_320 AS bpsale, (slhap_320 + slbphap_320) AS sunsale, ");
            sb.Append("    slcash_320 AS slcash, slcard_320 AS slcard, slbank_320 AS slbank, slbill_320 AS slbill, ");
            sb.Append("    (slcash_320 + slcard_320 + slbank_320 + slbill_320) AS slkum, slhalin_320 AS halin ");
            sb.Append("  FROM WJ320 ");
            sb.Append("  WHERE saup_320 = @S AND SUBSTRING(ymd_320,7,2) <> '00' AND ymd_320 >= @ST AND ymd_320 <= @ED ");
            sb.Append(") aa, WJ030 bb ");
            sb.Append("WHERE bb.saup_030 = @S AND aa.custcd_320 = bb.custcd_030 ");
            sb.Append("  AND bb.custgb_030 IN ('매출처','매출입') ");
            if (buse.Length > 0) sb.Append(" AND bb.buse_030 = @B ");
            if (car.Length > 0) sb.Append(" AND bb.car_030 = @C ");
            sb.Append("GROUP BY custcd_320, sangho_030 ");
            sb.Append("ORDER BY sangho_030 ASC");     // VB6 Case 1 (상호순)
            return sb.ToString();
        }
        /// <summary>매출처 구분(매출처/매출입) 전체의 월 합계 — VB6 Print_Month</summary>
        private MonthTotal QueryMonthTotal(string giYmd, string buse, string car)
        {
            var mth = new MonthTotal();
            string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + "01").PadLeft(8, '0');
            string edYmd = EdYmd();

            var extra = "";
            if (buse.Length > 0) extra += " AND buse_030 = @B ";
            if (car.Length > 0) extra += " AND car_030 = @C ";

            try
            {
                using var conn = DbHelper.GetMainConnection();
                var p = new { S = AppGlobals.SaupCd, GI = giYmd, ST = stYmd, ED = edYmd, B = buse, C = car };

                // 기초금
                mth.Jun = conn.ExecuteScalar<decimal?>(
                    "SELECT SUM(slhap_320 + slbphap_320 - slcash_320 - slcard_320 - slbank_320 - slbill_320 - slhalin_320) " +
                    "FROM WJ320, WJ030 WHERE saup_320 = @S AND saup_030 = @S AND ymd_320 = @GI AND custcd_320 = custcd_030 " +
                    "  AND custgb_030 IN ('매출처','매출입')" + extra, p).GetValueOrDefault();
                // 매출 / 반품
                var bp = conn.QueryFirstOrDefault<(decimal? sale, decimal? bp)>(
                    "SELECT SUM(slhap_320), SUM(slbphap_320) FROM WJ320, WJ030 " +
                    "WHERE saup_320 = @S AND saup_030 = @S AND SUBSTRING(ymd_320,7,2) <> '00' " +
                    "  AND ymd_320 >= @ST AND ymd_320 <= @ED AND custcd_320 = custcd_030 " +
                    "  AND custgb_030 IN ('매출처','매출입')" + extra, p);
                mth.Sale = bp.sale.GetValueOrDefault();
                mth.Bp = bp.bp.GetValueOrDefault();
                mth.Sun = mth.Sale + mth.Bp;
                // 수금
                var sm = conn.QueryFirstOrDefault<(decimal? cash, decimal? card, decimal? bank, decimal? bill, decimal? kum, decimal? halin)>(
                    "SELECT SUM(slcash_320), SUM(slcard_320), SUM(slbank_320), SUM(slbill_320), " +
                    "       SUM(slcash_320 + slcard_320 + slbank_320 + slbill_320), SUM(slhalin_320) " +
                    "FROM WJ320, WJ030 WHERE saup_320 = @S AND saup_030 = @S AND SUBSTRING(ymd_320,7,2) <> '00' " +
                    "  AND ymd_320 >= @ST AND ymd_320 <= @ED AND custcd_320 = custcd_030 " +
                    "  AND custgb_030 IN ('매출처','매출입')" + extra, p);
                mth.Cash = sm.cash.GetValueOrDefault(); mth.Card = sm.card.GetValueOrDefault();
                mth.Bank = sm.bank.GetValueOrDefault(); mth.Bill = sm.bill.GetValueOrDefault();
                mth.Kum = sm.kum.GetValueOrDefault(); mth.Halin = sm.halin.GetValueOrDefault();

                // 현미수 = 전미수 + 매출 + 반품 - 현금 - 카드 - 은행 - 어음 - 할인
                mth.Hun = mth.Jun + mth.Sale + mth.Bp - mth.Cash - mth.Card - mth.Bank - mth.Bill - mth.Halin;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDELI001.QueryMonthTotal", ex);
            }
            return mth;
        }

        private struct MonthTotal
        {
            public decimal Jun, Sale, Bp, Sun, Cash, Card, Bank, Bill, Kum, Halin, Hun;
        }

        private void AddHapRow(string label,
            decimal jun, decimal sale, decimal bp, decimal sun,
            decimal cash, decimal card, decimal bank, decimal kum, decimal halin, decimal hun,
            Color bg)
        {
            // Rows.Add returns the new row's index, which is used to style only that row. Its
            // eleven cells follow the dgvHap column order: label, then the ten amounts.
            int idx = dgvHap.Rows.Add(new object[]
            {
                label,
                FmtN(jun), FmtN(sale), FmtN(bp), FmtN(sun),
                FmtN(cash), FmtN(card), FmtN(bank), FmtN(kum),
                FmtN(halin), FmtN(hun)
            });
            // The row's own style wins over the grid's alternating-row color, so each summary row
            // keeps the background passed in and a bold font.
            var cs = dgvHap.Rows[idx].DefaultCellStyle;
            cs.BackColor = bg;
            cs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            cs.ForeColor = Color.Black;
        }

        // ═══════════════════════════════════════════════════════
        // 이벤트
        // ═══════════════════════════════════════════════════════
        private void btnStPick_Click(object sender, EventArgs e)
        {
            // Opens the shared date picker anchored at this button, with the three start boxes for
            // the selected date.
            SaleReportHelper.ShowDatePicker(btnStPick, txtStYY, txtStMM, txtStDD);
        }

        private void btnEdPick_Click(object sender, EventArgs e)
        {
            // Same as the start picker, but anchored at the end button and given the three end
            // boxes.
            SaleReportHelper.ShowDatePicker(btnEdPick, txtEdYY, txtEdMM, txtEdDD);
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            ProSearch();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            DoPrint();
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            DoExcel();
        }

        private void btnPrintSetup_Click(object sender, EventArgs e)
        {
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void DoPrint()
        {
            // The guard checks only the detail grid. ProSearch clears it before fetching, so a
            // failed or empty search leaves nothing to print.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("인쇄할 자료가 없습니다.", Text);
                return;
            }
            // The title matches the form caption, and the condition line describes the inputs as
            // they read now, not necessarily as they were when the grid was filled.
            GridReportHelper.PrintGrid(this, dgv, "배송부서매출집계", BuildCondStr());
        }

        private void DoExcel()
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("내보낼 자료가 없습니다.", Text);
                return;
            }
            // The export title adds the current start and end values in yyyyMMdd form, separated
            // by "~", after the report name.
            GridReportHelper.ExcelExport(this, dgv, "배송부서매출집계 " + StYmd() + "~" + EdYmd(),
                BuildCondStr());
        }

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            // Stops the Enter key press from reaching the text box once it is used to move focus.
            e.SuppressKeyPress = true;
            // Fixed tab path through the six date boxes. Enter in the last box (end day) leaves
            // the range and moves to the sales-department combo.
            TextBox[] order = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
            for (int i = 0; i < order.Length; i++)
            {
                if (sender == order[i])
                {
                    if (i + 1 < order.Length)
                    {
                        // The next box is selected in full so typing replaces its value instead of
                        // appending to it.
                        order[i + 1].Focus();
                        order[i + 1].SelectAll();
                    }
                    else
                    {
                        cboBuseCd.Focus();
                    }
                    return;
                }
            }
        }

        private void txt_Enter(object? sender, EventArgs e)
        {
            // The SelectAll is posted with BeginInvoke so it runs after the focus change finishes.
            // Otherwise the mouse click that focused the box would reset the selection to the
            // caret.
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ═══════════════════════════════════════════════════════
        // 헬퍼
        // ═══════════════════════════════════════════════════════
        private string StYmd() => txtStYY.Text.Trim().PadLeft(4, '0') + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0');
        /// <summary>
        /// Same rule as StYmd but for the end boxes: each part is trimmed and zero-padded. For
        /// example, month "3" and day "5" become "03" and "05", and an empty part becomes zeros,
        /// which IsYmd8 rejects.
        /// </summary>
        private string EdYmd() => txtEdYY.Text.Trim().PadLeft(4, '0') + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0');

        /// <summary>
        /// Built from the combos' display text, not the codes, so printouts show the full "code
        /// name" label. A blank department reads as 전체, and the search condition is included only
        /// when one is selected.
        /// </summary>
        private string BuildCondStr()
        {
            var parts = new List<string>();
            parts.Add("매출일 : " + StYmd() + " ~ " + EdYmd());
            string buse = (cboBuseCd.Text ?? "").Trim();
            parts.Add(buse.Length > 0 ? "영업부서 : " + buse : "영업부서 : 전체");
            string car = (cboCarCd.Text ?? "").Trim();
            parts.Add(car.Length > 0 ? "배송부서 : " + car : "배송부서 : 전체");
            string s = (cboSearch.Text ?? "").Trim();
            if (s.Length > 0) parts.Add("조건 : " + s);
            // The parts are joined with four spaces into a single line.
            return string.Join("    ", parts);
        }

        private static bool IsYmd8(string s)
        {
            // Requires exactly the yyyyMMdd pattern under the invariant culture, so the input must
            // be eight digits forming a real date, whatever the machine's regional settings.
            return DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);
        }

        /// <summary>
        /// Zero shows as an empty cell. Otherwise the value gets thousands separators and at most
        /// two decimals, for example 1234567.5 becomes "1,234,567.5" and 1200 becomes "1,200".
        /// </summary>
        private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        /// <summary>창 위치/크기 저장</summary>
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it on first use. Any registry error is
                // swallowed so closing or resizing the form never fails because of it.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>저장된 창 위치/크기 복원</summary>
        private void RestoreSettings()
        {
            try
            {
                // A missing key means nothing was saved yet, so the designer size is kept. A
                // single missing value falls back to the default passed to GetValue.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Conversions.ToInteger turns whatever object the registry holds into an int. If
                // the conversion throws, the catch below leaves the current bounds unchanged.
                int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500));
                int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800));
                int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 40));
                int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 40));
                // The stored size is raised to at least MinimumSize. For example, a saved width of
                // 900 opens at 1200 wide, and the stored left and top are used as-is.
                this.SetBounds(l, t, Math.Max(w, this.MinimumSize.Width), Math.Max(h, this.MinimumSize.Height));
            }
            catch { }
        }

        #region Designer

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip tsMain;
        private System.Windows.Forms.ToolStripButton btnSearch;
        private System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.ToolStripButton btnExcel;
        private System.Windows.Forms.ToolStripButton btnPrintSetup;
        private System.Windows.Forms.ToolStripButton btnClose;
        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.TextBox txtStYY;
        private System.Windows.Forms.TextBox txtStMM;
        private System.Windows.Forms.TextBox txtStDD;
        private System.Windows.Forms.TextBox txtEdYY;
        private System.Windows.Forms.TextBox txtEdMM;
        private System.Windows.Forms.TextBox txtEdDD;
        private System.Windows.Forms.Button btnStPick;
        private System.Windows.Forms.Button btnEdPick;
        private System.Windows.Forms.ComboBox cboBuseCd;
        private System.Windows.Forms.ComboBox cboCarCd;
        private System.Windows.Forms.ComboBox cboSearch;
        private System.Windows.Forms.DataGridView dgvHap;
        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Only the components container is disposed here. The base Form disposes its child
                // controls in the finally block.
                if (disposing && components != null)
                    components.Dispose();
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

        /// <summary>
        /// Designer에서 설정한 콘트롤을 정의합니다.
        /// 코드 에디터에서 이 메서드를 직접 수정하지 마세요!
        /// </summary>
        private void InitializeComponent_Impl()
        {
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.btnExcel = new System.Windows.Forms.ToolStripButton();
            this.btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.txtStYY = new System.Windows.Forms.TextBox();
            this.txtStMM = new System.Windows.Forms.TextBox();
            this.txtStDD = new System.Windows.Forms.TextBox();
            this.txtEdYY = new System.Windows.Forms.TextBox();
            this.txtEdMM = new System.Windows.Forms.TextBox();
            this.txtEdDD = new System.Windows.Forms.TextBox();
            this.btnStPick = new System.Windows.Forms.Button();
            this.btnEdPick = new System.Windows.Forms.Button();
            this.cboBuseCd = new System.Windows.Forms.ComboBox();
            this.cboCarCd = new System.Windows.Forms.ComboBox();
            this.cboSearch = new System.Windows.Forms.ComboBox();
            this.dgv = new System.Windows.Forms.DataGridView();
            this.dgvHap = new System.Windows.Forms.DataGridView();
            this.stBar = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            // Layout is held off until every control is configured and added, then resumed once at
            // the end with PerformLayout.
            this.SuspendLayout();
            //
            // 이벤트 연결
            //
            this.btnSearch.Click += btnSearch_Click;
            this.btnPrint.Click += btnPrint_Click;
            this.btnExcel.Click += btnExcel_Click;
            this.btnPrintSetup.Click += btnPrintSetup_Click;
            this.btnClose.Click += btnClose_Click;
            this.btnStPick.Click += btnStPick_Click;
            this.btnEdPick.Click += btnEdPick_Click;
            // All six date boxes share the Enter-to-advance and select-on-focus handlers, so the
            // order inside ymd_KeyDown is the only place the sequence is defined.
            foreach (TextBox tb in new[] { this.txtStYY, this.txtStMM, this.txtStDD, this.txtEdYY, this.txtEdMM, this.txtEdDD })
            {
                tb.KeyDown += ymd_KeyDown;
                tb.Enter += txt_Enter;
            }
            //
            // 폼
            //
            this.Text = "배송부서매출집계";
            this.Tag = "FRMDELI001";
            this.BackColor = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.MinimumSize = new Size(1200, 660);
            // Lets the form see key presses before the focused control does, which goes with the
            // shortcut handling in ProcessCmdKey.
            this.KeyPreview = true;
            this.Size = new Size(1500, 800);
            //
            // tsMain
            //
            this.tsMain.BackColor = Color.FromArgb(51, 68, 100);
            this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            // The custom renderer paints the toolbar in one flat color matching its BackColor,
            // instead of the default professional gradient.
            this.tsMain.Renderer = new DarkRenderer();
            SetTsBtn(this.btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(this.btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(this.btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(this.btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(this.btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            this.tsMain.Items.AddRange(new ToolStripItem[] {
                this.btnSearch, new ToolStripSeparator(), this.btnPrint, this.btnPrintSetup, this.btnExcel,
                new ToolStripSeparator(), this.btnClose });
            //
            // pnlSearch — 매출기간 ___~___ / 영업부서 / 배송부서 / 조회조건
            //
            this.pnlSearch.Dock = System.Windows.Forms.DockStyle.Top; this.pnlSearch.Height = 48; this.pnlSearch.BackColor = SaleReportHelper.PanelBg;
            SaleReportHelper.PlaceDateRangeInline(this.pnlSearch, "매출기간", 0, 1, 23,
                this.txtStYY, this.txtStMM, this.txtStDD, this.txtEdYY, this.txtEdMM, this.txtEdDD,
                this.btnStPick, this.btnEdPick);
            // DropDownList limits the combos to their listed items, so CodeOf normally finds the
            // text in its map and rarely needs the split fallback.
            this.cboBuseCd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(this.pnlSearch, "영업부서", 328, 1, 23, this.cboBuseCd, 134);
            this.cboCarCd.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(this.pnlSearch, "배송부서", 462, 1, 23, this.cboCarCd, 134);
            this.cboSearch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(this.pnlSearch, "조회조건", 596, 1, 23, this.cboSearch, 134);
            //
            // dgvHap — 일계/월계
            //
            ConfigGrid(this.dgvHap);
            // Docked at the top between the search panel and the detail grid, tall enough for the
            // header and the two summary rows.
            this.dgvHap.Dock = System.Windows.Forms.DockStyle.Top; this.dgvHap.Height = 86;
            dgvHap.Columns.Add(NewCol("구분", 90, ContentAlignment.MiddleCenter));
            dgvHap.Columns.Add(NewCol("전미수", 120, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("매출", 120, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("반품", 110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("순매출", 120, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("현금", 110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("카드", 110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("은행", 110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("수금합", 120, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("할인", 110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("현미수", 130, ContentAlignment.MiddleRight));
            // Sorting is turned off so the 일계 row always stays above the 월계 row.
            foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            //
            // dgv  (본문 그리드)
            //
            ConfigGrid(this.dgv);
            this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드", 90, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호", 220, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전미수", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("반품", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("순매출", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현금", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("카드", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("은행", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("수금합", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("할인", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현미수", 120, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // The detail grid can't be re-sorted by clicking headers either, so the order set by
            // ProSearch's ordinal name sort stays as shown.
            foreach (DataGridViewColumn c in dgv.Columns) { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }
            //
            // stBar
            //
            this.stBar.BackColor = Color.FromArgb(51, 68, 100);
            this.stBar.SizingGrip = false;
            this.lblStatus.ForeColor = Color.White;
            this.lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            this.lblStatus.AutoSize = true; this.lblStatus.Spring = true; this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(this.lblStatus);
            //
            // Dock Z 순서 (Fill → Top → Top → Top)
            //
            this.Controls.Add(this.dgv); this.Controls.Add(this.dgvHap);
            this.Controls.Add(this.pnlSearch); this.Controls.Add(this.tsMain);
            this.Controls.Add(this.stBar);
            DateInputFormatter.Attach(this.txtStYY, this.txtStMM, this.txtStDD);
            DateInputFormatter.Attach(this.txtEdYY, this.txtEdMM, this.txtEdDD);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void ConfigGrid(DataGridView g)
        {
            // Common setup for both grids: read-only, no add or delete rows, one full row selected
            // at a time, and a dark header that ignores visual styles.
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 24;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only centered and right alignments are mapped. Any other ContentAlignment value
            // becomes middle-left.
            var a = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft
            };
            // Each column carries its own cell style, so alignment and black text hold regardless
            // of the grid's defaults.
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
            };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            // AutoSize is turned off so every toolbar button gets the same fixed 110x36 size,
            // whatever its label length.
            btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White; btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        private class GroupRow
        {
            public string custcd_320 { get; set; }
            public string sangho_030 { get; set; }
            public decimal? jun { get; set; }
            public decimal? sale { get; set; }
            public decimal? bpsale { get; set; }
            public decimal? sunsale { get; set; }
            public decimal? slcash { get; set; }
            public decimal? slcard { get; set; }
            public decimal? slbank { get; set; }
            public decimal? slbill { get; set; }
            public decimal? slkum { get; set; }
            public decimal? halin { get; set; }
            public decimal? hun { get; set; }
        }

        /// <summary>
        /// A professional renderer driven by DarkColors, so the toolbar's background and border
        /// come from that color table.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        /// <summary>
        /// Begin, middle and end of the gradient and the border are all the same color, so the
        /// professional renderer draws a flat bar the same shade as the toolbar and status bar
        /// BackColor.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        #endregion
    }
}
