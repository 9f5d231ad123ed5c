/*
 * Partial form class with the toolbar actions and helpers for a product registration screen. It
 * deletes and creates product codes in the main database, empties the edit fields, exports the
 * main grid to an .xlsx file, and shows or hides buttons from a per-employee permission key. It
 * also saves and restores window and column layout in the current user's registry, applies the
 * configured font, and recomputes the step price change rates. Each database action opens its own
 * connection from DbHelper and disposes it. The text box arrays built by WireRateEvents are read
 * by ClearAllFields and RecalcRatesOnLoad; both check them for null, so before wiring those boxes
 * are left alone.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    // 상품정보등록
    public partial class frmDN0020 : System.Windows.Forms.Form
    {
        // ── 삭제 ─────────────────────────────────────────────────────────────
        public void ProDelete()
        {
            // The try wraps the count check, the transaction and the grid refresh, so a failure at
            // any of these reaches the same catch.
            try
            {
                string code = txtJpCd.Text.Trim();
                // With no code on screen there is nothing to delete: it returns without a database
                // call or a message.
                if (string.IsNullOrEmpty(code)) return;

                using (var conn = DbHelper.GetMainConnection())
                {
                    // Any row in WJ310 for this code blocks the delete, so a product that has
                    // sales can never be removed here. The check and the three deletes share one
                    // connection, and the three deletes run in one transaction.
                    int cnt = conn.QueryFirstOrDefault<int>(
                        "SELECT COUNT(*) FROM WJ310 WHERE jpcd_310=@cd", new { cd = code });
                    // A nonzero count shows the warning and returns before any delete is issued.
                    if (cnt > 0)
                    {
                        MessageBox.Show("거래가 발생한 상품입니다. 삭제 할 수 없습니다.",
                            "삭제", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    // WJ060 and WJ070 rows go before the WJ020 row. If one of these statements
                    // throws, the earlier deletes are rolled back and the catch logs and shows the
                    // message.
                    if (conn.State != ConnectionState.Open) conn.Open();
                    // BeginTransaction needs an open connection; Dapper opens and closes a closed
                    // connection around each query on its own, so the state check above opens it
                    // for the transaction.
                    using (var tx = conn.BeginTransaction())
                    {
                        conn.Execute("DELETE FROM WJ060 WHERE jpcd_060=@cd", new { cd = code }, tx);
                        conn.Execute("DELETE FROM WJ070 WHERE jpcd_070=@cd", new { cd = code }, tx);
                        conn.Execute("DELETE FROM WJ020 WHERE jpcd_020=@cd", new { cd = code }, tx);
                        // Commit comes only after all three deletes succeed; disposing the
                        // transaction uncommitted rolls them back.
                        tx.Commit();
                    }
                }

                // The list is refreshed only after a committed delete, because the blocked case
                // returns earlier.
                ProSearch();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0020.ProDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, "상품정보", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ── 신규 ─────────────────────────────────────────────────────────────
        public void ProNew()
        {
            // When ConfirmSalePriceDiscard returns false, the screen is left as it is and no code
            // is generated.
            if (!ConfirmSalePriceDiscard("신규 입력")) return;
            // Failures here are only logged, with no message, so the fields may be left partly
            // set.
            try
            {
                // Whatever is typed in the code box becomes the prefix of the new code,
                // upper-cased, so typing "ab" gives the prefix "AB"; null text counts as empty.
                string kindPrefix = ((txtJpCd.Text ?? "").Trim()).ToUpper();

                using (var conn = DbHelper.GetMainConnection())
                {
                    string maxAll = conn.QueryFirstOrDefault<string>(
                        "SELECT MAX(jpcd_020) FROM WJ020");
                    // With no prefix the per-prefix maximum is skipped and null is passed on.
                    string maxInKind = kindPrefix.Length == 0 ? null
                        : conn.QueryFirstOrDefault<string>(
                            "SELECT MAX(jpcd_020) FROM WJ020 WHERE jpcd_020 LIKE @p",
                            new { p = kindPrefix + "%" });

                    // The helper gets both maxima and a callback that counts WJ020 rows for a
                    // candidate code; the callback uses the open conn, so the call must stay
                    // inside this using block.
                    string code = CodeInputRule.NextFreeCode(kindPrefix, maxInKind, maxAll,
                        c => conn.ExecuteScalar<int>("SELECT COUNT(*) FROM WJ020 WHERE jpcd_020=@c",
                            new { c }) > 0);

                    // Clearing comes after the code is computed because it empties txtJpCd, which
                    // held the prefix; the new code is then written back.
                    ClearAllFields(keepCode: false);
                    txtJpCd.Text = code;
                }

                // 신규 화면 기본값
                cboSilsa.Text  = "실사";
                cboVat.Text    = "과세";
                cboStop.Text   = "거래";
                txtBOXCNT.Text = "1";
                // The default weight goes through FormatKg so it is shown in the same format as a
                // loaded value.
                txtKG.Text     = FormatKg("1");
                // Focus returns to the code box so the generated code can be checked or edited
                // first.
                txtJpCd.Focus();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020.ProNew", ex); }
        }

        // keepCode: true = 상품코드 칸을 비우지 않는다
        private void ClearAllFields(bool keepCode = false)
        {
            // The default keepCode false also empties the product code box; true leaves the loaded
            // code in place.
            if (!keepCode) txtJpCd.Text = "";
            txtJPNM.Text          = "";
            txtYakName.Text       = "";
            txtCarName.Text       = "";
            txtUNIT.Text          = "";
            txtDANWI.Text         = "";
            txtBOXCNT.Text        = "";
            txtKG.Text            = "";
            txtSeq.Text           = "";
            txtFmcode.Text        = "";
            txtMcCode.Text        = "";
            txtCode.Text          = "";
            txtCust.Text          = "";
            txtCode1.Text         = "";
            txtCust1.Text         = "";
            txtMadeCode.Text      = "";
            txtMadeCust.Text      = "";
            cboSilsa.Text         = "";
            cboVat.Text           = "";
            cboStop.Text          = "";
            cboOrGb.Text          = "";
            // The combos whose code is saved are cleared with Text = null: Text = "" keeps the old index under Mono,
            // so choosing the same item again would raise no SelectedIndexChanged and leave its code empty, and
            // SelectedIndex = -1 would keep a code that is not in the list.
            cboSuGbCd.Text        = null;
            cboSuGbNm.Text        = null;
            cboDSCD.Text          = null;
            cboDSNM.Text          = null;
            cboJSCD.Text          = null;
            cboJSNM.Text          = null;
            cboSSCD.Text          = null;
            cboSSNM.Text          = null;
            cboPCD1.Text          = "";
            cboPNm1.Text          = "";
            cboPCd2.Text          = null;
            cboPNm2.Text          = null;
            cboLotCd.Text         = "";
            cboLotNm.Text         = "";
            txtOrigin1.Text       = "";
            txtOrigin2.Text       = "";
            txtLife.Text          = "";
            cboLife.Text          = "";
            cboPojang.Text        = "";
            cboKeepway1.Text      = "";
            cboKeepway2.Text      = "";
            txtCalcul.Text        = "";
            cboCalcul.Text        = "";
            txtBOXGAa.Text        = "";
            txtBOXGAb.Text        = "";
            txtBOXGAc.Text        = "";
            txtBOXGAd.Text        = "";
            txtBOXGAe.Text        = "";
            txtBOXGAf.Text        = "";
            txtBOXGAg.Text        = "";
            txtBOXGAh.Text        = "";
            txtEAGAa.Text         = "";
            if (_rByulArr != null)
                for (int _x = 1; _x <= 7; _x++)
                {
                    // Steps run 1 to 7 only, because index 0 is the base step with no rate;
                    // _rPerArr[0] is null, so touching index 0 would throw.
                    _rByulArr[_x].Text = ""; _rYulArr[_x].Text = ""; _rPerArr[_x].Text = "";
                    // _bperArr is checked both as an array and per element, since it may be absent
                    // or have empty slots.
                    if (_bperArr != null && _bperArr[_x] != null) _bperArr[_x].Text = "";
                }
            txtEAGAb.Text         = "";
            txtEAGAc.Text         = "";
            txtEAGAd.Text         = "";
            txtEAGAe.Text         = "";
            txtEAGAf.Text         = "";
            txtEAGAg.Text         = "";
            txtEAGAh.Text         = "";
            txtSuYul.Text         = "";
            txtPoint.Text         = "";
            txtANCNT.Text         = "";
            // Index 0 needs the list to hold at least one item, or the assignment throws.
            cboDanGb.SelectedIndex = 0;
            chkGong.Checked       = false;
            chkChange.Checked     = false;
            mskStYmd.Text         = "";
            mskEdYmd.Text         = "";
            mskdealStYmd.Text     = "";
            mskdealEdYmd.Text     = "";
            txtLastYmd.Text       = "";
            txtBoxBar.Text        = "";
            txtEaBar.Text         = "";
            txtMEMO.Text          = "";
            // Index 1 needs cboLabel to hold at least two items.
            if (cboLabel != null) cboLabel.SelectedIndex = 1;
            dgvSalePrice.Rows.Clear();
            dgvBuyPrice.Rows.Clear();
            // The flag is reset last, after both price grids are emptied, so it ends false
            // whatever the row removal triggered.
            _salePriceDirty = false;
        }

        // ── 엑셀 저장 ────────────────────────────────────────────────────────
        private void ExportToExcel()
        {
            // An empty grid gives a warning before any folder or dialog is created.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("조회된 데이터가 없습니다.", "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            string excelPath = Path.Combine(AppContext.BaseDirectory, "excel");
            // An "excel" folder next to the executable is created if needed and used as the
            // dialog's starting folder.
            if (!Directory.Exists(excelPath)) Directory.CreateDirectory(excelPath);

            // The suggested file name is stamped with the current time as yyyyMMdd_HHmmss, so
            // repeated exports do not collide.
            using var sfd = new SaveFileDialog
            {
                Filter           = "Excel 파일 (*.xlsx)|*.xlsx",
                FileName         = $"상품현황_{DateTime.Now:yyyyMMdd_HHmmss}.xlsx",
                InitialDirectory = excelPath,
                Title            = "엑셀 저장"
            };
            // Cancel returns before the cursor changes, so the finally block has nothing to
            // restore.
            if (sfd.ShowDialog() != DialogResult.OK) return;

            try
            {
                // The wait cursor is put back in finally, on success and on error alike.
                Cursor = Cursors.WaitCursor;
                using (var wb = new XLWorkbook())
                {
                    var ws = wb.Worksheets.Add("상품현황");
                    // The count of visible columns sets how wide the title merge spans.
                    int visCols = dgv.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible);

                    // Sheet layout: title in row 2, headers in row 4, data from row 5; rows 1 and
                    // 3 stay empty.
                    var title = ws.Cell(2, 1);
                    title.Value                    = "상품현황";
                    title.Style.Font.Bold          = true;
                    title.Style.Font.FontSize      = 16;
                    title.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                    // A single visible column needs no merge.
                    if (visCols > 1)
                        ws.Range(2, 1, 2, visCols).Merge();

                    // Header cells and data cells both walk OrderedVisibleIndexes, so column c of
                    // the sheet holds the same grid column in every row.
                    int c = 1;
                    // 헤더와 데이터를 같은 일반 칸 순서로 쓴다 — 표시 순서를 바꿔도 열이 틀어지지 않음
                    foreach (int di in GridReportHelper.OrderedVisibleIndexes(dgv))
                    {
                        if (!dgv.Columns[di].Visible) continue;
                        var hc = ws.Cell(4, c);
                        hc.Value = dgv.Columns[di].HeaderText;
                        hc.Style.Font.Bold                = true;
                        hc.Style.Fill.BackgroundColor     = XLColor.FromArgb(51, 68, 100);
                        hc.Style.Font.FontColor           = XLColor.White;
                        hc.Style.Alignment.Horizontal     = XLAlignmentHorizontalValues.Center;
                        c++;
                    }

                    // Grid row r goes to sheet row r + 5, so the first grid row lands in row 5.
                    for (int r = 0; r <= dgv.Rows.Count - 1; r++)
                    {
                        c = 1;
                        foreach (int di2 in GridReportHelper.OrderedVisibleIndexes(dgv))
                        {
                            if (!dgv.Columns[di2].Visible) continue;
                            var dc = ws.Cell(r + 5, c);
                            // Values are written as their ToString text, so numbers reach the
                            // sheet as text cells.
                            dc.Value = dgv.Rows[r].Cells[di2].Value?.ToString();
                            // Odd r is shaded, which tints sheet rows 6, 8, 10 and so on.
                            if (r % 2 == 1) dc.Style.Fill.BackgroundColor = XLColor.FromArgb(245, 247, 253);
                            c++;
                        }
                    }

                    int wsIdx = 1;
                    // Column width is grid pixels divided by 7.5, capped at 40; a 150 px column
                    // gives 20, and a 400 px column gives 53.3, cut to 40.
                    foreach (int wi in GridReportHelper.OrderedVisibleIndexes(dgv))
                        ws.Column(wsIdx++).Width = Math.Min(dgv.Columns[wi].Width / 7.5, 40);

                    wb.SaveAs(sfd.FileName);
                }
                // The notification only runs after SaveAs returns without throwing.
                GridReportHelper.NotifySavedAndMaybeOpen(sfd.FileName);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0020.ExportToExcel", ex);
                MessageBox.Show("엑셀 저장 오류: " + ex.Message, "엑셀", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        // ── 메뉴 권한 적용 ──────────────────────────────────────────────────
        private void ApplyMenuPermission()
        {
            // All seven buttons start hidden and disabled; each is shown only by a later
            // ShowPermBtn call.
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
                // Only the first use_key row for the permission employee and this form is read.
                string useKey = conn.QueryFirstOrDefault<string>(
                    "SELECT TOP 1 use_key FROM MENU021 WHERE EMPCD=@emp AND ProgID=@prog",
                    new { emp = AppGlobals.PermEmpCd, prog = "frmDN0020" });
                // A missing row or an empty key grants search, new, save and delete.
                if (string.IsNullOrEmpty(useKey))
                {
                    ShowPermBtn(btnSearch, true); ShowPermBtn(btnNew, true);
                    ShowPermBtn(btnSave, true); ShowPermBtn(btnDelete, true);
                    ShowPermBtn(btnPrint, false); ShowPermBtn(btnExcel, false); ShowPermBtn(btnPrintSetup, false);
                    return;
                }
                // Key positions 1 to 4 map to search, new, save and delete; "1011" shows search,
                // save and delete and hides new.
                ShowPermBtn(btnSearch, GetPermBit(useKey, 1));
                ShowPermBtn(btnNew,    GetPermBit(useKey, 2));
                ShowPermBtn(btnSave,   GetPermBit(useKey, 3));
                ShowPermBtn(btnDelete, GetPermBit(useKey, 4));
                // 인쇄·엑셀·인쇄설정 버튼은 표시하지 않는다
                ShowPermBtn(btnPrint, false); ShowPermBtn(btnExcel, false); ShowPermBtn(btnPrintSetup, false);
            }
            catch (Exception ex)
            {
                // A database error hides search, new, save and delete, after the error is logged.
                ShowPermBtn(btnSearch, false); ShowPermBtn(btnNew, false);
                ShowPermBtn(btnSave, false); ShowPermBtn(btnDelete, false);
                ShowPermBtn(btnPrint, false); ShowPermBtn(btnExcel, false); ShowPermBtn(btnPrintSetup, false);
                ErrorLogger.Log("frmDN0020.ApplyMenuPermission", ex);
            }
        }
        /// <summary>
        /// Visible and Enabled are always set together, so a hidden button cannot be triggered
        /// through the toolbar either.
        /// </summary>
        private static void HidePermBtn(System.Windows.Forms.ToolStripButton btn)
        { btn.Visible = false; btn.Enabled = false; }
        private static void ShowPermBtn(System.Windows.Forms.ToolStripButton btn, bool hasPerm)
        { btn.Visible = hasPerm; btn.Enabled = hasPerm; }
        private static bool GetPermBit(string useKey, int pos)
        {
            // A key shorter than the position denies it; "11" grants search and new but not save
            // or delete.
            if (useKey.Length < pos) return false;
            // Any character other than '0' grants the right, so "Y" or "2" count as granted.
            return useKey[pos - 1] != '0';
        }

        // ── 설정 저장/복원 ───────────────────────────────────────────────────
        private void SaveAllSettings()
        {
            try
            {
                // CreateSubKey opens REG_ROOT under the current user, creating it when absent.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                // Bounds are written only in the normal state, so a maximized or minimized window
                // keeps the last normal position and size.
                if (WindowState == FormWindowState.Normal)
                {
                    key.SetValue("FORM_LEFT", Left);   key.SetValue("FORM_TOP", Top);
                    key.SetValue("FORM_WIDTH", Width);  key.SetValue("FORM_HEIGHT", Height);
                }
                key.SetValue("FORM_STATE", (int)WindowState);
                // Widths are stored by column index as COL_W_0, COL_W_1 and so on, hidden columns
                // included.
                for (int i = 0; i <= dgv.Columns.Count - 1; i++)
                    key.SetValue("COL_W_" + i, dgv.Columns[i].Width);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020.SaveAllSettings", ex); }
        }

        private void RestoreSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                // With no saved key the form keeps its designer layout, and this early return also
                // skips ApplyMainGridColumnView.
                if (key is null) return;
                // The current bounds serve as defaults, so a missing value leaves that edge
                // unchanged.
                int l = Conversions.ToInteger(key.GetValue("FORM_LEFT",   Left));
                int t = Conversions.ToInteger(key.GetValue("FORM_TOP",    Top));
                int w = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  Width));
                int h = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", Height));
                // Saved sizes are raised to at least 900 by 600; a stored width of 700 becomes
                // 900.
                if (w < 900) w = 900;
                if (h < 600) h = 600;
                SetBounds(l, t, w, h);
                // Only Maximized is restored; a stored minimized state opens as normal.
                if (Conversions.ToInteger(key.GetValue("FORM_STATE", 0)) == (int)FormWindowState.Maximized)
                    WindowState = FormWindowState.Maximized;
                for (int i = 0; i <= dgv.Columns.Count - 1; i++)
                {
                    int cw = Conversions.ToInteger(key.GetValue("COL_W_" + i, dgv.Columns[i].Width));
                    // Widths of 10 or less are ignored and the designer width is kept.
                    if (cw > 10) dgv.Columns[i].Width = cw;
                }
                ApplyMainGridColumnView();   // 저장된 폭 반영 후
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020.RestoreSettings", ex); }
        }

        // ── 폰트 적용 ────────────────────────────────────────────────────────
        public void ApplyFont()
        {
            string fn   = AppFontManager.FontName;
            float  fs4  = AppFontManager.FontSize;
            // Bold in the settings applies to body text; toolbar items and grid headers are bold
            // either way.
            FontStyle fstyle = AppFontManager.FontBold ? FontStyle.Bold : FontStyle.Regular;
            // 툴바 버튼 폰트
            foreach (ToolStripItem item in tsMain.Items) item.Font = new Font(fn, fs4, FontStyle.Bold);
            // 조회 바 컨트롤 폰트 — 크기·굵기만 바꾼다 (위치·폭은 그대로).
            // Font 대입이 Layout 자동 재배치를 일으켜 라벨이 겹칠 수 있어 원위치 보존.
            var sFont = new Font(fn, fs4, fstyle);
            foreach (Control c in new Control[] { lblSrch, lblSort1, lblStopS, lblCustS,
                                                  txtSearchNm, cboSNm1, cboSCD1, cboStopGb, cboCustCd })
            {
                // Bounds are read before the font change so they can be put back afterwards.
                int l = c.Left, t2 = c.Top, w = c.Width, h = c.Height;
                c.Font = sFont;
                if (c.Left != l)   c.Left   = l;
                if (c.Top  != t2)  c.Top    = t2;
                if (c.Width != w)  c.Width  = w;
                if (c.Height != h) c.Height = h;
            }
            dgv.ColumnHeadersDefaultCellStyle.Font = new Font(fn, fs4, FontStyle.Bold);
            dgv.DefaultCellStyle.Font              = new Font(fn, fs4, fstyle);
            dgv.AlternatingRowsDefaultCellStyle.Font = new Font(fn, fs4, fstyle);
            dgv.Font = new Font(fn, fs4, fstyle);
            // New rows use a template height of 30, while existing rows are set to 24.
            dgv.RowTemplate.Height = 30;
            foreach (DataGridViewRow r in dgv.Rows) r.Height = 24;
            // 단가 그리드
            foreach (var g in new DataGridView[] { dgvSalePrice, dgvBuyPrice })
            {
                // The sale and buy price grids get the same font and row heights as the main grid.
                g.Font = new Font(fn, fs4, fstyle);
                g.ColumnHeadersDefaultCellStyle.Font = new Font(fn, fs4, FontStyle.Bold);
                g.DefaultCellStyle.Font = new Font(fn, fs4, fstyle);
                g.RowTemplate.Height = 30;
                foreach (DataGridViewRow r in g.Rows) r.Height = 24;
            }
            // 판매 단가 그리드의 수량 규칙도 폰트 변경과 함께 다시 적용
            if (GridGroupHeader.IsAttached(dgvSalePrice)) ApplySalePriceQtyRule();
        }

        private void ShowPrinterSetup()
        {
            try
            {
                using var pd = new PrintDialog();
                // The dialog result is ignored; the printer chosen is not stored by this method.
                pd.ShowDialog();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020.ShowPrinterSetup", ex); }
        }

        // ── 인쇄 ─────────────────────────────────────────────────
        private void ProPrint() { }
        // ── Rate 이벤트 핸들러 등록 ──────────────────────────────────────────
        private void WireRateEvents()
        {
            // Each array holds eight boxes, index 0 to 7 for suffixes a to h; index 0 is the base
            // price the other steps are compared against.
            _rBoxArr  = new TextBox[] { txtBOXGAa, txtBOXGAb, txtBOXGAc, txtBOXGAd, txtBOXGAe, txtBOXGAf, txtBOXGAg, txtBOXGAh };
            _rByulArr = new TextBox[] { txtBYula,  txtBYulb,  txtBYulc,  txtBYuld,  txtBYule,  txtBYulf,  txtBYulg,  txtBYulh  };
            _rEaArr   = new TextBox[] { txtEAGAa,  txtEAGAb,  txtEAGAc,  txtEAGAd,  txtEAGAe,  txtEAGAf,  txtEAGAg,  txtEAGAh  };
            _rYulArr  = new TextBox[] { txtYula,   txtYulb,   txtYulc,   txtYuld,   txtYule,   txtYulf,   txtYulg,   txtYulh   };
            // Index 0 is null because the base step has no difference of its own.
            _rPerArr  = new TextBox[] { null,      TxtPerb,   TxtPerc,   TxtPerd,   TxtPere,   TxtPerf,   TxtPerg,   TxtPerh   };

            // Only the box and EA price boxes trigger a recalculation, on leaving the box.
            foreach (var tb in _rBoxArr) tb.LostFocus += Rate_LostFocus;
            foreach (var tb in _rEaArr)  tb.LostFocus += Rate_LostFocus;
        }

        /// <summary>
        /// Leaving any price box recomputes all seven steps, not just the one edited.
        /// </summary>
        private void Rate_LostFocus(object sender, EventArgs e) => RecalcRatesOnLoad();

        /// <summary>단가 단계별 변동률·차액 재계산</summary>
        private void RecalcRatesOnLoad()
        {
            // Before WireRateEvents has built the arrays there is nothing to compute.
            if (_rBoxArr == null) return;
            try
            {
                // Both base prices come from the "a" boxes; unparsable text counts as 0.
                decimal b0 = NumD(txtBOXGAa.Text), e0 = NumD(txtEAGAa.Text);
                for (int i = 1; i <= 7; i++)                   // a(index0) = 기준
                {
                    decimal b = NumD(_rBoxArr[i].Text);
                    // A zero or empty step price clears that step's rate and difference instead of
                    // showing a change from the base.
                    if (b == 0) { _rByulArr[i].Text = ""; if (_bperArr != null && _bperArr[i] != null) _bperArr[i].Text = ""; }
                    else
                    {
                        // Rate is (b − b0) / b0 × 100 to two decimals; b0 = 10,000 and b = 11,500
                        // give 15.00. A zero base leaves the rate empty.
                        _rByulArr[i].Text = b0 != 0 ? FmtV((b - b0) / b0 * 100m, "###,##0.00") : "";
                        // The difference is rounded to a whole number; 11,500 − 10,000 shows
                        // 1,500. Decimal rounding is to even, so 2.5 becomes 2.
                        if (_bperArr != null && _bperArr[i] != null) _bperArr[i].Text = FmtV(Math.Round(b - b0, 0), "###,###,##0");
                    }
                    decimal e = NumD(_rEaArr[i].Text);
                    if (e == 0) { _rYulArr[i].Text = ""; _rPerArr[i].Text = ""; }
                    else
                    {
                        // The EA prices get the same rate and difference as the box prices, into
                        // the EA rate and difference boxes.
                        _rYulArr[i].Text = e0 != 0 ? FmtV((e - e0) / e0 * 100m, "###,##0.00") : "";
                        _rPerArr[i].Text = FmtV(Math.Round(e - e0, 0), "###,###,##0");
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020.RecalcRatesOnLoad", ex); }
        }

        private static decimal NumD(string s)
        {
            if (string.IsNullOrEmpty(s)) return 0;
            // Commas are stripped, so "1,500" reads as 1500; anything unparsable becomes 0 rather
            // than an error.
            return decimal.TryParse(s.Replace(",", "").Trim(), out var d) ? d : 0;
        }
        /// <summary>
        /// The mask goes through the VisualBasic Strings.Format, so "###,##0.00" shows 15 as 15.00
        /// with thousands separators.
        /// </summary>
        private static string FmtV(decimal v, string mask) => Strings.Format(v, mask);

        // ════════════════════════════════════════════════════════
        //  공통 헬퍼
        // ════════════════════════════════════════════════════════
        private static Label AddLbl(Control parent, string text, int x, int y, int w)
        {
            // Labels have a fixed height of 24 and a fixed bold font and colours.
            var lbl = new Label
            {
                Text      = text,
                Location  = new Point(x, y),
                Size      = new Size(w, 24),
                TextAlign = ContentAlignment.MiddleCenter,
                Font      = new Font("굴림", 10F, FontStyle.Bold),
                BackColor = Color.FromArgb(214, 219, 227),
                ForeColor = Color.FromArgb(50, 60, 80),
                BorderStyle = BorderStyle.FixedSingle
            };
            parent.Controls.Add(lbl);
            // The label is added to parent before being returned, so the caller need only position
            // or adjust it.
            return lbl;
        }

        private static void SyncComboIndex(ComboBox source, ComboBox target)
        {
            // The index is copied only when it is valid in target; source index 3 with a two-item
            // target leaves target unchanged, as does -1.
            if (source.SelectedIndex >= 0 && source.SelectedIndex < target.Items.Count)
                target.SelectedIndex = source.SelectedIndex;
        }

        private static Bitmap DrawIcon_Search()
        {
            // A new 16 by 16 bitmap starts transparent, so only the white strokes show; the caller
            // owns the returned bitmap.
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            using (var p = new Pen(Color.White, 1.5f))
            { g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
              // An 8 px circle from (2,2) plus a handle from (9,9) to (13,13) draw a magnifier.
              g.DrawEllipse(p, 2, 2, 8, 8); g.DrawLine(p, 9, 9, 13, 13); }
            return bmp;
        }

        private static Bitmap DrawIcon_New()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            using (var p = new Pen(Color.White, 2f))
            { g.DrawLine(p, 8, 3, 8, 13); g.DrawLine(p, 3, 8, 13, 8); }
            return bmp;
        }

        private static Bitmap DrawIcon_Save()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            using (var p = new SolidBrush(Color.White))
            { g.FillRectangle(p, 2, 2, 12, 12);
              g.FillRectangle(Brushes.DarkBlue, 5, 2, 6, 5);
              g.FillRectangle(Brushes.DarkBlue, 4, 9, 8, 4); }
            return bmp;
        }

        private static Bitmap DrawIcon_Delete()
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            using (var p = new Pen(Color.Tomato, 2f))
            { g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
              // Two diagonal tomato lines draw an X, smoothed by antialiasing.
              g.DrawLine(p, 3, 3, 13, 13); g.DrawLine(p, 13, 3, 3, 13); }
            return bmp;
        }
    }
}
