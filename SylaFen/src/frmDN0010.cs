/*
 * Maintains the WJ010 item list of one WJ009 category, filtered by AppGlobals.SaupCd. The left
 * grid lists the categories, the right grid lists the chosen category's items, and the input row
 * above it edits one item. Choosing a category sets _curGubun, which item search, save, delete,
 * print and Excel export all filter on; ProNew clears the inputs and ProSearch then refills the
 * item grid and prefills row 0. Toolbar buttons and F6–F12/Esc reach the same methods, and
 * ApplyMenuPermission hides the buttons the MENU021 use_key disallows, which also silences their
 * shortcuts. Printing flattens the category and its items into one list that PrintDoc_PrintPage
 * walks page by page, while window bounds, left panel width and column widths are stored in the
 * current user's registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core;

namespace SylaFen;

/// <summary>
/// Form whose controls are built in code by InitializeComponent_Impl. Each control whose events are
/// handled is reached through a property whose setter attaches those handlers.
/// </summary>
[DesignerGenerated()]
public class frmDN0010 : Form
{
    /// <summary>
    /// Set in the Shown handler. Until then Resize saves nothing, so the bounds RestoreSettings
    /// applies during Load are not written straight back.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// Registry subkey under HKEY_CURRENT_USER shared by RestoreSettings and SaveAllSettings for
    /// window, panel and column layout.
    /// </summary>
    private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmDN0010";

    // 인쇄 상태
    private int _printPageIndex;
    /// <summary>
    /// The current category and its items for the running print job, rebuilt by ProPrint on each
    /// call.
    /// </summary>
    private List<PrintGroup> _printGroups;
    /// <summary>
    /// Mixed sequence of PrintGroup and Wj010Row objects in print order; _printPageIndex is the
    /// next index in it to draw and carries over from one PrintPage call to the next.
    /// </summary>
    private List<object> _printFlatRows;

    /// <summary>
    /// Container released in Dispose when it is not null.
    /// </summary>
    private System.ComponentModel.IContainer components;

    // ── 컨트롤 ────────────────────────────────────────────────
    private ToolStrip _tsMain;
    /// <summary>
    /// Backing fields for the toolbar buttons. InitializeComponent_Impl assigns them through
    /// same-named properties whose setters attach the Click handlers.
    /// </summary>
    private ToolStripButton _btnSearch;
    private ToolStripButton _btnNew;
    private ToolStripButton _btnSave;
    private ToolStripButton _btnDelete;
    private ToolStripButton _btnPrint;
    private ToolStripButton _btnExcel;
    private ToolStripButton _btnPrintSetup;
    private ToolStripButton _btnClose;

    // pnlLeft(좌:GridView1) / Splitter / pnlRight(우) 순서 — 선언 순서는 무관
    private Panel pnlLeft;
    /// <summary>
    /// Right-hand area: pnlInput docked at the top and dgvList filling the space below it.
    /// </summary>
    private Panel pnlRight;
    private Splitter splitter;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    // 좌측
    private DataGridView _dgvEtc;
    private Label lblEtcTitle;

    // 우측
    private Panel pnlInput;
    /// <summary>
    /// Shows the selected category as "code [name]" through UpdateGubunLabel, or stays blank when
    /// no code is set.
    /// </summary>
    private Label lblGubun;
    private Label lblItemCode;
    private Label lblItemName;
    private Label lblFmCode;
    /// <summary>
    /// Input boxes filled from grid rows and read, trimmed, by ProSave and ProDelete; FMCODE is
    /// edited through the hidden _txtFmCode.
    /// </summary>
    private TextBox _txtItemCode;
    private TextBox _txtItemName;
    private TextBox _txtFmCode;
    /// <summary>
    /// Item grid with columns code, name and hidden FMCODE, which several methods read by column
    /// index 0, 1 and 2.
    /// </summary>
    private DataGridView _dgvList;

    // 정렬 상태
    private int _sortColEtc = -1;
    private bool _sortAscEtc = true;
    private int _sortColList = -1;
    private bool _sortAscList = true;

    // 선택된 관리구분 코드
    private string _curGubun = "";

    /// <summary>
    /// Document used by ShowPrinterSetup until ProPrint replaces it with a freshly configured one.
    /// </summary>
    private PrintDocument _printDoc = new PrintDocument();

    /// <summary>
    /// Builds the controls first and then subscribes the lifecycle handlers. Load runs permissions,
    /// layout restore and the first category load before the form appears.
    /// </summary>
    public frmDN0010()
    {
        InitializeComponent();
        InitializeComponent_Impl();

        // VB: Handles frmDN0010.Load / Shown
        Load += frmDN0010_Load;
        // Shown follows Load once the form is first displayed; FormClosed and Resize both persist
        // the layout.
        Shown += frmDN0010_Shown;
        FormClosed += frmDN0010_FormClosed;
        Resize += frmDN0010_Resize;

    }

    // ------------------------------------------------------------------
    // 폼 Load / Shown / Closed
    // ------------------------------------------------------------------
    private void frmDN0010_Load(object sender, EventArgs e)
    {
        // Permissions are applied first so the button states are settled before any search can
        // run.
        ApplyMenuPermission();
        // RestoreSettings calls SetBounds, which raises Resize while _formShown is still false, so
        // nothing is saved back yet.
        RestoreSettings();
        // Fills the category grid and, when there are rows, selects the first category and loads
        // its items.
        ProSearchWJ009();
    }

    private void frmDN0010_Shown(object sender, EventArgs e)
    {
        // Fonts are applied before the reload on the next lines, so the rows re-added there use
        // the RowTemplate height that ApplyFont sets.
        ApplyFont();
        // From this point on every non-minimized Resize writes the layout to the registry.
        _formShown = true;
        // Loads the categories again, selects row 0 and resets the inputs, so any selection made
        // during Load is replaced.
        ProSearchWJ009();
        // BeginInvoke queues the alignment to run after the Shown handler returns, once the grid
        // has its laid-out column widths.
        BeginInvoke(new Action(AlignItemNameToGrid));
    }

    // 항목명 입력칸 우측 끝을 그리드 항목명 열의 우측 끝에 맞춘다
    private void AlignItemNameToGrid()
    {
        // Returns quietly when either control or the first two item columns are not there yet.
        if (dgvList == null || txtItemName == null || dgvList.Columns.Count < 2)
            return;

        // The right edge of the item-name column, measured from the grid's left edge, minus the
        // textbox's Left gives a width that lines the two right edges up. With a 40-pixel row
        // header, column widths 80 and 700 and Left 280, that is 40 + 80 + 700 − 280 = 540.
        int targetW = dgvList.RowHeadersWidth + dgvList.Columns[0].Width + dgvList.Columns[1].Width - txtItemName.Left;
        // A result of 100 or less leaves the current width unchanged, so a grid that is still very
        // narrow does not shrink the box.
        if (targetW > 100)
            txtItemName.Width = targetW;
    }

    // ------------------------------------------------------------------
    // 폼 닫힘 → SaveAllSettings + 탭 제거
    // ------------------------------------------------------------------
    private void frmDN0010_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Settings are saved on every close; the menu tab is removed only when the MDI parent is a
        // frmMain.
        SaveAllSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMDN0010");
    }

    // ------------------------------------------------------------------
    // 폼 Resize → 변경될 때마다 바로 저장
    // ------------------------------------------------------------------
    private void frmDN0010_Resize(object sender, EventArgs e)
    {
        // Skips Resize events raised while the form is still being built and restored.
        if (!_formShown)
            return;

        // Bounds taken while minimized are not usable restore values, so nothing is written in
        // that state.
        if (WindowState == FormWindowState.Minimized)
            return;

        SaveAllSettings();
    }

    // ------------------------------------------------------------------
    // 폼 단축키 처리
    // ------------------------------------------------------------------
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Returning true marks a key as handled, so it never reaches the focused control.
        switch (keyData)
        {
            // F6 and F7 act only while their button is visible and enabled. Otherwise the break
            // passes the key to base.ProcessCmdKey, so a hidden permission also disables the
            // shortcut.
            case Keys.F6:
                if (btnSearch.Visible && btnSearch.Enabled)
                {
                    ProSearch();
                    return true;
                }

                break;

            case Keys.F7:
                if (btnNew.Visible && btnNew.Enabled)
                {
                    ProNew();
                    return true;
                }

                break;

            case Keys.F8:
                // F8 through F12 and Escape return true even when the button is hidden or disabled
                // or the prompt is declined, so these keys are always consumed by the form.
                if (btnSave.Visible && btnSave.Enabled && 
                    MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == DialogResult.Yes)
                    ProSave();
                return true;

            case Keys.F9:
                if (btnPrint.Visible && btnPrint.Enabled && 
                    MessageBox.Show("출력 하겠습니까?", "확인", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == DialogResult.Yes)
                    ProPrint();
                return true;

            case Keys.F10:
                if (btnExcel.Visible && btnExcel.Enabled && 
                    MessageBox.Show("엑셀 변환 하겠습니까?", "확인", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == DialogResult.Yes)
                    ExportToExcel();
                return true;

            case Keys.F11:
                if (btnDelete.Visible && btnDelete.Enabled && 
                    DeleteConfirm.Show("삭제 하겠습니까?", "확인", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == DialogResult.Yes)
                    ProDelete();
                return true;

            case Keys.F12:
                if (btnPrintSetup.Visible && btnPrintSetup.Enabled)
                {
                    ShowPrinterSetup();
                }

                return true;

            case Keys.Escape:
                if (MessageBox.Show(Text + " 종료 하시겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    Close();
                return true;
        }

        // Any key not handled above, including F6/F7 when unavailable, gets the default
        // processing.
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Sets toolbar buttons from the use_key string of the MENU021 row for AppGlobals.SaupCd,
    /// AppGlobals.PermEmpCd and this form's id. With no row or an empty key every button is shown.
    /// Otherwise positions 1–6 decide search, new, save, delete, print and Excel. When the query
    /// fails, only print, Excel and setup are shown. Close is never touched. Since ProcessCmdKey
    /// checks Visible and Enabled, the shortcuts follow the same result.
    /// </summary>
    private void ApplyMenuPermission()
    {
        // 버튼 완전 숨김 (자리도 차지 않음)
        void HideBtn(ToolStripButton btn)
        {
            btn.Visible = false;
            btn.Enabled = false;
        }

        // 권한 여부에 따라 버튼 표시/활성
        void ShowPermBtn(ToolStripButton btn, bool hasPermission)
        {
            btn.Visible = hasPermission;
            btn.Enabled = hasPermission;
        }

        // USE_KEY의 pos번째 자리(1-based)가 '0'이 아니면 true
        static bool GetPermBit(string useKey, int pos) =>
            useKey.Length >= pos && useKey[pos - 1] != '0';

        // 버튼들 기본 숨김 후 권한 있는 것만 표시
        HideBtn(btnSearch);
        // Every controlled button starts hidden, and each branch below then shows only what it
        // allows.
        HideBtn(btnNew);
        HideBtn(btnSave);
        HideBtn(btnDelete);
        HideBtn(btnPrint);
        HideBtn(btnExcel);
        HideBtn(btnPrintSetup);

        try
        {
            using var conn = DbHelper.GetMainConnection();
            // QueryFirstOrDefault yields null when no row matches, and the next check treats that
            // the same as an empty key.
            string? useKey = conn.QueryFirstOrDefault<string>(
                "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND   EMPCD  = @emp  AND   ProgID = @prog ", new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmDN0010" });

            // 행이 없으면 권한 전체 허용 (관리자 또는 미설정)
            if (string.IsNullOrEmpty(useKey))
            {
                ShowPermBtn(btnSearch, true);
                ShowPermBtn(btnNew, true);
                ShowPermBtn(btnSave, true);
                ShowPermBtn(btnDelete, true);
                ShowPermBtn(btnPrint, true);
                ShowPermBtn(btnExcel, true);
                ShowPermBtn(btnPrintSetup, true);
                return;
            }

            // USE_KEY 각 자리 파싱
            // 1=조회 2=입력 3=저장 4=삭제 5=출력 6=자료 7=실행
            ShowPermBtn(btnSearch, GetPermBit(useKey, 1)); // 1: 조회
            // Worked example: the key "1101" turns on search, new and delete and turns off save.
            // Positions 5 and 6 lie past the end of the string, so GetPermBit returns false and
            // print and Excel stay hidden. Position 7 is not read.
            ShowPermBtn(btnNew, GetPermBit(useKey, 2)); // 2: 입력
            ShowPermBtn(btnSave, GetPermBit(useKey, 3)); // 3: 저장
            ShowPermBtn(btnDelete, GetPermBit(useKey, 4)); // 4: 삭제
            ShowPermBtn(btnPrint, GetPermBit(useKey, 5)); // 5: 출력
            ShowPermBtn(btnExcel, GetPermBit(useKey, 6)); // 6: 자료(엑셀)

            // 설정 버튼은 출력 권한이 있으면 표시
            if (!btnPrint.Visible)
            {
                // The setup button has no key position of its own and simply follows the print
                // button's result.
                HideBtn(btnPrintSetup);
            }
            else
            {
                ShowPermBtn(btnPrintSetup, true);
            }
        }
        catch (Exception ex)
        {
            // 조회 실패 시 조회/신규/저장/삭제 숨김
            ShowPermBtn(btnSearch, false);
            ShowPermBtn(btnNew, false);
            ShowPermBtn(btnSave, false);
            ShowPermBtn(btnDelete, false);
            // After a failed lookup, print, Excel and printer setup stay usable while search, new,
            // save and delete are hidden.
            ShowPermBtn(btnPrint, true);
            ShowPermBtn(btnExcel, true);
            ShowPermBtn(btnPrintSetup, true);
            // The error is only logged, and the form opens with the fallback buttons.
            ErrorLogger.Log("frmDN0010.ApplyMenuPermission", ex);
        }
    }

    // ------------------------------------------------------------------
    // 툴바 버튼 이벤트 핸들러
    // ------------------------------------------------------------------
    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

    /// <summary>
    /// Search and new run without a prompt.
    /// </summary>
    private void btnNew_Click(object sender, EventArgs e) => ProNew();

    /// <summary>
    /// Save, print, Excel and close ask for confirmation first, using the same prompts as their
    /// function keys.
    /// </summary>
    private void btnSave_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
            DialogResult.Yes)
            ProSave();
    }

    /// <summary>
    /// Delete asks through DeleteConfirm.Show instead of MessageBox, as the F11 path does.
    /// </summary>
    private void btnDelete_Click(object sender, EventArgs e)
    {
        if (DeleteConfirm.Show("삭제 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
            DialogResult.Yes)
            ProDelete();
    }

    private void btnPrint_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show("출력 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
            DialogResult.Yes)
            ProPrint();
    }

    private void btnExcel_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show("엑셀 변환 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
            DialogResult.Yes)
            ExportToExcel();
    }

    /// <summary>
    /// Printer setup opens straight away, with no confirmation.
    /// </summary>
    private void btnPrintSetup_Click(object sender, EventArgs e) => ShowPrinterSetup();

    /// <summary>
    /// Closing after Yes raises FormClosed, which saves the layout and removes the menu tab.
    /// </summary>
    private void btnClose_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show(Text + " 종료 하시겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
            DialogResult.Yes)
            Close();
    }

    // ------------------------------------------------------------------
    // EtcGrid 행 클릭 → 관리구분 선택
    // ------------------------------------------------------------------
    private void dgvEtc_CellClick(object sender, DataGridViewCellEventArgs e)
    {
        // Clicks on the column header arrive with RowIndex −1 and are ignored.
        if (e.RowIndex < 0)
            return;

        // Only a mouse click changes the category, because no selection-changed event is handled;
        // moving with the arrow keys leaves _curGubun as it was.
        DataGridViewRow row = dgvEtc.Rows[e.RowIndex];

        // The Tag holds the trimmed code set in ProSearchWJ009, and every later item query filters
        // on it.
        _curGubun = row.Tag?.ToString();
        // Builds the label from the visible code and name cells, trimmed.
        UpdateGubunLabel(row.Cells[0].Value?.ToString()?.Trim(), row.Cells[1].Value?.ToString()?.Trim());

        // The inputs are cleared first, and ProSearch then prefills them from the first item of
        // the new category.
        ProNew();
        ProSearch();
    }

    // lblGubun Text 형식: "코드 [이름]" (선택전: 빈 문자열 / 선택 후: "001 [항목명]")
    private void UpdateGubunLabel(string? code, string? name) =>
        lblGubun.Text = string.IsNullOrWhiteSpace(code) ? "" : $"{code?.Trim()} [{name?.Trim()}]";

    // ------------------------------------------------------------------
    // DataGridView 행 클릭 → 상단 입력란에 데이터 표시
    // 현재 그리드 열 순서: 항목코드 / 항목명 / FMCODE
    // ------------------------------------------------------------------
    private void dgvList_CellClick(object sender, DataGridViewCellEventArgs e)
    {
        // Header clicks (RowIndex −1) do nothing.
        if (e.RowIndex < 0)
            return;

        // Cells are read by position, so this depends on the column order built in
        // InitializeComponent_Impl, including the hidden FMCODE column at index 2.
        DataGridViewRow row = dgvList.Rows[e.RowIndex];
        txtItemCode.Text = row.Cells[0].Value?.ToString()?.Trim(); // 항목코드
        txtItemName.Text = row.Cells[1].Value?.ToString()?.Trim(); // 항목명
        txtFmCode.Text = row.Cells[2].Value?.ToString()?.Trim(); // FMCODE
    }

    // ------------------------------------------------------------------
    // 입력란 GotFocus / LostFocus — 배경색 변경 + StatusBar 안내 표시
    // ------------------------------------------------------------------

    private void txtItemCode_GotFocus(object sender, EventArgs e)
    {
        // The silver background marks the active input; LostFocus puts SystemColors.Window back
        // and clears the status hint.
        txtItemCode.BackColor = Color.Silver;
        txtItemCode.SelectAll();
        lblStatus.Text = "     >> 스크롤로 이동하는 End를 치세요.  항목코드를 입력합니다. 영문숫자(4)";
    }

    /// <summary>
    /// Clearing the status text here also removes the DataCount or save message shown before the
    /// box had focus.
    /// </summary>
    private void txtItemCode_LostFocus(object sender, EventArgs e)
    {
        txtItemCode.BackColor = SystemColors.Window;
        lblStatus.Text = "";
    }

    /// <summary>
    /// The name box gets the same highlight and hint pattern as the code box.
    /// </summary>
    private void txtItemName_GotFocus(object sender, EventArgs e)
    {
        txtItemName.BackColor = Color.Silver;
        txtItemName.SelectAll();
        lblStatus.Text = "     >> 스크롤로 이동하는 End를 치세요.  항목명을 입력합니다. 한글(50), 영문(100)";
    }

    private void txtItemName_LostFocus(object sender, EventArgs e)
    {
        txtItemName.BackColor = SystemColors.Window;
        lblStatus.Text = "";
    }
    /// <summary>
    /// Enter moves from code to name; SuppressKeyPress keeps the key from reaching the TextBox as a
    /// KeyPress.
    /// </summary>
    private void txtItemCode_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            txtItemName.Focus();
        }
    }

    /// <summary>
    /// From the name box Enter wraps back to the code box; it does not save.
    /// </summary>
    private void txtItemName_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            txtItemCode.Focus();
        }
    }

    /// <summary>
    /// The hidden FMCODE box also sends focus back to the code box on Enter.
    /// </summary>
    private void txtFmCode_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            txtItemCode.Focus();
        }
    }
    #region ─── DB 서브루틴 ───────────────────────────────────────────

    /// <summary>
    /// Reloads the category grid from WJ009 ordered by code. This query has no AppGlobals.SaupCd
    /// filter. When rows exist it selects the first one and runs ProNew and ProSearch so the item
    /// side matches. With no categories, _curGubun and the item grid keep whatever they held.
    /// Errors are logged and shown, and rows added before the failure stay in the grid.
    /// </summary>
    public void ProSearchWJ009()
    {
        try
        {
            // Clearing first keeps the Load and Shown calls from stacking duplicate rows.
            dgvEtc.Rows.Clear();

            // The connection is disposed at the end of the using block, before the chained
            // ProSearch opens its own.
            using (var conn = DbHelper.GetMainConnection())
            {
                // Dapper maps code_009 and name_009 onto Wj009Row by property name.
                var rows9 = conn.Query<Wj009Row>(
                    @"SELECT code_009, name_009 FROM WJ009 ORDER BY code_009");

                foreach (var r in rows9)
                {
                    // Rows.Add returns the new row's index, which is then used to set the Tag.
                    int rowIdx   = dgvEtc.Rows.Add(r.code_009?.Trim(), r.name_009?.Trim());
                    // The trimmed code is kept in the Tag as well as the cell, and the selection
                    // handlers read it back from there.
                    dgvEtc.Rows[rowIdx].Tag = r.code_009?.Trim();
                }
            }

            // Setting CurrentCell in code does not raise CellClick, so the category state is set
            // by hand below, the same way dgvEtc_CellClick sets it.
            if (dgvEtc.Rows.Count > 0)
            {
                dgvEtc.ClearSelection();
                dgvEtc.Rows[0].Selected = true;
                dgvEtc.CurrentCell      = dgvEtc.Rows[0].Cells[0];
                // The Tag is copied into _curGubun before ProSearch runs, because ProSearch reads
                // only that field.
                _curGubun = dgvEtc.Rows[0].Tag?.ToString();
                UpdateGubunLabel(dgvEtc.Rows[0].Cells[0].Value?.ToString(),
                                 dgvEtc.Rows[0].Cells[1].Value?.ToString());
                // Same order as a click: clear the inputs, then search and prefill from row 0.
                ProNew();
                ProSearch();
            }
        }
        catch (Exception ex)
        {
            // The error is logged before the message box, so the log entry exists even if the user
            // leaves the dialog open.
            ErrorLogger.Log("frmDN0010.ProSearchWJ009", ex);
            MessageBox.Show("관리구분 조회 오류: " + ex.Message, "관리항목",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    // ------------------------------------------------------------------
    // ProSearch : 선택된 관리구분(_curGubun)으로 WJ010 조회 → DataGridView 출력
    // ------------------------------------------------------------------
    public void ProSearch()
    {
        // With no category the search stops with a warning and focus on the category grid; the
        // same check applies to F6.
        if (string.IsNullOrWhiteSpace(_curGubun))
        {
            MessageBox.Show("관리항목을 먼저 선택하세요.", "필수입력",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            dgvEtc.Focus();
            return;
        }

        try
        {
            // The wait cursor is put back in finally on both success and error.
            Cursor = Cursors.WaitCursor;
            // The grid is cleared before the query, so a failed query leaves it empty.
            dgvList.Rows.Clear();

            using var conn = DbHelper.GetMainConnection();
            // Filtered by AppGlobals.SaupCd and _curGubun and ordered by code. gubun_010 is
            // selected but never displayed.
            var rows10 = conn.Query<Wj010Row>(
                @"SELECT gubun_010, code_010, name_010, fmcode_010
                    FROM WJ010
                   WHERE saup_010 = @saup
                     AND gubun_010 = @gubun
                   ORDER BY code_010", new { saup = AppGlobals.SaupCd, gubun = _curGubun });

            // Rows are counted as they are added. Example: 1234 rows show as "DataCount : 1,234"
            // under the #,##0 format.
            int dataCount = 0;
            foreach (var r in rows10)
            {
                dgvList.Rows.Add(
                    r.code_010?.Trim(),
                    r.name_010?.Trim(),
                    r.fmcode_010?.Trim()
                );
                dataCount++;
            }

            lblStatus.Text = $"DataCount : {dataCount:#,##0}";

            // When rows exist, row 0 is selected and copied into the inputs; an empty result
            // leaves the inputs as they were.
            if (dgvList.Rows.Count > 0)
            {
                dgvList.ClearSelection();
                dgvList.Rows[0].Selected = true;
                dgvList.CurrentCell      = dgvList.Rows[0].Cells[0];

                txtItemCode.Text = dgvList.Rows[0].Cells[0].Value?.ToString()?.Trim();
                txtItemName.Text = dgvList.Rows[0].Cells[1].Value?.ToString()?.Trim();
                txtFmCode.Text   = dgvList.Rows[0].Cells[2].Value?.ToString()?.Trim();
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0010.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, "관리항목",
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            // Restores the default cursor after both success and error.
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Clears the three inputs and focuses the code box. It leaves the grids and _curGubun alone,
    /// so the next save inserts or updates within the current category.
    /// </summary>
    public void ProNew()
    {
        txtItemCode.Text = "";
        txtItemName.Text = "";
        txtFmCode.Text = "";
        // Focus fires txtItemCode_GotFocus, which highlights the box and shows the code hint.
        txtItemCode.Focus();
    }

    /// <summary>
    /// Validates category, code and name, then inserts or updates the WJ010 row keyed by
    /// AppGlobals.SaupCd, _curGubun and the trimmed code. Afterwards it reloads the grid, selects
    /// the saved row and clears the inputs.
    /// </summary>
    public void ProSave()
    {
        // Category is checked before the inputs, so with no category the user is sent to the left
        // grid first.
        if (string.IsNullOrWhiteSpace(_curGubun))
        {
            MessageBox.Show("관리항목을 먼저 선택하세요.", "필수입력",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            dgvEtc.Focus();
            return;
        }

        // Whitespace-only input counts as missing. Valid values are trimmed before use, so "  A1 "
        // is saved as "A1".
        if (string.IsNullOrWhiteSpace(txtItemCode.Text))
        {
            MessageBox.Show("항목코드가 입력되지 않았습니다. 저장을 할 수 없습니다.", "필수입력",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtItemCode.Focus();
            return;
        }

        // The name is required; FMCODE may be empty and is saved as an empty string.
        if (string.IsNullOrWhiteSpace(txtItemName.Text))
        {
            MessageBox.Show("항목명이 입력되지 않았습니다. 저장을 할 수 없습니다.", "필수입력",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtItemName.Focus();
            return;
        }

        try
        {
            Cursor = Cursors.WaitCursor;

            // 중복 체크 및 저장
            using (var conn = DbHelper.GetMainConnection())
            {
                // Existence check on the full key. A null result means no matching row, so the
                // branch inserts; otherwise it updates the name and FMCODE of that row.
                string? dupCount = conn.QueryFirstOrDefault<string>(
                    "SELECT code_010 FROM WJ010 WHERE saup_010 = @saup AND gubun_010 = @gubun AND code_010 = @code",
                    new { saup = AppGlobals.SaupCd, gubun = _curGubun, code = txtItemCode.Text.Trim() });

                // The insert fills SYS_USER from AppGlobals.EmpCd and sets the three sys_ columns
                // to getdate() as style-20 text, yyyy-mm-dd hh:mi:ss.
                if (string.IsNullOrEmpty(dupCount))
                    conn.Execute(
                        @"INSERT INTO WJ010 (saup_010, gubun_010, code_010, name_010, fmcode_010,
                      SYS_USER, sys_insert, sys_update, sys_delete)
                  VALUES (@saup, @gubun, @code, @name, @fmcode,
                      @sysuser,
                      convert(varchar(50),cast(getdate() as datetime),20),
                      convert(varchar(50),cast(getdate() as datetime),20),
                      convert(varchar(50),cast(getdate() as datetime),20))", new
                        {
                            saup = AppGlobals.SaupCd, gubun = _curGubun,
                            code = txtItemCode.Text.Trim(), name = txtItemName.Text.Trim(),
                            fmcode = txtFmCode.Text.Trim(), sysuser = AppGlobals.EmpCd
                        });
                else
                    conn.Execute(
                        @"UPDATE WJ010
                     SET  name_010   = @name,
                          fmcode_010 = @fmcode,
                          sys_delete = @sysuser,
                          sys_update = convert(varchar(50),cast(getdate() as datetime),20)
                    WHERE saup_010 = @saup AND gubun_010 = @gubun AND code_010  = @code",
                        new
                        {
                            name = txtItemName.Text.Trim(), fmcode = txtFmCode.Text.Trim(),
                            sysuser = AppGlobals.EmpCd,
                            saup = AppGlobals.SaupCd, gubun = _curGubun,
                            code = txtItemCode.Text.Trim()
                        });
            }

            // 저장 후 재조회 → 방금 저장한 행 선택
            string savedCode = txtItemCode.Text.Trim();
            // ProSearch replaces the inputs with row 0, so the saved code was read into savedCode
            // just before this call.
            ProSearch();
            // Linear scan for the saved code. If no row matches, row 0 stays selected as ProSearch
            // left it.
            for (int i = 0; i <= dgvList.Rows.Count - 1; i++)
            {
                // Both sides are compared trimmed, with null treated as "", matching how the grid
                // cells were filled.
                if ((dgvList.Rows[i].Cells[0].Value?.ToString()?.Trim() ?? "") == (savedCode ?? ""))
                {
                    dgvList.ClearSelection();
                    dgvList.Rows[i].Selected = true;
                    dgvList.CurrentCell      = dgvList.Rows[i].Cells[0];
                    break;
                }
            }

            // The inputs are cleared after reselecting, so the grid selection shows the saved row
            // while the inputs are ready for the next entry.
            ProNew();
            // This message replaces the DataCount text that ProSearch just wrote.
            lblStatus.Text   = "저장이 되었습니다.";
            txtItemCode.Focus();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0010.ProSave", ex);
            MessageBox.Show("저장이 되지 않았습니다. 확인바랍니다." + Environment.NewLine + ex.Message, "관리항목",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            // The default cursor is restored after both success and error.
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Deletes the WJ010 row that matches AppGlobals.SaupCd, _curGubun and the trimmed code in the
    /// input box, then reloads the grid and clears the inputs.
    /// </summary>
    public void ProDelete()
    {
        // An empty code box means nothing is chosen, so focus goes back to the grid to pick a row.
        if (string.IsNullOrWhiteSpace(txtItemCode.Text))
        {
            MessageBox.Show("삭제할 자료가 없습니다. 확인바랍니다.", "관리항목",
            MessageBoxButtons.OK, MessageBoxIcon.Warning);
            dgvList.Focus();
            return;
        }

        try
        {
            Cursor = Cursors.WaitCursor;

            using (var conn = DbHelper.GetMainConnection())
            {
                // The key comes from the input box, not from the grid selection, so the code
                // currently shown in txtItemCode decides what is deleted.
                conn.Execute(
                    @"DELETE FROM WJ010 WHERE saup_010 = @saup AND gubun_010 = @gubun AND code_010  = @code",
                    new { saup = AppGlobals.SaupCd, gubun = _curGubun, code = txtItemCode.Text.Trim() });
            }

            // ProSearch prefills row 0 and ProNew then clears it, so after a delete the inputs are
            // empty while the grid shows the remaining rows.
            ProSearch();
            ProNew();

            lblStatus.Text = "삭제가 되었습니다.";
            dgvList.Focus();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0010.ProDelete", ex);
            MessageBox.Show("삭제가 되지 않았습니다. 확인바랍니다." + Environment.NewLine + ex.Message, "관리항목",
            MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    // ------------------------------------------------------------------
    // 출력 — A4 세로, 미리보기 후 인쇄
    // 구조: [관리명(파란 배경)] → [항목코드|항목명|FMCODE] → [항목 행들]
    // ------------------------------------------------------------------
    private class PrintGroup
    {
        /// <summary>
        /// One category with its items. ProPrint and ExportToExcel build these, and in the print
        /// sequence each instance marks where a name bar and column header are drawn.
        /// </summary>
        public string GubunCode;
        public string GubunName;
        public List<Wj010Row> Items;

        /// <summary>
        /// Items starts empty so callers can AddRange the query result directly.
        /// </summary>
        public PrintGroup(string code, string name)
        {
            GubunCode = code;
            GubunName = name;
            Items = new List<Wj010Row>();
        }
    }

    /// <summary>
    /// Collects the selected category and its items, flattens them into _printFlatRows, sets
    /// _printDoc to portrait A4 and opens a maximized preview. The WJ009 query matches only
    /// code_009 equal to the trimmed _curGubun, so an unknown or empty category ends at the
    /// warning. Each PrintPage call then continues from _printPageIndex.
    /// </summary>
    public void ProPrint()
    {
        try
        {
            Cursor = Cursors.WaitCursor;
            // A new list is made on every call. On a query error the method returns with no
            // preview and no change to the print sequence.
            _printGroups = new List<PrintGroup>();

            using var conn = DbHelper.GetMainConnection();

            // A null _curGubun becomes "" before trimming, so the parameter is never null.
            var rows9 = conn.Query<Wj009Row>(
                @"SELECT code_009, name_009 FROM WJ009 WHERE code_009 = @g ORDER BY code_009", new { g = (_curGubun ?? "").Trim() }).ToList();

            // Returning inside try still runs finally, so the cursor is restored.
            if (rows9.Count == 0)
            {
                MessageBox.Show("조회된 관리구분이 없습니다.", "인쇄", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            foreach (var r9 in rows9)
            {
                var grp = new PrintGroup(r9.code_009?.Trim(), r9.name_009?.Trim());

                // One WJ010 query per category row, using the same filters and order as ProSearch.
                var rows10 = conn.Query<Wj010Row>(
                    @"SELECT gubun_010, code_010, name_010, fmcode_010
                    FROM WJ010
                   WHERE saup_010 = @saup
                     AND gubun_010 = @gubun
                   ORDER BY code_010", new { saup = AppGlobals.SaupCd, gubun = r9.code_009?.Trim() }).ToList();

                grp.Items.AddRange(rows10);
                _printGroups.Add(grp);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0010.ProPrint", ex);
            MessageBox.Show("데이터 조회 오류: " + ex.Message, "인쇄", MessageBoxButtons.OK, MessageBoxIcon.Error);
            // The return also skips the preview; finally resets the cursor first.
            return;
        }
        finally
        {
            Cursor = Cursors.Default;
        }

        // Order matters: each PrintGroup is followed by its own items, and PrintDoc_PrintPage
        // depends on that to draw a header before rows. Example: one category with 3 items gives 4
        // entries, [group, item, item, item].
        _printFlatRows = new List<object>();
        foreach (var grp in _printGroups)
        {
            _printFlatRows.Add(grp);
            foreach (var item in grp.Items)
                _printFlatRows.Add(item);
        }

        if (_printFlatRows.Count == 0)
        {
            MessageBox.Show("인쇄할 데이터가 없습니다.", "인쇄", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // A fresh document on every run, which also becomes the one ShowPrinterSetup binds to
        // afterwards.
        _printDoc = new PrintDocument();
        // Reset so the first PrintPage call draws the title and starts at the first entry.
        _printPageIndex = 0;
        // AppGlobals.ApplyPrinter gets the document and this form; ShowPrinterSetup stores its
        // choice through AppGlobals.SavePrinterName with the same form.
        AppGlobals.ApplyPrinter(_printDoc, this);   // 저장된 프린터 적용

        _printDoc.DefaultPageSettings.Landscape = false;
        // PaperSize dimensions are in hundredths of an inch: 827 × 1169 is 8.27 × 11.69 in, with
        // 0.8 in margins on each side.
        _printDoc.DefaultPageSettings.PaperSize = new PaperSize("A4", 827, 1169);
        _printDoc.DefaultPageSettings.Margins   = new Margins(80, 80, 80, 80);
        // With OriginAtMargins the Graphics origin sits at the top-left margin, so PrintPage draws
        // from (0, 0).
        _printDoc.OriginAtMargins = true;

        // The handler is attached only while the preview dialog is open and is removed when it
        // closes.
        _printDoc.PrintPage += PrintDoc_PrintPage;
        using (var pvd = new PrintPreviewDialog())
        {
            pvd.Document = _printDoc;
            pvd.WindowState = FormWindowState.Maximized;
            // AppGlobals.HookPreviewPrintButton receives the dialog and document before ShowDialog
            // blocks.
            AppGlobals.HookPreviewPrintButton(pvd, _printDoc);
            pvd.ShowDialog(this);
        }
        // Detaching here leaves the document with no PrintPage handler from this form once the
        // preview is gone.
        _printDoc.PrintPage -= PrintDoc_PrintPage;
    }
    /// <summary>
    /// Draws one page in points while walking _printFlatRows from _printPageIndex. Group entries
    /// draw a dark name bar and a column header, item entries draw one bordered row, and any other
    /// object is skipped. When the next block would cross bodyLimit it sets HasMorePages and stops;
    /// otherwise it draws the closing double rule. The footer appears on every page, and fonts,
    /// pens and brushes are created and disposed within each call.
    /// </summary>
    private void PrintDoc_PrintPage(object sender, PrintPageEventArgs e)
    {
        Graphics g = e.Graphics;
        // All sizes below are in points (1/72 in), while MarginBounds stays in hundredths of an
        // inch, hence the 72/100 conversions.
        g.PageUnit = GraphicsUnit.Point;

        float pageLeft  = 0f;
        float pageTop   = 0f;
        var bounds      = e.MarginBounds;
        // With the A4 size and 80 margins MarginBounds is 667 × 1009 hundredths, so pageRight =
        // 480.24 pt and pageBot = 726.48 pt.
        float pageRight = bounds.Width * 72f / 100f;
        float pageBot   = bounds.Height * 72f / 100f;
        // pageLeft is 0 because OriginAtMargins has already moved the origin to the left margin,
        // so contentW equals pageRight.
        float contentW  = pageRight - pageLeft;

        // ── 폰트 ─────────────────────────────────────────────────────
        var fTitle   = new Font("굴림", 16f, FontStyle.Bold);
        // Group, header, body and footer text all use 9 pt bold; only the title is larger.
        var fGroup   = new Font("굴림",  9f, FontStyle.Bold);
        var fHeader  = new Font("굴림",  9f, FontStyle.Bold);
        var fBody    = new Font("굴림",  9f, FontStyle.Bold);
        var fPageNum = new Font("굴림",  9f, FontStyle.Bold);

        // ── 펜 / 브러시 ──────────────────────────────────────────────
        var penThick  = new Pen(Color.Black,  1.5f);
        var penThin   = new Pen(Color.Black,  0.8f);
        var penGrid   = new Pen(Color.Black,  0.7f);
        // The group bar uses the same 51,68,100 color as the toolbar and status bar; the column
        // header uses a lighter blue.
        var brGroupBg = new SolidBrush(Color.FromArgb(51, 68, 100));
        var brColHdr  = new SolidBrush(Color.FromArgb(100, 130, 180));
        var brStripe  = new SolidBrush(Color.FromArgb(245, 247, 253));
        var brText    = new SolidBrush(Color.Black);
        var brGray    = new SolidBrush(Color.FromArgb(90, 90, 90));
        var brWhite   = new SolidBrush(Color.White);

        var sfCenter = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        var sfLeft   = new StringFormat { Alignment = StringAlignment.Near,   LineAlignment = StringAlignment.Center,
                                          Trimming  = StringTrimming.EllipsisCharacter };

        // ── 열 너비 ───────────────────────────────────────────────
        float[] colWidths = GridReportHelper.ColWidthsByGridAll(dgvList, contentW);
        // GridReportHelper.ColWidthsByGridAll derives column widths from dgvList for contentW. If
        // it returns fewer than three, fixed widths are used: 70 pt, contentW − 150 and 80 pt,
        // which is 330.24 pt for the middle column on A4.
        float cW0 = colWidths.Length >= 3 ? colWidths[0] : 70f;
        float cW1 = colWidths.Length >= 3 ? colWidths[1] : contentW - 150f;
        float cW2 = colWidths.Length >= 3 ? colWidths[2] : 80f;
        // X positions come from GridReportHelper only together with its widths; the fallback
        // places the three columns side by side from pageLeft.
        float[] xCol = colWidths.Length >= 3 ? GridReportHelper.ColXsByGridAll(dgvList, colWidths, pageLeft) : null;
        float xC0 = xCol != null ? xCol[0] : pageLeft;
        float xC1 = xCol != null ? xCol[1] : pageLeft + cW0;
        float xC2 = xCol != null ? xCol[2] : pageLeft + cW0 + cW1;

        // A group block needs lhGroup + lhHeader = 40 pt and each item row needs 18 pt.
        const float lhGroup = 22f;  // 관리명 행 높이
        const float lhHeader = 18f;  // 열 헤더 행 높이
        const float lhBody = 18f;  // 데이터 행 높이

        // ── X 시작 ────────────────────────────────────────────────
        float x = pageLeft;
        float y = pageTop;

        // ── 제목 (첫 페이지만) ────────────────────────────────────
        if (_printPageIndex == 0)
        {
            // _printPageIndex only grows during a run, so it is 0 only on the first page and the
            // title appears once.
            string titleStr = "관  리  항  목  현  황";
            var titleSz = g.MeasureString(titleStr, fTitle);
            g.DrawString(titleStr, fTitle, brText,
                x + (contentW - titleSz.Width) / 2f, y);
            // y moves down by the title height plus 4, then a thick and a thin rule 3 pt apart,
            // then 8 pt of space before the body.
            y += titleSz.Height + 4f;
            g.DrawLine(penThick, x, y, pageRight, y); y += 3f;
            g.DrawLine(penThin,  x, y, pageRight, y); y += 8f;
        }

        // 28 pt above pageBot stay free of rows for the footer; with the A4 figures rows must end
        // by 698.48 pt.
        float bodyLimit = pageBot - 28f;

        // ── 본문 ────
        bool pageFull = false;

        // _printPageIndex counts entries, not pages. It persists between calls, so the next page
        // resumes at the first entry not yet drawn.
        while (_printPageIndex < _printFlatRows.Count)
        {
            object row = _printFlatRows[_printPageIndex];

            // ── 관리명 블록 ──
            if (row is PrintGroup grp)
            {
                // The name bar and column header are tested together so they are never split
                // across pages. The entry is not consumed on break, so it is drawn first on the
                // following page.
                if (y + lhGroup + lhHeader > bodyLimit)
                {
                    e.HasMorePages = true;
                    pageFull = true;
                    break;
                }

                // 관리명 행 배경
                g.FillRectangle(brGroupBg, x, y, contentW, lhGroup);
                g.DrawString(
                    $"▶  [{grp.GubunCode}]  {grp.GubunName}",
                    fGroup, brWhite,
                    new RectangleF(x + 6f, y, contentW - 8f, lhGroup), sfLeft);
                // Header cells are filled, labelled and outlined. The name label is left-aligned
                // with a 4 pt inset while code and FMCODE are centred.
                y += lhGroup;

                // 열 헤더
                if (cW0 > 0f) { g.FillRectangle(brColHdr, xC0, y, cW0, lhHeader); g.DrawString("항목코드", fHeader, brWhite, new RectangleF(xC0, y, cW0, lhHeader), sfCenter); g.DrawRectangle(penGrid, xC0, y, cW0, lhHeader); }
                if (cW1 > 0f) { g.FillRectangle(brColHdr, xC1, y, cW1, lhHeader); g.DrawString("항목명", fHeader, brWhite, new RectangleF(xC1 + 4f, y, cW1 - 8f, lhHeader), sfLeft);   g.DrawRectangle(penGrid, xC1, y, cW1, lhHeader); }
                if (cW2 > 0f) { g.FillRectangle(brColHdr, xC2, y, cW2, lhHeader); g.DrawString("FMCODE", fHeader, brWhite, new RectangleF(xC2, y, cW2, lhHeader), sfCenter);  g.DrawRectangle(penGrid, xC2, y, cW2, lhHeader); }
                y += lhHeader;

                // A group entry counts as drawn only after its header row is finished.
                _printPageIndex++;
            }
            // ── 데이터 행 ──
            else if (row is Wj010Row item)
            {
                // An item that no longer fits ends the page. A page that starts with items gets no
                // column header, because headers come only from group entries.
                if (y + lhBody > bodyLimit)
                {
                    e.HasMorePages = true;
                    pageFull = true;
                    break;
                }

                // A column whose width is 0 or less is skipped entirely, with neither text nor
                // border drawn.
                if (cW0 > 0f) { g.DrawString(item.code_010?.Trim(),   fBody, brText, new RectangleF(xC0 + 2f, y, cW0 - 4f, lhBody), sfCenter); g.DrawRectangle(penGrid, xC0, y, cW0, lhBody); }
                if (cW1 > 0f) { g.DrawString(item.name_010?.Trim(),   fBody, brText, new RectangleF(xC1 + 4f, y, cW1 - 8f, lhBody), sfLeft);   g.DrawRectangle(penGrid, xC1, y, cW1, lhBody); }
                if (cW2 > 0f) { g.DrawString(item.fmcode_010?.Trim(), fBody, brText, new RectangleF(xC2 + 2f, y, cW2 - 4f, lhBody), sfCenter); g.DrawRectangle(penGrid, xC2, y, cW2, lhBody); }

                y += lhBody;
                _printPageIndex++;
            }
            else
            {
                // Objects of any other type are stepped over so the loop cannot stall.
                _printPageIndex++;
                continue;
            }
        }

        // pageFull stays false only when every remaining entry was drawn, so the closing rules
        // appear on the last page only.
        if (!pageFull)
        {
            // 전체 끝 표시선
            y += 4f;
            // A thin rule, then a thick one, mirroring the thick-then-thin rules under the title.
            g.DrawLine(penThin,  x, y, pageRight, y); y += 2f;
            g.DrawLine(penThick, x, y, pageRight, y); y += 6f;
            e.HasMorePages = false;
        }

        // ── 바닥글 ──
        string footUser = "출력사원 : " + AppGlobals.SaNm;
        // The date is right-aligned by subtracting its measured width from pageRight; the user
        // name comes from AppGlobals.SaNm.
        string footDate = $"출력일 : {DateTime.Now:yyyy년 MM월 dd일}";
        var dateSz = g.MeasureString(footDate, fPageNum);
        // The footer text starts 4 pt above pageBot, inside the band kept free by bodyLimit.
        g.DrawString(footUser, fPageNum, brGray, x, pageBot - 4f);
        g.DrawString(footDate, fPageNum, brGray, pageRight - dateSz.Width, pageBot - 4f);

        // Resetting after the last page lets the same document run again from the first entry,
        // with the title, for example when printing follows the preview.
        if (!e.HasMorePages) _printPageIndex = 0;

        // Disposes every GDI object created in this call.
        fTitle.Dispose(); fGroup.Dispose(); fHeader.Dispose(); fBody.Dispose(); fPageNum.Dispose();
        penThick.Dispose(); penThin.Dispose(); penGrid.Dispose();
        brGroupBg.Dispose(); brColHdr.Dispose(); brStripe.Dispose(); brText.Dispose();
        brGray.Dispose(); brWhite.Dispose();
        sfCenter.Dispose(); sfLeft.Dispose();
    }
    // ------------------------------------------------------------------
    // 엑셀 변환 — 출력과 동일한 데이터(항목코드/항목명/FMCODE), 저장 대화상자 + 색상 서식
    // ------------------------------------------------------------------
    private void ExportToExcel()
    {
        // Exports the same data as ProPrint into a local list, leaving the print fields untouched.
        // After a save dialog pointed at an "excel" folder next to the executable, it builds a
        // ClosedXML sheet with a title, a name bar per group, a column header and striped item
        // rows. The columns follow the visible order of dgvList.
        List<PrintGroup> groups = new List<PrintGroup>();

        try
        {
            Cursor = Cursors.WaitCursor;
            using (var conn = DbHelper.GetMainConnection())
            {
                // Same filter as ProPrint: only the WJ009 row whose code equals the trimmed
                // _curGubun.
                var rows9 = conn.Query<Wj009Row>(
                    @"SELECT code_009, name_009 FROM WJ009 WHERE code_009 = @g ORDER BY code_009", new { g = (_curGubun ?? "").Trim() }).ToList();

                // This return runs finally, so the cursor is reset before the method exits.
                if (rows9.Count == 0)
                {
                    MessageBox.Show("조회된 관리구분이 없습니다.", "엑셀", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    return;
                }

                foreach (var r9 in rows9)
                {
                    var grp = new PrintGroup(r9.code_009?.Trim(), r9.name_009?.Trim());
                    var rows10 = conn.Query<Wj010Row>(
                        @"SELECT gubun_010, code_010, name_010, fmcode_010
                    FROM WJ010
                   WHERE saup_010 = @saup
                     AND gubun_010 = @gubun
                   ORDER BY code_010", new { saup = AppGlobals.SaupCd, gubun = r9.code_009?.Trim() }).ToList();
                    grp.Items.AddRange(rows10);
                    groups.Add(grp);
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0010.ExportToExcel", ex);
            MessageBox.Show("데이터 조회 오류: " + ex.Message, "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
        finally
        {
            Cursor = Cursors.Default;
        }

        // 엑셀 저장 경로를 실행파일 폴더 기준으로 보장
        string excelDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel");
        // The folder is created when missing so that InitialDirectory points at an existing path.
        if (!Directory.Exists(excelDir))
            Directory.CreateDirectory(excelDir);

        using var dlg = new SaveFileDialog();
        dlg.Filter = "Excel 파일 (*.xlsx)|*.xlsx";
        // The default name carries the current date and time in yyyyMMdd_HHmmss form, so repeated
        // exports get different names.
        dlg.FileName = $"관리항목현황_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx";
        dlg.InitialDirectory = excelDir;
        dlg.Title = "엑셀 저장";
        // Cancelling ends the export without writing a file.
        if (dlg.ShowDialog() != DialogResult.OK)
            return;

        try
        {
            Cursor = Cursors.WaitCursor;

            using (var wb = new XLWorkbook())
            {
                // A single worksheet holds every group, one below another.
                var ws = wb.Worksheets.Add("관리항목현황");

                // 화면 그리드 가시 열에서 항목코드/항목명/FMCODE 열번호 동적으로 찾기
                int[] headerCols = new int[3]; // 항목코드 / 항목명 / FMCODE 엑셀 열번호 (0=미표시)
                // headerCols[i] is the 1-based Excel column for grid column i (0 code, 1 name, 2
                // FMCODE), or 0 when that column is not visible; visibleSeq numbers the visible
                // ones in display order.
                int visibleSeq = 0;
                foreach (int idx in GridReportHelper.OrderedVisibleIndexes(dgvList))
                {
                    // Example: if GridReportHelper.OrderedVisibleIndexes yields 0 then 1 with
                    // FMCODE hidden, headerCols becomes {1, 2, 0} and lastCol is 2, so FMCODE is
                    // left out of the sheet.
                    if (idx <= 2) headerCols[idx] = ++visibleSeq;
                }
                // lastCol bounds every merge, stripe and border below. If none of the first three
                // columns is visible, all three are written in columns 1–3.
                int lastCol = visibleSeq;
                // 표시 중인 열이 없으면 기본 3개 열로 폴백
                if (lastCol == 0) { headerCols[0] = 1; headerCols[1] = 2; headerCols[2] = 3; lastCol = 3; }

                // 제목
                var xlTitle = ws.Cell(2, 1);
                // The title sits in row 2, merged across columns 1 to lastCol, with rows 1 and 3
                // left empty.
                xlTitle.Value = "관  리  항  목  현  황";
                xlTitle.Style.Font.Bold = true;
                xlTitle.Style.Font.FontSize = 16;
                xlTitle.Style.Font.FontColor = XLColor.FromArgb(51, 68, 100);
                xlTitle.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                // Merging spreads the centred title across all output columns.
                ws.Range(2, 1, 2, lastCol).Merge();

                // Group blocks start at row 4, and row is advanced after each row written.
                int row = 4;
                foreach (var grp in groups)
                {
                    // 관리명 헤더
                    var xlGrp = ws.Cell(row, 1);
                    xlGrp.Value = $"▶  [{grp.GubunCode}]  {grp.GubunName}";
                    xlGrp.Style.Font.Bold = true;
                    xlGrp.Style.Font.FontSize = 10;
                    xlGrp.Style.Font.FontColor = XLColor.White;
                    xlGrp.Style.Fill.BackgroundColor = XLColor.FromArgb(51, 68, 100);
                    // The name bar is merged across all output columns and uses the same color as
                    // the printed bar.
                    ws.Range(row, 1, row, lastCol).Merge();
                    ws.Row(row).Height = 18; row++;

                    // 열 헤더 — 실제 그리드 열 위치에만
                    string[] hdrLabels = { "항목코드", "항목명", "FMCODE" };
                    // Header labels follow grid column indexes, not Excel positions, which is why
                    // they are placed through headerCols.
                    for (int hi = 0; hi <= 2; hi++)
                    {
                        // A hidden grid column gets no header cell.
                        if (headerCols[hi] == 0) continue;
                        var xlH = ws.Cell(row, headerCols[hi]);
                        xlH.Value = hdrLabels[hi];
                        xlH.Style.Font.Bold = true;
                        xlH.Style.Font.FontColor = XLColor.White;
                        xlH.Style.Fill.BackgroundColor = XLColor.FromArgb(100, 130, 180);
                        xlH.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                        xlH.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
                    }
                    ws.Row(row).Height = 16; row++;

                    // itemIdx restarts at 0 for each group, so striping starts fresh in every
                    // group.
                    int itemIdx = 0;
                    // An empty category still gets its name bar and header, followed by one merged
                    // italic gray placeholder row.
                    if (grp.Items.Count == 0)
                    {
                        var xlNone = ws.Cell(row, 1);
                        xlNone.Value = "  (항목 없음)";
                        xlNone.Style.Font.Italic = true;
                        xlNone.Style.Font.FontColor = XLColor.Gray;
                        ws.Range(row, 1, row, lastCol).Merge();
                        row++;
                    }
                    else
                    {
                        foreach (var item in grp.Items)
                        {
                            // 실제 배치된 headerCols 값으로 셀 쓰기
                            var xlCode = ws.Cell(row, headerCols[0] > 0 ? headerCols[0] : 1);
                            // The code is written only when its column is visible; otherwise
                            // column 1 is fetched but left without a value.
                            if (headerCols[0] > 0)
                            {
                                xlCode.Value = item.code_010?.Trim();
                                xlCode.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                            }

                            // 항목명(화면 기준 중간 열) — 실제로 표시 중일 때만 쓰기
                            if (headerCols[1] > 0)
                                ws.Cell(row, headerCols[1]).Value = item.name_010?.Trim();

                            // FMCODE(화면 기준 마지막 열)
                            if (headerCols[2] > 0)
                            {
                                var xlFm = ws.Cell(row, headerCols[2]);
                                xlFm.Value = item.fmcode_010?.Trim();
                                xlFm.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                            }

                            // Odd itemIdx values, which are the 2nd, 4th and later items, get the
                            // light stripe across every output column.
                            if (itemIdx % 2 == 1)
                                for (int ci = 1; ci <= lastCol; ci++)
                                    ws.Cell(row, ci).Style.Fill.BackgroundColor = XLColor.FromArgb(245, 247, 253);

                            // Hair borders go on every output column, whether or not the cell
                            // holds a value.
                            for (int ci = 1; ci <= lastCol; ci++)
                                ws.Cell(row, ci).Style.Border.OutsideBorder = XLBorderStyleValues.Hair;

                            ws.Row(row).Height = 16;
                            row++; itemIdx++;
                        }
                    }
                }

                // 화면 그리드 열 폭 기준으로 엑셀 열 너비 설정 (최대 40)
                for (int wi = 0; wi <= 2; wi++)
                {
                    // Width in characters is the on-screen pixel width divided by 7.5, capped at
                    // 40: 80 px gives 10.67 and 700 px gives 93.3, capped to 40. A grid index past
                    // the last column uses 14.
                    if (headerCols[wi] > 0)
                        ws.Column(headerCols[wi]).Width = wi < dgvList.Columns.Count
                            ? Math.Min(dgvList.Columns[wi].Width / 7.5, 40d)
                            : 14d;
                }

                // The file is written inside the using block, before the workbook is disposed.
                wb.SaveAs(dlg.FileName);
            }

            lblStatus.Text = $"엑셀 저장: {dlg.FileName}";
            // The status bar shows the path before GridReportHelper.NotifySavedAndMaybeOpen
            // receives it.
            GridReportHelper.NotifySavedAndMaybeOpen(dlg.FileName);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0010.ExportToExcel", ex);
            MessageBox.Show("엑셀 저장 오류: " + ex.Message, "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    // ------------------------------------------------------------------
    // 프린터 설정 다이얼로그
    // ------------------------------------------------------------------
    public void ShowPrinterSetup()
    {
        // Lets the user choose a printer for this form and stores the name through
        // AppGlobals.SavePrinterName; ProPrint later passes this same form to
        // AppGlobals.ApplyPrinter.
        using var dlg = new PrintDialog();
        // _printDoc is the field's initial document until ProPrint replaces it.
        dlg.Document = _printDoc;
        // Page ranges and selection are turned off because ProPrint always lays out the whole
        // list.
        dlg.AllowSomePages = false;
        dlg.AllowSelection = false;
        dlg.UseEXDialog = true;

        // 이전에 설정한 프린터가 있으면 대화상자 초기값으로 복원
        string savedName = AppGlobals.PrinterFor(this);
        // Preselects the stored printer; any exception from setting the name is ignored and the
        // dialog opens with its current printer.
        if (!string.IsNullOrEmpty(savedName))
        {
            try
            {
                dlg.PrinterSettings.PrinterName = savedName;
            }
            catch
            {
                /* 해당 프린터가 없으면 기본 프린터 유지 */
            }
        }

        // Only OK saves. Cancelling leaves the stored printer as it was.
        if (dlg.ShowDialog(this) == DialogResult.OK)
        {
            // The confirmation reads the name back through AppGlobals.PrinterFor, so it shows what
            // was actually stored.
            AppGlobals.SavePrinterName(dlg.PrinterSettings.PrinterName, this);
            MessageBox.Show(
                "프린터가 설정되었습니다." + Environment.NewLine +
                "선택 프린터 : " + AppGlobals.PrinterFor(this),
                "프린터", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
    #endregion

    // ======================================================================
    #region ─── DB 엔티티 모델 ───────────────────────────────────────────
    // ======================================================================
    private class Wj009Row
    {
        /// <summary>
        /// Dapper fills these by matching column names, so the property names must stay equal to
        /// the SQL column names.
        /// </summary>
        public string code_009 { get; set; }
        public string name_009 { get; set; }
    }

    /// <summary>
    /// WJ010 row used by the grid, print and export; gubun_010 is loaded but only the other three
    /// are displayed.
    /// </summary>
    private class Wj010Row
    {
        public string gubun_010 { get; set; }
        public string code_010 { get; set; }
        public string name_010 { get; set; }
        public string fmcode_010 { get; set; }
    }

    #endregion // DB 엔티티 모델

    // ======================================================================
    #region ─── 폰트 적용 ────────────────────────────────────────────────
    // ======================================================================
    public void ApplyFont()
    {
        // Reads the font name, size and bold flag from AppFontManager. Toolbar items and column
        // headers are always bold, while cells follow the flag.
        string fn = AppFontManager.FontName;
        float fs = AppFontManager.FontSize;
        var fst = AppFontManager.FontBold ? FontStyle.Bold : FontStyle.Regular;

        // 공통 헤더 폰트
        foreach (ToolStripItem t in tsMain.Items) t.Font = new Font(fn, fs, FontStyle.Bold);

        // 좌측 관리구분 그리드 글꼴
        dgvEtc.ColumnHeadersDefaultCellStyle.Font = new Font(fn, fs, FontStyle.Bold);
        dgvEtc.DefaultCellStyle.Font = new Font(fn, fs, fst);
        dgvEtc.AlternatingRowsDefaultCellStyle.Font = new Font(fn, fs, fst);
        dgvEtc.Font = new Font(fn, fs, fst);
        // RowTemplate stays at 30 for rows added later, while rows already present are set to 24.
        // The reload that follows in the Shown handler replaces them with 30-pixel rows.
        dgvEtc.RowTemplate.Height = 30;
        foreach (DataGridViewRow row in dgvEtc.Rows)
        {
            row.Height = 24;
        }

        // 우측 항목 그리드 글꼴
        dgvList.ColumnHeadersDefaultCellStyle.Font = new Font(fn, fs, FontStyle.Bold);
        dgvList.DefaultCellStyle.Font = new Font(fn, fs, fst);
        dgvList.AlternatingRowsDefaultCellStyle.Font = new Font(fn, fs, fst);
        dgvList.Font = new Font(fn, fs, fst);
        // The item grid gets the same template and existing-row heights as the category grid.
        dgvList.RowTemplate.Height = 30;
        foreach (DataGridViewRow row in dgvList.Rows)
        {
            row.Height = 24;
        }

    }
    #endregion // 폰트 적용

    // ======================================================================
    #region ─── 창/컬럼 크기 저장 및 복원 ──────────────────────────────
    // ======================================================================
    private void RestoreSettings()
    {
        // Any error, including a stored value Conversions.ToInteger cannot convert, is logged, and
        // the form keeps whatever was applied before the error.
        try
        {
            using RegistryKey? key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            // With no key yet (before the first save) nothing is restored, and the 1300 × 800 size
            // from InitializeComponent_Impl applies.
            if (key == null) return;

            // Missing values fall back to 100, 100, 900 and 620.
            int restoreFormLeft = Conversions.ToInteger(key.GetValue("FORM_LEFT", 100));
            int restoreFormTop = Conversions.ToInteger(key.GetValue("FORM_TOP", 100));
            int restoreFormWidth = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 900));
            int restoreFormHeight = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 620));
            // Negative positions are moved to 0 and sizes that are too small are reset: a stored
            // width of 500 (< 600) restores as 900, and a height of 350 (< 400) as 620.
            if (restoreFormLeft < 0) restoreFormLeft = 0;
            if (restoreFormTop < 0) restoreFormTop = 0;
            if (restoreFormWidth < 600) restoreFormWidth = 900;
            if (restoreFormHeight < 400) restoreFormHeight = 620;
            // SetBounds raises Resize here, which is ignored while _formShown is false.
            SetBounds(restoreFormLeft, restoreFormTop, restoreFormWidth, restoreFormHeight);

            // Only "Maximized" is honoured; a stored Minimized or Normal opens at the restored
            // bounds.
            if ((key.GetValue("FORM_STATE", "Normal")?.ToString() ?? "Normal") == "Maximized")
                WindowState = FormWindowState.Maximized;

            // A left panel width below 100 falls back to 200.
            int etcW = Conversions.ToInteger(key.GetValue("ETCPANEL_W", 200));
            if (etcW < 100) etcW = 200;
            pnlLeft.Width = etcW;

            // Widths are keyed by prefix plus column index, for example COL_LIST_W_1 for the
            // item-name column.
            RestoreColWidths(dgvEtc, key, "COL_ETC_W_");
            RestoreColWidths(dgvList, key, "COL_LIST_W_"); 
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0010.RestoreSettings", ex);
        }
    }

    /// <summary>
    /// Applies each stored width that exists, is at least 20 and belongs to a column not in Fill
    /// mode. Columns with no stored value keep their built-in width.
    /// </summary>
    private static void RestoreColWidths(DataGridView dgv, RegistryKey key, string prefix)
    {
        for (int ci = 0; ci <= dgv.Columns.Count - 1; ci++)
        {
            object val = key.GetValue(prefix + ci.ToString());
            if (val != null)
            {
                int w = Conversions.ToInteger(val);
                // A Fill column's width is managed by the grid, so a stored value is skipped for
                // it.
                if (w >= 20 && dgv.Columns[ci].AutoSizeMode != DataGridViewAutoSizeColumnMode.Fill)  // AutoSizeMode=Fill 컬럼은 저장폭 무시
                    dgv.Columns[ci].Width = w;
            }
        }
    }

    /// <summary>
    /// Writes form bounds, window state, left panel width and both grids' column widths under
    /// REG_ROOT, creating the key when needed. It runs on every Resize after Shown and once on
    /// close; errors are only logged.
    /// </summary>
    private void SaveAllSettings()
    {
        try
        {
            using RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT);

            // Bounds are written only in Normal state, so maximizing keeps the last normal bounds
            // as the size to restore.
            if (WindowState == FormWindowState.Normal)
            {
                key.SetValue("FORM_LEFT", Left);
                key.SetValue("FORM_TOP", Top);
                key.SetValue("FORM_WIDTH", Width);
                key.SetValue("FORM_HEIGHT", Height);
            }

            // The state is stored as the enum name, which RestoreSettings compares with
            // "Maximized".
            key.SetValue("FORM_STATE", WindowState.ToString());
            key.SetValue("ETCPANEL_W", pnlLeft.Width);

            // Stored under the same prefixes RestoreSettings reads back.
            SaveColWidths(dgvEtc, key, "COL_ETC_W_");
            SaveColWidths(dgvList, key, "COL_LIST_W_");
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN0010.SaveAllSettings", ex);
        }
    }

    /// <summary>
    /// Stores every column's current width under prefix + index, hidden columns included.
    /// </summary>
    private static void SaveColWidths(DataGridView dgv, RegistryKey key, string prefix)
    {
        for (int ci = 0; ci <= dgv.Columns.Count - 1; ci++)
            key.SetValue(prefix + ci.ToString(), dgv.Columns[ci].Width);
    }
    #endregion // 창/컬럼 크기 저장 및 복원



    // ======================================================================
    #region ─── InitializeComponent ─────────────────────────────────────
    // ======================================================================
    private void InitializeComponent_Impl()
    {
        // Assigning through the properties (tsMain, btnSearch … dgvList) rather than the fields
        // runs their setters, which attach the Click, CellClick, focus and KeyDown handlers.
        this.tsMain = new ToolStrip();
        this.btnSearch = new ToolStripButton();
        this.btnNew = new ToolStripButton();
        this.btnSave = new ToolStripButton();
        this.btnDelete = new ToolStripButton();
        this.btnPrint = new ToolStripButton();
        this.btnExcel = new ToolStripButton();
        this.btnPrintSetup = new ToolStripButton();
        this.btnClose = new ToolStripButton();
        this.pnlLeft = new Panel();
        this.pnlRight = new Panel();
        this.splitter = new Splitter();
        this.stBar = new StatusStrip();
        this.lblStatus = new ToolStripStatusLabel();
        this.dgvEtc = new DataGridView();
        this.lblEtcTitle = new Label();
        this.pnlInput = new Panel();
        this.lblGubun = new Label();
        this.lblItemCode = new Label();
        this.lblItemName = new Label();
        this.lblFmCode = new Label();
        this.txtItemCode = new TextBox();
        this.txtItemName = new TextBox();
        this.txtFmCode = new TextBox();
        this.dgvList = new DataGridView();
        
        // Layout is suspended while the controls are configured and resumed at the end of the
        // method.
        SuspendLayout();

        // ── Form ──────────────────────────────────────────────────────────────
        Text        = "관리항목";
        Name        = "frmDN0010";
        // A manual start position lets the SetBounds call in RestoreSettings decide where the form
        // appears.
        StartPosition = FormStartPosition.Manual;
        // With no auto-scaling, every Location and Size below is in raw pixels, as is the
        // arithmetic in AlignItemNameToGrid.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize   = new Size(800, 500);
        Size        = new Size(1300, 800);
        BackColor   = Color.WhiteSmoke;
        Font        = new Font("굴림", 10f, FontStyle.Bold);
        // KeyPreview routes key events to the form before the focused control gets them.
        KeyPreview  = true;
        ImeMode = ImeMode.Hangul;


        // ── ToolStrip ─────────────────────────────────────────────────────────
        this.tsMain.Renderer = new DarkRenderer();
        this.tsMain.BackColor = Color.FromArgb(51, 68, 100);
        this.tsMain.GripStyle = ToolStripGripStyle.Hidden;
        this.tsMain.Padding = new Padding(2, 0, 0, 0);
        this.tsMain.ImageScalingSize = new Size(20, 20);
        // ToolBarHelper.SetTsBtn gets each button's caption, a 16×16 icon from a DrawIcon_ method
        // and a color; the setup button reuses the print icon.
        ToolBarHelper.SetTsBtn(this.btnSearch, "조회(F6)", this.DrawIcon_Search(), ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(this.btnNew, "입력(F7)", this.DrawIcon_New(), ToolBarHelper.TbColorNew);
        ToolBarHelper.SetTsBtn(this.btnSave, "저장(F8)", this.DrawIcon_Save(), ToolBarHelper.TbColorSave);
        ToolBarHelper.SetTsBtn(this.btnDelete, "삭제(F11)", this.DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
        ToolBarHelper.SetTsBtn(this.btnPrint, "인쇄(F9)", this.DrawIcon_Print(), ToolBarHelper.TbColorPrint);
        ToolBarHelper.SetTsBtn(this.btnExcel, "엑셀(F10)", this.DrawIcon_Excel(), ToolBarHelper.TbColorExcel);
        ToolBarHelper.SetTsBtn(this.btnPrintSetup, "설정(F12)", this.DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
        ToolBarHelper.SetTsBtn(this.btnClose, "종료(ESC)", this.DrawIcon_Close(), ToolBarHelper.TbColorClose);

        // 버튼별 개별 배경색
        this.btnSearch.BackColor = Color.FromArgb(30, 100, 200);    // 파랑
        this.btnNew.BackColor = Color.FromArgb(40, 140, 60);     // 초록
        this.btnSave.BackColor = Color.FromArgb(20, 40, 120);    // 네이비
        this.btnDelete.BackColor = Color.FromArgb(190, 30, 30);    // 빨강
        this.btnPrint.BackColor = Color.FromArgb(100, 110, 120);  // 회색
        this.btnExcel.BackColor = Color.FromArgb(33, 115, 70);    // 엑셀초록
        this.btnPrintSetup.BackColor = Color.FromArgb(90, 100, 110);  // 진회색
        this.btnClose.BackColor = Color.FromArgb(140, 30, 30);    // 진빨강

        // Toolbar order: search, then new/save/delete, then print/setup/Excel, then close, with
        // separators between the groups.
        this.tsMain.Items.AddRange(new ToolStripItem[] {
            this.btnSearch, new ToolStripSeparator(),
            this.btnNew, this.btnSave, this.btnDelete, new ToolStripSeparator(),
            this.btnPrint, this.btnPrintSetup, this.btnExcel, new ToolStripSeparator(),
            this.btnClose
        });

        // ── StatusStrip ───────────────────────────────────────────────────────
        this.stBar.BackColor = Color.FromArgb(51, 68, 100);
        this.stBar.SizingGrip = false;
        this.lblStatus.ForeColor = Color.White;
        this.lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        this.lblStatus.AutoSize = true;
        // Spring lets the status label take the remaining width of the strip.
        this.lblStatus.Spring = true;
        this.lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        this.stBar.Items.Add(this.lblStatus);
        this.stBar.Dock = DockStyle.Bottom;

        // ── pnlLeft (좌측 관리구분 그리드뷰 - GridView1) ──────────────────────────
        this.pnlLeft.Dock = DockStyle.Left;
        // 200 is the starting width; RestoreSettings replaces it from ETCPANEL_W.
        this.pnlLeft.Width = 200;
        this.pnlLeft.BackColor = Color.WhiteSmoke;
        this.pnlLeft.Padding = new Padding(0, 0, 0, 0);

        // etc 타이틀 숨기기 (GridView1에는 타이틀 없음)
        this.lblEtcTitle.Visible = false;

        // _dgvEtc
        this._dgvEtc.Dock = DockStyle.Fill;
        // Both grids are read-only with single full-row selection; data changes only through the
        // input row and ProSave or ProDelete.
        this._dgvEtc.AllowUserToAddRows = false;
        this._dgvEtc.AllowUserToDeleteRows = false;
        this._dgvEtc.ReadOnly = true;
        this._dgvEtc.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        this._dgvEtc.MultiSelect = false;
        this._dgvEtc.RowHeadersVisible = false;
        this._dgvEtc.BorderStyle = BorderStyle.None;
        this._dgvEtc.BackgroundColor = Color.White;
        this._dgvEtc.GridColor = Color.LightGray;
        this._dgvEtc.EnableHeadersVisualStyles = false;
        this._dgvEtc.ColumnHeadersHeight = 26;
        this._dgvEtc.RowTemplate.Height = 30;
        this._dgvEtc.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(80, 100, 140);
        this._dgvEtc.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
        this._dgvEtc.ColumnHeadersDefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
        this._dgvEtc.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        this._dgvEtc.DefaultCellStyle.BackColor = Color.White;
        this._dgvEtc.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224); // 선택: 회색
        this._dgvEtc.DefaultCellStyle.SelectionForeColor = Color.Black;
        this._dgvEtc.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

        // VB: etcGrid에는 코드/관리명 2개 컬럼 + 읽기전용
        var etcCols = new[] {
            ("코드", DataGridViewContentAlignment.MiddleCenter, 55),
            ("관리명", DataGridViewContentAlignment.MiddleLeft, 130)
        };
        // Automatic column sizing is off, so the widths set here and restored by RestoreColWidths
        // hold.
        _dgvEtc.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        foreach (var (hdr, align, w) in etcCols)
        {
            // Programmatic sort mode stops header clicks from sorting, so rows stay in the SQL
            // order.
            var col = new DataGridViewTextBoxColumn { HeaderText = hdr, ReadOnly = true, SortMode = DataGridViewColumnSortMode.Programmatic };
            col.Width = w;
            col.MinimumWidth = 30;
            col.DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = align,
                Padding = new Padding(4, 0, 4, 0)
            };
            _dgvEtc.Columns.Add(col);
        }

        // The category grid is the only visible child of pnlLeft and fills it.
        this.pnlLeft.Controls.Add(this._dgvEtc);

        // ── Splitter ──────────────────────────────────────────────────────────
        this.splitter.Dock = DockStyle.Left;
        // A 4-pixel splitter; dragging it resizes pnlLeft, whose width SaveAllSettings stores.
        this.splitter.Width = 4;
        this.splitter.BackColor = Color.FromArgb(51, 68, 100);

        // ── pnlRight (우측 영역: dgvList + pnlInput) ──────────────────────────
        this.pnlRight.Dock = DockStyle.Fill;
        this.pnlRight.BackColor = Color.WhiteSmoke;

        // pnlInput (상단 입력란)
        // Dock=Top으로 배치하여 dgvList가 Add 순서와 무관하게 정확히 채워지도록 함
        this.pnlInput.Dock = DockStyle.Top;
        // 54 pixels hold the 24-pixel label row at y 2 and the 24-pixel input row at y 26.
        this.pnlInput.Height = 54;             // 레이블 1행 + 입력 1행
        this.pnlInput.BackColor = Color.FromArgb(240, 244, 252);
        this.pnlInput.Padding = new Padding(0, 2, 4, 2);  // 하단 여백 확보

        // 관리구분 제목 레이블
        var lblCodeLabel = new Label { Text = "관리구분", Location = new Point(0, 2), Size = new Size(180, 24), AutoSize = false, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("굴림", 10f, FontStyle.Bold), BackColor = Color.FromArgb(214, 219, 227), ForeColor = Color.FromArgb(50, 60, 80), BorderStyle = BorderStyle.FixedSingle };

        // 관리구분 표시레이블 — 관리구분 코드/이름 표시
        this.lblGubun.AutoSize = false;
        // Sits under the 180-wide category caption, matching its width.
        this.lblGubun.Location = new Point(0, 26);
        this.lblGubun.Size = new Size(180, 24);
        this.lblGubun.Text = "";  // 초기 표시: 빈 문자열, 선택 후 "코드 [이름]" 형식 표시
        this.lblGubun.TextAlign = ContentAlignment.MiddleCenter;
        this.lblGubun.BackColor = Color.FromArgb(224, 224, 224);
        this.lblGubun.BorderStyle = BorderStyle.FixedSingle;
        this.lblGubun.ForeColor = Color.FromArgb(51, 68, 100);
        this.lblGubun.Font = new Font("굴림", 10f, FontStyle.Bold);

        this.lblItemCode.AutoSize = false;
        // The code pair starts at x 180, the right edge of the category caption, and the name pair
        // at 280, right after the 100-wide code box.
        this.lblItemCode.Location = new Point(180, 2);     // padding.top=2
        this.lblItemCode.Size = new Size(100, 24);
        this.lblItemCode.Text = "항목코드";
        this.lblItemCode.TextAlign = ContentAlignment.MiddleCenter;
        this.lblItemCode.BackColor = Color.FromArgb(214, 219, 227);
        this.lblItemCode.ForeColor = Color.FromArgb(50, 60, 80);
        this.lblItemCode.BorderStyle = BorderStyle.FixedSingle;

        // 항목코드 입력 (최대 4자)
        this._txtItemCode.Location = new Point(180, 26);
        this._txtItemCode.Size = new Size(100, 24);
        // MaxLength caps typed input at 4 characters; the saved value is the trimmed text.
        this._txtItemCode.MaxLength = 4;

        this.lblItemName.AutoSize = false;
        this.lblItemName.Location = new Point(280, 2);
        this.lblItemName.Size = new Size(548, 24);
        this.lblItemName.Text = "항목명";
        this.lblItemName.TextAlign = ContentAlignment.MiddleCenter;
        this.lblItemName.BackColor = Color.FromArgb(214, 219, 227);
        this.lblItemName.ForeColor = Color.FromArgb(50, 60, 80);
        this.lblItemName.BorderStyle = BorderStyle.FixedSingle;

        this._txtItemName.Location = new Point(280, 26);
        this._txtItemName.Size = new Size(548, 24);
        // The name box's width set here is changed later by AlignItemNameToGrid; its label keeps
        // 548.
        this._txtItemName.MaxLength = 100;

        // FMCODE (숨김)
        this.lblFmCode.AutoSize = false;
        this.lblFmCode.Location = new Point(8, 50);
        this.lblFmCode.Size = new Size(70, 22);
        this.lblFmCode.Text = "FMCODE";
        this.lblFmCode.TextAlign = ContentAlignment.MiddleRight;
        this.lblFmCode.Visible = false;

        this._txtFmCode.Location = new Point(82, 48);
        this._txtFmCode.Size = new Size(100, 22);
        this._txtFmCode.MaxLength = 10;
        // The FMCODE label and box are hidden, but the box still carries the grid's FMCODE value
        // and is saved with every insert and update.
        this._txtFmCode.Visible = false;

        // The category caption is a local label added only here, with no field of its own.
        this.pnlInput.Controls.AddRange(new Control[] { lblCodeLabel, this.lblGubun, this.lblItemCode, this._txtItemCode, this.lblItemName, this._txtItemName, this.lblFmCode, this._txtFmCode });

        // _dgvList (우측 하단 그리드)
        this._dgvList.Dock = DockStyle.Fill;
        // The item grid uses the same read-only, single full-row selection setup as the category
        // grid.
        this._dgvList.AllowUserToAddRows = false;
        this._dgvList.AllowUserToDeleteRows = false;
        this._dgvList.ReadOnly = true;
        this._dgvList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        this._dgvList.MultiSelect = false;
        this._dgvList.RowHeadersVisible = false;
        this._dgvList.BorderStyle = BorderStyle.None;
        this._dgvList.BackgroundColor = Color.White;
        this._dgvList.GridColor = Color.LightGray;
        this._dgvList.EnableHeadersVisualStyles = false;
        this._dgvList.ColumnHeadersHeight = 26;
        this._dgvList.RowTemplate.Height = 30;
        this._dgvList.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(80, 100, 140);
        this._dgvList.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
        this._dgvList.ColumnHeadersDefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
        this._dgvList.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        this._dgvList.DefaultCellStyle.BackColor = Color.White;
        this._dgvList.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
        this._dgvList.DefaultCellStyle.SelectionForeColor = Color.Black;
        this._dgvList.AlternatingRowsDefaultCellStyle.BackColor = Color.White;

        // VB: listGrid에는 FMCODE 포함 3개 컬럼, 읽기전용
        var listCols = new[] {
            ("항목코드", DataGridViewContentAlignment.MiddleCenter, 80),
            ("항목명", DataGridViewContentAlignment.MiddleLeft, 700),
            ("FMCODE", DataGridViewContentAlignment.MiddleCenter, 80)
        };
        // As with the category grid, columns keep their set or restored widths.
        _dgvList.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        foreach (var (hdr, align, w) in listCols)
        {
            var col = new DataGridViewTextBoxColumn { HeaderText = hdr, ReadOnly = true, SortMode = DataGridViewColumnSortMode.Programmatic };
            col.Width = w;
            col.MinimumWidth = 30;
            col.DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = align,
                Padding = new Padding(4, 0, 4, 0)
            };
            _dgvList.Columns.Add(col);
        }
        // Column 2 stays in the grid while hidden, so dgvList_CellClick and ProSearch can still
        // read and write its cells by index.
        _dgvList.Columns[2].Visible = false; // FMCODE 열 숨김

        // 그리드 크기 변경 시 항목명 입력칸 폭 재정렬
        this._dgvList.SizeChanged += (s, e) =>
        {
            AlignItemNameToGrid();
        };

        // pnlInput is added after dgvList; docking lays out later-added controls first, so
        // pnlInput takes the top strip and the grid fills what is left.
        this.pnlRight.Controls.Add(this._dgvList);  // Fill 도킹
        this.pnlRight.Controls.Add(this.pnlInput);  // Top 도킹 — 순서 무관하게 상단 고정

        // ── Form에 컨트롤 추가 (Dock 순서 주의: Fill → Left/Right → Top → Bottom 순) ─
        this.Controls.Add(this.pnlRight);
        // The same rule applies at form level: stBar and tsMain, added last, take the bottom and
        // top edges first, then pnlLeft takes the left edge, the splitter sits just right of it,
        // and pnlRight fills the rest.
        this.Controls.Add(this.splitter);
        this.Controls.Add(this.pnlLeft);
        this.Controls.Add(this.tsMain);
        this.Controls.Add(this.stBar);

        // Layout is resumed without an immediate pass, and PerformLayout then applies the docking
        // once.
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// Each DrawIcon_ method returns a new 16×16 antialiased bitmap on a transparent background;
    /// this one is a white circle with a handle.
    /// </summary>
    private System.Drawing.Image DrawIcon_Search()
    {
        var b = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(b))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var pen = new Pen(Color.White, 2f);
            g.DrawEllipse(pen, 1, 1, 9, 9);
            g.DrawLine(pen, 9, 9, 14, 14);
        }

        return b;
    }

    /// <summary>
    /// A white plus sign.
    /// </summary>
    private System.Drawing.Image DrawIcon_New()
    {
        var b = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(b))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var pen = new Pen(Color.White, 2f);
            g.DrawLine(pen, 8, 2, 8, 14);
            g.DrawLine(pen, 2, 8, 14, 8);
        }

        return b;
    }

    /// <summary>
    /// A white square with two navy cut-outs.
    /// </summary>
    private System.Drawing.Image DrawIcon_Save()
    {
        var b = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(b))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var br1 = new SolidBrush(Color.White);
            using var br2 = new SolidBrush(Color.FromArgb(51, 68, 100));
            g.FillRectangle(br1, 2, 2, 12, 12);
            g.FillRectangle(br2, 4, 2, 6, 5);
            g.FillRectangle(br2, 3, 9, 10, 5);
        }

        return b;
    }

    /// <summary>
    /// A white diagonal cross.
    /// </summary>
    private System.Drawing.Image DrawIcon_Delete()
    {
        var b = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(b))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var pen = new Pen(Color.White, 2f);
            g.DrawLine(pen, 3, 3, 13, 13);
            g.DrawLine(pen, 13, 3, 3, 13);
        }

        return b;
    }

    /// <summary>
    /// Three white rectangle outlines, overlapping at the top and bottom.
    /// </summary>
    private System.Drawing.Image DrawIcon_Print()
    {
        var b = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(b))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var pen = new Pen(Color.White, 1.5f);
            g.DrawRectangle(pen, 2, 5, 12, 7);
            g.DrawRectangle(pen, 4, 2, 8, 4);
            g.DrawRectangle(pen, 4, 10, 8, 4);
        }

        return b;
    }

    /// <summary>
    /// A green square with a white cross; unlike the others it fills its own background.
    /// </summary>
    private System.Drawing.Image DrawIcon_Excel()
    {
        var b = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(b))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using (var brE = new SolidBrush(Color.FromArgb(33, 115, 70)))
            using (var pen = new Pen(Color.White, 1.5f))
            {
                g.FillRectangle(brE, 1, 1, 14, 14);
                g.DrawLine(pen, 4, 4, 12, 12);
                g.DrawLine(pen, 12, 4, 4, 12);
            }
        }

        return b;
    }

    /// <summary>
    /// The same cross shape as the delete icon, drawn in light red.
    /// </summary>
    private System.Drawing.Image DrawIcon_Close()
    {
        var b = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(b))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.Clear(Color.Transparent);
            using var pen = new Pen(Color.FromArgb(255, 120, 120), 2f);
            g.DrawLine(pen, 3, 3, 13, 13);
            g.DrawLine(pen, 13, 3, 3, 13);
        }

        return b;
    }



    /// <summary>
    /// Disposes the components container only when disposing and it is not null; base.Dispose runs
    /// from finally either way.
    /// </summary>
    [DebuggerNonUserCode()]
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
    /// Has no body. The constructor calls InitializeComponent_Impl right after it to build the
    /// controls.
    /// </summary>
    [DebuggerStepThrough()]
    private void InitializeComponent()
    {
    }

    /// <summary>
    /// Each get and set below is marked Synchronized, so it locks the form instance. tsMain raises
    /// no handled events, so its setter only stores.
    /// </summary>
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
    /// The setter detaches btnSearch_Click from the old button and attaches it to the new one, so
    /// replacing the button moves the handler with it; the other button properties follow the same
    /// pattern.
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

    /// <summary>
    /// Wires btnNew_Click, which calls ProNew without a prompt.
    /// </summary>
    private ToolStripButton btnNew
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnNew;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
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

    /// <summary>
    /// Wires btnSave_Click, which asks before calling ProSave.
    /// </summary>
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

    /// <summary>
    /// Wires btnDelete_Click, which asks through DeleteConfirm.Show before calling ProDelete.
    /// </summary>
    private ToolStripButton btnDelete
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnDelete;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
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

    /// <summary>
    /// Wires btnPrint_Click, which asks before calling ProPrint.
    /// </summary>
    private ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrint;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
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

    /// <summary>
    /// Wires btnExcel_Click, which asks before calling ExportToExcel.
    /// </summary>
    private ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnExcel;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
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

    /// <summary>
    /// Wires btnPrintSetup_Click, which opens ShowPrinterSetup directly.
    /// </summary>
    private ToolStripButton btnPrintSetup
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrintSetup;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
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

    /// <summary>
    /// Wires btnClose_Click, which asks before closing the form.
    /// </summary>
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

    /// <summary>
    /// Wires dgvEtc_CellClick, the only user action that changes _curGubun; arrow-key moves in the
    /// category grid leave it unchanged.
    /// </summary>
    private DataGridView dgvEtc
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _dgvEtc;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_dgvEtc != null)
            {
                _dgvEtc.CellClick -= dgvEtc_CellClick;
            }

            _dgvEtc = value;
            if (_dgvEtc != null)
            {
                _dgvEtc.CellClick += dgvEtc_CellClick;
            }
        }
    }

    /// <summary>
    /// Wires the code box's focus highlight, status hint and Enter navigation.
    /// </summary>
    private TextBox txtItemCode
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtItemCode;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtItemCode != null)
            {
                _txtItemCode.GotFocus -= txtItemCode_GotFocus;
                _txtItemCode.LostFocus -= txtItemCode_LostFocus;
                _txtItemCode.KeyDown -= txtItemCode_KeyDown;
            }

            _txtItemCode = value;
            if (_txtItemCode != null)
            {
                _txtItemCode.GotFocus += txtItemCode_GotFocus;
                _txtItemCode.LostFocus += txtItemCode_LostFocus;
                _txtItemCode.KeyDown += txtItemCode_KeyDown;
            }
        }
    }

    /// <summary>
    /// Wires the same focus and Enter handling for the name box.
    /// </summary>
    private TextBox txtItemName
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtItemName;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtItemName != null)
            {
                _txtItemName.GotFocus -= txtItemName_GotFocus;
                _txtItemName.LostFocus -= txtItemName_LostFocus;
                _txtItemName.KeyDown -= txtItemName_KeyDown;
            }

            _txtItemName = value;
            if (_txtItemName != null)
            {
                _txtItemName.GotFocus += txtItemName_GotFocus;
                _txtItemName.LostFocus += txtItemName_LostFocus;
                _txtItemName.KeyDown += txtItemName_KeyDown;
            }
        }
    }

    /// <summary>
    /// The hidden FMCODE box gets only KeyDown and no focus highlight.
    /// </summary>
    private TextBox txtFmCode
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _txtFmCode;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtFmCode != null)
            {
                _txtFmCode.KeyDown -= txtFmCode_KeyDown;
            }

            _txtFmCode = value;
            if (_txtFmCode != null)
            {
                _txtFmCode.KeyDown += txtFmCode_KeyDown;
            }
        }
    }

    /// <summary>
    /// Wires dgvList_CellClick, which copies a clicked row into the inputs; keyboard selection
    /// changes do not.
    /// </summary>
    private DataGridView dgvList
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get
        {
            return _dgvList;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_dgvList != null)
            {
                _dgvList.CellClick -= dgvList_CellClick;
            }

            _dgvList = value;
            if (_dgvList != null)
            {
                _dgvList.CellClick += dgvList_CellClick;
            }
        }
    }

    #endregion // InitializeComponent

}
