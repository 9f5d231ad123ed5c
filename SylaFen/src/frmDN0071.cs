/*
 * Lets a user keep special box and unit prices per supplier for items. They are stored in one
 * table whose name and column suffix come from virtual properties, so a derived screen can point
 * the same logic at another table. A supplier code drives everything: ProSearch loads that
 * supplier's rows into the grid, the item entry line appends rows with default prices from the
 * item master, and ProSave writes each row back as an update, insert or delete depending on its
 * prices. Grid cells are read by position throughout, with column 1 the item code and columns 5
 * and 6 the box and unit prices. The supplier code and name boxes clear and refill each other
 * through their TextChanged and Leave handlers, so the order in which the code writes them
 * matters.
 */
namespace SylaFen;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using SylaFen;
using ClosedXML.Excel;
using Microsoft.VisualBasic.CompilerServices;

/// <summary>frmDN0071 - 특별단가등록</summary>
/// <remarks>
/// 특별단가 계열 화면의 공통 베이스. 테이블/컬럼 suffix 는 protected virtual
/// 로 분리해 두었습니다 (TableName / TableSuffix).
/// </remarks>
[DesignerGenerated()]
public class frmDN0071 : Form
{
    #region 상속 override 가능 포인트

    /// <summary>대상 테이블명.</summary>
    protected virtual string TableName => "WJ071";

    /// <summary>대상 테이블의 컬럼 suffix.</summary>
    protected virtual string TableSuffix => "071";

    /// <summary>조회/저장/삭제에서 WHERE saup_... 조건을 붙여야 하는지 여부.</summary>
    protected virtual bool HasSaupKey => true;

    /// <summary>프로그램 식별자 (MENU021 권한 등에 사용).</summary>
    protected virtual string ProgId => "frmDN0071";

    /// <summary>레지스트리 저장 경로. 상속 시 override.</summary>
    protected virtual string RegRoot { get { return @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0071"; } }

    #endregion

    #region 상태

    /// <summary>
    /// Stays false until the Shown event, so the Resize events raised while the form is built and
    /// while RestoreSettings applies saved bounds do not write settings back to the registry.
    /// </summary>
    private bool _formShown;

    /// <summary>신규거래처 그룹(다른 거래처로 복사) 사용 계정 여부.</summary>
    private bool _isQuatafen;
    private bool _syncing; // 패널 ↔ 그리드 동기화 중 이벤트 재진입 방지

    #endregion

    #region 컨트롤

    private IContainer components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnSave;
    private ToolStripButton btnDelete;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtCustCd;
    private TextBox txtCustNm;
    private Button btnPickCust;
    private RadioButton optSortCode;
    private RadioButton optSortName;
    private TextBox txtNewCd;
    private TextBox txtNewNm;
    private Button btnPickNewCust;
    private Button btnCopyToNew;
    private Button btnClearAll;
    private Label lblJPCD;
    private TextBox txtJEPUM;
    private TextBox txtUNIT;
    private TextBox txtDANWI;
    private TextBox txtBOXGA;
    private TextBox txtEAGA;
    private ComboBox cboDANGB;
    private Button btnAddRow;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    #endregion

    #region 생성자

    /// <summary>
    /// The handlers are attached before the controls exist, but they only run once the form loads,
    /// shows, resizes or closes, and by then InitializeComponent_Impl has created every control.
    /// </summary>
    public frmDN0071() : base()
    {
        this.Load += new EventHandler(this.frmDN0071_Load);
        this.Shown += new EventHandler(this.frmDN0071_Shown);
        this.FormClosed += new FormClosedEventHandler(this.frmDN0071_FormClosed);
        this.Resize += new EventHandler(this.frmDN0071_Resize);
        // InitializeComponent is empty; the whole layout and all control event wiring come from
        // the virtual InitializeComponent_Impl, which a derived screen can replace.
        InitializeComponent();
        InitializeComponent_Impl();
    }

    private void frmDN0071_Load(object sender, EventArgs e)
    {
        // 지정 로그인만 신규거래처 복사 그룹 사용.
        string em = (AppGlobals.EmpCd ?? "").Trim().ToUpper();
        // EmpCd is trimmed and upper-cased first, so the two accepted login codes match regardless
        // of case or surrounding spaces; a null EmpCd becomes an empty string and gives false.
        _isQuatafen = (em == "QUATAFEN" || em == "1000");

        // Order matters: permissions set button visibility from MENU021, then saved bounds are
        // applied, and only after _isQuatafen is known can the copy controls be shown or hidden.
        ApplyMenuPermission();
        RestoreSettings();
        ApplyQuatafenNewCustVisibility();
    }

    /// <summary>신규거래처 복사는 지정 계정만 사용. 그 외엔 숨김.</summary>
    private void ApplyQuatafenNewCustVisibility()
    {
        // Toggles the copy target's name and code boxes, its picker and the copy button together.
        // The header label has no field, so the loop below finds it by the Tag value it gets in
        // InitializeComponent_Impl.
        foreach (Control c in new Control[] { txtNewNm, txtNewCd, btnPickNewCust, btnCopyToNew })
            c.Visible = _isQuatafen;
        // "신규거래처" 라벨(상단)도 숨김.
        foreach (Control c in pnlSearch.Controls)
            if (c.Tag != null && c.Tag.ToString() == "NEWCUST_LBL") c.Visible = _isQuatafen;
    }

    private void frmDN0071_Shown(object sender, EventArgs e)
    {
        // From here on, every Resize saves the settings.
        _formShown = true;
        txtCustCd.Focus();
    }

    private void frmDN0071_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A minimized form has no useful bounds, so nothing is saved in that state and the values
        // last written by Resize stay in the registry.
        if (this.WindowState != FormWindowState.Minimized)
            SaveAllSettings();
        // The tab key is the upper-cased ProgId, the same value placed in this form's Tag during
        // layout.
        if (this.MdiParent is frmMain main) main.RemoveMenuTab(ProgId.ToUpperInvariant());
    }

    private void frmDN0071_Resize(object sender, EventArgs e)
    {
        // Nothing is saved before Shown or while minimized; otherwise each resize step rewrites
        // all settings, including every column width.
        if (!_formShown) return;
        if (this.WindowState == FormWindowState.Minimized) return;
        SaveAllSettings();
    }

    /// <inheritdoc />
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Each function key mirrors a toolbar button and fires only while that button is visible
        // and enabled, so a button hidden by ApplyMenuPermission also loses its shortcut; F12 and
        // Escape always act.
        switch (keyData)
        {
            case Keys.F6:   if (btnSearch.Visible && btnSearch.Enabled) { ProSearch(); return true; } break;
            // F8 asks the same Yes/No question as btnSave_Click and returns true even when the
            // answer is No, so the key is consumed either way.
            case Keys.F8:   if (btnSave.Visible && btnSave.Enabled) { if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave(); return true; } break;
            case Keys.F11:  if (btnDelete.Visible && btnDelete.Enabled) { ProDeleteRow(); return true; } break;
            case Keys.F9:   if (btnPrint.Visible && btnPrint.Enabled) { GridReportHelper.PrintGrid(this, dgv, this.Text, BuildReportCondition()); return true; } break;
            case Keys.F10:  if (btnExcel.Visible && btnExcel.Enabled) { GridReportHelper.ExcelExport(this, dgv, this.Text, BuildReportCondition()); return true; } break;
            case Keys.F12:  AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: this.Close(); return true;
        }
        // Keys not handled above, or whose button is hidden or disabled, fall through to normal
        // processing.
        return base.ProcessCmdKey(ref msg, keyData);
    }

    #endregion

    #region 권한 적용

    /// <summary>
    /// Reads one permission string for this company, the permission employee code and ProgId. No
    /// row, an empty string or any exception leaves the buttons as created, all visible.
    /// </summary>
    private void ApplyMenuPermission()
    {
        try
        {
            string useKey = "";
            using (var conn = DbHelper.GetMainConnection())
            {
                useKey = conn.QueryFirstOrDefault<string>(
                    "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                    new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = ProgId });
            }
            if (string.IsNullOrEmpty(useKey)) return;

            // Each position in use_key switches one button; position 2 is not read here, and
            // position 5 governs both print and print setup. For example "1101001" keeps search
            // and delete, and hides save, print, print setup and Excel.
            btnSearch.Visible = GetBit(useKey, 1);
            btnSave.Visible   = GetBit(useKey, 3);
            btnDelete.Visible = GetBit(useKey, 4);
            btnPrint.Visible  = GetBit(useKey, 5);
            btnPrintSetup.Visible = GetBit(useKey, 5);
            btnExcel.Visible  = GetBit(useKey, 6);
        }
        catch (Exception ex) { ErrorLogger.Log(ProgId + ".ApplyMenuPermission", ex); }
    }

    /// <summary>
    /// Returns whether the 1-based position idx of useKey allows a function. Only a literal '0'
    /// denies it; a missing key, a position past the end and any other character all count as
    /// allowed, so "11" still shows the save, delete, print and Excel buttons.
    /// </summary>
    private static bool GetBit(string useKey, int idx)
    {
        if (string.IsNullOrEmpty(useKey)) return true;
        if (idx < 1 || idx > useKey.Length) return true;
        return useKey.Substring(idx - 1, 1) != "0";
    }

    #endregion

    #region 조회

    /// <summary>
    /// Needs a supplier code. Clears the grid, looks up the supplier name, then fills the grid with
    /// that supplier's rows, numbering them from 1 and keeping each item code in the row Tag.
    /// </summary>
    private void ProSearch()
    {
        string cust = txtCustCd.Text.Trim();
        if (cust.Length == 0)
        {
            MessageBox.Show("거래처를 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtCustCd.Focus();
            return;
        }

        try
        {
            // The grid is cleared before the query runs, so a failed or empty search leaves an
            // empty grid, not the previous supplier's rows.
            dgv.Rows.Clear();

            var sb = new System.Text.StringBuilder();
            // Column names are built from TableSuffix, e.g. jpcd_071 with the default suffix. The
            // aliases match the PriceRow properties, so Dapper can map each result row onto one.
            sb.AppendLine($"SELECT t.jpcd_{TableSuffix} AS jpcd, j.jpnm_020 AS jpnm,");
            sb.AppendLine("        j.unit_020 AS unit, j.danwi_020 AS danwi,");
            sb.AppendLine($"        t.boxga_{TableSuffix} AS boxga, t.eaga_{TableSuffix} AS eaga");
            sb.AppendLine($"  FROM {TableName} t");
            // LEFT JOIN keeps price rows whose item code has no row in WJ020; such rows come back
            // with a null name, spec and unit.
            sb.AppendLine($"  LEFT JOIN WJ020 j ON j.jpcd_020 = t.jpcd_{TableSuffix}");
            sb.AppendLine($" WHERE t.custcd_{TableSuffix} = @Cust");
            // When HasSaupKey is false, for tables without a company column, both this filter and
            // its parameter are left out.
            if (HasSaupKey)
                sb.AppendLine($"   AND t.saup_{TableSuffix} = @Saup");
            // The sort follows the radio buttons at search time: item name order when optSortName
            // is checked, otherwise item code order.
            if (optSortName.Checked) sb.AppendLine(" ORDER BY j.jpnm_020 ASC");
            else sb.AppendLine($" ORDER BY t.jpcd_{TableSuffix} ASC");

            List<PriceRow> rows;
            var prm = new DynamicParameters();
            prm.Add("Cust", cust);
            // Saup is added only with HasSaupKey, matching the optional filter in the query text.
            if (HasSaupKey) prm.Add("Saup",  AppGlobals.SaupCd);

            using (var conn = DbHelper.GetMainConnection())
            {
                // Writing the name fires txtCustNm_TextChanged, which empties txtCustCd, so the
                // next line puts the trimmed code back; swapping the two lines would leave the
                // code box empty. A code not found in WJ030 gives an empty name.
                txtCustNm.Text = conn.QueryFirstOrDefault<string>(
                    "SELECT sangho_030 FROM WJ030 WHERE custcd_030 = @C", new { C = cust }) ?? "";
                txtCustCd.Text = cust;
                rows = conn.Query<PriceRow>(sb.ToString(), prm).AsList();
            }

            // With no rows the grid stays empty from the Clear above, and the status bar reports
            // it.
            if (rows.Count == 0)
            {
                MessageBox.Show("등록된 자료가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                lblStatus.Text = "  조회 결과 없음";
                return;
            }

            // The wait cursor and suspended layout cover only the row loop; finally restores both
            // even if adding a row throws.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            try
            {
                int seq = 0;
                foreach (var r in rows)
                {
                    seq++;
                    int idx = dgv.Rows.Add(
                        seq,
                        r.jpcd,
                        r.jpnm,
                        r.unit,
                        r.danwi,
                        FmtN(r.boxga),
                        FmtN(r.eaga));
                    // Tag keeps the code the row was loaded with; save, delete and copy read the
                    // code from cell 1.
                    dgv.Rows[idx].Tag = r.jpcd; // 최초 키
                }
            }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }

            // #,##0 groups thousands, so 1234 rows show as 1,234.
            lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log(ProgId + ".ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>
    /// Target of Dapper's mapping for the ProSearch query; property names equal the column aliases,
    /// and the prices are nullable because the stored value can be NULL.
    /// </summary>
    private sealed class PriceRow
    {
        public string jpcd { get; set; }
        public string jpnm { get; set; }
        public string unit { get; set; }
        public string danwi { get; set; }
        public decimal? boxga { get; set; }
        public decimal? eaga { get; set; }
    }

    /// <summary>
    /// Formats a price for a grid cell. Null and zero become an empty string, which ParseDec later
    /// reads back as 0 and ProSave treats as a delete.
    /// </summary>
    private static string FmtN(decimal? v)
    {
        if (v == null || v == 0m) return "";
        // Whole numbers use N0 grouping, so 1234 gives "1,234".
        if (v == Math.Truncate(v.Value)) return v.Value.ToString("N0");
        // Other values are rounded to two places and lose trailing zeros: 12.5 gives "12.50" then
        // "12.5", and 1.001 gives "1.00", then "1.", then "1".
        return v.Value.ToString("N2").TrimEnd('0').TrimEnd('.');
    }

    #endregion

    #region 저장

    /// <summary>
    /// Commits any open cell edit first. Then, for each grid row with an item code, the two prices
    /// choose the action: both zero deletes the stored row, otherwise an UPDATE runs, followed by
    /// an INSERT only when it touched no row. The statements run one at a time on one connection
    /// with no transaction opened here, so an exception stops the loop after the rows already sent.
    /// </summary>
    private void ProSave()
    {
        dgv.EndEdit();
        string cust = txtCustCd.Text.Trim();
        if (cust.Length == 0)
        {
            MessageBox.Show("거래처를 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("저장할 자료가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        try
        {
            Cursor = Cursors.WaitCursor;
            using (var conn = DbHelper.GetMainConnection())
            {
                int saved = 0, deleted = 0;
                foreach (DataGridViewRow row in dgv.Rows)
                {
                    // Cell 1 holds the item code; rows without one are skipped and counted
                    // nowhere.
                    string jp = row.Cells[1].Value?.ToString();
                    if (string.IsNullOrEmpty(jp)) continue;
                    decimal boxga = ParseDec(row.Cells[5].Value);
                    decimal eaga  = ParseDec(row.Cells[6].Value);

                    // Blank cells parse to 0, so a row whose two prices are empty or zero is
                    // removed from the table, matching the marker UpdateRowMarker shows. A code
                    // that is not stored affects no row but still counts as deleted.
                    if (boxga == 0m && eaga == 0m)
                    {
                        conn.Execute(BuildDeleteSql(),
                            new { Cust = cust, Saup = AppGlobals.SaupCd, Jp = jp });
                        deleted++;
                    }
                    else
                    {
                        var upd = conn.Execute(BuildUpdateSql(),
                            new { Cust = cust, Saup = AppGlobals.SaupCd, Jp = jp,
                                  Boxga = boxga, Eaga = eaga, User = AppGlobals.EmpCd });
                        // An affected count of 0 means the supplier has no row for this item yet,
                        // so the same values are inserted; either way the row counts as saved.
                        if (upd == 0)
                        {
                            conn.Execute(BuildInsertSql(),
                                new { Cust = cust, Saup = AppGlobals.SaupCd, Jp = jp,
                                      Boxga = boxga, Eaga = eaga, User = AppGlobals.EmpCd });
                        }
                        saved++;
                    }
                }
                lblStatus.Text = $"  저장 완료 — 저장 {saved}건, 삭제 {deleted}건";
            }

            MessageBox.Show("저장이 완료되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log(ProgId + ".ProSave", ex);
            MessageBox.Show("저장 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Reads a cell value or panel text as a decimal. Commas are stripped first so grouped text
    /// from FmtN parses, "1,234" giving 1234; null, empty or unparsable text gives 0, which the
    /// save logic treats as no price.
    /// </summary>
    private static decimal ParseDec(object v)
    {
        if (v == null) return 0m;
        if (decimal.TryParse(v.ToString().Replace(",", "").Trim(), out decimal r)) return r;
        return 0m;
    }

    /// <summary>DELETE 쿼리. 상속으로 WHERE 조건을 바꿀 때 override.</summary>
    protected virtual string BuildDeleteSql()
    {
        // Keyed by supplier and item code, plus company when HasSaupKey is true; ProSave and
        // ProDeleteRow both pass Cust, Jp and Saup.
        string sql = $"DELETE FROM {TableName} " +
                     $"WHERE custcd_{TableSuffix} = @Cust AND jpcd_{TableSuffix} = @Jp";
        if (HasSaupKey) sql += $" AND saup_{TableSuffix} = @Saup";
        return sql;
    }

    /// <summary>UPDATE 쿼리. 상속 시 override.</summary>
    protected virtual string BuildUpdateSql()
    {
        // Sets both prices and the user, and writes sys_update as text with CONVERT style 20, the
        // yyyy-mm-dd hh:mi:ss form. The WHERE clause matches BuildDeleteSql, so update and delete
        // address the same row.
        string sql =
            $"UPDATE {TableName} SET " +
            $" boxga_{TableSuffix} = @Boxga, eaga_{TableSuffix} = @Eaga, " +
             " sys_user = @User, sys_update = CONVERT(VARCHAR(50), GETDATE(), 20) " +
            $"WHERE custcd_{TableSuffix} = @Cust AND jpcd_{TableSuffix} = @Jp";
        if (HasSaupKey) sql += $" AND saup_{TableSuffix} = @Saup";
        return sql;
    }

    /// <summary>INSERT 쿼리. 상속 시 override.</summary>
    protected virtual string BuildInsertSql()
    {
        // There are two column lists: with a company key the saup column and @Saup lead the list,
        // otherwise they are omitted. sys_insert and sys_update both get the current server time
        // in style 20.
        if (HasSaupKey)
            return
                $"INSERT INTO {TableName} " +
                $"(saup_{TableSuffix}, custcd_{TableSuffix}, jpcd_{TableSuffix}, " +
                $" boxga_{TableSuffix}, eaga_{TableSuffix}, " +
                 " sys_user, sys_insert, sys_update) VALUES (@Saup, @Cust, @Jp, @Boxga, @Eaga, @User, " +
                 " CONVERT(VARCHAR(50), GETDATE(), 20), CONVERT(VARCHAR(50), GETDATE(), 20))";
        return
            $"INSERT INTO {TableName} " +
            $"(custcd_{TableSuffix}, jpcd_{TableSuffix}, " +
            $" boxga_{TableSuffix}, eaga_{TableSuffix}, " +
             " sys_user, sys_insert, sys_update) VALUES (@Cust, @Jp, @Boxga, @Eaga, @User, " +
             " CONVERT(VARCHAR(50), GETDATE(), 20), CONVERT(VARCHAR(50), GETDATE(), 20))";
    }

    #endregion

    #region 행 삭제

    /// <summary>
    /// Deletes the current row's price from the table at once, without waiting for save, then
    /// removes the row from the grid. A missing supplier or item code returns without a message.
    /// </summary>
    private void ProDeleteRow()
    {
        if (dgv.CurrentRow == null)
        {
            MessageBox.Show("삭제할 행을 선택해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        string cust = txtCustCd.Text.Trim();
        string jp   = dgv.CurrentRow.Cells[1].Value?.ToString();
        string jepm = dgv.CurrentRow.Cells[2].Value?.ToString();
        if (string.IsNullOrEmpty(cust) || string.IsNullOrEmpty(jp)) return;

        // The second button is the default, so pressing Enter in the confirmation keeps the row.
        var r = DeleteConfirm.Show(jp + " / " + (jepm ?? "").Trim() + "  삭제 하겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
        if (r != DialogResult.Yes) return;

        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                conn.Execute(BuildDeleteSql(),
                    new { Cust = cust, Saup = AppGlobals.SaupCd, Jp = jp });
            }
            // The grid row is removed only when the DELETE ran without an exception; on failure
            // the grid keeps the row.
            dgv.Rows.RemoveAt(dgv.CurrentRow.Index);
            lblStatus.Text = "  삭제 완료 — " + jp;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log(ProgId + ".ProDeleteRow", ex);
            MessageBox.Show("삭제 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    #endregion

    #region 신규거래처로 복사 (frmDN0071 전용)

    /// <summary>
    /// Copies prices from the grid, not from the table, to the supplier in txtNewCd, so edits not
    /// yet saved are copied too. If the target already has rows, the user must agree to delete all
    /// of them first; declining stops before anything is written.
    /// </summary>
    private void btnCopyToNew_Click(object sender, EventArgs e)
    {
        string newCust = txtNewCd.Text.Trim();
        if (newCust.Length == 0) { MessageBox.Show("신규거래처 코드를 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
        if (dgv.Rows.Count == 0) { MessageBox.Show("복사할 단가가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                // 신규거래처에 이미 있으면 확인
                string chk = $"SELECT COUNT(*) FROM {TableName} " +
                             $"WHERE custcd_{TableSuffix} = @C";
                if (HasSaupKey) chk += $" AND saup_{TableSuffix} = @S";
                // Counts the target supplier's existing rows in this company; the number is shown
                // in the prompt.
                int exists = conn.ExecuteScalar<int>(chk, new { C = newCust, S = AppGlobals.SaupCd });
                if (exists > 0)
                {
                    var r = DeleteConfirm.Show("신규거래처에 이미 " + exists.ToString() + "건의 단가가 있습니다." + Environment.NewLine +
                                "전체 삭제 후 복사하시겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (r != DialogResult.Yes) return;
                    string del = $"DELETE FROM {TableName} WHERE custcd_{TableSuffix} = @C";
                    if (HasSaupKey) del += $" AND saup_{TableSuffix} = @S";
                    // All of the target's rows are deleted before any insert, so the plain INSERT
                    // below runs against a supplier with no rows left.
                    conn.Execute(del,
                        new { C = newCust, S = AppGlobals.SaupCd });
                }

                foreach (DataGridViewRow row in dgv.Rows)
                {
                    string jp = row.Cells[1].Value?.ToString();
                    if (string.IsNullOrEmpty(jp)) continue;
                    decimal boxga = ParseDec(row.Cells[5].Value);
                    decimal eaga  = ParseDec(row.Cells[6].Value);
                    // Rows without a code or with both prices zero are not copied, so the copy
                    // holds only the rows ProSave would keep.
                    if (boxga == 0m && eaga == 0m) continue;

                    // Same insert text as ProSave, with the target supplier's code in place of the
                    // current one.
                    conn.Execute(BuildInsertSql(),
                        new { Cust = newCust, Saup = AppGlobals.SaupCd, Jp = jp,
                              Boxga = boxga, Eaga = eaga, User = AppGlobals.EmpCd });
                }
            }

            lblStatus.Text = "  신규거래처 [" + newCust + "] 으로 복사 완료";
            MessageBox.Show("복사가 완료되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log(ProgId + ".CopyToNew", ex);
            MessageBox.Show("복사 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    #endregion

    #region 품목 전체삭제 (파괴적 — 건수 표시 + 이중 확인 + 기본 '아니오')

    /// <summary>
    /// Deletes every row of the current supplier after counting them and asking twice. An empty
    /// supplier code returns silently, and a counting error stops before any prompt.
    /// </summary>
    private void btnClearAll_Click(object sender, EventArgs e)
    {
        // Clearing deletes, so it needs the delete permission that shows the Delete button.
        if (!btnDelete.Available) return;
        string cust = txtCustCd.Text.Trim();
        if (cust.Length == 0) return;

        // 1) 대상 건수 먼저 집계 (이 거래처의 특별단가 행 수)
        int cnt;
        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                string sql = $"SELECT COUNT(*) FROM {TableName} WHERE custcd_{TableSuffix} = @C";
                if (HasSaupKey) sql += $" AND saup_{TableSuffix} = @S";
                // Same filter as the DELETE further down, so the count shown is the number of rows
                // that DELETE targets.
                cnt = conn.ExecuteScalar<int>(sql, new { C = cust, S = AppGlobals.SaupCd });
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log(ProgId + ".ClearAll.count", ex);
            MessageBox.Show("삭제 대상 확인 중 오류가 발생했습니다." + Environment.NewLine + ex.Message,
                            this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        // When nothing is stored for this supplier, the user is told and the method stops, so no
        // confirmation is shown for zero rows.
        if (cnt <= 0)
        {
            MessageBox.Show("거래처 [" + cust + "] " + txtCustNm.Text.Trim() + " 에 등록된 특별단가가 없습니다.",
                            this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        // 2) 기본 '아니오' 로 한 번 더 경고 — 실수로 엔터를 쳐도 삭제되지 않게
        var r = MessageBox.Show("⚠ 특별단가 전체 삭제" +
                        Environment.NewLine + Environment.NewLine +
                        "거래처 : [" + cust + "] " + txtCustNm.Text.Trim() + Environment.NewLine +
                        "삭제 건수 : " + cnt.ToString("#,##0") + " 건 (이 거래처의 특별단가 전부)" + Environment.NewLine + Environment.NewLine +
                        "이 거래처에 등록된 특별단가가 모두 지워집니다." + Environment.NewLine +
                        "지운 뒤에는 되돌릴 수 없습니다." + Environment.NewLine + Environment.NewLine +
                        "정말 삭제하시겠습니까?",
                        this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
        if (r != DialogResult.Yes) return;

        // 3) 마지막 확인 — 몇 건을 지울지 한 번 더
        var r2 = MessageBox.Show("마지막 확인입니다." + Environment.NewLine + Environment.NewLine +
                        "[" + cust + "] " + txtCustNm.Text.Trim() + " 의 특별단가 " + cnt.ToString("#,##0") + "건을 삭제합니다.",
                        this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
        if (r2 != DialogResult.OK) return;

        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                string sqlDel = $"DELETE FROM {TableName} WHERE custcd_{TableSuffix} = @C";
                if (HasSaupKey) sqlDel += $" AND saup_{TableSuffix} = @S";
                // n is the number actually deleted, which can differ from cnt if rows changed
                // between the count and the delete.
                int n = conn.Execute(sqlDel, new { C = cust, S = AppGlobals.SaupCd });
                lblStatus.Text = "  거래처 [" + cust + "] 단가 " + n + "건 삭제";
                // The grid is emptied to match the table, and only when the DELETE did not throw.
                dgv.Rows.Clear();
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log(ProgId + ".ClearAll", ex);
            MessageBox.Show("삭제 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    #endregion

    #region 헬퍼 — 리포트 조건 / 품목 자동 조회 / 그리드 행 선택 동기화

    /// <summary>
    /// Header text for print and Excel output; empty when no supplier code is entered.
    /// </summary>
    private string BuildReportCondition()
    {
        if (string.IsNullOrEmpty(txtCustCd.Text.Trim())) return "";
        return "[ 거래처: " + txtCustCd.Text.Trim() + " " + txtCustNm.Text.Trim() + " ]";
    }

    /// <summary>선택된 품번에 대한 박스가/낱개가 조회.</summary>
    private void ProDangaSearch(string jpcd, ref decimal boxga, ref decimal eaga)
    {
        // Both outputs start at 0, so a blank item code, a miss in both lookups or an exception
        // all give zeros.
        boxga = 0; eaga = 0;
        if (string.IsNullOrEmpty(jpcd)) return;
        string cust = txtCustCd.Text.Trim();
        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                // 1) 우선 거래처별 특별단가 조회
                if (!string.IsNullOrEmpty(cust))
                {
                    // The first choice is this supplier's own special price for the item.
                    string sql2 =
                        $"SELECT TOP 1 boxga_{TableSuffix} AS B, eaga_{TableSuffix} AS E " +
                        $"  FROM {TableName} " +
                        $" WHERE custcd_{TableSuffix} = @C AND jpcd_{TableSuffix} = @J";
                    if (HasSaupKey) sql2 += $" AND saup_{TableSuffix} = @S";
                    var row = conn.QueryFirstOrDefault(sql2,
                        new { C = cust, J = jpcd, S = AppGlobals.SaupCd });
                    if (row != null)
                    {
                        var dict = (IDictionary<string, object>)row;
                        boxga = ToDec(dict["B"]); eaga = ToDec(dict["E"]);
                    }
                }
                // 2) 특별단가가 없으면 품목별 기본 단가
                if (boxga == 0m && eaga == 0m)
                {
                    // A special price whose two values are both 0 counts as missing, so the
                    // grade's default is read instead. cboDANGB is a drop-down list of A to H, and
                    // its first letter is lowered into the column name, so grade C reads
                    // boxgac_020 and eagac_020.
                    var grade = (cboDANGB.Text ?? "A").ToUpperInvariant().Trim();
                    if (grade.Length == 0) grade = "A";
                    char g = char.ToLowerInvariant(grade[0]);
                    var row2 = conn.QueryFirstOrDefault(
                        $"SELECT boxga{g}_020 AS B, eaga{g}_020 AS E FROM WJ020 WHERE jpcd_020 = @J",
                        new { J = jpcd });
                    if (row2 != null)
                    {
                        var dict2 = (IDictionary<string, object>)row2;
                        boxga = ToDec(dict2["B"]); eaga = ToDec(dict2["E"]);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are only logged; AddRowFromJepum still adds the row with whatever prices were
            // set before the failure.
            ErrorLogger.Log(ProgId + ".ProDangaSearch", ex);
        }
    }

    /// <summary>
    /// Converts a value from Dapper's dynamic row. Null and DBNull give 0; otherwise the value's
    /// text is parsed, and text that does not parse gives 0.
    /// </summary>
    private static decimal ToDec(object v)
    {
        if (v == null || v == DBNull.Value) return 0m;
        if (decimal.TryParse(v.ToString(), out decimal r)) return r;
        return 0m;
    }

    /// <summary>그리드 현재 행이 바뀔 때 상단 품번/품명/규격/단위/박스가/낱개가 패널 갱신.</summary>
    private void dgv_CurrentCellChanged(object sender, EventArgs e)
    {
        // Changes made while either direction of the sync is running do not start another round.
        if (_syncing) return;
        // With no current row, for instance after the grid is cleared, the panel keeps its last
        // values.
        if (dgv.CurrentRow == null || dgv.CurrentRow.Index < 0) return;
        DataGridViewRow row = dgv.CurrentRow;

        _syncing = true;
        try
        {
            lblJPCD.Text  = row.Cells[1].Value?.ToString() ?? "";
            txtJEPUM.Text = row.Cells[2].Value?.ToString() ?? "";
            txtUNIT.Text  = part(row.Cells[3].Value);
            txtDANWI.Text = part(row.Cells[4].Value);

            txtBOXGA.Text = row.Cells[5].Value?.ToString() ?? "";
            txtEAGA.Text  = row.Cells[6].Value?.ToString() ?? "";

            // A local function declared after its uses, which C# allows within the same block.
            string part(object v) => v?.ToString() ?? "";
        }
        finally { _syncing = false; }
    }

    /// <summary>상단 박스가/낱개가 편집 → 그리드 선택 행에 반영 (Leave 시점).</summary>
    private void txtBOXGA_Leave(object sender, EventArgs e)
    {
        if (_syncing) return;
        ApplyPanelToRow();
    }
    private void txtEAGA_Leave(object sender, EventArgs e)
    {
        if (_syncing) return;
        ApplyPanelToRow();
    }

    /// <summary>
    /// Writes the panel prices into the current row, formatted like the ProSearch output. It then
    /// refreshes the row marker and shows the formatted values back in the panel, so typed 1234
    /// becomes 1,234 in both places.
    /// </summary>
    private void ApplyPanelToRow()
    {
        if (dgv.CurrentRow == null || dgv.CurrentRow.Index < 0) return;
        _syncing = true;
        try
        {
            DataGridViewRow row = dgv.CurrentRow;
            decimal boxga = ParseDec(txtBOXGA.Text);
            decimal eaga  = ParseDec(txtEAGA.Text);
            // Prices written back from the panel use FmtN as in ProSearch, so a fraction is kept for
            // ProSave to parse and store. An entry of 0 or unparsable text leaves the cell blank.
            row.Cells[5].Value = FmtN(boxga);
            row.Cells[6].Value = FmtN(eaga);
            // The marker follows the new prices at once: two zero prices mark the row for deletion
            // on the next save.
            UpdateRowMarker(row);
            txtBOXGA.Text = row.Cells[5].Value?.ToString();
            txtEAGA.Text  = row.Cells[6].Value?.ToString();
        }
        finally { _syncing = false; }
    }

    /// <summary>저장 시 삭제 대상 행 마커(No / '삭제'). '삭제' 는 빨간 굵은 글씨로 표시.</summary>
    private void UpdateRowMarker(DataGridViewRow row)
    {
        // Uses the same both-zero rule as ProSave, so the marker shows in advance what saving will
        // do with the row.
        decimal boxga = ParseDec(row.Cells[5].Value);
        decimal eaga  = ParseDec(row.Cells[6].Value);
        if (boxga == 0m && eaga == 0m)
        {
            row.Cells[0].Value = "삭제";
            row.Cells[0].Style.ForeColor = System.Drawing.Color.Red;
            row.Cells[0].Style.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        }
        else
        {
            // Rows that are kept show their 1-based position, so after rows are removed their
            // numbers can differ from those ProSearch assigned.
            row.Cells[0].Value = (row.Index + 1).ToString();
            row.Cells[0].Style.ForeColor = System.Drawing.Color.Black;
        }
    }

    /// <summary>
    /// Runs when a cell edit ends, so an edited price updates the marker; events with a negative
    /// row index are ignored.
    /// </summary>
    private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex < 0) return;
        UpdateRowMarker(dgv.Rows[e.RowIndex]);
    }

    /// <summary>상단 상품(txtJEPUM) KeyDown: Enter 또는 F1(도움말) → 상품 검색 → 그리드 행 추가.</summary>
    private void txtJEPUM_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter and F1 both run the item search; SuppressKeyPress stops the key from reaching the
        // text box.
        switch (e.KeyCode)
        {
            case Keys.Enter:
                e.SuppressKeyPress = true;
                AddRowFromJepum();
                break;
            case Keys.F1:
                e.SuppressKeyPress = true;   // 입력창의 도움말(한컴/운영체제) 이 뜨지 않게 차단
                e.Handled = true;
                AddRowFromJepum();
                break;
        }
    }

    /// <summary>[+] 버튼 — 상품검색 팝업을 띄워 선택한 품목을 그리드에 추가.</summary>
    private void btnAddRow_Click(object sender, EventArgs e) => AddRowFromJepum();

    /// <summary>상품검색 파워서치. 선택된 품목의 박스가/낱개가를
    /// 단가구분(cboDANGB, 기본 A) 기준으로 기본값 조회하여 새 행을 그리드에 '자동 추가'합니다.</summary>
    private void AddRowFromJepum()
    {
        string kw = txtJEPUM.Text.Trim();
        if (kw.Length == 0) return;     // 키워드 없으면(전품목) 너무 많아서 자동추가 안 함

        try
        {
            // Returns null when nothing is chosen; the keyword is then selected for retyping.
            JepumSearchResult jr = JepumSearchHelper.Search(
                kw, "", "매입처", "", "", "B", this, false);
            if (jr == null) { txtJEPUM.SelectAll(); return; }

            string jp  = jr.JpCd  ?? "";
            string jem = jr.JpNm  ?? "";
            string unit  = jr.Unit  ?? "";
            string danwi = jr.Danwi ?? "";

            // An item already in the grid is not added twice; the loop points at that row's unit
            // price and returns.
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if ((r.Cells[1].Value?.ToString() ?? "") == (jp ?? ""))
                {
                    dgv.CurrentCell = r.Cells[6];
                    txtEAGA.Focus();
                    txtEAGA.SelectAll();
                    return;
                }
            }

            decimal boxga = 0, eaga = 0;
            // Looks for the current supplier's special price first, then the grade's default from
            // the item master; see ProDangaSearch.
            ProDangaSearch(jp, ref boxga, ref eaga);

            // The row number is the count before adding plus one. Prices pass through FmtN, so
            // zeros show blank, and the new row is marked for deletion when neither lookup found a
            // price.
            int i = dgv.Rows.Add(dgv.Rows.Count + 1,
                                 jp, jem, unit, danwi,
                                 FmtN(boxga),
                                 FmtN(eaga));
            // As in ProSearch, the Tag holds the item code.
            dgv.Rows[i].Tag = jp;
            UpdateRowMarker(dgv.Rows[i]);
            dgv.CurrentCell = dgv.Rows[i].Cells[6];
            txtEAGA.Focus(); txtEAGA.SelectAll();
            lblStatus.Text = "  추가됨 — " + jp + " " + jem;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log(ProgId + ".AddRowFromJepum", ex);
            MessageBox.Show("추가 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

    private void btnSave_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProSave();
    }

    private void btnDelete_Click(object sender, EventArgs e) => ProDeleteRow();

    private void btnPrint_Click(object sender, EventArgs e)
        => GridReportHelper.PrintGrid(this, dgv, this.Text, BuildReportCondition());

    private void btnExcel_Click(object sender, EventArgs e)
        => GridReportHelper.ExcelExport(this, dgv, this.Text, BuildReportCondition());

    private void btnPrintSetup_Click(object sender, EventArgs e)
        => AppGlobals.ShowPrinterSetupDialog(this);

    private void btnClose_Click(object sender, EventArgs e) => this.Close();

    private void btnPickCust_Click(object sender, EventArgs e)
    {
        OpenCustPicker(txtCustCd, txtCustNm);
    }

    private void btnPickNewCust_Click(object sender, EventArgs e)
    {
        OpenCustPicker(txtNewCd, txtNewNm);
    }

    /// <summary>
    /// Finds the picker form by its type name at run time. The picker's Tag carries the chosen
    /// code, which goes into cd only when it is not empty; nm is not written here.
    /// </summary>
    private void OpenCustPicker(TextBox cd, TextBox nm)
    {
        try
        {
            var t = System.Type.GetType("SylaFen.frmSearchCust");
            if (t != null)
            {
                using (var frm = (Form)System.Activator.CreateInstance(t))
                {
                    if (frm.ShowDialog(this) == DialogResult.OK)
                    {
                        string val = frm.Tag?.ToString();   // 선택한 코드
                        if (!string.IsNullOrEmpty(val)) cd.Text = val;
                    }
                }
                return;
            }
        }
        catch { }
        // Reached when the type lookup returned null or anything in the try threw; a normal picker
        // close returns earlier.
        MessageBox.Show("거래처 검색 팝업은 준비 중입니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    /// <summary>
    /// Enter in the code box searches right away with the typed code.
    /// </summary>
    private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter) { ProSearch(); e.SuppressKeyPress = true; }
    }

    // 거래처명 직접 입력 → Enter / F1 → 거래처검색팝업 → 선택 시 코드 자동
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter:
                e.SuppressKeyPress = true;
                DoCustSearch();
                break;
            case Keys.F1:
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoCustSearch();
                break;
        }
    }

    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // Any change of the name clears the code, so search, save and delete cannot run against a
        // supplier that is no longer shown.
        txtCustCd.Text = "";  // 입력 바뀌면 코드도 비우기
    }

    /// <summary>
    /// Resolves the supplier from the typed name: CustExists first checks for any match, then the
    /// search dialog returns the chosen supplier.
    /// </summary>
    private void DoCustSearch()
    {
        string kw = (txtCustNm.Text ?? "").Trim();
        if (kw.Length == 0) { txtCustNm.Focus(); return; }

        try
        {
            if (!CustExists(kw))
            {
                MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtCustNm.SelectAll();
                return;
            }

            // Null means the dialog was cancelled; the typed name and code are left as they are.
            var r = CustSearchHelper.Search(kw, "매입처", "", this);
            if (r == null) return;
            // The name is set before the code because setting the name clears the code through
            // txtCustNm_TextChanged; in reverse order the chosen code would be wiped.
            txtCustNm.Text = r.Sangho;
            txtCustCd.Text = r.CustCd;
            if (string.IsNullOrWhiteSpace(r.CustCd))
            {
                MessageBox.Show("등록된 거래처가 아닙니다.", "확인", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                ProSearch();                 // 거래처를 명확히 정한 뒤에만 조회 (엉뚱한 사이클 방지)
                txtJEPUM.Focus();
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log(this.Name + ".DoCustSearch", ex);
        }
    }

    /// <summary>거래처(코드/상호) 존재 여부 + 매입/매출입 구분.</summary>
    private bool CustExists(string kw)
    {
        // True when a supplier of one of the two types in the query, in this company, matches kw
        // as an exact code or as part of its name.
        if (string.IsNullOrWhiteSpace(kw)) return false;
        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                // kw is passed as a parameter, so a % or _ typed by the user still acts as a LIKE
                // wildcard inside the pattern.
                return conn.ExecuteScalar<int>(
                    "SELECT COUNT(*) FROM WJ030 " +
                    " WHERE saup_030 = @S " +
                    "   AND (custcd_030 = @K OR sangho_030 LIKE @KL) " +
                    "   AND (custgb_030 = '매입처' OR custgb_030 = '매출입')",
                    new { S = AppGlobals.SaupCd, K = kw, KL = "%" + kw + "%" }) > 0;
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log(this.Name + ".CustExists", ex);
            return true;   // 예외 시 차단하지 않고 진행
        }
    }

    // (보험) 코드만 직접 입력하고 빠져나간 경우에도 상호 자동 표시
    private void txtCustCd_Leave(object sender, EventArgs e)
    {
        string cd = txtCustCd.Text.Trim();
        // Clearing the code clears the name. That in turn clears the code again through
        // TextChanged, which is harmless because it is already empty. Setting the name clears
        // the code too, so the typed code is put back after it.
        if (cd.Length == 0) { txtCustNm.Text = ""; return; }
        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                txtCustNm.Text = conn.QueryFirstOrDefault<string>(
                    "SELECT sangho_030 FROM WJ030 WHERE custcd_030 = @C", new { C = cd }) ?? "";
                txtCustCd.Text = cd;
            }
        }
        catch { }
    }

    // 신규거래처 - 거래처명 Enter/F1 → 거래처검색팝업 → 코드 자동
    private void txtNewNm_KeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter: e.SuppressKeyPress = true; DoNewCustSearch(); break;
            case Keys.F1:    e.SuppressKeyPress = true; e.Handled = true; DoNewCustSearch(); break;
        }
    }
    private void txtNewNm_TextChanged(object sender, EventArgs e)
    {
        // Any change of the copy target's name clears its code, so the copy button sees no stale target.
        txtNewCd.Text = "";
    }
    /// <summary>
    /// Same steps as DoCustSearch, applied to the copy target, without a search afterwards; the
    /// name is written first because txtNewNm_TextChanged clears the code.
    /// </summary>
    private void DoNewCustSearch()
    {
        string kw = (txtNewNm.Text ?? "").Trim();
        if (kw.Length == 0) { txtNewNm.Focus(); return; }

        try
        {
            if (!CustExists(kw))
            {
                MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtNewNm.SelectAll();
                return;
            }

            var r = CustSearchHelper.Search(kw, "매입처", "", this);
            if (r == null) return;
            txtNewNm.Text = r.Sangho;
            txtNewCd.Text = r.CustCd;
            if (string.IsNullOrWhiteSpace(r.CustCd))
            {
                MessageBox.Show("등록된 거래처가 아닙니다.", "확인", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log(this.Name + ".DoNewCustSearch", ex);
        }
    }
    // 신규거래처 코드 Leave → 상호 갱신
    private void txtNewCd_Leave(object sender, EventArgs e)
    {
        // Fills the copy target's name from its code. Writing the name clears the code through
        // txtNewNm_TextChanged, so the code is written back after it. An empty code clears the
        // name, and database errors are ignored.
        string cd = txtNewCd.Text.Trim();
        if (cd.Length == 0) { txtNewNm.Text = ""; return; }
        try
        {
            using (var conn = DbHelper.GetMainConnection())
            {
                txtNewNm.Text = conn.QueryFirstOrDefault<string>(
                    "SELECT sangho_030 FROM WJ030 WHERE custcd_030 = @C", new { C = cd }) ?? "";
                txtNewCd.Text = cd;
            }
        }
        catch { }
    }

    #endregion

    #region 레지스트리 설정

    /// <summary>
    /// Writes bounds, window state and each grid column width as DWORD values under RegRoot in the
    /// current user's hive, one COL_W_ value per column index.
    /// </summary>
    private void SaveAllSettings()
    {
        try
        {
            // CreateSubKey makes the key on first use; a null key ends the save without error.
            using (var rk = Registry.CurrentUser.CreateSubKey(RegRoot))
            {
                if (rk == null) return;
                rk.SetValue("FORM_LEFT",   this.Left,   RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP",    this.Top,    RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH",  this.Width,  RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
                // Stored as the enum's integer value; RestoreSettings acts only on the Maximized
                // value.
                rk.SetValue("FORM_STATE",  (int)this.WindowState, RegistryValueKind.DWord);
                for (int i = 0; i < dgv.Columns.Count; i++)
                    rk.SetValue("COL_W_" + i, dgv.Columns[i].Width, RegistryValueKind.DWord);
            }
        }
        catch (Exception ex) { ErrorLogger.Log(ProgId + ".SaveAllSettings", ex); }
    }

    /// <summary>
    /// Applies the saved bounds. With no key at all the form keeps its layout size of 1300 by 800;
    /// with the key present, missing values fall back to 1100 by 700 at position 60,60.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using (var rk = Registry.CurrentUser.OpenSubKey(RegRoot))
            {
                if (rk == null) return;
                int w = RegGetInt(rk, "FORM_WIDTH", 1100);
                int h = RegGetInt(rk, "FORM_HEIGHT", 700);
                int l = RegGetInt(rk, "FORM_LEFT", 60);
                int t = RegGetInt(rk, "FORM_TOP", 60);
                // Width and height are raised to at least MinimumSize, which is 800 by 500 from
                // the layout.
                w = Math.Max(w, this.MinimumSize.Width);
                h = Math.Max(h, this.MinimumSize.Height);
                var wa = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                // Position is checked against the primary screen's working area with 200 pixels to
                // spare: on a 1920-wide area a saved left of 1800 exceeds 1720 and becomes 60, as
                // does any negative value.
                if (l < 0 || l > wa.Width - 200)  l = 60;
                if (t < 0 || t > wa.Height - 200) t = 60;
                this.SetBounds(l, t, w, h);
                // Only Maximized is restored; a saved Normal or Minimized state both open as
                // Normal.
                this.WindowState = RegGetInt(rk, "FORM_STATE", 0) == (int)FormWindowState.Maximized
                                    ? FormWindowState.Maximized : FormWindowState.Normal;

                // Column widths are restored only if the first one was saved; a width of 10 or
                // less is ignored and that column keeps its default.
                if (rk.GetValue("COL_W_0") != null)
                {
                    dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        int cw = RegGetInt(rk, "COL_W_" + i, 0);
                        if (cw > 10) dgv.Columns[i].Width = cw;
                    }
                }
            }
        }
        catch (Exception ex) { ErrorLogger.Log(ProgId + ".RestoreSettings", ex); }
    }

    /// <summary>
    /// Reads a registry value as text and parses it, so both DWORD and string values work; a
    /// missing or unparsable value gives defaultVal.
    /// </summary>
    private static int RegGetInt(Microsoft.Win32.RegistryKey rk, string name, int defaultVal)
    {
        object v = rk.GetValue(name);
        if (v == null) return defaultVal;
        if (int.TryParse(v.ToString(), out int r)) return r;
        return defaultVal;
    }

    #endregion

    #region 화면 구성

    /// <summary>
    /// Builds every control, wires its events and lays it out at fixed pixel positions. The method
    /// is virtual, but the rest of the class expects each field created here to be non-null.
    /// </summary>
    protected virtual void InitializeComponent_Impl()
    {
        tsMain        = new ToolStrip();
        btnSearch     = new ToolStripButton();
        btnSave       = new ToolStripButton();
        btnDelete     = new ToolStripButton();
        btnPrint      = new ToolStripButton();
        btnExcel      = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose      = new ToolStripButton();
        pnlSearch     = new Panel();
        txtCustCd     = new TextBox();
        txtCustNm     = new TextBox();
        btnPickCust   = new Button();
        optSortCode   = new RadioButton();
        optSortName   = new RadioButton();
        txtNewCd      = new TextBox();
        txtNewNm      = new TextBox();
        btnPickNewCust = new Button();
        btnCopyToNew  = new Button();
        btnClearAll   = new Button();
        lblJPCD       = new Label();
        txtJEPUM      = new TextBox();
        txtUNIT       = new TextBox();
        txtDANWI      = new TextBox();
        txtBOXGA      = new TextBox();
        txtEAGA       = new TextBox();
        cboDANGB      = new ComboBox();
        btnAddRow     = new Button();
        dgv           = new DataGridView();
        stBar         = new StatusStrip();
        lblStatus     = new ToolStripStatusLabel();

        // 이벤트 연결
        btnSearch.Click     += btnSearch_Click;
        btnSave.Click       += btnSave_Click;
        btnDelete.Click     += btnDelete_Click;
        btnPrint.Click      += btnPrint_Click;
        btnExcel.Click      += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click      += btnClose_Click;
        txtCustCd.KeyDown   += txtCustCd_KeyDown;
        txtCustCd.Leave     += txtCustCd_Leave;
        txtCustNm.KeyDown   += txtCustNm_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        btnPickCust.Click   += btnPickCust_Click;
        txtNewCd.Leave      += txtNewCd_Leave;
        txtNewNm.KeyDown    += txtNewNm_KeyDown;
        txtNewNm.TextChanged += txtNewNm_TextChanged;
        btnPickNewCust.Click += btnPickNewCust_Click;
        btnCopyToNew.Click  += btnCopyToNew_Click;
        btnClearAll.Click   += btnClearAll_Click;
        txtJEPUM.KeyDown    += txtJEPUM_KeyDown;
        txtBOXGA.Leave      += txtBOXGA_Leave;
        txtEAGA.Leave       += txtEAGA_Leave;
        btnAddRow.Click     += btnAddRow_Click;
        dgv.CurrentCellChanged += dgv_CurrentCellChanged;
        dgv.CellEndEdit     += dgv_CellEndEdit;

        this.SuspendLayout();

        // 폼
        this.Text = "매입상품목록";
        // Tag holds the upper-cased ProgId, the same key used to remove the menu tab on close.
        this.Tag = ProgId.ToUpperInvariant();
        this.BackColor = Color.FromArgb(240, 242, 248);
        // AutoScaleMode None keeps the fixed pixel positions below unscaled.
        this.AutoScaleMode = AutoScaleMode.None;
        this.MinimumSize = new Size(800, 500);
        this.KeyPreview = true;
        this.ImeMode = ImeMode.Hangul;
        this.WindowState = FormWindowState.Normal;
        this.Size = new Size(1300, 800);

        // 툴바
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Padding = new Padding(2, 0, 0, 0);
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        ToolBarHelper.SetTsBtn(btnSearch,     "조회(F6)",  DrawIcon_Search(), ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(btnSave,       "저장(F8)",  DrawIcon_Save(),   ToolBarHelper.TbColorSave);
        ToolBarHelper.SetTsBtn(btnDelete,     "삭제(F11)", DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
        ToolBarHelper.SetTsBtn(btnPrint,      "인쇄(F9)",  DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
        ToolBarHelper.SetTsBtn(btnExcel,      "엑셀(F10)", DrawIcon_Excel(),  ToolBarHelper.TbColorExcel);
        ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(),  ToolBarHelper.TbColorPrintSetup);
        ToolBarHelper.SetTsBtn(btnClose,      "종료(ESC)", DrawIcon_Close(),  ToolBarHelper.TbColorClose);
        // Separators split the toolbar into groups: search; save and delete; output; close.
        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(),
            btnSave, btnDelete, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
            btnClose });

        // 상단 검색 패널
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 98;
        pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
        pnlSearch.Padding = new Padding(0, 2, 4, 2);

        Font sfH = new Font("굴림", 10f, FontStyle.Bold);
        Color hdrBk = Color.FromArgb(214, 219, 227);
        // Local helper for the grey header labels above each input. Each label is 22 pixels high,
        // so an input placed 22 pixels lower sits right under it.
        Label Hdr(string text, int x, int y, int w) => new Label
        {
            Text = text, AutoSize = false, Location = new Point(x, y), Size = new Size(w, 22),
            ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
            BackColor = hdrBk, BorderStyle = BorderStyle.FixedSingle, Font = sfH
        };

        // 매입처
        int custX = 0;
        // The header spans 260 pixels: the 200-pixel name box plus the 60-pixel code box beside
        // it.
        Label lblCustHdr = Hdr("매입처", custX, 2, 260);
        txtCustNm.Location = new Point(custX, 24);
        txtCustNm.Size = new Size(200, 24);
        txtCustNm.ReadOnly = false;
        txtCustNm.BackColor = Color.White;
        txtCustNm.Font = sfH;
        txtCustNm.TabStop = true;
        txtCustNm.ImeMode = ImeMode.Hangul;
        txtCustCd.Location = new Point(custX + 200, 24);
        txtCustCd.Size = new Size(60, 24);
        txtCustCd.MaxLength = 15;
        txtCustCd.Font = sfH;
        txtCustCd.BackColor = Color.White;
        // The picker button exists but is hidden with zero size; suppliers are chosen through
        // Enter or F1 in the name box.
        btnPickCust.Location = new Point(0, 0);
        btnPickCust.Size = new Size(0, 0);
        btnPickCust.Visible = false;

        // 정렬
        int custEnd = custX + 200 + 60;
        // custEnd is 260 and sortX is 384. The 124-pixel gap holds the clear-all button, placed at
        // 268 with width 116, so it ends exactly at 384.
        int sortX = custEnd + 124;
        optSortCode.Text = "코드순";
        optSortCode.Location = new Point(sortX + 4, 24);
        optSortCode.Size = new Size(72, 24);
        optSortCode.Checked = true;
        optSortCode.Font = sfH;
        optSortName.Text = "상품명순";
        optSortName.Location = new Point(sortX + 78, 24);
        optSortName.Size = new Size(86, 24);
        optSortName.Font = sfH;

        // 신규거래처
        int newX = sortX + 168;
        Label lblNewHdr = Hdr("신규거래처", newX, 2, 260);
        // ApplyQuatafenNewCustVisibility searches for this Tag to show or hide the header.
        lblNewHdr.Tag = "NEWCUST_LBL";
        txtNewNm.Location = new Point(newX, 24);
        txtNewNm.Size = new Size(200, 24);
        txtNewNm.ReadOnly = false;
        txtNewNm.BackColor = Color.White;
        txtNewNm.Font = sfH;
        txtNewNm.TabStop = true;
        txtNewNm.ImeMode = ImeMode.Hangul;
        txtNewCd.Location = new Point(newX + 200, 24);
        txtNewCd.Size = new Size(60, 24);
        txtNewCd.MaxLength = 15;
        txtNewCd.Font = sfH;
        txtNewCd.BackColor = Color.White;
        btnPickNewCust.Location = new Point(0, 0);
        btnPickNewCust.Size = new Size(0, 0);
        btnPickNewCust.Visible = false;

        // With newX at 552, the copy button starts at 812, right after the target's code box.
        int copyX = newX + 200 + 60;
        btnCopyToNew.Text = "신규거래처로 복사";
        btnCopyToNew.Location = new Point(copyX, 24);
        btnCopyToNew.Size = new Size(160, 24);
        btnCopyToNew.Font = new Font("굴림", 9f, FontStyle.Bold);
        btnCopyToNew.FlatStyle = FlatStyle.Flat;
        btnCopyToNew.BackColor = Color.FromArgb(40, 140, 60);
        btnCopyToNew.ForeColor = Color.White;

        btnClearAll.Text = "⚠ 품목전체삭제";
        btnClearAll.Location = new Point(custEnd + 8, 24);
        btnClearAll.Size = new Size(116, 24);
        btnClearAll.Font = new Font("굴림", 9f, FontStyle.Bold);
        btnClearAll.FlatStyle = FlatStyle.Flat;
        btnClearAll.BackColor = Color.FromArgb(150, 20, 20);
        btnClearAll.ForeColor = Color.White;
        btnClearAll.FlatAppearance.BorderColor = Color.FromArgb(90, 10, 10);
        btnClearAll.FlatAppearance.BorderSize = 2;
        btnClearAll.Cursor = Cursors.Hand;

        // 상품 입력 줄
        int wJepum = 180;
        int wJpcd  = 80;
        int wUnit  = 80;
        int wDanwi = 50;
        int wDangb = 70;
        int jepumX = 0;
        // On the entry line the item box and code label together take 260 pixels, so spec starts
        // at 260, unit at 340 and price grade at 390.
        int unitX  = jepumX + wJepum + wJpcd;
        int danwiX = unitX + wUnit;
        int dangbX = danwiX + wDanwi;

        Label lblJepumHdr = Hdr("상품", jepumX, 50, wJepum + wJpcd);
        txtJEPUM.Location = new Point(jepumX, 72);
        txtJEPUM.Size = new Size(wJepum, 24);
        txtJEPUM.MaxLength = 30;
        txtJEPUM.Font = sfH;
        txtJEPUM.BackColor = Color.White;
        txtJEPUM.ImeMode = ImeMode.Hangul;
        lblJPCD.Text = "";
        lblJPCD.Location = new Point(jepumX + wJepum, 72);
        lblJPCD.Size = new Size(wJpcd, 24);
        lblJPCD.TextAlign = ContentAlignment.MiddleCenter;
        lblJPCD.BorderStyle = BorderStyle.Fixed3D;
        lblJPCD.BackColor = Color.FromArgb(224, 224, 224);
        lblJPCD.Font = sfH;
        btnAddRow.Text = "+";
        btnAddRow.Location = new Point(0, 0);
        btnAddRow.Size = new Size(0, 0);
        btnAddRow.Visible = false;

        Label lblUnitHdr = Hdr("규격", unitX, 50, wUnit);
        txtUNIT.Location = new Point(unitX, 72);
        txtUNIT.Size = new Size(wUnit, 24);
        txtUNIT.ReadOnly = true;
        txtUNIT.BackColor = Color.FromArgb(224, 224, 224);
        txtUNIT.Font = sfH;
        txtUNIT.TabStop = false;

        Label lblDanwiHdr = Hdr("단위", danwiX, 50, wDanwi);
        txtDANWI.Location = new Point(danwiX, 72);
        txtDANWI.Size = new Size(wDanwi, 24);
        txtDANWI.ReadOnly = true;
        txtDANWI.BackColor = Color.FromArgb(224, 224, 224);
        txtDANWI.Font = sfH;
        txtDANWI.TabStop = false;

        Label lblDangbHdr = Hdr("단가구분", dangbX, 50, wDangb);
        cboDANGB.Location = new Point(dangbX, 72);
        cboDANGB.Size = new Size(wDangb, 24);
        cboDANGB.DropDownStyle = ComboBoxStyle.DropDownList;
        cboDANGB.Font = sfH;
        foreach (string g in new[] { "A", "B", "C", "D", "E", "F", "G", "H" })
            cboDANGB.Items.Add(g);
        // Grade A is selected at start, the same default ProDangaSearch falls back to.
        cboDANGB.SelectedIndex = 0;

        // 박스가/낱개가 (숨김)
        Label lblEagaHdr = new Label { Visible = false, Size = new Size(0, 0), Location = new Point(0, 0) };
        // The price boxes are hidden and have zero size, yet their Leave handlers are wired and
        // dgv_CurrentCellChanged still fills them from the current row.
        txtEAGA.Location = new Point(0, 0);
        txtEAGA.Size = new Size(0, 0);
        txtEAGA.Visible = false;
        txtEAGA.Font = sfH;
        txtEAGA.BackColor = Color.White;
        txtEAGA.TextAlign = HorizontalAlignment.Right;
        Label lblBoxgaHdr = new Label { Visible = false, Size = new Size(0, 0), Location = new Point(0, 0) };
        txtBOXGA.Location = new Point(0, 0);
        txtBOXGA.Size = new Size(0, 0);
        txtBOXGA.Font = sfH;
        txtBOXGA.BackColor = Color.White;
        txtBOXGA.TextAlign = HorizontalAlignment.Right;
        txtBOXGA.Visible = false;

        // The hidden price boxes are added as children so their text can still be set.
        pnlSearch.Controls.AddRange(new Control[] {
            lblCustHdr, txtCustCd, txtCustNm, btnPickCust, optSortCode, optSortName, btnClearAll,
            lblNewHdr, txtNewCd, txtNewNm, btnPickNewCust, btnCopyToNew,
            lblJepumHdr, lblJPCD, txtJEPUM, btnAddRow,
            lblUnitHdr, txtUNIT, lblDanwiHdr, txtDANWI, lblDangbHdr, cboDANGB,
            lblBoxgaHdr, txtBOXGA, lblEagaHdr, txtEAGA });

        // 그리드
        dgv.Dock = DockStyle.Fill;
        dgv.BackgroundColor = Color.White;
        dgv.BorderStyle = BorderStyle.None;
        dgv.RowHeadersVisible = false;
        dgv.AllowUserToAddRows = false;
        dgv.AllowUserToDeleteRows = false;
        // With cell selection, CurrentRow follows the current cell, and moving the current cell
        // raises dgv_CurrentCellChanged.
        dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
        dgv.Font = new Font("굴림", 10f, FontStyle.Bold);
        dgv.GridColor = Color.FromArgb(210, 215, 230);
        dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        dgv.EnableHeadersVisualStyles = false;
        dgv.ColumnHeadersHeight = 28;
        dgv.RowTemplate.Height = 30;
        DataGridViewCellStyle hs = dgv.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = new Font("굴림", 10f, FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
        dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

        // The column order is fixed and read by index everywhere: 0 number or marker, 1 item code,
        // 2 name, 3 spec, 4 unit, 5 box price, 6 unit price. Only the two price columns are
        // editable.
        dgv.Columns.AddRange(new DataGridViewColumn[] {
            ColTxt("No",     40,  DataGridViewContentAlignment.MiddleCenter, true),
            ColTxt("품번",   110, DataGridViewContentAlignment.MiddleLeft,   true),
            ColTxt("품명",   240, DataGridViewContentAlignment.MiddleLeft,   true),
            ColTxt("규격",   120, DataGridViewContentAlignment.MiddleLeft,   true),
            ColTxt("단위",   60,  DataGridViewContentAlignment.MiddleCenter, true),
            ColTxt("박스가", 100, DataGridViewContentAlignment.MiddleRight,  false),
            ColTxt("낱개가", 100, DataGridViewContentAlignment.MiddleRight,  false) });
        // The number and price columns are hidden, so the grid shows code, name, spec and unit
        // only.
        dgv.Columns[0].Visible = false;
        dgv.Columns[5].Visible = false;
        dgv.Columns[6].Visible = false;

        // 상태바
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docking is laid out in reverse order of adding. The status bar and toolbar claim their
        // edges first, the search panel sits under the toolbar, and the grid, added first, fills
        // what is left.
        this.Controls.Add(dgv);
        this.Controls.Add(pnlSearch);
        this.Controls.Add(tsMain);
        this.Controls.Add(stBar);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Creates one text column with fixed width and alignment. Sorting is turned off, so rows stay
    /// in the order they were loaded or added, which the row numbers rely on.
    /// </summary>
    private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align, bool readOnlyCol)
    {
        var col = new DataGridViewTextBoxColumn { HeaderText = header };
        col.ReadOnly = readOnlyCol;
        col.SortMode = DataGridViewColumnSortMode.NotSortable;
        col.Width = width;
        col.MinimumWidth = 30;
        col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
        col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = align, Padding = new Padding(4, 0, 4, 0) };
        return col;
    }

    #endregion

    #region 툴바 아이콘

    /// <summary>
    /// Draws a 16 by 16 white magnifier on a transparent background: a circle plus a handle line
    /// toward the lower right. The toolbar scales its images to 20 by 20.
    /// </summary>
    private Image DrawIcon_Search()
    {
        var bmp = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(bmp))
        using (var pen = new Pen(Color.White, 2f))
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            g.DrawEllipse(pen, 1, 1, 9, 9);
            g.DrawLine(pen, 9, 9, 14, 14);
        }
        return bmp;
    }

    /// <summary>
    /// A disk outline made of the body, a top shutter and a label rectangle.
    /// </summary>
    private Image DrawIcon_Save()
    {
        var bmp = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(bmp))
        using (var pen = new Pen(Color.White, 1.5f))
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            g.DrawRectangle(pen, 2, 2, 11, 11);
            g.DrawLine(pen, 5, 2, 5, 6);
            g.DrawLine(pen, 10, 2, 10, 6);
            g.DrawLine(pen, 5, 6, 10, 6);
            g.DrawRectangle(pen, 4, 9, 7, 4);
        }
        return bmp;
    }

    private Image DrawIcon_Delete()
    {
        var bmp = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(bmp))
        using (var pen = new Pen(Color.White, 2f))
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            g.DrawLine(pen, 3, 3, 12, 12);
            g.DrawLine(pen, 12, 3, 3, 12);
        }
        return bmp;
    }

    /// <summary>
    /// A printer outline built from three rectangles: paper tray, body and output sheet.
    /// </summary>
    private Image DrawIcon_Print()
    {
        var bmp = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(bmp))
        using (var pen = new Pen(Color.White, 1.5f))
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            g.DrawRectangle(pen, 3, 2, 9, 4);
            g.DrawRectangle(pen, 1, 6, 13, 6);
            g.DrawRectangle(pen, 4, 9, 7, 5);
        }
        return bmp;
    }

    private Image DrawIcon_Excel()
    {
        var bmp = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(bmp))
        using (var pen = new Pen(Color.White, 2f))
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            g.DrawLine(pen, 3, 3, 12, 12);
            g.DrawLine(pen, 12, 3, 3, 12);
        }
        return bmp;
    }

    private Image DrawIcon_Close()
    {
        var bmp = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(bmp))
        using (var pen = new Pen(Color.White, 2f))
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            g.DrawLine(pen, 3, 3, 12, 12);
            g.DrawLine(pen, 12, 3, 3, 12);
        }
        return bmp;
    }

    #endregion

    #region 디자이너

    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            // components is disposed only when managed resources are released; base disposal runs
            // in finally even if that throws.
            if (disposing && components != null) components.Dispose();
        }
        finally { base.Dispose(disposing); }
    }

    /// <summary>
    /// Left empty; all controls are created in InitializeComponent_Impl, which the constructor
    /// calls right after this.
    /// </summary>
    [DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    #endregion
}
