/*
 * Lists one month's vehicle tax-invoice rows (CAR230 joined to CAR030 customers) for the vehicle
 * business site and runs Popbill electronic tax invoice actions on the checked rows. ProSearch
 * fills a 21-column grid. Each action button passes a per-row lambda to RunRows. RunRows validates
 * the supplier, filters and confirms the checked rows, and runs the lambda on one shared
 * connection. Each lambda calls PopbillTaxHelper, updates CAR230 through the five-part row key,
 * and writes status text and colour back to the grid. The grid cells are the state that search and
 * the actions share: the document number cell decides which rows each action accepts. Form bounds
 * persist under the current-user registry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Popbill.Taxinvoice;

namespace SylaFen;

/// <summary>
/// 세금계산서전자발행(차량) — CAR230/CAR030 구조. 팝빌 페이로드 생성은 PopbillTaxHelper 공용.
///
/// 행 키 = saup_230 + ymd_230 + custcd1_230 + custcd2_230 + no_230. 발행결과는
/// tranymd/trandoc/tranno(전송번호)에 기록하고 tranemail_230 은 이메일 발행 후 갱신.
/// 작성월 조회 필터는 차량사업장만.
/// </summary>
public class frmCARTAXTRANS_01 : Form
{
    /// <summary>
    /// Subkey under HKEY_CURRENT_USER where SaveSettings and RestoreSettings keep the four form
    /// bound values.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARTAXTRANS_01";
    /// <summary>
    /// Used for the permission lookup in ApplyPerm, as the form Tag, and to remove the parent's
    /// menu tab on close.
    /// </summary>
    private const string PROG_ID = "FRMCARTAXTRANS_01";
    private const string TITLE = "세금계산서전자발행(차량)";

    /// <summary>
    /// Stays false until Shown so that the SetBounds call in RestoreSettings, which raises Resize,
    /// does not save bounds during Load.
    /// </summary>
    private bool _formShown;

    // ── 그리드 컬럼 (0선택/1등록문서번호/2전송확인/3작성일/4품목명/5공급가/6부가세/7사업자번호/8상호/9대표자/10주소/11업태/12종목/13담당자/14담당전화/15e-mail/16팩스/17코드(cust2)/18전표(no)/19전송번호/20구분(chk))
    private const int G_SEL = 0, G_DOC = 1, G_STATE = 2, G_YMD = 3, G_JPNM = 4, G_AMT = 5, G_VAT = 6;
    private const int G_TAXNO = 7, G_SANGHO = 8, G_NAME = 9, G_ADDR = 10, G_UPTE = 11, G_JONG = 12;
    private const int G_DAMNM = 13, G_DAMTEL = 14, G_EMAIL = 15, G_FAX = 16, G_CUST2 = 17, G_NO = 18, G_TRANNO = 19, G_TRANCHK = 20;

    // ── 컨트롤 생성 패턴: 툴바 / 상단 조건 패널(전체선택~문서상태확인) / DataGridView / StatusStrip
    private ToolStrip tsMain;
    private ToolStripButton btnSearch, btnNew, btnSave, btnDelete, btnPrint, btnExcel, btnPrintSetup, btnClose;
    private Panel pnlTop;
    private TextBox txtYY, txtMM;
    private Button btnCal, btnSelAll, btnSelNone, btnWebSend, btnWebCancel, btnEmailSend, btnEmailCancel, btnEmailResend, btnDocStatus;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Controls are built before any event is wired, so Load can already read the text boxes and
    /// buttons.
    /// </summary>
    public frmCARTAXTRANS_01()
    {
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    #region 폼 생명주기 / 환경설정

    /// <summary>
    /// Filled lazily by EnsureSupplier and reused across batches; reset to null whenever validation
    /// fails, so the next batch reloads it.
    /// </summary>
    private PopbillTaxHelper.Supplier _sup;
    /// <summary>
    /// Reset at the start of every RunRows, incremented only by the issue-cancel lambda, and
    /// reported once after the batch ends.
    /// </summary>
    private int _keepNoN;   // 발행취소 했으나 팝빌 문서삭제 실패 — 관리번호 유지

    /// <summary>
    /// Runs in this order: restore the saved bounds, fill the year/month defaults, then hide
    /// buttons by permission.
    /// </summary>
    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        InitDefaults();
        ApplyPerm();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        AppFontManager.Apply(this);
        txtYY.Focus();
    }

    /// <summary>
    /// Bounds are not saved while minimized, so the minimized position and size never overwrite the
    /// last normal ones.
    /// </summary>
    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(PROG_ID);
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // After Shown, every resize or restore from minimized writes the current bounds.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    #endregion

    #region 툴바 핸들러 (이 화면은 저장·삭제 기능 없음 — 발행은 각 버튼 경로로만)

    /// <summary>
    /// KeyPreview is on, so these keys reach the form even when the grid has focus. Each key runs
    /// the same action as its toolbar button, but only while that button is visible and enabled. It
    /// returns true even when the action is skipped, so the key never falls through to the focused
    /// control.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: if (btnSearch.Visible && btnSearch.Enabled) ProSearch(); return true;
            case Keys.F7: if (btnNew.Visible && btnNew.Enabled) ProNew(); return true;
            case Keys.F9: if (btnPrint.Visible && btnPrint.Enabled) DoPrint(); return true;
            case Keys.F10: if (btnExcel.Visible && btnExcel.Enabled) DoExcel(); return true;
            case Keys.F12:
                if (btnPrintSetup.Visible && btnPrintSetup.Enabled) AppGlobals.ShowPrinterSetupDialog(this);
                return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void InitDefaults()
    {
        // Year text is four digits and month text is two digits, the shape ProSearch parses back.
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
    }

    /// <summary>
    /// An empty permission key leaves every button visible as built. Bits 1 to 6 map to search,
    /// new, save, delete, print and Excel. Print and print setup share bit 5.
    /// </summary>
    private void ApplyPerm()
    {
        var key = CarFormHelper.GetUseKey(PROG_ID);
        if (string.IsNullOrEmpty(key)) return;
        btnSearch.Visible = CarFormHelper.HasBit(key, 1);
        btnNew.Visible = CarFormHelper.HasBit(key, 2);
        btnSave.Visible = CarFormHelper.HasBit(key, 3);
        btnDelete.Visible = CarFormHelper.HasBit(key, 4);
        btnPrint.Visible = btnPrintSetup.Visible = CarFormHelper.HasBit(key, 5);
        btnExcel.Visible = CarFormHelper.HasBit(key, 6);
    }

    /// <summary>그리드를 비우고 txtYY/txtMM에 오늘 일자 재세팅.</summary>
    private void ProNew()
    {
        // Leaves the selection and Popbill state untouched, because those live only in the grid
        // rows just cleared.
        dgv.Rows.Clear();
        InitDefaults();
        lblStatus.Text = "";
        txtYY.Focus();
    }

    #endregion

    #region 조회 (작성월·차량사업장)

    /// <summary>작성월(LEFT(ymd_230,6)=yyyymm)·cust1=차량사업장 조건, trandoc_230 DESC. 미전송 행은 선택 상태로 표시.</summary>
    private void ProSearch()
    {
        // Stops before touching the grid when the vehicle business site check fails.
        if (!CarFormHelper.CheckCarSaup(Text)) return;
        // Conversion.Val reads the leading number and yields 0 for non-numeric text. Empty or
        // garbage year text therefore fails the year < 1900 test below.
        int year = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int month = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        if (year < 1900 || month < 1 || month > 12)
        {
            MessageBox.Show("작성월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus();
            return;
        }
        // Zero-padded so it compares with LEFT(ymd_230,6): month text "7" becomes "07".
        string ym = $"{year:0000}{month:00}";

        try
        {
            Cursor = Cursors.WaitCursor;
            // Layout is suspended before clearing. The finally block resumes it even when the
            // query throws.
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            using var cn = DbHelper.GetMainConnection();
            // @S is bound three times: the CAR030 site, the CAR230 site, and custcd1_230. The
            // search therefore only shows rows whose first customer code is the vehicle site
            // itself. The inner join drops CAR230 rows whose custcd2_230 has no CAR030 customer.
            // Newest document numbers come first, and unsent rows with empty document numbers sort
            // last.
            const string sql =
                "SELECT t.tranymd_230, t.trandoc_230, "
              + "  SUBSTRING(t.ymd_230,1,4)+'-'+SUBSTRING(t.ymd_230,5,2)+'-'+SUBSTRING(t.ymd_230,7,2) AS ymd, "
              + "  t.jpnm_230, t.amt_230, t.vat_230, t.tranchk_230, t.no_230, t.tranno_230, t.custcd2_230, "
              + "  c.taxno_030, c.sesangho_030 AS sangho, c.name_030, "
              + "  LTRIM(RTRIM(ISNULL(c.addr11_030,'') + ' ' + ISNULL(c.addr12_030,''))) AS addr, "
              + "  c.upte_030, c.jong_030, c.damname_030, c.damtelno_030, c.damemail_030 AS email, c.faxno_030 AS fax "
              + "  FROM CAR230 t INNER JOIN CAR030 c ON c.saup_030=@S AND c.custcd_030=t.custcd2_230 "
              + " WHERE t.saup_230=@S AND LEFT(t.ymd_230,6)=@YM AND t.custcd1_230=@S "
              + " ORDER BY t.trandoc_230 DESC";
            // Dapper maps columns to CarTransRow by name, which is why the SQL aliases (ymd,
            // sangho, addr, email, fax) match property names exactly.
            var rows = cn.Query<CarTransRow>(sql, new { S = AppGlobals.CarSaupCD, YM = ym }).AsList();
            foreach (var row in rows)
            {
                int r = dgv.Rows.Add();
                var gr = dgv.Rows[r];
                string tranYmd = (row.tranymd_230 ?? "").Trim();
                // Rows with no send date come pre-checked, so a following web send picks up
                // exactly the unsent rows.
                gr.Cells[G_SEL].Value = string.IsNullOrEmpty(tranYmd);
                gr.Cells[G_DOC].Value = (row.trandoc_230 ?? "").Trim();
                gr.Cells[G_STATE].Value = string.IsNullOrEmpty(tranYmd) ? "(미전송)" : "전송 " + tranYmd;
                gr.Cells[G_YMD].Value = (row.ymd ?? "").Trim();
                gr.Cells[G_JPNM].Value = (row.jpnm_230 ?? "").Trim();
                // Amounts pass through QtyRule.Won and are stored as thousands-separated text.
                // That text, separators included, is what btnWebSend_Click later hands to
                // PopbillTaxHelper.Build.
                gr.Cells[G_AMT].Value = QtyRule.Won(row.amt_230 ?? 0).ToString("#,##0");
                gr.Cells[G_VAT].Value = QtyRule.Won(row.vat_230 ?? 0).ToString("#,##0");
                gr.Cells[G_TAXNO].Value = (row.taxno_030 ?? "").Trim();
                gr.Cells[G_SANGHO].Value = (row.sangho ?? "").Trim();
                gr.Cells[G_NAME].Value = (row.name_030 ?? "").Trim();
                gr.Cells[G_ADDR].Value = (row.addr ?? "").Trim();
                gr.Cells[G_UPTE].Value = (row.upte_030 ?? "").Trim();
                gr.Cells[G_JONG].Value = (row.jong_030 ?? "").Trim();
                gr.Cells[G_DAMNM].Value = (row.damname_030 ?? "").Trim();
                gr.Cells[G_DAMTEL].Value = (row.damtelno_030 ?? "").Trim();
                gr.Cells[G_EMAIL].Value = (row.email ?? "").Trim();
                gr.Cells[G_FAX].Value = (row.fax ?? "").Trim();
                gr.Cells[G_CUST2].Value = (row.custcd2_230 ?? "").Trim();
                // The slip number is kept as plain integer text so KeyArgs can parse it back with
                // Conversion.Val.
                gr.Cells[G_NO].Value = (row.no_230 ?? 0).ToString("0");
                gr.Cells[G_TRANNO].Value = (row.tranno_230 ?? "").Trim();
                gr.Cells[G_TRANCHK].Value = (row.tranchk_230 ?? "").Trim();
            }

            // The empty-result warning is shown, but the status line is still updated with the
            // month and a count of 0.
            if (dgv.Rows.Count == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            lblStatus.Text = $"  조회 완료 — {ym.Substring(0, 4)}-{ym.Substring(4, 2)}   {dgv.Rows.Count}건";
        }
        catch (Exception ex)
        {
            // Any query or mapping error is logged and shown. Rows added before the failure stay
            // in the grid.
            ErrorLogger.Log("frmCARTAXTRANS_01.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    #endregion

    #region 체크 토글

    /// <summary>
    /// Checkbox edits are committed immediately, so CheckedRows sees a click without the user
    /// leaving the cell.
    /// </summary>
    private void dgv_CurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
        if (dgv.IsCurrentCellDirty && dgv.CurrentCell is DataGridViewCheckBoxCell)
            dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    /// <summary>
    /// Checks every row, including already-sent ones. Web send then refuses those rows individually
    /// rather than skipping them silently.
    /// </summary>
    private void btnSelAll_Click(object sender, EventArgs e)
    {
        foreach (DataGridViewRow gr in dgv.Rows)
            gr.Cells[G_SEL].Value = true;
    }

    private void btnSelNone_Click(object sender, EventArgs e)
    {
        foreach (DataGridViewRow gr in dgv.Rows)
            gr.Cells[G_SEL].Value = false;
    }

    #endregion

    #region 팝빌 실행 공통 골격 (선택행 반복 → SDK 호출 → DB 갱신 → 진행표시 → 요약)

    /// <summary>선택(체크) 행에 대해 perRow 를 실행하고 결과마다 진행 표시(처리여부·행색)를 갱신한다.
    /// 공급자(자사=CAR000) 검증 실패 또는 선택 없음/대상 없음은 진행 없이 사용자에게 안내 후 중단한다.
    /// requireDoc=true 면 등록문서번호가 있는 행만 대상으로 한다.</summary>
    private void RunRows(string confirmMsg, bool requireDoc, Action<SqlConnection, DataGridViewRow> perRow, bool warning = false)
    {
        // Order matters. The supplier is validated first, then checked rows are collected, then
        // optionally filtered by document number. Only after that is the user asked. Any empty
        // result ends the call before the database is opened.
        if (!EnsureSupplier()) return;

        var targets = CheckedRows();
        if (targets.Count == 0)
        {
            MessageBox.Show("선택된 행이 없습니다.", Text);
            return;
        }
        if (requireDoc)
        {
            targets = targets.Where(r => !string.IsNullOrEmpty(Cell(r, G_DOC))).ToList();
            if (targets.Count == 0)
            {
                MessageBox.Show("선택한 행 중 웹사이트전송(등록)된 세금계산서가 없습니다.", Text);
                return;
            }
        }
        // Only the email-issue message contains {n}; for the other messages the replace changes
        // nothing.
        string msg = confirmMsg.Replace("{n}", targets.Count.ToString());
        // With warning set, the dialog uses a warning icon and defaults to No (Button2), so
        // pressing Enter does not confirm.
        if (warning
            ? MessageBox.Show(msg, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes
            : MessageBox.Show(msg, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            return;

        _keepNoN = 0;
        int ok = 0, ng = 0;
        try
        {
            Cursor = Cursors.WaitCursor;
            // One connection serves the whole batch. Each lambda receives it for its CAR230
            // lookups and updates.
            using var cn = DbHelper.GetMainConnection();
            foreach (var row in targets)
            {
                // Repeats the requireDoc filter because perRow for an earlier row can change grid
                // cells while the loop runs.
                if (requireDoc && string.IsNullOrEmpty(Cell(row, G_DOC))) continue;
                try
                {
                    perRow(cn, row);
                    // Lambdas report failure by painting the row Firebrick through RowColor(row,
                    // false) instead of throwing. Any other colour after the call counts as a
                    // success. Changing the failure colour in RowColor would break this count.
                    if (row.DefaultCellStyle.ForeColor == Color.Firebrick) ng++; else ok++;
                }
                catch (Exception ex)
                {
                    ErrorLogger.Log("frmCARTAXTRANS_01.RunRows", ex);
                    SetSt(row, "오류: " + ex.Message);
                    RowColor(row, false);
                    ng++;
                }
                // Repaints status and colour per row during a long batch, without handling other
                // input between rows.
                dgv.Refresh();
            }
        }
        finally
        {
            Cursor = Cursors.Default;
        }

        lblStatus.Text = $"  처리 완료 — 성공 {ok}  실패 {ng}";
        // Shown even when every row failed. Per-row reasons stay in the status column for the user
        // to read.
        MessageBox.Show($"작업 완료 — 성공 {ok}건, 실패 {ng}건.{Environment.NewLine}오류건은 전송확인 메세지를 확인 후 다시 시도하세요.",
            Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

        // Raised only when at least one issue-cancel succeeded but the following Popbill delete
        // failed.
        if (_keepNoN > 0)
            MessageBox.Show($"발행취소는 되었으나 팝빌 문서 삭제에 실패한 건이 {_keepNoN}건 있습니다.{Environment.NewLine}"
                + "해당 관리번호는 팝빌에 남아 있어 재사용하지 않도록 전송번호를 유지했습니다." + Environment.NewLine
                + "재전송 시 새 관리번호로 등록됩니다.",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    #endregion

    #region 공급자/수신자 조립 + 팝빌 호출

    private const string KeyWhere = "WHERE saup_230=@S AND ymd_230=@Y AND custcd1_230=@C1 AND custcd2_230=@C2 AND no_230=@NO";
    private const string SysUpd = "sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) ";

    /// <summary>차량 1건 키(saup/custcd1 = 차량사업장 + 행의 작성일·거래처코드·전표번호).</summary>
    private static object KeyArgs(DataGridViewRow row, object extra = null)
    {
        var p = new DynamicParameters(extra);
        p.Add("U", AppGlobals.SaCD);
        p.Add("S", AppGlobals.CarSaupCD);
        p.Add("Y", WriteYmd(row));
        p.Add("C1", AppGlobals.CarSaupCD);
        p.Add("C2", Cell(row, G_CUST2));
        p.Add("NO", (int)Math.Round(Conversion.Val(Cell(row, G_NO))));
        return p;
    }

    /// <summary>팝빌 전송 성공 처리 — 전송일자·관리번호(문서번호/전송번호) 기록.</summary>
    private void MarkSent(SqlConnection cn, DataGridViewRow row, string mgtKey)
    {
        // The Popbill management key is stored as both the document number and the send number.
        // The send date is today's date as yyyyMMdd.
        cn.Execute("UPDATE CAR230 SET tranymd_230=@TY, trandoc_230=@TD, tranno_230=@TN, "
            + "sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) "
            + KeyWhere,
            KeyArgs(row, new { TY = DateTime.Now.ToString("yyyyMMdd"), TD = mgtKey, TN = mgtKey }));
    }

    /// <summary>웹사이트전송(등록) 취소/삭제 성공 시 전송흔적 초기화(전송번호·전송메시지도 비움).</summary>
    private void MarkCleared(SqlConnection cn, DataGridViewRow row)
    {
        // Clears the send date, both key columns and the send message. A later web send then
        // treats the row as never sent.
        cn.Execute("UPDATE CAR230 SET tranymd_230='', trandoc_230='', tranno_230='', tranmsg_230='', "
            + "sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) "
            + KeyWhere, KeyArgs(row));
    }

    /// <summary>발행취소는 성공했으나 팝빌 문서삭제 실패 — DB는 문서/전송일자만 비우고 전송번호를 유지(같은 번호 재사용 방지; 다음 전송은 NextMgtNoCar 신규 부여).</summary>
    private void MarkCancelKeepNo(SqlConnection cn, DataGridViewRow row)
    {
        // Clears the send date and document number but leaves tranno_230 in place. Unlike
        // MarkCleared, it also keeps tranmsg_230.
        cn.Execute("UPDATE CAR230 SET tranymd_230='', trandoc_230='', "
            + "sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) "
            + KeyWhere, KeyArgs(row));
    }

    /// <summary>이메일 발행 성공 시 공급받는자 e-mail(그리드 e-mail 열)을 기록한다.</summary>
    private void MarkEmail(SqlConnection cn, DataGridViewRow row)
    {
        // Writes the grid's e-mail cell, which ProSearch took from CAR030 damemail_030 at search
        // time.
        cn.Execute("UPDATE CAR230 SET tranemail_230=@EM, "
            + "sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20) "
            + KeyWhere, KeyArgs(row, new { EM = Cell(row, G_EMAIL) }));
    }

    /// <summary>
    /// Web send (register). Rows that already hold a document number are marked failed and not sent
    /// again. The receiver is reloaded from CAR030 by customer code, and a missing corporate number
    /// fails the row. A new management key comes from NextMgtNoCar, and the invoice is built with
    /// the row's date, purpose, item name and amounts. CAR230 is updated only after Register
    /// succeeds, and the grid cells only after that update.
    /// </summary>
    private void btnWebSend_Click(object sender, EventArgs e) =>
        RunRows("선택한 세금계산서를 팝빌로 전송(등록)하시겠습니까?", false, (cn, row) =>
        {
            if (!string.IsNullOrEmpty(Cell(row, G_DOC))) { SetSt(row, "이미 전송됨 (취소 후 재전송)"); RowColor(row, false); return; }
            var rc = PopbillTaxHelper.LoadReceiverCar(cn, AppGlobals.CarSaupCD, Cell(row, G_CUST2));
            if (rc == null || string.IsNullOrEmpty(rc.CorpNum)) { SetSt(row, "거래처 사업자번호 없음"); RowColor(row, false); return; }

            string mgtKey = PopbillTaxHelper.NextMgtNoCar(cn, AppGlobals.CarSaupCD);
            Taxinvoice tax = PopbillTaxHelper.Build(_sup, rc, mgtKey, WriteYmd(row), "과세",
                PurposeType(row), Cell(row, G_JPNM), "", "", Cell(row, G_AMT), Cell(row, G_VAT),
                "", false, false, "");
            PopbillTaxHelper.Result res = PopbillTaxHelper.Register(_sup, tax);
            if (res.Ok)
            {
                MarkSent(cn, row, mgtKey);
                row.Cells[G_DOC].Value = mgtKey;
                row.Cells[G_TRANNO].Value = mgtKey;
                // Unchecking the row keeps a repeated web send from hitting this row's "already
                // sent" branch.
                row.Cells[G_SEL].Value = false;
                SetSt(row, "전송완료 " + DateTime.Now.ToString("yyyy-MM-dd"));
                RowColor(row, true);
            }
            else
            {
                SetSt(row, res.Display);
                RowColor(row, false);
            }
        });

    /// <summary>
    /// Web cancel: deletes the registered document by its number. On success the row returns to the
    /// unsent state both in CAR230 and in the grid. The row stays checked.
    /// </summary>
    private void btnWebCancel_Click(object sender, EventArgs e) =>
        RunRows("전송된 세금계산서를 팝빌에서 삭제하시겠습니까?", true, (cn, row) =>
        {
            PopbillTaxHelper.Result res = PopbillTaxHelper.Delete(_sup, Cell(row, G_DOC));
            if (res.Ok)
            {
                MarkCleared(cn, row);
                row.Cells[G_DOC].Value = "";
                row.Cells[G_TRANNO].Value = "";
                SetSt(row, "(미전송)");
                RowColor(row, true);
            }
            else
            {
                SetSt(row, res.Display);
                RowColor(row, false);
            }
        });

    /// <summary>
    /// Email issue: issues the registered document. The warning dialog explains that an issued
    /// invoice cannot be edited or web-cancelled afterwards. On success only tranemail_230 changes;
    /// the document number stays, so cancel and resend still apply to the row.
    /// </summary>
    private void btnEmailSend_Click(object sender, EventArgs e) =>
        RunRows("이메일 발행 후에는 세금계산서를 수정하거나 취소(웹사이트취소)할 수 없습니다.\n"
              + "발행 즉시 공급받는자에게 메일이 발송되고 국세청 전송 대상이 됩니다.\n\n선택한 {n}건을 발행하시겠습니까?", true, (cn, row) =>
        {
            PopbillTaxHelper.Result res = PopbillTaxHelper.Issue(_sup, Cell(row, G_DOC));
            if (res.Ok)
            {
                MarkEmail(cn, row);
                SetSt(row, "발행완료");
                RowColor(row, true);
            }
            else
            {
                SetSt(row, res.Display);
                RowColor(row, false);
            }
        }, warning: true);

    /// <summary>
    /// E-mail resend sends the document to the grid's e-mail cell. The status shows Popbill's
    /// message whatever the outcome, and CAR230 is not touched.
    /// </summary>
    private void btnEmailResend_Click(object sender, EventArgs e) =>
        RunRows("e-mail 재발행 하시겠습니까?", true, (cn, row) =>
        {
            PopbillTaxHelper.Result res = PopbillTaxHelper.SendEmail(_sup, Cell(row, G_DOC), Cell(row, G_EMAIL));
            SetSt(row, res.Display);
            RowColor(row, res.Ok);
        });

    /// <summary>
    /// Issue cancel is two Popbill calls in sequence: CancelIssue, then Delete on the same key. If
    /// both succeed, the row is fully cleared. If CancelIssue fails, nothing changes.
    /// </summary>
    private void btnEmailCancel_Click(object sender, EventArgs e) =>
        RunRows("발행취소 하시겠습니까?\n(발행취소 후 팝빌에서 문서를 삭제하여 관리번호를 반환합니다)", true, (cn, row) =>
        {
            string mgtKey = Cell(row, G_DOC);
            PopbillTaxHelper.Result res = PopbillTaxHelper.CancelIssue(_sup, mgtKey);
            if (res.Ok)
            {
                PopbillTaxHelper.Result del = PopbillTaxHelper.Delete(_sup, mgtKey);
                if (del.Ok)
                {
                    MarkCleared(cn, row);
                    row.Cells[G_DOC].Value = "";
                    row.Cells[G_TRANNO].Value = "";
                    SetSt(row, "발행취소");
                    RowColor(row, true);
                }
                else
                {
                    // The cancel succeeded but the delete failed. The key still exists at Popbill,
                    // so tranno_230 and the grid's send-number cell are kept and only the document
                    // number is cleared. The row counts as a failure and adds to _keepNoN.
                    MarkCancelKeepNo(cn, row);
                    row.Cells[G_DOC].Value = "";
                    _keepNoN++;
                    SetSt(row, "발행취소(팝빌삭제 실패) " + del.Display);
                    RowColor(row, false);
                }
            }
            else
            {
                SetSt(row, res.Display);
                RowColor(row, false);
            }
        });

    /// <summary>
    /// Status check fetches the document info per row. A null result is treated as a failure.
    /// Otherwise the status cell shows the helper's state text.
    /// </summary>
    private void btnDocStatus_Click(object sender, EventArgs e) =>
        RunRows("사이트에 등록된 세금계산서 상태를 확인하시겠습니까?", true, (cn, row) =>
        {
            TaxinvoiceInfo info = PopbillTaxHelper.GetInfo(_sup, Cell(row, G_DOC));
            if (info == null) { SetSt(row, "상태조회 실패"); RowColor(row, false); return; }
            SetSt(row, PopbillTaxHelper.StateMemo(info));
            RowColor(row, true);
        });

    /// <summary>공급자(자사=CAR000) 준비 — 사업자번호·연동정보 확인 후 캐시.</summary>
    private bool EnsureSupplier()
    {
        if (!CarFormHelper.CheckCarSaup(Text)) return false;
        if (_sup == null) _sup = PopbillTaxHelper.LoadSupplierCar(AppGlobals.CarSaupCD);
        if (_sup == null || string.IsNullOrEmpty(_sup.CorpNum))
        {
            _sup = null;
            MessageBox.Show("차량사업장 사업자번호가 없습니다. 자사정보(CAR000)를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
        if (!_sup.Configured)
        {
            _sup = null;
            MessageBox.Show("차량사업장 팝빌 연동정보(아이디/비밀번호/인증키)가 등록되지 않았습니다. 전산관리자에게 문의하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
        return true;
    }

    /// <summary>
    /// A null check value counts as unchecked. Conversions.ToBoolean converts whatever the cell
    /// holds.
    /// </summary>
    private List<DataGridViewRow> CheckedRows() =>
        dgv.Rows.Cast<DataGridViewRow>().Where(r => Conversions.ToBoolean(r.Cells[G_SEL].Value ?? false)).ToList();

    /// <summary>
    /// Every grid read goes through here: null becomes "" and surrounding spaces are trimmed.
    /// </summary>
    private static string Cell(DataGridViewRow row, int idx) => Conversions.ToString(row.Cells[idx].Value ?? "").Trim();

    /// <summary>그리드 작성일(yyyy-MM-dd) → 쓰기 포맷(yyyyMMdd).</summary>
    private static string WriteYmd(DataGridViewRow row) => Cell(row, G_YMD).Replace("-", "");

    private static void SetSt(DataGridViewRow row, string text) => row.Cells[G_STATE].Value = text;

    /// <summary>
    /// Firebrick is also the failure flag that RunRows reads back after each row.
    /// </summary>
    private static void RowColor(DataGridViewRow row, bool ok) =>
        row.DefaultCellStyle.ForeColor = ok ? Color.Black : Color.Firebrick;

    /// <summary>영수/청구 구분 — 구분(tranchk) 값이 영수면 영수, 그 외는 청구.</summary>
    private static string PurposeType(DataGridViewRow row) => Cell(row, G_TRANCHK) == "영수" ? "영수" : "청구";

    #endregion

    #region 인쇄/엑셀 (표준 GridReportHelper — 조건피커 없음)

    private void DoPrint()
    {
        GridReportHelper.PrintGrid(this, dgv, TITLE, BuildCond());
    }

    private void DoExcel()
    {
        GridReportHelper.ExcelExport(this, dgv, TITLE, BuildCond());
    }

    /// <summary>
    /// The condition line shows the raw year and month text, plus the site name when one is set.
    /// </summary>
    private string BuildCond()
    {
        string cond = $"작성월 {txtYY.Text.Trim()}-{txtMM.Text.Trim()}";
        string saup = (AppGlobals.CarSaupNm ?? "").Trim();
        return string.IsNullOrEmpty(saup) ? cond : cond + $"   사업장 {saup}";
    }

    #endregion

    #region 환경설정 복원/저장 (폼 위치/크기 — REG_ROOT)

    /// <summary>마지막 폼 위치/크기 저장 (4개 값 → REG_ROOT)</summary>
    private void SaveSettings()
    {
        // Errors are swallowed, so a registry failure never interrupts a resize or close.
        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key is null) return;
            key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { }
    }

    /// <summary>저장된 폼 위치/크기 복원 (REG_ROOT의 4개 값)</summary>
    private void RestoreSettings()
    {
        // A missing subkey keeps the size set in InitializeComponent_Impl. Missing values fall
        // back to 40, 40, 1290 and 720. Width and height are raised to MinimumSize, which is
        // already set before Load runs.
        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key is null) return;
            int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 40));
            int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 40));
            int w = Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1290)), MinimumSize.Width);
            int h = Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 720)), MinimumSize.Height);
            SetBounds(l, t, w, h);
        }
        catch { }
    }

    #endregion

    #region UI 구성 (툴바 → 조회조건 패널 → 그리드 → 상태줄)

    /// <summary>
    /// Builds in the order toolbar, top panel, grid, status bar. Every control object is created
    /// first so the layout helpers can receive them.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnNew = new ToolStripButton();
        btnSave = new ToolStripButton();
        btnDelete = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlTop = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        btnCal = new Button();
        btnSelAll = new Button();
        btnSelNone = new Button();
        btnWebSend = new Button();
        btnWebCancel = new Button();
        btnEmailSend = new Button();
        btnEmailCancel = new Button();
        btnEmailResend = new Button();
        btnDocStatus = new Button();
        dgv = new DataGridView();

        SuspendLayout();

        Text = TITLE;
        Tag = PROG_ID;
        BackColor = Color.FromArgb(240, 242, 248);
        // Fixed pixel layout: the hard-coded positions below assume no automatic scaling.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1100, 600);
        KeyPreview = true;
        Size = new Size(1290, 720);

        // --- 툴바 (조회/신규/인쇄/엑셀/인쇄설정/닫기 — 저장·삭제는 본 화면 없음)
        CarFormHelper.BuildStandardToolbar(tsMain,
            btnSearch, btnNew, btnSave, btnDelete, btnPrint, btnExcel, btnPrintSetup, btnClose);
        // Save and Delete get no click handler here; they are only shown disabled.
        btnSearch.Click += (s, e) => ProSearch();
        btnNew.Click += (s, e) => ProNew();
        btnPrint.Click += (s, e) => DoPrint();
        btnExcel.Click += (s, e) => DoExcel();
        btnPrintSetup.Click += (s, e) => AppGlobals.ShowPrinterSetupDialog(this);
        btnClose.Click += (s, e) => Close();
        // 발행은 각 버튼으로만 — 배치만 차지하는 저장·삭제는 사용 불가로 표시.
        btnSave.Enabled = false;
        btnDelete.Enabled = false;
        btnSave.ToolTipText = "이 화면은 저장 기능이 없습니다";
        btnDelete.ToolTipText = "이 화면은 삭제 기능이 없습니다";

        // --- 상단 조회 조건 패널 (작성월 + 선택/해제 + 팝빌 버튼)
        pnlTop.Dock = DockStyle.Top;
        pnlTop.Height = 49;
        pnlTop.BackColor = SaleReportHelper.PanelBg;

        // x is a running left position. The month input starts at 2 and takes 124 pixels. Pair
        // then advances x by its width plus 4. TaxIssueLayout.Place returns the next free x, and
        // 30 pixels of gap are added after it.
        int x = 2;
        SaleReportHelper.PlaceMonthInline(pnlTop, "작성월", x, 1, 23, txtYY, txtMM, btnCal);
        btnCal.Click += (s, e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        x += 124;

        // 전체선택은 상단줄(Top 1), 전체해제는 하단줄(Top 23) — 같은 Left
        Pair(btnSelAll, "전체선택", btnSelNone, "전체해제", ref x, 96,
            Color.FromArgb(0, 110, 70), Color.FromArgb(120, 80, 40));
        // 팝빌 버튼 — 문구·위치는 TaxIssueLayout 이 지정
        StyleBtn(btnWebSend, "", PbColor);
        StyleBtn(btnEmailSend, "", PbColor);
        StyleBtn(btnEmailCancel, "", PbCancelColor);
        StyleBtn(btnWebCancel, "", PbCancelColor);
        x = TaxIssueLayout.Place(pnlTop, x, 1, 22, 23, 24, btnWebSend, btnEmailSend, btnEmailCancel, btnWebCancel) + 30;
        StyleBtn(btnEmailResend, "", PbColor);
        StyleBtn(btnDocStatus, "", PbColor);
        // Resend and status check sit on the lower row (Top 23), side by side, one
        // TaxIssueLayout.BtnW plus 4 pixels apart.
        TaxIssueLayout.Put(btnEmailResend, "e-mail 재발행", x, 23, 24);
        TaxIssueLayout.Put(btnDocStatus, "문서상태확인", x + TaxIssueLayout.BtnW + 4, 23, 24);
        btnSelAll.Click += btnSelAll_Click;
        btnSelNone.Click += btnSelNone_Click;
        btnWebSend.Click += btnWebSend_Click;
        btnWebCancel.Click += btnWebCancel_Click;
        btnEmailSend.Click += btnEmailSend_Click;
        btnEmailCancel.Click += btnEmailCancel_Click;
        btnEmailResend.Click += btnEmailResend_Click;
        btnDocStatus.Click += btnDocStatus_Click;

        pnlTop.Controls.AddRange(new Control[]
        {
            btnSelAll, btnSelNone, btnWebSend, btnWebCancel, btnEmailSend, btnEmailCancel, btnEmailResend, btnDocStatus
        });

        // --- 그리드 (21컬럼, 선택 체크 편집 가능)
        CarFormHelper.ConfigureGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
        dgv.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
        // Wired so checkbox clicks commit at once (see dgv_CurrentCellDirtyStateChanged).
        dgv.CurrentCellDirtyStateChanged += dgv_CurrentCellDirtyStateChanged;

        // Added first so it lands at index 0 (G_SEL). It is not sortable.
        var selCol = new DataGridViewCheckBoxColumn { HeaderText = "선택", Width = 44, SortMode = DataGridViewColumnSortMode.NotSortable };
        dgv.Columns.Add(selCol);
        dgv.Columns.Add(Col("등록문서번호", 110, DataGridViewContentAlignment.MiddleCenter));
        dgv.Columns.Add(Col("전송확인", 160, DataGridViewContentAlignment.MiddleLeft));
        dgv.Columns.Add(Col("작성일", 84, DataGridViewContentAlignment.MiddleCenter));
        dgv.Columns.Add(Col("품목명", 160, DataGridViewContentAlignment.MiddleLeft));
        dgv.Columns.Add(Col("공급가", 100, DataGridViewContentAlignment.MiddleRight));
        dgv.Columns.Add(Col("부가세", 90, DataGridViewContentAlignment.MiddleRight));
        dgv.Columns.Add(Col("사업자번호", 110, DataGridViewContentAlignment.MiddleCenter));
        dgv.Columns.Add(Col("상호", 180, DataGridViewContentAlignment.MiddleLeft));
        dgv.Columns.Add(Col("대표자", 80, DataGridViewContentAlignment.MiddleLeft));
        dgv.Columns.Add(Col("주소", 260, DataGridViewContentAlignment.MiddleLeft));
        dgv.Columns.Add(Col("업태", 100, DataGridViewContentAlignment.MiddleLeft));
        dgv.Columns.Add(Col("종목", 100, DataGridViewContentAlignment.MiddleLeft));
        dgv.Columns.Add(Col("담당자", 80, DataGridViewContentAlignment.MiddleLeft));
        dgv.Columns.Add(Col("담당전화", 110, DataGridViewContentAlignment.MiddleLeft));
        dgv.Columns.Add(Col("e-mail", 180, DataGridViewContentAlignment.MiddleLeft));
        // The hidden columns take indexes 16 to 20. The actions still read them, for the customer
        // code, slip number, send number and purpose.
        foreach (string h in new[] { "팩스", "코드", "전표", "전송번호", "구분" })
        {
            var c = Col(h, 80, DataGridViewContentAlignment.MiddleLeft);
            c.Visible = false;
            dgv.Columns.Add(c);
        }

        // 작성일 표시는 2자리 연도(YY-MM-DD) — 값은 yyyy-MM-dd 유지, 표시만 맞춘다
        dgv.CellFormatting += (s, e) =>
        {
            if (e.ColumnIndex == G_YMD
                && e.Value is string ymd && ymd.Length == 10)
            {
                e.Value = ymd.Substring(2);
                e.FormattingApplied = true;
            }
        };

        // --- StatusStrip (CarFormHelper.MakeStatusBar — SizingGrip 리사이즈)
        stBar = CarFormHelper.MakeStatusBar(ref lblStatus);

        // WinForms docks the last-added controls first. The status bar, toolbar and top panel
        // therefore claim their edges before the fill-docked grid takes the remaining space.
        Controls.Add(dgv);
        Controls.Add(pnlTop);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtYY, txtMM);   // 작성월 입력부 숫자+자동 / 달력은 SaleReportHelper.ShowMonthPicker

        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>버튼 쌍 배치 (상단줄 Top=1 H=22, 하단줄 Top=23 H=24).</summary>
    private static void Pair(Button top, string topText, Button bottom, string bottomText,
        ref int x, int w, Color topBg, Color bottomBg)
    {
        StyleBtn(top, topText, topBg);
        top.SetBounds(x, 1, w, 22);
        StyleBtn(bottom, bottomText, bottomBg);
        bottom.SetBounds(x, 23, w, 24);
        x += w + 4;
    }

    // 팝빌 버튼색
    private static readonly Color PbColor = Color.FromArgb(70, 90, 130);
    private static readonly Color PbCancelColor = Color.FromArgb(150, 70, 50);

    /// <summary>
    /// TabStop is off, so tabbing skips these buttons and moves between the input fields and the
    /// grid.
    /// </summary>
    private static void StyleBtn(Button b, string text, Color bg)
    {
        b.Text = text;
        b.FlatStyle = FlatStyle.Flat;
        b.FlatAppearance.BorderSize = 0;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 9F, FontStyle.Bold);
        b.Cursor = Cursors.Hand;
        b.TabStop = false;
    }

    private static DataGridViewTextBoxColumn Col(string header, int width, DataGridViewContentAlignment align) =>
        CarFormHelper.ColTxt(header, width, true, align);

    /// <summary>CAR230×CAR030 조회 결과 바인딩 타입.</summary>
    private class CarTransRow
    {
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
        public string addr { get; set; }
        public string upte_030 { get; set; }
        public string jong_030 { get; set; }
        public string damname_030 { get; set; }
        public string damtelno_030 { get; set; }
        public string email { get; set; }
        public string fax { get; set; }
    }

    #endregion
}
