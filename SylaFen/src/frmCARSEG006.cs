/*
 * Builds a vehicle invoice report that totals supply amount and VAT per customer for the chosen
 * month and the two months before it, laid out side by side. The CarReportBase overrides
 * BuildFilters and BuildColumns set up the year/month boxes, the read-only business-site box, the
 * employee combo and the grid columns. ProSearch then reads those inputs, runs one grouped query
 * and fills the grid through QuarterSumGrid, adding one row per customer and a closing total row.
 * The employee combo's selected ComboItem supplies an optional filter code, and an empty code
 * means all employees.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;

namespace SylaFen;

/// <summary>차량 계산서 분기 집계 — 직전 3개월치를 가로로 집계한 표.</summary>
public class frmCARSEG006 : CarReportBase
{
    private TextBox txtYY = null!;
    private TextBox txtMM = null!;
    private Button btnCal = null!;
    private TextBox txtSaup = null!;
    private ComboBox cboSa = null!;

    private const string SQL_QUARTER =
        "SELECT t.custcd2_240 AS custcd, ISNULL(c.sangho_030,'') AS sangho, ISNULL(c.name_030,'') AS name, ISNULL(c.taxno_030,'') AS taxno, " +
        "  SUM(CASE WHEN SUBSTRING(t.ymd_240,1,6)=@M1 THEN ISNULL(t.amt_240,0) ELSE 0 END) AS m1amt, " +
        "  SUM(CASE WHEN SUBSTRING(t.ymd_240,1,6)=@M1 THEN ISNULL(t.vat_240,0) ELSE 0 END) AS m1vat, " +
        "  SUM(CASE WHEN SUBSTRING(t.ymd_240,1,6)=@M2 THEN ISNULL(t.amt_240,0) ELSE 0 END) AS m2amt, " +
        "  SUM(CASE WHEN SUBSTRING(t.ymd_240,1,6)=@M2 THEN ISNULL(t.vat_240,0) ELSE 0 END) AS m2vat, " +
        "  SUM(CASE WHEN SUBSTRING(t.ymd_240,1,6)=@M3 THEN ISNULL(t.amt_240,0) ELSE 0 END) AS m3amt, " +
        "  SUM(CASE WHEN SUBSTRING(t.ymd_240,1,6)=@M3 THEN ISNULL(t.vat_240,0) ELSE 0 END) AS m3vat " +
        "  FROM CAR240 t LEFT JOIN CAR030 c ON c.saup_030=t.saup_240 AND c.custcd_030=t.custcd2_240 " +
        " WHERE t.saup_240=@S AND SUBSTRING(t.ymd_240,1,6) IN (@M1,@M2,@M3) " +
        "   AND (@SA='' OR c.sacd_030=@SA) " +
        " GROUP BY t.custcd2_240, c.sangho_030, c.name_030, c.taxno_030 " +
        " ORDER BY t.custcd2_240";

    /// <summary>
    /// Dapper maps columns to these properties by name, so each property must match its SQL alias;
    /// ProSearch reads the nullable amounts with ?? 0.
    /// </summary>
    private class QRow
    {
        public string? custcd { get; set; }
        public string? sangho { get; set; }
        public string? name { get; set; }
        public string? taxno { get; set; }
        public decimal? m1amt { get; set; }
        public decimal? m1vat { get; set; }
        public decimal? m2amt { get; set; }
        public decimal? m2vat { get; set; }
        public decimal? m3amt { get; set; }
        public decimal? m3vat { get; set; }
    }

    public frmCARSEG006() : base("frmCARSEG006", "계산서분기집계(차량)")
    {
        MinimumSize = new System.Drawing.Size(1000, 640);
        Size = new System.Drawing.Size(1060, 700);
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        txtYY.Focus();
    }

    /// <summary>
    /// F12 opens printer setup and returns true so the key goes no further; every other key goes to
    /// the base handler.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys k)
    {
        if (k == Keys.F12)
        {
            AppGlobals.ShowPrinterSetupDialog(this);
            return true;
        }
        return base.ProcessCmdKey(ref msg, k);
    }

    protected override void BuildFilters(Panel p)
    {
        p.Height = 48; p.Padding = new Padding(0);
        p.BackColor = SaleReportHelper.PanelBg;

        txtYY = new TextBox();
        txtMM = new TextBox();
        btnCal = new Button();
        SaleReportHelper.PlaceMonthInline(p, "작성월", 2, 1, 23, txtYY, txtMM, btnCal);
        // Defaults to today's year and month, so an unedited search covers the current month and
        // the two before it.
        var now = DateTime.Today;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        btnCal.Click += (_, _) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        DateInputFormatter.Attach(txtYY, txtMM, null);

        p.Controls.Add(SaleReportHelper.MakeHdr("사업장", 120, 1, 260));
        // The query filters on AppGlobals.CarSaupCD directly, so this box only displays the site
        // and is read-only.
        txtSaup = new TextBox
        {
            Font = new System.Drawing.Font("굴림", 10, System.Drawing.FontStyle.Bold),
            BorderStyle = BorderStyle.FixedSingle,
            BackColor = System.Drawing.Color.FromArgb(245, 247, 252),
            ReadOnly = true,
            TabStop = false,
            Text = (AppGlobals.CarSaupCD + " " + AppGlobals.CarSaupNm).Trim()
        };
        txtSaup.SetBounds(120, 23, 260, 24);
        p.Controls.Add(txtSaup);

        cboSa = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        SaleReportHelper.PlaceComboInline(p, "사원", 380, 1, 23, cboSa, 150);

        // Must run after cboSa is created above, because LoadCombos fills it directly.
        LoadCombos();
    }

    private void LoadCombos()
    {
        try
        {
            cboSa.Items.Clear();
            // The blank first item stands for all employees: its empty code makes CboVal return ""
            // and the query skip the employee test.
            cboSa.Items.Add(new ComboItem("", ""));
            using (var c = DbHelper.GetMainConnection())
            {
                // Lists only employees whose code starts with a digit from 0 to 6, in code order,
                // with null values turned into empty strings and all values trimmed.
                foreach (var r in c.Query<(string? code, string? name)>(
                    "SELECT sacd_050 AS code, sanm_050 AS name FROM WJ050 " +
                    "WHERE SUBSTRING(sacd_050,1,1) IN ('0','1','2','3','4','5','6') ORDER BY sacd_050").AsList())
                    cboSa.Items.Add(new ComboItem((r.code ?? "").Trim(), (r.name ?? "").Trim()));
            }
            // If the query throws, this is skipped and nothing is selected, which CboVal also
            // reads as no filter; the error is only logged.
            cboSa.SelectedIndex = 0;
        }
        catch (Exception ex) { ErrorLogger.Log("frmCARSEG006.LoadCombos", ex); }
    }

    /// <summary>
    /// Yields an empty string when nothing is selected, matching the blank "all" item.
    /// </summary>
    private static string CboVal(ComboBox cbo)
        => cbo.SelectedItem is ComboItem ci ? ci.Code : "";

    protected override void BuildColumns(DataGridView g)
    {
        const DataGridViewContentAlignment L = DataGridViewContentAlignment.MiddleCenter;
        const DataGridViewContentAlignment R = DataGridViewContentAlignment.MiddleLeft;
        g.ReadOnly = true;
        g.Font = new System.Drawing.Font("굴림", 10, System.Drawing.FontStyle.Regular);
        g.RowTemplate.Height = 22;
        g.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
        g.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(247, 249, 252);
        // The four customer columns come first, and QuarterSumGrid.AddColumns appends the month
        // columns after them.
        g.Columns.Add(CarFormHelper.ColTxt("코드", 70, true, L));
        g.Columns.Add(CarFormHelper.ColTxt("상호", 180, true, R));
        g.Columns.Add(CarFormHelper.ColTxt("대표자", 80, true, R));
        g.Columns.Add(CarFormHelper.ColTxt("사업자번호", 110, true, L));
        QuarterSumGrid.AddColumns(g, false,
            (h, w, a) => CarFormHelper.ColTxt(h, w, true, a));
    }

    protected override string BuildCondition()
    {
        var parts = new List<string> { $"작성월 {txtYY.Text}-{txtMM.Text} (직전3개월)" };
        // The employee part appears only for a real code and uses the combo's display text.
        if (!string.IsNullOrEmpty(CboVal(cboSa))) parts.Add("사원 " + cboSa.Text);
        return string.Join("   ", parts);
    }

    protected override void ProSearch()
    {
        if (!CarFormHelper.CheckCarSaup(Text)) return;

        // Conversion.Val returns 0 for text with no leading number, so an empty box fails the
        // range check below; a fractional entry is rounded, e.g. 2.6 becomes 3.
        int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
        int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
        if (yy < 1900 || mm < 1 || mm > 12)
        {
            MessageBox.Show("작성월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtYY.Focus();
            return;
        }

        // The window ends at the chosen month: yyyyMM1 is two months back, yyyyMM2 one month back
        // and yyyyMM3 the chosen month. Choosing month 2 therefore gives December of the previous
        // year, January and February, because AddMonths crosses the year. Note that m1 is one
        // month back while yyyyMM1 is two.
        var baseDt = new DateTime(yy, mm, 1);
        var m1 = baseDt.AddMonths(-1);
        var m2 = baseDt.AddMonths(-2);
        string yyyyMM1 = m2.ToString("yyyyMM");
        string yyyyMM2 = m1.ToString("yyyyMM");
        string yyyyMM3 = baseDt.ToString("yyyyMM");

        // Headers go oldest first, in the same order as @M1 to @M3.
        QuarterSumGrid.SetHeaders(dgv, false, m2, m1, baseDt);

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            // Rows are cleared inside the try, so a failed query leaves an empty grid; finally
            // restores layout and the cursor on both paths.
            dgv.Rows.Clear();

            decimal s1m1 = 0, s1v1 = 0, s1m2 = 0, s1v2 = 0, s1m3 = 0, s1v3 = 0;
            int cnt = 0;

            List<QRow> rows;
            using (var c = DbHelper.GetMainConnection())
            {
                rows = c.Query<QRow>(SQL_QUARTER, new
                {
                    S = AppGlobals.CarSaupCD,
                    M1 = yyyyMM1,
                    M2 = yyyyMM2,
                    M3 = yyyyMM3,
                    SA = CboVal(cboSa)
                }).AsList();
            }

            foreach (var d in rows)
            {
                decimal a1 = d.m1amt ?? 0, v1 = d.m1vat ?? 0;
                decimal a2 = d.m2amt ?? 0, v2 = d.m2vat ?? 0;
                decimal a3 = d.m3amt ?? 0, v3 = d.m3vat ?? 0;

                QuarterSumGrid.AddCust(dgv, false, cnt,
                    (d.custcd ?? "").Trim(), (d.sangho ?? "").Trim(), (d.name ?? "").Trim(), (d.taxno ?? "").Trim(),
                    a1, v1, a2, v2, a3, v3);
                // These per-month running sums become the single total row.
                s1m1 += a1; s1v1 += v1; s1m2 += a2; s1v2 += v2; s1m3 += a3; s1v3 += v3;
                cnt++;
            }

            // The total row is added only when at least one customer row exists, so an empty
            // result adds no rows and leads to the no-data message below.
            if (cnt > 0) QuarterSumGrid.AddTotal(dgv, false, s1m1, s1v1, s1m2, s1v2, s1m3, s1v3);

            // The count excludes the total row.
            lblStatus.Text = $"  조회 완료 — {yyyyMM1}~{yyyyMM3}   {cnt}건";
            if (dgv.Rows.Count == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCARSEG006.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    private static string Fmt(decimal v) => v.ToString("#,##0.##");

    private sealed class ComboItem
    {
        public readonly string Code, Name;
        public ComboItem(string c, string n) { Code = c; Name = n; }
        /// <summary>
        /// An empty code shows as (전체); any other item shows as code and name.
        /// </summary>
        public override string ToString() => string.IsNullOrEmpty(Code) ? "(전체)" : Code + " " + Name;
    }
}
