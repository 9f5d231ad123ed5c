/*
 * A WinForms window that totals one day's outgoing quantities per item, optionally narrowed to one
 * sales department and one customer, and shows them in a read-only grid with a bold total row.
 * Searching reads WJ120 joined to WJ020 and sums box and each counts, leaving out rows whose
 * gubun_120 is '반품' or '선출'. The confirm button records each distinct date, department, customer
 * and round found in WJ120 for that day into WJ126 when no matching row is already there, and then
 * prints the grid. The grid can also be printed or exported on its own. The window's position and
 * size are kept under a current-user registry key and restored on load. Control layout, fonts and
 * colors are built in code by a set of small styling helpers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmCHULTOT15 : Form
    {
        /// <summary>
        /// Current-user registry key that holds this form's last left, top, width and height;
        /// SaveSettings writes it and RestoreSettings reads it.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHULTOT15";
        /// <summary>
        /// Set only in Shown, so Resize events raised while the form is built and positioned in
        /// Load do not overwrite the stored bounds.
        /// </summary>
        private bool _formShown = false;
        /// <summary>
        /// True only while LoadCombos refills the department combo, so the SelectedIndexChanged it
        /// triggers does not clear the grid.
        /// </summary>
        private bool _loadingCbo = false;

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
        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        /// <summary>
        /// InitializeComponent is empty; InitializeComponent_Impl creates and wires every control,
        /// and the form-level events are hooked afterwards.
        /// </summary>
        public frmCHULTOT15()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }
        /// <summary>
        /// Stored bounds are applied first, then the department list is loaded from the database,
        /// then the date boxes are set to today.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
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
            // Bounds are saved only when not minimized, because a minimized window's bounds are
            // not the ones to restore.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMCHULTOT15");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Saves on every resize or maximize after the first Shown, so the registry always
            // holds the latest size even if closing is skipped.
            if (!_formShown || WindowState == FormWindowState.Minimized)
                return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape and F6 are handled before any child control sees them; returning true stops
            // further processing of the key.
            if (keyData == Keys.Escape)
            { Close(); return true; }
            if (keyData == Keys.F6)
            { ProSearch(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void InitDefaults()
        {
            DateTime dt = DateTime.Now;
            // Four-digit year and two-digit month and day, so Ymd produces a valid yyyyMMdd string
            // without padding.
            txtYY.Text = dt.ToString("yyyy");
            txtMM.Text = dt.ToString("MM");
            txtDD.Text = dt.ToString("dd");
        }

        private void LoadCombos()
        {
            // Each item after the blank first entry is "code name"; CodeOf later takes the text
            // before the first space as the department code.
            _loadingCbo = true;
            cboBuse.Items.Clear();
            // The blank first entry stands for no department filter: CodeOf returns "" for it and
            // ProSearch then omits the department condition.
            cboBuse.Items.Add("");
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    // Only WJ010 rows with gubun_010 = 'P' for the current business code are
                    // listed, sorted by code.
                    foreach (var r in conn.Query<(string Code, string Nm)>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='P' AND saup_010=@S ORDER BY code_010 ASC",
                        new { S = AppGlobals.SaupCd }))
                    {
                        // Trim drops the trailing space when the name is empty, so code "10" with
                        // no name becomes "10".
                        cboBuse.Items.Add((r.Code + " " + r.Nm).Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                // On a database error the combo still holds the blank entry, so the screen stays
                // usable without a department list.
                ErrorLogger.Log("frmCHULTOT15.LoadCombos", ex);
            }
            // This raises SelectedIndexChanged, which returns at once because _loadingCbo is still
            // true.
            cboBuse.SelectedIndex = 0;
            _loadingCbo = false;
        }

        private void cboBuse_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingCbo)
                return;
            // 부서 조건이 바뀌면 이전 집계 결과를 비워 혼선을 막는다
            dgv.Rows.Clear();
        }

        /// <summary>
        /// Enter and F1 in the customer name box both run the lookup; SuppressKeyPress keeps the
        /// key from reaching the text box.
        /// </summary>
        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    e.SuppressKeyPress = true;
                    DoCustSearch();
                    break;
                case Keys.F1:
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                    DoCustSearch();
                    break;
            }
        }

        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            // Any change of the name clears the code, so the old customer filter drops out of the
            // next search.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e)
        {
            DoCustSearch();
        }

        /// <summary>
        /// An empty name only returns focus to the box. Otherwise the lookup helper is called with
        /// the name and "매출처" as its category. A null result leaves both boxes unchanged, while a
        /// chosen customer fills them and immediately reruns the summary.
        /// </summary>
        private void DoCustSearch()
        {
            string nm = (txtCustNm.Text ?? "").Trim();
            if (nm.Length == 0)
            {
                txtCustNm.Focus();
                return;
            }
            try
            {
                var r = CustSearchHelper.Search(
                    nm, "매출처", "",
                    this, null, null, null, false);
                if (r == null)
                    return;
                // The name must be set before the code: setting the name fires TextChanged, which
                // clears the code box, so the reverse order would leave it blank.
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
                ProSearch();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHULTOT15.DoCustSearch", ex);
            }
        }

        private void btnCal_Click(object sender, EventArgs e)
        {
            SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
        }

        /// <summary>
        /// Enter moves year to month to day, and from the day box or any other sender to the
        /// department combo.
        /// </summary>
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return)
                return;
            e.SuppressKeyPress = true;
            TextBox[] eds = { txtYY, txtMM, txtDD };
            // IndexOf with object compares references, so the sender is matched to the exact text
            // box instance; -1 falls to the else branch.
            int idx = Array.IndexOf<object>(eds, sender);
            if (idx >= 0 && idx < eds.Length - 1)
            {
                eds[idx + 1].Focus();
                eds[idx + 1].SelectAll();
            }
            else
            {
                cboBuse.Focus();
            }
        }

        // ---- 집계 (출고장 보고서) ---------------------------------
        public void ProSearch()
        {
            // The three date boxes must form a real calendar date; for example "2024","2","30"
            // gives "20240230", which fails IsYmd8 and stops here.
            string ymd = Ymd();
            if (!IsYmd8(ymd))
            { MessageBox.Show("조회일자를 확인하세요.", Text); return; }

            // An empty department code means the blank combo entry; the customer code comes from
            // the read-only box that only the lookup fills.
            string buse = CodeOf(cboBuse);
            string cust = SS(txtCustCd.Text);

            try
            {
                Cursor = Cursors.WaitCursor;
                // Layout is suspended while rows are added and resumed in finally, so an exception
                // does not leave the grid frozen.
                dgv.SuspendLayout();
                dgv.Rows.Clear();
                using (var conn = DbHelper.GetMainConnection())
                {
                    var sb = new StringBuilder();
                    // The 위치 column value comes from the database function dbo.fnGetSearch applied
                    // to the item's lot_020.
                    sb.Append("SELECT dbo.fnGetSearch('0000','L', j.lot_020) AS lotnm, ");
                    sb.Append("       t.jpcd_120 AS jpcd_120, j.jpnm_020 AS jpnm_020, ");
                    sb.Append("       j.danwi_020 AS danwi_020, j.cnt_020 AS cnt_020, ");
                    // Box and each counts are summed per group, so several outgoing lines for one
                    // item on the day collapse into one grid row.
                    sb.Append("       SUM(t.boxqty_120) AS boxqty, SUM(t.eaqty_120) AS eaqty ");
                    sb.Append("  FROM WJ120 t ");
                    sb.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120 ");
                    // Only the exact date is matched and no round is filtered, so every round of
                    // the day is included, as the status text "(전체차수)" reports.
                    sb.Append(" WHERE t.ymd_120 = @ED ");
                    // 영업부서(특정 부서 지정 시에만), 매출처
                    if (buse.Length > 0)
                        sb.Append(" AND t.buse_120 = @BUSE ");
                    if (cust.Length > 0)
                        sb.Append(" AND t.custcd_120 = @C ");

                    // RTRIM lets padded gubun values still match; rows with either excluded value
                    // never reach the sums.
                    sb.Append("   AND RTRIM(t.gubun_120) <> '반품' ");
                    sb.Append("   AND RTRIM(t.gubun_120) <> '선출' ");
                    // The joined WJ020 columns are grouped so they can be selected, and ordering
                    // by lot then name arranges rows by 위치.
                    sb.Append(" GROUP BY j.lot_020, t.jpcd_120, j.jpnm_020, j.danwi_020, j.cnt_020 ");
                    sb.Append(" ORDER BY j.lot_020, j.jpnm_020 ASC");

                    // n is both the running 순번 and the item count; sumBox and sumEa feed the total
                    // row.
                    int n = 0;
                    decimal sumBox = 0m, sumEa = 0m;
                    foreach (var r in conn.Query<SumRow>(sb.ToString(),
                        new { AppGlobals.SaupCd, ED = ymd, BUSE = buse, C = cust }))
                    {
                        n++;
                        // A NULL sum becomes 0, which FmtQ shows as a blank cell rather than "0".
                        decimal box = r.boxqty ?? 0;
                        decimal ea = r.eaqty ?? 0;
                        // Values are added by position, so their order must match the eight
                        // columns created in InitializeComponent_Impl.
                        dgv.Rows.Add(
                            n.ToString(),
                            SS(r.lotnm),
                            SS(r.jpcd_120),
                            SS(r.jpnm_020),
                            FmtN(r.cnt_020 ?? 0),
                            FmtQ(box),
                            FmtQ(ea),
                            SS(r.danwi_020));
                        sumBox += box;
                        sumEa += ea;
                    }

                    // The total row is added only when at least one item was found; its label sits
                    // in the 품명 column and it gets a tinted background and a bold font.
                    if (n > 0)
                    {
                        int ri = dgv.Rows.Add("", "", "", "합계", "", FmtQ(sumBox), FmtQ(sumEa), "");
                        var dgvSt = dgv.Rows[ri].DefaultCellStyle;
                        dgvSt.BackColor = Color.FromArgb(220, 226, 240);
                        dgvSt.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                    }

                    // Example: 1234 items for 20240305 shows "1,234품목  /  20240305".
                    lblStatus.Text = $"  집계 완료 — {n:#,##0}품목  /  {ymd}  (전체차수)";
                    if (n == 0)
                        MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // The grid may keep rows added before the failure; the cursor and layout are still
                // restored in finally.
                ErrorLogger.Log("frmCHULTOT15.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                dgv.ResumeLayout();
                Cursor = Cursors.Default;
            }
        }

        // ---- 출고확정+인쇄 — 집계 후 출고장(WJ126) 차수정리 -------
        // 이력을 지우지 않고 (매출일+부서+매출처+차수) 단위로 차수 1건을
        // WJ126에 남긴다(＊프로시저 없이 클라이언트 수행).
        private void ProChaSu()
        {
            // The same date check as ProSearch; the department and customer boxes are not used
            // here.
            string ymd = Ymd();
            if (!IsYmd8(ymd))
            { MessageBox.Show("조회일자를 확인하세요.", Text); return; }

            try
            {
                Cursor = Cursors.WaitCursor;
                int nNew = 0;
                using (var conn = DbHelper.GetMainConnection())
                {
                    // 해당일 출고 건의 (매출일·부서·매출처) → 차수
                    var rows = conn.Query<ChaRow>(
                        "SELECT DISTINCT ymd_120, buse_120, custcd_120, chasu_120 " +
                        "  FROM WJ120 WHERE ymd_120 = @Y " +
                        " ORDER BY ymd_120, buse_120, custcd_120, chasu_120 DESC",
                        new { Y = ymd });

                    foreach (var c in rows)
                    {
                        string y = SS(c.ymd_120), b = SS(c.buse_120), cu = SS(c.custcd_120);
                        // A NULL round is treated as round 0 both in the lookup and in the
                        // inserted row.
                        int ch = c.chasu_120 ?? 0;

                        // A row counts as existing when it matches on date, department, customer
                        // and round under the current business code or '0000'.
                        var exist = conn.ExecuteScalar<int?>(
                            "SELECT COUNT(*) FROM WJ126  WHERE saup_126 IN (@SAUP,'0000') AND ymd_126 = @Y AND buse_126 = @B AND custcd_126 = @C AND chasu_126 = @CH",
                            new { SAUP = AppGlobals.SaupCd, Y = y, B = b, C = cu, CH = ch }) ?? 0;

                        // Existing rows are left as they are; new ones start with print_126 = 0,
                        // the current employee code, and the three sys time columns set to the
                        // server time as style-20 text (yyyy-mm-dd hh:mi:ss).
                        if (exist <= 0)
                        {
                            conn.Execute(
                                "INSERT INTO WJ126  (saup_126,ymd_126, buse_126, custcd_126, chasu_126, print_126,   sys_user, sys_insert, sys_update, sys_delete)  " +
                                "VALUES (@SAUP,@Y, @B, @C, @CH, 0, @U,   " +
                                "CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20),   " +
                                "CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20),   " +
                                "CONVERT(varchar(50), CAST(GETDATE() AS datetime), 20))",
                                new { SAUP = AppGlobals.SaupCd, Y = y, B = b, C = cu, CH = ch, U = SS(AppGlobals.EmpCd) });
                            nNew++;
                        }
                        // 이미 차수가 있으면 손대지 않는다.
                    }

                    // nNew counts only the rows inserted by this run, so a second run on the same
                    // day reports 0.
                    lblStatus.Text = $"  차수정리 완료 — 신규 {nNew}건 등록  /  매출일 {ymd}";
                }

                // 출고장(전체) 용지에 현재 집계 화면을 인쇄
                if (dgv.Rows.Count > 0)
                    GridReportHelper.PrintGrid(this, dgv, "출고장(전체)", BuildCond());
            }
            catch (Exception ex)
            {
                // Rows inserted before an error stay inserted, and printing is skipped because the
                // exception jumps past it.
                ErrorLogger.Log("frmCHULTOT15.ProChaSu", ex);
                MessageBox.Show("차수정리 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        // ======================================================================
        // DTO (Dapper 매핑)
        // ======================================================================
        private class SumRow
        {
            /// <summary>
            /// Property names match the SQL column aliases so Dapper maps them by name; the numeric
            /// ones are nullable because the columns or SUMs may be NULL.
            /// </summary>
            public string lotnm { get; set; }
            public string jpcd_120 { get; set; }
            public string jpnm_020 { get; set; }
            public string danwi_020 { get; set; }
            public int? cnt_020 { get; set; }
            public decimal? boxqty { get; set; }
            public decimal? eaqty { get; set; }
        }
        private class ChaRow
        {
            /// <summary>
            /// Property names match the WJ120 column names selected by the DISTINCT query in
            /// ProChaSu.
            /// </summary>
            public string ymd_120 { get; set; }
            public string buse_120 { get; set; }
            public string custcd_120 { get; set; }
            public int? chasu_120 { get; set; }
        }

        // ======================================================================
        // 툴바 이벤트
        // ======================================================================
        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }

        /// <summary>
        /// Recording the rounds in WJ126 and printing run only after the user answers Yes.
        /// </summary>
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("출고장 차수정리/인쇄 하시겠습니까?", "확인",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProChaSu();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            // Printing and export both go through GridReportHelper and need at least one grid row.
            if (dgv.Rows.Count == 0)
            { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
            GridReportHelper.PrintGrid(this, dgv, "출고장(전체)", BuildCond());
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0)
            { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            // The export title carries the yyyyMMdd date, for example "출고장(전체) 20240305".
            GridReportHelper.ExcelExport(this, dgv, "출고장(전체) " + Ymd(), BuildCond());
        }

        private void btnPrintSetup_Click(object sender, EventArgs e) { AppGlobals.ShowPrinterSetupDialog(this); }
        private void btnClose_Click(object sender, EventArgs e) { Close(); }

        // ── 인쇄 출력조건 ───────────────────────────────────────
        private string BuildCond()
        {
            // Builds the condition line shown on printouts and exports. The date is shown as
            // typed, the department only when a non-blank entry is chosen, and the customer only
            // when a name is present. For example: "[ 매출일 : 2024-03-05   매출처 : ABC ]".
            var parts = new List<string>();
            parts.Add($"매출일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");
            string b = CodeOf(cboBuse);
            if (b.Length > 0)
                parts.Add("영업부서 : " + cboBuse.Text.Trim());
            string cn = SS(txtCustNm.Text);
            if (cn.Length > 0)
                parts.Add("매출처 : " + cn);
            return "[ " + string.Join("   ", parts) + " ]";
        }

        // ── 헬퍼 ────────────────────────────────────────────────
        private string Ymd()
        {
            // The three boxes are joined, month and day padded to two digits, and then left-padded
            // with '0' to 8 characters. For example, "2024"+"3"+"5" gives "20240305".
            return (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
        }

        /// <summary>
        /// Returns the text before the first space; after Trim a space cannot be at index 0.
        /// Example: "A1 East" gives "A1", "A1" gives "A1", and the blank entry gives "".
        /// </summary>
        private static string CodeOf(ComboBox cbo)
        {
            string s = (cbo.Text ?? "").Trim();
            if (s.Length == 0)
                return "";
            int sp = s.IndexOf(' ');
            return (sp > 0 ? s.Substring(0, sp) : s).Trim();
        }

        /// <summary>
        /// Null becomes "" and surrounding spaces are removed, so callers can test Length without a
        /// null check.
        /// </summary>
        private static string SS(string s) { return (s ?? "").Trim(); }

        /// <summary>
        /// Requires exactly eight digits forming a real date in the invariant calendar; "20241301"
        /// and "2024035" both fail.
        /// </summary>
        private static bool IsYmd8(string s)
        {
            return DateTime.TryParseExact(s, "yyyyMMdd",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
        }

        private static string FmtQ(decimal v)
        {
            // Zero shows as blank; other values get group separators and at most two decimals, so
            // 1234.5 becomes "1,234.5" and 12.345 becomes "12.35".
            return v == 0m ? "" : v.ToString("#,##0.##");
        }

        private static string FmtN(int v)
        {
            // The same blank-for-zero rule for the integer 입수 count; the ".##" part never adds
            // decimals to an int.
            return v == 0 ? "" : v.ToString("#,##0.##");
        }

        // ---- 폼 설정 레지스트리 저장/복원 -----------------------
        private void SaveSettings()
        {
            try
            {
                // CreateSubKey creates the key when missing; any registry error is swallowed so
                // saving never interrupts a resize or close.
                using (var k = Registry.CurrentUser.CreateSubKey(REG_ROOT))
                {
                    if (k == null) return;
                    k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                    k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                    k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                    k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
                }
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                // With no key the size set in InitializeComponent_Impl stays. Each missing value
                // falls back on its own default, and width and height are raised to at least
                // MinimumSize (1100x600).
                using (var k = Registry.CurrentUser.OpenSubKey(REG_ROOT))
                {
                    if (k == null) return;
                    int savedW = Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1320));
                    int savedH = Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 760));
                    SetBounds(Conversions.ToInteger(k.GetValue("FORM_LEFT", 40)), Conversions.ToInteger(k.GetValue("FORM_TOP", 40)),
                        Math.Max(savedW, MinimumSize.Width), Math.Max(savedH, MinimumSize.Height));
                }
            }
            catch { }
        }

        // ── 화면 구성 ───────────────────────────────────────────
        private void InitializeComponent_Impl()
        {
            // Controls are created first, then their event handlers are attached, then layout and
            // styling are applied inside Suspend/ResumeLayout.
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
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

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

            SuspendLayout();
            Text = "출고장(전체)";
            Tag = "FRMCHULTOT15";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1100, 600);
            // KeyPreview lets the form receive key events before the focused control.
            KeyPreview = true;
            Size = new Size(1320, 760);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            // DarkRenderer paints the tool strip background and border in the same flat color as
            // tsMain.BackColor.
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

            // Each header label sits at y=1 with its input controls at y=23 below it, and the x
            // positions of neighbouring groups abut.
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 48;
            pnlSearch.BackColor = Color.FromArgb(228, 232, 242);
            AddHdr(pnlSearch, "매출일", 2, 1, 156);
            StyleNum(txtYY, 2, 23, 50);
            StyleNum(txtMM, 52, 23, 36);
            StyleNum(txtDD, 88, 23, 36);
            // Centering is set after StyleNum, which would otherwise leave these boxes
            // left-aligned.
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            txtDD.TextAlign = HorizontalAlignment.Center;
            StylePick(btnCal, 124, 23);
            AddHdr(pnlSearch, "영업부서", 158, 1, 150);
            StyleCbo(cboBuse, 158, 23, 150);
            AddHdr(pnlSearch, "매출처", 308, 1, 284);
            StyleTxt(txtCustNm, 308, 23, 170);
            txtCustNm.ImeMode = ImeMode.Hangul;
            StyleTxt(txtCustCd, 478, 23, 80);
            // The code box is read-only so it is only filled by DoCustSearch and cleared by a name
            // change.
            txtCustCd.ReadOnly = true;
            txtCustCd.BackColor = Color.FromArgb(235, 235, 235);
            StylePick(btnPickCust, 558, 23);
            btnPickCust.Text = "찾기";
            // This replaces the calendar glyph and symbol font that StylePick set.
            btnPickCust.Font = new Font("굴림", 9F, FontStyle.Bold);
            pnlSearch.Controls.AddRange(new Control[]
            {
                txtYY, txtMM, txtDD, btnCal, cboBuse, txtCustNm, txtCustCd, btnPickCust
            });

            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            // The column order here is the order ProSearch relies on when it adds row values by
            // position.
            dgv.Columns.Add(NewCol("순번", 50, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("위치", 130, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품번", 120, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 300, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("입수", 60, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스수", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 90, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단위", 70, ContentAlignment.MiddleCenter));
            // Here 박스수 and 낱개수 are adjacent, while 총수량, 박스가 and 낱개가 are absent, so only a
            // two-column 수량 group is attached.
            ApplyQtyGroupHeader(dgv);
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                // Sorting is turned off so the total row stays at the bottom and the 순번 order
                // stays intact.
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = true;
            }

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // The Fill grid is added first so that it takes only the space left after the toolbar,
            // search panel and status bar dock.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            ResumeLayout(false);
            PerformLayout();
        }

        // ── 컨트롤 팩토리들 ─────────────────────────────────────

        private static readonly Font _lblFont = new Font("굴림", 9F, FontStyle.Bold);
        /// <summary>
        /// Static shared fonts are reused by every instance and every label or box these helpers
        /// style.
        /// </summary>
        private static readonly Font _ctlFont = new Font("굴림", 10F, FontStyle.Bold);

        private void AddLbl(Control parent, string text, int x, int y)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(40, 60, 100),
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            // The label width is the measured text width plus 14 pixels of padding; the height is
            // fixed at 20.
            int textWidth = TextRenderer.MeasureText(text, _lblFont).Width + 14;
            lbl.SetBounds(x, y, textWidth, 20);
            parent.Controls.Add(lbl);
        }
        /// <summary>
        /// Unlike AddLbl, the width is given by the caller so each header spans the controls
        /// beneath it.
        /// </summary>
        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleLeft,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }
        /// <summary>
        /// Left alignment is the default here; callers that want centered text set it afterwards.
        /// </summary>
        private static void StyleNum(TextBox tb, int x, int y, int w)
        {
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
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        /// <summary>
        /// TabStop is off so Tab skips these buttons when moving between input boxes.
        /// </summary>
        private static void StylePick(Button btn, int x, int y)
        {
            btn.Text = "📅";
            btn.SetBounds(x, y, 34, 26);
            btn.FlatStyle = FlatStyle.Flat;
            btn.BackColor = Color.FromArgb(60, 80, 120);
            btn.ForeColor = Color.White;
            btn.Font = new Font("Segoe UI Symbol", 10F, FontStyle.Regular);
            btn.Cursor = Cursors.Hand;
            btn.TabStop = false;
        }

        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            // Hidden row headers, no user add or delete, and full-row single selection make the
            // grid a plain read-only report.
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.Font = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 24;
            var hdr = g.ColumnHeadersDefaultCellStyle;
            hdr.BackColor = Color.FromArgb(51, 68, 100);
            hdr.ForeColor = Color.White;
            hdr.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hdr.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        // 박스수/낱개수(수량 그룹), 박스가/낱개가(단가 그룹) 스팬 그룹 헤더 +
        // "총수량"(Total Qty)이 이어지면 수량 그룹에 포함
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // True only when both columns were found and column l is displayed immediately to the
            // right of column a.
            bool Adj(int a, int l)
            {
                return a >= 0 && l >= 0
                    && g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
            }
            try
            {
                // -1 marks a header that was not found; Adj then rejects any pair that includes
                // it.
                int cBox = -1, cEa = -1, cTot = -1, cUB = -1, cUE = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": cBox = c.Index; break;
                        case "낱개수": cEa = c.Index; break;
                        case "총수량": cTot = c.Index; break;
                        case "박스가": cUB = c.Index; break;
                        case "낱개가": cUE = c.Index; break;
                    }
                }
                var groups = new List<(string, int[])>();
                var subHeaders = new Dictionary<int, string>();
                // "박스/낱개" 2단위(세로헤더) 확인은 연속 쌍 (박스+낱개)
                if (Adj(cBox, cEa))
                {
                    subHeaders[cBox] = "박스"; subHeaders[cEa] = "낱개";
                    // 총수량 joins the quantity group only when it directly follows 낱개수 on screen.
                    if (Adj(cEa, cTot))
                    {
                        groups.Add(("수량", new[] { cBox, cEa, cTot }));  // "총수량"(Total Qty) 그룹 헤더
                        subHeaders[cTot] = "총수량";
                    }
                    else
                        groups.Add(("수량", new[] { cBox, cEa }));
                }
                // The unit price pair is grouped separately with the same 박스/낱개 sub-headers.
                if (Adj(cUB, cUE))
                {
                    groups.Add(("단가", new[] { cUB, cUE }));
                    subHeaders[cUB] = "박스"; subHeaders[cUE] = "낱개";
                }
                // Nothing is attached when no adjacent pair exists, leaving plain single-row
                // headers.
                if (groups.Count > 0)
                    GridGroupHeader.Attach(g, groups, subHeaders);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHULTOT15.ApplyQtyGroupHeader", ex); }
        }

        /// <summary>
        /// MiddleCenter and MiddleRight map to their grid equivalents; any other alignment falls
        /// back to MiddleLeft.
        /// </summary>
        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: a = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: a = DataGridViewContentAlignment.MiddleRight; break;
            }
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = a,
                    ForeColor = Color.Black
                }
            };
        }

        /// <summary>
        /// A fixed 108x36 size, white bold text and a per-button background color give the buttons
        /// a uniform look.
        /// </summary>
        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            btn.AutoSize = false;
            btn.Size = new Size(108, 36);
            btn.Font = new Font("굴림", 10F, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // base.Dispose runs in finally, so the form is still disposed even if disposing
                // components throws.
                if (disposing && components != null)
                    components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        // ── Dark ToolStrip 렌더러 ────────────────────────────────
        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }
        private class DarkColors : ProfessionalColorTable
        {
            /// <summary>
            /// Gradient begin, middle and end and the border all return the same color, so the
            /// professional renderer draws a flat bar.
            /// </summary>
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
