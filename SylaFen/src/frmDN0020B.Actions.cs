/*
 * Backs a product master form: it deletes a product code, prepares a new entry with a generated
 * code, clears the form, exports the main grid to an .xlsx file, and shows toolbar buttons from a
 * per-user permission string. It also saves and restores window bounds and grid column widths
 * under the current user's registry key, applies the app-wide font, and wires the eight-slot
 * box/each price text boxes. WireRateEvents fills the shared
 * _boxArr/_eaArr/_byulArr/_yulArr/_perArr arrays, so it must run before WireNavEvents (which
 * returns early while they are null) and before any BoxGa_LostFocus call. ClearAllFields resets
 * _salePriceDirty, which ProNew checks through ConfirmSalePriceDiscard before it clears anything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System.Windows.Forms;
namespace SylaFen
{
    public partial class frmDN0020B : Form
    {
        /// <summary>
        /// Deletes the product whose code is in txtJpCd; an empty code does nothing. Any exception
        /// is logged and shown, and then ProSearch is not run, so the list is not refreshed.
        /// </summary>
        public void ProDelete()
        {
            try
            {
                string cd = txtJpCd.Text.Trim();
                if (string.IsNullOrEmpty(cd)) return;
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Refuses deletion while any WJ310 row references the code. Dapper opens and
                    // closes the still-closed connection itself for this query.
                    if (conn.QueryFirstOrDefault<int>("SELECT COUNT(*) FROM WJ310 WHERE jpcd_310=@cd",
                        new { cd }) > 0)
                    {
                        MessageBox.Show("거래가 발생한 상품입니다. 삭제 할 수 없습니다.",
                            "삭제", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    // BeginTransaction needs an open connection, and Dapper leaves it closed after
                    // the count query, so it is opened here explicitly.
                    if (conn.State != System.Data.ConnectionState.Open) conn.Open();
                    // The three deletes commit together; if one throws, the transaction is
                    // disposed without Commit and rolled back, and the exception reaches the
                    // catch. WJ060 and WJ070 share the _060/_070 suffixes of the sale and buy
                    // price grid columns, and their rows go before the WJ020 row.
                    using (var tx = conn.BeginTransaction())
                    {
                        conn.Execute("DELETE FROM WJ060 WHERE jpcd_060=@cd", new { cd }, tx);
                        conn.Execute("DELETE FROM WJ070 WHERE jpcd_070=@cd", new { cd }, tx);
                        conn.Execute("DELETE FROM WJ020 WHERE jpcd_020=@cd", new { cd }, tx);
                        tx.Commit();
                    }
                }
                // Re-runs the search only after a committed delete.
                ProSearch();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0020B.ProDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, "상품정보", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ========== 신규 입력 ==========
        public void ProNew()
        {
            // Declining the discard prompt leaves every field, including the typed code,
            // untouched.
            if (!ConfirmSalePriceDiscard("신규 입력")) return;
            try
            {
                // Whatever is typed in the code box becomes an upper-cased prefix for the next
                // code, e.g. "ab " becomes "AB".
                string typedGroup = (txtJpCd.Text ?? "").Trim().ToUpper();
                using (var conn = DbHelper.GetMainConnection())
                {
                    string global = conn.QueryFirstOrDefault<string>("SELECT MAX(jpcd_020) FROM WJ020");
                    // With no prefix the second query is skipped and null is passed; otherwise
                    // LIKE "AB%" finds the largest code starting with the prefix. How the next
                    // code is chosen from these values is left to CodeInputRule.NextCode.
                    string groupMax = typedGroup.Length == 0 ? null
                        : conn.QueryFirstOrDefault<string>("SELECT MAX(jpcd_020) FROM WJ020 WHERE jpcd_020 LIKE @p", new { p = typedGroup + "%" });
                    string next = CodeInputRule.NextCode(typedGroup, groupMax, global);
                    // The form is cleared only after the prefix has been read and the queries have
                    // succeeded, so a failing query keeps the user's input.
                    ClearAllFields(keepCode: false);
                    txtJpCd.Text = next;
                }
                // These defaults are set after ClearAllFields, which blanks the same combos and
                // txtBOXCNT. Errors here are only logged, with no message to the user.
                cboSilsa.Text = "실사";
                cboVat.Text   = "과세";
                cboStop.Text  = "거래";
                txtBOXCNT.Text = "1";
                txtJpCd.Focus();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020B.ProNew", ex); }
        }
        /// <param name="keepCode">코드 유지 여부</param>
        private void ClearAllFields(bool keepCode = false)
        {
            // With keepCode true the product code survives while every other field is reset.
            if (!keepCode) txtJpCd.Text = "";
            txtJPNM.Text = ""; txtYakName.Text = ""; txtCarName.Text = "";
            txtUNIT.Text = ""; txtDANWI.Text = ""; txtBOXCNT.Text = "";
            txtKG.Text = ""; txtSeq.Text = ""; txtFmcode.Text = "";
            txtMcCode.Text = ""; txtCode.Text = ""; txtCust.Text = "";
            txtMadeCode.Text = ""; txtMadeCust.Text = "";
            cboSilsa.Text = ""; cboVat.Text = ""; cboStop.Text = ""; cboOrGb.Text = "";
            // Text = null, not "", for the pairs whose code is saved: "" keeps the old index under Mono, so choosing
            // the same item again would raise no SelectedIndexChanged and leave its code empty.
            cboSuGbCd.Text = null; cboSuGbNm.Text = null;
            cboDSCD.Text = null; cboDSNM.Text = null; cboJSCD.Text = ""; cboJSNM.Text = "";
            cboSSCD.Text = ""; cboSSNM.Text = "";
            cboPCD1.Text = ""; cboPNm1.Text = ""; cboPCd2.Text = null; cboPNm2.Text = null;
            cboLotCd.Text = ""; cboLotNm.Text = "";
            txtOrigin1.Text = ""; txtOrigin2.Text = "";
            txtLife.Text = ""; cboLife.Text = ""; cboPojang.Text = "";
            cboKeepway1.Text = ""; cboKeepway2.Text = "";
            txtCalcul.Text = ""; cboCalcul.Text = "";
            txtBOXGAa.Text = ""; txtBOXGAb.Text = ""; txtBOXGAc.Text = ""; txtBOXGAd.Text = "";
            txtBOXGAe.Text = ""; txtBOXGAf.Text = ""; txtBOXGAg.Text = ""; txtBOXGAh.Text = "";
            txtEAGAa.Text = ""; txtEAGAb.Text = ""; txtEAGAc.Text = ""; txtEAGAd.Text = "";
            txtEAGAe.Text = ""; txtEAGAf.Text = ""; txtEAGAg.Text = ""; txtEAGAh.Text = "";
            txtBYula.Text = ""; txtBYulb.Text = ""; txtBYulc.Text = ""; txtBYuld.Text = "";
            txtBYule.Text = ""; txtBYulf.Text = ""; txtBYulg.Text = ""; txtBYulh.Text = "";
            txtYula.Text = ""; txtYulb.Text = ""; txtYulc.Text = ""; txtYuld.Text = "";
            txtYule.Text = ""; txtYulf.Text = ""; txtYulg.Text = ""; txtYulh.Text = "";
            TxtPerb.Text = ""; TxtPerc.Text = ""; TxtPerd.Text = ""; TxtPere.Text = "";
            TxtPerf.Text = ""; TxtPerg.Text = ""; TxtPerh.Text = ""; txtSuYul.Text = ""; txtPoint.Text = ""; txtANCNT.Text = "";
            // The unit-type combo returns to its first item and the label combo to its second, so
            // cboLabel needs at least two items when it exists.
            cboDanGb.SelectedIndex = 0; chkGong.Checked = false; chkChange.Checked = false;
            mskStYmd.Text = ""; mskEdYmd.Text = "";
            mskdealStYmd.Text = ""; mskdealEdYmd.Text = "";
            txtLastYmd.Text = "";
            txtBoxBar.Text = ""; txtEaBar.Text = "";
            txtMEMO.Text = "";
            if (cboLabel != null) cboLabel.SelectedIndex = 1;
            // Both price grids are emptied and the dirty flag is cleared, because the removed rows
            // no longer hold unsaved sale price edits.
            dgvSalePrice.Rows.Clear();
            dgvBuyPrice.Rows.Clear();
            _salePriceDirty = false;
        }

        // ========== 엑셀 ==========
        private void ExportToExcel()
        {
            // An empty grid gives a warning and no file.
            if (dgv.Rows.Count == 0)
            { MessageBox.Show("조회된 데이터가 없습니다.", "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Warning); return; }
            // The dialog starts in an "excel" folder under the application directory, which is
            // created on first use. The default name carries a timestamp, so repeated exports do
            // not collide.
            string excelDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel");
            if (!Directory.Exists(excelDir)) Directory.CreateDirectory(excelDir);
            using var dlg = new SaveFileDialog
            {
                Filter = "Excel 파일 (*.xlsx)|*.xlsx",
                FileName = $"상품현황_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx",
                InitialDirectory = excelDir, Title = "엑셀 저장"
            };
            // Cancelling the dialog writes nothing.
            if (dlg.ShowDialog() != DialogResult.OK) return;
            try
            {
                Cursor = Cursors.WaitCursor;
                using (var wb = new XLWorkbook())
                {
                    var ws = wb.Worksheets.Add("상품현황");
                    // Layout: the title goes in row 2 and is merged across as many columns as are
                    // visible, headers go in row 4, row 3 stays blank, and data starts in row 5
                    // (grid row 0 lands on sheet row 5).
                    int visCols = dgv.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible);
                    var titleCell = ws.Cell(2, 1);
                    titleCell.Value = "상품현황";
                    titleCell.Style.Font.Bold = true;
                    titleCell.Style.Font.FontSize = 16;
                    titleCell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.General;
                    if (visCols > 1) ws.Range(2, 1, 2, visCols).Merge();
                    // UI 컬럼 순서와 일치
                    var order = GridReportHelper.OrderedVisibleIndexes(dgv);
                    int col = 1;
                    foreach (int i in order)
                    {
                        // Hidden columns are skipped, and col advances only for written cells, so
                        // sheet columns stay contiguous.
                        if (!dgv.Columns[i].Visible) continue;
                        var hc = ws.Cell(4, col);
                        hc.Value = dgv.Columns[i].HeaderText;
                        hc.Style.Font.Bold = true;
                        hc.Style.Fill.BackgroundColor = XLColor.FromArgb(51, 68, 100);
                        hc.Style.Font.FontColor = XLColor.White;
                        hc.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.General;
                        col++;
                    }
                    for (int row = 0; row < dgv.Rows.Count; row++)
                    {
                        col = 1;
                        foreach (int i in order)
                        {
                            if (!dgv.Columns[i].Visible) continue;
                            var cell = ws.Cell(row + 5, col);
                            // Cells receive each value's string form, so numbers and dates are
                            // written as text, not typed Excel values.
                            cell.Value = dgv.Rows[row].Cells[i].Value?.ToString();
                            // Odd grid rows (1, 3, …) are shaded, which means sheet rows 6, 8, and
                            // so on.
                            if (row % 2 == 1) cell.Style.Fill.BackgroundColor = XLColor.FromArgb(245, 247, 253);
                            col++;
                        }
                    }
                    int wiz = 1;
                    // Widths come from the on-screen pixel width divided by 7.5 and are capped at
                    // 40, e.g. 150 px gives 20 and 400 px gives 40 instead of 53.3. One sheet
                    // column is sized for each entry of order.
                    foreach (int i in order) ws.Column(wiz++).Width = Math.Min(dgv.Columns[i].Width / 7.5, 40);
                    wb.SaveAs(dlg.FileName);
                }
                // The post-save step runs only after SaveAs has succeeded; the wait cursor is
                // reset in finally on every path.
                GridReportHelper.NotifySavedAndMaybeOpen(dlg.FileName);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0020B.ExportToExcel", ex);
                MessageBox.Show("엑셀 저장 오류: " + ex.Message, "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }
        // ========== 메뉴 권한 ==========
        private void ApplyMenuPermission()
        {
            // Every button starts hidden and disabled, so none can be clicked while the permission
            // query runs.
            HidePermBtn(btnSearch);
            HidePermBtn(btnNew);
            HidePermBtn(btnSave);
            HidePermBtn(btnDelete);
            HidePermBtn(btnPrint);
            HidePermBtn(btnExcel);
            HidePermBtn(btnPrintSetup);
            try
            {
                using var conn = DbHelper.GetMainConnection();
                // Reads the first use_key row for the permission employee code and this form's
                // program id.
                string useKey = conn.QueryFirstOrDefault<string>(
                    "SELECT TOP 1 use_key FROM MENU021 WHERE EMPCD=@emp AND ProgID=@prog",
                    new { emp = AppGlobals.PermEmpCd, prog = "frmDN0020B" });
                if (string.IsNullOrEmpty(useKey))
                {
                    // 권한 미등록 시 전체 허용
                    ShowPermBtn(btnSearch, true); ShowPermBtn(btnNew, true);
                    ShowPermBtn(btnSave, true); ShowPermBtn(btnDelete, true);
                    ShowPermBtn(btnPrint, true); ShowPermBtn(btnExcel, true);
                    ShowPermBtn(btnPrintSetup, true);
                    return;
                }
                // Key positions 1–6 map to search, new, save, delete, print and excel. For
                // example, "110101" shows search, new, delete and excel and hides save and print.
                // Print setup follows whatever print ended up as.
                ShowPermBtn(btnSearch, GetPermBit(useKey, 1));
                ShowPermBtn(btnNew, GetPermBit(useKey, 2));
                ShowPermBtn(btnSave, GetPermBit(useKey, 3));
                ShowPermBtn(btnDelete, GetPermBit(useKey, 4));
                ShowPermBtn(btnPrint, GetPermBit(useKey, 5));
                ShowPermBtn(btnExcel, GetPermBit(useKey, 6));
                ShowPermBtn(btnPrintSetup, btnPrint.Visible);
            }
            catch (Exception ex)
            {
                // If the lookup fails, the editing buttons stay hidden while print, excel and
                // print setup are shown.
                ShowPermBtn(btnSearch, false); ShowPermBtn(btnNew, false);
                ShowPermBtn(btnSave, false); ShowPermBtn(btnDelete, false);
                ShowPermBtn(btnPrint, true); ShowPermBtn(btnExcel, true);
                ShowPermBtn(btnPrintSetup, true);
                ErrorLogger.Log("frmDN0020B.ApplyMenuPermission", ex);
            }
        }
        private static void HidePermBtn(ToolStripButton btn)
        { btn.Visible = false; btn.Enabled = false; }
        private static void ShowPermBtn(ToolStripButton btn, bool hasPerm)
        { btn.Visible = hasPerm; btn.Enabled = hasPerm; }
        private static bool GetPermBit(string useKey, int pos)
        {
            // Positions are 1-based, and a key too short for a position denies it. Any character
            // other than '0' grants it, e.g. '1' or 'Y'.
            if (useKey.Length < pos) return false;
            return useKey[pos - 1] != '0';
        }

        // ========== 레지스트리 ==========
        private void SaveAllSettings()
        {
            try
            {
                // REG_ROOT is opened under HKEY_CURRENT_USER and created if it is absent.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                // Bounds are saved only in the Normal state, so a maximized or minimized size
                // never overwrites the last normal bounds.
                if (WindowState == FormWindowState.Normal)
                {
                    key.SetValue("FORM_LEFT",   Left);
                    key.SetValue("FORM_TOP",    Top);
                    key.SetValue("FORM_WIDTH",  Width);
                    key.SetValue("FORM_HEIGHT", Height);
                }
                key.SetValue("FORM_STATE", (int)WindowState);
                // Widths are stored by column index as COL_W_0, COL_W_1, …, so they map back by
                // position, not by column name.
                for (int i = 0; i < dgv.Columns.Count; i++)
                    key.SetValue($"COL_W_{i}", dgv.Columns[i].Width);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020B.SaveAllSettings", ex); }
        }
        private void RestoreSettings()
        {
            try
            {
                // Without a saved key the designer layout is kept.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Missing values default to the current bounds, so a partial key changes only what
                // was stored.
                int l = Conversions.ToInteger(key.GetValue("FORM_LEFT",   Left));
                int t = Conversions.ToInteger(key.GetValue("FORM_TOP",    Top));
                int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  Width));
                int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", Height));
                // The restored size is raised to at least 900×600, e.g. a saved 700×500 becomes
                // 900×600.
                if (w < 900) w = 900;
                if (h < 600) h = 600;
                SetBounds(l, t, w, h);
                // Only a saved Maximized state is reapplied; a saved Minimized state opens at the
                // restored normal bounds.
                if (Conversions.ToInteger(key.GetValue("FORM_STATE", 0)) == (int)FormWindowState.Maximized)
                    WindowState = FormWindowState.Maximized;
                for (int i = 0; i < dgv.Columns.Count; i++)
                {
                    int cw = Conversions.ToInteger(key.GetValue($"COL_W_{i}", dgv.Columns[i].Width));
                    // Stored widths of 10 px or less are ignored and the column keeps its current
                    // width.
                    if (cw > 10) dgv.Columns[i].Width = cw;
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020B.RestoreSettings", ex); }
        }
        public void ApplyFont()
        {
            string fn = AppFontManager.FontName;
            float  fs = AppFontManager.FontSize;
            FontStyle fstyle = AppFontManager.FontBold ? FontStyle.Bold : FontStyle.Regular;
            // Toolbar items are always bold, whatever the bold setting is.
            foreach (ToolStripItem item in tsMain.Items)
                item.Font = new Font(fn, fs, FontStyle.Bold);
            var ctrlFont = new Font(fn, fs, fstyle);
            foreach (Control c in new Control[]
                     { lblSrch, lblSort1, lblStopS, lblCustS,
                       txtSearchNm, cboSNm1, cboSCD1,
                       cboStopGb, cboCustCd, txtCustNm,
                       txtCustCd, btnPickCust })
            {
                // Each search control's position and size are captured before the font change and
                // put back afterwards, so the new font cannot move or resize them.
                int l = c.Left, t = c.Top, w = c.Width, h = c.Height;
                c.Font = ctrlFont;
                if (c.Left   != l) c.Left   = l;
                if (c.Top    != t) c.Top    = t;
                if (c.Width  != w) c.Width  = w;
                if (c.Height != h) c.Height = h;
            }
            dgv.ColumnHeadersDefaultCellStyle.Font = new Font(fn, fs, FontStyle.Bold);
            dgv.DefaultCellStyle.Font              = new Font(fn, fs, fstyle);
            dgv.AlternatingRowsDefaultCellStyle.Font = new Font(fn, fs, fstyle);
            dgv.Font = new Font(fn, fs, fstyle);

            // 행 높이 설정
            dgv.RowTemplate.Height = 30;
            foreach (DataGridViewRow r in dgv.Rows) r.Height = 24;

            // 단가 미니그리드 폰트 + 행높이 + 그룹 헤더
            foreach (var g in new[] { dgvSalePrice, dgvBuyPrice })
            {
                g.Font = new Font(fn, fs, fstyle);
                g.ColumnHeadersDefaultCellStyle.Font = new Font(fn, fs, FontStyle.Bold);
                g.DefaultCellStyle.Font = new Font(fn, fs, fstyle);
                g.RowTemplate.Height = 30;
                foreach (DataGridViewRow r in g.Rows) r.Height = 24;
            }
            // The two-level price headers are attached again after the price grid fonts change.
            ApplyPriceGroupHeaders();
        }

        private void ApplyPriceGroupHeaders()
        {
            // 매출/매입 단가 그리드의 박스/낱개 컬럼 위에 2단 그룹 헤더. 컬럼 미존재 시 skip.
            try
            {
                // Each entry pairs a price grid with its group title and the names of its box and
                // each columns.
                var jobs = new[]
                {
                    (grid: dgvSalePrice, title: "매출단가", box: "boxga_060", ea: "eaga_060"),
                    (grid: dgvBuyPrice,  title: "매입단가", box: "boxga_070", ea: "eaga_070"),
                };
                foreach (var j in jobs)
                {
                    var grid = j.grid; if (grid == null) continue;
                    // A grid lacking either column is skipped, and any failure is only logged, so
                    // a missing header never blocks font application.
                    if (!grid.Columns.Contains(j.box) || !grid.Columns.Contains(j.ea)) continue;
                    int boxIdx = grid.Columns[j.box].Index;
                    int eaIdx = grid.Columns[j.ea].Index;
                    GridGroupHeader.Attach(grid, new[] { (title: j.title, cols: new[] { boxIdx, eaIdx }) },
                        new Dictionary<int, string> { { boxIdx, "박스" }, { eaIdx, "낱개" } });
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020B.ApplyPriceGroupHeaders", ex); }
        }
        private void ShowPrinterSetup()
        {
            // The chosen printer settings are not read back; the dialog result is ignored.
            try { using var dlg = new PrintDialog(); dlg.ShowDialog(); }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020B.ShowPrinterSetup", ex); }
        }

        private void ProPrint()
        {
        }
        // ========== 단가 이벤트 와이어링 ==========
        private void WireRateEvents()
        {
            // The arrays are aligned by slot a..h (index 0..7): box price, box rate, each price,
            // each rate and per value. _perArr has no control at slot 0, so its loop starts at
            // index 1.
            _boxArr  = new[] { txtBOXGAa, txtBOXGAb, txtBOXGAc, txtBOXGAd, txtBOXGAe, txtBOXGAf, txtBOXGAg, txtBOXGAh };
            _byulArr = new[] { txtBYula,  txtBYulb,  txtBYulc,  txtBYuld,  txtBYule,  txtBYulf,  txtBYulg,  txtBYulh  };
            _eaArr   = new[] { txtEAGAa,  txtEAGAb,  txtEAGAc,  txtEAGAd,  txtEAGAe,  txtEAGAf,  txtEAGAg,  txtEAGAh  };
            _yulArr  = new[] { txtYula,   txtYulb,   txtYulc,   txtYuld,   txtYule,   txtYulf,   txtYulg,   txtYulh   };
            _perArr  = new[] { null, TxtPerb, TxtPerc, TxtPerd, TxtPere, TxtPerf, TxtPerg, TxtPerh };
            // Each call adds handlers again, so calling this twice runs every handler twice.
            foreach (var tb in _boxArr)  tb.LostFocus += BoxGa_LostFocus;
            foreach (var tb in _eaArr)   tb.LostFocus += EaGa_LostFocus;
            for (int i = 1; i < _perArr.Length; i++) _perArr[i].KeyDown += Per_KeyDown;
        }
        private void WireNavEvents()
        {
            if (_eaArr == null || _boxArr == null) return;
            // Enter in each-price slot i (1..7) jumps to box price slot i+1, e.g. txtEAGAd (3)
            // goes to txtBOXGAe. Slot 7 goes on to txtBOXCNT, and slot 0 gets no Enter handler
            // here.
            for (int i = 1; i <= 7; i++) // index 0 제외
            {
                // idx is copied inside the loop so each lambda keeps its own slot number.
                int idx = i;
                _eaArr[idx].KeyDown += (s, e) =>
                {
                    if (e.KeyCode != Keys.Enter) return;
                    // SuppressKeyPress stops the Enter keystroke from reaching the text box after
                    // focus has moved.
                    e.Handled = true; e.SuppressKeyPress = true;
                    if (idx <= 6) _boxArr[idx + 1].Focus();
                    else txtBOXCNT.Focus();
                };
            }
            // These handlers fix the Enter order to box count then ANCNT, VAT then OrGb then Cust,
            // and DSNM then JSNM.
            txtBOXCNT.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) { e.Handled = true; e.SuppressKeyPress = true; txtANCNT.Focus(); } };
            cboVat.KeyDown    += (s, e) => { if (e.KeyCode == Keys.Enter) { e.Handled = true; e.SuppressKeyPress = true; cboOrGb.Focus(); } };
            cboOrGb.KeyDown   += (s, e) => { if (e.KeyCode == Keys.Enter) { e.Handled = true; e.SuppressKeyPress = true; txtCust.Focus(); } };
            cboDSNM.KeyDown   += (s, e) => { if (e.KeyCode == Keys.Enter) { e.Handled = true; e.SuppressKeyPress = true; cboJSNM.Focus(); } };
        }
        private void BoxGa_LostFocus(object sender, EventArgs e)
        {
            try
            {
                // A sender that is not one of the box price boxes is ignored.
                var tb = sender as TextBox;
                int idx = Array.IndexOf(_boxArr, tb);
                if (idx < 0) return;
                decimal val = NumD(tb.Text);
                // The value is reformatted on leaving the box: slot 0 allows two decimals, while
                // the other slots show whole numbers with grouping.
                tb.Text = idx == 0 ? FmtV(val, "###,###.##") : FmtV(val, "###,###,##0");
                if (idx == 0)
                {
                    // A nonzero base box price sets the first rate to 100.
                    if (val != 0) txtBYula.Text = FmtV(100m, "###.#0");
                    string c1 = (txtCode1.Text ?? "").Trim();
                    // When txtCode1 is "90000" or blank, slot h becomes the base plus a 3% markup
                    // rounded with Math.Round's default to-even rule. For example, 12,345 gives
                    // 12,345 + 370 = 12,715; a 150 base gives 4.5, which rounds to 4, for 154.
                    if (c1 == "90000" || c1 == "")
                        txtBOXGAh.Text = FmtV(val + Math.Round(val * 0.03m, 0), "###,###,##0");
                }
                else
                {
                    // For slots 1–7 the rate is the margin over the base as a share of this price.
                    // For example, a base of 10,000 and a price of 12,500 give 2,500 / 12,500 ×
                    // 100 = 20. A zero price skips the division and leaves the rate as it was.
                    if (val != 0)
                    {
                        decimal boxGa = NumD(txtBOXGAa.Text);
                        _byulArr[idx].Text = FmtV((val - boxGa) / val * 100m, "###.#0");
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020B.BoxGa_LostFocus", ex); }
        }

    }
}
