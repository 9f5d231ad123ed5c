/*
 * Registers stock-count (실사) slips. The user picks an end date, a center, an optional location and
 * a slip number, then fills a grid with each item's current and counted box/each quantities and
 * saves it as one slip in WJ180. The grid can be loaded from an existing slip, built from items
 * not yet counted, or filled line by line through the quick-entry row. Current stock comes from
 * WJ310 daily rows: the month-start balance up to the day before, plus that day's movements.
 * Confirming rewrites the month's WJ190 rows and the WJ310 count adjustments. The '수량 2단위' rule
 * decides whether box columns are shown or folded into each counts, and _formShown and
 * _suppressJun stop combo changes from starting searches before or during updates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen;

/// <summary>frmDNTT1801 — 재고미실사등록 [WJ180] (재고실사자료).</summary>
public class frmDNTT1801 : Form
{
    /// <summary>
    /// Registry subkey under HKEY_CURRENT_USER that holds the window bounds. RestoreSettings reads
    /// it and SaveSettings writes it.
    /// </summary>
    private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmDNTT1801";
    /// <summary>
    /// Set only in Form_Shown. Until then, combo-change handlers and ProMaxNo do not run ProSearch
    /// and Resize does not save bounds, so the setup in Form_Load neither queries the grid nor
    /// overwrites the stored geometry.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// True while ProMaxNo rebuilds the slip combo or ProSaveAll writes a newly allocated slip
    /// number into it, so cboJunNo_SelectedIndexChanged skips the search those changes would
    /// otherwise trigger.
    /// </summary>
    private bool _suppressJun;
    /// <summary>CellEndEdit(BeginInvoke) 재계산 재진입 방지 가드.</summary>
    private bool _gridSyncing;

    // 빠른 입력 행 배치 (머리글 y / 입력칸 y)
    private const int ItemLeft = 2;
    /// <summary>
    /// The right edge and the header/input y positions of the quick-entry row.
    /// InitializeComponent_Impl and ApplyQtyRule pass the same values to SlotLayout.Apply, so a
    /// re-layout after a visibility change keeps the row in place.
    /// </summary>
    private const int ItemRight = 878;
    private const int ItemHdrY = 49;
    private const int ItemInY = 71;

    private System.ComponentModel.IContainer components;
    private ToolStrip tsMain;
    private ToolStripButton btnSave;
    private ToolStripButton btnDelete;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtStYY;
    private TextBox txtStMM;
    private TextBox txtStDD;
    private Button btnStPick;
    private TextBox txtEdYY;
    private TextBox txtEdMM;
    private TextBox txtEdDD;
    private Button btnEdPick;
    private ComboBox cboCenterCd;
    private ComboBox cboLotCd;
    private ComboBox cboJunNo;
    private TextBox txtJpNm;
    private Label lblJpCd;
    private TextBox txtUnit;
    private TextBox txtDanwi;
    private TextBox txtCnt;
    private TextBox txtHBox;
    private TextBox txtHEa;
    private TextBox txtSilBox;
    private TextBox txtSilEa;
    private TextBox txtBuBox;
    private TextBox txtBuEa;
    private Button btnDelJp;
    private Button btnAllMiss;
    private Button btnDealMiss;
    private Button btnJpMiss;
    private Button btnConfirm;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    // 빠른 입력 행 — 상품명 / 코드 / 규격 / 단위 / 입수 / 현박스 / 현낱개 / 실박스 / 실낱개 / 박스부족 / 낱개부족
    private readonly List<LayoutSlot> _itemSlots = new List<LayoutSlot>();

    /// <summary>
    /// Shared static fonts for header labels and input boxes. They are created once and used by
    /// every instance's controls.
    /// </summary>
    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

    /// <summary>
    /// InitializeComponent has an empty body; InitializeComponent_Impl builds, wires and styles
    /// every control. It runs before the form-level handlers are attached, so Form_Load always
    /// finds the controls and MinimumSize in place.
    /// </summary>
    public frmDNTT1801()
    {
        InitializeComponent();
        InitializeComponent_Impl();

        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize  += Form_Resize;
    }

    /// <summary>
    /// The order matters. Combos must be filled before ProMaxNo reads the center and location
    /// codes, and the date boxes must hold today's date before AcYmdEnd builds the slip-list date.
    /// No search runs here because _formShown is still false.
    /// </summary>
    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        LoadCombos();
        InitDateInputs();
        ApplyQtyRule();
        ProMaxNo();
    }

    /// <summary>
    /// Setting the flag first lets later combo changes search. ApplyGridQtyRule is queued with
    /// BeginInvoke, so it runs after this handler returns rather than inside the Shown event.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        BeginInvoke(new Action(ApplyGridQtyRule));
        txtStYY.Focus();
    }

    /// <summary>
    /// Bounds are saved only when the window is not minimized, so a minimized position is never
    /// stored. The owning MDI frame, when it is a frmMain, is then told to drop this screen's menu
    /// tab.
    /// </summary>
    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMDNTT1801");
    }

    /// <summary>
    /// After the first show, every resize writes the current bounds to the registry, so the last
    /// size survives even without a clean close.
    /// </summary>
    private void Form_Resize(object sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// Maps F6/F8/F9/F10/F11/F12/Esc to the same actions as the toolbar buttons. Returning true
    /// consumes the key; every other key goes to the base handling.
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
            case Keys.F9:
                GridReportHelper.PrintGrid(this, dgv, "재고미실사등록", BuildCond());
                return true;
            case Keys.F10:
                GridReportHelper.ExcelExport(this, dgv, "재고미실사등록", BuildCond());
                return true;
            case Keys.F11:
                DoDelete();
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

    /// <summary>낱개만 쓰기 — AppSetting 재고수량 규칙이 박스를 쓰지 않을 때.</summary>
    private bool EaOnly => !QtyRule.UseBoxQty(_qtyRule);
    /// <summary>
    /// Holds the stock quantity rule read from AppSetting in ApplyQtyRule. The default '2' (boxes
    /// and eaches) applies until that read succeeds; EaOnly is derived from it on each access.
    /// </summary>
    private char _qtyRule = '2';

    /// <summary>
    /// '수량 2단위' 에 따라 보이기 결정: 2 → 박스·낱개 둘 다 / 그 외 → 낱개만 (박스 칸 숨김)
    /// </summary>
    private void ApplyQtyRule()
    {
        try
        {
            // If reading the setting throws, the catch leaves the previous rule in place and the
            // layout below is not redone.
            _qtyRule = AppSetting.StockQtyRule();

            bool showBox = QtyRule.UseBoxQty(_qtyRule);
            // Only the current-box, counted-box and shortage-box inputs follow the rule; every
            // other slot is forced visible. SlotLayout.Apply then lays the row out again with the
            // same geometry used at construction.
            foreach (LayoutSlot slot in _itemSlots)
            {
                if (slot.Input == txtHBox || slot.Input == txtSilBox || slot.Input == txtBuBox)
                    slot.Visible = showBox;
                else
                    slot.Visible = true;
            }

            SlotLayout.Apply(_itemSlots, ItemLeft, ItemRight, ItemHdrY, ItemInY, 22, 24);
            ApplyGridQtyRule();
        }
        catch (Exception ex) { ErrorLogger.Log("frmDNTT1801.ApplyQtyRule", ex); }
    }

    /// <summary>박스 규칙일 때 그리드 그룹 머리띠(현재고/실사/부족) 나눔. 그 외는 Detach.</summary>
    private void ApplyGridGroupHeader()
    {
        // Each band pairs a box column and an each column, found by their header captions rather
        // than by index. These captions must stay equal to the ones given to NewCol in
        // InitializeComponent_Impl.
        var pairs = new (string Band, string BoxCap, string EaCap)[]
        {
            ("현재고", "박스현재", "낱개현재"),
            ("실사",   "박스실사", "낱개실사"),
            ("부족",   "박스부족", "낱개부족"),
        };
        // This tests the raw rule character rather than QtyRule.UseBoxQty, so any rule other than
        // '2' removes the group header.
        if (_qtyRule != '2')
        {
            GridGroupHeader.Detach(dgv);
            return;
        }
        var groups = new List<(string Name, int[] Cols)>();
        var units = new Dictionary<int, string>();
        foreach (var p in pairs)
        {
            DataGridViewColumn? boxC = null, eaC = null;
            // Scans every column and keeps the last one whose trimmed header equals each caption.
            // A band missing either column is skipped.
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                string h = (c.HeaderText ?? "").Trim();
                if (h == p.BoxCap) boxC = c;
                else if (h == p.EaCap) eaC = c;
            }
            if (boxC == null || eaC == null) continue;
            // 낱개 열을 박스 열 바로 옆에 배치
            if (eaC.DisplayIndex != boxC.DisplayIndex + 1)
            {
                // Puts the each column immediately right of the box column. For example, with box
                // at display index 7 and each at 5, box is moved to 5, which pushes each to 6.
                if (eaC.DisplayIndex > boxC.DisplayIndex) eaC.DisplayIndex = boxC.DisplayIndex + 1;
                else boxC.DisplayIndex = eaC.DisplayIndex;
            }
            // Groups and units are keyed by Column.Index, which is the order the columns were
            // added, not by DisplayIndex. Moving columns above therefore does not change these
            // keys.
            groups.Add((p.Band, new[] { boxC.Index, eaC.Index }));
            units[boxC.Index] = "박스";
            units[eaC.Index] = "낱개";
        }
        // With no complete band, any header that is already attached is removed instead of
        // attaching an empty one.
        if (groups.Count == 0) { GridGroupHeader.Detach(dgv); return; }
        // Header wrapping is turned off before attaching, so the group header draws over
        // single-line captions.
        dgv.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
        GridGroupHeader.Attach(dgv, groups, units);
    }

    /// <summary>'수량 2단위' 의 그리드 박스 컬럼 표시/숨김</summary>
    private void ApplyGridQtyRule()
    {
        try
        {
            bool showBox = QtyRule.UseBoxQty(_qtyRule);
            // Fixed indices of the box columns in the order built by InitializeComponent_Impl. The
            // bound check skips them if the grid has fewer columns, and the column chooser then
            // hides or shows each one.
            int[] boxCols = { 5, 7, 9 };               // 박스현재 / 박스실사 / 박스부족
            foreach (int i in boxCols)
                if (i < dgv.Columns.Count)
                    GridColumnChooser.SetSystemHidden(dgv.Columns[i], !showBox);
            ApplyGridGroupHeader();
        }
        catch (Exception ex) { ErrorLogger.Log("frmDNTT1801.ApplyGridQtyRule", ex); }
    }


    /// <summary>낱개만 쓰기: 재고는 낱개로 합쳐서 낱개만 표시</summary>
    private void FoldEaOnly(CurJaegoResult cj, decimal cnt)
    {
        // Only acts under the each-only rule and with a non-null result. Current and counted stock
        // are combined into eaches with the box count, the shortage is recomputed from the
        // combined values, and every box field becomes 0.
        if (!EaOnly || cj == null) return;
        cj.HunEa = QtyRule.CalcTot(cj.HunBox, cj.HunEa, cnt);
        cj.SilEa = QtyRule.CalcTot(cj.SilBox, cj.SilEa, cnt);
        cj.BuEa = cj.HunEa - cj.SilEa;
        cj.HunBox = cj.SilBox = cj.BuBox = 0;      // 박스 칸 비우기
    }

    private void InitDateInputs()
    {
        // Both the start and the end date default to today. The end date is the count date used by
        // every query.
        DateTime now = DateTime.Now;
        txtStYY.Text = now.ToString("yyyy");
        txtStMM.Text = now.ToString("MM");
        txtStDD.Text = now.ToString("dd");
        txtEdYY.Text = now.ToString("yyyy");
        txtEdMM.Text = now.ToString("MM");
        txtEdDD.Text = now.ToString("dd");
    }

    private void LoadCombos()
    {
        // The location list starts with an empty entry that means "no location filter". CodeOf
        // returns "" for it, which ProMaxNo and FillMissing treat as unfiltered.
        cboCenterCd.Items.Clear();
        cboLotCd.Items.Clear();
        cboLotCd.Items.Add("");
        try
        {
            using var cn = DbHelper.GetMainConnection();
            // Centers are WJ010 rows of type 'M' for the current business unit. Locations are type
            // 'L' rows from all business units, sorted by name. Both are stored as "code name"
            // text for CodeOf to split.
            foreach (var r in cn.Query<(string code_010, string name_010)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }))
                cboCenterCd.Items.Add((r.code_010 + " " + r.name_010).Trim());
            foreach (var r in cn.Query<(string code_010, string name_010)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='L' ORDER BY name_010"))
                cboLotCd.Items.Add((r.code_010 + " " + r.name_010).Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmDNTT1801.LoadCombos", ex); }

        // Selecting the first entries raises SelectedIndexChanged, but _formShown is false during
        // Load, so no slip list or search runs yet. Index 0 of the location list always exists
        // because of the blank entry.
        if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
        cboLotCd.SelectedIndex = 0;
    }

    /// <summary>콤보 텍스트 앞의 코드 파트.</summary>
    private static string CodeOf(ComboBox cbo)
    {
        // Returns the text before the first space, so "01 Main" gives "01". Text without a space
        // is returned whole, and empty or null text gives "".
        string s = (cbo.Text ?? "").Trim();
        if (s.Length == 0) return "";
        int i = s.IndexOf(' ');
        return i > 0 ? s.Substring(0, i) : s;
    }

    /// <summary>실사일의 전표 목록(콤보) 갱신.</summary>
    private void ProMaxNo()
    {
        // Lists the distinct slip numbers saved in WJ180 for the end date and the selected center.
        // When a location is chosen, the list is narrowed through the item master's location
        // column.
        string acymd = AcYmdEnd();
        string center = CodeOf(cboCenterCd);
        string lot = CodeOf(cboLotCd);

        // Raised before the combo is cleared and lowered in finally, even after a query error, so
        // rebuilding the list never fires a search of its own.
        _suppressJun = true;
        try
        {
            cboJunNo.Items.Clear();
            using var cn = DbHelper.GetMainConnection();
            // Casting the slip number to int makes the list sort numerically, so slip 10 follows 9
            // rather than 1.
            string sql = "SELECT DISTINCT CAST(t.junno_180 AS int) AS junno " +
                "FROM WJ180 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_180 " +
                "WHERE t.saup_180=@SAUP AND t.ymd_180=@Y AND t.center_180=@C ";
            if (lot.Length > 0) sql += " AND j.lot_020=@L ";
            sql += " ORDER BY junno";
            foreach (int jn in cn.Query<int>(sql,
                new { SAUP = AppGlobals.SaupCd, Y = acymd, C = center, L = lot }))
                cboJunNo.Items.Add(jn.ToString());

            // With no slips, the text is left blank. ProSearch and ProSaveAll then read slip 0,
            // and ProSaveAll turns 0 into a newly allocated number.
            if (cboJunNo.Items.Count > 0) cboJunNo.SelectedIndex = 0;
            else cboJunNo.Text = "";
        }
        catch (Exception ex) { ErrorLogger.Log("frmDNTT1801.ProMaxNo", ex); }
        finally { _suppressJun = false; }
        // One explicit search after the rebuild replaces the ones suppressed above. It runs only
        // once the form has been shown.
        if (_formShown) ProSearch();
    }

    /// <summary>
    /// A different center or location changes which slips exist, so the slip list is rebuilt, and
    /// ProMaxNo then searches.
    /// </summary>
    private void cboCenterCd_SelectedIndexChanged(object sender, EventArgs e) { if (_formShown) ProMaxNo(); }
    private void cboLotCd_SelectedIndexChanged(object sender, EventArgs e) { if (_formShown) ProMaxNo(); }

    private void cboJunNo_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Ignored before the form is shown and while the list is being rebuilt or a new slip
        // number is written.
        if (!_formShown || _suppressJun) return;
        ProSearch();
    }

    /// <summary>
    /// Enter searches using whatever slip number is typed in the editable combo, then moves the
    /// cursor to the item name for entry.
    /// </summary>
    private void cboJunNo_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            ProSearch();
            txtJpNm.Focus();
        }
    }

    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // Enter steps through the six date boxes in this fixed order. Enter in the last end-date
        // box refreshes the slip list, because it depends on the end date, and moves to the center
        // combo.
        TextBox[] order = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
        for (int i = 0; i < order.Length; i++)
        {
            if (sender == order[i])
            {
                if (i + 1 < order.Length) { order[i + 1].Focus(); order[i + 1].SelectAll(); }
                else { ProMaxNo(); cboCenterCd.Focus(); }
                break;
            }
        }
    }

    /// <summary>실사일·센터·전표의 실사자료 조회 (조회 전 WJ310 집계 갱신).</summary>
    private void ProSearch()
    {
        // Only the end date is used; the start date plays no part in loading a slip. An invalid
        // end date stops the search with a status message and leaves the grid as it was.
        string acymd = AcYmdEnd();
        if (!IsYmd8(acymd))
        {
            lblStatus.Text = "  실사일(종료일)을 확인하세요";
            return;
        }
        string center = CodeOf(cboCenterCd);
        // Conversion.Val reads the leading numeric part of the slip text, so "12a" gives 12 and
        // blank gives 0, which matches no saved slip.
        int junno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            using (var cn = DbHelper.GetMainConnection())
            {
                // Refreshes the WJ310 summary for the date and center before reading. A failure
                // here is only logged, and the slip is still read.
                try { cn.Execute(
                        "EXEC pg_WJ310_summary @S,@Y,@C,@U",
                        new { S = AppGlobals.SaupCd, Y = acymd, C = center, U = AppGlobals.EmpCd }); }
                catch (Exception ex) { ErrorLogger.Log("frmDNTT1801.ProSearch.proc", ex); }

                int shown = 0;
                // Rows come back in saved sequence order, with item details joined from WJ020.
                var dt = cn.Query<SilsaRow>(
                    "SELECT t.jpcd_180 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, " +
                    "       t.hunbox_180 AS hunbox, t.hunea_180 AS hunea, t.silsabox_180 AS silsabox, t.silsaea_180 AS silsaea " +
                    "  FROM WJ180 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_180 " +
                    " WHERE t.saup_180=@SAUP AND t.ymd_180=@Y AND t.center_180=@C AND t.junno_180=@J ORDER BY t.seq_180 ASC",
                    new { SAUP = AppGlobals.SaupCd, Y = acymd, C = center, J = junno });

                foreach (var r in dt)
                {
                    // Null quantities from the database count as 0 from here on.
                    decimal hunBox = r.hunbox ?? 0, hunEa = r.hunea ?? 0;
                    decimal silBox = r.silsabox ?? 0, silEa = r.silsaea ?? 0;
                    // Under the each-only rule, boxes are combined into eaches with the item's
                    // count and the box cells are shown as 0, as FoldEaOnly does for the entry
                    // row.
                    if (EaOnly)
                    {
                        decimal c = r.cnt ?? 0;
                        hunEa = QtyRule.CalcTot(hunBox, hunEa, c); silEa = QtyRule.CalcTot(silBox, silEa, c);
                        hunBox = silBox = 0;
                    }
                    // The cell order must match the grid columns: code, name, spec, unit, count,
                    // current box/each, counted box/each, then shortages computed as current minus
                    // counted.
                    dgv.Rows.Add(new object[] {
                        (r.jpcd ?? "").Trim(), (r.jpnm ?? "").Trim(), (r.unit ?? "").Trim(), (r.danwi ?? "").Trim(), FmtN(r.cnt ?? 0),
                        FmtN(hunBox), FmtN(hunEa), FmtN(silBox), FmtN(silEa),
                        FmtN(hunBox - silBox), FmtN(hunEa - silEa) });
                    shown++;
                }
                lblStatus.Text = $"  조회 완료 — {shown:#,##0}건   /   실사일 {acymd}   센터 {center}   전표 {junno}";
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDNTT1801.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Runs even after an error, so the grid is never left with layout suspended or the
            // wait cursor showing.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // ═══════════════════════════════════════════════════════════════════
    // 미실사 품목 추출
    // ═══════════════════════════════════════════════════════════════════
    private void btnAllMiss_Click(object sender, EventArgs e)   { FillMissing(false, ""); }

    private void btnDealMiss_Click(object sender, EventArgs e) { FillMissing(true, ""); }

    /// <summary>
    /// stopFilter drops items whose status is '중단'. A non-empty jpnmPrefix limits names to those
    /// starting with it.
    /// </summary>
    private void FillMissing(bool stopFilter, string jpnmPrefix)
    {
        // jpnmPrefix — 시작 상품명('' 전체) LIKE 필터
        // 기간 = 시작일 ~ 실사일(종료일)
        string gi = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // The stock period starts at the start date. Each part is zero-padded, so a month typed as
        // "3" becomes "03".
        string acymd = AcYmdEnd();
        if (!IsYmd8(acymd)) { lblStatus.Text = "  실사일(종료일)을 확인하세요"; return; }
        // Day "00" sorts before every real day of the month, so the range from this value to the
        // end date covers the whole month up to the count date. It is used only to exclude items
        // already counted at this center.
        string st = acymd.Substring(0, 6) + "00";
        string center = CodeOf(cboCenterCd);
        string lot = CodeOf(cboLotCd);

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            int shown = 0;
            using (var cn = DbHelper.GetMainConnection())
            {
                // 수량 = WJ310.eahun_310 합계, 이미 실사된 상품(WJ180)은 제외
                var sb = new System.Text.StringBuilder();
                sb.Append("SELECT j.jpcd_020 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, ");
                sb.Append("       SUM(t.eahun_310) AS hunea ");
                sb.Append("  FROM WJ020 j INNER JOIN WJ310 t ON t.jpcd_310 = j.jpcd_020 ");
                sb.Append(" WHERE t.saup_310 = @SAUP AND t.ymd_310 BETWEEN @GI AND @ED AND t.center_310 = @C ");
                sb.Append("   AND j.jpcd_020 NOT IN (SELECT DISTINCT jpcd_180 FROM WJ180 ");
                sb.Append("        WHERE saup_180 = @SAUP AND ymd_180 BETWEEN @ST AND @ED AND center_180 = @C) ");
                if (stopFilter) sb.Append("   AND j.stop_020 <> '중단' ");
                if (lot.Length > 0) sb.Append("   AND j.lot_020 = @L ");
                // The NM parameter is always bound but appears in the SQL only when a prefix was
                // given. The appended % makes it a starts-with match.
                if (jpnmPrefix.Length > 0) sb.Append("   AND j.jpnm_020 LIKE @NM ");
                sb.Append(" GROUP BY j.jpcd_020, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020 ");
                sb.Append(" HAVING SUM(t.eahun_310) <> 0 ");
                sb.Append(" ORDER BY j.jpcd_020");

                var dt = cn.Query<MissRow>(sb.ToString(),
                    new { SAUP = AppGlobals.SaupCd, GI = gi, ED = acymd, ST = st, C = center, L = lot, NM = jpnmPrefix + "%" });

                // The box current cell is left blank and counted and shortage cells are set to
                // "0". Saving such rows unchanged records a count of 0; ParseN reads the blank as
                // 0.
                foreach (var r in dt)
                {
                    // 현재고는 낱개 칸에만 표시
                    dgv.Rows.Add(new object[] {
                        (r.jpcd ?? "").Trim(), (r.jpnm ?? "").Trim(), (r.unit ?? "").Trim(), (r.danwi ?? "").Trim(), FmtN(r.cnt ?? 0),
                        "", FmtN(r.hunea ?? 0), "0", "0", "0", "0" });
                    shown++;
                }
            }
            lblStatus.Text = $"  미실사 품목 — {shown:#,##0}건   /   기간 {gi}~{acymd}";
            // Besides the status text, an empty result shows a message so the user knows the grid
            // was cleared.
            if (shown == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDNTT1801.FillMissing", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // ═══════════════════════════════════════════════════════════════════
    // 빠른 입력 행 — 상품 조회 · 현재고
    // ═══════════════════════════════════════════════════════════════════
    private void btnJpMiss_Click(object sender, EventArgs e)
    {
        // A blank or cancelled input does nothing; otherwise the trimmed text becomes the name
        // prefix for FillMissing.
        string s = Interaction.InputBox("검색하고 싶은 시작 상품명을 입력하세요.", Text, "");
        if (s.Trim().Length == 0) return;
        FillMissing(false, s.Trim());
    }

    private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter and F1 both run the item lookup. F1 is also marked handled so it is not processed
        // further.
        switch (e.KeyCode)
        {
            case Keys.Enter:
                e.SuppressKeyPress = true;
                DoJpSearch();
                break;
            case Keys.F1:
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoJpSearch();
                break;
        }
    }

    private void DoJpSearch()
    {
        string s = (txtJpNm.Text ?? "").Trim();
        if (s.Length == 0) return;
        try
        {
            // JepumSearchHelper resolves the typed text to one item, with this form as owner. A
            // null result means nothing was chosen, and the entry row is cleared.
            var r = JepumSearchHelper.Search(s, "", "", "", "", "", this, false);
            if (r == null) { ClearEntry(); txtJpNm.Focus(); return; }

            lblJpCd.Text = r.JpCd;
            txtJpNm.Text = r.JpNm;
            // A missing or non-positive box count is shown as 1, so later box/each arithmetic
            // never divides by 0.
            decimal cnt = r.BoxCnt <= 0 ? 1m : r.BoxCnt;
            txtUnit.Text = r.Unit;
            txtDanwi.Text = r.Danwi;
            txtCnt.Text = FmtN(cnt);

            // The count is read back from the formatted text, so FoldEaOnly uses the same value
            // the user sees and AddLine will later parse.
            var cj = ProCurJaego(r.JpCd, cnt);
            FoldEaOnly(cj, ParseN(txtCnt.Text));
            txtHBox.Text  = FmtN(cj.HunBox);                           // 현재고 박스(읽기전용)
            txtHEa.Text   = FmtN(cj.HunEa);                            // 현재고 낱개(읽기전용)
            txtSilBox.Text = FmtN(cj.SilBox);                          // 실사박스
            txtSilEa.Text  = FmtN(cj.SilEa);                           // 실사낱개
            txtBuBox.Text = FmtN(cj.BuBox);
            txtBuEa.Text = FmtN(cj.BuEa);
            // Loaded means a confirmed WJ190 row already exists for this date, center and item.
            // The values above then come from that row, and the user is told.
            if (cj.Loaded) MessageBox.Show("이미 입력된 실사 상품입니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

            // The cursor goes to counted eaches, the usual last field. Enter there adds the line
            // through txtSilEa_KeyDown.
            txtSilEa.Focus();                                          // 실사낱개(마지막 칸)
            txtSilEa.SelectAll();
        }
        catch (Exception ex) { ErrorLogger.Log("frmDNTT1801.DoJpSearch", ex); }
    }

    private CurJaegoResult ProCurJaego(string jpcd, decimal boxCnt)
    {
        var res = new CurJaegoResult();
        string acymd = AcYmdEnd();
        // Day "00" of the count month marks the month-start balance row, so the first sum covers
        // that balance and every day before the count date.
        string start = acymd.Substring(0, 6) + "00";
        string center = CodeOf(cboCenterCd);
        try
        {
            using var cn = DbHelper.GetMainConnection();

            // 입수 (0 이면 1)
            decimal cnt = cn.ExecuteScalar<decimal?>(
                "SELECT CASE WHEN cnt_020=0 THEN 1 ELSE cnt_020 END FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd })
                ?? boxCnt;
            if (cnt <= 0) cnt = 1;

            // 현재고 = 월초~전일 eahun 합계 + 당일(입고 + 입고반품 - 매출 - 매출반품 + 이동입고 - 이동출고)
            decimal r = cn.ExecuteScalar<decimal?>(
                "SELECT SUM(t.eahun_310) FROM WJ310 t " +
                " WHERE t.saup_310=@SAUP AND t.ymd_310 >= @GI AND t.ymd_310 < @ED AND t.center_310=@C AND t.jpcd_310=@J",
                new { SAUP = AppGlobals.SaupCd, GI = start, ED = acymd, C = center, J = jpcd }) ?? 0;
            r += cn.ExecuteScalar<decimal?>(
                "SELECT SUM(t.eaibgo_310 + t.eaibbp_310 - t.easale_310 - t.easlbp_310 + t.eamvibgo_310 - t.eamvchulgo_310) " +
                "  FROM WJ310 t WHERE t.saup_310=@SAUP AND t.ymd_310=@ED AND t.center_310=@C AND t.jpcd_310=@J",
                new { SAUP = AppGlobals.SaupCd, ED = acymd, C = center, J = jpcd }) ?? 0;

            // Splits the total into whole boxes and leftover eaches. A total of 27 with count 12
            // gives 2 boxes and 3 eaches; a total of -5 gives 0 boxes and -5 eaches, because
            // Truncate rounds toward 0.
            res.HunBox = Math.Truncate(r / cnt);
            res.HunEa = r - res.HunBox * cnt;

            var sil = cn.QueryFirstOrDefault<SilsaRow>(
                "SELECT hunbox_190 AS hunbox, hunea_190 AS hunea, silsabox_190 AS silsabox, silsaea_190 AS silsaea " +
                "  FROM WJ190 WHERE saup_190=@SAUP AND ymd_190=@Y AND center_190=@C AND jpcd_190=@J",
                new { SAUP = AppGlobals.SaupCd, Y = acymd, C = center, J = jpcd });
            // A confirmed WJ190 row replaces both the computed current stock and the counted
            // values. Otherwise the count defaults to the current stock, so the shortage starts at
            // 0.
            if (sil != null)
            {
                res.Loaded = true;
                res.HunBox = sil.hunbox ?? 0; res.HunEa = sil.hunea ?? 0;
                res.SilBox = sil.silsabox ?? 0; res.SilEa = sil.silsaea ?? 0;
            }
            else
            {
                res.SilBox = res.HunBox; res.SilEa = res.HunEa;
            }
            res.BuBox = res.HunBox - res.SilBox;
            res.BuEa = res.HunEa - res.SilEa;
        }
        catch (Exception ex) { ErrorLogger.Log("frmDNTT1801.ProCurJaego", ex); }
        return res;
    }

    private void txtSilBox_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter in counted boxes moves to counted eaches instead of adding the line.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtSilEa.Focus(); txtSilEa.SelectAll(); }
    }

    private void txtSilEa_KeyDown(object sender, KeyEventArgs e)
    {
        // 실사낱개(마지막 칸) Enter → 그리드 한 행 추가 후 입력창 초기화
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; AddLine(); }
    }

    private void AddLine()
    {
        // The code label is filled only by a successful lookup, so an empty code means nothing was
        // selected and no row is added.
        string jpcd = lblJpCd.Text.Trim();
        if (jpcd.Length == 0) { txtJpNm.Focus(); return; }

        decimal hBox = ParseN(txtHBox.Text), hEa = ParseN(txtHEa.Text);
        decimal sBox = ParseN(txtSilBox.Text), sEa = ParseN(txtSilEa.Text);
        // Under the each-only rule, boxes are combined into eaches before the shortages are
        // computed, matching what ProSaveAll will store.
        if (EaOnly)
        {
            decimal c = ParseN(txtCnt.Text);
            // 박스×입수+낱개 통합
            hEa = QtyRule.CalcTot(hBox, hEa, c); sEa = QtyRule.CalcTot(sBox, sEa, c);
            hBox = sBox = 0;
        }
        decimal buBox = hBox - sBox;
        decimal buEa = hEa - sEa;
        txtBuBox.Text = FmtN(buBox);                                   // 부족박스 읽기전용
        txtBuEa.Text = FmtN(buEa);                                     // 부족낱개 읽기전용

        // A repeated item is added as another row and not merged. ProSaveAll stores each row with
        // its own sequence number.
        dgv.Rows.Add(new object[] {
            jpcd, txtJpNm.Text.Trim(), txtUnit.Text.Trim(), txtDanwi.Text.Trim(), FmtN(ParseN(txtCnt.Text)),
            FmtN(hBox), FmtN(hEa), FmtN(sBox), FmtN(sEa), FmtN(buBox), FmtN(buEa) });

        // Clearing the entry and returning to the item name leaves the row ready for the next
        // item. The grid is written to the database only when saved.
        ClearEntry();
        txtJpNm.Focus();
        lblStatus.Text = "  행 추가됨 — 저장(F8)으로 반영하세요";
    }

    private void ClearEntry()
    {
        lblJpCd.Text = "";
        txtJpNm.Text = txtUnit.Text = txtDanwi.Text = txtCnt.Text = "";
        txtHBox.Text = txtHEa.Text = txtSilBox.Text = txtSilEa.Text = txtBuBox.Text = txtBuEa.Text = "";
    }

    /// <summary>SEP020 권한 — gubun 1~6 이면 해당 컬럼이 1일 때 통과, 아니면 false.</summary>
    private static bool ChkSep020(int gubun)
    {
        string usr = AppGlobals.EmpCd.Trim().ToUpper();
        if (usr == "QUATAFEN" || usr == "1000") return true;
        string col;
        switch (gubun)
        {
            case 1: col = "magam_020"; break;
            case 2: col = "junsave_020"; break;
            case 3: col = "junprt_020"; break;
            case 4: col = "outsave_020"; break;
            case 5: col = "outprt_020"; break;
            case 6: col = "segum_020"; break;
            default: return false;
        }
        try
        {
            using var cn = DbHelper.GetMainConnection();
            int? v = cn.ExecuteScalar<int?>(
                "SELECT " + col + " FROM SEP020 WHERE sacd_020=@C",
                new { C = AppGlobals.EmpCd });
            return (v ?? 0) == 1;
        }
        catch { return false; }
    }

    /// <summary>
    /// Returns the first column of the first row as an int. Null results and any query error both
    /// give 0.
    /// </summary>
    private static int ScalarI(string sql, object prm)
    {
        try { using var cn = DbHelper.GetMainConnection(); return cn.ExecuteScalar<int?>(sql, prm) ?? 0; }
        catch { return 0; }
    }

    /// <summary>마감(WJ970) 게이트 — 마감 권한이 없고 마감된 일자면 중단.</summary>
    private bool PassMagamGate(string acymd)
    {
        if (!ChkSep020(1))
        {
            int mg = ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { Y = acymd });
            if (mg >= 1)
            {
                MessageBox.Show(YmdDash(acymd) + " 정산마감 되었습니다. 작업 권한 없습니다. 권한관리자에게 문의하세요.", Text);
                return false;
            }
        }
        return true;
    }

    // WJ950 작업 로그
    private static void SaveLog(IDbConnection cn, string action, string ymd, string center, int junno)
    {
        try
        {
            cn.Execute("INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950," +
                       "sys_user,sys_insert,sys_update,sys_delete) VALUES " +
                       "(@SAUP,@Y,@U,'frmDNTT1801',@G,@C,@J,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                new { SAUP = AppGlobals.SaupCd, Y = ymd, U = AppGlobals.EmpCd, G = action, C = center, J = junno });
        }
        catch { }
    }

    // ═══════════════════════════════════════════════════════════════════
    // 저장 = ProSaveAll — 기존 전표 행을 지우고 그리드 전체를 재저장
    // ═══════════════════════════════════════════════════════════════════
    private void DoSave()
    {
        // Commits any cell still being edited, so the save reads the value the user typed.
        dgv.EndEdit();
        if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            return;

        ProSaveAll();
    }

    private void ProSaveAll()
    {
        string acymd = AcYmdEnd();
        if (!IsYmd8(acymd))
        {
            MessageBox.Show("일자가 잘못되었습니다. 다시 입력하세요.", Text);
            return;
        }
        string center = CodeOf(cboCenterCd);
        // The center code must be numeric. An empty selection, or a "code" that is really a name,
        // is rejected before any database work.
        if (center.Length == 0 || !Information.IsNumeric(center))
        {
            MessageBox.Show("물류센터가 잘못 입력되었습니다. 물류센터를 선택하세요.", Text);
            cboCenterCd.Focus();
            return;
        }

        // The closing check runs after validation but before any transaction is opened.
        if (!PassMagamGate(acymd)) return;

        int jepno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));

        try
        {
            Cursor = Cursors.WaitCursor;
            using (var cn = DbHelper.GetMainConnection())
            {
                using (var tx = cn.BeginTransaction())
                {
                    // 전표번호 = 실사일 MAX+1
                    if (jepno == 0)
                    {
                        jepno = cn.ExecuteScalar<int?>(
                            "SELECT ISNULL(MAX(junno_180),0)+1 FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y",
                            new { SAUP = AppGlobals.SaupCd, Y = acymd }, tx) ?? 1;
                        _suppressJun = true;
                        cboJunNo.Text = jepno.ToString();
                        _suppressJun = false;
                    }

                    // Saving replaces the slip: its existing rows are deleted and the whole grid
                    // is inserted again in the same transaction, so a failure leaves the old slip
                    // unchanged.
                    cn.Execute("DELETE FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND junno_180=@J",
                        new { SAUP = AppGlobals.SaupCd, Y = acymd, C = center, J = jepno }, tx);

                    int seq = 0;
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        if (row.IsNewRow) continue;
                        // seq is advanced before blank-code rows are skipped, so stored sequence
                        // numbers follow grid positions and can have gaps.
                        seq++;
                        string jpcd = Convert.ToString(row.Cells[0].Value ?? "").Trim();
                        if (jpcd.Length == 0) continue;
                        decimal hBox = ParseN(row.Cells[5].Value);
                        decimal hEa = ParseN(row.Cells[6].Value);
                        decimal sBox = ParseN(row.Cells[7].Value);
                        decimal sEa = ParseN(row.Cells[8].Value);
                        // Under the each-only rule, box values still present in a row are combined
                        // into eaches before storing, so saved box columns are 0.
                        if (EaOnly)
                        {
                            decimal c = ParseN(row.Cells[4].Value);
                            hEa = QtyRule.CalcTot(hBox, hEa, c); sEa = QtyRule.CalcTot(sBox, sEa, c);
                            hBox = sBox = 0;
                        }
                        decimal buBox = hBox - sBox;
                        decimal buEa = hEa - sEa;
                        // dno is stored as 'C' and memo as empty. The three sys time columns all
                        // get the same server timestamp string.
                        cn.Execute("INSERT INTO WJ180 (saup_180,ymd_180,center_180,jpcd_180,dno_180,junno_180,seq_180,hunea_180,silsaea_180,buea_180,hunbox_180,silsabox_180,bubox_180,memo_180,sys_user,sys_insert,sys_update,sys_delete) VALUES " +
                                   "(@SAUP,@Y,@C,@J,'C',@JN,@SQ,@he,@se,@be,@hb,@sb,@bb,'',@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                            new { SAUP = AppGlobals.SaupCd, Y = acymd, C = center, J = jpcd, JN = jepno, SQ = seq,
                                  he = hEa, se = sEa, be = buEa, hb = hBox, sb = sBox, bb = buBox, U = AppGlobals.EmpCd }, tx);
                    }
                    // The log row is written only after the commit. The grid is then reloaded from
                    // the database so it shows what was stored.
                    tx.Commit();
                }
                SaveLog(cn, "ProSave", acymd, center, jepno);
            }
            lblStatus.Text = $"  저장 완료 — 전표 {jepno}";
            MessageBox.Show($"{jepno} 전표번호로 저장되었습니다.", Text);
            ProSearch();                                               // 저장 후 화면 갱신
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDNTT1801.ProSaveAll", ex);
            MessageBox.Show("저장 오류: " + ex.Message, Text);
        }
        finally { Cursor = Cursors.Default; }
    }

    // ═══════════════════════════════════════════════════════════════════
    // 전표 삭제 (WJ180)
    // ═══════════════════════════════════════════════════════════════════
    private void DoDelete()
    {
        // Confirmation comes first, then date, closing gate and center checks. The whole slip is
        // removed with one DELETE, then the slip list is rebuilt and searched.
        if (DeleteConfirm.Show("현재 실사전표 자료 모두 삭제됩니다. 정말 삭제하겠습니까?", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

        string acymd = AcYmdEnd();
        if (!IsYmd8(acymd))
        {
            MessageBox.Show("일자가 잘못되었습니다.", Text);
            return;
        }

        if (!PassMagamGate(acymd)) return;

        string center = CodeOf(cboCenterCd);
        if (center.Length == 0 || !Information.IsNumeric(center))
        {
            MessageBox.Show("물류센터가 잘못 입력되었습니다. 물류센터를 선택하세요.", Text);
            cboCenterCd.Focus();
            return;
        }
        int jepno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));

        try
        {
            using (var cn = DbHelper.GetMainConnection())
            {
                cn.Execute("DELETE FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND junno_180=@J",
                    new { SAUP = AppGlobals.SaupCd, Y = acymd, C = center, J = jepno });
                SaveLog(cn, "ProDelete", acymd, center, jepno);
            }
            dgv.Rows.Clear();
            lblStatus.Text = "  실사전표 삭제 완료";
            ProMaxNo();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDNTT1801.DoDelete", ex);
            MessageBox.Show("삭제 오류: " + ex.Message, Text);
        }
    }

    // ═══════════════════════════════════════════════════════════════════
    // 상품 삭제(btnDelJp) — 해당 상품의 실사(WJ180) / 확정(WJ190) 자료 삭제
    // ═══════════════════════════════════════════════════════════════════
    private void btnDelJp_Click(object sender, EventArgs e)
    {
        // Works only on the item loaded in the entry row. It removes that item from the current
        // slip, from every WJ190 row for the date and center regardless of slip, and zeroes its
        // WJ310 count adjustment, all in one transaction.
        string jpcd = lblJpCd.Text.Trim();
        if (jpcd.Length == 0)
        {
            txtJpNm.Focus();
            return;
        }

        if (DeleteConfirm.Show("[" + txtJpNm.Text.Trim() + "] 상품의 실사/확정 자료를 삭제하시겠습니까?", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

        string acymd = AcYmdEnd();
        if (!PassMagamGate(acymd)) return;
        string center = CodeOf(cboCenterCd);
        int jepno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));
        try
        {
            using (var cn = DbHelper.GetMainConnection())
            using (var tx = cn.BeginTransaction())
            {
                cn.Execute("DELETE FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND junno_180=@J AND jpcd_180=@JP",
                    new { SAUP = AppGlobals.SaupCd, Y = acymd, C = center, J = jepno, JP = jpcd }, tx);
                // WJ190 = 실사확정본 — 상품 단위로 삭제
                cn.Execute("DELETE FROM WJ190 WHERE saup_190=@SAUP AND ymd_190=@Y AND center_190=@C AND jpcd_190=@JP",
                    new { SAUP = AppGlobals.SaupCd, Y = acymd, C = center, JP = jpcd }, tx);
                cn.Execute("UPDATE WJ310 SET easilsa_310=0, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                           " WHERE saup_310=@SAUP AND ymd_310=@Y AND center_310=@C AND jpcd_310=@JP",
                    new { SAUP = AppGlobals.SaupCd, Y = acymd, C = center, JP = jpcd, U = AppGlobals.EmpCd }, tx);
                tx.Commit();
            }
            // Walks the rows backwards so removing a row does not shift the indices still to be
            // visited.
            for (int i = dgv.Rows.Count - 1; i >= 0; i--)
                if (!dgv.Rows[i].IsNewRow && Convert.ToString(dgv.Rows[i].Cells[0].Value ?? "").Trim() == jpcd) dgv.Rows.RemoveAt(i);
            ClearEntry();
            txtJpNm.Focus();
            lblStatus.Text = "  상품 실사자료 삭제 완료";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDNTT1801.btnDelJp", ex);
            MessageBox.Show("삭제 오류: " + ex.Message, Text);
        }
    }

    // ═══════════════════════════════════════════════════════════════════
    // 재고 확정(btnConfirm) — 월 실사자료를 WJ190 에 재작성하고 WJ310 실사보정 반영
    // ═══════════════════════════════════════════════════════════════════
    private void btnConfirm_Click(object sender, EventArgs e)
    {
        string acymd = AcYmdEnd();
        if (!IsYmd8(acymd))
        {
            MessageBox.Show("일자가 잘못되었습니다.", Text);
            return;
        }

        if (!PassMagamGate(acymd)) return;

        // Confirmation covers the whole month of the end date for every center, not just the
        // loaded slip.
        string ym = acymd.Substring(0, 6);
        if (MessageBox.Show(ym.Substring(0, 4) + "-" + ym.Substring(4, 2) + "월 실사자료 전체를 재고에 확정 반영합니다." + Environment.NewLine +
                "(WJ190 재작성 + 재고 실사보정) 진행하시겠습니까?",
                Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;

        // "yyyymm00" is the month's carry-over row. "31" is used as the end bound for every month
        // because the dates are compared as strings.
        string gi = ym + "00";             // 이월 기준일
        string st = ym + "01";
        string ed = ym + "31";

        try
        {
            Cursor = Cursors.WaitCursor;
            using (var cn = DbHelper.GetMainConnection())
            {
                // 월 재고 재집계
                try
                {
                    // Stock recomputation runs outside the transaction with a 300-second timeout.
                    // Failures are only logged, and the rest of the confirmation continues.
                    cn.Execute("EXEC pg_WJ120_center '2',@SAUP,@ST,@ED,'',@U",
                        new { SAUP = AppGlobals.SaupCd, ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                    cn.Execute("EXEC pg_WJ120_center '4',@SAUP,@ST,@ED,'',@U",
                        new { SAUP = AppGlobals.SaupCd, ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                    cn.Execute("EXEC pg_WJ310_recovery @SAUP,@ST,@ED,@U",
                        new { SAUP = AppGlobals.SaupCd, ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                }
                catch (Exception ex) { ErrorLogger.Log("frmDNTT1801.Confirm.proc", ex); }
                using (var tx = cn.BeginTransaction())
                {
                    // Confirmed rows for the month are deleted and every WJ310 count adjustment in
                    // the month is reset, except on the carry-over row. If no count data is found
                    // below, the rollback undoes both.
                    cn.Execute("DELETE FROM WJ190 WHERE saup_190=@SAUP AND ymd_190 LIKE @M + '%'",
                        new { SAUP = AppGlobals.SaupCd, M = ym }, tx);

                    // 월 실사보정 초기화(이월 기준일 제외)
                    cn.Execute("UPDATE WJ310 SET easilsa_310=0, boxsilsa_310=0, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                               "WHERE saup_310=@SAUP AND ymd_310 <> @GI AND ymd_310 LIKE @M + '%'",
                        new { SAUP = AppGlobals.SaupCd, U = AppGlobals.EmpCd, GI = gi, M = ym }, tx);

                    // Counted eaches are summed per date, center and item as box×count+each.
                    // Several slips for the same day are therefore added together, and only
                    // centers of type 'M' in WJ010 are included.
                    var items = cn.Query<ConfirmRow>(
                        "SELECT t.ymd_180 AS ymd, t.center_180 AS center, t.jpcd_180 AS jpcd, j.cnt_020 AS cnt, " +
                        "       SUM(t.silsabox_180 * j.cnt_020 + t.silsaea_180) AS silea " +
                        "  FROM WJ180 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_180 " +
                        " WHERE t.saup_180=@SAUP AND SUBSTRING(t.ymd_180,1,6)=@M " +
                        "   AND t.center_180 IN (SELECT code_010 FROM WJ010 WHERE gubun_010='M') " +
                        " GROUP BY t.ymd_180, t.center_180, t.jpcd_180, j.cnt_020 ORDER BY t.ymd_180, t.center_180, t.jpcd_180",
                        new { SAUP = AppGlobals.SaupCd, M = ym }, tx).AsList();

                    if (items.Count == 0)
                    {
                        tx.Rollback();
                        MessageBox.Show("실사 자료가 없습니다.", Text);
                        return;
                    }

                    int seq = 0;
                    foreach (var it in items)
                    {
                        seq++;
                        string rymd = (it.ymd ?? "").Trim(), rctr = (it.center ?? "").Trim(), rjp = (it.jpcd ?? "").Trim();
                        decimal silEa = it.silea ?? 0;

                        // 현재고 = 이월~전일 eahun 합계 + 당일 입출고
                        decimal reht = cn.ExecuteScalar<decimal?>(
                            "SELECT SUM(eahun_310) FROM WJ310 WHERE saup_310=@SAUP AND ymd_310 >= @GI AND ymd_310 < @Y AND center_310=@C AND jpcd_310=@J",
                            new { SAUP = AppGlobals.SaupCd, GI = gi, Y = rymd, C = rctr, J = rjp }, tx) ?? 0;
                        reht += cn.ExecuteScalar<decimal?>(
                            "SELECT SUM(eaibgo_310 + eaibbp_310 - easale_310 - easlbp_310 + eamvibgo_310 - eamvchulgo_310) " +
                            "  FROM WJ310 WHERE saup_310=@SAUP AND ymd_310=@Y AND center_310=@C AND jpcd_310=@J",
                            new { SAUP = AppGlobals.SaupCd, Y = rymd, C = rctr, J = rjp }, tx) ?? 0;

                        // 실사 - 현재고 = 보정치
                        decimal testMod = silEa - reht;

                        // 실사확정(WJ190) 행 재작성 — 상품당 한 행
                        cn.Execute("INSERT INTO WJ190 (saup_190,ymd_190,center_190,jpcd_190,junno_190,seq_190,hunea_190,silsaea_190,buea_190,hunbox_190,silsabox_190,bubox_190,sys_user,sys_insert,sys_update,sys_delete) VALUES " +
                                   "(@SAUP,@Y,@C,@J,1,@SQ,@he,@se,@be,0,0,0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                            new { SAUP = AppGlobals.SaupCd, Y = rymd, C = rctr, J = rjp, SQ = seq, he = reht, se = silEa, be = testMod, U = AppGlobals.EmpCd }, tx);

                        // 재고에는 보정치만 반영
                        int upd = cn.Execute(
                            "UPDATE WJ310 SET easilsa_310=@be, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                            " WHERE saup_310=@SAUP AND ymd_310=@Y AND center_310=@C AND jpcd_310=@J",
                            new { SAUP = AppGlobals.SaupCd, be = testMod, U = AppGlobals.EmpCd, Y = rymd, C = rctr, J = rjp }, tx);
                        if (upd <= 0)
                        {
                            // 행이 없으면 생성
                            cn.Execute("INSERT INTO WJ310 (saup_310,ymd_310,center_310,jpcd_310,boxibgo_310,boxsale_310,boxibbp_310,boxslbp_310,eaibgo_310,easale_310,eaibbp_310,easlbp_310,easilsa_310,sys_user,sys_insert,sys_update,sys_delete) VALUES " +
                                       "(@SAUP,@Y,@C,@J,0,0,0,0,0,0,0,0,@be,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                                new { SAUP = AppGlobals.SaupCd, Y = rymd, C = rctr, J = rjp, be = testMod, U = AppGlobals.EmpCd }, tx);
                        }
                    }
                    tx.Commit();
                    lblStatus.Text = $"  재고 확정 완료 — {items.Count:#,##0}건";
                }
                // Logged once for the whole month with an empty center and slip 0.
                SaveLog(cn, "재고확정", acymd, "", 0);
            }
            MessageBox.Show("재고 확정 되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDNTT1801.Confirm", ex);
            MessageBox.Show("재고확정 오류: " + ex.Message, Text);
        }
        finally { Cursor = Cursors.Default; }
    }

    // ═══════════════════════════════════════════════════════════════════
    // 그리드 보정 — 실사 수정 후 부족 재계산
    // ═══════════════════════════════════════════════════════════════════
	private void dgv_CellEndEdit(object? sender, DataGridViewCellEventArgs e)
    {
        // Skipped while a recalculation is running and for header cells. Only counted columns 7
        // and 8 are editable, so only they raise this event.
        if (_gridSyncing || e.RowIndex < 0) return;
        int ri = e.RowIndex;
        // 편집 완료 후 재계산 (재진입 방지를 위해 지연 실행)
        BeginInvoke(new Action(() =>
        {
            if (_gridSyncing || ri >= dgv.Rows.Count) return;
            _gridSyncing = true;
            try
            {
                var r = dgv.Rows[ri];
                if (r.IsNewRow) return;

                // 부족 = 현재고 - 실사 (박스 / 낱개)
                decimal hBox = ParseN(r.Cells[5].Value);
                decimal hEa = ParseN(r.Cells[6].Value);
                decimal sBox = ParseN(r.Cells[7].Value);
                decimal sEa = ParseN(r.Cells[8].Value);

                r.Cells[9].Value = FmtN(hBox - sBox);
                r.Cells[10].Value = FmtN(hEa - sEa);
                lblStatus.Text = "  수정됨 — 저장(F8)으로 반영하세요";
            }
            finally { _gridSyncing = false; }
        }));
    }
// ═══════════════════════════════════════════════════════════════════
    // UTIL
    // ═══════════════════════════════════════════════════════════════════
    private string AcYmdEnd()                                          // 실사일(조회/삭제)=종료일
    {
        // Each part is zero-padded, so an empty day becomes "00". The result is not checked here;
        // callers reject it with IsYmd8.
        string yy = txtEdYY.Text.Trim().PadLeft(4, '0');
        string mm = txtEdMM.Text.Trim().PadLeft(2, '0');
        string dd = txtEdDD.Text.Trim().PadLeft(2, '0');
        return yy + mm + dd;
    }

    /// <summary>
    /// Exact parsing rejects impossible dates such as day 00 or February 30, as well as any length
    /// other than eight digits.
    /// </summary>
    private static bool IsYmd8(string s) =>
        DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out _);

    private static string YmdDash(string s)
    {
        // Returns a two-digit-year yy-mm-dd form for messages. Input that is not eight characters
        // is returned unchanged.
        if (s.Length != 8) return s;
        return s.Substring(2, 2) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2);   // yy-mm-dd 표기
    }

    /// <summary>
    /// Adds thousands separators and up to two decimals with no trailing zeros: 1234.5 becomes
    /// "1,234.5" and 0 becomes "0".
    /// </summary>
    private static string FmtN(decimal v) => v.ToString("#,##0.##");
    private static decimal ParseN(object? v)
    {
        if (v == null || v is DBNull) return 0;
        // Commas are removed so FmtN output parses back. Null, DBNull and unparseable text all
        // give 0.
        return decimal.TryParse(v.ToString()!.Replace(",", "").Trim(), out decimal d) ? d : 0;
    }

    private string BuildCond()
    {
        // The condition line for printing and Excel export, built from the raw date text and the
        // center, location and slip texts. Center and location are omitted when empty.
        string s = $"실사일 : {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
        string c = (cboCenterCd.Text ?? "").Trim();
        if (c.Length > 0) s += "    물류센터 : " + c;
        string l = (cboLotCd.Text ?? "").Trim();
        if (l.Length > 0) s += "    위치 : " + l;
        s += "    전표 : " + (cboJunNo.Text ?? "").Trim();
        return s;
    }

    // ─── 버튼 ───
private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnSave_Click(object sender, EventArgs e) => DoSave();
    private void btnDelete_Click(object sender, EventArgs e) => DoDelete();
    private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "재고미실사등록", BuildCond());
    private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "재고미실사등록", BuildCond());
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it. Any registry error is ignored, so saving
            // never interrupts resizing or closing.
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { }
    }

    /// <summary>저장된 창 위치·크기 복원.</summary>
    private void RestoreSettings()
    {
        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Missing values fall back to 40/40/1480/820. Width and height are raised to
            // MinimumSize, which the constructor has already set before Load runs.
            SetBounds(
                Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1480)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 820)), MinimumSize.Height));
        }
        catch { }
    }

    // ═══════════════════════════════════════════════════════════════════
    // 화면 구성
    // ═══════════════════════════════════════════════════════════════════
    private void InitializeComponent_Impl()
    {
        tsMain = new ToolStrip();
        btnSave = new ToolStripButton();
        btnDelete = new ToolStripButton();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtStYY = new TextBox();
        txtStMM = new TextBox();
        txtStDD = new TextBox();
        btnStPick = new Button();
        txtEdYY = new TextBox();
        txtEdMM = new TextBox();
        txtEdDD = new TextBox();
        btnEdPick = new Button();
        cboCenterCd = new ComboBox();
        cboLotCd = new ComboBox();
        cboJunNo = new ComboBox();
        txtJpNm = new TextBox();
        lblJpCd = new Label();
        txtUnit = new TextBox();
        txtDanwi = new TextBox();
        txtCnt = new TextBox();
        txtHBox = new TextBox();
        txtHEa = new TextBox();
        txtSilBox = new TextBox();
        txtSilEa = new TextBox();
        txtBuBox = new TextBox();
        txtBuEa = new TextBox();
        btnDelJp = new Button();
        btnAllMiss = new Button();
        btnDealMiss = new Button();
        btnJpMiss = new Button();
        btnConfirm = new Button();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // Handlers are wired before the controls are styled and filled, so setting combo indexes
        // later does raise their events; the _formShown checks keep those calls inert.
        btnSave.Click += btnSave_Click;
        btnDelete.Click += btnDelete_Click;
        btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        txtStYY.KeyDown += ymd_KeyDown;
        txtStMM.KeyDown += ymd_KeyDown;
        txtStDD.KeyDown += ymd_KeyDown;
        txtEdYY.KeyDown += ymd_KeyDown;
        txtEdMM.KeyDown += ymd_KeyDown;
        txtEdDD.KeyDown += ymd_KeyDown;
        cboCenterCd.SelectedIndexChanged += cboCenterCd_SelectedIndexChanged;
        cboLotCd.SelectedIndexChanged += cboLotCd_SelectedIndexChanged;
        cboJunNo.SelectedIndexChanged += cboJunNo_SelectedIndexChanged;
        cboJunNo.KeyDown += cboJunNo_KeyDown;
        txtJpNm.KeyDown += txtJpNm_KeyDown;
        txtSilBox.KeyDown += txtSilBox_KeyDown;
        txtSilEa.KeyDown += txtSilEa_KeyDown;
        btnDelJp.Click += btnDelJp_Click;
        btnAllMiss.Click += btnAllMiss_Click;
        btnDealMiss.Click += btnDealMiss_Click;
        btnJpMiss.Click += btnJpMiss_Click;
        btnConfirm.Click += btnConfirm_Click;
        dgv.CellEndEdit += dgv_CellEndEdit;

        SuspendLayout();
        Text = "재고미실사등록";
        Tag = "FRMDNTT1801";
        BackColor = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1400, 720);
        KeyPreview = true;
        Size = new Size(1500, 820);

        // 툴바
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
        SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(190, 30, 30));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        // Toolbar order is search, save, delete, then print and Excel, then printer setup and
        // close, with separators between the groups.
        tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, btnSave, btnDelete, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });

        // 검색 줄 (실사일 · 센터 · 위치 · 전표)
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 96;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        AddHdr(pnlSearch, "실사일", 2, 1, 328);
        StyleDate(txtStYY, 2, 48, 23);
        StyleDate(txtStMM, 50, 34, 23);
        StyleDate(txtStDD, 84, 34, 23);
        StylePick(btnStPick, 120, 23);
        pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(160, 23), Size = new Size(12, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });
        StyleDate(txtEdYY, 178, 48, 23);
        StyleDate(txtEdMM, 226, 34, 23);
        StyleDate(txtEdDD, 260, 34, 23);
        StylePick(btnEdPick, 296, 23);
        pnlSearch.Controls.AddRange(new Control[] { txtStYY, txtStMM, txtStDD, btnStPick, txtEdYY, txtEdMM, txtEdDD, btnEdPick });
        AddHdr(pnlSearch, "물류센터", 332, 1, 170);
        StyleCbo(cboCenterCd, 332, 170, 23, false);
        AddHdr(pnlSearch, "위치", 502, 1, 170);
        StyleCbo(cboLotCd, 502, 170, 23, false);
        AddHdr(pnlSearch, "전표", 672, 1, 80);
        // Only the slip combo is editable, so a slip number can be typed. Center and location are
        // limited to their lists.
        StyleCbo(cboJunNo, 672, 80, 23, true);
        pnlSearch.Controls.AddRange(new Control[] { cboCenterCd, cboLotCd, cboJunNo });

        btnConfirm.SetBounds(1152, 23, 110, 24);
        btnConfirm.Text = "재고확정";
        btnConfirm.FlatStyle = FlatStyle.Flat;
        btnConfirm.BackColor = Color.FromArgb(0, 110, 90);
        btnConfirm.ForeColor = Color.White;
        btnConfirm.Font = new Font("굴림", 10f, FontStyle.Bold);
        pnlSearch.Controls.Add(btnConfirm);

        // 빠른 입력 행
        StyleTb(txtJpNm, 2, 150, ItemInY);
        txtJpNm.ImeMode = ImeMode.Hangul;
        lblJpCd.SetBounds(2, ItemInY, 70, 24);
        lblJpCd.BorderStyle = BorderStyle.FixedSingle;
        lblJpCd.BackColor = Color.FromArgb(245, 247, 252);
        lblJpCd.TextAlign = ContentAlignment.MiddleCenter;
        StyleMoneyTb(txtUnit, 2, 80, ItemInY);
        StyleMoneyTb(txtDanwi, 2, 44, ItemInY);
        StyleMoneyTb(txtCnt, 2, 44, ItemInY);
        StyleMoneyTb(txtHBox, 2, 60, ItemInY);
        StyleMoneyTb(txtHEa, 2, 60, ItemInY);
        StyleNum(txtSilBox, 2, 60, ItemInY);
        StyleNum(txtSilEa, 2, 60, ItemInY);
        StyleMoneyTb(txtBuBox, 2, 60, ItemInY);
        StyleMoneyTb(txtBuEa, 2, 60, ItemInY);
        // Slot order sets the left-to-right order of the entry row. ApplyQtyRule finds the box
        // slots by their input control, not by position.
        _itemSlots.Clear();
        _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "상품명", 2, ItemHdrY, 150), txtJpNm, 150, 3f));
        _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "코드", 2, ItemHdrY, 70), lblJpCd, 70, 0f));
        _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "규격", 2, ItemHdrY, 80), txtUnit, 80, 1f));
        _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "단위", 2, ItemHdrY, 44), txtDanwi, 44, 0f));
        _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "입수", 2, ItemHdrY, 44), txtCnt, 44, 0f));
        _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "현박스", 2, ItemHdrY, 60), txtHBox, 60, 0.5f));
        _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "현낱개", 2, ItemHdrY, 60), txtHEa, 60, 0.5f));
        _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "실박스", 2, ItemHdrY, 60), txtSilBox, 60, 0.5f));
        _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "실낱개", 2, ItemHdrY, 60), txtSilEa, 60, 0.5f));
        _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "박스부족", 2, ItemHdrY, 60), txtBuBox, 60, 0.5f));
        _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "낱개부족", 2, ItemHdrY, 60), txtBuEa, 60, 0.5f));
        SlotLayout.Apply(_itemSlots, ItemLeft, ItemRight, ItemHdrY, ItemInY, 22, 24);

        btnDelJp.SetBounds(882, ItemInY, 80, 24);
        btnDelJp.Text = "상품삭제";
        btnDelJp.FlatStyle = FlatStyle.Flat;
        btnDelJp.BackColor = Color.FromArgb(150, 60, 40);
        btnDelJp.ForeColor = Color.White;
        btnAllMiss.SetBounds(966, ItemInY, 118, 24);
        btnAllMiss.Text = "전체미실사품목";
        btnAllMiss.FlatStyle = FlatStyle.Flat;
        btnAllMiss.BackColor = Color.FromArgb(80, 100, 140);
        btnAllMiss.ForeColor = Color.White;
        btnDealMiss.SetBounds(1086, ItemInY, 118, 24);
        btnDealMiss.Text = "거래미실사품목";
        btnDealMiss.FlatStyle = FlatStyle.Flat;
        btnDealMiss.BackColor = Color.FromArgb(80, 100, 140);
        btnDealMiss.ForeColor = Color.White;
        btnJpMiss.SetBounds(1206, ItemInY, 56, 24);
        btnJpMiss.Text = "상품";
        btnJpMiss.FlatStyle = FlatStyle.Flat;
        btnJpMiss.BackColor = Color.FromArgb(80, 100, 140);
        btnJpMiss.ForeColor = Color.White;
        pnlSearch.Controls.AddRange(new Control[] { txtJpNm, lblJpCd, txtUnit, txtDanwi, txtCnt, txtHBox, txtHEa, txtSilBox, txtSilEa, txtBuBox, txtBuEa, btnDelJp, btnAllMiss, btnDealMiss, btnJpMiss });

        // 그리드
        ConfigGrid(dgv, 26);
        // The order of these columns fixes the indices used everywhere: 0 code, 4 count, 5/6
        // current, 7/8 counted, 9/10 shortage box/each.
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("품번", 75, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 260, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 95, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위", 48, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("입수", 52, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("박스현재", 75, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개현재", 75, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("박스실사", 75, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개실사", 75, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("박스부족", 75, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개부족", 75, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Every column starts read-only and unsortable, then only the counted columns are
        // reopened. A grid-level ReadOnly of false is needed for those per-column settings to take
        // effect.
        foreach (DataGridViewColumn col in dgv.Columns)
        {
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            col.ReadOnly = true;
        }
        foreach (int i in new[] { 7, 8 })                              // 실사 박스/낱개만 편집
        {
            dgv.Columns[i].ReadOnly = false;
            dgv.Columns[i].DefaultCellStyle.BackColor = Color.White;
        }
        dgv.ReadOnly = false;

        // 상태 줄
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // The fill grid is added first so it gets the space left after the toolbar, search panel
        // and status bar dock.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // Only the end-date picker refreshes the slip list, because slips are listed by the end
        // date alone.
        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
        btnStPick.Click += (s, ev) => SaleReportHelper.ShowDatePicker(btnStPick, txtStYY, txtStMM, txtStDD);
        btnEdPick.Click += (s, ev) =>
        {
            SaleReportHelper.ShowDatePicker(btnEdPick, txtEdYY, txtEdMM, txtEdDD);
            ProMaxNo();
        };

        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Header labels are 22 pixels high and are returned so each LayoutSlot can move its header
    /// together with its input.
    /// </summary>
    private Label AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
        return lbl;
    }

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
    /// Used for the computed fields in the entry row: they are read-only and skipped by Tab.
    /// </summary>
    private static void StyleMoneyTb(TextBox tb, int x, int w, int y)
    {
        StyleNum(tb, x, w, y);
        tb.ReadOnly = true;
        tb.BackColor = Color.FromArgb(245, 247, 252);
        tb.TabStop = false;
    }

    private static void StyleCbo(ComboBox cbo, int x, int w, int y, bool editable = false)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        cbo.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
    }

    private static void StyleDate(TextBox tb, int x, int w, int y)
    {
        StyleTb(tb, x, w, y);
        tb.TextAlign = HorizontalAlignment.Center;
    }

    private static void StylePick(Button b, int x, int y)
    {
        b.SetBounds(x, y, 34, 24);
        b.Text = "📅";
        b.Font = new Font("Segoe UI Symbol", 10f);
        b.FlatStyle = FlatStyle.Flat;
        b.FlatAppearance.BorderSize = 0;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.Cursor = Cursors.Hand;
        b.TabStop = false;
    }

    /// <summary>
    /// Users cannot add or delete rows, so the grid has no new-row placeholder and the IsNewRow
    /// checks elsewhere never match.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Only middle-centre and middle-right alignments are mapped; every other ContentAlignment
        // falls back to middle-left.
        DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
        switch (align)
        {
            case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
            case ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
        }
        var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
        col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black };
        return col;
    }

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

    private static Image Ic(string letter)
    {
        // Draws one white letter centred on a transparent 20×20 bitmap, used as a toolbar icon.
        var bmp = new Bitmap(20, 20);
        using (var g = Graphics.FromImage(bmp))
        using (var f = new Font("굴림", 10f, FontStyle.Bold))
        using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            g.DrawString(letter, f, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), sf);
        }
        return bmp;
    }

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
    /// Has an empty body; all control construction happens in InitializeComponent_Impl.
    /// </summary>
    private void InitializeComponent()
    {
    }

    /// <summary>
    /// Dapper fills the properties by the column aliases in the queries. Nullable decimals let NULL
    /// columns arrive as null, which callers turn into 0. WJ190 reads fill only the four quantity
    /// fields.
    /// </summary>
    private class SilsaRow
    {
        public string jpcd { get; set; }
        public string jpnm { get; set; }
        public string unit { get; set; }
        public string danwi { get; set; }
        public decimal? cnt { get; set; }
        public decimal? hunbox { get; set; }
        public decimal? hunea { get; set; }
        public decimal? silsabox { get; set; }
        public decimal? silsaea { get; set; }
    }

    /// <summary>
    /// Holds one row of the uncounted-item query, with hunea being the summed eahun for the period.
    /// </summary>
    private class MissRow
    {
        public string jpcd { get; set; }
        public string jpnm { get; set; }
        public string unit { get; set; }
        public string danwi { get; set; }
        public decimal? cnt { get; set; }
        public decimal? hunea { get; set; }
    }

    /// <summary>
    /// Holds one date/center/item group for confirmation, with silea being the summed counted
    /// eaches.
    /// </summary>
    private class ConfirmRow
    {
        public string ymd { get; set; }
        public string center { get; set; }
        public string jpcd { get; set; }
        public decimal? cnt { get; set; }
        public decimal? silea { get; set; }
    }

    /// <summary>
    /// Holds current, counted and shortage quantities for the entry row. Loaded is set only when a
    /// confirmed WJ190 row supplied the values.
    /// </summary>
    private class CurJaegoResult
    {
        public decimal HunBox;
        public decimal HunEa;
        public bool Loaded;
        public decimal SilBox;
        public decimal SilEa;
        public decimal BuBox;
        public decimal BuEa;
    }

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    /// <summary>
    /// Every toolbar gradient and border color is the same dark blue, so the toolbar draws as one
    /// flat band behind the colored buttons.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
