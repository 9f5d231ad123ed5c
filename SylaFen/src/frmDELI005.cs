/*
 * Builds a shipping sheet for one sales date: line items from WJ120 are summed per item, joined to
 * item (WJ020) and customer (WJ030) data, and split into whole boxes and loose units. Filters come
 * from the date boxes, an optional delivery-department combo, an optional customer and a
 * batch-number combo whose choices are read back from WJ120. Selecting a summary row loads the
 * individual slips behind that item into the lower grid. Confirming assigns a batch number, or
 * reuses the chosen one, records a print count in WJ126, stamps unbatched WJ1201/WJ120 rows with
 * the new batch and prints the grid. Window bounds persist in the current user's registry.
 */
#nullable disable
// 출고장(배송부서)
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    [DesignerGenerated()]
    public class frmDELI005 : Form
    {
        /// <summary>
        /// Registry key under HKEY_CURRENT_USER that holds this form's saved left, top, width and
        /// height.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDELI005";
        /// <summary>
        /// Set on the first Shown event; Form_Resize saves bounds only after this, so resizes
        /// during construction and RestoreSettings are not written back.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Raised while the code fills or reselects the combos, so their SelectedIndexChanged
        /// handlers skip refreshing and grid clearing.
        /// </summary>
        private bool _loadingCbo;

        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSearch;
        private ToolStripButton btnConfirm;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtYY;
        private TextBox txtMM;
        private TextBox txtDD;
        private Button btnCal;
        private ComboBox cboBuse;
        private TextBox txtCustNm;
        private TextBox txtCustCd;
        private Button btnPickCust;
        private ComboBox cboChasu;
        private DataGridView dgv;
        private DataGridView dgvDetail;
        private SplitContainer splitMain;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        public frmDELI005()
        {
            // InitializeComponent is empty; every control, column and event hookup is created in
            // InitializeComponent_Impl, which must run before ApplyGridGroupHeader reads dgv's
            // columns.
            InitializeComponent();
            InitializeComponent_Impl();
            ApplyGridGroupHeader(dgv);
            // Load restores bounds first, then fills the combos, then puts today's date in the
            // date boxes.
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Bounds are applied before the form is shown, and a missing registry key leaves the
            // designed 1320x760 size in place.
            RestoreSettings();
            LoadCombos();
            InitDefaults();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window reports off-screen bounds, so saving is skipped in that state and
            // the last normal bounds stay stored.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMDELI005");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Both guards prevent writing startup or minimized bounds to the registry.
            if (!_formShown || this.WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // With KeyPreview on, F6 and Esc act from any focused control and are reported as
            // handled so they are not passed further.
            switch (keyData)
            {
                case Keys.F6: ProSearch(); return true;
                case Keys.Escape: this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ══════════════════ 초기화 ══════════════════
        private void InitDefaults()
        {
            // Fills the three date parts with today's year, two-digit month and two-digit day, so
            // Ymd() yields a valid 8-digit value at startup.
            DateTime d = DateTime.Now;
            txtYY.Text = d.ToString("yyyy");
            txtMM.Text = d.ToString("MM");
            txtDD.Text = d.ToString("dd");
        }

        /// <summary>
        /// Shared fonts for header labels and input controls, created once for all instances of the
        /// form.
        /// </summary>
        private readonly static Font _lblFont = new Font("굴림", 9, FontStyle.Bold);
        private readonly static Font _ctlFont = new Font("굴림", 10, FontStyle.Bold);

        // ══════════════════ 배송부서·차수 콤보 ══════════════════
        private void LoadCombos()
        {
            // The flag stays on through the whole refill so setting SelectedIndex to 0 does not
            // trigger a batch refresh or grid clear.
            _loadingCbo = true;
            cboBuse.Items.Clear();
            // The leading blank entry means "all departments": CodeOf returns "" for it, and
            // queries then omit the department filter.
            cboBuse.Items.Add("");
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Reads code and name pairs from WJ010 with gubun_010 = 'C' for the current
                    // site, ordered by name.
                    foreach (var row in conn.Query<(string cd, string nm)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='C' AND saup_010=@S ORDER BY name_010 ASC",
                        new { S = AppGlobals.SaupCd }))
                        cboBuse.Items.Add((row.cd + " " + row.nm).Trim()); // CdCombo Text 형식 "코드 명칭"
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDELI005.LoadCombos", ex); }
            // This runs even when the query failed, so the combo always has the blank entry
            // selected.
            cboBuse.SelectedIndex = 0;
            cboChasu.Items.Clear();
            // The batch combo starts with only the blank entry, which Val0 reads as batch 0.
            cboChasu.Items.Add("");
            cboChasu.SelectedIndex = 0;
            _loadingCbo = false;
        }

        private void cboBuse_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores selection changes made by code while _loadingCbo is set.
            if (_loadingCbo) return;
            // A different department can have different batches, so the batch list is reloaded and
            // both grids are cleared because they no longer match the filters.
            RefreshChasu();
            dgv.Rows.Clear();
            dgvDetail.Rows.Clear();
        }

        private void cboChasu_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the batch invalidates the shown totals; the user must search again to fill
            // the grids.
            if (_loadingCbo) return;
            dgv.Rows.Clear();
            dgvDetail.Rows.Clear();
        }

        /// <summary>WJ120 에 기존 출고 차수가 있으면 콤보박스에 채운다(배송부서별)</summary>
        private void RefreshChasu()
        {
            // Keeps the handlers quiet while the items are replaced and reselected below.
            _loadingCbo = true;
            // The current text is kept so the same batch can be selected again after the reload
            // when it still exists.
            string sel = cboChasu.Text ?? "";
            cboChasu.Items.Clear();
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    var sb = new System.Text.StringBuilder();
                    // Distinct batch numbers for the date on screen, optionally limited to the
                    // department code and chosen customer, newest first.
                    sb.Append("SELECT DISTINCT chasu_120 FROM WJ120 WHERE ymd_120 = @YMD");
                    string buId = CodeOf(cboBuse);
                    // Here the department is matched against WJ120.car_120 directly, while the
                    // search query matches WJ030.car_030 through the customer join.
                    if (buId.Length > 0) sb.Append(" AND car_120 = @BUSE");
                    string custCd = SS(txtCustCd.Text);
                    if (custCd.Length > 0) sb.Append(" AND custcd_120 = @C");
                    sb.Append(" ORDER BY chasu_120 DESC");
                    // A null batch value is listed as "0".
                    foreach (int? ch in conn.Query<int?>(sb.ToString(), new { YMD = Ymd(), BUSE = buId, C = custCd }))
                        cboChasu.Items.Add(ch.GetValueOrDefault(0).ToString());
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDELI005.RefreshChasu", ex); }
            // The blank entry goes last; selecting it makes Val0 return 0, which ProConfirm treats
            // as a request to create a new batch.
            cboChasu.Items.Add(""); // 생성
            // Example: previous text "2" with items 3, 2, 1 and "" gives index 1; a text that is
            // no longer listed falls back to the last item, the blank one.
            int idx = cboChasu.Items.IndexOf(sel);
            cboChasu.SelectedIndex = (idx >= 0) ? idx : cboChasu.Items.Count - 1;
            // The flag is cleared even when the query fails, because the catch only logs and then
            // falls through.
            _loadingCbo = false;
        }

        // ══════════════════ 매출처 찾기 ══════════════════
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    // Suppressing the key stops the Enter from beeping in the single-line box
                    // before the lookup runs.
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    // F1 is also flagged as handled so it is not processed further before the
                    // lookup runs.
                    e.Handled = true;
                    DoCustSearch();
                    break;
            }
        }

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Any change of the name clears the code, so a changed name can never filter by a stale
            // customer.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            // An empty name only moves focus back to the box; no lookup is opened.
            string key = (txtCustNm.Text ?? "").Trim();
            if (key.Length == 0)
            {
                txtCustNm.Focus();
                return;
            }
            try
            {
                // Opens the shared customer lookup with the typed text; a null result means
                // nothing was picked and the fields stay as they are.
                var r = CustSearchHelper.Search(key, "매출처", "", this);
                if (r == null) return;
                // The name is set before the code because setting the name fires TextChanged,
                // which clears the code box.
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
                // The batch list is reloaded because RefreshChasu filters by the customer code
                // just set.
                RefreshChasu(); // 매출처 지정 시 WJ120 차수도 반영
            }
            catch (Exception ex) { ErrorLogger.Log("frmDELI005.DoCustSearch", ex); }
        }

        // ══════════════════ 조회일자 달력 ══════════════════
        private void btnCal_Click(object sender, EventArgs e)
        {
            // The shared picker writes the chosen date back into the three date boxes.
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            // Enter moves focus from year to month to day and selects the text in the next box so
            // it can be overtyped.
            TextBox[] seq = { txtYY, txtMM, txtDD };
            int i = Array.IndexOf(seq, sender);
            if (i >= 0 && i < seq.Length - 1)
            {
                seq[i + 1].Focus();
                seq[i + 1].SelectAll();
            }
            else
            {
                // Enter in the day box, the last in the sequence, reloads batches for the new date
                // and moves on to the department combo.
                RefreshChasu();
                cboBuse.Focus();
            }
        }

        // ══════════════════ 조회 (출고장 집계) ══════════════════
        public void ProSearch()
        {
            // The date is checked before any query; a bad date shows a message and leaves the
            // grids untouched.
            string ymd = Ymd();
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("조회일자를 확인하세요.", Text);
                return;
            }
            string buId = CodeOf(cboBuse);
            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended while rows are added and always resumed in the finally
                // block, even on error.
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                dgvDetail.Rows.Clear();
                // 배송부서 필터는 WJ030.car_030 코드 일치로 한다
                using (var conn = DbHelper.GetMainConnection())
                {
                    var sb = new System.Text.StringBuilder();
                    sb.Append("SELECT t.jpcd_120 AS jpcd_120, j.jpnm_020 AS jpnm_020, ");
                    sb.Append("       j.unit_020 AS unit_020, j.danwi_020 AS danwi_020, ");
                    sb.Append("       j.cnt_020 AS cnt_020, j.lot_020 AS lot_020, ");
                    // The location column comes from the database function fnGetSearch called with
                    // these arguments on the item's lot_020 value.
                    sb.Append("       dbo.fnGetSearch('0000','L', j.lot_020) AS lotnm, ");
                    // Quantities are summed across every matching slip line, one row per item and
                    // its descriptive fields.
                    sb.Append("       SUM(t.totqty_120) AS totqty_120 ");
                    sb.Append("  FROM WJ120 t");
                    sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120");
                    // The customer join limits rows to customers of the current site and provides
                    // car_030 for the department filter.
                    sb.Append("  INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S");
                    sb.Append(" WHERE t.ymd_120 = @ED ");
                    if (buId.Length > 0) sb.Append(" AND c.car_030 = @BUSE ");
                    string custCd = SS(txtCustCd.Text);
                    if (custCd.Length > 0) sb.Append(" AND t.custcd_120 = @C ");
                    // A blank batch combo gives 0, and the batch filter is always applied, so
                    // batch 0 shows only lines that have not yet been given a batch.
                    int chasu = Val0(cboChasu.Text);
                    sb.Append(" AND t.chasu_120 = @CH ");
                    // Lines marked 반품 and items whose stop_020 is 중단 are excluded from the totals.
                    sb.Append("   AND t.gubun_120 <> '반품' ");
                    sb.Append("   AND j.stop_020 <> '중단' ");
                    sb.Append(" GROUP BY t.jpcd_120, j.jpnm_020, j.unit_020, j.danwi_020, j.lot_020, j.cnt_020");
                    sb.Append(" ORDER BY j.lot_020, j.jpnm_020 ASC");
                    // Dapper maps each column to the SumRow property of the same name, which is
                    // why every column is aliased.
                    var rows = conn.Query<SumRow>(sb.ToString(), new { S = AppGlobals.SaupCd, ED = ymd, BUSE = buId, C = custCd, CH = chasu });
                    int idx = 0;
                    decimal sBox = 0, sDan = 0, sTot = 0;
                    foreach (var r in rows)
                    {
                        idx++;
                        decimal cnt = r.cnt_020 ?? 0;
                        // A missing or zero pack count is treated as 1, so the division cannot
                        // fail and all quantity becomes boxes with no loose units.
                        if (cnt == 0) cnt = 1;
                        decimal tot = r.totqty_120 ?? 0;
                        // Example: total 25 with 12 per box gives 2 boxes (25/12 truncated) and 25
                        // - 2*12 = 1 loose unit.
                        decimal box = Math.Truncate(tot / cnt); // 박스수 = 총수량/입수 (절사)
                        decimal dan = tot - box * cnt;          // 낱개수 = 총수량 - 박스수*입수
                        // The column order here must match the nine columns added in
                        // InitializeComponent_Impl; the item code sits in column 1, where
                        // LoadDetail reads it.
                        dgv.Rows.Add(idx.ToString(), SS(r.jpcd_120), SS(r.jpnm_020), SS(r.unit_020),
                            FmtQ(r.cnt_020 ?? 0), FmtQ(box), FmtQ(dan), FmtQ(tot), SS(r.lotnm));
                        // Running totals for the summary row; the pack count column is not
                        // totalled.
                        sBox += box; sDan += dan; sTot += tot;
                    }
                    // The total row is added only when at least one item was found, and its item
                    // code cell is blank so selecting it clears the detail grid.
                    if (idx > 0)
                    {
                        int gi = dgv.Rows.Add("", "", "합계", "", "", FmtQ(sBox), FmtQ(sDan), FmtQ(sTot), "");
                        var gs = dgv.Rows[gi].DefaultCellStyle;
                        gs.BackColor = Color.FromArgb(220, 226, 240);
                        gs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                    }
                    // The status line shows the number of items, not counting the total row, and
                    // the date searched.
                    lblStatus.Text = $"  집계 완료 — {idx:#,##0}품목  /  {ymd}";
                    if (idx == 0)
                        MessageBox.Show("조건에 해당하는 자료가 없습니다.", Text,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDELI005.ProSearch", ex);
                // Errors are logged and shown; the finally block still restores layout and the
                // cursor.
                MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        private void dgv_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // A negative index here is a header row and has no detail to load.
            if (e.RowIndex < 0) return;
            // RowEnter also fires while ProSearch adds rows, so the detail grid follows the
            // current row, including the first one.
            LoadDetail(e.RowIndex);
        }

        private void LoadDetail(int rowIdx)
        {
            // Guards against an index left over after the grid has been cleared.
            if (rowIdx < 0 || rowIdx >= dgv.Rows.Count) return;
            string jpcd = CStrCell(dgv.Rows[rowIdx], 1).Trim();
            // Rows with no item code, such as the total row, empty the detail grid instead of
            // querying.
            if (jpcd.Length == 0)
            {
                dgvDetail.Rows.Clear();
                return;
            }
            string ymd = Ymd();
            // An invalid date returns quietly, leaving the detail grid as it was, because this
            // runs on every row change.
            if (!IsYmd8(ymd)) return;
            string buId = CodeOf(cboBuse);
            try
            {
                Cursor = Cursors.WaitCursor;
                dgvDetail.SuspendLayout();
                dgvDetail.Rows.Clear();
                using (var conn = DbHelper.GetMainConnection())
                {
                    var sb = new System.Text.StringBuilder();
                    sb.Append("SELECT DISTINCT ");
                    // The 8-character ymd_120 value is shown as yyyy-MM-dd built in SQL from its
                    // substrings.
                    sb.Append("       SUBSTRING(t.ymd_120,1,4) + '-' + SUBSTRING(t.ymd_120,5,2) + '-' + SUBSTRING(t.ymd_120,7,2) AS ymd, ");
                    sb.Append("       t.junno_120 AS junno_120, t.custcd_120 AS custcd_120, ");
                    sb.Append("       c.sangho_030 AS sangho_030, t.totqty_120 AS totqty_120 ");
                    sb.Append("  FROM WJ120 t");
                    sb.Append("  INNER JOIN WJ030 c ON c.custcd_030 = t.custcd_120 AND c.saup_030 = @S");
                    // The slip query filters by date, item code and the optional department;
                    // DISTINCT merges identical slip rows.
                    sb.Append(" WHERE t.ymd_120 = @ED AND t.jpcd_120 = @J ");
                    if (buId.Length > 0) sb.Append(" AND c.car_030 = @BUSE ");
                    // Slips are listed in slip number order.
                    sb.Append(" ORDER BY t.junno_120 ASC");
                    var rows = conn.Query<DetailRow>(sb.ToString(),
                        new { S = AppGlobals.SaupCd, ED = ymd, J = jpcd, BUSE = buId });
                    foreach (var d in rows)
                        dgvDetail.Rows.Add(SS(d.ymd), d.junno_120?.ToString() ?? "",
                            SS(d.custcd_120), SS(d.sangho_030), FmtQ(d.totqty_120 ?? 0));
                }
            }
            catch (Exception ex)
            {
                // Detail errors are only logged, so moving between rows never raises a message
                // box.
                ErrorLogger.Log("frmDELI005.LoadDetail", ex);
            }
            finally
            {
                dgvDetail.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // ══════════════════ 출고확정 ══════════════════
        private void ProConfirm()
        {
            string ymd = Ymd();
            // Confirmation requires a valid date and rows in the summary grid, meaning a search
            // must have been run first.
            if (!IsYmd8(ymd))
            {
                MessageBox.Show("조회일자를 확인하세요.", Text);
                return;
            }
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", Text);
                return;
            }
            string buId = CodeOf(cboBuse);
            string custCd = SS(txtCustCd.Text);
            // Val0 turns the blank batch entry into 0; that value decides below whether a new
            // batch is created.
            int chasu = Val0(cboChasu.Text);
            string userId = SS(AppGlobals.EmpCd);
            try
            {
                Cursor = Cursors.WaitCursor;
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Only a blank batch asks for a new number; a chosen batch is reused and only
                    // its print record is updated.
                    if (chasu == 0)
                    {
                        // 차수 생성: 당일 최대 차수 + 1
                        int? maxCh = conn.ExecuteScalar<int?>(
                            "SELECT MAX(chasu_126) FROM WJ126 WHERE saup_126 IN (@SAUP,'0000') AND ymd_126=@Y",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd });
                        chasu = (maxCh ?? 0) + 1;
                    }
                    // 출력이력 갱신/등록 (WJ126)
                    int n = conn.Execute(
                        "UPDATE WJ126 SET print_126 = print_126 + 1, " +
                        "                 sys_delete = @U, " +
                        "                 sys_update = CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20) " +
                        " WHERE saup_126 IN (@SAUP,'0000') AND ymd_126 = @Y AND chasu_126 = @CH",
                        new { SAUP = AppGlobals.SaupCd, U = userId, Y = ymd, CH = chasu });
                    // No row updated means this batch has no print record yet, so one is inserted
                    // with a print count of 1.
                    if (n <= 0)
                    {
                        conn.Execute(
                            "INSERT INTO WJ126 " +
                            " (saup_126,ymd_126, buse_126, custcd_126, prt_126, chasu_126, print_126,  " +
                            "  sys_user, sys_insert, sys_update, sys_delete) " +
                            " VALUES (@SAUP,@Y, @B, @C, '', @CH, 1, @U,  " +
                            "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20),  " +
                            "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20),  " +
                            "  CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20))",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buId, C = custCd, CH = chasu, U = userId });
                    }
                    // 신규 차수라면 해당 일자·부서의 WJ1201/WJ120 차수 갱신
                    if (Val0(cboChasu.Text) == 0)
                    {
                        var sb = new System.Text.StringBuilder();
                        sb.Append("UPDATE TT SET TT.chasu_1201 = @CH ");
                        sb.Append("  FROM WJ1201 TT ");
                        // The join to WJ030 supplies car_030 so the department filter can be
                        // applied; without a department or customer, every unbatched row of the
                        // date is stamped.
                        sb.Append("  INNER JOIN (SELECT custcd_030, buse_030, car_030 FROM WJ030) SS ");
                        sb.Append("    ON TT.custcd_1201 = SS.custcd_030 ");
                        sb.Append(" WHERE TT.ymd_1201 = @Y ");
                        if (buId.Length > 0) sb.Append(" AND SS.car_030 = @B ");
                        if (custCd.Length > 0) sb.Append(" AND TT.custcd_1201 = @C ");
                        // Only rows still at batch 0 are stamped, so lines already in an earlier
                        // batch keep their number.
                        sb.Append("   AND TT.chasu_1201 = 0 ");
                        conn.Execute(sb.ToString(), new { CH = chasu, Y = ymd, B = buId, C = custCd });

                        var sb2 = new System.Text.StringBuilder();
                        // The same stamping on the WJ120 line rows, with the same filters, so
                        // later searches for the new batch find them.
                        sb2.Append("UPDATE TT SET TT.chasu_120 = @CH ");
                        sb2.Append("  FROM WJ120 TT ");
                        sb2.Append("  INNER JOIN (SELECT custcd_030, buse_030, car_030 FROM WJ030) SS ");
                        sb2.Append("    ON TT.custcd_120 = SS.custcd_030 ");
                        sb2.Append(" WHERE TT.ymd_120 = @Y ");
                        if (buId.Length > 0) sb2.Append(" AND SS.car_030 = @B ");
                        if (custCd.Length > 0) sb2.Append(" AND TT.custcd_120 = @C ");
                        sb2.Append("   AND TT.chasu_120 = 0 ");
                        conn.Execute(sb2.ToString(), new { CH = chasu, Y = ymd, B = buId, C = custCd });
                    }
                    // 차수 콤보에 반영
                    _loadingCbo = true;
                    // A new batch number not yet listed is inserted at the top, matching the
                    // descending order RefreshChasu uses.
                    if (cboChasu.Items.IndexOf(chasu.ToString()) < 0)
                        cboChasu.Items.Insert(0, chasu.ToString());
                    cboChasu.SelectedIndex = cboChasu.Items.IndexOf(chasu.ToString());
                    _loadingCbo = false;
                }
                // 출고장 출력
                if (dgv.Rows.Count > 0)
                    GridReportHelper.PrintGrid(this, dgv, "출고장(배송부서)", BuildCond());
                // Reloads the batch list from WJ120 for the current filters; the selection from
                // above is kept if that number is listed again.
                RefreshChasu();
                lblStatus.Text = $"  출고확정 완료 — 차수 {Val0(cboChasu.Text)}  /  {ymd}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDELI005.ProConfirm", ex);
                MessageBox.Show("출고확정 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        // ══════════════════ 버튼 이벤트 ══════════════════
        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // Confirmation writes to the database, so it runs only after the user answers Yes.
            if (MessageBox.Show("출고지시(출고장) 출력 하시겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProConfirm();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Printing and export both need at least one summary row and show a message otherwise.
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("인쇄할 자료가 없습니다.", Text);
                return;
            }
            GridReportHelper.PrintGrid(this, dgv, "출고장(배송부서)", BuildCond());
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("내보낼 자료가 없습니다.", Text);
                return;
            }
            // The export title includes the 8-digit date from Ymd().
            GridReportHelper.ExcelExport(this, dgv, "출고장(배송부서) " + Ymd(), BuildCond());
        }

        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);

        private void btnClose_Click(object sender, EventArgs e) => this.Close();

        // ══════════════════ 전략 헬퍼 ══════════════════
        /// <summary>조회조건을 한 줄로 만든다(출력물 안내 문자열).</summary>
        private string BuildCond()
        {
            // Builds the filter caption passed to printing and export, joining the parts with
            // three spaces inside square brackets.
            var lst = new List<string>();
            lst.Add($"매출일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");
            // A blank department code is shown as 전체, meaning all departments.
            if (CodeOf(cboBuse).Length > 0)
                lst.Add("배송부서 : " + cboBuse.Text.Trim());
            else
                lst.Add("배송부서 : 전체");
            string custNm = SS(txtCustNm.Text);
            if (custNm.Length > 0) lst.Add("매출처 : " + custNm);
            // The batch is always listed, as 0 when the combo is blank.
            lst.Add($"차수 : {Val0(cboChasu.Text)}");
            return "[ " + string.Join("   ", lst) + " ]";
        }

        // ══════════════════ 유틸 ══════════════════
        private string Ymd() => (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

        /// <summary>
        /// Returns the text before the first space of a combo's text, the code in a "code name"
        /// item; text without a space is returned whole, and blank text gives "".
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int sp = t.IndexOf(' ');
            // The space check uses sp > 0 only; the leading space case cannot occur because the
            // text was trimmed.
            return (sp > 0 ? t.Substring(0, sp) : t).Trim();
        }

        /// <summary>
        /// Null-safe trim used for every value read from controls or database rows.
        /// </summary>
        private static string SS(string s) => (s ?? "").Trim();

        private static string CStrCell(DataGridViewRow row, int col)
        {
            object v = row.Cells[col].Value;
            // A null cell value gives "", so LoadDetail's empty-code check also covers cells never
            // set.
            return v?.ToString() ?? "";
        }

        private static int Val0(string s)
        {
            // Anything that is not a whole number, including the blank batch entry, becomes 0.
            return int.TryParse(SS(s), out int n) ? n : 0;
        }

        private static bool IsYmd8(string s)
        {
            // Accepts only an exact 8-digit yyyyMMdd that is a real calendar date; for example,
            // month 13 or day 32 fails.
            return DateTime.TryParseExact(s, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);
        }

        /// <summary>
        /// Zero is shown as an empty cell; other values get thousands separators and up to two
        /// decimals, for example 1234.5 shows as 1,234.5.
        /// </summary>
        private static string FmtQ(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        // ══════════════════ 창 위치·크기 저장 ══════════════════
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it if missing; registry errors are
                // swallowed so saving never interrupts closing or resizing.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    key.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
                    key.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
                    key.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
                    key.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey is used so nothing is created on read; no key means the designed
                // bounds are kept.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (key == null) return;
                    // Missing values fall back to 40, 40, 1320 and 760, and the width and height
                    // are raised to MinimumSize (1100x600) if they were stored smaller.
                    this.SetBounds(
                        Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                        Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1320)), this.MinimumSize.Width),
                        Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760)), this.MinimumSize.Height));
                }
            }
            catch { }
        }

        // ══════════════════ 화면 구성 ══════════════════
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnConfirm = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            txtDD = new TextBox();
            btnCal = new Button();
            cboBuse = new ComboBox();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            cboChasu = new ComboBox();
            splitMain = new SplitContainer();
            dgv = new DataGridView();
            dgvDetail = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // Handlers are attached before any items exist; LoadCombos and RefreshChasu later rely
            // on _loadingCbo to keep these from firing during their refills.
            btnSearch.Click += btnSearch_Click;
            btnConfirm.Click += btnConfirm_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            txtYY.KeyDown += ymd_KeyDown;
            txtMM.KeyDown += ymd_KeyDown;
            txtDD.KeyDown += ymd_KeyDown;
            btnCal.Click += btnCal_Click;
            cboBuse.SelectedIndexChanged += cboBuse_SelectedIndexChanged;
            txtCustNm.KeyDown += txtCustNm_KeyDown;
            txtCustNm.TextChanged += txtCustNm_TextChanged;
            btnPickCust.Click += btnPickCust_Click;
            cboChasu.SelectedIndexChanged += cboChasu_SelectedIndexChanged;
            dgv.RowEnter += dgv_RowEnter;

            this.SuspendLayout();
            this.Text = "출고장(배송부서)";
            this.Tag = "FRMDELI005";
            this.BackColor = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(1100, 600);
            // KeyPreview lets ProcessCmdKey see F6 and Esc before the focused control does.
            this.KeyPreview = true;
            this.Size = new Size(1320, 760);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnConfirm, "출고확정", Color.FromArgb(20, 40, 120));
            SetTsBtn(btnPrint, "인쇄", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정", Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            tsMain.Items.AddRange(new ToolStripItem[]
            {
                btnSearch, btnConfirm, new ToolStripSeparator(),
                btnPrint, btnExcel, btnPrintSetup, new ToolStripSeparator(),
                btnClose
            });

            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);
            // Search panel headers sit at y 1 with their controls at y 23; header widths span the
            // controls beneath them.
            AddHdr(pnlSearch, "매출일", 2, 1, 182);
            StyleNum(txtYY, 2, 23, 48);
            pnlSearch.Controls.Add(new Label()
            {
                Text = "·", Location = new Point(50, 23), Size = new Size(16, 24),
                TextAlign = ContentAlignment.MiddleCenter, Font = _ctlFont
            });
            StyleNum(txtMM, 66, 23, 34);
            pnlSearch.Controls.Add(new Label()
            {
                Text = "·", Location = new Point(100, 23), Size = new Size(16, 24),
                TextAlign = ContentAlignment.MiddleCenter, Font = _ctlFont
            });
            StyleNum(txtDD, 116, 23, 34);
            // Centered after StyleNum, which sets left alignment.
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            txtDD.TextAlign = HorizontalAlignment.Center;
            StylePick(btnCal, 150, 23);
            AddHdr(pnlSearch, "배송부서", 184, 1, 150);
            StyleCbo(cboBuse, 184, 23, 150);
            AddHdr(pnlSearch, "매출처", 334, 1, 274);
            StyleTxt(txtCustNm, 334, 23, 160);
            txtCustNm.ImeMode = ImeMode.Hangul;
            StyleTxt(txtCustCd, 494, 23, 80);
            // The code box is read-only and filled only by the customer lookup, and a name edit
            // clears it.
            txtCustCd.ReadOnly = true;
            txtCustCd.BackColor = Color.FromArgb(235, 235, 235);
            // StylePick sets the calendar glyph and font, so the customer button's text and font
            // are overridden right after.
            StylePick(btnPickCust, 574, 23);
            btnPickCust.Text = "찾기";
            btnPickCust.Font = new Font("굴림", 9, FontStyle.Bold);
            AddHdr(pnlSearch, "차수", 608, 1, 70);
            // The batch combo is a drop-down list, so its text is always one of the loaded items.
            StyleCbo(cboChasu, 608, 23, 70);
            pnlSearch.Controls.AddRange(new Control[]
            {
                txtYY, txtMM, txtDD, btnCal, cboBuse, txtCustNm, txtCustCd, btnPickCust, cboChasu
            });

            splitMain.Dock = DockStyle.Fill;
            splitMain.Orientation = Orientation.Horizontal;
            splitMain.SplitterWidth = 5;
            splitMain.BackColor = Color.FromArgb(210, 215, 230);

            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            // The nine summary columns match, in order, the values ProSearch adds per row; column
            // 1 holds the item code LoadDetail reads.
            dgv.Columns.Add(NewCol("순번", 45, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품번", 110, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 220, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 110, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("입수", 60, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스수", 80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 80, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("위치", 110, ContentAlignment.MiddleLeft));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                // Sorting is turned off so the total row stays last and row order stays as the
                // query returned it.
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.ReadOnly = true;
            }

            ConfigGrid(dgvDetail);
            dgvDetail.Dock = DockStyle.Fill;
            dgvDetail.Columns.Add(NewCol("일자", 100, ContentAlignment.MiddleCenter));
            dgvDetail.Columns.Add(NewCol("전표", 60, ContentAlignment.MiddleCenter));
            dgvDetail.Columns.Add(NewCol("코드", 90, ContentAlignment.MiddleLeft));
            dgvDetail.Columns.Add(NewCol("상호", 170, ContentAlignment.MiddleLeft));
            dgvDetail.Columns.Add(NewCol("수량", 90, ContentAlignment.MiddleRight));
            dgvDetail.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn col in dgvDetail.Columns)
            {
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                col.ReadOnly = true;
            }

            splitMain.Panel1.Controls.Add(dgv);
            splitMain.Panel2.Controls.Add(dgvDetail);

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // The fill-docked split container is added first; later-added controls are docked
            // first, so the top bars and status strip take their space before the grids fill the
            // rest.
            this.Controls.Add(splitMain);
            this.Controls.Add(pnlSearch);
            this.Controls.Add(tsMain);
            this.Controls.Add(stBar);
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            this.ResumeLayout(false);
            this.PerformLayout();
            try
            {
                // Wrapped because SplitContainer throws when the distance falls outside the range
                // its current size allows.
                splitMain.SplitterDistance = (int)Math.Round(this.ClientSize.Width * 0.62);
            }
            catch { }
        }

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label()
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(40, 60, 100),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // The width is the measured text width at the label font plus 14 pixels of padding,
            // with a fixed height of 20.
            lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
            parent.Controls.Add(lbl);
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label()
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // Header labels take a caller-given width and a fixed height of 22, so they line up
            // with the controls placed below them.
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
            // All inputs share a height of 24 and the bold control font; callers pass only
            // position and width.
            tb.SetBounds(x, y, w, 24);
            tb.Font = _ctlFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Left;
        }

        private static void StyleTxt(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _ctlFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }

        private static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _ctlFont;
            // DropDownList keeps the text limited to the listed items, which CodeOf and Val0
            // depend on.
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        private static void StylePick(Button btn, int x, int y)
        {
            btn.Text = "📅";
            btn.SetBounds(x, y, 34, 26);
            btn.FlatStyle = FlatStyle.Flat;
            btn.BackColor = Color.FromArgb(60, 80, 120);
            btn.ForeColor = Color.White;
            btn.Font = new Font("Segoe UI Symbol", 10, FontStyle.Regular);
            btn.Cursor = Cursors.Hand;
            // TabStop is off, so Tab moves between input fields without stopping on the picker
            // buttons.
            btn.TabStop = false;
        }

        // ══════════════════ 그리드 그룹 헤더 자동 부착 ══════════════════
        /// <summary>출고장 그리드에 표준 컬럼명(박스수·낱개수·총수량)이 있으면 GridGroupHeader.Attach 로 '수량' 그룹 헤더 부착.
        /// 생성자에서 InitializeComponent_Impl 로 dgv 컬럼이 모두 추가된 뒤 호출.</summary>
        private static void ApplyGridGroupHeader(DataGridView g)
        {
            try
            {
                // Column indexes are found by header text; -1 means the header is absent.
                int iBox = -1, iDan = -1, iTot = -1;
                int iUnitBox = -1, iUnitDan = -1; // 단가 그룹용(박스가·낱개가 등)
                foreach (DataGridViewColumn col in g.Columns)
                {
                    switch ((col.HeaderText ?? "").Trim())
                    {
                        case "박스수": iBox = col.Index; break;
                        case "낱개수": iDan = col.Index; break;
                        case "총수량":
                        case "수량": iTot = col.Index; break;
                        case "박스가": iUnitBox = col.Index; break;
                        case "낱개가": iUnitDan = col.Index; break;
                    }
                }
                var groups = new List<(string title, int[] cols)>();
                var subs = new Dictionary<int, string>();
                // A group is added only when the box and loose columns are adjacent; in this grid
                // 박스수, 낱개수 and 총수량 are columns 5, 6 and 7, so a 수량 group spans all three.
                if (iBox >= 0 && iDan == iBox + 1)
                {
                    // The total column joins the group only when it directly follows the loose
                    // column.
                    bool hasTot = (iTot == iDan + 1);
                    groups.Add(("수량", hasTot ? new[] { iBox, iDan, iTot } : new[] { iBox, iDan }));
                    subs[iBox] = "박스";
                    subs[iDan] = "낱개";
                    if (hasTot) subs[iTot] = "총수량";
                }
                // The 단가 group needs 박스가 immediately followed by 낱개가; this grid has neither
                // header, so only the 수량 group is built here.
                if (iUnitBox >= 0 && iUnitDan == iUnitBox + 1)
                {
                    groups.Add(("단가", new[] { iUnitBox, iUnitDan }));
                    subs[iUnitBox] = "박스";
                    subs[iUnitDan] = "낱개";
                }
                // With no matching columns any header already attached is removed instead.
                if (groups.Count > 0)
                    GridGroupHeader.Attach(g, groups, subs);
                else
                    GridGroupHeader.Detach(g);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDELI005.ApplyGridGroupHeader", ex); }
        }

        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            // Whole-row, single selection keeps RowEnter tied to one summary row at a time.
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.Font = new Font("굴림", 10, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 24;
            var cs = g.ColumnHeadersDefaultCellStyle;
            cs.BackColor = Color.FromArgb(51, 68, 100);
            cs.ForeColor = Color.White;
            cs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            cs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Only center and right are mapped; any other ContentAlignment falls back to
            // middle-left.
            var a = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter:
                    a = DataGridViewContentAlignment.MiddleCenter;
                    break;
                case ContentAlignment.MiddleRight:
                    a = DataGridViewContentAlignment.MiddleRight;
                    break;
            }
            return new DataGridViewTextBoxColumn()
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle() { Alignment = a, ForeColor = Color.Black }
            };
        }

        private void SetTsBtn(System.Windows.Forms.ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            // AutoSize is turned off so every toolbar button keeps the fixed 108x36 size.
            btn.AutoSize = false;
            btn.Size = new Size(108, 36);
            btn.Font = new Font("굴림", 10, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Frees designer components only on explicit disposal; base.Dispose runs in
                // finally even if that throws.
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Draws the toolbar with the professional renderer using the single-color table below.
        /// </summary>
        private sealed class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        /// <summary>
        /// All gradient stops and the border use the same dark blue as the toolbar's BackColor, so
        /// the strip draws flat with no visible border.
        /// </summary>
        private sealed class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        /// <summary>
        /// Dapper fills these properties by name from the aliases in ProSearch's query; nullable
        /// numbers let null pack counts and totals come through as null.
        /// </summary>
        private sealed class SumRow
        {
            public string jpcd_120 { get; set; }
            public string jpnm_020 { get; set; }
            public string unit_020 { get; set; }
            public string danwi_020 { get; set; }
            public decimal? cnt_020 { get; set; }
            public string lot_020 { get; set; }
            public string lotnm { get; set; }
            public decimal? totqty_120 { get; set; }
        }

        /// <summary>
        /// Target for LoadDetail's query; the slip number and quantity are nullable, and null slip
        /// numbers and quantities show as blank cells.
        /// </summary>
        private sealed class DetailRow
        {
            public string ymd { get; set; }
            public int? junno_120 { get; set; }
            public string custcd_120 { get; set; }
            public string sangho_030 { get; set; }
            public decimal? totqty_120 { get; set; }
        }
    }
}
