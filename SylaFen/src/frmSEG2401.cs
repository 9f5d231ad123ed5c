/*
 * Lets a user pick a supplier, list the WJ240 line items recorded between that supplier and the
 * own business over a date range, and add, change or delete single lines. On load, the
 * own-business side is filled from WJ000 and the date boxes are preset. Enter in the supplier box
 * searches for a supplier, fills its side from WJ030 and WJ010, and resets the entry boxes.
 * Clicking a grid row copies it into the bottom boxes and stores its key in _editNo, _editSeq and
 * _origYmd. ProSave and ProDelete use that key to update, move, insert or delete a line, then
 * clear it and rerun ProSearch. Window bounds are kept in the per-user registry.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Dapper;
using Microsoft.Win32;

namespace SylaFen;

/// <summary>
/// The top panel holds two sides: the supplier (boxes ending in 1), found by search, and the own
/// business (boxes ending in 2), loaded once. txtCode1 and txtCode2 become custcd1_240 and
/// custcd2_240 in every query.
/// </summary>
[DesignerGenerated]
public class frmSEG2401 : Form
{
    /// <summary>
    /// Per-user registry key path for this window's bounds; SaveSettings and RestoreSettings open
    /// the same path.
    /// </summary>
    private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmSEG2401";

    /// <summary>
    /// Lets Form_Resize save bounds only after the form is first shown, so the resizes during
    /// loading and restoring do not overwrite the stored values.
    /// </summary>
    private bool _formShown;

    /// <summary>
    /// Voucher number of the grid row last clicked. 0 means the bottom boxes describe a new line,
    /// and ProSave then allocates a number.
    /// </summary>
    private int _editNo;

    /// <summary>
    /// Sequence of the clicked row within its voucher; ProSave reads it only when _editNo is
    /// non-zero.
    /// </summary>
    private int _editSeq;

    /// <summary>
    /// Calendar button for the entry date in the bottom panel; StyleCal sizes it and its click
    /// handler is attached inline.
    /// </summary>
    private Button btnCalYmd;

    /// <summary>
    /// Stored eight-character date of the clicked row. ProSave compares it with the entry date to
    /// detect a date change, and ProDelete uses it to find the row. It is empty when no row is
    /// picked.
    /// </summary>
    private string _origYmd = "";

    /// <summary>
    /// Grid column indexes. They match the order in which InitializeComponent_Impl adds the
    /// columns, so reordering either one breaks every cell read and write.
    /// </summary>
    private const int G_YMD = 0;

    private const int G_JPNM = 1;

    private const int G_CNT = 2;

    private const int G_DANGA = 3;

    private const int G_AMT = 4;

    private const int G_NO = 5;

    private const int G_SEQ = 6;

    /// <summary>
    /// Width of the caption labels in the top panel. Each side's boxes start this far right of its
    /// label, which is why the date row starts at 2 + 120 = 122.
    /// </summary>
    private const int PartyLblW = 120;

    private IContainer components;

    private ToolStrip tsMain;

    private ToolStripButton btnSearch;

    private ToolStripButton btnSave;

    private ToolStripButton btnDelete;

    private ToolStripButton btnPrint;

    private ToolStripButton btnExcel;

    private ToolStripButton btnPrintSetup;

    private ToolStripButton btnClose;

    private Panel pnlTop;

    private TextBox txtCode1;

    private TextBox txtTaxno1;

    private TextBox txtName1;

    private TextBox txtCust1;

    private TextBox txtAddr1;

    private TextBox txtUpte1;

    private TextBox txtJong1;

    private TextBox txtSeSangho1;

    private TextBox txtBuseNm1;

    private TextBox txtBuseCd1;

    private TextBox txtCode2;

    private TextBox txtTaxno2;

    private TextBox txtName2;

    private TextBox txtCust2;

    private TextBox txtAddr2;

    private TextBox txtUpte2;

    private TextBox txtJong2;

    private TextBox txtSeSangho2;

    private TextBox txtBuseNm2;

    private TextBox txtBuseCd2;

    private TextBox txtYY1;

    private TextBox txtMM1;

    private TextBox txtDD1;

    private Button btnCal1;

    private TextBox txtYY2;

    private TextBox txtMM2;

    private TextBox txtDD2;

    private Button btnCal2;

    private DataGridView dgv;

    private Panel pnlBottom;

    private TextBox txtYY;

    private TextBox txtMM;

    private TextBox txtDD;

    private TextBox txtJunNo;

    private TextBox txtJpnm;

    private TextBox txtCnt;

    private TextBox txtDanga;

    private TextBox txtAmt;

    private TextBox txtTotAmt;

    private StatusStrip stBar;

    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Static, so every instance of the form shares these two font objects.
    /// </summary>
    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);

    private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

    /// <summary>
    /// Background of the own-business title and captions; it sets that side apart from the grey
    /// supplier side.
    /// </summary>
    private static readonly Color RecvBack = Color.FromArgb(222, 222, 250);

    /// <summary>
    /// Creates the controls through InitializeComponent_Impl before anything touches them, links
    /// txtAmt with txtTotAmt through WonInput, then hooks the lifecycle events.
    /// </summary>
    public frmSEG2401()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        WonInput.Attach(txtAmt, txtTotAmt);
        base.Load += Form_Load;
        base.Shown += Form_Shown;
        base.FormClosed += Form_FormClosed;
        base.Resize += Form_Resize;
    }

    /// <summary>
    /// Restores the saved bounds first. It then presets the entry date to today and the search
    /// range to the 1st through the 31st of the current month. Day 31 works for any month because
    /// ProSearch compares dates as eight-character strings, so yyyyMM31 is an upper bound for every
    /// day of that month, and Ymd accepts it because it only checks 1 to 31.
    /// </summary>
    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        DateTime now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
        txtYY1.Text = now.ToString("yyyy");
        txtMM1.Text = now.ToString("MM");
        txtDD1.Text = "01";
        txtYY2.Text = now.ToString("yyyy");
        txtMM2.Text = now.ToString("MM");
        txtDD2.Text = "31";
        // Must run before any search or save, since txtCode2 supplies custcd2 for every WJ240
        // query.
        ProCompany();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        // From here on, Form_Resize may write the bounds to the registry.
        _formShown = true;
        // The supplier box is the first field to fill in, because search and save both refuse to
        // run without a supplier code.
        txtCust1.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Bounds of a minimized window are not its normal placement, so they are not stored.
        // Resizes already saved still stand.
        if (base.WindowState != FormWindowState.Minimized)
            SaveSettings();
        (base.MdiParent as frmMain)?.RemoveMenuTab("FRMSEG2401");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Saves on each resize once the form has been shown. A move without a resize is saved only
        // when the form closes.
        if (_formShown && base.WindowState != FormWindowState.Minimized)
        {
            SaveSettings();
        }
    }

    /// <summary>
    /// Function keys do the same as the toolbar buttons. Returning true marks the key as handled so
    /// the focused control does not also act on it; any other key goes to the base handler.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6:
                ProSearch();
                return true;
            case Keys.F8:
                ConfirmSave();
                return true;
            case Keys.F9:
                GridReportHelper.PrintGrid(this, dgv, "매입계산서등록", BuildCond());
                return true;
            case Keys.F10:
                GridReportHelper.ExcelExport(this, dgv, "매입계산서등록", BuildCond());
                return true;
            case Keys.F11:
                ConfirmDelete();
                return true;
            case Keys.F12:
                AppGlobals.ShowPrinterSetupDialog(this);
                return true;
            case Keys.Escape:
                base.Close();
                return true;
            default:
                return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    /// <summary>
    /// Reads the own-business row for AppGlobals.SaupCd from WJ000 and fills the right-hand boxes.
    /// Null columns become empty strings. If no row is found, the boxes keep their current text.
    /// Errors are only logged and no message is shown.
    /// </summary>
    private void ProCompany()
    {
        try
        {
            using SqlConnection mainConnection = DbHelper.GetMainConnection();
            string sql = "SELECT code_000, sangho_000, name_000, upte_000, jong_000, taxno_000, addr1_000, addr2_000 FROM WJ000 WHERE code_000=@S";
            var param = new { S = AppGlobals.SaupCd };
            CompanyRow companyRow = mainConnection.QueryFirstOrDefault<CompanyRow>(sql, param);
            if (companyRow != null)
            {
                txtCode2.Text = (companyRow.code_000 ?? "").Trim();
                txtCust2.Text = (companyRow.sangho_000 ?? "").Trim();
                txtName2.Text = (companyRow.name_000 ?? "").Trim();
                txtUpte2.Text = (companyRow.upte_000 ?? "").Trim();
                txtJong2.Text = (companyRow.jong_000 ?? "").Trim();
                txtTaxno2.Text = (companyRow.taxno_000 ?? "").Trim();
                // The same name goes into both the visible name box and the hidden txtSeSangho2.
                txtSeSangho2.Text = (companyRow.sangho_000 ?? "").Trim();
                // The two address parts are joined with a space and then trimmed, so a missing
                // second part leaves no trailing space.
                txtAddr2.Text = ((companyRow.addr1_000 ?? "").Trim() + " " + (companyRow.addr2_000 ?? "").Trim()).Trim();
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSEG2401.ProCompany", ex);
        }
    }

    /// <summary>
    /// Enter with text in the box opens a supplier search through CustSearchHelper. A null result
    /// means nothing was chosen, so the text is selected again for another try.
    /// </summary>
    private void txtCust1_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return)
        {
            return;
        }
        // Stops the TextBox from also processing the Enter key.
        e.SuppressKeyPress = true;
        if (string.IsNullOrEmpty(txtCust1.Text.Trim()))
        {
            txtCust1.Focus();
            return;
        }
        CustSearchResult customerSearchResult = CustSearchHelper.Search(txtCust1.Text, "매입처", "", this);
        if (customerSearchResult == null)
        {
            txtCust1.Focus();
            txtCust1.SelectAll();
            return;
        }
        // LoadSupplier runs first and ProBoxClear second. A row picked for an earlier supplier is
        // therefore forgotten and cannot be saved or deleted under the new supplier's code.
        LoadSupplier(customerSearchResult.CustCd, customerSearchResult.Sangho);
        ProBoxClear();
        txtYY1.Focus();
    }

    /// <summary>
    /// Puts the chosen code and name in place before the lookup, so they remain even if the query
    /// throws. It then reads WJ030 by business and supplier code. If no row is found, every detail
    /// box is blanked. On an exception the detail boxes keep whatever they held and the error is
    /// only logged.
    /// </summary>
    private void LoadSupplier(string custCd, string sangho)
    {
        txtCode1.Text = custCd;
        txtCust1.Text = sangho;
        try
        {
            using SqlConnection conn = DbHelper.GetMainConnection();
            string sql = "SELECT name_030, taxno_030, addr11_030, addr12_030, upte_030, jong_030, sesangho_030, buse_030 FROM WJ030 WHERE saup_030=@S AND custcd_030=@C";
            var param = new { S = AppGlobals.SaupCd, C = custCd };
            SupRow supRow = conn.QueryFirstOrDefault<SupRow>(sql, param);
            if (supRow != null)
            {
                txtName1.Text = (supRow.name_030 ?? "").Trim();
                txtTaxno1.Text = (supRow.taxno_030 ?? "").Trim();
                txtUpte1.Text = (supRow.upte_030 ?? "").Trim();
                txtJong1.Text = (supRow.jong_030 ?? "").Trim();
                txtSeSangho1.Text = (supRow.sesangho_030 ?? "").Trim();
                txtBuseCd1.Text = (supRow.buse_030 ?? "").Trim();
                txtAddr1.Text = ((supRow.addr11_030 ?? "").Trim() + " " + (supRow.addr12_030 ?? "").Trim()).Trim();
                // Cleared before the lookup, so a department name from an earlier supplier does
                // not remain when the code is empty or WJ010 has no match.
                txtBuseNm1.Text = "";
                if (!string.IsNullOrEmpty(txtBuseCd1.Text))
                {
                    // The department name comes from WJ010 rows with gubun_010 'P', looked up by
                    // the hidden department code.
                    var param2 = new { S = AppGlobals.SaupCd, B = txtBuseCd1.Text };
                    txtBuseNm1.Text = (conn.ExecuteScalar<string>("SELECT name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' AND code_010=@B", param2) ?? "").Trim();
                }
            }
            else
            {
                txtName1.Text = "";
                txtTaxno1.Text = "";
                txtUpte1.Text = "";
                txtJong1.Text = "";
                txtSeSangho1.Text = "";
                txtBuseCd1.Text = "";
                txtAddr1.Text = "";
                txtBuseNm1.Text = "";
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSEG2401.LoadSupplier", ex);
        }
    }

    /// <summary>
    /// Checks both range dates (Ymd shows its own message when one is invalid) and requires a
    /// supplier. It then reloads the grid with the WJ240 rows for this business, supplier and own
    /// code within the inclusive date range.
    /// </summary>
    private void ProSearch()
    {
        string stYmd = Ymd(txtYY1, txtMM1, txtDD1);
        string edYmd = Ymd(txtYY2, txtMM2, txtDD2);
        if (stYmd == null || edYmd == null)
        {
            return;
        }
        string custCd1 = txtCode1.Text.Trim();
        string custCd2 = txtCode2.Text.Trim();
        if (string.IsNullOrEmpty(custCd1))
        {
            MessageBox.Show("공급자(매입처)를 선택하세요.", base.Text);
            txtCust1.Focus();
            return;
        }
        try
        {
            base.Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // Rows are cleared before the query. A failed query therefore leaves the grid empty or
            // partly filled, and the total is not recalculated.
            dgv.Rows.Clear();
            using (SqlConnection mainConnection = DbHelper.GetMainConnection())
            {
                // ymd_240 holds yyyyMMdd text, so string comparison with >= and <= gives date
                // order. ORDER BY sorts by date, voucher and sequence, and the columns are not
                // sortable, so the grid keeps this order.
                string sql = "SELECT t.ymd_240, t.jpnm_240, t.cnt_240, t.danga_240, t.amt_240, t.no_240, t.seq_240   FROM WJ240 t  WHERE t.saup_240=@S AND t.ymd_240>=@ST AND t.ymd_240<=@ED AND t.custcd1_240=@C1 AND t.custcd2_240=@C2  ORDER BY t.ymd_240, t.no_240, t.seq_240 ASC";
                var param = new { S = AppGlobals.SaupCd, C1 = custCd1, C2 = custCd2, ST = stYmd, ED = edYmd };
                foreach (SegRow item in mainConnection.Query<SegRow>(sql, param, null, buffered: true, null, null))
                {
                    int rowIndex = dgv.Rows.Add();
                    DataGridViewRow dataGridViewRow = dgv.Rows[rowIndex];
                    // A null column becomes empty text or 0.
                    dataGridViewRow.Cells[G_YMD].Value = (item.ymd_240 ?? "").Trim();
                    dataGridViewRow.Cells[G_JPNM].Value = (item.jpnm_240 ?? "").Trim();
                    // Quantity and unit price keep up to two decimals with thousands separators,
                    // so 1234.5 is shown as "1,234.5" and 3 as "3".
                    dataGridViewRow.Cells[G_CNT].Value = (item.cnt_240 ?? 0m).ToString("#,##0.##");
                    dataGridViewRow.Cells[G_DANGA].Value = (item.danga_240 ?? 0m).ToString("#,##0.##");
                    // The amount goes through QtyRule.Won and is shown without decimals. ParseNum
                    // strips the separators again when the total is calculated.
                    dataGridViewRow.Cells[G_AMT].Value = QtyRule.Won(item.amt_240 ?? 0m).ToString("#,##0");
                    // Voucher and sequence are written as plain integers so dgv_CellClick can read
                    // them back with Conversion.Val.
                    dataGridViewRow.Cells[G_NO].Value = (item.no_240 ?? 0m).ToString("0");
                    dataGridViewRow.Cells[G_SEQ].Value = (item.seq_240 ?? 0m).ToString("0");
                }
            }
            ProSegumHap();
            lblStatus.Text = $"  조회 완료 — {stYmd}~{edYmd}   {dgv.Rows.Count}건";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSEG2401.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, base.Text);
        }
        finally
        {
            // Runs in finally so the grid's layout resumes and the cursor is restored even after
            // an error.
            dgv.ResumeLayout();
            base.Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Adds up the amount column by reparsing each displayed value with ParseNum, which removes the
    /// separators. For example, "1,500" and "2,000" give "3,500". AllowUserToAddRows is off, so
    /// there is no empty placeholder row and every row counts.
    /// </summary>
    private void ProSegumHap()
    {
        decimal total = 0m;
        foreach (DataGridViewRow item in dgv.Rows)
        {
            total += ParseNum(Cell(item, G_AMT));
        }
        txtTotAmt.Text = total.ToString("#,##0");
    }

    /// <summary>
    /// Enter moves from item name to quantity, then to unit price. Unit price calculates the
    /// amount, and Enter in the amount box asks to save. Each step suppresses the key and selects
    /// the next box's text so it can be typed over.
    /// </summary>
    private void txtJpnm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            txtCnt.Focus();
            txtCnt.SelectAll();
        }
    }

    private void txtCnt_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            txtDanga.Focus();
            txtDanga.SelectAll();
        }
    }

    /// <summary>
    /// Works out the amount as unit price times quantity, replacing whatever was in the amount box.
    /// For example, quantity 3 and price "1,500" give 4,500, which is passed through QtyRule.Won
    /// and shown as "4,500". A box that does not parse counts as 0, which makes the amount 0.
    /// </summary>
    private void txtDanga_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return)
        {
            return;
        }
        e.SuppressKeyPress = true;
        txtAmt.Text = QtyRule.Won(ParseDec(txtDanga.Text) * ParseDec(txtCnt.Text)).ToString("#,##0");
        txtAmt.Focus();
        txtAmt.SelectAll();
    }

    /// <summary>
    /// Entering the amount ends one line, so Enter here leads straight to the save prompt.
    /// </summary>
    private void txtAmt_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            ConfirmSave();
        }
    }

    /// <summary>
    /// Shared by the toolbar button, F8 and Enter in the amount box; nothing is written unless the
    /// user answers Yes.
    /// </summary>
    private void ConfirmSave()
    {
        if (MessageBox.Show("저장 하겠습니까?", base.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            ProSave();
        }
    }

    /// <summary>
    /// Writes one line to WJ240 inside a transaction. With no row picked it inserts a new voucher.
    /// With a row picked it updates that row, first moving it to the new entry date if the date
    /// changed. On success it clears the entry boxes and reruns ProSearch, which checks the range
    /// and supplier again.
    /// </summary>
    private void ProSave()
    {
        // Ymd shows a message and returns null for an invalid entry date.
        string ymd = Ymd(txtYY, txtMM, txtDD);
        if (ymd == null)
        {
            return;
        }
        string custCd1 = txtCode1.Text.Trim();
        string custCd2 = txtCode2.Text.Trim();
        if (string.IsNullOrEmpty(custCd1))
        {
            MessageBox.Show("공급자(매입처)를 선택하세요.", base.Text);
            txtCust1.Focus();
            return;
        }
        string jpnm = txtJpnm.Text.Trim();
        decimal amt = ParseNum(txtAmt.Text);
        // A line with no item name or a zero amount is skipped without a message.
        if (string.IsNullOrEmpty(jpnm) || amt == 0m)
        {
            return;
        }
        decimal cnt = ParseDec(txtCnt.Text);
        decimal danga = ParseDec(txtDanga.Text);
        int no = _editNo;
        // A new line always starts at sequence 1. An edited line keeps the sequence of the clicked
        // row.
        int seq = ((_editNo != 0) ? _editSeq : 1);
        // The edit state is copied to locals so the transaction uses one consistent key even
        // though the fields can change later.
        string origYmd = _origYmd;
        string saupCd = AppGlobals.SaupCd;
        try
        {
            base.Cursor = Cursors.WaitCursor;
            using (SqlConnection mainConnection = DbHelper.GetMainConnection())
            {
                using (SqlTransaction tx = mainConnection.BeginTransaction())
                {
                    // Taken only when editing a row whose stored date differs from the entry date.
                    // The row must be moved to the new date before the update below can find it by
                    // its key.
                    if (no != 0 && !string.IsNullOrEmpty(origYmd) && origYmd != ymd)
                    {
                        var param = new { S = saupCd, Y = ymd, C1 = custCd1, C2 = custCd2, NO = no, SQ = seq };
                        int newNo = no;
                        int newSeq = seq;
                        // Checks whether the same voucher and sequence already exist on the new
                        // date for this supplier and own code. If not, the row keeps its numbers.
                        // If so, it gets the next free voucher number on that date and sequence 1,
                        // so the move cannot clash with an existing key.
                        if (mainConnection.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ240 WHERE saup_240=@S AND ymd_240=@Y AND custcd1_240=@C1 AND custcd2_240=@C2 AND no_240=@NO AND seq_240=@SQ", param, tx) > 0)
                        {
                            var param2 = new { S = saupCd, Y = ymd, C1 = custCd1, C2 = custCd2 };
                            newNo = (mainConnection.ExecuteScalar<int?>("SELECT MAX(no_240) FROM WJ240 WHERE saup_240=@S AND ymd_240=@Y AND custcd1_240=@C1 AND custcd2_240=@C2 AND no_240<>999", param2, tx) ?? 0) + 1;
                            newSeq = 1;
                        }
                        var param3 = new { S = saupCd, NEWY = ymd, NEWNO = newNo, NEWSQ = newSeq, OLDY = origYmd, C1 = custCd1, C2 = custCd2, NO = no, SQ = seq };
                        // The old key (old date, old voucher, old sequence) locates the row; the
                        // moved key is carried into the steps below through no and seq.
                        mainConnection.Execute("UPDATE WJ240 SET ymd_240=@NEWY, no_240=@NEWNO, seq_240=@NEWSQ  WHERE saup_240=@S AND ymd_240=@OLDY AND custcd1_240=@C1 AND custcd2_240=@C2 AND no_240=@NO AND seq_240=@SQ", param3, tx);
                        // From here on the row is known by its new key, so the UPDATE below finds
                        // it.
                        no = newNo;
                        seq = newSeq;
                    }
                    // A new line gets one more than the highest voucher number on that date for
                    // this supplier and own code, not counting 999. For example, existing numbers
                    // 1, 2 and 999 give 3, and no rows gives 0 + 1 = 1.
                    if (no == 0)
                    {
                        var param4 = new { S = saupCd, C1 = custCd1, C2 = custCd2, Y = ymd };
                        no = (mainConnection.ExecuteScalar<int?>("SELECT MAX(no_240) FROM WJ240 WHERE saup_240=@S AND ymd_240=@Y AND custcd1_240=@C1 AND custcd2_240=@C2 AND no_240<>999", param4, tx) ?? 0) + 1;
                        seq = 1;
                    }
                    var param5 = new
                    {
                        S = saupCd,
                        NO = no,
                        SQ = seq,
                        C1 = custCd1,
                        C2 = custCd2,
                        Y = ymd,
                        JP = jpnm,
                        CN = cnt,
                        DG = danga,
                        AM = amt,
                        B1 = txtBuseCd1.Text.Trim(),
                        B2 = txtBuseCd2.Text.Trim(),
                        U = AppGlobals.SaCD
                    };
                    // Tries to update the row at the current key first. VAT is written as 0 and
                    // the total equals the amount. If no row was updated, which is always the case
                    // for a new voucher, the INSERT adds it with the start and end dates both set
                    // to the entry date.
                    if (mainConnection.Execute("UPDATE WJ240 SET jpnm_240=@JP, cnt_240=@CN, danga_240=@DG, amt_240=@AM, vat_240=0, hap_240=@AM,   buse1_240=@B1, buse2_240=@B2, sys_delete=@U,   sys_update=CONVERT(varchar(50),CAST(GETDATE() AS datetime),20)  WHERE saup_240=@S AND ymd_240=@Y AND custcd1_240=@C1 AND custcd2_240=@C2 AND no_240=@NO AND seq_240=@SQ", param5, tx) <= 0)
                    {
                        mainConnection.Execute("INSERT INTO WJ240 (saup_240,ymd_240,custcd1_240,custcd2_240,no_240,seq_240,   jpnm_240,cnt_240,danga_240,amt_240,vat_240,hap_240,stymd_240,edymd_240,buse1_240,buse2_240,   sys_user,sys_insert,sys_update,sys_delete) VALUES (@S,@Y,@C1,@C2,@NO,@SQ, @JP,@CN,@DG,@AM,0,@AM,@Y,@Y,@B1,@B2, @U,  CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),  CONVERT(varchar(50),CAST(GETDATE() AS datetime),20),  CONVERT(varchar(50),CAST(GETDATE() AS datetime),20))", param5, tx);
                    }
                    // If anything above throws, the transaction is disposed without Commit.
                    // SqlTransaction then rolls back, so a date move never stays without its
                    // matching update.
                    tx.Commit();
                }
            }
            lblStatus.Text = $"  저장 — {ymd} / 매입처 {custCd1} / 전표 {no}";
            // Clears the entry boxes and the edit state, so the next Enter or F8 starts a new
            // line.
            ProBoxClear();
            ProSearch();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSEG2401.ProSave", ex);
            MessageBox.Show("저장 오류: " + ex.Message, base.Text);
        }
        finally
        {
            base.Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// The hidden txtJunNo is filled only by dgv_CellClick, so deleting requires a row to have been
    /// clicked since the last clear.
    /// </summary>
    private void ConfirmDelete()
    {
        if (string.IsNullOrEmpty(txtJunNo.Text.Trim()))
        {
            MessageBox.Show("삭제할 전표를 그리드에서 선택하세요.", base.Text);
        }
        else if (DeleteConfirm.Show("삭제 하겠습니까?", base.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            ProDelete();
        }
    }

    /// <summary>
    /// Deletes the one WJ240 row with the clicked row's date, voucher and sequence, together with
    /// the current supplier and own codes. It does nothing if the stored date is empty or the
    /// voucher is 0. This is a single statement with no transaction. Afterwards the boxes are
    /// cleared and the grid is reloaded.
    /// </summary>
    private void ProDelete()
    {
        string origYmd = _origYmd;
        if (string.IsNullOrEmpty(origYmd))
        {
            return;
        }
        int no = _editNo;
        if (no == 0)
        {
            return;
        }
        try
        {
            base.Cursor = Cursors.WaitCursor;
            using (SqlConnection mainConnection = DbHelper.GetMainConnection())
            {
                string sql = "DELETE FROM WJ240 WHERE saup_240=@S AND ymd_240=@Y AND custcd1_240=@C1 AND custcd2_240=@C2 AND no_240=@NO AND seq_240=@SQ";
                var param = new
                {
                    S = AppGlobals.SaupCd,
                    Y = origYmd,
                    C1 = txtCode1.Text.Trim(),
                    C2 = txtCode2.Text.Trim(),
                    NO = no,
                    SQ = _editSeq
                };
                mainConnection.Execute(sql, param);
            }
            lblStatus.Text = $"  삭제 — 전표 {no}";
            ProBoxClear();
            ProSearch();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSEG2401.ProDelete", ex);
            MessageBox.Show("삭제 오류: " + ex.Message, base.Text);
        }
        finally
        {
            base.Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Returns the bottom panel to new-line mode by clearing the item fields and all three
    /// edit-state fields. The entry date boxes are left unchanged so several lines can be entered
    /// for one date.
    /// </summary>
    private void ProBoxClear()
    {
        txtJpnm.Text = "";
        txtCnt.Text = "";
        txtDanga.Text = "";
        txtAmt.Text = "";
        txtJunNo.Text = "";
        _editNo = 0;
        _editSeq = 0;
        _origYmd = "";
    }

    /// <summary>
    /// Copies the clicked row into the bottom boxes and stores its key for ProSave and ProDelete.
    /// Header clicks have row index -1 and are ignored.
    /// </summary>
    private void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
    {
        if (e.RowIndex < 0)
        {
            return;
        }
        DataGridViewRow dataGridViewRow = dgv.Rows[e.RowIndex];
        // The cell still holds the raw yyyyMMdd text, because CellFormatting changes only what is
        // displayed. The substrings below therefore split the year, month and day directly.
        string ymd = Conversions.ToString(dataGridViewRow.Cells[G_YMD].Value ?? "").Trim();
        if (ymd.Length >= 8)
        {
            txtYY.Text = ymd.Substring(0, 4);
            txtMM.Text = ymd.Substring(4, 2);
            txtDD.Text = ymd.Substring(6, 2);
        }
        txtJpnm.Text = Conversions.ToString(dataGridViewRow.Cells[G_JPNM].Value ?? "").Trim();
        // Quantity, price and amount come back with thousands separators; ParseDec and ParseNum
        // remove them on save.
        txtCnt.Text = Conversions.ToString(dataGridViewRow.Cells[G_CNT].Value ?? "").Trim();
        txtDanga.Text = Conversions.ToString(dataGridViewRow.Cells[G_DANGA].Value ?? "").Trim();
        txtAmt.Text = Conversions.ToString(dataGridViewRow.Cells[G_AMT].Value ?? "").Trim();
        txtJunNo.Text = Conversions.ToString(dataGridViewRow.Cells[G_NO].Value ?? "").Trim();
        // Conversion.Val reads the leading number and gives 0 for empty text, which puts the form
        // back into new-line mode.
        _editNo = (int)Math.Round(Conversion.Val(txtJunNo.Text.Trim()));
        _editSeq = (int)Math.Round(Conversion.Val(Cell(dataGridViewRow, G_SEQ)));
        _origYmd = ((ymd.Length >= 8) ? ymd.Substring(0, 8) : "");
    }

    /// <summary>
    /// Builds a yyyyMMdd key from three boxes, or shows a warning and returns null. Conversion.Val
    /// turns non-numeric text into 0, which fails the checks. Year must be at least 1900, month 1
    /// to 12 and day 1 to 31. Month 3 and day 5 become "03" and "05" after the four-digit year.
    /// </summary>
    private string Ymd(TextBox yy, TextBox mm, TextBox dd)
    {
        int year = (int)Math.Round(Conversion.Val(yy.Text.Trim()));
        int month = (int)Math.Round(Conversion.Val(mm.Text.Trim()));
        int day = (int)Math.Round(Conversion.Val(dd.Text.Trim()));
        if (year < 1900 || month < 1 || month > 12 || day < 1 || day > 31)
        {
            MessageBox.Show("일자를 확인하세요.", base.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return null;
        }
        return $"{year:0000}{month:00}{day:00}";
    }

    /// <summary>
    /// Returns a grid cell as trimmed text, with null becoming an empty string.
    /// </summary>
    private static string Cell(DataGridViewRow row, int idx)
    {
        return Conversions.ToString(row.Cells[idx].Value ?? "").Trim();
    }

    /// <summary>
    /// Parses an amount after removing commas and passes it through QtyRule.Won. For example,
    /// "12,345" becomes 12345 before Won. Text that does not parse gives 0.
    /// </summary>
    private static decimal ParseNum(string s)
    {
        if (decimal.TryParse((s ?? "").Replace(",", "").Trim(), out var result))
        {
            return QtyRule.Won(result);
        }
        return 0m;
    }

    /// <summary>
    /// Same parsing as ParseNum but without QtyRule.Won, so quantities and unit prices keep their
    /// decimals.
    /// </summary>
    private static decimal ParseDec(string s)
    {
        if (decimal.TryParse((s ?? "").Replace(",", "").Trim(), out var result))
        {
            return result;
        }
        return 0m;
    }

    /// <summary>
    /// Condition line for the printed report and the Excel export. It uses the box text as typed,
    /// without Ymd checking.
    /// </summary>
    private string BuildCond()
    {
        return $"기간 {txtYY1.Text}-{txtMM1.Text}-{txtDD1.Text}~{txtYY2.Text}-{txtMM2.Text}-{txtDD2.Text}  공급자(매입처) {txtCust1.Text}";
    }

    private void btnCal1_Click(object sender, EventArgs e)
    {
        // Opens the date picker next to its button and targets the range-start boxes.
        SaleReportHelper.ShowDatePicker(btnCal1, txtYY1, txtMM1, txtDD1);
    }

    private void btnCal2_Click(object sender, EventArgs e)
    {
        // Same for the range-end boxes.
        SaleReportHelper.ShowDatePicker(btnCal2, txtYY2, txtMM2, txtDD2);
    }

    private void btnSearch_Click(object sender, EventArgs e)
    {
        ProSearch();
    }

    private void btnSave_Click(object sender, EventArgs e)
    {
        ConfirmSave();
    }

    private void btnDelete_Click(object sender, EventArgs e)
    {
        ConfirmDelete();
    }

    private void btnPrint_Click(object sender, EventArgs e)
    {
        GridReportHelper.PrintGrid(this, dgv, "매입계산서등록", BuildCond());
    }

    private void btnExcel_Click(object sender, EventArgs e)
    {
        GridReportHelper.ExcelExport(this, dgv, "매입계산서등록", BuildCond());
    }

    private void btnPrintSetup_Click(object sender, EventArgs e)
    {
        AppGlobals.ShowPrinterSetupDialog(this);
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        base.Close();
    }

    /// <summary>
    /// Stores the outer bounds as DWORD values, creating the key if it is missing. Any exception is
    /// swallowed so a registry problem never disturbs resizing or closing.
    /// </summary>
    private void SaveSettings()
    {
        try
        {
            using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmSEG2401");
            if (registryKey == null)
            {
                return;
            }
            registryKey.SetValue("FORM_LEFT", base.Left, RegistryValueKind.DWord);
            registryKey.SetValue("FORM_TOP", base.Top, RegistryValueKind.DWord);
            registryKey.SetValue("FORM_WIDTH", base.Width, RegistryValueKind.DWord);
            registryKey.SetValue("FORM_HEIGHT", base.Height, RegistryValueKind.DWord);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Applies the stored bounds, using 40, 40, 1060 and 720 when a value is missing. Width and
    /// height are raised to at least MinimumSize; for example, the default width 1060 becomes 1280.
    /// When the key is missing, the size set in InitializeComponent_Impl stays. Errors are ignored.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmSEG2401");
            if (registryKey != null)
            {
                SetBounds(Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 40)), Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 40)), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1060)), base.MinimumSize.Width), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 720)), base.MinimumSize.Height));
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Creates every control, hooks its events, then lays out the toolbar, the two-sided top panel
    /// with the date range, the grid, the bottom entry panel and the status bar. Positions are
    /// fixed pixel values because automatic scaling is off.
    /// </summary>
    private void InitializeComponent_Impl()
    {
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnSave = new ToolStripButton();
        btnDelete = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlTop = new Panel();
        txtCode1 = new TextBox();
        txtTaxno1 = new TextBox();
        txtName1 = new TextBox();
        txtCust1 = new TextBox();
        txtAddr1 = new TextBox();
        txtUpte1 = new TextBox();
        txtJong1 = new TextBox();
        txtSeSangho1 = new TextBox();
        txtBuseNm1 = new TextBox();
        txtBuseCd1 = new TextBox();
        txtCode2 = new TextBox();
        txtTaxno2 = new TextBox();
        txtName2 = new TextBox();
        txtCust2 = new TextBox();
        txtAddr2 = new TextBox();
        txtUpte2 = new TextBox();
        txtJong2 = new TextBox();
        txtSeSangho2 = new TextBox();
        txtBuseNm2 = new TextBox();
        txtBuseCd2 = new TextBox();
        txtYY1 = new TextBox();
        txtMM1 = new TextBox();
        txtDD1 = new TextBox();
        btnCal1 = new Button();
        txtYY2 = new TextBox();
        txtMM2 = new TextBox();
        txtDD2 = new TextBox();
        btnCal2 = new Button();
        dgv = new DataGridView();
        pnlBottom = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        txtDD = new TextBox();
        txtJunNo = new TextBox();
        txtJpnm = new TextBox();
        txtCnt = new TextBox();
        txtDanga = new TextBox();
        txtAmt = new TextBox();
        txtTotAmt = new TextBox();
        btnCalYmd = new Button();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        // Handlers are attached right after the controls are created, before any layout code runs.
        btnSearch.Click += btnSearch_Click;
        btnSave.Click += btnSave_Click;
        btnDelete.Click += btnDelete_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        txtCust1.KeyDown += txtCust1_KeyDown;
        btnCal1.Click += btnCal1_Click;
        btnCal2.Click += btnCal2_Click;
        dgv.CellClick += dgv_CellClick;
        txtJpnm.KeyDown += txtJpnm_KeyDown;
        txtCnt.KeyDown += txtCnt_KeyDown;
        txtDanga.KeyDown += txtDanga_KeyDown;
        txtAmt.KeyDown += txtAmt_KeyDown;
        SuspendLayout();
        Text = "매입계산서등록";
        // The same key Form_FormClosed passes to RemoveMenuTab.
        base.Tag = "FRMSEG2401";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        // RestoreSettings keeps width and height at or above this size.
        MinimumSize = new Size(1280, 700);
        base.KeyPreview = true;
        base.Size = new Size(1290, 780);
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(150, 60, 30));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        // Seven buttons and two separators, grouping the edit, output and window actions.
        tsMain.Items.AddRange(new ToolStripItem[9] { btnSearch, btnSave, btnDelete, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });
        pnlTop.Dock = DockStyle.Top;
        pnlTop.BackColor = SaleReportHelper.PanelBg;
        int dateY = 183;
        // The six party rows start at 27 and repeat every 26 pixels, so the last one ends at 157 +
        // 24 = 181. The date row at 183 then gives a height of 183 + 24 + 4 = 211.
        pnlTop.Height = dateY + 24 + 4;
        // The two titles are 630 wide and placed at x 2 and 632, so the sides meet edge to edge.
        AddTitle(pnlTop, "공 급 자 (매입처)", 2, 1, 630, Color.FromArgb(214, 219, 227), Color.FromArgb(30, 45, 90));
        AddTitle(pnlTop, "공 급 받 는 자 (자사)", 632, 1, 630, RecvBack, Color.FromArgb(30, 45, 90));
        PlaceParty(2, 27, 26, recv: false, txtTaxno1, txtName1, txtCust1, txtCode1, txtAddr1, txtUpte1, txtJong1);
        PlaceParty(632, 27, 26, recv: true, txtTaxno2, txtName2, txtCust2, txtCode2, txtAddr2, txtUpte2, txtJong2);
        // Only txtCust1 is left editable on the supplier side, since it is the search input;
        // everything else is filled by lookups.
        TextBox[] tbs = new TextBox[13]
        {
            txtTaxno1, txtCode1, txtName1, txtUpte1, txtJong1, txtAddr1, txtTaxno2, txtCust2, txtCode2, txtName2,
            txtUpte2, txtJong2, txtAddr2
        };
        foreach (TextBox tb in tbs)
        {
            LockBox(tb);
        }
        txtCust1.ImeMode = ImeMode.Hangul;
        // Hidden but still used: the department codes are saved to buse1_240 and buse2_240.
        TextBox[] hiddenBoxes = new TextBox[6] { txtSeSangho1, txtBuseNm1, txtBuseCd1, txtSeSangho2, txtBuseNm2, txtBuseCd2 };
        foreach (TextBox textBox in hiddenBoxes)
        {
            textBox.Visible = false;
        }
        Label label3 = new Label
        {
            Text = "조회일자",
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            BackColor = Color.FromArgb(255, 255, 192),
            TextAlign = ContentAlignment.MiddleCenter,
            BorderStyle = BorderStyle.FixedSingle
        };
        label3.SetBounds(2, dateY, PartyLblW, 24);
        pnlTop.Controls.Add(label3);
        // Lines the date boxes up with the party boxes (2 + PartyLblW).
        int dateX = 122;
        // Each date group is 48 + 34 + 34 wide plus a 34-wide calendar button. The "~" label sits
        // at +150, and the second group starts at +164.
        StyleDate(txtYY1, dateX, 48, dateY);
        StyleDate(txtMM1, dateX + 48, 34, dateY);
        StyleDate(txtDD1, dateX + 82, 34, dateY);
        StyleCal(btnCal1, dateX + 116, dateY);
        pnlTop.Controls.Add(new Label
        {
            Text = "~",
            Location = new Point(dateX + 150, dateY),
            Size = new Size(14, 24),
            TextAlign = ContentAlignment.MiddleCenter,
            Font = _tbFont
        });
        StyleDate(txtYY2, dateX + 164, 48, dateY);
        StyleDate(txtMM2, dateX + 212, 34, dateY);
        StyleDate(txtDD2, dateX + 246, 34, dateY);
        StyleCal(btnCal2, dateX + 280, dateY);
        pnlTop.Controls.AddRange(new Control[14]
        {
            txtSeSangho1, txtBuseNm1, txtBuseCd1, txtSeSangho2, txtBuseNm2, txtBuseCd2, txtYY1, txtMM1, txtDD1, btnCal1,
            txtYY2, txtMM2, txtDD2, btnCal2
        });
        ConfigGrid(dgv, 24);
        dgv.Dock = DockStyle.Fill;
        // Added in the order given by the G_ constants. The hidden voucher and sequence columns
        // carry the row key that dgv_CellClick reads.
        dgv.Columns.Add(NewCol("작성일", 90, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("품목", 320, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("수량", 80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("단가", 120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가", 150, ContentAlignment.MiddleRight));
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn = NewCol("전표", 50, ContentAlignment.MiddleCenter);
        dataGridViewTextBoxColumn.Visible = false;
        dgv.Columns.Add(dataGridViewTextBoxColumn);
        DataGridViewTextBoxColumn dataGridViewTextBoxColumn2 = NewCol("순번", 50, ContentAlignment.MiddleCenter);
        dataGridViewTextBoxColumn2.Visible = false;
        dgv.Columns.Add(dataGridViewTextBoxColumn2);
        // Shows an eight-character date as yyyy-MM-dd while leaving the cell value unchanged, so
        // code reading the value still gets yyyyMMdd.
        dgv.CellFormatting += delegate(object s, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == G_YMD && e.Value is string text && text.Length == 8)
            {
                e.Value = $"{text.Substring(0, 4)}-{text.Substring(4, 2)}-{text.Substring(6, 2)}";
                e.FormattingApplied = true;
            }
        };
        pnlBottom.Dock = DockStyle.Bottom;
        pnlBottom.BackColor = SaleReportHelper.PanelBg;
        // Captions sit at y 4 and 52, with their boxes 22 pixels below at 26 and 74.
        pnlBottom.Height = 104;
        AddHdr(pnlBottom, "작성일", 2, 4, 152);
        StyleDate(txtYY, 2, 48, 26);
        StyleDate(txtMM, 50, 34, 26);
        StyleDate(txtDD, 84, 34, 26);
        StyleCal(btnCalYmd, 118, 26);
        // Set after StyleCal, which sizes every calendar button 34 wide.
        btnCalYmd.Width = 36;
        btnCalYmd.Click += delegate
        {
            SaleReportHelper.ShowDatePicker(btnCalYmd, txtYY, txtMM, txtDD);
        };
        AddHdr(pnlBottom, "공급가합계", 1112, 4, 150);
        StyleNum(txtTotAmt, 1112, 150, 26);
        // The total is display-only and is recalculated by ProSegumHap.
        LockBox(txtTotAmt);
        // Hidden but still used: its text tells ConfirmDelete whether a row is picked.
        txtJunNo.Visible = false;
        AddHdr(pnlBottom, "품목", 2, 52, 400);
        StyleTxt(txtJpnm, 2, 400, 74);
        txtJpnm.ImeMode = ImeMode.Hangul;
        AddHdr(pnlBottom, "수량", 402, 52, 80);
        StyleNum(txtCnt, 402, 80, 74);
        AddHdr(pnlBottom, "단가", 482, 52, 120);
        StyleNum(txtDanga, 482, 120, 74);
        AddHdr(pnlBottom, "공급가", 602, 52, 150);
        StyleNum(txtAmt, 602, 150, 74);
        pnlBottom.Controls.AddRange(new Control[10] { txtYY, txtMM, txtDD, btnCalYmd, txtJunNo, txtTotAmt, txtJpnm, txtCnt, txtDanga, txtAmt });
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);
        // The Fill grid is added first, and docking gives the controls added later their edges
        // first, so the grid takes only the space they leave.
        Controls.Add(dgv);
        Controls.Add(pnlBottom);
        Controls.Add(pnlTop);
        Controls.Add(tsMain);
        Controls.Add(stBar);
        DateInputFormatter.Attach(txtYY, txtMM, txtDD);
        DateInputFormatter.Attach(txtYY1, txtMM1, txtDD1);
        DateInputFormatter.Attach(txtYY2, txtMM2, txtDD2);
        // Layout is applied once, after all controls and their bounds are set.
        ResumeLayout(performLayout: false);
        PerformLayout();
    }

    /// <summary>
    /// Adds a 22-pixel-high caption with a border above an entry box at the given position.
    /// </summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        Label label = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        label.SetBounds(x, y, w, 22);
        parent.Controls.Add(label);
    }

    /// <summary>
    /// Adds a 24-pixel-high section title in the given colours; each call creates its own font.
    /// </summary>
    private void AddTitle(Control parent, string text, int x, int y, int w, Color back, Color fore)
    {
        Label label = new Label
        {
            Text = text,
            Font = new Font("굴림", 10f, FontStyle.Bold),
            AutoSize = false,
            ForeColor = fore,
            BackColor = back,
            TextAlign = ContentAlignment.MiddleCenter,
            BorderStyle = BorderStyle.FixedSingle
        };
        label.SetBounds(x, y, w, 24);
        parent.Controls.Add(label);
    }

    /// <summary>
    /// Lays out six caption-and-box rows for one side, spaced every pitch pixels from y0. The boxes
    /// start PartyLblW to the right of x and are 510 wide. For x 2, the captions run from 2 to 122
    /// and the boxes from 122 to 632.
    /// </summary>
    private void PlaceParty(int x, int y0, int pitch, bool recv, TextBox taxno, TextBox name, TextBox cust, TextBox code, TextBox addr, TextBox upte, TextBox jong)
    {
        int boxX = x + PartyLblW;
        int boxW = 510;
        (string, TextBox)[] rows = new(string, TextBox)[6]
        {
            ("사업자번호", taxno),
            ("대표자", name),
            ("상호", cust),
            ("사업장주소", addr),
            ("업태", upte),
            ("종목", jong)
        };
        for (int i = 0; i < rows.Length; i++)
        {
            int rowY = y0 + pitch * i;
            Label label = new Label
            {
                Text = rows[i].Item1,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                BackColor = (recv ? RecvBack : Color.FromArgb(214, 219, 227)),
                TextAlign = ContentAlignment.MiddleCenter,
                BorderStyle = BorderStyle.FixedSingle
            };
            label.SetBounds(x, rowY, PartyLblW, 24);
            pnlTop.Controls.Add(label);
            // The name row is split: the name box takes 410 pixels and the code box the last 100,
            // so for x 2 the code box spans 532 to 632.
            if (rows[i].Item2 == cust)
            {
                StyleTxt(cust, boxX, boxW - 100, rowY);
                StyleTxt(code, boxX + boxW - 100, 100, rowY);
                code.TextAlign = HorizontalAlignment.Center;
                code.Visible = true;
            }
            else
            {
                StyleTxt(rows[i].Item2, boxX, boxW, rowY);
            }
        }
        pnlTop.Controls.AddRange(new Control[7] { taxno, name, cust, code, addr, upte, jong });
    }

    /// <summary>
    /// Makes a box display-only and skips it when tabbing, with a pale background to show this.
    /// </summary>
    private static void LockBox(TextBox tb)
    {
        tb.ReadOnly = true;
        tb.TabStop = false;
        tb.BackColor = Color.FromArgb(245, 247, 252);
    }

    private static void StyleDate(TextBox tb, int x, int w, int y)
    {
        StyleTxt(tb, x, w, y);
        tb.TextAlign = HorizontalAlignment.Center;
    }

    /// <summary>
    /// Like StyleTxt but right-aligned for numbers.
    /// </summary>
    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Right;
    }

    /// <summary>
    /// Base style for all entry boxes: 24 high with the shared bold font.
    /// </summary>
    private static void StyleTxt(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    /// <summary>
    /// Sizes a calendar button to 34 × 24 and keeps it out of the tab order, so tabbing moves
    /// between the date boxes only.
    /// </summary>
    private static void StyleCal(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 24);
        b.Text = "\ud83d\udcc5";
        b.Font = new Font("Segoe UI Symbol", 10f);
        b.FlatStyle = FlatStyle.Flat;
        b.FlatAppearance.BorderSize = 0;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.Cursor = Cursors.Hand;
        b.TabStop = false;
    }

    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        // Users cannot add or delete rows, so dgv.Rows holds only query results and ProSegumHap
        // can sum every row.
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        // The grid is read-only; changes go through the bottom boxes and ProSave.
        g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Regular);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 26;
        g.RowTemplate.Height = rowH;
        DataGridViewCellStyle columnHeadersDefaultCellStyle = g.ColumnHeadersDefaultCellStyle;
        columnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
        columnHeadersDefaultCellStyle.ForeColor = Color.White;
        columnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        columnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
    }

    /// <summary>
    /// Converts a label alignment to a grid cell alignment. Only MiddleCenter and MiddleRight are
    /// converted; anything else is left-aligned.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        DataGridViewContentAlignment alignment = DataGridViewContentAlignment.MiddleLeft;
        switch (align)
        {
            case ContentAlignment.MiddleCenter:
                alignment = DataGridViewContentAlignment.MiddleCenter;
                break;
            case ContentAlignment.MiddleRight:
                alignment = DataGridViewContentAlignment.MiddleRight;
                break;
        }
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            SortMode = DataGridViewColumnSortMode.NotSortable,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = alignment,
                ForeColor = Color.Black
            }
        };
    }

    /// <summary>
    /// Fixes each toolbar button at 104 × 32 with the icon on the left and the text on the right.
    /// </summary>
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        b.AutoSize = false;
        b.Size = new Size(104, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    /// <summary>
    /// Draws one white letter centred on a transparent 20 × 20 bitmap, the same size as the
    /// toolbar's ImageScalingSize, so no scaling is needed.
    /// </summary>
    private static Image Ic(string letter)
    {
        Bitmap bitmap = new Bitmap(20, 20);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
            using Font f = new Font("굴림", 10f, FontStyle.Bold);
            using StringFormat format = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
            graphics.DrawString(letter, f, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), format);
        }
        return bitmap;
    }

    /// <summary>
    /// Disposes the component container, if there is one, then always calls the base Dispose.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        try
        {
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
    /// Has no body; the controls are created in InitializeComponent_Impl, which the constructor
    /// calls right after this.
    /// </summary>
    private void InitializeComponent()
    {
    }

    /// <summary>
    /// Dapper maps WJ240 columns to these properties by name. Numeric columns are nullable
    /// decimals, which ProSearch turns into 0.
    /// </summary>
    private class SegRow
    {
        public string ymd_240 { get; set; }

        public string jpnm_240 { get; set; }

        public decimal? cnt_240 { get; set; }

        public decimal? danga_240 { get; set; }

        public decimal? amt_240 { get; set; }

        public decimal? no_240 { get; set; }

        public decimal? seq_240 { get; set; }
    }

    /// <summary>
    /// Maps the WJ000 columns selected in ProCompany by name.
    /// </summary>
    private class CompanyRow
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
    /// Maps the WJ030 columns selected in LoadSupplier by name.
    /// </summary>
    private class SupRow
    {
        public string name_030 { get; set; }

        public string taxno_030 { get; set; }

        public string addr11_030 { get; set; }

        public string addr12_030 { get; set; }

        public string upte_030 { get; set; }

        public string jong_030 { get; set; }

        public string sesangho_030 { get; set; }

        public string buse_030 { get; set; }
    }

    /// <summary>
    /// Renders the toolbar with the colour table below.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer()
            : base(new DarkColors())
        {
        }
    }

    /// <summary>
    /// Uses the toolbar's background colour for all three gradient stops and the border, so the
    /// strip is drawn in one flat colour.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);

        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);

        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);

        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
