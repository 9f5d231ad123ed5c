/*
 * Lists one month's tax-invoice rows from WJ230, joined to customer data in WJ030, in a checkbox
 * grid. It then runs batch Popbill actions on the checked rows: register, delete, e-mail issue,
 * resend, cancel issue, status check, fax and tax-office filing. ProSearch fills the grid, and
 * later write-backs read their row keys back from its cells, so the hidden columns must keep their
 * G_* positions. Each action hands RunRows a per-row callback; RunRows confirms, opens one
 * connection and tallies success by the fore color the callback leaves on the row. Window bounds
 * persist in the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Services;
using Popbill;
using Popbill.Taxinvoice;

namespace SylaFen {
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmTaxTrans_01 : Form {
        /// <summary>
        /// InitializeComponent has an empty body; InitializeComponent_Impl creates every control,
        /// and assigning each one through its wrapper property attaches its Click or
        /// CurrentCellDirtyStateChanged handler, so controls must be created through those
        /// properties rather than the underscore fields.
        /// </summary>
        public frmTaxTrans_01() {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// Per-user registry key under HKEY_CURRENT_USER where SaveSettings and RestoreSettings
        /// keep the window bounds.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmTaxTrans_01";
        /// <summary>
        /// Stays false until Shown fires, so Resize events raised by the initial layout and by
        /// RestoreSettings' SetBounds do not write bounds back to the registry while the form is
        /// loading.
        /// </summary>
        private bool _formShown;

        // ---- Grid columns ----
        private const int G_SEL = 0;
        /// <summary>
        /// Column indexes must match the order in which InitializeComponent_Impl adds the columns:
        /// the checkbox at 0, nine visible text columns at 1 to 9, and six hidden ones at 10 to 15
        /// that carry the keys and contact data the actions read.
        /// </summary>
        private const int G_DOC = 1;     // wj230.trandoc
        private const int G_STATE = 2;   // 전송확인
        private const int G_YMD = 3;     // 작성일
        private const int G_JPNM = 4;    // 품목
        private const int G_AMT = 5;     // 공급가
        private const int G_VAT = 6;     // 부가세
        private const int G_TAXNO = 7;   // 사업자번호
        private const int G_SANGHO = 8;  // 상호
        private const int G_NAME = 9;    // 대표자
        private const int G_EMAIL = 10;  // 이메일
        private const int G_FAX = 11;    // 팩스
        private const int G_CUST2 = 12;  // 거래처코드
        private const int G_NO = 13;     // 전표번호
        private const int G_TRANNO = 14; // 전송번호
        /// <summary>
        /// Holds tranchk_230; PurposeType reads it to choose the invoice purpose.
        /// </summary>
        private const int G_TRANCHK = 15;

        // ---- state ----
        private PopbillTaxHelper.Supplier _sup;
        /// <summary>
        /// Counts rows in the current RunRows batch whose issue cancel succeeded but whose Popbill
        /// delete failed; it is reset at the start of each batch and incremented only by the e-mail
        /// cancel callback.
        /// </summary>
        private int _keepNoN;

        // ------------------------------------------------------------------
        // Load / Shown / Close
        // ------------------------------------------------------------------
        private void Form_Load(object sender, EventArgs e) {
            // Bounds are restored before the month defaults are filled; year and month always
            // start at today's date, e.g. 2024 and 07.
            RestoreSettings();
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            // Combo load errors are logged inside LoadCombos, so the form still opens with
            // whatever combos were filled.
            LoadCombos();
        }

        private void Form_Shown(object sender, EventArgs e) {
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e) {
            // Bounds read while minimized are not the restored size and position, so they are not
            // stored.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMTAXTRANS_01");
        }

        private void Form_Resize(object sender, EventArgs e) {
            // Saves on every resize once the form is shown, so the registry already holds the last
            // normal bounds if the form is later closed while minimized.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// Function keys mirror the toolbar buttons and Escape closes the form; handled keys return
        /// true so the grid or the focused input does not also process them.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            switch (keyData) {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "세금계산서전자발행", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "세금계산서전자발행", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ------------------------------------------------------------------
        // Combos (영업/배송/사원) — by code_010 / code_050
        // ------------------------------------------------------------------
        private void LoadCombos() {
            try {
                // One connection fills all three combos. An exception stops at the failing query
                // and leaves the later combos empty; CboVal then returns an empty code for them,
                // which the search treats as no filter.
                using var cn = DbHelper.GetMainConnection();
                // Delivery departments are WJ010 rows with gubun_010 'C', and sales departments in
                // the next query are those with 'P'; both are scoped to the current company code.
                FillCombo(cboCar, cn.Query<(string code, string name)>(
                    @"SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }).AsList());
                FillCombo(cboBuse, cn.Query<(string code, string name)>(
                    @"SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }).AsList());
                // Only staff codes whose first character is a digit from 0 to 6 are offered.
                FillCombo(cboSa, cn.Query<(string code, string name)>(
                    @"SELECT sacd_050 AS code, sanm_050 AS name FROM WJ050 WHERE saup_050=@S AND SUBSTRING(sacd_050,1,1) IN ('0','1','2','3','4','5','6') ORDER BY sacd_050",
                    new { S = AppGlobals.SaupCd }).AsList());
            } catch (Exception ex) { ErrorLogger.Log("frmTaxTrans_01.LoadCombos", ex); }
        }

        private static void FillCombo(ComboBox cbo, List<(string code, string name)> rows) {
            cbo.Items.Clear();
            // The blank first item is the 'all' choice: its empty code shows as (전체) through
            // ComboItem.ToString and turns off that filter in ProSearch's WHERE clause.
            cbo.Items.Add(new ComboItem("", ""));
            // Null codes and names become empty strings and are trimmed, so CboVal sends the bare
            // code as the query parameter.
            foreach (var r in rows) cbo.Items.Add(new ComboItem((r.code ?? "").Trim(), (r.name ?? "").Trim()));
            // Selecting index 0 starts every combo on 'all'.
            cbo.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns the selected item's code, or an empty string when nothing is selected or the
        /// combo was never filled.
        /// </summary>
        private static string CboVal(ComboBox cbo) {
            var it = cbo.SelectedItem as ComboItem;
            return it?.Code ?? "";
        }

        private void btnCal_Click(object sender, EventArgs e) {
            SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        }

        // ------------------------------------------------------------------
        // Search — tax invoices of the month
        // ------------------------------------------------------------------
        private void ProSearch() {
            // Conversion.Val reads the leading number of the text and gives 0 for non-numeric
            // input, which then fails the year check. For example, year '2024' and month '7' pass
            // and give ym '202407', while month '13' or an empty year is rejected.
            var yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            var mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            if (yy < 1900 || mm < 1 || mm > 12) {
                MessageBox.Show("작성월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus();
                return;
            }
            var ym = $"{yy:0000}{mm:00}";
            try {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // Rows are cleared before the query runs, so a failed query never leaves the
                // previous month's rows on screen.
                dgv.Rows.Clear();

                // An empty combo code turns its (@X='' OR ...) clause into a pass-through, so an
                // unselected filter matches every customer.
                var p = new {
                    S = AppGlobals.SaupCd,
                    YM = ym,
                    BUSE = CboVal(cboBuse),
                    CAR = CboVal(cboCar),
                    SA = CboVal(cboSa)
                };
                using var cn = DbHelper.GetMainConnection();
                // The inner join drops invoice rows with no matching WJ030 customer, and only rows
                // whose custcd1_230 equals the company code are listed. ymd is reformatted from
                // yyyyMMdd to yyyy-MM-dd, and DESC order on trandoc_230 puts rows with an empty or
                // NULL document key after the registered ones.
                var sql =
@"SELECT t.tranymd_230, t.trandoc_230,
  SUBSTRING(t.ymd_230,1,4)+'-'+SUBSTRING(t.ymd_230,5,2)+'-'+SUBSTRING(t.ymd_230,7,2) AS ymd,
  t.jpnm_230, t.amt_230, t.vat_230, t.tranchk_230, t.no_230, t.tranno_230, t.custcd2_230,
  c.taxno_030, c.sesangho_030 AS sangho, c.name_030, c.damemail_030 AS email, c.faxno_030 AS fax
  FROM WJ230 t INNER JOIN WJ030 c ON c.saup_030=@S AND c.custcd_030=t.custcd2_230
 WHERE t.saup_230=@S AND LEFT(t.ymd_230,6)=@YM AND t.custcd1_230=@S
   AND (@BUSE='' OR c.buse_030=@BUSE) AND (@CAR='' OR c.car_030=@CAR) AND (@SA='' OR c.sacd_030=@SA)
 ORDER BY t.trandoc_230 DESC";
                // Dapper maps columns to SegTransRow by name, so the aliases in the SELECT must
                // match its property names.
                foreach (var r in cn.Query<SegTransRow>(sql, p).AsList()) {
                    var ri = dgv.Rows.Add();
                    var row = dgv.Rows[ri];
                    var sent = (r.tranymd_230 ?? "").Trim();
                    // Rows with no send date start checked, so a fresh search pre-selects exactly
                    // the unsent invoices.
                    row.Cells[G_SEL].Value = string.IsNullOrEmpty(sent);
                    row.Cells[G_DOC].Value = (r.trandoc_230 ?? "").Trim();
                    row.Cells[G_STATE].Value = string.IsNullOrEmpty(sent) ? "(미전송)" : "전송 " + sent;
                    row.Cells[G_YMD].Value = (r.ymd ?? "").Trim();
                    row.Cells[G_JPNM].Value = (r.jpnm_230 ?? "").Trim();
                    // Amounts are kept as formatted text, e.g. 1234000 becomes '1,234,000', and
                    // that text is what the register callback later passes on from the cell.
                    row.Cells[G_AMT].Value = QtyRule.Won(r.amt_230 ?? 0).ToString("#,##0");
                    row.Cells[G_VAT].Value = QtyRule.Won(r.vat_230 ?? 0).ToString("#,##0");
                    row.Cells[G_TAXNO].Value = (r.taxno_030 ?? "").Trim();
                    row.Cells[G_SANGHO].Value = (r.sangho ?? "").Trim();
                    row.Cells[G_NAME].Value = (r.name_030 ?? "").Trim();
                    row.Cells[G_EMAIL].Value = (r.email ?? "").Trim();
                    row.Cells[G_FAX].Value = (r.fax ?? "").Trim();
                    row.Cells[G_CUST2].Value = (r.custcd2_230 ?? "").Trim();
                    // no_230 is stored as plain integer text so the Mark* methods can parse it
                    // back with Conversion.Val for their WHERE clause.
                    row.Cells[G_NO].Value = (r.no_230 ?? 0).ToString("0");
                    row.Cells[G_TRANNO].Value = (r.tranno_230 ?? "").Trim();
                    row.Cells[G_TRANCHK].Value = (r.tranchk_230 ?? "").Trim();
                }
                if (dgv.Rows.Count == 0) MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // The status line shows the month key and row count, e.g. '202407   15건'.
                lblStatus.Text = $"  조회 완료 — {ym}   {dgv.Rows.Count}건";
            } catch (Exception ex) {
                // Errors are logged and shown; any rows added before the failure stay in the grid.
                ErrorLogger.Log("frmTaxTrans_01.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            } finally {
                // Resuming layout and resetting the cursor in finally keeps the grid usable after
                // a query error.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // ---- commit checkbox clicks immediately ----
        private void dgv_CurrentCellDirtyStateChanged(object sender, EventArgs e) {
            // A checkbox click leaves the cell in edit mode with its old Value until focus moves;
            // committing here makes the new state visible at once to CheckedRows.
            if (dgv.IsCurrentCellDirty && dgv.CurrentCell is DataGridViewCheckBoxCell)
                dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Select all checks every row, including rows that are already registered or issued; the
        /// actions filter those out or flag them row by row.
        /// </summary>
        private void btnSelAll_Click(object sender, EventArgs e) { foreach (DataGridViewRow r in dgv.Rows) r.Cells[G_SEL].Value = true; }
        private void btnSelNone_Click(object sender, EventArgs e) { foreach (DataGridViewRow r in dgv.Rows) r.Cells[G_SEL].Value = false; }

        // ------------------------------------------------------------------
        // Action launchers
        // ------------------------------------------------------------------
        private bool EnsureSupplier() {
            // The supplier is loaded once and cached. A null result is retried on the next action,
            // but a loaded supplier stays cached for the life of the form even if its data is
            // incomplete.
            _sup ??= PopbillTaxHelper.LoadSupplier(AppGlobals.SaupCd);
            // Every batch stops here, before any row is touched, when the company's business
            // number is missing or the Popbill account settings are not configured.
            if (_sup == null || string.IsNullOrEmpty(_sup.CorpNum)) {
                MessageBox.Show("자사 사업자번호가 없습니다. 자사정보(WJ000)를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (!_sup.Configured) {
                MessageBox.Show("팝빌 연동정보(아이디/비밀번호/인증키)가 등록되지 않았습니다. 전산관리자에게 문의하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null checkbox value counts as unchecked.
        /// </summary>
        private List<DataGridViewRow> CheckedRows() =>
            dgv.Rows.Cast<DataGridViewRow>().Where(r => Conversions.ToBoolean(r.Cells[G_SEL].Value ?? false)).ToList();

        /// <summary>
        /// Reads a cell as trimmed text with null treated as empty, so callers never receive null.
        /// </summary>
        private static string Cell(DataGridViewRow row, int idx) => Conversions.ToString(row.Cells[idx].Value ?? "").Trim();
        /// <summary>
        /// Turns the displayed 'yyyy-MM-dd' value back into the stored yyyyMMdd form, e.g.
        /// '2024-07-15' to '20240715', which the Mark* methods match against ymd_230.
        /// </summary>
        private static string WriteYmd(DataGridViewRow row) => Cell(row, G_YMD).Replace("-", "");

        private static void SetSt(DataGridViewRow row, string text) => row.Cells[G_STATE].Value = text;
        /// <summary>
        /// Firebrick marks a failed row. RunRows reads this color after each callback to count
        /// success or failure, so every callback path must set it.
        /// </summary>
        private static void RowColor(DataGridViewRow row, bool ok) =>
            row.DefaultCellStyle.ForeColor = ok ? Color.Black : Color.Firebrick;

        /// <summary>
        /// Only an exact '영수' in the hidden tranchk column keeps that purpose; any other value,
        /// including empty, becomes '청구'.
        /// </summary>
        private static string PurposeType(DataGridViewRow row) => Cell(row, G_TRANCHK) == "영수" ? "영수" : "청구";

        /// <summary>
        /// Shared driver for every action. requireDoc limits the batch to rows that already carry a
        /// Popbill document key, and perRow does the remote call and write-back for one row.
        /// warning switches to a warning prompt whose default button is No.
        /// </summary>
        private void RunRows(string confirmMsg, bool requireDoc, Action<SqlConnection, DataGridViewRow> perRow, bool warning = false) {
            if (!EnsureSupplier()) return;
            var rows = CheckedRows();
            // The supplier check runs before the selection check, so a missing supplier is
            // reported even when no row is checked.
            if (rows.Count == 0) { MessageBox.Show("선택된 행이 없습니다.", Text); return; }
            if (requireDoc) {
                // With requireDoc, checked rows without a document key are dropped without notice,
                // and the count in the confirmation covers only the remaining rows.
                rows = rows.Where(r => !string.IsNullOrEmpty(Cell(r, G_DOC))).ToList();
                if (rows.Count == 0) { MessageBox.Show("선택한 행 중 웹사이트전송(등록)된 세금계산서가 없습니다.", Text); return; }
            }

            // '{n}' in the prompt is replaced by the row count; prompts without it are shown
            // unchanged.
            var msg = confirmMsg.Replace("{n}", rows.Count.ToString());
            if (warning) {
                if (MessageBox.Show(msg, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            } else {
                if (MessageBox.Show(msg, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            }

            // The keep-number counter is reset per batch, so the closing warning reports only this
            // run.
            _keepNoN = 0;
            var ok = 0;
            var fail = 0;
            try {
                Cursor = Cursors.WaitCursor;
                // One connection serves every row of the batch. An exception while opening it is
                // not caught here; the finally block only resets the cursor.
                using var cn = DbHelper.GetMainConnection();
                foreach (var row in rows) {
                    if (requireDoc && string.IsNullOrEmpty(Cell(row, G_DOC))) continue;
                    try {
                        // A callback that returns normally is judged by the color it left on the
                        // row: Firebrick counts as a failure, and anything else counts as a
                        // success.
                        perRow(cn, row);
                        if (row.DefaultCellStyle.ForeColor == Color.Firebrick) fail++;
                        else ok++;
                    } catch (Exception ex) {
                        // An exception from one row is logged and shown in that row's status, and
                        // the loop continues with the next row.
                        ErrorLogger.Log("frmTaxTrans_01.RunRows", ex);
                        SetSt(row, "오류: " + ex.Message);
                        RowColor(row, false);
                        fail++;
                    }
                    // Repaints the grid so each row's status shows while the batch runs on the UI
                    // thread, without handling other input between rows.
                    dgv.Refresh();
                }
            } finally {
                Cursor = Cursors.Default;
            }

            // The totals cover only rows reached in the loop, e.g. 5 checked rows with 1 failure
            // show 성공 4 실패 1.
            lblStatus.Text = $"  처리 완료 — 성공 {ok}  실패 {fail}";
            MessageBox.Show($"작업 완료 — 성공 {ok}건, 실패 {fail}건.{Environment.NewLine}오류건은 전송확인 메세지를 확인 후 다시 시도하세요.",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Shown after the summary when any e-mail cancel left its number in place.
            if (_keepNoN > 0) {
                MessageBox.Show($"발행취소는 되었으나 팝빌 문서 삭제에 실패한 건이 {_keepNoN}건 있습니다."
                    + Environment.NewLine + "해당 관리번호는 팝빌에 남아 있어 재사용하지 않도록 전송번호를 유지했습니다."
                    + Environment.NewLine + "재전송 시 새 관리번호로 등록됩니다.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        // ---- DB write-back ----
        private void MarkSent(SqlConnection cn, DataGridViewRow row, string mgtKey) {
            // Marks the row as registered: today's date goes to tranymd_230, and the same
            // management key goes to both trandoc_230 and tranno_230. The WHERE clause finds the
            // row by company, invoice date, own code as custcd1, customer code and no_230, all
            // read from the grid cells. CONVERT style 20 stores the server time as 'yyyy-mm-dd
            // hh:mi:ss' text.
            cn.Execute(@"UPDATE WJ230 SET tranymd_230=@TY, trandoc_230=@TD, tranno_230=@TN, sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)
 WHERE saup_230=@S AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                new {
                    TY = DateTime.Now.ToString("yyyyMMdd"),
                    TD = mgtKey, TN = mgtKey,
                    U = AppGlobals.SaCD, S = AppGlobals.SaupCd,
                    Y = WriteYmd(row), C1 = AppGlobals.SaupCd, C2 = Cell(row, G_CUST2),
                    NO = (int)Math.Round(Conversion.Val(Cell(row, G_NO)))
                });
        }
        private void MarkCleared(SqlConnection cn, DataGridViewRow row) {
            // Resets every transfer column, including tranmsg_230, so a later search shows the row
            // as unsent and pre-checks it.
            cn.Execute(@"UPDATE WJ230 SET tranymd_230='', trandoc_230='', tranno_230='', tranmsg_230='', sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)
 WHERE saup_230=@S AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                new {
                    U = AppGlobals.SaCD, S = AppGlobals.SaupCd,
                    Y = WriteYmd(row), C1 = AppGlobals.SaupCd, C2 = Cell(row, G_CUST2),
                    NO = (int)Math.Round(Conversion.Val(Cell(row, G_NO)))
                });
        }
        /// <summary>Issue cancel succeeded but the document could not be deleted,
        /// so the transfer number (tranno_230) is kept.</summary>
        private void MarkCancelKeepNo(SqlConnection cn, DataGridViewRow row) {
            // Clearing tranymd_230 makes the next search show the row as unsent and pre-checked,
            // while tranno_230 keeps the old key.
            cn.Execute(@"UPDATE WJ230 SET tranymd_230='', trandoc_230='', sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)
 WHERE saup_230=@S AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                new {
                    U = AppGlobals.SaCD, S = AppGlobals.SaupCd,
                    Y = WriteYmd(row), C1 = AppGlobals.SaupCd, C2 = Cell(row, G_CUST2),
                    NO = (int)Math.Round(Conversion.Val(Cell(row, G_NO)))
                });
        }

        private void MarkEmail(SqlConnection cn, DataGridViewRow row) {
            // Records the address from the hidden e-mail column as tranemail_230; no other
            // transfer column changes.
            cn.Execute(@"UPDATE WJ230 SET tranemail_230=@EM, sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)
 WHERE saup_230=@S AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO",
                new {
                    EM = Cell(row, G_EMAIL),
                    U = AppGlobals.SaCD, S = AppGlobals.SaupCd,
                    Y = WriteYmd(row), C1 = AppGlobals.SaupCd, C2 = Cell(row, G_CUST2),
                    NO = (int)Math.Round(Conversion.Val(Cell(row, G_NO)))
                });
        }

        // ------------------------------------------------------------------
        // 웹사이트전송 — register
        // ------------------------------------------------------------------
        private void btnWebSend_Click(object sender, EventArgs e) {
            // requireDoc is false because registration is for rows without a document key. Checked
            // rows that already have one are reported as failures row by row instead of being
            // skipped.
            RunRows("선택한 세금계산서를 팝빌로 전송(등록)하시겠습니까?", false, (cn, row) => {
                if (!string.IsNullOrEmpty(Cell(row, G_DOC))) { SetSt(row, "이미 전송됨 (취소 후 재전송)"); RowColor(row, false); return; }
                // The receiver is loaded per row from the customer code, and a missing business
                // number fails only this row.
                var recv = PopbillTaxHelper.LoadReceiver(cn, AppGlobals.SaupCd, Cell(row, G_CUST2));
                if (recv == null || string.IsNullOrEmpty(recv.CorpNum)) { SetSt(row, "거래처 사업자번호 없음"); RowColor(row, false); return; }

                // A new management number is drawn just before the invoice is built. The same
                // value becomes the Popbill key, the grid's document key and the stored transfer
                // number.
                var mgt = PopbillTaxHelper.NextMgtNo(cn, AppGlobals.SaupCd);
                // The invoice is built as taxable, with the row's date, purpose, item name and the
                // formatted amount and VAT texts. The SMS flag comes from optSmsOn, which stays
                // unchecked because its panel is hidden and optSmsOff starts checked.
                var taxinvoice = PopbillTaxHelper.Build(_sup, recv, mgt, WriteYmd(row),
                    "과세", PurposeType(row), Cell(row, G_JPNM), "", "", Cell(row, G_AMT), Cell(row, G_VAT), "",
                    optSmsOn.Checked, false, "");
                var res = PopbillTaxHelper.Register(_sup, taxinvoice);
                // The database is updated only after Popbill accepts the registration. The grid
                // cells are then updated to match, and the row is unchecked so a repeated send
                // skips it.
                if (res.Ok) {
                    MarkSent(cn, row, mgt);
                    row.Cells[G_DOC].Value = mgt;
                    row.Cells[G_TRANNO].Value = mgt;
                    row.Cells[G_SEL].Value = false;
                    SetSt(row, "전송완료 " + DateTime.Now.ToString("yyyy-MM-dd"));
                    RowColor(row, true);
                } else {
                    // On rejection the row keeps no key and shows the service's message.
                    SetSt(row, res.Display);
                    RowColor(row, false);
                }
            });
        }

        // ------------------------------------------------------------------
        // 웹사이트취소 — delete
        // ------------------------------------------------------------------
        private void btnWebCancel_Click(object sender, EventArgs e) {
            RunRows("전송된 세금계산서를 팝빌에서 삭제하시겠습니까?", true, (cn, row) => {
                // Deletes the registered document; on success the key, transfer number and send
                // date are cleared in both the database and the grid.
                var r = PopbillTaxHelper.Delete(_sup, Cell(row, G_DOC));
                if (r.Ok) {
                    MarkCleared(cn, row);
                    row.Cells[G_DOC].Value = "";
                    row.Cells[G_TRANNO].Value = "";
                    SetSt(row, "(미전송)");
                    RowColor(row, true);
                } else {
                    SetSt(row, r.Display);
                    RowColor(row, false);
                }
            });
        }

        // ------------------------------------------------------------------
        // 이메일발행 — irreversible
        // ------------------------------------------------------------------
        private void btnEmailSend_Click(object sender, EventArgs e) {
            // Uses the warning prompt with No as the default because the confirmation text states
            // that issuing cannot be undone; the '{n}' in it becomes the row count.
            RunRows("이메일 발행 후에는 세금계산서를 수정하거나 취소(웹사이트취소)할 수 없습니다."
                    + "\n" + "발행 즉시 공급받는자에게 메일이 발송되고 국세청 전송 대상이 됩니다."
                    + "\n" + "\n" + "선택한 {n}건을 발행하시겠습니까?", true,
                (cn, row) => {
                    // Issuing uses the key stored at registration, and the grid keeps that key so
                    // resend, status and cancel still work afterwards.
                    var r = PopbillTaxHelper.Issue(_sup, Cell(row, G_DOC));
                    if (r.Ok) {
                        MarkEmail(cn, row);
                        SetSt(row, "발행완료");
                        RowColor(row, true);
                    } else {
                        SetSt(row, r.Display);
                        RowColor(row, false);
                    }
                }, true);
        }

        // ------------------------------------------------------------------
        // e-mail 재발행 — resend
        // ------------------------------------------------------------------
        private void btnEmailResend_Click(object sender, EventArgs e) {
            RunRows("e-mail 재발행 하시겠습니까?", true, (cn, row) => {
                // Resends to the address in the hidden e-mail column. Nothing is written to the
                // database, and the row shows the service's reply either way.
                var r = PopbillTaxHelper.SendEmail(_sup, Cell(row, G_DOC), Cell(row, G_EMAIL));
                SetSt(row, r.Display);
                RowColor(row, r.Ok);
            });
        }

        // ------------------------------------------------------------------
        // 이메일 발행취소 — issue cancel then delete
        // ------------------------------------------------------------------
        private void btnEmailCancel_Click(object sender, EventArgs e) {
            // Cancel issue and delete run in sequence on the same key, and the database is fully
            // cleared only when both succeed.
            RunRows("발행취소 하시겠습니까?" + "\n" + "(발행취소 후 팝빌에서 문서를 삭제하여 관리번호를 반환합니다)", true,
                (cn, row) => {
                    var key = Cell(row, G_DOC);
                    var res = PopbillTaxHelper.CancelIssue(_sup, key);
                    if (res.Ok) {
                        // Delete runs only after a successful cancel; if the cancel fails, nothing
                        // is deleted or written.
                        var del = PopbillTaxHelper.Delete(_sup, key);
                        if (del.Ok) {
                            MarkCleared(cn, row);
                            row.Cells[G_DOC].Value = "";
                            row.Cells[G_TRANNO].Value = "";
                            SetSt(row, "발행취소");
                            RowColor(row, true);
                        } else {
                            // Partial success: the issue is cancelled but the document still
                            // exists, so MarkCancelKeepNo keeps the transfer number. The row is
                            // colored as a failure and counts in the fail total, and the counter
                            // drives the warning RunRows shows afterwards.
                            MarkCancelKeepNo(cn, row);
                            row.Cells[G_DOC].Value = "";          // allow re-registration
                            _keepNoN++;
                            SetSt(row, "발행취소(팝빌삭제 실패) " + del.Display);
                            RowColor(row, false);
                        }
                    } else {
                        SetSt(row, res.Display);
                        RowColor(row, false);
                    }
                });
        }

        // ------------------------------------------------------------------
        // 문서상태확인
        // ------------------------------------------------------------------
        private void btnDocStatus_Click(object sender, EventArgs e) {
            RunRows("사이트에 등록된 세금계산서 상태를 확인하시겠습니까?", true, (cn, row) => {
                var info = PopbillTaxHelper.GetInfo(_sup, Cell(row, G_DOC));
                // A null result from GetInfo is the only failure case; otherwise the state summary
                // is shown and the row counts as a success.
                if (info == null) { SetSt(row, "상태조회 실패"); RowColor(row, false); return; }
                SetSt(row, PopbillTaxHelper.StateMemo(info));
                RowColor(row, true);
            });
        }

        // ------------------------------------------------------------------
        // 팩스전송
        // ------------------------------------------------------------------
        private void btnFax_Click(object sender, EventArgs e) {
            RunRows("세금계산서를 팩스전송 하시겠습니까?", true, (cn, row) => {
                // The sender fax number comes from the supplier record and the receiver's from the
                // hidden fax column; success is whatever the service reports.
                var r = PopbillTaxHelper.SendFax(_sup, Cell(row, G_DOC), _sup.FaxNo, Cell(row, G_FAX));
                SetSt(row, r.Display);
                RowColor(row, r.Ok);
            });
        }

        // ------------------------------------------------------------------
        // 국세청전송
        // ------------------------------------------------------------------
        private void btnNts_Click(object sender, EventArgs e) {
            RunRows("세금계산서를 국세청에 즉시 신고하시겠습니까?", true, (cn, row) => {
                // Files the registered document with the tax office at once; only the service
                // reply is shown, and nothing is written to the database.
                var r = PopbillTaxHelper.SendNts(_sup, Cell(row, G_DOC));
                SetSt(row, r.Display);
                RowColor(row, r.Ok);
            });
        }

        // ------------------------------------------------------------------
        // misc
        // ------------------------------------------------------------------
        private static decimal ParseNum(object? v) {
            var s = Conversions.ToString(v ?? "").Replace(",", "").Trim();
            return decimal.TryParse(s, out var d) ? QtyRule.Won(d) : 0m;
        }

        /// <summary>
        /// Condition line for printed and exported reports, built from the raw text boxes, e.g.
        /// '작성월 2024-07'.
        /// </summary>
        private string BuildCond() => "작성월 " + txtYY.Text + "-" + txtMM.Text;

        // ------------------------------------------------------------------
        // 버튼 이벤트 핸들러
        // ------------------------------------------------------------------
        private void btnSearch_Click(object sender, EventArgs e)         { ProSearch(); }
        /// <summary>
        /// These toolbar buttons make the same calls as F9, F10 and F12 in ProcessCmdKey.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)          { GridReportHelper.PrintGrid(this, dgv, "세금계산서전자발행", BuildCond()); }
        private void btnExcel_Click(object sender, EventArgs e)          { GridReportHelper.ExcelExport(this, dgv, "세금계산서전자발행", BuildCond()); }
        private void btnPrintSetup_Click(object sender, EventArgs e)     { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e)          { Close(); }

        // ------------------------------------------------------------------
        // 설정 저장/복원 (크기·위치)
        // ------------------------------------------------------------------
        private void SaveSettings() {
            try {
                // CreateSubKey opens or creates the key, and the four values are written as
                // DWORDs. Any registry error is ignored, so a resize or close never fails because
                // of it.
                using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (rk == null) return;
                rk.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            } catch { }
        }

        private void RestoreSettings() {
            try {
                // With no saved key, the form keeps the 1290 by 720 size set in
                // InitializeComponent_Impl.
                using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (rk == null) return;
                var x = Conversions.ToInteger(rk.GetValue("FORM_LEFT", 40));
                var y = Conversions.ToInteger(rk.GetValue("FORM_TOP", 40));
                // Saved sizes are raised to MinimumSize, which is already set because
                // InitializeComponent_Impl runs in the constructor; a stored width of 900 becomes
                // 1280. Missing values fall back to 40, 40, 1290 and 720.
                var w = Math.Max(Conversions.ToInteger(rk.GetValue("FORM_WIDTH", 1290)), MinimumSize.Width);
                var h = Math.Max(Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 720)), MinimumSize.Height);
                SetBounds(x, y, w, h);
            } catch { }
        }

        // ------------------------------------------------------------------
        // UI builders
        // ------------------------------------------------------------------
        private static readonly Font _lblFont = new Font("굴림", 9F, FontStyle.Bold);
        /// <summary>
        /// These fonts are created once and shared by every header label and input box across all
        /// instances of the form.
        /// </summary>
        private static readonly Font _tbFont = new Font("굴림", 10F, FontStyle.Bold);

        /// <summary>
        /// Builds the whole UI in code. Each assignment through a wrapper property attaches the
        /// matching event handler, so the handlers exist before Load runs.
        /// </summary>
        private void InitializeComponent_Impl() {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlTop = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            btnCal = new Button();
            cboBuse = new ComboBox();
            cboCar = new ComboBox();
            cboSa = new ComboBox();
            btnSelAll = new Button();
            btnSelNone = new Button();
            btnWebSend = new Button();
            btnWebCancel = new Button();
            btnEmailSend = new Button();
            btnEmailResend = new Button();
            btnEmailCancel = new Button();
            btnDocStatus = new Button();
            btnFax = new Button();
            btnNts = new Button();
            optSmsOn = new RadioButton();
            optSmsOff = new RadioButton();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            // Layout is suspended while the controls are sized and added, then resumed once at the
            // end.
            SuspendLayout();

            Text = "세금계산서 전자발행";
            // The Tag is the same key that Form_FormClosed passes to RemoveMenuTab.
            Tag = "FRMTAXTRANS_01";
            BackColor = Color.FromArgb(240, 242, 248);
            // With automatic scaling off, the fixed pixel coordinates below are used as written.
            AutoScaleMode = AutoScaleMode.None;
            // MinimumSize also bounds the sizes that RestoreSettings applies.
            MinimumSize = new Size(1280, 660);
            KeyPreview = true;
            Size = new Size(1290, 720);

            // ---- toolbar ----
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // DarkRenderer paints the strip in one flat color.
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            // Excel and Close use the same letter icon.
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

            // ---- filter / action panel ----
            pnlTop.Dock = DockStyle.Top;
            pnlTop.BackColor = SaleReportHelper.PanelBg;

            // Filter headers sit at y 1 and their inputs at y 23, and x advances by each header
            // width. The month header of 118 spans the year box, month box and calendar button: 48
            // + 34 + 36 = 118.
            var x = 2;
            AddHdr(pnlTop, "작성월", x, 1, 118);
            // StyleNum takes x, then width, then y: the year box is 48 wide at x 2, and the month
            // box is 34 wide at x 50.
            StyleNum(txtYY, x, 48, 23);
            StyleNum(txtMM, x + 48, 34, 23);
            btnCal.SetBounds(x + 82, 23, 36, 24);
            btnCal.Text = "📅";
            btnCal.Font = new Font("Segoe UI Symbol", 10F);
            btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.BackColor = Color.FromArgb(60, 80, 120);
            btnCal.ForeColor = Color.White;
            btnCal.TabStop = false;
            // After the month group x is 120; each combo group adds 150, giving 270, 420 and 570.
            x += 118;

            // 영업/배송/사원 combos.
            AddHdr(pnlTop, "영업부서", x, 1, 150);
            StyleCbo(cboBuse, x, 150, 23);
            x += 150;
            AddHdr(pnlTop, "배송부서", x, 1, 150);
            StyleCbo(cboCar, x, 150, 23);
            x += 150;
            AddHdr(pnlTop, "사원", x, 1, 150);
            StyleCbo(cboSa, x, 150, 23);
            x += 150;

            // SMS on/off (hidden).
            var smsHost = new Panel {
                BackColor = Color.White,
                BorderStyle = BorderStyle.FixedSingle
            };
            // The SMS choice panel is laid out at x 570 but hidden. The select buttons start only
            // 4 pixels later, at 574 and 668, over its area.
            smsHost.SetBounds(x, 23, 220, 24);
            optSmsOff.Text = "문자전송 안함";
            optSmsOff.Font = new Font("굴림", 9F, FontStyle.Bold);
            optSmsOff.SetBounds(8, 1, 116, 20);
            optSmsOff.Checked = true;
            optSmsOn.Text = "문자전송";
            optSmsOn.Font = new Font("굴림", 9F, FontStyle.Bold);
            optSmsOn.SetBounds(128, 1, 86, 20);
            smsHost.Controls.AddRange(new Control[] { optSmsOff, optSmsOn });
            smsHost.Visible = false;
            x += 4;
            // select all/none
            btnSelAll.SetBounds(x, 23, 90, 24);
            btnSelAll.Text = "전체선택";
            StyleMiniBtn(btnSelAll, Color.FromArgb(0, 110, 70));
            x += 94;
            btnSelNone.SetBounds(x, 23, 90, 24);
            btnSelNone.Text = "전체해제";
            StyleMiniBtn(btnSelNone, Color.FromArgb(120, 80, 40));

            // command buttons, row 2
            int pbX = 140;
            // All eight command buttons get the same base style with an empty caption here.
            // TaxIssueLayout then places the first four, and the resend and status buttons are
            // placed separately with their labels.
            foreach (var b in new[] { btnWebSend, btnEmailSend, btnEmailCancel, btnWebCancel, btnNts, btnFax, btnEmailResend, btnDocStatus })
                StylePb(b, "", 0, pbX);
            btnEmailCancel.BackColor = Color.FromArgb(150, 70, 50); // a destructive action
            btnWebCancel.BackColor = Color.FromArgb(150, 70, 50);
            // The returned x marks where the first group ends; the next group starts 30 pixels
            // after it.
            x = TaxIssueLayout.Place(pnlTop, 2, 53, 26, 81, 26, btnWebSend, btnEmailSend, btnEmailCancel, btnWebCancel);
            x += 30;
            // The tax-office filing and fax buttons are hidden, though their click handlers stay
            // wired.
            btnNts.Visible = false;
            btnFax.Visible = false;
            TaxIssueLayout.Put(btnEmailResend, "e-mail 재발행", x, 81, 26);
            // The status button sits pbX + 4, which is 144 pixels, to the right of the resend
            // button.
            TaxIssueLayout.Put(btnDocStatus, "문서상태확인", x + pbX + 4, 81, 26);

            // The panel is tall enough for the filter row at y 23 and the command row at y 53.
            pnlTop.Height = 109;
            // The header labels were already added by AddHdr; these are the remaining panel
            // children.
            pnlTop.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal, cboBuse, cboCar, cboSa, smsHost, btnSelAll, btnSelNone, btnWebSend, btnEmailSend, btnDocStatus, btnNts, btnEmailResend, btnFax, btnWebCancel, btnEmailCancel });

            // ---- grid ----
            ConfigGrid(dgv, 22);
            dgv.Dock = DockStyle.Fill;
            // Columns are added in the exact order of the G_* constants; inserting or moving one
            // shifts every index used by ProSearch and the actions.
            var chk = new DataGridViewCheckBoxColumn { HeaderText = "선택", Width = 44 };
            dgv.Columns.Add(chk);
            dgv.Columns.Add(NewCol("등록문서번호", 120, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("전송확인", 160, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("작성일", 90, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품목", 160, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("사업자번호", 110, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("상호", 180, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("대표자", 90, ContentAlignment.MiddleLeft));
            // These six hidden columns, indexes 10 to 15, hold the e-mail, fax, customer code,
            // no_230, transfer number and tranchk_230.
            foreach (var h in new[] { "이메일", "팩스", "코드", "전표", "전송번호", "구분" }) {
                var c = NewCol(h, 100, ContentAlignment.MiddleLeft);
                c.Visible = false;
                dgv.Columns.Add(c);
            }
            dgv.CellFormatting += (s, e) => {
                // Only the display is shortened, e.g. '2024-07-15' shows as '24-07-15'. The cell
                // value keeps all ten characters, which WriteYmd depends on.
                if (e.ColumnIndex == G_YMD && e.Value is string yy && yy.Length == 10) {
                    e.Value = yy.Substring(2);
                    e.FormattingApplied = true;
                }
            };

            // ---- status ----
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is applied from the last-added control backwards. The status strip takes the
            // bottom, the toolbar the top and the panel the band below it, and the grid fills what
            // is left.
            Controls.Add(dgv);
            Controls.Add(pnlTop);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // only the working-month pair
            DateInputFormatter.Attach(txtYY, txtMM);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Adds a fixed 22-pixel-high bordered label as the header for the input below it.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w) {
            var l = new Label {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
        }
        /// <summary>
        /// Note the parameter order x, width, y; these inputs are fixed at 24 pixels high and
        /// right-aligned.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int w, int y) {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Right;
        }
        /// <summary>
        /// DropDownList limits the user to listed items, so CboVal returns either a listed code or
        /// the empty 'all' code.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int w, int y) {
            cbo.SetBounds(x, y, w, 24);
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
            cbo.Font = _tbFont;
        }
        private static void StyleMiniBtn(Button b, Color bg) {
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 9F, FontStyle.Bold);
            b.TabStop = false;
        }
        /// <summary>
        /// Base style for command buttons, placed on the second row at y 53 and 28 pixels high.
        /// </summary>
        private static void StylePb(Button b, string text, int x, int w) {
            b.SetBounds(x, 53, w, 28);
            b.Text = text;
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.BackColor = Color.FromArgb(70, 90, 130);
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 9F, FontStyle.Bold);
            b.TabStop = false;
        }

        /// <summary>
        /// Grid settings: no rows added or deleted by the user, single-cell selection and a fixed
        /// row height passed in, 22 here.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH) {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.CellSelect;
            g.MultiSelect = false;
            g.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            g.Font = new Font("굴림", 10F, FontStyle.Regular);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 26;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
        }

        /// <summary>
        /// Every text column is read-only and unsortable, so the checkbox is the only editable cell
        /// and rows stay in query order. Alignments other than MiddleCenter and MiddleRight fall
        /// back to MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align) {
            var c = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            c.ReadOnly = true;
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            c.DefaultCellStyle = new DataGridViewCellStyle {
                Alignment = align switch {
                    ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                    ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                    _ => DataGridViewContentAlignment.MiddleLeft
                },
                ForeColor = Color.Black
            };
            return c;
        }

        /// <summary>
        /// Buttons are a fixed 104 by 32 pixels, with the icon on the left and the caption on the
        /// right.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg) {
            b.Text = txt;
            b.AutoSize = false;
            b.Size = new Size(104, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10F, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }
        /// <summary>
        /// Draws one white letter centered on a transparent 20 by 20 bitmap, which matches the
        /// toolbar's ImageScalingSize; the caller owns the returned bitmap.
        /// </summary>
        private static Image Ic(string letter) {
            var bmp = new Bitmap(20, 20);
            using var g = Graphics.FromImage(bmp);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using var f = new Font("굴림", 10F, FontStyle.Bold);
            using var sf = new System.Drawing.StringFormat { Alignment = System.Drawing.StringAlignment.Center, LineAlignment = System.Drawing.StringAlignment.Center };
            g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            return bmp;
        }

        // ---- search row ----
        private class SegTransRow {
            /// <summary>
            /// Property names match the column names and aliases in ProSearch's SELECT, which is
            /// how Dapper fills them; ProSearch replaces null numeric values with 0.
            /// </summary>
            public string tranymd_230 { get; set; }
            public string trandoc_230 { get; set; }
            public string ymd { get; set; }
            public string jpnm_230 { get; set; }
            public decimal? amt_230 { get; set; }
            public decimal? vat_230 { get; set; }
            public string tranchk_230 { get; set; }
            public decimal? no_230 { get; set; }
            public string tranno_230 { get; set; }
            public string custcd2_230 { get; set; }
            public string taxno_030 { get; set; }
            public string sangho { get; set; }
            public string name_030 { get; set; }
            public string email { get; set; }
            public string fax { get; set; }
        }

        // ---- combo item ----
        private class ComboItem {
            public readonly string Code;
            public readonly string Name;
            public ComboItem(string c, string n) { Code = c; Name = n; }
            /// <summary>
            /// The ComboBox displays this text: the empty code shows as (전체), and any other item as
            /// its code and name separated by a space.
            /// </summary>
            public override string ToString() => string.IsNullOrEmpty(Code) ? "(전체)" : Code + " " + Name;
        }

        private class DarkRenderer : ToolStripProfessionalRenderer {
            /// <summary>
            /// Supplies the flat color table so the toolbar matches its background.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : ProfessionalColorTable {
            /// <summary>
            /// All three gradient stops and the border use the toolbar's back color, so the strip
            /// renders with no gradient or outline.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
