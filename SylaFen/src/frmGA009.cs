using System.ComponentModel;
using System.Data;
using Microsoft.Data.SqlClient;
using Dapper;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>
/// 수금원장 조회 (VB frmGA009).
/// </summary>
public class frmGA009 : Form
{
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmGA009";
    private bool _formShown;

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
    private TextBox txtStCustNm;
    private TextBox txtStCustCd;
    private Button btnStCust;
    private TextBox txtEdCustNm;
    private TextBox txtEdCustCd;
    private Button btnEdCust;
    private DataGridView dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    /// <summary>본사주문 — Bonsa/BonsaFirst DB 및 BonsaDb.Saup 으로 조회.</summary>
    protected virtual bool UseBonsa => false;

    /// <summary>조회·집계 커넥션. 본사는 <see cref="BonsaDb"/>(별도 연결 문자열) 사용.</summary>
    protected SqlConnection OpenDb() =>
        UseBonsa ? BonsaDb.Open() : DbHelper.GetMainConnection();

    /// <summary>서비스 계층용 커넥션 제공자(로컬 WinForms DB 또는 본사 Bonsa DB).</summary>
    protected IDbConnectionProvider DbProvider =>
        UseBonsa ? BonsaDbConnectionProvider.Instance : WinFormsDbConnectionProvider.Instance;

    /// <summary>조회·집계 시 쿼리에 사용할 사업자코드. 본사는 <see cref="BonsaDb.Saup"/>.</summary>
    protected string DbSaup =>
        UseBonsa ? BonsaDb.Saup : AppGlobals.SaupCd;

    /// <summary>고정 거래처 코드(본사: <see cref="BonsaDb.CustCd"/>).</summary>
    private string FixCd => UseBonsa ? BonsaDb.CustCd : (AppGlobals.LogCustCd ?? "").Trim();

    /// <summary>고정 거래처 상호. 본사는 <see cref="BonsaDb.CustNm"/> 로.</summary>
    private string FixNm => UseBonsa ? BonsaDb.CustNm : (AppGlobals.LogCustNm ?? "").Trim();

    /// <summary>거래처 고정: 로그인 사원 거래처를 조회 거래처로 고정하고 조회 입력란을 잠금.</summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    internal bool FixLogCust { get; set; } = false;

    public frmGA009()
    {
        InitializeComponent();
        InitializeComponent_Impl();

        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    // ================================================================
    // 폼 이벤트
    // ================================================================
    private void Form_Load(object sender, EventArgs e)
    {
        // Settings are restored before the defaults and the fixed customer are applied. Once the
        // fixed customer is filled in, the lock keeps the user from editing it.
        RestoreSettings();
        InitDefaults();
        if (FixLogCust)
        {
            FillLogCust();
            FixCustInputs.Lock(txtStCustNm, txtStCustCd, btnStCust);
            FixCustInputs.Lock(txtEdCustNm, txtEdCustCd, btnEdCust);
        }
    }

    /// <summary>고정 거래처를 조회 거래처 시작·종료 양쪽에 채움.</summary>
    private void FillLogCust()
    {
        string cd = FixCd;
        string nm = FixNm;
        txtStCustNm.Text = nm;
        txtStCustCd.Text = cd;
        txtEdCustNm.Text = nm;
        txtEdCustCd.Text = cd;
    }

    private void Form_Shown(object sender, EventArgs e)
    {
        _formShown = true;
        txtStYY.Focus();
    }

    private void Form_FormClosed(object sender, FormClosedEventArgs e)
    {
        // The settings are saved on close as well, because a plain move does not raise Resize.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        if (MdiParent is frmMain main)
            main.RemoveMenuTab("FRMGA009");
    }

    private void Form_Resize(object sender, EventArgs e)
    {
        // Size is saved only after the form has been shown, so the resizes made during
        // construction and load do not overwrite the stored bounds. Minimised sizes are never
        // stored.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            // KeyPreview is on, so these shortcuts work whichever control has focus. Returning
            // true stops the key from reaching that control.
            case Keys.F6: ProSearch(); return true;
            case Keys.F9: DoPrint(); return true;
            case Keys.F10: DoExcel(); return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ================================================================
    // 초기값 — 당일
    // ================================================================
    private void InitDefaults()
    {
        DateTime now = DateTime.Now;
        txtStYY.Text = now.ToString("yyyy");
        txtStMM.Text = now.ToString("MM");
        txtStDD.Text = now.ToString("dd");
        txtEdYY.Text = now.ToString("yyyy");
        txtEdMM.Text = now.ToString("MM");
        txtEdDD.Text = now.ToString("dd");
    }

    // ================================================================
    // 매출처 조회 — 상호 KeyDown (Enter/F1)
    // ================================================================
    private void txtStCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter:
                e.SuppressKeyPress = true;
                DoStCustSearch();
                break;
            case Keys.F1:
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoStCustSearch();
                break;
        }
    }

    private void txtStCustNm_TextChanged(object sender, EventArgs e)
    {
        // Changing the start name clears the start code. Clearing the start name also clears the
        // end code, because picking a start customer fills both ends at once.
        txtStCustCd.Text = "";
        if (txtStCustNm.Text.Trim().Length == 0)
            txtEdCustCd.Text = "";
    }

    private void btnStCust_Click(object sender, EventArgs e) => DoStCustSearch();

    /// <summary>시작 거래처 검색. 선택 시 종료 거래처(코드·상호)에도 동일하게 반영.</summary>
    private void DoStCustSearch()
    {
        // When the customer is fixed, the lookup is skipped so the locked fields cannot be
        // overwritten.
        if (FixLogCust) return;   // 거래처 고정: 거래처 조회 비활성
        string kw = (txtStCustNm.Text ?? "").Trim();
        // An empty keyword does not open the lookup and leaves the focus on the name box.
        if (kw.Length == 0) { txtStCustNm.Focus(); return; }
        try
        {
            var r = CustSearchHelper.Search(kw, "매출처", "", this);
            // A null result means the lookup was cancelled, and the current fields stay as they
            // are.
            if (r == null) return;
            txtStCustNm.Text = r.Sangho;
            txtStCustCd.Text = r.CustCd;
            // 종료 거래처도 동일 거래처로 채움 (요구사항)
            txtEdCustNm.Text = r.Sangho;
            txtEdCustCd.Text = r.CustCd;
        }
        catch (Exception ex) { ErrorLogger.Log("frmGA009.DoStCustSearch", ex); }
    }

    private void txtEdCustNm_KeyDown(object sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            case Keys.Enter:
                e.SuppressKeyPress = true;
                DoEdCustSearch();
                break;
            case Keys.F1:
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoEdCustSearch();
                break;
        }
    }

    private void txtEdCustNm_TextChanged(object sender, EventArgs e)
    {
        txtEdCustCd.Text = "";
    }

    private void btnEdCust_Click(object sender, EventArgs e) => DoEdCustSearch();

    private void DoEdCustSearch()
    {
        if (FixLogCust) return;   // 거래처 고정: 거래처 조회 비활성
        string kw = (txtEdCustNm.Text ?? "").Trim();
        if (kw.Length == 0) { txtEdCustNm.Focus(); return; }
        try
        {
            var r = CustSearchHelper.Search(kw, "매출처", "", this);
            if (r == null) return;
            txtEdCustNm.Text = r.Sangho;
            txtEdCustCd.Text = r.CustCd;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmGA009.DoEdCustSearch", ex);
        }
    }

    // ====================== 조회 ======================
    private void ProSearch()
    {
        string stYm = StYmd(), edYm = EdYmd();
        if (!IsYmd8(stYm) || !IsYmd8(edYm))
        {
            MessageBox.Show("조회일자를 확인하세요.", Text);
            return;
        }

        // 거래처 고정: 시작/종료에 로그인 거래처 사용.
        if (FixLogCust)
        {
            // The fields are refilled before each search so the query always uses the fixed
            // customer, even if the text boxes were changed after load. An empty code means no
            // fixed customer is set, so the search is stopped.
            FillLogCust();
            if (txtStCustCd.Text.Length == 0)
            {
                MessageBox.Show(UseBonsa ? BonsaDb.Error : "로그인 사원에 본사주문 거래처가 없습니다. 사원정보를 확인하세요.",
                    Text);
                return;
            }
        }

        // 상호를 비우고 조회 시 전체 조회
        if (txtStCustNm.Text.Trim().Length == 0)
        {
            txtStCustCd.Text = "";
            txtEdCustCd.Text = "";
        }
        string stCd = (txtStCustCd.Text ?? "").Trim();
        string edCd = (txtEdCustCd.Text ?? "").Trim();

        string saup = DbSaup;
        string empCd = (AppGlobals.EmpCd ?? "").Trim();
        // These two employee codes, and an empty code, query with an empty Sacd, which lists every
        // employee's receipts. Any other code limits the query to that employee.
        bool sacd = empCd.Length > 0 && empCd != "QUATAFEN" && empCd != "1000";

        try
        {
            Cursor = Cursors.WaitCursor;
            dgv.SuspendLayout();
            dgv.Rows.Clear();

            var q = new LedgerQuery
            {
                Saup = saup, StartYmd = stYm, EndYmd = edYm,
                CustCd = stCd, CustCdEnd = edCd,
                Sacd = sacd ? empCd : ""   // 본사재정팀(QUATAFEN/1000)은 전체 조회
            };
            // The API path is used whenever the client is logged in and bypasses DbProvider, so
            // UseBonsa only affects the local repository path. The async call is blocked on with
            // GetResult, so the UI thread waits until the ledger arrives.
            var data = QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetGaReceiptLedgerAsync(q).GetAwaiter().GetResult()
                : new SalesService(new SalesRepository(DbProvider)).GetGaReceiptLedger(q);
            // ===== 집계 초기화 =====
            int rowCount = 0;
            decimal cash = 0, card = 0, bank = 0, halin = 0, bill = 0, sumSum = 0;
            decimal totCash = 0, totCard = 0, totBank = 0, totHalin = 0, totBill = 0, totSum = 0;
            string prevDay = null; // 일자 바뀔 때 소계 출력
            // Rows must arrive sorted by day. Subtotals are emitted only when the day changes, so
            // an unsorted result would split one day into several subtotal rows.
            foreach (var r in data)
            {
                string cur_ymd = SS(r.ymd);

                // 일자 경계 — 직전 일자 소계 출력
                if (prevDay != null && prevDay != cur_ymd)
                {
                    AddSumRow((FmtYmdDot(prevDay)) + " 소계",
                        cash, card, bank, halin, bill, sumSum, isTotal: false);
                    cash = 0; card = 0; bank = 0; halin = 0; bill = 0; sumSum = 0;
                }

                decimal cashAmt  = r.cash ?? 0M;
                decimal cardAmt  = r.card ?? 0M;
                decimal bankAmt  = r.bank ?? 0M;
                decimal halinAmt = r.halin ?? 0M;
                decimal billAmt  = r.bill ?? 0M;
                // Both the row total and the daily and grand totals add up all five receipt kinds,
                // so 1,000 in cash plus 200 in discount gives 1,200. The balance columns are not
                // part of the sum.
                decimal sum = cashAmt + cardAmt + bankAmt + halinAmt + billAmt;

                decimal junjan = r.junjan ?? 0M;
                decimal hunjan = r.hunjan ?? 0M;

                // The day is shown only on the first row of each day, and later rows of the same
                // day leave it blank.
                string ymd_disp = (prevDay == null || prevDay != cur_ymd)
                    ? FmtYmdMmDd(cur_ymd) : "";

                dgv.Rows.Add(
                    ymd_disp,                   // 전표일자
                    SS(r.custcd),               // 거래처코드
                    SS(r.sangho),               // 거래처명
                    FmtN(cashAmt),              // 현금
                    FmtN(cardAmt),              // 카드
                    FmtN(bankAmt),              // 은행
                    FmtN(halinAmt),             // 할인
                    FmtN(billAmt),              // 받어(어음)
                    FmtN(sum),                  // 합계
                    SS(r.memo),                 // 참고사항(비고)
                    FmtN(junjan),               // 수금전잔
                    FmtN(hunjan));              // 수금후잔

                // 일별 누계
                cash += cashAmt; card += cardAmt; bank += bankAmt;
                halin += halinAmt; bill += billAmt; sumSum += sum;
                // 총 누계
                totCash += cashAmt; totCard += cardAmt; totBank += bankAmt;
                totHalin += halinAmt; totBill += billAmt; totSum += sum;

                prevDay = cur_ymd;
                rowCount++;
            }

            // 마지막 일자 소계
            if (rowCount > 0)
            {
                AddSumRow((FmtYmdDot(prevDay)) + " 소계",
                    cash, card, bank, halin, bill, sumSum, isTotal: false);
                AddSumRow("합계",
                    totCash, totCard, totBank, totHalin, totBill, totSum, isTotal: true);
            }

            lblStatus.Text = $"  조회 완료 — {rowCount:#,##0}건  /  {stYm}~{edYm}";
            if (rowCount == 0)
                MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmGA009.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>소계/합계 행 추가. 상호 컬럼에 소계/합계 라벨을 표시.</summary>
    private void AddSumRow(string label, decimal cash, decimal card, decimal bank,
                           decimal halin, decimal bill, decimal sum, bool isTotal)
    {
        // The label goes in the name column because the date and code columns are left blank for
        // summary rows.
        int idx = dgv.Rows.Add(
            "",                // 일자 (라벨은 상호에)
            "",                // 코드
            label,             // 상호 = "YYYY/MM/DD 소계" 또는 "합계"
            FmtN(cash),        // 현금
            FmtN(card),        // 카드
            FmtN(bank),        // 은행
            FmtN(halin),       // 할인
            FmtN(bill),        // 받어
            FmtN(sum),         // 합계
            "",                // 참고사항
            "",                // 수금전잔
            "");               // 수금후잔

        DataGridViewCellStyle st = dgv.Rows[idx].DefaultCellStyle;
        st.BackColor = isTotal
            ? Color.FromArgb(255, 245, 220)   // 합계 — 연한 주황 강조
            : Color.FromArgb(232, 240, 252);  // 소계 — 옅은 파랑
        // Summary rows override the alternating row colour through their own DefaultCellStyle.
        st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        st.ForeColor = Color.Black;
    }

    // ====================== 기타 버튼 ======================
    private void btnSearch_Click(object sender, EventArgs e) => ProSearch();
    private void btnPrint_Click(object sender, EventArgs e) => DoPrint();
    private void btnExcel_Click(object sender, EventArgs e) => DoExcel();
    private void btnPrintSetup_Click(object sender, EventArgs e) =>
        AppGlobals.ShowPrinterSetupDialog(this);
    private void btnClose_Click(object sender, EventArgs e) => Close();

    // ---- 인쇄 ----
    private void DoPrint()
    {
        // The grid holds summary rows too, so any search that returned data leaves at least two
        // rows here.
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("인쇄할 자료가 없습니다.", Text);
            return;
        }
        GridReportHelper.PrintGrid(this, dgv, "수금원장", BuildCond());
    }

    private void DoExcel()
    {
        if (dgv.Rows.Count == 0)
        {
            MessageBox.Show("내보낼 자료가 없습니다.", Text);
            return;
        }
        GridReportHelper.ExcelExport(this, dgv,
            title: "수금원장 " + StYmd() + "~" + EdYmd(),
            condition: BuildCond());
    }

    private string BuildCond()
    {
        // Each condition is joined with three spaces and wrapped in brackets for the report
        // header.
        var sb = new System.Collections.Generic.List<string>();
        sb.Add($"수금기간 : {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ " +
               $"{txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}");

        string stNm = (txtStCustNm.Text ?? "").Trim();
        string edNm = (txtEdCustNm.Text ?? "").Trim();
        // The names are printed as typed, so a name left without a code after editing still shows
        // even though the query used the code.
        if (stNm.Length > 0 || edNm.Length > 0)
            sb.Add("매출처 : " + stNm + " ~ " + edNm);
        else
            sb.Add("매출처 : 전체");

        return "[ " + string.Join("   ", sb) + " ]";
    }

    // ====================== Enter 이동 ======================
    private void ymd_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;
        // This is the Enter-key focus order. Enter on the end code box starts the search instead
        // of moving on, and the last box never wraps around.
        TextBox[] chain = { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD,
                            txtStCustNm, txtEdCustNm, txtEdCustCd };
        for (int i = 0; i < chain.Length; i++)
        {
            if (sender != chain[i]) continue;
            if (sender == txtEdCustCd) { ProSearch(); return; }
            if (i + 1 < chain.Length) { chain[i + 1].Focus(); chain[i + 1].SelectAll(); }
            return;
        }
    }

    private void txt_Enter(object sender, EventArgs e)
    {
        if (sender is TextBox tb)
            BeginInvoke(new Action(() => tb.SelectAll()));
    }

    // ====================== 헬퍼 ======================
    private string StYmd() => (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
    private string EdYmd() => (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
    private static string SS(string? s) => (s ?? "").Trim();

    /// <summary>
    /// Uses InvariantCulture so that an eight-digit date parses the same way under any user
    /// culture.
    /// </summary>
    private static bool IsYmd8(string s) =>
        DateTime.TryParseExact(s, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None, out _);

    /// <summary>YYYYMMDD → MM-DD (그리드 일자 컬럼 표시).</summary>
    private static string FmtYmdMmDd(string ymd8)
    {
        string t = SS(ymd8);
        // Values shorter than 8 characters are returned trimmed but otherwise unchanged instead of
        // throwing on Substring.
        if (t.Length < 8) return t;
        return t.Substring(4, 2) + "-" + t.Substring(6, 2);
    }

    /// <summary>YYYYMMDD → YYYY/MM/DD (소계·합계 라벨용)</summary>
    private static string FmtYmdDot(string ymd8)
    {
        string t = SS(ymd8);
        if (t.Length < 8) return t;
        return t.Substring(0, 4) + "/" + t.Substring(4, 2) + "/" + t.Substring(6, 2);
    }

    /// <summary>
    /// Zero amounts are shown blank, so rows and subtotals show only the receipt kinds that were
    /// used. Up to two decimal places are kept, so 1234.5 shows as "1,234.5".
    /// </summary>
    private static string FmtN(decimal v) => v == 0M ? "" : v.ToString("#,##0.##");

    private void SaveSettings()
    {
        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key == null) return;
            key.SetValue("FORM_LEFT", Left, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, Microsoft.Win32.RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key == null) return;
            int w = Convert.ToInt32(key.GetValue("FORM_WIDTH", 1400));
            int h = Convert.ToInt32(key.GetValue("FORM_HEIGHT", 800));
            int l = Convert.ToInt32(key.GetValue("FORM_LEFT", 60));
            int t = Convert.ToInt32(key.GetValue("FORM_TOP", 60));
            // The stored size is clamped to MinimumSize, so bad registry values cannot shrink the
            // form below 1200x700. The defaults only apply to values that are missing when the key
            // exists.
            SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
        }
        catch { }
    }

    /// <summary>
    /// 폼 UI 를 코드로 구성 (VB Designer 대체).
    /// </summary>
    private void InitializeComponent_Impl()
    {
        this.tsMain = new System.Windows.Forms.ToolStrip();
        this.btnSearch = new System.Windows.Forms.ToolStripButton();
        this.btnPrint = new System.Windows.Forms.ToolStripButton();
        this.btnExcel = new System.Windows.Forms.ToolStripButton();
        this.btnPrintSetup = new System.Windows.Forms.ToolStripButton();
        this.btnClose = new System.Windows.Forms.ToolStripButton();
        this.pnlSearch = new System.Windows.Forms.Panel();
        this.txtStYY = new System.Windows.Forms.TextBox();
        this.txtStMM = new System.Windows.Forms.TextBox();
        this.txtStDD = new System.Windows.Forms.TextBox();
        this.txtEdYY = new System.Windows.Forms.TextBox();
        this.txtEdMM = new System.Windows.Forms.TextBox();
        this.txtEdDD = new System.Windows.Forms.TextBox();
        this.btnStPick = new System.Windows.Forms.Button();
        this.btnEdPick = new System.Windows.Forms.Button();
        this.txtStCustNm = new System.Windows.Forms.TextBox();
        this.txtStCustCd = new System.Windows.Forms.TextBox();
        this.btnStCust = new System.Windows.Forms.Button();
        this.txtEdCustNm = new System.Windows.Forms.TextBox();
        this.txtEdCustCd = new System.Windows.Forms.TextBox();
        this.btnEdCust = new System.Windows.Forms.Button();
        this.dgv = new System.Windows.Forms.DataGridView();
        this.stBar = new System.Windows.Forms.StatusStrip();
        this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();

        // ---- 이벤트 연결 ----
        btnSearch.Click += btnSearch_Click;
        btnPrint.Click += btnPrint_Click;
        btnExcel.Click += btnExcel_Click;
        btnPrintSetup.Click += btnPrintSetup_Click;
        btnClose.Click += btnClose_Click;
        foreach (TextBox tb in new[] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD })
        {
            tb.KeyDown += ymd_KeyDown;
            tb.Enter += txt_Enter;
        }
        txtStCustNm.KeyDown += txtStCustNm_KeyDown;
        txtStCustNm.TextChanged += txtStCustNm_TextChanged;
        txtStCustNm.Enter += txt_Enter;
        txtStCustCd.Enter += txt_Enter;
        btnStCust.Click += btnStCust_Click;
        txtEdCustNm.KeyDown += txtEdCustNm_KeyDown;
        txtEdCustNm.TextChanged += txtEdCustNm_TextChanged;
        txtEdCustNm.Enter += txt_Enter;
        txtEdCustCd.KeyDown += ymd_KeyDown;
        txtEdCustCd.Enter += txt_Enter;
        btnEdCust.Click += btnEdCust_Click;

        this.SuspendLayout();

        // Form
        this.Text = "수금원장";
        this.Tag = "FRMGA009";
        this.BackColor = Color.FromArgb(240, 242, 248);
        // AutoScaleMode is None, so the fixed pixel positions passed to the inline placement
        // helpers are not rescaled.
        this.AutoScaleMode = AutoScaleMode.None;
        this.MinimumSize = new Size(1200, 700);
        this.KeyPreview = true;
        this.Size = new Size(1420, 800);

        // ---- 툴바 ----
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.Renderer = new DarkRenderer();

        SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
        SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));

        tsMain.Items.AddRange(new ToolStripItem[] {
            btnSearch, new ToolStripSeparator(),
            btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose});

        // ---- 조건 (모던) ----
        // 한 줄 인라인 (캡션 없이 라벨 안에 값): 수금기간 + 매출처(시작) + 매출처(종료)
        pnlSearch.Dock = DockStyle.Top;
        pnlSearch.Height = 48;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;
        SaleReportHelper.PlaceDateRangeInline(pnlSearch, "수금기간", 0, 1, 23,
            txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
        SaleReportHelper.PlaceCustInline(pnlSearch, "매출처(시작)", 328, 1, 23,
            txtStCustNm, txtStCustCd, btnStCust, nmW: 200, cdW: 60);
        SaleReportHelper.PlaceCustInline(pnlSearch, "매출처(종료)", 588, 1, 23,
            txtEdCustNm, txtEdCustCd, btnEdCust, nmW: 200, cdW: 60);

        // ---- 그리드 ----
        ConfigGrid(dgv);
        dgv.Dock = DockStyle.Fill;

        // 컬럼 —  (1) 전표일자 (2) 거래처코드 (3) 거래처명 (4~8) 수금수단 (9) 합계 (10) 참고사항
        dgv.Columns.Add(NewCol("일자", 75, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("코드", 80, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("상호", 240, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("현금", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("카드", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("은행", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("할인", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("어음", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("수금계", 120, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("참고사항", 200, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("전잔", 110, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("현잔", 110, ContentAlignment.MiddleRight));
        // 수금전잔·수금후잔 컬럼은 화면에서 숨김.
        dgv.Columns[10].Visible = false;
        dgv.Columns[11].Visible = false;

        dgv.DefaultCellStyle.ForeColor = Color.Black;
        foreach (DataGridViewColumn c in dgv.Columns)
        {
            // Sorting is turned off because sorting would separate the subtotal rows from the days
            // they summarise.
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            c.ReadOnly = true;
        }

        // ---- 상태바 ----
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Docked controls are laid out in reverse order of addition. Adding the Fill grid first
        // lets the toolbar, panel and status bar claim their edges before it.
        this.Controls.Add(dgv);
        this.Controls.Add(pnlSearch);
        this.Controls.Add(tsMain);
        this.Controls.Add(stBar);

        DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
        DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);

        this.ResumeLayout(false);
        this.PerformLayout();
    }

    // ---- 그리드 기본 설정 ----
    private void ConfigGrid(DataGridView g)
    {
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.ReadOnly = true;
        g.Font = new Font("굴림", 10F, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = 24;

        var h = g.ColumnHeadersDefaultCellStyle;
        h.BackColor = Color.FromArgb(51, 68, 100);
        h.ForeColor = Color.White;
        h.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        h.Alignment = DataGridViewContentAlignment.MiddleCenter;

        g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        DataGridViewContentAlignment a = align switch
        {
            ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
            ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
            _ => DataGridViewContentAlignment.MiddleLeft
        };
        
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

    private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
    {
        btn.Text = txt;
        btn.AutoSize = false;
        btn.Size = new Size(110, 36);
        btn.Font = new Font("굴림", 10F, FontStyle.Bold);
        btn.ForeColor = Color.White;
        btn.BackColor = bg;
        btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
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

    private void InitializeComponent()
    {
    }
}
