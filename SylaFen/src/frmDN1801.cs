/*
 * Records stock-count slips for one end date, distribution center and slip number, and posts a
 * month's counts into stock. Form_Load fills the center and location combos and the slip-number
 * list; the grid is then loaded from WJ180 by slip (ProSearch) or by a query for items with WJ310
 * movement but no count in the date range (FillMissing). Single items are looked up, given a
 * computed book quantity by ProCurJaego and appended to the grid, and saving deletes the slip's
 * WJ180 rows and reinserts the grid rows inside one transaction. The confirm button rebuilds the
 * month's WJ190 rows and writes each count difference back into WJ310. Box and unit columns follow
 * the quantity rule from app settings, while _suppressJun and _gridSyncing stop programmatic combo
 * changes and grid writes from re-triggering searches and recalculation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Win32;

// frmDN1801 - 재고미실사등록 (frmDN1801.vb 1:1 C#, Dapper/.NET10)
// 등록/수정 폼: 실사일(종료일로 전표번호 결정) / 물류센터 / 위치 / 전표
//   상품 코드검색 → 현재고 산출 후 박스·낱개 + 부족분 계산
//   전체미실사품목 = WJ310 거래 있고 WJ180 실사 없는 상품 자동채움 / 재고확정(SP + WJ190 재작성)
//   저장은 전표번호 단위 트랜잭션 (DELETE→INSERT)
namespace SylaFen
{
    /// <summary>
    /// Holds all state for one open window; the grid is the working copy of a slip, and nothing
    /// reaches the database until a save, delete, item delete or confirm.
    /// </summary>
    public class frmDN1801 : Form
    {
        /// <summary>
        /// Registry subkey under HKEY_CURRENT_USER where the window's left, top, width and height
        /// are kept between sessions.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN1801";

        /// <summary>
        /// Set only in Form_Shown; until then the combo change handlers, ProMaxNo's follow-up
        /// search and resize saving are all skipped, so Form_Load does not run a slip search.
        /// </summary>
        private bool _formShown;
        private bool _suppressJun;       // 전표번호 콤보 자동조회 차단 (프로그램적 채움)
        private bool _gridSyncing;       // 그리드 재계산 루프 차단

        /// <summary>
        /// Maps a center code to its "code name" combo text; the first row seen for a code wins if
        /// the query returns the same code twice.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, string> _centerMap
            = new System.Collections.Generic.Dictionary<string, string>();
        /// <summary>
        /// Same code-to-display map, for the location combo.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, string> _lotMap
            = new System.Collections.Generic.Dictionary<string, string>();

        // 품목처리 영역
        private const int ItemLeft  = 2;
        private const int ItemRight = 878;   // 상품삭제 버튼 시작(882)과 간격 4
        /// <summary>
        /// Header labels of the item-entry row start at y 49 and are 22 high, so the input boxes at
        /// ItemInY (71) sit directly under them.
        /// </summary>
        private const int ItemHdrY  = 49;
        private const int ItemInY   = 71;
        /// <summary>
        /// Header and input pairs of the item-entry row in display order; ApplyQtyRule toggles the
        /// box slots and runs SlotLayout.Apply over this list again.
        /// </summary>
        private readonly System.Collections.Generic.List<LayoutSlot> _itemSlots
            = new System.Collections.Generic.List<LayoutSlot>();

        // 수량관리규칙 (기본 '2'=박스)
        private char _qtyRule = '2';

        // ───────── 컨트롤 ─────────
        private System.ComponentModel.IContainer components;
        private ToolStrip tsMain;
        private ToolStripButton btnSave;
        private ToolStripButton btnDelete;
        private ToolStripButton btnSearch;
        private ToolStripButton btnPrint;
        private ToolStripButton btnExcel;
        private ToolStripButton btnPrintSetup;
        private ToolStripButton btnClose;
        private Panel pnlSearch;
        private TextBox txtStYY;
        private TextBox txtStMM;
        private TextBox txtStDD;
        private Button btnStPick;
        private TextBox txtEdYY;
        private TextBox txtEdMM;
        private TextBox txtEdDD;
        private Button btnEdPick;
        private ComboBox cboCenterCd;
        private ComboBox cboLotCd;
        private ComboBox cboJunNo;
        private TextBox txtJpNm;
        private Label lblJpCd;
        private TextBox txtUnit;
        private TextBox txtDanwi;
        private TextBox txtCnt;
        private TextBox txtHBox;
        private TextBox txtHEa;
        private TextBox txtSilBox;
        private TextBox txtSilEa;
        private TextBox txtBuBox;
        private TextBox txtBuEa;
        private Button btnDelJp;
        private Button btnAllMiss;
        private Button btnDealMiss;
        private Button btnJpMiss;
        private Button btnConfirm;
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// Shared fonts for header labels and input boxes; static, so all instances of the form
        /// reuse the same two Font objects.
        /// </summary>
        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

        // 박스 수량을 쓰지 않으면 낱개로만 처리
        private bool EaOnly { get { return !QtyRule.UseBoxQty(_qtyRule); } }

        // 수량 입력행 가시성 + 그리드 수량열 숨김
        private void ApplyQtyRule()
        {
            try
            {
                // The rule is read fresh from AppSetting on each call, so Form_Load picks up the
                // current setting even though the field starts at '2'.
                _qtyRule = AppSetting.StockQtyRule();
                bool boxMode = QtyRule.UseBoxQty(_qtyRule);
                foreach (LayoutSlot s in _itemSlots)
                {
                    // Only the three box inputs (current, counted and shortfall boxes) depend on
                    // the rule; every other slot is set visible again, so switching back to box
                    // mode restores the full row.
                    if (ReferenceEquals(s.Input, txtHBox) || ReferenceEquals(s.Input, txtSilBox) || ReferenceEquals(s.Input, txtBuBox))
                        s.Visible = boxMode;
                    else
                        s.Visible = true;
                }
                // Lays the visible slots out again between x 2 and ItemRight after the visibility
                // change; 22 and 24 are the header and input heights used elsewhere in this form.
                SlotLayout.Apply(_itemSlots, ItemLeft, ItemRight, ItemHdrY, ItemInY, 22, 24);

                ApplyGridQtyRule();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1801.ApplyQtyRule", ex); }
        }

        /// <summary>
        /// Hides or shows the grid's three box columns for the current rule and then rebuilds the
        /// two-level header; it runs from ApplyQtyRule during Load and once more after the form is
        /// shown.
        /// </summary>
        private void ApplyGridQtyRule()
        {
            try
            {
                bool boxMode = QtyRule.UseBoxQty(_qtyRule);
                // These indexes tie to the column order built in InitializeComponent_Impl: 5, 7
                // and 9 are the current, counted and shortfall boxes; the bound check skips any
                // index past the column count.
                int[] qtyCols = { 5, 7, 9 };          // 박스현재/박스실사/박스부족
                foreach (int ci in qtyCols)
                    if (ci < dgv.Columns.Count)
                        GridColumnChooser.SetSystemHidden(dgv.Columns[ci], !boxMode);
                ApplyGridGroupHeader();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1801.ApplyGridQtyRule", ex); }
        }

        // 수량 규칙 '2'일 때만 상위 그룹 헤더
        private void ApplyGridGroupHeader()
        {
            // Pairs each group caption with the exact header texts of its box and unit columns;
            // columns are found by header text, so renaming a column in InitializeComponent_Impl
            // drops its group without an error.
            var groups = new[] {
                (grp: "현재고", box: "박스현재", ea: "낱개현재"),
                (grp: "실사",   box: "박스실사", ea: "낱개실사"),
                (grp: "부족",   box: "박스부족", ea: "낱개부족"),
            };
            // The grouped header depends on the rule value itself, not on EaOnly, so it is
            // detached for every value but '2'.
            if (_qtyRule != '2') { GridGroupHeader.Detach(dgv); return; }

            var tuples = new System.Collections.Generic.List<(string, int[])>();
            var children = new System.Collections.Generic.Dictionary<int, string>();
            foreach (var g in groups)
            {
                DataGridViewColumn cb = null, ce = null;
                foreach (DataGridViewColumn c in dgv.Columns)
                {
                    string h = (c.HeaderText ?? "").Trim();
                    if (h == g.box) cb = c; else if (h == g.ea) ce = c;
                }
                if (cb == null || ce == null) continue;
                // The group header spans two adjacent display positions, so the unit column must
                // sit right after the box column: if the unit column is to the right it is pulled
                // next to the box column, otherwise the box column is moved into the unit column's
                // position.
                if (ce.DisplayIndex != cb.DisplayIndex + 1)
                {
                    if (ce.DisplayIndex > cb.DisplayIndex) ce.DisplayIndex = cb.DisplayIndex + 1;
                    else cb.DisplayIndex = ce.DisplayIndex;
                }
                // Group entries use the columns' collection indexes, which stay the same even when
                // DisplayIndex was changed just above.
                tuples.Add((g.grp, new[] { cb.Index, ce.Index }));
                children[cb.Index] = "박스";
                children[ce.Index] = "낱개";
            }
            // When no pair was found, for example because all headers were renamed, the grouped
            // header is removed instead of being attached empty.
            if (tuples.Count == 0) { GridGroupHeader.Detach(dgv); return; }

            // 수량 서브 헤더는 '박스'/'낱개' 한 줄이라 줄바꿈 없음
            dgv.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            GridGroupHeader.Attach(dgv, tuples, children);
        }

        // 낱개 통합(Cnt) — EaOnly일 때만 사용
        private void FoldEaOnly(CurJaegoResult cj, decimal cnt)
        {
            // Does nothing in box mode or for a null result; in unit-only mode it passes box
            // count, unit count and pack quantity to QtyRule.CalcTot, keeps the result in the unit
            // fields and zeroes every box field.
            if (!EaOnly || cj == null) return;
            cj.HunEa  = QtyRule.CalcTot(cj.HunBox, cj.HunEa, cnt);
            cj.SilEa  = QtyRule.CalcTot(cj.SilBox, cj.SilEa, cnt);
            // Shortfall is recomputed from the folded values rather than folded itself; for
            // example 120 current and 100 counted units give 20.
            cj.BuEa   = cj.HunEa - cj.SilEa;
            cj.HunBox = 0; cj.SilBox = 0; cj.BuBox = 0;
        }

        // ───────── 초기화 ─────────

        public frmDN1801()
        {
            // InitializeComponent is empty and InitializeComponent_Impl creates and wires every
            // control, so it must run before the event subscriptions below and before any handler
            // touches a control.
            InitializeComponent();
            InitializeComponent_Impl();

            this.Load          += Form_Load;
            this.Shown         += Form_Shown;
            this.FormClosed    += Form_FormClosed;
            this.Resize        += Form_Resize;
        }

        private void Form_Load(object sender, EventArgs e)
        {
            // Order matters: bounds are restored first, and the combos and dates are filled before
            // ApplyQtyRule and ProMaxNo, because ProMaxNo reads the end date and the selected
            // center and location codes.
            RestoreSettings();
            LoadCombos();
            InitDateInputs();
            ApplyQtyRule();
            // Fills the slip list only; with _formShown still false no search runs here, so the
            // grid stays empty until the user searches or picks a slip.
            ProMaxNo();
        }

        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            // Posted to the message queue, so the box columns and group header are applied again
            // after the Shown handler has returned.
            BeginInvoke((Action)ApplyGridQtyRule);
            txtStYY.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A minimized window's bounds are not written, so the last normal position and size
            // survive.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMDN1801");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Saves on every resize once the form is shown; resizes during Load are skipped by the
            // flag, and a minimized size is never stored.
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            // Function keys duplicate the toolbar buttons; returning true keeps the key from
            // reaching the focused control, and F9 and F10 pass the same title and the condition
            // text from BuildCond.
            switch (keyData)
            {
                case Keys.F6:   ProSearch();                                              return true;
                case Keys.F8:   DoSave();                                                   return true;
                case Keys.F9:   GridReportHelper.PrintGrid(this, dgv, "재고미실사등록", BuildCond()); return true;
                case Keys.F10:  GridReportHelper.ExcelExport(this, dgv, "재고미실사등록", BuildCond()); return true;
                case Keys.F11:  DoDelete();                                                 return true;
                case Keys.F12:  AppGlobals.ShowPrinterSetupDialog(this);                   return true;
                case Keys.Escape: Close();                                                  return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        // ───────── 콤보/날짜 초기화 ─────────

        private void InitDateInputs()
        {
            // Start and end date both default to today, so the first slip lookup and a FillMissing
            // range cover a single day.
            DateTime today = DateTime.Now;
            txtStYY.Text = today.ToString("yyyy");
            txtStMM.Text = today.ToString("MM");
            txtStDD.Text = today.ToString("dd");
            txtEdYY.Text = today.ToString("yyyy");
            txtEdMM.Text = today.ToString("MM");
            txtEdDD.Text = today.ToString("dd");
        }

        // 물류센터/위치 콤보 채우기
        private void LoadCombos()
        {
            // Both combos and their maps are emptied first, so a repeated call does not duplicate
            // entries.
            cboCenterCd.Items.Clear();
            _centerMap.Clear();
            cboLotCd.Items.Clear();
            _lotMap.Clear();
            // The blank first entry means all locations: CodeOf returns an empty code for it, and
            // every query then leaves the location filter out.
            cboLotCd.Items.Add("");            // 전위치
            try
            {
                // A failed query is only logged; the combos may then stay empty, and the center
                // check in ProSaveAll and DoDelete rejects an empty code.
                using (var cn = DbHelper.GetMainConnection())
                {
                    // 물류센터 (WJ010 gubun=M)
                    foreach (var r in cn.Query<(string code, string nm)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010",
                        new { S = AppGlobals.SaupCd }))
                    {
                        // Trim drops the trailing space when the name is empty, so the entry reads
                        // as just the code; CodeOf later recovers the code from the text before
                        // the first space.
                        string display = (r.code + " " + r.nm).Trim();
                        cboCenterCd.Items.Add(display);
                        if (!_centerMap.ContainsKey(r.code)) _centerMap.Add(r.code, display);
                    }
                    // 위치 (WJ010 saup='0000' gubun=L)
                    foreach (var r in cn.Query<(string code, string nm)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010='0000' AND gubun_010='L' ORDER BY name_010"))
                    {
                        // Locations come from the fixed '0000' business code rather than the
                        // current one, and are sorted by name rather than by code.
                        string display = (r.code + " " + r.nm).Trim();
                        cboLotCd.Items.Add(display);
                        if (!_lotMap.ContainsKey(r.code)) _lotMap.Add(r.code, display);
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1801.LoadCombos", ex); }

            // Setting SelectedIndex raises SelectedIndexChanged, which does nothing here because
            // _formShown is still false during Load.
            if (cboCenterCd.Items.Count > 0) cboCenterCd.SelectedIndex = 0;
            cboLotCd.SelectedIndex = 0;
        }

        // 콤보 표시값 "코드 명칭" → 코드
        private static string CodeOf(ComboBox cbo)
        {
            // Returns the text before the first space: "101 North" gives "101", a text without a
            // space is returned whole, and an empty or all-space text gives an empty code.
            string s = (cbo.Text ?? "").Trim();
            if (s.Length == 0) return "";
            int p = s.IndexOf(' ');
            return p > 0 ? s.Substring(0, p) : s;
        }

        // ───────── 전표번호 ─────────

        private void ProMaxNo()
        {
            // Lists the saved slip numbers for the end date, center and, when chosen, location,
            // then shows the first one; the location filter goes through the item master WJ020
            // because WJ180 rows hold only item codes.
            string acYmd = AcYmdEnd();
            string center = CodeOf(cboCenterCd);
            string lot = CodeOf(cboLotCd);
            _suppressJun = true;
            try
            {
                cboJunNo.Items.Clear();
                using (var cn = DbHelper.GetMainConnection())
                {
                    // Slip numbers are cast to int so they sort numerically and show without
                    // leading zeros; DISTINCT collapses the many item rows of one slip into a
                    // single number.
                    string sql = "SELECT DISTINCT CAST(t.junno_180 AS int) AS junno "
                               + "FROM WJ180 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_180 "
                               + "WHERE t.saup_180=@SAUP AND t.ymd_180=@Y AND t.center_180=@C ";
                    if (lot.Length > 0) sql += " AND j.lot_020=@L ";
                    sql += " ORDER BY junno";

                    var list = cn.Query<int>(sql,
                        new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, L = lot });
                    foreach (int no in list) cboJunNo.Items.Add(no.ToString());
                }
                // Selecting the first slip also fires SelectedIndexChanged, but _suppressJun is
                // still set here, so the search is run once explicitly after the refill.
                if (cboJunNo.Items.Count > 0) cboJunNo.SelectedIndex = 0;   // → SelectedIndexChanged에서 조회
                else cboJunNo.Text = "";
                // Runs once, after the refill, and only when the form is visible; an empty list
                // leaves slip text empty, which ProSearch reads as slip 0.
                if (_formShown) ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1801.ProMaxNo", ex); }
            finally { _suppressJun = false; }
        }

        private void cboCenterCd_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing center or location reloads the slip list, which in turn searches the first
            // slip of the new combination.
            if (!_formShown) return;
            ProMaxNo();
        }

        private void cboLotCd_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_formShown) return;
            ProMaxNo();
        }

        private void cboJunNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips selections made while _suppressJun is set by ProMaxNo or ProSaveAll, so only a
            // user's choice starts a search.
            if (!_formShown || _suppressJun) return;
            ProSearch();
        }

        private void cboJunNo_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter searches the typed slip number, which is needed because the slip combo is
            // editable and a typed number raises no SelectedIndexChanged; focus then moves to item
            // entry.
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            ProSearch();
            txtJpNm.Focus();
        }

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            // Enter moves along start year, month, day, then end year, month, day; Enter on the
            // end day reloads the slip list for the new end date and moves to the center combo,
            // and the start date never reaches ProMaxNo.
            TextBox[] order = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
            for (int i = 0; i < order.Length; i++)
            {
                if (ReferenceEquals(sender, order[i]))
                {
                    if (i + 1 < order.Length)
                    {
                        order[i + 1].Focus();
                        order[i + 1].SelectAll();
                    }
                    else
                    {
                        ProMaxNo();
                        cboCenterCd.Focus();
                    }
                    return;
                }
            }
        }

        // ───────── 조회/저장/삭제/확정 ─────────

        private void ProSearch()
        {
            // Only the end date selects the slip; an invalid end date stops here with a status
            // message and leaves the grid as it was.
            string acYmd = AcYmdEnd();
            if (!IsYmd8(acYmd))
            {
                lblStatus.Text = "  실사일(종료일)을 확인하세요";
                return;
            }
            string center = CodeOf(cboCenterCd);
            // Val reads the leading number of the combo text, so an empty or non-numeric text
            // gives slip 0, a number ProSaveAll never saves under.
            int junNo = (int)System.Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim()));
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // Rows are cleared before any query, so a failed load leaves an empty grid rather
                // than the previous slip.
                dgv.Rows.Clear();
                using (var cn = DbHelper.GetMainConnection())
                {
                    try   // 프로시저 실패는 기록만 하고 조회는 계속
                    {
                        // The summary procedure runs on every search, before the read, with the
                        // end date, center and employee code.
                        cn.Execute("EXEC pg_WJ310_summary @S,@Y,@C,@U",
                            new { S = AppGlobals.SaupCd, Y = acYmd, C = center, U = AppGlobals.EmpCd });
                    }
                    catch (Exception exProc) { ErrorLogger.Log("frmDN1801.ProSearch.proc", exProc); }

                    int n = 0;
                    foreach (var r in cn.Query<SilsaRow>(
                        "SELECT t.jpcd_180 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, "
                      + "       t.hunbox_180 AS hunbox, t.hunea_180 AS hunea, t.silsabox_180 AS silsabox, t.silsaea_180 AS silsaea "
                      + "  FROM WJ180 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_180 "
                      + " WHERE t.saup_180=@SAUP AND t.ymd_180=@Y AND t.center_180=@C AND t.junno_180=@J "
                      + " ORDER BY t.seq_180 ASC",
                        new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, J = junNo }))
                    {
                        // Null quantities read as zero.
                        decimal hunBox = r.hunbox ?? 0, hunEa = r.hunea ?? 0;
                        decimal silBox = r.silsabox ?? 0, silEa = r.silsaea ?? 0;
                        // In unit-only mode stored box counts are folded into units with the pack
                        // quantity and the box columns show 0, matching FoldEaOnly.
                        if (EaOnly)
                        {
                            decimal cnt = r.cnt ?? 0;
                            hunEa  = QtyRule.CalcTot(hunBox, hunEa, cnt);
                            silEa  = QtyRule.CalcTot(silBox, silEa, cnt);
                            hunBox = 0; silBox = 0;
                        }
                        // Cell order must match the 11 columns built in InitializeComponent_Impl;
                        // the last two cells are current minus counted, for example 12 current and
                        // 10 counted boxes give 2.
                        dgv.Rows.Add(
                            (r.jpcd ?? "").Trim(), (r.jpnm ?? "").Trim(), (r.unit ?? "").Trim(), (r.danwi ?? "").Trim(), FmtN(r.cnt ?? 0),
                            FmtN(hunBox), FmtN(hunEa),
                            FmtN(silBox), FmtN(silEa),
                            FmtN(hunBox - silBox), FmtN(hunEa - silEa));
                        n++;
                    }
                    // The status line reports the row count together with the date, center and
                    // slip that were actually queried.
                    lblStatus.Text = $"  조회 완료 — {n:#,##0}건   /   실사일 {acYmd}   센터 {center}   전표 {junNo}";
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1801.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally
            {
                // Layout resume and cursor reset run even when a query throws.
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // 전체미실사품목 / 거래미실사품목 (중단 상품 제외) / 상품(시작상품명 지정)
        private void btnAllMiss_Click(object sender, EventArgs e) => FillMissing(false, "");
        /// <summary>
        /// Both buttons pass an empty name prefix, so the name filter is left out of the query.
        /// </summary>
        private void btnDealMiss_Click(object sender, EventArgs e) => FillMissing(true, "");

        private void btnJpMiss_Click(object sender, EventArgs e)
        {
            // An empty or blank answer, including Cancel, ends here without touching the grid.
            string nm = Microsoft.VisualBasic.Interaction.InputBox("검색하고 싶은 시작 상품명을 입력하세요.", this.Text, "");
            if (nm.Trim().Length == 0) return;
            FillMissing(false, nm.Trim());
        }

        /// <summary>
        /// Replaces the grid with items that moved in WJ310 at this center from the end month's
        /// opening key up to the end date but have no WJ180 count at that center between start and
        /// end date; nothing is saved until F8.
        /// </summary>
        private void FillMissing(bool stopFilter, string jpnmPrefix)
        {
            // The start date is built like AcYmdEnd but not validated; it serves only as the lower
            // bound of the already-counted check and in the status text.
            string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
            string acYmd = AcYmdEnd();
            if (!IsYmd8(acYmd)) { lblStatus.Text = "  실사일(종료일)을 확인하세요"; return; }
            // gi is the end month's opening key, the end date's first six characters plus "00", so
            // the movement range begins at the month's opening row.
            string gi = acYmd.Substring(0, 6) + "00";
            string center = CodeOf(cboCenterCd);
            string lot = CodeOf(cboLotCd);
            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                int n = 0;
                using (var cn = DbHelper.GetMainConnection())
                {
                    var sb = new System.Text.StringBuilder();
                    sb.Append("SELECT j.jpcd_020 AS jpcd, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi, j.cnt_020 AS cnt, ");
                    sb.Append("       SUM(t.eahun_310) AS hunea ");
                    sb.Append("  FROM WJ020 j INNER JOIN WJ310 t ON t.jpcd_310 = j.jpcd_020 ");
                    sb.Append(" WHERE t.saup_310 = @SAUP AND t.ymd_310 BETWEEN @GI AND @ED AND t.center_310 = @C ");
                    // Items counted at this center between start and end date are excluded
                    // whatever their slip; the location filter does not apply to this subquery.
                    sb.Append("   AND j.jpcd_020 NOT IN (SELECT DISTINCT jpcd_180 FROM WJ180 ");
                    sb.Append("        WHERE saup_180 = @SAUP AND ymd_180 BETWEEN @ST AND @ED AND center_180 = @C) ");
                    if (stopFilter) sb.Append("   AND j.stop_020 <> '중단' ");
                    // The location filter goes through the item master's location code.
                    if (lot.Length > 0) sb.Append("   AND j.lot_020 = @L ");
                    if (jpnmPrefix.Length > 0) sb.Append("   AND j.jpnm_020 LIKE @NM ");
                    sb.Append(" GROUP BY j.jpcd_020, j.jpnm_020, j.unit_020, j.danwi_020, j.cnt_020 ");
                    // Items whose summed movement over the range nets to zero are left out, so
                    // only items with a nonzero balance are listed.
                    sb.Append(" HAVING SUM(t.eahun_310) <> 0 ");
                    sb.Append(" ORDER BY j.jpcd_020");

                    // All parameters are bound on every call, while the SQL refers only to those
                    // whose clauses were appended; NM gets a trailing % for a prefix match.
                    var list = cn.Query<MissRow>(sb.ToString(),
                        new { SAUP = AppGlobals.SaupCd, GI = gi, ED = acYmd, C = center, L = lot, ST = stYmd, NM = jpnmPrefix + "%" });

                    foreach (var r in list)
                    {
                        // The current box cell stays blank and the counted and shortfall cells
                        // start at "0"; the current unit cell carries the summed movement from the
                        // query.
                        dgv.Rows.Add(
                            (r.jpcd ?? "").Trim(), (r.jpnm ?? "").Trim(), (r.unit ?? "").Trim(), (r.danwi ?? "").Trim(), FmtN(r.cnt ?? 0),
                            "",                       // 현박스
                            FmtN(r.hunea ?? 0),       // 현낱개
                            "0", "0", "0", "0");
                        n++;
                    }
                }
                lblStatus.Text = $"  미실사 품목 — {n:#,##0}건   /   기간 {stYmd}~{acYmd}";
                // An empty result still leaves the grid cleared, then tells the user there is no
                // data.
                if (n == 0) MessageBox.Show("조회 데이타가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1801.FillMissing", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // 상품명 코드검색: F1=도움창 / Enter=자동조회
        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Enter and F1 both run the lookup; F1 also sets Handled so no further handler
                // acts on the key.
                case Keys.Enter:
                    e.SuppressKeyPress = true;
                    DoJpSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoJpSearch();
                    break;
            }
        }

        private void DoJpSearch()
        {
            // A blank name does nothing.
            string nm = (txtJpNm.Text ?? "").Trim();
            if (nm.Length == 0) return;
            try
            {
                // A null result from the lookup helper clears the whole entry row, including any
                // code left from an earlier pick.
                var r = JepumSearchHelper.Search(nm, "", "", "", "", "", this, false);
                if (r == null) { ClearEntry(); txtJpNm.Focus(); return; }

                lblJpCd.Text = r.JpCd;
                txtJpNm.Text = r.JpNm;
                txtUnit.Text = r.Unit;
                txtDanwi.Text = r.Danwi;
                txtCnt.Text  = FmtN(r.BoxCnt);

                // The book quantity is computed for the current end date and center, then folded
                // into units when box mode is off, using the pack quantity just shown.
                CurJaegoResult cj = ProCurJaego(r.JpCd, r.BoxCnt);
                FoldEaOnly(cj, ParseN(txtCnt.Text));
                txtHBox.Text   = FmtN(cj.HunBox);
                txtHEa.Text    = FmtN(cj.HunEa);
                txtSilBox.Text = FmtN(cj.SilBox);
                txtSilEa.Text  = FmtN(cj.SilEa);
                txtBuBox.Text  = FmtN(cj.BuBox);
                txtBuEa.Text   = FmtN(cj.BuEa);
                // Loaded means a WJ180 row already exists for this date, center and item in any
                // slip; the stored figures are then shown instead of the computed ones, and the
                // user is only informed.
                if (cj.Loaded)
                    MessageBox.Show("이미 등록된 자료입니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Focus goes to counted units so the count can be typed and Enter adds the line.
                txtSilEa.Focus();
                txtSilEa.SelectAll();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1801.DoJpSearch", ex); }
        }

        /// <summary>
        /// Result of ProCurJaego: current, counted and shortfall as box and unit pairs, plus
        /// whether a stored count was found.
        /// </summary>
        private sealed class CurJaegoResult
        {
            public decimal HunBox, HunEa, SilBox, SilEa, BuBox, BuEa;
            public bool Loaded;
        }

        // 선택 상품의 현재고
        // 기초 = 당월 마지막 실사일의 실사 EA (없으면 WJ310 월 기초), 이후 실사일까지의 입/출/이체 EA 변동을 더함.
        // Loaded: 실사일+센터+상품 기등록 판정
        private CurJaegoResult ProCurJaego(string jpcd, decimal boxCnt)
        {
            // Book quantity is computed in units only, and HunBox stays 0 unless a stored count is
            // found; on a database error the method logs and returns whatever fields were set so
            // far, all zero at worst.
            var res = new CurJaegoResult();
            if (boxCnt <= 0) boxCnt = 1;
            string acYmd = AcYmdEnd();
            // Month opening key for the end date, so an end date of yyyymm15 gives yyyymm00; the
            // search below looks strictly between this key and the end date.
            string gi = acYmd.Substring(0, 6) + "00";
            string center = CodeOf(cboCenterCd);
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // 당월 중 실사일 이전 마지막 실사일
                    string last = (cn.ExecuteScalar<string>(
                        "SELECT MAX(ymd_180) FROM WJ180 WHERE saup_180=@SAUP AND ymd_180 > @GI AND ymd_180 < @ED AND jpcd_180=@J AND center_180=@C",
                        new { SAUP = AppGlobals.SaupCd, GI = gi, ED = acYmd, J = jpcd, C = center }) ?? "").Trim();
                    // Without an earlier count this month, the opening key yyyymm00 becomes the
                    // base date.
                    if (last.Length == 0) last = gi;   // 없으면 월 기초(yyyymm00)

                    GiRow gi2;
                    // A real count date reads counted boxes and units summed over all slips of
                    // that day, while the "00" key reads the opening quantities kept in WJ310
                    // under that key; only the unit sum is used afterwards.
                    if (!last.EndsWith("00"))
                    {
                        gi2 = cn.QueryFirstOrDefault<GiRow>(
                            "SELECT SUM(silsabox_180) AS gibox, SUM(silsaea_180) AS giea FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@ST AND jpcd_180=@J AND center_180=@C",
                            new { SAUP = AppGlobals.SaupCd, ST = last, J = jpcd, C = center });
                    }
                    else
                    {
                        // WJ310 월 기초
                        gi2 = cn.QueryFirstOrDefault<GiRow>(
                            "SELECT SUM(boxibgo_310) AS gibox, SUM(eaibgo_310) AS giea FROM WJ310 WHERE saup_310=@SAUP AND ymd_310=@ST AND jpcd_310=@J AND center_310=@C",
                            new { SAUP = AppGlobals.SaupCd, ST = last, J = jpcd, C = center });
                    }
                    decimal giEa = gi2?.giea ?? 0;   // 기초 EA

                    // 기초 이후 입/출/이체 (EA만)
                    decimal mvEa = cn.ExecuteScalar<decimal?>(
                        "SELECT SUM(eaibgo_310 + eaibbp_310 - easale_310 - easlbp_310 + eamvibgo_310 - eamvchulgo_310) "
                      + "  FROM WJ310 WHERE saup_310=@SAUP AND ymd_310 > @ST AND ymd_310 <= @ED AND jpcd_310=@J AND center_310=@C",
                        new { SAUP = AppGlobals.SaupCd, ST = last, ED = acYmd, J = jpcd, C = center }) ?? 0;

                    // 현재고 = 기초 + 이후 변동
                    res.HunBox = 0;
                    // Book units are the base plus net movement after the base date up to and
                    // including the end date; for example base 50 and movement +30 give 80.
                    res.HunEa  = giEa + mvEa;

                    // 실사 등록 여부
                    var ex = cn.QueryFirstOrDefault<SilsaRow>(
                        "SELECT hunbox_180 AS hunbox, hunea_180 AS hunea, silsabox_180 AS silsabox, silsaea_180 AS silsaea "
                      + "  FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND jpcd_180=@J",
                        new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, J = jpcd });
                    // A stored count replaces both the book and counted figures; if several slips
                    // hold the item on that date, only the first row returned is used.
                    if (ex != null)
                    {
                        res.Loaded  = true;
                        res.HunBox  = ex.hunbox ?? 0;
                        res.HunEa   = ex.hunea  ?? 0;
                        res.SilBox  = ex.silsabox ?? 0;
                        res.SilEa   = ex.silsaea  ?? 0;
                    }
                    else
                    {
                        // Without a stored count the counted figures default to the book ones, so
                        // the shortfall starts at 0 until the user types a count: 80 book units
                        // show 80 counted and 0 short.
                        res.SilBox = res.HunBox;
                        res.SilEa  = res.HunEa;
                    }
                    res.BuBox = res.HunBox - res.SilBox;
                    res.BuEa  = res.HunEa  - res.SilEa;
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1801.ProCurJaego", ex); }
            return res;
        }

        // 실사 박스 Enter → 낱개, 낱개 Enter → 목록 추가
        private void txtSilBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on counted boxes only moves focus to counted units; the line itself is added
            // from the units box.
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; txtSilEa.Focus(); txtSilEa.SelectAll(); }
        }

        private void txtSilEa_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; AddLine(); }
        }

        private void AddLine()
        {
            // The code label is filled only by a successful lookup, so an item must be searched
            // before it can be added.
            string jpCd = lblJpCd.Text.Trim();
            if (jpCd.Length == 0) { txtJpNm.Focus(); return; }

            // Figures are read back from the text boxes, so the counted values the user typed are
            // what gets added; the book boxes are read-only.
            decimal hunBox = ParseN(txtHBox.Text), hunEa = ParseN(txtHEa.Text);
            decimal silBox = ParseN(txtSilBox.Text), silEa = ParseN(txtSilEa.Text);
            // Unit-only mode folds boxes into units before the shortfall is computed, the same way
            // ProSearch and ProSaveAll do.
            if (EaOnly)
            {
                decimal cnt = ParseN(txtCnt.Text);
                hunEa  = QtyRule.CalcTot(hunBox, hunEa, cnt);
                silEa  = QtyRule.CalcTot(silBox, silEa, cnt);
                hunBox = 0; silBox = 0;
            }
            decimal buBox = hunBox - silBox;
            decimal buEa  = hunEa  - silEa;
            txtBuBox.Text = FmtN(buBox);
            txtBuEa.Text  = FmtN(buEa);

            // The row is appended without checking whether the item is already in the grid, so an
            // item added twice becomes two rows and two WJ180 rows on save.
            dgv.Rows.Add(jpCd, txtJpNm.Text.Trim(), txtUnit.Text.Trim(), txtDanwi.Text.Trim(), FmtN(ParseN(txtCnt.Text)),
                FmtN(hunBox), FmtN(hunEa), FmtN(silBox), FmtN(silEa), FmtN(buBox), FmtN(buEa));

            // The entry row is cleared and focus returns to the name box for the next item.
            ClearEntry();
            txtJpNm.Focus();
            lblStatus.Text = "  행 추가됨 — 저장(F8)으로 반영하세요";
        }

        private void ClearEntry()
        {
            lblJpCd.Text = "";
            txtJpNm.Text = ""; txtUnit.Text = ""; txtDanwi.Text = ""; txtCnt.Text = "";
            txtHBox.Text = ""; txtHEa.Text = "";
            txtSilBox.Text = ""; txtSilEa.Text = "";
            txtBuBox.Text = ""; txtBuEa.Text = "";
        }

        // 권한(SEP020) — 1=마감, 2=전표저장, 3=전표인쇄, 4=출고저장, 5=출고인쇄, 6=세금
        private static bool ChkSep020(int gubun)
        {
            // Two fixed employee codes pass every check; other users need a 1 in the SEP020 column
            // picked by gubun, and a missing row, a null value or a database error all count as no
            // permission.
            string emp = AppGlobals.EmpCd.Trim().ToUpper();
            if (emp == "QUATAFEN" || emp == "1000") return true;   // 시스템관리자 통과
            string col;
            switch (gubun)
            {
                case 1: col = "magam_020";   break;
                case 2: col = "junsave_020"; break;
                case 3: col = "junprt_020";  break;
                case 4: col = "outsave_020"; break;
                case 5: col = "outprt_020";  break;
                case 6: col = "segum_020";   break;
                // An unknown gubun returns false before any query.
                default: return false;
            }
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    // The column name is inserted from the switch above, and only the values are
                    // bound as parameters.
                    var v = cn.ExecuteScalar<int?>(
                        $"SELECT {col} FROM SEP020 WHERE saup_020=@S AND sacd_020=@C",
                        new { S = AppGlobals.SaupCd, C = AppGlobals.EmpCd });
                    return (v ?? 0) == 1;
                }
            }
            catch { return false; }
        }

        private static int ScalarI(string sql, object prm)
        {
            // Returns the scalar as int with null mapped to 0, and an exception also yields 0.
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                    return cn.ExecuteScalar<int?>(sql, prm) ?? 0;
            }
            catch { return 0; }
        }

        // 정산마감 검사 — true=통과, false=차단(메시지 출력)
        private bool PassMagamGate(string acymd)
        {
            // Blocks only when the user lacks the closing permission (gubun 1) and WJ970 marks the
            // date with a value of 1 or more; a user holding that permission passes even on a
            // closed date, and the lookup is keyed by date alone.
            if (!ChkSep020(1) && ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { Y = acymd }) >= 1)
            {
                // YmdDash shortens the date to yy-MM-dd for the message.
                MessageBox.Show(YmdDash(acymd) + " 정산마감 되었습니다. 작업 권한 없습니다. 권한관리자에게 문의하세요.", this.Text);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes one audit row to WJ950 with the action name, date, center and slip; it runs on
        /// the caller's connection outside any transaction, after the commit, so a failed log
        /// insert cannot undo the saved data.
        /// </summary>
        private static void SaveLog(Microsoft.Data.SqlClient.SqlConnection cn, string action, string ymd, string center, int junno)
        {
            try
            {
                cn.Execute(
                    "INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950,"
                  + "sys_user,sys_insert,sys_update,sys_delete) VALUES "
                  + "(@SAUP,@Y,@U,'frmDN1801',@G,@C,@J,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                    new { SAUP = AppGlobals.SaupCd, Y = ymd, U = AppGlobals.EmpCd, G = action, C = center, J = junno });
            }
            catch { /* 로그 기록 실패는 조용히 넘김 */ }
        }

        private void DoSave()
        {
            // EndEdit first pushes a cell still being edited into the grid, so the value typed
            // last is the one saved.
            dgv.EndEdit();
            if (MessageBox.Show("저장 하겠습니까?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProSaveAll();
        }

        private void ProSaveAll()
        {
            string acYmd = AcYmdEnd();
            if (!IsYmd8(acYmd))
            {
                MessageBox.Show("일자가 잘못되었습니다. 다시 입력하세요.", this.Text);
                return;
            }
            string center = CodeOf(cboCenterCd);
            // The center must be a non-empty code that Information.IsNumeric accepts; an empty
            // combo fails here.
            if (center.Length == 0 || !Microsoft.VisualBasic.Information.IsNumeric(center))
            {
                MessageBox.Show("물류센터가 잘못 입력되었습니다. 물류센터를 선택하세요.", this.Text);
                cboCenterCd.Focus();
                return;
            }
            // The closing gate runs before any write.
            if (!PassMagamGate(acYmd)) return;
            int junNo = (int)System.Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim()));
            try
            {
                Cursor = Cursors.WaitCursor;
                using (var cn = DbHelper.GetMainConnection())
                {
                    using (var tx = cn.BeginTransaction())
                    {
                        // Slip 0 means a new slip: the next number is one more than the highest
                        // slip for this business and date across all centers, read inside the
                        // transaction.
                        if (junNo == 0)
                        {
                            junNo = cn.ExecuteScalar<int?>(
                                "SELECT ISNULL(MAX(junno_180),0)+1 FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y",
                                new { SAUP = AppGlobals.SaupCd, Y = acYmd }, tx) ?? 1;
                            // Setting Text on the editable combo can raise SelectedIndexChanged,
                            // and the flag keeps that from starting a search in the middle of the
                            // transaction.
                            _suppressJun = true;
                            cboJunNo.Text = junNo.ToString();
                            _suppressJun = false;
                        }
                        // 수정 대상 전표 삭제 후 재삽입
                        cn.Execute(
                            "DELETE FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND junno_180=@J",
                            new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, J = junNo }, tx);

                        // seq numbers grid rows in display order starting at 1, and it advances
                        // before the blank-code check, so it always matches the row's position in
                        // the grid.
                        int seq = 0;
                        foreach (DataGridViewRow row in dgv.Rows)
                        {
                            if (row.IsNewRow) continue;
                            seq++;
                            string jpCd = Convert.ToString(row.Cells[0].Value ?? "").Trim();
                            if (jpCd.Length == 0) continue;
                            // Cells 5 to 8 are current boxes, current units, counted boxes and
                            // counted units; the stored shortfall is recomputed from them rather
                            // than taken from cells 9 and 10.
                            decimal hunBox = ParseN(row.Cells[5].Value);
                            decimal hunEa  = ParseN(row.Cells[6].Value);
                            decimal silBox = ParseN(row.Cells[7].Value);
                            decimal silEa  = ParseN(row.Cells[8].Value);
                            if (EaOnly)
                            {
                                decimal cnt = ParseN(row.Cells[4].Value);
                                hunEa = QtyRule.CalcTot(hunBox, hunEa, cnt);
                                silEa = QtyRule.CalcTot(silBox, silEa, cnt);
                                hunBox = 0; silBox = 0;
                            }
                            decimal buBox = hunBox - silBox;
                            decimal buEa  = hunEa  - silEa;
                            // Each row is written with type 'C' and an empty memo; an exception
                            // before Commit leaves the transaction uncommitted, and disposing it
                            // rolls back the delete too.
                            cn.Execute(
                                "INSERT INTO WJ180 (saup_180,ymd_180,center_180,jpcd_180,dno_180,junno_180,seq_180,"
                              + "hunea_180,silsaea_180,buea_180,hunbox_180,silsabox_180,bubox_180,memo_180,"
                              + "sys_user,sys_insert,sys_update,sys_delete) VALUES "
                              + "(@SAUP,@Y,@C,@J,'C',@JN,@SQ,@he,@se,@be,@hb,@sb,@bb,'',@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                                new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, J = jpCd, JN = junNo, SQ = seq,
                                      he = hunEa, se = silEa, be = buEa, hb = hunBox, sb = silBox, bb = buBox, U = AppGlobals.EmpCd }, tx);
                        }
                        tx.Commit();
                    }
                    // The log is written after the commit, on the same connection.
                    SaveLog(cn, "ProSave", acYmd, center, junNo);
                }
                lblStatus.Text = $"  저장 완료 — 전표 {junNo}";
                MessageBox.Show($"{junNo} 전표번호로 저장되었습니다.", this.Text);
                // Reloads the saved slip from the database, which also reruns the summary
                // procedure and shows the stored values in seq order.
                ProSearch();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1801.ProSaveAll", ex);
                MessageBox.Show("저장 오류: " + ex.Message, this.Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        private void DoDelete()
        {
            // The confirmation comes before the date and center checks, so a bad date is reported
            // only after the user agrees.
            if (DeleteConfirm.Show("현재 실사전표 자료 모두 삭제됩니다. 정말 삭제하겠습니까?", this.Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            string acYmd = AcYmdEnd();
            if (!IsYmd8(acYmd)) { MessageBox.Show("일자가 잘못되었습니다.", this.Text); return; }
            if (!PassMagamGate(acYmd)) return;
            string center = CodeOf(cboCenterCd);
            if (center.Length == 0 || !Microsoft.VisualBasic.Information.IsNumeric(center))
            {
                MessageBox.Show("물류센터가 잘못 입력되었습니다. 물류센터를 선택하세요.", this.Text);
                cboCenterCd.Focus();
                return;
            }
            // The whole slip for this date, center and slip number goes in a single statement, so
            // no transaction is opened.
            int junNo = (int)System.Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim()));
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    cn.Execute(
                        "DELETE FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND junno_180=@J",
                        new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, J = junNo });
                    SaveLog(cn, "ProDelete", acYmd, center, junNo);
                }
                // After the delete the grid is emptied, and ProMaxNo reloads the slip list and
                // shows the first remaining slip, if any.
                dgv.Rows.Clear();
                lblStatus.Text = "  실사전표 삭제 완료";
                ProMaxNo();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1801.DoDelete", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, this.Text);
            }
        }

        // 상품삭제: 입력행 상품을 실사일+센터+전표 내 실사/확정(WJ190) 자료 모두 삭제
        private void btnDelJp_Click(object sender, EventArgs e)
        {
            // Uses the item in the entry row, not a selected grid row, so the item must have been
            // looked up first.
            string jpCd = lblJpCd.Text.Trim();
            if (jpCd.Length == 0) { txtJpNm.Focus(); return; }
            if (DeleteConfirm.Show("[" + txtJpNm.Text.Trim() + "] 상품의 실사/확정 자료를 삭제하시겠습니까?", this.Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;

            string acYmd = AcYmdEnd();
            if (!PassMagamGate(acYmd)) return;
            string center = CodeOf(cboCenterCd);
            int junNo = (int)System.Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim()));
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                using (var tx = cn.BeginTransaction())
                {
                    // All three changes share one transaction: the item's rows in this slip, its
                    // WJ190 rows for the date and center with no slip filter, and its WJ310 count
                    // adjustment for that date, which is reset to 0.
                    cn.Execute(
                        "DELETE FROM WJ180 WHERE saup_180=@SAUP AND ymd_180=@Y AND center_180=@C AND junno_180=@J AND jpcd_180=@JP",
                        new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, J = junNo, JP = jpCd }, tx);
                    cn.Execute(
                        "DELETE FROM WJ190 WHERE saup_190=@SAUP AND ymd_190=@Y AND center_190=@C AND jpcd_190=@JP",
                        new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, JP = jpCd }, tx);
                    cn.Execute("UPDATE WJ310 SET easilsa_310=0, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                               " WHERE saup_310=@SAUP AND ymd_310=@Y AND center_310=@C AND jpcd_310=@JP",
                        new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = center, JP = jpCd, U = AppGlobals.EmpCd }, tx);
                    tx.Commit();
                }
                // Rows are removed from the end so the indexes still to visit do not shift, and
                // every row with the code goes, duplicates included.
                for (int i = dgv.Rows.Count - 1; i >= 0; i--)
                    if (!dgv.Rows[i].IsNewRow && Convert.ToString(dgv.Rows[i].Cells[0].Value ?? "").Trim() == jpCd) dgv.Rows.RemoveAt(i);
                ClearEntry();
                txtJpNm.Focus();
                lblStatus.Text = "  상품 실사자료 삭제 완료";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1801.btnDelJp", ex);
                MessageBox.Show("삭제 오류: " + ex.Message, this.Text);
            }
        }

        // 재고확정: 당월 WJ190 재작성 → WJ310 실사보정
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            string acYmd = AcYmdEnd();
            if (!IsYmd8(acYmd)) { MessageBox.Show("일자가 잘못되었습니다.", this.Text); return; }
            if (!PassMagamGate(acYmd)) return;
            // yymm is the end date's month; the confirm covers that whole month, not only the
            // chosen slip or center.
            string yymm = acYmd.Substring(0, 6);
            if (MessageBox.Show(
                    yymm.Substring(0, 4) + "-" + yymm.Substring(4, 2) + "월 실사자료 전체를 재고에 확정 반영합니다." + Environment.NewLine
                  + "(WJ190 재작성 + 재고 실사보정) 진행하시겠습니까?", this.Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes) return;

            // Date keys are compared as strings: gi is the opening key, st the first day and ed
            // day 31, which still bounds shorter months because a string comparison needs no real
            // date.
            string gi = yymm + "00";
            string st = yymm + "01";
            string ed = yymm + "31";
            try
            {
                Cursor = Cursors.WaitCursor;
                using (var cn = DbHelper.GetMainConnection())
                {
                    try
                    {
                        // The procedures run first, each with a 300-second timeout and outside the
                        // transaction; a failure is logged and the confirm goes on with the data
                        // as it stands.
                        cn.Execute("EXEC pg_WJ120_center '2',@SAUP,@ST,@ED,'',@U",
                            new { SAUP = AppGlobals.SaupCd, ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                        cn.Execute("EXEC pg_WJ120_center '4',@SAUP,@ST,@ED,'',@U",
                            new { SAUP = AppGlobals.SaupCd, ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                        cn.Execute("EXEC pg_WJ310_recovery @SAUP,@ST,@ED,@U",
                            new { SAUP = AppGlobals.SaupCd, ST = st, ED = ed, U = AppGlobals.EmpCd }, commandTimeout: 300);
                    }
                    catch (Exception exProc) { ErrorLogger.Log("frmDN1801.Confirm.proc", exProc); }

                    using (var tx = cn.BeginTransaction())
                    {
                        // 1) 기준월 WJ190 재작성
                        cn.Execute("DELETE FROM WJ190 WHERE saup_190=@SAUP AND ymd_190 LIKE @M + '%'",
                            new { SAUP = AppGlobals.SaupCd, M = yymm }, tx);
                        // Count adjustments for the month are zeroed on every WJ310 row except the
                        // opening row, so an item no longer counted loses its old adjustment.
                        cn.Execute(
                            "UPDATE WJ310 SET easilsa_310=0, boxsilsa_310=0, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) "
                          + "WHERE saup_310=@SAUP AND ymd_310 <> @GI AND ymd_310 LIKE @M + '%'",
                            new { SAUP = AppGlobals.SaupCd, U = AppGlobals.EmpCd, GI = gi, M = yymm }, tx);

                        // One row per date, center and item: counted boxes become units through
                        // the pack quantity and are summed over all slips, so 2 boxes of 12 plus 5
                        // units give 29; only centers listed in WJ010 with gubun 'M' are taken,
                        // and the list is buffered before the commands below run on the same
                        // connection.
                        var list = cn.Query<ConfirmRow>(
                            "SELECT t.ymd_180 AS ymd, t.center_180 AS center, t.jpcd_180 AS jpcd, j.cnt_020 AS cnt, "
                          + "       SUM(t.silsabox_180 * j.cnt_020 + t.silsaea_180) AS silea "
                          + "  FROM WJ180 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_180 "
                          + " WHERE t.saup_180=@SAUP AND SUBSTRING(t.ymd_180,1,6)=@M "
                          + "   AND t.center_180 IN (SELECT code_010 FROM WJ010 WHERE gubun_010='M') "
                          + " GROUP BY t.ymd_180, t.center_180, t.jpcd_180, j.cnt_020 "
                          + " ORDER BY t.ymd_180, t.center_180, t.jpcd_180",
                            new { SAUP = AppGlobals.SaupCd, M = yymm }, tx, buffered: true).AsList();
                        // With no counts the rollback also undoes the WJ190 delete and WJ310 reset
                        // above, and the return still runs the finally that resets the cursor.
                        if (list.Count == 0)
                        {
                            tx.Rollback();
                            MessageBox.Show("실사 자료가 없습니다.", this.Text);
                            return;
                        }

                        int n = 0;
                        foreach (var r in list)
                        {
                            // n runs across all dates, centers and items and becomes seq_190.
                            n++;
                            string ymd = (r.ymd ?? "").Trim(), center = (r.center ?? "").Trim(), jpCd = (r.jpcd ?? "").Trim();
                            decimal silea = r.silea ?? 0;   // 실사 EA

                            // 월 기초부터 실사일 전까지의 재고
                            decimal gibeon = cn.ExecuteScalar<decimal?>(
                                "SELECT SUM(eahun_310) FROM WJ310 WHERE saup_310=@SAUP AND ymd_310 >= @GI AND ymd_310 < @Y "
                              + "   AND center_310=@C AND jpcd_310=@J",
                                new { SAUP = AppGlobals.SaupCd, GI = gi, Y = ymd, C = center, J = jpCd }, tx) ?? 0;

                            // gibeon sums eahun_310 from the opening key up to the day before the
                            // count date, and imchul adds that day's net in, out and transfer
                            // movement.
                            decimal imchul = cn.ExecuteScalar<decimal?>(
                                "SELECT SUM(eaibgo_310 + eaibbp_310 - easale_310 - easlbp_310 + eamvibgo_310 - eamvchulgo_310) "
                              + "  FROM WJ310 WHERE saup_310=@SAUP AND ymd_310=@Y AND center_310=@C AND jpcd_310=@J",
                                new { SAUP = AppGlobals.SaupCd, Y = ymd, C = center, J = jpCd }, tx) ?? 0;

                            // For example 80 up to the previous day, 20 of same-day movement and a
                            // count of 95 give book 100 and a difference of -5.
                            decimal hunIl = gibeon + imchul;
                            decimal jan   = silea - hunIl;   // 차이 = 실사 - 회계 EA

                            // WJ190 삽입
                            cn.Execute(
                                "INSERT INTO WJ190 (saup_190,ymd_190,center_190,jpcd_190,junno_190,seq_190,"
                              + "hunea_190,silsaea_190,buea_190,hunbox_190,silsabox_190,bubox_190,"
                              + "sys_user,sys_insert,sys_update,sys_delete) VALUES "
                              + "(@SAUP,@Y,@C,@J,1,@SQ,@he,@se,@be,0,0,0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                                new { SAUP = AppGlobals.SaupCd, Y = ymd, C = center, J = jpCd, SQ = n,
                                      he = hunIl, se = silea, be = jan, U = AppGlobals.EmpCd }, tx);

                            // WJ310 실사보정 (없으면 삽입)
                            int cnt = cn.Execute(
                                "UPDATE WJ310 SET easilsa_310=@be, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) "
                              + "WHERE saup_310=@SAUP AND ymd_310=@Y AND center_310=@C AND jpcd_310=@J",
                                new { SAUP = AppGlobals.SaupCd, be = jan, U = AppGlobals.EmpCd, Y = ymd, C = center, J = jpCd }, tx);
                            // Execute returns the affected row count; when no WJ310 row exists for
                            // that date, center and item, a row with zero movements is inserted to
                            // carry the adjustment.
                            if (cnt <= 0)
                            {
                                cn.Execute(
                                    "INSERT INTO WJ310 (saup_310,ymd_310,center_310,jpcd_310,boxibgo_310,boxsale_310,"
                                  + "boxibbp_310,boxslbp_310,eaibgo_310,easale_310,eaibbp_310,easlbp_310,easilsa_310,"
                                  + "sys_user,sys_insert,sys_update,sys_delete) VALUES "
                                  + "(@SAUP,@Y,@C,@J,0,0,0,0,0,0,0,0,@be,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                                    new { SAUP = AppGlobals.SaupCd, Y = ymd, C = center, J = jpCd, be = jan, U = AppGlobals.EmpCd }, tx);
                            }
                        }
                        tx.Commit();
                        // The status is set before the log and the final message, so an exception
                        // after the commit only reports an error while the confirmed data stays.
                        lblStatus.Text = $"  재고 확정 완료 — {list.Count:#,##0}건";
                    }
                    // The confirm log row has an empty center and slip 0, since it covers the
                    // whole month.
                    SaveLog(cn, "재고확정", acYmd, "", 0);
                }
                MessageBox.Show("재고 확정 되었습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN1801.Confirm", ex);
                MessageBox.Show("재고확정 오류: " + ex.Message, this.Text);
            }
            finally { Cursor = Cursors.Default; }
        }

        // 실사 수량 변경 시 부족분 재계산
        private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // The recalculation is posted with BeginInvoke so it runs after the edit has finished,
            // and _gridSyncing keeps the cell writes below from re-entering it.
            if (_gridSyncing || e.RowIndex < 0) return;
            int ci = e.RowIndex;
            BeginInvoke((Action)(() =>
            {
                // The row may be gone by the time the posted call runs, so the index is checked
                // again.
                if (_gridSyncing || ci >= dgv.Rows.Count) return;
                _gridSyncing = true;
                try
                {
                    DataGridViewRow row = dgv.Rows[ci];
                    if (row.IsNewRow) return;
                    decimal hunBox = ParseN(row.Cells[5].Value), hunEa = ParseN(row.Cells[6].Value);
                    decimal silBox = ParseN(row.Cells[7].Value), silEa = ParseN(row.Cells[8].Value);
                    // Shortfall is current minus counted per pair without unit-only folding; for
                    // example 100 current and 96 counted units give 4.
                    row.Cells[9].Value  = FmtN(hunBox - silBox);
                    row.Cells[10].Value = FmtN(hunEa  - silEa);
                    lblStatus.Text = "  수정됨 — 저장(F8)으로 반영하세요";
                }
                finally { _gridSyncing = false; }
            }));
        }

        // ───────── 유틸 ─────────

        // 실사일(종료일) 8자리 YYYYMMDD
        private string AcYmdEnd()
        {
            // Each part is padded but not checked: month 3 and day 5 become 03 and 05, and an
            // empty field becomes zeros, which IsYmd8 then rejects.
            string yy = txtEdYY.Text.Trim().PadLeft(4, '0');
            string mm = txtEdMM.Text.Trim().PadLeft(2, '0');
            string dd = txtEdDD.Text.Trim().PadLeft(2, '0');
            return yy + mm + dd;
        }

        private static bool IsYmd8(string s)
        {
            // Only real calendar dates pass, so day 31 of a 30-day month or a yyyymm00 opening key
            // fail.
            return DateTime.TryParseExact(s, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out _);
        }

        private static string YmdDash(string s)
        {
            // Eight characters give yy-MM-dd; any other length is returned unchanged.
            return s.Length == 8 ? s.Substring(2, 2) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2) : s;
        }

        /// <summary>
        /// Thousands separators and up to two decimals: 1234.5 gives "1,234.5" and 0 gives "0".
        /// </summary>
        private static string FmtN(decimal v) => v.ToString("#,##0.##");
        private static decimal ParseN(object v)
        {
            // Null, DBNull, blank or unparseable values read as 0, and the commas FmtN adds are
            // stripped first, so "1,234.5" reads back as 1234.5.
            if (v == null || v == DBNull.Value) return 0;
            return decimal.TryParse(v.ToString().Replace(",", "").Trim(), out decimal d) ? d : 0;
        }

        private string BuildCond()
        {
            // Condition line for print and Excel output: both dates, the center and location texts
            // when set, and the slip text always.
            string cond = $"실사일 : {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
            string ctr = (cboCenterCd.Text ?? "").Trim();
            if (ctr.Length > 0) cond += "    물류센터 : " + ctr;
            string lot = (cboLotCd.Text ?? "").Trim();
            if (lot.Length > 0) cond += "    위치 : " + lot;
            cond += "    전표 : " + (cboJunNo.Text ?? "").Trim();
            return cond;
        }

        // ───────── 이벤트 핸들러 ─────────

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
        private void btnSave_Click(object sender, EventArgs e) => DoSave();
        private void btnDelete_Click(object sender, EventArgs e) => DoDelete();
        private void btnPrint_Click(object sender, EventArgs e) => GridReportHelper.PrintGrid(this, dgv, "재고미실사등록", BuildCond());
        private void btnExcel_Click(object sender, EventArgs e) => GridReportHelper.ExcelExport(this, dgv, "재고미실사등록", BuildCond());
        private void btnPrintSetup_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
        private void btnClose_Click(object sender, EventArgs e) => Close();

        // ───────── 창 위치/크기 저장 ─────────

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens or creates the key, all four values are written as DWORDs,
                // and any registry error is ignored.
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (k == null) return;
                    k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { /* 설정 저장 실패는 무시 */ }
        }

        private void RestoreSettings()
        {
            try
            {
                // OpenSubKey returns null when nothing has been saved yet, which keeps the 1500 by
                // 820 size from InitializeComponent_Impl; stored width and height are raised to at
                // least MinimumSize.
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (k == null) return;
                    SetBounds(
                        Convert.ToInt32(k.GetValue("FORM_LEFT", 40)),
                        Convert.ToInt32(k.GetValue("FORM_TOP", 40)),
                        Math.Max(Convert.ToInt32(k.GetValue("FORM_WIDTH", 1480)), MinimumSize.Width),
                        Math.Max(Convert.ToInt32(k.GetValue("FORM_HEIGHT", 820)), MinimumSize.Height));
                }
            }
            catch { /* 설정 복원 실패는 무시 */ }
        }

        // ───────── 화면 구성 ─────────

        private void InitializeComponent_Impl()
        {
            // Controls are created first, events wired next and layout set last inside
            // SuspendLayout; the column order added to the grid below is relied on by index
            // throughout the form.
            tsMain = new ToolStrip();
            btnSave = new ToolStripButton();
            btnDelete = new ToolStripButton();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtStYY = new TextBox();
            txtStMM = new TextBox();
            txtStDD = new TextBox();
            btnStPick = new Button();
            txtEdYY = new TextBox();
            txtEdMM = new TextBox();
            txtEdDD = new TextBox();
            btnEdPick = new Button();
            cboCenterCd = new ComboBox();
            cboLotCd = new ComboBox();
            cboJunNo = new ComboBox();
            txtJpNm = new TextBox();
            lblJpCd = new Label();
            txtUnit = new TextBox();
            txtDanwi = new TextBox();
            txtCnt = new TextBox();
            txtHBox = new TextBox();
            txtHEa = new TextBox();
            txtSilBox = new TextBox();
            txtSilEa = new TextBox();
            txtBuBox = new TextBox();
            txtBuEa = new TextBox();
            btnDelJp = new Button();
            btnAllMiss = new Button();
            btnDealMiss = new Button();
            btnJpMiss = new Button();
            btnConfirm = new Button();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            // 이벤트 연결
            btnSave.Click += btnSave_Click;
            btnDelete.Click += btnDelete_Click;
            btnSearch.Click += btnSearch_Click;
            btnPrint.Click += btnPrint_Click;
            btnExcel.Click += btnExcel_Click;
            btnPrintSetup.Click += btnPrintSetup_Click;
            btnClose.Click += btnClose_Click;
            txtStYY.KeyDown += ymd_KeyDown;
            txtStMM.KeyDown += ymd_KeyDown;
            txtStDD.KeyDown += ymd_KeyDown;
            txtEdYY.KeyDown += ymd_KeyDown;
            txtEdMM.KeyDown += ymd_KeyDown;
            txtEdDD.KeyDown += ymd_KeyDown;
            cboCenterCd.SelectedIndexChanged += cboCenterCd_SelectedIndexChanged;
            cboLotCd.SelectedIndexChanged += cboLotCd_SelectedIndexChanged;
            cboJunNo.SelectedIndexChanged += cboJunNo_SelectedIndexChanged;
            cboJunNo.KeyDown += cboJunNo_KeyDown;
            txtJpNm.KeyDown += txtJpNm_KeyDown;
            txtSilBox.KeyDown += txtSilBox_KeyDown;
            txtSilEa.KeyDown += txtSilEa_KeyDown;
            btnDelJp.Click += btnDelJp_Click;
            btnAllMiss.Click += btnAllMiss_Click;
            btnDealMiss.Click += btnDealMiss_Click;
            btnJpMiss.Click += btnJpMiss_Click;
            btnConfirm.Click += btnConfirm_Click;
            dgv.CellEndEdit += dgv_CellEndEdit;

            SuspendLayout();
            Text = "재고미실사등록";
            // Tag matches the name passed to RemoveMenuTab when the form closes.
            Tag = "FRMDN1801";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            // MinimumSize is also the floor RestoreSettings applies to a saved size.
            MinimumSize = new Size(1400, 720);
            KeyPreview = true;
            Size = new Size(1500, 820);

            // 툴바
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ImageScalingSize = new Size(20, 20);
            // DarkRenderer paints the strip in the same dark blue as its BackColor.
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
            SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
            SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(190, 30, 30));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
            tsMain.Items.AddRange(new ToolStripItem[] {
                btnSearch, btnSave, btnDelete, new ToolStripSeparator(),
                btnPrint, btnExcel, new ToolStripSeparator(),
                btnPrintSetup, btnClose });

            // 검색 패널
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 96;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            AddHdr(pnlSearch, "실사일", 2, 1, 328);
            StyleDate(txtStYY, 2, 48, 23);
            StyleDate(txtStMM, 50, 34, 23);
            StyleDate(txtStDD, 84, 34, 23);
            StylePick(btnStPick, 120, 23);
            pnlSearch.Controls.Add(new Label
            {
                Text = "~",
                Location = new Point(160, 23),
                Size = new Size(12, 24),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = _tbFont
            });
            StyleDate(txtEdYY, 178, 48, 23);
            StyleDate(txtEdMM, 226, 34, 23);
            StyleDate(txtEdDD, 260, 34, 23);
            StylePick(btnEdPick, 296, 23);
            pnlSearch.Controls.AddRange(new Control[] { txtStYY, txtStMM, txtStDD, btnStPick, txtEdYY, txtEdMM, txtEdDD, btnEdPick });

            AddHdr(pnlSearch, "물류센터", 332, 1, 170);
            StyleCbo(cboCenterCd, 332, 170, 23, false);
            AddHdr(pnlSearch, "위치", 502, 1, 170);
            StyleCbo(cboLotCd, 502, 170, 23, false);
            AddHdr(pnlSearch, "전표", 672, 1, 80);
            // Only the slip combo is editable, so a slip number can be typed and searched with
            // Enter.
            StyleCbo(cboJunNo, 672, 80, 23, true);
            pnlSearch.Controls.AddRange(new Control[] { cboCenterCd, cboLotCd, cboJunNo });

            btnConfirm.SetBounds(1152, 23, 110, 24);
            btnConfirm.Text = "재고확정";
            btnConfirm.FlatStyle = FlatStyle.Flat;
            btnConfirm.BackColor = Color.FromArgb(0, 110, 90);
            btnConfirm.ForeColor = Color.White;
            btnConfirm.Font = new Font("굴림", 10f, FontStyle.Bold);
            pnlSearch.Controls.Add(btnConfirm);

            // 품목 입력행
            StyleTb(txtJpNm, 2, 150, ItemInY);
            // The name box switches input to Hangul, since item lookup is by name.
            txtJpNm.ImeMode = ImeMode.Hangul;
            lblJpCd.SetBounds(2, ItemInY, 70, 24);
            lblJpCd.BorderStyle = BorderStyle.FixedSingle;
            lblJpCd.BackColor = Color.FromArgb(245, 247, 252);
            lblJpCd.TextAlign = ContentAlignment.MiddleCenter;
            StyleMoneyTb(txtUnit, 2, 80, ItemInY);
            StyleMoneyTb(txtDanwi, 2, 44, ItemInY);
            StyleMoneyTb(txtCnt, 2, 44, ItemInY);
            StyleMoneyTb(txtHBox, 2, 60, ItemInY);
            StyleMoneyTb(txtHEa, 2, 60, ItemInY);
            StyleNum(txtSilBox, 2, 60, ItemInY);
            StyleNum(txtSilEa, 2, 60, ItemInY);
            StyleMoneyTb(txtBuBox, 2, 60, ItemInY);
            StyleMoneyTb(txtBuEa, 2, 60, ItemInY);

            _itemSlots.Clear();
            // Each slot pairs a header label with its input, a base width and a weight handed to
            // SlotLayout.Apply; code, unit and pack quantity have weight 0.
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "상품명", 2, ItemHdrY, 150), txtJpNm, 150, 3f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "코드", 2, ItemHdrY, 70), lblJpCd, 70, 0f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "규격", 2, ItemHdrY, 80), txtUnit, 80, 1f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "단위", 2, ItemHdrY, 44), txtDanwi, 44, 0f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "입수", 2, ItemHdrY, 44), txtCnt, 44, 0f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "현박스", 2, ItemHdrY, 60), txtHBox, 60, 0.5f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "현낱개", 2, ItemHdrY, 60), txtHEa, 60, 0.5f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "실박스", 2, ItemHdrY, 60), txtSilBox, 60, 0.5f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "실낱개", 2, ItemHdrY, 60), txtSilEa, 60, 0.5f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "박스부족", 2, ItemHdrY, 60), txtBuBox, 60, 0.5f));
            _itemSlots.Add(new LayoutSlot(AddHdr(pnlSearch, "낱개부족", 2, ItemHdrY, 60), txtBuEa, 60, 0.5f));
            SlotLayout.Apply(_itemSlots, ItemLeft, ItemRight, ItemHdrY, ItemInY, 22, 24);

            // The delete button starts at 882, four pixels right of ItemRight, so the laid-out
            // slots never cover it.
            btnDelJp.SetBounds(882, ItemInY, 80, 24);
            btnDelJp.Text = "상품삭제";
            btnDelJp.FlatStyle = FlatStyle.Flat;
            btnDelJp.BackColor = Color.FromArgb(150, 60, 40);
            btnDelJp.ForeColor = Color.White;

            btnAllMiss.SetBounds(966, ItemInY, 118, 24);
            btnAllMiss.Text = "전체미실사품목";
            btnAllMiss.FlatStyle = FlatStyle.Flat;
            btnAllMiss.BackColor = Color.FromArgb(80, 100, 140);
            btnAllMiss.ForeColor = Color.White;

            btnDealMiss.SetBounds(1086, ItemInY, 118, 24);
            btnDealMiss.Text = "거래미실사품목";
            btnDealMiss.FlatStyle = FlatStyle.Flat;
            btnDealMiss.BackColor = Color.FromArgb(80, 100, 140);
            btnDealMiss.ForeColor = Color.White;

            btnJpMiss.SetBounds(1206, ItemInY, 56, 24);
            btnJpMiss.Text = "상품";
            btnJpMiss.FlatStyle = FlatStyle.Flat;
            btnJpMiss.BackColor = Color.FromArgb(80, 100, 140);
            btnJpMiss.ForeColor = Color.White;

            pnlSearch.Controls.AddRange(new Control[] {
                txtJpNm, lblJpCd, txtUnit, txtDanwi, txtCnt, txtHBox, txtHEa,
                txtSilBox, txtSilEa, txtBuBox, txtBuEa, btnDelJp, btnAllMiss, btnDealMiss, btnJpMiss });

            // 그리드
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;
            // Indexes 0 to 10 in this order are used directly by ProSearch, AddLine, ProSaveAll,
            // dgv_CellEndEdit and ApplyGridQtyRule, and the box and unit headers are also matched
            // by text in ApplyGridGroupHeader.
            dgv.Columns.Add(NewCol("품번", 75, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 260, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 95, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 48, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("입수", 52, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스현재", 75, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개현재", 75, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스실사", 75, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개실사", 75, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스부족", 75, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개부족", 75, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = true;
            }
            // Only counted boxes and units (7 and 8) can be edited, and dgv_CellEndEdit
            // recalculates the shortfall after such an edit.
            foreach (int ci in new[] { 7, 8 })   // 실사 박스/낱개만 편집
            {
                dgv.Columns[ci].ReadOnly = false;
                dgv.Columns[ci].DefaultCellStyle.BackColor = Color.White;
            }
            // The grid itself must not be read-only, or the per-column ReadOnly false on 7 and 8
            // would have no effect.
            dgv.ReadOnly = false;

            // 상태바
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // The fill grid is added first and the docked bars after it, so the bars take their
            // edges before the grid fills the space left.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
            btnStPick.Click += (s, ev) => SaleReportHelper.ShowDatePicker(btnStPick, txtStYY, txtStMM, txtStDD);
            // The end-date picker reloads the slip list afterwards, since slips depend on the end
            // date; the start-date picker does not.
            btnEdPick.Click += (s, ev) =>
            {
                SaleReportHelper.ShowDatePicker(btnEdPick, txtEdYY, txtEdMM, txtEdDD);
                ProMaxNo();
            };

            ResumeLayout(false);
            PerformLayout();
        }

        private Label AddHdr(Control parent, string text, int x, int y, int w)
        {
            // Adds a fixed-height header label to the parent and returns it so it can be paired
            // with an input in a LayoutSlot.
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
            return lbl;
        }

        private static void StyleTb(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
        }

        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            StyleTb(tb, x, w, y);
            tb.TextAlign = HorizontalAlignment.Right;
        }

        private static void StyleMoneyTb(TextBox tb, int x, int w, int y)
        {
            // Display-only numeric box: read-only, shaded and skipped by Tab.
            StyleNum(tb, x, w, y);
            tb.ReadOnly = true;
            tb.BackColor = Color.FromArgb(245, 247, 252);
            tb.TabStop = false;
        }

        private static void StyleCbo(ComboBox cbo, int x, int w, int y, bool editable = false)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            // editable picks DropDown, which allows typing; otherwise DropDownList limits input to
            // the list items.
            cbo.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
        }

        private static void StyleDate(TextBox tb, int x, int w, int y)
        {
            StyleTb(tb, x, w, y);
            tb.TextAlign = HorizontalAlignment.Center;
        }

        private static void StylePick(Button b, int x, int y)
        {
            b.SetBounds(x, y, 34, 24);
            b.Text = "📅";
            b.Font = new Font("Segoe UI Symbol", 10f);
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White;
            b.Cursor = Cursors.Hand;
            b.TabStop = false;
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            // Users cannot add or delete rows directly; rows come from searches, FillMissing and
            // AddLine, and leave through btnDelJp or a reload.
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            DataGridViewCellStyle hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Any alignment other than middle center or middle right maps to middle left.
            DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight:  a = DataGridViewContentAlignment.MiddleRight;  break;
            }
            var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black };
            return col;
        }

        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt;
            b.AutoSize = false;
            b.Size = new Size(104, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        private static Image Ic(string letter)
        {
            // Draws the letter centered on a new 20 by 20 bitmap, which the caller keeps as the
            // toolbar button image.
            var bmp = new Bitmap(20, 20);
            using (Graphics g = Graphics.FromImage(bmp))
            using (var f = new Font("굴림", 10f, FontStyle.Bold))
            using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.DrawString(letter, f, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), sf);
            }
            return bmp;
        }

        protected override void Dispose(bool disposing)
        {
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
        /// Left empty; the form is built in code by InitializeComponent_Impl.
        /// </summary>
        private void InitializeComponent()
        {
        }

        // ───────── Dapper 매핑 클래스 ─────────

        private class SilsaRow
        {
            /// <summary>
            /// Property names match the column aliases in the SELECTs, which is how Dapper maps
            /// them; quantities are nullable so null columns can be read as 0 with ?? 0.
            /// </summary>
            public string jpcd { get; set; }
            public string jpnm { get; set; }
            public string unit { get; set; }
            public string danwi { get; set; }
            public decimal? cnt { get; set; }
            public decimal? hunbox { get; set; }
            public decimal? hunea { get; set; }
            public decimal? silsabox { get; set; }
            public decimal? silsaea { get; set; }
        }

        private class MissRow
        {
            /// <summary>
            /// Row of FillMissing; hunea carries the summed WJ310 movement over the range.
            /// </summary>
            public string jpcd { get; set; }
            public string jpnm { get; set; }
            public string unit { get; set; }
            public string danwi { get; set; }
            public decimal? cnt { get; set; }
            public decimal? hunea { get; set; }
        }

        private class GiRow
        {
            /// <summary>
            /// Base quantities for ProCurJaego, read from either WJ180 or WJ310; only giea is used.
            /// </summary>
            public decimal? gibox { get; set; }
            public decimal? giea { get; set; }
        }

        private class ConfirmRow
        {
            /// <summary>
            /// One grouped count per date, center and item for the confirm step; silea is already
            /// in units.
            /// </summary>
            public string ymd { get; set; }
            public string center { get; set; }
            public string jpcd { get; set; }
            public decimal? cnt { get; set; }
            public decimal? silea { get; set; }
        }

        // ───────── 툴바 어두운 색상 ─────────
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Renderer that draws with the color table below.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }

        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// All three gradient stops and the border use one color, so the strip draws flat.
            /// </summary>
            public override System.Drawing.Color ToolStripGradientBegin => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripGradientMiddle => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripGradientEnd => System.Drawing.Color.FromArgb(51, 68, 100);
            public override System.Drawing.Color ToolStripBorder => System.Drawing.Color.FromArgb(51, 68, 100);
        }
    }
}
