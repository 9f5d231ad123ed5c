/*
 * Maintains per-customer sales prices, a box price and a piece price for each product, in the
 * CAR061 table, scoped to the business unit in AppGlobals.CarSaupCD. The user picks a customer by
 * name or code, and ProSearch loads that customer's rows into the grid, joined to product details
 * from WJ020. Products are added through a product search that seeds their prices from the
 * customer's stored price or the product master, and ProSave writes each grid row back as an
 * update, insert or delete. Every method reads product code, name and prices by grid cell index 1
 * to 6, so the column order is shared by all of them. The customer code box is emptied whenever
 * the name box changes, so any code that fills both must set the name first. Further actions copy
 * the grid to another customer, wipe all of a customer's rows, print or export, and window bounds
 * and column widths persist in the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.Win32;

namespace SylaFen
{
    /// <summary>
    /// frmCAR0061 - 거래처별 매출상품단가 관리(차량) [CAR061]
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmCAR0061 : Form
    {
        // =================================================================
        // 상수
        // =================================================================
        private const string ProgId = "frmCAR0061";
        /// <summary>
        /// Registry key under HKEY_CURRENT_USER where SaveAllSettings writes, and RestoreSettings
        /// reads, window bounds, window state and column widths.
        /// </summary>
        private const string RegRoot = @"SOFTWARE\QUATAFEN\SETTINGS\frmCAR0061";

        /// <summary>
        /// Set by the Shown handler. Until then Resize does not save settings, so the SetBounds and
        /// WindowState changes that RestoreSettings makes during Load are not written straight
        /// back.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// Computed once in Load from AppGlobals.EmpCd; the copy-to-new-customer controls and their
        /// header label are visible only while this is true.
        /// </summary>
        private bool _isQuatafen = false;

        /// <summary>
        /// Each statement here keys a price row by business unit, customer code and product code.
        /// ProSave and ProDeleteRow use this one to remove one product's price for one customer.
        /// </summary>
        private const string SqlDelete =
            "DELETE FROM CAR061 WHERE saup_061 = @Saup AND custcd_061 = @Cust AND jpcd_061 = @Jp";

        /// <summary>
        /// Execute returns the number of affected rows, and ProSave uses it to tell whether the row
        /// exists: zero falls through to SqlInsert. CONVERT style 20 stores the server time as
        /// 'yyyy-mm-dd hh:mi:ss' text.
        /// </summary>
        private const string SqlUpdate =
            "UPDATE CAR061 SET boxga_061 = @Boxga, eaga_061 = @Eaga," +
            "  sys_delete = @User, sys_update = CONVERT(VARCHAR(50), GETDATE(), 20) " +
            "WHERE saup_061 = @Saup AND custcd_061 = @Cust AND jpcd_061 = @Jp";

        private const string SqlInsert =
        "INSERT INTO CAR061 (saup_061, custcd_061, jpcd_061, boxga_061, eaga_061," +
        "  sys_user, sys_insert, sys_update, sys_delete) " +
        "VALUES (@Saup, @Cust, @Jp, @Boxga, @Eaga, @User," +
        "  CONVERT(VARCHAR(50), GETDATE(), 20), CONVERT(VARCHAR(50), GETDATE(), 20), @User)";

        // =================================================================
        // 컨트롤
        // =================================================================
        private System.ComponentModel.IContainer? components;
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

        /// <summary>
        /// Shape of one ProSearch result row. Dapper fills the properties by matching the SQL
        /// column aliases, and every property is nullable because the LEFT JOIN can find no
        /// product-master row and the price columns can be NULL.
        /// </summary>
        private class PriceRow
        {
            public string? jpcd { get; set; }
            public string? jpnm { get; set; }
            public string? unit { get; set; }
            public string? danwi { get; set; }
            public decimal? boxga { get; set; }
            public decimal? eaga { get; set; }
        }

        /// <summary>
        /// InitializeComponent does nothing. Controls are built and wired by
        /// InitializeComponent_Impl, and the form-level events attached afterwards first fire when
        /// the form is loaded and shown.
        /// </summary>
        public frmCAR0061()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += frmCAR0061_Load;
            Shown += frmCAR0061_Shown;
            FormClosed += frmCAR0061_FormClosed;
            Resize += frmCAR0061_Resize;
        }

        /// <summary>
        /// Disposes the components container only when called through Dispose(). The form's child
        /// controls are released by base.Dispose through the Controls collection.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Left empty; all control creation and layout happen in InitializeComponent_Impl.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        // =================================================================
        // Load / Shown / Closed / Resize
        // =================================================================
        private void frmCAR0061_Load(object sender, EventArgs e)
        {
            // Trimming and upper-casing make surrounding spaces and letter case in the employee
            // code irrelevant; a null code becomes empty and sets the flag to false.
            string empCd = (AppGlobals.EmpCd ?? "").Trim().ToUpper();
            _isQuatafen = empCd == "QUATAFEN" || empCd == "1000";
            // Order here: toolbar visibility from permissions, then saved bounds, then the extra
            // controls. All three run before Shown, so the Resize caused by RestoreSettings is not
            // saved back.
            ApplyMenuPermission();
            RestoreSettings();
            ApplyQuatafenNewCustVisibility();
        }

        private void ApplyQuatafenNewCustVisibility()
        {
            // The copy-to-customer controls are shown only when _isQuatafen is true.
            foreach (Control c in new Control[] { txtNewNm, txtNewCd, btnPickNewCust, btnCopyToNew })
                c.Visible = _isQuatafen;
            btnPickNewCust.Visible = false; // 신규거래처 찾기 버튼 비표시
            // The new-customer header label has no field, so it is found through the Tag string
            // given to it in InitializeComponent_Impl; that Tag and this comparison must stay
            // identical.
            foreach (Control c in pnlSearch.Controls)
                if (c.Tag != null && c.Tag.ToString() == "NEWCUST_LBL") c.Visible = _isQuatafen;
        }

        /// <summary>
        /// From here on Resize saves settings. Focus starts in the customer name box, where Enter
        /// or F1 runs the customer search.
        /// </summary>
        private void frmCAR0061_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtCustNm.Focus();
        }

        private void frmCAR0061_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window's position and size are not its normal bounds, so they are not
            // stored. The upper-cased ProgId is the same value assigned to this form's Tag in
            // InitializeComponent_Impl, and nothing is called when the MDI parent is missing or is
            // not a frmMain.
            if (this.WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab(ProgId.ToUpperInvariant());
        }

        private void frmCAR0061_Resize(object sender, EventArgs e)
        {
            // Every resize after the form is shown rewrites all settings, so the registry holds
            // the latest non-minimized bounds and column widths.
            if (!_formShown) return;
            if (this.WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        // =================================================================
        // ProcessCmdKey - F키 단축키
        // =================================================================
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Each function key runs its toolbar button's action only while that button is visible
            // and enabled, so the permission flags applied in ApplyMenuPermission also block the
            // keys. Returning true consumes the key, and a blocked key falls through to base
            // processing. F12 and Esc are not gated.
            switch (keyData)
            {
                case Keys.F6:
                    if (btnSearch.Visible && btnSearch.Enabled) { ProSearch(); return true; }
                    break;
                case Keys.F8:
                    // F8 asks for the same confirmation as the Save button and consumes the key
                    // even when the user answers No.
                    if (btnSave.Visible && btnSave.Enabled)
                    { if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave(); return true; }
                    break;
                case Keys.F11:
                    if (btnDelete.Visible && btnDelete.Enabled) { ProDeleteRow(); return true; }
                    break;
                case Keys.F9:
                    if (btnPrint.Visible && btnPrint.Enabled)
                    { GridReportHelper.PrintGrid(this, dgv, this.Text, BuildReportCondition()); return true; }
                    break;
                case Keys.F10:
                    if (btnExcel.Visible && btnExcel.Enabled)
                    { GridReportHelper.ExcelExport(this, dgv, this.Text, BuildReportCondition()); return true; }
                    break;
                case Keys.F12:
                    AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape:
                    Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // =================================================================
        // 권한
        // =================================================================
        private void ApplyMenuPermission()
        {
            // An empty permission string leaves every button as created, which is visible.
            // Otherwise HasBit at positions 1 and 3 to 6 decides visibility, print setup shares
            // the print flag, and Close is never hidden here.
            string p = CarFormHelper.GetUseKey(ProgId);
            if (string.IsNullOrEmpty(p)) return;
            btnSearch.Visible     = CarFormHelper.HasBit(p, 1);
            btnSave.Visible       = CarFormHelper.HasBit(p, 3);
            btnDelete.Visible     = CarFormHelper.HasBit(p, 4);
            btnPrint.Visible      = CarFormHelper.HasBit(p, 5);
            btnPrintSetup.Visible = CarFormHelper.HasBit(p, 5);
            btnExcel.Visible      = CarFormHelper.HasBit(p, 6);
        }

        /// <summary>
        /// Read fresh on every use, so each query filters by the current AppGlobals.CarSaupCD; a
        /// null value becomes an empty string.
        /// </summary>
        private static string Saup => (AppGlobals.CarSaupCD ?? "").Trim();

        // =================================================================
        // ProSearch - 거래처 단가 조회
        // =================================================================
        private void ProSearch()
        {
            // The search uses the code box, not the name. When the code is empty the user is sent
            // to the name box, where the customer search fills in the code.
            string cust = txtCustCd.Text.Trim();
            if (cust.Length == 0)
            { MessageBox.Show("거래처를 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); txtCustNm.Focus(); return; }
            // CarFormHelper.CheckCarSaup gates every database action in this form; a false result
            // aborts with no further message here.
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;
            try
            {
                // The grid is cleared before the query, so an empty result or a failed query
                // leaves it empty rather than still showing another customer's rows.
                dgv.Rows.Clear();
                var sql = new System.Text.StringBuilder();
                sql.AppendLine("SELECT t.jpcd_061 AS jpcd, j.jpnm_020 AS jpnm,");
                sql.AppendLine("        j.unit_020 AS unit, j.danwi_020 AS danwi,");
                sql.AppendLine("        t.boxga_061 AS boxga, t.eaga_061 AS eaga");
                sql.AppendLine("  FROM CAR061 t");
                // LEFT JOIN keeps price rows whose product is missing from WJ020; such rows show
                // an empty name, spec and unit.
                sql.AppendLine("  LEFT JOIN WJ020 j ON j.jpcd_020 = t.jpcd_061");
                sql.AppendLine(" WHERE t.custcd_061 = @Cust");
                sql.AppendLine("   AND t.saup_061 = @Saup");
                // The sort clause is one of two fixed strings chosen by the radio buttons, so no
                // user text reaches the SQL. Name order puts products with no WJ020 row, whose
                // names are NULL, first in SQL Server.
                if (optSortName.Checked)
                    sql.AppendLine(" ORDER BY j.jpnm_020 ASC");
                else
                    sql.AppendLine(" ORDER BY t.jpcd_061 ASC");

                var rows = new List<PriceRow>();
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // Looks up the customer name on the same connection. Assigning txtCustNm.Text
                    // fires txtCustNm_TextChanged, which empties txtCustCd. If no name is found,
                    // the code box stays empty while the grid still loads rows for the local cust
                    // value, so a later save stops with the missing-customer warning and a delete
                    // does nothing.
                    txtCustNm.Text = conn.QueryFirstOrDefault<string>(
                        "SELECT sangho_030 FROM CAR030 WHERE saup_030 = @S AND custcd_030 = @C",
                        new { S = Saup, C = cust }) ?? "";
                    // Setting the name cleared the code; a found name puts it back.
                    if (txtCustNm.Text.Trim().Length > 0) txtCustCd.Text = cust;
                    rows = conn.Query<PriceRow>(sql.ToString(),
                        new { Cust = cust, Saup = Saup }).AsList();
                }

                // With no rows, only the message and status text change; the grid was already
                // cleared above.
                if (rows.Count == 0)
                {
                    MessageBox.Show("등록된 자료가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                // The wait cursor and suspended layout last only for the row-filling loop, and the
                // finally block restores both even if adding a row throws.
                this.Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                try
                {
                    int no = 0;
                    foreach (var r in rows)
                    {
                        no++;
                        // Values go in column order No, code, name, spec, unit, box price, piece
                        // price, and later code reads them back by the indexes 0 to 6. Prices are
                        // stored as FmtN text, so a zero price shows as an empty cell. No starts
                        // at 1 and follows the result order.
                        int idx = dgv.Rows.Add(
                            no,
                            r.jpcd?.Trim(),
                            r.jpnm?.Trim(),
                            r.unit?.Trim(),
                            r.danwi?.Trim(),    // 단위
                            FmtN(r.boxga),       // 박스가
                            FmtN(r.eaga)         // 낱개가
                        );
                        dgv.Rows[idx].Tag = r.jpcd; // 원본 코드 보존
                    }
                }
                finally
                {
                    dgv.ResumeLayout();
                    this.Cursor = Cursors.Default;
                }
                // The count is formatted with group separators; for example, 1234 rows shows as
                // 1,234.
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0061.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Turns a price into grid text using the current culture's number format. Null and 0 give
        /// an empty string, and whole values get no decimals (12000 → "12,000"). Other values are
        /// rounded to two places, then trailing zeros and a bare point are removed (1234.5 →
        /// "1,234.50" → "1,234.5"; 3.456 → "3.46"). ParseDec reads the text back by stripping
        /// commas.
        /// </summary>
        private static string FmtN(decimal? v)
        {
            if (!v.HasValue || v.Value == 0) return "";
            if (v.Value == Math.Truncate(v.Value)) return v.Value.ToString("N0");
            return v.Value.ToString("N2").TrimEnd('0').TrimEnd('.');
        }

        // =================================================================
        // ProSave - 단가 저장(UPSERT)
        // =================================================================
        private void ProSave()
        {
            // Commits any cell still in edit mode, so its typed value is in Cells[n].Value before
            // the rows are read.
            dgv.EndEdit();
            // The customer comes from the code box, which is empty whenever the name changed
            // without a successful lookup.
            string cust = txtCustCd.Text.Trim();
            if (cust.Length == 0)
            { MessageBox.Show("거래처를 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            if (dgv.Rows.Count == 0)
            { MessageBox.Show("저장할 자료가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // Each statement runs and commits on its own with no transaction, so an
                    // exception part-way leaves earlier rows written and later ones untouched. The
                    // status line is updated only when the loop finishes.
                    int saved = 0, deleted = 0;
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        string jpcd = row.Cells[1].Value?.ToString();
                        // Rows without a product code are skipped and counted in neither total.
                        if (string.IsNullOrEmpty(jpcd)) continue;

                        // Prices come from the grid text through ParseDec, so an empty or
                        // unreadable cell counts as 0.
                        decimal boxga = ParseDec(row.Cells[5].Value);
                        decimal eaga  = ParseDec(row.Cells[6].Value);

                        // 박스가 = 0, 낱개가 = 0 → DELETE (레코드 없음)
                        if (boxga == 0 && eaga == 0)
                        {
                            // A row with both prices 0 is the one UpdateRowMarker flags for
                            // deletion. The DELETE runs whether or not a record exists, so deleted
                            // counts such rows, not records actually removed. The row itself stays
                            // in the grid.
                            conn.Execute(SqlDelete,
                                new { Cust = cust, Saup = Saup, Jp = jpcd });
                            deleted++;
                            continue;
                        }

                        // Upsert: the update is tried first, and when it touches no row the same
                        // anonymous object feeds the insert, since it holds every parameter both
                        // statements use. saved counts updates and inserts alike.
                        var p = new { Cust = cust, Saup = Saup, Jp = jpcd,
                                      Boxga = boxga, Eaga = eaga, User = AppGlobals.EmpCd };
                        if (conn.Execute(SqlUpdate, p) == 0)
                            conn.Execute(SqlInsert, p);
                        saved++;
                    }
                    lblStatus.Text = $"  저장 완료 — 저장 {saved}건, 삭제 {deleted}건";
                }
                MessageBox.Show("저장이 완료되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0061.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { this.Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Accepts any cell or text value. Null gives 0; otherwise the text has its commas removed
        /// and is trimmed, then parsed under the current culture, and anything unparseable, such as
        /// empty text or letters, gives 0. Example: "1,234.5" becomes "1234.5" and then 1234.5.
        /// </summary>
        private static decimal ParseDec(object? v)
        {
            if (v == null) return 0;
            return decimal.TryParse(v.ToString()!.Replace(",", "").Trim(), out decimal d) ? d : 0;
        }

        // =================================================================
        // ProDeleteRow - 단가 삭제
        // =================================================================
        private void ProDeleteRow()
        {
            // Works on the grid's current row; with no row selected the user is told and nothing
            // else happens.
            if (dgv.CurrentRow == null)
            { MessageBox.Show("삭제할 행을 선택해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }

            string cust  = txtCustCd.Text.Trim();
            string jpcd  = dgv.CurrentRow.Cells[1].Value?.ToString();
            string jpnm  = dgv.CurrentRow.Cells[2].Value?.ToString();
            // A missing customer code or product code ends the method silently, before any prompt.
            if (string.IsNullOrEmpty(cust) || string.IsNullOrEmpty(jpcd)) return;
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;

            // DeleteConfirm.Show gets Button2, No, as the default, so pressing Enter on the prompt
            // does not delete; only an explicit Yes continues.
            if (DeleteConfirm.Show($"{jpcd} / {jpnm?.Trim()}  삭제 하겠습니까?",
                this.Text, MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            try
            {
                // The database row is deleted first, and the grid row is removed only after that
                // succeeds, so a failed delete leaves the grid unchanged. The remaining rows keep
                // their old No values.
                using (SqlConnection conn = DbHelper.GetMainConnection())
                    conn.Execute(SqlDelete, new { Cust = cust, Saup = Saup, Jp = jpcd });
                dgv.Rows.RemoveAt(dgv.CurrentRow.Index);
                lblStatus.Text = $"  삭제 완료 — {jpcd}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0061.ProDeleteRow", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // =================================================================
        // 신규거래처로 복사
        // =================================================================
        private void btnCopyToNew_Click(object? sender, EventArgs e)
        {
            // Copies the prices now in the grid, including unsaved edits and added rows, to the
            // customer in txtNewCd. The target code must be filled, the grid must not be empty,
            // and the target must differ from the source code, ignoring case.
            string newCust = txtNewCd.Text.Trim();
            if (newCust.Length == 0)
            { MessageBox.Show("신규거래처 코드를 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            if (dgv.Rows.Count == 0)
            { MessageBox.Show("복사할 품목이 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            if (string.Equals(newCust, txtCustCd.Text.Trim(), StringComparison.OrdinalIgnoreCase))
            { MessageBox.Show("원본과 동일한 거래처입니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;

            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // Any existing rows of the target customer are wiped first, since SqlInsert is
                    // a plain insert on the unit, customer and product key. Declining the prompt
                    // returns with the target untouched.
                    int existed = conn.ExecuteScalar<int>(
                        "SELECT COUNT(*) FROM CAR061 WHERE saup_061 = @S AND custcd_061 = @C",
                        new { S = Saup, C = newCust });
                    if (existed > 0)
                    {
                        if (DeleteConfirm.Show(
                            $"신규거래처에 이미 {existed}건의 품목이 있습니다.{Environment.NewLine}전체 삭제 후 복사하시겠습니까?",
                            this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
                        // The wipe and the inserts below are separate statements without a
                        // transaction, so an insert failure after this point leaves the target
                        // with only the rows copied so far.
                        conn.Execute("DELETE FROM CAR061 WHERE saup_061 = @S AND custcd_061 = @C",
                            new { S = Saup, C = newCust });
                    }
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        string jpcd = row.Cells[1].Value?.ToString();
                        if (string.IsNullOrEmpty(jpcd)) continue;
                        decimal boxga = ParseDec(row.Cells[5].Value);
                        decimal eaga  = ParseDec(row.Cells[6].Value);
                        // Rows with both prices 0, which a save would delete, are not copied.
                        if (boxga == 0 && eaga == 0) continue;
                        conn.Execute(SqlInsert,
                            new { Saup = Saup, Cust = newCust, Jp = jpcd,
                                  Boxga = boxga, Eaga = eaga, User = AppGlobals.EmpCd });
                    }
                }
                lblStatus.Text = $"  신규거래처 [{newCust}] 으로 복사 완료";
                MessageBox.Show("복사가 완료되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0061.CopyToNew", ex);
                MessageBox.Show("복사 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnClearAll_Click(object? sender, EventArgs e)
        {
            // Does nothing when no customer code is set. The count is read first so the prompts
            // can state how many rows will go.
            string cust = txtCustCd.Text.Trim();
            if (cust.Length == 0) return;
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;

            int cnt;
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                    cnt = conn.ExecuteScalar<int>(
                        "SELECT COUNT(*) FROM CAR061 WHERE saup_061 = @S AND custcd_061 = @C",
                        new { S = Saup, C = cust });
            }
            catch (Exception ex)
            {
                // A failed count stops here, before either confirmation is shown.
                ErrorLogger.Log("frmCAR0061.ClearAll.count", ex);
                MessageBox.Show("삭제 대상 확인 중 오류가 발생했습니다." + Environment.NewLine + ex.Message,
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // A customer with no rows gets an information message instead of the prompts.
            if (cnt == 0)
            {
                MessageBox.Show($"거래처 [{cust}] {txtCustNm.Text.Trim()} 에 등록된 품목이 없습니다.",
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // 1단계 안내
            if (MessageBox.Show(
                "⚠ 품목 전체 삭제" + Environment.NewLine + Environment.NewLine +
                $"거래처 : [{cust}] {txtCustNm.Text.Trim()}" + Environment.NewLine +
                $"삭제 건수 : {cnt:#,##0} 건 (이 거래처의 품목 전부)" + Environment.NewLine + Environment.NewLine +
                "이 거래처에 등록된 품목이 모두 지워집니다." + Environment.NewLine +
                "지운 뒤에는 되돌릴 수 없습니다." + Environment.NewLine + Environment.NewLine +
                "정말 삭제하시겠습니까?",
                this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            // 2단계 최종 확인
            if (MessageBox.Show(
                $"마지막 확인입니다.{Environment.NewLine}{Environment.NewLine}" +
                $"[{cust}] {txtCustNm.Text.Trim()} 의 품목 {cnt:#,##0}건을 삭제합니다.",
                this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.OK)
                return;

            // Reached only after both prompts are accepted; each defaults to its non-destructive
            // button, No and then Cancel.
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // n is the number of rows the DELETE removed, which can differ from cnt if the
                    // table changed between the count and the delete. The grid is cleared to
                    // match.
                    int n = conn.Execute(
                        "DELETE FROM CAR061 WHERE saup_061 = @S AND custcd_061 = @C",
                        new { S = Saup, C = cust });
                    lblStatus.Text = $"  거래처 [{cust}] 품목 {n}건 삭제";
                    dgv.Rows.Clear();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0061.ClearAll", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        // =================================================================
        // BuildReportCondition
        // =================================================================
        private string BuildReportCondition()
        {
            // Builds the condition line handed to GridReportHelper for print and Excel export:
            // empty with no customer code, otherwise the code and name in brackets.
            if (string.IsNullOrEmpty(txtCustCd.Text.Trim())) return "";
            return $"[ 거래처: {txtCustCd.Text.Trim()} {txtCustNm.Text.Trim()} ]";
        }

        // =================================================================
        // 상품마스터 단가 조회
        // =================================================================
        private void ProDangaSearch(string jpcd, ref decimal boxga, ref decimal eaga)
        {
            // Seeds the prices for a product being added. Both outputs start at 0, then the
            // customer's stored CAR061 price is used, and only when both of those are 0 does the
            // product master WJ020 supply them. An empty product code returns 0 and 0.
            boxga = 0; eaga = 0;
            if (string.IsNullOrEmpty(jpcd)) return;
            string cust = txtCustCd.Text.Trim();
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                {
                    // ① 이 거래처에서 전에 쓴 단가가 있으면 그걸 사용
                    if (!string.IsNullOrEmpty(cust))
                    {
                        // This step is skipped when the code box is empty. TOP 1 takes one row for
                        // the unit, customer and product key, and Dapper's untyped row is read
                        // through IDictionary by the aliases B and E.
                        var hist = conn.QueryFirstOrDefault(
                            "SELECT TOP 1 boxga_061 AS B, eaga_061 AS E FROM CAR061 " +
                            "WHERE saup_061 = @S AND custcd_061 = @C AND jpcd_061 = @J",
                            new { C = cust, J = jpcd, S = Saup });
                        if (hist != null)
                        {
                            var h = (IDictionary<string, object>)hist;
                            boxga = ToDec(h["B"]);
                            eaga  = ToDec(h["E"]);
                        }
                    }
                    // ② 없으면 상품마스터 현행 단가
                    if (boxga == 0 && eaga == 0)
                    {
                        // Chooses which WJ020 price column pair to read from AppGlobals.LogSaleGb.
                        // Only its first character counts, an empty value means H, and anything
                        // outside a to h falls back to a. Examples: "c" reads boxgac_020 and
                        // eagac_020; "" reads boxgah_020; "Z9" gives "z", which is rejected, so
                        // column a is used.
                        string col = (AppGlobals.LogSaleGb ?? "").ToUpperInvariant().Trim();
                        if (col.Length == 0) col = "H";
                        col = char.ToLowerInvariant(col[0]).ToString();
                        if ("abcdefgh".IndexOf(col, StringComparison.Ordinal) < 0) col = "a";
                        // The column letter is interpolated into the SQL text; the check above
                        // limits it to one of eight letters before it gets here.
                        var danga = conn.QueryFirstOrDefault(
                            $"SELECT boxga{col}_020 AS B, eaga{col}_020 AS E FROM WJ020 WHERE jpcd_020 = @J",
                            new { J = jpcd });
                        if (danga != null)
                        {
                            var r = (IDictionary<string, object>)danga;
                            boxga = ToDec(r["B"]);
                            eaga  = ToDec(r["E"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, with no message. Both outputs are then 0, because any
                // failure happens before they are assigned from a row, so the product is added
                // with empty prices.
                ErrorLogger.Log("frmCAR0061.ProDangaSearch", ex);
            }
        }

        /// <summary>
        /// Converts a database value: null or DBNull gives 0, otherwise its text is parsed, and
        /// anything unparseable gives 0.
        /// </summary>
        private static decimal ToDec(object? v)
        {
            if (v == null || v == DBNull.Value) return 0;
            return decimal.TryParse(v.ToString(), out decimal d) ? d : 0;
        }

        // =================================================================
        // 이벤트 핸들러
        // =================================================================

        private bool _syncing = false;   // selection↔panel 동기화 재진입 방지

        // ---------- D. 행 선택 → 하단 폼 동기화 ----------
        private void dgv_CurrentCellChanged(object? sender, EventArgs e)
        {
            // Copies the current row's code, name, spec, unit and prices into the panel. _syncing
            // is held during the copy, so any handler that checks it ignores events raised
            // meanwhile. The copy overwrites txtJEPUM, the product search box, with the row's
            // name.
            if (_syncing || dgv.CurrentRow == null || dgv.CurrentRow.Index < 0) return;
            var row = dgv.CurrentRow;
            _syncing = true;
            try
            {
                lblJPCD.Text  = row.Cells[1].Value?.ToString() ?? "";
                txtJEPUM.Text = row.Cells[2].Value?.ToString() ?? "";
                txtUNIT.Text  = row.Cells[3].Value?.ToString() ?? "";
                txtDANWI.Text = row.Cells[4].Value?.ToString() ?? "";
                txtBOXGA.Text = row.Cells[5].Value?.ToString() ?? "";
                txtEAGA.Text  = row.Cells[6].Value?.ToString() ?? "";
            }
            finally { _syncing = false; }
        }

        // 하단 박스가/낱개가 수정 → 선택 행에 즉시 반영 (F8 없이)
        private void txtBOXGA_Leave(object? sender, EventArgs e) { if (!_syncing) ApplyPanelToRow(); }
        /// <summary>
        /// Leaving either price box applies both boxes to the current row, unless a sync is in
        /// progress.
        /// </summary>
        private void txtEAGA_Leave(object?  sender, EventArgs e) { if (!_syncing) ApplyPanelToRow(); }

        private void ApplyPanelToRow()
        {
            // Needs a current row. _syncing is held so that refilling the boxes during the
            // write-back cannot start another sync.
            if (dgv.CurrentRow == null || dgv.CurrentRow.Index < 0) return;
            _syncing = true;
            try
            {
                var row = dgv.CurrentRow;
                // Example: box text "1,200.50" parses to 1200.50 and is written back as "1,200.5";
                // text "abc" parses to 0 and leaves the cell empty.
                decimal b = ParseDec(txtBOXGA.Text);
                decimal g = ParseDec(txtEAGA.Text);
                // Panel prices are written back with FmtN as in ProSearch, so a fraction is kept,
                // and zero becomes an empty cell. The text boxes are then refilled from the cells,
                // so they show exactly what will be saved.
                row.Cells[5].Value = FmtN(b);
                row.Cells[6].Value = FmtN(g);
                // The marker is refreshed before the boxes are refilled, so a row whose prices
                // both became 0 is flagged for deletion at once.
                UpdateRowMarker(row);
                txtBOXGA.Text = row.Cells[5].Value?.ToString();
                txtEAGA.Text  = row.Cells[6].Value?.ToString();
            }
            finally { _syncing = false; }
        }

        /// <summary>
        /// Column 0 serves as both row number and deletion flag. When both price cells parse to 0
        /// it shows the deletion text in red bold, matching the rows ProSave will delete; otherwise
        /// it shows the row's index plus one in black, so the row at index 3 shows 4.
        /// </summary>
        private void UpdateRowMarker(DataGridViewRow row)
        {
            bool deleted = ParseDec(row.Cells[5].Value) == 0 &&
                           ParseDec(row.Cells[6].Value) == 0;
            if (deleted)
            {
                row.Cells[0].Value           = "삭제";
                row.Cells[0].Style.ForeColor = Color.Red;
                row.Cells[0].Style.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            }
            else
            {
                row.Cells[0].Value           = (row.Index + 1).ToString();
                row.Cells[0].Style.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Runs after the user finishes editing any cell. Only the price columns 5 and 6 are
        /// editable, and the marker is recomputed from them; an index below 0 is ignored.
        /// </summary>
        private void dgv_CellEndEdit(object? sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            UpdateRowMarker(dgv.Rows[e.RowIndex]);
        }

        // ---------- A. 품목 Enter → 추가 ----------
        private void txtJEPUM_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter or F1 in the product box runs the product search. SuppressKeyPress keeps the
            // key from also being processed by the text box.
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                AddRowFromJepum();
            }
        }

        private void btnAddRow_Click(object? sender, EventArgs e) => AddRowFromJepum();

        private void AddRowFromJepum()
        {
            // The product box text is the search clue; an empty box does nothing.
            string txt = txtJEPUM.Text.Trim();
            if (txt.Length == 0) return;
            try
            {
                // JepumSearchHelper.Search returns the chosen product or null. On null the cursor
                // goes back to the product box with its text selected.
                var result = JepumSearchHelper.Search(txt, "", "매출처", "", "", "B", this, false);
                if (result == null) { txtJEPUM.Focus(); txtJEPUM.SelectAll(); return; }

                var jpcd  = result.JpCd  ?? "";
                var jpnm  = result.JpNm  ?? "";
                var unit  = result.Unit  ?? "";
                var danwi = result.Danwi ?? "";

                // 중복 체크
                foreach (DataGridViewRow r in dgv.Rows)
                {
                    // Duplicates are matched on the trimmed product code against every grid row. A
                    // match only moves the current cell to that row and reports it, leaving its
                    // prices as they are.
                    if ((r.Cells[1].Value?.ToString() ?? "").Trim() == jpcd.Trim())
                    {
                        dgv.CurrentCell = r.Cells[2];
                        txtJEPUM.Focus(); txtJEPUM.SelectAll();
                        lblStatus.Text = "  이미 등록된 품목 — " + jpcd + " " + jpnm;
                        return;
                    }
                }

                // 새 행: 마지막
                decimal boxga = 0, eaga = 0;
                // Prices come from the customer's stored price or the product master; both stay 0
                // when neither has one.
                ProDangaSearch(jpcd, ref boxga, ref eaga);

                // The No value is the row count before the add plus one, which is the new row's
                // position. The row exists only in the grid until the next save.
                int newRow = dgv.Rows.Add(
                    dgv.Rows.Count + 1, jpcd, jpnm, unit, danwi,
                    FmtN(boxga),
                    FmtN(eaga));
                dgv.Rows[newRow].Tag = jpcd;
                // With both prices 0 the new row is marked for deletion at once, so a save removes
                // it unless a price is entered first.
                UpdateRowMarker(dgv.Rows[newRow]);
                // Moving the current cell raises CurrentCellChanged, which fills the panel and
                // puts the product name into txtJEPUM; the SelectAll below lets the next typed
                // clue replace it.
                dgv.CurrentCell = dgv.Rows[newRow].Cells[2];

                txtJEPUM.Focus(); txtJEPUM.SelectAll();
                lblStatus.Text = "  추가됨 — " + jpcd + " " + jpnm;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0061.AddRowFromJepum", ex);
                MessageBox.Show("추가 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
        private void btnSave_Click(object? sender, EventArgs e)
        {
            // Same confirmation as F8; the save runs only on Yes.
            if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave();
        }
        private void btnDelete_Click(object? sender, EventArgs e) => ProDeleteRow();
        private void btnPrint_Click(object? sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, this.Text, BuildReportCondition());
        private void btnExcel_Click(object? sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, this.Text, BuildReportCondition());
        private void btnPrintSetup_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object? sender, EventArgs e) => Close();

        private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();
        private void btnPickNewCust_Click(object? sender, EventArgs e) => DoNewCustSearch();

        // 거래처코드 Enter → 조회
        private void txtCustCd_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter in the code box searches with the typed code directly, and ProSearch's lookup
            // fills in the name.
            if (e.KeyCode == Keys.Enter) { ProSearch(); e.SuppressKeyPress = true; }
        }

        private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoCustSearch();
            }
        }

        /// <summary>
        /// Because of this handler, any code that sets both boxes must set the name first and the
        /// code second, as DoCustSearch, ProSearch and txtCustCd_Leave do.
        /// </summary>
        private void txtCustNm_TextChanged(object? sender, EventArgs e)
        {
            // Any change of the name also clears the code, so an old code cannot be searched or saved
            // under a blank or different name.
            txtCustCd.Text = "";
        }

        private void DoCustSearch()
        {
            // Uses the name box as the search clue; an empty clue only returns focus to the box.
            string clue = (txtCustNm.Text ?? "").Trim();
            if (clue.Length == 0) { txtCustNm.Focus(); return; }
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;
            try
            {
                // CarCustSearchHelper.SearchSales returns the chosen customer or null. On null the
                // user stays in the name box with the text selected.
                var result = CarCustSearchHelper.SearchSales(clue, true);
                if (result == null) { txtCustNm.Focus(); txtCustNm.SelectAll(); return; }
                // Name before code, because setting the name clears the code. The prices are then
                // loaded and focus moves to the product box for adding rows. Errors here are
                // logged without a message.
                txtCustNm.Text = (result.Name ?? "").Trim();
                txtCustCd.Text = (result.Code ?? "").Trim();
                ProSearch();
                txtJEPUM.Focus();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR0061.DoCustSearch", ex); }
        }

        private void txtCustCd_Leave(object? sender, EventArgs e)
        {
            // Resolves a typed code to a name when the box is left. An empty code clears the name.
            // A code with no match in CAR030 ends with both boxes empty, because setting the empty
            // name also clears the code, while a valid code keeps its value and gets its name.
            string cd = txtCustCd.Text.Trim();
            if (cd.Length == 0) { txtCustNm.Text = ""; return; }
            txtCustNm.Text = CarCustName(cd);
            // Setting the name cleared the code; a found name puts it back.
            if (txtCustNm.Text.Trim().Length > 0) txtCustCd.Text = cd;
        }

        /// <summary>
        /// Looks up a customer's trading name in CAR030 for the current business unit. Returns ""
        /// both when no row matches and when the query throws, with no logging.
        /// </summary>
        private static string CarCustName(string custCd)
        {
            try
            {
                using (SqlConnection conn = DbHelper.GetMainConnection())
                    return conn.QueryFirstOrDefault<string>(
                        "SELECT sangho_030 FROM CAR030 WHERE saup_030 = @S AND custcd_030 = @C",
                        new { S = Saup, C = custCd }) ?? "";
            }
            catch { return ""; }
        }

        // 신규거래처
        private void txtNewNm_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoNewCustSearch();
            }
        }

        private void txtNewNm_TextChanged(object? sender, EventArgs e)
        {
            // Same rule as for the main customer: changing the target name clears the target code.
            txtNewCd.Text = "";
        }

        private void DoNewCustSearch()
        {
            // Mirrors DoCustSearch for the copy target but loads no prices. Focus then moves to
            // the copy button, so Enter starts the copy.
            string clue = (txtNewNm.Text ?? "").Trim();
            if (clue.Length == 0) { txtNewNm.Focus(); return; }
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;
            try
            {
                var result = CarCustSearchHelper.SearchSales(clue, true);
                if (result == null) { txtNewNm.Focus(); txtNewNm.SelectAll(); return; }
                txtNewNm.Text = (result.Name ?? "").Trim();
                txtNewCd.Text = (result.Code ?? "").Trim();
                btnCopyToNew.Focus();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR0061.DoNewCustSearch", ex); }
        }

        private void txtNewCd_Leave(object? sender, EventArgs e)
        {
            // Same resolution as txtCustCd_Leave, applied to the copy target: an unknown code is
            // cleared along with its name.
            string cd = txtNewCd.Text.Trim();
            if (cd.Length == 0) { txtNewNm.Text = ""; return; }
            txtNewNm.Text = CarCustName(cd);
            if (txtNewNm.Text.Trim().Length > 0) txtNewCd.Text = cd;
        }

        // =================================================================
        // 설정 저장 / 복원
        // =================================================================
        private void SaveAllSettings()
        {
            // Writes position, size, window state and every column's width, hidden columns
            // included, as DWORD values; CreateSubKey opens the key or creates it. WindowState is
            // stored as its enum number, for example 2 for maximized. Failures are logged and
            // otherwise ignored.
            try
            {
                using (RegistryKey? rk = Registry.CurrentUser.CreateSubKey(RegRoot))
                {
                    if (rk == null) return;
                    rk.SetValue("FORM_LEFT",   this.Left,   RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP",    this.Top,    RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH",  this.Width,  RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
                    rk.SetValue("FORM_STATE",  (int)this.WindowState, RegistryValueKind.DWord);
                    for (int i = 0; i < dgv.Columns.Count; i++)
                        rk.SetValue("COL_W_" + i, dgv.Columns[i].Width, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmCAR0061.SaveAllSettings", ex); }
        }

        private void RestoreSettings()
        {
            try
            {
                // With no key yet, the size and position set in InitializeComponent_Impl stay.
                // Missing values fall back to 1100 by 700 at 60,60, and width and height are
                // raised to at least the form's 800 by 500 minimum.
                using (RegistryKey? rk = Registry.CurrentUser.OpenSubKey(RegRoot))
                {
                    if (rk == null) return;
                    int w  = RegGetInt(rk, "FORM_WIDTH",  1100);
                    int h  = RegGetInt(rk, "FORM_HEIGHT", 700);
                    int x  = RegGetInt(rk, "FORM_LEFT",   60);
                    int y  = RegGetInt(rk, "FORM_TOP",    60);
                    w = Math.Max(w, this.MinimumSize.Width);
                    h = Math.Max(h, this.MinimumSize.Height);
                    var sc = Screen.PrimaryScreen!.WorkingArea;
                    // A saved position that is negative or within 200 pixels of the right or
                    // bottom edge of the primary screen's working area is reset to 60. Example: on
                    // a 1920-wide working area, x = 1800 exceeds 1720 and becomes 60.
                    if (x < 0 || x > sc.Width - 200) x = 60;
                    if (y < 0 || y > sc.Height - 200) y = 60;
                    this.SetBounds(x, y, w, h);
                    // Only the stored value 2, Maximized, is restored; anything else, including a
                    // missing value, opens the window in the normal state.
                    this.WindowState = RegGetInt(rk, "FORM_STATE", 0) == 2
                        ? FormWindowState.Maximized : FormWindowState.Normal;
                    // Saved widths are applied only when column 0's entry exists. A width of 10 or
                    // less is ignored, and that column keeps its current width.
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
            catch (Exception ex) { ErrorLogger.Log("frmCAR0061.RestoreSettings", ex); }
        }

        /// <summary>
        /// Reads a registry value as an int through its text form; a missing or non-numeric value
        /// returns the default.
        /// </summary>
        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            object? v = rk.GetValue(name);
            if (v == null) return defaultVal;
            return int.TryParse(v.ToString(), out int i) ? i : defaultVal;
        }
        // =================================================================
        // UI 초기화
        // =================================================================
        private void InitializeComponent_Impl()
        {
            // Creates every control, attaches all event handlers, then lays out the toolbar, the
            // two-row search panel, the grid and the status bar. The grid's column order set below
            // is the index contract the rest of the form reads by.
            tsMain = new ToolStrip();
            btnSearch     = new ToolStripButton();
            btnSave       = new ToolStripButton();
            btnDelete     = new ToolStripButton();
            btnPrint      = new ToolStripButton();
            btnExcel      = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose      = new ToolStripButton();

            pnlSearch      = new Panel();
            txtCustCd      = new TextBox();
            txtCustNm      = new TextBox();
            btnPickCust    = new Button();
            optSortCode    = new RadioButton();
            optSortName    = new RadioButton();
            txtNewCd       = new TextBox();
            txtNewNm       = new TextBox();
            btnPickNewCust = new Button();
            btnCopyToNew   = new Button();
            btnClearAll    = new Button();
            lblJPCD        = new Label();
            txtJEPUM       = new TextBox();
            txtUNIT        = new TextBox();
            txtDANWI       = new TextBox();
            txtBOXGA       = new TextBox();
            txtEAGA        = new TextBox();
            cboDANGB       = new ComboBox();
            btnAddRow      = new Button();

            dgv            = new DataGridView();
            stBar          = new StatusStrip();
            lblStatus      = new ToolStripStatusLabel();

            // ── 이벤트 연결 ──
            btnSearch.Click      += btnSearch_Click;
            btnSave.Click        += btnSave_Click;
            btnDelete.Click      += btnDelete_Click;
            btnPrint.Click       += btnPrint_Click;
            btnExcel.Click       += btnExcel_Click;
            btnPrintSetup.Click  += btnPrintSetup_Click;
            btnClose.Click       += btnClose_Click;
            txtCustCd.KeyDown    += txtCustCd_KeyDown;
            txtCustCd.Leave      += txtCustCd_Leave;
            txtCustNm.KeyDown    += txtCustNm_KeyDown;
            txtCustNm.TextChanged += txtCustNm_TextChanged;
            btnPickCust.Click    += btnPickCust_Click;
            txtNewCd.Leave       += txtNewCd_Leave;
            txtNewNm.KeyDown     += txtNewNm_KeyDown;
            txtNewNm.TextChanged += txtNewNm_TextChanged;
            btnPickNewCust.Click += btnPickNewCust_Click;
            btnCopyToNew.Click   += btnCopyToNew_Click;
            btnClearAll.Click    += btnClearAll_Click;
            txtJEPUM.KeyDown     += txtJEPUM_KeyDown;
            txtBOXGA.Leave       += txtBOXGA_Leave;
            txtEAGA.Leave        += txtEAGA_Leave;
            btnAddRow.Click      += btnAddRow_Click;
            dgv.CurrentCellChanged += dgv_CurrentCellChanged;
            dgv.CellEndEdit      += dgv_CellEndEdit;

            // Layout is suspended while the form and its children are configured, then resumed at
            // the end with one PerformLayout.
            SuspendLayout();

            // ── Form ──
            Text            = "매출상품목록(차량)";
            // The Tag is ProgId in upper case, the same key FormClosed passes to RemoveMenuTab.
            Tag             = ProgId.ToUpperInvariant();
            BackColor       = Color.FromArgb(240, 242, 248);
            AutoScaleMode   = AutoScaleMode.None;
            MinimumSize     = new Size(800, 500);
            KeyPreview      = true;
            ImeMode         = ImeMode.Hangul;
            WindowState     = FormWindowState.Normal;
            // Starting size; RestoreSettings replaces it during Load when saved bounds exist.
            Size            = new Size(1300, 800);

            // ── 툴바 ──
            tsMain.BackColor             = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle             = ToolStripGripStyle.Hidden;
            tsMain.Padding               = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize      = new Size(20, 20);
            // DarkRenderer and ToolBarHelper.SetTsBtn style the toolbar. Each caption names the
            // shortcut that ProcessCmdKey handles for that button.
            tsMain.Renderer              = new DarkRenderer();

            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnSave, "저장(F8)", DrawIcon_Save(), ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete, "삭제(F11)", DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", DrawIcon_Print(), ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);

            // Buttons are grouped by separators: search; save and delete; print, print setup and
            // Excel; close.
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnSave, btnDelete, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(), btnClose
            });

            // ── 검색 패널 ──
            pnlSearch.Dock       = DockStyle.Top;
            pnlSearch.Height     = 98;
            pnlSearch.BackColor  = Color.FromArgb(230, 235, 248);
            pnlSearch.Padding    = new Padding(0, 2, 4, 2);

            // The panel has two rows: headers at y 2 and inputs at y 24. The name box spans x 0 to
            // 200 and the code box 200 to 260, under one 260-wide header.
            int rx = 0;
            int ry1 = 2, ry2 = 24;
            // 매출처 — 상호명 먼저, 코드 뒤
            AddHdr(pnlSearch, "매출처", rx, ry1, 260);
            txtCustNm.Location = new Point(rx, ry2);       txtCustNm.Size = new Size(200, 24);
            txtCustNm.ReadOnly = false; txtCustNm.BackColor = Color.White;
            txtCustNm.Font = new Font("굴림", 10F, FontStyle.Bold); txtCustNm.TabStop = true; txtCustNm.ImeMode = ImeMode.Hangul;
            txtCustCd.Location = new Point(rx + 200, ry2); txtCustCd.Size = new Size(60, 24);
            txtCustCd.MaxLength = 15;
            txtCustCd.Font = new Font("굴림", 10F, FontStyle.Bold); txtCustCd.BackColor = Color.White;
            btnPickCust.Location = new Point(0, 0); btnPickCust.Size = new Size(0, 0); btnPickCust.Visible = false; // 구 선택 버튼 비표시(Enter/F1로)

            // Working x positions: cx2Sort = 260, just after the code box, and cx2 = 384. The
            // clear-all button sits at 268 with width 116 and ends at 384. The two sort buttons
            // start at 388 and 462, the new-customer block begins at ncx = 552, and the copy
            // button starts at 812.
            int cx2Sort = rx + 200 + 60;
            int cx2     = cx2Sort + 124;
            // optSortCode/Name — 코드순/상품명순
            optSortCode.Text = "코드순";   optSortCode.Location = new Point(cx2 + 4, ry2); optSortCode.Size = new Size(72, 24);
            // Code order is the default, matching the ORDER BY that ProSearch uses when the name
            // option is unchecked.
            optSortCode.Checked = true;   optSortCode.Font = new Font("굴림", 10F, FontStyle.Bold);
            optSortName.Text = "상품명순"; optSortName.Location = new Point(cx2 + 78, ry2); optSortName.Size = new Size(86, 24);
            optSortName.Font = new Font("굴림", 10F, FontStyle.Bold);
            // 신규거래처(전용 계정에서만 표시)
            int ncx = cx2 + 168;
            // This header label is not kept in a field; its Tag lets
            // ApplyQuatafenNewCustVisibility find it and show or hide it with the new-customer
            // controls.
            var lblNC = new Label() { Text = "신규거래처", AutoSize = false, Location = new Point(ncx, 2), Size = new Size(260, 22), ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle, Font = new Font("굴림", 10F, FontStyle.Bold), Tag = "NEWCUST_LBL" };
            txtNewNm.Location = new Point(ncx, ry2); txtNewNm.Size = new Size(200, 24);
            txtNewNm.ReadOnly = false; txtNewNm.BackColor = Color.White;
            txtNewNm.Font = new Font("굴림", 10F, FontStyle.Bold); txtNewNm.TabStop = true; txtNewNm.ImeMode = ImeMode.Hangul;
            txtNewCd.Location = new Point(ncx + 200, ry2); txtNewCd.Size = new Size(60, 24);
            txtNewCd.MaxLength = 15;
            txtNewCd.Font = new Font("굴림", 10F, FontStyle.Bold); txtNewCd.BackColor = Color.White;
            btnPickNewCust.Location = new Point(0, 0); btnPickNewCust.Size = new Size(0, 0); btnPickNewCust.Visible = false;
            int ncx2 = ncx + 200 + 60;
            btnCopyToNew.Text = "신규거래처로 복사"; btnCopyToNew.Location = new Point(ncx2, ry2); btnCopyToNew.Size = new Size(160, 24);
            btnCopyToNew.Font = new Font("굴림", 9F, FontStyle.Bold);
            btnCopyToNew.FlatStyle = FlatStyle.Flat; btnCopyToNew.BackColor = Color.FromArgb(40, 140, 60); btnCopyToNew.ForeColor = Color.White;
            // btnClearAll — 선택 거래처 품목 전체 삭제(위험 동작: 빨강)
            btnClearAll.Text = "⚠ 품목전체삭제";
            btnClearAll.Location = new Point(cx2Sort + 8, ry2);  // 같은 줄
            btnClearAll.Size = new Size(116, 24);
            btnClearAll.Font = new Font("굴림", 9F, FontStyle.Bold);
            btnClearAll.FlatStyle = FlatStyle.Flat;
            btnClearAll.BackColor = Color.FromArgb(150, 20, 20);
            btnClearAll.ForeColor = Color.White;
            btnClearAll.FlatAppearance.BorderColor = Color.FromArgb(90, 10, 10);
            btnClearAll.FlatAppearance.BorderSize = 2;
            btnClearAll.Cursor = Cursors.Hand;
            // 2줄 하단 폼
            int w1 = 180, w2 = 80, w3 = 80, w4 = 50, w5 = 70, w6 = 100;
            // Product row offsets: fx2 = 0, fx3 = 0 + 180 + 80 = 260, fx4 = 340, fx5 = 390. The
            // product header covers the 180-wide search box and the 80-wide code label beside it.
            int fx2 = 0, fx3 = fx2 + w1 + w2, fx4 = fx3 + w3, fx5 = fx4 + w4;

            AddHdr(pnlSearch, "상품", fx2, 50, w1 + w2);
            txtJEPUM.Location = new Point(fx2, 72); txtJEPUM.Size = new Size(w1, 24);
            txtJEPUM.MaxLength = 30; txtJEPUM.Font = new Font("굴림", 10F, FontStyle.Bold); txtJEPUM.BackColor = Color.White;
            txtJEPUM.ImeMode = ImeMode.Hangul;
            // lblJPCD shows the current row's product code and is filled by
            // dgv_CurrentCellChanged.
            lblJPCD.Text = ""; lblJPCD.Location = new Point(fx2 + w1, 72); lblJPCD.Size = new Size(w2, 24);
            lblJPCD.TextAlign = ContentAlignment.MiddleCenter; lblJPCD.BorderStyle = BorderStyle.Fixed3D;
            lblJPCD.BackColor = Color.FromArgb(224, 224, 224); lblJPCD.Font = new Font("굴림", 10F, FontStyle.Bold);
            // btnAddRow (숨김 — Enter키로 처리)
            btnAddRow.Text = "+"; btnAddRow.Location = new Point(0, 0); btnAddRow.Size = new Size(0, 0); btnAddRow.Visible = false;

            AddHdr(pnlSearch, "규격", fx3, 50, w3);
            txtUNIT.Location = new Point(fx3, 72); txtUNIT.Size = new Size(w3, 24);
            // The spec and unit boxes are read-only and skipped by Tab; they only display the
            // current row's values.
            txtUNIT.ReadOnly = true; txtUNIT.BackColor = Color.FromArgb(224, 224, 224); txtUNIT.Font = new Font("굴림", 10F, FontStyle.Bold); txtUNIT.TabStop = false;

            AddHdr(pnlSearch, "단위", fx4, 50, w4);
            txtDANWI.Location = new Point(fx4, 72); txtDANWI.Size = new Size(w4, 24);
            txtDANWI.ReadOnly = true; txtDANWI.BackColor = Color.FromArgb(224, 224, 224); txtDANWI.Font = new Font("굴림", 10F, FontStyle.Bold); txtDANWI.TabStop = false;

            // cboDANGB (숨김, TabStop 없음)
            cboDANGB.Location = new Point(fx5, 72); cboDANGB.Size = new Size(w5, 24);
            cboDANGB.DropDownStyle = ComboBoxStyle.DropDownList;
            cboDANGB.Font = new Font("굴림", 10F, FontStyle.Bold);
            foreach (string g in new[] { "A", "B", "C", "D", "E", "F", "G", "H" }) cboDANGB.Items.Add(g);
            cboDANGB.SelectedIndex = 0; cboDANGB.Visible = false; cboDANGB.TabStop = false;

            // txtEAGA (숨김)
            txtEAGA.Location = new Point(0, 0); txtEAGA.Size = new Size(0, 0);
            // The price boxes are hidden with zero size; dgv_CurrentCellChanged and
            // ApplyPanelToRow still read and write their Text.
            txtEAGA.Visible = false; txtEAGA.Font = new Font("굴림", 10F, FontStyle.Bold); txtEAGA.BackColor = Color.White; txtEAGA.TextAlign = HorizontalAlignment.Right;
            var lblBoxDummy = new Label() { Visible = false, Size = new Size(0, 0), Location = new Point(0, 0) };
            // txtBOXGA (숨김)
            txtBOXGA.Location = new Point(0, 0); txtBOXGA.Size = new Size(0, 0);
            txtBOXGA.Font = new Font("굴림", 10F, FontStyle.Bold); txtBOXGA.BackColor = Color.White; txtBOXGA.TextAlign = HorizontalAlignment.Right;
            txtBOXGA.Visible = false;

            // The header labels are already on the panel through AddHdr. This adds the inputs,
            // hidden ones included, as children of the panel.
            pnlSearch.Controls.AddRange(new Control[]
            {
                txtCustCd, txtCustNm, btnPickCust,
                optSortCode, optSortName, btnClearAll,
                lblNC, txtNewCd, txtNewNm, btnPickNewCust, btnCopyToNew,
                lblJPCD, txtJEPUM, btnAddRow,
                txtUNIT, txtDANWI,
                cboDANGB, lblBoxDummy, txtBOXGA, txtEAGA,
            });

            // ── 그리드 ──
            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor = Color.White;
            dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            // Users cannot add or delete rows directly. Rows come only from ProSearch and
            // AddRowFromJepum and leave through ProDeleteRow or a grid clear.
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgv.Font = new Font("굴림", 10F, FontStyle.Bold);
            dgv.GridColor = Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28;
            dgv.RowTemplate.Height = 30;
            var hdrStyle = dgv.ColumnHeadersDefaultCellStyle;
            hdrStyle.BackColor = Color.FromArgb(51, 68, 100);
            hdrStyle.ForeColor = Color.White;
            hdrStyle.Font = new Font("굴림", 10F, FontStyle.Bold);
            hdrStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

            // Column indexes 0 to 6 here are relied on by every Cells[n] access in this form, and
            // only the two price columns are editable. Reordering or inserting a column means
            // changing all of those accesses.
            dgv.Columns.AddRange(new DataGridViewColumn[]
            {
                ColTxt("No",   40, DataGridViewContentAlignment.MiddleCenter, true),
                ColTxt("품번", 110, DataGridViewContentAlignment.MiddleLeft, true),
                ColTxt("품명", 240, DataGridViewContentAlignment.MiddleLeft, true),
                ColTxt("규격", 120, DataGridViewContentAlignment.MiddleLeft, true),
                ColTxt("단위", 60,  DataGridViewContentAlignment.MiddleCenter, true),
                ColTxt("박스가", 100, DataGridViewContentAlignment.MiddleRight, false),
                ColTxt("낱개가", 100, DataGridViewContentAlignment.MiddleRight, false),
            });
            dgv.Columns[0].Visible = false; // No 숨김
            dgv.Columns[5].Visible = false; // 단가 숨김
            dgv.Columns[6].Visible = false; // 단가 숨김

            // ── 상태바 ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring lets the status label take the strip's free width.
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is applied in reverse order of this collection. The status bar and toolbar
            // claim the bottom and top edges, the search panel docks below the toolbar, and the
            // grid, added first, fills what remains.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Adds a 22-pixel-high header label to parent at the given position and width. The label
        /// is not kept in a field, so it can only be reached later through parent.Controls.
        /// </summary>
        private static void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text,
                Font = new Font("굴림", 10F, FontStyle.Bold),
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle,
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        /// <summary>
        /// Builds a text column with a fixed width that does not auto-size, a 30-pixel minimum,
        /// 4-pixel side padding, and sorting turned off. Clicking a header therefore never reorders
        /// rows, so row numbers and markers stay in grid order.
        /// </summary>
        private static DataGridViewTextBoxColumn ColTxt(
            string header, int width,
            DataGridViewContentAlignment align, bool readOnlyCol)
        {
            var col = new DataGridViewTextBoxColumn
            {
                HeaderText = header,
                ReadOnly = readOnlyCol,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                Width = width,
                MinimumWidth = 30,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = align,
                    Padding = new Padding(4, 0, 4, 0)
                }
            };
            return col;
        }

        // =================================================================
        // 아이콘 드로잉
        // =================================================================
        private Image DrawIcon_Search()
        {
            // Each icon is a new 16 by 16 transparent bitmap with white anti-aliased strokes,
            // returned to the caller, which passes it to the toolbar button. This one is a circle
            // with a diagonal handle.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
              using (var pen = new Pen(Color.White, 2f)) { g.DrawEllipse(pen, 1,1,9,9); g.DrawLine(pen,9,9,14,14); } }
            return bmp;
        }
        private Image DrawIcon_Save()
        {
            // A square outline with a small tab at the top and a box in the lower half.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
              using (var pen = new Pen(Color.White, 1.5f)) { g.DrawRectangle(pen,2,2,11,11); g.DrawLine(pen,5,2,5,6); g.DrawLine(pen,10,2,10,6); g.DrawLine(pen,5,6,10,6); g.DrawRectangle(pen,4,9,7,4); } }
            return bmp;
        }
        private Image DrawIcon_Delete()
        {
            // Two crossing diagonals drawn with a 2-pixel pen.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
              using (var pen = new Pen(Color.White, 2f)) { g.DrawLine(pen,3,3,12,12); g.DrawLine(pen,12,3,3,12); } }
            return bmp;
        }
        private Image DrawIcon_Print()
        {
            // Three rectangles: a narrow top one, a wide middle one and an overlapping lower one.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
              using (var pen = new Pen(Color.White, 1.5f)) { g.DrawRectangle(pen,3,2,9,4); g.DrawRectangle(pen,1,6,13,6); g.DrawRectangle(pen,4,9,7,5); } }
            return bmp;
        }
        private Image DrawIcon_Excel()
        {
            // Two crossing diagonals drawn with a 2-pixel pen.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
              using (var pen = new Pen(Color.White, 2f)) { g.DrawLine(pen,3,3,12,12); g.DrawLine(pen,12,3,3,12); } }
            return bmp;
        }
        private Image DrawIcon_Close()
        {
            // Two crossing diagonals drawn with a 2-pixel pen.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
              using (var pen = new Pen(Color.White, 2f)) { g.DrawLine(pen,3,3,12,12); g.DrawLine(pen,12,3,3,12); } }
            return bmp;
        }
    }
}
