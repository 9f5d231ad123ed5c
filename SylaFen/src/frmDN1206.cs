/*
 * Windows Forms sales voucher screen that loads one customer's voucher for a date and number from
 * WJ120, with header codes, grid lines, totals, previous and current balance and pending bills.
 * New lines go through product search, price lookup, the 반품 sign and an amount split, then a
 * single-row insert. Grid edits and row deletions rewrite the whole voucher by deleting its WJ120
 * rows and reinserting every grid row in one transaction. Payments, full saves and voucher
 * deletion check the same gates, commit, then run summary procedures whose failures are only
 * logged. The flags _suppressJun and _gridSyncing stop program-made changes from starting another
 * search or save.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using static Dapper.SqlMapper;
using static Microsoft.VisualBasic.Conversion;

namespace SylaFen;

[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmDN1206 : Form
{
    /// <summary>
    /// InitializeComponent is empty, so InitializeComponent_Impl builds every control, and
    /// assigning each control to its property there is what attaches the key, click and grid
    /// handlers. Form events are hooked only after the controls exist.
    /// </summary>
    public frmDN1206()
    {
        InitializeComponent();
        InitializeComponent_Impl();
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    /// <summary>창 위치/크기 저장 레지스트리 경로 — HKCU\SOFTWARE\QUATAFEN\SETTINGS\frmDN1206</summary>
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN1206";

    /// <summary>
    /// Shared by the header 구분 combo and the grid's 구분 combo column, so both offer the same five
    /// values; index 0, 매출, is what InitDefaults and ProNew select.
    /// </summary>
    private static readonly string[] GUBUN_ITEMS = { "매출", "반품", "선출", "미송", "샘플" };

    /// <summary>
    /// Static fonts are shared by every instance of the form and are used by the label and text box
    /// helper methods further down.
    /// </summary>
    private static readonly Font _lblFont = new("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont = new("굴림", 10f, FontStyle.Bold);
    private static readonly Font _miniFont = new("굴림", 8f, FontStyle.Regular);

    /// <summary>최초 표시 이후에만 창 위치/크기를 저장한다.</summary>
    private bool _formShown;

    /// <summary>전표번호 프로그램 갱신 중 cboJunNo_SelectedIndexChanged 재진입 억제.</summary>
    private bool _suppressJun;

    /// <summary>셀 편집 후 자동계산 중 재진입 방지.</summary>
    private bool _gridSyncing;

    // ---- 그리드 컬럼 인덱스 (15열, 행당 1줄) ----
    private const int C_JPCD = 0,
        C_JPNM = 1,
        C_UNIT = 2,
        C_DANWI = 3,
        C_GUBUN = 4,
        C_CNT = 5,
        C_BOXQ = 6,
        C_BOXGA = 7,
        C_EAQ = 8,
        C_EAGA = 9,
        C_AMT = 10,
        C_VAT = 11,
        C_HAP = 12,
        C_VATGB = 13,
        C_MEMO = 14;

    private System.ComponentModel.IContainer? components;

    // ==================== 화면 부위 컨트롤 ====================
    private Label lblCustMg = null!;

    // 코드/이름 → "코드 이름" 표시 문자열 매핑
    private readonly Dictionary<string, string> _centerMap = new();
    /// <summary>
    /// Each map, filled by FillCode, takes a stored code to the exact "code name" string added to
    /// its combo, which lets SelectByCode pick the combo item for a code read from the database.
    /// </summary>
    private readonly Dictionary<string, string> _buseMap = new();
    private readonly Dictionary<string, string> _saMap = new();
    private readonly Dictionary<string, string> _carMap = new();
    /// <summary>
    /// Tax type of the selected customer, taken from the customer search; when it is "면세" every
    /// product picked afterwards is forced to 면세. It is cleared whenever the customer name text
    /// changes.
    /// </summary>
    private string _custVat = "";

    // ====================================================================
    //  초기화 / 폼 이벤트
    // ====================================================================
    private void Form_Load(object? sender, EventArgs e)
    {
        // Order matters: bounds are restored first, LoadCombos fills the lists that InitDefaults
        // then selects by index (SelectedIndex 0 on an empty combo would throw), and LoadNotice
        // runs after LoadCombos has cleared cboMemo, so the default notice text is not wiped.
        RestoreSettings();
        LoadCombos();
        InitDefaults();
        LoadNotice();
        // Focus is posted to the message queue so it runs after Load returns, once the controls
        // can take focus.
        BeginInvoke(
            new Action(() =>
            {
                txtYY.Focus();
                txtYY.SelectAll();
            })
        );
    }

    private void LoadNotice()
    {
        try
        {
            // Reads codes 100 and 101 from group A of WJ010 for the current saup code, but only
            // the name for code 100 is used, as the default notice text. Any database failure is
            // logged and the notice stays as it was.
            using var cn = DbHelper.GetMainConnection();
            var map = new Dictionary<string, string>();
            foreach (
                var (code, nm) in cn.Query<(string, string)>(
                    "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='A' "
                        + "AND code_010 IN ('100','101')",
                    new { S = AppGlobals.SaupCd }
                )
            )
            {
                // Keeps the first name if a code comes back twice; a null code is stored under the
                // empty string.
                if (!map.ContainsKey(code ?? ""))
                    map.Add(code ?? "", (nm ?? "").Trim());
            }
            if (map.TryGetValue("100", out var gong))
                cboMemo.Text = gong;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1206.LoadNotice", ex);
        }
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        // Set first so that Resize events after the first display save the window bounds and so
        // that user selections in cboJunNo start triggering a search.
        _formShown = true;
        // Posted so the group header is attached again after this handler returns, now that the
        // form is displayed.
        BeginInvoke(new Action(ApplyGridGroupHeader));
        txtYY.Focus();
        txtYY.SelectAll();
    }

    private void ApplyGridGroupHeader()
    {
        try
        {
            // Two header groups span the box quantity and price columns and the single-unit
            // quantity and price columns; subs gives the lower header text under each grouped
            // column. Failures are only logged.
            List<(string, int[])> groups =
            [
                ("박스", [C_BOXQ, C_BOXGA]),
                ("낱개", [C_EAQ, C_EAGA])
            ];
            var subs = new Dictionary<int, string>
            {
                [C_BOXQ] = "수량",
                [C_BOXGA] = "단가",
                [C_EAQ] = "수량",
                [C_EAGA] = "단가",
            };
            GridGroupHeader.Attach(dgv, groups, subs);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1206.ApplyGridGroupHeader", ex);
        }
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Bounds are not saved while minimized, so a minimized window's position and size are
        // never stored.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();

        // Tells the MDI parent to drop this form's menu tab; the key matches the Tag set in
        // InitializeComponent_Impl.
        if (MdiParent is frmMain mf)
            mf.RemoveMenuTab("FRMDN1206");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Skips saves before the first Shown and while minimized, so startup layout and minimized
        // bounds never reach the registry.
        if (!_formShown || WindowState == FormWindowState.Minimized)
            return;
        SaveSettings();
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Function keys are handled here before the focused control sees them; returning true
        // consumes the key, so for example F8 saves even while a text box has focus. Other keys go
        // to the base handler.
        switch (keyData)
        {
            case Keys.F6:
                ProSearch();
                return true;
            case Keys.F7:
                ProNew();
                return true;
            case Keys.F8:
                DoSave();
                return true;
            case Keys.F9:
                DoPrint();
                return true;
            case Keys.F11:
                DoDelete();
                return true;
            case Keys.F12:
                AppGlobals.ShowPrinterSetupDialog(this);
                return true;
            // Escape closes the form from any control, which also fires FormClosed and its bounds
            // save.
            case Keys.Escape:
                Close();
                return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    // ====================================================================
    //  기본값 / 콤보
    // ====================================================================
    private void InitDefaults()
    {
        // Defaults the sale date to today as three separate boxes; CurAcYmd later joins them back
        // into yyyyMMdd.
        var n = DateTime.Now;
        txtYY.Text = n.ToString("yyyy");
        txtMM.Text = n.ToString("MM");
        txtDD.Text = n.ToString("dd");
        // These index settings need the items that LoadCombos added.
        cboGubun.SelectedIndex = 0;
        cboDanwi.SelectedIndex = 0;
        cboPrnChk.SelectedIndex = 0;
    }

    private void LoadCombos()
    {
        // Clears every lookup combo and its map so calling this again does not duplicate entries.
        cboCenterCd.Items.Clear();
        _centerMap.Clear();
        cboBuseCd.Items.Clear();
        _buseMap.Clear();
        cboSaCd.Items.Clear();
        _saMap.Clear();
        cboCarCd.Items.Clear();
        _carMap.Clear();
        // An empty first item in each lookup combo lets index 0 mean no code; SelectByCode selects
        // it for a blank code and CodeOf returns "" for it.
        cboCenterCd.Items.Add("");
        cboBuseCd.Items.Add("");
        cboSaCd.Items.Add("");
        cboCarCd.Items.Add("");

        cboMemo.Items.Clear();
        cboGubun.Items.Clear();
        cboGubun.Items.AddRange(GUBUN_ITEMS);
        cboDanwi.Items.Clear();
        cboDanwi.Items.AddRange(["EA"]);
        cboDanGb.Items.Clear();
        // The price grade letters match the master columns DangbCol builds; the empty entry means
        // no grade, which leaves the master-table price fallback at 0.
        cboDanGb.Items.AddRange(["", "A", "B", "C", "D", "E", "F", "G", "H"]);
        cboPrnChk.Items.Clear();
        cboPrnChk.Items.AddRange(["수량,금액,합계", "수량,합계", "수량"]);

        try
        {
            // One connection serves all four lookups and the notice list; if a query throws, the
            // combos not yet filled keep only their empty first item, and the index reset below
            // still runs.
            using var cn = DbHelper.GetMainConnection();
            // 출고센터(M)
            FillCode(
                cn,
                cboCenterCd,
                _centerMap,
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010"
            );
            // 영업부서(P)
            FillCode(
                cn,
                cboBuseCd,
                _buseMap,
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010"
            );
            // 배송부서(C) — 사업자 무관
            FillCode(
                cn,
                cboCarCd,
                _carMap,
                "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='C' ORDER BY code_010",
                noSaup: true
            );
            // 담당사원(WJ050) — 사업자 무관 전체
            FillCode(
                cn,
                cboSaCd,
                _saMap,
                "SELECT sacd_050, sanm_050 FROM WJ050 ORDER BY sanm_050 ASC",
                noSaup: true
            );

            // 공지사항 입력용 콤보
            foreach (
                var nm in cn.Query<string>(
                    "SELECT name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='A' ORDER BY code_010",
                    new { S = AppGlobals.SaupCd }
                )
            )
            {
                cboMemo.Items.Add(nm);
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1206.LoadCombos", ex);
        }

        // Runs outside the try so each lookup combo starts on its empty entry even after a failed
        // load.
        cboCenterCd.SelectedIndex = 0;
        cboBuseCd.SelectedIndex = 0;
        cboSaCd.SelectedIndex = 0;
        cboCarCd.SelectedIndex = 0;
    }

    private void FillCode(
        SqlConnection cn,
        ComboBox cbo,
        Dictionary<string, string> map,
        string sql,
        bool noSaup = false
    )
    {
        // noSaup: 사업자코드 파라미터가 없는 SQL 은 넘기지 않는다.
        object? prm = noSaup ? null : new { S = AppGlobals.SaupCd };
        // Each row is read as a code/name tuple by position, so every query passed in must select
        // the code column first and the name second.
        foreach (var (code, nm) in cn.Query<(string, string)>(sql, prm))
        {
            // With a null name the concatenation gives "code " and the trim leaves just the code.
            var disp = (code + " " + nm).Trim();
            cbo.Items.Add(disp);
            // The map keeps only the first display string per code; a repeated code still adds a
            // second combo item, but SelectByCode will only ever select the first.
            if (!map.ContainsKey(code))
                map.Add(code, disp);
        }
    }

    /// <summary>콤보의 저장 코드로 화면 표시문자열("코드 이름")을 선택한다.</summary>
    private static void SelectByCode(ComboBox cbo, Dictionary<string, string> map, string code)
    {
        // A null or blank code selects index 0, the empty entry LoadCombos put first, so callers
        // depend on LoadCombos having run.
        code = (code ?? "").Trim();
        if (code.Length == 0)
        {
            cbo.SelectedIndex = 0;
            return;
        }

        // Selection matches the exact string FillCode added, since the map value and the combo
        // item are the same text.
        if (map.TryGetValue(code, out var disp))
        {
            cbo.SelectedItem = disp;
            return;
        }
        cbo.Text = code; // 매핑 없으면 코드 그대로
    }

    /// <summary>선택된 콤보 값에서 코드만 추출한다("코드 이름" → 첫 토큰).</summary>
    private static string CodeOf(ComboBox cbo)
    {
        // Returns the text before the first space: "01 name" gives "01", text with no space is
        // returned whole, and a blank combo gives "". It reads Text rather than SelectedItem, so a
        // value typed into an editable combo is split the same way.
        var t = (cbo.Text ?? "").Trim();
        if (t.Length == 0)
            return "";
        var idx = t.IndexOf(' ');
        return idx > 0 ? t.Substring(0, idx) : t;
    }

    // ====================================================================
    //  거래처 검색
    // ====================================================================
    private void txtCustNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter and F1 both run the customer search; SuppressKeyPress keeps the key out of the
        // text box, and F1 is also marked handled.
        switch (e.KeyCode)
        {
            case Keys.Enter:
                e.SuppressKeyPress = true;
                DoCustSearch();
                break;
            case Keys.F1: // 거래처 목록 호출
                e.SuppressKeyPress = true;
                e.Handled = true;
                DoCustSearch();
                break;
        }
    }

    // 입력창이 바뀌면 저장된 거래처코드도 비운다(입력문자열과 코드 불일치 방지)
    private void txtCustNm_TextChanged(object? sender, EventArgs e)
    {
        // This fires for every text change, including the program setting the name after a search,
        // so DoCustSearch must assign the code and tax type after the name or they would be wiped
        // here.
        txtCustCd.Text = "";
        _custVat = "";
    }

    private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

    private void DoCustSearch()
    {
        // An empty keyword only moves focus back; nothing is searched.
        var kw = (txtCustNm.Text ?? "").Trim();
        if (kw.Length == 0)
        {
            txtCustNm.Focus();
            return;
        }
        try
        {
            // A null result means nothing was chosen, and the screen keeps its current customer.
            var r = CustSearchHelper.Search(kw, "매출처", "중단", this, null, null, null, false);
            if (r == null)
                return;
            // The name is assigned first because its TextChanged handler clears txtCustCd and
            // _custVat; the code and tax type set on the next lines survive only because they come
            // after.
            txtCustNm.Text = r.Sangho;
            txtCustCd.Text = r.CustCd;
            _custVat = (r.CtVat ?? "").Trim();
            cboDanGb.Text = (r.SlGb ?? "").Trim();
            SelectByCode(cboCenterCd, _centerMap, r.CenterCd);
            lblCustMg.Text = (r.CustMg ?? "").Trim();
            // After the header fields come the customer's extra fields, then the voucher list for
            // the current date, which also proposes the next voucher number, then ProSearch for
            // that number, which for a new number shows an empty grid with the balances.
            LoadCustExtra(r.CustCd);
            LoadJunList();
            ProSearch();
            cboJunNo.Focus();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1206.DoCustSearch", ex);
        }
    }

    /// <summary>
    /// WJ030 추가 필드: buse_030(부서), sacd_030(담당사원), car_030(배송부서),
    /// hankum_030(한도), telno1_030/telno2_030(전화), faxno_030.
    /// </summary>
    private void LoadCustExtra(string custCd)
    {
        try
        {
            using var cn = DbHelper.GetMainConnection();
            // QueryFirstOrDefault returns null for an unknown customer code, and then every field
            // below keeps what it showed before.
            var r = cn.QueryFirstOrDefault<CustExtraRow>(
                "SELECT buse_030, sacd_030, car_030, hankum_030, telno1_030, telno2_030, faxno_030   FROM WJ030 WHERE custcd_030=@C",
                new { C = custCd }
            );
            if (r != null)
            {
                SelectByCode(cboBuseCd, _buseMap, r.buse_030);
                SelectByCode(cboSaCd, _saMap, r.sacd_030);
                SelectByCode(cboCarCd, _carMap, r.car_030);
                txtHanKum.Text = WonInput.Fmt(r.hankum_030);
                txtTelNo1.Text = r.telno1_030 ?? "";
                txtTelNo2.Text = r.telno2_030 ?? "";
                txtFaxNo.Text = r.faxno_030 ?? "";
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1206.LoadCustExtra", ex);
        }
    }

    /// <summary>
    /// 해당 일자·거래처의 전표번호 목록을 채우고, 최대 전표번호 + 1 을 새 전표번호로 둔다.
    /// </summary>
    private void LoadJunList()
    {
        // Lists the distinct voucher numbers for the date, saup and customer, then proposes one
        // past the highest: numbers 1, 2 and 3 give items "1", "2", "3" and text "4"; no rows give
        // a null MAX and text "1".
        var acYmd = CurAcYmd();
        var cust = txtCustCd.Text.Trim();
        // _suppressJun stays set for the whole rebuild so item and text changes on cboJunNo do not
        // fire a search each; the finally block clears it even when a query throws or the customer
        // is blank.
        _suppressJun = true;
        try
        {
            cboJunNo.Items.Clear();
            // Without a customer the list is left empty and no number is proposed.
            if (cust.Length == 0)
            {
                return;
            }

            using var cn = DbHelper.GetMainConnection();
            // junno_120 is cast to int for display, and GROUP BY makes each number appear once
            // however many lines it has.
            foreach (
                var jn in cn.Query<int>(
                    "SELECT CAST(junno_120 AS int) FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C GROUP BY junno_120 ORDER BY junno_120",
                    new
                    {
                        SAUP = AppGlobals.SaupCd,
                        Y = acYmd,
                        C = cust,
                    }
                )
            )
            {
                cboJunNo.Items.Add(jn.ToString());
            }

            // The int? result is null when the customer has no voucher on that day, which the line
            // below treats as 0.
            var maxNo = cn.ExecuteScalar<int?>(
                "SELECT MAX(junno_120) FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C",
                new { SAUP = AppGlobals.SaupCd, Y = acYmd, C = cust }
            );
            cboJunNo.Text = ((maxNo ?? 0) + 1).ToString();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1206.LoadJunList", ex);
        }
        finally
        {
            _suppressJun = false;
        }
    }

    private void cboJunNo_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // Only a user selection after the form is shown triggers a search; program rebuilds set
        // _suppressJun and startup changes happen before _formShown.
        if (_formShown && !_suppressJun)
            ProSearch();
    }

    private void cboJunNo_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter on a typed voucher number searches it and moves on to product entry, which is how
        // a number not in the list is opened.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            ProSearch();
            txtJpNm.Focus();
        }
    }

    private void cboGubun_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            txtBoxQty.Focus();
            txtBoxQty.SelectAll();
        }
    }

    /// <summary>년/월/일 입력칸에서 Enter 로 다음 칸으로 이동한다.</summary>
    private void ymd_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter moves from year to month to day to customer name. The checks are separate ifs, but
        // only one can match the sender, so each press advances one field.
        if (e.KeyCode != Keys.Enter)
            return;
        e.SuppressKeyPress = true;
        if (sender == txtYY)
        {
            txtMM.Focus();
            txtMM.SelectAll();
        }
        if (sender == txtMM)
        {
            txtDD.Focus();
            txtDD.SelectAll();
        }
        if (sender == txtDD)
            txtCustNm.Focus();
    }

    // ====================================================================
    //  조회 → 명세/합계/수금/잔고/미결어음 로드
    // ====================================================================
    private void ProSearch()
    {
        // Builds every figure from the database for the current date, customer and voucher number:
        // header codes, notice and user stamps, grid lines with totals, previous balance,
        // payments, current balance and pending bills. It does nothing without a customer and
        // stops with a status message when the date is not a valid yyyyMMdd.
        var ac = CurAcYmd();
        var cust = txtCustCd.Text.Trim();
        // Val reads the leading number of the text and Math.Round makes it an int, so "12" gives
        // 12 and blank or non-numeric text gives 0.
        var jun = (int)Math.Round(Val((cboJunNo.Text ?? "").Trim()));
        var saup = AppGlobals.SaupCd;
        if (cust.Length == 0)
            return;
        // Exact yyyyMMdd parsing catches impossible dates, such as day 31 in a 30-day month,
        // before any query runs.
        if (
            !DateTime.TryParseExact(
                ac,
                "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None,
                out _
            )
        )
        {
            lblStatus.Text = "  매출일을 확인하세요 (YYYY/MM/DD)";
            return;
        }

        try
        {
            Cursor = Cursors.WaitCursor;
            // SuspendLayout and the wait cursor are undone in finally, so an exception during
            // loading still restores them. The grid is cleared before querying, so a failed search
            // leaves it empty.
            dgv.SuspendLayout();
            dgv.Rows.Clear();
            using var cn = DbHelper.GetMainConnection();

            // 헤더 (담당=sacd_120 / 부서=buse_120 / 센터=center_120 / 차수=chasu_120)
            var h = cn.QueryFirstOrDefault<HdrRow>(
                "SELECT TOP 1 sacd_120 AS sacd, center_120 AS center, buse_120 AS buse, chasu_120 AS chasu   FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                new { SAUP = AppGlobals.SaupCd, Y = ac, C = cust, J = jun }
            );
            // Header codes come from the first WJ120 line of the voucher; a new voucher number has
            // no row, so the combos keep their current selection and only the 차수 box is cleared.
            if (h is not null)
            {
                SelectByCode(cboSaCd, _saMap, h.sacd);
                SelectByCode(cboCenterCd, _centerMap, h.center);
                SelectByCode(cboBuseCd, _buseMap, h.buse);
                // A non-zero 차수 shown here is what PassSaveGates later reads to block changes
                // without permission 4.
                cboChasu.Text = h.chasu?.ToString() ?? "";
            }
            else
            {
                cboChasu.Text = "";
            }

            // 공지사항/메모, 최초/최종 입력자
            var mm = cn.QueryFirstOrDefault<MemoRow>(
                "SELECT memo_1201 AS memo, sys_insert, dbo.fnGetSearch(@S,'사원명',sys_user) AS sanm,        sys_update, dbo.fnGetSearch(@S,'사원명',sys_delete) AS lstsanm   FROM WJ1201 WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J AND delchk_1201=0",
                new
                {
                    S = saup,
                    Y = ac,
                    C = cust,
                    J = jun,
                }
            );
            // The WJ1201 header supplies the notice and who created and last updated the voucher;
            // rows with delchk_1201 set are ignored, so a deleted voucher shows as new.
            if (mm is not null)
            {
                cboMemo.Text = (mm.memo ?? "").Trim();
                lblSysIns.Text = "최초입력 [" + (mm.sys_insert ?? "").Trim() + " " + (mm.sanm ?? "").Trim() + "]";
                lblSysUpd.Text = "최종입력 [" + (mm.sys_update ?? "").Trim() + " " + (mm.lstsanm ?? "").Trim() + "]";
            }
            else
            {
                // With no header the labels show the current user as creator and an empty last
                // update, and the notice is cleared, replacing the default LoadNotice put there.
                cboMemo.Text = "";
                lblSysIns.Text = "최초입력 [" + AppGlobals.SaCD + " " + AppGlobals.SaNm + "]";
                lblSysUpd.Text = "최종입력 [ ]";
            }

            // 명세 본문
            var lines = cn.Query<LineRow>(
                "SELECT t.jpcd_120 AS jpcd, j.eabarcode_020 AS barcode, j.jpnm_020 AS jpnm, j.unit_020 AS unit, j.danwi_020 AS danwi,        t.gubun_120 AS gubun, CASE WHEN t.boxqty_120<>0 THEN 'BOX' ELSE 'EA' END AS danwiBE,        t.boxqty_120 AS boxqty, t.eaqty_120 AS eaqty, t.slboxga_120 AS slboxga, t.sleaga_120 AS sleaga,        t.amt_120 AS amt, t.vat_120 AS vat, t.hap_120 AS hap, t.vatgb_120 AS vatgb, t.memo_120 AS memo, t.cnt_120 AS cnt   FROM WJ120 t INNER JOIN WJ020 j ON j.jpcd_020 = t.jpcd_120  WHERE t.saup_120=@SAUP AND t.ymd_120=@Y AND t.custcd_120=@C AND t.junno_120=@J  ORDER BY t.seq_120 ASC",
                new { SAUP = AppGlobals.SaupCd, Y = ac, C = cust, J = jun }
            ).AsList();

            // These sums give the totals shown after a search; RecalcGridTotals later recomputes
            // the same three totals from the grid cells after an edit.
            decimal dAmt = 0,
                dVat = 0,
                dHap = 0;
            // Cells are added in the column order of the C_ constants; null quantities and prices
            // show as blank through FmtN, and missing amounts count as 0.
            foreach (var r in lines)
            {
                var amt = r.amt ?? 0;
                var vat = r.vat ?? 0;
                var hap = r.hap ?? 0;
                dgv.Rows.Add(
                    (r.jpcd ?? "").Trim(),
                    (r.jpnm ?? "").Trim(),
                    (r.unit ?? "").Trim(),
                    (r.danwi ?? "").Trim(),
                    GubunToUi(r.gubun),
                    FmtN(r.cnt),
                    FmtN(r.boxqty),
                    FmtN2(r.slboxga ?? 0),
                    FmtN(r.eaqty),
                    FmtN2(r.sleaga ?? 0),
                    WonInput.Fmt(amt),
                    WonInput.Fmt(vat),
                    WonInput.Fmt(hap),
                    (r.vatgb ?? "").Trim(),
                    (r.memo ?? "").Trim()
                );
                dAmt += amt;
                dVat += vat;
                dHap += hap;
            }

            txtIbAmt.Text = WonInput.Fmt(dAmt);
            txtIbVat.Text = WonInput.Fmt(dVat);
            txtIbHap.Text = WonInput.Fmt(dHap);

            // 전잔고 = 월초~전일 WJ320 잔고 + 당일 이전 전표 합계 − 당일 이전 전표 수금/할인
            var monthHead = ac[..6];
            // Balance of earlier days in the same month: ac[..6] is year and month, so LIKE
            // matches every day of the month and ymd_320<@Y keeps the days before the sale date.
            // Each day's sl expression (totals minus cash, card, bank, bill and discount) minus
            // the same expression over the ib columns is summed. ScalarD turns no rows or an error
            // into 0.
            var prevSum = ScalarD(
                cn,
                "SELECT SUM((slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320) -            (ibhap_320+ibbphap_320-ibcash_320-ibcard_320-ibbank_320-ibbill_320-ibhalin_320))   FROM WJ320 WHERE saup_320=@SP AND ymd_320 LIKE @M + '%' AND ymd_320<@Y AND custcd_320=@C GROUP BY custcd_320",
                new
                {
                    SP = AppGlobals.SaupCd,
                    M = monthHead,
                    Y = ac,
                    C = cust,
                }
            );
            // Total of the same customer's vouchers with a lower number on the same day.
            var prevHap = ScalarD(
                cn,
                "SELECT SUM(hap_120) FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120<@J GROUP BY custcd_120",
                new
                {
                    SAUP = AppGlobals.SaupCd,
                    Y = ac,
                    C = cust,
                    J = jun,
                }
            );
            // Payments recorded against those lower-numbered vouchers; no rows means a null
            // PayRow, which PayVal reads as 0.
            var prevPay = cn.QueryFirstOrDefault<PayRow>(
                "SELECT SUM(kum_140) AS kum, SUM(cash_140) AS cash, SUM(card_140) AS card, SUM(bank_140) AS bank, SUM(halin_140) AS halin   FROM WJ140 WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140<@J GROUP BY custcd_140",
                new
                {
                    SP = AppGlobals.SaupCd,
                    Y = ac,
                    C = cust,
                    J = jun,
                }
            );
            // Worked example: month-to-date balance 100000, earlier vouchers 20000, their kum
            // 15000 and discount 1000 give a previous balance of 104000.
            var junJango = prevSum + prevHap - PayVal(prevPay, "kum") - PayVal(prevPay, "halin");
            txtJunJango.Text = WonInput.Fmt(junJango);

            // 현재 전표 합계 / 수금
            var curHap = ScalarD(
                cn,
                "SELECT SUM(hap_120) FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J GROUP BY custcd_120",
                new
                {
                    SAUP = AppGlobals.SaupCd,
                    Y = ac,
                    C = cust,
                    J = jun,
                }
            );
            // Payments for this voucher number only; they fill the four editable payment boxes.
            var hdrPay = cn.QueryFirstOrDefault<PayRow>(
                "SELECT SUM(kum_140) AS kum, SUM(cash_140) AS cash, SUM(card_140) AS card, SUM(bank_140) AS bank, SUM(halin_140) AS halin   FROM WJ140 WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J GROUP BY custcd_140",
                new
                {
                    SP = AppGlobals.SaupCd,
                    Y = ac,
                    C = cust,
                    J = jun,
                }
            );
            txtCash.Text = WonInput.Fmt(PayVal(hdrPay, "cash"));
            txtCard.Text = WonInput.Fmt(PayVal(hdrPay, "card"));
            txtBank.Text = WonInput.Fmt(PayVal(hdrPay, "bank"));
            txtHal.Text = WonInput.Fmt(PayVal(hdrPay, "halin"));

            // 현미수 = 전잔고 + 현재 전표 합계 − 수금 − 할인
            var hunJango =
                junJango + curHap - PayVal(hdrPay, "kum") - PayVal(hdrPay, "halin");
            // Continuing the example, this voucher's total 30000 with kum 25000 and discount 0
            // gives 104000 + 30000 − 25000 = 109000.
            txtHunJango.Text = WonInput.Fmt(hunJango);

            // 미결어음
            var bill = ScalarD(
                cn,
                "SELECT SUM(kum_150) FROM WJ150 WHERE saup_150=@SP AND custcd_150=@C AND chkymd_150<=@Y AND gbkum_150='입금' AND check_150='미결재'",
                new
                {
                    SP = AppGlobals.SaupCd,
                    C = cust,
                    Y = ac,
                }
            );
            // Bills with gbkum_150 '입금' and check_150 '미결재' whose chkymd_150 is on or before the
            // sale date, summed over all earlier dates for this customer, not only this month.
            txtBill.Text = WonInput.Fmt(bill);
            // The status line shows the line count and the date split from ac as yyyy-MM-dd.
            lblStatus.Text =
                $"  조회 완료 — 명세 {lines.Count:#,##0}건  /  {ac[..4]}-{ac.Substring(4, 2)}-{ac.Substring(6, 2)}  전표 {jun}";
        }
        catch (Exception ex)
        {
            // Errors are both logged and shown; figures already filled before the failure stay on
            // screen.
            ErrorLogger.Log("frmDN1206.ProSearch", ex);
            MessageBox.Show("조회 오류: " + ex.Message, Text);
        }
        finally
        {
            // Runs whether or not loading succeeded, pairing with the SuspendLayout and wait
            // cursor set at the start.
            dgv.ResumeLayout();
            Cursor = Cursors.Default;
        }
    }

    /// <summary>
    /// Dapper maps each property by the AS alias in ProSearch's line query, so renaming a property
    /// needs the same alias change in the SQL.
    /// </summary>
    private class LineRow
    {
        public string? jpcd { get; set; }
        public string? barcode { get; set; }
        public string? jpnm { get; set; }
        public string? unit { get; set; }
        public string? danwi { get; set; }
        public string? gubun { get; set; }
        public string? danwiBE { get; set; }
        /// <summary>
        /// Quantities and prices are nullable so a NULL column maps without error; ProSearch
        /// replaces null with 0 or blank.
        /// </summary>
        public decimal? boxqty { get; set; }
        public decimal? eaqty { get; set; }
        public decimal? slboxga { get; set; }
        public decimal? sleaga { get; set; }
        public decimal? amt { get; set; }
        public decimal? vat { get; set; }
        public decimal? hap { get; set; }
        public string? vatgb { get; set; }
        public string? memo { get; set; }
        public decimal? cnt { get; set; }
    }

    /// <summary>
    /// Header fields mapped from the aliases in ProSearch's first query; chasu is nullable so a
    /// missing value shows as blank.
    /// </summary>
    private class HdrRow
    {
        public string? sacd { get; set; }
        public string? center { get; set; }
        public string? buse { get; set; }
        public int? chasu { get; set; }
    }

    /// <summary>
    /// Mapped from WJ1201; sanm and lstsanm hold the results of the dbo.fnGetSearch calls in the
    /// query.
    /// </summary>
    private class MemoRow
    {
        public string? memo { get; set; }
        public string? sys_insert { get; set; }
        public string? sanm { get; set; }
        public string? sys_update { get; set; }
        public string? lstsanm { get; set; }
    }

    /// <summary>
    /// Sums over WJ140 rows; a property is null when every summed value is null, and PayVal reads
    /// null as 0.
    /// </summary>
    private class PayRow
    {
        public decimal? kum { get; set; }
        public decimal? cash { get; set; }
        public decimal? card { get; set; }
        public decimal? bank { get; set; }
        public decimal? halin { get; set; }
    }

    /// <summary>
    /// Property names equal the WJ030 column names because LoadCustExtra selects them without
    /// aliases.
    /// </summary>
    private class CustExtraRow
    {
        public string? buse_030 { get; set; }
        public string? sacd_030 { get; set; }
        public string? car_030 { get; set; }
        public decimal? hankum_030 { get; set; }
        public string? telno1_030 { get; set; }
        public string? telno2_030 { get; set; }
        public string? faxno_030 { get; set; }
    }

    /// <summary>
    /// Customer-specific prices from WJ060 that LoadDanga tries before any fallback.
    /// </summary>
    private class SpecialPriceRow
    {
        public decimal? boxga { get; set; }
        public decimal? eaga { get; set; }
    }

    /// <summary>
    /// Master-table costs from WJ020 that LoadDanga stores as the Ib prices.
    /// </summary>
    private class AGaRow
    {
        public decimal? aeaga { get; set; }
        public decimal? aboxga { get; set; }
    }

    /// <summary>
    /// ibsu is the per-box count, forced to at least 1 in the SQL, and junea the summed eahun_310
    /// quantity; LoadCurJaego splits junea into boxes and units with ibsu.
    /// </summary>
    private class JaegoRow
    {
        public decimal? ibsu { get; set; }
        public decimal? junea { get; set; }
    }

    /// <summary>
    /// Field holder returned by LoadDanga; any price the lookup could not fill stays 0, which
    /// callers treat as no price and show as blank.
    /// </summary>
    private class DangaResult
    {
        public decimal BoxGa;
        public decimal EaGa;
        public decimal IbBoxGa;
        public decimal IbEaGa;
    }

    // ====================================================================
    //  신규 / 입력
    // ====================================================================
    private void ProNew()
    {
        // Clears the whole entry row, including the hidden tax type, cost and stock boxes, so
        // nothing from the previous product carries into the next line. The grid and header are
        // untouched.
        foreach (
            var t in new[]
            {
                txtJpNm,
                txtJpCd,
                txtBar,
                txtUnit,
                txtDanwi,
                txtLot,
                txtCnt,
                txtBoxQty,
                txtBoxGa,
                txtEaQty,
                txtEaGa,
                txtIbGa,
                txtAmt,
                txtVat,
                txtHap,
                txtMemo,
                txtHunBox,
                txtHunEa,
                txtVatGb,
            }
        )
            t.Text = "";
        // Resets the line's 구분 to 매출, so a 반품 choice has to be made again for each line.
        cboGubun.SelectedIndex = 0;
        txtJpNm.Focus();
    }

    private void txtJpNm_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter searches by the typed name; F5 opens the product list form through the MDI parent
        // and does not search.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoJepumSearch(txtJpNm.Text);
        }
        else if (e.KeyCode == Keys.F5)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            OpenJpList();
        }
    }

    private void txtJpCd_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoJepumSearch(txtJpCd.Text);
        }
        else if (e.KeyCode == Keys.F5)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            OpenJpList();
        }
    }

    private void OpenJpList()
    {
        (MdiParent as frmMain)?.OpenMenuForm("FRMJPLIST", "상품목록");
    }

    private void txtBar_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            DoJepumSearch(txtBar.Text);
        }
    }

    /// <summary>상품 검색 (바코드/품번/상품명) 후 입력행에 상품·재고·단가를 채운다.</summary>
    private void DoJepumSearch(string? kw)
    {
        // A customer is required first because the product search and the price lookup are per
        // customer.
        if (txtCustCd.Text.Trim().Length == 0)
        {
            MessageBox.Show("거래처를 먼저 선택하세요.", Text);
            txtCustNm.Focus();
            return;
        }
        // A blank keyword does nothing, so Enter in an empty field leaves focus where it is.
        kw = (kw ?? "").Trim();
        if (kw.Length == 0)
            return;

        try
        {
            // The customer type label text, such as the 직판, 중상 or 영업 that SaveSpecialPrice tests,
            // is passed to the product search together with the price grade.
            var buseCh = (lblCustMg.Text ?? "").Trim();
            var r = JepumSearchHelper.Search(
                kw,
                txtCustCd.Text.Trim(),
                "매출처",
                buseCh,
                "거래",
                (cboDanGb.Text ?? "").Trim(),
                this,
                false
            );
            // No product chosen: the code is cleared so AddLineToGrid refuses the line, and focus
            // returns to the name for another try.
            if (r == null)
            {
                txtJpCd.Text = "";
                txtJpNm.Focus();
                txtJpNm.SelectAll();
                return;
            }

            txtJpCd.Text = r.JpCd;
            txtJpNm.Text = r.JpNm;
            txtUnit.Text = r.Unit;
            txtDanwi.Text = r.Danwi;
            txtBar.Text = r.EaBarcode;
            // txtCnt shows the product's per-box count; it is read-only and filled only here.
            txtCnt.Text = FmtN(r.BoxCnt);

            // Every line's unit is set to EA.
            cboDanwi.Text = "EA";
            txtVatGb.Text = (r.VatGb ?? "").Trim();
            // A 면세 customer overrides the product's own tax type, so CalcAmount will then split no
            // VAT.
            if (_custVat == "면세")
                txtVatGb.Text = "면세";

            // Stock is loaded before the prices; both methods open their own connection.
            LoadCurJaego(r.JpCd);

            // Prices use the current customer, price grade and date; a price LoadDanga left at 0
            // shows as blank.
            var dan = LoadDanga(txtCustCd.Text.Trim(), r.JpCd, (cboDanGb.Text ?? "").Trim(), CurAcYmd());
            txtIbGa.Text = FmtN2(dan.IbEaGa);
            txtBoxGa.Text = FmtN2(dan.BoxGa);
            txtEaGa.Text = FmtN2(dan.EaGa);

            txtBoxQty.Focus();
            txtBoxQty.SelectAll();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1206.DoJepumSearch", ex);
        }
    }

    private DangaResult LoadDanga(string custCd, string jpcd, string dangb, string acymd)
    {
        // Starts from zeros; on a query failure the error is logged and the fields not yet filled
        // stay 0.
        var r = new DangaResult();
        try
        {
            using var cn = DbHelper.GetMainConnection();
            // 입수원가 = 상품마스터
            var ag = cn.QueryFirstOrDefault<AGaRow>(
                "SELECT eagaa_020 AS aeaga, boxgaa_020 AS aboxga FROM WJ020 WHERE jpcd_020=@J",
                new { J = jpcd }
            );
            // Cost prices come straight from the product master.
            if (ag is not null)
            {
                r.IbEaGa = ag.aeaga ?? 0;
                r.IbBoxGa = ag.aboxga ?? 0;
            }

            // 단가 = 거래처별 단가표(WJ060), 없으면 상품마스터 단가구분(A~H) 단가
            decimal boxga = 0,
                eaga = 0;
            // Customer price list first. Box and unit prices fall back independently below, so a
            // WJ060 row with only a box price still gets its unit price from the master.
            var sp = cn.QueryFirstOrDefault<SpecialPriceRow>(
                "SELECT boxga_060 AS boxga, eaga_060 AS eaga FROM WJ060 WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J",
                new { SAUP = AppGlobals.SaupCd, C = custCd, J = jpcd }
            );
            if (sp is not null)
            {
                boxga = sp.boxga ?? 0;
                eaga = sp.eaga ?? 0;
            }
            // A zero box price falls back to the master column for the price grade: grade "B"
            // reads boxgab_020. With no valid grade the price stays 0.
            if (boxga == 0)
            {
                var col = DangbCol(dangb, "box");
                if (col != null)
                    boxga = cn.ExecuteScalar<decimal?>($"SELECT {col} FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd })
                        ?? 0;
            }
            // Same fallback for the unit price: grade "B" reads eagab_020.
            if (eaga == 0)
            {
                var col = DangbCol(dangb, "ea");
                if (col != null)
                    eaga = cn.ExecuteScalar<decimal?>($"SELECT {col} FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd })
                        ?? 0;
            }
            r.BoxGa = boxga;
            r.EaGa = eaga;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1206.LoadDanga", ex);
        }
        return r;
    }

    private static string? DangbCol(string dangb, string kind)
    {
        // Only a single letter A to H is accepted after trimming and upper-casing; anything else,
        // including blank, returns null and no column name is built. This is what limits the
        // interpolated column in LoadDanga's SQL to those eight names.
        var d = (dangb ?? "").Trim().ToUpper();
        if (d.Length != 1 || "ABCDEFGH".IndexOf(d) < 0)
            return null; // 표에 없는 코드
        // For kind "ea" and grade " c" the result is "eagac_020".
        return kind + "ga" + d.ToLower() + "_020";
    }

    /// <summary>
    /// 현재재고: 입수(ibsu) + 누적수량(junea) 조회 후 박스/낱개로 분해한다.
    /// </summary>
    private void LoadCurJaego(string jpcd)
    {
        try
        {
            using var cn = DbHelper.GetMainConnection();
            // G is year and month plus "00", which sorts before every real day, so BETWEEN G and
            // the sale date covers the first day of the month through the sale date.
            var G = txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + "00";
            var A = CurAcYmd();
            // Stock is per center, taken from the 출고센터 combo; with no center selected the code is
            // "".
            var C = CodeOf(cboCenterCd);
            // The join on jpcd brings in WJ020's box count; GROUP BY cnt_020 yields one row when
            // the product has stock rows in range and none otherwise, leaving both boxes at 0.
            var r = cn.QueryFirstOrDefault<JaegoRow>(
                "SELECT CASE WHEN cnt_020<=0 THEN 1 ELSE cnt_020 END AS ibsu, SUM(eahun_310) AS junea   FROM WJ310, WJ020  WHERE saup_310=@SAUP AND ymd_310 BETWEEN @G AND @A AND jpcd_310=@J AND center_310=@C AND jpcd_310=jpcd_020  GROUP BY cnt_020",
                new
                {
                    SAUP = AppGlobals.SaupCd,
                    G,
                    A,
                    J = jpcd,
                    C,
                }
            );
            decimal box = 0,
                ea = 0;
            if (r is not null)
            {
                var ibsu = r.ibsu ?? 1;
                var junEa = r.junea ?? 0;
                if (ibsu != 1 && ibsu != 0)
                {
                    // Worked example: ibsu 12 and junea 30 give 2 boxes and 6 units; junea −30
                    // gives −2 boxes and −6 units, since Math.Truncate rounds toward zero.
                    box = Math.Truncate(junEa / ibsu);
                    ea = junEa - (box * ibsu);
                }
                else
                {
                    // 입수 0/1 이면 누적수량 전체를 박스칸에 표시한다.
                    box = junEa;
                    ea = 0;
                }
            }
            // FmtN shows 0 as blank, so no stock leaves both boxes empty.
            txtHunBox.Text = FmtN(box);
            txtHunEa.Text = FmtN(ea);
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1206.LoadCurJaego", ex);
        }
    }

    // --- 수량/단가 엔터 → 다음 칸, F3 → 이전 칸 ---
    private void txtCnt_KeyDown(object? sender, KeyEventArgs e)
    {
        // txtCnt is read-only, so Enter just passes on to the box quantity.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            txtBoxQty.Focus();
            txtBoxQty.SelectAll();
        }
    }

    private void txtBoxQty_KeyDown(object? sender, KeyEventArgs e)
    {
        // F3 steps back one field throughout the entry row; here it returns to the product name.
        if (e.KeyCode == Keys.F3)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            txtJpNm.Focus();
            txtJpNm.SelectAll();
            return;
        }
        if (e.KeyCode != Keys.Enter)
            return;
        e.SuppressKeyPress = true;
        // After a quantity, missing prices are fetched and the 반품 sign applied before moving to
        // the price.
        ReloadDangaForQty();
        ApplySign();
        txtBoxGa.Focus();
        txtBoxGa.SelectAll();
    }

    private void txtBoxGa_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F3)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            txtBoxQty.Focus();
            txtBoxQty.SelectAll();
            return;
        }
        if (e.KeyCode != Keys.Enter)
            return;
        e.SuppressKeyPress = true;
        // Enter on a price recomputes amount, VAT and total from the current quantities and
        // prices.
        CalcAmount();
        txtEaQty.Focus();
        txtEaQty.SelectAll();
    }

    private void txtEaQty_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F3)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            txtBoxGa.Focus();
            txtBoxGa.SelectAll();
            return;
        }
        if (e.KeyCode != Keys.Enter)
            return;
        e.SuppressKeyPress = true;
        // Same sequence as the box quantity: refill missing prices, then apply the 반품 sign.
        ReloadDangaForQty();
        ApplySign();
        txtEaGa.Focus();
        txtEaGa.SelectAll();
    }

    private void txtEaGa_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F3)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            txtEaQty.Focus();
            txtEaQty.SelectAll();
            return;
        }
        if (e.KeyCode != Keys.Enter)
            return;
        e.SuppressKeyPress = true;
        // Last price field: amounts are computed and focus goes to the memo, where Enter adds the
        // line.
        CalcAmount();
        txtMemo.Focus();
    }

    private void txtAmt_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter)
            return;
        e.SuppressKeyPress = true;
        // Typing an amount directly recomputes only the total as amount plus VAT; VAT is not split
        // again.
        txtHap.Text = WonInput.Fmt(WonInput.Parse(txtAmt.Text) + WonInput.Parse(txtVat.Text));
        txtVat.Focus();
        txtVat.SelectAll();
    }

    private void txtVat_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode != Keys.Enter)
            return;
        e.SuppressKeyPress = true;
        // Same total recomputation after editing VAT.
        txtHap.Text = WonInput.Fmt(WonInput.Parse(txtAmt.Text) + WonInput.Parse(txtVat.Text));
        txtMemo.Focus();
    }

    private void txtHap_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            // Enter on the total adds the line as typed, without running CalcAmount again.
            AddLineToGrid();
        }
    }

    private void txtMemo_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            // Enter in the memo adds the line; F3 goes back to the unit price.
            e.SuppressKeyPress = true;
            AddLineToGrid();
        }
        else if (e.KeyCode == Keys.F3)
        {
            e.SuppressKeyPress = true;
            e.Handled = true;
            txtEaGa.Focus();
            txtEaGa.SelectAll();
        }
    }

    /// <summary>수량 입력 후 단가칸이 비면 거래처 단가표/상품마스터 단가 재조회.</summary>
    private void ReloadDangaForQty()
    {
        // Needs a selected product code.
        if (txtJpCd.Text.Trim().Length == 0)
            return;
        decimal bx = NumOf(txtBoxGa),
            ea = NumOf(txtEaGa);
        // Returns early when both prices are non-zero, so prices the user typed are kept;
        // otherwise only the zero prices are replaced by looked-up ones.
        if (bx != 0 && ea != 0)
            return;
        var r = LoadDanga(
            txtCustCd.Text.Trim(),
            txtJpCd.Text.Trim(),
            (cboDanGb.Text ?? "").Trim(),
            CurAcYmd()
        );
        if (bx == 0)
            txtBoxGa.Text = FmtN2(r.BoxGa);
        if (ea == 0)
            txtEaGa.Text = FmtN2(r.EaGa);
    }

    /// <summary>부호: 반품=음수, 그 외=양수.</summary>
    private void ApplySign()
    {
        // Quantities are made non-negative first, so the sign depends only on the current 구분: −3
        // on a 매출 line becomes 3, and 3 on a 반품 line becomes −3.
        decimal bq = Math.Abs(NumOf(txtBoxQty)),
            eq = Math.Abs(NumOf(txtEaQty));
        if (GubunText() == "반품")
        {
            bq = -bq;
            eq = -eq;
        }
        txtBoxQty.Text = FmtN(bq);
        txtEaQty.Text = FmtN(eq);
    }

    /// <summary>
    /// 총액 = QtyRule.Won(박스수*박스가 + 낱개수*낱개가).
    /// 과세: amt = QtyRule.Won(총액/1.1), vat = 총액-amt / 면세: amt = 총액, vat = 0.
    /// </summary>
    private void CalcAmount()
    {
        // Values are parsed from the text boxes, so commas are ignored and blank fields count as
        // 0.
        decimal bq = NumOf(txtBoxQty),
            bg = NumOf(txtBoxGa),
            eq = NumOf(txtEaQty),
            eg = NumOf(txtEaGa);
        // Worked example: 2 boxes at 10000 plus 3 units at 500 gives 21500 before QtyRule.Won is
        // applied.
        var total = QtyRule.Won((bq * bg) + (eq * eg));
        decimal amt,
            vat;
        // Only the exact text "과세" splits VAT; anything else, including blank, treats the total as
        // the amount. A taxable total of 11000 gives amount QtyRule.Won(10000) and VAT as the
        // remainder, so amount plus VAT always equals the total.
        if (txtVatGb.Text.Trim() == "과세")
        {
            amt = QtyRule.Won(total / 1.1m);
            vat = total - amt;
        }
        else
        {
            amt = total;
            vat = 0;
        }
        txtAmt.Text = WonInput.Fmt(amt);
        txtVat.Text = WonInput.Fmt(vat);
        txtHap.Text = WonInput.Fmt(total);
    }

    /// <summary>입력 행을 그리드에 추가하고 WJ120 에 즉시 저장한다.</summary>
    private void AddLineToGrid()
    {
        // Without a product code the line is ignored and focus goes back to the name.
        if (txtJpCd.Text.Trim().Length == 0)
        {
            txtJpNm.Focus();
            return;
        }
        if (txtCustCd.Text.Trim().Length == 0)
        {
            MessageBox.Show("거래처를 먼저 선택하세요.", Text);
            txtCustNm.Focus();
            return;
        }
        // A blank 구분 is taken from the sign of the total: negative means 반품, otherwise 매출.
        var gubun = GubunText();
        if (gubun.Length == 0)
            gubun = NumOf(txtHap) < 0 ? "반품" : "매출";

        var jpcd = txtJpCd.Text.Trim();
        var jpnm = txtJpNm.Text.Trim();
        var unit = txtUnit.Text.Trim();
        // SafeDanwi turns blank, non-ASCII or over-length units into EA.
        var danwi = SafeDanwi(cboDanwi.Text);
        decimal cnt = NumOf(txtCnt),
            boxq = NumOf(txtBoxQty),
            boxga = NumOf(txtBoxGa);
        decimal eaq = NumOf(txtEaQty),
            eaga = NumOf(txtEaGa);
        decimal amt = WonInput.Parse(txtAmt.Text),
            vat = WonInput.Parse(txtVat.Text),
            hap = WonInput.Parse(txtHap.Text);
        // 미송 and 샘플 lines keep their quantities and prices but carry zero amounts.
        if (gubun == "미송" || gubun == "샘플")
        {
            amt = 0;
            vat = 0;
            hap = 0; // 미송·샘플은 금액 0원
        }

        // Anything other than "과세" is stored as 면세.
        var vatgb = txtVatGb.Text.Trim() == "과세" ? "과세" : "면세";
        var memo = txtMemo.Text.Trim();

        // The row is added before saving so VisibleRowCount and UpsertWJ1201 see it; if the save
        // fails it is removed again.
        dgv.Rows.Add(
            jpcd,
            jpnm,
            unit,
            danwi,
            gubun,
            FmtN(cnt),
            FmtN(boxq),
            FmtN2(boxga),
            FmtN(eaq),
            FmtN2(eaga),
            WonInput.Fmt(amt),
            WonInput.Fmt(vat),
            WonInput.Fmt(hap),
            vatgb,
            memo
        );
        RecalcGridTotals();

        // True only when the new row is the only row, which is when the WJ1201 header has to be
        // written; later lines skip the header.
        var wasFirstNew = VisibleRowCount() == 1;
        if (
            SaveLineImmediate(
                jpcd,
                danwi,
                gubun,
                cnt,
                boxq,
                boxga,
                eaq,
                eaga,
                amt,
                vat,
                hap,
                vatgb,
                memo,
                wasFirstNew
            )
        )
        {
            // The customer price list and the entry-row reset happen only after a successful save.
            SaveSpecialPrice(jpcd, boxga, eaga);
            ProNew();
            txtJpNm.Focus();
        }
        else
        {
            // 저장 실패 시 방금 추가한 행을 되돌린다
            dgv.Rows.RemoveAt(dgv.Rows.Count - 1);
            RecalcGridTotals();
        }
    }

    private int VisibleRowCount()
    {
        // Counts rows that are not the grid's new-row placeholder.
        int n = 0;
        foreach (DataGridViewRow row in dgv.Rows)
            if (!row.IsNewRow)
                n++;
        return n;
    }

    /// <summary>
    /// 그리드 합계 재계산. 현미수 = 전잔고 + 합계 − (현금+카드+통장+할인).
    /// </summary>
    private void RecalcGridTotals()
    {
        // Sums the formatted amount, VAT and total cells of every data row through WonInput.Parse.
        decimal amt = 0,
            vat = 0,
            hap = 0;
        foreach (DataGridViewRow r in dgv.Rows)
        {
            if (r.IsNewRow)
                continue;
            amt += WonInput.Parse(r.Cells[C_AMT].Value);
            vat += WonInput.Parse(r.Cells[C_VAT].Value);
            hap += WonInput.Parse(r.Cells[C_HAP].Value);
        }
        txtIbAmt.Text = WonInput.Fmt(amt);
        txtIbVat.Text = WonInput.Fmt(vat);
        txtIbHap.Text = WonInput.Fmt(hap);

        // On-screen recalculation subtracts cash + card + bank + discount as typed. The search
        // subtracts the stored kum and discount; the two results agree, as the table computes kum as
        // the sum of the payment parts.
        decimal junJango = ParseN(txtJunJango.Text),
            paySum =
                ParseN(txtCash.Text) + ParseN(txtCard.Text) + ParseN(txtBank.Text) + ParseN(txtHal.Text);
        // Worked example: previous balance 104000, grid total 30000, cash 20000 and card 5000 give
        // 109000.
        txtHunJango.Text = WonInput.Fmt(junJango + hap - paySum);
    }

    private void dgv_KeyDown(object? sender, KeyEventArgs e)
    {
        // Delete removes a row only when no cell is being edited and a data row is current;
        // otherwise the key is left alone.
        if (e.KeyCode != Keys.Delete || dgv.IsCurrentCellInEditMode)
            return;
        if (dgv.CurrentRow == null || dgv.CurrentRow.IsNewRow)
            return;
        e.Handled = true;

        var itemNm = (dgv.CurrentRow.Cells[C_JPNM].Value ?? "").ToString()?.Trim() ?? "";
        if (
            DeleteConfirm.Show(
                $"[{itemNm}] 품목을 삭제하시겠습니까?",
                Text,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question
            ) != DialogResult.Yes
        )
            return;

        // _gridSyncing blocks SyncAfterCellEdit and the cell handlers while the row is removed and
        // the grid saved.
        _gridSyncing = true;
        try
        {
            dgv.Rows.Remove(dgv.CurrentRow);
            if (txtCustCd.Text.Trim().Length > 0)
            {
                // With a customer, the whole remaining grid is rewritten to WJ120; on failure
                // ProSearch reloads the voucher from the database, which brings the removed row
                // back.
                if (SaveGridCore(false))
                {
                    RecalcGridTotals();
                    lblStatus.Text = "  품목 삭제됨";
                }
                else
                {
                    ProSearch();
                }
            }
            else
            {
                RecalcGridTotals();
            }
        }
        finally
        {
            _gridSyncing = false;
        }
    }

    private void dgv_CellEndEdit(object? sender, DataGridViewCellEventArgs e)
    {
        // Ignores edits made while the grid is being rewritten and events on header cells; 구분
        // changes are left to CellValueChanged.
        if (_gridSyncing || e.RowIndex < 0)
            return;
        if (e.ColumnIndex == C_GUBUN) /* 콤보 변경은 CellValueChanged 에서 처리 */
            return;
        var ri = e.RowIndex;
        var ci = e.ColumnIndex;
        // The sync is posted so it runs after the grid has finished ending the edit, instead of
        // changing rows from inside the edit event.
        BeginInvoke(new Action(() => SyncAfterCellEdit(ri, ci)));
    }

    // 콤보 값을 즉시 커밋한다. 그러지 않으면 편집 종료 시점 셀값이 옛 값 그대로라 재계산이 일어나지 않는다.
    private void dgv_CurrentCellDirtyStateChanged(object? sender, EventArgs e)
    {
        // Committing at once makes CellValueChanged fire as soon as a 구분 value is picked.
        if (
            dgv.IsCurrentCellDirty
            && dgv.CurrentCell != null
            && dgv.CurrentCell.ColumnIndex == C_GUBUN
        )
            dgv.CommitEdit(DataGridViewDataErrorContexts.Commit);
    }

    private void dgv_CellValueChanged(object? sender, DataGridViewCellEventArgs e)
    {
        // Only 구분 changes start a sync here; other columns go through CellEndEdit, and values
        // written by the sync itself are ignored because _gridSyncing is set.
        if (_gridSyncing || e.RowIndex < 0)
            return;
        if (e.ColumnIndex == C_GUBUN)
        {
            var ri = e.RowIndex;
            // Posted for the same reason as in dgv_CellEndEdit.
            BeginInvoke(new Action(() => SyncAfterCellEdit(ri, C_GUBUN)));
        }
    }

    // 콤보 항목 밖의 값은 항목에 추가해 데이터 오류를 억제한다
    private void dgv_DataError(object? sender, DataGridViewDataErrorEventArgs e)
    {
        // A stored value that is not among the five items would fail to display; adding it to the
        // column's items lets the row show it.
        if (
            e.ColumnIndex == C_GUBUN
            && e.RowIndex >= 0
            && dgv.Columns[C_GUBUN] is DataGridViewComboBoxColumn combo
        )
        {
            var cur = (dgv.Rows[e.RowIndex].Cells[C_GUBUN].Value ?? "").ToString()?.Trim() ?? "";
            if (cur.Length > 0 && !combo.Items.Contains(cur))
                combo.Items.Add(cur);
        }
        // Every data error is marked handled, so the grid's default error dialog never appears for
        // any column.
        e.ThrowException = false;
    }

    private void dgv_EditingControlShowing(object? sender, DataGridViewEditingControlShowingEventArgs e)
    {
        // The memo column gets Korean input; every other editable column, all numeric, has the IME
        // disabled.
        if (e.Control is TextBox tb)
            tb.ImeMode = (dgv.CurrentCell != null && dgv.CurrentCell.ColumnIndex == C_MEMO) ? ImeMode.Hangul : ImeMode.Disable;
    }

    /// <summary>셀 편집 커밋 후 행 재계산·합계·저장을 수행한다.</summary>
    private void SyncAfterCellEdit(int rowIndex, int col)
    {
        // A second posted sync that arrives while one is running is dropped.
        if (_gridSyncing)
            return;
        _gridSyncing = true;
        try
        {
            // Recompute first so the zero-quantity check and the totals use the updated cells.
            RecomputeGridRow(rowIndex, col);

            // 수량이 모두 0 이면 행 제외
            if (rowIndex >= 0 && rowIndex < dgv.Rows.Count)
            {
                var zr = dgv.Rows[rowIndex];
                // A row whose box and unit quantities both parse to 0 is removed, so clearing both
                // quantities deletes the line on this save.
                if (!zr.IsNewRow && ParseN(zr.Cells[C_BOXQ].Value) == 0 && ParseN(zr.Cells[C_EAQ].Value) == 0)
                    dgv.Rows.Remove(zr);
            }

            RecalcGridTotals();
            if (txtCustCd.Text.Trim().Length > 0)
            {
                // A failed save reloads the voucher, which undoes the edit on screen.
                if (SaveGridCore(false))
                    lblStatus.Text = "  수정 반영됨";
                else
                    ProSearch();
            }
        }
        finally
        {
            _gridSyncing = false;
        }
    }

    /// <summary>구분·수량·단가 변경 시 부호/금액을 재계산한다.</summary>
    private void RecomputeGridRow(int rowIndex, int col)
    {
        // Rebuilds one row's signs and amounts from its cells; the changed column decides whether
        // prices are zeroed, only the total is refreshed, or nothing changes.
        if (rowIndex < 0 || rowIndex >= dgv.Rows.Count)
            return;
        var row = dgv.Rows[rowIndex];
        if (row.IsNewRow)
            return;

        var gubun = (row.Cells[C_GUBUN].Value ?? "").ToString()?.Trim() ?? "";
        // Quantities are taken as absolute values and re-signed below, so switching 구분 to or from
        // 반품 flips their sign.
        decimal bq = Math.Abs(ParseN(row.Cells[C_BOXQ].Value));
        decimal bg = ParseN(row.Cells[C_BOXGA].Value);
        decimal eq = Math.Abs(ParseN(row.Cells[C_EAQ].Value));
        decimal eg = ParseN(row.Cells[C_EAGA].Value);
        var vatgb = (row.Cells[C_VATGB].Value ?? "").ToString()?.Trim() ?? "";

        switch (col)
        {
            case C_GUBUN:
                // Choosing 샘플 clears both prices; 미송 keeps its prices but its amounts are zeroed
                // further down.
                if (gubun == "샘플")
                {
                    bg = 0;
                    eg = 0;
                }
                break;
            // A VAT edit only recomputes the total as amount plus VAT and returns, keeping the VAT
            // the user typed.
            case C_VAT:
                row.Cells[C_HAP].Value = WonInput.Fmt(
                    WonInput.Parse(row.Cells[C_AMT].Value) + WonInput.Parse(row.Cells[C_VAT].Value)
                );
                return;
            // Memo edits change no figures.
            case C_MEMO:
                return;
        }

        if (gubun == "반품")
        { /* 부호 재적용 */
            bq = -bq;
            eq = -eq;
        }
        row.Cells[C_BOXQ].Value = FmtN(bq);
        row.Cells[C_EAQ].Value = FmtN(eq);

        // Worked example for a 반품 row: 2 boxes at 10000 become −2, giving a total of
        // QtyRule.Won(−20000) and a negative amount and VAT.
        var total = QtyRule.Won((bq * bg) + (eq * eg));
        decimal amt,
            vat;
        // Order of checks: 미송 and 샘플 zero all amounts first, then only the exact text "과세" splits
        // VAT.
        if (gubun == "미송" || gubun == "샘플")
        {
            amt = 0;
            vat = 0;
            total = 0;
        }
        else if (vatgb == "과세")
        {
            amt = QtyRule.Won(total / 1.1m);
            vat = total - amt;
        }
        else
        {
            amt = total;
            vat = 0;
        }
        // Prices and amounts are written back formatted; zero prices show as blank.
        row.Cells[C_BOXGA].Value = FmtN2(bg);
        row.Cells[C_EAGA].Value = FmtN2(eg);
        row.Cells[C_AMT].Value = WonInput.Fmt(amt);
        row.Cells[C_VAT].Value = WonInput.Fmt(vat);
        row.Cells[C_HAP].Value = WonInput.Fmt(total);
    }

    // ====================================================================
    //  수금 / 저장 / 전표삭제
    // ====================================================================
    private string GubunText() => (cboGubun.Text ?? "").Trim();

    /// <summary>
    /// Both conversions only trim, so grid text and the stored gubun_120 value are the same
    /// strings.
    /// </summary>
    private static string GubunToDb(string? ui) => (ui ?? "").Trim();

    private static string GubunToUi(string? db) => (db ?? "").Trim();

    /// <summary>단위(char(3)) — 비 ASCII 문자가 있거나 3자를 넘으면 EA.</summary>
    private static string SafeDanwi(string? d)
    {
        // Worked examples: "ea" becomes "EA", "BOXX" is over three characters and gives "EA", and
        // any character above code 127 also gives "EA".
        d = (d ?? "").Trim();
        if (d.Length == 0)
            return "EA";
        foreach (var ch in d)
            if (Strings.AscW(ch) > 127)
                return "EA";
        return d.Length <= 3 ? d.ToUpper() : "EA";
    }

    /// <summary>char(n) 컬럼 길이에 맞춰 한글 2바이트 기준으로 자른다.</summary>
    private static string SafeText(string? s, int maxBytes)
    {
        // Counts characters above code 127 as two bytes and ASCII as one, stopping before the
        // character that would pass maxBytes: with maxBytes 5, three Hangul syllables keep only
        // the first two.
        s ??= "";
        var sb = new System.Text.StringBuilder();
        int bytes = 0;
        foreach (var ch in s)
        {
            int w = Strings.AscW(ch) > 127 ? 2 : 1;
            if (bytes + w > maxBytes)
                break;
            sb.Append(ch);
            bytes += w;
        }
        return sb.ToString();
    }

    private static decimal NumOf(TextBox tb) => ParseN(tb.Text);

    private static decimal ParseN(object? v)
    {
        // Null and DBNull give 0; commas are removed before parsing, and text that still does not
        // parse also gives 0, so "1,234" gives 1234 and "" gives 0.
        if (v == null || v == DBNull.Value)
            return 0;
        return decimal.TryParse(v.ToString()!.Replace(",", "").Trim(), out var d) ? d : 0;
    }

    private string CurAcYmd()
    {
        // Each part is trimmed and zero-padded on the left, so month "3" becomes "03"; the result
        // is not validated here, which is why callers check it with IsYmd8 or TryParseExact.
        var y = txtYY.Text.Trim().PadLeft(4, '0');
        var m = txtMM.Text.Trim().PadLeft(2, '0');
        var dd = txtDD.Text.Trim().PadLeft(2, '0');
        return y + m + dd;
    }

    /// <summary>
    /// A query error, a NULL or no row all return 0, so a failing balance query shows as zero
    /// instead of stopping the search.
    /// </summary>
    private static decimal ScalarD(SqlConnection cn, string sql, object? prm)
    {
        try
        {
            return cn.ExecuteScalar<decimal?>(sql, prm) ?? 0;
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// A missing row or an unlisted field name gives 0.
    /// </summary>
    private static decimal PayVal(PayRow? p, string which) =>
        p == null
            ? 0
            : (
                which switch
                {
                    "kum" => p.kum ?? 0,
                    "cash" => p.cash ?? 0,
                    "card" => p.card ?? 0,
                    "bank" => p.bank ?? 0,
                    "halin" => p.halin ?? 0,
                    _ => 0,
                }
            );

    /// <summary>
    /// Zero shows as an empty string and up to two decimals are kept: 1234.5 shows as "1,234.5".
    /// ParseN reads the blank back as 0.
    /// </summary>
    private static string FmtN(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    private static string FmtN(decimal? v) => FmtN(v ?? 0);

    /// <summary>
    /// Same format as FmtN; used for prices.
    /// </summary>
    private static string FmtN2(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    /// <summary>
    /// Shows a not-yet-available message naming the feature.
    /// </summary>
    private void NotYet(string feat, int phase) =>
        MessageBox.Show(
            $"{feat} 기능은 추후 단계에서 구현 예정입니다.",
            Text,
            MessageBoxButtons.OK,
            MessageBoxIcon.Information
        );

    // ==================== 버튼 이벤트 ====================
    private void btnSearch_Click(object? s, EventArgs e) => ProSearch();

    private void btnNew_Click(object? s, EventArgs e) => ProNew();

    private void btnSave_Click(object? s, EventArgs e) => DoSave();

    private void btnDelete_Click(object? s, EventArgs e) => DoDelete();

    private void btnPrint_Click(object? s, EventArgs e) => DoPrint();

    private void btnExcel_Click(object? s, EventArgs e) => NotYet("엑셀 출력", 3);

    private void DoPrint()
    {
        // The printer setup dialog opens before the not-available message.
        AppGlobals.ShowPrinterSetupDialog(this);
        NotYet("거래명세서 인쇄", 3);
    }

    private void btnPrintSetup_Click(object? s, EventArgs e) =>
        AppGlobals.ShowPrinterSetupDialog(this);

    private void btnClose_Click(object? s, EventArgs e) => Close();

    private void btnDealList_Click(object? s, EventArgs e) => NotYet("명세서목록 검색", 2);

    private void DoSave()
    {
        // EndEdit commits a cell still being edited so its value is part of the save.
        dgv.EndEdit();
        if (VisibleRowCount() == 0)
        {
            MessageBox.Show("저장할 명세가 없습니다.", Text);
            return;
        }
        if (
            MessageBox.Show(
                "저장 하겠습니까?",
                Text,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question
            ) == DialogResult.Yes
        )
            ProSaveAll();
    }

    private void DoDelete()
    {
        // Voucher deletion needs a customer and a confirmation before ProDeleteJun runs.
        if (txtCustCd.Text.Trim().Length == 0)
            return;
        if (
            DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question)
            == DialogResult.Yes
        )
            ProDeleteJun();
    }

    // --- 금액칸 : 포커스 = 콤마 제거 후 전체선택, 이탈 = 3자리 콤마 ---
    private void Money_Enter(object? sender, EventArgs e)
    {
        if (sender is TextBox tb)
        {
            // Entering a payment box strips commas so the number can be typed over; Money_Leave
            // formats it again.
            tb.Text = (tb.Text ?? "").Replace(",", "").Trim();
            tb.SelectAll();
        }
    }

    private void Money_Leave(object? sender, EventArgs e)
    {
        if (sender is TextBox tb)
            tb.Text = WonInput.Fmt(WonInput.Parse(tb.Text));
    }

    // --- 수금 칸 : Enter=다음칸 ---
    private void txtCash_KeyDown(object? sender, KeyEventArgs e)
    {
        // Each Enter in the payment boxes refreshes the current balance before moving on, in the
        // order cash, bank, card, discount.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            RecalcGridTotals();
            txtBank.Focus();
            txtBank.SelectAll();
        }
    }

    private void txtBank_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            RecalcGridTotals();
            txtCard.Focus();
            txtCard.SelectAll();
        }
    }

    private void txtCard_KeyDown(object? sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            RecalcGridTotals();
            txtHal.Focus();
            txtHal.SelectAll();
        }
    }

    private void txtHal_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter on the discount is the payment save point: after recalculating, and with a
        // customer chosen, a confirmed save replaces this voucher's WJ140 amounts with the four
        // boxes.
        if (e.KeyCode != Keys.Enter)
            return;
        e.SuppressKeyPress = true;
        RecalcGridTotals();
        if (txtCustCd.Text.Trim().Length == 0)
        {
            txtJpNm.Focus();
            return;
        }
        if (
            MessageBox.Show(
                "이미 입력된 수금과 할인은 현재 입력한 금액으로 대체 저장됩니다. 저장하겠습니까?",
                Text,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question
            ) == DialogResult.Yes
        )
            ProSaveWJ140();
        txtJpNm.Focus();
    }

    // --- 권한 체크 : 1 magam 2 junsave 3 junprt 4 outsave 5 outprt 6 segum ---
    private static bool ChkSep020(int gubun)
    {
        // Two fixed employee codes pass every check without a lookup.
        var emp = AppGlobals.EmpCd.Trim().ToUpper();
        if (emp == "QUATAFEN" || emp == "1000")
            return true;
        // Check numbers map to permission columns of SEP020; an unknown number is refused.
        var col = gubun switch
        {
            1 => "magam_020",
            2 => "junsave_020",
            3 => "junprt_020",
            4 => "outsave_020",
            5 => "outprt_020",
            6 => "segum_020",
            _ => null,
        };
        if (col == null)
            return false;
        try
        {
            using var cn = DbHelper.GetMainConnection();
            // Permission is granted only when the column value is exactly 1; no row, NULL, another
            // value or a query error all deny.
            return cn.ExecuteScalar<int?>(
                    $"SELECT {col} FROM SEP020 WHERE sacd_020=@C",
                    new { C = AppGlobals.EmpCd }
                )
                == 1;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Opens its own connection outside any transaction and returns 0 on error or NULL.
    /// </summary>
    private static int ScalarI(string sql, object? prm)
    {
        try
        {
            using var cn = DbHelper.GetMainConnection();
            return cn.ExecuteScalar<int?>(sql, prm) ?? 0;
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// Validates the joined date text before any write.
    /// </summary>
    private static bool IsYmd8(string s) =>
        DateTime.TryParseExact(
            s,
            "yyyyMMdd",
            System.Globalization.CultureInfo.InvariantCulture,
            System.Globalization.DateTimeStyles.None,
            out _
        );

    /// <summary>
    /// Turns an 8-character yyyyMMdd string into yy-MM-dd by dropping the first two digits; other
    /// lengths come back unchanged.
    /// </summary>
    private static string YmdDash(string s) =>
        s.Length == 8 ? s.Substring(2, 2) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2) : s;

    /// <summary>저장/삭제 공통 검사 (정산마감, 명세서 발행, 출고 확정).</summary>
    private bool PassSaveGates(string acymd, string custcd, int junno)
    {
        // Three gates in order, each bypassed by its own permission: a closed day (magam_970 at
        // least 1), a printed voucher (prtcnt_1201 at least 1), and a non-zero 차수. The first
        // failing gate shows its message, moves focus and returns false.
        if (
            !ChkSep020(1)
            && ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { Y = acymd }) >= 1
        )
        {
            MessageBox.Show(YmdDash(acymd) + " 정산마감 되었습니다. 작업 권한 없습니다.", Text);
            txtDD.Focus();
            return false;
        }
        if (
            !ChkSep020(2)
            && ScalarI(
                "SELECT prtcnt_1201 FROM WJ1201 WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                new
                {
                    SAUP = AppGlobals.SaupCd,
                    Y = acymd,
                    C = custcd,
                    J = junno,
                }
            )
                >= 1
        )
        {
            MessageBox.Show("거래명세서 발행 된 전표로 수정 불가합니다.", Text);
            txtCustNm.Focus();
            return false;
        }
        // 차수가 있는(출고 확정) 전표는 출고권한 없이 수정 불가
        if ((int)Math.Round(Val((cboChasu.Text ?? "").Trim())) != 0 && !ChkSep020(4))
        {
            MessageBox.Show("출고 확정 자료로 전표 수정 할 수 없습니다.", Text);
            txtCustNm.Focus();
            return false;
        }
        return true;
    }

    /// <summary>WJ120 1행 INSERT. 트랜잭션/커밋은 호출부에서 처리한다.</summary>
    private static void InsertWj120(
        SqlConnection cn,
        SqlTransaction tx,
        string acymd,
        string custcd,
        int junno,
        int seq,
        string jpcd,
        string danwi,
        decimal cnt,
        decimal boxq,
        decimal eaq,
        decimal ibboxga,
        decimal ibeaga,
        decimal slboxga,
        decimal sleaga,
        decimal amt,
        decimal vat,
        decimal hap,
        decimal ibamt,
        decimal ibvat,
        decimal ibhap,
        string? center,
        string? gubun,
        string? vatgb,
        string? buse,
        string? sacd,
        int chasu,
        string? dangb,
        string? memo,
        bool includePrt,
        string? posno = null
    )
    {
        // Unit and memo are cleaned to fit their columns before the SQL is built; memo is cut to
        // 100 bytes by SafeText.
        danwi = SafeDanwi(danwi);
        memo = SafeText(memo, 100);
        // posno 미지정 시 AppGlobals.PosNo
        posno ??= AppGlobals.PosNo;
        // Prt_120 은 includePrt 일 때만 넣는다(아니면 컬럼 DEFAULT).
        var cols =
            "saup_120,ymd_120,posno_120,login_120,custcd_120,junno_120,dno_120,seq_120,"
            + "jpcd_120,danwi_120,cnt_120,boxqty_120,eaqty_120,ibboxga_120,ibeaga_120,"
            + "slboxga_120,sleaga_120,amt_120,vat_120,hap_120,ibamt_120,ibvat_120,ibhap_120,"
            + "center_120,gubun_120,vatgb_120,chk_120,buse_120,sacd_120,chasu_120,dangb_120,memo_120,";
        // dno_120 is always 'C' and chk_120 always 0 for rows inserted here; the value list must
        // stay in the same order as the column list.
        var vals =
            "@SAUP,@ymd,@posno,@user,@cust,@junno,'C',@seq,@jpcd,@danwi,@cnt,@boxq,@eaq,"
            + "@ibboxga,@ibeaga,@slboxga,@sleaga,@amt,@vat,@hap,@ibamt,@ibvat,@ibhap,"
            + "@center,@gubun,@vatgb,0,@buse,@sacd,@chasu,@dangb,@memo,";
        // Prt_120 gets '오전' only for full grid saves; single-line saves leave it to the column
        // default.
        if (includePrt)
        {
            cols += "Prt_120,";
            vals += "'오전',";
        }
        cols += "sys_user,sys_insert,sys_update,sys_delete";
        vals +=
            "@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20)";
        // Runs on the caller's transaction, so nothing is visible until the caller commits. Every
        // timestamp column gets GETDATE as style-20 text.
        cn.Execute(
            "INSERT INTO WJ120 (" + cols + ") VALUES (" + vals + ")",
            new
            {
                SAUP = AppGlobals.SaupCd,
                ymd = acymd,
                posno,
                cust = custcd,
                user = AppGlobals.EmpCd,
                junno,
                seq,
                jpcd,
                danwi,
                cnt,
                boxq,
                eaq,
                ibboxga,
                ibeaga,
                slboxga,
                sleaga,
                amt,
                vat,
                hap,
                ibamt,
                ibvat,
                ibhap,
                center,
                gubun,
                vatgb,
                buse,
                sacd,
                chasu,
                dangb,
                memo,
            },
            tx
        );
    }

    private static void ReadIbGa(
        SqlConnection cn,
        SqlTransaction tx,
        string jpcd,
        out decimal ibboxga,
        out decimal ibeaga,
        out decimal boxCnt
    )
    {
        // Reads cost prices and box count from the product master inside the transaction; an
        // unknown product gives a default tuple whose nulls become 0.
        var ag = cn.QueryFirstOrDefault<(
            decimal? eaga,
            decimal? boxga,
            decimal? cnt
        )>("SELECT eagaa_020, boxgaa_020, cnt_020 FROM WJ020 WHERE jpcd_020=@J", new { J = jpcd }, tx);
        ibeaga = ag.eaga ?? 0;
        ibboxga = ag.boxga ?? 0;
        boxCnt = ag.cnt ?? 0;
        // A missing, zero or negative box count is stored as 1.
        if (boxCnt <= 0)
            boxCnt = 1;
    }

    private static void CalcIb(
        decimal ibboxga,
        decimal ibeaga,
        decimal boxq,
        decimal eaq,
        bool taxable,
        out decimal ibamt,
        out decimal ibvat,
        out decimal ibhap
    )
    {
        // Cost total for the line; a taxable amount is truncated, so ibhap 1000 gives ibamt 909
        // and ibvat 91. Non-taxable lines carry no VAT.
        ibhap = QtyRule.Won((ibboxga * boxq) + (ibeaga * eaq));
        if (taxable)
        {
            ibamt = Math.Truncate(ibhap / 1.1m);
            ibvat = ibhap - ibamt;
        }
        else
        {
            ibvat = 0;
            ibamt = ibhap;
        }
    }

    /// <summary>
    /// 입력 행을 WJ120 에 즉시 INSERT 하고, 첫 행이면 WJ1201 을 갱신한다.
    /// 커밋 후 집계 프로시저와 로그를 실행한다.
    /// </summary>
    private bool SaveLineImmediate(
        string jpcd,
        string danwi,
        string gubun,
        decimal cnt,
        decimal boxq,
        decimal boxga,
        decimal eaq,
        decimal eaga,
        decimal amt,
        decimal vat,
        decimal hap,
        string vatgb,
        string memo,
        bool isFirst
    )
    {
        // Validates date, customer and quantities, passes the gates, then inserts one WJ120 row
        // with the next seq in its own transaction, allocating the voucher number if needed.
        var acymd = CurAcYmd();
        if (!IsYmd8(acymd))
        {
            MessageBox.Show("매출일이 잘못되었습니다.", Text);
            return false;
        }

        var custcd = txtCustCd.Text.Trim();
        if (custcd.Length == 0)
            return false;
        // A line with no quantity reports success without writing anything, so the caller still
        // clears the entry row.
        if (boxq == 0 && eaq == 0)
            return true; // 수량 없는 행은 저장하지 않음

        int junno = (int)Math.Round(Val((cboJunNo.Text ?? "").Trim()));
        // Gates run before any number is allocated, so a blank voucher number is checked as 0.
        if (!PassSaveGates(acymd, custcd, junno))
            return false;

        var center = CodeOf(cboCenterCd);
        var buse = CodeOf(cboBuseCd);
        var sacd = CodeOf(cboSaCd);
        int chasu = (int)Math.Round(Val((cboChasu.Text ?? "").Trim()));
        var dangb = (cboDanGb.Text ?? "").Trim().ToUpper();
        if (gubun.Length == 0)
            gubun = hap < 0 ? "반품" : "매출";
        if (danwi.Length == 0)
            danwi = "EA";
        // A non-zero VAT forces 과세 even if the tax box says otherwise.
        vatgb = (vat != 0 || (vatgb ?? "").Trim() == "과세") ? "과세" : "면세";
        if (gubun == "미송" || gubun == "샘플")
        {
            amt = 0;
            vat = 0;
            hap = 0; // 미송·샘플은 금액 0원
        }

        try
        {
            using var cn = DbHelper.GetMainConnection();
            // Cost read, number allocation, seq allocation, row insert and header upsert share
            // this transaction, so a failure rolls all of them back when the uncommitted
            // transaction is disposed.
            using (var tx = cn.BeginTransaction())
            {
                // The cnt stored on the row is this box count from WJ020, not the cnt argument
                // passed in.
                ReadIbGa(cn, tx, jpcd, out var ibboxga, out var ibeaga, out var boxCnt);
                CalcIb(ibboxga, ibeaga, boxq, eaq, vatgb == "과세", out var ibamt, out var ibvat, out var ibhap);
                // Cost amounts are zeroed too for 미송 and 샘플, so those lines add nothing to either
                // total.
                if (gubun == "미송" || gubun == "샘플")
                {
                    ibamt = 0;
                    ibvat = 0;
                    ibhap = 0;
                }

                // Number 0 (blank text) gets MAX+1 for the date and customer, read inside the
                // transaction, and the combo shows it without starting a search.
                if (junno == 0)
                {
                    junno =
                        cn.ExecuteScalar<int?>(
                            "SELECT ISNULL(MAX(junno_120),0)+1 FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C",
                            new
                            {
                                SAUP = AppGlobals.SaupCd,
                                Y = acymd,
                                C = custcd,
                            },
                            tx
                        ) ?? 1;
                    _suppressJun = true;
                    cboJunNo.Text = junno.ToString();
                    _suppressJun = false;
                }
                int seq =
                    cn.ExecuteScalar<int?>(
                        "SELECT ISNULL(MAX(seq_120),0)+1 FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                        new
                        {
                            SAUP = AppGlobals.SaupCd,
                            Y = acymd,
                            C = custcd,
                            J = junno,
                        },
                        tx
                    ) ?? 1;
                InsertWj120(
                    cn,
                    tx,
                    acymd,
                    custcd,
                    junno,
                    seq,
                    jpcd,
                    danwi,
                    boxCnt,
                    boxq,
                    eaq,
                    ibboxga,
                    ibeaga,
                    boxga,
                    eaga,
                    amt,
                    vat,
                    hap,
                    ibamt,
                    ibvat,
                    ibhap,
                    center,
                    GubunToDb(gubun),
                    vatgb,
                    buse,
                    sacd,
                    chasu,
                    dangb,
                    memo,
                    false
                );

                // Only the first line writes the WJ1201 header.
                if (isFirst)
                    UpsertWJ1201(cn, tx, acymd, custcd, junno);

                // Once committed, the line stays saved even if the procedures below fail; their
                // errors are only logged.
                tx.Commit();
            }

            // 커밋 후 집계 프로시저. 실패해도 전표 행은 이미 커밋됨.
            try
            {
                // After the commit, on the same connection: pg_WJ320_summary for the customer,
                // pg_WJ310_sum for this center and product, pg_WJ030_ymd with '2', then the log
                // row.
                cn.Execute(
                    "EXEC pg_WJ320_summary @S,@Y,@C,@U",
                    new
                    {
                        S = AppGlobals.SaupCd,
                        Y = acymd,
                        C = custcd,
                        U = AppGlobals.EmpCd,
                    }
                );
                cn.Execute(
                    "EXEC pg_WJ310_sum @S,@Y,@Ce,@J,@U",
                    new
                    {
                        S = AppGlobals.SaupCd,
                        Y = acymd,
                        Ce = center,
                        J = jpcd,
                        U = AppGlobals.EmpCd,
                    }
                );
                cn.Execute(
                    "EXEC pg_WJ030_ymd @S,'2',@C,@U",
                    new
                    {
                        S = AppGlobals.SaupCd,
                        C = custcd,
                        U = AppGlobals.EmpCd,
                    }
                );
                SaveLog(cn, null, acymd, "ProSaveMax", custcd, junno);
            }
            catch (Exception exMax)
            {
                ErrorLogger.Log("frmDN1206.SaveLineImmediate.proc", exMax);
            }

            // Returns true even when a procedure failed, since the line itself was committed.
            return true;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1206.SaveLineImmediate", ex);
            MessageBox.Show("저장 오류: " + ex.Message, Text);
            return false;
        }
    }

    /// <summary>거래처 구분이 '직판'(WJ060) / '중상'·'영업'(WJ061)일 때 거래처 단가를 갱신한다.</summary>
    private void SaveSpecialPrice(string jpcd, decimal boxga, decimal eaga)
    {
        // Writes the entered prices back as this customer's price for the product, chosen by the
        // type label: 직판 uses WJ060, 중상 and 영업 use WJ061, any other value writes nothing.
        var manage = (lblCustMg.Text ?? "").Trim();
        var custcd = txtCustCd.Text.Trim();
        if (custcd.Length == 0 || jpcd.Length == 0)
            return;
        try
        {
            using var cn = DbHelper.GetMainConnection();
            using var tx = cn.BeginTransaction();
            if (manage == "직판")
            {
                // 박스단가가 있으면 boxga_060, 아니면 eaga_060
                var colCheck = boxga != 0 ? "boxga_060=@B" : "eaga_060=@E";
                // Updates only one column: the box price when it is non-zero, otherwise the unit
                // price.
                var n = cn.Execute(
                    $"UPDATE WJ060 SET {colCheck}, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_060=@SAUP AND custcd_060=@C AND jpcd_060=@J",
                    new
                    {
                        SAUP = AppGlobals.SaupCd,
                        B = boxga,
                        E = eaga,
                        U = AppGlobals.EmpCd,
                        C = custcd,
                        J = jpcd,
                    },
                    tx
                );
                // No existing row means an insert, which stores both prices.
                if (n <= 0)
                    cn.Execute(
                        "INSERT INTO WJ060 (saup_060,custcd_060,jpcd_060,boxga_060,eaga_060,sys_user,sys_insert,sys_update,sys_delete) "
                            + "VALUES (@SAUP,@C,@J,@B,@E,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                        new
                        {
                            SAUP = AppGlobals.SaupCd,
                            C = custcd,
                            J = jpcd,
                            B = boxga,
                            E = eaga,
                            U = AppGlobals.EmpCd,
                        },
                        tx
                    );
            }
            else if (manage == "중상" || manage == "영업")
            {
                // WJ061 updates both prices together.
                var n = cn.Execute(
                    "UPDATE WJ061 SET boxga_061=@B, eaga_061=@E, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_061=@SAUP AND custcd_061=@C AND jpcd_061=@J",
                    new
                    {
                        SAUP = AppGlobals.SaupCd,
                        B = boxga,
                        E = eaga,
                        U = AppGlobals.EmpCd,
                        C = custcd,
                        J = jpcd,
                    },
                    tx
                );
                if (n <= 0)
                    cn.Execute(
                        "INSERT INTO WJ061 (saup_061,custcd_061,jpcd_061,boxga_061,eaga_061,sys_user,sys_insert,sys_update,sys_delete) "
                            + "VALUES (@SAUP,@C,@J,@B,@E,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                        new
                        {
                            SAUP = AppGlobals.SaupCd,
                            C = custcd,
                            J = jpcd,
                            B = boxga,
                            E = eaga,
                            U = AppGlobals.EmpCd,
                        },
                        tx
                    );
            }
            // Errors are logged only, so a failed price update does not undo the already saved
            // line.
            tx.Commit();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1206.SaveSpecialPrice", ex);
        }
    }

    /// <summary>
    /// 전표 헤더(WJ1201) 갱신: 첫 행 품명(+ "외 n건")과 메모를 UPDATE, 없으면 INSERT.
    /// </summary>
    private void UpsertWJ1201(SqlConnection cn, SqlTransaction tx, string acymd, string custcd, int junno)
    {
        // Header text is the first data row's product name, with "외", the row count and "건"
        // appended when there are several rows: three rows named A, B and C give "A외3건".
        int cnt = VisibleRowCount();
        string item = "";
        if (cnt > 0)
        {
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (!r.IsNewRow)
                {
                    item = (r.Cells[C_JPNM].Value ?? "").ToString()?.Trim() ?? "";
                    break;
                }
            }
            if (cnt > 1)
                item = item + "외" + cnt + "건";
        }
        var memo = (cboMemo.Text ?? "").Trim();
        item = SafeText(item, 100); // char(100) 경계
        memo = SafeText(memo, 100);
        // delchk_1201 becomes 1 when the grid is empty and 0 otherwise, so saving rows into a
        // deleted voucher clears its deleted mark.
        var n = cn.Execute(
            "UPDATE WJ1201 SET delchk_1201=@dc, item_1201=@it, memo_1201=@memo, sys_delete=@user, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
            new
            {
                SAUP = AppGlobals.SaupCd,
                dc = cnt <= 0 ? 1 : 0,
                it = item,
                memo,
                user = AppGlobals.EmpCd,
                Y = acymd,
                C = custcd,
                J = junno,
            },
            tx
        );
        // No header yet: one is inserted with the next ymdseq_1201 for the day across all
        // customers, and zero sale and kum.
        if (n <= 0)
        {
            var ymdSeq =
                cn.ExecuteScalar<int?>(
                    "SELECT ISNULL(MAX(ymdseq_1201),0)+1 FROM WJ1201 WHERE saup_1201=@SAUP AND ymd_1201=@Y",
                    new { SAUP = AppGlobals.SaupCd, Y = acymd },
                    tx
                ) ?? 1;
            cn.Execute(
                "INSERT INTO WJ1201 (saup_1201,ymd_1201,ymdseq_1201,custcd_1201,junno_1201,item_1201,sale_1201,kum_1201,memo_1201,sys_user,sys_insert,sys_update,sys_delete) "
                    + "VALUES (@SAUP,@Y,@seq,@C,@J,@it,0,0,@memo,@user,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),@user)",
                new
                {
                    SAUP = AppGlobals.SaupCd,
                    Y = acymd,
                    seq = ymdSeq,
                    C = custcd,
                    J = junno,
                    it = item,
                    memo,
                    user = AppGlobals.EmpCd,
                },
                tx
            );
        }
    }

    /// <summary>작업 로그(WJ950) INSERT. 실패는 무시한다.</summary>
    private static void SaveLog(
        SqlConnection cn,
        SqlTransaction? tx,
        string ymd,
        string action,
        string custcd,
        int junno
    )
    {
        try
        {
            // Records the action name with saup, date, user, customer and voucher number; any
            // failure is swallowed so logging never stops a save.
            cn.Execute(
                "INSERT INTO WJ950 (saup_950,ymd_950,sacd_950,pgid_950,gubun_950,custcd_950,junno_950,sys_user,sys_insert,sys_update,sys_delete) "
                    + "VALUES (@SAUP,@Y,@U,'frmDN1206',@G,@C,@J,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                new
                {
                    SAUP = AppGlobals.SaupCd,
                    Y = ymd,
                    U = AppGlobals.EmpCd,
                    G = action,
                    C = custcd,
                    J = junno,
                },
                tx
            );
        }
        catch
        {
            /* 로그 실패는 무시 */
        }
    }

    private void ProSaveAll()
    {
        // After a successful full save the voucher is reloaded so totals and balances come from
        // the database.
        if (SaveGridCore(true))
        {
            ProSearch();
            txtCustNm.Focus();
            txtCustNm.SelectAll();
        }
    }

    // 저장 코어 — 기존 전표행 DELETE 후 그리드 행 재INSERT. showStatus=true 이면 상태줄에 "저장 완료" 표시
    private bool SaveGridCore(bool showStatus)
    {
        // Full rewrite: deletes every WJ120 row of the voucher and reinserts the grid rows with
        // fresh seq values in one transaction, then rewrites the header.
        var acymd = CurAcYmd();
        if (!IsYmd8(acymd))
        {
            MessageBox.Show("매출일이 잘못되었습니다.", Text);
            return false;
        }
        var custcd = txtCustCd.Text.Trim();
        if (custcd.Length == 0)
            return false;
        int junno = (int)Math.Round(Val((cboJunNo.Text ?? "").Trim()));
        // A blank number gets MAX+1 through ScalarI, outside the transaction that follows.
        if (junno == 0)
        {
            // 신규 전표번호 = MAX(junno)+1
            junno =
                ScalarI(
                    "SELECT ISNULL(MAX(junno_120),0)+1 FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C",
                    new
                    {
                        SAUP = AppGlobals.SaupCd,
                        Y = acymd,
                        C = custcd,
                    }
                );
        }
        // Gates are checked with the final number, so a new number is checked against its own
        // header row.
        if (!PassSaveGates(acymd, custcd, junno))
            return false;

        var center = CodeOf(cboCenterCd);
        var buse = CodeOf(cboBuseCd);
        var sacd = CodeOf(cboSaCd);
        int chasu = (int)Math.Round(Val((cboChasu.Text ?? "").Trim()));
        var dangb = (cboDanGb.Text ?? "").Trim().ToUpper();

        try
        {
            Cursor = Cursors.WaitCursor;
            using var cn = DbHelper.GetMainConnection();
            using (var tx = cn.BeginTransaction())
            {
                // The combo shows the number being saved without starting a search.
                _suppressJun = true;
                cboJunNo.Text = junno.ToString();
                _suppressJun = false;

                // Deleting first and reinserting leaves the database holding exactly the grid's
                // rows; an empty grid leaves the voucher with no lines and a header marked
                // deleted.
                cn.Execute(
                    "DELETE FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                    new
                    {
                        SAUP = AppGlobals.SaupCd,
                        Y = acymd,
                        C = custcd,
                        J = junno,
                    },
                    tx
                );

                // seq counts only written rows: a grid of A, a zero-quantity row, then B stores A
                // as 1 and B as 2.
                int seq = 0;
                decimal ibboxga,
                    ibeaga,
                    boxCnt,
                    ibamt,
                    ibvat,
                    ibhap;
                foreach (DataGridViewRow dr in dgv.Rows)
                {
                    if (dr.IsNewRow)
                        continue;
                    seq++;
                    var jpcd = (dr.Cells[C_JPCD].Value ?? "").ToString()?.Trim() ?? "";
                    var danwi = (dr.Cells[C_DANWI].Value ?? "").ToString()?.Trim() ?? "";
                    var gubun = (dr.Cells[C_GUBUN].Value ?? "").ToString()?.Trim() ?? "";
                    decimal cnt = ParseN(dr.Cells[C_CNT].Value);
                    decimal boxq = ParseN(dr.Cells[C_BOXQ].Value);
                    decimal boxga = ParseN(dr.Cells[C_BOXGA].Value);
                    decimal eaq = ParseN(dr.Cells[C_EAQ].Value);
                    decimal eaga = ParseN(dr.Cells[C_EAGA].Value);
                    decimal amt = WonInput.Parse(dr.Cells[C_AMT].Value);
                    decimal vat = WonInput.Parse(dr.Cells[C_VAT].Value);
                    decimal hap = WonInput.Parse(dr.Cells[C_HAP].Value);
                    var memo = (dr.Cells[C_MEMO].Value ?? "").ToString()?.Trim() ?? "";
                    if (jpcd.Length == 0 || (boxq == 0 && eaq == 0))
                    {
                        seq--;
                        continue;
                    } // 빈 행/수량 없는 행 스킵

                    if (gubun.Length == 0)
                        gubun = hap < 0 ? "반품" : "매출";
                    if (danwi.Length == 0)
                        danwi = "EA";
                    // Tax type is decided again per row: any non-zero VAT or a 과세 cell makes the
                    // row 과세.
                    var vatgb =
                        (vat != 0 || (dr.Cells[C_VATGB].Value ?? "").ToString()?.Trim() == "과세")
                            ? "과세"
                            : "면세";
                    if (gubun == "미송" || gubun == "샘플")
                    {
                        amt = 0;
                        vat = 0;
                        hap = 0;
                    }

                    // Cost prices are read again from the master for every row, so a full save
                    // refreshes them.
                    ReadIbGa(cn, tx, jpcd, out ibboxga, out ibeaga, out boxCnt);
                    CalcIb(ibboxga, ibeaga, boxq, eaq, vatgb == "과세", out ibamt, out ibvat, out ibhap);
                    if (gubun == "미송" || gubun == "샘플")
                    {
                        ibamt = 0;
                        ibvat = 0;
                        ibhap = 0;
                    }

                    // includePrt true sets Prt_120 on every rewritten row.
                    InsertWj120(
                        cn,
                        tx,
                        acymd,
                        custcd,
                        junno,
                        seq,
                        jpcd,
                        danwi,
                        boxCnt,
                        boxq,
                        eaq,
                        ibboxga,
                        ibeaga,
                        boxga,
                        eaga,
                        amt,
                        vat,
                        hap,
                        ibamt,
                        ibvat,
                        ibhap,
                        center,
                        GubunToDb(gubun),
                        vatgb,
                        buse,
                        sacd,
                        chasu,
                        dangb,
                        memo,
                        true
                    );
                }

                // 첫 행 기준 WJ1201 갱신
                UpsertWJ1201(cn, tx, acymd, custcd, junno);

                // Delete, inserts and header commit together; an error before this point leaves
                // the old rows in place.
                tx.Commit();
            }

            // 후속 프로시저 묶음 — 원장 저장이 커밋된 뒤에 실행한다.
            try
            {
                // After the commit the WJ310 summary runs for the center, then the WJ320 summary
                // and pg_WJ030_ymd '2' for the customer; any failure there is logged and the save
                // still counts as done.
                cn.Execute(
                    "EXEC pg_WJ310_summary @S,@Y,@Ce,@U",
                    new
                    {
                        S = AppGlobals.SaupCd,
                        Y = acymd,
                        Ce = center,
                        U = AppGlobals.EmpCd,
                    }
                );
                cn.Execute(
                    "EXEC pg_WJ320_summary @S,@Y,@C,@U",
                    new
                    {
                        S = AppGlobals.SaupCd,
                        Y = acymd,
                        C = custcd,
                        U = AppGlobals.EmpCd,
                    }
                );
                cn.Execute(
                    "EXEC pg_WJ030_ymd @S,'2',@C,@U",
                    new
                    {
                        S = AppGlobals.SaupCd,
                        C = custcd,
                        U = AppGlobals.EmpCd,
                    }
                );
                SaveLog(cn, null, acymd, "ProSave", custcd, junno);
            }
            catch (Exception exSvc)
            {
                ErrorLogger.Log("frmDN1206.SaveGridCore.proc", exSvc);
            }
            // Callers saving after each grid edit pass false and set their own status text.
            if (showStatus)
                lblStatus.Text = "  저장 완료";
            return true;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1206.SaveGridCore", ex);
            MessageBox.Show("저장 오류: " + ex.Message, Text);
            return false;
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    // --- 수금(WJ140) 저장/갱신 ---
    private void ProSaveWJ140()
    {
        // Saves this voucher's four payment amounts into WJ140, inserting a row the first time and
        // overwriting the amounts after that.
        var acymd = CurAcYmd();
        if (!IsYmd8(acymd))
        {
            MessageBox.Show("매출일이 잘못되었습니다.", Text);
            return;
        }
        var custcd = txtCustCd.Text.Trim();
        if (custcd.Length == 0)
            return;
        int junno = (int)Math.Round(Val((cboJunNo.Text ?? "").Trim()));
        // Only the closing gate applies to payments; printed vouchers and 차수 do not block them.
        if (
            !ChkSep020(1)
            && ScalarI("SELECT magam_970 FROM WJ970 WHERE ymd_970=@Y", new { Y = acymd }) >= 1
        )
        {
            MessageBox.Show(YmdDash(acymd) + " 정산마감 되었습니다. 작업 권한 없습니다.", Text);
            txtDD.Focus();
            return;
        }

        // The four amounts are read once, before the transaction starts.
        decimal cash = WonInput.Parse(txtCash.Text),
            card = WonInput.Parse(txtCard.Text),
            bank = WonInput.Parse(txtBank.Text),
            hal = WonInput.Parse(txtHal.Text);
        try
        {
            using var cn = DbHelper.GetMainConnection();
            using (var tx = cn.BeginTransaction())
            {
                // Counting inside the transaction decides between insert and update.
                int n = cn.ExecuteScalar<int?>(
                    "SELECT COUNT(*) FROM WJ140 WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                    new
                    {
                        SP = AppGlobals.SaupCd,
                        Y = acymd,
                        C = custcd,
                        J = junno,
                    },
                    tx
                )
                    ?? 0;
                // The inserted row stores '매출전표수금' as memo and 'C' as dno_140; kum_140 is not
                // written here.
                if (n <= 0)
                    cn.Execute(
                        "INSERT INTO WJ140 (saup_140,ymd_140,posno_140,login_140,custcd_140,junno_140,dno_140,cash_140,card_140,bank_140,halin_140,memo_140,chk_140,sys_user,sys_insert,sys_update,sys_delete) "
                            + "VALUES (@SP,@Y,@C,@U,@C,@J,'C',@cash,@card,@bank,@hal,'매출전표수금',0,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))",
                        new
                        {
                            SP = AppGlobals.SaupCd,
                            Y = acymd,
                            C = custcd,
                            U = AppGlobals.EmpCd,
                            J = junno,
                            cash,
                            card,
                            bank,
                            hal,
                        },
                        tx
                    );
                else
                    cn.Execute(
                        "UPDATE WJ140 SET cash_140=@cash, card_140=@card, bank_140=@bank, halin_140=@hal, memo_140='매출전표수금', sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_140=@SP AND ymd_140=@Y AND custcd_140=@C AND junno_140=@J",
                        new
                        {
                            SP = AppGlobals.SaupCd,
                            cash,
                            card,
                            bank,
                            hal,
                            U = AppGlobals.EmpCd,
                            Y = acymd,
                            C = custcd,
                            J = junno,
                        },
                        tx
                    );
                // Payment insert or update commits on its own; the procedures below cannot undo
                // it.
                tx.Commit();
            }

            // 수금 저장이 커밋된 뒤에 잔고를 재계산한다.
            try
            {
                // pg_WJ320_summary and pg_WJ030_ymd with '1' run only after the payment commit;
                // failures are logged and the status still reports success.
                cn.Execute(
                    "EXEC pg_WJ320_summary @S,@Y,@C,@U",
                    new
                    {
                        S = AppGlobals.SaupCd,
                        Y = acymd,
                        C = custcd,
                        U = AppGlobals.EmpCd,
                    }
                );
                cn.Execute(
                    "EXEC pg_WJ030_ymd @S,'1',@C,@U",
                    new
                    {
                        S = AppGlobals.SaupCd,
                        C = custcd,
                        U = AppGlobals.EmpCd,
                    }
                );
            }
            catch (Exception exKum)
            {
                ErrorLogger.Log("frmDN1206.ProSaveWJ140.proc", exKum);
            }
            lblStatus.Text = "  수금 저장 완료";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1206.ProSaveWJ140", ex);
            MessageBox.Show("수금 저장 오류: " + ex.Message, Text);
        }
    }

    // --- 전표삭제 : WJ120 DELETE → WJ1201 삭제 표시 → 집계 프로시저 → 로그 ---
    private void ProDeleteJun()
    {
        // Deletes the voucher's lines, marks its header deleted, runs the summaries and reloads
        // the voucher list.
        var acymd = CurAcYmd();
        if (!IsYmd8(acymd))
        {
            MessageBox.Show("매출일이 잘못되었습니다.", Text);
            return;
        }
        var custcd = txtCustCd.Text.Trim();
        if (custcd.Length == 0)
            return;
        int junno = (int)Math.Round(Val((cboJunNo.Text ?? "").Trim()));
        var center = CodeOf(cboCenterCd);
        // The same gates as saving apply to deletion.
        if (!PassSaveGates(acymd, custcd, junno))
            return;

        try
        {
            Cursor = Cursors.WaitCursor;
            using var cn = DbHelper.GetMainConnection();
            using (var tx = cn.BeginTransaction())
            {
                cn.Execute(
                    "DELETE FROM WJ120 WHERE saup_120=@SAUP AND ymd_120=@Y AND custcd_120=@C AND junno_120=@J",
                    new
                    {
                        SAUP = AppGlobals.SaupCd,
                        Y = acymd,
                        C = custcd,
                        J = junno,
                    },
                    tx
                );
                // Marks the header instead of removing it; the deleting user and time go into
                // sys_deluser and sys_delete.
                int n = cn.Execute(
                    "UPDATE WJ1201 SET delchk_1201=1, sys_deluser=@U, sys_delete=CONVERT(varchar(50),GETDATE(),20) WHERE saup_1201=@SAUP AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                    new
                    {
                        SAUP = AppGlobals.SaupCd,
                        U = AppGlobals.EmpCd,
                        Y = acymd,
                        C = custcd,
                        J = junno,
                    },
                    tx
                );
                // If no header existed, a header already marked deleted is inserted so the
                // deletion is still recorded.
                if (n <= 0)
                {
                    var ymdSeq =
                        cn.ExecuteScalar<int?>(
                            "SELECT ISNULL(MAX(ymdseq_1201),0)+1 FROM WJ1201 WHERE saup_1201=@SAUP AND ymd_1201=@Y",
                            new { SAUP = AppGlobals.SaupCd, Y = acymd },
                            tx
                        ) ?? 1;
                    cn.Execute(
                        "INSERT INTO WJ1201 (saup_1201,ymd_1201,ymdseq_1201,custcd_1201,junno_1201,item_1201,sale_1201,kum_1201,memo_1201,sys_user,sys_insert,sys_update,sys_delete,delchk_1201,sys_deluser) "
                            + "VALUES (@SAUP,@Y,@seq,@C,@J,'',0,0,@memo,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),1,@U)",
                        new
                        {
                            SAUP = AppGlobals.SaupCd,
                            Y = acymd,
                            seq = ymdSeq,
                            C = custcd,
                            J = junno,
                            memo = (cboMemo.Text ?? "").Trim(),
                            U = AppGlobals.EmpCd,
                        },
                        tx
                    );
                }
                tx.Commit();
            }

            // 후속 프로시저 묶음 — 원장 삭제가 커밋된 뒤에 실행한다.
            try
            {
                // Both pg_WJ030_ymd variants, '1' and '2', run after a deletion, while saves run
                // only one of them.
                cn.Execute(
                    "EXEC pg_WJ310_summary @S,@Y,@Ce,@U",
                    new
                    {
                        S = AppGlobals.SaupCd,
                        Y = acymd,
                        Ce = center,
                        U = AppGlobals.EmpCd,
                    }
                );
                cn.Execute(
                    "EXEC pg_WJ320_summary @S,@Y,@C,@U",
                    new
                    {
                        S = AppGlobals.SaupCd,
                        Y = acymd,
                        C = custcd,
                        U = AppGlobals.EmpCd,
                    }
                );
                cn.Execute(
                    "EXEC pg_WJ030_ymd @S,'1',@C,@U",
                    new
                    {
                        S = AppGlobals.SaupCd,
                        C = custcd,
                        U = AppGlobals.EmpCd,
                    }
                );
                cn.Execute(
                    "EXEC pg_WJ030_ymd @S,'2',@C,@U",
                    new
                    {
                        S = AppGlobals.SaupCd,
                        C = custcd,
                        U = AppGlobals.EmpCd,
                    }
                );
                SaveLog(cn, null, acymd, "ProDelete", custcd, junno);
            }
            catch (Exception exDel)
            {
                ErrorLogger.Log("frmDN1206.ProDeleteJun.proc", exDel);
            }

            // The screen is cleared only after the commit succeeded.
            dgv.Rows.Clear();
            RecalcGridTotals();
            lblStatus.Text = "  전표 삭제 완료";
            // Reloading the list proposes the next free number; the deleted number drops out
            // because its lines are gone.
            LoadJunList();
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN1206.ProDeleteJun", ex);
            MessageBox.Show("삭제 오류: " + ex.Message, Text);
        }
        finally
        {
            Cursor = Cursors.Default;
        }
    }

    // ====================================================================
    //  창 위치 / 크기 레지스트리 저장·복원  (HKCU\SOFTWARE\QUATAFEN\SETTINGS\frmDN1206)
    // ====================================================================
    private void SaveSettings()
    {
        try
        {
            // CreateSubKey opens or creates the key under HKEY_CURRENT_USER; the four bounds are
            // stored as DWORD values.
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key is null)
                return;
            key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch
        { /* 설정 저장 실패는 무시 */
        }
    }

    private void RestoreSettings()
    {
        try
        {
            // Without a saved key the form keeps the size set in InitializeComponent_Impl.
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key is null)
                return;
            // Defaults apply per missing value, and width and height are never below MinimumSize,
            // so a stored width of 800 becomes 1480.
            SetBounds(
                Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1600)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 860)), MinimumSize.Height)
            );
        }
        catch
        { /* 설정 복원 실패는 무시 */
        }
    }

    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        try
        {
            // components is disposed only when set; controls in the form's Controls collection are
            // disposed by the base Form.
            if (disposing && components != null)
                components.Dispose();
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Kept empty; all controls are built in InitializeComponent_Impl.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent() { }

    // ====================================================================
    //  컨트롤 생성
    // ====================================================================
    private void InitializeComponent_Impl()
    {
        // Creating each control through its property setter is what attaches that control's event
        // handlers.
        tsMain = new ToolStrip();
        btnNew = new ToolStripButton();
        btnSave = new ToolStripButton();
        btnDelete = new ToolStripButton();
        btnSearch = new ToolStripButton();
        btnPrint = new ToolStripButton();
        btnExcel = new ToolStripButton();
        btnPrintSetup = new ToolStripButton();
        btnClose = new ToolStripButton();

        pnlSearch = new Panel();
        txtYY = new TextBox();
        txtMM = new TextBox();
        txtDD = new TextBox();
        txtCustNm = new TextBox();
        txtCustCd = new TextBox();
        btnPickCust = new Button();
        btnDealList = new Button();
        cboJunNo = new ComboBox();
        cboChasu = new TextBox();
        cboCenterCd = new ComboBox();
        cboBuseCd = new ComboBox();
        cboSaCd = new ComboBox();
        cboCarCd = new ComboBox();
        txtTelNo1 = new TextBox();
        txtTelNo2 = new TextBox();
        txtFaxNo = new TextBox();
        cboMemo = new ComboBox();
        cboDanGb = new ComboBox();
        lblCustMg = new Label();
        txtJpNm = new TextBox();
        txtJpCd = new TextBox();
        txtBar = new TextBox();
        txtUnit = new TextBox();
        txtDanwi = new TextBox();
        txtLot = new TextBox();
        cboGubun = new ComboBox();
        txtCnt = new TextBox();
        cboDanwi = new ComboBox();
        txtBoxQty = new TextBox();
        txtBoxGa = new TextBox();
        txtEaQty = new TextBox();
        txtEaGa = new TextBox();
        txtIbGa = new TextBox();
        txtAmt = new TextBox();
        txtVat = new TextBox();
        txtHap = new TextBox();
        txtMemo = new TextBox();
        txtVatGb = new TextBox();
        txtHunBox = new TextBox();
        txtHunEa = new TextBox();
        txtIbAmt = new TextBox();
        txtIbVat = new TextBox();
        txtIbHap = new TextBox();
        txtJunJango = new TextBox();
        txtHunJango = new TextBox();
        txtCash = new TextBox();
        txtCard = new TextBox();
        txtBank = new TextBox();
        txtHal = new TextBox();
        txtBill = new TextBox();
        txtHanKum = new TextBox();
        cboPrnChk = new ComboBox();
        lblSysIns = new Label();
        lblSysUpd = new Label();

        dgv = new DataGridView();
        stBar = new StatusStrip();
        lblStatus = new ToolStripStatusLabel();

        // Layout stays suspended while controls are created and positioned, and resumes at the
        // end.
        SuspendLayout();

        // ---------------- Form ----------------
        Text = "매출(박스/낱개)";
        Tag = "FRMDN1206"; // MDI 메뉴 키
        BackColor = Color.FromArgb(240, 242, 248);
        // With no auto scaling, every SetBounds value below is used in pixels as written.
        AutoScaleMode = AutoScaleMode.None;
        MinimumSize = new Size(1480, 760);
        // KeyPreview lets the form see keys first; the function keys themselves are handled in
        // ProcessCmdKey.
        KeyPreview = true;
        Size = new Size(1600, 860);

        // ---------------- 도구바 ----------------
        tsMain.BackColor = Color.FromArgb(51, 68, 100);
        tsMain.GripStyle = ToolStripGripStyle.Hidden;
        tsMain.ImageScalingSize = new Size(20, 20);
        // The custom renderer paints the toolbar in the same color as its BackColor.
        tsMain.Renderer = new DarkRenderer();
        SetTsBtn(btnNew, "입력(F7)", Ic("N"), Color.FromArgb(40, 140, 60));
        SetTsBtn(btnSave, "저장(F8)", Ic("S"), Color.FromArgb(20, 40, 120));
        SetTsBtn(btnDelete, "삭제(F11)", Ic("D"), Color.FromArgb(190, 30, 30));
        SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
        SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
        SetTsBtn(btnExcel, "엑셀", Ic("X"), Color.FromArgb(0, 130, 80));
        SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
        SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
        tsMain.Items.AddRange(
            new ToolStripItem[]
            {
                btnNew,
                btnSave,
                btnDelete,
                new ToolStripSeparator(),
                btnSearch,
                btnPrint,
                btnExcel,
                new ToolStripSeparator(),
                btnPrintSetup,
                btnClose,
            }
        );

        // ---------------- 조회 패널 ----------------
        pnlSearch.Dock = DockStyle.Top;
        // The top panel holds five rows at y 1, 49, 97, 145 and 193, with the inputs 22 pixels
        // below their headers.
        pnlSearch.Height = 240;
        pnlSearch.BackColor = SaleReportHelper.PanelBg;

        // Row1 : 매출일
        AddHdr(pnlSearch, "매출일", 2, 1, 152);
        StyleNum(txtYY, 2, 48, 23);
        StyleNum(txtMM, 50, 34, 23);
        StyleNum(txtDD, 84, 34, 23);
        txtYY.TextAlign = HorizontalAlignment.Center;
        txtMM.TextAlign = HorizontalAlignment.Center;
        txtDD.TextAlign = HorizontalAlignment.Center;
        pnlSearch.Controls.AddRange([txtYY, txtMM, txtDD]);

        AddHdr(pnlSearch, "매출처", 154, 1, 378);
        StyleTb(txtCustNm, 154, 198, 23);
        txtCustNm.ImeMode = ImeMode.Hangul;
        StyleTb(txtCustCd, 352, 90, 23);
        StylePick(btnPickCust, 442, 23);
        btnPickCust.Text = "…";
        btnDealList.SetBounds(472, 23, 60, 24);
        btnDealList.Text = "목록";
        btnDealList.FlatStyle = FlatStyle.Flat;
        btnDealList.BackColor = Color.FromArgb(80, 100, 140);
        btnDealList.ForeColor = Color.White;
        pnlSearch.Controls.AddRange([txtCustNm, txtCustCd, btnPickCust, btnDealList]);

        AddHdr(pnlSearch, "전표", 532, 1, 70);
        // cboJunNo is editable so a voucher number not in the list can be typed.
        StyleCbo(cboJunNo, 532, 70, 23, true);
        AddHdr(pnlSearch, "차수", 602, 1, 56);
        StyleNum(cboChasu, 602, 56, 23);
        // 차수 is shown but not editable; only ProSearch sets it.
        cboChasu.ReadOnly = true;
        cboChasu.TabStop = false;
        cboChasu.BackColor = Color.White;
        pnlSearch.Controls.AddRange([cboJunNo, cboChasu]);

        AddHdr(pnlSearch, "공급가", 658, 1, 110);
        StyleMoney(txtIbAmt, 658, 110, 23);
        AddHdr(pnlSearch, "부가세", 768, 1, 100);
        StyleMoney(txtIbVat, 768, 100, 23);
        AddHdr(pnlSearch, "금액", 868, 1, 120);
        StyleMoney(txtIbHap, 868, 120, 23);
        pnlSearch.Controls.AddRange([txtIbAmt, txtIbVat, txtIbHap]);

        lblSysIns.SetBounds(1336, 1, 250, 16);
        lblSysIns.Font = new Font("굴림", 8.5f);
        lblSysUpd.SetBounds(1336, 21, 250, 16);
        lblSysUpd.Font = new Font("굴림", 8.5f);
        pnlSearch.Controls.AddRange([lblSysIns, lblSysUpd]);

        // Row2 : 출고센터/영업부서/담당사원/배송부서/단가구분/구분
        AddHdr(pnlSearch, "출고센터", 2, 49, 170);
        StyleCbo(cboCenterCd, 2, 170, 71, false);
        AddHdr(pnlSearch, "영업부서", 172, 49, 160);
        StyleCbo(cboBuseCd, 172, 160, 71, false);
        AddHdr(pnlSearch, "담당사원", 332, 49, 160);
        StyleCbo(cboSaCd, 332, 160, 71, false);
        AddHdr(pnlSearch, "배송부서", 492, 49, 150);
        StyleCbo(cboCarCd, 492, 150, 71, false);
        AddHdr(pnlSearch, "단가구분", 642, 49, 60);
        StyleCbo(cboDanGb, 642, 60, 71, false);
        AddHdr(pnlSearch, "구분", 702, 49, 110);
        lblCustMg.SetBounds(702, 71, 110, 24);
        lblCustMg.BorderStyle = BorderStyle.FixedSingle;
        lblCustMg.TextAlign = ContentAlignment.MiddleCenter;
        lblCustMg.BackColor = Color.White;
        pnlSearch.Controls.AddRange([cboCenterCd, cboBuseCd, cboSaCd, cboCarCd, cboDanGb, lblCustMg]);

        // Row3 : 전화/핸드폰/FAX/공지사항
        AddHdr(pnlSearch, "매장전화", 2, 97, 120);
        StyleTb(txtTelNo1, 2, 120, 119);
        AddHdr(pnlSearch, "휴대폰", 122, 97, 120);
        StyleTb(txtTelNo2, 122, 120, 119);
        AddHdr(pnlSearch, "FAX", 242, 97, 120);
        StyleTb(txtFaxNo, 242, 120, 119);
        AddHdr(pnlSearch, "공지사항", 362, 97, 510);
        // The notice combo is editable, so free text as well as a stored notice can be used.
        StyleCbo(cboMemo, 362, 510, 119, true);
        pnlSearch.Controls.AddRange([txtTelNo1, txtTelNo2, txtFaxNo, cboMemo]);

        // Row4 : 품목 입력행
        AddMiniLbl(pnlSearch, "상품명", 44, 145);
        AddMiniLbl(pnlSearch, "코드", 248, 145);
        AddMiniLbl(pnlSearch, "바코드", 332, 145);
        AddMiniLbl(pnlSearch, "규격", 446, 145);
        AddMiniLbl(pnlSearch, "구분", 584, 145);
        AddMiniLbl(pnlSearch, "입수", 652, 145);
        AddMiniLbl(pnlSearch, "박스수", 706, 145);
        AddMiniLbl(pnlSearch, "박스가", 772, 145);
        AddMiniLbl(pnlSearch, "낱개수", 850, 145);
        AddMiniLbl(pnlSearch, "낱개가", 912, 145);
        AddMiniLbl(pnlSearch, "공급가", 992, 145);
        AddMiniLbl(pnlSearch, "부가세", 1086, 145);
        AddMiniLbl(pnlSearch, "금액", 1170, 145);
        AddMiniLbl(pnlSearch, "참고사항", 1264, 145);

        StyleTb(txtJpNm, 38, 200, 167);
        txtJpNm.ImeMode = ImeMode.Hangul;
        StyleTb(txtJpCd, 276, 80, 167);
        StyleTb(txtBar, 360, 110, 167);
        StyleTb(txtUnit, 474, 80, 167);
        StyleTb(txtDanwi, 558, 50, 167);
        StyleCbo(cboGubun, 612, 64, 167, false);
        StyleNum(txtCnt, 680, 46, 167);
        // Box count is filled by product search only.
        txtCnt.ReadOnly = true;
        txtCnt.TabStop = false;
        txtCnt.BackColor = Color.FromArgb(245, 247, 252);
        StyleNum(txtBoxQty, 734, 60, 167);
        StyleNum(txtBoxGa, 800, 72, 167);
        StyleNum(txtEaQty, 878, 56, 167);
        StyleNum(txtEaGa, 940, 72, 167);
        StyleNum(txtAmt, 1020, 88, 167);
        StyleNum(txtVat, 1114, 78, 167);
        StyleNum(txtHap, 1198, 88, 167);
        StyleTb(txtMemo, 1292, 150, 167);
        // cboDanwi, txtVatGb, txtIbGa and txtLot are hidden; cboDanwi and txtVatGb still feed
        // AddLineToGrid and CalcAmount.
        StyleCbo(cboDanwi, 628, 56, 167, false);
        cboDanwi.Visible = false;
        txtVatGb.Visible = false;
        txtIbGa.Visible = false;
        txtLot.Visible = false;
        pnlSearch.Controls.AddRange(
            [
                txtJpNm,
                txtJpCd,
                txtBar,
                txtUnit,
                txtDanwi,
                cboGubun,
                txtCnt,
                cboDanwi,
                txtBoxQty,
                txtBoxGa,
                txtEaQty,
                txtEaGa,
                txtAmt,
                txtVat,
                txtHap,
                txtMemo,
                txtVatGb,
                txtIbGa,
                txtLot,
            ]
        );

        // Row5 : 전잔고/수금/현미수/미결어음/한도/현재고
        AddHdr(pnlSearch, "전잔고", 2, 193, 110);
        StyleMoney(txtJunJango, 2, 110, 215);
        AddHdr(pnlSearch, "현금", 112, 193, 90);
        StyleNum(txtCash, 112, 90, 215);
        txtCash.BackColor = Color.FromArgb(255, 255, 205);
        AddHdr(pnlSearch, "카드", 202, 193, 90);
        StyleNum(txtCard, 202, 90, 215);
        txtCard.BackColor = Color.FromArgb(255, 255, 205);
        AddHdr(pnlSearch, "통장", 292, 193, 90);
        StyleNum(txtBank, 292, 90, 215);
        txtBank.BackColor = Color.FromArgb(255, 255, 205);
        AddHdr(pnlSearch, "할인", 382, 193, 90);
        StyleNum(txtHal, 382, 90, 215);
        txtHal.BackColor = Color.FromArgb(255, 255, 205);
        // Only the payment boxes get the comma strip and reformat handlers.
        foreach (var t in new[] { txtCash, txtCard, txtBank, txtHal })
        {
            t.Enter += Money_Enter;
            t.Leave += Money_Leave;
        }
        AddHdr(pnlSearch, "현미수", 472, 193, 110);
        StyleMoney(txtHunJango, 472, 110, 215);
        AddHdr(pnlSearch, "미결어음", 582, 193, 100);
        StyleMoney(txtBill, 582, 100, 215);
        AddHdr(pnlSearch, "한도", 682, 193, 100);
        StyleMoney(txtHanKum, 682, 100, 215);
        AddHdr(pnlSearch, "현재고", 782, 193, 120);
        StyleNum(txtHunBox, 782, 60, 215);
        StyleNum(txtHunEa, 842, 60, 215);

        StyleCbo(cboPrnChk, 944, 150, 215, false);

        pnlSearch.Controls.AddRange(
            [
                txtJunJango,
                txtCash,
                txtCard,
                txtBank,
                txtHal,
                txtHunJango,
                txtBill,
                txtHanKum,
                txtHunBox,
                txtHunEa,
                cboPrnChk,
            ]
        );

        // ---------------- 명세 그리드 ----------------
        ConfigGrid(dgv, 26);
        dgv.Dock = DockStyle.Fill;
        // Columns are added in exactly the order of the C_ constants; adding or moving a column
        // means renumbering them.
        dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("품명", 240, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("규격", 90, ContentAlignment.MiddleLeft));
        dgv.Columns.Add(NewCol("단위", 50, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewGubunCombo(56)); // 매출/반품/선출/미송/샘플
        dgv.Columns.Add(NewCol("입수", 50, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("박스수", 60, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("박스가", 80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개수", 60, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("낱개가", 80, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("금액", 100, ContentAlignment.MiddleRight));
        dgv.Columns.Add(NewCol("과세", 50, ContentAlignment.MiddleCenter));
        dgv.Columns.Add(NewCol("참고사항", 180, ContentAlignment.MiddleLeft));
        dgv.DefaultCellStyle.ForeColor = Color.Black;
        // All columns start read-only and sorting is off, so row order stays the order that seq
        // follows on save.
        foreach (DataGridViewColumn c in dgv.Columns)
        {
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            c.ReadOnly = true;
        }

        // 수량/단가/부가세/참고사항 은 그리드에서 직접 편집
        foreach (var ci in new[] { C_BOXQ, C_BOXGA, C_EAQ, C_EAGA, C_VAT, C_MEMO })
        {
            // Quantities, prices, VAT and memo become editable with white cells; amount and total
            // stay computed.
            dgv.Columns[ci].ReadOnly = false;
            dgv.Columns[ci]
                .DefaultCellStyle.BackColor = Color.White;
        }
        // 구분 is edited through the combo column.
        dgv.Columns[C_GUBUN].ReadOnly = false; // 구분 콤보로 편집
        dgv.EditingControlShowing += dgv_EditingControlShowing;

        WonInput.Attach([txtAmt, txtVat, txtHap, txtCash, txtCard, txtBank, txtHal]);
        WonInput.AttachGrid(dgv, [C_AMT, C_VAT, C_HAP]);

        // Group headers are applied here and again from Form_Shown.
        ApplyGridGroupHeader();

        // ---------------- 상태바 ----------------
        stBar.BackColor = Color.FromArgb(51, 68, 100);
        stBar.SizingGrip = false;
        lblStatus.ForeColor = Color.White;
        lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
        lblStatus.AutoSize = true;
        lblStatus.Spring = true;
        lblStatus.TextAlign = ContentAlignment.MiddleLeft;
        stBar.Items.Add(lblStatus);

        // Adding the fill grid first and the docked bars after it puts the toolbar above the panel
        // and lets the grid fill the space that is left.
        Controls.Add(dgv);
        Controls.Add(pnlSearch);
        Controls.Add(tsMain);
        Controls.Add(stBar);
        DateInputFormatter.Attach(txtYY, txtMM, txtDD);

        ResumeLayout(false);
        PerformLayout();
    }

    // --- 컨트롤 팩토리 ---
    private void AddLbl(Control parent, string text, int x, int y)
    {
        // Header-style label sized to its text plus 14 pixels.
        var l = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        l.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
        parent.Controls.Add(l);
    }

    // 항목명 라벨(회색 헤더 셀)
    private void AddHdr(Control parent, string text, int x, int y, int w)
    {
        // Same look as AddLbl but with a fixed width and 22-pixel height; used for every header
        // cell in the panel.
        var l = new Label
        {
            Text = text,
            Font = _lblFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(50, 60, 80),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        l.SetBounds(x, y, w, 22);
        parent.Controls.Add(l);
    }

    private void AddMiniLbl(Control parent, string text, int x, int y)
    {
        var l = new Label
        {
            Text = text,
            Font = _miniFont,
            AutoSize = false,
            ForeColor = Color.FromArgb(90, 100, 120),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = Color.FromArgb(214, 219, 227),
            BorderStyle = BorderStyle.FixedSingle,
        };
        // Small caption sized to its text plus 12 pixels.
        l.SetBounds(x, y, TextRenderer.MeasureText(text, _miniFont).Width + 12, 18);
        parent.Controls.Add(l);
    }

    private static void StyleTb(TextBox tb, int x, int w, int y)
    {
        // Every text box gets a fixed 24-pixel height and the bold 10-point font; the arguments
        // come in the order x, width, y.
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

    private static void StyleMoney(TextBox tb, int x, int w, int y)
    {
        StyleNum(tb, x, w, y);
        // Money boxes are display-only: read-only, shaded and skipped by Tab.
        tb.ReadOnly = true;
        tb.BackColor = Color.FromArgb(245, 247, 252);
        tb.TabStop = false;
    }

    private static void StyleCbo(ComboBox cbo, int x, int w, int y, bool editable = false)
    {
        cbo.SetBounds(x, y, w, 24);
        cbo.Font = _tbFont;
        // Non-editable combos use DropDownList, so only listed items can be chosen.
        cbo.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
    }

    private static void StylePick(Button b, int x, int y)
    {
        b.SetBounds(x, y, 30, 24);
        b.FlatStyle = FlatStyle.Flat;
        b.BackColor = Color.FromArgb(60, 80, 120);
        b.ForeColor = Color.White;
        b.TabStop = false;
    }

    private void ConfigGrid(DataGridView g, int rowH)
    {
        // Users cannot add or delete rows directly; rows come only from search and AddLineToGrid,
        // and deletion goes through dgv_KeyDown.
        g.BackgroundColor = Color.White;
        g.BorderStyle = BorderStyle.None;
        g.RowHeadersVisible = false;
        g.AllowUserToAddRows = false;
        g.AllowUserToDeleteRows = false;
        g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        g.MultiSelect = false;
        g.ReadOnly = false;
        g.Font = new Font("굴림", 10f, FontStyle.Bold);
        g.GridColor = Color.FromArgb(210, 215, 230);
        g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        g.EnableHeadersVisualStyles = false;
        g.ColumnHeadersHeight = 28;
        g.RowTemplate.Height = rowH;
        var hs = g.ColumnHeadersDefaultCellStyle;
        hs.BackColor = Color.FromArgb(51, 68, 100);
        hs.ForeColor = Color.White;
        hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
        hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
        g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
    }

    private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
    {
        // Only center and right map explicitly; every other alignment becomes middle-left.
        var da = DataGridViewContentAlignment.MiddleLeft;
        switch (align)
        {
            case ContentAlignment.MiddleCenter:
                da = DataGridViewContentAlignment.MiddleCenter;
                break;
            case ContentAlignment.MiddleRight:
                da = DataGridViewContentAlignment.MiddleRight;
                break;
        }
        return new DataGridViewTextBoxColumn
        {
            HeaderText = text,
            Width = width,
            DefaultCellStyle = new DataGridViewCellStyle { Alignment = da, ForeColor = Color.Black },
        };
    }

    // 행별 구분 콤보(매출/반품/선출/미송/샘플)
    private DataGridViewComboBoxColumn NewGubunCombo(int width)
    {
        // Combo column for each row's 구분 with the same items as the header combo; dgv_DataError
        // adds any other stored value.
        var c = new DataGridViewComboBoxColumn
        {
            HeaderText = "구분",
            Width = width,
            FlatStyle = FlatStyle.Flat,
            DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                Alignment = DataGridViewContentAlignment.MiddleCenter,
                ForeColor = Color.Black,
            },
        };
        c.Items.AddRange(GUBUN_ITEMS);
        return c;
    }

    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
        // Fixed 104 by 32 buttons with the icon on the left and the text on the right; each button
        // gets its own Font.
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

    /// <summary>툴바 버튼 아이콘 (20x20 흰색 글자 아이콘).</summary>
    private static Image Ic(string letter)
    {
        // Draws one white letter centered on a 20 by 20 bitmap; the bitmap goes to the caller, so
        // only the Graphics, font and format are disposed here.
        var bmp = new Bitmap(20, 20);
        using var g = Graphics.FromImage(bmp);
        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var f = new Font("굴림", 10f, FontStyle.Bold);
        using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        return bmp;
    }

    // ====================================================================
    //  컨트롤 backing field
    // ====================================================================
    private ToolStrip? _tsMain;
    /// <summary>
    /// Backing fields for the wired controls; the properties below read them with the
    /// null-forgiving operator, so they must be assigned in InitializeComponent_Impl before use.
    /// </summary>
    private ToolStripButton? _btnNew;
    private ToolStripButton? _btnSave;
    private ToolStripButton? _btnDelete;
    private ToolStripButton? _btnSearch;
    private ToolStripButton? _btnPrint;
    private ToolStripButton? _btnExcel;
    private ToolStripButton? _btnPrintSetup;
    private ToolStripButton? _btnClose;
    private Panel? pnlSearch;
    private TextBox? _txtYY;
    private TextBox? _txtMM;
    private TextBox? _txtDD;
    private TextBox? _txtCustNm;
    private TextBox? _txtCustCd;
    private Button? _btnPickCust;
    private Button? _btnDealList;
    private ComboBox? _cboJunNo;
    /// <summary>
    /// Despite the cbo prefix this is a TextBox holding the 차수 value.
    /// </summary>
    private TextBox? cboChasu;
    private ComboBox? _cboCenterCd;
    private ComboBox? _cboBuseCd;
    private ComboBox? _cboSaCd;
    private ComboBox? _cboCarCd;
    private TextBox? _txtTelNo1;
    private TextBox? _txtTelNo2;
    private TextBox? _txtFaxNo;
    private ComboBox? _cboMemo;
    private ComboBox? _cboDanGb;
    private TextBox? _txtJpNm;
    private TextBox? _txtJpCd;
    private TextBox? _txtBar;
    private TextBox? _txtUnit;
    private TextBox? _txtDanwi;
    private ComboBox? _cboGubun;
    private TextBox? _txtCnt;
    private ComboBox? _cboDanwi;
    private TextBox? _txtBoxQty;
    private TextBox? _txtBoxGa;
    private TextBox? _txtEaQty;
    private TextBox? _txtEaGa;
    private TextBox? _txtIbGa;
    private TextBox? _txtAmt;
    private TextBox? _txtVat;
    private TextBox? _txtHap;
    private TextBox? _txtMemo;
    private TextBox? _txtCash;
    private TextBox? _txtCard;
    private TextBox? _txtBank;
    private TextBox? _txtHal;
    private ComboBox? _cboPrnChk;
    private TextBox? txtJunJango;
    private DataGridView? _dgv;

    // ====================================================================
    //  컨트롤 프로퍼티 (이벤트 연결)
    // ====================================================================
    private ToolStrip tsMain
    {
        get => _tsMain!;
        set => _tsMain = value;
    }

    private ToolStripButton btnNew
    {
        get => _btnNew!;
        // Each wiring setter detaches its handlers from the old control before attaching them to
        // the new one, so reassigning a control never leaves duplicate handlers.
        set
        {
            if (_btnNew != null)
                _btnNew.Click -= btnNew_Click;
            _btnNew = value;
            if (_btnNew != null)
                _btnNew.Click += btnNew_Click;
        }
    }

    private ToolStripButton btnSave
    {
        get => _btnSave!;
        set
        {
            if (_btnSave != null)
                _btnSave.Click -= btnSave_Click;
            _btnSave = value;
            if (_btnSave != null)
                _btnSave.Click += btnSave_Click;
        }
    }

    private ToolStripButton btnDelete
    {
        get => _btnDelete!;
        set
        {
            if (_btnDelete != null)
                _btnDelete.Click -= btnDelete_Click;
            _btnDelete = value;
            if (_btnDelete != null)
                _btnDelete.Click += btnDelete_Click;
        }
    }

    private ToolStripButton btnSearch
    {
        get => _btnSearch!;
        set
        {
            if (_btnSearch != null)
                _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null)
                _btnSearch.Click += btnSearch_Click;
        }
    }

    private ToolStripButton btnPrint
    {
        get => _btnPrint!;
        set
        {
            if (_btnPrint != null)
                _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null)
                _btnPrint.Click += btnPrint_Click;
        }
    }

    private ToolStripButton btnExcel
    {
        get => _btnExcel!;
        set
        {
            if (_btnExcel != null)
                _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null)
                _btnExcel.Click += btnExcel_Click;
        }
    }

    private ToolStripButton btnPrintSetup
    {
        get => _btnPrintSetup!;
        set
        {
            if (_btnPrintSetup != null)
                _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null)
                _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }

    private ToolStripButton btnClose
    {
        get => _btnClose!;
        set
        {
            if (_btnClose != null)
                _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null)
                _btnClose.Click += btnClose_Click;
        }
    }

    private TextBox txtYY
    {
        get => _txtYY!;
        set
        {
            if (_txtYY != null)
                _txtYY.KeyDown -= ymd_KeyDown;
            _txtYY = value;
            if (_txtYY != null)
                _txtYY.KeyDown += ymd_KeyDown;
        }
    }

    private TextBox txtMM
    {
        get => _txtMM!;
        set
        {
            if (_txtMM != null)
                _txtMM.KeyDown -= ymd_KeyDown;
            _txtMM = value;
            if (_txtMM != null)
                _txtMM.KeyDown += ymd_KeyDown;
        }
    }

    private TextBox txtDD
    {
        get => _txtDD!;
        set
        {
            if (_txtDD != null)
                _txtDD.KeyDown -= ymd_KeyDown;
            _txtDD = value;
            if (_txtDD != null)
                _txtDD.KeyDown += ymd_KeyDown;
        }
    }

    private TextBox txtCustNm
    {
        get => _txtCustNm!;
        set
        {
            // The customer name box gets both the key handler and the TextChanged handler that
            // clears the customer code.
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown -= txtCustNm_KeyDown;
                _txtCustNm.TextChanged -= txtCustNm_TextChanged;
            }
            _txtCustNm = value;
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown += txtCustNm_KeyDown;
                _txtCustNm.TextChanged += txtCustNm_TextChanged;
            }
        }
    }

    private TextBox txtCustCd
    {
        get => _txtCustCd!;
        set => _txtCustCd = value;
    }

    private Button btnPickCust
    {
        get => _btnPickCust!;
        set
        {
            if (_btnPickCust != null)
                _btnPickCust.Click -= btnPickCust_Click;
            _btnPickCust = value;
            if (_btnPickCust != null)
                _btnPickCust.Click += btnPickCust_Click;
        }
    }

    private Button btnDealList
    {
        get => _btnDealList!;
        set
        {
            if (_btnDealList != null)
                _btnDealList.Click -= btnDealList_Click;
            _btnDealList = value;
            if (_btnDealList != null)
                _btnDealList.Click += btnDealList_Click;
        }
    }

    private ComboBox cboJunNo
    {
        get => _cboJunNo!;
        set
        {
            // Both selection and Enter on the voucher number lead to ProSearch.
            if (_cboJunNo != null)
            {
                _cboJunNo.SelectedIndexChanged -= cboJunNo_SelectedIndexChanged;
                _cboJunNo.KeyDown -= cboJunNo_KeyDown;
            }
            _cboJunNo = value;
            if (_cboJunNo != null)
            {
                _cboJunNo.SelectedIndexChanged += cboJunNo_SelectedIndexChanged;
                _cboJunNo.KeyDown += cboJunNo_KeyDown;
            }
        }
    }

    private ComboBox cboCenterCd
    {
        get => _cboCenterCd!;
        set => _cboCenterCd = value;
    }

    private ComboBox cboBuseCd
    {
        get => _cboBuseCd!;
        set => _cboBuseCd = value;
    }

    private ComboBox cboSaCd
    {
        get => _cboSaCd!;
        set => _cboSaCd = value;
    }

    private ComboBox cboCarCd
    {
        get => _cboCarCd!;
        set => _cboCarCd = value;
    }

    private TextBox txtTelNo1
    {
        get => _txtTelNo1!;
        set => _txtTelNo1 = value;
    }

    private TextBox txtTelNo2
    {
        get => _txtTelNo2!;
        set => _txtTelNo2 = value;
    }

    private TextBox txtFaxNo
    {
        get => _txtFaxNo!;
        set => _txtFaxNo = value;
    }

    private ComboBox cboMemo
    {
        get => _cboMemo!;
        set => _cboMemo = value;
    }

    private ComboBox cboDanGb
    {
        get => _cboDanGb!;
        set => _cboDanGb = value;
    }

    private TextBox txtJpNm
    {
        get => _txtJpNm!;
        set
        {
            if (_txtJpNm != null)
                _txtJpNm.KeyDown -= txtJpNm_KeyDown;
            _txtJpNm = value;
            if (_txtJpNm != null)
                _txtJpNm.KeyDown += txtJpNm_KeyDown;
        }
    }

    private TextBox txtJpCd
    {
        get => _txtJpCd!;
        set
        {
            if (_txtJpCd != null)
                _txtJpCd.KeyDown -= txtJpCd_KeyDown;
            _txtJpCd = value;
            if (_txtJpCd != null)
                _txtJpCd.KeyDown += txtJpCd_KeyDown;
        }
    }

    private TextBox txtBar
    {
        get => _txtBar!;
        set
        {
            if (_txtBar != null)
                _txtBar.KeyDown -= txtBar_KeyDown;
            _txtBar = value;
            if (_txtBar != null)
                _txtBar.KeyDown += txtBar_KeyDown;
        }
    }

    private TextBox txtUnit
    {
        get => _txtUnit!;
        set => _txtUnit = value;
    }

    private TextBox txtDanwi
    {
        get => _txtDanwi!;
        set => _txtDanwi = value;
    }

    /// <summary>
    /// Auto-property with no handlers, like the other plain controls below.
    /// </summary>
    private TextBox txtLot { get; set; } = null!;

    private ComboBox cboGubun
    {
        get => _cboGubun!;
        set
        {
            if (_cboGubun != null)
                _cboGubun.KeyDown -= cboGubun_KeyDown;
            _cboGubun = value;
            if (_cboGubun != null)
                _cboGubun.KeyDown += cboGubun_KeyDown;
        }
    }

    private TextBox txtCnt
    {
        get => _txtCnt!;
        set
        {
            if (_txtCnt != null)
                _txtCnt.KeyDown -= txtCnt_KeyDown;
            _txtCnt = value;
            if (_txtCnt != null)
                _txtCnt.KeyDown += txtCnt_KeyDown;
        }
    }

    private ComboBox cboDanwi
    {
        get => _cboDanwi!;
        set => _cboDanwi = value;
    }

    private TextBox txtBoxQty
    {
        get => _txtBoxQty!;
        set
        {
            if (_txtBoxQty != null)
                _txtBoxQty.KeyDown -= txtBoxQty_KeyDown;
            _txtBoxQty = value;
            if (_txtBoxQty != null)
                _txtBoxQty.KeyDown += txtBoxQty_KeyDown;
        }
    }

    private TextBox txtBoxGa
    {
        get => _txtBoxGa!;
        set
        {
            if (_txtBoxGa != null)
                _txtBoxGa.KeyDown -= txtBoxGa_KeyDown;
            _txtBoxGa = value;
            if (_txtBoxGa != null)
                _txtBoxGa.KeyDown += txtBoxGa_KeyDown;
        }
    }

    private TextBox txtEaQty
    {
        get => _txtEaQty!;
        set
        {
            if (_txtEaQty != null)
                _txtEaQty.KeyDown -= txtEaQty_KeyDown;
            _txtEaQty = value;
            if (_txtEaQty != null)
                _txtEaQty.KeyDown += txtEaQty_KeyDown;
        }
    }

    private TextBox txtEaGa
    {
        get => _txtEaGa!;
        set
        {
            if (_txtEaGa != null)
                _txtEaGa.KeyDown -= txtEaGa_KeyDown;
            _txtEaGa = value;
            if (_txtEaGa != null)
                _txtEaGa.KeyDown += txtEaGa_KeyDown;
        }
    }

    private TextBox txtIbGa
    {
        get => _txtIbGa!;
        set => _txtIbGa = value;
    }

    private TextBox txtAmt
    {
        get => _txtAmt!;
        set
        {
            if (_txtAmt != null)
                _txtAmt.KeyDown -= txtAmt_KeyDown;
            _txtAmt = value;
            if (_txtAmt != null)
                _txtAmt.KeyDown += txtAmt_KeyDown;
        }
    }

    private TextBox txtVat
    {
        get => _txtVat!;
        set
        {
            if (_txtVat != null)
                _txtVat.KeyDown -= txtVat_KeyDown;
            _txtVat = value;
            if (_txtVat != null)
                _txtVat.KeyDown += txtVat_KeyDown;
        }
    }

    private TextBox txtHap
    {
        get => _txtHap!;
        set
        {
            if (_txtHap != null)
                _txtHap.KeyDown -= txtHap_KeyDown;
            _txtHap = value;
            if (_txtHap != null)
                _txtHap.KeyDown += txtHap_KeyDown;
        }
    }

    private TextBox txtMemo
    {
        get => _txtMemo!;
        set
        {
            if (_txtMemo != null)
                _txtMemo.KeyDown -= txtMemo_KeyDown;
            _txtMemo = value;
            if (_txtMemo != null)
                _txtMemo.KeyDown += txtMemo_KeyDown;
        }
    }

    private TextBox txtCash
    {
        get => _txtCash!;
        set
        {
            if (_txtCash != null)
                _txtCash.KeyDown -= txtCash_KeyDown;
            _txtCash = value;
            if (_txtCash != null)
                _txtCash.KeyDown += txtCash_KeyDown;
        }
    }

    private TextBox txtCard
    {
        get => _txtCard!;
        set
        {
            if (_txtCard != null)
                _txtCard.KeyDown -= txtCard_KeyDown;
            _txtCard = value;
            if (_txtCard != null)
                _txtCard.KeyDown += txtCard_KeyDown;
        }
    }

    private TextBox txtBank
    {
        get => _txtBank!;
        set
        {
            if (_txtBank != null)
                _txtBank.KeyDown -= txtBank_KeyDown;
            _txtBank = value;
            if (_txtBank != null)
                _txtBank.KeyDown += txtBank_KeyDown;
        }
    }

    private TextBox txtHal
    {
        get => _txtHal!;
        set
        {
            if (_txtHal != null)
                _txtHal.KeyDown -= txtHal_KeyDown;
            _txtHal = value;
            if (_txtHal != null)
                _txtHal.KeyDown += txtHal_KeyDown;
        }
    }

    private ComboBox cboPrnChk
    {
        get => _cboPrnChk!;
        set => _cboPrnChk = value;
    }

    private DataGridView dgv
    {
        get => _dgv!;
        set
        {
            // All five grid handlers move together, so edit, value-change and error handling
            // always stay on the same grid.
            if (_dgv != null)
            {
                _dgv.KeyDown -= dgv_KeyDown;
                _dgv.CellEndEdit -= dgv_CellEndEdit;
                _dgv.CurrentCellDirtyStateChanged -= dgv_CurrentCellDirtyStateChanged;
                _dgv.CellValueChanged -= dgv_CellValueChanged;
                _dgv.DataError -= dgv_DataError;
            }
            _dgv = value;
            if (_dgv != null)
            {
                _dgv.KeyDown += dgv_KeyDown;
                _dgv.CellEndEdit += dgv_CellEndEdit;
                _dgv.CurrentCellDirtyStateChanged += dgv_CurrentCellDirtyStateChanged;
                _dgv.CellValueChanged += dgv_CellValueChanged;
                _dgv.DataError += dgv_DataError;
            }
        }
    }

    private StatusStrip stBar { get; set; } = null!;

    private ToolStripStatusLabel lblStatus { get; set; } = null!;

    private TextBox txtHunBox { get; set; } = null!;

    private TextBox txtHunEa { get; set; } = null!;

    private TextBox txtIbAmt { get; set; } = null!;

    private TextBox txtIbVat { get; set; } = null!;

    private TextBox txtIbHap { get; set; } = null!;

    private TextBox txtHunJango { get; set; } = null!;

    private TextBox txtBill { get; set; } = null!;

    private TextBox txtHanKum { get; set; } = null!;

    private Label lblSysIns { get; set; } = null!;

    private Label lblSysUpd { get; set; } = null!;

    private TextBox txtVatGb { get; set; } = null!;

    // ====================================================================
    //  툴바 Renderer/ColorTable
    // ====================================================================
    private sealed class DarkRenderer() : ToolStripProfessionalRenderer(new DarkColors());

    /// <summary>
    /// All four toolbar colors equal the toolbar's BackColor, so the professional renderer draws a
    /// flat bar with no gradient or visible border.
    /// </summary>
    private sealed class DarkColors : ProfessionalColorTable
    {
        public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);

        public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);

        public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);

        public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
    }
}
