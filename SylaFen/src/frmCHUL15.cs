/*
 * Lists the day's outgoing quantities per item by summing WJ120 rows for one date, joined to WJ020
 * for item details, and shows them in the grid with a closing total row. The search panel supplies
 * the date, optional department, delivery group and customer filters; changing either combo
 * empties the grid so stale results are not printed under new conditions. The confirm button
 * writes any missing WJ126 rows for that date's order numbers and then prints whatever the grid
 * currently holds. Print and Excel export reuse the grid together with the condition text built by
 * BuildCond. The window's position and size are kept in a per-user registry key, restored on Load
 * and written on resize and close.
 */
using System.Data;
using System.Globalization;
using System.Text;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core;
using ExcelDataReader;

namespace SylaFen;

[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public partial class frmCHUL15 : Form
{
    /// <summary>
    /// Per-user registry key that holds this form's last window bounds; SaveSettings creates it and
    /// RestoreSettings only opens it.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL15";
    /// <summary>
    /// Set once the form is first shown, so resizes caused by RestoreSettings during Load are not
    /// written back to the registry.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// True while LoadCombos refills the combos, so their SelectedIndexChanged handlers do not
    /// clear the grid during setup.
    /// </summary>
    private bool _loadingCbo;

    public frmCHUL15()
    {
        InitializeComponent();
        // Creates the controls and wires their event handlers, so it must run before the
        // form-level handlers below can touch any control.
        InitializeComponent_Impl();

        this.Load += new EventHandler(Form_Load);
        this.Shown += new EventHandler(Form_Shown);
        this.FormClosed += new FormClosedEventHandler(Form_FormClosed);
        this.Resize += new EventHandler(Form_Resize);
    }

    // =========================================================================
    // FormLoad
    // =========================================================================
    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored before the combos and date are filled; the order among the three
        // steps only matters in that each step needs the controls already built by the
        // constructor.
        RestoreSettings();
        LoadCombos();
        InitDefaults();
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        // Focus goes to the year box so typing can start at once; Enter then walks through month,
        // day and the department combo via ymd_KeyDown.
        txtYY.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // A minimized window reports off-screen bounds, so saving is skipped to keep the last
        // normal size.
        if (this.WindowState != FormWindowState.Minimized)
            SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL15");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Resizes before the form is shown come from layout and RestoreSettings, not from the
        // user.
        if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    // =========================================================================
    // ESC = 종료 / F6 = 조회
    // =========================================================================
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Handled here, before the focused control sees the key, so Escape and F6 work from any
        // field; returning true stops further processing.
        switch (keyData)
        {
            case Keys.Escape: this.Close(); return true;
            case Keys.F6: ProSearch(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // =========================================================================
    // 초기화
    // =========================================================================
    private void InitDefaults()
    {
        // The date defaults to today, split into four-digit year and two-digit month and day.
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
    }

    private void LoadCombos()
    {
        _loadingCbo = true;

        // 영업부서 (WJ010 gubun_010='P')
        cboBuse.Items.Clear();
        // The blank first entry makes CodeOf return "", so the search applies no department
        // filter.
        cboBuse.Items.Add("");
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // Each item is stored as "code name"; CodeOf later recovers the code by cutting at the
            // first space.
            foreach (var row in conn.Query<(string code_010, string name_010)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='P' AND saup_010=@S ORDER BY code_010 ASC",
                new { S = AppGlobals.SaupCd }))
                cboBuse.Items.Add((row.code_010 + " " + row.name_010).Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL15.LoadCombos", ex); }
        // Set even when the query failed, since the blank entry always exists.
        cboBuse.SelectedIndex = 0;

        // 배송부서 (WJ010 gubun_010='C')
        cboCar.Items.Clear();
        // The "all" entry sits at index 0; GetCarCd treats index 0 as no filter, because CodeOf
        // would otherwise return the entry's own text.
        cboCar.Items.Add("(전체)");
        try
        {
            using var conn = DbHelper.GetMainConnection();
            foreach (var row in conn.Query<(string code_010, string name_010)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }))
                cboCar.Items.Add((row.code_010 + " " + row.name_010).Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL15.LoadCombos.car", ex); }
        cboCar.SelectedIndex = 0;

        // Cleared only after both SelectedIndex assignments, so neither one fires a grid clear.
        _loadingCbo = false;
    }

    // ── 조건 변경 시 그리드 clear
    private void cboBuse_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // Ignores the selection changes made while LoadCombos runs.
        if (_loadingCbo) return;
        dgv.Rows.Clear();
    }

    private void cboCar_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if (_loadingCbo) return;
        dgv.Rows.Clear();
    }

    /// <summary>
    /// Returns "" for no selection or the all entry, otherwise the code part of the selected text.
    /// </summary>
    private string GetCarCd()
        => (cboCar == null || cboCar.SelectedIndex <= 0) ? "" : CodeOf(cboCar);

    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter:
                // SuppressKeyPress keeps Enter from reaching the text box as a keystroke.
                e.SuppressKeyPress = true;
                DoCustSearch();
                break;
            case Keys.F1:
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoCustSearch();
                break;
        }
    }

    // ── 이름이 바뀌면 코드도 비운다
    private void txtCustNm_TextChanged(object? sender, EventArgs e)
    {
        // Any change of the name also clears the code so a stale customer code is not used as a filter.
        txtCustCd.Text = "";
    }

    /// <summary>
    /// The button, Enter and F1 in the name box all lead to the same lookup.
    /// </summary>
    private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

    // ── 매출처 검색
    private void DoCustSearch()
    {
        string nm = (txtCustNm.Text ?? "").Trim();
        // An empty name opens no lookup; focus simply returns to the box.
        if (nm.Length == 0) { txtCustNm.Focus(); return; }   // 빈 값 → 단순 포커스
        try
        {
            var hit = CustSearchHelper.Search(nm, "매출처", "", this);
            // When the lookup returns null, the fields are left as they were and no search runs.
            if (hit == null) return;                         // 선택 없음 → 조용히 종료
            // The name must be set before the code: assigning the name fires TextChanged, which
            // empties the code box, so the reverse order would lose the code.
            txtCustNm.Text = hit.Sangho;                     // 이름/코드 채움
            txtCustCd.Text = hit.CustCd;
            ProSearch();                                     // 확인 후 조회 계속
        }
        catch (Exception ex) { ErrorLogger.Log("frmCHUL15.DoCustSearch", ex); }
    }

    private void btnCal_Click(object? sender, EventArgs e)
        => SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);

    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // Enter moves year to month to day, then leaves the day box for the department combo; a
        // sender outside this array also goes to the combo.
        var arr = new TextBox[] { txtYY, txtMM, txtDD };
        int idx = Array.IndexOf(arr, sender);
        if (idx >= 0 && idx < arr.Length - 1) { arr[idx + 1].Focus(); arr[idx + 1].SelectAll(); }
        else cboBuse.Focus();
    }

    // =========================================================================
    // ProSearch
    // =========================================================================
    public void ProSearch()
    {
        string ymd = Ymd();
        // Ymd pads month and day, so an empty year gives "00000507", which TryParseExact rejects
        // because year 0 is not a valid date.
        if (!IsYmd8(ymd)) { MessageBox.Show("조회일자를 확인하세요.", this.Text); return; }
        string buse = CodeOf(cboBuse);
        string custCd = SS(txtCustCd.Text);
        // Each empty filter below leaves out its SQL clause; the values are still passed as
        // parameters.
        string carCd = GetCarCd();

        try
        {
            this.Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            using var conn = DbHelper.GetMainConnection();

            // WJ120 을 품목별로 GROUP BY 후 j(WJ020) 조인.
            var sb = new StringBuilder();
            // Group columns must match the non-aggregated SELECT columns; adding a displayed field
            // means adding it to GROUP BY too.
            sb.Append("SELECT dbo.fnGetSearch('0000','L', j.lot_020) AS lotnm, ");
            sb.Append("       t.jpcd_120 AS jpcd_120, j.jpnm_020 AS jpnm_020, ");
            sb.Append("       j.danwi_020 AS danwi_020, j.cnt_020 AS cnt_020, ");
            sb.Append("       SUM(t.boxqty_120) AS boxqty, SUM(t.eaqty_120) AS eaqty ");
            sb.Append("  FROM WJ120 t ");
            sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
            // The WJ030 join is added only when a delivery group is chosen, limiting rows to
            // customers with that car_030 value.
            if (carCd.Length > 0)
                sb.Append("  INNER JOIN WJ030 cc ON cc.saup_030 = @S AND cc.custcd_030 = t.custcd_120 AND cc.car_030 = @CAR ");
            sb.Append(" WHERE t.ymd_120 = @ED ");
            if (buse.Length > 0) sb.Append(" AND t.buse_120 = @BUSE ");
            if (custCd.Length > 0) sb.Append(" AND t.custcd_120 = @C ");
            // Rows whose trimmed gubun_120 equals either of these two values are left out of the
            // sums.
            sb.Append("   AND RTRIM(t.gubun_120) <> '반품' ");
            sb.Append("   AND RTRIM(t.gubun_120) <> '선출' ");
            sb.Append(" GROUP BY j.lot_020, t.jpcd_120, j.jpnm_020, j.danwi_020, j.cnt_020 ");
            sb.Append(" ORDER BY j.lot_020, j.jpnm_020 ASC");

            int idx = 0;
            decimal sumBoxTot = 0, sumEaTot = 0;
            // Column aliases in the SQL match SumRow's property names, which is how Dapper fills
            // each object.
            var rows = conn.Query<SumRow>(sb.ToString(), new
            {
                S = AppGlobals.SaupCd,
                ED = ymd,
                BUSE = buse,
                C = custCd,
                CAR = carCd
            }).AsList();

            foreach (var r in rows)
            {
                idx++;
                decimal boxQty = r.boxqty ?? 0;
                decimal eaQty = r.eaqty ?? 0;
                // Values are added in grid column order: sequence, lot name, item code, item name,
                // per-box count, boxes, pieces, unit.
                dgv.Rows.Add(
                    idx.ToString(),
                    SS(r.lotnm),
                    SS(r.jpcd_120),
                    SS(r.jpnm_020),
                    FmtN(r.cnt_020 ?? 0),
                    FmtQ(boxQty),
                    FmtQ(eaQty),
                    SS(r.danwi_020)
                );
                sumBoxTot += boxQty;
                sumEaTot += eaQty;
            }

            // 합계 행
            if (idx > 0)
            {
                // The total row is counted in dgv.Rows.Count, so print and export treat a filled
                // grid as at least one item plus this row.
                int addIdx = dgv.Rows.Add("", "", "", "합계", "", FmtQ(sumBoxTot), FmtQ(sumEaTot), "");
                var ss = dgv.Rows[addIdx].DefaultCellStyle;
                ss.BackColor = Color.FromArgb(220, 226, 240);
                ss.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            }

            // idx counts item rows only; for example, 1234 items show as "1,234" in the status
            // text.
            lblStatus.Text = $"  집계 완료 — {idx:#,##0}품목  /  {ymd}  (전체차수)";
            if (idx == 0)
                MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            // On failure the grid stays cleared, and the cursor and layout are restored in
            // finally.
            ErrorLogger.Log("frmCHUL15.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { dgv.ResumeLayout(); this.Cursor = Cursors.Default; }
    }

    // =========================================================================
    // ProChaSu — WJ126 차수정리
    // =========================================================================
    private void ProChaSu()
    {
        string ymd = Ymd();
        if (!IsYmd8(ymd)) { MessageBox.Show("조회일자를 확인하세요.", this.Text); return; }

        try
        {
            this.Cursor = Cursors.WaitCursor;
            int cnt = 0;
            using (var conn = DbHelper.GetMainConnection())
            {
                // One row per distinct date, department, customer and order number in WJ120 for
                // the chosen date; DESC sorts higher order numbers first within each customer.
                var chaRows = conn.Query<ChaRow>(
                    "SELECT DISTINCT ymd_120, buse_120, custcd_120, chasu_120 " +
                    "  FROM WJ120 WHERE ymd_120 = @Y " +
                    " ORDER BY ymd_120, buse_120, custcd_120, chasu_120 DESC",
                    new { Y = ymd }).AsList();

                foreach (var row in chaRows)
                {
                    string y2 = SS(row.ymd_120);
                    string buse = SS(row.buse_120);
                    string cust = SS(row.custcd_120);
                    int chasu = row.chasu_120 ?? 0;

                    // A matching WJ126 row under either the current business code or '0000' counts
                    // as already registered.
                    int exists = conn.ExecuteScalar<int>(
                        "SELECT COUNT(*) FROM WJ126 " +
                        " WHERE saup_126 IN (@SAUP,'0000') AND ymd_126 = @Y AND buse_126 = @B " +
                        "   AND custcd_126 = @C AND chasu_126 = @CH",
                        new { SAUP = AppGlobals.SaupCd, Y = y2, B = buse, C = cust, CH = chasu });

                    if (exists <= 0)
                    {
                        // New rows start with print_126 = 0, and all three sys timestamps are the
                        // same server time written as text in style 20.
                        conn.Execute(
                            "INSERT INTO WJ126 (saup_126,ymd_126, buse_126, custcd_126, chasu_126, print_126, " +
                            " sys_user, sys_insert, sys_update, sys_delete) " +
                            "VALUES (@SAUP,@Y, @B, @C, @CH, 0, @U, " +
                            " CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20), " +
                            " CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20), " +
                            " CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20))",
                            new { SAUP = AppGlobals.SaupCd, Y = y2, B = buse, C = cust, CH = chasu, U = SS(AppGlobals.EmpCd) });
                        cnt++;
                    }
                }
                // Reports only newly inserted rows; rerunning for the same date adds none.
                lblStatus.Text = $"  차수정리 완료 — 신규 {cnt}건 등록  /  매출일 {ymd}";
            }

            // 차수정리 후 출고장 인쇄
            if (dgv.Rows.Count > 0)
                GridReportHelper.PrintGrid(this, dgv, "출고장(전체)", BuildCond());
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCHUL15.ProChaSu", ex);
            MessageBox.Show("차수정리 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { this.Cursor = Cursors.Default; }
    }

    // =========================================================================
    // 버튼
    // =========================================================================
    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();

    private void btnConfirm_Click(object? sender, EventArgs e)
    {
        // Registration and printing run only after the user answers Yes.
        if (MessageBox.Show("출고장 차수정리/인쇄 하시겠습니까?", "확인",
            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProChaSu();
    }

    private void btnPrint_Click(object? sender, EventArgs e)
    {
        // Printing needs at least one grid row; after a search that has results, the total row is
        // present too.
        if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", this.Text); return; }
        GridReportHelper.PrintGrid(this, dgv, "출고장(전체)", BuildCond());
    }

    private void btnExcel_Click(object? sender, EventArgs e)
    {
        if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", this.Text); return; }
        // The export title includes the padded yyyyMMdd date from Ymd.
        GridReportHelper.ExcelExport(this, dgv, $"출고장(전체) {Ymd()}", BuildCond());
    }

    private void btnPrintSetup_Click(object? sender, EventArgs e)
        => AppGlobals.ShowPrinterSetupDialog(this);

    private void btnClose_Click(object? sender, EventArgs e) => this.Close();

    // =========================================================================
    // 유틸
    // =========================================================================
    private string BuildCond()
    {
        // The date is shown from the raw box texts, so an unpadded month such as "5" appears as
        // typed.
        var parts = new List<string>();
        parts.Add($"매출일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");
        if (CodeOf(cboBuse).Length > 0) parts.Add("영업부서 : " + cboBuse.Text.Trim());
        // The delivery group is listed only when a real group is selected, never for the all
        // entry.
        if (GetCarCd().Length > 0) parts.Add("배송부서 : " + cboCar.Text.Trim());
        var custNm = SS(txtCustNm.Text);
        if (custNm.Length > 0) parts.Add("매출처 : " + custNm);
        // Example: "[ 매출일 : 2024-05-07   매출처 : ABC ]" when only a customer name is set.
        return "[ " + string.Join("   ", parts) + " ]";
    }

    /// <summary>
    /// Example: "2024","5","7" gives "20240507"; month and day are padded to two digits.
    /// </summary>
    private string Ymd() =>
        (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

    private static string CodeOf(ComboBox cbo)
    {
        var t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        // "A01 Sales" gives "A01"; text without a space is returned whole.
        var idx = t.IndexOf(' ');
        return (idx > 0 ? t.Substring(0, idx) : t).Trim();
    }

    private static string SS(string? s) => (s ?? "").Trim();

    /// <summary>
    /// Accepts only an exact eight-digit valid calendar date, so a day such as 20240230 is
    /// rejected.
    /// </summary>
    private static bool IsYmd8(string s) =>
        DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

    /// <summary>
    /// Zero is shown blank; 1234.5 gives "1,234.5" and 1000 gives "1,000".
    /// </summary>
    private static string FmtQ(decimal v)
        => v == 0 ? "" : v.ToString("#,##0.##");

    /// <summary>
    /// Same pattern for whole counts: 0 is blank and 24 gives "24".
    /// </summary>
    private static string FmtN(int v)
        => v == 0 ? "" : v.ToString("#,##0.##");

    // =========================================================================
    // 내부 클래스
    // =========================================================================
    private class SumRow
    {
        /// <summary>
        /// Property names equal the SQL aliases; all are nullable because the joined columns and
        /// sums may be NULL.
        /// </summary>
        public string? lotnm { get; set; }
        public string? jpcd_120 { get; set; }
        public string? jpnm_020 { get; set; }
        public string? danwi_020 { get; set; }
        public int? cnt_020 { get; set; }
        public decimal? boxqty { get; set; }
        public decimal? eaqty { get; set; }
    }

    private class ChaRow
    {
        /// <summary>
        /// Maps the DISTINCT columns read in ProChaSu by name; a NULL chasu_120 is treated as 0.
        /// </summary>
        public string? ymd_120 { get; set; }
        public string? buse_120 { get; set; }
        public string? custcd_120 { get; set; }
        public int? chasu_120 { get; set; }
    }

    // 창 위치/크기 저장·복원 (레지스트리)
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it; each value is written as a DWORD.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT",   this.Left,   RegistryValueKind.DWord);
            key.SetValue("FORM_TOP",    this.Top,    RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH",  this.Width,  RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Missing values fall back to 40, 40, 1320 and 760; width and height are raised to
            // MinimumSize. Any error, including an unconvertible value, leaves the designer size
            // unchanged.
            this.SetBounds(
                Conversions.ToInteger(key.GetValue("FORM_LEFT",   40)),
                Conversions.ToInteger(key.GetValue("FORM_TOP",    40)),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1320)), this.MinimumSize.Width),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT",  760)), this.MinimumSize.Height)
            );
        }
        catch { }
    }
}
