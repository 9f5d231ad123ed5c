using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapper;

namespace SylaFen
{
    public class frmCHUL22 : Form
    {
        #region 폼 상태

        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmCHUL22";
        /// <summary>
        /// Stays false until the form is first shown. Setting Size in the constructor and SetBounds
        /// in RestoreSettings both raise Resize, and saving then would overwrite the stored bounds
        /// before they are read.
        /// </summary>
        private bool _formShown;
        /// <summary>
        /// Set while combo items are being rebuilt, so that cboBuse_SelectedIndexChanged does not
        /// refresh 차수 or clear the grid part-way through a load.
        /// </summary>
        private bool _loadingCbo;

        #endregion

        #region 컨트롤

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
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
        private static readonly Font _ctlFont = new Font("굴림", 10f, FontStyle.Bold);

        #endregion

        public frmCHUL22()
        {
            InitializeComponent();
            // Controls are created here before the constructor wires Load and Shown, which use
            // them.
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        #region 폼 이벤트

        private void Form_Load(object sender, EventArgs e)
        {
            // Restores the bounds first, then fills the combos, then sets today's date. 차수
            // therefore stays blank until it is refreshed by a date, department or customer
            // change.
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
            // A minimized form's bounds are not its normal bounds, so nothing is saved while
            // minimized.
            if (WindowState != FormWindowState.Minimized)
                SaveSettings();
            (MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL22");
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Saves only after Shown and never while minimized, for the same reasons as on close.
            if (!_formShown || WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape) { Close(); return true; }
            if (keyData == Keys.F6) { ProSearch(); return true; }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region 초기화 / 콤보

        private void InitDefaults()
        {
            var now = DateTime.Now;
            // A four-digit year and a two-digit month and day give Ymd its yyyyMMdd shape.
            txtYY.Text = now.ToString("yyyy");
            txtMM.Text = now.ToString("MM");
            txtDD.Text = now.ToString("dd");
        }

        private void LoadCombos()
        {
            _loadingCbo = true;
            cboBuse.Items.Clear();
            // The blank first item means all departments. CodeOf returns "" for it and the queries
            // then drop the department filter.
            cboBuse.Items.Add("");
            try
            {
                using var conn = DbHelper.GetMainConnection();
                foreach (var r in conn.Query<(string code, string name)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='P' AND saup_010=@S " +
                    "ORDER BY code_010 ASC", new { S = AppGlobals.SaupCd }))
                    cboBuse.Items.Add((r.code + " " + r.name).Trim());
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL22.LoadCombos", ex); }
            // Index 0 always exists because the blank item is added before the query, even if the
            // query fails.
            cboBuse.SelectedIndex = 0;

            cboChasu.Items.Clear();
            cboChasu.Items.Add("");
            cboChasu.SelectedIndex = 0;
            _loadingCbo = false;
        }

        private void cboBuse_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadingCbo) return;
            RefreshChasu();
            // Clears the grid so rows from the previous department cannot be printed under the new
            // conditions.
            dgv.Rows.Clear();
        }

        private void RefreshChasu()
        {
            _loadingCbo = true;
            // Remembers the current 차수 so it can be reselected if it is still in the new list.
            string keep = cboChasu.Text ?? "";
            cboChasu.Items.Clear();
            try
            {
                using var conn = DbHelper.GetMainConnection();
                var sb = new System.Text.StringBuilder(
                    "SELECT DISTINCT prtchul_120 FROM WJ120 WHERE ymd_120 = @YMD");
                string buse = CodeOf(cboBuse);
                // Department and customer conditions are appended only when a value is set. The
                // parameter object always carries both.
                if (buse.Length > 0) sb.Append(" AND buse_120 = @BUSE");
                string cust = SS(txtCustCd.Text);
                if (cust.Length > 0) sb.Append(" AND custcd_120 = @C");
                sb.Append(" ORDER BY prtchul_120 DESC");
                foreach (var r in conn.Query<int?>(sb.ToString(),
                    new { YMD = Ymd(), BUSE = buse, C = cust }))
                    cboChasu.Items.Add((r ?? 0).ToString());
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL22.RefreshChasu", ex); }
            // The blank item goes last. It is selected when the previous value is gone, and it is
            // the only item if the query fails.
            cboChasu.Items.Add("");
            int idx = cboChasu.Items.IndexOf(keep);
            cboChasu.SelectedIndex = idx >= 0 ? idx : cboChasu.Items.Count - 1;
            _loadingCbo = false;
        }

        #endregion

        #region 매출처

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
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
            // Any edit to the name drops the code, so a stale code is never used as a filter.
            // DoCustSearch must therefore set the name before the code, or this handler would
            // blank the new code.
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e) => DoCustSearch();

        private void DoCustSearch()
        {
            string key = (txtCustNm.Text ?? "").Trim();
            // An empty name does not open the search.
            if (key.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                var result = CustSearchHelper.Search(key, "매출처", "", this);
                // A null result means the search was cancelled, and the fields are left unchanged.
                if (result == null) return;
                txtCustNm.Text = result.Sangho;
                txtCustCd.Text = result.CustCd;
                // Reloads 차수 for the chosen customer before searching with it.
                RefreshChasu();
                ProSearch();
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL22.DoCustSearch", ex); }
        }

        #endregion

        #region 달력 / Enter 흐름

        private void btnCal_Click(object sender, EventArgs e)
            => SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);

        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            var boxes = new[] { txtYY, txtMM, txtDD };
            int i = Array.IndexOf(boxes, sender);
            // Enter moves from year to month to day. Enter on the day reloads 차수 for the new date
            // and moves to the department.
            if (i >= 0 && i < boxes.Length - 1) { boxes[i + 1].Focus(); boxes[i + 1].SelectAll(); }
            else { RefreshChasu(); cboBuse.Focus(); }
        }

        #endregion

        #region 조회

        /// <summary>조회.</summary>
        public void ProSearch()
        {
            string ymd = Ymd();
            // Requires a real calendar date. Month 13, or day 31 of a 30-day month, is rejected.
            if (!IsYmd8(ymd)) { MessageBox.Show("조회일자를 확인하세요.", Text); return; }

            string buse = CodeOf(cboBuse);
            string cust = SS(txtCustCd.Text);

            try
            {
                Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                dgv.Rows.Clear();

                var query = new SylaFen.Core.Models.LedgerQuery
                {
                    Saup = AppGlobals.SaupCd,
                    Ymd = ymd,
                    Buse = buse,
                    CustCd = cust,
                };
                IReadOnlyList<SylaFen.Core.Models.ChulQtySummaryRow> rows;
                // Not logged in to the API, the local service reads the database. Logged in, the
                // API call is waited on synchronously. Both paths yield the same row type.
                if (!QuatafenApiClient.Instance.IsLoggedIn)
                    rows = new SylaFen.Core.Services.SalesService(
                        new SylaFen.Core.Data.SalesRepository(
                            WinFormsDbConnectionProvider.Instance)).GetChulQtySummary(query);
                else
                    rows = QuatafenApiClient.Instance.GetChulQtySummaryAsync(query).GetAwaiter().GetResult();

                int cnt = 0;
                decimal sBox = 0, sEa = 0;
                foreach (var r in rows)
                {
                    cnt++;
                    // Null quantities count as 0, and FmtQ shows 0 as a blank cell.
                    decimal boxQty = r.boxqty ?? 0;
                    decimal eaQty = r.eaqty ?? 0;
                    // Values must follow the column order built in InitializeComponent_Impl.
                    dgv.Rows.Add(cnt.ToString(), SS(r.jpcd_120), SS(r.jpnm_020), SS(r.unit_020),
                                 FmtQ(boxQty), FmtQ(eaQty), SS(r.danwi_020));
                    sBox += boxQty; sEa += eaQty;
                }

                // The total row is added only when data exists. It becomes an ordinary grid row,
                // so printing, Excel export and the Rows.Count checks all include it.
                if (cnt > 0)
                {
                    var ri = dgv.Rows.Add("", "", "합계", "", FmtQ(sBox), FmtQ(sEa), "");
                    var cs = dgv.Rows[ri].DefaultCellStyle;
                    cs.BackColor = Color.FromArgb(220, 226, 240);
                    cs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
                }

                lblStatus.Text = $"  집계 완료 — {cnt:#,##0}품목  /  {ymd}";
                // cnt counts item rows only, not the total row.
                if (cnt == 0) MessageBox.Show("조회 데이타가 없습니다.", Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHUL22.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
        }

        #endregion

        #region 출력 (출고장 본출력)

        /// <summary>
        /// 출고장 출력.
        /// 출고지시(WJ126) 존재·SEP020 권한 확인 후 그리드를 출력한다.
        /// </summary>
        private void ProPrint()
        {
            string ymd = Ymd();
            if (!IsYmd8(ymd)) { MessageBox.Show("조회일자를 확인하세요.", Text); return; }
            if (dgv.Rows.Count == 0)
            {
                MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", Text);
                return;
            }
            string buse = CodeOf(cboBuse);
            string cust = SS(txtCustCd.Text);
            // A blank or non-numeric 차수 becomes 0.
            int chasu = Val0(cboChasu.Text);

            try
            {
                Cursor = Cursors.WaitCursor;

                // Users whose SEP020 outprt_020 is 1 skip the WJ126 check and may print again.
                if (!ChkSep020(5))
                {
                    int pfrag;
                    using (var conn = DbHelper.GetMainConnection())
                    {
                        // Matches the current site or '0000' for the date, department, customer
                        // and 차수. No row or a null print_126 gives 0, which allows printing.
                        pfrag = conn.ExecuteScalar<int?>(
                            "SELECT print_126 FROM WJ126 " +
                            " WHERE saup_126 IN (@SAUP,'0000') AND ymd_126 = @Y AND buse_126 = @B AND custcd_126 = @C" +
                            " AND chasu_126 = @CH",
                            new { SAUP = AppGlobals.SaupCd, Y = ymd, B = buse, C = cust, CH = chasu }) ?? 0;
                    }
                    // Any print_126 of 1 or more blocks a repeat print.
                    if (pfrag >= 1)
                    {
                        MessageBox.Show("이미 출고지시한 자료입니다. 다시 출력 할 수 없습니다.",
                            Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }

                if (dgv.Rows.Count > 0)
                    GridReportHelper.PrintGrid(this, dgv, "출고장", BuildCond());

                lblStatus.Text = "  출력 완료 — " + ymd;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmCHUL22.ProPrint", ex);
                MessageBox.Show("출력 오류: " + ex.Message, Text,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally { Cursor = Cursors.Default; }
        }

        private static bool ChkSep020(int gubun)
        {
            // These two employee codes pass every gubun without a SEP020 lookup.
            string sa = AppGlobals.EmpCd.Trim().ToUpper();
            if (sa == "QUATAFEN" || sa == "1000") return true;
            string col;
            // The column name comes only from this fixed list before being joined into the SQL. An
            // unknown gubun is refused.
            switch (gubun)
            {
                case 1: col = "magam_020"; break;
                case 2: col = "junsave_020"; break;
                case 3: col = "junprt_020"; break;
                case 4: col = "outsave_020"; break;
                case 5: col = "outprt_020"; break;
                case 6: col = "segum_020"; break;
                default: return false;
            }
            try
            {
                using (var conn = DbHelper.GetMainConnection())
                {
                    int val = conn.ExecuteScalar<int?>(
                        "SELECT " + col + " FROM SEP020 WHERE sacd_020=@C", new { C = AppGlobals.EmpCd }) ?? 0;
                    // Only exactly 1 grants the right. A missing row, a null value or any error
                    // counts as no right.
                    return val == 1;
                }
            }
            catch { return false; }
        }

        #endregion

        #region 버튼 핸들러

        private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // Only this path runs the WJ126 and SEP020 check. btnPrint prints the grid without it.
            if (MessageBox.Show("출력 하시겠습니까?", "확인",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                ProPrint();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
            GridReportHelper.PrintGrid(this, dgv, "출고장", BuildCond());
        }

        private void btnExcel_Click(object sender, EventArgs e)
        {
            if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
            GridReportHelper.ExcelExport(this, dgv, "출고장 " + Ymd(), BuildCond());
        }

        private void btnPrintSetup_Click(object sender, EventArgs e)
            => AppGlobals.ShowPrinterSetupDialog(this);

        private void btnClose_Click(object sender, EventArgs e) => Close();

        #endregion

        #region 유틸

        /// <summary>
        /// Produces a caption such as "[ 매출일 : Y-M-D   영업부서 : code name   매출처 : name ]". Parts are
        /// joined by three spaces, and the date uses the raw box texts.
        /// </summary>
        private string BuildCond()
        {
            var parts = new List<string>();
            parts.Add($"매출일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}");
            if (CodeOf(cboBuse).Length > 0) parts.Add("영업부서 : " + cboBuse.Text.Trim());
            string cust = SS(txtCustNm.Text);
            if (cust.Length > 0) parts.Add("매출처 : " + cust);
            return "[ " + string.Join("   ", parts) + " ]";
        }

        /// <summary>
        /// Month and day are padded to two digits. Year text, month "5" and day "7" give the year
        /// followed by "0507". The whole string is then left-padded to 8 characters.
        /// </summary>
        private string Ymd() => (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');

        private static string CodeOf(ComboBox cbo)
        {
            // "P01 name" gives "P01". Text without a space is returned whole, and blank text gives
            // "".
            string t = (cbo.Text ?? "").Trim();
            if (t.Length == 0) return "";
            int sp = t.IndexOf(' ');
            return (sp > 0 ? t.Substring(0, sp) : t).Trim();
        }

        private static string SS(string s) => (s ?? "").Trim();

        /// <summary>
        /// Blank or non-numeric text gives 0.
        /// </summary>
        private static int Val0(string s) => int.TryParse(SS(s), out int n) ? n : 0;

        /// <summary>
        /// Exactly eight digits, parsed with the invariant culture.
        /// </summary>
        private static bool IsYmd8(string s)
            => DateTime.TryParseExact(s, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out _);

        /// <summary>수량=0 → 빈칸.</summary>
        private static string FmtQ(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

        #endregion

        #region 폼 상태 저장/복원

        private void SaveSettings()
        {
            try
            {
                // CreateSubKey creates the key on first save.
                using var k = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (k == null) return;
                k.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
                k.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
                k.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
                k.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch { }
        }

        private void RestoreSettings()
        {
            try
            {
                using var k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (k == null) return;
                int left = Convert.ToInt32(k.GetValue("FORM_LEFT", 40));
                int top = Convert.ToInt32(k.GetValue("FORM_TOP", 40));
                int w = Convert.ToInt32(k.GetValue("FORM_WIDTH", 1320));
                int h = Convert.ToInt32(k.GetValue("FORM_HEIGHT", 760));
                // Missing values fall back to 40, 40, 1320 and 760. Size is raised to MinimumSize
                // (1100 x 600), while the position is taken as stored.
                SetBounds(left, top, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
            }
            catch { }
        }

        #endregion

        #region 화면 구성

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
            Text = "출고장";
            Tag = "FRMCHUL22";
            BackColor = Color.FromArgb(240, 242, 248);
            // Scaling is off because every control is placed at fixed pixel coordinates.
            AutoScaleMode = AutoScaleMode.None;
            MinimumSize = new Size(1100, 600);
            // Lets the form see keys first. ProcessCmdKey handles Esc and F6 from any control.
            KeyPreview = true;
            Size = new Size(1320, 760);

            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnConfirm, "출력", Color.FromArgb(20, 40, 120));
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
            AddHdr(pnlSearch, "매출일", 2, 1, 156);
            StyleNum(txtYY, 2, 23, 50);
            StyleNum(txtMM, 52, 23, 36);
            StyleNum(txtDD, 88, 23, 36);
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            txtDD.TextAlign = HorizontalAlignment.Center;
            StylePick(btnCal, 124, 23);
            AddHdr(pnlSearch, "영업부서", 158, 1, 150);
            StyleCbo(cboBuse, 158, 23, 150);
            AddHdr(pnlSearch, "매출처", 308, 1, 284);
            StyleTxt(txtCustNm, 308, 23, 170);
            // Opens the customer name box in Hangul input mode.
            txtCustNm.ImeMode = ImeMode.Hangul;
            StyleTxt(txtCustCd, 478, 23, 80);
            // The code is filled only from the customer search.
            txtCustCd.ReadOnly = true;
            txtCustCd.BackColor = Color.FromArgb(235, 235, 235);
            StylePick(btnPickCust, 558, 23);
            btnPickCust.Text = "찾기";
            btnPickCust.Font = new Font("굴림", 9f, FontStyle.Bold);
            AddHdr(pnlSearch, "차수", 592, 1, 70);
            StyleCbo(cboChasu, 592, 23, 70);
            pnlSearch.Controls.AddRange(new Control[]
            {
                txtYY, txtMM, txtDD, btnCal, cboBuse, txtCustNm, txtCustCd, btnPickCust, cboChasu
            });

            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("순번", 50, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품번", 130, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 300, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 130, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("박스수", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수", 100, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("단위", 70, ContentAlignment.MiddleCenter));
            // Must run after the columns exist, because it finds them by header text.
            ApplyQtyGroupHeader(dgv);
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                // Sorting is off so the total row stays at the bottom.
                c.SortMode = DataGridViewColumnSortMode.NotSortable;
                c.ReadOnly = true;
            }

            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // The Fill grid is added first and the docked bars after it. The bars are then laid
            // out first and the grid takes the space left between them.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            DateInputFormatter.Attach(txtYY, txtMM, txtDD);
            ResumeLayout(false);
            PerformLayout();
        }

        private void AddHdr(Control parent, string text, int x, int y, int w)
        {
            var lbl = new Label
            {
                Text = text,
                Font = _lblFont,
                AutoSize = false,
                ForeColor = Color.FromArgb(50, 60, 80),
                TextAlign = ContentAlignment.MiddleCenter,
                BackColor = Color.FromArgb(214, 219, 227),
                BorderStyle = BorderStyle.FixedSingle,
            };
            lbl.SetBounds(x, y, w, 22);
            parent.Controls.Add(lbl);
        }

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

        private static void StylePick(Button btn, int x, int y)
        {
            btn.Text = "📅";
            btn.SetBounds(x, y, 34, 26);
            btn.FlatStyle = FlatStyle.Flat;
            btn.BackColor = Color.FromArgb(60, 80, 120);
            btn.ForeColor = Color.White;
            btn.Font = new Font("Segoe UI Symbol", 10f, FontStyle.Regular);
            btn.Cursor = Cursors.Hand;
            btn.TabStop = false;
        }

        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 24;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // A -1 index means the header was not found. Columns must sit side by side in display
            // order.
            bool Adj(int left, int right)
                => left >= 0 && right >= 0 && g.Columns[right].DisplayIndex == g.Columns[left].DisplayIndex + 1;

            try
            {
                // This grid has only 박스수 and 낱개수, so only a two-column 수량 group is formed here.
                int iBox = -1, iEa = -1, iTot = -1, iBoxPrice = -1, iEaPrice = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    switch ((c.HeaderText ?? "").Trim())
                    {
                        case "박스수": iBox = c.Index; break;
                        case "낱개수": iEa = c.Index; break;
                        case "총수량": iTot = c.Index; break;
                        case "박스가": iBoxPrice = c.Index; break;
                        case "낱개가": iEaPrice = c.Index; break;
                    }
                }

                var groups = new List<(string, int[])>();
                var subHeaders = new Dictionary<int, string>();
                if (Adj(iBox, iEa))
                {
                    subHeaders[iBox] = "박스";
                    subHeaders[iEa] = "낱개";
                    // 총수량 joins the group only when it directly follows 낱개수.
                    if (Adj(iEa, iTot))
                    {
                        groups.Add(("수량", new[] { iBox, iEa, iTot }));
                        subHeaders[iTot] = "총수량";
                    }
                    else
                    {
                        groups.Add(("수량", new[] { iBox, iEa }));
                    }
                }
                if (Adj(iBoxPrice, iEaPrice))
                {
                    groups.Add(("단가", new[] { iBoxPrice, iEaPrice }));
                    subHeaders[iBoxPrice] = "박스";
                    subHeaders[iEaPrice] = "낱개";
                }
                // No group header is attached when no adjacent pair is found.
                if (groups.Count > 0)
                    GridGroupHeader.Attach(g, groups, subHeaders);
            }
            catch (Exception ex) { ErrorLogger.Log("frmCHUL22.ApplyQtyGroupHeader", ex); }
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            // Alignments other than MiddleCenter and MiddleRight fall back to MiddleLeft.
            var cellAlign = DataGridViewContentAlignment.MiddleLeft;
            switch (align)
            {
                case ContentAlignment.MiddleCenter: cellAlign = DataGridViewContentAlignment.MiddleCenter; break;
                case ContentAlignment.MiddleRight: cellAlign = DataGridViewContentAlignment.MiddleRight; break;
            }
            var col = new DataGridViewTextBoxColumn { HeaderText = text, Width = width };
            col.DefaultCellStyle = new DataGridViewCellStyle { Alignment = cellAlign, ForeColor = Color.Black };
            return col;
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            btn.AutoSize = false;
            btn.Size = new Size(108, 36);
            btn.Font = new Font("굴림", 10f, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Layout is built in InitializeComponent_Impl.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors()) { }
        }

        /// <summary>
        /// Every gradient and border colour equals tsMain.BackColor, so the toolbar draws as a flat
        /// bar.
        /// </summary>
        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }

        #endregion
    }
}
