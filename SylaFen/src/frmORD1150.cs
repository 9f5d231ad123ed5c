/*
 * Windows Forms screen that takes a branch's stock lines through the headquarters order cycle. It
 * gathers not-yet-ordered lines (round 0) into the grid, saves them as an order round in the local
 * ORD1151/ORD115 tables, then confirms that round by writing sales slips into the headquarters
 * WJ120/WJ1201 tables and marking it as ordered. Grid rows come from the gather query, from a
 * saved round (ProSearch) or from the single-item entry row, and every path fills the quantity
 * cells through SetRowQty. The box or piece layout there depends on the QTY_SALE rule, which is
 * read once into _qtyRule. Gather, save and confirm each run CarGuard and CheckOrderMagam first;
 * CheckOrderMagam also sets the _ilMagam/_siMagam flags that the next gather query uses to drop
 * item groups. The chasu combo text is the round key shared by search, save, confirm and delete,
 * and _suppressChasu is raised around every change the form makes to it so the
 * SelectedIndexChanged handler does not reload the grid.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;

namespace SylaFen
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmORD1150 : Form
    {

        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER. SaveSettings writes the window position and
        /// size here and RestoreSettings reads them back.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmORD1150";
        /// <summary>
        /// Set only in Form_Shown. Until then Resize does not save bounds and a chasu combo change
        /// does not search, so the SetBounds in RestoreSettings and the combo fill in InitDefaults
        /// run without side effects.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Raised around code that rewrites cboChaSu items or text, so
        /// cboChaSu_SelectedIndexChanged skips its ProSearch while the form itself is changing the
        /// list or the text.
        /// </summary>
        private bool _suppressChasu = false;
        /// <summary>
        /// Set by CheckOrderMagam when the WJ960 magam flag is on. ProSearchOrder then leaves items
        /// of the 일일식품 order group out of the gather.
        /// </summary>
        private bool _ilMagam = false;
        /// <summary>
        /// Works like _ilMagam for the 시장사입 order group and is set from the sijang flag of the
        /// WJ960 row.
        /// </summary>
        private bool _siMagam = false;

        /// <summary>
        /// Column indexes of dgv. They must match the order of the Columns.Add calls in
        /// InitializeComponent_Impl and the order of the 20-value arrays passed to dgv.Rows.Add in
        /// AddLineToGrid, ProSearchOrder and ProSearch.
        /// </summary>
        private const int C_JPCD = 0;
        private const int C_BAR = 1;
        private const int C_JPNM = 2;
        private const int C_UNIT = 3;
        private const int C_DANWI = 4;
        private const int C_GUBUN = 5;
        private const int C_ODANWI = 6;
        private const int C_JUN = 7;
        private const int C_HUN = 8;
        private const int C_DANG = 9;
        private const int C_SO = 10;
        private const int C_OR = 11;
        private const int C_IBQTY = 12;
        private const int C_INYMD = 13;
        private const int C_VATGB = 14;
        private const int C_MEMO = 15;
        private const int C_LEAD = 16;
        private const int C_CNT = 17;
        private const int C_BOX = 18;   // 주문박스
        private const int C_EA = 19;    // 주문낱개

        // PDA 규칙 '1'(환산단위별 수납)이면 박스 열을 숨기고, 그 외에는 박스 열을 노출.
        private bool UseBox => _qtyRule != '1';

        // QTY_SALE 규칙으로 표시단위 결정 — 규칙 조회 실패 시 '3'
        private static char SafeQtyRule() { try { return AppSetting.QtyRuleOf("QTY_SALE", '3'); } catch { return '3'; } }
        /// <summary>
        /// Field initializers run before the constructor body, so this value is already set when
        /// InitializeComponent_Impl reads UseBox to lay out the entry row and the grid. It stays
        /// fixed for the life of the form.
        /// </summary>
        private readonly char _qtyRule = SafeQtyRule();
        /// <summary>
        /// Created here rather than in InitializeComponent_Impl. It is the piece-count entry that
        /// follows the box count in txtQty4, and it is shown only when UseBox is true.
        /// </summary>
        private readonly TextBox txtQtyEa = new();   // 런타임: 관리단위 BOX 샵일 때만 주문낱개칸
        /// <summary>
        /// Total number of grid columns, equal to C_EA + 1.
        /// </summary>
        private const int COL_CNT = 20;


        /// <summary>
        /// Pieces per box of the item picked by DoJepumSearch. AddLineToGrid uses it when it is
        /// above zero and otherwise reads the value through LoadCnt; ProNew resets it to zero after
        /// each line.
        /// </summary>
        private decimal _inCnt;

        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnGather;
        private ToolStripButton btnSaveOrder;
        private ToolStripButton btnConfirm;
        private ToolStripButton btnDelete;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtYY;
        private TextBox txtMM;
        private TextBox txtDD;
        private ComboBox cboChaSu;
        private TextBox txtHanKum;
        private TextBox txtJanGo;
        private TextBox txtJEPUM;
        private TextBox txtJpCd;
        private TextBox txtBar;
        private TextBox txtUNIT;
        private TextBox txtDANWI;
        private ComboBox cboGUBUN;
        private ComboBox cboDANWI;
        private TextBox txtQty0;
        private TextBox txtQty1;
        private TextBox txtQty2;
        private TextBox txtQty3;
        private TextBox txtQty4;
        private TextBox txtMemo;
        private TextBox txtLeadTime;
        private TextBox txtVatGb;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;


        /// <summary>
        /// Builds the controls, ties the credit-limit and balance boxes to WonInput and wires the
        /// form-level events. The other control events are wired inside InitializeComponent_Impl.
        /// </summary>
        public frmORD1150()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            WonInput.Attach(txtHanKum, txtJanGo);

            base.Load += Form_Load;
            base.Shown += Form_Shown;
            base.FormClosed += Form_FormClosed;
            base.Resize += Form_Resize;
            dgv.CellEndEdit += dgv_CellEndEdit;
        }

        // 행 수량 표시: 입수·주문박스·주문낱개·주문총수량
        //   EA 샵(박스칸 숨김): 총량을 낱개로, 박스는 0
        private void SetRowQty(DataGridViewRow gr, decimal box, decimal ea, decimal cnt)
        {
            // A per-box count below one is treated as one, so no row carries a zero or negative
            // pieces-per-box value into the total.
            if (cnt <= 0) cnt = 1;
            // In a piece-only shop the box column is hidden. Any box amount is folded into the
            // piece count through QtyRule.CalcTot and box is cleared, so the total below is
            // computed with zero boxes.
            if (!UseBox)
            {
                ea = QtyRule.CalcTot(box, ea, cnt);   // EA 규칙: 박스 자료도 총량에 반영
                box = 0.00M;
            }
            gr.Cells[C_CNT].Value = FmtN(cnt);
            // Zero box or piece counts show as blank cells. RowQty reads a blank back as 0 through
            // ParseN.
            gr.Cells[C_BOX].Value = box == 0.00M ? "" : FmtN(box);
            gr.Cells[C_EA].Value = ea == 0.00M ? "" : FmtN(ea);
            // The order-total cell is always recomputed from the box, piece and per-box values
            // just written, so C_OR stays consistent with the three cells beside it.
            gr.Cells[C_OR].Value = FmtN(QtyRule.CalcTot(box, ea, cnt));
        }

        // 주문총수량 → 박스·낱개 분할 (미주문 취합/주문전표 표시)
        private (decimal box, decimal ea) SplitTot(decimal tot, decimal cnt)
        {
            // Everything is returned as pieces when boxes are not used, when a box holds one piece
            // or less, or when the total is not positive. Otherwise whole boxes are split off: a
            // total of 25 with 12 per box gives 2 boxes and 1 piece.
            if (!UseBox || cnt <= 1.00M || tot <= 0.00M) return (0.00M, tot);
            decimal b = Math.Truncate(tot / cnt);
            return (b, tot - b * cnt);
        }

        /// <summary>
        /// Reads a grid row back into box, piece, per-box and total values, which is the reverse of
        /// what SetRowQty writes. ProSave and dgv_CellEndEdit depend on both methods agreeing on
        /// the cells.
        /// </summary>
        private (decimal box, decimal ea, decimal cnt, decimal tot) RowQty(DataGridViewRow gr)
        {
            decimal cnt = CellN(gr, C_CNT);
            if (cnt <= 0) cnt = 1;
            if (!UseBox)
            {
                // In a piece-only shop C_OR is the editable cell, so its value serves as both the
                // piece count and the total.
                decimal tot = CellN(gr, C_OR);   // 박스칸 숨김. cnt 는 조회 행 그대로 보존
                return (0.00M, tot, cnt, tot);
            }
            decimal box = CellN(gr, C_BOX);
            decimal ea = CellN(gr, C_EA);
            return (box, ea, cnt, QtyRule.CalcTot(box, ea, cnt));
        }

        // 박스·낱개 칸 값 변경 시 총수량 재계산 (BOX 샵 그리드 내 편집)
        private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Only box and piece cells in a box shop trigger a recount; in a piece-only shop the
            // edited C_OR cell is itself the total. Header cells report a negative row index and
            // are ignored.
            if (e.RowIndex < 0 || !UseBox || e.ColumnIndex != C_BOX && e.ColumnIndex != C_EA) return;
            var gr = dgv.Rows[e.RowIndex];
            if (gr.IsNewRow) return;
            // Passing the row through RowQty and SetRowQty also reformats the edited cell, so a
            // typed 1200 is shown as 1,200 and C_OR is updated.
            var q = RowQty(gr);
            SetRowQty(gr, q.box, q.ea, q.cnt);
        }

        // 품목 입수(cnt_020) 조회 — 없거나 0 이하면 1
        private decimal LoadCnt(string jpcd)
        {
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // A missing row yields null and falls back to 1. A stored value of zero or less
                // also becomes 1, and so does any query error in the catch below.
                decimal c = cn.ExecuteScalar<decimal?>("SELECT cnt_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }) ?? 1.00M;
                return c <= 0.00M ? 1.00M : c;
            }
            catch
            {
                return 1.00M;
            }
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Order matters: saved bounds are restored first, then the date fields and the chasu
            // list are set from today's date, then the headquarters credit figures are loaded.
            RestoreSettings();
            InitDefaults();
            LoadCredit();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            // Fonts are applied and _formShown is set only at this point, which turns on bound
            // saving on resize and searching on chasu change.
            AppFontManager.Apply(this);
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are saved only when the form is not minimized, so the stored size is the last
            // normal one.
            if (base.WindowState != FormWindowState.Minimized)
                SaveSettings();
            ((frmMain?)(this.MdiParent as frmMain))?.RemoveMenuTab("FRMORD1150");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Skipped before the form is shown, which keeps the SetBounds call in RestoreSettings
            // from writing back during Load. Also skipped while minimized.
            if (!_formShown || base.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Shortcuts are handled here before the focused control sees the key. Returning true
            // marks the key as used, so Escape closes the form even while a text box has focus.
            switch (keyData)
            {
                case Keys.F6:
                    ProSearch(); return true;
                case Keys.F11:
                    DoDelete(); return true;
                case Keys.F12:
                    AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape:
                    Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }


        private void InitDefaults()
        {
            // Runs from Form_Load before _formShown is set, so the chasu combo is filled here
            // without triggering a search.
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
            cboGUBUN.Items.Clear();
            cboGUBUN.Items.AddRange(new object[] { "주문", "반품" });
            cboGUBUN.SelectedIndex = 0;
            cboDANWI.Items.Clear();
            // The display unit list holds only EA. DoJepumSearch also forces EA, and ProSave
            // always writes EA as the unit.
            cboDANWI.Items.Add("EA");
            cboDANWI.SelectedIndex = 0;
            // Loads the rounds for today's date and proposes the next round number.
            LoadChasuList();
        }

        // --- 차량사업자 전용 프로그램 가드 ---
        private bool CarGuard()
        {
            // BonsaDb.CheckReady must pass before any car-business action runs.
            if (!BonsaDb.CheckReady(this, Text)) return false;
            // An empty IbGb blocks the action because ProSave passes it as the price grade to
            // LoadOrderEaGa and LoadOrderBoxGa, and DoJepumSearch passes it to the item search.
            if (BonsaDb.IbGb.Length == 0)
            {
                MessageBox.Show("회사정보 > 본사정보의 본사매입단가가 없습니다. 본사주문 단가를 정할 수 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        // 사원 정보 누락 안내 후 중단
        private bool CarErr(string what)
        {
            // The message names the missing employee field. The method returns false so it can end
            // a guard; DoJepumSearch calls it when the headquarters customer code is empty.
            MessageBox.Show("실행한 프로그램은 차량사업자용입니다.\r\n"
                             + "\r\n"
                             + "사원정보에 " + what + "가(이) 반드시 등록되어야 합니다.\r\n"
                             + "\r\n"
                             + "전산 관리자에게 문의해 주시기 바랍니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        private void LoadCredit()
        {
            // With no headquarters connection configured, both credit boxes stay empty.
            if (!BonsaDb.IsConfigured) return;
            string c = BonsaDb.CustCd;
            try
            {
                using var cn = BonsaDb.Open();
                // A customer without a WJ030 row shows a limit of 0.
                decimal kum = cn.ExecuteScalar<decimal?>("SELECT hankum_030 FROM WJ030 WHERE custcd_030=@C", new { C = c }) ?? 0.00M;
                txtHanKum.Text = WonInput.Fmt(kum);
                // 전일미지급 = 이번달 1일 ~ 어제
                string s = DateTime.Now.ToString("yyyyMM") + "00";
                string e = DateTime.Now.ToString("yyyyMMdd");
                decimal j = ScalarD(cn, "SELECT SUM(slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320)"+Environment.NewLine+"FROM WJ320 WHERE ymd_320>=@G AND ymd_320<@A AND custcd_320=@C", new { G = s, A = e, C = c });
                txtJanGo.Text = WonInput.Fmt(j);
            }
            catch (Exception ex) { ErrorLogger.Log("frmORD1150.LoadCredit", ex); }
        }

        // 주문일자의 차수 목록 + 다음 차수 표시
        private void LoadChasuList()
        {
            // Rounds are read from ORD1151 for this business site and date across all customers.
            // The combo text is then set to the highest round plus one, or 1 when none exist, so
            // saving without picking a listed round writes to that next number.
            string acym = CurAcYmd();
            _suppressChasu = true;
            try
            {
                cboChaSu.Items.Clear();
                // An invalid date leaves the list empty. The finally block still clears
                // _suppressChasu after this return.
                if (!IsYmd8(acym)) return;
                using var cn = DbHelper.GetMainConnection();
                foreach (int ch in cn.Query<int>("SELECT CAST(chasu_1151 AS int) FROM ORD1151 WHERE saup_1151=@SAUP AND ymd_1151=@Y GROUP BY chasu_1151 ORDER BY chasu_1151", new { SAUP = AppGlobals.SaupCd, Y = acym }))
                    cboChaSu.Items.Add(ch.ToString());
                int mx = cn.ExecuteScalar<int?>("SELECT MAX(chasu_1151) FROM ORD1151 WHERE saup_1151=@SAUP AND ymd_1151=@Y", new { SAUP = AppGlobals.SaupCd, Y = acym }) ?? 0;
                cboChaSu.Text = (mx + 1).ToString();
            }
            catch (Exception ex) { ErrorLogger.Log("frmORD1150.LoadChasuList", ex); }
            finally { _suppressChasu = false; }
        }

        // 발주 마감 점검 (본사 WJ960)
        private bool CheckOrderMagam(bool checkDayMagam)
        {
            // Both flags are reset on every call so a cut-off seen for an earlier date does not
            // carry into the next gather.
            _ilMagam = false;
            _siMagam = false;
            string acym = CurAcYmd();
            // An invalid date skips the check and lets the action continue; the later steps then
            // report the bad date themselves.
            if (!IsYmd8(acym)) return true;
            try
            {
                using var cn = BonsaDb.Open();
                // A missing WJ960 row gives a default tuple of nulls, which counts as no cut-off.
                // The row is read for the headquarters site code, not the local one.
                var r = cn.QueryFirstOrDefault<(int? DayMagam, int? Magam, int? Sijang, string Cfg)>(
                    "SELECT daymagam_960, magam_960, sijang_960, sys_update FROM WJ960 WHERE saup_960=@SP AND ymd_960=@Y",
                    new { SP = BonsaDb.Saup, Y = acym });
                string cfg = (r.Cfg ?? "").Trim();
                // The day-level cut-off blocks only confirm, which passes true. Gather and save
                // pass false and only get the group warnings below.
                if (checkDayMagam && (r.DayMagam ?? 0) == 1)
                {
                    MessageBox.Show(cfg + " 발주 마감 되었습니다. 이시간 이후로 발주 할 수 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if ((r.Magam ?? 0) == 1)
                {
                    _ilMagam = true;
                    MessageBox.Show(cfg + " 시간 발주 마감 되었습니다. 이시간 이후로 주문한 일일식품은 발주 누락됩니다.", Text);
                }
                if ((r.Sijang ?? 0) == 1)
                {
                    _siMagam = true;
                    MessageBox.Show(cfg + " 시간 발주 마감 되었습니다. 이시간 이후로 주문한 시장사입품은 발주 누락됩니다.", Text);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmORD1150.CheckOrderMagam", ex); }
            return true;
        }


        private void btnSearch_Click(object sender, EventArgs e)
        {
            ProSearch();
        }

        private void btnGather_Click(object sender, EventArgs e)
        {
            if (!CarGuard()) return;
            // The cut-off check runs right before the gather so ProSearchOrder sees fresh
            // _ilMagam/_siMagam flags.
            if (!CheckOrderMagam(false)) return;
            if (MessageBox.Show("미주문 자료 취합 하겠습니까 ?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            _suppressChasu = true;
            // The round text is blanked so a later save parses round 0 and allocates a new round
            // number for the customer.
            cboChaSu.Text = "";
            _suppressChasu = false;
            ProSearchOrder();
        }

        private void btnSaveOrder_Click(object sender, EventArgs e)
        {
            if (!CarGuard()) return;
            // Save checks only the group cut-offs; the day-level cut-off is checked at confirm
            // time.
            if (!CheckOrderMagam(false)) return;
            if (MessageBox.Show("주문 저장 하겠습니까 ?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            ProSave();
        }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            if (!CarGuard()) return;
            // Passing true makes a set day-level cut-off stop the confirmation outright.
            if (!CheckOrderMagam(true)) return;
            if (MessageBox.Show("주문 확정 하겠습니까 ?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            ProSaveOrder();
        }

        private void btnDelete_Click(object sender, EventArgs e) => DoDelete();

        private void btnPrintSetup_Click(object sender, EventArgs e)
        {
            AppGlobals.ShowPrinterSetupDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void DoDelete()
        {
            // Both F11 and the toolbar button come here. Delete runs CarGuard but not the cut-off
            // check.
            if (!CarGuard()) return;
            if (DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProDelete();
        }

        // --- Enter 이동 ---
        private void txtYY_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
        }
        private void txtMM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; txtDD.Focus(); txtDD.SelectAll(); }
        }
        private void txtDD_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                // Pressing Enter in the day box reloads the rounds for the newly typed date before
                // moving to the round box.
                LoadChasuList();
                cboChaSu.Focus();
            }
        }
        private void cboChaSu_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                // Enter in the round box loads that round and moves on to item entry.
                ProSearch();
                txtJEPUM.Focus();
            }
        }
        private void cboChaSu_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Programmatic changes are skipped through _suppressChasu, and changes before
            // Form_Shown through _formShown.
            if (_formShown && !_suppressChasu) ProSearch();   // 차수 변경 시 주문내역 재조회
        }

        // --- 상품 검색 ---
        private void txtJEPUM_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    e.SuppressKeyPress = true; DoJepumSearch(txtJEPUM.Text); break;
                case Keys.F1:
                    // F1 is marked handled as well as suppressed so it does not go on to other
                    // handlers.
                    e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(txtJEPUM.Text); break;
            }
        }
        private void txtJpCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoJepumSearch(txtJpCd.Text); }
        }
        private void txtBar_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; DoJepumSearch(txtBar.Text); }
        }

        private void txtJEPUM_TextChanged(object sender, EventArgs e)
        {
            // Any edit of the name clears the code, so AddLineToGrid refuses a line until a search
            // fills the code again.
            txtJpCd.Text = "";
        }

        // 상품 검색 → 입력칸 채움 + 구매기간·현재고 조회
        private void DoJepumSearch(string kw)
        {
            // The item search needs a registered headquarters customer code; without one CarErr
            // explains and the search stops.
            if (BonsaDb.CustCd.Length == 0) { CarErr("본사주문코드"); return; }
            kw = (kw ?? "").Trim();
            if (kw.Length == 0) return;
            try
            {
                var r = JepumSearchHelper.Search(kw, "", "", "", "거래", BonsaDb.IbGb, this, false);
                // A null result means no item was chosen. The code is cleared and focus returns to
                // the name box with its text selected.
                if (r == null) { txtJpCd.Text = ""; txtJEPUM.Focus(); txtJEPUM.SelectAll(); return; }
                // The name is set before the code because changing txtJEPUM fires
                // txtJEPUM_TextChanged, which blanks txtJpCd. Setting the code afterwards keeps
                // it.
                txtJEPUM.Text = r.JpNm;
                txtJpCd.Text = r.JpCd;
                txtUNIT.Text = r.Unit;
                txtDANWI.Text = r.Danwi;
                txtBar.Text = r.EaBarcode;
                cboDANWI.Text = "EA";
                txtVatGb.Text = (r.VatGb ?? "").Trim();
                txtLeadTime.Text = LoadLeadTime(r.JpCd);
                // Current stock is filled in automatically into a read-only box, and it goes into
                // the 현재고 grid column when the line is added.
                txtQty1.Text = FmtN(LoadCurJaegoEa(r.JpCd));   // 현재고 자동표시
                // A per-box count of zero or less from the search result becomes 1.
                _inCnt = r.BoxCnt <= 0.00M ? 1.00M : r.BoxCnt;
                txtQty4.Focus();
                txtQty4.SelectAll();
            }
            catch (Exception ex) { ErrorLogger.Log("frmORD1150.DoJepumSearch", ex); }
        }

        // 현재고 — 표시 월 초부터 주문일자까지 WJ310 누적
        private decimal LoadCurJaegoEa(string jpcd)
        {
            try
            {
                // Day 00 of the shown month sorts before its first day, so the range runs from the
                // month start through the order date. SUBSTRING compares only the first 8
                // characters of ymd_310.
                string s = txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + "00";   // 표시 월의 시작
                string a = CurAcYmd();
                using var cn = DbHelper.GetMainConnection();
                return ScalarD(cn,
                    "SELECT SUM(eahun_310) FROM WJ310 WHERE saup_310=@SAUP AND SUBSTRING(ymd_310,1,8) BETWEEN @G AND @A AND jpcd_310=@J",
                    new { SAUP = AppGlobals.SaupCd, G = s, A = a, J = jpcd });
            }
            catch (Exception ex) { ErrorLogger.Log("frmORD1150.LoadCurJaegoEa", ex); return 0.00M; }
        }

        private string LoadLeadTime(string jpcd)
        {
            try
            {
                using var cn = DbHelper.GetMainConnection();
                // A missing item or null lead time gives an empty string, as does any error below.
                return (cn.ExecuteScalar<string>("SELECT leadtime_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }) ?? "").Trim();
            }
            catch
            {
                return "";
            }
        }

        private void cboGUBUN_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                // Only 반품 is kept as typed; any other text becomes 주문.
                if (cboGUBUN.Text.Trim() != "반품") cboGUBUN.Text = "주문";
                cboDANWI.Focus();
            }
        }
        private void cboDANWI_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; txtQty4.Focus(); txtQty4.SelectAll(); }
        }

        private void txtQty4_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            if (UseBox)
            {
                // In a box shop zero boxes are allowed because the piece count follows; only a
                // negative number is rejected here.
                if (NumOf(txtQty4) < 0.00M)
                { MessageBox.Show("마이너스 수량은 입력 할 수 없습니다.", Text); txtQty4.Focus(); txtQty4.SelectAll(); return; }
                // The line is not added yet; it is added from txtQtyEa_KeyDown after the piece
                // count is entered.
                txtQtyEa.Focus(); txtQtyEa.SelectAll();        // BOX 샵: 박스 → 주문낱개 → Enter 에서 추가
                return;
            }
            // EA 샵: 박스칸 숨김 — 주문총수량(입력칸 재사용) = 낱개. 0 불가 → 여기서 바로 추가
            if (NumOf(txtQty4) <= 0.00M)
            { MessageBox.Show("마이너스 수량은 입력 할 수 없습니다.", Text); txtQty4.Focus(); txtQty4.SelectAll(); return; }
            // In a piece-only shop the line is added as soon as a positive quantity is entered.
            AddLineToGrid();
            txtJEPUM.Focus();
        }

        private void txtQtyEa_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            // Both the box count from txtQty4 and the piece count are checked together.
            decimal b = NumOf(txtQty4), ea = NumOf(txtQtyEa);
            if (b < 0.00M || ea < 0.00M)
            { MessageBox.Show("마이너스 수량은 입력 할 수 없습니다.", Text); txtQtyEa.Focus(); txtQtyEa.SelectAll(); return; }
            // QtyRule.HasQty decides, under the current rule, whether the pair holds an order
            // quantity. On failure its message is shown and entry restarts at the box field.
            if (!QtyRule.HasQty(_qtyRule, b, ea, 0.00M))
            {
                MessageBox.Show(QtyRule.QtyRequiredMsg(_qtyRule), Text);
                txtQty4.Focus(); txtQty4.SelectAll();   // 첫 칸부터 다시 입력
                return;
            }
            AddLineToGrid();
            txtJEPUM.Focus();
        }

        private void txtMemo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the memo box adds the line directly, without the quantity checks done in
            // the quantity boxes.
            if (e.KeyCode == Keys.Return) { e.SuppressKeyPress = true; AddLineToGrid(); txtJEPUM.Focus(); }
        }

        private void AddLineToGrid()
        {
            // Without an item code no line is added, which happens when the name was edited after
            // the last search.
            if (txtJpCd.Text.Trim().Length == 0) { txtJEPUM.Focus(); return; }
            // Any VAT text other than 과세, including empty, is recorded as 면세.
            string vat = txtVatGb.Text.Trim() == "과세" ? "과세" : "면세";
            // Uses the per-box count from the search when set, otherwise reads it from the item
            // table.
            decimal cnt = _inCnt > 0.00M ? _inCnt : LoadCnt(txtJpCd.Text.Trim());
            // In a box shop 2 boxes and 3 pieces are passed as b=2, ea=3. In a piece-only shop a
            // quantity of 27 in txtQty4 is passed as b=0, ea=27.
            decimal b = UseBox ? NumOf(txtQty4) : 0.00M;   // BOX 샵: 주문박스 + 주문낱개 / EA 샵: 주문총수량(입력칸 재사용)=낱개, 박스 0
            decimal ea = UseBox ? NumOf(txtQtyEa) : NumOf(txtQty4);
            // Values follow the column order C_JPCD through C_EA; the quantity cells are left
            // blank here and filled by SetRowQty.
            int r = dgv.Rows.Add(new object[] {
                txtJpCd.Text.Trim(),        // jpcd
                txtBar.Text.Trim(),         // 바코드
                txtJEPUM.Text.Trim(),       // 품명
                txtUNIT.Text.Trim(),        // 규격
                txtDANWI.Text.Trim(),       // 관리단위
                cboGUBUN.Text.Trim(),       // 구분
                cboDANWI.Text.Trim(),       // 표시단위
                FmtN(NumOf(txtQty0)),       // 전월매출
                FmtN(NumOf(txtQty1)),       // 현재고
                FmtN(NumOf(txtQty2)),       // 당월매출
                FmtN(NumOf(txtQty3)),       // 소요량
                "",                         // 주문총수량 — SetRowQty
                "",                         // 입고량
                "",                         // 입고일
                vat,                        // 과세구분
                txtMemo.Text.Trim(),        // 참고사항
                txtLeadTime.Text.Trim(),    // 구매기간
                "",                         // 입수(cnt) — SetRowQty
                "",                         // 주문박스 — SetRowQty
                ""                          // 주문낱개 — SetRowQty
            });
            SetRowQty(dgv.Rows[r], b, ea, cnt);
            // The entry row is cleared so the next item starts with no code and no per-box count.
            ProNew();
        }

        private void ProNew()
        {
            // txtQtyEa is in the list although it is created outside InitializeComponent_Impl, so
            // the piece count is cleared too.
            foreach (TextBox t in new[] { txtJpCd, txtJEPUM, txtBar, txtUNIT, txtDANWI, txtQty0, txtQty1, txtQty2, txtQty3, txtQty4, txtQtyEa, txtMemo, txtLeadTime })
                t.Text = "";
            txtVatGb.Text = "";
            _inCnt = 0.00M;
        }

        // 미주문(차수 0) 자료 취합 → 그리드
        private void ProSearchOrder()
        {
            string acym = CurAcYmd();
            // The gather needs a real date because the query matches ymd_120 exactly.
            if (!IsYmd8(acym)) { MessageBox.Show("주문일자를 확인하세요.", Text); return; }
            string c = BonsaDb.CustCd;
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // Any rows already in the grid are dropped; the gathered lines replace them.
                dgv.Rows.Clear();
                // Sums every stock line of the date that has no round yet (chasu 0) and is not a
                // return, per item. Boxes are turned into pieces with the item's cnt_020, so 2
                // boxes of 12 plus 3 pieces gives 27. MAX(cnt_020) is used because cnt_020 is not
                // in the GROUP BY.
                string sql = "SELECT jpcd_120 AS jpcd, eabarcode_020 AS eabarcode, jpnm_020 AS jpnm, unit_020 AS unit,"+Environment.NewLine+
                    "       danwi_020 AS danwi, vat_020 AS vat, leadtime_020 AS leadtime, MAX(cnt_020) AS cnt,"+Environment.NewLine+
                    "       SUM(boxqty_120*cnt_020 + eaqty_120) AS eaqty"+Environment.NewLine+
                    "  FROM WJ120, WJ020"+Environment.NewLine+
                    " WHERE saup_120=@SAUP AND ymd_120=@Y AND jpcd_120=jpcd_020 AND chasu_120=0 AND gubun_120<>'반품' ";
                // The group filters use the flags set by the CheckOrderMagam call made just before
                // the gather.
                if (_ilMagam) sql += " AND orgb_020<>'일일식품' ";
                if (_siMagam) sql += " AND orgb_020<>'시장사입' ";
                sql += " GROUP BY jpcd_120, eabarcode_020, jpnm_020, unit_020, danwi_020, vat_020, leadtime_020 ORDER BY jpnm_020";
                using var cn = DbHelper.GetMainConnection();
                var list = cn.Query<GatherRow>(sql, new { SAUP = AppGlobals.SaupCd, Y = acym }).AsList();
                foreach (var r in list)
                {
                    decimal eaqty = r.eaqty ?? 0.00M;
                    string vat = (r.vat ?? "").Trim() == "과세" ? "과세" : "면세";
                    // The gathered piece total goes into the 소요량 column (C_SO); gubun is set to 주문
                    // and the display unit to EA.
                    int row = dgv.Rows.Add(new object[] {
                        (r.jpcd ?? "").Trim(), (r.eabarcode ?? "").Trim(), (r.jpnm ?? "").Trim(), (r.unit ?? "").Trim(),
                        (r.danwi ?? "").Trim(), "주문", "EA", "", "", "", FmtN(eaqty), "", "", "", vat, "", (r.leadtime ?? "").Trim(), "", "", ""   // 주문총수량/입수/박스/낱개 — SetRowQty
                    });
                    // A null or non-positive per-box count becomes 1 before splitting.
                    decimal cnt = r.cnt ?? 1.00M; if (cnt <= 0) cnt = 1.00M;   // NULL → 1
                    // A total of 27 with 12 per box becomes 2 boxes and 3 pieces in a box shop,
                    // and 27 pieces in a piece-only shop.
                    var sp = SplitTot(eaqty, cnt);   // PDA 규칙(BOX/EA) 따라 박스/낱개 분할
                    SetRowQty(dgv.Rows[row], sp.box, sp.ea, cnt);
                }
                // The status line tells the user that the gathered lines still have to be saved.
                lblStatus.Text = $"  미주문 자료 {list.Count:#,##0}건 취합 — 주문저장 하세요";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmORD1150.ProSearchOrder", ex);
                MessageBox.Show("취합 오류: " + ex.Message, Text);
            }
            finally
            {
                // Layout and cursor are restored in finally so a failed query does not leave the
                // grid suspended.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // 기본 조회 — 주문일자·차수의 주문내역(ORD115)
        private void ProSearch()
        {
            string acym = CurAcYmd();
            // An invalid date leaves the grid as it is.
            if (!IsYmd8(acym)) return;
            string cust = BonsaDb.CustCd;
            // Conversion.Val reads the leading number of the text, so an empty box gives round 0
            // and "3" gives round 3.
            int chasu = (int)Math.Round(Conversion.Val((cboChaSu.Text ?? "").Trim()));
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                using var cn = DbHelper.GetMainConnection();
                // Loads the saved ORD115 lines of this site, date, headquarters customer and
                // round. The display columns add the box and piece columns together, the unit
                // shows BOX when any boxes were ordered, and orbox/orea2 carry the raw stored
                // order counts for SetRowQty.
                var list = cn.Query<ViewRow>("SELECT jpcd_115 AS jpcd, eabarcode_020 AS barcode, jpnm_020 AS jpnm, unit_020 AS unit, danwi_020 AS danwi,"+Environment.NewLine+
                    "       gubun_115 AS gubun, CASE WHEN orbox_115<>0 THEN 'BOX' ELSE 'EA' END AS odanwi,"+Environment.NewLine+
                    "       (junbox_115+junea_115) AS junea, (hunbox_115+hunea_115) AS hunea,"+Environment.NewLine+
                    "       (dangbox_115+dangea_115) AS dangea, (sobox_115+soea_115) AS soea,"+Environment.NewLine+
                    "       (orbox_115+orea_115) AS orea, (boxqty_115+eaqty_115) AS ea,"+Environment.NewLine+
                    "       inymd_115 AS inymd, vat_020 AS vat, memo_115 AS memo, leadtime_020 AS leadtime,"+Environment.NewLine+
                    "       cnt_020 AS cnt, orbox_115 AS orbox, orea_115 AS orea2"+Environment.NewLine+
                    "  FROM ORD115, WJ020"+Environment.NewLine+
                    " WHERE saup_115=@SAUP AND ymd_115=@Y AND custcd_115=@C AND chasu_115=@Ch AND jpcd_115=jpcd_020"+Environment.NewLine+
                    " ORDER BY jpcd_115 ASC", new { SAUP = AppGlobals.SaupCd, Y = acym, C = cust, Ch = chasu }).AsList();
                foreach (var r in list)
                {
                    string vat = (r.vat ?? "").Trim() == "과세" ? "과세" : "면세";
                    int row = dgv.Rows.Add(new object[] {
                        (r.jpcd ?? "").Trim(), (r.barcode ?? "").Trim(), (r.jpnm ?? "").Trim(), (r.unit ?? "").Trim(),
                        (r.danwi ?? "").Trim(), (r.gubun ?? "").Trim(), (r.odanwi ?? "").Trim(),
                        FmtN(r.junea), FmtN(r.hunea), FmtN(r.dangea), FmtN(r.soea), "", FmtN(r.ea), (r.inymd ?? "").Trim(),
                        vat, (r.memo ?? "").Trim(), (r.leadtime ?? "").Trim(), "", "", ""   // 주문총수량/입수/박스/낱개 — SetRowQty
                    });
                    decimal cnt = r.cnt ?? 1.00M; if (cnt <= 0) cnt = 1.00M;
                    decimal box = r.orbox ?? 0.00M;
                    decimal ea = r.orea2 ?? 0.00M;
                    // A line saved with no boxes is re-split from its pieces, so 25 pieces at 12
                    // per box shows as 2 boxes and 1 piece in a box shop. Lines saved with boxes
                    // are shown as stored.
                    if (box == 0.00M)
                    {
                        var sp = SplitTot(ea, cnt);
                        box = sp.box;
                        ea = sp.ea;
                    }
                    SetRowQty(dgv.Rows[row], box, ea, cnt);
                }
                // An empty result clears the round text, so the next save allocates a new round
                // instead of writing into a round that has no lines.
                if (list.Count == 0)
                {
                    _suppressChasu = true;
                    cboChaSu.Text = "";
                    _suppressChasu = false;
                }
                lblStatus.Text = $"  조회 완료 — {list.Count:#,##0}건  /  차수 {chasu}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmORD1150.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // 이미 발주 확정(order_1151=1)된 차수인지
        private bool IsAlreadyOrdered(SqlConnection cn, string acymd, string cust, int chasu, SqlTransaction tx = null)
        {
            // A round with no header row gives null, which counts as not ordered. The optional
            // transaction lets the check run inside an open transaction.
            return (cn.ExecuteScalar<int?>("SELECT MAX(order_1151) FROM ORD1151 WHERE saup_1151=@SAUP AND ymd_1151=@Y AND custcd_1151=@C AND chasu_1151=@Ch", new { SAUP = AppGlobals.SaupCd, Y = acymd, C = cust, Ch = chasu }, tx) ?? 0) == 1;
        }

        // 지난 일자 수정 차단
        private bool PassDateGate(string acymd)
        {
            // Two listed employee codes skip the date gate entirely.
            string u = AppGlobals.EmpCd.Trim().ToUpper();
            if (u == "QUATAFEN" || u == "1000") return true;    // 허용 계정은 지난 일자도 수정 가능
            // For 8-digit yyyyMMdd strings, ordinal order is date order, so only dates before
            // today are refused and today itself passes.
            bool past = String.CompareOrdinal(acymd, DateTime.Now.ToString("yyyyMMdd")) < 0;
            if (past)
            {
                MessageBox.Show(YmdDash(acymd) + " 지난 일자는 수정 할 수 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtDD.Focus();
                return false;
            }
            return true;
        }

        private void ProSave()
        {
            // EndEdit commits a cell still being edited, so the save loop reads the value the user
            // just typed.
            dgv.EndEdit();
            string acymd = CurAcYmd();
            if (!IsYmd8(acymd)) { MessageBox.Show("주문일자가 잘못되었습니다.", Text); txtYY.Focus(); return; }
            string cust = BonsaDb.CustCd;
            // The date gate runs before any database work.
            if (!PassDateGate(acymd)) return;
            if (VisibleRowCount() == 0)
            { MessageBox.Show("주문 할 자료가 없습니다. 미주문 자료 가져오기 먼저 작업하세요.", Text); return; }
            int chasu = (int)Math.Round(Conversion.Val((cboChaSu.Text ?? "").Trim()));
            try
            {
                Cursor = Cursors.WaitCursor;
                using var cn = DbHelper.GetMainConnection();       // 우리 DB
                using var cnH = BonsaDb.Open();                    // 본사 DB

                // A confirmed round can no longer be saved; further items go into a new round.
                if (IsAlreadyOrdered(cn, acymd, cust, chasu))
                { MessageBox.Show(" 이미 발주한 자료입니다. 수정 할 수 없습니다.\r\n\r\n추가 발주를 하거나 본사에 문의하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

                // 본사 WJ030 — 센터/부서/차량코드 (차량사업자 전용)
                string center = "00", buse = "", car = "";
                // With no WJ030 row for the customer, QueryFirstOrDefault returns a tuple of nulls
                // and the defaults above are kept.
                var cd = cnH.QueryFirstOrDefault<(string, string, string)>("SELECT center_030, buse_030, car_030 FROM WJ030 WHERE custcd_030=@C", new { C = cust });
                if (cd.Item1 != null || cd.Item2 != null)
                {
                    center = (cd.Item1 ?? "").Trim();
                    buse = (cd.Item2 ?? "").Trim();
                    car = (cd.Item3 ?? "").Trim();
                }
                // An empty center code from WJ030 falls back to 00.
                if (center.Length == 0) center = "00";

                // Round 0, from a blank or cleared combo, gets the next number for this customer
                // and date; it is chosen before the transaction starts.
                if (chasu == 0)
                {
                    chasu = (cn.ExecuteScalar<int?>("SELECT MAX(chasu_1151) FROM ORD1151 WHERE saup_1151=@SAUP AND ymd_1151=@Y AND custcd_1151=@C", new { SAUP = AppGlobals.SaupCd, Y = acymd, C = cust }) ?? 0) + 1;
                    _suppressChasu = true;
                    cboChaSu.Text = chasu.ToString();
                    _suppressChasu = false;
                }

                // Only the local connection is in the transaction. Prices are read from the
                // headquarters connection outside it.
                using var tx = cn.BeginTransaction();
                // 주문 헤더(ORD1151) 갱신, 없으면 등록
                string item = FirstItemName();
                // The header is updated when it exists and inserted otherwise, so saving the same
                // round again only refreshes its item name and audit fields.
                if (cn.Execute("UPDATE ORD1151 SET item_1151=@it, memo_1151='주문저장', sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1151=@SAUP AND ymd_1151=@Y AND custcd_1151=@C AND chasu_1151=@Ch", new { SAUP = AppGlobals.SaupCd, it = item, U = AppGlobals.EmpCd, Y = acymd, C = cust, Ch = chasu }, tx) <= 0)
                    cn.Execute("INSERT INTO ORD1151 (saup_1151,ymd_1151,chasu_1151,custcd_1151,junno_1151,order_1151,item_1151,sale_1151,kum_1151,memo_1151,sys_user,sys_insert,sys_update,sys_delete)"+Environment.NewLine+
                        "VALUES (@SAUP,@Y,@Ch,@C,0,0,@it,0,0,'주문저장',@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))", new { SAUP = AppGlobals.SaupCd, Y = acymd, Ch = chasu, C = cust, it = item, U = AppGlobals.EmpCd }, tx);

                // Seq counts the saved grid rows from 1. The price and per-box variables are
                // overwritten for each row by ReadIbGa.
                int seq = 0;
                decimal ibeaga = 0.00M, cnt = 0.00M;
                // seq numbers the rows in grid order starting at 1, and UpsertOrd115 matches
                // existing lines by seq. Lines with higher seq from an earlier save are removed
                // after the loop.
                foreach (DataGridViewRow gr in dgv.Rows)
                {
                    if (gr.IsNewRow) continue;
                    seq++;
                    string jpcd = CellS(gr, C_JPCD);
                    string gubun = CellS(gr, C_GUBUN);
                    string vatgb = CellS(gr, C_VATGB);
                    string memo = CellS(gr, C_MEMO);
                    decimal a0 = CellN(gr, C_JUN);
                    decimal a1 = CellN(gr, C_HUN);
                    decimal a2 = CellN(gr, C_DANG);
                    decimal a3 = CellN(gr, C_SO);
                    if (gubun != "반품") gubun = "주문";
                    string odanwi = "EA";
                    // Reads the headquarters piece price and per-box count for the item. ReadIbGa
                    // never leaves the count below 1.
                    ReadIbGa(cnH, null, jpcd, ref ibeaga, ref cnt);       // 본사 낱개단가·입수
                    var q = RowQty(gr);
                    // The per-box count from the headquarters item row is used when positive;
                    // otherwise the row's own count is used.
                    decimal b = cnt > 0.00M ? cnt : q.cnt;
                    decimal orbox = q.box;
                    decimal orea = q.ea;
                    decimal otota = QtyRule.CalcTot(orbox, orea, b);       // 주문총수량(낱개 환산)
                    // The sale piece price and box price come from the customer's own WJ060 price,
                    // or from the item's grade column chosen by IbGb.
                    decimal ea_ga = LoadOrderEaGa(cnH, null, cust, jpcd, BonsaDb.IbGb);
                    decimal box_ga = LoadOrderBoxGa(cnH, null, cust, jpcd, BonsaDb.IbGb);
                    // With no box price found, it is derived from the piece price: 500 per piece
                    // at 12 per box gives 6000 after QtyRule.Won.
                    if (box_ga == 0.00M) box_ga = QtyRule.Won(ea_ga * b);
                    // QtyRule.CalcHap prices the boxes and pieces under the current rule; the
                    // result is the VAT-inclusive line total.
                    decimal ichtot = QtyRule.CalcHap(_qtyRule, orbox, orea, b, box_ga, ea_ga);   // 주문 합계금액
                    decimal amt, vatmun;
                    if (vatgb == "과세")
                    {
                        // A taxable total of 11000 gives a supply amount of 10000 and VAT of 1000.
                        // A total of 1000 gives Truncate(909.09) = 909 and VAT 91, so supply plus
                        // VAT always equals the total.
                        amt = System.Math.Truncate(ichtot / 1.1M);        // 공급가액
                        vatmun = ichtot - amt;                              // 부가세
                    }
                    else
                    {
                        vatmun = 0.00M;
                        amt = ichtot;
                    }
                    decimal ugmtot = QtyRule.Won(ibeaga * otota);          // 본사 매입 합계
                    decimal ugmamt, ugmvat;
                    // The headquarters purchase total is split the same way, but only when the
                    // sale side produced nonzero VAT.
                    if (vatmun != 0.00M)
                    {
                        ugmamt = System.Math.Truncate(ugmtot / 1.1M);
                        ugmvat = ugmtot - ugmamt;
                    }
                    else
                    {
                        ugmvat = 0.00M;
                        ugmamt = ugmtot;
                    }
                    // The box price is stored only in a box shop; the headquarters box price
                    // argument is always 0 here.
                    UpsertOrd115(cn, tx, acymd, cust, chasu, seq, jpcd, odanwi, a0, a1, a2, a3, orea, otota, ea_ga, amt, vatmun, ichtot, 0.00M, ibeaga, ugmamt, ugmvat, ugmtot, center, gubun, vatgb, buse, car, memo, orbox, UseBox ? box_ga : 0.00M);
                }
                // Lines left over from an earlier save of the same round are removed. If that save
                // had 10 lines and this one has 7, seq 8 to 10 are deleted.
                cn.Execute("DELETE FROM ORD115 WHERE saup_115=@SAUP AND ymd_115=@Y AND custcd_115=@C AND chasu_115=@Ch AND seq_115>@seq", new { SAUP = AppGlobals.SaupCd, Y = acymd, C = cust, Ch = chasu, seq }, tx);

                // Local stock lines of the date still in round 0 are moved into this round, so a
                // later gather does not pick them up again. ProDelete moves them back to 0.
                cn.Execute("UPDATE WJ120 SET chasu_120=@Ch, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_120=@SAUP AND ymd_120=@Y AND chasu_120=0", new { SAUP = AppGlobals.SaupCd, Ch = chasu, U = AppGlobals.EmpCd, Y = acymd }, tx);
                cn.Execute("UPDATE WJ1201 SET chasu_1201=@Ch, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1201=@SAUP AND ymd_1201=@Y AND chasu_1201=0", new { SAUP = AppGlobals.SaupCd, Ch = chasu, U = AppGlobals.EmpCd, Y = acymd }, tx);

                tx.Commit();
                // LoadChasuList sets the combo text to the next number, so the saved round is put
                // back right after, with suppression on.
                LoadChasuList();                   // 저장한 차수를 목록에 반영
                _suppressChasu = true;
                cboChaSu.Text = chasu.ToString();
                _suppressChasu = false;
                lblStatus.Text = "  주문 저장 완료";
                MessageBox.Show("저장 되었습니다.\r\n\r\n다음은 본사에 발주 확정 바랍니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmORD1150.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Updates the ORD115 line keyed by site, date, customer, round and seq, and inserts it
        /// when no row matched. ea4 goes to orea_115 and ea5, the total in pieces, to eaqty_115.
        /// boxga fills ibboxga_115 and slboxga fills boxga_115, while the other box quantity
        /// columns are written as 0.
        /// </summary>
        private static void UpsertOrd115(SqlConnection cn, SqlTransaction tx, string acymd, string cust, int chasu, int seq, string jpcd, string danwi, decimal ea0, decimal ea1, decimal ea2, decimal ea3, decimal ea4, decimal ea5, decimal eaga, decimal amt, decimal vat, decimal hap, decimal boxga, decimal ibeaga, decimal ibamt, decimal ibvat, decimal ibhap, string center, string gubun, string vatgb, string buse, string car, string memo, decimal orbox = 0.00M, decimal slboxga = 0.00M)
        {
            // The memo is cut to 50 bytes, counting non-ASCII characters as two.
            memo = SafeText(memo, 50);
            if (cn.Execute("UPDATE ORD115 SET jpcd_115=@jpcd, danwi_115=@danwi, junea_115=@ea0, hunea_115=@ea1, dangea_115=@ea2, soea_115=@ea3, orea_115=@ea4, eaqty_115=@ea5, eaga_115=@eaga, junbox_115=0, hunbox_115=0, dangbox_115=0, sobox_115=0, orbox_115=@orbox, boxqty_115=0, boxga_115=@slboxga, amt_115=@amt, vat_115=@vat, hap_115=@hap,"+Environment.NewLine+
                    "ibboxga_115=@boxga, ibeaga_115=@ibeaga, ibamt_115=@ibamt, ibvat_115=@ibvat, ibhap_115=@ibhap, center_115=@center, stno_115=@car, vatgb_115=@vatgb, gubun_115=@gubun, buse_115=@buse, sacd_115=@U, memo_115=@memo, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20)"+Environment.NewLine+
                    "WHERE saup_115=@SAUP AND ymd_115=@Y AND custcd_115=@C AND chasu_115=@Ch AND seq_115=@seq", new { SAUP = AppGlobals.SaupCd, Y = acymd, C = cust, Ch = chasu, seq, jpcd, danwi, ea0, ea1, ea2, ea3, ea4, ea5, eaga, orbox, slboxga, amt, vat, hap, boxga, ibeaga, ibamt, ibvat, ibhap, center, car, vatgb, gubun, buse, U = AppGlobals.EmpCd, memo }, tx) <= 0)
                cn.Execute("INSERT INTO ORD115 (saup_115,ymd_115,custcd_115,chasu_115,junno_115,dno_115,seq_115,jpcd_115,danwi_115,junea_115,hunea_115,dangea_115,soea_115,orea_115,eaqty_115,eaga_115,junbox_115,hunbox_115,dangbox_115,sobox_115,orbox_115,boxqty_115,boxga_115,amt_115,vat_115,hap_115,ibboxga_115,ibeaga_115,ibamt_115,ibvat_115,ibhap_115,center_115,gubun_115,vatgb_115,chk_115,sacd_115,buse_115,stno_115,memo_115,sys_user,sys_insert,sys_update,sys_delete)"+Environment.NewLine+
                    "VALUES (@SAUP,@Y,@C,@Ch,0,'C',@seq,@jpcd,@danwi,@ea0,@ea1,@ea2,@ea3,@ea4,@ea5,@eaga,0,0,0,0,@orbox,0,@slboxga,@amt,@vat,@hap,@boxga,@ibeaga,@ibamt,@ibvat,@ibhap,@center,@gubun,@vatgb,                '0',@U,@buse,@car,@memo,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))", new { SAUP = AppGlobals.SaupCd, Y = acymd, C = cust, Ch = chasu, seq, jpcd, danwi, ea0, ea1, ea2, ea3, ea4, ea5, eaga, orbox, slboxga, amt, vat, hap, boxga, ibeaga, ibamt, ibvat, ibhap, center, gubun, vatgb, U = AppGlobals.EmpCd, buse, car, memo }, tx);
        }

        // 발주확정 — 채권한도 점검 후 본사 매출전표(WJ120/WJ1201) 생성, 우리 DB 확정 표시
        private void ProSaveOrder()
        {
            string acymd = CurAcYmd();
            if (!IsYmd8(acymd)) { MessageBox.Show("주문일자가 잘못되었습니다.", Text); txtYY.Focus(); return; }
            string cust = BonsaDb.CustCd;
            // The round comes from the combo text; a blank text gives round 0.
            int chasu = (int)Math.Round(Conversion.Val((cboChaSu.Text ?? "").Trim()));
            if (VisibleRowCount() <= 0)
            {
                MessageBox.Show("주문 확정 할 자료가 없습니다. 주문일자와 차수를 입력하여 발주자료 조회 후 확정하세요.", Text);
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                using var cn = DbHelper.GetMainConnection();
                using var hq = BonsaDb.Open();   // 본사: 매출전표(WJ120/WJ1201)
                // The date gate and the ordered check run after both connections are opened.
                if (!PassDateGate(acymd)) return;
                if (IsAlreadyOrdered(cn, acymd, cust, chasu))
                { MessageBox.Show(" 이미 발주한 자료입니다. 다시 발주 할 수 없습니다.\r\n\r\n추가 발주를 하거나 본사에 문의하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
                // The credit check applies only to customers whose hanchk_030 is 관리.
                string hanchk = hq.ExecuteScalar<string>("SELECT hanchk_030 FROM WJ030 WHERE custcd_030=@C", new { C = cust }) ?? "";
                if (hanchk.Trim() == "관리")
                {
                    decimal kum = hq.ExecuteScalar<decimal?>("SELECT hankum_030 FROM WJ030 WHERE custcd_030=@C", new { C = cust }) ?? 0.00M;   // 채권한도
                    string ym = acymd.Substring(0, 6);
                    // Outstanding balance of the order month from its first day through the order
                    // date, read from headquarters.
                    decimal haccTot = ScalarD(hq, "SELECT SUM(slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320)" + Environment.NewLine + "FROM WJ320 WHERE ymd_320 LIKE @M + '%' AND ymd_320<=@Y AND custcd_320=@C",
                        new { M = ym, Y = acymd, C = cust });
                    // Total of this round's saved lines that have a quantity, leaving out items
                    // whose stop_020 is 중단.
                    decimal haccTemp = ScalarD(cn,
                        "SELECT SUM(hap_115) FROM ORD115 a, WJ020 b WHERE a.saup_115=@SAUP AND ymd_115=@Y AND custcd_115=@C AND chasu_115=@Ch AND jpcd_115=jpcd_020 AND (orbox_115<>0 OR orea_115<>0) AND stop_020<>'중단'",
                        new { SAUP = AppGlobals.SaupCd, Y = acymd, C = cust, Ch = chasu });
                    // A limit of 0 means no limit. With a limit of 1,000,000, a month balance of
                    // 700,000 and this round at 400,000, the remainder is -100,000 and
                    // confirmation stops.
                    if (kum > 0.00M && kum - haccTot - haccTemp < 0.00M)
                    { MessageBox.Show("채권한도액이 초과하여 더 이상 발주 할 수 없습니다. 본사와 협의하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
                }

                // Confirmation needs at least one saved line with a box or piece quantity; unsaved
                // grid edits do not count.
                if (cn.ExecuteScalar<int>("SELECT COUNT(*) FROM ORD115 a, WJ020 b WHERE a.saup_115=@SAUP AND ymd_115=@Y AND custcd_115=@C AND chasu_115=@Ch AND jpcd_115=jpcd_020 AND (orbox_115<>0 OR orea_115<>0)", new { SAUP = AppGlobals.SaupCd, Y = acymd, C = cust, Ch = chasu }) == 0)
                { MessageBox.Show("확정 할 저장 자료가 없습니다. 주문저장 후 차수를 확인하여 확정하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
                // Regular goods and market-purchase goods get separate slips. Each call commits
                // its own headquarters transaction, so the first slip stays if the second call
                // fails.
                SaveOrderToWj120(cn, hq, acymd, cust, chasu, false);   // 공산품 매출전표
                SaveOrderToWj120(cn, hq, acymd, cust, chasu, true);    // 시장사입 매출전표

                // The headquarters summary procedure runs after both slips. Its failure is only
                // logged and the confirmation is still reported as done.
                try { hq.Execute("EXEC pg_WJ320_summary @S,@Y,@C,@U", new { S = BonsaDb.Saup, Y = acymd, C = cust, U = AppGlobals.EmpCd }); }
                catch (Exception pe) { ErrorLogger.Log("frmORD1150.ProSaveOrder.proc", pe); }   // 집계 프로시저 실패는 기록만

                lblStatus.Text = "  주문 확정 완료";
                MessageBox.Show("정상적으로 확정 되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmORD1150.ProSaveOrder", ex);
                MessageBox.Show("확정 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        // 본사 매출전표 생성
        private void SaveOrderToWj120(SqlConnection cn, SqlConnection hq, string acymd, string cust, int chasu, bool sijang)
        {
            string gubun = sijang ? "시장사입" : "공산품";
            // The same filter splits the lines here and again when marking them in the local
            // database after the slip is created.
            string orgbFilter = sijang ? "orgb_020='시장사입'" : "orgb_020<>'시장사입'";
            var lines = cn.Query<OrdLine>("SELECT ymd_115 AS ymd, dno_115 AS dno, seq_115 AS seq, jpcd_115 AS jpcd, danwi_115 AS danwi, cnt_020 AS cnt,"+Environment.NewLine+
                    "       orbox_115 AS orbox, orea_115 AS orea, ibboxga_115 AS ibboxga, ibeaga_115 AS ibeaga, boxga_115 AS boxga, eaga_115 AS eaga,"+Environment.NewLine+
                    "       amt_115 AS amt, vat_115 AS vat, hap_115 AS hap, ibamt_115 AS ibamt, ibvat_115 AS ibvat, ibhap_115 AS ibhap,"+Environment.NewLine+
                    "       center_115 AS center, vat_020 AS vatgb, sacd_115 AS sacd, stno_115 AS stno"+Environment.NewLine+
                    "  FROM ORD115 a, WJ020 b WHERE a.saup_115=@SAUP AND ymd_115=@Y AND custcd_115=@C AND chasu_115=@Ch AND jpcd_115=jpcd_020 AND "+orgbFilter+Environment.NewLine+
                    "   AND (orbox_115<>0 OR orea_115<>0) ORDER BY seq_115 ASC", new { SAUP = AppGlobals.SaupCd, Y = acymd, C = cust, Ch = chasu }).AsList();
            // With no lines in this group, no slip is made and nothing is marked locally.
            if (lines.Count == 0) return;

            decimal itemSum = 0.00M;                               // 전표 합계
            // The slip total is the sum of the line totals, with null counted as 0.
            foreach (var l in lines) itemSum += l.hap ?? 0.00M;

            using var tx = hq.BeginTransaction();
            // 전표번호: 시장사입 31 부터, 공산품 11 부터
            int newJunno;
            if (sijang)
            {
                // UPDLOCK with HOLDLOCK keeps the read range locked until commit, so a second
                // confirmation for the same customer and day waits instead of reading the same
                // highest number.
                int last = hq.ExecuteScalar<int?>("SELECT MAX(junno_1201) FROM WJ1201 WITH (UPDLOCK, HOLDLOCK) WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201>30", new { SAUP = BonsaDb.Saup, Y = acymd, C = cust }, tx) ?? 0;
                // Market-purchase slips use numbers above 30: with none yet, last is 0 and the
                // number becomes 31; after 31 it becomes 32.
                newJunno = last + 1; if (newJunno < 30) newJunno = 30 + newJunno;
            }
            else
            {
                int last = hq.ExecuteScalar<int?>("SELECT MAX(junno_1201) FROM WJ1201 WITH (UPDLOCK, HOLDLOCK) WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201>10 AND junno_1201<30", new { SAUP = BonsaDb.Saup, Y = acymd, C = cust }, tx) ?? 0;
                // Regular slips use numbers from 11 to 29: with none yet the number is 11, and
                // after 12 it is 13.
                newJunno = last + 1; if (newJunno < 10) newJunno = 10 + newJunno;
            }

            foreach (var l in lines)
            {
                // Each line becomes a headquarters sales line with round 0, type 매출 and the
                // logged-in department code, under the new slip number.
                hq.Execute("INSERT INTO WJ120 (saup_120,ymd_120,posno_120,login_120,custcd_120,junno_120,chasu_120,dno_120,seq_120,jpcd_120,danwi_120,cnt_120,boxqty_120,eaqty_120,ibboxga_120,ibeaga_120,slboxga_120,sleaga_120,amt_120,vat_120,hap_120,ibamt_120,ibvat_120,ibhap_120,center_120,gubun_120,vatgb_120,chk_120,buse_120,sacd_120,prt_120,stno_120,memo_120,sys_user,sys_insert,sys_update,sys_delete)"+Environment.NewLine+
                    "VALUES (@SAUP,@ymd,'',@U,@C,@J,0,@dno,@seq,@jpcd,@danwi,@cnt,@orbox,@orea,@ibboxga,@ibeaga,@boxga,@eaga,@amt,@vat,@hap,@ibamt,@ibvat,@ibhap,@center,'매출',@vatgb,0,@Buse,@sacd,'',@stno,'',@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))", new { SAUP = BonsaDb.Saup, ymd = l.ymd, U = AppGlobals.EmpCd, C = cust, J = newJunno, dno = l.dno, seq = l.seq,
                    jpcd = l.jpcd, danwi = l.danwi, cnt = l.cnt ?? 1.00M, orbox = l.orbox ?? 0.00M, orea = l.orea ?? 0.00M, ibboxga = l.ibboxga ?? 0.00M, ibeaga = l.ibeaga ?? 0.00M, boxga = l.boxga ?? 0.00M,
                    eaga = l.eaga ?? 0.00M, amt = l.amt ?? 0.00M, vat = l.vat ?? 0.00M, hap = l.hap ?? 0.00M, ibamt = l.ibamt ?? 0.00M, ibvat = l.ibvat ?? 0.00M, ibhap = l.ibhap ?? 0.00M, center = l.center, vatgb = l.vatgb, Buse = AppGlobals.LogBuseCd, sacd = l.sacd, stno = l.stno }, tx);
            }

            // WJ1201 전표총계 — 품목명은 구분(공산품/시장사입)
            if (hq.Execute("UPDATE WJ1201 SET item_1201=@it, sale_1201=@hap, memo_1201=@memo, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J", new { SAUP = BonsaDb.Saup, it = gubun, hap = itemSum, memo = AppGlobals.SaNm.Trim() + " 주문확정", U = AppGlobals.EmpCd, Y = acymd, C = cust, J = newJunno }, tx) <= 0)
            {
                // A new slip header takes the next daily sequence for the site and date, read
                // under the same locks.
                int mx = hq.ExecuteScalar<int?>("SELECT MAX(ymdseq_1201) FROM WJ1201 WITH (UPDLOCK, HOLDLOCK) WHERE saup_1201=@SAUP AND ymd_1201=@Y", new { SAUP = BonsaDb.Saup, Y = acymd }, tx) ?? 0;
                hq.Execute("INSERT INTO WJ1201 (saup_1201,ymd_1201,ymdseq_1201,custcd_1201,junno_1201,item_1201,sale_1201,kum_1201,memo_1201,sys_user,sys_insert,sys_update,sys_delete)"+Environment.NewLine+
                    "VALUES (@SAUP,@Y,@seq,@C,@J,@it,@hap,0,'',@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))", new { SAUP = BonsaDb.Saup, Y = acymd, seq = mx + 1, C = cust, J = newJunno, it = gubun, hap = itemSum, U = AppGlobals.EmpCd }, tx);
            }

            // The headquarters slip is committed before the local marking, so a failure below
            // cannot undo it.
            tx.Commit();
            // 우리 DB: 주문 115 전표번호 + 주문 1151 확정 표시 (실패 시 안내)
            try
            {
                // The local stamping runs in its own transaction on the local connection.
                using var ctx = cn.BeginTransaction();
                string cond = sijang ? "orgb_020='시장사입'" : "orgb_020<>'시장사입'";
                // The slip number is stamped on this group's ORD115 lines.
                cn.Execute("UPDATE a SET a.junno_115=@J, a.sys_delete=@U, a.sys_update=CONVERT(varchar(50),GETDATE(),20) FROM ORD115 a, WJ020 b WHERE a.saup_115=@SAUP AND a.ymd_115=@Y AND a.custcd_115=@C AND a.chasu_115=@Ch AND a.jpcd_115=b.jpcd_020 AND " + cond, new { SAUP = AppGlobals.SaupCd, J = newJunno, U = AppGlobals.EmpCd, Y = acymd, C = cust, Ch = chasu }, ctx);
                // The round header is marked ordered. When both groups exist, the market-purchase
                // call runs second, so junno_1151 ends up with its slip number.
                if (cn.Execute("UPDATE ORD1151 SET order_1151=1, junno_1151=@J, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1151=@SAUP AND ymd_1151=@Y AND custcd_1151=@C AND chasu_1151=@Ch", new { SAUP = AppGlobals.SaupCd, J = newJunno, U = AppGlobals.EmpCd, Y = acymd, C = cust, Ch = chasu }, ctx) <= 0)
                    cn.Execute("INSERT INTO ORD1151 (saup_1151,ymd_1151,chasu_1151,custcd_1151,junno_1151,order_1151,item_1151,sale_1151,kum_1151,memo_1151,sys_user,sys_insert,sys_update,sys_delete)"+Environment.NewLine+
                        "VALUES (@SAUP,@Y,@Ch,@C,@J,1,@it,0,0,'주문저장',@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))", new { SAUP = AppGlobals.SaupCd, Y = acymd, Ch = chasu, C = cust, J = newJunno, it = gubun, U = AppGlobals.EmpCd }, ctx);
                // Local stock lines still in round 0 are moved into the round, as ProSave does.
                cn.Execute("UPDATE WJ120 SET chasu_120=@Ch, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_120=@SAUP AND ymd_120=@Y AND chasu_120=0", new { SAUP = AppGlobals.SaupCd, Ch = chasu, U = AppGlobals.EmpCd, Y = acymd }, ctx);
                // Local WJ1201 rows of this round are flagged as ordered.
                cn.Execute("UPDATE WJ1201 SET order_1201=1, chasu_1201=@Ch, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1201=@SAUP AND ymd_1201=@Y AND chasu_1201=@Ch", new { SAUP = AppGlobals.SaupCd, Ch = chasu, U = AppGlobals.EmpCd, Y = acymd }, ctx);
                ctx.Commit();
            }
            catch (Exception le)
            {
                ErrorLogger.Log("frmORD1150.SaveOrderToWj120.local", le);
                // The new exception carries the slip number and warns against confirming again.
                // ProSaveOrder catches it and shows the message.
                throw new InvalidOperationException($"본사에 {(sijang ? "시장사입" : "공산품")} 매출전표(전표 {newJunno})는 만들어졌지만 우리 DB 에 확정 표시를 못 했습니다.\r\n다시 확정하지 말고 본사에 전표를 확인한 뒤 전산 담당자에게 알려 주세요.\r\n{le.Message}", le);
            }
        }

        private void ProDelete()
        {
            string acymd = CurAcYmd();
            // Delete needs a valid date because every statement below matches the date exactly.
            if (!IsYmd8(acymd)) { MessageBox.Show("주문일자가 잘못되었습니다.", Text); return; }
            string cust = BonsaDb.CustCd;
            int chasu = (int)Math.Round(Conversion.Val((cboChaSu.Text ?? "").Trim()));
            try
            {
                Cursor = Cursors.WaitCursor;
                using var cn = DbHelper.GetMainConnection();
                // The date gate and the ordered check run before the transaction is opened.
                if (!PassDateGate(acymd)) return;
                if (IsAlreadyOrdered(cn, acymd, cust, chasu))
                { MessageBox.Show(" 이미 발주한 자료입니다. 삭제 할 수 없습니다.\r\n\r\n추가 발주를 하거나 본사에 문의하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
                using var tx = cn.BeginTransaction();
                // 1151 삭제 표식, 115 삭제, 120/1201 은 차수 0(미주문) 으로 환원
                cn.Execute("UPDATE ORD1151 SET ormemo_1151='발주삭제', sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1151=@SAUP AND ymd_1151=@Y AND custcd_1151=@C AND chasu_1151=@Ch", new { SAUP = AppGlobals.SaupCd, U = AppGlobals.EmpCd, Y = acymd, C = cust, Ch = chasu }, tx);
                // All order lines of the round are removed.
                cn.Execute("DELETE FROM ORD115 WHERE saup_115=@SAUP AND ymd_115=@Y AND custcd_115=@C AND chasu_115=@Ch", new { SAUP = AppGlobals.SaupCd, Y = acymd, C = cust, Ch = chasu }, tx);
                // Local stock lines go back to round 0, so the next gather includes them again.
                cn.Execute("UPDATE WJ120 SET chasu_120=0, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_120=@SAUP AND ymd_120=@Y AND chasu_120=@Ch", new { SAUP = AppGlobals.SaupCd, U = AppGlobals.EmpCd, Y = acymd, Ch = chasu }, tx);
                cn.Execute("UPDATE WJ1201 SET chasu_1201=0, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1201=@SAUP AND ymd_1201=@Y AND chasu_1201=@Ch", new { SAUP = AppGlobals.SaupCd, U = AppGlobals.EmpCd, Y = acymd, Ch = chasu }, tx);
                tx.Commit();
                dgv.Rows.Clear();
                // The grid is cleared and the round list reloaded, which also proposes the next
                // round number.
                LoadChasuList();
                lblStatus.Text = "  삭제 완료";
                MessageBox.Show("삭제 되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmORD1150.ProDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        // 주문낱개단가 — 거래처 단가(WJ060), 없으면 품목 거래단가 A~H
        private static decimal LoadOrderEaGa(SqlConnection cn, SqlTransaction tx, string cust, string jpcd, string dangb)
        {
            // The customer's own piece price is tried first; a missing row or a price of 0 falls
            // through to the item table.
            decimal eaga = cn.ExecuteScalar<decimal?>("SELECT eaga_060 FROM WJ060 WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J", new { SAUP = BonsaDb.Saup, C = cust, J = jpcd }, tx) ?? 0.00M;
            if (eaga == 0.00M)
            {
                // Only grades A to H map to a column; any other grade leaves the price at 0.
                string col = DangbColEa(dangb);
                if (col != null)
                    eaga = cn.ExecuteScalar<decimal?>("SELECT " + col + " FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }, tx) ?? 0.00M;
            }
            return eaga;
        }

        // 주문박스단가 — 거래처 단가(WJ060), 없으면 품목 거래단가 A~H

        private static decimal LoadOrderBoxGa(SqlConnection cn, SqlTransaction tx, string cust, string jpcd, string dangb)
        {
            // Same lookup order as LoadOrderEaGa, using the box price columns.
            decimal boxga = cn.ExecuteScalar<decimal?>("SELECT boxga_060 FROM WJ060 WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J", new { SAUP = BonsaDb.Saup, C = cust, J = jpcd }, tx) ?? 0.00M;
            if (boxga == 0.00M)
            {
                string col = DangbColEa(dangb);
                if (col != null)
                {
                    // The piece column name is turned into the box one: eagab_020 becomes
                    // boxgab_020.
                    col = col.Replace("eaga", "boxga");
                    boxga = cn.ExecuteScalar<decimal?>("SELECT " + col + " FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }, tx) ?? 0.00M;
                }
            }
            return boxga;
        }

        // 거래단가 A~H 컬럼명 (그 외는 null)
        private static string DangbColEa(string dangb)
        {
            // Grade "b" becomes "eagab_020". An empty grade, a two-letter grade or a letter past H
            // gives null, so no column name outside the fixed set reaches the SQL text.
            string k = (dangb ?? "").Trim().ToUpper();
            if (k.Length != 1 || "ABCDEFGH".IndexOf(k) < 0) return null;
            return "eaga" + k.ToLower() + "_020";
        }

        // 본사 WJ020 낱개단가(eagaa_020)·입수(cnt_020)
        private static void ReadIbGa(SqlConnection cn, SqlTransaction tx, string jpcd, ref decimal ibeaga, ref decimal boxCnt)
        {
            // Reads the headquarters item row. A missing row gives a default tuple, so the price
            // becomes 0 and the count 1.
            var r = cn.QueryFirstOrDefault<(decimal? Ga, decimal? Amt)>("SELECT eagaa_020, cnt_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }, tx);
            ibeaga = r.Ga ?? 0.00M;
            boxCnt = r.Amt ?? 0.00M;
            if (boxCnt <= 0.00M) boxCnt = 1.00M;
        }

        private int VisibleRowCount()
        {
            int n = 0;
            // Counts grid rows, leaving out the new-row placeholder.
            foreach (DataGridViewRow gr in dgv.Rows) if (!gr.IsNewRow) n++;
            return n;
        }

        private string FirstItemName()
        {
            int n1 = VisibleRowCount();
            string item = "";
            // The name comes from the first row. With 3 rows it becomes "name외3건", where the
            // number is the total row count including the first; the result is cut to 100 bytes.
            foreach (DataGridViewRow gr in dgv.Rows) { if (gr.IsNewRow) continue; item = CellS(gr, C_JPNM); break; }
            if (n1 > 1) item += "외" + n1.ToString() + "건";
            return SafeText(item, 100);
        }

        /// <summary>
        /// A null cell becomes an empty string and the text is trimmed.
        /// </summary>
        private static string CellS(DataGridViewRow gr, int col) => Convert.ToString(gr.Cells[col].Value ?? "").Trim();

        private static decimal CellN(DataGridViewRow gr, int col) => ParseN(gr.Cells[col].Value);

        /// <summary>
        /// Each part is left-padded with zeros, so year 2025, month 3 and day 7 give "20250307".
        /// The result is checked by IsYmd8 before use.
        /// </summary>
        private string CurAcYmd()
        {
            string yy = txtYY.Text.Trim().PadLeft(4, '0');
            string mm = txtMM.Text.Trim().PadLeft(2, '0');
            string dd = txtDD.Text.Trim().PadLeft(2, '0');
            return yy + mm + dd;
        }

        /// <summary>
        /// Checks that the string is a real calendar date in yyyyMMdd form; month 13 or day 31 of a
        /// 30-day month fail.
        /// </summary>
        private static bool IsYmd8(string s) => DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _);

        /// <summary>
        /// An 8-character date is shown with a two-digit year and dashes, yy-MM-dd; any other
        /// length is returned as it is.
        /// </summary>
        private static string YmdDash(string s) => s.Length == 8 ? s.Substring(2, 2) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2) : s;

        private static decimal NumOf(TextBox tb) => ParseN(tb.Text);

        private static decimal ParseN(object v)
        {
            if (v is null || v is DBNull) return 0.00M;
            // Thousands separators are removed before parsing, so "1,234.5" gives 1234.5; text
            // that does not parse gives 0.
            if (decimal.TryParse(v.ToString().Replace(",", "").Trim(), out decimal d)) return d;
            return 0.00M;
        }

        private static decimal ScalarD(SqlConnection cn, string sql, object prm)
        {
            // A null result or any query error gives 0, so a failed query shows up as a zero
            // amount.
            try { return cn.ExecuteScalar<decimal?>(sql, prm) ?? 0.00M; }
            catch { return 0.00M; }
        }



        /// <summary>
        /// Zero is shown as blank. Otherwise up to two decimals are shown with thousands
        /// separators: 1234 gives "1,234" and 1234.5 gives "1,234.5".
        /// </summary>
        private static string FmtN(decimal v) => v == 0.00M ? "" : v.ToString("#,##0.##");

        private static string FmtN(decimal? v) => FmtN(v ?? 0.00M);

        private static string SafeText(string s, int maxBytes)
        {
            s = s ?? "";
            int bytes = 0;
            var sb = new System.Text.StringBuilder();
            foreach (char c in s)
            {
                // Characters above 127 count as two bytes. "abc가" with a limit of 4 gives "abc",
                // because adding 가 would reach 5 bytes.
                int w = (c > 127) ? 2 : 1;
                if (bytes + w > maxBytes) break;
                sb.Append(c);
                bytes += w;
            }
            return sb.ToString();
        }

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key, or creates it if missing. Errors are ignored so
                // closing or resizing the form never fails here.
                using var rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (rk is null) return;
                rk.SetValue("FORM_LEFT", this.Left, Microsoft.Win32.RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP", this.Top, Microsoft.Win32.RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH", this.Width, Microsoft.Win32.RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", this.Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch
            {
            }
        }

        private void RestoreSettings()
        {
            try
            {
                using var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rk is null) return;
                // Missing values fall back to 40, 40, 1500 and 820. Width and height are raised to
                // MinimumSize so a stored smaller size cannot shrink the form below it.
                SetBounds(Convert.ToInt32(rk.GetValue("FORM_LEFT", 40)), Convert.ToInt32(rk.GetValue("FORM_TOP", 40)), Math.Max(Convert.ToInt32(rk.GetValue("FORM_WIDTH", 1500)), this.MinimumSize.Width), Math.Max(Convert.ToInt32(rk.GetValue("FORM_HEIGHT", 820)), this.MinimumSize.Height));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds every control, lays out the toolbar, the search and entry panel and the grid, and
        /// switches the entry row and the grid columns between box and piece-only layouts based on
        /// UseBox.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            this.tsMain = new System.Windows.Forms.ToolStrip();
            this.btnSearch = new System.Windows.Forms.ToolStripButton();
            this.btnGather = new System.Windows.Forms.ToolStripButton();
            this.btnSaveOrder = new System.Windows.Forms.ToolStripButton();
            this.btnConfirm = new System.Windows.Forms.ToolStripButton();
            this.btnDelete = new System.Windows.Forms.ToolStripButton();
            this.btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.txtYY = new System.Windows.Forms.TextBox();
            this.txtMM = new System.Windows.Forms.TextBox();
            this.txtDD = new System.Windows.Forms.TextBox();
            this.cboChaSu = new System.Windows.Forms.ComboBox();
            this.txtHanKum = new System.Windows.Forms.TextBox();
            this.txtJanGo = new System.Windows.Forms.TextBox();
            this.txtJEPUM = new System.Windows.Forms.TextBox();
            this.txtJpCd = new System.Windows.Forms.TextBox();
            this.txtBar = new System.Windows.Forms.TextBox();
            this.txtUNIT = new System.Windows.Forms.TextBox();
            this.txtDANWI = new System.Windows.Forms.TextBox();
            this.cboGUBUN = new System.Windows.Forms.ComboBox();
            this.cboDANWI = new System.Windows.Forms.ComboBox();
            this.txtQty0 = new System.Windows.Forms.TextBox();
            this.txtQty1 = new System.Windows.Forms.TextBox();
            this.txtQty2 = new System.Windows.Forms.TextBox();
            this.txtQty3 = new System.Windows.Forms.TextBox();
            this.txtQty4 = new System.Windows.Forms.TextBox();
            this.txtMemo = new System.Windows.Forms.TextBox();
            this.txtLeadTime = new System.Windows.Forms.TextBox();
            this.txtVatGb = new System.Windows.Forms.TextBox();
            this.dgv = new System.Windows.Forms.DataGridView();
            this.stBar = new System.Windows.Forms.StatusStrip();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();

            // Control events are wired here, except txtQtyEa.KeyDown, which is wired where
            // txtQtyEa is placed, and dgv.CellEndEdit, which is wired in the constructor.
            this.btnSearch.Click += btnSearch_Click;
            this.btnGather.Click += btnGather_Click;
            this.btnSaveOrder.Click += btnSaveOrder_Click;
            this.btnConfirm.Click += btnConfirm_Click;
            this.btnDelete.Click += btnDelete_Click;
            this.btnPrintSetup.Click += btnPrintSetup_Click;
            this.btnClose.Click += btnClose_Click;
            this.txtYY.KeyDown += txtYY_KeyDown;
            this.txtMM.KeyDown += txtMM_KeyDown;
            this.txtDD.KeyDown += txtDD_KeyDown;
            this.cboChaSu.KeyDown += cboChaSu_KeyDown;
            this.cboChaSu.SelectedIndexChanged += cboChaSu_SelectedIndexChanged;
            this.txtJEPUM.KeyDown += txtJEPUM_KeyDown;
            this.txtJEPUM.TextChanged += txtJEPUM_TextChanged;
            this.txtJpCd.KeyDown += txtJpCd_KeyDown;
            this.txtBar.KeyDown += txtBar_KeyDown;
            this.cboGUBUN.KeyDown += cboGUBUN_KeyDown;
            this.cboDANWI.KeyDown += cboDANWI_KeyDown;
            this.txtQty4.KeyDown += txtQty4_KeyDown;
            this.txtMemo.KeyDown += txtMemo_KeyDown;

            this.SuspendLayout();

            this.Text = "주문관리";
            this.Tag = "FRMORD1150";
            this.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.MinimumSize = new System.Drawing.Size(1380, 720);
            this.KeyPreview = true;
            this.Size = new System.Drawing.Size(1500, 820);

            this.tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
            this.tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.tsMain.Renderer = new DarkRenderer();

            // Each button icon is a single letter drawn by Ic.
            SetTsBtn(this.btnSearch, "조회(F6)", Ic("V"), System.Drawing.Color.FromArgb(0, 100, 180));
            SetTsBtn(this.btnGather, "미주문취합", Ic("G"), System.Drawing.Color.FromArgb(40, 140, 60));
            SetTsBtn(this.btnSaveOrder, "주문저장", Ic("S"), System.Drawing.Color.FromArgb(200, 40, 120));
            SetTsBtn(this.btnConfirm, "주문확정", Ic("C"), System.Drawing.Color.FromArgb(150, 90, 200));
            SetTsBtn(this.btnDelete, "삭제(F11)", Ic("D"), System.Drawing.Color.FromArgb(190, 30, 30));
            SetTsBtn(this.btnPrintSetup, "설정(F12)", Ic("T"), System.Drawing.Color.FromArgb(90, 100, 110));
            SetTsBtn(this.btnClose, "종료(ESC)", Ic("X"), System.Drawing.Color.FromArgb(140, 30, 30));

            // Order-flow buttons come first (gather, save, confirm), then search and delete, then
            // settings and close.
            this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.btnGather, this.btnSaveOrder, this.btnConfirm, new System.Windows.Forms.ToolStripSeparator(), this.btnSearch, this.btnDelete, new System.Windows.Forms.ToolStripSeparator(), this.btnPrintSetup, this.btnClose });

            this.pnlSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSearch.Height = 130;
            this.pnlSearch.BackColor = SaleReportHelper.PanelBg;

            AddHdr(this.pnlSearch, "주문일자", 2, 1, 152);

            StyleNum(this.txtYY, 2, 48, 23);
            StyleNum(this.txtMM, 50, 34, 23);
            StyleNum(this.txtDD, 84, 34, 23);
            this.txtYY.TextAlign = HorizontalAlignment.Center;
            this.txtMM.TextAlign = HorizontalAlignment.Center;
            this.txtDD.TextAlign = HorizontalAlignment.Center;
            this.pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[] { this.txtYY, this.txtMM, this.txtDD });

            AddHdr(this.pnlSearch, "차수", 154, 1, 80);
            StyleCbo(this.cboChaSu, 154, 80, 23, editable: true);
            this.pnlSearch.Controls.Add(this.cboChaSu);

            AddHdr(this.pnlSearch, "채권한도", 234, 1, 120);
            StyleMoney(this.txtHanKum, 234, 120, 23);

            AddHdr(this.pnlSearch, "전일미지급", 354, 1, 120);
            StyleMoney(this.txtJanGo, 354, 120, 23);
            this.pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[] { this.txtHanKum, this.txtJanGo });

            var lblGuide = new Label { Text = "※ 주문순서: 미주문취합 → 주문저장 → 주문확정  /  ※ 확정 후 추가주문은 새 차수로 등록", Left = 488, Top = 26, Font = new System.Drawing.Font("굴림", 9f, FontStyle.Bold), AutoSize = true, ForeColor = System.Drawing.Color.FromArgb(150, 60, 60) };
            this.pnlSearch.Controls.Add(lblGuide);

            AddMiniLbl(this.pnlSearch, "상품", 8, 64);
            AddMiniLbl(this.pnlSearch, "코드", 220, 64);
            AddMiniLbl(this.pnlSearch, "바코드", 304, 64);
            AddMiniLbl(this.pnlSearch, "규격", 418, 64);
            AddMiniLbl(this.pnlSearch, "구분", 556, 64);
            AddMiniLbl(this.pnlSearch, "단위", 624, 64);
            AddMiniLbl(this.pnlSearch, "현재고", 684, 64);
            // A box shop labels separate box and piece boxes; a piece-only shop shows one quantity
            // label over a wider txtQty4.
            if (UseBox)
            {
                AddMiniLbl(this.pnlSearch, "박스", 760, 64);
                AddMiniLbl(this.pnlSearch, "낱개", 800, 64);
            }
            else AddMiniLbl(this.pnlSearch, "주문량", 764, 64);   // EA 샵: 박스칸 숨김
            AddMiniLbl(this.pnlSearch, "구매기간", 846, 64);
            AddMiniLbl(this.pnlSearch, "참고사항", 926, 64);

            StyleTb(this.txtJEPUM, 2, 204, 88);
            this.txtJEPUM.ImeMode = ImeMode.Hangul;
            StyleTb(this.txtJpCd, 214, 80, 88);
            StyleTb(this.txtBar, 298, 110, 88);
            StyleTb(this.txtUNIT, 412, 80, 88);
            StyleTb(this.txtDANWI, 496, 50, 88);
            StyleCbo(this.cboGUBUN, 550, 64, 88);
            StyleCbo(this.cboDANWI, 618, 56, 88);
            StyleNum(this.txtQty1, 678, 76, 88);
            // txtQty4 is the box count in a box shop and the whole quantity in a piece-only shop,
            // hence the two widths.
            StyleNum(this.txtQty4, 758, UseBox ? 38 : 76, 88);   // BOX 샵: 주문박스 / EA 샵: 주문량
            StyleNum(this.txtQtyEa, 797, 37, 88);   // 주문낱개
            // The piece box is shown only when boxes are used.
            this.txtQtyEa.Visible = UseBox;   // BOX 샵에서만 표시
            this.txtQtyEa.KeyDown += txtQtyEa_KeyDown;
            StyleTb(this.txtLeadTime, 840, 70, 88);
            StyleTb(this.txtMemo, 920, 200, 88);
            this.txtMemo.ImeMode = ImeMode.Hangul;
            // These hidden boxes keep values that AddLineToGrid copies into grid columns.
            this.txtVatGb.Visible = false;   // 과세구분 보관용
            this.txtQty0.Visible = false;    // 전월매출
            this.txtQty2.Visible = false;    // 당월매출
            this.txtQty3.Visible = false;    // 소요량
            // Current stock is filled by DoJepumSearch only and cannot be edited or tabbed into.
            txtQty1.ReadOnly = true; txtQty1.BackColor = System.Drawing.Color.FromArgb(245, 247, 252); txtQty1.TabStop = false;   // 현재고 — 자동조회(수동 편집 불가)
            this.pnlSearch.Controls.AddRange(new System.Windows.Forms.Control[] { this.txtJEPUM, this.txtJpCd, this.txtBar, this.txtUNIT, this.txtDANWI, this.cboGUBUN, this.cboDANWI, this.txtQty1, this.txtQty4, this.txtQtyEa, this.txtLeadTime, this.txtMemo, this.txtVatGb, this.txtQty0, this.txtQty2, this.txtQty3 });

            ConfigGrid(this.dgv, 26);
            this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("바코드", 110, ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("품명", 230, ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("규격", 90, ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("관리단위", 64, ContentAlignment.MiddleCenter));
            this.dgv.Columns.Add(NewCol("구분", 56, ContentAlignment.MiddleCenter));
            this.dgv.Columns.Add(NewCol("단위", 50, ContentAlignment.MiddleCenter));
            this.dgv.Columns.Add(NewCol("전월매출", 76, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("현재고", 76, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("당월매출", 76, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("소요량", 76, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("주문량", 76, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("입고량", 76, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("입고일", 80, ContentAlignment.MiddleCenter));
            this.dgv.Columns.Add(NewCol("과세", 50, ContentAlignment.MiddleCenter));
            this.dgv.Columns.Add(NewCol("참고사항", 160, ContentAlignment.MiddleLeft));
            this.dgv.Columns.Add(NewCol("구매기간", 70, ContentAlignment.MiddleCenter));
            this.dgv.Columns.Add(NewCol("입수", 50, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("주문박스", 66, ContentAlignment.MiddleRight));
            this.dgv.Columns.Add(NewCol("주문낱개", 66, ContentAlignment.MiddleRight));

            // 글자색 검정
            this.dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            // Every column starts read-only; the branches below open only the cells meant for
            // editing.
            foreach (DataGridViewColumn dc in this.dgv.Columns)
            {
                dc.SortMode = DataGridViewColumnSortMode.NotSortable;
                dc.ReadOnly = true;
            }
            if (UseBox)   // BOX 샵: 입수·박스·낱개 칸을 주문총수량 옆으로
            {
                // In a box shop the per-box, box and piece columns are shown next to the
                // order-total column, and that column is relabelled as the total.
                dgv.Columns[C_CNT].DisplayIndex = C_OR;
                dgv.Columns[C_BOX].DisplayIndex = C_IBQTY;
                dgv.Columns[C_EA].DisplayIndex = C_INYMD;
                dgv.Columns[C_OR].HeaderText = "주문총수량";
                // 박스/낱개/참고사항 칸만 입력 허용
                foreach (int ci in new[] { C_BOX, C_EA, C_MEMO })
                {
                    // Editable cells get a white background to set them apart.
                    dgv.Columns[ci].ReadOnly = false;
                    dgv.Columns[ci].DefaultCellStyle.BackColor = System.Drawing.Color.White;
                }
            }
            else   // EA 샵: 입수/박스/낱개 칸 숨김
            {
                // A piece-only shop hides the box-related columns and lets C_OR and the memo be
                // edited directly.
                foreach (int ci in new[] { C_CNT, C_BOX, C_EA }) dgv.Columns[ci].Visible = false;
                foreach (int ci in new[] { C_OR, C_MEMO }) { dgv.Columns[ci].ReadOnly = false; dgv.Columns[ci].DefaultCellStyle.BackColor = System.Drawing.Color.White; }   // 주문량·참고사항 입력 허용
            }

            this.stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            this.stBar.SizingGrip = false;
            this.lblStatus.ForeColor = System.Drawing.Color.White;
            this.lblStatus.Font = new System.Drawing.Font("굴림", 10F, FontStyle.Bold);
            this.lblStatus.AutoSize = true;
            this.lblStatus.Spring = true;
            this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(this.lblStatus);

            // The fill-docked grid is added first so the docking order lays out the toolbar, panel
            // and status bar before the grid takes the remaining space.
            this.Controls.Add(this.dgv);
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.stBar);
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Only the components container is disposed here; the base class disposes the
                // child controls.
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Kept as the designer entry point and called first by the constructor; the controls are
        /// created in InitializeComponent_Impl.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Fonts shared by all instances for labels, text boxes and the small entry labels.
        /// </summary>
        private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9f, FontStyle.Bold);
        private static readonly System.Drawing.Font _tbFont = new System.Drawing.Font("굴림", 10f, FontStyle.Bold);
        private static readonly System.Drawing.Font _miniFont = new System.Drawing.Font("굴림", 8f, FontStyle.Regular);

        // 좌측 라벨
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = System.Drawing.Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = System.Drawing.Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // Width is the measured text plus 14 pixels of padding at a fixed height of 20.
            lbl.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        // 상단 헤더 라벨
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            // Header labels take a given width at a fixed height of 22.
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = System.Drawing.Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = System.Drawing.Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        // 조회 영역 입력칸 미니 라벨 (8pt, 18px 높이)
        private void AddMiniLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label { Text = text, Font = _miniFont, AutoSize = false, ForeColor = System.Drawing.Color.FromArgb(90, 100, 120), TextAlign = ContentAlignment.MiddleCenter, BackColor = System.Drawing.Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // Width is the measured text plus 12 pixels at a fixed height of 18.
            lbl.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text, _miniFont).Width + 12, 18);
            parent.Controls.Add(lbl);
        }

        private static void StyleTb(TextBox tb, int x, int w, int y)
        {
            // Every text box gets the same font, border and white background; height is fixed at
            // 24.
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = System.Drawing.Color.White;
        }

        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            StyleTb(tb, x, w, y); tb.TextAlign = HorizontalAlignment.Right;
        }

        // 통화 표시칸 (읽기전용)
        private static void StyleMoney(TextBox tb, int x, int w, int y)
        {
            StyleNum(tb, x, w, y);
            // Money boxes are right-aligned, read-only and skipped by Tab.
            tb.ReadOnly = true; tb.BackColor = System.Drawing.Color.FromArgb(245, 247, 252); tb.TabStop = false;
        }

        private static void StyleCbo(ComboBox cbo, int x, int w, int y, bool editable = false)
        {
            cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont;
            // Only the round combo is editable, so a round number not yet in the list can be
            // typed; the other combos allow only their listed items.
            cbo.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
        }

        // 그리드 공통 설정
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = System.Drawing.Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            // Users cannot add or delete rows in the grid; rows come only from code.
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            // The grid itself is left editable so each column's ReadOnly setting decides which
            // cells can be edited.
            g.ReadOnly = false;   // 개별 컬럼 제어 (박스·낱개 편집 허용)
            g.Font = new System.Drawing.Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = System.Drawing.Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            hs.ForeColor = System.Drawing.Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only center and right alignment are mapped; any other alignment becomes middle-left.
            DataGridViewContentAlignment a = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft
            };
            var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = System.Drawing.Color.Black } };
            return col;
        }

        private static void SetTsBtn(ToolStripButton b, string txt, System.Drawing.Image icon, System.Drawing.Color bg)
        {
            // Buttons have a fixed 104 by 32 size with the icon on the left and the text on the
            // right.
            b.Text = txt; b.AutoSize = false; b.Size = new System.Drawing.Size(104, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = System.Drawing.Color.White; b.Font = new System.Drawing.Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        private static System.Drawing.Image Ic(string letter)
        {
            // Draws the letter in white, centered on a 20 by 20 bitmap; the bitmap is returned to
            // the caller, which assigns it to a button image.
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using var f = new System.Drawing.Font("굴림", 10f, FontStyle.Bold);
                using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                g.DrawString(letter, f, System.Drawing.Brushes.White, new System.Drawing.RectangleF(0f, 0f, 20f, 20f), sf);
            }
            return bmp;
        }

        /// <summary>
        /// Row shape for the gather query. Dapper maps columns by their aliases, so the property
        /// names must match the AS names in ProSearchOrder.
        /// </summary>
        private class GatherRow
        {
            public string jpcd { get; set; }
            public string eabarcode { get; set; }
            public string jpnm { get; set; }
            public string unit { get; set; }
            public string danwi { get; set; }
            public string vat { get; set; }
            public string leadtime { get; set; }
            public decimal? cnt { get; set; }
            public decimal? eaqty { get; set; }
        }

        /// <summary>
        /// Row shape for ProSearch. orea holds the summed order columns used for display, while
        /// orbox and orea2 hold the raw stored box and piece counts.
        /// </summary>
        private class ViewRow
        {
            public string jpcd { get; set; }
            public string barcode { get; set; }
            public string jpnm { get; set; }
            public string unit { get; set; }
            public string danwi { get; set; }
            public string gubun { get; set; }
            public string odanwi { get; set; }
            public decimal? junea { get; set; }
            public decimal? hunea { get; set; }
            public decimal? dangea { get; set; }
            public decimal? soea { get; set; }
            public decimal? orea { get; set; }
            public decimal? ea { get; set; }
            public string inymd { get; set; }
            public string vat { get; set; }
            public string memo { get; set; }
            public string leadtime { get; set; }
            public decimal? cnt { get; set; }
            public decimal? orbox { get; set; }
            public decimal? orea2 { get; set; }
        }

        /// <summary>
        /// Row shape for SaveOrderToWj120. Null numbers are replaced by 0, or by 1 for cnt, when
        /// the WJ120 row is inserted.
        /// </summary>
        private sealed class OrdLine
        {
            public string ymd { get; set; }
            public string dno { get; set; }
            public int? seq { get; set; }
            public string jpcd { get; set; }
            public string danwi { get; set; }
            public decimal? cnt { get; set; }
            public decimal? orbox { get; set; }
            public decimal? orea { get; set; }
            public decimal? ibboxga { get; set; }
            public decimal? ibeaga { get; set; }
            public decimal? boxga { get; set; }
            public decimal? eaga { get; set; }
            public decimal? amt { get; set; }
            public decimal? vat { get; set; }
            public decimal? hap { get; set; }
            public decimal? ibamt { get; set; }
            public decimal? ibvat { get; set; }
            public decimal? ibhap { get; set; }
            public string center { get; set; }
            public string vatgb { get; set; }
            public string sacd { get; set; }
            public string stno { get; set; }
        }

        /// <summary>
        /// Renderer that paints the toolbar with the flat colors from DarkColors.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// All gradient stops and the border use the same color, so the toolbar shows as one
            /// flat color.
            /// </summary>
            public override System.Drawing.Color ToolStripGradientBegin => System.Drawing.Color.FromArgb(51, 68, 100);

            public override System.Drawing.Color ToolStripGradientMiddle => System.Drawing.Color.FromArgb(51, 68, 100);

            public override System.Drawing.Color ToolStripGradientEnd => System.Drawing.Color.FromArgb(51, 68, 100);

            public override System.Drawing.Color ToolStripBorder => System.Drawing.Color.FromArgb(51, 68, 100);
        }
    }
}
