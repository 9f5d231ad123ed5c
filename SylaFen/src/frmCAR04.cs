/*
 * Builds a per-customer delivery listing for one sales date, filtered by delivery department and
 * 차수. The filter panel holds the date picker, department combo, 차수 combo and 전체 checkbox. Changing
 * the date or department makes RefreshChasu re-query the 차수 values that exist. ProSearch reads
 * CAR120 lines of gubun '매출', joined to WJ020 product data and CAR030 customer data. It writes a
 * shaded header row for each customer, numbered detail rows and a closing total row, while
 * BuildCondition repeats the same filters as text.
 */
using Dapper;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>CAR04  배송별배송장.</summary>
public class frmCAR04 : CarReportBase
{
    /// <summary>
    /// Its yyyyMMdd form from Ymd() is compared with ymd_120 in both the 차수 query and the detail
    /// query.
    /// </summary>
    private DateTimePicker dtpYmd = null!;
    private ComboBox cboBuse = null!;
    private ComboBox cboChasu = null!;
    /// <summary>
    /// When checked, ProSearch drops the 차수 condition and BuildCondition prints 차수:전체; RefreshChasu
    /// does not look at it.
    /// </summary>
    private CheckBox chkAll = null!;

    public frmCAR04() : base("frmCAR04", "배송별배송장") { }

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

        // The department list is filled before RefreshChasu because the 차수 query filters on
        // BuseCode(). The handlers are attached afterwards, so the initial date and the
        // SelectedIndex set in LoadBuseCombo trigger no extra refresh.
        LoadBuseCombo();
        RefreshChasu();
        cboBuse.SelectedIndexChanged += cboBuse_Changed;
        dtpYmd.ValueChanged += cboBuse_Changed;
    }

    /// <summary>
    /// DropDownList style limits Text to one of the Items, so cboChasu.Text is always a listed
    /// value or the blank entry.
    /// </summary>
    private ComboBox MakeCbo(Point loc, int w) => new()
    {
        Location = loc, Size = new Size(w, 24),
        DropDownStyle = ComboBoxStyle.DropDownList,
        Font = new Font("굴림", 10f, FontStyle.Bold)
    };

    /// <summary>
    /// The first entry has an empty code, shows as "(전체)" and means no department filter. The list
    /// then holds CAR010 rows with gubun_010 'C' for the current saup, ordered by name. On a
    /// database error the exception is logged and only the first entry remains, still selected.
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
        catch (Exception ex) { ErrorLogger.Log("frmCAR04.LoadBuseCombo", ex); }
        cboBuse.SelectedIndex = 0;
    }

    /// <summary>
    /// Rebuilds the 차수 list with the distinct values for the chosen date and department, highest
    /// first, after a leading blank item. Null values are listed as "0", which matches the ISNULL
    /// in ProSearch.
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
            // @BUSE is always passed to the query, but the SQL uses it only when a department is
            // chosen.
            if (!string.IsNullOrEmpty(BuseCode())) sb.Append(" AND c.car_030 = @BUSE ");
            sb.Append(" ORDER BY t.chasu_120 DESC");
            var dt = cn.Query<int?>(sb.ToString(), new { S = AppGlobals.CarSaupCD, Y = Ymd(), BUSE = BuseCode() }).AsList();
            foreach (var r in dt) cboChasu.Items.Add((r ?? 0).ToString());
        }
        catch (Exception ex) { ErrorLogger.Log("frmCAR04.RefreshChasu", ex); }
        // The earlier choice is kept if it is still listed. For example, "3" stays selected when
        // the new list is "", 5, 3, 1. Otherwise the blank item is chosen, and Val0 turns that
        // into 차수 0.
        int idx = cboChasu.Items.IndexOf(prev);
        cboChasu.SelectedIndex = idx >= 0 ? idx : 0;
    }

    /// <summary>
    /// One handler serves both the department combo and the date picker.
    /// </summary>
    private void cboBuse_Changed(object? sender, EventArgs e) => RefreshChasu();

    /// <summary>
    /// Returns "" when the "(전체)" entry or nothing is selected; the null-conditional also covers
    /// calls made before cboBuse is assigned.
    /// </summary>
    private string BuseCode() => cboBuse?.SelectedItem is CodeItem ci ? ci.Code : "";
    private string BuseName() => cboBuse?.SelectedItem is CodeItem ci ? ci.Name : "";
    private string Ymd() => dtpYmd.Value.ToString("yyyyMMdd");

    protected override void BuildColumns(DataGridView g)
    {
        g.Columns.AddRange(new DataGridViewColumn[]
        {
            CarFormHelper.ColTxt("순번", 60, true, DataGridViewContentAlignment.MiddleCenter),
            CarFormHelper.ColTxt("품번", 110, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("품명", 300, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("단위", 80, true, DataGridViewContentAlignment.MiddleCenter),
            CarFormHelper.ColTxt("박스수", 100, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("수량", 100, true, DataGridViewContentAlignment.MiddleRight),
            CarFormHelper.ColTxt("위치", 130, true, DataGridViewContentAlignment.MiddleLeft),
            CarFormHelper.ColTxt("구분", 90, true, DataGridViewContentAlignment.MiddleLeft)
        });
    }

    /// <summary>
    /// Adds the department name only for a non-empty code. The 차수 value goes through Val0, so a
    /// blank selection prints as "차수:0".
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
    /// Clears the grid, builds the SQL from the current filters, queries, then writes rows. Any
    /// exception is logged and shown, and the wait cursor is reset in finally, including on the
    /// early return for an empty result.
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
            sb.Append("SELECT t.custcd_120 AS custcd, c.sangho_030 AS sangho, ");
            sb.Append("       dbo.fnGetSearch('0000','L', j.lot_020) AS lotnm, ");
            sb.Append("       t.jpcd_120 AS jpcd, j.jpnm_020 AS jpnm, j.danwi_020 AS danwi, ");
            sb.Append("       j.unit_020 AS unit, j.orgb_020 AS orgb, t.eaqty_120 AS eaqty ");
            sb.Append("  FROM CAR120 t ");
            sb.Append("  INNER JOIN WJ020 j  ON j.jpcd_020   = t.jpcd_120 ");
            sb.Append("  INNER JOIN CAR030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S ");
            sb.Append(" WHERE t.saup_120 = @S AND t.ymd_120 = @ED ");
            if (!string.IsNullOrEmpty(BuseCode())) sb.Append(" AND c.car_030 = @BUSE ");
            // Unless 전체 is checked, rows must match the selected 차수 exactly, with a null chasu_120
            // counted as 0.
            if (chkAll == null || !chkAll.Checked) sb.Append(" AND ISNULL(t.chasu_120, 0) = @CHASU ");
            sb.Append(" AND RTRIM(t.gubun_120) = '매출' ");
            // The ordering puts each customer's lines next to each other, which the header-row
            // logic below depends on; otherwise a customer would get more than one header.
            sb.Append(" ORDER BY c.car_030, t.custcd_120, dbo.fnGetSearch('0000','L', j.lot_020), t.jpcd_120");

            var ps = new { S = s, ED = ed, BUSE = BuseCode(), CHASU = Val0(cboChasu.Text) };
            using var cn = DbHelper.GetMainConnection();
            var rows = cn.Query<DetailRow>(sb.ToString(), ps).AsList();
            // An empty result leaves the grid cleared, sets the status text, shows a message and
            // returns before any total row is added.
            if (rows.Count == 0) { lblStatus.Text = "  조회 데이타가 없습니다."; MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information); return; }

            string prevCust = "";
            int cnt = 0;
            decimal tot = 0;
            foreach (var r in rows)
            {
                string cust = (r.custcd ?? "").Trim();
                // A header row is added each time the trimmed customer code changes. It shows the
                // customer's sangho in the second column and is not counted in cnt.
                if (prevCust != cust)
                {
                    int gi = dgv.Rows.Add("", (r.sangho ?? "").Trim(), "", "", "", "", "", "");
                    var grow = dgv.Rows[gi];
                    grow.DefaultCellStyle.BackColor = Color.FromArgb(232, 240, 252);
                    grow.DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
                    grow.Cells[1].Style.ForeColor = Color.FromArgb(20, 40, 120);
                    prevCust = cust;
                }
                // cnt counts detail rows only, so 순번 runs on across customers and the status line
                // reports the same number.
                cnt++;
                decimal qty = Dz(r.eaqty);
                tot += qty;
                // Cells follow the column order from BuildColumns, so the item code goes in
                // the 품번 column and the location text goes in the 위치 column. A zero quantity shows as
                // blank.
                dgv.Rows.Add(cnt.ToString(), (r.jpcd ?? "").Trim(), (r.jpnm ?? "").Trim(), (r.danwi ?? "").Trim(),
                    (r.unit ?? "").Trim(), ZeroToBlank(qty), (r.lotnm ?? "").Trim(), (r.orgb ?? "").Trim());
            }
            // The total sums every detail quantity across all customers. It uses Fmt0 rather than
            // ZeroToBlank, so a zero total shows "0".
            int ti = dgv.Rows.Add("", "합계", "", "", "", Fmt0(tot), "", "");
            var trow = dgv.Rows[ti];
            trow.DefaultCellStyle.BackColor = Color.FromArgb(218, 228, 248);
            trow.DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
            trow.Cells[1].Style.ForeColor = Color.FromArgb(20, 40, 120);

            // The department name is appended only when a specific department is selected.
            lblStatus.Text = $"  조회 완료 — 명세 {cnt:#,##0}건  /  {dtpYmd.Value:yyyy-MM-dd}" +
                      (!string.IsNullOrEmpty(BuseCode()) ? "  배송부서:" + BuseName() : "");
        }
        catch (Exception ex) { ErrorLogger.Log("frmCAR04.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
        finally { Cursor = Cursors.Default; }
    }

    /// <summary>
    /// A null quantity, such as a null eaqty_120, becomes 0.
    /// </summary>
    private static decimal Dz(decimal? v) => v ?? 0m;
    /// <summary>
    /// Formats with thousands separators and up to two decimals, for example 1234.5 gives
    /// "1,234.5", 2.456 gives "2.46" and 0 gives "".
    /// </summary>
    private static string ZeroToBlank(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
    private static string Fmt0(decimal v) => v.ToString("#,##0.##");
    /// <summary>
    /// Parses the trimmed text, for example " 3 " gives 3, while "" or non-numeric text gives 0.
    /// </summary>
    private static int Val0(string? s) => int.TryParse((s ?? "").Trim(), out int n) ? n : 0;

    /// <summary>
    /// Holds a trimmed code and name. ToString supplies the combo's display text, for example code
    /// "A1" with name "X" shows "A1 X", and an empty code shows "(전체)".
    /// </summary>
    private class CodeItem
    {
        public readonly string Code, Name;
        public CodeItem(string c, string n) { Code = (c ?? "").Trim(); Name = (n ?? "").Trim(); }
        public override string ToString() => string.IsNullOrEmpty(Code) ? "(전체)" : (Code + " " + Name).Trim();
    }

    /// <summary>
    /// Property names match the SQL column aliases so Dapper can map each row. eaqty is nullable
    /// and is passed through Dz.
    /// </summary>
    private class DetailRow
    {
        public string? custcd { get; set; }
        public string? sangho { get; set; }
        public string? lotnm { get; set; }
        public string? jpcd { get; set; }
        public string? jpnm { get; set; }
        public string? danwi { get; set; }
        public string? unit { get; set; }
        public string? orgb { get; set; }
        public decimal? eaqty { get; set; }
    }
}
