/*
 * Loads one day's sales detail lines for the current business unit from WJ120 into an editable
 * grid, filtered by department, customer, product and order type, and writes edited lines back.
 * ProSearch builds the query from the filter controls, prices each row through ProDangaSearch and
 * DangaByGb, and fills the grid. dgv_CellEndEdit recomputes a row's derived cells whenever an
 * editable cell changes. DoSave commits the edit, asks for confirmation and calls ProSave, which
 * updates or deletes each row by its key, may upsert a customer price in WJ060, runs a recovery
 * procedure for the searched date, writes a log row and searches again. _searchYmd carries the
 * date from the last search to the save, and the form's bounds round-trip through the current
 * user's registry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen;

[DesignerGenerated]
public class frmDN1209 : Form
{
    private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmDN1209";

    /// <summary>
    /// Set once the form is first shown. Until then Form_Resize ignores size changes, so the bounds
    /// that RestoreSettings applies during Load are not written straight back to the registry.
    /// </summary>
    private bool _formShown;

    /// <summary>
    /// Date, as yyyyMMdd, of the last search that passed validation. ProSearch sets it just before
    /// it refills the grid, and ProSave uses it for the recovery procedure and the log row. It
    /// stays empty until a search runs. The grid only gains rows inside ProSearch, after this is
    /// set, so DoSave never reaches ProSave while it is empty.
    /// </summary>
    private string _searchYmd = "";


    /// <summary>
    /// Column indices in the grid, in the order the columns are added.
    /// </summary>
    private const int CYMD = 0;

    private const int CCUST = 1;

    private const int CSANGHO = 2;

    private const int CJUNNO = 3;

    private const int CSEQ = 4;

    private const int CJPCD = 5;

    private const int CJPNM = 6;

    private const int CUNIT = 7;

    private const int CDANWI = 8;

    private const int CGUBUN = 9;

    private const int CCNT = 10;

    private const int CBOX = 11;

    private const int CEA = 12;

    private const int CTOT = 13;

    private const int CIBEA = 14;

    /// <summary>
    /// Hidden in the grid. ProSave writes its value back, but the row recalculation in
    /// dgv_CellEndEdit never reads it.
    /// </summary>
    private const int CSLBOX = 15;

    private const int CSLEA = 16;

    private const int CPRO = 17;

    /// <summary>
    /// CAMT, CVAT and CHAP hold won amounts formatted by WonInput. ProSave reads CHAP as the stored
    /// sale total rather than recomputing it.
    /// </summary>
    private const int CAMT = 18;

    private const int CVAT = 19;

    private const int CHAP = 20;

    /// <summary>
    /// Holds the customer's tax flag. Both the row recalculation and ProSave compare it with 과세 to
    /// decide whether the total already includes tax.
    /// </summary>
    private const int CVATGB = 21;

    private IContainer components;

    private ToolStrip _tsMain;

    private ToolStripButton _btnSearch;

    private ToolStripButton _btnSave;

    private ToolStripButton _btnClose;

    private Panel pnlSearch;

    private TextBox _txtYY;

    private TextBox _txtMM;

    private TextBox _txtDD;

    private ComboBox _cboBuse;

    private TextBox _txtCustNm;

    private TextBox _txtCustCd;

    private Button _btnPickCust;

    private TextBox _txtJpNm;

    private TextBox _txtJpCd;

    private Button _btnPickJp;

    private ComboBox _cboOrGb;

    private DataGridView _dgv;

    private StatusStrip stBar;

    private ToolStripStatusLabel lblStatus;

    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);

    private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

    private Dictionary<string, string> _buseMap = new Dictionary<string, string>();

    /// <summary>
    /// The designer stub runs first, then InitializeComponent_Impl builds every control, so all
    /// controls exist before the Load handler reads or fills them.
    /// </summary>
    public frmDN1209()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    /// <summary>
    /// Bounds are restored first, then the combos are filled. InitDefaults must come after
    /// LoadCombos because it selects an item from the list that LoadCombos fills.
    /// </summary>
    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        LoadCombos();
        InitDefaults();
    }

    /// <summary>
    /// Focus goes to the year box once the form is visible. Setting the flag here lets later
    /// resizes be saved.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Bounds are not saved while minimised, so the next open uses the last normal size. The
        // key passed to the MDI parent matches the Tag set on this form.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMDN1209");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Saves bounds on every resize after the first show, except while minimised.
        if (!_formShown || WindowState == FormWindowState.Minimized)
        {
            return;
        }

        SaveSettings();
    }

    /// <summary>
    /// These keys act form-wide, whichever control has focus: F6 searches, F8 saves and Escape
    /// closes. Returning true keeps the key from reaching the focused control. Every other key goes
    /// to the base handling.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6:
                ProSearch();
                return true;
            case Keys.F8:
                DoSave();
                return true;
            case Keys.Escape:
                Close();
                return true;
            default:
                return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    private void InitDefaults()
    {
        // Fills the date boxes from the local clock as four-, two- and two-digit parts. If the
        // order-type list holds no 시장사입 entry, assigning SelectedItem leaves nothing selected, and
        // the search then applies no order-type filter.
        DateTime now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
        cboOrGb.SelectedItem = "시장사입";
    }

    private void LoadCombos()
    {
        // Each combo starts with an empty item, which means no filter. It is added before the try,
        // so SelectedIndex = 0 below still works when the query fails.
        cboBuse.Items.Clear();
        _buseMap.Clear();
        cboBuse.Items.Add("");
        cboOrGb.Items.Clear();
        cboOrGb.Items.Add("");
        try
        {
            using (SqlConnection sqlConnection = DbHelper.GetMainConnection())
            {
                // Departments are the WJ010 rows with gubun 'P' for the current business unit,
                // shown as code and name joined by a space. BuseCode later recovers the code from
                // that text.
                foreach (var item in sqlConnection.Query<(string code, string name)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010", new
                {
                    S = AppGlobals.SaupCd
                }).AsList())
                {
                    string entry = ((item.code ?? "") + " " + (item.name ?? "")).Trim();
                    cboBuse.Items.Add(entry);
                    // The map keeps only the first entry for a code, but a duplicate code still
                    // adds a second combo item.
                    if (!_buseMap.ContainsKey(item.code))
                    {
                        _buseMap.Add(item.code, entry);
                    }
                }
                // Order types come from gubun 'O' rows, one per distinct name, ordered by the
                // smallest code that carries that name. The name itself is the value that
                // ProSearch compares with orgb_020.
                foreach (string item2 in sqlConnection.Query<string>("SELECT name_010 FROM WJ010 WHERE gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)").AsList())
                {
                    cboOrGb.Items.Add((item2 ?? "").Trim());
                }
            }
        }
        catch (Exception ex)
        {
            // Failures are logged and swallowed, leaving each combo with only its empty item.
            ErrorLogger.Log("frmDN1209.LoadCombos", ex);
        }
        cboBuse.SelectedIndex = 0;
    }

    /// <summary>
    /// Returns the text before the first space of the selected department entry, so 'A12 North'
    /// gives 'A12'. A single word is returned whole. The empty item gives an empty string, which
    /// ProSearch treats as no department filter.
    /// </summary>
    private string BuseCode()
    {
        string text = (cboBuse.Text ?? "").Trim();
        if (text.Length == 0)
        {
            return "";
        }
        int space = text.IndexOf(' ');
        return ((space > 0) ? text.Substring(0, space) : text).Trim();
    }

    private void btnSearch_Click(object sender, EventArgs e)
    {
        ProSearch();
    }

    private void btnSave_Click(object sender, EventArgs e)
    {
        DoSave();
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Enter runs the customer lookup. SuppressKeyPress keeps the key out of the text box.
    /// </summary>
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            PickCust();
        }
    }

    private void btnPickCust_Click(object sender, EventArgs e)
    {
        PickCust();
    }

    /// <summary>
    /// An empty name clears the customer code, which removes the customer filter. The code box is
    /// read-only, so this branch and a lookup result are the only ways its value changes. A
    /// non-null result replaces both boxes and reruns the search at once. A null result leaves both
    /// boxes untouched.
    /// </summary>
    private void PickCust()
    {
        string key = txtCustNm.Text.Trim();
        if (key.Length == 0)
        {
            txtCustCd.Text = "";
            txtCustNm.Focus();
            return;
        }
        CustSearchResult custSearchResult = CustSearchHelper.Search(key, "매출처", "중단", this);
        if (custSearchResult != null)
        {
            txtCustCd.Text = custSearchResult.CustCd;
            txtCustNm.Text = custSearchResult.Sangho;
            ProSearch();
        }
    }

    private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            PickJp();
        }
    }

    private void btnPickJp_Click(object sender, EventArgs e)
    {
        PickJp();
    }

    /// <summary>
    /// Follows the same pattern as PickCust for products, except that a chosen product does not
    /// rerun the search. The filter applies on the next F6 or Search.
    /// </summary>
    private void PickJp()
    {
        string key = txtJpNm.Text.Trim();
        if (key.Length == 0)
        {
            txtJpCd.Text = "";
            return;
        }
        JepumSearchResult jepumSearchResult = JepumSearchHelper.Search(key, "", "", "", "", "", this);
        if (jepumSearchResult != null)
        {
            txtJpCd.Text = jepumSearchResult.JpCd;
            txtJpNm.Text = jepumSearchResult.JpNm;
        }
    }

    /// <summary>
    /// Joins the three boxes into yyyyMMdd, left-padding each part with zeros, so a month of '3'
    /// becomes '03'. Text longer than its width is not cut, so the result is longer than eight
    /// characters and IsYmd8 rejects it.
    /// </summary>
    private string CurYmd()
    {
        return txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');
    }

    /// <summary>
    /// Accepts only exactly eight digits that form a real calendar day in the invariant culture. A
    /// 30th of February, or a letter in any part, fails.
    /// </summary>
    private static bool IsYmd8(string s)
    {
        return DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _);
    }

    private void ProSearch()
    {
        string ymd = CurYmd();
        // An invalid date stops before the grid is touched, so the rows and _searchYmd from the
        // previous search stay as they were.
        if (!IsYmd8(ymd))
        {
            MessageBox.Show("매출일이 잘못되었습니다.", Text);
            txtDD.Focus();
            return;
        }
        try
        {
            // The grid is cleared and _searchYmd updated before the query runs. On a query error
            // the grid is therefore left empty while _searchYmd already names the new date.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            _searchYmd = ymd;
            // The base query joins each sales line to its customer (WJ030) and product (WJ020) for
            // the business unit and a single day, since both range bounds receive the same date.
            // The CASE maps a zero or negative pack count to 1.
            string sql = "SELECT t.ymd_120 AS ymd, t.custcd_120 AS custcd, c.sangho_030 AS sangho, t.junno_120 AS junno, t.seq_120 AS seq,        t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, t.gubun_120 AS gubun,        CASE WHEN j.cnt_020 > 0 THEN j.cnt_020 ELSE 1 END AS cnt, t.boxqty_120 AS boxqty, t.eaqty_120 AS eaqty, c.vat_030 AS vatgb   FROM WJ120 t INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120                INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120  WHERE t.saup_120=@S AND c.saup_030=@S AND t.ymd_120 BETWEEN @ST AND @ED";
            string buse = BuseCode();
            string custKey = txtCustCd.Text.Trim();
            string jpcdKey = txtJpCd.Text.Trim();
            string orgb = (cboOrGb.Text ?? "").Trim();
            // Each filter adds its condition only when its value is non-empty. The parameter
            // object below always carries every value.
            if (buse.Length > 0)
            {
                sql += " AND c.buse_030 = @buse";
            }
            if (custKey.Length > 0)
            {
                sql += " AND t.custcd_120 = @custcd";
            }
            if (jpcdKey.Length > 0)
            {
                sql += " AND t.jpcd_120 = @jpcd";
            }
            if (orgb.Length > 0)
            {
                sql += " AND j.orgb_020 = @orgb";
            }
            sql += " ORDER BY t.ymd_120, t.custcd_120, j.jpnm_020 ASC";
            int count = 0;
            using (SqlConnection sqlConnection = DbHelper.GetMainConnection())
            {
                // The alias names in the query match EditRow's property names, which is how Dapper
                // fills each row object.
                foreach (EditRow item in sqlConnection.Query<EditRow>(sql, new
                {
                    S = AppGlobals.SaupCd,
                    ST = ymd,
                    ED = ymd,
                    buse = buse,
                    custcd = custKey,
                    jpcd = jpcdKey,
                    orgb = orgb
                }).AsList())
                {
                    string custcd = SS(item.custcd);
                    string jpcd = SS(item.jpcd);
                    (decimal, decimal, decimal) tuple = ProDangaSearch(sqlConnection, custcd, jpcd);
                    // A null pack count also becomes 1, matching the CASE in the query, so boxes
                    // are never multiplied by zero.
                    decimal cnt = item.cnt ?? 1m;
                    if (cnt <= 0m)
                    {
                        cnt = 1m;
                    }
                    decimal box = item.boxqty ?? 0m;
                    decimal ea = item.eaqty ?? 0m;
                    // Total quantity is boxes times pack count plus loose units. For example, 3
                    // boxes of 12 plus 5 units gives 41.
                    decimal tot = box * cnt + ea;
                    // The sale total prices the whole quantity at the each price. The box price is
                    // shown in the grid but does not enter the amount.
                    decimal hap = QtyRule.Won(tot * tuple.Item3);
                    decimal ibHap = QtyRule.Won(tot * tuple.Item1);
                    string vatgb = SS(item.vatgb);
                    decimal amt;
                    decimal vat;
                    // For a 과세 customer the total includes tax. A total of 11000 gives supply
                    // QtyRule.Won(10000) and vat as the remainder, so supply and vat always add
                    // back to the total. Any other flag puts the whole total into supply with zero
                    // vat.
                    if (vatgb == "과세")
                    {
                        amt = QtyRule.Won(hap / 1.1m);
                        vat = hap - amt;
                    }
                    else
                    {
                        amt = hap;
                        vat = 0m;
                    }
                    // Margin is the share of the sale total left after the purchase total, as a
                    // percentage rounded to two places. A sale total of 11000 against a purchase
                    // total of 8800 gives 20. A zero sale total yields 0 instead of dividing by
                    // zero.
                    decimal margin = ((hap != 0m) ? Math.Round((hap - ibHap) / hap * 100m, 2) : 0m);
                    // Values follow the column order fixed by the C* constants. Zero quantities
                    // and prices show as blank cells, because FmtN and FmtN2 return empty text for
                    // zero.
                    dgv.Rows.Add(new object[22]
                    {
                        SS(item.ymd),
                        custcd,
                        SS(item.sangho),
                        ((item.junno ?? 0).ToString()),
                        ((item.seq ?? 0).ToString()),
                        jpcd,
                        SS(item.jpnm),
                        SS(item.unit),
                        SS(item.danwi),
                        SS(item.gubun),
                        FmtN(cnt),
                        FmtN(box),
                        FmtN(ea),
                        FmtN(tot),
                        FmtN2(tuple.Item1),
                        FmtN2(tuple.Item2),
                        FmtN2(tuple.Item3),
                        FmtN2(margin),
                        WonInput.Fmt(amt),
                        WonInput.Fmt(vat),
                        WonInput.Fmt(hap),
                        vatgb
                    });
                    count++;
                }
            }
            // The status text rebuilds the validated yyyyMMdd string as yyyy-MM-dd.
            lblStatus.Text = $"  조회 완료 — {count:#,##0}건  /  {ymd.Substring(0, 4)}-{ymd.Substring(4, 2)}-{ymd.Substring(6, 2)}";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1209.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Runs on success and on failure alike, so the grid always resumes layout and the
            // cursor is restored.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Returns the purchase each price and the sale box and each prices for one customer and
    /// product. A customer-specific price in WJ060 wins. A missing row or a zero price falls back
    /// to the product's column for the customer's grade, read from slgb_030 and defaulting to H
    /// when blank. Each sale price falls back on its own, so a stored box price can sit beside a
    /// grade-based each price.
    /// </summary>
    private static (decimal ib, decimal box, decimal ea) ProDangaSearch(SqlConnection cn, string custcd, string jpcd)
    {
        string slgb = SS(cn.ExecuteScalar<string>("SELECT slgb_030 FROM WJ030 WHERE saup_030=@S AND custcd_030=@C", new { S = AppGlobals.SaupCd, C = custcd }));
        if (slgb.Length == 0)
        {
            slgb = "H";
        }
        // The purchase each price is read from the product's eagaa_020 column. It is 0 when the
        // product row or the value is missing.
        decimal ibea = cn.ExecuteScalar<decimal?>("SELECT eagaa_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }) ?? 0m;
        // With no matching row, the tuple comes back as its default with both parts null. The next
        // lines turn those into 0, which triggers the grade fallback.
        var (boxga, eaga) = cn.QueryFirstOrDefault<(decimal?, decimal?)>("SELECT boxga_060, eaga_060 FROM WJ060 WHERE saup_060=@S AND custcd_060=@C AND jpcd_060=@J", new
        {
            S = AppGlobals.SaupCd,
            C = custcd,
            J = jpcd
        });
        decimal boxPrice = boxga ?? 0m;
        decimal eaPrice = eaga ?? 0m;
        if (boxPrice == 0m)
        {
            boxPrice = DangaByGb(cn, jpcd, slgb, isBox: true);
        }
        if (eaPrice == 0m)
        {
            eaPrice = DangaByGb(cn, jpcd, slgb, isBox: false);
        }
        return (ib: ibea, box: boxPrice, ea: eaPrice);
    }

    /// <summary>
    /// Builds a WJ020 column name from the grade letter and reads that column for the product. Only
    /// a single letter from A to H passes, after upper-casing, so the name is always one of
    /// boxgaa_020 to boxgah_020 or eagaa_020 to eagah_020. For grade 'c' with isBox true, the
    /// column is boxgac_020. Any other grade, or a null value, gives 0.
    /// </summary>
    private static decimal DangaByGb(SqlConnection cn, string jpcd, string dangb, bool isBox)
    {
        string grade = SS(dangb).ToUpper();
        if (grade.Length != 1 || grade[0] < 'A' || grade[0] > 'H')
        {
            return 0m;
        }
        string col = (isBox ? "boxga" : "eaga") + grade.ToLower() + "_020";
        return cn.ExecuteScalar<decimal?>("SELECT " + col + " FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }) ?? 0m;
    }

    /// <summary>
    /// Edited text is first normalised to the column's number format.
    /// </summary>
    private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
        // Header-row events carry a negative row index and are ignored.
        if (e.RowIndex < 0)
        {
            return;
        }
        DataGridViewRow dataGridViewRow = dgv.Rows[e.RowIndex];
        int columnIndex = e.ColumnIndex;
        // Reformat step. Price and quantity cells are rewritten with thousands separators and at
        // most two decimals. Amount cells go through WonInput, so text such as '1,200' is stored
        // back in the grid's display form.
        if (columnIndex == CIBEA || columnIndex == CSLEA)
        {
            dataGridViewRow.Cells[columnIndex].Value = FmtN2(ColD(dataGridViewRow, columnIndex));
        }
        else if (columnIndex == CBOX || columnIndex == CEA)
        {
            dataGridViewRow.Cells[columnIndex].Value = FmtN(ColD(dataGridViewRow, columnIndex));
        }
        else if (columnIndex == CAMT || columnIndex == CVAT)
        {
            dataGridViewRow.Cells[columnIndex].Value = WonInput.Fmt(WonInput.Parse(dataGridViewRow.Cells[columnIndex].Value));
        }
        // Recalculation step. Editing a quantity or the sale each price recomputes total quantity,
        // supply, vat, total and margin by the same rules as ProSearch, reading the pack count and
        // purchase price from the row. Editing supply or vat only resets the total to their sum
        // and leaves the margin as it was.
        switch (columnIndex)
        {
            case CBOX:
            case CEA:
            case CSLEA:
                {
                    decimal cnt = ColD(dataGridViewRow, CCNT);
                    if (cnt <= 0m)
                    {
                        cnt = 1m;
                    }
                    decimal tot = ColD(dataGridViewRow, CBOX) * cnt + ColD(dataGridViewRow, CEA);
                    decimal hap = QtyRule.Won(tot * ColD(dataGridViewRow, CSLEA));
                    decimal ibHap = QtyRule.Won(tot * ColD(dataGridViewRow, CIBEA));
                    decimal amt;
                    decimal vat;
                    // The tax flag cell decides the supply and vat split exactly as in ProSearch.
                    if (SS(Conversions.ToString(dataGridViewRow.Cells[CVATGB].Value)) == "과세")
                    {
                        amt = QtyRule.Won(hap / 1.1m);
                        vat = hap - amt;
                    }
                    else
                    {
                        amt = hap;
                        vat = 0m;
                    }
                    decimal margin = ((hap != 0m) ? Math.Round((hap - ibHap) / hap * 100m, 2) : 0m);
                    dataGridViewRow.Cells[CTOT].Value = FmtN(tot);
                    dataGridViewRow.Cells[CAMT].Value = WonInput.Fmt(amt);
                    dataGridViewRow.Cells[CVAT].Value = WonInput.Fmt(vat);
                    dataGridViewRow.Cells[CHAP].Value = WonInput.Fmt(hap);
                    dataGridViewRow.Cells[CPRO].Value = FmtN2(margin);
                    break;
                }
            case CAMT:
            case CVAT:
                dataGridViewRow.Cells[CHAP].Value = WonInput.Fmt(WonInput.Parse(dataGridViewRow.Cells[CAMT].Value) + WonInput.Parse(dataGridViewRow.Cells[CVAT].Value));
                break;
        }
    }

    private void DoSave()
    {
        // EndEdit commits a cell that is still being edited. That raises CellEndEdit, so the row's
        // derived cells are current before the count and ProSave read them.
        dgv.EndEdit();
        // An empty grid shows a message instead of saving. Otherwise the save runs only after the
        // user answers Yes.
        if (VisibleRowCount() == 0)
        {
            MessageBox.Show("저장할 명세가 없습니다.", Text);
        }
        else if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            ProSave();
        }
    }

    /// <summary>
    /// Counts every grid row except the new-row placeholder.
    /// </summary>
    private int VisibleRowCount()
    {
        int count = 0;
        foreach (DataGridViewRow row in dgv.Rows)
        {
            if (!row.IsNewRow)
            {
                count++;
            }
        }
        return count;
    }

    private void ProSave()
    {
        // The rebuild and the log use the validated date of the search that loaded the grid.
        string ymd = _searchYmd;
        try
        {
            Cursor = Cursors.WaitCursor;
            int updated = 0;
            int deleted = 0;
            // All statements share one connection and run one after another. An exception in the
            // row loop goes to the outer catch, so the recovery call, the log row and the refresh
            // are skipped for that attempt, while rows already written stay written.
            using (SqlConnection sqlConnection = DbHelper.GetMainConnection())
            {
                foreach (DataGridViewRow row in dgv.Rows)
                {
                    if (row.IsNewRow)
                    {
                        continue;
                    }
                    // The row key (date, customer, slip number, sequence) comes from hidden cells.
                    // Slip and sequence are parsed with Conversion.Val and rounded, so '12' gives
                    // 12 and blank text gives 0.
                    string rowYmd = SS(Conversions.ToString(row.Cells[CYMD].Value));
                    string custcd = SS(Conversions.ToString(row.Cells[CCUST].Value));
                    int junno = (int)Math.Round(Conversion.Val(SS(Conversions.ToString(row.Cells[CJUNNO].Value))));
                    int seq = (int)Math.Round(Conversion.Val(SS(Conversions.ToString(row.Cells[CSEQ].Value))));
                    string jpcd = SS(Conversions.ToString(row.Cells[CJPCD].Value));
                    // Rows without a customer code are skipped and count as neither updated nor
                    // deleted.
                    if (custcd.Length == 0)
                    {
                        continue;
                    }
                    decimal cnt = ColD(row, CCNT);
                    decimal box = ColD(row, CBOX);
                    decimal ea = ColD(row, CEA);
                    decimal ibea = ColD(row, CIBEA);
                    decimal slbox = ColD(row, CSLBOX);
                    decimal slea = ColD(row, CSLEA);
                    string vatgb = SS(Conversions.ToString(row.Cells[CVATGB].Value));
                    // Any flag other than 과세 is treated as 면세 for the purchase split below.
                    if (vatgb != "과세")
                    {
                        vatgb = "면세";
                    }
                    // Sale amounts are read from the supply, tax and total cells, which the search
                    // and CellEndEdit fill from quantities and prices and the user may edit by
                    // hand. Purchase amounts are recomputed using the same rules as the search.
                    decimal tot = box * cnt + ea;
                    decimal hap = WonInput.Parse(row.Cells[CHAP].Value);
                    decimal ibhap = QtyRule.Won(tot * ibea);
                    decimal amt = WonInput.Parse(row.Cells[CAMT].Value);
                    decimal ibamt;
                    decimal ibvat;
                    decimal vat = WonInput.Parse(row.Cells[CVAT].Value);
                    // The purchase amount is split into supply and tax. The stored vat is the
                    // sale-side tax.
                    if (vatgb == "과세")
                    {
                        ibamt = QtyRule.Won(ibhap / 1.1m);
                        ibvat = ibhap - ibamt;
                    }
                    else
                    {
                        ibamt = ibhap;
                        ibvat = 0m;
                    }
                    // A row whose box and loose quantities are both zero is deleted from WJ120.
                    // Any non-zero quantity updates the row with the grid's quantities, prices and
                    // amounts, and stamps the user and the current time.
                    if (box != 0m || ea != 0m)
                    {
                        sqlConnection.Execute("UPDATE WJ120 SET cnt_120=@cnt, boxqty_120=@box, eaqty_120=@ea, slboxga_120=@slbox, sleaga_120=@slea,  amt_120=@amt, vat_120=@vat, hap_120=@hap, ibeaga_120=@ibea, ibamt_120=@ibamt, ibvat_120=@ibvat, ibhap_120=@ibhap,  sys_user=@U, sys_update=CONVERT(varchar(50),GETDATE(),20)  WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J AND seq_120=@Sq", new
                        {
                            cnt = cnt,
                            box = box,
                            ea = ea,
                            slbox = slbox,
                            slea = slea,
                            amt = amt,
                            vat = vat,
                            hap = hap,
                            ibea = ibea,
                            ibamt = ibamt,
                            ibvat = ibvat,
                            ibhap = ibhap,
                            U = AppGlobals.EmpCd,
                            S = AppGlobals.SaupCd,
                            Y = rowYmd,
                            C = custcd,
                            J = junno,
                            Sq = seq
                        });
                        updated++;
                        // The sale each price is recorded as this customer's price for the product
                        // only when it is non-zero. Later searches then pick it up through
                        // ProDangaSearch.
                        if (slea != 0m)
                        {
                            SaveWJ060(sqlConnection, custcd, jpcd, slbox, slea);
                        }
                    }
                    else
                    {
                        sqlConnection.Execute("DELETE FROM WJ120 WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J AND seq_120=@Sq", new
                        {
                            S = AppGlobals.SaupCd,
                            Y = rowYmd,
                            C = custcd,
                            J = junno,
                            Sq = seq
                        });
                        deleted++;
                    }
                }
                // The recovery procedure runs once for the searched day with a 300-second command
                // timeout. A failure is logged but does not fail the save, so the log row, message
                // and refresh still follow.
                try
                {
                    sqlConnection.Execute("EXEC pg_WJ320_recovery @S,@ST,@ED,@U", new
                    {
                        S = AppGlobals.SaupCd,
                        ST = ymd,
                        ED = ymd,
                        U = AppGlobals.EmpCd
                    }, null, 300);
                }
                catch (Exception ex)
                {
                    ErrorLogger.Log("frmDN1209.ProSave.recovery", ex);
                }
                // The log row records the searched date, not the date of each row.
                SaveLog(sqlConnection, ymd);
            }
            lblStatus.Text = $"  저장 완료 — 수정 {updated:#,##0}건 / 삭제 {deleted:#,##0}건";
            MessageBox.Show("저장 되었습니다.", Text);
            // Reloads the grid from the database with the current filters, replacing the edited
            // text with what was stored.
            ProSearch();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1209.ProSave", ex);
            MessageBox.Show("저장 오류: " + ex.Message, Text);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Updates only the each price of an existing WJ060 row for this customer and product. When no
    /// row matched, it inserts a new one carrying both prices. Errors are logged and swallowed, so
    /// one failed price write does not stop the row loop in ProSave.
    /// </summary>
    private static void SaveWJ060(SqlConnection cn, string custcd, string jpcd, decimal boxga, decimal eaga)
    {
        try
        {
            if (cn.Execute("UPDATE WJ060 SET eaga_060=@E WHERE saup_060=@S AND custcd_060=@C AND jpcd_060=@J", new
            {
                E = eaga,
                S = AppGlobals.SaupCd,
                C = custcd,
                J = jpcd
            }) <= 0)
            {
                cn.Execute("INSERT INTO WJ060 (saup_060,custcd_060,jpcd_060,boxga_060,eaga_060,sys_user,sys_insert,sys_update,sys_delete) VALUES (@S,@C,@J,@B,@E,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))", new
                {
                    S = AppGlobals.SaupCd,
                    C = custcd,
                    J = jpcd,
                    B = boxga,
                    E = eaga,
                    U = AppGlobals.EmpCd
                });
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1209.SaveWJ060", ex);
        }
    }

    /// <summary>
    /// Adds one WJ950 row per save, with this program id, a fixed kind text, an empty customer and
    /// slip 0. The user code fills both sacd_950 and sys_user. Any error is ignored.
    /// </summary>
    private static void SaveLog(SqlConnection cn, string ymd)
    {
        try
        {
            cn.Execute("INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950,sys_user,sys_insert,sys_update,sys_delete) VALUES (@SAUP,@Y,@U,'frmDN1209','매출명세수정','',0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))", new
            {
                SAUP = AppGlobals.SaupCd,
                Y = ymd,
                U = AppGlobals.EmpCd
            });
        }
        catch
        {
        }
    }

    /// <summary>
    /// Reads a grid cell as a number through ParseN.
    /// </summary>
    private static decimal ColD(DataGridViewRow row, int idx)
    {
        return ParseN(row.Cells[idx].Value);
    }

    /// <summary>
    /// Null and DBNull give 0. Thousands separators are removed before parsing with the current
    /// culture, so '1,234.5' gives 1234.5. Blank cells, which FmtN produces for zero, and any
    /// unparsable text also give 0.
    /// </summary>
    private static decimal ParseN(object v)
    {
        if (v == null || v == DBNull.Value)
        {
            return 0m;
        }
        if (decimal.TryParse(v.ToString().Replace(",", "").Trim(), out var result))
        {
            return result;
        }
        return 0m;
    }

    /// <summary>
    /// Turns null into empty text and trims it, so callers can compare values and test Length
    /// without null checks.
    /// </summary>
    private static string SS(string s)
    {
        return (s ?? "").Trim();
    }

    /// <summary>
    /// Zero becomes an empty string, so zero cells display blank. Other values get thousands
    /// separators and at most two decimals, so 1234.567 shows as 1,234.57.
    /// </summary>
    private static string FmtN(decimal v)
    {
        if (v == 0m)
        {
            return "";
        }
        return v.ToString("#,##0.##");
    }

    /// <summary>
    /// A null value is formatted like zero, giving an empty string.
    /// </summary>
    private static string FmtN(decimal? v)
    {
        return FmtN(v ?? 0m);
    }

    /// <summary>
    /// Uses the same format as FmtN and is applied to prices and the margin percentage.
    /// </summary>
    private static string FmtN2(decimal v)
    {
        if (v == 0m)
        {
            return "";
        }
        return v.ToString("#,##0.##");
    }

    /// <summary>
    /// Writes the form's position and size as DWORD values under the current user's key, creating
    /// the key if needed. Any registry error is ignored.
    /// </summary>
    private void SaveSettings()
    {
        try
        {
            using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmDN1209");
            if (registryKey != null)
            {
                registryKey.SetValue("FORM_LEFT", base.Left, RegistryValueKind.DWord);
                registryKey.SetValue("FORM_TOP", base.Top, RegistryValueKind.DWord);
                registryKey.SetValue("FORM_WIDTH", base.Width, RegistryValueKind.DWord);
                registryKey.SetValue("FORM_HEIGHT", base.Height, RegistryValueKind.DWord);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Applies the stored bounds when the key exists, using 30, 30, 1480 and 740 for missing
    /// values. Width and height never fall below MinimumSize, which InitializeComponent_Impl sets
    /// to 1200 by 620. Without the key, the size set in InitializeComponent_Impl stays.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmDN1209");
            if (registryKey != null)
            {
                SetBounds(Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 30)), Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 30)), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1480)), base.MinimumSize.Width), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 740)), base.MinimumSize.Height));
            }
        }
        catch
        {
        }
    }

    private void InitializeComponent_Impl()
    {
        // Assigning through the properties rather than the fields runs their setters, which attach
        // the click, key and cell-edit handlers.
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnSave = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        txtDD = new TextBox();
        cboBuse = new ComboBox();
        txtCustNm = new TextBox();
        txtCustCd = new TextBox();
        btnPickCust = new Button();
        txtJpNm = new TextBox();
        txtJpCd = new TextBox();
        btnPickJp = new Button();
        cboOrGb = new ComboBox();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        SuspendLayout();
        Text = "매출명세 수정(부서)";
        Tag = "FRMDN1209";
        BackColor = Color.FromArgb(240, 242, 248);
        base.AutoScaleMode = AutoScaleMode.None;
        base.MinimumSize = new Size(1200, 620);
        base.KeyPreview = true;
        base.Size = new Size(1480, 740);
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[4] { btnSearch, btnSave, new ToolStripSeparator(), btnClose });
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = Color.FromArgb(228, 232, 242);
        // The search panel is laid out by hand. Each header label sits at y 1 above its inputs at
        // y 23, and x offsets place the groups side by side.
        AddHdr(pnlSearch, "매출일", 2, 1, 150);
        // StyleNum and StyleTb take x, then width, then y. The centre alignment set below
        // overrides StyleNum's right alignment.
        StyleNum(txtYY, 2, 46, 23);
        StyleNum(txtMM, 48, 34, 23);
        StyleNum(txtDD, 82, 34, 23);
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        txtDD.TextAlign = HorizontalAlignment.Center;
        Button btnCal = new Button();
        btnCal.SetBounds(124, 23, 34, 24);
        btnCal.Text = "📅";
        btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.BackColor = Color.FromArgb(60, 80, 120);
        btnCal.ForeColor = Color.White;
        btnCal.Font = new Font("Segoe UI Symbol", 10f);
        btnCal.Cursor = Cursors.Hand;
        btnCal.TabStop = false;
        btnCal.FlatAppearance.BorderSize = 0;
        // The calendar button is local to this method. Its handler passes the three date boxes to
        // the shared date picker.
        btnCal.Click += delegate
        {
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        };
        AddHdr(pnlSearch, "영업부서", 154, 1, 140);
        StyleCbo(cboBuse, 154, 140, 23);
        AddHdr(pnlSearch, "매출처", 294, 1, 224);
        StyleTb(txtCustNm, 294, 130, 23);
        txtCustNm.ImeMode = ImeMode.Hangul;
        StyleTb(txtCustCd, 424, 64, 23);
        // Code boxes are read-only and skipped by Tab. Only the lookups in PickCust and PickJp
        // fill them.
        txtCustCd.ReadOnly = true;
        txtCustCd.BackColor = Color.FromArgb(245, 247, 252);
        txtCustCd.TabStop = false;
        StylePick(btnPickCust, 488, 23);
        AddHdr(pnlSearch, "상품", 518, 1, 230);
        StyleTb(txtJpNm, 518, 120, 23);
        txtJpNm.ImeMode = ImeMode.Hangul;
        StyleTb(txtJpCd, 638, 80, 23);
        txtJpCd.ReadOnly = true;
        txtJpCd.BackColor = Color.FromArgb(245, 247, 252);
        txtJpCd.TabStop = false;
        StylePick(btnPickJp, 718, 23);
        AddHdr(pnlSearch, "주문구분", 748, 1, 120);
        StyleCbo(cboOrGb, 748, 120, 23);
        pnlSearch.Controls.AddRange(new Control[12] { txtYY, txtMM, txtDD, btnCal, cboBuse, txtCustNm, txtCustCd, btnPickCust, txtJpNm, txtJpCd, btnPickJp, cboOrGb });
        ConfigGrid(dgv, 26);
        dgv.Dock = DockStyle.Fill;
        // Columns must be added in the order of the C* index constants, because every grid access
        // uses those numbers.
        dgv.Columns.Add(NewCol("매출일", 80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호", 150, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("전표", 50, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("순번", 45, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("품번", 85, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 180, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위", 46, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("구분", 50, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("입수", 46, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("박스수", 56, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개수", 56, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("총수량", 60, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매입단가", 78, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출박스가", 76, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출낱개가", 78, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("이익율", 56, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가", 90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세", 80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("금액", 95, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("과세", 46, ContentAlignment.MiddleCenter));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        ApplyGridGroupHeader();
        // The group header is applied now and again after the form is first shown. The second call
        // is queued with BeginInvoke, so it runs once the Shown processing has finished.
        base.Shown += delegate
        {
            BeginInvoke(new Action(ApplyGridGroupHeader));
        };
        // Every column starts read-only and unsortable. With sorting off, rows keep the order of
        // the search query.
        foreach (DataGridViewColumn column in dgv.Columns)
        {
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.ReadOnly = true;
        }
        // Key columns and the sale box price column are hidden but keep the values that ProSave
        // reads.
        foreach (int col in new int[5] { CYMD, CCUST, CJUNNO, CSEQ, CSLBOX })
        {
            dgv.Columns[col].Visible = false;
        }
        // Only quantities, purchase and sale each prices, supply and vat are editable, and a white
        // background marks them.
        foreach (int col in new int[6] { CBOX, CEA, CIBEA, CSLEA, CAMT, CVAT })
        {
            dgv.Columns[col].ReadOnly = false;
            dgv.Columns[col].DefaultCellStyle.BackColor = Color.White;
        }
        // WonInput is attached to the supply and vat columns, the same two whose edits CellEndEdit
        // parses with WonInput.Parse.
        WonInput.AttachGrid(dgv, new int[2] { CAMT, CVAT });
        dgv.Columns[CPRO].DefaultCellStyle.ForeColor = Color.FromArgb(0, 90, 30);
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);
        // The Fill grid is added first, so the panel and the two strips added after it claim their
        // edges before the grid takes the remaining space.
        base.Controls.Add(dgv);
        base.Controls.Add(pnlSearch);
        base.Controls.Add(tsMain);
        base.Controls.Add(stBar);
        DateInputFormatter.Attach(txtYY, txtMM, txtDD);
        ResumeLayout(performLayout: false);
        PerformLayout();
    }

    private void AddLbl(Control parent, string text, int x, int y)
    {
        Label label = new Label();
        label.Text = text;
        label.Font = _lblFont;
        label.AutoSize = false;
        label.ForeColor = Color.FromArgb(50, 60, 80);
        label.TextAlign = ContentAlignment.MiddleLeft;
        label.BackColor = Color.FromArgb(214, 219, 227);
        label.BorderStyle = BorderStyle.FixedSingle;
        label.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(label);
    }

    /// <summary>
    /// Adds a header label of fixed height 22 at the given position. Its width is supplied by the
    /// caller, matching the inputs it heads.
    /// </summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        Label label = new Label();
        label.Text = text;
        label.Font = _lblFont;
        label.AutoSize = false;
        label.ForeColor = Color.FromArgb(50, 60, 80);
        label.TextAlign = ContentAlignment.MiddleLeft;
        label.BackColor = Color.FromArgb(214, 219, 227);
        label.BorderStyle = BorderStyle.FixedSingle;
        label.SetBounds(x, y, w, 22);
        parent.Controls.Add(label);
    }

    /// <summary>
    /// Sets the bounds with a fixed height of 24, the shared bold font and a single border.
    /// </summary>
    private static void StyleTb(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        StyleTb(tb, x, w, y);
        tb.TextAlign = HorizontalAlignment.Right;
    }

    /// <summary>
    /// DropDownList lets the user pick only listed items, so cboBuse.Text is always a loaded entry
    /// or empty, which is the form BuseCode expects.
    /// </summary>
    private static void StyleCbo(ComboBox cbo, int x, int w, int y)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private static void StylePick(Button b, int x, int y)
    {
        b.SetBounds(x, y, 30, 24);
        b.Text = "…";
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.TabStop = false;
    }

    /// <summary>
    /// Maps header text to column index, keeping the first column when a header repeats, then
    /// defines groups by header text. A group is added only if every named header exists. Here the
    /// 수량 group spans 박스수, 낱개수 and 총수량 (indices 11 to 13), with sub-labels 박스, 낱개 and 총수량.
    /// GridGroupHeader.Attach is called only when at least one group was built, and errors are
    /// logged.
    /// </summary>
    private void ApplyGridGroupHeader()
    {
        try
        {
            Dictionary<string, int> idx = new Dictionary<string, int>();
            foreach (DataGridViewColumn column in dgv.Columns)
            {
                string key = (column.HeaderText ?? "").Trim();
                if (!idx.ContainsKey(key))
                {
                    idx[key] = column.Index;
                }
            }
            var groups = new List<(string Title, int[] Cols)>();
            var subs = new Dictionary<int, string>();
            G("수량", new[]
            {
                ("박스수", "박스"),
                ("낱개수", "낱개"),
                ("총수량", "총수량")
            });
            if (groups.Count > 0)
            {
                GridGroupHeader.Attach(dgv, groups, subs);
            }
            // The return ends the method before the local function G that follows it.
            return;
            void G(string title, (string head, string sub)[] cols)
            {
                int[] groupIdx = new int[cols.Length];
                for (int i = 0; i < cols.Length; i++)
                {
                    // A single missing header abandons the whole group before anything is added to
                    // groups or subs.
                    if (!idx.TryGetValue(cols[i].head, out groupIdx[i]))
                    {
                        return;
                    }
                }
                groups.Add((title, groupIdx));
                for (int j = 0; j < cols.Length; j++)
                {
                    subs[groupIdx[j]] = cols[j].sub;
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1209.ApplyGridGroupHeader", ex);
        }
    }

    /// <summary>
    /// User row adding and deleting are off, so the grid only ever holds rows from ProSearch. The
    /// grid itself stays editable, and the column ReadOnly flags decide which cells accept input.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.CellSelect;
        g.MultiSelect = false;
        g.ReadOnly = false;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        DataGridViewCellStyle columnHeadersDefaultCellStyle = g.ColumnHeadersDefaultCellStyle;
        columnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
        columnHeadersDefaultCellStyle.ForeColor = Color.White;
        columnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        columnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Maps the label-style alignment to the grid's. Anything other than middle-center or
        // middle-right becomes middle-left.
        DataGridViewContentAlignment alignment = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft,
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = alignment,
                ForeColor = Color.Black
            }
        };
    }

    /// <summary>
    /// Gives each tool-strip button a fixed size of 104 by 32, with the icon on the left, the text
    /// on the right and its own background colour.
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
        b.Padding = new Padding(4, 0, 6, 0);
    }

    /// <summary>
    /// Draws one white letter centred on a blank 20 by 20 ARGB bitmap to serve as a button icon.
    /// The caller owns the returned bitmap.
    /// </summary>
    private static Image Ic(string letter)
    {
        Bitmap bitmap = new Bitmap(20, 20);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using Font prototype = new Font("굴림", 10f, FontStyle.Bold);
            using StringFormat format = new StringFormat
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
            graphics.DrawString(letter, prototype, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), format);
        }
        return bitmap;
    }

    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        // Releases the designer component container when disposing, then always runs the base
        // disposal in finally.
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

    [DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    private ToolStrip tsMain
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _tsMain;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _tsMain = value;
        }
    }

    /// <summary>
    /// The setter moves the Click handler from the old button to the new one, so replacing the
    /// control never leaves the handler on both. The other event-bearing properties below follow
    /// the same pattern.
    /// </summary>
    private ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnSearch;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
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

    private ToolStripButton btnSave
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnSave;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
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

    private ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnClose;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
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

    private TextBox txtYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtYY;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _txtYY = value;
        }
    }

    private TextBox txtMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtMM;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _txtMM = value;
        }
    }

    private TextBox txtDD
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtDD;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _txtDD = value;
        }
    }

    private ComboBox cboBuse
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboBuse;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboBuse = value;
        }
    }

    private TextBox txtCustNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtCustNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown -= txtCustNm_KeyDown;
            }
            _txtCustNm = value;
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown += txtCustNm_KeyDown;
            }
        }
    }

    private TextBox txtCustCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtCustCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _txtCustCd = value;
        }
    }

    private Button btnPickCust
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnPickCust;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickCust != null)
            {
                _btnPickCust.Click -= btnPickCust_Click;
            }
            _btnPickCust = value;
            if (_btnPickCust != null)
            {
                _btnPickCust.Click += btnPickCust_Click;
            }
        }
    }

    private TextBox txtJpNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtJpNm;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtJpNm != null)
            {
                _txtJpNm.KeyDown -= txtJpNm_KeyDown;
            }
            _txtJpNm = value;
            if (_txtJpNm != null)
            {
                _txtJpNm.KeyDown += txtJpNm_KeyDown;
            }
        }
    }

    private TextBox txtJpCd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtJpCd;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _txtJpCd = value;
        }
    }

    private Button btnPickJp
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnPickJp;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickJp != null)
            {
                _btnPickJp.Click -= btnPickJp_Click;
            }
            _btnPickJp = value;
            if (_btnPickJp != null)
            {
                _btnPickJp.Click += btnPickJp_Click;
            }
        }
    }

    private ComboBox cboOrGb
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _cboOrGb;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _cboOrGb = value;
        }
    }

    /// <summary>
    /// Replacing the grid moves the CellEndEdit handler to the new instance, which is how the row
    /// recalculation is wired.
    /// </summary>
    private DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _dgv;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_dgv != null)
            {
                _dgv.CellEndEdit -= dgv_CellEndEdit;
            }
            _dgv = value;
            if (_dgv != null)
            {
                _dgv.CellEndEdit += dgv_CellEndEdit;
            }
        }
    }

    /// <summary>
    /// Row shape for the search query. Property names match the column aliases, and the nullable
    /// numbers let database NULLs map cleanly; ProSearch then turns them into 0, or into 1 for the
    /// pack count.
    /// </summary>
    private class EditRow
    {
        public string ymd { get; set; }

        public string custcd { get; set; }

        public string sangho { get; set; }

        public int? junno { get; set; }

        public int? seq { get; set; }

        public string jpcd { get; set; }

        public string jpnm { get; set; }

        public string unit { get; set; }

        public string danwi { get; set; }

        public string gubun { get; set; }

        public decimal? cnt { get; set; }

        public decimal? boxqty { get; set; }

        public decimal? eaqty { get; set; }

        public string vatgb { get; set; }
    }

    /// <summary>
    /// Paints the tool strip with the DarkColors table.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer()
            : base(new DarkColors())
        {
        }
    }

    /// <summary>
    /// Sets the begin, middle and end gradient stops and the border to one colour, so the tool
    /// strip renders as a flat band that matches its BackColor.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);

        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);

        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);

        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

}
