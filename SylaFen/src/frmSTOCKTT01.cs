using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    [DesignerGenerated()]
    public class frmSTOCKTT01 : Form
    {
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSTOCKTT01";
        private bool _formShown;
        private bool _loadingSort;
        private int[] _qtyCols;
        private int[] _boxCol;
        private int[] _eaCol;

        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtYY;
        private TextBox txtMM;
        private TextBox txtDD;
        private Button btnCal;
        private ComboBox cboCenterCd;
        private ComboBox cboLot;
        private ComboBox cboSearch;
        private Button btnPrevDay;
        private Button btnNextDay;
        private ComboBox cboSort1;
        private ComboBox cboSort2;
        private ComboBox cboSort3;
        private TextBox txtStJpNm;
        private TextBox txtStJpCd;
        private TextBox txtHapAmt;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// These fonts are shared by every instance of the form and are never disposed with a
        /// single form.
        /// </summary>
        private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
        private static readonly System.Drawing.Font _tbFont = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);

        public frmSTOCKTT01()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            LoadCombos();
            InitDateInputs();
        }
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized, so the minimized position and size never
            // become the restored bounds.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMSTOCKTT01");
        }
        private void Form_Resize(object sender, EventArgs e)
        {
            // Resize events fired during Load, including the SetBounds in RestoreSettings, are not
            // written back before the form is shown.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // KeyPreview is on, so these keys work whatever control has focus. Returning true
            // keeps the key from reaching that control. keyData includes modifiers, so Ctrl+F6 and
            // similar combinations fall through to the base.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "일재고현황", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "일재고현황", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDateInputs()
        {
            var d = DateTime.Now;
            txtYY.Text = d.ToString("yyyy");
            txtMM.Text = d.ToString("MM");
            txtDD.Text = d.ToString("dd");
        }
        private void btnCal_Click(object sender, EventArgs e)
        {
            SylaFen.SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        private void btnPrevDay_Click(object sender, EventArgs e) { ShiftDay(-1); }
        private void btnNextDay_Click(object sender, EventArgs e) { ShiftDay(1); }
        private void ShiftDay(int days)
        {
            // If the three fields do not form a valid yyyyMMdd date, for example when the year has
            // only two digits, the shift starts from today. After the shift, the search runs right
            // away.
            if (!DateTime.TryParseExact(
                    txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0'),
                    "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out DateTime d))
                d = DateTime.Today;
            d = d.AddDays(days);
            txtYY.Text = d.ToString("yyyy");
            txtMM.Text = d.ToString("MM");
            txtDD.Text = d.ToString("dd");
            ProSearch();
        }

        // ── 콤보박스 로드 ──────────────────────────────
        private void LoadCombos()
        {
            // This stops the sort handlers from reloading child combos while the lists are being
            // rebuilt. The blank first items, and "전체" for the center, become "" through CodeOf,
            // which means no filter. If a query fails, the combos keep only these first items.
            _loadingSort = true;
            cboCenterCd.Items.Clear(); cboCenterCd.Items.Add("전체");
            cboLot.Items.Clear(); cboLot.Items.Add("");
            cboSort1.Items.Clear(); cboSort1.Items.Add("");
            cboSort2.Items.Clear(); cboSort2.Items.Add("");
            cboSort3.Items.Clear(); cboSort3.Items.Add("");
            try
            {
                using var c = DbHelper.GetMainConnection();
                // 물류센터
                foreach (var r in c.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }))
                    cboCenterCd.Items.Add((r.code + " " + r.name).Trim());
                // 로케이션: WJ010 Gubun_010='L' saup_010='0000'
                foreach (var r in c.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='L' ORDER BY name_010"))
                    cboLot.Items.Add((r.code + " " + r.name).Trim());
                // 대분류: 루트
                foreach (var r in c.Query<(string code, string name)>(
                    "SELECT code_021, name_021 FROM WJ021 ORDER BY name_021 ASC"))
                    cboSort1.Items.Add((r.code + " " + r.name).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT01.LoadCombos", ex); }
            finally { _loadingSort = false; }
            // _loadingSort has already been cleared, so setting cboSort1 to its blank item runs
            // cboSort1_SelectedIndexChanged. With the blank item selected, that handler leaves
            // cboSort2 and cboSort3 holding only their blank entries.
            if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
            cboLot.SelectedIndex = 0; cboSort1.SelectedIndex = 0; cboSort2.SelectedIndex = 0; cboSort3.SelectedIndex = 0;
            cboSearch.Items.Clear();
            cboSearch.Items.AddRange(new object[] { "전체재고", "거래재고", "전체상품" });
            cboSearch.SelectedIndex = 0;
        }

        // 콤보 "코드 명" 에서 코드만 추출
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t == "전체") return "";
            if (t.Length == 0) return "";
            int sp = t.IndexOf(' ');
            return sp > 0 ? t.Substring(0, sp) : t;
        }

        private void cboSort1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingSort) return;
            // Setting cboSort2.SelectedIndex below would otherwise run
            // cboSort2_SelectedIndexChanged and query a second time. Choosing a new top-level
            // category always resets the middle and lower levels.
            _loadingSort = true;
            try
            {
                cboSort2.Items.Clear(); cboSort2.Items.Add("");
                cboSort3.Items.Clear(); cboSort3.Items.Add("");
                string s1 = CodeOf(cboSort1);
                if (s1.Length > 0)
                {
                    using var c = DbHelper.GetMainConnection();
                    foreach (var r in c.Query<(string code, string name)>(
                        "SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@SP AND sort_022=@S ORDER BY name_022 ASC",
                        new { SP = AppGlobals.SaupCd, S = s1 }))
                        cboSort2.Items.Add((r.code + " " + r.name).Trim());
                }
                cboSort2.SelectedIndex = 0; cboSort3.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT01.cboSort1", ex); }
            finally { _loadingSort = false; }
        }
        private void cboSort2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingSort) return;
            _loadingSort = true;
            try
            {
                cboSort3.Items.Clear(); cboSort3.Items.Add("");
                string s1 = CodeOf(cboSort1), s2 = CodeOf(cboSort2);
                // The lower-level list is loaded only when both parent codes are chosen. Otherwise
                // it holds only the blank entry.
                if (s1.Length > 0 && s2.Length > 0)
                {
                    using var c = DbHelper.GetMainConnection();
                    foreach (var r in c.Query<(string code, string name)>(
                        "SELECT code_023, name_023 FROM WJ023 WHERE saup_023=@S AND sort1_023=@S1 AND sort2_023=@S2 ORDER BY code_023 ASC",
                        new { S = AppGlobals.SaupCd, S1 = s1, S2 = s2 }))
                        cboSort3.Items.Add((r.code + " " + r.name).Trim());
                }
                cboSort3.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT01.cboSort2", ex); }
            finally { _loadingSort = false; }
        }

        // 품명: Enter/F1 검색(JepumSearchHelper) → 코드 한 건
        private void txtStJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    e.SuppressKeyPress = true;
                    DoJpSearchSt();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true; e.Handled = true;
                    DoJpSearchSt();
                    break;
            }
        }
        private void txtStJpNm_TextChanged(object sender, EventArgs e)
        {
            // Any edit to the product name drops the previously picked code, so a stale code is
            // never used as a filter.
            txtStJpCd.Text = "";
        }
        private void DoJpSearchSt()
        {
            string nm = (txtStJpNm.Text ?? "").Trim();
            // An empty name runs the search with no product filter. A null result from the helper
            // clears the code and returns focus to the name field for another try.
            if (nm.Length == 0) { ProSearch(); return; }
            try
            {
                var r = JepumSearchHelper.Search(nm, "", "", "", "", "", this, false);
                if (r == null) { txtStJpCd.Text = ""; txtStJpNm.Focus(); txtStJpNm.SelectAll(); return; }
                // The name is set before the code on purpose: setting txtStJpNm.Text fires
                // txtStJpNm_TextChanged, which blanks txtStJpCd, so the code has to be written
                // afterwards or the picked code would be wiped.
                txtStJpNm.Text = r.JpNm; txtStJpCd.Text = r.JpCd;
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT01.DoJpSearchSt", ex); }
        }

        // 날짜 Enter 자동이동
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // SuppressKeyPress stops the Enter key from being handled further. The fields advance
            // in the order year, month, day, then center.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            if (sender == txtDD) cboCenterCd.Focus();
        }
        // 포커스 시 전체 선택
        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is deferred because a mouse click that gives focus would otherwise move
            // the caret after Enter and undo the selection.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }
        // 물류센터 Enter → 품명으로 이동
        private void cboCenterCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            txtStJpNm.Focus();
        }
        // 콤보 Enter → 조회
        private void cbo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            ProSearch();
        }

        // ── 조회 ─────────────────────────────────────
        private void ProSearch()
        {
            // Month and day are padded to two digits before the date is joined. For example, YYYY
            // with "3" and "7" gives "YYYY0307", and periodStart becomes "YYYY0300". If the joined
            // text is longer than 8 characters, periodStart is the full text unchanged.
            string asOf = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string periodStart = asOf.Length == 8 ? asOf.Substring(0, 6) + "00" : asOf;
            // 품명칸이 비면 코드도 비움
            if (txtStJpNm.Text.Trim().Length == 0) txtStJpCd.Text = "";
            string center = CodeOf(cboCenterCd), lot = CodeOf(cboLot);
            string s1 = CodeOf(cboSort1), s2 = CodeOf(cboSort2), s3 = CodeOf(cboSort3);
            string st = txtStJpCd.Text.Trim();
            string ed = st;            // 코드 한 건이면 동일
            string nmS = ""; string nmE = "";   // 이름칸은 비움(JepumSearchHelper 가 코드로 채움)
            if (nmE.Length == 0) nmE = "희희희희";

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The rows are cleared before the query runs. If it fails, the grid stays empty
                // while txtHapAmt and lblStatus keep the values from the previous search.
                dgv.Rows.Clear();
                int cnt = 0; decimal hap = 0;
                var q = new SylaFen.Core.Models.StockQuery
                {
                    Saup = AppGlobals.SaupCd, AsOfYmd = asOf, PeriodStartYmd = periodStart,
                    Center = center, StartJpCd = st, EndJpCd = ed, StartJpNm = nmS, EndJpNm = nmE,
                    Sort1 = s1, Sort2 = s2, Sort3 = s3, Lot = lot,
                    Mode = cboSearch.SelectedIndex == 1
                        ? SylaFen.Core.Models.StockSearchMode.Transaction
                        : cboSearch.SelectedIndex == 0
                            ? SylaFen.Core.Models.StockSearchMode.FullStock
                            : SylaFen.Core.Models.StockSearchMode.AllProducts
                };

                // 조회 SQL·집계는 SylaFen.Core.Services.StockService
                // (UI 는 표시 모델 → 셀만 담당).
                System.Collections.Generic.IReadOnlyList<
                    SylaFen.Core.Models.StockRow> rows;
                // Without an API login the stock is read from the database through StockService.
                // With a login the same query goes to the server and this call blocks until the
                // server replies.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                {
                    rows = new SylaFen.Core.Services.StockService(
                        new SylaFen.Core.Data.StockRepository(
                            WinFormsDbConnectionProvider.Instance)).GetStock(q).Rows;
                }
                else
                {
                    // API 모드 — 서버 호출.
                    var res = QuatafenApiClient.Instance
                        .GetStockAsync(q).GetAwaiter().GetResult();
                    rows = res.Rows;
                }

                foreach (var r in rows)
                {
                    decimal cntBox = r.cnt ?? 0;
                    // When the pack size is missing or at or below 0, it is treated as 1. The 입수
                    // column then shows 1, and SplitBoxEa puts the whole quantity under 낱개.
                    if (cntBox <= 0) cntBox = 1;   // 입수 미등록/0 이하 → 1
                    decimal amt1 = r.eaamt ?? 0;     // 재고금액
                    // Values are given in column order 0 to 15, from 위치 through 재고금액.
                    int li = dgv.Rows.Add(
                        (r.lotnm          ?? "").Trim(),
                        (r.jpcd           ?? "").Trim(),
                        (r.jpnm           ?? "").Trim(),
                        (r.unit           ?? "").Trim(),
                        (r.danwi          ?? "").Trim(),
                        FmtN(cntBox),
                        QtyTxt(r.eajun      ?? 0),
                        QtyTxt(r.eaibgo     ?? 0),
                        QtyTxt(r.eamvibgo   ?? 0),
                        QtyTxt(r.eaibbp     ?? 0),
                        QtyTxt(r.easale     ?? 0),
                        QtyTxt(r.easlbp     ?? 0),
                        QtyTxt(r.eamvchulgo ?? 0),
                        QtyTxt(r.easilsa    ?? 0),
                        QtyTxt(r.eahun      ?? 0),
                        amt1.ToString("#,##0.##"));
                    // The nine quantities must stay in the same order as the column indexes passed
                    // to SetupBoxEaColumns (6 to 14), because FillBoxEa pairs the i-th value with
                    // the i-th box/each column pair.
                    FillBoxEa(dgv.Rows[li], cntBox,
                        r.eajun      ?? 0, r.eaibgo     ?? 0, r.eamvibgo   ?? 0, r.eaibbp     ?? 0,
                        r.easale     ?? 0, r.easlbp     ?? 0, r.eamvchulgo ?? 0, r.easilsa    ?? 0,
                        r.eahun      ?? 0);
                    // hap sums the stock amounts of all displayed rows, with a null amount counted
                    // as 0.
                    hap += amt1; cnt++;
                }
                txtHapAmt.Text = hap.ToString("#,##0.##");
                lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건   /   조회일 {asOf}";
                if (cnt == 0) MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSTOCKTT01.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        // ── 박스/낱개 분리 표시 (AppSetting.StockBoxDisp 연동) ──
        // 토글 OFF: 기존 단일 숫자열 그대로.
        // 토글 ON : 각 수량열을 숨기고 그 자리에 "박스"/"낱개" 두 열을 표시(박스=몫, 낱개=나머지).
        private static bool StockBoxDisp => AppSetting.StockBoxDisp();

        /// <summary>
        /// A zero quantity is shown as an empty cell. Other values use "#,##0.##", so 1234.5 shows
        /// as "1,234.5".
        /// </summary>
        private static string QtyTxt(decimal tot) => NumBlank(tot); // 수량칸: 0 → 빈칸
        private static string NumBlank(decimal v) => v == 0 ? "" : v.ToString("#,##0.##"); // 0 생략

        // 수량 → 박스/낱개 (Math.Truncate + cnt 나머지)
        private static void SplitBoxEa(decimal tot, decimal cnt, out decimal box, out decimal ea)
        {
            if (cnt <= 0) cnt = 1;                 // 입수 미등록/0 → 1
            if (cnt == 1) { box = 0; ea = tot; return; }
            decimal a = Math.Abs(tot);
            box = Math.Truncate(a / cnt);
            ea  = a - (box * cnt);
            if (tot < 0) { box = -box; ea = -ea; }
        }
        // 토글에 따라 박스/낱개 열을 구성. _qtyCols = 수량열 인덱스들.
        private void SetupBoxEaColumns(params int[] qtyCols)
        {
            _qtyCols = qtyCols;
            _boxCol = null; _eaCol = null;
            if (!StockBoxDisp) return;

            _boxCol = new int[qtyCols.Length];
            _eaCol  = new int[qtyCols.Length];
            for (int i = 0; i < qtyCols.Length; i++)
            {
                var src = dgv.Columns[qtyCols[i]];
                string hdr = (src.HeaderText ?? "").Trim();
                // The new columns are 14 pixels narrower than the source column but never narrower
                // than 58. For example, a width of 70 gives 58 and a width of 82 gives 68.
                int w = Math.Max(58, src.Width - 14);
                var cb = NewCol(hdr + " 박스", w, ContentAlignment.MiddleRight);
                var ce = NewCol(hdr + " 낱개", w, ContentAlignment.MiddleRight);
                cb.SortMode = DataGridViewColumnSortMode.NotSortable;
                ce.SortMode = DataGridViewColumnSortMode.NotSortable;
                // New columns are appended at the end, so indexes 0 to 15 used by Rows.Add keep
                // pointing at the original columns.
                _boxCol[i] = dgv.Columns.Add(cb);
                _eaCol[i]  = dgv.Columns.Add(ce);
            }
            // 숨김은 인덱스(셀값·헤더텍스트) 그대로 유지, 화면 이동만 다음 위치로.
            for (int i = 0; i < qtyCols.Length; i++)
            {
                var hid = dgv.Columns[qtyCols[i]];
                // The hidden column stays at its collection index, so its cells are still filled
                // and its header text can still be read. Only its on-screen slot is given to the
                // box column, and the each column goes right after it.
                int at = hid.DisplayIndex;
                GridColumnChooser.SetSystemHidden(hid, true);
                dgv.Columns[_boxCol[i]].DisplayIndex = at;
                dgv.Columns[_eaCol[i]].DisplayIndex  = at + 1;
            }
            ApplyGridGroupHeader();
            // 폼 표시 후 그룹 헤더 다시 적용
            Shown += (s, e) => BeginInvoke(new Action(ApplyGridGroupHeader));
        }

        // 그룹 헤더(위:수량, 아래:박스/낱개) — 수량열별로 하나의 연결 셀
        private void ApplyGridGroupHeader()
        {
            if (_boxCol == null || _qtyCols == null) return;
            try
            {
                var groups = new System.Collections.Generic.List<(string, int[])>();
                var gmap = new System.Collections.Generic.Dictionary<int, string>();
                for (int i = 0; i < _qtyCols.Length; i++)
                {
                    groups.Add(((dgv.Columns[_qtyCols[i]].HeaderText ?? "").Trim(),
                                new[] { _boxCol[i], _eaCol[i] }));
                    gmap[_boxCol[i]] = "박스";
                    gmap[_eaCol[i]]  = "낱개";
                }
                GridGroupHeader.Attach(dgv, groups, gmap);
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT01.ApplyGridGroupHeader", ex); }
        }
        // 현재 셀값(tot)을 박스/낱개로 분해해 새 열에 표시
        private void FillBoxEa(System.Windows.Forms.DataGridViewRow row, decimal cnt, params decimal[] tots)
        {
            if (_boxCol == null) return;
            // Values beyond the number of box/each pairs are ignored.
            for (int i = 0; i < tots.Length && i < _boxCol.Length; i++)
            {
                SplitBoxEa(tots[i], cnt, out decimal b, out decimal ea);
                row.Cells[_boxCol[i]].Value = NumBlank(b);
                row.Cells[_eaCol[i]].Value  = NumBlank(ea);
            }
        }
        private static string FmtN(decimal v) => v.ToString("#,##0.##");

        private string BuildCond()
        {
            string cond = $"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
            string ct = (cboCenterCd.Text ?? "").Trim(); if (ct.Length > 0) cond += "    물류센터 : " + ct;
            string lc = (cboLot.Text ?? "").Trim(); if (lc.Length > 0) cond += "    위치 : " + lc;
            string sm = (cboSearch.Text ?? "").Trim(); if (sm.Length > 0) cond += "    조회조건 : " + sm;
            string jp = (txtStJpNm.Text ?? "").Trim(); if (jp.Length > 0) cond += "    상품 : " + jp;
            return cond;
        }

        // ── 툴바/버튼 핸들러 ────────────────────────────
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "일재고현황", BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "일재고현황", BuildCond());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ── 폼 위치/크기 레지스트리 저장·복원 ──────────────
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey creates the key when it is missing. Registry errors are swallowed
                // so that resizing or closing the form never fails.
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
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Missing values fall back to the defaults. Width and height are raised to
                // MinimumSize, but left and top are used as stored. A non-numeric stored value
                // throws, and the form keeps its built-in size.
                SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 50)),
                          Conversions.ToInteger(key.GetValue("FORM_TOP", 50)),
                          Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1380)), MinimumSize.Width),
                          Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
            }
            catch { }
        }

        // ══════════════════════════════════════════════
        // UI 초기화
        // ══════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip(); btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox(); btnCal = new Button();
            cboCenterCd = new ComboBox(); cboLot = new ComboBox(); cboSearch = new ComboBox();
            btnPrevDay = new Button(); btnNextDay = new Button();
            cboSort1 = new ComboBox(); cboSort2 = new ComboBox(); cboSort3 = new ComboBox();
            txtStJpNm = new TextBox(); txtStJpCd = new TextBox(); txtHapAmt = new TextBox();
            dgv = new DataGridView(); stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

            // 이벤트 연결
            btnSearch.Click += btnSearch_Click; btnPrint.Click += btnPrint_Click; btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click; btnClose.Click += btnClose_Click;
            foreach (TextBox t in new[] { txtYY, txtMM, txtDD })
            { t.KeyDown += ymd_KeyDown; t.Enter += txt_Enter; }
            btnCal.Click += btnCal_Click;
            cboCenterCd.KeyDown += cboCenterCd_KeyDown;
            cboLot.KeyDown += cbo_KeyDown; cboSearch.KeyDown += cbo_KeyDown;
            btnPrevDay.Click += btnPrevDay_Click; btnNextDay.Click += btnNextDay_Click;
            cboSort1.SelectedIndexChanged += cboSort1_SelectedIndexChanged;
            cboSort2.SelectedIndexChanged += cboSort2_SelectedIndexChanged;
            txtStJpNm.KeyDown += txtStJpNm_KeyDown; txtStJpNm.TextChanged += txtStJpNm_TextChanged; txtStJpNm.Enter += txt_Enter;
            SuspendLayout();

            // Form
            this.Text = "일재고현황";
            Tag = "FRMSTOCKTT01";
            BackColor = Color.FromArgb(240, 242, 248);
            // All positions are fixed pixel values and are not scaled for DPI.
            AutoScaleMode = AutoScaleMode.None;
            // RestoreSettings also uses this minimum size to limit the restored size.
            MinimumSize = new Size(1280, 680);
            KeyPreview = true;
            Size = new Size(1500, 820);

            // 툴바 (검색 / 인쇄 / 엑셀 / 설정 / 종료)
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ShowItemToolTips = false;
            tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

            // ── 검색 패널 ──
            // 1줄 : 조회일 / 물류센터 / 위치 / 조회조건 / 이전일 / 이후일
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 96;
            pnlSearch.BackColor = SylaFen.SaleReportHelper.PanelBg;
            AddHdr(pnlSearch, "조회일", 2, 1, 162);
            StyleNum(txtYY, 2, 54, 23); StyleNum(txtMM, 56, 36, 23); StyleNum(txtDD, 92, 36, 23);
            txtYY.TextAlign = HorizontalAlignment.Center; txtMM.TextAlign = HorizontalAlignment.Center; txtDD.TextAlign = HorizontalAlignment.Center;
            btnCal.SetBounds(128, 23, 36, 24);
            btnCal.Text = "📅"; btnCal.Font = new System.Drawing.Font("Segoe UI Symbol", 10f);
            btnCal.FlatAppearance.BorderSize = 0; btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White; btnCal.TabStop = false;
            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal });
            AddHdr(pnlSearch, "물류센터", 164, 1, 150); StyleCbo(cboCenterCd, 164, 150, 23);
            AddHdr(pnlSearch, "위치", 314, 1, 160); StyleCbo(cboLot, 314, 160, 23);
            AddHdr(pnlSearch, "조회조건", 474, 1, 110); StyleCbo(cboSearch, 474, 110, 23);
            btnPrevDay.SetBounds(588, 23, 76, 24); btnPrevDay.Text = "◀ 이전일";
            btnNextDay.SetBounds(668, 23, 76, 24); btnNextDay.Text = "이후일 ▶";
            foreach (Button b in new[] { btnPrevDay, btnNextDay })
            { b.FlatStyle = FlatStyle.Flat; b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White; b.TabStop = false; b.Font = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold); }
            pnlSearch.Controls.AddRange(new Control[] { cboCenterCd, cboLot, cboSearch, btnPrevDay, btnNextDay });
            // 2줄 : 대/중/소분류 + 품명 + 품명코드
            AddHdr(pnlSearch, "대분류", 2, 49, 130); StyleCbo(cboSort1, 2, 130, 71);
            AddHdr(pnlSearch, "중분류", 132, 49, 130); StyleCbo(cboSort2, 132, 130, 71);
            AddHdr(pnlSearch, "소분류", 262, 49, 130); StyleCbo(cboSort3, 262, 130, 71);
            // txtStJpCd is read-only and is filled only from a search result.
            AddHdr(pnlSearch, "품명", 392, 49, 240); StyleTb(txtStJpNm, 392, 170, 71); StyleTb(txtStJpCd, 562, 70, 71); txtStJpCd.ReadOnly = true; txtStJpCd.TabStop = false;
            txtStJpNm.ImeMode = ImeMode.Hangul;
            // 재고금액합 (우측 정렬)
            AddHdr(pnlSearch, "재고금액합", 632, 49, 110); StyleNum(txtHapAmt, 632, 110, 71);
            txtHapAmt.ReadOnly = true; txtHapAmt.BackColor = Color.FromArgb(255, 244, 214);
            pnlSearch.Controls.AddRange(new Control[] { cboSort1, cboSort2, cboSort3, txtStJpNm, txtStJpCd, txtHapAmt });

            // 그리드 — 전부 읽기 전용
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("위치", 88, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 220, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 92, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 58, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("입수", 46, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("전재고", 78, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매입", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이동입고", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매입반품", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출반품", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("이동출고", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("조정", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현재고", 82, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("재고금액", 92, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;   // 그리드 값(품번/품명/수량…) 검은 글씨
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 박스/낱개 분리 (AppSetting.StockBoxDisp): 수량열 인덱스 6~14, 토글 ON 시 숨기고 박스/낱개 표시
            SetupBoxEaColumns(6, 7, 8, 9, 10, 11, 12, 13, 14);

            // Status bar
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking follows z-order in reverse of the order controls are added. stBar and tsMain
            // dock first, pnlSearch sits under tsMain, and dgv, added first, fills the space that
            // remains.
            Controls.Add(dgv); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);
            // 날짜 칸 입력 형식 처리
            SylaFen.DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            ResumeLayout(false); PerformLayout();
        }

        // ── 헬퍼 ──────────────────────────────────
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }
        // 필드 위 항목명 밴드 — 가운데 정렬
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }
        private static void StyleTb(TextBox tb, int x, int w, int y)
        { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; }
        private static void StyleNum(TextBox tb, int x, int w, int y)
        { StyleTb(tb, x, w, y); tb.TextAlign = HorizontalAlignment.Right; }
        private static void StyleCbo(ComboBox cbo, int x, int w, int y)
        { cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont; cbo.DropDownStyle = ComboBoxStyle.DropDownList; }
        private static void StylePick(Button b, int x, int y)
        { b.SetBounds(x, y, 30, 24); b.FlatStyle = FlatStyle.Flat; b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White; b.TabStop = false; }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;   // 전부 읽기 전용
            g.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hdr = g.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = Color.FromArgb(51, 68, 100);
            hdr.ForeColor = Color.White;
            hdr.Font = global::SylaFen.AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var c = new DataGridViewTextBoxColumn();
            // Any alignment other than MiddleCenter or MiddleRight becomes MiddleLeft.
            DataGridViewContentAlignment dia = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft
            };
            c.HeaderText = text; c.Width = width;
            c.DefaultCellStyle = new DataGridViewCellStyle { Alignment = dia, ForeColor = Color.Black };
            return c;
        }

        // 툴바 버튼 스타일 — 흰 글씨, 버튼별 배경색
        private static void SetTsBtn(ToolStripButton b, string txt, System.Drawing.Image icon, Color bg)
        {
            b.Text = txt;
            b.AutoSize = false;
            b.Size = new System.Drawing.Size(110, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            b.Padding = new System.Windows.Forms.Padding(4, 0, 8, 0);
        }

        // 툴바 아이콘 (글자) — 굴림 글꼴로 그립니다.
        private static System.Drawing.Image Ic(string letter)
        {
            var bmp = new System.Drawing.Bitmap(20, 20);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                // 안티앨리어싱 적용
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new System.Drawing.Font("굴림", 10, System.Drawing.FontStyle.Bold))
                using (var sf = new System.Drawing.StringFormat
                       { Alignment = System.Drawing.StringAlignment.Center, LineAlignment = System.Drawing.StringAlignment.Center })
                    g.DrawString(letter, f, System.Drawing.Brushes.White, new System.Drawing.RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }
        private class DarkRenderer : ToolStripProfessionalRenderer
        { public DarkRenderer() : base(new DarkColors()) { } }
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // The base Dispose always runs, even if disposing components throws.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }
    }
}
