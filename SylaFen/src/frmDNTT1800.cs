/*
 * Registers stock-count slips (WJ180 rows) for the current business unit, keyed by count date,
 * center and slip number, and confirms them into WJ190 and WJ310. ProMaxNo lists the slip numbers
 * and ProSearch fills the 14-column grid. A product lookup (DoJpSearch, then ProCurJaego) fills
 * the entry row, and Enter in the memo box appends a grid line and writes it at once with
 * SaveLineImmediate; F8 (ProSaveAll) instead deletes the slip and re-inserts every grid row. The
 * field _qtyRule decides which box columns show and whether NormQty folds boxes into each counts.
 * The flags _formShown and _suppressJun stop combo events from searching during load or while code
 * changes the slip combo.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    // 재고실사등록(frmDNTT1800) — VB 원본 구조(숨김 DataGridView + 평면 CHK_LST 스냅샷) 대신 DataGridView 를 직접 사용하는 C# 변환.
    public class frmDNTT1800 : Form
    {
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER that holds the form bounds. SaveSettings creates
        /// it when missing, while RestoreSettings only opens it and keeps the designer size if it
        /// is absent.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDNTT1800";
        /// <summary>
        /// Stays false through Form_Load, so the combo handlers and the search at the end of
        /// ProMaxNo do nothing while LoadCombos and ProMaxNo set up the initial selections.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Raised around code-driven changes to cboJunNo (in ProMaxNo and when a new slip number is
        /// assigned on save) so SelectedIndexChanged does not run ProSearch. A search there would
        /// clear the grid, including a row that was just appended.
        /// </summary>
        private bool _suppressJun; // _cboJunNo_SelectedIndexChanged 자동 조회 억제(VB _MM_tag)
        /// <summary>
        /// Set by the deferred recompute in dgv_CellEndEdit while it writes cells 10, 11 and 13.
        /// Both the handler and its queued action check it, so those writes cannot start another
        /// recompute.
        /// </summary>
        private bool _gridSyncing; // 행 재계산 중 CellValueChanged 재진입 방지

        /// <summary>
        /// Defaults to '2' until ApplyQtyRule reads the stored setting. ApplyGridGroupHeader
        /// attaches grouped headers only for this value.
        /// </summary>
        private char _qtyRule = '2'; // 재고 수량방식 (AppSetting.StockQtyRule)

        /// <summary>
        /// The fonts are static, so every instance of the form shares them and they are never
        /// disposed with it.
        /// </summary>
        private static readonly Font _lblFont  = new Font("굴림", 9, FontStyle.Bold);
        private static readonly Font _tbFont   = new Font("굴림", 10, FontStyle.Bold);
        private static readonly Font _miniFont = new Font("굴림", 8);

        /// <summary>
        /// Index 13 is the last grid column, so Columns.Count &lt;= 13 means the grid is not built
        /// yet; ApplyGridQtyRule and UpdRowTot use that as an early exit.
        /// </summary>
        private const int G_SILTOT = 13; // 실사총수량 열(마지막) 인덱스 — 계산서식/엔터 이동에서 재사용

        // 2번째 행 디자인 좌표
        private const int ROW2_HY    = 49;  // 2번째 행 헤더 라벨 Y
        /// <summary>
        /// The entry row's input boxes sit at this Y, 22 px below the header labels, which matches
        /// the 22 px header height from AddHdr.
        /// </summary>
        private const int ROW2_VY    = 71;  // 2번째 행 입력상자 Y
        /// <summary>
        /// SlotLayout.Apply packs the visible entry slots between x=2 and this edge; btnDelJp is
        /// placed at 1182, just to the right of it.
        /// </summary>
        private const int ROW2_RIGHT = 1178; // listControls(상품…참고사항) 총폭 종료점
        /// <summary>
        /// These labels are kept as fields so ApplyQtyRule can change their captions by quantity
        /// rule and SpanHdr can widen the product header.
        /// </summary>
        private Label _hdJepum, _hdHEa, _hdSilEa, _hdBuEa; // 2번째 행 헤더 라벨(미리보기용)

        // 행 디자인 슬롯 — 상단표시줄 수량방식 적용
        private readonly System.Collections.Generic.List<LayoutSlot> _itemSlots = new();

        /// <summary>
        /// The designer stub is empty and InitializeComponent_Impl builds every control. Assigning
        /// controls through the wiring properties hooks their events there, so the form events are
        /// added only after all controls exist.
        /// </summary>
        public frmDNTT1800()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            this.Load      += Form_Load;
            this.Shown     += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize    += Form_Resize;
        }

        /// <summary>
        /// The order matters. Bounds are restored first, then the quantity rule sets the entry-row
        /// layout. Filling the combos fires their SelectedIndexChanged, but _formShown is still
        /// false, so nothing is queried until ProMaxNo builds the slip list.
        /// </summary>
        private void Form_Load(object? sender, EventArgs e)
        {
            // Runs after InitializeComponent_Impl has set MinimumSize, so the stored width and
            // height are clamped to that minimum.
            RestoreSettings();
            // ProMaxNo selects the first slip here but does not load it, because _formShown is
            // false; the grid stays empty until a search, a date change or a combo change.
            ApplyQtyRule(); LoadCombos(); InitDateInputs(); ProMaxNo();
        }
        /// <summary>
        /// The grid rule pass is queued with BeginInvoke so it runs after the pending show and
        /// layout messages, once the columns exist and are displayed.
        /// </summary>
        private void Form_Shown(object? sender, EventArgs e) { _formShown = true; BeginInvoke(new Action(ApplyGridQtyRule)); txtYY.Focus(); }
        /// <summary>
        /// Bounds are not saved while minimized, because Left and Top then hold off-screen values.
        /// The parent's menu tab is removed by the same key that Tag holds.
        /// </summary>
        private void Form_FormClosed(object? sender, FormClosedEventArgs e) { if (WindowState != FormWindowState.Minimized) SaveSettings(); (MdiParent as frmMain)?.RemoveMenuTab("FRMDNTT1800"); }
        /// <summary>
        /// Bounds are written on every resize after the form is shown. Resizes during construction
        /// and while minimized are skipped.
        /// </summary>
        private void Form_Resize(object? sender, EventArgs e) { if (!_formShown || WindowState == FormWindowState.Minimized) return; SaveSettings(); }

        // 상단표시줄 수량방식 적용 — 영역설정
        private void ApplyQtyRule()
        {
            // Any failure is logged and the layout keeps its previous state; the form still loads.
            try
            {
                // Reread on every call, so the form follows a changed setting the next time this
                // runs.
                _qtyRule = AppSetting.StockQtyRule();
                // True means box and each counts are kept separately; false means NormQty folds
                // boxes into the each count and the box inputs are hidden.
                bool box = QtyRule.UseBoxQty(_qtyRule);

                // Visibility is set on the slot, not the control, so SlotLayout.Apply below can
                // close the gaps that hidden slots leave.
                foreach (var s in _itemSlots)
                {
                    // All three box inputs (current, counted, shortage) follow the same rule.
                    if (s.Input == txtHBox || s.Input == txtSilBox || s.Input == txtBuBox) s.Visible = box;
                    else if (ReferenceEquals(s.Input, txtSilTot)) s.Visible = QtyRule.UseTotQty(_qtyRule);
                    else                                          s.Visible = true;
                }
                // The each-count headers switch captions so that, when boxes are hidden, they read
                // as plain quantity columns.
                if (_hdHEa != null)  _hdHEa.Text  = box ? "현낱개" : "현재고";
                if (_hdSilEa != null) _hdSilEa.Text = box ? "실낱개" : "실사수량";
                if (_hdBuEa != null) _hdBuEa.Text  = box ? "낱개부족" : "부족수량";
                // Recomputes slot positions from the new visibility. The last two arguments match
                // the 22 px header and 24 px input heights used by AddHdr and StyleTb.
                SlotLayout.Apply(_itemSlots, 2, ROW2_RIGHT, ROW2_HY, ROW2_VY, 22, 24);
                // Runs after the layout pass so lblJpCd.Right is already at its new position.
                SpanHdr(_hdJepum, lblJpCd);
                // Applies the same rule to the grid columns; with no columns yet this returns at
                // its guard.
                ApplyGridQtyRule();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDNTT1800.ApplyQtyRule", ex); }
        }

        // 그리드 — 상단표시줄 수량방식(_qtyRule) 그룹화. SetStockQtyRule1+RefreshStockGrid
        private void ApplyGridQtyRule()
        {
            // Failures here are logged only, so a grid left half-updated does not stop the form.
            try
            {
                // Before InitializeComponent_Impl adds the 14 columns, indexing column 13 would
                // throw, so the method returns early.
                if (dgv.Columns.Count <= G_SILTOT) return;
                // The same rule drives the entry row in ApplyQtyRule.
                bool box = QtyRule.UseBoxQty(_qtyRule);
                // VB: MK_G 6=박스현재 8=박스실사 10=박스부족
                foreach (int i in new[] { 6, 8, 10 })
                    GridColumnChooser.SetSystemHidden(dgv.Columns[i], !box);
                // The total column (13) has its own rule, separate from the box rule.
                GridColumnChooser.SetSystemHidden(dgv.Columns[G_SILTOT], !QtyRule.UseTotQty(_qtyRule));
                // The group header is rebuilt after visibility changes so it matches the columns
                // now shown.
                ApplyGridGroupHeader();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDNTT1800.ApplyGridQtyRule", ex); }
        }

        // 수량방식 2에서 박스·낱개 헤더를 한 폭 위 그룹 셀로 묶음
        // VB frmDNTT1800 헤더 구성: 현재고/실사/부족 + 박스·낱개 그룹명/하위 헤더
        private void ApplyGridGroupHeader()
        {
            // Columns are paired by header text, not by index. If a header text in
            // InitializeComponent_Impl is renamed, that pair is skipped without any message.
            var pairs = new (string Group, string Box, string Ea)[]
            {
                ("현재고", "박스현재", "낱개현재"),
                ("실사", "박스실사", "낱개실사"),
                ("부족", "박스부족", "낱개부족")
            };
            // Any rule other than '2' removes the grouping and leaves flat headers.
            if (_qtyRule != '2')
            {
                GridGroupHeader.Detach(dgv);
                return;
            }

            // Each entry holds a group caption and the two model indexes (box, each) that it
            // spans.
            var ranges = new System.Collections.Generic.List<(string, int[])>();
            // Maps a column index to a tint key for GridGroupHeader; "박스" marks the box half and
            // "낱개" the each half.
            var tints  = new System.Collections.Generic.Dictionary<int, string>();
            foreach (var (g, b, e) in pairs)
            {
                DataGridViewColumn? cb = null; DataGridViewColumn? ce = null;
                // Scans all columns each time; the last column whose trimmed header matches wins.
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    string h = (c.HeaderText ?? "").Trim();
                    if (h == b) cb = c; else if (h == e) ce = c;
                }
                // A pair is skipped if either column is missing, and the other pairs still group.
                if (cb == null || ce == null) continue;
                // The group cell needs the two columns to be displayed side by side. For example,
                // box at DisplayIndex 6 and each at 9 moves each to 7. If each comes first, box
                // takes each's slot and the grid shifts each one place right.
                if (ce.DisplayIndex != cb.DisplayIndex + 1)
                {
                    if (ce.DisplayIndex > cb.DisplayIndex) ce.DisplayIndex = cb.DisplayIndex + 1;
                    else cb.DisplayIndex = ce.DisplayIndex;
                }
                // Model Index is stored, not DisplayIndex, so the grouping keeps working after
                // columns are reordered.
                ranges.Add((g, new[] { cb.Index, ce.Index }));
                tints[cb.Index] = "박스";
                tints[ce.Index] = "낱개";
            }
            // If no pair matched, any earlier grouping is removed rather than left stale.
            if (ranges.Count == 0) { GridGroupHeader.Detach(dgv); return; }
            // Header wrapping is turned off so sub-headers stay on one line under the group cell.
            dgv.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            GridGroupHeader.Attach(dgv, ranges, tints);
        }

        // 2번째 행 — 상품 헤더 라벨을 실제 보이는 입력상자가 끝나는 지점까지 늘림 (규격 숨김 시 품번 상자까지만)
        private static void SpanHdr(Label hdr, Control last)
        {
            // If the last box is hidden, the header keeps its current width instead of stretching
            // to an invisible control.
            if (hdr == null || last == null || !last.Visible) return;
            // The width runs from the header's left to the control's right. For example, Left 2
            // and last.Right 230 give a width of 228.
            hdr.SetBounds(hdr.Left, hdr.Top, last.Right - hdr.Left, hdr.Height);
        }

        // 계산서식/수량방식 — 낱개에 입수×박스 포함, 박스는 0으로 표시(낱개로 기록). SetStockQtyRule2/SetGridQtyRule2
        private void NormQty(ref decimal box, ref decimal ea, decimal cnt)
        {
            // Under a rule that keeps boxes, both values pass through unchanged.
            if (QtyRule.UseBoxQty(_qtyRule)) return;
            // CalcTot folds the box count into the each count using the pack size, and the box is
            // then zeroed. Searches, lookups and saves all call this, so rows stored under such a
            // rule carry box 0.
            ea  = QtyRule.CalcTot(box, ea, cnt);
            box = 0;
        }

        // 요청한 포커스 대상이 꺼져 있거나(숨김) 비활성이면 대체 대상으로
        private static void FocusInput(Control want, Control fallback)
        {
            // Visible and Enabled are checked only on the preferred control; the fallback is used
            // as given.
            var target = want != null && want.Visible && want.Enabled ? want : fallback;
            if (target == null) return;
            target.Focus();
            // Selecting the text lets the next keystroke replace the whole value.
            if (target is TextBox t) t.SelectAll();
        }

        // 실총수량 = ((박스×입수) + 낱개) — 입력상자 표시용. CalcTotStockQty2. (규칙2 = 박스*입수+낱개)
        private void RecalcSilTot()
        {
            // Guards the period during construction before txtSilTot is assigned.
            if (txtSilTot == null) return;
            // ParseN strips thousands separators and treats bad text as 0, so a partly typed box
            // never throws here.
            txtSilTot.Text = FmtN(QtyRule.CalcTot(ParseN(txtSilBox.Text), ParseN(txtSilEa.Text), ParseN(txtCnt.Text)));
        }

        // 그리드 실사총수량 열(13) — SetGridStockQty2
        private void UpdRowTot(DataGridViewRow r)
        {
            // Skips the new-row placeholder and any call made before the grid has its 14 columns.
            if (r == null || r.IsNewRow || dgv.Columns.Count <= G_SILTOT) return;
            // Cells 8 and 9 hold the counted box and each values and cell 5 holds the pack size,
            // so the total follows the counted columns only.
            r.Cells[G_SILTOT].Value = FmtN(QtyRule.CalcTot(ParseN(r.Cells[8].Value), ParseN(r.Cells[9].Value), ParseN(r.Cells[5].Value)));
        }

        private void txtSilTot_KeyDown(object? sender, KeyEventArgs e)
        {
            // F3 steps backward through the entry row. When the each box is hidden, focus goes to
            // the product name instead.
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true; e.Handled = true;
                FocusInput(txtSilEa, txtJpNm); // 실낱개가 숨김이면 상품으로
                return;
            }
            // Any other key is left to normal text editing.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // 실총수량 → 박스/낱개 분해 (입수=0이면 1). VB cboSilsaTot_KeyDown
            decimal cnt = ParseN(txtCnt.Text); if (cnt <= 0) cnt = 1;
            decimal tot = ParseN(txtSilTot.Text);
            // Truncate rounds toward zero. For example, a total of 29 with pack size 12 gives 2
            // boxes and 5 each, and -29 gives -2 and -5.
            decimal bo = Math.Truncate(tot / cnt);
            decimal ea = tot - bo * cnt;
            txtSilBox.Text = FmtN(bo);
            txtSilEa.Text = FmtN(ea);
            // Rewritten through FmtN so the box shows the same grouped format as the others.
            txtSilTot.Text = FmtN(tot);
            // Both arguments are the memo box, so focus goes there only if it is visible and
            // enabled.
            FocusInput(txtMemo, txtMemo);
        }

        /// <summary>
        /// Because this overrides command-key processing, these keys act anywhere on the form, even
        /// inside an editing grid cell or a combo box. Returning true consumes the key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // F6 runs the same search as the toolbar button and uses the current date, center
                // and slip.
                case Keys.F6: ProSearch(); return true;
                case Keys.F8: DoSave(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "재고실사등록", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "재고실사등록", BuildCond()); return true;
                case Keys.F11: DoDelete(); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                // Escape closes the form at once, even when an edit is pending, and FormClosed
                // then saves the bounds.
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ============================================================
        // (1) 날짜 / 콤보
        // ============================================================
        private void InitDateInputs()
        {
            // Uses the local clock; the formats give a 4-digit year and zero-padded month and day,
            // which CurYmd then joins.
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        // VB btnCal_Click -> F_Cal (Common/WJFunction.bas)
        private void btnCal_Click(object? sender, EventArgs e)
        {
            // The helper writes the picked date into the three boxes.
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
            // The slip list depends on the date, so it is rebuilt. After the form is shown, this
            // also loads the first slip.
            ProMaxNo();
        }

        // VB Form_Load -> cboCeCd/cboLotCd 채우기. 선택은 MaxNo() 의 .Text 트림으로만 쓰이므로
        // 빈 값("")이나 첫 항목으로 충분하다.
        private void LoadCombos()
        {
            // Clearing the selection fires SelectedIndexChanged, which is harmless here because
            // _formShown is false during load.
            cboCenterCd.Items.Clear();
            cboLotCd.Items.Clear();
            // The leading empty lot item means no lot filter. CodeOf returns "" for it, and
            // ProMaxNo then leaves out the lot condition.
            cboLotCd.Items.Add("");

            try
            {
                // The connection is opened per call and disposed at the end of the try block.
                using var cn = DbHelper.GetMainConnection();
                // Centers are limited to the current business unit with gubun 'M' and sorted by
                // code.
                const string centerSql = "SELECT code_010, name_010 FROM WJ010 " +
                                         "WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010";
                // Lots use gubun 'L', are not limited by business unit, and are sorted by name.
                const string lotSql = "SELECT code_010, name_010 FROM WJ010 " +
                                      "WHERE gubun_010='L' ORDER BY name_010";

                // Each item is shown as "code name"; CodeOf later takes the text up to the first
                // space to get the code back.
                foreach (var t in cn.Query<(string Code, string Name)>(centerSql, new { S = AppGlobals.SaupCd }).AsList())
                    cboCenterCd.Items.Add($"{t.Code} {t.Name}".Trim());
                foreach (var t in cn.Query<(string Code, string Name)>(lotSql).AsList())
                    cboLotCd.Items.Add($"{t.Code} {t.Name}".Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmDNTT1800.LoadCombos", ex); }

            // With no centers, CodeOf gives "" and the slip queries match center "".
            if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
            // Index 0 is the blank entry added above, so the form starts without a lot filter.
            cboLotCd.SelectedIndex = 0; // 빈 항목
        }

        // "코드 명" 형식에서 코드만 반환 (VB MaxNo 의 Item.Text 트림). 빈값/숫자 파싱 안전.
        private static string CodeOf(ComboBox cbo)
        {
            // Reads the visible Text rather than the selected item, so an editable combo's typed
            // text is parsed the same way.
            string t = (cbo.Text ?? "").Trim();
            // An empty or whitespace-only selection returns "" and never throws.
            if (t.Length == 0) return "";
            int i = t.IndexOf(' ');
            // Only a space after position 0 splits the text. For example, "M01 NameText" gives
            // "M01", and "M01" on its own comes back whole.
            return i > 0 ? t.Substring(0, i) : t;
        }

        // VB MaxNo() -> cboJunno.clear : (센터, 위치)로 필터한 전표번호 목록, 처음 항목 선택 후 ProSearch 1회
        private void ProMaxNo()
        {
            // The date, center and lot are all read before the list is cleared, so they reflect
            // the current inputs.
            string acYmd  = CurYmd();
            string center = CodeOf(cboCenterCd);
            string lot    = CodeOf(cboLotCd);
            // Stays on until the finally block, so clearing and reselecting cboJunNo below never
            // searches.
            _suppressJun = true;
            try
            {
                // The list is rebuilt from scratch each time, and a slip typed by hand is
                // replaced.
                cboJunNo.Items.Clear();
                using var cn = DbHelper.GetMainConnection();
                // CAST to int gives numeric order, so slip 10 sorts after 9 and not after 1. The
                // join to WJ020 lets the lot filter test the product's lot.
                string sql = "SELECT DISTINCT CAST(t.junno_180 AS int) AS junno FROM WJ180 t " +
                             "INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_180 " +
                             "WHERE t.saup_180=@SAUP AND t.ymd_180=@Y AND t.center_180=@C ";
                // The lot condition is added only when a lot is chosen; @L is still passed but
                // goes unused otherwise.
                if (lot.Length > 0) sql += " AND j.lot_020=@L ";
                sql += " ORDER BY junno";
                // Each slip number becomes a plain numeric string, which ProSearch later reads
                // with Conversion.Val.
                foreach (int n in cn.Query<int>(sql, new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, L = lot }).AsList())
                    cboJunNo.Items.Add(n.ToString());
                // Picking the first slip happens while suppression is on, so the selection itself
                // does not search. Once the form is shown, the slip is loaded once below.
                if (cboJunNo.Items.Count > 0) cboJunNo.SelectedIndex = 0;
                else cboJunNo.Text = "";
            }
            catch (Exception ex) { ErrorLogger.Log("frmDNTT1800.ProMaxNo", ex); }
            finally { _suppressJun = false; }
            // Runs after suppression is lifted, so exactly one search follows each rebuild, and
            // only once the form is shown.
            if (_formShown) ProSearch();
        }

        /// <summary>
        /// Changing the center or lot rebuilds the slip list (and so searches), but only after
        /// load.
        /// </summary>
        private void cboCenterCd_SelectedIndexChanged(object? sender, EventArgs e) { if (_formShown) ProMaxNo(); }
        private void cboLotCd_SelectedIndexChanged(object? sender, EventArgs e) { if (_formShown) ProMaxNo(); }
        // VB cboJunno_Click — _MM_tag 로 억제되며 항목 선택 시 ProSearch 1회
        private void cboJunNo_SelectedIndexChanged(object? sender, EventArgs e) { if (_formShown && !_suppressJun) ProSearch(); }

        /// <summary>
        /// The slip combo is editable, so Enter loads a typed slip number even if it is not in the
        /// list. Other keys keep the combo's built-in behaviour.
        /// </summary>
        private void cboJunNo_KeyDown(object? sender, KeyEventArgs e)
        {
            // VB cboJunno_KeyDown -> ProSearch (다른 선택 키는 기본 콤보 검색 동작 유지)
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; ProSearch(); txtJpNm.Focus(); }
        }

        // 날짜 입력 → Enter 로 포커스 이동, Enter 시 전표번호 갱신. VB txtYY/MM/DD_KeyUp + cboCetner_KeyUp
        private void ymd_KeyDown(object? sender, KeyEventArgs e)
        {
            // Keys other than Enter keep normal editing.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // The sender matches only one box, so at most one of these three branches runs per key
            // press.
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            // Finishing the day rebuilds the slip list for the new date, which also searches once
            // the form is shown.
            if (sender == txtDD) { ProMaxNo(); cboCenterCd.Focus(); }
        }

        // ============================================================
        // (3) 실사전표 검색 (frmSearchSilSa)
        // ============================================================
        private void btnSilsaJun_Click(object? sender, EventArgs e)
        {
            // The button shows only an information message and opens no search window.
            MessageBox.Show("실사전표 검색은 해당 팝업(frmSearchSilSa) 변환 후 제공 예정입니다.", Text,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // ============================================================
        // (4) 조회
        // ============================================================
        private void ProSearch()
        {
            // The date is built from the three boxes. If it is not a real calendar date, only the
            // status bar changes and the grid keeps its rows.
            string acYmd = CurYmd();
            if (!IsYmd8(acYmd)) { lblStatus.Text = "  실사일을 확인하세요 (YYYY/MM/DD)"; return; }
            string center = CodeOf(cboCenterCd);
            string lot    = CodeOf(cboLotCd);
            // Conversion.Val reads the leading numeric part, so "12abc" gives 12 and "" gives 0;
            // the value is rounded before the cast to int.
            int junNo = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));

            try
            {
                // The wait cursor and suspended layout are undone in finally on every path.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid is cleared before querying, so a failed query leaves it empty rather
                // than showing the previous slip.
                dgv.Rows.Clear();
                using var cn = DbHelper.GetMainConnection();

                // 위치(팔레트) 자동 계산 — VB ProSearch: 조회 전 pg_WJ310_summary 로 WJ310 갱신
                try { cn.Execute("EXEC pg_WJ310_summary @S,@Y,@C,@U", new { S = AppGlobals.SaupCd, Y = acYmd, C = center, U = AppGlobals.EmpCd }); }
                catch (Exception ex) { ErrorLogger.Log("frmDNTT1800.ProSearch.proc", ex); }

                // Rows come back in seq_180 order, which ProSaveAll and SaveLineImmediate take
                // from grid position. The lot plays no part here; it only guards the fallback
                // below.
                const string baseSql =
                    "SELECT t.jpcd_180 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, " +
                    "       t.hunbox_180 AS hunbox, t.hunea_180 AS hunea, t.silsabox_180 AS silsabox, t.silsaea_180 AS silsaea, " +
                    "       t.memo_180 AS memo " +
                    "  FROM WJ180 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_180 " +
                    " WHERE t.saup_180=@SAUP AND t.ymd_180=@Y AND t.center_180=@C AND t.junno_180=@J " +
                    " ORDER BY t.seq_180 ASC";
                // The summary procedure above runs first on the same connection and its failure is
                // only logged, so these rows are read either way.
                var rows = cn.Query<SilsaRow>(baseSql, new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, J = junNo }).AsList();

                int cnt = 0;
                foreach (var s in rows)
                {
                    // Missing quantity columns count as 0, and so does the pack size, which
                    // NormQty then receives.
                    decimal hunBox = s.hunbox ?? 0, hunEa = s.hunea ?? 0;
                    decimal silBox = s.silsabox ?? 0, silEa = s.silsaea ?? 0, sCnt = s.cnt ?? 0;
                    // Current and counted pairs are each normalized with the row's own pack size
                    // before display.
                    NormQty(ref hunBox, ref hunEa, sCnt);
                    NormQty(ref silBox, ref silEa, sCnt);
                    // Cell order must match the columns built in InitializeComponent_Impl: 0
                    // delete mark, 1–4 text fields, 5 pack size, 6/7 current, 8/9 counted, 10/11
                    // shortage (current minus counted), 12 memo. Cell 13 is filled afterwards.
                    dgv.Rows.Add("", (s.jpcd ?? "").Trim(), (s.jpnm ?? "").Trim(), (s.unit ?? "").Trim(),
                        (s.danwi ?? "").Trim(), FmtN(s.cnt ?? 0), FmtN(hunBox), FmtN(hunEa),
                        FmtN(silBox), FmtN(silEa), FmtN(hunBox - silBox), FmtN(hunEa - silEa),
                        (s.memo ?? "").Trim());
                    // This counts only the stored rows. The fallback below runs only when this
                    // stays 0 and a lot is chosen.
                    cnt++;
                }

                // VB ProSearch: 실사 전표가 비었으면 운영 재고에서 센터·위치 기준으로 채움
                if (cnt == 0 && lot.Length > 0) cnt = FillFromTT310(cn, acYmd, center, lot);

                // The total column is filled for every row, including rows added by FillFromTT310.
                foreach (DataGridViewRow r in dgv.Rows) UpdRowTot(r);
                // The status line shows the row count, date, center code and slip number that were
                // actually queried.
                lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건   /   실사일 {acYmd}   센터 {center}   전표 {junNo}";
            }
            catch (Exception ex)
            {
                // The error is logged, and the message shows the exception text to the user.
                ErrorLogger.Log("frmDNTT1800.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        // 실사 전표가 없을 때 — WJ310 의 월초(yyyymm00)~실사일 현재고 합계로 채움.
        private int FillFromTT310(SqlConnection cn, string acYmd, string center, string lot)
        {
            // The first six characters plus "00" give a day-00 key that sorts before day 01 of the
            // same month, so BETWEEN covers that month's opening row and each day up to the count
            // date.
            string giYmd = acYmd.Substring(0, 6) + "00";
            // Sums eahun_310 per product for the chosen center and lot, ordered by product code.
            const string sql =
                "SELECT t.jpcd_310 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS ibsu, " +
                "       SUM(t.eahun_310) AS hunea " +
                "  FROM WJ310 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_310 " +
                " WHERE t.saup_310=@SAUP AND t.ymd_310 BETWEEN @GI AND @Y AND t.center_310=@C AND j.lot_020=@L " +
                " GROUP BY t.jpcd_310, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020 " +
                " ORDER BY t.jpcd_310";
            // Uses the caller's open connection; any exception goes up to ProSearch's handler.
            var rows = cn.Query<TtRow>(sql, new { SAUP = AppGlobals.SaupCd, GI = giYmd, Y = acYmd, C = center, L = lot }).AsList();
            int cnt = 0;
            foreach (var s in rows)
            {
                decimal ibsu = s.ibsu ?? 0, hunea = s.hunea ?? 0;
                decimal hunBox, hunEa;
                // Splits the each total into boxes only when the pack size is above 0 and not 1.
                // For example, 29 with pack size 12 gives 2 boxes and 5 each, and a pack size of 1
                // or 0 keeps all 29 as each.
                if (ibsu != 1M && ibsu > 0) { hunBox = Math.Truncate(hunea / ibsu); hunEa = hunea - hunBox * ibsu; }
                else { hunBox = 0; hunEa = hunea; }
                // Re-applies the quantity rule, so under a rule without boxes the split above is
                // folded back into each.
                NormQty(ref hunBox, ref hunEa, ibsu);
                // The counted columns start equal to the current ones and the shortages are "0",
                // so saving an untouched row records no difference. The memo starts empty.
                dgv.Rows.Add("", (s.jpcd ?? "").Trim(), (s.jpnm ?? "").Trim(), (s.unit ?? "").Trim(), (s.danwi ?? "").Trim(),
                    FmtN(ibsu), FmtN(hunBox), FmtN(hunEa), FmtN(hunBox), FmtN(hunEa), "0", "0", "");
                cnt++;
            }
            // Returned so ProSearch can report how many rows the fallback added.
            return cnt;
        }

        // ============================================================
        // (5) 상품 검색 / 현재고 조회
        // ============================================================
        private void txtJpNm_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter and F1 both run the product search; F1 is also marked handled so the key goes
            // no further.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoJpSearch(); // VB KeyAscii=0 : 버퍼 숨김 (Enter 가 기본 Beep 나지 않게)
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true; e.Handled = true;
                    DoJpSearch(); // VB UCase(KeyCode)=112 : Enter·F1 동일 취급
                    break;
            }
        }

        // VB ProJpSearch — 검색 결과 처리(현재고 채움·이미입력 안내·No Record 시 초기화)
        private void DoJpSearch()
        {
            // An empty name does nothing, and the entry fields keep their values.
            string txt = (txtJpNm.Text ?? "").Trim();
            if (txt.Length == 0) return;
            try
            {
                // The helper receives this form as owner. A null result empties the whole entry
                // row.
                var r = JepumSearchHelper.Search(txt, "", "", "", "", "", this, false);
                if (r == null) { ClearEntry(); txtJpNm.Focus(); return; }

                // 위치(팔레트) 는 상품의 고유 속성 — 현재 선택한 라인과 다르면 입력 거부 (VB ajikcd 체크)
                string curLot = CodeOf(cboLotCd);
                // Lot membership is checked only when a lot is selected; with the blank lot, any
                // product is accepted.
                if (curLot.Length > 0)
                {
                    using var lcn = DbHelper.GetMainConnection();
                    // A product with a NULL lot reads as "", which never equals a chosen lot code,
                    // so it is rejected.
                    string jLot = (lcn.ExecuteScalar<string>("SELECT lot_020 FROM WJ020 WHERE jpcd_020=@J", new { J = r.JpCd }) ?? "").Trim();
                    if (jLot != curLot)
                    {
                        MessageBox.Show("현재 선택된 위치에 해당하는 상품이 아닙니다.", Text);
                        ClearEntry(); txtJpNm.Focus();
                        return;
                    }
                }

                // lblJpCd holds the code that AddLineAndSave and btnDelJp rely on; an empty label
                // means no product is selected.
                lblJpCd.Text = r.JpCd;
                txtJpNm.Text = r.JpNm; // 완성된 상품명으로 보정
                // A pack size of 0 or below is shown and used as 1, so the box/each splits below
                // never divide by zero.
                decimal cnt = r.BoxCnt > 0 ? r.BoxCnt : 1; // VB: 입수=0 이면 1
                txtUnit.Text = r.Unit; txtDanwi.Text = r.Danwi; txtCnt.Text = FmtN(cnt);

                // The pack size passed in is used only as a fallback when WJ020 gives no value for
                // the product.
                var cur = ProCurJaego(r.JpCd, cnt); // VB ProCurJaego — 현재고(WJ310) + 기존 실사(WJ190)

                // 수량방식 2 계산서식 — VB ProJpSearch: 상품입력 시 박스 재계산(낱개에 입수×박스 포함·박스 0) 후 표시
                decimal hBox = cur.HunBox, hEa = cur.HunEa, sBox = cur.SilBox, sEa = cur.SilEa;
                // txtCnt was just written from cnt, so this parse returns the same pack size.
                NormQty(ref hBox, ref hEa, ParseN(txtCnt.Text));
                NormQty(ref sBox, ref sEa, ParseN(txtCnt.Text));
                txtHBox.Text = FmtN(hBox);    txtHEa.Text = FmtN(hEa);
                txtSilBox.Text = FmtN(sBox);  txtSilEa.Text = FmtN(sEa);
                // The shortage is current minus counted, so it is positive when fewer items were
                // counted than the books show.
                txtBuBox.Text = FmtN(hBox - sBox); txtBuEa.Text = FmtN(hEa - sEa);
                // Fills the total box from the counted values just set, for rules that show it.
                RecalcSilTot();

                // Loaded means WJ190 already has a row for this product, date and center. The
                // message only informs the user, and the values shown are the stored ones.
                if (cur.Loaded)
                    MessageBox.Show("이미 입력된 실사 상품입니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Focus goes to counted boxes, or to counted each when box inputs are hidden by
                // the quantity rule.
                FocusInput(txtSilBox, txtSilEa); // 실사박스가 숨김이면 실사낱개로
            }
            catch (Exception ex) { ErrorLogger.Log("frmDNTT1800.DoJpSearch", ex); }
        }

        private CurJaegoResult ProCurJaego(string jpcd, decimal boxCnt)
        {
            // Starts with every quantity at 0 and Loaded false. If an exception occurs, it is
            // logged and the fields set so far are returned.
            var res = new CurJaegoResult();
            string acYmd = CurYmd();
            // This is the same day-00 opening key that FillFromTT310 uses.
            string giYmd = acYmd.Substring(0, 6) + "00"; // 월 시작일 (전월 말일)
            string center = CodeOf(cboCenterCd);
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // The SQL turns a pack size of 0 into 1. If the product has no WJ020 row, the
                // caller's value is used, and any remaining value of 0 or less becomes 1 on the
                // next line.
                decimal cnt = cn.ExecuteScalar<decimal?>("SELECT CASE WHEN cnt_020=0 THEN 1 ELSE cnt_020 END FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }) ?? boxCnt;
                if (cnt <= 0) cnt = 1;

                // Sums eahun_310 from the month's day-00 row up to the day before the count date;
                // the strict < leaves out the count day.
                decimal hunea = cn.ExecuteScalar<decimal?>(
                    "SELECT SUM(t.eahun_310) FROM WJ310 t " +
                    " WHERE t.saup_310=@SAUP AND t.ymd_310 >= @GI AND t.ymd_310 < @ED AND t.center_310=@C AND t.jpcd_310=@J",
                    new { SAUP = AppGlobals.SaupCd, GI = giYmd, ED = acYmd, C = center, J = jpcd }) ?? 0M;
                // Adds the count day's own signed movement columns (three added, three
                // subtracted), so the result is the balance after that day. A missing row adds 0.
                hunea += cn.ExecuteScalar<decimal?>(
                    "SELECT SUM(t.eaibgo_310 + t.eaibbp_310 - t.easale_310 - t.easlbp_310 + t.eamvibgo_310 - t.eamvchulgo_310) " +
                    "  FROM WJ310 t WHERE t.saup_310=@SAUP AND t.ymd_310=@ED AND t.center_310=@C AND t.jpcd_310=@J",
                    new { SAUP = AppGlobals.SaupCd, ED = acYmd, C = center, J = jpcd }) ?? 0M;

                // Splits as in FillFromTT310. For example, 29 with pack size 12 gives 2 boxes and
                // 5 each, and a pack size of 1 keeps all 29 as each.
                if (cnt != 1M)
                {
                    res.HunBox = Math.Truncate(hunea / cnt);
                    res.HunEa = hunea - res.HunBox * cnt;
                }
                else { res.HunBox = 0; res.HunEa = hunea; }

                // A confirmed row in WJ190 replaces the computed values. Those stored figures are
                // returned as they are, and DoJpSearch then applies NormQty to them.
                var silsa = cn.QueryFirstOrDefault<SilsaRow>(
                    "SELECT hunbox_190 AS hunbox, hunea_190 AS hunea, silsabox_190 AS silsabox, silsaea_190 AS silsaea " +
                    "  FROM WJ190 WHERE saup_190=@SAUP AND ymd_190=@Y AND center_190=@C AND jpcd_190=@J",
                    new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, J = jpcd });
                if (silsa != null)
                {
                    res.Loaded = true;
                    res.HunBox = silsa.hunbox ?? 0; res.HunEa = silsa.hunea ?? 0;
                    res.SilBox = silsa.silsabox ?? 0; res.SilEa = silsa.silsaea ?? 0;
                }
                else { res.SilBox = res.HunBox; res.SilEa = res.HunEa; } // 실사 미입력 — 현재고를 초기표시

                // Shortage is current minus counted, in both halves.
                res.BuBox = res.HunBox - res.SilBox;
                res.BuEa = res.HunEa - res.SilEa;
            }
            catch (Exception ex) { ErrorLogger.Log("frmDNTT1800.ProCurJaego", ex); }
            return res;
        }

        // ============================================================
        // (6) 입력 이동 / 목록 추가 / 저장
        // ============================================================
        private void txtSilBox_KeyDown(object? sender, KeyEventArgs e)
        {
            // F3 goes back to the product name with its text selected.
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true; e.Handled = true;
                txtJpNm.Focus(); txtJpNm.SelectAll();
                return;
            }
            // Enter refreshes the total, then moves to counted each, or to the memo when that box
            // is hidden.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; RecalcSilTot(); FocusInput(txtSilEa, txtMemo); return; }
        }

        private void txtSilEa_KeyDown(object? sender, KeyEventArgs e)
        {
            // F3 steps back one field, skipping hidden fields through FocusInput.
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true; e.Handled = true;
                FocusInput(txtSilBox, txtJpNm); // 실사박스가 숨김이면 상품으로(VB GoBack -3)
                return;
            }
            // The total is recomputed before focus moves, so the total box shows the counted
            // values just typed.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; RecalcSilTot(); FocusInput(txtSilTot, txtMemo); } // 실총수량이 숨김이면 참고사항으로
        }

        private void txtMemo_KeyDown(object? sender, KeyEventArgs e)
        {
            // F3 goes back to the total box, or to counted each when the total is hidden.
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true; e.Handled = true;
                FocusInput(txtSilTot, txtSilEa); // 실총수량이 숨김이면 실사낱개로
                return;
            }
            // Enter in the memo is the commit point for one entry line.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; AddLineAndSave(); }
        }

        private void AddLineAndSave()
        {
            // The code comes from the lookup, not from the name box, so a name typed without
            // searching is not added.
            string jpcd = lblJpCd.Text.Trim();
            if (jpcd.Length == 0) { txtJpNm.Focus(); return; }

            // 낱개 → 부족수량 재계산 (VB cboSilBu_KeyDown: SilBoxVL*cntVL + SilEaVL - HunBoxVL*cntVL - HunEaVL)
            decimal hBox = ParseN(txtHBox.Text), hEa = ParseN(txtHEa.Text);
            // Values are parsed from the entry boxes, so edits made since the lookup are used.
            decimal sBox = ParseN(txtSilBox.Text), sEa = ParseN(txtSilEa.Text);
            decimal cnt = ParseN(txtCnt.Text);
            // Both pairs are normalized with the same pack size before the shortage, so all three
            // pairs share one unit convention.
            NormQty(ref hBox, ref hEa, cnt); // VB cboSilBu_KeyDown — 계산서식 2는 낱개에 입수×박스 포함·박스 0으로 저장
            NormQty(ref sBox, ref sEa, cnt);
            // For example, current each 29 and counted each 25 give a shortage of 4; a surplus
            // gives a negative value.
            decimal buBox = hBox - sBox, buEa = hEa - sEa;
            txtBuBox.Text = FmtN(buBox);
            txtBuEa.Text = FmtN(buEa);
            // The memo is cut to 50 bytes, counting any non-ASCII character as 2, before it goes
            // to the grid and the database.
            string memo = SafeText(txtMemo.Text.Trim(), 50);

            // The row is appended before saving, so Rows.Count (passed below) is this row's
            // 1-based position and becomes its seq_180.
            dgv.Rows.Add("", jpcd, txtJpNm.Text.Trim(), txtUnit.Text.Trim(), txtDanwi.Text.Trim(),
                FmtN(ParseN(txtCnt.Text)), FmtN(hBox), FmtN(hEa), FmtN(sBox), FmtN(sEa),
                FmtN(buBox), FmtN(buEa), memo);
            // The grid has no new-row placeholder (AllowUserToAddRows is false), so the last index
            // is the row just added.
            UpdRowTot(dgv.Rows[dgv.Rows.Count - 1]);

            // VB ProGrdAdd -> ProSave: 상품 1건 저장 실패 시 목록에서 제거하고 재입력 대기
            if (SaveLineImmediate(jpcd, hBox, hEa, sBox, sEa, buBox, buEa, memo, dgv.Rows.Count))
            {
                // The entry row is emptied only after the write succeeds; on failure the typed
                // values stay for another try.
                ClearEntry();          // 저장 성공 — 다음 상품 입력 대기 (VB cboSilsaMemo_KeyDown -> initApp2 ProJpClose)
                txtJpNm.Focus();
            }
            else dgv.Rows.RemoveAt(dgv.Rows.Count - 1);
        }

        // VB initApp2 -> ProJpClose — 상품 입력칸 전체를 비움
        private void ClearEntry()
        {
            // Clears the label too, which signals "no product selected" to AddLineAndSave and
            // btnDelJp.
            lblJpCd.Text = "";
            txtJpNm.Text = ""; txtUnit.Text = ""; txtDanwi.Text = "";
            txtCnt.Text = ""; txtHBox.Text = ""; txtHEa.Text = "";
            txtSilBox.Text = ""; txtSilEa.Text = "";
            txtSilTot.Text = "";
            txtBuBox.Text = ""; txtBuEa.Text = "";
            txtMemo.Text = "";
        }

        // ============================================================
        // (7) 저장
        // ============================================================
        // VB ChkSep020 — 직원 권한 확인. 관리 사번은 전체 허용, 그 외는 SEP020 컬럼(1=허용).
        private static bool ChkSep020(int gubun)
        {
            // The comparison is case-insensitive and ignores surrounding spaces.
            string v = AppGlobals.EmpCd.Trim().ToUpper();
            // These two hard-coded employee codes pass every permission check without a query.
            if (v == "QUATAFEN" || v == "1000") return true;
            // Maps the permission number to a SEP020 column name. Only these six values produce a
            // column; any other number maps to "".
            string col = gubun switch
            {
                1 => "magam_020", 2 => "junsave_020", 3 => "junprt_020",
                4 => "outsave_020", 5 => "outprt_020", 6 => "segum_020",
                _ => ""
            };
            // An unknown permission number is denied without touching the database.
            if (col.Length == 0) return false;
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // The column name comes only from the fixed switch above; the employee code is
                // passed as a parameter.
                int? r = cn.ExecuteScalar<int?>("SELECT " + col + " FROM SEP020 WHERE sacd_020=@C", new { C = AppGlobals.EmpCd });
                // Only a value of exactly 1 allows the action; NULL, a missing employee row or any
                // other value denies it, as does an exception.
                return (r ?? 0) == 1;
            }
            catch { return false; }
        }

        // 정수 스칼라 조회 — 오류 시 0
        private static int ScalarI(string sql, object prm)
        {
            // Opens its own connection. NULL or any error becomes 0, so a failed lookup of the
            // closing flag counts as not closed.
            try { using var cn = DbHelper.GetMainConnection(); return cn.ExecuteScalar<int?>(sql, prm) ?? 0; }
            catch { return 0; }
        }

        // 정산마감일이면 마감 권한자 외에는 작업 불가
        private bool PassMagamGate(string acymd)
        {
            // The && short-circuits, so holders of permission 1 skip the WJ970 lookup. Anyone else
            // is blocked when magam_970 for that date is 1 or more; the lookup does not filter by
            // business unit.
            if (!ChkSep020(1) && ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { Y = acymd }) >= 1)
            {
                // YmdDash shows the date as yy-MM-dd in the message.
                MessageBox.Show(YmdDash(acymd) + " 정산마감 되었습니다. 작업 권한 없습니다. 권한관리자에게 문의하세요.", Text);
                // Focus goes to the day box so the user can pick another date.
                txtDD.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes one audit row on the caller's open connection, outside any transaction, after the
        /// main work is committed. The center code goes into custcd_950.
        /// </summary>
        private static void SaveLog(SqlConnection cn, string action, string ymd, string center, int junno)
        {
            try
            {
                // The three sys_ timestamps come from the database clock, formatted with CONVERT
                // style 20.
                cn.Execute(
                    "INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950," +
                    "custcd_950,junno_950,sys_user,sys_insert,sys_update,sys_delete) " +
                    "VALUES (@SAUP,@Y,@U,'frmDNTT1800',@G,@C,@J,@U," +
                    "CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                    new { SAUP = AppGlobals.SaupCd, Y = ymd, U = AppGlobals.EmpCd, G = action, C = center, J = junno });
            }
            catch { } // 로그 실패는 업무 처리를 막지 않음
        }

        // 상품 1건 저장 — VB ProSave(1건) + ProLineMax (UPDATE 후 없으면 INSERT)
        private bool SaveLineImmediate(string jpcd, decimal hBox, decimal hEa, decimal sBox, decimal sEa,
            decimal buBox, decimal buEa, string memo, int seq)
        {
            // The same date, permission and slip parsing as ProSaveAll comes before any write.
            string acYmd = CurYmd();
            if (!IsYmd8(acYmd)) { MessageBox.Show("실사일이 잘못되었습니다.", Text); return false; }
            if (!PassMagamGate(acYmd)) return false;

            string center = CodeOf(cboCenterCd);
            // Slip 0 (empty or non-numeric text) means no slip yet, and a new number is assigned
            // below.
            int junNo = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));

            try
            {
                using var cn = DbHelper.GetMainConnection();
                // Number assignment and the line write share one transaction, so a failure rolls
                // back both.
                using var tx = cn.BeginTransaction();
                // Happens on the first line of a new slip; later lines read the number back from
                // cboJunNo.
                if (junNo == 0)
                {
                    // The next number is the highest slip for this business unit and date plus 1,
                    // taken across all centers; with no slips yet it is 1.
                    junNo = cn.ExecuteScalar<int?>(
                        "SELECT ISNULL(MAX(junno_180),0)+1 FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y",
                        new { SAUP = AppGlobals.SaupCd, Y = acYmd }, tx) ?? 1;
                    // Setting the combo text with suppression on keeps ProSearch from firing,
                    // which would clear the grid row this save belongs to.
                    _suppressJun = true; cboJunNo.Text = junNo.ToString(); _suppressJun = false; // 첫 상품에서 전표번호 확정
                }

                // Matches on business unit, date, center, product, slip and seq together; Execute
                // returns the number of rows changed.
                int upd = cn.Execute(
                    "UPDATE WJ180 SET hunea_180=@he, silsaea_180=@se, buea_180=@be, " +
                    "  hunbox_180=@hb, silsabox_180=@sb, bubox_180=@bb, memo_180=@m, sys_user=@U, " +
                    "  sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                    " WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND jpcd_180=@J AND junno_180=@JN AND seq_180=@SQ",
                    new { SAUP = AppGlobals.SaupCd, he = hEa, se = sEa, be = buEa, hb = hBox, sb = sBox, bb = buBox, m = memo,
                          U = AppGlobals.EmpCd, Y = acYmd, C = center, J = jpcd, JN = junNo, SQ = seq }, tx);
                // When no row matched, a new one is inserted with dno_180 'C' and the same values.
                if (upd <= 0)
                {
                    cn.Execute(
                        "INSERT INTO WJ180 (saup_180,ymd_180,center_180,jpcd_180,dno_180,junno_180,seq_180," +
                        "hunea_180,silsaea_180,buea_180,hunbox_180,silsabox_180,bubox_180,memo_180," +
                        "sys_user,sys_insert,sys_update,sys_delete) " +
                        "VALUES (@SAUP,@Y,@C,@J,'C',@JN,@SQ,@he,@se,@be,@hb,@sb,@bb,@m,@U," +
                        "CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                        new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, J = jpcd, JN = junNo, SQ = seq,
                              he = hEa, se = sEa, be = buEa, hb = hBox, sb = sBox, bb = buBox, m = memo, U = AppGlobals.EmpCd }, tx);
                }

                // Committing here makes the line permanent; SaveLog is not called on this path.
                tx.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Leaving the using block without Commit disposes the transaction, which rolls it
                // back. The false return makes AddLineAndSave remove the appended grid row.
                ErrorLogger.Log("frmDNTT1800.SaveLineImmediate", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
                return false;
            }
        }

        // F8 — VB cboSilsaSave -> ProSave2 : 전표 교체 + 라인 전체 저장
        private void DoSave()
        {
            // EndEdit commits any cell still being edited, so its value is in the grid before the
            // save reads it.
            dgv.EndEdit();
            // Any answer other than Yes cancels without a message.
            if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            ProSaveAll();
        }

        private void ProSaveAll() // ProSave2
        {
            // The date, closing check and center are all validated before the database is touched.
            string acYmd = CurYmd();
            if (!IsYmd8(acYmd)) { MessageBox.Show("일자가 잘못되었습니다. 다시 입력하세요.", Text); return; }
            if (!PassMagamGate(acYmd)) return;

            string center = CodeOf(cboCenterCd);
            // The center code must be non-empty and numeric by Information.IsNumeric; otherwise
            // focus goes to the center combo.
            if (center.Length == 0 || !Information.IsNumeric(center))
            {
                MessageBox.Show("물류센터가 잘못 입력되었습니다. 물류센터를 선택하세요.", Text);
                cboCenterCd.Focus();
                return;
            }
            // Parsed the same way as in ProSearch; 0 leads to a new number below.
            int junNo = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));

            try
            {
                Cursor = Cursors.WaitCursor;
                using var cn = DbHelper.GetMainConnection();
                // The delete and every insert are in one transaction, so a failure partway leaves
                // the stored slip unchanged.
                using var tx = cn.BeginTransaction();

                // A new slip number is assigned exactly as in SaveLineImmediate.
                if (junNo == 0)
                {
                    junNo = cn.ExecuteScalar<int?>(
                        "SELECT ISNULL(MAX(junno_180),0)+1 FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y",
                        new { SAUP = AppGlobals.SaupCd, Y = acYmd }, tx) ?? 1;
                    _suppressJun = true; cboJunNo.Text = junNo.ToString(); _suppressJun = false;
                }

                // 전표 교체 저장 (VB: 기존 전표 삭제 후 그리드 행 재삽입)
                cn.Execute("DELETE FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND junno_180=@J",
                    new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, J = junNo }, tx);

                // seq counts every non-placeholder row, including marked and blank ones, so stored
                // seq values follow grid positions with gaps. For example, rows A, marked B and C
                // are stored as seq 1 and 3.
                int seq = 0;
                foreach (DataGridViewRow r in dgv.Rows)
                {
                    // The grid never has a placeholder row here, but the check keeps seq tied to
                    // real rows.
                    if (r.IsNewRow) continue;
                    seq++;
                    // Rows marked by double-click are left out and so disappear from the slip when
                    // saved.
                    if (Convert.ToString(r.Cells[0].Value ?? "").Trim() == "삭제") continue; // 삭제 표시 행은 제외
                    string jpcd = Convert.ToString(r.Cells[1].Value ?? "").Trim();
                    // Rows without a product code are skipped silently.
                    if (jpcd.Length == 0) continue;

                    // Quantities are read from the grid text, where ParseN drops the thousands
                    // separators.
                    decimal hBox = ParseN(r.Cells[6].Value), hEa = ParseN(r.Cells[7].Value);
                    decimal sBox = ParseN(r.Cells[8].Value), sEa = ParseN(r.Cells[9].Value);
                    decimal cnt = ParseN(r.Cells[5].Value);
                    // Both pairs are normalized again with the row's pack size, so values edited
                    // in the grid are stored under the current rule.
                    NormQty(ref hBox, ref hEa, cnt);
                    NormQty(ref sBox, ref sEa, cnt);
                    // Shortages are recomputed from the counted values rather than read from cells
                    // 10 and 11.
                    decimal buBox = hBox - sBox, buEa = hEa - sEa;
                    // The memo is cut to 50 bytes as in AddLineAndSave.
                    string memo = SafeText(Convert.ToString(r.Cells[12].Value ?? "").Trim(), 50);

                    cn.Execute(
                        "INSERT INTO WJ180 (saup_180,ymd_180,center_180,jpcd_180,dno_180,junno_180,seq_180," +
                        "hunea_180,silsaea_180,buea_180,hunbox_180,silsabox_180,bubox_180,memo_180," +
                        "sys_user,sys_insert,sys_update,sys_delete) " +
                        "VALUES (@SAUP,@Y,@C,@J,'C',@JN,@SQ,@he,@se,@be,@hb,@sb,@bb,@m,@U," +
                        "CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                        new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, J = jpcd, JN = junNo, SQ = seq,
                              he = hEa, se = sEa, be = buEa, hb = hBox, sb = sBox, bb = buBox, m = memo, U = AppGlobals.EmpCd }, tx);
                }

                // The commit comes before the log and the reload, so those run only after a
                // successful write.
                tx.Commit();
                // The log uses the same connection after the transaction has ended.
                SaveLog(cn, "ProSave", acYmd, center, junNo);
                lblStatus.Text = "  저장 완료";
                // Reloading shows the stored rows and seq order and reruns the summary procedure
                // at the top of ProSearch.
                ProSearch(); // VB: 저장 후 ProSearch — 위치 계산용 pg_WJ310_summary 실행
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDNTT1800.ProSaveAll", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        // ============================================================
        // (8) 삭제
        // ============================================================
        // F11 — VB cboSilsaDel -> ProDelBon (전표 전체 삭제)
        private void DoDelete()
        {
            // Confirmation comes before the date and permission checks, so a closed date is
            // reported only after the user agrees.
            if (DeleteConfirm.Show("현재 실사전표 자료 모두 삭제됩니다. 정말 삭제하겠습니까?",
                                   Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            string acYmd = CurYmd();
            if (!IsYmd8(acYmd)) { MessageBox.Show("일자가 잘못되었습니다.", Text); return; }
            if (!PassMagamGate(acYmd)) return;
            string center = CodeOf(cboCenterCd);
            // Slip 0 (empty text) is used as it is here, without assigning a new number.
            int junNo = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));

            try
            {
                using var cn = DbHelper.GetMainConnection();
                // A single DELETE without a transaction removes every line of this slip for the
                // date and center.
                cn.Execute("DELETE FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND junno_180=@J",
                    new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, J = junNo });
                // Logged with the slip number and center that were deleted.
                SaveLog(cn, "ProDelete", acYmd, center, junNo);
                // The grid is emptied directly rather than by a reload.
                dgv.Rows.Clear();
                lblStatus.Text = "  실사전표 삭제 완료";
                // Rebuilds the slip list; once the form is shown, the next remaining slip is
                // selected and loaded.
                ProMaxNo();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDNTT1800.DoDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, Text);
            }
        }

        // 상품삭제(btnDelJp) — VB cboJpDel -> ProJpDelete : 현재 상품의 실사/확정 자료 삭제
        private void btnDelJp_Click(object? sender, EventArgs e)
        {
            // Requires a product selected by a lookup; otherwise focus returns to the product
            // name.
            string jpcd = lblJpCd.Text.Trim();
            if (jpcd.Length == 0) { txtJpNm.Focus(); return; }
            // The prompt shows the name box text, which the lookup set to the full product name.
            if (DeleteConfirm.Show("[" + txtJpNm.Text.Trim() + "] 상품의 실사/확정 자료를 삭제하시겠습니까?",
                                   Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            string acYmd = CurYmd();
            // Unlike the other actions, this one does not validate the date with IsYmd8 before the
            // closing check.
            if (!PassMagamGate(acYmd)) return;
            string center = CodeOf(cboCenterCd);
            int junNo = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));
            try
            {
                using var cn = DbHelper.GetMainConnection();
                using var tx = cn.BeginTransaction();
                // Removes the product from the current slip only.
                cn.Execute("DELETE FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND junno_180=@J AND jpcd_180=@JP",
                    new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, J = junNo, JP = jpcd }, tx);
                // Removes the confirmed row for this date and center, whatever slip it came from.
                cn.Execute("DELETE FROM WJ190 WHERE saup_190=@SAUP AND ymd_190=@Y AND center_190=@C AND jpcd_190=@JP",
                    new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, JP = jpcd }, tx);
                // Zeroes the stock-count adjustment on that day's WJ310 row for the product and
                // stamps the user in sys_delete.
                cn.Execute("UPDATE WJ310 SET easilsa_310=0, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                           " WHERE saup_310=@SAUP AND ymd_310=@Y AND center_310=@C AND jpcd_310=@JP",
                    new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, JP = jpcd, U = AppGlobals.EmpCd }, tx);
                // All three statements commit together or not at all.
                tx.Commit();
                // Iterates backwards so that removing a row does not shift the indexes still to be
                // visited; every grid row with this code goes.
                for (int i = dgv.Rows.Count - 1; i >= 0; i--)
                    if (!dgv.Rows[i].IsNewRow && Convert.ToString(dgv.Rows[i].Cells[1].Value ?? "").Trim() == jpcd) dgv.Rows.RemoveAt(i);
                // Clears the entry row and returns focus to the product name for the next lookup.
                ClearEntry();
                txtJpNm.Focus();
                lblStatus.Text = "  상품 실사자료 삭제 완료";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDNTT1800.btnDelJp", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, Text);
            }
        }

        // ============================================================
        // (9) 재고 확정 / 확정 삭제
        // ============================================================
        // VB cboRecovery_Click -> ProRecovery
        private void btnConfirm_Click(object? sender, EventArgs e)
        {
            // This action covers the whole month of the count date, not only the day.
            string acYmd = CurYmd();
            if (!IsYmd8(acYmd)) { MessageBox.Show("일자가 잘못되었습니다.", Text); return; }
            if (!PassMagamGate(acYmd)) return;

            // Here giYmd is only the six-character year-and-month prefix, unlike the day-00 key
            // that ProCurJaego and FillFromTT310 build.
            string giYmd = acYmd.Substring(0, 6);
            // The prompt shows the month as yyyy-MM taken from that prefix.
            if (MessageBox.Show(giYmd.Substring(0, 4) + "-" + giYmd.Substring(4, 2) +
                                "월 실사자료 전체를 재고에 확정 반영합니다.\r\n(WJ190 재작성 + 재고 실사보정) 진행하시겠습니까?",
                                Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;

            // Month + "31" is used as the end for every month; as string keys, it sorts after
            // every real day of that month.
            string st = giYmd + "01", ed = giYmd + "31";

            try
            {
                // The wait cursor is reset in finally on every path.
                Cursor = Cursors.WaitCursor;
                using var cn = DbHelper.GetMainConnection();

                // 월 집계·재고 재계산 프로시저 — 실패해도 확정은 진행
                try
                {
                    // Each procedure call gets 300 seconds. They run before the transaction below,
                    // so their effects stay even if the later steps fail.
                    cn.Execute("EXEC pg_WJ120_center '2',@SAUP,@ST,@ED,'',@U",
                        new { SAUP = AppGlobals.SaupCd, ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                    cn.Execute("EXEC pg_WJ120_center '4',@SAUP,@ST,@ED,'',@U",
                        new { SAUP = AppGlobals.SaupCd, ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                    // Any exception in these three calls is logged and skips the rest of this
                    // group only.
                    cn.Execute("EXEC pg_WJ310_recovery @SAUP,@ST,@ED,@U",
                        new { SAUP = AppGlobals.SaupCd, ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                }
                catch (Exception ex) { ErrorLogger.Log("frmDNTT1800.Confirm.proc", ex); }

                // 연결서버 경유 동일 처리
                try
                {
                    // The same three steps run against a linked database, without the
                    // business-unit argument; failures are logged and skipped in the same way.
                    cn.Execute("EXEC QUATAFEN_SOLVIDEX.DBO.pg_WJ120_center '2',@ST,@ED,'',@U",
                        new { ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                    cn.Execute("EXEC QUATAFEN_SOLVIDEX.DBO.pg_WJ120_center '4',@ST,@ED,'',@U",
                        new { ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                    cn.Execute("EXEC QUATAFEN_SOLVIDEX.DBO.pg_TT310_VIEW_recovery @ST,@ED,@U",
                        new { ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                }
                catch (Exception ex) { ErrorLogger.Log("frmDNTT1800.Confirm.linked", ex); }

                // Only the WJ190 rebuild and WJ310 adjustment below are transactional.
                using var tx = cn.BeginTransaction();

                // 해당 월 확정 자료(WJ190) 삭제 후 WJ180 실사 합계로 재작성
                cn.Execute("DELETE FROM WJ190 WHERE saup_190=@SAUP AND ymd_190 LIKE @M + '%'",
                    new { SAUP = AppGlobals.SaupCd, M = giYmd }, tx);
                // 월초 이월행을 제외한 해당 월 실사보정 수량 초기화
                cn.Execute("UPDATE WJ310 SET easilsa_310=0, boxsilsa_310=0, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                           " WHERE saup_310=@SAUP AND ymd_310 <> @GI AND ymd_310 LIKE @M + '%'",
                    new { SAUP = AppGlobals.SaupCd, U = AppGlobals.EmpCd, GI = giYmd + "00", M = giYmd }, tx);

                // Counted stock per date, center and product is converted to each (boxes times the
                // product's pack size, plus each). Only centers registered with gubun 'M' are
                // included, whatever their business unit.
                var rows = cn.Query<ConfirmRow>(
                    "SELECT t.ymd_180 AS ymd, t.center_180 AS center, t.jpcd_180 AS jpcd, j.cnt_020 AS cnt, " +
                    "       SUM(t.silsabox_180 * j.cnt_020 + t.silsaea_180) AS silea " +
                    "  FROM WJ180 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_180 " +
                    " WHERE t.saup_180=@SAUP AND SUBSTRING(t.ymd_180,1,6)=@M " +
                    "   AND t.center_180 IN (SELECT code_010 FROM WJ010 WHERE gubun_010='M') " + // 등록된 물류센터 한정
                    " GROUP BY t.ymd_180, t.center_180, t.jpcd_180, j.cnt_020 ORDER BY t.ymd_180 ASC",
                    new { SAUP = AppGlobals.SaupCd, M = giYmd }, tx).AsList();

                // With nothing counted this month, the deletes and resets above are rolled back;
                // the procedures have already run.
                if (rows.Count == 0)
                {
                    // Rollback here undoes the WJ190 delete and WJ310 reset made in this
                    // transaction.
                    tx.Rollback();
                    MessageBox.Show("실사 자료가 없습니다.", Text);
                    return;
                }

                // Numbers seq_190 across the whole run, so values go 1..N over all dates, centers
                // and products.
                int junUser = 0;
                foreach (var d in rows)
                {
                    junUser++;
                    string ymd = (d.ymd ?? "").Trim(), center = (d.center ?? "").Trim(), jpcd = (d.jpcd ?? "").Trim();
                    decimal silea = d.silea ?? 0;
                    // Book stock before the count date, from the day-00 row up to the day before,
                    // read inside the transaction.
                    decimal calea = cn.ExecuteScalar<decimal?>(
                        "SELECT SUM(eahun_310) FROM WJ310 WHERE saup_310=@SAUP AND ymd_310 >= @GI AND ymd_310 < @Y " +
                        "   AND center_310=@C AND jpcd_310=@J",
                        new { SAUP = AppGlobals.SaupCd, GI = giYmd + "00", Y = ymd, C = center, J = jpcd }, tx) ?? 0M;
                    // Adds the count day's signed movements, as ProCurJaego does, giving the book
                    // balance after that day.
                    calea += cn.ExecuteScalar<decimal?>(
                        "SELECT SUM(eaibgo_310 + eaibbp_310 - easale_310 - easlbp_310 + eamvibgo_310 - eamvchulgo_310) " +
                        "  FROM WJ310 WHERE saup_310=@SAUP AND ymd_310=@Y AND center_310=@C AND jpcd_310=@J",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, C = center, J = jpcd }, tx) ?? 0M;
                    // The sign is counted minus book, the reverse of the grid's shortage. For
                    // example, counted 25 against book 29 gives -4.
                    decimal buea = silea - calea;

                    // The confirmed row stores each values only, with the box fields at 0 and
                    // junno_190 fixed at 1.
                    cn.Execute(
                        "INSERT INTO WJ190 (saup_190,ymd_190,center_190,jpcd_190,junno_190,seq_190," +
                        "hunea_190,silsaea_190,buea_190,hunbox_190,silsabox_190,bubox_190," +
                        "sys_user,sys_insert,sys_update,sys_delete) " +
                        "VALUES (@SAUP,@Y,@C,@J,1,@SQ,@he,@se,@be,0,0,0,@U," +
                        "CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, C = center, J = jpcd, SQ = junUser,
                              he = calea, se = silea, be = buea, U = AppGlobals.EmpCd }, tx);

                    // ProChanjaeBu — WJ310.easilsa_310 = 재고차 반영
                    int upd = cn.Execute(
                        "UPDATE WJ310 SET easilsa_310=@be, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                        " WHERE saup_310=@SAUP AND ymd_310=@Y AND center_310=@C AND jpcd_310=@J",
                        new { SAUP = AppGlobals.SaupCd, be = buea, U = AppGlobals.EmpCd, Y = ymd, C = center, J = jpcd }, tx);
                    // 해당 일자 재고행이 없으면 INSERT
                    if (upd <= 0)
                        cn.Execute(
                            "INSERT INTO WJ310 (saup_310,ymd_310,center_310,jpcd_310," +
                            "boxibgo_310,boxsale_310,boxibbp_310,boxslbp_310," +
                            "eaibgo_310,easale_310,eaibbp_310,easlbp_310,easilsa_310," +
                            "sys_user,sys_insert,sys_update,sys_delete) " +
                            "VALUES (@SAUP,@Y,@C,@J,0,0,0,0,0,0,0,0,@be,@U," +
                            "CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd, C = center, J = jpcd, be = buea, U = AppGlobals.EmpCd }, tx);
                }

                // Commits the whole rebuild; the status shows how many grouped rows were written.
                tx.Commit();
                lblStatus.Text = $"  재고 확정 완료 — {rows.Count:#,##0}건";
                // The log row carries the count date, with an empty center and slip 0.
                SaveLog(cn, "재고확정", acYmd, "", 0);
                MessageBox.Show("재고 확정 되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDNTT1800.Confirm", ex);
                MessageBox.Show("재고확정 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        // VB cboRecDel -> ProRecDelete
        private void btnConfirmDel_Click(object? sender, EventArgs e)
        {
            // This removes confirmations for a single day, not the whole month that btnConfirm
            // rebuilds.
            string acYmd = CurYmd();
            if (!IsYmd8(acYmd)) { MessageBox.Show("일자가 잘못되었습니다.", Text); return; }
            // Confirmation comes before the closing check, as in DoDelete.
            if (DeleteConfirm.Show(YmdDash(acYmd) + " 일자 재고 확정 자료를 삭제하시겠습니까?",
                                   Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
            if (!PassMagamGate(acYmd)) return;

            try
            {
                using var cn = DbHelper.GetMainConnection();
                using var tx = cn.BeginTransaction();
                // Deletes every WJ190 row for the business unit and date, across all centers.
                cn.Execute("DELETE FROM WJ190 WHERE saup_190=@SAUP AND ymd_190=@Y",
                    new { SAUP = AppGlobals.SaupCd, Y = acYmd }, tx);
                // Resets only easilsa_310 for that date; boxsilsa_310 is left as it is.
                cn.Execute("UPDATE WJ310 SET easilsa_310=0, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                           " WHERE saup_310=@SAUP AND ymd_310=@Y",
                    new { SAUP = AppGlobals.SaupCd, Y = acYmd, U = AppGlobals.EmpCd }, tx);
                // The delete and the reset commit together.
                tx.Commit();
                SaveLog(cn, "재고확정삭제", acYmd, "", 0);
                MessageBox.Show(YmdDash(acYmd) + " 일자 재고 확정 자료 삭제되었습니다.", Text);
                lblStatus.Text = "  재고 확정 삭제 완료";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDNTT1800.ConfirmDel", ex);
                MessageBox.Show("확정삭제 오류: " + ex.Message, Text);
            }
        }

        // ============================================================
        // (G) 그리드
        // ============================================================
        // 더블클릭 — VB dgvKumChk_DblClick : "삭제" 행 토글(첫열) + 전경색 전환.
        // 편집칸(박스실사/낱개실사/참고사항)에서는 미동작 — 해당 칸 편집 시 삭제 표시가 바뀌는 문제 방지.
        private void dgv_CellDoubleClick(object? sender, DataGridViewCellEventArgs e)
        {
            // A double-click on the header row (index -1) is ignored.
            if (e.RowIndex < 0) return;
            // Double-clicks on the editable cells 8, 9 and 12 only start editing and do not toggle
            // the mark.
            if (e.ColumnIndex == 8 || e.ColumnIndex == 9 || e.ColumnIndex == 12) return; // 박스실사/낱개실사/참고사항
            var row = dgv.Rows[e.RowIndex];
            if (row.IsNewRow) return;
            // The mark is the text "삭제" in cell 0, which ProSaveAll checks to skip the row.
            bool mark = Convert.ToString(row.Cells[0].Value ?? "").Trim() == "삭제";
            row.Cells[0].Value = mark ? "" : "삭제";
            // A marked row turns red and an unmarked one returns to black; nothing is written
            // until F8.
            row.DefaultCellStyle.ForeColor = mark ? Color.Black : Color.Red;
        }

        // 보정칸(박스실사/낱개실사) 편집 후 부족수량·실사총수량만 재계산 — 수량/품번은 편집 불가
        private void dgv_CellEndEdit(object? sender, DataGridViewCellEventArgs e)
        {
            // Ignores events raised by this method's own writes and any header-row index.
            if (_gridSyncing || e.RowIndex < 0) return;
            int ri = e.RowIndex;
            // The recompute is queued so it runs after the grid finishes committing the edit; the
            // row index is captured for the queued action.
            BeginInvoke(new Action(() =>
            {
                // The row count is checked again because a search or delete may have cleared the
                // grid before the queued action runs.
                if (_gridSyncing || ri >= dgv.Rows.Count) return;
                _gridSyncing = true;
                try
                {
                    var row = dgv.Rows[ri];
                    if (row.IsNewRow) return;
                    // Raw cell values are used here without NormQty; ProSaveAll normalizes them
                    // when saving.
                    decimal hBox = ParseN(row.Cells[6].Value), hEa = ParseN(row.Cells[7].Value);
                    decimal sBox = ParseN(row.Cells[8].Value), sEa = ParseN(row.Cells[9].Value);
                    // Shortage is current minus counted, matching the convention used when rows
                    // are loaded.
                    row.Cells[10].Value = FmtN(hBox - sBox); // 박스부족
                    row.Cells[11].Value = FmtN(hEa - sEa);   // 낱개부족
                    UpdRowTot(row);                          // 실사총수량
                    // Edits only change the grid; they are written when F8 runs ProSaveAll.
                    lblStatus.Text = "  수정됨 — 저장(F8)으로 반영하세요";
                }
                finally { _gridSyncing = false; }
            }));
        }

        // ============================================================
        // 툴바
        // ============================================================
        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
        /// <summary>
        /// The toolbar buttons call the same methods as the function keys in ProcessCmdKey.
        /// </summary>
        private void btnSave_Click(object? sender, EventArgs e) => DoSave();
        private void btnDelete_Click(object? sender, EventArgs e) => DoDelete();
        /// <summary>
        /// Print and Excel receive the same title and BuildCond text as F9 and F10.
        /// </summary>
        private void btnPrint_Click(object? sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "재고실사등록", BuildCond());
        private void btnExcel_Click(object? sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "재고실사등록", BuildCond());
        // 설정 버튼 — 프린터 설정
        private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        /// <summary>
        /// Closing runs FormClosed, which saves the bounds and removes the menu tab.
        /// </summary>
        private void btnClose_Click(object? sender, EventArgs e) => Close(); // VB btnProgEnd

        // ============================================================
        // 공통 유틸
        // ============================================================
        private string CurYmd()
        {
            // Short parts are left-padded with zeros, so month "3" becomes "03". Longer input is
            // not cut, and IsYmd8 then rejects the result because it is no longer 8 characters.
            string yy = ((txtYY.Text ?? "").Trim()).PadLeft(4, '0');
            string mm = ((txtMM.Text ?? "").Trim()).PadLeft(2, '0');
            string dd = ((txtDD.Text ?? "").Trim()).PadLeft(2, '0');
            return yy + mm + dd;
        }

        /// <summary>
        /// Accepts only exactly eight digits that form a real calendar date; day 31 in a 30-day
        /// month fails, as do separators.
        /// </summary>
        private static bool IsYmd8(string s) =>
            DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

        private static string YmdDash(string s)
        {
            // Anything not 8 characters long is returned unchanged.
            if (s.Length != 8) return s;
            // Drops the first two year digits, giving yy-MM-dd.
            return s.Substring(2, 2) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2);
        }

        /// <summary>
        /// Shows thousands separators and up to two decimals, dropping trailing zeros. For example,
        /// 1234.5 gives "1,234.5", 1234.567 gives "1,234.57" and 0 gives "0".
        /// </summary>
        private static string FmtN(decimal v) => v.ToString("#,##0.##");

        /// <summary>
        /// Accepts cell values and text alike. null, DBNull and unparsable text all give 0, and
        /// "1,234" gives 1234.
        /// </summary>
        private static decimal ParseN(object? v)
        {
            if (v == null || v == DBNull.Value) return 0;
            // Commas are stripped before parsing, so values that FmtN formatted parse back to the
            // same number.
            return decimal.TryParse(v.ToString()!.Replace(",", "").Trim(), out decimal d) ? d : 0;
        }

        // 한글 2바이트 기준 최대 바이트 수로 잘라내기 (VB GetFixedString)
        private static string SafeText(string s, int maxBytes)
        {
            // Walks the string and keeps the longest prefix that fits the byte budget.
            s ??= "";
            int n = 0;
            var sb = new System.Text.StringBuilder();
            foreach (char c in s)
            {
                // Any character above code 127 counts as two bytes and ASCII as one. For example,
                // 30 Hangul characters (60 bytes) with a limit of 50 keep the first 25.
                int b = c > 127 ? 2 : 1;
                // Stops at the first character that would exceed the limit rather than skipping
                // it, so the result is always a prefix.
                if (n + b > maxBytes) break;
                sb.Append(c);
                n += b;
            }
            return sb.ToString();
        }

        private string BuildCond()
        {
            // Built from the raw box text, so it shows exactly what the user typed.
            string cond = $"실사일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
            string cen = (cboCenterCd.Text ?? "").Trim();
            // Center and lot appear only when they have text, while the slip number is always
            // added, even when empty.
            if (cen.Length > 0) cond += "    물류센터 : " + cen;
            string lot = (cboLotCd.Text ?? "").Trim();
            if (lot.Length > 0) cond += "    위치 : " + lot;
            cond += "    전표 : " + (cboJunNo.Text ?? "").Trim();
            return cond;
        }

        // ============================================================
        // 창 상태 저장/복원
        // ============================================================
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it; a null result or any exception means
                // the bounds are not saved.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                // Each value is stored as a DWORD, which RestoreSettings converts back with
                // Conversions.ToInteger.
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
                // OpenSubKey only reads. If the key is absent, the designer size of 1480×820
                // stays.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Left and top are kept at 0 or above, and width and height at least MinimumSize.
                // Missing values fall back to 40, 40, 1480 and 820, and a conversion error leaves
                // the bounds unchanged.
                SetBounds(
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)), 0),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_TOP", 40)), 0),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1480)), MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 820)), MinimumSize.Height));
            }
            catch { }
        }

        // ============================================================
        // 조회 결과 행
        // ============================================================
        private class SilsaRow
        {
            /// <summary>
            /// Dapper fills these properties by matching the SQL aliases, so renaming a property or
            /// alias breaks the mapping. ProSearch fills every field, while ProCurJaego fills only
            /// the four quantity fields and leaves the rest null.
            /// </summary>
            public string? jpcd { get; set; }
            public string? jpnm { get; set; }
            public string? unit { get; set; }
            public string? danwi { get; set; }
            public decimal? cnt { get; set; }
            public decimal? hunbox { get; set; }
            public decimal? hunea { get; set; }
            public decimal? silsabox { get; set; }
            public decimal? silsaea { get; set; }
            public string? memo { get; set; }
        }

        /// <summary>
        /// Result row of the FillFromTT310 query; ibsu carries the product's pack size and hunea
        /// the summed each stock.
        /// </summary>
        private class TtRow
        {
            public string? jpcd { get; set; }
            public string? jpnm { get; set; }
            public string? unit { get; set; }
            public string? danwi { get; set; }
            public decimal? ibsu { get; set; }
            public decimal? hunea { get; set; }
        }

        /// <summary>
        /// One row per date, center and product from the month query in btnConfirm_Click; silea is
        /// already converted to each.
        /// </summary>
        private class ConfirmRow
        {
            public string? ymd { get; set; }
            public string? center { get; set; }
            public string? jpcd { get; set; }
            public decimal? cnt { get; set; }
            public decimal? silea { get; set; }
        }

        /// <summary>
        /// Result of ProCurJaego with public fields. Loaded is set only when a WJ190 row was found,
        /// and DoJpSearch then shows its notice.
        /// </summary>
        private class CurJaegoResult
        {
            /// <summary>
            /// Each Bu field is the Hun field minus the matching Sil field.
            /// </summary>
            public decimal HunBox, HunEa, SilBox, SilEa, BuBox, BuEa;
            public bool Loaded;
        }

        // 툴바 어두운 배경 렌더러
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Passes the custom color table below to the professional renderer used for the
            /// toolbar.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }

        /// <summary>
        /// The gradient stops and the border all return one color, so the toolbar draws as a single
        /// flat band.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            private static readonly Color _bg = Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientBegin => _bg;
            public override Color ToolStripGradientMiddle => _bg;
            public override Color ToolStripGradientEnd => _bg;
            public override Color ToolStripBorder => _bg;
        }

        // ============================================================
        // 컨트롤
        // ============================================================
        private System.ComponentModel.IContainer? components = null;
        /// <summary>
        /// A plain field with no wiring property; its KeyDown handler is added directly in
        /// InitializeComponent_Impl.
        /// </summary>
        private TextBox txtSilTot = null!;
        private ToolStrip _tsMain = null!;
        private ToolStripButton _btnSave = null!;
        private ToolStripButton _btnDelete = null!;
        private ToolStripButton _btnSearch = null!;
        private ToolStripButton _btnPrint = null!;
        private ToolStripButton _btnExcel = null!;
        private ToolStripButton _btnPrintSetup = null!;
        private ToolStripButton _btnClose = null!;
        private Panel pnlSearch = null!;
        private TextBox _txtYY = null!;
        private TextBox _txtMM = null!;
        private TextBox _txtDD = null!;
        private Button _btnCal = null!;
        private ComboBox _cboCenterCd = null!;
        private ComboBox _cboLotCd = null!;
        private ComboBox _cboJunNo = null!;
        private Button _btnSilsaJun = null!;
        private TextBox _txtJpNm = null!;
        private Label lblJpCd = null!;
        private TextBox txtUnit = null!;
        private TextBox txtDanwi = null!;
        private TextBox txtCnt = null!;
        private TextBox txtHBox = null!;
        private TextBox txtHEa = null!;
        private TextBox _txtSilBox = null!;
        private TextBox _txtSilEa = null!;
        private TextBox txtBuBox = null!;
        private TextBox txtBuEa = null!;
        private TextBox _txtMemo = null!;
        private Button _btnDelJp = null!;
        private Button _btnConfirm = null!;
        private Button _btnConfirmDel = null!;
        private DataGridView _dgv = null!;
        private StatusStrip stBar = null!;
        private ToolStripStatusLabel lblStatus = null!;

        // ---- ComponentModel 스타일 접근자 (이벤트 연결 포함 — 본 파일 내 InitializeComponent_Impl 이 사용) ----
        private ToolStrip tsMain { get => _tsMain; set => _tsMain = value; }
        /// <summary>
        /// Each wiring property removes the handler from the old control and adds it to the new
        /// one. So assigning a new control in InitializeComponent_Impl is enough to hook its event,
        /// and reassigning never leaves a double subscription.
        /// </summary>
        private ToolStripButton btnSave { get => _btnSave; set { if (_btnSave != null) _btnSave.Click -= btnSave_Click; _btnSave = value; if (_btnSave != null) _btnSave.Click += btnSave_Click; } }
        private ToolStripButton btnDelete { get => _btnDelete; set { if (_btnDelete != null) _btnDelete.Click -= btnDelete_Click; _btnDelete = value; if (_btnDelete != null) _btnDelete.Click += btnDelete_Click; } }
        private ToolStripButton btnSearch { get => _btnSearch; set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; } }
        private ToolStripButton btnPrint { get => _btnPrint; set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; } }
        private ToolStripButton btnExcel { get => _btnExcel; set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; } }
        private ToolStripButton btnPrintSetup { get => _btnPrintSetup; set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; } }
        private ToolStripButton btnClose { get => _btnClose; set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; } }
        /// <summary>
        /// All three date boxes share ymd_KeyDown, which tells them apart by sender.
        /// </summary>
        private TextBox txtYY { get => _txtYY; set { if (_txtYY != null) { _txtYY.KeyDown -= ymd_KeyDown; } _txtYY = value; if (_txtYY != null) { _txtYY.KeyDown += ymd_KeyDown; } } }
        private TextBox txtMM { get => _txtMM; set { if (_txtMM != null) { _txtMM.KeyDown -= ymd_KeyDown; } _txtMM = value; if (_txtMM != null) { _txtMM.KeyDown += ymd_KeyDown; } } }
        private TextBox txtDD { get => _txtDD; set { if (_txtDD != null) { _txtDD.KeyDown -= ymd_KeyDown; } _txtDD = value; if (_txtDD != null) { _txtDD.KeyDown += ymd_KeyDown; } } }
        private Button btnCal { get => _btnCal; set { if (_btnCal != null) _btnCal.Click -= btnCal_Click; _btnCal = value; if (_btnCal != null) _btnCal.Click += btnCal_Click; } }
        private ComboBox cboCenterCd { get => _cboCenterCd; set { if (_cboCenterCd != null) _cboCenterCd.SelectedIndexChanged -= cboCenterCd_SelectedIndexChanged; _cboCenterCd = value; if (_cboCenterCd != null) _cboCenterCd.SelectedIndexChanged += cboCenterCd_SelectedIndexChanged; } }
        private ComboBox cboLotCd { get => _cboLotCd; set { if (_cboLotCd != null) _cboLotCd.SelectedIndexChanged -= cboLotCd_SelectedIndexChanged; _cboLotCd = value; if (_cboLotCd != null) _cboLotCd.SelectedIndexChanged += cboLotCd_SelectedIndexChanged; } }
        /// <summary>
        /// The slip combo hooks both selection-driven search and Enter-driven search.
        /// </summary>
        private ComboBox cboJunNo { get => _cboJunNo; set { if (_cboJunNo != null) { _cboJunNo.SelectedIndexChanged -= cboJunNo_SelectedIndexChanged; _cboJunNo.KeyDown -= cboJunNo_KeyDown; } _cboJunNo = value; if (_cboJunNo != null) { _cboJunNo.SelectedIndexChanged += cboJunNo_SelectedIndexChanged; _cboJunNo.KeyDown += cboJunNo_KeyDown; } } }
        private Button btnSilsaJun { get => _btnSilsaJun; set { if (_btnSilsaJun != null) _btnSilsaJun.Click -= btnSilsaJun_Click; _btnSilsaJun = value; if (_btnSilsaJun != null) _btnSilsaJun.Click += btnSilsaJun_Click; } }
        private TextBox txtJpNm { get => _txtJpNm; set { if (_txtJpNm != null) _txtJpNm.KeyDown -= txtJpNm_KeyDown; _txtJpNm = value; if (_txtJpNm != null) _txtJpNm.KeyDown += txtJpNm_KeyDown; } }
        private TextBox txtSilBox { get => _txtSilBox; set { if (_txtSilBox != null) _txtSilBox.KeyDown -= txtSilBox_KeyDown; _txtSilBox = value; if (_txtSilBox != null) _txtSilBox.KeyDown += txtSilBox_KeyDown; } }
        private TextBox txtSilEa { get => _txtSilEa; set { if (_txtSilEa != null) _txtSilEa.KeyDown -= txtSilEa_KeyDown; _txtSilEa = value; if (_txtSilEa != null) _txtSilEa.KeyDown += txtSilEa_KeyDown; } }
        private TextBox txtMemo { get => _txtMemo; set { if (_txtMemo != null) _txtMemo.KeyDown -= txtMemo_KeyDown; _txtMemo = value; if (_txtMemo != null) _txtMemo.KeyDown += txtMemo_KeyDown; } }
        private Button btnDelJp { get => _btnDelJp; set { if (_btnDelJp != null) _btnDelJp.Click -= btnDelJp_Click; _btnDelJp = value; if (_btnDelJp != null) _btnDelJp.Click += btnDelJp_Click; } }
        private Button btnConfirm { get => _btnConfirm; set { if (_btnConfirm != null) _btnConfirm.Click -= btnConfirm_Click; _btnConfirm = value; if (_btnConfirm != null) _btnConfirm.Click += btnConfirm_Click; } }
        private Button btnConfirmDel { get => _btnConfirmDel; set { if (_btnConfirmDel != null) _btnConfirmDel.Click -= btnConfirmDel_Click; _btnConfirmDel = value; if (_btnConfirmDel != null) _btnConfirmDel.Click += btnConfirmDel_Click; } }
        /// <summary>
        /// The grid wires both the double-click delete mark and the post-edit recompute.
        /// </summary>
        private DataGridView dgv { get => _dgv; set { if (_dgv != null) { _dgv.CellDoubleClick -= dgv_CellDoubleClick; _dgv.CellEndEdit -= dgv_CellEndEdit; } _dgv = value; if (_dgv != null) { _dgv.CellDoubleClick += dgv_CellDoubleClick; _dgv.CellEndEdit += dgv_CellEndEdit; } } }

        /// <summary>
        /// Disposes the components container when there is one, then always calls the base Dispose
        /// through finally.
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
        /// Left empty; every control is created in InitializeComponent_Impl.
        /// </summary>
        private void InitializeComponent()
        {
        }

        // ============================================================
        // UI 코드 구성
        // ============================================================
        private void InitializeComponent_Impl()
        {
            // Every assignment through a wiring property also hooks that control's event handler.
            tsMain = new ToolStrip();
            btnSave = new ToolStripButton();
            btnDelete = new ToolStripButton();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            txtDD = new TextBox();
            btnCal = new Button();
            cboCenterCd = new ComboBox();
            cboLotCd = new ComboBox();
            cboJunNo = new ComboBox();
            btnSilsaJun = new Button();
            txtJpNm = new TextBox();
            lblJpCd = new Label();
            txtUnit = new TextBox();
            txtDanwi = new TextBox();
            txtCnt = new TextBox();
            txtHBox = new TextBox();
            txtHEa = new TextBox();
            txtSilBox = new TextBox();
            txtSilEa = new TextBox();
            txtBuBox = new TextBox();
            txtBuEa = new TextBox();
            txtMemo = new TextBox();
            btnDelJp = new Button();
            btnConfirm = new Button();
            btnConfirmDel = new Button();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            // Layout is suspended until ResumeLayout and PerformLayout at the end, so the control
            // batches are laid out once.
            SuspendLayout();

            Text = "재고실사등록";
            Tag = "FRMDNTT1800";
            BackColor = Color.FromArgb(240, 242, 248);
            // No automatic scaling, so every pixel coordinate below is used as written.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1380, 720);
            // Lets the form see key presses before the focused control.
            KeyPreview = true;
            Size = new Size(1480, 820);

            // 툴바
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // The custom renderer keeps the toolbar one flat color regardless of the system theme.
            tsMain.Renderer = new DarkRenderer();
            // Each button gets a 20×20 white letter icon drawn by Ic; the tint colors come from
            // the third argument.
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
            SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(190, 30, 30));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            // The separators group search, save and delete apart from the output buttons and from
            // settings and close.
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, btnSave, btnDelete, new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose
            });

            // 1번째 행 — 실사일 / 물류센터 / 위치 / 전표
            pnlSearch.Dock = DockStyle.Top;
            // The 96 px panel holds both rows: the filter row near the top and the entry row at
            // ROW2_HY and ROW2_VY.
            pnlSearch.Height = 96;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;
            // One header spans all three date boxes and the calendar button (x 2 to 154).
            AddHdr(pnlSearch, "실사일", 2, 1, 152);
            StyleNum(txtYY, 2, 48, 23);
            txtYY.TextAlign = HorizontalAlignment.Center;
            StyleNum(txtMM, 50, 34, 23);
            txtMM.TextAlign = HorizontalAlignment.Center;
            StyleNum(txtDD, 84, 34, 23);
            txtDD.TextAlign = HorizontalAlignment.Center;
            btnCal.SetBounds(120, 23, 34, 24);
            btnCal.Text = "📅";
            btnCal.Font = new Font("Segoe UI Symbol", 10f);
            btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.BackColor = Color.FromArgb(60, 80, 120);
            btnCal.ForeColor = Color.White;
            btnCal.Cursor = Cursors.Hand;
            // The calendar button is skipped by Tab, so tabbing goes from the day box to the
            // center combo.
            btnCal.TabStop = false;
            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal });

            AddHdr(pnlSearch, "물류센터", 154, 1, 180);
            StyleCbo(cboCenterCd, 154, 180, 23);
            AddHdr(pnlSearch, "위치", 334, 1, 180);
            StyleCbo(cboLotCd, 334, 180, 23);
            AddHdr(pnlSearch, "전표", 514, 1, 80);
            // Only the slip combo is editable, so a slip number can be typed; the center and lot
            // combos allow list picks only.
            StyleCbo(cboJunNo, 514, 80, 23, true);
            btnSilsaJun.SetBounds(598, 23, 80, 24);
            btnSilsaJun.Text = "실사전표";
            btnSilsaJun.FlatStyle = FlatStyle.Flat;
            btnSilsaJun.BackColor = Color.FromArgb(80, 100, 140);
            btnSilsaJun.ForeColor = Color.White;
            pnlSearch.Controls.AddRange(new Control[] { cboCenterCd, cboLotCd, cboJunNo, btnSilsaJun });

            // The confirm and unconfirm buttons sit at the far right of the filter row.
            btnConfirm.SetBounds(1048, 23, 100, 24);
            btnConfirm.Text = "재고확정";
            btnConfirm.FlatStyle = FlatStyle.Flat;
            btnConfirm.BackColor = Color.FromArgb(0, 110, 90);
            btnConfirm.ForeColor = Color.White;
            btnConfirm.Font = new Font("굴림", 9f, FontStyle.Bold);
            btnConfirmDel.SetBounds(1152, 23, 110, 24);
            btnConfirmDel.Text = "재고확정삭제";
            btnConfirmDel.FlatStyle = FlatStyle.Flat;
            btnConfirmDel.BackColor = Color.FromArgb(150, 60, 40);
            btnConfirmDel.ForeColor = Color.White;
            btnConfirmDel.Font = new Font("굴림", 9f, FontStyle.Bold);
            pnlSearch.Controls.AddRange(new Control[] { btnConfirm, btnConfirmDel });

            // 2번째 행 — 상품 입력
            txtSilTot = new TextBox();
            // This is the only entry control whose key handler is attached directly instead of
            // through a property setter.
            txtSilTot.KeyDown += txtSilTot_KeyDown;
            // The x values of 2 are placeholders; SlotLayout.Apply below sets the real left
            // positions.
            StyleTb(txtJpNm, 2, 150, ROW2_VY);
            txtJpNm.ImeMode = ImeMode.Hangul;
            lblJpCd.SetBounds(2, ROW2_VY, 70, 24);
            lblJpCd.BorderStyle = BorderStyle.FixedSingle;
            lblJpCd.BackColor = Color.FromArgb(245, 247, 252);
            lblJpCd.TextAlign = ContentAlignment.MiddleCenter;
            // Read-only boxes are also removed from the tab order, so Tab moves only among the
            // name, counted, total and memo inputs.
            StyleMoneyTb(txtUnit, 2, 80, ROW2_VY);
            txtUnit.TextAlign = HorizontalAlignment.Left;
            StyleMoneyTb(txtDanwi, 2, 44, ROW2_VY);
            StyleMoneyTb(txtCnt, 2, 44, ROW2_VY);
            StyleMoneyTb(txtHBox, 2, 56, ROW2_VY);
            StyleMoneyTb(txtHEa, 2, 56, ROW2_VY);
            StyleNum(txtSilBox, 2, 56, ROW2_VY);
            StyleNum(txtSilEa, 2, 56, ROW2_VY);
            StyleNum(txtSilTot, 2, 64, ROW2_VY);
            StyleMoneyTb(txtBuBox, 2, 56, ROW2_VY);
            StyleMoneyTb(txtBuEa, 2, 56, ROW2_VY);
            StyleTb(txtMemo, 2, 110, ROW2_VY);
            txtMemo.ImeMode = ImeMode.Hangul;

            // The product header is kept in a field so SpanHdr can stretch it over lblJpCd.
            _hdJepum = AddHdr(pnlSearch, "상품", 2, ROW2_HY, 150);
            _itemSlots.Add(new LayoutSlot(_hdJepum, txtJpNm, 150, 3f));
            // lblJpCd's slot has no header of its own; the product header is widened over it
            // instead.
            _itemSlots.Add(new LayoutSlot(null, lblJpCd, 70, 0f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "규격", 2, ROW2_HY, 80), txtUnit, 80, 1f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "단위", 2, ROW2_HY, 44), txtDanwi, 44, 0f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "입수", 2, ROW2_HY, 44), txtCnt, 44, 0f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "현박스", 2, ROW2_HY, 56), txtHBox, 56, 0.5f));
            _hdHEa = AddHdr(pnlSearch, "현낱개", 2, ROW2_HY, 56);
            _itemSlots.Add(new LayoutSlot(_hdHEa, txtHEa, 56, 0.5f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "실박스", 2, ROW2_HY, 56), txtSilBox, 56, 0.5f));
            _hdSilEa = AddHdr(pnlSearch, "실낱개", 2, ROW2_HY, 56);
            _itemSlots.Add(new LayoutSlot(_hdSilEa, txtSilEa, 56, 0.5f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "실총수량", 2, ROW2_HY, 64), txtSilTot, 64, 0.5f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "박스부족", 2, ROW2_HY, 56), txtBuBox, 56, 0.5f));
            _hdBuEa = AddHdr(pnlSearch, "낱개부족", 2, ROW2_HY, 56);
            _itemSlots.Add(new LayoutSlot(_hdBuEa, txtBuEa, 56, 0.5f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "참고사항", 2, ROW2_HY, 110), txtMemo, 110, 2f));
            // First layout with every slot visible; ApplyQtyRule lays them out again during
            // Form_Load once the rule is known.
            SlotLayout.Apply(_itemSlots, 2, ROW2_RIGHT, ROW2_HY, ROW2_VY, 22, 24);
            SpanHdr(_hdJepum, lblJpCd);

            // The product-delete button sits just right of ROW2_RIGHT, so slot reflow never covers
            // it.
            btnDelJp.SetBounds(1182, ROW2_VY, 80, 24);
            btnDelJp.Text = "상품삭제";
            btnDelJp.FlatStyle = FlatStyle.Flat;
            btnDelJp.BackColor = Color.FromArgb(150, 60, 40);
            btnDelJp.ForeColor = Color.White;
            btnDelJp.Font = new Font("굴림", 9f, FontStyle.Bold);
            pnlSearch.Controls.AddRange(new Control[]
            {
                txtJpNm, lblJpCd, txtUnit, txtDanwi, txtCnt, txtHBox, txtHEa,
                txtSilBox, txtSilEa, txtSilTot, txtBuBox, txtBuEa, txtMemo, btnDelJp
            });

            // 그리드
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;
            // The order of these 14 columns fixes the cell indexes used everywhere: 0 mark, 5 pack
            // size, 6–11 quantity pairs, 12 memo, 13 total. The header texts are also what
            // ApplyGridGroupHeader matches on.
            dgv.Columns.Add(NewCol("", 40, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품번", 75, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 250, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 95, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 48, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("입수", 52, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스현재", 72, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개현재", 72, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스실사", 72, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개실사", 72, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스부족", 72, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개부족", 72, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("참고사항", 150, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("실사총수량", 84, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is turned off because ProSaveAll assigns seq from row position; all columns
            // start read-only.
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.ReadOnly = true;
            }
            // 편집 가능 칸: 박스실사 / 낱개실사 / 참고사항
            foreach (int i in new[] { 8, 9, 12 })
            {
                // Only counted boxes, counted each and memo become editable, and they get a white
                // background to show it.
                dgv.Columns[i].ReadOnly = false;
                dgv.Columns[i].DefaultCellStyle.BackColor = Color.White;
            }
            // The grid-level flag must be false for the per-column ReadOnly settings to take
            // effect.
            dgv.ReadOnly = false;

            // 상태표시줄
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // The fill control is added first; WinForms docks the last-added control first, so the
            // toolbar, panel and status bar take their edges before the grid fills the rest.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            // Attaches the shared date-input helper to the three date boxes.
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            // Resumes layout without an immediate pass, then PerformLayout applies the whole
            // layout once.
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The label width is the measured text width plus 14 px, at a fixed height of 20.
        /// </summary>
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var l = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
            };
            l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(l);
        }

        /// <summary>
        /// Fixed width at a height of 22. The label is returned so callers can keep it for
        /// relabeling or slot layout.
        /// </summary>
        private Label AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label
            {
                Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
            };
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
            return l;
        }

        /// <summary>
        /// A smaller label variant with an 8-point font: text width plus 12 px, 18 px high.
        /// </summary>
        private void AddMiniLbl(Control parent, string text, int x, int y)
        {
            var l = new Label
            {
                Text = text, Font = _miniFont, AutoSize = false,
                ForeColor = Color.FromArgb(90, 100, 120), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
            };
            l.SetBounds(x, y, TextRenderer.MeasureText(text, _miniFont).Width + 12, 18);
            parent.Controls.Add(l);
        }

        /// <summary>
        /// Every entry box is 24 px high, which is the input height given to SlotLayout.Apply.
        /// </summary>
        private static void StyleTb(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }

        /// <summary>
        /// Right-aligns numeric text on top of the base textbox style.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            StyleTb(tb, x, w, y);
            tb.TextAlign = HorizontalAlignment.Right;
        }

        /// <summary>
        /// A display-only numeric box: read-only, tinted and skipped by Tab.
        /// </summary>
        private static void StyleMoneyTb(TextBox tb, int x, int w, int y)
        {
            StyleNum(tb, x, w, y);
            tb.ReadOnly = true; tb.BackColor = Color.FromArgb(245, 247, 252); tb.TabStop = false;
        }

        /// <summary>
        /// DropDownList lets the user pick only from the list, and DropDown lets text be typed as
        /// well.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int w, int y, bool editable = false)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Because user-added rows are off, the grid never holds a placeholder row, and index
        /// Count-1 is always the last data row.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.Font = new Font("굴림", 10, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

            // Header visual styles are off so the custom header colors below show.
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hdr = g.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = Color.FromArgb(51, 68, 100);
            hdr.ForeColor = Color.White;
            hdr.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>
        /// Maps the three ContentAlignment values used here to grid alignments; any other value
        /// falls back to middle-left.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var dga = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) dga = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight) dga = DataGridViewContentAlignment.MiddleRight;
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text, Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = dga, ForeColor = Color.Black }
            };
        }

        /// <summary>
        /// Every toolbar button gets a fixed 104×32 size, with the icon on the left and the text on
        /// the right.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image? icon, Color bg)
        {
            b.Text = txt;
            b.AutoSize = false;
            b.Size = new Size(104, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        /// <summary>
        /// Draws a white letter centered on a 20×20 transparent bitmap. The graphics, font and
        /// format objects are disposed here, and the bitmap is handed to the button.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10, FontStyle.Bold);
            using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }
    }
}
