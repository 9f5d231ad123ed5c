using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// This screen shows one row per item from StockService.GetUnaudited, or from
    /// GetUnauditedStockAsync when logged in to the Web API. Rows are filtered by center, a
    /// location name range, supplier and product, and the amount total goes to txtHapAmt. The 현재고
    /// column can also be split into box and loose counts.
    /// </summary>
    public class frmSTOCK08 : Form
    {
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSTOCK08";

        private bool _formShown = false;
        /// <summary>
        /// The mode is read once in SetupBoxEaColumns. A later change to the setting only takes
        /// effect in a new form instance.
        /// </summary>
        private bool _beBox = false;
        private IContainer components;
        // 원본 수량 컬럼 인덱스 → (박스 대응, 낱개 대응) 컬럼 인덱스
        private readonly Dictionary<int, (int Box, int Ea)> _beCols = new Dictionary<int, (int Box, int Ea)>();
        // 원본 수량 컬럼 인덱스 순서 (전체/박스/낱개 머리글 구성용)
        private readonly List<int> _beOrder = new List<int>();

        // ================================================================
        // 생성자
        // ================================================================
        public frmSTOCK08()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load    += Form_Load;
            Shown   += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize  += Form_Resize;
        }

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

        private void InitializeComponent()
        {
        }

        // ================================================================
        // 이벤트 핸들러
        // ================================================================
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
            // A minimized window reports off-screen bounds, and skipping the save keeps them from
            // being restored.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMSTOCK08");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Resize also fires when the constructor sets Size and when Load calls SetBounds.
            // _formShown keeps those from writing the registry before the form is shown.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ================================================================
        // KeyPreview - 전역 단축키
        // ================================================================
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only bare keys match here; a key with a modifier held falls through to the base
            // handler.
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();
                    return true;
                case Keys.F9:
                    GridReportHelper.PrintGrid(this, dgv, "미실사품목재고", BuildCond());
                    return true;
                case Keys.F10:
                    GridReportHelper.ExcelExport(this, dgv, "미실사품목재고", BuildCond(), "");
                    return true;
                case Keys.F12:
                    AppGlobals.ShowPrinterSetupDialog(this);
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ================================================================
        // 날짜 초기화 (조회일 = 오늘)
        // ================================================================
        private void InitDateInputs()
        {
            DateTime now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        private void btnCal_Click(object sender, EventArgs e)
        {
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        // ================================================================
        // 콤보 로드 (물류센터 / 위치)
        //   물류센터 = WJ010 gubun_010='M',  위치 = WJ010 gubun_010='L' (전체)
        // ================================================================
        private void LoadCombos()
        {
            cboCenterCd.Items.Clear();
            cboCenterCd.Items.Add("전체");
            cboLot.Items.Clear();
            // Both location combos start with an empty item, which NameOf2 turns into an empty
            // bound. If the queries fail, those items and 전체 are all that remain, so index 0 below
            // stays valid.
            cboLot.Items.Add("");
            cboLot1.Items.Clear();
            cboLot1.Items.Add("");

            try
            {
                using var conn = DbHelper.GetMainConnection();

                // 물류센터
                var center = conn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 " +
                    "WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                    new { S = (object)AppGlobals.SaupCd }).AsList();
                foreach (var r in center)
                    cboCenterCd.Items.Add((r.code + " " + r.name).Trim());

                // 위치 (전체 사업자)
                var loc = conn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 " +
                    "WHERE saup_010='0000' AND gubun_010='L' ORDER BY name_010")
                    .AsList();
                // Both combos get the same list, ordered by name, which is the part NameOf2 passes
                // on as the bound.
                foreach (var r in loc)
                {
                    string disp = (r.code + " " + r.name).Trim();
                    cboLot.Items.Add(disp);   // 위치 시작값
                    cboLot1.Items.Add(disp);   // 위치 종료값
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCK08.LoadCombos", ex); }

            if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
            cboLot.SelectedIndex  = 0;
            cboLot1.SelectedIndex = 0;
        }

        // "코드" 값만 추출 (콤보 표시값이 "코드 이름" 이므로 첫 토큰을 코드로 본다)
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t == "전체") return "";
            if (t.Length == 0) return "";
            int sp = t.IndexOf(' ');
            // The code is the text before the first space, and text without a space is returned
            // whole. 전체 and an empty box give no center filter.
            return sp <= 0 ? t : t.Substring(0, sp);
        }

        // 표시값에서 명칭(“코드 이름” 중 이름)만 - 빈문자열이면 빈값
        private static string NameOf2(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int sp = t.IndexOf(' ');
            // The name is everything after the first space, trimmed, so "L1 A동 1층" gives "A동 1층".
            // Text without a space is returned whole.
            return sp <= 0 ? t : t.Substring(sp + 1).Trim();
        }

        // ================================================================
        // 매입처 입력 처리
        // ================================================================
        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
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

        private void txtCust_TextChanged(object sender, EventArgs e)
        {
            // Editing the supplier name drops its code. ProSearch and BuildCond use the supplier
            // only when a popup pick has set the code.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            string nm = (txtCust.Text ?? "").Trim();
            // A blank supplier name clears the code without opening the popup, and unlike the
            // product box no search runs.
            if (nm.Length == 0) { txtCustCd.Text = ""; return; }

            try
            {
                var r = CustSearchHelper.Search(nm, "매입처", "", this);
                if (r == null)
                {
                    txtCustCd.Text = "";
                    txtCust.Focus(); txtCust.SelectAll();
                    return;
                }
                // The name is set first because its TextChanged clears txtCustCd, which the next
                // line then fills.
                txtCust.Text   = r.Sangho;
                txtCustCd.Text = r.CustCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCK08.DoCustSearch", ex); }
        }

        // ================================================================
        // 품명 입력 처리
        // ================================================================
        private void txtStJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    e.SuppressKeyPress = true;
                    DoJpSearchSt();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoJpSearchSt();
                    break;
            }
        }

        private void txtStJpNm_TextChanged(object sender, EventArgs e)
        {
            txtStJpCd.Text = "";
        }

        private void DoJpSearchSt()
        {
            string nm = (txtStJpNm.Text ?? "").Trim();
            if (nm.Length == 0)          // 이름 미입력 → 바로 조회
            {
                ProSearch();
                return;
            }

            try
            {
                // 전수 검색 팝업
                var r = JepumSearchHelper.SearchAll(nm, this);
                if (r == null)
                {
                    txtStJpCd.Text = "";
                    txtStJpNm.Focus(); txtStJpNm.SelectAll();
                    return;
                }
                // 선택 시 코드/명칭 채우고 조회
                txtStJpNm.Text = r.JpNm;
                // This is set after the name because the name's TextChanged clears this box.
                txtStJpCd.Text = r.JpCd;
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCK08.DoJpSearchSt", ex); }
        }

        // ================================================================
        // 공통 KeyDown (날짜 입력칸 Enter 이동)
        // ================================================================
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            if (sender == txtDD) { cboCenterCd.Focus(); }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is queued so it runs after the focus change and is not undone by a mouse
            // click's caret placement.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void cboCenterCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; ProSearch(); }
        }

        private void cbo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; ProSearch(); }
        }

        // ================================================================
        // 조회
        //   - 합계는 재고금액 합계 TextBox에 표시
        //   - 기간시작 = 조회월 "00" 일
        // ================================================================
        private void ProSearch()
        {
            string F = "frmSTOCK08.ProSearch";

            string ymd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // The derivation matches frmSTOCK02: the first six characters plus "00" give the
            // month's start. Zero-padding makes shorter input eight long, so only longer input
            // passes the as-of value as the start.
            string ymdFrom = ymd.Length == 8 ? ymd.Substring(0, 6) + "00" : ymd;

            // A blank name always means no product filter, even if a code was left behind.
            if (txtStJpNm.Text.Trim().Length == 0) txtStJpCd.Text = "";

            string center = CodeOf(cboCenterCd);
            string cust   = txtCustCd.Text.Trim();
            // The location range passes the name part of each item, not the code.
            string lotSt  = NameOf2(cboLot);   // 빈값이면 빈채로 전달
            string lotEd  = NameOf2(cboLot1);
            string jpcd   = txtStJpCd.Text.Trim();
            string stoIcod = jpcd;                 // 상품코드 시작 ← 선택값(없으면 전체)
            string enoIcod = jpcd;                 // 상품코드 끝   ← 선택값(없으면 전체)
            string sIcod   = "";
            string eIcod   = "";

            // eIcod starts empty, so the name range always ends at this fixed value while its
            // start stays empty. These name bounds go to StartJpNm and EndJpNm, not to the code
            // bounds.
            if (eIcod.Length == 0) eIcod = "희희희희";

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid is cleared before the fetch, so a failed call leaves it empty.
                // txtHapAmt is written only after every row has been added.
                dgv.Rows.Clear();

                int    cnt  = 0;
                decimal sum = 0m;

                // 미실사품목재고 조회. WebAPI 로그인 시 API, 아니면 직결.
                var query = new SylaFen.Core.Models.StockQuery
                {
                    Saup = AppGlobals.SaupCd,
                    AsOfYmd = ymd, PeriodStartYmd = ymdFrom,
                    Center = center,
                    StartJpCd = stoIcod, EndJpCd = enoIcod, StartJpNm = sIcod, EndJpNm = eIcod,
                    CustCd = cust, LotStart = lotSt, LotEnd = lotEd
                };
                System.Collections.Generic.IReadOnlyList<SylaFen.Core.Models.StockRow> srows;
                // Without a Web API login the repository reads the database directly. The API path
                // blocks the UI thread on GetResult, which rethrows the call's own exception into
                // the catch below.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                {
                    var repo = new SylaFen.Core.Data.StockRepository(WinFormsDbConnectionProvider.Instance);
                    srows = new SylaFen.Core.Services.StockService(repo).GetUnaudited(query).Rows;
                }
                else
                {
                    var res = QuatafenApiClient.Instance.GetUnauditedStockAsync(query).GetAwaiter().GetResult();
                    srows = res.Rows;
                }

                foreach (var r in srows)
                {
                    decimal c = r.cnt ?? 0m;
                    // A null count first becomes 0 and therefore also 1. The adjusted value is
                    // what the 입수 cell shows and what PutQty splits by.
                    if (c <= 0) c = 1m;                        // 입수 0 이하이면 1
                    decimal ea = r.eaamt ?? 0m;

                    // Cell 6 is passed empty here and filled by PutQty, which also fills the row's
                    // split cells when they exist.
                    int ri = dgv.Rows.Add(
                        (r.lotnm ?? "").Trim(),
                        (r.jpcd  ?? "").Trim(),
                        (r.jpnm  ?? "").Trim(),
                        (r.unit  ?? "").Trim(),
                        (r.danwi ?? "").Trim(),
                        FmtN(c),
                        "",
                        ea.ToString("#,##0.##"));   // 현재고금액
                    // For example, 현재고 30 with 입수 12 shows 30 in the source cell and, in box mode,
                    // 2 in the box cell and 6 in the loose cell.
                    PutQty(dgv.Rows[ri], 6, r.eahun ?? 0m, c);

                    sum += ea;
                    cnt++;
                }

                // The total adds each row's amount as returned, independent of the box/loose
                // split.
                txtHapAmt.Text = sum.ToString("#,##0.##");
                lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건   /   조회일 {ymd}";

                if (cnt == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(F, ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // ================================================================
        // 재고 관리 단위(박스/낱개) 표시 - 환경설정 연동
        //   설정 on → 수량 컬럼을 박스+낱개 2줄 컬럼으로 표시
        //   설정 off → 원본 수량 컬럼 표시, 분리 컬럼 숨김
        // ================================================================
        private static bool StockBoxDisp => AppSetting.StockBoxDisp();

        // 수량 컬럼마다 [박스][낱개] 2줄 컬럼을 만든다
        private void SetupBoxEaColumns(params int[] qtyCols)
        {
            _beBox = StockBoxDisp;
            foreach (int qi in qtyCols)
            {
                DataGridViewColumn col = dgv.Columns[qi];
                string hdr = (col.HeaderText ?? "").Trim();
                // Split columns are two thirds of the source width, with a minimum of 56; a width
                // of 100 gives 66.
                int w = Math.Max(56, col.Width * 2 / 3);
                DataGridViewTextBoxColumn bx = NewCol(hdr + " 박스", w, ContentAlignment.MiddleRight);
                DataGridViewTextBoxColumn ea = NewCol(hdr + " 낱개", w, ContentAlignment.MiddleRight);
                bx.SortMode = col.SortMode;
                ea.SortMode = col.SortMode;
                int bi = dgv.Columns.Add(bx);
                int ei = dgv.Columns.Add(ea);
                _beCols[qi] = (bi, ei);
                _beOrder.Add(qi);
            }

            // 원본 수량 컬럼 오른쪽에 [박스][낱개] 순으로 배치
            foreach (int qi in _beOrder)
            {
                var bpair = _beCols[qi];
                // The split columns are appended at the end, and DisplayIndex moves them beside
                // their source. For 현재고 (index 6, shown at 6), box goes to 7 and loose to 8, which
                // pushes 현재고금액 to display 9 while its cell index stays 7.
                dgv.Columns[bpair.Box].DisplayIndex = dgv.Columns[qi].DisplayIndex + 1;
                dgv.Columns[bpair.Ea].DisplayIndex = dgv.Columns[bpair.Box].DisplayIndex + 1;
                // With box mode on, the source column is system-hidden and only the pair shows.
                // With it off, the pair is hidden and the source shows.
                if (_beBox)
                    GridColumnChooser.SetSystemHidden(dgv.Columns[qi], true);
                else
                {
                    GridColumnChooser.SetSystemHidden(dgv.Columns[bpair.Box], true);
                    GridColumnChooser.SetSystemHidden(dgv.Columns[bpair.Ea], true);
                }
            }
        }

        // 박스/낱개 모드 상단 2줄 머리글 (전체 / 박스 / 낱개)
        private void ApplyBoxEaHeader()
        {
            try
            {
                // There is nothing to group when box mode is off or no split columns were set up.
                if (!_beBox || _beOrder.Count == 0) return;
                var groups = new List<(string Title, int[] Cols)>();
                var sub = new Dictionary<int, string>();
                // Each source column becomes one group titled with its header and spanning its box
                // and loose columns. sub gives the second header line per column index.
                foreach (int qi in _beOrder)
                {
                    var bpair = _beCols[qi];
                    string hdr = (dgv.Columns[qi].HeaderText ?? "").Trim();
                    groups.Add((hdr, new[] { bpair.Box, bpair.Ea }));
                    sub[bpair.Box] = "박스";
                    sub[bpair.Ea] = "낱개";
                }
                // Failures are only logged, so a header problem stops neither form construction
                // nor the queued call after Shown.
                GridGroupHeader.Attach(dgv, groups, sub);
            }
            catch (Exception ex) { ErrorLogger.Log(GetType().Name + ".ApplyBoxEaHeader", ex); }
        }

        // 한 행의 수량 표시 (기능별 공통 패턴)
        private void PutQty(DataGridViewRow row, int qi, decimal tot, decimal cnt)
        {
            // The source cell is always written, whichever mode is active, and zero shows blank.
            row.Cells[qi].Value = tot == 0 ? "" : FmtN(tot);
            // Columns without a split pair stop here.
            if (!_beCols.TryGetValue(qi, out var pair)) return;
            // In list mode, or for a zero total, both split cells are blanked.
            if (!_beBox || tot == 0)
            {
                row.Cells[pair.Box].Value = "";
                row.Cells[pair.Ea].Value = "";
                return;
            }
            SplitQty(tot, cnt, out decimal bx, out decimal ea);
            row.Cells[pair.Box].Value = bx == 0 ? "" : FmtN(bx);
            row.Cells[pair.Ea].Value = ea == 0 ? "" : FmtN(ea);
        }

        // 박스 = 전체/입수(잘림), 낱개 = 전체 잔여 (부호 포함)
        private static void SplitQty(decimal tot, decimal cnt, out decimal box, out decimal ea)
        {
            // The split works on the absolute value and then gives both parts the total's sign.
            // For example, tot -30 with cnt 12 gives box -2 and loose -6. With cnt 1 or less
            // everything is loose, so tot 7 with cnt 1 gives box 0 and loose 7.
            decimal a = Math.Abs(tot);
            if (cnt <= 1m) { box = 0; ea = a; }
            else { box = Math.Truncate(a / cnt); ea = a - box * cnt; }
            if (tot < 0) { box = -box; ea = -ea; }
        }

        // 수량 표시 포맷
        private static string FmtN(decimal v)
        {
            return v.ToString("#,##0.##");
        }

        private string BuildCond()
        {
            string s = $"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
            if (cboCenterCd.Text.Trim().Length > 0) s += $"    물류센터 : {cboCenterCd.Text.Trim()}";
            string a = cboLot.Text.Trim(), b = cboLot1.Text.Trim();
            // The location range is shown when either end is set. The supplier appears only with a
            // picked code and is shown by its name.
            if (a.Length > 0 || b.Length > 0) s += $"    위치 : {a} ~ {b}";
            if (txtCustCd.Text.Trim().Length > 0)   s += $"    매입처 : {txtCust.Text.Trim()}";
            if (txtStJpNm.Text.Trim().Length > 0) s += $"    상품 : {txtStJpNm.Text.Trim()}";
            return s;
        }

        // ================================================================
        // 조회 / 인쇄 / 엑셀 / 설정 / 종료
        // ================================================================
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        private void btnPrint_Click(object sender, EventArgs e)
        {
            GridReportHelper.PrintGrid(this, dgv, "미실사품목재고", BuildCond());
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            GridReportHelper.ExcelExport(this, dgv, "미실사품목재고", BuildCond(), "");
        }

        private void btnPrintSetup_Click(object sender, EventArgs e)
        {
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ================================================================
        // 레지스트리 저장/복원
        // ================================================================
        private void SaveSettings()
        {
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // A missing width or height falls back to MinimumSize, not to the constructor's
                // 1440×800, and both are floored at it. A stored position is used as is.
                SetBounds(
                    Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT",   50)),
                    Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP",    50)),
                    Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH", MinimumSize.Width)), MinimumSize.Width),
                    Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", MinimumSize.Height)), MinimumSize.Height));
            }
            catch { }
        }

        // ================================================================
        // 컨트롤 초기화
        // ================================================================
        private void InitializeComponent_Impl()
        {
            // ---- ToolStrip ----
            tsMain               = new ToolStrip();
            btnSearch            = new ToolStripButton();
            btnPrint             = new ToolStripButton();
            btnExcel             = new ToolStripButton();
            btnPrintSetup        = new ToolStripButton();
            btnClose             = new ToolStripButton();

            pnlSearch  = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox(); btnCal = new Button();
            cboCenterCd = new ComboBox();
            cboLot = new ComboBox(); cboLot1 = new ComboBox();
            txtCust = new TextBox(); txtCustCd = new TextBox(); btnPickCust = new Button();
            txtStJpNm = new TextBox(); txtStJpCd = new TextBox();
            txtHapAmt = new TextBox();     // 재고금액 합계
            dgv = new DataGridView();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

            // ---- 이벤트 연결 ----
            btnSearch.Click     += btnSearch_Click;
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            txtYY.KeyDown += ymd_KeyDown; txtYY.Enter += txt_Enter;
            txtMM.KeyDown += ymd_KeyDown; txtMM.Enter += txt_Enter;
            txtDD.KeyDown += ymd_KeyDown; txtDD.Enter += txt_Enter;
            btnCal.Click += btnCal_Click;
            cboCenterCd.KeyDown += cboCenterCd_KeyDown;
            cboLot.KeyDown  += cbo_KeyDown;
            cboLot1.KeyDown += cbo_KeyDown;
            txtCust.KeyDown += txtCust_KeyDown; txtCust.TextChanged += txtCust_TextChanged; txtCust.Enter += txt_Enter;
            btnPickCust.Click += btnPickCust_Click;
            txtStJpNm.KeyDown += txtStJpNm_KeyDown; txtStJpNm.TextChanged += txtStJpNm_TextChanged; txtStJpNm.Enter += txt_Enter;

            SuspendLayout();

            // ---- Form ----
            Text            = "미실사품목재고";
            Tag             = "FRMSTOCK08";
            BackColor       = Color.FromArgb(240, 242, 248);
            AutoScaleMode   = AutoScaleMode.None;
            MinimumSize     = new Size(1240, 680);
            KeyPreview      = true;
            Size = new Size(1440, 800);

            // ---- ToolStrip ----
            tsMain.BackColor      = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle      = ToolStripGripStyle.Hidden;
            tsMain.ShowItemToolTips = false;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer       = new DarkRenderer();
            SetTsBtn(btnSearch,     "조회(F6)", Ic("V"), Color.FromArgb(0,100,180));
            SetTsBtn(btnPrint,      "인쇄(F9)", Ic("P"), Color.FromArgb(80,90,120));
            SetTsBtn(btnExcel,      "엑셀(F10)", Ic("X"), Color.FromArgb(0,130,80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90,100,110));
            SetTsBtn(btnClose,      "종료(ESC)", Ic("X"), Color.FromArgb(140,30,30));
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(),
                btnPrintSetup, btnClose
            });

            // ---- 조회조건 패널 ----
            pnlSearch.Dock      = DockStyle.Top;
            // The 96 height fits two rows: headers at y 1 and 49, and inputs at y 23 and 71.
            pnlSearch.Height    = 96;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // Row1: 조회일 / 물류센터 / 위치
            AddHdr(pnlSearch, "조회일", 2, 1, 152);
            StyleNum(txtYY, 2,  48, 23);
            StyleNum(txtMM, 50, 34, 23);
            StyleNum(txtDD, 84, 34, 23);
            // This is set after StyleNum, which aligns right, so the date parts end up centred.
            txtYY.TextAlign = txtMM.TextAlign = txtDD.TextAlign = HorizontalAlignment.Center;
            btnCal.SetBounds(120, 23, 34, 24);
            btnCal.Text = "📅";
            btnCal.Font = new Font("Segoe UI Symbol", 10F);
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.BackColor = Color.FromArgb(60, 80, 120);
            btnCal.ForeColor = Color.White;
            btnCal.TabStop   = false;
            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal });

            AddHdr(pnlSearch, "물류센터", 154, 1, 160);
            StyleCbo(cboCenterCd, 154, 160, 23);

            AddHdr(pnlSearch, "위치", 314, 1, 356);
            StyleCbo(cboLot, 314, 170, 23);
            // ~ 간격
            pnlSearch.Controls.Add(new Label
            {
                Text = "~", Location = new Point(484, 23), Size = new Size(16, 24),
                TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont
            });
            StyleCbo(cboLot1, 500, 170, 23);
            pnlSearch.Controls.AddRange(new Control[] { cboCenterCd, cboLot, cboLot1 });

            // Row2: 매입처 / 품명 / 재고금액 합계
            AddHdr(pnlSearch, "매입처", 2, 49, 300);
            StyleTb(txtCust,    2,   200, 71);
            txtCust.ImeMode = ImeMode.Hangul;
            StyleTb(txtCustCd, 202, 70, 71);
            StylePick(btnPickCust, 272, 71);
            btnPickCust.Text = "…";

            AddHdr(pnlSearch, "품명", 302, 49, 230);
            StyleTb(txtStJpNm, 302, 160, 71);
            txtStJpNm.ImeMode = ImeMode.Hangul;
            StyleTb(txtStJpCd, 462, 70, 71);
            txtStJpCd.ReadOnly = true; txtStJpCd.TabStop = false;

            AddHdr(pnlSearch, "재고금액합", 532, 49, 130);
            StyleNum(txtHapAmt, 532, 130, 71);
            txtHapAmt.ReadOnly = true; txtHapAmt.TabStop = false;
            txtHapAmt.BackColor = Color.FromArgb(255, 244, 214);

            pnlSearch.Controls.AddRange(new Control[] {
                txtCust, txtCustCd, btnPickCust,
                txtStJpNm, txtStJpCd, txtHapAmt
            });

            // ---- 그리드 ----
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("위치",        110, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품번",         80, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명",        280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격",        110, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("관리단위",     70, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("입수",         56, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현재고",      100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현재고금액",   110, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns)
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 재고 관리 단위 컬럼(현재고 = 인덱스 6) → 재고 환경설정에 따라 박스/낱개 분리
            SetupBoxEaColumns(6);
            ApplyBoxEaHeader();
            // The header is applied once during construction and again after Shown, queued with
            // BeginInvoke so it runs after the Shown handlers finish.
            Shown += (_, __) => BeginInvoke(new Action(ApplyBoxEaHeader));

            // ---- 상태 바 ----
            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ---- 최종 Controls.Add (WinForms 도킹 순서) ----
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // ---- 추가 설정 ----
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);

            ResumeLayout(false);
            PerformLayout();
        }

        // ================================================================
        // 헬퍼
        // ================================================================
        private static readonly Font _lblFont = new Font("굴림", 9F, FontStyle.Bold);
        private static readonly Font _tbFont  = new Font("굴림", 10F, FontStyle.Bold);

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        // 배경 채움의 굵은 글씨용 헤더 라벨
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleTb(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }

        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            StyleTb(tb, x, w, y);
            tb.TextAlign = HorizontalAlignment.Right;
        }

        private static void StyleCbo(ComboBox cbo, int x, int w, int y)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private static void StylePick(Button b, int x, int y)
        {
            b.SetBounds(x, y, 30, 24);
            b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.TabStop = false;
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor              = Color.White;
            g.BorderStyle                  = BorderStyle.None;
            g.RowHeadersVisible            = false;
            g.AllowUserToAddRows           = false;
            g.AllowUserToDeleteRows        = false;
            g.SelectionMode                = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect                  = false;
            g.ReadOnly                     = true;
            g.Font                         = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor                    = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode          = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles    = false;
            g.ColumnHeadersHeight          = 28;
            g.RowTemplate.Height           = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight:  a = DataGridViewContentAlignment.MiddleRight;  break;
            }
            return new DataGridViewTextBoxColumn
            {
                HeaderText   = text, Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
            };
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text          = txt;
            b.AutoSize      = false; b.Size = new Size(110, 32);
            b.Image         = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign     = ContentAlignment.MiddleRight;
            b.BackColor     = bg; b.ForeColor = Color.White;
            b.Font          = new Font("굴림", 10F, FontStyle.Bold);
            b.Padding       = new Padding(4, 0, 8, 0);
        }

        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode    = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using var f = new Font("굴림", 10F, FontStyle.Bold);
                using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            // The caller receives the bitmap; only the Graphics, Font and StringFormat are
            // disposed here.
            return bmp;
        }

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
        }

private ToolStrip    tsMain;
        private ToolStripButton btnSearch, btnPrint, btnExcel, btnPrintSetup, btnClose;
        private Panel      pnlSearch;
        private TextBox    txtYY, txtMM, txtDD;
        private Button     btnCal;
        private ComboBox   cboCenterCd;
        private ComboBox   cboLot, cboLot1;
        private TextBox    txtCust, txtCustCd;
        private Button     btnPickCust;
        private TextBox    txtStJpNm, txtStJpCd;
        private TextBox    txtHapAmt;
        private DataGridView dgv;
        private StatusStrip  stBar;
        private ToolStripStatusLabel lblStatus;
    }
}
