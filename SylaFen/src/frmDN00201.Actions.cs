/*
 * Holds the action half of the frmDN00201 form: deleting and creating codes in WJ020 and its
 * related tables, resetting the edit fields, exporting the main grid to an .xlsx file, showing
 * toolbar buttons from a per-user permission string, and saving and restoring window and column
 * layout in the registry. WireRateEvents builds the rate text box arrays that ClearAllFields and
 * RecalcRatesOnLoad read; both skip that work while the arrays are still null, so wiring must
 * happen first for rates to be cleared or recalculated. Database work goes through DbHelper
 * connections with Dapper, and every failure path reports to ErrorLogger.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using ClosedXML.Excel;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using Dapper;
namespace SylaFen
{
    public partial class frmDN00201 : Form
    {
        /// <summary>
        /// Deletes the code in txtJpCd from WJ060, WJ070 and WJ020, then reloads the list through
        /// ProSearch. An empty code returns without any message. A code that still has rows in
        /// WJ310 is refused with a warning and nothing is deleted.
        /// </summary>
        public void ProDelete()
        {
            try
            {
                string JpCd = txtJpCd.Text.Trim();
                if (string.IsNullOrEmpty(JpCd))
                {
                    return;
                }

                using (var conn = DbHelper.GetMainConnection())
                {
                    // This count is the only guard against deleting a code that has activity; it
                    // runs outside the transaction below.
                    int cnt = conn.QueryFirstOrDefault<int>("SELECT COUNT(*) FROM WJ310 WHERE jpcd_310=@cd", new { cd = JpCd });
                    if (cnt > 0)
                    {
                        MessageBox.Show("거래가 발생한 상품입니다. 삭제 할 수 없습니다.", "삭제", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // BeginTransaction needs an open connection; the check avoids reopening one
                    // that is already open.
                    if (conn.State != ConnectionState.Open) { conn.Open(); }
                    using (var tx = conn.BeginTransaction())
                    {
                        // All three deletes share the transaction, and Commit is reached only
                        // after every one succeeds, so a failure sends the exception to the catch
                        // block without committing any of them.
                        conn.Execute("DELETE FROM WJ060 WHERE jpcd_060=@cd", new { cd = JpCd }, tx);
                        conn.Execute("DELETE FROM WJ070 WHERE jpcd_070=@cd", new { cd = JpCd }, tx);
                        conn.Execute("DELETE FROM WJ020 WHERE jpcd_020=@cd", new { cd = JpCd }, tx);
                        tx.Commit();
                    }
                }

                // Refresh runs only after a successful commit; the refused and error paths leave
                // the list as it was.
                ProSearch();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.ProDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, "상품정보", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Prepares the form for a new code. Any text already in txtJpCd is treated as a prefix and
        /// handed to CodeInputRule.NextCode together with the highest code for that prefix and the
        /// highest code overall. Nothing happens if ConfirmSalePriceDiscard returns false.
        /// </summary>
        public void ProNew()
        {
            if (!ConfirmSalePriceDiscard("신규 입력")) { return; }

            try
            {
                // Null-safe trim and upper-casing, so " ab " becomes the prefix "AB" and matches
                // codes stored as "AB...".
                string prefix = (txtJpCd.Text ?? "").Trim().ToUpper();
                using (var conn = DbHelper.GetMainConnection())
                {
                    string gmax = conn.QueryFirstOrDefault<string>("SELECT MAX(jpcd_020) FROM WJ020");
                    // With no prefix the prefix lookup is skipped and NextCode gets null for pmax,
                    // so only the global maximum is available to it.
                    string pmax = prefix.Length == 0
                        ? null
                        : conn.QueryFirstOrDefault<string>("SELECT MAX(jpcd_020) FROM WJ020 WHERE jpcd_020 LIKE @p", new { p = prefix + "%" });
                    string newCode = CodeInputRule.NextCode(prefix, pmax, gmax);
                    // Fields are cleared only after both queries succeed, so a database error
                    // leaves the current input untouched. Clearing also empties txtJpCd, which is
                    // why the new code is written afterwards.
                    ClearAllFields(false);
                    txtJpCd.Text = newCode;
                }

                // Defaults for a new record are set after ClearAllFields because that method
                // blanks these same combos and txtBOXCNT.
                cboSilsa.Text = "실사";
                cboVat.Text = "과세";
                cboStop.Text = "거래";
                txtBOXCNT.Text = "1";
                txtJpCd.Focus();
            }
            catch (Exception ex)
            {
                // Errors are only logged here, unlike ProDelete, so the user sees no message box
                // when code generation fails.
                ErrorLogger.Log("frmDN00201.ProNew", ex);
            }
        }

        /// <summary>
        /// Blanks every edit control, both price grids and the derived rate boxes, and sets
        /// _salePriceDirty to false. Pass keepCode true to keep the current code in txtJpCd.
        /// </summary>
        private void ClearAllFields(bool keepCode = false)
        {
            if (!keepCode) { txtJpCd.Text = ""; }
            txtJPNM.Text = "";
            txtYakName.Text = "";
            txtCarName.Text = "";
            txtUNIT.Text = "";
            txtDANWI.Text = "";
            txtBOXCNT.Text = "";
            txtKG.Text = "";
            txtSeq.Text = "";
            txtFmcode.Text = "";
            txtMcCode.Text = "";
            txtCode.Text = "";
            txtCust.Text = "";
            txtCode1.Text = "";
            txtCust1.Text = "";
            txtMadeCode.Text = "";
            txtMadeCust.Text = "";
            cboSilsa.Text = "";
            cboVat.Text = "";
            cboStop.Text = "";
            cboOrGb.Text = "";
            cboSuGbCd.Text = "";
            cboSuGbNm.Text = "";
            cboDSCD.Text = "";
            cboDSNM.Text = "";
            cboJSCD.Text = "";
            cboJSNM.Text = "";
            cboSSCD.Text = "";
            cboSSNM.Text = "";
            cboPCD1.Text = "";
            cboPNm1.Text = "";
            cboPCd2.Text = "";
            cboPNm2.Text = "";
            cboLotCd.Text = "";
            cboLotNm.Text = "";
            txtOrigin1.Text = "";
            txtOrigin2.Text = "";
            txtLife.Text = "";
            cboLife.Text = "";
            cboPojang.Text = "";
            cboKeepway1.Text = "";
            cboKeepway2.Text = "";
            txtCalcul.Text = "";
            cboCalcul.Text = "";
            txtBOXGAa.Text = "";
            txtBOXGAb.Text = "";
            txtBOXGAc.Text = "";
            txtBOXGAd.Text = "";
            txtBOXGAe.Text = "";
            txtBOXGAf.Text = "";
            txtBOXGAg.Text = "";
            txtBOXGAh.Text = "";
            txtEAGAa.Text = "";
            // The rate arrays exist only after WireRateEvents has run; before that this block is
            // skipped. The loop starts at 1, matching RecalcRatesOnLoad, and slot 0 of _rPerArr is
            // null.
            if (_rByulArr != null)
            {
                for (int i = 1; i <= 7; i++)
                {
                    _rByulArr[i].Text = "";
                    _rYulArr[i].Text = "";
                    _rPerArr[i].Text = "";
                    // _bperArr and its elements are null-checked one by one because it is not
                    // built in WireRateEvents.
                    if (_bperArr != null && _bperArr[i] != null) { _bperArr[i].Text = ""; }
                }
            }
            txtEAGAb.Text = "";
            txtEAGAc.Text = "";
            txtEAGAd.Text = "";
            txtEAGAe.Text = "";
            txtEAGAf.Text = "";
            txtEAGAg.Text = "";
            txtEAGAh.Text = "";
            txtSuYul.Text = "";
            txtPoint.Text = "";
            txtANCNT.Text = "";
            // Clearing selects the first entry of cboDanGb, unlike the text combos above, which
            // are blanked.
            cboDanGb.SelectedIndex = 0;
            chkGong.Checked = false;
            chkChange.Checked = false;
            mskStYmd.Text = "";
            mskEdYmd.Text = "";
            mskdealStYmd.Text = "";
            mskdealEdYmd.Text = "";
            txtLastYmd.Text = "";
            txtBoxBar.Text = "";
            txtEaBar.Text = "";
            txtMEMO.Text = "";
            // cboLabel is null-checked and reset to its second entry, index 1, rather than
            // emptied.
            if (cboLabel != null) { cboLabel.SelectedIndex = 1; }
            // The sale and buy grids are emptied together with the flag below, so after a clear no
            // unsaved sale-price edits remain recorded.
            dgvSalePrice.Rows.Clear();
            dgvBuyPrice.Rows.Clear();
            _salePriceDirty = false;
        }

        /// <summary>
        /// Writes the rows of dgv to a chosen .xlsx file. The sheet has row 1 blank, row 2 a bold
        /// merged title, row 3 blank, headers in row 4 and grid row r in sheet row r + 5. Columns
        /// follow GridReportHelper.OrderedVisibleIndexes.
        /// </summary>
        private void ExportToExcel()
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("조회된 데이터가 없습니다.", "엑셀",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // An "excel" folder under the application base directory is created if needed so it
            // can serve as the dialog's starting folder. The user may still save elsewhere.
            string excelDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel");
            if (!Directory.Exists(excelDir)) { Directory.CreateDirectory(excelDir); }

            using (var sfd = new SaveFileDialog
            {
                Filter = "Excel 파일 (*.xlsx)|*.xlsx",
                FileName = $"상품현황_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx",
                InitialDirectory = excelDir,
                Title = "엑셀 저장"
            })
            {
                // Cancelling the dialog returns before any workbook is built and before the wait
                // cursor is set.
                if (sfd.ShowDialog() != DialogResult.OK) { return; }

                try
                {
                    this.Cursor = Cursors.WaitCursor;

                    using (var wb = new XLWorkbook())
                    {
                        var ws = wb.Worksheets.Add("상품현황");

                        // 표시 열 수
                        int visCols = dgv.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible);

                        // 1행 빈 행, 2행 타이틀
                        var titleCell = ws.Cell(2, 1);
                        titleCell.Value = "상품현황";
                        titleCell.Style.Font.Bold = true;
                        titleCell.Style.Font.FontSize = 16;
                        titleCell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                        // The title is merged across the visible column count only when there are
                        // at least two columns, since a one-cell range needs no merge.
                        if (visCols > 1) { ws.Range(2, 1, 2, visCols).Merge(); }

                        // 4행 헤더
                        int c = 1;
                        foreach (int i in GridReportHelper.OrderedVisibleIndexes(dgv))
                        {
                            // The visibility check is repeated inside the loop so that c only
                            // advances for columns that are actually written.
                            if (dgv.Columns[i].Visible)
                            {
                                var hCell = ws.Cell(4, c);
                                hCell.Value = dgv.Columns[i].HeaderText;
                                hCell.Style.Font.Bold = true;
                                hCell.Style.Fill.BackgroundColor = XLColor.FromArgb(51, 68, 100);
                                hCell.Style.Font.FontColor = XLColor.White;
                                hCell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left;
                                c++;
                            }
                        }

                        // 데이터 5행부터
                        for (int r = 0; r < dgv.Rows.Count; r++)
                        {
                            // c restarts at 1 for each grid row so data lines up under the headers
                            // written in row 4.
                            c = 1;
                            foreach (int i in GridReportHelper.OrderedVisibleIndexes(dgv))
                            {
                                if (dgv.Columns[i].Visible)
                                {
                                    var dCell = ws.Cell(r + 5, c);
                                    // Every value is written as its ToString text, so numbers and
                                    // dates reach Excel as text cells.
                                    dCell.Value = dgv.Rows[r].Cells[i].Value?.ToString();
                                    // Odd grid indexes get the light fill, which gives a band on
                                    // the second, fourth and later data rows (sheet rows 6, 8 and
                                    // so on).
                                    if (r % 2 == 1)
                                    {
                                        dCell.Style.Fill.BackgroundColor = XLColor.FromArgb(245, 247, 253);
                                    }
                                    c++;
                                }
                            }
                        }

                        // 열 너비 설정
                        c = 1;
                        foreach (int i in GridReportHelper.OrderedVisibleIndexes(dgv))
                        {
                            // Pixel width is divided by 7.5 and capped at 40 Excel width units.
                            // For example, 150 px gives 20 and 400 px gives about 53.3, which is
                            // capped to 40.
                            ws.Column(c++).Width = Math.Min(dgv.Columns[i].Width / 7.5, 40);
                        }

                        wb.SaveAs(sfd.FileName);
                    }

                    // Called only after SaveAs returns, so a failed save goes to the catch block
                    // instead.
                    GridReportHelper.NotifySavedAndMaybeOpen(sfd.FileName);
                }
                catch (Exception ex)
                {
                    ErrorLogger.Log("frmDN00201.ExportToExcel", ex);
                    MessageBox.Show("엑셀 저장 오류: " + ex.Message, "엑셀",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // The cursor is reset in finally so it returns to normal on both success and
                    // failure.
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Sets button visibility from the use_key string in MENU021 for AppGlobals.PermEmpCd and
        /// this form. Position 1 controls Search, 2 New, 3 Save, 4 Delete, 5 Print and 6 Excel.
        /// </summary>
        private void ApplyMenuPermission()
        {
            // Every button starts hidden and disabled, so nothing is usable while the lookup is
            // running.
            HidePermBtn(btnSearch); HidePermBtn(btnNew); HidePermBtn(btnSave);
            HidePermBtn(btnDelete); HidePermBtn(btnPrint); HidePermBtn(btnExcel);
            HidePermBtn(btnPrintSetup);

            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    string? raw = conn.QueryFirstOrDefault<string?>(
                        "SELECT TOP 1 use_key FROM MENU021 WHERE EMPCD=@emp AND ProgID=@prog",
                        new { emp = AppGlobals.PermEmpCd, prog = "frmDN00201" });

                    // A missing row or an empty use_key grants every button.
                    if (string.IsNullOrEmpty(raw))
                    {
                        ShowPermBtn(btnSearch, true); ShowPermBtn(btnNew, true);
                        ShowPermBtn(btnSave, true); ShowPermBtn(btnDelete, true);
                        ShowPermBtn(btnPrint, true); ShowPermBtn(btnExcel, true);
                        ShowPermBtn(btnPrintSetup, true);
                        return;
                    }

                    ShowPermBtn(btnSearch, GetPermBit(raw, 1));
                    ShowPermBtn(btnNew, GetPermBit(raw, 2));
                    ShowPermBtn(btnSave, GetPermBit(raw, 3));
                    ShowPermBtn(btnDelete, GetPermBit(raw, 4));
                    ShowPermBtn(btnPrint, GetPermBit(raw, 5));
                    ShowPermBtn(btnExcel, GetPermBit(raw, 6));
                    // Print setup has no flag of its own and follows the visibility just given to
                    // Print.
                    ShowPermBtn(btnPrintSetup, btnPrint.Visible);
                }
            }
            catch (Exception ex)
            {
                // If the lookup fails, the editing buttons stay hidden while Print, Excel and
                // Print Setup are shown.
                ShowPermBtn(btnSearch, false); ShowPermBtn(btnNew, false);
                ShowPermBtn(btnSave, false); ShowPermBtn(btnDelete, false);
                ShowPermBtn(btnPrint, true); ShowPermBtn(btnExcel, true);
                ShowPermBtn(btnPrintSetup, true);
                ErrorLogger.Log("frmDN00201.ApplyMenuPermission", ex);
            }
        }

        private static void HidePermBtn(ToolStripButton btn)
        {
            btn.Visible = false;
            btn.Enabled = false;
        }

        private static void ShowPermBtn(ToolStripButton btn, bool hasPerm)
        {
            btn.Visible = hasPerm;
            btn.Enabled = hasPerm;
        }

        /// <summary>
        /// Reads a 1-based flag position, and any character other than '0' counts as granted. With
        /// "110101", position 3 is '0' and returns false, position 4 is '1' and returns true, and
        /// position 7 is past the end and returns false.
        /// </summary>
        private static bool GetPermBit(string useKey, int pos)
        {
            if (useKey.Length < pos)
            {
                return false;
            }
            return useKey[pos - 1] != '0';
        }

        /// <summary>
        /// Writes window bounds, window state and every dgv column width by index under REG_ROOT in
        /// the current user's hive.
        /// </summary>
        private void SaveAllSettings()
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    // Bounds are saved only in the Normal state, so a maximized or minimized
                    // session does not overwrite the last normal size and position.
                    if (WindowState == FormWindowState.Normal)
                    {
                        rk.SetValue("FORM_LEFT", Left);
                        rk.SetValue("FORM_TOP", Top);
                        rk.SetValue("FORM_WIDTH", Width);
                        rk.SetValue("FORM_HEIGHT", Height);
                    }
                    rk.SetValue("FORM_STATE", (int)WindowState);
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        // Widths are keyed by column index (COL_W_0, COL_W_1, ...), so restoring
                        // depends on the grid having the same column order.
                        rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.SaveAllSettings", ex);
            }
        }

        /// <summary>
        /// Reads back what SaveAllSettings wrote and uses the form's current values as defaults for
        /// missing entries. When the registry key does not exist it returns before
        /// ApplyMainGridColumnView.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (rk == null) { return; }
                    // Conversions.ToInteger throws on a non-numeric stored value; the catch then
                    // logs it and skips the remaining steps, including ApplyMainGridColumnView.
                    int l = Conversions.ToInteger(rk.GetValue("FORM_LEFT", Left));
                    int t = Conversions.ToInteger(rk.GetValue("FORM_TOP", Top));
                    int w = Conversions.ToInteger(rk.GetValue("FORM_WIDTH", Width));
                    int h = Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", Height));
                    // Size is held to at least 900 x 600, so a saved 700 x 500 opens as 900 x 600.
                    if (w < 900) { w = 900; }
                    if (h < 600) { h = 600; }
                    SetBounds(l, t, w, h);
                    int st = Conversions.ToInteger(rk.GetValue("FORM_STATE", 0));
                    // Only a maximized state is restored, so a window saved while minimized
                    // reopens at its normal bounds.
                    if (st == (int)FormWindowState.Maximized)
                    {
                        WindowState = FormWindowState.Maximized;
                    }
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        int cw = Conversions.ToInteger(rk.GetValue($"COL_W_{i}", dgv.Columns[i].Width));
                        // Stored widths of 10 px or less are ignored and the column keeps its
                        // designer width.
                        if (cw > 10) { dgv.Columns[i].Width = cw; }
                    }
                }
                ApplyMainGridColumnView();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.RestoreSettings", ex);
            }
        }

        /// <summary>
        /// Applies the AppFontManager font to the toolbar, the search controls and all three grids.
        /// When a sale-price group header is attached, it re-runs ApplySalePriceQtyRule afterwards.
        /// </summary>
        public void ApplyFont()
        {
            string fn = AppFontManager.FontName;
            float fs = AppFontManager.FontSize;
            FontStyle fsBold = AppFontManager.FontBold ? FontStyle.Bold : FontStyle.Regular;
            foreach (ToolStripItem it in tsMain.Items)
            {
                // Toolbar items are always bold, whatever AppFontManager.FontBold says.
                it.Font = new Font(fn, fs, FontStyle.Bold);
            }
            var sf = new Font(fn, fs, fsBold);

            foreach (Control c in new Control[] { lblSrch, lblSort1, lblStopS, lblCustS,
                txtSearchNm, cboSNm1, cboSCD1, cboStopGb, cboCustCd })
            {
                // Bounds are captured before the font change and put back afterwards, because a
                // new font can resize controls such as auto-sized labels and combo boxes and would
                // shift the search bar layout.
                int l = c.Left, t = c.Top, w = c.Width, h = c.Height;
                c.Font = sf;
                if (c.Left != l) { c.Left = l; }
                if (c.Top != t) { c.Top = t; }
                if (c.Width != w) { c.Width = w; }
                if (c.Height != h) { c.Height = h; }
            }

            dgv.ColumnHeadersDefaultCellStyle.Font = new Font(fn, fs, FontStyle.Bold);
            dgv.DefaultCellStyle.Font = new Font(fn, fs, fsBold);
            dgv.AlternatingRowsDefaultCellStyle.Font = new Font(fn, fs, fsBold);
            dgv.Font = new Font(fn, fs, fsBold);
            // New rows use a 30 px template height, while rows already in the grid are set to 24
            // px.
            dgv.RowTemplate.Height = 30;
            foreach (DataGridViewRow r in dgv.Rows) { r.Height = 24; }

            foreach (var grid in new[] { dgvSalePrice, dgvBuyPrice })
            {
                grid.Font = new Font(fn, fs, fsBold);
                grid.ColumnHeadersDefaultCellStyle.Font = new Font(fn, fs, FontStyle.Bold);
                grid.DefaultCellStyle.Font = new Font(fn, fs, fsBold);
                grid.RowTemplate.Height = 30;
                foreach (DataGridViewRow r in grid.Rows) { r.Height = 24; }
            }
            // The quantity rule is re-applied only when GridGroupHeader is attached to
            // dgvSalePrice.
            if (GridGroupHeader.IsAttached(dgvSalePrice))
            {
                ApplySalePriceQtyRule();
            }
        }

        private void ShowPrinterSetup()
        {
            try
            {
                // The dialog's result and its chosen printer settings are not read or kept by this
                // method.
                using (var dlg = new PrintDialog())
                {
                    dlg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.ShowPrinterSetup", ex);
            }
        }

        private void ProPrint()
        {
        }

        /// <summary>
        /// Builds four parallel 8-slot arrays of box price, box rate, unit price and unit rate
        /// boxes for tiers a to h, plus the unit difference array. Losing focus in any box or unit
        /// price box triggers a recalculation.
        /// </summary>
        private void WireRateEvents()
        {
            _rBoxArr = new TextBox[] { txtBOXGAa, txtBOXGAb, txtBOXGAc, txtBOXGAd, txtBOXGAe, txtBOXGAf, txtBOXGAg, txtBOXGAh };
            _rByulArr = new TextBox[] { txtBYula, txtBYulb, txtBYulc, txtBYuld, txtBYule, txtBYulf, txtBYulg, txtBYulh };
            _rEaArr = new TextBox[] { txtEAGAa, txtEAGAb, txtEAGAc, txtEAGAd, txtEAGAe, txtEAGAf, txtEAGAg, txtEAGAh };
            _rYulArr = new TextBox[] { txtYula, txtYulb, txtYulc, txtYuld, txtYule, txtYulf, txtYulg, txtYulh };

            // Slot 0 is null because tier a is the base that the other tiers are compared with, so
            // it has no difference box.
            _rPerArr = new TextBox[] { null, TxtPerb, TxtPerc, TxtPerd, TxtPere, TxtPerf, TxtPerg, TxtPerh };

            foreach (var t in _rBoxArr) { if (t != null) t.LostFocus += Rate_LostFocus; }
            foreach (var t in _rEaArr) { if (t != null) t.LostFocus += Rate_LostFocus; }
        }

        private void Rate_LostFocus(object sender, EventArgs e)
        {
            RecalcRatesOnLoad();
        }

        /// <summary>
        /// Compares tiers 1 to 7 with tier a (index 0). Box rate = (boxV - boxA) / boxA * 100 to
        /// two decimals, and the difference is rounded to whole units. For example, boxA 10,000 and
        /// boxV 11,500 give "15.00" and "1,500"; eaA 1,000 and eaV 900 give "-10.00" and "-100".
        /// </summary>
        private void RecalcRatesOnLoad()
        {
            if (_rBoxArr == null) { return; }
            try
            {
                decimal boxA = NumD(txtBOXGAa.Text);
                decimal eaA = NumD(txtEAGAa.Text);
                for (int i = 1; i <= 7; i++)
                {
                    decimal boxV = NumD(_rBoxArr[i].Text);
                    // A zero or unparseable tier price blanks both its rate and its difference.
                    if (boxV == 0)
                    {
                        _rByulArr[i].Text = "";
                        if (_bperArr != null && _bperArr[i] != null) { _bperArr[i].Text = ""; }
                    }
                    else
                    {
                        // A zero base blanks only the percentage, which avoids division by zero;
                        // the difference is still shown.
                        _rByulArr[i].Text = boxA != 0 ? FmtV((boxV - boxA) / boxA * 100, "###,##0.00") : "";
                        if (_bperArr != null && _bperArr[i] != null)
                        {
                            // Math.Round with no mode rounds halves to even, so a difference of
                            // 0.5 shows as 0 and 1.5 shows as 2.
                            _bperArr[i].Text = FmtV(Math.Round(boxV - boxA, 0), "###,###,##0");
                        }
                    }

                    decimal eaV = NumD(_rEaArr[i].Text);
                    if (eaV == 0)
                    {
                        _rYulArr[i].Text = "";
                        _rPerArr[i].Text = "";
                    }
                    else
                    {
                        _rYulArr[i].Text = eaA != 0 ? FmtV((eaV - eaA) / eaA * 100, "###,##0.00") : "";
                        _rPerArr[i].Text = FmtV(Math.Round(eaV - eaA, 0), "###,###,##0");
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN00201.RecalcRatesOnLoad", ex);
            }
        }

        /// <summary>
        /// Strips thousands commas before parsing with the current culture, so "1,234.5" gives
        /// 1234.5. Null, empty or unparseable text gives 0, which callers treat as "no price".
        /// </summary>
        private static decimal NumD(string s)
        {
            if (string.IsNullOrEmpty(s)) { return 0m; }
            if (decimal.TryParse(s.Replace(",", "").Trim(), out decimal v)) { return v; }
            return 0m;
        }

        private static string FmtV(decimal v, string mask)
        {
            // Uses the Visual Basic Format masks: "###,##0.00" turns 1234.5 into "1,234.50", and
            // "###,###,##0" turns 1500 into "1,500".
            return Strings.Format(v, mask);
        }

        /// <summary>
        /// Creates a 24 px high, right-aligned, bold caption label at the given position and width,
        /// adds it to parent and returns it.
        /// </summary>
        private static Label AddLbl(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text,
                Location = new Point(x, y),
                Size = new System.Drawing.Size(w, 24),
                TextAlign = ContentAlignment.MiddleRight,
                Font = new Font("굴림", 10f, FontStyle.Bold),
                BackColor = Color.FromArgb(214, 219, 227),
                ForeColor = Color.FromArgb(50, 60, 80),
                BorderStyle = BorderStyle.FixedSingle
            };
            parent.Controls.Add(lbl);
            return lbl;
        }

        private static void SyncComboIndex(ComboBox source, ComboBox target)
        {
            // The index is copied only when source has a selection and target has that many items;
            // otherwise target keeps its current selection.
            if (source.SelectedIndex >= 0 && source.SelectedIndex < target.Items.Count)
            {
                target.SelectedIndex = source.SelectedIndex;
            }
        }

        /// <summary>
        /// Draws a 16 x 16 white magnifier: a circle with a short diagonal handle. The caller owns
        /// the returned bitmap.
        /// </summary>
        private static Bitmap DrawIcon_Search()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            using (var pen = new Pen(Color.White, 1.5f))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawEllipse(pen, 2, 2, 8, 8);
                g.DrawLine(pen, 9, 9, 13, 13);
            }
            return bmp;
        }

        /// <summary>
        /// Draws a 16 x 16 white plus sign for the New button.
        /// </summary>
        private static Bitmap DrawIcon_New()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            using (var pen = new Pen(Color.White, 2f))
            {
                g.DrawLine(pen, 8, 3, 8, 13);
                g.DrawLine(pen, 3, 8, 13, 8);
            }
            return bmp;
        }

        /// <summary>
        /// Draws a 16 x 16 white square with two dark blue blocks for the Save button.
        /// </summary>
        private static Bitmap DrawIcon_Save()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            using (var brush = new SolidBrush(Color.White))
            {
                g.FillRectangle(brush, 2, 2, 12, 12);
                g.FillRectangle(Brushes.DarkBlue, 5, 2, 6, 5);
                g.FillRectangle(Brushes.DarkBlue, 4, 9, 8, 4);
            }
            return bmp;
        }

        /// <summary>
        /// Draws a 16 x 16 anti-aliased tomato-colored X for the Delete button.
        /// </summary>
        private static Bitmap DrawIcon_Delete()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            using (var pen = new Pen(Color.Tomato, 2f))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawLine(pen, 3, 3, 13, 13);
                g.DrawLine(pen, 13, 3, 3, 13);
            }
            return bmp;
        }
    }
}
