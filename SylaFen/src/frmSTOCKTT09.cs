/*
 * Shows a supplier-by-supplier stock sufficiency list: the search panel's combos and text boxes
 * become a StockQuery, rows come from the API client when a session is logged in or from a local
 * StockService otherwise, and each row is written into the grid. Quantity columns can be split
 * into box and loose-unit columns, depending on a setting read once when the grid is built. Combo
 * lists are loaded from the WJ tables on Load, and the three sort combos cascade under a shared
 * _loadingSort guard. Picked supplier and product codes sit in separate code boxes that are
 * cleared whenever their name box is edited. Window bounds persist in a current-user registry key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>매입처적정재고 조회 화면.</summary>
[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public class frmSTOCKTT09 : Form
{
    /// <summary>
    /// Key under HKEY_CURRENT_USER that SaveSettings writes and RestoreSettings reads; it holds the
    /// four FORM_* bound values.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSTOCKTT09";

    /// <summary>
    /// _formShown stays false until the Shown event, so resize saves and radio-button searches
    /// raised during construction and Load are skipped. _loadingSort is raised while combo lists
    /// are rebuilt, so the cascading SelectedIndexChanged handlers neither re-enter nor query
    /// against a half-filled list.
    /// </summary>
    private bool _formShown, _loadingSort;

    public frmSTOCKTT09()
    {
        InitializeComponent();
        // InitializeComponent is empty; this call builds every control, and assigning each one
        // through its property is what attaches its event handlers. It must therefore run before
        // the form-level Load, Shown, FormClosed and Resize handlers can usefully fire.
        InitializeComponent_Impl();
        base.Load += Form_Load;
        base.Shown += Form_Shown;
        base.FormClosed += Form_FormClosed;
        base.Resize += Form_Resize;
    }

    private void Form_Load(object sender, EventArgs e)
    {
        // The order matters: bounds are restored before the form is displayed, the combos are
        // filled (which also resets the sort cascade), and then the date boxes get their defaults.
        // No search runs automatically.
        RestoreSettings();
        LoadCombos();
        InitDateInputs();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        // From here on, Form_Resize saves bounds and a radio-button toggle runs a search.
        _formShown = true;
        txtStYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Bounds of a minimized window are not its normal size, so they are not written. The menu
        // tab keyed by the same text as Tag is removed only when the MDI parent is a frmMain;
        // otherwise the null-conditional call does nothing.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSTOCKTT09");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Every resize after first display writes the bounds again, so the registry holds the
        // latest non-minimized size. The SetBounds call in RestoreSettings runs during Load,
        // before _formShown is set, so it does not trigger a save.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // These keys are handled at form level before the focused control sees them, so F6, F9,
        // F10, F12 and Escape work even while typing in a text box. Returning true consumes the
        // key, and any other key falls through to normal processing.
        switch (keyData)
        {
            case Keys.F6:
                ProSearch();
                return true;
            case Keys.F9:
                // Print and Excel export take the grid rows from the last search, together with
                // BuildCond's summary of the filters currently on screen.
                GridReportHelper.PrintGrid(this, dgv, Text, BuildCond());
                return true;
            case Keys.F10:
                GridReportHelper.ExcelExport(this, dgv, Text, BuildCond(), "");
                return true;
            case Keys.F12:
                AppGlobals.ShowPrinterSetupDialog(this);
                return true;
            case Keys.Escape:
                Close();
                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void InitDateInputs()
    {
        // Start defaults to day 01 of the current month. End uses the same year and month with the
        // literal day text 31 for every month. ProSearch joins these texts into yyyyMMdd strings
        // without converting them to a date.
        var now = DateTime.Now;
        txtStYY.Text = now.ToString("yyyy");
        txtStMM.Text = now.ToString("MM");
        txtStDD.Text = "01";
        txtEdYY.Text = now.ToString("yyyy");
        txtEdMM.Text = now.ToString("MM");
        txtEdDD.Text = "31";
    }

    private void btnCalSt_Click(object sender, EventArgs e)
        => SaleReportHelper.ShowDatePicker(btnCalSt, txtStYY, txtStMM, txtStDD);

    private void btnCalEd_Click(object sender, EventArgs e)
        => SaleReportHelper.ShowDatePicker(btnCalEd, txtEdYY, txtEdMM, txtEdDD);

    // ------------------------------------------------------------
    //  콤보 로딩
    // ------------------------------------------------------------
    private void LoadCombos()
    {
        // The guard is raised before Items.Clear, because clearing cboSort1 and cboSort2 changes
        // their selection and would otherwise run the cascade handlers against empty lists.
        _loadingSort = true;
        // Each combo starts with a placeholder: "전체" for the center and an empty item for the
        // rest. CodeOf turns both into an empty code.
        cboCenterCd.Items.Clear(); cboCenterCd.Items.Add("전체");
        cboLot.Items.Clear(); cboLot.Items.Add("");
        cboSaNm.Items.Clear(); cboSaNm.Items.Add("");
        cboType.Items.Clear(); cboType.Items.Add("");
        cboOrGb.Items.Clear(); cboOrGb.Items.Add("");
        cboSort1.Items.Clear(); cboSort1.Items.Add("");
        cboSort2.Items.Clear(); cboSort2.Items.Add("");
        cboSort3.Items.Clear(); cboSort3.Items.Add("");
        try
        {
            // One connection serves all six lookups and is disposed at the end of the try block.
            // Items are stored as "code name", so CodeOf can later take the text before the first
            // space.
            using var c = DbHelper.GetMainConnection();
            foreach (var r in c.Query<(string Code, string Name)>(
                         "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010", new { S = AppGlobals.SaupCd }))
                cboCenterCd.Items.Add((r.Code + " " + r.Name).Trim());
            foreach (var r in c.Query<(string Code, string Name)>(
                         "SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='L' ORDER BY name_010"))
                cboLot.Items.Add((r.Code + " " + r.Name).Trim());
            // Staff list: only codes whose first character is 0 to 6 and whose gubun_050 is not
            // '퇴사', for the current SaupCd, sorted by name.
            foreach (var r in c.Query<(string Code, string Name)>(
                         "SELECT sacd_050, sanm_050 FROM WJ050 WHERE saup_050=@S  AND SUBSTRING(sacd_050,1,1) IN ('0','1','2','3','4','5','6') AND gubun_050 <> '퇴사' ORDER BY sanm_050", new { S = AppGlobals.SaupCd }))
                cboSaNm.Items.Add((r.Code + " " + r.Name).Trim());
            foreach (var r in c.Query<(string Code, string Name)>(
                         "SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='T' ORDER BY name_010"))
                cboType.Items.Add((r.Code + " " + r.Name).Trim());
            // The order-type list holds names only. It is grouped so that a repeated name appears
            // once, and ordered by each name's smallest code. ProSearch sends this text itself,
            // not a code.
            foreach (var n in c.Query<string>(
                         "SELECT name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010)"))
                cboOrGb.Items.Add((n ?? "").Trim());
            foreach (var r in c.Query<(string Code, string Name)>(
                         "SELECT code_021, name_021 FROM WJ021 ORDER BY name_021 ASC"))
                cboSort1.Items.Add((r.Code + " " + r.Name).Trim());
        }
        catch (Exception ex)
        {
            // A failed lookup is only logged. The placeholders added above still exist, so the
            // SelectedIndex = 0 calls below stay in range.
            ErrorLogger.Log("frmSTOCKTT09.LoadCombos", ex);
        }
        finally
        {
            _loadingSort = false;
        }
        // These run after the guard is lowered. Moving cboSort1 from no selection to index 0 fires
        // cboSort1_SelectedIndexChanged, which rebuilds cboSort2 and cboSort3 with only their
        // placeholder; the empty code means no query runs. The count test for cboCenterCd is
        // always true, because "전체" was added first.
        if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
        cboLot.SelectedIndex = 0;
        cboSaNm.SelectedIndex = 0;
        cboType.SelectedIndex = 0;
        cboOrGb.SelectedIndex = 0;
        cboSort1.SelectedIndex = 0;
        cboSort2.SelectedIndex = 0;
        cboSort3.SelectedIndex = 0;
    }

    private static string CodeOf(ComboBox cbo)
    {
        // Example: "0101 Main" gives "0101"; "전체" and blank give ""; text with no space, such as
        // "A1", is returned whole. Because the text is trimmed first, any space found is past
        // index 0.
        string t = (cbo.Text ?? "").Trim();
        if (t == "전체") return "";
        if (t.Length == 0) return "";
        int sp = t.IndexOf(' ');
        return sp > 0 ? t.Substring(0, sp) : t;
    }

    private void cboSort1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Picking a major class rebuilds the middle-class list from WJ022 for the current SaupCd
        // and that major code, and resets the minor list to its placeholder. The guard blocks
        // re-entry and also stops cboSort2's handler when cboSort2 is cleared and reselected here.
        if (_loadingSort) return;
        _loadingSort = true;
        try
        {
            cboSort2.Items.Clear(); cboSort2.Items.Add("");
            cboSort3.Items.Clear(); cboSort3.Items.Add("");
            string s = CodeOf(cboSort1);
            // When the placeholder is selected the code is empty, so only the placeholders remain
            // and no query runs.
            if (s.Length > 0)
            {
                using var c = DbHelper.GetMainConnection();
                foreach (var r in c.Query<(string Code, string Name)>(
                             "SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@SP AND sort_022=@S ORDER BY name_022 ASC", new { SP = AppGlobals.SaupCd, S = s }))
                    cboSort2.Items.Add((r.Code + " " + r.Name).Trim());
            }
            // Both lower levels return to their placeholder, so the middle and minor filters never
            // refer to a different major class.
            cboSort2.SelectedIndex = 0;
            cboSort3.SelectedIndex = 0;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCKTT09.cboSort1", ex);
        }
        finally
        {
            // Restoring the guard in finally keeps later selections cascading even after a failed
            // query.
            _loadingSort = false;
        }
    }

    private void cboSort2_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_loadingSort) return;
        _loadingSort = true;
        try
        {
            // The minor list from WJ023 needs both the major and middle codes; if either is empty,
            // only the placeholder remains. It is ordered by code, unlike the name order of the
            // other two levels.
            cboSort3.Items.Clear(); cboSort3.Items.Add("");
            string s1 = CodeOf(cboSort1);
            string s2 = CodeOf(cboSort2);
            if (s1.Length > 0 && s2.Length > 0)
            {
                using var c = DbHelper.GetMainConnection();
                foreach (var r in c.Query<(string Code, string Name)>(
                             "SELECT code_023, name_023 FROM WJ023 WHERE saup_023=@S AND sort1_023=@S1 AND sort2_023=@S2 ORDER BY code_023 ASC",
                             new { S = AppGlobals.SaupCd, S1 = s1, S2 = s2 }))
                    cboSort3.Items.Add((r.Code + " " + r.Name).Trim());
            }
            cboSort3.SelectedIndex = 0;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCKTT09.cboSort2", ex);
        }
        finally
        {
            _loadingSort = false;
        }
    }

    // ------------------------------------------------------------
    //  거래처 / 품번 검색 핸들러
    // ------------------------------------------------------------
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter and F1 both start the supplier lookup. SuppressKeyPress keeps the key from
        // reaching the text box.
        if (e.KeyCode == Keys.Return)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
        }

        if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoCustSearch();
        }
    }


    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // Changing the name also clears the hidden code, so a stale supplier code is not sent with
        // the next search.
        txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

    private void DoCustSearch()
    {
        // A blank supplier name runs the stock search with no supplier code instead of opening the
        // lookup.
        string q = (txtCustNm.Text ?? "").Trim();
        if (q.Length == 0)
        {
            ProSearch();
            return;
        }
        try
        {
            var hit = CustSearchHelper.Search(q, "매입처", "", this);
            // A null hit leaves both boxes as they were.
            if (hit == null) return;
            // The name is written before the code. When the name changes, txtCustNm_TextChanged
            // clears txtCustCd, so swapping these two lines would leave the code empty. Focus then
            // moves to the product name; no search runs here.
            txtCustNm.Text = hit.Sangho;
            txtCustCd.Text = hit.CustCd;
            txtStJpNm.Focus();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCKTT09.DoCustSearch", ex);
        }
    }

    private void txtStJpNm_KeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Return:
                e.SuppressKeyPress = true;
                DoJpSearchSt();
                break;
            case Keys.F1:
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoJpSearchSt();
                break;
        }
    }


    private void txtStJpNm_TextChanged(object sender, EventArgs e)
    {
        // Same rule as the supplier box: any edit of the product name drops the previously picked
        // product code, so ProSearch cannot filter by a code that no longer matches the visible
        // name.
        txtStJpCd.Text = "";
    }

    private void DoJpSearchSt()
    {
        // A blank product name searches with no product filter.
        string q = (txtStJpNm.Text ?? "").Trim();
        if (q.Length == 0)
        {
            ProSearch();
            return;
        }
        try
        {
            var hit = JepumSearchHelper.SearchAll(q, this);
            // With no hit, the code is cleared and the typed text is selected, so the user can
            // retype at once.
            if (hit == null)
            {
                txtStJpCd.Text = "";
                txtStJpNm.Focus();
                txtStJpNm.SelectAll();
                return;
            }
            // Name before code for the same TextChanged reason as in DoCustSearch. Unlike the
            // supplier lookup, a product hit runs the search immediately.
            txtStJpNm.Text = hit.JpNm;
            txtStJpCd.Text = hit.JpCd;
            ProSearch();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCKTT09.DoJpSearchSt", ex);
        }
    }

    // ------------------------------------------------------------
    //  Enter 키 = 칸 이동
    // ------------------------------------------------------------
    private void stYmd_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter walks start year, month and day, then end year; each target's text is selected so
        // typing replaces it. The sender is fixed for the call, so exactly one branch runs.
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        if (sender == txtStYY) { txtStMM.Focus(); txtStMM.SelectAll(); }
        if (sender == txtStMM) { txtStDD.Focus(); txtStDD.SelectAll(); }
        if (sender == txtStDD) { txtEdYY.Focus(); txtEdYY.SelectAll(); }
    }

    private void edYmd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        if (sender == txtEdYY) { txtEdMM.Focus(); txtEdMM.SelectAll(); }
        if (sender == txtEdMM) { txtEdDD.Focus(); txtEdDD.SelectAll(); }
        // The end day hands focus to the center combo, whose own Enter handler moves on to the
        // supplier name.
        if (sender == txtEdDD) { cboCenterCd.Focus(); }
    }

    /// <summary>텍스트박스 포커스 시 전체선택.</summary>
    private void txt_Enter(object sender, EventArgs e)
    {
        // SelectAll is posted with BeginInvoke so it runs after the focus change has finished.
        // When focus arrives by mouse click, a direct call here could be undone by the click
        // placing the caret.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void cboCenterCd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        txtCustNm.Focus();
    }

    private void cbo_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        // The location, staff, storage-type and order-type combos share this handler; Enter in any
        // of them runs the search.
        ProSearch();
    }

    private void opt_CheckedChanged(object sender, EventArgs e)
    {
        // Both radio buttons share this handler, and a toggle raises CheckedChanged on both, one
        // unchecking and one checking. Only the newly checked one passes the test, so one search
        // runs per toggle. The _formShown check skips the event raised when
        // InitializeComponent_Impl sets optShortage.Checked, before the combos are loaded.
        if (!_formShown) return;
        if (sender is RadioButton rb && rb.Checked) ProSearch();
    }

    // ------------------------------------------------------------
    //  조회 (매입처적정재고)
    // ------------------------------------------------------------
    private void ProSearch()
    {
        // Each part is trimmed and left-padded: month "3" and day "1" become "03" and "01". The
        // whole text is then padded to 8, so a short year "24" gives "240301" and then "00240301".
        string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // A blank name box clears its code box, so a leftover code cannot filter the search while
        // no name is shown.
        if (txtStJpNm.Text.Trim().Length == 0) txtStJpCd.Text = "";
        if (txtCustNm.Text.Trim().Length == 0) txtCustCd.Text = "";

        string center = CodeOf(cboCenterCd);
        string lot = CodeOf(cboLot);
        string sacd = CodeOf(cboSaNm);
        string type = CodeOf(cboType);
        // Order type goes as its full text, because that combo holds names only.
        string orgb = (cboOrGb.Text ?? "").Trim();
        string s1 = CodeOf(cboSort1);
        string s2 = CodeOf(cboSort2);
        string s3 = CodeOf(cboSort3);
        string custCd = txtCustCd.Text.Trim();
        string stJp = txtStJpCd.Text.Trim();
        // Start and end product codes are the same single picked code, or both empty. The start
        // name bound is always empty. The end name bound always ends up as the fixed text assigned
        // two lines below, because edJpNm starts empty.
        string edJp = stJp;
        string stJpNm = "";
        string edJpNm = "";
        if (edJpNm.Length == 0) edJpNm = "희희희희";
        // A checked optShortage selects one StockSearchMode value and optAll the other. The status
        // line and BuildCond show the same flag as "과부족" or "전체".
        bool chkF = optShortage.Checked;

        try
        {
            // The grid is cleared before fetching, so a failed fetch leaves it empty. The finally
            // block always resumes layout and restores the cursor.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            int rowCount = 0;
            decimal totAmt = 0m;

            var q = new StockQuery
            {
                Saup = AppGlobals.SaupCd, PeriodStartYmd = stYmd, AsOfYmd = edYmd,
                Center = center, StartJpCd = stJp, EndJpCd = edJp,
                StartJpNm = stJpNm, EndJpNm = edJpNm, CustCd = custCd,
                Sacd = sacd, Sort1 = s1, Sort2 = s2, Sort3 = s3,
                Lot = lot, TypeCd = type, Orgb = orgb,
                Mode = chkF ? StockSearchMode.응용모드 : StockSearchMode.본사모드
            };
            // Logged-in sessions fetch through the API client singleton, waiting on the async call
            // with GetAwaiter().GetResult() on the UI thread. Otherwise a StockService over a
            // StockRepository on the WinForms connection provider answers the same query. Both
            // paths give ProcurementStockRow lists that are handled the same way below.
            IReadOnlyList<ProcurementStockRow> rows = global::SylaFen.QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetProcurementStockAsync(q).GetAwaiter().GetResult().Rows
                : new StockService(new StockRepository(WinFormsDbConnectionProvider.Instance)).GetProcurement(q).Rows;

            foreach (var x in rows)
            {
                // A missing units-per-box count, or one at or below zero, becomes 1. The 입수 column
                // then never shows 0 or less, and SplitQty puts the whole quantity in the loose
                // column.
                decimal cnt = x.cnt ?? 0m;
                if (cnt <= 0m) cnt = 1m;
                decimal amt = x.amt ?? 0m;
                // The two phone numbers are joined with "/" and then stripped of edge slashes: "A"
                // and "B" give "A/B", "A" and blank give "A", and two blanks give "".
                string tel = ((x.telno1 ?? "").Trim() + "/" + (x.telno2 ?? "").Trim()).Trim('/');

                // Fifteen values fill the base columns 0 to 14. Positions 9 to 12 are blank
                // placeholders that PutQty overwrites. The added box and loose columns, index 15
                // onward, start empty until PutQty fills them.
                int ri = dgv.Rows.Add(
                    (x.lotnm ?? "").Trim(), (x.custcd ?? "").Trim(), (x.sangho ?? "").Trim(), tel,
                    (x.jpcd ?? "").Trim(), (x.jpnm ?? "").Trim(),
                    (x.unit ?? "").Trim(), (x.danwi ?? "").Trim(), FmtN(cnt),
                    "", "", "", "", (x.eaga ?? 0m).ToString("#,##0.##"), amt.ToString("#,##0.##"));
                // Sales quantity, current stock, confirmed order and surplus/shortage go to
                // columns 9 to 12. Each call also fills that column's box and loose pair when
                // SetupBoxEaColumns created one.
                PutQty(dgv.Rows[ri], 9, x.sale ?? 0m, cnt);
                PutQty(dgv.Rows[ri], 10, x.eahun ?? 0m, cnt);
                PutQty(dgv.Rows[ri], 11, x.orqty ?? 0m, cnt);
                PutQty(dgv.Rows[ri], 12, x.bu ?? 0m, cnt);

                totAmt += amt;
                rowCount++;
            }
            // The total sums every row's amount, with a missing amount counted as 0. It is
            // formatted with thousands separators and up to two decimals.
            txtHapAmt.Text = totAmt.ToString("#,##0.##");

            lblStatus.Text = $"  조회 완료 — {rowCount:#,##0}건   /   {stYmd} ~ {edYmd}   /   {(chkF ? "과부족" : "전체")}";
            // An empty result also raises an information box; by then the grid is already cleared
            // and the total shows 0.
            if (rowCount == 0) MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            // Errors are logged and shown with the exception message. The total box and the status
            // line keep whatever they showed before this search.
            ErrorLogger.Log("frmSTOCKTT09.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // ------------------------------------------------------------
    //  박스/낱개 분리표시 — 수량 컬럼을 박스/낱개 2열로
    //  ------------------------------------------------------------
    /// <summary>환경(재고산식)의 박스/낱개 분리표시 사용 여부.</summary>
    private static bool StockBoxDisp => AppSetting.StockBoxDisp();

    private bool _beBox;                                    // 화면 시작 시 분리표시 적용 여부
    /// <summary>
    /// Maps a source quantity column index to the indices of its added box and loose columns.
    /// PutQty looks a column up here, so a column without an entry gets only its total.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<int, (int Box, int Ea)> _beCols = new();
    /// <summary>
    /// Source columns in the order passed to SetupBoxEaColumns; both the display reordering and the
    /// group header follow this order.
    /// </summary>
    private readonly System.Collections.Generic.List<int> _beOrder = new();

    /// <summary>수량 컬럼(qtyCols)마다 [박스][낱개] 2열을 추가해 해당 컬럼 뒤에 표시한다.</summary>
    private void SetupBoxEaColumns(params int[] qtyCols)
    {
        // The setting is read once here, so a later change takes effect only on a newly built
        // form. Width example: a source width of 88 gives 88*2/3 = 58 in integer math, and 82
        // gives 54, which is raised to the 56 minimum.
        _beBox = StockBoxDisp;
        foreach (int qi in qtyCols)
        {
            var orig = dgv.Columns[qi];
            string h = (orig.HeaderText ?? "").Trim();
            int w = Math.Max(56, orig.Width * 2 / 3);
            var bxCol = NewCol(h + " 박스", w, ContentAlignment.MiddleRight);
            var eaCol = NewCol(h + " 낱개", w, ContentAlignment.MiddleRight);
            bxCol.SortMode = orig.SortMode;
            eaCol.SortMode = orig.SortMode;
            // New columns are appended after the 15 base columns. Passing 9, 10, 11 and 12
            // therefore creates the pairs 15/16, 17/18, 19/20 and 21/22.
            int bi = dgv.Columns.Add(bxCol);
            int ei = dgv.Columns.Add(eaCol);
            _beCols[qi] = (bi, ei);
            _beOrder.Add(qi);
        }
        // Display order changes only after all pairs exist, and each pair is placed right after
        // its source column. With split display on, the source total column is hidden; otherwise
        // both pair columns are. Hiding goes through GridColumnChooser.SetSystemHidden.
        foreach (int qi in _beOrder)
        {
            var (bi, ei) = _beCols[qi];
            dgv.Columns[bi].DisplayIndex = dgv.Columns[qi].DisplayIndex + 1;
            dgv.Columns[ei].DisplayIndex = dgv.Columns[bi].DisplayIndex + 1;
            if (_beBox)
                GridColumnChooser.SetSystemHidden(dgv.Columns[qi], true);
            else
            {
                GridColumnChooser.SetSystemHidden(dgv.Columns[bi], true);
                GridColumnChooser.SetSystemHidden(dgv.Columns[ei], true);
            }
        }
    }

    /// <summary>[박스][낱개] 그룹헤더를 부착한다(생성 시와 최초 표시 후).</summary>
    private void ApplyBoxEaHeader()
    {
        try
        {
            // Without split display the pair columns are hidden, so no group header is attached.
            // Each group takes its source column's header text and spans the box and loose
            // columns, which carry the band labels 박스 and 낱개.
            if (!_beBox || _beOrder.Count == 0) return;
            var groups = new System.Collections.Generic.List<(string, int[])>();
            var bands = new System.Collections.Generic.Dictionary<int, string>();
            foreach (int qi in _beOrder)
            {
                var (bi, ei) = _beCols[qi];
                groups.Add(((dgv.Columns[qi].HeaderText ?? "").Trim(), new[] { bi, ei }));
                bands[bi] = "박스"; bands[ei] = "낱개";
            }
            GridGroupHeader.Attach(dgv, groups, bands);
        }
        catch (Exception ex)
        {
            // Failures are only logged; the grid still shows its plain column headers.
            ErrorLogger.Log(GetType().Name + ".ApplyBoxEaHeader", ex);
        }
    }

    /// <summary>단일 수량 셀 → [총수량][박스][낱개].</summary>
    private void PutQty(DataGridViewRow row, int qi, decimal tot, decimal cnt)
    {
        // A zero total shows as blank. For a column with a pair, the pair is blanked when split
        // display is off or the total is zero. Example: total 25 with 12 per box gives box 2 and
        // loose 1; total 24 gives box 2, and the zero loose cell is blank.
        row.Cells[qi].Value = tot == 0m ? "" : FmtN(tot);
        if (!_beCols.TryGetValue(qi, out var be)) return;          // 분리열 없음: 총수량만
        if (!_beBox || tot == 0m)
        {
            row.Cells[be.Box].Value = ""; row.Cells[be.Ea].Value = "";
            return;
        }
        SplitQty(tot, cnt, out decimal box, out decimal ea);
        row.Cells[be.Box].Value = box == 0m ? "" : FmtN(box);
        row.Cells[be.Ea].Value = ea == 0m ? "" : FmtN(ea);
    }

    /// <summary>총수량%입수 → 박스(몫)/낱개(나머지), 부호 유지.</summary>
    private static void SplitQty(decimal tot, decimal cnt, out decimal box, out decimal ea)
    {
        // Works on the magnitude so truncation goes toward zero, then gives the sign back to both
        // parts. Examples: -25 with 12 per box gives box -2 and loose -1; 25.5 gives box 2 and
        // loose 1.5. A count of 1 or less puts everything in the loose part.
        decimal a = Math.Abs(tot);
        if (cnt <= 1m)
        {
            box = 0m;
            ea = a;                                   // 입수≤1(미등록): 낱개에 전량
        }
        else
        {
            box = Math.Truncate(a / cnt);
            ea = a - box * cnt;
        }
        if (tot < 0m) { box = -box; ea = -ea; }       // 음수(출고) → 부호 유지
    }

    /// <summary>
    /// Thousands separators and up to two decimals, with no trailing zeros: 1234.5 gives "1,234.5"
    /// and 0 gives "0".
    /// </summary>
    private static string FmtN(decimal v) => v.ToString("#,##0.##");

    private string BuildCond()
    {
        // Summary text for the print and Excel headers. It always holds the date range, then
        // center, supplier, location, staff and product when their text is not blank, then the
        // mode. The center combo always has text, even if only "전체", so that part always appears.
        // Sort classes, storage type and order type are not included.
        string s = $"기간 : {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
        string c = (cboCenterCd.Text ?? "").Trim();
        if (c.Length > 0) s += "    물류센터 : " + c;
        string cu = (txtCustNm.Text ?? "").Trim();
        if (cu.Length > 0) s += "    매입처 : " + cu;
        string lt = (cboLot.Text ?? "").Trim();
        if (lt.Length > 0) s += "    위치 : " + lt;
        string sa = (cboSaNm.Text ?? "").Trim();
        if (sa.Length > 0) s += "    담당 : " + sa;
        string jp = (txtStJpNm.Text ?? "").Trim();
        if (jp.Length > 0) s += "    상품 : " + jp;
        s += "    " + (optShortage.Checked ? "과부족" : "전체");
        return s;
    }

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e)
        => GridReportHelper.PrintGrid(this, dgv, Text, BuildCond());
    private void btnExcel_Click(object sender, EventArgs e)
        => GridReportHelper.ExcelExport(this, dgv, Text, BuildCond(), "");
    private void btnPrintSetup_Click(object sender, EventArgs e)
        => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    // ------------------------------------------------------------
    //  설정 저장 / 복원
    // ------------------------------------------------------------
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it. Every error is swallowed, so registry
            // access never stops a resize or a close.
            using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (rk == null) return;
            rk.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            rk.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            rk.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch
        {
        }
    }

    private void RestoreSettings()
    {
        try
        {
            // With no saved key the form keeps its built-in 1520×840 size and default position. If
            // the key exists but a value is missing, the fallbacks 50, 50, 1480 and 820 are used.
            // Width and height are raised to at least MinimumSize (1300×700); the position is not
            // checked against the screen.
            using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (rk == null) return;
            SetBounds(
                Conversions.ToInteger(rk.GetValue("FORM_LEFT", 50)),
                Conversions.ToInteger(rk.GetValue("FORM_TOP", 50)),
                Math.Max(Conversions.ToInteger(rk.GetValue("FORM_WIDTH", 1480)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 820)), MinimumSize.Height));
        }
        catch
        {
        }
    }

    // ------------------------------------------------------------
    //  UI 구성
    // ------------------------------------------------------------
    private void InitializeComponent_Impl()
    {
        // Each assignment goes through a property whose setter attaches that control's event
        // handlers, so creating the controls here is also what connects them to the handlers
        // above.
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtStYY = new TextBox();
        txtStMM = new TextBox();
        txtStDD = new TextBox();
        btnCalSt = new Button();
        txtEdYY = new TextBox();
        txtEdMM = new TextBox();
        txtEdDD = new TextBox();
        btnCalEd = new Button();
        cboCenterCd = new ComboBox();
        txtCustNm = new TextBox();
        txtCustCd = new TextBox();
        btnPickCust = new Button();
        cboLot = new ComboBox();
        cboSaNm = new ComboBox();
        cboType = new ComboBox();
        cboOrGb = new ComboBox();
        optShortage = new RadioButton();
        optAll = new RadioButton();
        cboSort1 = new ComboBox();
        cboSort2 = new ComboBox();
        cboSort3 = new ComboBox();
        txtStJpNm = new TextBox();
        txtStJpCd = new TextBox();
        txtHapAmt = new TextBox();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        SuspendLayout();

        // Tag holds the same key that Form_FormClosed passes to RemoveMenuTab.
        Text = "매입처적정재고";
        Tag = "FRMSTOCKTT09";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1300, 700);
        KeyPreview = true;
        Size = new Size(1520, 840);

        // 버튼 바
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ShowItemToolTips = false;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        // The Excel and Close buttons both get an icon drawn from the letter X.
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange([btnSearch, new ToolStripSeparator(), btnPrint, btnExcel,
            new ToolStripSeparator(), btnPrintSetup, btnClose]);

        // 조회 패널
        pnlSearch.Dock = DockStyle.Top;
        // The panel holds three rows: headers at y 1, 49 and 97, with inputs 22 pixels lower at
        // 23, 71 and 119.
        pnlSearch.Height = 144;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // 행 1
        AddHdr(pnlSearch, "재고기간", 2, 1, 320);
        // StyleNum, StyleTb and StyleCbo take (x, width, y), not (x, y, width). StyleNum(txtStYY,
        // 2, 48, 23) puts a 48-wide box at x 2, y 23.
        StyleNum(txtStYY, 2, 48, 23); StyleNum(txtStMM, 50, 34, 23); StyleNum(txtStDD, 84, 34, 23);
        txtStYY.TextAlign = txtStMM.TextAlign = txtStDD.TextAlign = HorizontalAlignment.Center;
        btnCalSt.SetBounds(118, 23, 36, 24);
        btnCalSt.Text = "📅";
        btnCalSt.Font = new Font("Segoe UI Symbol", 10f);
        btnCalSt.FlatAppearance.BorderSize = 0;
        StyleFlatBtn(btnCalSt);
        pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(154, 23), Size = new Size(16, 24),
            TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });
        StyleNum(txtEdYY, 170, 48, 23); StyleNum(txtEdMM, 218, 34, 23); StyleNum(txtEdDD, 252, 34, 23);
        txtEdYY.TextAlign = txtEdMM.TextAlign = txtEdDD.TextAlign = HorizontalAlignment.Center;
        btnCalEd.SetBounds(286, 23, 36, 24);
        btnCalEd.Text = "📅";
        btnCalEd.Font = new Font("Segoe UI Symbol", 10f);
        btnCalEd.FlatAppearance.BorderSize = 0;
        StyleFlatBtn(btnCalEd);
        pnlSearch.Controls.AddRange([txtStYY, txtStMM, txtStDD, btnCalSt, txtEdYY, txtEdMM, txtEdDD, btnCalEd]);

        AddHdr(pnlSearch, "물류센터", 322, 1, 150);
        StyleCbo(cboCenterCd, 322, 150, 23);
        AddHdr(pnlSearch, "매입처", 472, 1, 326);
        StyleTb(txtCustNm, 472, 220, 23);
        txtCustNm.ImeMode = ImeMode.Hangul;
        StyleTb(txtCustCd, 692, 76, 23);
        StylePick(btnPickCust, 768, 23);
        btnPickCust.Text = "…";
        pnlSearch.Controls.AddRange([cboCenterCd, txtCustNm, txtCustCd, btnPickCust]);

        // 행 2
        AddHdr(pnlSearch, "위치", 2, 49, 130);
        StyleCbo(cboLot, 2, 130, 71);
        AddHdr(pnlSearch, "담당", 132, 49, 150);
        StyleCbo(cboSaNm, 132, 150, 71);
        AddHdr(pnlSearch, "보관형태", 282, 49, 120);
        StyleCbo(cboType, 282, 120, 71);
        AddHdr(pnlSearch, "주문구분", 402, 49, 110);
        StyleCbo(cboOrGb, 402, 110, 71);
        optShortage.SetBounds(516, 72, 76, 22);
        optShortage.Text = "과부족";
        // Setting Checked here raises opt_CheckedChanged, which returns early because _formShown
        // is still false.
        optShortage.Checked = true;
        optAll.SetBounds(592, 72, 70, 22);
        optAll.Text = "전체";
        foreach (var rb in new RadioButton[] { optShortage, optAll })
        {
            rb.Font = _lblFont;
            rb.ForeColor = Color.FromArgb(50, 60, 80);
        }
        pnlSearch.Controls.AddRange([cboLot, cboSaNm, cboType, cboOrGb, optShortage, optAll]);

        // 행 3
        AddHdr(pnlSearch, "대분류", 2, 97, 120);
        StyleCbo(cboSort1, 2, 120, 119);
        AddHdr(pnlSearch, "중분류", 122, 97, 120);
        StyleCbo(cboSort2, 122, 120, 119);
        AddHdr(pnlSearch, "소분류", 242, 97, 120);
        StyleCbo(cboSort3, 242, 120, 119);
        AddHdr(pnlSearch, "품명", 362, 97, 216);
        StyleTb(txtStJpNm, 362, 150, 119);
        txtStJpNm.ImeMode = ImeMode.Hangul;
        StyleTb(txtStJpCd, 512, 66, 119);
        // The product code is read-only and skipped by Tab. Only DoJpSearchSt sets it, and edits
        // to the product name or a blank name in ProSearch clear it.
        txtStJpCd.ReadOnly = true;
        txtStJpCd.TabStop = false;
        AddHdr(pnlSearch, "재고금액", 578, 97, 120);
        // Read-only total that ProSearch fills after each successful search.
        StyleNum(txtHapAmt, 578, 120, 119);
        txtHapAmt.ReadOnly = true;
        txtHapAmt.BackColor = Color.FromArgb(255, 244, 214);
        pnlSearch.Controls.AddRange([cboSort1, cboSort2, cboSort3, txtStJpNm, txtStJpCd, txtHapAmt]);

        // 그리드 (상세목록_매입적정재고)
        ConfigGrid(dgv, 26);
        dgv.Dock = DockStyle.Fill;
        // This order fixes indices 0 to 14, which the value order in ProSearch's Rows.Add and the
        // PutQty indices 9 to 12 rely on. Inserting a column before them shifts both.
        dgv.Columns.Add(NewCol("위치", 80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("코드", 72, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호", 170, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("전화번호", 130, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 220, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 92, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위", 58, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("입수", 46, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매출수량", 88, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현재고", 82, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("발주확정", 82, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("과부족", 88, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("매입단가", 82, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("재고금액", 100, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // All base columns are unsortable. The box and loose columns copy their source column's
        // SortMode, so they stay unsortable too.
        foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
        // 수량 4열(매출수량/현재고/발주확정/과부족) → 박스/낱개 분리(입수 기준)
        SetupBoxEaColumns(9, 10, 11, 12);
        // The first attach runs while the form is still being built; the Shown handler below
        // attaches the header again.
        ApplyBoxEaHeader();
        Shown += (s, e) => BeginInvoke(new Action(ApplyBoxEaHeader)); // 폼 너비 확정 후 재부착

        // 상태바
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Order matters for docking: the control added later claims its edge first. The status bar
        // and toolbar take their edges, the search panel sits under the toolbar, and the grid
        // fills what remains.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // 날짜 입력칸 서식
        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        ResumeLayout(false);
        PerformLayout();
    }

    // ------------------------------------------------------------
    //  UI 헬퍼
    // ------------------------------------------------------------
    private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont = new("굴림", 10f, FontStyle.Bold);

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
        // Width is the measured text plus 14 pixels of padding, unlike AddHdr's caller-given
        // width.
        l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(l);
    }

    /// <summary>회색 항목 박스.</summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
        // Fixed 22-pixel height, so the input placed at y + 22 sits right under the header.
        l.SetBounds(x, y, w, 22);
        parent.Controls.Add(l);
    }

    private static void StyleTb(TextBox tb, int x, int w, int y)
    {
        // Height is fixed at 24 for every styled text box.
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    /// <summary>숫자 전용 입력칸(우측정렬).</summary>
    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        StyleTb(tb, x, w, y);
        tb.TextAlign = HorizontalAlignment.Right;
    }

    private static void StyleCbo(ComboBox cbo, int x, int w, int y)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        // DropDownList makes Text always one of the items. CodeOf relies on this when it splits
        // the "code name" text at the first space.
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private static void StyleFlatBtn(Button b)
    {
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.TabStop = false;             // Enter=칸이동이 버튼에 가로채지지 않게
    }

    private static void StylePick(Button b, int x, int y)
    {
        b.SetBounds(x, y, 30, 24);
        StyleFlatBtn(b);
    }

    private void ConfigGrid(DataGridView g, int rowH)
    {
        // The grid is read-only, with single full-row selection and no added or deleted rows. The
        // header colors apply only because EnableHeadersVisualStyles is off.
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        var ch = g.ColumnHeadersDefaultCellStyle;
        ch.BackColor = Color.FromArgb(51, 68, 100);
        ch.ForeColor = Color.White;
        ch.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        ch.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Right and center map straight across; every other ContentAlignment value becomes
        // middle-left.
        var da = align switch
        {
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = da,
                ForeColor = Color.Black
            }
        };
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt;
        b.AutoSize = false;
        // Fixed 110×32 buttons, with the icon on the left and the label on the right.
        b.Size = new Size(110, 32);
        b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg;
        b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    private static Image Ic(string letter)
    {
        // The returned bitmap goes to the toolbar button it is assigned to. The Graphics, Font and
        // StringFormat used to draw it are disposed here.
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    /// <summary>
    /// Every gradient stop and the border use the same color as tsMain.BackColor, so the toolbar
    /// draws as one flat band.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    // ------------------------------------------------------------
    //  Designer-generated members
    // ------------------------------------------------------------
    [System.Diagnostics.DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try
        {
            // The designer container is disposed when present, and base.Dispose runs even if that
            // throws.
            if (disposing && components != null)
                components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
    }

    private IContainer components;
    private ToolStrip _tsMain;

    /// <summary>
    /// The getter and setter of these properties are Synchronized. Reassigning a property that
    /// wires events moves the subscriptions from the old control to the new one.
    /// </summary>
    private ToolStrip tsMain
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _tsMain; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _tsMain = value; }
    }

    private ToolStripButton _btnSearch;

    /// <summary>
    /// Assigning a new button moves the btnSearch_Click subscription to it; the same pattern
    /// follows for every toolbar button.
    /// </summary>
    private ToolStripButton btnSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnSearch; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null)
                _btnSearch.Click -= new EventHandler(btnSearch_Click);
            _btnSearch = value;
            if (_btnSearch != null)
                _btnSearch.Click += new EventHandler(btnSearch_Click);
        }
    }

    private ToolStripButton _btnPrint;

    private ToolStripButton btnPrint
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnPrint; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null)
                _btnPrint.Click -= new EventHandler(btnPrint_Click);
            _btnPrint = value;
            if (_btnPrint != null)
                _btnPrint.Click += new EventHandler(btnPrint_Click);
        }
    }

    private ToolStripButton _btnExcel;

    private ToolStripButton btnExcel
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnExcel; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null)
                _btnExcel.Click -= new EventHandler(btnExcel_Click);
            _btnExcel = value;
            if (_btnExcel != null)
                _btnExcel.Click += new EventHandler(btnExcel_Click);
        }
    }

    private ToolStripButton _btnPrintSetup;

    private ToolStripButton btnPrintSetup
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnPrintSetup; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null)
                _btnPrintSetup.Click -= new EventHandler(btnPrintSetup_Click);
            _btnPrintSetup = value;
            if (_btnPrintSetup != null)
                _btnPrintSetup.Click += new EventHandler(btnPrintSetup_Click);
        }
    }

    private ToolStripButton _btnClose;

    private ToolStripButton btnClose
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnClose; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null)
                _btnClose.Click -= new EventHandler(btnClose_Click);
            _btnClose = value;
            if (_btnClose != null)
                _btnClose.Click += new EventHandler(btnClose_Click);
        }
    }

    private Panel pnlSearch;

    private TextBox _txtStYY;

    /// <summary>
    /// The three start-date boxes share stYmd_KeyDown for Enter navigation and txt_Enter for
    /// select-all on focus.
    /// </summary>
    private TextBox txtStYY
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtStYY; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtStYY != null)
            {
                _txtStYY.KeyDown -= new KeyEventHandler(stYmd_KeyDown);
                _txtStYY.Enter -= new EventHandler(txt_Enter);
            }
            _txtStYY = value;
            if (_txtStYY != null)
            {
                _txtStYY.KeyDown += new KeyEventHandler(stYmd_KeyDown);
                _txtStYY.Enter += new EventHandler(txt_Enter);
            }
        }
    }

    private TextBox _txtStMM;

    private TextBox txtStMM
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtStMM; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtStMM != null)
            {
                _txtStMM.KeyDown -= new KeyEventHandler(stYmd_KeyDown);
                _txtStMM.Enter -= new EventHandler(txt_Enter);
            }
            _txtStMM = value;
            if (_txtStMM != null)
            {
                _txtStMM.KeyDown += new KeyEventHandler(stYmd_KeyDown);
                _txtStMM.Enter += new EventHandler(txt_Enter);
            }
        }
    }

    private TextBox _txtStDD;

    private TextBox txtStDD
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtStDD; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtStDD != null)
            {
                _txtStDD.KeyDown -= new KeyEventHandler(stYmd_KeyDown);
                _txtStDD.Enter -= new EventHandler(txt_Enter);
            }
            _txtStDD = value;
            if (_txtStDD != null)
            {
                _txtStDD.KeyDown += new KeyEventHandler(stYmd_KeyDown);
                _txtStDD.Enter += new EventHandler(txt_Enter);
            }
        }
    }

    private Button _btnCalSt;

    private Button btnCalSt
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnCalSt; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCalSt != null)
                _btnCalSt.Click -= new EventHandler(btnCalSt_Click);
            _btnCalSt = value;
            if (_btnCalSt != null)
                _btnCalSt.Click += new EventHandler(btnCalSt_Click);
        }
    }

    private TextBox _txtEdYY;

    /// <summary>
    /// The end-date boxes use edYmd_KeyDown, whose last step leaves for the center combo instead of
    /// another date box.
    /// </summary>
    private TextBox txtEdYY
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtEdYY; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEdYY != null)
            {
                _txtEdYY.KeyDown -= new KeyEventHandler(edYmd_KeyDown);
                _txtEdYY.Enter -= new EventHandler(txt_Enter);
            }
            _txtEdYY = value;
            if (_txtEdYY != null)
            {
                _txtEdYY.KeyDown += new KeyEventHandler(edYmd_KeyDown);
                _txtEdYY.Enter += new EventHandler(txt_Enter);
            }
        }
    }

    private TextBox _txtEdMM;

    private TextBox txtEdMM
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtEdMM; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEdMM != null)
            {
                _txtEdMM.KeyDown -= new KeyEventHandler(edYmd_KeyDown);
                _txtEdMM.Enter -= new EventHandler(txt_Enter);
            }
            _txtEdMM = value;
            if (_txtEdMM != null)
            {
                _txtEdMM.KeyDown += new KeyEventHandler(edYmd_KeyDown);
                _txtEdMM.Enter += new EventHandler(txt_Enter);
            }
        }
    }

    private TextBox _txtEdDD;

    private TextBox txtEdDD
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtEdDD; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEdDD != null)
            {
                _txtEdDD.KeyDown -= new KeyEventHandler(edYmd_KeyDown);
                _txtEdDD.Enter -= new EventHandler(txt_Enter);
            }
            _txtEdDD = value;
            if (_txtEdDD != null)
            {
                _txtEdDD.KeyDown += new KeyEventHandler(edYmd_KeyDown);
                _txtEdDD.Enter += new EventHandler(txt_Enter);
            }
        }
    }

    private Button _btnCalEd;

    private Button btnCalEd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnCalEd; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCalEd != null)
                _btnCalEd.Click -= new EventHandler(btnCalEd_Click);
            _btnCalEd = value;
            if (_btnCalEd != null)
                _btnCalEd.Click += new EventHandler(btnCalEd_Click);
        }
    }

    private ComboBox _cboCenterCd;

    /// <summary>
    /// Only Enter navigation is wired here; changing the center selection does not search by
    /// itself.
    /// </summary>
    private ComboBox cboCenterCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboCenterCd; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboCenterCd != null)
                _cboCenterCd.KeyDown -= new KeyEventHandler(cboCenterCd_KeyDown);
            _cboCenterCd = value;
            if (_cboCenterCd != null)
                _cboCenterCd.KeyDown += new KeyEventHandler(cboCenterCd_KeyDown);
        }
    }

    private TextBox _txtCustNm;

    /// <summary>
    /// KeyDown starts the lookup, and TextChanged clears txtCustCd whenever the name changes.
    /// </summary>
    private TextBox txtCustNm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtCustNm; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown -= new KeyEventHandler(txtCustNm_KeyDown);
                _txtCustNm.TextChanged -= new EventHandler(txtCustNm_TextChanged);
                _txtCustNm.Enter -= new EventHandler(txt_Enter);
            }
            _txtCustNm = value;
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown += new KeyEventHandler(txtCustNm_KeyDown);
                _txtCustNm.TextChanged += new EventHandler(txtCustNm_TextChanged);
                _txtCustNm.Enter += new EventHandler(txt_Enter);
            }
        }
    }

    private TextBox _txtCustCd;

    /// <summary>
    /// No events are wired. The box is written by DoCustSearch and txtCustNm_TextChanged and read
    /// by ProSearch.
    /// </summary>
    private TextBox txtCustCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtCustCd; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtCustCd = value;
        }

    }

    private Button _btnPickCust;

    private Button btnPickCust
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnPickCust; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickCust != null)
                _btnPickCust.Click -= new EventHandler(btnPickCust_Click);
            _btnPickCust = value;
            if (_btnPickCust != null)
                _btnPickCust.Click += new EventHandler(btnPickCust_Click);
        }
    }

    private ComboBox _cboLot;

    private ComboBox cboLot
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboLot; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboLot != null)
                _cboLot.KeyDown -= new KeyEventHandler(cbo_KeyDown);
            _cboLot = value;
            if (_cboLot != null)
                _cboLot.KeyDown += new KeyEventHandler(cbo_KeyDown);
        }
    }

    private ComboBox _cboSaNm;

    private ComboBox cboSaNm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboSaNm; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboSaNm != null)
                _cboSaNm.KeyDown -= new KeyEventHandler(cbo_KeyDown);
            _cboSaNm = value;
            if (_cboSaNm != null)
                _cboSaNm.KeyDown += new KeyEventHandler(cbo_KeyDown);
        }
    }

    private ComboBox _cboType;

    private ComboBox cboType
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboType; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboType != null)
                _cboType.KeyDown -= new KeyEventHandler(cbo_KeyDown);
            _cboType = value;
            if (_cboType != null)
                _cboType.KeyDown += new KeyEventHandler(cbo_KeyDown);
        }
    }

    private ComboBox _cboOrGb;

    private ComboBox cboOrGb
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboOrGb; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboOrGb != null)
                _cboOrGb.KeyDown -= new KeyEventHandler(cbo_KeyDown);
            _cboOrGb = value;
            if (_cboOrGb != null)
                _cboOrGb.KeyDown += new KeyEventHandler(cbo_KeyDown);
        }
    }

    private RadioButton _optShortage;

    /// <summary>
    /// optShortage and optAll share opt_CheckedChanged, which searches only for the button that
    /// became checked.
    /// </summary>
    private RadioButton optShortage
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _optShortage; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_optShortage != null)
                _optShortage.CheckedChanged -= new EventHandler(opt_CheckedChanged);
            _optShortage = value;
            if (_optShortage != null)
                _optShortage.CheckedChanged += new EventHandler(opt_CheckedChanged);
        }
    }

    private RadioButton _optAll;

    private RadioButton optAll
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _optAll; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_optAll != null)
                _optAll.CheckedChanged -= new EventHandler(opt_CheckedChanged);
            _optAll = value;
            if (_optAll != null)
                _optAll.CheckedChanged += new EventHandler(opt_CheckedChanged);
        }
    }

    private ComboBox _cboSort1;

    /// <summary>
    /// cboSort1 and cboSort2 drive the class cascade through SelectedIndexChanged.
    /// </summary>
    private ComboBox cboSort1
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboSort1; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboSort1 != null)
                _cboSort1.SelectedIndexChanged -= new EventHandler(cboSort1_SelectedIndexChanged);
            _cboSort1 = value;
            if (_cboSort1 != null)
                _cboSort1.SelectedIndexChanged += new EventHandler(cboSort1_SelectedIndexChanged);
        }
    }

    private ComboBox _cboSort2;

    private ComboBox cboSort2
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboSort2; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboSort2 != null)
                _cboSort2.SelectedIndexChanged -= new EventHandler(cboSort2_SelectedIndexChanged);
            _cboSort2 = value;
            if (_cboSort2 != null)
                _cboSort2.SelectedIndexChanged += new EventHandler(cboSort2_SelectedIndexChanged);
        }
    }

    private ComboBox _cboSort3;

    /// <summary>
    /// cboSort3 wires no events, so picking a minor class takes effect only at the next search.
    /// </summary>
    private ComboBox cboSort3
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboSort3; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _cboSort3 = value;
        }

    }

    private TextBox _txtStJpNm;

    private TextBox txtStJpNm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtStJpNm; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtStJpNm != null)
            {
                _txtStJpNm.KeyDown -= new KeyEventHandler(txtStJpNm_KeyDown);
                _txtStJpNm.TextChanged -= new EventHandler(txtStJpNm_TextChanged);
                _txtStJpNm.Enter -= new EventHandler(txt_Enter);
            }
            _txtStJpNm = value;
            if (_txtStJpNm != null)
            {
                _txtStJpNm.KeyDown += new KeyEventHandler(txtStJpNm_KeyDown);
                _txtStJpNm.TextChanged += new EventHandler(txtStJpNm_TextChanged);
                _txtStJpNm.Enter += new EventHandler(txt_Enter);
            }
        }
    }

    private TextBox _txtStJpCd;

    /// <summary>
    /// No events are wired; the product code changes only through the name box's handlers and
    /// DoJpSearchSt.
    /// </summary>
    private TextBox txtStJpCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtStJpCd; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtStJpCd = value;
        }

    }

    private TextBox txtHapAmt;

    private DataGridView _dgv;

    /// <summary>
    /// The grid wires no events. Its rows are rebuilt by ProSearch, and its columns are set up by
    /// InitializeComponent_Impl and SetupBoxEaColumns.
    /// </summary>
    private DataGridView dgv
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _dgv; }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _dgv = value;
        }

    }

    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;
}
