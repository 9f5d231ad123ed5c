/*
 * Produces a product-total release listing for one sales date, filtered by delivery department and
 * 차수. The date picker and department combo drive RefreshChasu, which lists the 차수 values that
 * exist. ProSearch then sums CAR120 '매출' quantities per product across all matching customers and
 * writes one numbered row per product plus a total row. BuildCondition renders the same filters as
 * a header string.
 */
using Dapper;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>CAR05  출고장.</summary>
public class frmCAR05 : CarReportBase
{
    private DateTimePicker dtpYmd = null!;
    private ComboBox cboBuse = null!;
    private ComboBox cboChasu = null!;
    /// <summary>
    /// When checked, the 차수 filter is left out of the ProSearch query and BuildCondition prints
    /// 차수:전체.
    /// </summary>
    private CheckBox chkAll = null!;

    public frmCAR05() : base("frmCAR05", "출고장") { }

    protected override void BuildFilters(Panel p)
    {
        p.Controls.Add(CarFormHelper.MakeLabel("매출일", new Point(8, 16), 56));
        dtpYmd = CarFormHelper.MakeDateTimePicker(new Point(66, 14));
        dtpYmd.Value = DateTime.Today;
        p.Controls.Add(dtpYmd);

        p.Controls.Add(CarFormHelper.MakeLabel("배송부서", new Point(190, 16), 64));
        cboBuse = MakeCbo(new Point(258, 14), 190);
        p.Controls.Add(cboBuse);

        p.Controls.Add(CarFormHelper.MakeLabel("차수", new Point(460, 16), 36));
        cboChasu = MakeCbo(new Point(498, 14), 90);
        p.Controls.Add(cboChasu);

        chkAll = new CheckBox { Text = "전체", Location = new Point(600, 16), Size = new Size(70, 22),
            Font = new Font("굴림", 10f, FontStyle.Bold), ForeColor = Color.FromArgb(190, 40, 40) };
        p.Controls.Add(chkAll);

        // Departments are loaded first because RefreshChasu reads BuseCode(). Wiring the handlers
        // last avoids a refresh when the defaults are set.
        LoadBuseCombo();
        RefreshChasu();
        cboBuse.SelectedIndexChanged += cboBuse_Changed;
        dtpYmd.ValueChanged += cboBuse_Changed;
    }

    private ComboBox MakeCbo(Point loc, int w) => new()
    {
        Location = loc, Size = new Size(w, 24),
        DropDownStyle = ComboBoxStyle.DropDownList,
        Font = new Font("굴림", 10f, FontStyle.Bold)
    };

    /// <summary>
    /// The leading empty-code entry stands for all departments. If the query fails, the error is
    /// logged and that entry stays selected alone.
    /// </summary>
    private void LoadBuseCombo()
    {
        cboBuse.Items.Clear();
        cboBuse.Items.Add(new CodeItem("", ""));
        try
        {
            using var cn = DbHelper.GetMainConnection();
            var dt = cn.Query<(string code, string name)>(
                "SELECT code_010 AS code, RTRIM(name_010) AS name FROM CAR010 WHERE saup_010=@S AND gubun_010='C' ORDER BY name_010",
                new { S = AppGlobals.CarSaupCD }).AsList();
            foreach (var r in dt) cboBuse.Items.Add(new CodeItem(r.code, r.name));
        }
        catch (Exception ex) { ErrorLogger.Log("frmCAR05.LoadBuseCombo", ex); }
        cboBuse.SelectedIndex = 0;
    }

    /// <summary>
    /// Repopulates the 차수 combo with a blank first item and then the distinct values for the date
    /// and department, descending, with null shown as "0".
    /// </summary>
    private void RefreshChasu()
    {
        string prev = cboChasu.Text ?? "";
        cboChasu.Items.Clear();
        cboChasu.Items.Add("");
        try
        {
            using var cn = DbHelper.GetMainConnection();
            var sb = new StringBuilder();
            sb.Append("SELECT DISTINCT t.chasu_120 FROM CAR120 t ");
            sb.Append(" INNER JOIN CAR030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
            sb.Append(" WHERE t.saup_120 = @S AND t.ymd_120 = @Y ");
            if (!string.IsNullOrEmpty(BuseCode())) sb.Append(" AND c.car_030 = @BUSE ");
            sb.Append(" ORDER BY t.chasu_120 DESC");
            var dt = cn.Query<int?>(sb.ToString(), new { S = AppGlobals.CarSaupCD, Y = Ymd(), BUSE = BuseCode() }).AsList();
            foreach (var r in dt) cboChasu.Items.Add((r ?? 0).ToString());
        }
        catch (Exception ex) { ErrorLogger.Log("frmCAR05.RefreshChasu", ex); }
        // Reselects the earlier text when it still exists. Otherwise index 0, the blank item, is
        // selected, and Val0 reads it as 0.
        int idx = cboChasu.Items.IndexOf(prev);
        cboChasu.SelectedIndex = idx >= 0 ? idx : 0;
    }

    private void cboBuse_Changed(object? sender, EventArgs e) => RefreshChasu();

    /// <summary>
    /// An empty code, from "(전체)" or no selection, means the department condition is omitted
    /// everywhere.
    /// </summary>
    private string BuseCode() => cboBuse?.SelectedItem is CodeItem ci ? ci.Code : "";
    private string Ymd() => dtpYmd.Value.ToString("yyyyMMdd");

    /// <summary>
    /// ProSearch fills cells in this order: lotnm, jpnm, danwi, unit, quantity, jpcd, orgb.
    /// </summary>
    protected override void BuildColumns(DataGridView g)
    {
        g.Columns.AddRange(new DataGridViewColumn[]
        {
            CarFormHelper.ColTxt("순번", 60, true, DataGridViewContentAlignment.MiddleCenter),
            CarFormHelper.ColTxt("위치", 100, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("품명", 300, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("단위", 70, true, DataGridViewContentAlignment.MiddleCenter),
            CarFormHelper.ColTxt("규격", 120, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("수량", 110, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("코드", 130, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("위치2", 90, true, DataGridViewContentAlignment.MiddleLeft)
        });
    }

    /// <summary>
    /// Produces a header such as "[ 매출일: yyyy-MM-dd  차수:0 ]" when no department is chosen and 차수 is
    /// blank.
    /// </summary>
    protected override string BuildCondition()
    {
        string c = $"[ 매출일: {dtpYmd.Value:yyyy-MM-dd}";
        if (cboBuse?.SelectedItem is CodeItem ci && !string.IsNullOrEmpty(ci.Code))
            c += "  배송부서:" + ci.Name;
        if (chkAll != null && chkAll.Checked) c += "  차수:전체";
        else c += "  차수:" + Val0(cboChasu.Text);
        return c + " ]";
    }

    /// <summary>
    /// Runs one grouped query and writes one row per product line, then a total row. Errors are
    /// logged and shown, and the cursor is restored in finally.
    /// </summary>
    protected override void ProSearch()
    {
        string ed = Ymd();
        string s = AppGlobals.CarSaupCD;
        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.Rows.Clear();

            var sb = new StringBuilder();
            sb.Append("SELECT dbo.fnGetSearch('0000','L', j.lot_020) AS lotnm, ");
            sb.Append("       t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.danwi_020 AS danwi, ");
            sb.Append("       j.unit_020 AS unit, j.orgb_020 AS orgb, ");
            // Quantities are added up across all customers and 차수 rows that pass the filters.
            sb.Append("       SUM(t.eaqty_120) AS eaqty ");
            sb.Append("  FROM CAR120 t ");
            sb.Append("  INNER JOIN WJ020 j  ON j.jpcd_020   = t.jpcd_120 ");
            sb.Append("  INNER JOIN CAR030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
            sb.Append(" WHERE t.saup_120 = @S AND t.ymd_120 = @ED ");
            if (!string.IsNullOrEmpty(BuseCode())) sb.Append(" AND c.car_030 = @BUSE ");
            if (chkAll == null || !chkAll.Checked) sb.Append(" AND ISNULL(t.chasu_120, 0) = @CHASU ");
            sb.Append(" AND RTRIM(t.gubun_120) = '매출' ");
            // Grouping on lot_020 lets the SELECT call fnGetSearch on it. Each distinct
            // combination of lot and product columns becomes one grid row.
            sb.Append(" GROUP BY j.lot_020, t.jpcd_120, j.jpnm_020, j.danwi_020, j.unit_020, j.orgb_020 ");
            // Rows are ordered by the raw lot_020 value and then by product name, not by the lotnm
            // text shown.
            sb.Append(" ORDER BY j.lot_020, j.jpnm_020");

            var ps = new { S = s, ED = ed, BUSE = BuseCode(), CHASU = Val0(cboChasu.Text) };
            using var cn = DbHelper.GetMainConnection();
            var rows = cn.Query<ChulRow>(sb.ToString(), ps).AsList();
            // With no rows, the status text and a message are shown and no total row is written.
            if (rows.Count == 0) { lblStatus.Text = "  조회 데이타가 없습니다."; MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }

            int cnt = 0;
            decimal tot = 0;
            foreach (var r in rows)
            {
                cnt++;
                // A SUM over only null quantities comes back null; Dz turns it into 0, which
                // ZeroToBlank shows as an empty cell.
                decimal qty = Dz(r.eaqty);
                dgv.Rows.Add(cnt.ToString(), (r.lotnm ?? "").Trim(), (r.jpnm ?? "").Trim(), (r.danwi ?? "").Trim(),
                    (r.unit ?? "").Trim(), ZeroToBlank(qty), (r.jpcd ?? "").Trim(), (r.orgb ?? "").Trim());
                tot += qty;
            }
            // The 합계 label sits in the 품명 column, which is why Cells[2] gets the highlight colour.
            int ti = dgv.Rows.Add("", "", "합계", "", "", Fmt0(tot), "", "");
            var trow = dgv.Rows[ti];
            trow.DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);
            trow.DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
            trow.Cells[2].Style.ForeColor = Color.FromArgb(20, 40, 120);

            // cnt equals the number of grouped product rows, so the status reports a count of
            // products.
            lblStatus.Text = $"  조회 완료 — {cnt:#,##0}품목  /  {dtpYmd.Value:yyyy-MM-dd}";
        }
        catch (Exception ex) { ErrorLogger.Log("frmCAR05.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
        finally { Cursor = Cursors.Default; }
    }

    private static decimal Dz(decimal? v) => v ?? 0m;
    /// <summary>
    /// For example, 1234.5 shows as "1,234.5" and 0 as an empty string.
    /// </summary>
    private static string ZeroToBlank(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
    /// <summary>
    /// Unlike ZeroToBlank, a zero total still prints as "0".
    /// </summary>
    private static string Fmt0(decimal v) => v.ToString("#,##0.##");
    /// <summary>
    /// Blank or non-numeric 차수 text yields 0, which the SQL compares with ISNULL(chasu_120, 0).
    /// </summary>
    private static int Val0(string? s) => int.TryParse((s ?? "").Trim(), out int n) ? n : 0;

    /// <summary>
    /// Trims both the code and the name. Its ToString is the combo display, showing "(전체)" for an
    /// empty code and "code name" otherwise.
    /// </summary>
    private class CodeItem
    {
        public readonly string Code, Name;
        public CodeItem(string c, string n) { Code = (c ?? "").Trim(); Name = (n ?? "").Trim(); }
        public override string ToString() => string.IsNullOrEmpty(Code) ? "(전체)" : (Code + " " + Name).Trim();
    }

    /// <summary>
    /// Properties are bound by name to the SQL aliases of the grouped query. eaqty is nullable
    /// because the SUM can be null.
    /// </summary>
    private class ChulRow
    {
        public string? lotnm { get; set; }
        public string? jpcd { get; set; }
        public string? jpnm { get; set; }
        public string? danwi { get; set; }
        public string? unit { get; set; }
        public string? orgb { get; set; }
        public decimal? eaqty { get; set; }
    }
}
