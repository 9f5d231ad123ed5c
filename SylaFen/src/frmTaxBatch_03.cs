/*
 * Builds a monthly summary grid from WJ110_VIEW_SUM for one year-month, with optional filters from
 * four combo boxes, and remembers the window's position and size between sessions. The constructor
 * builds the controls and wires form events. Load restores the saved bounds, defaults the year and
 * month to today and fills the combos. F6 or the search button runs ProSearch, which writes three
 * rows per code (매입, 발행, 미발행) and three total rows at the end. Print and Excel export hand the
 * grid and the text from BuildCond to GridReportHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    /// <summary>매입집계자료 — 매입처 단위 집계(WJ110_VIEW_SUM).
    /// 매입·발행·미발행 과세/면세 합계.</summary>
    public partial class frmTaxBatch_03 : Form
    {
        /// <summary>
        /// Key under HKEY_CURRENT_USER that SaveSettings writes and RestoreSettings reads.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmTaxBatch_03";
        /// <summary>
        /// Set only in Form_Shown; until then Form_Resize does not save, so resizes during
        /// construction and Load, including RestoreSettings' own SetBounds, cannot overwrite the
        /// stored bounds.
        /// </summary>
        private bool _formShown;

        // columns
        private const int G_CODE = 0, G_SANGHO = 1, G_GUBUN = 2, G_TAX = 3, G_FREE = 4, G_HAP = 5;

        public frmTaxBatch_03()
        {
            // InitializeComponent is empty; InitializeComponent_Impl creates every control, so it
            // must run before the Load handler touches txtYY, txtMM or the combos.
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        // ================================================================
        //  Form events
        // ================================================================
        private void Form_Load(object sender, EventArgs e)
        {
            // Only the window bounds are restored; the filters always start from the defaults set
            // below.
            RestoreSettings();
            var now = DateTime.Now;
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            LoadCombos();
        }
        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window's Location and size are not its normal bounds, so they are not
            // saved.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMTAXBATCH_03");
        }
        private void Form_Resize(object sender, EventArgs e)
        {
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }
        /// <summary>
        /// Runs before the focused control sees the key, so the shortcuts work while typing in a
        /// text box or combo; returning true consumes the key, and any other key goes to the base
        /// handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "매입집계자료", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "매입집계자료", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ================================================================
        //  Combos
        // ================================================================
        private void LoadCombos()
        {
            // A database failure is only logged; the three combos then stay empty, while cboGbVat
            // is still filled because it is outside the try.
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Each query returns code and name columns, which Dapper maps by position into
                    // the tuple; gubun_010 'P' rows fill cboBuse and 'C' rows fill cboCar.
                    FillCombo(cboBuse, Dapper.SqlMapper.AsList<System.ValueTuple<string, string>>(Dapper.SqlMapper.Query<System.ValueTuple<string, string>>(cn,
                        "SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010", new { S = AppGlobals.SaupCd })));
                    FillCombo(cboCar, Dapper.SqlMapper.AsList<System.ValueTuple<string, string>>(Dapper.SqlMapper.Query<System.ValueTuple<string, string>>(cn,
                        "SELECT code_010 AS code, name_010 AS name FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010", new { S = AppGlobals.SaupCd })));
                    // Only sacd_050 values whose first character is 0 through 6 are listed.
                    FillCombo(cboSa, Dapper.SqlMapper.AsList<System.ValueTuple<string, string>>(Dapper.SqlMapper.Query<System.ValueTuple<string, string>>(cn,
                        "SELECT sacd_050 AS code, sanm_050 AS name FROM WJ050 WHERE saup_050=@S AND SUBSTRING(sacd_050,1,1) IN ('0','1','2','3','4','5','6') ORDER BY sacd_050", new { S = AppGlobals.SaupCd })));
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmTaxBatch_03.LoadCombos", ex); }
            // Fixed list; index 0 means no filter, as GbVatVal returns "" for it.
            cboGbVat.Items.Clear(); cboGbVat.Items.AddRange(new object[] { "(전체)", "월발행", "일발행", "구간" }); cboGbVat.SelectedIndex = 0;
        }

        private static void FillCombo(ComboBox cbo, List<(string code, string name)> rows)
        {
            cbo.Items.Clear();
            // The leading blank item displays "(전체)" and makes CboVal return "", which the search
            // SQL treats as no filter.
            cbo.Items.Add(new ComboItem("", ""));
            // Null codes or names become "" before trimming.
            foreach (var r in rows) cbo.Items.Add(new ComboItem((r.code ?? "").Trim(), (r.name ?? "").Trim()));
            cbo.SelectedIndex = 0;
        }
        /// <summary>
        /// Returns "" when nothing is selected or the item is not a ComboItem.
        /// </summary>
        private static string CboVal(ComboBox cbo) { return cbo.SelectedItem is ComboItem it ? it.Code : ""; }

        /// <summary>구분: (전체)=조건 없음, 그 외는 선택한 구분 텍스트. SQL `AND gbvat=@GB`.</summary>
        private string GbVatVal() { return cboGbVat.SelectedIndex > 0 ? cboGbVat.Text.Trim() : ""; }

        // ================================================================
        //  Month calendar popup
        // ================================================================
        private void btnCal_Click(object sender, EventArgs e)
        {
            SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
        }

        // ================================================================
        //  Search
        // ================================================================
        private void ProSearch()
        {
            // Conversion.Val reads the leading numeric part, so "2024" gives 2024 and non-numeric
            // text gives 0, which then fails the check below.
            int y = (int)System.Math.Round(Conversion.Val(txtYY.Text.Trim()));
            int m = (int)System.Math.Round(Conversion.Val(txtMM.Text.Trim()));
            // The year has only a lower bound; the month must be 1 to 12.
            if (y < 1900 || m < 1 || m > 12)
            {
                MessageBox.Show("작성년월을 확인하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtYY.Focus(); return;
            }
            // For example, y=2024 and m=3 give "202403", which is compared with the first six
            // characters of ymd.
            string ym = $"{y:0000}{m:00}";
            try
            {
                Cursor = Cursors.WaitCursor;
                // Rows are cleared before the query, so a failed query leaves the grid empty.
                dgv.SuspendLayout(); dgv.Rows.Clear();
                decimal sumTax=0, sumFree=0, sumIssTax=0, sumIssFree=0, sumUnTax=0, sumUnFree=0;

                using (var cn = DbHelper.GetMainConnection())
                {
                    // Each "@X='' OR" clause turns an empty filter into no condition. Rows where
                    // all three amount pairs sum to zero are dropped, with ISNULL counting NULL as
                    // 0.
                    foreach (var q in Dapper.SqlMapper.AsList<QRow>(Dapper.SqlMapper.Query<QRow>(cn,
                        @"SELECT custcd, sangho, sehap, bihap, gisehap, gibihap, crsehap, crbihap
   FROM WJ110_VIEW_SUM
  WHERE saup=@S AND SUBSTRING(ymd,1,6)=@YM
    AND (@BUSE='' OR buse=@BUSE) AND (@CAR='' OR car=@CAR) AND (@SA='' OR sacd=@SA)
    AND (@GB='' OR gbvat=@GB)
    AND (ISNULL(sehap,0)+ISNULL(bihap,0)<>0 OR ISNULL(gisehap,0)+ISNULL(gibihap,0)<>0
         OR ISNULL(crsehap,0)+ISNULL(crbihap,0)<>0)
  ORDER BY sangho ASC",
                        new { S = AppGlobals.SaupCd, YM = ym, BUSE = CboVal(cboBuse), CAR = CboVal(cboCar), SA = CboVal(cboSa), GB = GbVatVal() })))
                    {
                        // NULL amounts become 0 so the sums below stay numeric.
                        decimal c = q.sehap ?? 0m, b = q.bihap ?? 0m, gc = q.gisehap ?? 0m, gb = q.gibihap ?? 0m, crc = q.crsehap ?? 0m, crb = q.crbihap ?? 0m;
                        string custcd = (q.custcd ?? "").Trim(), sangho = (q.sangho ?? "").Trim();

                        // Only the first of the three rows carries the code and name; the third is
                        // shaded gray.
                        AddRow(custcd, sangho, "매입", c, b, false);
                        AddRow("", "", "발행", gc, gb, false);
                        AddRow("", "", "미발행", crc, crb, true);

                        sumTax += c; sumFree += b; sumIssTax += gc; sumIssFree += gb; sumUnTax += crc; sumUnFree += crb;
                    }
                }

                // Total rows are added only when at least one record produced rows.
                if (dgv.Rows.Count > 0)
                {
                    AddRow("", "합계", "매입", sumTax, sumFree, true, total: true);
                    AddRow("", "", "발행", sumIssTax, sumIssFree, true, total: true);
                    AddRow("", "", "미발행", sumUnTax, sumUnFree, true, total: true);
                }

                // Counts records as (rows − 3) / 3: five records give 15 + 3 = 18 rows and a count
                // of 5. With an empty grid, (0 − 3) / 3 = −1, which Math.Max turns into 0.
                lblStatus.Text = $"  조회 완료 — {ym}   매입처 {Math.Max(0, (dgv.Rows.Count - 3) / 3)}곳";
                // Shown after the status text is updated, so the status still reports the month
                // searched.
                if (dgv.Rows.Count == 0) MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (SqlException ex) when (ex.Number == 208)
            {
                // SQL Server error 208 means an object name could not be resolved, so a missing
                // view gets its own message instead of the generic one.
                ErrorLogger.Log("frmTaxBatch_03.ProSearch", ex);
                MessageBox.Show("매입집계 뷰(WJ110_VIEW_SUM)가 DB에 없습니다.\r\n운영 DB에 매입집계 뷰 생성이 필요합니다(현재 매출측 WJ120_VIEW_*만 존재).", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex) { ErrorLogger.Log("frmTaxBatch_03.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, this.Text); }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        /// <summary>
        /// Dapper maps result columns to these properties by name; the amounts are nullable so NULL
        /// values map without error.
        /// </summary>
        private class QRow
        {
            public string custcd { get; set; } public string sangho { get; set; }
            public decimal? sehap { get; set; } public decimal? bihap { get; set; }
            public decimal? gisehap { get; set; } public decimal? gibihap { get; set; }
            public decimal? crsehap { get; set; } public decimal? crbihap { get; set; }
        }

        /// <summary>
        /// When total is true it takes precedence over gray: the row gets a bold font and a bluish
        /// background.
        /// </summary>
        private void AddRow(string code, string sangho, string gubun, decimal tax, decimal free, bool gray, bool total = false)
        {
            // Cell order follows the column constants G_CODE to G_HAP; the last cell sums the raw
            // decimals before Fmt formats each value.
            int r = dgv.Rows.Add(code, sangho, gubun, Fmt(tax), Fmt(free), Fmt(tax + free));
            if (total)
            {
                var st = dgv.Rows[r].DefaultCellStyle; st.BackColor = Color.FromArgb(232, 238, 250); st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            }
            else if (gray)
            {
                dgv.Rows[r].DefaultCellStyle.BackColor = Color.FromArgb(238, 240, 244);
            }
        }

        /// <summary>원 단위 금액 표시.</summary>
        private static string Fmt(decimal v) { return QtyRule.Won(v).ToString("#,##0"); }

        /// <summary>
        /// Caption for printing and Excel export; the year-month text is always included, and each
        /// filter only when it is set.
        /// </summary>
        private string BuildCond()
        {
            // Uses the text as typed, without the validation that ProSearch applies.
            var parts = new System.Collections.Generic.List<string> { $"작성년월 {txtYY.Text}-{txtMM.Text}" };
            if (!string.IsNullOrEmpty(CboVal(cboBuse))) parts.Add($"영업부서 {cboBuse.Text}");
            if (!string.IsNullOrEmpty(CboVal(cboCar))) parts.Add($"배송 {cboCar.Text}");
            if (!string.IsNullOrEmpty(CboVal(cboSa))) parts.Add($"사원 {cboSa.Text}");
            if (!string.IsNullOrEmpty(GbVatVal())) parts.Add($"구분 {cboGbVat.Text}");
            return string.Join("   ", parts);
        }

        /// <summary>
        /// These click handlers do the same as the F6, F9, F10, F12 and Escape keys in
        /// ProcessCmdKey.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintGrid(this, dgv, "매입집계자료", BuildCond()); }
        private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExport(this, dgv, "매입집계자료", BuildCond()); }
        private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e) { Close(); }

        /// <summary>(전체) 표시용 단순 항목.</summary>
        private class ComboItem
        {
            public readonly string Code, Name;
            public ComboItem(string c, string n) { Code = c; Name = n; }
            /// <summary>
            /// The blank item shows "(전체)"; any other item shows its code, a space, then its name.
            /// </summary>
            public override string ToString() { return (!string.IsNullOrEmpty(Code) ? Code + " " + Name : "(전체)"); }
        }

        /// <summary>
        /// Paints the toolbar with the colors from DarkColors.
        /// </summary>
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// The gradient colors and the border are all the same, so the toolbar draws as one
            /// flat color.
            /// </summary>
            public override Color ToolStripGradientBegin { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripGradientMiddle { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripGradientEnd { get { return Color.FromArgb(51, 68, 100); } }
            public override Color ToolStripBorder { get { return Color.FromArgb(51, 68, 100); } }
        }

        // ================================================================
        //  Settings / Format
        // ================================================================
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key, or creates it the first time, and each bound is
                // stored as a DWORD.
                using (var key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key is null) return;
                    key.SetValue("FORM_LEFT", Location.X, RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Location.Y, RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }
        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null before anything has been saved, and the form then keeps
                // the size set in InitializeComponent_Impl.
                using (var key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key is null) return;
                    // Missing values default to 40, 40, 1000 and 700, and width and height are
                    // raised to at least MinimumSize. A value that cannot be converted throws
                    // before SetBounds, so the empty catch leaves the bounds unchanged.
                    SetBounds(Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                        Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1000)), MinimumSize.Width),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 700)), MinimumSize.Height));
                }
            }
            catch { }
        }
    }
}
