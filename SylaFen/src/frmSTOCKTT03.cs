/*
 * Compares counted stock with book stock for a chosen date, center, classification chain and item,
 * and prints or exports the result grid. Load restores the window bounds from the registry, fills
 * the combos and puts today's date in the date boxes. ProSearch runs from F6, the search button or
 * an item lookup. It builds a StockQuery, reads rows from the local repository or, once the API
 * client is logged in, from the API, and then fills the grid and three amount totals. When box
 * display is on, each quantity column is hidden behind a box/each pair filled per row from the
 * pack count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using Dapper;

namespace SylaFen
{
    /// <summary>
    ///  실사과부족현황 (frmSTOCKTT03) — 실사와 현재고를 비교해 과부족을 본다.
    ///  조회일·물류센터·분류·품목·조회조건(과부족)으로 조회하고 인쇄/엑셀로 내보낸다.
    /// </summary>
    [DesignerGenerated()]
    public partial class frmSTOCKTT03 : Form
    {
        /// <summary>
        /// Per-user key under HKEY_CURRENT_USER. SaveSettings writes the window position and size
        /// here and RestoreSettings reads them back.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmSTOCKTT03";
        /// <summary>
        /// These static fonts are shared by every instance of the form. AddLbl and AddHdr use the
        /// label font, and StyleTb and StyleCbo use the input font.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);
        /// <summary>
        /// Set only in Form_Shown. Until then Form_Resize skips saving, so the SetBounds call that
        /// RestoreSettings makes during Load is not written straight back.
        /// </summary>
        private bool _formShown;
        private bool _loadingSort;                  // 분류 콤보 연쇄 로드 중 SelectedIndexChanged 억제
        /// <summary>
        /// Hooks up the lifecycle handlers once the controls exist. The control event handlers are
        /// attached by the property setters at the bottom, when InitializeComponent_Impl assigns
        /// each control.
        /// </summary>
        public frmSTOCKTT03()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }
        /// <summary>
        /// Order matters: the bounds are restored first, then the combos are filled, then the date
        /// boxes get today's date.
        /// </summary>
        private void Form_Load(object sender, EventArgs e) { RestoreSettings(); LoadCombos(); InitDateInputs(); }
        private void Form_Shown(object sender, EventArgs e) { _formShown = true; txtYY.Focus(); }
        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Bounds are skipped while minimized so a minimized position is never stored. The main
            // window's tab is then removed using the same key as this form's Tag.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMSTOCKTT03");
        }
        private void Form_Resize(object sender, EventArgs e)
        {
            // Ignores resizes before the form is shown and while it is minimized. Every other
            // resize or maximize writes the bounds at once.
            if (!_formShown || WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }
        /// <summary>
        /// These keys work whichever control has focus. Each handled key returns true, so the
        /// focused control never sees it, and any other key goes to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.F9: GridReportHelper.PrintGrid(this, dgv, "실사과부족현황", BuildCond()); return true;
                case Keys.F10: GridReportHelper.ExcelExport(this, dgv, "실사과부족현황", BuildCond()); return true;
                case Keys.F12: AppGlobals.ShowPrinterSetupDialog(this); return true;
                case Keys.Escape: Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #region 조회일
        /// <summary>
        /// Fills the three date boxes from the local clock, with month and day zero-padded to two
        /// digits.
        /// </summary>
        private void InitDateInputs() { var d = DateTime.Now; txtYY.Text = d.ToString("yyyy"); txtMM.Text = d.ToString("MM"); txtDD.Text = d.ToString("dd"); }
        /// <summary>
        /// The picker writes into the same three boxes that ProSearch reads.
        /// </summary>
        private void btnCal_Click(object sender, EventArgs e) { SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD); }
        #endregion

        #region 콤보
        /// <summary>
        /// Refills the center and major-classification combos from the main database with the flag
        /// raised, so clearing and adding items does not start the cascade. Each classification
        /// combo starts with an empty entry meaning no filter. The center combo has no empty entry,
        /// so its first center is selected whenever any exist. A failed query is logged and keeps
        /// whatever items were already added.
        /// </summary>
        private void LoadCombos()
        {
            _loadingSort = true;
            try
            {
                cboCenterCd.Items.Clear();
                cboSort1.Items.Clear(); cboSort1.Items.Add("");
                cboSort2.Items.Clear(); cboSort2.Items.Add("");
                cboSort3.Items.Clear(); cboSort3.Items.Add("");

                using (var conn = DbHelper.GetMainConnection())
                {
                    // Lists only centers of the current business unit with gubun_010 = 'M',
                    // ordered by code. Items are stored as "code name" so CodeOf can split them
                    // again.
                    const string Q = @"SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010";
                    foreach (var r in conn.Query<(string Code, string Name)>(Q, new { S = AppGlobals.SaupCd }).AsList())
                        cboCenterCd.Items.Add((r.Code + " " + r.Name).Trim());

                    // Major classifications are read without a business-unit filter and ordered by
                    // name.
                    foreach (var r in conn.Query<(string Code, string Name)>(
                        "SELECT code_021, name_021 FROM WJ021 ORDER BY name_021 ASC").AsList())
                        cboSort1.Items.Add((r.Code + " " + r.Name).Trim());
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT03.LoadCombos", ex); }
            finally { _loadingSort = false; }

            // These run after the flag is cleared. Moving cboSort1 from no selection to index 0
            // raises its handler, which finds an empty code and just resets the lower combos.
            if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
            cboSort1.SelectedIndex = 0; cboSort2.SelectedIndex = 0; cboSort3.SelectedIndex = 0;

            // Index 1, "과부족", makes ProSearch ask for discrepancy rows only; the empty entry asks
            // for all rows.
            cboSearch.Items.Clear(); cboSearch.Items.AddRange(new object[] { "", "과부족" });
            cboSearch.SelectedIndex = 1;
        }

        /// <summary>"코드 명칭" 형식에서 코드만 잘라낸다. 빈 값은 "".</summary>
        private static string CodeOf(ComboBox cbo)
        {
            // Example: "01 Food" gives "01", text without a space is returned whole, and the empty
            // no-filter entry gives "".
            var s = (cbo.Text ?? "").Trim();
            if (s.Length == 0) return "";
            int i = s.IndexOf(' ');
            return i <= 0 ? s : s.Substring(0, i);
        }

        /// <summary>
        /// Rebuilds the middle and minor lists when the major classification changes, and both drop
        /// back to their empty entry. With the flag held, setting cboSort2.SelectedIndex here does
        /// not run cboSort2's handler, which is why the minor list is cleared directly.
        /// </summary>
        private void cboSort1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingSort) return;
            _loadingSort = true;
            try
            {
                cboSort2.Items.Clear(); cboSort2.Items.Add("");
                cboSort3.Items.Clear(); cboSort3.Items.Add("");
                string s1 = CodeOf(cboSort1);
                if (s1.Length > 0)
                {
                    // Middle classifications are filtered by the business unit and the chosen
                    // major code.
                    const string Q = @"SELECT code_022, name_022 FROM WJ022 WHERE saup_022=@SP AND sort_022=@S ORDER BY name_022 ASC";
                    using (var conn = DbHelper.GetMainConnection())
                        foreach (var r in conn.Query<(string Code, string Name)>(Q, new { SP = AppGlobals.SaupCd, S = s1 }).AsList())
                            cboSort2.Items.Add((r.Code + " " + r.Name).Trim());
                }
                cboSort2.SelectedIndex = 0; cboSort3.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT03.cboSort1", ex); }
            finally { _loadingSort = false; }
        }
        /// <summary>
        /// Rebuilds the minor list from both the major and middle codes. If either code is empty,
        /// only the blank entry remains.
        /// </summary>
        private void cboSort2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingSort) return;
            _loadingSort = true;
            try
            {
                cboSort3.Items.Clear(); cboSort3.Items.Add("");
                string s1 = CodeOf(cboSort1), s2 = CodeOf(cboSort2);
                if (s1.Length > 0 && s2.Length > 0)
                {
                    const string Q = @"SELECT code_023, name_023 FROM WJ023 WHERE saup_023=@S AND sort1_023=@S1 AND sort2_023=@S2 ORDER BY code_023 ASC";
                    using (var conn = DbHelper.GetMainConnection())
                        foreach (var r in conn.Query<(string Code, string Name)>(Q, new { S = AppGlobals.SaupCd, S1 = s1, S2 = s2 }).AsList())
                            cboSort3.Items.Add((r.Code + " " + r.Name).Trim());
                }
                cboSort3.SelectedIndex = 0;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT03.cboSort2", ex); }
            finally { _loadingSort = false; }
        }
        #endregion

        #region 품목
        /// <summary>
        /// Enter and F1 both run the item lookup, and SuppressKeyPress keeps the key out of the
        /// text box.
        /// </summary>
        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter: e.SuppressKeyPress = true; DoJpSearch(); break;
                case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoJpSearch(); break;
            }
        }
        private void txtJpNm_TextChanged(object sender, EventArgs e)
        {
            // 이름이 바뀌면 코드도 비운다 — 비우지 않으면 이전 품목으로 조회된다
            txtJpCd.Text = "";
        }
        /// <summary>
        /// An empty name skips the lookup and searches all items. Otherwise the lookup gets the
        /// typed text, and a null result leaves both boxes unchanged and runs no search.
        /// </summary>
        private void DoJpSearch()
        {
            string s = (txtJpNm.Text ?? "").Trim();
            if (s.Length == 0) { ProSearch(); return; }
            try
            {
                var r = JepumSearchHelper.SearchAll(s, this);
                if (r == null) return;
                // The name must be set before the code. Assigning the name fires
                // txtJpNm_TextChanged, which blanks the code, so the reverse order would lose the
                // chosen code.
                txtJpNm.Text = r.JpNm; txtJpCd.Text = r.JpCd;
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT03.DoJpSearch", ex); }
        }
        #endregion

        #region 이벤트
        /// <summary>
        /// Enter moves year → month → day → center, selecting the next box's text; other keys pass
        /// through.
        /// </summary>
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); }
            if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); }
            if (sender == txtDD) cboCenterCd.Focus();
        }
        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is queued with BeginInvoke so it runs after the current focus change has
            // been processed.
            if (sender is TextBox tb) BeginInvoke(new Action(() => tb.SelectAll()));
        }
        #endregion

        #region 조회
        /// <summary>실사과부족 결과를 조회해 그리드와 합계금액을 채운다.</summary>
        private void ProSearch()
        {
            // Builds an eight-character yyyyMMdd key. Month and day are padded to two digits and
            // the whole string to eight, so a month typed as "3" becomes "03".
            string ymd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            // Drops any code left over when the name was cleared, so an empty name means no item
            // filter.
            if (txtJpNm.Text.Trim().Length == 0) txtJpCd.Text = "";
            string center = CodeOf(cboCenterCd);
            string jpcd = txtJpCd.Text.Trim();
            string s1 = CodeOf(cboSort1), s2 = CodeOf(cboSort2), s3 = CodeOf(cboSort3);
            // Compares the combo's visible text, not its index.
            bool bugok = (cboSearch.Text ?? "").Trim() == "과부족";

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                // Running totals of the three amount columns, summed over every row added.
                decimal hap = 0, sil = 0, bu = 0; int rows = 0;

                // API 에 로그인하지 않았으면 로컬 DB, 로그인했으면 API 로 조회한다
                var q = new SylaFen.Core.Models.StockQuery {
                    AsOfYmd = ymd, Center = center, StartJpCd = jpcd,
                    Sort1 = s1, Sort2 = s2, Sort3 = s3,
                    Mode = bugok ? SylaFen.Core.Models.StockSearchMode.Discrepancy : SylaFen.Core.Models.StockSearchMode.All,
                    Saup = AppGlobals.SaupCd, EmpCd = AppGlobals.EmpCd };
                IEnumerable<SylaFen.Core.Models.StockAuditRow> _rows;
                // The API call is waited on synchronously, so the UI thread blocks until it
                // returns. Both paths yield the same StockAuditRow sequence.
                if (!SylaFen.QuatafenApiClient.Instance.IsLoggedIn)
                    _rows = new SylaFen.Core.Services.StockService(
                        new SylaFen.Core.Data.StockRepository(SylaFen.WinFormsDbConnectionProvider.Instance)).GetAudit(q).Rows;
                else
                    _rows = SylaFen.QuatafenApiClient.Instance.GetStockAuditAsync(q).GetAwaiter().GetResult().Rows;

                foreach (var r in _rows)
                {
                    decimal cnt = r.cnt.GetValueOrDefault(0);
                    // A missing or non-positive pack count is treated as 1. That shows as 1 in the
                    // pack column and puts the whole quantity in the each column.
                    if (cnt <= 0) cnt = 1;
                    // Null amounts count as 0 in both the cells and the totals.
                    decimal hunamt = r.hunamt.GetValueOrDefault(0);
                    decimal silamt = r.silamt.GetValueOrDefault(0);
                    decimal buamt = r.buamt.GetValueOrDefault(0);

                    // The twelve values follow the column order built in InitializeComponent_Impl.
                    // Quantities go through QtyTxt so zero shows blank, while amounts use FmtN and
                    // show 0. Box/each columns appended after these stay empty until FillBoxEa.
                    int ri = dgv.Rows.Add(
                        (r.lotnm ?? "").Trim(),
                        (r.jpcd ?? "").Trim(),
                        (r.jpnm ?? "").Trim(),
                        (r.unit ?? "").Trim(),
                        (r.danwi ?? "").Trim(),
                        FmtN(cnt),
                        QtyTxt(r.hunea.GetValueOrDefault(0)), FmtN(hunamt),
                        QtyTxt(r.silea.GetValueOrDefault(0)), FmtN(silamt),
                        QtyTxt(r.buea.GetValueOrDefault(0)), FmtN(buamt));
                    // The three quantities are passed in the order hun, sil, bu, matching
                    // SetupBoxEaColumns(6, 8, 10).
                    FillBoxEa(dgv.Rows[ri], cnt,
                        r.hunea.GetValueOrDefault(0), r.silea.GetValueOrDefault(0), r.buea.GetValueOrDefault(0));
                    rows++;

                    hap += hunamt; sil += silamt; bu += buamt;
                }

                txtHapHun.Text = FmtN(hap);
                txtHapSil.Text = FmtN(sil);
                txtHapBu.Text = FmtN(bu);
                // Example: 1234 rows show as "1,234건" followed by the eight-character date key.
                lblStatus.Text = $"  조회 완료 — {rows:#,##0}건   /   조회일 {ymd}";

                // By this point the totals already read "0".
                if (rows == 0)
                    MessageBox.Show("조회 데이타가 없습니다.", Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Rows added before the failure stay in the grid. The total boxes keep their
                // earlier text, because they are written only after the loop.
                ErrorLogger.Log("frmSTOCKTT03.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text);
            }
            finally
            {
                // Runs on success and failure alike, so grid layout and the cursor are always
                // restored.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }
        /// <summary>수량을 박스/낱개로 나눠 보일지 여부(설정값).</summary>
        private static bool StockBoxDisp => AppSetting.StockBoxDisp();

        /// <summary>수량 셀 문자열 — 0 은 보여주지 않는다.</summary>
        private static string QtyTxt(decimal tot) => NumBlank(tot);

        /// <summary>0 이면 빈칸, 아니면 #,##0.##</summary>
        private static string NumBlank(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        /// <summary>tot 를 입수 cnt 기준 박스/낱개로 나눈다. 입수가 1 이면 모두 낱개, 음수는 박스·낱개 모두 음수.</summary>
        private static void SplitBoxEa(decimal tot, decimal cnt, out decimal box, out decimal ea)
        {
            // Example: tot -30, cnt 12 gives a = 30, box = 2, ea = 30 - 24 = 6, and both are then
            // negated to -2 and -6. With cnt 1, or a zero or negative cnt forced to 1, box is 0
            // and ea keeps tot, fractions included.
            if (cnt <= 0) cnt = 1;
            if (cnt == 1) { box = 0; ea = tot; return; }
            decimal a = Math.Abs(tot);
            box = Math.Truncate(a / cnt);
            ea = a - box * cnt;
            if (tot < 0) { box = -box; ea = -ea; }
        }

        #region 그리드 박스/낱개

        /// <summary>박스/낱개 쌍으로 나누는 수량 컬럼 원본 인덱스. StockBoxDisp 일 때만 박스/낱개 컬럼을 추가한다.</summary>
        private int[] _qtyCols;
        /// <summary>
        /// Grid indices of the appended box columns, in the same order as _qtyCols. Null when box
        /// display is off, which makes FillBoxEa and ApplyGridGroupHeader return at once.
        /// </summary>
        private int[] _boxCol;
        /// <summary>
        /// Grid indices of the appended each columns, with the same order and null rule as _boxCol.
        /// </summary>
        private int[] _eaCol;

        /// <summary>
        /// Must run after the base columns exist, since it reads their header and width by index.
        /// StockBoxDisp is read once here, so a later setting change does not alter an open form.
        /// For 6, 8, 10 on a twelve-column grid, the new pairs land at 12/13, 14/15 and 16/17.
        /// </summary>
        private void SetupBoxEaColumns(params int[] qtyCols)
        {
            _qtyCols = qtyCols;
            _boxCol = null;
            _eaCol = null;
            if (!StockBoxDisp) return;

            _boxCol = new int[qtyCols.Length];
            _eaCol = new int[qtyCols.Length];
            for (int k = 0; k < qtyCols.Length; k++)
            {
                var src = dgv.Columns[qtyCols[k]];
                string h = (src.HeaderText ?? "").Trim();
                // Example: a source width of 85 gives 71, and any width under 72 is held at 58.
                int w = Math.Max(58, src.Width - 14);
                var b = NewCol(h + " 박스", w, ContentAlignment.MiddleRight);
                var e = NewCol(h + " 낱개", w, ContentAlignment.MiddleRight);
                b.SortMode = DataGridViewColumnSortMode.NotSortable;
                e.SortMode = DataGridViewColumnSortMode.NotSortable;
                _boxCol[k] = dgv.Columns.Add(b);
                _eaCol[k] = dgv.Columns.Add(e);
            }
            // This second pass runs once all pairs exist. Each source column is hidden and its
            // pair moved into its display slot, with the box column at the source position and the
            // each column right after it.
            for (int k = 0; k < qtyCols.Length; k++)
            {
                var src = dgv.Columns[qtyCols[k]];
                int pos = src.DisplayIndex;
                GridColumnChooser.SetSystemHidden(src, true);
                dgv.Columns[_boxCol[k]].DisplayIndex = pos;
                dgv.Columns[_eaCol[k]].DisplayIndex = pos + 1;
            }
            ApplyGridGroupHeader();
            // 폼이 표시된 뒤 그룹 헤더를 다시 건다.
            Shown += (_, __) => BeginInvoke(new Action(ApplyGridGroupHeader));
        }

        /// <summary>박스/낱개로 나뉜 수량 그룹 위에 항목명 상위 헤더를 붙인다.</summary>
        private void ApplyGridGroupHeader()
        {
            // Nothing to group when box display is off or setup has not run.
            if (_boxCol == null || _qtyCols == null) return;
            try
            {
                // Each group takes the hidden source column's header as its title and spans its
                // box and each columns. The suffix map gives each of those columns its sub-label.
                var groups = new List<(string Title, int[] Cols)>();
                var suffix = new Dictionary<int, string>();
                for (int k = 0; k < _qtyCols.Length; k++)
                {
                    string h = (dgv.Columns[_qtyCols[k]].HeaderText ?? "").Trim();
                    groups.Add((h, new[] { _boxCol[k], _eaCol[k] }));
                    suffix[_boxCol[k]] = "박스";
                    suffix[_eaCol[k]] = "낱개";
                }
                GridGroupHeader.Attach(dgv, groups, suffix);
            }
            catch (Exception ex) { ErrorLogger.Log("frmSTOCKTT03.ApplyGridGroupHeader", ex); }
        }

        /// <summary>행 셀에 박스/낱개를 채운다. tots[k] 는 qtyCols[k] 에 대응하는 수량.</summary>
        private void FillBoxEa(DataGridViewRow row, decimal cnt, params decimal[] tots)
        {
            // The loop stops at the shorter of tots and the configured pairs, so extra values are
            // ignored.
            if (_boxCol == null) return;
            for (int k = 0; k < tots.Length && k < _boxCol.Length; k++)
            {
                // Zero box or each parts show blank, like the plain quantity cells.
                SplitBoxEa(tots[k], cnt, out decimal b, out decimal e);
                row.Cells[_boxCol[k]].Value = NumBlank(b);
                row.Cells[_eaCol[k]].Value = NumBlank(e);
            }
        }
        #endregion

        /// <summary>
        /// Unlike NumBlank, this shows 0 as "0"; it is used for the pack count and amounts.
        /// Example: 1234.5 → "1,234.5", 1000 → "1,000".
        /// </summary>
        private static string FmtN(decimal v) => v.ToString("#,##0.##");

        /// <summary>
        /// Builds the condition line that print and Excel show with the grid. The date is shown as
        /// typed, and only non-empty center, major classification, item name and search-condition
        /// parts are appended.
        /// </summary>
        private string BuildCond()
        {
            string s = $"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
            string c = (cboCenterCd.Text ?? "").Trim(); if (c.Length > 0) s += "    물류센터 : " + c;
            string sort = (cboSort1.Text ?? "").Trim(); if (sort.Length > 0) s += "    분류 : " + sort;
            string jp = (txtJpNm.Text ?? "").Trim(); if (jp.Length > 0) s += "    상품 : " + jp;
            string bg = (cboSearch.Text ?? "").Trim(); if (bg.Length > 0) s += "    조회조건 : " + bg;
            return s;
        }
        #endregion

        #region 이벤트 핸들러
        /// <summary>
        /// Toolbar buttons do the same as F6, F9, F10, F12 and Esc in ProcessCmdKey.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintGrid(this, dgv, "실사과부족현황", BuildCond()); }
        private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExport(this, dgv, "실사과부족현황", BuildCond()); }
        private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e) { Close(); }
        #endregion

        #region 설정 저장/복원
        /// <summary>
        /// Writes position and size as DWORDs under REG_ROOT, creating the key if needed. Any
        /// registry error is swallowed, so closing or resizing never fails on it.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }
        /// <summary>
        /// With no saved key, the constructor's 1420×800 size stays. A missing value inside an
        /// existing key falls back to 50, 50, 1380, 800. Stored width and height are raised to at
        /// least MinimumSize (1320×700), and errors, including values that cannot convert, are
        /// ignored.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    SetBounds(
                        Conversions.ToInteger(key.GetValue("FORM_LEFT", 50)),
                        Conversions.ToInteger(key.GetValue("FORM_TOP", 50)),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1380)), MinimumSize.Width),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
                }
            }
            catch { }
        }
        #endregion

        #region 컨트롤 초기화
        /// <summary>
        /// Builds every control in code. The assignments on the first line go through the property
        /// setters at the bottom, which attach the event handlers.
        /// </summary>
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip(); btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton(); btnPrintSetup = new ToolStripButton(); btnClose = new ToolStripButton(); pnlSearch = new Panel(); txtYY = new TextBox(); txtMM = new TextBox(); txtDD = new TextBox(); btnCal = new Button(); cboCenterCd = new ComboBox(); cboSort1 = new ComboBox(); cboSort2 = new ComboBox(); cboSort3 = new ComboBox(); txtJpNm = new TextBox(); txtJpCd = new TextBox(); cboSearch = new ComboBox(); txtHapHun = new TextBox(); txtHapSil = new TextBox(); txtHapBu = new TextBox(); dgv = new DataGridView(); stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            // KeyPreview is on for the form's key handling, and Tag is the key that
            // Form_FormClosed passes to RemoveMenuTab.
            Text = "실사과부족현황"; Tag = "FRMSTOCKTT03"; BackColor = Color.FromArgb(240, 242, 248); AutoScaleMode = AutoScaleMode.None; MinimumSize = new Size(1320, 700); KeyPreview = true; Size = new Size(1420, 800);

            // The custom renderer replaces the default toolbar gradient with the flat colors from
            // DarkRenderer.
            tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden; tsMain.ShowItemToolTips = false; tsMain.ImageScalingSize = new Size(20, 20); tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            // Separators split search, output (print, Excel) and setup/close into groups.
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });
            // Height 96 fits two rows: headers at y 1 and 49, and inputs 22 px lower at y 23 and
            // 71.
            pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 96; pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 조회일
            AddHdr(pnlSearch, "조회일", 2, 1, 162);
            // Arguments are (x, width, y). Year sits at x 2 with width 54, month at 56, day at 92,
            // each starting where the previous one ends.
            StyleNum(txtYY, 2, 54, 23); StyleNum(txtMM, 56, 36, 23); StyleNum(txtDD, 92, 36, 23);
            txtYY.TextAlign = HorizontalAlignment.Center; txtMM.TextAlign = HorizontalAlignment.Center; txtDD.TextAlign = HorizontalAlignment.Center;
            // The calendar button sits right after the day box, at x 128.
            btnCal.SetBounds(128, 23, 36, 24); btnCal.Text = "📅"; btnCal.Font = new Font("Segoe UI Symbol", 10f); btnCal.FlatAppearance.BorderSize = 0; btnCal.FlatStyle = FlatStyle.Flat; btnCal.BackColor = Color.FromArgb(60, 80, 120); btnCal.ForeColor = Color.White; btnCal.TabStop = false;
            pnlSearch.Controls.AddRange(new Control[] { txtYY, txtMM, txtDD, btnCal });

            // 물류센터 / 대·중·소분류
            AddHdr(pnlSearch, "물류센터", 164, 1, 160);
            StyleCbo(cboCenterCd, 164, 160, 23);
            AddHdr(pnlSearch, "대분류", 324, 1, 150);
            StyleCbo(cboSort1, 324, 150, 23);
            AddHdr(pnlSearch, "중분류", 474, 1, 150);
            StyleCbo(cboSort2, 474, 150, 23);
            AddHdr(pnlSearch, "소분류", 624, 1, 150);
            StyleCbo(cboSort3, 624, 150, 23);
            pnlSearch.Controls.AddRange(new Control[] { cboCenterCd, cboSort1, cboSort2, cboSort3 });

            // 품명 / 조회조건 / 합계금액
            AddHdr(pnlSearch, "품명", 2, 49, 390);
            // The code box sits beside the name, read-only and out of the tab order. Only the item
            // lookup fills it.
            StyleTb(txtJpNm, 2, 280, 71); StyleTb(txtJpCd, 282, 110, 71);
            txtJpCd.ReadOnly = true; txtJpCd.TabStop = false; txtJpNm.ImeMode = ImeMode.Hangul;
            AddHdr(pnlSearch, "조회조건", 392, 49, 130);
            StyleCbo(cboSearch, 392, 130, 71);
            pnlSearch.Controls.AddRange(new Control[] { txtJpNm, txtJpCd, cboSearch });
            AddHdr(pnlSearch, "현재고금액", 522, 49, 130);
            StyleMoney(txtHapHun, 522, 130, 71);
            AddHdr(pnlSearch, "실사금액", 652, 49, 130);
            StyleMoney(txtHapSil, 652, 130, 71);
            AddHdr(pnlSearch, "과부족금액", 782, 49, 130);
            StyleMoney(txtHapBu, 782, 130, 71);
            pnlSearch.Controls.AddRange(new Control[] { txtHapHun, txtHapSil, txtHapBu });

            // Row height is 26. The twelve columns added next are the ones ProSearch fills, in
            // order.
            ConfigGrid(dgv, 26); dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("위치", 95, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품번", 72, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 250, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 95, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 62, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("입수", 50, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현재고", 85, ContentAlignment.MiddleRight));              // 6 수량계열
            dgv.Columns.Add(NewCol("현재고금액", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("실사", 85, ContentAlignment.MiddleRight));                // 8 수량계열
            dgv.Columns.Add(NewCol("실사금액", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("과부족", 85, ContentAlignment.MiddleRight));              // 10 수량계열
            dgv.Columns.Add(NewCol("과부족금액", 100, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            // Disables sorting on the twelve base columns. The box/each columns get the same
            // setting inside SetupBoxEaColumns.
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Indices 6, 8, 10 are the three quantity columns marked above. They must stay in step
            // with the order of quantities passed to FillBoxEa.
            SetupBoxEaColumns(6, 8, 10);

            stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
            // Spring lets the status label take all free width of the strip.
            lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold); lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // Docking is laid out from the last added control backwards. The status bar and
            // toolbar take their edges first, then the search panel docks under the toolbar and
            // the grid fills the rest.
            Controls.Add(dgv); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            // Resumes the layout suspended at the start and applies it once.
            ResumeLayout(false); PerformLayout();
        }

        #region 헬퍼 메서드
        /// <summary>
        /// A label sized to its measured text plus 14 px, 20 px high.
        /// </summary>
        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20); parent.Controls.Add(lbl);
        }
        /// <summary>
        /// A header label of fixed width w and 22 px height, so an input at y + 22 sits directly
        /// under it.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
            lbl.SetBounds(x, y, w, 22); parent.Controls.Add(lbl);
        }
        /// <summary>
        /// Note the argument order (x, width, y); every input is 24 px high.
        /// </summary>
        private static void StyleTb(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
        }
        /// <summary>
        /// Right-aligned numeric box. The date boxes override this to centered right afterwards.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int w, int y) { StyleTb(tb, x, w, y); tb.TextAlign = HorizontalAlignment.Right; }
        /// <summary>
        /// Read-only total box that Tab skips; ProSearch writes the sums here.
        /// </summary>
        private static void StyleMoney(TextBox tb, int x, int w, int y)
        {
            StyleNum(tb, x, w, y); tb.ReadOnly = true; tb.BackColor = Color.FromArgb(255, 250, 230); tb.TabStop = false; // 합계 표시 칸
        }
        /// <summary>
        /// DropDownList keeps Text equal to one of the loaded items, which CodeOf relies on to
        /// split off the code.
        /// </summary>
        private static void StyleCbo(ComboBox cbo, int x, int w, int y) { cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont; cbo.DropDownStyle = ComboBoxStyle.DropDownList; }
        /// <summary>
        /// Small flat 30×24 button in the same dark color as the calendar button.
        /// </summary>
        private static void StylePick(Button b, int x, int y)
        {
            b.SetBounds(x, y, 30, 24); b.FlatStyle = FlatStyle.Flat; b.BackColor = Color.FromArgb(60, 80, 120); b.ForeColor = Color.White; b.TabStop = false;
        }

        /// <summary>
        /// Read-only grid with single full-row selection and no adding or deleting rows. Visual
        /// styles are off for headers so they take the dark toolbar color.
        /// </summary>
        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None; g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
            g.Font = new Font("굴림", 10f, FontStyle.Bold); g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None; g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White; hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }
        /// <summary>
        /// Maps MiddleCenter and MiddleRight to their grid equivalents; any other alignment becomes
        /// MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) a = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight) a = DataGridViewContentAlignment.MiddleRight;
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black } };
        }
        /// <summary>
        /// Fixed 110×32 button with white text on the given background, icon on the left and text
        /// on the right.
        /// </summary>
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(110, 32); b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight; b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4, 0, 8, 0);
        }

        /// <summary>
        /// Draws the letter in white, centered, on a new 20×20 bitmap, which the caller keeps.
        /// </summary>
        private static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10f, FontStyle.Bold))
                using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }
        #endregion
        #endregion

        #region 컨트롤 선언
        private IContainer components;

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // base.Dispose runs in finally so the form is released even if disposing the container
            // throws.
            try
            {
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The body is empty; the constructor builds the controls by calling
        /// InitializeComponent_Impl right after this.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        private ToolStrip _tsMain;
        /// <summary>
        /// Each control field sits behind a synchronized property; for tsMain the setter only
        /// stores the value.
        /// </summary>
        private ToolStrip tsMain { [MethodImpl(MethodImplOptions.Synchronized)] get => _tsMain; [MethodImpl(MethodImplOptions.Synchronized)] set => _tsMain = value; }
        private ToolStripButton _btnSearch;
        /// <summary>
        /// Setters like this detach the handler from the previous control and attach it to the new
        /// one. Assigning a control is all it takes to wire its events, and reassigning never
        /// leaves a double subscription.
        /// </summary>
        private ToolStripButton btnSearch { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnSearch; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click; _btnSearch = value; if (_btnSearch != null) _btnSearch.Click += btnSearch_Click; } }
        private ToolStripButton _btnPrint;
        private ToolStripButton btnPrint { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrint; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click; _btnPrint = value; if (_btnPrint != null) _btnPrint.Click += btnPrint_Click; } }
        private ToolStripButton _btnExcel;
        private ToolStripButton btnExcel { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnExcel; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click; _btnExcel = value; if (_btnExcel != null) _btnExcel.Click += btnExcel_Click; } }
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton btnPrintSetup { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnPrintSetup; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click; _btnPrintSetup = value; if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click; } }
        private ToolStripButton _btnClose;
        private ToolStripButton btnClose { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnClose; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnClose != null) _btnClose.Click -= btnClose_Click; _btnClose = value; if (_btnClose != null) _btnClose.Click += btnClose_Click; } }
        private Panel pnlSearch;
        private TextBox _txtYY;
        /// <summary>
        /// The date boxes share ymd_KeyDown for Enter navigation and txt_Enter for select-on-focus.
        /// </summary>
        private TextBox txtYY { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtYY; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtYY != null) { _txtYY.KeyDown -= ymd_KeyDown; _txtYY.Enter -= txt_Enter; } _txtYY = value; if (_txtYY != null) { _txtYY.KeyDown += ymd_KeyDown; _txtYY.Enter += txt_Enter; } } }
        private TextBox _txtMM;
        private TextBox txtMM { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtMM; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtMM != null) { _txtMM.KeyDown -= ymd_KeyDown; _txtMM.Enter -= txt_Enter; } _txtMM = value; if (_txtMM != null) { _txtMM.KeyDown += ymd_KeyDown; _txtMM.Enter += txt_Enter; } } }
        private TextBox _txtDD;
        private TextBox txtDD { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtDD; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtDD != null) { _txtDD.KeyDown -= ymd_KeyDown; _txtDD.Enter -= txt_Enter; } _txtDD = value; if (_txtDD != null) { _txtDD.KeyDown += ymd_KeyDown; _txtDD.Enter += txt_Enter; } } }
        private Button _btnCal;
        private Button btnCal { [MethodImpl(MethodImplOptions.Synchronized)] get => _btnCal; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_btnCal != null) _btnCal.Click -= btnCal_Click; _btnCal = value; if (_btnCal != null) _btnCal.Click += btnCal_Click; } }
        private ComboBox _cboCenterCd;
        private ComboBox cboCenterCd { [MethodImpl(MethodImplOptions.Synchronized)] get => _cboCenterCd; [MethodImpl(MethodImplOptions.Synchronized)] set => _cboCenterCd = value; }
        private ComboBox _cboSort1;
        /// <summary>
        /// Only the major and middle combos carry cascade handlers; cboSort3 and cboCenterCd have
        /// none.
        /// </summary>
        private ComboBox cboSort1 { [MethodImpl(MethodImplOptions.Synchronized)] get => _cboSort1; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_cboSort1 != null) _cboSort1.SelectedIndexChanged -= cboSort1_SelectedIndexChanged; _cboSort1 = value; if (_cboSort1 != null) _cboSort1.SelectedIndexChanged += cboSort1_SelectedIndexChanged; } }
        private ComboBox _cboSort2;
        private ComboBox cboSort2 { [MethodImpl(MethodImplOptions.Synchronized)] get => _cboSort2; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_cboSort2 != null) _cboSort2.SelectedIndexChanged -= cboSort2_SelectedIndexChanged; _cboSort2 = value; if (_cboSort2 != null) _cboSort2.SelectedIndexChanged += cboSort2_SelectedIndexChanged; } }
        private ComboBox _cboSort3;
        private ComboBox cboSort3 { [MethodImpl(MethodImplOptions.Synchronized)] get => _cboSort3; [MethodImpl(MethodImplOptions.Synchronized)] set => _cboSort3 = value; }
        private TextBox _txtJpNm;
        /// <summary>
        /// The item name box gets the lookup keys, the code-clearing TextChanged and
        /// select-on-focus.
        /// </summary>
        private TextBox txtJpNm { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtJpNm; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtJpNm != null) { _txtJpNm.KeyDown -= txtJpNm_KeyDown; _txtJpNm.TextChanged -= txtJpNm_TextChanged; _txtJpNm.Enter -= txt_Enter; } _txtJpNm = value; if (_txtJpNm != null) { _txtJpNm.KeyDown += txtJpNm_KeyDown; _txtJpNm.TextChanged += txtJpNm_TextChanged; _txtJpNm.Enter += txt_Enter; } } }
        private TextBox _txtJpCd;
        private TextBox txtJpCd { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtJpCd; [MethodImpl(MethodImplOptions.Synchronized)] set => _txtJpCd = value; }
        private ComboBox _cboSearch;
        private ComboBox cboSearch { [MethodImpl(MethodImplOptions.Synchronized)] get => _cboSearch; [MethodImpl(MethodImplOptions.Synchronized)] set => _cboSearch = value; }
        /// <summary>
        /// The total boxes are plain fields with no handlers, and only ProSearch writes them.
        /// </summary>
        private TextBox txtHapHun;
        private TextBox txtHapSil;
        private TextBox txtHapBu;
        private DataGridView _dgv;
        private DataGridView dgv { [MethodImpl(MethodImplOptions.Synchronized)] get => _dgv; [MethodImpl(MethodImplOptions.Synchronized)] set => _dgv = value; }
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
        #endregion
    }
}
