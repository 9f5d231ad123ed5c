/*
 * Shows a sales ledger for a chosen date range. ProSearch reads CAR120 lines joined to the item
 * and customer tables, then writes them into the grid. It adds a subtotal row after each customer
 * within a day, a day-total row after each date and one grand-total row at the end. The query can
 * be narrowed by a VAT type from the combo and by a customer code that only a successful customer
 * search fills in. Print and Excel export pass the filled grid, a period text and a filter text to
 * GridReportHelper, so they reflect whatever the last search left in the grid. On load the form
 * hides toolbar buttons by permission bits, restores its bounds from the current user's registry
 * and sets the dates to the current month so far; after it is shown, each resize and the close
 * save the bounds back.
 */
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SylaFen.Core.Models;

namespace SylaFen {
public class frmCARSALE005 : Form
{
    // ── 도구 모음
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
    private TextBox txtEdYY;
    private TextBox txtEdMM;
    private TextBox txtEdDD;
    private Button btnStPick;
    private Button btnEdPick;
    private ComboBox cboVatGb;
    private TextBox txtCustNm;
    private TextBox txtCustCd;
    private Button btnPickCust;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    // 폼 ProgID
    private const string PermProgId = "frmCARSALE005";
    /// <summary>
    /// Stays false until the form is first shown, so a Resize raised by the SetBounds call in
    /// RestoreSettings during Load does not write settings back.
    /// </summary>
    private bool _formShown;
    /// <summary>
    /// Summary panel in the search bar; each search clears it, feeds it the group, VAT type and
    /// total of every detail row, then shows it.
    /// </summary>
    private SaleSumPanel _sum;

    /// <summary>
    /// Registry path under HKEY_CURRENT_USER, built from the runtime type name, so each form class
    /// keeps its own stored bounds.
    /// </summary>
    private string REG_ROOT => "SOFTWARE\\QUATAFEN\\SETTINGS\\" + GetType().Name;

    public frmCARSALE005()
    {
        InitializeComponent_Impl();
        this.Load += Form_Load;
        this.Shown += Form_Shown;
        this.FormClosed += Form_FormClosed;
        this.Resize += Form_Resize;
    }

    private void Form_Load(object sender, EventArgs e)
    {
        // Permissions are applied first, so hidden buttons are already hidden when the form
        // appears. The dates are set last and are not read from the registry, so every opening
        // starts with the current month.
        ApplyPerm();
        RestoreSettings();
        LoadCombos();
        InitDateInputs();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtCustNm.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // Bounds are not saved while minimized, so a minimized window's position and size are
        // never stored as the ones to restore.
        if (this.WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Resize also fires during construction and restore; the flag keeps those from saving, and
        // minimized sizes are skipped as on close.
        if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    // ══════════════════════════════════════════════════════════
    // 초기화
    // ══════════════════════════════════════════════════════════
    private void ApplyPerm()
    {
        string useKey = CarFormHelper.GetUseKey(PermProgId);
        // An empty use key leaves every toolbar button visible as built. Otherwise bit 1 gates
        // search, bit 5 gates both print and print setup, and bit 6 gates Excel.
        if (string.IsNullOrEmpty(useKey)) return;
        btnSearch.Visible     = CarFormHelper.HasBit(useKey, 1);
        btnPrint.Visible      = CarFormHelper.HasBit(useKey, 5);
        btnPrintSetup.Visible = CarFormHelper.HasBit(useKey, 5);
        btnExcel.Visible      = CarFormHelper.HasBit(useKey, 6);
    }

    // ══════════════════════════════════════════════════════════
    // 단축키
    // ══════════════════════════════════════════════════════════
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Each shortcut tests Available, which turns false once ApplyPerm hides the button, so a
        // hidden command's key does nothing. The key is still reported as handled and does not
        // reach the focused control.
        switch (keyData) {
            case Keys.F6:  if (btnSearch.Available) ProSearch();  return true;
            case Keys.F9:  if (btnPrint.Available) GridReportHelper.PrintSale005Report(this, dgv, null, "일자별매출원장", BuildPeriodStr(), BuildCustDisplay(), false);  return true;
            case Keys.F10: if (btnExcel.Available) GridReportHelper.ExcelExportSale005(this, dgv, null, "일자별매출원장", BuildPeriodStr(), BuildCustDisplay(), false);  return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ══════════════════════════════════════════════════════════
    // 날짜 초기화
    // ══════════════════════════════════════════════════════════
    private void InitDateInputs()
    {
        DateTime now   = DateTime.Now;
        // Start is the first of the current month and end is today: on day 17 the boxes read 01
        // and 17 of this month and year.
        DateTime first = new DateTime(now.Year, now.Month, 1);
        txtStYY.Text = first.ToString("yyyy");
        txtStMM.Text = first.ToString("MM");
        txtStDD.Text = "01";
        txtEdYY.Text = now.ToString("yyyy");
        txtEdMM.Text = now.ToString("MM");
        txtEdDD.Text = now.ToString("dd");
    }

    // ══════════════════════════════════════════════════════════
    // 콤보 로드
    // ══════════════════════════════════════════════════════════
    private void LoadCombos()
    {
        cboVatGb.Items.Clear();
        // The blank first item means no VAT filter: ProSearch passes the trimmed text, and
        // LoadSales adds the vatgb_120 condition only for a non-empty value.
        cboVatGb.Items.AddRange(new object[] { "", "과세", "면세" });
        cboVatGb.SelectedIndex = 0;
    }

    // ══════════════════════════════════════════════════════════
    // 매출처 검색
    // ══════════════════════════════════════════════════════════
    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode) {
            case Keys.Return:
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

    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // Any change of the name also clears the code, so the next search has no customer filter
        // until a customer is picked.
        txtCustCd.Text = "";
    }

    private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

    /// <summary>
    /// An empty name box just gets focus back. A count of zero reports no match in the status bar.
    /// Otherwise CarCustSearchHelper.SearchSales returns the picked customer, or null when nothing
    /// is picked.
    /// </summary>
    private void DoCustSearch()
    {
        string kw = (txtCustNm.Text ?? "").Trim();
        if (kw.Length == 0) { txtCustNm.Focus(); return; }
        try {
            // The count check keeps the search helper from opening when nothing can match; a
            // failed count reports 1, so the helper is still tried.
            if (CarCustCount(kw) == 0) {
                lblStatus.Text = "  일치하는 매출처가 없습니다.";
                txtCustNm.Focus(); txtCustNm.SelectAll(); return;
            }
            var r = CarCustSearchHelper.SearchSales(kw, true);
            if (r == null) { txtCustNm.Focus(); txtCustNm.SelectAll(); return; }
            // The name is written before the code because setting the name raises TextChanged,
            // which clears the code box. The reverse order would leave the code empty and drop the
            // customer filter.
            txtCustNm.Text = (r.Name ?? "").Trim();
            txtCustCd.Text = (r.Code ?? "").Trim();
            // Focus moves to the code box, where Enter starts the search through ymd_KeyDown.
            txtCustCd.Focus(); txtCustCd.SelectAll();
        } catch (Exception ex) { ErrorLogger.Log("frmCARSALE005.DoCustSearch", ex); }
    }

    /// <summary>
    /// Counts customers of the current business in group 매출처 or 매출입 whose code equals the keyword
    /// or whose trimmed trade name starts with it. LIKE wildcards typed into the keyword, such as %
    /// or _, keep their wildcard meaning.
    /// </summary>
    private static int CarCustCount(string kw)
    {
        if (string.IsNullOrWhiteSpace(kw)) return 0;
        try {
            using var conn = DbHelper.GetMainConnection();
            return conn.ExecuteScalar<int>(
                "SELECT COUNT(*) FROM CAR030 WHERE saup_030 = @S" +
                "  AND custgb_030 IN ('매출처','매출입')" +
                "  AND (custcd_030 = @K OR RTRIM(sangho_030) LIKE @KL)",
                new { S = AppGlobals.CarSaupCD, K = kw, KL = kw + "%" });
        } catch { return 1; }
    }

    // ══════════════════════════════════════════════════════════
    // CAR120 INNER JOIN WJ020 (품목) INNER JOIN CAR030 (매출처)  — 일자·매출처·순번 순
    // ══════════════════════════════════════════════════════════
    private static List<SalesRow> LoadSales(
        string saup, string stYmd, string edYmd, string vatgb, string custCd)
    {
        // The ORDER BY (date, trade name, slip number, line number) is what ProSearch's break
        // logic relies on: rows of one date are together, and within a date one customer's rows
        // are together. The INNER JOINs leave out sales lines whose item or customer row is
        // missing.
        var sb = new StringBuilder();
        sb.Append("SELECT t.ymd_120 AS ymd, t.custcd_120, c.sangho_030, ");
        sb.Append("       t.junno_120, t.seq_120, t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, ");
        sb.Append("       t.boxqty_120, t.eaqty_120, t.totqty_120, t.slboxga_120, t.sleaga_120, ");
        sb.Append("       t.amt_120, t.vat_120, t.hap_120, t.gubun_120, t.vatgb_120, t.memo_120 ");
        sb.Append("  FROM CAR120 t ");
        sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
        sb.Append("  INNER JOIN CAR030 c ON c.saup_030 = @S AND c.custcd_030 = t.custcd_120 ");
        sb.Append(" WHERE t.saup_120 = @S ");
        // Both bounds are yyyyMMdd strings and BETWEEN includes them, so the end day itself is
        // part of the range.
        sb.Append("   AND t.ymd_120 BETWEEN @ST AND @ED ");
        // The VAT and customer conditions are appended only for non-empty values, while the
        // parameter object carries both values either way.
        if (!string.IsNullOrEmpty(vatgb))  sb.Append(" AND t.vatgb_120 = @VG ");
        if (!string.IsNullOrEmpty(custCd)) sb.Append(" AND t.custcd_120 = @C ");
        sb.Append(" ORDER BY t.ymd_120, c.sangho_030, t.junno_120, t.seq_120 ASC");

        using var conn = DbHelper.GetMainConnection();
        // Dapper maps result columns onto SalesRow by name, which is why ymd_120 is aliased to ymd
        // in the select list.
        return conn.Query<SalesRow>(sb.ToString(),
            new { S = saup, ST = stYmd, ED = edYmd, VG = vatgb, C = custCd })
            .AsList();
    }

    // ══════════════════════════════════════════════════════════
    // 조회 실행 — 소계/일계 행
    // ══════════════════════════════════════════════════════════
    private void ProSearch()
    {
        // Month and day are padded to two digits before joining, so "2024", "3", "5" gives
        // "20240305". The query compares ymd_120 as a string, so the range needs two-digit parts.
        string stYmd  = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // The outer PadLeft(8) only adds zeros in front when the year is short: year "24" with 03
        // and 05 gives "00240305".
        string edYmd  = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        // The combo text is itself the VAT filter value; the blank item gives an empty string and
        // no filter.
        string vatgb  = (cboVatGb.Text ?? "").Trim();
        // The code box is cleared whenever the name box changes, so a blank name also means no
        // customer filter.
        string custCd = (txtCustCd.Text ?? "").Trim();
        string saup   = AppGlobals.CarSaupCD;

        try {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // The grid and summary panel are cleared before loading, so an empty result or a
            // failed query leaves them empty rather than showing the previous search.
            dgv.Rows.Clear();
            _sum?.Clear();

            var data = LoadSales(saup, stYmd, edYmd, vatgb, custCd);
            // With no rows the method returns before any totals are added; the finally block still
            // resumes layout and restores the cursor.
            if (data.Count == 0) {
                lblStatus.Text = "  조회 결과 없음";
                MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // ── Break 관리: 거래처 → 일 순
            string prevYmd = "", prevCust = "", prevCustName = "";
            // Each array holds supply amount, VAT and total at indexes 0, 1 and 2, matching grid
            // columns 14 to 16. sumC resets after each customer subtotal, sumD after each day
            // total, and sumT never resets.
            decimal[] sumC = new decimal[3]; // 거래처별: 공급, 부가, 금액
            decimal[] sumD = new decimal[3]; // 일별
            decimal[] sumT = new decimal[3]; // 전체

            foreach (var r in data) {
                string curYmd     = r.ymd;
                string curCust    = r.custcd_120;
                string curCustName = (r.sangho_030 ?? "").Trim();

                // 거래처 변경 조건 감지
                if (prevCust.Length > 0 && ((curCust ?? "") != (prevCust ?? "") || (curYmd ?? "") != (prevYmd ?? ""))) {
                    AddCustSubtotal(prevCustName, sumC);
                    Array.Clear(sumC, 0, sumC.Length);
                }
                // 일별 변경 감지
                if (prevYmd.Length > 0 && (curYmd ?? "") != (prevYmd ?? "")) {
                    AddDaySubtotal(prevYmd, sumD);
                    Array.Clear(sumD, 0, sumD.Length);
                }

                // Repeated values are blanked: the date shows only on the first row of a date, and
                // the customer code and name only when the code differs from the previous detail
                // row's code.
                string ymdDisp  = ((curYmd ?? "") != (prevYmd ?? "")) ? FormatYmdShort(curYmd) : "";
                string custDisp = ((curCust ?? "") != (prevCust ?? "")) ? curCust : "";
                string custNm   = ((curCust ?? "") != (prevCust ?? "")) ? (r.sangho_030 ?? "").Trim() : "";

                // The group column stays empty for a blank value or 매출 and shows any other value;
                // the VAT column likewise hides a blank value and 과세.
                string gubunDisp = (r.gubun_120 ?? "").Trim() is string g && g != "" && g != "매출" ? g : "";
                string vatDisp   = (r.vatgb_120 ?? "").Trim() is string v && v != "" && v != "과세" ? v : "";

                // Cells follow the 20 columns added in InitializeComponent_Impl by position; the
                // slip and line number cells fill the hidden columns 3 and 4.
                dgv.Rows.Add(new object[] {
                    ymdDisp, custDisp, custNm,
                    (r.junno_120 ?? "").Trim(),
                    (r.seq_120.HasValue ? r.seq_120.Value.ToString() : ""),
                    (r.jpcd_120 ?? "").Trim(), (r.jpnm_020 ?? "").Trim(),
                    (r.unit_020 ?? "").Trim(), (r.danwi_020 ?? "").Trim(),
                    FmtN(r.boxqty_120), FmtN(r.eaqty_120), FmtN(r.totqty_120),
                    FmtN(r.slboxga_120), FmtN(r.sleaga_120),
                    FmtN(r.amt_120), FmtN(r.vat_120), FmtN(r.hap_120),
                    gubunDisp, vatDisp, (r.memo_120 ?? "").Trim()
                });

                // Null amounts count as zero in all three running sums, while FmtN shows them as
                // blank cells.
                decimal a = r.amt_120 ?? 0, v2 = r.vat_120 ?? 0, h = r.hap_120 ?? 0;
                sumC[0] += a; sumC[1] += v2; sumC[2] += h;
                sumD[0] += a; sumD[1] += v2; sumD[2] += h;
                sumT[0] += a; sumT[1] += v2; sumT[2] += h;
                // The summary panel receives the raw group and VAT values, not the blanked display
                // text.
                _sum?.Add(r.gubun_120, r.vatgb_120 ?? "", h);

                // These are updated only after the checks above, so the checks always compare the
                // current row with the previous detail row.
                prevYmd = curYmd; prevCust = curCust; prevCustName = curCustName;
            }
            // 마지막 거래처/일 소계
            if (prevCust.Length > 0) AddCustSubtotal(prevCustName, sumC);
            // After the loop the last customer and last day still hold sums not yet written, so
            // they are flushed here in the same order as inside the loop. The grand total follows
            // them.
            if (prevYmd.Length > 0) AddDaySubtotal(prevYmd, sumD);
            AddGrandTotal(sumT);

            _sum?.Show();
            // The count includes subtotal, day-total and grand-total rows, and with
            // AllowUserToAddRows off there is no blank new row. Three detail rows over one day and
            // two customers give 3 + 2 + 1 + 1 = 7.
            lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행";
        } catch (Exception ex) {
            ErrorLogger.Log("frmCARSALE005.ProSearch", ex);
            // The error is logged and shown, and any rows already added stay in the grid.
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        } finally {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Puts the customer label in the trade-name column, the three sums in the amount columns and
    /// 소계 in the group column, on a light blue background.
    /// </summary>
    private void AddCustSubtotal(string name, decimal[] sum)
    {
        int ri = dgv.Rows.Add(new object[]
        {
            "", "", "[거래처소계] " + name, "", "", "", "", "", "",
            "", "", "", "", "",
            FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), "소계", "", ""
        });
        var s = dgv.Rows[ri].DefaultCellStyle;
        s.BackColor = Color.FromArgb(232, 240, 252);
        s.ForeColor = Color.Black;
    }

    /// <summary>
    /// Same layout as the customer subtotal, with the date shown as MM-dd, a light green background
    /// and the bold grid font.
    /// </summary>
    private void AddDaySubtotal(string ymd, decimal[] sum)
    {
        int ri = dgv.Rows.Add(new object[]
        {
            "", "", "[일계] " + FormatYmdShort(ymd), "", "", "", "", "", "",
            "", "", "", "", "",
            FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), "일계", "", ""
        });
        var s = dgv.Rows[ri].DefaultCellStyle;
        s.BackColor = Color.FromArgb(232, 246, 232);
        s.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        s.ForeColor = Color.Black;
    }

    /// <summary>
    /// The grand-total label sits in the first column instead of the trade-name column; the row is
    /// bold on a light orange background.
    /// </summary>
    private void AddGrandTotal(decimal[] sum)
    {
        int ri = dgv.Rows.Add(new object[]
        {
            "[합계]", "", "", "", "", "", "", "", "",
            "", "", "", "", "",
            FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), "합계", "", ""
        });
        var s = dgv.Rows[ri].DefaultCellStyle;
        s.BackColor = Color.FromArgb(255, 245, 220);
        s.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        s.ForeColor = Color.Black;
    }

    // ── 유틸
    private static string FormatYmdShort(string ymd)
    {
        // Strings.Mid counts from 1, so position 5 is the first month digit: "20240305" gives
        // "03-05". A null value or one shorter than 8 characters is returned unchanged.
        if (ymd == null || ymd.Length < 8) return ymd;
        return Strings.Mid(ymd, 5, 2) + "-" + Strings.Mid(ymd, 7, 2);
    }

    /// <summary>
    /// A null or zero value gives an empty cell. Otherwise the value gets thousands separators and
    /// at most two decimals: 1234567 gives "1,234,567" and 1234.5 gives "1,234.5".
    /// </summary>
    private static string FmtN(decimal? v) => (v.HasValue && v.Value != 0) ? v.Value.ToString("#,##0.##") : "";

    private string BuildPeriodStr()
    {
        // Builds the period text for print and Excel from the same padded parts as ProSearch,
        // joined with dashes and without the outer eight-character padding.
        string st = txtStYY.Text.Trim() + "-" + txtStMM.Text.Trim().PadLeft(2,'0') + "-" + txtStDD.Text.Trim().PadLeft(2,'0');
        string ed = txtEdYY.Text.Trim() + "-" + txtEdMM.Text.Trim().PadLeft(2,'0') + "-" + txtEdDD.Text.Trim().PadLeft(2,'0');
        return st + " ~ " + ed;
    }

    private string BuildCustDisplay()
    {
        string nm  = (txtCustNm.Text ?? "").Trim();
        string cd  = (txtCustCd.Text ?? "").Trim();
        string vat = (cboVatGb.Text ?? "").Trim();
        var parts = new System.Collections.Generic.List<string>();
        // Lists the customer name, with its code in parentheses when a customer was picked, and
        // the VAT type prefixed by 세:, all joined by three spaces. With no filters the result is
        // empty.
        if (nm.Length > 0) { string c = cd.Length > 0 ? nm + " (" + cd + ")" : nm; parts.Add(c); }
        if (vat.Length > 0) parts.Add("세:" + vat);
        return string.Join("   ", parts);
    }

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintSale005Report(this, dgv, null, "일자별매출원장", BuildPeriodStr(), BuildCustDisplay(), false);
    private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExportSale005(this, dgv, null, "일자별매출원장", BuildPeriodStr(), BuildCustDisplay(), false);
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => this.Close();

    // ── Enter → 다음 필드 이동
    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Return) return;
        e.SuppressKeyPress = true;
        // Enter moves along this order. txtCustNm has its own KeyDown handler, so it appears here
        // only as the target after the end-day box, and Enter in the code box runs the search
        // instead of moving on.
        var order = new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd };
        for (int i = 0; i < order.Length; i++) {
            if (sender == order[i]) {
                if (sender == txtCustCd) { ProSearch(); return; }
                if (i + 1 < order.Length) { order[i + 1].Focus(); order[i + 1].SelectAll(); }
                return;
            }
        }
    }

    private void txt_Enter(object sender, EventArgs e)
    {
        // SelectAll is posted with BeginInvoke so it runs after the focus change finishes; a
        // direct call in Enter can be undone by the mouse click that gave focus.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ══════════════════════════════════════════════════════════
    // 창 위치/크기
    // ══════════════════════════════════════════════════════════
    private void SaveSettings()
    {
        try {
            // CreateSubKey opens the key or creates it. Any registry error is swallowed, so a
            // failed save never interrupts resizing or closing.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
            key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        } catch { }
    }

    private void RestoreSettings()
    {
        try {
            // A missing key leaves the size set in InitializeComponent_Impl and the position
            // untouched. When the key exists, absent values fall back to 1500 by 800 at 60, 60.
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1500));
            int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800));
            int l = Conversions.ToInteger(key.GetValue("FORM_LEFT",   60));
            int t = Conversions.ToInteger(key.GetValue("FORM_TOP",    60));
            // Width and height are raised to MinimumSize, so a stored width of 1200 becomes 1400;
            // left and top are used as stored.
            SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        } catch { }
    }

    // ══════════════════════════════════════════════════════════
    // UI 생성
    // ══════════════════════════════════════════════════════════
    private void InitializeComponent_Impl()
    {
        tsMain        = new ToolStrip();
        btnSearch     = new ToolStripButton();
        btnPrint      = new ToolStripButton();
        btnExcel      = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose      = new ToolStripButton();
        pnlSearch     = new Panel();
        txtStYY = new TextBox(); txtStMM = new TextBox(); txtStDD = new TextBox();
        txtEdYY = new TextBox(); txtEdMM = new TextBox(); txtEdDD = new TextBox();
        btnStPick = new Button(); btnEdPick = new Button();
        cboVatGb   = new ComboBox();
        txtCustNm  = new TextBox(); txtCustCd = new TextBox(); btnPickCust = new Button();
        dgv        = new DataGridView();
        stBar      = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
        SuspendLayout();

        Text         = "일자별매출원장(차량)";
        Tag          = "FRMCARSALE005";
        BackColor    = Color.FromArgb(240, 242, 248);
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize  = new Size(1400, 700);
        KeyPreview   = true;
        Size         = new Size(1500, 800);

        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Renderer  = new DarkRenderer();
        SetTsBtn(btnSearch,     "조회(F6)",  Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint,      "인쇄(F9)",  Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel,      "엑셀(F10)", Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose,      "종료(ESC)", Color.FromArgb(180, 60, 60));
        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(),
            btnPrint,  btnPrintSetup, btnExcel,
            new ToolStripSeparator(), btnClose
        });
        btnSearch.Click    += btnSearch_Click;
        btnPrint.Click     += btnPrint_Click;
        btnExcel.Click     += btnExcel_Click;
        btnPrintSetup.Click+= btnPrintSetup_Click;
        btnClose.Click     += btnClose_Click;

        pnlSearch.Dock      = DockStyle.Top;
        pnlSearch.Height    = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // SaleReportHelper places the search-bar controls in one row at the fixed x offsets 0,
        // 328, 588 and 658.
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
        // 1행 갱신: 매출기간 → 매출처 → 과세 → 합계/건수
        SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 328, 1, 23,
            txtCustNm, txtCustCd, btnPickCust, 200, 60, false);
        // DropDownList limits the VAT value to the three items, so ProSearch never sees typed
        // text.
        cboVatGb.DropDownStyle = ComboBoxStyle.DropDownList;
        SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 588, 1, 23, cboVatGb, 70);
        _sum = SaleSumPanel.Place(pnlSearch, 658, 1, 23, 115).Accent();

        // The date boxes and the code box share ymd_KeyDown and select-all on focus; txtCustNm is
        // wired separately because Enter there runs the customer search.
        foreach (var tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustCd }) {
            tb.KeyDown += ymd_KeyDown;
            tb.Enter   += txt_Enter;
        }
        txtCustNm.KeyDown     += txtCustNm_KeyDown;
        txtCustNm.TextChanged += txtCustNm_TextChanged;
        txtCustNm.Enter       += txt_Enter;
        btnPickCust.Click     += btnPickCust_Click;

        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;
        // ProSearch and the total rows fill cells by position in this column order, so inserting
        // or moving a column means changing every row array as well.
        dgv.Columns.Add(NewCol("일자",     55,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("코드",     70,  ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호",    200,  ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("전표",     80,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("순번",     45,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("품번",     70,  ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명",    200,  ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격",     70,  ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위",     45,  ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("박스수",   55,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개수",   55,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("총수량",   60,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("박스가",   75,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개가",   75,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가",   95,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세",   85,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("금액",    100,  ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("구분",     55,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("과세",     55,  ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("참고사항",120,  ContentAlignment.MiddleLeft));
        // Group headers are found by header text, so renaming 박스수, 낱개수, 총수량, 박스가 or 낱개가 leaves
        // those columns out of the groups.
        ApplyQtyGroupHeader(dgv);
        dgv.Columns[3].Visible = false; // 전표 화면 숨김
        dgv.Columns[4].Visible = false; // 순번 화면 숨김
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Programmatic sort mode stops header clicks from sorting automatically, which would pull
        // subtotal rows away from the rows they sum.
        foreach (DataGridViewColumn c in dgv.Columns)
            c.SortMode = DataGridViewColumnSortMode.Programmatic;

        stBar.BackColor   = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip  = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font      = new Font("굴림", 10F, FontStyle.Bold);
        lblStatus.AutoSize  = true;
        lblStatus.Spring    = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // With docking, the control added first is laid out last, so the Fill grid takes the space
        // left by the toolbar, search panel and status bar.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);

        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        ResumeLayout(false);
        PerformLayout();
    }

    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor              = Color.White;
        g.BorderStyle                  = BorderStyle.None;
        g.RowHeadersVisible            = false;
        g.AllowUserToAddRows           = false;
        g.AllowUserToDeleteRows        = false;
        g.SelectionMode                = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect                  = false;
        g.ReadOnly                     = true;
        g.Font                         = new Font("굴림", 10F, FontStyle.Bold);
        g.GridColor                    = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode          = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles    = false;
        g.ColumnHeadersHeight          = 28;
        g.RowTemplate.Height           = 26;
        var h = g.ColumnHeadersDefaultCellStyle;
        h.BackColor  = Color.FromArgb(51, 68, 100);
        h.ForeColor  = Color.White;
        h.Font       = AppFontManager.GridRowFont(FontStyle.Bold);
        h.Alignment  = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    // 수량·단가 상하단 그룹 헤더
    private static void ApplyQtyGroupHeader(DataGridView g)
    {
        // Two columns count as adjacent when both were found and the second sits directly after
        // the first in display order.
        bool Adj(int a, int l) => a >= 0 && l >= 0 && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
        try {
            int bx = -1, ea = -1, tq = -1, bp = -1, ep = -1;
            foreach (DataGridViewColumn c in g.Columns) {
                string t = (c.HeaderText ?? "").Trim();
                switch (t) {
                    case "박스수": bx = c.Index; break;
                    case "낱개수": ea = c.Index; break;
                    case "총수량": tq = c.Index; break;
                    case "박스가": bp = c.Index; break;
                    case "낱개가": ep = c.Index; break;
                }
            }
            var groups = new List<(string, int[])>();
            var subAlt = new Dictionary<int, string>();
            // Box and piece quantity form the 수량 group, extended to total quantity when that
            // column follows directly; box and piece price form the 단가 group. subAlt maps those
            // column indexes to the captions passed to GridGroupHeader.
            if (Adj(bx, ea)) {
                subAlt[bx] = "박스"; subAlt[ea] = "낱개";
                if (Adj(ea, tq)) { groups.Add(("수량", new[] { bx, ea, tq })); subAlt[tq] = "총수량"; }
                else groups.Add(("수량", new[] { bx, ea }));
            }
            if (Adj(bp, ep)) {
                groups.Add(("단가", new[] { bp, ep }));
                subAlt[bp] = "박스"; subAlt[ep] = "낱개";
            }
            // Nothing is attached when no pair is adjacent; any failure is logged and the grid is
            // still used.
            if (groups.Count > 0)
                GridGroupHeader.Attach(g, groups, subAlt);
        } catch (Exception ex) { ErrorLogger.Log("frmCARSALE005.ApplyQtyGroupHeader", ex); }
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        DataGridViewContentAlignment cellAlign;
        // Only center and right alignments carry over; every other ContentAlignment becomes
        // MiddleLeft.
        switch (align) {
            case ContentAlignment.MiddleCenter: cellAlign = DataGridViewContentAlignment.MiddleCenter; break;
            case ContentAlignment.MiddleRight:  cellAlign = DataGridViewContentAlignment.MiddleRight; break;
            default:                            cellAlign = DataGridViewContentAlignment.MiddleLeft; break;
        }
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text, Width = width,
            DefaultCellStyle = new DataGridViewCellStyle
                { Alignment = cellAlign, ForeColor = Color.Black }
        };
    }

    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        // AutoSize is turned off so the fixed 110 by 36 size applies to each toolbar button.
        btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(110, 36);
        btn.Font = new Font("굴림", 10F, FontStyle.Bold); btn.ForeColor = Color.White;
        btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
    }
}
}
