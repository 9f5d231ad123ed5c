/*
 * Runs a quote-entry form: the user sets a date, picks a customer whose CAR030 record fills the
 * price tier, center, VAT, unit, staff, department and limit fields, then searches a product that
 * fills the item entry boxes before quantities are keyed. On load, settings are restored and the
 * combos are filled from fixed lists and the CAR010 and WJ050 tables. Today's date is then set,
 * and the quantity-rule and option settings decide which item slots and grid columns show. The
 * permission key set then decides toolbar button visibility. The fields _qtyRule, _custMg,
 * _custVat and _custDanwi carry setting and customer state from those steps into layout, VAT and
 * focus choices. Picking a saved quote reloads date, customer and number in a fixed order before
 * the detail search runs. Function keys reach search, new, save and delete only while the matching
 * button is available.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    public partial class frmCAR2100Q : Form
    {
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCAR2100Q";
        /// <summary>
        /// Permission id passed to CarFormHelper.GetUseKey; it has no trailing Q, unlike the class
        /// name.
        /// </summary>
        private const string PERM_ID = "frmCAR2100";
        /// <summary>
        /// Set only in Form_Shown; until then Form_Resize ignores size changes, so layout during
        /// construction and load does not trigger SaveSettings.
        /// </summary>
        private bool _formShown = false;

        /// <summary>
        /// Reset to the default whenever the customer search finds no registered customer, and
        /// mirrored into lblCustMg.
        /// </summary>
        private string _custMg = "매출처";   // 단가기준 — 선택 견적처의 custmg_030

        // ── 품목 구역 — 수량 Rule·금액 표시에 따라 슬롯 표시/압축 ──
        private readonly List<LayoutSlot> _itemSlots = new List<LayoutSlot>();
        /// <summary>
        /// Stays '2' until ApplyQtyRule reads QTY_QUOTE; ApplyGridGroupHeader builds groups only
        /// for '2' and '3', so any other rule leaves the grid without group headers.
        /// </summary>
        private char _qtyRule = '2';
        private string _custVat = "과세";   // 견적처 VAT — VAT 콤보에 세팅
        /// <summary>
        /// DoJepumSearch focuses the box quantity only when this starts with B, in either case, and
        /// that box is visible; empty or any other value sends focus to the each quantity.
        /// </summary>
        private string _custDanwi = "";     // 견적처 수량단위 — B(박스)면 박스수량에 포커스
        /// <summary>
        /// Its width is stretched in ApplyQtyRule to reach the right edge of txtJpCd, after slot
        /// layout has moved that box.
        /// </summary>
        private Label _hdJEPUM;             // 품목 헤더 "제품명" — 품목코드 칸까지 폭 맞춤
        private Button _btnTukgaSide;       // 단가마스터 버튼 — 설정 BTN_QTUKGA
        private Button _btnMaechulSide;     // 매출전표 버튼 — 설정 BTN_QMAECHUL

        private ComboBox cboVatGb;
        private decimal _aEaGa;
        private decimal _ibEaGa;
        private decimal _ibBoxGa;
        private decimal _slGa;
        private decimal _slBoxGa;
        private decimal _slEaGa;
        private decimal _eaGa020;
        private decimal _boxGa020;

        // 그리드 컬럼 위치
        private const int G_JPCD = 0;
        /// <summary>
        /// Grid columns are addressed by fixed index from G_JPCD at 0 through G_BOXGA at 17 in
        /// steps of one, so inserting a column shifts every later constant; the rule methods below
        /// find columns by header text instead.
        /// </summary>
        private const int G_BAR = 1;
        private const int G_JPNM = 2;
        private const int G_UNIT = 3;
        private const int G_JPDW = 4;
        private const int G_GUBUN = 5;
        private const int G_MGMTDW = 6;
        private const int G_CNT = 7;
        private const int G_BOX = 8;
        private const int G_EA = 9;
        private const int G_TOT = 10;
        private const int G_DANGA = 11;
        private const int G_AMT = 12;
        private const int G_VAT = 13;
        private const int G_HAP = 14;
        private const int G_VATGB = 15;
        private const int G_MEMO = 16;
        private const int G_BOXGA = 17;

        private Panel pnlHdr;
        private Label lblCustMg;
        private TextBox txtHanKum;
        private TextBox _txtHAP;
        private TextBox _txtVatGb;
        private TextBox _txtYul;
        private TextBox _txtMEMO;
        private Button _btnAdd;
        private DataGridView _dgv;
        private Panel pnlBot;
        private TextBox txtIbAmt;
        private TextBox txtIbVat;
        private TextBox txtIbHap;
        private TextBox _txtCash;
        private TextBox _txtCard;
        private TextBox _txtBank;
        private TextBox _txtHAL;
        private Button _btnSugum;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        // 견적서 인쇄
        private QuoteSup _qSup;
        private List<QuoteLine> _qLines;
        private decimal _qTotAmt;
        private decimal _qTotVat;
        private decimal _qTotHap;
        /// <summary>
        /// Page position and page count for the printed quote, which holds QUOTE_LINES_PER_PAGE
        /// lines per page.
        /// </summary>
        private int _qPageIdx;
        private int _qTotalPages;
        private const int QUOTE_LINES_PER_PAGE = 30;
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);
        private const float _qScale = 1f;
        private string _qCustNm = "";
        private string _qDateStr = "";

        public frmCAR2100Q()
        {
            InitializeComponent();
            // Both designer steps must run first because the WonInput.Attach call below references
            // the amount text boxes they create.
            InitializeComponent_Impl();
            // 금액 입력칸 — 원화 형식 입력 연결
            WonInput.Attach(new TextBox[] { txtAMT, txtVAT, txtHAP, txtCash, txtCard, txtBank, txtHAL,
                                            txtIbAmt, txtIbVat, txtIbHap, txtHanKum });
            // Load fires before Shown, so Form_Load finishes layout and permissions before
            // Form_Shown re-applies the grid rule and sets _formShown.
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            // LoadCombos must run before InitDefaults, which sets SelectedIndex 0 on cboGUBUN and
            // cboDANWI and would fail on an empty combo.
            LoadCombos();
            InitDefaults();
            ApplyQtyRule();
            ApplyButtonOption();   // 좌측 버튼 표시 설정
            ApplyPerm();           // 견적수동 화면 키세트 (도구 버튼 권한)
        }

        /// <summary>업체구분코드 — AppGlobals</summary>
        private string CarSaup { get { return (AppGlobals.CarSaupCD ?? "").Trim(); } }

        /// <summary>권한 키세트 1~6 (조회·신규·저장·삭제·인쇄·엑셀). 키세트가 없으면 제한 없음.</summary>
        private void ApplyPerm()
        {
            string use = CarFormHelper.GetUseKey(PERM_ID);
            // With no key set nothing is changed, so every button keeps its designer visibility.
            if (string.IsNullOrEmpty(use)) return;
            btnSearch.Visible   = CarFormHelper.HasBit(use, 1);
            btnNew.Visible      = CarFormHelper.HasBit(use, 2);
            btnSave.Visible     = CarFormHelper.HasBit(use, 3);
            btnDelete.Visible   = CarFormHelper.HasBit(use, 4);
            btnPrint.Visible    = CarFormHelper.HasBit(use, 5);
            // No separate key exists for print settings, so bit 5 controls both the print and
            // settings buttons.
            btnSettings.Visible = CarFormHelper.HasBit(use, 5);   // 인쇄설정은 인쇄키 연동(별도 키 없음)
            btnExcel.Visible    = CarFormHelper.HasBit(use, 6);
        }

        /// <summary>수량 Rule(QTY_QUOTE, 기본 개별입력) — 박스수/총수량/박스가 슬롯 표시·압축 + 그리드 박스/총수량/박스가 컬럼 표시</summary>
        private void ApplyQtyRule()
        {
            try
            {
                // The rule character falls back to '2' when QTY_QUOTE is not set; AMT_QUOTE
                // defaults to showing the amount boxes.
                _qtyRule = AppSetting.QtyRuleOf("QTY_QUOTE", '2');
                bool vis = AppSetting.YnOf("AMT_QUOTE", true);
                // Each slot's visibility comes from the input it wraps: box quantity, total
                // quantity and box price follow the rule, amount and VAT follow AMT_QUOTE, the
                // unit combo is always hidden and every other slot shows.
                foreach (LayoutSlot s in _itemSlots)
                {
                    if (s.Input == txtBoxQty) s.Visible = QtyRule.UseBoxQty(_qtyRule);
                    else if (s.Input == txtTotQty) s.Visible = QtyRule.UseTotQty(_qtyRule);
                    else if (s.Input == txtBoxGa) s.Visible = QtyRule.UseBoxGa(_qtyRule);
                    else if (s.Input == txtAMT || s.Input == txtVAT) s.Visible = vis;
                    else if (s.Input == cboDANWI) s.Visible = false;     // 단위 미사용
                    else s.Visible = true;
                }
                // Layout runs only after all visibility flags are set, so hidden slots are
                // compressed out of the row.
                SlotLayout.Apply(_itemSlots, 2, 1262, 1, 23, 22, 24);
                // 제품명 헤더 폭을 품목코드 칸 오른쪽 끝까지 맞춤
                if (_hdJEPUM != null && txtJpCd != null && txtJpCd.Visible)
                    _hdJEPUM.Width = txtJpCd.Right - _hdJEPUM.Left;
                // The grid follows the same rule so entry boxes and grid columns stay consistent.
                ApplyGridQtyRule();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.ApplyQtyRule", ex); }
        }

        /// <summary>좌측 버튼 표시 설정 — BTN_QTUKGA(단가마스터)·BTN_QMAECHUL(매출전표)</summary>
        private void ApplyButtonOption()
        {
            try
            {
                // Null checks keep this from failing when the side buttons were not created; both
                // default to visible.
                if (_btnTukgaSide != null) _btnTukgaSide.Visible = AppSetting.YnOf("BTN_QTUKGA", true);
                if (_btnMaechulSide != null) _btnMaechulSide.Visible = AppSetting.YnOf("BTN_QMAECHUL", true);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.ApplyButtonOption", ex); }
        }

        /// <summary>수량 Rule + 금액 사용 — 그리드 박스수/총수량/박스가/공급가/부가세 컬럼 숨김·표시 + 그룹 헤더 갱신</summary>
        private void ApplyGridQtyRule()
        {
            try
            {
                // Read again here rather than reused from ApplyQtyRule, because Form_Shown also
                // calls this method on its own.
                bool amtUse = AppSetting.YnOf("AMT_QUOTE", true);
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    // Columns are matched by trimmed header text, so renaming a header in the
                    // designer silently drops it from these rules.
                    string h = (c.HeaderText ?? "").Trim();
                    if (h == "박스수") GridColumnChooser.SetSystemHidden(c, !QtyRule.UseBoxQty(_qtyRule));
                    else if (h == "총수량") GridColumnChooser.SetSystemHidden(c, !QtyRule.UseTotQty(_qtyRule));
                    else if (h == "박스가") GridColumnChooser.SetSystemHidden(c, !QtyRule.UseBoxGa(_qtyRule));
                    else if (h == "공급가" || h == "부가세") GridColumnChooser.SetSystemHidden(c, !amtUse);
                }
                // Group headers are rebuilt after the hidden flags so they reflect the current
                // rule.
                ApplyGridGroupHeader(_qtyRule);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.ApplyGridQtyRule", ex); }
        }

        /// <summary>그리드 그룹 헤더 — 개별입력(박스/낱개)=수량·단가, 박스수량=수량(박스/낱개/총수량).
        /// 단가는 개별입력일 때만 박스+낱개 표시, 박스수량은 수량 그룹에 총수량 포함(단가에는 없음)</summary>
        private void ApplyGridGroupHeader(char rule)
        {
            try
            {
                // -1 marks a header that was not found; each group below requires all of its
                // columns to exist.
                int bi = -1, ei = -1, ti = -1, bg = -1, eg = -1;
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": bi = c.Index; break;
                        case "낱개수": ei = c.Index; break;
                        case "총수량": ti = c.Index; break;
                        case "박스가": bg = c.Index; break;
                        case "낱개가": eg = c.Index; break;
                    }
                }
                var groups = new List<(string Name, int[] Cols)>();
                var detail = new Dictionary<int, string>();
                // Rule '2' groups box and each quantity, plus box and each price when both price
                // columns exist; rule '3' groups box, each and total quantity with no price group.
                if (rule == '2' && bi >= 0 && ei >= 0)
                {
                    groups.Add(("수량", new int[] { bi, ei })); detail[bi] = "박스"; detail[ei] = "낱개";
                    if (bg >= 0 && eg >= 0) { groups.Add(("단가", new int[] { bg, eg })); detail[bg] = "박스"; detail[eg] = "낱개"; }
                }
                else if (rule == '3' && bi >= 0 && ei >= 0 && ti >= 0)
                {
                    groups.Add(("수량", new int[] { bi, ei, ti })); detail[bi] = "박스"; detail[ei] = "낱개"; detail[ti] = "총수량";
                }
                // When no group was built, for example rule '1' or a missing column, any earlier
                // header is detached so a stale one is not left on the grid.
                if (groups.Count > 0) GridGroupHeader.Attach(dgv, groups, detail);
                else GridGroupHeader.Detach(dgv);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.ApplyGridGroupHeader", ex); }
        }

        /// <summary>박스수량/낱개수량/총수량/박스단가/낱개단가 사이 이동 — 숨김 슬롯 건너뜀.
        /// 끝에 이르면 앞으로는 합계, 뒤로는 제품명으로 이동</summary>
        private void FocusQtyNext(Control from, bool back)
        {
            // Order of the quantity and price chain; forward and backward moves walk this array.
            Control[] chain = { txtBoxQty, txtEaQty, txtTotQty, txtBoxGa, txtEaGa };
            int i = Array.IndexOf(chain, from);
            // A control outside the chain is ignored, so callers may pass any sender.
            if (i < 0) return;
            int step = back ? -1 : 1;
            // Skips hidden boxes: from txtEaQty forward with txtTotQty hidden and txtBoxGa
            // visible, focus lands on txtBoxGa.
            for (int j = i + step; j >= 0 && j < chain.Length; j += step)
            {
                if (chain[j].Visible)
                {
                    chain[j].Focus();
                    if (chain[j] is TextBox tb) tb.SelectAll();
                    return;
                }
            }
            // Walking off either end leaves the chain: backward to the product name, forward to
            // the total.
            if (back) { txtJEPUM.Focus(); txtJEPUM.SelectAll(); }
            else { txtHAP.Focus(); txtHAP.SelectAll(); }
        }

        /// <summary>화면 표시 후 그리드 컬럼 표시·그룹 헤더 재적용</summary>
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // Queued with BeginInvoke so the rule is applied again after the Shown event returns
            // and the grid is displayed.
            BeginInvoke(new Action(ApplyGridQtyRule));
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Settings are saved only from a normal or maximized state.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            // Removes this form's tab from the MDI parent menu; the tab id is written in upper
            // case.
            if (this.MdiParent is frmMain mainForm)
                mainForm.RemoveMenuTab("FRMCAR2100");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Ignores resizes before the form is shown and while it is minimized.
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ───────────────────────────── 단축키 ─────────────────────────────
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled keys return true even when their button is not available, so F6, F7, F8 and
            // F11 never reach the focused control.
            switch (keyData)
            {
                // Available rather than Visible is checked, so buttons hidden by ApplyPerm block
                // their shortcut keys.
                case Keys.F6: if (btnSearch.Available) ProSearch(); return true;
                case Keys.F7: if (btnNew.Available) ProNew(); return true;
                case Keys.F8:
                    if (!btnSave.Available) return true;
                    if (MessageBox.Show("저장 하겠습니까?", this.Text,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProSave();
                    return true;
                case Keys.F11:
                    // Delete uses DeleteConfirm rather than MessageBox for its confirmation.
                    if (!btnDelete.Available) return true;   // 조회 전용 사용자
                    if (DeleteConfirm.Show("삭제 하겠습니까?", this.Text,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProDelete();
                    return true;
                case Keys.Escape: this.Close(); return true;
            }
            // All other keys go through normal processing to the controls.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ───────────────────────────── 초기화 ─────────────────────────────
        private void InitDefaults()
        {
            // The date is split into year, month and day boxes; btnQuoteList_Click joins them back
            // through Combine.
            DateTime now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
            // Requires LoadCombos to have filled these lists first.
            cboGUBUN.SelectedIndex = 0;
            cboDANWI.SelectedIndex = 0;
        }

        // ───────────────────────────── 콤보박스 ─────────────────────────────
        private void LoadCombos()
        {
            // Price tier, type and unit lists are fixed in code; center, department and staff
            // lists come from the database.
            cboDanGb.Items.Clear();
            cboDanGb.Items.AddRange(new object[] { "A", "B", "C", "D", "E", "F", "G", "H" });

            cboGUBUN.Items.Clear();
            cboGUBUN.Items.AddRange(new object[] { "매출", "반품", "폐기", "샘플" });

            cboDANWI.Items.Clear();
            cboDANWI.Items.AddRange(new object[] { "EA", "BOX" });

            FillCodeCombo(cboCENTER, "M");    // 센터
            FillCodeCombo(cboBuse, "P");      // 견적부서

            // A blank first item lets index 0 mean none, and it stays even if the query fails.
            cboSacd.Items.Clear();
            cboSacd.Items.Add("");
            try
            {
                using var conn = DbHelper.GetMainConnection();
                const string sql = @"SELECT sacd_050, sanm_050 FROM WJ050 ORDER BY sanm_050";
                // Each item is code and name joined by a space and trimmed; code 01 with a null
                // name becomes 01.
                foreach (var r in conn.Query<(string sacd, string sanm)>(sql))
                    cboSacd.Items.Add((r.sacd + " " + r.sanm).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.LoadCombos.sacd", ex); }
            // Index 0 always exists because the blank item was added before the query.
            cboSacd.SelectedIndex = 0;
        }

        /// <summary>CAR010(구분별 코드 + 명칭) → ComboBox</summary>
        private void FillCodeCombo(ComboBox cbo, string gubun)
        {
            // Same pattern as the staff list: blank first item, then CAR010 rows for this business
            // code and the given type, in code order.
            cbo.Items.Clear();
            cbo.Items.Add("");
            try
            {
                using var conn = DbHelper.GetMainConnection();
                string sql = @"SELECT code_010, name_010 FROM CAR010 WHERE saup_010=@S AND gubun_010=@G ORDER BY code_010";
                foreach (var r in conn.Query<(string code, string name)>(sql, new { S = CarSaup, G = gubun }))
                    cbo.Items.Add((r.code + " " + r.name).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.FillCodeCombo." + gubun, ex); }
            // Safe to select 0 even after a logged query failure, since the blank item is already
            // present.
            cbo.SelectedIndex = 0;
        }

        // ───────────────────────────── KeyDown ─────────────────────────────
        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter moves on; the key press is suppressed so no beep or character is
            // produced.
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            // Enter walks year to month to day; from the day box it refreshes the customer list
            // for the date and moves to the customer box.
            if (sender == txtYY)      { txtMM.Focus(); txtMM.SelectAll(); }
            else if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            else { ProMaxCust(); cboCust.Focus(); }
        }

        private void cboCust_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return: e.SuppressKeyPress = true; DoCustSearch(); break;
                case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); break;
                // F3 steps back to the day box.
                case Keys.F3: e.SuppressKeyPress = true; e.Handled = true; txtDD.Focus(); txtDD.SelectAll(); break;
                case Keys.F8: e.SuppressKeyPress = true; e.Handled = true; txtCash.Focus(); txtCash.SelectAll(); break;
            }
        }

        private void btnPickCust_Click(object sender, EventArgs e) { DoCustSearch(); }

        // ───────────────────────────── 견적처 검색 ─────────────────────────────
        private void DoCustSearch()
        {
            string kw = (cboCust.Text ?? "").Trim();
            // The grid is cleared before the keyword is checked, so even an empty search empties
            // it.
            dgv.Rows.Clear();  // 새 견적처 선택 즉시 이전 품목 표시 방지.
            try
            {
                if (kw.Length == 0)
                {
                    MessageBox.Show("견적처명을 입력하세요.", this.Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    cboCust.Focus(); cboCust.SelectAll();
                    return;
                }
                // 견적처 검색 — 매출처 대상
                CarCustResult cr = null;
                // The sales-customer search runs only with a business code; without one every
                // keyword is handled as an unregistered customer.
                if (CarSaup.Length > 0)
                    cr = CarCustSearchHelper.SearchSales(kw, false);
                // When the picked code loads from CAR030 the screen is already filled; otherwise
                // the code is cleared and the default price basis is applied.
                if (cr != null && LoadCarCust(SS(cr.Code))) { }   // 선택 → 바로 표시
                else
                {
                    cboCode.Text = "";
                    _custMg = "매출처";       // 미등록 — 단가기준 기본값
                    lblCustMg.Text = _custMg;
                    // Tier H is the default only when no tier is present.
                    if (string.IsNullOrEmpty(cboDanGb.Text.Trim())) cboDanGb.Text = "H";
                }
                // 견적처 교체 → 금액 입력 초기화
                txtCash.Text = ""; txtCard.Text = ""; txtBank.Text = ""; txtHAL.Text = "";
                txtIbAmt.Text = ""; txtIbVat.Text = ""; txtIbHap.Text = "";
                if (string.IsNullOrEmpty(cboDanGb.Text.Trim())) cboDanGb.Text = "H";
                // Passes 0 here, while ApplyPickedQuote passes the picked quote number.
                ProMaxNo(0);
                txtJEPUM.Focus(); txtJEPUM.SelectAll();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.DoCustSearch", ex); }
        }

        /// <summary>견적처 미입력 시 안내 + 포커스 이동</summary>
        private bool RequireCust()
        {
            // Returns true for any non-blank customer name, registered or not.
            if (SS(cboCust.Text).Length > 0) return true;
            MessageBox.Show("견적처명을 입력하세요.", this.Text,
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            cboCust.Focus(); cboCust.SelectAll();
            return false;
        }

        /// <summary>CAR030 코드 단건 조회 → 화면 반영 + 단가기준 세팅.
        /// 미등록이거나 조회 실패 시 false</summary>
        private bool LoadCarCust(string custCd)
        {
            // Returns false without a database call when either the customer code or the business
            // code is empty.
            if (string.IsNullOrEmpty(custCd) || CarSaup.Length == 0) return false;
            try
            {
                using var conn = DbHelper.GetMainConnection();
                const string sql = @"SELECT custcd_030, sangho_030, slgb_030, center_030, custmg_030, vat_030, danwi_030, sacd_030, buse_030, hankum_030
                                     FROM CAR030 WHERE saup_030=@S AND custcd_030=@C";
                var r = conn.QueryFirstOrDefault<CarCustRow>(sql, new { S = CarSaup, C = custCd });
                // No matching row leaves every field unchanged and reports false.
                if (r == null) return false;

                cboCode.Text = SS(r.custcd_030);
                // A blank name in the row keeps the name the user typed.
                if (SS(r.sangho_030).Length > 0) cboCust.Text = SS(r.sangho_030);
                // A blank tier falls back to H, matching the default used for unregistered
                // customers.
                cboDanGb.Text = string.IsNullOrEmpty(SS(r.slgb_030)) ? "H" : SS(r.slgb_030);
                SelectByCode(cboCENTER, r.center_030);
                _custMg = string.IsNullOrEmpty(SS(r.custmg_030)) ? "매출처" : SS(r.custmg_030);
                // VAT — 면세/별도, 그 외는 과세
                string v = SS(r.vat_030);
                // Only the two exact values are kept; anything else, including empty, becomes 과세,
                // and SetVatCombo receives that value.
                _custVat = (v == "면세") ? "면세" : (v == "별도") ? "별도" : "과세";
                SetVatCombo(_custVat);
                _custDanwi = SS(r.danwi_030);
                lblCustMg.Text = _custMg;
                SelectByCode(cboSacd, r.sacd_030);
                SelectByCode(cboBuse, r.buse_030);
                // A NULL limit is shown as 0.
                txtHanKum.Text = WonInput.Fmt(r.hankum_030 ?? 0);
                return true;
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.LoadCarCust", ex); return false; }
        }

        // ───────────────────────────── 견적 리스트 ─────────────────────────────
        private void btnQuoteList_Click(object sender, EventArgs e)
        {
            DateTime d;
            // If the three date boxes do not form a valid yyyyMMdd date, for example month 13, the
            // list opens at today.
            if (!DateTime.TryParseExact(Combine(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.None, out d)) d = DateTime.Today;
            try
            {
                QuoteSearchResult r = CarQuoteList.Search(d, this);
                // Incomplete picks are ignored: a date not 8 characters long, a blank name or
                // quote number 0 leaves the screen as it was.
                if (r == null || r.Ymd.Length != 8 || r.Sangho.Length == 0 || r.JunNo == 0) return;
                ApplyPickedQuote(r);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.btnQuoteList_Click", ex); }
        }

        /// <summary>견적 헤더 선택 → 선택 견적으로 교체 표시: 일자→견적처(코드 로드)→해당 견적번호 → 상세 즉시 조회.
        /// 반드시 ProMaxNo(…) 후 ProSearch() 순서</summary>
        private void ApplyPickedQuote(QuoteSearchResult r)
        {
            // Safe to slice because the caller has already checked that Ymd has 8 characters.
            txtYY.Text = r.Ymd.Substring(0, 4);
            txtMM.Text = r.Ymd.Substring(4, 2);
            txtDD.Text = r.Ymd.Substring(6, 2);
            // The customer list is refreshed for the new date before the customer is set.
            ProMaxCust();                       // 견적처 목록 = 선택 일자 기준
            cboCust.Text = r.Sangho; cboCode.Text = r.CustCd;
            ClearEntry();                       // 이전 작업 영역·그리드 초기화
            if (r.CustCd.Length > 0)
            {
                // Its result is ignored: a code missing from CAR030 still keeps the picked name
                // and code restored below.
                LoadCarCust(r.CustCd);          // LoadCarCust가 상호·코드를 덮어쓰므로 뒤에서 복원
                cboCust.Text = r.Sangho; cboCode.Text = r.CustCd;
            }
            // Tier H is applied if neither the loaded customer nor earlier input set one.
            if (string.IsNullOrEmpty(SS(cboDanGb.Text))) cboDanGb.Text = "H";
            // The number must be set before ProSearch, which loads the detail for the selected
            // number.
            ProMaxNo(r.JunNo);                  // 선택 견적번호 지정
            ProSearch();                        // 번호 반영 후 조회
            txtJEPUM.Focus();
        }

        /// <summary>
        /// Enter in the quote number box runs the search and moves to the product name box.
        /// </summary>
        private void cboJUNNO_KeyDown(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; ProSearch(); txtJEPUM.Focus(); } }

        // ───────────────────────────── 제품명(품목) ─────────────────────────────
        private void txtJEPUM_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return: e.SuppressKeyPress = true; DoJepumSearch(); break;
                case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(); break;
            }
        }

        private void btnPickJp_Click(object sender, EventArgs e) { DoJepumSearch(); }

        private void DoJepumSearch()
        {
            // Product search needs a customer name first; an empty keyword only refocuses the box.
            if (!RequireCust()) return;
            string kw = (txtJEPUM.Text ?? "").Trim();   // 코드/명칭 검색
            if (kw.Length == 0) { txtJEPUM.Focus(); return; }
            try
            {
                // 매출처 기준 품목 검색
                JepumSearchResult jp = JepumSearchHelper.Search(kw, CodeOf(cboCode), "매출처", "", "전체", (cboDanGb.Text ?? "").Trim(), this, false);
                if (jp == null) return;
                txtJpCd.Text = jp.JpCd ?? "";
                txtJEPUM.Text = jp.JpNm ?? "";
                txtUNIT.Text = jp.Unit ?? "";
                txtJpDanwi.Text = jp.Danwi ?? "";
                // A blank VAT type on the product defaults to 과세.
                txtVatGb.Text = string.IsNullOrEmpty(jp.VatGb) ? "과세" : jp.VatGb.Trim();
                decimal cn = jp.BoxCnt;
                // Box count of 0 or less shows 1, and a count of 24 shows 24.
                txtCnt.Text = cn <= 0 ? "1" : cn.ToString("0");
                cboGUBUN.Text = "매출";
                // Price lookup must finish before ShowDanga displays the prices it found.
                ProDangaSearch();   // 품목 단가 조회
                ShowDanga(true);    // 조회된 단가 표시
                // Focus goes to each quantity unless the customer unit starts with B and the box
                // quantity box is visible.
                if (!_custDanwi.StartsWith("B", StringComparison.OrdinalIgnoreCase) || !txtBoxQty.Visible)
                { txtEaQty.Focus(); txtEaQty.SelectAll(); }     // 낱개 기준 → 낱개수량
                else
                { txtBoxQty.Focus(); txtBoxQty.SelectAll(); }   // BOX 기준 → 박스수량
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2100Q.DoJepumSearch", ex); }
        }
        /// <summary>CAR030 견적처 한 건 (LoadCarCust).</summary>
        private sealed class CarCustRow
        {
            /// <summary>
            /// Property names match the selected CAR030 column names so Dapper maps each column by
            /// name; the limit is nullable so a NULL maps without failing.
            /// </summary>
            public string custcd_030 { get; set; }
            public string sangho_030 { get; set; }
            public string slgb_030 { get; set; }
            public string center_030 { get; set; }
            public string custmg_030 { get; set; }
            public string vat_030 { get; set; }
            public string danwi_030 { get; set; }
            public string sacd_030 { get; set; }
            public string buse_030 { get; set; }
            public decimal? hankum_030 { get; set; }
        }

        /// <summary>CAR260 견적 명세 한 줄 + 품목(WJ020) (ProSearch).</summary>
        private sealed class QuoteRow
        {
            /// <summary>
            /// Names match the CAR260 and WJ020 columns the detail query selects; numeric fields
            /// are nullable so NULL quantities and amounts map without failing.
            /// </summary>
            public string jpcd_260 { get; set; }
            public string eabarcode_020 { get; set; }
            public string jpnm_020 { get; set; }
            public string unit_020 { get; set; }
            public string danwi_020 { get; set; }
            public string gubun_260 { get; set; }
            public string danwi_260 { get; set; }
            public decimal? cnt_260 { get; set; }
            public decimal? boxqty_260 { get; set; }
            public decimal? eaqty_260 { get; set; }
            public decimal? totqty_260 { get; set; }
            public decimal? slboxga_260 { get; set; }
            public decimal? sleaga_260 { get; set; }
            public decimal? amt_260 { get; set; }
            public decimal? vat_260 { get; set; }
            public decimal? hap_260 { get; set; }
            public string vatgb_260 { get; set; }
            public string memo_260 { get; set; }
        }
    }
}
