/*
 * Shows a stock ledger for one item at one logistics center over a date range. The grid starts
 * with an opening-stock row, then has one row per movement, each with a running balance. On Load
 * the form restores its window bounds from the registry, fills the center combo and defaults the
 * dates to the current month. The user fixes the item through the name search, which fills the
 * read-only code and unit boxes that ProSearch requires. ProSearch fetches the ledger through the
 * API client when logged in, or through StockService otherwise. It then walks the lines to build
 * rows, the running balance and the purchase and sales totals. Each quantity column can be
 * mirrored into a box/piece column pair built once in InitializeComponent_Impl, whose visibility
 * follows a snapshot of the display setting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using ClosedXML.Excel;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// 품목수불장 (구 frmSTOCKTT07 *.frm).
    /// 조회기간 + 물류센터 + 상품 → 기초재고 + 기간 내 수불 내역.
    /// </summary>
    public class frmSTOCKTT07 : Form
    {
        /// <summary>
        /// Static, so every instance of the form shares these two fonts for labels and text boxes.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        private const string PROG_ID = "FRMSTOCKTT07";
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSTOCKTT07";
        /// <summary>
        /// Stays false until the first Shown event, so Resize events raised while the form is
        /// built, including SetBounds in RestoreSettings during Load, do not write bounds back to
        /// the registry.
        /// </summary>
        private bool _formShown = false;

        private System.ComponentModel.IContainer? components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtStYY;
        private TextBox txtStMM;
        private TextBox txtStDD;
        private Button btnCalSt;
        private TextBox txtEdYY;
        private TextBox txtEdMM;
        private TextBox txtEdDD;
        private Button btnCalEd;
        private ComboBox cboCenterCd;
        private TextBox txtJpNm;
        private TextBox txtJpCd;
        private TextBox txtUnit;
        private TextBox txtHapIp;
        private TextBox txtHapSl;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        public frmSTOCKTT07()
        {
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Only the designer container is disposed here; the controls themselves belong to
                // the form's Controls collection and are disposed by base.Dispose.
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // RestoreSettings can clamp against MinimumSize only because InitializeComponent_Impl
            // already set it in the constructor, which runs before Load.
            RestoreSettings();
            LoadCombos();
            // 조회일자 기본값: 현재 연/월, 시작 01일·종료 31일 (구 Form_Load 동일)
            DateTime now = DateTime.Now;
            txtStYY.Text = now.ToString("yyyy");
            txtStMM.Text = now.ToString("MM");
            // The dates stay as free text. "01" and "31" are fed to ProSearch as the yyyyMMdd
            // range without being checked against the calendar here.
            txtStDD.Text = "01";
            txtEdYY.Text = now.ToString("yyyy");
            txtEdMM.Text = now.ToString("MM");
            txtEdDD.Text = "31";
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // Setting focus works here, where it could not in Load, because the window is visible
            // by now. Focus on the start year lets the Enter-key chain in ymd_KeyDown begin from
            // the first box.
            txtStYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window reports its minimized bounds, so saving then would store a
            // useless position and size for the next RestoreSettings.
            if (WindowState != FormWindowState.Minimized) SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(PROG_ID);
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Each resize or maximize after the first Shown rewrites all four registry values, so
            // the last size before closing is kept even if FormClosed skips saving.
            if (_formShown && WindowState != FormWindowState.Minimized) SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // ProcessCmdKey sees these keys before the focused control does. Returning true
            // consumes the key, so F6 to Escape work from any box or the grid.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "품목수불장", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "품목수불장", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── Strip 버튼 핸들러 ─────────────────────────────────────────────
        private void btnCalSt_Click(object? sender, EventArgs e) =>
            SaleReportHelper.ShowDatePicker(btnCalSt, txtStYY, txtStMM, txtStDD);
        private void btnCalEd_Click(object? sender, EventArgs e) =>
            SaleReportHelper.ShowDatePicker(btnCalEd, txtEdYY, txtEdMM, txtEdDD);

        // ── 콤보 초기화 (구: FRMSTOCKTT07.Form_Load) ────────────────────────
        // 물류센터: WJ010(구분 'M')
        private void LoadCombos()
        {
            // Items are cleared first so a second call does not append duplicate centers.
            cboCenterCd.Items.Clear();
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Only rows with gubun_010 'M' for the current business code are listed, ordered
                // by code. Each item becomes "code name", which CodeOf later splits on the first
                // space.
                IEnumerable<dynamic> rows = conn.Query(@"SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010", new { S = AppGlobals.SaupCd });
                foreach (var r in rows) cboCenterCd.Items.Add(((string)r.code_010 + " " + (string)r.name_010).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT07.LoadCombos", ex); }
            // Preselecting the first center means a search needs no extra step. If the query
            // failed and the list is empty, ProSearch stops with its center message instead.
            if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns the text before the first space. For "01 Seoul" it gives "01", for "01" with no
        /// space it gives the whole text, and for an empty selection it gives "". After Trim a
        /// space can't be at index 0, so i &gt; 0 covers every found space.
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int i = t.IndexOf(' ');
            return i > 0 ? t[..i] : t;
        }

        private void txtJpNm_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter and F1 both open the search. F1 also sets Handled so no other key handler acts
            // on it.
            switch (e.KeyCode)
            {   // 엔터 또는 F1 → 품명 검색 팝업
                case Keys.Enter:
                    e.SuppressKeyPress = true; DoJpSearch(); break;
                case Keys.F1:
                    e.SuppressKeyPress = true; e.Handled = true;
                    DoJpSearch(); break;
            }
        }

        private void txtJpNm_TextChanged(object? sender, EventArgs e)
        {
            // 품명 입력 변경 시 상품코드/단위 초기화
            txtJpCd.Text = "";
            // Clearing the code on any edit keeps the code and unit from describing a different
            // item than the name shown. ProSearch then refuses to run until a search fills the
            // code again.
            txtUnit.Text = "";
        }

        private void DoJpSearch()
        {
            string keyword = (txtJpNm.Text ?? "").Trim();
            // An empty name makes no search call and leaves the code and unit as they are.
            if (keyword.Length == 0) return;
            try
            {
                JepumSearchResult? result = JepumSearchHelper.SearchAll(keyword, this);
                // A null result covers both no match and a closed popup. The name stays as typed
                // so the user can edit it and search again.
                if (result == null)
                {
                    // 검색 결과 없음 → 코드/단위 초기화 + 품목명 재포커스
                    txtJpCd.Text = ""; txtUnit.Text = "";
                    txtJpNm.Focus(); txtJpNm.SelectAll();
                    return;
                }
                // The name must be set before the code and unit. Setting it raises TextChanged,
                // which clears txtJpCd and txtUnit, so writing the code first would leave it
                // blank.
                txtJpNm.Text = result.JpNm;
                txtJpCd.Text = result.JpCd;
                txtUnit.Text = result.Unit;
                txtJpNm.Focus();   // 팝업 닫힘 복원
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT07.DoJpSearch", ex); }
        }

        // 연/월/일 Enter → 다음 칸
        private void ymd_KeyDown(object? sender, KeyEventArgs e)
        {
            // SuppressKeyPress stops the Enter from being typed into the box or producing a beep.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Each sender matches at most one of these separate ifs, so a single Enter moves
            // exactly one step along start YY, MM, DD, end YY, MM, DD, then the center combo.
            if (sender == txtStYY) { txtStMM.Focus(); txtStMM.SelectAll(); }
            if (sender == txtStMM) { txtStDD.Focus(); txtStDD.SelectAll(); }
            if (sender == txtStDD) { txtEdYY.Focus(); txtEdYY.SelectAll(); }
            if (sender == txtEdYY) { txtEdMM.Focus(); txtEdMM.SelectAll(); }
            if (sender == txtEdMM) { txtEdDD.Focus(); txtEdDD.SelectAll(); }
            if (sender == txtEdDD) cboCenterCd.Focus();
        }

        // VB6: txt_GotFocus → 포커스 시 텍스트 전체 선택
        private void txt_Enter(object? sender, EventArgs e)
        {
            // BeginInvoke defers SelectAll until the focus change has finished, so a mouse click
            // that places the caret does not undo the selection.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        private void cboCenterCd_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter moves from the center to the item name, continuing the keyboard chain begun in
            // ymd_KeyDown.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtJpNm.Focus(); }
        }

        // ── 조회 (구: FRMSTOCKTT07.ProSearch) ──────────────────────────────
        private void ProSearch()
        {
            // Concatenates year, month and day into a yyyyMMdd key after trimming. Month and day
            // are left-padded to two digits, so a one-digit month such as "3" gives "202503" + day.
            string from = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // PadLeft(8, '0') only matters for a short year. For example, "25", "3", "1" gives
            // "250301", which becomes "00250301".
            string to = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string center = CodeOf(cboCenterCd);
            string jpCd = txtJpCd.Text.Trim();

            // Only the code counts, not the name. A typed name without a successful search leaves
            // jpCd empty, so the search stops here.
            if (jpCd.Length == 0)
            {
                MessageBox.Show("상품을 입력 후에 조회하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtJpNm.Focus(); return;
            }
            // The item is checked before the center, so when both are missing only the item
            // message shows.
            if (center.Length == 0)
            {
                MessageBox.Show("물류센터 입력 후에 조회하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                cboCenterCd.Focus(); return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid and both totals are cleared before fetching, so a failed or empty
                // search does not leave the previous item's rows on screen.
                dgv.Rows.Clear();
                txtHapIp.Text = ""; txtHapSl.Text = "";
                decimal jan;
                decimal cnt;
                IReadOnlyList<ItemLedgerLine> rows;
                // API 로그인 상태면 API 사용, 미로그인일 때만 직접 DB 계산.
                if (QuatafenApiClient.Instance.IsLoggedIn)
                {
                    // GetAwaiter().GetResult() blocks the UI thread until the call returns. It
                    // rethrows the original exception rather than an AggregateException, so the
                    // catch below logs the real error.
                    var led = QuatafenApiClient.Instance.GetItemLedgerAsync(new StockQuery
                    {
                        PeriodStartYmd = from,
                        AsOfYmd = to,
                        Center = center,
                        StartJpCd = jpCd,
                        Saup = AppGlobals.SaupCd
                    }).GetAwaiter().GetResult();
                    // Both branches build the same StockQuery and take the same three results.
                    // Everything after this point does not depend on which source answered.
                    jan = led.PrevStock; cnt = led.BoxCnt; rows = led.Lines;
                }
                else
                {
                    // The service and repository are built fresh for each search and are not kept
                    // on the form.
                    var svc = new StockService(new StockRepository(WinFormsDbConnectionProvider.Instance));
                    ItemLedgerData led = svc.GetItemLedger(new StockQuery
                    {
                        PeriodStartYmd = from,
                        AsOfYmd = to,
                        Center = center,
                        StartJpCd = jpCd,
                        Saup = AppGlobals.SaupCd
                    });
                    jan = led.PrevStock;
                    cnt = led.BoxCnt;
                    rows = led.Lines;
                }

                // The search counts as empty only when there are no movements and the opening
                // stock is zero. With no movements but nonzero stock, the grid still shows the
                // opening row alone. This return passes through finally, so layout and cursor are
                // restored.
                if (rows.Count == 0 && jan == 0m)
                {
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                // sk starts at the opening stock and is moved by each line in order, so rows must
                // arrive in date order for the 현재고 column to read correctly.
                decimal sk = jan; // 현재 재고(낱개)
                decimal hapIp = 0m, hapSl = 0m;   // 기간 합계 (낱개)

                // ① 기초 행
                int br = dgv.Rows.Add("", "[기초]전일재고", "", "", "", "", "", "");
                // Column 2 is 매입 and column 6 is 현재고, so the opening stock shows as both an intake
                // and the starting balance.
                PutQty(dgv.Rows[br], 2, jan, cnt);
                PutQty(dgv.Rows[br], 6, jan, cnt);

                foreach (var r in rows)
                {
                    // Converts a line into pieces. With cnt 12, qbox 2 and qea 5, q is 12 × 2 + 5
                    // = 29. A null box or piece count counts as 0.
                    decimal q = cnt * r.qbox.GetValueOrDefault() + r.qea.GetValueOrDefault();
                    string gb = (r.gb ?? "").Trim();
                    string dt = (r.ymd ?? "").Trim();
                    // Reformats "20250301" as "2025/03/01". A value shorter than eight characters
                    // is shown as it came.
                    if (dt.Length >= 8) dt = dt[..4] + "/" + dt[4..6] + "/" + dt[6..8];
                    string bj = "[" + gb + "]" + (r.juk ?? "").Trim();
                    decimal ip = 0m, sl = 0m;
                    string dan = "", gum = "";
                    // The 적요 text prefixes the movement type, for example "[매입]" plus the line's
                    // own text. A type not listed below changes no balance and shows blank
                    // quantities.
                    switch (gb)
                    {
                        // Purchases add to the balance and to the 매입합 total, and they carry a unit
                        // price and an amount.
                        case "매입": sk += q; hapIp += q; ip = q;
                            dan = Fmt(r.eaga.GetValueOrDefault()); gum = Fmt(r.hap.GetValueOrDefault()); break;
                        case "매출": sk -= q; hapSl += q; sl = q;
                            dan = Fmt(r.eaga.GetValueOrDefault()); gum = Fmt(r.hap.GetValueOrDefault()); break;
                        // A stock count replaces the balance instead of adjusting it. With sk 100
                        // and a counted q of 95, the row shows 95 under 매입, 5 under 매출 and a
                        // balance of 95. If the count is higher, the 매출 figure is negative. Counts
                        // leave the totals, price and amount untouched.
                        case "실사": { decimal before = sk; sk = q; ip = q; sl = before - q; break; }
                        // Transfers in and out move the balance but are left out of hapIp and
                        // hapSl, so the two totals cover purchases and sales only.
                        case "이동입고": sk += q; ip = q;
                            dan = Fmt(r.eaga.GetValueOrDefault()); gum = Fmt(r.hap.GetValueOrDefault()); break;
                        case "이동출고": sk -= q; sl = q;
                            dan = Fmt(r.eaga.GetValueOrDefault()); gum = Fmt(r.hap.GetValueOrDefault()); break;
                    }
                    int ri = dgv.Rows.Add(dt, bj, "", "", dan, gum, "", (r.memo ?? "").Trim());
                    PutQty(dgv.Rows[ri], 2, ip, cnt);
                    PutQty(dgv.Rows[ri], 3, sl, cnt);
                    // PutQty writes a blank for zero. A line that leaves the balance at 0 shows an
                    // empty 현재고 cell rather than "0".
                    PutQty(dgv.Rows[ri], 6, sk, cnt);
                }

                txtHapIp.Text = BoxEa(hapIp, cnt);
                txtHapSl.Text = BoxEa(hapSl, cnt);
                // rows.Count does not include the opening row, so the count shown is the number of
                // movements only.
                lblStatus.Text = $"  조회 완료 — {rows.Count:#,##0}건   /   기간 {from} ~ {to}   /   현재고 {BoxEa(sk, cnt)}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSTOCKTT07.ProSearch", ex);
                // Any failure, from the API, the database or row building, is logged and shown.
                // Rows added before the failure stay in the grid.
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        // ── 박스/낱개 표기 ──
        // ON: 수량 셀 옆에 '박스 / 낱개' 컬럼을 추가. OFF: 단일 수량 컬럼.
        private static bool StockBoxDisp => AppSetting.StockBoxDisp();

        /// <summary>
        /// Builds the "box/piece" text for the totals and status. With cnt 12, 29 gives "2/5". With
        /// cnt 1 or less it gives "/29". Zero gives "". Math.Truncate rounds toward zero, so -29
        /// gives "-2/-5". The setting is read on every call, unlike the grid, which uses the _beBox
        /// snapshot.
        /// </summary>
        private static string BoxEa(decimal tot, decimal cnt)
        {
            if (tot == 0) return "";
            if (!StockBoxDisp) return tot.ToString("#,##0.##");
            if (cnt <= 1) return "/" + tot.ToString("#,##0.##");
            decimal box = Math.Truncate(tot / cnt);
            decimal ea = tot - box * cnt;
            return box.ToString("#,##0.##") + "/" + ea.ToString("#,##0.##");
        }

        /// <summary>
        /// Taken once in SetupBoxEaColumns. PutQty and ApplyBoxEaHeader use it, so the grid layout
        /// stays fixed even if the setting changes while the form is open.
        /// </summary>
        private bool _beBox;                                                  // 설정 ON 상태 스냅샷
        private readonly Dictionary<int, (int box, int ea)> _beCols = new(); // 수량컬럼 인덱스 → (박스, 낱개) 컬럼
        private readonly List<int> _beOrder = new();                          // 수량 그룹 순서 (상단 그룹헤더용)

        // 지정한 수량 컬럼마다 '박스/낱개' 컬럼 쌍을 표시 순서상 바로 다음에 삽입.
        // 설정 ON 이면 단일 수량 컬럼은 숨기고(박스/낱개 컬럼이 대체), OFF 면 새 컬럼을 숨김.
        private void SetupBoxEaColumns(params int[] qtyCols)
        {
            // New columns are appended after the existing ones, so the original indexes 0 to 7
            // stay valid for dgv.Rows.Add. With eight columns, the pairs for 2, 3 and 6 land at
            // 8/9, 10/11 and 12/13.
            _beBox = StockBoxDisp;
            foreach (int qi in qtyCols)
            {
                var orig = dgv.Columns[qi];
                string hdr = (orig.HeaderText ?? "").Trim();
                // Each half is two-thirds of the original width but at least 56. A 90-wide column
                // gives 60, and an 80-wide column gives 53, raised to 56.
                int w = Math.Max(56, orig.Width * 2 / 3);
                // SortMode is copied from the original column, which the builder already set to
                // NotSortable. That keeps the pair from sorting rows away from the running
                // balance.
                var cbox = NewCol(hdr + " 박스", w, ContentAlignment.MiddleRight); cbox.SortMode = orig.SortMode;
                var cea = NewCol(hdr + " 낱개", w, ContentAlignment.MiddleRight); cea.SortMode = orig.SortMode;
                int bi = dgv.Columns.Add(cbox); int ei = dgv.Columns.Add(cea);
                _beCols[qi] = (bi, ei); _beOrder.Add(qi);
            }
            // 원래 수량 컬럼과 박스/낱개 컬럼을 나란히 붙임 (표시 순서).
            foreach (int qi in _beOrder)
            {
                var pr = _beCols[qi];
                // DisplayIndex only changes on-screen order; cell access in PutQty still uses the
                // column indexes stored in _beCols.
                dgv.Columns[pr.box].DisplayIndex = dgv.Columns[qi].DisplayIndex + 1;
                dgv.Columns[pr.ea].DisplayIndex = dgv.Columns[pr.box].DisplayIndex + 1;
                // Exactly one form of each quantity is visible: the pair when the setting is on,
                // the single column when it is off.
                if (_beBox) GridColumnChooser.SetSystemHidden(dgv.Columns[qi], true);
                else { GridColumnChooser.SetSystemHidden(dgv.Columns[pr.box], true); GridColumnChooser.SetSystemHidden(dgv.Columns[pr.ea], true); }
            }
        }

        // 수량 상단 병합 그룹 헤더
        private void ApplyBoxEaHeader()
        {
            try
            {
                // Without box mode, or with no pairs, no group header is attached, leaving the
                // plain column headers.
                if (!_beBox || _beOrder.Count == 0) return;
                var nested = new List<(string Group, int[] SubCols)>();
                var subLabel = new Dictionary<int, string>();
                foreach (int qi in _beOrder)
                {
                    var pr = _beCols[qi];
                    // The group caption reuses the original column's header, and the pair's own
                    // headers are relabelled 박스 and 낱개 under it.
                    nested.Add(((dgv.Columns[qi].HeaderText ?? "").Trim(), new[] { pr.box, pr.ea }));
                    subLabel[pr.box] = "박스";
                    subLabel[pr.ea] = "낱개";
                }
                GridGroupHeader.Attach(dgv, nested, subLabel);
            }
            catch (Exception ex) { ErrorLogger.Log(GetType().Name + ".ApplyBoxEaHeader", ex); }
        }

        private void PutQty(DataGridViewRow row, int qi, decimal tot, decimal cnt)
        {
            // The plain column is always filled, even when hidden, which keeps it available for
            // print and Excel output through GridReportHelper.
            row.Cells[qi].Value = tot == 0 ? "" : Fmt(tot);
            if (!_beCols.TryGetValue(qi, out var pr)) return;   // 박스/낱개 컬럼 없음 → 단일 컬럼만
            // In single-column mode, or for a zero quantity, the pair is blanked so no stale
            // values remain in a reused cell.
            if (!_beBox || tot == 0) { row.Cells[pr.box].Value = ""; row.Cells[pr.ea].Value = ""; return; }
            SplitQty(tot, cnt, out decimal box, out decimal ea);
            // Each half is blanked separately when zero. With cnt 12, 5 pieces shows an empty box
            // cell and "5", and 24 shows "2" and an empty piece cell.
            row.Cells[pr.box].Value = box == 0 ? "" : Fmt(box);
            row.Cells[pr.ea].Value = ea == 0 ? "" : Fmt(ea);
        }

        // 총수량 ÷ 입수 → 박스/낱개 (음수는 부호 유지해 분배)
        private static void SplitQty(decimal tot, decimal cnt, out decimal box, out decimal ea)
        {
            decimal a = Math.Abs(tot);
            // A box size of 1 or less, including 0, puts everything in pieces. This also avoids
            // dividing by zero when BoxCnt is missing.
            if (cnt <= 1) { box = 0; ea = a; }
            else { box = Math.Truncate(a / cnt); ea = a - box * cnt; }
            // The split is done on the absolute value and then both parts are negated. With cnt
            // 12, -29 becomes -2 boxes and -5 pieces.
            if (tot < 0) { box = -box; ea = -ea; }
        }

        /// <summary>
        /// Thousands separators with up to two decimals, so 1234.5 gives "1,234.5" and 1234 gives
        /// "1,234".
        /// </summary>
        private static string Fmt(decimal v) => v.ToString("#,##0.##");

        // ── 조회조건 라벨 (구: Report_Caption) ───────────────────────────
        private string BuildCond()
        {
            // The date boxes are used untrimmed and unpadded, so the caption shows what was typed,
            // for example "2025-3-1".
            string cond = $"조회일자 : {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
            string ce = (cboCenterCd.Text ?? "").Trim();
            // The center and item parts are added only when not blank. The item part uses the
            // name, not the code.
            if (ce.Length > 0) cond += "    물류센터 : " + ce;
            string jn = (txtJpNm.Text ?? "").Trim();
            if (jn.Length > 0) cond += "    상품 : " + jn;
            return cond;
        }

        // ── 이벤트 ───────────────────────────────────────────────────────
        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();

        private void btnPrint_Click(object? sender, EventArgs e) =>
            GridReportHelper.PrintGrid(this, dgv, "품목수불장", BuildCond());

        private void btnExcel_Click(object? sender, EventArgs e) =>
            GridReportHelper.ExcelExport(this, dgv, "품목수불장", BuildCond());

        private void btnPrintSetup_Click(object? sender, EventArgs e) =>
            AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e) => Close();

        // ── 레지스트리 (창 위치/크기) ─────────────────────────────────────
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it under HKEY_CURRENT_USER. Any registry
                // error is swallowed, so saving never interrupts a resize or close.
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
                // With no saved key the form keeps the 1280×800 size set in the builder. Each
                // missing value falls back to its own default. Width and height are raised to at
                // least MinimumSize, 1180×680, so a stored smaller size can't shrink the window.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                SetBounds(
                    Conversions.ToInteger(key.GetValue("FORM_LEFT", 50)),
                    Conversions.ToInteger(key.GetValue("FORM_TOP", 50)),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1280)), MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
            }
            catch { }
        }

        // ═══════════════════════════════════════════════════════════════
        //  UI BUILDER
        // ═══════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // All controls are created before any handler is attached or any property is styled.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();

            pnlSearch = new Panel();
            txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
            btnCalSt = new Button();
            txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
            btnCalEd = new Button();
            cboCenterCd = new ComboBox();
            txtJpNm = new TextBox(); txtJpCd = new TextBox(); txtUnit = new TextBox();
            txtHapIp = new TextBox(); txtHapSl = new TextBox();

            dgv = new DataGridView();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

            // ── 이벤트 연결 ──
            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            // Only the six date boxes get the Enter-chain handler. The name box shares txt_Enter
            // for select-all but uses its own KeyDown for searching.
            foreach (var tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
            {
                tb.KeyDown += ymd_KeyDown;
                tb.Enter += txt_Enter;
            }
            btnCalSt.Click += btnCalSt_Click;
            btnCalEd.Click += btnCalEd_Click;
            cboCenterCd.KeyDown += cboCenterCd_KeyDown;
            txtJpNm.KeyDown += txtJpNm_KeyDown;
            txtJpNm.TextChanged += txtJpNm_TextChanged;
            txtJpNm.Enter += txt_Enter;

            SuspendLayout();

            // ── Form ──
            Text = "품목수불장";
            // The tag matches the key that FormClosed passes to RemoveMenuTab, so the parent can
            // find this window's tab.
            Tag = PROG_ID;           // 창 Tag = 메뉴 ProgramKey
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1180, 680);
            // KeyPreview lets keyboard events reach the form before the focused control.
            KeyPreview = true; Size = new Size(1280, 800);

            // ── ToolStrip (DarkBlue) ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ShowItemToolTips = false;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(),
                btnPrintSetup, btnClose });

            // ── pnlSearch ──
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 96;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 조회일자 (연월일 3칸)
            AddHdr(pnlSearch, "조회일자", 2, 1, 340);
            // The StyleNum arguments are x, width, y, in that order. The three start-date boxes
            // sit side by side at x 2, 56 and 92 on row 23.
            StyleNum(txtStYY, 2, 54, 23); StyleNum(txtStMM, 56, 36, 23); StyleNum(txtStDD, 92, 36, 23);
            txtStYY.TextAlign = HorizontalAlignment.Center;
            txtStMM.TextAlign = HorizontalAlignment.Center;
            txtStDD.TextAlign = HorizontalAlignment.Center;
            btnCalSt.SetBounds(128, 23, 36, 24); btnCalSt.Text = "📅";
            btnCalSt.Font = new Font("Segoe UI Symbol", 10f);
            btnCalSt.FlatAppearance.BorderSize = 0; btnCalSt.FlatStyle = FlatStyle.Flat;
            btnCalSt.BackColor = Color.FromArgb(60, 80, 120); btnCalSt.ForeColor = Color.White;
            // The calendar buttons are left out of the tab order, so Tab moves between the text
            // boxes only.
            btnCalSt.TabStop = false;
            pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(164, 23), Size = new Size(16, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });
            StyleNum(txtEdYY, 180, 54, 23); StyleNum(txtEdMM, 234, 36, 23); StyleNum(txtEdDD, 270, 36, 23);
            txtEdYY.TextAlign = HorizontalAlignment.Center;
            txtEdMM.TextAlign = HorizontalAlignment.Center;
            txtEdDD.TextAlign = HorizontalAlignment.Center;
            btnCalEd.SetBounds(306, 23, 36, 24); btnCalEd.Text = "📅";
            btnCalEd.Font = new Font("Segoe UI Symbol", 10f);
            btnCalEd.FlatAppearance.BorderSize = 0; btnCalEd.FlatStyle = FlatStyle.Flat;
            btnCalEd.BackColor = Color.FromArgb(60, 80, 120); btnCalEd.ForeColor = Color.White;
            btnCalEd.TabStop = false;
            pnlSearch.Controls.AddRange(new Control[] { txtStYY, txtStMM, txtStDD, btnCalSt, txtEdYY, txtEdMM, txtEdDD, btnCalEd });

            // 물류센터
            AddHdr(pnlSearch, "물류센터", 342, 1, 170);
            // DropDownList stops free typing, so CodeOf only ever sees "code name" items or an
            // empty selection.
            StyleCbo(cboCenterCd, 342, 170, 23);
            pnlSearch.Controls.Add(cboCenterCd);

            // 품명 + 코드 + 단위 + 매입합 + 매출합
            AddHdr(pnlSearch, "품명", 2, 49, 486);
            StyleTb(txtJpNm, 2, 240, 71); txtJpNm.ImeMode = ImeMode.Hangul;
            StyleTb(txtJpCd, 242, 120, 71);
            // The code box is read-only and out of the tab order. Only DoJpSearch or TextChanged
            // writes to it.
            txtJpCd.ReadOnly = true; txtJpCd.TabStop = false;
            StyleTb(txtUnit, 362, 126, 71);
            txtUnit.ReadOnly = true; txtUnit.BackColor = Color.FromArgb(235, 238, 245);
            AddHdr(pnlSearch, "매입합", 488, 49, 130);
            // Both total boxes are read-only and are written only by ProSearch.
            StyleNum(txtHapIp, 488, 130, 71);
            txtHapIp.ReadOnly = true; txtHapIp.BackColor = Color.FromArgb(255, 224, 240);
            AddHdr(pnlSearch, "매출합", 618, 49, 130);
            StyleNum(txtHapSl, 618, 130, 71);
            txtHapSl.ReadOnly = true; txtHapSl.BackColor = Color.FromArgb(255, 224, 240);
            pnlSearch.Controls.AddRange(new Control[] { txtJpNm, txtJpCd, txtUnit, txtHapIp, txtHapSl });

            // ── dgv ──
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("일자", 92, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("적요", 300, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("매입", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단가", 80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현재고", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("참고사항", 170, ContentAlignment.MiddleLeft));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is disabled before the pairs are added, because SetupBoxEaColumns copies
            // each original column's SortMode to its new pair.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
            // These indexes must match the PutQty calls in ProSearch, which write 매입 to 2, 매출 to 3
            // and 현재고 to 6.
            SetupBoxEaColumns(2, 3, 6);
            ApplyBoxEaHeader();
            // Shown 에서 그룹 헤더를 한 번 더 재부착
            Shown += (s, e) => BeginInvoke(new Action(ApplyBoxEaHeader));

            // ── Status ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            // Spring lets the label take all free width in the status strip, so the long
            // completion message is not cut short early.
            lblStatus.AutoSize = true; lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // z-order: Fill 먼저, 각 Top 도킹 패널 역순
            Controls.Add(dgv); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);

            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            // Layout was suspended for the whole build, so docking and sizing are computed once
            // here.
            ResumeLayout(false); PerformLayout();
        }

        // ── Helpers ──────────────────────────────────────────────────────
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
                BorderStyle = BorderStyle.FixedSingle,
            };
            // The width fits the measured text plus 14 pixels of padding, and the height is fixed
            // at 20.
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle,
            };
            // Unlike AddLbl, the header width is given by the caller, so each header spans the
            // controls placed beneath it.
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
        }
        private static void StyleTb(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }
        private static void StyleNum(TextBox tb, int x, int w, int y)
        { StyleTb(tb, x, w, y); tb.TextAlign = HorizontalAlignment.Right; }
        private static void StyleCbo(ComboBox cbo, int x, int w, int y)
        { cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont; cbo.DropDownStyle = ComboBoxStyle.DropDownList; }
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
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            // The grid is display-only, and rows come only from ProSearch's Rows.Add calls.
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);  // 헤더 다크블루
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // Alternating rows use the same white as normal rows, so row stripes are turned off.
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only MiddleRight and MiddleCenter map directly; any other ContentAlignment becomes
            // MiddleLeft.
            var da = align == ContentAlignment.MiddleRight ? DataGridViewContentAlignment.MiddleRight
                   : align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter
                   : DataGridViewContentAlignment.MiddleLeft;
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black },
            };
        }

        private class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// All three gradient stops and the border use one color, so the professional renderer
            /// paints the strip as a flat fill.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // AutoSize is off so every toolbar button keeps the same 110×32 size whatever its
            // caption.
            b.Text = txt; b.AutoSize = false;
            b.Size = new Size(110, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }
        private static Image Ic(string letter)
        {
            // The 20×20 size matches tsMain.ImageScalingSize, so the icon is drawn without
            // rescaling. The bitmap is returned undisposed because the button keeps using it,
            // while the Graphics, font and format are disposed here.
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10f, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }
    }
}
