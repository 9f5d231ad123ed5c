using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Models;
using SylaFen.Core.Services;
using SylaFen.Core.Data;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmSALE010 : Form
    {
        private bool _formShown = false;

        private IContainer components;
        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private Panel pnlSearch;
        private TextBox _txtYY;
        private TextBox _txtMM;
        private TextBox _txtDD;
        private Button _btnDatePick;
        private ComboBox _cboBuseCd;
        private ComboBox _cboCarCd;
        private ComboBox _cboSearch;
        private DataGridView _dgv;
        private DataGridView _dgvHap;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// The key uses the runtime type name, so a derived form stores its bounds under its own
        /// key.
        /// </summary>
        private string REG_ROOT { get => @"SOFTWARE\QUATAFEN\SETTINGS\" + GetType().Name; }

        /// <summary>
        /// Hook for derived forms. It runs after the bounds are restored and before the combos
        /// load. HideDeptInline reads Scope through a lambda, so changes made here are seen.
        /// </summary>
        protected virtual void ApplyScope() { }

        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal SalesScope Scope { get; set; } = SalesScope.ForUser();

        /// <summary>콤보 표시 문자열 → 실제 코드.</summary>
        private readonly Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _carMap = new Dictionary<string, string>();

        public frmSALE010()
        {
            InitializeComponent();
            // InitializeComponent is empty, and the actual controls are built in
            // InitializeComponent_Impl.
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            ApplyScope();
            LoadCombos();
            InitDate();
        }

        /// <summary>
        /// Set only after the first show. Resize events raised during construction and by SetBounds
        /// in RestoreSettings therefore do not overwrite the saved bounds.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e) => _formShown = true;

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Same reason as Form_Resize: minimized bounds are never saved.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Skipping minimized state keeps minimized bounds from replacing the last normal ones.
            if (_formShown && WindowState != FormWindowState.Minimized)
                SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                // Same arguments as btnPrint_Click. Keep the two in step.
                case Keys.F9: GridReportHelper.PrintSale010Report(this, dgv, dgvHap, "미수금현황", BuildPeriodStr(), BuildOptStr(), false); return true;
                // Same arguments as btnExcel_Click. Keep the two in step.
                case Keys.F10: GridReportHelper.ExcelExportSale010(this, dgv, dgvHap, "미수금현황", BuildPeriodStr(), BuildOptStr(), false); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDate()
        {
            // Uses local time for the default query date.
            DateTime now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        // ----------------------------------------------------------------
        // 콤보박스 초기화
        private void LoadCombos()
        {
            cboBuseCd.Items.Clear();
            _buseMap.Clear();
            // The blank first item maps to "". Index 0 therefore means "all", and GetBuseCd
            // returns "" for it.
            _ = cboBuseCd.Items.Add(""); _buseMap.Add("", "");

            cboCarCd.Items.Clear();
            _carMap.Clear();
            _ = cboCarCd.Items.Add(""); _carMap.Add("", "");

            try
            {
                using var c = DbHelper.GetMainConnection();
                foreach ((string code, string name) in c.Query<(string code, string name)>(
                             "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010",
                             new { S = AppGlobals.SaupCd }).AsList())
                {
                    // Trim removes the trailing space when the name is empty, so the display
                    // string is just the code.
                    string disp = (code + " " + name).Trim();
                    _ = cboBuseCd.Items.Add(disp);
                    // A duplicate display string keeps the first code it saw. The combo still
                    // lists both entries, but they resolve to one code.
                    if (!_buseMap.ContainsKey(disp)) _buseMap.Add(disp, code);
                }
                foreach ((string code, string name) in c.Query<(string code, string name)>(
                             "SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010",
                             new { S = AppGlobals.SaupCd }).AsList())
                {
                    string disp = (code + " " + name).Trim();
                    _ = cboCarCd.Items.Add(disp);
                    if (!_carMap.ContainsKey(disp)) _carMap.Add(disp, code);
                }
            }
            catch (Exception ex)
            {
                // On a database failure the combos keep only their blank entry, and loading
                // continues.
                ErrorLogger.Log("frmSALE010.LoadCombos", ex);
            }

            cboSearch.Items.Clear();
            cboSearch.Items.AddRange(new object[] { "", "미수" });

            // Index 0 always exists because the blank item is added before the try, even if the
            // query failed.
            cboBuseCd.SelectedIndex = 0;
            cboCarCd.SelectedIndex = 0;
            cboSearch.SelectedIndex = 1; // 기본: "미수" 필터
        }

        /// <summary>영업부서 콤보 표시 문자열에서 코드만 추출.</summary>
        private string GetBuseCd()
        {
            string text = (cboBuseCd.Text ?? "").Trim();
            if (text.Length == 0) return "";
            if (_buseMap.TryGetValue(text, out string code)) return code;
            // This runs only for text missing from the map. It takes the part before the first
            // space as the code, and returns the whole text if there is no space. Text is trimmed,
            // so sp is never 0 for non-empty text.
            int sp = text.IndexOf(' ');
            return sp <= 0 ? text : text.Substring(0, sp);
        }

        /// <summary>배송부서 콤보 표시 문자열에서 코드만 추출.</summary>
        private string GetCarCd()
        {
            string text = (cboCarCd.Text ?? "").Trim();
            if (text.Length == 0) return "";
            if (_carMap.TryGetValue(text, out string code)) return code;
            int sp = text.IndexOf(' ');
            return sp <= 0 ? text : text.Substring(0, sp);
        }

        // ----------------------------------------------------------------
        // 조회
        private void ProSearch()
        {
            // Month and day are zero-filled to two digits, so "3" becomes "03". A year shorter
            // than four digits is zero-filled on the left, so the value is never shorter than
            // eight characters. The input is not validated here.
            string endYmd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string buse = GetBuseCd();
            string car = GetCarCd();

            try
            {
                Cursor = Cursors.WaitCursor;
                // Every SuspendLayout here is matched in finally, including on error and on the
                // early returns.
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                dgvHap.SuspendLayout();
                dgvHap.Rows.Clear();

                var q = new LedgerQuery
                {
                    Saup    = AppGlobals.SaupCd,
                    EndYmd  = endYmd,
                    Buse    = buse.Length > 0 ? buse : null,
                    Car     = car.Length > 0 ? car : null,
                    MisuOnly = cboSearch.SelectedIndex == 1
                };

                // 권한 범위 적용.
                if (!Scope.Apply(q, this, Text)) return;

                // Both paths run synchronously on the UI thread, and the form does not repaint
                // until they return. GetResult rethrows the original exception, not an
                // AggregateException, so the catch below reports its own message.
                IReadOnlyList<SaleMisuRow> rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetSaleMisuAsync(q).GetAwaiter().GetResult()
                    : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetMisu(q);

                // Returning inside try still runs finally, so layout resumes and the cursor
                // resets. Both grids stay empty because they were cleared above.
                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", Text);
                    return;
                }

                // 부서코드(busecd, 영업부서) 기준으로 소계 삽입.
                //   busecd가 바뀔 때마다 이전 부서의 <busenm>소계 행 삽입.
                decimal pHun = 0, pJun = 0, pJsale = 0, pHsale = 0;
                // Grand totals run across every group, so they always equal the sum of all
                // subtotal rows.
                decimal gHun = 0, gJun = 0, gJsale = 0, gHsale = 0;

                string prevBu = "";
                string prevBunm = "";
                for (int i = 0; i < rows.Count; i++)
                {
                    SaleMisuRow r = rows[i];
                    string bu = (r.busecd ?? "").Trim();
                    string bunm = (r.busenm ?? "").Trim();
                    // The subtotal label falls back to the code when the name is blank.
                    if (bunm.Length == 0) bunm = bu;

                    // Seeding prev from the first row keeps the check below from emitting an empty
                    // subtotal before any data.
                    if (i == 0)
                    {
                        prevBu = bu;
                        prevBunm = bunm;
                    }

                    // ---- 이전 부서 코드와 다르면 소계 삽입 ----
                    if ((prevBu ?? "") != (bu ?? ""))
                    {
                        AddSubRow($"<{prevBunm}>소계", pHun, pJun, pJsale, pHsale,
                                  Color.FromArgb(232, 240, 250));
                        // Group sums are reset after the previous group is emitted and before the
                        // current row is added.
                        pHun = pJun = pJsale = pHsale = 0;
                    }

                    decimal hun = r.hunmisu ?? 0m;
                    decimal jun = r.junmisu ?? 0m;
                    decimal jsale = r.junsale ?? 0m;
                    decimal hsale = r.hunsale ?? 0m;
                    // Turnover days: prior-month receivable over prior-month net sales, scaled by
                    // 30.5 days. For example, 1,000,000 / 2,000,000 × 30.5 = 15.25, which rounds
                    // to 15. Math.Round on decimal rounds halves to even, so 14.5 gives 14. A zero
                    // jsale yields 0, which FmtN shows as blank.
                    decimal turn = jsale != 0 ? Math.Round(jun / jsale * 30.5m, 0) : 0m;

                    _ = dgv.Rows.Add(new object[] {
                        (r.custcd  ?? "").Trim(),
                        (r.sangho  ?? "").Trim(),
                        (r.telno1  ?? "").Trim(),
                        FmtN(hun),
                        FmtN(jun),
                        FmtN(jsale),
                        FmtN(hsale),
                        FmtN(turn)
                    });

                    pHun += hun; pJun += jun; pJsale += jsale; pHsale += hsale;
                    gHun += hun; gJun += jun; gJsale += jsale; gHsale += hsale;

                    prevBu = bu;
                    prevBunm = bunm;
                }

                // 마지막 그룹 소계
                AddSubRow($"<{prevBunm}>소계", pHun, pJun, pJsale, pHsale,
                          Color.FromArgb(232, 240, 250));

                // ---- 총합계행 ----
                _ = dgvHap.Rows.Add(new object[] {
                    FmtN(gHun), FmtN(gJun), FmtN(gJsale), FmtN(gHsale)
                });

                // The row just added is the last one, so it is the total row.
                DataGridViewRow hapRow = dgvHap.Rows[dgvHap.Rows.Count - 1];
                hapRow.HeaderCell.Value = "합계";
                DataGridViewCellStyle hapStyle = hapRow.DefaultCellStyle;
                hapStyle.BackColor = Color.FromArgb(255, 245, 220);
                hapStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                hapStyle.ForeColor = Color.Black;

                // The count includes the subtotal rows inserted above, not only customer rows.
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSALE010.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                dgvHap.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>소계/합계 스타일 데이터 행 추가.</summary>
        private void AddSubRow(string label, decimal hun, decimal jun, decimal jsale, decimal hsale, Color bg)
        {
            // The label goes in the 상호 column. Code, phone and turnover stay blank because
            // turnover is not computed for subtotals.
            int idx = dgv.Rows.Add(new object[] { "", label, "", FmtN(hun), FmtN(jun), FmtN(jsale), FmtN(hsale), "" });
            DataGridViewRow row = dgv.Rows[idx];
            DataGridViewCellStyle style = row.DefaultCellStyle;
            style.BackColor = bg;
            style.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            style.ForeColor = Color.Black;
        }

        /// <summary>0이면 빈 문자열 반환.</summary>
        private static string FmtN(decimal? v)
            => (v == null || v.Value == 0m) ? "" : v.Value.ToString("#,##0.##");

        /// <summary>
        /// Same format as the nullable overload. Subtotals and totals that are zero also show
        /// blank.
        /// </summary>
        private static string FmtN(decimal v)
            => v == 0m ? "" : v.ToString("#,##0.##");

        /// <summary>리포트 조회기간 라벨 (YYYY-MM-DD).</summary>
        private string BuildPeriodStr() => $"{txtYY.Text.Trim()}-{txtMM.Text.Trim().PadLeft(2, '0')}-{txtDD.Text.Trim().PadLeft(2, '0')}";

        /// <summary>리포트 상단 조건 표시 문자열 (미수금현황: 영업/배송/미수조건).</summary>
        private string BuildOptStr()
            => Scope.AppendTo(BuildOptStrCore());

        /// <summary>
        /// Uses the combo display text, not the extracted codes. With nothing chosen it returns "".
        /// </summary>
        private string BuildOptStrCore()
        {
            var sb = new List<string>();
            string buse = (cboBuseCd.Text ?? "").Trim();
            string car = (cboCarCd.Text ?? "").Trim();
            string srch = (cboSearch.Text ?? "").Trim();
            if (buse.Length > 0) sb.Add("영업부서:" + buse);
            if (car.Length > 0) sb.Add("배송부서:" + car);
            if (srch.Length > 0) sb.Add("미수조건:" + srch);
            return string.Join("   ", sb);
        }

        // ----------------------------------------------------------------
        // 버튼 이벤트
        private void btnSearch_Click(object s, EventArgs e) => ProSearch();
        private void btnPrint_Click(object s, EventArgs e) => GridReportHelper.PrintSale010Report(this, dgv, dgvHap, "미수금현황", BuildPeriodStr(), BuildOptStr(), false);
        private void btnExcel_Click(object s, EventArgs e) => GridReportHelper.ExcelExportSale010(this, dgv, dgvHap, "미수금현황", BuildPeriodStr(), BuildOptStr(), false);
        private void btnPrintSetup_Click(object s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object s, EventArgs e) => Close();

        // ----------------------------------------------------------------
        // YYYY/MM/DD 분할 입력 — 자동 포커스 이동 + 전체 선택
        private void ymd_KeyDown(object s, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
                return;

            e.SuppressKeyPress = true;                       // 딩동 삐 차단

            TextBox[] order = { txtYY, txtMM, txtDD };
            for (int i = 0; i < order.Length; i++)
            {
                if (!ReferenceEquals(s, order[i]))
                    continue;

                if (i + 1 < order.Length)                    // 마지막 칸(DD) 이면 이동 없음
                {
                    order[i + 1].Focus();
                    order[i + 1].SelectAll();
                }
                break;
            }
        }

        // 칸 진입 시 전체 선택 (클릭·Tab 진입 포함). BeginInvoke로 클릭 후 캐럿 위치 재설정을 덮어씀.
        private void txt_Enter(object s, EventArgs e)
        {
            if (s is TextBox tb)
                _ = BeginInvoke((MethodInvoker)tb.SelectAll);
        }

        // ----------------------------------------------------------------
        // 창 크기/위치 저장
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey creates the key if it is missing. Any registry error is swallowed,
                // so closing or resizing never fails because of it.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;

                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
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

                // The defaults apply only when the key exists but a value is missing. If the key
                // is absent, the size set in InitializeComponent_Impl stays.
                int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1300));
                int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800));
                int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 60));
                int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 60));
                // Width and height are clamped to MinimumSize (1200×700), but position is not.
                SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        private void InitializeComponent_Impl()
        {
            // These assignments go through the properties, not the fields, so the Click, KeyDown
            // and Enter handlers get attached. Later code may use the fields because they already
            // hold the wired instances.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            txtDD = new TextBox();
            btnDatePick = new Button();
            cboBuseCd = new ComboBox();
            cboCarCd = new ComboBox();
            cboSearch = new ComboBox();
            dgv = new DataGridView();
            dgvHap = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            SuspendLayout();

            Text = "미수금현황";
            Tag = "FRMSALE010"; AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(240, 242, 248);
            MinimumSize = new Size(1200, 700); KeyPreview = true;
            Size = new Size(1300, 800); // 기본 크기

            // ================================================================
            // 툴바
            // ================================================================
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();

            SetTsBtn(_btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(_btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(_btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(_btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(_btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));

            tsMain.Items.AddRange(new ToolStripItem[] {
                _btnSearch, new ToolStripSeparator(),
                _btnPrint, _btnPrintSetup, _btnExcel, new ToolStripSeparator(), _btnClose
            });

            // ================================================================
            // 조회 조건 패널
            // ================================================================
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            SaleReportHelper.PlaceDateInline(pnlSearch, "조회일자", 0, 1, 23, _txtYY, _txtMM, _txtDD, _btnDatePick);

            _cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 152, 1, 23, _cboBuseCd, 134);

            _cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 286, 1, 23, _cboCarCd, 134);

            // 권한 범위에 따라 부서 콤보 숨김.
            SaleReportHelper.HideDeptInline(this, () => Scope, pnlSearch, new[] { _cboBuseCd, _cboCarCd });

            _cboSearch.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "미수조건", 420, 1, 23, _cboSearch, 134);

            // 패널 높이는 컨트롤 배치 후에 설정
            pnlSearch.Height = 48;

            // ================================================================
            // 총합계 그리드
            // ================================================================
            ConfigGrid(_dgvHap);
            _dgvHap.Dock = DockStyle.Top;
            _dgvHap.Height = 60;
            _dgvHap.Columns.Add(NewCol("미수금", 220, ContentAlignment.MiddleRight));
            _dgvHap.Columns.Add(NewCol("전월미수금", 220, ContentAlignment.MiddleRight));
            _dgvHap.Columns.Add(NewCol("전월순매출", 220, ContentAlignment.MiddleRight));
            _dgvHap.Columns.Add(NewCol("당월순매출", 220, ContentAlignment.MiddleRight));
            // The total grid has one row, so sorting is turned off.
            foreach (DataGridViewColumn col in _dgvHap.Columns)
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
            _dgvHap.DefaultCellStyle.ForeColor = Color.Black;
            _dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

            // ================================================================
            // 메인 그리드 — Fill
            // ================================================================
            ConfigGrid(_dgv);
            _dgv.Dock = DockStyle.Fill;

            _dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
            _dgv.Columns.Add(NewCol("상호", 240, ContentAlignment.MiddleLeft));
            _dgv.Columns.Add(NewCol("전화번호", 140, ContentAlignment.MiddleCenter));
            _dgv.Columns.Add(NewCol("미수금", 140, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("전월미수금", 140, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("전월순매출", 140, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("당월순매출", 140, ContentAlignment.MiddleRight));
            _dgv.Columns.Add(NewCol("회전일", 70, ContentAlignment.MiddleRight));
            _dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Programmatic mode keeps header clicks from sorting. A sort would scatter the
            // subtotal rows among the customer rows they sum.
            foreach (DataGridViewColumn col in _dgv.Columns)
                col.SortMode = DataGridViewColumnSortMode.Programmatic;

            // ================================================================
            // 상태 표시줄
            // ================================================================
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ================================================================
            // 등록 순서: Fill 그리드 먼저, 이후 상단 도킹 컨트롤, 툴바/상태바
            // ================================================================
            Controls.Add(_dgv);
            Controls.Add(_dgvHap);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // 입력 포맷터
            DateInputFormatter.Attach(_txtYY, _txtMM, _txtDD);

            ResumeLayout(false);
            PerformLayout();
        }

        private void ConfigGrid(DataGridView g)
        {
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
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 28;

            DataGridViewCellStyle hd = g.ColumnHeadersDefaultCellStyle;
            hd.BackColor = Color.FromArgb(51, 68, 100);
            hd.ForeColor = Color.White;
            hd.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hd.Alignment = DataGridViewContentAlignment.MiddleCenter;

            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>검정 글씨 칼럼 생성</summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Any alignment other than MiddleRight or MiddleCenter falls back to MiddleLeft.
            DataGridViewContentAlignment dga = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleRight) dga = DataGridViewContentAlignment.MiddleRight;
            else if (align == ContentAlignment.MiddleCenter) dga = DataGridViewContentAlignment.MiddleCenter;

            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = dga,
                    ForeColor = Color.Black
                }
            };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            btn.AutoSize = false;
            // AutoSize must be off for the fixed 110×36 size to take effect.
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        // ================================================================
        // 컨트롤 선언
        // ================================================================

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing) { try { if (disposing && components != null) components.Dispose(); } finally { base.Dispose(disposing); } }

        [DebuggerStepThrough()]
        private void InitializeComponent() { }

        private ToolStrip tsMain
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _tsMain;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _tsMain = value;
        }

        /// <summary>
        /// Assigning through this property is what wires Click. The old button is unhooked and the
        /// new one hooked. Setting _btnSearch directly would leave the button without a handler.
        /// </summary>
        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnSearch;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null)
                    _btnSearch.Click -= btnSearch_Click;

                _btnSearch = value;

                if (_btnSearch != null)
                    _btnSearch.Click += btnSearch_Click;
            }
        }

        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPrint;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null)
                    _btnPrint.Click -= btnPrint_Click;

                _btnPrint = value;

                if (_btnPrint != null)
                    _btnPrint.Click += btnPrint_Click;
            }
        }

        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnExcel;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null)
                    _btnExcel.Click -= btnExcel_Click;

                _btnExcel = value;

                if (_btnExcel != null)
                    _btnExcel.Click += btnExcel_Click;
            }
        }

        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPrintSetup;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null)
                    _btnPrintSetup.Click -= btnPrintSetup_Click;

                _btnPrintSetup = value;

                if (_btnPrintSetup != null)
                    _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }

        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnClose;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null)
                    _btnClose.Click -= btnClose_Click;

                _btnClose = value;

                if (_btnClose != null)
                    _btnClose.Click += btnClose_Click;
            }
        }

        /// <summary>
        /// Each date box gets both handlers: Enter moves focus on, and entering the box selects
        /// all.
        /// </summary>
        private TextBox txtYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtYY;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtYY != null)
                {
                    _txtYY.KeyDown -= ymd_KeyDown;
                    _txtYY.Enter -= txt_Enter;
                }

                _txtYY = value;

                if (_txtYY != null)
                {
                    _txtYY.KeyDown += ymd_KeyDown;
                    _txtYY.Enter += txt_Enter;
                }
            }
        }

        private TextBox txtMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtMM;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMM != null)
                {
                    _txtMM.KeyDown -= ymd_KeyDown;
                    _txtMM.Enter -= txt_Enter;
                }

                _txtMM = value;

                if (_txtMM != null)
                {
                    _txtMM.KeyDown += ymd_KeyDown;
                    _txtMM.Enter += txt_Enter;
                }
            }
        }

        private TextBox txtDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtDD;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtDD != null)
                {
                    _txtDD.KeyDown -= ymd_KeyDown;
                    _txtDD.Enter -= txt_Enter;
                }

                _txtDD = value;

                if (_txtDD != null)
                {
                    _txtDD.KeyDown += ymd_KeyDown;
                    _txtDD.Enter += txt_Enter;
                }
            }
        }

        private Button btnDatePick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnDatePick;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _btnDatePick = value;
        }

        private ComboBox cboBuseCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboBuseCd;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboBuseCd = value;
        }

        private ComboBox cboCarCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboCarCd;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboCarCd = value;
        }

        private ComboBox cboSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboSearch;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboSearch = value;
        }

        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _dgv;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _dgv = value;
        }

        private DataGridView dgvHap
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _dgvHap;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _dgvHap = value;
        }
    }
}
