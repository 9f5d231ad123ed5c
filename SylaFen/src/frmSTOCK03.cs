/*
 * Shows a stock-count report: for each item row it lists the current stock, the counted quantity
 * and the difference, with an amount for each, plus summed amounts above the grid. The search
 * panel supplies a date typed as year, month and day, a logistics center, a three-level category
 * cascade, an item code picked from a popup, and a mode. ProSearch reads all of these straight
 * from the controls, builds one StockQuery and sends it to the remote API client when logged in,
 * or to a local StockService otherwise. An optional box/each mode, read once while the grid is
 * built, hides the three quantity columns and shows box and single-unit columns in their place.
 * The toolbar, function keys, printing and Excel export share BuildCond's filter text, and the
 * window's bounds are kept in the registry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Contracts;

namespace SylaFen;

/// <summary>
/// The event handlers are attached in the setters of the control properties at the end of the
/// class, so every control with handlers has to be assigned through its property, as
/// InitializeComponent_Impl does.
/// </summary>
[DesignerGenerated]
public class frmSTOCK03 : Form
{
    /// <summary>
    /// Each underscore field backs the like-named property below. Writing the field directly skips
    /// the subscribe and unsubscribe logic in that property's setter.
    /// </summary>
    [CompilerGenerated]
    [AccessedThroughProperty("tsMain")]
    private ToolStrip _tsMain;
	[CompilerGenerated]
	[AccessedThroughProperty("btnSearch")]
	private ToolStripButton _btnSearch;

	[CompilerGenerated]
	[AccessedThroughProperty("btnPrint")]
	private ToolStripButton _btnPrint;

	[CompilerGenerated]
	[AccessedThroughProperty("btnExcel")]
	private ToolStripButton _btnExcel;

	[CompilerGenerated]
	[AccessedThroughProperty("btnPrintSetup")]
	private ToolStripButton _btnPrintSetup;
	[CompilerGenerated]
	[AccessedThroughProperty("btnClose")]
	private ToolStripButton _btnClose;

    /// <summary>
    /// The panel, the three total boxes, the status strip and its label are plain fields because no
    /// handler is attached to them.
    /// </summary>
    private Panel pnlSearch;

    [CompilerGenerated]
    [AccessedThroughProperty("txtYY")]
    private TextBox _txtYY;

    [CompilerGenerated]
    [AccessedThroughProperty("txtMM")]
    private TextBox _txtMM;

    [CompilerGenerated]
    [AccessedThroughProperty("txtDD")]
    private TextBox _txtDD;

    [CompilerGenerated]
    [AccessedThroughProperty("btnCal")]
    private Button _btnCal;

    [CompilerGenerated]
    [AccessedThroughProperty("cboCenterCd")]
    private ComboBox _cboCenterCd;

    [CompilerGenerated]
    [AccessedThroughProperty("cboSort1")]
    private ComboBox _cboSort1;

    [CompilerGenerated]
    [AccessedThroughProperty("cboSort2")]
    private ComboBox _cboSort2;

    [CompilerGenerated]
    [AccessedThroughProperty("cboSort3")]
    private ComboBox _cboSort3;

    [CompilerGenerated]
    [AccessedThroughProperty("txtJpNm")]
    private TextBox _txtJpNm;

    [CompilerGenerated]
    [AccessedThroughProperty("txtJpCd")]
    private TextBox _txtJpCd;

    [CompilerGenerated]
    [AccessedThroughProperty("cboSearch")]
    private ComboBox _cboSearch;

    /// <summary>
    /// These read-only boxes show the summed current, counted and difference amounts of the last
    /// successful search. If the query throws, ProSearch leaves them unchanged.
    /// </summary>
    private TextBox txtHapHun;

    private TextBox txtHapSil;

    private TextBox txtHapBu;

    [CompilerGenerated]
    [AccessedThroughProperty("dgv")]
    private DataGridView _dgv;

    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Disposed in Dispose when not null.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Key under HKEY_CURRENT_USER where SaveSettings writes the window bounds and RestoreSettings
    /// reads them back.
    /// </summary>
    private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmSTOCK03";
    /// <summary>
    /// Stays false until Shown fires. Form_Resize checks it, so resizes raised while the form is
    /// built and while RestoreSettings calls SetBounds do not write bounds back to the registry.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// The label font is shared by all instances and used by AddLbl and AddHdr. The text-box font
    /// below is used by StyleTb and StyleCbo.
    /// </summary>
    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);

    private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);
    /// <summary>
    /// Stays true while a category list is being rebuilt. Both Sort handlers return at once while
    /// it is set, so clearing or reselecting one level cannot start another query in the middle of
    /// a fill.
    /// </summary>
    private bool _loadingSort;

    /// <summary>
    /// InitializeComponent_Impl runs before the lifecycle events are subscribed. When box/each
    /// display is on, it has already attached a Shown handler, and that handler runs before
    /// Form_Shown.
    /// </summary>
    public frmSTOCK03()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    /// <summary>
    /// Bounds are restored first, then the center and category lists are loaded from the database,
    /// and last the date boxes are set to today. This runs on every opening, so a search always
    /// starts from the current date.
    /// </summary>
    private void Form_Load(object sender, EventArgs e)
    {
        RestoreSettings();
        LoadCombos();
        InitDateInputs();
    }

    /// <summary>
    /// Setting the flag here enables bounds saving from Form_Resize. Focus goes to the year box,
    /// the first box in the Enter chain.
    /// </summary>
    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtYY.Focus();
    }

    /// <summary>
    /// No save while minimized, so the minimized position and size are never stored. The menu tab
    /// is removed only when the MDI parent is a frmMain; any other parent is skipped by the
    /// null-conditional call.
    /// </summary>
    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMSTOCK03");
    }

    /// <summary>
    /// Saves on every non-minimized resize after the form is first shown, so the last size survives
    /// even if the close path cannot save.
    /// </summary>
    private void Form_Resize(object sender, EventArgs e)
    {
        if (!_formShown || WindowState == FormWindowState.Minimized)
            return;
        SaveSettings();
    }

    /// <summary>
    /// Handles the shortcuts before the focused control sees them. This is why Escape closes the
    /// form even while typing in txtJpNm. F6, F9, F10 and F12 do the same as the toolbar buttons,
    /// and all other keys go to the base class.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6:
                ProSearch();
                return true;
            case Keys.F9:
                GridReportHelper.PrintGrid(this, dgv, "실사과부족현황", BuildCond());
                return true;
            case Keys.F10:
                GridReportHelper.ExcelExport(this, dgv, "실사과부족현황", BuildCond());
                return true;
            case Keys.F12:
                AppGlobals.ShowPrinterSetupDialog(this);
                return true;
            case Keys.Escape:
                Close();
                return true;
            default:
                return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    /// <summary>
    /// Fills the boxes with a four-digit year and a two-digit month and day, the widths ProSearch
    /// expects when it joins them.
    /// </summary>
    private void InitDateInputs()
    {
        DateTime now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    /// <summary>
    /// Opens the shared date picker next to the button, which writes the chosen date into the three
    /// boxes.
    /// </summary>
    private void btnCal_Click(object sender, EventArgs e)
    {
        SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
    }

    // ── 콤보 로딩 (물류센터 WJ010 / 대→중→소분류 WJ021·022·023) ──
    private void LoadCombos()
    {
        // The flag is raised before anything is cleared, so the Sort handlers stay silent while
        // the lists are emptied and refilled. The finally block lowers it even when a query
        // throws, so the cascade keeps working after a load error.
        _loadingSort = true;
        try
        {
            cboCenterCd.Items.Clear();
            // Each category list starts with an empty item at index 0, which means no filter;
            // CodeOf returns "" for it.
            cboSort1.Items.Clear(); cboSort1.Items.Add("");
            cboSort2.Items.Clear(); cboSort2.Items.Add("");
            cboSort3.Items.Clear(); cboSort3.Items.Add("");

            // One connection serves both queries. Items are stored as "CODE NAME" text so CodeOf
            // can split the code back out. Trim drops the trailing space when a name is empty or
            // null.
            using (var cn = DbHelper.GetMainConnection())
            {
                // 물류센터 (gubun_010 = 'M') — "CODE NAME"
                foreach (var r in cn.Query<(string Code, string Name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }))
                    cboCenterCd.Items.Add((r.Code + " " + r.Name).Trim());

                // 대분류 (WJ021)
                foreach (var r in cn.Query<(string Code, string Name)>(
                    "SELECT code_021, name_021 FROM WJ021 ORDER BY name_021 ASC"))
                    cboSort1.Items.Add((r.Code + " " + r.Name).Trim());
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCK03.LoadCombos", ex); }
        finally { _loadingSort = false; }

        // These selections run after the flag is lowered. Moving cboSort1 from -1 to 0 raises its
        // handler, which rebuilds cboSort2 and cboSort3 with only the empty item. The center list
        // is checked because a failed query leaves it empty, and index 0 on an empty ComboBox
        // throws.
        if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
        cboSort1.SelectedIndex = 0;
        cboSort2.SelectedIndex = 0;
        cboSort3.SelectedIndex = 0;

        // The empty entry searches all rows. The second entry switches ProSearch to the Soldout
        // mode and is selected by default.
        cboSearch.Items.Clear();
        cboSearch.Items.AddRange(new object[] { "", "과부족" });
        cboSearch.SelectedIndex = 1;   // 기본 "과부족"
    }

    // 콤보 텍스트 "CODE NAME" → CODE
    private static string CodeOf(ComboBox cbo)
    {
        // Returns the text up to the first space, e.g. "A01 Foods" gives "A01". Text without a
        // space is returned whole, and null or blank text gives "". Since leading spaces are
        // trimmed first, i is never 0, so i > 0 only rules out -1.
        string s = (cbo.Text ?? "").Trim();
        if (s.Length == 0) return "";
        int i = s.IndexOf(' ');
        return i > 0 ? s.Substring(0, i) : s;
    }

    // 대분류 변경 → 중분류 목록 갱신, 소분류 초기화 (sort1 = 대분류)
    private void cboSort1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Sets the flag itself so that resetting cboSort2 and cboSort3 below does not fire the
        // cboSort2 handler. When the major category is empty, the middle list keeps only the empty
        // item and no query runs.
        if (_loadingSort) return;
        _loadingSort = true;
        try
        {
            cboSort2.Items.Clear(); cboSort2.Items.Add("");
            cboSort3.Items.Clear(); cboSort3.Items.Add("");
            string sort1 = CodeOf(cboSort1);
            if (sort1.Length > 0)
            {
                using (var cn = DbHelper.GetMainConnection())
                    foreach (var r in cn.Query<(string Code, string Name)>(
                        "SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@SP AND sort_022=@S ORDER BY name_022 ASC",
                        new { SP = AppGlobals.SaupCd, S = sort1 }))
                        cboSort2.Items.Add((r.Code + " " + r.Name).Trim());
            }
            // Both lower levels go back to "no filter", so a stale middle or minor code is never
            // sent with a new major code.
            cboSort2.SelectedIndex = 0;
            cboSort3.SelectedIndex = 0;
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCK03.cboSort1", ex); }
        finally { _loadingSort = false; }
    }

    // 중분류 변경 → 소분류 목록 (sort1 = 대, sort2 = 중)
    private void cboSort2_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A minor list is queried only when both the major and middle codes are set. Otherwise it
        // holds just the empty item.
        if (_loadingSort) return;
        _loadingSort = true;
        try
        {
            cboSort3.Items.Clear(); cboSort3.Items.Add("");
            string sort1 = CodeOf(cboSort1);
            string sort2 = CodeOf(cboSort2);
            if (sort1.Length > 0 && sort2.Length > 0)
            {
                using (var cn = DbHelper.GetMainConnection())
                    foreach (var r in cn.Query<(string Code, string Name)>(
                        "SELECT code_023, name_023 FROM WJ023 WHERE saup_023=@S AND sort1_023=@S1 AND sort2_023=@S2 ORDER BY code_023 ASC",
                        new { S = AppGlobals.SaupCd, S1 = sort1, S2 = sort2 }))
                        cboSort3.Items.Add((r.Code + " " + r.Name).Trim());
            }
            // Resets the minor level under the flag; cboSort3 has no handler of its own.
            cboSort3.SelectedIndex = 0;
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCK03.cboSort2", ex); }
        finally { _loadingSort = false; }
    }

    // ── 품명 팝업 검색 ───────────────────────────────────────────────

    private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter / F1 → 검색 팝업. ESC 는 폼의 닫기 단축키.
        if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJpSearch(); }
        else if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoJpSearch(); }
    }

    /// <summary>
    /// Any edit of the item name, typed or set in code, blanks the code. The code is therefore only
    /// sent while the name still matches the last popup pick.
    /// </summary>
    private void txtJpNm_TextChanged(object sender, EventArgs e)
    {
        // 품명이 바뀌면 품번 초기화
        txtJpCd.Text = "";
    }

    /// <summary>
    /// An empty name skips the popup and runs a search with no item filter. Otherwise the typed
    /// text is passed to the popup, and a null result (cancelled or nothing picked) leaves the
    /// fields and grid as they were.
    /// </summary>
    private void DoJpSearch()
    {
        string w = (txtJpNm.Text ?? "").Trim();
        if (w.Length == 0) { ProSearch(); return; }

        try
        {
            // The popup is opened with this form as its owner; the remaining blank arguments and
            // false are passed unchanged.
            var picked = JepumSearchHelper.Search(w, "", "", "", "", "", this, false);
            if (picked == null) return;   // ESC 또는 미선택

            // The name is set before the code, because the name's TextChanged clears the code.
            txtJpNm.Text = picked.JpNm;
            txtJpCd.Text = picked.JpCd;
            ProSearch();
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCK03.DoJpSearch", ex); }
    }

    // YY/MM/DD 칸: Enter → 다음 칸 + 전체 선택
    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        // Only Enter is handled. Suppressing it keeps the key from reaching the TextBox, and the
        // one handler moves focus year, then month, then day, then the center combo, telling the
        // boxes apart by sender.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;

        if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
        else if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
        else if (sender == txtDD) { cboCenterCd.Focus(); }
    }

    /// <summary>
    /// SelectAll is posted with BeginInvoke so it runs after the focus change has been processed.
    /// Whether the box is entered by Tab or by click, its whole value ends up selected for
    /// overtyping.
    /// </summary>
    private void txt_Enter(object sender, EventArgs e)
    {
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ── 조회 ─────────────────────────────────────────────────────────

    private void ProSearch()
    {
        // Month and day are left-padded to two characters, so "7" becomes "07", and the whole
        // string is left-padded with zeros to eight characters. The year is used as typed and
        // nothing is validated here.
        string ymd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // An empty name blanks the code, so a leftover code cannot filter the search.
        if (txtJpNm.Text.Trim().Length == 0) txtJpCd.Text = "";   // 품명 없으면 품번 검색 취소
        string center = CodeOf(cboCenterCd);
        string jpCd   = txtJpCd.Text.Trim();
        string sort1  = CodeOf(cboSort1);
        string sort2  = CodeOf(cboSort2);
        string sort3  = CodeOf(cboSort3);
        // True only when the combo text is exactly the second cboSearch item. The empty item gives
        // StockSearchMode.All.
        bool soldOut  = (cboSearch.Text ?? "").Trim() == "과부족";

        try
        {
            Cursor = Cursors.WaitCursor;
            // Rows are cleared before the query runs, so a failed query leaves an empty grid.
            // Layout resumes and the cursor is restored in the finally block.
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            decimal T_hun = 0, T_sil = 0, T_bu = 0;
            int cnt = 0;

            // The query carries every filter from the panel plus the business and employee codes
            // from AppGlobals. An empty string means that filter was not chosen.
            var query = new SylaFen.Core.Models.StockQuery
            {
                AsOfYmd = ymd, Center = center, StartJpCd = jpCd,
                Sort1 = sort1, Sort2 = sort2, Sort3 = sort3,
                Mode = soldOut ? SylaFen.Core.Models.StockSearchMode.Soldout
                               : SylaFen.Core.Models.StockSearchMode.All,
                Saup = AppGlobals.SaupCd, EmpCd = AppGlobals.EmpCd
            };
            // When the API client is logged in, the async call is waited on synchronously with
            // GetAwaiter().GetResult() on the UI thread. Otherwise a StockService over a
            // StockRepository is built for this one call. Both results expose Rows with the same
            // fields.
            var rows = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetStockAuditAsync(query).GetAwaiter().GetResult().Rows
                : new SylaFen.Core.Services.StockService(new SylaFen.Core.Data.StockRepository(WinFormsDbConnectionProvider.Instance)).GetAudit(query).Rows;
            {
                foreach (var r in rows)
                {
                    // The per-box count is also the divisor for the box/each split. A null, zero
                    // or negative count becomes 1, so the split puts the whole quantity into
                    // singles and the count column shows 1.
                    decimal cntV = r.cnt ?? 0;
                    if (cntV <= 0) cntV = 1;
                    decimal hun  = r.hunamt ?? 0;
                    decimal sil  = r.silamt ?? 0;
                    decimal bu   = r.buamt  ?? 0;

                    // Twelve values in the order of base columns 0 to 11. Quantities go through
                    // QtyTxt, which blanks zeros, and amounts go through FmtN, which shows "0".
                    int idx = dgv.Rows.Add(
                        (r.lotnm ?? "").Trim(),     // 위치
                        (r.jpcd  ?? "").Trim(),
                        (r.jpnm  ?? "").Trim(),
                        (r.unit  ?? "").Trim(),
                        (r.danwi ?? "").Trim(),
                        FmtN(cntV),
                        QtyTxt(r.hunea ?? 0), FmtN(hun),   // 현재고: 총 수량 + 금액
                        QtyTxt(r.silea ?? 0), FmtN(sil),   // 실사
                        QtyTxt(r.buea  ?? 0), FmtN(bu));   // 과부족

                    // [박스&낱개] ON → 박스/낱개 열에 분리 채움
                    FillBoxEa(dgv.Rows[idx], cntV, r.hunea ?? 0, r.silea ?? 0, r.buea ?? 0);

                    // The totals add amounts only; quantities are not summed.
                    cnt++;
                    T_hun += hun; T_sil += sil; T_bu += bu;
                }
            }

            txtHapHun.Text = FmtN(T_hun);
            txtHapSil.Text = FmtN(T_sil);
            txtHapBu.Text  = FmtN(T_bu);

            // The count is shown with thousands separators, next to the eight-character date
            // string that was sent in the query.
            lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건   /   조회일 {ymd}";

            // The empty-result message appears only after the grid and totals have been updated to
            // zero.
            if (cnt == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCK03.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Runs on success and on failure, so the grid never stays suspended and the wait
            // cursor never stays on.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    // ── [박스&낱개] ──────────────────────────────────────────────────

    // 환경설정 STOCK_BOX_DISP = "1" 이면 박스&낱개 표시 (UI 는 재시작 시 적용)
    private static bool StockBoxDisp => AppSetting.StockBoxDisp();

    // 박스&낱개 OFF 일 때 수량 표시용 — 0 은 공란 (숫자 포맷 문자열로)
    private static string QtyTxt(decimal tot) => NumBlank(tot);

    /// <summary>
    /// Zero becomes an empty cell. Other values get thousands separators and at most two decimals,
    /// so 1234.5 gives "1,234.5" and 3 gives "3".
    /// </summary>
    private static string NumBlank(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    // 총 수량 → 박스 / 낱개 (1박스=1낱개이면 tot=낱개 · 정수 몫/나머지)
    private static void SplitBoxEa(decimal tot, decimal cnt, out decimal box, out decimal ea)
    {
        // A count of zero or less is treated as 1, and a count of 1 returns everything as singles.
        // Otherwise the box count is the whole quotient of the absolute value, and the remainder
        // keeps any fraction: 7.5 with a count of 4 gives 1 box and 3.5 singles.
        if (cnt <= 0) cnt = 1;
        if (cnt == 1) { box = 0; ea = tot; return; }
        // Splitting the absolute value and then negating both parts keeps the signs matched: -25
        // with a count of 12 gives -2 boxes and -1 single, not -3 and 11.
        decimal a = Math.Abs(tot);
        box = Math.Truncate(a / cnt);
        ea = a - box * cnt;
        if (tot < 0) { box = -box; ea = -ea; }
    }

    /// <summary>
    /// The three arrays are parallel by position k. When _boxCol and _eaCol are null, box/each
    /// display is off, and ApplyGridGroupHeader and FillBoxEa both check for that.
    /// </summary>
    private int[] _qtyCols;     // 원본(총 수량) 열 인덱스 — [0]=현재고 [1]=실사 [2]=과부족
    private int[] _boxCol;      // 추가된 박스 열 인덱스
    private int[] _eaCol;       // 추가된 낱개 열 인덱스

    // 박스&낱개 OFF → 원본 총 수량 열 / ON → 원본 숨기고 박스·낱개 열 추가
    private void SetupBoxEaColumns(params int[] qtyCols)
    {
        // Called once from InitializeComponent_Impl with 6, 8 and 10. The setting is read only
        // here, so changing it takes effect the next time the form is built.
        _qtyCols = qtyCols;
        _boxCol = null;
        _eaCol = null;

        if (!StockBoxDisp) return;       // OFF → 원본 총 수량 열 그대로

        // One box column and one single-unit column per source column; they stay null when the
        // mode is off.
        _boxCol = new int[qtyCols.Length];
        _eaCol  = new int[qtyCols.Length];

        // 1) 추가 열 먼저 (박스 / 낱개)
        for (int k = 0; k < qtyCols.Length; k++)
        {
            var src = dgv.Columns[qtyCols[k]];
            string trgName = (src.HeaderText ?? "").Trim();
            // Each new column is 14 px narrower than its source but never below 58 px, so an 85 px
            // source gives 71 px.
            int w = Math.Max(58, src.Width - 14);
            var cBox = NewCol(trgName + " 박스", w, ContentAlignment.MiddleRight);
            var cEa  = NewCol(trgName + " 낱개", w, ContentAlignment.MiddleRight);
            cBox.SortMode = DataGridViewColumnSortMode.NotSortable;
            cEa.SortMode  = DataGridViewColumnSortMode.NotSortable;
            // Columns.Add returns the new index. After the twelve base columns, the pairs land at
            // 12 and 13, 14 and 15, and 16 and 17.
            _boxCol[k] = dgv.Columns.Add(cBox);
            _eaCol[k]  = dgv.Columns.Add(cEa);
        }

        // 2) 원본 총 수량 열 숨김
        //    + 박스/낱개 DisplayIndex 를 원본 자리에 (다른 열과 뒤섞임 방지)
        for (int k = 0; k < qtyCols.Length; k++)
        {
            // This runs only after every pair has been added. Each box column takes its source's
            // DisplayIndex and its single-unit column the next one. Setting DisplayIndex shifts
            // the other columns, so each pair shows where its source column did.
            var src = dgv.Columns[qtyCols[k]];
            int dispIdx = src.DisplayIndex;
            GridColumnChooser.SetSystemHidden(src, true);
            dgv.Columns[_boxCol[k]].DisplayIndex = dispIdx;
            dgv.Columns[_eaCol[k]].DisplayIndex  = dispIdx + 1;
        }

        // 3) 상단 그룹 헤더 밴드 — 2행 헤더 (그룹 = 수량(박스&낱개) / 하위 = 박스 · 낱개)
        ApplyGridGroupHeader();

        // 폼 Shown 시 한 번 더 적용
        Shown += (s, e) => BeginInvoke(new Action(ApplyGridGroupHeader));
    }

    // 수량(박스&낱개) 그룹 헤더 — STOCK03 : 현재고 / 실사 / 과부족
    private void ApplyGridGroupHeader()
    {
        // Does nothing when the mode is off. Otherwise it builds one group per source column,
        // labelled with the source header and covering its box and single-unit columns, plus a map
        // from each added column to its sub-label. Failures are only logged.
        if (_boxCol == null || _qtyCols == null)
            return;                    // 기능 자체가 숨겨짐
        try
        {
            var groups = new List<(string label, int[] cols)>();
            var map = new Dictionary<int, string>();
            for (int k = 0; k < _qtyCols.Length; k++)
            {
                // The group label is read from the source column's header, so renaming a base
                // header also renames its group.
                groups.Add(((dgv.Columns[_qtyCols[k]].HeaderText ?? "").Trim(), new[] { _boxCol[k], _eaCol[k] }));
                map[_boxCol[k]] = "박스";
                map[_eaCol[k]]  = "낱개";
            }
            // The groups and the sub-label map are passed to GridGroupHeader.Attach together with
            // the grid.
            GridGroupHeader.Attach(dgv, groups, map);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCK03.ApplyGridGroupHeader", ex);
        }
    }

    // 한 행의 박스/낱개 셀 채움 — tots 순서 = SetupBoxEaColumns 에 넘긴 열 순서
    private void FillBoxEa(DataGridViewRow row, decimal cnt, params decimal[] tots)
    {
        // The tots values must come in the same order as the columns given to SetupBoxEaColumns.
        // The loop stops at the shorter of the two lengths, and every value is split with the same
        // count.
        if (_boxCol == null) return;      // OFF → 추가 열 없음 (원본 수량 열이 표시됨)
        for (int k = 0; k < tots.Length && k < _boxCol.Length; k++)
        {
            SplitBoxEa(tots[k], cnt, out decimal box, out decimal ea);
            // Zero box or single counts are shown as blank cells, matching the quantity columns
            // when the mode is off.
            row.Cells[_boxCol[k]].Value = NumBlank(box);
            row.Cells[_eaCol[k]].Value  = NumBlank(ea);
        }
    }

    /// <summary>
    /// Unlike NumBlank, zero is shown as "0"; it is used for amounts, totals and the per-box count.
    /// </summary>
    private static string FmtN(decimal v) => v.ToString("#,##0.##");

    // ── 조회조건 표시 문자열 (화면 조회조건 칸과 일치) ────────────────

    private string BuildCond()
    {
        // Builds the filter line for printing and Excel export. The date is taken as typed and
        // joined with dashes. Center, major category, item name and mode are appended, separated
        // by four spaces, only when they are not empty, and combo entries appear as their full
        // "CODE NAME" text.
        string s = $"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
        string c = (cboCenterCd.Text ?? "").Trim();
        string s1 = (cboSort1.Text   ?? "").Trim();
        string nm = (txtJpNm.Text    ?? "").Trim();
        string so = (cboSearch.Text  ?? "").Trim();
        if (c.Length > 0)  s += "    물류센터 : " + c;
        if (s1.Length > 0) s += "    분류 : " + s1;
        if (nm.Length > 0) s += "    상품 : " + nm;
        if (so.Length > 0) s += "    조회조건 : " + so;
        return s;
    }

    // ── 버튼 핸들러 ──────────────────────────────────────────────────

    private void btnSearch_Click(object sender, EventArgs e)     { ProSearch(); }
    /// <summary>
    /// Uses the same title and filter text as F9, so toolbar and key printing match.
    /// </summary>
    private void btnPrint_Click(object sender, EventArgs e)
    {
        GridReportHelper.PrintGrid(this, dgv, "실사과부족현황", BuildCond());
    }
    /// <summary>
    /// Same as F10: the grid is exported with the shared title and BuildCond's filter text.
    /// </summary>
    private void btnExcel_Click(object sender, EventArgs e)
    {
        GridReportHelper.ExcelExport(this, dgv, "실사과부족현황", BuildCond());
    }
    /// <summary>
    /// The printer setup and close buttons mirror F12 and Escape.
    /// </summary>
    private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
    private void btnClose_Click(object sender, EventArgs e)       { Close(); }

    // ── 창 크기/위치 레지스트리 ──────────────────────────────────────

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens or creates the key. The four bounds are written as DWORD values,
            // and any registry error is ignored so a resize or close is never interrupted.
            using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
            {
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Reads back what SaveSettings wrote. If the key does not exist, the form keeps the 1420 x 800
    /// size set in InitializeComponent_Impl, and any read or conversion error is ignored.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
            {
                if (key == null) return;
                // A missing value falls back to 50, 50, 1380 and 800. Width and height never go
                // below MinimumSize (1320 x 700), so a stored width of 1000 is restored as 1320.
                SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 50)),
                          Conversions.ToInteger(key.GetValue("FORM_TOP", 50)),
                          Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1380)), MinimumSize.Width),
                          Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
            }
        }
        catch
        {
        }
    }

    // ────────────────────────────────────────────────────────────────
    // Designer
    // ────────────────────────────────────────────────────────────────


    private void InitializeComponent_Impl()
    {
        // ── 컨트롤 초기화 ─────────────────────────────────────────────
        tsMain = new ToolStrip();
        // Every control is assigned through its property so the setters attach their handlers.
        // Layout stays suspended until ResumeLayout at the end of this method.
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        txtDD = new TextBox();
        btnCal = new Button();
        cboCenterCd = new ComboBox();
        cboSort1 = new ComboBox();
        cboSort2 = new ComboBox();
        cboSort3 = new ComboBox();
        txtJpNm = new TextBox();
        txtJpCd = new TextBox();
        cboSearch = new ComboBox();
        txtHapHun = new TextBox();
        txtHapSil = new TextBox();
        txtHapBu = new TextBox();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();
        SuspendLayout();

        // ── 폼 ────────────────────────────────────────────────────────
        Text = "실사과부족현황"; Tag = "FRMSTOCK03";
        BackColor = Color.FromArgb(240, 242, 248);
        // No automatic scaling, so all coordinates below are fixed pixel values.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1320, 700);
        // KeyPreview is on, so key events also reach the form before the focused control.
        KeyPreview = true;
        Size = new Size(1420, 800);

        // ── 툴바 ──────────────────────────────────────────────────────
        tsMain.BackColor = Color.FromArgb(0x33, 0x44, 0x64);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ShowItemToolTips = false;
        tsMain.ImageScalingSize = new Size(20, 20);
        // The renderer paints with DarkColors, whose gradient and border color 51,68,100 equal
        // this BackColor written as 0x33, 0x44, 0x64, so the toolbar looks flat.
        tsMain.Renderer = new DarkRenderer();
        // Each button gets a letter icon drawn by Ic. The shortcut named in each caption is
        // handled by ProcessCmdKey.
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(),
                                                     btnPrint, btnExcel, new ToolStripSeparator(),
                                                     btnPrintSetup, btnClose });

        // ── pnlSearch ─────────────────────────────────────────────────
        pnlSearch.Dock = DockStyle.Top;
        // The 96 px height fits two rows: headers at y 1 and 49, inputs at y 23 and 71.
        pnlSearch.Height = 96;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // Row1: 조회일 | 물류센터 | 대분류 | 중분류 | 소분류
        AddHdr(pnlSearch, "조회일", 2, 1, 152);
        // The style helpers take their arguments as x, width, y, which differs from the SetBounds
        // order. The center alignment set next overrides StyleNum's right alignment.
        StyleNum(txtYY, 2, 48, 23); StyleNum(txtMM, 50, 34, 23); StyleNum(txtDD, 84, 34, 23);
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        txtDD.TextAlign = HorizontalAlignment.Center;
        // Sits just right of the day box. TabStop is off, so Tab moves from the day box straight
        // to the center combo.
        btnCal.SetBounds(120, 23, 34, 24);
        btnCal.Text = "📅";
        btnCal.Font = new Font("Segoe UI Symbol", 10f);
        btnCal.FlatAppearance.BorderSize = 0; btnCal.FlatStyle = FlatStyle.Flat;
        btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White;
        btnCal.TabStop = false;
        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal });

        // Each header label is as wide as the combo under it and shares its x position.
        AddHdr(pnlSearch, "물류센터", 154, 1, 160); StyleCbo(cboCenterCd, 154, 160, 23);
        AddHdr(pnlSearch, "대분류", 314, 1, 150); StyleCbo(cboSort1, 314, 150, 23);
        AddHdr(pnlSearch, "중분류", 464, 1, 150); StyleCbo(cboSort2, 464, 150, 23);
        AddHdr(pnlSearch, "소분류", 614, 1, 150); StyleCbo(cboSort3, 614, 150, 23);
        pnlSearch.Controls.AddRange(new Control[] { cboCenterCd, cboSort1, cboSort2, cboSort3 });

        // Row2: 품명 | 조회조건
        AddHdr(pnlSearch, "품명", 2, 49, 390);
        // The code box is read-only and skipped by Tab. It is filled only by DoJpSearch and
        // blanked by the name's TextChanged handler.
        StyleTb(txtJpNm, 2, 280, 71); StyleTb(txtJpCd, 282, 110, 71);
        txtJpCd.ReadOnly = true; txtJpCd.TabStop = false;
        // Opens the name box in Hangul input mode.
        txtJpNm.ImeMode = ImeMode.Hangul;
        AddHdr(pnlSearch, "조회조건", 392, 49, 130);
        StyleCbo(cboSearch, 392, 130, 71);
        pnlSearch.Controls.AddRange(new Control[] { txtJpNm, txtJpCd, cboSearch });

        // Row2 우측: 합계 금액
        AddHdr(pnlSearch, "현재고금액", 522, 49, 130); StyleMoney(txtHapHun, 522, 130, 71);
        AddHdr(pnlSearch, "실사금액", 652, 49, 130); StyleMoney(txtHapSil, 652, 130, 71);
        AddHdr(pnlSearch, "과부족금액", 782, 49, 130); StyleMoney(txtHapBu, 782, 130, 71);
        // The total boxes use StyleMoney, so they are read-only, tinted and left out of the Tab
        // order.
        pnlSearch.Controls.AddRange(new Control[] { txtHapHun, txtHapSil, txtHapBu });

        // ── DataGridView ──────────────────────────────────────────────
        ConfigGrid(dgv, 26);
        dgv.Dock = DockStyle.Fill;
        // Twelve base columns, at indices 0 to 11, in the order ProSearch adds values. Indices 6,
        // 8 and 10 are the quantity columns passed to SetupBoxEaColumns.
        dgv.Columns.Add(NewCol("위치", 95, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품번", 72, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 250, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 95, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위", 62, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("입수", 50, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현재고", 85, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현재고금액", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("실사", 85, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("실사금액", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("과부족", 85, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("과부족금액", 100, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is turned off on every base column, and the added box and single-unit columns
        // are also set not sortable, so rows keep the query order.
        foreach (DataGridViewColumn col in dgv.Columns) col.SortMode = DataGridViewColumnSortMode.NotSortable;

        // 박스&낱개 표시 OFF → 원본 3열 / ON → 원본 숨김 + 박스・낱개 추가
        SetupBoxEaColumns(6, 8, 10);

        // ── 상태바 ────────────────────────────────────────────────────
        stBar.BackColor = Color.FromArgb(0x33, 0x44, 0x64);
        // The status bar uses the same dark color as the toolbar and has no sizing grip.
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // The fill grid is added first, so the docked toolbar, panel and status bar claim their
        // edges before the grid takes the remaining space.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        // The shared date formatter is attached to the three date boxes as one group.
        DateInputFormatter.Attach(txtYY, txtMM, txtDD);
        ResumeLayout(false);
        PerformLayout();
    }

    // ────────────────────────────────────────────────────────────────
    // Helper methods
    // ────────────────────────────────────────────────────────────────

    private void AddLbl(Control parent, string text, int x, int y)
    {
        // AddLbl sizes the label to its measured text width plus 14 px, with a height of 20.
        var l = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(l);
    }

    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        // Same look as AddLbl, but with a caller-given width and a height of 22, so headers line
        // up over the inputs below them.
        var l = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        l.SetBounds(x, y, w, 22);
        parent.Controls.Add(l);
    }

    private static void StyleTb(TextBox tb, int x, int w, int y)
    {
        // All text inputs are 24 px high and use the shared bold font.
        tb.SetBounds(x, y, w, 24);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
    }

    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        StyleTb(tb, x, w, y);
        // Right-aligns numbers; the date boxes then override this to center.
        tb.TextAlign = HorizontalAlignment.Right;
    }

    // 금액 필드 (읽기 전용 강조)
    private static void StyleMoney(TextBox tb, int x, int w, int y)
    {
        StyleNum(tb, x, w, y);
        // Read-only, tinted and left out of the Tab order, so these boxes show results only.
        tb.ReadOnly = true;
        tb.BackColor = Color.FromArgb(255, 250, 230);
        tb.TabStop = false;
    }

    private static void StyleCbo(ComboBox cbo, int x, int w, int y)
    {
        // DropDownList restricts Text to a listed item, which CodeOf relies on when splitting
        // "CODE NAME".
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private static void StylePick(Button b, int x, int y)
    {
        // StylePick gives a button a fixed 30 x 24 flat look, dark background and white text, and
        // removes it from the Tab order.
        b.SetBounds(x, y, 30, 24);
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.TabStop = false;
    }

    // ── DataGridView ─────────────────────────────────────────────────

    private void ConfigGrid(DataGridView g, int rowH)
    {
        // The grid is read-only with single full-row selection and no user-added or user-deleted
        // rows. Header visual styles are turned off so the custom header colors take effect.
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
        DataGridViewCellStyle hdr = g.ColumnHeadersDefaultCellStyle;
        hdr.BackColor = Color.FromArgb(0x33, 0x44, 0x64);
        hdr.ForeColor = Color.White;
        // The header font comes from AppFontManager, while the cells use the bold Gulim font set
        // above.
        hdr.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Only MiddleCenter and MiddleRight are mapped as they are; every other alignment becomes
        // MiddleLeft.
        DataGridViewContentAlignment dga = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft,
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = dga, ForeColor = Color.Black },
        };
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        // Every button gets the same fixed 110 x 32 size, with its icon on the left and its
        // caption on the right.
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0);
    }

    private static Image Ic(string letter)
    {
        // Draws the letter centered in white on a new transparent 20 x 20 bitmap. A new bitmap is
        // returned on each call.
        var bmp = new Bitmap(20, 20);
        using (Graphics g = Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using (var f = new Font("굴림", 10f, FontStyle.Bold))
            using (var fmt = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                g.DrawString(letter, f, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), fmt);
        }
        return bmp;
    }

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Hands the DarkColors table to the professional renderer.
        /// </summary>
        public DarkRenderer()
            : base(new DarkColors())
        {
        }
    }

    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// All four overrides return 51,68,100, so the toolbar background is one solid color.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        // The finally block makes the base class dispose even if disposing components throws.
        try { if (disposing && components != null) components.Dispose(); }
        finally { base.Dispose(disposing); }
    }

    /// <summary>
    /// An empty method; all controls are built in InitializeComponent_Impl.
    /// </summary>
    [DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    /// <summary>
    /// No handlers hang off the toolbar itself, so this property only stores the control.
    /// </summary>
    private ToolStrip tsMain
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _tsMain;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _tsMain = value;
    }

    private ToolStripButton btnSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnSearch;
        }
        // The old button is detached before the new one is stored. Replacing a button therefore
        // never leaves btnSearch_Click on the old instance or attaches it twice.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtYY;
        }
        // Each date box gets both the Enter-chain key handler and the select-all-on-entry handler;
        // the month and day properties below do the same.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtYY != null)
            {
                _txtYY.KeyDown -= ymd_KeyDown;
                _txtYY.Enter -= txt_Enter;
            }

            _txtYY = value;
            if (_txtYY != null)
            {
                _txtYY.KeyDown += ymd_KeyDown;
                _txtYY.Enter += txt_Enter;
            }
        }
    }


    private TextBox txtMM
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtMM;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMM != null)
            {
                _txtMM.KeyDown -= ymd_KeyDown;
                _txtMM.Enter -= txt_Enter;
            }

            _txtMM = value;
            if (_txtMM != null)
            {
                _txtMM.KeyDown += ymd_KeyDown;
                _txtMM.Enter += txt_Enter;
            }
        }
    }


    private TextBox txtDD
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtDD;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtDD != null)
            {
                _txtDD.KeyDown -= ymd_KeyDown;
                _txtDD.Enter -= txt_Enter;
            }

            _txtDD = value;
            if (_txtDD != null)
            {
                _txtDD.KeyDown += ymd_KeyDown;
                _txtDD.Enter += txt_Enter;
            }
        }
    }


    private Button btnCal
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnCal;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCal != null)
            {
                _btnCal.Click -= btnCal_Click;
            }

            _btnCal = value;
            if (_btnCal != null)
            {
                _btnCal.Click += btnCal_Click;
            }
        }
    }


    /// <summary>
    /// The center combo has no handler; ProSearch and BuildCond read its text only when they run.
    /// </summary>
    private ComboBox cboCenterCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboCenterCd;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _cboCenterCd = value;
    }


    private ComboBox cboSort1
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboSort1;
        }
        // Attaching cboSort1_SelectedIndexChanged here is what makes choosing a major category
        // refill the middle list.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboSort1 != null)
            {
                _cboSort1.SelectedIndexChanged -= cboSort1_SelectedIndexChanged;
            }

            _cboSort1 = value;
            if (_cboSort1 != null)
            {
                _cboSort1.SelectedIndexChanged += cboSort1_SelectedIndexChanged;
            }
        }
    }


    private ComboBox cboSort2
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboSort2;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboSort2 != null)
            {
                _cboSort2.SelectedIndexChanged -= cboSort2_SelectedIndexChanged;
            }

            _cboSort2 = value;
            if (_cboSort2 != null)
            {
                _cboSort2.SelectedIndexChanged += cboSort2_SelectedIndexChanged;
            }
        }
    }


    private ComboBox cboSort3
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _cboSort3;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _cboSort3 = value;
    }


    private TextBox txtJpNm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtJpNm;
        }
        // The name box carries three handlers: popup keys, clearing the code on edit, and
        // select-all on entry.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtJpNm != null)
            {
                _txtJpNm.KeyDown -= txtJpNm_KeyDown;
                _txtJpNm.TextChanged -= txtJpNm_TextChanged;
                _txtJpNm.Enter -= txt_Enter;
            }

            _txtJpNm = value;
            if (_txtJpNm != null)
            {
                _txtJpNm.KeyDown += txtJpNm_KeyDown;
                _txtJpNm.TextChanged += txtJpNm_TextChanged;
                _txtJpNm.Enter += txt_Enter;
            }
        }
    }


    private TextBox txtJpCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtJpCd;
        }
        // The code box is only written to by other handlers, so no handler is attached.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtJpCd = value;
        }
    }


    private ComboBox cboSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _cboSearch;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _cboSearch = value;
    }


    /// <summary>
    /// The grid's columns are added in InitializeComponent_Impl, and its rows are rebuilt by every
    /// ProSearch call.
    /// </summary>
    private DataGridView dgv
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _dgv;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _dgv = value;
    }
}
