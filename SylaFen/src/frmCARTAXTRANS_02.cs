/*
 * Lists one month of vehicle transaction statements (CAR240 joined to customer data in CAR030) for
 * the vehicle business unit, and sends the checked rows through Popbill e-invoice actions:
 * register, delete, issue, cancel issue, resend e-mail and status check. ProSearch fills the grid.
 * Every Popbill button goes through RunRows, which validates the supplier with EnsureSupplier,
 * collects the checked rows, asks for confirmation and then runs a per-row action on one shared
 * SqlConnection. Each action calls PopbillTaxHelper, writes the outcome to CAR240 through the
 * Mark* methods keyed by KeyArgs, and mirrors it in the grid cells. The cached supplier `_sup` and
 * the `_keepNoN` counter are shared across a batch, and the window bounds are persisted in the
 * registry.
 */
namespace SylaFen
{
    using Dapper;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.Win32;
    using Popbill.Taxinvoice;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;
    using Microsoft.Data.SqlClient;
    using System.Drawing;

    /// <summary>
    /// 계산서전자발행(차량) — 차량 사업장(AppGlobals.CarSaupCD)의 작성월 거래명세(CAR240)를
    /// 팝빌 전자계산서로 전송/삭제/발행/취소한다.
    ///
    ///  - 공급받는자 = CAR030 거래처
    ///  - 발행 후 수정/취소 불가 — 국세청 전송 대상
    /// </summary>
    public partial class frmCARTAXTRANS_02 : Form
    {
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER where SaveSettings writes the window position and
        /// size and RestoreSettings reads them back.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARTAXTRANS_02";
        /// <summary>
        /// Used as the form's Tag, as the permission lookup key in ApplyPerm, and to remove the
        /// menu tab when the form closes.
        /// </summary>
        private const string PROG_ID = "FRMCARTAXTRANS_02";
        private const string TITLE = "계산서전자발행(차량)";
        /// <summary>
        /// Set only in Form_Shown. Form_Resize ignores every resize before that, so size changes
        /// made while the form is being built and restored are not saved.
        /// </summary>
        private bool _formShown = false;

        // 컬럼 인덱스
        private const int G_SEL = 0, G_DOC = 1, G_STATE = 2, G_YMD = 3, G_JPNM = 4, G_AMT = 5, G_TAXNO = 6;
        /// <summary>
        /// Indices must follow the order in which InitializeComponent_Impl adds columns: checkbox
        /// 0, fourteen visible columns 1–14, then hidden 팩스, 코드, 전표, 전송번호, 구분 as 15–19. Reordering
        /// the columns means changing these constants.
        /// </summary>
        private const int G_SANGHO = 7, G_NAME = 8, G_ADDR = 9, G_UPTE = 10, G_JONG = 11;
        private const int G_DAMNM = 12, G_DAMTEL = 13, G_EMAIL = 14, G_FAX = 15;
        private const int G_CUST2 = 16, G_NO = 17, G_TRANNO = 18, G_TRANCHK = 19;

        public frmCARTAXTRANS_02()
        {
            // Builds every control first, because the Load handler and ApplyPerm touch the text
            // boxes and toolbar buttons.
            InitializeComponent_Impl();
            Load += new EventHandler(this.Form_Load);
            Shown += new EventHandler(this.Form_Shown);
            FormClosed += new FormClosedEventHandler(this.Form_FormClosed);
            Resize += new EventHandler(this.Form_Resize);
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are restored before defaults and permissions. ApplyPerm may hide buttons, and
            // ProcessCmdKey checks Visible and Enabled, so hidden buttons also lose their function
            // keys.
            RestoreSettings();
            InitDefaults();
            ApplyPerm();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // The font is applied only once the form is on screen, and focus then goes to the year
            // box.
            AppFontManager.Apply(this);
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are not saved while minimized, because the reported position and size then do
            // not describe the normal window.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(PROG_ID);
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Saves on every resize after the form is shown, so the last size survives even if
            // closing is skipped.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // Each function key returns true whether or not its button is usable, so the key
                // is consumed instead of reaching the grid. Escape always closes the form.
                case Keys.F6: if (btnSearch.Visible && btnSearch.Enabled) ProSearch(); return true;
                case Keys.F7: if (btnNew.Visible && btnNew.Enabled) ProNew(); return true;
                case Keys.F9: if (btnPrint.Visible && btnPrint.Enabled) DoPrint(); return true;
                case Keys.F10: if (btnExcel.Visible && btnExcel.Enabled) DoExcel(); return true;
                case Keys.F12: if (btnPrintSetup.Visible && btnPrintSetup.Enabled) AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // ================================================================
        // 공통
        // ================================================================

        private void InitDefaults()
        {
            // Defaults the 작성월 to the current year and month, e.g. "2024" and "03".
            DateTime today = DateTime.Now;
            txtYY.Text = today.ToString("yyyy");
            txtMM.Text = today.ToString("MM");
        }

        private void ApplyPerm()
        {
            // An empty key leaves every button as the designer set it. Bit 5 controls both print
            // and printer setup. Save and Delete may become visible but stay disabled.
            string key = CarFormHelper.GetUseKey(PROG_ID);
            if (string.IsNullOrEmpty(key)) return;
            btnSearch.Visible = CarFormHelper.HasBit(key, 1);
            btnNew.Visible = CarFormHelper.HasBit(key, 2);
            btnSave.Visible = CarFormHelper.HasBit(key, 3);
            btnDelete.Visible = CarFormHelper.HasBit(key, 4);
            btnPrint.Visible = CarFormHelper.HasBit(key, 5);
            btnPrintSetup.Visible = CarFormHelper.HasBit(key, 5);
            btnExcel.Visible = CarFormHelper.HasBit(key, 6);
        }

        private void ProNew()
        {
            // Clears only the grid and the inputs; nothing in the database changes.
            dgv.Rows.Clear();
            InitDefaults();
            lblStatus.Text = "";
            txtYY.Focus();
        }

        private void ProSearch()
        {
            // Stops early if the vehicle business unit check fails, before any input is read.
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;

            // Conversion.Val reads the leading numeric part and yields 0 for text with no number,
            // so an empty year becomes 0 and fails the range check below.
            int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            if (yy < 1900 || mm < 1 || mm > 12)
            {
                MessageBox.Show("작성월을 확인하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus();
                return;
            }
            // Builds a six-digit month key, e.g. yy=2024, mm=3 gives "202403", which is matched
            // against LEFT(ymd_240,6).
            string ym = $"{yy:0000}{mm:00}";

            try
            {
                this.Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // Rows are cleared before the query, so a failed query leaves an empty grid rather
                // than stale rows.
                dgv.Rows.Clear();

                using (SqlConnection cn = DbHelper.GetMainConnection())   // 메인테이블(차량일자별거래내역)
                {
                    // 작성월의 차량 거래명세 + 거래처(CAR030) 정보
                    string sql =
                        "SELECT t.tranymd_240, t.trandoc_240, " +
                        "  SUBSTRING(t.ymd_240,1,4)+'-'+SUBSTRING(t.ymd_240,5,2)+'-'+SUBSTRING(t.ymd_240,7,2) AS ymd, " +
                        "  t.jpnm_240, t.amt_240, t.tranchk_240, t.no_240, t.tranno_240, t.custcd2_240, " +
                        "  c.taxno_030, c.sesangho_030 AS sangho, c.name_030, " +
                        "  LTRIM(RTRIM(ISNULL(c.addr11_030,'') + ' ' + ISNULL(c.addr12_030,''))) AS addr, " +
                        "  c.upte_030, c.jong_030, c.damname_030, c.damtelno_030, c.damemail_030 AS email, c.faxno_030 AS fax " +
                        "  FROM CAR240 t INNER JOIN CAR030 c ON c.saup_030=@S AND c.custcd_030=t.custcd2_240" +
                        "  WHERE t.saup_240=@S AND LEFT(t.ymd_240,6)=@YM AND t.custcd1_240=@S" +
                        "  ORDER BY t.trandoc_240 DESC";

                    // The query keeps CAR240 rows whose business unit and custcd1 both equal the
                    // vehicle business unit code. The inner join drops rows with no matching
                    // CAR030 customer. The date comes back as YYYY-MM-DD: CellFormatting shows it
                    // as YY-MM-DD and WriteYmd strips the dashes back to YYYYMMDD for key
                    // matching.
                    foreach (CarTransRow r in cn.Query<CarTransRow>(sql, new { S = AppGlobals.CarSaupCD, YM = ym }).AsList())
                    {
                        int idx = dgv.Rows.Add();
                        DataGridViewRow row = dgv.Rows[idx];
                        // An empty tranymd_240 marks a row not yet sent. Only those rows start out
                        // checked, and their status shows "(미전송)".
                        string at = (r.tranymd_240 ?? "").Trim();
                        row.Cells[G_SEL].Value = string.IsNullOrEmpty(at);                      // 미전송만 기본 체크
                        row.Cells[G_DOC].Value = (r.trandoc_240 ?? "").Trim();
                        row.Cells[G_STATE].Value = string.IsNullOrEmpty(at) ? "(미전송)" : "전송 " + at;
                        row.Cells[G_YMD].Value = (r.ymd ?? "").Trim();
                        row.Cells[G_JPNM].Value = (r.jpnm_240 ?? "").Trim();
                        // The amount is stored as display text with thousands separators, e.g.
                        // "1,250,000". That same text is later passed as the supply amount to
                        // PopbillTaxHelper.Build.
                        row.Cells[G_AMT].Value = QtyRule.Won(r.amt_240 ?? 0).ToString("#,##0");
                        row.Cells[G_TAXNO].Value = (r.taxno_030 ?? "").Trim();
                        row.Cells[G_SANGHO].Value = (r.sangho ?? "").Trim();
                        row.Cells[G_NAME].Value = (r.name_030 ?? "").Trim();
                        row.Cells[G_ADDR].Value = (r.addr ?? "").Trim();
                        row.Cells[G_UPTE].Value = (r.upte_030 ?? "").Trim();
                        row.Cells[G_JONG].Value = (r.jong_030 ?? "").Trim();
                        row.Cells[G_DAMNM].Value = (r.damname_030 ?? "").Trim();
                        row.Cells[G_DAMTEL].Value = (r.damtelno_030 ?? "").Trim();
                        row.Cells[G_EMAIL].Value = (r.email ?? "").Trim();
                        row.Cells[G_FAX].Value = (r.fax ?? "").Trim();
                        row.Cells[G_CUST2].Value = (r.custcd2_240 ?? "").Trim();
                        // The decimal row number is stored as integer text and parsed back into
                        // @NO by KeyArgs, so it must stay numeric.
                        row.Cells[G_NO].Value = (r.no_240 ?? 0).ToString("0");
                        row.Cells[G_TRANNO].Value = (r.tranno_240 ?? "").Trim();
                        row.Cells[G_TRANCHK].Value = (r.tranchk_240 ?? "").Trim();
                    }
                }

                // An empty result is reported by a message box, but the status line is still
                // updated with a count of 0.
                if (dgv.Rows.Count == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                lblStatus.Text = $"  조회 완료 — {ym.Substring(0, 4)}-{ym.Substring(4, 2)}   {dgv.Rows.Count}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCARTAXTRANS_02.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally
            {
                // Runs on both success and error, so the grid layout resumes and the wait cursor
                // is always cleared.
                dgv.ResumeLayout();
                this.Cursor = Cursors.Default;
            }
        }

        // ================================================================
        // 그리드 이벤트 / 선택
        // ================================================================

        // 체크박스를 단일클릭으로 즉시 토글
        private void dgv_CurrentCellDirtyStateChanged(object? sender, EventArgs e)
        {
            // A checkbox cell normally commits only when the current cell changes. Committing on
            // the dirty event updates Value at once, so a click followed straight away by a button
            // press is seen by CheckedRows.
            if (dgv.IsCurrentCellDirty && dgv.CurrentCell is DataGridViewCheckBoxCell)
                dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void btnSelAll_Click(object? sender, EventArgs e)
        {
            // Checks every row, including rows already sent. Actions that need a document number
            // filter those rows again inside RunRows.
            foreach (DataGridViewRow row in dgv.Rows) row.Cells[G_SEL].Value = true;
        }

        private void btnSelNone_Click(object? sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgv.Rows) row.Cells[G_SEL].Value = false;
        }

        private bool EnsureSupplier()
        {
            // The supplier is loaded once and cached in `_sup`. Any failed check resets it to
            // null, so the next attempt reloads it and picks up corrected CAR000 or Popbill
            // settings without reopening the form.
            if (!CarFormHelper.CheckCarSaup(this.Text)) return false;
            if (_sup == null) _sup = PopbillTaxHelper.LoadSupplierCar(AppGlobals.CarSaupCD);
            if (_sup == null || string.IsNullOrEmpty(_sup.CorpNum))
            {
                _sup = null;
                MessageBox.Show("차량사업장 사업자번호가 없습니다. 자사정보(CAR000)를 확인하세요.", this.Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (!_sup.Configured)
            {
                _sup = null;
                MessageBox.Show("차량사업장 팝빌 연동정보(아이디/비밀번호/인증키)가 등록되지 않았습니다. 전산관리자에게 문의하세요.",
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        private List<DataGridViewRow> CheckedRows()
        {
            // A null cell counts as unchecked.
            return dgv.Rows.Cast<DataGridViewRow>().Where(r => Conversions.ToBoolean(r.Cells[G_SEL].Value ?? false)).ToList();
        }

        private static string Cell(DataGridViewRow row, int idx)
        {
            // Null becomes an empty string and the value is trimmed, so blank cells compare equal
            // to "".
            return Conversions.ToString(row.Cells[idx].Value ?? "").Trim();
        }

        private static string WriteYmd(DataGridViewRow row)
        {
            // Turns the grid date "2024-03-15" into "20240315", the format of ymd_240 used as @Y
            // and as the invoice write date.
            return Cell(row, G_YMD).Replace("-", "");
        }

        private static void SetSt(DataGridViewRow row, string text) { row.Cells[G_STATE].Value = text; }
        private static void RowColor(DataGridViewRow row, bool ok) { row.DefaultCellStyle.ForeColor = ok ? Color.Black : Color.Firebrick; }

        // 청구/영수 구분 — 구분(tranchk_240)이 '영수'면 영수, 그 외는 청구
        private static string PurposeType(DataGridViewRow row)
        {
            // Only the exact text "영수" selects 영수; an empty or any other value becomes 청구.
            return Cell(row, G_TRANCHK) == "영수" ? "영수" : "청구";
        }

        // 사이트 발행 모드(일괄): confirmMsg에 "{n}" 포함 시 선택 건수로 치환
        private void RunRows(string confirmMsg, bool requireDoc, Action<SqlConnection, DataGridViewRow> perRow, bool warning = false)
        {
            // Shared batch path: supplier check, checked rows, optional document filter,
            // confirmation, then the per-row action with one connection, followed by success and
            // failure totals.
            if (!EnsureSupplier()) return;
            List<DataGridViewRow> targets = CheckedRows();
            if (targets.Count == 0) { MessageBox.Show("선택된 행이 없습니다.", this.Text); return; }
            if (requireDoc)
            {
                // When a Popbill document must already exist, rows with an empty 등록문서번호 are
                // dropped before counting, so {n} reflects only rows that will actually be
                // processed.
                targets = targets.Where(r => Cell(r, G_DOC) != "").ToList();
                if (targets.Count == 0) { MessageBox.Show("선택한 행 중 웹사이트전송(등록)된 계산서가 없습니다.", this.Text); return; }
            }
            // Replaces the placeholder with the target count, e.g. three rows turn "{n}건" into
            // "3건". Messages without the placeholder are shown unchanged.
            string msg = confirmMsg.Replace("{n}", targets.Count.ToString());
            if (warning)
            {
                // Warning mode makes No the default button, so pressing Enter does not confirm an
                // irreversible action.
                if (MessageBox.Show(msg, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;
            }
            else if (MessageBox.Show(msg, this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            // Reset per batch, because only this batch's cancel-issue rows with a failed Popbill
            // delete are reported below.
            _keepNoN = 0;
            int ok = 0, fail = 0;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                using (SqlConnection cn = DbHelper.GetMainConnection())   // 메인테이블(차량일자별거래내역)
                {
                    foreach (DataGridViewRow row in targets)
                    {
                        if (requireDoc && Cell(row, G_DOC) == "") continue;
                        try
                        {
                            perRow(cn, row);
                            // Success is judged by the color the action leaves on the row:
                            // Firebrick counts as failure. Every branch of every action must
                            // therefore call RowColor, or a color left over from an earlier run
                            // would decide the count.
                            if (row.DefaultCellStyle.ForeColor == Color.Firebrick) fail++; else ok++;
                        }
                        catch (Exception ex) { ErrorLogger.Log("frmCARTAXTRANS_02.RunRows", ex); SetSt(row, "오류: " + ex.Message); RowColor(row, false); fail++; }
                        // Repaints the grid between rows so status text shows during long Popbill
                        // calls, without handling other input while the batch is still in progress.
                        dgv.Refresh();
                    }
                }
            }
            finally { this.Cursor = Cursors.Default; }

            // Shows the totals in the status bar and in a message box. Failed rows keep their
            // error text in the 전송확인 column.
            lblStatus.Text = $"  처리 완료 — 성공 {ok}  실패 {fail}";
            MessageBox.Show($"작업 완료 — 성공 {ok}건, 실패 {fail}건." + Environment.NewLine +
                            "오류건은 전송확인 메세지를 확인 후 다시 시도하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            // Only the cancel-issue action increments this, when CancelIssue succeeded but the
            // Popbill delete failed.
            if (_keepNoN > 0)
                MessageBox.Show($"발행취소는 되었으나 팝빌 문서 삭제에 실패한 건이 {_keepNoN}건 있습니다." + Environment.NewLine +
                                "해당 관리번호는 팝빌에 남아 있어 재사용하지 않도록 전송번호를 유지했습니다." + Environment.NewLine +
                                "재전송 시 새 관리번호로 등록됩니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        // CAR240 공통 WHERE + 갱신자 — 대상 행 구분은 (사업장+거래일+거래처1+거래처2+NO)
        private const string KeyWhere = "WHERE saup_240=@S AND ymd_240=@Y AND custcd1_240=@C1 AND custcd2_240=@C2 AND no_240=@NO";
        /// <summary>
        /// Stamps the current user code into sys_delete and the server time in style 20 (yyyy-mm-dd
        /// hh:mi:ss). The trailing space is needed because KeyWhere is appended directly after it.
        /// </summary>
        private const string SysUpd = "sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) ";

        private static object KeyArgs(DataGridViewRow row, object? extra = null)   // @S=CarSaupCD
        {
            DynamicParameters p = new DynamicParameters(extra);
            p.Add("U", AppGlobals.SaCD);
            p.Add("S", AppGlobals.CarSaupCD);
            p.Add("Y", WriteYmd(row));
            p.Add("C1", AppGlobals.CarSaupCD);   // custcd1_240 = 차량사업장
            p.Add("C2", Cell(row, G_CUST2));
            p.Add("NO", (int)Math.Round(Conversion.Val(Cell(row, G_NO))));
            return p;
        }

        private void MarkSent(SqlConnection cn, DataGridViewRow row, string mgtKey)
        {
            // Stores the same management key in trandoc_240 and tranno_240, with today's date as
            // the send date.
            cn.Execute(
                "UPDATE CAR240 SET tranymd_240=@TY, trandoc_240=@TD, tranno_240=@TN, " +
                SysUpd + KeyWhere,
                KeyArgs(row, new
                {
                    TY = DateTime.Now.ToString("yyyyMMdd"),
                    TD = mgtKey,
                    TN = mgtKey
                }));
        }

        // 전송번호(tranno_240) 포함 초기화
        private void MarkCleared(SqlConnection cn, DataGridViewRow row)
        {
            // Clears the send date, document number, transmission number and message, returning
            // the row to the unsent state.
            cn.Execute(
                "UPDATE CAR240 SET tranymd_240='', trandoc_240='', tranno_240='', " +
                "tranmsg_240='', " +
                SysUpd + KeyWhere,
                KeyArgs(row));
        }

        // 팝빌 삭제 실패 케이스 — 관리번호는 팝빌에 남았으므로 전송번호(tranno_240)는 유지(재사용 방지), 발행상태만 초기화
        private void MarkCancelKeepNo(SqlConnection cn, DataGridViewRow row)
        {
            // Clears the send date and document number but leaves tranno_240, because the
            // management number still exists in Popbill and must not be issued again.
            cn.Execute(
                "UPDATE CAR240 SET tranymd_240='', trandoc_240='', " +
                SysUpd + KeyWhere,
                KeyArgs(row));
        }

        // 발행한 이메일 주소 기록
        private void MarkEmail(SqlConnection cn, DataGridViewRow row)
        {
            // Records the address taken from the grid's e-mail cell, which ProSearch loads from
            // the customer's damemail_030.
            cn.Execute(
                "UPDATE CAR240 SET tranemail_240=@EM, " +
                SysUpd + KeyWhere,
                KeyArgs(row, new
                {
                    EM = Cell(row, G_EMAIL)
                }));
        }

        // ---- 1-1) 웹사이트전송 — Register(등록) ----
        private void btnWebSend_Click(object? sender, EventArgs e)
        {
            RunRows($"선택한 계산서를 팝빌로 전송(등록)하시겠습니까?", false, (cn, row) =>
            {
                // A row that already has a document number is refused and counted as failed. It
                // must be deleted or cancelled first.
                if (Cell(row, G_DOC) != "") { SetSt(row, "이미 전송됨 (취소 후 재전송)"); RowColor(row, false); return; }

                PopbillTaxHelper.Receiver rcv = PopbillTaxHelper.LoadReceiverCar(cn, AppGlobals.CarSaupCD, Cell(row, G_CUST2));
                // The receiver is loaded again from the database rather than the grid, so customer
                // edits made after the search are used.
                if (rcv == null || string.IsNullOrEmpty(rcv.CorpNum)) { SetSt(row, "거래처 사업자번호 없음"); RowColor(row, false); return; }

                // A new management number is drawn for every attempt. It is written to CAR240 only
                // if Register succeeds.
                string mgtKey = PopbillTaxHelper.NextMgtNoCar(cn, AppGlobals.CarSaupCD);
                // Built as a 면세 invoice with one item: the item name, the formatted amount and a
                // tax of "0".
                Taxinvoice inv = PopbillTaxHelper.Build(_sup, rcv, mgtKey, WriteYmd(row),
                    "면세", PurposeType(row),
                    Cell(row, G_JPNM), "", "", Cell(row, G_AMT), "0", "",
                    false, false, "");

                PopbillTaxHelper.Result r = PopbillTaxHelper.Register(_sup, inv);
                if (r.Ok)
                {
                    // The database is updated before the grid, so if MarkSent throws, RunRows
                    // records an error and the grid does not show the row as sent.
                    MarkSent(cn, row, mgtKey);
                    row.Cells[G_DOC].Value = mgtKey;
                    row.Cells[G_TRANNO].Value = mgtKey;   // 재생성 MgtKey 재사용 방지
                    // Unchecks the sent row so a repeated batch does not pick it up again.
                    row.Cells[G_SEL].Value = false;
                    SetSt(row, "전송완료 " + DateTime.Now.ToString("yyyy-MM-dd"));
                    RowColor(row, true);
                }
                else { SetSt(row, r.Display); RowColor(row, false); }
            });
        }

        // ---- 1-2) 웹사이트취소 = 팝빌 삭제 ----
        private void btnWebCancel_Click(object? sender, EventArgs e)
        {
            RunRows("전송된 계산서를 팝빌에서 삭제하시겠습니까?", true, (cn, row) =>
            {
                // Deletes the registered document in Popbill. On success the row is fully cleared,
                // including tranno_240, so the next send registers it fresh.
                PopbillTaxHelper.Result r = PopbillTaxHelper.Delete(_sup, Cell(row, G_DOC));
                if (r.Ok) { MarkCleared(cn, row); row.Cells[G_DOC].Value = ""; row.Cells[G_TRANNO].Value = ""; SetSt(row, "(미전송)"); RowColor(row, true); }
                else { SetSt(row, r.Display); RowColor(row, false); }
            });
        }

        // ---- 이메일 발행 — Issue(발행) ----
        private void btnEmailSend_Click(object? sender, EventArgs e)
        {
            RunRows(
                "이메일 발행 후에는 계산서를 수정하거나 취소(웹사이트취소)할 수 없습니다.\n" +
                "발행 즉시 공급받는자에게 메일이 발송되고 국세청 전송 대상이 됩니다.\n\n" +
                "선택한 {n}건을 발행하시겠습니까?", true, (cn, row) =>
            {
                // Issue is the irreversible step named in the confirmation. On success only the
                // e-mail address is recorded, and the document number stays in place.
                PopbillTaxHelper.Result r = PopbillTaxHelper.Issue(_sup, Cell(row, G_DOC));
                if (r.Ok) { MarkEmail(cn, row); SetSt(row, "발행완료"); RowColor(row, true); }
                else { SetSt(row, r.Display); RowColor(row, false); }
            }, warning: true);
        }

        // ---- 이메일 재발행: 저장된 이메일주소로 SendEmail 메일 재발송 ----
        private void btnEmailResend_Click(object? sender, EventArgs e)
        {
            RunRows("e-mail 재발행 하시겠습니까?", true, (cn, row) =>
            {
                // Resends to the address currently in the grid's e-mail cell. The result text and
                // success flag come straight from the helper.
                PopbillTaxHelper.Result r = PopbillTaxHelper.SendEmail(_sup, Cell(row, G_DOC), Cell(row, G_EMAIL));
                SetSt(row, r.Display);
                RowColor(row, r.Ok);
            });
        }

        // ---- 이메일 취소: 발행취소(CancelIssue) + 팝빌 문서 삭제 ----
        private void btnEmailCancel_Click(object? sender, EventArgs e)
        {
            RunRows("발행취소 하시겠습니까?\n(발행취소 후 팝빌에서 문서를 삭제하여 관리번호를 반환합니다)", true, (cn, row) =>
            {
                string key = Cell(row, G_DOC);
                // Cancel issue comes first. The document is deleted only after a successful
                // cancel, because the management number is released only by the delete.
                PopbillTaxHelper.Result c1 = PopbillTaxHelper.CancelIssue(_sup, key);
                if (c1.Ok)
                {
                    // 발행취소 후 문서를 팝빌에서 삭제해야 관리번호가 반환됨 — 실패 시 사이트에 '발행취소' 상태로 남음
                    PopbillTaxHelper.Result c2 = PopbillTaxHelper.Delete(_sup, key);
                    if (c2.Ok)
                    {
                        MarkCleared(cn, row);
                        row.Cells[G_DOC].Value = "";
                        row.Cells[G_TRANNO].Value = "";
                        SetSt(row, "발행취소");
                        RowColor(row, true);
                    }
                    else
                    {
                        // The delete failed after a successful cancel. The row is released locally
                        // but its transmission number is kept, the count for the closing warning
                        // is increased, and the row is counted as failed.
                        MarkCancelKeepNo(cn, row);   // 전송번호는 유지(관리번호 재사용 방지)
                        row.Cells[G_DOC].Value = "";
                        _keepNoN++;
                        SetSt(row, "발행취소(팝빌삭제 실패) " + c2.Display);
                        RowColor(row, false);
                    }
                }
                else
                {
                    // If CancelIssue fails, nothing changes in Popbill or CAR240.
                    SetSt(row, c1.Display);
                    RowColor(row, false);
                }
            });
        }

        // ---- 문서상태 확인: 팝빌 사이트에 등록된 계산서 상태(GetInfo) 조회 ----
        private void btnDocStatus_Click(object? sender, EventArgs e)
        {
            RunRows("사이트에 등록된 계산서 상태를 확인하시겠습니까?", true, (cn, row) =>
            {
                // A null result from GetInfo is treated as a failed lookup. Otherwise the state
                // summary replaces the status text and nothing is written to the database.
                TaxinvoiceInfo? inf = PopbillTaxHelper.GetInfo(_sup, Cell(row, G_DOC));
                if (inf == null) { SetSt(row, "상태조회 실패"); RowColor(row, false); return; }
                SetSt(row, PopbillTaxHelper.StateMemo(inf));
                RowColor(row, true);
            });
        }

        // ================================================================
        // 인쇄 / 엑셀
        // ================================================================

        private string BuildCond()
        {
            // Builds the condition line shown on printouts and Excel exports, e.g. "작성월 2024-03"
            // plus the business unit name when one is set.
            string cond = $"작성월 {txtYY.Text.Trim()}-{txtMM.Text.Trim()}";
            string s = (AppGlobals.CarSaupNm ?? "").Trim();
            if (!string.IsNullOrEmpty(s)) cond += $"   사업장 {s}";
            return cond;
        }

        private void DoPrint()
        {
            GridReportHelper.PrintGrid(this, dgv, TITLE, BuildCond());
        }

        private void DoExcel()
        {
            GridReportHelper.ExcelExport(this, dgv, TITLE, BuildCond());
        }

        // ================================================================
        // 레지스트리
        // ================================================================

        private void SaveSettings()
        {
            try
            {
                // Creates the key if it is missing. The null check guards a failed create, and any
                // registry error is ignored.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT)!)
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { /* best-effort */ }
        }

        private void RestoreSettings()
        {
            try
            {
                // A missing key keeps the designer size. Missing values fall back to 40, 40, 1290
                // and 720, and the width and height are never restored below MinimumSize
                // (1100×600).
                using (RegistryKey? key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                              Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                              Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1290)), MinimumSize.Width),
                              Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 720)), MinimumSize.Height));
                }
            }
            catch { /* best-effort */ }
        }

        // 조회 결과 행
        private class CarTransRow
        {
            /// <summary>
            /// Property names must match the column names and aliases in the ProSearch query,
            /// because Dapper maps by name. Renaming either side leaves the property null, which
            /// ProSearch then shows as an empty cell.
            /// </summary>
            public string? tranymd_240 { get; set; }
            public string? trandoc_240 { get; set; }
            public string? ymd { get; set; }
            public string? jpnm_240 { get; set; }
            public decimal? amt_240 { get; set; }
            public string? tranchk_240 { get; set; }
            public decimal? no_240 { get; set; }
            public string? tranno_240 { get; set; }
            public string? custcd2_240 { get; set; }
            public string? taxno_030 { get; set; }
            public string? sangho { get; set; }
            public string? name_030 { get; set; }
            public string? addr { get; set; }
            public string? upte_030 { get; set; }
            public string? jong_030 { get; set; }
            public string? damname_030 { get; set; }
            public string? damtelno_030 { get; set; }
            public string? email { get; set; }
            public string? fax { get; set; }
        }

    }
}
