/*
 * Shows a twelve-month purchase summary per supplier and writes the form's position and size to
 * the registry. Year, month, supplier and the amount/quantity check box feed ProSearch, which gets
 * rows from the local PurchaseService when the API client is not logged in and from the API
 * otherwise. It pivots those rows into one grid row per supplier plus a final total row. BuildCond
 * turns the same inputs into the caption that print and Excel export use. Window bounds are
 * restored on Load and saved on resize and close, but resize saves only begin after the form is
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;


namespace SylaFen {
    /// <summary>
    /// 년간매입현황 — 조회년월 기준 직전 12개월(당월 포함), 매입처(선택·상호검색),
    /// [금액집계/수량집계] 체크로 매입처별 12개월 매입현황과 합계행을 보여줍니다. 인쇄·엑셀 출력 지원.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmBUY018 : System.Windows.Forms.Form {

        /// <summary>
        /// Key under HKEY_CURRENT_USER that holds the four window-bound values read by
        /// RestoreSettings and written by SaveSettings.
        /// </summary>
        const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmBUY018";

        // 컨트롤은 InitializeComponent_Impl()에서 생성.

        private bool _formShown;

        // 매입처별 월별 집계
        private class Cust {
            /// <summary>
            /// Supplier name, taken from the first fetched row with that code.
            /// </summary>
            public string nm;
            /// <summary>
            /// Running total of every row for the supplier, including any row whose month has no
            /// column in the window.
            /// </summary>
            public decimal tot;
            /// <summary>
            /// One slot per window month, indexed through the col map in ProSearch, so slot 0 is
            /// the oldest month.
            /// </summary>
            public decimal[] q = new decimal[12];
        }

        // ─────────────────────────────────────────────────────────
        //  Form 라이프사이클
        // ─────────────────────────────────────────────────────────
        void Form_Load(object sender, EventArgs e) {
            // Runs before the date defaults are set, so the saved bounds apply before the form is
            // shown.
            RestoreSettings();
            var now = DateTime.Now;
            // Defaults to the current month, which becomes the last of the twelve months searched.
            txtYY.Text = now.ToString("yyyy");   // 기본 = 당월 → 조회 시 직전 12개월
            txtMM.Text = now.ToString("MM");
        }

        void Form_Shown(object sender, EventArgs e) {
            // Until this flag is set, Form_Resize does not save, so layout changes during
            // construction and the SetBounds in RestoreSettings do not overwrite the stored size.
            _formShown = true;
            txtYY.Focus();
        }

        void Form_FormClosed(object sender, FormClosedEventArgs e) {
            // Minimized bounds are not the real window size, so saving is skipped then and the
            // last saved values are kept.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMBUY018");
        }

        void Form_Resize(object sender, EventArgs e) {
            // Saves on every resize once the form is shown, apart from minimizing.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        // ─────────────────────────────────────────────────────────
        //  단축키
        // ─────────────────────────────────────────────────────────
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
            // F6, F9, F10, F12 and Esc do the same work as the five toolbar buttons; returning
            // true consumes the key so the focused control never sees it.
            switch (keyData) {
                case Keys.F6:  ProSearch();  return true;
                case Keys.F9:  GridReportHelper.PrintGrid(this, dgv, "년간매입현황", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "년간매입현황", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ─────────────────────────────────────────────────────────
        //  이벤트
        // ─────────────────────────────────────────────────────────
        void btnCal_Click(object sender, EventArgs e) {
            // 년월 선택 팝업 — 선택한 년월을 조회년월로 설정
            SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        }

        /// <summary>
        /// The label tells which measure the next search will total: checked means quantity,
        /// unchecked means amount.
        /// </summary>
        void chkQty_CheckedChanged(object sender, EventArgs e) {
            chkQty.Text = chkQty.Checked ? "수량집계" : "금액집계";
        }

        void txtYY_KeyDown(object sender, KeyEventArgs e) {
            // SuppressKeyPress stops the Enter key from also reaching the text box; focus then
            // moves on to the month field.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
        }

        void txtMM_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtCust.Focus(); txtCust.SelectAll(); return; }
            // F3 moves focus back one field, as it does in txtCust_KeyDown.
            if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
        }

        // 매입처 — 한글 상호검색(CustSearchHelper)
        void txtCust_KeyDown(object sender, KeyEventArgs e) {
            // Enter runs the supplier lookup rather than moving focus.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); return; }
            if (e.KeyCode == Keys.F3) { txtMM.Focus(); txtMM.SelectAll(); }
        }
        void txtCust_Leave(object sender, EventArgs e) {
            // Clearing or retyping the name also clears the code, so the next search is not
            // filtered by a stale supplier.
            if (txtCust.Text.Trim().Length == 0 || txtCust.Modified) txtCode.Text = "";
        }
        /// <summary>포커스 받는 입력칸 전체선택 — 처음 포커스 시 모두 선택</summary>
        void txt_Enter(object sender, EventArgs e) {
            // SelectAll is queued with BeginInvoke so it runs after the Enter event has finished.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        void DoCustSearch() {
            string nm = txtCust.Text.Trim();
            // An empty name clears the code too, so the search covers all suppliers.
            if (nm.Length == 0) { txtCode.Text = ""; txtCust.Text = ""; txtCust.Focus(); return; }   // 미선택은 허용 → 전체 집계
            try {
                var r = CustSearchHelper.Search(nm, "매입처", "", this);
                // No match selected: the code is cleared but the typed text stays selected so it
                // can be edited.
                if (r == null) { txtCode.Text = ""; txtCust.Focus(); txtCust.SelectAll(); return; }
                txtCode.Text = r.CustCd;
                txtCust.Text = r.Sangho;
                // Resetting Modified keeps txtCust_Leave and ProSearch from clearing the code that
                // was just chosen.
                txtCust.Modified = false;
            } catch (Exception ex) { ErrorLogger.Log("frmBUY018.DoCustSearch", ex); }
        }

        // ─────────────────────────────────────────────────────────
        //  조회 — 직전 12개월(연속) 매입을 매입처별·월별로 집계.
        // ─────────────────────────────────────────────────────────
        void ProSearch() {
            // 년월: 당월 포함 연속 12개월 = 직전년·월 다음달부터 12개월
            int yy = (int)Math.Round(Conversion.Val(txtYY.Text.Trim()));
            // Conversion.Val reads leading digits and yields 0 for non-numeric text, which then
            // fails the range check below.
            int mm = (int)Math.Round(Conversion.Val(txtMM.Text.Trim()));
            if (yy < 1900 || mm < 1 || mm > 12) {
                MessageBox.Show("년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus(); return;
            }
            // The window ends at the entered month: for 2024-03, prevY/prevM become 2023-04; for
            // 2024-12 they become 2024-01, so the window is that calendar year.
            int prevY = yy, prevM = mm;
            if (prevM == 12) prevM = 1; else { prevY -= 1; prevM += 1; }       // prevY/prevM = 직전년월+1
            var months = new List<string>(12);
            int wy = prevY, wm = prevM;
            for (int i = 0; i < 12; i++) {
                // Builds yyyyMM keys, rolling 12 over to 1 and adding a year, e.g. 202304 through
                // 202403.
                months.Add($"{wy:0000}{wm:00}");
                if (++wm > 12) { wm = 1; wy++; }
            }
            // Maps each month key to its grid slot, so row months are matched by string.
            var col = new Dictionary<string, int>();
            for (int i = 0; i < 12; i++) col[months[i]] = i;

            bool qty = chkQty.Checked;                                          // true=수량, false=금액
            // Quantities show up to three decimals; amounts show whole numbers.
            string fmt = qty ? "#,##0.###" : "#,##0";
            // A name typed after the last lookup no longer matches the code, so the search falls
            // back to all suppliers.
            if (txtCust.Modified) txtCode.Text = "";
            string custCd = txtCode.Text.Trim();

            try {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                // Grid columns 2 to 13 are the month columns; their headers become yyyy-MM for
                // this window.
                for (int i = 0; i < 12; i++)
                    dgv.Columns[2 + i].HeaderText = months[i].Substring(0, 4) + "-" + months[i].Substring(4);

                // 12개월치를 한 번에 조회 → 매입처별 월 피벗
                var query = new SylaFen.Core.Models.LedgerQuery
                        { Saup = AppGlobals.SaupCd, StartYmd = months[0], EndYmd = months[11],
                          QtyMode = qty, CustCd = custCd.Length > 0 ? custCd : null };
                IReadOnlyList<SylaFen.Core.Models.AnnualPurchaseRow> rows;
                // Without an API login the data comes from the local database; with one, the API
                // call is awaited synchronously on the UI thread.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                    rows = new SylaFen.Core.Services.PurchaseService(
                        new SylaFen.Core.Data.PurchaseRepository(WinFormsDbConnectionProvider.Instance)).GetAnnual(query);
                else
                    rows = QuatafenApiClient.Instance.GetAnnualAsync(query).GetAwaiter().GetResult();
                // The grid is already cleared at this point, so an empty result leaves it empty;
                // finally still restores layout and cursor.
                if (rows.Count == 0) {
                    MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    lblStatus.Text = "  조회 데이타가 없습니다.";
                    return;
                }

                var byCust = new Dictionary<string, Cust>();
                foreach (var d in rows) {
                    // A null or blank code groups into one supplier entry under the empty key.
                    string c = (d.cust ?? "").Trim();
                    if (!byCust.TryGetValue(c, out var cu)) { cu = new Cust { nm = d.nm ?? "" }; byCust[c] = cu; }
                    decimal v = d.qty ?? 0m;
                    // A row whose month is outside the window adds to the supplier total but to no
                    // month cell.
                    if (col.TryGetValue((d.ym ?? "").Trim(), out var ci)) cu.q[ci] += v;
                    cu.tot += v;
                }

                // 매입처별 1행씩, 마지막 합계행
                var colTot = new decimal[12]; decimal grand = 0;
                // Rows sort by supplier name, with the code breaking ties between equal names.
                foreach (var kv in byCust.OrderBy(x => x.Value.nm).ThenBy(x => x.Key)) {
                    var cu = kv.Value;
                    // Fifteen cells: code, name, twelve months and total, matching the grid's
                    // column order.
                    var line = new object[15];
                    line[0] = kv.Key; line[1] = cu.nm;
                    for (int i = 0; i < 12; i++) { line[2 + i] = cu.q[i].ToString(fmt); colTot[i] += cu.q[i]; }
                    // The grand total adds up supplier totals, not the month column totals.
                    line[14] = cu.tot.ToString(fmt); grand += cu.tot;
                    dgv.Rows.Add(line);
                }
                var tot = new object[15];
                tot[0] = ""; tot[1] = "합계";
                for (int i = 0; i < 12; i++) tot[2 + i] = colTot[i].ToString(fmt);
                tot[14] = grand.ToString(fmt);
                // Rows.Add returns the new row's index, which is used here to style the total row.
                var last = dgv.Rows[dgv.Rows.Add(tot)];
                last.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(232, 236, 246);
                last.DefaultCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);

                lblStatus.Text = $"  조회 완료 — {months[0]} ~ {months[11]}" +
                    $"   {(qty ? "수량" : "금액")}집계   매입처 {byCust.Count:#,##0}건   총합 {grand.ToString(fmt)}";
            } catch (Exception ex) {
                ErrorLogger.Log("frmBUY018.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            } finally {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Builds the caption for print and Excel; the supplier is named only when a code is set,
        /// so typed but unresolved text is left out.
        /// </summary>
        string BuildCond() {
            string c = $"조회월 : {txtYY.Text}-{txtMM.Text} (직전 12개월)   집계 : {(chkQty.Checked ? "수량" : "금액")}";
            if (txtCode.Text.Trim().Length > 0) c += $"   매입처 : {txtCust.Text.Trim()}";
            return c;
        }

        // ─────────────────────────────────────────────────────────
        //  툴바
        // ─────────────────────────────────────────────────────────
        void btnSearch_Click(object sender, EventArgs e)    => ProSearch();
        /// <summary>
        /// Prints whatever the grid holds; it does not run a new search.
        /// </summary>
        void btnPrint_Click(object sender, EventArgs e)     => GridReportHelper.PrintGrid(this, dgv, "년간매입현황", BuildCond());
        void btnExcel_Click(object sender, EventArgs e)     => GridReportHelper.ExcelExport(this, dgv, "년간매입현황", BuildCond());
        void btnPrintSetup_Click(object sender, EventArgs e)=> AppGlobals.ShowPrinterSetupDialog(this);
        void btnClose_Click(object sender, EventArgs e)     => Close();

        // ─────────────────────────────────────────────────────────
        //  레지스트리 설정 (창 크기·위치 저장/복원) — HKCU\SOFTWARE\QUATAFEN\SETTINGS\frmBUY018
        // ─────────────────────────────────────────────────────────
        void SaveSettings() {
            // Exceptions are ignored so a registry failure never blocks resizing or closing.
            try {
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT",   Left,   RegistryValueKind.DWord);
                key.SetValue("FORM_TOP",    Top,    RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH",  Width,  RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            } catch { }
        }

        void RestoreSettings() {
            try {
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // A missing value falls back to a default: 30, 30, 1300 and 760.
                int left   = Conversions.ToInteger(key.GetValue("FORM_LEFT",   30)  ?? 30);
                int top    = Conversions.ToInteger(key.GetValue("FORM_TOP",    30)  ?? 30);
                int width  = Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1300) ?? 1300);
                int height = Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760)  ?? 760);
                // Width and height are raised to at least MinimumSize (1100 by 620); position is
                // used as stored.
                SetBounds(left, top, Math.Max(width, MinimumSize.Width), Math.Max(height, MinimumSize.Height));
            } catch { }
        }
    }
}
