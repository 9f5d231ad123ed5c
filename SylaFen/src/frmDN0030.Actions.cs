/*
 * Carries out the customer form's toolbar actions against the WJ030 table. It deletes a customer
 * only when the code is outside the S and P ranges and no WJ320 row uses it, proposes an unused
 * code for a new entry, and resets every input field to its defaults. It also writes the grid's
 * visible columns to an .xlsx file with ClosedXML and shows or hides toolbar buttons from the
 * MENU021 use_key string for the current permission employee. Window bounds and column widths are
 * saved to and restored from the REG_ROOT registry key. Database work is scoped to WorkSaup, and
 * each method that queries opens its own connection through DbHelper and disposes it before
 * returning.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq; 
using System.Data;
using Dapper;
namespace SylaFen
{
    public partial class frmDN0030
    {
        /// <summary>
        /// Deletes the customer whose code is in txtCustCd for the current WorkSaup, then reloads
        /// the list through ProSearch. Any exception is logged and shown in a message box, so
        /// nothing propagates to the caller.
        /// </summary>
        public void ProDelete()
        {
            try
            {
                string cd = txtCustCd.Text.Trim();
                // An empty code box returns at once with no message.
                if (string.IsNullOrEmpty(cd)) return;
                // Codes starting with S or P are refused. ProNew also leaves these prefixes out
                // when it finds the highest code, so they form a range apart from ordinary codes.
                if (cd.StartsWith("S") || cd.StartsWith("P"))
                {
                    MessageBox.Show("프로그램 사용 목적상 삭제 불가능한 거래처입니다.", "삭제",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
                }
                using var conn = DbHelper.GetMainConnection();
                // Any WJ320 row for this customer and WorkSaup blocks the delete, so those rows
                // are not left pointing at a removed customer.
                if (conn.QueryFirstOrDefault<int>(
                        "SELECT COUNT(*) FROM WJ320 WHERE saup_320=@saup AND custcd_320=@cd",
                        new { saup = WorkSaup, cd }) > 0)
                {
                    MessageBox.Show("거래가 발생한 거래처입니다. 삭제 할 수 없습니다.", "삭제",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
                }
                // The affected row count is not checked, so the success message appears even when
                // no row matched the code.
                conn.Execute("DELETE FROM WJ030 WHERE saup_030=@saup AND custcd_030=@cd",
                    new { saup = WorkSaup, cd });
                MessageBox.Show("삭제가 완료되었습니다.", "거래처등록", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Reloads the grid so the removed customer no longer appears in it.
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0030.ProDelete", ex); MessageBox.Show("삭제 오류: " + ex.Message, "거래처등록", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        /// <summary>
        /// Replaces the code box with a proposed unused code and clears the other fields. Text
        /// already typed in the code box is used as a prefix. Errors are only logged, and the form
        /// stays unchanged if the error happens before the code is written.
        /// </summary>
        public void ProNew()
        {
            try
            {
                string prefix = txtCustCd.Text.Trim();
                using var conn = DbHelper.GetMainConnection();
                // Finds the highest code in this WorkSaup outside the S and P ranges. It is passed
                // to NextFreeCode alongside the prefix maximum.
                string maxAll = conn.QueryFirstOrDefault<string>(
                    "SELECT MAX(custcd_030) FROM WJ030 WHERE saup_030=@saup    AND SUBSTRING(custcd_030,1,1)<>'P' AND SUBSTRING(custcd_030,1,1)<>'S'",
                    new { saup = WorkSaup });
                // With an empty prefix this query is skipped and null is passed. Otherwise the
                // pattern for prefix 'A1' becomes 'A1%', and the query finds the highest code
                // starting with it.
                string maxPrefix = prefix.Length == 0 ? null : conn.QueryFirstOrDefault<string>(
                    "SELECT MAX(custcd_030) FROM WJ030 WHERE saup_030=@saup AND custcd_030 LIKE @p",
                    new { saup = WorkSaup, p = prefix + "%" });
                // The lambda reports whether a code already exists, so NextFreeCode can test
                // candidates against the table. It runs on the same open connection, so it only
                // works while conn is alive inside this try block.
                txtCustCd.Text = CodeInputRule.NextFreeCode(prefix, maxPrefix, maxAll,
                    c => conn.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ030 WHERE saup_030=@saup AND custcd_030=@c", new { saup = WorkSaup, c }) > 0);
                // keepCode: true keeps the code just written into txtCustCd while every other
                // field is reset.
                ClearAllFields(keepCode: true);
                txtCustCd.Focus();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0030.ProNew", ex); }
        }

        /// <summary>
        /// Resets the entry panel to a blank new-customer state and clears _codeInvalid. It fills
        /// the business-place fields from WorkSaup. The code box is cleared unless keepCode is
        /// true.
        /// </summary>
        private void ClearAllFields(bool keepCode = false)
        {
            _codeInvalid = false;
            if (!keepCode) txtCustCd.Text = "";
            txtSangho.Text = ""; txtYakName.Text = ""; txtSeSangho.Text = ""; txtName.Text = "";
            cboCustGb.Text = "매출처"; cboGubun.Text = "직판";
            txtUpte.Text = ""; txtJong.Text = ""; txtTaxNo.Text = ""; txtJumin1.Text = ""; txtJumin2.Text = "";
            txtTelno1.Text = ""; txtTelno2.Text = ""; txtFaxNo.Text = "";
            txtZip1.Text = ""; txtAddr11.Text = ""; txtAddr12.Text = "";
            txtZip2.Text = ""; txtAddr21.Text = ""; txtAddr22.Text = "";
            txtSTYY.Text = ""; txtSTMM.Text = ""; txtSTDD.Text = ""; txtEDYY.Text = ""; txtEDMM.Text = ""; txtEDDD.Text = "";
            cboSLGB.Text = "B"; cboIBGB.Text = "A"; cboGBVAT.Text = "월발행"; cboGBVAT1.Text = "월발행"; cboMYUNG.Text = "발행";
            // The hidden code combos are cleared by index: Text = "" keeps the old index under Mono, and the
            // name combos' reselection below would then not copy the code again.
            cboCenterNm.Text = ""; cboCenterCd.SelectedIndex = -1; cboBuseNm.Text = ""; cboBuseCd.SelectedIndex = -1;
            cboSaNm.Text = ""; cboSaCd.SelectedIndex = -1;
            foreach (var (cb, nm) in new[] { (cboFrnCd, cboFrnNm), (cboGumaeCd, cboGumaeNm) })
            {
                if (nm.Items.Count > 0) nm.SelectedIndex = 0;
                nm.Text = ""; cb.Text = "";
            }
            cboStop.Text = "거래"; cboCarNm.Text = ""; cboCarCd.SelectedIndex = -1;
            txtHanKum.Text = ""; txtMemo.Text = ""; cboVat.Text = "과세"; cboDANWI.Text = "B/E";
            txtFmcode.Text = ""; txtFmCode.Text = ""; txtWebPw.Text = ""; chkWebUser.Checked = false;
            txtDamName.Text = ""; txtDamTelNo.Text = ""; txtDamEmail.Text = "";
            // cboLabel, cboPrintCond and txtOrderSeq are null-checked before use. The label combo
            // defaults to its second item.
            if (cboLabel != null) cboLabel.SelectedIndex = 1;
            if (cboPrintCond != null) cboPrintCond.SelectedIndex = 0;
            if (txtOrderSeq != null) txtOrderSeq.Text = "";

            // null, not "": "" keeps the old index under Mono, and choosing that item again would leave it empty.
            cboSuGbNm.Text = null; cboSuGbCd.Text = null; cboTeamCd.Text = null; cboTeamNm.Text = null; txtEmail.Text = "";
            txtTaxJong.Text = ""; cboCustType.Text = null; cboCustUpte.Text = null; cboSMS.Text = ""; cboOrGb.Text = "";
            chkYak.Checked = false; cboMiSu.SelectedIndex = 0; cboBonCd.Text = ""; txtBonNm.Text = "";
            // The business-place code always comes from WorkSaup, and its name is looked up with
            // SaupNameOf.
            txtSaUpCd.Text = WorkSaup; txtSaUpNm.Text = SaupNameOf(WorkSaup);
            // Runs after the fixed defaults above, so any value ApplyComboDefaults sets overrides
            // them.
            ApplyComboDefaults();
            // 항목이 있는 콤보는 0번으로 재선택
            foreach (var cb in new[] { cboBuseNm, cboCarNm, cboSaNm, cboCenterNm })
                if (cb != null && cb.Items.Count > 0) { try { cb.SelectedIndex = -1; cb.SelectedIndex = 0; } catch { } }
            // Set last, so the order-sequence box ends as 99 whatever the steps above did to it.
            if (txtOrderSeq != null) txtOrderSeq.Text = "99";
        }

        /// <summary>
        /// Writes the grid's visible columns in display order to a new .xlsx file. The title is
        /// merged across row 2, a bold header goes in row 4, and data starts at row 5 with every
        /// second row shaded. Cell values are written as strings from ToString, so numbers and
        /// dates reach Excel as text.
        /// </summary>
        private void ExportToExcel()
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("조회된 데이터가 없습니다.", "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            string excelDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel");
            // Creates the excel folder beside the executable so the save dialog can open there.
            if (!System.IO.Directory.Exists(excelDir)) System.IO.Directory.CreateDirectory(excelDir);
            // The timestamp in the default file name keeps repeated exports from overwriting each
            // other.
            using var dlg = new SaveFileDialog { Filter = "Excel 파일 (*.xlsx)|*.xlsx", FileName = $"거래처현황_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx", InitialDirectory = excelDir, Title = "엑셀 저장" };
            if (dlg.ShowDialog() != DialogResult.OK) return;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                using var wb = new ClosedXML.Excel.XLWorkbook();
                var ws = wb.Worksheets.Add("거래처현황");
                // The visible-column count sets the width of the merged title range. With one
                // column or none, no merge is done.
                int visCols = dgv.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible);
                var cTitle = ws.Cell(2, 1); cTitle.Value = "거래처현황"; cTitle.Style.Font.Bold = true; cTitle.Style.Font.FontSize = 16;
                cTitle.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                if (visCols > 1) ws.Range(2, 1, 2, visCols).Merge();
                int c2 = 1;
                // OrderedVisibleIndexes gives column indexes in display order. c2 advances only
                // for visible columns, so the Excel columns stay contiguous.
                foreach (int ci in GridReportHelper.OrderedVisibleIndexes(dgv))
                {
                    if (!dgv.Columns[ci].Visible) continue;
                    var cell = ws.Cell(4, c2); cell.Value = dgv.Columns[ci].HeaderText; cell.Style.Font.Bold = true;
                    cell.Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromArgb(51, 68, 100);
                    cell.Style.Font.FontColor = ClosedXML.Excel.XLColor.White;
                    cell.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Center;
                    c2++;
                }
                for (int r = 0; r < dgv.Rows.Count; r++)
                {
                    int cc = 1;
                    foreach (int ci in GridReportHelper.OrderedVisibleIndexes(dgv))
                    {
                        if (!dgv.Columns[ci].Visible) continue;
                        // Grid row r goes to sheet row r + 5, below the title in row 2 and the
                        // header in row 4. Rows with odd r, that is the 2nd, 4th and so on, get
                        // the light fill.
                        var cell = ws.Cell(r + 5, cc);
                        cell.Value = dgv.Rows[r].Cells[ci].Value?.ToString();
                        if (r % 2 == 1) cell.Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromArgb(245, 247, 253);
                        cc++;
                    }
                }
                int wi = 1;
                // Converts pixel width to Excel width by dividing by 7.5 and caps the result at
                // 40. For example, a 150-pixel column becomes 20 and a 450-pixel column becomes
                // 40.
                foreach (int aci in GridReportHelper.OrderedVisibleIndexes(dgv)) ws.Column(wi++).Width = Math.Min((double)dgv.Columns[aci].Width / 7.5, 40);
                wb.SaveAs(dlg.FileName);
                GridReportHelper.NotifySavedAndMaybeOpen(dlg.FileName);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0030.ExportToExcel", ex); MessageBox.Show("엑셀 저장 오류: " + ex.Message, "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Error); }
            finally { this.Cursor = Cursors.Default; }
        }
        /// <summary>
        /// Sets the toolbar buttons from the MENU021 use_key for AppGlobals.PermEmpCd and this
        /// form. Positions 1 to 4 of the key control Search, New, Save and Delete. All buttons are
        /// hidden first, so they stay hidden if anything throws before they are shown.
        /// </summary>
        private void ApplyMenuPermission()
        {
            HidePermBtn(btnSearch); HidePermBtn(btnNew); HidePermBtn(btnSave);
            HidePermBtn(btnDelete); HidePermBtn(btnPrint); HidePermBtn(btnExcel); HidePermBtn(btnPrintSetup);
            try
            {
                using var conn = DbHelper.GetMainConnection();
                string useKey = conn.QueryFirstOrDefault<string>(
                    "SELECT TOP 1 use_key FROM MENU021 WHERE EMPCD=@emp AND ProgID=@prog",
                    new { emp = AppGlobals.PermEmpCd, prog = "frmDN0030" });
                // When there is no row or the key is empty, Search, New, Save and Delete are
                // granted by default.
                if (string.IsNullOrEmpty(useKey))
                {
                    ShowPermBtn(btnSearch, true); ShowPermBtn(btnNew, true);
                    ShowPermBtn(btnSave, true); ShowPermBtn(btnDelete, true);
                    ShowPermBtn(btnPrint, false); ShowPermBtn(btnExcel, false); ShowPermBtn(btnPrintSetup, false);
                    return;
                }
                // For example, use_key '1101' shows Search, New and Delete and hides Save. A key
                // shorter than four characters hides the buttons for the missing positions.
                ShowPermBtn(btnSearch, GetPermBit(useKey, 1));
                ShowPermBtn(btnNew, GetPermBit(useKey, 2));
                ShowPermBtn(btnSave, GetPermBit(useKey, 3));
                ShowPermBtn(btnDelete, GetPermBit(useKey, 4));
                // 인쇄/엑셀/프린터 설정은 권한 사용키 무관 항상 숨김
                ShowPermBtn(btnPrint, false);
                ShowPermBtn(btnExcel, false);
                ShowPermBtn(btnPrintSetup, false);
            }
            catch (Exception ex)
            {
                // On a database error every button stays hidden and disabled.
                ShowPermBtn(btnSearch, false); ShowPermBtn(btnNew, false);
                ShowPermBtn(btnSave, false); ShowPermBtn(btnDelete, false);
                ShowPermBtn(btnPrint, false); ShowPermBtn(btnExcel, false); ShowPermBtn(btnPrintSetup, false);
                ErrorLogger.Log("frmDN0030.ApplyMenuPermission", ex);
            }
        }

        private static void HidePermBtn(ToolStripButton btn)
        { btn.Visible = false; btn.Enabled = false; }
        private static void ShowPermBtn(ToolStripButton btn, bool hasPerm)
        { btn.Visible = hasPerm; btn.Enabled = hasPerm; }
        /// <summary>
        /// Reads the 1-based position pos. Any character other than '0' grants the button, and a
        /// position past the end of the key denies it.
        /// </summary>
        private static bool GetPermBit(string useKey, int pos)
        {
            if (useKey.Length < pos) return false;
            return useKey[pos - 1] != '0';
        }
        /// <summary>
        /// Bounds are stored only in the Normal state, so closing while maximized or minimized
        /// keeps the last normal size. FORM_STATE and each column width by index are written every
        /// time.
        /// </summary>
        private void SaveAllSettings()
        {
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (WindowState == System.Windows.Forms.FormWindowState.Normal)
                {
                    key!.SetValue("FORM_LEFT", Left); key.SetValue("FORM_TOP", Top);
                    key.SetValue("FORM_WIDTH", Width); key.SetValue("FORM_HEIGHT", Height);
                }
                key!.SetValue("FORM_STATE", (int)WindowState);
                for (int i = 0; i < dgv.Columns.Count; i++) key.SetValue($"COL_W_{i}", dgv.Columns[i].Width);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0030.SaveAllSettings", ex); }
        }

        /// <summary>
        /// Reads back what SaveAllSettings wrote, using the current bounds as the default for any
        /// missing value. A missing key leaves the form unchanged.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                int left = Convert.ToInt32(key.GetValue("FORM_LEFT", Left));
                int top = Convert.ToInt32(key.GetValue("FORM_TOP", Top));
                int w = Convert.ToInt32(key.GetValue("FORM_WIDTH", Width));
                int h = Convert.ToInt32(key.GetValue("FORM_HEIGHT", Height));
                // Enforces a minimum of 900 by 600, so a stored 800x500 becomes 900x600.
                if (w < 900) w = 900; if (h < 600) h = 600;
                SetBounds(left, top, w, h);
                int state = Convert.ToInt32(key.GetValue("FORM_STATE", 0));
                // Only Maximized is reapplied. A saved Minimized state is not applied.
                if (state == (int)System.Windows.Forms.FormWindowState.Maximized)
                    WindowState = System.Windows.Forms.FormWindowState.Maximized;
                for (int i = 0; i < dgv.Columns.Count; i++)
                {
                    // Fill-sized columns are skipped because the grid computes their widths.
                    // Widths of 10 or less are ignored. Widths are matched by column index, so
                    // they land on the right columns only while the grid's column order stays the
                    // same.
                    if (dgv.AutoSizeColumnsMode != DataGridViewAutoSizeColumnsMode.Fill &&
                        dgv.Columns[i].AutoSizeMode != DataGridViewAutoSizeColumnMode.Fill)
                    {
                        int cw = Convert.ToInt32(key.GetValue($"COL_W_{i}", dgv.Columns[i].Width));
                        if (cw > 10) dgv.Columns[i].Width = cw;
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0030.RestoreSettings", ex); }
        }
        /// <summary>
        /// Applies the AppFontManager font to the search-bar controls and both grids. Toolbar items
        /// and grid headers use the bold variant.
        /// </summary>
        public void ApplyFont()
        {
            string font = AppFontManager.FontName;
            float size = AppFontManager.FontSize;
            var style = AppFontManager.FontBold ? FontStyle.Bold : FontStyle.Regular;
            var f = new Font(font, size, style);
            var fBtn = new Font(font, size, FontStyle.Bold); // 툴바 버튼은 굵게
            foreach (ToolStripItem item in tsMain.Items) item.Font = fBtn;
            foreach (Control c in new Control[] { lblSearch, lblCustGbS, lblBuS, lblCarS, lblStopGb, lblSaS, lblCustMgS,
                      txtMSearch, cboCustGbSearch, cboBunmSearch, cboSearchCarNm,
                      cboStopGb, cboSearchSaNm, cboCustMgGbSearch,
                      optSortCode, optSortName, optSortHolder })
            {
                // Position and size are saved before setting Font and restored afterwards, because
                // a font change can rescale or autosize a control and shift the search-bar layout.
                int oldL = c.Left, oldT = c.Top, oldW = c.Width, oldH = c.Height;
                c.Font = f;
                if (c.Left != oldL) c.Left = oldL; if (c.Top != oldT) c.Top = oldT;
                if (c.Width != oldW) c.Width = oldW; if (c.Height != oldH) c.Height = oldH;
            }
            // 데이터 그리드 폰트
            dgv.DefaultCellStyle.Font = f;
            dgv.ColumnHeadersDefaultCellStyle.Font = fBtn;
            // Row height stays 24 whatever the font size, and it applies to rows created after
            // this point.
            dgv.RowTemplate.Height = 24;
            dgvOrder.DefaultCellStyle.Font = f;
            dgvOrder.ColumnHeadersDefaultCellStyle.Font = fBtn;
            dgvOrder.RowTemplate.Height = 24;
        }
        /// <summary>
        /// Shows the standard print dialog so the user can pick a printer. The dialog result is not
        /// used.
        /// </summary>
        private void ShowPrinterSetup()
        {
            try { using var d = new System.Windows.Forms.PrintDialog(); d.ShowDialog(); }
            catch (Exception ex) { ErrorLogger.Log("frmDN0030.ShowPrinterSetup", ex); }
        }

        private void ProPrint()
        {
        }
    }
}
