// ============================================================================
//  QuatafenERP - frmCAR2300 : 세금계산서등록(차량)   [원본: VB6 FrmCAR2300]
//
//  공급자=자사(CAR000), 공급받는자=매출처(CAR030). 조회/저장/삭제/인쇄 + 3컬럼 박스.
//  항목 합계에서 공급가/세액 즉시 계산. 팝빌 전자세금계산서(등록·발행·발행취소·삭제·재발행·문서상태·인쇄팝업).
// ============================================================================
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    /// <summary>
    /// Records tax-invoice lines in CAR230 between the own company (CAR000) and a sales customer
    /// found by name in CAR030, and registers, issues or cancels a selected line with an
    /// e-tax-invoice service through PopbillTaxHelper. ProSearch fills a read-only grid; a grid
    /// click loads a row into the bottom box, where ProSave and ProDelete act before clearing it
    /// and searching again. Enter on price, total or tax recomputes the amounts and ends in a save
    /// prompt. Service actions need EnsureSupplier and a stored document number; a line with a send
    /// date and document number cannot be saved or deleted.
    /// </summary>
    public class frmCAR2300 : Form
    {
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER where SaveSettings and RestoreSettings keep the
        /// window position and size.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCAR2300";
        /// <summary>
        /// Set only in Form_Shown. Until then Form_Resize ignores size changes, so the SetBounds
        /// done by RestoreSettings during Load does not write the bounds straight back.
        /// </summary>
        private bool _formShown;
        private static readonly Color RecvBack = Color.FromArgb(222, 222, 250);  // 공급받는자 박스(연라벤더)
        /// <summary>
        /// Loaded lazily by EnsureSupplier on the first service action and then reused for the
        /// form's lifetime; null means it has not been loaded yet or the load returned nothing.
        /// </summary>
        private PopbillTaxHelper.Supplier _sup;   // 팝빌 연동 - 자사(공급자)

        // ─── 정산내역 Grid 0-indexed 컬럼 (표시 0..8, 히든 9..16) ───
        private const int G_YMD = 0;      // 작성일 CAR230.ymd_230
        /// <summary>
        /// Each G_ value is a cell index and must match the order in which InitializeComponent_Impl
        /// adds the 17 grid columns, 0..8 visible and 9..16 hidden. ProSearch writes and
        /// dgv_CellClick reads cells only by these indexes, so reordering the columns without
        /// changing the constants mixes up the fields.
        /// </summary>
        private const int G_JPNM = 1;     // 품목      CAR230.jpnm_230
        private const int G_CNT = 2;      // 수량      CAR230.cnt_230
        private const int G_DANGA = 3;    // 단가      CAR230.danga_230
        private const int G_HAP = 4;      // 합계      CAR230.hap_230
        private const int G_AMT = 5;      // 공급가    CAR230.amt_230
        private const int G_VAT = 6;      // 세액      CAR230.vat_230
        private const int G_CODE = 7;     // 코드      CAR230.gubun_230
        private const int G_NAME = 8;     // 명칭      name_010(공통코드)
        private const int G_NO = 9;       // 전표      CAR230.no_230
        private const int G_CHK = 10;     // 구분(청구/영수) CAR230.tranchk_230
        private const int G_TYMD = 11;    // 전송일
        private const int G_TDOC = 12;    // 문서번호
        private const int G_TMSG = 13;    // 메세지
        private const int G_TNO = 14;     // 세금계산서번호
        private const int G_EMAIL = 15;   // 이메일
        /// <summary>
        /// This cell is filled from the joined CAR030 row, not from CAR230, so it shows the
        /// customer's current fax number.
        /// </summary>
        private const int G_FAX = 16;     // 팩스 CAR030.faxno_030

        private IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch, btnSave, btnDelete, btnPrint, btnPrintSetup, btnClose;
        private Panel pnlTop;
        private TextBox txtCode1, txtTaxno1, txtName1, txtCust1, txtAddr1, txtUpte1, txtJong1;
        private TextBox txtCode2, txtTaxno2, txtName2, txtCust2, txtSeSangho2, txtAddr2, txtUpte2, txtJong2, txtBuseCd2;
        private TextBox txtYY1, txtMM1, txtDD1;
        private Button btnCal1;
        private TextBox txtYY2, txtMM2, txtDD2;
        private Button btnCal2;
        private DataGridView dgv;
        private Panel pnlBottom;
        private TextBox txtYY, txtMM, txtDD, txtTypeNm;
        private Label lblCode;
        private TextBox txtJunNo, txtJpnm, txtCnt, txtDanga, txtHap, txtAmt, txtVat;
        private ComboBox cboGubun;
        private TextBox txtTotHap, txtTotAmt, txtTotVat;
        private TextBox txtTranYmd, txtTranDoc, txtTranNo, txtTranMsg, txtEmail, txtFaxNo, txtError;
        private Button btnWebSend, btnWebCancel, btnEmailSend, btnEmailResend, btnDocStatus, btnFaxSend, btnPrintPopup;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
        /// <summary>
        /// Created at declaration rather than in InitializeComponent_Impl, so its Click handler is
        /// attached separately in the layout code next to its styling.
        /// </summary>
        private readonly Button btnEmailCancel = new Button();
        /// <summary>
        /// Also created at declaration; its Click lambda is wired where the button is placed in the
        /// bottom panel.
        /// </summary>
        private Button btnCalYmd = new Button();

        public frmCAR2300()
        {
            InitializeComponent();
            // InitializeComponent is empty; all controls are created and laid out here. This must
            // run before WonInput.Attach and the event subscriptions below, which need the text
            // boxes to exist.
            InitializeComponent_Impl();
            // Registers the six amount boxes with WonInput; what that helper does to their input
            // is defined outside this form.
            WonInput.Attach(txtHap, txtAmt, txtVat, txtTotHap, txtTotAmt, txtTotVat);

            // Load restores bounds and fills defaults, Shown applies fonts and enables bound
            // saving, and FormClosed saves bounds and removes the menu tab.
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void InitializeComponent()
        {
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // The form's own code never assigns components, so the null check keeps disposal
                // from throwing; base.Dispose still runs in finally.
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Restores bounds before the defaults are filled; Resize events raised by it are
            // ignored because _formShown is still false.
            RestoreSettings();

            // The entry date defaults to today and the search period to the 1st through the 31st
            // of the current month. Ymd accepts day 31 for every month because it checks the day
            // only against 1..31.
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
            txtYY1.Text = now.ToString("yyyy");
            txtMM1.Text = now.ToString("MM");
            txtDD1.Text = "01";
            txtYY2.Text = now.ToString("yyyy");
            txtMM2.Text = now.ToString("MM");
            txtDD2.Text = "31";

            // Only two choices. ProSave falls back to the first when the box is empty, and web
            // send maps anything but the second to the first.
            cboGubun.Items.AddRange(new object[] { "청구", "영수" });
            cboGubun.SelectedIndex = 0;
            // Seeds the type code and name that ProSave writes to gubun_230; a grid click later
            // replaces both with the selected row's values.
            lblCode.Text = "211";
            txtTypeNm.Text = "매출/세금계산서-과세분세금계산서";

            // Fills the supplier box, including txtCode1, whose value is the first party key for
            // search, save, delete and the service actions.
            ProCompany();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            AppFontManager.Apply(this);
            // From here on Resize events persist bounds. Focus goes to the customer-name box,
            // where the receiver lookup starts with Enter.
            _formShown = true;
            txtCust2.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized, since Left, Top, Width and Height then
            // describe the minimized window rather than the normal one.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMCAR2300");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Saves on every resize after Shown, so the registry holds the last normal bounds even
            // if the form is never closed normally.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Handled before the focused control sees the key; each case mirrors a toolbar button
            // and returns true so the key goes no further. Escape closes the form even while
            // typing in a box.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F8: ConfirmSave(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "세금계산서등록(차량)", BuildCond()); return true;
                case Keys.F11: ConfirmDelete(); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ──────────────────────────── 자사정보(CAR000) — 공급자 박스 자동표시 ────────────────────────────
        private void ProCompany()
        {
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // Looks up the own company by AppGlobals.CarSaupCD; QueryFirstOrDefault
                    // returns null when no row matches.
                    var co = conn.QueryFirstOrDefault<CompanyRow>(
                        @"SELECT code_000, sangho_000, name_000, upte_000, jong_000, taxno_000,
       addr1_000, addr2_000 FROM CAR000 WHERE code_000=@S", new { S = AppGlobals.CarSaupCD });
                    // Set before the null check so the first party code is never blank even when
                    // CAR000 has no row; the row's own code overwrites it when found.
                    txtCode1.Text = AppGlobals.CarSaupCD;
                    if (co != null)
                    {
                        txtCode1.Text = (co.code_000 ?? "").Trim();
                        txtCust1.Text = (co.sangho_000 ?? "").Trim();
                        txtName1.Text = (co.name_000 ?? "").Trim();
                        txtUpte1.Text = (co.upte_000 ?? "").Trim();
                        txtJong1.Text = (co.jong_000 ?? "").Trim();
                        txtTaxno1.Text = (co.taxno_000 ?? "").Trim();
                        // The two address parts are joined with a space and trimmed again, so an
                        // empty second part leaves no trailing space.
                        txtAddr1.Text = ((co.addr1_000 ?? "").Trim() + " " + (co.addr2_000 ?? "").Trim()).Trim();
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2300.ProCompany", ex); }
        }

        // ──────────────────────────── 공급받는자 조회(CAR030) ────────────────────────────
        private void txtCust2_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter starts the lookup; SuppressKeyPress keeps the Enter keystroke from
            // reaching the text box.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // An empty name does nothing, so a stray Enter does not clear the current receiver.
            if (string.IsNullOrEmpty(txtCust2.Text.Trim()))
            {
                txtCust2.Focus();
                return;
            }
            // SearchSales returns null when the name does not match a registered sales customer,
            // which clears the box; its second argument is passed as it stands.
            var res = CarCustSearchHelper.SearchSales(txtCust2.Text, false);
            if (res == null)
            {
                MessageBox.Show("등록된 매출처가 아닙니다.", Text);
                txtCust2.Text = "";
                txtCust2.Focus();
                return;
            }
            // On a match the receiver box is filled and focus moves to the start of the period,
            // the next field to fill before searching.
            LoadReceiver(res.Code, res.Name);
            txtYY1.Focus();
        }

        private void LoadReceiver(string custCd, string sangho)
        {
            // Code and name are set before the database read, so they stay set even if the read
            // throws.
            txtCode2.Text = custCd;
            txtCust2.Text = sangho;
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // Keyed by both the car business code and the customer code; the hidden
                    // sesangho and buse boxes and the e-mail and fax boxes come from the same row.
                    var r = conn.QueryFirstOrDefault<RecvRow>(
                        @"SELECT name_030, taxno_030, addr11_030, addr12_030, upte_030, jong_030,
       sesangho_030, buse_030, damemail_030, faxno_030
  FROM CAR030 WHERE saup_030=@S AND custcd_030=@C", new { S = AppGlobals.CarSaupCD, C = custCd });
                    if (r != null)
                    {
                        txtName2.Text = (r.name_030 ?? "").Trim();
                        txtTaxno2.Text = (r.taxno_030 ?? "").Trim();
                        txtUpte2.Text = (r.upte_030 ?? "").Trim();
                        txtJong2.Text = (r.jong_030 ?? "").Trim();
                        txtSeSangho2.Text = (r.sesangho_030 ?? "").Trim();
                        txtBuseCd2.Text = (r.buse_030 ?? "").Trim();
                        txtAddr2.Text = ((r.addr11_030 ?? "").Trim() + " " + (r.addr12_030 ?? "").Trim()).Trim();
                        txtEmail.Text = (r.damemail_030 ?? "").Trim();
                        txtFaxNo.Text = (r.faxno_030 ?? "").Trim();
                    }
                    else
                    {
                        // When the code has no CAR030 row every receiver detail box is blanked, so
                        // nothing from a previous customer remains.
                        txtName2.Text = ""; txtTaxno2.Text = ""; txtUpte2.Text = ""; txtJong2.Text = "";
                        txtSeSangho2.Text = ""; txtBuseCd2.Text = ""; txtAddr2.Text = ""; txtEmail.Text = ""; txtFaxNo.Text = "";
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2300.LoadReceiver", ex); }
        }

        // ──────────────────────────── 조회 ────────────────────────────
        private void ProSearch()
        {
            // Both ends go through Ymd, which warns and returns null on bad input; the search then
            // stops without touching the grid.
            string stDt = Ymd(txtYY1, txtMM1, txtDD1);
            string edDt = Ymd(txtYY2, txtMM2, txtDD2);
            if (stDt == null || edDt == null) return;
            string saup = AppGlobals.CarSaupCD;
            // The grid shows only lines whose first and second party codes equal these boxes
            // exactly; with no receiver chosen c2 is empty and only rows stored with an empty
            // second code match.
            string c1 = txtCode1.Text.Trim(), c2 = txtCode2.Text.Trim();

            try
            {
                // The grid is cleared before the query; finally always resumes layout and restores
                // the cursor, even when the query throws.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // The LEFT JOIN keeps lines whose customer has no CAR030 row, leaving fax
                    // null. fnGetSearch supplies the name for gubun_230 and receives
                    // AppGlobals.SaupCd, not the car business code. Ordering by date then seq
                    // fixes the grid order, since its columns cannot be sorted.
                    var rows = conn.Query<SegRow>(
                        @"SELECT t.ymd_230, t.jpnm_230, t.cnt_230, t.danga_230, t.hap_230, t.amt_230, t.vat_230, t.gubun_230,
       dbo.fnGetSearch(@FS,'S',t.gubun_230) AS name_010,
       t.no_230, t.tranchk_230, t.tranymd_230, t.trandoc_230, t.tranmsg_230, t.tranno_230, t.tranemail_230,
       c.faxno_030
  FROM CAR230 t
  LEFT JOIN CAR030 c ON c.saup_030=@SA AND c.custcd_030=t.custcd2_230
 WHERE t.saup_230=@SA AND t.ymd_230>=@ST AND t.ymd_230<=@ED AND t.custcd1_230=@C1 AND t.custcd2_230=@C2
 ORDER BY t.ymd_230, t.seq_230 ASC",
                        new { FS = AppGlobals.SaupCd, SA = saup, ST = stDt, ED = edDt, C1 = c1, C2 = c2 }).ToList();
                    foreach (var r in rows)
                    {
                        int ri = dgv.Rows.Add();
                        var row = dgv.Rows[ri];
                        // Null database values become empty text or zero. Quantity and unit price
                        // keep up to two decimals, so 1.5 shows as "1.5" and 3 as "3"; the three
                        // money columns pass through QtyRule.Won and show as whole numbers with
                        // thousands separators.
                        row.Cells[G_YMD].Value = (r.ymd_230 ?? "").Trim();
                        row.Cells[G_JPNM].Value = (r.jpnm_230 ?? "").Trim();
                        row.Cells[G_CNT].Value = (r.cnt_230 ?? 0m).ToString("#,##0.##");
                        row.Cells[G_DANGA].Value = (r.danga_230 ?? 0m).ToString("#,##0.##");
                        row.Cells[G_HAP].Value = QtyRule.Won(r.hap_230 ?? 0m).ToString("#,##0");
                        row.Cells[G_AMT].Value = QtyRule.Won(r.amt_230 ?? 0m).ToString("#,##0");
                        row.Cells[G_VAT].Value = QtyRule.Won(r.vat_230 ?? 0m).ToString("#,##0");
                        row.Cells[G_CODE].Value = (r.gubun_230 ?? "").Trim();
                        row.Cells[G_NAME].Value = (r.name_010 ?? "").Trim();
                        // The voucher number is written as a plain integer string; dgv_CellClick
                        // copies it to txtJunNo, which later selects the row to update, delete or
                        // send.
                        row.Cells[G_NO].Value = (r.no_230 ?? 0m).ToString("0");
                        row.Cells[G_CHK].Value = (r.tranchk_230 ?? "").Trim();
                        row.Cells[G_TYMD].Value = (r.tranymd_230 ?? "").Trim();
                        row.Cells[G_TDOC].Value = (r.trandoc_230 ?? "").Trim();
                        row.Cells[G_TMSG].Value = (r.tranmsg_230 ?? "").Trim();
                        row.Cells[G_TNO].Value = (r.tranno_230 ?? "").Trim();
                        row.Cells[G_EMAIL].Value = (r.tranemail_230 ?? "").Trim();
                        row.Cells[G_FAX].Value = (r.faxno_030 ?? "").Trim();
                    }
                }
                // Totals are recomputed from the grid text just filled, so they always match what
                // is shown.
                ProSegumHap();
                lblStatus.Text = $"  조회 완료 — {stDt}~{edDt}   {dgv.Rows.Count}건";
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2300.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        private void ProSegumHap()
        {
            // Sums the formatted cell text after ParseNum strips the separators, e.g. "11,000" and
            // "5,500" give 16500, shown as "16,500". A cell that does not parse counts as 0.
            decimal h = 0, a = 0, v = 0;
            foreach (DataGridViewRow row in dgv.Rows) { h += ParseNum(row.Cells[G_HAP].Value); a += ParseNum(row.Cells[G_AMT].Value); v += ParseNum(row.Cells[G_VAT].Value); }
            txtTotHap.Text = h.ToString("#,##0"); txtTotAmt.Text = a.ToString("#,##0"); txtTotVat.Text = v.ToString("#,##0");
        }

        // ──────────────────────────── 항목 공급가/세액 계산 — 원 절사 ────────────────────────────
        private void txtDanga_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on the unit price computes the whole line from quantity and price and moves to
            // the tax box, so a second Enter there saves.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            decimal qty = ParseDec(txtCnt.Text), dan = ParseDec(txtDanga.Text);
            // Total = Won(price × quantity), supply amount = Won(total / 1.1), tax = total −
            // supply. Quantity 2 at 5,500 gives 11,000, and 11,000 / 1.1 is exactly 10,000, so the
            // split is 10,000 + 1,000. Because tax is the remainder, supply plus tax always equals
            // the total.
            decimal hap = QtyRule.Won(dan * qty), amt = QtyRule.Won(hap / 1.1m), vat = hap - amt;
            txtHap.Text = hap.ToString("#,##0"); txtAmt.Text = amt.ToString("#,##0"); txtVat.Text = vat.ToString("#,##0");
            txtVat.Focus(); txtVat.SelectAll();
        }

        private void txtHap_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Same split starting from a typed total, e.g. 22,000 gives 20,000 supply and 2,000
            // tax; quantity and price are left as typed.
            decimal hap = ParseNum(txtHap.Text), amt = QtyRule.Won(hap / 1.1m), vat = hap - amt;
            txtAmt.Text = amt.ToString("#,##0"); txtVat.Text = vat.ToString("#,##0");
            txtVat.Focus(); txtVat.SelectAll();
        }

        private void txtVat_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Takes the supply amount and tax as they stand and rebuilds the total as their sum,
            // so a hand-corrected tax changes the total rather than the supply amount; then asks
            // to save.
            decimal amt = ParseNum(txtAmt.Text), vat = ParseNum(txtVat.Text);
            txtHap.Text = (amt + vat).ToString("#,##0");
            ConfirmSave();
        }

        // ──────────────────────────── 저장(CAR230) ────────────────────────────
        private void ConfirmSave()
        {
            // Every save path, whether F8, the toolbar or Enter on the tax box, goes through this
            // Yes/No prompt.
            if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave();
        }

        private void ProSave()
        {
            // Stops when CarFormHelper.CheckCarSaup returns false.
            if (!CarFormHelper.CheckCarSaup(Text)) return;
            string ymd = Ymd(txtYY, txtMM, txtDD);
            if (ymd == null) return;
            string saup = AppGlobals.CarSaupCD;
            string c1 = txtCode1.Text.Trim(), c2 = txtCode2.Text.Trim();
            // Without a receiver code the line would have no second party key, so saving is
            // refused and focus returns to the name box.
            if (string.IsNullOrEmpty(c2)) { MessageBox.Show("공급받는자(거래처)를 선택하세요.", Text); txtCust2.Focus(); return; }
            string jpnm = txtJpnm.Text.Trim();
            decimal hap = ParseNum(txtHap.Text);
            // An empty item name or a zero total ends the save silently, with no message.
            if (string.IsNullOrEmpty(jpnm) || hap == 0) return;
            // A line with both a send date and a document number has been registered with the
            // service; web cancel clears both, and only then can the line be changed.
            if (!string.IsNullOrEmpty(txtTranYmd.Text.Trim()) && !string.IsNullOrEmpty(txtTranDoc.Text.Trim()))
            {
                MessageBox.Show("전자전송이 된 세금계산서입니다. 전송 취소 후 수정하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            decimal cnt = ParseDec(txtCnt.Text), dan = ParseDec(txtDanga.Text);
            decimal amt = ParseNum(txtAmt.Text), vat = ParseNum(txtVat.Text);
            string gubun = lblCode.Text.Trim();
            // A blank choice is saved as the first option.
            string chk = string.IsNullOrEmpty(cboGubun.Text.Trim()) ? "청구" : cboGubun.Text.Trim();
            // Val of the voucher box: 0, including an empty box, means a new line; any other value
            // targets that existing line.
            int no = (int)Math.Round(Conversion.Val(txtJunNo.Text.Trim()));

            try
            {
                Cursor = Cursors.WaitCursor;
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // A new line gets the highest no_230 for the same business, date and party
                    // pair plus one; when there is none ExecuteScalar gives null and the number is
                    // 1.
                    if (no == 0)
                        no = (conn.ExecuteScalar<int?>("SELECT MAX(no_230) FROM CAR230 WHERE saup_230=@SA AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2",
                            new { SA = saup, Y = ymd, C1 = c1, C2 = c2 }) ?? 0) + 1;
                    // One parameter object serves both the UPDATE and the INSERT below.
                    var p = new { SA = saup, Y = ymd, C1 = c1, C2 = c2, NO = no, JP = jpnm, CN = cnt, DG = dan,
                        AM = amt, VT = vat, HP = hap, GB = gubun, TC = chk,
                        B1 = "", B2 = txtBuseCd2.Text.Trim(), U = AppGlobals.SaCD };
                    // Update first. The key is business, date, both parties and number, so a line
                    // is identified by its date as well as its voucher number.
                    int upd = conn.Execute(
                        @"UPDATE CAR230 SET jpnm_230=@JP, cnt_230=@CN, danga_230=@DG, amt_230=@AM, vat_230=@VT, hap_230=@HP,
       gubun_230=@GB, tranchk_230=@TC, sys_delete=@U,
       sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)
 WHERE saup_230=@SA AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO", p);
                    // When no row was updated a new one is inserted with seq 1, start and end
                    // dates both equal to the entry date, the hidden receiver department code as
                    // buse2, and the current time in sys_insert, sys_update and sys_delete.
                    if (upd <= 0)
                        conn.Execute(
                            @"INSERT INTO CAR230 (saup_230,ymd_230,custcd1_230,custcd2_230,no_230,seq_230,
   jpnm_230,cnt_230,danga_230,amt_230,vat_230,hap_230,
   stymd_230,edymd_230,buse1_230,buse2_230,gubun_230,tranchk_230,
   sys_user,sys_insert,sys_update,sys_delete) VALUES (@SA,@Y,@C1,@C2,@NO,1,
 @JP,@CN,@DG,@AM,@VT,@HP,
 @Y,@Y,@B1,@B2,@GB,@TC,
 @U, CONVERT(varchar(50),CAST(GETDATE() AS datetime),20), CONVERT(varchar(50),CAST(GETDATE() AS datetime),20), CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))", p);
                }
                lblStatus.Text = $"  저장 — {ymd} / {c2} / 전표 {no}";
                // The box is cleared before the reload, so the next entry starts as a new line
                // with voucher 0.
                ProBoxClear();
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2300.ProSave", ex); MessageBox.Show("저장 오류: " + ex.Message, Text); }
            finally { Cursor = Cursors.Default; }
        }

        // ──────────────────────────── 삭제 ────────────────────────────
        private void ConfirmDelete()
        {
            // Delete needs a voucher number, and only a grid click fills the voucher box.
            if (string.IsNullOrEmpty(txtJunNo.Text.Trim())) { MessageBox.Show("삭제할 전표를 그리드에서 선택하세요.", Text); return; }
            // DeleteConfirm is used for this prompt instead of MessageBox, as for the other
            // destructive service prompts.
            if (DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProDelete();
        }

        private void ProDelete()
        {
            if (!CarFormHelper.CheckCarSaup(Text)) return;
            // The key is rebuilt from the current box values, so date, parties and number must
            // still be those of the selected line.
            string ymd = Ymd(txtYY, txtMM, txtDD);
            if (ymd == null) return;
            int no = (int)Math.Round(Conversion.Val(txtJunNo.Text.Trim()));
            // Val gives 0 for empty or non-numeric text, and nothing is deleted then.
            if (no == 0) return;
            // Same sent-line guard as in ProSave.
            if (!string.IsNullOrEmpty(txtTranYmd.Text.Trim()) && !string.IsNullOrEmpty(txtTranDoc.Text.Trim()))
            {
                MessageBox.Show("전자전송이 된 세금계산서입니다. 전송 취소 후 삭제하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                using (SqlConnection conn = DbHelper.GetMainConnection())
                    conn.Execute("DELETE FROM CAR230 WHERE saup_230=@SA AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                        new { SA = AppGlobals.CarSaupCD, Y = ymd, C1 = txtCode1.Text.Trim(), C2 = txtCode2.Text.Trim(), NO = no });
                lblStatus.Text = $"  삭제 — 전표 {no}";
                // Clearing then searching leaves no line selected and refreshes the totals.
                ProBoxClear();
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2300.ProDelete", ex); MessageBox.Show("삭제 오류: " + ex.Message, Text); }
            finally { Cursor = Cursors.Default; }
        }

        private void ProBoxClear()
        {
            // Clears item, amounts, voucher and service fields but keeps the date, type code,
            // combo choice, receiver, e-mail and fax, so several lines for one customer can be
            // entered in a row.
            txtJpnm.Text = ""; txtCnt.Text = ""; txtDanga.Text = ""; txtHap.Text = "";
            txtAmt.Text = ""; txtVat.Text = ""; txtJunNo.Text = "";
            txtTranYmd.Text = ""; txtTranDoc.Text = ""; txtTranNo.Text = ""; txtTranMsg.Text = ""; txtError.Text = "";
        }

        private void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks arrive with RowIndex −1.
            if (e.RowIndex < 0) return;
            var row = dgv.Rows[e.RowIndex];
            string ymd = Conversions.ToString(row.Cells[G_YMD].Value ?? "").Trim();
            // Splits a yyyyMMdd value into the three entry boxes, e.g. "20240305" into 2024, 03,
            // 05; a shorter value leaves the current date unchanged.
            if (ymd.Length >= 8) { txtYY.Text = ymd.Substring(0, 4); txtMM.Text = ymd.Substring(4, 2); txtDD.Text = ymd.Substring(6, 2); }
            txtJpnm.Text = Conversions.ToString(row.Cells[G_JPNM].Value ?? "").Trim();
            txtCnt.Text = Conversions.ToString(row.Cells[G_CNT].Value ?? "").Trim();
            txtDanga.Text = Conversions.ToString(row.Cells[G_DANGA].Value ?? "").Trim();
            txtHap.Text = Conversions.ToString(row.Cells[G_HAP].Value ?? "").Trim();
            txtAmt.Text = Conversions.ToString(row.Cells[G_AMT].Value ?? "").Trim();
            txtVat.Text = Conversions.ToString(row.Cells[G_VAT].Value ?? "").Trim();
            // Type code and name come from the row, so a later save keeps the line's own code.
            lblCode.Text = Conversions.ToString(row.Cells[G_CODE].Value ?? "").Trim();
            txtTypeNm.Text = Conversions.ToString(row.Cells[G_NAME].Value ?? "").Trim();
            // Loading the voucher number is what makes a later save update this line instead of
            // inserting a new one.
            txtJunNo.Text = Conversions.ToString(row.Cells[G_NO].Value ?? "").Trim();
            cboGubun.Text = Conversions.ToString(row.Cells[G_CHK].Value ?? "").Trim();
            txtTranYmd.Text = Conversions.ToString(row.Cells[G_TYMD].Value ?? "").Trim();
            txtTranDoc.Text = Conversions.ToString(row.Cells[G_TDOC].Value ?? "").Trim();
            txtTranMsg.Text = Conversions.ToString(row.Cells[G_TMSG].Value ?? "").Trim();
            txtTranNo.Text = Conversions.ToString(row.Cells[G_TNO].Value ?? "").Trim();
            txtEmail.Text = Conversions.ToString(row.Cells[G_EMAIL].Value ?? "").Trim();
            txtFaxNo.Text = Conversions.ToString(row.Cells[G_FAX].Value ?? "").Trim();
            // The status text only informs; ProSave and ProDelete do the blocking.
            if (!string.IsNullOrEmpty(txtTranYmd.Text) && !string.IsNullOrEmpty(txtTranDoc.Text))
                lblStatus.Text = "  전자전송 완료분 — 수정/삭제하려면 전송 취소 필요";
        }

        // ──────────────────────────── 팝빌 전자세금계산서 ────────────────────────────
        /// <summary>팝빌 연동정보(자사) 확인 — 미설정이면 안내.</summary>
        private bool EnsureSupplier()
        {
            // Loads once. A null result is retried on the next call, while a loaded supplier is
            // kept, even with incomplete data, until the form closes.
            if (_sup == null) _sup = PopbillTaxHelper.LoadSupplierCar(AppGlobals.CarSaupCD);
            // The company registration number is checked first, then the service credentials, each
            // with its own message; both must pass before any service call.
            if (_sup == null || string.IsNullOrEmpty(_sup.CorpNum))
            {
                MessageBox.Show("자사 사업자번호가 없습니다. 자사정보(CAR000)를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (!_sup.Configured)
            {
                MessageBox.Show("팝빌 연동정보(아이디/비밀번호/인증키)가 등록되지 않았습니다. 전산관리자에게 문의하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>발행/전송 대상 — 팝빌에 등록된 세금계산서(문서번호) 필요.</summary>
        private string CurDoc()
        {
            // The document number is the management number saved at registration. Empty means the
            // line was never registered; callers stop when this returns empty.
            string doc = txtTranDoc.Text.Trim();
            if (string.IsNullOrEmpty(doc))
                MessageBox.Show("웹사이트 전송된 세금계산서가 아닙니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return doc;
        }

        private void btnEmailCancel_Click(object sender, EventArgs e)   // e-mail 발행취소
        {
            // Cancels issuing only; as the message says, the service document remains and must
            // then be deleted with web cancel. CAR230 is not changed here.
            if (!EnsureSupplier()) return;
            string doc = CurDoc(); if (string.IsNullOrEmpty(doc)) return;
            if (DeleteConfirm.Show("e-mail 발행을 취소하시겠습니까?" + Environment.NewLine
                + "(취소 후 [2. 웹사이트 전송취소] 를 눌러 팝빌 문서를 삭제하세요)", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            // The result's Display text goes to the error box whether the call succeeded or
            // failed.
            var r = PopbillTaxHelper.CancelIssue(_sup, doc);
            txtError.Text = r.Display;
            if (r.Ok) MessageBox.Show("발행취소 되었습니다." + Environment.NewLine + "이어서 [2. 웹사이트 전송취소] 를 눌러 주세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            else MessageBox.Show("발행취소 실패: " + r.Display, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void btnWebSend_Click(object sender, EventArgs e)   // 1. 웹사이트 전송 = 팝빌 등록(Register)
        {
            // Before the prompt, registration requires a receiver, no existing document number, a
            // valid entry date and a saved line with a voucher and item name, checked in that
            // order.
            if (!EnsureSupplier()) return;
            string c2 = txtCode2.Text.Trim();
            if (string.IsNullOrEmpty(c2)) { MessageBox.Show("공급받는자(거래처)를 선택하세요.", Text); return; }
            if (!string.IsNullOrEmpty(txtTranDoc.Text.Trim())) { MessageBox.Show("이미 전송된 세금계산서입니다. 취소 후 재전송하세요.", Text); return; }
            string ymd = Ymd(txtYY, txtMM, txtDD); if (ymd == null) return;
            int no = (int)Math.Round(Conversion.Val(txtJunNo.Text.Trim()));
            if (no == 0 || string.IsNullOrEmpty(txtJpnm.Text.Trim())) { MessageBox.Show("저장된 세금계산서를 그리드에서 선택하세요.", Text); return; }
            if (MessageBox.Show("세금계산서를 팝빌로 전송(등록)하시겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // Receiver details are read fresh from CAR030 on the same connection; without
                    // a receiver registration number nothing is sent.
                    var brcv = PopbillTaxHelper.LoadReceiverCar(conn, AppGlobals.CarSaupCD, c2);
                    if (brcv == null || string.IsNullOrEmpty(brcv.CorpNum)) { MessageBox.Show("거래처 사업자번호가 없습니다. 전송할 수 없습니다.", Text); return; }
                    // A new management number is taken for the car business; it is stored below as
                    // both the document number and the tax-invoice number.
                    string mgt = PopbillTaxHelper.NextMgtNoCar(conn, AppGlobals.CarSaupCD);
                    // Anything other than the second combo choice is sent as the first.
                    string chk = cboGubun.Text.Trim() == "영수" ? "영수" : "청구";
                    // The document is built from the text in the entry box, not from CAR230, so
                    // what is shown is what is sent; the trailing flags and empty string are
                    // passed as they stand.
                    var doc = PopbillTaxHelper.Build(_sup, brcv, mgt, ymd, "과세", chk, txtJpnm.Text.Trim(),
                        txtCnt.Text, txtDanga.Text, txtAmt.Text, txtVat.Text, txtTranMsg.Text.Trim(), false, false, "");
                    var r = PopbillTaxHelper.Register(_sup, doc);
                    txtError.Text = r.Display;
                    if (r.Ok)
                    {
                        // CAR230 is marked only after a successful registration: today's date, the
                        // management number twice, the memo and the e-mail. This mark is what
                        // blocks later saves and deletes.
                        conn.Execute(@"UPDATE CAR230 SET tranymd_230=@TY, trandoc_230=@TD, tranno_230=@TN, tranmsg_230=@TM,
tranemail_230=@EM, sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)
 WHERE saup_230=@SA AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                            new { TY = DateTime.Now.ToString("yyyyMMdd"), TD = mgt, TN = mgt, TM = txtTranMsg.Text.Trim(),
                                EM = txtEmail.Text.Trim(), U = AppGlobals.SaCD, SA = AppGlobals.CarSaupCD, Y = ymd,
                                C1 = txtCode1.Text.Trim(), C2 = c2, NO = no });
                        // The boxes are set here as well, since ProSearch reloads only the grid
                        // and leaves the entry box as it is.
                        txtTranYmd.Text = DateTime.Now.ToString("yyyyMMdd"); txtTranDoc.Text = mgt; txtTranNo.Text = mgt;
                        ProSearch();
                        MessageBox.Show("팝빌로 정상 등록되었습니다. 이어서 'e-mail 전송(발행)'을 하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else MessageBox.Show("전송 실패: " + r.Display, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2300.WebSend", ex); MessageBox.Show("전송 오류: " + ex.Message, Text); }
            finally { Cursor = Cursors.Default; }
        }

        private void btnWebCancel_Click(object sender, EventArgs e)   // 2. 웹사이트 전송취소 = 팝빌 삭제(Delete)
        {
            if (!EnsureSupplier()) return;
            string doc = CurDoc(); if (string.IsNullOrEmpty(doc)) return;
            if (DeleteConfirm.Show("전송된 세금계산서를 팝빌에서 삭제하시겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // Deletes the service document; on success CAR230's send date, document, number and
            // memo are emptied so the line can be edited again.
            var r = PopbillTaxHelper.Delete(_sup, doc);
            txtError.Text = r.Display;
            if (r.Ok)
            {
                try
                {
                    // The key comes from the current boxes as in ProDelete. Any database error is
                    // ignored; the boxes are cleared and success is shown either way.
                    using (SqlConnection conn = DbHelper.GetMainConnection())
                        conn.Execute(@"UPDATE CAR230 SET tranymd_230='', trandoc_230='', tranno_230='', tranmsg_230='',
sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)
 WHERE saup_230=@SA AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                            new { U = AppGlobals.SaCD, SA = AppGlobals.CarSaupCD, Y = Ymd(txtYY, txtMM, txtDD),
                                C1 = txtCode1.Text.Trim(), C2 = txtCode2.Text.Trim(),
                                NO = (int)Math.Round(Conversion.Val(txtJunNo.Text.Trim())) });
                }
                catch { }
                txtTranYmd.Text = ""; txtTranDoc.Text = ""; txtTranNo.Text = "";
                MessageBox.Show("팝빌사이트에서 삭제되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else MessageBox.Show("삭제 실패: " + r.Display, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void btnEmailSend_Click(object sender, EventArgs e)   // 3. e-mail 전송 = 팝빌 Issue
        {
            if (!EnsureSupplier()) return;
            string doc = CurDoc(); if (string.IsNullOrEmpty(doc)) return;
            if (MessageBox.Show("전송된 세금계산서를 발행(e-mail)하시겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // Issuing asks the service to send the registered invoice; on success only
            // tranemail_230 is updated from the e-mail box, and a database error there is ignored.
            var r = PopbillTaxHelper.Issue(_sup, doc);
            txtError.Text = r.Display;
            if (r.Ok)
            {
                try
                {
                    using (SqlConnection conn = DbHelper.GetMainConnection())
                        conn.Execute(@"UPDATE CAR230 SET tranemail_230=@EM, sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)
 WHERE saup_230=@SA AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                            new { EM = txtEmail.Text.Trim(), U = AppGlobals.SaCD, SA = AppGlobals.CarSaupCD,
                                Y = Ymd(txtYY, txtMM, txtDD), C1 = txtCode1.Text.Trim(), C2 = txtCode2.Text.Trim(),
                                NO = (int)Math.Round(Conversion.Val(txtJunNo.Text.Trim())) });
                }
                catch { }
                MessageBox.Show("성공적으로 전자발행 되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else MessageBox.Show("전자발행 실패: " + r.Display, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void btnEmailResend_Click(object sender, EventArgs e)   // e-mail 재발행
        {
            if (!EnsureSupplier()) return;
            string doc = CurDoc(); if (string.IsNullOrEmpty(doc)) return;
            if (MessageBox.Show("e-mail 재발행 하시겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // Resends to the address now in the e-mail box, which may differ from the one stored
            // at registration; the database is not changed.
            var r = PopbillTaxHelper.SendEmail(_sup, doc, txtEmail.Text.Trim());
            txtError.Text = r.Display;
            MessageBox.Show(r.Ok ? "성공적으로 재발행 되었습니다." : "재발행 실패: " + r.Display, Text);
        }

        private void btnDocStatus_Click(object sender, EventArgs e)   // 문서상태확인
        {
            if (!EnsureSupplier()) return;
            string doc = CurDoc(); if (string.IsNullOrEmpty(doc)) return;
            // Read-only status check: a null GetInfo result is shown as a failure text, otherwise
            // the text StateMemo makes from it.
            var info = PopbillTaxHelper.GetInfo(_sup, doc);
            txtError.Text = info == null ? "문서상태 조회 실패" : PopbillTaxHelper.StateMemo(info);
        }

        private void btnFaxSend_Click(object sender, EventArgs e)   // 팩스 전송 — 보조기능
        {
            if (!EnsureSupplier()) return;
            string doc = CurDoc(); if (string.IsNullOrEmpty(doc)) return;
            if (MessageBox.Show("세금계산서를 팩스전송 하시겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // The sender fax comes from the supplier settings and the recipient from the fax box.
            // The button is hidden in the layout, so this handler runs only if it is made visible.
            var r = PopbillTaxHelper.SendFax(_sup, doc, _sup.FaxNo, txtFaxNo.Text.Trim());
            txtError.Text = r.Display;
            MessageBox.Show(r.Ok ? "성공적으로 발송되었습니다." : "발송 실패: " + r.Display, Text);
        }

        private void btnPrintPopup_Click(object sender, EventArgs e)   // 인쇄용 팝업
        {
            if (!EnsureSupplier()) return;
            string doc = CurDoc(); if (string.IsNullOrEmpty(doc)) return;
            // An empty URL from the service stops here with a message.
            string url = PopbillTaxHelper.PrintUrl(_sup, doc);
            if (string.IsNullOrEmpty(url)) { MessageBox.Show("인쇄 URL 조회 실패.", Text); return; }
            // UseShellExecute must be true for a URL to open in the default browser; on .NET Core
            // and later its default is false.
            try { Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }); }
            catch (Exception ex) { ErrorLogger.Log("frmCAR2300.PrintPopup", ex); MessageBox.Show("인쇄 팝업 오류: " + ex.Message, Text); }
        }

        // ──────────────────────────── 유틸 ────────────────────────────
        private string Ymd(TextBox yy, TextBox mm, TextBox dd)
        {
            // Each part is parsed with Val and rounded, e.g. "2024", "3", "5" give "20240305".
            // Year must be at least 1900, month 1..12 and day 1..31; the parts are not checked
            // against each other, so "2024", "2", "31" gives "20240231". Any failure shows one
            // warning and returns null, which every caller treats as stop.
            int y = (int)Math.Round(Conversion.Val(yy.Text.Trim())), m = (int)Math.Round(Conversion.Val(mm.Text.Trim())), d = (int)Math.Round(Conversion.Val(dd.Text.Trim()));
            if (y < 1900 || m < 1 || m > 12 || d < 1 || d > 31) { MessageBox.Show("일자를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return null; }
            return y.ToString("0000") + m.ToString("00") + d.ToString("00");
        }

        /// <summary>
        /// Money parser: strips thousands separators, parses and passes the value through
        /// QtyRule.Won; null or unparsable input gives 0.
        /// </summary>
        private static decimal ParseNum(object v) { decimal o; return decimal.TryParse((Conversions.ToString(v ?? "")).Replace(",", "").Trim(), out o) ? QtyRule.Won(o) : 0m; }
        /// <summary>
        /// Same without Won, for quantity and unit price, which may carry decimals.
        /// </summary>
        private static decimal ParseDec(object v) { decimal o; return decimal.TryParse((Conversions.ToString(v ?? "")).Replace(",", "").Trim(), out o) ? o : 0m; }
        /// <summary>
        /// Condition line printed with the grid report: the raw period boxes and the receiver name.
        /// </summary>
        private string BuildCond() { return $"기간 {txtYY1.Text}-{txtMM1.Text}-{txtDD1.Text}~{txtYY2.Text}-{txtMM2.Text}-{txtDD2.Text}  공급받는자 {txtCust2.Text}"; }

        /// <summary>
        /// Each opens a date picker at the clicked button that writes into its three date boxes.
        /// </summary>
        private void btnCal1_Click(object sender, EventArgs e) { SaleReportHelper.ShowDatePicker(btnCal1, txtYY1, txtMM1, txtDD1); }
        private void btnCal2_Click(object sender, EventArgs e) { SaleReportHelper.ShowDatePicker(btnCal2, txtYY2, txtMM2, txtDD2); }
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnSave_Click(object sender, EventArgs e) { ConfirmSave(); }
        private void btnDelete_Click(object sender, EventArgs e) { ConfirmDelete(); }
        private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintGrid(this, dgv, "세금계산서등록(차량)", BuildCond()); }
        private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e) { Close(); }

        /// <summary>
        /// Writes the four bounds as DWORD values; any registry error is ignored so resizing or
        /// closing never fails because of it.
        /// </summary>
        private void SaveSettings() { try { using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT)) { if (key == null) return; key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord); key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord); key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord); key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord); } } catch { } }
        private void RestoreSettings()
        {
            try
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // Missing values fall back to 40, 40, 1060, 720, and width and height are
                    // raised to MinimumSize (1280×700), so the default width becomes 1280. Without
                    // the key at all, the 1290×780 size set in InitializeComponent_Impl stays.
                    SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)), Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1060)), MinimumSize.Width),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 720)), MinimumSize.Height));
                }
            }
            catch { }
        }

        // ═══════════════════════════ UI 구성 ═══════════════════════════
        #region UI 구성
        private static readonly Font _lblFont = new Font("굴림", 9.0f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10.0f, FontStyle.Bold);
        /// <summary>
        /// Width of each party label and of the period label; the party boxes and the period start
        /// at this offset from their column.
        /// </summary>
        private const int PartyLblW = 120;

        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton(); btnSave = new ToolStripButton(); btnDelete = new ToolStripButton();
            btnPrint = new ToolStripButton(); btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlTop = new Panel();
            txtCode1 = new TextBox(); txtTaxno1 = new TextBox(); txtName1 = new TextBox(); txtCust1 = new TextBox();
            txtAddr1 = new TextBox(); txtUpte1 = new TextBox(); txtJong1 = new TextBox();
            txtCode2 = new TextBox(); txtTaxno2 = new TextBox(); txtName2 = new TextBox(); txtCust2 = new TextBox();
            txtSeSangho2 = new TextBox(); txtAddr2 = new TextBox(); txtUpte2 = new TextBox(); txtJong2 = new TextBox();
            txtBuseCd2 = new TextBox();
            txtYY1 = new TextBox(); txtMM1 = new TextBox(); txtDD1 = new TextBox(); btnCal1 = new Button();
            txtYY2 = new TextBox(); txtMM2 = new TextBox(); txtDD2 = new TextBox(); btnCal2 = new Button();
            dgv = new DataGridView();
            pnlBottom = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox();
            txtTypeNm = new TextBox(); lblCode = new Label(); txtJunNo = new TextBox();
            txtJpnm = new TextBox(); txtCnt = new TextBox(); txtDanga = new TextBox(); txtHap = new TextBox(); txtAmt = new TextBox(); txtVat = new TextBox();
            cboGubun = new ComboBox();
            txtTotHap = new TextBox(); txtTotAmt = new TextBox(); txtTotVat = new TextBox();
            txtTranYmd = new TextBox(); txtTranDoc = new TextBox(); txtTranNo = new TextBox(); txtTranMsg = new TextBox();
            txtEmail = new TextBox(); txtFaxNo = new TextBox(); txtError = new TextBox();
            btnWebSend = new Button(); btnWebCancel = new Button(); btnEmailSend = new Button(); btnEmailResend = new Button();
            btnDocStatus = new Button(); btnFaxSend = new Button(); btnPrintPopup = new Button();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

            // ── 이벤트 연결 ──
            btnSearch.Click += btnSearch_Click; btnSave.Click += btnSave_Click; btnDelete.Click += btnDelete_Click;
            // Handlers for btnEmailCancel and btnCalYmd are attached further down, where those
            // buttons are styled.
            btnPrint.Click += btnPrint_Click; btnPrintSetup.Click += btnPrintSetup_Click; btnClose.Click += btnClose_Click;
            txtCust2.KeyDown += txtCust2_KeyDown;
            btnCal1.Click += btnCal1_Click; btnCal2.Click += btnCal2_Click;
            dgv.CellClick += dgv_CellClick;
            txtDanga.KeyDown += txtDanga_KeyDown; txtHap.KeyDown += txtHap_KeyDown; txtVat.KeyDown += txtVat_KeyDown;
            btnWebSend.Click += btnWebSend_Click; btnWebCancel.Click += btnWebCancel_Click; btnEmailSend.Click += btnEmailSend_Click;
            btnEmailResend.Click += btnEmailResend_Click; btnDocStatus.Click += btnDocStatus_Click;
            btnFaxSend.Click += btnFaxSend_Click; btnPrintPopup.Click += btnPrintPopup_Click;

            // Layout is suspended while the form is built and resumed at the end with
            // PerformLayout.
            SuspendLayout();
            Text = "세금계산서등록(차량)";
            Tag = "FRMCAR2300";
            BackColor = Color.FromArgb(240, 242, 248);
            // With no auto scaling, every hard-coded pixel position below is used as written.
            AutoScaleMode = AutoScaleMode.None;
            // RestoreSettings never goes below this size, since it clamps restored width and
            // height to it.
            MinimumSize = new Size(1280, 700);
            KeyPreview = true;
            Size = new Size(1290, 780);

            // ── 툴바(컬러 뱃지 아이콘) ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // DarkRenderer with DarkColors paints the strip in the same solid color as BackColor
            // instead of the default gradient.
            tsMain.Renderer = new DarkRenderer();
            // Each button gets a caption with its shortcut key, a white letter icon from Ic and
            // its own background color.
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(150, 60, 30));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, btnSave, btnDelete, new ToolStripSeparator(), btnPrint, new ToolStripSeparator(), btnPrintSetup, btnClose });

            // ── 상단: 공급자/공급받는자(넓은 글씨) + 기간(굵은 굴림 10pt) ──
            pnlTop.Dock = DockStyle.Top; pnlTop.BackColor = SaleReportHelper.PanelBg;
            const int Row = 26;
            // The period row starts below the party block: 1 top margin + 24 title + 6 rows × 26 +
            // 2 = 183; the panel is then 183 + 24 + 4 = 211 high.
            int cy = 1 + 24 + Row * 6 + 2;
            pnlTop.Height = cy + 24 + 4;
            // 공급자/공급받는자 타이틀바 (그레이 굵은체 중앙 10pt)
            AddTitle(pnlTop, "공 급 자", 2, 1, 630, Color.FromArgb(214, 219, 227), Color.FromArgb(30, 45, 90));
            // Each title is 630 wide, matching a 120 label plus a 510 box; the receiver side
            // starts at 632, two pixels after the supplier side ends.
            AddTitle(pnlTop, "공 급 받 는 자", 632, 1, 630, RecvBack, Color.FromArgb(30, 45, 90));
            // 공급자/공급받는자 라벨+박스
            PlaceParty(2, 27, Row, false, txtTaxno1, txtName1, txtCust1, txtCode1, txtAddr1, txtUpte1, txtJong1);
            PlaceParty(632, 27, Row, true, txtTaxno2, txtName2, txtCust2, txtCode2, txtAddr2, txtUpte2, txtJong2);
            // All supplier boxes and every receiver box except the name box become read-only; only
            // txtCust2 accepts typing, for the lookup.
            foreach (var tb in new TextBox[] { txtTaxno1, txtCust1, txtCode1, txtName1, txtUpte1, txtJong1, txtAddr1, txtTaxno2, txtCode2, txtName2, txtUpte2, txtJong2, txtAddr2 })
                LockBox(tb);
            txtCust2.ImeMode = ImeMode.Hangul;        // 공급받는자 상호 한글 직접입력
            // These two hidden boxes only carry CAR030 values; txtBuseCd2 is saved as buse2_230.
            txtSeSangho2.Visible = false; txtBuseCd2.Visible = false; // 숨김 보관(CAR030에서 자동)
            // 기간 — 조회일자 라벨 + 날짜 + 캘린더 정사각
            var ldr = new Label { Text = "조회일자", Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), BackColor = Color.FromArgb(255, 255, 192), TextAlign = ContentAlignment.MiddleCenter, BorderStyle = BorderStyle.FixedSingle };
            ldr.SetBounds(2, cy, PartyLblW, 24); pnlTop.Controls.Add(ldr);
            // Period row: year 48 wide, month and day 34, calendar 34, so the start date spans 122
            // to 272, the "~" sits at 272 and the end date starts at 286.
            int x = 122;
            StyleDate(txtYY1, x, 48, cy); StyleDate(txtMM1, x + 48, 34, cy); StyleDate(txtDD1, x + 82, 34, cy); StyleCal(btnCal1, x + 116, cy);
            pnlTop.Controls.Add(new Label { Text = "~", Location = new Point(x + 150, cy), Size = new Size(14, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });
            StyleDate(txtYY2, x + 164, 48, cy); StyleDate(txtMM2, x + 212, 34, cy); StyleDate(txtDD2, x + 246, 34, cy); StyleCal(btnCal2, x + 280, cy);
            pnlTop.Controls.AddRange(new Control[] { txtSeSangho2, txtBuseCd2, txtYY1, txtMM1, txtDD1, btnCal1, txtYY2, txtMM2, txtDD2, btnCal2 });

            // ── 정산내역 Grid ──
            ConfigGrid(dgv, 22);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("작성일", 90, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품목", 200, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("수량", 60, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단가", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("합계", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("세액", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("코드", 60, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("명칭", 220, ContentAlignment.MiddleLeft));
            string[] hidden = { "전표", "구분", "전송일", "문서번호", "메세지", "전송구분", "이메일", "팩스" };
            // The eight hidden columns complete indexes 9 to 16; their header texts are not read
            // by the code, which uses only the G_ indexes.
            foreach (var h in hidden) { var cc = NewCol(h, 80, ContentAlignment.MiddleLeft); cc.Visible = false; dgv.Columns.Add(cc); }

            // ── 하단 입력 박스 ──
            pnlBottom.Dock = DockStyle.Bottom; pnlBottom.BackColor = SaleReportHelper.PanelBg; pnlBottom.Height = 214;
            // 작성일/유형
            AddHdr(pnlBottom, "작성일", 2, 4, 152);
            StyleDate(txtYY, 2, 48, 26); StyleDate(txtMM, 50, 34, 26); StyleDate(txtDD, 84, 34, 26);
            StyleCal(btnCalYmd, 118, 26); btnCalYmd.Width = 36; btnCalYmd.Click += (s, e) => SaleReportHelper.ShowDatePicker(btnCalYmd, txtYY, txtMM, txtDD);
            AddHdr(pnlBottom, "유형", 154, 4, 330);
            StyleTxt(txtTypeNm, 154, 270, 26); txtTypeNm.ImeMode = ImeMode.Hangul;   // 명칭, 한글
            // Shows the type code that ProSave writes to gubun_230; being a label, it cannot be
            // edited.
            lblCode.SetBounds(424, 26, 60, 24); lblCode.BorderStyle = BorderStyle.FixedSingle; lblCode.TextAlign = ContentAlignment.MiddleCenter;
            lblCode.BackColor = Color.FromArgb(245, 247, 252); lblCode.Font = _tbFont;
            // Totals are read-only and filled only by ProSegumHap.
            AddHdr(pnlBottom, "총합계", 882, 4, 130); StyleNum(txtTotHap, 882, 130, 26); LockBox(txtTotHap);
            AddHdr(pnlBottom, "공급가", 1012, 4, 130); StyleNum(txtTotAmt, 1012, 130, 26); LockBox(txtTotAmt);
            AddHdr(pnlBottom, "세액", 1142, 4, 120); StyleNum(txtTotVat, 1142, 120, 26); LockBox(txtTotVat);
            // 품목/수량/단가/합계/공급가/세액/구분
            AddHdr(pnlBottom, "품목", 2, 52, 400); StyleTxt(txtJpnm, 2, 400, 74); txtJpnm.ImeMode = ImeMode.Hangul;
            AddHdr(pnlBottom, "수량", 402, 52, 70); StyleNum(txtCnt, 402, 70, 74);
            AddHdr(pnlBottom, "단가", 472, 52, 110); StyleNum(txtDanga, 472, 110, 74);
            AddHdr(pnlBottom, "합계", 582, 52, 130); StyleNum(txtHap, 582, 130, 74);
            AddHdr(pnlBottom, "공급가", 712, 52, 130); StyleNum(txtAmt, 712, 130, 74);
            AddHdr(pnlBottom, "부가세", 842, 52, 120); StyleNum(txtVat, 842, 120, 74);
            AddHdr(pnlBottom, "구분", 962, 52, 80);
            cboGubun.SetBounds(962, 74, 80, 24); cboGubun.DropDownStyle = ComboBoxStyle.DropDownList; cboGubun.Font = _tbFont;
            // 전표/전송일/문서번호/전송메세지/이메일/팩스/전송오류
            AddHdr(pnlBottom, "전표", 2, 100, 50); StyleNum(txtJunNo, 2, 50, 122);
            // Voucher, send date, document number and error boxes are read-only; they are filled
            // from the grid or by the service actions.
            LockBox(txtJunNo); txtJunNo.TextAlign = HorizontalAlignment.Center;
            AddHdr(pnlBottom, "전송일", 52, 100, 100); StyleTxt(txtTranYmd, 52, 100, 122);
            LockBox(txtTranYmd); txtTranYmd.TextAlign = HorizontalAlignment.Center;
            AddHdr(pnlBottom, "문서번호", 152, 100, 160); StyleTxt(txtTranDoc, 152, 160, 122);
            LockBox(txtTranDoc);
            AddHdr(pnlBottom, "전송메세지", 312, 100, 260); StyleTxt(txtTranMsg, 312, 260, 122);
            txtTranMsg.ImeMode = ImeMode.Hangul; txtTranMsg.MaxLength = 100; TextByteLimit.Attach(txtTranMsg, 100);  // 팝빌 Memo 제한 100바이트(한글2)
            TextByteLimit.Attach(txtEmail, 50);  // Email 제한 50바이트(영문1)
            // MaxLength counts characters while TextByteLimit counts bytes, so both limits apply
            // to the e-mail box at 50.
            AddHdr(pnlBottom, "이메일", 572, 100, 240); StyleTxt(txtEmail, 572, 240, 122); txtEmail.MaxLength = 50;
            AddHdr(pnlBottom, "팩스", 812, 100, 130); StyleTxt(txtFaxNo, 812, 130, 122);
            AddHdr(pnlBottom, "전송오류", 942, 100, 320); StyleTxt(txtError, 942, 320, 122);
            LockBox(txtError);
            // Still added to the panel and filled with the document number, but not shown.
            txtTranNo.Visible = false; // 세금계산서번호(팝빌 문서번호와 동일 사용 — 숨김)
            // ── 전송 버튼 ──
            foreach (var b in new[] { btnWebSend, btnEmailSend, btnEmailCancel, btnWebCancel, btnFaxSend, btnPrintPopup, btnEmailResend, btnDocStatus })
                StylePbBtn(b, "", 0, 154);
            btnEmailCancel.BackColor = Color.FromArgb(150, 70, 50);  // 발행취소 = 어두운주황(취소성)
            btnWebCancel.BackColor = Color.FromArgb(150, 70, 50);
            btnEmailCancel.Click += btnEmailCancel_Click;
            // Place lays out the four main service buttons; its return value plus 30 pixels is the
            // x used for the print, resend and status buttons.
            int right = TaxIssueLayout.Place(pnlBottom, 2, 154, 26, 184, 26,
                btnWebSend, btnEmailSend, btnEmailCancel, btnWebCancel) + 30;
            btnFaxSend.Visible = false;
            TaxIssueLayout.Put(btnPrintPopup, "인쇄용팝업", right, 154, 26);
            TaxIssueLayout.Put(btnEmailResend, "e-mail 재발행", right, 184, 26);
            // The status button sits one button width plus 4 pixels to the right of the resend
            // button.
            TaxIssueLayout.Put(btnDocStatus, "문서상태확인", right + TaxIssueLayout.BtnW + 4, 184, 26);

            pnlBottom.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCalYmd, txtTypeNm, lblCode, txtJunNo,
                txtTotHap, txtTotAmt, txtTotVat,
                txtJpnm, txtCnt, txtDanga, txtHap, txtAmt, txtVat, cboGubun,
                txtTranYmd, txtTranDoc, txtTranNo, txtTranMsg, txtEmail, txtFaxNo, txtError,
                btnWebSend, btnWebCancel, btnEmailSend, btnEmailCancel, btnEmailResend, btnDocStatus, btnFaxSend, btnPrintPopup });

            // ── 상태바 ──
            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold); lblStatus.AutoSize = true;
            lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is resolved from the last-added control backwards, so the status bar,
            // toolbar and top and bottom panels claim their edges first and the grid, added first,
            // fills what is left.
            Controls.Add(dgv);
            Controls.Add(pnlBottom);
            Controls.Add(pnlTop);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            // Each set of year, month and day boxes is handed to DateInputFormatter; its behaviour
            // is defined outside this form.
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            DateInputFormatter.Attach(txtYY1, txtMM1, txtDD1);
            DateInputFormatter.Attach(txtYY2, txtMM2, txtDD2);
            ResumeLayout(false); PerformLayout();
        }

        private void AddTitle(Control parent, string text, int x, int y, int w, Color back, Color fore)
        {
            // Used for the two party headings: fixed 24 high, centred and bordered, with the
            // caller's colors.
            var l = new Label { Text = text, Font = new Font("굴림", 10f, FontStyle.Bold), AutoSize = false, ForeColor = fore, BackColor = back, TextAlign = ContentAlignment.MiddleCenter, BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, w, 24); parent.Controls.Add(l);
        }

        // 공급자/공급받는자 라벨+박스(라벨 w120 + 박스 w510, 상호 줄은 상호 w410 + 코드 w100)
        private void PlaceParty(int x, int y0, int pitch, bool recv, TextBox taxno, TextBox name, TextBox cust, TextBox code, TextBox addr, TextBox upte, TextBox jong)
        {
            // Boxes start right of the 120 label and are 510 wide; on the name row the space is
            // split into a 410 name box and a 100 code box, e.g. at x 752 and 1162 on the receiver
            // side.
            int bx = x + PartyLblW, w = 510;
            var items = new[] {
                ("사업자번호", taxno), ("대표자", name), ("상호", cust), ("사업장주소", addr), ("업태", upte), ("종목", jong) };
            for (int i = 0; i < items.Length; i++)
            {
                int yy = y0 + pitch * i;
                var l = new Label { Text = items[i].Item1, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80),
                    BackColor = recv ? RecvBack : Color.FromArgb(214, 219, 227), TextAlign = ContentAlignment.MiddleCenter, BorderStyle = BorderStyle.FixedSingle };
                l.SetBounds(x, yy, PartyLblW, 24); pnlTop.Controls.Add(l);
                // Matched by reference, so the code box is placed only beside whichever box was
                // passed as cust.
                if (items[i].Item2 == cust)
                {
                    StyleTxt(cust, bx, w - 100, yy);          // 상호 w410
                    StyleTxt(code, bx + w - 100, 100, yy);   // 오른쪽 w100 — 코드
                    code.TextAlign = HorizontalAlignment.Center; code.Visible = true;
                }
                else StyleTxt(items[i].Item2, bx, w, yy);     // w510
            }
            // All seven boxes are added here, including the code box, which is not in the items
            // list.
            pnlTop.Controls.AddRange(new Control[] { taxno, name, cust, code, addr, upte, jong });
        }

        // 뷰 전용(원본 VB6 Locked) — 회색조 배경 + 탭정지 해제
        private static void LockBox(TextBox tb)
        {
            // Read-only with no tab stop, so Tab skips the view-only boxes.
            tb.ReadOnly = true;
            tb.TabStop = false; tb.BackColor = Color.FromArgb(245, 247, 252);
        }

        private static void StyleDate(TextBox tb, int x, int w, int y)
        {
            StyleTxt(tb, x, w, y); tb.TextAlign = HorizontalAlignment.Center;
        }
        // 캘린더 정사각 버튼(📅)
        private static void StyleCal(Button b, int x, int y)
        {
            // Square 34×24 button, the same height as the date boxes, left out of the tab order.
            b.SetBounds(x, y, 34, 24);
            b.Text = "📅";
            b.Font = new Font("Segoe UI Symbol", 10f);
            b.FlatStyle = FlatStyle.Flat; b.FlatAppearance.BorderSize = 0;
            b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White;
            b.Cursor = Cursors.Hand; b.TabStop = false;
        }
        // 전송 버튼 — 글자/위치는 TaxIssueLayout에서 지정
        private static void StylePbBtn(Button b, string text, int x, int y)
        {
            // Provisional 120×28 bounds; TaxIssueLayout later sets the final position, size and
            // caption.
            b.SetBounds(x, y, 120, 28);
            b.Text = text;
            b.FlatStyle = FlatStyle.Flat; b.FlatAppearance.BorderSize = 0;
            b.BackColor = Color.FromArgb(70, 90, 130); b.ForeColor = Color.White;
            b.Font = new Font("굴림", 9f, FontStyle.Bold); b.Cursor = Cursors.Hand; b.TabStop = false;
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // Headers are 22 high and sit right above their boxes, e.g. a header at y 4 ends at
            // 26, where the boxes start.
            l.SetBounds(x, y, w, 22); parent.Controls.Add(l);
        }

        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            // Same size and font as StyleTxt, right-aligned for numbers.
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Right;
        }

        private static void StyleTxt(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            // With user row adding off, Rows.Count is exactly the number of loaded lines, as shown
            // in the status text after a search.
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Regular);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 26; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            // The header font comes from AppFontManager, so it follows the application's grid
            // font.
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only MiddleCenter and MiddleRight are mapped; any other alignment becomes
            // MiddleLeft. Sorting is disabled so rows keep the query order.
            DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) a = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight) a = DataGridViewContentAlignment.MiddleRight;
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text, Width = width, SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
            };
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // Fixed 104×32 size with the icon on the left and the text on the right.
            b.Text = txt; b.AutoSize = false; b.Size = new Size(104, 32); b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }

        private static Image Ic(string letter)
        {
            // A white letter drawn centred on a transparent 20×20 bitmap; the colored badge behind
            // it is the button's background.
            var bmp = new Bitmap(20, 20);
            using (Graphics gg = Graphics.FromImage(bmp))
            {
                gg.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                gg.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (Font f = new Font("굴림", 10f, FontStyle.Bold))
                using (StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    gg.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }
        #endregion

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Exists only to hand DarkColors to the professional renderer.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// All gradient stops and the border use the toolbar color, so the strip looks flat.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        // ── 데이터 모델 ──
        private class SegRow
        {
            /// <summary>
            /// Dapper maps result columns to these properties by name, so they must match the
            /// SELECT list in ProSearch; nullable decimals let NULL columns arrive as null, which
            /// ProSearch shows as 0.
            /// </summary>
            public string ymd_230 { get; set; } public string jpnm_230 { get; set; }
            public decimal? cnt_230 { get; set; } public decimal? danga_230 { get; set; }
            public decimal? hap_230 { get; set; } public decimal? amt_230 { get; set; } public decimal? vat_230 { get; set; }
            public string gubun_230 { get; set; } public string name_010 { get; set; }
            public decimal? no_230 { get; set; } public string tranchk_230 { get; set; }
            public string tranymd_230 { get; set; } public string trandoc_230 { get; set; }
            public string tranmsg_230 { get; set; } public string tranno_230 { get; set; }
            public string tranemail_230 { get; set; } public string faxno_030 { get; set; }
        }
        private class CompanyRow
        {
            /// <summary>
            /// Property names match the column list queried in ProCompany.
            /// </summary>
            public string code_000 { get; set; } public string sangho_000 { get; set; } public string name_000 { get; set; }
            public string upte_000 { get; set; } public string jong_000 { get; set; } public string taxno_000 { get; set; }
            public string addr1_000 { get; set; } public string addr2_000 { get; set; }
        }
        private class RecvRow
        {
            /// <summary>
            /// Property names match the column list queried in LoadReceiver.
            /// </summary>
            public string name_030 { get; set; } public string taxno_030 { get; set; }
            public string addr11_030 { get; set; } public string addr12_030 { get; set; }
            public string upte_030 { get; set; } public string jong_030 { get; set; }
            public string sesangho_030 { get; set; } public string buse_030 { get; set; }
            public string damemail_030 { get; set; } public string faxno_030 { get; set; }
        }
    }
}
