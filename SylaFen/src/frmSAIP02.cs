/*
 * Lists, for one purchase date, every item quantity recorded in WJ120, grouped by supplier code
 * with a subtotal per supplier and a grand total, and hands the finished grid to shared print and
 * Excel helpers. The constructor builds the controls. Load restores the window bounds from the
 * registry, fills three filter combos from WJ010 and sets the date to today. A search (F6 or the
 * toolbar) validates the date and runs an aggregate query and a per-record query that share one
 * set of filters. It merges their results by a "custcd|jpcd" key into a flat grid of header, item,
 * subtotal and total rows. Window bounds are written back on resize once the form has been shown,
 * and on close.
 */
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// Controls are reached through the internal properties at the end of the class, and several of
    /// those setters attach event handlers, so code that replaces a control must assign the
    /// property, not the field.
    /// </summary>
    [DesignerGenerated]
    public class frmSAIP02 : Form
    {
        // 설정 저장/복원 키
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSAIP02";

        /// <summary>
        /// Static, so every instance of the form shares these two fonts; _lblFont is used by the
        /// header labels and _tbFont by the input boxes and combos.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        // 최초 표시 이후(폼 표시 완료 시) true — 표시 전 Resize 시 설정 저장 방지
        private bool _formShown;

        /// <summary>
        /// Backs the cboCar property declared just below, whose setter only stores the value and
        /// hooks no events.
        /// </summary>
        [field: AccessedThroughProperty("cboCar")] private ComboBox _cboCar;

        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private IContainer components;

        // ══════════════════════════════════════════════════════
        // 컨트롤 선언
        // ══════════════════════════════════════════════════════

        [field: AccessedThroughProperty("tsMain")] private ToolStrip _tsMain;
        /// <summary>
        /// Each toolbar button is bound to its click handler by its property setter; the keys
        /// printed on the captions are handled separately in ProcessCmdKey.
        /// </summary>
        [field: AccessedThroughProperty("btnSearch")] private ToolStripButton _btnSearch;
        [field: AccessedThroughProperty("btnPrint")] private ToolStripButton _btnPrint;
        [field: AccessedThroughProperty("btnExcel")] private ToolStripButton _btnExcel;
        [field: AccessedThroughProperty("btnSettings")] private ToolStripButton _btnSettings;
        [field: AccessedThroughProperty("btnClose")] private ToolStripButton _btnClose;

        [field: AccessedThroughProperty("pnlSearch")] private Panel _pnlSearch;
        /// <summary>
        /// The purchase date is split over three boxes that StYmd joins into yyyyMMdd.
        /// </summary>
        [field: AccessedThroughProperty("txtSTYY")] private TextBox _txtSTYY;
        [field: AccessedThroughProperty("txtSTMM")] private TextBox _txtSTMM;
        [field: AccessedThroughProperty("txtSTDD")] private TextBox _txtSTDD;
        [field: AccessedThroughProperty("btnCal")] private Button _btnCal;
        [field: AccessedThroughProperty("cboOrGb")] private ComboBox _cboOrGb;
        [field: AccessedThroughProperty("cboBuse")] private ComboBox _cboBuse;
        [field: AccessedThroughProperty("txtCustCd")] private TextBox _txtCustCd;
        [field: AccessedThroughProperty("txtCustNm")] private TextBox _txtCustNm;
        [field: AccessedThroughProperty("btnPickCust")] private Button _btnPickCust;

        /// <summary>
        /// Holds data, header, subtotal and total rows in one list; print and Excel export it
        /// exactly as displayed.
        /// </summary>
        [field: AccessedThroughProperty("dgv")] private DataGridView _dgv;
        [field: AccessedThroughProperty("stBar")] private StatusStrip _stBar;
        [field: AccessedThroughProperty("lblStatus")] private ToolStripStatusLabel _lblStatus;

        /// <summary>
        /// These attributes hide the property from the designer's property grid and from designer
        /// serialization.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal virtual ComboBox cboCar
        {
            get => _cboCar;

            set => _cboCar = value;
        }

        /// <summary>
        /// InitializeComponent must run first because it creates components and hooks Load, Shown,
        /// FormClosed and Resize. InitializeComponent_Impl then builds every visible control and
        /// sets MinimumSize, which RestoreSettings relies on during Load.
        /// </summary>
        public frmSAIP02()
        {
            InitializeComponent();
            InitializeComponent_Impl();
        }

        // ══════════════════════════════════════════════════════
        // 이벤트 핸들러
        // ══════════════════════════════════════════════════════

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before the combos load; any Resize this raises saves nothing,
            // because _formShown is still false.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        /// <summary>
        /// From here on Form_Resize may save bounds; the cursor is placed in the year box with its
        /// text selected so typing replaces it.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtSTYY.Focus();
            txtSTYY.SelectAll();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are skipped while minimized, so the last normal bounds stay in the registry.
            // Afterwards an MDI parent of type frmMain, if there is one, is asked to drop the tab
            // keyed by the same string the form uses as its Tag.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMSAIP02");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // 표시 전과 최소화 상태는 저장 제외
            if (!_formShown || WindowState == FormWindowState.Minimized)
                return;
            // Runs on every Resize step while an edge is dragged, so the registry is written many
            // times; the last write holds the final size.
            SaveSettings();
        }

        /// <summary>
        /// Handles these keys before the focused control, so F6, F9, F10 and Esc act from any box
        /// or from the grid, and returning true keeps the key from reaching that control. keyData
        /// includes modifiers, so Shift+F6 or Ctrl+F9 match no case and fall through to the base
        /// handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch();
                    return true;

                case Keys.F9:
                    DoPrint();
                    return true;

                case Keys.F10:
                    DoExcel();
                    return true;

                case Keys.Escape:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Fills the three boxes from the local clock with zero padding, so StYmd yields a valid
        /// yyyyMMdd without any further input.
        /// </summary>
        private void InitDefaults()
        {
            var now = DateTime.Now;
            txtSTYY.Text = now.ToString("yyyy");
            txtSTMM.Text = now.ToString("MM");
            txtSTDD.Text = now.ToString("dd");
        }

        // ── 콤보 로드 ─────────────────────────────────────────

        private void LoadCombos()
        {
            // 주문구분 — WJ010 gubun_010 = 'O'
            cboOrGb.Items.Clear();
            // The leading blank item means no filter: selecting it makes SS(cboOrGb.Text) empty,
            // and ProSearch then adds no order-type condition.
            cboOrGb.Items.Add("");
            // Each combo has its own connection and try block, so a failed query leaves that combo
            // with only the blank item and the next combo still loads.
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // Grouping shows a name shared by several codes only once, ordered by its smallest
                // code. Only the name is kept, and ProSearch compares it with RTRIM(orgb_020).
                var names = cn.Query<string>(
                    "SELECT name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='O' " +
                    "GROUP BY name_010 ORDER BY MIN(code_010) ASC",
                    new { S = AppGlobals.SaupCd });
                foreach (var name in names)
                {
                    var nm = SS(name);
                    if (nm.Length > 0) cboOrGb.Items.Add(nm);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmSAIP02.LoadCombos(orgb)", ex); }
            // Preselects that entry when the query returned it; otherwise index 0, the blank item,
            // so the search starts without an order-type filter.
            int idx = cboOrGb.Items.IndexOf("시장사입");
            cboOrGb.SelectedIndex = idx >= 0 ? idx : 0;

            // 영업부서 — WJ010 gubun_010 = 'P'
            cboBuse.Items.Clear();
            cboBuse.Items.Add("");
            try
            {
                using var cn = DbHelper.GetMainConnection();
                var rows = cn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' " +
                    "ORDER BY code_010 ASC",
                    new { S = AppGlobals.SaupCd });
                // Items are stored as "code name" and Trim drops the trailing space when the name
                // is null. For example, code B10 with a null name gives "B10"; CodeOf later cuts
                // the code back out.
                foreach (var (code, name) in rows)
                    cboBuse.Items.Add((code + " " + name).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmSAIP02.LoadCombos(buse)", ex); }
            // Index 0 is always the blank item added above, so this cannot go out of range even
            // after a failed query.
            cboBuse.SelectedIndex = 0;

            // 배송부서 — WJ010 gubun_010 = 'C'
            cboCar.Items.Clear();
            cboCar.Items.Add("");
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // Same pattern for the 'C' codes; ProSearch matches the chosen code against
                // car_030 of WJ030, not against a column of the item master.
                var rows = cn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='C' " +
                    "ORDER BY code_010 ASC",
                    new { S = AppGlobals.SaupCd });
                foreach (var (code, name) in rows)
                    cboCar.Items.Add((code + " " + name).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmSAIP02.LoadCombos(car)", ex); }
            cboCar.SelectedIndex = 0;
        }

        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves from year to month to day, and from the day box to the supplier name;
            // SuppressKeyPress keeps the Return from reaching the text box itself.
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            var order = new[] { txtSTYY, txtSTMM, txtSTDD };
            // Only the three date boxes hook this handler, so idx is 0, 1 or 2; the day box (2)
            // and an index of -1 both take the else branch.
            int idx = Array.IndexOf(order, sender);
            if (idx >= 0 && idx < order.Length - 1)
            {
                order[idx + 1].Focus();
                order[idx + 1].SelectAll();
            }
            else
                txtCustNm.Focus();
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is queued with BeginInvoke so it runs after the focus change has finished;
            // a mouse click that gave the focus would otherwise place the caret and drop the
            // selection.
            if (sender is TextBox tb)
                BeginInvoke(new Action(() => tb.SelectAll()));
        }

        /// <summary>
        /// Passes the calendar button and the three date boxes to SaleReportHelper.ShowDatePicker.
        /// </summary>
        private void btnCal_Click(object sender, EventArgs e) =>
            SaleReportHelper.ShowDatePicker(btnCal, txtSTYY, txtSTMM, txtSTDD);

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Changing the supplier name also clears the stored code, so an emptied or newly typed
            // name stops filtering by the old supplier; only a successful search sets a new code.
            txtCustCd.Text = "";
        }

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter / F1 → 매입처 검색창 조회
            if (e.KeyCode == Keys.Return)
            {
                // Enter in the name box runs the supplier lookup, not the report; the report
                // search runs from F6, the toolbar, or Enter in the code box.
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

        private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
        {
            // The code box is read-only but still takes focus, so Enter there starts the report
            // search.
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                ProSearch();
            }
        }

        /// <summary>
        /// The button is created hidden, so in this layout lookups start from Enter or F1 in the
        /// name box.
        /// </summary>
        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            string nm = (txtCustNm.Text ?? "").Trim();
            // A blank name opens no lookup; focus simply returns to the name box.
            if (nm.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                // The typed text is passed with this form as owner; a null result leaves both
                // boxes unchanged.
                var r = CustSearchHelper.Search(nm, "매입처", "", this);
                if (r == null) return;
                // Order matters: setting txtCustNm.Text raises txtCustNm_TextChanged, which
                // empties txtCustCd, so the code has to be written after the name or it would be
                // wiped at once.
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSAIP02.DoCustSearch", ex); }
        }

        // ══════════════════════════════════════════════════════
        // 조회 (F6)
        // ══════════════════════════════════════════════════════

        private void ProSearch()
        {
            // StYmd left-pads each part with zeros but never shortens it. Month "3" becomes "03",
            // while a three-digit month gives nine characters. IsYmd8 rejects anything that is not
            // an exact, real yyyyMMdd date, such as month 13. The grid is untouched on failure, so
            // the previous result stays on screen.
            string ymd = StYmd();
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("매입일을 확인하세요.", Text);
                txtSTYY.Focus();
                return;
            }

            // An empty value for any of these leaves that condition out of both queries.
            // Department and delivery codes come from CodeOf, while the order type is the whole
            // combo text.
            string saup    = AppGlobals.SaupCd;
            string orgb    = SS(cboOrGb.Text);
            string busecd  = CodeOf(cboBuse);
            string carcd   = CodeOf(cboCar);
            string custcd  = SS(txtCustCd.Text);

            try
            {
                // The grid is cleared before any query runs, so after an error it is empty or
                // partly filled; finally always resumes layout and restores the cursor.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                int itemCnt = 0, custCnt = 0;
                decimal grandQty = 0m;

                // One connection serves both the aggregate query and LoadQtyDetail, which receives
                // it as a parameter.
                using var cn = DbHelper.GetMainConnection();

                // 필터 (매입처·주문구분·영업부서·배송부서)
                string filter = "";
                // Conditions are appended as fixed SQL text with parameter markers, never with the
                // values themselves. The delivery filter tests a.custcd_120 against the WJ030
                // customers with that car code, while the supplier filter tests m.custcd_020.
                // LoadQtyDetail builds the same string, and the two must stay identical or the
                // per-record lists stop adding up to the sums.
                if (custcd.Length > 0)   filter += " AND m.custcd_020 = @C";
                if (orgb.Length > 0)     filter += " AND RTRIM(m.orgb_020) = @O";
                if (busecd.Length > 0)   filter += " AND c.buse_030 = @B";
                if (carcd.Length > 0)    filter += " AND a.custcd_120 IN " +
                                         "(SELECT custcd_030 FROM WJ030 WHERE saup_030 = @S AND car_030 = @CR)";

                // 메인 조회: WJ120 집계(SUM) + WJ020 조인 + WJ030 거래처명
                // ORDER BY custcd_020(매입처코드), jpcd_120(품번)
                string sql =
                    "SELECT m.custcd_020, ISNULL(c.sangho_030,'') AS sangho, " +
                    "       a.jpcd_120, m.jpnm_020, m.danwi_020, " +
                    "       SUM(a.totqty_120) AS totqty " +
                    "  FROM WJ120 a " +
                    "  INNER JOIN WJ020 m ON a.jpcd_120 = m.jpcd_020 " +
                    "  LEFT  JOIN WJ030 c ON m.custcd_020 = c.custcd_030 AND c.saup_030 = @S " +
                    " WHERE a.saup_120=@S AND a.ymd_120 = @Y " +
                    "   AND ISNULL(a.totqty_120,0) <> 0 " + filter +
                    " GROUP BY m.custcd_020, c.sangho_030, a.jpcd_120, m.jpnm_020, m.danwi_020 " +
                    " ORDER BY m.custcd_020, a.jpcd_120 ASC";

                // NULL or zero quantities are excluded before SUM. The ORDER BY on the supplier
                // code is what lets the loop below find group boundaries by comparing each row
                // with the previous one. All six values are always passed, though the SQL names
                // only those its filter added.
                var raw = cn.Query<ItemRow>(sql, new
                {
                    S = saup,
                    Y = ymd,
                    C = custcd,
                    O = orgb,
                    B = busecd,
                    CR = carcd
                }).ToList();

                // 건별 수량 상세 (/a/b/c 형태): custcd+jpcd 별 WJ120 totqty_120 목록
                var detailMap = LoadQtyDetail(cn, saup, ymd, orgb, busecd, custcd, carcd);

                // ── 그룹 출력: 매입처코드(custcd_020) 기준 ──────────────
                string prevCustcd = null;
                // prevCustcd stays null until the first row opens a group; prevSangho carries the
                // open group's name to its subtotal call.
                string prevSangho = "";
                decimal custQty = 0m;

                foreach (var r in raw)
                {
                    string rCust   = SS(r.custcd_020);
                    string rSangho = SS(r.sangho);
                    // A NULL sum counts as zero for the row and for both running totals.
                    decimal qty    = r.totqty ?? 0m;

                    // 매입처 코드 바뀔 때
                    if (prevCustcd == null || rCust != prevCustcd)
                    {
                        // Worked example: rows (C1,P1,3), (C1,P2,2), (C2,P1,4) produce: header C1,
                        // P1, P2, subtotal 5, header C2, P1, subtotal 4, total 9. custCnt ends at
                        // 2 and itemCnt at 3.
                        if (prevCustcd != null)
                            AddSubtotalRow(prevSangho, custQty);

                        AddHeaderRow(rSangho);
                        custCnt++;
                        custQty = 0m;
                        prevCustcd = rCust;
                        prevSangho = rSangho;
                    }

                    // 건별 상세 수량 표시
                    string detailKey = rCust + "|" + SS(r.jpcd_120);
                    string qtyDetail = "";
                    // Uses the same trimmed key format as LoadQtyDetail. On a miss, for example
                    // after LoadQtyDetail caught an error, TryGetValue sets qtyDetail to null and
                    // the cell shows empty.
                    detailMap.TryGetValue(detailKey, out qtyDetail);

                    // The values follow the five columns in order; the sum cell is blank when it
                    // is zero because FmtQ returns "" for 0.
                    dgv.Rows.Add(
                        SS(r.jpcd_120), // 품번
                        SS(r.jpnm_020), // 품명
                        qtyDetail,      // 수량내역 (미매칭 시 빈칸)
                        FmtQ(qty),      // 합계
                        SS(r.danwi_020) // 단위
                    );
                    // A row's quantity goes into the open supplier's subtotal and into the grand
                    // total alike.
                    custQty += qty;
                    grandQty += qty;
                    itemCnt++;
                }

                // The last group and the grand total are written only when at least one row was
                // read, so an empty result leaves the grid with no rows.
                if (prevCustcd != null)
                {
                    AddSubtotalRow(prevSangho, custQty);
                    AddTotalRow(grandQty);
                }

                // Counts use thousands separators (1234 shows as 1,234), and the date appears in
                // FmtYmd's short form.
                lblStatus.Text = $"  조회 완료 — 매입처 {custCnt:#,##0}개 / 상품 {itemCnt:#,##0}건  /  매입일 {FmtYmd(ymd)}";

                if (itemCnt == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text,
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Logged and shown; rows already added before the failure remain in the grid.
                ErrorLogger.Log("frmSAIP02.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // ── 건별 수량 상세 로드 ────────────────────────────────

        /// <summary>
        /// WJ120 totqty_120 건별 목록을 조회하여 custcd|jpcd → "/a/b/c" 문자열 Dictionary로 반환한다.
        /// 오류 시 빈 Dictionary 반환 (호출부 TryGetValue로 fallback 가능).
        /// </summary>
        private static Dictionary<string, string> LoadQtyDetail(
            Microsoft.Data.SqlClient.SqlConnection cn,
            string saup, string ymd, string orgb, string busecd, string custcd, string carcd)
        {
            // Ordinal comparison matches the exact keys that ProSearch builds from the same
            // SS-trimmed values.
            var map = new Dictionary<string, string>(StringComparer.Ordinal);
            try
            {
                string filter = "";
                if (custcd.Length > 0)  filter += " AND m.custcd_020 = @C";
                if (orgb.Length > 0)    filter += " AND RTRIM(m.orgb_020) = @O";
                if (busecd.Length > 0)  filter += " AND c.buse_030 = @B";
                if (carcd.Length > 0)   filter += " AND a.custcd_120 IN " +
                                        "(SELECT custcd_030 FROM WJ030 WHERE saup_030 = @S AND car_030 = @CR)";

                // Same joins and filters as the aggregate query, but with one row per WJ120 record
                // and no GROUP BY. The ORDER BY keeps rows of one supplier and item next to each
                // other, which the single-pass loop below depends on.
                string sql =
                    "SELECT m.custcd_020, a.jpcd_120, a.totqty_120 " +
                    "  FROM WJ120 a " +
                    "  INNER JOIN WJ020 m ON a.jpcd_120 = m.jpcd_020 " +
                    "  LEFT  JOIN WJ030 c ON m.custcd_020 = c.custcd_030 AND c.saup_030 = @S " +
                    " WHERE a.saup_120=@S AND a.ymd_120 = @Y " +
                    "   AND ISNULL(a.totqty_120,0) <> 0 " + filter +
                    " ORDER BY m.custcd_020, a.jpcd_120 ASC";

                var sb = new StringBuilder();
                string cur = null;

                foreach (var r in cn.Query<QtyDetailRow>(sql, new
                {
                    S = saup, Y = ymd, C = custcd, O = orgb, B = busecd, CR = carcd
                }))
                {
                    // Worked example: records (C1,P1,1200), (C1,P1,5), (C1,P2,3) give "C1|P1" →
                    // "/1,200/5" and "C1|P2" → "/3". Whenever the key changes, the finished text
                    // of the previous key is stored and the builder is reset.
                    string key = SS(r.custcd_020) + "|" + SS(r.jpcd_120);
                    if (key != cur)
                    {
                        if (cur != null) map[cur] = sb.ToString();
                        sb.Clear();
                        cur = key;
                    }
                    // Each quantity gets a leading slash and the same pattern as FmtQ, without
                    // FmtQ's zero blanking; zero rows are already removed by the WHERE clause.
                    sb.Append('/').Append((r.totqty_120 ?? 0m).ToString("#,##0.##"));
                }
                // The loop stores a key only when the next one differs, so the last key is stored
                // here.
                if (cur != null) map[cur] = sb.ToString();
            }
            catch (Exception ex) { ErrorLogger.Log("frmSAIP02.LoadQtyDetail", ex); }
            // Any exception is logged and swallowed, so the caller always receives a dictionary
            // and continues.
            return map;
        }

        // ── 그리드 행 추가 헬퍼 ──────────────────────────────

        private void AddHeaderRow(string sangho)
        {
            // The supplier name goes in the item-name column with a marker prefix. Colours and
            // font are set on the row's own DefaultCellStyle, which takes precedence over the
            // grid's alternating-row colour.
            int r = dgv.Rows.Add("", "▣ " + sangho, "", "", "");
            var st = dgv.Rows[r].DefaultCellStyle;
            st.BackColor = Color.FromArgb(222, 230, 244);
            st.ForeColor = Color.Black;
            st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        }

        private void AddSubtotalRow(string sangho, decimal qty)
        {
            // The sum passes through FmtQ, so a group whose quantities total zero shows a blank
            // subtotal.
            int r = dgv.Rows.Add("", "소계", "", FmtQ(qty), "");
            var st = dgv.Rows[r].DefaultCellStyle;
            st.BackColor = Color.FromArgb(236, 240, 248);
            st.ForeColor = Color.Black;
            st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        }

        private void AddTotalRow(decimal qty)
        {
            // The darkest of the three row shades, so the header, subtotal and total rows can be
            // told apart.
            int r = dgv.Rows.Add("", "총합계", "", FmtQ(qty), "");
            var st = dgv.Rows[r].DefaultCellStyle;
            st.BackColor = Color.FromArgb(210, 218, 235);
            st.ForeColor = Color.Black;
            st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        }

        // ══════════════════════════════════════════════════════
        // 버튼 핸들러
        // ══════════════════════════════════════════════════════

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        /// <summary>
        /// The toolbar buttons call the same methods as the keys in ProcessCmdKey, so both routes
        /// behave identically.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e) => DoPrint();

        private void btnExcel_Click(object sender, EventArgs e) => DoExcel();

        private void btnSettings_Click(object sender, EventArgs e)
        {
            // Opens the shared printer setup dialog with this form as owner; nothing on this form
            // reads its result.
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ══════════════════════════════════════════════════════
        // 인쇄 / 엑셀
        // ══════════════════════════════════════════════════════

        private void DoPrint()
        {
            // Rows.Count includes header, subtotal and total rows. Since ConfigGrid disables the
            // new-row placeholder, it is zero only when no search has filled the grid.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("인쇄할 자료가 없습니다.", Text);
                return;
            }
            // The condition text is read from the controls as they are at print time, not as they
            // were at the last search.
            string cond = BuildCond();
            GridReportHelper.PrintGrid(this, dgv, "매입처별매입장", cond);
        }

        private void DoExcel()
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("내보낼 자료가 없습니다.", Text);
                return;
            }
            string cond = BuildCond();
            // The export title is the report name followed by the date in FmtYmd form, and the
            // last argument is an empty string.
            GridReportHelper.ExcelExport(this, dgv, "매입처별매입장 " + FmtYmd(StYmd()),
                                         cond, "");
        }

        private string BuildCond()
        {
            var parts = new System.Collections.Generic.List<string>();
            parts.Add($"매입일 : {FmtYmd(StYmd())}");
            string orgb = SS(cboOrGb.Text);
            // The order type always appears, with 전체 when blank; the other three appear only when
            // set. With no filters the result is "[ 매입일 : 12-34-56   주문구분 : 전체 ]".
            parts.Add(orgb.Length > 0 ? "주문구분 : " + orgb : "주문구분 : 전체");
            string buse = SS(cboBuse.Text);
            if (buse.Length > 0) parts.Add("영업부서 : " + buse);
            string car = SS(cboCar.Text);
            if (car.Length > 0) parts.Add("배송부서 : " + car);
            // Shows the typed name, which is present even when no lookup has set a code.
            string cust = SS(txtCustNm.Text);
            if (cust.Length > 0) parts.Add("매입처 : " + cust);
            return "[ " + string.Join("   ", parts) + " ]";
        }

        // ══════════════════════════════════════════════════════
        // 공통 유틸
        // ══════════════════════════════════════════════════════

        private string StYmd() =>
            txtSTYY.Text.Trim().PadLeft(4, '0') +
            txtSTMM.Text.Trim().PadLeft(2, '0') +
            txtSTDD.Text.Trim().PadLeft(2, '0');

        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            // Worked example: "B10 Sales" → "B10", "B10" without a space → "B10", the blank item →
            // "". The text is trimmed first, so a space can never sit at index 0, and sp > 0 only
            // rules out -1.
            int sp = t.IndexOf(' ');
            return (sp > 0 ? t.Substring(0, sp) : t).Trim();
        }

        /// <summary>
        /// Null-safe trim applied to every database string and control text before it is compared,
        /// used as a key or displayed.
        /// </summary>
        private static string SS(string s) => (s ?? "").Trim();

        /// <summary>
        /// An exact parse with the invariant culture checks length, digits and calendar validity
        /// together, so for example a 31st in a 30-day month fails.
        /// </summary>
        private static bool IsYmd8(string s) =>
            DateTime.TryParseExact(s, "yyyyMMdd",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

        private static string FmtYmd(string ymd)
        {
            // Formats by position from yyyyMMdd to yy-MM-dd, e.g. "12345678" → "34-56-78". Input
            // shorter than 8 characters is returned unchanged, and null becomes "".
            if (ymd == null || ymd.Length < 8) return ymd ?? "";
            return ymd.Substring(2, 2) + "-" + ymd.Substring(4, 2) + "-" + ymd.Substring(6, 2);
        }

        /// <summary>0이면 빈 문자열, 아니면 #,##0.## 형식</summary>
        private static string FmtQ(decimal v) => v == 0m ? "" : v.ToString("#,##0.##");

        // ══════════════════════════════════════════════════════
        // Dapper 모델
        // ══════════════════════════════════════════════════════

        private class ItemRow
        {
            /// <summary>
            /// Property names equal the SQL column names and aliases (sangho, totqty) because
            /// Dapper maps columns to properties by name; a column without a matching property is
            /// ignored and leaves the property at its default.
            /// </summary>
            public string  custcd_020 { get; set; }
            public string  sangho     { get; set; }
            public string  jpcd_120   { get; set; }
            public string  jpnm_020   { get; set; }
            public string  danwi_020  { get; set; }
            /// <summary>
            /// Nullable so that a NULL sum maps without error; ProSearch reads it as zero.
            /// </summary>
            public decimal? totqty    { get; set; }
        }

        private class QtyDetailRow
        {
            /// <summary>
            /// Mirrors by name the three columns selected in LoadQtyDetail.
            /// </summary>
            public string  custcd_020 { get; set; }
            public string  jpcd_120   { get; set; }
            public decimal? totqty_120 { get; set; }
        }

        // ══════════════════════════════════════════════════════
        // 다크 팔레트 ToolStrip 렌더러
        // ══════════════════════════════════════════════════════

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Gives the professional renderer the DarkColors table, so the toolbar draws its
            /// background from those colours rather than the system ones.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// Every gradient stop and the border use the same colour as tsMain.BackColor, so the
            /// strip paints as one flat band with no visible edge.
            /// </summary>
            public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
        }

        // ══════════════════════════════════════════════════════
        // 설정 저장/복원
        // ══════════════════════════════════════════════════════

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens or creates the per-user key and the values are stored as
                // DWORDs. Any registry error is ignored, so saving never interrupts a resize or a
                // close.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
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
                // Missing values fall back to 1180×720 at (30,30), and width and height are raised
                // to MinimumSize, so a stored width of 800 becomes 1020. A value that cannot be
                // converted throws, and the catch then leaves the bounds unchanged.
                int w = Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1180)), MinimumSize.Width);
                int h = Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 720)),  MinimumSize.Height);
                SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 30)),
                          Conversions.ToInteger(key.GetValue("FORM_TOP",  30)), w, h);
            }
            catch { }
        }

        // ══════════════════════════════════════════════════════
        // 폼 컨트롤 레이아웃 초기화
        // ══════════════════════════════════════════════════════

        private void InitializeComponent_Impl()
        {
            // ── ToolStrip ─────────────────────────────────────
            tsMain = new ToolStrip();
            // Every control is created through its property, so the setters at the end of the
            // class attach the event handlers at this point.
            btnSearch   = new ToolStripButton();
            btnPrint    = new ToolStripButton();
            btnExcel    = new ToolStripButton();
            btnSettings = new ToolStripButton();
            btnClose    = new ToolStripButton();

            // ── 조회조건 패널 ─────────────────────────────────
            pnlSearch    = new Panel();
            txtSTYY      = new TextBox();
            txtSTMM      = new TextBox();
            txtSTDD      = new TextBox();
            btnCal       = new Button();
            cboOrGb      = new ComboBox();
            cboBuse      = new ComboBox();
            cboCar       = new ComboBox();
            txtCustCd    = new TextBox();
            txtCustNm    = new TextBox();
            btnPickCust  = new Button();

            // ── 데이터 그리드 ─────────────────────────────────
            dgv = new DataGridView();

            // ── 상태바 ────────────────────────────────────────
            stBar    = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // Layout stays suspended while sizes, docking and children are set, and is resumed at
            // the end followed by PerformLayout.
            SuspendLayout();

            // ── 폼 기본 설정 ──────────────────────────────────
            Text      = "매입처별매입장";
            Tag       = "FRMSAIP02";
            BackColor = Color.FromArgb(240, 242, 248);
            // Automatic scaling is off, so the fixed pixel positions below are used as written.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize   = new Size(1020, 600);
            KeyPreview    = true;
            Size          = new Size(1180, 720);

            // ── ToolStrip ─────────────────────────────────────
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();

            // Ic draws a single letter into a 20×20 bitmap, matching ImageScalingSize above.
            SetTsBtn(btnSearch,   "조회(F6)",   Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,    "인쇄(F9)",   Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,    "엑셀(F10)",  Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnSettings, "설정",       Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose,    "종료(ESC)",   Ic("X"), Color.FromArgb(140, 30, 30));

            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch,
                new ToolStripSeparator(),
                btnPrint, btnExcel,
                new ToolStripSeparator(),
                btnSettings, btnClose
            });

            // ── 조회조건 패널 ─────────────────────────────────
            // Row 1 Y=1 (label), Y=23 (input)
            // Col: 매입일(x=2), 영업부서(x=152), 배송부서(x=302), 매입처(x=452)
            pnlSearch.Dock      = DockStyle.Top;
            // 48 pixels fit a 22-pixel label starting at y=1, which ends at 23, and 24-pixel
            // inputs from y=23 to 47.
            pnlSearch.Height    = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

            // ── Row 1: 라벨 + 입력 ────────────────────────────

            // 매입일: txtSTYY/MM/DD + 달력버튼
            AddHdr(pnlSearch, "매입일",   2, 1, 150);
            // The date boxes touch edge to edge: year 2–50, month 50–84, day 84–118, then the
            // calendar button at 118. StyleNum sets left alignment, which the trailing assignments
            // replace with centred.
            StyleNum(txtSTYY,  2, 23, 48); txtSTYY.TextAlign = HorizontalAlignment.Center;
            StyleNum(txtSTMM,  50, 23, 34); txtSTMM.TextAlign = HorizontalAlignment.Center;
            StyleNum(txtSTDD,  84, 23, 34); txtSTDD.TextAlign = HorizontalAlignment.Center;
            StyleCalBtn(btnCal, 118, 23);

            // 영업부서 cboBuse (WJ010 gubun_010='P')
            AddHdr(pnlSearch, "영업부서", 152, 1, 150);
            StyleCbo(cboBuse, 152,  23, 150);

            // 배송부서 cboCar (WJ010 gubun_010='C')
            AddHdr(pnlSearch, "배송부서", 302, 1, 150);
            StyleCbo(cboCar,  302,  23, 150);

            // 매입처: txtCustNm + txtCustCd + btnPickCust
            AddHdr(pnlSearch, "매입처", 452, 1, 290);
            // Name box from 452 to 662, read-only code box from 662 to 742; the hidden picker
            // button and the order-type combo both start at x=742.
            StyleName(txtCustNm, 452, 23, 210);
            StyleCode(txtCustCd, 662, 23, 80);
            txtCustNm.ImeMode = ImeMode.Hangul;
            StylePickBtn(btnPickCust, 742, 23); btnPickCust.Visible = false;

            // 주문구분 cboOrGb (WJ010 gubun_010='O')
            AddHdr(pnlSearch, "주문구분", 742, 1, 120);
            StyleCbo(cboOrGb, 742, 23, 120);

            // 컨트롤 추가
            pnlSearch.Controls.AddRange(new Control[]
            {
                txtSTYY, txtSTMM, txtSTDD, btnCal,
                cboOrGb, cboBuse, cboCar,
                txtCustCd, txtCustNm, btnPickCust
            });

            // ── 데이터 그리드 ─────────────────────────────────
            ConfigGrid(dgv, 24);
            dgv.Dock = DockStyle.Fill;

            // Column order must match the five values that every Rows.Add call in the search and
            // row helpers passes.
            dgv.Columns.Add(NewCol("품번",     150, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명",     280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("수량내역", 320, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("합계",     110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단위",      70, ContentAlignment.MiddleCenter));

            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn gc in dgv.Columns)
            {
                // Sorting is disabled because it would separate item rows from their header and
                // subtotal rows.
                gc.SortMode  = DataGridViewColumnSortMode.NotSortable;
                gc.ReadOnly  = true;
            }

            // ── 상태바 ────────────────────────────────────────
            stBar.BackColor   = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip  = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize  = true;
            lblStatus.Spring    = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── Controls 추가 순서: Fill 먼저, Dock 계열은 뒤 ─
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // ── 사용자 입력 유틸 연결 ─────────────────────────
            DateInputFormatter.AttachYY(txtSTYY);
            DateInputFormatter.AttachMM(txtSTMM);
            DateInputFormatter.AttachDD(txtSTDD);

            ResumeLayout(false);
            PerformLayout();
        }

        // ── 레이아웃 헬퍼 ─────────────────────────────────────

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text        = text,
                Font        = _lblFont,
                AutoSize    = false,
                ForeColor   = Color.FromArgb(50, 60, 80),
                TextAlign   = ContentAlignment.MiddleCenter,
                BackColor   = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // The width follows the rendered text plus 14 pixels of padding, so text measuring 40
            // pixels gives a 54-pixel label, 20 pixels high.
            int wLbl = TextRenderer.MeasureText(text, _lblFont).Width + 14;
            lbl.SetBounds(x, y, wLbl, 20);
            parent.Controls.Add(lbl);
        }

        /// <summary>헤더 라벨: 회색 배경, 라벨이 위에, 입력컨트롤이 아래에 위치</summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text        = text,
                Font        = _lblFont,
                AutoSize    = false,
                ForeColor   = Color.FromArgb(50, 60, 80),
                TextAlign   = ContentAlignment.MiddleCenter,
                BackColor   = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // The caller gives the width, so the label spans its input column exactly, e.g. 150
            // over each department combo.
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.White;
            // Left alignment here is a default that callers may override afterwards.
            tb.TextAlign   = HorizontalAlignment.Left;
        }

        private static void StyleCode(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.FromArgb(235, 235, 235);
            tb.TextAlign   = HorizontalAlignment.Left;
            // Read-only with a grey background; the code is filled only by a successful supplier
            // lookup and cleared when the name changes.
            tb.ReadOnly    = true;
        }

        private static void StyleName(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font        = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor   = Color.White;
        }

        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font          = _tbFont;
            // DropDownList allows only loaded items, so Text is always the blank entry or a "code
            // name" string that CodeOf can split.
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private static void StyleCalBtn(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 26);
            b.Text = "📅";
            b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Font      = new Font("Segoe UI Symbol", 10f);
            b.Cursor    = Cursors.Hand;
            // Tab skips the button, so keyboard flow moves only between input controls.
            b.TabStop   = false;
            b.FlatAppearance.BorderSize = 0;
        }

        private static void StylePickBtn(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 26);
            b.Text = "🔍";
            b.FlatStyle = FlatStyle.Flat;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Font      = new Font("Segoe UI Symbol", 10f);
            b.Cursor    = Cursors.Hand;
            b.TabStop   = false;
            b.FlatAppearance.BorderSize = 0;
        }

        /// <summary>DataGridView 공통 스타일</summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor               = Color.White;
            g.BorderStyle                   = BorderStyle.None;
            g.RowHeadersVisible             = false;
            // With the new-row placeholder off, Rows.Count and the exports contain only the rows
            // that the code adds.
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

            var hdrStyle = g.ColumnHeadersDefaultCellStyle;
            hdrStyle.BackColor = Color.FromArgb(51, 68, 100);
            hdrStyle.ForeColor = Color.White;
            hdrStyle.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hdrStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var alignment = DataGridViewContentAlignment.MiddleLeft;
            // Only MiddleCenter and MiddleRight are mapped; every other ContentAlignment falls
            // back to MiddleLeft.
            switch (align)
            {
                case ContentAlignment.MiddleCenter:
                    alignment = DataGridViewContentAlignment.MiddleCenter;
                    break;
                case ContentAlignment.MiddleRight:
                    alignment = DataGridViewContentAlignment.MiddleRight;
                    break;
            }

            return new DataGridViewTextBoxColumn
            {
                HeaderText   = text,
                Width        = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = alignment,
                    ForeColor = Color.Black
                }
            };
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text       = txt;
            // AutoSize is off and the size is fixed at 96×32, so every button has the same size
            // whatever the caption length.
            b.AutoSize   = false;
            b.Size       = new Size(96, 32);
            b.Image      = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign  = ContentAlignment.MiddleRight;
            b.BackColor  = bg;
            b.ForeColor  = Color.White;
            b.Font       = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding    = new Padding(4, 0, 6, 0);
        }

        private static Image Ic(string letter)
        {
            // The bitmap is returned to the caller, which assigns it as a button image; the
            // Graphics, font and string format are disposed here.
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode     = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using var fnt = new Font("굴림", 10f, FontStyle.Bold);
                using var sf  = new System.Drawing.StringFormat
                {
                    Alignment     = System.Drawing.StringAlignment.Center,
                    LineAlignment = System.Drawing.StringAlignment.Center
                };
                // The letter is drawn in white and centred both ways inside the full 20×20
                // rectangle.
                g.DrawString(letter, fnt, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        // ══════════════════════════════════════════════════════
        // Dispose
        // ══════════════════════════════════════════════════════
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                // Runs even if disposing the container throws, so base cleanup always happens.
                base.Dispose(disposing);
            }
        }

        // ══════════════════════════════════════════════════════
        // InitializeComponent — Designer 전용(본문은 InitializeComponent_Impl)
        // ══════════════════════════════════════════════════════
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new Container();
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            ClientSize    = new Size(1180, 720);
            Name          = nameof(frmSAIP02);
            Text          = "매입처별매입장";
            Load   += new EventHandler(Form_Load);
            Shown  += new EventHandler(Form_Shown);
            FormClosed += new FormClosedEventHandler(Form_FormClosed);
            Resize += new EventHandler(Form_Resize);
            ResumeLayout(false);
        }

        // ══════════════════════════════════════════════════════
        // 컨트롤 속성 (이벤트 연결)
        // ══════════════════════════════════════════════════════

        internal virtual ToolStrip tsMain
        {
            // Synchronized makes each get and set lock on the form instance.
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _tsMain;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _tsMain = value;
        }

        internal virtual ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnSearch;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The old control is unhooked before the new one is hooked, so a replacement never
                // leaves a handler on the discarded instance or doubles it on the new one;
                // assigning null only unhooks.
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }

        internal virtual ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPrint;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }

        internal virtual ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnExcel;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }

        internal virtual ToolStripButton btnSettings
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnSettings;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSettings != null) _btnSettings.Click -= btnSettings_Click;
                _btnSettings = value;
                if (_btnSettings != null) _btnSettings.Click += btnSettings_Click;
            }
        }

        internal virtual ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnClose;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }

        internal virtual Panel pnlSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _pnlSearch;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _pnlSearch = value;
        }

        internal virtual TextBox txtSTYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtSTYY;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // All three date boxes share date_KeyDown, which finds the sender's position in
                // its own array, and txt_Enter.
                if (_txtSTYY != null)
                {
                    _txtSTYY.KeyDown -= date_KeyDown;
                    _txtSTYY.Enter -= txt_Enter;
                }
                _txtSTYY = value;
                if (_txtSTYY != null)
                {
                    _txtSTYY.KeyDown += date_KeyDown;
                    _txtSTYY.Enter += txt_Enter;
                }
            }
        }

        internal virtual TextBox txtSTMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtSTMM;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtSTMM != null)
                {
                    _txtSTMM.KeyDown -= date_KeyDown;
                    _txtSTMM.Enter -= txt_Enter;
                }
                _txtSTMM = value;
                if (_txtSTMM != null)
                {
                    _txtSTMM.KeyDown += date_KeyDown;
                    _txtSTMM.Enter += txt_Enter;
                }
            }
        }

        internal virtual TextBox txtSTDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtSTDD;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtSTDD != null)
                {
                    _txtSTDD.KeyDown -= date_KeyDown;
                    _txtSTDD.Enter -= txt_Enter;
                }
                _txtSTDD = value;
                if (_txtSTDD != null)
                {
                    _txtSTDD.KeyDown += date_KeyDown;
                    _txtSTDD.Enter += txt_Enter;
                }
            }
        }

        internal virtual Button btnCal
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnCal;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnCal != null) _btnCal.Click -= btnCal_Click;
                _btnCal = value;
                if (_btnCal != null) _btnCal.Click += btnCal_Click;
            }
        }

        internal virtual ComboBox cboOrGb
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboOrGb;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboOrGb = value;
        }

        internal virtual ComboBox cboBuse
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboBuse;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboBuse = value;
        }

        internal virtual TextBox txtCustCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtCustCd;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustCd != null) _txtCustCd.KeyDown -= txtCustCd_KeyDown;
                _txtCustCd = value;
                if (_txtCustCd != null) _txtCustCd.KeyDown += txtCustCd_KeyDown;
            }
        }

        internal virtual TextBox txtCustNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtCustNm;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // This TextChanged hook is what empties the code box whenever the name changes,
                // which DoCustSearch's assignment order depends on.
                if (_txtCustNm != null)
                {
                    _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                    _txtCustNm.KeyDown -= txtCustNm_KeyDown;
                }
                _txtCustNm = value;
                if (_txtCustNm != null)
                {
                    _txtCustNm.TextChanged += txtCustNm_TextChanged;
                    _txtCustNm.KeyDown += txtCustNm_KeyDown;
                }
            }
        }

        internal virtual Button btnPickCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPickCust;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
                _btnPickCust = value;
                if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
            }
        }

        /// <summary>
        /// No handlers are attached; ProSearch fills the grid directly and the print and Excel
        /// helpers read it.
        /// </summary>
        internal virtual DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _dgv;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _dgv = value;
        }

        internal virtual StatusStrip stBar
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _stBar;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _stBar = value;
        }

        internal virtual ToolStripStatusLabel lblStatus
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _lblStatus;

            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _lblStatus = value;
        }
    }
}
