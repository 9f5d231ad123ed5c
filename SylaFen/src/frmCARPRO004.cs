/*
 * Sums sales rows per product over a date range, with an optional product filter, and shows each
 * product's quantities, amounts, cost, profit and profit rate in dgv, with the totals repeated in
 * the one-row dgvHap. ProSearch does the query and fill. It runs from the toolbar, from F6, or
 * after a product lookup in DoJpSearch, and print and Excel export read what is left in dgv.
 * ApplyPerm runs on Load before any search; it hides buttons and sets the flags that gate the
 * function keys. Window bounds go to the registry on resize and close and are read back on Load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen;

/// <summary>상품이익집계표(차량) — CAR120 매출을 상품별로 집계(이익=매출-원가, 이익율=이익/매출×100).
///  표 구성: 품번·품명·규격·단위 / 박스수·낱개수·총수량 / 공급가·부가세·매출 / 원가 / 이익·이익율.
///  합계 — dgv 하단 [합계] 행과 상단 dgvHap 에 표시.</summary>
public partial class frmCARPRO004 : Form
{
    private const string PROG_ID = "frmCARPRO004";
    private const string TAG_ID = "FRMCARPRO004";
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARPRO004";
    private const string RPT_TITLE = "상품이익집계표";

    private bool _formShown;
    private bool _canSearch = true, _canPrint = true, _canExcel = true;

    private readonly CarYmdBox dtpSt = new CarYmdBox("St", true);
    private readonly CarYmdBox dtpEd = new CarYmdBox("Ed", true);

    public frmCARPRO004()
    {
        InitializeComponent_Impl();
        // In dgv the 박스수, 낱개수 and 총수량 columns sit side by side (indexes 4–6), so one [수량] span
        // covers all three; there are no price columns, so no [단가] span is made.
        ApplyGridGroupHeader(dgv);
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    // ═══ 폼 동작 ═══

    private void Form_Load(object sender, EventArgs e)
    {
        ApplyPerm();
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
        // Bounds read while minimized are not the normal window position, so they are not stored.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(TAG_ID);
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // RestoreSettings calls SetBounds during Load, which raises Resize; the _formShown guard
        // keeps those early events from writing the bounds straight back.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    // ═══ 키 ═══

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            // Each handled key returns true even when its permission flag is off, so the key is
            // consumed and does not reach the focused control.
            case Keys.F6: if (_canSearch) ProSearch(); return true;
            case Keys.F9: if (_canPrint) GridReportHelper.PrintGrid(this, dgv, RPT_TITLE, BuildCond()); return true;
            case Keys.F10: if (_canExcel) GridReportHelper.ExcelExport(this, dgv, RPT_TITLE, BuildCond()); return true;
            case Keys.F12: if (_canPrint) AppGlobals.ShowPrinterSetupDialog(this); return true;
            case Keys.Escape: Close(); return true;
            default: return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    // ═══ 권한 ═══

    private void ApplyPerm()
    {
        var key = CarFormHelper.GetUseKey(PROG_ID);
        // With no use key, the three flags keep their initial true, so every function stays
        // available.
        if (string.IsNullOrEmpty(key)) return;
        // Bits 1, 5 and 6 gate search, print and Excel; the printer-setup button and F12 follow
        // the print bit.
        _canSearch = CarFormHelper.HasBit(key, 1);
        _canPrint = CarFormHelper.HasBit(key, 5);
        _canExcel = CarFormHelper.HasBit(key, 6);
        btnSearch.Visible = _canSearch;
        btnPrint.Visible = _canPrint;
        btnPrintSetup.Visible = _canPrint;
        btnExcel.Visible = _canExcel;
    }

    // ═══ 날짜 입력 ═══

    private void InitDateInputs()
    {
        dtpSt.Value = DateTime.Today;
        dtpEd.Value = DateTime.Today;
    }

    // ═══ 상품 검색 ═══

    private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter:
                e.SuppressKeyPress = true;
                // Enter and F1 both run the lookup; F1 also sets Handled so nothing else processes
                // it.
                DoJpSearch();
                break;
            case Keys.F1:
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoJpSearch();
                break;
        }
    }

    private void txtJpNm_TextChanged(object sender, EventArgs e)
    {
        // 상품명이 바뀌면 상품코드도 비움
        txtJpCd.Text = "";
    }

    private void DoJpSearch()
    {
        var key = (txtJpNm.Text ?? "").Trim();
        if (key.Length == 0)
        {
            txtJpCd.Text = "";
            if (_canSearch) ProSearch();
            return;
        }
        try
        {
            var r = JepumSearchHelper.SearchAll(key, this);
            // A null result means no product was chosen. The cursor stays in the name box.
            if (r == null)
            {
                StayHere(txtJpNm);
                return;
            }
            // Both boxes are filled from the chosen product. Setting the name fires TextChanged,
            // which blanks the code, so the code has to be assigned after the name.
            txtJpNm.Text = (r.JpNm ?? "").Trim();
            txtJpCd.Text = (r.JpCd ?? "").Trim();
            if (_canSearch) ProSearch();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCARPRO004.DoJpSearch", ex);
        }
    }

    /// <summary>검색 실패 시 커서를 그 칸에 머물게 하고 전체 선택.</summary>
    private void StayHere(TextBox tb)
    {
        // Posted with BeginInvoke so the focus and selection are applied after the current key
        // handling and the lookup dialog have finished.
        BeginInvoke(new Action(() =>
        {
            tb.Focus();
            tb.SelectAll();
        }));
    }

    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // Enter moves through the six date parts and then into the product name box; the last
        // entry is only a target, since the name box has its own KeyDown handler.
        var order = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtJpNm };
        for (int i = 0; i < order.Length - 1; i++)
        {
            if (sender == order[i])
            {
                order[i + 1].Focus();
                order[i + 1].SelectAll();
                break;
            }
        }
    }

    private void txt_Enter(object sender, EventArgs e)
    {
        // Deferred so SelectAll runs after focus handling completes. Read-only boxes such as the
        // product code are skipped.
        if (sender is TextBox tb && !tb.ReadOnly)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ═══ 조회 ═══

    private void ProSearch()
    {
        // Ensures a blank name never filters by a leftover code.
        if (txtJpNm.Text.Trim().Length == 0) txtJpCd.Text = "";
        // Month and day are padded to two digits and joined after the year. They are then
        // compared as strings with BETWEEN, so this only works if ymd_120 holds the same
        // fixed-width yyyyMMdd text.
        string ym1 = txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0');
        string ym2 = txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0');
        string jpcd = txtJpCd.Text.Trim();
        string saup = AppGlobals.CarSaupCD;
        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            dgvHap.SuspendLayout();
            dgvHap.Rows.Clear();

            // Running totals over printed rows only; rows skipped below add nothing.
            decimal sAmt = 0, sVat = 0, sHap = 0, sIb = 0, sPf = 0;
            int printedRows = 0;

            var sb = new System.Text.StringBuilder();
            sb.Append("SELECT t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, ");
            sb.Append("       SUM(t.totqty_120) AS totqty, SUM(t.amt_120) AS amt, SUM(t.vat_120) AS vat, ");
            sb.Append("       SUM(t.hap_120) AS hap, SUM(t.ibhap_120) AS ibhap ");
            // The inner joins keep only sales rows whose product exists in WJ020 and whose
            // customer exists in CAR030 for the same business code.
            sb.Append("  FROM CAR120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
            sb.Append("  INNER JOIN CAR030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
            sb.Append(" WHERE t.saup_120 = @S AND t.ymd_120 BETWEEN @ST AND @ED ");
            // The product filter is added only when a code is set; JP is still passed and is
            // unused otherwise.
            if (jpcd.Length > 0) sb.Append(" AND t.jpcd_120 = @JP ");
            sb.Append(" GROUP BY t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020 ORDER BY j.jpnm_020");

            List<ProductRow> rows;
            // Dapper maps columns to ProductRow by alias name, so the aliases must match its
            // property names.
            using (var conn = DbHelper.GetMainConnection())
                rows = conn.Query<ProductRow>(sb.ToString(),
                    new { S = saup, ST = ym1, ED = ym2, JP = jpcd }, commandTimeout: 300).AsList();

            foreach (var r in rows)
            {
                decimal amt = r.amt ?? 0, vat = r.vat ?? 0, hap = r.hap ?? 0;
                // Products whose supply, VAT and sales totals are all zero are left out. A row
                // with only cost or quantity is dropped too.
                if (amt == 0 && vat == 0 && hap == 0) continue;
                decimal ibhap = r.ibhap ?? 0;
                decimal profit = hap - ibhap;
                decimal qty = r.totqty ?? 0, cnt = r.cnt ?? 0;
                string bQty, pQty;
                // With a per-box count of 1 or less, everything is shown as single pieces and the
                // box column stays blank.
                if (cnt <= 1) { bQty = ""; pQty = Fmt(qty); }
                else
                {
                    // Whole boxes and leftover pieces, e.g. qty 25 with cnt 12 gives 2 boxes and 1
                    // piece. Truncate goes toward zero, so -25 gives -2 boxes and -1 piece.
                    decimal b = decimal.Truncate(qty / cnt);
                    bQty = Fmt(b); pQty = Fmt(qty - b * cnt);
                }

                dgv.Rows.Add(
                    (r.jpcd ?? "").Trim(),
                    (r.jpnm ?? "").Trim(),
                    (r.unit ?? "").Trim(),
                    (r.danwi ?? "").Trim(),
                    bQty,
                    pQty,
                    Fmt(qty),
                    Fmt(amt),
                    Fmt(vat),
                    Fmt(hap),
                    Fmt(ibhap),
                    Fmt(profit),
                    FmtRate(profit, hap));
                printedRows++;
                sAmt += amt; sVat += vat; sHap += hap; sIb += ibhap; sPf += profit;
            }
            // dgv 하단 합계행. 이익율=Σ이익/Σ매출
            if (printedRows > 0)
            {
                // The total row's rate comes from the summed profit and sales, not from averaging
                // the row rates.
                int ix = dgv.Rows.Add("", "[합계]", "", "", "", "", "",
                    Fmt(sAmt), Fmt(sVat), Fmt(sHap), Fmt(sIb), Fmt(sPf), FmtRate(sPf, sHap));
                var cs = dgv.Rows[ix].DefaultCellStyle;
                cs.BackColor = Color.FromArgb(255, 245, 220);
                cs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                cs.ForeColor = Color.Black;
            }
            // 상단 합계 그리드(1행)
            dgvHap.Rows.Add(Fmt(sAmt), Fmt(sVat), Fmt(sHap), Fmt(sIb), Fmt(sPf), FmtRate(sPf, sHap));
            dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
            // dgvHap was cleared above, so the row just added is index 0.
            var hs = dgvHap.Rows[0].DefaultCellStyle;
            hs.BackColor = Color.FromArgb(255, 245, 220);
            hs.Font = new Font("굴림", 10, FontStyle.Bold);
            hs.ForeColor = Color.Black;
            lblStatus.Text = $"  조회 완료 — 전체자료수:{printedRows:#,##0}건   /   매출일 {ym1}~{ym2}";
            if (printedRows == 0) System.Windows.Forms.MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCARPRO004.ProSearch", ex);
            System.Windows.Forms.MessageBox.Show("조회 오류: " + ex.Message, this.Text);
        }
        finally
        {
            dgv.ResumeLayout();
            dgvHap.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// "#,##0.##" groups thousands and keeps at most two decimals, e.g. 1234.5 gives "1,234.5" and
    /// 1000 gives "1,000".
    /// </summary>
    private static string Fmt(decimal? v) => (v ?? 0).ToString("#,##0.##");
    private static string Fmt(decimal v) => v.ToString("#,##0.##");
    /// <summary>이익율 — 백분율, 소수 2자리 이하 버림(반올림 없음), '0.##' 형식. 기준이 0이면 '0.00'.</summary>
    private static string FmtRate(decimal profit, decimal @base)
    {
        // Avoids dividing by zero, e.g. a product whose sales total is 0 but whose cost is not.
        if (@base == 0) return "0.00";
        // Divides as decimal, then multiplies by 10000, truncates toward zero and divides by 100,
        // so the rate is cut to two decimals without rounding. For example, profit 1 on sales 3
        // gives 33.3333… then 3333 and finally 33.33. A negative profit truncates toward zero, so
        // -33.339 becomes -33.33.
        decimal v = decimal.Truncate(profit / @base * 100m * 100m) / 100m;
        // "0.##" drops trailing zeros, so 33.30 prints as "33.3" and 25 as "25", while the
        // zero-base case returns the literal "0.00".
        return v.ToString("0.##");
    }

    // ═══ 공통 ═══

    private string BuildCond()
    {
        // Uses the raw box text without padding, so the printed condition shows the dates exactly
        // as typed.
        string c = $"{txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text}";
        string d = $"{txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
        string cond = "매출일 : " + c + " ~ " + d;

        string jp = (txtJpNm.Text ?? "").Trim();
        if (jp.Length > 0) cond += "    상품 : " + jp;

        return cond;
    }

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, RPT_TITLE, BuildCond());
    private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, RPT_TITLE, BuildCond());
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    // ═══ 레지스트리 ═══

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens the key, creating it if needed; any registry error is swallowed
            // so saving never interrupts resizing or closing.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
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
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            // Missing values fall back to 60, 60, 1400 and 820, and width and height are raised to
            // at least MinimumSize. A value that cannot be converted throws, and the catch leaves
            // the designer bounds in place.
            SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)),
                      Conversions.ToInteger(key.GetValue("FORM_TOP", 60)),
                      Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1400)), MinimumSize.Width),
                      Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 820)), MinimumSize.Height));
        }
        catch { }
    }

    // ═══ 조회 행 ═══

    private class ProductRow
    {
        public string jpcd { get; set; }
        public string jpnm { get; set; }
        public string unit { get; set; }
        public string danwi { get; set; }
        /// <summary>
        /// Nullable because the source columns or their SUMs can be NULL; callers treat null as 0.
        /// </summary>
        public decimal? cnt { get; set; }
        public decimal? totqty { get; set; }
        public decimal? amt { get; set; }
        public decimal? vat { get; set; }
        public decimal? hap { get; set; }
        public decimal? ibhap { get; set; }
    }

    // ═══ 스타일 ═══

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// All four colours are the same, so the toolbar draws as one flat dark band with no
        /// gradient or visible border.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
