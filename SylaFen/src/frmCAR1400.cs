/*
 * Records daily collections from sales customers and keeps CAR140 and its CAR320 summary in step.
 * A date search fills the grid from CAR140, joined to CAR030 for names, and fills the total bar
 * below it. Choosing a customer, or clicking a grid row, loads the entry boxes. It also loads the
 * month-to-date outstanding balance from CAR320, and the remaining balance is recomputed as
 * amounts are typed. Saving or deleting changes one CAR140 voucher row, runs pg_CAR320_summary,
 * then searches again. The methods share no data objects: they pass state through the text boxes,
 * mainly the date parts, customer code and voucher number. Window bounds persist in the current
 * user's registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using SylaFen;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen;

/// <summary>
/// frmCAR1400 — 수금등록 (차량)
/// 조회: CAR140 + CAR030
/// 저장: CAR140 + pg_CAR320_summary
/// 금액 0이면 삭제 / 기존행 금액 있으면 수정 / 신규행 추가
/// 메인 그리드: 코드·상호·현금·카드·은행·할인·합계·참고사항·전표
/// 하단 합계바: 현금합계·카드합계·은행합계·할인합계·수금합(읽기전용)
/// 단축키: F6=조회 F8=저장 F11=삭제 F9=출력 F10=엑셀 F12=출력설정 ESC=닫기
/// </summary>
[DesignerGenerated]
public class frmCAR1400 : Form
{
    /// <summary>
    /// Registry path under HKEY_CURRENT_USER where SaveSettings writes the window bounds and
    /// RestoreSettings reads them back.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCAR1400";
    private const string POSNO = "";   // car1400 = "" (빈 문자열)
    /// <summary>
    /// Set only once the form is first shown, so that Resize events during construction and
    /// RestoreSettings do not overwrite the stored bounds.
    /// </summary>
    private bool _shown;
    private bool _loadingRow;
    /// <summary>
    /// Grid column indexes. They must match the order of the columns added in
    /// InitializeComponent_Impl and the argument order of dgv.Rows.Add in ProSearch, because
    /// dgv_CellClick reads cells back by these positions.
    /// </summary>
    private const int G_CD = 0, G_NM = 1, G_CASH = 2, G_CARD = 3,
                      G_BANK = 4, G_HAL = 5, G_KUM = 6, G_MEMO = 7, G_JUN = 8;

    private System.ComponentModel.IContainer? components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnNew;
    private ToolStripButton btnSave;
    private ToolStripButton btnDelete;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlTop;
    private TextBox txtYY;
    private TextBox txtMM;
    private TextBox txtDD;
    private TextBox txtCustNm;
    private TextBox txtCustCd;
    private Button btnPickCust;
    private TextBox txtJunNo;
    private TextBox txtJanGo;
    private TextBox txtCash;
    private TextBox txtCard;
    private TextBox txtBank;
    private TextBox txtHalin;
    private TextBox txtHun;
    private TextBox txtMemo;
    private TextBox txtSumCash;
    private TextBox txtSumCard;
    private TextBox txtSumBank;
    private TextBox txtSumHal;
    private TextBox txtSumKum;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    // ── 생성자 ───────────────────────────────────────────────────
    public frmCAR1400()
    {
        // InitializeComponent is empty, so every control is created in InitializeComponent_Impl.
        // WonInput.Attach must come after it, because the amount boxes are null until then.
        InitializeComponent();
        InitializeComponent_Impl();
        WonInput.Attach(txtCash, txtCard, txtBank, txtHalin);
        Load += Form_Load; Shown += Form_Shown;
        FormClosed += Form_FormClosed; Resize += Form_Resize;
    }

    // ── 폼 라이프사이클 ───────────────────────────────────────────
    private void Form_Load(object? s, EventArgs e)
    {
        // Runs after the constructor, so MinimumSize is already set when RestoreSettings clamps
        // the restored size against it.
        ApplyPerm();
        RestoreSettings();
        InitDefaults();
    }
    private void Form_Shown(object? s, EventArgs e)
    {
        // Fonts are applied here rather than in Load, and _shown is raised only now, so later
        // Resize events may save the bounds.
        AppFontManager.Apply(this);
        _shown = true;
        txtYY.Focus();
    }
    private void Form_FormClosed(object? s, FormClosedEventArgs e)
    {
        // While minimized, Left, Top, Width and Height describe the minimized window, so saving is
        // skipped to keep the last normal bounds.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMCAR1400");
    }
    private void Form_Resize(object? s, EventArgs e)
    {
        if (_shown && WindowState != FormWindowState.Minimized) SaveSettings();
    }

    // ── 단축키 ───────────────────────────────────────────────────
    protected override bool ProcessCmdKey(ref Message msg, Keys k)
    {
        // Returning true consumes the key before the focused control sees it. These shortcuts call
        // the actions directly, whatever visibility ApplyPerm gave the toolbar buttons.
        switch (k)
        {
            case Keys.F6: ProSearch();       return true;
            case Keys.F8: DoSave();           return true;
            case Keys.F11: DoDelete();        return true;
            case Keys.F9: DoPrint();          return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, Text, "", ""); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close();        return true;
        }
        return base.ProcessCmdKey(ref msg, k);
    }

    // ── 초기화 ───────────────────────────────────────────────────
    private void InitDefaults()
    {
        // Fills the date with today, zero-padded to four, two and two digits, which matches the
        // form CurAcYmd rebuilds.
        DateTime now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    // ── 권한 ─────────────────────────────────────────────────────
    private void ApplyPerm()
    {
        // When no key is returned, every button keeps its default visibility. Otherwise bits 1 and
        // 3 to 6 drive the search, save, delete, print and print setup, and Excel buttons; print
        // and print setup share bit 5. The new and close buttons are never touched.
        string key = CarFormHelper.GetUseKey("frmCAR1400");
        if (string.IsNullOrEmpty(key)) return;
        btnSearch.Visible = CarFormHelper.HasBit(key, 1);
        btnSave.Visible = CarFormHelper.HasBit(key, 3);
        btnDelete.Visible = CarFormHelper.HasBit(key, 4);
        btnPrint.Visible = CarFormHelper.HasBit(key, 5);
        btnPrintSetup.Visible = CarFormHelper.HasBit(key, 5);
        btnExcel.Visible = CarFormHelper.HasBit(key, 6);
    }

    // ── 마감여부 체크 (sep020) ────────────────────────────────────
    private static bool ChkSep020(int gubun)
    {
        // Two fixed employee codes pass without a database lookup. For everyone else the result
        // comes from SEP020.
        string emp = AppGlobals.EmpCd.Trim().ToUpperInvariant();
        if (emp == "QUATAFEN" || emp == "1000") return true;
        // Only gubun 1 maps to a column. Any other value leaves col empty and returns false before
        // any query runs.
        string col = gubun == 1 ? "magam_020" : "";
        if (col.Length == 0) return false;
        try
        {
            using var cn = DbHelper.GetMainConnection();
            // The column value must equal 1 for a true result. A missing row gives null and an
            // exception is swallowed, and both count as false, so the caller falls through to the
            // WJ970 closing check.
            return cn.ExecuteScalar<int?>(
                $"SELECT {col} FROM SEP020 WHERE sacd_020=@C",
                new { C = AppGlobals.EmpCd }) == 1;
        }
        catch { return false; }
    }

    // ── KeyDown 핸들러들 ──────────────────────────────────────────
    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter walks the date parts from year to month to day. Pressing Enter on the day part
        // runs ProSearch, which also clears the entry boxes through ProNew before focus moves to
        // the customer name.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
        if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
        if (sender == txtDD) { ProSearch(); txtCustNm.Focus(); }
    }

    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter and F1 both start the customer search. F1 also sets Handled so no other handler
        // acts on the key.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
        if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
    }

    /// <summary>
    /// The button is hidden with zero size in InitializeComponent_Impl, so in practice the search
    /// starts from the name box.
    /// </summary>
    private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

    private void DoCustSearch()
    {
        // The typed name is the search term. An empty term only refocuses the box and opens no
        // search dialog.
        string gubun = (txtCustNm.Text ?? "").Trim();
        if (gubun.Length == 0) { txtCustNm.Focus(); return; }
        try
        {
            var result = CustSearchHelper.Search(
                gubun, "매출처", "중단", this,
                AppGlobals.CarSaupCD, null,
                "CAR030", true);
            // A null result leaves the current customer unchanged and selects the typed text for
            // another try.
            if (result == null) { txtCustNm.SelectAll(); return; }
            txtCustCd.Text = (result.CustCd ?? "").Trim();
            txtCustNm.Text = (result.Sangho ?? "").Trim();
            // 신규 저장영역 초기화 → 다음 전표번호 + 미수금
            ProNew1();
            ProMaxNo();
            ProJanGo();
            txtCash.Focus(); txtCash.SelectAll();
        }
        catch (Exception ex) { ErrorLogger.Log("frmCAR1400.DoCustSearch", ex); }
    }

    // ── 금액 KeyDown 핸들러 ───────────────────────────────────────
    private void txtCash_KeyDown(object? sender, KeyEventArgs e)
    {
        // Each amount box moves focus on Enter in the order cash, card, bank, discount, memo,
        // recomputing the remaining balance at each step; Leave does the same for mouse or Tab
        // exits.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        RecalcHun(); txtCard.Focus(); txtCard.SelectAll();
    }
    private void txtCard_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        RecalcHun(); txtBank.Focus(); txtBank.SelectAll();
    }
    private void txtBank_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        RecalcHun(); txtHalin.Focus(); txtHalin.SelectAll();
    }
    private void txtHalin_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        RecalcHun(); txtMemo.Focus();
    }
    private void money_Leave(object? sender, EventArgs e) => RecalcHun();

    // 참고사항 Enter → 저장 후 재조회
    private void txtMemo_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // Without a selected customer nothing is saved. Unlike DoSave, Enter in the memo saves
        // with no confirmation, then searches again and returns to the customer name for the next
        // entry.
        if (txtCustCd.Text.Trim().Length == 0) { txtCustNm.Focus(); return; }
        if (ProSave()) { ProSearch(); txtCustNm.Focus(); }
    }

    // ── 미수금/현미수금 재계산 ────────────────────────────────────
    private void RecalcHun()
    {
        // The opening balance goes through ParseN, the same parser as the amounts, so the commas
        // added by FmtN are stripped before parsing.
        decimal janGo = ParseN(txtJanGo.Text);
        decimal cash  = NumOf(txtCash);
        decimal card  = NumOf(txtCard);
        decimal bank  = NumOf(txtBank);
        decimal hal   = NumOf(txtHalin);
        // Example: opening 100,000 minus cash 30,000, card 20,000, bank 0 and discount 5,000
        // leaves 45,000. Overpayment gives a negative result. Blank or non-numeric boxes count as
        // 0.
        decimal hun   = janGo - cash - card - bank - hal;
        txtHun.Text = FmtN(hun);
    }

    // ── dgv 행 선택 ──────────────────────────────────────────────
    private void dgv_CellClick(object? sender, DataGridViewCellEventArgs e)
    {
        // A negative RowIndex is a header click and is ignored.
        if (e.RowIndex < 0) return;
        var row = dgv.Rows[e.RowIndex];
        _loadingRow = true;
        // Copies the stored voucher back into the entry boxes, including its voucher number, so a
        // later save finds the existing row and updates or deletes it rather than inserting. The
        // total column is not copied; RecalcHun works from the parts.
        txtCustCd.Text = Cell(row, G_CD);
        txtCustNm.Text = Cell(row, G_NM);
        txtCash.Text   = Cell(row, G_CASH);
        txtCard.Text   = Cell(row, G_CARD);
        txtBank.Text   = Cell(row, G_BANK);
        txtHalin.Text  = Cell(row, G_HAL);
        txtMemo.Text   = Cell(row, G_MEMO);
        txtJunNo.Text  = Cell(row, G_JUN);
        _loadingRow = false;
        // The balance is read again for the clicked customer, and RecalcHun then subtracts the
        // loaded amounts from it.
        ProJanGo();
    }

    // ── 조회 ─────────────────────────────────────────────────────
    private void ProSearch()
    {
        string s_Ymd = CurAcYmd();
        // A date that fails IsYmd8 stops the search with a status message. The grid and totals are
        // left untouched.
        if (!IsYmd8(s_Ymd)) { lblStatus.Text = "  수금일을 확인하세요 (YYYY/MM/DD)"; return; }
        try
        {
            this.Cursor = Cursors.WaitCursor;
            dgv.Rows.Clear();
            decimal sCash = 0, sCard = 0, sBank = 0, sHal = 0, sKum = 0;

            using (var cn = DbHelper.GetMainConnection())
            {
                // The total column kum is summed in SQL from the four amounts. Because of the
                // INNER JOIN, a CAR140 row whose customer has no CAR030 row under the same
                // business code is left out of the grid and the totals.
                const string sql =
                    "SELECT custcd_140 AS custcd, sangho_030 AS sangho, cash_140 AS cash, card_140 AS card, " +
                    "bank_140 AS bank, halin_140 AS halin,  (cash_140+card_140+bank_140+halin_140) AS kum, " +
                    "memo_140 AS memo, junno_140 AS junno   FROM CAR140 " +
                    "INNER JOIN CAR030 ON saup_030=@S AND custcd_140=custcd_030  " +
                    "WHERE saup_140=@S AND ymd_140=@Y ORDER BY custcd_140";
                // The column aliases match the GridRow property names, which is what Dapper uses
                // to map each row.
                var rows = cn.Query<GridRow>(sql, new { S = AppGlobals.CarSaupCD, Y = s_Ymd }).AsList();
                foreach (var d in rows)
                {
                    dgv.Rows.Add((d.custcd ?? "").Trim(), (d.sangho ?? "").Trim(),
                        FmtN(d.cash), FmtN(d.card),
                        FmtN(d.bank), FmtN(d.halin),
                        FmtN(d.kum), (d.memo ?? "").Trim(), (d.junno ?? 0).ToString());
                    // Null amounts count as 0 in the totals, the same way FmtN shows them.
                    sCash += d.cash ?? 0m;
                    sCard += d.card ?? 0m;
                    sBank += d.bank ?? 0m;
                    sHal  += d.halin ?? 0m;
                    sKum  += d.kum ?? 0m;
                }
            }

            txtSumCash.Text = FmtN(sCash);
            txtSumCard.Text = FmtN(sCard);
            txtSumBank.Text = FmtN(sBank);
            txtSumHal.Text  = FmtN(sHal);
            txtSumKum.Text  = FmtN(sKum);

            // A completed search always ends with the entry boxes and the customer cleared, so
            // each save or delete that searches again also resets the input.
            ProNew();
            lblStatus.Text = $"  조회 완료 — 수금 {dgv.Rows.Count:#,##0}건  /  {YmdDash(s_Ymd)}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCAR1400.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally { this.Cursor = Cursors.Default; }
    }

    // 전 미수금 계산 (당월 1일 ~ 수금일, CAR320)
    private void ProJanGo()
    {
        string s_Ymd = CurAcYmd();
        string custCd = txtCustCd.Text.Trim();
        // Without a customer or with an invalid date, the balance box and the remaining balance
        // are left as they are.
        if (custCd.Length == 0 || !IsYmd8(s_Ymd)) return;
        // The first six characters give year and month. The LIKE prefix plus ymd_320 <= date
        // limits the sum to the first day of that month through the collection date.
        string s_Ym = s_Ymd.Substring(0, 6);
        try
        {
            using (var cn = DbHelper.GetMainConnection())
            {
                // The balance is sales plus the second sales column, minus cash, card, bank, bill
                // and discount. When no CAR320 row matches, the GROUP BY yields no row and ScalarD
                // returns 0, so the box shows the formatted zero.
                decimal janGo = ScalarD(cn,
                    "SELECT SUM(slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320)   " +
                    "FROM CAR320 WHERE saup_320=@S AND ymd_320 LIKE @M + '%' AND ymd_320<=@Y AND custcd_320=@C " +
                    "GROUP BY custcd_320",
                    new { S = AppGlobals.CarSaupCD, M = s_Ym, Y = s_Ymd, C = custCd });
                txtJanGo.Text = FmtN(janGo);
            }
            RecalcHun();
        }
        catch (Exception ex) { ErrorLogger.Log("frmCAR1400.ProJanGo", ex); }
    }

    // 최대 전표번호 조회 (MAX(junno_140)+1)
    private void ProMaxNo()
    {
        // The date is not validated here. An invalid date simply matches no rows, and the number
        // becomes 1.
        string s_Ymd = CurAcYmd();
        string custCd = txtCustCd.Text.Trim();
        if (custCd.Length == 0) return;
        try
        {
            using var cn = DbHelper.GetMainConnection();
            // MAX returns NULL when the customer has no voucher on that date, which becomes 0 and
            // then 1. On any error the number also falls back to 1.
            int cnt = cn.ExecuteScalar<int?>(
                "SELECT MAX(junno_140) FROM CAR140 " +
                "WHERE saup_140=@S AND ymd_140=@Y AND custcd_140=@C",
                new { S = AppGlobals.CarSaupCD, Y = s_Ymd, C = custCd }) ?? 0;
            txtJunNo.Text = (cnt + 1).ToString();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCAR1400.ProMaxNo", ex);
            txtJunNo.Text = "1";
        }
    }

    // ── 저장 ─────────────────────────────────────────────────────
    private void DoSave()
    {
        // Short-circuit order: ProSave runs only after a Yes answer, and ProSearch only after
        // ProSave returns true.
        if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo,
            MessageBoxIcon.Question) == DialogResult.Yes && ProSave())
            ProSearch();
    }

    // 전표 존재 여부 확인 → INSERT / UPDATE / DELETE → pg_CAR320_summary
    private bool ProSave()
    {
        // The checks run in order: business check, date, customer, then closing. Each failure
        // shows its own message and returns false before any write.
        if (!CarFormHelper.CheckCarSaup(Text)) return false;
        string s_Ymd = CurAcYmd();
        if (!IsYmd8(s_Ymd))
        { MessageBox.Show("일자가 잘못되었습니다. 다시 입력하세요.", Text); txtDD.Focus(); return false; }

        string custCd = txtCustCd.Text.Trim();
        if (custCd.Length == 0)
        { MessageBox.Show("매출처를 먼저 선택하세요.", Text); txtCustNm.Focus(); return false; }

        // The WJ970 closing flag is checked only when ChkSep020 returns false. ScalarI returns 0
        // for a missing row or a failed query, so those cases count as not closed and the save
        // goes on.
        if (!ChkSep020(1))
        {
            int magam = ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { Y = s_Ymd });
            if (magam >= 1)
            { MessageBox.Show(YmdDash(s_Ymd) + " 정산마감되었습니다. 작업 권한이 없습니다.",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); txtDD.Focus(); return false; }
        }

        // Conversion.Val reads the leading numeric part of the text, so an empty voucher box gives
        // 0 and triggers numbering below.
        int jun = (int)Math.Round(Conversion.Val((txtJunNo.Text ?? "").Trim()));
        decimal cash = NumOf(txtCash), card = NumOf(txtCard);
        decimal bank = NumOf(txtBank), hal  = NumOf(txtHalin);
        string  memo = txtMemo.Text.Trim();
        // slHap holds cash, card, bank and the discount. On an existing voucher it alone decides
        // update or delete, so a row is deleted only when all four amounts are zero.
        decimal slHap = cash + card + bank + hal;

        try
        {
            using var cn  = DbHelper.GetMainConnection();
            using (var tx = cn.BeginTransaction())
            {
                // The same four key columns (business code, date, customer, voucher number)
                // identify a voucher in every statement of this method and in DoDelete.
                int cnt = cn.ExecuteScalar<int?>(
                    @"SELECT COUNT(*) FROM CAR140
                      WHERE saup_140=@S AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                    new { S = AppGlobals.CarSaupCD, Y = s_Ymd, C = custCd, J = jun }, transaction: tx) ?? 0;

                // 신규이면서 전표번호 없음 → 다음 전표번호 채번
                if (cnt == 0 && jun == 0)
                {
                    // Numbering runs inside the transaction; ISNULL makes the first voucher for
                    // that customer and date number 1. When the box already held a number from
                    // ProMaxNo, that number is used instead.
                    jun = cn.ExecuteScalar<int?>(
                        "SELECT ISNULL(MAX(junno_140),0)+1 FROM CAR140 " +
                        "WHERE saup_140=@S AND ymd_140=@Y AND custcd_140=@C",
                        new { S = AppGlobals.CarSaupCD, Y = s_Ymd, C = custCd }, transaction: tx) ?? 1;
                }

                string posno = POSNO; // car1400 = "" (빈 문자열)
                // One anonymous object feeds every statement below; Dapper binds only the
                // parameter names each SQL text uses. The memo is cut to 100 bytes by SafeText.
                var prm = new { S = AppGlobals.CarSaupCD, Y = s_Ymd, posno = posno,
                    C = custCd, U = AppGlobals.EmpCd, J = jun,
                    cash, card, bank, hal, memo = SafeText(memo, 100) };

                // A voucher with no existing row is inserted with its amounts as entered; the
                // slHap test applies only to an existing row.
                if (cnt <= 0)
                {
                    // 신규: INSERT
                    cn.Execute(
                        @"INSERT INTO CAR140 (saup_140,ymd_140,posno_140,login_140,custcd_140,junno_140,dno_140,
                            cash_140,card_140,bank_140,halin_140,memo_140,chk_140,
                            sys_user,sys_insert,sys_update,sys_delete)
                        VALUES (@S,@Y,@posno,@U,@C,@J,'C',
                            @cash,@card,@bank,@hal,@memo,0,
                            @U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                        prm, transaction: tx);
                }
                else
                {
                    // 기존행: 금액 있으면 Update / 없으면 Delete
                    if (slHap != 0)
                    {
                        cn.Execute(
                            @"UPDATE CAR140 SET cash_140=@cash, card_140=@card, bank_140=@bank,
                                halin_140=@hal, memo_140=@memo,
                                sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20)
                              WHERE saup_140=@S AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                            prm, transaction: tx);
                    }
                    else
                    {
                        cn.Execute(
                            @"DELETE FROM CAR140 WHERE saup_140=@S AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                            prm, transaction: tx);
                    }
                }
                // Only the CAR140 change is inside the transaction. The summary procedure runs
                // after commit on the same connection.
                tx.Commit();
            }

            try
            {
                // If the summary procedure fails, the error is only logged. The CAR140 change
                // stays committed and the method still reports success.
                cn.Execute("EXEC pg_CAR320_summary @S,@Y,@C,@U",
                    new { S = AppGlobals.CarSaupCD, Y = s_Ymd, C = custCd, U = AppGlobals.EmpCd });
            }
            catch (Exception exSum) { ErrorLogger.Log("frmCAR1400.ProSave.proc", exSum); }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCAR1400.ProSave", ex);
            MessageBox.Show("저장 오류: " + ex.Message, Text);
            return false;
        }
        lblStatus.Text = "  저장 완료";
        return true;
    }

    // ── 삭제 ─────────────────────────────────────────────────────
    private void DoDelete()
    {
        if (!CarFormHelper.CheckCarSaup(Text)) return;
        // Without a selected customer, delete returns at once with no prompt. The closing check
        // below repeats the one in ProSave.
        if (txtCustCd.Text.Trim().Length == 0) return;
        if (DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo,
            MessageBoxIcon.Question) != DialogResult.Yes) return;

        string s_Ymd = CurAcYmd();
        if (!IsYmd8(s_Ymd)) { MessageBox.Show("일자가 잘못되었습니다.", Text); return; }
        string custCd = txtCustCd.Text.Trim();
        // The voucher number is parsed as in ProSave. If it matches no row, the DELETE affects
        // nothing, and the summary, refresh and completion message still run.
        int jun = (int)Math.Round(Conversion.Val((txtJunNo.Text ?? "").Trim()));

        if (!ChkSep020(1))
        {
            int magam = ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { Y = s_Ymd });
            if (magam >= 1)
            { MessageBox.Show(YmdDash(s_Ymd) + " 정산마감되었습니다. 작업 권한이 없습니다.",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); txtDD.Focus(); return; }
        }

        try
        {
            using (var cn = DbHelper.GetMainConnection())
            {
                // The delete is a single statement, so it runs without an explicit transaction.
                // The summary procedure follows on the same connection, and its failure is logged
                // only.
                cn.Execute(
                    @"DELETE FROM CAR140 WHERE saup_140=@S AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                    new { S = AppGlobals.CarSaupCD, Y = s_Ymd, C = custCd, J = jun });
                try
                {
                    cn.Execute("EXEC pg_CAR320_summary @S,@Y,@C,@U",
                        new { S = AppGlobals.CarSaupCD, Y = s_Ymd, C = custCd, U = AppGlobals.EmpCd });
                }
                catch (Exception exSum) { ErrorLogger.Log("frmCAR1400.ProDelete.proc", exSum); }
            }

            ProNew();
            ProSearch();
            lblStatus.Text = "  삭제 완료";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCAR1400.ProDelete", ex);
            MessageBox.Show("삭제 오류: " + ex.Message, Text);
        }
    }

    // ── 초기화 ───────────────────────────────────────────────────
    // 입력영역 전체 초기화 (매출처 포함)
    private void ProNew()
    {
        // The five bottom totals are not cleared here because ProSearch rewrites them.
        foreach (var tb in new[] { txtJunNo, txtCash, txtCard, txtBank, txtHalin,
                                   txtMemo, txtJanGo, txtHun })
            tb.Text = "";
        txtCustNm.Text = "";
        txtCustCd.Text = "";
        // txtSumCash/Card/Bank/Hal/Kum 은 ProSearch 에서 재계산 — 초기화 생략
    }

    // 신규저장영역 초기화: 전표~현미수금 초기화 (매출처·수금일 보존)
    private void ProNew1()
    {
        // Same box list as ProNew, but the customer name and code stay, so DoCustSearch can number
        // and price a new voucher for the chosen customer.
        foreach (var tb in new[] { txtJunNo, txtCash, txtCard, txtBank, txtHalin,
                                   txtMemo, txtJanGo, txtHun })
            tb.Text = "";
    }

    // ── 출력 ─────────────────────────────────────────────────────
    private void DoPrint()
    {
        // The print subtitle uses the date currently in the date boxes, which may differ from the
        // date of the grid if the date was changed without a search.
        if (dgv.Rows.Count == 0) { MessageBox.Show("출력할 수금자료가 없습니다.", Text); return; }
        GridReportHelper.PrintGrid(this, dgv, Text, $"[ 수금일 {YmdDash(CurAcYmd())} ]",
            null, null, null, "", null, null);
    }

    // ── 유틸리티 ─────────────────────────────────────────────────
    private static string Cell(DataGridViewRow r, int idx) =>
        (r.Cells[idx].Value ?? "").ToString()!.Trim();

    private static string SS(IDictionary<string, object> d, string k) =>
        d.TryGetValue(k, out object? v) && v != null && v != DBNull.Value ? v.ToString()!.Trim() : "";

    // 금액 입력값 → ParseN (QtyRule.Won 적용)
    private static decimal NumOf(TextBox tb) => ParseN(tb.Text);

    private static decimal ParseN(object? v)
    {
        // Null, DBNull and text that does not parse all give 0. Commas are removed first, so
        // "1,500" parses as 1500 before QtyRule.Won is applied.
        if (v == null || v == DBNull.Value) return 0m;
        if (decimal.TryParse(v.ToString()!.Replace(",", "").Trim(), out decimal d))
            return QtyRule.Won(d);
        return 0m;
    }

    private string CurAcYmd()
    {
        // PadLeft only pads and never cuts. A month of "3" becomes "03", while a five-digit year
        // makes a nine-character string that IsYmd8 then rejects.
        string y = txtYY.Text.Trim().PadLeft(4, '0');
        string m = txtMM.Text.Trim().PadLeft(2, '0');
        string dd= txtDD.Text.Trim().PadLeft(2, '0');
        return y + m + dd;
    }

    // 금액 포맷 — WonInput.Fmt
    private static string FmtN(decimal v) => WonInput.Fmt(v);
    /// <summary>
    /// Null amounts from the database are shown as zero.
    /// </summary>
    private static string FmtN(decimal? v) => FmtN(v ?? 0m);

    /// <summary>
    /// Uses the caller's connection. Null results and exceptions both become 0, so a failed query
    /// cannot be told apart from a zero balance.
    /// </summary>
    private static decimal ScalarD(SqlConnection cn, string sql, object? prm)
    {
        try { return cn.ExecuteScalar<decimal?>(sql, prm) ?? 0m; } catch { return 0m; }
    }
    /// <summary>
    /// Opens its own connection for each call. As with ScalarD, failures and missing rows both
    /// return 0.
    /// </summary>
    private static int ScalarI(string sql, object? prm)
    {
        try { using var cn = DbHelper.GetMainConnection(); return cn.ExecuteScalar<int?>(sql, prm) ?? 0; }
        catch { return 0; }
    }

    /// <summary>
    /// Needs exactly eight digits forming a real calendar day, so a month of 13 or a 31st in a
    /// 30-day month fails.
    /// </summary>
    private static bool IsYmd8(string s) =>
        DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture,
            DateTimeStyles.None, out DateTime _);

    /// <summary>
    /// Drops the century: "yyyyMMdd" becomes "yy-MM-dd". Any other length is returned unchanged.
    /// </summary>
    private static string YmdDash(string s) =>
        s.Length == 8 ? s[2..4] + "-" + s[4..6] + "-" + s[6..8] : s;

    // 바이트 길이 제한 — 한글 2바이트 기준
    private static string SafeText(string s, int maxBytes)
    {
        s = s ?? "";
        int bytes = 0;
        var sb = new StringBuilder();
        foreach (char c in s)
        {
            // Characters above 127 count as two bytes. With maxBytes 100, sixty such characters
            // stop after fifty. A two-byte character that would pass the limit is dropped whole,
            // so the result may be one byte short.
            int n = c > 127 ? 2 : 1;
            if (bytes + n > maxBytes) break;
            sb.Append(c);
            bytes += n;
        }
        return sb.ToString();
    }

    // ── 버튼/KeyDown 이벤트 핸들러 ───────────────────────────────
    private void btnSearch_Click(object? s, EventArgs e) => ProSearch();
    /// <summary>
    /// New clears the customer as well as the amounts. The grid and its totals stay until the next
    /// search.
    /// </summary>
    private void btnNew_Click(object? s, EventArgs e)
    { ProNew(); txtCustNm.Focus(); }
    private void btnSave_Click(object? s, EventArgs e) => DoSave();
    private void btnDelete_Click(object? s, EventArgs e) => DoDelete();
    private void btnPrint_Click(object? s, EventArgs e) => DoPrint();
    private void btnExcel_Click(object? s, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, Text, "", "");
    private void btnPrintSetup_Click(object? s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? s, EventArgs e) => Close();

    // ── 폼 위치/크기 저장·복원 ──────────────────────────────────
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it. The four bounds are stored as DWORD
            // values, and registry errors are swallowed so that closing or resizing never fails.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
            key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }
    private void RestoreSettings()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Missing values fall back to 50, 50, 1080 by 680. Width and height are raised to at
            // least MinimumSize, 1040 by 600.
            int left   = Convert.ToInt32(key.GetValue("FORM_LEFT",   50));
            int top    = Convert.ToInt32(key.GetValue("FORM_TOP",    50));
            int width  = Convert.ToInt32(key.GetValue("FORM_WIDTH",  1080));
            int height = Convert.ToInt32(key.GetValue("FORM_HEIGHT", 680));
            SetBounds(left, top,
                      Math.Max(width,  MinimumSize.Width),
                      Math.Max(height, MinimumSize.Height));
        }
        catch { }
    }

    // ═══════════════════════════════════════════════════════════════
    // InitializeComponent — 컨트롤 구성
    // pnlTop Dock=Top → 헤더(22px)+입력(24px) = 48px
    // ═══════════════════════════════════════════════════════════════
    private void InitializeComponent_Impl()
    {
        // Every control is created before SuspendLayout, and the helper methods below position
        // them. Layout is resumed only after all controls and handlers are attached.
        tsMain        = new ToolStrip();
        btnSearch     = new ToolStripButton();
        btnNew        = new ToolStripButton();
        btnSave       = new ToolStripButton();
        btnDelete     = new ToolStripButton();
        btnPrint      = new ToolStripButton();
        btnExcel      = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose      = new ToolStripButton();

        pnlTop    = new Panel();
        txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox();
        txtCustNm = new TextBox(); txtCustCd = new TextBox(); btnPickCust = new Button();
        txtJunNo = new TextBox();
        txtJanGo  = new TextBox(); txtCash = new TextBox(); txtCard = new TextBox();
        txtBank = new TextBox(); txtHalin = new TextBox(); txtHun = new TextBox(); txtMemo = new TextBox();
        txtSumCash = new TextBox(); txtSumCard = new TextBox(); txtSumBank = new TextBox();
        txtSumHal = new TextBox(); txtSumKum = new TextBox();

        dgv = new DataGridView();

        SuspendLayout();

        // ── Form 기본 속성 ─────────────────────────────────────────
        Text = "수금등록(차량)";
        Tag  = "FRMCAR1400";
        BackColor    = Color.FromArgb(240, 242, 248);
        MinimumSize  = new Size(1040, 600);
        // KeyPreview sends keys to the form as well as to the focused control.
        KeyPreview   = true;
        ImeMode      = ImeMode.Hangul;
        Size         = new Size(1080, 680);

        // ── 툴바 ─────────────────────────────────────────────────
        CarFormHelper.BuildStandardToolbar(tsMain, btnSearch, btnNew, btnSave,
            btnDelete, btnPrint, btnExcel, btnPrintSetup, btnClose);

        // ── 상단 입력 패널 (높이 48px: 헤더22+입력24+여백2) ─────────
        // 구조: 수금일 | 매출처 | 전표 | 전미수금 | 현금 | 카드 | 은행 | 할인 | 현미수금 | 참고사항
        pnlTop.Dock      = DockStyle.Top;
        // Headers sit at y=1 with height 22 and the boxes at y=23 with height 24, so the boxes end
        // at 47 inside the 48-pixel panel. Each field starts where the one before it ends:
        // 2+158=160 for the customer, 160+323=483 for the voucher number, and so on.
        pnlTop.Height    = 48;
        pnlTop.BackColor = Color.FromArgb(228, 232, 242);

        // 수금일 YMD (x=2, w=158) — 헤더22+입력24
        AddHdr(pnlTop, "수금일", 2, 1, 158);
        StyleNum(txtYY, 2,  23, 48);
        StyleNum(txtMM, 50, 23, 34);
        StyleNum(txtDD, 84, 23, 34);
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        txtDD.TextAlign = HorizontalAlignment.Center;

        // 달력 버튼
        var btnCal = new Button { Text = "📅", Font = new Font("Segoe UI Symbol", 10F),
            FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(60,80,120), ForeColor = Color.White,
            Cursor = Cursors.Hand, TabStop = false };
        btnCal.FlatAppearance.BorderSize = 0;
        btnCal.SetBounds(124, 23, 36, 24);
        // The picker writes into the three date boxes. No search is started here; the user must
        // search again to refresh the grid.
        btnCal.Click += (s, e) => SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        pnlTop.Controls.Add(btnCal);

        // 매출처 (x=160, 매출처명w=257, 코드w=66)
        AddHdr(pnlTop, "매출처", 160, 1, 323);
        StyleTb(txtCustNm, 160, 23, 257); txtCustNm.ImeMode = ImeMode.Hangul;
        // The customer code is read-only, so it changes only through DoCustSearch, a grid click or
        // a reset, and always stays paired with the name.
        StyleTb(txtCustCd, 417, 23, 66);  txtCustCd.ReadOnly = true;
        txtCustCd.BackColor = Color.FromArgb(238, 240, 246);
        // btnPickCust 숨김
        btnPickCust.SetBounds(0, 0, 0, 0); btnPickCust.Visible = false; btnPickCust.TabStop = false;

        // 전표 (x=483, w=50)
        AddHdr(pnlTop, "전표", 483, 1, 50);
        // Read-only as well: the voucher number comes from ProMaxNo, from a grid row, or from
        // numbering inside ProSave.
        StyleNum(txtJunNo, 483, 23, 50); txtJunNo.ReadOnly = true;
        txtJunNo.BackColor = Color.FromArgb(238, 240, 246);

        // 전 미수금 (x=533, w=120)
        AddHdr(pnlTop, "전미수금", 533, 1, 120);
        // StyleSum makes the opening balance read-only, and TabStop false keeps Tab from stopping
        // on it. txtHun below is set up the same way.
        StyleSum(txtJanGo, 533, 23, 120); txtJanGo.TabStop = false;

        // 현금 (x=653, w=110)
        AddHdr(pnlTop, "현금", 653, 1, 110);
        StyleMoney(txtCash, 653, 23, 110); txtCash.BackColor = Color.FromArgb(255, 255, 205);

        // 카드 (x=763, w=110)
        AddHdr(pnlTop, "카드", 763, 1, 110);
        StyleMoney(txtCard, 763, 23, 110); txtCard.BackColor = Color.FromArgb(255, 255, 205);

        // 은행 (x=873, w=110)
        AddHdr(pnlTop, "은행", 873, 1, 110);
        StyleMoney(txtBank, 873, 23, 110); txtBank.BackColor = Color.FromArgb(255, 255, 205);

        // 할인 (x=983, w=110)
        AddHdr(pnlTop, "할인", 983, 1, 110);
        StyleMoney(txtHalin, 983, 23, 110); txtHalin.BackColor = Color.FromArgb(255, 255, 205);

        // 현미수금 (x=1093, w=120)
        AddHdr(pnlTop, "현미수금", 1093, 1, 120);
        StyleSum(txtHun, 1093, 23, 120); txtHun.TabStop = false;

        // 참고사항 (x=1213, w=169)
        AddHdr(pnlTop, "참고사항", 1213, 1, 169);
        StyleTb(txtMemo, 1213, 23, 169); txtMemo.ImeMode = ImeMode.Hangul;

        // The date calendar button and the header labels are already added by their helpers; this
        // adds the entry controls.
        pnlTop.Controls.AddRange(new Control[] {
            txtYY, txtMM, txtDD,
            txtCustNm, txtCustCd, btnPickCust,
            txtJunNo,
            txtJanGo, txtCash, txtCard, txtBank, txtHalin, txtHun, txtMemo });

        // ── DataGridView (Fill) ────────────────────────────────────
        CarFormHelper.ConfigureGrid(dgv);
        dgv.Dock               = DockStyle.Fill;
        dgv.SelectionMode      = DataGridViewSelectionMode.FullRowSelect;
        // The order of these columns is the contract behind the G_ constants and the Rows.Add call
        // in ProSearch.
        dgv.Columns.AddRange(new DataGridViewColumn[] {
            CarFormHelper.ColTxt("코드",     80, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("상호",    200, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("현금",    110, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("카드",    110, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("은행",    110, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("할인",    100, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("합계",    120, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("참고사항",180, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("전표",     50, true, DataGridViewContentAlignment.MiddleCenter),
        });
        // 정렬 비활성
        foreach (DataGridViewColumn col in dgv.Columns)
            col.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ── 하단 합계바: 5칸 (현금·카드·은행·할인·수금합) ────────
        var pnlSum = new Panel { Dock = DockStyle.Bottom, Height = 56,
                                 BackColor = Color.White };
        // sx moves right by each width: the cells start at 0, 130, 260, 390 and 510, for a bar 660
        // pixels wide.
        int sx = 0;
        AddSumCol(pnlSum, "현금",  txtSumCash, ref sx, 130);
        AddSumCol(pnlSum, "카드",  txtSumCard, ref sx, 130);
        AddSumCol(pnlSum, "은행",  txtSumBank, ref sx, 130);
        AddSumCol(pnlSum, "할인",  txtSumHal,  ref sx, 120);
        AddSumCol(pnlSum, "수금합", txtSumKum, ref sx, 150);

        // ── 상태바 ─────────────────────────────────────────────────
        var stBarLocal = CarFormHelper.MakeStatusBar(ref lblStatus);

        // ── 폼 Controls (Fill 먼저 추가) ──────────────────────────
        Controls.Add(dgv);
        // WinForms docks controls from the last added toward the first. The toolbar, added after
        // pnlTop, takes the very top, with pnlTop below it, and the grid, added first, fills what
        // remains.
        Controls.Add(pnlSum);   // Dock=Bottom
        Controls.Add(pnlTop);   // Dock=Top
        Controls.Add(tsMain);   // Dock=Top (툴바)
        Controls.Add(stBarLocal);

        // ── 이벤트 핸들러 ─────────────────────────────────────────
        btnSearch.Click     += btnSearch_Click;
        btnNew.Click        += btnNew_Click;
        btnSave.Click       += btnSave_Click;
        btnDelete.Click     += btnDelete_Click;
        btnPrint.Click      += btnPrint_Click;
        btnExcel.Click      += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click      += btnClose_Click;

        // The three date boxes share one handler, which tells them apart by sender.
        txtYY.KeyDown       += ymd_KeyDown;
        txtMM.KeyDown       += ymd_KeyDown;
        txtDD.KeyDown       += ymd_KeyDown;
        txtCustNm.KeyDown   += txtCustNm_KeyDown;
        btnPickCust.Click   += btnPickCust_Click;
        txtCash.KeyDown     += txtCash_KeyDown;
        // Leave recomputes the remaining balance when a box loses focus without Enter; the memo
        // box has no Leave handler.
        txtCash.Leave       += money_Leave;
        txtCard.KeyDown     += txtCard_KeyDown;
        txtCard.Leave       += money_Leave;
        txtBank.KeyDown     += txtBank_KeyDown;
        txtBank.Leave       += money_Leave;
        txtHalin.KeyDown    += txtHalin_KeyDown;
        txtHalin.Leave      += money_Leave;
        txtMemo.KeyDown     += txtMemo_KeyDown;
        // CellClick, not selection change, loads a row, so moving through rows with the keyboard
        // does not fill the entry boxes.
        dgv.CellClick       += dgv_CellClick;

        // 수금일 입력 보조
        DateInputFormatter.Attach(txtYY, txtMM, txtDD);

        ResumeLayout(false);
        PerformLayout();
    }

    // ── UI 헬퍼 ──────────────────────────────────────────────────
    private static readonly Font _lblFont = new Font("굴림", 9F,  FontStyle.Bold);
    /// <summary>
    /// Both fonts are static and shared by every instance of the form and by all the helper-built
    /// controls.
    /// </summary>
    private static readonly Font _tbFont  = new Font("굴림", 10F, FontStyle.Bold);

    // 헤더 라벨 (높이 22)
    private static void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        // Headers are always 22 pixels high. Callers pass y=1, which puts each header directly
        // above its box at y=23.
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    // 하단 합계바 세그먼트 (헤더28+텍스트28=56px, y=28 고정)
    private static void AddSumCol(Control parent, string text, TextBox tb, ref int x, int w)
    {
        // The label name is built from the caption text, so each of the five bar cells gets a
        // distinct name.
        var lbl = new Label
        {
            Name = "lblSumTotal" + text, Text = text, Font = _tbFont, AutoSize = false,
            ForeColor = Color.White,
            TextAlign  = ContentAlignment.MiddleCenter,
            BackColor  = Color.FromArgb(51, 68, 100),
            BorderStyle = BorderStyle.FixedSingle,
        };
        // Each cell stacks a 28-pixel label over a 28-pixel read-only text box, filling the
        // 56-pixel bar. Advancing x by ref is what places the next cell.
        lbl.SetBounds(x, 0, w, 28);
        parent.Controls.Add(lbl);

        tb.SetBounds(x, 28, w, 28);
        tb.Font        = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor   = Color.White;
        tb.ForeColor   = Color.Black;
        tb.TextAlign   = HorizontalAlignment.Right;
        tb.ReadOnly    = true;
        tb.TabStop     = false;
        parent.Controls.Add(tb);
        x += w;
    }

    // 입력 TextBox (높이 24)
    private static void StyleTb(TextBox tb, int x, int y, int w)
    {
        // Height is fixed at 24. StyleNum, StyleMoney and StyleSum all call this first, then
        // override alignment, colour or read-only.
        tb.SetBounds(x, y, w, 24);
        tb.Font        = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor   = Color.White;
    }
    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        StyleTb(tb, x, y, w);
        tb.TextAlign = HorizontalAlignment.Left;
    }
    private static void StyleMoney(TextBox tb, int x, int y, int w)
    {
        StyleTb(tb, x, y, w);
        tb.TextAlign = HorizontalAlignment.Right;
    }
    private static void StyleSum(TextBox tb, int x, int y, int w)
    {
        StyleMoney(tb, x, y, w);
        tb.BackColor = Color.FromArgb(255, 252, 225);
        tb.ReadOnly  = true;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            // components is disposed only when it is not null. base.Dispose runs in finally, so it
            // runs even if that call throws.
            if (disposing && components != null) components.Dispose();
        }
        finally { base.Dispose(disposing); }
    }

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    // 조회 결과 행
    private class GridRow
    {
        /// <summary>
        /// Nullable properties let NULL columns map without error. The callers then treat them as
        /// empty text or zero.
        /// </summary>
        public string? custcd { get; set; }
        public string? sangho { get; set; }
        public decimal? cash { get; set; }
        public decimal? card { get; set; }
        public decimal? bank { get; set; }
        public decimal? halin { get; set; }
        public decimal? kum { get; set; }
        public string? memo { get; set; }
        public int? junno { get; set; }
    }
}
