using SylaFen.Core.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public partial class frmDELI004 : Form
{
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDELI004";
    private bool _formShown;
    private bool _loadingCbo;

    private System.ComponentModel.IContainer? components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtYY;
    private TextBox txtMM;
    private TextBox txtDD;
    private Button btnDtPick;
    private ComboBox cboCar;
    private ComboBox cboChasu;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

    public frmDELI004()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }
    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored before the combos load, so the window appears at its saved place.
        RestoreSettings();
        InitDefaults();
        LoadCombos();
    }

    private void Form_Shown(object? sender, EventArgs e) { _formShown = true; txtYY.Focus(); }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Bounds taken while minimized are not the real window position, so they are not saved.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMDELI004");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Skips resizes during construction and restore, and while minimized, so that only real
        // user bounds are saved.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    // ESC 종료 · F6 조회
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Handled here, before the focused control, so Esc and F6 work from any field.
        if (keyData == Keys.Escape) { Close(); return true; }
        if (keyData == Keys.F6) { ProSearch(); return true; }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ── 기본값 / 콤보 ──
    private void InitDefaults()
    {
        DateTime now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    /// <summary>배송부서(WJ010 C) — 차량 목록. 표시 "코드 명".</summary>
    private void LoadCombos()
    {
        _loadingCbo = true;
        cboCar.Items.Clear();
        // The blank first item stands for all cars, and CodeOf returns "" for it.
        cboCar.Items.Add("");
        try
        {
            using (SqlConnection cn = DbHelper.GetMainConnection())
            {
                const string sql =
                    "SELECT code_010, name_010 FROM WJ010 " +
                    "WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010 ASC";
                foreach ((string code, string name) in
                    cn.Query<(string code, string name)>(sql, new { S = AppGlobals.SaupCd }).AsList())
                    cboCar.Items.Add((code + " " + name).Trim());
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDELI004.LoadCombos.car", ex); }
        // Selects the blank "all" item. The event it raises is ignored because _loadingCbo is
        // still set.
        cboCar.SelectedIndex = 0;    // 전체
        // Cleared before ReloadChasu, which sets and clears the flag itself.
        _loadingCbo = false;
        ReloadChasu();
    }

    /// <summary>배송부서 변경 → 차수 목록 재조회.</summary>
    private void cboCar_SelectedIndexChanged(object? sender, EventArgs e)
        { if (_loadingCbo) return; ReloadChasu(); }

    /// <summary>
    /// Choosing a chasu runs the search at once. Only changes the user makes get here, because
    /// reloads set _loadingCbo.
    /// </summary>
    private void cboChasu_SelectedIndexChanged(object? sender, EventArgs e)
        { if (_loadingCbo) return; ProSearch(); }

    /// <summary>해당 일자 + 차량의 차수 DISTINCT 를 내림차순으로 콤보에 적재.</summary>
    private void ReloadChasu()
    {
        // Blocks cboChasu_SelectedIndexChanged while the items are rebuilt. Without it, clearing
        // the list and reselecting would each start a ProSearch.
        _loadingCbo = true;
        string keep = cboChasu.Text ?? "";
        cboChasu.Items.Clear();
        string ymd = Ymd8();
        string car = CodeOf(cboCar);
        try
        {
            using (SqlConnection cn = DbHelper.GetMainConnection())
            {
                // 차수는 출고테이블(WJ120) 기준, WJ030 JOIN 은 배송부서(car_030) 필터용
                string sql = "SELECT DISTINCT t.chasu_120 " +
                    "FROM WJ120 t INNER JOIN WJ030 c " +
                    "ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S " +
                    "WHERE t.ymd_120 = @Y ";
                // Without a car, every customer's chasu for the date is listed. @CAR is still
                // bound but unused.
                if (car.Length > 0) sql += "AND c.car_030 = @CAR ";
                sql += "ORDER BY t.chasu_120 DESC";
                foreach (int? chasu in cn.Query<int?>(sql,
                    new { S = AppGlobals.SaupCd, Y = ymd, CAR = car }).AsList())
                    cboChasu.Items.Add((chasu ?? 0).ToString());
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmDELI004.ReloadChasu", ex); }
        // The blank "all chasu" item goes last. SelectedIndex = 0 below then defaults to the
        // highest chasu, because the list is in descending order.
        cboChasu.Items.Add("");
        // Restores the previous chasu if the new date or car still has it. With DropDownList, Text
        // only takes a value already in Items, so the Contains check is needed. The combo is never
        // empty, because the blank item is always added.
        if (keep.Length > 0 && cboChasu.Items.Contains(keep)) cboChasu.Text = keep;
        else if (cboChasu.Items.Count > 0) cboChasu.SelectedIndex = 0;
        _loadingCbo = false;
    }

    // ── 달력/날짜 ──
    private void btnDtPick_Click(object? sender, EventArgs e)
    {
        SaleReportHelper.ShowDatePicker(btnDtPick, txtYY, txtMM, txtDD);
        // The date may have changed, and chasu depends on it.
        ReloadChasu();
    }

    /// <summary>날짜 TextBox Enter → 다음·콤보 이동.</summary>
    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        // Stops the Enter key from reaching the TextBox, where it would beep.
        e.SuppressKeyPress = true;
        if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
        if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
        // Chasu depends on the date, so the list is reloaded before moving on to the car combo.
        if (sender == txtDD) { ReloadChasu(); cboCar.Focus(); }
    }

    private void txt_Enter(object? sender, EventArgs e)
    {
        // Deferred until focus handling finishes, since a mouse click that gives focus would
        // otherwise undo the selection.
        if (sender is TextBox tb) BeginInvoke((Action)(() => tb.SelectAll()));
    }

    // ── 조회 : 해당 일자+배송부서 전체(거래처별) ──
    private void ProSearch()
    {
        string ymd = Ymd8();
        if (!IsYmd8(ymd))
        { MessageBox.Show("배송일자를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
        string car = CodeOf(cboCar);
        try
        {
            Cursor = Cursors.WaitCursor;
            // Layout is resumed in finally, so it is restored even when the query throws.
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            // 거래처(배송순서)별 묶음 — 거래처 행(구분선) 아래로 명세 배치
            var sql = new System.Text.StringBuilder();
            sql.Append("SELECT t.custcd_120, c.sangho_030, t.jpcd_120, j.jpnm_020, ");
            sql.Append("       j.unit_020, j.danwi_020, t.totqty_120 AS eaqty_120, t.seq_120 ");
            sql.Append("  FROM WJ120 t ");
            sql.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
            sql.Append("  INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
            sql.Append(" WHERE t.ymd_120 = @Y ");
            if (car.Length > 0) sql.Append(" AND c.car_030 = @CAR ");   // 전체=배송부서 미필터
            // A null chasu counts as 0 here, matching the "0" item that ReloadChasu lists for null
            // values. A blank combo adds no filter, so @CH is bound but unused.
            if (SS(cboChasu.Text).Length > 0) sql.Append(" AND ISNULL(t.chasu_120, 0) = @CH ");
            sql.Append(" ORDER BY c.seq_030 ASC, c.sangho_030 ASC, t.junno_120 ASC, t.seq_120 ASC");
            int rows = 0; decimal tot = 0; string? lastCust = null;
            using (SqlConnection cn = DbHelper.GetMainConnection())
            foreach (DeliverLine r in cn.Query<DeliverLine>(sql.ToString(),
                new { S = AppGlobals.SaupCd, Y = ymd, CAR = car, CH = ValI(cboChasu.Text) }).AsList())
            {
                // 거래처 바뀔 때 그룹 헤더(● 거래처명 ●) 행 삽입
                string cur = SS(r.custcd_120);
                // A header row is inserted whenever custcd changes in the sorted result. lastCust
                // == null forces a header before the first detail row.
                if (lastCust == null || lastCust != cur)
                {
                    AddCustHeader("●" + SS(r.sangho_030) + "●");
                    lastCust = cur;
                }
                // A null quantity counts as 0. FmtN then shows it as a blank cell but it still
                // adds to the row count.
                decimal q = r.eaqty_120 ?? 0m;
                dgv.Rows.Add(SS(r.jpcd_120), SS(r.jpnm_020), SS(r.unit_020),
                    FmtN(q), SS(r.danwi_020));
                // rows counts only detail lines, not customer headers. For example, 2 customers
                // with 3 lines each show "6건".
                tot += q; rows++;
            }
            lblStatus.Text = $"  조회 완료 — {rows:#,##0}건  /  배송일 {ymd}  /  수량합 {tot:#,##0}";
            if (rows == 0) MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDELI004.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }

    /// <summary>거래처 그룹 헤더 행(● 거래처명 ●) 삽입.</summary>
    private void AddCustHeader(string sangho)
    {
        // The customer name goes in the 품명 column. The other cells stay blank so exports keep five
        // columns.
        int ri = dgv.Rows.Add("", sangho, "", "", "");
        var cs = dgv.Rows[ri].DefaultCellStyle;
        cs.BackColor = Color.FromArgb(232, 240, 252);
        cs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        cs.ForeColor = Color.Black;
    }

    // ── 출력 전 데이타여부 체크 (SEP020 권한=1 이면 통과) ──
    private static bool ChkSep020(int gubun)
    {
        string sacd = AppGlobals.EmpCd.Trim().ToUpper();
        if (sacd == "QUATAFEN" || sacd == "1000") return true;
        // The column name comes only from this fixed switch, so the interpolated SQL below can
        // only name one of these six columns.
        string col = gubun switch
        {
            1 => "magam_020",
            2 => "junsave_020",
            3 => "junprt_020",
            4 => "outsave_020",
            5 => "outprt_020",
            6 => "segum_020",
            _ => "",
        };
        // An unknown gubun, a missing SEP020 row, any value other than 1, or a query failure all
        // count as no permission.
        if (col.Length == 0) return false;
        try
        {
            using SqlConnection cn = DbHelper.GetMainConnection();
            int? v = cn.ExecuteScalar<int?>(
                $"SELECT {col} FROM SEP020 WHERE sacd_020=@C", new { C = AppGlobals.EmpCd });
            return v == 1;
        }
        catch { return false; }
    }

    // ── 출고지시 : 배송부서배송장 출력 + WJ126 출력이력 ──
    private void ProPrint()
    {
        string ymd = Ymd8();
        if (!IsYmd8(ymd))
        { MessageBox.Show("배송일자를 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }
        string car = CodeOf(cboCar);
        // The row count includes customer header rows, so any non-empty search result passes.
        if (dgv.Rows.Count == 0)
        { MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", Text); return; }
        // A blank chasu parses to 0, so an "all chasu" print is checked and recorded in WJ126
        // under chasu 0. A blank car is stored as an empty buse_126.
        int chasu = ValI(cboChasu.Text);
        try
        {
            // 출력 전 데이타여부 체크 — WJ126 기준 출력건수 1 이상이면 재출력 불가
            if (!ChkSep020(5))
            {
                int cnt;
                using (SqlConnection cn = DbHelper.GetMainConnection())
                    cnt = cn.ExecuteScalar<int?>(
                        "SELECT print_126 FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B AND chasu_126=@C",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, B = car, C = chasu }) ?? 0;
                if (cnt >= 1)
                { MessageBox.Show("이미 출력한 자료입니다. 다시 출력 할 수 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            }
            // 출고지시 대상자료 — WJ120 기준으로 로드되는 그리드 전체(대상일자 + 배송부서)
            GridReportHelper.PrintGrid(this, dgv, "배송부서배송장", BuildCond());

            // WJ126 출력이력 − 출력여부=1 (행 없으면 신규 생성)
            string e = AppGlobals.EmpCd;
            using (SqlConnection cn = DbHelper.GetMainConnection())
            {
                int upd = cn.Execute(
                    "UPDATE WJ126 SET print_126=1, sys_user=@U, " +
                    " sys_update=CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20) " +
                    " WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y AND buse_126=@B AND chasu_126=@C",
                    new { SAUP = AppGlobals.SaupCd, U = e, Y = ymd, B = car, C = chasu });
                // Inserts only when no matching row was updated. custcd_126 is left blank because
                // one print covers every customer for the date, car and chasu.
                if (upd <= 0)
                    cn.Execute(
                        "INSERT INTO WJ126 " +
                        " (saup_126,ymd_126, buse_126, custcd_126, chasu_126, print_126, " +
                        "  sys_user, sys_insert, sys_update, sys_delete) " +
                        " VALUES (@SAUP,@Y, @B, '', @C, 1, @U, " +
                        "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20), " +
                        "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20), " +
                        "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20))",
                        new { SAUP = AppGlobals.SaupCd, Y = ymd, B = car, C = chasu, U = e });
                lblStatus.Text = $"  출고지시 완료 — 차수 {chasu} / 출력 1회  /  배송일 {ymd}";
            }
            // Rebuilds the chasu list after printing. The current chasu is kept if it is still
            // present.
            ReloadChasu();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDELI004.ProPrint", ex);
            MessageBox.Show("출고지시 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();

    // 출력/엑셀 — 조건은 [ 배송일 : … ] 으로 헤더 구분행
    private void btnPrint_Click(object? sender, EventArgs e)
    {
        if (MessageBox.Show("출력 하겠습니까?", Text,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProPrint();
    }

    private void btnExcel_Click(object? sender, EventArgs e)
    {
        if (dgv.Rows.Count == 0)
        { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
        GridReportHelper.ExcelExport(this, dgv, "배송부서배송장 " + Ymd8(), BuildCond());
    }

    private void btnPrintSetup_Click(object? sender, EventArgs e)
        => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object? sender, EventArgs e) => Close();

    private string BuildCond()
    {
        var parts = new List<string>();
        parts.Add($"배송일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");
        parts.Add(CodeOf(cboCar).Length > 0 ? "배송부서 : " + cboCar.Text.Trim() : "배송부서 : 전체");
        if (SS(cboChasu.Text).Length > 0) parts.Add("차수 : " + cboChasu.Text.Trim());
        return "[ " + string.Join("   ", parts) + " ]";
    }

    // ── 공통 헬퍼 ──
    private string Ymd8() => txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');

    /// <summary>콤보 "코드 명" → 코드만. 비면 빈 문자열(= 전체).</summary>
    private static string CodeOf(ComboBox cbo)
    {
        string s = (cbo.Text ?? "").Trim();
        if (s.Length == 0) return "";
        int i = s.IndexOf(' ');
        // Returns the text before the first space, e.g. "C01 1호차" → "C01". A blank item returns
        // "", which callers treat as all cars.
        return (i > 0 ? s.Substring(0, i) : s).Trim();
    }

    private static string SS(string? s) => (s ?? "").Trim();
    private static int ValI(string? s) { int v; return int.TryParse(SS(s), out v) ? v : 0; }
    /// <summary>
    /// Rejects impossible days and months as well as non-digits, because TryParseExact validates
    /// the calendar date.
    /// </summary>
    private static bool IsYmd8(string s) => DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
    /// <summary>
    /// Zero shows as blank. Otherwise there are thousands separators and up to two decimals, e.g.
    /// 1234.5 → "1,234.5" and 12 → "12".
    /// </summary>
    private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    // ── 창 위치·크기 저장 ──
    private void SaveSettings()
    {
        try
        {
            using RegistryKey? key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using RegistryKey? key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH", 980));
            int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 720));
            int l = Conversions.ToInteger(key.GetValue("FORM_LEFT", 50));
            int t = Conversions.ToInteger(key.GetValue("FORM_TOP", 50));
            // Keys missing from the registry fall back to the defaults. Size is never restored
            // below MinimumSize. If the whole key is missing, the size set in
            // InitializeComponent_Impl stays.
            SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

    private void InitializeComponent_Impl()
    {
        this.tsMain = new ToolStrip();
        this.btnSearch = new ToolStripButton();
        this.btnPrint = new ToolStripButton();
        this.btnExcel = new ToolStripButton();
        this.btnPrintSetup = new ToolStripButton();
        this.btnClose = new ToolStripButton();
        this.pnlSearch = new Panel();
        this.txtYY = new TextBox();
        this.txtMM = new TextBox();
        this.txtDD = new TextBox();
        this.btnDtPick = new Button();
        this.cboCar = new ComboBox();
        this.cboChasu = new ComboBox();
        this.dgv = new DataGridView();
        this.stBar = new StatusStrip();
        this.lblStatus = new ToolStripStatusLabel();

        // 이벤트 연결
        btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        txtYY.KeyDown += ymd_KeyDown; txtYY.Enter += txt_Enter;
        txtMM.KeyDown += ymd_KeyDown; txtMM.Enter += txt_Enter;
        txtDD.KeyDown += ymd_KeyDown; txtDD.Enter += txt_Enter;
        btnDtPick.Click += btnDtPick_Click;
        cboCar.SelectedIndexChanged += cboCar_SelectedIndexChanged;
        cboChasu.SelectedIndexChanged += cboChasu_SelectedIndexChanged;
        SuspendLayout();

        // Form
        Text = "배송부서배송장"; Tag = "FRMDELI004";
        BackColor = Color.FromArgb(240, 242, 248);
        // Scaling is off so that the fixed pixel positions in the search panel keep lining up.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(900, 640);
        KeyPreview = true; Size = new Size(980, 720);

        // ToolStrip
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "출력", Color.FromArgb(180, 90, 30));
        SetTsBtn(btnExcel, "엑셀", Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
        tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

        // pnlSearch
        pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        AddHdr(pnlSearch, "배송일", 2, 1, 152);
        StyleNum(txtYY, 2, 23, 52);
        StyleNum(txtMM, 54, 23, 36);
        StyleNum(txtDD, 90, 23, 36);
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        txtDD.TextAlign = HorizontalAlignment.Center;
        btnDtPick.SetBounds(126, 23, 28, 26);
        btnDtPick.Text = "▼"; btnDtPick.Font = new Font("굴림", 9f, FontStyle.Bold);
        btnDtPick.FlatStyle = FlatStyle.Flat;
        AddHdr(pnlSearch, "배송부서", 154, 1, 200);
        StyleCbo(cboCar, 154, 23, 200);
        AddHdr(pnlSearch, "차수", 354, 1, 70);
        StyleCbo(cboChasu, 354, 23, 70);
        pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnDtPick, cboCar, cboChasu });

        // Grid
        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        dgv.Columns.Add(NewCol("품번", 110, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 320, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 130, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("수량", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("단위", 80, ContentAlignment.MiddleCenter));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // 조회 결과는 배송순서 묶음 그대로 둠 — 그리드 헤더 정렬 차단(이탈 방지)
        foreach (DataGridViewColumn c in dgv.Columns)
        { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }

        // StatusBar
        stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // The fill grid is added first so that the status bar, toolbar and search panel claim
        // their edges before the grid takes the remaining space.
        Controls.Add(dgv); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);
        DateInputFormatter.Attach(txtYY, txtMM, txtDD);
        ResumeLayout(false); PerformLayout();
    }

    private void AddLbl(Control parent, string text, int x, int y)
    {
        var lbl = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(40, 60, 100), TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(lbl);
    }

    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var lbl = new Label
        {
            Text = text, Font = _lblFont, AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle
        };
        lbl.SetBounds(x, y, w, 22);
        parent.Controls.Add(lbl);
    }

    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 26);
        tb.Font = _tbFont;
        tb.BorderStyle = BorderStyle.FixedSingle;
        tb.BackColor = Color.White;
        tb.TextAlign = HorizontalAlignment.Left;
    }

    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 26);
        cbo.Font = _tbFont;
        // DropDownList lets the text come only from the list. CodeOf and the chasu restore rely on
        // that.
        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false; g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false; g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false; g.ReadOnly = true;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = 24;
        var hdr = g.ColumnHeadersDefaultCellStyle;
        hdr.BackColor = Color.FromArgb(51, 68, 100);
        hdr.ForeColor = Color.White;
        hdr.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
        var da = align == ContentAlignment.MiddleRight ? DataGridViewContentAlignment.MiddleRight :
                 align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter :
                 DataGridViewContentAlignment.MiddleLeft;
        col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black };
        return col;
    }

    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(108, 36);
        btn.Font = new Font("굴림", 10f, FontStyle.Bold);
        btn.ForeColor = Color.White; btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null) components.Dispose();
        }
        finally { base.Dispose(disposing); }
    }

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    // ── Dark Renderer ──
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

    /// <summary>배송 행 — WJ120(명세) × WJ020(품목) × WJ030(거래처).</summary>
    private class DeliverLine
    {
        public string? custcd_120 { get; set; }
        public string? sangho_030 { get; set; }
        public string? jpcd_120 { get; set; }
        public string? jpnm_020 { get; set; }
        public string? unit_020 { get; set; }
        public string? danwi_020 { get; set; }
        public decimal? eaqty_120 { get; set; }
        public int? seq_120 { get; set; }
    }
}
