/*
 * Runs a WinForms screen that records one quantity per product, logistics center and month in
 * WJ310, and lists the saved rows. Load restores the window bounds, fills the month fields with
 * the current year and month, and fills the center combo. The user picks a product with a popup
 * and enters a quantity. Pressing Enter on the quantity writes the row straight to the database
 * through SaveStock and appends it to the grid. ProSearch rebuilds the grid from WJ310 joined to
 * WJ020, and clicking a grid row moves it back into the input fields for re-entry. Each database
 * call gets its own connection from DbHelper, and the center, month and business code form the key
 * for all WJ310 reads and writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen;

/// <summary>
/// 기초재고 등록 (frmDN3100) — WJ310. 물류센터 별 기초재고 관리.
/// 관리자(SaCD) 만 상품 전체 자료 삭제 가능.
/// </summary>
[DesignerGenerated()]
public class frmDN3100 : Form
{
    /// <summary>
    /// Registry path under HKEY_CURRENT_USER. SaveSettings and RestoreSettings keep the form
    /// position and size here.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN3100";
    /// <summary>
    /// Set only in Form_Shown, so Form_Resize ignores the resizes caused by RestoreSettings and by
    /// layout during Load.
    /// </summary>
    private bool _formShown;
    private System.ComponentModel.IContainer? components;

    private ToolStrip            tsMain;
    private ToolStripButton      btnSearch;
    private ToolStripButton      btnDelete;
    private ToolStripButton      btnPrint;
    private ToolStripButton      btnExcel;
    private ToolStripButton      btnPrintSetup;
    private ToolStripButton      btnClose;
    private Panel                pnlSearch;
    private TextBox              txtYY;
    private TextBox              txtMM;
    private Button               btnCal;
    private ComboBox             cboCenter;
    private TextBox              txtStJepum;
    private TextBox              txtStCd;
    private CheckBox             chkQtyOnly;
    private TextBox              txtJepum;
    private Label                lblJpCd;
    private TextBox              txtUnit;
    private TextBox              txtDanwi;
    private TextBox              txtEaQty;
    private Button               btnDeleteJp;
    private DataGridView         dgv;
    private StatusStrip          stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Field initializers run before the constructor body, so this flag is already set when
    /// InitializeComponent_Impl uses it to show or hide btnDeleteJp. It is true only when the
    /// trimmed, upper-cased SaCD equals the fixed code.
    /// </summary>
    private readonly bool _isAdmin =
        AppGlobals.SaCD.Trim().ToUpper() == "QUATAFEN";

    /// <summary>
    /// Builds the controls in code, then wires the form events. Load can rely on every control and
    /// on MinimumSize existing.
    /// </summary>
    public frmDN3100()
    {
        InitializeComponent();
        // InitializeComponent is empty, so every control, event hookup and layout value comes from
        // this call.
        InitializeComponent_Impl(); // InitializeComponent() 외 UI 구성
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null)
                components.Dispose();
        }
        finally { base.Dispose(disposing); }
    }

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    // ═════════════════════════════════════════════
    //  폼 이벤트
    // ═════════════════════════════════════════════

    private void Form_Load(object? sender, EventArgs e)
    {
        // Restores the bounds first, so the form shows at the saved size. Because _formShown is
        // still false, Form_Resize does not save the bounds again here.
        RestoreSettings();
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        LoadCenters();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        // From here on, Form_Resize may persist the bounds.
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // A minimized window reports a position and size that would restore badly, so the bounds
        // are saved only from a normal or maximized state. The tab key passed to RemoveMenuTab
        // matches the Tag set in InitializeComponent_Impl.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMDN3100");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Saves on every resize after the form is shown. The saved bounds then survive even if the
        // close path is skipped.
        if (_formShown && WindowState != FormWindowState.Minimized)
            SaveSettings();
    }

    /// <summary>
    /// KeyPreview is set to true, so the shortcuts work whichever child control has focus.
    /// Returning true marks the key as handled, and it goes no further.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            // F6 runs the same search as the toolbar button. It still stops early when no center
            // is selected or the month is invalid.
            case Keys.F6: ProSearch();                                     return true;
            // F9 and F10 pass the grid's current rows and the BuildCond header text to the shared
            // report helper.
            case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "기초재고등록", BuildCond()); return true;
            case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "기초재고등록", BuildCond()); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this);        return true;
            case Keys.Escape: Close();                                     return true;
        }
        // Every other key keeps its normal handling, including Enter in the text boxes, which
        // their KeyDown handlers catch.
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ═════════════════════════════════════════════
    //  물류센터 콤보
    // ═════════════════════════════════════════════

    private void LoadCenters()
    {
        try
        {
            using var cn   = DbHelper.GetMainConnection();
            // Loads only WJ010 rows with gubun_010='M', ordered by code. Dapper maps the aliased
            // columns onto the tuple fields by position.
            var       rows = cn.Query<(string code, string name)>(
                @"SELECT code_010 AS code, name_010 AS name FROM WJ010
                  WHERE gubun_010='M' ORDER BY code_010").AsList();
            cboCenter.Items.Clear();
            foreach (var r in rows)
                cboCenter.Items.Add(new CenterItem(
                    (r.code ?? "").Trim(), (r.name ?? "").Trim()));
            // The first center is selected by default. If the query returns nothing, the combo
            // stays empty, CenterCd returns "", and save and search both stop with a message.
            if (cboCenter.Items.Count > 0) cboCenter.SelectedIndex = 0;
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN3100.LoadCenters", ex); }
    }

    /// <summary>
    /// Returns the trimmed code of the selected CenterItem, or "" when nothing is selected.
    /// </summary>
    private string CenterCd() =>
        cboCenter.SelectedItem is CenterItem c ? c.Code : "";

    /// <summary>
    /// The picker writes the chosen year and month back into txtYY and txtMM. AcYmd later reads
    /// those fields.
    /// </summary>
    private void btnCal_Click(object? sender, EventArgs e) =>
        SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

    // ═════════════════════════════════════════════
    //  상품 단건 입력 (즉시 저장)
    // ═════════════════════════════════════════════

    /// <summary>조회상품: Enter → 팝업 검색. Enter (빈칸) → 조회상품 해제 후 조회.</summary>
    private void txtStJepum_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        // Suppressing the key press stops the Enter from reaching the text box, so no beep or
        // stray character is added.
        e.SuppressKeyPress = true;

        // An empty filter box clears the stored filter code and searches every product for the
        // center and month. Focus then moves to the entry field.
        if (string.IsNullOrEmpty(txtStJepum.Text.Trim()))
        {
            txtStCd.Text = "";
            ProSearch();
            txtJepum.Focus();
            return;
        }

        // The popup starts from the typed text. Only a selection sets txtStCd, and ProSearch
        // filters on that code, not on the typed name.
        var sel = JepumSearchHelper.Search(txtStJepum.Text, "", "", "", "", "", this);
        if (sel != null)
        {
            txtStCd.Text = sel.JpCd;
            txtStJepum.Text = sel.JpNm;
            ProSearch();
            txtJepum.Focus();
        }
        else
        {
            // Cancelling the popup clears the filter code and leaves the text selected, so the
            // user can retype it.
            txtStCd.Text = "";
            txtStJepum.Focus();
            txtStJepum.SelectAll();
        }
    }

    /// <summary>Enter 입력 → 상품코드/명 팝업 검색 선택.</summary>
    private void txtJepum_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;

        e.SuppressKeyPress = true;

        // Enter on an empty product box does nothing except keep the focus there.
        if (string.IsNullOrEmpty(txtJepum.Text.Trim()))
        {
            txtJepum.Focus();
            return;
        }

        // A selection fills the code label and the read-only spec and unit boxes. Focus then jumps
        // to the quantity, with its text selected for overwriting.
        var sel = JepumSearchHelper.Search(txtJepum.Text, "", "", "", "", "", this);
        if (sel != null)
        {
            lblJpCd.Text    = sel.JpCd;
            txtJepum.Text   = sel.JpNm;
            txtUnit.Text    = sel.Unit;
            txtDanwi.Text   = sel.Danwi;
            txtEaQty.Focus();
            txtEaQty.SelectAll();
        }
        else
        {
            txtJepum.Focus();
            txtJepum.SelectAll();
        }
    }

    /// <summary>수량 Enter → 즉시 WJ310 저장 → 결과 리스트 추가.</summary>
    private void txtEaQty_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // Enter on the quantity is the only way a row is saved; the form has no separate save
        // button.
        SaveCurrentEntry();
    }

    /// <summary>현재 입력 건을 WJ310 에 저장하고 결과 리스트에 추가한다.</summary>
    private void SaveCurrentEntry()
    {
        // The product code comes from lblJpCd, which is filled only by the popup or a grid click.
        // Typing a product name alone does not set it.
        var jpcd   = lblJpCd.Text.Trim();
        var center = CenterCd();
        if (string.IsNullOrEmpty(center))
        {
            MessageBox.Show("물류센터를 선택하세요.", Text);
            cboCenter.Focus();
            return;
        }
        if (string.IsNullOrEmpty(jpcd))
        {
            MessageBox.Show("상품을 입력하세요.", Text);
            txtJepum.Focus();
            return;
        }

        // AcYmd shows its own warning and moves the focus to the year, so a null result just ends
        // the save.
        var acYmd = AcYmd();
        if (acYmd is null) return;

        // An empty or unparsable quantity becomes 0, and 0 is saved, not rejected.
        var qty = ParseNum(txtEaQty.Text);

        try
        {
            Cursor = Cursors.WaitCursor;
            using var cn = DbHelper.GetMainConnection();
            // SaveStock either updates the existing row for this key or inserts a new one. A
            // product saved twice for the same key therefore keeps only the latest quantity.
            SaveStock(cn, acYmd, center, jpcd, qty);

            // 결과 리스트에 추가
            dgv.Rows.Add(jpcd, txtJepum.Text.Trim(), txtUnit.Text.Trim(),
                         txtDanwi.Text.Trim(), qty.ToString("#,##0.##"));
            // The grid row and the status text use the same "#,##0.##" format, so 1234.5 shows as
            // "1,234.5".
            lblStatus.Text = $"  저장 — {jpcd} {txtJepum.Text.Trim()}  수량 {qty:#,##0.##}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN3100.SaveCurrentEntry", ex);
            MessageBox.Show($"저장 오류: {ex.Message}", Text);
        }
        finally { Cursor = Cursors.Default; }

        // 입력 칸 초기화, 상품 코드 입력 대기
        txtJepum.Text  = "";
        // These resets run after the try block, so the input row is cleared even when the save
        // failed and its message was shown.
        lblJpCd.Text   = "";
        txtUnit.Text   = "";
        txtDanwi.Text  = "";
        txtEaQty.Text  = "";
        txtJepum.Focus();
    }

    /// <summary>WJ310 기초재고 저장 — 없으면 INSERT, 있으면 UPDATE.</summary>
    private static void SaveStock(SqlConnection cn, string ymd, string center,
                                  string jpcd, decimal qty)
    {
        // Updates first. The WHERE clause keys on business code, month key, center and product.
        // eaibgo_310 gets the quantity, and every other box and ea column is reset to 0.
        // sys_update gets the server time through CONVERT style 20, text of the form yyyy-mm-dd
        // hh:mi:ss.
        int affected = cn.Execute(
            @"UPDATE WJ310 SET boxibgo_310=0, eaibgo_310=@Q, boxsale_310=0, easale_310=0,
                boxibbp_310=0, eaibbp_310=0, boxslbp_310=0, easlbp_310=0,
                sys_delete=@U, sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)
              WHERE saup_310=@SAUP AND ymd_310=@Y AND center_310=@CT AND jpcd_310=@J",
            new { Q = qty, U = AppGlobals.SaCD, SAUP = AppGlobals.SaupCd,
                  Y = ymd, CT = center, J = jpcd });

        // Execute returns the number of rows changed. Zero means no row matched the key, so a new
        // row is inserted with the same values.
        if (affected <= 0)
        {
            // The insert fills the same key, sets eaibgo_310 to the quantity and the other seven
            // quantity columns to 0, and stamps the three system time columns with one server
            // timestamp.
            cn.Execute(
                @"INSERT INTO WJ310 (saup_310,ymd_310,center_310,jpcd_310,
                    boxibgo_310,boxsale_310,boxibbp_310,boxslbp_310,
                    eaibgo_310,easale_310,eaibbp_310,easlbp_310,
                    sys_user,sys_insert,sys_update,sys_delete)
                  VALUES (@SAUP,@Y,@CT,@J,
                    0,0,0,0,
                    @Q,0,0,0,
                    @U,
                    CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),
                    CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),
                    CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))",
                new { SAUP = AppGlobals.SaupCd, Y = ymd, CT = center, J = jpcd,
                      Q = qty, U = AppGlobals.SaCD });
        }
    }

    // ═════════════════════════════════════════════
    //  조회
    // ═════════════════════════════════════════════

    private void ProSearch()
    {
        var center = CenterCd();
        if (string.IsNullOrEmpty(center))
        {
            MessageBox.Show("물류센터 입력 후 조회하세요.", Text);
            cboCenter.Focus();
            return;
        }

        var acYmd = AcYmd();
        if (acYmd is null) return;

        // When the filter text box is empty, the stored filter code is cleared, so a stale code
        // cannot narrow the search.
        if (string.IsNullOrEmpty(txtStJepum.Text.Trim() == "" ? "" : txtStJepum.Text.Trim()))
            txtStCd.Text = "";

        // A non-empty code adds an exact match on jpcd_310. An empty code leaves the product
        // filter out.
        var stJpCd = txtStCd.Text.Trim();

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            const string sql =
                @"SELECT s.jpcd_310 AS jpcd, p.jpnm_020 AS jpnm, p.unit_020 AS unit, p.danwi_020 AS danwi,
                      s.eaibgo_310 AS qty
                  FROM WJ310 s INNER JOIN WJ020 p ON p.jpcd_020 = s.jpcd_310
                  WHERE s.saup_310=@SAUP AND s.ymd_310=@Y AND s.center_310=@CT ";
            // The WHERE clause is built by adding fixed fragments. The user values all travel as
            // parameters.
            var sqlAll = sql;
            if (stJpCd.Length > 0) sqlAll += " AND s.jpcd_310 = @JP ";
            // With the checkbox ticked, rows whose eaibgo_310 is exactly 0 are left out.
            if (chkQtyOnly.Checked) sqlAll += " AND s.eaibgo_310<>0 ";
            sqlAll += " ORDER BY p.jpnm_020 ASC";

            using var cn = DbHelper.GetMainConnection();
            // JP is always passed; when the product clause is absent, the query ignores it.
            // StockRow properties receive the columns through the matching aliases.
            var rows = cn.Query<StockRow>(sqlAll,
                new { SAUP = AppGlobals.SaupCd, Y = acYmd, CT = center, JP = stJpCd }).AsList();
            foreach (var r in rows)
                dgv.Rows.Add((r.jpcd ?? "").Trim(), (r.jpnm ?? "").Trim(),
                    (r.unit ?? "").Trim(), (r.danwi ?? "").Trim(),
                    (r.qty ?? 0).ToString("#,##0.##"));

            // AllowUserToAddRows is false, so Rows.Count equals the number of rows returned, with
            // no blank new row.
            lblStatus.Text = $"  조회 완료 — {acYmd} / {center}   {dgv.Rows.Count}건";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN3100.ProSearch", ex);
            MessageBox.Show($"조회 오류: {ex.Message}", Text);
        }
        finally
        {
            // In finally, so the grid layout resumes and the cursor resets even when the query
            // throws.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>결과 행 클릭 → 입력 영역으로 되돌림.</summary>
    private void dgv_CellClick(object? sender, DataGridViewCellEventArgs e)
    {
        // A click on the column header has RowIndex -1 and is ignored.
        if (e.RowIndex < 0) return;
        var r = dgv.Rows[e.RowIndex];
        lblJpCd.Text  = (r.Cells[0].Value ?? "").ToString()!.Trim();
        txtJepum.Text = (r.Cells[1].Value ?? "").ToString()!.Trim();
        txtUnit.Text  = (r.Cells[2].Value ?? "").ToString()!.Trim();
        txtDanwi.Text = (r.Cells[3].Value ?? "").ToString()!.Trim();
        // The formatted grid text, such as "1,234.5", goes back through ParseNum, which strips the
        // commas and then reformats it for the input box.
        txtEaQty.Text = ParseNum(r.Cells[4].Value).ToString("#,##0.##");
        // The row leaves the grid but stays in WJ310. Pressing Enter on the quantity saves it
        // again and appends it at the end of the grid.
        dgv.Rows.RemoveAt(e.RowIndex);
        txtJepum.Focus();
    }

    // ═════════════════════════════════════════════
    //  삭제 (개별 행)
    // ═════════════════════════════════════════════

    private void ProDelete()
    {
        // Deletes the row for the product now in the input fields, not a grid selection. AcYmd
        // runs before the center and product check, so an invalid month warns first.
        var jpcd   = lblJpCd.Text.Trim();
        var center = CenterCd();
        var acYmd  = AcYmd();
        if (acYmd is null) return;

        if (string.IsNullOrEmpty(center) || string.IsNullOrEmpty(jpcd))
        {
            MessageBox.Show("센터와 상품을 확인하세요.", Text);
            return;
        }

        // The WJ310 row is deleted only when the user answers Yes.
        if (DeleteConfirm.Show($"{jpcd} 기초재고를 삭제하시겠습니까?", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            return;

        try
        {
            Cursor = Cursors.WaitCursor;
            using var cn = DbHelper.GetMainConnection();
            // Deletes the one WJ310 row for the full key. A missing row raises no error, and the
            // grid is not refreshed here.
            cn.Execute(
                @"DELETE FROM WJ310 WHERE saup_310=@SAUP AND ymd_310=@Y AND center_310=@CT AND jpcd_310=@J",
                new { SAUP = AppGlobals.SaupCd, Y = acYmd, CT = center, J = jpcd });
            lblStatus.Text = "  삭제 — " + jpcd;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN3100.ProDelete", ex);
            MessageBox.Show($"삭제 오류: {ex.Message}", Text);
        }
        finally { Cursor = Cursors.Default; }
    }

    // ═════════════════════════════════════════════
    //  상품전체삭제 (관리자 전용)
    // ═════════════════════════════════════════════

    private void btnDeleteJp_Click(object? sender, EventArgs e)
    {
        // The button is hidden for other users, and this check also stops the handler for them.
        if (!_isAdmin) return;
        var jpcd = lblJpCd.Text.Trim();
        if (string.IsNullOrEmpty(jpcd))
        {
            MessageBox.Show("삭제할 상품을 입력하세요.", Text);
            return;
        }

        // The prompt warns that every table tied to the product code will be cleared.
        if (DeleteConfirm.Show(
                $"{jpcd} 상품코드는 모든 자료(상품/매입/매출/이동/재고)가 삭제됩니다. 삭제하겠습니까?",
                "삭제확인", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            return;

        try
        {
            Cursor = Cursors.WaitCursor;
            using var cn = DbHelper.GetMainConnection();
            // 상품마스터 + 관련 거래/재고 삭제
            cn.Execute("DELETE FROM WJ020 WHERE RTRIM(jpcd_020)=@J", new { J = jpcd });
            // The product code is compared against RTRIM of each table's column, so padded stored
            // codes still match. No business, center or month filter applies, so every WJ310 row
            // for the product goes. The statements run one by one with no enclosing transaction;
            // if one throws, those before it stay done and the rest are skipped.
            cn.Execute("DELETE FROM WJ110 WHERE RTRIM(jpcd_110)=@J", new { J = jpcd });
            cn.Execute("DELETE FROM WJ120 WHERE RTRIM(jpcd_120)=@J", new { J = jpcd });
            cn.Execute("DELETE FROM WJ160 WHERE RTRIM(jpcd_160)=@J", new { J = jpcd });
            cn.Execute("DELETE FROM WJ310 WHERE RTRIM(jpcd_310)=@J", new { J = jpcd });
            MessageBox.Show("정상적으로 삭제되었습니다.", Text);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN3100.DeleteJp", ex);
            MessageBox.Show($"삭제 오류: {ex.Message}", Text);
        }
        finally { Cursor = Cursors.Default; }
    }

    // ═════════════════════════════════════════════
    //  공통 유틸
    // ═════════════════════════════════════════════

    private string? AcYmd()
    {
        // Conversion.Val reads the leading number and ignores trailing text, and empty text gives
        // 0. Math.Round converts the double to an int before the checks.
        var yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        var mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        // Any year below 1900 fails, including an empty year box. So does any month outside 1 to
        // 12.
        if (yy < 1900 || mm < 1 || mm > 12)
        {
            MessageBox.Show("기초년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus();
            return null;
        }
        // Builds the month key from four digits of year, two of month and a fixed "00" day part.
        // Month text "3" therefore becomes "03" followed by "00".
        return $"{yy:0000}{mm:00}00";
    }

    /// <summary>
    /// Commas are removed before parsing, so "1,234.567" parses as 1234.567 and is rounded to
    /// 1234.57. Null or unparsable input returns 0.
    /// </summary>
    private static decimal ParseNum(object? v) =>
        decimal.TryParse((v?.ToString() ?? "").Replace(",", "").Trim(), out var n)
            ? Math.Round(n, 2) : 0m;

    /// <summary>
    /// Header text for printing and Excel export. It shows the raw year and month text and the
    /// center code.
    /// </summary>
    private string BuildCond() =>
        $"기초월 : {txtYY.Text}-{txtMM.Text}   센터 : {CenterCd()}";

    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    private void btnDelete_Click(object? sender, EventArgs e) => ProDelete();
    private void btnPrint_Click(object? sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "기초재고등록", BuildCond());
    private void btnExcel_Click(object? sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "기초재고등록", BuildCond());
    private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, EventArgs e) => Close();

    // ═════════════════════════════════════════════
    //  위치/크기 저장/복원 (HKCU)
    // ═════════════════════════════════════════════

    private void SaveSettings()
    {
        // CreateSubKey opens the key or creates it if missing. Any registry error is swallowed, so
        // saving the bounds never interrupts the form.
        try
        {
            using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            rk?.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            rk?.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            rk?.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            rk?.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            // When no settings were saved yet, the bounds set in InitializeComponent_Impl stay.
            using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (rk is null) return;
            // A missing value falls back to 50, 50, 1000 or 680. Width and height are raised to
            // MinimumSize, which is already 880 by 560 because the constructor set it before Load,
            // so the form never restores smaller than that.
            SetBounds(
                Conversions.ToInteger(rk.GetValue("FORM_LEFT", 50)),
                Conversions.ToInteger(rk.GetValue("FORM_TOP", 50)),
                Math.Max(Conversions.ToInteger(rk.GetValue("FORM_WIDTH", 1000)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 680)), MinimumSize.Height));
        }
        catch { }
    }

    // ═════════════════════════════════════════════
    //  UI 구성 (Designer 대신 코드)
    // ═════════════════════════════════════════════

    private void InitializeComponent_Impl()
    {
        // Every control is created before any event is wired, so the handlers below attach to live
        // instances.
        tsMain        = new ToolStrip();
        btnSearch     = new ToolStripButton();
        btnDelete     = new ToolStripButton();
        btnPrint      = new ToolStripButton();
        btnExcel      = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose      = new ToolStripButton();

        pnlSearch   = new Panel();
        txtYY       = new TextBox();
        txtMM       = new TextBox();
        btnCal      = new Button();
        cboCenter   = new ComboBox();
        txtStJepum  = new TextBox();
        txtStCd     = new TextBox();
        chkQtyOnly  = new CheckBox();
        txtJepum    = new TextBox();
        lblJpCd     = new Label();
        txtUnit     = new TextBox();
        txtDanwi    = new TextBox();
        txtEaQty    = new TextBox();
        btnDeleteJp = new Button();

        dgv      = new DataGridView();
        stBar    = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // 이벤트 연결
        btnSearch.Click     += btnSearch_Click;
        // All handlers are connected in this one place, and none are connected through the
        // designer.
        btnDelete.Click     += btnDelete_Click;
        btnPrint.Click      += btnPrint_Click;
        btnExcel.Click      += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click      += btnClose_Click;
        btnCal.Click        += btnCal_Click;
        txtStJepum.KeyDown  += txtStJepum_KeyDown;
        txtJepum.KeyDown    += txtJepum_KeyDown;
        txtEaQty.KeyDown    += txtEaQty_KeyDown;
        btnDeleteJp.Click   += btnDeleteJp_Click;
        dgv.CellClick       += dgv_CellClick;

        // Layout is suspended while the controls are sized and added, then resumed once at the
        // end.
        SuspendLayout();

        // FORM
        Text                 = "기초재고등록";
        Tag                  = "FRMDN3100";
        BackColor            = Color.FromArgb(240, 242, 248);
        // With scaling off, the fixed pixel positions below are used as written, whatever the DPI.
        AutoScaleMode        = AutoScaleMode.None;
        MinimumSize          = new Size(880, 560);
        // Needed for the F-key and Escape shortcuts in ProcessCmdKey.
        KeyPreview           = true;
        Size                 = new Size(1000, 680);

        // ToolStrip
        tsMain.BackColor     = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle     = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer      = new DarkRenderer();

        // Each button gets a 20x20 letter icon drawn by Ic. The Excel and Close buttons both use
        // "X" and differ only in color.
        SetTsBtn(btnSearch,      "조회(F6)",    Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnDelete,      "삭제",        Ic("D"), Color.FromArgb(150, 60, 30));
        SetTsBtn(btnPrint,       "인쇄(F9)",    Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,       "엑셀(F10)",   Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup,  "설정(F12)",   Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose,       "종료(ESC)",   Ic("X"), Color.FromArgb(140, 30, 30));

        tsMain.Items.AddRange(new ToolStripItem[]
            { btnSearch, btnDelete, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

        // pnlSearch
        pnlSearch.Dock       = DockStyle.Top;
        pnlSearch.BackColor  = SaleReportHelper.PanelBg;
        pnlSearch.Height     = 97;

        // Row 1 : 기초년월 | 센터 | 상품
        AddHdr(pnlSearch, "기초년월", x: 2, y: 1, w: 118);
        // The year and month boxes share the header label. StyleNum right-aligns them, and the two
        // lines below switch them to centered.
        StyleNum(txtYY, x: 2, w: 48, y: 23);
        StyleNum(txtMM, x: 50, w: 34, y: 23);
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        btnCal.SetBounds(84, 23, 36, 24); btnCal.Text = "📅";
        btnCal.Font = new Font("Segoe UI Symbol", 10f);
        btnCal.FlatStyle = FlatStyle.Flat; btnCal.FlatAppearance.BorderSize = 0;
        btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White;
        btnCal.Cursor    = Cursors.Hand; btnCal.TabStop = false;

        AddHdr(pnlSearch, "센터", x: 120, y: 1, w: 150);
        cboCenter.SetBounds(120, 23, 150, 24);
        cboCenter.DropDownStyle = ComboBoxStyle.DropDownList;
        cboCenter.Font   = _tbFont;

        AddHdr(pnlSearch, "조회상품", x: 270, y: 1, w: 300);
        StyleTxt(txtStJepum, x: 270, w: 220, y: 23);
        txtStJepum.ImeMode = ImeMode.Hangul;
        StyleTxt(txtStCd, x: 490, w: 80, y: 23);
        // The filter code box is read-only, so it can change only through the popup or the
        // clearing logic in the KeyDown handler and ProSearch.
        LockBox(txtStCd);
        chkQtyOnly.SetBounds(580, 24, 90, 22); chkQtyOnly.Text = "수량있음";
        chkQtyOnly.Font = _lblFont; chkQtyOnly.ForeColor = Color.FromArgb(50, 60, 80);

        // Row 2 : 상품 | 규격 | 단위 | 기초수량
        AddHdr(pnlSearch, "상품",   x: 2, y: 49, w: 300);
        StyleTxt(txtJepum, x: 2, w: 220, y: 71);
        txtJepum.ImeMode = ImeMode.Hangul;
        lblJpCd.SetBounds(222, 71, 80, 24);
        lblJpCd.BorderStyle = BorderStyle.FixedSingle;
        lblJpCd.TextAlign   = ContentAlignment.MiddleCenter;
        lblJpCd.BackColor   = Color.FromArgb(245, 247, 252);
        lblJpCd.Font        = _tbFont;

        AddHdr(pnlSearch, "규격",   x: 302, y: 49, w: 150);
        StyleTxt(txtUnit,  x: 302, w: 150, y: 71);
        LockBox(txtUnit);

        AddHdr(pnlSearch, "단위",   x: 452, y: 49, w: 70);
        StyleTxt(txtDanwi, x: 452, w: 70, y: 71);
        LockBox(txtDanwi);
        txtDanwi.TextAlign = HorizontalAlignment.Center;

        AddHdr(pnlSearch, "기초수량", x: 522, y: 49, w: 100);
        StyleNum(txtEaQty, x: 522, w: 100, y: 71);

        btnDeleteJp.SetBounds(632, 71, 110, 24); btnDeleteJp.Text = "상품전체삭제";
        btnDeleteJp.FlatStyle = FlatStyle.Flat; btnDeleteJp.FlatAppearance.BorderSize = 0;
        btnDeleteJp.BackColor = Color.FromArgb(140, 30, 30); btnDeleteJp.ForeColor = Color.White;
        // The whole-product delete button is shown only when _isAdmin is set.
        btnDeleteJp.Font = _lblFont; btnDeleteJp.Visible = _isAdmin; btnDeleteJp.TabStop = false;

        pnlSearch.Controls.AddRange(new Control[]
        {
            txtYY, txtMM, btnCal, cboCenter,
            txtStJepum, txtStCd, chkQtyOnly,
            txtJepum, lblJpCd, txtUnit, txtDanwi, txtEaQty,
            btnDeleteJp
        });

        // dgv
        ConfigGrid(dgv, 24);
        // Column order matters: dgv_CellClick and SaveCurrentEntry rely on the code, name, spec,
        // unit and quantity being in cells 0 through 4.
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("품번",  120, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("품명",  360, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격",  160, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위",   90, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("수량",  110, ContentAlignment.MiddleRight));

        // StatusStrip
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docking is laid out from the last added control back to the first. The status strip and
        // toolbar claim their edges first, then the panel, and the Fill grid, added first, takes
        // what is left.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // Attached after both boxes exist. Its behavior lives in the shared helper.
        DateInputFormatter.Attach(txtYY, txtMM);

        ResumeLayout(false);
        PerformLayout();
    }

    // ── UI 헬퍼 ──────────────────────────────────────────────

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var l = new Label
        {
            Text = text, Font = _lblFont,
            AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        // Unlike AddHdr, the width is the measured text width plus 14 pixels of padding, and the
        // height is fixed at 20.
        l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(l);
    }

    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var l = new Label
        {
            Text = text, Font = _lblFont,
            AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        // Header labels take the caller's width, so each one spans the controls in its column. For
        // example, the 118-pixel month header covers the year, month and calendar button.
        l.SetBounds(x, y, w, 22);
        parent.Controls.Add(l);
    }

    /// <summary>
    /// Sets the numeric field style: fixed height 24, bold font, single border and right-aligned
    /// text. y defaults to 6 when not given.
    /// </summary>
    private static void StyleNum(TextBox tb, int x, int w, int y = 6)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor   = Color.White;
        tb.TextAlign   = HorizontalAlignment.Right;
    }

    private static void StyleTxt(TextBox tb, int x, int w, int y = 6)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor   = Color.White;
    }

    /// <summary>
    /// Makes the box display-only: read-only, skipped by Tab, and tinted to match the code label.
    /// </summary>
    private static void LockBox(TextBox tb)
    {
        tb.ReadOnly  = true;
        tb.TabStop   = false;
        tb.BackColor = Color.FromArgb(245, 247, 252);
    }

    /// <summary>
    /// Sets up the grid for display only. Edits happen in the input row, not in the cells.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor       = Color.White;
        g.BorderStyle           = BorderStyle.None;
        g.RowHeadersVisible     = false;
        // With no new row, Rows.Count stays equal to the saved rows, and a click cannot land on an
        // empty placeholder row.
        g.AllowUserToAddRows    = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode         = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect           = false;
        g.ReadOnly              = true;
        g.Font                  = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor             = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode   = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight   = 28;
        g.RowTemplate.Height    = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
    }

    /// <summary>
    /// Shared static fonts, created once and used by every label and text box of this form type.
    /// </summary>
    private static readonly Font _lblFont = new Font("굴림", 9f,  FontStyle.Bold);
    private static readonly Font _tbFont  = new Font("굴림", 10f, FontStyle.Bold);

    // ── 작은 DTO ─────────────────────────────────────────────

    private sealed class StockRow
    {
        /// <summary>
        /// Property names match the SQL aliases in ProSearch, which is how Dapper fills them. A
        /// null qty is shown as 0.
        /// </summary>
        public string? jpcd  { get; set; }
        public string? jpnm  { get; set; }
        public string? unit  { get; set; }
        public string? danwi { get; set; }
        public decimal? qty  { get; set; }
    }

    private sealed class CenterItem
    {
        /// <summary>
        /// Code is what CenterCd returns for the queries. Name is only for display.
        /// </summary>
        public readonly string Code;
        public readonly string Name;
        public CenterItem(string c, string n) { Code = c; Name = n; }
        /// <summary>
        /// The combo shows this text for each item, as the code, then a space, then the name.
        /// </summary>
        public override string ToString() => Code + " " + Name;
    }

    // ── 다크 TOOLSTRIP RENDERER ──────────────────────────────

    private sealed class DarkRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// The custom color table gives the professional renderer the toolbar colors.
        /// </summary>
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private sealed class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// Begin, middle and end share one color, so the gradient renders as a solid fill that
        /// matches the status strip.
        /// </summary>
        public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle  => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd     => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder          => Color.FromArgb(51, 68, 100);
    }

    // ── 그리드 컬럼 생성 ──────────────────────────────────────

    private DataGridViewTextBoxColumn NewCol(string text, int width,
                                              ContentAlignment align)
    {
        // Converts a ContentAlignment value to the grid's alignment enum. Any value other than the
        // three middle ones falls back to MiddleLeft.
        var contentAlign = align switch
        {
            ContentAlignment.MiddleLeft   => DataGridViewContentAlignment.MiddleLeft,
            ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            _                            => DataGridViewContentAlignment.MiddleLeft
        };
        // Sorting is off, so grid order stays the ORDER BY from ProSearch followed by rows
        // appended by saves.
        return new DataGridViewTextBoxColumn
        {
            HeaderText   = text, Width = width,
            SortMode     = DataGridViewColumnSortMode.NotSortable,
            DefaultCellStyle = new DataGridViewCellStyle
                { Alignment = contentAlign, ForeColor = Color.Black },
        };
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        // A fixed 104x32 size, with AutoSize off, keeps every toolbar button the same width
        // whatever the label length.
        b.Text = txt; b.AutoSize = false; b.Size = new Size(104, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    private static Image Ic(string letter)
    {
        // The bitmap is returned to the caller and becomes the button image. Only the Graphics,
        // font and format objects are disposed here.
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat
            { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        // Draws the letter in white, centered both ways in the 20x20 square, to suit the dark
        // button backgrounds.
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }
}
