/*
 * Keeps the per-customer contract unit prices in CAR060 for the current business site (Saup),
 * through a search panel, an input row and a grid. ProSearch loads one customer's rows into the
 * grid and records that customer in _gridCust. Save, delete and commit then check
 * CustChangedSinceSearch so their writes go to the customer that was loaded. A product entry goes
 * LookupProduct, then ProDangaSearch (the CAR060 price first, then the WJ020 default), then
 * CommitProduct, which updates or adds the grid row and writes it at once through SaveSingleRow
 * and SaveRowCore. SaveRowCore updates, inserts when nothing was updated, or deletes when
 * IsZeroPrice holds; window bounds and column widths persist under the current user's registry
 * key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen
{
    // 매출계약단가(차량) — CAR060 거래처별 상품단가.
    // 조회: 코드순/상품명순(각각 DataGridView 표시), 신규거래처로 복사.
    // 저장: UPDATE 후 영향 행이 없으면 INSERT, 단가 0 이면 DELETE
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmCAR0060 : Form
    {
        /// <summary>
        /// Program id with two uses: ApplyMenuPermission reads permissions by it, and in upper case
        /// it becomes the form Tag and the key passed to RemoveMenuTab when the form closes.
        /// </summary>
        private const string ProgId  = "frmCAR0060";
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER. SaveAllSettings writes window bounds, state and
        /// column widths here, and RestoreSettings reads them back in Load.
        /// </summary>
        private const string RegRoot = @"SOFTWARE\QUATAFEN\SETTINGS\frmCAR0060";

        /// <summary>
        /// Set only in the Shown handler. Until it is true the Resize handler writes nothing, so
        /// the resizes caused by building the form and by RestoreSettings' SetBounds during Load
        /// are not saved back over the stored values.
        /// </summary>
        private bool _formShown;
        // 그리드가 조회된 거래처 코드
        private string _gridCust;

        // 그리드를 조회한 뒤 거래처 코드가 바뀌었으면 알리고 true
        private bool CustChangedSinceSearch(string cust)
        {
            // A null _gridCust means no search has run yet, so the check passes and the caller
            // goes on. Example: after searching customer "C001", changing the code box to "C002"
            // shows the warning and returns true, and the caller stops.
            if (_gridCust == null || cust == _gridCust) return false;
            MessageBox.Show("조회한 거래처와 다릅니다. 다시 조회해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return true;
        }

        // Quatafen 전용 기능(새거래처 컨트롤, 전체삭제, 신규거래처 복사) 표시 여부 — 로그인 사원코드 기준
        private bool _isQuatafen;

        // AppSetting.QtyRuleOf("QTY_SALE",'3') == '2' 이면 박스가 사용.
        private readonly bool _useBoxGa = AppSetting.QtyRuleOf("QTY_SALE", '3') == '2';

        /// <summary>
        /// Container used only by Dispose below.
        /// </summary>
        private System.ComponentModel.IContainer components;

        // ════════════════════════════════════════════════════════
        //  생성자 / 이벤트 연결
        // ════════════════════════════════════════════════════════
        public frmCAR0060()
        {
            // Both builders must run before the handlers below are attached and before Load
            // touches any control. InitializeComponent_Impl creates every control, and assigning
            // them through the wrapping properties attaches their Click, KeyDown, Leave and
            // TextChanged handlers.
            InitializeComponent();
            InitializeComponent_Impl();
            // Load applies permissions and settings, Shown marks the form as shown and focuses the
            // customer name, FormClosed saves settings and removes the menu tab, and Resize saves
            // settings after the form has been shown.
            Load          += frmCAR0060_Load;
            Shown         += frmCAR0060_Shown;
            FormClosed    += frmCAR0060_FormClosed;
            Resize        += frmCAR0060_Resize;
        }

        private void frmCAR0060_Load(object sender, EventArgs e)
        {
            // A null employee code becomes "", and the code is trimmed and upper-cased so that the
            // comparison ignores case and spaces. For example " quatafen " matches the first
            // value, while any other code leaves the special controls hidden.
            var emp = (AppGlobals.EmpCd ?? "").Trim().ToUpper();
            _isQuatafen = emp == "QUATAFEN" || emp == "1000";

            // The order matters. Permissions decide which toolbar buttons and function keys work.
            // RestoreSettings sets the bounds before the form is shown. The visibility step then
            // shows or hides the copy and delete-all controls; btnClearAll is governed only by
            // permission bit 4.
            ApplyMenuPermission();
            RestoreSettings();
            ApplyQuatafenNewCustVisibility();

            // KeyDown 핸들러 중복 등록 방지 후 재등록.
            txtBOXGA.KeyDown -= txtBOXGA_KeyDown;
            // The txtBOXGA property setter attaches only Leave, so this is its only KeyDown
            // subscription. The txtEAGA setter has already attached KeyDown, and the removal just
            // before re-adding keeps it at one subscription, so a single Enter runs CommitProduct
            // once.
            txtBOXGA.KeyDown += txtBOXGA_KeyDown;
            txtEAGA.KeyDown  -= txtEAGA_KeyDown;
            txtEAGA.KeyDown  += txtEAGA_KeyDown;
        }

        /// <summary>신규거래처(복사) 기능: 특정 사원만 노출. 그 외는 숨김.</summary>
        private void ApplyQuatafenNewCustVisibility()
        {
            // All five controls follow the employee check together, so the copy button and the
            // delete-all button appear only with the new-customer name and code boxes.
            foreach (var c in new Control[] { txtNewNm, txtNewCd, btnPickNewCust, btnCopyToNew, btnDeleteAll })
                c.Visible = _isQuatafen;
            // btnPickNewCust stays hidden for every user. It is also sized 0×0 in the builder, and
            // the new-customer lookup runs from Enter or F1 in txtNewNm.
            btnPickNewCust.Visible = false;
            // 신규거래처 상단 라벨도 같은 조건으로 숨김 (Tag == "NEWCUST_LBL")
            foreach (Control c in pnlSearch.Controls)
            {
                // Header labels made by AddHdr have a null Tag and are skipped. Only the label
                // built with the NEWCUST_LBL tag follows the employee check.
                if (c.Tag != null && c.Tag.ToString() == "NEWCUST_LBL")
                    c.Visible = _isQuatafen;
            }
        }

        private void frmCAR0060_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // Starts input at the customer name box, because Enter or F1 there runs DoCustSearch.
            txtCustNm.Focus();
        }

        private void frmCAR0060_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window is not saved, so the registry keeps the last normal or maximized
            // placement. The tab is removed by the same upper-case program id that the builder
            // stores in Tag.
            if (WindowState != FormWindowState.Minimized)
                SaveAllSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab(ProgId.ToUpperInvariant());
        }

        private void frmCAR0060_Resize(object sender, EventArgs e)
        {
            // Shown has not fired yet, so this resize comes from setup or from the restore in
            // Load.
            if (!_formShown) return;
            if (WindowState == FormWindowState.Minimized) return;
            // Every resize after Shown rewrites all settings, so a later crash still leaves the
            // latest bounds and column widths in the registry.
            SaveAllSettings();
        }

        // F9=인쇄, F10=엑셀, F11=삭제, F6=조회, F8=저장, F12=프린터설정, Esc=닫기
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Runs before the focused child control sees the key, so the function keys work from
            // any box. F6, F8, F9, F10 and F11 act only when the matching toolbar button is
            // visible and enabled; permissions that hide a button therefore also disable its key,
            // which then falls through to the base handler. F12 and Esc always act.
            switch (keyData)
            {
                case Keys.F6:  if (btnSearch.Visible      && btnSearch.Enabled)      { ProSearch();  return true; } break;
                // F8 asks the same yes/no question as btnSave_Click before ProSave. F11 needs no
                // question here because ProDeleteRow asks its own.
                case Keys.F8:  if (btnSave.Visible        && btnSave.Enabled)        { if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave(); return true; } break;
                case Keys.F11: if (btnDelete.Visible      && btnDelete.Enabled)      { ProDeleteRow(); return true; } break;
                case Keys.F9:  if (btnPrint.Visible       && btnPrint.Enabled)       { GridReportHelper.PrintGrid(this, dgv, this.Text, BuildReportCondition()); return true; } break;
                case Keys.F10: if (btnExcel.Visible       && btnExcel.Enabled)       { GridReportHelper.ExcelExport(this, dgv, this.Text, BuildReportCondition()); return true; } break;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            // Keys not handled above, or whose button is hidden or disabled, go through normal
            // processing so the text boxes and the grid still receive them.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ════════════════════════════════════════════════════════
        //  권한 / DB helper
        // ════════════════════════════════════════════════════════
        private void ApplyMenuPermission()
        {
            // An empty key returns early and leaves every toolbar button as the builder made it,
            // which is all visible. Otherwise bit 1 controls search, bit 3 save, bit 4 delete and
            // clear-all, bit 5 print and printer setup, and bit 6 Excel.
            var key = CarFormHelper.GetUseKey(ProgId);
            if (string.IsNullOrEmpty(key)) return;
            btnSearch.Visible      = CarFormHelper.HasBit(key, 1);
            btnSave.Visible        = CarFormHelper.HasBit(key, 3);
            btnDelete.Visible      = CarFormHelper.HasBit(key, 4);
            btnClearAll.Visible    = CarFormHelper.HasBit(key, 4);
            btnPrint.Visible       = CarFormHelper.HasBit(key, 5);
            btnPrintSetup.Visible  = CarFormHelper.HasBit(key, 5);
            btnExcel.Visible       = CarFormHelper.HasBit(key, 6);
        }

        /// <summary>
        /// The site code is trimmed and null becomes "". Every CAR060 and CAR030 query in this form
        /// filters on it; only the WJ020 default-price lookup does not.
        /// </summary>
        private static string Saup => (AppGlobals.CarSaupCD ?? "").Trim();

        /// <summary>
        /// Decides which prices count as "no price" for save, copy, commit and the red marker.
        /// Example: boxga 1200 and eaga 0 is zero when box prices are off, so the row is deleted on
        /// save; with box prices on, the same values are kept because the box price is non-zero.
        /// </summary>
        private bool IsZeroPrice(decimal boxga, decimal eaga)
        {
            // 박스가 사용(QTY_SALE='2')일 때만 박스가 검사 포함
            return _useBoxGa ? (boxga == 0 && eaga == 0) : (eaga == 0);
        }

        // ════════════════════════════════════════════════════════
        //  조회
        // ════════════════════════════════════════════════════════
        private void ProSearch()
        {
            // The search uses the code box, not the name box. The name box only feeds
            // DoCustSearch, which fills the code and then calls back here.
            string custCd = txtCustCd.Text.Trim();
            if (custCd.Length == 0)
            {
                MessageBox.Show("거래처를 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtCustNm.Focus();
                return;
            }
            // The site check runs before anything is cleared, so a failed check leaves the current
            // grid and _gridCust untouched.
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;

            try
            {
                // The grid is cleared and _gridCust is set before the query runs. If the query
                // fails or returns nothing, the grid is empty and still bound to this customer, so
                // later commits go to custCd.
                dgv.Rows.Clear();
                _gridCust = custCd;

                // 상품명순이면 ORDER BY j.jpnm_020, 아니면 ORDER BY t.jpcd_060
                var sqlSb = new System.Text.StringBuilder();
                // Only the ORDER BY clause changes with the sort radio. The LEFT JOIN keeps CAR060
                // rows whose product is missing from WJ020; their name, spec and unit come back
                // null and show as empty cells.
                sqlSb.AppendLine("SELECT t.jpcd_060 AS jpcd, j.jpnm_020 AS jpnm,");
                sqlSb.AppendLine("        j.unit_020 AS unit, j.danwi_020 AS danwi,");
                sqlSb.AppendLine("        t.boxga_060 AS boxga, t.eaga_060 AS eaga");
                sqlSb.AppendLine("  FROM CAR060 t");
                sqlSb.AppendLine("  LEFT JOIN WJ020 j ON j.jpcd_020 = t.jpcd_060");
                sqlSb.AppendLine(" WHERE t.custcd_060 = @Cust");
                sqlSb.AppendLine("   AND t.saup_060 = @Saup");
                if (optSortName.Checked)
                    sqlSb.AppendLine(" ORDER BY j.jpnm_020 ASC");
                else
                    sqlSb.AppendLine(" ORDER BY t.jpcd_060 ASC");
                string sql = sqlSb.ToString();

                List<PriceRow> rows;
                // Setting txtCustNm.Text below fires txtCustNm_TextChanged, which empties
                // txtCustCd. The next statement restores the code only when a name was found.
                using (var cn = DbHelper.GetMainConnection())
                {
                    // 거래처명 조회
                    txtCustNm.Text = cn.QueryFirstOrDefault<string>(
                        "SELECT sangho_030 FROM CAR030 WHERE saup_030 = @S AND custcd_030 = @C",
                        new { S = Saup, C = custCd }) ?? "";
                    // Setting the name cleared the code; a found name puts it back.
                    if (txtCustNm.Text.Trim().Length > 0) txtCustCd.Text = custCd;

                    // The query uses the local custCd, not the code box. It therefore runs for the
                    // typed code even when the name lookup above found nothing and left the box
                    // empty.
                    rows = cn.Query<PriceRow>(sql, new { Cust = custCd, Saup = Saup }).AsList();
                }

                // With no rows the method returns before ClearInputPanel, so whatever is in the
                // input row stays there, and _gridCust keeps the searched code.
                if (rows.Count == 0)
                {
                    MessageBox.Show("등록된 자료가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    lblStatus.Text = "  조회 결과 없음";
                    return;
                }

                // The wait cursor and the suspended layout cover only the grid fill. The finally
                // block restores both even if adding a row throws.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                try
                {
                    // The object array follows the column order set in the builder: 0 No, 1 code,
                    // 2 name, 3 spec, 4 unit, 5 box price, 6 unit price. Every Cells[n] index in
                    // this form depends on that order.
                    int rn = 0;
                    foreach (var r in rows)
                    {
                        rn++;
                        // FmtN turns null or zero prices into "", so a product with no price shows
                        // blank cells, which ParseDec later reads back as 0.
                        int gridIdx = dgv.Rows.Add(new object[] {
                            rn,
                            r.jpcd?.Trim(),
                            r.jpnm?.Trim(),
                            r.unit?.Trim(),
                            r.danwi?.Trim(),
                            FmtN(r.boxga),
                            FmtN(r.eaga)
                        });
                        // 원본 JPCD 보관
                        dgv.Rows[gridIdx].Tag = r.jpcd;
                        // The marker rewrites column 0 either to the row number or to the delete
                        // mark in red, so a loaded row whose prices count as zero already shows
                        // that the next save will delete it.
                        UpdateRowMarker(dgv.Rows[gridIdx]);
                    }
                }
                finally
                {
                    dgv.ResumeLayout();
                    Cursor = Cursors.Default;
                }

                // Clearing the panel also empties lblJPCD. ApplyPanelToRow then does nothing until
                // a grid row is selected, which refills the code through dgv_CurrentCellChanged.
                ClearInputPanel();
                // The count comes from the grid rows, which here equals the number of rows
                // returned, formatted with thousands separators.
                lblStatus.Text = $"  조회 완료 — 총 {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                // On error the grid may be partly filled and _gridCust is already set to the
                // searched code.
                ErrorLogger.Log("frmCAR0060.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Null or 0 gives "". Whole numbers use N0, so 12000 becomes "12,000". Other values use N2
        /// with trailing zeros and the dot trimmed: 1234.5 becomes "1,234.50" and then "1,234.5",
        /// and 3.456 rounds to "3.46". Separators follow the current culture, and ParseDec strips
        /// the commas again when the value is read back.
        /// </summary>
        private static string FmtN(decimal? v)
            => (!v.HasValue || v.Value == 0) ? "" : (v.Value == Math.Truncate(v.Value) ? v.Value.ToString("N0") : v.Value.ToString("N2").TrimEnd('0').TrimEnd('.'));

        // ════════════════════════════════════════════════════════
        //  저장 — UPDATE → 없으면 INSERT, 단가 0 은 DELETE
        // ════════════════════════════════════════════════════════
        private bool SaveRowCore(System.Data.IDbConnection cn, string cust, string jp, decimal boxga, decimal eaga)
        {
            // Returns true when the row is treated as deleted. The DELETE runs even when no CAR060
            // row exists for the key; it then removes nothing, but the caller still counts the row
            // as deleted and drops it from the grid.
            if (IsZeroPrice(boxga, eaga))
            {
                cn.Execute(
                    "DELETE FROM CAR060 WHERE saup_060 = @Saup AND custcd_060 = @Cust AND jpcd_060 = @Jp",
                    new { Saup, Cust = cust, Jp = jp });
                return true;
            }

            // The parameter set is shared by the UPDATE and the INSERT. When box prices are off,
            // Boxga is forced to 0, so an inserted row stores 0 whatever the hidden grid column
            // holds.
            var p = new
            {
                Cust  = cust,
                Saup,
                Jp    = jp,
                Boxga = _useBoxGa ? boxga : 0m,
                Eaga  = eaga,
                User  = AppGlobals.EmpCd,
            };

            // The UPDATE sets boxga_060 only when box prices are in use; otherwise the stored box
            // price is left as it was. sys_update is stored as text through CONVERT style 20,
            // which is "yyyy-mm-dd hh:mi:ss".
            string sqlUpd = _useBoxGa
                ? "UPDATE CAR060 SET boxga_060 = @Boxga, eaga_060 = @Eaga,  sys_delete = @User, sys_update = CONVERT(VARCHAR(50), GETDATE(), 20) WHERE saup_060 = @Saup AND custcd_060 = @Cust AND jpcd_060 = @Jp"
                : "UPDATE CAR060 SET eaga_060 = @Eaga,  sys_delete = @User, sys_update = CONVERT(VARCHAR(50), GETDATE(), 20) WHERE saup_060 = @Saup AND custcd_060 = @Cust AND jpcd_060 = @Jp";

            // The row count from UPDATE selects the path. Zero means no row exists for site,
            // customer and product, so an INSERT with the same parameters follows. One means the
            // existing price was overwritten.
            int affected = cn.Execute(sqlUpd, p);
            if (affected == 0)
            {
                cn.Execute(
                    "INSERT INTO CAR060 (saup_060, custcd_060, jpcd_060, boxga_060, eaga_060, " +
                    " sys_user, sys_insert, sys_update, sys_delete) " +
                    "VALUES (@Saup, @Cust, @Jp, @Boxga, @Eaga, @User, " +
                    " CONVERT(VARCHAR(50), GETDATE(), 20), CONVERT(VARCHAR(50), GETDATE(), 20), @User)",
                    p);
            }
            // False tells callers the row was kept or created, so it stays in the grid.
            return false;
        }

        private void ProSave(bool silent = false)
        {
            // Commits a cell that is still being edited, so the loop below reads the value the
            // user typed and not the old one.
            dgv.EndEdit();

            string cust = txtCustCd.Text.Trim();
            if (cust.Length == 0)
            {
                MessageBox.Show("거래처를 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Saving goes to the code box value, so it must still equal the customer the grid was
            // loaded for.
            if (CustChangedSinceSearch(cust)) return;
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("저장할 자료가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The site check runs after the cheap grid checks and before any connection is opened.
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;

            try
            {
                Cursor = Cursors.WaitCursor;
                // These counters feed only the status text after the loop.
                int saved = 0, deleted = 0;

                // 전 행 저장 — 단가 0 행은 삭제
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Rows to drop are collected and removed after the loop, because removing from
                    // dgv.Rows while the foreach walks it would change the collection being
                    // enumerated.
                    var toDelete = new System.Collections.Generic.List<DataGridViewRow>();
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        // Rows without a product code are skipped entirely, neither saved nor
                        // counted.
                        string jpcd = row.Cells[1].Value?.ToString();
                        if (string.IsNullOrEmpty(jpcd)) continue;

                        // The cells hold formatted strings such as "1,200", so they go through
                        // ParseDec; blank or unreadable text becomes 0.
                        decimal boxga = ParseDec(row.Cells[5].Value);
                        decimal eaga  = ParseDec(row.Cells[6].Value);

                        // Every row is written, unchanged ones included, each as its own statement
                        // with no transaction. If one statement throws, the rows before it stay
                        // written, the catch shows the error, and no row from toDelete is removed
                        // from the grid.
                        bool wasDel = SaveRowCore(cn, cust, jpcd, boxga, eaga);
                        if (wasDel) { deleted++; toDelete.Add(row); } else saved++;
                    }
                    // Runs only after every row has been written, so the grid loses the deleted
                    // rows only when the whole loop succeeded.
                    foreach (var r in toDelete) dgv.Rows.Remove(r);
                }

                lblStatus.Text = $"  저장 완료 — 저장 {saved}건, 삭제 {deleted}건";
                // silent suppresses only the completion message box; the status text above is
                // always updated.
                if (!silent)
                    MessageBox.Show("저장이 완료되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0060.ProSave", ex);
                MessageBox.Show("저장 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// A null value gives 0. Commas are stripped and the text is trimmed before parsing in the
        /// current culture, so "1,234.5" becomes 1234.5, while "" or "abc" becomes 0, which
        /// IsZeroPrice then treats as no price.
        /// </summary>
        private static decimal ParseDec(object v)
        {
            if (v == null) return 0;
            if (decimal.TryParse(v.ToString().Replace(",", "").Trim(), out decimal d)) return d;
            return 0;
        }

        // ════════════════════════════════════════════════════════
        //  행 삭제 — DELETE
        // ════════════════════════════════════════════════════════
        private void ProDeleteRow()
        {
            // The delete works on the current grid row only.
            if (dgv.CurrentRow == null)
            {
                MessageBox.Show("삭제할 행을 선택해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The customer is read at delete time and must match the one the grid was loaded
            // for.
            string cust = txtCustCd.Text.Trim();
            // Column 1 holds the product code and column 2 the name, which is shown in the
            // question.
            string jp   = dgv.CurrentRow.Cells[1].Value?.ToString();
            string name = dgv.CurrentRow.Cells[2].Value?.ToString();
            // Returns quietly, with no message, when the code box or the row's product code is
            // empty.
            if (string.IsNullOrEmpty(cust) || string.IsNullOrEmpty(jp)) return;
            if (CustChangedSinceSearch(cust)) return;
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;

            // The second button (No) is the default, so pressing Enter on the question cancels the
            // delete.
            if (DeleteConfirm.Show(jp + " / " + (name ?? "").Trim() + "  삭제 하겠습니까?", this.Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Deletes exactly one key: site, customer and product.
                    cn.Execute(
                        "DELETE FROM CAR060 WHERE saup_060 = @Saup AND custcd_060 = @Cust AND jpcd_060 = @Jp",
                        new { Cust = cust, Saup, Jp = jp });
                }
                // The grid row goes only after the DELETE succeeded. If the DELETE throws, the row
                // stays and the error is shown.
                dgv.Rows.RemoveAt(dgv.CurrentRow.Index);
                lblStatus.Text = "  삭제 완료 — " + jp;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0060.ProDeleteRow", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ════════════════════════════════════════════════════════
        //  신규거래처로 복사
        // ════════════════════════════════════════════════════════
        private void btnCopyToNew_Click(object sender, EventArgs e)
        {
            // The target customer code comes straight from txtNewCd. Leaving that box or picking a
            // name through DoNewCustSearch fills it.
            string newCust = txtNewCd.Text.Trim();
            if (newCust.Length == 0)
            {
                MessageBox.Show("신규거래처 코드를 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The copy is taken from the grid, not from CAR060, so it reflects unsaved edits in
            // the price cells and fails on an empty grid even if the source has stored prices.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("복사할 단가가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Compared without case, so "c001" and "C001" count as the same customer.
            if (string.Equals(newCust, txtCustCd.Text.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show("원본과 동일한 거래처입니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // If the target already has prices, the user must agree to wipe them first;
                    // declining returns with nothing changed. Agreeing deletes every target row
                    // for this site before the inserts start, with no transaction around the two
                    // steps.
                    int exists = cn.ExecuteScalar<int>(
                        "SELECT COUNT(*) FROM CAR060 WHERE saup_060 = @S AND custcd_060 = @C",
                        new { S = Saup, C = newCust });
                    if (exists > 0)
                    {
                        if (DeleteConfirm.Show(
                                $"신규거래처에 이미 {exists}건의 단가가 있습니다." + Environment.NewLine +
                                "전체 삭제 후 복사하시겠습니까?", this.Text,
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;
                        cn.Execute(
                            "DELETE FROM CAR060 WHERE saup_060 = @S AND custcd_060 = @C",
                            new { S = Saup, C = newCust });
                    }

                    // Rows without a code, and rows whose prices count as zero, are skipped, so
                    // the target gets only rows that have a price.
                    foreach (DataGridViewRow row in dgv.Rows)
                    {
                        string jp = row.Cells[1].Value?.ToString();
                        if (string.IsNullOrEmpty(jp)) continue;
                        decimal boxga = ParseDec(row.Cells[5].Value);
                        decimal eaga  = ParseDec(row.Cells[6].Value);
                        if (IsZeroPrice(boxga, eaga)) continue;
                        // A plain INSERT is enough because the target customer's rows were either
                        // absent or deleted above. The box price is written as 0 when box prices
                        // are off.
                        cn.Execute(@"
INSERT INTO CAR060 (saup_060, custcd_060, jpcd_060, boxga_060, eaga_060, 
     sys_user, sys_insert, sys_update, sys_delete)
VALUES (@Saup, @Cust, @Jp, @Boxga, @Eaga, @User, 
        CONVERT(VARCHAR(50), GETDATE(), 20), CONVERT(VARCHAR(50), GETDATE(), 20), @User)",
                            new {
                                Saup,
                                Cust  = newCust,
                                Jp    = jp,
                                Boxga = _useBoxGa ? boxga : 0,
                                Eaga  = eaga,
                                User  = AppGlobals.EmpCd
                            });
                    }
                }
                // Success is reported only after every insert ran. A failure part way leaves the
                // earlier inserts in place and shows the error instead.
                lblStatus.Text = "  신규거래처 [" + newCust + "] 으로 복사 완료";
                MessageBox.Show("복사가 완료되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0060.CopyToNew", ex);
                MessageBox.Show("복사 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ════════════════════════════════════════════════════════
        //  계약단가 전체삭제 — 조건: saup_060 + custcd_060
        // ════════════════════════════════════════════════════════
        private void btnClearAll_Click(object sender, EventArgs e)
        {
            // Works on the code box value and returns quietly when it is empty. It is not compared
            // with the loaded customer.
            string cust = txtCustCd.Text.Trim();
            if (cust.Length == 0) return;
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;

            int cnt;
            try
            {
                // The rows are counted first, so the confirmation can show how many rows will go,
                // and so an empty customer ends with an information box instead of a DELETE.
                using (var cn = DbHelper.GetMainConnection())
                    cnt = cn.ExecuteScalar<int>(
                        "SELECT COUNT(*) FROM CAR060 WHERE saup_060 = @S AND custcd_060 = @C",
                        new { S = Saup, C = cust });
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0060.ClearAll.count", ex);
                MessageBox.Show("삭제 대상 확인 중 오류가 발생했습니다." + Environment.NewLine + ex.Message,
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (cnt == 0)
            {
                MessageBox.Show($"거래처 [{cust}] {txtCustNm.Text.Trim()} 에 등록된 계약단가가 없습니다.",
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Two confirmations follow. Both default to the cancelling button, and either refusal
            // returns before anything is deleted.
            if (MessageBox.Show(
                    "⚠ 계약단가 전체 삭제" + Environment.NewLine + Environment.NewLine +
                    "거래처 : [" + cust + "] " + txtCustNm.Text.Trim() + Environment.NewLine +
                    $"삭제 건수 : {cnt:#,##0} 건 (이 거래처의 계약단가 전부)" + Environment.NewLine + Environment.NewLine +
                    "이 거래처에 등록된 계약단가가 모두 지워집니다." + Environment.NewLine +
                    "지운 뒤에는 되돌릴 수 없습니다." + Environment.NewLine + Environment.NewLine +
                    "정말 삭제하시겠습니까?",
                    this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            if (MessageBox.Show(
                    $"마지막 확인입니다.{Environment.NewLine}{Environment.NewLine}" +
                    $"[{cust}] {txtCustNm.Text.Trim()} 의 계약단가 {cnt:#,##0}건을 삭제합니다.",
                    this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2) != DialogResult.OK) return;

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Deletes every CAR060 row for this site and customer, reports the real
                    // affected count, and empties the grid. The input panel keeps its contents.
                    int aff = cn.Execute(
                        "DELETE FROM CAR060 WHERE saup_060 = @S AND custcd_060 = @C",
                        new { S = Saup, C = cust });
                    lblStatus.Text = $"  거래처 [{cust}] 단가 {aff}건 삭제";
                    dgv.Rows.Clear();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0060.ClearAll", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ════════════════════════════════════════════════════════
        //  전체 특단가 삭제 — 조건: saup_060 만 (모든 거래처)
        //  특정 사원 전용, 그 외 숨김
        // ════════════════════════════════════════════════════════
        private void btnDeleteAll_Click(object sender, EventArgs e)
        {
            // Checked again even though the button is hidden for other users, so a call that
            // reaches this handler some other way still does nothing.
            if (!_isQuatafen) return;
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;

            int cnt;
            try
            {
                // The count covers every customer of the current site, which is the scope of the
                // DELETE below.
                using (var cn = DbHelper.GetMainConnection())
                    cnt = cn.ExecuteScalar<int>(
                        "SELECT COUNT(*) FROM CAR060 WHERE saup_060 = @S",
                        new { S = Saup });
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0060.DeleteAll.count", ex);
                MessageBox.Show("삭제 대상 확인 중 오류가 발생했습니다." + Environment.NewLine + ex.Message,
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (cnt == 0)
            {
                MessageBox.Show("등록된 계약단가가 없습니다.",
                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // As with the per-customer delete, two confirmations with the cancelling button as
            // default guard the site-wide delete.
            if (MessageBox.Show(
                    "⚠ 전체 특단가 삭제 (모든 거래처)" + Environment.NewLine + Environment.NewLine +
                    "사업장 : " + Saup + Environment.NewLine +
                    $"삭제 건수 : {cnt:#,##0} 건 (이 사업장 모든 거래처의 계약단가 전부)" + Environment.NewLine + Environment.NewLine +
                    "지운 뒤에는 되돌릴 수 없습니다." + Environment.NewLine + Environment.NewLine +
                    "정말 삭제하시겠습니까?",
                    this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes) return;

            if (MessageBox.Show(
                    $"마지막 확인입니다.{Environment.NewLine}{Environment.NewLine}" +
                    $"모든 거래처의 계약단가 {cnt:#,##0}건을 삭제합니다.",
                    this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2) != DialogResult.OK) return;

            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Only the site code limits this DELETE, so every customer's contract prices
                    // for the site go.
                    int aff = cn.Execute(
                        "DELETE FROM CAR060 WHERE saup_060 = @S",
                        new { S = Saup });
                    lblStatus.Text = $"  전체 특단가 {aff}건 삭제";
                }
                // The grid and the input panel are both cleared, because nothing shown can still
                // exist in CAR060.
                dgv.Rows.Clear();
                ClearInputPanel();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0060.DeleteAll", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ════════════════════════════════════════════════════════
        //  리포트 컨디션
        // ════════════════════════════════════════════════════════
        private string BuildReportCondition()
        {
            // The print and Excel header shows the customer only when a code is entered. The name
            // box is added as it stands.
            if (string.IsNullOrEmpty(txtCustCd.Text.Trim())) return "";
            return $"[ 거래처: {txtCustCd.Text.Trim()} {txtCustNm.Text.Trim()} ]";
        }

        // ════════════════════════════════════════════════════════
        //  단가 자동조회
        //  (거래처특단가 CAR060 → AppGlobals.LogSaleGb 기반 WJ020 단가) 사용
        // ════════════════════════════════════════════════════════
        private void ProDangaSearch(string jpcd, ref decimal boxga, ref decimal eaga)
        {
            // Both outputs are reset first, so an empty code, or an exception before any value was
            // read, gives 0 and 0. The caller formats that as blank boxes.
            boxga = 0; eaga = 0;
            if (string.IsNullOrEmpty(jpcd)) return;

            try
            {
                string cust = txtCustCd.Text.Trim();
                using (var cn = DbHelper.GetMainConnection())
                {
                    // 1) 거래처특단가 CAR060 우선
                    if (!string.IsNullOrEmpty(cust))
                    {
                        // The customer's contract price takes priority. It is looked up only when
                        // the code box holds a customer.
                        var cr = cn.QueryFirstOrDefault(
                            "SELECT TOP 1 boxga_060 AS B, eaga_060 AS E FROM CAR060 WHERE saup_060 = @S AND custcd_060 = @C AND jpcd_060 = @J",
                            new { C = cust, J = jpcd, S = Saup });
                        if (cr != null)
                        {
                            // Dapper's non-generic query returns a row that can be read as a
                            // dictionary keyed by column alias, so B and E are the box and unit
                            // prices.
                            var dict = (IDictionary<string, object>)cr;
                            boxga = ToDec(dict["B"]);
                            eaga  = ToDec(dict["E"]);
                        }
                    }

                    // 2) 특단가 없으면 WJ020 기본단가
                    if (IsZeroPrice(boxga, eaga))
                    {
                        // 출고구분에 맞는 기본단가 열만 조회 (존재하지 않는 열 참조 오류 방지)
                        string sg = (AppGlobals.LogSaleGb ?? "").ToUpperInvariant().Trim();
                        // With no sale-grade setting the default grade H is used.
                        if (sg.Length == 0) sg = "H";
                        string gc = char.ToLowerInvariant(sg[0]).ToString();
                        // Only the first letter is used, lower-cased and limited to a through h,
                        // with anything else becoming a. The column name is interpolated into the
                        // SQL, so this keeps it to one of eight names. Example: "C" gives
                        // boxgac_020 and eagac_020, "X" gives boxgaa_020, and "" gives boxgah_020.
                        if ("abcdefgh".IndexOf(gc, StringComparison.Ordinal) < 0) gc = "a";
                        // Runs only when the contract price counted as zero, and it is not
                        // filtered by site, since WJ020 is keyed by product code alone.
                        var lp = cn.QueryFirstOrDefault(
                            $"SELECT boxga{gc}_020 AS B, eaga{gc}_020 AS E FROM WJ020 WHERE jpcd_020 = @J",
                            new { J = jpcd });
                        if (lp != null)
                        {
                            var dict = (IDictionary<string, object>)lp;
                            boxga = ToDec(dict["B"]);
                            eaga  = ToDec(dict["E"]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. The caller gets whatever prices were set before the
                // failure, or 0 and 0.
                ErrorLogger.Log("frmCAR0060.ProDangaSearch", ex);
            }
        }

        /// <summary>
        /// Handles both null and DBNull from the dynamic row, and parses the value's text in the
        /// current culture; text that does not parse becomes 0.
        /// </summary>
        private static decimal ToDec(object v)
        {
            if (v == null || v == DBNull.Value) return 0;
            if (decimal.TryParse(v.ToString(), out decimal d)) return d;
            return 0;
        }

        // ════════════════════════════════════════════════════════
        //  입력 패널 동기화
        // ════════════════════════════════════════════════════════
        private bool _syncing;

        /// <summary>
        /// Copies the current row's six visible values into the input panel. The shared _syncing
        /// flag stops this from running while ApplyPanelToRow writes cells, and stops the Leave
        /// handlers from writing back while the panel is being filled here.
        /// </summary>
        private void dgv_CurrentCellChanged(object sender, EventArgs e)
        {
            if (_syncing || dgv.CurrentRow == null || dgv.CurrentRow.Index < 0) return;
            var row = dgv.CurrentRow;
            _syncing = true;
            try
            {
                // lblJPCD takes the row's product code. ApplyPanelToRow and CommitProduct use it
                // to find the row to change.
                lblJPCD.Text  = row.Cells[1].Value?.ToString() ?? "";
                txtJEPUM.Text = row.Cells[2].Value?.ToString() ?? "";
                txtUNIT.Text  = row.Cells[3].Value?.ToString() ?? "";
                txtDANWI.Text = row.Cells[4].Value?.ToString() ?? "";
                // The price boxes receive the already formatted cell text, such as "1,200".
                txtBOXGA.Text = row.Cells[5].Value?.ToString() ?? "";
                txtEAGA.Text  = row.Cells[6].Value?.ToString() ?? "";
            }
            finally
            {
                // Cleared in finally, so an exception while filling cannot leave every later sync
                // blocked.
                _syncing = false;
            }
        }

        // 단가 입력란 이탈 시 그리드 현재 행에 반영 (패널 상품코드와 행 상품코드가 같을 때만).
        private void txtBOXGA_Leave(object sender, EventArgs e)
        {
            // Leaving a price box pushes the typed price into the current grid row, unless the box
            // text is being set by the sync code itself.
            if (_syncing) return;
            ApplyPanelToRow();
        }

        private void txtEAGA_Leave(object sender, EventArgs e)
        {
            if (_syncing) return;
            ApplyPanelToRow();
        }

        private void ApplyPanelToRow()
        {
            // Nothing happens without a current row.
            if (dgv.CurrentRow == null || dgv.CurrentRow.Index < 0) return;

            string panelJp  = (lblJPCD.Text ?? "").Trim();
            string gridRowJp = (dgv.CurrentRow.Cells[1].Value?.ToString() ?? "").Trim();
            // The panel code must equal the current row's code. After LookupProduct picks a
            // different product, the panel holds that product while the grid row is another one,
            // and leaving the price box must not overwrite it.
            if (panelJp.Length == 0 || panelJp != gridRowJp) return;

            _syncing = true;
            try
            {
                var row = dgv.CurrentRow;
                // The box and unit price text are parsed, so blank or unreadable input becomes 0.
                decimal b = ParseDec(txtBOXGA.Text);
                decimal e = ParseDec(txtEAGA.Text);

                // The box column is written only when box prices are in use; otherwise the hidden
                // column keeps its loaded value.
                if (_useBoxGa)
                    row.Cells[5].Value = FmtN(b);
                row.Cells[6].Value  = FmtN(e);

                // Re-marks the row, so a zero price turns red and shows the delete mark; the
                // database is not touched until a save.
                UpdateRowMarker(row);

                // 단가 0 행은 ApplyPanelToRow 시점에 삭제하지 않는다(저장 시 삭제).
                txtBOXGA.Text = row.Cells[5].Value?.ToString();
                // The formatted cell text is written back into the panel, so typing "1200" shows
                // "1,200" afterwards. _syncing keeps these assignments from triggering another
                // write.
                txtEAGA.Text  = row.Cells[6].Value?.ToString();
            }
            finally
            {
                _syncing = false;
            }
        }

        /// <summary>단일 행 저장 — 그리드 전체 저장 없이 CAR060 UPDATE/INSERT.</summary>
        private bool SaveSingleRow(DataGridViewRow row)
        {
            // Reads the customer from the code box and the prices from the row's cells. It does
            // not check _gridCust; CommitProduct does that before calling.
            string cust = txtCustCd.Text.Trim();
            string jp   = row.Cells[1].Value?.ToString();
            if (string.IsNullOrEmpty(jp) || cust.Length == 0) return false;
            if (!CarFormHelper.CheckCarSaup(this.Text)) return false;

            try
            {
                // Returns SaveRowCore's result: true when the row was deleted, and false when it
                // was kept or when any check or the database call failed.
                using (var cn = DbHelper.GetMainConnection())
                    return SaveRowCore(cn, cust, jp, ParseDec(row.Cells[5].Value), ParseDec(row.Cells[6].Value));
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0060.SaveSingleRow", ex);
                MessageBox.Show("저장 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }


        /// <summary>
        /// Empties all six panel fields, and emptying lblJPCD turns ApplyPanelToRow into a no-op.
        /// </summary>
        private void ClearInputPanel()
        {
            lblJPCD.Text  = "";
            txtJEPUM.Text = "";
            txtUNIT.Text  = "";
            txtDANWI.Text = "";
            txtBOXGA.Text = "";
            txtEAGA.Text  = "";
        }

        /// <summary>
        /// The row is styled from its own cells, so it stays right after loads, grid edits and
        /// panel edits alike.
        /// </summary>
        private void UpdateRowMarker(DataGridViewRow row)
        {
            decimal boxga = ParseDec(row.Cells[5].Value);
            decimal eaga  = ParseDec(row.Cells[6].Value);
            if (IsZeroPrice(boxga, eaga))
            {
                // The whole row turns red and column 0 shows the delete mark, signalling that the
                // next save will delete it from CAR060.
                row.DefaultCellStyle.ForeColor = Color.Red;
                // 저장 버튼으로 다시 저장하면 그때 DELETE됨을 알림
                row.Cells[0].Value = "삭제";
                row.Cells[0].Style.ForeColor = Color.Red;
                row.Cells[0].Style.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            }
            else
            {
                row.DefaultCellStyle.ForeColor = Color.Black;
                // Otherwise column 0 goes back to the 1-based row position as text, which also
                // renumbers a row that previously carried the delete mark.
                row.Cells[0].Value = (row.Index + 1).ToString();
                row.Cells[0].Style.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Only the price columns are editable in the grid, and the box column only when box prices
        /// are in use. After a direct edit the row is re-marked; the edit is written only by a
        /// later save.
        /// </summary>
        private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0) return;
            UpdateRowMarker(dgv.Rows[e.RowIndex]);
        }


        // ════════════════════════════════════════════════════════
        //  키 이벤트
        // ════════════════════════════════════════════════════════
        private void txtJEPUM_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and F1 both open the product search. F1 also sets Handled so the key is not
            // processed further.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    LookupProduct();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled          = true;
                    LookupProduct();
                    break;
            }
        }

        private void txtEAGA_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the unit price box commits the panel. It is the last box in the entry
            // sequence whether box prices are on or off.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            CommitProduct();
        }

        // "+" 버튼은 숨김 — 행 추가는 Enter 키(CommitProduct)와 같은 경로.
        private void btnAddRow_Click(object sender, EventArgs e) => CommitProduct();

        // 출고 단가구분(A~H) 값을 cboDANGB 선택에 반영.
        private void SetDanGbFromCust(string gb)
        {
            // Only the first letter is matched, without case, so "b" selects item B. An empty
            // value, or a letter with no item, leaves the current selection as it is.
            string v = (gb ?? "").Trim().ToUpperInvariant();
            if (v.Length == 0) return;
            v = v.Substring(0, 1);
            for (int i = 0; i < cboDANGB.Items.Count; i++)
            {
                if (string.Equals(cboDANGB.Items[i]?.ToString()?.Trim(), v, StringComparison.OrdinalIgnoreCase))
                {
                    cboDANGB.SelectedIndex = i;
                    return;
                }
            }
        }

        private void txtBOXGA_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the box price moves to the unit price box with its text selected, so the
            // next value replaces it.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            txtEAGA.Focus();
            txtEAGA.SelectAll();
        }

        private void LookupProduct()
        {
            // An empty product keyword does nothing.
            string kw = txtJEPUM.Text.Trim();
            if (kw.Length == 0) return;

            try
            {
                // A null result means no product was picked; the keyword is selected again for
                // retyping.
                var pick = JepumSearchHelper.Search(kw, "", "매출처", "", "", "B", this);
                if (pick == null) { txtJEPUM.SelectAll(); return; }

                string jpcd = pick.JpCd ?? "";
                string jpnm = pick.JpNm ?? "";
                // Setting lblJPCD tells CommitProduct which product to write. The name, spec and
                // unit boxes come from the pick, with null becoming "".
                lblJPCD.Text  = jpcd;
                txtJEPUM.Text = jpnm;
                txtUNIT.Text  = pick.Unit  ?? "";
                txtDANWI.Text = pick.Danwi ?? "";

                decimal boxga = 0, eaga = 0;
                // Prefills the customer's contract price or the WJ020 default. Zero shows as empty
                // boxes through FmtN.
                ProDangaSearch(jpcd, ref boxga, ref eaga);
                txtBOXGA.Text = FmtN(boxga);
                txtEAGA.Text  = FmtN(eaga);

                // Focus goes to the first price box in use, and the status text shows the key
                // sequence: box price, Enter, unit price, Enter.
                if (_useBoxGa)
                {
                    txtBOXGA.Focus(); txtBOXGA.SelectAll();
                    lblStatus.Text = $"  검색됨 — {jpcd} {jpnm}  (박스가 → Enter → 낱개가 → Enter)";
                }
                else
                {
                    txtEAGA.Focus(); txtEAGA.SelectAll();
                    lblStatus.Text = $"  검색됨 — {jpcd} {jpnm}  (낱개가 → Enter)";
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0060.LookupProduct", ex);
                MessageBox.Show("검색 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void CommitProduct()
        {
            // A product must come from LookupProduct first, because the code is read from lblJPCD
            // and not from the name box.
            string jpcd = (lblJPCD.Text ?? "").Trim();
            if (jpcd.Length == 0)
            {
                MessageBox.Show("상품 품명을 먼저 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtJEPUM.Focus();
                return;
            }
            if (string.IsNullOrWhiteSpace(txtCustCd.Text))
            {
                MessageBox.Show("거래처를 먼저 입력해주세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtCustNm.Focus();
                return;
            }
            // Commit writes at once, so the code box must still match the loaded customer.
            if (CustChangedSinceSearch(txtCustCd.Text.Trim())) return;

            try
            {
                // The box price counts only when box prices are in use; otherwise it is 0, and
                // IsZeroPrice looks at the unit price alone.
                decimal boxga = _useBoxGa ? ParseDec(txtBOXGA.Text) : 0;
                decimal eaga  = ParseDec(txtEAGA.Text);
                string  jpnm  = txtJEPUM.Text.Trim();
                // A zero price means a delete, so it needs the delete button; anything else needs
                // the save button. Available follows the visibility that ApplyMenuPermission set,
                // and without that permission the method returns quietly.
                if (!(IsZeroPrice(boxga, eaga) ? btnDelete.Available : btnSave.Available)) return;

                // An existing row for the same product is updated in place and saved at once. Only
                // the first match is used, and the method returns after it.
                foreach (DataGridViewRow r in dgv.Rows)
                {
                    string r0 = r.Cells[1].Value?.ToString() ?? "";
                    if (r0 != jpcd) continue;

                    if (_useBoxGa)
                        r.Cells[5].Value = FmtN(boxga);
                    r.Cells[6].Value  = FmtN(eaga);
                    r.Tag = jpcd;
                    UpdateRowMarker(r);
                    // Moving the current cell fires dgv_CurrentCellChanged, which refills the
                    // panel from the row. ClearInputPanel below then empties it again for the next
                    // product.
                    dgv.CurrentCell = r.Cells[6];
                    // 즉시 단건 저장 (그리드 전체 저장/삭제/재조회 불필요)
                    bool delSingle = SaveSingleRow(r);
                    // A zero price was deleted from CAR060 by SaveSingleRow, so the row also
                    // leaves the grid. An error in the save returns false and keeps the row.
                    if (delSingle) dgv.Rows.Remove(r);
                    ClearInputPanel();
                    txtJEPUM.Focus();
                    lblStatus.Text = delSingle
                        ? "  단가 0 → 삭제 완료 — " + jpcd + " " + jpnm
                        : "  수정/저장 완료 — " + jpcd + " " + jpnm;
                    return;
                }

                // Only products not yet in the grid get here, and a zero price is refused for
                // them, since there is nothing to delete.
                if (IsZeroPrice(boxga, eaga))
                {
                    MessageBox.Show("단가를 입력해주세요. (단가 0 은 등록되지 않습니다)",
                                    this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    (_useBoxGa ? (Control)txtBOXGA : txtEAGA).Focus();
                    return;
                }

                // 신규 행 추가 후 즉시 단건 저장 (별도 저장 버튼 불필요)
                int idx = dgv.Rows.Add(new object[] {
                    dgv.Rows.Count + 1,
                    jpcd,
                    jpnm,
                    txtUNIT.Text.Trim(),
                    txtDANWI.Text.Trim(),
                    FmtN(boxga),
                    FmtN(eaga)
                });
                // The new row's number is the old row count plus one, and UpdateRowMarker sets it
                // again from the row's position.
                dgv.Rows[idx].Tag = jpcd;
                UpdateRowMarker(dgv.Rows[idx]);

                // The price here is non-zero, so SaveRowCore updates or inserts and never deletes.
                // A failure is reported inside SaveSingleRow and the new row stays in the grid.
                SaveSingleRow(dgv.Rows[idx]);

                ClearInputPanel();
                txtJEPUM.Focus();
                lblStatus.Text = "  추가/저장 완료 — " + jpcd + " " + jpnm;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0060.CommitProduct", ex);
                MessageBox.Show("추가 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ════════════════════════════════════════════════════════
        //  버튼 핸들러
        // ════════════════════════════════════════════════════════
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        /// <summary>
        /// The toolbar save asks before saving, like F8.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e) { if (MessageBox.Show("저장 하겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave(); }
        private void btnDelete_Click(object sender, EventArgs e) => ProDeleteRow();
        private void btnPrint_Click(object sender, EventArgs e)  => GridReportHelper.PrintGrid(this, dgv, this.Text, BuildReportCondition());
        private void btnExcel_Click(object sender, EventArgs e)  => GridReportHelper.ExcelExport(this, dgv, this.Text, BuildReportCondition());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e)  => Close();

        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();
        private void btnPickNewCust_Click(object sender, EventArgs e) => DoNewCustSearch();

        private void txtCustCd_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the code box searches by that code. Its Leave handler has filled the name
            // by the time the focus moves away.
            if (e.KeyCode == Keys.Enter) { ProSearch(); e.SuppressKeyPress = true; }
        }

        /// <summary>
        /// Enter and F1 in the name box both run the customer search, which fills the code and then
        /// searches.
        /// </summary>
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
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

        /// <summary>
        /// Programmatic assignments fire this too. That is why ProSearch, DoCustSearch and
        /// txtCustCd_Leave set the name first and then put the code back.
        /// </summary>
        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Any change of the name also clears the code, so no later search, save or delete uses a
            // customer that is no longer shown.
            txtCustCd.Text = "";
        }

        /// <summary>
        /// The customer picker is limited to the current site's CAR030 customers.
        /// </summary>
        private CustSearchResult SearchCarCust(string kw)
        {
            // CAR030 + 현재 사업장(CarSaupCD) 기준 매출처 검색.
            return CustSearchHelper.Search(kw, "매출처", "", this, Saup, null, table: "CAR030");
        }

        /// <summary>
        /// The keyword comes from the name box. Empty input only refocuses it.
        /// </summary>
        private void DoCustSearch()
        {
            string kw = (txtCustNm.Text ?? "").Trim();
            if (kw.Length == 0) { txtCustNm.Focus(); return; }
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;
            try
            {
                // The match check runs before the picker, so an unmatched keyword ends with a
                // message instead of an empty picker.
                if (!CustExists(kw))
                {
                    MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", this.Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtCustNm.SelectAll();
                    return;
                }
                var pick = SearchCarCust(kw);
                if (pick == null) { txtCustNm.SelectAll(); return; }
                // The name is set before the code, because the name's TextChanged clears the code;
                // the reverse order would leave the code empty.
                txtCustNm.Text = pick.Sangho;
                txtCustCd.Text = pick.CustCd;
                // A pick without a code is refused with a message, and no search runs.
                if (string.IsNullOrWhiteSpace(pick.CustCd))
                {
                    MessageBox.Show("등록된 거래처가 아닙니다.", "확인",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // 코드 확정 후 조회, 조회 후 커서를 txtJEPUM(상품 입력란)으로 이동
                    ProSearch();
                    // After the search the product box gets focus, so entry can continue at once.
                    txtJEPUM.Focus();
                }
            }
            catch (Exception ex)
            {
                // Errors here are logged only, with no message box.
                ErrorLogger.Log("frmCAR0060.DoCustSearch", ex);
            }
        }

        /// <summary>
        /// Counts site customers whose code equals the keyword exactly or whose name contains it,
        /// limited to the two customer kinds the query lists. % and _ typed into the keyword act as
        /// LIKE wildcards.
        /// </summary>
        private bool CustExists(string kw)
        {
            if (string.IsNullOrWhiteSpace(kw)) return false;
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // CAR030: 거래처코드(custcd_030)도 조건에 포함 — 코드 직입력 시 오경고 방지
                    int cnt = cn.ExecuteScalar<int>(@"
SELECT COUNT(*) FROM CAR030 
 WHERE saup_030 = @S
   AND (custcd_030 = @K OR sangho_030 LIKE @KL)
   AND (custgb_030 = '매출처' OR custgb_030 = '매출입')",
                        new { S = Saup, K = kw, KL = "%" + kw + "%" });
                    return cnt > 0;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0060.CustExists", ex);
                // A database error returns true, so the picker still opens instead of reporting
                // "no match".
                return true; // DB 오류 시 차단하지 않음
            }
        }
        /// <summary>
        /// 거래처 코드 입력 후 이탈 시 CAR030(코드 일치)에서 상호명 조회.
        /// 코드가 비어 있으면 상호도 초기화.
        /// </summary>
        private void txtCustCd_Leave(object sender, EventArgs e)
        {
            // An empty code also empties the name. That fires TextChanged, which sets the already
            // empty code box to "".
            string cd = txtCustCd.Text.Trim();
            if (cd.Length == 0) { txtCustNm.Text = ""; return; }
            // Setting the name clears the code through TextChanged. An unknown code therefore
            // leaves both boxes empty, since the code is put back only when a name was found.
            txtCustNm.Text = CarCustName(cd);
            // Setting the name cleared the code; a found name puts it back.
            if (txtCustNm.Text.Trim().Length > 0) txtCustCd.Text = cd;
        }

        /// <summary>
        /// Looks up a customer name by exact code for the current site. Any exception, like no
        /// match, gives "".
        /// </summary>
        private static string CarCustName(string custCd)
        {
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                    return cn.QueryFirstOrDefault<string>(
                        "SELECT sangho_030 FROM CAR030 WHERE saup_030 = @S AND custcd_030 = @C",
                        new { S = Saup, C = custCd }) ?? "";
            }
            catch
            {
                return "";
            }
        }

        // ── 신규거래처 핸들러 ──
        private void txtNewNm_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and F1 in the new-customer name box both run DoNewCustSearch, like the main
            // customer box.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoNewCustSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoNewCustSearch();
                    break;
            }
        }

        private void txtNewNm_TextChanged(object sender, EventArgs e)
        {
            // Changing the target name empties the target code, so a copy cannot go to a code that
            // no longer matches the shown name.
            txtNewCd.Text = "";
        }

        /// <summary>
        /// Same flow as DoCustSearch, but for the copy target: it only fills txtNewNm and txtNewCd
        /// and runs no search.
        /// </summary>
        private void DoNewCustSearch()
        {
            string kw = (txtNewNm.Text ?? "").Trim();
            if (kw.Length == 0) { txtNewNm.Focus(); return; }
            if (!CarFormHelper.CheckCarSaup(this.Text)) return;
            try
            {
                if (!CustExists(kw))
                {
                    MessageBox.Show("일치하는 거래처를 찾을 수 없습니다.", this.Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    txtNewNm.SelectAll();
                    return;
                }
                var pick = SearchCarCust(kw);
                if (pick == null) { txtNewNm.SelectAll(); return; }
                // Name first, then code, because the name's TextChanged empties the code.
                txtNewNm.Text = pick.Sangho;
                txtNewCd.Text = pick.CustCd;
                if (string.IsNullOrWhiteSpace(pick.CustCd))
                {
                    MessageBox.Show("등록된 거래처가 아닙니다.", "확인",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0060.DoNewCustSearch", ex);
            }
        }

        /// <summary>
        /// Same as txtCustCd_Leave for the copy target. An unknown code leaves both boxes empty.
        /// </summary>
        private void txtNewCd_Leave(object sender, EventArgs e)
        {
            string cd = txtNewCd.Text.Trim();
            if (cd.Length == 0) { txtNewNm.Text = ""; return; }
            txtNewNm.Text = CarCustName(cd);
            if (txtNewNm.Text.Trim().Length > 0) txtNewCd.Text = cd;
        }


        // ════════════════════════════════════════════════════════
        //  레지스트리 저장/복원
        // ════════════════════════════════════════════════════════
        private void SaveAllSettings()
        {
            // CreateSubKey opens the key or creates it. Column widths are stored by column index
            // as COL_W_0, COL_W_1 and so on, so reordering the columns in the builder would apply
            // the stored widths to the wrong columns.
            try
            {
                using var rk = Registry.CurrentUser.CreateSubKey(RegRoot);
                if (rk == null) return;
                rk.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                rk.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                rk.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                rk.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                rk.SetValue("FORM_STATE",  (int)WindowState, RegistryValueKind.DWord);
                for (int i = 0; i < dgv.Columns.Count; i++)
                    rk.SetValue("COL_W_" + i, dgv.Columns[i].Width, RegistryValueKind.DWord);
                // Marker value. RestoreSettings applies the stored widths only when this marker
                // and COL_W_0 both exist.
                rk.SetValue("COL_W_V2", 1, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0060.SaveAllSettings", ex);
            }
        }

        /// <summary>
        /// Without the key, the builder's size of 1300×800 and its layout stay. Each missing value
        /// falls back to its own default.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using var rk = Registry.CurrentUser.OpenSubKey(RegRoot);
                if (rk == null) return;

                int w = RegGetInt(rk, "FORM_WIDTH",  1100);
                int h = RegGetInt(rk, "FORM_HEIGHT", 700);
                int l = RegGetInt(rk, "FORM_LEFT",   60);
                int t = RegGetInt(rk, "FORM_TOP",    60);
                // The size is raised to the minimum size of 800×500, so a smaller stored size
                // cannot shrink the form below it.
                w = Math.Max(w, MinimumSize.Width);
                h = Math.Max(h, MinimumSize.Height);
                // Position is checked against the primary screen's working area only. Example:
                // with a working area 1920 wide, a stored left of 5000 is greater than 1720 and
                // becomes 60, and so does a negative left.
                var wa = Screen.PrimaryScreen.WorkingArea;
                if (l < 0 || l > wa.Width - 200)  l = 60;
                if (t < 0 || t > wa.Height - 200) t = 60;
                SetBounds(l, t, w, h);

                int fstate = RegGetInt(rk, "FORM_STATE", 0);
                // Only the stored value 2, which is Maximized in FormWindowState, restores
                // maximized. Any other value gives Normal, so the form never opens minimized.
                WindowState = (fstate == 2) ? FormWindowState.Maximized : FormWindowState.Normal;

                if (rk.GetValue("COL_W_V2") != null && rk.GetValue("COL_W_0") != null)
                {
                    // Auto-sizing is turned off so the stored widths are kept.
                    dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        int cw = RegGetInt(rk, "COL_W_" + i, 0);
                        // Widths of 10 or less, and missing or unreadable values (which read as
                        // 0), leave the builder's width.
                        if (cw > 10) dgv.Columns[i].Width = cw;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCAR0060.RestoreSettings", ex);
            }
        }

        /// <summary>
        /// Reads a value as int through its text, so a DWORD or a numeric string both work. A
        /// missing or unreadable value gives the default.
        /// </summary>
        private static int RegGetInt(RegistryKey rk, string name, int defaultVal)
        {
            var o = rk.GetValue(name);
            if (o == null) return defaultVal;
            if (int.TryParse(o.ToString(), out int iv)) return iv;
            return defaultVal;
        }

        // ════════════════════════════════════════════════════════
        //  UI 빌더
        // ════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // Every control is created through its property, so the setters below attach the event
            // handlers as each control is assigned.
            tsMain = new ToolStrip();
            btnSearch      = new ToolStripButton();
            btnSave        = new ToolStripButton();
            btnDelete      = new ToolStripButton();
            btnPrint       = new ToolStripButton();
            btnExcel       = new ToolStripButton();
            btnPrintSetup  = new ToolStripButton();
            btnClose       = new ToolStripButton();

            pnlSearch     = new Panel();
            txtCustCd     = new TextBox();
            txtCustNm     = new TextBox();
            btnPickCust   = new Button();
            optSortCode   = new RadioButton();
            optSortName   = new RadioButton();
            txtNewCd       = new TextBox();
            txtNewNm       = new TextBox();
            btnPickNewCust = new Button();
            btnCopyToNew   = new Button();
            btnClearAll    = new Button();
            btnDeleteAll   = new Button();
            lblJPCD       = new Label();
            txtJEPUM      = new TextBox();
            txtUNIT       = new TextBox();
            txtDANWI      = new TextBox();
            txtBOXGA      = new TextBox();
            txtEAGA       = new TextBox();
            cboDANGB      = new ComboBox();
            btnAddRow     = new Button();
            dgv           = new DataGridView();
            stBar      = new StatusStrip();
            lblStatus  = new ToolStripStatusLabel();
            // Layout is suspended while controls are built, and resumed once at the end with
            // ResumeLayout(false) followed by PerformLayout.
            SuspendLayout();

            // ── 폼 속성 ──
            Text            = "매출계약단가(차량)";
            // This Tag matches the key FormClosed passes to RemoveMenuTab.
            Tag             = ProgId.ToUpperInvariant();
            BackColor       = Color.FromArgb(240, 242, 248);
            AutoScaleMode   = AutoScaleMode.None;
            MinimumSize     = new Size(800, 500);
            KeyPreview      = true;
            // Starts input in Hangul mode, and the name and product boxes set the same mode.
            ImeMode         = System.Windows.Forms.ImeMode.Hangul;
            WindowState     = FormWindowState.Normal;
            Size            = new Size(1300, 800);

            // ── ToolStrip ──
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Padding   = new Padding(2, 0, 0, 0);
            tsMain.ImageScalingSize = new Size(20, 20);
            // Dark background toolbar drawn with DarkRenderer.
            tsMain.Renderer = new DarkRenderer();

            ToolBarHelper.SetTsBtn(btnSearch,     "조회(F6)",  DrawIcon_Search(), ToolBarHelper.TbColorSearch);
            ToolBarHelper.SetTsBtn(btnSave,       "저장(F8)",  DrawIcon_Save(),   ToolBarHelper.TbColorSave);
            ToolBarHelper.SetTsBtn(btnDelete,     "삭제(F11)", DrawIcon_Delete(), ToolBarHelper.TbColorDelete);
            ToolBarHelper.SetTsBtn(btnPrint,      "인쇄(F9)",  DrawIcon_Print(),  ToolBarHelper.TbColorPrint);
            ToolBarHelper.SetTsBtn(btnExcel,      "엑셀(F10)", DrawIcon_Excel(),  ToolBarHelper.TbColorExcel);
            // The printer-setup button reuses the print icon.
            ToolBarHelper.SetTsBtn(btnPrintSetup, "설정(F12)", DrawIcon_Print(),  ToolBarHelper.TbColorPrintSetup);
            ToolBarHelper.SetTsBtn(btnClose,      "종료(ESC)", DrawIcon_Close(),  ToolBarHelper.TbColorClose);

            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(),
                btnSave, btnDelete, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(),
                btnClose
            });

            // ================================================================
            //  검색패널 (DockTop, 높이 98)
            // ================================================================
            pnlSearch.Dock      = DockStyle.Top;
            pnlSearch.Height    = 98;
            pnlSearch.BackColor = Color.FromArgb(230, 235, 248);
            pnlSearch.Padding   = new Padding(0, 2, 4, 2);

            // Search panel layout: headers at y=2 and inputs at y=24 for the customer line, with
            // the product entry line below.
            int x = 0;
            // ── 헤더 행 y=2 / 입력 행 y=24 (높이 22) ──
            // 거래처: [상호 200] [코드 60]
            AddHdr(pnlSearch, "매출처", x, 2, 260);
            txtCustNm.Location = new Point(x, 24); txtCustNm.Size = new Size(200, 24);
            txtCustNm.ReadOnly = false;
            txtCustNm.BackColor = Color.White; txtCustNm.Font = new Font("굴림", 10F, FontStyle.Bold);
            txtCustNm.TabStop   = true;
            txtCustNm.ImeMode   = System.Windows.Forms.ImeMode.Hangul;
            // The code box sits right after the 200-wide name box, from 200 to 260, and takes at
            // most 10 characters.
            txtCustCd.Location = new Point(x + 200, 24); txtCustCd.Size = new Size(60, 24);
            txtCustCd.MaxLength = 10; txtCustCd.Font = new Font("굴림", 10F, FontStyle.Bold);
            txtCustCd.BackColor = Color.White;
            // 검색 버튼 숨김 (F1 은 KeyDown(Keys.F1) 에서 처리)
            btnPickCust.Location = new Point(0, 0); btnPickCust.Size = new Size(0, 0);
            // The pick button is 0×0 and hidden. Enter or F1 in the name box does the lookup.
            btnPickCust.Visible = false;

            // [코드순][상품명순]
            int radX = x + 200 + 60 + 4;
            // radX is 264, so the code radio covers 268 to 340 and the name radio 342 to 428. Code
            // order is the default that ProSearch uses unless the name radio is checked.
            optSortCode.Text = "코드순"; optSortCode.Location = new Point(radX + 4, 24); optSortCode.Size = new Size(72, 24); optSortCode.Checked = true;
            optSortCode.Font = new Font("굴림", 10F, FontStyle.Bold);
            optSortName.Text = "상품명순"; optSortName.Location = new Point(radX + 78, 24); optSortName.Size = new Size(86, 24);
            optSortName.Font = new Font("굴림", 10F, FontStyle.Bold);

            // ── 신규거래처 라인 ──
            int nCallerX = radX + 168;
            // The new-customer line starts at 432 (radX + 168). This header's Tag is what
            // ApplyQuatafenNewCustVisibility looks for.
            var lblNewCust = new Label { Text = "신규거래처", AutoSize = false,
                  Location = new Point(nCallerX, 2), Size = new Size(260, 22),
                  ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                  BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle,
                  Font = new Font("굴림", 10F, FontStyle.Bold), Tag = "NEWCUST_LBL" };
            txtNewNm.Location = new Point(nCallerX, 24); txtNewNm.Size = new Size(200, 24);
            txtNewNm.ReadOnly = false;
            txtNewNm.BackColor = Color.White; txtNewNm.Font = new Font("굴림", 10F, FontStyle.Bold);
            txtNewNm.TabStop   = true;
            txtNewNm.ImeMode   = System.Windows.Forms.ImeMode.Hangul;
            // The target name covers 432 to 632 and the target code 632 to 692, the same 200 and
            // 60 widths as the main customer boxes.
            txtNewCd.Location = new Point(nCallerX + 200, 24); txtNewCd.Size = new Size(60, 24);
            txtNewCd.MaxLength = 10; txtNewCd.Font = new Font("굴림", 10F, FontStyle.Bold);
            txtNewCd.BackColor = Color.White;
            // 검색 버튼 숨김 (F1 은 KeyDown(Keys.F1) 에서 처리)
            btnPickNewCust.Location = new Point(0, 0); btnPickNewCust.Size = new Size(0, 0);
            btnPickNewCust.Visible = false;
            // 복사 버튼: 입력행(y=24), H=24, W=160
            int copyCallerX = nCallerX + 200 + 60;
            btnCopyToNew.Text = "신규거래처로 복사";
            // The copy button starts at 692, right after the target code box, and ends at 852.
            btnCopyToNew.Location = new Point(copyCallerX, 24); btnCopyToNew.Size = new Size(160, 24);
            btnCopyToNew.Font = new Font("굴림", 9F, FontStyle.Bold); btnCopyToNew.FlatStyle = FlatStyle.Flat;
            btnCopyToNew.BackColor = Color.FromArgb(40, 140, 60); btnCopyToNew.ForeColor = Color.White;
            // 단가 전체삭제: 검색패널 우측 끝에 고정
            btnClearAll.Text = "⚠ 단가 전체삭제"; btnClearAll.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // The first Left is computed from the panel's size before docking. This handler places
            // the button again at the right edge whenever the docked panel changes width.
            pnlSearch.Resize += (s0, e0) => { btnClearAll.Left = pnlSearch.ClientSize.Width - btnClearAll.Width; };
            btnClearAll.Size = new Size(116, 24);
            btnClearAll.Location = new Point(Math.Max(0, pnlSearch.ClientSize.Width - 116), 24);
            btnClearAll.Font = new Font("굴림", 9F, FontStyle.Bold); btnClearAll.FlatStyle = FlatStyle.Flat;
            btnClearAll.BackColor = Color.FromArgb(150, 20, 20); btnClearAll.ForeColor = Color.White;
            btnClearAll.FlatAppearance.BorderColor = Color.FromArgb(90, 10, 10);
            btnClearAll.FlatAppearance.BorderSize  = 2;
            btnClearAll.Cursor   = Cursors.Hand;
            // 전체 특단가 삭제 (특정 사원 전용, saup_060 만 조건)
            btnDeleteAll.Text     = "⚠ 전체 특단가 삭제";
            // The site-wide delete starts 24 pixels after the copy button, at 876, and is 140
            // wide.
            btnDeleteAll.Location = new Point(copyCallerX + 160 + 24, 24); btnDeleteAll.Size = new Size(140, 24);
            btnDeleteAll.Font     = new Font("굴림", 9F, FontStyle.Bold); btnDeleteAll.FlatStyle = FlatStyle.Flat;
            btnDeleteAll.BackColor = Color.FromArgb(150, 20, 20); btnDeleteAll.ForeColor = Color.White;
            btnDeleteAll.FlatAppearance.BorderColor = Color.FromArgb(90, 10, 10);
            btnDeleteAll.FlatAppearance.BorderSize  = 2;
            btnDeleteAll.Cursor   = Cursors.Hand;
            // Hidden until ApplyQuatafenNewCustVisibility runs in Load.
            btnDeleteAll.Visible  = false; // ApplyQuatafenNewCustVisibility 에서 표시 여부 결정
            // This button is a plain field with no wrapping property, so its Click handler is
            // attached here directly.
            btnDeleteAll.Click   += btnDeleteAll_Click;

            // ── 입력 행 (헤더 y=50 / 입력 y=72) ──
            int px  = 0;
            // Product line widths: name 0 to 180, code label 180 to 260, spec 260 to 340, unit 340
            // to 390, then the zero-width grade box at 390, box price 390 to 490 and unit price
            // 490 to 590.
            int fwJP   = 180;
            int fwUNIT = 80;
            int fwDANWI= 80;
            int fwDANGB= 50;
            int fwEAGA = 100;
            int fwBOXGA= 100;

            AddHdr(pnlSearch, "상품", px, 50, fwJP + fwUNIT);
            txtJEPUM.Location = new Point(px, 72); txtJEPUM.Size = new Size(fwJP, 24);
            txtJEPUM.MaxLength = 30; txtJEPUM.Font = new Font("굴림", 10F, FontStyle.Bold);
            txtJEPUM.BackColor = Color.White; txtJEPUM.ImeMode = System.Windows.Forms.ImeMode.Hangul;
            lblJPCD.Text = "";
            // The code label sits next to the name box. It shows the product picked by
            // LookupProduct, and users cannot type into it.
            lblJPCD.Location = new Point(px + fwJP, 72); lblJPCD.Size = new Size(fwUNIT, 24);
            lblJPCD.TextAlign = ContentAlignment.MiddleCenter; lblJPCD.BorderStyle = BorderStyle.Fixed3D;
            lblJPCD.BackColor = Color.FromArgb(224, 224, 224); lblJPCD.Font = new Font("굴림", 10F, FontStyle.Bold);
            // + 버튼 숨김 (행 추가는 Enter 로 처리)
            btnAddRow.Text = "+"; btnAddRow.Location = new Point(0, 0); btnAddRow.Size = new Size(0, 0); btnAddRow.Visible = false;

            int rx = px + fwJP + fwUNIT;
            AddHdr(pnlSearch, "규격", rx, 50, fwDANWI);
            txtUNIT.Location = new Point(rx, 72); txtUNIT.Size = new Size(fwDANWI, 24);
            // Spec and unit are read-only and skipped by Tab. They are filled only from the
            // product search or from the grid row.
            txtUNIT.ReadOnly = true; txtUNIT.BackColor = Color.FromArgb(224, 224, 224);
            txtUNIT.Font = new Font("굴림", 10F, FontStyle.Bold); txtUNIT.TabStop = false;

            int dx = rx + fwDANWI;
            AddHdr(pnlSearch, "단위", dx, 50, fwDANGB);
            txtDANWI.Location = new Point(dx, 72); txtDANWI.Size = new Size(fwDANGB, 24);
            txtDANWI.ReadOnly = true; txtDANWI.BackColor = Color.FromArgb(224, 224, 224);
            txtDANWI.Font = new Font("굴림", 10F, FontStyle.Bold); txtDANWI.TabStop = false;

            // 단가구분(숨김): LogSaleGb 기준 선택
            cboDANGB.Location = new Point(dx + fwDANGB, 72); cboDANGB.Size = new Size(0, 24);
            cboDANGB.DropDownStyle = ComboBoxStyle.DropDownList;
            cboDANGB.Font = new Font("굴림", 10F, FontStyle.Bold);
            // Lists grades A to H, selects A, then the logged-in sale grade if it matches. The
            // combo is zero-width and hidden.
            foreach (string gb in new[] { "A", "B", "C", "D", "E", "F", "G", "H" }) cboDANGB.Items.Add(gb);
            cboDANGB.SelectedIndex = 0;
            SetDanGbFromCust(AppGlobals.LogSaleGb);
            cboDANGB.Visible = false; cboDANGB.TabStop = false;

            // 낱개가: 박스가 오른쪽
            int bx = dx + fwDANGB;
            int ex = bx + fwBOXGA;
            var hdrEaga = AddHdr(pnlSearch, "낱개가", ex, 50, fwEAGA);
            txtEAGA.Location = new Point(ex, 72); txtEAGA.Size = new Size(fwEAGA, 24);
            txtEAGA.Font = new Font("굴림", 10F, FontStyle.Bold); txtEAGA.BackColor = Color.White;
            txtEAGA.TextAlign = HorizontalAlignment.Right;

            // 박스가: 박스가 사용 시에만 표시
            var hdrBoxga = AddHdr(pnlSearch, "박스가", bx, 50, fwBOXGA);
            // Without box prices the box header is hidden and the unit price header and box move
            // left from 490 to 390, into the box price slot.
            if (!_useBoxGa)
            {
                // 박스가 헤더+입력 숨기고 낱개가가 박스가 자리(bx)에 오도록 이동
                hdrBoxga.Visible       = false;
                hdrEaga.Location = new Point(bx, 50);
                txtEAGA.Location = new Point(bx, 72);
            }
            txtBOXGA.Location = new Point(bx, 72); txtBOXGA.Size = new Size(fwBOXGA, 24);
            txtBOXGA.Font = new Font("굴림", 10F, FontStyle.Bold); txtBOXGA.BackColor = Color.White;
            txtBOXGA.TextAlign = HorizontalAlignment.Right;
            // The box price input is hidden and skipped by Tab when box prices are off, so Tab and
            // Enter lead straight to the unit price.
            txtBOXGA.Visible = _useBoxGa; txtBOXGA.TabStop = _useBoxGa;

            // Every input goes onto the search panel. The header labels were already added by
            // AddHdr.
            pnlSearch.Controls.AddRange(new Control[] {
                txtCustCd, txtCustNm, btnPickCust,
                optSortCode, optSortName,
                btnClearAll,
                // 신규거래처 라인
                lblNewCust,
                txtNewCd, txtNewNm,
                btnPickNewCust,
                btnCopyToNew,
                btnDeleteAll,
                // 검색·입력 행
                lblJPCD, txtJEPUM, btnAddRow,
                txtUNIT, txtDANWI,
                cboDANGB,
                txtBOXGA, txtEAGA });

            // ── DataGridView ──
            dgv.Dock = DockStyle.Fill;
            dgv.BackgroundColor = Color.White; dgv.BorderStyle = BorderStyle.None;
            dgv.RowHeadersVisible = false; dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false; dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgv.Font = new Font("굴림", 10F, FontStyle.Bold);
            dgv.GridColor = Color.FromArgb(210, 215, 230);
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            dgv.EnableHeadersVisualStyles = false;
            dgv.ColumnHeadersHeight = 28;
            dgv.RowTemplate.Height = 30;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            dgv.ColumnHeadersDefaultCellStyle.Font = new Font("굴림", 10F, FontStyle.Bold);
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            dgv.DefaultCellStyle.SelectionBackColor = Color.FromArgb(224, 224, 224);
            dgv.DefaultCellStyle.SelectionForeColor = Color.Black;
            // Seven text columns in fixed order. Grid filling, saving, copying and panel sync all
            // address them by index 0 to 6, and only the two price columns are editable.
            dgv.Columns.AddRange(new DataGridViewColumn[] {
                ColTxt("No", 40, DataGridViewContentAlignment.MiddleCenter, true),
                ColTxt("품번", 110, DataGridViewContentAlignment.MiddleLeft, true),
                ColTxt("품명", 240, DataGridViewContentAlignment.MiddleLeft, true),
                ColTxt("규격", 120, DataGridViewContentAlignment.MiddleLeft, true),
                ColTxt("단위", 60, DataGridViewContentAlignment.MiddleCenter, true),
                ColTxt("박스가", 100, DataGridViewContentAlignment.MiddleRight, false),
                ColTxt("낱개가", 100, DataGridViewContentAlignment.MiddleRight, false),
            });
            // 저장 경로(SaveRowCore/ProSave)는 Cells[5] 인덱스를 고정 사용하므로 박스가 열을 숨겨도 인덱스/열 구조는 유지한다.
            dgv.Columns[0].Visible = false; // No 열 숨김
            // With box prices on, the two price columns get a shared "단가" group header, with short
            // captions for box and unit.
            if (_useBoxGa)
            {
                // 박스가+낱개가 묶어 "단가" 상단 셀(0행 병합 렌더). Columns[0] No는 그룹에서 제외.
                GridGroupHeader.Attach(dgv, new[] { ("단가", new[] { 5, 6 }) },
                    new System.Collections.Generic.Dictionary<int, string> { [5] = "박스", [6] = "낱개" });
            }
            else
            {
                // 박스가 열 읽기전용 + 시스템 숨김(사용자 표시/숨김·헤더 메뉴 차단)
                dgv.Columns[5].ReadOnly = true;
                // With box prices off, the box column is read-only and marked hidden through
                // GridColumnChooser, but it still exists, so index 6 remains the unit price.
                GridColumnChooser.SetSystemHidden(dgv.Columns[5], true);
            }

            // ── Status Bar ──
            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out in reverse order of addition: the status bar takes the bottom
            // first, then the toolbar the top, the search panel sits below the toolbar, and the
            // grid fills what is left.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Makes a 22-high bordered header label at the given spot, adds it to the parent and
        /// returns it, so the caller can hide or move it later.
        /// </summary>
        private static Label AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label { Text = text, Font = new Font("굴림", 10F, FontStyle.Bold), AutoSize = false,
                  ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                  BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, w, 22); parent.Controls.Add(lbl);
            return lbl;
        }

        /// <summary>
        /// Columns cannot be sorted, so rows stay in query and insertion order and the row numbers
        /// from UpdateRowMarker match their positions.
        /// </summary>
        private static DataGridViewTextBoxColumn ColTxt(string header, int width, DataGridViewContentAlignment align, bool readOnlyCol)
        {
            var col = new DataGridViewTextBoxColumn { HeaderText = header, ReadOnly = readOnlyCol, SortMode = DataGridViewColumnSortMode.NotSortable, Width = width };
            col.MinimumWidth     = 30;
            col.AutoSizeMode     = DataGridViewAutoSizeColumnMode.None;
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = align, Padding = new Padding(4, 0, 4, 0) };
            return col;
        }

        /// <summary>
        /// Each icon method draws a new 16×16 bitmap with white strokes on a transparent
        /// background, disposing the Graphics and Pen, and hands the bitmap to the toolbar button.
        /// </summary>
        private Image DrawIcon_Search()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp)) { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                using var p = new Pen(Color.White, 2.0f); g.DrawEllipse(p, 1, 1, 9, 9); g.DrawLine(p, 9, 9, 14, 14); }
            return bmp;
        }
        private Image DrawIcon_Save()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp)) { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                using var p = new Pen(Color.White, 1.5f);
                g.DrawRectangle(p, 2, 2, 11, 11); g.DrawLine(p, 5, 2, 5, 6); g.DrawLine(p, 10, 2, 10, 6);
                g.DrawLine(p, 5, 6, 10, 6); g.DrawRectangle(p, 4, 9, 7, 4); }
            return bmp;
        }
        private Image DrawIcon_Delete()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp)) { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                using var p = new Pen(Color.White, 2.0f); g.DrawLine(p, 3, 3, 12, 12); g.DrawLine(p, 12, 3, 3, 12); }
            return bmp;
        }
        private Image DrawIcon_Print()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp)) { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                using var p = new Pen(Color.White, 1.5f);
                g.DrawRectangle(p, 3, 2, 9, 4); g.DrawRectangle(p, 1, 6, 13, 6); g.DrawRectangle(p, 4, 9, 7, 5); }
            return bmp;
        }
        private Image DrawIcon_Excel()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp)) { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                using var p = new Pen(Color.White, 2.0f); g.DrawLine(p, 3, 3, 12, 12); g.DrawLine(p, 12, 3, 3, 12); }
            return bmp;
        }
        private Image DrawIcon_Close()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp)) { g.SmoothingMode = SmoothingMode.AntiAlias; g.Clear(Color.Transparent);
                using var p = new Pen(Color.White, 2.0f); g.DrawLine(p, 3, 3, 12, 12); g.DrawLine(p, 12, 3, 3, 12); }
            return bmp;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // The base Dispose runs in finally, even if disposing the container throws.
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        // ────────────────────────────────
        // 폼 컨트롤
        // ────────────────────────────────
        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.Button btnDeleteAll;

        private System.Windows.Forms.ToolStrip _tsMain;
        private System.Windows.Forms.ToolStrip tsMain {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._tsMain; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { this._tsMain = value; }
        }

        private System.Windows.Forms.ToolStripButton _btnSearch;
        /// <summary>
        /// Each wrapping setter detaches this form's handler from the old control, stores the new
        /// one and attaches the handler to it, so assigning a control is what wires its events. The
        /// accessors are marked Synchronized, so each get or set takes a lock.
        /// </summary>
        private System.Windows.Forms.ToolStripButton btnSearch {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnSearch; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._btnSearch != null) this._btnSearch.Click -= this.btnSearch_Click;
                this._btnSearch = value;
                if (this._btnSearch != null) this._btnSearch.Click += this.btnSearch_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton _btnSave;
        private System.Windows.Forms.ToolStripButton btnSave {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnSave; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._btnSave != null) this._btnSave.Click -= this.btnSave_Click;
                this._btnSave = value;
                if (this._btnSave != null) this._btnSave.Click += this.btnSave_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton _btnDelete;
        private System.Windows.Forms.ToolStripButton btnDelete {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnDelete; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._btnDelete != null) this._btnDelete.Click -= this.btnDelete_Click;
                this._btnDelete = value;
                if (this._btnDelete != null) this._btnDelete.Click += this.btnDelete_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton _btnPrint;
        private System.Windows.Forms.ToolStripButton btnPrint {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnPrint; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._btnPrint != null) this._btnPrint.Click -= this.btnPrint_Click;
                this._btnPrint = value;
                if (this._btnPrint != null) this._btnPrint.Click += this.btnPrint_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton _btnExcel;
        private System.Windows.Forms.ToolStripButton btnExcel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnExcel; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._btnExcel != null) this._btnExcel.Click -= this.btnExcel_Click;
                this._btnExcel = value;
                if (this._btnExcel != null) this._btnExcel.Click += this.btnExcel_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton _btnPrintSetup;
        private System.Windows.Forms.ToolStripButton btnPrintSetup {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnPrintSetup; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._btnPrintSetup != null) this._btnPrintSetup.Click -= this.btnPrintSetup_Click;
                this._btnPrintSetup = value;
                if (this._btnPrintSetup != null) this._btnPrintSetup.Click += this.btnPrintSetup_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton _btnClose;
        private System.Windows.Forms.ToolStripButton btnClose {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnClose; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._btnClose != null) this._btnClose.Click -= this.btnClose_Click;
                this._btnClose = value;
                if (this._btnClose != null) this._btnClose.Click += this.btnClose_Click;
            }
        }

        private System.Windows.Forms.TextBox _txtCustCd;
        /// <summary>
        /// Assigning the code box wires Enter-to-search and the name lookup on Leave.
        /// </summary>
        private System.Windows.Forms.TextBox txtCustCd {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._txtCustCd; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._txtCustCd != null) {
                    this._txtCustCd.KeyDown -= this.txtCustCd_KeyDown;
                    this._txtCustCd.Leave -= this.txtCustCd_Leave;
                }
                this._txtCustCd = value;
                if (this._txtCustCd != null) {
                    this._txtCustCd.KeyDown += this.txtCustCd_KeyDown;
                    this._txtCustCd.Leave += this.txtCustCd_Leave;
                }
            }
        }
        private System.Windows.Forms.TextBox _txtCustNm;
        /// <summary>
        /// Assigning the name box wires the search keys and the TextChanged handler that empties
        /// the code box on every name change.
        /// </summary>
        private System.Windows.Forms.TextBox txtCustNm {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._txtCustNm; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._txtCustNm != null) {
                    this._txtCustNm.KeyDown -= this.txtCustNm_KeyDown;
                    this._txtCustNm.TextChanged -= this.txtCustNm_TextChanged;
                }
                this._txtCustNm = value;
                if (this._txtCustNm != null) {
                    this._txtCustNm.KeyDown += this.txtCustNm_KeyDown;
                    this._txtCustNm.TextChanged += this.txtCustNm_TextChanged;
                }
            }
        }
        private System.Windows.Forms.Button _btnPickCust;
        private System.Windows.Forms.Button btnPickCust {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnPickCust; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._btnPickCust != null) this._btnPickCust.Click -= this.btnPickCust_Click;
                this._btnPickCust = value;
                if (this._btnPickCust != null) this._btnPickCust.Click += this.btnPickCust_Click;
            }
        }
        private System.Windows.Forms.RadioButton _optSortCode;
        private System.Windows.Forms.RadioButton optSortCode {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._optSortCode; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { this._optSortCode = value; }
        }
        private System.Windows.Forms.RadioButton _optSortName;
        private System.Windows.Forms.RadioButton optSortName {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._optSortName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { this._optSortName = value; }
        }
        private System.Windows.Forms.TextBox _txtNewCd;
        /// <summary>
        /// The target code box wires only Leave, which fills the target name from CAR030.
        /// </summary>
        private System.Windows.Forms.TextBox txtNewCd {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._txtNewCd; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._txtNewCd != null)
                    this._txtNewCd.Leave -= this.txtNewCd_Leave;
                this._txtNewCd = value;
                if (this._txtNewCd != null)
                    this._txtNewCd.Leave += this.txtNewCd_Leave;
            }
        }
        private System.Windows.Forms.TextBox _txtNewNm;
        private System.Windows.Forms.TextBox txtNewNm {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._txtNewNm; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._txtNewNm != null) {
                    this._txtNewNm.KeyDown -= this.txtNewNm_KeyDown;
                    this._txtNewNm.TextChanged -= this.txtNewNm_TextChanged;
                }
                this._txtNewNm = value;
                if (this._txtNewNm != null) {
                    this._txtNewNm.KeyDown += this.txtNewNm_KeyDown;
                    this._txtNewNm.TextChanged += this.txtNewNm_TextChanged;
                }
            }
        }
        private System.Windows.Forms.Button _btnPickNewCust;
        private System.Windows.Forms.Button btnPickNewCust {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnPickNewCust; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._btnPickNewCust != null)
                    this._btnPickNewCust.Click -= this.btnPickNewCust_Click;
                this._btnPickNewCust = value;
                if (this._btnPickNewCust != null)
                    this._btnPickNewCust.Click += this.btnPickNewCust_Click;
            }
        }
        private System.Windows.Forms.Button _btnCopyToNew;
        private System.Windows.Forms.Button btnCopyToNew {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnCopyToNew; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._btnCopyToNew != null) this._btnCopyToNew.Click -= this.btnCopyToNew_Click;
                this._btnCopyToNew = value;
                if (this._btnCopyToNew != null) this._btnCopyToNew.Click += this.btnCopyToNew_Click;
            }
        }
        private System.Windows.Forms.Button _btnClearAll;
        private System.Windows.Forms.Button btnClearAll {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnClearAll; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._btnClearAll != null) this._btnClearAll.Click -= this.btnClearAll_Click;
                this._btnClearAll = value;
                if (this._btnClearAll != null) this._btnClearAll.Click += this.btnClearAll_Click;
            }
        }
        private System.Windows.Forms.Label _lblJPCD;
        private System.Windows.Forms.Label lblJPCD {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._lblJPCD; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { this._lblJPCD = value; }
        }
        private System.Windows.Forms.TextBox _txtJEPUM;
        private System.Windows.Forms.TextBox txtJEPUM {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._txtJEPUM; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._txtJEPUM != null) this._txtJEPUM.KeyDown -= this.txtJEPUM_KeyDown;
                this._txtJEPUM = value;
                if (this._txtJEPUM != null) this._txtJEPUM.KeyDown += this.txtJEPUM_KeyDown;
            }
        }
        private System.Windows.Forms.TextBox _txtUNIT;
        private System.Windows.Forms.TextBox txtUNIT {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._txtUNIT; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { this._txtUNIT = value; }
        }
        private System.Windows.Forms.TextBox _txtDANWI;
        private System.Windows.Forms.TextBox txtDANWI {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._txtDANWI; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { this._txtDANWI = value; }
        }
        private System.Windows.Forms.TextBox _txtBOXGA;
        /// <summary>
        /// The box price setter attaches only Leave. Its Enter-to-next-box KeyDown is attached in
        /// Load.
        /// </summary>
        private System.Windows.Forms.TextBox txtBOXGA {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._txtBOXGA; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._txtBOXGA != null) this._txtBOXGA.Leave -= this.txtBOXGA_Leave;
                this._txtBOXGA = value;
                if (this._txtBOXGA != null) this._txtBOXGA.Leave += this.txtBOXGA_Leave;
            }
        }
        private System.Windows.Forms.TextBox _txtEAGA;
        /// <summary>
        /// The unit price setter attaches both Leave (push to row) and KeyDown (Enter commits).
        /// </summary>
        private System.Windows.Forms.TextBox txtEAGA {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._txtEAGA; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._txtEAGA != null) {
                    this._txtEAGA.Leave -= this.txtEAGA_Leave;
                    this._txtEAGA.KeyDown -= this.txtEAGA_KeyDown;
                }
                this._txtEAGA = value;
                if (this._txtEAGA != null) {
                    this._txtEAGA.Leave += this.txtEAGA_Leave;
                    this._txtEAGA.KeyDown += this.txtEAGA_KeyDown;
                }
            }
        }
        private System.Windows.Forms.ComboBox _cboDANGB;
        private System.Windows.Forms.ComboBox cboDANGB {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._cboDANGB; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { this._cboDANGB = value; }
        }
        private System.Windows.Forms.Button _btnAddRow;
        private System.Windows.Forms.Button btnAddRow {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._btnAddRow; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._btnAddRow != null) this._btnAddRow.Click -= this.btnAddRow_Click;
                this._btnAddRow = value;
                if (this._btnAddRow != null) this._btnAddRow.Click += this.btnAddRow_Click;
            }
        }
        private System.Windows.Forms.DataGridView _dgv;
        /// <summary>
        /// The grid wires the panel sync on current-cell change and re-marking after a cell edit.
        /// </summary>
        private System.Windows.Forms.DataGridView dgv {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get { return this._dgv; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set {
                if (this._dgv != null) {
                    this._dgv.CurrentCellChanged -= this.dgv_CurrentCellChanged;
                    this._dgv.CellEndEdit -= this.dgv_CellEndEdit;
                }
                this._dgv = value;
                if (this._dgv != null) {
                    this._dgv.CurrentCellChanged += this.dgv_CurrentCellChanged;
                    this._dgv.CellEndEdit += this.dgv_CellEndEdit;
                }
            }
        }

        // ────────────────────────────────
        // 조회 결과 행
        // ────────────────────────────────
        private class PriceRow { public string jpcd { get; set; } public string jpnm { get; set; } public string unit { get; set; } public string danwi { get; set; }
            /// <summary>
            /// Dapper fills these by the column aliases in ProSearch's query. The prices are
            /// nullable, so a NULL price becomes null and FmtN shows it as blank.
            /// </summary>
            public decimal? boxga { get; set; } public decimal? eaga { get; set; } }

// ────────────────────────────────
// 상태 표시줄
// ────────────────────────────────
private System.Windows.Forms.StatusStrip stBar;
/// <summary>
/// Status label for the results of search, save, delete and commit. Spring lets it take the whole
/// status bar width.
/// </summary>
private System.Windows.Forms.ToolStripStatusLabel lblStatus;

    }
}
