/*
 * A purchase-voucher entry form that is keyed by business code, voucher date and supplier. On load
 * it restores settings, fills the code combos from a reference cache and sets today's date. It
 * then shows or hides item-entry slots and grid columns according to the QTY_BUY and AMT_BUY
 * settings. Choosing a supplier fills the supplier's extra fields, lists that day's voucher
 * numbers from WJ110 and runs ProSearch. Function keys and grid Enter navigation are routed
 * through ProcessCmdKey. The _suppressJun and _gridSyncNow flags are raised only briefly, around a
 * programmatic voucher-list refill and a forced grid commit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;
using System.Drawing;
using System.Text.Json;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmDN1100 : Form
    {
        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmDN1100";
        /// <summary>
        /// Set once in Form_Shown. Until then, Resize does not save settings and a voucher-combo
        /// selection does not trigger ProSearch.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// True only while LoadJunList refills cboJunNo, so the resulting SelectedIndexChanged does
        /// not start a search halfway through the refill.
        /// </summary>
        private bool _suppressJun;
        private bool _gridSyncing;
        /// <summary>
        /// Raised only for the duration of the dgv.EndEdit call in GridNavNext and reset in a
        /// finally block, so it cannot stay set if EndEdit throws.
        /// </summary>
        private bool _gridSyncNow;
        private Label _lbCust;
        private decimal _curBoxGa;
        private decimal _curEaGa;
        private Button _btnCal;
        private Label _lblHunBox;
        private Label _lblHunEa;
        private bool _calFixing;
        private const float HunFontMax = 19f;
        private const float HunFontMin = 9f;
        private System.ComponentModel.IContainer components;
        private ToolStrip _tsMain;
        private ToolStripButton _btnNew;
        private ToolStripButton _btnSave;
        private ToolStripButton _btnDelete;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private Panel pnlSearch;
        private TextBox _txtYY;
        private TextBox _txtMM;
        private TextBox _txtDD;
        private TextBox _txtCustNm;
        private TextBox _txtCustCd;
        private Button _btnPickCust;
        private Button _btnDealList;
        private ComboBox _cboJunNo;
        private TextBox cboChasu;
        private ComboBox _cboCenterCd;
        private ComboBox _cboBuseCd;
        private ComboBox _cboSaCd;
        private ComboBox _cboCarCd;
        private TextBox _txtTelNo1;
        private TextBox _txtTelNo2;
        private TextBox _txtFaxNo;
        private ComboBox _cboMemo;
        private ComboBox _cboDanGb;
        private Label lblCustMg;
        private TextBox _txtJpNm;
        private TextBox _txtJpCd;
        private TextBox _txtBar;
        private TextBox _txtUnit;
        private TextBox _txtDanwi;
        private TextBox _txtLot;
        private ComboBox _cboGubun;
        private TextBox _txtCnt;
        private ComboBox _cboDanwi;
        private TextBox _txtBoxQty;
        private TextBox _txtEaQty;
        private TextBox _txtBoxGa;
        private TextBox _txtEaGa;
        private TextBox _txtIbGa;
        private TextBox _txtAmt;
        private TextBox _txtVat;
        private TextBox _txtHap;
        private TextBox _txtMemo;
        private TextBox txtVatGb;
        private TextBox txtHunBox;
        private TextBox txtHunEa;
        private TextBox txtIbAmt;
        private TextBox txtIbVat;
        private TextBox txtIbHap;
        private TextBox txtJunJango;
        private TextBox txtHunJango;
        private TextBox _txtCash;
        private TextBox _txtCard;
        private TextBox _txtBank;
        private TextBox _txtHal;
        private TextBox txtBill;
        private TextBox txtHanKum;
        private ComboBox _cboPrnChk;
        private Label lblSysIns;
        private Label lblSysUpd;
        private TextBox txtYmdSeq;
        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        // 출력
        private const float _prnOffsetX = 0f;
        private const float _prnOffsetY = 0f;
        private const int LINES_PER_PAGE = 10;
        private PrnHdr _prHdr;
        private List<PrnLine> _prLines;
        private decimal _prJunAmt;
        private decimal _prBuyAmt;
        private decimal _prBuyVat;
        private decimal _prBuyHap;
        private decimal _prBuyHap1;
        private decimal _prBpAmt;
        private decimal _prIbGum;
        private decimal _prHalin;
        private decimal _prHunAmt;
        private int _prJunno;
        private int _prContentMode;
        private bool _prDrawForm;
        private int _prPageIdx;
        private int _prTotalPages;

        protected virtual string SAUP { get { return AppGlobals.SaupCd; } }

        // 구매거래처 공급자 문구 – 조회된 매입처의 VAT구분으로 갱신된다(UpdateCustVatLabel)
        private void UpdateCustVatLabel()
        {
            // Example: a _custVat of "A" gives "매입처(A)". A blank or whitespace-only value gives
            // plain "매입처".
            if (_lbCust == null) return;
            var v = (_custVat ?? "").Trim();
            _lbCust.Text = (v.Length > 0) ? ("매입처(" + v + ")") : "매입처";
        }

        // 조회된 매입처의 VAT구분 / 단위
        private string _custVat = "";
        private string _custDanwi = "";

        // 코드 → 콤보 표시값
        private Dictionary<string, string> _centerMap = new Dictionary<string, string>();
        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        private Dictionary<string, string> _saMap = new Dictionary<string, string>();
        private Dictionary<string, string> _carMap = new Dictionary<string, string>();

        // 그리드 컬럼 원본 이름
        private string _gridNameOrig = "";

        // 수량 입력방식  (AppSetting.QtyRuleOf("QTY_BUY"))
        private char _qtyRule = '2'; // 수량 입력방식(QTY_BUY)

        // 품목 입력 칸 모음
        private readonly System.Collections.Generic.List<LayoutSlot> _itemSlots =
            new System.Collections.Generic.List<LayoutSlot>();
        /// <summary>
        /// Created in code rather than by the designer, and placed only through _itemSlots. It is
        /// read-only unless the quantity rule is '3'.
        /// </summary>
        private readonly TextBox txtTotQty = new TextBox();

        public frmDN1100()
        {
            // The designer setup runs first so the controls exist before InitializeComponent_Impl
            // and the WonInput hooks below touch them.
            InitializeComponent();
            InitializeComponent_Impl();
            // 금액 칸 입력 시 3자리마다 자동 콤마
            WonInput.Attach(txtAmt, txtVat, txtHap, txtCash, txtBank, txtCard, txtHal,
                            txtIbAmt, txtIbVat, txtIbHap, txtJunJango, txtHunJango,
                            txtBill, txtHanKum);
            // 그리드 금액 컬럼 3자리 콤마 자동 표시
            WonInput.AttachGrid(dgv, 10, 11, 12);
            // Grid columns 10, 11 and 12 get comma formatting. The CellBeginEdit handler is wired
            // here alongside that.
            dgv.CellBeginEdit += this.dgv_CellBeginEdit;

            // 폼 이벤트 연결
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        // ════════════════════════════════════════════
        // 폼 이벤트
        // ════════════════════════════════════════════
        private void Form_Load(object sender, EventArgs e)
        {
            // Order matters: InitDefaults sets SelectedIndex = 0 on combos that LoadCombos fills,
            // and SelectedIndex = 0 throws on an empty combo.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
            ApplyQtyRule();
        }

        // 수량 입력방식(QTY_BUY)과 금액 사용 여부(AMT_BUY)에 따라 품목 칸을 켜고 끔
        private void ApplyQtyRule()
        {
            try
            {
                _qtyRule = AppSetting.QtyRuleOf("QTY_BUY", '2');
                // Only rule '3' makes total quantity an input. It then gets a tab stop and a
                // yellow background; otherwise it is read-only and grey-blue.
                bool c = (_qtyRule == '3');
                txtTotQty.ReadOnly = !c;
                txtTotQty.TabStop = c;
                txtTotQty.BackColor = c ? Color.FromArgb(255, 255, 205) : Color.FromArgb(245, 247, 252);
                // true is passed as the second argument, the fallback when AMT_BUY is not set.
                // When AMT_BUY is off, the supply-amount and VAT slots are hidden.
                bool useAmt = AppSetting.YnOf("AMT_BUY", true); // 공급가/부가세 칸 사용 여부

                // 사용 여부 설정
                foreach (var s in _itemSlots)
                {
                    // Slots are matched by control reference, not by name. Any slot not listed
                    // here is always visible.
                    if (ReferenceEquals(s.Input, txtBoxQty))
                        s.Visible = QtyRule.UseBoxQty(_qtyRule);
                    else if (ReferenceEquals(s.Input, txtTotQty))
                        s.Visible = QtyRule.UseTotQty(_qtyRule);
                    else if (ReferenceEquals(s.Input, txtBoxGa))
                        s.Visible = QtyRule.UseBoxGa(_qtyRule);
                    else if (ReferenceEquals(s.Input, txtAmt) || ReferenceEquals(s.Input, txtVat))
                        s.Visible = useAmt;
                    else
                        s.Visible = true;
                }
                // 슬롯 배치 적용
                SlotLayout.Apply(_itemSlots, 462, 1262, 121, 145, 22, 24);

                // Keeps grid columns in step with the item slots, using the same rule and AMT_BUY
                // setting.
                ApplyGridQtyRule();
                lblStatus.Text = "  수량입력방식 : " + QtyRule.NameOf(_qtyRule);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1100.ApplyQtyRule", ex); }
        }

        // 그리드의 박스수/총수량/박스가/공급가/부가세 컬럼을 규칙에 맞게 숨김
        private void ApplyGridQtyRule()
        {
            try
            {
                // Columns are found by trimmed header text, so renaming a header silently stops it
                // from being hidden or shown.
                foreach (DataGridViewColumn col in dgv.Columns)
                {
                    string h = (col.HeaderText ?? "").Trim();
                    if      (h == "박스수") GridColumnChooser.SetSystemHidden(col, !QtyRule.UseBoxQty(_qtyRule));
                    else if (h == "총수량") GridColumnChooser.SetSystemHidden(col, !QtyRule.UseTotQty(_qtyRule));
                    else if (h == "박스가") GridColumnChooser.SetSystemHidden(col, !QtyRule.UseBoxGa(_qtyRule));
                    else if (h == "공급가" || h == "부가세") GridColumnChooser.SetSystemHidden(col, !AppSetting.YnOf("AMT_BUY", true));
                }
                ApplyGridGroupHeader(_qtyRule); // 상단 그룹명(2줄 헤더)
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1100.ApplyGridQtyRule", ex); }
        }

        // 규칙별로 상단에 수량/단가 병합 그룹명을 붙임
        //   규칙2: 수량(박스·낱개), 단가(박스·낱개)   규칙3: 수량(박스·낱개·총수량)
        private void ApplyGridGroupHeader(char rule)
        {
            try
            {
                // -1 means the column was not found; a group is built only when all of its columns
                // exist.
                int iBx = -1, iEa = -1, iTot = -1, iGx = -1, iGe = -1;
                foreach (DataGridViewColumn col in dgv.Columns)
                {
                    switch ((col.HeaderText ?? "").Trim())
                    {
                        case "박스수": iBx  = col.Index; break;
                        case "낱개수": iEa  = col.Index; break;
                        case "총수량": iTot = col.Index; break;
                        case "박스가": iGx  = col.Index; break;
                        case "낱개가": iGe  = col.Index; break;
                    }
                }
                // Example: rule '2' with all five columns gives two groups, 수량 over box/each and
                // 단가 over box/each price. Rule '3' gives one three-column 수량 group. Any other
                // rule, or missing columns, detaches the header.
                var groups = new List<(string, int[])>();
                var subs = new Dictionary<int, string>();
                if (rule == '2' && iBx >= 0 && iEa >= 0)
                {
                    groups.Add(("수량", new int[] { iBx, iEa }));
                    subs[iBx] = "박스"; subs[iEa] = "낱개";
                    if (iGx >= 0 && iGe >= 0)
                    {
                        groups.Add(("단가", new int[] { iGx, iGe }));
                        subs[iGx] = "박스"; subs[iGe] = "낱개";
                    }
                }
                else if (rule == '3' && iBx >= 0 && iEa >= 0 && iTot >= 0)
                {
                    groups.Add(("수량", new int[] { iBx, iEa, iTot }));
                    subs[iBx] = "박스"; subs[iEa] = "낱개"; subs[iTot] = "총수량";
                }

                if (groups.Count > 0)
                    GridGroupHeader.Attach(dgv, groups, subs);
                else
                    GridGroupHeader.Detach(dgv);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1100.ApplyGridGroupHeader", ex); }
        }

        private static bool CanFocus(Control c)
        {
            // A control must be non-null, visible, enabled and a tab stop to take focus.
            return c != null && c.Visible && c.Enabled && c.TabStop;
        }

        // 원하는 칸에 포커스. 숨겨진/사용불가 칸이면 방향대로 다음 보이는 칸으로 이동
        private void FocusSlot(Control want, bool forward = true)
        {
            // The wanted control gets focus directly when it can take it; text boxes also get
            // their whole text selected.
            if (CanFocus(want))
            {
                want.Focus();
                (want as TextBox)?.SelectAll();
                return;
            }
            // A control that is not one of the item slots is focused as-is, even if CanFocus
            // rejected it.
            int idx = -1;
            for (int i = 0; i < _itemSlots.Count; i++)
                if (ReferenceEquals(_itemSlots[i].Input, want)) { idx = i; break; }
            if (idx < 0)
            {
                want?.Focus();
                return;
            }
            int step = forward ? 1 : -1;
            // Walks from the wanted slot in the given direction and skips hidden or unfocusable
            // slots. Example: if the box quantity slot is hidden, forward focus lands on the next
            // visible slot.
            for (int i = idx + step; i >= 0 && i < _itemSlots.Count; i += step)
            {
                var c = _itemSlots[i].Input;
                if (_itemSlots[i].Visible && CanFocus(c))
                {
                    c.Focus();
                    (c as TextBox)?.SelectAll();
                    return;
                }
            }
            // Past the last slot, focus goes to the memo box; before the first, it goes to the
            // item name.
            if (forward)
                txtMemo.Focus();
            else
            {
                txtJpNm.Focus();
                txtJpNm.SelectAll();
            }
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // Allows Resize to save settings and lets voucher-combo changes trigger searches from
            // now on.
            _formShown = true;
            // 폼 표시 완료 후 그리드 규칙 적용 및 포커스 설정
            BeginInvoke(new Action(() => ApplyGridQtyRule()));
            txtYY.Focus();
            BeginInvoke(new Action(() => { txtYY.Focus(); txtYY.SelectAll(); }));
            // 전표목록은 구매거래처명 선택 시 로드 — 폼 표시 직후 자동조회 없음
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Settings are not saved while the window is minimized, the same guard Form_Resize
            // uses.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMDN1100");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Every resize after the form is shown writes settings, unless the form is minimized.
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // 단축키 처리
        // ProcessCmdKey가 컨트롤의 KeyDown보다 먼저 실행되므로 Form에서 직접 처리함.
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true consumes the key. Keys that are not handled fall through to
            // base.ProcessCmdKey, and from there to the controls' KeyDown handlers.
            switch (keyData)
            {
                case Keys.F6: ProSearch();                        return true;
                case Keys.F7: ProNew();                           return true;
                case Keys.F8: DoSave();                           return true;
                case Keys.F9: DoPrint();                          return true;
                case Keys.F11: DoDelete();                        return true;
                case Keys.F12:
                    AppGlobals.ShowPrinterSetupDialog(this);     return true;
                case Keys.Escape: this.Close();                   return true;
                case Keys.Enter:
                    // Enter is taken over only when the grid has focus or is editing. Elsewhere it
                    // reaches handlers such as ymd_KeyDown and cboJunNo_KeyDown.
                    if (dgv.CurrentCell != null && (dgv.Focused || dgv.IsCurrentCellInEditMode))
                    {
                        // 품목명 칸(1)에서 Enter
                        if (dgv.CurrentCell.ColumnIndex == 1 && GridNameEnter(true)) return true;
                        // Enter: 편집 중 강제 커밋 → 다음 편집 가능한 칸으로 이동
                        if (GridNavNext()) return true;
                    }
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // 그리드 가로 이동 순서(컬럼 DisplayIndex 순)
        // 화면에 보이는 순으로 이동. 숨김/읽기전용/1번 컬럼 제외.
        private System.Collections.Generic.List<int> GridEditOrder()
        {
            // Example: editable visible columns 2, 3 and 5 with DisplayIndex 4, 2 and 3 give the
            // order [3, 5, 2], matching their order on screen.
            var idx = new System.Collections.Generic.List<int>();
            foreach (DataGridViewColumn c in dgv.Columns)
                if (c.Visible && !c.ReadOnly && c.Index != 1) idx.Add(c.Index);
            idx.Sort((a, b) => dgv.Columns[a].DisplayIndex.CompareTo(dgv.Columns[b].DisplayIndex));
            return idx;
        }

        // Enter: 현재 셀 편집 종료(커밋) 후 다음 칸으로 이동.
        // 행 마지막 칸이면 다음 행 첫 칸으로. 숨김/읽기전용/1번 칸 건너뜀.
        private bool GridNavNext()
        {
            try
            {
                // Returns false when the current column is not in the edit order, for example
                // column 1 or a read-only column, so Enter falls back to default handling.
                int cur = dgv.CurrentCell.ColumnIndex;
                int row = dgv.CurrentCell.RowIndex;
                var order = GridEditOrder();
                int pos = order.IndexOf(cur);
                if (pos < 0) return false;

                _gridSyncNow = true;                 // 콤보/숫자 변경을 즉시 커밋
                try { dgv.EndEdit(); }
                finally { _gridSyncNow = false; }

                // Example: with order [2, 3, 5], column 5 on row 0 moves to row 1, column 2.
                int nRow = row, nCol;
                if (pos + 1 < order.Count)
                    nCol = order[pos + 1];
                else                                  // 행 마지막 → 다음 행 첫 칸
                { nRow = row + 1; nCol = order[0]; }

                // If the next row is the new-row placeholder or past the end, the cell stays put,
                // but Enter is still reported as handled after the commit.
                if (nRow >= 0 && nRow < dgv.Rows.Count && !dgv.Rows[nRow].IsNewRow)
                {
                    dgv.CurrentCell = dgv.Rows[nRow].Cells[nCol];
                    dgv.BeginEdit(true);
                }
                return true;
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1100.GridNavNext", ex); return false; }
        }

        // ════════════════════════════════════════════
        // 초기화
        // ════════════════════════════════════════════
        private void InitDefaults()
        {
            // The date boxes start at today as yyyy, MM and dd.
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
            cboGubun.SelectedIndex = 0;  // 1.정상
            cboDanwi.SelectedIndex = 0;  // EA
            cboPrnChk.SelectedIndex = 0; // 수량,금액,합계
        }

        // 콤보박스 초기값
        private void LoadCombos()
        {
            // ── 센터, 부서, 사원, 운반방법 ──
            cboCenterCd.Items.Clear(); _centerMap.Clear();
            cboBuseCd.Items.Clear(); _buseMap.Clear();
            cboSaCd.Items.Clear(); _saMap.Clear();
            cboCarCd.Items.Clear(); _carMap.Clear();
            // Each code combo gets a blank first item, so index 0 means "none" and SelectByCode
            // has something to select for an empty code.
            cboCenterCd.Items.Add(""); cboBuseCd.Items.Add(""); cboSaCd.Items.Add(""); cboCarCd.Items.Add("");

            // ── 사용자품목메모(cboMemo) 초기화 ──
            cboMemo.Items.Clear();

            // ── 구분 : 정적 목록(코드+명, 예: 1.정상) ──
            cboGubun.Items.Clear();
            cboGubun.Items.AddRange(GUBUN_ITEMS);

            // ── 단위 : 정적 EA ──
            cboDanwi.Items.Clear();
            cboDanwi.Items.AddRange(new string[] { "EA" });

            // ── 단가구분 : 정적 A~H ──
            cboDanGb.Items.Clear();
            cboDanGb.Items.AddRange(new string[] { "A", "B", "C", "D", "E", "F", "G", "H" });
            // Price class starts at A. The other static combos get their first selection in
            // InitDefaults.
            cboDanGb.SelectedIndex = 0;

            // ── 출력체크 : 정적 ──
            cboPrnChk.Items.Clear();
            cboPrnChk.Items.AddRange(new string[] { "수량,금액,합계", "수량,합계", "수량" });

            // ── DB 기반: 센터, 부서, 사원, 운반방법 — 캐시 기반 로드(실패 시 건너뜀) ──
            try
            {
                // A cache failure is logged and skips the rest of these fills. The blank item
                // added above still lets the SelectedIndex = 0 lines after the catch succeed.
                ReferenceCache.FillCombo(cboCenterCd, _centerMap, ReferenceCache.Wj010("M", true));
                ReferenceCache.FillCombo(cboBuseCd, _buseMap, ReferenceCache.Wj010("P", true));
                ReferenceCache.FillCombo(cboCarCd, _carMap, ReferenceCache.Wj010("C", false));
                ReferenceCache.FillCombo(cboSaCd, _saMap, ReferenceCache.Sawons(true));

                // 사용자품목메모 — 센터와 동일한 WJ010 캐시(M)에서 명만 표시
                foreach (var m in ReferenceCache.Wj010("M", true))
                    cboMemo.Items.Add(m.Item2);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1100.LoadCombos", ex); }

            // 초기 선택
            cboCenterCd.SelectedIndex = 0;
            cboBuseCd.SelectedIndex = 0;
            cboSaCd.SelectedIndex = 0;
            cboCarCd.SelectedIndex = 0;
        }

        /// <summary>
        /// Each row is added as trimmed "code name". For a duplicate code, both items are added but
        /// the map keeps the first display text. With noSaup, no query parameters are passed.
        /// </summary>
        private void FillCode(SqlConnection cn, ComboBox cbo, Dictionary<string, string> map,
                              string sql, bool noSaup = false)
        {
            var p = noSaup ? null : new { S = SAUP };
            foreach (var r in cn.Query<(string Cd, string Nm)>(sql, p))
            {
                string display = (r.Cd + " " + r.Nm).Trim();
                cbo.Items.Add(display);
                if (!map.ContainsKey(r.Cd)) map.Add(r.Cd, display);
            }
        }

        // 코드값으로 콤보 선택
        private static void SelectByCode(ComboBox cbo, Dictionary<string, string> map, string code)
        {
            // An empty or null code selects the blank item. A code missing from the map is written
            // straight into Text instead of selecting an item.
            code = (code ?? "").Trim();
            if (code.Length == 0) { cbo.SelectedIndex = 0; return; }
            if (map.TryGetValue(code, out string disp)) cbo.SelectedItem = disp;
            else cbo.Text = code;
        }

        // 콤보에서 코드값 추출(첫 공백 앞)
        private static string CodeOf(ComboBox cbo)
        {
            // Example: "01 본사" gives "01", and text with no space is returned whole. Because the
            // text is trimmed first, a space is never at position 0.
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int sp = t.IndexOf(' ');
            return (sp > 0) ? t.Substring(0, sp) : t;
        }

        // ════════════════════════════════════════════
        // 거래처 검색
        // ════════════════════════════════════════════
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Both Enter and F1 start the supplier search, and the key is suppressed so it is not
            // processed further.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
            else if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
        }

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // 매입처명이 바뀌면 매입처코드도 비움
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e) { DoCustSearch(); }

        // 매입처명 입력 + Enter / 조회 버튼 → 매입처명 검색 → 선택시 보조정보 + 전표목록
        private void DoCustSearch()
        {
            string kw = (txtCustNm.Text ?? "").Trim();
            // A blank name does not search; focus returns to the name box.
            if (kw.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                // A null result means no supplier was chosen. The form is left unchanged and the
                // name is reselected.
                var r = CustSearchHelper.Search(kw, "매입처", "중단", this, SAUP);
                if (r == null) { txtCustNm.Focus(); txtCustNm.SelectAll(); return; }

                var sw = System.Diagnostics.Stopwatch.StartNew(); // 성능계측(보조정보/전표목록/조회)
                // The name is set before the code because setting the name triggers TextChanged,
                // which clears the code.
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
                SelectByCode(cboCenterCd, _centerMap, r.CenterCd);
                lblCustMg.Text = (r.CustMg ?? "").Trim();
                // When the search result already carries the extra fields they are applied
                // directly; otherwise they come from a separate WJ030 query.
                if (r.HasExtra) ApplyCustExtra(r);
                else LoadCustExtra(r.CustCd);

                // The stopwatch readings are cumulative. Example: t1=50, t2=120, t3=400 logs extra
                // 50 / vouchers 70 / search 280. Only selections taking 300 ms or more are logged
                // and appended to the status bar.
                long t1 = sw.ElapsedMilliseconds;
                LoadJunList();                 // 전표목록(cboJunNo)
                long t2 = sw.ElapsedMilliseconds;
                ProSearch();                   // 조회
                long t3 = sw.ElapsedMilliseconds;

                cboJunNo.Focus();
                if (sw.ElapsedMilliseconds >= 300)
                {
                    ErrorLogger.LogInfo("frmDN1100.거래처선택",
                        $"총 {sw.ElapsedMilliseconds}ms (부가정보 {t1} / 전표목록 {t2 - t1} / 전표조회 {t3 - t2})");
                    lblStatus.Text += $"   [선택 {sw.ElapsedMilliseconds:#,##0}ms · 부가 {t1} / 전표 {t2 - t1} / 조회 {t3 - t2}]";
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1100.DoCustSearch", ex); }
        }

        // 거래처 검색 결과의 부가정보로 바로 채움
        private void ApplyCustExtra(CustSearchResult r)
        {
            try
            {
                // This fills the same fields as LoadCustExtra, but from the search result; the two
                // paths must stay in step.
                cboDanGb.Text = NormDangb(r.IbGb);
                _custVat = (r.CtVat ?? "").Trim();
                _custDanwi = (r.CtDanwi ?? "").Trim();
                UpdateCustVatLabel();
                lblCustMg.Text = (r.CustMg ?? "").Trim();
                SelectByCode(cboBuseCd, _buseMap, r.BuseCd);
                SelectByCode(cboSaCd, _saMap, r.SaCd);
                SelectByCode(cboCarCd, _carMap, r.CarCd);
                txtHanKum.Text = WonInput.Fmt(r.HanKum);
                txtTelNo1.Text = r.TelNo1 ?? "";
                txtTelNo2.Text = r.TelNo2 ?? "";
                txtFaxNo.Text = r.FaxNo ?? "";
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1100.ApplyCustExtra", ex); }
        }

        // WJ030 부가정보(IbGb/CtVat/Buse/SaCd/Car/한계금/전화) 조회
        private void LoadCustExtra(string custCd)
        {
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // Selects one supplier row by business code and supplier code. When no row is
                // found, every field keeps its previous value.
                var r = cn.QueryFirstOrDefault<CustExtraRow>(
                    "SELECT ibgb_030, vat_030, buse_030, sacd_030, car_030, " +
                    "hankum_030, telno1_030, telno2_030, faxno_030, custmg_030, danwi_030 " +
                    "  FROM WJ030 WHERE saup_030=@S AND custcd_030=@C", new { S = SAUP, C = custCd });
                if (r != null)
                {
                    cboDanGb.Text = NormDangb(r.ibgb_030);
                    _custVat = (r.vat_030 ?? "").Trim();
                    _custDanwi = (r.danwi_030 ?? "").Trim();
                    UpdateCustVatLabel();
                    lblCustMg.Text = (r.custmg_030 ?? "").Trim();
                    SelectByCode(cboBuseCd, _buseMap, r.buse_030);
                    SelectByCode(cboSaCd, _saMap, r.sacd_030);
                    SelectByCode(cboCarCd, _carMap, r.car_030);
                    // A null limit amount is shown as 0.
                    txtHanKum.Text = WonInput.Fmt(r.hankum_030 ?? 0);
                    txtTelNo1.Text = r.telno1_030 ?? "";
                    txtTelNo2.Text = r.telno2_030 ?? "";
                    txtFaxNo.Text = r.faxno_030 ?? "";
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1100.LoadCustExtra", ex); }
        }

        // 거래처의 기존 전표번호 모음(최소→최대) + 다음 전표번호
        private void LoadJunList()
        {
            // Vouchers are listed for the current date and supplier code.
            string ymd = CurAcYmd();
            string cust = txtCustCd.Text.Trim();
            _suppressJun = true;
            try
            {
                cboJunNo.Items.Clear();
                // With no supplier code, the list is only cleared. The finally block still lowers
                // _suppressJun.
                if (cust.Length == 0) return;
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Each distinct voucher number for that date and supplier is returned as an
                    // int, in ascending order.
                    var list = cn.Query<int>(
                        "SELECT CAST(junno_110 AS int) FROM WJ110" +
                        " WHERE saup_110=@S AND ymd_110=@Y AND custcd_110=@C" +
                        " GROUP BY junno_110 ORDER BY junno_110",
                        new { S = SAUP, Y = ymd, C = cust }).AsList();
                    if (list.Count > 0)
                    {
                        var arr = new object[list.Count];
                        for (int i = 0; i < list.Count; i++) arr[i] = list[i].ToString();
                        cboJunNo.BeginUpdate();
                        try { cboJunNo.Items.AddRange(arr); } finally { cboJunNo.EndUpdate(); }
                    }
                    // Example: existing numbers [1, 2, 5] put "6" in the text; none puts "1". The
                    // text thus points at a new voucher rather than at a listed one.
                    int maxJun = (list.Count > 0) ? list[list.Count - 1] : 0;
                    cboJunNo.Text = (maxJun + 1).ToString();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1100.LoadJunList", ex); }
            finally { _suppressJun = false; }
        }

        // 전표 목록에서 다른 번호 선택 → 해당 전표 조회 (폼 표시 후 & 프로그램 채움 제외)
        private void cboJunNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection-driven searches wait until the form is shown and are skipped during
            // LoadJunList's own refill.
            if (_formShown && !_suppressJun) ProSearch();
        }

        // 전표번호에 직접 입력 + Enter → 해당 전표 조회
        private void cboJunNo_KeyDown(object sender, KeyEventArgs e)
        {
            // A typed voucher number plus Enter searches even if the number is not in the list,
            // then moves to the item name.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); txtJpNm.Focus(); }
        }

        // 구분(cboGubun)에서 Enter → 다음 칸(박스수)
        private void cboGubun_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on the type combo goes straight to box quantity, bypassing FocusSlot.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtBoxQty.Focus(); txtBoxQty.SelectAll(); }
        }

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves through year, month, day and then the supplier name; other keys are left
            // alone.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            if (sender == txtDD) { txtCustNm.Focus(); }
        }
    }
}
