/*
 * Drives a stock-count entry screen. The user picks a date, center, optional location and voucher
 * number, and the form lists that voucher's count lines from WJ180 in the grid. A product lookup
 * works out current stock from WJ190 and WJ310 so counted boxes and loose units can be typed in
 * and the shortage shown. Enter on the memo field saves one line at once, F8 rewrites the whole
 * voucher in one transaction, and the confirm buttons rebuild or clear WJ190 and the WJ310 count
 * correction for a month or a day. The quantity rule held in _qtyRule decides whether boxes are
 * kept or folded into loose units, and every read and write passes through NormQty to follow it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Dapper;
using SylaFen;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// 재고실사등록 (frmDN1800).
    ///   - 물류센터/위치(공지급/냉동/냉장) 선택 + 실사전표 목록(WJ180)
    ///   - 상품 조회 후 입수에 따른 현재고 계산(WJ310·WJ190)
    ///   - 실사 박스/낱개 입력 → 부족(부족 = 현재고 박스/낱개 − 실사 박스/낱개)
    ///   - 실사 라인 저장(WJ180) / 전표 삭제(WJ180) / 상품 실사자료 삭제(WJ180·WJ190)
    ///   - 재고확정 : 해당월 전 일자 실사를 센터별로 WJ190 재작성하고
    ///     재고실사수량 보정(WJ310.easilsa_310)
    /// 재고 수량 규칙: 박스재고 = QtyRule.UseBoxQty(rule),
    /// 낱개합계 = QtyRule.CalcTot(box, ea, cnt).
    /// </summary>
    public class frmDN1800 : Form
    {
        // ============================================================
        // 창 위치/크기 레지스트리 저장·복원
        //   Form_Load(→ RestoreSettings) / FormClosed(→ SaveSettings) / Resize(→ SaveSettings) 에서 호출하며,
        //   BaseForm 에 위임하지 않는 폼 자체 구현.
        // ============================================================
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN1800";
        /// <summary>
        /// Set only in Form_Shown. Until then the combo change handlers and Form_Resize return
        /// early, so filling the combos in Form_Load runs no queries. It also stops the SetBounds
        /// call in RestoreSettings from writing the window size straight back to the registry.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Raised around every place where code sets cboJunNo itself: ProMaxNo, the voucher pick,
        /// and new-number allocation in both save paths. Each of those places lowers it again right
        /// afterwards.
        /// </summary>
        private bool _suppressJun = false;   // 프로그램 완료 재조회(cboJunNo SelectedIndexChanged) 재진입 방지
        /// <summary>
        /// Stops the deferred work in dgv_CellEndEdit from queuing or running a second pass while
        /// it is writing the shortage and total cells of a row.
        /// </summary>
        private bool _gridSyncing = false;

        // 그리드 실사총수량 컬럼 인덱스
        private const int G_SILTOT = 13; // 실총수량

        // 상품 입력 2행: 라벨 y / 입력칸 y / 오른쪽 끝 x
        private const int ROW2_HY = 49;
        /// <summary>
        /// Shared by InitializeComponent_Impl, which places the row-two inputs at this y, and by
        /// ApplyQtyRule, which calls SlotLayout.Apply again with the same geometry. Hiding box
        /// fields therefore re-packs the row without moving it up or down.
        /// </summary>
        private const int ROW2_VY = 71;
        private const int ROW2_RIGHT = 1178;

        // 상품 입력(2행) 라벨↔컨트롤 참조 (컨벤션 4)
        private Label _hdJepum;
        /// <summary>
        /// Kept so ApplyQtyRule can switch these three headers between box-mode wording and
        /// single-quantity wording. _hdJepum is kept so SpanHdr can stretch it across the product
        /// code label beside the name box.
        /// </summary>
        private Label _hdHEa, _hdSilEa, _hdBuEa;

        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSave;
        private ToolStripButton btnDelete;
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
        private ComboBox cboLotCd;
        private ComboBox cboJunNo;
        private Button btnSilsaJun;
        private TextBox txtJpNm;
        private Label lblJpCd;
        private TextBox txtUnit;
        private TextBox txtDanwi;
        private TextBox txtCnt;
        private TextBox txtHBox;
        private TextBox txtHEa;
        private TextBox txtSilBox;
        private TextBox txtSilEa;
        private TextBox txtSilTot;
        private TextBox txtBuBox;
        private TextBox txtBuEa;
        private TextBox txtMemo;
        private Button btnDelJp;
        private Button btnConfirm;
        private Button btnConfirmDel;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Stays '2' until ApplyQtyRule replaces it with AppSetting.StockQtyRule().
        /// QtyRule.UseBoxQty and UseTotQty decide which fields show. Only the exact value '2' turns
        /// on the two-line grid group header.
        /// </summary>
        private char _qtyRule = '2';
        /// <summary>
        /// Ordered header/input pairs of the product entry row. ApplyQtyRule sets each slot's
        /// Visible flag and then hands the whole list to SlotLayout.Apply again.
        /// </summary>
        private readonly List<LayoutSlot> _itemSlots = new List<LayoutSlot>();

        /// <summary>
        /// Maps a center code to the exact item text in cboCenterCd, so btnSilsaJun_Click can
        /// select the matching item from a bare code. If a code appears twice, the first row read
        /// is the one kept.
        /// </summary>
        private Dictionary<string, string> _centerMap = new Dictionary<string, string>();   // 코드→'코드 명'
        private Dictionary<string, string> _lotMap = new Dictionary<string, string>();      // code_010→'code_010 name_010'

        /// <summary>
        /// InitializeComponent is empty, so InitializeComponent_Impl builds every control before
        /// the form events are hooked. Load, Shown, FormClosed and Resize then handle the saved
        /// bounds, the combos and the tab cleanup.
        /// </summary>
        public frmDN1800()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// Order matters. ApplyQtyRule must set _qtyRule before any grid fill goes through NormQty.
        /// LoadCombos must select a center and the blank location before InitDateInputs fills
        /// today's date. Only then can ProMaxNo build the voucher list from all three.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            ApplyQtyRule();
            LoadCombos();
            InitDateInputs();
            ProMaxNo();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // From here on the combo SelectedIndexChanged handlers and Form_Resize do real work.
            // The grid rule is then queued with BeginInvoke so it runs once the Shown handling has
            // returned.
            _formShown = true;
            // 그리드 컬럼 표시/그룹 머리는 화면 표시 후 한 번 더 적용
            BeginInvoke((Action)ApplyGridQtyRule);
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window's position and size are not its normal bounds, so nothing is
            // saved then. Afterwards the MDI parent, when it is a frmMain, removes the tab keyed
            // FRMDN1800, the same value set as Tag in InitializeComponent_Impl.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMDN1800");
        }

        // Resize 때마다 최근 크기 저장
        //  단 최소화 상태는 저장하지 않는다.
        private void Form_Resize(object sender, EventArgs e)
        {
            // Before the form is shown, resizes come from restoring and building the layout, so
            // they are not written back.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // 수량 규칙에 따라 상품 입력칸 표시/숨김:
        //   박스 칸(현박스/실박스/박스부족)은 박스수량 사용 시에만, 실총수량 칸은 UseTotQty 일 때만 표시.
        private void ApplyQtyRule()
        {
            try
            {
                // Re-reads the rule each call, so calling this method again applies a changed
                // setting to the fields, labels and grid together.
                _qtyRule = AppSetting.StockQtyRule();
                bool boxMode = QtyRule.UseBoxQty(_qtyRule);
                foreach (var s in _itemSlots)
                {
                    // The three box inputs follow one rule, and the total input follows another.
                    // Every other slot is forced visible again, so a later rule can restore what
                    // an earlier one hid.
                    if (s.Input == txtHBox || s.Input == txtSilBox || s.Input == txtBuBox)
                        s.Visible = boxMode;
                    else if (s.Input == txtSilTot)
                        s.Visible = QtyRule.UseTotQty(_qtyRule);
                    else
                        s.Visible = true;
                }
                // Without box quantities the loose-unit fields carry the whole amount, so their
                // headers become plain current stock, counted quantity and shortage.
                if (_hdHEa != null) _hdHEa.Text = boxMode ? "현낱개" : "현재고";
                if (_hdSilEa != null) _hdSilEa.Text = boxMode ? "실낱개" : "실사수량";
                if (_hdBuEa != null) _hdBuEa.Text = boxMode ? "낱개부족" : "부족수량";

                // Lays the row out again after the visibility changes, using the same values as
                // the first layout. It then stretches the product header and brings the grid
                // columns into line.
                SlotLayout.Apply(_itemSlots, 2, ROW2_RIGHT, ROW2_HY, ROW2_VY, 22, 24);
                SpanHdr(_hdJepum, lblJpCd);
                ApplyGridQtyRule();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1800.ApplyQtyRule", ex); }
        }

        // 그리드 컬럼: 수량 규칙에 따른 박스/실총수량 컬럼 표시
        private void ApplyGridQtyRule()
        {
            try
            {
                // Returns quietly if called before all fourteen grid columns exist.
                if (dgv.Columns.Count <= G_SILTOT) return;
                bool boxMode = QtyRule.UseBoxQty(_qtyRule);
                // Columns 6, 8 and 10 are the current, counted and shortage box columns. They are
                // hidden together through GridColumnChooser when the rule has no boxes.
                foreach (var i in new[] { 6, 8, 10 })
                    GridColumnChooser.SetSystemHidden(dgv.Columns[i], !boxMode);
                // 실총수량(실사수량)
                GridColumnChooser.SetSystemHidden(dgv.Columns[G_SILTOT],
                    !QtyRule.UseTotQty(_qtyRule));
                GridColumnChooser.SetSystemHidden(dgv.Columns[4], true);   // 단위 숨김
                ApplyGridGroupHeader();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1800.ApplyGridQtyRule", ex); }
        }

        // 그룹 머리 — 단위 규칙 '2'(박스수량+낱개) 일 때만 2줄 그룹 표시, 그 외에는 해제.
        private void ApplyGridGroupHeader()
        {
            // Each tuple is a group title followed by the header texts of its box column and its
            // loose-unit column. Columns are found by header text, so renaming a header in NewCol
            // silently drops its group.
            var sets = new[] { ("현재고", "박스현재", "낱개현재"),
                               ("실사",   "박스실사",  "낱개실사"),
                               ("부족",   "박스부족",  "낱개부족") };
            // Any other rule value removes a group header attached earlier, which matters when the
            // rule changes while the form is open.
            if (_qtyRule != '2') { GridGroupHeader.Detach(dgv); return; }

            var specs = new List<(string, int[])>();
            var subMap = new Dictionary<int, string>();
            foreach (var (name, box, ea) in sets)
            {
                DataGridViewColumn cb = null, ce = null;
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    string h = (c.HeaderText ?? "").Trim();
                    if (h == box) cb = c; else if (h == ea) ce = c;
                }
                if (cb == null || ce == null) continue;
                // The group needs its two columns side by side in display order. If the loose
                // column sits to the right, it is pulled next to the box column. Otherwise the box
                // column takes the loose column's slot, which pushes the loose column one place
                // right. Example: box at 8 and loose at 11 puts loose at 9.
                if (ce.DisplayIndex != cb.DisplayIndex + 1)            // 박스 바로 오른쪽 낱개로
                {
                    if (ce.DisplayIndex > cb.DisplayIndex) ce.DisplayIndex = cb.DisplayIndex + 1;
                    else cb.DisplayIndex = ce.DisplayIndex;
                }
                // specs pairs the group title with the two columns' Index values, not their
                // display positions. subMap gives each column its sub-header word, box or loose.
                specs.Add((name, new[] { cb.Index, ce.Index }));
                subMap[cb.Index] = "박스"; subMap[ce.Index] = "낱개";
            }
            // If no pair of headers was found, an empty group header is not attached; any existing
            // one is removed.
            if (specs.Count == 0) { GridGroupHeader.Detach(dgv); return; }
            dgv.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            GridGroupHeader.Attach(dgv, specs, subMap);
        }

        // 상품 입력 2행 라벨을 보이는 마지막 컨트롤까지 확장 (컨벤션 4)
        private static void SpanHdr(Label hdr, Control last)
        {
            // Does nothing while the last control is hidden. Otherwise it widens the header from
            // its own left edge to that control's right edge; a header at x 2 and a control ending
            // at 230 gives width 228.
            if (hdr == null || last == null || !last.Visible) return;
            hdr.SetBounds(hdr.Left, hdr.Top, last.Right - hdr.Left, hdr.Height);
        }

        // ---------------- 수량 환산 ----------------
        // 박스수량을 쓰지 않는 규칙이면 박스를 낱개합계로 합치고 박스 = 0
        private void NormQty(ref decimal box, ref decimal ea, decimal cnt)
        {
            // With box quantities in use, both values pass through unchanged.
            if (QtyRule.UseBoxQty(_qtyRule)) return;            // 박스수량 사용
            // Otherwise QtyRule.CalcTot folds the boxes into ea using the per-box count, and box
            // becomes 0. Under such rules the box values that are saved, shown and subtracted are
            // therefore always 0.
            ea = QtyRule.CalcTot(box, ea, cnt);
            box = 0;
        }

        // ---------------- 실사총수량 (실총수량) ----------------

        // 보이는 입력칸으로 포커스 (숨김 칸은 건너뜀)
        private static void FocusInput(Control want, Control fallback)
        {
            // Falls back when the wanted control is null, hidden by the quantity rule, or
            // disabled. The fallback itself is focused without any visibility check.
            var c = (want != null && want.Visible && want.Enabled) ? want : fallback;
            if (c == null) return;
            c.Focus();
            // Selecting the whole text lets the next keystrokes replace the old value.
            if (c is TextBox t) t.SelectAll();
        }

        // 상품 입력: 실사박스/실사낱개 → 실총수량
        private void RecalcSilTot()
        {
            // Each box is read through ParseN, so blank or non-numeric text counts as 0 in the
            // total.
            if (txtSilTot == null) return;
            txtSilTot.Text = FmtN(QtyRule.CalcTot(
                ParseN(txtSilBox.Text), ParseN(txtSilEa.Text), ParseN(txtCnt.Text)));
        }

        // 그리드 행: 실총수량 = 실사박스·실사낱개·입수로 계산
        private void UpdRowTot(DataGridViewRow r)
        {
            // Cells 8, 9 and 5 hold counted boxes, counted loose units and units per box. The
            // total is written as formatted text into column 13.
            if (r == null || r.IsNewRow || dgv.Columns.Count <= G_SILTOT) return;
            r.Cells[G_SILTOT].Value = FmtN(QtyRule.CalcTot(
                ParseN(r.Cells[8].Value), ParseN(r.Cells[9].Value), ParseN(r.Cells[5].Value)));
        }

        private void txtSilTot_KeyDown(object sender, KeyEventArgs e)
        {
            // F3 steps back one field. If the loose-unit box is hidden, it goes to the product
            // name.
            if (e.KeyCode == Keys.F3)       // [수정]
            {
                e.SuppressKeyPress = true; e.Handled = true;
                FocusInput(txtSilEa, txtJpNm);
                return;
            }
            if (e.KeyCode != Keys.Enter) return;   // Enter = 실총수량을 실사박스/실사낱개로 분해
            e.SuppressKeyPress = true;
            // Enter splits the typed total into whole boxes and a remainder. Example: total 41 at
            // 12 per box gives box 3 and loose 41 − 36 = 5. A blank or non-positive per-box count
            // is taken as 1, which puts the whole total into boxes.
            decimal cnt = ParseN(txtCnt.Text); if (cnt <= 0) cnt = 1;
            decimal tot = ParseN(txtSilTot.Text);
            decimal box = Math.Truncate(tot / cnt);
            decimal ea = tot - box * cnt;
            txtSilBox.Text = FmtN(box);
            txtSilEa.Text = FmtN(ea);
            // Written back so the total uses the same number format as the other fields.
            txtSilTot.Text = FmtN(tot);
            FocusInput(txtMemo, txtMemo);
        }

        // ---------------- 단축키 ----------------
        // F6조회 F8저장 F9출력 F10엑셀 F11삭제 F12설정 Esc종료
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled in ProcessCmdKey, so the shortcut keys work whichever control has focus.
            // Returning true keeps the key from reaching that control.
            if (keyData == Keys.F6) { ProSearch(); return true; }            // 조회
            if (keyData == Keys.F8) { DoSave(); return true; }               // 전표저장(MSG_SAVE)
            if (keyData == Keys.F9) { GridReportHelper.PrintGrid(this, dgv, "재고실사등록", BuildCond()); return true; }
            if (keyData == Keys.F10) { GridReportHelper.ExcelExport(this, dgv, "재고실사등록", BuildCond()); return true; }
            if (keyData == Keys.F11) { DoDelete(); return true; }            // 전표삭제
            if (keyData == Keys.F12) { AppGlobals.ShowPrinterSetupDialog(this); return true; }
            if (keyData == Keys.Escape) { Close(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ---------------- 날짜 / 위치 콤보 / 전표 목록 ----------------

        private void InitDateInputs()
        {
            // Defaults to today, split into the three boxes that CurYmd joins back together.
            var d = DateTime.Now;
            txtYY.Text = d.ToString("yyyy");
            txtMM.Text = d.ToString("MM");
            txtDD.Text = d.ToString("dd");
        }

        private void btnCal_Click(object sender, EventArgs e)
        {
            // The picker writes the three date boxes. The voucher list is then rebuilt for the new
            // date.
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
            ProMaxNo();
        }

        private void LoadCombos()
        {
            // Each combo is cleared together with its lookup map, so a reload does not leave stale
            // or duplicate entries.
            cboCenterCd.Items.Clear(); _centerMap.Clear();
            cboLotCd.Items.Clear(); _lotMap.Clear();
            // The blank first item makes CodeOf return an empty code. ProMaxNo, ProSearch and
            // DoJpSearch read that as no location filter.
            cboLotCd.Items.Add("");                       // 전체(공지급/냉동/냉장)

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Centers come from rows for the current AppGlobals.SaupCd, ordered by code.
                    foreach (var r in cn.Query<(string code, string name)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }))
                    {
                        // Display text is the code, a space and the name. CodeOf recovers the code
                        // by cutting at the first space, so a code containing a space would be cut
                        // short.
                        string disp = (r.code + " " + r.name).Trim();
                        cboCenterCd.Items.Add(disp);
                        if (!_centerMap.ContainsKey(r.code)) _centerMap.Add(r.code, disp);
                    }
                    // Locations are read from rows with the fixed saup value '0000', not the
                    // current AppGlobals.SaupCd, and are ordered by name.
                    foreach (var r in cn.Query<(string code, string name)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='L' ORDER BY name_010"))
                    {
                        string disp = (r.code + " " + r.name).Trim();
                        cboLotCd.Items.Add(disp);
                        if (!_lotMap.ContainsKey(r.code)) _lotMap.Add(r.code, disp);
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1800.LoadCombos", ex); }

            // With no center rows nothing is selected, and CodeOf then returns an empty center.
            if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
            cboLotCd.SelectedIndex = 0;                    // 공란 → 전체
        }

        private static string CodeOf(ComboBox cbo)
        {
            // Reads Text rather than the selected item, so typed text works too. Example: '01
            // Main' gives '01'; text with no space is returned whole, and empty text gives an
            // empty code.
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int sp = t.IndexOf(' ');
            return sp > 0 ? t.Substring(0, sp) : t;
        }

        // 실사일+센터(+위치) 기준 기존 실사전표 번호 목록
        private void ProMaxNo()
        {
            // Lists the voucher numbers already stored in WJ180 for the date and center. When a
            // location is chosen, only vouchers holding that location's products are listed.
            // Casting to int makes the list sort numerically.
            string ymd = CurYmd();
            string center = CodeOf(cboCenterCd);
            string lot = CodeOf(cboLotCd);
            // The flag stays up for the whole rebuild, including the selection of the first
            // voucher, so this method never refreshes the grid itself. The finally block lowers it
            // even when the query fails.
            _suppressJun = true;
            try
            {
                cboJunNo.Items.Clear();
                using (var cn = DbHelper.GetMainConnection())
                {
                    // 활성 사업장 실사자료만
                    string junSql = "SELECT DISTINCT CAST(t.junno_180 AS int) AS junno FROM WJ180 t " +
                                    "INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_180 " +
                                    "WHERE t.saup_180=@SAUP AND t.ymd_180=@Y AND t.center_180=@C ";
                    // The location filter works through the WJ020 join on product code. A blank
                    // location lists every voucher for the date and center.
                    if (lot.Length > 0) junSql += " AND j.lot_020=@L ";
                    junSql += " ORDER BY junno";
                    foreach (var r in cn.Query<int>(junSql, new { SAUP = AppGlobals.SaupCd, Y = ymd, C = center, L = lot }))
                        cboJunNo.Items.Add(r.ToString());
                }
                // With no stored vouchers the text is emptied. That parses as 0 later, which makes
                // a save allocate a fresh number.
                if (cboJunNo.Items.Count > 0) cboJunNo.SelectedIndex = 0;
                else cboJunNo.Text = "";
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1800.ProMaxNo", ex); }
            finally { _suppressJun = false; }
        }

        private void cboCenterCd_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored until the form is shown, so LoadCombos selecting the first center runs no
            // query.
            if (!_formShown) return;
            ProMaxNo();
        }

        private void cboLotCd_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same guard as for the center combo. A location change rebuilds the voucher list for
            // the narrower or wider filter.
            if (!_formShown) return;
            ProMaxNo();
        }

        private void cboJunNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only a user's own selection loads the grid. Selections made by code while
            // _suppressJun is up are skipped.
            if (!_formShown || _suppressJun) return;
            ProSearch();
        }

        // Enter → 조회 후 상품 입력으로
        private void cboJunNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on a typed voucher number loads it even though typing raised no selection
            // event. Focus then moves to product entry.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            ProSearch(); txtJpNm.Focus();
        }

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter walks year, then month, then day. On the day box it rebuilds the voucher list
            // and moves to the center combo.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            if (sender == txtDD) { ProMaxNo(); cboCenterCd.Focus(); }
        }

        // 실사전표 검색 후 선택한 전표 조회
        private void btnSilsaJun_Click(object sender, EventArgs e)
        {
            // A null pick means the search was cancelled. Otherwise picked.Ymd is split as
            // yyyyMMdd back into the three date boxes.
            var picked = SilSaSearchHelper.Pick(CurYmd(), this);
            if (picked == null) return;
            txtYY.Text = picked.Ymd.Substring(0, 4);
            txtMM.Text = picked.Ymd.Substring(4, 2);
            txtDD.Text = picked.Ymd.Substring(6, 2);
            _suppressJun = true;
            // If the code is not in _centerMap, the bare code is put into the combo's Text instead
            // of selecting an item.
            if (_centerMap.TryGetValue(picked.CenterCd, out string d)) cboCenterCd.SelectedItem = d;
            else cboCenterCd.Text = picked.CenterCd;
            // The location goes back to all, so the picked voucher appears in the list whatever
            // location its products belong to.
            if (cboLotCd.Items.Count > 0) cboLotCd.SelectedIndex = 0;   // 검색 후 위치 초기화
            _suppressJun = false;
            ProMaxNo();                                // 위치(전체) 기준 전표 목록 재구성
            _suppressJun = true;
            // Set as Text because the combo is editable. The explicit ProSearch below loads this
            // number, since no selection event is relied on.
            cboJunNo.Text = picked.Junno.ToString();
            _suppressJun = false;
            ProSearch();
            cboCenterCd.Focus();
        }

        // ---------------- 조회 (ActiveX ProSearch) ----------------

        private sealed class SilsaRow
        {
            /// <summary>
            /// Dapper fills these properties by matching the query's column aliases. The nullable
            /// decimals take NULL quantities, which callers turn into 0. ProCurJaego reuses this
            /// type and fills only the four quantity columns.
            /// </summary>
            public string jpcd { get; set; }
            public string jpnm { get; set; }
            public string unit { get; set; }
            public string danwi { get; set; }
            public decimal? cnt { get; set; }
            public decimal? hunbox { get; set; }
            public decimal? hunea { get; set; }
            public decimal? silsabox { get; set; }
            public decimal? silsaea { get; set; }
            public string memo { get; set; }
        }

        private sealed class Wj310Row
        {
            /// <summary>
            /// Receives one product's summed WJ310 movements. hunea and hunbox are net totals: in,
            /// plus in-returns, minus sales, minus sale returns, plus transfers in, minus transfers
            /// out.
            /// </summary>
            public string jpcd { get; set; }
            public string jpnm { get; set; }
            public string unit { get; set; }
            public string danwi { get; set; }
            public decimal? cnt { get; set; }
            public decimal? hunea { get; set; }
            public decimal? hunbox { get; set; }
        }

        private void ProSearch()
        {
            string ymd = CurYmd();
            // 잘못된 일자 차단
            if (!IsYmd8(ymd))
            {
                // An impossible date stops before the grid is cleared, so the rows already shown
                // stay on screen.
                lblStatus.Text = "  실사일을 확인하세요 (YYYY/MM/DD)";
                return;
            }
            string center = CodeOf(cboCenterCd);
            string lot = CodeOf(cboLotCd);
            // Visual Basic Val reads the leading numeric part of the text. Blank or non-numeric
            // text therefore gives voucher 0, which matches no stored lines.
            int junno = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim()));

            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended while rows are cleared and refilled. The finally block
                // resumes it even when a query throws.
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                using (var cn = DbHelper.GetMainConnection())
                {
                    // 조회 전 WJ310 재고 요약 재산출(pg_WJ310_summary)
                    try { cn.Execute("EXEC pg_WJ310_summary @S,@Y,@C,@U",
                          new { S = AppGlobals.SaupCd, Y = ymd, C = center, U = AppGlobals.EmpCd }); }
                    catch (Exception ex) { ErrorLogger.Log("frmDN1800.ProSearch.proc", ex); }

                    int cnt2 = 0;
                    foreach (var r in cn.Query<SilsaRow>(
                        "SELECT t.jpcd_180 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, " +
                        "       t.hunbox_180 AS hunbox, t.hunea_180 AS hunea, t.silsabox_180 AS silsabox, t.silsaea_180 AS silsaea, " +
                        "       t.memo_180 AS memo  " +
                        "FROM WJ180 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_180 " +
                        "WHERE t.saup_180=@SAUP AND t.ymd_180=@Y AND t.center_180=@C AND t.junno_180=@J " +
                        "ORDER BY t.seq_180 ASC",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, C = center, J = junno }))
                    {
                        // NULL quantities become 0. NormQty then folds boxes into loose units when
                        // the rule has no boxes, and each shortage column is current minus
                        // counted.
                        decimal hbox = r.hunbox ?? 0, hea = r.hunea ?? 0, sbox = r.silsabox ?? 0, sea = r.silsaea ?? 0;
                        decimal cntv = r.cnt ?? 0;
                        NormQty(ref hbox, ref hea, cntv);
                        NormQty(ref sbox, ref sea, cntv);
                        // The array follows the first thirteen columns. Column 0 starts unmarked,
                        // and the counted total in column 13 is filled afterwards.
                        dgv.Rows.Add(new object[] { "",            // 삭제 표시
                            (r.jpcd ?? "").Trim(), (r.jpnm ?? "").Trim(), (r.unit ?? "").Trim(), (r.danwi ?? "").Trim(),
                            FmtN(r.cnt ?? 0), FmtN(hbox), FmtN(hea), FmtN(sbox), FmtN(sea),
                            FmtN(hbox - sbox), FmtN(hea - sea), (r.memo ?? "").Trim() });
                        cnt2++;
                    }

                    // 저장된 실사자료가 없고 위치가 지정된 경우 WJ310 현재고로 채움
                    if (cnt2 == 0 && lot.Length > 0)
                        cnt2 = FillFromWJ310(cn, ymd, center, lot);

                    // The total column is not part of Rows.Add. Every row, including rows from
                    // FillFromWJ310, gets its total here.
                    foreach (DataGridViewRow r in dgv.Rows) UpdRowTot(r);
                    lblStatus.Text = $"  조회 완료 — {cnt2:#,##0}건   /   실사일 {ymd}   센터 {center}   전표 {junno}";
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1800.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Layout and cursor are restored on both the success and the error path.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // 저장된 실사자료가 없을 때(신규 전표/새 일자) 현재고를 즉시 채움.
        //   현재고 = 월초~실사일 WJ310 변동 합계 (실사 = 현재고, 부족 0)
        private int FillFromWJ310(Microsoft.Data.SqlClient.SqlConnection cn, string acymd, string center, string lot)
        {
            // The start key is the yyyyMM prefix followed by '00'. BETWEEN therefore covers the
            // month key row and every day up to the count date.
            string st = acymd.Substring(0, 6) + "00";
            int n = 0;
            foreach (var r in cn.Query<Wj310Row>(
                "SELECT t.jpcd_310 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, " +
                "       SUM(t.eaibgo_310 + t.eaibbp_310 - t.easale_310 - t.easlbp_310 + t.eamvibgo_310 - t.eamvchulgo_310) AS hunea, " +
                "       SUM(t.boxibgo_310 + t.boxibbp_310 - t.boxsale_310 - t.boxslbp_310 + t.boxmvibgo_310 - t.boxmvchulgo_310) AS hunbox " +
                "  FROM WJ310 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_310 " +
                " WHERE t.saup_310=@SAUP AND t.ymd_310 BETWEEN @GI AND @Y AND t.center_310=@C AND j.lot_020=@L " +
                " GROUP BY t.jpcd_310, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020 ORDER BY t.jpcd_310",
                new { SAUP = AppGlobals.SaupCd, GI = st, Y = acymd, C = center, L = lot }))
            {
                // A per-box count of 0 or less is taken as 1, so the division below cannot fail.
                decimal c = r.cnt ?? 0; if (c <= 0) c = 1;
                // Boxes and loose units are recombined and split again, so surplus loose units
                // roll into boxes. Example: 2 boxes and 15 loose at 12 per box give 39, which
                // becomes 3 boxes and 3 loose.
                decimal tot = (r.hunbox ?? 0) * c + (r.hunea ?? 0);     // hunbox*cnt + hunea
                decimal box = Math.Truncate(tot / c);
                decimal ea = tot - box * c;
                NormQty(ref box, ref ea, c);
                // The counted columns start equal to current stock, and both shortages start at 0.
                // Nothing reaches WJ180 until a line is saved or the voucher is saved with F8.
                dgv.Rows.Add(new object[] { "",
                    (r.jpcd ?? "").Trim(), (r.jpnm ?? "").Trim(), (r.unit ?? "").Trim(), (r.danwi ?? "").Trim(),
                    FmtN(c), FmtN(box), FmtN(ea), FmtN(box), FmtN(ea), "0", "0", "" });
                n++;
            }
            return n;
        }

        // ---------------- 상품 검색 ----------------

        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoJpSearch();
                    break;
                case Keys.F1:
                    // Suppressing F1 keeps the default help from opening; like Enter, it runs the
                    // product search.
                    e.SuppressKeyPress = true; e.Handled = true;   // 도움말 방지
                    DoJpSearch();          // 검색
                    break;
            }
        }

        private void DoJpSearch()
        {
            // Empty text does nothing. The query goes to JepumSearchHelper.Search with every other
            // filter left blank.
            string q = (txtJpNm.Text ?? "").Trim();
            if (q.Length == 0) return;
            try
            {
                var picked = JepumSearchHelper.Search(q, "", "", "", "", "", this);
                // A cancelled pick clears all entry fields, including any earlier product.
                if (picked == null) { ClearEntry(); txtJpNm.Focus(); return; }

                // 선택 위치(LOT)의 상품만 허용
                string lotV = CodeOf(cboLotCd);
                // When a location is chosen, the product's lot_020 must equal the location code. A
                // product row that cannot be found reads as empty text and is rejected the same
                // way.
                if (lotV.Length > 0)
                {
                    using (var cnL = DbHelper.GetMainConnection())
                    {
                        string jpLot = (cnL.ExecuteScalar<string>(
                            "SELECT lot_020 FROM WJ020 WHERE jpcd_020=@J",
                            new { J = picked.JpCd }) ?? "").Trim();
                        if (jpLot != lotV)
                        {
                            MessageBox.Show("현재 선택된 위치에 해당하는 상품이 아닙니다.", Text);
                            ClearEntry(); txtJpNm.Focus(); return;
                        }
                    }
                }

                lblJpCd.Text = picked.JpCd;
                txtJpNm.Text = picked.JpNm;
                txtUnit.Text = picked.Unit;
                txtDanwi.Text = picked.Danwi;
                // Filled before ProCurJaego runs, because NormQty below reads the per-box count
                // back from this box rather than from picked.BoxCnt.
                txtCnt.Text = FmtN(picked.BoxCnt);

                CurJaegoResult jg = ProCurJaego(picked.JpCd, picked.BoxCnt);
                decimal box = jg.HunBox, ea = jg.HunEa;
                decimal sbox = jg.SilBox, sea = jg.SilEa;
                decimal cntv = ParseN(txtCnt.Text);
                // ProCurJaego's figures are normalized to the rule before display. The shortages
                // are then taken from the normalized values, not from BuBox and BuEa.
                NormQty(ref box, ref ea, cntv);
                NormQty(ref sbox, ref sea, cntv);
                txtHBox.Text = FmtN(box); txtHEa.Text = FmtN(ea);
                txtSilBox.Text = FmtN(sbox); txtSilEa.Text = FmtN(sea);
                txtBuBox.Text = FmtN(box - sbox); txtBuEa.Text = FmtN(ea - sea);
                RecalcSilTot();
                // Loaded means WJ190 already has a row for this product, date and center, so the
                // fields now show those saved figures. The notice is informational only and entry
                // continues.
                if (jg.Loaded)
                    MessageBox.Show("이미 입력된 자료입니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                FocusInput(txtSilBox, txtSilEa);   // 실사박스(숨김이면 실사낱개)로 이동
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1800.DoJpSearch", ex); }
        }

        // ---------------- 상품 현재고 계산 (ActiveX ProCurJaego) ----------------

        private sealed class GiRow
        {
            /// <summary>
            /// Every query in ProCurJaego names its two sums gibox and giea so they all fit this
            /// one shape.
            /// </summary>
            public decimal? gibox { get; set; }
            public decimal? giea { get; set; }
        }

        private sealed class CurJaegoResult
        {
            /// <summary>
            /// Left all zero when ProCurJaego fails, because the exception is logged and the empty
            /// result is still returned.
            /// </summary>
            public decimal HunBox, HunEa, SilBox, SilEa, BuBox, BuEa;
            public bool Loaded;
        }

        private CurJaegoResult ProCurJaego(string jpcd, decimal boxCnt)
        {
            var r = new CurJaegoResult();
            // A non-positive per-box count is treated as 1, so the divisions below cannot fail.
            if (boxCnt <= 0) boxCnt = 1;
            string acymd = CurYmd();
            string st = acymd.Substring(0, 6) + "00";
            string center = CodeOf(cboCenterCd);

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Finds the latest WJ190 date strictly between the month key and the count
                    // date, meaning an earlier confirmed count in the same month. With none, the
                    // month key itself is the base date.
                    string giYmd = (cn.ExecuteScalar<string>(
                        "SELECT MAX(ymd_190) FROM WJ190 WHERE saup_190=@SAUP AND ymd_190 > @GI AND ymd_190 < @ED AND jpcd_190=@J AND center_190=@C",
                        new { SAUP = AppGlobals.SaupCd, GI = st, ED = acymd, J = jpcd, C = center }) ?? "").Trim();
                    if (giYmd.Length == 0) giYmd = st;

                    GiRow gi = null;
                    // A base ending in '00' is the month key, so the opening quantity comes from
                    // the in-columns of WJ310 on that key row. Any other base uses the counted
                    // quantities confirmed in WJ190 on that earlier date.
                    if (!giYmd.EndsWith("00"))
                    {
                        gi = cn.QueryFirstOrDefault<GiRow>(
                            "SELECT SUM(silsabox_190) AS gibox, SUM(silsaea_190) AS giea FROM WJ190 " +
                            "WHERE saup_190=@SAUP AND ymd_190=@ST AND jpcd_190=@J AND center_190=@C",
                            new { SAUP = AppGlobals.SaupCd, ST = giYmd, J = jpcd, C = center });
                    }
                    else
                    {
                        gi = cn.QueryFirstOrDefault<GiRow>(
                            "SELECT SUM(boxibgo_310) AS gibox, SUM(eaibgo_310) AS giea FROM WJ310 " +
                            "WHERE saup_310=@SAUP AND ymd_310=@ST AND jpcd_310=@J AND center_310=@C",
                            new { SAUP = AppGlobals.SaupCd, ST = giYmd, J = jpcd, C = center });
                    }
                    decimal giboxV = gi?.gibox ?? 0, gieaV = gi?.giea ?? 0;

                    // Adds net movement for dates after the base, up to and including the count
                    // date.
                    var v = cn.QueryFirstOrDefault<GiRow>(
                        "SELECT SUM(boxibgo_310 + boxibbp_310 - boxsale_310 - boxslbp_310 + boxmvibgo_310 - boxmvchulgo_310) AS gibox, " +
                        "       SUM(eaibgo_310 + eaibbp_310 - easale_310 - easlbp_310 + eamvibgo_310 - eamvchulgo_310) AS giea " +
                        "  FROM WJ310 WHERE saup_310=@SAUP AND ymd_310 > @ST AND ymd_310 <= @ED AND jpcd_310=@J AND center_310=@C",
                        new { SAUP = AppGlobals.SaupCd, ST = giYmd, ED = acymd, J = jpcd, C = center });
                    decimal boxibgoV = v?.gibox ?? 0, eaibgoV = v?.giea ?? 0;

                    // Example: opening 2 boxes and 5 loose, movement 1 box and 10 loose, 12 per
                    // box. calc = 3 × 12 + 15 = 51, giving HunBox 4 and HunEa 3.
                    decimal calc = (giboxV + boxibgoV) * boxCnt + gieaV + eaibgoV;
                    r.HunBox = Math.Truncate(calc / boxCnt);
                    r.HunEa = calc - r.HunBox * boxCnt;

                    // A WJ190 row for exactly this date replaces the computed current stock with
                    // the saved figures. QueryFirstOrDefault takes only the first row if there are
                    // several.
                    var saved = cn.QueryFirstOrDefault<SilsaRow>(
                        "SELECT hunbox_190 AS hunbox, hunea_190 AS hunea, silsabox_190 AS silsabox, silsaea_190 AS silsaea " +
                        "  FROM WJ190 WHERE saup_190=@SAUP AND ymd_190=@Y AND center_190=@C AND jpcd_190=@J",
                        new { SAUP = AppGlobals.SaupCd, Y = acymd, C = center, J = jpcd });
                    if (saved != null)
                    {
                        r.Loaded = true;
                        r.HunBox = saved.hunbox ?? 0; r.HunEa = saved.hunea ?? 0;
                        r.SilBox = saved.silsabox ?? 0; r.SilEa = saved.silsaea ?? 0;
                    }
                    else
                    {
                        r.SilBox = r.HunBox; r.SilEa = r.HunEa;     // 미실사 → 부족 0
                    }
                    // Shortage is current minus counted, so it is positive when the count came up
                    // short.
                    r.BuBox = r.HunBox - r.SilBox;
                    r.BuEa = r.HunEa - r.SilEa;
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1800.ProCurJaego", ex); }
            return r;
        }

        // ---------------- 라인 추가 / 명세 보정 / 화면 지움 ----------------

        private void txtSilBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)        // [수정] → txtJpNm
            {
                e.SuppressKeyPress = true; e.Handled = true;
                txtJpNm.Focus(); txtJpNm.SelectAll();
                return;
            }
            // Enter brings the total in line with the new box value. Focus then moves to loose
            // units, or to the memo if that box is hidden.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            RecalcSilTot();                 // 실사박스/실사낱개 → 실총수량 동기화
            FocusInput(txtSilEa, txtMemo);
        }

        private void txtSilEa_KeyDown(object sender, KeyEventArgs e)
        {
            // F3 steps back to the box field. If that is hidden, it goes to the product name.
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true; e.Handled = true;
                FocusInput(txtSilBox, txtJpNm);
                return;
            }
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            RecalcSilTot();
            // After loose units, focus moves to the total. If the rule hides the total, it goes
            // straight to the memo.
            FocusInput(txtSilTot, txtMemo);
        }

        private void txtMemo_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F3)       // [수정]
            {
                e.SuppressKeyPress = true; e.Handled = true;
                // F3 from the memo steps back to the total, or to loose units when the total is
                // hidden.
                FocusInput(txtSilTot, txtSilEa);
                return;
            }
            if (e.KeyCode != Keys.Enter) return;   // Enter = 라인 추가 + 저장
            e.SuppressKeyPress = true;
            // Enter on the memo is the only key path that adds a line. That line goes to the grid
            // and is saved at once.
            AddLineAndSave();
        }

        // 라인 추가 후 즉시 저장까지 수행
        private void AddLineAndSave()
        {
            string jpcd = lblJpCd.Text.Trim();
            // A product must have been picked through DoJpSearch. Until then lblJpCd is empty and
            // focus goes back to the name box.
            if (jpcd.Length == 0) { txtJpNm.Focus(); return; }

            // Values are read back from the text boxes, so the user's counted boxes and loose
            // units are what get saved.
            decimal hunbox = ParseN(txtHBox.Text), hunea = ParseN(txtHEa.Text);
            decimal silbox = ParseN(txtSilBox.Text), silea = ParseN(txtSilEa.Text);
            decimal cntv = ParseN(txtCnt.Text);
            // NormQty folds any value still left in a hidden box field into loose units before
            // saving.
            NormQty(ref hunbox, ref hunea, cntv);       // 입력칸 잔여(숨김 박스칸) 정규화
            NormQty(ref silbox, ref silea, cntv);
            // Shortages are recomputed here because the user may have changed the counted values
            // after the lookup.
            decimal buBox = hunbox - silbox, buEa = hunea - silea;
            txtBuBox.Text = FmtN(buBox); txtBuEa.Text = FmtN(buEa);
            // The memo is cut to 50 bytes by SafeText, counting each non-ASCII character as two
            // bytes.
            string memo = SafeText(txtMemo.Text.Trim(), 50);

            // The row is added before saving so the grid row count can serve as its sequence
            // number in WJ180.
            dgv.Rows.Add(new object[] { "",                 // 삭제 표시
                jpcd, txtJpNm.Text.Trim(), txtUnit.Text.Trim(), txtDanwi.Text.Trim(),
                FmtN(ParseN(txtCnt.Text)), FmtN(hunbox), FmtN(hunea), FmtN(silbox), FmtN(silea),
                FmtN(buBox), FmtN(buEa), memo });
            // Fills the counted total cell of the row just added.
            UpdRowTot(dgv.Rows[dgv.Rows.Count - 1]);

            // Passing dgv.Rows.Count as seq ties the stored line to the row's position in the grid
            // at this moment.
            bool saved = SaveLineImmediate(jpcd, hunbox, hunea, silbox, silea, buBox, buEa, memo, dgv.Rows.Count);
            if (saved) { ClearEntry(); txtJpNm.Focus(); }
            else dgv.Rows.RemoveAt(dgv.Rows.Count - 1);   // 실패 시 화면행 롤백
        }

        private void ClearEntry()
        {
            // Also blanks the product code label, which AddLineAndSave and btnDelJp_Click test to
            // know whether a product is selected.
            lblJpCd.Text = ""; txtJpNm.Text = ""; txtUnit.Text = ""; txtDanwi.Text = ""; txtCnt.Text = "";
            txtHBox.Text = ""; txtHEa.Text = ""; txtSilBox.Text = ""; txtSilEa.Text = ""; txtSilTot.Text = ""; txtBuBox.Text = ""; txtBuEa.Text = "";
            txtMemo.Text = "";
        }

        // ---------------- 저장/삭제 권한 게이트 (ActiveX ChkSep020) ----------------

        private static bool ChkSep020(int gubun)
        {
            // Two fixed employee codes pass every check without a query.
            string cd = AppGlobals.EmpCd.Trim().ToUpper();
            if (cd == "QUATAFEN" || cd == "1000") return true;
            string col;
            // gubun picks which SEP020 flag column is read, and the column name comes only from
            // this switch. Any gubun outside 1 to 6 denies.
            switch (gubun)
            {
                case 1: col = "magam_020"; break;
                case 2: col = "junsave_020"; break;
                case 3: col = "junprt_020"; break;
                case 4: col = "outsave_020"; break;
                case 5: col = "outprt_020"; break;
                case 6: col = "segum_020"; break;
                default: return false;
            }
            try
            {
                // Only a stored value of exactly 1 grants. NULL, no row, any other number or a
                // query error all deny.
                using (var cn = DbHelper.GetMainConnection())
                    return cn.ExecuteScalar<int?>(
                        "SELECT " + col + " FROM SEP020 WHERE saup_020=@S AND sacd_020=@C",
                        new { S = AppGlobals.SaupCd, C = AppGlobals.EmpCd }).GetValueOrDefault(0) == 1;
            }
            catch { return false; }   // 조회 실패 → 권한 없음
        }

        /// <summary>
        /// Returns the first column of the first row as int. NULL, no row or any error gives 0.
        /// </summary>
        private static int ScalarI(string sql, object prm)
        {
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                    return cn.ExecuteScalar<int?>(sql, prm).GetValueOrDefault(0);
            }
            catch { return 0; }   // 테이블 미구축 → 마감 없음
        }

        // 저장 권한: 정산마감(WJ970) 게이트 — 마감 권한자(magam_020=1)는 통과.
        private bool PassMagamGate(string acymd)
        {
            // Users holding the close permission, gubun 1, skip the lookup. Others are blocked
            // when WJ970 has magam_970 of 1 or more for that date. A lookup error reads as 0
            // through ScalarI and does not block.
            if (!ChkSep020(1)
                && ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { Y = acymd }) >= 1)
            {
                MessageBox.Show(YmdDash(acymd) + " 정산마감 되었습니다. 작업 권한 없습니다. 권한관리자에게 문의하세요.", Text);
                // Focus goes to the day box so the user can pick an open date.
                txtDD.Focus(); return false;
            }
            return true;
        }

        // 저장/삭제 시 사용자로그(WJ950) INSERT
        private static void SaveLog(Microsoft.Data.SqlClient.SqlConnection cn, string action, string ymd, string center, int junno)
        {
            try
            {
                // Writes action, date, center and voucher under the current employee. All three
                // timestamp columns get the server time as text in CONVERT style 20.
                cn.Execute(
                    "INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950," +
                    "sys_user,sys_insert,sys_update,sys_delete) VALUES " +
                    "(@SAUP,@Y,@U,'frmDN1800',@G,@C,@J,@U," +
                    "CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                    new { SAUP = AppGlobals.SaupCd, Y = ymd, U = AppGlobals.EmpCd, G = action, C = center, J = junno });
            }
            catch { /* 로그 실패가 저장을 막지 않도록 */ }
        }

        // ---------------- 라인 저장 (WJ180 UPDATE/INSERT) ----------------

        private bool SaveLineImmediate(string jpcd, decimal hunbox, decimal hunea, decimal silbox, decimal silea,
                                       decimal buBox, decimal buEa, string memo, int seq)
        {
            string ymd = CurYmd();                       // 잘못된 일자 차단
            // Checked before the close gate and before any connection is opened.
            if (!IsYmd8(ymd)) { MessageBox.Show("실사일이 잘못되었습니다.", Text); return false; }
            if (!PassMagamGate(ymd)) return false;      // 정산마감 차단

            string center = CodeOf(cboCenterCd);
            // Same Val parse as ProSearch. A blank voucher gives 0, which allocates a new number
            // below.
            int junno = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim()));
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                using (var tr = cn.BeginTransaction())
                {
                    // The next number is one above the highest for the date across all centers,
                    // read inside the transaction. The combo text is then updated with selection
                    // events suppressed.
                    if (junno == 0)
                    {
                        junno = cn.ExecuteScalar<int?>(
                            "SELECT ISNULL(MAX(junno_180),0)+1 FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd }, tr).GetValueOrDefault(1);
                        _suppressJun = true;
                        cboJunNo.Text = junno.ToString();
                        _suppressJun = false;
                    }

                    // The key includes the row sequence, so saving again at the same grid position
                    // overwrites that line's quantities and memo.
                    int aff = cn.Execute(
                        "UPDATE WJ180 SET hunea_180=@he, silsaea_180=@se, buea_180=@be, " +
                        "                 hunbox_180=@hb, silsabox_180=@sb, bubox_180=@bb, memo_180=@m, " +
                        "                 sys_user=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                        " WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND jpcd_180=@J AND junno_180=@JN AND seq_180=@SQ",
                        new
                        {
                            SAUP = AppGlobals.SaupCd, he = hunea, se = silea, be = buEa,
                            hb = hunbox, sb = silbox, bb = buBox, m = memo, U = AppGlobals.EmpCd,
                            Y = ymd, C = center, J = jpcd, JN = junno, SQ = seq
                        }, tr);
                    // When no row matched, a new line is inserted with dno 'C' and the same
                    // sequence.
                    if (aff <= 0)
                    {
                        cn.Execute(
                            "INSERT INTO WJ180 (saup_180,ymd_180,center_180,jpcd_180,dno_180,junno_180,seq_180,hunea_180,silsaea_180,buea_180,hunbox_180,silsabox_180,bubox_180,memo_180,sys_user,sys_insert,sys_update,sys_delete) " +
                            "VALUES (@SAUP,@Y,@C,@J,'C',@JN,@SQ,@he,@se,@be,@hb,@sb,@bb,@m,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                            new
                            {
                                SAUP = AppGlobals.SaupCd, Y = ymd, C = center, J = jpcd, JN = junno, SQ = seq,
                                he = hunea, se = silea, be = buEa, hb = hunbox, sb = silbox, bb = buBox,
                                m = memo, U = AppGlobals.EmpCd
                            }, tr);
                    }
                    // The number allocation, update and insert commit together. Any exception
                    // skips the commit, and the caller then removes the grid row.
                    tr.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1800.SaveLineImmediate", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
                return false;
            }
        }

        // ---------------- 전표 일괄 저장 (전체 재저장) ----------------

        private void DoSave()
        {
            // EndEdit commits a cell that is still being edited, so its value is included in the
            // save.
            dgv.EndEdit();
            if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSaveAll();
        }

        private void ProSaveAll()
        {
            string ymd = CurYmd();
            if (!IsYmd8(ymd))                            // 잘못된 일자 차단
            {
                MessageBox.Show("일자가 잘못되었습니다. 다시 입력하세요.", Text);
                return;
            }
            if (!PassMagamGate(ymd)) return;   // 정산마감 차단
            string center = CodeOf(cboCenterCd);
            // IsNumeric checks the code taken from the combo text. An empty or non-numeric center
            // stops before any database work.
            if (center.Length == 0 || !Microsoft.VisualBasic.Information.IsNumeric(center))
            {
                // 물류센터 코드는 숫자여야 함
                MessageBox.Show("물류센터가 잘못 입력되었습니다. 물류센터를 선택하세요.", Text);
                cboCenterCd.Focus();
                return;
            }
            // The same parse rule as in ProSearch: blank or non-numeric text gives 0, and 0 means
            // allocate a new number.
            int junno = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim()));

            try
            {
                Cursor = Cursors.WaitCursor;
                using (var cn = DbHelper.GetMainConnection())
                using (var tr = cn.BeginTransaction())
                {
                    // Allocation happens inside the same transaction as the rewrite, with the same
                    // rule as SaveLineImmediate.
                    if (junno == 0)
                    {
                        junno = cn.ExecuteScalar<int?>(
                            "SELECT ISNULL(MAX(junno_180),0)+1 FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd }, tr).GetValueOrDefault(1);
                        _suppressJun = true;
                        cboJunNo.Text = junno.ToString();
                        _suppressJun = false;
                    }

                    // 전표 전체 DELETE → 그리드 행 INSERT (한 트랜잭션)
                    cn.Execute(
                        "DELETE FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND junno_180=@J",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, C = center, J = junno }, tr);

                    // seq counts every non-new row, including rows marked for deletion and rows
                    // without a product code. Saved sequence numbers therefore keep each remaining
                    // row's grid position, with gaps where rows were skipped.
                    int seq = 0;
                    foreach (DataGridViewRow r in dgv.Rows)
                    {
                        if (r.IsNewRow) continue;
                        seq++;
                        if (Convert.ToString(r.Cells[0].Value ?? "").Trim() == "삭제") continue;   // 건너뜀

                        string jpcd = Convert.ToString(r.Cells[1].Value ?? "").Trim();
                        if (jpcd.Length == 0) continue;

                        // Grid cells are parsed and normalized again, so edits made directly in
                        // the grid follow the quantity rule before they are inserted.
                        decimal hunbox = ParseN(r.Cells[6].Value), hunea = ParseN(r.Cells[7].Value);
                        decimal silbox = ParseN(r.Cells[8].Value), silea = ParseN(r.Cells[9].Value);
                        decimal cntv = ParseN(r.Cells[5].Value);
                        NormQty(ref hunbox, ref hunea, cntv);
                        NormQty(ref silbox, ref silea, cntv);
                        decimal buBox = hunbox - silbox, buEa = hunea - silea;
                        // Column 12 is the memo, cut to 50 bytes just as on line entry.
                        string memo = SafeText(Convert.ToString(r.Cells[12].Value ?? "").Trim(), 50);

                        cn.Execute(
                            "INSERT INTO WJ180 (saup_180,ymd_180,center_180,jpcd_180,dno_180,junno_180,seq_180,hunea_180,silsaea_180,buea_180,hunbox_180,silsabox_180,bubox_180,memo_180,sys_user,sys_insert,sys_update,sys_delete) " +
                            "VALUES (@SAUP,@Y,@C,@J,'C',@JN,@SQ,@he,@se,@be,@hb,@sb,@bb,@m,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                            new
                            {
                                SAUP = AppGlobals.SaupCd, Y = ymd, C = center, J = jpcd, JN = junno, SQ = seq,
                                he = hunea, se = silea, be = buEa, hb = hunbox, sb = silbox, bb = buBox,
                                m = memo, U = AppGlobals.EmpCd
                            }, tr);
                    }
                    // The delete and all inserts commit at once. Any exception skips the commit,
                    // so the stored voucher stays as it was.
                    tr.Commit();
                    // 저장 직후 사용자로그 1건(WJ950) 추가
                    SaveLog(cn, "ProSave", ymd, center, junno);
                }
                lblStatus.Text = "  저장 완료";
                // Reloading from the database drops the rows marked for deletion and shows exactly
                // what was stored.
                ProSearch();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1800.ProSaveAll", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        // ---------------- 전표 삭제 (전표 WJ180 행 삭제) ----------------

        private void DoDelete()
        {
            // The user confirms first, before the date and close checks run.
            if (DeleteConfirm.Show("현재 실사전표 자료 모두 삭제됩니다. 정말 삭제하겠습니까?", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            string ymd = CurYmd();
            if (!IsYmd8(ymd))                              // 잘못된 일자 차단
            {
                MessageBox.Show("일자가 잘못되었습니다.", Text);
                return;
            }
            if (!PassMagamGate(ymd)) return;   // 정산마감 차단

            string center = CodeOf(cboCenterCd);
            int junno = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim()));
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Removes every WJ180 line of this voucher for the date and center, without a
                    // transaction. The log line is written afterwards.
                    cn.Execute(
                        "DELETE FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND junno_180=@J",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, C = center, J = junno });
                    SaveLog(cn, "ProDelete", ymd, center, junno);   // 삭제 시 사용자로그 1건(WJ950) 추가
                }
                // The grid is cleared and the voucher list rebuilt, so the removed number leaves
                // the combo.
                dgv.Rows.Clear();
                lblStatus.Text = "  실사전표 삭제 완료";
                ProMaxNo();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1800.DoDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, Text);
            }
        }

        // ---------------- 상품 실사자료 삭제 ----------------
        //   실사 상품자료(WJ180) + 재고 확정자료(WJ190) 해당 상품 행 삭제

        private void btnDelJp_Click(object sender, EventArgs e)
        {
            string jpcd = lblJpCd.Text.Trim();
            // Needs a product shown in the entry row. The confirmation names it by the text in
            // txtJpNm.
            if (jpcd.Length == 0) { txtJpNm.Focus(); return; }
            if (DeleteConfirm.Show("[" + txtJpNm.Text.Trim() + "] 상품의 실사/확정 자료를 삭제하시겠습니까?", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            string ymd = CurYmd();
            if (!PassMagamGate(ymd)) return;   // 정산마감 차단
            string center = CodeOf(cboCenterCd);
            int junno = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim()));
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                using (var tr = cn.BeginTransaction())
                {
                    // Both deletes share one transaction. The first removes this product's lines
                    // in the current voucher. The second removes its WJ190 row for the date and
                    // center, which is not tied to any voucher.
                    cn.Execute("DELETE FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND junno_180=@J AND jpcd_180=@JP",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, C = center, J = junno, JP = jpcd }, tr);
                    cn.Execute("DELETE FROM WJ190 WHERE saup_190=@SAUP AND ymd_190=@Y AND center_190=@C AND jpcd_190=@JP",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, C = center, JP = jpcd }, tr);
                    tr.Commit();
                }
                // The grid is not reloaded here, so the product's rows stay on screen until the
                // next search.
                ClearEntry(); txtJpNm.Focus();
                lblStatus.Text = "  상품 실사자료 삭제 완료";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1800.btnDelJp", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, Text);
            }
        }

        // ---------------- 재고확정 (WJ190 작성) ----------------
        //   해당월: pg_WJ120_center '2'/'4' + pg_WJ310_recovery 산출 → WJ190 월 삭제·WJ310 실사보정 리셋 →
        //   일자별 실사(WJ180) 집계로 WJ190 재작성 + WJ310.easilsa_310 보정.

        private sealed class ConfirmRow
        {
            /// <summary>
            /// silea carries the counted total in loose units: boxes times the per-box count plus
            /// loose units, summed per date, center and product.
            /// </summary>
            public string ymd { get; set; }
            public string center { get; set; }
            public string jpcd { get; set; }
            public decimal? cnt { get; set; }
            public decimal? silea { get; set; }
        }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            string ymd = CurYmd();
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("일자가 잘못되었습니다.", Text);
                return;
            }
            // Only the year and month are used from here on. The whole month is processed,
            // whatever day is entered.
            string ym = ymd.Substring(0, 6);
            if (MessageBox.Show(ym.Substring(0, 4) + "-" + ym.Substring(4, 2) + "월 실사자료 전체를 재고에 확정 반영합니다." + Environment.NewLine +
                "(WJ190 재작성 + 재고 실사보정) 진행하시겠습니까?", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            // The whole month is rewritten, so every day of it must pass the period-close check.
            for (int d = 1; d <= 31; d++) if (!PassMagamGate(ym + d.ToString("00"))) return;   // 정산마감 차단

            // gyy is the month key yyyyMM00. st is the 1st and ed is always the 31st, whatever the
            // month's length.
            string gyy = ym + "00";
            string st = ym + "01";
            string ed = ym + "31";

            try
            {
                Cursor = Cursors.WaitCursor;
                using (var cn = DbHelper.GetMainConnection())
                {
                    // 1) 해당월 재고/재고실사 산출 (센터 인자 공란 = 전체센터)
                    try
                    {
                        // The three procedures run outside the transaction with a 300-second
                        // timeout. A failure is logged and the rewrite below still goes ahead.
                        cn.Execute("EXEC pg_WJ120_center '2',@SAUP,@ST,@ED,'',@U", new { SAUP = AppGlobals.SaupCd, ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                        cn.Execute("EXEC pg_WJ120_center '4',@SAUP,@ST,@ED,'',@U", new { SAUP = AppGlobals.SaupCd, ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                        cn.Execute("EXEC pg_WJ310_recovery @SAUP,@ST,@ED,@U", new { SAUP = AppGlobals.SaupCd, ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                    }
                    catch (Exception ex) { ErrorLogger.Log("frmDN1800.Confirm.proc", ex); }

                    using (var tr = cn.BeginTransaction())
                    {
                        // 2) 해당월 재작성 — WJ190/WJ310.easilsa_310
                        // 활성 사업장 자료만 재작성
                        cn.Execute("DELETE FROM WJ190 WHERE saup_190=@SAUP AND ymd_190 LIKE @M + '%'",
                            new { SAUP = AppGlobals.SaupCd, M = ym }, tr);
                        // Count corrections are zeroed for every day of the month except the month
                        // key row. ProCurJaego reads that key row as the opening balance.
                        cn.Execute("UPDATE WJ310 SET easilsa_310=0, boxsilsa_310=0, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                            "WHERE saup_310=@SAUP AND ymd_310 <> @GI AND ymd_310 LIKE @M + '%'",
                            new { SAUP = AppGlobals.SaupCd, U = AppGlobals.EmpCd, GI = gyy, M = ym }, tr);
                        // 전 LOT·전 센터(WJ010 gubun 'M') 실사 집계
                        var rows = cn.Query<ConfirmRow>(
                            "SELECT t.ymd_180 AS ymd, t.center_180 AS center, t.jpcd_180 AS jpcd, j.cnt_020 AS cnt, " +
                            "       SUM(t.silsabox_180 * j.cnt_020 + t.silsaea_180) AS silea  " +
                            "FROM WJ180 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_180 " +
                            "WHERE t.saup_180=@SAUP AND SUBSTRING(t.ymd_180,1,6)=@M " +
                            "   AND t.center_180 IN (SELECT code_010 FROM WJ010 WHERE gubun_010='M') " +
                            "GROUP BY t.ymd_180, t.center_180, t.jpcd_180, j.cnt_020 ORDER BY t.ymd_180 ASC",
                            new { SAUP = AppGlobals.SaupCd, M = ym }, tr).AsList();
                        // With no count lines, the rollback restores the deleted WJ190 rows and
                        // the zeroed corrections. The return still passes through the finally
                        // block that resets the cursor.
                        if (rows.Count == 0)
                        {
                            tr.Rollback();
                            MessageBox.Show("실사 자료가 없습니다.", Text);
                            return;
                        }
                        int cnt2 = 0;
                        foreach (var rw in rows)
                        {
                            // The running counter becomes seq_190, numbering the rows in date
                            // order across all centers.
                            cnt2++;
                            string rymd = (rw.ymd ?? "").Trim(), rcenter = (rw.center ?? "").Trim(), rjpcd = (rw.jpcd ?? "").Trim();
                            decimal silea = rw.silea ?? 0;

                            // 실사 당일 기준 이전고 누계 (월초 식별자 ~ 실사일 전일) + 당일 변동
                            decimal igo = cn.ExecuteScalar<decimal?>(
                                "SELECT SUM(eahun_310) FROM WJ310 WHERE saup_310=@SAUP AND ymd_310 >= @GI AND ymd_310 < @Y AND center_310=@C AND jpcd_310=@J",
                                new { SAUP = AppGlobals.SaupCd, GI = gyy, Y = rymd, C = rcenter, J = rjpcd }, tr).GetValueOrDefault(0);
                            // Adds the count date's own net movement. igo is then the book stock
                            // at the end of that day before any correction.
                            igo += cn.ExecuteScalar<decimal?>(
                                "SELECT SUM(eaibgo_310 + eaibbp_310 - easale_310 - easlbp_310 + eamvibgo_310 - eamvchulgo_310) " +
                                "  FROM WJ310 WHERE saup_310=@SAUP AND ymd_310=@Y AND center_310=@C AND jpcd_310=@J",
                                new { SAUP = AppGlobals.SaupCd, Y = rymd, C = rcenter, J = rjpcd }, tr).GetValueOrDefault(0);

                            // The correction is counted minus book stock. Counted 40 against a
                            // book 46 gives −6.
                            decimal bea = silea - igo;

                            // WJ190 rows are written in loose units only, with every box column 0
                            // and voucher 1.
                            cn.Execute(
                                "INSERT INTO WJ190 (saup_190,ymd_190,center_190,jpcd_190,junno_190,seq_190,hunea_190,silsaea_190,buea_190,hunbox_190,silsabox_190,bubox_190,sys_user,sys_insert,sys_update,sys_delete) " +
                                "VALUES (@SAUP,@Y,@C,@J,1,@SQ,@he,@se,@be,0,0,0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                                new { SAUP = AppGlobals.SaupCd, Y = rymd, C = rcenter, J = rjpcd, SQ = cnt2, he = igo, se = silea, be = bea, U = AppGlobals.EmpCd }, tr);

                            // Updates the day's WJ310 row. When that date has no row, a row
                            // holding only the correction is inserted, with its other quantities
                            // at 0.
                            int aff = cn.Execute(
                                "UPDATE WJ310 SET easilsa_310=@be, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                                " WHERE saup_310=@SAUP AND ymd_310=@Y AND center_310=@C AND jpcd_310=@J",
                                new { SAUP = AppGlobals.SaupCd, be = bea, U = AppGlobals.EmpCd, Y = rymd, C = rcenter, J = rjpcd }, tr);
                            if (aff <= 0)
                            {
                                cn.Execute(
                                    "INSERT INTO WJ310 (saup_310,ymd_310,center_310,jpcd_310,boxibgo_310,boxsale_310,boxibbp_310,boxslbp_310,eaibgo_310,easale_310,eaibbp_310,easlbp_310,easilsa_310,sys_user,sys_insert,sys_update,sys_delete) VALUES " +
                                    "(@SAUP,@Y,@C,@J,0,0,0,0,0,0,0,0,@be,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                                    new { SAUP = AppGlobals.SaupCd, Y = rymd, C = rcenter, J = rjpcd, be = bea, U = AppGlobals.EmpCd }, tr);
                            }
                        }
                        // Everything from the month delete onwards commits as one unit.
                        tr.Commit();
                        lblStatus.Text = $"  재고 확정 완료 — {rows.Count:#,##0}건";
                    }
                    // Logged after commit, with an empty center and voucher 0, because the whole
                    // month was processed.
                    SaveLog(cn, "재고확정", ymd, "", 0);   // 확정 시 사용자로그 1건(WJ950)
                }
                MessageBox.Show("재고 확정 되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1800.Confirm", ex);
                MessageBox.Show("재고확정 오류: " + ex.Message, Text);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        // ---------------- 재고확정 삭제 (일자별: WJ190 삭제 + easilsa_310 리셋) ----------------

        private void btnConfirmDel_Click(object sender, EventArgs e)
        {
            string ymd = CurYmd();
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("일자가 잘못되었습니다.", Text);
                return;
            }
            // 확인 후 선택 일자의 확정 자료만 삭제
            if (DeleteConfirm.Show(YmdDash(ymd) + " 일자 재고 확정 자료를 삭제하시겠습니까?", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            // Unlike the month confirm, only the chosen date is checked against the close.
            if (!PassMagamGate(ymd)) return;   // 정산마감 차단
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    using (var tr = cn.BeginTransaction())
                    {
                        // Clears only the chosen date, across every center. Only easilsa_310 is
                        // reset here; boxsilsa_310 is not touched.
                        cn.Execute("DELETE FROM WJ190 WHERE saup_190=@SAUP AND ymd_190=@Y", new { SAUP = AppGlobals.SaupCd, Y = ymd }, tr);
                        cn.Execute("UPDATE WJ310 SET easilsa_310=0, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                            " WHERE saup_310=@SAUP AND ymd_310=@Y", new { SAUP = AppGlobals.SaupCd, U = AppGlobals.EmpCd, Y = ymd }, tr);
                        tr.Commit();
                    }
                    SaveLog(cn, "재고확정삭제", ymd, "", 0);   // 확정 삭제 시 사용자로그 1건(WJ950)
                }
                MessageBox.Show(YmdDash(ymd) + " 일자 재고 확정 자료 삭제되었습니다.", Text);
                lblStatus.Text = "  재고 확정 삭제 완료";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1800.ConfirmDel", ex);
                MessageBox.Show("확정삭제 오류: " + ex.Message, Text);
            }
        }

        // ---------------- 그리드 ----------------

        /// <summary>
        /// 더블클릭 시 행 삭제 표시 토글 (실사/참고사항 칸은 편집용이라 제외).
        /// </summary>
        private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks have RowIndex −1 and are ignored.
            if (e.RowIndex < 0) return;
            // Columns 8, 9 and 12 are the editable cells. Double-clicking them opens the editor
            // instead of toggling the mark.
            if (e.ColumnIndex == 8 || e.ColumnIndex == 9 || e.ColumnIndex == 12) return;   // 실사/참고 셀 편집용
            var row = dgv.Rows[e.RowIndex];
            if (row.IsNewRow) return;
            // Toggles the '삭제' marker in column 0 and turns the row red. ProSaveAll skips marked
            // rows when it rewrites the voucher.
            bool del = Convert.ToString(row.Cells[0].Value ?? "").Trim() == "삭제";
            row.Cells[0].Value = del ? "" : "삭제";
            row.DefaultCellStyle.ForeColor = del ? Color.Black : Color.Red;
        }

        private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores edit ends raised while the deferred recalculation is already running.
            if (_gridSyncing || e.RowIndex < 0) return;
            int ri = e.RowIndex;
            // 편집 종료 직후 부족/실사총수량 재계산을 예약한다.
            BeginInvoke((Action)(() =>
            {
                // The row index was captured earlier. It is checked again because the grid may
                // have been cleared or reloaded before this delegate runs.
                if (_gridSyncing || ri >= dgv.Rows.Count) return;
                _gridSyncing = true;
                try
                {
                    var row = dgv.Rows[ri];
                    if (row.IsNewRow) return;
                    // Shortages are recomputed from the row's current and counted cells. The cell
                    // values are not passed through NormQty here.
                    decimal hbox = ParseN(row.Cells[6].Value), hea = ParseN(row.Cells[7].Value);
                    decimal sbox = ParseN(row.Cells[8].Value), sea = ParseN(row.Cells[9].Value);
                    row.Cells[10].Value = FmtN(hbox - sbox);   // 박스부족
                    row.Cells[11].Value = FmtN(hea - sea);     // 낱개부족
                    UpdRowTot(row);                            // 실사총수량 즉시 재계산
                    // Grid edits are not stored until F8 rewrites the voucher; the status line
                    // tells the user so.
                    lblStatus.Text = "  수정됨 — 저장(F8)으로 반영하세요";
                }
                finally { _gridSyncing = false; }
            }));
        }
        // ---------------- 헬퍼 ----------------

        // yyyymmdd
        private string CurYmd()
        {
            // Each part is padded with leading zeros, so month '3' becomes '03'. The result is not
            // validated here, so callers check it with IsYmd8.
            string yy = txtYY.Text.Trim().PadLeft(4, '0');
            string mm = txtMM.Text.Trim().PadLeft(2, '0');
            string dd = txtDD.Text.Trim().PadLeft(2, '0');
            return yy + mm + dd;
        }

        // 잘못된 일자 차단: 8자리 숫자 + 실제 달력일.
        private static bool IsYmd8(string s)
        {
            // Exact yyyyMMdd with the invariant culture. A day past the month's end, such as the
            // 31st of a 30-day month, fails.
            return System.DateTime.TryParseExact(s, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);
        }

        private static string YmdDash(string s)                 // yyyymmdd → yy-mm-dd
        {
            // Any string that is not eight characters long is returned unchanged. The century is
            // dropped from the output.
            if (s.Length != 8) return s;
            return s.Substring(2, 2) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2);
        }

        /// <summary>
        /// Uses thousands separators and at most two decimals, rounded, with trailing zeros
        /// dropped. ParseN strips the commas when reading it back.
        /// </summary>
        private static string FmtN(decimal v) { return v.ToString("#,##0.##"); }

        private static decimal ParseN(object v)
        {
            // Accepts text, numbers or DBNull. Commas are removed before parsing, and anything
            // that cannot be parsed becomes 0.
            if (v == null || v == DBNull.Value) return 0;
            decimal d;
            return decimal.TryParse(v.ToString().Replace(",", "").Trim(), out d) ? d : 0;
        }

        // MS949(한글 2바이트) 기준 최대 바이트로 값 단축 — varchar(50) 등 초과 시 예외 방지
        private static string SafeText(string s, int maxBytes)
        {
            // Characters above code 127 count as two bytes and others as one. Copying stops before
            // the limit would be passed, so a 50-byte limit keeps at most 25 Hangul characters.
            s = s ?? "";
            int bytes = 0;
            var sb = new System.Text.StringBuilder();
            foreach (char ch in s)
            {
                int w = Microsoft.VisualBasic.Strings.AscW(ch) > 127 ? 2 : 1;
                if (bytes + w > maxBytes) break;
                sb.Append(ch); bytes += w;
            }
            return sb.ToString();
        }

        private string BuildCond()
        {
            // Condition line for the print and Excel headers. An empty center or location is left
            // out, but the voucher part always appears.
            string s = $"실사일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
            string c = (cboCenterCd.Text ?? "").Trim();
            if (c.Length > 0) s += "    물류센터 : " + c;
            string l = (cboLotCd.Text ?? "").Trim();
            if (l.Length > 0) s += "    위치 : " + l;
            s += "    전표 : " + (cboJunNo.Text ?? "").Trim();
            return s;
        }

        // ---------------- 이벤트 ----------------

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnSave_Click(object sender, EventArgs e) => DoSave();
        private void btnDelete_Click(object sender, EventArgs e) => DoDelete();
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "재고실사등록", BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "재고실사등록", BuildCond());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ---------------- 설정 레지스트리 저장/복원 (frmDN1800 전용 — BaseForm 메서드에 위임하지 않음) ----------------

        private void SaveSettings()
        {
            try
            {
                // Creates the key under the current user if needed. Any registry error is
                // swallowed so closing or resizing never fails.
                using (var key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // Each absent value falls back to its default: 40, 40, 1480 and 820. Width and
                    // height are raised to at least MinimumSize. With no key at all, the size set
                    // in InitializeComponent_Impl stays.
                    SetBounds(
                        Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                        Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                        Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1480)), MinimumSize.Width),
                        Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 820)), MinimumSize.Height));
                }
            }
            catch { }
        }

        /// <summary>
        /// Static and shared by every instance for labels, text boxes and small labels, so they are
        /// never disposed with a form.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9F, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10F, FontStyle.Bold);
        private static readonly Font _miniFont = new Font("굴림", 8F, FontStyle.Regular);

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Only the components container is disposed here. Controls are released through
                // base.Dispose in the finally block.
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Left empty. The constructor calls InitializeComponent_Impl straight after it.
        /// </summary>
        private void InitializeComponent()
        {
        }

        /// <summary>코드로 화면을 구성하는 레이아웃 빌더</summary>
        private void InitializeComponent_Impl()
        {
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.btnPrint = new System.Windows.Forms.ToolStripButton();
            this.btnExcel = new System.Windows.Forms.ToolStripButton();
            this.btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.txtYY = new System.Windows.Forms.TextBox();
            this.txtMM = new System.Windows.Forms.TextBox();
            this.txtDD = new System.Windows.Forms.TextBox();
            this.btnCal = new System.Windows.Forms.Button();
            this.cboCenterCd = new System.Windows.Forms.ComboBox();
            this.cboLotCd = new System.Windows.Forms.ComboBox();
            this.cboJunNo = new System.Windows.Forms.ComboBox();
            this.btnSilsaJun = new System.Windows.Forms.Button();
            this.txtJpNm = new System.Windows.Forms.TextBox();
            this.lblJpCd = new System.Windows.Forms.Label();
            this.txtUnit = new System.Windows.Forms.TextBox();
            this.txtDanwi = new System.Windows.Forms.TextBox();
            this.txtCnt = new System.Windows.Forms.TextBox();
            this.txtHBox = new System.Windows.Forms.TextBox();
            this.txtHEa = new System.Windows.Forms.TextBox();
            this.txtSilBox = new System.Windows.Forms.TextBox();
            this.txtSilEa = new System.Windows.Forms.TextBox();
            this.txtBuBox = new System.Windows.Forms.TextBox();
            this.txtBuEa = new System.Windows.Forms.TextBox();
            this.txtMemo = new System.Windows.Forms.TextBox();
            this.btnDelJp = new System.Windows.Forms.Button();
            this.btnConfirm = new System.Windows.Forms.Button();
            this.btnConfirmDel = new System.Windows.Forms.Button();
            this.dgv = new System.Windows.Forms.DataGridView();
            this.stBar = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            // Layout is suspended while the controls are built and is resumed once at the end.
            this.SuspendLayout();

            // form
            this.Text = "재고실사등록";
            this.Tag = "FRMDN1800";
            this.BackColor = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.MinimumSize = new System.Drawing.Size(1380, 720);
            // KeyPreview lets the form see key events before the focused control does.
            this.KeyPreview = true;
            this.Size = new System.Drawing.Size(1480, 820);

            // tsMain
            this.tsMain.BackColor = Color.FromArgb(51, 68, 100);
            this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.tsMain.Renderer = new DarkRenderer();
            // Each toolbar button gets a 20×20 letter icon drawn by Ic and its own background
            // colour.
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
            SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(190, 30, 30));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            this.btnSearch.Click += this.btnSearch_Click;
            this.btnSave.Click += this.btnSave_Click;
            this.btnDelete.Click += this.btnDelete_Click;
            this.btnPrint.Click += this.btnPrint_Click;
            this.btnExcel.Click += this.btnExcel_Click;
            this.btnPrintSetup.Click += this.btnPrintSetup_Click;
            this.btnClose.Click += this.btnClose_Click;
            // The two separators split the buttons into three groups: search and edit, output,
            // then setup and close.
            this.tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, btnSave, btnDelete, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

            // pnlSearch (2줄)
            this.pnlSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSearch.Height = 96;
            this.pnlSearch.BackColor = SaleReportHelper.PanelBg;

            AddHdr(this.pnlSearch, "실사일", 2, 1, 152);
            // The three date boxes share ymd_KeyDown, which tells them apart by sender.
            StyleNum(this.txtYY, 2, 48, 23); this.txtYY.TextAlign = HorizontalAlignment.Center; this.txtYY.KeyDown += this.ymd_KeyDown;
            StyleNum(this.txtMM, 50, 34, 23); this.txtMM.TextAlign = HorizontalAlignment.Center; this.txtMM.KeyDown += this.ymd_KeyDown;
            StyleNum(this.txtDD, 84, 34, 23); this.txtDD.TextAlign = HorizontalAlignment.Center; this.txtDD.KeyDown += this.ymd_KeyDown;
            this.btnCal.SetBounds(120, 23, 34, 24);
            this.btnCal.Text = "📅";
            this.btnCal.Font = new Font("Segoe UI Symbol", 10F);
            this.btnCal.FlatStyle = FlatStyle.Flat; this.btnCal.FlatAppearance.BorderSize = 0;
            this.btnCal.BackColor = Color.FromArgb(60, 80, 120); this.btnCal.ForeColor = Color.White; this.btnCal.Cursor = Cursors.Hand; this.btnCal.TabStop = false;
            this.btnCal.Click += this.btnCal_Click;
            this.pnlSearch.Controls.AddRange(new Control[] { this.txtYY, this.txtMM, this.txtDD, this.btnCal });

            AddHdr(this.pnlSearch, "물류센터", 154, 1, 180);
            StyleCbo(this.cboCenterCd, 154, 180, 23); this.cboCenterCd.SelectedIndexChanged += this.cboCenterCd_SelectedIndexChanged;
            AddHdr(this.pnlSearch, "위치", 334, 1, 180);
            StyleCbo(this.cboLotCd, 334, 180, 23); this.cboLotCd.SelectedIndexChanged += this.cboLotCd_SelectedIndexChanged;
            AddHdr(this.pnlSearch, "전표", 514, 1, 80);
            // Only the voucher combo is editable, so a number can be typed as well as picked from
            // the list.
            StyleCbo(this.cboJunNo, 514, 80, 23, true); this.cboJunNo.SelectedIndexChanged += this.cboJunNo_SelectedIndexChanged; this.cboJunNo.KeyDown += this.cboJunNo_KeyDown;
            this.btnSilsaJun.SetBounds(598, 23, 80, 24);
            this.btnSilsaJun.Text = "실사전표";
            this.btnSilsaJun.FlatStyle = FlatStyle.Flat; this.btnSilsaJun.BackColor = Color.FromArgb(80, 100, 140); this.btnSilsaJun.ForeColor = Color.White;
            this.btnSilsaJun.Click += this.btnSilsaJun_Click;
            this.pnlSearch.Controls.AddRange(new Control[] { this.cboCenterCd, this.cboLotCd, this.cboJunNo, this.btnSilsaJun });

            // [재고확정][재고확정삭제] — 1행 우측
            this.btnConfirm.SetBounds(1048, 23, 100, 24);
            this.btnConfirm.Text = "재고확정";
            this.btnConfirm.FlatStyle = FlatStyle.Flat; this.btnConfirm.BackColor = Color.FromArgb(0, 110, 90); this.btnConfirm.ForeColor = Color.White;
            this.btnConfirm.Font = new Font("굴림", 9F, FontStyle.Bold);
            this.btnConfirm.Click += this.btnConfirm_Click;
            this.btnConfirmDel.SetBounds(1152, 23, 110, 24);
            this.btnConfirmDel.Text = "재고확정삭제";
            this.btnConfirmDel.FlatStyle = FlatStyle.Flat; this.btnConfirmDel.BackColor = Color.FromArgb(150, 60, 40); this.btnConfirmDel.ForeColor = Color.White;
            this.btnConfirmDel.Font = new Font("굴림", 9F, FontStyle.Bold);
            this.btnConfirmDel.Click += this.btnConfirmDel_Click;
            this.pnlSearch.Controls.AddRange(new Control[] { this.btnConfirm, this.btnConfirmDel });

            // Created here rather than with the other controls, and then styled and slotted like
            // them.
            this.txtSilTot = new System.Windows.Forms.TextBox();
            this.txtSilTot.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSilTot_KeyDown);

            // 상품 입력 2행 (y=VY=71, 레이블 y=49) — SlotLayout 이 숨김/재배치 (컨벤션 4)
            StyleTb(this.txtJpNm, 2, 150, ROW2_VY); this.txtJpNm.ImeMode = ImeMode.Hangul; this.txtJpNm.KeyDown += this.txtJpNm_KeyDown;
            this.lblJpCd.SetBounds(2, ROW2_VY, 70, 24);
            this.lblJpCd.BorderStyle = BorderStyle.FixedSingle; this.lblJpCd.BackColor = Color.FromArgb(245, 247, 252); this.lblJpCd.TextAlign = ContentAlignment.MiddleCenter;
            StyleMoneyTb(this.txtUnit, 2, 80, ROW2_VY); this.txtUnit.TextAlign = HorizontalAlignment.Left;
            // txtDanwi is hidden and has no layout slot. It is still filled and cleared, and its
            // value goes into the grid's hidden unit column.
            StyleMoneyTb(this.txtDanwi, 2, 44, ROW2_VY); this.txtDanwi.Visible = false;
            StyleMoneyTb(this.txtCnt, 2, 44, ROW2_VY);
            StyleMoneyTb(this.txtHBox, 2, 56, ROW2_VY); StyleMoneyTb(this.txtHEa, 2, 56, ROW2_VY);
            StyleNum(this.txtSilBox, 2, 56, ROW2_VY); StyleNum(this.txtSilEa, 2, 56, ROW2_VY);
            this.txtSilBox.KeyDown += this.txtSilBox_KeyDown; this.txtSilEa.KeyDown += this.txtSilEa_KeyDown;
            StyleNum(this.txtSilTot, 2, 64, ROW2_VY);
            StyleMoneyTb(this.txtBuBox, 2, 56, ROW2_VY); StyleMoneyTb(this.txtBuEa, 2, 56, ROW2_VY);
            StyleTb(this.txtMemo, 2, 110, ROW2_VY); this.txtMemo.ImeMode = ImeMode.Hangul; this.txtMemo.KeyDown += this.txtMemo_KeyDown;

            // AddHdr returns the label, so the three renamable headers and the product header are
            // kept in fields.
            _hdJepum = AddHdr(this.pnlSearch, "상품", 2, ROW2_HY, 150);
            _itemSlots.Add(new LayoutSlot(_hdJepum, txtJpNm, 150, 3f));
            _itemSlots.Add(new LayoutSlot(null, lblJpCd, 70, 0f));
            _itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "규격", 2, ROW2_HY, 80), txtUnit, 80, 1f));
            _itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "입수", 2, ROW2_HY, 44), txtCnt, 44, 0f));
            _itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "현박스", 2, ROW2_HY, 56), txtHBox, 56, 0.5f));
            _hdHEa = AddHdr(this.pnlSearch, "현낱개", 2, ROW2_HY, 56);
            _itemSlots.Add(new LayoutSlot(_hdHEa, txtHEa, 56, 0.5f));
            _itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "실박스", 2, ROW2_HY, 56), txtSilBox, 56, 0.5f));
            _hdSilEa = AddHdr(this.pnlSearch, "실낱개", 2, ROW2_HY, 56);
            _itemSlots.Add(new LayoutSlot(_hdSilEa, txtSilEa, 56, 0.5f));
            _itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "실총수량", 2, ROW2_HY, 64), this.txtSilTot, 64, 0.5f));
            _itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "박스부족", 2, ROW2_HY, 56), txtBuBox, 56, 0.5f));
            _hdBuEa = AddHdr(this.pnlSearch, "낱개부족", 2, ROW2_HY, 56);
            _itemSlots.Add(new LayoutSlot(_hdBuEa, txtBuEa, 56, 0.5f));
            _itemSlots.Add(new LayoutSlot(AddHdr(this.pnlSearch, "참고사항", 2, ROW2_HY, 110), txtMemo, 110, 2f));   // 최대 50바이트(한글 가능)
            // The first layout uses the default rule. ApplyQtyRule repeats it in Form_Load once
            // the real rule is known.
            SlotLayout.Apply(_itemSlots, 2, ROW2_RIGHT, ROW2_HY, ROW2_VY, 22, 24);
            SpanHdr(_hdJepum, lblJpCd);

            // [상품삭제]
            this.btnDelJp.SetBounds(1182, ROW2_VY, 80, 24);
            this.btnDelJp.Text = "상품삭제"; this.btnDelJp.Font = new Font("굴림", 9F, FontStyle.Bold);
            this.btnDelJp.FlatStyle = FlatStyle.Flat; this.btnDelJp.BackColor = Color.FromArgb(150, 60, 40); this.btnDelJp.ForeColor = Color.White;
            this.btnDelJp.Click += this.btnDelJp_Click;

            this.pnlSearch.Controls.AddRange(new Control[] { txtJpNm, lblJpCd, txtUnit, txtDanwi,
                txtCnt, txtHBox, txtHEa, txtSilBox, txtSilEa, this.txtSilTot, txtBuBox, txtBuEa, txtMemo, btnDelJp });

            // dgv (컬럼 폭 고정)
            ConfigGrid(this.dgv, 26);
            this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            // D1삭제 D2품번 D3품명 D4규격 D5단위 D6입수 D7박스현재 D8낱개현재 D9박스실사 D10낱개실사 D11박스부족 D12낱개부족 D13참고사항 D14실사총수량
            this.dgv.Columns.Add(NewCol("", 40, ContentAlignment.MiddleCenter));       // D1 실사(삭제)
            this.dgv.Columns.Add(NewCol("품번", 75, ContentAlignment.MiddleLeft));     // D2 품번
            this.dgv.Columns.Add(NewCol("품명", 250, ContentAlignment.MiddleLeft));    // D3 품명
            this.dgv.Columns.Add(NewCol("규격", 95, ContentAlignment.MiddleLeft));     // D4 규격
            this.dgv.Columns.Add(NewCol("단위", 48, ContentAlignment.MiddleCenter));   // D5 단위
            this.dgv.Columns.Add(NewCol("입수", 52, ContentAlignment.MiddleRight));    // D6 입수
            this.dgv.Columns.Add(NewCol("박스현재", 72, ContentAlignment.MiddleRight));// D7 현재고(박스)
            this.dgv.Columns.Add(NewCol("낱개현재", 72, ContentAlignment.MiddleRight));// D8 현재고(낱개)
            this.dgv.Columns.Add(NewCol("박스실사", 72, ContentAlignment.MiddleRight));// D9 실사(박스)
            this.dgv.Columns.Add(NewCol("낱개실사", 72, ContentAlignment.MiddleRight));// D10 실사(낱개)
            this.dgv.Columns.Add(NewCol("박스부족", 72, ContentAlignment.MiddleRight));// D11 부족(박스)
            this.dgv.Columns.Add(NewCol("낱개부족", 72, ContentAlignment.MiddleRight));// D12 부족(낱개)
            this.dgv.Columns.Add(NewCol("참고사항", 150, ContentAlignment.MiddleLeft));// D13
            this.dgv.Columns.Add(NewCol("실사총수량", 84, ContentAlignment.MiddleRight));// D14 실총수량
            this.dgv.DefaultCellStyle.ForeColor = Color.Black;
            this.dgv.Columns[4].Visible = false; // D5 단위(숨김)
            // Every column is locked and made unsortable first. Sorting would separate a row's
            // position from the seq numbers used when saving.
            foreach (DataGridViewColumn c in this.dgv.Columns) { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }
            // 실사(박스/낱개)·참고사항만 편집 허용
            foreach (int ei in new[] { 8, 9, 12 })
            {
                this.dgv.Columns[ei].ReadOnly = false;
                this.dgv.Columns[ei].DefaultCellStyle.BackColor = Color.White;
            }
            // The grid-wide ReadOnly is turned off only after each column is locked, so columns 8,
            // 9 and 12 are the only editable ones.
            this.dgv.ReadOnly = false;
            this.dgv.CellDoubleClick += this.dgv_CellDoubleClick;
            this.dgv.CellEndEdit += this.dgv_CellEndEdit;

            // status
            this.stBar.BackColor = Color.FromArgb(51, 68, 100); this.stBar.SizingGrip = false;
            this.lblStatus.ForeColor = Color.White; this.lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold); this.lblStatus.AutoSize = true;
            this.lblStatus.Spring = true;                                          // 남는 폭을 채워 글씨를 왼쪽 정렬
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(this.lblStatus);

            // 추가 순서 = WinForms 도킹 레이아웃 깊이. Fill 컨트롤을 도킹 컨트롤보다 먼저 추가
            this.Controls.Add(this.dgv);          // Fill (primary)
            this.Controls.Add(this.pnlSearch);    // Top
            this.Controls.Add(this.tsMain);       // Top (밖)
            this.Controls.Add(this.stBar);        // Bottom

            // Attaches the date formatter to the three date boxes; their Enter key handling stays
            // with ymd_KeyDown.
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);

            this.ResumeLayout(false); this.PerformLayout();
        }

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // The width follows the measured text plus 14 pixels of padding, at a fixed height of
            // 20.
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }
        private Label AddHdr(Control parent, string text, int x, int y, int w)
        {
            // Fixed width and a height of 22, the header height also passed to SlotLayout.Apply.
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
            return lbl;
        }
        private void AddMiniLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label { Text = text, Font = _miniFont, AutoSize = false, ForeColor = Color.FromArgb(90, 100, 120), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // Like AddLbl, but with the smaller font, 12 pixels of padding and a height of 18.
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _miniFont).Width + 12, 18);
            parent.Controls.Add(lbl);
        }
        private static void StyleTb(TextBox tb, int x, int w, int y)
        {
            // Text boxes are always 24 pixels high, matching the row height given to
            // SlotLayout.Apply.
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
        }
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            StyleTb(tb, x, w, y);
            tb.TextAlign = HorizontalAlignment.Right;   // 숫자 칸은 우측 정렬
        }
        // 금액/계산 등 읽기 전용 숫자칸 — 편집 가능해 보이지 않도록 회색 배경 + 편집 불가
        // Tab 순회에서도 제외
        private static void StyleMoneyTb(TextBox tb, int x, int w, int y)
        {
            StyleNum(tb, x, w, y);
            // ReadOnly keeps the user from typing, but code can still set the computed values.
            tb.ReadOnly = true;
            tb.BackColor = Color.FromArgb(245, 247, 252);
            tb.TabStop = false;
        }
        private static void StyleCbo(ComboBox cbo, int x, int w, int y, bool editable = false)
        {
            // Non-editable combos use DropDownList, so their Text is always one of the loaded
            // items.
            cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont; cbo.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            // User row adding is off, so rows appear only through search, fill or line entry, and
            // the IsNewRow checks normally find nothing.
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false;
            g.Font = new Font("굴림", 10F, FontStyle.Bold); g.GridColor = Color.FromArgb(210, 215, 230);
            // Column widths stay at the pixel values given in NewCol.
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;   // 고정폭(픽셀)
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Any alignment other than middle center or middle right maps to middle left.
            var a = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black } };
        }
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // Every toolbar button is a fixed 104×32, with the icon on the left and the text on
            // the right.
            b.Text = txt; b.AutoSize = false; b.Size = new Size(104, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10F, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }
        private static Image Ic(string letter)
        {
            // Draws the letter centred in white on a transparent 20×20 bitmap.
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias; g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10F, FontStyle.Bold))
                using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }
        /// <summary>
        /// Passes the flat colour table to the professional renderer, so the toolbar background and
        /// border have no gradient.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// All four colours are the same dark blue used for the grid header and status bar.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
