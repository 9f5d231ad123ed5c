/*
 * Shows a per-team sales summary for a date range. The two grids, the toolbar and the date boxes
 * are built in the designer part, and this part wires the form events. ProSearch checks the dates
 * and runs one SQL query from BuildDetailSql. It fills the detail grid with one row per team and
 * puts a single total row in dgvHap. The print and Excel actions only read what is already in the
 * detail grid. Window position and size are saved to the current user's registry and restored on
 * load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using System.Drawing.Printing;
using SylaFen;

namespace SylaFen;

/// <summary>
/// 팀매출집계 — DELPHI frmTEAM01과 동일
/// dgvHap(합계) + dgv(팀별 상세)
/// </summary>
[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public partial class frmTEAM01 : Form
{
    public frmTEAM01()
    {
        // InitializeComponent is empty, so InitializeComponent_Impl builds every control; both
        // must run before the Load handler, which reads the text boxes.
        InitializeComponent();
        InitializeComponent_Impl();
        this.Load         += Form_Load;
        this.Shown        += Form_Shown;
        this.FormClosed   += Form_FormClosed;
        this.Resize       += Form_Resize;
    }

    /// <summary>
    /// Key under HKEY_CURRENT_USER, so each Windows user keeps their own window bounds for this
    /// form.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmTEAM01";
    /// <summary>
    /// Becomes true only in Shown. Until then Form_Resize does not save, so the layout and the
    /// SetBounds call in RestoreSettings do not write bounds back to the registry.
    /// </summary>
    private bool _formShown = false;

    // ════════════════════════════════════════════════════════════
    //  폼 이벤트 / 키보드
    // ════════════════════════════════════════════════════════════

    private void Form_Load(object sender, EventArgs e)
    {
        // Bounds are restored before the dates are filled; both run before the form is first
        // shown.
        RestoreSettings();
        InitDateInputs();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtStYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A minimized window reports placeholder bounds, so saving them would restore a tiny or
        // off-screen form next time.
        if (this.WindowState != FormWindowState.Minimized)
            SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab("FRMTEAM01");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // The same minimized guard as on close, plus the _formShown gate that skips resizes raised
        // during startup.
        if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // These keys are handled here whichever control has focus, and returning true stops the
        // focused control from also seeing them; any other key goes to the base class.
        switch (keyData)
        {
            case Keys.F6:  ProSearch();    return true;
            case Keys.F9:  DoPrint();      return true;
            case Keys.F10: DoExcel();      return true;
            case Keys.Escape: Close();     return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ════════════════════════════════════════════════════════════
    //  초기화
    // ════════════════════════════════════════════════════════════

    private void InitDateInputs()
    {
        // Start and end dates both default to today, so the first search covers a single day.
        var now = DateTime.Now;
        txtStYY.Text = now.ToString("yyyy");
        txtStMM.Text = now.ToString("MM");
        txtStDD.Text = now.ToString("dd");
        txtEdYY.Text = now.ToString("yyyy");
        txtEdMM.Text = now.ToString("MM");
        txtEdDD.Text = now.ToString("dd");
    }

    // ════════════════════════════════════════════════════════════
    //  조회 — DELPHI ProSearch()
    //  SQL 단일 쿼리로 처리 (Join + Group by)
    // ════════════════════════════════════════════════════════════

    private void ProSearch()
    {
        // The month-opening date is built as year plus month plus "00". For a start of 2024/03/15
        // it is "20240300", which comes before every day of March in yyyyMMdd order, so it marks
        // the start of the start month.
        string stdt  = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + "00").PadLeft(8, '0');
        string tarbe = StYmd();   // 매출일 시작
        string taree = EdYmd();   // 매출일 끝

        // Only the two full dates are checked: IsYmd8 rejects forms such as 20240230. The
        // month-opening value is not checked separately.
        if (!IsYmd8(tarbe) || !IsYmd8(taree))
        {
            MessageBox.Show("조회일자를 확인하세요.", this.Text);
            return;
        }

        try
        {
            // Both grids are cleared before the query, so a failed search leaves them empty
            // instead of showing the previous results.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            dgvHap.SuspendLayout();
            dgvHap.Rows.Clear();

            // Grand totals are summed in C# from the rows actually shown, not by a separate query.
            decimal gJun = 0, gSale = 0, gBp = 0, gSun = 0, gKum = 0, gHalin = 0, gHun = 0;
            int     cnt  = 0;

            // ──────────────────────────────────
            // TEAM 기본테이블(WJ010) + WJ320 + WJ030 집계
            // ──────────────────────────────────
            string sql = BuildDetailSql();

            using var cnn = DbHelper.GetMainConnection();
            // Dapper fills TeamRow by column alias (buse, busenm, jun and so on), so the SQL
            // aliases and the property names must stay in step.
            var rows = cnn.Query<TeamRow>(sql, new { GI = stdt, ST = tarbe, ED = taree }).AsList();

            foreach (var r in rows)
            {
                // SUM may return NULL, so every amount falls back to 0 before it is compared or
                // added.
                decimal jun   = r.jun    ?? 0;
                decimal sale  = r.sale   ?? 0;
                decimal bp    = r.bpsale ?? 0;
                decimal sun   = r.sunsale ?? 0;
                decimal kum   = r.ibgum  ?? 0;
                decimal halin = r.halin  ?? 0;
                decimal hun   = r.hun    ?? 0;

                // A team is skipped when every amount is zero; the net figure is not tested
                // because it is sale plus returns and so is already zero. Skipped rows add nothing
                // to the totals.
                if (jun == 0 && sale == 0 && bp == 0 && kum == 0 && halin == 0 && hun == 0)
                    continue;

                dgv.Rows.Add(
                    (r.buse    ?? "").Trim(),
                    (r.busenm  ?? "").Trim(),
                    FmtN(jun),
                    FmtN(sale),
                    FmtN(bp),
                    FmtN(sun),
                    FmtN(kum),
                    FmtN(halin),
                    FmtN(hun)
                );

                gJun   += jun;
                gSale  += sale;
                gBp    += bp;
                gSun   += sun;
                gKum   += kum;
                gHalin += halin;
                gHun   += hun;
                cnt++;
            }

            // 합계 행 — DELPHI: 구분·전미수·매출·반품·순매출·수금·할인·현미수
            // DGV 순서: 구분(표시라벨)·전미수(jun)·매출(sale)·반품(bpsale/반품값)·순매출(sunsale)·수금(ibgum)·할인(halin)·현미수(hun)
            AddHapRow("합계", gJun, gSale, gBp, gSun, gKum, gHalin, gHun,
                      Color.FromArgb(255, 245, 220));

            // The status bar counts only the teams shown, not every team the query returned.
            lblStatus.Text = $"  조회 완료 — 팀 {cnt:#,##0}개  /  {tarbe}~{taree}";
            MessageBox.Show("조회 되었습니다.", this.Text);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmTEAM01.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, this.Text);
        }
        finally
        {
            // Runs on success and on error alike, so the grids redraw and the wait cursor always
            // clears.
            dgv.ResumeLayout();
            dgvHap.ResumeLayout();
            this.Cursor = Cursors.Default;
        }
    }

    private string BuildDetailSql()
    {
        // TEAM 기본테이블(WJ010) + 매출집계(WJ320) + 거래처테이블(WJ030)
        // GROUP BY: TEAM(WJ010)의 코드(code_010), 이름(name_010)
        var sb = new StringBuilder();
        sb.Append("SELECT t.code_010 AS buse, t.name_010 AS busenm, ");
        sb.Append("  SUM(x.jun) AS jun, SUM(x.sale) AS sale, SUM(x.bpsale) AS bpsale, ");
        // Net sales are sales plus the return column. Current balance is opening plus sales plus
        // returns, minus collections and discounts. With jun 100, sale 50, bpsale -10, ibgum 30
        // and halin 5, sunsale is 40 and hun is 105.
        sb.Append("  SUM(x.sale + x.bpsale) AS sunsale, ");
        sb.Append("  SUM(x.ibgum) AS ibgum, SUM(x.halin) AS halin, ");
        sb.Append("  SUM(x.jun + x.sale + x.bpsale - x.ibgum - x.halin) AS hun ");
        sb.Append("FROM WJ010 t ");
        sb.Append("INNER JOIN ( ");
        sb.Append("    SELECT c.buse_030 AS buse, ");
        // The opening balance sums each day's outstanding amount from the start of the month up to
        // the day before @ST. With GI 20240300 and ST 20240315, days 01 to 14 count.
        sb.Append("      SUM(CASE WHEN a.ymd_320 >= @GI AND a.ymd_320 < @ST ");
        sb.Append("               THEN (a.slhap_320 + a.slbphap_320 - a.slcash_320 - a.slcard_320 - a.slbank_320 - a.slbill_320 - a.slhalin_320) ");
        sb.Append("               ELSE 0 END) AS jun, ");
        // Sales, returns, collections and discounts are counted only from @ST to @ED inclusive.
        sb.Append("      SUM(CASE WHEN a.ymd_320 >= @ST AND a.ymd_320 <= @ED THEN a.slhap_320   ELSE 0 END) AS sale, ");
        sb.Append("      SUM(CASE WHEN a.ymd_320 >= @ST AND a.ymd_320 <= @ED THEN a.slbphap_320 ELSE 0 END) AS bpsale, ");
        sb.Append("      SUM(CASE WHEN a.ymd_320 >= @ST AND a.ymd_320 <= @ED ");
        sb.Append("               THEN (a.slcash_320 + a.slcard_320 + a.slbank_320 + a.slbill_320) ELSE 0 END) AS ibgum, ");
        sb.Append("      SUM(CASE WHEN a.ymd_320 >= @ST AND a.ymd_320 <= @ED THEN a.slhalin_320 ELSE 0 END) AS halin ");
        sb.Append("    FROM WJ320 a INNER JOIN WJ030 c ON a.custcd_320 = c.custcd_030 ");
        sb.Append("    WHERE c.custgb_030 IN ('매출처','매출입') ");
        sb.Append("      AND a.ymd_320 >= @GI AND a.ymd_320 <= @ED ");
        sb.Append("    GROUP BY c.buse_030 ");
        sb.Append(") x ON x.buse = t.code_010 ");
        sb.Append("WHERE t.gubun_010 = 'N' ");
        sb.Append("GROUP BY t.code_010, t.name_010 ");
        sb.Append("ORDER BY t.code_010 ASC");
        return sb.ToString();
    }

    /// <summary>합계 DGV 행 추가 — 구분·전미수·매출·반품·순매출·수금·할인·현미수</summary>
    private void AddHapRow(string label,
        decimal jun, decimal sale, decimal bp, decimal sun, decimal kum, decimal halin, decimal hun,
        Color bg)
    {
        // Rows.Add returns the new row's index, which is used to give this row its own style
        // without touching the grid defaults.
        int idx = dgvHap.Rows.Add(label, FmtN(jun), FmtN(sale), FmtN(bp), FmtN(sun), FmtN(kum), FmtN(halin), FmtN(hun));
        var st = dgvHap.Rows[idx].DefaultCellStyle;
        st.BackColor = bg;
        st.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
        st.ForeColor = Color.Black;
    }

    // ════════════════════════════════════════════════════════════
    //  버튼 이벤트
    // ════════════════════════════════════════════════════════════

    private void btnStPick_Click(object? sender, EventArgs e)
        => SaleReportHelper.ShowDatePicker(btnStPick, txtStYY, txtStMM, txtStDD);

    /// <summary>
    /// The picker writes the chosen date into the three end-date boxes.
    /// </summary>
    private void btnEdPick_Click(object? sender, EventArgs e)
        => SaleReportHelper.ShowDatePicker(btnEdPick, txtEdYY, txtEdMM, txtEdDD);

    /// <summary>
    /// Button clicks and the shortcut keys call the same methods, so both paths behave the same.
    /// </summary>
    private void btnSearch_Click(object? sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object? sender, EventArgs e)  => DoPrint();
    private void btnExcel_Click(object? sender, EventArgs e)  => DoExcel();

    private void btnPrintSetup_Click(object? sender, EventArgs e)
        => AppGlobals.ShowPrinterSetupDialog(this);

    private void btnClose_Click(object? sender, EventArgs e) => Close();

    /// <summary>
    /// The empty check looks at the detail grid only; the total row in dgvHap is not printed.
    /// </summary>
    private void DoPrint()
    {
        if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", this.Text); return; }
        GridReportHelper.PrintGrid(this, dgv, "팀매출집계", BuildCondStr());
    }

    private void DoExcel()
    {
        if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", this.Text); return; }
        // The date range is passed as part of the title and also as the condition text.
        GridReportHelper.ExcelExport(this, dgv, "팀매출집계 " + StYmd() + "~" + EdYmd(), BuildCondStr());
    }

    /// <summary>
    /// Enter moves focus through the six date boxes in order, selecting the text of the next one.
    /// Enter on the last box runs the search. SuppressKeyPress stops the key from reaching the text
    /// box itself.
    /// </summary>
    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        var chain = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
        for (int i = 0; i <= chain.Length - 1; i++)
        {
            if (ReferenceEquals(sender, chain[i]))
            {
                if (i + 1 < chain.Length) { chain[i + 1].Focus(); chain[i + 1].SelectAll(); }
                else ProSearch();
                return;
            }
        }
    }

    /// <summary>
    /// SelectAll is posted with BeginInvoke so it runs after focus handling finishes; otherwise a
    /// mouse click's caret placement would undo the selection.
    /// </summary>
    private void txt_Enter(object? sender, EventArgs e)
    {
        if (sender is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ════════════════════════════════════════════════════════════
    //  헬퍼
    // ════════════════════════════════════════════════════════════

    private string StYmd() => txtStYY.Text.Trim().PadLeft(4, '0') + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0');
    /// <summary>
    /// Each part is padded before joining, so "2024", "3", "5" becomes "20240305"; non-numeric text
    /// passes through and is caught later by IsYmd8.
    /// </summary>
    private string EdYmd() => txtEdYY.Text.Trim().PadLeft(4, '0') + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0');

    /// <summary>
    /// Only the date range is added at present, so the join returns that one part unchanged.
    /// </summary>
    private string BuildCondStr()
    {
        var parts = new List<string>();
        parts.Add("매출일 : " + StYmd() + " ~ " + EdYmd());
        return string.Join("    ", parts);
    }

    /// <summary>
    /// The invariant culture and exact format mean only eight digits forming a real calendar date
    /// pass.
    /// </summary>
    private static bool IsYmd8(string s) =>
        DateTime.TryParseExact(s, "yyyyMMdd",
            System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out _);

    /// <summary>
    /// Zero shows as a blank cell. Other values get thousands separators and up to two decimals, so
    /// 1234.5 becomes "1,234.5".
    /// </summary>
    private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    // ════════════════════════════════════════════════════════════
    //  레지스트리
    // ════════════════════════════════════════════════════════════

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it if missing. Any registry error is
            // swallowed, so losing the saved bounds never interrupts the user.
            using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (rk == null) return;
            rk.SetValue("FORM_LEFT",   this.Left,   RegistryValueKind.DWord);
            rk.SetValue("FORM_TOP",    this.Top,    RegistryValueKind.DWord);
            rk.SetValue("FORM_WIDTH",  this.Width,  RegistryValueKind.DWord);
            rk.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            // If the key is missing, the designer size is kept.
            using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (rk == null) return;
            // Missing values fall back to 1300×800 at 40,40.
            int w = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_WIDTH",  1300));
            int h = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 800));
            int l = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_LEFT",   40));
            int t = Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(rk.GetValue("FORM_TOP",    40));
            // Width and height are raised to at least MinimumSize; left and top are used as
            // stored.
            this.SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

    // ════════════════════════════════════════════════════════════
    //  내부 데이터 클래스
    // ════════════════════════════════════════════════════════════

    private class TeamRow
    {
        /// <summary>
        /// Property names match the SQL aliases; the amounts are nullable because an aggregate can
        /// come back NULL.
        /// </summary>
        public string?  buse    { get; set; }
        public string?  busenm  { get; set; }
        public decimal? jun     { get; set; }
        public decimal? sale    { get; set; }
        public decimal? bpsale  { get; set; }
        public decimal? sunsale { get; set; }
        public decimal? ibgum   { get; set; }
        public decimal? halin   { get; set; }
        public decimal? hun     { get; set; }
    }
}
