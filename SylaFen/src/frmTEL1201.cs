/*
 * Shows a read-only order inquiry. The user enters a start and end date. The search loads order
 * slips for the current business code in that range into the upper grid. Selecting a slip loads
 * its item lines into the lower grid. ProSearch and LoadDetail share _curMasterKey, the
 * date-plus-slip-number key of the slip whose lines are shown: LoadDetail skips its query when the
 * selected row has that key, and ProSearch resets it so a new search always reloads. Window bounds
 * are restored from the current user's registry on Load and saved on resize and close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
    // ============================================================
    // 주문조회 — TELORD140(주문전표) 목록 + TELORD120(주문품목) 상세, 조회 전용.
    //   전표 마스터 목록 → 선택 전표 상세 lazy
    // ============================================================
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmTEL1201 : global::System.Windows.Forms.Form
    {
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER where SaveSettings writes the form's left, top,
        /// width and height and RestoreSettings reads them back.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmTEL1201";
        /// <summary>
        /// Stays false until the first Shown event, so Form_Resize does not save bounds while the
        /// form is still being built and sized.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// One static bold 9pt font shared by every label that AddLbl and AddHdr create; AddLbl
        /// also measures its text with it to size the label width.
        /// </summary>
        private static readonly global::System.Drawing.Font _lblFont = new global::System.Drawing.Font("굴림", 9f, global::System.Drawing.FontStyle.Bold);

        // 마스터 키 (주문일 + 전표번호)
        private string _curMasterKey = "";

        // 전표 매핑 행
        private class OrderHead
        {
            /// <summary>
            /// Dapper fills these properties by matching column names in the ProSearch query, so
            /// each property name must equal a selected column or alias, as sanm does for the
            /// fnGetSearch result.
            /// </summary>
            public string       ymd_140   { get; set; }
            public string       sys_user  { get; set; }
            public string       sanm      { get; set; }
            /// <summary>
            /// Slip numbers arrive as nullable decimals; FmtJunno turns them into whole-number text
            /// for the grid.
            /// </summary>
            public decimal?     junno_140 { get; set; }
            public string       custcd_140 { get; set; }
            public string       name_140  { get; set; }
            public string       memo_140  { get; set; }
            public string       telno1_140 { get; set; }
            public string       telno2_140 { get; set; }
            public string       addr_140  { get; set; }
            public decimal?     hap_140   { get; set; }
        }

        // 품목 라인 (코드 → WJ020 조인으로 바코드/규격/단위 보강)
        private class OrderLine
        {
            public string    jpcd_120    { get; set; }
            public string    eabarcode_020 { get; set; }
            public string    jpnm_120    { get; set; }
            public string    unit_020    { get; set; }
            public string    danwi_020   { get; set; }
            public string    gubun_120   { get; set; }
            /// <summary>
            /// danwi_120, eaqty_120 and sleaga_120 are computed in the LoadDetail query rather than
            /// read directly. When boxqty_120 is nonzero, for example 3, they hold 'BOX', 3 and the
            /// box price; otherwise they hold 'EA', the piece quantity and the piece price.
            /// </summary>
            public string    danwi_120   { get; set; }
            public decimal?  eaqty_120   { get; set; }
            public decimal?  sleaga_120  { get; set; }
            public decimal?  hap_120     { get; set; }
        }

        // 툴스트립 단색 렌더러
        private class DarkRenderer : global::System.Windows.Forms.ToolStripProfessionalRenderer
        {
            /// <summary>
            /// Passes the flat color table to the professional renderer so tsMain paints with it.
            /// </summary>
            public DarkRenderer() : base(new DarkColors()) { }
        }

        /// <summary>
        /// All four overrides return the same dark blue, so the toolstrip background and border
        /// paint as one flat color with no gradient.
        /// </summary>
        private class DarkColors : global::System.Windows.Forms.ProfessionalColorTable
        {
            public override global::System.Drawing.Color ToolStripGradientBegin  { get { return global::System.Drawing.Color.FromArgb(51, 68, 100); } }
            public override global::System.Drawing.Color ToolStripGradientMiddle { get { return global::System.Drawing.Color.FromArgb(51, 68, 100); } }
            public override global::System.Drawing.Color ToolStripGradientEnd    { get { return global::System.Drawing.Color.FromArgb(51, 68, 100); } }
            public override global::System.Drawing.Color ToolStripBorder         { get { return global::System.Drawing.Color.FromArgb(51, 68, 100); } }
        }

        /// <summary>
        /// InitializeComponent creates the components container and wires Load, Shown, FormClosed
        /// and Resize. InitializeComponent_Impl then builds every control and grid column, so both
        /// must run before the form is shown.
        /// </summary>
        public frmTEL1201() {
            InitializeComponent();
            InitializeComponent_Impl();
        }

        // === 폼 라이프사이클 ===
        private void Form_Load(object sender, EventArgs e) { RestoreSettings(); InitDefaults(); }
        /// <summary>
        /// Focuses the start-year box so typing can begin at once; Enter then walks through the
        /// date boxes via date_KeyDown.
        /// </summary>
        private void Form_Shown(object sender, EventArgs e) { _formShown = true; txtSTYY.Focus(); }
        /// <summary>
        /// Bounds are saved only when not minimized, because a minimized window's position and size
        /// are not its normal bounds.
        /// </summary>
        private void Form_FormClosed(object sender, FormClosedEventArgs e) {
            // The null-conditional call removes this form's tab from the MDI parent under the same
            // key as this.Tag; it does nothing if the parent is not a frmMain.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab("FRMTEL1201");
        }

        /// <summary>
        /// Setting Size in InitializeComponent_Impl raises Resize before RestoreSettings has read
        /// the stored values; without this guard, those stored bounds would be overwritten with the
        /// defaults.
        /// </summary>
        private void Form_Resize(object sender, EventArgs e) {
            if (!_formShown) return;
            // Minimized resizes are ignored so the saved bounds stay the last normal ones.
            if (this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        /// <summary>
        /// Returning true consumes the key, so the focused text box or grid never receives it;
        /// every other key goes to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData) {
                case Keys.F6:  ProSearch();         return true;
                case Keys.F9:  DoPrint();           return true;
                case Keys.F10: DoExcel();           return true;
                case Keys.Escape: this.Close();     return true;
                default: return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        // === 기본값: 조회기간 = 당월 01일 ~ 당일 ===
        private void InitDefaults() {
            // Fills the range from day 01 of the current month through today, using the local
            // clock.
            DateTime t = DateTime.Now;
            txtSTYY.Text = t.ToString("yyyy"); txtSTMM.Text = t.ToString("MM"); txtSTDD.Text = "01";
            txtEDYY.Text = t.ToString("yyyy"); txtEDMM.Text = t.ToString("MM"); txtEDDD.Text = t.ToString("dd");
        }

        /// <summary>
        /// Enter moves focus along the six date boxes in order. On the last box, or from a box that
        /// is not in the list, it runs the search instead.
        /// </summary>
        private void date_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            // Suppressing the key press stops the Enter character from reaching the text box.
            e.SuppressKeyPress = true;
            TextBox[] flow = { txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD };
            // IndexOf compares the sender with each box by reference; it returns -1 if the sender
            // is not one of the six.
            int i; i = System.Array.IndexOf((object[])flow, sender);
            if (i >= 0 && i < flow.Length - 1)
            {
                flow[i + 1].Focus();
                flow[i + 1].SelectAll();
                return;
            }
            ProSearch();
        }

        private void date_Enter(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            // The selection is posted with BeginInvoke so it runs after the current focus handling
            // finishes, rather than being undone by the caret placement that follows the click.
            if (tb != null) this.BeginInvoke(new Action(() => { tb.SelectAll(); }));
        }

        // =====================================================================
        // ProSearch — 주문기간 전표 조회
        //   담당자명: fnGetSearch(사원명, TELORD140.sys_user)
        // =====================================================================
        private void ProSearch()
        {
            // Both bounds are eight-character yyyyMMdd strings built from the text boxes. A search
            // runs only if both parse as real calendar dates.
            string ed1 = StYmd(); string ed2 = EdYmd();
            if (!IsYmd8(ed1) || !IsYmd8(ed2)) { MessageBox.Show("조회일자를 확인하세요.", this.Text); return; }

            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Layout is suspended while rows are rebuilt and resumed in the finally block,
                // even when the query throws.
                dgvView.SuspendLayout();
                dgvView.Rows.Clear();
                dgvJepum.Rows.Clear();
                // Clearing the key ensures the first row's detail reloads. Otherwise a slip with
                // the same date and number as the one shown before would be skipped by LoadDetail
                // and leave the cleared detail grid empty.
                _curMasterKey = "";
                int loadCnt; loadCnt = 0; decimal tot; tot = 0;

                // Each search opens its own connection and disposes it at the end of the using
                // block.
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Filters by the current business code and an inclusive date range, newest
                    // date and highest slip number first. The employee name comes from the
                    // fnGetSearch database function keyed by sys_user.
                    string sql =
                        "SELECT a.ymd_140, a.sys_user, dbo.fnGetSearch(@S,'사원명',a.sys_user) AS sanm, " +
                        "       a.junno_140, a.custcd_140, a.name_140, a.memo_140, " +
                        "       a.telno1_140, a.telno2_140, a.addr_140, a.hap_140 " +
                        "  FROM TELORD140 a " +
                        " WHERE a.saup_140=@S AND a.ymd_140 BETWEEN @ST AND @ED " +
                        " ORDER BY a.ymd_140 DESC, a.junno_140 DESC";
                    // AsList materializes all rows before the grid is filled.
                    var heads = conn.Query<OrderHead>(sql,
                        new { S = AppGlobals.SaupCd, ST = ed1, ED = ed2 }).AsList();

                    foreach (var r in heads)
                    {
                        // Values must follow the eleven dgvView columns added in
                        // InitializeComponent_Impl. LoadDetail reads cell 0 (formatted date) and
                        // cell 1 (slip number) back to build the detail key.
                        dgvView.Rows.Add(new object[] {
                            FmtYmd(r.ymd_140), FmtJunno(r.junno_140),
                            SS(r.custcd_140), SS(r.name_140),
                            SS(r.telno1_140), SS(r.telno2_140), SS(r.addr_140),
                            FmtN(r.hap_140),
                            SS(r.memo_140), SS(r.sys_user), SS(r.sanm)
                        });
                        // A null amount adds nothing to the total; the count includes every slip.
                        tot     += r.hap_140 ?? 0;
                        loadCnt++;
                    }
                }

                // The count and total use thousands grouping; for example, 1234 slips worth
                // 5678900 show as 1,234 and 5,678,900, followed by the two yyyyMMdd bounds.
                lblStatus.Text = $"  조회 완료 — {loadCnt:#,##0}건  /  합계 {tot:#,##0}  /  {ed1}~{ed2}";
                if (loadCnt == 0) {
                    MessageBox.Show("조건에 해당하는 자료가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                } else {
                    // 첫 행 자동 선택 → 상세 lazy 로드
                    dgvView.ClearSelection();
                    // Making row 0 current selects the newest slip. The explicit LoadDetail call
                    // then loads its items; if a selection event already loaded the same key, that
                    // call returns at once.
                    dgvView.CurrentCell = dgvView.Rows[0].Cells[0];
                    LoadDetail();
                }
            }
            catch (Exception ex)
            {
                // The error is logged with its method name and also shown to the user; the grids
                // keep whatever rows were added before the failure.
                ErrorLogger.Log("frmTEL1201.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { dgvView.ResumeLayout(); this.Cursor = Cursors.Default; }
        }

        // === 전표 행 선택 → 상세 lazy 로드 ===
        private void dgvView_SelectionChanged(object sender, EventArgs e)
        {
            // Every selection change goes through LoadDetail, which requeries only when the slip
            // key differs from the one already shown.
            LoadDetail();
        }

        // =====================================================================
        // LoadDetail — 선택행의 (주문일, 전표번호) 키로 품목 상세 재조회 (lazy)
        // =====================================================================
        private void LoadDetail()
        {
            // Uses the current row when there is one and falls back to the first selected row.
            // With neither, the detail grid is cleared and the key reset.
            DataGridViewRow r = (dgvView.CurrentRow != null) ? dgvView.CurrentRow
                              : (dgvView.SelectedRows.Count > 0 ? dgvView.SelectedRows[0] : null);
            if (r == null) { dgvJepum.Rows.Clear(); _curMasterKey = ""; return; }

            // The date cell holds display text with dashes and the slip cell holds an integer
            // string; OnlyDigits strips everything but digits, so the dashed date turns back into
            // eight digits.
            string gym = OnlyDigits(SS(Convert.ToString(r.Cells[0].Value)));
            string gno = OnlyDigits(SS(Convert.ToString(r.Cells[1].Value)));
            // A date shorter than eight digits or an empty slip number cannot identify a slip, so
            // the detail is cleared instead of queried.
            if (gym.Length < 8 || gno.Length == 0) { dgvJepum.Rows.Clear(); _curMasterKey = ""; return; }
            gym = gym.Substring(0, 8);

            // The key joins date and slip number with a bar, e.g. eight date digits plus "|12". A
            // match with the shown slip returns without touching the database.
            string key = gym + "|" + gno;
            if ((key ?? "") == (_curMasterKey ?? "")) return;
            _curMasterKey = key;

            // The slip number is bound as a long. Text that does not parse clears the grid; the
            // key was already stored above.
            long jno; if (!long.TryParse(gno, out jno)) { dgvJepum.Rows.Clear(); return; }

            try
            {
                this.Cursor = Cursors.WaitCursor;
                dgvJepum.SuspendLayout();
                // Old lines are cleared before the query, so a failed query leaves the detail grid
                // empty rather than showing the previous slip's lines.
                dgvJepum.Rows.Clear();
                int cnt; cnt = 0; decimal tot; tot = 0;

                using (var conn = DbHelper.GetMainConnection())
                {
                    // JOIN: 주문품목(TELORD120) + 품목(WJ020) — 박스수량이 있으면 박스 수량/단가, 없으면 낱개
                    string sql =
                        "SELECT t.jpcd_120, j.eabarcode_020, t.jpnm_120, j.unit_020, j.danwi_020, t.gubun_120, " +
                        "       CASE WHEN t.boxqty_120<>0 THEN 'BOX' ELSE 'EA' END AS danwi_120, " +
                        "       CASE WHEN t.boxqty_120<>0 THEN t.boxqty_120 ELSE t.eaqty_120 END AS eaqty_120, " +
                        "       CASE WHEN t.boxqty_120<>0 THEN t.slboxga_120 ELSE t.sleaga_120 END AS sleaga_120, " +
                        "       t.hap_120 " +
                        "  FROM TELORD120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 " +
                        " WHERE t.ymd_120 = @Y AND t.junno_120 = @J " +
                        " ORDER BY t.seq_120 ASC";
                    // The inner join to WJ020 drops any line whose product code has no WJ020 row.
                    // Lines come back in seq_120 order.
                    var lines = conn.Query<OrderLine>(sql, new { Y = gym, J = jno }).AsList();

                    foreach (var d in lines)
                    {
                        // Values must follow the ten dgvJepum columns; quantity, price and amount
                        // pass through FmtN, so zeros show as blank cells.
                        dgvJepum.Rows.Add(new object[] {
                            SS(d.jpcd_120), SS(d.eabarcode_020),
                            SS(d.jpnm_120), SS(d.unit_020), SS(d.danwi_020),
                            SS(d.gubun_120), SS(d.danwi_120),
                            FmtN(d.eaqty_120), FmtN(d.sleaga_120), FmtN(d.hap_120)
                        });
                        // Null line amounts add nothing to the total.
                        tot += d.hap_120 ?? 0;
                        cnt++;
                    }

                    // The total row is appended only when at least one line exists, so an empty
                    // slip shows an empty grid.
                    if (cnt > 0)
                    {
                        // The label goes in column 2 (item name) and the total in column 9
                        // (amount). The other cells stay empty strings; NotSortable columns keep
                        // this row last.
                        int idx = dgvJepum.Rows.Add(new object[] { "", "", "합계", "", "", "", "", "", "", FmtN(tot) });
                        // The row-level style overrides the grid's alternating-row color, so the
                        // total row always shows its own background and bold font.
                        DataGridViewCellStyle s = dgvJepum.Rows[idx].DefaultCellStyle;
                        s.BackColor = global::System.Drawing.Color.FromArgb(255, 245, 220);
                        s.Font = AppFontManager.GridRowFont(global::System.Drawing.FontStyle.Bold);
                        s.ForeColor = global::System.Drawing.Color.Black;
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmTEL1201.LoadDetail", ex); }
            finally { dgvJepum.ResumeLayout(); this.Cursor = Cursors.Default; }
        }

        // =====================================================================
        // 이벤트 핸들러
        // =====================================================================
        private void btnSearch_Click(object sender, EventArgs e)       { ProSearch(); }
        /// <summary>
        /// Button handlers share DoPrint, DoExcel, ProSearch and Close with the function keys in
        /// ProcessCmdKey, so both paths behave the same.
        /// </summary>
        private void btnPrint_Click(object sender, EventArgs e)         { DoPrint(); }
        private void btnExcel_Click(object sender, EventArgs e)         { DoExcel(); }
        /// <summary>
        /// Printer setup is delegated to AppGlobals with this form as owner.
        /// </summary>
        private void btnPrintSetup_Click(object sender, EventArgs e)    { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e)         { this.Close(); }

        // === 인쇄/엑셀 ===
        private void DoPrint()
        {
            // Only the master slip grid is printed; the detail grid is not part of the output.
            if (dgvView.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", this.Text); return; }
            // The subtitle uses the text boxes' current contents, which can differ from the range
            // of the last search if they were edited afterwards.
            GridReportHelper.PrintGrid(this, dgvView, "주문조회",
                $"[ 주문일 : {StYmd()} ~ {EdYmd()} ]");
        }
        private void DoExcel()
        {
            // The export title joins the fixed caption with both yyyyMMdd bounds, e.g. start and
            // end separated by "~".
            if (dgvView.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", this.Text); return; }
            GridReportHelper.ExcelExport(this, dgvView, "주문조회 " + StYmd() + "~" + EdYmd(),
                $"[ 주문일 : {StYmd()} ~ {EdYmd()} ]");
        }

        // === 보조 ===
        private string StYmd() { return (txtSTYY.Text.Trim() + txtSTMM.Text.Trim().PadLeft(2, '0') + txtSTDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0'); }
        /// <summary>
        /// StYmd and EdYmd trim each box and left-pad month and day to two digits, so month 3 and
        /// day 7 become "03" and "07". The final PadLeft(8,'0') only matters for short input; an
        /// empty year gives "0307", then "00000307", which IsYmd8 rejects.
        /// </summary>
        private string EdYmd() { return (txtEDYY.Text.Trim() + txtEDMM.Text.Trim().PadLeft(2, '0') + txtEDDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0'); }

        /// <summary>
        /// Maps null to an empty string and trims, so every formatter below can take null text.
        /// </summary>
        private static string SS(string s) { return (s ?? "").Trim(); }
        /// <summary>
        /// Keeps only digit characters, after the null-safe trim.
        /// </summary>
        private static string OnlyDigits(string s) { return new string(SS(s).Where(char.IsDigit).ToArray()); }
        /// <summary>
        /// True only for exactly the yyyyMMdd pattern and a real date; a 31st day in a 30-day
        /// month, or any extra or missing digit, fails.
        /// </summary>
        private static bool IsYmd8(string s) { DateTime tmp; return DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out tmp); }
        /// <summary>
        /// With eight or more characters, inserts dashes after the fourth and sixth, dropping
        /// anything past the eighth. Shorter text is returned trimmed but unformatted.
        /// </summary>
        private static string FmtYmd(string s) { string t = SS(s); return t.Length >= 8 ? t.Substring(0, 4) + "-" + t.Substring(4, 2) + "-" + t.Substring(6, 2) : t; }
        // 전표번호는 DECIMAL로 들어옴 → 정수 표시
        private static string FmtJunno(decimal? v) { if (v == null) return ""; return ((long)Math.Round(v.Value)).ToString(); }
        /// <summary>
        /// Null and zero both display as blank. Other values get thousands grouping and at most two
        /// decimals: 1234567.891 shows as 1,234,567.89 and 5 as 5.
        /// </summary>
        private static string FmtN(decimal? v) { return (v == null || v.Value == 0) ? "" : v.Value.ToString("#,##0.##"); }

        // === 서브폼 상태 저장/복원 ===
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey opens the key or creates it if it is absent. The four bounds are
                // written as DWORD values, and any registry exception is swallowed so closing or
                // resizing never fails.
                using (var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT)) {
                    if (k == null) return;
                    k.SetValue("FORM_LEFT",   this.Left,   Microsoft.Win32.RegistryValueKind.DWord);
                    k.SetValue("FORM_TOP",    this.Top,    Microsoft.Win32.RegistryValueKind.DWord);
                    k.SetValue("FORM_WIDTH",  this.Width,  Microsoft.Win32.RegistryValueKind.DWord);
                    k.SetValue("FORM_HEIGHT", this.Height, Microsoft.Win32.RegistryValueKind.DWord);
                }
            } catch { }
        }

        /// <summary>
        /// Called from Form_Load before InitDefaults. If the key does not exist yet, the form keeps
        /// the size set in InitializeComponent_Impl.
        /// </summary>
        private void RestoreSettings()
        {
            try
            {
                using (var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT)) {
                    if (k == null) return;
                    // Each missing value falls back to its default (1480x820 at 40,30);
                    // Conversions.ToInteger converts the stored object to int.
                    int w; w = Conversions.ToInteger(k.GetValue("FORM_WIDTH",  1480));
                    int h; h = Conversions.ToInteger(k.GetValue("FORM_HEIGHT",  820));
                    int l; l = Conversions.ToInteger(k.GetValue("FORM_LEFT",     40));
                    int t; t = Conversions.ToInteger(k.GetValue("FORM_TOP",      30));
                    // Width and height are raised to at least MinimumSize (1200x660); a stored
                    // width of 900 becomes 1200. Position is used as stored.
                    this.SetBounds(l, t, Math.Max(w, this.MinimumSize.Width), Math.Max(h, this.MinimumSize.Height));
                }
            } catch { }
        }

        // === UI 구축 ===
        private void InitializeComponent_Impl()
        {
            // === 툴스트립 ===
            this.tsMain = new global::System.Windows.Forms.ToolStrip();
            // Every control field is created here before handlers are attached or properties set,
            // since the lines below dereference them.
            this.btnSearch     = new global::System.Windows.Forms.ToolStripButton();
            this.btnPrint      = new global::System.Windows.Forms.ToolStripButton();
            this.btnExcel      = new global::System.Windows.Forms.ToolStripButton();
            this.btnPrintSetup = new global::System.Windows.Forms.ToolStripButton();
            this.btnClose      = new global::System.Windows.Forms.ToolStripButton();
            this.pnlSearch = new global::System.Windows.Forms.Panel();
            this.txtSTYY = new global::System.Windows.Forms.TextBox();
            this.txtSTMM = new global::System.Windows.Forms.TextBox();
            this.txtSTDD = new global::System.Windows.Forms.TextBox();
            this.txtEDYY = new global::System.Windows.Forms.TextBox();
            this.txtEDMM = new global::System.Windows.Forms.TextBox();
            this.txtEDDD = new global::System.Windows.Forms.TextBox();
            this.btnStPick = new global::System.Windows.Forms.Button();
            this.btnEdPick = new global::System.Windows.Forms.Button();
            this.splitMain = new global::System.Windows.Forms.SplitContainer();
            this.dgvView = new global::System.Windows.Forms.DataGridView();
            this.dgvJepum = new global::System.Windows.Forms.DataGridView();
            this.stBar = new global::System.Windows.Forms.StatusStrip();
            this.lblStatus = new global::System.Windows.Forms.ToolStripStatusLabel();

            // === 이벤트 연결 ===
            this.btnSearch.Click     += btnSearch_Click;
            this.btnPrint.Click      += btnPrint_Click;
            this.btnExcel.Click      += btnExcel_Click;
            this.btnPrintSetup.Click += btnPrintSetup_Click;
            this.btnClose.Click      += btnClose_Click;
            // Each of the six date boxes gets the same Enter-key navigation and select-on-focus
            // handlers.
            foreach (global::System.Windows.Forms.TextBox tb in new[] { this.txtSTYY, this.txtSTMM, this.txtSTDD, this.txtEDYY, this.txtEDMM, this.txtEDDD })
            {
                tb.KeyDown += date_KeyDown;
                tb.Enter   += date_Enter;
            }
            // This subscription is what makes master-row selection drive the detail grid.
            this.dgvView.SelectionChanged += dgvView_SelectionChanged;

            // === 폼 속성 ===
            this.SuspendLayout();
            this.Text = "주문조회";
            // The Tag value is the same key Form_FormClosed passes to RemoveMenuTab.
            this.Tag = "FRMTEL1201";
            this.BackColor = global::System.Drawing.Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.None;
            // RestoreSettings also clamps restored bounds against this minimum.
            this.MinimumSize = new global::System.Drawing.Size(1200, 660);
            this.KeyPreview = true;
            // Setting Size here raises Resize, which Form_Resize ignores because _formShown is
            // still false.
            this.Size = new global::System.Drawing.Size(1480, 820);

            this.tsMain.BackColor    = global::System.Drawing.Color.FromArgb(51, 68, 100);
            this.tsMain.GripStyle    = global::System.Windows.Forms.ToolStripGripStyle.Hidden;
            // The custom renderer replaces default toolstrip painting with the flat DarkColors
            // table.
            this.tsMain.Renderer     = new DarkRenderer();
            // Each button is 110x36 with white bold text on its own background color.
            SetTsBtn(this.btnSearch,     "조회(F6)",  global::System.Drawing.Color.FromArgb(0, 100, 180));
            SetTsBtn(this.btnPrint,      "인쇄(F9)",  global::System.Drawing.Color.FromArgb(80, 90, 120));
            SetTsBtn(this.btnExcel,      "엑셀(F10)", global::System.Drawing.Color.FromArgb(0, 130, 80));
            SetTsBtn(this.btnPrintSetup, "설정(F12)", global::System.Drawing.Color.FromArgb(80, 90, 120));
            SetTsBtn(this.btnClose,      "종료(ESC)", global::System.Drawing.Color.FromArgb(180, 60, 60));
            this.tsMain.Items.AddRange(new global::System.Windows.Forms.ToolStripItem[] {
                this.btnSearch, new global::System.Windows.Forms.ToolStripSeparator(),
                this.btnPrint, this.btnPrintSetup, this.btnExcel, new global::System.Windows.Forms.ToolStripSeparator(),
                this.btnClose
            });

            // === 검색 패널 ===
            this.pnlSearch.Dock      = global::System.Windows.Forms.DockStyle.Top;
            // The search panel docks at the top, under the toolstrip, because it is added before
            // tsMain.
            this.pnlSearch.Height    = 48;
            this.pnlSearch.BackColor = SaleReportHelper.PanelBg;
            SaleReportHelper.PlaceDateRangeInline(
                this.pnlSearch, "주문기간", 0, 1, 23,
                this.txtSTYY, this.txtSTMM, this.txtSTDD, this.txtEDYY, this.txtEDMM, this.txtEDDD,
                this.btnStPick, this.btnEdPick);

            // === SplitContainer ===
            this.splitMain.Dock = global::System.Windows.Forms.DockStyle.Fill;
            // Horizontal orientation stacks the panels, putting the slip grid above and the item
            // grid below.
            this.splitMain.Orientation = global::System.Windows.Forms.Orientation.Horizontal;
            this.splitMain.SplitterWidth = 6;
            this.splitMain.BackColor = global::System.Drawing.Color.FromArgb(210, 215, 230);

            // === Panel1: 전표 그리드 ===
            ConfigGrid(this.dgvView);
            // ConfigGrid is applied before the columns are added; it makes the grid read-only with
            // single full-row selection.
            this.dgvView.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.dgvView.Columns.Add(NewCol("일자",       95, global::System.Drawing.ContentAlignment.MiddleCenter));
            this.dgvView.Columns.Add(NewCol("전표",       70, global::System.Drawing.ContentAlignment.MiddleCenter));
            this.dgvView.Columns.Add(NewCol("코드",       90, global::System.Drawing.ContentAlignment.MiddleCenter));
            this.dgvView.Columns.Add(NewCol("상호",      200, global::System.Drawing.ContentAlignment.MiddleLeft));
            this.dgvView.Columns.Add(NewCol("연락처1",   130, global::System.Drawing.ContentAlignment.MiddleLeft));
            this.dgvView.Columns.Add(NewCol("연락처2",   130, global::System.Drawing.ContentAlignment.MiddleLeft));
            this.dgvView.Columns.Add(NewCol("주소",      280, global::System.Drawing.ContentAlignment.MiddleLeft));
            this.dgvView.Columns.Add(NewCol("합계",      110, global::System.Drawing.ContentAlignment.MiddleRight));
            this.dgvView.Columns.Add(NewCol("참고사항",  180, global::System.Drawing.ContentAlignment.MiddleLeft));
            this.dgvView.Columns.Add(NewCol("담당",       70, global::System.Drawing.ContentAlignment.MiddleCenter));
            this.dgvView.Columns.Add(NewCol("담당명",     90, global::System.Drawing.ContentAlignment.MiddleLeft));
            this.dgvView.DefaultCellStyle.ForeColor = global::System.Drawing.Color.Black;
            // Sorting is disabled so rows keep the query's newest-first order.
            foreach (global::System.Windows.Forms.DataGridViewColumn gc in this.dgvView.Columns) { gc.SortMode = global::System.Windows.Forms.DataGridViewColumnSortMode.NotSortable; gc.ReadOnly = true; }

            // === Panel2: 상세(품목) 그리드 ===
            ConfigGrid(this.dgvJepum);
            this.dgvJepum.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.dgvJepum.Columns.Add(NewCol("품번",      110, global::System.Drawing.ContentAlignment.MiddleLeft));
            this.dgvJepum.Columns.Add(NewCol("바코드",      120, global::System.Drawing.ContentAlignment.MiddleLeft));
            this.dgvJepum.Columns.Add(NewCol("품명",      220, global::System.Drawing.ContentAlignment.MiddleLeft));
            this.dgvJepum.Columns.Add(NewCol("규격",       90, global::System.Drawing.ContentAlignment.MiddleLeft));
            this.dgvJepum.Columns.Add(NewCol("단위",       60, global::System.Drawing.ContentAlignment.MiddleCenter));
            this.dgvJepum.Columns.Add(NewCol("구분",       60, global::System.Drawing.ContentAlignment.MiddleCenter));
            this.dgvJepum.Columns.Add(NewCol("박스/낱개",    75, global::System.Drawing.ContentAlignment.MiddleCenter));
            this.dgvJepum.Columns.Add(NewCol("수량",       80, global::System.Drawing.ContentAlignment.MiddleRight));
            this.dgvJepum.Columns.Add(NewCol("단가",       95, global::System.Drawing.ContentAlignment.MiddleRight));
            this.dgvJepum.Columns.Add(NewCol("금액",      110, global::System.Drawing.ContentAlignment.MiddleRight));
            this.dgvJepum.DefaultCellStyle.ForeColor = global::System.Drawing.Color.Black;
            // Disabling sorting here also keeps the appended total row at the bottom of the detail
            // grid.
            foreach (global::System.Windows.Forms.DataGridViewColumn gc in this.dgvJepum.Columns) { gc.SortMode = global::System.Windows.Forms.DataGridViewColumnSortMode.NotSortable; gc.ReadOnly = true; }

            // The slip grid fills the upper panel and the item grid fills the lower one.
            this.splitMain.Panel1.Controls.Add(this.dgvView);
            this.splitMain.Panel2.Controls.Add(this.dgvJepum);

            // === 상태바 ===
            this.stBar.BackColor = global::System.Drawing.Color.FromArgb(51, 68, 100);
            this.stBar.SizingGrip = false;
            this.lblStatus.ForeColor = global::System.Drawing.Color.White;
            this.lblStatus.Font = new global::System.Drawing.Font("굴림", 10f, global::System.Drawing.FontStyle.Bold);
            this.lblStatus.AutoSize = true;
            // Spring makes the status label take all remaining width of the status strip.
            this.lblStatus.Spring = true;
            this.lblStatus.TextAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.stBar.Items.Add(this.lblStatus);

            // === 폼 컨트롤 추가 (Dock 역순) ===
            this.Controls.Add(this.splitMain);
            // Docking is laid out from the last-added control back, so stBar claims the bottom
            // edge first, tsMain the top, pnlSearch sits below tsMain, and splitMain fills what is
            // left.
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this.tsMain);
            this.Controls.Add(this.stBar);

            // === 날짜 입력 서식 ===
            DateInputFormatter.Attach(this.txtSTYY, this.txtSTMM, this.txtSTDD);
            DateInputFormatter.Attach(this.txtEDYY, this.txtEDMM, this.txtEDDD);

            // Layout resumes without an immediate pass; PerformLayout then applies all docking at
            // once.
            this.ResumeLayout(false);
            this.PerformLayout();

            // Shown 시점에 splitter 초기값을 높이의 55%로 (MinSize 위반은 무시)
            this.Shown += (_, _) => {
                // The splitter goes to 55% of the container height, e.g. 330 pixels for a
                // 600-pixel container. This handler runs after Form_Shown, which was subscribed
                // earlier in InitializeComponent.
                try { this.splitMain.SplitterDistance = (int)Math.Round(this.splitMain.Height * 0.55); } catch { }
            };
        }
    }
}
