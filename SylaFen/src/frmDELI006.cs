/*
 * A WinForms screen that lists, for one purchase date, the items bought from each supplier,
 * filtered by delivery department, order type and supplier, with a bold header row above each
 * supplier's items. The constructor builds every control. Load restores the saved window bounds,
 * fills the two combo boxes from WJ010 and puts today's date in the date boxes. ProSearch is
 * reached from F6, the search button, Enter in the code box or a finished supplier pick; it
 * validates the date, fetches rows from the API client when logged in or from the local
 * DeliveryService otherwise, and rebuilds the grid. Print and Excel hand the grid and a condition
 * string to GridReportHelper, while window bounds go to the registry on resize and close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Contracts;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    // 배송부서별 사입품 매입장 — 배송부서 / 주문구분 / 매입처 별 매입 품목 관리 장표
    // [품번 | 품명 | 수량목록 | 합계 | 단위] + 매입처 계층 그룹 헤더
    [DesignerGenerated]
    public class frmDELI006 : Form
    {
        /// <summary>
        /// Registry key under HKEY_CURRENT_USER where SaveSettings writes the window's left, top,
        /// width and height and RestoreSettings reads them back.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDELI006";

        // ====================================================
        // ── 폼 필드
        // ====================================================
        private bool _formShown;

        private IContainer components;

        internal ToolStrip tsMain;
        internal ToolStripButton btnSearch;
        internal ToolStripButton btnPrint;
        internal ToolStripButton btnExcel;
        internal ToolStripButton btnSettings;
        internal ToolStripButton btnClose;
        internal Panel pnlSearch;
        internal TextBox txtYY;
        internal TextBox txtMM;
        internal TextBox txtDD;
        internal Button btnCal;
        internal ComboBox cboCar;
        internal ComboBox cboOrGb;
        internal TextBox txtCustCd;
        internal TextBox txtCustNm;
        internal Button btnPickCust;
        internal DataGridView dgv;
        internal StatusStrip stBar;
        internal ToolStripStatusLabel lblStatus;

        // ── 레이블 fonts ──
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont  = new Font("굴림", 10f, FontStyle.Bold);

        /// <summary>
        /// InitializeComponent runs first and hooks Load, Shown, FormClosed and Resize.
        /// InitializeComponent_Impl then builds the controls, and its Size of 1100x700 replaces the
        /// ClientSize set first. MinimumSize is therefore set before Load, where RestoreSettings
        /// clamps against it.
        /// </summary>
        public frmDELI006()
        {
            InitializeComponent();
            InitializeComponent_Impl();
        }

        // --- form event handlers ---

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before the form is shown, so the window first appears at its
            // saved place. InitDefaults runs last so the date boxes always start at today's date.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
            txtYY.SelectAll();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Saving while minimized would store the bounds of the minimized window, which
            // RestoreSettings would then reapply on the next open.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            // The MDI host keeps a tab under the same key that InitializeComponent_Impl stores in
            // Tag, so closing the form removes its tab.
            if (MdiParent is frmMain host)
                host.RemoveMenuTab("FRMDELI006");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Saves on every resize or move-driven resize only after Shown has fired, and never
            // while minimized, for the same reason as in Form_FormClosed.
            if (!(_formShown && WindowState != FormWindowState.Minimized))
                return;
            SaveSettings();
        }

        /// <summary>
        /// Esc and F6 are caught here before the focused control sees them, so they work from any
        /// box or the grid; returning true stops further handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape) { Close(); return true; }
            if (keyData == Keys.F6) { ProSearch(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDefaults()
        {
            // Each part is zero-padded by its format string, so MM and DD always hold two digits
            // and the default date passes IsYmd8.
            var today = DateTime.Now;
            txtYY.Text = today.ToString("yyyy");
            txtMM.Text = today.ToString("MM");
            txtDD.Text = today.ToString("dd");
        }

        // ====================================================
        // ── 콤보 로드  (배송부서 & 주문구분 — WJ010)
        // ====================================================
        // 배송부서: gubun_010='C'
        // 주문구분: gubun_010='O' 의 name_010 DISTINCT (min(code_010) 순서) + 맨앞 "" 행
        //           자주 쓰이는 "시장사입" 을 기본 선택으로 준다.
        private void LoadCombos()
        {
            // The blank first item in each combo means "all"; ProSearch sends its empty text as no
            // filter, and BuildCond prints it as 전체.
            cboCar.Items.Clear();
            cboCar.Items.Add("");
            cboOrGb.Items.Clear();
            cboOrGb.Items.Add("");

            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Only department names go into the combo, not codes. The selected name is
                    // what ProSearch sends as Car. Rows with blank names are skipped.
                    var carRows = conn.Query<(string code_010, string name_010)>(
                        @"SELECT code_010, name_010 FROM WJ010
                           WHERE saup_010=@S AND gubun_010='C'
                           ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }).AsList();
                    foreach (var row in carRows)
                    {
                        string name = SS(row.name_010);
                        if (name.Length > 0)
                            cboCar.Items.Add(name);
                    }

                    // GROUP BY makes a name that is stored under several codes appear once, placed
                    // in the list at the position of its smallest code.
                    var orgbRows = conn.Query<string>(
                        @"SELECT name_010 FROM WJ010
                           WHERE saup_010=@S AND gubun_010='O'
                           GROUP BY name_010
                           ORDER BY MIN(code_010)",
                        new { S = AppGlobals.SaupCd }).AsList();
                    foreach (var name in orgbRows)
                    {
                        if (SS(name).Length > 0)
                            cboOrGb.Items.Add(SS(name));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDELI006.LoadCombos", ex);
            }

            cboCar.SelectedIndex = 0;
            // If no 시장사입 entry was loaded, IndexOf returns -1 and the blank "all" item is selected
            // instead.
            int defaultIdx = cboOrGb.Items.IndexOf("시장사입");
            cboOrGb.SelectedIndex = defaultIdx >= 0 ? defaultIdx : 0;
        }

        // ====================================================
        // ── KeyDown / GotFocus 이벤트
        // ====================================================
        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter walks YY to MM to DD; from DD it jumps to the supplier name. SuppressKeyPress
            // stops the beep and any character from the key.
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            TextBox[] tbs = { txtYY, txtMM, txtDD };
            int idx = Array.IndexOf(tbs, sender);
            if (idx >= 0 && idx < tbs.Length - 1) { tbs[idx + 1].Focus(); tbs[idx + 1].SelectAll(); }
            else txtCustNm.Focus();
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // BeginInvoke defers SelectAll until the focus change has finished; a mouse click that
            // gave focus would otherwise place the caret and drop the selection.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ====================================================
        // ── 달력 버튼 클릭 (SaleReportHelper.ShowDatePicker 위임)
        // ====================================================
        private void btnCal_Click(object sender, EventArgs e)
        {
            // The picker writes the chosen date back into the three date boxes.
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        // ====================================================
        // ── 매입처 검색 (CustSearchHelper 위임)
        // ====================================================
        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Any change of the name clears the supplier code, so a changed name never searches
            // by the old supplier, and an empty name always means searching all suppliers.
            txtCustCd.Text = "";
        }

        /// <summary>
        /// Enter and F1 both open the supplier search; F1 is also marked handled so no other
        /// handler acts on it.
        /// </summary>
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                DoCustSearch();
            }
            else if (e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoCustSearch();
            }
        }

        /// <summary>
        /// The code box is read-only but can still hold focus, so Enter there runs the query with
        /// the current filters.
        /// </summary>
        private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                ProSearch();
            }
        }

        private void btnPickCust_Click(object sender, EventArgs e)
        {
            DoCustSearch();
        }

        /// <summary>
        /// An empty name returns focus to the name box without searching. A cancelled search
        /// returns null and leaves both boxes as they were. The name is set before the code because
        /// setting the name raises TextChanged, which clears the code; in the other order the code
        /// would be lost. A successful pick runs the query at once.
        /// </summary>
        private void DoCustSearch()
        {
            string name = (txtCustNm.Text ?? "").Trim();
            if (name.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                var hit = CustSearchHelper.Search(
                    name, "매입처", "",
                    this, null, null, null, false);
                if (hit == null) return;
                txtCustNm.Text = hit.Sangho;
                txtCustCd.Text = hit.CustCd;
                ProSearch();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDELI006.DoCustSearch", ex);
            }
        }

        // ====================================================
        // ── 조회 (ProSearch)
        // ====================================================
        private void ProSearch()
        {
            // StYmd only pads and joins the three boxes, so IsYmd8 is the real check. For example,
            // MM of 13 or DD of 31 in a 30-day month fails, and so does a part longer than its
            // width, since the string is then not 8 digits.
            string rawYmd = StYmd();
            if (!IsYmd8(rawYmd))
            {
                MessageBox.Show("매입일을 확인하세요.");
                txtYY.Focus();
                return;
            }

            string saup = AppGlobals.SaupCd;
            // Car and order type are the displayed names from the combos. The supplier filter uses
            // the code box, which holds a value only after a completed supplier search.
            string car  = SS(cboCar.Text);   // "" = 전체
            string orgb = SS(cboOrGb.Text);  // "" = 전체
            string cust = SS(txtCustCd.Text); // "" = 전체

            try
            {
                // The grid is cleared before the fetch, so a failed query leaves it empty or
                // partly filled. The finally block restores layout and the cursor in every case.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                // A null lastCust forces a header row before the first item row, even when its
                // supplier code is empty.
                string lastCust = null;
                int cnt = 0;

                // cust_020 순 — 계층 행(매입처 헤더 + 마스터 품목)
                var _deliveryService = new DeliveryService(new DeliveryRepository(WinFormsDbConnectionProvider.Instance));
                var rows = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetDeliverySaupPurchaseAsync(
                        new LedgerQuery { Saup = saup, Ymd = rawYmd, Car = car, Orgb = orgb, CustCd = cust })
                        .GetAwaiter().GetResult()
                    : _deliveryService.GetDeliverySaupPurchase(
                        new LedgerQuery { Saup = saup, Ymd = rawYmd, Car = car, Orgb = orgb, CustCd = cust });

                // A header is added whenever the supplier code differs from the previous row's, so
                // rows must arrive grouped by supplier. For example, codes A, A, B give header A,
                // two items, header B, one item; a supplier that appeared again after another
                // would get a second header.
                foreach (var row in rows)
                {
                    string custCd = SS(row.custcd_020);
                    if (lastCust == null || lastCust != custCd)
                        AddHeaderRow(SS(row.sangho));

                    // The five values follow the column order built in InitializeComponent_Impl. A
                    // null quantity list shows as blank, and a null or zero total is shown blank
                    // by FmtQ.
                    dgv.Rows.Add(
                        SS(row.jpcd_120),
                        SS(row.jpnm_020),
                        row.qtyList ?? "",
                        FmtQ(row.totQty ?? 0),
                        SS(row.danwi_020));
                    lastCust = custCd;
                    // Counts item rows only, so the status text and the no-data message ignore the
                    // header rows.
                    cnt++;
                }

                lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건  /  매입일 {FmtYmd(rawYmd)}";
                if (cnt == 0)
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // The exception is logged and its message shown. Any rows added before the failure
                // stay in the grid.
                ErrorLogger.Log("frmDELI006.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // 매입처 그룹 헤더 행 (연청색 배경 — 검색 결과 그리드는 카드/즐겨찾기와 무관하게 고정 색상)
        private void AddHeaderRow(string sangho)
        {
            int idx = dgv.Rows.Add("", sangho, "", "", "");
            var style = dgv.Rows[idx].DefaultCellStyle;
            style.BackColor = Color.FromArgb(224, 230, 244);
            // The style is set on the row's own DefaultCellStyle, which overrides both the
            // alternating-row background and the grid font for that row only.
            style.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            style.ForeColor = Color.Black;
        }

        // ====================================================
        // ── 버튼 핸들러
        // ====================================================
        private void btnSearch_Click(object sender, EventArgs e)
        {
            ProSearch();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Rows.Count includes header rows, but a search always adds a header before any item,
            // so a non-empty grid always has items.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("인쇄할 자료가 없습니다.", Text);
                return;
            }

            GridReportHelper.PrintGrid(
                owner: this,
                dgv: dgv,
                title: "배송부서사입품매입장",
                condition: BuildCond());
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("내보낼 자료가 없습니다.", Text);
                return;
            }

            // The export title carries the date in yy-MM-dd form from FmtYmd.
            GridReportHelper.ExcelExport(
                owner: this,
                dgv: dgv,
                title: "배송부서사입품매입장 " + FmtYmd(StYmd()),
                condition: BuildCond());
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        // ── 조건 문자열 ──────────────────────────────────────────────────────
        private string BuildCond()
        {
            var parts = new List<string>();
            parts.Add("매입일 : " + FmtYmd(StYmd()));
            string car = SS(cboCar.Text);
            parts.Add(car.Length > 0 ? "배송부서 : " + car : "배송부서 : 전체");
            string orgb = SS(cboOrGb.Text);
            parts.Add(orgb.Length > 0 ? "주문구분 : " + orgb : "주문구분 : 전체");
            string cust = SS(txtCustNm.Text);
            if (cust.Length > 0) parts.Add("매입처 : " + cust);
            return "[ " + string.Join("   ", parts) + " ]";
        }

        // ====================================================
        // ── 유틸
        // ====================================================
        private string StYmd()
        {
            // PadLeft only adds zeros on the left and never truncates, so MM "3" becomes "03"
            // while a three-digit month stays three digits and fails IsYmd8.
            return txtYY.Text.Trim().PadLeft(4, '0') +
                   txtMM.Text.Trim().PadLeft(2, '0') +
                   txtDD.Text.Trim().PadLeft(2, '0');
        }

        /// <summary>
        /// Null-safe trim used for every database string and control text, so later code can
        /// compare against "" without null checks.
        /// </summary>
        private static string SS(string s) => (s ?? "").Trim();

        /// <summary>
        /// An exact invariant-culture parse accepts only real calendar dates written as eight
        /// digits.
        /// </summary>
        private static bool IsYmd8(string s) =>
            DateTime.TryParseExact(s, "yyyyMMdd",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

        private static string FmtYmd(string ymd)
        {
            // Input shorter than eight characters is returned unchanged, with null returned as "".
            // Otherwise the century is dropped, so "12345678" becomes "34-56-78".
            if (ymd == null || ymd.Length < 8) return ymd ?? "";
            return ymd.Substring(2, 2) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
        }

        /// <summary>
        /// Zero shows as blank. Other values get thousands separators and at most two decimals, so
        /// 1234.5 gives "1,234.5" and 1200 gives "1,200".
        /// </summary>
        private static string FmtQ(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");

        // ====================================================
        // ── 폼 설정 저장/복원
        // ====================================================
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it on first save. Registry errors are
                // ignored so that closing or resizing never fails because of them.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { /* 레지스트리 쓰기 오류 무시 */ }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null before the first save, and the size from
                // InitializeComponent_Impl is then kept. A missing value falls back to 30, 30,
                // 1100 or 700. Width and height are raised to at least MinimumSize, which is
                // 900x560.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    SetBounds(
                        Conversions.ToInteger(key.GetValue("FORM_LEFT",   30)),
                        Conversions.ToInteger(key.GetValue("FORM_TOP",    30)),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1100)), MinimumSize.Width),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 700)),  MinimumSize.Height));
                }
            }
            catch { /* 레지스트리 읽기 오류 무시 */ }
        }

        // ====================================================
        // ── 폼 초기화 (InitializeComponent, WinForms 수동 방식)
        // ====================================================
        private void InitializeComponent_Impl()
        {
            // 컨트롤 생성
            tsMain     = new ToolStrip();
            // Every control is created before any handler is attached and before layout starts,
            // because the style helpers and AddRange calls below reference all of them.
            btnSearch  = new ToolStripButton();
            btnPrint   = new ToolStripButton();
            btnExcel   = new ToolStripButton();
            btnSettings = new ToolStripButton();
            btnClose   = new ToolStripButton();

            pnlSearch  = new Panel();
            txtYY      = new TextBox();
            txtMM      = new TextBox();
            txtDD      = new TextBox();
            btnCal     = new Button();
            cboCar     = new ComboBox();
            cboOrGb    = new ComboBox();
            txtCustCd  = new TextBox();
            txtCustNm  = new TextBox();
            btnPickCust = new Button();

            dgv        = new DataGridView();
            stBar      = new StatusStrip();
            lblStatus  = new ToolStripStatusLabel();

            // 이벤트 연결
            btnSearch.Click   += btnSearch_Click;
            btnPrint.Click    += btnPrint_Click;
            btnExcel.Click    += btnExcel_Click;
            btnSettings.Click += btnSettings_Click;
            btnClose.Click    += btnClose_Click;
            txtYY.KeyDown     += date_KeyDown;
            txtYY.Enter       += txt_Enter;
            txtMM.KeyDown     += date_KeyDown;
            txtMM.Enter       += txt_Enter;
            txtDD.KeyDown     += date_KeyDown;
            txtDD.Enter       += txt_Enter;
            btnCal.Click      += btnCal_Click;
            txtCustCd.KeyDown += txtCustCd_KeyDown;
            txtCustNm.TextChanged += txtCustNm_TextChanged;
            txtCustNm.KeyDown += txtCustNm_KeyDown;
            btnPickCust.Click += btnPickCust_Click;

            // Layout is suspended while dozens of bounds and dock settings change, and resumed
            // once at the end.
            SuspendLayout();

            // ──────────────────────────────
            // ▣ Form
            // ──────────────────────────────
            Text             = "배송부서사입품매입장";
            Tag              = "FRMDELI006";
            BackColor        = Color.FromArgb(240, 242, 248);
            // With scaling off, the fixed pixel positions used in the search panel are not
            // rescaled on high-DPI displays.
            AutoScaleMode    = AutoScaleMode.None;
            MinimumSize      = new Size(900, 560);
            KeyPreview       = true;
            Size             = new Size(1100, 700);

            // ──────────────────────────────
            // ▣ ToolStrip (상단 버튼바)
            // ──────────────────────────────
            tsMain.BackColor   = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle   = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer    = new DarkRenderer();

            // Each icon is a letter drawn by Ic. The Excel and close buttons both use "X".
            SetTsBtn(btnSearch,  "조회(F6)", Ic("V"),  Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,   "인쇄",     Ic("P"),  Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,   "엑셀",     Ic("X"),  Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings,"설정",     Ic("T"),  Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose,   "종료(ESC)",Ic("X"),  Color.FromArgb(140, 30, 30));

            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(),
                btnSettings, btnClose
            });

            // ──────────────────────────────
            // ▣ pnlSearch (검색 패널)
            // ──────────────────────────────
            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.Height    = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            // Headers sit at y=1 with height 22 and inputs start at y=23. The date block spans x 2
            // to 152 (YY 48 wide, MM and DD 34 each, then the 34-wide calendar button). Department
            // takes 152 to 302, order type 302 to 422, and the supplier block 422 to 736 (name
            // 200, code 80, button 34, totalling the 314-wide header).
            AddHdr(pnlSearch, "매입일", 2, 1, 150);
            StyleNum(txtYY, 2, 23, 48);
            StyleNum(txtMM, 50, 23, 34);
            StyleNum(txtDD, 84, 23, 34);
            // Must come after StyleNum, which sets Left alignment.
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            txtDD.TextAlign = HorizontalAlignment.Center;
            StyleCalBtn(btnCal, 118, 23);

            AddHdr(pnlSearch, "배송부서",  152, 1, 150);
            StyleCbo(cboCar,  152, 23, 150);
            AddHdr(pnlSearch, "주문구분",  302, 1, 120);
            StyleCbo(cboOrGb, 302, 23, 120);
            AddHdr(pnlSearch, "매입처",    422, 1, 314);
            StyleName(txtCustNm, 422, 23, 200);
            StyleCode(txtCustCd, 622, 23, 80);    // 매입처코드(ReadOnly, 회색 배경)
            // The name box starts in Hangul input mode because supplier names are searched by
            // name.
            this.txtCustNm.ImeMode = ImeMode.Hangul;
            StylePickBtn(btnPickCust, 702, 23);

            // The header labels were already added by AddHdr, so they come before the inputs in
            // the panel's control collection.
            pnlSearch.Controls.AddRange(new Control[]
            {
                txtYY, txtMM, txtDD, btnCal,
                cboCar, cboOrGb,
                txtCustCd, txtCustNm, btnPickCust
            });

            // ──────────────────────────────
            // ▣ dgv (그리드)
            // ──────────────────────────────
            ConfigGrid(dgv, 24);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("품번",   130, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명",   280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("수량",   240, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("합계",   120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단위",    90, ContentAlignment.MiddleCenter));
            // 기본 글자색 Black 지정
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is disabled because it would separate header rows from the items beneath
            // them.
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = true;
            }

            // ──────────────────────────────
            // ▣ stBar + lblStatus (상태 바)
            // ──────────────────────────────
            stBar.BackColor   = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip  = false;

            lblStatus.ForeColor  = Color.White;
            lblStatus.Font       = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize   = true;
            lblStatus.Spring     = true;
            lblStatus.TextAlign  = ContentAlignment.MiddleLeft;

            stBar.Items.Add(lblStatus);

            // ──────────────────────────────
            // ▣ Controls.Add (z-order: loaded-first = back)
            // ──────────────────────────────
            Controls.Add(dgv);      // Fill — 맨 뒤
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);    // Bottom — 맨 앞

            // ──────────────────────────────
            // ▣ DateInputFormatter 부착
            // ──────────────────────────────
            DateInputFormatter.AttachYY(new[] { txtYY });
            DateInputFormatter.AttachMM(new[] { txtMM });
            DateInputFormatter.AttachDD(new[] { txtDD });

            // Layout was suspended above; PerformLayout applies the docking and bounds in one
            // pass.
            ResumeLayout(false);
            PerformLayout();
        }

        // ====================================================
        // ── 스타일 헬퍼
        // ====================================================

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
            Size sz = TextRenderer.MeasureText(text, _lblFont);
            lbl.SetBounds(x, y, sz.Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        /// <summary>
        /// Unlike a measured label, the width here is fixed by the caller so headers line up over
        /// their input columns. Its height of 22 ends where the inputs start when y is 1.
        /// </summary>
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

        /// <summary>
        /// Left alignment is the default here; InitializeComponent_Impl centres the date boxes
        /// afterward.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.White;
            tb.TextAlign   = HorizontalAlignment.Left;
        }

        // ReadOnly 코드 표시 전용 textbox (custcd) — txtCustNm 옆 회색 고정 배경
        private static void StyleCode(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.FromArgb(235, 235, 235);
            tb.TextAlign   = HorizontalAlignment.Left;
            tb.ReadOnly    = true;
        }

        // 입력 가능한 이름 textbox
        private static void StyleName(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.White;
        }

        // 매입처 pick(🔍) 버튼 — 약식 버튼 패턴(파랑+흰색, 34x26)
        private static void StylePickBtn(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 26);
            b.Text      = "🔍";
            b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Font      = new Font("Segoe UI Symbol", 10f);
            b.Cursor    = Cursors.Hand;
            b.TabStop   = false;
            b.FlatAppearance.BorderSize = 0;
        }

        /// <summary>
        /// DropDownList stops free typing, so Text is always a loaded name or the blank "all" item.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font          = _tbFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private static void StyleCalBtn(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 26);
            b.Text      = "📅";
            b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Font      = new Font("Segoe UI Symbol", 10f);
            b.Cursor    = Cursors.Hand;
            b.TabStop   = false;
            b.FlatAppearance.BorderSize = 0;
        }

        /// <summary>
        /// Cells use a fixed bold 굴림 font, while column headers take their font from
        /// AppFontManager. rowH sets the template height used for every row added later.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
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
            g.RowTemplate.Height            = rowH;

            var hdr = g.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = Color.FromArgb(51, 68, 100);
            hdr.ForeColor = Color.White;
            hdr.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // 짝수 행 배경 — 검색 결과 그리드는 카드/즐겨찾기 색상과 무관하게 고정
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        /// <summary>
        /// Maps the three alignments used here to their grid equivalents; any other
        /// ContentAlignment falls back to middle-left. Each column also forces black text.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(
            string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment dgvAlign;
            switch (align)
            {
                case ContentAlignment.MiddleRight:
                    dgvAlign = DataGridViewContentAlignment.MiddleRight;
                    break;
                case ContentAlignment.MiddleCenter:
                    dgvAlign = DataGridViewContentAlignment.MiddleCenter;
                    break;
                default: // MiddleLeft, TopLeft 등 왼쪽 계열
                    dgvAlign = DataGridViewContentAlignment.MiddleLeft;
                    break;
            }

            var col = new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width      = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = dgvAlign,
                    ForeColor = Color.Black
                }
            };
            return col;
        }

        /// <summary>
        /// Fixed 96x32 size with the icon on the left and text on the right, so all toolbar buttons
        /// have the same width whatever their label.
        /// </summary>
        private static void SetTsBtn(
            ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text      = txt;
            b.AutoSize  = false;
            b.Size      = new Size(96, 32);
            b.Image     = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign  = ContentAlignment.MiddleRight;
            b.BackColor  = bg;
            b.ForeColor  = Color.White;
            b.Font       = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding    = new Padding(4, 0, 6, 0);
        }

        /// <summary>20×20 비트맵에 글자를 그려 아이콘으로 사용.</summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode     = SmoothingMode.AntiAlias;
                g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                using (var f  = new Font("굴림", 10f, FontStyle.Bold))
                using (var fmt = new StringFormat
                {
                    Alignment     = StringAlignment.Center,
                    LineAlignment = StringAlignment.Center
                })
                {
                    g.DrawString(letter, f, Brushes.White,
                        new RectangleF(0, 0, 20, 20), fmt);
                }
            }
            return bmp;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // components holds only what InitializeComponent registered in it; the controls
                // themselves are disposed through the form's control collection by base.Dispose.
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Creates the components container and attaches the form-level events; control creation
        /// happens afterward in InitializeComponent_Impl.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new Container();
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(1100, 700);
            Name = "frmDELI006";
            Text = "배송부서사입품매입장";
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
            ResumeLayout(false);
        }

        private class ItemRow
        {
            public string custcd_020 { get; set; }
            public string sangho { get; set; }
            public string jpcd_120 { get; set; }
            public string jpnm_020 { get; set; }
            public string danwi_020 { get; set; }
        }

        // ── 다크 ToolStrip 렌더러 ────────────────────────────────────────
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
