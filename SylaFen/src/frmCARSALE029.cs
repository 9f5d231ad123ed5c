/*
 * Shows a date-ranged list of sales records as a checkable grid with each row's converted
 * kilograms, plus a one-row summary grid holding the overall total and the total of the checked
 * rows. The search panel takes a period, an optional customer and an optional item; the code boxes
 * are filled by the lookup routines and cleared whenever their name boxes change. ProSearch builds
 * a LedgerQuery, fetches rows from the API client when logged in or from the local service
 * otherwise, and fills both grids while keeping each row's kilogram value in a parallel list.
 * Check-box edits and the select and deselect buttons recompute the checked total from that list
 * by row index. Print and Excel export hand both grids to the report helper with period and filter
 * captions, and window bounds persist in the current user's registry.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmCARSALE029 : Form
    {
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER where SaveSettings writes and RestoreSettings reads the
        /// window's left, top, width and height.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCARSALE029";

        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtStYY;
        private TextBox txtStMM;
        private TextBox txtStDD;
        private TextBox txtEdYY;
        private TextBox txtEdMM;
        private TextBox txtEdDD;
        private Button btnStPick;
        private Button btnEdPick;
        private TextBox txtJpNm;
        private TextBox txtJpCd;
        private Button btnPickJp;
        private TextBox txtCustNm;
        private TextBox txtCustCd;
        private Button btnPickCust;
        private Button btnSelectAll;
        private Button btnDeselectAll;
        private DataGridView dgv;
        private DataGridView dgvHap;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Controls are built by InitializeComponent_Impl before the lifecycle handlers are
        /// attached, so MinimumSize is already set when Form_Load restores saved bounds against it.
        /// </summary>
        public frmCARSALE029()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// Bounds are restored in Load, before Shown sets _formShown, so the Resize raised by
        /// SetBounds does not save them straight back; both ends of the date range then start at
        /// today.
        /// </summary>
        private void Form_Load(object sender, EventArgs e) { RestoreSettings(); InitDate(); }
        /// <summary>
        /// Gates Form_Resize so that sizing during construction and load is not persisted.
        /// </summary>
        private bool _formShown = false;
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true; AppFontManager.Apply(this);
            txtCustNm.Focus();
        }
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        { if (WindowState != FormWindowState.Minimized) SaveSettings(); (MdiParent as frmMain)?.RemoveMenuTab("FRMCARSALE029"); }
        private void Form_Resize(object sender, EventArgs e)
        { if (_formShown && WindowState != FormWindowState.Minimized) SaveSettings(); }

        /// <summary>
        /// KeyPreview is on, so these keys work from any focused control; returning true marks the
        /// key handled so it does not reach that control. F9 and F10 do the same as the Print and
        /// Excel toolbar buttons.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintSale029Report(this, dgv, dgvHap, "농산물유통이력신고", BuildPeriodStr(), BuildOptStr()); return true;
                case Keys.F10: GridReportHelper.ExcelExportSale029(this, dgv, dgvHap, "농산물유통이력신고", BuildPeriodStr(), BuildOptStr()); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ════════════════════════════════════════════════════════════
        //  날짜 초기화
        // ════════════════════════════════════════════════════════════
        private void InitDate()
        {
            var now = DateTime.Now;
            txtStYY.Text = now.ToString("yyyy"); txtStMM.Text = now.ToString("MM"); txtStDD.Text = now.ToString("dd");
            txtEdYY.Text = now.ToString("yyyy"); txtEdMM.Text = now.ToString("MM"); txtEdDD.Text = now.ToString("dd");
        }

        // ════════════════════════════════════════════════════════════
        //  매출처 검색
        // ════════════════════════════════════════════════════════════
        private void txtCustNm_KeyDown(object s, KeyEventArgs e)
        {
            // Enter and F1 both run the lookup; SuppressKeyPress keeps the key from reaching the
            // text box.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoCustSearch(); }
            if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); }
        }

        /// <summary>
        /// Any change of the name also clears the code, so an emptied or retyped box does not keep filtering by an
        /// old customer code.
        /// </summary>
        private void txtCustNm_TextChanged(object s, EventArgs e)
        {
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object s, EventArgs e) { DoCustSearch(); }

        /// <summary>
        /// A blank name only returns focus. A found customer fills name and code; an unknown one
        /// shows a warning, clears the code and selects the name for retyping. Exceptions are
        /// logged without a message to the user.
        /// </summary>
        private void DoCustSearch()
        {
            string gongjak = (txtCustNm.Text ?? "").Trim();
            if (gongjak.Length == 0) { txtCustNm.Focus(); return; }

            try
            {
                var result = CarCustSearchHelper.SearchSales(gongjak);
                if (result is null)
                {
                    MessageBox.Show("등록된 매출처가 아닙니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txtCustCd.Text = ""; txtCustNm.SelectAll(); return;
                }
                // Name must be written first: setting it fires txtCustNm_TextChanged, which clears
                // txtCustCd, so the code written afterwards survives.
                txtCustNm.Text = result.Name; txtCustCd.Text = result.Code;
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE029.DoCustSearch", ex); }
        }

        // ════════════════════════════════════════════════════════════
        //  품목 검색
        // ════════════════════════════════════════════════════════════
        private void txtJpNm_KeyDown(object s, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; DoJepumSearch(); }
            if (e.KeyCode == Keys.F1) { e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(); }
        }

        /// <summary>
        /// Any change of the item name also clears the item code, for the same reason as the customer
        /// box.
        /// </summary>
        private void txtJpNm_TextChanged(object s, EventArgs e)
        {
            txtJpCd.Text = "";
        }

        private void btnPickJp_Click(object s, EventArgs e) { DoJepumSearch(); }

        /// <summary>
        /// Unlike the customer lookup, a null result leaves both boxes as they were and shows no
        /// message.
        /// </summary>
        private void DoJepumSearch()
        {
            string name = (txtJpNm.Text ?? "").Trim();
            if (name.Length == 0) { txtJpNm.Focus(); return; }
            try
            {
                var result = JepumSearchHelper.SearchAll(name, this);
                if (result is null) return;
                // Same order as the customer lookup: the name change clears the code, then the
                // code is written.
                txtJpNm.Text = result.JpNm;
                txtJpCd.Text = result.JpCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmCARSALE029.DoJepumSearch", ex); }
        }

        // ════════════════════════════════════════════════════════════
        //  조회
        // ════════════════════════════════════════════════════════════
        private void ProSearch()
        {
            // Month and day are padded to two digits before the fields are concatenated, so
            // "2024"+"3"+"5" gives "20240305".
            string stDate = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // End date is built like the start; a two-digit year such as "24" with "3" and "5"
            // gives "240305", which the outer PadLeft turns into "00240305".
            string edDate = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // Blank code boxes are passed as null rather than empty; a name typed without a
            // successful lookup has no code and so adds nothing to the query.
            string custCd = (txtCustCd.Text ?? "").Trim();
            string jpCd = (txtJpCd.Text ?? "").Trim();
            _ = AppGlobals.CarSaupCD;

            var query = new LedgerQuery
            {
                Saup = AppGlobals.CarSaupCD,
                StartYmd = stDate,
                EndYmd = edDate,
                CustCd = custCd.Length > 0 ? custCd : null,
                JpCd = jpCd.Length > 0 ? jpCd : null
            };

            try
            {
                Cursor = Cursors.WaitCursor;
                // Both grids and the kilogram list are cleared together before fetching, so row i
                // of dgv and entry i of _kgValues stay aligned; after an empty or failed search
                // all three remain empty.
                dgv.SuspendLayout(); dgv.Rows.Clear();
                dgvHap.SuspendLayout(); dgvHap.Rows.Clear();
                _kgValues.Clear();

                // With a logged-in API session the rows come from its call, waited on
                // synchronously; otherwise a CarSalesService over the local connection provider
                // runs the same query.
                var list = QuatafenApiClient.Instance.IsLoggedIn
                    ? QuatafenApiClient.Instance.GetCarDistributionHistoryAsync(query).GetAwaiter().GetResult()
                    : new CarSalesService(new CarSalesRepository(WinFormsDbConnectionProvider.Instance)).GetDistributionHistory(query);

                // On an empty result the method returns early, but the finally block still resumes
                // layout and resets the cursor.
                if (list.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                decimal totalKg = 0;
                foreach (var r in list)
                {
                    // Missing kg_020 or totqty_120 count as zero; the converted kilograms are
                    // their product, e.g. 2.5 × 40 = 100.
                    decimal kg020 = r.kg_020 ?? 0;
                    decimal totqty = r.totqty_120 ?? 0;
                    decimal envKg = kg020 * totqty;
                    _kgValues.Add(envKg);
                    // Every row starts checked; dashes are stripped from the tax number, zip and
                    // phone fields, and nulls become empty strings. The twelve values must follow
                    // the column order built in InitializeComponent_Impl. FmtKg shows zero as
                    // blank and otherwise groups thousands with up to two decimals, e.g. 1234.567
                    // as "1,234.57".
                    dgv.Rows.Add(
                        true,
                        (r.custtype ?? "").Trim(),
                        ReplaceAll((r.taxno ?? "").Trim(), "-", ""),
                        (r.custupte ?? "").Trim(),
                        (r.sangho ?? "").Trim(),
                        ReplaceAll((r.zip1 ?? "").Trim(), "-", ""),
                        (r.addr ?? "").Trim(),
                        (r.repname ?? "").Trim(),
                        ReplaceAll((r.telno1 ?? "").Trim(), "-", ""),
                        ReplaceAll((r.telno2 ?? "").Trim(), "-", ""),
                        (r.ymd ?? "").Trim(),
                        FmtKg(envKg)
                    );
                    totalKg += envKg;
                }

                // Both summary cells start with the full total because every row was added
                // checked; RecalcSelectedSum later rewrites only the second cell.
                dgvHap.Rows.Add(FmtKg(totalKg), FmtKg(totalKg));
                var tR = dgvHap.Rows[0];
                tR.DefaultCellStyle.BackColor = Color.FromArgb(255, 245, 220);
                tR.DefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                tR.DefaultCellStyle.ForeColor = Color.Black;
                // dgv has AllowUserToAddRows off, so its row count equals the number of records.
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}건";
            }
            catch (Exception ex)
            {
                // Errors are logged and shown with their message; the grids stay as far as they
                // were filled.
                ErrorLogger.Log("frmCARSALE029.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs on success, empty result and error alike.
                dgv.ResumeLayout(); dgvHap.ResumeLayout(); Cursor = Cursors.Default;
            }
        }

        // ════════════════════════════════════════════════════════════
        //  합계 재계산 (체크됨만)
        // ════════════════════════════════════════════════════════════
        private readonly List<decimal> _kgValues = new List<decimal>();

        /// <summary>
        /// Only changes in the check column (index 0) of real rows trigger a recount; header cells
        /// report RowIndex -1.
        /// </summary>
        private void dgv_CellValueChanged(object s, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex != 0) return;
            RecalcSelectedSum();
        }

        /// <summary>
        /// A check-box click otherwise stays uncommitted until the cell loses focus; committing at
        /// once raises CellValueChanged right away, so the selected total follows each click.
        /// </summary>
        private void dgv_CurrentCellDirtyStateChanged(object s, EventArgs e)
        {
            if (dgv.IsCurrentCellDirty && dgv.CurrentCell is DataGridViewCheckBoxCell)
                dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Adds _kgValues[i] for each checked row i, stopping at the end of the list, and writes
        /// the result to the second summary cell. With no summary row, as before a search or after
        /// an empty one, it does nothing. Example: rows of 25, 100 and 40 kg with the middle one
        /// unchecked give 65.
        /// </summary>
        private void RecalcSelectedSum()
        {
            if (dgvHap.Rows.Count == 0) return;
            decimal sum = 0;
            for (int i = 0; i < dgv.Rows.Count; i++)
            {
                if (i >= _kgValues.Count) break;
                var cb = dgv.Rows[i].Cells[0].Value;
                // Only a boxed true counts; a null or false cell adds nothing.
                if (cb is bool b && b) sum += _kgValues[i];
            }
            dgvHap.Rows[0].Cells[1].Value = FmtKg(sum);
        }

        private void btnSelectAll_Click(object s, EventArgs e)
        {
            // Each assignment raises CellValueChanged and a recount; the final call refreshes the
            // selected total once more after the loop, including when there are no rows.
            for (int i = 0; i < dgv.Rows.Count; i++) dgv.Rows[i].Cells[0].Value = true;
            RecalcSelectedSum();
        }

        private void btnDeselectAll_Click(object s, EventArgs e)
        {
            for (int i = 0; i < dgv.Rows.Count; i++) dgv.Rows[i].Cells[0].Value = false;
            RecalcSelectedSum();
        }

        // ════════════════════════════════════════════════════════════
        //  헬퍼
        // ════════════════════════════════════════════════════════════
        private static string FmtKg(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");
        /// <summary>
        /// Null input yields an empty string; used here to strip dashes, so "12-34" becomes "1234".
        /// </summary>
        private static string ReplaceAll(string s, string old, string repl) => s?.Replace(old, repl) ?? "";

        /// <summary>
        /// Uses the same padding as ProSearch but joins with dashes, e.g. 2024/3/5 to 2024/3/31
        /// reads "2024-03-05 ~ 2024-03-31". It reads the boxes at print time, not the period of the
        /// last search.
        /// </summary>
        private string BuildPeriodStr()
        {
            string sy = txtStYY.Text.Trim(), sm = txtStMM.Text.Trim().PadLeft(2, '0'), sd = txtStDD.Text.Trim().PadLeft(2, '0');
            string ey = txtEdYY.Text.Trim(), em = txtEdMM.Text.Trim().PadLeft(2, '0'), ed = txtEdDD.Text.Trim().PadLeft(2, '0');
            return $"{sy}-{sm}-{sd} ~ {ey}-{em}-{ed}";
        }

        /// <summary>
        /// The caption lists the customer filter, then the item filter, each with its code in
        /// parentheses when a lookup filled it, joined by three spaces; with neither name the
        /// result is empty.
        /// </summary>
        private string BuildOptStr()
        {
            var parts = new List<string>();

            // ★ 매출처 → 품목 순
            string cust = (txtCustNm.Text ?? "").Trim(), custCode = (txtCustCd.Text ?? "").Trim();
            string item = (txtJpNm.Text ?? "").Trim(), itemCode = (txtJpCd.Text ?? "").Trim();

            if (cust.Length > 0) parts.Add(custCode.Length > 0 ? $"매출처:{cust}({custCode})" : $"매출처:{cust}");
            if (item.Length > 0) parts.Add(itemCode.Length > 0 ? $"상품:{item}({itemCode})" : $"상품:{item}");

            return string.Join("   ", parts);
        }

        // ════════════════════════════════════════════════════════════
        //  툴바
        // ════════════════════════════════════════════════════════════
        private void btnSearch_Click(object s, EventArgs e) => ProSearch();
        /// <summary>
        /// Print and export take the grids as they stand, including check states, with captions
        /// built from the current box contents.
        /// </summary>
        private void btnPrint_Click(object s, EventArgs e) => GridReportHelper.PrintSale029Report(this, dgv, dgvHap, "농산물유통이력신고", BuildPeriodStr(), BuildOptStr());
        private void btnExcel_Click(object s, EventArgs e) => GridReportHelper.ExcelExportSale029(this, dgv, dgvHap, "농산물유통이력신고", BuildPeriodStr(), BuildOptStr());
        private void btnPrintSetup_Click(object s, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object s, EventArgs e) => Close();

        /// <summary>
        /// Shared Enter handler for the six date boxes and the two code boxes: it finds the sender
        /// in viewFlow, runs ProSearch when the sender is a code box, then focuses and selects the
        /// next box. txtCustCd is last, so Enter there only searches. The name boxes are listed but
        /// have their own KeyDown handlers, so Enter in them runs a lookup instead.
        /// </summary>
        private void ymd_KeyDown(object s, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return; e.SuppressKeyPress = true;
            TextBox[] viewFlow = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtJpNm, txtJpCd, txtCustNm, txtCustCd };
            for (int _ = 0; _ <= viewFlow.Length - 1; _++)
            {
                if (ReferenceEquals(s, viewFlow[_])) { if (ReferenceEquals(s, txtCustCd) || ReferenceEquals(s, txtJpCd)) { ProSearch(); }
                    if (_ + 1 < viewFlow.Length) { viewFlow[_ + 1].Focus(); viewFlow[_ + 1].SelectAll(); } return; }
            }
        }

        /// <summary>
        /// BeginInvoke queues SelectAll to run after the current focus handling finishes, so the
        /// whole text ends up selected when the box is entered.
        /// </summary>
        private void txt_Enter(object s, EventArgs e) { if (s is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll())); }

        // ════════════════════════════════════════════════════════════
        //  레지스트리
        // ════════════════════════════════════════════════════════════
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens or creates the key; the four bounds are stored as DWORD
                // values, and any registry error is ignored.
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT); if (key == null) return;
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord); key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord); key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // Without a saved key the size set in code stays. Otherwise missing values fall
                // back to 60, 60, 1500 and 800, and width and height are raised to at least
                // MinimumSize (1400 × 700), so a saved width of 1200 opens at 1400.
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT); if (key == null) return;
                SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 60)), Conversions.ToInteger(key.GetValue("FORM_TOP", 60)),
                    Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1500)), MinimumSize.Width), Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
            }
            catch { }
        }

        // ════════════════════════════════════════════════════════════
        //  UI
        // ════════════════════════════════════════════════════════════
        private void InitializeComponent_Impl()
        {
            // All controls are created and their handlers wired before layout starts, so every
            // event is in place by the time the form loads.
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

            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            // Only the date boxes are wired in this loop; the code boxes get ymd_KeyDown below,
            // while the name boxes get lookup handlers and clear their code boxes on any text
            // change.
            foreach (var tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
            {
                tb.KeyDown += ymd_KeyDown;
                tb.Enter += txt_Enter;
            }
            txtJpNm.KeyDown += txtJpNm_KeyDown; txtJpNm.TextChanged += txtJpNm_TextChanged; txtJpNm.Enter += txt_Enter;
            txtJpCd.KeyDown += ymd_KeyDown; txtJpCd.Enter += txt_Enter;
            btnPickJp.Click += btnPickJp_Click;
            txtCustNm.KeyDown += txtCustNm_KeyDown; txtCustNm.TextChanged += txtCustNm_TextChanged; txtCustNm.Enter += txt_Enter;
            txtCustCd.KeyDown += ymd_KeyDown; txtCustCd.Enter += txt_Enter;
            btnPickCust.Click += btnPickCust_Click;
            btnSelectAll.Click += btnSelectAll_Click;
            btnDeselectAll.Click += btnDeselectAll_Click;
            dgv.CellValueChanged += dgv_CellValueChanged;
            dgv.CurrentCellDirtyStateChanged += dgv_CurrentCellDirtyStateChanged;

            SuspendLayout();
            Text = "농산물유통이력신고"; Tag = "FRMCARSALE029";
            BackColor = Color.FromArgb(240, 242, 248); AutoScaleMode = AutoScaleMode.None;
            // KeyPreview lets ProcessCmdKey see shortcuts first; MinimumSize has to be set here
            // because RestoreSettings clamps saved sizes against it.
            MinimumSize = new Size(1400, 700); KeyPreview = true; Size = new Size(1500, 800);

            tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });

            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = SaleReportHelper.PanelBg;
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
            // The item filter is placed at x 588 and the customer filter at 328, so on screen the
            // customer filter sits to the left of the item filter.
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 588, 1, 23, txtJpNm, txtJpCd, btnPickJp, 200, 60, false);
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 328, 1, 23, txtCustNm, txtCustCd, btnPickCust, 200, 60, false);
            StyleSelBtn(btnSelectAll, "전체선택", new System.Drawing.Point(856, 1), new Size(100, 22));
            StyleSelBtn(btnDeselectAll, "전체해제", new System.Drawing.Point(856, 25), new Size(100, 22));
            pnlSearch.Controls.Add(btnSelectAll); pnlSearch.Controls.Add(btnDeselectAll);

            // The summary grid lives inside the search panel, right of the select buttons; column
            // 0 holds the overall total and column 1 the checked total.
            ConfigGrid(dgvHap); dgvHap.Location = new System.Drawing.Point(962, 1); dgvHap.Size = new Size(300, 46);
            dgvHap.Columns.Add(NewCol("전체합계", 120, ContentAlignment.MiddleRight));
            dgvHap.Columns.Add(NewCol("선택합계", 120, ContentAlignment.MiddleRight));
            foreach (DataGridViewColumn c in dgvHap.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
            dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
            pnlSearch.Controls.Add(dgvHap);

            // ConfigGrid makes grids read-only; dgv is reopened for editing while every column but
            // the check column is built read-only, so only the check boxes can change.
            ConfigGrid(dgv); dgv.Dock = DockStyle.Fill; dgv.ReadOnly = false;
            // This is column 0, the one dgv_CellValueChanged and RecalcSelectedSum read.
            var chk = new DataGridViewCheckBoxColumn { HeaderText = "선택", Width = 50 };
            chk.DefaultCellStyle = new DataGridViewCellStyle { Alignment = DataGridViewContentAlignment.MiddleCenter };
            dgv.Columns.Add(chk);

            dgv.Columns.Add(NewROCol("거래유형", 80, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("사업자번호", 110, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("차량등록번호", 95, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("상호", 180, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewROCol("우편번호", 65, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("주소", 280, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewROCol("대표자", 70, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("전화번호", 100, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("휴대번호", 100, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("거래일자", 85, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewROCol("환산kg", 70, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Sorting is off so row positions stay in step with _kgValues, which RecalcSelectedSum
            // reads by index.
            foreach (DataGridViewColumn col in dgv.Columns) col.SortMode = DataGridViewColumnSortMode.NotSortable;

            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // dgv is added first, so WinForms docking lays it out last and it fills the space left
            // by the toolbar, search panel and status bar.
            Controls.Add(dgv); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD); DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
            ResumeLayout(false); PerformLayout();
        }

        /// <summary>
        /// Shared look for both grids; it also sets ReadOnly, which dgv overrides after calling it.
        /// </summary>
        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10F, FontStyle.Bold); g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None; g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28; g.RowTemplate.Height = 28;
            var h = g.ColumnHeadersDefaultCellStyle;
            h.BackColor = Color.FromArgb(51, 68, 100); h.ForeColor = Color.White;
            h.Font = AppFontManager.GridRowFont(FontStyle.Bold); h.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        /// <summary>
        /// Only MiddleCenter and MiddleRight are mapped; any other ContentAlignment becomes
        /// MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment dga = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: dga = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: dga = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = dga, ForeColor = Color.Black } };
        }

        /// <summary>
        /// Same as NewCol with the column locked, so edits in dgv are limited to the check column.
        /// </summary>
        private DataGridViewTextBoxColumn NewROCol(string text, int width, ContentAlignment align)
        { var c = NewCol(text, width, align); c.ReadOnly = true; return c; }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt; btn.AutoSize = false; btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10F, FontStyle.Bold); btn.ForeColor = Color.White;
            btn.BackColor = bg; btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        private void StyleSelBtn(Button btn, string txt, System.Drawing.Point loc, Size sz)
        {
            btn.Text = txt; btn.Location = loc; btn.Size = sz;
            btn.Font = new Font("굴림", 10F, FontStyle.Bold); btn.ForeColor = Color.White;
            btn.BackColor = Color.FromArgb(80, 110, 150); btn.FlatStyle = FlatStyle.Flat; btn.FlatAppearance.BorderSize = 0;
        }

        /// <summary>
        /// components is disposed only on an explicit dispose; the base form is disposed even if
        /// that throws.
        /// </summary>
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        { try { if (disposing && components != null) components.Dispose(); } finally { base.Dispose(disposing); } }

        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }
    }
}
