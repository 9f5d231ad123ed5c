/*
 * Shows one product's contract prices from WJ060 in a grid, with one row per customer and its box
 * and piece prices. The user edits those two columns by hand, or through a delta bar and an
 * overwrite bar, and each row is written back by delete, update or insert. Search needs a product
 * code in txtStJpCd, which name lookups fill and any edit of the name clears. Search, save and
 * both bars address cells by fixed column index, so the column list built in
 * InitializeComponent_Impl is shared layout. Window bounds and column widths persist in the
 * current user's registry.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// All search results live only in the grid dgv; ProSave reads the rows straight back from it,
    /// so what is on screen is exactly what gets saved.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmDN0064 : Form
    {
        /// <summary>
        /// Used three ways: to add a customer condition to the search SQL, to add one to the
        /// customer-count query, and to pass Scope.Sacd to the customer search helper.
        /// </summary>
        private readonly SalesScope Scope = SalesScope.ForUser();
        /// <summary>
        /// Stays false until Shown, so Resize events raised while RestoreSettings calls SetBounds
        /// during Load do not write half-restored bounds back to the registry.
        /// </summary>
        private bool _formShown;

        /// <summary>
        /// The four bulk-entry boxes are created at field initialisation, so they already exist
        /// when BuildDangaBar places them and when ApplySaleQtyRule repositions them.
        /// </summary>
        private readonly TextBox _txtGagamBox = new TextBox();     // 단가가감 박스가
        private readonly TextBox _txtGagamEa  = new TextBox();     // 단가가감 낱개가
        private readonly TextBox _txtIlgwalBox = new TextBox();    // 단가일괄 박스가
        private readonly TextBox _txtIlgwalEa  = new TextBox();    // 단가일괄 낱개가

        // ═══════════════════════════════════════════════════════════════════
        public frmDN0064()
        {
            // InitializeComponent has an empty body; every control, its layout and its event
            // wiring come from InitializeComponent_Impl, which must run before any handler below
            // can fire.
            InitializeComponent();
            InitializeComponent_Impl();

            // Load runs before Shown, so permissions, saved bounds and the quantity rule are
            // applied before the form first appears.
            Load    += frmDN0064_Load;
            Shown   += frmDN0064_Shown;
            FormClosed += frmDN0064_FormClosed;
            Resize  += frmDN0064_Resize;
        }

        // ═══════════════════════════════════════════════════════════════════
        // Form 이벤트
        // ═══════════════════════════════════════════════════════════════════
        private void frmDN0064_Load(object sender, EventArgs e)
        {
            // Hiding toolbar buttons here also disables their function keys, because ProcessCmdKey
            // checks each button's Visible flag before acting.
            ApplyMenuPermission();
            RestoreSettings();
            ApplySaleQtyRule();
        }

        /// <summary>
        /// Subkey path under HKEY_CURRENT_USER; both SaveAllSettings and RestoreSettings open it.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0064";
        private void frmDN0064_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // Queued with BeginInvoke so the rule runs again once Shown has finished. Repeating it
            // is harmless, because SetDangaBox always lays out from boxGa's unchanged Left/Top.
            BeginInvoke(new System.Action(ApplySaleQtyRule));
            // Focus starts in the product name box because a search cannot run without a product.
            txtStJpNm.Focus();
        }
        private void frmDN0064_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized form reports off-screen coordinates, so bounds are saved only from the
            // normal or maximized state. The menu tab key passed next is the same string the form
            // puts in its Tag.
            if (WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMDN0064");
        }
        private void frmDN0064_Resize(object sender, EventArgs e)
        {
            // Writes the registry on every Resize after Shown, except while minimized.
            if (!_formShown) return;
            if (WindowState == FormWindowState.Minimized) return;
            SaveAllSettings();
        }

        /// <summary>
        /// Each shortcut works only while its toolbar button is visible; for a hidden button, break
        /// falls through to base.ProcessCmdKey, so the key behaves as if unmapped. F12 and Escape
        /// are always handled.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:
                    if (!btnSearch.Visible) break;
                    ProSearch();
                    return true;
                case Keys.F8:
                    if (!btnSave.Visible) break;
                    // Same confirmation as btnSave_Click; answering No still consumes F8.
                    if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        ProSave();
                    return true;
                case Keys.F9:
                    if (!btnPrint.Visible) break;
                    GridReportHelper.PrintGrid(this, dgv, Text, BuildReportCondition());
                    return true;
                case Keys.F10:
                    if (!btnExcel.Visible) break;
                    GridReportHelper.ExcelExport(this, dgv, Text, BuildReportCondition());
                    return true;
                case Keys.F12:
                    AppGlobals.ShowPrinterSetupDialog(this);
                    return true;
                case Keys.Escape:
                    Close();
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Dapper fills these properties by matching the AS aliases in ProSearch's SELECT, so
        /// renaming either side breaks the mapping silently and leaves the property null.
        /// </summary>
        private class BulkRow
        {
            public string custcd { get; set; }
            public string sangho { get; set; }
            public string jpcd { get; set; }
            public string jpnm { get; set; }
            public string unit { get; set; }
            public string danwi { get; set; }
            /// <summary>
            /// Nullable, so a NULL price in WJ060 arrives as null and FmtN shows it as a blank
            /// cell.
            /// </summary>
            public decimal? boxga { get; set; }
            public decimal? eaga { get; set; }
        }

        // ═══════════════════════════════════════════════════════════════════
        // 메뉴 권한
        // ═══════════════════════════════════════════════════════════════════
        private void ApplyMenuPermission()
        {
            // Any exception is logged and every toolbar button stays visible, because the Visible
            // assignments below are never reached.
            try
            {
                string useKey = "";
                using (var conn = DbHelper.GetMainConnection())
                {
                    useKey = conn.QueryFirstOrDefault<string>(
                        "SELECT TOP 1 use_key FROM MENU021 WHERE saupgb = @saup AND EMPCD = @emp AND ProgID = @prog",
                        new { saup = AppGlobals.SaupCd, emp = AppGlobals.PermEmpCd, prog = "frmDN0064" }) ?? "";
                }
                // With no MENU021 row for this employee and program, the query yields "" and the
                // buttons keep their default visibility.
                if (string.IsNullOrEmpty(useKey)) return;
                // Flag positions are 1-based. Print and print setup share position 5, and
                // positions 2 and 4 are not read here.
                btnSearch.Visible = GetBit(useKey, 1);
                btnSave.Visible = GetBit(useKey, 3);
                btnPrint.Visible = GetBit(useKey, 5);
                btnPrintSetup.Visible = GetBit(useKey, 5);
                btnExcel.Visible = GetBit(useKey, 6);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0064.ApplyMenuPermission", ex); }
        }
        /// <summary>
        /// Returns false only when the character at the 1-based position is '0'. An empty key or a
        /// position past the end counts as allowed. Example: for use_key "11010", idx 1 is true,
        /// idx 3 false, idx 5 false, and idx 6 true because it lies beyond the length.
        /// </summary>
        private static bool GetBit(string useKey, int idx)
        {
            if (string.IsNullOrEmpty(useKey)) return true;
            if (idx < 1 || idx > useKey.Length) return true;
            return useKey.Substring(idx - 1, 1) != "0";
        }

        // ═══════════════════════════════════════════════════════════════════
        // 조회 — 상품 입력 시 전 매출처의 해당 상품 단가를 행(=거래처)로 표시
        // ═══════════════════════════════════════════════════════════════════
        private void ProSearch()
        {
            try
            {
                // txtStCustCd is a hidden box, so this is empty unless code such as DoCustSearch
                // or OpenCustPicker has filled it; empty means all customers.
                string stCust = txtStCustCd.Text.Trim();      // 0~1개
                // The product check runs before the grid is cleared, so a rejected search leaves
                // the previous results in place.
                string stJp = txtStJpCd.Text.Trim();      // 필수 관념 상 상품 1개

                // 상품 필수 — 전체 조회 (모든 거래처 × 모든 상품) 은 자료가 많아 너무 느림
                if (stJp.Length == 0)
                {
                    MessageBox.Show($"상품을 입력해야 합니다.{Environment.NewLine}(전체 조회 시 자료가 너무 많아 시간이 오래 걸립니다.)",
                                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtStJpNm.Focus();
                    txtStJpNm.SelectAll();
                    return;
                }

                // Cleared before the query, so a search that finds nothing or throws leaves an
                // empty grid rather than stale rows.
                dgv.Rows.Clear();

                // Only fixed SQL text is appended here; every user value goes in as a Dapper
                // parameter.
                var sb = new StringBuilder();
                sb.AppendLine("SELECT t.custcd_060 AS custcd, c.sangho_030 AS sangho, ");
                sb.AppendLine("       t.jpcd_060   AS jpcd,   j.jpnm_020   AS jpnm, ");
                sb.AppendLine("       j.unit_020   AS unit,   j.danwi_020  AS danwi, ");
                sb.AppendLine("       t.boxga_060  AS boxga,  t.eaga_060   AS eaga ");
                sb.AppendLine("  FROM WJ060 t ");
                // LEFT JOINs keep a WJ060 row even when its customer or product master record is
                // missing; sangho, jpnm, unit and danwi are then null.
                sb.AppendLine("  LEFT JOIN WJ030 c ON c.custcd_030 = t.custcd_060 ");
                sb.AppendLine("  LEFT JOIN WJ020 j ON j.jpcd_020   = t.jpcd_060 ");
                sb.AppendLine(" WHERE t.saup_060 = @Saup ");

                var dp = new DynamicParameters();
                dp.Add("Saup", AppGlobals.SaupCd);
                // Each optional filter adds its SQL line and its parameter together, so the text
                // and the bound values stay in step.
                if (stCust.Length > 0) { sb.AppendLine("   AND t.custcd_060 = @Cust"); dp.Add("Cust", stCust); }
                if (stJp.Length > 0) { sb.AppendLine("   AND t.jpcd_060 = @Jp"); dp.Add("Jp", stJp); }
                // Scope.SqlCustIn supplies the extra condition on t.custcd_060, and Scope.Sacd is
                // bound as ScopeSa for it to use.
                if (Scope.HasSacd) { sb.AppendLine(Scope.SqlCustIn("t.custcd_060", "@Saup")); dp.Add("ScopeSa", Scope.Sacd); }
                // Rows come back grouped by customer code; with a single product each customer
                // usually appears once.
                sb.AppendLine(" ORDER BY t.custcd_060, j.jpnm_020 ASC");

                var allRows = new List<BulkRow>();
                using (var conn = DbHelper.GetMainConnection())
                {
                    allRows = conn.Query<BulkRow>(sb.ToString(), dp).AsList();
                }

                // The empty-result path returns before the wait cursor is set, so there is nothing
                // to reset.
                if (allRows.Count == 0)
                {
                    MessageBox.Show("조회 데이터가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                // SuspendLayout and the finally block around the row loop ensure the cursor and
                // layout are restored even if adding a row throws.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                try
                {
                    // Running number starting at 1, shown in column 0, which is hidden.
                    int no = 0;
                    foreach (var d in allRows)
                    {
                        no++;
                        // Values must follow the column order defined in InitializeComponent_Impl:
                        // ProSave reads the product code from cell 1, the customer from cell 3 and
                        // the prices from cells 7 and 8.
                        int ri = dgv.Rows.Add(new object[]
                        {
                            no,
                            d.jpcd,                       // 품번 (hidden, 저장 키)
                            d.jpnm,                       // 품명 (hidden)
                            d.custcd,                     // 코드
                            d.sangho,                     // 상호
                            d.unit,                       // 규격
                            d.danwi,                      // 단위
                            FmtN(d.boxga),                // 박스가
                            FmtN(d.eaga),                 // 낱개가
                        });
                        // The Tag holds the row key as customer code and product code joined by a
                        // pipe.
                        dgv.Rows[ri].Tag = d.custcd + "|" + d.jpcd;
                    }
                }
                finally
                {
                    dgv.ResumeLayout();
                    Cursor = Cursors.Default;
                }
                // Formatted with a thousands separator, e.g. 1234 rows shows as 1,234.
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0064.ProSearch", ex);
                MessageBox.Show($"조회 오류: {ex.Message}", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Turns a price into grid text. Null and zero both become blank, which ParseDec later
        /// reads back as 0.
        /// </summary>
        private static string FmtN(decimal? v)
        {
            if (v == null || v.Value == 0m) return "";
            // Whole numbers use N0, so 12500 becomes "12,500".
            if (v.Value == Math.Truncate(v.Value)) return v.Value.ToString("N0");
            // Other values are rounded to two decimals and then stripped of trailing zeros and the
            // dot: 1234.50 gives "1,234.5", and 3.456 rounds to "3.46".
            return v.Value.ToString("N2").TrimEnd('0').TrimEnd('.');
        }

        // ═══════════════════════════════════════════════════════════════════
        // 저장 (UPSERT) — 격자의 현재 값으로 WJ060 갱신/신규.
        //   - 두 단가(boxga/eaga) 모두 비우면 해당 행의 WJ060 레코드를 삭제(default 가 됨).
        // ═══════════════════════════════════════════════════════════════════
        private void ProSave()
        {
            // Commits a cell still being edited; without this, a value the user has typed but not
            // yet confirmed would be missed.
            dgv.EndEdit();
            // 상품 입력 체크 (조회 없이 상세 편집 금지) — frmDN0062 와 동일 패턴
            if (txtStJpCd.Text.Trim().Length == 0)
            {
                // Saving requires a product code because the rows being written belong to the
                // product that was last searched.
                MessageBox.Show($"상품을 입력해야 합니다.{Environment.NewLine}상품을 조회한 뒤 저장하세요.", this.Text,
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtStJpNm.Focus();
                txtStJpNm.SelectAll();
                return;
            }
            // Nothing to write when the grid is empty; the grid never holds a placeholder new row
            // because AllowUserToAddRows is off.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("저장할 자료가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                Cursor = Cursors.WaitCursor;
                // One connection serves all rows, and each statement runs on its own. An exception
                // partway through leaves the earlier rows already written, jumps to the catch and
                // shows the error.
                using (var conn = DbHelper.GetMainConnection())
                {
                    // saved counts both updated and inserted rows; deleted counts rows whose two
                    // prices were both zero or blank.
                    int saved = 0, deleted = 0;
                    foreach (DataGridViewRow r in dgv.Rows)
                    {
                        // Reads the save keys from columns 1 and 3; their cells are read-only, so
                        // the user cannot change which record a row targets.
                        string jpcd = r.Cells[1].Value?.ToString();
                        string custcd = r.Cells[3].Value?.ToString();
                        // Rows missing either key, such as a WJ060 row with a null code, are
                        // skipped without being counted.
                        if (string.IsNullOrEmpty(custcd) || string.IsNullOrEmpty(jpcd)) continue;

                        // Blank, zero and unparsable cells all parse to 0, so only the combination
                        // of both prices decides what happens next.
                        decimal boxga = ParseDec(r.Cells[7].Value);
                        decimal eaga = ParseDec(r.Cells[8].Value);

                        // 두 단가 모두 0 — 행의 WJ060 레코드 DELETE (default 상태 전환)
                        if (boxga == 0m && eaga == 0m)
                        {
                            // Both prices zero deletes the record. If only one is zero, the row is
                            // stored with a 0 in that column; e.g. box blank and piece 350 updates
                            // to boxga 0, eaga 350.
                            conn.Execute("DELETE FROM WJ060 WHERE saup_060 = @Saup AND custcd_060 = @C AND jpcd_060 = @J",
                                         new { Saup = AppGlobals.SaupCd, C = custcd, J = jpcd });
                            deleted++;
                            continue;
                        }

                        // UPDATE 시도 → 영향 0행 → INSERT
                        int upd = conn.Execute(
                            "UPDATE WJ060 SET boxga_060 = @Box, eaga_060 = @Ea, "
                            + " sys_user = @User, sys_update = CONVERT(VARCHAR(50), GETDATE(), 20) "
                            + " WHERE saup_060 = @Saup AND custcd_060 = @C AND jpcd_060 = @J",
                            new
                            {
                                Saup = AppGlobals.SaupCd, C = custcd, J = jpcd,
                                Box = boxga, Ea = eaga,
                                User = AppGlobals.EmpCd
                            });

                        // No row updated means no record exists yet for this business, customer
                        // and product, so the same values are inserted with both timestamps set to
                        // now.
                        if (upd == 0)
                        {
                            conn.Execute(
                                "INSERT INTO WJ060 (saup_060, custcd_060, jpcd_060, boxga_060, eaga_060, "
                                + "  sys_user, sys_insert, sys_update) VALUES (@Saup, @C, @J, @Box, @Ea, @User, "
                                + "  CONVERT(VARCHAR(50), GETDATE(), 20), CONVERT(VARCHAR(50), GETDATE(), 20))",
                                new
                                {
                                    Saup = AppGlobals.SaupCd, C = custcd, J = jpcd,
                                    Box = boxga, Ea = eaga,
                                    User = AppGlobals.EmpCd
                                });
                        }
                        // Incremented for both the update and the insert path.
                        saved++;
                    }
                    // The delete count is shown only when non-zero.
                    lblStatus.Text = deleted > 0
                        ? $"  저장 완료 — {saved}건 (단가 0 삭제 {deleted}건)"
                        : $"  저장 완료 — {saved}건";
                }
                // Shown only after every row has been processed; a failure goes to the catch
                // instead.
                MessageBox.Show("일괄 저장이 완료되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0064.ProSave", ex);
                MessageBox.Show($"저장 오류: {ex.Message}", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Accepts any cell value. Commas are removed so "12,500" parses as 12500, and null or
        /// unparsable input gives 0.
        /// </summary>
        private static decimal ParseDec(object v)
        {
            if (v == null) return 0m;
            decimal d;
            return decimal.TryParse(v.ToString().Replace(",", "").Trim(), out d) ? d : 0m;
        }

        // ═══════════════════════════════════════════════════════════════════
        // 인쇄/엑셀 조건
        // ═══════════════════════════════════════════════════════════════════
        private string BuildReportCondition()
        {
            // Builds the condition line passed to print and Excel export. For a product code P1
            // named X with no customer, it returns the product label followed by "P1 X", wrapped
            // in brackets.
            var parts = new List<string>();
            string s = txtStCustCd.Text.Trim();
            if (s.Length > 0) parts.Add("매출처: " + s + " " + txtStCustNm.Text.Trim());
            string s2 = txtStJpCd.Text.Trim();
            if (s2.Length > 0) parts.Add("상품: " + s2 + " " + txtStJpNm.Text.Trim());
            // Parts are joined with three spaces; with no conditions at all, the result is an
            // empty string.
            return parts.Count > 0 ? "[ " + string.Join("   ", parts) + " ]" : "";
        }

        // ═══════════════════════════════════════════════════════════════════
        // 버튼 이벤트
        // ═══════════════════════════════════════════════════════════════════
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        /// <summary>
        /// Same confirmation path as F8 in ProcessCmdKey.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSave();
        }
        private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintGrid(this, dgv, Text, BuildReportCondition()); }
        private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExport(this, dgv, Text, BuildReportCondition()); }
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) { Close(); }

        // ─── 팝업(돋보기) ───
        private void btnPickStCust_Click(object sender, EventArgs e) => OpenCustPicker(txtStCustCd, txtStCustNm);
        private void btnPickStJp_Click(object sender, EventArgs e) => OpenJpPicker(txtStJpCd, txtStJpNm);

        /// <summary>
        /// Looks up the customer picker form by type name at run time. If found, it is shown
        /// modally and its Tag string becomes the code; the name box is not filled here.
        /// </summary>
        private void OpenCustPicker(TextBox cd, TextBox nm)
        {
            try
            {
                // Type.GetType returns null when no such type exists in the loaded assemblies;
                // that case and any exception both end at the information message below.
                var t = Type.GetType("SylaFen.frmSearchCust");
                if (t != null)
                {
                    using (var frm = (Form)Activator.CreateInstance(t))
                    {
                        // Only an OK result changes the code; a cancelled dialog leaves cd as it
                        // was.
                        if (frm.ShowDialog(this) == DialogResult.OK)
                        {
                            string r = frm.Tag?.ToString();
                            if (!string.IsNullOrEmpty(r)) cd.Text = r;
                        }
                    }
                    return;
                }
            }
            catch { /* fall-through */ }
            // Reached only when the type was not found or creating or showing it threw.
            MessageBox.Show("거래처 검색 팝업은 준비 중입니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Only shows an information message; cd and nm are left unchanged.
        /// </summary>
        private void OpenJpPicker(TextBox cd, TextBox nm)
        {
            MessageBox.Show("상품 검색 팝업은 준비 중입니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // ─── 거래처/상품 [코드][명] 자동 연동 (frmDN0064/0062) ───
        private void txtStCustCd_Leave(object sender, EventArgs e) { AutoFillCustNm(txtStCustCd, txtStCustNm); }
        /// <summary>
        /// Leaving the code box looks up its product name and writes the trimmed code back.
        /// </summary>
        private void txtStJpCd_Leave(object sender, EventArgs e) { AutoFillJpNm(txtStJpCd, txtStJpNm); }

        private void txtStJpNm_TextChanged(object sender, EventArgs e)
        {
            // Any change of the name clears the code, so a search cannot run against a product the
            // user has erased or renamed.
            txtStJpCd.Text = "";
        }

        /// <summary>
        /// Any change to the customer name clears its code, the same rule as for the product pair.
        /// </summary>
        private void txtStCustNm_TextChanged(object sender, EventArgs e)
        {
            txtStCustCd.Text = "";
        }
        // 포커스(Enter) 시 기존 값 block 선택 — 바로 타이핑하여 새 입력으로 덮어쓰기 가능 (frmDN0062 패턴)
        private void txtStNm_Enter(object sender, EventArgs e)
        {
            // Selecting all text on focus lets typing replace the whole value.
            var tb = sender as TextBox;
            // Queued with BeginInvoke so the selection is applied after the Enter handler returns
            // and the focus change has finished.
            if (tb != null && tb.Text.Length > 0) BeginInvoke(new System.Action(() => tb.SelectAll()));
        }

        // ─── Enter/F1 시 [코드][명] 가동 검색 (frmDN0062 txtStCustNm_KeyDown 패턴) ───
        private void txtStCustCd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on the customer code runs a search, then moves focus to the product name.
            if (e.KeyCode == Keys.Enter)
            {
                // SuppressKeyPress stops the Enter key from also reaching the text box.
                e.SuppressKeyPress = true;
                ProSearch();
                txtStJpNm.Focus();   // 매출처 → 상품명(우선) 으로 이동
            }
        }

        private void txtStCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and F1 both start the customer name lookup.
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                // F1 is marked handled as well, so the form's default F1 handling does not run.
                if (e.KeyCode == Keys.F1) e.Handled = true;
                DoCustSearch();
            }
        }

        // 매출처명 입력 후 Enter 시 가동 검색 — 일치 시 코드 자동 입력, 불일치 시 경고 (frmDN0062.DoCustSearch 와 동일)
        private void DoCustSearch()
        {
            // Null is treated as empty. An empty keyword simply puts focus back in the name box
            // without searching.
            string keyword = (txtStCustNm.Text ?? "").Trim();
            if (keyword.Length == 0) { txtStCustNm.Focus(); return; }

            try
            {
                // A cheap count is done first so that the search helper is never opened for a
                // keyword nothing matches.
                if (!CustExists(keyword))
                {
                    MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtStCustNm.SelectAll();
                    return;
                }

                // A null result means the helper returned no choice, so the fields are left
                // untouched.
                CustSearchResult res = CustSearchHelper.Search(keyword, "매출처", "", this, null, Scope.Sacd);
                if (res == null) return;

                // The name must be set before the code: setting the name fires
                // txtStCustNm_TextChanged, which clears the code, and the next line then restores
                // it.
                txtStCustNm.Text = res.Sangho;
                txtStCustCd.Text = res.CustCd;
                // An empty code from the helper is reported, and no search runs.
                if (string.IsNullOrWhiteSpace(res.CustCd))
                    MessageBox.Show("등록된 거래처가 아닙니다.", "확인", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                {
                    ProSearch();            // 매출처 확정 시 즉시 조회
                    txtStJpNm.Focus();  // 상품명(우선) 으로 이동
                }
            }
            catch (Exception ex) { ErrorLogger.Log(Name + ".DoCustSearch", ex); }
        }

        /// <summary>
        /// Counts sales customers of this business whose code equals the keyword or whose name
        /// contains it; e.g. keyword ABC binds %ABC% for the LIKE. Scope.SqlCustSearch appends its
        /// condition and Scope.Sacd is bound as Sa.
        /// </summary>
        private bool CustExists(string kw)
        {
            if (string.IsNullOrWhiteSpace(kw)) return false;
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Only two custgb_030 values are accepted, so customers of other kinds never
                    // count.
                    string sql = "SELECT COUNT(*) FROM WJ030 "
                                 + " WHERE saup_030 = @S "
                                 + "   AND (custcd_030 = @K OR sangho_030 LIKE @KL) "
                                 + "   AND (custgb_030 = '매출처' OR custgb_030 = '매출입')" + Scope.SqlCustSearch;
                    int cnt = conn.ExecuteScalar<int>(sql,
                        new { S = AppGlobals.SaupCd, K = kw, KL = "%" + kw + "%", Sa = Scope.Sacd });
                    return cnt > 0;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log(Name + ".CustExists", ex);
                // On a database error the method logs and returns true, so DoCustSearch still
                // opens the search helper.
                return true;  // fallback: OK
            }
        }
        /// <summary>
        /// Enter in the product code box searches at once with whatever code is present.
        /// </summary>
        private void txtStJpCd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                ProSearch();
            }
        }

        // 상품명 Enter/F1 → [코드][명] 가동 검색 (frmDN0062/frmDN0009/frmDN0010 패턴)
        private void txtStJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                if (e.KeyCode == Keys.F1) e.Handled = true;
                DoJepumSearch();
            }
        }

        // 상품명 입력 후 Enter 시 가동 검색 — 일치 시 코드 채움 + 조회
        // (frmDN0062.DoJepumSearch 와 동일: 사용구분 = "매출처")
        private void DoJepumSearch()
        {
            // With an empty name the method searches with the existing code; if there is none,
            // ProSearch shows its product-required message.
            string keyword = (txtStJpNm.Text ?? "").Trim();
            if (keyword.Length == 0) { ProSearch(); return; }

            // A null result means no product was chosen; the typed name is then selected so it can
            // be retyped.
            var res = JepumSearchHelper.Search(
                keyword,
                "",
                "매출처",
                "",        // 단일 상품 검색 → 적송취급구분 필터 없음
                "",        // 단일 상품 검색 → 불량자재 필터 없음
                "B",       // 단일 상품 검색 → 보류 상품 포함
                this);

            if (res == null)
            {
                txtStJpNm.SelectAll();
                return;
            }

            // Name first, then code, because setting the name fires txtStJpNm_TextChanged, which
            // clears the code.
            txtStJpNm.Text = res.JpNm;
            txtStJpCd.Text = res.JpCd;
            ProSearch();    // 상품 확정 시 즉시 조회
        }

        // [코드][명] 한쌍 자동연동
        private void AutoFillCustNm(TextBox cd, TextBox nm)
        {
            // An empty code clears the name as well.
            string raw = cd.Text.Trim();
            // Clearing the name fires its TextChanged handler, which clears the code again; that
            // is harmless because the code is already empty.
            if (raw.Length == 0) { nm.Text = ""; return; }
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    string s = conn.QueryFirstOrDefault<string>(
                        "SELECT sangho_030 FROM WJ030 WHERE custcd_030 = @C", new { C = raw });
                    // An unknown code leaves the name blank and keeps the code. Database errors
                    // are swallowed by the catch below.
                    nm.Text = s ?? "";
                    // Written after the name because setting the name clears the code through
                    // TextChanged; this puts the trimmed code back.
                    cd.Text = raw;
                }
            }
            catch { /* silent */ }
        }
        /// <summary>
        /// Same pattern as AutoFillCustNm, but reads the product name from WJ020.
        /// </summary>
        private void AutoFillJpNm(TextBox cd, TextBox nm)
        {
            string raw = cd.Text.Trim();
            if (raw.Length == 0) { nm.Text = ""; return; }
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    string s = conn.QueryFirstOrDefault<string>(
                        "SELECT jpnm_020 FROM WJ020 WHERE jpcd_020 = @C", new { C = raw });
                    // The lookup matches on product code alone.
                    nm.Text = s ?? "";
                    // Restores the code that the name assignment just cleared through
                    // txtStJpNm_TextChanged.
                    cd.Text = raw;
                }
            }
            catch { /* silent */ }
        }

        // ═══════════════════════════════════════════════════════════════════
        // 화면 크기 / 컬럼 폭 저장·복원
        //   키: HKCU\SOFTWARE\QUATAFEN\SETTINGS\frmDN0064\*
        //   항목 FORM_LEFT/FORM_TOP/FORM_WIDTH/FORM_HEIGHT/FORM_STATE
        //        COL_W_{n}  (컬럼 Index → Width)
        // ═══════════════════════════════════════════════════════════════════
        private void SaveAllSettings()
        {
            // Errors, such as a denied registry write, are logged and the form carries on.
            try
            {
                // CreateSubKey opens the key, creating it on first use.
                using (var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    // Saved as whatever bounds the form has now, including maximized bounds when
                    // it is maximized.
                    rk.SetValue("FORM_LEFT",   this.Left,            RegistryValueKind.DWord);
                    rk.SetValue("FORM_TOP",    this.Top,             RegistryValueKind.DWord);
                    rk.SetValue("FORM_WIDTH",  this.Width,           RegistryValueKind.DWord);
                    rk.SetValue("FORM_HEIGHT", this.Height,          RegistryValueKind.DWord);
                    // Minimized is never stored, because both callers skip saving while minimized.
                    rk.SetValue("FORM_STATE",  (int)this.WindowState, RegistryValueKind.DWord);

                    // Widths are keyed by column index, so reordering or inserting columns shifts
                    // which saved width lands on which column.
                    for (int i = 0; i < dgv.Columns.Count; i++)
                        rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0064.SaveAllSettings", ex); }
        }

        /// <summary>
        /// Runs during Load. Without the registry key the form keeps the 1300x800 size set in
        /// InitializeComponent_Impl.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null when the key does not exist yet, and the method then
                // leaves everything unchanged.
                using (var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (rk == null) return;
                    // Defaults apply per value, so a key holding only some entries still restores
                    // the ones present.
                    int w = RegGetInt(rk, "FORM_WIDTH", 1200);
                    int h = RegGetInt(rk, "FORM_HEIGHT",  720);
                    int l = RegGetInt(rk, "FORM_LEFT",     60);
                    int t = RegGetInt(rk, "FORM_TOP",      60);
                    // Clamped to MinimumSize (800x500), so an undersized saved value never shrinks
                    // the form below it.
                    w = Math.Max(w, this.MinimumSize.Width);
                    h = Math.Max(h, this.MinimumSize.Height);
                    // Only the primary screen's working area is checked.
                    var scr = Screen.PrimaryScreen.WorkingArea;
                    // A left edge that is negative or within 200 px of the right side resets to
                    // 60. On a 1920 px wide area, a saved left of 1900 is above 1720, so it
                    // becomes 60.
                    if (l < 0 || l > scr.Width  - 200) l = 60;
                    if (t < 0 || t > scr.Height - 200) t = 60;
                    this.SetBounds(l, t, w, h);
                    // Any saved state other than Maximized restores as Normal.
                    this.WindowState = RegGetInt(rk, "FORM_STATE", (int)FormWindowState.Normal) == (int)FormWindowState.Maximized
                        ? FormWindowState.Maximized : FormWindowState.Normal;

                    // Column widths are restored only when the first one was saved, so a key
                    // without widths keeps the designed widths.
                    if (rk.GetValue("COL_W_0") != null)
                    {
                        dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                        for (int i = 0; i < dgv.Columns.Count; i++)
                        {
                            // A saved width of 10 or less, or a missing one, is ignored and that
                            // column keeps its designed width.
                            int savedW = RegGetInt(rk, $"COL_W_{i}", 0);
                            if (savedW > 10) dgv.Columns[i].Width = savedW;
                        }
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0064.RestoreSettings", ex); }
        }

        /// <summary>
        /// Parses the value's string form, so it accepts both DWORD and string registry values;
        /// anything unparsable gives the default.
        /// </summary>
        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            var v = rk.GetValue(name);
            if (v == null) return defaultVal;
            int n;
            return int.TryParse(v.ToString(), out n) ? n : defaultVal;
        }

        // ═══════════════════════════════════════════════════════════════════
        // UI 구성
        // ═══════════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // ── 상단 툴바
            tsMain = new ToolStrip();
            // Assigning through the properties at the bottom of the class, not their backing
            // fields, is what attaches each Click handler.
            btnSearch   = new ToolStripButton();
            btnSave     = new ToolStripButton();
            btnPrint    = new ToolStripButton();
            btnExcel    = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose    = new ToolStripButton();

            // ── 조건 패널
            pnlSearch = new Panel();
            // The edit-range boxes and buttons created here get instances only; none of them is
            // added to any container.
            txtStCustCd = new TextBox(); txtStCustNm = new TextBox();
            txtEdCustCd = new TextBox(); txtEdCustNm = new TextBox();
            btnPickStCust = new Button(); btnPickEdCust = new Button();
            txtStJpCd   = new TextBox(); txtStJpNm   = new TextBox();
            txtEdJpCd   = new TextBox(); txtEdJpNm   = new TextBox();
            btnPickStJp = new Button(); btnPickEdJp = new Button();

            // ── 격자
            dgv = new DataGridView();

            // ── 상태바
            stBar = new StatusStrip();
            // lblStatus is the single status label that search, save and both bulk bars write to.
            lblStatus = new ToolStripStatusLabel();

            SuspendLayout();

            // ── Form ──
            Text = "매출계약단가일괄"; Tag = "FRMDN0064";
            // The Tag string matches the key passed to RemoveMenuTab when the form closes.
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(800, 500);
            // KeyPreview lets the form see key events before the focused control receives them.
            KeyPreview = true;
            ImeMode = ImeMode.Hangul;   // 기본 한글 입력 모드
            WindowState = FormWindowState.Normal;
            Size = new Size(1300, 800);

            // ── 툴바 ──
            tsMain.BackColor    = Color.FromArgb(51, 68, 100);
            // The toolbar colour matches the grid header and status bar.
            tsMain.GripStyle    = ToolStripGripStyle.Hidden;
            tsMain.Padding      = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer     = new DarkRenderer();
            ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)",   DrawIcon_Search(),     ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnSave,   "저장(F8)",   DrawIcon_Save(),       ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnPrint,  "인쇄(F9)",   DrawIcon_Print(),      ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel,  "엑셀(F10)",  DrawIcon_Excel(),      ToolBarHelper.TbColorExcel);
            // The print-setup button reuses the print icon.
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(), ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose,  "종료(ESC)",  DrawIcon_Close(),      ToolBarHelper.TbColorClose);
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnSave, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });

            // ── 조건 패널 ──
            // 매출처 입력칸 제거 — 상품 1개에 해당하는 매출처별 행만 격자에 표시
            pnlSearch.Dock      = DockStyle.Top;
            // 54 px fits the two bulk-bar rows at y 1 and y 27, each 24 px tall, with 3 px to
            // spare.
            pnlSearch.Height    = 54;
            pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            pnlSearch.Padding   = new Padding(0, 2, 4, 2);

            // The header spans 260 px, the product name (200) plus the code (60). Adding the 8 px
            // gap gives x = 268 for the bulk bar.
            int x = 0;
            AddHdr(pnlSearch, "상품", x, 2, 260);
            SetupCdNm(txtStJpCd,   txtStJpNm,   btnPickStJp,   x, 24); x += 200 + 60 + 8;
            // 숨겨진 stCust 입력칸들은 pnlSearch 에 더 이상 추가하지 않음 (UI 에서 제거)
            txtStJpNm.ImeMode = ImeMode.Hangul;   // 상품명/규격 기본 한글 입력

            // 숨겨진 placeholder TextBox — ProSearch 의 txtStCustCd.Text.Trim() 호출
            // 시 null 방지 위해 인스턴스만 생성. 컨트롤 추가는 하지 않아 화면 미표시.
            foreach (var ph in new Control[] { txtStCustCd, txtStCustNm, btnPickStCust })
            {
                // Zero size and not visible; because TextChanged also fires on programmatic
                // changes, their handlers still keep the code and name pair in step.
                ph.Location = new Point(0, 0);
                ph.Size     = new Size(0, 0);
                ph.Visible  = false;
            }
            pnlSearch.Controls.AddRange(new Control[] {
                txtStJpCd,   txtStJpNm,   btnPickStJp
            });

            // 단가 일괄 입력바 — 상품 입력칸 오른쪽, 두 줄 ([단가가감] 박스가/낱개가, [단가일괄] 박스가/낱개가)
            BuildDangaBar(pnlSearch, x);

            // ── 격자 ──
            dgv.Dock = DockStyle.Fill;
            // Every row comes from ProSearch, since AllowUserToAddRows is off and no new-row
            // placeholder appears.
            dgv.BackgroundColor = Color.White;
            dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false;
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
            // The font is set again per column header style below; this one applies to the cells.
            dgv.Font = new Font("굴림", 10f, FontStyle.Bold);
            dgv.GridColor = Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle       = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv.AutoSizeColumnsMode   = DataGridViewAutoSizeColumnsMode.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight   = 28;
            dgv.RowTemplate.Height    = 30;

            var hdr = dgv.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = Color.FromArgb(51, 68, 100);
            hdr.ForeColor = Color.White;
            // The header font comes from AppFontManager rather than the fixed font used for the
            // cells.
            hdr.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;

            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor       = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor       = Color.Black;

            // Only columns 7 and 8 are editable; the last ColTxt argument marks the rest
            // read-only.
            DataGridViewColumnCollection cols = dgv.Columns;
            DataGridViewColumn[] arrayColumn = new DataGridViewColumn[]
            {
                ColTxt("No",     40,  DataGridViewContentAlignment.MiddleCenter, true),   // 0
                ColTxt("품번",   100, DataGridViewContentAlignment.MiddleLeft,   true),   // 1 (hidden — 저장 키)
                ColTxt("품명",   220, DataGridViewContentAlignment.MiddleLeft,   true),   // 2 (hidden — 검색어)
                ColTxt("코드",   100, DataGridViewContentAlignment.MiddleLeft,   true),   // 3
                ColTxt("상호",   200, DataGridViewContentAlignment.MiddleLeft,   true),   // 4
                ColTxt("규격",   100, DataGridViewContentAlignment.MiddleLeft,   true),   // 5
                ColTxt("단위",   60,  DataGridViewContentAlignment.MiddleCenter, true),   // 6
                ColTxt("박스가", 90,  DataGridViewContentAlignment.MiddleRight,  false),  // 7
                ColTxt("낱개가", 90,  DataGridViewContentAlignment.MiddleRight,  false),  // 8
            };
            cols.AddRange(arrayColumn);

            // 품번/품명 숨김 — 저장/검색 키로는 유지
            dgv.Columns[0].Visible = false;   // No       — 숨김
            // Hidden columns still hold their values, and ProSave reads its keys from columns 1
            // and 3.
            dgv.Columns[1].Visible = false;   // 품번
            dgv.Columns[2].Visible = false;   // 품명
            // 단가 2열(박스가= idx7 / 낱개가= idx8) 표시
            dgv.Columns[7].Visible = true;
            // "단가" 통합 헤더 적용 — 박스가/낱개가 2개 열 위에 메인 헤더
            // ProductPriceRule.HideFor 이면 attach 생략
            if (!ProductPriceRule.HideFor("FRMDN0064"))
            {
                // Maps each price column index to its sub-caption under the group header.
                var dangaIdxList = new System.Collections.Generic.Dictionary<int,string>
                {
                    [7] = "박스",
                    [8] = "낱개"
                };
                // Attaches one group caption spanning columns 7 and 8.
                GridGroupHeader.Attach(dgv, new[] { ("단가", new[] { 7, 8 }) }, dangaIdxList);
            }

            // ── 상태바 ──
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            // Without a sizing grip the label spans the full strip.
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── Form 에 컨트롤 추가 (Dock=Fill 우선이면 z-order 아래) + ResumeLayout ──
            Controls.Add(dgv);   // Fill — 다른 Dock 컨트롤이 없을 때는 클라이언트 영역 전체
            // Docking is laid out from the last-added control backwards: stBar takes the bottom,
            // tsMain the top, pnlSearch sits below tsMain, and the Fill grid gets what remains.
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            ResumeLayout(false);
            PerformLayout();
        }

        // ─── 거래처/상품 [명(200)][코드(60)] 한 쌍 (frmDN0062 패턴) ───
        private void SetupCdNm(TextBox tbCd, TextBox tbNm, Button btn, int baseX, int y)
        {
            // 명칭 200 + 코드 60 = 260 (검색 버튼 제거 — 화면 폭 축소)
            tbNm.Location = new Point(baseX,       y); tbNm.Size = new Size(200, 24); tbNm.ReadOnly = false;
            // For baseX 0 and y 24, the name box sits at (0,24) and the code box at (200,24), just
            // below the 22 px header that starts at y 2.
            tbNm.BackColor = Color.White; tbNm.Font = new Font("굴림", 10f, FontStyle.Bold);
            tbNm.TabStop = true;

            tbCd.Location = new Point(baseX+200,   y); tbCd.Size = new Size(60,  24);
            tbCd.MaxLength = 15; tbCd.Font = new Font("굴림", 10f, FontStyle.Bold); tbCd.BackColor = Color.White;

            // 검색 버튼 숨김 (frmDN0009 패턴)
            btn.Text = "검색…";
            // The button is configured but kept at zero size and invisible, so it is never shown
            // or clicked.
            btn.Location = new Point(0, 0); btn.Size = new Size(0, 0);
            btn.Visible = false;
            btn.Font = new Font("굴림", 9f, FontStyle.Bold);
            btn.FlatStyle = FlatStyle.Flat;
            btn.BackColor = Color.FromArgb(60, 80, 120); btn.ForeColor = Color.White;
        }

        // 단가 일괄 입력바 — 두 줄:
        //   [단가가감] [박스가][낱개가]
        //   [단가일괄] [박스가][낱개가]
        private void BuildDangaBar(Control host, int x)
        {
            // One font instance is shared by both buttons and all four boxes.
            Font bf = new Font("굴림", 10f, FontStyle.Bold);
            Color btnBack = Color.FromArgb(80, 100, 140);

            // The local helpers capture x and host, so every button sits at the bar's left edge
            // and is added to host directly.
            Button MakeBtn(string cap, int y, EventHandler onClick)
            {
                var b = new Button { Text = cap, Size = new Size(72, 24),
                    Location = new Point(x, y), Font = bf, FlatStyle = FlatStyle.Flat,
                    BackColor = btnBack, ForeColor = Color.White, TabStop = false };
                b.Click += onClick;
                host.Controls.Add(b);
                return b;
            }
            // The hint argument is not applied to the box.
            void MakeTb(TextBox tb, int bx, int y, string hint)
            {
                tb.Location = new Point(bx, y); tb.Size = new Size(56, 24);
                tb.Font = bf; tb.TextAlign = HorizontalAlignment.Right;
                tb.BackColor = Color.White;
                host.Controls.Add(tb);
            }

            // Row one holds the delta bar and row two, at y 27, the overwrite bar. For x = 268,
            // the buttons sit at 268 and the boxes at 340 and 396.
            MakeBtn("단가가감", 1,  (s2, e2) => ApplyDangaGagam());       // 단가가감 버튼
            MakeTb(_txtGagamBox, x + 72,       1, "박스가");             // 단가가감 박스가
            MakeTb(_txtGagamEa,  x + 72 + 56,  1, "낱개가");             // 단가가감 낱개가
            MakeBtn("단가일괄",  27, (s2, e2) => ApplyDangaIlgwal());  // 단가일괄 버튼
            MakeTb(_txtIlgwalBox, x + 72,      27, "박스가");            // 단가일괄 박스가 (위 행 아래에 위치)
            MakeTb(_txtIlgwalEa,  x + 72 + 56, 27, "낱개가");            // 단가일괄 낱개가
        }

        // false 면 [박스가] 칸을 숨기고 [낱개가]만 사용
        private bool _useBoxGa = true;

        // 회사 환경변수의 QTY_SALE 규칙에 따라 [박스가] 칸 표시 여부 결정
        private void ApplySaleQtyRule()
        {
            // On an exception the previous _useBoxGa value stays in force and the boxes keep their
            // layout.
            try
            {
                // QtyRuleOf returns a single mode character, with '3' given as the fallback;
                // QtyRule.UseBoxGa turns that mode into the flag.
                char mode = AppSetting.QtyRuleOf("QTY_SALE", '3');   // frmDN0064 = QTY_SALE(매출계약단가)
                _useBoxGa = QtyRule.UseBoxGa(mode);
                SetDangaBox(_txtGagamBox, _txtGagamEa);
                SetDangaBox(_txtIlgwalBox, _txtIlgwalEa);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0064.ApplySaleQtyRule", ex); }
        }

        /// <summary>
        /// Lays out from boxGa's current Left/Top even when it is hidden, so repeated calls produce
        /// the same layout.
        /// </summary>
        private void SetDangaBox(TextBox boxGa, TextBox eaGa)
        {
            if (boxGa == null || eaGa == null) return;
            int baseX = boxGa.Left, baseY = boxGa.Top;
            boxGa.Visible = _useBoxGa;
            if (_useBoxGa)
            {
                // With the box price on, the two boxes sit side by side at 56 px each; e.g. from
                // (340,1), box at 340 and piece at 396.
                boxGa.SetBounds(baseX, baseY, 56, 24);
                eaGa.SetBounds(baseX + 56, baseY, 56, 24);
            }
            else
            {
                // With the box price off, the piece box takes both slots, 112 px from boxGa's
                // position.
                eaGa.SetBounds(baseX, baseY, 112, 24);
            }
        }

        // ── [단가가감]: 격자의 기존 단가에 박스가/낱개가(양수=증가, 음수=감소) 증감 적용.
        //    저장하지 않은 상태(= 저장된 값에 델타가 적용된 결과). 0 미만은 0으로 보정.
        private void ApplyDangaGagam()
        {
            // Adds the delta to every row's current grid value. A blank delta counts as 0, and a
            // blank cell counts as 0, so a delta of 100 turns a blank price into "100".
            if (!HasRows()) return;
            decimal box = ParseDanga(_txtGagamBox.Text);
            decimal ea  = ParseDanga(_txtGagamEa.Text);
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                if (_useBoxGa)
                {
                    // The box column changes only when _useBoxGa is on; otherwise it keeps its
                    // value.
                    decimal b = ParseDanga(r.Cells[7].Value?.ToString()) + box;   // 박스가
                    // Results below zero become 0: "1,200" with a delta of -1500 gives "0", and
                    // with +150 gives "1,350".
                    r.Cells[7].Value = FmtPrice(b < 0 ? 0 : b);
                }
                decimal e = ParseDanga(r.Cells[8].Value?.ToString()) + ea;    // 낱개가
                r.Cells[8].Value = FmtPrice(e < 0 ? 0 : e);
            }
            // Changes live only in the grid until ProSave runs.
            lblStatus.Text = $"  단가가감 적용 — 박스 {FmtPrice(box)} / 낱개 {FmtPrice(ea)}   (저장(F8) 해야 반영됩니다)";
        }

        // ── [단가일괄]: 격자의 모든 행의 박스가/낱개가를 입력값으로 일괄 지정(덮어쓰기).
        private void ApplyDangaIlgwal()
        {
            // Writes the entered values into every row. A blank input writes "0", so if both
            // inputs are blank, every row is deleted on the next save.
            if (!HasRows()) return;
            decimal box = ParseDanga(_txtIlgwalBox.Text);
            decimal ea  = ParseDanga(_txtIlgwalEa.Text);
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                // With _useBoxGa off, the box column keeps its existing values.
                if (_useBoxGa) r.Cells[7].Value = FmtPrice(box);
                r.Cells[8].Value = FmtPrice(ea);
            }
            lblStatus.Text = $"  단가일괄 적용 — 박스 {FmtPrice(box)} / 낱개 {FmtPrice(ea)}   (저장(F8) 해야 반영됩니다)";
        }

        private bool HasRows()
        {
            // True as soon as one real row exists; otherwise the user is told to search first.
            foreach (DataGridViewRow r in dgv.Rows)
                if (!r.IsNewRow) return true;
            MessageBox.Show($"조회된 자료가 없습니다.{Environment.NewLine}상품을 조회한 뒤 사용하세요.", this.Text,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }

        /// <summary>
        /// Works on text rather than cell objects. Null, empty and whitespace give 0, and commas
        /// are removed before parsing.
        /// </summary>
        private static decimal ParseDanga(string t)
        {
            decimal d;
            return (!string.IsNullOrWhiteSpace(t) &&
                    decimal.TryParse(t.Replace(",", "").Trim(), out d)) ? d : 0m;
        }

        /// <summary>
        /// Unlike FmtN, zero shows as "0" rather than blank. 1234.5 gives "1,234.5" and 1234.567
        /// gives "1,234.57".
        /// </summary>
        private static string FmtPrice(decimal d) => d.ToString("#,##0.##");

        private static void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label { Text = text, Font = new Font("굴림", 10f, FontStyle.Bold),
                AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            // Fixed 22 px label height, matching the header slot above the 24 px input row in
            // pnlSearch.
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align, bool readOnlyCol)
        {
            // Sorting is off, so row order stays as the ORDER BY in ProSearch produced it.
            return new DataGridViewTextBoxColumn
            {
                HeaderText  = header,
                ReadOnly    = readOnlyCol,
                SortMode    = DataGridViewColumnSortMode.NotSortable,
                Width       = width,
                MinimumWidth = 30,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = align,
                    Padding = new Padding(4, 0, 4, 0) }
            };
        }

        // ═══════════════════════════════════════════════════════════════════
        // 버튼 아이콘 (GDI+ 벡터, 16×16)
        // ═══════════════════════════════════════════════════════════════════
        private Image DrawIcon_Search()
        {
            // Each icon method returns a new 16x16 bitmap that the caller keeps; only the Graphics
            // and Pen are disposed here.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp)) { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                using (var pen = new Pen(Color.White, 2f)) { g.DrawEllipse(pen, 1, 1, 9, 9); g.DrawLine(pen, 9, 9, 14, 14); } }
            return bmp;
        }
        private Image DrawIcon_Save()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp)) { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                using (var pen = new Pen(Color.White, 1.5f)) { g.DrawRectangle(pen, 2, 2, 11, 11); g.DrawLine(pen, 5, 2, 5, 6); g.DrawLine(pen, 10, 2, 10, 6); g.DrawLine(pen, 5, 6, 10, 6); g.DrawRectangle(pen, 4, 9, 7, 4); } }
            return bmp;
        }
        private Image DrawIcon_Print()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp)) { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                using (var pen = new Pen(Color.White, 1.5f)) { g.DrawRectangle(pen, 3, 2, 9, 4); g.DrawRectangle(pen, 1, 6, 13, 6); g.DrawRectangle(pen, 4, 9, 7, 5); } }
            return bmp;
        }
        private Image DrawIcon_Excel()
        {
            var bmp = new Bitmap(16, 16);
            // Draws the same crossed lines as DrawIcon_Close.
            using (var g = Graphics.FromImage(bmp)) { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                using (var pen = new Pen(Color.White, 2f)) { g.DrawLine(pen, 3, 3, 12, 12); g.DrawLine(pen, 12, 3, 3, 12); } }
            return bmp;
        }
        private Image DrawIcon_Close()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp)) { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                using (var pen = new Pen(Color.White, 2f)) { g.DrawLine(pen, 3, 3, 12, 12); g.DrawLine(pen, 12, 3, 3, 12); } }
            return bmp;
        }

        // ═══════════════════════════════════════════════════════════════════
        // 필드 선언 (디자이너가 채워줄 자리)
        // ═══════════════════════════════════════════════════════════════════
        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // base.Dispose always runs, even if disposing components throws.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [DebuggerStepThrough]
        private void InitializeComponent() { }

        private System.ComponentModel.IContainer components;
        private ToolStrip        _tsMain;
        private ToolStripButton  _btnSearch, _btnSave, _btnPrint, _btnExcel, _btnPrintSetup, _btnClose;
        /// <summary>
        /// MethodImplOptions.Synchronized makes each accessor lock the form instance while it runs.
        /// </summary>
        private ToolStrip tsMain { [MethodImpl(MethodImplOptions.Synchronized)] get => _tsMain; [MethodImpl(MethodImplOptions.Synchronized)] set => _tsMain = value; }
        /// <summary>
        /// The setter detaches the handler from the old button before storing the new one, so
        /// replacing the button moves the Click handler instead of duplicating it.
        /// </summary>
        private ToolStripButton btnSearch     { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSearch;    [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnSearch    != null) _btnSearch.Click    -= btnSearch_Click;    _btnSearch    = value; if (_btnSearch    != null) _btnSearch.Click    += btnSearch_Click;    } }
        private ToolStripButton btnSave       { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSave;      [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnSave      != null) _btnSave.Click      -= btnSave_Click;      _btnSave      = value; if (_btnSave      != null) _btnSave.Click      += btnSave_Click;      } }
        private ToolStripButton btnPrint      { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrint;     [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrint     != null) _btnPrint.Click     -= btnPrint_Click;     _btnPrint     = value; if (_btnPrint     != null) _btnPrint.Click     += btnPrint_Click;     } }
        private ToolStripButton btnExcel      { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnExcel;     [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnExcel     != null) _btnExcel.Click     -= btnExcel_Click;     _btnExcel     = value; if (_btnExcel     != null) _btnExcel.Click     += btnExcel_Click;     } }
        private ToolStripButton btnPrintSetup { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrintSetup; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; } }
        private ToolStripButton btnClose      { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnClose;     [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnClose     != null) _btnClose.Click     -= btnClose_Click;     _btnClose     = value; if (_btnClose     != null) _btnClose.Click     += btnClose_Click;     } }

        private Panel pnlSearch;
        private TextBox _txtStCustCd; private TextBox _txtStCustNm;
        private TextBox _txtEdCustCd; private TextBox _txtEdCustNm;
        private Button  _btnPickStCust; private Button _btnPickEdCust;
        private TextBox _txtStJpCd;   private TextBox _txtStJpNm;
        private TextBox _txtEdJpCd;   private TextBox _txtEdJpNm;
        private Button  _btnPickStJp;   private Button _btnPickEdJp;

        /// <summary>
        /// Attaches both Leave and KeyDown, and detaches both from any previous instance.
        /// </summary>
        private TextBox txtStCustCd { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStCustCd; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtStCustCd != null) { _txtStCustCd.Leave -= txtStCustCd_Leave; _txtStCustCd.KeyDown -= txtStCustCd_KeyDown; } _txtStCustCd = value; if (_txtStCustCd != null) { _txtStCustCd.Leave += txtStCustCd_Leave; _txtStCustCd.KeyDown += txtStCustCd_KeyDown; } } }
        /// <summary>
        /// The Enter handler is shared with txtStJpNm.
        /// </summary>
        private TextBox txtStCustNm { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStCustNm; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtStCustNm != null) { _txtStCustNm.TextChanged -= txtStCustNm_TextChanged; _txtStCustNm.Enter -= txtStNm_Enter; _txtStCustNm.KeyDown -= txtStCustNm_KeyDown; } _txtStCustNm = value; if (_txtStCustNm != null) { _txtStCustNm.TextChanged += txtStCustNm_TextChanged; _txtStCustNm.Enter += txtStNm_Enter; _txtStCustNm.KeyDown += txtStCustNm_KeyDown; } } }
        /// <summary>
        /// Plain storage with no handlers attached.
        /// </summary>
        private TextBox txtEdCustCd { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdCustCd; [MethodImpl(MethodImplOptions.Synchronized)] set => _txtEdCustCd = value; }
        private TextBox txtEdCustNm { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdCustNm; [MethodImpl(MethodImplOptions.Synchronized)] set => _txtEdCustNm = value; }
        private Button  btnPickStCust { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPickStCust; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPickStCust != null) _btnPickStCust.Click -= btnPickStCust_Click; _btnPickStCust = value; if (_btnPickStCust != null) _btnPickStCust.Click += btnPickStCust_Click; } }
        private Button  btnPickEdCust { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPickEdCust; [MethodImpl(MethodImplOptions.Synchronized)] set => _btnPickEdCust = value; }
        private TextBox txtStJpCd   { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStJpCd;  [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtStJpCd  != null) { _txtStJpCd.Leave -= txtStJpCd_Leave; _txtStJpCd.KeyDown -= txtStJpCd_KeyDown; } _txtStJpCd = value; if (_txtStJpCd  != null) { _txtStJpCd.Leave += txtStJpCd_Leave; _txtStJpCd.KeyDown += txtStJpCd_KeyDown; } } }
        /// <summary>
        /// Wires TextChanged (which clears the code), Enter (select all) and KeyDown (lookup on
        /// Enter or F1).
        /// </summary>
        private TextBox txtStJpNm   { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtStJpNm;  [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtStJpNm  != null) { _txtStJpNm.TextChanged -= txtStJpNm_TextChanged; _txtStJpNm.Enter -= txtStNm_Enter; _txtStJpNm.KeyDown -= txtStJpNm_KeyDown; } _txtStJpNm = value; if (_txtStJpNm  != null) { _txtStJpNm.TextChanged += txtStJpNm_TextChanged; _txtStJpNm.Enter += txtStNm_Enter; _txtStJpNm.KeyDown += txtStJpNm_KeyDown; } } }
        private TextBox txtEdJpCd   { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdJpCd;  [MethodImpl(MethodImplOptions.Synchronized)] set => _txtEdJpCd = value; }
        private TextBox txtEdJpNm   { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtEdJpNm;  [MethodImpl(MethodImplOptions.Synchronized)] set => _txtEdJpNm = value; }
        private Button btnPickStJp { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPickStJp; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPickStJp != null) _btnPickStJp.Click -= btnPickStJp_Click; _btnPickStJp = value; if (_btnPickStJp != null) _btnPickStJp.Click += btnPickStJp_Click; } }
        private Button btnPickEdJp { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPickEdJp; [MethodImpl(MethodImplOptions.Synchronized)] set => _btnPickEdJp = value; }

        private DataGridView _dgv;
        /// <summary>
        /// No handlers are wired to the grid; cell edits take effect only through ProSave.
        /// </summary>
        private DataGridView dgv { [MethodImpl(MethodImplOptions.Synchronized)] get => _dgv; [MethodImpl(MethodImplOptions.Synchronized)] set => _dgv = value; }

        /// <summary>
        /// Plain fields, assigned directly in InitializeComponent_Impl.
        /// </summary>
        private StatusStrip      stBar;
        private ToolStripStatusLabel lblStatus;
    }
}
