/*
 * Shows an account ledger screen. It reads transaction rows from table WJ200 for a chosen date
 * range, optionally narrowed by three combo filters, and lists them per bank number with a running
 * balance and a closing total row. On load, the window bounds are restored from the current-user
 * registry, the combos are filled from WJ010, and both dates are set to today. F6 or the search
 * button runs ProSearch, which builds one UNION query and accumulates the balance row by row. The
 * bounds are saved again on resize once the form has been shown, and on close. Controls are
 * created in code, and their property setters attach the event handlers, so controls must be
 * assigned through the properties and not the backing fields.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>
/// MDI child form whose designer InitializeComponent is empty; all controls are built and wired in
/// InitializeComponent_Impl.
/// </summary>
[DesignerGenerated]
public class frmDN2013 : Form
{
    /// <summary>계좌원장 조회 결과 행.</summary>
    private class LedgerRow
    {
        public string bankno
        {
            get; set;
        }
        /// <summary>
        /// Holds either the literal '기초' for an opening-balance row or a "yyyy-MM-dd" string built
        /// in SQL for a transaction row.
        /// </summary>
        public string ymd
        {
            get; set;
        }
        public string bucd
        {
            get; set;
        }
        public string name1
        {
            get; set;
        }
        public string name2
        {
            get; set;
        }
        /// <summary>
        /// Nullable so database NULLs map cleanly; ProSearch treats a null as 0.
        /// </summary>
        public decimal? ibgum
        {
            get; set;
        }
        public decimal? chulgum
        {
            get; set;
        }
        /// <summary>
        /// 0 marks an opening-balance row and 1 a transaction row; the SQL sorts on it so the
        /// opening row comes first per bank, and ProSearch uses it to keep opening rows out of the
        /// grand totals.
        /// </summary>
        public int ord
        {
            get; set;
        }
    }

    /// <summary>
    /// Key under HKEY_CURRENT_USER holding the four DWORD bound values FORM_LEFT, FORM_TOP,
    /// FORM_WIDTH and FORM_HEIGHT.
    /// </summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN2013";
    /// <summary>
    /// Stays false until Shown, so Resize events raised by RestoreSettings' SetBounds during Load
    /// do not write bounds back before the user has seen the window.
    /// </summary>
    private bool _formShown;
    private IContainer? components;

    /// <summary>
    /// Static fonts shared by every instance of the form for header labels and input boxes.
    /// </summary>
    private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont = new("굴림", 10f, FontStyle.Bold);

    // ════════════════════════════════════════════════
    public frmDN2013()
    {
        // The empty designer method runs first, then the code-built layout; handlers are attached
        // only after the controls exist.
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    private void Form_Load(object? sender, EventArgs e)
    {
        // Bounds are restored before the combos are filled and the dates defaulted.
        RestoreSettings(); LoadCombos(); InitDefaults();
    }
    private void Form_Shown(object? sender, EventArgs e)
    {
        // From here on, every non-minimized resize persists the bounds.
        _formShown = true; txtSTYY.Focus();
    }
    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Saving is skipped while minimized because Left/Top then hold the minimized placement
        // rather than a usable position; the tab keyed "FRMDN2013" (the form's Tag) is removed
        // only when the MDI parent is a frmMain.
        if (WindowState != FormWindowState.Minimized) SaveSettings(); (MdiParent as frmMain)?.RemoveMenuTab("FRMDN2013");
    }
    private void Form_Resize(object? sender, EventArgs e)
    {
        if (_formShown && WindowState != FormWindowState.Minimized) { SaveSettings(); }
    }
    /// <summary>
    /// Handles keys before the focused control does, so Escape closes and F6 searches from any
    /// field.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (keyData == Keys.Escape) { Close(); return true; }
        if (keyData == Keys.F6) { ProSearch(); return true; }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ════════════ 초기화(프론트 Form_Load) ════════════
    private void InitDefaults()
    {
        // Both ends of the range default to today, as a four-digit year and two-digit month and
        // day.
        var d = DateTime.Now;
        txtSTYY.Text = d.ToString("yyyy"); txtSTMM.Text = d.ToString("MM"); txtSTDD.Text = d.ToString("dd");
        txtEDYY.Text = d.ToString("yyyy"); txtEDMM.Text = d.ToString("MM"); txtEDDD.Text = d.ToString("dd");
    }

    // ════════════ 공통코드 콤보(프론트 fnGetSearch 보조) ════════════
    private void LoadCombos()
    {
        // Each combo starts with an empty entry that CodeOf turns into "", meaning no filter.
        cboAcct.Items.Clear(); cboAcct.Items.Add("");
        cboBuse.Items.Clear(); cboBuse.Items.Add("");
        cboBank.Items.Clear(); cboBank.Items.Add("");
        try
        {
            // One connection serves all three lookups and is disposed when the try block ends.
            using var cn = DbHelper.GetMainConnection();
            // Account entries are WJ010 rows of gubun 'G' for the current business code, excluding
            // code '999', ordered by code.
            foreach (var r in cn.Query<(string code, string name)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='G' AND code_010<>'999' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }))
            {
                // Items are stored as "code name" so CodeOf can recover the code as the text
                // before the first space.
                cboAcct.Items.Add((r.code + " " + r.name).Trim());
            }
            foreach (var r in cn.Query<(string code, string name)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }))
            {
                cboBuse.Items.Add((r.code + " " + r.name).Trim());
            }
            foreach (var r in cn.Query<(string code, string name)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='K' ORDER BY code_010",
                new { S = AppGlobals.SaupCd }))
            {
                cboBank.Items.Add((r.code + " " + r.name).Trim());
            }
        }
        catch (Exception exx) { ErrorLogger.Log("frmDN2013.LoadCombos", exx); }
        // Selecting index 0 is safe even if a query failed, because the blank entry was added
        // before the try; the filters then stay off.
        cboAcct.SelectedIndex = 0; cboBuse.SelectedIndex = 0; cboBank.SelectedIndex = 0;
    }

    // ════════════ 엔터 키 이동 ════════════
    private void date_KeyDown(object sender, KeyEventArgs e)
    {
        // SuppressKeyPress stops the Enter key from reaching the text box and beeping.
        if (e.KeyCode != Keys.Enter) return; e.SuppressKeyPress = true;
        var seq = new[] { txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD };
        int idx = Array.IndexOf(seq, sender);
        // Moves through start Y/M/D then end Y/M/D; from the last box, or an unknown sender (index
        // -1), focus goes to the account combo.
        if (idx >= 0 && idx < seq.Length - 1) { seq[idx + 1].Focus(); seq[idx + 1].SelectAll(); }
        else cboAcct.Focus();
    }

    // ════════════ 버튼 ════════════
    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();

    private void btnPrint_Click(object sender, EventArgs e)
    {
        // Guards against printing an empty grid.
        if (dgv.Rows.Count == 0) { MessageBox.Show("인쇄할 자료가 없습니다.", Text); return; }
        // The title uses the date boxes as they are now, which may differ from the dates of the
        // last search if the user edited them afterwards.
        GridReportHelper.PrintGrid(this, dgv, "계좌원장 " + StYmd() + "~" + EdYmd());
    }
    private void btnExcel_Click(object sender, EventArgs e)
    {
        if (dgv.Rows.Count == 0) { MessageBox.Show("내보낼 자료가 없습니다.", Text); return; }
        GridReportHelper.ExcelExport(this, dgv, "계좌원장 " + StYmd() + "~" + EdYmd());
    }
    private void btnSettings_Click(object sender, EventArgs e) => AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    // ════════════════════════════════════════════════
    // 거래계좌원장 조회
    // ════════════════════════════════════════════════
    private void ProSearch()
    {
        // Both dates must parse as real calendar dates in yyyyMMdd form; for example, day 31 in a
        // 30-day month is rejected here.
        string StYmd_ = StYmd(), EdYmd_ = EdYmd();
        if (!IsYmd8(StYmd_) || !IsYmd8(EdYmd_)) { MessageBox.Show("조회일자를 확인하세요.", Text); return; }

        // Builds "YYYYMM00" from the start year and month; as a string it sorts before every day
        // of that month, so the opening-balance half covers the first of the start month up to the
        // day before the start date. A start on day 01 gives an empty range and no opening row.
        string Igi = txtSTYY.Text.Trim().PadLeft(4, '0') + txtSTMM.Text.Trim().PadLeft(2, '0') + "00";
        string Acct = CodeOf(cboAcct), Buse = CodeOf(cboBuse), Bank = CodeOf(cboBank);

        try
        {
            Cursor = Cursors.WaitCursor;
            // The grid is cleared before the query, so an exception leaves it empty instead of
            // showing stale rows.
            dgv.SuspendLayout(); dgv.Rows.Clear();
            // Grand totals collect only transaction rows (ord 1).
            decimal gIbgum = 0, gChulgum = 0;

            using var cn = DbHelper.GetMainConnection();
            // The same filter text is appended to both halves of the UNION, so the opening
            // balances and the transactions are restricted alike.
            string filter = "";
            if (Acct.Length > 0) filter += " AND code_200=@acct";
            if (Buse.Length > 0) filter += " AND manager_200=@buse";
            if (Bank.Length > 0) filter += " AND bankno_200=@bank";

            // 계좌별 기초잔액(조회월 초부터 시작일 전일까지) + 일자별 거래
            string sql =
                "SELECT bankno_200 AS bankno, '기초' AS ymd, '' AS bucd, '' AS name1, '' AS name2, " +
                "       SUM(ibgum_200 - chulgum_200) AS ibgum, CAST(0 AS numeric(18,3)) AS chulgum, 0 AS ord " +
                "  FROM WJ200 WHERE saup_200=@S AND ymd_200>=@GI AND ymd_200<@ST" + filter +
                " GROUP BY bankno_200 " +
                "UNION ALL " +
                "SELECT bankno_200 AS bankno, " +
                "       SUBSTRING(ymd_200,1,4)+'-'+SUBSTRING(ymd_200,5,2)+'-'+SUBSTRING(ymd_200,7,2) AS ymd, " +
                "       manager_200 AS bucd, dbo.fnGetSearch(@S,'D',manager_200) AS name1, dbo.fnGetSearch(@S,'G',code_200) AS name2, " +
                "       ibgum_200 AS ibgum, chulgum_200 AS chulgum, 1 AS ord " +
                "  FROM WJ200 WHERE saup_200=@S AND ymd_200>=@ST AND ymd_200<=@ED" + filter +
                " ORDER BY bankno, ord, ymd";

            // AsList materializes the result so rows.Count can decide whether a total row is
            // needed.
            var rows = cn.Query<LedgerRow>(sql, new { S = AppGlobals.SaupCd, GI = Igi, ST = StYmd_, ED = EdYmd_, acct = Acct, buse = Buse, bank = Bank }).AsList();

            // The running balance resets whenever bankno changes; the ORDER BY bankno, ord, ymd
            // puts each bank's opening row first and then its transactions by date. Example:
            // opening 1,000, then in 500, then out 200 shows 1,000, 1,500, 1,300.
            string? oldBank = null;
            decimal ibgum = 0;
            foreach (var r in rows)
            {
                string bank = SS(r.bankno);
                // oldBank starts null, so the first row never resets the balance.
                if (oldBank != null && oldBank != bank) ibgum = 0;
                decimal i = r.ibgum ?? 0, o = r.chulgum ?? 0;
                ibgum += i - o;
                // Values must follow the nine grid columns in order; an opening row shows its net
                // sum in the 수입 column and 0 in 지출.
                dgv.Rows.Add(SS(r.ymd), SS(r.bucd), SS(r.name1), SS(r.name2),
                    FmtN(i), FmtN(o), FmtN(ibgum), bank, "");
                // Opening rows are excluded, so the total row's balance is the net movement within
                // the period rather than the sum of closing balances.
                if (r.ord == 1) { gIbgum += i; gChulgum += o; }
                oldBank = bank;
            }

            if (rows.Count > 0)
            {
                // Total row: in, out and in minus out of all transactions, drawn with a tinted
                // background and bold font.
                int ri = dgv.Rows.Add("", "", "", "합계", FmtN(gIbgum), FmtN(gChulgum), FmtN(gIbgum - gChulgum), "", "");
                var ts = dgv.Rows[ri].DefaultCellStyle; ts.BackColor = Color.FromArgb(220, 226, 240); ts.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            }
            // Subtracts one for the total row, and Math.Max keeps an empty result at 0; the count
            // still includes opening-balance rows.
            lblStatus.Text = $"  조회 완료 — {Math.Max(0, dgv.Rows.Count - 1):#,##0}건  /  {StYmd_}~{EdYmd_}";
            if (dgv.Rows.Count == 0) MessageBox.Show("조회 데이터가 없습니다.", Text);
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN2013.ProSearch", ex); MessageBox.Show("조회 오류: " + ex.Message, Text); }
        finally { dgv.ResumeLayout(); Cursor = Cursors.Default; }
    }

    /// <summary>
    /// Each part is trimmed and zero-padded, e.g. month "3" becomes "03"; over-long parts are not
    /// cut, so IsYmd8 rejects them.
    /// </summary>
    private string StYmd() => txtSTYY.Text.Trim().PadLeft(4, '0') + txtSTMM.Text.Trim().PadLeft(2, '0') + txtSTDD.Text.Trim().PadLeft(2, '0');
    private string EdYmd() => txtEDYY.Text.Trim().PadLeft(4, '0') + txtEDMM.Text.Trim().PadLeft(2, '0') + txtEDDD.Text.Trim().PadLeft(2, '0');

    /// <summary>콤보 선택값에서 앞 코드만 추출(프론트 TXT Split).</summary>
    private static string CodeOf(ComboBox cbo)
    {
        // Returns the text before the first space, e.g. "101 현금" gives "101"; a blank selection
        // gives "".
        string t = (cbo.Text ?? "").Trim();
        if (t.Length == 0) return "";
        int i = t.IndexOf(' ');
        return (i > 0 ? t.Substring(0, i) : t).Trim();
    }

    private static string SS(string? s) => (s ?? "").Trim();
    /// <summary>
    /// Exact eight-digit parse with invariant culture; anything else, including separators, fails.
    /// </summary>
    private static bool IsYmd8(string s) => DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);

    /// <summary>프론트 FmtN — 0/공란은 빈칸.</summary>
    private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    // ════════════════════════════════════════════════
    // 레지스트리
    // ════════════════════════════════════════════════
    private void SaveSettings()
    {
        // Creates the key if missing and writes the current bounds; any registry error is ignored
        // so closing or resizing never fails.
        try { using var k = Registry.CurrentUser.CreateSubKey(REG_ROOT); if (k == null) { return; } k.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord); k.SetValue("FORM_TOP", Top, RegistryValueKind.DWord); k.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord); k.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord); } catch { }
    }
    /// <summary>
    /// Does nothing when the key is absent, keeping the size set in InitializeComponent_Impl.
    /// </summary>
    private void RestoreSettings()
    {
        try
        {
            using RegistryKey? k = Registry.CurrentUser.OpenSubKey(REG_ROOT); if (k == null) return;
            // Missing values fall back to 40, 40, 1080 and 640, and width and height are raised to
            // MinimumSize, so stored values below 1000x540 are clamped.
            SetBounds(Conversions.ToInteger(k.GetValue("FORM_LEFT", 40)), Conversions.ToInteger(k.GetValue("FORM_TOP", 40)),
                Math.Max(Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1080)), MinimumSize.Width), Math.Max(Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 640)), MinimumSize.Height));
        }
        catch { }
    }

    // ════════════════════════════════════════════════
    // UI 구성
    // ════════════════════════════════════════════════
    private void InitializeComponent_Impl()
    {
        // Assignments go through the properties, whose setters attach the Click and KeyDown
        // handlers.
        tsMain = new ToolStrip(); btnSearch = new ToolStripButton(); btnPrint = new ToolStripButton(); btnExcel = new ToolStripButton(); btnSettings = new ToolStripButton(); btnClose = new ToolStripButton();
        pnlSearch = new Panel(); txtSTYY = new TextBox(); txtSTMM = new TextBox(); txtSTDD = new TextBox(); txtEDYY = new TextBox(); txtEDMM = new TextBox(); txtEDDD = new TextBox();
        cboAcct = new ComboBox(); cboBuse = new ComboBox(); cboBank = new ComboBox(); dgv = new DataGridView(); stBar = new StatusStrip(); lblStatus = new ToolStripStatusLabel();
        SuspendLayout();
        Text = "계좌원장"; Tag = "FRMDN2013"; BackColor = Color.FromArgb(240, 242, 248); AutoScaleMode = AutoScaleMode.None;
        // MinimumSize is also the lower bound applied by RestoreSettings.
        MinimumSize = new Size(1000, 540); KeyPreview = true; Size = new Size(1080, 640);

        // DarkRenderer paints the strip in one flat color instead of the default gradient.
        tsMain.BackColor = Color.FromArgb(51, 68, 100); tsMain.GripStyle = ToolStripGripStyle.Hidden; tsMain.ImageScalingSize = new Size(20, 20); tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnSettings, "설정", Ic("I"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange([btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnSettings, btnClose]);

        pnlSearch.Dock = DockStyle.Top; pnlSearch.Height = 48; pnlSearch.BackColor = Color.FromArgb(228, 232, 242);
        // Header labels sit at y 1 and their inputs at y 23, with matching x and width.
        AddHdr(pnlSearch, "거래기간", 2, 1, 328);
        StyleNum(txtSTYY, 2, 23, 48); StyleNum(txtSTMM, 50, 23, 34); StyleNum(txtSTDD, 84, 23, 34);
        pnlSearch.Controls.Add(new Label { Text = "~", Location = new Point(160, 23), Size = new Size(12, 24), TextAlign = ContentAlignment.MiddleCenter, Font = _tbFont });
        StyleNum(txtEDYY, 178, 23, 48); StyleNum(txtEDMM, 226, 23, 34); StyleNum(txtEDDD, 260, 23, 34);
        AddHdr(pnlSearch, "계정", 330, 1, 180); StyleCbo(cboAcct, 330, 23, 180);
        AddHdr(pnlSearch, "영업부서", 510, 1, 150); StyleCbo(cboBuse, 510, 23, 150);
        AddHdr(pnlSearch, "계좌", 660, 1, 180); StyleCbo(cboBank, 660, 23, 180);
        pnlSearch.Controls.AddRange([txtSTYY, txtSTMM, txtSTDD, txtEDYY, txtEDMM, txtEDDD, cboAcct, cboBuse, cboBank]);

        // Row height 24 is passed to the row template.
        ConfigGrid(dgv, 24);
        dgv.Dock = DockStyle.Fill;
        // The nine columns are in the order ProSearch passes values to dgv.Rows.Add; changing one
        // requires changing the other.
        dgv.Columns.Add(NewCol("일자", 90, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("관리코드", 70, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("관리명", 140, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("계정명", 150, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("수입", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("지출", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현잔고", 120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("계좌번호", 150, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("참고사항", 140, ContentAlignment.MiddleLeft));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // Sorting is disabled so the running balances stay in row order and the total row stays
        // last.
        foreach (DataGridViewColumn c in dgv.Columns) { c.SortMode = DataGridViewColumnSortMode.NotSortable; c.ReadOnly = true; }

        stBar.BackColor = Color.FromArgb(51, 68, 100); stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White; lblStatus.Font = new Font("굴림", 10, FontStyle.Bold); lblStatus.AutoSize = true; lblStatus.Spring = true; lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // The grid is added first so its Fill docking takes only the space left after the search
        // panel, the tool strip and the status bar.
        Controls.Add(dgv); Controls.Add(pnlSearch); Controls.Add(tsMain); Controls.Add(stBar);
        ResumeLayout(false); PerformLayout();
    }

    /// <summary>
    /// Builds a header-styled label whose width is the measured text width plus 14 pixels and whose
    /// height is 20.
    /// </summary>
    private void AddLbl(Control parent, string text, int x, int y)
    {
        var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
        l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20); parent.Controls.Add(l);
    }

    /// <summary>
    /// Same style as AddLbl, but with a caller-given width and a height of 22, so it spans the
    /// inputs below it.
    /// </summary>
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        var l = new Label { Text = text, Font = _lblFont, AutoSize = false, ForeColor = Color.FromArgb(50, 60, 80), TextAlign = ContentAlignment.MiddleCenter, BackColor = Color.FromArgb(214, 219, 227), BorderStyle = BorderStyle.FixedSingle };
        l.SetBounds(x, y, w, 22); parent.Controls.Add(l);
    }

    /// <summary>
    /// Sets position, size and style for a date-part text box with a fixed height of 24.
    /// </summary>
    private static void StyleNum(TextBox tb, int x, int y, int w)
    {
        tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Left;
    }
    /// <summary>
    /// DropDownList limits the text to listed items, which is the "code name" format CodeOf
    /// expects.
    /// </summary>
    private static void StyleCbo(ComboBox cbo, int x, int y, int w)
    {
        cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont; cbo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    /// <summary>
    /// The grid is read-only with no user-added or deleted rows and single full-row selection;
    /// headers use the shared bold grid font on the dark bar color.
    /// </summary>
    private void ConfigGrid(DataGridView g, int rowH)
    {
        g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None; g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false; g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false; g.ReadOnly = true;
        g.Font = new Font("굴림", 10, FontStyle.Bold); g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None; g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28; g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle; hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White; hs.Font = AppFontManager.GridRowFont(FontStyle.Bold); hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    /// <summary>
    /// Maps a ContentAlignment to the grid alignment; anything other than MiddleCenter or
    /// MiddleRight falls back to MiddleLeft.
    /// </summary>
    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        var a = DataGridViewContentAlignment.MiddleLeft;
        if (align == ContentAlignment.MiddleCenter) a = DataGridViewContentAlignment.MiddleCenter;
        else if (align == ContentAlignment.MiddleRight) a = DataGridViewContentAlignment.MiddleRight;
        return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black } };
    }

    /// <summary>
    /// A fixed 96x32 button with the icon on the left and the text on the right, in white on the
    /// given background.
    /// </summary>
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        b.Text = txt; b.AutoSize = false; b.Size = new Size(96, 32); b.Image = icon;
        b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
        b.BackColor = bg; b.ForeColor = Color.White; b.Font = new Font("굴림", 10, FontStyle.Bold); b.Padding = new Padding(4, 0, 6, 0);
    }

    /// <summary>
    /// Draws the letter in white, centered on a transparent 20x20 bitmap; the caller owns the
    /// returned image.
    /// </summary>
    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = SmoothingMode.AntiAlias;
        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10, FontStyle.Bold);
        using var fmt = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), fmt);
        return bmp;
    }

    /// <summary>
    /// Disposes the container if one was created, and always calls the base Dispose even if that
    /// throws.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null) { components.Dispose(); }
        }
        finally { base.Dispose(disposing); }
    }

    /// <summary>
    /// Kept empty; the real construction happens in InitializeComponent_Impl.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    // ────── 컨트롤 선언 ──────
    private ToolStrip _tsMain = null!;
    /// <summary>
    /// Backing fields are declared non-null with null! and are filled by InitializeComponent_Impl
    /// before any handler can run.
    /// </summary>
    private ToolStripButton _btnSearch = null!, _btnPrint = null!, _btnExcel = null!, _btnSettings = null!, _btnClose = null!;
    private Panel pnlSearch = null!;
    private TextBox _txtSTYY = null!, _txtSTMM = null!, _txtSTDD = null!, _txtEDYY = null!, _txtEDMM = null!, _txtEDDD = null!;
    private ComboBox _cboAcct = null!, _cboBuse = null!, _cboBank = null!;
    private DataGridView _dgv = null!;
    private StatusStrip stBar = null!;
    private ToolStripStatusLabel lblStatus = null!;

    private ToolStrip tsMain
    {
        // Synchronized accessors lock on the form instance for each get and set.
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _tsMain; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            _tsMain = value;
        }
    }

    private ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnSearch; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            // Detaches the handler from the old button before attaching it to the new one, so
            // reassigning never doubles the Click handling.
            if (_btnSearch != null) { _btnSearch.Click -= new EventHandler(btnSearch_Click); }
            _btnSearch = value;
            if (_btnSearch != null) { _btnSearch.Click += new EventHandler(btnSearch_Click); }
        }
    }

    private ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnPrint; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null) { _btnPrint.Click -= new EventHandler(btnPrint_Click); }
            _btnPrint = value;
            if (_btnPrint != null) { _btnPrint.Click += new EventHandler(btnPrint_Click); }
        }
    }

    private ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnExcel; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null) { _btnExcel.Click -= new EventHandler(btnExcel_Click); }
            _btnExcel = value;
            if (_btnExcel != null) { _btnExcel.Click += new EventHandler(btnExcel_Click); }
        }
    }

    private ToolStripButton btnSettings
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnSettings; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSettings != null) { _btnSettings.Click -= new EventHandler(btnSettings_Click); }
            _btnSettings = value;
            if (_btnSettings != null) { _btnSettings.Click += new EventHandler(btnSettings_Click); }
        }
    }

    private ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _btnClose; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null) { _btnClose.Click -= new EventHandler(btnClose_Click); }
            _btnClose = value;
            if (_btnClose != null) { _btnClose.Click += new EventHandler(btnClose_Click); }
        }
    }

    private TextBox txtSTYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtSTYY; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            // All six date boxes share date_KeyDown, which finds the sender's position in the date
            // sequence.
            if (_txtSTYY != null) { _txtSTYY.KeyDown -= new KeyEventHandler(date_KeyDown); }
            _txtSTYY = value;
            if (_txtSTYY != null) { _txtSTYY.KeyDown += new KeyEventHandler(date_KeyDown); }
        }
    }

    private TextBox txtSTMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtSTMM; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtSTMM != null) { _txtSTMM.KeyDown -= new KeyEventHandler(date_KeyDown); }
            _txtSTMM = value;
            if (_txtSTMM != null) { _txtSTMM.KeyDown += new KeyEventHandler(date_KeyDown); }
        }
    }

    private TextBox txtSTDD
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtSTDD; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtSTDD != null) { _txtSTDD.KeyDown -= new KeyEventHandler(date_KeyDown); }
            _txtSTDD = value;
            if (_txtSTDD != null) { _txtSTDD.KeyDown += new KeyEventHandler(date_KeyDown); }
        }
    }

    private TextBox txtEDYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtEDYY; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEDYY != null) { _txtEDYY.KeyDown -= new KeyEventHandler(date_KeyDown); }
            _txtEDYY = value;
            if (_txtEDYY != null) { _txtEDYY.KeyDown += new KeyEventHandler(date_KeyDown); }
        }
    }

    private TextBox txtEDMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtEDMM; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEDMM != null) { _txtEDMM.KeyDown -= new KeyEventHandler(date_KeyDown); }
            _txtEDMM = value;
            if (_txtEDMM != null) { _txtEDMM.KeyDown += new KeyEventHandler(date_KeyDown); }
        }
    }

    private TextBox txtEDDD
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _txtEDDD; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEDDD != null) { _txtEDDD.KeyDown -= new KeyEventHandler(date_KeyDown); }
            _txtEDDD = value;
            if (_txtEDDD != null) { _txtEDDD.KeyDown += new KeyEventHandler(date_KeyDown); }
        }
    }

    private ComboBox cboAcct
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _cboAcct; }
        // The combos and the grid have no handlers, so their setters only store the value.
        [MethodImpl(MethodImplOptions.Synchronized)] set { _cboAcct = value; }
    }

    private ComboBox cboBuse
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _cboBuse; }
        [MethodImpl(MethodImplOptions.Synchronized)] set { _cboBuse = value; }
    }

    private ComboBox cboBank
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _cboBank; }
        [MethodImpl(MethodImplOptions.Synchronized)] set { _cboBank = value; }
    }

    private DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)] get { return _dgv; }
        [MethodImpl(MethodImplOptions.Synchronized)] set { _dgv = value; }
    }

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        /// <summary>
        /// Supplies DarkColors to the professional renderer.
        /// </summary>
        public DarkRenderer() : base(new DarkColors())
        {
        }
    }

    private class DarkColors : ProfessionalColorTable
    {
        /// <summary>
        /// Gradient begin, middle, end and border all use the same color, giving a flat dark bar
        /// that matches the status strip.
        /// </summary>
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
