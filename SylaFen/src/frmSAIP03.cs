/*
 * Builds a one-day report of items whose 주문구분 is 시장사입, summed from WJ120 rows marked 매출 and
 * grouped by supplier. The user picks a date and can add 주문구분, 영업부서 and supplier filters.
 * ProSearch runs two queries with the same filters: one groups per supplier and item to get
 * totals, and one returns single rows that LoadQtyDetail joins into slash-separated quantity
 * lists. The loop then writes header, item, subtotal and grand-total rows into the grid, and Print
 * and Excel hand that grid plus a BuildCond condition line to GridReportHelper. Window bounds are
 * read from HKCU on Load and written back on resize after Shown and on close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;

namespace SylaFen;

/// <summary>
/// 사입품매입장 (frmSAIP03).
/// 주문구분(orgb_020)이 "시장사입"인 품목만 조회.
/// 매출 데이타(gubun_120 = '매출') SUM(totqty_120) 기준.
/// 레이아웃: 품번 / 품명 / 수량내역(슬래시+숫자) / 합계 / 단위.
/// 매입처별 머리행(▣)과 소계, 마지막에 전체 합계(총합계).
/// </summary>
public class frmSAIP03 : Form
{
    /// <summary>Registry 키 경로</summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSAIP03";

    /// <summary>폼 Shown 이후 true — Resize → Registry 자동 저장</summary>
    private bool _formShown;

    /// <summary>
    /// Container created by InitializeComponent and disposed in Dispose; no control in this form is
    /// added to it.
    /// </summary>
    private System.ComponentModel.IContainer components;

    internal ToolStrip tsMain;
    internal ToolStripButton btnSearch;
    internal ToolStripButton btnPrint;
    internal ToolStripButton btnExcel;
    internal ToolStripButton btnSettings;
    internal ToolStripButton btnClose;
    internal Panel pnlSearch;
    internal TextBox txtSTYY;
    internal TextBox txtSTMM;
    internal TextBox txtSTDD;
    internal Button btnCal;
    internal ComboBox cboOrGb;
    internal ComboBox cboBuse;
    internal TextBox txtCustCd;
    internal TextBox txtCustNm;
    internal Button btnPickCust;
    internal DataGridView dgv;
    internal StatusStrip stBar;
    internal ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Shared by every instance of the form: header labels use the 9pt bold font and input boxes
    /// the 10pt bold one.
    /// </summary>
    private static readonly Font _lblFont = new("굴림", 9,  FontStyle.Bold);
    private static readonly Font _tbFont  = new("굴림", 10, FontStyle.Bold);

    /// <summary>
    /// The designer part runs first and hooks up Load, Shown, FormClosed and Resize. The _Impl part
    /// then builds the controls and sets MinimumSize, and RestoreSettings relies on that value
    /// during Load.
    /// </summary>
    public frmSAIP03()
    {
        InitializeComponent();
        InitializeComponent_Impl();
    }

    // ══════════════════════════════════════════════════════════
    // 폼 이벤트
    // ══════════════════════════════════════════════════════════

    private void Form_Load(object sender, EventArgs e)
    {
        // Bounds are restored before the combos and defaults are set. _formShown is still false
        // here, so the Resize raised by SetBounds does not write back to the registry.
        RestoreSettings();
        // Runs before InitDefaults. Each combo gets its entries and a selected index, and neither
        // step depends on the date boxes.
        LoadCombos();
        InitDefaults();
    }

    /// <summary>
    /// Once this flag is set, every later resize is saved. The year box gets focus with its text
    /// selected, ready to overwrite.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtSTYY.Focus();
        txtSTYY.SelectAll();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A minimized window has no usable position or size, so saving is skipped rather than
        // storing those values.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSAIP03");
    }

    /// <summary>
    /// Saves on every resize after Shown, so the stored bounds follow the user's last non-minimized
    /// layout even if the form is not closed normally.
    /// </summary>
    private void Form_Resize(object sender, EventArgs e)
    {
        // Before Shown, or while minimized, nothing is stored.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// KeyPreview is on and this override runs before the focused control sees the key, so these
    /// shortcuts work from any box or the grid. Returning true consumes the key.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            // F6 search, F9 print, F10 Excel and Esc close match the toolbar labels; any other key
            // falls through to normal handling.
            case Keys.F6:  ProSearch();  return true;
            case Keys.F9:  DoPrint();    return true;
            case Keys.F10: DoExcel();    return true;
            case Keys.Escape: Close();   return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ══════════════════════════════════════════════════════════
    // 초기화
    // ══════════════════════════════════════════════════════════

    private void InitDefaults()
    {
        // Defaults the date to today in three parts: a four-digit year and two-digit month and
        // day, e.g. "03" for March.
        var now = DateTime.Now;
        txtSTYY.Text = now.ToString("yyyy");
        txtSTMM.Text = now.ToString("MM");
        txtSTDD.Text = now.ToString("dd");
    }

    /// <summary>
    /// Fills both filter combos from WJ010 for the current business (saup). Each combo starts with
    /// a blank entry meaning no filter, and a failed query is only logged, which leaves just that
    /// blank entry.
    /// </summary>
    private void LoadCombos()
    {
        cboOrGb.Items.Clear();
        // Blank first entry: selecting it makes ProSearch skip the 주문구분 condition.
        cboOrGb.Items.Add("");
        try
        {
            using SqlConnection cn = DbHelper.GetMainConnection();
            // Type 'O' rows give the order-type names. GROUP BY collapses duplicate names and
            // orders them by their smallest code; names that are blank after trimming are skipped.
            var rows = cn.Query<string>(
                "SELECT name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='O' GROUP BY name_010 ORDER BY MIN(code_010) ASC",
                new { S = AppGlobals.SaupCd });
            foreach (var name in rows)
                if (SS(name).Length > 0) cboOrGb.Items.Add(SS(name));
        }
        catch (Exception ex) { ErrorLogger.Log("frmSAIP03.LoadCombos(orgb)", ex); }
        // Preselects 시장사입 when it is in the list, otherwise the blank entry.
        int idx = cboOrGb.Items.IndexOf("시장사입");
        cboOrGb.SelectedIndex = idx >= 0 ? idx : 0;

        cboBuse.Items.Clear();
        cboBuse.Items.Add("");
        try
        {
            using SqlConnection cn = DbHelper.GetMainConnection();
            // Type 'P' rows give departments. Each entry is stored as "code name" so CodeOf can
            // recover the code from the text before the first space.
            var rows = cn.Query<(string code_010, string name_010)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010 ASC",
                new { S = AppGlobals.SaupCd });
            foreach (var (code, name) in rows)
                cboBuse.Items.Add((code + " " + name).Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmSAIP03.LoadCombos(buse)", ex); }
        // Index 0 is the blank entry, so by default no department filter is applied.
        cboBuse.SelectedIndex = 0;
    }

    // ══════════════════════════════════════════════════════════
    // 날짜 입력 키 처리
    // ══════════════════════════════════════════════════════════

    private void date_KeyDown(object? sender, KeyEventArgs e)
    {
        // Only Enter is handled. SuppressKeyPress stops the beep and stops the key from reaching
        // the box.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // Enter moves the caret year → month → day, and from the day box to the supplier name box.
        var order = new[] { txtSTYY, txtSTMM, txtSTDD };
        int idx = Array.IndexOf<TextBox>(order, sender as TextBox);
        // A sender not found in the array gives -1 and, like the last box, sends focus to the
        // supplier name.
        if (idx >= 0 && idx < order.Length - 1)
        {
            order[idx + 1].Focus();
            order[idx + 1].SelectAll();
        }
        else txtCustNm.Focus();
    }

    /// <summary>
    /// Shared Enter handler for the three date boxes.
    /// </summary>
    private void txt_Enter(object? sender, EventArgs e)
    {
        // SelectAll is deferred with BeginInvoke because a mouse click that gives focus sets the
        // caret after Enter fires and would undo an immediate selection.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    /// <summary>
    /// The calendar picker writes the chosen date back into the three boxes.
    /// </summary>
    private void btnCal_Click(object? sender, EventArgs e) =>
        SaleReportHelper.ShowDatePicker(btnCal, txtSTYY, txtSTMM, txtSTDD);

    // ══════════════════════════════════════════════════════════
    // 매입처 입력
    // ══════════════════════════════════════════════════════════

    private void txtCustNm_TextChanged(object? sender, EventArgs e)
    {
        // Changing the name also clears the read-only code, so a stale supplier filter cannot
        // linger.
        txtCustCd.Text = "";
    }

    /// <summary>
    /// Enter and F1 both open the supplier search. F1 also sets Handled so no other handler treats
    /// it as a help key.
    /// </summary>
    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
        }
        else if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoCustSearch();
        }
    }

    /// <summary>
    /// txtCustCd is read-only and filled only by a search, so Enter there just starts the report.
    /// </summary>
    private void txtCustCd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            ProSearch();
        }
    }

    private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

    /// <summary>
    /// Looks up suppliers by name fragment through CustSearchHelper, limited to the 매입처 type. A
    /// blank keyword only returns focus to the name box.
    /// </summary>
    private void DoCustSearch()
    {
        string kw = (txtCustNm.Text ?? "").Trim();
        if (kw.Length == 0) { txtCustNm.Focus(); return; }
        try
        {
            var res = CustSearchHelper.Search(kw, "매입처", "", this);
            // A null result leaves both boxes as they were.
            if (res == null) return;
            // Order matters: setting the name fires TextChanged, which clears the code, so the
            // code must be assigned after the name or it would be wiped.
            txtCustNm.Text = res.Sangho;
            txtCustCd.Text = res.CustCd;
        }
        catch (Exception ex) { ErrorLogger.Log("frmSAIP03.DoCustSearch", ex); }
    }

    // ══════════════════════════════════════════════════════════
    // 조회 (ProSearch)
    // ══════════════════════════════════════════════════════════

    private void ProSearch()
    {
        // The three boxes are zero-padded and joined into yyyyMMdd. Anything that is not a real
        // calendar date stops the search before the grid is cleared.
        string STYmd  = StYmd();
        if (!IsYmd8(STYmd))
        {
            MessageBox.Show("매입일을 확인하세요.", Text);
            txtSTYY.Focus();
            return;
        }

        // Filters are trimmed. An empty value means that SQL condition is left out, and the
        // parameter is still passed, unused.
        string saup   = AppGlobals.SaupCd;
        string orgb   = SS(cboOrGb.Text);
        // Only the department code is compared, taken from "code name" combo text.
        string busecd = CodeOf(cboBuse);
        // The supplier filter uses the code set by the search dialog, not the name text; typing a
        // name without picking leaves this empty.
        string custcd = SS(txtCustCd.Text);

        try
        {
            // Layout is suspended and the grid cleared before querying, so a failure leaves an
            // empty grid; finally restores layout and cursor in every case.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            // rowCount counts item rows, custPrinted counts supplier groups, and TotQty collects
            // the grand total across all suppliers.
            int rowCount   = 0;
            int custPrinted = 0;
            decimal TotQty = 0;

            using SqlConnection cn = DbHelper.GetMainConnection();

            // The same three optional conditions are built again inside LoadQtyDetail so both
            // queries cover the same rows.
            string extra = "";
            if (custcd.Length > 0)   extra += " AND m.custcd_020 = @C";
            // This LIKE is added on top of the fixed condition in the query that matches the
            // trimmed column to 시장사입.
            if (orgb.Length > 0)     extra += " AND RTRIM(m.orgb_020) LIKE @O";
            if (busecd.Length > 0)   extra += " AND a.buse_120 = @B";

            // SUM(totqty_120) 기준 집계
            var rows = cn!.Query<ItemRow>($@"
                SELECT m.custcd_020, ISNULL(c.sangho_030,'') AS sangho,
                       a.jpcd_120, m.jpnm_020, m.danwi_020,
                       SUM(a.totqty_120) AS totqty
                  FROM WJ120 a
                  INNER JOIN WJ020 m ON a.jpcd_120 = m.jpcd_020
                  LEFT  JOIN WJ030 c ON m.custcd_020 = c.custcd_030 AND c.saup_030 = @S
                 WHERE a.saup_120=@S AND a.ymd_120 = @Y
                   AND RTRIM(m.orgb_020) = N'시장사입'
                   AND ISNULL(a.totqty_120,0) <> 0
                   AND a.gubun_120 = N'매출' " + extra + @"
                 GROUP BY m.custcd_020, c.sangho_030, a.jpcd_120, m.jpnm_020, m.danwi_020
                 ORDER BY c.sangho_030, m.custcd_020, a.jpcd_120 ASC",
                new { S = saup, Y = STYmd, C = custcd, O = orgb, B = busecd })!.AsList();

            // 수량내역 상세: custcd+jpcd → /qty/qty
            var qtyDetail = LoadQtyDetail(cn, saup, STYmd, orgb, busecd, custcd);

            // null marks "no supplier seen yet". This is how the loop tells the first row from a
            // change of supplier.
            string prevCust  = null!;
            string prevSangho = "";
            decimal custQty  = 0;

            // Control-break over the grouped rows. When the supplier code changes, the previous
            // supplier's subtotal is closed and the new header opened. E.g. A/P1 3, A/P2 2, B/P3 4
            // gives ▣A, P1, P2, 소계 5, ▣B, P3, 소계 4, 총합계 9.
            foreach (var r in rows)
            {
                string custcdVal = SS(r.custcd_020);
                string sangho    = SS(r.sangho);
                decimal itemQty  = r.totqty ?? 0;

                // Rows are ordered by supplier name, then code, so one code's items come in a
                // single run when each code has one name.
                if (prevCust == null || custcdVal != prevCust!)
                {
                    // No subtotal before the very first header.
                    if (prevCust != null) AddSubtotalRow(prevSangho, custQty);
                    AddHeaderRow(sangho);
                    custPrinted++;
                    custQty = 0;
                    prevCust  = custcdVal;
                    prevSangho = sangho;
                }

                // Key format "custcd|jpcd" must match the one LoadQtyDetail builds. A missing key
                // leaves the quantity column empty.
                string detailKey = custcdVal + "|" + SS(r.jpcd_120);
                qtyDetail.TryGetValue(detailKey, out string? detailStr);

                // Columns in grid order: item code, item name, slash list, total (blank when zero
                // via FmtQ), unit.
                dgv.Rows.Add(
                    SS(r.jpcd_120),
                    SS(r.jpnm_020),
                    detailStr,
                    FmtQ(itemQty),
                    SS(r.danwi_020));

                // The grouped SUM is added to both the running supplier subtotal and the grand
                // total.
                custQty += itemQty;
                TotQty  += itemQty;
                rowCount++;
            }

            // Closing rows are written only if at least one item row was written; an empty result
            // adds neither subtotal nor total.
            if (prevCust != null)
            {
                AddSubtotalRow(prevSangho, custQty);
                AddTotalRow(TotQty);
            }

            // The status line shows supplier and item counts with thousands separators and the
            // date as yy-MM-dd.
            lblStatus.Text = $"  조회 완료 — 매입처 {custPrinted:#,##0}개 / 상품 {rowCount:#,##0}건  /  매입일 {FmtYmd(STYmd)}";
            if (rowCount == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            // Errors are logged and shown. Rows added before the failure stay in the grid.
            ErrorLogger.Log("frmSAIP03.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            // Runs even when the query throws, so the grid repaints and the wait cursor is
            // cleared.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>수량내역 상세 로드 — custcd|jpcd → "/qty/qty" 형식</summary>
    private static Dictionary<string, string> LoadQtyDetail(
        SqlConnection cn, string saup, string ymd, string orgb, string busecd, string custcd)
    {
        // Returns "custcd|jpcd" → "/q1/q2/..." built from the single WJ120 rows behind each
        // grouped total. Ordinal comparison matches keys exactly as built.
        var dict = new Dictionary<string, string>(StringComparer.Ordinal);
        try
        {
            // Same optional filters as ProSearch, so each slash list covers the same rows as its
            // total.
            string extra = "";
            if (custcd.Length > 0)   extra += " AND m.custcd_020 = @C";
            if (orgb.Length > 0)     extra += " AND RTRIM(m.orgb_020) LIKE @O";
            if (busecd.Length > 0)   extra += " AND a.buse_120 = @B";

            // Not grouped: one row per WJ120 record, sorted so all records of one supplier/item
            // pair are adjacent and can be folded in one pass.
            var rows = cn!.Query<QtyDetailRow>($@"
                SELECT m.custcd_020, a.jpcd_120, a.totqty_120
                  FROM WJ120 a
                  INNER JOIN WJ020 m ON a.jpcd_120 = m.jpcd_020
                 WHERE a.saup_120=@S AND a.ymd_120 = @Y
                   AND RTRIM(m.orgb_020) = N'시장사입'
                   AND ISNULL(a.totqty_120,0) <> 0
                   AND a.gubun_120 = N'매출' " + extra + @"
                 ORDER BY m.custcd_020, a.jpcd_120 ASC",
                new { S = saup, Y = ymd, C = custcd, O = orgb, B = busecd })!;

            // One StringBuilder is reused for each key; it is flushed into the dictionary when the
            // key changes and once more after the loop.
            var sb = new StringBuilder();
            string? prevKey = null;
            foreach (var r in rows)
            {
                string key = SS(r.custcd_020) + "|" + SS(r.jpcd_120);
                // A new key stores the finished string for the previous key, then starts an empty
                // buffer.
                if (key != prevKey)
                {
                    if (prevKey != null) dict[prevKey] = sb.ToString();
                    sb.Clear();
                    prevKey = key;
                }
                // Each quantity is prefixed with '/'. With 3 and 1234.5 the result is
                // "/3/1,234.5"; null counts as 0, though the query already drops zero quantities.
                sb.Append('/').Append((r.totqty_120 ?? 0m).ToString("#,##0.##"));
            }
            // Stores the last group, which the in-loop flush never reaches.
            if (prevKey != null) dict[prevKey] = sb.ToString();
        }
        catch (Exception ex) { ErrorLogger.Log("frmSAIP03.LoadQtyDetail", ex); }
        // On an exception, the keys stored so far are kept and the rest of the detail column stays
        // blank.
        return dict;
    }

    /// <summary>
    /// Dapper row shape for the grouped query. Property names must match the SQL column aliases,
    /// including "sangho" and "totqty".
    /// </summary>
    private sealed class ItemRow
    {
        public string? custcd_020 { get; set; }
        public string? sangho     { get; set; }
        public string? jpcd_120   { get; set; }
        public string? jpnm_020   { get; set; }
        public string? danwi_020  { get; set; }
        public decimal? totqty    { get; set; }
    }

    /// <summary>
    /// Row shape for the ungrouped detail query; names match the selected column names.
    /// </summary>
    private sealed class QtyDetailRow
    {
        public string?  custcd_020 { get; set; }
        public string?  jpcd_120   { get; set; }
        public decimal? totqty_120 { get; set; }
    }

    /// <summary>
    /// Supplier header row: the name with a ▣ marker in the 품명 column, bold, on a light blue
    /// background.
    /// </summary>
    private void AddHeaderRow(string sangho)
    {
        // Rows.Add returns the new row's index, which is used to style just that row.
        int ri = dgv.Rows.Add("", "▣ " + sangho, "", "", "");
        var s = dgv.Rows[ri].DefaultCellStyle;
        s.BackColor = Color.FromArgb(222, 230, 244);
        s.ForeColor = Color.Black;
        s.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
    }

    /// <summary>
    /// Subtotal row: label in the name column and the quantity in 합계. The sangho argument is not
    /// written to the row.
    /// </summary>
    private void AddSubtotalRow(string sangho, decimal qty)
    {
        int ri = dgv.Rows.Add("", "소계", "", FmtQ(qty), "");
        var s = dgv.Rows[ri].DefaultCellStyle;
        s.BackColor = Color.FromArgb(236, 240, 248);
        s.ForeColor = Color.Black;
        s.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
    }

    /// <summary>
    /// Grand-total row, shaded darker than the subtotal rows.
    /// </summary>
    private void AddTotalRow(decimal qty)
    {
        int ri = dgv.Rows.Add("", "총합계", "", FmtQ(qty), "");
        var s = dgv.Rows[ri].DefaultCellStyle;
        s.BackColor = Color.FromArgb(210, 218, 235);
        s.ForeColor = Color.Black;
        s.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
    }

    // ══════════════════════════════════════════════════════════
    // 버튼 핸들러
    // ══════════════════════════════════════════════════════════

    private void btnSearch_Click(object? sender, EventArgs e)   => ProSearch();
    /// <summary>
    /// Toolbar buttons call the same methods as the F9, F10 and Esc shortcuts.
    /// </summary>
    private void btnPrint_Click(object? sender, EventArgs e)    => DoPrint();
    private void btnExcel_Click(object? sender, EventArgs e)    => DoExcel();
    /// <summary>
    /// Opens the shared printer setup dialog, owned by this form.
    /// </summary>
    private void btnSettings_Click(object? sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, EventArgs e)    => Close();

    /// <summary>
    /// Prints the grid as it stands, with header and subtotal rows included, titled 사입품매입장 and with
    /// the condition line beneath.
    /// </summary>
    private void DoPrint()
    {
        // An empty grid shows a message instead of printing.
        if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
        GridReportHelper.PrintGrid(this, dgv, "사입품매입장", BuildCond());
    }

    private void DoExcel()
    {
        if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
        // The export title includes the date read from the boxes at export time.
        GridReportHelper.ExcelExport(this, dgv, "사입품매입장 " + FmtYmd(StYmd()), BuildCond());
    }

    /// <summary>
    /// Describes the filters as one bracketed line, e.g. "[ 매입일 : yy-MM-dd   주문구분 : 시장사입 ]". 주문구분
    /// always appears (전체 when blank); department and supplier appear only when set.
    /// </summary>
    private string BuildCond()
    {
        var parts = new List<string>();
        parts.Add("매입일 : " + FmtYmd(StYmd()));
        string ord = SS(cboOrGb.Text);
        parts.Add(ord.Length > 0 ? $"주문구분 : {ord}" : "주문구분 : 전체");
        string buse = SS(cboBuse.Text);
        if (buse.Length > 0) parts.Add($"영업부서 : {buse}");
        string custNm = SS(txtCustNm.Text);
        if (custNm.Length > 0) parts.Add($"매입처 : {custNm}");
        // Parts are joined with three spaces inside square brackets.
        return "[ " + string.Join("   ", parts) + " ]";
    }

    // ══════════════════════════════════════════════════════════
    // 헬퍼
    // ══════════════════════════════════════════════════════════

    private string StYmd() =>
        txtSTYY.Text.Trim().PadLeft(4, '0') +
        txtSTMM.Text.Trim().PadLeft(2, '0') +
        txtSTDD.Text.Trim().PadLeft(2, '0');

    /// <summary>
    /// Returns the text before the first space of the combo text, so "10 영업1팀" gives "10". Text
    /// without a space is returned whole, and empty text gives "".
    /// </summary>
    private static string CodeOf(ComboBox cbo)
    {
        string t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        // The text is already trimmed, so a space can only appear after at least one character; sp
        // > 0 just guards the slice.
        int sp = t.IndexOf(' ');
        return (sp > 0 ? t[..sp] : t).Trim();
    }

    /// <summary>
    /// Turns null into "" and trims it, so later checks can use Length without a null test.
    /// </summary>
    private static string SS(string s) => (s ?? "").Trim();

    /// <summary>
    /// Exact yyyyMMdd check with the invariant culture: a day that does not exist in that month
    /// fails.
    /// </summary>
    private static bool IsYmd8(string s) =>
        DateTime.TryParseExact(s, "yyyyMMdd",
            CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

    /// <summary>
    /// Formats yyyyMMdd as yy-MM-dd by dropping the century. Input shorter than 8 characters is
    /// returned unchanged, and null becomes "".
    /// </summary>
    private static string FmtYmd(string ymd)
    {
        if (ymd == null || ymd.Length < 8) return ymd ?? "";
        return ymd[2..4] + "-" + ymd[4..6] + "-" + ymd[6..8];
    }

    /// <summary>
    /// Zero gives a blank cell. Other values get thousands separators and up to two decimals, e.g.
    /// 1500 → "1,500", 2.5 → "2.5".
    /// </summary>
    private static string FmtQ(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    // ══════════════════════════════════════════════════════════
    // 화면 설정 저장 / 복원 (Registry HKCU)
    // ══════════════════════════════════════════════════════════

    private void SaveSettings()
    {
        // Writes the four bounds as DWORDs under HKCU. Any registry error is ignored so saving
        // never stops a resize or close.
        try
        {
            // CreateSubKey opens the key or creates it on first save.
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT",   Left,   Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_TOP",    Top,    Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH",  Width,  Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { }
    }

    /// <summary>
    /// With no saved key the designer size stays. Missing values fall back to 30,30 and 1180×720,
    /// and width and height never go below MinimumSize.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            // Opened read-only; a missing key returns null and nothing is changed.
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // The saved position is used as is; only the size is clamped.
            SetBounds(
                Convert.ToInt32(key.GetValue("FORM_LEFT",   30)),
                Convert.ToInt32(key.GetValue("FORM_TOP",    30)),
                Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH",  1180)), MinimumSize.Width),
                Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT",  720)), MinimumSize.Height));
        }
        catch { }
    }

    // ══════════════════════════════════════════════════════════
    // InitializeComponent_Impl
    // ══════════════════════════════════════════════════════════

    private void InitializeComponent_Impl()
    {
        // All controls are created before event wiring and layout so every handler and Style call
        // gets a live object.
        tsMain    = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint  = new ToolStripButton();
        btnExcel  = new ToolStripButton();
        btnSettings = new ToolStripButton();
        btnClose  = new ToolStripButton();

        pnlSearch   = new Panel();
        txtSTYY     = new TextBox();
        txtSTMM     = new TextBox();
        txtSTDD     = new TextBox();
        btnCal      = new Button();
        cboOrGb     = new ComboBox();
        cboBuse     = new ComboBox();
        txtCustCd   = new TextBox();
        txtCustNm   = new TextBox();
        btnPickCust = new Button();

        dgv     = new DataGridView();
        stBar   = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // ── 이벤트 연결 ──────────────────────────────────────
        btnSearch.Click   += btnSearch_Click;
        // Each date box shares one KeyDown and one Enter handler; the handlers tell the boxes
        // apart by the sender.
        btnPrint.Click    += btnPrint_Click;
        btnExcel.Click    += btnExcel_Click;
        btnSettings.Click += btnSettings_Click;
        btnClose.Click    += btnClose_Click;
        txtSTYY.KeyDown   += date_KeyDown;
        txtSTYY.Enter     += txt_Enter;
        txtSTMM.KeyDown   += date_KeyDown;
        txtSTMM.Enter     += txt_Enter;
        txtSTDD.KeyDown   += date_KeyDown;
        txtSTDD.Enter     += txt_Enter;
        btnCal.Click      += btnCal_Click;
        txtCustCd.KeyDown += txtCustCd_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        txtCustNm.KeyDown += txtCustNm_KeyDown;
        btnPickCust.Click += btnPickCust_Click;

        // Layout is suspended while many properties change and resumed at the end with a single
        // PerformLayout.
        SuspendLayout();

        // ── Form ─────────────────────────────────────────────
        Text            = "사입품매입장";
        Tag             = "FRMSAIP03";
        // This Size overrides the ClientSize set in InitializeComponent, and MinimumSize is in
        // place before RestoreSettings clamps against it.
        BackColor       = Color.FromArgb(240, 242, 248);
        AutoScaleMode   = AutoScaleMode.None;
        MinimumSize     = new Size(1020, 600);
        // Required for ProcessCmdKey shortcuts to see keys while any child has focus.
        KeyPreview      = true;
        // The same 1180×720 is the RestoreSettings default, so first run and a missing key look
        // the same.
        Size            = new Size(1180, 720);

        // ── tsMain ───────────────────────────────────────────
        tsMain.BackColor    = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle    = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer     = new DarkRenderer();

        // Each button is fixed at 96×32 with a generated letter icon and its own background color.
        SetTsBtn(btnSearch,   "조회(F6)",
                 Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,    "인쇄(F9)",
                 Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,    "엑셀(F10)",
                 Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnSettings, "설정",
                 Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose,    "종료(ESC)",
                 Ic("X"), Color.FromArgb(140, 30, 30));

        // Separators split search from output (print, Excel) and from settings and close.
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnExcel, new ToolStripSeparator(),
            btnSettings, btnClose,
        });

        // ── pnlSearch ────────────────────────────────────────
        pnlSearch.Dock      = DockStyle.Top;
        // 48 px fits a 22 px header label at y 1 over 24–26 px inputs at y 23.
        pnlSearch.Height    = 48;
        pnlSearch.BackColor = Color.FromArgb(228, 232, 242);

        // Each filter gets a header label whose x and width match the inputs below it, so labels
        // and boxes line up as columns.
        AddHdr(pnlSearch, "매입일", 2, 1, 150);
        StyleNum(txtSTYY, 2, 23, 48);
        StyleNum(txtSTMM, 50, 23, 34);
        StyleNum(txtSTDD, 84, 23, 34);
        // Centers the digits in the date boxes, overriding the left alignment StyleNum sets.
        txtSTYY.TextAlign = HorizontalAlignment.Center;
        txtSTMM.TextAlign = HorizontalAlignment.Center;
        txtSTDD.TextAlign = HorizontalAlignment.Center;
        StyleCalBtn(btnCal, 126, 23);

        AddHdr(pnlSearch, "주문구분", 152, 1, 120);
        StyleCbo(cboOrGb, 152, 23, 120);

        AddHdr(pnlSearch, "영업부서", 272, 1, 150);
        StyleCbo(cboBuse, 272, 23, 150);

        AddHdr(pnlSearch, "매입처", 422, 1, 324);
        StyleName(txtCustNm, 422, 23, 210);
        // The read-only code box sits beside the name box; only the search dialog fills it.
        StyleCode(txtCustCd, 632, 23, 80);
        // Korean input mode for typing supplier names.
        txtCustNm.ImeMode = ImeMode.Hangul;
        StylePickBtn(btnPickCust, 712, 23);

        // The header labels were already added by AddHdr; this adds the inputs.
        pnlSearch.Controls.AddRange(new Control[]
        {
            txtSTYY, txtSTMM, txtSTDD, btnCal,
            cboOrGb, cboBuse,
            txtCustCd, txtCustNm, btnPickCust,
        });

        // ── dgv ──────────────────────────────────────────────
        ConfigGrid(dgv, 24);
        // The grid is added to Controls first, so Fill gets the space left after the top panel,
        // toolbar and status bar dock.
        dgv.Dock = DockStyle.Fill;

        // Five columns in the order ProSearch and the Add*Row methods pass values: 품번, 품명, 수량내역,
        // 합계, 단위.
        dgv.Columns.Add(NewCol("품번",    150, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명",    280, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("수량내역", 320, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("합계",    110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("단위",     70, ContentAlignment.MiddleCenter));

        dgv.DefaultCellStyle.ForeColor = Color.Black;

        // Sorting is turned off because reordering would separate header, subtotal and total rows
        // from their items.
        foreach (DataGridViewColumn c in dgv.Columns)
        {
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            c.ReadOnly = true;
        }

        // ── stBar ────────────────────────────────────────────
        stBar.BackColor  = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        // A new bold font is built here and not shared with _tbFont.
        lblStatus.Font      = new Font("굴림", 10, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docking runs in reverse of this add order: the status bar and toolbar take the edges
        // first, then the panel, and the grid fills the rest.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // Attaches the shared date-part input formatting to each box.
        DateInputFormatter.AttachYY(txtSTYY);
        DateInputFormatter.AttachMM(txtSTMM);
        DateInputFormatter.AttachDD(txtSTDD);

        // Layout resumes without an immediate pass; PerformLayout then applies all pending layout
        // at once.
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Creates a bordered, centered, fixed 22 px high label and adds it straight to the parent.
    /// </summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text      = text,
            Font      = _lblFont,
            AutoSize  = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        // Height is fixed at 22 so the label ends just above inputs placed at y 23.
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    /// <summary>
    /// Styles a date-part box. Its left alignment is overridden to center for the three date boxes.
    /// </summary>
    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font        = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor   = Color.White;
        tb.TextAlign   = HorizontalAlignment.Left;
    }

    /// <summary>
    /// Style for the supplier code box: gray background and read-only, so only DoCustSearch can
    /// change it.
    /// </summary>
    private static void StyleCode(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font        = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor   = Color.FromArgb(235, 235, 235);
        tb.TextAlign   = HorizontalAlignment.Left;
        // Read-only also explains why its KeyDown handler only reacts to Enter.
        tb.ReadOnly    = true;
    }

    /// <summary>
    /// Input box style that keeps the default text alignment.
    /// </summary>
    private static void StyleName(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font        = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor   = Color.White;
    }

    /// <summary>
    /// DropDownList makes the combos selection-only, so CodeOf and the filters only ever see listed
    /// entries or the blank one.
    /// </summary>
    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    /// <summary>
    /// Flat 34×26 calendar button. TabStop is off so tabbing goes from the date boxes to the
    /// combos.
    /// </summary>
    private static void StyleCalBtn(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 26);
        b.Text      = "📅";
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.Font      = new Font("Segoe UI Symbol", 10);
        b.Cursor    = Cursors.Hand;
        b.TabStop   = false;
        b.FlatAppearance.BorderSize = 0;
    }

    /// <summary>
    /// Same look as the calendar button but with a search glyph; also left out of the tab order.
    /// </summary>
    private static void StylePickBtn(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 26);
        b.Text      = "🔍";
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.Font      = new Font("Segoe UI Symbol", 10);
        b.Cursor    = Cursors.Hand;
        b.TabStop   = false;
        b.FlatAppearance.BorderSize = 0;
    }

    /// <summary>
    /// Shared grid setup: read-only, single full-row selection, no user-added rows, fixed column
    /// widths and a dark header that matches the toolbar.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor     = Color.White;
        g.BorderStyle         = BorderStyle.None;
        g.RowHeadersVisible   = false;
        g.AllowUserToAddRows  = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode       = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect         = false;
        // The grid is read-only as a whole, and the columns are also set read-only later.
        g.ReadOnly            = true;
        g.Font        = new Font("굴림", 10, FontStyle.Bold);
        g.GridColor           = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        // Sets the height for each row added afterwards, including header and total rows.
        g.RowTemplate.Height  = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    /// <summary>
    /// Builds a text column with the given header and width, and black text in the given alignment.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Maps the three middle alignments to their grid equivalents; any other value falls back
        // to middle-left.
        var da = align switch
        {
            ContentAlignment.MiddleLeft   => DataGridViewContentAlignment.MiddleLeft,
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft,
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width      = width,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = da,
                ForeColor = Color.Black,
            },
        };
    }

    /// <summary>
    /// Fixed-size toolbar button: icon on the left, label on the right, white bold text on the
    /// given background color.
    /// </summary>
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text       = txt;
        b.AutoSize   = false;
        b.Size       = new Size(96, 32);
        b.Image      = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign  = ContentAlignment.MiddleRight;
        b.BackColor  = bg;
        b.ForeColor  = Color.White;
        b.Font       = new Font("굴림", 10, FontStyle.Bold);
        b.Padding    = new Padding(4, 0, 6, 0);
    }

    /// <summary>
    /// Draws one white, centered, bold letter on a transparent 20×20 bitmap to use as a toolbar
    /// icon.
    /// </summary>
    private static Image Ic(string letter)
    {
        // The bitmap is returned to the caller and kept as the button image, so it is not disposed
        // here.
        var bmp = new Bitmap(20, 20);
        using (var g = Graphics.FromImage(bmp))
        {
            g.SmoothingMode      = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint  = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            using (var f = new Font("굴림", 10, FontStyle.Bold))
            using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        }
        return bmp;
    }

    /// <summary>
    /// Professional renderer driven by DarkColors so the toolbar paints a flat dark background.
    /// </summary>
    private sealed class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    /// <summary>
    /// All gradient stops and the border use one color, so the toolbar shows as a solid band
    /// matching the status bar and grid header.
    /// </summary>
    private sealed class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
    }

    // ══════════════════════════════════════════════════════════
    // Designer
    // ══════════════════════════════════════════════════════════

    protected override void Dispose(bool disposing)
    {
        // components is disposed only on an explicit dispose; base.Dispose runs in finally so it
        // is reached even if that throws.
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
    /// Minimal designer setup: size, name, title and the four form events. Controls are built
    /// afterwards in InitializeComponent_Impl.
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        SuspendLayout();
        AutoScaleMode = AutoScaleMode.None;
        ClientSize    = new Size(1180, 720);
        Name          = "frmSAIP03";
        Text          = "사입품매입장";
        Load       += Form_Load;
        Shown      += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize     += Form_Resize;
        ResumeLayout(false);
    }
}
