/*
 * Shows, for one event chosen from WJ025, that event's products with their event sale and purchase
 * box and unit prices beside base prices and A prices, for the selected price grade. Load restores
 * the saved window bounds and fills two parallel combos, one of names and one of sequence numbers,
 * from WJ025. ProSearch parses the sequence combo's text, so the two combos must stay
 * index-aligned. ProSearch builds a LedgerQuery from the business code, sequence and grade letter,
 * reads rows through SalesService or the API client depending on login, and writes them into the
 * grid by column position. Print and Excel reuse the filled grid with a condition line, and the
 * window bounds go to the current user's registry on resize and close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 행사박스단가조회 — 행사(WJ025)를 골라 그 행사 상품(WJ026)의 매출·매입 행사단가를 상품 기준단가와
/// 나란히 보여 준다 (SalesService.GetEventBoxSales). 행사 입력은 frmDN0026 에서 한다.
/// </summary>
public class frmDN0027 : Form
{
    /// <summary>
    /// Per-user registry key under HKEY_CURRENT_USER that holds FORM_LEFT, FORM_TOP, FORM_WIDTH and
    /// FORM_HEIGHT; SaveSettings creates it while RestoreSettings only opens it.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0027";
    /// <summary>
    /// Stays false until Shown fires, so the Resize events raised by the constructor's Size and by
    /// RestoreSettings' SetBounds during Load are not written back.
    /// </summary>
    private bool _formShown;

    private readonly ToolStrip tsMain = new ToolStrip();
    private readonly ToolStripButton btnSearch = new ToolStripButton();
    private readonly ToolStripButton btnPrint = new ToolStripButton();
    private readonly ToolStripButton btnExcel = new ToolStripButton();
    private readonly ToolStripButton btnPrintSetup = new ToolStripButton();
    private readonly ToolStripButton btnClose = new ToolStripButton();
    private readonly Panel pnlSearch = new Panel();
    private readonly ComboBox cboEvent = new ComboBox();
    private readonly ComboBox cboSeq = new ComboBox();
    private readonly ComboBox cboDANGB = new ComboBox();
    private readonly DataGridView dgv = new DataGridView();
    private readonly StatusStrip stBar = new StatusStrip();
    private readonly ToolStripStatusLabel lblStatus = new ToolStripStatusLabel();

    /// <summary>
    /// Dapper target for the LoadEventCombos query; the properties match the SQL aliases seq and
    /// nm, not the table's column names.
    /// </summary>
    private sealed class EventRow
    {
        public int seq { get; set; }
        public string? nm { get; set; }
    }

    public frmDN0027()
    {
        Text = "행사박스단가조회";
        Tag = "FRMDN0027";
        KeyPreview = true;
        Size = new Size(1300, 700);

        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Renderer = new DarkRenderer();
        ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", null, ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(btnPrint, "인쇄(F9)", null, ToolBarHelper.TbColorPrint);
        ToolBarHelper.SetTsBtn(btnExcel, "엑셀(F10)", null, ToolBarHelper.TbColorExcel);
        ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", null, ToolBarHelper.TbColorPrintSetup);
        ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", null, ToolBarHelper.TbColorClose);
        tsMain.Items.AddRange(new ToolStripItem[]
            { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });
        // The toolbar clicks and the function keys in ProcessCmdKey call the same methods, so a
        // change to one action covers both paths.
        btnSearch.Click += (s, e) => ProSearch();
        btnPrint.Click += (s, e) => DoPrint();
        btnExcel.Click += (s, e) => DoExcel();
        btnPrintSetup.Click += (s, e) => AppGlobals.ShowPrinterSetupDialog(this);
        btnClose.Click += (s, e) => Close();

        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 54;
        pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
        var font = new Font("굴림", 10F, FontStyle.Bold);
        // Each header label uses the same x and width as the combo under it (label at y 2, combo
        // at y 25), so header and combo line up column by column.
        AddHdr("행사명", 2, 220);
        cboEvent.SetBounds(2, 25, 220, 24); cboEvent.Font = font;
        cboEvent.DropDownStyle = ComboBoxStyle.DropDownList;
        AddHdr("번호", 222, 60);
        cboSeq.SetBounds(222, 25, 60, 24); cboSeq.Font = font;
        cboSeq.DropDownStyle = ComboBoxStyle.DropDownList;
        AddHdr("단가구분", 282, 60);
        cboDANGB.SetBounds(282, 25, 60, 24); cboDANGB.Font = font;
        cboDANGB.DropDownStyle = ComboBoxStyle.DropDownList;
        cboDANGB.Items.AddRange(new object[] { "A", "B", "C", "D", "E", "F", "G", "H" });
        // Index 1 preselects "B", so a search run without touching this combo sends DanGb "B".
        cboDANGB.SelectedIndex = 1;
        pnlSearch.Controls.AddRange(new Control[] { cboEvent, cboSeq, cboDANGB });
        // 행사명과 번호 콤보는 같은 순서로 채워져 있어 한쪽을 고르면 다른 쪽도 같은 줄로 맞춘다.
        cboEvent.SelectedIndexChanged += (s, e) => { if (cboSeq.SelectedIndex != cboEvent.SelectedIndex) cboSeq.SelectedIndex = cboEvent.SelectedIndex; };
        // The inequality guard ends the back-and-forth: setting the other combo raises its own
        // SelectedIndexChanged, which finds the indexes already equal and stops.
        cboSeq.SelectedIndexChanged += (s, e) => { if (cboEvent.SelectedIndex != cboSeq.SelectedIndex) cboEvent.SelectedIndex = cboSeq.SelectedIndex; };

        dgv.Dock = DockStyle.Fill;
        dgv.AllowUserToAddRows = false;
        dgv.AllowUserToDeleteRows = false;
        dgv.ReadOnly = true;
        dgv.RowHeadersVisible = false;
        dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        // Column order here must match the value order in ProSearch's dgv.Rows.Add, which fills
        // cells by position, not by name; the last argument right-aligns the money columns.
        AddCol("eabarcode", "바코드", 110, false);
        AddCol("jpcd", "코드", 70, false);
        AddCol("jpnm", "상품명", 220, false);
        AddCol("unit", "규격", 80, false);
        AddCol("danwi", "단위", 50, false);
        AddCol("slboxga", "행사매출박스가", 100, true);
        AddCol("sleaga", "행사매출낱개가", 100, true);
        AddCol("mst_box", "기준박스가", 90, true);
        AddCol("mst_ea", "기준낱개가", 90, true);
        AddCol("ibboxga", "행사매입박스가", 100, true);
        AddCol("ibeaga", "행사매입낱개가", 100, true);
        AddCol("a_box", "A박스가", 80, true);
        AddCol("a_ea", "A낱개가", 80, true);
        AddCol("sangho", "매입처", 150, false);

        stBar.Items.Add(lblStatus);
        // Docking is laid out from the last added control backwards, so the status bar and toolbar
        // take the edges, the search panel sits under the toolbar, and dgv, added first, fills
        // what is left.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // Bounds are restored before the combos are filled; LoadEventCombos selecting index 0 also
        // sets cboSeq through the sync handlers, so a search can run right away.
        Load += (s, e) => { RestoreSettings(); LoadEventCombos(); };
        Shown += (s, e) => { _formShown = true; cboEvent.Focus(); };
        Resize += (s, e) => { if (_formShown && WindowState != FormWindowState.Minimized) SaveSettings(); };
        // Bounds are not saved while minimized; the tab key passed to frmMain is the same string
        // as Tag.
        FormClosed += (s, e) => { if (WindowState != FormWindowState.Minimized) SaveSettings(); (MdiParent as frmMain)?.RemoveMenuTab("FRMDN0027"); };
    }

    private void AddHdr(string text, int x, int w)
    {
        pnlSearch.Controls.Add(new Label
        {
            Text = text, Location = new Point(x, 2), Size = new Size(w, 22), AutoSize = false,
            TextAlign = ContentAlignment.MiddleCenter, BorderStyle = BorderStyle.FixedSingle,
            BackColor = Color.FromArgb(214, 219, 227), Font = new Font("굴림", 9.5F, FontStyle.Bold)
        });
    }

    private void AddCol(string name, string header, int width, bool number)
    {
        var col = new DataGridViewTextBoxColumn { Name = name, HeaderText = header, Width = width };
        if (number) col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
        dgv.Columns.Add(col);
    }

    /// <summary>
    /// Runs before the focused control sees the key, and returning true swallows it; keyData
    /// carries modifiers, so Shift+F6 and similar fall through to the base handling.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: DoPrint(); return true;
            case Keys.F10: DoExcel(); return true;
            case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // 행사 콤보 (WJ025, 최근 번호부터) — 첫 행사를 고른다.
    private void LoadEventCombos()
    {
        try
        {
            List<EventRow> rows;
            // The query finishes before the combos are cleared, so on a database error the old
            // items stay and the exception is only logged.
            using (var conn = DbHelper.GetMainConnection())
                rows = conn.Query<EventRow>(
                    "SELECT seq_025 AS seq, event_025 AS nm FROM WJ025 WHERE saup_025=@SP ORDER BY seq_025 DESC",
                    new { SP = AppGlobals.SaupCd }).AsList();
            cboEvent.Items.Clear();
            cboSeq.Items.Clear();
            // Both combos get one item per row in the same order, highest seq_025 first, which the
            // index sync relies on; a null name becomes an empty entry.
            foreach (var r in rows)
            {
                cboEvent.Items.Add(r.nm ?? "");
                cboSeq.Items.Add(r.seq.ToString());
            }
            // Index 0 is the newest event; with no rows nothing is selected and ProSearch will ask
            // for an event.
            if (cboEvent.Items.Count > 0) cboEvent.SelectedIndex = 0;
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN0027.LoadEventCombos", ex); }
    }

    public void ProSearch()
    {
        // cboSeq is a DropDownList, so its Text is the selected number, or empty when nothing is
        // selected, which fails the parse; text "12" gives seq 12.
        if (!int.TryParse(cboSeq.Text.Trim(), out int seq))
        {
            MessageBox.Show("행사를 선택하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            cboEvent.Focus();
            return;
        }
        Cursor = Cursors.WaitCursor;
        // Cleared before the fetch, so a failed search leaves an empty grid rather than the
        // previous event's rows.
        dgv.Rows.Clear();
        try
        {
            var query = new LedgerQuery { Saup = AppGlobals.SaupCd, Seq = seq, DanGb = cboDANGB.Text.Trim() };
            IReadOnlyList<EventBoxSalesRow> rows;
            // API 로그인이 없으면 DB 를 바로 읽고, 있으면 API 로 받는다.
            if (!QuatafenApiClient.Instance.IsLoggedIn)
                rows = new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetEventBoxSales(query);
            else
                rows = (IReadOnlyList<EventBoxSalesRow>?)QuatafenApiClient.Instance.GetEventBoxSalesAsync(query).GetAwaiter().GetResult()
                       ?? new List<EventBoxSalesRow>();
            foreach (var r in rows)
                dgv.Rows.Add(S(r.eabarcode), S(r.jpcd), S(r.jpnm), S(r.unit), S(r.danwi),
                    N(r.slboxga), N(r.sleaga), N(r.mst_box), N(r.mst_ea),
                    N(r.ibboxga), N(r.ibeaga), N(r.a_box), N(r.a_ea), S(r.sangho));
            // The count uses #,##0, so 1234 rows shows as "1,234건".
            lblStatus.Text = $"  조회 완료 — {rows.Count:#,##0}건";
            if (rows.Count == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0027.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { Cursor = Cursors.Default; }
    }

    private void DoPrint()
    {
        // Both output actions work from rows already in the grid and never re-query; an empty grid
        // stops here.
        if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
        GridReportHelper.PrintGrid(this, dgv, Text, BuildCond());
    }

    private void DoExcel()
    {
        if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
        GridReportHelper.ExcelExport(this, dgv, Text, BuildCond());
    }

    /// <summary>
    /// Condition line for print and Excel; seq "12", event "X" and grade "B" give "[ 행사 : 12 X
    /// 단가구분 : B ]".
    /// </summary>
    private string BuildCond() =>
        "[ 행사 : " + cboSeq.Text.Trim() + " " + cboEvent.Text.Trim() + "   단가구분 : " + cboDANGB.Text.Trim() + " ]";

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens or creates the key; any registry error is swallowed, so a resize
            // or close never fails because of it.
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key is null) return;
            key.SetValue("FORM_LEFT", Left);
            key.SetValue("FORM_TOP", Top);
            key.SetValue("FORM_WIDTH", Width);
            key.SetValue("FORM_HEIGHT", Height);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            // OpenSubKey returns null when nothing was saved yet, which keeps the constructor's
            // 1300x700 size; each missing value falls back to 30, 30, 1300 or 700.
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key is null) return;
            SetBounds(Convert.ToInt32(key.GetValue("FORM_LEFT", 30)), Convert.ToInt32(key.GetValue("FORM_TOP", 30)),
                Convert.ToInt32(key.GetValue("FORM_WIDTH", 1300)), Convert.ToInt32(key.GetValue("FORM_HEIGHT", 700)));
        }
        catch { }
    }

    /// <summary>
    /// Trims text values and turns null into an empty cell.
    /// </summary>
    private static string S(string? s) => (s ?? "").Trim();
    /// <summary>
    /// Blanks both null and zero and shows other values as whole numbers with thousands separators,
    /// so 12500m gives "12,500".
    /// </summary>
    private static string N(decimal? v) => (v ?? 0m) == 0m ? "" : v!.Value.ToString("#,##0");
}
