/*
 * Carries out the product form's actions: delete, new entry with code numbering, Excel export,
 * toolbar permissions, saving and restoring window and grid settings, fonts, and recalculation of
 * the unit-price comparison fields. Delete first counts WJ310 rows for the code, then removes the
 * code from WJ060, WJ070 and WJ020 in one transaction and re-queries. New entry asks CodeInputRule
 * for the next free code, clears every field and fills in defaults. The eight-slot price arrays
 * built by WireRateEvents are shared by ClearAllFields, BtnOldCopy_Click and RecalcRatesOnLoad,
 * which each do nothing with them while they are still null.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmDN0019 : Form
    {
        // ══════════════════════════════════════════════════
        //  삭제
        //  거래 여부 확인 + 3테이블 삭제 + 재조회
        // ══════════════════════════════════════════════════
        public void ProDelete()
        {
            // The try covers the lookup, the transaction and the refresh, so any database error is
            // logged and shown, and the grid is not re-queried.
            try
            {
                string code = txtJpCd.Text.Trim();
                // An empty product code returns silently, with no message.
                if (string.IsNullOrEmpty(code))
                    return;

                using (var conn = DbHelper.GetMainConnection())
                {
                    // 거래 발생 여부 확인
                    int cnt = Dapper.SqlMapper.QueryFirstOrDefault<int>(conn,
                        "SELECT COUNT(*) FROM WJ310 WHERE jpcd_310=@cd", new { cd = code });
                    // A single WJ310 row with this code is enough to block deletion. This check
                    // runs before the transaction is opened.
                    if (cnt > 0)
                    {
                        MessageBox.Show("거래가 발생한 상품입니다. 삭제 할 수 없습니다.", "삭제",
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    // The three deletes run in one transaction on the same connection.
                    // If a later one fails, the earlier deletes are rolled back, and the error is shown
                    // before any refresh.
                    if (conn.State != System.Data.ConnectionState.Open) conn.Open();
                    // BeginTransaction needs an open connection. Dapper opens a closed connection
                    // only for the duration of its own call, so the earlier query does not leave
                    // it open.
                    using (var tx = conn.BeginTransaction())
                    {
                        // Each delete passes tx so it joins the transaction. A command on this
                        // connection without it would not be part of the commit.
                        Dapper.SqlMapper.Execute(conn, "DELETE FROM WJ060 WHERE jpcd_060=@cd", new { cd = code }, tx);
                        Dapper.SqlMapper.Execute(conn, "DELETE FROM WJ070 WHERE jpcd_070=@cd", new { cd = code }, tx);
                        Dapper.SqlMapper.Execute(conn, "DELETE FROM WJ020 WHERE jpcd_020=@cd", new { cd = code }, tx);
                        // Disposing tx without reaching Commit rolls back the deletes already run.
                        tx.Commit();
                    }
                }

                // The re-query runs only after a commit and after the connection has been
                // disposed. It is skipped when the code was empty or the product had transactions.
                ProSearch();
            }
            catch (Exception ex)
            {
                // Errors are written to the log before the message box is shown.
                ErrorLogger.Log("frmDN0019.ProDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, "상품정보", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        // ══════════════════════════════════════════════════
        //  신규입력
        //  다음 상품코드 채번 + 필드 초기화 + 기본값 설정
        // ══════════════════════════════════════════════════
        public void ProNew()
        {
            // When the unsaved sale-price check returns false, the form is left exactly as it is.
            if (!ConfirmSalePriceDiscard("신규 입력"))
                return;
            try
            {
                // 접두어(입력) → WJ020 중에서 그 접두어로 시작하는 가장 큰 코드의 다음 번호,
                // 없으면 전체 최대 코드의 다음 번호.
                var prefix = (txtJpCd.Text ?? "").Trim().ToUpper();
                using (var conn = DbHelper.GetMainConnection())
                {
                    // MAX on the code column compares the codes as strings, so it returns the
                    // highest code in string order, not the numerically largest one.
                    var last = Dapper.SqlMapper.QueryFirstOrDefault<string>(conn, "SELECT MAX(jpcd_020) FROM WJ020");
                    // With no prefix typed, the second query is skipped and lastPfx stays null.
                    // With prefix "AB" the pattern is "AB%".
                    var lastPfx = prefix.Length == 0 ? null
                        : Dapper.SqlMapper.QueryFirstOrDefault<string>(conn,
                            "SELECT MAX(jpcd_020) FROM WJ020 WHERE jpcd_020 LIKE @p", new { p = prefix + "%" });
                    // The existence callback runs on this same connection, so NextFreeCode must
                    // finish inside the using block, before the connection is disposed.
                    string next = CodeInputRule.NextFreeCode(prefix, lastPfx, last,
                        c => Dapper.SqlMapper.ExecuteScalar<int>(conn,
                            "SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@c", new { c }) > 0);

                    // Clearing must come before the new code is set, because ClearAllFields with
                    // the default keepCode=false blanks txtJpCd.
                    ClearAllFields();
                    txtJpCd.Text = next;
                }

                // Defaults are written after the clear; otherwise ClearAllFields would wipe them.
                cboSilsa.Text = "실사";
                cboVat.Text = "과세";
                cboStop.Text = "거래";
                txtBOXCNT.Text = "1";
                // The weight box gets "1" passed through FormatKg, so it matches the display
                // format used elsewhere.
                txtKG.Text = FormatKg("1");

                txtJpCd.Focus();
            }
            catch (Exception ex)
            {
                // Failures are only logged; unlike ProDelete, no message is shown.
                ErrorLogger.Log("frmDN0019.ProNew", ex);
            }
        }

        // ── 전체 필드 초기화
        //  keepCode=true : 상품코드(txtJpCd)는 비우지 않음
        private void ClearAllFields(bool keepCode = false)
        {
            // Callers that keep the current code pass keepCode=true. ProNew uses the default and
            // sets the code itself afterwards.
            if (!keepCode)
                txtJpCd.Text = "";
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
            // null, not "", where the code is saved: "" keeps the old index under Mono, so choosing the same item
            // again would raise no SelectedIndexChanged and leave its code empty.
            cboSuGbCd.Text = null;
            cboSuGbNm.Text = null;
            cboDSCD.Text = null;
            cboDSNM.Text = null;
            cboJSCD.Text = "";
            cboJSNM.Text = "";
            cboSSCD.Text = "";
            cboSSNM.Text = "";
            cboPCD1.Text = "";
            cboPNm1.Text = "";
            cboPCd2.Text = null;
            cboPNm2.Text = null;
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
            // _txtOld is only built elsewhere, so it is checked for null. The loop covers eight
            // slots, and each _txtOldYul slot is checked on its own because the base slot may have
            // no rate box.
            if (_txtOld != null)
                for (int i = 0; i <= 7; i++)
                {
                    _txtOld[i].Text = "";
                    if (_txtOldYul[i] != null) _txtOldYul[i].Text = "";
                }
            // Index 0 is skipped because it is the base price, which has no ratio or difference of
            // its own; _rPerArr[0] is null.
            if (_rByulArr != null)
                for (int k = 1; k <= 7; k++)
                {
                    _rByulArr[k].Text = "";
                    _rYulArr[k].Text = "";
                    _rPerArr[k].Text = "";
                    if (_bperArr != null && _bperArr[k] != null) _bperArr[k].Text = "";
                }
            txtEAGAb.Text = "";
            txtEAGAc.Text = "";
            txtEAGAd.Text = "";
            txtEAGAe.Text = "";
            txtEAGAf.Text = "";
            txtEAGAg.Text = "";
            txtEAGAh.Text = "";
            txtSuYul.Text = ""; txtPoint.Text = ""; txtANCNT.Text = "";

            // The unit-type combo is reset to its first item rather than to blank text.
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
            // The label combo defaults to its second item.
            if (cboLabel != null) cboLabel.SelectedIndex = 1;

            // The price grids are emptied and the dirty flag is reset with them, so the cleared
            // form does not count as having unsaved sale prices.
            dgvSalePrice.Rows.Clear();
            dgvBuyPrice.Rows.Clear();
            _salePriceDirty = false;
        }

        // ══════════════════════════════════════════════════
        //  엑셀 출력
        // ══════════════════════════════════════════════════
        private void ExportToExcel()
        {
            // An empty grid shows a message and never opens the save dialog.
            if (dgv.Rows.Count == 0)
            { MessageBox.Show("조회된 데이터가 없습니다.", "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); return; }
            // The dialog starts in an "excel" folder under the application base directory, which
            // is created if it is missing.
            var dir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel");
            if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);
            using (var sfd = new SaveFileDialog
            {
                Filter = "Excel 파일 (*.xlsx)|*.xlsx",
                FileName = $"상품현황_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx",
                InitialDirectory = dir, Title = "엑셀 저장"
            })
            {
                // Cancelling returns before the wait cursor is set, so finally has nothing to
                // restore.
                if (sfd.ShowDialog() != DialogResult.OK) return;
                try
                {
                    // The finally block resets the cursor whether saving succeeds or fails.
                    Cursor = Cursors.WaitCursor;
                    using (var wb = new ClosedXML.Excel.XLWorkbook())
                    {
                        var ws = wb.Worksheets.Add("상품현황");

                        // 보이는 컬럼 개수
                        int colCount = dgv.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible);

                        // ① 행2: 제목
                        var titleCell = ws.Cell(2, 1);
                        titleCell.Value = "상품현황";
                        titleCell.Style.Font.Bold = true;
                        titleCell.Style.Font.FontSize = 16;
                        titleCell.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Left;
                        // The title is merged across all visible columns, and only when there is
                        // more than one.
                        if (colCount > 1) ws.Range(2, 1, 2, colCount).Merge();

                        // ② 행4: 헤더
                        int ci = 1;
                        // ci advances only for visible columns, so the header cells and the data
                        // cells below them land in the same sheet columns.
                        foreach (int di in GridReportHelper.OrderedVisibleIndexes(dgv))
                        {
                            if (!dgv.Columns[di].Visible) continue;
                            var cell = ws.Cell(4, ci);
                            cell.Value = dgv.Columns[di].HeaderText;
                            cell.Style.Font.Bold = true;
                            cell.Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromArgb(51, 68, 100);
                            cell.Style.Font.FontColor = ClosedXML.Excel.XLColor.White;
                            cell.Style.Alignment.Horizontal = ClosedXML.Excel.XLAlignmentHorizontalValues.Left;
                            ci++;
                        }

                        // ③ 행5~: 데이터
                        for (int ri = 0; ri < dgv.Rows.Count; ri++)
                        {
                            ci = 1;
                            foreach (int di in GridReportHelper.OrderedVisibleIndexes(dgv))
                            {
                                if (!dgv.Columns[di].Visible) continue;
                                // Data starts on sheet row 5: the title is on row 2, the header on
                                // row 4, and rows 1 and 3 stay empty.
                                var cell = ws.Cell(ri + 5, ci);
                                // A null cell value gives a null string, so that sheet cell stays
                                // empty.
                                cell.Value = dgv.Rows[ri].Cells[di].Value?.ToString();
                                // Every second data row (ri 1, 3, …) gets a light fill for
                                // banding.
                                if (ri % 2 == 1)
                                    cell.Style.Fill.BackgroundColor = ClosedXML.Excel.XLColor.FromArgb(245, 247, 253);
                                ci++;
                            }
                        }

                        // 컬럼 너비
                        int ci2 = 1;
                        foreach (int di2 in GridReportHelper.OrderedVisibleIndexes(dgv))
                            ws.Column(ci2++).Width = Math.Min(dgv.Columns[di2].Width / 7.5, 40);

                        // The workbook is written before NotifySavedAndMaybeOpen is called, so the
                        // helper works on the finished file.
                        wb.SaveAs(sfd.FileName);
                    }

                    // The helper gets the path only after the using block has disposed the
                    // workbook.
                    GridReportHelper.NotifySavedAndMaybeOpen(sfd.FileName);
                }
                catch (Exception ex) { ErrorLogger.Log("frmDN0019.ExportToExcel", ex); MessageBox.Show("엑셀 저장 오류: " + ex.Message, "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Hand); }
                finally { Cursor = Cursors.Default; }
            }
        }

        /// <summary>
        /// All seven buttons are hidden and disabled first, so none is usable until the permission
        /// lookup decides.
        /// </summary>
        private void ApplyMenuPermission()
        {
            // 버튼은 권한에 따라 표시/숨김만 한다(Disabled 회색 대신 보이지 않게)
            HidePermBtn(btnSearch); HidePermBtn(btnNew); HidePermBtn(btnSave);
            HidePermBtn(btnDelete); HidePermBtn(btnPrint); HidePermBtn(btnExcel); HidePermBtn(btnPrintSetup);
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // The key is looked up for the permission employee code and this form's
                    // program id. The first row found is used.
                    var useKey = Dapper.SqlMapper.QueryFirstOrDefault<string>(conn,
                        "SELECT TOP 1 use_key FROM MENU021 WHERE EMPCD=@emp AND ProgID=@prog",
                        new { emp = AppGlobals.PermEmpCd, prog = "frmDN0019" });
                    // With no row or an empty key, search, new, save and delete are shown, and
                    // print, Excel and print setup stay hidden.
                    if (string.IsNullOrEmpty(useKey)) { ShowPermBtn(btnSearch, true); ShowPermBtn(btnNew, true); ShowPermBtn(btnSave, true); ShowPermBtn(btnDelete, true); ShowPermBtn(btnPrint, false); ShowPermBtn(btnExcel, false); ShowPermBtn(btnPrintSetup, false); return; }
                    // 조회/신규/저장/삭제는 권한 비트로, 인쇄/엑셀/인쇄설정은 항상 숨김
                    ShowPermBtn(btnSearch, GetPermBit(useKey, 1));
                    ShowPermBtn(btnNew, GetPermBit(useKey, 2));
                    // Save and delete follow the third and fourth characters of the key.
                    ShowPermBtn(btnSave, GetPermBit(useKey, 3));
                    ShowPermBtn(btnDelete, GetPermBit(useKey, 4));
                    ShowPermBtn(btnPrint, false);
                    ShowPermBtn(btnExcel, false);
                    // Catching an error leaves every button hidden. The error is only logged.
                    ShowPermBtn(btnPrintSetup, false);
                }
            }
            catch (Exception ex)
            { ShowPermBtn(btnSearch, false); ShowPermBtn(btnNew, false); ShowPermBtn(btnSave, false); ShowPermBtn(btnDelete, false); ShowPermBtn(btnPrint, false); ShowPermBtn(btnExcel, false); ShowPermBtn(btnPrintSetup, false); ErrorLogger.Log("frmDN0019.ApplyMenuPermission", ex); }
        }

        private static void HidePermBtn(System.Windows.Forms.ToolStripButton btn)
        { btn.Visible = false; btn.Enabled = false; }
        /// <summary>
        /// Visibility and enabled state always move together, so a hidden button cannot be
        /// triggered through its shortcut either.
        /// </summary>
        private static void ShowPermBtn(System.Windows.Forms.ToolStripButton btn, bool hasPerm)
        { btn.Visible = hasPerm; btn.Enabled = hasPerm; }
        /// <summary>
        /// pos is 1-based, and any character other than '0' grants access. For "1101": search yes,
        /// new yes, save no, delete yes. A key shorter than pos denies.
        /// </summary>
        private static bool GetPermBit(string useKey, int pos)
        { if (useKey.Length < pos) return false; return useKey[pos - 1] != '0'; }

        // ── 레지스트리 저장
        private void SaveAllSettings()
        {
            try
            {
                using (var rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    // Bounds are saved only in the normal state, so a maximized or minimized size
                    // does not overwrite the last normal window size.
                    if (WindowState == FormWindowState.Normal)
                    {
                        rk.SetValue("FORM_LEFT", Left);
                        rk.SetValue("FORM_TOP", Top);
                        rk.SetValue("FORM_WIDTH", Width);
                        rk.SetValue("FORM_HEIGHT", Height);
                    }
                    // The state is stored as its int value, where Maximized is 2.
                    rk.SetValue("FORM_STATE", (int)WindowState);
                    for (int i = 0; i < dgv.Columns.Count; i++)
                    {
                        // Column widths are stored by column index, so restoring them assumes the
                        // same column order.
                        rk.SetValue($"COL_W_{i}", dgv.Columns[i].Width);
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0019.SaveAllSettings", ex); }
        }

        // ── 레지스트리 복원
        private void RestoreSettings()
        {
            try
            {
                using (var rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    // With no saved key, nothing is restored, and ApplyMainGridColumnView is not
                    // called either.
                    if (rk == null)
                        return;
                    int left = Conversions.ToInteger(rk.GetValue("FORM_LEFT", Left));
                    int top = Conversions.ToInteger(rk.GetValue("FORM_TOP", Top));
                    int width = Conversions.ToInteger(rk.GetValue("FORM_WIDTH", Width));
                    int height = Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", Height));
                    // The restored size is never smaller than 900 × 600. For example, a saved 700
                    // × 500 becomes 900 × 600.
                    if (width < 900)
                        width = 900;
                    if (height < 600)
                        height = 600;
                    SetBounds(left, top, width, height);
                    // Only maximized is restored. A saved minimized state (1) reopens as normal.
                    if (Conversions.ToInteger(rk.GetValue("FORM_STATE", 0)) == 2)
                        WindowState = FormWindowState.Maximized;
                    for (int j = 0; j < dgv.Columns.Count; j++)
                    {
                        int Res = Conversions.ToInteger(rk.GetValue($"COL_W_{j}", dgv.Columns[j].Width));
                        // Saved widths of 10 px or less are ignored and the designer width is
                        // kept.
                        if (Res > 10)
                            dgv.Columns[j].Width = Res;
                    }
                }
                // 저장된 메인 그리드 컬럼 보기 설정 적용
                ApplyMainGridColumnView();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0019.RestoreSettings", ex); }
        }

        public void ApplyFont()
        {
            string name = AppFontManager.FontName;
            float size = AppFontManager.FontSize;
            // The "regular" style becomes bold when the application font setting asks for bold.
            FontStyle regular = AppFontManager.FontBold ? FontStyle.Bold : FontStyle.Regular;
            // 상단 버튼/라벨(+콤보와 동일폭 입력폼)
            Font topBtnFont = new Font(name, size, FontStyle.Bold);
            Font topInputFont = new Font(name, size, regular);
            foreach (ToolStripItem item in tsMain.Items)
                item.Font = topBtnFont;
            foreach (Control control in new Control[] { lblSrch, lblSort1, lblStopS, lblCustS, txtSearchNm, cboSNm1, cboSCD1, cboStopGb, cboCustCd })
            {
                // Each control's position and size are recorded before the font changes and put
                // back afterwards, so the layout stays as designed.
                int left = control.Left, top = control.Top, width = control.Width, height = control.Height;
                control.Font = topInputFont;
                if (control.Left != left) control.Left = left;
                if (control.Top != top) control.Top = top;
                if (control.Width != width) control.Width = width;
                if (control.Height != height) control.Height = height;
            }
            dgv.ColumnHeadersDefaultCellStyle.Font = new Font(name, size, FontStyle.Bold);
            dgv.DefaultCellStyle.Font = new Font(name, size, regular);
            dgv.AlternatingRowsDefaultCellStyle.Font = new Font(name, size, regular);
            dgv.Font = new Font(name, size, regular);
            // New rows get height 30 from the template, while rows already present are set to 24.
            dgv.RowTemplate.Height = 30;
            foreach (DataGridViewRow row in dgv.Rows)
                row.Height = 24;
            foreach (System.Windows.Forms.DataGridView grid in new System.Windows.Forms.DataGridView[] { dgvSalePrice, dgvBuyPrice })
            {
                grid.Font = new Font(name, size, regular);
                grid.ColumnHeadersDefaultCellStyle.Font = new Font(name, size, FontStyle.Bold);
                grid.DefaultCellStyle.Font = new Font(name, size, regular);
                grid.RowTemplate.Height = 30;
                foreach (DataGridViewRow row in grid.Rows)
                    row.Height = 24;
            }
            // When a group header is attached to the sale-price grid, the quantity rule is
            // reapplied so the merged header height matches the new font.
            if (GridGroupHeader.IsAttached(dgvSalePrice))   // 폰트 재적용 시 그룹 병합헤더 높이 보정
                ApplySalePriceQtyRule();
        }

        private void ShowPrinterSetup()
        {
            try
            {
                // The printer dialog's result is not used; nothing is stored from it here.
                using (PrintDialog printDialog = new PrintDialog())
                    printDialog.ShowDialog();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0019.ShowPrinterSetup", ex); }
        }

        private void ProPrint()
        {
        }

        // ════════════════════════════════════════════════════════════════════
        //  rate 배열 + 이벤트 연결
        //  _rBoxArr / _rByulArr / _rEaArr / _rYulArr / _rPerArr (각 8칸)
        // ════════════════════════════════════════════════════════════════════
        private void WireRateEvents()
        {
            // Each array holds the eight price columns a to h. Index 0 is the base column that the
            // others are compared with.
            _rBoxArr = new TextBox[] { txtBOXGAa, txtBOXGAb, txtBOXGAc, txtBOXGAd,
                                       txtBOXGAe, txtBOXGAf, txtBOXGAg, txtBOXGAh };
            _rByulArr = new TextBox[] { txtBYula, txtBYulb, txtBYulc, txtBYuld,
                                       txtBYule, txtBYulf, txtBYulg, txtBYulh };
            _rEaArr = new TextBox[] { txtEAGAa, txtEAGAb, txtEAGAc, txtEAGAd,
                                       txtEAGAe, txtEAGAf, txtEAGAg, txtEAGAh };
            _rYulArr = new TextBox[] { txtYula, txtYulb, txtYulc, txtYuld,
                                       txtYule, txtYulf, txtYulg, txtYulh };
            // Slot 0 is null because the base column has no difference box, so loops over this
            // array start at 1.
            _rPerArr = new TextBox[] { null, TxtPerb, TxtPerc, TxtPerd,
                                       TxtPere, TxtPerf, TxtPerg, TxtPerh };

            // Only the box-price and each-price boxes trigger a recalculation when they lose
            // focus. The ratio boxes are outputs.
            foreach (TextBox rb in _rBoxArr) rb.LostFocus += Rate_LostFocus;
            foreach (TextBox re in _rEaArr) re.LostFocus += Rate_LostFocus;
        }

        // Rate LostFocus → 배열 전체 재계산
        private void Rate_LostFocus(object sender, EventArgs e) => RecalcRatesOnLoad();

        // ── 가격 TextBox 팩토리
        private static TextBox NewPriceBox(int x, int y, int w, int h, Font f) =>
            new TextBox { Location = new Point(x, y), Size = new Size(w, h), Font = f, TextAlign = HorizontalAlignment.Right };

        // ── 현재 낱개 단가를 이전 단가 칸으로 복사 후 재계산
        private void BtnOldCopy_Click(object sender, EventArgs e)
        {
            // Nothing happens until both the old-price boxes and the rate arrays exist.
            if (_txtOld == null || _rEaArr == null)
                return;
            // All eight slots are copied, including the base, so the old-price ratios are computed
            // against the copied base price.
            for (int i = 0; i <= 7; i++)
                _txtOld[i].Text = _rEaArr[i].Text;
            RecalcRatesOnLoad();
        }

        // ══════════════════════════════════════════════════
        //  단가 대비율/차액 재계산
        //  기준: 첫째 칸(박스 txtBOXGAa, 낱개 txtEAGAa, 이전단가 _txtOld[0])
        // ══════════════════════════════════════════════════
        private void RecalcRatesOnLoad()
        {
            // Before WireRateEvents has run, the arrays are null and nothing is recalculated.
            if (_rBoxArr == null)
                return;
            try
            {
                // Blank or unparsable base prices become 0 through NumD.
                decimal baseBox = NumD(txtBOXGAa.Text);
                decimal baseEa = NumD(txtEAGAa.Text);
                for (int k = 1; k <= 7; k++)
                {
                    // 박스 단가 대비
                    decimal box = NumD(_rBoxArr[k].Text);
                    bool hasBper = _bperArr != null && _bperArr[k] != null;
                    // A zero, blank or unparsable price clears both its percent box and its
                    // difference box.
                    if (box == 0m)
                    {
                        _rByulArr[k].Text = "";
                        if (hasBper) _bperArr[k].Text = "";
                    }
                    else
                    {
                        // Percent against the base price: base 10,000 and price 11,500 give (1,500
                        // / 10,000) × 100 = "15.00". A zero base blanks the percent, but the
                        // difference is still shown.
                        _rByulArr[k].Text = baseBox != 0m ? FmtV((box - baseBox) / baseBox * 100m, "###,##0.00") : "";
                        // The difference is rounded to whole units. Math.Round's default rounds a
                        // .5 to the nearest even number.
                        if (hasBper) _bperArr[k].Text = FmtV(Math.Round(box - baseBox, 0), "###,###,##0");
                    }

                    // 낱개 단가 대비
                    decimal ea = NumD(_rEaArr[k].Text);
                    if (ea == 0m)
                    {
                        _rYulArr[k].Text = "";
                        _rPerArr[k].Text = "";
                    }
                    else
                    {
                        // Each-prices follow the same rule: base 1,000 and price 900 give "-10.00"
                        // percent and a difference of -100.
                        _rYulArr[k].Text = baseEa != 0m ? FmtV((ea - baseEa) / baseEa * 100m, "###,##0.00") : "";
                        _rPerArr[k].Text = FmtV(Math.Round(ea - baseEa, 0), "###,###,##0");
                    }
                }

                // 이전 단가 대비
                if (_txtOld != null)
                {
                    // Old prices get only a percent against _txtOld[0]; no difference box is
                    // filled for them.
                    decimal baseOld = NumD(_txtOld[0].Text);
                    for (int i = 1; i <= 7; i++)
                    {
                        decimal old = NumD(_txtOld[i].Text);
                        // The percent is blank when either the old price or the old base is zero.
                        _txtOldYul[i].Text = old != 0m && baseOld != 0m
                            ? FmtV((old - baseOld) / baseOld * 100m, "###,##0.00") : "";
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0019.RecalcRatesOnLoad", ex);
            }
        }

        private static decimal NumD(string s)
        {
            if (string.IsNullOrEmpty(s)) return 0m;
            // Thousands commas are removed before parsing with the current culture. "12,500"
            // becomes 12500, and anything unparsable becomes 0.
            return decimal.TryParse(s.Replace(",", "").Trim(), out decimal v) ? v : 0m;
        }
        /// <summary>
        /// Formats through the Visual Basic Format function, so masks such as "###,##0.00" follow
        /// its rules.
        /// </summary>
        private static string FmtV(decimal v, string mask) =>
            Strings.Format(v, mask);

        // ══════════════════════════════════════════════════
        //  UI 헬퍼
        // ══════════════════════════════════════════════════
        private static Label AddLbl(Control parent, string text, int x, int y, int w)
        {
            // Labels use a fixed font and colours, not AppFontManager, so ApplyFont does not
            // change them.
            var lbl = new Label
            {
                Text = text,
                Location = new Point(x, y),
                Size = new Size(w, 24),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("굴림", 10F, FontStyle.Bold),
                BackColor = Color.FromArgb(214, 219, 227),
                ForeColor = Color.FromArgb(50, 60, 80),
                BorderStyle = BorderStyle.FixedSingle
            };
            parent.Controls.Add(lbl);
            return lbl;
        }

        private static void SyncComboIndex(System.Windows.Forms.ComboBox source, System.Windows.Forms.ComboBox target)
        {
            // The index is copied only when it is valid in the target as well. A source with
            // nothing selected (-1) leaves the target unchanged.
            if (source.SelectedIndex >= 0 && source.SelectedIndex < target.Items.Count)
                target.SelectedIndex = source.SelectedIndex;
        }
        private static Bitmap DrawIcon_Search()
        {
            // Draws a 16 × 16 white magnifier: a circle plus a diagonal handle. The caller owns
            // the returned bitmap.
            Bitmap icon = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(icon))
            using (var p = new Pen(Color.White, 1.5f))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.DrawEllipse(p, new Rectangle(2, 2, 8, 8)); g.DrawLine(p, 9, 9, 13, 13);
            }
            return icon;
        }
        private static Bitmap DrawIcon_New()
        {
            // Draws a 16 × 16 white plus sign with two crossing 2-px lines. It has no
            // antialiasing, unlike the search icon.
            Bitmap icon = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(icon))
            using (var p = new Pen(Color.White, 2f))
            {
                g.DrawLine(p, 8, 3, 8, 13); g.DrawLine(p, 3, 8, 13, 8);
            }
            return icon;
        }
    }
}
