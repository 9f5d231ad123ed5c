/*
 * Loads every customer's contract price row for one product from CAR060 into a grid, lets the user
 * change box and unit prices, and writes the rows back one at a time. Prices can be changed by
 * hand, by adding one shared amount, or by setting one value on every row. ProSearch fills the
 * grid from CAR060 joined to the customer and product masters, and UpdateRowMarker flags each row
 * that IsZeroPrice counts as zero. ProSave sends each row through SaveRowCore, which deletes
 * zero-priced rows and otherwise updates or inserts. The _useBoxGa flag, read once at
 * construction, decides for search, save, the price tools and the layout whether the box price is
 * shown and stored. Grid columns 0–8 are read by fixed index throughout, and window bounds and
 * column widths are saved to the current user's registry and restored on load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen;

/// <summary>
/// 상품별계약단가 일괄, 차량(Dapper).
/// <para>
/// CAR060 가격 테이블에 매출처(거래처)+상품별 박스가/낱개가가 등록되어 있다.
/// </para>
/// <para>
/// 이 화면은 그 CAR060 을 "상품별계약단가일괄" 로 관리한다 — 상품 하나를 조회하면
/// 그 상품을 쓰는 모든 매출처의 단가 행이 그리드로 모이고, 한번에 단가를 바로잡을 수 있다.
/// </para>
/// <para>
/// 저장은 SylaFen 자체에서 CAR060 에 직접 한다.
/// CAR060 은 키가 (saup_060, custcd_060, jpcd_060) 이므로 행별로:
///   - 단가가 0 이면 DELETE
///   - 행이 있으면 UPDATE
///   - 없으면 INSERT
/// 룰: 모든 형식 본문=굴림 10pt Bold / SqlHelper=DbHelper / KeyPreview=True /
///     버튼 라벨에 단축키 표시 / grid column.ReadOnly=true(단가 칼럼 제외) /
///     .Dock=Fill / min=(800,500) / 창크기 Registry 보존.
/// </para>
/// </summary>
public class frmCAR0064 : Form
{
    /// <summary>
    /// ProgId is the permission lookup key, the upper-cased form Tag, and the menu tab name removed
    /// on close.
    /// </summary>
    private const string ProgId = "frmCAR0064";
    /// <summary>
    /// Subkey under HKEY_CURRENT_USER that holds the window bounds, the window state and the
    /// per-column widths.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCAR0064";
    /// <summary>
    /// Set in Shown. Before that, Resize events, including those caused by SetBounds in
    /// RestoreSettings during Load, do not write settings back.
    /// </summary>
    private bool _formShown;

    /// <summary>
    /// Removes the single CAR060 row matched by the full key: business code, customer code and
    /// product code.
    /// </summary>
    private const string SqlDelete =
        "DELETE FROM CAR060 WHERE saup_060 = @Saup AND custcd_060 = @Cust AND jpcd_060 = @Jp";
    /// <summary>
    /// Used when box prices are in use. It writes both prices and the user code into sys_delete,
    /// and stamps sys_update with GETDATE as style-20 text (yyyy-mm-dd hh:mi:ss).
    /// </summary>
    private const string SqlUpdateBoxEa =
        "UPDATE CAR060 SET boxga_060 = @Boxga, eaga_060 = @Eaga,  sys_delete = @User, sys_update = CONVERT(VARCHAR(50), GETDATE(), 20) WHERE saup_060 = @Saup AND custcd_060 = @Cust AND jpcd_060 = @Jp";
    /// <summary>
    /// Used when box prices are not in use. It touches only eaga_060, so an existing boxga_060
    /// keeps its stored value.
    /// </summary>
    private const string SqlUpdateEa =
        "UPDATE CAR060 SET eaga_060 = @Eaga,  sys_delete = @User, sys_update = CONVERT(VARCHAR(50), GETDATE(), 20) WHERE saup_060 = @Saup AND custcd_060 = @Cust AND jpcd_060 = @Jp";
    /// <summary>
    /// Runs only after the matching UPDATE changed no row. The same user code fills sys_user and
    /// sys_delete, and the insert and update stamps get the same text form.
    /// </summary>
    private const string SqlInsert =
        "INSERT INTO CAR060 (saup_060, custcd_060, jpcd_060, boxga_060, eaga_060,  sys_user, sys_insert, sys_update, sys_delete) VALUES (@Saup, @Cust, @Jp, @Boxga, @Eaga, @User,  CONVERT(VARCHAR(50), GETDATE(), 20), CONVERT(VARCHAR(50), GETDATE(), 20), @User)";

    // ─── 컨트롤 ───────────────────────────────────────────
    private System.ComponentModel.IContainer components;
    private ToolStrip tsMain;
    private ToolStripButton btnSearch;
    private ToolStripButton btnSave;
    private ToolStripButton btnPrint;
    private ToolStripButton btnExcel;
    private ToolStripButton btnPrintSetup;
    private ToolStripButton btnClose;
    private Panel pnlSearch;
    private TextBox txtStCustCd;
    private TextBox txtStCustNm;
    private Button btnPickStCust;
    private TextBox txtStJpCd;
    private TextBox txtStJpNm;
    private Button btnPickStJp;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>
    /// Business code used by every query and write. A null global becomes an empty string, and
    /// surrounding spaces are dropped.
    /// </summary>
    private static string Saup => (AppGlobals.CarSaupCD ?? "").Trim();

    public frmCAR0064()
    {
        // InitializeComponent has no body; all controls, event wiring and layout come from
        // InitializeComponent_Impl.
        InitializeComponent();
        InitializeComponent_Impl();
        Load += frmCAR0064_Load;
        Shown += frmCAR0064_Shown;
        FormClosed += frmCAR0064_FormClosed;
        Resize += frmCAR0064_Resize;
    }

    /// <summary>QTY_SALE='2' 회사(박스·낱개)는 조회/저장/일괄/단가가감 모두 박스가 사용.</summary>
    private readonly bool _useBoxGa = AppSetting.QtyRuleOf("QTY_SALE", '3') == '2';

    // ─── 단가 도구(둘 다 박스가/낱개 이원화, 하단 판넬) ──────
    readonly TextBox _txtGagamBox = new();  // 가감 - 박스가♨
    readonly TextBox _txtGagamEa  = new();  // 가감 - 낱개가♨
    readonly TextBox _txtIlgwalBox = new(); // 일괄 - 박스가♨
    readonly TextBox _txtIlgwalEa  = new(); // 일괄 - 낱개가♨

    /// <summary>단가 0 판정 — 박스가 사용 시 박스가·낱개가 둘 다 0, 미사용 시 낱개가 0 이면
    /// CAR060 행 "삭제" 대상. 표시/저장 대칭 유지.</summary>
    private bool IsZeroPrice(decimal boxga, decimal eaga)
    {
        // With box prices in use, box 0 and unit 300 is kept, while box 0 and unit 0 is deleted.
        // Without box prices, a unit price of 0 deletes the row whatever the box cell holds.
        if (!_useBoxGa) return eaga == 0m;
        return boxga == 0m && eaga == 0m;
    }

    // ─── 조회 ─────────────────────────────────────────────

    private void ProSearch()
    {
        try
        {
            // The customer boxes are hidden in this layout, so stCust is normally empty and the
            // query covers every customer that has a row for the product.
            string stCust = txtStCustCd.Text.Trim();
            string stJp   = txtStJpCd.Text.Trim();

            // 상품 필수 — 전체 조회는 자료가 너무 많아 사용 제한
            if (stJp.Length == 0)
            {
                MessageBox.Show("상품을 입력해야 합니다." + Environment.NewLine + "(전체 조회 시 자료가 너무 많아 시간이 오래 걸립니다.)",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Focus returns to the product name box, where Enter or F1 opens the product
                // search.
                txtStJpNm.Focus();
                txtStJpNm.SelectAll();
                return;
            }

            // A false result ends the search before the grid is cleared, so the rows already shown
            // stay.
            if (!CarFormHelper.CheckCarSaup(Text)) return;

            // The grid is cleared before the query, so both an empty result and a query error
            // leave it empty.
            dgv.Rows.Clear();

            var sb = new StringBuilder();
            sb.AppendLine("SELECT t.custcd_060 AS custcd, c.sangho_030 AS sangho, ");
            sb.AppendLine("       t.jpcd_060   AS jpcd,   j.jpnm_020   AS jpnm, ");
            sb.AppendLine("       j.unit_020   AS unit,   j.danwi_020  AS danwi, ");
            sb.AppendLine("       t.boxga_060  AS boxga,  t.eaga_060   AS eaga ");
            sb.AppendLine("  FROM CAR060 t ");
            // LEFT JOINs keep CAR060 rows whose customer or product has no master row; their name
            // columns come back null and show as blanks.
            sb.AppendLine("  LEFT JOIN CAR030 c ON c.saup_030 = t.saup_060 AND c.custcd_030 = t.custcd_060 ");
            sb.AppendLine("  LEFT JOIN WJ020 j ON j.jpcd_020   = t.jpcd_060 ");
            sb.AppendLine(" WHERE t.saup_060 = @Saup ");
            // Filter values go in as Dapper parameters; only fixed SQL text is appended to the
            // builder.
            var p = new DynamicParameters();
            p.Add("Saup", Saup);
            if (stCust.Length > 0) { sb.AppendLine("   AND t.custcd_060 = @Cust"); p.Add("Cust", stCust); }
            // stJp is non-empty by this point because of the check above, so this product filter
            // always applies.
            if (stJp.Length > 0)   { sb.AppendLine("   AND t.jpcd_060 = @Jp");      p.Add("Jp", stJp); }
            sb.AppendLine(" ORDER BY t.custcd_060, j.jpnm_020 ASC");

            List<BulkRow> rows;
            using (var cn = DbHelper.GetMainConnection())
            {
                // Dapper maps each column to BulkRow by the lower-case aliases in the SELECT.
                rows = cn.Query<BulkRow>(sb.ToString(), p).AsList();
            }

            // With no rows, only a message and the status text change, because the grid was
            // already cleared.
            if (rows.Count == 0)
            {
                MessageBox.Show("조회 데이터가 없습니다.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                lblStatus.Text = "  조회 결과 없음";
                return;
            }

            // The wait cursor and suspended layout cover only the grid fill. The finally block
            // restores both even if adding a row throws.
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            try
            {
                int no = 0;
                foreach (var it in rows)
                {
                    no++;
                    // Cell order must match the columns built in InitializeComponent_Impl: No,
                    // product code, product name, customer code, customer name, spec, unit, box
                    // price, unit price.
                    int i = dgv.Rows.Add(
                        no,
                        it.jpcd?.Trim(), it.jpnm?.Trim(), it.custcd?.Trim(), it.sangho?.Trim(), it.unit?.Trim(), it.danwi?.Trim(),
                        FmtN(it.boxga), FmtN(it.eaga));
                    // The Tag keeps the untrimmed "customer|product" pair. ProSave reads the
                    // trimmed cell values, not this tag.
                    dgv.Rows[i].Tag = it.custcd + "|" + it.jpcd;   // 매출처|상품
                    // Overwrites cell 0 with the row index + 1 or with the delete mark, so the
                    // running number added above only seeds it.
                    UpdateRowMarker(dgv.Rows[i]);
                }
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
            // The count uses "#,##0", so 1234 rows shows as 1,234.
            lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCAR0064.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message,
                Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private static string FmtN(decimal? v)
    {
        // Null and zero both give an empty cell, so a zero price shows as blank in the grid.
        if (v is null || v == 0m) return "";
        // Whole values use N0, so 1500 gives "1,500". Others use N2 and then drop trailing zeros
        // and the dot, so 12.50 gives "12.50" and then "12.5".
        return (v.Value == Math.Truncate(v.Value)) ? v.Value.ToString("N0") : v.Value.ToString("N2").TrimEnd('0').TrimEnd('.');
    }

    /// <summary>
    /// CAR060 한 행 저장.
    /// <para>
    /// 단가 0(IsZeroPrice) 이면 CAR060 행을 DELETE 하고 true 를 돌려준다.
    /// 그 밖에는 UPDATE 먼저 → 0건이면 INSERT 하고 false 를 돌려준다.
    /// </para></summary>
    private bool SaveRowCore(IDbConnection cn, string cust, string jp, decimal boxga, decimal eaga)
    {
        // Each call handles one row on the caller's open connection. No transaction is opened, so
        // each statement commits on its own.
        string eUser = AppGlobals.EmpCd;
        if (IsZeroPrice(boxga, eaga))
        {
            // If no row exists for the key, the DELETE affects nothing, but the call still returns
            // true.
            cn.Execute(SqlDelete, new { Cust = cust, Saup = Saup, Jp = jp });
            return true;
        }

        // 갱신(UPDATE) 먼저 → 0건이면 입력(INSERT).
        // [박스 매출 미사용회사] boxga는 갱신하지 않는다(기존 행 보존).
        var ep = new { Cust = cust, Saup = Saup, Jp = jp, Boxga = _useBoxGa ? boxga : 0, Eaga = eaga, User = eUser };
        // Execute returns the affected row count; 0 means no row exists for this key, so the same
        // parameters drive the INSERT. Without box prices, the INSERT stores Boxga as 0, and
        // SqlUpdateEa does not read it.
        if (cn.Execute(_useBoxGa ? SqlUpdateBoxEa : SqlUpdateEa, ep) == 0)
            cn.Execute(SqlInsert, ep);
        // False means the row remains both in CAR060 and on screen.
        return false;
    }

    // 조회한 자료 전체 저장.
    private void ProSave()
    {
        // Commits any cell still being edited, so a value the user is still typing is included in
        // the save.
        dgv.EndEdit();
        // The product code must still be present. Editing the product name after a search clears
        // the code and so blocks saving.
        if (txtStJpCd.Text.Trim().Length == 0)
        {
            MessageBox.Show("상품을 입력해야 합니다." + Environment.NewLine + "상품을 조회한 뒤 저장하세요.",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            txtStJpNm.Focus();
            txtStJpNm.SelectAll();
            return;
        }
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("저장할 자료가 없습니다.",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        // A false result from CheckCarSaup stops the save before any connection is opened.
        if (!CarFormHelper.CheckCarSaup(Text)) return;

        try
        {
            Cursor = Cursors.WaitCursor;
            int ok = 0, deleted = 0;
            // Rows to drop from the grid are collected here and removed after the loop, so
            // dgv.Rows is not changed while foreach is walking it.
            var removed = new List<DataGridViewRow>();

            // 행마다 SaveRowCore 로 SylaFen 자체 저장.
            using (var cn = DbHelper.GetMainConnection())
            {
                foreach (DataGridViewRow dr in dgv.Rows)
                {
                    // Cells are read by fixed index: 1 is the product code, 3 is the customer
                    // code, 7 is the box price and 8 is the unit price.
                    string prod = dr.Cells[1].Value?.ToString();
                    string cust = dr.Cells[3].Value?.ToString();
                    // Rows missing either key are skipped and counted in neither total.
                    if (string.IsNullOrEmpty(cust) || string.IsNullOrEmpty(prod)) continue;
                    // Blank or unparsable price text reads as 0, which can make the row a delete.
                    decimal boxga = ParseDec(dr.Cells[7].Value);
                    decimal eaga  = ParseDec(dr.Cells[8].Value);

                    if (SaveRowCore(cn, cust, prod, boxga, eaga))
                    {
                        deleted++;
                        // 단가 0 행은 DB 에서 삭제됐으므로 화면 행도 제거.
                        removed.Add(dr);
                    }
                    else ok++;
                }
            }
            // Reached only when every row saved. If an exception occurs midway, rows already
            // written stay in the database and the grid keeps all its rows.
            foreach (var r in removed) dgv.Rows.Remove(r);

            // For example, 10 saved rows of which 2 had zero prices shows "저장 완료 — 8건 (단가 0 삭제
            // 2건)".
            lblStatus.Text = deleted > 0 ? $"  저장 완료 — {ok}건 (단가 0 삭제 {deleted}건)" : $"  저장 완료 — {ok}건";
            MessageBox.Show("일괄 저장이 완료되었습니다.",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCAR0064.ProSave", ex);
            MessageBox.Show("저장 오류: " + ex.Message,
                Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { Cursor = Cursors.Default; }
    }

    private static decimal ParseDec(object v)
    {
        // Thousands commas are stripped before parsing, so "1,500" gives 1500. Null, empty or
        // unparsable text gives 0.
        if (v is null) return 0m;
        return decimal.TryParse(v.ToString().Replace(",", "").Trim(), out var d) ? d : 0m;
    }

    /// <summary>단가 0(IsZeroPrice)이면 "삭제" 마킹. 표시/저장 대칭.</summary>
    private void UpdateRowMarker(DataGridViewRow row)
    {
        // Prices are read back from the display text with ParseDec, so the mark always agrees with
        // what ProSave will parse.
        decimal boxga = ParseDec(row.Cells[7].Value);
        decimal eaga  = ParseDec(row.Cells[8].Value);
        if (IsZeroPrice(boxga, eaga))
        {
            row.DefaultCellStyle.ForeColor = Color.Red;
            // The mark goes into column 0, which InitializeComponent_Impl hides. The red fore
            // colour on the whole row is what stays visible.
            row.Cells[0].Value = "삭제";
            row.Cells[0].Style.ForeColor = Color.Red;
            row.Cells[0].Style.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        }
        else
        {
            row.DefaultCellStyle.ForeColor = Color.Black;
            // A restored row is numbered by its current grid position, not by its place in the
            // query result.
            row.Cells[0].Value = (row.Index + 1).ToString();
            row.Cells[0].Style.ForeColor = Color.Black;
        }
    }

    // 셀 편집 완료 시 — 단가 0 표시 실시간 반영.
    private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
        // Edits in the header row (index -1) are ignored.
        if (e.RowIndex < 0) return;
        UpdateRowMarker(dgv.Rows[e.RowIndex]);
    }

    private string BuildReportCondition()
    {
        // With product A01 named "Apple", the result is "[ 상품: A01 Apple ]". The customer part
        // comes first when present, parts are joined by three spaces, and with no codes the result
        // is empty.
        var parts = new List<string>();
        string stCust = txtStCustCd.Text.Trim();
        string stJp   = txtStJpCd.Text.Trim();
        if (stCust.Length > 0) parts.Add("매출처: " + stCust + " " + txtStCustNm.Text.Trim());
        if (stJp.Length > 0)   parts.Add("상품: " + stJp + " " + txtStJpNm.Text.Trim());
        return parts.Count > 0 ? "[ " + string.Join("   ", parts) + " ]" : "";
    }

    // ─── 버튼 ─────────────────────────────────────────────

    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    /// <summary>
    /// Asks for confirmation before saving; the F8 key in ProcessCmdKey shows the same prompt.
    /// </summary>
    private void btnSave_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show("저장 하겠습니까?", "확인",
            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            ProSave();
    }
    /// <summary>
    /// Print and Excel export both receive the form title and the condition text from
    /// BuildReportCondition.
    /// </summary>
    private void btnPrint_Click(object sender, EventArgs e)
        => GridReportHelper.PrintGrid(this, dgv, Text, BuildReportCondition());
    private void btnExcel_Click(object sender, EventArgs e)
        => GridReportHelper.ExcelExport(this, dgv, Text, BuildReportCondition());
    private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    // ─── 검색 패널: ▶행 텍스트박스 이벤트 ──────────────

    private void btnPickStCust_Click(object sender, EventArgs e) => DoCustSearch();
    private void btnPickStJp_Click(object sender, EventArgs e) => DoJepumSearch();

    /// <summary>
    /// Leaving the code box looks up the name. AutoFillCustNm restores the code that the name
    /// change clears.
    /// </summary>
    private void txtStCustCd_Leave(object sender, EventArgs e)
        => AutoFillCustNm(txtStCustCd, txtStCustNm);

    private void txtStJpCd_Leave(object sender, EventArgs e)
        => AutoFillJpNm(txtStJpCd, txtStJpNm);

    /// <summary>상품 품명 — 바꾸면 품번 비움.</summary>
    private void txtStJpNm_TextChanged(object sender, EventArgs e)
    {
        // Any change of the name clears the code, so an old code can never be searched under a blank
        // or different name.
        txtStJpCd.Text = "";
    }

    /// <summary>매출처 상호 — 바꾸면 코드 비움.</summary>
    private void txtStCustNm_TextChanged(object sender, EventArgs e)
    {
        // Same rule as the product pair: any change to the customer name drops the customer code.
        txtStCustCd.Text = "";
    }

    private void txtStNm_Enter(object sender, EventArgs e)
    {
        // Empty boxes are left alone. Otherwise SelectAll is queued with BeginInvoke, so it runs
        // after the Enter event has finished.
        if (sender is TextBox tb && tb.Text.Length > 0)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    private void txtStCustCd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            // SuppressKeyPress keeps the Enter key from reaching the text box. The search runs
            // first, then focus moves to the product name.
            e.SuppressKeyPress = true;
            ProSearch();
            txtStJpNm.Focus();
        }
    }

    private void txtStCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoCustSearch();
            return;
        }
        if (e.KeyCode == Keys.F1)
        {
            // 검색 입력란의 F1은 검색으로 처리 — 폼 단축키로 빠지지 않게 핸들 처리.
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoCustSearch();
            return;
        }
    }

    private void DoCustSearch()
    {
        // An empty name opens no search dialog; the user is simply returned to the box.
        string key = (txtStCustNm.Text ?? "").Trim();
        if (key.Length == 0)
        {
            txtStCustNm.Focus();
            return;
        }

        if (!CarFormHelper.CheckCarSaup(Text)) return;

        try
        {
            // A null result means nothing was chosen, and the name is reselected for another try.
            var hit = CarCustSearchHelper.SearchSales(key);
            if (hit is null)
            {
                txtStCustNm.Focus();
                txtStCustNm.SelectAll();
                return;
            }

            // The name is set first, which clears the code through TextChanged. The code is
            // written afterwards so that it survives.
            txtStCustNm.Text = (hit.Name ?? "").Trim();
            txtStCustCd.Text = (hit.Code ?? "").Trim();

            // The search reruns only when a product code is present, which avoids the
            // product-required message.
            if (txtStJpCd.Text.Trim().Length > 0) ProSearch();
            txtStJpNm.Focus();
        }
        catch (Exception ex)
        {
            // Errors here are only logged; no message is shown to the user.
            ErrorLogger.Log("frmCAR0064.DoCustSearch", ex);
        }
    }

    private void txtStJpCd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            // Searches with the code exactly as typed. The name box is filled only when focus
            // leaves the code box.
            ProSearch();
        }
    }

    /// <summary>상품 품명 Enter/F1 — 공유 상품 검색 창.</summary>
    private void txtStJpNm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoJepumSearch();
            return;
        }
        if (e.KeyCode == Keys.F1)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            DoJepumSearch();
            return;
        }
    }

    /// <summary>품명으로 상품 검색 창을 표시하고 선택 결과(품번/품명)를 반영해 조회한다.
    /// 품명이 비어 있으면 바로 조회한다.</summary>
    private void DoJepumSearch()
    {
        string key = (txtStJpNm.Text ?? "").Trim();
        // An empty name goes straight to ProSearch, which shows the product-required message
        // unless a code was typed.
        if (key.Length == 0) { ProSearch(); return; }

        // A null result means the search window was closed without a choice; the name is then
        // reselected.
        var hit = JepumSearchHelper.Search(key, "", "매출처", "", "", "B", this);
        if (hit is null) { txtStJpNm.SelectAll(); return; }

        // The name is set before the code for the same TextChanged reason as in DoCustSearch.
        txtStJpNm.Text = hit.JpNm;
        txtStJpCd.Text = hit.JpCd;
        ProSearch();
        FocusFirstPrice();
    }

    /// <summary>조회 후 커서를 그리드 첫 행 단가 셀로 이동한다.
    /// 칼럼: No0·품번1·품명2·코드3·상호4·규격5·단위6·박스가7·낱개가8.</summary>
    private void FocusFirstPrice()
    {
        if (dgv.Rows.Count == 0) { txtStJpNm.Focus(); txtStJpNm.SelectAll(); return; }
        // In box mode the cursor lands on column 7 (box price); otherwise it lands on column 8
        // (unit price).
        int priceCol = _useBoxGa ? 7 : 8;   // 박스가 사용: 박스가(7), 미사용: 낱개가(8)
        // If that column is hidden, focus stays where it is.
        if (!dgv.Columns[priceCol].Visible) return;
        dgv.Focus();
        // Setting CurrentCell selects that cell and scrolls it into view.
        dgv.CurrentCell = dgv.Rows[0].Cells[priceCol];
    }

    /// <summary>매출처명 조회 (코드 칸을 벗어날 때).</summary>
    private void AutoFillCustNm(TextBox cd, TextBox nm)
    {
        string code = cd.Text.Trim();
        // An empty code blanks the name; the TextChanged that follows clears a code that is
        // already empty.
        if (code.Length == 0) { nm.Text = ""; return; }
        try
        {
            using var cn = DbHelper.GetMainConnection();
            string sql = "SELECT sangho_030 FROM CAR030 WHERE saup_030 = @S AND custcd_030 = @C";
            // QueryFirstOrDefault gives null when no customer matches, and that shows as an empty
            // name.
            nm.Text = cn.QueryFirstOrDefault<string?>(sql, new { S = Saup, C = code }) ?? "";
            // Setting the name cleared the code; a found name puts it back.
            if (nm.Text.Trim().Length > 0) cd.Text = code;
        }
        catch { }
    }

    /// <summary>상품명 조회.</summary>
    private void AutoFillJpNm(TextBox cd, TextBox nm)
    {
        string code = cd.Text.Trim();
        if (code.Length == 0) { nm.Text = ""; return; }
        try
        {
            using var cn = DbHelper.GetMainConnection();
            string sql = "SELECT jpnm_020 FROM WJ020 WHERE jpcd_020 = @C";
            nm.Text = cn.QueryFirstOrDefault<string?>(sql, new { C = code }) ?? "";
            // Same restore as for customers. An unknown code leaves both boxes empty, because the
            // code cleared by the name change is not put back.
            if (nm.Text.Trim().Length > 0) cd.Text = code;
        }
        catch { }
    }

    // ─── 창 크기/위치 (크기 변경·닫을 때 레지스트리 저장) ─────

    private void SaveAllSettings()
    {
        try
        {
            // CreateSubKey opens the key or creates it, so the first save builds it.
            using var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (rk is null) return;
            rk.SetValue("FORM_LEFT",   Left,        RegistryValueKind.DWord);
            rk.SetValue("FORM_TOP",    Top,         RegistryValueKind.DWord);
            rk.SetValue("FORM_WIDTH",  Width,       RegistryValueKind.DWord);
            rk.SetValue("FORM_HEIGHT", Height,      RegistryValueKind.DWord);
            // Stored as an int; RestoreSettings acts only on Maximized.
            rk.SetValue("FORM_STATE",  (int)WindowState, RegistryValueKind.DWord);
            // One value is stored per column index, so the saved widths assume the same column
            // count and order on restore.
            for (int i = 0; i < dgv.Columns.Count; i++)
                rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width, RegistryValueKind.DWord);
        }
        catch (Exception ex) { ErrorLogger.Log("frmCAR0064.SaveAllSettings", ex); }
    }

    private void RestoreSettings()
    {
        try
        {
            // OpenSubKey returns null when nothing was ever saved; the form then keeps the
            // 1300x800 size set in InitializeComponent_Impl.
            using var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (rk is null) return;

            int w = RegGetInt(rk, "FORM_WIDTH",   1200);
            int h = RegGetInt(rk, "FORM_HEIGHT",  720);
            int x = RegGetInt(rk, "FORM_LEFT",    60);
            int y = RegGetInt(rk, "FORM_TOP",     60);
            // Widths and heights are raised to at least the minimum size, so a stored 600x400
            // becomes 800x500.
            w = Math.Max(w, MinimumSize.Width);
            h = Math.Max(h, MinimumSize.Height);
            var screen = Screen.PrimaryScreen.WorkingArea;
            // Guards against off-screen positions. On a 1920-wide primary working area, x = 1800
            // is past 1720 and resets to 60; negative values also reset.
            if (x < 0 || x > screen.Width  - 200) x = 60;
            if (y < 0 || y > screen.Height - 200) y = 60;
            SetBounds(x, y, w, h);

            // Only Maximized is restored; Minimized or any other stored value opens the form as
            // Normal.
            WindowState = RegGetInt(rk, "FORM_STATE", (int)FormWindowState.Normal) == (int)FormWindowState.Maximized
                          ? FormWindowState.Maximized : FormWindowState.Normal;

            // Column widths are restored only when at least the column 0 width was saved.
            if (rk.GetValue("COL_W_0") != null)
            {
                // FillWeight 방식이면 사용자 드래그 폭 복원이 안 된다.
                dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                for (int i = 0; i < dgv.Columns.Count; i++)
                {
                    int sw = RegGetInt(rk, $"COL_W_{i}", 0);
                    // Stored widths of 10 or less, including the default 0 for a missing value,
                    // keep the built-in width.
                    if (sw > 10) dgv.Columns[i].Width = sw;
                }
            }
        }
        catch (Exception ex) { ErrorLogger.Log("frmCAR0064.RestoreSettings", ex); }
    }

    private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
    {
        object? v = rk.GetValue(name);
        if (v is null) return defaultVal;
        // A missing value or text that is not an integer returns the default.
        return int.TryParse(v.ToString(), out int n) ? n : defaultVal;
    }

    // ─── 이벤트: 폼 라이프사이클 ───────────────────────────

    private void frmCAR0064_Load(object? sender, EventArgs e)
    {
        // Permissions are applied first, then the saved size and column widths are restored.
        ApplyMenuPermission();
        RestoreSettings();
    }

    private void frmCAR0064_Shown(object? sender, EventArgs e)
    {
        // From here on, Resize events save settings.
        _formShown = true;
        txtStJpNm.Focus();
    }

    private void frmCAR0064_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Skipped when minimized, so minimized bounds do not overwrite the last real size.
        if (WindowState != FormWindowState.Minimized)
            SaveAllSettings();
        (MdiParent as frmMain)?.RemoveMenuTab(ProgId.ToUpperInvariant());
    }

    private void frmCAR0064_Resize(object? sender, EventArgs e)
    {
        // Resizes that happen before Shown are ignored.
        if (!_formShown) return;
        if (WindowState == FormWindowState.Minimized) return;
        SaveAllSettings();
    }

    // ─── 단축키(F6=조회/F8=저장/F9=인쇄/F10=엑셀/F12=설정/ESC=닫기) ──

    protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
    {   // 보호키 ── F6조회 F8저장 F9인쇄 F10엑셀 F12설정
        // keyData includes modifier keys, so combinations such as Shift+F6 match no case and go to
        // the base handler.
        switch (keyData)
        {
            // When a button is hidden for lack of permission, its key falls through to the base
            // handler instead of acting.
            case Keys.F6:
                if (btnSearch.Visible) { ProSearch(); return true; }
                break;
            case Keys.F8:
                if (btnSave.Visible)
                {
                    if (MessageBox.Show("저장 하겠습니까?", "확인",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProSave();
                    return true;
                }
                break;
            case Keys.F9:
                if (btnPrint.Visible)
                {
                    GridReportHelper.PrintGrid(this, dgv, Text, BuildReportCondition());
                    return true;
                }
                break;
            case Keys.F10:
                if (btnExcel.Visible)
                {
                    GridReportHelper.ExcelExport(this, dgv, Text, BuildReportCondition());
                    return true;
                }
                break;
            // F12 and Escape act whatever the button visibility.
            case Keys.F12:
                AppGlobals.ShowPrinterSetupDialog(this);
                return true;  // 인쇄설정
            case Keys.Escape:
                Close();
                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ══ 권한 ══════════════════════════════════════════════

    private void ApplyMenuPermission()
    {
        // An empty key leaves every button at its default visibility. Bit 5 controls both print
        // and printer setup, and Close is never hidden here.
        string useKey = CarFormHelper.GetUseKey(ProgId);
        if (string.IsNullOrEmpty(useKey)) return;
        btnSearch.Visible     = CarFormHelper.HasBit(useKey, 1);
        btnSave.Visible       = CarFormHelper.HasBit(useKey, 3);
        btnPrint.Visible      = CarFormHelper.HasBit(useKey, 5);
        btnPrintSetup.Visible = CarFormHelper.HasBit(useKey, 5);
        btnExcel.Visible      = CarFormHelper.HasBit(useKey, 6);
    }

    /// <summary>조회 결과(상품별 계약단가) 한 행 — 상품 + 매출처×단가(CAR060 ⋈ 상품/거래처 마스터).</summary>
    private class BulkRow
    {
        /// <summary>
        /// Property names match the SELECT aliases exactly. The prices are nullable, so a null
        /// database value maps to null.
        /// </summary>
        public string? custcd { get; set; }
        public string? sangho { get; set; }
        public string? jpcd   { get; set; }
        public string? jpnm   { get; set; }
        public string? unit   { get; set; }
        public string? danwi  { get; set; }
        public decimal? boxga { get; set; }
        public decimal? eaga  { get; set; }
    }

    // ─── 화면 구성 ─────────────────────────────────────

    private void InitializeComponent()
    {
    }

    private void InitializeComponent_Impl()
    {
        // Runs after the field initializers, so _useBoxGa and the four price boxes already exist
        // when the layout reads them.
        tsMain = new ToolStrip();
        btnSearch = new ToolStripButton();
        btnSave = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();
        pnlSearch = new Panel();
        txtStCustCd = new TextBox();
        txtStCustNm = new TextBox();
        btnPickStCust = new Button();
        txtStJpCd = new TextBox();
        txtStJpNm = new TextBox();
        btnPickStJp = new Button();
        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        btnSearch.Click += btnSearch_Click;
        btnSave.Click += btnSave_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        txtStCustCd.Leave += txtStCustCd_Leave;
        txtStCustCd.KeyDown += txtStCustCd_KeyDown;
        txtStCustNm.TextChanged += txtStCustNm_TextChanged;
        txtStCustNm.Enter += txtStNm_Enter;
        txtStCustNm.KeyDown += txtStCustNm_KeyDown;
        btnPickStCust.Click += btnPickStCust_Click;
        txtStJpCd.Leave += txtStJpCd_Leave;
        txtStJpCd.KeyDown += txtStJpCd_KeyDown;
        txtStJpNm.TextChanged += txtStJpNm_TextChanged;
        txtStJpNm.Enter += txtStNm_Enter;
        txtStJpNm.KeyDown += txtStJpNm_KeyDown;
        btnPickStJp.Click += btnPickStJp_Click;
        // CellEndEdit keeps the delete mark current after every manual edit.
        dgv.CellEndEdit += dgv_CellEndEdit;

        SuspendLayout();
        Text = "상품별계약단가일괄(차량)";
        Tag = ProgId.ToUpperInvariant();
        BackColor = Color.FromArgb(240, 242, 248);
        // With AutoScaleMode set to None, all sizes and positions are fixed pixels.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(800, 500);
        KeyPreview = true;
        ImeMode = ImeMode.Hangul;
        WindowState = FormWindowState.Normal;
        Size = new Size(1300, 800);

        // 툴바
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Padding = new Padding(2, 0, 0, 0);
        tsMain.ImageScalingSize = new Size(20, 20);
        tsMain.Renderer = new DarkRenderer();
        ToolBarHelper.SetTsBtn(btnSearch,     "조회(F6)",  DrawIcon_Search(), ToolBarHelper.TbColorSearch);
        ToolBarHelper.SetTsBtn(btnSave,       "저장(F8)",  DrawIcon_Save(),   ToolBarHelper.TbColorSave);
        ToolBarHelper.SetTsBtn(btnPrint,      "인쇄(F9)",  DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
        ToolBarHelper.SetTsBtn(btnExcel,      "엑셀(F10)", DrawIcon_Excel(),  ToolBarHelper.TbColorExcel);
        ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(),  ToolBarHelper.TbColorPrintSetup);
        ToolBarHelper.SetTsBtn(btnClose,      "종료(ESC)", DrawIcon_Close(),  ToolBarHelper.TbColorClose);
        tsMain.Items.AddRange(new ToolStripItem[]
        {
            btnSearch, new ToolStripSeparator(),
            btnSave, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
            btnClose
        });

        // 검색 판넬
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 54;
        pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
        pnlSearch.Padding = new Padding(0, 2, 4, 2);
        // x is the left edge of the product group. 200 (name) + 60 (code) + an 8-pixel gap places
        // the price bar at 268.
        int x = 0;
        AddHdr(pnlSearch, "상품", x, 2, 260);
        SetupCdNm(txtStJpCd, txtStJpNm, btnPickStJp, x, 24);
        txtStJpNm.ImeMode = ImeMode.Hangul;
        // 매출처 입력칸은 숨김
        foreach (Control c in new Control[] { txtStCustCd, txtStCustNm, btnPickStCust })
        {
            // The customer controls get zero size and stay hidden; their events are still wired,
            // but the user cannot reach them.
            c.Location = new Point(0, 0);
            c.Size = new Size(0, 0);
            c.Visible = false;
        }
        pnlSearch.Controls.AddRange(new Control[] { txtStJpCd, txtStJpNm, btnPickStJp });
        BuildDangaBar(pnlSearch, x + 200 + 60 + 8);

        // 그리드
        dgv.Dock = DockStyle.Fill;
        dgv.BackgroundColor = Color.White;
        dgv.BorderStyle = BorderStyle.None;
        dgv.RowHeadersVisible = false;
        dgv.AllowUserToAddRows = false;
        dgv.AllowUserToDeleteRows = false;
        dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
        dgv.Font = new Font("굴림", 10.0f, FontStyle.Bold);
        dgv.GridColor = Color.FromArgb(210, 215, 230);
        dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
        // Auto sizing is off, so fixed widths and any widths restored from the registry hold.
        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        dgv.EnableHeadersVisualStyles = false;
        dgv.ColumnHeadersHeight = 28;
        dgv.RowTemplate.Height = 30;
        var hs = dgv.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
        dgv.DefaultCellStyle.SelectionForeColor = Color.Black;

        dgv.Columns.AddRange(new DataGridViewColumn[]
        {
            ColTxt("No",     40,  DataGridViewContentAlignment.MiddleCenter, true),
            ColTxt("품번",   100, DataGridViewContentAlignment.MiddleLeft,   true),
            ColTxt("품명",   220, DataGridViewContentAlignment.MiddleLeft,   true),
            ColTxt("코드",   100, DataGridViewContentAlignment.MiddleLeft,   true),
            ColTxt("상호",   200, DataGridViewContentAlignment.MiddleLeft,   true),
            ColTxt("규격",   100, DataGridViewContentAlignment.MiddleLeft,   true),
            ColTxt("단위",   60,  DataGridViewContentAlignment.MiddleCenter, true),
            ColTxt("박스가", 90,  DataGridViewContentAlignment.MiddleRight,  false),
            ColTxt("낱개가", 90,  DataGridViewContentAlignment.MiddleRight,  false),
        });
        // No, product code and product name are hidden; the product is identified in the search
        // panel.
        dgv.Columns[0].Visible = false;
        dgv.Columns[1].Visible = false;
        dgv.Columns[2].Visible = false;
        if (_useBoxGa)
        {
            // In box mode, a group header titled 단가 spans columns 7 and 8, with sub-captions 박스
            // and 낱개.
            GridGroupHeader.Attach(dgv,
                new (string, int[])[] { ("단가", new[] { 7, 8 }) },
                new Dictionary<int, string> { [7] = "박스", [8] = "낱개" });
        }
        else
        {
            // Without box prices, column 7 cannot be edited and is passed to
            // GridColumnChooser.SetSystemHidden.
            dgv.Columns[7].ReadOnly = true;
            GridColumnChooser.SetSystemHidden(dgv.Columns[7], true);
        }

        // 상태줄
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10.0f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docked controls added later are laid out first. The status strip and toolbar take the
        // edges, the search panel sits under the toolbar, and the grid fills what is left.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);
        ResumeLayout(false);
        PerformLayout();
    }

    protected override void Dispose(bool disposing)
    {
        try
        {
            // Disposes the component container if one exists; base disposal always runs through
            // the finally block.
            if (disposing && components != null) components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    // ─── 단가 판넬: 가감(부호) / 일괄(초기화) ───────────────

    /// <summary>위에서부터: 단가가감 — 일괄. 버튼은 host 기준 x(기본 268)에, 박스가/낱개가 입력은 그 오른쪽에 둔다.</summary>
    private void BuildDangaBar(System.Windows.Forms.Control host, int x)
    {
        var bf = new Font("굴림", 10.0f, FontStyle.Bold);
        var btnBack = Color.FromArgb(80, 100, 140);

        // Local helper that places a 72x24 button at column x and the given row.
        Button AddDangaBtn(string cap, int y, EventHandler onClick)
        {
            var b = new Button
            {
                Text = cap, Size = new Size(72, 24), Location = new Point(x, y),
                Font = bf, FlatStyle = FlatStyle.Flat,
                BackColor = btnBack, ForeColor = Color.White, TabStop = false
            };
            b.Click += onClick;
            host.Controls.Add(b);
            return b;
        }

        void AddDanga(TextBox tb, int bx, int y, string hint)
        {
            // Each price box is 56x24, right-aligned, in the same font as the buttons.
            tb.Location = new Point(bx, y); tb.Size = new Size(56, 24);
            tb.Font = bf; tb.TextAlign = HorizontalAlignment.Right; tb.BackColor = Color.White;
            host.Controls.Add(tb);
        }

        // 가감(부호)
        AddDangaBtn("단가가감", 1, (s2, e2) => ApplyDangaGagam());
        AddDanga(_txtGagamBox, x + 72, 1, "박스가");
        AddDanga(_txtGagamEa,  x + 72 + 56, 1, "낱개가");

        // 일괄(초기화)
        AddDangaBtn("단가일괄", 27, (s2, e2) => ApplyDangaIlgwal());
        AddDanga(_txtIlgwalBox, x + 72, 27, "박스가");
        AddDanga(_txtIlgwalEa,  x + 72 + 56, 27, "낱개가");

        // Called after the boxes are placed, because SetDangaBox reads their current position.
        SetDangaBox(_txtGagamBox, _txtGagamEa);
        SetDangaBox(_txtIlgwalBox, _txtIlgwalEa);
    }

    /// <summary>박스가 사용 여부로 박스가 입력칸을 숨긴다(미사용 시 낱개가가 박스 위치까지 차지).</summary>
    private void SetDangaBox(TextBox boxGa, TextBox eaGa)
    {
        // Without box prices, the unit box moves to the box slot's left edge and widens to 112,
        // covering both slots.
        int bx = boxGa.Left, y = boxGa.Top;
        boxGa.Visible = _useBoxGa;     // Tab 순서에 남지 않게
        boxGa.TabStop = _useBoxGa;
        if (!_useBoxGa) eaGa.SetBounds(bx, y, 56 + 56, 24);
    }

    private void ApplyDangaGagam()
    {
        if (!HasRows()) return;
        dgv.EndEdit();
        // Amounts may be negative; a blank box counts as 0.
        decimal boxDelta = ParseDanga(_txtGagamBox.Text);
        decimal eaDelta = ParseDanga(_txtGagamEa.Text);
        foreach (DataGridViewRow r in dgv.Rows)
        {
            if (r.IsNewRow) continue;
            if (_useBoxGa)
            {
                decimal nb = ParseDanga(r.Cells[7].Value?.ToString()) + boxDelta;
                // Results below zero are clamped. For example, 1,000 + (-1,500) = -500 becomes 0
                // and shows as "0", and UpdateRowMarker then marks the row for deletion.
                r.Cells[7].Value = FmtPrice(nb < 0 ? 0 : nb);
            }
            decimal ne = ParseDanga(r.Cells[8].Value?.ToString()) + eaDelta;
            r.Cells[8].Value = FmtPrice(ne < 0 ? 0 : ne);
            UpdateRowMarker(r);
        }
        // Only the grid changes here; CAR060 is written only when the user saves.
        lblStatus.Text = $"  단가가감 적용 — 박스 {FmtPrice(boxDelta)} / 낱개 {FmtPrice(eaDelta)}   (저장(F8) 해야 반영됩니다)";
    }

    private void ApplyDangaIlgwal()
    {
        if (!HasRows()) return;
        dgv.EndEdit();
        decimal boxPrice = ParseDanga(_txtIlgwalBox.Text);
        // A blank box parses as 0, so leaving the unit price empty sets every unit price to 0.
        // Without box prices, that marks every row for deletion.
        decimal eaPrice = ParseDanga(_txtIlgwalEa.Text);
        foreach (DataGridViewRow r in dgv.Rows)
        {
            if (r.IsNewRow) continue;
            if (_useBoxGa) r.Cells[7].Value = FmtPrice(boxPrice);
            r.Cells[8].Value = FmtPrice(eaPrice);
            UpdateRowMarker(r);
        }
        lblStatus.Text = $"  단가일괄 적용 — 박스 {FmtPrice(boxPrice)} / 낱개 {FmtPrice(eaPrice)}   (저장(F8) 해야 반영됩니다)";
    }

    private bool HasRows()
    {
        // Returns true at the first data row; otherwise it shows a message and returns false.
        foreach (DataGridViewRow r in dgv.Rows) if (!r.IsNewRow) return true;
        MessageBox.Show("조회된 자료가 없습니다." + Environment.NewLine + "상품을 조회한 뒤 사용하세요.",
            Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return false;
    }

    private static decimal ParseDanga(string? t)
        => (!string.IsNullOrWhiteSpace(t) && decimal.TryParse(t.Replace(",", "").Trim(), out var d)) ? d : 0m;
    /// <summary>
    /// Formats 1234.5 as "1,234.5" and 0 as "0". Unlike FmtN, zero shows as "0" rather than blank,
    /// and ParseDec reads both forms as 0.
    /// </summary>
    private static string FmtPrice(decimal d) => d.ToString("#,##0.##");

    // ─── 검색 패널 UI 헬퍼 ──────────────────────────────

    private static void AddHdr(System.Windows.Forms.Control parent, string text, int x, int y, int w)
    {
        // Caption label with a fixed 22-pixel height, centred text and a single border.
        var lb = new System.Windows.Forms.Label
        {
            Text = text,
            Font = new Font("굴림", 10.0f, FontStyle.Bold),
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle
        };
        lb.SetBounds(x, y, w, 22);
        parent.Controls.Add(lb);
    }

    /// <summary>SetupCdNm — 품명(200) + 품번(60) 입력칸을 나란히 배치하고 검색 버튼은 숨긴다.</summary>
    private void SetupCdNm(TextBox tbCd, TextBox tbNm, Button btn, int baseX, int y)
    {
        // The name box sits at baseX and the code box 200 pixels to its right.
        tbNm.Location = new Point(baseX, y);
        tbNm.Size = new Size(200, 24);
        tbNm.ReadOnly = false;
        tbNm.BackColor = Color.White;
        tbNm.Font = new Font("굴림", 10.0f, FontStyle.Bold);
        tbNm.TabStop = true;

        tbCd.Location = new Point(baseX + 200, y);
        tbCd.Size = new Size(60, 24);
        // Codes are limited to 15 characters.
        tbCd.MaxLength = 15;
        tbCd.Font = new Font("굴림", 10.0f, FontStyle.Bold);
        tbCd.BackColor = Color.White;

        // The search button is given zero size and hidden; search runs through Enter and F1 on the
        // name box.
        btn.Text = "검색…";
        btn.Location = new Point(0, 0);
        btn.Size = new Size(0, 0);
        btn.Visible = false;
        btn.Font = new Font("굴림", 9.0f, FontStyle.Bold);
        btn.FlatStyle = FlatStyle.Flat;
        btn.BackColor = Color.FromArgb(60, 80, 120);
        btn.ForeColor = Color.White;
    }

    // ─── 그리드 헬퍼 ───────────────────────────────────

    /// <summary>ColTxt — Width·Alignment·ReadOnly·SortMode=NotSortable, MinimumWidth 30, 자동 크기 없음.</summary>
    private static DataGridViewTextBoxColumn ColTxt(string header, int width,
        DataGridViewContentAlignment align, bool readOnlyCol)
    {
        // Columns cannot be sorted, so the grid keeps the query order: customer code, then product
        // name.
        var col = new DataGridViewTextBoxColumn
        {
            HeaderText   = header,
            ReadOnly     = readOnlyCol,
            SortMode     = DataGridViewColumnSortMode.NotSortable,   // 정렬 금지
            Width        = width,
            MinimumWidth = 30,
            AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = align,
                Padding   = new Padding(4, 0, 4, 0),
            }
        };
        return col;
    }

    // ─── 아이콘 ─────────────────────────────────────────
    // 펜/그래픽은 using 으로 해제

    private Image DrawIcon_Search()
    {
        // The Graphics object and pen are disposed when the method returns; the bitmap is handed
        // to the caller.
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.Clear(Color.Transparent);
        using var pen = new Pen(Color.White, 2.0f);
        g.DrawEllipse(pen, 1, 1, 9, 9);
        g.DrawLine(pen, 9, 9, 14, 14);
        return bmp;
    }
    private Image DrawIcon_Save()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.Clear(Color.Transparent);
        using var pen = new Pen(Color.White, 1.5f);
        g.DrawRectangle(pen, 2, 2, 11, 11);
        g.DrawLine(pen, 5, 2, 5, 6);
        g.DrawLine(pen, 10, 2, 10, 6);
        g.DrawLine(pen, 5, 6, 10, 6);
        g.DrawRectangle(pen, 4, 9, 7, 4);
        return bmp;
    }
    private Image DrawIcon_Print()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.Clear(Color.Transparent);
        using var pen = new Pen(Color.White, 1.5f);
        g.DrawRectangle(pen, 3, 2, 9, 4);
        g.DrawRectangle(pen, 1, 6, 13, 6);
        g.DrawRectangle(pen, 4, 9, 7, 5);
        return bmp;
    }
    private Image DrawIcon_Excel()
    {
        // Draws the same X shape as DrawIcon_Close.
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.Clear(Color.Transparent);
        using var pen = new Pen(Color.White, 2.0f);
        g.DrawLine(pen, 3, 3, 12, 12);
        g.DrawLine(pen, 12, 3, 3, 12);
        return bmp;
    }
    private Image DrawIcon_Close()
    {
        var bmp = new Bitmap(16, 16);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.Clear(Color.Transparent);
        using var pen = new Pen(Color.White, 2.0f);
        g.DrawLine(pen, 3, 3, 12, 12);
        g.DrawLine(pen, 12, 3, 3, 12);
        return bmp;
    }
}
