/*
 * Runs a Windows Forms screen for entering sales tax-invoice lines between the own business (read
 * from WJ000) and a chosen customer (read from WJ030), stored as WJ230 rows, and for sending a
 * saved line through PopbillTaxHelper. A customer pick or a period search fills the grid. A grid
 * click copies a row into the bottom entry boxes and records its stored date in _origYmd, which
 * KeyYmd, ProSave, ProDelete and the send handlers use to find the stored row. Saving and deleting
 * rerun ProSearch. Send, issue and cancel act on the document number in txtTranDoc and write their
 * results back to that same row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    [DesignerGenerated()]
    public class frmSEG2300 : Form
    {
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER where SaveSettings writes the window's position
        /// and size and RestoreSettings reads them back.
        /// </summary>
        const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSEG2300";
        /// <summary>
        /// Set only in Form_Shown. Until then Form_Resize writes nothing, so sizing during Load and
        /// RestoreSettings never reaches the registry.
        /// </summary>
        bool _formShown;
        /// <summary>
        /// Calendar button for the entry date boxes. Its click is wired by a lambda inside
        /// InitializeComponent_Impl rather than by a named method.
        /// </summary>
        Button btnCalYmd;

        // 자동입력 유형코드
        const string DEF_TYPE_CD = "211";
        /// <summary>
        /// Form_Load and txtDD_KeyDown put this code/name pair back into lblCode and txtTypeNm, and
        /// ProSave stores lblCode's text as gubun_230.
        /// </summary>
        const string DEF_TYPE_NM = "매출/세금계산서-과세분세금계산서";
        /// <summary>
        /// Checked only in txtJpnm_KeyDown and only for new entries. With four rows in the grid,
        /// Enter on the item box refuses a fifth line, while editing a loaded row still moves on.
        /// </summary>
        const int MAX_ROWS = 4;     // 전표 최대 품목 행수

        // 그리드 컬럼 인덱스
        const int G_YMD = 0, G_JPNM = 1, G_CNT = 2, G_DANGA = 3, G_HAP = 4,
                  G_AMT = 5, G_VAT = 6, G_CODE = 7, G_NAME = 8, G_NO = 9;
        // 숨김: 구분 전송일 문서번호 메세지 전송구분 이메일 팩스
        const int G_CHK = 10, G_TYMD = 11, G_TDOC = 12, G_TMSG = 13,
                  G_TNO = 14, G_EMAIL = 15, G_FAX = 16;

        /// <summary>
        /// Null until EnsureSupplier first loads it. Once a non-null value is cached, it is reused
        /// for the life of the form and never reloaded.
        /// </summary>
        PopbillTaxHelper.Supplier _sup;   // 팝빌 공급 설정 (지연 로드)

        /// <summary>
        /// Width of the label column in each party block. PlaceParty gives the value boxes the
        /// remaining 630 − 120 = 510 pixels.
        /// </summary>
        const int PartyLblW = 120;

        System.ComponentModel.IContainer components;
        ToolStrip tsMain;
        ToolStripButton btnSearch, btnSave, btnDelete, btnPrint, btnPrintSetup, btnClose;
        Panel pnlTop;
        TextBox txtCode1, txtTaxno1, txtName1, txtCust1, txtAddr1, txtUpte1, txtJong1;
        TextBox txtCode2, txtTaxno2, txtName2, txtCust2, txtSeSangho2, txtAddr2, txtUpte2, txtJong2, txtBuseCd2;
        TextBox txtYY1, txtMM1, txtDD1;
        Button btnCal1;
        TextBox txtYY2, txtMM2, txtDD2;
        Button btnCal2;
        DataGridView dgv;
        Panel pnlBottom;
        TextBox txtYY, txtMM, txtDD, txtTypeNm;
        Label lblCode;
        TextBox txtJunNo, txtJpnm, txtCnt, txtDanga, txtHap, txtAmt, txtVat;
        ComboBox cboGubun;
        TextBox txtTotHap, txtTotAmt, txtTotVat;
        TextBox txtTranYmd, txtTranDoc, txtTranNo, txtTranMsg, txtEmail, txtFaxNo, txtError;
        Button btnWebSend, btnWebCancel, btnEmailSend, btnEmailResend, btnDocStatus, btnFaxSend, btnPrintPopup;
        StatusStrip stBar;
        ToolStripStatusLabel lblStatus;
        /// <summary>
        /// Stored yyyyMMdd date of the row last loaded from the grid, or empty for a new entry.
        /// LoadRow sets it and ProBoxClear empties it. Because the WHERE clauses use it, a row
        /// whose date box was edited is still found under its stored date.
        /// </summary>
        string _origYmd = "";
        /// <summary>
        /// Created here rather than in InitializeComponent_Impl, which only styles, positions and
        /// wires it.
        /// </summary>
        readonly Button btnEmailCancel = new Button();

        // ════════════════════════════════════════
        //  DB row records
        // ════════════════════════════════════════
        class SegRow
        {
            /// <summary>
            /// Dapper maps each SELECT column to the property of the same name, so these names must
            /// match ProSearch's column list. name_010 is an alias, and faxno_030 comes from the
            /// joined WJ030.
            /// </summary>
            public string ymd_230 { get; set; }
            public string jpnm_230 { get; set; }
            public decimal? cnt_230 { get; set; }
            public decimal? danga_230 { get; set; }
            public decimal? hap_230 { get; set; }
            public decimal? amt_230 { get; set; }
            public decimal? vat_230 { get; set; }
            public string gubun_230 { get; set; }
            public string name_010 { get; set; }
            public decimal? no_230 { get; set; }
            public string tranchk_230 { get; set; }
            public string tranymd_230 { get; set; }
            public string trandoc_230 { get; set; }
            public string tranmsg_230 { get; set; }
            public string tranno_230 { get; set; }
            public string tranemail_230 { get; set; }
            public string faxno_030 { get; set; }
        }

        /// <summary>
        /// Holds the stored values that btnWebSend_Click compares with the entry boxes and then
        /// sends. trandoc_230 tells whether the row was already transmitted.
        /// </summary>
        class SavedRow
        {
            public string jpnm_230 { get; set; }
            public decimal? cnt_230 { get; set; }
            public decimal? danga_230 { get; set; }
            public decimal? amt_230 { get; set; }
            public decimal? vat_230 { get; set; }
            public string tranchk_230 { get; set; }
            public string trandoc_230 { get; set; }
        }

        /// <summary>
        /// One WJ000 row for the current business, read by ProCompany to fill the supplier block.
        /// </summary>
        class CompanyRow
        {
            public string code_000 { get; set; }
            public string sangho_000 { get; set; }
            public string name_000 { get; set; }
            public string upte_000 { get; set; }
            public string jong_000 { get; set; }
            public string taxno_000 { get; set; }
            public string addr1_000 { get; set; }
            public string addr2_000 { get; set; }
        }

        /// <summary>
        /// One WJ030 customer row for the receiver block. LoadReceiver joins the two address parts
        /// and copies the email and fax into the transmit boxes.
        /// </summary>
        class RecvRow
        {
            public string name_030 { get; set; }
            public string taxno_030 { get; set; }
            public string addr11_030 { get; set; }
            public string addr12_030 { get; set; }
            public string upte_030 { get; set; }
            public string jong_030 { get; set; }
            public string sesangho_030 { get; set; }
            public string buse_030 { get; set; }
            public string damemail_030 { get; set; }
            public string faxno_030 { get; set; }
        }

        public frmSEG2300()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            // Must follow InitializeComponent_Impl, because the six money boxes are only created
            // there and are still null before it.
            WonInput.Attach(txtHap, txtAmt, txtVat, txtTotHap, txtTotAmt, txtTotVat);
            // Handlers are attached after the controls are built, so the Size assignment inside
            // InitializeComponent_Impl raises no Form_Resize save.
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        void Form_Load(object sender, EventArgs e)
        {
            // Runs first so the restored bounds are in place before the form appears.
            RestoreSettings();
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
            // The search period defaults to the whole current month, from the 1st through
            // DaysInMonth. For example, February 2024 gives 01 to 29.
            txtYY1.Text = now.ToString("yyyy"); txtMM1.Text = now.ToString("MM"); txtDD1.Text = "01";
            txtYY2.Text = now.ToString("yyyy"); txtMM2.Text = now.ToString("MM");
            txtDD2.Text = DateTime.DaysInMonth(now.Year, now.Month).ToString("00");
            // Items are added here, not during construction. Index 0 (청구) is the default, and
            // ProSave also falls back to it when the box is empty.
            cboGubun.Items.AddRange(new object[] { "청구", "영수" });
            cboGubun.SelectedIndex = 0;
            lblCode.Text = DEF_TYPE_CD;
            txtTypeNm.Text = DEF_TYPE_NM;
            // Must run before any customer lookup, since LoadReceiver and ProSearch read txtCode1,
            // which is filled here from WJ000.
            ProCompany();
        }

        void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // Focus starts on the customer name, since ProSave and the send handlers refuse to act
            // without a receiver code.
            txtCust2.Focus();
        }

        void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are skipped while minimized, because a minimized window's position and size
            // are not its normal ones and would be restored next time.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMSEG2300");
        }

        void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning true marks the key as handled so the focused control does not also get it.
            // F9 and F12 make the same calls as the toolbar print and setup buttons.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F8: ConfirmSave(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "세금계산서등록", BuildCond()); return true;
                case Keys.F11: ConfirmDelete(); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ──────────────────────────────────────
        //  자사사업장 불러오기
        // ──────────────────────────────────────
        void ProCompany()
        {
            // Errors are only logged, and the screen keeps working with whatever the supplier
            // boxes held.
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // The row is looked up by code_000 = AppGlobals.SaupCd. If no row exists, the
                    // supplier boxes are left unchanged.
                    var c = conn.QueryFirstOrDefault<CompanyRow>(
                        @"SELECT code_000, sangho_000, name_000, upte_000, jong_000, taxno_000,
                                 addr1_000, addr2_000 FROM WJ000 WHERE code_000=@S", new { S = AppGlobals.SaupCd });
                    if (c != null)
                    {
                        txtCode1.Text = (c.code_000 ?? "").Trim();
                        txtCust1.Text = (c.sangho_000 ?? "").Trim();
                        txtName1.Text = (c.name_000 ?? "").Trim();
                        txtUpte1.Text = (c.upte_000 ?? "").Trim();
                        txtJong1.Text = (c.jong_000 ?? "").Trim();
                        txtTaxno1.Text = (c.taxno_000 ?? "").Trim();
                        // Address parts are trimmed, joined with a space and trimmed again, so a
                        // missing second part leaves no trailing space: "A" + " " + "" becomes
                        // "A".
                        txtAddr1.Text = (((c.addr1_000 ?? "").Trim() + " " + (c.addr2_000 ?? "").Trim())).Trim();
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmSEG2300.ProCompany", ex); }
        }

        // ──────────────────────────────────────
        //  공급받는자(거래처) 선택
        // ──────────────────────────────────────
        void txtCust2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // An empty name does nothing, so the previous receiver stays in place.
            if (string.IsNullOrEmpty(txtCust2.Text.Trim())) { txtCust2.Focus(); return; }
            // The grid and entry boxes are cleared before the lookup, so the previous customer's
            // rows are gone even if the pick is then cancelled.
            dgv.Rows.Clear();
            // Runs on the now-empty grid, so all three totals reset to 0.
            ProSegumHap();
            ProBoxClear();
            // CustSearchHelper.Search gets the typed text and returns null when nothing is chosen.
            // A non-null result supplies CustCd and Sangho.
            var sel = CustSearchHelper.Search(txtCust2.Text, "매출처", "", this);
            if (sel == null) { txtCust2.Focus(); txtCust2.SelectAll(); return; }
            LoadReceiver(sel.CustCd, sel.Sangho);
            // Focus moves to the period start, and Enter on the period end box then runs the
            // search.
            txtYY1.Focus();
        }

        void LoadReceiver(string custCd, string sangho)
        {
            // Code and name are set before the query, so they still show when WJ030 has no row or
            // the query fails.
            txtCode2.Text = custCd;
            txtCust2.Text = sangho;
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // The key is the supplier code from txtCode1 plus the chosen customer code.
                    var r = conn.QueryFirstOrDefault<RecvRow>(
                        @"SELECT name_030, taxno_030, addr11_030, addr12_030, upte_030, jong_030,
                                 sesangho_030, buse_030, damemail_030, faxno_030
                           FROM WJ030 WHERE saup_030=@S AND custcd_030=@C",
                        new { S = txtCode1.Text.Trim(), C = custCd });
                    if (r != null)
                    {
                        txtName2.Text = (r.name_030 ?? "").Trim();
                        txtTaxno2.Text = (r.taxno_030 ?? "").Trim();
                        txtUpte2.Text = (r.upte_030 ?? "").Trim();
                        txtJong2.Text = (r.jong_030 ?? "").Trim();
                        txtSeSangho2.Text = (r.sesangho_030 ?? "").Trim();
                        txtBuseCd2.Text = (r.buse_030 ?? "").Trim();
                        txtAddr2.Text = (((r.addr11_030 ?? "").Trim() + " " + (r.addr12_030 ?? "").Trim())).Trim();
                        txtEmail.Text = (r.damemail_030 ?? "").Trim();
                        txtFaxNo.Text = (r.faxno_030 ?? "").Trim();
                    }
                    else
                    {
                        // With no matching row, every receiver field is blanked so values from the
                        // previous customer do not carry into a save or send.
                        txtName2.Text = ""; txtTaxno2.Text = ""; txtUpte2.Text = "";
                        txtJong2.Text = ""; txtSeSangho2.Text = ""; txtBuseCd2.Text = "";
                        txtAddr2.Text = ""; txtEmail.Text = ""; txtFaxNo.Text = "";
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmSEG2300.LoadReceiver", ex); }
        }

        // ──────────────────────────────────────
        //  조회
        // ──────────────────────────────────────
        void ProSearch()
        {
            // Both dates go through Ymd, which warns and moves focus on a bad date. Either one
            // failing stops the search before the grid is touched.
            string st = Ymd(txtYY1, txtMM1, txtDD1), ed = Ymd(txtYY2, txtMM2, txtDD2);
            if (st == null || ed == null) return;
            // custcd1_230 is matched to the supplier code and custcd2_230 to the receiver code.
            // With no receiver chosen, C2 is an empty string.
            string custCd1 = txtCode1.Text.Trim(), custCd2 = txtCode2.Text.Trim();
            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended while rows are added one by one, and resumed in finally so
                // it comes back even if the query throws.
                dgv.SuspendLayout();
                // Emptied before the query, so after an error the grid stays empty rather than
                // showing stale rows.
                dgv.Rows.Clear();
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // Dates compare as yyyyMMdd strings, so the inclusive string range works as a
                    // date range. Rows come back in date and then seq order, and fnGetSearch
                    // supplies the type name for each gubun code.
                    foreach (var r in conn.Query<SegRow>(
                        @"SELECT t.ymd_230, t.jpnm_230, t.cnt_230, t.danga_230, t.hap_230, t.amt_230, t.vat_230, t.gubun_230,
                                 dbo.fnGetSearch(@S,'S',t.gubun_230) AS name_010,
                                 t.no_230, t.tranchk_230, t.tranymd_230, t.trandoc_230, t.tranmsg_230, t.tranno_230, t.tranemail_230,
                                 c.faxno_030
                           FROM WJ230 t
                           LEFT JOIN WJ030 c ON c.saup_030=@C1 AND c.custcd_030=t.custcd2_230
                          WHERE t.saup_230=@S AND t.ymd_230>=@ST AND t.ymd_230<=@ED AND t.custcd1_230=@C1 AND t.custcd2_230=@C2
                          ORDER BY t.ymd_230, t.seq_230 ASC",
                        new { S = AppGlobals.SaupCd, C1 = custCd1, C2 = custCd2, ST = st, ED = ed }).AsList())
                    {
                        int idx = dgv.Rows.Add();
                        var row = dgv.Rows[idx];
                        row.Cells[G_YMD].Value = (r.ymd_230 ?? "").Trim();
                        row.Cells[G_JPNM].Value = (r.jpnm_230 ?? "").Trim();
                        // Quantity and unit price keep up to two decimals and drop trailing zeros:
                        // 2.50 shows as 2.5, and 1234 as 1,234.
                        row.Cells[G_CNT].Value = (r.cnt_230 ?? 0m).ToString("#,##0.##");
                        row.Cells[G_DANGA].Value = (r.danga_230 ?? 0m).ToString("#,##0.##");
                        // Money columns go through QtyRule.Won and are then formatted with
                        // thousands separators and no decimals.
                        row.Cells[G_HAP].Value = QtyRule.Won(r.hap_230 ?? 0m).ToString("#,##0");
                        row.Cells[G_AMT].Value = QtyRule.Won(r.amt_230 ?? 0m).ToString("#,##0");
                        row.Cells[G_VAT].Value = QtyRule.Won(r.vat_230 ?? 0m).ToString("#,##0");
                        row.Cells[G_CODE].Value = (r.gubun_230 ?? "").Trim();
                        row.Cells[G_NAME].Value = (r.name_010 ?? "").Trim();
                        // The voucher number is written as plain digits (format 0), the same text
                        // ReloadRow builds to find a row again.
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
                // Totals are recomputed from the freshly loaded cells.
                ProSegumHap();
                lblStatus.Text = $"  조회 완료 — {st}~{ed}   {dgv.Rows.Count}건";
            }
            catch (Exception ex) { ErrorLogger.Log("frmSEG2300.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, this.Text); }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        void ProSegumHap()
        {
            decimal h = 0m, a = 0m, v = 0m;
            foreach (DataGridViewRow r in dgv.Rows)
            {
                // ParseNum strips the separators the cells were formatted with, so "12,345" adds
                // 12345. A blank or non-numeric cell adds 0.
                h += ParseNum(r.Cells[G_HAP].Value);
                a += ParseNum(r.Cells[G_AMT].Value);
                v += ParseNum(r.Cells[G_VAT].Value);
            }
            txtTotHap.Text = h.ToString("#,##0");
            txtTotAmt.Text = a.ToString("#,##0");
            txtTotVat.Text = v.ToString("#,##0");
        }

        // ──────────────────────────────────────
        //  입력 (F8 = Enter)
        // ──────────────────────────────────────
        void txtDanga_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;

            decimal cnt = ParseDec(txtCnt.Text), dg = ParseDec(txtDanga.Text);
            // The total is quantity × price through QtyRule.Won, supply is total ÷ 1.1 through
            // QtyRule.Won, and VAT is the remainder, so supply + VAT always equals the total.
            // Example: 2 × 5,500 = 11,000, then 11,000 ÷ 1.1 = 10,000 exactly, leaving VAT 1,000
            // when Won keeps whole amounts as they are.
            decimal hap = QtyRule.Won(dg * cnt), amt = QtyRule.Won(hap / 1.1m), vat = hap - amt;
            txtHap.Text = hap.ToString("#,##0"); txtAmt.Text = amt.ToString("#,##0"); txtVat.Text = vat.ToString("#,##0");
            txtHap.Focus(); txtHap.SelectAll();
        }

        void txtHap_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;

            // A total typed directly is split the same way, without using quantity or unit price.
            decimal hap = ParseNum(txtHap.Text), amt = QtyRule.Won(hap / 1.1m), vat = hap - amt;
            txtAmt.Text = amt.ToString("#,##0"); txtVat.Text = vat.ToString("#,##0");
            txtAmt.Focus(); txtAmt.SelectAll();
        }

        void txtAmt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;

            // Editing the supply keeps the VAT as it is and rebuilds the total as their sum:
            // supply 10,000 with VAT 1,000 gives 11,000.
            txtHap.Text = (ParseNum(txtAmt.Text) + ParseNum(txtVat.Text)).ToString("#,##0");
            txtVat.Focus(); txtVat.SelectAll();
        }

        void txtVat_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Enter on the VAT box ends the entry chain and saves.
            EnterSave();
        }

        void cboGubun_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            EnterSave();
        }

        void EnterSave()
        {
            // The total is rebuilt from supply plus VAT before saving, so a hand-edited VAT is
            // reflected in hap_230.
            txtHap.Text = (ParseNum(txtAmt.Text) + ParseNum(txtVat.Text)).ToString("#,##0");
            if (string.IsNullOrEmpty(txtJpnm.Text.Trim()))
            {
                MessageBox.Show("품목이 없습니다. 입력 후 실행해 주십시오.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtJpnm.Focus();
            }
            else
            {
                // Focus returns to the entry date only when ProSave succeeds, ready for the next
                // line. On failure it stays where it was.
                if (ProSave()) { txtYY.Focus(); txtYY.SelectAll(); }
            }
        }

        void txtDD2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Enter on the period end runs the search and then sends focus to the entry date.
            ProSearch();
            txtYY.Focus(); txtYY.SelectAll();
        }

        void txtDD_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Ymd has already warned and focused the month or day box. This line only brings focus
            // back to the day box.
            if (Ymd(txtYY, txtMM, txtDD) == null) { txtDD.Focus(); txtDD.SelectAll(); return; }
            // Only a new entry (no voucher number) gets the default item text and type, so a
            // loaded row keeps its own values.
            if (string.IsNullOrEmpty(txtJunNo.Text.Trim()))
            {
                txtJpnm.Text = "식자재외"; lblCode.Text = DEF_TYPE_CD; txtTypeNm.Text = DEF_TYPE_NM;
            }
            // If all period boxes were cleared, the entry date becomes the period start and the
            // grid is searched from there.
            if (string.IsNullOrEmpty((txtYY1.Text + txtMM1.Text + txtDD1.Text).Trim()))
            {
                txtYY1.Text = txtYY.Text; txtMM1.Text = txtMM.Text; txtDD1.Text = txtDD.Text;
                ProSearch();
            }
            txtTypeNm.Focus(); txtTypeNm.SelectAll();
        }

        void txtTypeNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // GanCodeHelper.Pick gets the typed text. Only a non-null result with Found set
            // replaces the code and name and moves on to the item box.
            var g = GanCodeHelper.Pick("S", txtTypeNm.Text.Trim(), this);
            if (g != null && g.Found)
            {
                lblCode.Text = g.Code; txtTypeNm.Text = g.Name;
                txtJpnm.Focus(); txtJpnm.SelectAll();
            }
            else
            {
                txtTypeNm.Focus(); txtTypeNm.SelectAll();
            }
        }

        void txtJpnm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Counts the rows now in the grid, which are this customer's lines in the searched
            // period.
            if (string.IsNullOrEmpty(txtJunNo.Text.Trim()) && dgv.Rows.Count >= MAX_ROWS)
            { MessageBox.Show($"{MAX_ROWS}건 이상은 등록할 수 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); txtJpnm.Focus(); txtJpnm.SelectAll(); }
            else { txtCnt.Focus(); txtCnt.SelectAll(); }
        }

        void txtCnt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            txtDanga.Focus(); txtDanga.SelectAll();
        }

        // ──────────────────────────────────────
        //  저장 (F8)
        // ──────────────────────────────────────
        void ConfirmSave()
        {
            // Unlike EnterSave, this does not report a blank item or a zero total. ProSave just
            // returns false in those cases.
            if (MessageBox.Show("저장 하겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                txtHap.Text = (ParseNum(txtAmt.Text) + ParseNum(txtVat.Text)).ToString("#,##0");
                ProSave();
            }
        }

        bool ProSave()
        {
            // Returns true only after a row was updated or inserted. Every early exit returns
            // false, so EnterSave leaves focus in place.
            string ymd = Ymd(txtYY, txtMM, txtDD);
            if (ymd == null) return false;

            string custCd1 = txtCode1.Text.Trim(), custCd2 = txtCode2.Text.Trim();
            if (string.IsNullOrEmpty(custCd2))
            { MessageBox.Show("공급받는자(거래처)를 선택하세요.", this.Text); txtCust2.Focus(); return false; }

            string jpnm = txtJpnm.Text.Trim();
            decimal wHap = ParseNum(txtHap.Text);
            // A blank item or a zero total aborts without a message. ParseNum also gives zero for
            // blank or non-numeric text.
            if (string.IsNullOrEmpty(jpnm) || wHap == 0) return false;

            // A row showing both a send date and a document number counts as transmitted and
            // cannot be changed here.
            if (!string.IsNullOrEmpty(txtTranYmd.Text.Trim()) && !string.IsNullOrEmpty(txtTranDoc.Text.Trim()))
            { MessageBox.Show("전자전송이 된 세금계산서입니다. 전송 취소 후 수정하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }

            decimal wCnt = ParseDec(txtCnt.Text), wDanga = ParseDec(txtDanga.Text);
            decimal wAmt = ParseNum(txtAmt.Text), wVat = ParseNum(txtVat.Text);
            string wCode = lblCode.Text.Trim();
            // The 청구/영수 choice is stored in tranchk_230, and a blank combo saves as 청구.
            string wGubun = string.IsNullOrEmpty(cboGubun.Text.Trim()) ? "청구" : cboGubun.Text.Trim();

            // Conversion.Val reads the leading number from the voucher box, so an empty box gives
            // 0 and marks a new entry.
            int junNo = (int)Math.Round(Conversion.Val(txtJunNo.Text.Trim()));
            string origYmd = ymd;
            int origNo = junNo;
            bool moved = false;
            // A loaded row whose date box differs from its stored date is moved. origYmd and
            // origNo keep the stored key for the UPDATE's WHERE, while ymd and junNo become the
            // new key. Example: voucher 3 stored on 20240105 with the date changed to 20240110.
            if (junNo != 0 && _origYmd.Length == 8 && _origYmd != ymd) { origYmd = _origYmd; moved = true; }
            // A moved row with any document number on screen is refused, even without a send date.
            if (moved && !string.IsNullOrEmpty(txtTranDoc.Text.Trim()))
            { MessageBox.Show("전자전송이 된 세금계산서입니다. 전송 취소 후 수정하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }

            try
            {
                Cursor = Cursors.WaitCursor;
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    if (moved)
                    {
                        // Reads the stored row by its old key, so a document number recorded in
                        // the database blocks the move even when the screen does not show one.
                        string old = conn.ExecuteScalar<string>(
                            @"SELECT trandoc_230 FROM WJ230 WHERE saup_230=@S AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                            new { S = AppGlobals.SaupCd, Y = origYmd, C1 = custCd1, C2 = custCd2, NO = origNo }) ?? "";
                        if (!string.IsNullOrEmpty(old.Trim()))
                        { MessageBox.Show("전자전송이 된 세금계산서입니다. 전송 취소 후 수정하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return false; }
                        // If the target date already holds a voucher with the same number, the
                        // moved row takes the next free number there. With 1 to 3 existing on
                        // 20240110, it becomes 4.
                        bool clash = conn.ExecuteScalar<int>(
                            @"SELECT COUNT(*) FROM WJ230 WHERE saup_230=@S AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                            new { S = AppGlobals.SaupCd, Y = ymd, C1 = custCd1, C2 = custCd2, NO = junNo }) > 0;
                        if (clash)
                        {
                            int maxNo = conn.ExecuteScalar<int?>(
                                @"SELECT MAX(no_230) FROM WJ230 WHERE saup_230=@S AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2",
                                new { S = AppGlobals.SaupCd, Y = ymd, C1 = custCd1, C2 = custCd2 }) ?? 0;
                            junNo = maxNo + 1;
                        }
                    }
                    // A new entry takes MAX(no_230)+1 for this business, date, supplier and
                    // customer, or 1 when none exist. origNo gets the same value, so the UPDATE
                    // targets a key with no row and falls through to the INSERT.
                    if (junNo == 0)
                    {
                        int maxNo = conn.ExecuteScalar<int?>(
                            @"SELECT MAX(no_230) FROM WJ230 WHERE saup_230=@S AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2",
                            new { S = AppGlobals.SaupCd, Y = ymd, C1 = custCd1, C2 = custCd2 }) ?? 0;
                        junNo = maxNo + 1; origNo = junNo;
                    }

                    var p = new
                    {
                        S = AppGlobals.SaupCd, Y = ymd, OY = origYmd, ONO = origNo, C1 = custCd1, C2 = custCd2, NO = junNo,
                        JP = jpnm, CN = wCnt, DG = wDanga, AM = wAmt, VT = wVat, HP = wHap,
                        GB = wCode, TC = wGubun, B1 = "", B2 = txtBuseCd2.Text.Trim(), U = AppGlobals.SaCD
                    };
                    // The UPDATE finds the row by its old key and can rewrite the key itself.
                    // stymd_230 and edymd_230 follow the new date only when the date changed.
                    // CONVERT style 20 writes sys_update as yyyy-mm-dd hh:mi:ss text.
                    int n = conn.Execute(
                        @"UPDATE WJ230 SET ymd_230=@Y, no_230=@NO, jpnm_230=@JP, cnt_230=@CN, danga_230=@DG, amt_230=@AM, vat_230=@VT, hap_230=@HP,
                            stymd_230=CASE WHEN @OY<>@Y THEN @Y ELSE stymd_230 END, edymd_230=CASE WHEN @OY<>@Y THEN @Y ELSE edymd_230 END,
                            gubun_230=@GB, tranchk_230=@TC, sys_delete=@U,
                            sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)
                          WHERE saup_230=@S AND ymd_230=@OY AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@ONO", p);
                    // When no row was updated, this is a new voucher. It is inserted with seq 1,
                    // the entry date as both stymd and edymd, and the current time in all three
                    // sys_ timestamp columns.
                    if (n <= 0)
                    {
                        conn.Execute(
                            @"INSERT INTO WJ230 (saup_230,ymd_230,custcd1_230,custcd2_230,no_230,seq_230,
                                jpnm_230,cnt_230,danga_230,amt_230,vat_230,hap_230,
                                stymd_230,edymd_230,buse1_230,buse2_230,gubun_230,tranchk_230,
                                sys_user,sys_insert,sys_update,sys_delete)
                              VALUES (@S,@Y,@C1,@C2,@NO,1,
                                @JP,@CN,@DG,@AM,@VT,@HP,
                                @Y,@Y,@B1,@B2,@GB,@TC,
                                @U,
                                CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),
                                CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),
                                CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))", p);
                    }
                }
                lblStatus.Text = $"  저장 — {ymd} / {custCd2} / 전표 {junNo}";
                // Clearing before ProSearch drops _origYmd and the voucher number, so the next
                // Enter cycle starts a new entry.
                ProBoxClear();
                ProSearch();
                return true;
            }
            catch (Exception ex)
            { ErrorLogger.Log("frmSEG2300.ProSave", ex); MessageBox.Show("저장 오류: " + ex.Message, this.Text); return false; }
            finally { Cursor = Cursors.Default; }
        }

        // ──────────────────────────────────────
        //  삭제 (F11)
        // ──────────────────────────────────────
        void ConfirmDelete()
        {
            // Only a row loaded from the grid carries a voucher number, so an unsaved entry cannot
            // reach the delete.
            if (string.IsNullOrEmpty(txtJunNo.Text.Trim()))
            { MessageBox.Show("삭제할 전표를 그리드에서 선택하세요.", this.Text); return; }
            var dr = DeleteConfirm.Show("삭제 하겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.Yes) ProDelete();
        }

        void ProDelete()
        {
            // KeyYmd gives the loaded row's stored date, so a row whose date box was edited is
            // still deleted under its stored key.
            string ymd = KeyYmd();
            if (ymd == null) return;
            int junNo = (int)Math.Round(Conversion.Val(txtJunNo.Text.Trim()));
            if (junNo == 0) return;

            // The same transmitted-row rule as ProSave: a send date plus a document number blocks
            // the delete.
            if (!string.IsNullOrEmpty(txtTranYmd.Text.Trim()) && !string.IsNullOrEmpty(txtTranDoc.Text.Trim()))
            { MessageBox.Show("전자전송이 된 세금계산서입니다. 전송 취소 후 삭제하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

            try
            {
                Cursor = Cursors.WaitCursor;
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // The delete addresses exactly one voucher by business, date, supplier,
                    // customer and number.
                    conn.Execute(
                        @"DELETE FROM WJ230 WHERE saup_230=@S AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                        new { S = AppGlobals.SaupCd, Y = ymd, C1 = txtCode1.Text.Trim(), C2 = txtCode2.Text.Trim(), NO = junNo });
                }
                lblStatus.Text = $"  삭제 — 전표 {junNo}";
                ProBoxClear();
                ProSearch();
            }
            catch (Exception ex)
            { ErrorLogger.Log("frmSEG2300.ProDelete", ex); MessageBox.Show("삭제 오류: " + ex.Message, this.Text); }
            finally { Cursor = Cursors.Default; }
        }

        void ProBoxClear()
        {
            // Email and fax are left alone, because they come from the chosen customer rather than
            // from the voucher.
            txtJpnm.Text = ""; txtCnt.Text = ""; txtDanga.Text = ""; txtHap.Text = "";
            txtAmt.Text = ""; txtVat.Text = ""; txtJunNo.Text = "";
            txtTranYmd.Text = ""; txtTranDoc.Text = ""; txtTranNo.Text = ""; txtTranMsg.Text = "";
            txtError.Text = "";
            // Emptying _origYmd makes KeyYmd fall back to the date boxes.
            _origYmd = "";
        }

        /// <summary>
        /// 현재 전표의 KEY 일자 — 그리드에서 불러온 전표면 기존 일자(_origYmd), 아니면 작성일.
        /// </summary>
        string KeyYmd()
        {
            if (_origYmd.Length == 8 && !string.IsNullOrEmpty(txtJunNo.Text.Trim()))
                return _origYmd;
            // Ymd can warn and return null for a bad date, so every caller checks for null.
            return Ymd(txtYY, txtMM, txtDD);
        }

        void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // The header row gives index -1 and is ignored.
            if (e.RowIndex < 0) return;
            LoadRow(e.RowIndex);
            // 전자전송 완료된 전표는 수정/삭제 잠금 — 메시지 경고
            if (!string.IsNullOrEmpty(txtTranYmd.Text) && !string.IsNullOrEmpty(txtTranDoc.Text))
            {
                // This only informs the user. ProSave, ProDelete and btnWebSend_Click each refuse
                // the change on their own.
                lblStatus.Text = "  전자전송 완료분 — 수정/삭제하려면 전송 취소 필요";
                MessageBox.Show("전자전송이 된 세금계산서입니다. 수정·삭제하려면 웹사이트취소 후 하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            txtJpnm.Focus(); txtJpnm.SelectAll();
        }

        void LoadRow(int rowIndex)
        {
            var row = dgv.Rows[rowIndex];
            // Cells hold the raw yyyyMMdd string, because CellFormatting changes only what is
            // painted.
            string ymd = (Conversions.ToString(row.Cells[G_YMD].Value) ?? "").Trim();
            // Only the first 8 characters are kept. A shorter value leaves _origYmd empty, and the
            // row is then keyed by the date boxes.
            _origYmd = ymd.Length >= 8 ? ymd.Substring(0, 8) : "";
            if (ymd.Length >= 8)
            {
                txtYY.Text = ymd.Substring(0, 4); txtMM.Text = ymd.Substring(4, 2); txtDD.Text = ymd.Substring(6, 2);
            }
            txtJpnm.Text = (Conversions.ToString(row.Cells[G_JPNM].Value) ?? "").Trim();
            txtCnt.Text = (Conversions.ToString(row.Cells[G_CNT].Value) ?? "").Trim();
            txtDanga.Text = (Conversions.ToString(row.Cells[G_DANGA].Value) ?? "").Trim();
            txtHap.Text = (Conversions.ToString(row.Cells[G_HAP].Value) ?? "").Trim();
            txtAmt.Text = (Conversions.ToString(row.Cells[G_AMT].Value) ?? "").Trim();
            txtVat.Text = (Conversions.ToString(row.Cells[G_VAT].Value) ?? "").Trim();
            lblCode.Text = (Conversions.ToString(row.Cells[G_CODE].Value) ?? "").Trim();
            txtTypeNm.Text = (Conversions.ToString(row.Cells[G_NAME].Value) ?? "").Trim();
            txtJunNo.Text = (Conversions.ToString(row.Cells[G_NO].Value) ?? "").Trim();
            // The hidden 구분 column holds tranchk_230, the 청구/영수 choice, which is shown through the
            // combo.
            cboGubun.Text = (Conversions.ToString(row.Cells[G_CHK].Value) ?? "").Trim();
            txtTranYmd.Text = (Conversions.ToString(row.Cells[G_TYMD].Value) ?? "").Trim();
            txtTranDoc.Text = (Conversions.ToString(row.Cells[G_TDOC].Value) ?? "").Trim();
            txtTranMsg.Text = (Conversions.ToString(row.Cells[G_TMSG].Value) ?? "").Trim();
            txtTranNo.Text = (Conversions.ToString(row.Cells[G_TNO].Value) ?? "").Trim();
            txtEmail.Text = (Conversions.ToString(row.Cells[G_EMAIL].Value) ?? "").Trim();
            txtFaxNo.Text = (Conversions.ToString(row.Cells[G_FAX].Value) ?? "").Trim();
        }

        /// <summary>재조회 후 지정 일자·전표번호 행을 다시 선택해 화면에 불러온다.</summary>
        void ReloadRow(string ymd, int no)
        {
            // ProSearch clears and refills the grid, so the row is found again by its date and
            // number text rather than by a saved index.
            ProSearch();
            string noText = no.ToString("0");
            foreach (DataGridViewRow r in dgv.Rows)
            {
                // The number is formatted with 0 to match how ProSearch writes it. If no row
                // matches, nothing is selected and the entry boxes keep their values.
                if ((Conversions.ToString(r.Cells[G_YMD].Value) ?? "").Trim() == ymd
                    && (Conversions.ToString(r.Cells[G_NO].Value) ?? "").Trim() == noText)
                {
                    dgv.ClearSelection();
                    r.Selected = true;
                    // Setting CurrentCell brings the row into view. LoadRow then copies it into
                    // the entry boxes and _origYmd.
                    dgv.CurrentCell = r.Cells[G_YMD];
                    LoadRow(r.Index);
                    return;
                }
            }
        }

        // ════════════════════════════════════════
        //  팝빌 전자세금계산서 (발행·전송·취소·이메일·인쇄)
        // ════════════════════════════════════════

        void btnEmailCancel_Click(object sender, EventArgs e)
        {
            // Needs the supplier settings and a document number. Both helpers show their own
            // warning before returning false or empty.
            if (!EnsureSupplier()) return;
            string d = CurDoc();
            if (string.IsNullOrEmpty(d)) return;
            var r = DeleteConfirm.Show("e-mail 발행을 취소하시겠습니까?" + Environment.NewLine +
                "(취소 후 [2. 웹사이트 전송취소] 를 눌러 팝빌 문서를 삭제하세요)", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (r != DialogResult.Yes) return;
            // CancelIssue takes only the document number. WJ230 is not touched here, so txtTranDoc
            // keeps the number for the web cancel that follows.
            var res = PopbillTaxHelper.CancelIssue(_sup, d);
            txtError.Text = res.Display;
            if (res.Ok)
                MessageBox.Show("발행취소 되었습니다." + Environment.NewLine + "이어서 [2. 웹사이트 전송취소] 를 눌러 주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show("발행취소 실패: " + res.Display, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>팝빌 설정 로드 — 실패하면 안내 후 false.</summary>
        bool EnsureSupplier()
        {
            // Loads only while _sup is null. A null load is retried on the next call, but a loaded
            // value without a business number stays cached and keeps failing this check.
            if (_sup == null) _sup = PopbillTaxHelper.LoadSupplier(AppGlobals.SaupCd);
            if (_sup == null || string.IsNullOrEmpty(_sup.CorpNum))
            {
                MessageBox.Show("자사 사업자번호가 없습니다. 자사정보(WJ000)를 확인하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // Configured comes from the loaded supplier object. Without it, no service call is
            // attempted.
            if (!_sup.Configured)
            {
                MessageBox.Show("팝빌 연동정보(아이디/비밀번호/인증키)가 등록되지 않았습니다. 전산관리자에게 문의하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 현재 전표의 팝빌 문서번호.
        /// 웹사이트 전송된 세금계산서가 아니면 안내 후 빈 문자열.
        /// </summary>
        string CurDoc()
        {
            // txtTranDoc holds the number written after a successful send and emptied by a web
            // cancel or ProBoxClear.
            string d = txtTranDoc.Text.Trim();
            if (string.IsNullOrEmpty(d))
                MessageBox.Show("웹사이트 전송된 세금계산서가 아닙니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return d;
        }

        void btnWebSend_Click(object sender, EventArgs e)
        {
            if (!EnsureSupplier()) return;

            string custCd = txtCode2.Text.Trim();
            if (string.IsNullOrEmpty(custCd))
            { MessageBox.Show("공급받는자(거래처)를 선택하세요.", this.Text); return; }

            // Checked first against the screen, and again below against the stored row.
            if (!string.IsNullOrEmpty(txtTranDoc.Text.Trim()))
            { MessageBox.Show("이미 전송된 세금계산서입니다. 취소 후 재전송하세요.", this.Text); return; }

            string ymd = Ymd(txtYY, txtMM, txtDD);
            if (ymd == null) return;
            // origYmd is the stored date of the loaded row. It is used for the lookup, as the
            // invoice date passed to Build, and in the follow-up UPDATE.
            string origYmd = KeyYmd();
            if (origYmd == null) return;
            int junNo = (int)Math.Round(Conversion.Val(txtJunNo.Text.Trim()));
            // A zero number or a blank item means no saved row is loaded.
            if (junNo == 0 || string.IsNullOrEmpty(txtJpnm.Text.Trim()))
            { MessageBox.Show("저장된 세금계산서를 그리드에서 선택하세요.", this.Text); return; }

            var dr = MessageBox.Show("세금계산서를 팝빌로 전송(등록)하시겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr != DialogResult.Yes) return;

            bool selfIssue = false;
            bool registeredOk = false;
            try
            {
                Cursor = Cursors.WaitCursor;
                // 팝빌 요청 식별번호 — Register + DB UPDATE 양쪽에 동일 사용
                string mgtNo;

                // 전송 내용은 "저장된 DB 값"을 기준으로 한다.
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // The content sent comes from the saved row, not the entry boxes, so an
                    // unsaved edit is never transmitted.
                    var cur = conn.QueryFirstOrDefault<SavedRow>(
                        @"SELECT jpnm_230, cnt_230, danga_230, amt_230, vat_230, tranchk_230, trandoc_230
                          FROM WJ230
                          WHERE saup_230=@S AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                        new { S = AppGlobals.SaupCd, Y = origYmd, C1 = txtCode1.Text.Trim(), C2 = custCd, NO = junNo });
                    if (cur == null)
                    { MessageBox.Show("저장된 세금계산서를 찾을 수 없습니다. 다시 조회 후 선택하세요.", this.Text); return; }
                    // The stored document number catches a send made after this grid was loaded.
                    if (!string.IsNullOrEmpty((cur.trandoc_230 ?? "").Trim()))
                    { MessageBox.Show("이미 전송된 세금계산서입니다. 취소 후 재전송하세요.", this.Text); return; }

                    string savedJpnm = (cur.jpnm_230 ?? "").Trim();
                    decimal savedCnt = cur.cnt_230 ?? 0m, savedDanga = cur.danga_230 ?? 0m;
                    decimal savedAmt = cur.amt_230 ?? 0m, savedVat = cur.vat_230 ?? 0m;
                    // Anything other than 영수 counts as 청구 on both sides, so a blank stored value
                    // matches a 청구 combo.
                    string savedGubun = (cur.tranchk_230 ?? "").Trim() == "영수" ? "영수" : "청구";
                    string curGubun = cboGubun.Text.Trim() == "영수" ? "영수" : "청구";
                    // Boxes are compared with the stored values rounded as the grid shows them:
                    // quantity and price to two decimals away from zero, money through
                    // QtyRule.Won. A stored 2.345 becomes 2.35 and matches a box showing 2.35. Any
                    // difference, including a changed date, asks before the stored version is
                    // sent.
                    bool unsaved = ymd != origYmd
                        || txtJpnm.Text.Trim() != savedJpnm
                        || ParseDec(txtCnt.Text) != Math.Round(savedCnt, 2, MidpointRounding.AwayFromZero)
                        || ParseDec(txtDanga.Text) != Math.Round(savedDanga, 2, MidpointRounding.AwayFromZero)
                        || ParseNum(txtAmt.Text) != QtyRule.Won(savedAmt)
                        || ParseNum(txtVat.Text) != QtyRule.Won(savedVat)
                        || curGubun != savedGubun;
                    // Declining returns with nothing sent, and the finally block still resets the
                    // cursor.
                    if (unsaved && MessageBox.Show("저장하지 않은 수정 내용이 있습니다. 저장된 내용으로 전송할까요?",
                        this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

                    // Receiver data is read again through PopbillTaxHelper.LoadReceiver on this
                    // connection. Without a business number there is nothing to send.
                    var recv = PopbillTaxHelper.LoadReceiver(conn, txtCode1.Text.Trim(), custCd);
                    if (recv == null || string.IsNullOrEmpty(recv.CorpNum))
                    { MessageBox.Show("거래처 사업자번호가 없습니다. 전송할 수 없습니다.", this.Text); return; }

                    // The number from NextMgtNo is used both for the registration and for
                    // trandoc_230 and tranno_230, which tie the row to the remote document.
                    mgtNo = PopbillTaxHelper.NextMgtNo(conn, AppGlobals.SaupCd);

                    // 팝빌 과세형태(TaxationType) = "과세" 고정
                    string taxationType = "과세";
                    // ChargeDirection = 청구/영수 — savedGubun 은 위에서 DB 값으로 계산
                    string wGubun = savedGubun;

                    // Blank message and email boxes are filled from the receiver data, and the
                    // screen email then overrides the receiver's. The invoice therefore carries
                    // the address the user sees.
                    if (string.IsNullOrEmpty(txtTranMsg.Text.Trim())) txtTranMsg.Text = recv.Msg ?? "";
                    if (string.IsNullOrEmpty(txtEmail.Text.Trim())) txtEmail.Text = recv.Email ?? "";

                    // 화면 이메일이 있으면 그 값으로 전송
                    if (!string.IsNullOrEmpty(txtEmail.Text.Trim())) recv.Email = txtEmail.Text.Trim();

                    // Build gets the stored quantity and price with up to two decimals (0.##) and
                    // the supply and VAT as whole numbers (0).
                    var tax = PopbillTaxHelper.Build(_sup, recv, mgtNo, origYmd, taxationType, wGubun,
                        savedJpnm, savedCnt.ToString("0.##"), savedDanga.ToString("0.##"),
                        savedAmt.ToString("0"), savedVat.ToString("0"), txtTranMsg.Text.Trim(), false, false, "");

                    // Registration happens before the database write. If that write fails, the
                    // catch below logs it and shows the document number.
                    var reg = PopbillTaxHelper.Register(_sup, tax);
                    txtError.Text = reg.Display;
                    if (reg.Ok)
                    {
                        // The send date recorded is today, not the invoice date.
                        string nowD = DateTime.Now.ToString("yyyyMMdd");
                        txtTranYmd.Text = nowD;
                        txtTranDoc.Text = mgtNo;
                        txtTranNo.Text = mgtNo;
                        // 등록 완료 후 전송일·문서번호·메세지·이메일 기록
                        bool dbSaved = false;
                        try
                        {
                            // The row is addressed by its stored key, origYmd, the same key used
                            // to read it above.
                            conn.Execute(
                                @"UPDATE WJ230 SET tranymd_230=@TY, trandoc_230=@TD, tranno_230=@TN,
                                        tranmsg_230=@TM, tranemail_230=@EM, sys_delete=@U,
                                        sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)
                                  WHERE saup_230=@S AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                                new
                                {
                                    S = AppGlobals.SaupCd, TY = nowD, TD = mgtNo, TN = mgtNo,
                                    TM = txtTranMsg.Text.Trim(), EM = txtEmail.Text.Trim(), U = AppGlobals.SaCD,
                                    Y = origYmd, C1 = txtCode1.Text.Trim(), C2 = custCd, NO = junNo
                                });
                            dbSaved = true;
                        }
                        catch (Exception dbEx)
                        {
                            ErrorLogger.Log("frmSEG2300.WebSend.DbUpdate", dbEx);
                            txtError.Text = "DB 기록 실패 — 팝빌 문서번호: " + mgtNo;
                            MessageBox.Show("팝빌 등록은 완료되었으나 DB 기록에 실패했습니다. 문서번호: " + mgtNo +
                                ". 전산관리자에게 문의하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        // registeredOk and selfIssue are set only when both the registration and
                        // the database write succeeded.
                        if (dbSaved)
                        {
                            registeredOk = true;
                            selfIssue = MessageBox.Show("팝빌로 정상 등록되었습니다." + Environment.NewLine + Environment.NewLine + "이어서 이메일 발행을 하시겠습니까?",
                                this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
                        }
                    }
                    else
                    {
                        // 팝빌 등록 실패 — 팝빌 측 오류 메시지를 그대로 노출
                        MessageBox.Show("전송 실패: " + reg.Display, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            { ErrorLogger.Log("frmSEG2300.WebSend", ex); MessageBox.Show("전송 오류: " + ex.Message, this.Text); }
            finally { Cursor = Cursors.Default; }

            // Runs after finally, so the connection is closed and the cursor reset first. The
            // reload puts the new document number back into the grid and boxes before IssueCurrent
            // reads it.
            if (registeredOk) ReloadRow(origYmd, junNo);
            if (selfIssue) IssueCurrent();
        }

        void btnWebCancel_Click(object sender, EventArgs e)
        {
            if (!EnsureSupplier()) return;
            string d = CurDoc();
            if (string.IsNullOrEmpty(d)) return;
            var r = DeleteConfirm.Show("전송된 세금계산서를 팝빌에서 삭제하시겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (r != DialogResult.Yes) return;

            // Delete removes the remote document first. The WJ230 transmit columns are emptied
            // only after it reports success.
            var res = PopbillTaxHelper.Delete(_sup, d);
            txtError.Text = res.Display;
            if (res.Ok)
            {
                // Date key and number are read before the boxes below are cleared.
                string ymd = KeyYmd();
                int junNo = (int)Math.Round(Conversion.Val(txtJunNo.Text.Trim()));
                bool dbOk = false;
                try
                {
                    using (SqlConnection conn = DbHelper.GetMainConnection())
                    {
                        // All five transmit columns are emptied, which lets the row be edited,
                        // deleted or sent again.
                        conn.Execute(
                            @"UPDATE WJ230 SET tranymd_230='', trandoc_230='', tranno_230='', tranmsg_230='', tranemail_230='',
                                    sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)
                              WHERE saup_230=@S AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                            new { S = AppGlobals.SaupCd, U = AppGlobals.SaCD, Y = ymd, C1 = txtCode1.Text.Trim(), C2 = txtCode2.Text.Trim(), NO = junNo });
                    }
                    dbOk = true;
                }
                catch (Exception ex) { ErrorLogger.Log("frmSEG2300.WebCancel.DbUpdate", ex); }

                // The screen fields are cleared in both outcomes, since the remote document is
                // already gone.
                txtTranYmd.Text = ""; txtTranDoc.Text = ""; txtTranNo.Text = "";
                // DB 기록 성공 시 재조회, 실패 시 문서번호 표시 + 로그 + 확인창
                if (dbOk)
                {
                    MessageBox.Show("팝빌사이트에서 삭제되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // The reload is skipped when KeyYmd returned null.
                    if (ymd != null) ReloadRow(ymd, junNo);
                }
                else
                {
                    // On a database failure, the deleted document number is shown and logged so
                    // the row can be corrected by hand.
                    txtError.Text = "DB 기록 실패 — 팝빌 삭제된 문서번호: " + d;
                    MessageBox.Show("팝빌 삭제는 완료되었으나 DB 기록에 실패했습니다. 문서번호: " + d +
                        ". 전산관리자에게 문의하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
                MessageBox.Show("삭제 실패: " + res.Display, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        void btnEmailSend_Click(object sender, EventArgs e)
        {
            IssueCurrent();
        }

        /// <summary>현재 문서 이메일발행 — 웹전송 완료 후 자동/수동 공용.</summary>
        void IssueCurrent()
        {
            // Called by the email button, and right after a successful web send when the user
            // agrees.
            if (!EnsureSupplier()) return;
            string d = CurDoc();
            if (string.IsNullOrEmpty(d)) return;
            // MessageBoxDefaultButton.Button2 makes No the default for this warning.
            if (MessageBox.Show("이메일 발행 후에는 세금계산서를 수정하거나 취소(웹사이트취소)할 수 없습니다." + Environment.NewLine +
                "발행 즉시 공급받는자에게 메일이 발송되고 국세청 전송 대상이 됩니다." + Environment.NewLine + Environment.NewLine + "계속 진행하시겠습니까?",
                this.Text + " — 이메일 발행", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            // Issue acts on the document number. On success, only tranemail_230 is updated, with
            // the screen email.
            var res = PopbillTaxHelper.Issue(_sup, d);
            txtError.Text = res.Display;
            if (res.Ok)
            {
                string ymd = KeyYmd();
                int junNo = (int)Math.Round(Conversion.Val(txtJunNo.Text.Trim()));
                bool dbOk = false;
                try
                {
                    using (SqlConnection conn = DbHelper.GetMainConnection())
                    {
                        conn.Execute(
                            @"UPDATE WJ230 SET tranemail_230=@EM, sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)
                              WHERE saup_230=@S AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                            new { S = AppGlobals.SaupCd, EM = txtEmail.Text.Trim(), U = AppGlobals.SaCD, Y = ymd, C1 = txtCode1.Text.Trim(), C2 = txtCode2.Text.Trim(), NO = junNo });
                    }
                    dbOk = true;
                }
                catch (Exception ex) { ErrorLogger.Log("frmSEG2300.Issue.DbUpdate", ex); }

                // The success message shows even when the database write failed, which is only
                // logged. The reload runs only after a successful write.
                MessageBox.Show("성공적으로 전자발행 되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                if (dbOk && ymd != null) ReloadRow(ymd, junNo);
            }
            else
                MessageBox.Show("전자발행 실패: " + res.Display, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        void btnEmailResend_Click(object sender, EventArgs e)
        {
            if (!EnsureSupplier()) return;
            string d = CurDoc();
            if (string.IsNullOrEmpty(d)) return;
            if (MessageBox.Show("e-mail 재발행 하시겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // SendEmail gets the document number and the address now in the email box. Nothing is
            // written to WJ230.
            var res = PopbillTaxHelper.SendEmail(_sup, d, txtEmail.Text.Trim());
            txtError.Text = res.Display;
            MessageBox.Show(res.Ok ? "성공적으로 재발행 되었습니다." : "재발행 실패: " + res.Display, this.Text);
        }

        void btnDocStatus_Click(object sender, EventArgs e)
        {
            if (!EnsureSupplier()) return;
            string d = CurDoc();
            if (string.IsNullOrEmpty(d)) return;
            var info = PopbillTaxHelper.GetInfo(_sup, d);
            // Shows StateMemo's text for the document, or a failure note when GetInfo returns
            // null.
            txtError.Text = info == null ? "문서상태 조회 실패" : PopbillTaxHelper.StateMemo(info);
        }

        void btnFaxSend_Click(object sender, EventArgs e)
        {
            if (!EnsureSupplier()) return;
            string d = CurDoc();
            if (string.IsNullOrEmpty(d)) return;
            var r = MessageBox.Show("세금계산서를 팩스전송 하시겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (r != DialogResult.Yes) return;
            // The fax number in the loaded supplier settings is the sender, and the fax box is the
            // recipient. The button is hidden in InitializeComponent_Impl.
            var res = PopbillTaxHelper.SendFax(_sup, d, _sup.FaxNo, txtFaxNo.Text.Trim());
            txtError.Text = res.Display;
            MessageBox.Show(res.Ok ? "성공적으로 발송되었습니다." : "발송 실패: " + res.Display, this.Text);
        }

        void btnPrintPopup_Click(object sender, EventArgs e)
        {
            if (!EnsureSupplier()) return;
            string d = CurDoc();
            if (string.IsNullOrEmpty(d)) return;
            string url = PopbillTaxHelper.PrintUrl(_sup, d);
            if (string.IsNullOrEmpty(url)) { MessageBox.Show("인쇄 URL 조회 실패.", this.Text); return; }
            try
            {
                // UseShellExecute lets the shell open the URL with its default handler instead of
                // running it as a program file.
                Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSEG2300.PrintPopup", ex);
                MessageBox.Show("인쇄 팝업 오류: " + ex.Message, this.Text);
            }
        }

        // ──────────────────────────────────────
        //  공통 유틸
        // ──────────────────────────────────────
        string Ymd(TextBox yy, TextBox mm, TextBox dd)
        {
            // Conversion.Val reads each box's leading number, so "2024" gives 2024 and a blank box
            // gives 0. Math.Round turns a fractional entry into an integer.
            int y = (int)Math.Round(Conversion.Val(yy.Text.Trim()));
            int m = (int)Math.Round(Conversion.Val(mm.Text.Trim()));
            int dday = (int)Math.Round(Conversion.Val(dd.Text.Trim()));
            // The month is checked first, so DaysInMonth below is only called with 1 to 12.
            if (m < 1 || m > 12) { MessageBox.Show("월을 확인하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); mm.Focus(); return null; }
            // Years below 1900 fail, and the day must fit the month. For example, 2024-02-30 fails
            // because February 2024 has 29 days.
            if (y < 1900 || dday < 1 || dday > DateTime.DaysInMonth(Math.Max(y, 1900), m))
            { MessageBox.Show("일자를 확인하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); dd.Focus(); return null; }
            // Returns zero-padded yyyyMMdd, the format stored in ymd_230: 2024, 3, 5 gives
            // 20240305.
            return $"{y:0000}{m:00}{dday:00}";
        }

        /// <summary>
        /// Money parse: commas are stripped and the value goes through QtyRule.Won. Null or
        /// unparsable input gives 0.
        /// </summary>
        static decimal ParseNum(object v)
        => decimal.TryParse((Conversions.ToString(v ?? "")).Replace(",", "").Trim(), out var r) ? QtyRule.Won(r) : 0m;

        /// <summary>
        /// Same parse without QtyRule.Won, for quantity and unit price, which keep their decimals.
        /// </summary>
        static decimal ParseDec(object v)
        => decimal.TryParse((Conversions.ToString(v ?? "")).Replace(",", "").Trim(), out var r) ? r : 0m;

        /// <summary>
        /// Caption for printed grid reports: the raw period box text and the receiver name.
        /// </summary>
        string BuildCond()
        => $"기간 {txtYY1.Text}-{txtMM1.Text}-{txtDD1.Text}~{txtYY2.Text}-{txtMM2.Text}-{txtDD2.Text}" +
           $"  공급받는자 {txtCust2.Text}";

        // 날짜 캘린더 — 조회기간
        void btnCal1_Click(object sender, EventArgs e)
        { SaleReportHelper.ShowDatePicker(btnCal1, txtYY1, txtMM1, txtDD1); }

        void btnCal2_Click(object sender, EventArgs e)
        { SaleReportHelper.ShowDatePicker(btnCal2, txtYY2, txtMM2, txtDD2); }

        // ──────────────────────────────────────
        //  버튼 핸들러
        // ──────────────────────────────────────
        void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        void btnSave_Click(object sender, EventArgs e) => ConfirmSave();
        void btnDelete_Click(object sender, EventArgs e) => ConfirmDelete();
        void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "세금계산서등록", BuildCond());
        void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        void btnClose_Click(object sender, EventArgs e) => this.Close();

        // ──────────────────────────────────────
        //  레지스트리 저장 / 복원
        // ──────────────────────────────────────
        void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it, and the bounds are written as DWORD
                // values. Any exception is swallowed, so closing or resizing never fails on the
                // registry.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null when nothing was saved yet, which leaves the size set
                // during construction.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Missing values fall back to 40, 40 and 1060 × 720. Width and height are raised
                // to MinimumSize, so the default width of 1060 becomes 1280.
                SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                          Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                          Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1060)), this.MinimumSize.Width),
                          Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 720)), this.MinimumSize.Height));
            }
            catch { }
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Disposes the components container when present, and base.Dispose runs in finally
                // either way.
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        /// <summary>
        /// Has no body. Controls are built by InitializeComponent_Impl, which the constructor calls
        /// right after this.
        /// </summary>
        [DebuggerStepThrough]
        void InitializeComponent()
        {
        }

        // ════════════════════════════════════════
        //  UI 구성
        // ════════════════════════════════════════
        void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnSave = new ToolStripButton();
            btnDelete = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlTop = new Panel();
            txtCode1 = new TextBox(); txtTaxno1 = new TextBox(); txtName1 = new TextBox(); txtCust1 = new TextBox();
            txtAddr1 = new TextBox(); txtUpte1 = new TextBox(); txtJong1 = new TextBox();
            txtCode2 = new TextBox(); txtTaxno2 = new TextBox(); txtName2 = new TextBox(); txtCust2 = new TextBox();
            txtSeSangho2 = new TextBox(); txtAddr2 = new TextBox(); txtUpte2 = new TextBox(); txtJong2 = new TextBox(); txtBuseCd2 = new TextBox();
            txtYY1 = new TextBox(); txtMM1 = new TextBox(); txtDD1 = new TextBox(); btnCal1 = new Button();
            txtYY2 = new TextBox(); txtMM2 = new TextBox(); txtDD2 = new TextBox(); btnCal2 = new Button();
            dgv = new DataGridView();
            pnlBottom = new Panel();
            txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox(); txtTypeNm = new TextBox();
            lblCode = new Label(); txtJunNo = new TextBox(); txtJpnm = new TextBox(); txtCnt = new TextBox(); txtDanga = new TextBox();
            txtHap = new TextBox(); txtAmt = new TextBox(); txtVat = new TextBox(); cboGubun = new ComboBox();
            txtTotHap = new TextBox(); txtTotAmt = new TextBox(); txtTotVat = new TextBox();
            txtTranYmd = new TextBox(); txtTranDoc = new TextBox(); txtTranNo = new TextBox(); txtTranMsg = new TextBox();
            txtEmail = new TextBox(); txtFaxNo = new TextBox(); txtError = new TextBox();
            btnWebSend = new Button(); btnWebCancel = new Button(); btnEmailSend = new Button(); btnEmailResend = new Button(); btnDocStatus = new Button(); btnFaxSend = new Button(); btnPrintPopup = new Button();
            btnCalYmd = new Button();
            stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();

            // 이벤트 연결
            btnSearch.Click += btnSearch_Click;
            btnSave.Click += btnSave_Click;
            btnDelete.Click += btnDelete_Click;
            btnPrint.Click += btnPrint_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            txtCust2.KeyDown += txtCust2_KeyDown;
            btnCal1.Click += btnCal1_Click;
            btnCal2.Click += btnCal2_Click;
            // The grid is read-only, so a click that loads a row is the only way to edit a saved
            // voucher.
            dgv.CellClick += dgv_CellClick;
            btnWebSend.Click += btnWebSend_Click;
            btnWebCancel.Click += btnWebCancel_Click;
            btnEmailSend.Click += btnEmailSend_Click;
            btnEmailResend.Click += btnEmailResend_Click;
            btnDocStatus.Click += btnDocStatus_Click;
            btnFaxSend.Click += btnFaxSend_Click;
            btnPrintPopup.Click += btnPrintPopup_Click;

            // Layout is suspended for the whole build and resumed at the end.
            SuspendLayout();

            Text = "세금계산서등록"; Tag = "FRMSEG2300";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            // The minimum size also bounds the size that RestoreSettings applies.
            MinimumSize = new Size(1280, 700);
            // KeyPreview lets the form see key presses before the focused control does.
            KeyPreview = true;
            Size = new Size(1290, 780);

            // ── 툴바 ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();
            // Ic draws each button's single-letter icon.
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(150, 60, 30));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, btnSave, btnDelete, new ToolStripSeparator(), btnPrint, new ToolStripSeparator(), btnPrintSetup, btnClose });

            // ── Top panel ──
            pnlTop.Dock = DockStyle.Top;
            pnlTop.BackColor = SaleReportHelper.PanelBg;
            // 183 + 24 + 4 = 211. The six party rows start at y 27 with a 26-pixel pitch and end
            // at 181, the period row sits at y 183 and is 24 high, and 4 pixels are added as
            // margin.
            int topH = 183 + 24 + 4;
            pnlTop.Height = topH;

            AddTitle(pnlTop, "공 급 자", 2, 1, 630, Color.FromArgb(214, 219, 227), Color.FromArgb(30, 45, 90));
            AddTitle(pnlTop, "공 급 받 는 자", 632, 1, 630, RecvBack, Color.FromArgb(30, 45, 90));
            // Each side gets six label/value rows from y 27. The receiver side uses the RecvBack
            // colour for its labels.
            PlaceParty(2, 27, 26, false, txtTaxno1, txtName1, txtCust1, txtCode1, txtAddr1, txtUpte1, txtJong1);
            PlaceParty(632, 27, 26, true, txtTaxno2, txtName2, txtCust2, txtCode2, txtAddr2, txtUpte2, txtJong2);
            // Lock central
            foreach (var tb in new[] { txtTaxno1, txtCust1, txtCode1, txtName1, txtUpte1, txtJong1, txtAddr1, txtTaxno2, txtCode2, txtName2, txtUpte2, txtJong2, txtAddr2 })
                LockBox(tb);
            // In the top block, the receiver name is the only editable box, and Enter on it runs
            // the customer search.
            txtCust2.ImeMode = ImeMode.Hangul;
            // These two boxes stay invisible. txtBuseCd2 still feeds buse2_230 when ProSave
            // inserts a row.
            txtSeSangho2.Visible = false; txtBuseCd2.Visible = false;

            // 기간 row
            {
                var lbl = new Label { Text = "조회일자", Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), BackColor = Color.FromArgb(255, 255, 192), TextAlign = ContentAlignment.MiddleCenter, BorderStyle = BorderStyle.FixedSingle };
                lbl.SetBounds(2, 183, PartyLblW, 24);
                pnlTop.Controls.Add(lbl);
                // Period boxes start right after the 120-pixel label. The year box is 48 wide,
                // month and day are 34, and each calendar button is 34.
                int tx = 122; int ty = 183;
                StyleDate(txtYY1, tx, 48, ty); StyleDate(txtMM1, tx + 48, 34, ty); StyleDate(txtDD1, tx + 82, 34, ty);
                StyleCal(btnCal1, tx + 116, ty);
                pnlTop.Controls.Add(new Label { Text = "~", Location = new Point(tx + 150, ty), Size = new Size(14, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });
                StyleDate(txtYY2, tx + 164, 48, ty); StyleDate(txtMM2, tx + 212, 34, ty); StyleDate(txtDD2, tx + 246, 34, ty);
                StyleCal(btnCal2, tx + 280, ty);
                pnlTop.Controls.AddRange(new Control[] { txtSeSangho2, txtBuseCd2, txtYY1, txtMM1, txtDD1, btnCal1, txtYY2, txtMM2, txtDD2, btnCal2 });
            }

            // ── Grid ──
            ConfigGrid(dgv, 24);
            dgv.Dock = DockStyle.Fill;
            // Columns must be added in the order of the G_ constants, because every read and write
            // uses cell indexes.
            dgv.Columns.Add(NewCol("작성일", 90, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품목", 320, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("수량", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단가", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("합계", 120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가", 120, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("세액", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("코드", 60, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("유형", 240, ContentAlignment.MiddleLeft));
            // The eight hidden columns take indexes 9 through 16, G_NO to G_FAX, in that order.
            string[] hidden = { "전표", "구분", "전송일", "문서번호", "메세지", "전송구분", "이메일", "팩스" };
            foreach (var h in hidden) { var c = NewCol(h, 80, ContentAlignment.MiddleLeft); c.Visible = false; dgv.Columns.Add(c); }
            dgv.CellFormatting += (s, e) =>
            {
                // Only the painted text changes, so 20240105 shows as 2024-01-05 while the cell
                // value stays 8 digits for LoadRow and ReloadRow.
                if (e.ColumnIndex == G_YMD && e.Value is string v && v.Length == 8)
                { e.Value = $"{v.Substring(0, 4)}-{v.Substring(4, 2)}-{v.Substring(6, 2)}"; e.FormattingApplied = true; }
            };

            // ── Bottom panel (height 214) ──
            pnlBottom.Dock = DockStyle.Bottom;
            pnlBottom.BackColor = SaleReportHelper.PanelBg;
            pnlBottom.Height = 214;
            int ay = 4;
            AddHdr(pnlBottom, "작성일", 2, ay, 152);
            StyleDate(txtYY, 2, 48, ay + 22); StyleDate(txtMM, 50, 34, ay + 22); StyleDate(txtDD, 84, 34, ay + 22);
            // Entry date boxes sit at x 2, 50 and 84, with the calendar button after them at 118.
            StyleCal(btnCalYmd, 118, ay + 22); btnCalYmd.Width = 36;
            btnCalYmd.Click += (_, _) => SaleReportHelper.ShowDatePicker(btnCalYmd, txtYY, txtMM, txtDD);

            AddHdr(pnlBottom, "유형", 154, ay, 330);
            StyleTxt(txtTypeNm, 154, 270, ay + 22); txtTypeNm.ImeMode = ImeMode.Hangul;
            // lblCode shows the type code beside the name box, and ProSave saves its text as
            // gubun_230.
            lblCode.SetBounds(424, ay + 22, 60, 24); lblCode.BorderStyle = BorderStyle.FixedSingle; lblCode.TextAlign = ContentAlignment.MiddleCenter;
            lblCode.BackColor = Color.FromArgb(245, 247, 252); lblCode.Font = _tbFont;

            AddHdr(pnlBottom, "총합계", 882, ay, 130);
            // Totals are read-only and filled only by ProSegumHap.
            StyleNum(txtTotHap, 882, 130, ay + 22); LockBox(txtTotHap);
            AddHdr(pnlBottom, "공급가", 1012, ay, 130);
            StyleNum(txtTotAmt, 1012, 130, ay + 22); LockBox(txtTotAmt);
            AddHdr(pnlBottom, "세액", 1142, ay, 120);
            StyleNum(txtTotVat, 1142, 120, ay + 22); LockBox(txtTotVat);

            // row1 of grid-like entry
            AddHdr(pnlBottom, "품목", 2, 52, 400);
            StyleTxt(txtJpnm, 2, 400, 74); txtJpnm.ImeMode = ImeMode.Hangul;
            AddHdr(pnlBottom, "수량", 402, 52, 70);
            StyleNum(txtCnt, 402, 70, 74);
            AddHdr(pnlBottom, "단가", 472, 52, 110);
            // These handlers form the Enter chain: item, quantity, price, total, supply, VAT, then
            // save. Each box computes before moving focus.
            StyleNum(txtDanga, 472, 110, 74); txtDanga.KeyDown += txtDanga_KeyDown;
            AddHdr(pnlBottom, "합계", 582, 52, 130);
            StyleNum(txtHap, 582, 130, 74); txtHap.KeyDown += txtHap_KeyDown;
            AddHdr(pnlBottom, "공급가", 712, 52, 130);
            StyleNum(txtAmt, 712, 130, 74); txtAmt.KeyDown += txtAmt_KeyDown;
            AddHdr(pnlBottom, "부가세", 842, 52, 120);
            StyleNum(txtVat, 842, 120, 74); txtVat.KeyDown += txtVat_KeyDown;
            AddHdr(pnlBottom, "구분", 962, 52, 80);
            // DropDownList limits the combo to the 청구 and 영수 items added in Form_Load.
            cboGubun.SetBounds(962, 74, 80, 24); cboGubun.DropDownStyle = ComboBoxStyle.DropDownList; cboGubun.Font = _tbFont;
            cboGubun.KeyDown += cboGubun_KeyDown;

            // row2: 전표/전송/메모/이메일/팩스/오류
            AddHdr(pnlBottom, "전표", 2, 100, 50);
            // Read-only, so the voucher number is only set by LoadRow and emptied by ProBoxClear.
            StyleNum(txtJunNo, 2, 50, 122); LockBox(txtJunNo); txtJunNo.TextAlign = HorizontalAlignment.Center;
            AddHdr(pnlBottom, "전송일", 52, 100, 100);
            StyleTxt(txtTranYmd, 52, 100, 122); LockBox(txtTranYmd); txtTranYmd.TextAlign = HorizontalAlignment.Center;
            AddHdr(pnlBottom, "문서번호", 152, 100, 160);
            StyleTxt(txtTranDoc, 152, 160, 122); LockBox(txtTranDoc);
            AddHdr(pnlBottom, "전송메세지", 312, 100, 260);
            StyleTxt(txtTranMsg, 312, 260, 122); txtTranMsg.ImeMode = ImeMode.Hangul;
            txtTranMsg.MaxLength = 100;
            TextByteLimit.Attach(txtTranMsg, 100); TextByteLimit.Attach(txtEmail, 50);
            AddHdr(pnlBottom, "이메일", 572, 100, 240);
            StyleTxt(txtEmail, 572, 240, 122); txtEmail.MaxLength = 50;
            AddHdr(pnlBottom, "팩스", 812, 100, 130);
            StyleTxt(txtFaxNo, 812, 130, 122);
            AddHdr(pnlBottom, "전송오류", 942, 100, 320);
            StyleTxt(txtError, 942, 320, 122); LockBox(txtError);
            // txtTranNo is filled on send and emptied on cancel, but is never shown.
            txtTranNo.Visible = false;

            // 팝빌 버튼
            foreach (var b in new[] { btnWebSend, btnEmailSend, btnEmailCancel, btnWebCancel, btnFaxSend, btnPrintPopup, btnEmailResend, btnDocStatus })
                StylePbBtn(b, "", 0, 154);
            // The two cancel buttons get a different colour from the other transmit buttons.
            btnEmailCancel.BackColor = Color.FromArgb(150, 70, 50);
            btnWebCancel.BackColor = Color.FromArgb(150, 70, 50);
            btnEmailCancel.Click += btnEmailCancel_Click;
            // TaxIssueLayout.Place positions the four main buttons from x 2, y 154 and returns an
            // x coordinate. The side buttons start 30 pixels to the right of it.
            int rightX = TaxIssueLayout.Place(pnlBottom, 2, 154, 26, 184, 26, btnWebSend, btnEmailSend, btnEmailCancel, btnWebCancel) + 30;
            // 우측 보조 버튼: 첫 열은 rightX, 둘째 열은 140 오른쪽
            int colStep = 140;
            btnFaxSend.Visible = false;
            TaxIssueLayout.Put(btnPrintPopup, "인쇄용팝업", rightX, 154, 26);
            TaxIssueLayout.Put(btnEmailResend, "e-mail 재발행", rightX, 184, 26);
            // Second column is rightX + 140 + 4.
            TaxIssueLayout.Put(btnDocStatus, "문서상태확인", rightX + colStep + 4, 184, 26);

            // wire keys
            txtDD2.KeyDown += txtDD2_KeyDown;
            txtDD.KeyDown += txtDD_KeyDown;
            txtTypeNm.KeyDown += txtTypeNm_KeyDown;
            txtJpnm.KeyDown += txtJpnm_KeyDown;
            txtCnt.KeyDown += txtCnt_KeyDown;

            pnlBottom.Controls.AddRange(new Control[] {
                txtYY, txtMM, txtDD, btnCalYmd, txtTypeNm, lblCode,
                txtJunNo, txtTotHap, txtTotAmt, txtTotVat,
                txtJpnm, txtCnt, txtDanga, txtHap, txtAmt, txtVat, cboGubun,
                txtTranYmd, txtTranDoc, txtTranNo, txtTranMsg, txtEmail, txtFaxNo, txtError,
                btnWebSend, btnWebCancel, btnEmailSend, btnEmailCancel, btnEmailResend, btnDocStatus, btnFaxSend, btnPrintPopup
            });

            // ── StatusStrip ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // The Fill grid is added first and the edge-docked controls after it. The status
            // strip, toolbar and both panels therefore claim their edges first, and the grid gets
            // the space left.
            Controls.Add(dgv);
            Controls.Add(pnlBottom);
            Controls.Add(pnlTop);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // 전표 작성일·기간(조회일자) 날짜 입력 — 자동 구분자 + 캘린더 버튼 동기화
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            DateInputFormatter.Attach(txtYY1, txtMM1, txtDD1);
            DateInputFormatter.Attach(txtYY2, txtMM2, txtDD2);

            ResumeLayout(false);
            PerformLayout();
        }

        // ── UI helpers ──
        static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);
        static readonly Color RecvBack = Color.FromArgb(222, 222, 250);

        /// <summary>
        /// Width is the measured text width plus 14 pixels, and height is 20.
        /// </summary>
        void AddLbl(Control parent, string text, int x, int y)
        {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(l);
        }

        /// <summary>
        /// Header label of fixed width and height 22, placed directly above a 24-high box at y +
        /// 22.
        /// </summary>
        void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
        }

        /// <summary>
        /// Section title, 24 high, with its own font and the given colours.
        /// </summary>
        void AddTitle(Control parent, string text, int x, int y, int w, Color back, Color fore)
        {
            var l = new Label { Text = text, Font = new Font("굴림", 10f, FontStyle.Bold), AutoSize = false, ForeColor = fore, BackColor = back, TextAlign = ContentAlignment.MiddleCenter, BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, w, 24);
            parent.Controls.Add(l);
        }

        /// <summary>공급자/공급받는자 라벨·값 배치.
        /// 라벨 폭 PartyLblW, 값 영역은 나머지 폭; 상호 행만 상호 + 코드(폭 100)로 나눈다.</summary>
        void PlaceParty(int x, int y0, int pitch, bool recv,
            TextBox taxno, TextBox name, TextBox cust, TextBox code,
            TextBox addr, TextBox upte, TextBox jong)
        {
            // Value boxes start after the label column. For the receiver block at x 632, vx is 752
            // and the value area is 510 wide.
            int vx = x + PartyLblW;          // 값 박스 왼쪽
            int totalW = 630 - PartyLblW;    // 값 영역 폭
            var rows = new (string lbl, TextBox tb)[] {
                ("사업자번호", taxno), ("대표자", name), ("상호", cust),
                ("사업장주소", addr), ("업태", upte), ("종목", jong)
            };
            for (int i = 0; i < rows.Length; i++)
            {
                int ry = y0 + pitch * i;
                var l = new Label { Text = rows[i].lbl, Font = _lblFont, AutoSize = false,
                    ForeColor = Color.FromArgb(50, 60, 80),
                    BackColor = recv ? RecvBack : Color.FromArgb(214, 219, 227),
                    TextAlign = ContentAlignment.MiddleCenter,
                    BorderStyle = BorderStyle.FixedSingle };
                l.SetBounds(x, ry, PartyLblW, 24);
                pnlTop.Controls.Add(l);
                // ReferenceEquals picks the name row by identity. That row splits into the name
                // (410 wide) and the code (100 wide), placed at vx + 410.
                if (ReferenceEquals(rows[i].tb, cust))
                {
                    // 상호 + 코드(폭 100)
                    StyleTxt(cust, vx, totalW - 100, ry);
                    StyleTxt(code, vx + totalW - 100, 100, ry);
                    code.TextAlign = HorizontalAlignment.Center;
                    code.Visible = true;
                }
                else
                {
                    StyleTxt(rows[i].tb, vx, totalW, ry);
                }
            }
            pnlTop.Controls.AddRange(new Control[] { taxno, name, cust, code, addr, upte, jong });
        }

        /// <summary>
        /// Read-only, skipped by Tab, and given a pale fill that marks it as display only.
        /// </summary>
        static void LockBox(TextBox tb) { tb.ReadOnly = true; tb.TabStop = false; tb.BackColor = Color.FromArgb(245, 247, 252); }

        static void StyleDate(TextBox tb, int x, int w, int y)
        { StyleTxt(tb, x, w, y); tb.TextAlign = HorizontalAlignment.Center; }

        static void StyleNum(TextBox tb, int x, int w, int y)
        { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Right; }

        static void StyleTxt(TextBox tb, int x, int w, int y)
        { tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; }

        /// <summary>
        /// Fixed 34 × 24 size, matching the gaps StyleDate leaves for it. TabStop is off, so Tab
        /// moves between the date boxes only.
        /// </summary>
        static void StyleCal(Button b, int x, int y)
        {
            // 달력 버튼: 파란 사각 + 📅
            b.SetBounds(x, y, 34, 24);
            b.Text = "📅";
            b.Font = new Font("Segoe UI Symbol", 10f);
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Cursor = Cursors.Hand;
            b.TabStop = false;
        }

        static void StylePbBtn(Button b, string text, int x, int y)
        {
            // All transmit buttons start at 120 × 28 with empty text. TaxIssueLayout then
            // positions them and sets their captions.
            b.SetBounds(x, y, 120, 28);
            b.Text = text;
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.BackColor = Color.FromArgb(70, 90, 130);
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 9f, FontStyle.Bold);
            b.Cursor = Cursors.Hand;
            b.TabStop = false;
        }

        void ConfigGrid(DataGridView g, int rowH)
        {
            // AllowUserToAddRows is off, so Rows.Count counts data rows only, which the MAX_ROWS
            // check relies on. The grid is read-only with single full-row selection.
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Regular);
            // 그리드 격자선 #D2D7E6
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 26;
            g.RowTemplate.Height = rowH;
            var ch = g.ColumnHeadersDefaultCellStyle;
            ch.BackColor = Color.FromArgb(51, 68, 100); ch.ForeColor = Color.White;
            ch.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            ch.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
        }

        DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Maps the two ContentAlignment values handled here to grid alignment, and anything
            // else falls back to MiddleLeft. Sorting is off, so rows keep ProSearch's date/seq
            // order.
            var align2 = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: align2 = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: align2 = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text, Width = width, SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = align2, ForeColor = Color.Black }
            };
        }

        static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            // Fixed 104 × 32 button with the icon on the left and the text on the right.
            b.Text = txt; b.AutoSize = false; b.Size = new Size(104, 32); b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0);
        }

        static Image Ic(string letter)
        {
            // Draws one white letter centred on a new 20 × 20 bitmap. The bitmap is handed to the
            // button and not disposed here.
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using var f = new Font("굴림", 10f, FontStyle.Bold);
                using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        /// <summary>
        /// Uses DarkColors, whose gradient begin, middle, end and border are one colour, so the
        /// toolbar paints as a single flat colour matching tsMain.BackColor.
        /// </summary>
        class DarkRenderer : ToolStripProfessionalRenderer
        { public DarkRenderer() : base(new DarkColors()) { } }

        class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
