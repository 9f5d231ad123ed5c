using Dapper;
using System.Data;
using SylaFen.Core.Data;
using SylaFen.Core.Services;
using System.Drawing.Drawing2D;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmSTOCKTT05 : Form
{
    private const string PROG_ID  = "FRMSTOCKTT05";
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSTOCKTT05";

    private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont  = new("굴림", 10f, FontStyle.Bold);
    private bool            _formShown;

    /// <summary>재고보기 설정의 박스/낱개 표시 여부 캐시</summary>
    private bool                   _boxDisp = true;
    /// <summary>
    /// Indexed by the same i as the column pairs in ApplyQtyMode, so the order must stay current,
    /// count, short.
    /// </summary>
    private static readonly string[] _eaHdr  = { "낱개현재", "낱개실사", "낱개부족" };
    private static readonly string[] _totHdr = { "현재고", "실사", "부족" };
    private DataGridViewColumn[]   _qtyCols;

    // ── 컨트롤 ──────────────────────────────────────────────────────────────
    private IContainer? components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtStYY;
    private TextBox txtStMM;
    private TextBox txtStDD;
    private Button btnCalSt;
    private TextBox txtEdYY;
    private TextBox txtEdMM;
    private TextBox txtEdDD;
    private Button btnCalEd;
    private ComboBox cboCenterCd;
    private TextBox txtJpNm;
    private TextBox txtJpCd;
    private TextBox txtUnit;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>재고보기 설정 적용 — 수량 6열(박스/낱개 × 현재/실사/부족).
    /// 박스표시면 박스 열을 다시 보이고 낱개 헤더(낱개현재/낱개실사/낱개부족)를 표시.
    /// 낱개표시면 박스 열을 숨기고 낱개 열 헤더를 현재고/실사/부족으로 바꾼다.
    /// 행 데이터는 ProSearch 가 _boxDisp 에 따라 채운다.</summary>
    private void ApplyQtyMode()
    {
        // Guards calls made before the column array is built in InitializeComponent_Impl.
        if (_qtyCols == null) return;
        try
        {
            // Caches the setting in _boxDisp so ProSearch can detect a change and fill rows to
            // match.
            _boxDisp = AppSetting.StockBoxDisp();
            for (var i = 0; i < 3; i++)
            {
                // _qtyCols holds pairs in the order current, count, short, with the box column at
                // the even index and the each column at the odd one. For example, i = 1 gives box
                // 11 and each 12 in dgv.Columns.
                var colBox = _qtyCols[i * 2];
                var colEa  = _qtyCols[i * 2 + 1];
                if (_boxDisp)
                {
                    if (GridColumnChooser.IsSystemHidden(colBox))
                        GridColumnChooser.SetSystemHidden(colBox, false);
                    // Headers must be set before ApplyGridGroupHeader runs, because that method
                    // finds columns by header text. With the box headers restored, the lookups for
                    // 낱개현재/낱개실사/낱개부족 succeed again.
                    colEa.HeaderText = _eaHdr[i];
                }
                else
                {
                    GridColumnChooser.SetSystemHidden(colBox, true);
                    // After this rename the each columns no longer carry the 낱개 headers, so
                    // ApplyGridGroupHeader would find no groups. The group header is detached
                    // below instead.
                    colEa.HeaderText = _totHdr[i];
                }
            }
            // [박스]/[낱개] 상단 헤더 — 박스표시 시에만(낱개모드는 환산 통합이라 내용 중복).
            if (_boxDisp) ApplyGridGroupHeader(); else GridGroupHeader.Detach(dgv);
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT05.ApplyQtyMode", ex); }
    }

    /// <summary>[박스]/[낱개] 상단 묶음 헤더.</summary>
    private void ApplyGridGroupHeader()
    {
        try
        {
            var idx = new Dictionary<string, int>();
            foreach (DataGridViewColumn _c in dgv.Columns)
            {
                var hdr = (_c.HeaderText ?? "").Trim();
                // Only the first column with a given header is kept, and columns are matched by
                // their header text. Renaming a quantity column header silently drops its group.
                if (!idx.ContainsKey(hdr)) idx[hdr] = _c.Index;
            }
            var groups = new List<(string Title, int[] Columns)>();
            var subs   = new Dictionary<int, string>();
            void AddGroup(string title, (string Hdr, string Sub)[] cols)
            {
                var arr = new int[cols.Length];
                for (var k = 0; k < cols.Length; k++)
                    if (!idx.TryGetValue(cols[k].Hdr, out arr[k])) return;
                groups.Add((title, arr));
                for (var k = 0; k < cols.Length; k++) subs[arr[k]] = cols[k].Sub;
            }
            AddGroup("현재고", new[] { ("박스현재", "박스"), ("낱개현재", "낱개") });
            AddGroup("실사",   new[] { ("박스실사", "박스"), ("낱개실사", "낱개") });
            AddGroup("부족",   new[] { ("박스부족", "박스"), ("낱개부족", "낱개") });
            // Attach is skipped when no group resolved, such as when the each columns carry the
            // total headers.
            if (groups.Count > 0) GridGroupHeader.Attach(dgv, groups, subs);
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT05.ApplyGridGroupHeader", ex); }
    }

    public frmSTOCKTT05()
    {
        InitializeComponent();
        // InitializeComponent is empty. All controls are created in InitializeComponent_Impl, so
        // events are wired here only after the controls exist.
        InitializeComponent_Impl();
        Load         += Form_Load;
        Shown        += Form_Shown;
        FormClosed   += Form_FormClosed;
        Resize       += Form_Resize;
    }

    // ── 폼 이벤트 ────────────────────────────────────────────────────────────

    private void Form_Load(object? sender, System.EventArgs e)
    {
        // Restores the bounds first, then fills the center list, then sets default dates. Neither
        // of the later steps depends on the bounds.
        RestoreSettings();
        LoadCombos();
        InitDateInputs();
    }

    private void Form_Shown(object? sender, System.EventArgs e)
    {
        _formShown = true;
        txtStYY.Focus();
    }

    /// <summary>화면 닫힐 때 위치·크기 저장 + 메인 메뉴탭 제거.</summary>
    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Bounds read while minimized are not the normal window bounds, so saving them would
        // restore the form wrongly next time.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(PROG_ID);
    }

    /// <summary>폼 최대화/복원 등 리사이즈 때 위치·크기 저장(최소화 제외).</summary>
    private void Form_Resize(object? sender, System.EventArgs e)
    {
        // Resize also fires from SetBounds in RestoreSettings during Load. The flag keeps those
        // early resizes from writing to the registry before the form is shown.
        if (!_formShown) return;
        if (WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    // ── 키보드 ──────────────────────────────────────────────────────────────

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Returning true consumes the key so the focused control does not also handle it. Any
        // other key falls through to the base class.
        switch (keyData)
        {
            case Keys.F6:   ProSearch();  return true;
            case Keys.F9:   GridReportHelper.PrintGrid(this, dgv, "재고조사원장", BuildCond());  return true;
            case Keys.F10:  GridReportHelper.ExcelExport(this, dgv, "재고조사원장", BuildCond());  return true;
            case Keys.F12:  AppGlobals.ShowPrinterSetupDialog(this);   return true;
            case Keys.Escape: Close();     return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ── 초기화 ──────────────────────────────────────────────────────────────

    private void InitDateInputs()
    {
        var now = DateTime.Now;
        // The start date defaults to the first day of the current month.
        txtStYY.Text = now.ToString("yyyy"); txtStMM.Text = now.ToString("MM"); txtStDD.Text = "01";
        txtEdYY.Text = now.ToString("yyyy"); txtEdMM.Text = now.ToString("MM"); txtEdDD.Text = "31";
    }

    private void btnCalSt_Click(object? sender, System.EventArgs e)
        => SaleReportHelper.ShowDatePicker(btnCalSt, txtStYY, txtStMM, txtStDD);
    private void btnCalEd_Click(object? sender, System.EventArgs e)
        => SaleReportHelper.ShowDatePicker(btnCalEd, txtEdYY, txtEdMM, txtEdDD);

    private void LoadCombos()
    {
        cboCenterCd.Items.Clear();
        try
        {
            using var conn = DbHelper.GetMainConnection();
            var rows = conn.Query<(string code_010, string name_010)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                new { S = AppGlobals.SaupCd });
            foreach (var r in rows) cboCenterCd.Items.Add((r.code_010 + " " + r.name_010).Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT05.LoadCombos", ex); }
        // When loading fails or returns nothing, the combo stays empty. CodeOf then yields "" for
        // the center filter.
        if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
    }

    /// <summary>콤보 텍스트("코드 이름") 에서 코드만 추출.</summary>
    private static string CodeOf(ComboBox cbo)
    {
        // Items are added as "code name", so "M01 본사" gives "M01". Text without a space is
        // returned whole. Trim makes a leading space impossible, so sp is never 0 for a non-empty
        // code.
        var t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        var sp = t.IndexOf(' ');
        return sp > 0 ? t.Substring(0, sp) : t;
    }

    // ── F1 품명 도움(JepumSearchHelper 통일) ────────────────────────────────────

    private void txtJpNm_KeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter:
                e.SuppressKeyPress = true;
                DoJpSearch();
                break;
            case Keys.F1:                     // F1 도움 — 품명을 넘겨 창을 연다
                // Also sets Handled, so F1 is fully consumed here while the name box has focus.
                e.SuppressKeyPress = true;    // ProcessCmdKey 로 번지지 않게
                e.Handled = true;
                DoJpSearch();
                break;
        }
    }

    private void txtJpNm_TextChanged(object? sender, EventArgs e)
    {
        // 품명이 바뀌면 품번·규격도 정리.
        txtJpCd.Text = "";
        txtUnit.Text = "";
    }

    /// <summary>품명 도움(F1/Enter) — 품명이 비었으면 바로 조회. 선택 없음 → 품번·규격 비우고 품명 재포커스.</summary>
    private void DoJpSearch()
    {
        var keyword = (txtJpNm.Text ?? "").Trim();
        // An empty keyword skips the picker and searches with no item filter.
        if (keyword.Length == 0) { ProSearch(); return; }
        try
        {
            var r = JepumSearchHelper.SearchAll(keyword, this);
            // A null result means nothing was chosen. Code and unit are cleared so a stale code is
            // not used by the next search.
            if (r == null)
            {
                txtJpCd.Text = "";
                txtUnit.Text = "";
                txtJpNm.Focus(); txtJpNm.SelectAll();
                return;
            }
            // Name must be set before code and unit: the TextChanged handler on txtJpNm clears
            // txtJpCd and txtUnit, so assigning the name last would wipe the values just chosen.
            txtJpNm.Text = r.JpNm;
            txtJpCd.Text = r.JpCd;
            txtUnit.Text = r.Unit;
            // 선택 즉시 조회.
            ProSearch();
            txtJpNm.Focus();
        }
        catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT05.DoJpSearch", ex); }
    }

    /// <summary>일자 입력상자 — Enter = 다음 입력칸으로 이동.</summary>
    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        // Stops the Enter key from reaching the text box, which would otherwise beep.
        e.SuppressKeyPress = true;
        if (sender == txtStYY)      { txtStMM.Focus(); txtStMM.SelectAll(); }
        if (sender == txtStMM)      { txtStDD.Focus(); txtStDD.SelectAll(); }
        if (sender == txtStDD)      { txtEdYY.Focus(); txtEdYY.SelectAll(); }
        if (sender == txtEdYY)      { txtEdMM.Focus(); txtEdMM.SelectAll(); }
        if (sender == txtEdMM)      { txtEdDD.Focus(); txtEdDD.SelectAll(); }
        // The checks are not exclusive, but moving focus does not change sender, so only one
        // branch runs per key.
        if (sender == txtEdDD)      { cboCenterCd.Focus(); }
    }

    /// <summary>텍스트 입력 상자 — 진입 시 전체 선택.</summary>
    private void txt_Enter(object? sender, EventArgs e)
    {
        if (sender is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    /// <summary>물류센터 콤보 — Enter 시 품명으로 이동.</summary>
    private void cboCenterCd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            // Keeps the Enter key from being processed further by the combo.
            e.SuppressKeyPress = true; // cboCenterCd Enter WinForms 자동 처리 방지.
            txtJpNm.Focus();
        }
    }

    // ── 조회 ────────────────────────────────────────────────────────────────

    private void ProSearch()
    {
        // Parts are padded to two digits, so "2024", "3", "1" give "20240301". The outer PadLeft
        // only matters when the year has fewer than four digits.
        string st = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        string? ed = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // An empty name means no item filter. The stored code is cleared so an earlier choice does
        // not keep narrowing the search.
        if (txtJpNm.Text.Trim().Length == 0)
        {
            txtJpCd.Text = "";
            txtUnit.Text = "";
        }
        string center = CodeOf(cboCenterCd);
        // txtJpCd is read-only. It is filled only by DoJpSearch, which means the item filter
        // always comes from a picker choice.
        string jp = txtJpCd.Text.Trim();

        try
        {
            Cursor = Cursors.WaitCursor;
            // 재고보기 설정 변경 시 환산열 ↔ 원열 재구성(모양 즉시 반영).
            if (AppSetting.StockBoxDisp() != _boxDisp) ApplyQtyMode();
            // Paired with ResumeLayout in finally, so layout resumes even when the query throws.
            dgv.SuspendLayout();   // 그리드 다행 추가 도중 Refresh 차단 (B5)
            dgv.Rows.Clear();
            int cnt = 0;
            var q = new SylaFen.Core.Models.StockQuery
            {
                PeriodStartYmd = st, AsOfYmd = ed, Center = center, StartJpCd = jp,
                Saup = AppGlobals.SaupCd
            };
            // 로그인 시 WebApi 원격 조회, 미로그인 시 로컬 조합.
            IReadOnlyList<SylaFen.Core.Models.InventoryLedgerRow> ledgerRows;
            if (!QuatafenApiClient.Instance.IsLoggedIn)
            {
                ledgerRows = new SylaFen.Core.Services.StockService(
                        new SylaFen.Core.Data.StockRepository(WinFormsDbConnectionProvider.Instance))
                    .GetInventoryLedger(q).Rows;
            }
            else
            {
                // Blocks the UI thread until the remote call finishes. GetResult rethrows the
                // original exception, which the catch below logs and shows.
                ledgerRows = QuatafenApiClient.Instance.GetInventoryLedgerAsync(q).GetAwaiter().GetResult().Rows;
            }
            foreach (var r in ledgerRows)
            {
                var ymd = (r.ymd ?? "").Trim();
                // Only an 8-character value is reshaped, e.g. "20240301" to "2024-03-01". Any
                // other length is shown as received.
                if (ymd.Length == 8) ymd = $"{ymd[..4]}-{ymd.Substring(4, 2)}-{ymd.Substring(6, 2)}";
                string hte, sit, bat;
                if (_boxDisp) { hte = FmtN(r.hunea); sit = FmtN(r.silsaea); bat = FmtN(r.buea); }
                else
                {
                    // A null conversion count is passed as 0. CalcTot receives it as it stands.
                    var boxCnt = r.cnt ?? 0m;   // 재고보기 설정 — 낱개표시
                    hte = FmtTot(QtyRule.CalcTot(r.hunbox ?? 0m, r.hunea ?? 0m, boxCnt));
                    sit = FmtTot(QtyRule.CalcTot(r.silsabox ?? 0m, r.silsaea ?? 0m, boxCnt));
                    bat = FmtTot(QtyRule.CalcTot(r.bubox ?? 0m, r.buea ?? 0m, boxCnt));
                }
                // Values must follow the 15 grid columns in order. In box mode the each column
                // gets the raw each quantity. In each mode it gets the CalcTot result, and the box
                // column is hidden.
                dgv.Rows.Add(
                    ymd, FmtN(r.junno), FmtN(r.seq),
                    (r.center ?? "").Trim(), (r.centernm ?? "").Trim(),
                    (r.jpcd ?? "").Trim(), (r.jpnm ?? "").Trim(), (r.unit ?? "").Trim(), (r.danwi ?? "").Trim(),
                    FmtN(r.hunbox), hte,   // 박스현재+낱개현재(박스표시)/낱개계(낱개표시)
                    FmtN(r.silsabox), sit, // 박스실사+낱개실사
                    FmtN(r.bubox), bat);   // 박스부족+낱개부족
                cnt++;
            }

            // Shows the padded yyyyMMdd strings actually sent to the query, not the raw input.
            lblStatus.Text = $"  조회 완료 — {cnt:#,##0}건   /   기간 {st} ~ {ed}";
            if (cnt == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmSTOCKTT05.ProSearch", ex);
            MessageBox.Show($"조회 오류: {ex.Message}", Text);
        }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }   // (B5)
    }

    /// <summary>
    /// Zero totals show as an empty cell, while FmtN shows "0". For example FmtTot(1234.5m) gives
    /// "1,234.5", and FmtN(null) gives "0".
    /// </summary>
    private static string FmtTot(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");   // 0 — 빈칸
    private static string FmtN(decimal? v) => (v ?? 0).ToString("#,##0.##");

    /// <summary>인쇄/엑셀 조회조건 문구.</summary>
    private string BuildCond()
    {
        // Uses the raw input text, so unpadded months or days appear as typed, e.g. "2024-3-1".
        string s =
            $"조회일자 : {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
        string c = (cboCenterCd.Text ?? "").Trim();
        if (c.Length > 0) s += "    물류센터 : " + c;
        string p = (txtJpNm.Text ?? "").Trim();
        if (p.Length > 0) s += "    상품 : " + p;
        return s;
    }

    // ── 버튼 핸들러 ─────────────────────────────────────────────────────────

    private void btnSearch_Click(object? sender, System.EventArgs e) => ProSearch();
    private void btnPrint_Click(object? sender, System.EventArgs e)
        => GridReportHelper.PrintGrid(this, dgv, "재고조사원장", BuildCond());
    private void btnExcel_Click(object? sender, System.EventArgs e)
        => GridReportHelper.ExcelExport(this, dgv, "재고조사원장", BuildCond());
    private void btnPrintSetup_Click(object? sender, System.EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, System.EventArgs e) => Close();

    // ── 설정 저장/복원 ──────────────────────────────────────────────────────

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey creates the key when it does not exist yet. Any registry error is
            // ignored, so saving never interrupts closing or resizing.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
            key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            // With no saved key, the size set in InitializeComponent_Impl is kept.
            if (key == null) return;
            // Missing values fall back to 50, 50, 1280 and 800. Width and height are never
            // restored below MinimumSize, 1180 by 680.
            SetBounds(
                Conversions.ToInteger(key.GetValue("FORM_LEFT",   50)),
                Conversions.ToInteger(key.GetValue("FORM_TOP",    50)),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1280)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800)),  MinimumSize.Height));
        }
        catch { }
    }

    // ── UI 생성 ─────────────────────────────────────────────────────────────

    private void InitializeComponent_Impl()
    {
        // ── ToolStrip 검색 바 ────────────────────────────────────────────────
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnPrint  = new ToolStripButton();
        btnExcel  = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose  = new ToolStripButton();

        // ── 검색 패널 ────────────────────────────────────────────────────────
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
        txtJpNm = new TextBox();
        txtJpCd = new TextBox();
        txtUnit = new TextBox();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // ── 이벤트 연결 ──────────────────────────────────────────────────────
        btnSearch.Click     += btnSearch_Click;
        btnPrint.Click      += btnPrint_Click;
        btnExcel.Click      += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click      += btnClose_Click;
        foreach (var tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
        {
            tb.KeyDown += ymd_KeyDown;
            tb.Enter   += txt_Enter;
        }
        btnCalSt.Click      += btnCalSt_Click;
        btnCalEd.Click      += btnCalEd_Click;
        cboCenterCd.KeyDown += cboCenterCd_KeyDown;
        txtJpNm.KeyDown     += txtJpNm_KeyDown;
        txtJpNm.TextChanged += txtJpNm_TextChanged;
        // txtJpNm shares the select-all-on-enter behavior with the date boxes.
        txtJpNm.Enter       += txt_Enter;

        SuspendLayout();

        // ── 폼 기본 ─────────────────────────────────────────────────────────
        Text        = "재고조사원장";
        Tag         = PROG_ID;
        BackColor   = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;  // SetBounds px 절대좌표 — 자동 스케일 차단
        MinimumSize = new Size(1180, 680);
        KeyPreview  = true;
        Size        = new Size(1380, 800);

        // ── tsMain ──────────────────────────────────────────────────────────
        tsMain.BackColor   = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle   = ToolStripGripStyle.Hidden;
        tsMain.ShowItemToolTips = false;
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer    = new DarkRenderer();

        SetTsBtn(btnSearch,     "조회(F6)", Ic("V"), Color.FromArgb(0,100,180));
        SetTsBtn(btnPrint,      "인쇄(F9)", Ic("P"), Color.FromArgb(80,90,120));
        SetTsBtn(btnExcel,      "엑셀(F10)", Ic("X"), Color.FromArgb(0,130,80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90,100,110));
        SetTsBtn(btnClose,      "종료(ESC)", Ic("X"), Color.FromArgb(140,30,30));

        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnExcel, new ToolStripSeparator(),
            btnPrintSetup, btnClose
        });

        // ── pnlSearch ───────────────────────────────────────────────────────
        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 96;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        AddHdr(pnlSearch, "조회일자", 2, 1, 340);

        StyleNum(txtStYY, 2, 54, 23); StyleNum(txtStMM, 56, 36, 23); StyleNum(txtStDD, 92, 36, 23);
        txtStYY.TextAlign = txtStMM.TextAlign = txtStDD.TextAlign = HorizontalAlignment.Center;
        btnCalSt.SetBounds(128, 23, 36, 24);
        btnCalSt.Text = "📅";
        btnCalSt.Font = new Font("Segoe UI Symbol", 10f);
        btnCalSt.FlatAppearance.BorderSize = 0;
        btnCalSt.FlatStyle = FlatStyle.Flat;
        btnCalSt.BackColor = Color.FromArgb(60, 80, 120);
        btnCalSt.ForeColor = Color.White;
        btnCalSt.TabStop = false;
        pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(164, 23),
            Size = new Size(16, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });
        StyleNum(txtEdYY, 180, 54, 23); StyleNum(txtEdMM, 234, 36, 23); StyleNum(txtEdDD, 270, 36, 23);
        txtEdYY.TextAlign = txtEdMM.TextAlign = txtEdDD.TextAlign = HorizontalAlignment.Center;
        btnCalEd.SetBounds(306, 23, 36, 24);
        btnCalEd.Text = "📅";
        btnCalEd.Font = new Font("Segoe UI Symbol", 10f);
        btnCalEd.FlatAppearance.BorderSize = 0;
        btnCalEd.FlatStyle = FlatStyle.Flat;
        btnCalEd.BackColor = Color.FromArgb(60, 80, 120);
        btnCalEd.ForeColor = Color.White;
        btnCalEd.TabStop = false;
        pnlSearch.Controls.AddRange(new Control[] { txtStYY, txtStMM, txtStDD, btnCalSt, txtEdYY, txtEdMM, txtEdDD, btnCalEd });

        AddHdr(pnlSearch, "물류센터", 342, 1, 170);
        StyleCbo(cboCenterCd, 342, 170, 23);
        pnlSearch.Controls.Add(cboCenterCd);

        AddHdr(pnlSearch, "품명", 2, 49, 530);
        StyleTb(txtJpNm, 2, 260, 71);
        StyleTb(txtJpCd, 262, 130, 71); txtJpCd.ReadOnly = true; txtJpCd.TabStop = false;
        // Code and unit are display-only. They are filled from the picker result.
        StyleTb(txtUnit, 392, 140, 71); txtUnit.ReadOnly = true; txtUnit.BackColor = Color.FromArgb(235,238,245);
        // IME 정책 — 품명 검색어 = 한글 시작.
        txtJpNm.ImeMode = ImeMode.Hangul;
        pnlSearch.Controls.AddRange(new Control[] { txtJpNm, txtJpCd, txtUnit });

        // ── 그리드 ──────────────────────────────────────────────────────────
        ConfigGrid(dgv, 26);
        dgv.Dock = DockStyle.Fill;

        dgv.Columns.Add(NewCol("일자",   92, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("전표",   48, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("행번",   48, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("코드",   46, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("센터",   80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품번",   72, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명",  240, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격",   95, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위",   50, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("박스현재", 72, ContentAlignment.MiddleRight));  // 재고보기 설정(낱개모드=통합)
        dgv.Columns.Add(NewCol("낱개현재", 72, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("박스실사", 72, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개실사", 72, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("박스부족", 72, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개부족", 72, ContentAlignment.MiddleRight));
        dgv.DefaultCellStyle.ForeColor = Color.Black;

        // ── 박스/낱개 표시 전환 + 헤더명 연동 ──────────────────────────────
        _qtyCols = new[] { dgv.Columns[9], dgv.Columns[10], dgv.Columns[11], dgv.Columns[12], dgv.Columns[13], dgv.Columns[14] };
        ApplyQtyMode();                                          // 폼 표시 전 최초 1회
        Shown += (_, _) => BeginInvoke(new Action(ApplyQtyMode));  // 핸들 생성 완료 후 재적용
        // Sorting is turned off, so rows keep the order in which the ledger returned them.
        foreach (DataGridViewColumn c in dgv.Columns)
            c.SortMode = DataGridViewColumnSortMode.NotSortable;

        // ── StatusBar ───────────────────────────────────────────────────────
        stBar.BackColor   = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip  = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // ── 폼에 컨트롤 추가 (Dock 역순) ─────────────────────────────────────
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        ResumeLayout(false);
        PerformLayout();
    }

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label
        {
            Text = text, Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text = text, Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    private static void StyleTb(TextBox tb, int x, int w, int y)
    {
        tb.SetBounds(x, y, w, 24);
        tb.Font        = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor   = Color.White;
    }

    private static void StyleNum(TextBox tb, int x, int w, int y)
    {
        StyleTb(tb, x, w, y);
        tb.TextAlign = HorizontalAlignment.Right;
    }

    private static void StyleCbo(ComboBox cbo, int x, int w, int y)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private static void StylePick(Button b, int x, int y)
    {
        b.SetBounds(x, y, 30, 24);
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.TabStop = false;
    }

    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor  = Color.White;
        g.BorderStyle      = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows    = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode    = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect      = false;
        g.ReadOnly         = true;
        g.Font             = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor        = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height  = rowH;

        var hStyle = g.ColumnHeadersDefaultCellStyle;
        hStyle.BackColor = Color.FromArgb(51, 68, 100);
        hStyle.ForeColor = Color.White;
        hStyle.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        hStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        var cellAlign = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight  => DataGridViewContentAlignment.MiddleRight,
            _                             => DataGridViewContentAlignment.MiddleLeft
        };
        return new DataGridViewTextBoxColumn
        {
            HeaderText  = text,
            Width       = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = cellAlign, ForeColor = Color.Black }
        };
    }

    // ── 툴바 버튼/다크 렌더러 ───────────────────────────────────────────────

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32);
        b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
        b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White;
        b.Font = new Font("굴림", 10f, FontStyle.Bold);
        b.Padding = new Padding(4, 0, 8, 0);
    }

    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, System.Drawing.Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }
    private class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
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

    private void InitializeComponent()
    {
    }
}
