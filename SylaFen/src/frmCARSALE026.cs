/*
 * Shows a yearly sales report for a chosen year and month. The report covers the 12 months ending
 * at that month, with one row per key value and a monthly amount or quantity in each column.
 * InitializeComponent_Impl builds every control and wires the events. Form_Load restores the saved
 * window bounds and fills in the current month. ProSearch turns the year and month into a 12-month
 * window, fetches rows through FetchRows, sums them by key and month, and fills the grid with row
 * totals and a final totals row. The window position and size go to the current user's registry
 * whenever the form is resized or closed while not minimized.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Win32;
using SylaFen.Core.Models;

namespace SylaFen
{
    /// <summary>
    /// frmCARSALE026.cs — 년간품목매출현황
    /// 조회월 기준 직전 12개월 표시, 품번/품명 컬럼 고정.
    /// </summary>
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public class frmCARSALE026 : Form
    {
        /// <summary>
        /// Registry path for the saved window bounds, under the current user hive. It ends with the
        /// runtime type name, so a subclass keeps its own settings.
        /// </summary>
        private string REG_ROOT => @"SOFTWARE\QUATAFEN\SETTINGS\" + GetType().Name;
        /// <summary>
        /// Stays false until the form is first shown, so resizes that happen while the form is
        /// loading are not saved.
        /// </summary>
        private bool _formShown = false;

        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtYY;
        private TextBox txtMM;
        private Button btnCal;
        protected TextBox txtCust;
        protected TextBox txtCode;
        private TextBox txtJepum;
        private TextBox txtJpCd;
        private CheckBox chkQty;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// InitializeComponent is empty, so InitializeComponent_Impl creates all controls. The form
        /// events are hooked only after the controls exist.
        /// </summary>
        public frmCARSALE026() { InitializeComponent(); InitializeComponent_Impl(); Load += Form_Load; Shown += Form_Shown; FormClosed += Form_FormClosed; Resize += Form_Resize; }

        // ════════════════════════════════════════════════════════════════════
        // 폼 이벤트
        // ════════════════════════════════════════════════════════════════════
        private void Form_Load(object sender, System.EventArgs e)
        {
            // Restores the bounds before the year and month are filled. The year and month always
            // start at today's date and are never restored.
            RestoreSettings();
            System.DateTime now = System.DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            // Syncs the check box caption and colour with its initial unchecked state.
            ApplyChkStyle();
        }
        private void Form_Shown(object sender, System.EventArgs e)
        {
            // From here on, Form_Resize may save the window bounds.
            _formShown = true;
            txtYY.Focus();
        }
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window has no useful bounds, so nothing is saved in that state. The menu
            // tab is removed either way.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }
        private void Form_Resize(object sender, System.EventArgs e)
        {
            // SetBounds in RestoreSettings raises Resize during Load, before the form is shown.
            // This guard stops those bounds from being written back at once.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// Handles the toolbar shortcut keys at form level, so they work whichever control has
        /// focus. Returning true consumes the key, so focused controls never see F6, F9, F10, F12
        /// or Esc.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6:    ProSearch(); return true;
                case Keys.F9:
                    // Prints whatever the grid holds now, with the condition text built from the
                    // current input fields. The fields may have changed since the last search.
                    GridReportHelper.PrintGrid(this, dgv, "년간품목매출현황", BuildCond());
                    return true;
                case Keys.F10:
                    GridReportHelper.ExcelExport(this, dgv, "년간품목매출현황", BuildCond());
                    return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ── 달력 (year+month picker) ─────────────────────────────────────────
        private void btnCal_Click(object sender, System.EventArgs e) =>
            SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);

        /// <summary>
        /// Re-labels the check box each time it is toggled, so its caption always names the active
        /// mode.
        /// </summary>
        private void chkQty_CheckedChanged(object sender, System.EventArgs e) => ApplyChkStyle();
        /// <summary>
        /// Checked means quantity totals and shows a blue caption. Unchecked means amount totals
        /// and shows a red caption. ProSearch passes the same flag as QtyMode.
        /// </summary>
        private void ApplyChkStyle()
        {
            if (chkQty.Checked) { chkQty.Text = "수 량 집 계"; chkQty.ForeColor = Color.FromArgb(0, 0, 255); }
            else { chkQty.Text = "금 액 집 계"; chkQty.ForeColor = Color.FromArgb(220, 0, 0); }
        }

        /// <summary>
        /// Enter moves through the fields in order: year, month, customer search, product.
        /// SuppressKeyPress stops the Enter key from beeping or reaching the text box.
        /// </summary>
        private void txtYY_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtMM.Focus(); txtMM.SelectAll(); }
        }
        private void txtMM_KeyDown(object sender, KeyEventArgs e)
        {
            // On the month field, Enter moves on to the customer field without a search. F3 steps
            // back to the year field.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtCust.Focus(); txtCust.SelectAll(); }
            else if (e.KeyCode == Keys.F3) { txtYY.Focus(); txtYY.SelectAll(); }
        }
        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the customer lookup, and DoCustSearch moves focus to the product field
            // only when the lookup succeeds.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
            else if (e.KeyCode == Keys.F3) { txtMM.Focus(); txtMM.SelectAll(); }
        }
        private void txtJepum_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and F1 both run the product lookup. F1 also sets Handled so the key goes no
            // further.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJepumSearch(); }
            else if (e.KeyCode == Keys.F1)
            {
                e.SuppressKeyPress = true;
                e.Handled          = true;
                DoJepumSearch();
            }
            else if (e.KeyCode == Keys.F3) { txtCust.Focus(); txtCust.SelectAll(); }
        }
        /// <summary>
        /// Shared Enter handler for the four input boxes.
        /// </summary>
        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is queued with BeginInvoke so it runs after the focus change has finished.
            // When focus arrives by a mouse click, the click would otherwise undo the selection.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }
        /// <summary>
        /// A blank name also clears the hidden code. ProSearch filters on txtCode, so this stops an
        /// old customer code from staying in the query after the name is erased.
        /// </summary>
        private void txtCust_Leave(object sender, EventArgs e)
        {
            // Whitespace-only text is cleared too, which leaves both boxes truly empty.
            if (txtCust.Text.Trim().Length == 0) { txtCode.Text = ""; txtCust.Text = ""; }
        }
        /// <summary>
        /// Same rule for the product: a blank name clears txtJpCd, which is the product filter
        /// ProSearch uses.
        /// </summary>
        private void txtJepum_Leave(object sender, EventArgs e)
        {
            if (txtJepum.Text.Trim().Length == 0) { txtJpCd.Text = ""; txtJepum.Text = ""; }
        }

        /// <summary>
        /// Looks up a customer by the typed text and replaces it with the code and name that
        /// FindCust returns. It is virtual so a derived form can change how the lookup runs.
        /// </summary>
        protected virtual void DoCustSearch()
        {
            string nm = txtCust.Text.Trim();
            // An empty entry clears both boxes, so the search runs with no customer filter.
            if (nm.Length == 0) { txtCode.Text = ""; txtCust.Text = ""; txtCust.Focus(); return; }
            try
            {
                var r = FindCust(nm);
                // No match clears both the name and the code and leaves focus on the customer box.
                if (r == null) { txtCust.Text = ""; txtCode.Text = ""; txtCust.Focus(); return; }
                txtCode.Text = r.Code; txtCust.Text = r.Name;
                txtJepum.Focus(); txtJepum.SelectAll();
            }
            catch (Exception ex) { ErrorLogger.Log(GetType().Name + ".DoCustSearch", ex); }
        }
        /// <summary>
        /// Default lookup goes to the sales customer search helper. Derived forms can override it.
        /// </summary>
        protected virtual CarCustResult FindCust(string nm) => CarCustSearchHelper.SearchSales(nm, true);

        /// <summary>
        /// Product lookup. The form is passed to the helper, which makes it the owner for any
        /// dialog the helper opens.
        /// </summary>
        private void DoJepumSearch()
        {
            string nm = txtJepum.Text.Trim();
            if (nm.Length == 0) { txtJpCd.Text = ""; txtJepum.Text = ""; txtJepum.Focus(); return; }
            try
            {
                var r = JepumSearchHelper.SearchAll(nm, this);
                    // No match clears only the code and keeps the typed name selected for
                    // correction. The customer lookup behaves differently and clears both boxes.
                    if (r == null) { txtJpCd.Text = ""; txtJepum.Focus(); txtJepum.SelectAll(); return; }
                txtJpCd.Text = r.JpCd; txtJepum.Text = r.JpNm;
            }
            catch (Exception ex) { ErrorLogger.Log(GetType().Name + ".DoJepumSearch", ex); }
        }

        // ════════════════════════════════════════════════════════════════════
        // 조회
        // ════════════════════════════════════════════════════════════════════
        private void ProSearch()
        {
            // Val reads the leading number and ignores any trailing junk, so "2024x" gives 2024.
            // Text that does not start with a number gives 0 and fails the check below.
            int yy = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(txtYY.Text.Trim()));
            int mm = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val(txtMM.Text.Trim()));
            // Any year from 1900 upward is accepted. The month must be between 1 and 12.
            if (yy < 1900 || mm < 1 || mm > 12)
            {
                MessageBox.Show("년월을 확인하세요.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus(); return;
            }
            int sy = yy; int sm = mm;
            // Finds the start of the window, which is the month after the same month one year
            // earlier. For 2024-03 the start is 2023-04. For 2024-12 the start is 2024-01 of the
            // same year.
            if (sm == 12) { sm = 1; } else { sy--; sm++; }

            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout stays suspended until the finally block resumes it, including on the
                // early returns.
                dgv.SuspendLayout();

                var months = new System.Collections.Generic.List<string>();
                int mmYr = sy, mmMo = sm;
                // Builds 12 keys in yyyyMM form, rolling over into a new year after month 12. From
                // 2023-04 this gives 202304 through 202403.
                for (int i = 1; i <= 12; i++)
                {
                    months.Add(mmYr.ToString("0000") + mmMo.ToString("00"));
                    mmMo++; if (mmMo > 12) { mmMo = 1; mmYr++; }
                }

                // The columns are rebuilt and the rows cleared before the fetch, so a failed or
                // empty query leaves only headers in the grid.
                BuildColumns(months);
                dgv.Rows.Clear();

                string custCd = txtCode.Text.Trim();
                string jpCd   = txtJpCd.Text.Trim();
                bool   isQty  = chkQty.Checked;

                // The rows list keeps keys in the order they are first met, and that order becomes
                // the grid's row order. custNames holds the name first seen for each key. data
                // maps each key to a yyyyMM-to-total table.
                var rows      = new System.Collections.Generic.List<string>();
                var custNames = new System.Collections.Generic.Dictionary<string, string>();
                var data      =
                    new System.Collections.Generic.Dictionary<
                        string, System.Collections.Generic.Dictionary<string, decimal>>();

                var q = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup       = DbSaup,
                    StartYmd   = months[0],
                    EndYmd     = months[11],
                    QtyMode    = isQty,
                    CustCd     = custCd.Length > 0 ? custCd : null,
                    JpCd       = jpCd.Length > 0 ? jpCd : null,
                };
                System.Collections.Generic.IReadOnlyList<SylaFen.Core.Models.AnnualSaleRow> svcRows = FetchRows(q);
                // A null result means nothing to show. The grid keeps only the new headers and the
                // status text is left unchanged.
                if (svcRows == null) return;

                foreach (var r in svcRows)
                {
                    string cc  = (r.cust ?? "").Trim();
                    string ym  = (r.ym   ?? "").Trim();
                    // Rows with a blank key, or a month string that is not exactly six characters,
                    // are skipped.
                    if (cc.Length == 0 || ym.Length != 6) continue;
                    if (!data.ContainsKey(cc))
                    {
                        data[cc]      = new System.Collections.Generic.Dictionary<string, decimal>();
                        // Each key's name comes from the first row seen for it. Later rows with a
                        // different name do not change it.
                        custNames[cc] = (r.nm ?? "").Trim();
                        rows.Add(cc);
                    }
                    decimal prev; prev = 0m;
                    data[cc].TryGetValue(ym, out prev);
                    // Several rows with the same key and month add up, and a null qty counts as 0.
                    // Two rows with 5 and 3 for 202304 store 8.
                    data[cc][ym] = prev + (r.qty ?? 0m);
                }

                // This is reached when no rows came back, or when every row was skipped by the
                // checks above.
                if (rows.Count == 0)
                {
                    MessageBox.Show("조회 데이타가 없습니다.", this.Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    lblStatus.Text = "  조회 데이타 없음";
                    return;
                }

                // 합계 행 준비
                var colTotals = new decimal[12];
                decimal grandTotal = 0;

                foreach (string cc in rows)
                {
                    var mdata = data[cc];
                    // Row layout: index 0 is the key, 1 is the name, 2 to 13 are the twelve months
                    // in window order, and 14 is the row total. This matches BuildColumns.
                    var vals  = new object[2 + 12 + 1];
                    vals[0] = cc;
                    vals[1] = custNames[cc];
                    decimal rowTotal = 0;
                    for (int i = 0; i < 12; i++)
                    {
                        decimal v; v = 0m;
                        mdata.TryGetValue(months[i], out v);
                        // Zero months show as blank cells. Other values show at most two decimals,
                        // so 1234.5 becomes "1,234.5" and 1000 becomes "1,000".
                        vals[2 + i] = v != 0 ? v.ToString("#,##0.##") : "";
                        rowTotal += v;
                        colTotals[i] += v;
                    }
                    // The row total is always filled, even when it is 0.
                    vals[2 + 12] = rowTotal.ToString("#,##0.##");
                    grandTotal += rowTotal;
                    dgv.Rows.Add(vals);
                }

                // 합계 행
                var totVals = new object[2 + 12 + 1];
                // The totals row is added as a normal data row after all other rows. That is why
                // column sorting is turned off in BuildColumns.
                totVals[0] = "";
                totVals[1] = "합계";
                for (int i = 0; i < 12; i++) totVals[2 + i] = colTotals[i].ToString("#,##0.##");
                totVals[2 + 12] = grandTotal.ToString("#,##0.##");
                // Rows.Add returns the new row index, which is used to style only this row.
                int tRow = dgv.Rows.Add(totVals);
                var trow = dgv.Rows[tRow];
                trow.DefaultCellStyle.BackColor = Color.FromArgb(232, 236, 246);
                trow.DefaultCellStyle.Font = new Font("굴림", 10, FontStyle.Bold);

                // The status total is rounded to whole units, while the grid keeps up to two
                // decimals.
                lblStatus.Text = $"  조회 완료 — 기간 {months[0]} ~ {months[11]}   품목 {rows.Count}건   {(isQty ? "수량" : "금액")} 총합 {grandTotal:#,##0}";
            }
            catch (Exception ex)
            {
                // Any failure is logged and also reported to the user, unlike the lookup handlers.
                ErrorLogger.Log(GetType().Name + ".ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Business unit code sent with the query. It is virtual so a derived form can supply a
        /// different one.
        /// </summary>
        protected virtual string DbSaup => AppGlobals.CarSaupCD;
        /// <summary>
        /// When the API client is logged in, the data comes from it, and the call blocks the UI
        /// thread until the result arrives. Otherwise a local service is built on the app's
        /// database connection provider and runs the same query directly.
        /// </summary>
        protected virtual System.Collections.Generic.IReadOnlyList<SylaFen.Core.Models.AnnualSaleRow> FetchRows(SylaFen.Core.Models.LedgerQuery q) => QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetCarSaleAnnualByProductAsync(q).GetAwaiter().GetResult()
                    : new SylaFen.Core.Services.CarSalesService(
                            new SylaFen.Core.Data.CarSalesRepository(
                                (SylaFen.Core.Data.IDbConnectionProvider)WinFormsDbConnectionProvider.Instance))
                          .GetAnnualByProduct(q);

        /// <summary>
        /// Builds the condition line used as a subtitle by print and Excel export. It reads the
        /// input fields at the moment of the call, not the values of the last search.
        /// </summary>
        private string BuildCond()
        {
            string c = $"조회월 : {txtYY.Text}-{txtMM.Text} (직전 12개월)   구분 : {(chkQty.Checked ? "수량집계" : "금액집계")}";
            // Customer and product names are added only when their code boxes are filled, meaning
            // a lookup has succeeded.
            if (txtCode.Text.Trim().Length > 0)  c += "   매출처 : " + txtCust.Text.Trim();
            if (txtJpCd.Text.Trim().Length > 0)  c += "   상품 : "   + txtJepum.Text.Trim();
            return c;
        }

        private void btnSearch_Click(object sender, System.EventArgs e) => ProSearch();
        private void btnPrint_Click(object sender, System.EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "년간품목매출현황", BuildCond());
        private void btnExcel_Click(object sender, System.EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "년간품목매출현황", BuildCond());
        private void btnPrintSetup_Click(object sender, System.EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, System.EventArgs e) => Close();

        // ════════════════════════════════════════════════════════════════════
        // 레지스트리
        // ════════════════════════════════════════════════════════════════════
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key if it exists and creates it if not. Any registry
                // failure is ignored, so saving never interrupts the form.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT",   this.Left,   Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP",    this.Top,    Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH",  this.Width,  Microsoft.Win32.RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", this.Height, Microsoft.Win32.RegistryValueKind.DWord);
                }
            }
            catch { }
        }
        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null when nothing has been saved yet. The form then keeps the
                // 1200x760 size set in InitializeComponent_Impl.
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // Values missing from the key fall back to 60, 60, 1200 and 760. Width and
                    // height are clamped to MinimumSize, so a stored 800 wide becomes 1000. The
                    // left and top are not clamped.
                    SetBounds(
                        Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_LEFT",   60)),
                        Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_TOP",    60)),
                        Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_WIDTH",  1200)), MinimumSize.Width),
                        Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760)),  MinimumSize.Height));
                }
            }
            catch { }
        }

        // ════════════════════════════════════════════════════════════════════
        // 컨트롤 빌드
        // ════════════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // All controls are created before any property is set, because later calls such as
            // AddRange and event hookups need every field in place.
            tsMain = new ToolStrip(); btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton(); btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton();
            pnlSearch = new Panel(); txtYY = new TextBox(); txtMM = new TextBox(); btnCal = new Button();
            txtCust = new TextBox(); txtCode = new TextBox(); txtJepum = new TextBox(); txtJpCd = new TextBox();
            chkQty = new CheckBox(); dgv = new DataGridView(); stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            // Tag holds the form's program id.
            Text = "년간품목매출현황"; Tag = "FRMCARSALE026"; BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1000, 620);
            // KeyPreview lets the form see key presses before the focused control does.
            KeyPreview = true; Size = new Size(1200, 760);

            tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.Renderer = new DarkRenderer();
            tsMain.GripStyle = ToolStripGripStyle.Hidden; tsMain.ImageScalingSize = new Size(20, 20);

            // Each button gets a white letter icon from Ic and its own background colour.
            SetTsBtn(btnSearch,     "조회(F6)",   Ic("V"),  Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint,      "인쇄(F9)",   Ic("P"),  Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel,      "엑셀(F10)",  Ic("X"),  Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)",  Ic("T"),  Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose,      "종료(ESC)",  Ic("X"),  Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, new ToolStripSeparator(), btnPrint, btnExcel,
                new ToolStripSeparator(), btnPrintSetup, btnClose });

            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 년월
            AddHdr(pnlSearch, "년월", 2, 1, 122);
            // The argument order is x, width, y, so txtYY sits at x=2, is 56 wide, and has y=23.
            StyleNum(txtYY, 2,  56, 23); StyleNum(txtMM, 58, 40, 23);
            // Centred alignment overrides the right alignment that StyleNum sets.
            txtYY.TextAlign = HorizontalAlignment.Center; txtMM.TextAlign = HorizontalAlignment.Center;
            btnCal.SetBounds(98, 23, 26, 24); btnCal.Text = "…"; btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White;
            btnCal.TabStop = false;

            // 매출처
            AddHdr(pnlSearch, "매출처", 124, 1, 270);
            txtCust.SetBounds(124, 23, 200, 24); txtCust.Font = _tbFont;
            txtCust.BorderStyle = BorderStyle.FixedSingle; txtCust.BackColor = Color.White; txtCust.ImeMode = ImeMode.Hangul;
            txtCode.SetBounds(324, 23, 70, 24); txtCode.Font = _tbFont;
            // The code box is read-only and skipped by Tab. Only the customer lookup fills it.
            txtCode.BorderStyle = BorderStyle.FixedSingle; txtCode.ReadOnly = true;
            txtCode.BackColor = Color.FromArgb(235, 238, 244); txtCode.TabStop = false;
            txtCode.TextAlign = HorizontalAlignment.Left;

            // 상품
            AddHdr(pnlSearch, "상품", 394, 1, 300);
            txtJepum.SetBounds(394, 23, 210, 24); txtJepum.Font = _tbFont;
            txtJepum.BorderStyle = BorderStyle.FixedSingle; txtJepum.BackColor = Color.White; txtJepum.ImeMode = ImeMode.Hangul;
            // Product code box, filled only by the product lookup. Its 90 pixels end at the
            // header's right edge, 694.
            txtJpCd.SetBounds(604, 23, 90, 24); txtJpCd.Font = _tbFont;
            txtJpCd.BorderStyle = BorderStyle.FixedSingle; txtJpCd.ReadOnly = true;
            txtJpCd.BackColor = Color.FromArgb(235, 238, 244); txtJpCd.TabStop = false;
            txtJpCd.TextAlign = HorizontalAlignment.Left;

            // 체크박스
            chkQty.SetBounds(710, 32, 130, 22); chkQty.Font = new Font("굴림", 10, FontStyle.Bold);
            // Same initial caption and colour as the unchecked branch of ApplyChkStyle.
            chkQty.Text = "금 액 집 계"; chkQty.ForeColor = Color.FromArgb(220, 0, 0);
            chkQty.FlatStyle = FlatStyle.Standard; chkQty.TabStop = false;

            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, btnCal,
                txtCust, txtCode, txtJepum, txtJpCd, chkQty });

            // 26 is the row height for data rows.
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;

            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // The grid is added first and the status bar last. Docking places the later-added
            // controls at their edges first, so the fill grid takes only the space left over.
            Controls.Add(dgv); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM, null);

            ResumeLayout(false); PerformLayout();

            // Event handlers are attached only after layout has resumed.
            txtYY.KeyDown += txtYY_KeyDown; txtYY.Enter += txt_Enter;
            txtMM.KeyDown += txtMM_KeyDown; txtMM.Enter += txt_Enter;
            txtCust.KeyDown += txtCust_KeyDown; txtCust.Enter += txt_Enter; txtCust.Leave += txtCust_Leave;
            txtJepum.KeyDown += txtJepum_KeyDown; txtJepum.Enter += txt_Enter; txtJepum.Leave += txtJepum_Leave;
            chkQty.CheckedChanged += chkQty_CheckedChanged;
            btnCal.Click          += btnCal_Click;
            btnSearch.Click       += btnSearch_Click;
            btnPrint.Click        += btnPrint_Click;
            btnExcel.Click        += btnExcel_Click;
            btnPrintSetup.Click   += btnPrintSetup_Click;
            btnClose.Click        += btnClose_Click;
        }

        // ════════════════════════════════════════════════════════════════════
        // 그리드 컬럼 (15개)
        // ════════════════════════════════════════════════════════════════════
        private void BuildColumns(System.Collections.Generic.List<string> months)
        {
            // Column headers depend on the search window, so the columns are rebuilt on every
            // search.
            dgv.Columns.Clear();
            // 고정 2컬럼
            dgv.Columns.Add(NewCol("품번", 110, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품명", 200, ContentAlignment.MiddleLeft));
            // 월별 12컬럼
            foreach (string ym in months)
            {
                // Turns "202304" into the header "2023-04".
                string label = ym.Substring(0, 4) + "-" + ym.Substring(4, 2);
                dgv.Columns.Add(NewCol(label, 84, ContentAlignment.MiddleRight));
            }
            dgv.Columns.Add(NewCol("합계", 100, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is turned off so a header click cannot move the totals row away from the
            // bottom.
            foreach (DataGridViewColumn col in dgv.Columns) col.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Freezing column 1 also freezes column 0, so both the key and name columns stay
            // visible while the month columns scroll.
            if (dgv.Columns.Count >= 2) dgv.Columns[1].Frozen = true;
        }

        // ════════════════════════════════════════════════════════════════════
        // UI 헬퍼
        // ════════════════════════════════════════════════════════════════════
        private static readonly Font _lblFont = new Font("굴림", 9, FontStyle.Bold);
        private static readonly Font _tbFont  = new Font("굴림", 10, FontStyle.Bold);

        /// <summary>
        /// Draws a label sized to its text plus 14 pixels of padding, with the same style as
        /// AddHdr.
        /// </summary>
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, System.Windows.Forms.TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(l);
        }
        /// <summary>
        /// Fixed-width header label 22 pixels high, placed above the input boxes it spans.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var l = new Label { Text = text, Font = _lblFont, AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            l.SetBounds(x, y, w, 22);
            parent.Controls.Add(l);
        }
        /// <summary>
        /// Places a text box at x and y with the given width, a height of 24 and right-aligned
        /// text.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Right;
        }
        // 그리드 공통 설정
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230); g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            // rowH sets the height of every new row through RowTemplate.
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(247, 249, 252);
        }
        /// <summary>
        /// Any alignment other than MiddleCenter or MiddleRight becomes MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment da = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: da = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight:  da = DataGridViewContentAlignment.MiddleRight;  break;
            }
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width,
                DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black } };
        }
        /// <summary>
        /// Toolbar buttons have a fixed size of 110x32, with the icon on the left and the text on
        /// the right.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32); b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 8, 0);
        }
        /// <summary>
        /// Draws one white letter centred on a new 20x20 transparent bitmap. The bitmap is returned
        /// to the caller, and the button keeps it as its image.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias; g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                using (var f = new Font("굴림", 10, FontStyle.Bold))
                using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // components is disposed only when it was set. The finally block makes sure the
                // base form is disposed even if that call throws.
                if (disposing && components != null) components.Dispose();
            }
            finally { base.Dispose(disposing); }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        private class DarkRenderer   : ToolStripProfessionalRenderer { public DarkRenderer() : base(new DarkColors()) { } }
        /// <summary>
        /// Setting the gradient begin, middle and end to the same colour, and the border to that
        /// colour too, gives the toolbar a flat fill that matches its background.
        /// </summary>
        private class DarkColors     : ProfessionalColorTable {
            public override Color ToolStripGradientBegin  => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd    => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder         => Color.FromArgb(51, 68, 100);
        }
    }
}
