/*
 * Runs a search screen for fishery distribution-history reports: it builds a date range and
 * optional customer and product codes from the search panel, fetches matching rows from a local
 * database when the API client is not logged in or from the API otherwise, and lists them in a
 * grid with a check box per row. A one-row summary grid shows the total quantity of all rows and
 * the quantity of checked rows. The list `_qtyValues` holds each row's quantity at the same index
 * as its grid row, so sums are computed without parsing formatted cells. Controls are created
 * through private properties whose setters attach the event handlers. Print and Excel hand both
 * grids to a report helper. The form's bounds are saved to and restored from the current user's
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    /// <summary>
    /// frmCARSALE030 — 수산물유통이력신고 (수산물이력번호 전송 정보 일괄 신고)
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmCARSALE030 : Form
    {
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER. SaveSettings writes the form's left, top, width
        /// and height here as DWORD values, and RestoreSettings reads them back.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARSALE030";

        // Shown 발생 전에는 Size 가 이상치로 남아 저장되는 문제가 있어 flag 로 차단.
        private bool _formShown;

        // ── 디자이너 컨트롤 ──────────────────────────────────────
        private global::System.ComponentModel.IContainer components;
        /// <summary>
        /// Backing fields for the controls. The rest of the class uses the same-named properties
        /// near the end of the file, whose setters move event handlers from the old control to the
        /// new one, so a control only gets its events when it is assigned through its property.
        /// </summary>
        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;

        // 검색 패널
        private Panel pnlSearch;
        private TextBox _txtStYY;
        private TextBox _txtStMM;
        private TextBox _txtStDD;
        private TextBox _txtEdYY;
        private TextBox _txtEdMM;
        private TextBox _txtEdDD;
        private Button _btnStPick;
        private Button _btnEdPick;
        private TextBox _txtJpNm;
        private TextBox _txtJpCd;
        private Button _btnPickJp;
        private TextBox _txtCustNm;
        private TextBox _txtCustCd;
        private Button _btnPickCust;
        private Button _btnSelectAll;
        private Button _btnDeselectAll;

        // 그리드
        private DataGridView _dgv;
        /// <summary>
        /// One-row summary grid shown inside the search panel: column 0 holds the total quantity of
        /// all rows and column 1 the quantity of the checked rows.
        /// </summary>
        private DataGridView _dgvHap;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        // _qtyValues: row별 수량값 (double 대신 decimal)
        private System.Collections.Generic.List<decimal> _qtyValues =
            new System.Collections.Generic.List<decimal>();

        // ═════════════════════════════════════════════════════════
        // Constructor
        // ═════════════════════════════════════════════════════════
        public frmCARSALE030()
        {
            // InitializeComponent has an empty body, so InitializeComponent_Impl builds every
            // control; because it assigns them through the properties, all control events are
            // wired before the form-level handlers below are attached.
            InitializeComponent();
            InitializeComponent_Impl();

            // Load restores bounds and dates, Shown sets _formShown, and only after that does
            // Resize start writing bounds to the registry.
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        // ═════════════════════════════════════════════════════════
        // Form 라이프사이클
        // ═════════════════════════════════════════════════════════
        private void Form_Load(object sender, System.EventArgs e)
        {
            // Bounds are restored before the form is first shown, so it opens at the saved place.
            // The dates are not persisted and are reset to today on every open.
            RestoreSettings();
            InitDate();
        }

        private void Form_Shown(object sender, System.EventArgs e)
        {
            // Resize events raised while the form is being built, or by SetBounds in
            // RestoreSettings, come before this flag is set and are ignored.
            _formShown = true;
            AppFontManager.Apply(this);
            // Input starts in the customer name box.
            txtCustNm.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Skipped when minimized, so the minimized window's position and size do not replace
            // the last normal bounds. The MDI tab removal below runs in either case.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMCARSALE030");
        }

        private void Form_Resize(object sender, System.EventArgs e)
        {
            // Runs on every resize after Shown, including maximize and restore, and each call
            // rewrites all four registry values.
            if (_formShown && WindowState != FormWindowState.Minimized)
                SaveSettings();
        }

        // ═════════════════════════════════════════════════════════
        // 단축키
        // ═════════════════════════════════════════════════════════
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The listed keys are handled here before the focused control sees them, and returning
            // true stops further processing. Any other key goes to the base implementation.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                // F9 and F10 pass the same grids, title, period string and filter string as the
                // toolbar's print and Excel buttons.
                case Keys.F9: GridReportHelper.PrintSale030Report(this, dgv, dgvHap, "수산물유통이력신고",
                                  BuildPeriodStr(), BuildOptStr()); return true;
                case Keys.F10: GridReportHelper.ExcelExportSale030(this, dgv, dgvHap, "수산물유통이력신고",
                                   BuildPeriodStr(), BuildOptStr()); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDate()
        {
            // Both the start and end triplets get today's parts as separate strings, so on
            // 2024-03-05 both become "2024", "03", "05" and the default search covers a single
            // day.
            System.DateTime now = System.DateTime.Now;
            txtStYY.Text = now.ToString("yyyy");
            txtStMM.Text = now.ToString("MM");
            txtStDD.Text = now.ToString("dd");
            txtEdYY.Text = now.ToString("yyyy");
            txtEdMM.Text = now.ToString("MM");
            txtEdDD.Text = now.ToString("dd");
        }

        // ═════════════════════════════════════════════════════════
        // 매출처 Enter 이벤트
        // ═════════════════════════════════════════════════════════
        private void txtCustNm_KeyDown(object s, KeyEventArgs e)
        {
            // Enter and F1 both run the customer lookup. SuppressKeyPress keeps the key from
            // reaching the text box itself.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
            if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
        }

        private void txtCustNm_TextChanged(object s, System.EventArgs e)
        {
            // Any change of the name also clears the resolved code, so the search does not filter on a
            // customer that is no longer shown.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object s, System.EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            // The typed name is the lookup keyword. If it is blank after trimming, no lookup runs
            // and focus goes back to the box.
            string keyword = (txtCustNm.Text ?? "").Trim();
            if (keyword.Length == 0) { txtCustNm.Focus(); return; }

            try
            {
                // The helper returns a single customer with Name and Code, or null when nothing
                // matches.
                var r = CarCustSearchHelper.SearchSales(keyword, true);
                if (r == null)
                {
                    MessageBox.Show("등록된 매출처가 아닙니다.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // The code is cleared so the next search does not filter on a previously
                    // resolved customer, and the text is selected so it can be typed over.
                    txtCustCd.Text = "";
                    txtCustNm.SelectAll();
                    return;
                }
                // Setting Text raises txtCustNm_TextChanged, which empties the code box. The code
                // therefore has to be written after the name; if these two lines were swapped, the
                // code would be lost.
                txtCustNm.Text = r.Name;
                txtCustCd.Text = r.Code;
            }
            catch (System.Exception ex)
            {
                // Failures are only logged. The user sees no message and both boxes keep their
                // contents.
                ErrorLogger.Log("frmCARSALE030.DoCustSearch", ex);
            }
        }

        // ═════════════════════════════════════════════════════════
        // 상품 Enter 이벤트
        // ═════════════════════════════════════════════════════════
        private void txtJpNm_KeyDown(object s, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJepumSearch(); }
            if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(); }
        }

        private void txtJpNm_TextChanged(object s, System.EventArgs e)
        {
            // Same rule as for the customer: any change of the product name drops the product code filter.
            txtJpCd.Text = "";
        }

        private void btnPickJp_Click(object s, System.EventArgs e) => DoJepumSearch();

        private void DoJepumSearch()
        {
            // Same keyword rule as the customer lookup: a blank product name does no search and
            // only refocuses the box.
            string keyword = (txtJpNm.Text ?? "").Trim();
            if (keyword.Length == 0) { txtJpNm.Focus(); return; }

            try
            {
                var r = JepumSearchHelper.SearchAll(keyword, this);
                if (r == null) return;   // 0건 or 취소 → 포커스 유지
                // Name before code for the same reason as in DoCustSearch, since
                // txtJpNm_TextChanged clears txtJpCd.
                txtJpNm.Text = r.JpNm;
                txtJpCd.Text = r.JpCd;
            }
            catch (System.Exception ex)
            {
                ErrorLogger.Log("frmCARSALE030.DoJepumSearch", ex);
            }
        }

        // ═════════════════════════════════════════════════════════
        // ProSearch — 수산물유통이력신고
        // ═════════════════════════════════════════════════════════
        private void ProSearch()
        {
            // Concatenates year, month and day, month and day padded to two digits, and left-pads
            // to 8 characters. 2024+3+5 gives "20240305". A short year such as "24"+"3"+"5" gives
            // "00240305", so the year is expected to be full width.
            string strStart = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // The end date is built the same way. Both dates go into the query as 8-character
            // strings.
            string strEndDt = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // A blank code becomes null in the query, which leaves that filter off. A name typed
            // but never resolved to a code therefore does not filter the search.
            string custCd = (txtCustCd.Text ?? "").Trim();
            string jepumCd = (txtJpCd.Text ?? "").Trim();
            string saup = AppGlobals.CarSaupCD;
            _ = saup;

            var query = new LedgerQuery
            {
                Saup = AppGlobals.CarSaupCD,
                StartYmd = strStart,
                EndYmd = strEndDt,
                CustCd = custCd.Length > 0 ? custCd : null,
                JpCd = jepumCd.Length > 0 ? jepumCd : null
            };

            try
            {
                // Both grids and the quantity list are cleared together before the fetch, so a
                // search that returns nothing leaves the grids empty rather than showing the
                // previous result.
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                dgvHap.SuspendLayout();
                dgvHap.Rows.Clear();
                _qtyValues.Clear();

                IReadOnlyList<Sale030Row> rows;
                // The data source depends on login state. Logged out, a repository and service
                // read the local database directly. Logged in, the async API call is blocked on
                // with GetAwaiter().GetResult(), which holds the UI thread until it returns and
                // rethrows any failure unwrapped into the catch below.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                {
                    // Offline: 로컬 DB 직접 조회
                    var repo = new CarSalesRepository(WinFormsDbConnectionProvider.Instance);
                    var svc = new CarSalesService(repo);
                    rows = svc.GetDistributionHistory2(query);
                }
                else
                {
                    rows = QuatafenApiClient.Instance.GetCarDistributionHistory2Async(query)
                        .GetAwaiter().GetResult();
                }

                // The early return still runs the finally block, so layout resumes and the cursor
                // resets. The summary grid is left without a row, which RecalcSelectedSum checks
                // for.
                if (rows.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                decimal totalQty = 0;
                foreach (var r in rows)
                {
                    // A null quantity counts as 0. The value is appended to _qtyValues in the same
                    // step as its grid row, keeping index i of the list paired with row i of the
                    // grid.
                    decimal qty = r.totqty_120 ?? 0;
                    _qtyValues.Add(qty);

                    // Values follow the column order built in InitializeComponent_Impl: the check
                    // box, then 14 text columns. Every row starts checked, so the selected sum
                    // equals the total right after a search. Hyphens are removed from the business
                    // number, postcode and both phone numbers, e.g. "123-45-67890" becomes
                    // "1234567890". Birth date, vehicle number, reason and SMS are filled with
                    // empty strings.
                    dgv.Rows.Add(
                        true,                                           // 선택
                        (r.custtype ?? "").Trim(),                      // 양수자유형
                        (r.custupte ?? "").Trim(),                      // 업태유형
                        ReplaceAll((r.taxno ?? "").Trim(), "-", ""),    // 사업자번호
                        "",                                             // 생년월일
                        "",                                             // 차량등록번호
                        (r.sangho ?? "").Trim(),                        // 상호
                        ReplaceAll((r.zip1 ?? "").Trim(), "-", ""),     // 우편번호
                        (r.addr ?? "").Trim(),                          // 주소
                        ReplaceAll((r.telno1 ?? "").Trim(), "-", ""),   // 전화번호
                        ReplaceAll((r.telno2 ?? "").Trim(), "-", ""),   // 휴대번호
                        (r.ymd ?? "").Trim(),                           // 거래일자
                        FmtQty(qty),                            // 수량
                        "",                                             // 사유
                        ""                                              // SMS
                    );

                    totalQty += qty;
                }

                // 합계 행
                dgvHap.Rows.Add(FmtQty(totalQty), FmtQty(totalQty));
                // The summary row above was added with the total in both cells, which matches the
                // all-checked start. It is then given a pale fill and a bold row font so it stands
                // apart from the header.
                var hapStyle = dgvHap.Rows[0].DefaultCellStyle;
                hapStyle.BackColor = Color.FromArgb(255, 245, 220);
                hapStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                hapStyle.ForeColor = Color.Black;

                // The row count uses thousands grouping, so 1234 rows shows as "1,234건".
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}건";
            }
            catch (System.Exception ex)
            {
                // Rows already added before a failure stay in the grid, with no summary row. The
                // message shows the exception text.
                ErrorLogger.Log("frmCARSALE030.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs on every path, including the empty-result return, to resume layout on both
                // grids and restore the cursor.
                dgv.ResumeLayout();
                dgvHap.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // ═════════════════════════════════════════════════════════
        // 선택 합계 갱신
        // ═════════════════════════════════════════════════════════
        private void dgv_CellValueChanged(object s, DataGridViewCellEventArgs e)
        {
            // Only edits to the check box column (index 0) on data rows matter here; the header
            // row has index -1.
            if (e.RowIndex < 0) return;
            if (e.ColumnIndex != 0) return;
            RecalcSelectedSum();
        }

        private void dgv_CurrentCellDirtyStateChanged(object s, System.EventArgs e)
        {
            // A check box edit stays pending until the cell is left. Committing it at once raises
            // CellValueChanged on each click, so the selected sum updates immediately.
            if (dgv.IsCurrentCellDirty && dgv.CurrentCell is DataGridViewCheckBoxCell)
                dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void RecalcSelectedSum()
        {
            // Before any search has produced a summary row there is nothing to update.
            if (dgvHap.Rows.Count == 0) return;

            decimal selSum = 0;
            for (int i = 0; i <= dgv.Rows.Count - 1; i++)
            {
                // Stops at whichever is shorter, the grid rows or _qtyValues, so a mismatch cannot
                // index past the list.
                if (i >= _qtyValues.Count) break;
                object cellVal = dgv.Rows[i].Cells[0].Value;
                // Only an actual boolean true counts. Null or any other value is treated as
                // unchecked.
                if (cellVal is bool b && b)
                    selSum += _qtyValues[i];
            }

            // FmtQty uses "#,##0.##", which groups thousands and keeps at most two decimals. For
            // rows of 10, 2.5 and 7 with the second unchecked, this shows "17"; a sum of 1234.567
            // would show "1,234.57".
            dgvHap.Rows[0].Cells[1].Value = FmtQty(selSum);
        }

        // ═════════════════════════════════════════════════════════
        // 전체선택 / 전체해제
        // ═════════════════════════════════════════════════════════
        private void btnSelectAll_Click(object s, System.EventArgs e)
        {
            // Every check box is set directly, then the selected sum is recomputed once
            // explicitly. After Select All, column 1 of the summary equals column 0.
            for (int i = 0; i <= dgv.Rows.Count - 1; i++)
                dgv.Rows[i].Cells[0].Value = true;
            RecalcSelectedSum();
        }

        private void btnDeselectAll_Click(object s, System.EventArgs e)
        {
            for (int i = 0; i <= dgv.Rows.Count - 1; i++)
                dgv.Rows[i].Cells[0].Value = false;
            RecalcSelectedSum();
        }

        // ═════════════════════════════════════════════════════════
        // Helpers
        // ═════════════════════════════════════════════════════════
        private static string FmtQty(decimal v) => v.ToString("#,##0.##");

        /// <summary>
        /// Returns "" for null. Otherwise it returns the string with every occurrence of old
        /// replaced by repl.
        /// </summary>
        private static string ReplaceAll(string s, string old, string repl)
        {
            if (s == null) return "";
            return s.Replace(old, repl);
        }

        private string BuildPeriodStr()
        {
            // Pads month and day as ProSearch does but adds separators instead of the 8-character
            // pad, so "2024", "3", "5" becomes "2024-03-05". The result is used only as the
            // report's period text.
            string y1 = txtStYY.Text.Trim(), m1 = txtStMM.Text.Trim().PadLeft(2, '0'), d1 = txtStDD.Text.Trim().PadLeft(2, '0');
            string y2 = txtEdYY.Text.Trim(), m2 = txtEdMM.Text.Trim().PadLeft(2, '0'), d2 = txtEdDD.Text.Trim().PadLeft(2, '0');
            return $"{y1}-{m1}-{d1} ~ {y2}-{m2}-{d2}";
        }

        private string BuildOptStr()
        {
            var parts = new System.Collections.Generic.List<string>();
            string custNm = (txtCustNm.Text ?? "").Trim();
            string custCd = (txtCustCd.Text ?? "").Trim();
            string jpNm = (txtJpNm.Text ?? "").Trim();
            string jpCd = (txtJpCd.Text ?? "").Trim();
            // A resolved filter shows as name plus code in parentheses and an unresolved one as
            // the name alone. Parts are joined with three spaces, and the result is "" when
            // neither name box has text.
            if (custNm.Length > 0)
                parts.Add(custCd.Length > 0 ? $"매출처:{custNm}({custCd})" : "매출처:" + custNm);
            if (jpNm.Length > 0)
                parts.Add(jpCd.Length > 0 ? $"상품:{jpNm}({jpCd})" : "상품:" + jpNm);
            return string.Join("   ", parts);
        }

        // ═════════════════════════════════════════════════════════
        // Toolbar 버튼
        // ═════════════════════════════════════════════════════════
        private void btnSearch_Click(object s, System.EventArgs e) => ProSearch();
        /// <summary>
        /// Print and Excel read the grids as they currently stand, including the check boxes, under
        /// the same title and header strings as F9 and F10.
        /// </summary>
        private void btnPrint_Click(object s, System.EventArgs e) => GridReportHelper.PrintSale030Report(this, dgv, dgvHap, "수산물유통이력신고",
                                                                        BuildPeriodStr(), BuildOptStr());
        private void btnExcel_Click(object s, System.EventArgs e) => GridReportHelper.ExcelExportSale030(this, dgv, dgvHap, "수산물유통이력신고",
                                                                          BuildPeriodStr(), BuildOptStr());
        /// <summary>
        /// Shows the shared printer setup dialog, owned by this form.
        /// </summary>
        private void btnPrintSetup_Click(object s, System.EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object s, System.EventArgs e) => Close();

        // ═════════════════════════════════════════════════════════
        // 날짜 / Enter / Focus
        // ═════════════════════════════════════════════════════════
        private void ymd_KeyDown(object s, KeyEventArgs e)
        {
            // Enter moves focus along the fixed order below. Only the six date boxes and the two
            // code boxes are wired to this handler; the name boxes use their own KeyDown handlers.
            // For example, Enter in the end day box moves to the product name, Enter in the
            // product code runs a search and then moves to the customer name, and Enter in the
            // customer code runs a search and, being last, keeps focus.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            var controls = new TextBox[] {
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD,
                txtJpNm, txtJpCd, txtCustNm, txtCustCd
            };
            for (int i = 0; i <= controls.Length - 1; i++)
            {
                if (s == controls[i])
                {
                    // The search runs before focus moves, so the moved focus is what remains after
                    // any result message box closes.
                    if (s == txtCustCd || s == txtJpCd) ProSearch();
                    if (i + 1 < controls.Length)
                    {
                        controls[i + 1].Focus();
                        controls[i + 1].SelectAll();
                    }
                    return;
                }
            }
        }

        private void txt_Enter(object s, EventArgs e)
        {
            // SelectAll is posted with BeginInvoke so it runs after the focus change finishes;
            // selecting synchronously inside Enter can be undone by the mouse click that gave the
            // box focus.
            if (s is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }

        // ═════════════════════════════════════════════════════════
        // 폼 저장/복원 — HKCU\SOFTWARE\QUATAFEN\SETTINGS\frmCARSALE030
        // ═════════════════════════════════════════════════════════
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it if missing, and the using declaration
                // closes it at the end of the block.
                using var k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (k == null) return;
                // Values are written as DWORD integers; negative positions on multi-monitor setups
                // still fit.
                k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>
        /// Leaves the designer size of 1560 by 800 in place when the key has never been written.
        /// Any registry or conversion failure is swallowed, so a bad stored value cannot stop the
        /// form from opening.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null when the key does not exist yet.
                using var k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (k == null) return;

                // Each missing value falls back to its own default. Width and height are raised to
                // at least MinimumSize (1400 by 700), so a stored width of 900 becomes 1400. Left
                // and top are used as stored.
                SetBounds(
                    Conversions.ToInteger(k.GetValue("FORM_LEFT", 60)),
                    Conversions.ToInteger(k.GetValue("FORM_TOP", 60)),
                    Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1560)), MinimumSize.Width),
                    Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
            }
            catch { }
        }

        // ═════════════════════════════════════════════════════════
        // InitializeComponent_Impl — 화면 전체 구성
        // ═════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // Controls are assigned through the properties, not the fields, so each setter
            // attaches its handlers; for example, the btnSearch setter hooks btnSearch_Click.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();

            pnlSearch = new Panel();
            txtStYY = new TextBox();
            txtStMM = new TextBox();
            txtStDD = new TextBox();
            txtEdYY = new TextBox();
            txtEdMM = new TextBox();
            txtEdDD = new TextBox();
            btnStPick = new Button();
            btnEdPick = new Button();
            txtJpNm = new TextBox();
            txtJpCd = new TextBox();
            btnPickJp = new Button();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            btnSelectAll = new Button();
            btnDeselectAll = new Button();

            dgv = new DataGridView();
            dgvHap = new DataGridView();

            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // Layout is suspended until every control is configured and added, then applied once
            // at the end.
            SuspendLayout();

            // ── Form ──────────────────────────────────────────────
            Text = "수산물유통이력신고";
            // The Tag is the same key that Form_FormClosed passes to RemoveMenuTab.
            Tag = "FRMCARSALE030";
            BackColor = Color.FromArgb(240, 242, 248);
            // With auto-scaling off, the pixel positions and sizes set below are used exactly as
            // written.
            AutoScaleMode = AutoScaleMode.None;
            // RestoreSettings also clamps restored sizes to this minimum.
            MinimumSize = new Size(1400, 700);
            KeyPreview = true;
            Size = new Size(1560, 800);

            // ── ToolStrip ─────────────────────────────────────────
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            // The dark renderer draws the toolbar to match its dark background color.
            tsMain.Renderer = new DarkRenderer();

            // Every toolbar button gets a fixed 110 by 36 size, white bold text and its own
            // background color from SetTsBtn.
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));

            // Separators split search, output and close into three groups.
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, new ToolStripSeparator(),
                btnPrint, btnPrintSetup, btnExcel,
                new ToolStripSeparator(), btnClose
            });

            // ── pnlSearch ─────────────────────────────────────────
            pnlSearch.Dock = DockStyle.Top;
            // 48 pixels fits the two 22-pixel selection buttons at y 1 and y 25 and the 46-pixel
            // summary grid at y 1.
            pnlSearch.Height = 48;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 날짜 선두 + 우측 상품 / 매출처
            const int R1 = 1, H = 23;
            // The helpers take an x position. Date range is at 0, customer at 328 and product at
            // 588, so the on-screen order is date, customer, product, even though the product is
            // placed first.
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, R1, H,
                txtStYY, txtStMM, txtStDD,
                txtEdYY, txtEdMM, txtEdDD,
                btnStPick, btnEdPick);
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 588, R1, H,
                txtJpNm, txtJpCd, btnPickJp, 200, 60, false);
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 328, R1, H,
                txtCustNm, txtCustCd, btnPickCust, 200, 60, false);

            // 전체선택/해제 버튼
            StyleSelBtn(btnSelectAll, "전체선택", new Point(856, R1), new Size(100, 22));
            // The deselect button sits 24 pixels under the select button in the same column.
            StyleSelBtn(btnDeselectAll, "전체해제", new Point(856, R1 + 24), new Size(100, 22));
            pnlSearch.Controls.Add(btnSelectAll);
            pnlSearch.Controls.Add(btnDeselectAll);

            // The summary grid gets the same read-only base setup and is placed at x 962, just
            // right of the selection buttons, which end at 956.
            ConfigGrid(dgvHap);
            dgvHap.Location = new Point(962, 1);
            dgvHap.Size = new Size(300, 46);
            dgvHap.Columns.Add(NewCol("전체합계", 120, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("선택합계", 120, ContentAlignment.MiddleRight));
            // The summary columns cannot be sorted by clicking their headers.
            foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            pnlSearch.Controls.Add(dgvHap);

            // ── dgv (main) ────────────────────────────────────────
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            // ConfigGrid makes the grid read-only. Editing is turned back on here, and NewROCol
            // marks each text column read-only, so only the check box column can be edited.
            dgv.ReadOnly = false;  // 선택 체크박스 편집 허용

            // The check box must stay at column index 0, which dgv_CellValueChanged,
            // RecalcSelectedSum and the select buttons all read.
            var chkCol = new DataGridViewCheckBoxColumn { HeaderText = "선택", Width = 50 };
            chkCol.DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter };
            dgv.Columns.Add(chkCol);
            dgv.Columns.Add(NewROCol("양수자유형", 75, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("업태유형", 75, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("사업자번호", 105, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("생년월일", 80, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("차량등록번호", 90, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("상호", 175, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewROCol("우편번호", 65, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("주소", 260, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewROCol("전화번호", 100, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("휴대번호", 100, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("거래일자", 85, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("수량", 70, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewROCol("사유", 90, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewROCol("SMS", 60, ContentAlignment.MiddleCenter));

            // 기본(미선택) 행 글자색 검정
            dgv.DefaultCellStyle.ForeColor = Color.Black;

            // Sorting is disabled on every column, so grid row i always keeps its pairing with
            // _qtyValues[i], which RecalcSelectedSum depends on.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;

            // ── StatusStrip ───────────────────────────────────────
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            // Spring lets the status label take up all the free width of the strip.
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ── 최종 Dock 순서 ───────────────────────────────────
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // 날짜 자동 포맷
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

            // Layout is resumed without an immediate pass, and PerformLayout then applies it once
            // for everything added above.
            ResumeLayout(performLayout: false);
            PerformLayout();
        }

        // ── 그리드 기본 설정 ──────────────────────────────────────
        private void ConfigGrid(DataGridView g)
        {
            // Shared base setup for both grids: read-only, no row headers, no user-added or
            // user-deleted rows, and single full-row selection. The main grid relaxes ReadOnly
            // afterwards.
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 28;

            var hdr = g.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = Color.FromArgb(51, 68, 100);
            hdr.ForeColor = Color.White;
            // The header font comes from AppFontManager, while the grid body uses the fixed font
            // set above.
            hdr.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only MiddleCenter and MiddleRight are mapped; every other ContentAlignment becomes
            // MiddleLeft.
            DataGridViewContentAlignment gAlign = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) gAlign = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight) gAlign = DataGridViewContentAlignment.MiddleRight;
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = gAlign, ForeColor = Color.Black }
            };
        }

        private DataGridViewTextBoxColumn NewROCol(string text, int width, ContentAlignment align)
        {
            // Same column as NewCol, also marked read-only so it stays locked even in a grid where
            // editing is allowed.
            var c = NewCol(text, width, align);
            c.ReadOnly = true;
            return c;
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            // AutoSize is turned off so the fixed size below is kept whatever the text length.
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        private void StyleSelBtn(Button btn, string txt, Point loc, Size sz)
        {
            btn.Text = txt;
            btn.Location = loc;
            btn.Size = sz;
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = Color.FromArgb(80, 110, 150);
            // Flat style with no border, so the custom background color shows unbroken.
            btn.FlatStyle = FlatStyle.Flat;
            btn.FlatAppearance.BorderSize = 0;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The components container is disposed only when disposing and only if it was set;
                // the base Dispose runs in finally either way.
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Has no body. The constructor calls it before InitializeComponent_Impl, which builds all
        /// the controls.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        // ═════════════════════════════════════════════════════════
        // Generated-style property accessors — VB 원본 WithEvents 패턴과 1:1 일치
        // ═════════════════════════════════════════════════════════
        private ToolStrip tsMain
        {
            // Synchronized on an instance accessor locks on the form object for the duration of
            // each get or set.
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _tsMain; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _tsMain = value; }
        }
        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnSearch; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Removing the handler from the old button before adding it to the new one means a
                // reassigned button never keeps a stale handler, and the same button cannot end up
                // subscribed twice.
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }
        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnPrint; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }
        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnExcel; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }
        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnPrintSetup; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }
        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnClose; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }
        private TextBox txtStYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtStYY; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // All six date boxes share ymd_KeyDown for Enter navigation and txt_Enter for
                // select-on-focus.
                if (_txtStYY != null) { _txtStYY.KeyDown -= ymd_KeyDown; _txtStYY.Enter -= txt_Enter; }
                _txtStYY = value;
                if (_txtStYY != null) { _txtStYY.KeyDown += ymd_KeyDown; _txtStYY.Enter += txt_Enter; }
            }
        }
        private TextBox txtStMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtStMM; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStMM != null) { _txtStMM.KeyDown -= ymd_KeyDown; _txtStMM.Enter -= txt_Enter; }
                _txtStMM = value;
                if (_txtStMM != null) { _txtStMM.KeyDown += ymd_KeyDown; _txtStMM.Enter += txt_Enter; }
            }
        }
        private TextBox txtStDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtStDD; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStDD != null) { _txtStDD.KeyDown -= ymd_KeyDown; _txtStDD.Enter -= txt_Enter; }
                _txtStDD = value;
                if (_txtStDD != null) { _txtStDD.KeyDown += ymd_KeyDown; _txtStDD.Enter += txt_Enter; }
            }
        }
        private TextBox txtEdYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtEdYY; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdYY != null) { _txtEdYY.KeyDown -= ymd_KeyDown; _txtEdYY.Enter -= txt_Enter; }
                _txtEdYY = value;
                if (_txtEdYY != null) { _txtEdYY.KeyDown += ymd_KeyDown; _txtEdYY.Enter += txt_Enter; }
            }
        }
        private TextBox txtEdMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtEdMM; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdMM != null) { _txtEdMM.KeyDown -= ymd_KeyDown; _txtEdMM.Enter -= txt_Enter; }
                _txtEdMM = value;
                if (_txtEdMM != null) { _txtEdMM.KeyDown += ymd_KeyDown; _txtEdMM.Enter += txt_Enter; }
            }
        }
        private TextBox txtEdDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtEdDD; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdDD != null) { _txtEdDD.KeyDown -= ymd_KeyDown; _txtEdDD.Enter -= txt_Enter; }
                _txtEdDD = value;
                if (_txtEdDD != null) { _txtEdDD.KeyDown += ymd_KeyDown; _txtEdDD.Enter += txt_Enter; }
            }
        }
        private Button btnStPick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnStPick; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btnStPick = value; }
        }
        private Button btnEdPick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnEdPick; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btnEdPick = value; }
        }
        private TextBox txtJpNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtJpNm; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Name boxes also get TextChanged, so changing the name clears its code.
                if (_txtJpNm != null)
                {
                    _txtJpNm.KeyDown -= txtJpNm_KeyDown;
                    _txtJpNm.TextChanged -= txtJpNm_TextChanged;
                    _txtJpNm.Enter -= txt_Enter;
                }
                _txtJpNm = value;
                if (_txtJpNm != null)
                {
                    _txtJpNm.KeyDown += txtJpNm_KeyDown;
                    _txtJpNm.TextChanged += txtJpNm_TextChanged;
                    _txtJpNm.Enter += txt_Enter;
                }
            }
        }
        private TextBox txtJpCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtJpCd; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The product code box uses the shared ymd_KeyDown, so pressing Enter here runs
                // the search instead of a product lookup.
                if (_txtJpCd != null) { _txtJpCd.KeyDown -= ymd_KeyDown; _txtJpCd.Enter -= txt_Enter; }
                _txtJpCd = value;
                if (_txtJpCd != null) { _txtJpCd.KeyDown += ymd_KeyDown; _txtJpCd.Enter += txt_Enter; }
            }
        }
        private Button btnPickJp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnPickJp; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickJp != null) _btnPickJp.Click -= btnPickJp_Click;
                _btnPickJp = value;
                if (_btnPickJp != null) _btnPickJp.Click += btnPickJp_Click;
            }
        }
        private TextBox txtCustNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtCustNm; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown -= txtCustNm_KeyDown;
                    _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                    _txtCustNm.Enter -= txt_Enter;
                }
                _txtCustNm = value;
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown += txtCustNm_KeyDown;
                    _txtCustNm.TextChanged += txtCustNm_TextChanged;
                    _txtCustNm.Enter += txt_Enter;
                }
            }
        }
        private TextBox txtCustCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _txtCustCd; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same wiring as the product code box: pressing Enter here also runs the search.
                if (_txtCustCd != null) { _txtCustCd.KeyDown -= ymd_KeyDown; _txtCustCd.Enter -= txt_Enter; }
                _txtCustCd = value;
                if (_txtCustCd != null) { _txtCustCd.KeyDown += ymd_KeyDown; _txtCustCd.Enter += txt_Enter; }
            }
        }
        private Button btnPickCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnPickCust; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
                _btnPickCust = value;
                if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
            }
        }
        private Button btnSelectAll
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnSelectAll; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSelectAll != null) _btnSelectAll.Click -= btnSelectAll_Click;
                _btnSelectAll = value;
                if (_btnSelectAll != null) _btnSelectAll.Click += btnSelectAll_Click;
            }
        }
        private Button btnDeselectAll
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _btnDeselectAll; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDeselectAll != null) _btnDeselectAll.Click -= btnDeselectAll_Click;
                _btnDeselectAll = value;
                if (_btnDeselectAll != null) _btnDeselectAll.Click += btnDeselectAll_Click;
            }
        }
        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _dgv; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // These two handlers work together: the dirty-state handler commits each check box
                // click, and the value-changed handler then recomputes the selected sum.
                if (_dgv != null)
                {
                    _dgv.CellValueChanged -= dgv_CellValueChanged;
                    _dgv.CurrentCellDirtyStateChanged -= dgv_CurrentCellDirtyStateChanged;
                }
                _dgv = value;
                if (_dgv != null)
                {
                    _dgv.CellValueChanged += dgv_CellValueChanged;
                    _dgv.CurrentCellDirtyStateChanged += dgv_CurrentCellDirtyStateChanged;
                }
            }
        }
        private DataGridView dgvHap
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get { return _dgvHap; }
            // The summary grid has no event handlers; its cells are written only by ProSearch and
            // RecalcSelectedSum.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _dgvHap = value; }
        }
    }
}
