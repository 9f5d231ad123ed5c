/*
 * Shows, per customer, four amounts for each of three consecutive months: the query month and the
 * two months before it. Each row also gets six sums, and a shaded grand-total row is added at the
 * end. On load, the form restores its window bounds from a current-user registry key, fills the
 * department combo from the database and defaults the year and month to today. A search validates
 * the month, then runs a recovery procedure. It reads summary rows from the API client when logged
 * in, or from a local SalesService otherwise, and rebuilds the grid and month headers. Window
 * bounds are written back to the registry on resize after the first show and on close, unless
 * minimized.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.Win32;

using SylaFen;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// [SEG016] 분기과세면세매출현황 폼
/// 원본: FSEG016 (폼) + FSEG016_1 (Pro_Search 로직)
///
/// 조회월을 기준으로 당월·전월·전전월 3개월 과세/면세/카드/통장 매출을
/// 매출처별로 한 번에 조회하여 분기 부가세 신고 보조 참조에 사용합니다.
/// </summary>
[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public partial class frmSEG016 : Form
{
    /// <summary>
    /// Current-user registry key that SaveSettings writes and RestoreSettings reads for the
    /// window's left, top, width and height.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSEG016";
    /// <summary>
    /// Set in Form_Shown, so Form_Resize ignores the size changes made while the controls are built
    /// and while RestoreSettings applies the stored bounds.
    /// </summary>
    private bool _formShown;

    public frmSEG016()
    {
        // InitializeComponent attaches the Load, Shown, FormClosed and Resize handlers.
        // InitializeComponent_Impl creates the controls through properties whose setters attach
        // the Click and KeyDown handlers.
        InitializeComponent();
        InitializeComponent_Impl();
    }

    // ===== 이벤트 핸들러 =====

    private void Form_Load(object sender, EventArgs e)
    {
        // Bounds are restored first, then the combo is filled, then the year and month defaults
        // are set.
        RestoreSettings();
        LoadCombos();
        InitDefaults();
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        // After this point, resizing the window persists its bounds.
        _formShown = true;
        txtYY.Focus();
        txtYY.SelectAll();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // A minimized window's position and size are not stored.
        if (this.WindowState != FormWindowState.Minimized)
            SaveSettings();
        (this.MdiParent as frmMain)?.RemoveMenuTab("FRMSEG016");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Resizes before the first show come from setup code, not the user.
        if (!_formShown) return;
        if (this.WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// ProcessCmdKey sees keys before the focused control, so Escape and F6 work from any field.
    /// Returning true keeps the key from going further.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.Escape:
                Close();
                return true;
            case Keys.F6:
                ProSearch();
                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ===== 초기화 =====

    private void InitDefaults()
    {
        // The query month defaults to the current month, e.g. "2024" and "03".
        var today = DateTime.Now;
        txtYY.Text = today.ToString("yyyy");
        txtMM.Text = today.ToString("MM");
    }

    private void LoadCombos()
    {
        // Item 0 is blank, so selecting it makes CodeOf return "" and the search applies no
        // department filter. Later items read "code name", and CodeOf keeps the text before the
        // first space.
        cboBuse.Items.Clear();
        cboBuse.Items.Add("");
        try
        {
            using var conn = DbHelper.GetMainConnection();
            foreach (var row in conn.Query<(string Code, string Name)>(
                         "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND sgubun_010='P' ORDER BY code_010",
                         new { S = AppGlobals.SaupCd }))
                cboBuse.Items.Add((row.Code + " " + row.Name).Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmSEG016.LoadCombos", ex); }
        // If the query fails, the error is only logged and the combo holds just the blank item.
        // Index 0 is selected in either case.
        cboBuse.SelectedIndex = 0;
    }

    // ===== 이벤트 핸들러 =====

    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter moves focus from the year box to the month box, and from the month box to the
        // department combo. SuppressKeyPress keeps the Enter key from reaching the text box.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
        else cboBuse.Focus();
    }

    private void txt_Enter(object sender, EventArgs e)
    {
        // Selecting through BeginInvoke runs after the focus change completes, so the selection is
        // not undone by processing that follows the Enter event.
        if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void btnCal_Click(object sender, EventArgs e)
    {
        SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
    }

    private void txtCustNm_TextChanged(object sender, EventArgs e)
    {
        // Changing the name also clears the code, so a search with a new name does not keep using
        // a stale code.
        txtCustCd.Text = "";
    }

    private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter and F1 both start the customer lookup from the typed name.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
        }
        else if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoCustSearch();
        }
    }

    private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            // The code box is read-only, so its text comes only from the customer lookup; Enter
            // there searches straight away.
            ProSearch();
        }
    }

    private void btnPickCust_Click(object sender, EventArgs e)
    {
        DoCustSearch();
    }

    private void DoCustSearch()
    {
        var keyword = (txtCustNm.Text ?? "").Trim();
        // With an empty name, focus goes back to the name box and no lookup is made.
        if (keyword.Length == 0) { txtCustNm.Focus(); return; }
        try
        {
            var result = CustSearchHelper.Search(keyword, "매출처", "", this, null, null, null, false);
            // A null result leaves both boxes as they were and runs no search.
            if (result == null) return;
            // Order matters: setting the name fires txtCustNm_TextChanged, which clears the code.
            // The code must be assigned after the name, or it would be wiped.
            txtCustNm.Text = result.Sangho;
            txtCustCd.Text = result.CustCd;
            ProSearch();
        }
        catch (Exception ex) { ErrorLogger.Log("frmSEG016.DoCustSearch", ex); }
    }

    /// <summary>팝업 조회 — 원본 FSEG016_1 Pro_Search 동등</summary>
    private void ProSearch()
    {
        // Conversion.Val reads the leading number and gives 0 for non-numeric text, which then
        // fails the range check. For example, "2024" gives 2024 and "ab" gives 0.
        int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        if (yy < 1900 || yy > 2100 || mm < 1 || mm > 12)
        {
            MessageBox.Show("조회월이 올바르지 않습니다.", this.Text);
            txtYY.Focus();
            return;
        }

        // 조회월 기준 당월·전월·전전월 3개월
        var dangDate = new DateTime(yy, mm, 1);        // 당월
        // AddMonths crosses year boundaries: a query month of 2024-01 gives 2023-12 and 2023-11.
        var junDate = dangDate.AddMonths(-1);          // 전월
        var jun2Date = dangDate.AddMonths(-2);         // 전전월

        // For 2024-03, the three strings are "202403", "202402" and "202401".
        string dangYm = dangDate.ToString("yyyyMM");   // 당월
        string junYm = junDate.ToString("yyyyMM");     // 전월
        string jun2Ym = jun2Date.ToString("yyyyMM");   // 전전월

        var saup = AppGlobals.SaupCd;
        // Both filters are "" when unset, and are turned into null in the query object below.
        var busecd = CodeOf(cboBuse);
        var custcd = SS(txtCustCd.Text);

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // The previous result is cleared before the headers and rows are rebuilt.
            dgv.Rows.Clear();

            // 동적 헤더: 전전월·전월·당월
            SetMonthHeaders(jun2Ym, junYm, dangYm);

            // Grand totals per month, built only from rows that are actually added; cnt counts
            // those customer rows.
            decimal sumVatOne = 0, sumAmtOne = 0, sumCardOne = 0, sumBankOne = 0;
            decimal sumVatTwo = 0, sumAmtTwo = 0, sumCardTwo = 0, sumBankTwo = 0;
            decimal sumVatThree = 0, sumAmtThree = 0, sumCardThree = 0, sumBankThree = 0;
            int cnt = 0;
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // The range runs from day 01 of the earliest month to day 31 of the query month,
                // e.g. "20240101" to "20240331" for 2024-03. A failure is only logged, and the
                // search continues.
                conn.Execute("EXEC pg_WJ325_recovery @S,@ST,@ED,@U",
                    new
                    {
                        S = saup,
                        ST = jun2Ym + "01",
                        ED = dangYm + "31",
                        U = AppGlobals.EmpCd
                    });
            }
            catch (Exception exRec) { ErrorLogger.Log("frmSEG016.recovery", exRec); }

            // 로그인 상태면 API, 아니면 로컬 SalesService 로 분기 요약을 가져온다.
            var query = new LedgerQuery
            {
                Saup = saup,
                Ym0 = dangYm,
                Ym1 = junYm,
                Ym2 = jun2Ym,
                Buse = busecd.Length > 0 ? busecd : null,
                CustCd = custcd.Length > 0 ? custcd : null
            };
            IReadOnlyList<TaxExemptSalesSummaryRow> summaryRows;
            // When logged in, the API call is blocked on with GetAwaiter().GetResult(). The UI
            // thread waits for it, and any exception reaches the outer catch.
            if (!QuatafenApiClient.Instance.IsLoggedIn)
            {
                var salesService = new SalesService(new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance));
                summaryRows = salesService.GetQuarterlyTaxExemptSummary(query);
            }
            else
            {
                summaryRows = QuatafenApiClient.Instance
                    .GetSaleQuarterlyTaxExemptSummaryAsync(query)
                    .GetAwaiter()
                    .GetResult();
            }

            foreach (var r in summaryRows)
            {
                // null 은 0.
                decimal vatOne = r.vat_one ?? 0;
                decimal amtOne = r.amt_one ?? 0;
                decimal cardOne = r.card_one ?? 0;
                decimal bankOne = r.bank_one ?? 0;
                decimal vatTwo = r.vat_two ?? 0;
                decimal amtTwo = r.amt_two ?? 0;
                decimal cardTwo = r.card_two ?? 0;
                decimal bankTwo = r.bank_two ?? 0;
                decimal vatThree = r.vat_three ?? 0;
                decimal amtThree = r.amt_three ?? 0;
                decimal cardThree = r.card_three ?? 0;
                decimal bankThree = r.bank_three ?? 0;

                // 소계 — 과세/면세/매출합/카드합/통장합/수금합
                decimal subVat = vatOne + vatTwo + vatThree;
                // Worked example: taxable 100, 200, 0 and exempt 50, 0, 0 give subVat 300, subAmt
                // 50 and subSales 350. Card 10 and bank 5 give subReceive 15.
                decimal subAmt = amtOne + amtTwo + amtThree;
                decimal subSales = subVat + subAmt;
                decimal subCard = cardOne + cardTwo + cardThree;
                decimal subBank = bankOne + bankTwo + bankThree;
                decimal subReceive = subCard + subBank;

                // 소계가 모두 0 이면 제외
                if (subVat == 0 && subAmt == 0 && subSales == 0
                    && subCard == 0 && subBank == 0 && subReceive == 0)
                    continue;

                // Twenty values in column order: code, name, then four cells (taxable, exempt,
                // card, bank) for each month slot, then the six sums. FmtN leaves zero cells
                // blank.
                dgv.Rows.Add(
                    SS(r.custcd), SS(r.sangho),
                    FmtN(vatOne), FmtN(amtOne), FmtN(cardOne), FmtN(bankOne),
                    FmtN(vatTwo), FmtN(amtTwo), FmtN(cardTwo), FmtN(bankTwo),
                    FmtN(vatThree), FmtN(amtThree), FmtN(cardThree), FmtN(bankThree),
                    FmtN(subVat), FmtN(subAmt), FmtN(subSales),
                    FmtN(subCard), FmtN(subBank), FmtN(subReceive));

                // Only rows shown in the grid add to the grand totals.
                sumVatOne += vatOne; sumAmtOne += amtOne;
                sumCardOne += cardOne; sumBankOne += bankOne;
                sumVatTwo += vatTwo; sumAmtTwo += amtTwo;
                sumCardTwo += cardTwo; sumBankTwo += bankTwo;
                sumVatThree += vatThree; sumAmtThree += amtThree;
                sumCardThree += cardThree; sumBankThree += bankThree;
                cnt++;
            }

            // 합계 — 업체수 1+ 일 때만
            if (cnt > 0)
            {
                decimal subSumVat = sumVatOne + sumVatTwo + sumVatThree;
                decimal subSumAmt = sumAmtOne + sumAmtTwo + sumAmtThree;
                decimal subSumSales = subSumVat + subSumAmt;
                decimal subSumCard = sumCardOne + sumCardTwo + sumCardThree;
                decimal subSumBank = sumBankOne + sumBankTwo + sumBankThree;
                decimal subSumReceive = subSumCard + subSumBank;

                // Rows.Add returns the new row's index, which ShadeTotal needs to style that row.
                int idx = dgv.Rows.Add(
                    "", "합계",
                    FmtN(sumVatOne), FmtN(sumAmtOne), FmtN(sumCardOne), FmtN(sumBankOne),
                    FmtN(sumVatTwo), FmtN(sumAmtTwo), FmtN(sumCardTwo), FmtN(sumBankTwo),
                    FmtN(sumVatThree), FmtN(sumAmtThree), FmtN(sumCardThree), FmtN(sumBankThree),
                    FmtN(subSumVat), FmtN(subSumAmt), FmtN(subSumSales),
                    FmtN(subSumCard), FmtN(subSumBank), FmtN(subSumReceive));
                ShadeTotal(idx);
            }

            // Example status: "조회 완료 — 매출처 1,234개 / 당월 2024-03 (비교: 2024-01 · 2024-02)".
            lblStatus.Text = $"  조회 완료 — 매출처 {cnt:#,##0}개   /   당월 {FmtYm(dangYm)}  (비교: {FmtYm(jun2Ym)} · {FmtYm(junYm)})";
            if (cnt == 0)
                MessageBox.Show("조건에 해당하는 자료가 없습니다.", this.Text);
        }
        catch (Exception ex)
        {
            // Errors are logged and shown. The finally block restores grid layout and the cursor
            // on both paths.
            ErrorLogger.Log("frmSEG016.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, this.Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>동적 월 컬럼 헤더 갱신 — 전전월·전월·당월</summary>
    private void SetMonthHeaders(string jun2Ym, string junYm, string dangYm)
    {
        // 헤더는 2행(월 + 항목)
        string[] labels = { "과세", "면세", "카드", "은행" };
        // Columns 2 to 13 are relabelled four per month, earliest month first. For a query month
        // of 2024-03, column 2 becomes "2024-01" on one line and "(과세)" on the next.
        string[] ymList = { jun2Ym, junYm, dangYm }; // 전전월, 전월, 당월
        int idx = 2; // ColCode=0, ColSangho=1 이후
        foreach (var ym in ymList)
            foreach (var lab in labels)
                dgv.Columns[idx++].HeaderText = $"{FmtYm(ym)}{Environment.NewLine}({lab})";
    }

    /// <summary>합계 행 강조</summary>
    private void ShadeTotal(int idx)
    {
        // The row-level style overrides the alternating row color for the total row.
        var style = dgv.Rows[idx].DefaultCellStyle;
        style.BackColor = Color.FromArgb(220, 226, 240);
        style.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        style.ForeColor = Color.Black;
    }

    /// <summary>
    /// 매출처별 분기 SQL 생성.
    /// 3개월치 (SELECT ... GROUP BY custcd, sangho) 를 UNION ALL 로 이어붙이고,
    /// 매출처 단위로 다시 GROUP BY 하여 One/Two/Three vat·amt·card·bank 를 합산한다.
    /// </summary>
    static string BuildSql(string busecd, string custcd)
    {
        // Each branch fills only its own slot and writes 0 for the others. Grouping the union by
        // custcd and sangho therefore yields one row per customer with all three months. Running
        // the SQL needs @S, @D1, @D2 and @D3, plus @C and @B when those filters are non-empty.
        var sb = new StringBuilder();
        sb.Append("SELECT custcd AS custcd, sangho AS sangho, ");
        sb.Append(" SUM(vat_one) AS vat_one, SUM(amt_one) AS amt_one, SUM(card_one) AS card_one, SUM(bank_one) AS bank_one, ");
        sb.Append(" SUM(vat_two) AS vat_two, SUM(amt_two) AS amt_two, SUM(card_two) AS card_two, SUM(bank_two) AS bank_two, ");
        sb.Append(" SUM(vat_three) AS vat_three, SUM(amt_three) AS amt_three, SUM(card_three) AS card_three, SUM(bank_three) AS bank_three ");
        sb.Append(" FROM ( ");
        // 1) 'one' 열 (@D1)
        sb.Append(Wj325Branch("one", "@D1", busecd, custcd));
        sb.Append(" UNION ALL ");
        // 2) 'two' 열 (@D2)
        sb.Append(Wj325Branch("two", "@D2", busecd, custcd));
        sb.Append(" UNION ALL ");
        // 3) 'three' 열 (@D3)
        sb.Append(Wj325Branch("three", "@D3", busecd, custcd));
        sb.Append(" ) AA ");
        sb.Append(" GROUP BY custcd, sangho ");
        sb.Append(" ORDER BY custcd, sangho");
        return sb.ToString();
    }

    /// <summary>
    /// 월 하나의 WJ325 집계 — 매출처별.
    /// slot: "one" | "two" | "three" — <paramref name="slot"/> 그룹 외 열은 0 으로 둔다.
    /// </summary>
    static string Wj325Branch(string slot, string ymParam, string busecd, string custcd)
    {
        string[] slots = { "one", "two", "three" };
        var sb = new StringBuilder();
        sb.Append("SELECT custcd_325 AS custcd, sangho_030 AS sangho, ");
        // One/Two/Three 세 그룹 중 이 slot 만 값, 나머지는 0
        foreach (var s in slots)
        {
            if (s == slot)
                sb.Append($" SUM(slamt_325) AS vat_{s}, SUM(slvat_325) AS amt_{s}, SUM(card_325) AS card_{s}, SUM(bank_325) AS bank_{s}");
            else
                sb.Append($" 0 AS vat_{s}, 0 AS amt_{s}, 0 AS card_{s}, 0 AS bank_{s}");
            // A comma follows the "one" and "two" groups, and a space follows "three", so the
            // select list ends cleanly before FROM.
            sb.Append(s == "three" ? " " : ", ");
        }
        sb.Append(" FROM WJ325, WJ030 ");
        sb.Append(" WHERE saup_030=@S ");
        // The parameter name is inserted as text. The value itself is compared with the first six
        // characters of ymd_325.
        sb.Append($" AND SUBSTRING(ymd_325,1,6)={ymParam} ");
        sb.Append(" AND custcd_325=custcd_030 ");
        // Filter clauses are added only for non-empty codes, so their parameters are needed only
        // in that case.
        if (custcd.Length > 0) sb.Append(" AND custcd_325=@C ");
        if (busecd.Length > 0) sb.Append(" AND buse_030=@B ");
        sb.Append(" GROUP BY custcd_325, sangho_030");
        return sb.ToString();
    }

    // ===== 버튼 이벤트 =====

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

    private void btnPrint_Click(object sender, EventArgs e)
    {
        // The title uses the text boxes as they are now, which may differ from the month last
        // searched.
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("인쇄할 자료가 없습니다.", this.Text);
            return;
        }
        GridReportHelper.PrintGrid(this, dgv, "분기과세면세매출현황 " + txtYY.Text.Trim() + "-" + txtMM.Text.Trim());
    }

    private void btnExcel_Click(object sender, EventArgs e)
    {
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("내보낼 자료가 없습니다.", this.Text);
            return;
        }
        GridReportHelper.ExcelExport(this, dgv, "분기과세면세매출현황 " + txtYY.Text.Trim() + "-" + txtMM.Text.Trim());
    }

    private void btnSettings_Click(object sender, EventArgs e)
    {
        AppGlobals.ShowPrinterSetupDialog(this);
    }

    private void btnClose_Click(object sender, EventArgs e) => Close();

    // ===== 유틸 =====

    /// <summary>콤보 Text 에서 코드만 추출 — SRLU057 동일</summary>
    private static string CodeOf(ComboBox cbo)
    {
        // "A01 영업1팀" gives "A01", text without a space is returned whole, and the blank item gives
        // "".
        var t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        int sp = t.IndexOf(' ');
        return (sp > 0 ? t.Substring(0, sp) : t).Trim();
    }

    private static string SS(string? s) => (s ?? "").Trim();

    /// <summary>숫자 표시 포맷 — 0 은 빈칸, 그 외 #,##0.##</summary>
    private static string FmtN(decimal v)
    {
        // 0 gives "", 1000 gives "1,000", and 1234.5 gives "1,234.5".
        if (v == 0)
            return "";
        return v.ToString("#,##0.##");
    }

    /// <summary>
    /// "202403" gives "2024-03". A null gives "", and a shorter string is returned unchanged.
    /// </summary>
    private static string FmtYm(string ym) =>
        ym == null || ym.Length < 6 ? ym ?? "" : ym.Substring(0, 4) + "-" + ym.Substring(4, 2);

    sealed class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }

    sealed class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// All gradient stops and the border use the strip's BackColor, so the toolstrip draws as
        /// one flat band.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }

    // 매출처별 합계 행 DTO
    private sealed class SumRow
    {
        /// <summary>
        /// The property names equal the column aliases produced by BuildSql.
        /// </summary>
        public string custcd { get; set; }
        public string sangho { get; set; }

        public decimal? vat_one { get; set; }
        public decimal? amt_one { get; set; }
        public decimal? card_one { get; set; }
        public decimal? bank_one { get; set; }

        public decimal? vat_two { get; set; }
        public decimal? amt_two { get; set; }
        public decimal? card_two { get; set; }
        public decimal? bank_two { get; set; }

        public decimal? vat_three { get; set; }
        public decimal? amt_three { get; set; }
        public decimal? card_three { get; set; }
        public decimal? bank_three { get; set; }
    }

    /// <summary>
    /// Shared static fonts used by the layout helpers AddLbl, AddHdr and the Style methods, created
    /// once for the type.
    /// </summary>
    private static readonly Font _lblFont = new("굴림", 9, FontStyle.Bold);
    private static readonly Font _tbFont = new("굴림", 10, FontStyle.Bold);

    private void SaveSettings()
    {
        try
        {
            using RegistryKey? key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            // CreateSubKey creates the key if it is missing. Any failure while saving is silently
            // ignored.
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
            // Width and height are raised to at least MinimumSize (1080×600), e.g. a stored width
            // of 900 becomes 1080. Missing values default to 1400×720 at 20,20, and any exception
            // leaves the form's current size.
            int w = Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH", 1400)), this.MinimumSize.Width);
            int h = Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 720)), this.MinimumSize.Height);
            int l = Convert.ToInt32(key.GetValue("FORM_LEFT", 20));
            int t = Convert.ToInt32(key.GetValue("FORM_TOP", 20));
            SetBounds(l, t, w, h);
        }
        catch { }
    }
}
