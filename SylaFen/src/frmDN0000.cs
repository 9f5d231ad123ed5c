/*
 * Maintains the rows of table WJ000 in a WinForms screen: a read-only grid on the right lists
 * every row, and a tabbed panel on the left edits the selected row. Load checks AppGlobals.EmpCd
 * to decide whether the user is the head-office account. That decision masks or reveals the login
 * and head-office fields, and it controls what ProSearchOne fills and what ProSave writes; MENU021
 * then shows or hides the toolbar buttons. Shown applies fonts and runs ProSearch, whose row
 * selection drives ProSearchOne to fill the editors; ProSave upserts and reselects the saved code,
 * and ProDelete removes a row. Window bounds and column widths are stored under the current user's
 * registry key and restored on the next Load. Printing draws a one-page A4 sheet from the editor
 * values, and the Excel export copies the visible grid columns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;
using ClosedXML.Excel;

namespace SylaFen
{
    // ▣ 사업자등록증 현황 (회사정보 - 표준 폼)
    public class frmDN0000 : Form
    {
        /// <summary>
        /// Stays false until Shown. The Resize and ColumnWidthChanged handlers check it, so the
        /// SetBounds and column widths applied by RestoreSettings during Load are not written
        /// straight back to the registry.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Set once in Load: true when EmpCd, upper-cased and trimmed, is "QUATAFEN" or "1000". It
        /// decides field masking, whether ProSearchOne fills the head-office tab, and whether the
        /// UPDATE in ProSave includes the head-office columns.
        /// </summary>
        private bool _isQuatafen;

        // ▣ 레지스트리 경로 상수
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0000";

        // ▣ 컨트롤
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
        private Panel pnlLeft;
        /// <summary>
        /// Each grid row's Tag holds its code_000 value. Selection handling, ProSearch and the
        /// code-entry Enter handler all find rows by that Tag rather than by cell text.
        /// </summary>
        private DataGridView dgv;
        private Splitter splitter;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
        private TextBox txtCode;
        private TextBox txtSangho;
        private TextBox txtName;
        private TextBox txtUptae;
        private TextBox txtUpjong;
        private TextBox txtTaxNo;
        private TextBox txtTel1;
        private TextBox txtTel2;
        private TextBox txtFax;
        private TextBox txtZip;
        private TextBox txtAddrAm;
        private TextBox txtAddrBm;
        private TextBox txtFmcode;
        private TextBox txtBankNo;
        private TextBox txtID;
        private TextBox txtPW;
        private TextBox txtURL;
        private TextBox txtTaxName;
        private TextBox txtTaxTelNo;
        private TextBox txtTaxEmail;
        private TextBox txtTaxKey;
        private Panel pnlQuatafen;
        private TextBox txtCustCd;
        private ComboBox cboIBDANGB;
        private ComboBox cboSLDANGB;
        private TextBox txtLoginid;
        private TextBox txtLoginPw;
        private TextBox txtDbName;
        private TextBox txtServerIP;

        /// <summary>
        /// Choices for both price-grade combos; both are DropDownList, so these letters are the
        /// only values a user can pick.
        /// </summary>
        private readonly string[] _dangbItems = { "B", "C", "D", "E", "F", "G", "H" };

        // ▣ DB 행 매핑용 (Dapper는 일반 클래스 매핑 사용)
        private class Wj000Row
        {
            /// <summary>
            /// Dapper fills these by matching column names to property names. A column left out of
            /// a SELECT leaves its property null, so rows from the grid query in ProSearch carry
            /// only the fourteen listed columns and null for the tax and head-office properties.
            /// </summary>
            public string code_000 { get; set; }
            public string sangho_000 { get; set; }
            public string name_000 { get; set; }
            public string upte_000 { get; set; }
            public string jong_000 { get; set; }
            public string taxno_000 { get; set; }
            public string telno1_000 { get; set; }
            public string telno2_000 { get; set; }
            public string faxno_000 { get; set; }
            public string postno_000 { get; set; }
            public string addr1_000 { get; set; }
            public string addr2_000 { get; set; }
            public string fmcode_000 { get; set; }
            public string bankno_000 { get; set; }
            public string taxid_000 { get; set; }
            public string taxpw_000 { get; set; }
            public string taxurl_000 { get; set; }
            public string taxtelno_000 { get; set; }
            public string taxname_000 { get; set; }
            public string taxemail_000 { get; set; }
            public string taxkey_000 { get; set; }
            public string uid_000 { get; set; }
            public string pwd_000 { get; set; }
            public string catalog_000 { get; set; }
            public string source_000 { get; set; }
            public string boncustcd_000 { get; set; }
            public string ibdangb_000 { get; set; }
            public string sldangb_000 { get; set; }
        }

        // ▣ 인쇄
        private PrintDocument _printDoc     = new PrintDocument();
        private Font _printFont             = new Font("굴림", 9,  FontStyle.Bold);
        private Font _printHdrFont          = new Font("굴림", 9,  FontStyle.Bold);
        private Font _printTitleFont        = new Font("굴림", 16, FontStyle.Bold);
        private Font _printSubFont          = new Font("굴림", 9,  FontStyle.Bold);

        /// <summary>
        /// InitializeComponent has no body, so InitializeComponent_Impl builds every control and
        /// wires the control events. The form-level handlers are attached last, and the first
        /// search is left to Shown.
        /// </summary>
        public frmDN0000()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load        += frmDN0000_Load;
            Shown       += frmDN0000_Shown;
            FormClosed  += frmDN0000_FormClosed;
            Resize      += frmDN0000_Resize;
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 폼 이벤트
        // ════════════════════════════════════════════════════════════
        private void frmDN0000_Load(object sender, EventArgs e)
        {
            // ToUpper runs before Trim, so a value such as " quatafen " still matches; the result
            // is kept in _isQuatafen for the life of the form.
            var empCdUp   = AppGlobals.EmpCd.ToUpper().Trim();
            _isQuatafen     = (empCdUp == "QUATAFEN" || empCdUp == "1000");   // ▣ 본사 계정 판단
            // Masking and permissions are settled before Shown runs the first ProSearchOne.
            // RestoreSettings resizes the form while _formShown is still false, so the Resize
            // handler does not save during this step.
            SetupQuatafenPanel();
            ApplyMenuPermission();
            RestoreSettings();
        }

        private void frmDN0000_Shown(object sender, EventArgs e)
        {
            // Fonts are applied before the first ProSearch, so the rows it adds take the
            // RowTemplate height of 30 set in ApplyFont. The row loop there only resizes rows that
            // already exist.
            ApplyFont();
            // Setting the flag before the search means later resizes and column-width drags are
            // persisted to the registry.
            _formShown = true;
            ProSearch();
        }

        private void frmDN0000_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Settings are saved once more on close so a final move or column drag is kept; the
            // MDI parent's tab is removed by the same key this form stores in Tag.
            SaveAllSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMDN0000");
        }

        private void frmDN0000_Resize(object sender, EventArgs e)
        {
            // Skips the Resize events raised while the constructor sets Size and while
            // RestoreSettings calls SetBounds. It also skips the minimized state, so minimizing
            // never triggers a save.
            if (!_formShown) return;
            if (WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        // ════════════════════════════════════════════════════════════
        // ▣ F-key 단축키
        // ════════════════════════════════════════════════════════════
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // A shortcut acts only when its toolbar button is both visible and enabled, so MENU021
            // permissions apply to keys as well as clicks. F6 and F7 fall through to the base
            // handler when unavailable. F8 to F12 and Escape always return true and so consume the
            // key. Save, print, Excel and delete ask for confirmation first, matching the button
            // click handlers.
            switch (keyData)
            {
                case Keys.F6:
                    if (btnSearch.Visible  && btnSearch.Enabled)  { ProSearch();   return true; }
                    break;
                case Keys.F7:
                    if (btnNew.Visible    && btnNew.Enabled)    { ProNew();       return true; }
                    break;
                case Keys.F8:
                    if (btnSave.Visible   && btnSave.Enabled)
                        if (MessageBox.Show("저장 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave();
                    return true;
                case Keys.F9:
                    if (btnPrint.Visible  && btnPrint.Enabled)
                        if (MessageBox.Show("출력 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProPrint();
                    return true;
                case Keys.F10:
                    if (btnExcel.Visible  && btnExcel.Enabled)
                        if (MessageBox.Show("엑셀 변환 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ExportToExcel();
                    return true;
                case Keys.F11:
                    if (btnDelete.Visible && btnDelete.Enabled)
                        if (DeleteConfirm.Show("삭제 하겠습니까?", "확인",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProDelete();
                    return true;
                case Keys.F12:
                    // Printer setup opens without a confirmation prompt, the same as its toolbar
                    // button.
                    if (btnPrintSetup.Visible && btnPrintSetup.Enabled) { ShowPrinterSetup(); }
                    return true;
                // Escape offers to close the form whatever the permissions are.
                case Keys.Escape:
                    if (MessageBox.Show(this.Text + " 종료 하시겠습니까?", "확인",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 메뉴 권한 적용 (MENU021)
        // ════════════════════════════════════════════════════════════
        private void ApplyMenuPermission()
        {
            // Every button starts hidden and disabled; each branch that follows then sets each
            // button explicitly.
            HidePermBtn(btnSearch); HidePermBtn(btnNew);     HidePermBtn(btnSave);
            HidePermBtn(btnDelete); HidePermBtn(btnPrint);   HidePermBtn(btnExcel);
            HidePermBtn(btnPrintSetup);
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Reads one permission string for this company code, permission employee code and
                // program id. TOP 1 without ORDER BY returns whichever matching row the server
                // reads first.
                var useKey = conn.QueryFirstOrDefault<string>(
                    "SELECT TOP 1 use_key FROM MENU021 " +
                    "WHERE saupgb = @saup AND   EMPCD  = @emp  AND   ProgID = @prog ",
                    new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmDN0000" }
                );
                // No row, or an empty use_key, grants every button.
                if (string.IsNullOrEmpty(useKey))
                {
                    ShowPermBtn(btnSearch, true); ShowPermBtn(btnNew, true);    ShowPermBtn(btnSave, true);
                    ShowPermBtn(btnDelete, true); ShowPermBtn(btnPrint, true); ShowPermBtn(btnExcel, true);
                    ShowPermBtn(btnPrintSetup, true);
                    return;
                }
                // Positions 1 to 6 of use_key map to search, new, save, delete, print and Excel.
                // For example, use_key "110100" shows search, new and delete and hides save, print
                // and Excel.
                ShowPermBtn(btnSearch, GetPermBit(useKey, 1)); ShowPermBtn(btnNew,   GetPermBit(useKey, 2));
                ShowPermBtn(btnSave,   GetPermBit(useKey, 3)); ShowPermBtn(btnDelete, GetPermBit(useKey, 4));
                ShowPermBtn(btnPrint,  GetPermBit(useKey, 5)); ShowPermBtn(btnExcel,  GetPermBit(useKey, 6));
                // Printer setup has no bit of its own and follows the print button's visibility,
                // so in the "110100" example it is hidden too.
                if (!btnPrint.Visible) { HidePermBtn(btnPrintSetup); } else { ShowPermBtn(btnPrintSetup, true); }
            }
            catch (Exception ex)
            {
                // On a database error the edit buttons stay hidden while print, Excel and printer
                // setup are shown. The error is logged and not shown to the user.
                ShowPermBtn(btnSearch, false); ShowPermBtn(btnNew, false); ShowPermBtn(btnSave, false);
                ShowPermBtn(btnDelete, false); ShowPermBtn(btnPrint, true); ShowPermBtn(btnExcel, true);
                ShowPermBtn(btnPrintSetup, true);
                ErrorLogger.Log("frmDN0000.ApplyMenuPermission", ex);
            }
        }

        private static void HidePermBtn(ToolStripButton btn) { btn.Visible = false; btn.Enabled = false; }
        private static void ShowPermBtn(ToolStripButton btn, bool hasPermission) { btn.Visible = hasPermission; btn.Enabled = hasPermission; }
        /// <summary>
        /// pos is 1-based. A key shorter than pos denies the right, and any character other than
        /// '0' grants it, so "1" or "Y" both count as allowed. With useKey "10" and pos 3 the
        /// result is false.
        /// </summary>
        private static bool GetPermBit(string useKey, int pos)
        {
            if (useKey.Length < pos) return false;
            return useKey[pos - 1] != '0';
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 본사 패널 표시 (본사 계정만 값 노출)
        // ════════════════════════════════════════════════════════════
        private void SetupQuatafenPanel()
        {
            // ▣ 본사 계정 여부에 따른 본사정보 비밀번호 표시 처리
            if (_isQuatafen)
            {
                // PasswordChar '\0' shows the text normally; the head-office account sees the
                // connection and customer fields in clear and may change both price grades.
                txtLoginid.PasswordChar  = '\0';
                txtLoginPw.PasswordChar  = '\0';
                txtDbName.PasswordChar   = '\0';
                txtServerIP.PasswordChar = '\0';
                txtCustCd.PasswordChar   = '\0';
                cboIBDANGB.Enabled       = true;
                cboSLDANGB.Enabled       = true;
            }
            else
            {
                // Other users see these fields masked with '*' and cannot change the grades;
                // ProSearchOne does not fill these fields for them.
                txtLoginid.PasswordChar  = '*';
                txtLoginPw.PasswordChar  = '*';
                txtDbName.PasswordChar   = '*';
                txtServerIP.PasswordChar = '*';
                txtCustCd.PasswordChar   = '*';
                cboIBDANGB.Enabled       = false;
                cboSLDANGB.Enabled       = false;
            }

            // ▣ 본사 계정 여부에 따른 세금계산서 정보 비밀번호 표시 처리
            if (_isQuatafen)
            {
                // The tax-invoice login and password get the same treatment: visible to the
                // head-office account, masked for everyone else.
                txtID.PasswordChar = '\0';
                txtPW.PasswordChar = '\0';
            }
            else
            {
                txtID.PasswordChar = '*';
                txtPW.PasswordChar = '*';
            }
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 기능 - 조회
        // ════════════════════════════════════════════════════════════
        public void ProSearch(string? selectCode = null)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The grid is cleared before querying, so after a failed query it stays empty
                // while the error message is shown.
                dgv.Rows.Clear();
                lblStatus.Text = "";

                using var conn = DbHelper.GetMainConnection();
                // Only the fourteen grid columns are read here, ordered by code_000. The full
                // record, including tax and head-office fields, is fetched one row at a time by
                // ProSearchOne.
                var list = conn.Query<Wj000Row>(
                    "SELECT code_000, sangho_000, name_000, " +
                    "       upte_000, jong_000, taxno_000, " +
                    "       telno1_000, telno2_000, faxno_000, " +
                    "       postno_000, addr1_000, addr2_000, " +
                    "       fmcode_000, bankno_000 " +
                    "FROM WJ000 ORDER BY code_000"
                );
                int cnt = 0;
                foreach (var row in list)
                {
                    // Values are added by position, so this argument order must match the fourteen
                    // columns defined in InitializeComponent_Impl.
                    int ri = dgv.Rows.Add(
                        row.code_000, row.sangho_000, row.name_000,
                        row.upte_000, row.jong_000, row.taxno_000,
                        row.telno1_000, row.telno2_000, row.faxno_000,
                        row.postno_000, row.addr1_000, row.addr2_000,
                        row.fmcode_000, row.bankno_000
                    );
                    // The code as read, untrimmed, goes into Tag; every later row lookup compares
                    // against this value.
                    dgv.Rows[ri].Tag = row.code_000;
                    cnt++;
                }
                // Shows the row count with thousands separators; 1234 rows gives "DataCount :
                // 1,234".
                lblStatus.Text = $"DataCount : {cnt:#,##0}";

                if (dgv.Rows.Count > 0)
                {
                    DataGridViewRow? target = null;
                    // selectCode lets ProSave reselect the row it just wrote. The match is trimmed
                    // and case-insensitive, and when nothing matches or no code was given, the
                    // first row is chosen.
                    var wanted = (selectCode ?? "").Trim();
                    if (wanted.Length > 0)
                        foreach (DataGridViewRow row in dgv.Rows)
                            if (string.Equals((row.Tag?.ToString() ?? "").Trim(), wanted,
                                StringComparison.OrdinalIgnoreCase)) { target = row; break; }
                    if (target == null) target = dgv.Rows[0];
                    dgv.ClearSelection();
                    // Selecting the row raises SelectionChanged, whose handler also calls
                    // ProSearchOne; the call that follows then loads the editors for the chosen
                    // row directly.
                    target.Selected = true;
                    dgv.CurrentCell = target.Cells[0];
                    ProSearchOne(target.Tag?.ToString());
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0000.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, "사업장관리",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The cursor is reset in finally, so an exception never leaves the wait cursor
                // showing.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Fills every editor from one WJ000 row and returns whether a row was found. A blank code,
        /// a missing row and a failed query all return false before any editor changes. Errors are
        /// logged without a message box.
        /// </summary>
        public bool ProSearchOne(string? code)
        {
            if (string.IsNullOrWhiteSpace(code)) return false;
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // The lookup uses the trimmed code.
                var b = conn.QueryFirstOrDefault<Wj000Row>(
                    "SELECT code_000, sangho_000, name_000, upte_000, jong_000, taxno_000, " +
                    "       telno1_000, telno2_000, faxno_000, postno_000, addr1_000, addr2_000, " +
                    "       fmcode_000, bankno_000, " +
                    "       taxid_000, taxpw_000, taxurl_000, taxname_000, taxtelno_000, taxemail_000, taxkey_000, " +
                    "       uid_000, pwd_000, catalog_000, source_000, boncustcd_000, ibdangb_000, sldangb_000 " +
                    "FROM WJ000 WHERE code_000 = @code",
                    new { code = code.Trim() }
                );
                if (b == null) return false;

                txtCode.Text    = b.code_000   ?.Trim();
                txtSangho.Text  = b.sangho_000 ?.Trim();
                txtName.Text    = b.name_000   ?.Trim();
                txtUptae.Text   = b.upte_000   ?.Trim();
                txtUpjong.Text  = b.jong_000   ?.Trim();
                // ProSave stores tax numbers without hyphens, so FormatTaxNo puts the 3-2-5
                // hyphens back for display.
                txtTaxNo.Text   = FormatTaxNo(b.taxno_000?.Trim());
                txtTel1.Text    = b.telno1_000 ?.Trim();
                txtTel2.Text    = b.telno2_000 ?.Trim();
                txtFax.Text     = b.faxno_000  ?.Trim();
                txtZip.Text     = b.postno_000 ?.Trim();
                txtAddrAm.Text  = b.addr1_000  ?.Trim();
                txtAddrBm.Text  = b.addr2_000  ?.Trim();
                txtFmcode.Text  = b.fmcode_000 ?.Trim();
                txtBankNo.Text  = b.bankno_000 ?.Trim();

                // The tax-invoice fields are filled for every user; only their masking differs.
                txtID.Text      = b.taxid_000  ?.Trim();
                txtPW.Text      = b.taxpw_000  ?.Trim();
                txtURL.Text     = b.taxurl_000 ?.Trim();
                txtTaxTelNo.Text= b.taxtelno_000?.Trim();
                txtTaxName.Text = b.taxname_000?.Trim();
                txtTaxEmail.Text= b.taxemail_000?.Trim();
                txtTaxKey.Text  = b.taxkey_000 ?.Trim();

                // Head-office values are loaded only for the head-office account, so for other
                // users this method leaves those editors as they were.
                if (_isQuatafen)
                {
                    txtLoginid.Text  = b.uid_000      ?.Trim();
                    txtLoginPw.Text  = b.pwd_000      ?.Trim();
                    txtDbName.Text   = b.catalog_000  ?.Trim();
                    txtServerIP.Text = b.source_000   ?.Trim();
                    txtCustCd.Text   = b.boncustcd_000?.Trim();
                    // On these DropDownList combos, setting Text selects the matching grade
                    // letter.
                    cboIBDANGB.Text  = b.ibdangb_000  ?.Trim();
                    cboSLDANGB.Text  = b.sldangb_000  ?.Trim();
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0000.ProSearchOne", ex);
                return false;
            }
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 기능 - 입력(신규)
        // ════════════════════════════════════════════════════════════
        public void ProNew()
        {
            // Clears every editor, including the hidden tax key and the head-office tab, but
            // leaves the grid and its selection alone. A later ProSave chooses update or insert by
            // whatever code is typed.
            txtCode.Text    = "";
            txtSangho.Text  = "";
            txtName.Text    = "";
            txtUptae.Text   = "";
            txtUpjong.Text  = "";
            txtTaxNo.Text   = "";
            txtTel1.Text    = "";
            txtTel2.Text    = "";
            txtFax.Text     = "";
            txtZip.Text     = "";
            txtAddrAm.Text  = "";
            txtAddrBm.Text  = "";
            txtFmcode.Text  = "";
            txtBankNo.Text  = "";
            txtID.Text      = "";
            txtPW.Text      = "";
            txtURL.Text     = "";
            txtTaxName.Text = "";
            txtTaxTelNo.Text= "";
            txtTaxEmail.Text= "";
            txtTaxKey.Text  = "";
            txtCustCd.Text  = "";
            cboIBDANGB.Text = "";
            cboSLDANGB.Text = "";
            txtLoginid.Text = "";
            txtLoginPw.Text = "";
            txtDbName.Text  = "";
            txtServerIP.Text= "";
            // Focus goes to the code box so the user can type a code; Enter there loads an
            // existing row if one matches.
            txtCode.Focus();
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 기능 - 저장
        // ════════════════════════════════════════════════════════════
        public void ProSave()
        {
            var code = txtCode.Text.Trim();
            // A blank code stops with a warning and nothing is written.
            if (string.IsNullOrWhiteSpace(code))
            {
                MessageBox.Show("사업장 코드를 입력하세요.", "저장",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtCode.Focus(); return;
            }
            // ▣ 숫자면 4자리 고정
            if (int.TryParse(code, out _)) { code = code.PadLeft(4, '0'); txtCode.Text = code; }
            // Numeric codes have already been left-padded to four characters and written back to
            // the box: "7" becomes "0007", while "12345" stays as typed because PadLeft never
            // shortens a string.
            try
            {
                this.Cursor = Cursors.WaitCursor;
                using var conn = DbHelper.GetMainConnection();

                // ▣ UPDATE 우선
                var updateParams = new
                {
                    code_000    = code,
                    sangho_000  = txtSangho.Text.Trim(),
                    name_000    = txtName.Text.Trim(),
                    upte_000    = txtUptae.Text.Trim(),
                    jong_000    = txtUpjong.Text.Trim(),
                    taxno_000   = txtTaxNo.Text.Replace("-", "").Trim(),
                    telno1_000  = txtTel1.Text.Trim(),
                    telno2_000  = txtTel2.Text.Trim(),
                    faxno_000   = txtFax.Text.Trim(),
                    postno_000  = txtZip.Text.Trim(),
                    fmcode_000  = txtFmcode.Text.Trim(),
                    addr1_000   = txtAddrAm.Text.Trim(),
                    addr2_000   = txtAddrBm.Text.Trim(),
                    taxid_000   = txtID.Text.Trim(),
                    taxpw_000   = txtPW.Text.Trim(),
                    taxurl_000  = txtURL.Text.Trim(),
                    taxemail_000= txtTaxEmail.Text.Trim(),
                    taxname_000 = txtTaxName.Text.Trim(),
                    taxtelno_000= txtTaxTelNo.Text.Trim(),
                    taxkey_000  = txtTaxKey.Text.Trim(),
                    bankno_000  = txtBankNo.Text.Trim(),
                    uid_000     = txtLoginid.Text.Trim(),
                    pwd_000     = txtLoginPw.Text.Trim(),
                    catalog_000 = txtDbName.Text.Trim(),
                    source_000  = txtServerIP.Text.Trim(),
                    boncustcd_000 = txtCustCd.Text.Trim(),
                    ibdangb_000 = cboIBDANGB.Text.Trim(),
                    sldangb_000 = cboSLDANGB.Text.Trim(),
                    sys_user    = AppGlobals.EmpCd
                };

                // UPDATE runs first, and INSERT is used only when no row matched; Dapper binds
                // each @name to the same-named property of updateParams. The tax number is stored
                // with its hyphens removed. The tax email is written to both email_000 and
                // taxemail_000, and catalog_000 also feeds database_000. For users other than the
                // head office, the head-office columns are left out of the SET list, so their
                // stored values survive the update.
                var affected = conn.Execute(
                    "UPDATE WJ000 SET " +
                    "sangho_000=@sangho_000, name_000=@name_000, upte_000=@upte_000, " +
                    "jong_000=@jong_000, taxno_000=@taxno_000, " +
                    "telno1_000=@telno1_000, telno2_000=@telno2_000, faxno_000=@faxno_000, " +
                    "postno_000=@postno_000, fmcode_000=@fmcode_000, " +
                    "addr1_000=@addr1_000, addr2_000=@addr2_000, " +
                    "taxid_000=@taxid_000, taxpw_000=@taxpw_000, taxurl_000=@taxurl_000, " +
                    "email_000=@taxemail_000, taxname_000=@taxname_000, " +
                    "taxtelno_000=@taxtelno_000, taxemail_000=@taxemail_000, taxkey_000=@taxkey_000, " +
                    "bankno_000=@bankno_000, " +
                    (_isQuatafen
                        ? "uid_000=@uid_000, pwd_000=@pwd_000, " +
                          "catalog_000=@catalog_000, database_000=@catalog_000, source_000=@source_000, " +
                          "boncustcd_000=@boncustcd_000, ibdangb_000=@ibdangb_000, sldangb_000=@sldangb_000, "
                        : "") +
                    "sys_delete=@sys_user, " +
                    "sys_update=convert(varchar(50),cast(getdate() as datetime),20) " +
                    "WHERE code_000=@code_000",
                    updateParams
                );

                // Zero affected rows means the code is new. The INSERT always writes the
                // head-office columns from whatever the head-office editors hold, and it stamps
                // the three timestamp columns with the server time in style 20, yyyy-mm-dd
                // hh:mi:ss.
                if (affected <= 0)
                {
                    conn.Execute(
                        "INSERT INTO WJ000 (code_000,sangho_000,name_000,upte_000,jong_000,taxno_000, " +
                        "telno1_000,telno2_000,faxno_000,postno_000,fmcode_000,addr1_000,addr2_000, " +
                        "taxid_000,taxpw_000,taxurl_000,email_000,taxname_000,taxtelno_000,taxemail_000,taxkey_000, " +
                        "bankno_000, " +
                        "uid_000,pwd_000,catalog_000,database_000,source_000,boncustcd_000,ibdangb_000,sldangb_000, " +
                        "sys_user,sys_insert,sys_update,sys_delete) " +
                        "VALUES (@code_000,@sangho_000,@name_000,@upte_000,@jong_000,@taxno_000, " +
                        "@telno1_000,@telno2_000,@faxno_000,@postno_000,@fmcode_000,@addr1_000,@addr2_000, " +
                        "@taxid_000,@taxpw_000,@taxurl_000,@taxemail_000,@taxname_000,@taxtelno_000,@taxemail_000,@taxkey_000, " +
                        "@bankno_000, " +
                        "@uid_000,@pwd_000,@catalog_000,@catalog_000,@source_000,@boncustcd_000,@ibdangb_000,@sldangb_000, " +
                        "@sys_user, convert(varchar(50),cast(getdate() as datetime),20), " +
                        "convert(varchar(50),cast(getdate() as datetime),20), " +
                        "convert(varchar(50),cast(getdate() as datetime),20))",
                        updateParams
                    );
                }
                MessageBox.Show("저장 되었습니다.", "저장",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Reloads the grid and reselects the saved code, which also reloads the editors
                // from what was actually stored.
                ProSearch(code);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0000.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, "사업장관리",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 기능 - 삭제
        // ════════════════════════════════════════════════════════════
        public void ProDelete()
        {
            var code = txtCode.Text.Trim();
            if (string.IsNullOrWhiteSpace(code))
            {
                MessageBox.Show("삭제 할 사업장을 먼저 선택하세요.", "삭제",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Deletion is limited to the account named QUATAFEN, compared after trimming and
            // upper-casing; unlike _isQuatafen, the code "1000" does not qualify here.
            if (AppGlobals.EmpCd.Trim().ToUpperInvariant() != "QUATAFEN")
            {
                MessageBox.Show("사업장 삭제 권한이 없습니다." +
                    Environment.NewLine + "(QUATAFEN 관리자 계정으로만 삭제할 수 있습니다.)",
                    "삭제", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Deletes by the code in the editor, not by the grid selection; the two differ
                // when a code has been typed without being loaded.
                var rows = conn.Execute("DELETE FROM WJ000 WHERE code_000 = @code",
                    new { code });
                // Zero affected rows means no row had that code, which is reported as an error
                // asking the user to search again.
                if (rows >= 1)
                {
                    MessageBox.Show(code + " 코드 사업장 정보가 삭제 되었습니다.", "삭제",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // ProNew clears the editors, then ProSearch reloads the grid and selects the
                    // first remaining row, if any.
                    ProNew(); ProSearch();
                }
                else
                {
                    MessageBox.Show(code + " 코드 사업장 정보가 삭제 중 오류가 발생했습니다." +
                        Environment.NewLine + Environment.NewLine + "조회 후 다시 삭제 바랍니다.",
                        "삭제", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0000.ProDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, "사업장관리",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 이벤트 - DGV
        // ════════════════════════════════════════════════════════════
        private void dgv_SelectionChanged(object sender, EventArgs e)
        {
            // Loads the editors for the newly selected row. The grid is single-select with
            // full-row selection, so SelectedRows holds at most one row; it can be empty, for
            // example after Rows.Clear, hence the early return.
            if (dgv.SelectedRows.Count == 0) return;
            var tag = dgv.SelectedRows[0].Tag?.ToString();
            if (!string.IsNullOrWhiteSpace(tag))
                ProSearchOne(tag);
        }

        private void dgv_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Column drags are saved at once, but only after Shown, so the widths set while
            // building columns and in RestoreSettings are not saved during startup.
            if (!_formShown) return;
            SaveAllSettings();
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 툴바 버튼
        // ════════════════════════════════════════════════════════════
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnNew_Click(object sender, EventArgs e) { ProNew(); }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("저장 하겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSave();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Delete asks through DeleteConfirm rather than MessageBox, the same as the F11
            // shortcut.
            if (DeleteConfirm.Show("삭제 하겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProDelete();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("출력 하겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProPrint();
        }

        private void btnPrintSetup_Click(object sender, EventArgs e) { ShowPrinterSetup(); }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("엑셀 변환 하겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ExportToExcel();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this.Text + " 종료 하시겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) Close();
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 인쇄 기능
        // ════════════════════════════════════════════════════════════
        public void ProPrint()
        {
            // A code must be present. The sheet is drawn from the editor contents and is not
            // re-read from the database.
            if (string.IsNullOrWhiteSpace(txtCode.Text))
            {
                MessageBox.Show("출력할 사업장을 먼저 선택하세요.", "인쇄",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
            }
            // A fresh PrintDocument is built on each call; ShowPrinterSetup works on whichever
            // document this field holds at that moment.
            _printDoc = new PrintDocument();
            AppGlobals.ApplyPrinter(_printDoc, this);
            // PaperSize and Margins are in hundredths of an inch, so 827 by 1169 is A4 and 80 is
            // 0.8 inch on each side. With OriginAtMargins the drawing origin sits at the top-left
            // margin corner, which is why the page routine uses zero offsets.
            _printDoc.DefaultPageSettings.PaperSize     = new PaperSize("A4", 827, 1169);
            _printDoc.DefaultPageSettings.Margins       = new Margins(80, 80, 80, 80);
            _printDoc.OriginAtMargins                   = true;
            _printDoc.DefaultPageSettings.Landscape     = false;
            // PrintOrientationStore.Apply runs after the defaults, so any orientation it sets
            // replaces the portrait default just assigned.
            PrintOrientationStore.Apply(_printDoc, this);
            // The preview renders pages by raising PrintPage, so the handler must be attached
            // before ShowDialog; it is detached once the dialog closes.
            _printDoc.PrintPage             += PrintDoc_PrintPage;
            using (var preview = new PrintPreviewDialog())
            {
                preview.Document    = _printDoc;
                preview.WindowState = FormWindowState.Maximized;
                AppGlobals.HookPreviewPrintButton(preview, _printDoc);
                preview.ShowDialog(this);
            }
            _printDoc.PrintPage             -= PrintDoc_PrintPage;
        }

        private void PrintDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Draws the whole report on one page from the editor text boxes. The page has a
            // centred title, a basic-info section of nine rows, a tax-invoice section of two rows
            // and a footer.
            var g          = e.Graphics;
            g.SmoothingMode         = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint     = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // The offsets are zero because OriginAtMargins already moved the origin to the margin
            // corner, so cW and bodH equal the margin-box width and height.
            const int mL=0, mT=0, mR=0, mB=0;
            int pW    = e.MarginBounds.Width;
            int pH    = e.MarginBounds.Height;
            int cW    = pW - mL - mR;
            int bodH  = pH - mT - mB;

            // ▣ 개별 폰트 (굴림)
            using var fTitle  = new Font("굴림",     22, FontStyle.Bold);
            using var fLbl    = new Font("굴림",  9,  FontStyle.Bold);
            using var fVal    = new Font("굴림",  9,  FontStyle.Bold);
            using var fSec    = new Font("굴림",  9,  FontStyle.Bold);
            using var fSmall  = new Font("굴림",  9,  FontStyle.Bold);
            using var penOuter  = new Pen(Color.Black, 1.5f);
            using var penInner  = new Pen(Color.Black, 0.8f);
            using var penThin   = new Pen(Color.Black, 0.7f);
            using var brSecBg   = new SolidBrush(Color.FromArgb(30,  50,  90));
            using var brLblBg   = new SolidBrush(Color.FromArgb(210, 218, 238));
            using var brRowBg   = new SolidBrush(Color.FromArgb(240, 243, 250));
            using var brBlack   = new SolidBrush(Color.Black);
            using var brLbl     = new SolidBrush(Color.FromArgb(25, 45, 85));
            using var brGray    = new SolidBrush(Color.FromArgb(90, 90, 90));
            using var sfLC = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            using var sfL  = new StringFormat { Alignment = StringAlignment.Near,   LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };

            // ▣ 행 높이 계산 단위
            const int ROW_GAP = 11, ROW_PAD = 2;
            var titleSz   = g.MeasureString("사  업  자  등  록  현  황", fTitle);
            int titleH    = (int)Math.Round(titleSz.Height) + 14;
            int footerH   = 28;
            int rowUnit   = ROW_GAP + ROW_PAD;
            // Spreads the height left after title and footer over 13 bands, which matches the nine
            // basic rows, two tax rows and two section bars drawn below. For the A4 page set in
            // ProPrint the margin box is 1009 high; a title measuring 36 gives titleH 50 and rh =
            // (1009 - 50 - 28) / 13 = 71. The floor of 24 only matters on very short pages.
            int rh        = (bodH - titleH - footerH) / rowUnit;
            if (rh < 24) rh = 24;

            // The label column is a fixed 105 wide and the value column takes the rest; y is the
            // running top edge that each helper advances by one row height.
            int lw = 105;
            int vx = mL + lw;
            int vw = cW - lw;
            int y  = mT;

            // Draws one full-width label/value band and advances y. For an odd rowNo the pale
            // stripe is painted across the whole band before the label fill covers its left part.
            // Spaces are removed from the label, and long values are cut off with an ellipsis.
            void DrawRow(string lbl, string val, int rowNo)
            {
                if (rowNo % 2 == 1)
                    g.FillRectangle(brRowBg, mL, y, cW, rh);
                g.FillRectangle(brLblBg, mL, y, lw, rh);
                g.DrawString(lbl.Replace(" ", ""), fLbl, brLbl,
                    new RectangleF(mL, y, lw, rh), sfLC);
                g.DrawString(val, fVal, brBlack,
                    new RectangleF(vx + 6, y, vw - 10, rh), sfL);
                g.DrawRectangle(penThin, mL, y, lw, rh);
                g.DrawRectangle(penThin, vx, y, vw, rh);
                y += rh;
            }

            // Splits the band into two label/value pairs. For a 667-wide area, half is 333 and
            // each value cell is 333 - 105 = 228 wide, with the second label starting at x = 333.
            void DrawRow2(string lbl1, string val1, string lbl2, string val2, int rowNo)
            {
                int half = cW / 2;
                int half1lbl = half - lw;
                if (rowNo % 2 == 1)
                    g.FillRectangle(brRowBg, mL, y, cW, rh);
                g.FillRectangle(brLblBg, mL, y, lw, rh);
                g.DrawString(lbl1.Replace(" ", ""), fLbl, brLbl,
                    new RectangleF(mL, y, lw, rh), sfLC);
                g.DrawString(val1, fVal, brBlack,
                    new RectangleF(mL + lw + 4, y, half1lbl - 8, rh), sfL);
                g.DrawRectangle(penThin, mL, y, lw, rh);
                g.DrawRectangle(penThin, mL + lw, y, half1lbl, rh);

                g.FillRectangle(brLblBg, mL + half, y, lw, rh);
                g.DrawString(lbl2.Replace(" ", ""), fLbl, brLbl,
                    new RectangleF(mL + half, y, lw, rh), sfLC);
                g.DrawString(val2, fVal, brBlack,
                    new RectangleF(mL + half + lw + 4, y, half1lbl - 8, rh), sfL);
                g.DrawRectangle(penThin, mL + half, y, lw, rh);
                g.DrawRectangle(penThin, mL + half + lw, y, half1lbl, rh);
                y += rh;
            }

            // A section bar takes one full row height, with a dark fill and white text, and does
            // not touch the stripe counter.
            void DrawSec(string sec)
            {
                g.FillRectangle(brSecBg, mL, y, cW, rh);
                g.DrawString(sec, fSec, Brushes.White,
                    new RectangleF(mL + 8, y, cW - 8, rh), sfL);
                y += rh;
            }

            // ▣ 제목
            g.DrawString("사  업  자  등  록  현  황", fTitle, brBlack,
                mL + (cW - titleSz.Width) / 2f, y);
            // The title advances y by its measured height plus 4, followed by two rules 3 apart
            // and a gap of 7. This spends the 14 that titleH reserved on top of the title height,
            // since 4 + 3 + 7 = 14.
            y += (int)Math.Round(titleSz.Height) + 4;
            g.DrawLine(penOuter, mL, y, mL + cW, y); y += 3;
            g.DrawLine(penInner, mL, y, mL + cW, y); y += 7;

            // ▣ 기본정보 섹션
            DrawSec("■  기  본  정  보");
            // Counting from 0 stripes the second, fourth, sixth and eighth basic rows.
            int rowIdx = 0;
            DrawRow("사업자번호", txtTaxNo.Text.Trim(), rowIdx);   rowIdx++;
            DrawRow("상호",
                txtSangho.Text.Trim(), rowIdx);  rowIdx++;
            DrawRow("대표자", txtName.Text.Trim(), rowIdx);   rowIdx++;
            DrawRow2("업태", txtUptae  .Text.Trim(),
                     "종목", txtUpjong .Text.Trim(), rowIdx); rowIdx++;
            DrawRow2("사무실전화", txtTel1.Text.Trim(),
                     "팩스",       txtFax .Text.Trim(), rowIdx); rowIdx++;
            DrawRow("핸드폰", txtTel2.Text.Trim(), rowIdx);    rowIdx++;
            DrawRow("우편번호", txtZip.Text.Trim(), rowIdx);      rowIdx++;
            // The two address parts are joined with two spaces, and the second part is added only
            // when it is not blank.
            var addrFull = txtAddrAm.Text.Trim();
            if (!string.IsNullOrWhiteSpace(txtAddrBm.Text.Trim()))
                addrFull += "  " + txtAddrBm.Text.Trim();
            DrawRow("주소", addrFull, rowIdx);                 rowIdx++;
            DrawRow("계좌번호", txtBankNo.Text.Trim(), rowIdx);    rowIdx++;

            // ▣ 세금계산서 섹션
            rowIdx = 0;
            // The stripe counter restarts for the tax section, so its second row is striped again.
            DrawSec("■  세  금  계  산  서  정  보");
            DrawRow("담당자",       txtTaxName .Text.Trim(), rowIdx);   rowIdx++;
            DrawRow2("담당휴대폰", txtTaxTelNo.Text.Trim(),
                     "담당이메일", txtTaxEmail.Text.Trim(), rowIdx); rowIdx++;

            // ▣ 하단선
            y += 6;
            // The closing double rule mirrors the one under the title, with the thin line drawn
            // first this time.
            g.DrawLine(penInner, mL, y, mL + cW, y); y += 2;
            g.DrawLine(penOuter, mL, y, mL + cW, y); y += 8;

            // ▣ 푸터
            var leftFooter  = "출력사원 : " + AppGlobals.SaNm;
            // The page number is fixed because HasMorePages is always set to false; everything
            // must fit on one page.
            var centerFooter = "- 1 -";
            var rightFooter  = "출력일 : " + DateTime.Now.ToString("yyyy년 MM월 dd일");
            var rightSz      = g.MeasureString(rightFooter, fSmall);
            g.DrawString(leftFooter,   fSmall, brGray, mL, y);
            g.DrawString(centerFooter, fSmall, brGray,
                mL + (cW - g.MeasureString(centerFooter, fSmall).Width) / 2f, y);
            // The right footer is placed by its measured width so it ends flush with the right
            // margin.
            g.DrawString(rightFooter,  fSmall, brGray, mL + cW - rightSz.Width, y);

            e.HasMorePages = false;
        }

        // ▣ 프린터 설정
        public void ShowPrinterSetup()
        {
            // Opens the standard print dialog for the current PrintDocument, preselecting the
            // printer stored for this form.
            using var pd = new PrintDialog();
            pd.Document = _printDoc;
            pd.AllowSomePages = false;
            pd.AllowSelection = false;
            pd.UseEXDialog    = true;
            // ▣ 본 폼 저장 프린터를 다이얼로그 기본 선택으로 주입
            var preferred = AppGlobals.PrinterFor(this);
            if (!string.IsNullOrEmpty(preferred))
            {
                // If the stored printer name cannot be applied, the exception is ignored and the
                // dialog keeps its default printer.
                try { pd.PrinterSettings.PrinterName = preferred; } catch { /* ignore */ }
            }
            if (pd.ShowDialog(this) == DialogResult.OK)
            {
                // Only OK saves the choice; the confirmation reads the name back through
                // PrinterFor.
                AppGlobals.SavePrinterName(pd.PrinterSettings.PrinterName, this);
                MessageBox.Show("프린터가 설정되었습니다." +
                    Environment.NewLine + "선택 프린터 : " + AppGlobals.PrinterFor(this),
                    "프린터", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 엑셀
        // ════════════════════════════════════════════════════════════
        private void ExportToExcel()
        {
            // Exports what the grid already holds; no new query is run.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("조회된 데이터가 없습니다.", "엑셀",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
            }
            // An excel folder under the application directory is created on demand and offered as
            // the starting folder; the user can still save elsewhere.
            var excelDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel");
            if (!Directory.Exists(excelDir)) Directory.CreateDirectory(excelDir);
            // The default file name carries a yyyyMMdd_HHmmss timestamp, so repeated exports get
            // distinct names.
            using var dlg = new SaveFileDialog
            {
                Filter         = "Excel 파일 (*.xlsx)|*.xlsx",
                FileName       = "사업장현황_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".xlsx",
                InitialDirectory = excelDir, Title = "엑셀 저장"
            };
            if (dlg.ShowDialog() != DialogResult.OK) return;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                using (var wb   = new XLWorkbook())
                {
                    var ws         = wb.Worksheets.Add("사업장현황");
                    // Counts the visible columns so the title can be merged across exactly that
                    // many; with all 14 grid columns visible, the title spans A2:N2.
                    int
                        visCnt2 = dgv.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible);
                    var cellTitle = ws.Cell(2, 1);
                    cellTitle.Value = "사업장관리현황"; cellTitle.Style.Font.Bold = true;
                    cellTitle.Style.Font.FontSize = 16; cellTitle.Style.Alignment.Horizontal =
                        XLAlignmentHorizontalValues.Center;
                    // A merge needs at least two cells, hence the check.
                    if (visCnt2 > 1) ws.Range(2, 1, 2, visCnt2).Merge();
                    int exCol = 1;
                    // Row 4 holds the header texts of visible columns only; exCol packs them to
                    // the left, so hidden grid columns leave no gap.
                    for (int c = 0; c < dgv.Columns.Count; c++)
                    {
                        if (!dgv.Columns[c].Visible) continue;
                        var cellH = ws.Cell(4, exCol);
                        cellH.Value = dgv.Columns[c].HeaderText; cellH.Style.Font.Bold = true;
                        cellH.Style.Fill.BackgroundColor =
                            ClosedXML.Excel.XLColor.FromArgb(51, 68, 100);
                        cellH.Style.Font.FontColor =
                            ClosedXML.Excel.XLColor.White;
                        cellH.Style.Alignment.Horizontal =
                            XLAlignmentHorizontalValues.Center;
                        cellH.Style.Border.BottomBorder =
                            XLBorderStyleValues.Thin;
                        exCol++;
                    }
                    // Data starts at row 5, so grid row r lands in sheet row r + 5, and every row
                    // with odd r gets a light fill.
                    for (int r = 0; r < dgv.Rows.Count; r++)
                    {
                        exCol = 1;
                        for (int c = 0; c < dgv.Columns.Count; c++)
                        {
                            if (!dgv.Columns[c].Visible) continue;
                            var cell = ws.Cell(r + 5, exCol);
                            // Cells are written as text, so numbers in the grid stay strings in
                            // the sheet.
                            cell.Value = dgv.Rows[r].Cells[c].Value?.ToString() ?? "";
                            cell.Style.Border.BottomBorder =
                                XLBorderStyleValues.Hair;
                            if (r % 2 == 1)
                                cell.Style.Fill.BackgroundColor =
                                    ClosedXML.Excel.XLColor.FromArgb(245, 247, 253);
                            exCol++;
                        }
                    }
                    // Column widths are fitted to content after all cells are written, and the
                    // file is saved before the helper reports it.
                    ws.Columns().AdjustToContents();
                    wb.SaveAs(dlg.FileName);
                }
                GridReportHelper.NotifySavedAndMaybeOpen(dlg.FileName);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0000.ExportToExcel", ex);
                MessageBox.Show("엑셀 저장 오류: " + ex.Message, "엑셀",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { this.Cursor = Cursors.Default; }
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 표준폼: ApplyFont (System.Windows.Forms 한정)
        // ════════════════════════════════════════════════════════════
        public void ApplyFont()
        {
            // Takes the user font from AppFontManager; toolbar items and grid headers are always
            // bold, while grid cells follow the bold setting.
            var fn = AppFontManager.FontName;
            var fs = AppFontManager.FontSize;
            var fb = AppFontManager.FontBold ? FontStyle.Bold : FontStyle.Regular;
            foreach (ToolStripItem item in tsMain.Items)
                item.Font = new Font(fn, fs, FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Font = new Font(fn, fs, FontStyle.Bold);
            dgv.DefaultCellStyle.Font              = new Font(fn, fs, fb);
            dgv.AlternatingRowsDefaultCellStyle.Font = new Font(fn, fs, fb);
            dgv.Font = new Font(fn, fs, fb);
            // Rows added later use height 30, while rows already present are set to 24.
            dgv.RowTemplate.Height = 30;
            foreach (DataGridViewRow r in dgv.Rows) r.Height = 24;
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 폼 상태 레지스트리
        // ════════════════════════════════════════════════════════════
        private void SaveAllSettings()
        {
            try
            {
                // CreateSubKey opens or creates the per-user key, so the first save also creates
                // it.
                using var rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                // Bounds are saved only in the Normal state, so a maximized window does not
                // overwrite the restore size; the state itself is always written.
                if (WindowState == FormWindowState.Normal)
                {
                    rk.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
                }
                rk.SetValue("FORM_STATE", (int)WindowState,
                    Microsoft.Win32.RegistryValueKind.DWord);
                // Widths are stored by column index as COL_W_0, COL_W_1 and so on, so they only
                // fit back while the column order in InitializeComponent_Impl stays the same.
                for (int c = 0; c < dgv.Columns.Count; c++)
                    rk.SetValue("COL_W_" + c, dgv.Columns[c].Width,
                        Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                // Registry failures are logged and otherwise ignored.
                ErrorLogger.Log("frmDN0000.SaveAllSettings", ex);
            }
        }

        private void RestoreSettings()
        {
            try
            {
                using var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                // No key means nothing has been saved yet, and the size set in
                // InitializeComponent_Impl stays.
                if (rk == null) return;
                int left   = RegGetInt(rk, "FORM_LEFT",   100);
                int top    = RegGetInt(rk, "FORM_TOP",    100);
                int width  = RegGetInt(rk, "FORM_WIDTH",  1100);
                int height = RegGetInt(rk, "FORM_HEIGHT", 700);
                // Stored sizes that are too small fall back: a width below 900 becomes 1100, and a
                // height below 600 becomes 700.
                if (width  < 900) width  = 1100;
                if (height < 600) height = 700;
                var scr = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                // Positions are checked against the primary screen's working area. With a working
                // area 1920 wide, a stored left of 1800 is beyond 1720 and resets to 100, as does
                // any negative value.
                if (left < 0 || left > scr.Width  - 200) left = 100;
                if (top  < 0 || top  > scr.Height - 200) top  = 100;
                SetBounds(left, top, width, height);
                int ws = RegGetInt(rk, "FORM_STATE", 0);
                // Only Maximized is restored; any other stored state, Minimized included, opens as
                // Normal.
                WindowState = (ws == (int)FormWindowState.Maximized)
                    ? FormWindowState.Maximized : FormWindowState.Normal;
                // Widths are restored only if COL_W_0 exists. Auto-size is switched off so the
                // widths stick, and stored widths of 10 or less are skipped.
                if (rk.GetValue("COL_W_0") != null)
                {
                    dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                    for (int c = 0; c < dgv.Columns.Count; c++)
                    {
                        int w = RegGetInt(rk, "COL_W_" + c, 0);
                        if (w > 10) dgv.Columns[c].Width = w;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0000.RestoreSettings", ex);
            }
        }

        private static int RegGetInt(Microsoft.Win32.RegistryKey rk, string name, int defaultVal)
        {
            // Returns defaultVal when the value is missing or its text does not parse as an int;
            // DWord values parse directly.
            var val = rk.GetValue(name);
            if (val == null) return defaultVal;
            return int.TryParse(val.ToString(), out int r) ? r : defaultVal;
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 유틸
        // ════════════════════════════════════════════════════════════
        private static string FormatTaxNo(string? raw)
        {
            // Strips hyphens and, if exactly ten characters remain, formats them 3-2-5, so
            // "1234567890" becomes "123-45-67890". Any other length returns the input unchanged,
            // including its hyphens and spaces. Blank input returns an empty string.
            if (string.IsNullOrWhiteSpace(raw)) return "";
            var v = raw.Replace("-", "").Trim();
            if (v.Length == 10)
                return $"{v.Substring(0,3)}-{v.Substring(3,2)}-{v.Substring(5,5)}";
            return raw;
        }

        private void txtTaxNo_Leave(object sender, EventArgs e)
        {
            // Reformats when focus leaves the box, so ten typed digits show in the hyphenated form
            // straight away.
            txtTaxNo.Text = FormatTaxNo(txtTaxNo.Text);
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 코드 입력 Enter → ProSearchOne
        // ════════════════════════════════════════════════════════════
        private void txtCode_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the code box loads that code. SuppressKeyPress stops the Enter from
            // reaching the text box as a keystroke; a blank code just moves focus on to the name
            // field.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            var code = txtCode.Text.Trim();
            if (string.IsNullOrWhiteSpace(code))
            {
                txtSangho.Focus();
                return;
            }
            // Numeric codes are padded to four characters the same way ProSave does it, so "12"
            // looks up "0012".
            if (int.TryParse(code, out _)) { code = code.PadLeft(4, '0'); txtCode.Text = code; }
            try
            {
                this.Cursor = Cursors.WaitCursor;
                bool found = ProSearchOne(code);
                // A found code also selects its grid row, matched by exact case-sensitive Tag
                // comparison. An unknown code clears the other editors but keeps the typed code,
                // ready for a new entry. In both cases focus moves to the name field.
                if (found)
                {
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        if ((row.Tag?.ToString() ?? "") == code)
                        { dgv.ClearSelection(); row.Selected = true;
                          dgv.CurrentCell = row.Cells[0]; break; }
                    }
                }
                else ClearInputFieldsExceptCode();
                txtSangho.Focus();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0000.txtCode_KeyDown", ex); }
            finally { this.Cursor = Cursors.Default; }
        }

        private void ClearInputFieldsExceptCode()
        {
            // Clears the same fields as ProNew except txtCode, and does not move focus.
            txtSangho.Text = "";   txtName.Text    = "";   txtUptae.Text  = "";
            txtUpjong.Text = "";   txtTaxNo.Text   = "";   txtTel1.Text   = "";
            txtTel2.Text   = "";   txtFax.Text     = "";   txtZip.Text    = "";
            txtAddrAm.Text = "";   txtAddrBm.Text  = "";   txtFmcode.Text = "";
            txtBankNo.Text = "";   txtID.Text      = "";   txtPW.Text     = "";
            txtURL.Text    = "";   txtTaxName.Text = "";   txtTaxTelNo.Text = "";
            txtTaxEmail.Text = ""; txtTaxKey.Text  = "";
            txtCustCd.Text = "";   cboIBDANGB.Text = "";   cboSLDANGB.Text = "";
            txtLoginid.Text = ""; txtLoginPw.Text = "";   txtDbName.Text  = "";
            txtServerIP.Text = "";
        }

        // ════════════════════════════════════════════════════════════
        // ▣ InputTxt 포커스 + 엔터/F3로 다음/이전 이동
        // ════════════════════════════════════════════════════════════
        private void InputTxt_GotFocus(object? sender, EventArgs e)
        {
            // Fields not named here keep the ImeMode set when the layout was built.
            if (sender is not TextBox tb) return;
            // ▣ 계좌번호(txtBankNo)는 한글 IME, 아이디/비밀번호/웹사이트/이메일은 IME 끔
            if (tb == txtBankNo)
                tb.ImeMode = ImeMode.Hangul;
            else if (tb == txtID || tb == txtPW || tb == txtURL || tb == txtTaxEmail)
                tb.ImeMode = ImeMode.Off;
            // Selecting all on focus means a new value replaces the old one instead of being
            // appended.
            tb.SelectAll();
        }

        // ▣ 사업장 주소 - 주소검색 (frmSearchJuSo 팝업)
        // initialQuery: 이미 입력된 주소 텍스트를 팝업의 초기 검색어로 사용한다
        private void OpenAddrSearch(TextBox zip, TextBox addr1, TextBox addr2,
                                   string initialQuery = "")
        {
            try
            {
                // The popup is modal and returns its choice through AppGlobals; after OK, the zip
                // and road address replace the target boxes and focus moves to the detail line.
                using var frm = new frmSearchJuSo();
                frm.InitialQuery = initialQuery;
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    // ▣ 팝업은 AppGlobals.PopAddrZip/PopAddrRoad/PopAddrDetail 로 선택값을 돌려준다
                    zip.Text   = (AppGlobals.PopAddrZip   ?? "").Trim();
                    addr1.Text = (AppGlobals.PopAddrRoad   ?? "").Trim();
                    // ▣ 상세주소는 보유 시에만 덮어씀 (공백으로 기존값을 지우지 않음)
                    if (!string.IsNullOrEmpty(AppGlobals.PopAddrDetail))
                        addr2.Text = AppGlobals.PopAddrDetail.Trim();
                    addr2.Focus();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0000.OpenAddrSearch", ex); }
        }

        private void InputTxt_KeyDown_Next(object? sender, KeyEventArgs e)
        {
            // Enter moves forward and F3 moves back through the order array; other keys pass
            // through untouched.
            bool isEnter = (e.KeyCode == Keys.Enter);
            // ▣ F3는 이전 입력칸으로 복귀하는 키
            bool isF3    = (e.KeyCode == Keys.F3);
            if (!isEnter && !isF3) return;
            // Suppressing the key press keeps the Enter or F3 from reaching the text box.
            e.SuppressKeyPress = true;
            var sender2 = sender as TextBox;
            // ▣ 상호(txtSangho)에서 F3 → 코드(txtCode)로 복귀
            if (isF3 && sender2 == txtSangho)
            {
                // txtCode is outside the order array, so the step back from the first field to the
                // code box is handled here.
                if (txtCode != null && txtCode.Enabled && txtCode.Visible)
                {
                    txtCode.Focus();
                    txtCode.SelectAll();
                }
                return;
            }
            // ▣ 엔터 친 필드에 대해 전화번호/팩스번호 자동 포맷
            if (isEnter &&
                (sender2 == txtTel1 || sender2 == txtTel2 || sender2 == txtFax
                 || sender2 == txtTaxTelNo))
            {
                // This handler reformats phone fields only on Enter; F3 leaves them as typed.
                sender2.Text = PhoneFormatter.Format(sender2.Text);
            }
            // ▣ 포커스 가능한 입력 순서
            var order = new TextBox[]
            {
                txtSangho, txtName, txtUptae, txtUpjong, txtTaxNo,
                txtTel1, txtTel2, txtFax, txtFmcode, txtZip,
                txtAddrAm, txtAddrBm,
                txtBankNo,
                txtID, txtPW, txtURL,
                txtTaxName, txtTaxTelNo, txtTaxEmail
            };
            // Fields outside this list, such as the hidden tax key, return here without moving
            // focus.
            int idx = Array.IndexOf(order, sender2);
            if (idx < 0) return;

            // Nothing happens at either end: Enter in txtTaxEmail, the last entry, leaves focus
            // where it is.
            int nextIdx = isEnter ? idx + 1 : idx - 1;
            if (nextIdx >= 0 && nextIdx < order.Length)
                order[nextIdx].Focus();
        }


        // ════════════════════════════════════════════════════════════
        // ▣ UI 초기화
        // ════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // ▣ 툴바
            tsMain = new ToolStrip();
            btnSearch  = new ToolStripButton(); btnNew     = new ToolStripButton();
            btnSave    = new ToolStripButton(); btnDelete  = new ToolStripButton();
            btnPrint   = new ToolStripButton(); btnExcel   = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose   = new ToolStripButton();

            // ▣ 입력 컨트롤
            txtCode    = new TextBox(); txtSangho  = new TextBox(); txtName    = new TextBox();
            txtUptae   = new TextBox(); txtUpjong  = new TextBox(); txtTaxNo   = new TextBox();
            txtTel1    = new TextBox(); txtTel2    = new TextBox(); txtFax     = new TextBox();
            txtZip     = new TextBox(); txtAddrAm  = new TextBox(); txtAddrBm  = new TextBox();
            txtFmcode  = new TextBox(); txtBankNo  = new TextBox(); txtID      = new TextBox();
            txtPW      = new TextBox(); txtURL     = new TextBox(); txtTaxName = new TextBox();
            txtTaxTelNo = new TextBox(); txtTaxEmail = new TextBox(); txtTaxKey = new TextBox();
            pnlQuatafen  = new Panel();
            txtCustCd  = new TextBox(); cboIBDANGB = new ComboBox(); cboSLDANGB = new ComboBox();
            txtLoginid = new TextBox(); txtLoginPw = new TextBox(); txtDbName  = new TextBox();
            txtServerIP = new TextBox();

            // ▣ 이벤트 연결
            btnSearch.Click     += btnSearch_Click;
            btnNew.Click        += btnNew_Click;
            btnSave.Click       += btnSave_Click;
            btnDelete.Click     += btnDelete_Click;
            btnPrint.Click      += btnPrint_Click;
            btnExcel.Click      += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click      += btnClose_Click;
            txtCode.KeyDown     += txtCode_KeyDown;
            txtTaxNo.Leave      += txtTaxNo_Leave;
            // The code and head-office editors get the focus handler here. The basic-tab editors
            // get it in a later loop that removes before adding, so no box is subscribed twice.
            foreach (var tb in new[] { txtCode, txtCustCd, txtLoginid, txtLoginPw, txtDbName, txtServerIP })
                tb.GotFocus += InputTxt_GotFocus;

            // Layout is suspended until ResumeLayout at the end, so the many property changes that
            // follow don't each trigger a layout pass.
            this.SuspendLayout();

            tsMain.BackColor        = System.Drawing.Color.FromArgb(51, 68, 100);
            tsMain.GripStyle        = ToolStripGripStyle.Hidden;
            tsMain.Padding          = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            tsMain.Renderer         = new DarkRenderer();
            // Each caption names the key that ProcessCmdKey maps to the same action.
            ToolBarHelper.SetTsBtn(btnSearch,   "조회(F6)",     DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnNew,      "입력(F7)",     DrawIcon_New(),    ToolBarHelper.TbColorNew);
            ToolBarHelper.SetTsBtn(btnSave,     "저장(F8)",     DrawIcon_Save(),   ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete,   "삭제(F11)",    DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnPrint,    "인쇄(F9)",     DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel,    "엑셀(F10)",    DrawIcon_Excel(),  ToolBarHelper.TbColorExcel);
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)",  DrawIcon_Print(),  ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose,    "종료(ESC)",    DrawIcon_Close(),  ToolBarHelper.TbColorClose);
            btnSearch.BackColor   = System.Drawing.Color.FromArgb(30, 100, 200);
            btnNew.BackColor      = System.Drawing.Color.FromArgb(40, 140, 60);
            btnSave.BackColor     = System.Drawing.Color.FromArgb(20, 40, 120);
            btnDelete.BackColor   = System.Drawing.Color.FromArgb(190, 30, 30);
            btnPrint.BackColor    = System.Drawing.Color.FromArgb(100, 110, 120);
            btnExcel.BackColor    = System.Drawing.Color.FromArgb(33, 115, 70);
            btnPrintSetup.BackColor = System.Drawing.Color.FromArgb(90, 100, 110);
            btnClose.BackColor    = System.Drawing.Color.FromArgb(140, 30, 30);
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnNew, btnSave, btnDelete, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });

            // ▣ 입력 패널
            pnlLeft = new Panel
            {
                Dock  = DockStyle.Left, Width = 380,
                BackColor = System.Drawing.Color.FromArgb(240, 242, 248),
                Padding   = new Padding(0)
            };

            // ▣ 탭 컨트롤
            var tabCtrl = new TabControl
            {
                Dock = DockStyle.Fill,
                Font = new Font("굴림", 10, FontStyle.Bold),
                ItemSize = new System.Drawing.Size(110, 26),
            };
            var tabBasic = new TabPage("기본정보")
            {
                BackColor = System.Drawing.Color.FromArgb(240, 242, 248),
                AutoScroll = true,
                Padding = new Padding(2)
            };
            var tabBon   = new TabPage("본사정보")
            {
                BackColor = System.Drawing.Color.FromArgb(240, 242, 248),
                AutoScroll = true,
                Padding = new Padding(2)
            };

            // ── 기본정보 탭 컨트롤 ───────────────────────────────────
            int pad    = 4;

            // txtX is 4 + 100 + 2 = 106, so every text box starts just right of its 100-wide
            // label.
            int labW   = 100; int txtX = pad + labW + 2; int txtW = 240; int rowH = 24;
            int rowPitch = 28;  // ▣ 행 간격 (컨트롤 높이 + 여유)
            int y1 = 13;
            int y2 = 6;
            void AddLbl(TabPage tab, string text, int yy) // ▣ 라벨 헬퍼
            {
                tab.Controls.Add(new Label
                {
                    Text      = text,
                    Location  = new Point(pad, yy),
                    Size      = new Size(labW, rowH),
                    TextAlign = ContentAlignment.MiddleCenter,
                    Font      = new Font("굴림", 10, FontStyle.Bold),
                    AutoSize  = false,
                    BackColor = System.Drawing.Color.FromArgb(214, 219, 227),
                    ForeColor = System.Drawing.Color.FromArgb(50, 60, 80),
                    BorderStyle = BorderStyle.FixedSingle
                });
            }
            // Every box placed here starts with Hangul input; the number and Latin fields are
            // switched to Off in a later loop.
            void PlaceTxt(TabPage tab, TextBox tb, int xx, int yy, int ww)
            {
                tb.Location = new Point(xx, yy); tb.Size = new Size(ww, rowH);
                tb.Font = new Font("굴림", 10, FontStyle.Bold);
                tb.BackColor = System.Drawing.Color.White;
                tb.BorderStyle = BorderStyle.FixedSingle;
                tb.ImeMode = ImeMode.Hangul;  // ▣ 기본 입력언어: 한글
                tab.Controls.Add(tb);
            }

            // R reads y1 and rowPitch at call time, because local functions capture the variables
            // themselves; the rowPitch of 26 set next therefore governs every R call.
            void R(string text, TextBox tb, int ww)
            {
                AddLbl(tabBasic, text, y1); PlaceTxt(tabBasic, tb, txtX, y1, ww);
                y1 += rowPitch;
            }

            rowPitch = 26;  // ▣ 기본정보 탭 행 간격
            // Rows start at y1 = 13 and step by 26, so 코드 sits at 13, 상호 at 39, and 합병코드, the
            // tenth row, at 247.
            R("코드", txtCode, 80);
            txtCode.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            R("상호", txtSangho, txtW);
            R("대표자", txtName, txtW);
            R("업태", txtUptae, txtW);
            R("종목", txtUpjong, txtW);
            R("사업자번호", txtTaxNo, txtW);
            R("사무실전화", txtTel1, txtW);
            R("휴대폰", txtTel2, txtW);
            R("팩스", txtFax, txtW);
            R("합병코드", txtFmcode, txtW);

            // ▣ 사업장주소 - 좌측 버튼, 우측 3행(우편번호/주소/상세주소)
            var btnAddr = new Button
            {
                Text = "사업장주소",
                Font = new Font("굴림", 10, FontStyle.Bold),
                FlatStyle = FlatStyle.Standard,
                UseVisualStyleBackColor = false,
                BackColor = System.Drawing.Color.FromArgb(255, 255, 200),
                Location = new Point(pad, y1),
                Size = new Size(labW, rowPitch * 2 + rowH)
            };
            // The button spans the three address rows: its height is 26 * 2 + 24 = 76, reaching
            // the bottom of the detail box. The current road address is passed as the popup's
            // starting search text.
            btnAddr.Click += (s, _) => OpenAddrSearch(txtZip, txtAddrAm, txtAddrBm,
                                                       txtAddrAm.Text.Trim());
            tabBasic.Controls.Add(btnAddr);
            // The three address boxes share the button on the left instead of labels; MaxLength
            // caps the postcode at 7 characters.
            PlaceTxt(tabBasic, txtZip, txtX, y1, 80);     txtZip.MaxLength = 7;
            PlaceTxt(tabBasic, txtAddrAm, txtX, y1 + rowPitch, txtW);
            PlaceTxt(tabBasic, txtAddrBm, txtX, y1 + rowPitch * 2, txtW);
            // y1 moves past all three address rows.
            y1 += rowPitch * 3;

            AddLbl(tabBasic, "계좌번호", y1);
            PlaceTxt(tabBasic, txtBankNo, txtX, y1, txtW);
            y1 += rowPitch;

            // ▣ 세금계산서 정보 그룹 (기본정보 탭)
            var grpTax = new GroupBox
            {
                Text      = "세금계산서 정보",
                Font      = new Font("굴림", 10, FontStyle.Bold),
                ForeColor = System.Drawing.Color.FromArgb(25, 45, 85),
                BackColor = System.Drawing.Color.FromArgb(232, 236, 245),
                // ▣ 그룹 상단에 한 행 간격의 여백을 둔다
                Location  = new Point(2, y1 + rowPitch),
                Size      = new Size(pad + txtX - pad + txtW + 6, 16 + rowPitch * 7 + 6)
            };
            // The group sits one row pitch below the bank-number row. Its size works out to 106 +
            // 240 + 6 = 352 wide and 16 + 26 * 7 + 6 = 204 high, room for seven rows.
            tabBasic.Controls.Add(grpTax);
            // Positions inside the group are relative to the group, starting 16 down so the first
            // row clears the caption.
            int yTax = 16;
            // Places a label and box inside grpTax at yTax, advances yTax by rowPitch, and returns
            // the label so the caller can hide it.
            Label AddLblG(string text, TextBox tb)
            {
                var lb = new Label
                {
                    Text      = text, Location = new Point(2, yTax), Size = new Size(labW, rowH),
                    TextAlign = ContentAlignment.MiddleCenter,
                    Font      = new Font("굴림", 10, FontStyle.Bold),
                    AutoSize  = false,
                    BackColor = System.Drawing.Color.FromArgb(214, 219, 227),
                    ForeColor = System.Drawing.Color.FromArgb(50, 60, 80),
                    BorderStyle = BorderStyle.FixedSingle
                };
                grpTax.Controls.Add(lb);
                tb.Location = new Point(2 + labW + 2, yTax);
                tb.Size = new Size(txtW, rowH);
                tb.Font = new Font("굴림", 10, FontStyle.Bold);
                tb.BackColor = System.Drawing.Color.White;
                tb.BorderStyle = BorderStyle.FixedSingle;
                tb.ImeMode = ImeMode.Hangul;  // ▣ 기본 입력언어: 한글
                grpTax.Controls.Add(tb);
                yTax += rowPitch;
                return lb;
            }
            AddLblG("아이디", txtID);
            AddLblG("비밀번호", txtPW);
            AddLblG("웹사이트", txtURL);
            // ▣ 세금계산서 정보 인증키는 비노출
            AddLblG("인증키", txtTaxKey).Visible = false;
            // Both the key's label and box are hidden, but yTax still advanced for that row, so a
            // blank slot remains between 웹사이트 and 담당자; ProSave still writes this box's text.
            txtTaxKey.Visible = false;
            AddLblG("담당자", txtTaxName);
            AddLblG("담당휴대폰", txtTaxTelNo);
            AddLblG("담당이메일", txtTaxEmail);
            y1 += rowPitch + grpTax.Height + 4;

            foreach (var tb in new[] { txtSangho, txtName, txtUptae, txtUpjong,
                                        txtTaxNo, txtTel1, txtTel2, txtFax, txtFmcode,
                                        txtZip,
                                        txtAddrAm, txtAddrBm, txtBankNo,
                                        txtID, txtPW, txtURL,
                                        txtTaxName, txtTaxTelNo, txtTaxEmail, txtTaxKey })
            {
                // Removing before adding keeps exactly one subscription even for boxes wired
                // earlier; txtTaxKey is wired too, but the Enter/F3 handler returns early for it.
                tb.KeyDown -= InputTxt_KeyDown_Next; tb.KeyDown += InputTxt_KeyDown_Next;
                tb.GotFocus -= InputTxt_GotFocus;    tb.GotFocus += InputTxt_GotFocus;
            }
            // ▣ 숫자/영문 필드: IME 끔
            foreach (var tb in new[] { txtTaxNo, txtTel1, txtTel2, txtFax, txtTaxTelNo, txtFmcode,
                                        txtID, txtPW, txtURL, txtTaxEmail, txtZip })
                tb.ImeMode = ImeMode.Off;

            // ── 본사정보 탭 컨트롤 ──
            rowPitch = 28;  // ▣ 본사정보 탭 행 간격
            // Head-office rows start at y2 = 6 and step 28, since rowPitch was just reset.
            AddLbl(tabBon, "본사코드", y2); PlaceTxt(tabBon, txtCustCd, txtX, y2, 160);
            y2 += rowPitch;

            AddLbl(tabBon, "본사매입단가", y2);
            cboIBDANGB.Location = new Point(txtX, y2);
            cboIBDANGB.Size = new Size(120, rowH);
            cboIBDANGB.Font = new Font("굴림", 10, FontStyle.Bold);
            // DropDownList means the grade can only be one of _dangbItems, never free text.
            cboIBDANGB.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (var item in _dangbItems) cboIBDANGB.Items.Add(item);
            tabBon.Controls.Add(cboIBDANGB);
            y2 += rowPitch;

            AddLbl(tabBon, "본사매출단가", y2);
            cboSLDANGB.Location = new Point(txtX, y2);
            cboSLDANGB.Size = new Size(120, rowH);
            cboSLDANGB.Font = new Font("굴림", 10, FontStyle.Bold);
            cboSLDANGB.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (var item in _dangbItems) cboSLDANGB.Items.Add(item);
            tabBon.Controls.Add(cboSLDANGB);
            y2 += rowPitch;

            // T advances y2 by rowH (24), not rowPitch, so the four login rows sit directly
            // against each other.
            void T(string text, TextBox tb, int ww)
            {
                AddLbl(tabBon, text, y2); PlaceTxt(tabBon, tb, txtX, y2, ww); y2 += rowH;
            }
            T("로그인 아이디", txtLoginid, txtW);
            T("로그인 비번",   txtLoginPw, txtW);
            T("DB Name",      txtDbName,  txtW);
            T("DB IP",        txtServerIP, txtW);

            // ▣ 탭페이지 추가 (기본정보 / 본사정보만 사용)
            tabCtrl.TabPages.Add(tabBasic);
            tabCtrl.TabPages.Add(tabBon);
            pnlLeft.Controls.Add(tabCtrl);

            // ▣ 기존 본사 패널은 탭 구조로 대체되어 숨김
            pnlQuatafen.Visible = false;


            // ▣ Splitter
            splitter = new Splitter
            {
                Dock    = DockStyle.Left, Width = 5,
                BackColor = System.Drawing.Color.FromArgb(180, 190, 210),
                Cursor  = Cursors.VSplit
            };

            // ▣ DataGridView
            dgv = new DataGridView
            {
                Dock                        = DockStyle.Fill,
                BackgroundColor             = System.Drawing.Color.White,
                BorderStyle                 = BorderStyle.None,
                RowHeadersVisible           = false,
                AllowUserToAddRows          = false,
                AllowUserToDeleteRows       = false,
                ReadOnly                    = true,
                SelectionMode               = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect                 = false,
                Font                        = new Font("굴림", 10, FontStyle.Bold),
                GridColor                   = System.Drawing.Color.FromArgb(210, 215, 230),
                CellBorderStyle             = DataGridViewCellBorderStyle.SingleHorizontal,
                AutoSizeColumnsMode         = DataGridViewAutoSizeColumnsMode.Fill,
                EnableHeadersVisualStyles   = false,
                ColumnHeadersHeight         = 28,
                ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
                RowTemplate                 = { Height = 24 },
                AllowUserToResizeColumns    = true
            };
            // SelectionChanged drives ProSearchOne, and ColumnWidthChanged saves widths once the
            // form has been shown.
            dgv.SelectionChanged   += dgv_SelectionChanged;
            dgv.ColumnWidthChanged += dgv_ColumnWidthChanged;
            var hs = dgv.ColumnHeadersDefaultCellStyle;
            hs.BackColor  = System.Drawing.Color.FromArgb(51, 68, 100);
            hs.ForeColor  = System.Drawing.Color.White;
            // The header font set here is later replaced by ApplyFont with the user font.
            hs.Font       = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment  = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor         = System.Drawing.Color.White;
            dgv.DefaultCellStyle.SelectionBackColor               = System.Drawing.Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor               = System.Drawing.Color.Black;

            // ▣ 컬럼 정의
            var cols = new (string name, DataGridViewContentAlignment align, int w)[]
            {
                ("코드",        DataGridViewContentAlignment.MiddleCenter, 55),
                ("상호",        DataGridViewContentAlignment.MiddleLeft,  150),
                ("대표자",      DataGridViewContentAlignment.MiddleLeft,  80),
                ("업태",        DataGridViewContentAlignment.MiddleLeft,  80),
                ("종목",        DataGridViewContentAlignment.MiddleLeft,  80),
                ("사업자번호",  DataGridViewContentAlignment.MiddleCenter,110),
                ("사무실전화",  DataGridViewContentAlignment.MiddleCenter,110),
                ("핸드폰",      DataGridViewContentAlignment.MiddleCenter,110),
                ("팩스",        DataGridViewContentAlignment.MiddleCenter,110),
                ("우편번호",    DataGridViewContentAlignment.MiddleCenter, 70),
                ("주소",        DataGridViewContentAlignment.MiddleLeft,  180),
                ("세부주소",    DataGridViewContentAlignment.MiddleLeft,  150),
                ("관리코드",    DataGridViewContentAlignment.MiddleCenter, 70),
                ("계좌번호",    DataGridViewContentAlignment.MiddleLeft,  180)
            };
            // The Fill mode from the initializer is switched off before adding columns so each
            // column keeps its listed width; RestoreSettings may later replace these widths.
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            foreach (var c in cols)
            {
                // Columns are read-only text columns sorted only programmatically, so clicking a
                // header does not reorder rows; each cell gets 4 pixels of side padding.
                dgv.Columns.Add(new DataGridViewTextBoxColumn
                {
                    HeaderText   = c.name, ReadOnly = true,
                    SortMode     = DataGridViewColumnSortMode.Programmatic,
                    Width        = c.w, MinimumWidth = 30,
                    DefaultCellStyle = new DataGridViewCellStyle
                        { Alignment = c.align, Padding = new Padding(4, 0, 4, 0) }
                });
            }

            // ▣ StatusBar
            stBar = new StatusStrip
            {
                BackColor    = System.Drawing.Color.FromArgb(51, 68, 100),
                SizingGrip   = false
            };
            lblStatus = new ToolStripStatusLabel
            {
                ForeColor = System.Drawing.Color.White, Font = new Font("굴림", 10, FontStyle.Bold),
                AutoSize = true, Spring = true, TextAlign = ContentAlignment.MiddleLeft
            };
            stBar.Items.Add(lblStatus);

            // ▣ 폼에 추가
            this.Controls.Add(dgv);
            // Docking is resolved in reverse of the order controls are added. The status bar and
            // toolbar claim the edges first, then the left panel and the splitter beside it. The
            // grid, added first, fills what remains.
            this.Controls.Add(splitter);
            this.Controls.Add(pnlLeft);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);

            // ▣ 폼 속성
            this.Text          = "회사정보";
            // This Tag is the key FormClosed passes to RemoveMenuTab.
            this.Tag           = "FRMDN0000";
            this.Font          = new Font("굴림", 10, FontStyle.Bold);
            this.BackColor     = System.Drawing.Color.FromArgb(240, 242, 248);
            this.MinimumSize   = new System.Drawing.Size(900, 640);
            this.KeyPreview    = true;
            this.ImeMode       = ImeMode.Hangul;
            this.WindowState   = FormWindowState.Normal;
            // This size applies until RestoreSettings, run in Load, replaces it with stored
            // bounds.
            this.Size          = new System.Drawing.Size(1100, 740);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // ════════════════════════════════════════════════════════════
        // ▣ 아이콘 (GDI+ 코드 드로잉)
        // ════════════════════════════════════════════════════════════
        private Image DrawIcon_Search()
        {
            // Each icon is drawn into a new 16 by 16 bitmap that is returned to the caller and
            // kept by the toolbar button; only the Graphics and pens are disposed here.
            var bmp = new Bitmap(16, 16);
            using var g  = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var pen = new Pen(Color.White, 2f);
            g.DrawEllipse(pen, 1, 1, 9, 9);
            g.DrawLine(pen, 9, 9, 14, 14);
            return bmp;
        }
        private Image DrawIcon_New()
        {
            var bmp = new Bitmap(16, 16);
            using var g  = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var pen = new Pen(Color.White, 2f);
            g.DrawLine(pen, 8, 2, 8, 14);
            g.DrawLine(pen, 2, 8, 14, 8);
            return bmp;
        }
        private Image DrawIcon_Save()
        {
            var bmp = new Bitmap(16, 16);
            using var g  = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var fg = new SolidBrush(Color.White);
            g.FillRectangle(fg, 2, 2, 12, 12);
            // The dark cut-outs use the toolbar's own background colour, so they show as holes in
            // the white square.
            using var bg = new SolidBrush(Color.FromArgb(51, 68, 100));
            g.FillRectangle(bg, 4, 2, 6, 5);
            g.FillRectangle(bg, 3, 9, 10, 5);
            return bmp;
        }
        private Image DrawIcon_Delete()
        {
            var bmp = new Bitmap(16, 16);
            using var g  = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var pen = new Pen(Color.White, 2f);
            g.DrawLine(pen, 3, 3, 13, 13);
            g.DrawLine(pen, 13, 3, 3, 13);
            return bmp;
        }
        private Image DrawIcon_Print()
        {
            var bmp = new Bitmap(16, 16);
            using var g  = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var pen = new Pen(Color.White, 1.5f);
            g.DrawRectangle(pen, 2, 5, 12, 7);
            g.DrawRectangle(pen, 4, 2, 8, 4);
            g.DrawRectangle(pen, 4, 10, 8, 4);
            return bmp;
        }
        private Image DrawIcon_Excel()
        {
            var bmp = new Bitmap(16, 16);
            using var g  = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var brush = new SolidBrush(Color.FromArgb(33, 115, 70));
            g.FillRectangle(brush, 1, 1, 14, 14);
            using var pen = new Pen(Color.White, 1.5f);
            g.DrawLine(pen, 4, 4, 12, 12);
            g.DrawLine(pen, 12, 4, 4, 12);
            return bmp;
        }
        private Image DrawIcon_Close()
        {
            var bmp = new Bitmap(16, 16);
            using var g  = Graphics.FromImage(bmp);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var pen = new Pen(Color.FromArgb(255, 120, 120), 2f);
            g.DrawLine(pen, 3, 3, 13, 13);
            g.DrawLine(pen, 13, 3, 3, 13);
            return bmp;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // base.Dispose sits in finally so it runs even if disposing the container throws.
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void InitializeComponent()
        {
        }
    }
}
