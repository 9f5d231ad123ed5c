/*
 * Shows one item's stock ledger for a date range and a distribution center, as a grid with an
 * opening-stock row followed by one row per movement and a running balance. The user picks a
 * center from the combo filled from WJ010, then types an item name and presses Enter to fill the
 * item code and spec from a search popup. ProSearch checks those inputs and gets the ledger from
 * the local StockService when the API client is not logged in, or from the API otherwise. It then
 * turns each movement into grid quantities and fills the purchase and sales totals. Quantities can
 * also be shown split into box and each columns, driven by AppSetting.StockBoxDisp through
 * SetupBoxEaColumns, PutQty and BoxEa. Window bounds are restored from a per-form key under
 * HKEY_CURRENT_USER on Load and saved there on resize and close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Win32;
using Microsoft.Data.SqlClient;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// MDI child form whose controls are all built in code by InitializeComponent_Impl; it removes
    /// its own menu tab from frmMain when closed.
    /// </summary>
    public class frmSTOCK07 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Program id used as the form Tag, as the key for RemoveMenuTab, and to build the registry
        /// path.
        /// </summary>
        private readonly string _progId;
        private readonly string _regRoot;
        /// <summary>
        /// Set only in Form_Shown, so resizes caused by construction and by RestoreSettings during
        /// Load are not saved back to the registry.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Shared by every instance and never disposed; _lblFont is used for header labels, _tbFont
        /// for text boxes, the combo and the tilde label.
        /// </summary>
        private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9F, System.Drawing.FontStyle.Bold);
        private static readonly System.Drawing.Font _tbFont = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);

        /// <summary>
        /// Never assigned in this class, so Dispose only releases it if something else sets it.
        /// </summary>
        private System.ComponentModel.IContainer? components = null;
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
        private System.Windows.Forms.Button btnCalSt;
        private System.Windows.Forms.TextBox txtEdYY;
        private System.Windows.Forms.TextBox txtEdMM;
        private System.Windows.Forms.TextBox txtEdDD;
        private System.Windows.Forms.Button btnCalEd;
        private System.Windows.Forms.ComboBox cboCenterCd;
        private System.Windows.Forms.TextBox txtJpNm;
        private System.Windows.Forms.TextBox txtJpCd;
        private System.Windows.Forms.TextBox txtUnit;
        private System.Windows.Forms.TextBox txtHapIp;
        private System.Windows.Forms.TextBox txtHapSl;
        private System.Windows.Forms.DataGridView dgv;
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        /// <summary>
        /// The controls must exist before the event handlers that use them run, so
        /// InitializeComponent_Impl is called before the Load, Shown and Resize handlers are
        /// attached.
        /// </summary>
        public frmSTOCK07(string progId = "FRMSTOCK07")
        {
            _progId  = progId;
            // Drops the first three characters of the id, so the default "FRMSTOCK07" gives
            // "SOFTWARE\QUATAFEN\SETTINGS\frmSTOCK07"; an id shorter than three characters throws
            // here.
            _regRoot = "SOFTWARE\\QUATAFEN\\SETTINGS\\frm" + progId.Substring(3);
            InitializeComponent();
            InitializeComponent_Impl();

            this.Load         += Form_Load;
            this.Shown        += Form_Shown;
            this.FormClosed   += Form_FormClosed;
            this.Resize       += Form_Resize;
        }

        /// <summary>
        /// Standard dispose pattern; base.Dispose runs in finally, so the form is still torn down
        /// if disposing the container throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        /// <summary>
        /// No controls are built here; InitializeComponent_Impl does that work.
        /// </summary>
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Bounds are restored before the combo is filled and the dates are set. The default range
        /// runs from day 01 of the current month to day 31 of it.
        /// </summary>
        private void Form_Load(object? sender, EventArgs e)
        {
            RestoreSettings();
            LoadCombos();
            var dt = DateTime.Now;
            txtStYY.Text = dt.ToString("yyyy");
            txtStMM.Text = dt.ToString("MM");
            txtStDD.Text = "01";
            txtEdYY.Text = dt.ToString("yyyy");
            txtEdMM.Text = dt.ToString("MM");
            txtEdDD.Text = "31";
        }

        /// <summary>
        /// Only from this point do resizes persist bounds; the first date box gets focus so typing
        /// can start right away.
        /// </summary>
        private void Form_Shown(object? sender, EventArgs e)
        {
            _formShown = true;
            txtStYY.Focus();
        }

        /// <summary>
        /// Bounds are skipped while minimized so the minimized position does not overwrite the last
        /// normal one; the MDI parent cast yields null when the form is not hosted by frmMain.
        /// </summary>
        private void Form_FormClosed(object? sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab(_progId);
        }

        /// <summary>
        /// Saves on every resize after the form is shown, unless minimized, so the last size
        /// survives even if the form never closes normally.
        /// </summary>
        private void Form_Resize(object? sender, EventArgs e)
        {
            if (!_formShown || this.WindowState == System.Windows.Forms.FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ── 단축키 ───────────────────────────────────────
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            // Each key mirrors a toolbar button: F6 search, F9 print, F10 Excel, F12 printer
            // setup, Escape close; returning true stops the key from reaching the focused control.
            switch (keyData)
            {
                case System.Windows.Forms.Keys.F6: ProSearch(); return true;
                case System.Windows.Forms.Keys.F9:  GridReportHelper.PrintGrid(this, dgv, "품목수불장", BuildCond()); return true;
                case System.Windows.Forms.Keys.F10: GridReportHelper.ExcelExport(this, dgv, "품목수불장", BuildCond()); return true;
                case System.Windows.Forms.Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case System.Windows.Forms.Keys.Escape: this.Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // ── 달력 ─────────────────────────────────────────
        private void btnCalSt_Click(object? sender, EventArgs e) => SaleReportHelper.ShowDatePicker(btnCalSt, txtStYY, txtStMM, txtStDD);
        /// <summary>
        /// Both calendar buttons hand their own year, month and day boxes to the shared date
        /// picker, which writes the chosen date back into them.
        /// </summary>
        private void btnCalEd_Click(object? sender, EventArgs e) => SaleReportHelper.ShowDatePicker(btnCalEd, txtEdYY, txtEdMM, txtEdDD);

        // ── 콤보 로드 (WJ010 = code_010/name_010, 'M'=물류센터) ──
        private void LoadCombos()
        {
            // Items are stored as "code name" strings and CodeOf later cuts the code back out. A
            // query failure is logged and leaves the list empty, and ProSearch then refuses to run
            // because no center can be read.
            cboCenterCd.Items.Clear();
            try
            {
                using var conn = DbHelper.GetMainConnection();
                foreach (var r in conn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }))
                    cboCenterCd.Items.Add($"{r.code} {r.name}".Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCK07.LoadCombos", ex); }
            // Selects the first center by default so a search can run without touching the combo.
            if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
        }

        // ── 콤보 코드 추출 (첫 공백 앞까지) ──
        private static string CodeOf(System.Windows.Forms.ComboBox cbo)
        {
            // Returns the text before the first space, e.g. "01 Center" gives "01"; text with no
            // space is returned whole and empty text gives "". After Trim the space can never be
            // at index 0.
            var s = (cbo.Text ?? "").Trim();
            if (s.Length == 0) return "";
            int p = s.IndexOf(' ');
            return p > 0 ? s.Substring(0, p) : s;
        }

        // ── 품명 / 상품검색 ──
        // — 품명 Enter 시 상품검색 팝업(JepumSearchHelper.Search) 실행, 선택 시 상품코드·규격 채움
        private void txtJpNm_KeyDown(object? sender, System.Windows.Forms.KeyEventArgs e)
        {
            // SuppressKeyPress keeps Enter from reaching the text box, so no beep or extra input
            // follows the search popup.
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                e.SuppressKeyPress = true;
                DoJpSearch();
            }
        }

        /// <summary>
        /// Only an empty name clears the code and spec; editing the name to other text keeps the
        /// last chosen code, and that code is what ProSearch queries.
        /// </summary>
        private void txtJpNm_TextChanged(object? sender, EventArgs e)
        {
            // 품명을 비우면 상품코드·규격도 초기화
            if (txtJpNm.Text.Trim().Length == 0) { txtJpCd.Text = ""; txtUnit.Text = ""; }
        }

        /// <summary>
        /// The item code can only be filled from this popup, since txtJpCd is read-only; a null
        /// result means the popup was cancelled and the previous choice is cleared.
        /// </summary>
        private void DoJpSearch()
        {
            var key = (txtJpNm.Text ?? "").Trim();
            if (key.Length == 0) return;
            try
            {
                var r = JepumSearchHelper.Search(key, "", "", "", "", "", this, false);
                if (r == null)
                {
                    // 취소 — 초기화
                    txtJpCd.Text = ""; txtUnit.Text = "";
                    txtJpNm.Focus(); txtJpNm.SelectAll();
                    return;
                }
                // The code is set before the name, so the TextChanged handler fired by the new
                // name sees a filled code and does not clear it.
                txtJpCd.Text = r.JpCd;   // 상품코드
                txtJpNm.Text = r.JpNm;   // 품명
                txtUnit.Text = r.Unit;   // 규격
                txtJpNm.Focus();
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCK07.DoJpSearch", ex); }
        }

        // ── 일자 입력 Enter → 다음 필드, 마지막 일자 → 물류센터 ──
        private void ymd_KeyDown(object? sender, System.Windows.Forms.KeyEventArgs e)
        {
            // The ifs run in sequence but only one can match because sender does not change; each
            // Enter moves to the next date part and the last one jumps to the center combo.
            if (e.KeyCode != System.Windows.Forms.Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (sender == txtStYY) { txtStMM.Focus(); txtStMM.SelectAll(); }
            if (sender == txtStMM) { txtStDD.Focus(); txtStDD.SelectAll(); }
            if (sender == txtStDD) { txtEdYY.Focus(); txtEdYY.SelectAll(); }
            if (sender == txtEdYY) { txtEdMM.Focus(); txtEdMM.SelectAll(); }
            if (sender == txtEdMM) { txtEdDD.Focus(); txtEdDD.SelectAll(); }
            if (sender == txtEdDD) { cboCenterCd.Focus(); }
        }

        /// <summary>
        /// SelectAll is deferred with BeginInvoke so it runs after the pending focus and mouse
        /// handling, which would otherwise reset the selection to a caret.
        /// </summary>
        private void txt_Enter(object? sender, EventArgs e)
        {
            if (sender is System.Windows.Forms.TextBox tb)
                this.BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // 물류센터 → 품명 Enter 이동
        private void cboCenterCd_KeyDown(object? sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Moves from the center combo to the item name field on Enter.
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                e.SuppressKeyPress = true;
                txtJpNm.Focus();
            }
        }

        // ── 조회 ─────────────────────────────────────────
        private void ProSearch()
        {
            // The date is the three boxes joined as yyyyMMdd, for example "2024"+"03"+"01" gives
            // "20240301". Month and day are zero-padded to two digits, and a short result on the
            // left to 8 characters. The end day defaults to "31" and is passed as typed.
            string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // The end date is built the same way and becomes the as-of date of the query.
            string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

            // Both checks below run before anything is cleared, so a rejected search leaves the
            // previous grid and totals on screen.
            string center = CodeOf(cboCenterCd);
            string jpCd   = txtJpCd.Text.Trim();

            // 품목 필수
            if (jpCd.Length == 0)
            {
                System.Windows.Forms.MessageBox.Show("상품을 입력 후에 조회하세요.", this.Text,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                txtJpNm.Focus();
                return;
            }
            // 물류센터 필수
            if (center.Length == 0)
            {
                System.Windows.Forms.MessageBox.Show("물류센터 입력 후에 조회하세요.", this.Text,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                cboCenterCd.Focus();
                return;
            }

            // The wait cursor and the suspended layout are both restored in finally, which also
            // covers the early return when nothing is found.
            try
            {
                Cursor = System.Windows.Forms.Cursors.WaitCursor;
                dgv.SuspendLayout();
                // Rows and totals are cleared before the query, so an error or an empty result
                // never leaves the previous item's figures visible.
                dgv.Rows.Clear();
                txtHapIp.Text = ""; txtHapSl.Text = "";

                // The ledger is requested from stYmd up to the end date for one center and one
                // item code within the current business unit.
                var q = new SylaFen.Core.Models.StockQuery
                {
                    PeriodStartYmd = stYmd,
                    AsOfYmd   = edYmd,                       // 기준일 = 종료일
                    Center    = center,
                    StartJpCd = jpCd,
                    Saup      = AppGlobals.SaupCd
                };
                SylaFen.Core.Models.ItemLedgerData vd;
                // The logged-out path reads the database through StockService; the logged-in path
                // calls the API and blocks the UI thread on GetResult until it answers.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                    vd = new SylaFen.Core.Services.StockService(new SylaFen.Core.Data.StockRepository(WinFormsDbConnectionProvider.Instance)).GetItemLedger(q);
                else
                    vd = QuatafenApiClient.Instance.GetItemLedgerAsync(q).GetAwaiter().GetResult();
                // Units per box, used to convert box counts to units and back for display;
                // PrevStock is the balance before the period.
                decimal boxCnt  = vd.BoxCnt;   // 박스당 낱개수
                decimal presum = vd.PrevStock;
                var lines = vd.Lines;

                // A search counts as empty only when there are no movements and the opening
                // balance is zero; a nonzero opening balance with no movements still shows the
                // opening row.
                if (lines.Count == 0 && presum == 0m)
                {
                    System.Windows.Forms.MessageBox.Show("조건에 해당하는 자료가 없습니다.", this.Text,
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                // juqty is the running balance after each row and starts at the opening stock;
                // hapIp and hapSl only collect purchase and sales quantities.
                decimal juqty = presum;          // 누계(기초 포함)
                decimal hapIp = 0m, hapSl = 0m;  // 합계 변수

                // [기초] 전일재고 행 — 날짜는 비워둔다.
                int bi = dgv.Rows.Add("", "[기초]전일재고", "", "", "", "", "", "");
                // The opening balance goes in both the purchase column and the balance column,
                // with the date left blank.
                PutQty(dgv.Rows[bi], 2, presum, boxCnt);   // 매입 컬럼엔 누계만 표시
                PutQty(dgv.Rows[bi], 6, presum, boxCnt);   // 현재고 누계(기초)

                // Row quantity in units is boxCnt × qbox + qea, with nulls as 0; e.g. 12 per box,
                // 3 boxes and 5 loose gives 41.
                foreach (var r in lines)
                {
                    // 행 수량 = 박스수 × 박스당낱개수 + 낱개수
                    decimal rowQty = boxCnt * (r.qbox ?? 0m) + (r.qea ?? 0m);

                    // 일자: YYYYMMDD → YYYY/MM/DD
                    string dispYmd = (r.ymd ?? "").Trim();
                    // An eight-character "20240315" becomes "2024/03/15"; shorter values are shown
                    // as stored.
                    if (dispYmd.Length >= 8)
                        dispYmd = dispYmd.Substring(0, 4) + "/" + dispYmd.Substring(4, 2) + "/" + dispYmd.Substring(6, 2);

                    // 내용: "[매입]입고" 형태 ("[" + 구분 + "]" + 적요)
                    string ctg  = "[" + (r.gb  ?? "").Trim() + "]" + (r.juk ?? "").Trim();

                    // 매입/매출 수량, 단가/금액
                    decimal rowIp = 0m, rowSl = 0m;
                    // Price and amount stay blank unless a case below fills them; a gb value
                    // matching no case leaves the balance unchanged and shows blank quantities.
                    string dispGa = "", dispAmt = "";
                    string ltype = (r.gb ?? "").Trim();
                    switch (ltype)
                    {
                        // 매입 adds to the balance and to the purchase total and shows its price and
                        // amount.
                        case "매입":
                            juqty += rowQty;
                            hapIp += rowQty;
                            rowIp  = rowQty;
                            dispGa = FmtN(r.eaga ?? 0m);
                            dispAmt = FmtN(r.hap  ?? 0m);
                            break;
                        // 매출 subtracts from the balance and adds to the sales total.
                        case "매출":
                            juqty -= rowQty;
                            hapSl += rowQty;
                            rowSl  = rowQty;
                            dispGa = FmtN(r.eaga ?? 0m);
                            dispAmt = FmtN(r.hap  ?? 0m);
                            break;
                        // 실사 replaces the balance with the counted quantity, shows the count in
                        // the purchase column and the difference in the sales column. From a
                        // balance of 50, a count of 47 shows 47 and 3; a count of 55 shows 55 and
                        // -5. It has no price and is left out of both totals.
                        case "실사":
                            decimal prev = juqty;
                            juqty = rowQty;
                            rowIp = rowQty;
                            rowSl = prev - rowQty;
                            break;
                        // 이동입고 and 이동출고 move the balance and show price and amount, but are left
                        // out of the purchase and sales totals.
                        case "이동입고":
                            juqty += rowQty;
                            rowIp  = rowQty;
                            dispGa = FmtN(r.eaga ?? 0m);
                            dispAmt = FmtN(r.hap  ?? 0m);
                            break;
                        case "이동출고":
                            juqty -= rowQty;
                            rowSl  = rowQty;
                            dispGa = FmtN(r.eaga ?? 0m);
                            dispAmt = FmtN(r.hap  ?? 0m);
                            break;
                    }

                    // Only the first eight columns are filled here; PutQty then writes columns 2,
                    // 3 and 6 and their box/each columns appended after them.
                    int ri = dgv.Rows.Add(dispYmd, ctg, "", "", dispGa, dispAmt, "", (r.memo ?? "").Trim());
                    PutQty(dgv.Rows[ri], 2, rowIp, boxCnt);   // 매입
                    PutQty(dgv.Rows[ri], 3, rowSl, boxCnt);   // 매출
                    PutQty(dgv.Rows[ri], 6, juqty, boxCnt);   // 현재고
                }

                // 합계: 박스·낱개 환산 반영
                txtHapIp.Text = BoxEa(hapIp, boxCnt);
                // The status line shows the movement count, the padded date range and the closing
                // balance after the last row.
                txtHapSl.Text = BoxEa(hapSl, boxCnt);
                lblStatus.Text = $"  조회 완료 — {lines.Count:#,##0}건   /   기간 {stYmd} ~ {edYmd}   /   현재고 {BoxEa(juqty, boxCnt)}";
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCK07.ProSearch", ex); System.Windows.Forms.MessageBox.Show("조회 오류: " + ex.Message, this.Text); }
            finally { dgv.ResumeLayout(); Cursor = System.Windows.Forms.Cursors.Default; }
        }

        // ── 박스·낱개 분리 헬퍼 ──
        private static bool StockBoxDisp => AppSetting.StockBoxDisp();

        // 분리 표시 시 "박스/낱개", 박스당 낱개수 1 이하이면 "/" + 낱개
        private static string BoxEa(decimal tot, decimal cnt)
        {
            // StockBoxDisp is read from AppSetting on every call, whereas the grid columns use the
            // value captured in _beBox at setup. Zero shows as blank and the combined form as
            // "1,234.5". With 1 or fewer units per box everything is shown as loose after "/".
            // Otherwise 41 with 12 per box gives "3/5", and -41 gives "-3/-5" because Truncate
            // rounds toward zero.
            if (tot == 0m) return "";
            if (!StockBoxDisp) return tot.ToString("#,##0.##");
            if (cnt <= 1m) return "/" + tot.ToString("#,##0.##");
            decimal box = Math.Truncate(tot / cnt);
            decimal ea  = tot - box * cnt;
            return box.ToString("#,##0.##") + "/" + ea.ToString("#,##0.##");
        }

        /// <summary>
        /// Captured once in SetupBoxEaColumns; decides both which columns are hidden and whether
        /// PutQty fills the split cells.
        /// </summary>
        private bool _beBox;                                               // 박스·낱개 분리 적용 여부
        /// <summary>
        /// Maps an original quantity column index to the indexes of its added box and each columns.
        /// </summary>
        private readonly Dictionary<int, (int box, int ea)> _beCols = new Dictionary<int, (int box, int ea)>(); // 수량 컬럼 → (박스,낱개) 컬럼
        /// <summary>
        /// Original quantity columns in setup order; ApplyBoxEaHeader walks them to build the
        /// header groups.
        /// </summary>
        private readonly List<int> _beOrder = new List<int>();             // 원본 수량 컬럼 순서

        // 박스·낱개 분리 컬럼 생성: 각 수량 컬럼(qtyCols) 뒤에 "X 박스"/"X 낱개" 2개를 추가.
        // – 분리 표시(StockBoxDisp=1)이면 원래 수량 컬럼을 숨기고, 결합 표시(=0)이면 박스·낱개 컬럼을 숨긴다.
        private void SetupBoxEaColumns(params int[] qtyCols)
        {
            // The new columns are appended at the end, so for columns 2, 3 and 6 they take indexes
            // 8–9, 10–11 and 12–13. Their width is two thirds of the original with a minimum of
            // 56, e.g. 90 gives 60. They copy the original sort mode, which is already
            // NotSortable.
            _beBox = StockBoxDisp;
            foreach (int q in qtyCols)
            {
                var orig = dgv.Columns[q];
                string t = (orig.HeaderText ?? "").Trim();
                // 원본 수량 컬럼 폭의 2/3 (최소 56)
                int half = Math.Max(56, orig.Width * 2 / 3);
                var b = NewCol(t + " 박스", half, System.Drawing.ContentAlignment.MiddleRight);
                var e = NewCol(t + " 낱개", half, System.Drawing.ContentAlignment.MiddleRight);
                b.SortMode = orig.SortMode; e.SortMode = orig.SortMode;
                int bi = dgv.Columns.Add(b);
                int ei = dgv.Columns.Add(e);
                _beCols[q] = (bi, ei);
                _beOrder.Add(q);
            }
            // DisplayIndex moves each pair right after its original; handled in ascending order
            // this gives the display order 0,1,2,8,9,3,10,11,4,5,6,12,13,7. Only one of the two
            // views stays visible: the original column in split mode, the pair otherwise.
            foreach (int q in _beOrder)
            {
                var (bi, ei) = _beCols[q];
                dgv.Columns[bi].DisplayIndex = dgv.Columns[q].DisplayIndex + 1;
                dgv.Columns[ei].DisplayIndex = dgv.Columns[bi].DisplayIndex + 1;
                if (_beBox)
                {
                    GridColumnChooser.SetSystemHidden(dgv.Columns[q], true);
                }
                else
                {
                    GridColumnChooser.SetSystemHidden(dgv.Columns[bi], true);
                    GridColumnChooser.SetSystemHidden(dgv.Columns[ei], true);
                }
            }
        }

        // 분리 표시에서는 "X 박스"/"X 낱개"를 상위 그룹 "X" + 하위 "박스"/"낱개"로 묶어 헤더 2행.
        private void ApplyBoxEaHeader()
        {
            // Runs only in split mode and only after SetupBoxEaColumns has filled _beOrder; any
            // failure is logged and the grid keeps its single-row headers.
            try
            {
                if (!_beBox || _beOrder.Count == 0) return;
                var groups = new List<(string, int[])>();
                var subTitles = new Dictionary<int, string>();
                foreach (int q in _beOrder)
                {
                    var (bi, ei) = _beCols[q];
                    // Each group takes the original column's header, e.g. "매입" over columns 8 and
                    // 9, with the sub-titles 박스 and 낱개 below.
                    groups.Add(((dgv.Columns[q].HeaderText ?? "").Trim(), new[] { bi, ei }));
                    subTitles[bi] = "박스";
                    subTitles[ei] = "낱개";
                }
                GridGroupHeader.Attach(dgv, groups, subTitles);
            }
            catch (Exception ex) { ErrorLogger.Log(GetType().Name + ".ApplyBoxEaHeader", ex); }
        }

        /// <summary>
        /// The original column always gets the combined value even when hidden. The split cells are
        /// blanked when split display is off or the total is zero. With 12 per box, 41 shows 3 and
        /// 5 and 5 shows a blank box cell and 5; qi without split columns stops after the first
        /// cell.
        /// </summary>
        private void PutQty(System.Windows.Forms.DataGridViewRow row, int qi, decimal tot, decimal cnt)
        {
            // 셀에는 항상 단일 값(tot)만 넣는다
            row.Cells[qi].Value = tot == 0m ? "" : FmtN(tot);
            // 박스·낱개 분리 컬럼이 없으면 단일 컬럼만으로 표시
            if (!_beCols.TryGetValue(qi, out var bcols)) return;
            {
               if (!_beBox || tot == 0m) { row.Cells[bcols.box].Value = ""; row.Cells[bcols.ea].Value = ""; }
               else
               {
                  SplitQty(tot, cnt, out decimal bx, out decimal ea);
                  row.Cells[bcols.box].Value = bx == 0m ? "" : FmtN(bx);
                  row.Cells[bcols.ea].Value = ea == 0m ? "" : FmtN(ea);
               }
            }
        }

        /// <summary>
        /// Splits the absolute value and then puts the sign back on both parts, so -41 with 12 per
        /// box gives -3 and -5. With 1 or fewer per box the whole amount goes to loose units.
        /// </summary>
        private static void SplitQty(decimal tot, decimal cnt, out decimal box, out decimal ea)
        {
            decimal a = Math.Abs(tot);
            if (cnt <= 1m) { box = 0m; ea = a; }
            else { box = Math.Truncate(a / cnt); ea = a - box * cnt; }
            if (tot < 0m) { box = -box; ea = -ea; }
        }

        /// <summary>
        /// Thousands separators and up to two decimals, e.g. 1234.5 gives "1,234.5"; zero gives
        /// "0", so callers that want a blank cell check for zero first.
        /// </summary>
        private static string FmtN(decimal v) => v.ToString("#,##0.##");

        // ── 보고서 조건 문자열 ────────────────────────────
        private string BuildCond()
        {
            // Built from the raw box text rather than the padded search dates. The full combo
            // text, code and name, is added only when non-empty, and likewise the item name.
            string cond = $"조회일자 : {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
            string center = (cboCenterCd.Text ?? "").Trim();
            if (center.Length > 0) cond += "    물류센터 : " + center;
            string jpNm = (txtJpNm.Text ?? "").Trim();
            if (jpNm.Length > 0) cond += "    상품 : " + jpNm;
            return cond;
        }

        // ── 버튼 ────────────────────────────────────────
        private void btnSearch_Click(object? sender, EventArgs e)   => ProSearch();
        /// <summary>
        /// The print and Excel buttons pass the grid as it is, so they output whatever the last
        /// search left in it.
        /// </summary>
        private void btnPrint_Click(object? sender, EventArgs e)    => GridReportHelper.PrintGrid(this, dgv, "품목수불장", BuildCond());
        private void btnExcel_Click(object? sender, EventArgs e)    => GridReportHelper.ExcelExport(this, dgv, "품목수불장", BuildCond());
        private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e)    => this.Close();

        // ── 설정 저장/복원 ───────────────────────────────
        private void SaveSettings()
        {
            // CreateSubKey creates the key on first save; each bound is stored as a DWORD and any
            // registry error is ignored.
            try
            {
                using var k = Registry.CurrentUser.CreateSubKey(_regRoot);
                if (k == null) return;
                k.SetValue("FORM_LEFT",   this.Left,   RegistryValueKind.DWord);
                k.SetValue("FORM_TOP",    this.Top,    RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH",  this.Width,  RegistryValueKind.DWord);
                k.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// On first run there is no key and the size set in InitializeComponent_Impl stays. A
        /// missing value falls back to 50, 50, 1280 and 800. Width and height are raised to
        /// MinimumSize, while position is applied as stored.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using var k = Registry.CurrentUser.OpenSubKey(_regRoot);
                if (k == null) return;
                int left   = Convert.ToInt32(k.GetValue("FORM_LEFT",   50));
                int top    = Convert.ToInt32(k.GetValue("FORM_TOP",    50));
                int width  = Convert.ToInt32(k.GetValue("FORM_WIDTH",  1280));
                int height = Convert.ToInt32(k.GetValue("FORM_HEIGHT", 800));
                this.SetBounds(left, top, Math.Max(width, this.MinimumSize.Width), Math.Max(height, this.MinimumSize.Height));
            }
            catch { }
        }

        // ════════════════════════════════════════════════
        //  레이아웃
        // ════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // All controls are created before any handler is attached or styled, and everything
            // below uses fixed pixel positions because AutoScaleMode is None.
            tsMain = new System.Windows.Forms.ToolStrip();
            btnSearch = new System.Windows.Forms.ToolStripButton();
            btnPrint = new System.Windows.Forms.ToolStripButton();
            btnExcel = new System.Windows.Forms.ToolStripButton();
            btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            btnClose = new System.Windows.Forms.ToolStripButton();

            pnlSearch = new System.Windows.Forms.Panel();
            // 조회일자
            txtStYY = new System.Windows.Forms.TextBox(); txtStMM = new System.Windows.Forms.TextBox(); txtStDD = new System.Windows.Forms.TextBox();
            btnCalSt = new System.Windows.Forms.Button();
            txtEdYY = new System.Windows.Forms.TextBox(); txtEdMM = new System.Windows.Forms.TextBox(); txtEdDD = new System.Windows.Forms.TextBox();
            btnCalEd = new System.Windows.Forms.Button();
            cboCenterCd = new System.Windows.Forms.ComboBox();
            txtJpNm = new System.Windows.Forms.TextBox(); txtJpCd = new System.Windows.Forms.TextBox();
            txtUnit = new System.Windows.Forms.TextBox();
            txtHapIp = new System.Windows.Forms.TextBox(); txtHapSl = new System.Windows.Forms.TextBox();
            dgv = new System.Windows.Forms.DataGridView();
            stBar = new System.Windows.Forms.StatusStrip();
            lblStatus = new System.Windows.Forms.ToolStripStatusLabel();

            // ── 이벤트 연결 ───────────────────────────────
            btnSearch.Click     += btnSearch_Click;
            // The date boxes share one Enter-key chain and one select-all-on-focus handler; the
            // item name also selects all on focus.
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            foreach (var tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
            {
                tb.KeyDown += ymd_KeyDown;
                tb.Enter   += txt_Enter;
            }
            btnCalSt.Click      += btnCalSt_Click;
            btnCalEd.Click      += btnCalEd_Click;
            cboCenterCd.KeyDown += cboCenterCd_KeyDown;
            txtJpNm.KeyDown     += txtJpNm_KeyDown;
            txtJpNm.TextChanged += txtJpNm_TextChanged;
            txtJpNm.Enter       += txt_Enter;

            this.SuspendLayout();

            this.Text              = "품목수불장";
            this.Tag               = _progId;
            this.BackColor         = System.Drawing.Color.FromArgb(240, 242, 248);
            // With no automatic scaling, the hard-coded coordinates stay as written at any system
            // DPI.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.MinimumSize  = new System.Drawing.Size(1180, 680);
            // KeyPreview lets the form see keys first even while a child control has focus.
            this.KeyPreview   = true;
            this.Size = new System.Drawing.Size(1280, 800);

            // ── 툴바 ──────────────────────────────────────
            tsMain.BackColor      = System.Drawing.Color.FromArgb(51, 68, 100);
            tsMain.GripStyle      = System.Windows.Forms.ToolStripGripStyle.Hidden;
            tsMain.ShowItemToolTips = false;
            tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            // DarkRenderer keeps the toolbar's own background in a flat single colour instead of
            // the default gradient.
            tsMain.Renderer       = new DarkRenderer();
            SetTsBtn(btnSearch,    "조회(F6)", Ic("V"), System.Drawing.Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,     "인쇄(F9)", Ic("P"), System.Drawing.Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,     "엑셀(F10)", Ic("X"), System.Drawing.Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup,"설정(F12)", Ic("T"), System.Drawing.Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose,     "종료(ESC)", Ic("X"), System.Drawing.Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { btnSearch,
                new System.Windows.Forms.ToolStripSeparator(), btnPrint, btnExcel,
                new System.Windows.Forms.ToolStripSeparator(), btnPrintSetup, btnClose });

            // ── 조회조건 패널 ─────────────────────────────
            pnlSearch.Dock      = System.Windows.Forms.DockStyle.Top;
            // The panel holds two rows of fields: headers at y 1 and 49, inputs at y 23 and 71,
            // each right under its 22-pixel header.
            pnlSearch.Height    = 96;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 조회일자
            AddHdr(pnlSearch, "조회일자", 2, 1, 328);
            // StyleNum right-aligns, so the date boxes are set to centred afterwards.
            StyleNum(txtStYY, 2, 48, 23); StyleNum(txtStMM, 50, 34, 23); StyleNum(txtStDD, 84, 34, 23);
            txtStYY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            txtStMM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            txtStDD.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // Calendar buttons are left out of tab order so Tab and Enter stay on the date boxes.
            btnCalSt.SetBounds(120, 23, 34, 24);
            btnCalSt.Text   = "📅";
            btnCalSt.Font   = new System.Drawing.Font("Segoe UI Symbol", 10F);
            btnCalSt.FlatAppearance.BorderSize = 0;
            btnCalSt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnCalSt.BackColor = System.Drawing.Color.FromArgb(60, 80, 120);
            btnCalSt.ForeColor = System.Drawing.Color.White;
            btnCalSt.TabStop   = false;

            var lblTilde = new System.Windows.Forms.Label
            {
                Text      = "~",
                Location  = new System.Drawing.Point(158, 23),
                Size      = new System.Drawing.Size(12, 24),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Font      = _tbFont
            };
            pnlSearch.Controls.Add(lblTilde);

            StyleNum(txtEdYY, 176, 48, 23); StyleNum(txtEdMM, 224, 34, 23); StyleNum(txtEdDD, 258, 34, 23);
            txtEdYY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            txtEdMM.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            txtEdDD.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            btnCalEd.SetBounds(294, 23, 34, 24);
            btnCalEd.Text   = "📅";
            btnCalEd.Font   = new System.Drawing.Font("Segoe UI Symbol", 10F);
            btnCalEd.FlatAppearance.BorderSize = 0;
            btnCalEd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnCalEd.BackColor = System.Drawing.Color.FromArgb(60, 80, 120);
            btnCalEd.ForeColor = System.Drawing.Color.White;
            btnCalEd.TabStop   = false;

            // The date boxes and buttons are added to the panel only after they are positioned.
            pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[] {
                txtStYY, txtStMM, txtStDD, btnCalSt,
                txtEdYY, txtEdMM, txtEdDD, btnCalEd });

            // 물류센터
            AddHdr(pnlSearch, "물류센터", 330, 1, 170);
            // DropDownList only allows listed entries, so CodeOf always reads a "code name" item
            // from LoadCombos.
            StyleCbo(cboCenterCd, 330, 170, 23);
            pnlSearch.Controls.Add(cboCenterCd);

            // 품명
            AddHdr(pnlSearch, "품명", 2, 49, 360);
            StyleTb(txtJpNm, 2, 240, 71);
            // Starts the item name field in Hangul input mode.
            txtJpNm.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            // The code box is read-only and skipped by Tab because only DoJpSearch fills it.
            StyleTb(txtJpCd, 242, 120, 71);
            txtJpCd.ReadOnly = true; txtJpCd.TabStop = false;

            // 규격
            AddHdr(pnlSearch, "규격", 362, 49, 130);
            StyleTb(txtUnit, 362, 130, 71);
            txtUnit.ReadOnly = true; txtUnit.BackColor = System.Drawing.Color.FromArgb(235,238,245);

            // 매입합
            AddHdr(pnlSearch, "매입합", 492, 49, 130);
            // The total boxes are read-only; ProSearch writes them through BoxEa.
            StyleNum(txtHapIp, 492, 130, 71); txtHapIp.ReadOnly = true;
            txtHapIp.BackColor = System.Drawing.Color.FromArgb(255, 224, 240);

            // 매출합
            AddHdr(pnlSearch, "매출합", 622, 49, 130);
            StyleNum(txtHapSl, 622, 130, 71); txtHapSl.ReadOnly = true;
            txtHapSl.BackColor = System.Drawing.Color.FromArgb(255, 224, 240);

            pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[]
            {
                txtJpNm, txtJpCd, txtUnit, txtHapIp, txtHapSl
            });

            // ── 그리드 ───────────────────────────────────
            ConfigGrid(dgv, 26);
            // Column indexes 0–7 are fixed by the order of the adds below, and ProSearch and
            // PutQty rely on them (2 purchase, 3 sales, 6 balance).
            dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            // 수불부 컬럼: 일자/적요/매입/매출/단가/금액/현재고/참고사항
            dgv.Columns.Add(NewCol("일자",   92, System.Drawing.ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("적요",   300, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("매입",   90, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출",   90, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단가",   80, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액",   95, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현재고", 95, System.Drawing.ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("참고사항", 170, System.Drawing.ContentAlignment.MiddleLeft));
            dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            // Sorting is disabled because the running balance only reads correctly in row order.
            foreach (System.Windows.Forms.DataGridViewColumn c in dgv.Columns) c.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 매입/매출/현재고 수량 컬럼 → 박스·낱개 분리 컬럼 추가
            SetupBoxEaColumns(2, 3, 6);
            // Applied once now and again after Shown via BeginInvoke, once the form has been
            // shown.
            ApplyBoxEaHeader();
            this.Shown += (s, e) => this.BeginInvoke(new Action(ApplyBoxEaHeader));

            // ── 상태표시줄 ────────────────────────────────
            stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            stBar.SizingGrip  = false;
            lblStatus.ForeColor = System.Drawing.Color.White;
            lblStatus.Font      = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            lblStatus.AutoSize  = true;
            lblStatus.Spring    = true;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking works from the last-added control backwards, so the status bar and toolbar
            // take their edges first, then the panel, and the grid fills what is left.
            this.Controls.Add(dgv);
            this.Controls.Add(pnlSearch);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);

            // 날짜 입력 자동 구분자
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            // Each call hands one set of year, month and day boxes to DateInputFormatter.
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            // Layout was suspended while controls were added; PerformLayout applies the docking
            // once at the end.
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // ── 헬퍼 ─────────────────────────────────────────
        private void AddLbl(System.Windows.Forms.Control parent, string text, int x, int y)
        {
            // Label sized to its text: the measured width plus 14 pixels of padding, 20 pixels
            // high.
            var lbl = new System.Windows.Forms.Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = System.Drawing.Color.FromArgb(50, 60, 80),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = System.Drawing.Color.FromArgb(214, 219, 227),
                BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle
            };
            // Width comes from TextRenderer with the same font the label draws in, so the text
            // fits.
            lbl.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }
        /// <summary>
        /// Like AddLbl, but with a caller-given width and a fixed height of 22, so the header spans
        /// the fields below it.
        /// </summary>
        private void AddHdr(System.Windows.Forms.Control parent, string text, int x, int y, int w)
        {
            var lbl = new System.Windows.Forms.Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = System.Drawing.Color.FromArgb(50, 60, 80),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                BackColor = System.Drawing.Color.FromArgb(214, 219, 227),
                BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }
        /// <summary>
        /// Parameter order is x, width, y, not x, y, width; the height is always 24.
        /// </summary>
        private static void StyleTb(System.Windows.Forms.TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont;
            tb.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tb.BackColor   = System.Drawing.Color.White;
        }
        /// <summary>
        /// Same as StyleTb but right-aligned for numbers.
        /// </summary>
        private static void StyleNum(System.Windows.Forms.TextBox tb, int x, int w, int y)
        {
            StyleTb(tb, x, w, y); tb.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        }
        /// <summary>
        /// Places the combo at a fixed 24 height and restricts it to list selection.
        /// </summary>
        private static void StyleCbo(System.Windows.Forms.ComboBox cbo, int x, int w, int y)
        {
            cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont;
            cbo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        }
        /// <summary>
        /// Styles a small flat picker button, 30×24, out of tab order.
        /// </summary>
        private static void StylePick(System.Windows.Forms.Button b, int x, int y)
        {
            b.SetBounds(x, y, 30, 24); b.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            b.BackColor = System.Drawing.Color.FromArgb(60, 80, 120);
            b.ForeColor = System.Drawing.Color.White; b.TabStop = false;
        }
        /// <summary>
        /// Read-only, single full-row selection with no add or delete rows.
        /// EnableHeadersVisualStyles must be false for the custom header colours to show.
        /// </summary>
        private void ConfigGrid(System.Windows.Forms.DataGridView g, int rowH)
        {
            g.BackgroundColor          = System.Drawing.Color.White;
            g.BorderStyle              = System.Windows.Forms.BorderStyle.None;
            g.RowHeadersVisible        = false;
            g.AllowUserToAddRows       = false;
            g.AllowUserToDeleteRows    = false;
            g.SelectionMode            = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect              = false;
            g.ReadOnly                 = true;
            g.Font                     = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            g.GridColor                = System.Drawing.Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode      = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight      = 28;
            g.RowTemplate.Height       = rowH;
            var hdr = g.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            hdr.ForeColor = System.Drawing.Color.White;
            hdr.Font      = AppFontManager.GridRowFont(System.Drawing.FontStyle.Bold);
            hdr.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
        }
        /// <summary>
        /// Only MiddleCenter and MiddleRight are mapped; any other alignment gives MiddleLeft.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn NewCol(string text, int width, System.Drawing.ContentAlignment align)
        {
            System.Windows.Forms.DataGridViewContentAlignment av = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            if (align == System.Drawing.ContentAlignment.MiddleCenter) av = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            else if (align == System.Drawing.ContentAlignment.MiddleRight) av = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            return new System.Windows.Forms.DataGridViewTextBoxColumn
            {
                HeaderText = text, Width = width,
                DefaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle { Alignment = av, ForeColor = System.Drawing.Color.Black }
            };
        }
        /// <summary>
        /// Fixed 110×32 buttons with the icon on the left and the label on the right over a
        /// per-button background colour.
        /// </summary>
        private static void SetTsBtn(System.Windows.Forms.ToolStripButton b, string txt,
            System.Drawing.Image? icon, System.Drawing.Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new System.Drawing.Size(110, 32);
            b.Image = icon; b.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            b.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = System.Drawing.Color.White;
            b.Font      = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            b.Padding   = new System.Windows.Forms.Padding(4, 0, 8, 0);
        }
        /// <summary>
        /// Draws one white letter centred on a 20×20 bitmap; the Graphics and font are disposed
        /// here, while the returned bitmap belongs to the toolbar button.
        /// </summary>
        private static System.Drawing.Image? Ic(string letter)
        {
            var bmp = new System.Drawing.Bitmap(20, 20);
            using var g = System.Drawing.Graphics.FromImage(bmp);
            g.SmoothingMode    = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f   = new System.Drawing.Font("굴림", 10F, System.Drawing.FontStyle.Bold);
            using var fmt = new System.Drawing.StringFormat {
                Alignment = System.Drawing.StringAlignment.Center,
                LineAlignment = System.Drawing.StringAlignment.Center };
            g.DrawString(letter, f, System.Drawing.Brushes.White,
                new System.Drawing.RectangleF(0, 0, 20, 20), fmt);
            return bmp;
        }

        /// <summary>
        /// Professional renderer driven by DarkColors, so the toolbar keeps one solid colour.
        /// </summary>
        private class DarkRenderer : System.Windows.Forms.ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        /// <summary>
        /// Sets the gradient stops and border to the toolbar's own background so nothing lighter
        /// shows at the edges.
        /// </summary>
        private class DarkColors : System.Windows.Forms.ProfessionalColorTable
        {
            public override System.Drawing.Color ToolStripGradientBegin => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripGradientMiddle => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripGradientEnd => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripBorder => System.Drawing.Color.FromArgb(51, 68, 100);
        }
    }
}
