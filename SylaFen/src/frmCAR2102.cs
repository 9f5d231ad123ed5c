/*
 * Provides a quote ledger report on top of CarReportBase, whose overrides supply the filter panel,
 * seven grid columns, a condition caption and the search. The search reads quote headers for the
 * current business code and left-joins customer and item names, so unmatched codes show empty
 * names. Results are listed in date then customer order. Dates are re-parsed from the split
 * year/month/day boxes on each use and fall back to today when invalid.
 */
using System;
using System.Collections.Generic;
using Dapper;
using Microsoft.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>
/// 프로그램:차량견적원장
/// 옛 로직: CAR260 견적 헤더 + CAR030 거래처 명 + CAR020 품명, 기간·매출처 조건
/// </summary>
public class frmCAR2102 : CarReportBase
{
    /// <summary>
    /// Created only in BuildFilters, so ProSearch relies on BuildFilters having run first.
    /// </summary>
    private TextBox txtCust=null!;

    private TextBox txtStYY = new TextBox();
    private TextBox txtStMM = new TextBox();
    private TextBox txtStDD = new TextBox();
    private TextBox txtEdYY = new TextBox();
    private TextBox txtEdMM = new TextBox();
    private TextBox txtEdDD = new TextBox();
    private Button btnStPick = new Button();
    private Button btnEdPick = new Button();

    public frmCAR2102() : base("frmCAR2102", "견적원장(차량)")
    {
    }

    protected override void BuildFilters(Panel p)
    {
        p.Height = 48;
        p.Padding = new Padding(0);
        p.BackColor = SaleReportHelper.PanelBg;

        // The default range runs from 30 days before today through today.
        SetYmd(txtStYY, txtStMM, txtStDD, DateTime.Today.AddDays(-30));
        SetYmd(txtEdYY, txtEdMM, txtEdDD, DateTime.Today);
        SaleReportHelper.PlaceDateRangeInline(p, "견적기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
        txtCust = new TextBox
        {
            Font = new Font("굴림", 10F, FontStyle.Bold),
            BorderStyle = BorderStyle.FixedSingle,
            BackColor = Color.White
        };
        SaleReportHelper.PlaceInfoInline(p, "매출처", 326, 1, 23, txtCust, 120);
    }

    protected override void BuildColumns(DataGridView g)
    {
        // The seven columns match, in order, the seven values ProSearch adds per row, so changing
        // one list means changing the other.
        DataGridViewColumn[] cols = new[]
        {
            CarFormHelper.ColTxt("일자", 90, true, DataGridViewContentAlignment.MiddleCenter),
            CarFormHelper.ColTxt("거래처", 100, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("상호", 200, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("품번", 100, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("품명", 200, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("수량", 80, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("금액", 130, true, DataGridViewContentAlignment.MiddleRight),
        };
        g.Columns.AddRange(cols);
    }

    protected override string BuildCondition() => $"[ {StDate:yyyy-MM-dd} ~ {EdDate:yyyy-MM-dd} ]";

    private DateTime StDate => YmdOf(txtStYY, txtStMM, txtStDD);
    private DateTime EdDate => YmdOf(txtEdYY, txtEdMM, txtEdDD);

    /// <summary>
    /// Joins the trimmed parts, zero-padding month and day, and parses them exactly as yyyyMMdd.
    /// Month 3 and day 7 become 03 and 07, giving eight digits. Input that is no real date, such as
    /// month 13, yields today instead of an error.
    /// </summary>
    private static DateTime YmdOf(TextBox yy, TextBox mm, TextBox dd)
        => DateTime.TryParseExact(yy.Text.Trim() + mm.Text.Trim().PadLeft(2, '0') + dd.Text.Trim().PadLeft(2, '0'), "yyyyMMdd",
        null, System.Globalization.DateTimeStyles.None, out DateTime dt) ? dt : DateTime.Today;

    private static void SetYmd(TextBox yy, TextBox mm, TextBox dd, DateTime d)
    {
        yy.Text = d.ToString("yyyy"); mm.Text = d.ToString("MM"); dd.Text = d.ToString("dd");
    }

    protected override void ProSearch()
    {
        try
        {
            dgv.Rows.Clear();
            using SqlConnection cn = DbHelper.GetMainConnection();
            string sql = "SELECT a.ymd_260 AS ymd, a.custcd_260 AS custcd, ISNULL(c.sangho_030,'') AS sangho, "
                       + " a.jpcd_260 AS jpcd, ISNULL(j.jpnm_020,'') AS jpnm, "
                       + " a.totqty_260 AS qty, a.amt_260 AS amt "
                       + "FROM CAR260 a LEFT JOIN CAR030 c ON c.saup_030=a.saup_260 AND c.custcd_030=a.custcd_260 "
                       + " LEFT JOIN CAR020 j ON j.saup_020=a.saup_260 AND j.jpcd_020=a.jpcd_260 "
                       + "WHERE a.saup_260=@S AND a.ymd_260 BETWEEN @ST AND @ED ";
            // The customer condition is added only when the box has text, so an empty box lists
            // every customer.
            if (txtCust.Text.Trim().Length > 0) sql += "AND a.custcd_260=@C ";
            sql += "ORDER BY a.ymd_260, a.custcd_260";

            // Dates are passed as eight-digit yyyyMMdd text, and BETWEEN includes both ends. A
            // start later than the end returns no rows.
            var rows = cn.Query(sql, new { S = AppGlobals.CarSaupCD, C = txtCust.Text.Trim(),
                ST = StDate.ToString("yyyyMMdd"), ED = EdDate.ToString("yyyyMMdd") }).AsList();
            foreach (dynamic r in rows)
            {
                // Each Dapper row is read as a dictionary keyed by the aliases from the SELECT.
                IDictionary<string, object?> dict = (IDictionary<string, object?>)r;
                dgv.Rows.Add(S(dict, "ymd"), S(dict, "custcd"), S(dict, "sangho"), S(dict, "jpcd"), S(dict, "jpnm"), N(dict, "qty"), N(dict, "amt"));
            }
            lblStatus.Text = $"  조회 — 총 {dgv.Rows.Count}건";
        }
        catch (Exception ex)
        {
            // The grid was cleared before the query, so after a failure it holds no rows, or only
            // those added before the error.
            ErrorLogger.Log(Tag + ".ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
    }
}
