/*
 * Shows and edits business-site records from table CAR000: the grid on the right lists the rows,
 * and a two-tab panel on the left holds the full record of the selected row. Load applies
 * permission bits, admin masking and the saved window layout. Shown then runs ProSearch, which
 * fills the grid, selects a row and calls ProSearchOne to fill the boxes. ProSave writes the boxes
 * back with an UPDATE, and for the admin account it falls back to an INSERT; ProDelete removes the
 * row, and both then reload the grid. Function keys and toolbar buttons lead to the same Pro
 * methods, and ProPrint draws the current boxes as a one-page A4 card in a print preview.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using ClosedXML.Excel;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core;
namespace SylaFen;
/// 사업장정보 — 1:1 변환
[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmCAR0000 : Form
{
    /// <summary>
    /// The two memo boxes are plain fields, not wrapped properties, so no event is wired when they
    /// are assigned. They are read from memo1_000/memo2_000 and written back only when those
    /// columns exist.
    /// </summary>
    private TextBox txtMemo1;
    private TextBox txtMemo2;
    /// <summary>
    /// Subkey under HKEY_CURRENT_USER. It is the only path SaveSettings writes and RestoreSettings
    /// reads.
    /// </summary>
    private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmCAR0000";
    /// <summary>
    /// Raised in Form_Shown. Form_Resize checks it so that resizes during construction, and the
    /// SetBounds call in RestoreSettings during Load, do not write settings back before the form
    /// has been shown.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// Never assigned in this class, so the null check in Dispose skips it.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private Panel pnlLeft;
    private Splitter splitter;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;
    /// <summary>
    /// InitializeComponent is empty; InitializeComponent_Impl creates every control. The lifecycle
    /// handlers are attached afterwards, so Load always finds the buttons, boxes and grid columns
    /// in place.
    /// </summary>
    public  frmCAR0000()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        this.Load        += Form_Load;
        this.Shown       += Form_Shown;
        this.FormClosed  += Form_FormClosed;
        this.Resize      += Form_Resize;
    }
    /// <summary>
    /// Permission visibility and admin masking are applied before the saved layout is restored. The
    /// grid columns already exist at this point, so RestoreSettings can set their stored widths.
    /// </summary>
    private void Form_Load(object s, EventArgs e) { ApplyPerm(); ApplyAdminGate(); RestoreSettings(); }

    /// <summary>DB·로그인 계열은 관리자(QUATAFEN)만 표시 — 일반 사용자는 ●표시로 가려 둠.</summary>
    private void ApplyAdminGate()
    {
        // Admin here means the built-in admin account name in any letter case, or the code 1000.
        // Anyone else gets masked connection and login boxes and locked combos.
        bool adm = AppGlobals.EmpCd.Trim().ToUpperInvariant() == "QUATAFEN" || AppGlobals.EmpCd.Trim() == "1000";
        // For non-admins these boxes show the system password character instead of their text.
        // ProSearchOne still loads the values and they are still in the box text; only the display
        // is hidden.
        foreach (var tb in new[] { txtCustCd, txtLoginid, txtLoginPw, txtDbName, txtServerIP }) tb.UseSystemPasswordChar = !adm;
        txtID.UseSystemPasswordChar = !adm;
        txtPW.UseSystemPasswordChar = !adm;
        // Only admins can change the two grade combos. For others the loaded value stays as shown
        // and is saved only by the admin branch of ProSave.
        cboIBDANGB.Enabled = adm; cboSLDANGB.Enabled = adm;
        // 사업장 추가(코드 입력)는 관리자만 — 신규 등록은 QUATAFEN 전용
        bool quatafen = IsQuatafen;
        txtCode.ReadOnly = !quatafen;
        txtCode.TabStop = quatafen;
    }
    /// <summary>
    /// Trims the employee code, treats null as empty and compares it with the admin name by ordinal
    /// rules, ignoring case. It gates code entry in ApplyAdminGate and the whole of ProNew.
    /// </summary>
    private static bool IsQuatafen => string.Equals((AppGlobals.EmpCd ?? "").Trim(), "QUATAFEN", StringComparison.OrdinalIgnoreCase);
    private void Form_Shown(object s, EventArgs e)
    {
        // Applies the shared font settings to the whole form before the flag is raised and the
        // first search fills the grid.
        AppFontManager.Apply(this);
        // From this point on, every non-minimized resize is persisted by Form_Resize.
        _formShown = true;
        // The initial load runs with no selectCode, so the first grid row becomes current and its
        // record fills the boxes.
        ProSearch();
    }
    private void Form_FormClosed(object s, FormClosedEventArgs e)
    {
        // A minimized window's bounds are not written, so the next open restores the last normal
        // size and position instead of the minimized ones.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        // The key matches the form's Tag set in InitializeComponent_Impl, so the main window can
        // drop this form's menu tab.
        if (this.MdiParent is frmMain m) m.RemoveMenuTab("FRMCAR0000");
    }
    /// <summary>
    /// Each resize after Shown rewrites the registry values. The last normal size is therefore kept
    /// even when the form is closed while minimized and Form_FormClosed skips its save.
    /// </summary>
    private void Form_Resize(object s, EventArgs e) { if (!_formShown || WindowState == FormWindowState.Minimized) return; SaveSettings(); }
    protected override bool ProcessCmdKey(ref Message msg, Keys k)
    {
        // Every listed key is consumed by returning true, even when its button is hidden by
        // ApplyPerm, so the key does nothing rather than reaching the focused control. Available
        // is false for hidden buttons.
        switch (k)
        {
            case Keys.F6: if (btnSearch.Available) ProSearch(); return true;
            case Keys.F7: if (btnNew.Available) ProNew(); return true;
            // F8 and F11 ask the same Yes/No question as the Save and Delete buttons before doing
            // anything.
            case Keys.F8: if (btnSave.Available && Confirm("저장 하겠습니까?")) ProSave(); return true;
            case Keys.F11: if (btnDelete.Available && Confirm("삭제 하겠습니까?")) ProDelete(); return true;
            case Keys.F9: if (btnPrint.Available) ProPrint(); return true;
            case Keys.F10: if (btnExcel.Available) GridReportHelper.ExcelExport(this, dgv, this.Text, "", ""); return true;
            // F12 checks Visible and Enabled rather than Available, and follows the print
            // permission bit through btnPrintSetup.
            case Keys.F12: if (btnPrintSetup.Visible && btnPrintSetup.Enabled) AppGlobals.ShowPrinterSetupDialog(this); return true;
            // Escape closes the form, which runs Form_FormClosed and saves the layout unless the
            // form is minimized.
            case Keys.Escape: this.Close(); return true;
            default: return base.ProcessCmdKey(ref msg, k);
        }
    }
    /// <summary>
    /// Returns true only when the user answers Yes. Closing the box or answering No returns false.
    /// </summary>
    private bool Confirm(string m) => MessageBox.Show(m, "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
    private void ApplyPerm()
    {
        // The use key is a permission string from CarFormHelper. When it is null or empty the
        // method returns and every button keeps its default visibility. Otherwise bits 1 to 6
        // decide search, new, save, delete, print and Excel.
        var u = CarFormHelper.GetUseKey("frmCAR0000"); if (string.IsNullOrEmpty(u)) return;
        btnSearch.Visible = CarFormHelper.HasBit(u, 1);
        btnNew.Visible    = CarFormHelper.HasBit(u, 2);
        btnSave.Visible   = CarFormHelper.HasBit(u, 3);
        btnDelete.Visible = CarFormHelper.HasBit(u, 4);
        btnPrint.Visible  = CarFormHelper.HasBit(u, 5);
        // Print setup has no bit of its own; it is shown or hidden together with Print by bit 5.
        btnPrintSetup.Visible = CarFormHelper.HasBit(u, 5);
        btnExcel.Visible  = CarFormHelper.HasBit(u, 6);
    }
    private void ProSearch(string selectCode = null)
    {
        try
        {
            // Clearing the grid and status before the query means a failed query leaves an empty
            // grid and an empty count rather than stale rows.
            this.Cursor = Cursors.WaitCursor;
            dgv.Rows.Clear(); lblStatus.Text = "";
            int cnt = 0;
            using (var con = DbHelper.GetMainConnection())
            {
                // Fetches only the 14 columns shown in the grid, in grid order. ProSearchOne
                // rereads the full row with SELECT * for the boxes.
                string sql = "SELECT code_000, sangho_000, name_000, upte_000, jong_000, taxno_000,        telno1_000, telno2_000, faxno_000, postno_000, addr1_000, addr2_000,        fmcode_000, bankno_000 FROM CAR000";
                object p = null;
                // A null employee code counts as empty, which takes the filtered, single-site path
                // below.
                string emp = (AppGlobals.EmpCd ?? "").Trim();
                // 사업장은 전체 조회, 일반 사용자는 본인 사업장만
                if (!((emp.ToUpperInvariant() == "QUATAFEN") || emp.StartsWith("1")))
                {
                    // Only the admin name, or any code starting with '1' (1000 but also 1234),
                    // sees every row. Everyone else, including an empty code, sees just the row
                    // whose code equals AppGlobals.CarSaupCD.
                    sql += " WHERE code_000 = @C";
                    p = new { C = AppGlobals.CarSaupCD };
                }
                sql += " ORDER BY code_000";
                // Dapper maps each column to the C000Row property of the same name. p stays null
                // when there is no WHERE clause, so no parameters are sent.
                var rows = con.Query<C000Row>(sql, p).AsList();
                foreach (var r in rows)
                {
                    // Values are added in the same order as the grid columns built in
                    // InitializeComponent_Impl. Each one goes through T, so NULL columns show as
                    // empty cells.
                    int ri = dgv.Rows.Add(T(r.code_000), T(r.sangho_000), T(r.name_000), T(r.upte_000), T(r.jong_000), T(r.taxno_000),
                                          T(r.telno1_000), T(r.telno2_000), T(r.faxno_000), T(r.postno_000), T(r.addr1_000), T(r.addr2_000),
                                          T(r.fmcode_000), T(r.bankno_000));
                    // The trimmed code is kept in Tag as text. Selection after a save and
                    // dgv_CurrentCellChanged read it from there instead of from the cell.
                    dgv.Rows[ri].Tag = T(r.code_000);
                    cnt++;
                }
            }
            // The count uses thousands separators, e.g. 1234 rows show as DataCount : 1,234.
            lblStatus.Text = $"DataCount : {cnt:#,##0}";
            if (dgv.Rows.Count > 0)
            {
                DataGridViewRow target = null;
                // selectCode is passed by ProSave to reselect the row just saved. The match is
                // trimmed and ignores case. With no match, or no selectCode, the first row is
                // used.
                string want = (selectCode ?? "").Trim();
                if (want.Length > 0)
                    foreach (DataGridViewRow rr in dgv.Rows)
                        if (string.Equals((rr.Tag?.ToString() ?? "").Trim(), want, StringComparison.OrdinalIgnoreCase))
                        { target = rr; break; }
                if (target == null) target = dgv.Rows[0];
                dgv.ClearSelection();
                target.Selected = true;
                // Setting CurrentCell can raise CurrentCellChanged, which also calls ProSearchOne
                // for this row. The explicit call below makes sure the boxes are filled even when
                // the event does not fire.
                dgv.CurrentCell = target.Cells[0];
                ProSearchOne(target.Tag?.ToString());
            }
        }
        catch (Exception ex)
        {
            // Query or mapping errors are logged and shown with the exception message. The finally
            // block restores the cursor on both paths.
            ErrorLogger.Log("frmCAR0000.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, this.Text);
        }
        finally { this.Cursor = Cursors.Default; }
    }
    /// <summary>
    /// Dapper target for the grid query. The property names must match the selected column names
    /// exactly or those cells stay empty.
    /// </summary>
    private class C000Row
    {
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
    }    private static string T(string v) { return (v ?? "").Trim(); }
    private void txtTaxno_Leave(object s, EventArgs e)
    {
        // 999-99-99999 으로 자동포맷
        string digits = new string(txtTaxno.Text.Where(char.IsDigit).ToArray());
        // Non-digits are stripped when focus leaves the box. Exactly ten digits are regrouped
        // 3-2-5, e.g. "123 45 67890" becomes "123-45-67890"; any other digit count leaves the text
        // as typed.
        if (digits.Length == 10) txtTaxno.Text = $"{digits.Substring(0,3)}-{digits.Substring(3,2)}-{digits.Substring(5,5)}";
    }
    private void dgv_CurrentCellChanged(object s, EventArgs e)
    {
        // Runs whenever the grid's current cell changes, including during ProSearch. A null
        // current row, for example after Rows.Clear, does nothing.
        if (dgv.CurrentRow == null || dgv.CurrentRow.Index < 0) return;
        // Tag는 영숫자 키일 수 있어 숫자 변환 금지
        string code = dgv.CurrentRow.Tag?.ToString();
        // Tag is set for every row ProSearch adds, so the first-cell fallback only matters for a
        // row without a Tag.
        if (code == null) code = dgv.CurrentRow.Cells[0].Value?.ToString() ?? "";
        ProSearchOne(code);
    }
    private void ProSearchOne(string code)
    {
        // An empty or null code returns at once and leaves the boxes as they are.
        if (string.IsNullOrEmpty(code)) return;
        try
        {
            using var con = DbHelper.GetMainConnection();
            // The non-generic query returns a Dapper row, which is cast to IDictionary. Columns
            // the table lacks, such as the memo columns, then read as empty through S instead of
            // throwing.
            var row = con.QueryFirstOrDefault("SELECT * FROM CAR000 WHERE code_000=@C", new { C = code });
            // With no matching row the boxes keep whatever they held before.
            if (row == null) return;
            var d = (IDictionary<string, object>)row;
            txtCode.Text = S(d, "code_000");
            txtSangho.Text = S(d, "sangho_000");
            txtName.Text = S(d, "name_000");
            txtUptae.Text = S(d, "upte_000");
            txtUpjong.Text = S(d, "jong_000");
            txtTaxno.Text = S(d, "taxno_000");
            txtTel1.Text = S(d, "telno1_000"); txtTel2.Text = S(d, "telno2_000"); txtFax.Text = S(d, "faxno_000");
            txtZip.Text = S(d, "postno_000"); txtAddrAm.Text = S(d, "addr1_000"); txtAddrBm.Text = S(d, "addr2_000");
            txtFmCode.Text = S(d, "fmcode_000"); txtBankNo.Text = S(d, "bankno_000");
            // If CAR000 has no memo columns these keys are absent, and S returns empty strings.
            txtMemo1.Text = S(d, "memo1_000"); txtMemo2.Text = S(d, "memo2_000");
            txtID.Text = S(d, "taxid_000"); txtPW.Text = S(d, "taxpw_000"); txtURL.Text = S(d, "taxurl_000");
            txtTaxName.Text = S(d, "taxname_000"); txtTaxTelNo.Text = S(d, "taxtelno_000"); txtTaxEmail.Text = S(d, "taxemail_000"); txtTaxKey.Text = S(d, "taxkey_000");
            // These connection values fill boxes that ApplyAdminGate masks for non-admins. They
            // are written back only by the admin branch of ProSave.
            txtLoginid.Text = S(d, "uid_000"); txtLoginPw.Text = S(d, "pwd_000"); txtDbName.Text = S(d, "catalog_000"); txtServerIP.Text = S(d, "source_000");
            txtCustCd.Text = S(d, "boncustcd_000"); cboIBDANGB.Text = S(d, "ibdangb_000"); cboSLDANGB.Text = S(d, "sldangb_000");
        }
        catch (Exception ex) { ErrorLogger.Log("frmCAR0000.ProSearchOne", ex); }
    }
    /// <summary>문자열을 DB 바이트 폭에 맞춰 절단 (한글=2바이트, 나머지 아스키=1바이트)</summary>
    private static string CutBytes(string s, int maxBytes)
    {
        // Counts any char above 127 as two bytes and every other char as one, and stops before the
        // char that would pass maxBytes. Example: maxBytes 5 with three Hangul chars keeps two (4
        // bytes), because the third would make 6.
        int used = 0;
        var sb = new System.Text.StringBuilder();
        // A null input gives an empty string. The result is always a prefix of the input, never
        // padded.
        string src = s ?? "";
        for (int i = 0; i < src.Length; i++)
        {
            char c = src[i];
            int b = c > 127 ? 2 : 1;   // MS949 기준 근사
            // Stops at the first char that does not fit rather than skipping it, so no later,
            // narrower char is appended after a cut.
            if (used + b > maxBytes) break;
            sb.Append(c);
            used += b;
        }
        return sb.ToString();
    }
    private static string S(IDictionary<string, object> d, string key)
    {
        // Returns trimmed text only when the key exists and its value is neither null nor DBNull.
        // A missing column and SQL NULL both come back as an empty string.
        if (d.TryGetValue(key, out var v) && v != null && !Equals(v, DBNull.Value)) return v.ToString().Trim();
        return "";
    }
    /// <summary>신규 — 상단 폼을 비우고 코드 입력 대기. 저장은 코드 입력 후 ProSave.</summary>
    private void ProNew()
    {
        // Users other than the admin name get this notice, and no box is cleared.
        if (!IsQuatafen) { MessageBox.Show("사업장 신규 등록(코드 입력)은 QUATAFEN 계정만 할 수 있습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
        // Clears every text box on both tabs, masked ones included. The grid and its selection are
        // not touched.
        foreach (var tb in new[] { txtCode, txtSangho, txtName, txtUptae, txtUpjong, txtTaxno, txtTel1, txtTel2, txtFax,
                                   txtZip, txtAddrAm, txtAddrBm, txtFmCode, txtBankNo, txtMemo1, txtMemo2, txtCustCd,
                                   txtID, txtPW, txtURL, txtTaxName, txtTaxTelNo, txtTaxEmail, txtTaxKey,
                                   txtLoginid, txtLoginPw, txtDbName, txtServerIP }) tb.Text = "";
        // Both combos go back to "A", the first of the items A to H added in
        // InitializeComponent_Impl.
        cboIBDANGB.SelectedIndex = 0; cboSLDANGB.SelectedIndex = 0;
        txtCode.Focus();
    }
    private void ProSave()
    {
        // code_000은 문자열 PK → 숫자 변환 금지
        string code = (txtCode.Text ?? "").Trim().PadLeft(4, '0');
        if ((txtCode.Text ?? "").Trim().Length == 0) { MessageBox.Show("코드 입력 필요", this.Text); return; }
        // The same admin rule as ApplyAdminGate, compared without trimming. It decides both
        // whether the login and DB columns are written and whether an INSERT may follow.
        bool isQuatafen = AppGlobals.EmpCd.ToUpperInvariant() == "QUATAFEN" || AppGlobals.EmpCd == "1000";
        try
        {
            using var con = DbHelper.GetMainConnection();
            // UID는 QUATAFEN(설정 화면)만 저장 — 일반 사용자는 UID 갱신 금지
            string setUid = isQuatafen ? ", uid_000=@LID, pwd_000=@LPW, catalog_000=@DB, database_000=@DB, source_000=@SRV, " +
                                       " boncustcd_000=@CCD, ibdangb_000=@IBD, sldangb_000=@SLD" : "";
            // One parameter object serves both the UPDATE and the INSERT. Box text is passed
            // untrimmed except for the memos, which are trimmed and cut to 100 bytes by CutBytes.
            object p = new { C = code, SH = txtSangho.Text, NM = txtName.Text, UP = txtUptae.Text, JG = txtUpjong.Text, TX = txtTaxno.Text,
                             T1 = txtTel1.Text, T2 = txtTel2.Text, FX = txtFax.Text, ZIP = txtZip.Text, FM = txtFmCode.Text,
                             A1 = txtAddrAm.Text, A2 = txtAddrBm.Text, TID = txtID.Text, TPW = txtPW.Text, TURL = txtURL.Text,
                             TEM = txtTaxEmail.Text, TNM = txtTaxName.Text, TTL = txtTaxTelNo.Text, TKY = txtTaxKey.Text, BNK = txtBankNo.Text,
                             M1 = CutBytes((txtMemo1.Text ?? "").Trim(), 100), M2 = CutBytes((txtMemo2.Text ?? "").Trim(), 100),
                             LID = txtLoginid.Text, LPW = txtLoginPw.Text, DB = txtDbName.Text, SRV = txtServerIP.Text,
                             CCD = txtCustCd.Text, IBD = cboIBDANGB.Text, SLD = cboSLDANGB.Text, U = AppGlobals.EmpCd };
            // The memo columns are written only when SaleTables reports that CAR000 has them, so
            // the same statements run against tables with or without memo columns.
            bool hasMemo1 = SaleTables.HasColumn("CAR000", "memo1_000"), hasMemo2 = SaleTables.HasColumn("CAR000", "memo2_000");
            string setMemo = (hasMemo1 ? ", memo1_000=@M1" : "") + (hasMemo2 ? ", memo2_000=@M2" : "");
            // @TEM fills both email_000 and taxemail_000. sys_update receives the server time as
            // text in style 20, i.e. yyyy-mm-dd hh:mi:ss. Non-admins send no login or DB columns,
            // so those values stay unchanged in the table.
            string sql = "UPDATE CAR000 SET" +
                " sangho_000=@SH, name_000=@NM, upte_000=@UP, jong_000=@JG, taxno_000=@TX, " +
                " telno1_000=@T1, telno2_000=@T2, faxno_000=@FX, postno_000=@ZIP, fmcode_000=@FM, " +
                " addr1_000=@A1, addr2_000=@A2, taxid_000=@TID, taxpw_000=@TPW, taxurl_000=@TURL, " +
                " email_000=@TEM, taxname_000=@TNM, taxtelno_000=@TTL, taxemail_000=@TEM, " +
                " taxkey_000=@TKY, bankno_000=@BNK" + setMemo + setUid +
                ", sys_delete=@U, sys_update=convert(varchar(50),cast(getdate() as datetime),20) WHERE code_000=@C";
            // Execute returns the affected row count, so zero means no row has this code. Only
            // admins then insert; for other users nothing is written, yet the reload and the
            // success message below still run.
            if (con.Execute(sql, p) == 0 && isQuatafen)
            {
                // 행 없으면 INSERT — 신규 사업장 등록은 QUATAFEN 전용
                con.Execute("INSERT INTO CAR000 (code_000, sangho_000, name_000, upte_000, jong_000, taxno_000, " +
                    " telno1_000, telno2_000, faxno_000, postno_000, fmcode_000, addr1_000, addr2_000, " +
                    " taxid_000, taxpw_000, taxurl_000, email_000, taxname_000, taxtelno_000, taxemail_000, taxkey_000, " +
                    " uid_000, pwd_000, catalog_000, database_000, source_000, boncustcd_000, ibdangb_000, sldangb_000, " +
                    " bankno_000" + (hasMemo1 ? ", memo1_000" : "") + (hasMemo2 ? ", memo2_000" : "") + ", sys_user, sys_insert, sys_update, sys_delete) VALUES (" +
                    " @C, @SH, @NM, @UP, @JG, @TX, @T1, @T2, @FX, @ZIP, @FM, @A1, @A2, " +
                    " @TID, @TPW, @TURL, @TEM, @TNM, @TTL, @TEM, @TKY, " +
                    " @LID, @LPW, @DB, @DB, @SRV, @CCD, @IBD, @SLD, @BNK" + (hasMemo1 ? ", @M1" : "") + (hasMemo2 ? ", @M2" : "") + ", @U, " +
                    " convert(varchar(50),cast(getdate() as datetime),20), " +
                    " convert(varchar(50),cast(getdate() as datetime),20), " +
                    " convert(varchar(50),cast(getdate() as datetime),20))", p);
            }
            // Reloads with the padded code, so the saved row is selected again and reread from the
            // table.
            ProSearch(code);
            MessageBox.Show("저장 되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex) { ErrorLogger.Log("frmCAR0000.ProSave", ex); MessageBox.Show("저장 오류: " + ex.Message, this.Text); }
    }
    private void ProDelete()
    {
        // 문자열 PK — 숫자 변환 금지
        string code = (txtCode.Text ?? "").Trim(); if (code.Length == 0) return;
        try
        {
            // Deletes by the trimmed code exactly as typed, without the zero padding that ProSave
            // applies.
            using (var con = DbHelper.GetMainConnection())
                con.Execute("DELETE FROM CAR000 WHERE code_000=@C", new { C = code });
            // ProNew clears the boxes only for the admin name; other users see its notice instead.
            // ProSearch then reloads the grid and makes the first remaining row current.
            ProNew(); ProSearch();
            MessageBox.Show(code + " 삭제 되었습니다.", this.Text);
        }
        catch (Exception ex) { ErrorLogger.Log("frmCAR0000.ProDelete", ex); MessageBox.Show("삭제 오류: " + ex.Message, this.Text); }
    }
    private void btnSearch_Click(object s, EventArgs e) => ProSearch();
    private void btnNew_Click(object s, EventArgs e) => ProNew();
    /// <summary>
    /// Both buttons ask the same question as their F8 and F11 shortcuts before acting.
    /// </summary>
    private void btnSave_Click(object s, EventArgs e) { if (Confirm("저장 하겠습니까?")) ProSave(); }
    private void btnDelete_Click(object s, EventArgs e) { if (Confirm("삭제 하겠습니까?")) ProDelete(); }
    private void btnPrint_Click(object s, EventArgs e) => ProPrint();
    /// <summary>
    /// Exports the grid with the form title; the last two arguments are passed empty.
    /// </summary>
    private void btnExcel_Click(object s, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, this.Text, "", "");
    private void btnPrintSetup_Click(object s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object s, EventArgs e) => this.Close();
    private void SaveSettings()
    {
        // Any registry error is swallowed, so a failed save never interrupts resizing or closing.
        try
        {
            using RegistryKey k = Registry.CurrentUser.CreateSubKey(REG_ROOT); if (k == null) return;
            // Position and size are stored as DWORDs. Column widths are keyed by index, COL_W_0 to
            // COL_W_13, so the keys follow column order.
            k.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord); k.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
            k.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord); k.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
            for (int i = 0; i < dgv.Columns.Count; i++) k.SetValue("COL_W_" + i, dgv.Columns[i].Width, RegistryValueKind.DWord);
        } catch { }
    }
    private void RestoreSettings()
    {
        try
        {
            using RegistryKey k = Registry.CurrentUser.OpenSubKey(REG_ROOT); if (k == null) return;
            // Missing values default to 60,60 and 1100×740. Width and height are raised to at
            // least MinimumSize (900×640), e.g. a stored width of 500 becomes 900.
            // Conversions.ToInteger accepts the stored DWORD.
            this.SetBounds(Conversions.ToInteger(k.GetValue("FORM_LEFT", 60)), Conversions.ToInteger(k.GetValue("FORM_TOP", 60)),
                Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1100)), this.MinimumSize.Width),
                Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 740)), this.MinimumSize.Height));
            // Widths of 10 or less, including the default 0 for a missing key, are ignored, so
            // that column keeps the width from InitializeComponent_Impl.
            for (int i = 0; i < dgv.Columns.Count; i++)
            { int w = Conversions.ToInteger(k.GetValue("COL_W_" + i, 0)); if (w > 10) dgv.Columns[i].Width = w; }
        } catch { }
    }
    // ────────────── Designer (txt 폼 변환) ──────────────
    private void InitializeComponent_Impl()
    {
        // Assigning the buttons, dgv and txtTaxno through their properties is what attaches their
        // event handlers, because each setter wires the handler to the new instance.
        tsMain = new ToolStrip(); btnSearch = new ToolStripButton(); btnNew = new ToolStripButton(); btnSave = new ToolStripButton(); btnDelete = new ToolStripButton();
        btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton(); btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
        pnlLeft = new Panel(); splitter = new Splitter(); dgv = new DataGridView();

            txtCode = new TextBox(); txtSangho = new TextBox(); txtName = new TextBox(); txtUptae = new TextBox(); txtUpjong = new TextBox(); txtTaxno = new TextBox();
            txtTel1 = new TextBox(); txtTel2 = new TextBox(); txtFax = new TextBox(); txtZip = new TextBox(); txtAddrAm = new TextBox(); txtAddrBm = new TextBox(); txtFmCode = new TextBox(); txtBankNo = new TextBox();
            txtCustCd = new TextBox(); cboIBDANGB = new ComboBox(); cboSLDANGB = new ComboBox();
            txtID = new TextBox(); txtPW = new TextBox(); txtURL = new TextBox(); txtTaxName = new TextBox(); txtTaxTelNo = new TextBox(); txtTaxEmail = new TextBox(); txtTaxKey = new TextBox();
            txtLoginid = new TextBox(); txtLoginPw = new TextBox(); txtDbName = new TextBox(); txtServerIP = new TextBox(); txtMemo1 = new TextBox(); txtMemo2 = new TextBox();
        // Layout is suspended while more than forty controls are positioned and resumed once at
        // the end.
        SuspendLayout();
        // The Tag value is the key Form_FormClosed passes to RemoveMenuTab.
        Text = "사업장정보(차량)"; Tag = "FRMCAR0000"; Font = new Font("굴림", 10f, FontStyle.Bold);
        // MinimumSize is also the floor that RestoreSettings applies to the stored size.
        BackColor = Color.FromArgb(240, 242, 248); MinimumSize = new Size(900, 640); KeyPreview = true;
        ImeMode = ImeMode.Hangul; Size = new Size(1100, 740);
        // The shared helper sets up the standard toolbar from the eight buttons. The two lines
        // below then adjust its padding and the print-setup button.
        CarFormHelper.BuildStandardToolbar(tsMain, btnSearch, btnNew, btnSave, btnDelete, btnPrint, btnExcel, btnPrintSetup, btnClose);
        tsMain.Padding = new Padding(2, 0, 0, 0);   // 프린터 콤보와 [인쇄] 간격 확보 (#§2-1)
        // Labels the print-setup button with F12, the key ProcessCmdKey maps to the same dialog.
        ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", CarFormHelper.Ic("P"), ToolBarHelper.TbColorPrintSetup);
        // LEFT PANEL
        pnlLeft.Dock = DockStyle.Left; pnlLeft.Width = 380; pnlLeft.BackColor = Color.FromArgb(240, 242, 248); pnlLeft.Padding = new Padding(0);
        var tab = new TabControl { Dock = DockStyle.Fill, Font = new Font("굴림", 10f, FontStyle.Bold), ItemSize = new Size(110, 26) };
        var tabBasic = new TabPage("기본정보") { BackColor = Color.FromArgb(240, 242, 248), AutoScroll = true, Padding = new Padding(2) };
        var tabBon = new TabPage("본사정보") { BackColor = Color.FromArgb(240, 242, 248), AutoScroll = true, Padding = new Padding(2) };
        // === 레이아웃 상수 ===
        int labW = 100, rowH = 24, rowPitch = 26; int y1 = 13;
        // txtX works out to 4 + 100 + 2 = 106, so every box starts just right of its 100 px label
        // drawn at x = 4.
        int txtX = 4 + labW + 2, txtW = 240, y2 = 6;
        // Builds a fixed-size 100×24 label with centered text, bordered and shaded alike for every
        // field.
        Label Lab(string text, int x, int yy) => new Label { Text = text, Location = new Point(x, yy), Size = new Size(labW, rowH), TextAlign = ContentAlignment.MiddleCenter,
            Font = new Font("굴림", 10f, FontStyle.Bold), AutoSize = false, BackColor = Color.FromArgb(214, 219, 227), ForeColor = Color.FromArgb(50, 60, 80), BorderStyle = BorderStyle.FixedSingle };
        // Positions and sizes one control and adds it to parent. Text boxes also get a white
        // background, a border and Hangul input; later loops switch the input back off for digit
        // and ASCII fields.
        void PlaceL(Control parent, Control c, int xx, int yy, int ww)
        {
            c.Location = new Point(xx, yy); c.Size = new Size(ww, rowH); c.Font = new Font("굴림", 10f, FontStyle.Bold);
            if (c is TextBox t) { t.BackColor = Color.White; t.BorderStyle = BorderStyle.FixedSingle; t.ImeMode = ImeMode.Hangul; }
            parent.Controls.Add(c);
        }
        // Adds a label and a control on the same row, then moves y1 down one pitch.
        void LabBasic(string text, Control c, int w) { tabBasic.Controls.Add(Lab(text, 4, y1)); PlaceL(tabBasic, c, txtX, y1, w); y1 += rowPitch; }
        // The code row has an empty label, a narrow 80 px box and a grey background.
        LabBasic("", txtCode, 80); txtCode.BackColor = Color.FromArgb(224,224,224);
        LabBasic("상호", txtSangho, txtW); LabBasic("대표자", txtName, txtW); LabBasic("업태", txtUptae, txtW); LabBasic("종목", txtUpjong, txtW);
        LabBasic("사업자번호", txtTaxno, txtW);
        LabBasic("사무실전화", txtTel1, txtW); LabBasic("휴대폰", txtTel2, txtW); LabBasic("팩스", txtFax, txtW); LabBasic("합병코드", txtFmCode, txtW);
        // 우편번호 + 도로명 + 구주소 (주소검색 팝업 연동 / 원본: 주소콤보Box + 버튼2)
        { var bSch = new Button { Text = "사업장주소", Font = new Font("굴림", 10f, FontStyle.Bold), FlatStyle = FlatStyle.Standard, UseVisualStyleBackColor = false,
              BackColor = Color.FromArgb(255, 255, 200), Location = new Point(4, y1), Size = new Size(labW, rowPitch * 2 + rowH) };
          // The button spans three rows, 26 × 2 + 24 = 76 px, next to the zip, road address and
          // detail boxes. It opens the search with the current road address as the starting query.
          bSch.Click += (s, e) => OpenAddrSearch(txtZip, txtAddrAm, txtAddrBm, txtAddrAm.Text.Trim());
          tabBasic.Controls.Add(bSch); }
        // The zip, road and detail boxes go at y1, y1 + 26 and y1 + 52 with no labels of their
        // own, and y1 then moves down three pitches.
        PlaceL(tabBasic, txtZip, txtX, y1, 80); PlaceL(tabBasic, txtAddrAm, txtX, y1 + rowPitch, txtW); PlaceL(tabBasic, txtAddrBm, txtX, y1 + rowPitch * 2, txtW); y1 += rowPitch * 3;
        LabBasic("계좌번호", txtBankNo, txtW);
        LabBasic("공지사항1", txtMemo1, txtW); LabBasic("공지사항2", txtMemo2, txtW);
        // MaxLength counts characters, not bytes. A user can type 100 Hangul chars, but ProSave
        // keeps only the first 50 after CutBytes limits the memo to 100 bytes.
        txtMemo1.MaxLength = 100; txtMemo2.MaxLength = 100;   // DB memo 컬럼 바이트 폭에 맞춤(한글=2바이트 직접 입력 → 50/50)
        // 세금계산서 묶음박스 (원본 picTaxBox 좌표)
        var grpTax = new GroupBox { Text = "세금계산서 정보", Font = new Font("굴림", 10f, FontStyle.Bold), ForeColor = Color.FromArgb(25, 45, 85), BackColor = Color.FromArgb(232, 236, 245),
            Location = new Point(2, y1 + 8), Size = new Size(txtX + txtW + 6, 16 + rowPitch * 7 + 6) };
        // The group is sized from the layout constants: 106 + 240 + 6 = 352 px wide and 16 + 26 ×
        // 7 + 6 = 204 px tall, enough for exactly seven rows.
        tabBasic.Controls.Add(grpTax);
        // yTax is relative to the group box and starts 16 px down, below its caption.
        int yTax = 16;
        void LabTax(string text, TextBox tb) { grpTax.Controls.Add(Lab(text, 2, yTax)); PlaceL(grpTax, tb, 2 + labW + 2, yTax, txtW); tb.ForeColor = Color.Black; yTax += rowPitch; }
        // Seven tax-invoice boxes are stacked with empty labels in this order. ApplyAdminGate
        // masks txtID and txtPW for non-admins.
        LabTax("", txtID); LabTax("", txtPW); LabTax("", txtURL); LabTax("", txtTaxKey); LabTax("", txtTaxName); LabTax("", txtTaxTelNo); LabTax("", txtTaxEmail);
        // Turns off Hangul input for fields that hold digits, IDs, URLs or e-mail addresses.
        foreach (var tb in new[] { txtTaxno, txtTel1, txtTel2, txtFax, txtTaxTelNo, txtFmCode, txtID, txtPW, txtURL, txtTaxEmail, txtZip, txtTaxKey }) tb.ImeMode = ImeMode.Off;
        // 본사 TAB
        rowPitch = 28;
        void Lab2(string text, Control c, int w) { tabBon.Controls.Add(Lab(text, 4, y2)); PlaceL(tabBon, c, txtX, y2, w); y2 += rowPitch; }
        // The customer-code box and the two grade combos are placed with empty labels at the top
        // of the second tab.
        Lab2("", txtCustCd, 160); Lab2("", cboIBDANGB, 120); Lab2("", cboSLDANGB, 120);
        Lab2("로그인 아이디", txtLoginid, txtW); Lab2("로그인 비번", txtLoginPw, txtW); Lab2("DB Name", txtDbName, txtW); Lab2("DB IP", txtServerIP, txtW);
        // The connection boxes on the second tab get ASCII-only input as well.
        foreach (var tb in new[] { txtLoginid, txtLoginPw, txtDbName, txtServerIP }) tb.ImeMode = ImeMode.Off;
        // Both combos receive the same eight items, A to H, in order.
        foreach (var x in new[] { "A","B","C","D","E","F","G","H" }) { cboIBDANGB.Items.Add(x); cboSLDANGB.Items.Add(x); }
        // DropDownList allows only listed items, and both combos start on "A", matching what
        // ProNew resets to.
        cboIBDANGB.DropDownStyle = ComboBoxStyle.DropDownList; cboSLDANGB.DropDownStyle = ComboBoxStyle.DropDownList; cboIBDANGB.SelectedIndex = 0; cboSLDANGB.SelectedIndex = 0;
        tab.TabPages.Add(tabBasic); tab.TabPages.Add(tabBon);
        pnlLeft.Controls.Add(tab);
        // SPLITTER
        splitter.Dock = DockStyle.Left; splitter.Width = 5; splitter.BackColor = Color.FromArgb(180, 190, 210); splitter.Cursor = Cursors.VSplit;
        // DGV
        CarFormHelper.ConfigureGrid(dgv);
        // The grid is read-only; all editing happens in the boxes on the left panel.
        dgv.Dock = DockStyle.Fill; dgv.ReadOnly = true; dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
        dgv.AllowUserToResizeColumns = true;
        dgv.ColumnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224); dgv.DefaultCellStyle.SelectionForeColor = Color.Black;
        // The 14 columns must stay in the same order as the SELECT and Rows.Add in ProSearch.
        // Their indices are also the COL_W_ keys used for saved widths.
        foreach (var col in new[] { ("코드", DataGridViewContentAlignment.MiddleCenter, 55), ("상호", DataGridViewContentAlignment.MiddleLeft, 150),
            ("대표자", DataGridViewContentAlignment.MiddleLeft, 80), ("업태", DataGridViewContentAlignment.MiddleLeft, 80), ("종목", DataGridViewContentAlignment.MiddleLeft, 80),
            ("사업자번호", DataGridViewContentAlignment.MiddleCenter, 110), ("사무실전화", DataGridViewContentAlignment.MiddleCenter, 110), ("핸드폰", DataGridViewContentAlignment.MiddleCenter, 110),
            ("팩스", DataGridViewContentAlignment.MiddleCenter, 110), ("우편번호", DataGridViewContentAlignment.MiddleCenter, 70), ("주소", DataGridViewContentAlignment.MiddleLeft, 180),
            ("세부주소", DataGridViewContentAlignment.MiddleLeft, 150), ("합병코드", DataGridViewContentAlignment.MiddleCenter, 70), ("계좌번호", DataGridViewContentAlignment.MiddleLeft, 180) })
            dgv.Columns.Add(CarFormHelper.ColTxt(col.Item1, col.Item3, true, col.Item2));
        // The helper builds the status bar and hands back its label through ref, and ProSearch
        // writes the row count into that label.
        stBar = CarFormHelper.MakeStatusBar(ref lblStatus);
        // ADD CONTROLS
        Controls.Add(dgv); Controls.Add(splitter); Controls.Add(pnlLeft); Controls.Add(tsMain); Controls.Add(stBar);
        ResumeLayout(false); PerformLayout();
    }
    private void OpenAddrSearch(TextBox zip, TextBox addr1, TextBox addr2, string initialQuery = "")
    {
        try
        {
            // The dialog is disposed when this method ends. initialQuery becomes its starting
            // search text.
            using var f = new frmSearchJuSo(); f.InitialQuery = initialQuery;
            // Results are copied only on OK. The popup returns them through AppGlobals fields, not
            // through properties of the dialog.
            if (f.ShowDialog(this) == DialogResult.OK)
            {
                // 팝업이 세 값을 전역으로 반환 → txt에 채움
                zip.Text = (AppGlobals.PopAddrZip ?? "").Trim();
                addr1.Text = (AppGlobals.PopAddrRoad ?? "").Trim();
                // The detail box is overwritten only when the popup supplies a detail, so any
                // detail already typed is kept otherwise.
                if (!string.IsNullOrEmpty(AppGlobals.PopAddrDetail)) addr2.Text = AppGlobals.PopAddrDetail.Trim();
                // Focus moves to the detail box so the user can finish the address.
                addr2.Focus();
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmCAR0000.OpenAddrSearch", ex); }
    }
    [System.Diagnostics.DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try
        {
            // Only the components container is disposed here; the child controls are disposed by
            // the base Form.
            if (disposing && components != null)
            {
                components.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }
    /// <summary>
    /// Empty; the constructor calls InitializeComponent_Impl right after this to build every
    /// control.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
    }
    private ToolStrip _tsMain;
    private ToolStrip tsMain
    {
        // Both accessors lock on the form instance through MethodImplOptions.Synchronized. The
        // properties below use the same pattern.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _tsMain;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _tsMain = value;
        }
    }
    private ToolStripButton _btnSearch;
    private ToolStripButton btnSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnSearch;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // The setter detaches btnSearch_Click from the old button and attaches it to the new
            // one, so exactly one button carries the handler. The assignment in
            // InitializeComponent_Impl is what wires it.
            if (_btnSearch != null)
            {
                _btnSearch.Click -= btnSearch_Click;
            }

            _btnSearch = value;
            if (_btnSearch != null)
            {
                _btnSearch.Click += btnSearch_Click;
            }
        }
    }
    private ToolStripButton _btnNew;
    private ToolStripButton btnNew
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnNew;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Same detach and attach pattern, wiring btnNew_Click to whichever button is assigned.
            if (_btnNew != null)
            {
                _btnNew.Click -= btnNew_Click;
            }

            _btnNew = value;
            if (_btnNew != null)
            {
                _btnNew.Click += btnNew_Click;
            }
        }
    }
    private ToolStripButton _btnSave;
    private ToolStripButton btnSave
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnSave;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Wires btnSave_Click, which asks for confirmation before ProSave.
            if (_btnSave != null)
            {
                _btnSave.Click -= btnSave_Click;
            }

            _btnSave = value;
            if (_btnSave != null)
            {
                _btnSave.Click += btnSave_Click;
            }
        }
    }
    private ToolStripButton _btnDelete;
    private ToolStripButton btnDelete
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnDelete;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Wires btnDelete_Click, which asks for confirmation before ProDelete.
            if (_btnDelete != null)
            {
                _btnDelete.Click -= btnDelete_Click;
            }

            _btnDelete = value;
            if (_btnDelete != null)
            {
                _btnDelete.Click += btnDelete_Click;
            }
        }
    }
    private ToolStripButton _btnPrint;
    private ToolStripButton btnPrint
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrint;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Wires btnPrint_Click to the assigned print button.
            if (_btnPrint != null)
            {
                _btnPrint.Click -= btnPrint_Click;
            }

            _btnPrint = value;
            if (_btnPrint != null)
            {
                _btnPrint.Click += btnPrint_Click;
            }
        }
    }
    private ToolStripButton _btnExcel;
    private ToolStripButton btnExcel
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnExcel;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Wires btnExcel_Click to the assigned Excel button.
            if (_btnExcel != null)
            {
                _btnExcel.Click -= btnExcel_Click;
            }

            _btnExcel = value;
            if (_btnExcel != null)
            {
                _btnExcel.Click += btnExcel_Click;
            }
        }
    }
    private ToolStripButton _btnPrintSetup;
    private ToolStripButton btnPrintSetup
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrintSetup;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Wires btnPrintSetup_Click to the assigned print-setup button.
            if (_btnPrintSetup != null)
            {
                _btnPrintSetup.Click -= btnPrintSetup_Click;
            }

            _btnPrintSetup = value;
            if (_btnPrintSetup != null)
            {
                _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }
    }
    private ToolStripButton _btnClose;
    private ToolStripButton btnClose
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnClose;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Wires btnClose_Click, which closes the form like Escape does.
            if (_btnClose != null)
            {
                _btnClose.Click -= btnClose_Click;
            }

            _btnClose = value;
            if (_btnClose != null)
            {
                _btnClose.Click += btnClose_Click;
            }
        }
    }
    private DataGridView _dgv;
    private DataGridView dgv
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _dgv;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Moves the CurrentCellChanged subscription to the new grid, which makes row changes
            // load the record into the boxes.
            if (_dgv != null)
            {
                _dgv.CurrentCellChanged -= dgv_CurrentCellChanged;
            }

            _dgv = value;
            if (_dgv != null)
            {
                _dgv.CurrentCellChanged += dgv_CurrentCellChanged;
            }
        }
    }
    private TextBox _txtCode;
    private TextBox txtCode
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtCode;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // A plain wrapper with no events. The other text box and combo properties below work
            // the same way, except txtTaxno.
            _txtCode = value;
        }
    }
    private TextBox _txtSangho;
    private TextBox txtSangho
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtSangho;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtSangho = value;
        }
    }
    private TextBox _txtName;
    private TextBox txtName
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtName;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtName = value;
        }
    }
    private TextBox _txtUptae;
    private TextBox txtUptae
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtUptae;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtUptae = value;
        }
    }
    private TextBox _txtUpjong;
    private TextBox txtUpjong
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtUpjong;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtUpjong = value;
        }
    }
    private TextBox _txtTaxno;
    private TextBox txtTaxno
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtTaxno;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            // Moves the Leave subscription, so the 3-2-5 tax-number formatting follows whichever
            // box is assigned.
            if (_txtTaxno != null)
            {
                _txtTaxno.Leave -= txtTaxno_Leave;
            }

            _txtTaxno = value;
            if (_txtTaxno != null)
            {
                _txtTaxno.Leave += txtTaxno_Leave;
            }
        }
    }
    private TextBox _txtTel1;
    private TextBox txtTel1
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtTel1;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtTel1 = value;
        }
    }
    private TextBox _txtTel2;
    private TextBox txtTel2
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtTel2;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtTel2 = value;
        }
    }
    private TextBox _txtFax;
    private TextBox txtFax
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtFax;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtFax = value;
        }
    }
    private TextBox _txtZip;
    private TextBox txtZip
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtZip;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtZip = value;
        }
    }
    private TextBox _txtAddrAm;
    private TextBox txtAddrAm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtAddrAm;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtAddrAm = value;
        }
    }
    private TextBox _txtAddrBm;
    private TextBox txtAddrBm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtAddrBm;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtAddrBm = value;
        }
    }
    private TextBox _txtFmCode;
    private TextBox txtFmCode
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtFmCode;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtFmCode = value;
        }
    }
    private TextBox _txtBankNo;
    private TextBox txtBankNo
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtBankNo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtBankNo = value;
        }
    }
    private TextBox _txtCustCd;
    private TextBox txtCustCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtCustCd;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtCustCd = value;
        }
    }
    private ComboBox _cboIBDANGB;
    private ComboBox cboIBDANGB
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboIBDANGB;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _cboIBDANGB = value;
        }
    }
    private ComboBox _cboSLDANGB;
    private ComboBox cboSLDANGB
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboSLDANGB;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _cboSLDANGB = value;
        }
    }
    private TextBox _txtID;
    private TextBox txtID
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtID;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtID = value;
        }
    }
    private TextBox _txtPW;
    private TextBox txtPW
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtPW;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtPW = value;
        }
    }
    private TextBox _txtURL;
    private TextBox txtURL
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtURL;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtURL = value;
        }
    }
    private TextBox _txtTaxName;
    private TextBox txtTaxName
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtTaxName;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtTaxName = value;
        }
    }
    private TextBox _txtTaxTelNo;
    private TextBox txtTaxTelNo
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtTaxTelNo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtTaxTelNo = value;
        }
    }
    private TextBox _txtTaxEmail;
    private TextBox txtTaxEmail
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtTaxEmail;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtTaxEmail = value;
        }
    }
    private TextBox _txtTaxKey;
    private TextBox txtTaxKey
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtTaxKey;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtTaxKey = value;
        }
    }
    private TextBox _txtLoginid;
    private TextBox txtLoginid
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtLoginid;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtLoginid = value;
        }
    }
    private TextBox _txtLoginPw;
    private TextBox txtLoginPw
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtLoginPw;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtLoginPw = value;
        }
    }
    private TextBox _txtDbName;
    private TextBox txtDbName
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtDbName;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtDbName = value;
        }
    }
    private TextBox _txtServerIP;
    private TextBox txtServerIP
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtServerIP;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtServerIP = value;
        }
    }
    // ════════════════ 인쇄 ════════════════
    // 사업장 카드(상단 양식) 1매 인쇄 — 현재 폼의 사업장 정보
    private void ProPrint()
    {
        // Printing needs a loaded or typed code; whitespace only counts as none.
        if (string.IsNullOrWhiteSpace(txtCode.Text))
        { MessageBox.Show("출력할 사업장을 먼저 선택하세요.", "인쇄", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
        using var pd = new System.Drawing.Printing.PrintDocument();
        // The shared printer choice is applied first; the page settings below then set portrait,
        // A4 and the margins.
        AppGlobals.ApplyPrinter(pd, this);
        pd.DefaultPageSettings.Landscape = false;
        // Sizes are in hundredths of an inch: 827×1169 is A4 (210×297 mm), and each margin of 80
        // is 0.8 inch.
        pd.DefaultPageSettings.PaperSize = new System.Drawing.Printing.PaperSize("A4", 827, 1169);
        pd.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(80, 80, 80, 80);
        // With OriginAtMargins, point (0,0) in PrintPage is the top-left margin corner, which is
        // why the drawing code starts from mL = 0 and y0 = 0.
        pd.OriginAtMargins = true;
        // This runs after the portrait setting, so whatever it sets takes precedence.
        PrintOrientationStore.Apply(pd, this);
        pd.PrintPage += PrintBizCard;
        using var pv = new PrintPreviewDialog();
        pv.Document = pd; pv.WindowState = FormWindowState.Maximized;
        // Hooks the preview's print button to the shared printing helper before the dialog opens.
        AppGlobals.HookPreviewPrintButton(pv, pd);   // 인쇄 미리보기 [인쇄] → SetPrinter + 강제 Dispose
        pv.ShowDialog(this);
    }
    private void PrintBizCard(object sender, System.Drawing.Printing.PrintPageEventArgs e)
    {
        var g = e.Graphics;
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
        // cW is the printable width inside the margins, e.g. 827 − 80 − 80 = 667 on A4 portrait.
        // cR is the right edge used for the horizontal rules.
        int mL = 0, y0 = 0, cW = e.MarginBounds.Width, cR = mL + cW;
        // rh and lw are only starting values; the title block below recomputes rh from the page
        // height.
        int y = y0, rh = 24, lw = 105;
        int vx = mL + lw, vw = cW - lw;
        using var f1 = new System.Drawing.Font("굴림", 22, System.Drawing.FontStyle.Bold);
        using var f9 = new System.Drawing.Font("굴림", 9, System.Drawing.FontStyle.Bold);
        using var penMain = new System.Drawing.Pen(System.Drawing.Color.Black, 1.5f);
        using var penDiv = new System.Drawing.Pen(System.Drawing.Color.Black, 0.8f);
        using var penThin = new System.Drawing.Pen(System.Drawing.Color.Black, 0.7f);
        using var brHdr = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(30, 50, 90));
        using var brLblBg = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(210, 218, 238));
        using var brRowBg = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(240, 243, 250));
        using var brLbl = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(25, 45, 85));
        using var brMuted = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(90, 90, 90));
        using var sfC = new System.Drawing.StringFormat { Alignment = System.Drawing.StringAlignment.Center, LineAlignment = System.Drawing.StringAlignment.Center };
        using var sfL = new System.Drawing.StringFormat { Alignment = System.Drawing.StringAlignment.Near, LineAlignment = System.Drawing.StringAlignment.Center, Trimming = System.Drawing.StringTrimming.EllipsisCharacter };
        { var tS = g.MeasureString("사  업  자  등  록  현  황", f1); int tH = (int)Math.Round(tS.Height) + 14; int avail = e.MarginBounds.Height - y0 - 28;
          // Spreads the height left after the title and a 28-unit footer reserve over 13 row
          // slots, with a floor of 24. Example: margin height 1169 − 160 = 1009, avail = 981; with
          // a title block of 50, rh = 931 / 13 = 71.
          rh = Math.Max((avail - tH) / 13, 24); lw = 105; vx = mL + lw; vw = cW - lw; y = y0;
          // The title is centered by its measured width, and y moves down by the measured height
          // plus 4.
          g.DrawString("사  업  자  등  록  현  황", f1, System.Drawing.Brushes.Black, mL + (cW - tS.Width) / 2f, y); y += (int)Math.Round(tS.Height) + 4;
          // A thick rule and a thin rule, 3 units apart, close the title block.
          g.DrawLine(penMain, mL, y, cR, y); y += 3; g.DrawLine(penDiv, mL, y, cR, y); y += 7; }
        // A dark header bar one row tall, with white text left-aligned 8 units in.
        g.FillRectangle(brHdr, mL, y, cW, rh); g.DrawString("■  기  본  정  보", f9, System.Drawing.Brushes.White, new System.Drawing.RectangleF(mL + 8, y, cW - 8, rh), sfL); y += rh;
        // The road and detail addresses are joined with two spaces on one line; an empty detail
        // adds nothing.
        string addr = txtAddrAm.Text.Trim(); if (txtAddrBm.Text.Trim().Length > 0) addr += "  " + txtAddrBm.Text.Trim();
        // The running row index drives the striping: odd rows get the light background.
        int row = 0;
        // Draws a full-width row with a label cell of width lw and a value cell of the rest, then
        // moves y down one row height.
        void Row(string lbl, string val, int ri) { if (ri % 2 == 1) g.FillRectangle(brRowBg, mL, y, cW, rh); g.FillRectangle(brLblBg, mL, y, lw, rh);
            g.DrawString(lbl, f9, brLbl, new System.Drawing.RectangleF(mL, y, lw, rh), sfC); g.DrawString(val, f9, System.Drawing.Brushes.Black, new System.Drawing.RectangleF(vx + 6, y, vw - 10, rh), sfL);
            g.DrawRectangle(penThin, mL, y, lw, rh); g.DrawRectangle(penThin, vx, y, vw, rh); y += rh; }
        // Splits the width into two label/value pairs, e.g. cW 667 gives half = 333 and value
        // width hw = 333 − 105 = 228.
        void Row2(string l1, string v1, string l2, string v2, int ri) { int half = cW / 2, hw = half - lw;
            if (ri % 2 == 1) g.FillRectangle(brRowBg, mL, y, cW, rh); g.FillRectangle(brLblBg, mL, y, lw, rh); g.DrawString(l1, f9, brLbl, new System.Drawing.RectangleF(mL, y, lw, rh), sfC);
            g.DrawString(v1, f9, System.Drawing.Brushes.Black, new System.Drawing.RectangleF(mL + lw + 4, y, hw - 8, rh), sfL); g.DrawRectangle(penThin, mL, y, lw, rh); g.DrawRectangle(penThin, mL + lw, y, hw, rh);
            g.FillRectangle(brLblBg, mL + half, y, lw, rh); g.DrawString(l2, f9, brLbl, new System.Drawing.RectangleF(mL + half, y, lw, rh), sfC);
            g.DrawString(v2, f9, System.Drawing.Brushes.Black, new System.Drawing.RectangleF(mL + half + lw + 4, y, hw - 8, rh), sfL); g.DrawRectangle(penThin, mL + half, y, lw, rh); g.DrawRectangle(penThin, mL + half + lw, y, hw, rh); y += rh; }
        // Prints nine rows in this order: three single rows, two paired rows, then four single
        // rows, all from the current box text rather than the database.
        Row("사업자번호", txtTaxno.Text.Trim(), row++); Row("상호", txtSangho.Text.Trim(), row++); Row("대표자", txtName.Text.Trim(), row++);
        Row2("업태", txtUptae.Text.Trim(), "종목", txtUpjong.Text.Trim(), row++); Row2("사무실전화", txtTel1.Text.Trim(), "팩스", txtFax.Text.Trim(), row++);
        Row("휴대폰", txtTel2.Text.Trim(), row++); Row("우편번호", txtZip.Text.Trim(), row++); Row("주소", addr, row++); Row("계좌번호", txtBankNo.Text.Trim(), row++);
        // A thin rule and a thick rule close the table, leaving 8 units above the footer line.
        y += 6; g.DrawLine(penDiv, mL, y, cR, y); y += 2; g.DrawLine(penMain, mL, y, cR, y); y += 8;
        // The footer shows the logged-in employee name and today's date at print time.
        string pm1 = "출력사원 : " + AppGlobals.SaNm, pm3 = "출력일 : " + DateTime.Now.ToString("yyyy년 MM월 dd일");
        // Printer name on the left, a fixed "- 1 -" in the center, and the date right-aligned by
        // its measured width.
        g.DrawString(pm1, f9, brMuted, mL, y); string pgTxt = "- 1 -";  g.DrawString(pgTxt, f9, brMuted, mL + (cW - g.MeasureString(pgTxt, f9).Width) / 2f, y); g.DrawString(pm3, f9, brMuted, cR - g.MeasureString(pm3, f9).Width, y);
        // The card is always a single page.
        e.HasMorePages = false;
    }
}
