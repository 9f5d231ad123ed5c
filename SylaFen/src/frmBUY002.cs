/*
 * Shows per-custcd amounts in two grids. The upper grid holds detail rows, broken into subtotal
 * rows whenever busecd changes. A second grid holds one day-total row and one month-total row. On
 * load the form restores its saved bounds from the registry, fills the two department combos from
 * WJ010, and sets the period from the 1st of the current month to today. ProSearch builds a
 * LedgerQuery and gets a Buy002Result from the API client when logged in, or from the local
 * PurchaseService otherwise. Double-clicking a detail row hands the period and code to the
 * frmBUY004 MDI child.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Dapper;
using Microsoft.Win32;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>frmBUY002</summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmBUY002 : Form
    {
        // ══════════════════════════════════════════════════════════
        //  DB 연결 / 폼 공통 변수
        // ══════════════════════════════════════════════════════════
        // ── 설정 저장 키 ─────────────────────────────
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY002";
        /// <summary>
        /// Set only in Form_Shown. Form_Resize checks it, so the SetBounds call in RestoreSettings
        /// during Form_Load, which raises Resize before the form is shown, does not write the
        /// bounds straight back to the registry.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Maps each department combo item's display text ("code name") to its code. LoadCombos
        /// fills it, starting with "" mapped to "" for the no-filter entry, and GetBuseCd reads it.
        /// When two items have the same display text, only the first one's code is kept.
        /// </summary>
        private readonly Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        /// <summary>
        /// The same display-text-to-code map for the second combo. LoadCombos fills it from the
        /// WJ010 rows with gubun_010 'C', and GetCarCd reads it.
        /// </summary>
        private readonly Dictionary<string, string> _carMap  = new Dictionary<string, string>();

        // ── 팔레트/버튼 컬러 ─────────────────────────
        private readonly System.Drawing.Color TbColorSearch   = System.Drawing.Color.FromArgb(0,  100, 180);
        /// <summary>
        /// These colors, together with TbColorSearch above, become the BackColor of the toolbar
        /// buttons through SetTsBtn in InitializeComponent_Impl. The print and print-setup buttons
        /// share the same value.
        /// </summary>
        private readonly System.Drawing.Color TbColorPrint    = System.Drawing.Color.FromArgb(80, 90, 120);
        private readonly System.Drawing.Color TbColorExcel    = System.Drawing.Color.FromArgb(0,  130, 80);
        private readonly System.Drawing.Color TbColorPrintSetup = System.Drawing.Color.FromArgb(80, 90, 120);
        private readonly System.Drawing.Color TbColorClose    = System.Drawing.Color.FromArgb(180, 60,  60);

        // ══════════════════════════════════════════════════════════
        //  생성자 / 이벤트
        // ══════════════════════════════════════════════════════════
        public frmBUY002()
        {
            InitializeComponent();
            // Every control is created here, not in the empty InitializeComponent above. This call
            // therefore has to come before SumGridSync.Attach and before anything else that
            // touches dgv or dgvHap, which are null until it runs.
            InitializeComponent_Impl();
            SumGridSync.Attach(dgv, dgvHap);
            // Load, Shown, FormClosed and Resize are hooked here. The toolbar, text-box and grid
            // events are hooked instead by the control property setters at the end of the class.
            Load       += Form_Load;
            Shown      += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize     += Form_Resize;
        }

        /// <summary>
        /// Bounds are restored first, then the combos are filled, then the default period is
        /// written. Because _formShown is still false at this point, the resize caused by
        /// RestoreSettings is not saved.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            LoadCombos();
            InitDateInputs();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
        }

        /// <summary>
        /// Bounds are skipped while minimized, so the minimized position and size never become the
        /// stored bounds. The tab key passed to RemoveMenuTab is the same string assigned to Tag in
        /// InitializeComponent_Impl.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMBUY002");
        }

        /// <summary>
        /// Once the form has been shown, every resize that does not leave it minimized rewrites all
        /// four bound values in the registry.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// F6, F9 and F10 call the same methods as the Search, Print and Excel toolbar buttons, and
        /// Escape closes the form. Returning true consumes the key so the focused control never
        /// sees it. Any other key goes to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:  ProSearch();   return true;
                case Keys.F9:  GridReportHelper.PrintBuy002Report(this, dgv, dgvHap, "매입집계표", BuildPeriodStr(), BuildOptionStr()); return true;
                case Keys.F10: GridReportHelper.ExcelExportBuy002(this, dgv, dgvHap, "매입집계표", BuildPeriodStr(), BuildOptionStr()); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ══════════════════════════════════════════════════════════
        //  초기화
        // ══════════════════════════════════════════════════════════

        private void InitDateInputs()
        {
            // The default period runs from the 1st of the current month to today. For example, on
            // the 15th the start fields read the current year, the current month and 01, and the
            // end fields read the current year, the current month and 15.
            var today = DateTime.Now;
            var first = new DateTime(today.Year, today.Month, 1);
            txtStYY.Text = first.ToString("yyyy");
            txtStMM.Text = first.ToString("MM");
            // Written as a literal because the start date is always the 1st, which is the same
            // value first.ToString("dd") would give.
            txtStDD.Text = "01";
            txtEdYY.Text = today.ToString("yyyy");
            txtEdMM.Text = today.ToString("MM");
            txtEdDD.Text = today.ToString("dd");
        }

        /// <summary>
        /// Clears both combos and both maps before refilling, so calling this again does not
        /// duplicate entries. Each combo gets a blank first item meaning no filter. The rest come
        /// from WJ010 for the current AppGlobals.SaupCd: gubun_010 'P' feeds cboBuseCd and 'C'
        /// feeds cboCarCd, each ordered by code.
        /// </summary>
        private void LoadCombos()
        {
            cboBuseCd.Items.Clear();
            _buseMap.Clear();
            cboCarCd.Items.Clear();
            _carMap.Clear();

            // The blank item is added before the try block, so index 0 exists even if the database
            // query fails. GetBuseCd and GetCarCd turn it into "", and ProSearch then passes a
            // null filter.
            cboBuseCd.Items.Add("");
            _buseMap.Add("", "");
            cboCarCd.Items.Add("");
            _carMap.Add("", "");

            try
            {
            // One connection serves both queries and is disposed when the using block ends.
            using (var cn = DbHelper.GetMainConnection())
                {
                    foreach (var code in cn.Query<(string code_010, string name_010)>(
                        "SELECT code_010, name_010 FROM WJ010 " +
                        " WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }).AsList())
                    {
                        // Joins code and name with a space and trims the result. Code "10" with
                        // name "A" shows as "10 A". A null or empty name leaves just "10", because
                        // concatenating null adds nothing and Trim drops the trailing space.
                        string display = (code.code_010 + " " + code.name_010).Trim();
                        cboBuseCd.Items.Add(display);
                        // The ContainsKey guard stops Dictionary.Add from throwing on a repeated
                        // display text. The combo still lists the repeat, but both entries resolve
                        // to the first code.
                        if (!_buseMap.ContainsKey(display)) _buseMap.Add(display, code.code_010);
                    }

                    foreach (var code in cn.Query<(string code_010, string name_010)>(
                        "SELECT code_010, name_010 FROM WJ010 " +
                        " WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }).AsList())
                    {
                        string display = (code.code_010 + " " + code.name_010).Trim();
                        cboCarCd.Items.Add(display);
                        if (!_carMap.ContainsKey(display)) _carMap.Add(display, code.code_010);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged; the user sees no message. The combos keep the blank
                // item plus any rows already added before the exception, and the code below still
                // runs.
                ErrorLogger.Log("frmBUY002.LoadCombos", ex);
            }

            // Selecting index 0 makes both department filters start empty.
            cboBuseCd.SelectedIndex = 0;
            cboCarCd.SelectedIndex  = 0;
            cboSearch.Items.Clear();
            // Only two choices exist. ProSearch treats index 0 as no restriction and any other
            // index as BuyOccurredOnly = true.
            cboSearch.Items.AddRange(new object[] { "전체", "매입발생" });
            cboSearch.SelectedIndex = 0;
        }

        /// <summary>
        /// Resolves the selected department to its code in three steps. Empty text gives "". A
        /// display text found in _buseMap gives the mapped code. Any other text gives the part
        /// before the first space, for example "10 A" gives "10", or the whole text if there is no
        /// space.
        /// </summary>
        private string GetBuseCd()
        {
            string display = (cboBuseCd.Text ?? "").Trim();
            if (display.Length == 0) return "";
            string v;
            if (_buseMap.TryGetValue(display, out v)) return v;
            int pos = display.IndexOf(' ');
            return pos > 0 ? display.Substring(0, pos) : display;
        }

        /// <summary>
        /// Works the same way as GetBuseCd, but for cboCarCd and _carMap.
        /// </summary>
        private string GetCarCd()
        {
            string display = (cboCarCd.Text ?? "").Trim();
            if (display.Length == 0) return "";
            string v;
            if (_carMap.TryGetValue(display, out v)) return v;
            int pos = display.IndexOf(' ');
            return pos > 0 ? display.Substring(0, pos) : display;
        }

        // ══════════════════════════════════════════════════════════
        //  날짜 입력 공통 처리
        // ══════════════════════════════════════════════════════════
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus through the six date boxes in order, start year to end day, and
            // selects the next box's text. Enter in the last box does nothing further.
            // SuppressKeyPress keeps the Enter character from being handled by the text box
            // itself.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            TextBox[] flow = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
            for (int i = 0; i < flow.Length; i++)
            {
                if (ReferenceEquals(sender, flow[i]))
                {
                    if (i + 1 < flow.Length)
                    {
                        flow[i + 1].Focus();
                        flow[i + 1].SelectAll();
                    }
                    return;
                }
            }
        }
        /// <summary>
        /// SelectAll is queued with BeginInvoke so it runs after the Enter event and the rest of
        /// the focus change have been processed. A mouse click that gave focus would otherwise set
        /// the caret afterwards and clear the selection.
        /// </summary>
        private void txt_Enter(object sender, EventArgs e)
        {
            var tb = sender as TextBox;
            if (tb != null)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ══════════════════════════════════════════════════════════
        //  조회
        // ══════════════════════════════════════════════════════════
        private void ProSearch()
        {
            // Month and day are zero-padded to two digits and the result to 8 characters, so the
            // length check below only rejects input longer than 8. Example: "2024" + "3" + "5"
            // becomes "20240305".
            string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

            // Length is the only check made here. A year of more than four characters, or a month
            // or day of more than two, makes the string longer than 8 and is rejected. Nothing
            // else about the date is tested before the query.
            if (stYmd.Length != 8 || edYmd.Length != 8)
            {
                MessageBox.Show("일자(YYYYMMDD)를 정확히 입력하여 주십시오.", Text);
                txtStYY.Focus(); return;
            }

            // An empty code becomes a null filter in the LedgerQuery below, so it is treated as no
            // restriction rather than as a match on an empty code.
            string buseCd = GetBuseCd();
            string carCd = GetCarCd();
            string saup = AppGlobals.SaupCd;

            var q = new LedgerQuery
            {
                Saup = saup,
                StartYmd = stYmd,
                EndYmd = edYmd,
                Buse = buseCd.Length > 0 ? buseCd : null,
                Car = carCd.Length > 0 ? carCd : null,
                BuyOccurredOnly = cboSearch.SelectedIndex != 0
            };

            try
            {
                Cursor = Cursors.WaitCursor;
                // Both grids are cleared before the fetch. An empty result or an exception
                // therefore leaves no rows from the previous search.
                dgv.Rows.Clear();
                dgvHap.Rows.Clear();
                // The ten slots follow the order used by AddToSum: jun, sale, bpsale, sunsale,
                // ibcash, ibcard, ibbank, slkum, halin, hun. This matches amount columns 2–11 of
                // dgv and columns 1–10 of dgvHap.
                var sum = new decimal[10];

                // The remote call is waited on synchronously with GetAwaiter().GetResult(), so the
                // UI thread blocks until it returns. Any exception arrives unwrapped in the catch
                // below. The local path builds a fresh service and repository for each search.
                Buy002Result result = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetPurchaseSummaryAsync(q).GetAwaiter().GetResult()
                    : new PurchaseService(
                        new PurchaseRepository(WinFormsDbConnectionProvider.Instance))
                        .GetSummary(q);

                var rows = result.Rows;
                // With no rows, the status label and a message box report it, and the method
                // returns. dgvHap then gets neither a day row nor a month row, and the finally
                // block still restores the cursor.
                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // A subtotal row is written each time busecd differs from the previous row's
                // value, so rows sharing a busecd must arrive next to each other. For example,
                // busecd A, A, B produces detail A, detail A, subtotal A, detail B, subtotal B. If
                // A appears in two separate runs, it gets two subtotals.
                string prevBuse = "";
                string prevNm = "";
                var g = new decimal[10];
                foreach (BuyReportRow r in rows)
                {
                    string rBuse = (r.busecd ?? "").Trim();
                    // The length test stops a subtotal from being written before the first row,
                    // while prevBuse is still empty.
                    if (prevBuse.Length > 0 && rBuse != prevBuse)
                    {
                        AddSubtotalRow(prevNm, g);
                        // g is reset only after its subtotal row has been written, so the row that
                        // triggered the break starts the new group.
                        Array.Clear(g, 0, g.Length);
                    }
                    prevBuse = rBuse;
                    // The subtotal label uses the busenm of the last row in each group, because
                    // this value is overwritten on every row.
                    prevNm = (r.busenm ?? "").Trim();

                    // Each detail row has 12 cells: code, name and the ten amounts, matching the
                    // dgv columns. Null and zero amounts appear as blank cells through FmtN.
                    dgv.Rows.Add(
                        (r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(),
                        FmtN(r.jun), FmtN(r.sale), FmtN(r.bpsale), FmtN(r.sunsale),
                        FmtN(r.ibcash), FmtN(r.ibcard), FmtN(r.ibbank), FmtN(r.slkum), FmtN(r.halin), FmtN(r.hun));
                    // Each row adds into both the current group array and the grand total array,
                    // so the day total equals the sum of all subtotals.
                    AddToSum(g, r);
                    AddToSum(sum, r);
                }

                // Flushes the last group, which no following row can close.
                if (prevBuse.Length > 0)
                    AddSubtotalRow(prevNm, g);

                // 일계
                dgvHap.Rows.Add("일계",
                    FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), FmtN(sum[3]), FmtN(sum[4]),
                    FmtN(sum[5]), FmtN(sum[6]), FmtN(sum[7]), FmtN(sum[8]), FmtN(sum[9]));

                // Adds the month row below the day row. Its amounts come from result.Monthly
                // rather than from the rows shown in dgv.
                ProSearchHap320(result.Monthly);

                // dgv.Rows.Count includes the subtotal rows. Three detail rows in two departments,
                // for example, report 5.
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행  /  기간 {stYmd} ~ {edYmd}";
            }
            catch (Exception ex)
            {
                // An exception is logged and shown. Rows added before it stay in the grids.
                ErrorLogger.Log("frmBUY002.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs on the empty-result return and on exceptions too, so the wait cursor never
                // stays on.
                Cursor = Cursors.Default;
            }
        }

        // ── 월계 ─────────────────────────────────────────────────
        private void ProSearchHap320(BuyMonthlyTotal m)
        {
            // If m is null, reading its fields throws. The exception is logged without a message,
            // and dgvHap keeps only the day row.
            try
            {
                dgvHap.Rows.Add("월계",
                    FmtN(m.jun), FmtN(m.sale), FmtN(m.bpsale), FmtN(m.sunsale),
                    FmtN(m.ibcash), FmtN(m.ibcard),
                    FmtN(m.ibbank), FmtN(m.slkum), FmtN(m.halin),
                    FmtN(m.hun));
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmBUY002.ProSearchHap320", ex);
            }
        }

        // ── 소계 합산 ─────────────────────────────────────────────
        private void AddToSum(decimal[] arr, BuyReportRow r)
        {
            // Null amounts count as zero, so a row with some fields missing still adds its other
            // fields. Slot order must match FmtN(sum[0..9]) in ProSearch and AddSubtotalRow.
            arr[0] += r.jun ?? 0;
            arr[1] += r.sale ?? 0;
            arr[2] += r.bpsale ?? 0;
            arr[3] += r.sunsale ?? 0;
            arr[4] += r.ibcash ?? 0;
            arr[5] += r.ibcard ?? 0;
            arr[6] += r.ibbank ?? 0;
            arr[7] += r.slkum ?? 0;
            arr[8] += r.halin ?? 0;
            arr[9] += r.hun ?? 0;
        }

        // ── 소계 행 추가 ──────────────────────────────────────────
        private void AddSubtotalRow(string buseNm, decimal[] sum)
        {
            // Subtotal rows have an empty code cell and a name starting with "[". dgv_DoubleClick
            // relies on this to ignore them. Rows.Add returns the new row's index, which is used
            // for styling below.
            int r = dgv.Rows.Add("", "[소계] " + buseNm,
                FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), FmtN(sum[3]), FmtN(sum[4]),
                FmtN(sum[5]), FmtN(sum[6]), FmtN(sum[7]), FmtN(sum[8]), FmtN(sum[9]));

            // The pale blue background marks subtotal rows apart from detail rows. Their text is
            // forced to black.
            dgv.Rows[r].DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(232, 240, 252);
            dgv.Rows[r].DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
        }

        // ── 숫자 포맷 ─────────────────────────────────────────────
        private static string FmtN(decimal? v)
        {
            // Null and zero both show as blank. Other values get group separators and at most two
            // decimals, so 1234567.5 becomes "1,234,567.5" and 1000 becomes "1,000". Separators
            // follow the current culture.
            if (!v.HasValue || v.Value == 0m) return "";
            return v.Value.ToString("#,##0.##");
        }
        private static string FmtN(decimal v)
        {
            // This overload serves the decimal[] totals and works the same way: zero is blank, and
            // other values use the same format.
            if (v == 0m) return "";
            return v.ToString("#,##0.##");
        }

        private string BuildCond()
        {
            // Uses the raw, unpadded text-box and combo text, so a month typed as "3" appears as
            // "3", not "03".
            return $"[ 기간: {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text}" +
                   $" ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}" +
                   $"   영업부서: {cboBuseCd.Text}" +
                   $"   배송부서: {cboCarCd.Text}" +
                   $"   조건: {cboSearch.Text} ]";
        }

        private string BuildPeriodStr()
        {
            // Month and day are padded to two digits but the year is not, so month "3" and day "5"
            // print as "03" and "05". The result is passed as the period text to printing and
            // Excel export.
            var stY = txtStYY.Text.Trim(); var stM = txtStMM.Text.Trim().PadLeft(2, '0'); var stD = txtStDD.Text.Trim().PadLeft(2, '0');
            var edY = txtEdYY.Text.Trim(); var edM = txtEdMM.Text.Trim().PadLeft(2, '0'); var edD = txtEdDD.Text.Trim().PadLeft(2, '0');
            return $"{stY}-{stM}-{stD} ~ {edY}-{edM}-{edD}";
        }

        private string BuildOptionStr()
        {
            // A blank combo is shown as the all label, matching the no-filter meaning of the blank
            // item. The three parts are joined with four spaces and passed to printing and Excel
            // export.
            var parts = new System.Collections.Generic.List<string>();
            var buse = (cboBuseCd.Text ?? "").Trim();
            var car  = (cboCarCd.Text  ?? "").Trim();
            var srch = (cboSearch.Text ?? "").Trim();
            parts.Add("영업부서 : " + (buse.Length > 0 ? buse : "전체"));
            parts.Add("배송부서 : " + (car.Length > 0 ? car : "전체"));
            parts.Add("조회조건 : " + (srch.Length > 0 ? srch : "전체"));
            return string.Join("    ", parts);
        }

        private void dgv_DoubleClick(object sender, EventArgs e)
        {
            // Only detail rows open the second form. A blank code or a name starting with "[" (the
            // subtotal prefix) returns here, as does a form with no frmMain parent.
            if (dgv.CurrentRow == null) return;
            string code = (dgv.CurrentRow.Cells[0].Value ?? "").ToString().Trim();
            string name = (dgv.CurrentRow.Cells[1].Value ?? "").ToString().Trim();
            if (code.Length == 0 || name.StartsWith("[")) return;   // 소계 행 제외

            var mainFrm = MdiParent as frmMain; if (mainFrm == null) return;
            // After asking frmMain to open the "FRMBUY004" menu form, the loop below looks that
            // form up among the MDI children. If none is found, nothing more happens.
            mainFrm.OpenMenuForm("FRMBUY004", "매입처원장");

            frmBUY004 f04 = null;
            foreach (Form child in mainFrm.MdiChildren)
            {
                frmBUY004 c = child as frmBUY004;
                if (c == null) continue;
                // A child must be a frmBUY004 and also carry the Tag "FRMBUY004", compared
                // case-insensitively and after trimming. The first such child is used.
                if (string.Equals(((child.Tag ?? "").ToString().Trim()), "FRMBUY004", StringComparison.OrdinalIgnoreCase))
                {
                    f04 = c;
                    break;
                }
            }
            if (f04 == null) return;

            // Passes the raw date text-box values and the row's code and name. Padding is left to
            // frmBUY004.
            f04.SearchFrom(txtStYY.Text, txtStMM.Text, txtStDD.Text, txtEdYY.Text, txtEdMM.Text, txtEdDD.Text, code, name);
        }

        // ══════════════════════════════════════════════════════════
        //  버튼 이벤트
        // ══════════════════════════════════════════════════════════
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        /// <summary>
        /// Print and Excel take the same arguments as F9 and F10 in ProcessCmdKey: both grids, the
        /// form title, the padded period and the option summary.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintBuy002Report(this, dgv, dgvHap, "매입집계표", BuildPeriodStr(), BuildOptionStr());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExportBuy002(this, dgv, dgvHap, "매입집계표", BuildPeriodStr(), BuildOptionStr());
        /// <summary>
        /// The printer settings dialog is shown with this form as its owner.
        /// </summary>
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ══════════════════════════════════════════════════════════
        //  설정 저장/복원
        // ══════════════════════════════════════════════════════════
        private void SaveSettings()
        {
            // CreateSubKey opens or creates the per-user key. The four bounds are stored as DWORD
            // values. Any exception is swallowed, so a registry failure never interrupts closing
            // or resizing.
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT" , Left  , RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP"  , Top   , RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width , RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        /// <summary>
        /// If the key is missing, the 1500×800 size set in InitializeComponent_Impl is kept.
        /// Missing values fall back to the defaults shown. Width and height are raised to
        /// MinimumSize, so a stored width of 1000 becomes 1300. A value that Conversions.ToInteger
        /// cannot convert throws and leaves the bounds unchanged.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH" , 1500));
                    int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT",  800));
                    int l = Conversions.ToInteger(key.GetValue("FORM_LEFT"  ,   60));
                    int t = Conversions.ToInteger(key.GetValue("FORM_TOP"   ,   60));
                    SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
                }
            }
            catch { }
        }

        // ══════════════════════════════════════════════════════════
        //  UI 생성
        // ══════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // Each assignment goes through the property setters at the end of the class. For the
            // toolbar buttons, the six date boxes and dgv, those setters also hook the Click,
            // KeyDown/Enter and DoubleClick handlers.
            tsMain                       = new ToolStrip();
            btnSearch                    = new ToolStripButton();
            btnPrint                     = new ToolStripButton();
            btnExcel                     = new ToolStripButton();
            btnPrintSetup                = new ToolStripButton();
            btnClose                     = new ToolStripButton();
            pnlSearch                    = new Panel();
            txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
            txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
            btnStPick = new Button(); btnEdPick = new Button();
            cboBuseCd               = new ComboBox();
            cboCarCd                = new ComboBox();
            cboSearch               = new ComboBox();
            dgvHap                  = new DataGridView();
            splitter                = new Splitter();
            dgv                     = new DataGridView();
            stBar                   = new StatusStrip();
            lblStatus               = new ToolStripStatusLabel();
            // Layout stays suspended until ResumeLayout and PerformLayout at the end, so docking
            // is computed once after all controls are added.
            SuspendLayout();

            // ── Form
            Text = "매입집계표";
            // This Tag is the key Form_FormClosed passes to RemoveMenuTab.
            Tag = "FRMBUY002";
            BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            // RestoreSettings clamps restored sizes against this minimum, so it must be set before
            // Form_Load runs.
            MinimumSize = new System.Drawing.Size(1300, 700);
            KeyPreview  = true;
            Size = new System.Drawing.Size(1500, 800);

            // ── ToolStrip
            tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer          = new DarkRenderer();
            SetTsBtn(btnSearch , "조회(F6)" , Ic("S"), TbColorSearch);
            SetTsBtn(btnPrint  , "인쇄(F9)" , Ic("P"), TbColorPrint);
            SetTsBtn(btnExcel  , "엑셀(F10)", Ic("X"), TbColorExcel);
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), TbColorPrintSetup);
            SetTsBtn(btnClose  , "종료(ESC)", Ic("X"), TbColorClose);
            // The items appear in this order, which differs from the order the buttons were
            // configured above. The separators are created inline and are not kept in fields.
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch,
                new ToolStripSeparator(),
                btnPrint,
                btnPrintSetup,
                btnExcel,
                new ToolStripSeparator(),
                btnClose
            });

            // ── Search panel (single line)
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매입기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
            // With DropDownList the combo text is always one of the loaded items, which are the
            // keys GetBuseCd and GetCarCd look up in the maps.
            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
            cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);
            cboSearch.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "조회조건", 596, 1, 23, cboSearch, 134);

            // ── dgvHap 그리드 ─────────────────────────────────────
            ConfigureGrid(dgvHap, 28);
            dgvHap.Dock = DockStyle.Top;
            dgvHap.Height = 88;
            // The shaded, bold label column is followed by ten amount columns. That makes 11 cells
            // per row, matching the values passed for the day and month rows.
            dgvHap.Columns.Add(NewCol("구분", 100, ContentAlignment.MiddleCenter, true));  // 구분 컬럼
            dgvHap.Columns.Add(NewCol("전미지급", 130, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("매입"    , 130, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("반품"    , 110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("순매입"  , 140, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("현금지급", 110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("카드지급", 110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("은행지급", 110, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("지급합"  , 130, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("할인"    , 100, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("현미지급", 140, ContentAlignment.MiddleRight));

            dgvHap.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            // 정렬 비활성: 행 재배치 금지 (요약 행 포함)
            foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── Splitter
            splitter.Dock   = DockStyle.Top;
            splitter.Height = 4;
            splitter.BackColor = System.Drawing.Color.FromArgb(180, 190, 220);

            // ── Main grid
            ConfigureGrid(dgv, 30);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("코드"    ,  80, ContentAlignment.MiddleLeft ));
            dgv.Columns.Add(NewCol("상호"    , 240, ContentAlignment.MiddleLeft ));
            dgv.Columns.Add(NewCol("전미지급", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매입"    , 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("반품"    ,  90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("순매입"  , 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현금지급",  90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("카드지급",  90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("은행지급",  90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("지급합"  , 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("할인"    ,  90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현미지급", 120, ContentAlignment.MiddleRight));

            dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            // With Programmatic mode, clicking a header does not reorder rows on its own, so
            // subtotal rows stay beneath their groups.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // ── StatusBar
            stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = System.Drawing.Color.White;
            lblStatus.Font = new System.Drawing.Font("굴림", 10.0f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring makes the label take all free width in the status strip, so long status text
            // is not cut short early.
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── 추가
            Controls.Add(dgv);
            Controls.Add(splitter);
            Controls.Add(dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
            // Layout resumes without an immediate pass, and PerformLayout then applies the docking
            // once.
            ResumeLayout(false);
            PerformLayout();
        }

        // ── 그리드 공통 스타일 ────────────────────────────────────
        private void ConfigureGrid(DataGridView g, int rowH)
        {
            // Both grids become read-only, single-row, full-row-select tables. With
            // AllowUserToAddRows off, there is no blank new row, so Rows.Count and CurrentRow
            // refer only to real rows.
            g.BackgroundColor = System.Drawing.Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new System.Drawing.Font("굴림", 10.0f, FontStyle.Bold);
            g.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;

            var hStyle = g.ColumnHeadersDefaultCellStyle;
            hStyle.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            hStyle.ForeColor = System.Drawing.Color.White;
            // The header font comes from AppFontManager and replaces the grid-wide font for header
            // cells only.
            hStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
        }

        // ── 컬럼 헬퍼 ─────────────────────────────────────────────
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
        {
            // Only MiddleCenter and MiddleRight map across. Any other ContentAlignment becomes
            // MiddleLeft.
            var align2 = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case System.Drawing.ContentAlignment.MiddleCenter: align2 = DataGridViewContentAlignment.MiddleCenter; break;
                case System.Drawing.ContentAlignment.MiddleRight: align2 = DataGridViewContentAlignment.MiddleRight; break;
            }
            var style = new DataGridViewCellStyle { Alignment = align2, ForeColor = System.Drawing.Color.Black };
            if (isLabel)
            {
                style.BackColor = System.Drawing.Color.FromArgb(230, 235, 248);
                style.Font = new System.Drawing.Font("굴림", 10.0f, FontStyle.Bold);
            }
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = style,
            };
        }

        // ── 툴스트립 버튼 헬퍼 ────────────────────────────────────
        private void SetTsBtn(ToolStripButton btn, string txt, System.Drawing.Image img, System.Drawing.Color bg)
        {
            // With AutoSize turned off, every toolbar button keeps the fixed 110×36 size set
            // below, whatever its text length.
            btn.Text = txt;
            btn.Image = img;
            btn.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            btn.TextImageRelation = TextImageRelation.ImageBeforeText;
            btn.AutoSize = false;
            btn.Size = new System.Drawing.Size(110, 36);
            btn.Font = new System.Drawing.Font("굴림", 10.0f, FontStyle.Bold);
            btn.ForeColor = System.Drawing.Color.White;
            btn.BackColor = bg;
        }

        // ── 툴스트립 아이콘 생성 ─────────────────────────────────
        private System.Drawing.Image Ic(string kind)
        {
            // Draws a 16×16 white-stroke icon: "S" is a circle with a handle, and "P" is three
            // stacked rectangles. Anything else, including "X" and null, is an X cross. The
            // returned bitmap becomes the button's Image.
            var bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                using (var p = new Pen(System.Drawing.Color.White, 2f))
                {
                    switch (kind ?? "")
                    {
                        case "S": g.DrawEllipse(p, 1, 1, 9, 9); g.DrawLine(p, 9, 9, 14, 14); break;
                        case "P":
                            g.DrawRectangle(p, 3, 2, 9, 4);
                            g.DrawRectangle(p, 1, 6, 13, 6);
                            g.DrawRectangle(p, 4, 9, 7, 5);
                            break;
                        default: g.DrawLine(p, 3, 3, 12, 12); g.DrawLine(p, 12, 3, 3, 12); break;
                    }
                }
            }
            return bmp;
        }

        // ══════════════════════════════════════════════════════════
        //  컨트롤
        // ══════════════════════════════════════════════════════════
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // base.Dispose sits in finally, so it runs even if disposing components throws.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent() { }

        private System.ComponentModel.IContainer components;
        private ToolStrip      _tsMain;
        /// <summary>
        /// Each control field sits behind a property. Where the control raises events here, the
        /// property's setter moves the handler from the old control to the new one.
        /// </summary>
        private ToolStrip tsMain { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._tsMain; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._tsMain = value; } }
        private ToolStripButton _btnSearch;
        /// <summary>
        /// The setter unhooks btnSearch_Click from the previous button before hooking it to the new
        /// one, so reassigning the control never leaves two handlers attached.
        /// </summary>
        private ToolStripButton btnSearch { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnSearch; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._btnSearch != null) { this._btnSearch.Click -= new System.EventHandler(this.btnSearch_Click); } this._btnSearch = value; if (this._btnSearch != null) { this._btnSearch.Click += new System.EventHandler(this.btnSearch_Click); } } }
        private ToolStripButton _btnPrint;
        private ToolStripButton btnPrint { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnPrint; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._btnPrint != null) { this._btnPrint.Click -= new System.EventHandler(this.btnPrint_Click); } this._btnPrint = value; if (this._btnPrint != null) { this._btnPrint.Click += new System.EventHandler(this.btnPrint_Click); } } }
        private ToolStripButton _btnExcel;
        private ToolStripButton btnExcel { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnExcel; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._btnExcel != null) { this._btnExcel.Click -= new System.EventHandler(this.btnExcel_Click); } this._btnExcel = value; if (this._btnExcel != null) { this._btnExcel.Click += new System.EventHandler(this.btnExcel_Click); } } }
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton btnPrintSetup { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnPrintSetup; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._btnPrintSetup != null) { this._btnPrintSetup.Click -= new System.EventHandler(this.btnPrintSetup_Click); } this._btnPrintSetup = value; if (this._btnPrintSetup != null) { this._btnPrintSetup.Click += new System.EventHandler(this.btnPrintSetup_Click); } } }
        private ToolStripButton _btnClose;
        private ToolStripButton btnClose { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnClose; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._btnClose != null) { this._btnClose.Click -= new System.EventHandler(this.btnClose_Click); } this._btnClose = value; if (this._btnClose != null) { this._btnClose.Click += new System.EventHandler(this.btnClose_Click); } } }
        private Panel           pnlSearch;
        private TextBox _txtStYY;
        /// <summary>
        /// All six date boxes share txt_KeyDown for Enter navigation and txt_Enter for select-all
        /// on focus. These are attached when InitializeComponent_Impl assigns each box.
        /// </summary>
        private TextBox txtStYY { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._txtStYY; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._txtStYY != null) { this._txtStYY.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown); this._txtStYY.Enter -= new System.EventHandler(this.txt_Enter); } this._txtStYY = value; if (this._txtStYY != null) { this._txtStYY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown); this._txtStYY.Enter += new System.EventHandler(this.txt_Enter); } } }
        private TextBox _txtStMM;
        private TextBox txtStMM { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._txtStMM; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._txtStMM != null) { this._txtStMM.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown); this._txtStMM.Enter -= new System.EventHandler(this.txt_Enter); } this._txtStMM = value; if (this._txtStMM != null) { this._txtStMM.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown); this._txtStMM.Enter += new System.EventHandler(this.txt_Enter); } } }
        private TextBox _txtStDD;
        private TextBox txtStDD { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._txtStDD; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._txtStDD != null) { this._txtStDD.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown); this._txtStDD.Enter -= new System.EventHandler(this.txt_Enter); } this._txtStDD = value; if (this._txtStDD != null) { this._txtStDD.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown); this._txtStDD.Enter += new System.EventHandler(this.txt_Enter); } } }
        private TextBox _txtEdYY;
        private TextBox txtEdYY { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._txtEdYY; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._txtEdYY != null) { this._txtEdYY.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown); this._txtEdYY.Enter -= new System.EventHandler(this.txt_Enter); } this._txtEdYY = value; if (this._txtEdYY != null) { this._txtEdYY.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown); this._txtEdYY.Enter += new System.EventHandler(this.txt_Enter); } } }
        private TextBox _txtEdMM;
        private TextBox txtEdMM { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._txtEdMM; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._txtEdMM != null) { this._txtEdMM.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown); this._txtEdMM.Enter -= new System.EventHandler(this.txt_Enter); } this._txtEdMM = value; if (this._txtEdMM != null) { this._txtEdMM.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown); this._txtEdMM.Enter += new System.EventHandler(this.txt_Enter); } } }
        private TextBox _txtEdDD;
        private TextBox txtEdDD { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._txtEdDD; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._txtEdDD != null) { this._txtEdDD.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown); this._txtEdDD.Enter -= new System.EventHandler(this.txt_Enter); } this._txtEdDD = value; if (this._txtEdDD != null) { this._txtEdDD.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown); this._txtEdDD.Enter += new System.EventHandler(this.txt_Enter); } } }
        private Button          _btnStPick;
        /// <summary>
        /// No handlers are attached to this button in the code shown.
        /// </summary>
        private Button btnStPick { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnStPick; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._btnStPick = value; } }
        private Button          _btnEdPick;
        private Button btnEdPick { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._btnEdPick; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._btnEdPick = value; } }
        private ComboBox        _cboBuseCd;
        private ComboBox cboBuseCd { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._cboBuseCd; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._cboBuseCd = value; } }
        private ComboBox        _cboCarCd;
        private ComboBox cboCarCd { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._cboCarCd; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._cboCarCd = value; } }
        private ComboBox        _cboSearch;
        private ComboBox cboSearch { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._cboSearch; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._cboSearch = value; } }
        private DataGridView     _dgvHap;
        private DataGridView dgvHap { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._dgvHap; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { this._dgvHap = value; } }
        private DataGridView    _dgv;
        /// <summary>
        /// Assigning dgv in InitializeComponent_Impl attaches dgv_DoubleClick. No other event on
        /// the grid is wired here.
        /// </summary>
        private DataGridView dgv { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] get { return this._dgv; } [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] set { if (this._dgv != null) { this._dgv.DoubleClick -= new System.EventHandler(this.dgv_DoubleClick); } this._dgv = value; if (this._dgv != null) { this._dgv.DoubleClick += new System.EventHandler(this.dgv_DoubleClick); } } }
        private Splitter        splitter;
        private StatusStrip     stBar;
        private ToolStripStatusLabel lblStatus;
    }
}
