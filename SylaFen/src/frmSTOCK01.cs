using Dapper;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmSTOCK01 : global::System.Windows.Forms.Form
    {
        private readonly string _progId;
        private readonly string _regRoot;
        private bool _formShown;

        public frmSTOCK01(string progId = "FRMSTOCK01")
        {
            _progId  = progId;
            // progId must be at least 3 characters or Substring throws here. The default
            // "FRMSTOCK01" gives the key SOFTWARE\QUATAFEN\SETTINGS\frmSTOCK01, so the first three
            // characters of any id are replaced by "frm".
            _regRoot = @"SOFTWARE\QUATAFEN\SETTINGS\frm" + progId.Substring(3);
            InitializeComponent();
            InitializeComponent_Impl();
            Load    += Form_Load;
            Shown   += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize  += Form_Resize;
        }

        private void Form_Load(object? sender, System.EventArgs e)
        {
            // Bounds are restored before the combos and date are filled. No search runs on load.
            RestoreSettings();
            LoadCombos();
            InitDateInputs();
        }

        private void Form_Shown(object? sender, System.EventArgs e)
        {
            // Resize already fires while the constructor sets Size and while RestoreSettings calls
            // SetBounds. This flag keeps those bounds from being written back before the form is
            // first shown.
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object? sender, global::System.Windows.Forms.FormClosedEventArgs e)
        {
            // Minimized bounds are not the window's normal size and position. Saving them would
            // bring the form back at that size next time.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(_progId);
        }

        private void Form_Resize(object? sender, System.EventArgs e)
        {
            if (!_formShown || WindowState == global::System.Windows.Forms.FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref global::System.Windows.Forms.Message msg, global::System.Windows.Forms.Keys keyData)
        {
            switch (keyData)
            {
                // These keys work from any control on the form. Returning true stops further
                // handling of the key.
                case global::System.Windows.Forms.Keys.F6:  ProSearch(); return true;
                case global::System.Windows.Forms.Keys.F9:  GridReportHelper.PrintGrid(this, dgv, "일재고현황", BuildCond()); return true;
                case global::System.Windows.Forms.Keys.F10: GridReportHelper.ExcelExport(this, dgv, "일재고현황", BuildCond()); return true;
                case global::System.Windows.Forms.Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case global::System.Windows.Forms.Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ─────────────────── 초기화/날짜 ───────────────────
        private void InitDateInputs()
        {
            var now = global::System.DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        private void btnCal_Click(object? sender, System.EventArgs e)
            => SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);

        private void btnPrevDay_Click(object? sender, System.EventArgs e) => ShiftDay(-1);
        private void btnNextDay_Click(object? sender, System.EventArgs e) => ShiftDay(1);
        private void ShiftDay(int days)
        {
            // Month and day are zero-padded so "3" reads as "03". When the three boxes do not form
            // a valid date, the shift starts from today.
            if (!global::System.DateTime.TryParseExact(txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0')
                    + txtDD.Text.Trim().PadLeft(2, '0'), "yyyyMMdd",
                null, global::System.Globalization.DateTimeStyles.None, out var d))
                d = global::System.DateTime.Today;
            // AddDays rolls over month and year ends, and all three boxes are rewritten from the
            // result.
            d = d.AddDays(days);
            txtYY.Text = d.ToString("yyyy");
            txtMM.Text = d.ToString("MM");
            txtDD.Text = d.ToString("dd");
            // Moving a day always runs the search again at once.
            ProSearch();
        }

        // ─────────────────── 코드 콤보 ───────────────────
        private void LoadCombos()
        {
            // The flag keeps Items.Clear and the index changes below from running the cascading
            // cboSort handlers, which would open extra connections. The finally block resets it
            // even if a query fails.
            _loadingSort = true;
            cboCenterCd.Items.Clear(); cboCenterCd.Items.Add("전체");
            cboLot.Items.Clear(); cboLot.Items.Add("");
            cboSort1.Items.Clear(); cboSort1.Items.Add("");
            cboSort2.Items.Clear(); cboSort2.Items.Add("");
            cboSort3.Items.Clear(); cboSort3.Items.Add("");

            try
            {
                using var conn = DbHelper.GetMainConnection();
                foreach (var r in conn.Query<(string c, string n)>(
                    @"SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }))
                    cboCenterCd.Items.Add((r.c + " " + r.n).Trim());

                // Locations are always read under saup '0000', not the current AppGlobals.SaupCd.
                foreach (var r in conn.Query<(string c, string n)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='L' ORDER BY name_010"))
                    cboLot.Items.Add((r.c + " " + r.n).Trim());

                foreach (var r in conn.Query<(string c, string n)>(
                    "SELECT code_021, name_021 FROM WJ021 ORDER BY name_021 ASC"))
                    cboSort1.Items.Add((r.c + " " + r.n).Trim());
            }
            catch (global::System.Exception ex) { ErrorLogger.Log("frmSTOCK01.LoadCombos", ex); }
            finally { _loadingSort = false; }

            if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
            // These assignments run after _loadingSort is back to false, so moving cboSort1 from
            // -1 to 0 fires its handler. That handler sees a blank code and rebuilds cboSort2/3
            // with only the blank item, so the cboSort2 assignment that follows no longer changes
            // the index.
            cboLot.SelectedIndex = 0; cboSort1.SelectedIndex = 0; cboSort2.SelectedIndex = 0; cboSort3.SelectedIndex = 0;

            cboSearch.Items.Clear();
            // Items 0 and 1 are cast straight to StockSearchMode, so their order must match the
            // numeric values of the enum's first two members. Item 2, and any other index, becomes
            // StockSearchMode.All.
            cboSearch.Items.AddRange(new object[] { "전체재고", "거래재고", "전체상품" });
            cboSearch.SelectedIndex = 0;
        }

        // 콤보 항목 "코드 명칭" 형태 → 코드 부분 추출
        private static string CodeOf(global::System.Windows.Forms.ComboBox cbo)
        {
            // "전체" and the blank item both mean "no filter" and return "". Otherwise the code is
            // the text before the first space, for example "A01 본사" gives "A01". Text with no
            // space is returned whole, so codes must not contain spaces.
            var t = (cbo.Text ?? "").Trim();
            if (t == "전체") return "";
            if (t.Length == 0) return "";
            int p = t.IndexOf(' ');
            return p > 0 ? t.Substring(0, p) : t;
        }

        private void cboSort1_SelectedIndexChanged(object? sender, System.EventArgs e)
        {
            // This guard also stops the cboSort2 handler from firing when this method resets
            // cboSort2's index below.
            if (_loadingSort) return;
            _loadingSort = true;
            try
            {
                cboSort2.Items.Clear(); cboSort2.Items.Add("");
                cboSort3.Items.Clear(); cboSort3.Items.Add("");
                string s1 = CodeOf(cboSort1);
                if (s1.Length > 0)
                {
                    using var conn = DbHelper.GetMainConnection();
                    foreach (var r in conn.Query<(string c, string n)>(
                        "SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@SP AND sort_022=@S ORDER BY name_022 ASC",
                        new { SP = AppGlobals.SaupCd, S = s1 }))
                        cboSort2.Items.Add((r.c + " " + r.n).Trim());
                }
                // Resetting both lower levels to the blank item stops a stale middle or low
                // category from surviving a change to the upper one.
                cboSort2.SelectedIndex = 0; cboSort3.SelectedIndex = 0;
            }
            catch (global::System.Exception ex) { ErrorLogger.Log("frmSTOCK01.cboSort1", ex); }
            finally { _loadingSort = false; }
        }

        private void cboSort2_SelectedIndexChanged(object? sender, System.EventArgs e)
        {
            if (_loadingSort) return;
            _loadingSort = true;
            try
            {
                cboSort3.Items.Clear(); cboSort3.Items.Add("");
                string s1 = CodeOf(cboSort1), s2 = CodeOf(cboSort2);
                // Low categories are loaded only when both upper codes are set. Otherwise cboSort3
                // keeps just the blank item.
                if (s1.Length > 0 && s2.Length > 0)
                {
                    using var conn = DbHelper.GetMainConnection();
                    foreach (var r in conn.Query<(string c, string n)>(
                        @"SELECT code_023, name_023 FROM WJ023 WHERE saup_023=@S AND sort1_023=@S1 AND sort2_023=@S2 ORDER BY code_023 ASC",
                        new { S = AppGlobals.SaupCd, S1 = s1, S2 = s2 }))
                        cboSort3.Items.Add((r.c + " " + r.n).Trim());
                }
                cboSort3.SelectedIndex = 0;
            }
            catch (global::System.Exception ex) { ErrorLogger.Log("frmSTOCK01.cboSort2", ex); }
            finally { _loadingSort = false; }
        }

        // ─────────────────── 품명검색 ───────────────────
        private void txtStJpNm_KeyDown(object? sender, global::System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case global::System.Windows.Forms.Keys.Enter:
                    // SuppressKeyPress stops the Enter keystroke from reaching the text box as
                    // input.
                    e.SuppressKeyPress = true; DoJpSearchSt(); break;
                case global::System.Windows.Forms.Keys.F1:
                    e.SuppressKeyPress = true; e.Handled = true; DoJpSearchSt(); break;
            }
        }

        private void txtStJpNm_TextChanged(object? sender, System.EventArgs e)
        {
            // Any edit to the name drops the chosen code, so a code only reaches the search after
            // a pick. For the same reason, DoJpSearchSt must set the name before the code, because
            // setting the name fires this handler and clears the code.
            txtStJpCd.Text = "";
        }

        private void DoJpSearchSt()
        {
            string name = (txtStJpNm.Text ?? "").Trim();
            // A blank name skips the picker and searches all products.
            if (name.Length == 0) { ProSearch(); return; }
            try
            {
                var r = JepumSearchHelper.Search(name, "", "", "", "", "", this);
                // A null result leaves no code and returns focus to the name with its text
                // selected for retyping.
                if (r == null) { txtStJpCd.Text = ""; txtStJpNm.Focus(); txtStJpNm.SelectAll(); return; }
                txtStJpNm.Text = r.JpNm;
                txtStJpCd.Text = r.JpCd;
                ProSearch();
            }
            catch (global::System.Exception ex) { ErrorLogger.Log("frmSTOCK01.DoJpSearchSt", ex); }
        }

        // ─────────────────── 키 네비게이션 ───────────────────
        private void ymd_KeyDown(object? sender, global::System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode != global::System.Windows.Forms.Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            if (sender == txtDD) cboCenterCd.Focus();
        }

        private void txt_Enter(object? sender, System.EventArgs e)
        {
            // SelectAll is deferred until focus handling finishes. A click that gave the box focus
            // would otherwise move the caret and undo the selection.
            if (sender is global::System.Windows.Forms.TextBox tb) BeginInvoke(new System.Action(() => tb.SelectAll()));
        }

        private void cboCenterCd_KeyDown(object? sender, global::System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == global::System.Windows.Forms.Keys.Enter) { e.SuppressKeyPress = true; txtStJpNm.Focus(); }
        }

        private void cbo_KeyDown(object? sender, global::System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == global::System.Windows.Forms.Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); }
        }

        // ─────────────────── 조회 ───────────────────
        private void ProSearch()
        {
            // Each part is trimmed and zero-padded before joining. PadLeft(8) only affects a short
            // year, so "24"+"03"+"05" becomes "00240305". A year longer than four digits makes the
            // string longer than 8, and then startYmd is left equal to ymd.
            string ymd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');                    // 0. 재고일
            // VB6 GlStkEaL_YMD: 첨부터 재고일 속 '일'만 00 (YYYYMM00) — 월초 이월재고
            string startYmd = ymd.Length == 8 ? ymd[..6] + "00" : ymd;
            // Clearing the code here makes a blank name search all products, even when an earlier
            // pick left a code behind.
            if (txtStJpNm.Text.Trim().Length == 0) txtStJpCd.Text = "";

            string centerCd = CodeOf(cboCenterCd);                      // 1. 물류센터(전체 공란)
            string lot      = CodeOf(cboLot);                           // 2. 위치
            string s1 = CodeOf(cboSort1), s2 = CodeOf(cboSort2), s3 = CodeOf(cboSort3); // 13. 사업장별 분류
            string stCd = txtStJpCd.Text.Trim();
            // The start and end codes are the same, so the range is either one product or, when
            // blank, unrestricted.
            string edCd = stCd;
            string stNm = "";
            string edNm = "";
            if (edNm.Length == 0) edNm = "희희희희";

            try
            {
                Cursor = global::System.Windows.Forms.Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                int rowCnt = 0;
                decimal grandAmt = 0;

                // ───── SPEC_StockDailSel: 재고계산 SSP 로직을 WebAPI 로 이행 ─────
                var q = new SylaFen.Core.Models.StockQuery
                {
                    Saup = AppGlobals.SaupCd,
                    AsOfYmd = ymd,
                    PeriodStartYmd = startYmd,
                    Center = centerCd, StartJpCd = stCd, EndJpCd = edCd,
                    StartJpNm = stNm, EndJpNm = edNm, Sort1 = s1, Sort2 = s2, Sort3 = s3,
                    Lot = lot,
                    Mode = cboSearch.SelectedIndex is 0 or 1 ? (SylaFen.Core.Models.StockSearchMode)cboSearch.SelectedIndex
                                                              : SylaFen.Core.Models.StockSearchMode.All
                };
                // ApiServer 연결이면 Web API, 아니면 직접 DB (WinFormsDbConnectionProvider)
                System.Collections.Generic.IReadOnlyList<SylaFen.Core.Models.StockRow> rows;
                if (QuatafenApiClient.Instance.IsLoggedIn)
                {
                    // This blocks the UI thread until the API answers. GetResult rethrows the
                    // original exception rather than an AggregateException, so the catch below
                    // sees the real error.
                    var res = QuatafenApiClient.Instance.GetStockAsync(q).GetAwaiter().GetResult();
                    rows = res.Rows;
                }
                else
                {
                    // Without a logged-in API client, a repository and service are built for each
                    // search on the local DB connection.
                    var repo = new SylaFen.Core.Data.StockRepository(WinFormsDbConnectionProvider.Instance);
                    var svc  = new SylaFen.Core.Services.StockService(repo);
                    rows = svc.GetStock(q).Rows;
                }
                foreach (var s in rows)
                {
                    // 수량 셀 옆 박스/낱개 분할용 계수 — '가상입수' 가 있으면 그걸, 0/1 이면 1
                    decimal boxEa = s.cnt > 0 ? s.cnt!.Value : 1m;

                    // A null amount counts as 0 both in the cell and in the grand total.
                    decimal orAmt = s.eaamt ?? 0;

                    // The cell order must match the 16 columns added in InitializeComponent_Impl
                    // (위치 … 재고금액). The box and each cells are not part of this call; FillBoxEa
                    // fills them next.
                    int di = dgv.Rows.Add(
                        (s.lotnm ?? "").Trim(), (s.jpcd ?? "").Trim(), (s.jpnm ?? "").Trim(),
                        (s.unit ?? "").Trim(), (s.danwi ?? "").Trim(),
                        FmtN(boxEa),
                        QtyTxt(s.eajun ?? 0), QtyTxt(s.eaibgo ?? 0), QtyTxt(s.eamvibgo ?? 0),
                        QtyTxt(s.eaibbp ?? 0), QtyTxt(s.easale ?? 0), QtyTxt(s.easlbp ?? 0),
                        QtyTxt(s.eamvchulgo ?? 0), QtyTxt(s.easilsa ?? 0), QtyTxt(s.eahun ?? 0),
                        orAmt.ToString("#,##0.##"));
                    // The nine totals go in the same order as the column indices passed to
                    // SetupBoxEaColumns (6 to 14). FillBoxEa pairs them by position only.
                    FillBoxEa(dgv.Rows[di], boxEa,
                        s.eajun ?? 0, s.eaibgo ?? 0, s.eamvibgo ?? 0, s.eaibbp ?? 0,
                        s.easale ?? 0, s.easlbp ?? 0, s.eamvchulgo ?? 0, s.easilsa ?? 0, s.eahun ?? 0);
                    grandAmt += orAmt;
                    rowCnt++;
                }

                txtHapAmt.Text = grandAmt.ToString("#,##0.##");
                lblStatus.Text = $"  조회 완료 — {rowCnt:#,##0}건   /   조회일 {ymd}";
                if (rowCnt == 0) global::System.Windows.Forms.MessageBox.Show("조회 데이타가 없습니다.", Text, global::System.Windows.Forms.MessageBoxButtons.OK, global::System.Windows.Forms.MessageBoxIcon.Information);
            }
            catch (global::System.Exception ex)
            {
                ErrorLogger.Log("frmSTOCK01.ProSearch", ex);
                global::System.Windows.Forms.MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { dgv.ResumeLayout(); Cursor = global::System.Windows.Forms.Cursors.Default; }
        }

        // ================================================================
        //  그리드 인쇄/엑셀 조건 문자열
        // ================================================================
        // Grid View Pos (설정 > ERP관리 > 그리드 조정): 박스/낱개 열 분리 여부
        private static bool StockBoxDisp => AppSetting.StockBoxDisp();

        private static string QtyTxt(decimal tot) => NumBlank(tot);
        /// <summary>
        /// Zero quantities show as blank cells. Other values keep at most two decimals, for example
        /// 1234.5 becomes "1,234.5".
        /// </summary>
        private static string NumBlank(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        // 총수량 tot → 박스(cnt 입수 단위) + 낱개 분해 (나머지는 낱개)
        private static void SplitBoxEa(decimal tot, decimal cnt, out decimal box, out decimal ea)
        {
            // A pack count of zero, negative or missing is treated as 1. With a count of 1,
            // everything goes to each and the box is 0. For example, tot 25 and cnt 12 give box 2
            // and each 1. tot -25 gives box -2 and each -1. The split runs on the absolute value,
            // so the box and each parts always share the sign of the total.
            if (cnt <= 0) cnt = 1;
            if (cnt == 1) { box = 0; ea = tot; return; }
            decimal a = System.Math.Abs(tot);
            // Truncate keeps fractional pack counts working: tot 5 with cnt 2.5 gives box 2 and
            // each 0.
            box = System.Math.Truncate(a / cnt);
            ea  = a - box * cnt;
            if (tot < 0) { box = -box; ea = -ea; }
        }

        private int[] _qtyCols;
        private int[] _boxCol;
        private int[] _eaCol;
        private bool _loadingSort;

        private void SetupBoxEaColumns(params int[] qtyCols)
        {
            _qtyCols = qtyCols;
            _boxCol = null;
            _eaCol = null;
            // The setting is read once, while the form is built. Changing it takes effect only in
            // a newly opened form, and while it is off _boxCol and _eaCol stay null.
            if (!StockBoxDisp) return;

            _boxCol = new int[qtyCols.Length];
            _eaCol = new int[qtyCols.Length];
            for (int k = 0; k < qtyCols.Length; k++)
            {
                var qc = dgv.Columns[qtyCols[k]];
                string h = (qc.HeaderText ?? "").Trim();
                // Each split column is 14 px narrower than its total, but never below 58. A
                // 70-wide total gives 58 and an 82-wide one gives 68.
                int w = global::System.Math.Max(58, qc.Width - 14);
                var cb = NewCol(h + " 박스", w, global::System.Drawing.ContentAlignment.MiddleRight); cb.SortMode = global::System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
                var ce = NewCol(h + " 낱개", w, global::System.Drawing.ContentAlignment.MiddleRight); ce.SortMode = global::System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
                // Columns.Add returns the new index and appends after the 16 base columns. With
                // nine quantity columns, pair k lands at 16+2k (box) and 17+2k (each), for indices
                // 16 to 33.
                _boxCol[k] = dgv.Columns.Add(cb);
                _eaCol[k]  = dgv.Columns.Add(ce);
            }
            // 박스/낱개 열을 끝에 붙인 뒤 원래 위치로 이동 (VB6 fgrStock 과 동일)
            for (int k = 0; k < qtyCols.Length; k++)
            {
                var qc = dgv.Columns[qtyCols[k]];
                // DisplayIndex is read fresh on every pass, because each earlier move shifts the
                // display positions of the columns after it. Putting the box column at di pushes
                // the total to di+1, then the each column at di+1 pushes it to di+2.
                int di = qc.DisplayIndex;
                GridColumnChooser.SetSystemHidden(qc, true);
                dgv.Columns[_boxCol[k]].DisplayIndex = di;
                dgv.Columns[_eaCol[k]].DisplayIndex  = di + 1;
            }
            // 상단 그룹 헤더 ("박스 / 낱개" 병합셀)
            ApplyGridGroupHeader();
            // The header is applied a second time after Shown, deferred through BeginInvoke, so it
            // is built against the grid's final layout.
            Shown += (_, __) => BeginInvoke(new System.Action(ApplyGridGroupHeader));
        }

        private void ApplyGridGroupHeader()
        {
            // This does nothing when the box and each split is off.
            if (_boxCol == null || _qtyCols == null) return;
            try
            {
                var groups = new System.Collections.Generic.List<(string, int[])>();
                var sub = new System.Collections.Generic.Dictionary<int, string>();
                for (int k = 0; k < _qtyCols.Length; k++)
                {
                    groups.Add(((dgv.Columns[_qtyCols[k]].HeaderText ?? "").Trim(), new[] { _boxCol[k], _eaCol[k] }));
                    sub[_boxCol[k]] = "박스"; sub[_eaCol[k]] = "낱개";
                }
                GridGroupHeader.Attach(dgv, groups, sub);
            }
            catch (global::System.Exception ex) { ErrorLogger.Log("frmSTOCK01.ApplyGridGroupHeader", ex); }
        }

        // row 의 박스/낱개 셀을 cnt 입수 단위로 채움
        private void FillBoxEa(global::System.Windows.Forms.DataGridViewRow row, decimal cnt, params decimal[] tots)
        {
            if (_boxCol == null) return;
            // The loop stops at the shorter of the two lists, so any extra totals are ignored.
            for (int k = 0; k < tots.Length && k < _boxCol.Length; k++)
            {
                SplitBoxEa(tots[k], cnt, out decimal box, out decimal ea);
                row.Cells[_boxCol[k]].Value = NumBlank(box);
                row.Cells[_eaCol[k]].Value  = NumBlank(ea);
            }
        }

        private static string FmtN(decimal v) => v.ToString("#,##0.##");
        private string BuildCond()
        {
            // The raw box text is used without padding, so the condition shows the date exactly as
            // typed.
            string cond = $"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
            string cen = (cboCenterCd.Text ?? "").Trim(); if (cen.Length > 0) cond += "    물류센터 : " + cen;
            string loc = (cboLot.Text ?? "").Trim();      if (loc.Length > 0) cond += "    위치 : " + loc;
            string sch = (cboSearch.Text ?? "").Trim();   if (sch.Length > 0) cond += "    조회조건 : " + sch;
            string nm  = (txtStJpNm.Text ?? "").Trim();   if (nm.Length > 0) cond += "    상품 : " + nm;
            return cond;
        }

        // ================================================================
        //  툴바
        // ================================================================
        private void btnSearch_Click(object? sender, System.EventArgs e) => ProSearch();
        private void btnPrint_Click(object? sender, System.EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "일재고현황", BuildCond());
        private void btnExcel_Click(object? sender, System.EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "일재고현황", BuildCond());
        private void btnPrintSetup_Click(object? sender, System.EventArgs e) => SylaFen.AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, System.EventArgs e) => Close();

        // ================================================================
        //  설정 저장/복원
        // ================================================================
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey creates the key if it is missing. Any registry failure is ignored
                // so that closing or resizing the form never fails.
                using var key = global::Microsoft.Win32.Registry.CurrentUser.CreateSubKey(_regRoot);
                if (key == null) return;
                key.SetValue("FORM_LEFT",   Left,   global::Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    Top,    global::Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  Width,  global::Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, global::Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // A missing key on first run keeps the designer Size of 1500x820. The
                // 50/50/1380/800 defaults apply only when the key exists but a value is missing.
                using var key = global::Microsoft.Win32.Registry.CurrentUser.OpenSubKey(_regRoot);
                if (key == null) return;
                // Width and height are raised to at least MinimumSize (1280x680). A value that
                // cannot be converted throws, and the catch leaves the bounds as they were.
                SetBounds(
                    System.Convert.ToInt32(key.GetValue("FORM_LEFT",   50)),
                    System.Convert.ToInt32(key.GetValue("FORM_TOP",    50)),
                    System.Math.Max(System.Convert.ToInt32(key.GetValue("FORM_WIDTH",  1380)), MinimumSize.Width),
                    System.Math.Max(System.Convert.ToInt32(key.GetValue("FORM_HEIGHT",  800)), MinimumSize.Height));
            }
            catch { }
        }

        // =======================================================
        // * 폼 컨트롤 배치
        // =======================================================
        private void InitializeComponent_Impl()
        {
            tsMain = new global::System.Windows.Forms.ToolStrip();
            btnSearch = new global::System.Windows.Forms.ToolStripButton();
            btnPrint = new global::System.Windows.Forms.ToolStripButton();
            btnExcel = new global::System.Windows.Forms.ToolStripButton();
            btnPrintSetup = new global::System.Windows.Forms.ToolStripButton();
            btnClose = new global::System.Windows.Forms.ToolStripButton();
            pnlSearch = new global::System.Windows.Forms.Panel();
            txtYY = new global::System.Windows.Forms.TextBox();
            txtMM = new global::System.Windows.Forms.TextBox();
            txtDD = new global::System.Windows.Forms.TextBox();
            btnCal = new global::System.Windows.Forms.Button();
            cboCenterCd = new global::System.Windows.Forms.ComboBox();
            cboLot = new global::System.Windows.Forms.ComboBox();
            cboSearch = new global::System.Windows.Forms.ComboBox();
            btnPrevDay = new global::System.Windows.Forms.Button();
            btnNextDay = new global::System.Windows.Forms.Button();
            cboSort1 = new global::System.Windows.Forms.ComboBox();
            cboSort2 = new global::System.Windows.Forms.ComboBox();
            cboSort3 = new global::System.Windows.Forms.ComboBox();
            txtStJpNm = new global::System.Windows.Forms.TextBox();
            txtStJpCd = new global::System.Windows.Forms.TextBox();
            txtHapAmt = new global::System.Windows.Forms.TextBox();
            dgv = new global::System.Windows.Forms.DataGridView();
            stBar = new global::System.Windows.Forms.StatusStrip();
            lblStatus = new global::System.Windows.Forms.ToolStripStatusLabel();

            // ── 이벤트 연결 ──
            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            txtYY.KeyDown += ymd_KeyDown; txtYY.Enter += txt_Enter;
            txtMM.KeyDown += ymd_KeyDown; txtMM.Enter += txt_Enter;
            txtDD.KeyDown += ymd_KeyDown; txtDD.Enter += txt_Enter;
            btnCal.Click += btnCal_Click;
            cboCenterCd.KeyDown += cboCenterCd_KeyDown;
            cboLot.KeyDown += cbo_KeyDown;
            cboSearch.KeyDown += cbo_KeyDown;
            btnPrevDay.Click += btnPrevDay_Click;
            btnNextDay.Click += btnNextDay_Click;
            cboSort1.SelectedIndexChanged += cboSort1_SelectedIndexChanged;
            cboSort2.SelectedIndexChanged += cboSort2_SelectedIndexChanged;
            txtStJpNm.KeyDown += txtStJpNm_KeyDown;
            txtStJpNm.TextChanged += txtStJpNm_TextChanged;
            txtStJpNm.Enter += txt_Enter;

            SuspendLayout();

            Text = "일재고현황";
            Tag = _progId;
            BackColor = global::System.Drawing.Color.FromArgb(240, 242, 248);
            // Layout uses fixed pixel coordinates with no DPI scaling, so the SetBounds values
            // below are literal pixels.
            AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.None;
            MinimumSize = new global::System.Drawing.Size(1280, 680);
            KeyPreview = true;
            Size = new global::System.Drawing.Size(1500, 820);

            // ── 툴바 ──
            tsMain.BackColor = global::System.Drawing.Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = global::System.Windows.Forms.ToolStripGripStyle.Hidden;
            tsMain.ShowItemToolTips = false;
            tsMain.ImageScalingSize = new global::System.Drawing.Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch,    "조회(F6)", Ic("V"), global::System.Drawing.Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,     "인쇄(F9)", Ic("P"), global::System.Drawing.Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,     "엑셀(F10)", Ic("X"), global::System.Drawing.Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), global::System.Drawing.Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), global::System.Drawing.Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
                btnSearch, new global::System.Windows.Forms.ToolStripSeparator(),
                btnPrint, btnExcel, new global::System.Windows.Forms.ToolStripSeparator(),
                btnPrintSetup, btnClose });

            // ── 조건 패널 (VB6: fraPrnSel Top 90 Height 840) ──
            pnlSearch.Dock = global::System.Windows.Forms.DockStyle.Top;
            pnlSearch.Height = 96;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 조회일 (VB6: 조회일 Left 10 Top 15 Width 1710)
            AddHdr(pnlSearch, "조회일", 2, 1, w: 152);
            StyleNum(txtYY, 2, 48, 23);
            StyleNum(txtMM, 50, 34, 23);
            StyleNum(txtDD, 84, 34, 23);
            txtYY.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Center;
            txtMM.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Center;
            txtDD.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Center;
            btnCal.SetBounds(120, 23, 34, 24);
            btnCal.Text = "📅"; btnCal.Font = new global::System.Drawing.Font("Segoe UI Symbol", 10f);
            btnCal.FlatAppearance.BorderSize = 0; btnCal.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            btnCal.BackColor = global::System.Drawing.Color.FromArgb(60, 80, 120); btnCal.ForeColor = global::System.Drawing.Color.White;
            btnCal.TabStop = false;
            pnlSearch.Controls.AddRange(new global::System.Windows.Forms.Control[] { txtYY, txtMM, txtDD, btnCal });

            // 물류센터 (VB6: Left 166)
            AddHdr(pnlSearch, "물류센터", 154, 1, w: 150);
            StyleCbo(cboCenterCd, 154, 150, 23);
            // 위치 (VB6: Left 320)
            AddHdr(pnlSearch, "위치", 304, 1, w: 160);
            StyleCbo(cboLot, 304, 160, 23);
            // 조회조건 (VB6: Left 480)
            AddHdr(pnlSearch, "조회조건", 464, 1, w: 110);
            StyleCbo(cboSearch, 464, 110, 23);
            // 일자이동 (VB6: Left 589)
            AddHdr(pnlSearch, "일자이동", 574, 1, w: 152);
            btnPrevDay.SetBounds(574, 23, 76, 24); btnPrevDay.Text = "◀ 이전일";
            btnNextDay.SetBounds(650, 23, 76, 24); btnNextDay.Text = "이후일 ▶";
            foreach (var b in new[] { btnPrevDay, btnNextDay })
            { b.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat; b.BackColor = global::System.Drawing.Color.FromArgb(60, 80, 120); b.ForeColor = global::System.Drawing.Color.White; b.TabStop = false; b.Font = new global::System.Drawing.Font("굴림", 9f, global::System.Drawing.FontStyle.Bold); }
            pnlSearch.Controls.AddRange(new global::System.Windows.Forms.Control[] { cboCenterCd, cboLot, cboSearch, btnPrevDay, btnNextDay });

            // 1행: 대분류/중분류/소분류/품명 (VB6: Top 40 → 58기준정렬 Top 58-9=49, 레이블도 49)
            int r2T = 58 - 9;
            AddHdr(pnlSearch, "대분류", 2, r2T, w: 130);
            StyleCbo(cboSort1, 2, 130, r2T + 22);
            AddHdr(pnlSearch, "중분류", 132, r2T, w: 130);
            StyleCbo(cboSort2, 132, 130, r2T + 22);
            AddHdr(pnlSearch, "소분류", 262, r2T, w: 130);
            StyleCbo(cboSort3, 262, 130, r2T + 22);
            AddHdr(pnlSearch, "품명", 392, r2T, w: 240);
            StyleTb(txtStJpNm, 392, 170, r2T + 22);
            // The code box is filled only by the product picker.
            StyleTb(txtStJpCd, 562, 70, r2T + 22); txtStJpCd.ReadOnly = true; txtStJpCd.TabStop = false;
            txtStJpNm.ImeMode = global::System.Windows.Forms.ImeMode.Hangul;
            // 재고금액 합계
            AddHdr(pnlSearch, "재고금액합", 632, r2T, w: 110);
            StyleNum(txtHapAmt, 632, 110, r2T + 22);
            txtHapAmt.ReadOnly = true; txtHapAmt.BackColor = global::System.Drawing.Color.FromArgb(255, 244, 214);

            pnlSearch.Controls.AddRange(new global::System.Windows.Forms.Control[] { cboSort1, cboSort2, cboSort3, txtStJpNm, txtStJpCd, txtHapAmt });

            // ── 그리드 ── (VB6: fraList Top 90+3=93, Height=21x* → 그리드만 26행으로 조금 확대)
            ConfigGrid(dgv, rowH: 26);
            dgv.Dock = global::System.Windows.Forms.DockStyle.Fill;
            dgv.Columns.Add(NewCol("위치", 88));
            dgv.Columns.Add(NewCol("품번", 70));
            dgv.Columns.Add(NewCol("품명", 220, global::System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 92, global::System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 58, global::System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("입수", 46, global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("전재고", 78, global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매입", 70, global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이동입고", 70, global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매입반품", 70, global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출", 70, global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출반품", 70, global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이동출고", 70, global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("조정", 70, global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현재고", 82, global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("재고금액", 92, global::System.Drawing.ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = global::System.Drawing.Color.Black;
            foreach (global::System.Windows.Forms.DataGridViewColumn c in dgv.Columns) c.SortMode = global::System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 전재고/매입/이동입고/매입반품/매출/매출반품/이동출고/조정/현재고 → 박스·낱개
            SetupBoxEaColumns(6, 7, 8, 9, 10, 11, 12, 13, 14);

            // ── 상태바 ──
            stBar.BackColor = global::System.Drawing.Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = global::System.Drawing.Color.White;
            lblStatus.Font = new global::System.Drawing.Font("굴림", 10f, global::System.Drawing.FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking follows the reverse of add order. stBar and tsMain, added last, take the
            // bottom and top edges first, pnlSearch sits under the toolbar, and dgv, added first,
            // fills whatever is left.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            ResumeLayout(false);
            PerformLayout();
        }

        private static readonly global::System.Drawing.Font _lblFont = new global::System.Drawing.Font("굴림", 9f, global::System.Drawing.FontStyle.Bold);
        private static readonly global::System.Drawing.Font _tbFont  = new global::System.Drawing.Font("굴림", 10f, global::System.Drawing.FontStyle.Bold);
        private void AddLbl(global::System.Windows.Forms.Control parent, string text, int x, int y)
        {
            var lbl = new global::System.Windows.Forms.Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = global::System.Drawing.Color.FromArgb(50, 60, 80), TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = global::System.Drawing.Color.FromArgb(214, 219, 227), BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, global::System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }
        private void AddHdr(global::System.Windows.Forms.Control parent, string text, int x, int y, int w)
        {
            var lbl = new global::System.Windows.Forms.Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = global::System.Drawing.Color.FromArgb(50, 60, 80),
                TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = global::System.Drawing.Color.FromArgb(214, 219, 227), BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }
        private static void StyleTb(global::System.Windows.Forms.TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
            tb.BackColor = global::System.Drawing.Color.White;
        }
        private static void StyleNum(global::System.Windows.Forms.TextBox tb, int x, int w, int y)
        { StyleTb(tb, x, w, y); tb.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Right; }
        private static void StyleCbo(global::System.Windows.Forms.ComboBox cbo, int x, int w, int y)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = global::System.Windows.Forms.ComboBoxStyle.DropDownList;
        }
        private static void StylePick(global::System.Windows.Forms.Button b, int x, int y)
        {
            b.SetBounds(x, y, 30, 24);
            b.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            b.BackColor = global::System.Drawing.Color.FromArgb(60, 80, 120);
            b.ForeColor = global::System.Drawing.Color.White;
            b.TabStop = false;
        }

        private void ConfigGrid(global::System.Windows.Forms.DataGridView g, int rowH)
        {
            g.BackgroundColor = global::System.Drawing.Color.White;
            g.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = global::System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new global::System.Drawing.Font("굴림", 10f, global::System.Drawing.FontStyle.Bold);
            g.GridColor = global::System.Drawing.Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = global::System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = global::System.Drawing.Color.FromArgb(51, 68, 100);
            h.ForeColor = global::System.Drawing.Color.White;
            h.Font = AppFontManager.GridRowFont(global::System.Drawing.FontStyle.Bold);
            h.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = global::System.Drawing.Color.White;
        }

        private global::System.Windows.Forms.DataGridViewTextBoxColumn NewCol(string text, int width,
            global::System.Drawing.ContentAlignment align = global::System.Drawing.ContentAlignment.MiddleLeft)
        {
            // Only right and center alignment are mapped; every other ContentAlignment falls back
            // to MiddleLeft.
            var dv = align switch
            {
                global::System.Drawing.ContentAlignment.MiddleRight  => global::System.Windows.Forms.DataGridViewContentAlignment.MiddleRight,
                global::System.Drawing.ContentAlignment.MiddleCenter => global::System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter,
                _ => global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft
            };
            return new global::System.Windows.Forms.DataGridViewTextBoxColumn { HeaderText = text, Width = width,
                DefaultCellStyle = new global::System.Windows.Forms.DataGridViewCellStyle { Alignment = dv, ForeColor = global::System.Drawing.Color.Black } };
        }

        private static void SetTsBtn(global::System.Windows.Forms.ToolStripButton b, string txt,
            global::System.Drawing.Image icon, global::System.Drawing.Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new global::System.Drawing.Size(110, 32);
            b.Image = icon; b.ImageAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            b.TextAlign = global::System.Drawing.ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = global::System.Drawing.Color.White;
            b.Font = new global::System.Drawing.Font("굴림", 10f, global::System.Drawing.FontStyle.Bold);
            b.Padding = new global::System.Windows.Forms.Padding(4, 0, 8, 0);
        }

        private static global::System.Drawing.Image Ic(string letter)
        {
            // 20x20 matches tsMain.ImageScalingSize, so the icon is drawn at its own size without
            // scaling.
            var bmp = new global::System.Drawing.Bitmap(20, 20);
            using var g = global::System.Drawing.Graphics.FromImage(bmp);
            g.SmoothingMode = global::System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = global::System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new global::System.Drawing.Font("굴림", 10f, global::System.Drawing.FontStyle.Bold);
            using var sf = new global::System.Drawing.StringFormat { Alignment = global::System.Drawing.StringAlignment.Center, LineAlignment = global::System.Drawing.StringAlignment.Center };
            g.DrawString(letter, f, global::System.Drawing.Brushes.White, new global::System.Drawing.RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        private class DailyRow
        {
            public string? lotnm { get; set; }
            public string? jpcd { get; set; }
            public string? jpnm { get; set; }
            public string? unit { get; set; }
            public string? danwi { get; set; }
            public decimal? cnt { get; set; }
            public decimal? eajun { get; set; }
            public decimal? eaibgo { get; set; }
            public decimal? eamvibgo { get; set; }
            public decimal? eaibbp { get; set; }
            public decimal? easale { get; set; }
            public decimal? easlbp { get; set; }
            public decimal? eamvchulgo { get; set; }
            public decimal? easilsa { get; set; }
            public decimal? eahun { get; set; }
            public decimal? eaamt { get; set; }
         }

        private sealed class DarkRenderer : global::System.Windows.Forms.ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private sealed class DarkColors : global::System.Windows.Forms.ProfessionalColorTable
        {
            /// <summary>
            /// Giving every gradient stop and the border the same color draws the toolbar as one
            /// flat band.
            /// </summary>
            public override global::System.Drawing.Color ToolStripGradientBegin => global::System.Drawing.Color.FromArgb(51, 68, 100);
            public override global::System.Drawing.Color ToolStripGradientMiddle => global::System.Drawing.Color.FromArgb(51, 68, 100);
            public override global::System.Drawing.Color ToolStripGradientEnd => global::System.Drawing.Color.FromArgb(51, 68, 100);
            public override global::System.Drawing.Color ToolStripBorder => global::System.Drawing.Color.FromArgb(51, 68, 100);
        }

        // Controls
        private global::System.ComponentModel.IContainer components;
        private global::System.Windows.Forms.ToolStrip tsMain;
        private global::System.Windows.Forms.ToolStripButton btnSearch;
        private global::System.Windows.Forms.ToolStripButton btnPrint;

        private global::System.Windows.Forms.ToolStripButton btnExcel;
        private global::System.Windows.Forms.ToolStripButton btnPrintSetup;
        private global::System.Windows.Forms.ToolStripButton btnClose;
        private global::System.Windows.Forms.Panel pnlSearch;
        private global::System.Windows.Forms.TextBox txtYY;
        private global::System.Windows.Forms.TextBox txtMM;
        private global::System.Windows.Forms.TextBox txtDD;

        private global::System.Windows.Forms.Button btnCal;
        private global::System.Windows.Forms.ComboBox cboCenterCd;
        private global::System.Windows.Forms.ComboBox cboLot;
        private global::System.Windows.Forms.ComboBox cboSearch;
        private global::System.Windows.Forms.Button btnPrevDay;
        private global::System.Windows.Forms.Button btnNextDay;
        private global::System.Windows.Forms.ComboBox cboSort1;
        private global::System.Windows.Forms.ComboBox cboSort2;
        private global::System.Windows.Forms.ComboBox cboSort3;
        private global::System.Windows.Forms.TextBox txtStJpNm;
        private global::System.Windows.Forms.TextBox txtStJpCd;
        private global::System.Windows.Forms.TextBox txtHapAmt;
        private global::System.Windows.Forms.DataGridView dgv;
        private global::System.Windows.Forms.StatusStrip stBar;
        private global::System.Windows.Forms.ToolStripStatusLabel lblStatus;

        [global::System.Diagnostics.DebuggerNonUserCode()]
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
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

    }
}
