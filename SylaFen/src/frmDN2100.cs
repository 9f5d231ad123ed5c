/*
 * Runs a Windows Forms screen for entering quotes: header fields (date, customer, number, sales
 * office), an item entry row, and a line grid. Form_Load restores settings, fills the code combos
 * from the database, sets today's date, and applies shared settings that decide which quantity,
 * price and amount fields and grid columns appear. Keyboard handlers move the user along a chain:
 * date, then customer lookup, which fills customer defaults and the next quote number, then item
 * entry. Picking a saved quote reloads its customer defaults and lines. When the user's scope
 * names a sales office, saving and deleting are limited to quotes that belong to it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;
using ClosedXML.Excel;

namespace SylaFen;

/// <summary>
/// 견적서 입력 (DN2100).
/// </summary>
[Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public partial class frmDN2100 : Form
{
    /// <summary>
    /// Registry key path under which this form's window settings are kept.
    /// </summary>
    private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmDN2100";

    private Label _hdJEPUM;
    private Button _btnTukgaSide;
    private Button _btnMaechulSide;
    private ComboBox cboVatGb;

    /// <summary>
    /// Unit and box prices for the item being entered, kept as decimals alongside the text boxes.
    /// </summary>
    private decimal _aEaGa;
    private decimal _ibEaGa;
    private decimal _ibBoxGa;
    private decimal _slGa;
    private decimal _slBoxGa;
    private decimal _slEaGa;
    private decimal _eaGa020;
    private decimal _boxGa020;

    #region 디자이너 컨트롤
    private System.ComponentModel.IContainer components;
    private ToolStrip _tsMain;
    private ToolStripButton _btnSearch;
    private ToolStripButton _btnNew;
    private ToolStripButton _btnSave;
    private ToolStripButton _btnDelete;
    private ToolStripButton _btnTukga;
    private ToolStripButton _btnPrint;
    private ToolStripButton _btnExcel;
    private ToolStripButton _btnSettings;
    private ToolStripButton _btnClose;
    private Panel pnlHdr;
    private TextBox _txtYY;
    private TextBox _txtMM;
    private TextBox _txtDD;
    private ComboBox _cboCust;
    private ComboBox _cboCode;
    private Button _btnPickCust;
    private ComboBox _cboDanGb;
    private ComboBox _cboJUNNO;
    private ComboBox _cboCENTER;
    private ComboBox _cboBuse;
    private ComboBox _cboSacd;
    private Label lblCustMg;
    private TextBox txtHanKum;
    private TextBox _txtJpCd;
    private TextBox _txtJEPUM;
    private Button _btnPickJp;
    private TextBox _txtUNIT;
    private TextBox _txtJpDanwi;
    private ComboBox _cboDANWI;
    private ComboBox _cboGUBUN;
    private TextBox _txtCnt;
    private TextBox _txtBoxQty;
    private TextBox _txtEaQty;
    private TextBox _txtTotQty;
    private TextBox _txtIBGa;
    private TextBox _txtBoxGa;
    private TextBox _txtEaGa;
    private TextBox _txtAMT;
    private TextBox _txtVAT;
    private TextBox _txtHAP;
    private TextBox _txtVatGb;
    private TextBox _txtYul;
    private TextBox _txtMEMO;
    private Button _btnAdd;
    private DataGridView _dgv;
    private Panel pnlBot;
    private TextBox txtIbAmt;
    private TextBox txtIbVat;
    private TextBox txtIbHap;
    private TextBox _txtCash;
    private TextBox _txtCard;
    private TextBox _txtBank;
    private TextBox _txtHAL;
    private Button _btnSugum;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;
    #endregion

    #region 견적서 출력
    /// <summary>
    /// Working state for printing the quote: the lines, their totals, and the current and total
    /// page counts.
    /// </summary>
    private QuoteSup _qSup;
    private List<QuoteLine> _qLines;
    private decimal _qTotAmt;
    private decimal _qTotVat;
    private decimal _qTotHap;
    private int _qPageIdx;
    private int _qTotalPages;
    private const int QUOTE_LINES_PER_PAGE = 30;
    private const float _qScale = 1f;
    private string _qCustNm = "";
    private string _qDateStr = "";
    #endregion

    /// <summary>영업소(sacd) 범위. 비면 전체. '본인 견적'은 WJ260.sacd_260 기준.</summary>
    private readonly SalesScope Scope = SalesScope.ForUser();

    /// <summary>
    /// Column indexes for the line grid, numbered 0 through 17 with no gaps, so grid cells can be
    /// read by position.
    /// </summary>
    private const int G_JPCD = 0, G_BAR = 1, G_JPNM = 2, G_UNIT = 3, G_JPDW = 4, G_GUBUN = 5;
    private const int G_MGMTDW = 6, G_CNT = 7, G_BOX = 8, G_EA = 9, G_TOT = 10, G_DANGA = 11;
    private const int G_AMT = 12, G_VAT = 13, G_HAP = 14, G_VATGB = 15, G_MEMO = 16, G_BOXGA = 17;

    public frmDN2100()
    {
        // The designer setup runs first, then the extra setup; the amount boxes and event handlers
        // are attached only after both, so every control already exists.
        InitializeComponent();
        InitializeComponent_Impl();

        WonInput.Attach(txtAMT, txtVAT, txtHAP, txtCash, txtCard, txtBank, txtHAL,
                        txtIbAmt, txtIbVat, txtIbHap, txtHanKum);
        Load += Form_Load;
        Shown += Form_Shown;
        FormClosed += Form_FormClosed;
        Resize += Form_Resize;
    }

    /// <summary>
    /// Set once the form is first shown; Form_Resize saves settings only after this.
    /// </summary>
    private bool _formShown;

    /// <summary>
    /// Customer defaults from the last lookup; DoCustSearch and ApplyPickedQuote reset them,
    /// falling back to these values when the database field is empty.
    /// </summary>
    private string _custMg = "매출처";
    private string _custVat = "과세";
    private string _custDanwi = "";

    /// <summary>수량 표시옵션 레이아웃 — 박스/낱개/총수량 슬롯. SlotLayout으로 왼쪽으로 당김.</summary>
    private readonly List<LayoutSlot> _itemSlots = new();

    /// <summary>
    /// The order matters: the combos must be filled before InitDefaults selects their first items,
    /// and ApplyQtyRule must set the layout before the button tiles are shown or hidden.
    /// </summary>
    private void Form_Load(object? sender, EventArgs e)
    {
        RestoreSettings();
        LoadCombos();
        InitDefaults();
        // 수량 표시옵션(공통설정 QTY_QUOTE) — 박스수/낱개수/총수량 조합
        ApplyQtyRule();
        ApplyButtonOption();

        // With a scoped user, the sales office combo is set to the user's office and locked, so
        // quotes are always tied to it.
        if (Scope.HasSacd)
        {
            SelectByCode(cboSacd, Scope.Sacd);
            cboSacd.Enabled = false;   // 본인 견적은 영업소 고정
        }
    }

    /// <summary>본인(해당 영업소) 견적인지 확인 — 저장·삭제 시 호출</summary>
    private bool QuoteScopeOk(string ymd, string nm, int junno)
    {
        // An unscoped user may save or delete any quote. Otherwise the query counts rows for this
        // date, customer name and number whose office differs from the user's; zero such rows
        // means the quote is the user's own.
        if (!Scope.HasSacd) return true;
        try
        {
            using SqlConnection cn = DbHelper.GetMainConnection();
            int mine = cn.ExecuteScalar<int>(
                "SELECT COUNT(*) FROM WJ260 WHERE saup_260=@SP AND ymd_260=@Y AND sangho_260=@N AND junno_260=@J AND ISNULL(sacd_260,'')<>@SA",
                new { SP = AppGlobals.SaupCd, Y = ymd, N = nm, J = junno, SA = Scope.Sacd });
            // A count above zero, or any database error (logged in the catch), falls through to
            // the warning and returns false, so a failed check blocks the action.
            if (mine == 0) return true;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmDN2100.QuoteScopeOk", ex);
        }
        MessageBox.Show(this, "본인이 작성한 견적이 아닙니다. 본인 견적만 저장·삭제할 수 있습니다.",
            Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return false;
    }

    /// <summary>
    /// Quantity display rule; '2' is used until ApplyQtyRule reads the shared QTY_QUOTE setting.
    /// ApplyGridQtyRule and ApplyGridGroupHeader both read it.
    /// </summary>
    private char _qtyRule = '2';
    /// <summary>박스·낱개·총수량 표시 조합(QTY_QUOTE 공통설정) 적용.</summary>
    private void ApplyQtyRule()
    {
        try
        {
            _qtyRule = AppSetting.QtyRuleOf("QTY_QUOTE", '2');
            bool showAmt = AppSetting.YnOf("AMT_QUOTE", true);
            foreach (var s in _itemSlots)
            {
                // Each slot is matched to its input control by reference. Box quantity, total
                // quantity and box price follow the rule, the supply amount and VAT follow
                // AMT_QUOTE, the unit combo is always hidden, and every other slot is shown.
                if (ReferenceEquals(s.Input, txtBoxQty)) s.Visible = QtyRule.UseBoxQty(_qtyRule);
                else if (ReferenceEquals(s.Input, txtTotQty)) s.Visible = QtyRule.UseTotQty(_qtyRule);
                else if (ReferenceEquals(s.Input, txtBoxGa)) s.Visible = QtyRule.UseBoxGa(_qtyRule);
                else if (ReferenceEquals(s.Input, txtAMT) || ReferenceEquals(s.Input, txtVAT)) s.Visible = showAmt;
                else if (ReferenceEquals(s.Input, cboDANWI)) s.Visible = false;
                else s.Visible = true;
            }
            // 수량·금액 행을 보이는 슬롯만 왼쪽으로 당겨 배치
            SlotLayout.Apply(_itemSlots, 2, 1262, 1, 23, 22, 24);
            // '항목' 라벨을 제품코드 오른쪽 끝까지 확장
            if (_hdJEPUM != null && txtJpCd != null && txtJpCd.Visible)
                _hdJEPUM.Width = txtJpCd.Right - _hdJEPUM.Left;
            // The grid columns follow the same rule, so the entry row and the grid stay in step.
            ApplyGridQtyRule();
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN2100.ApplyQtyRule", ex); }
    }

    /// <summary>버튼 옵션(BTN_QTUKGA/BTN_QMAECHUL) — 툴바 보조 타일 표시/숨김(공통설정 조회)</summary>
    private void ApplyButtonOption()
    {
        try
        {
            // Both side buttons are optional controls, so each is checked for null before its
            // visibility is set.
            if (_btnTukgaSide != null)
                _btnTukgaSide.Visible = AppSetting.YnOf("BTN_QTUKGA", true);
            if (_btnMaechulSide != null)
                _btnMaechulSide.Visible = AppSetting.YnOf("BTN_QMAECHUL", true);
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN2100.ApplyButtonOption", ex); }
    }

    /// <summary>견적서 그리드 열 표시 = QTY_QUOTE(박스·낱개·총수량) + AMT_QUOTE(공급가·부가세).</summary>
    private void ApplyGridQtyRule()
    {
        try
        {
            bool showAmt = AppSetting.YnOf("AMT_QUOTE", true);
            // Columns are matched by trimmed header text, not by index. A column whose header
            // differs is left as it is.
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                string h = (col.HeaderText ?? "").Trim();
                if (h == "박스수") GridColumnChooser.SetSystemHidden(col, !QtyRule.UseBoxQty(_qtyRule));
                else if (h == "총수량") GridColumnChooser.SetSystemHidden(col, !QtyRule.UseTotQty(_qtyRule));
                else if (h == "박스가") GridColumnChooser.SetSystemHidden(col, !QtyRule.UseBoxGa(_qtyRule));
                else if (h == "공급가" || h == "부가세") GridColumnChooser.SetSystemHidden(col, !showAmt);
            }
            ApplyGridGroupHeader(_qtyRule);
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN2100.ApplyGridQtyRule", ex); }
    }

    /// <summary>수량 표시 조합이 '2'(박스·낱개) 또는 '3'(박스·낱개·총수량)일 때만
    /// 수량·단가 열 위에 그룹 머리글 부착.</summary>
    private void ApplyGridGroupHeader(char rule)
    {
        try
        {
            // Each index stays -1 unless a column with that header exists, so a group is built
            // only when all of its columns were found.
            int ib = -1, ie = -1, it2 = -1, dw = -1, de = -1;
            foreach (DataGridViewColumn c in dgv.Columns)
            {
                switch ((c.HeaderText ?? "").Trim())
                {
                    case "박스수": ib = c.Index; break;
                    case "낱개수": ie = c.Index; break;
                    case "총수량": it2 = c.Index; break;
                    case "박스가": dw = c.Index; break;
                    case "낱개가": de = c.Index; break;
                }
            }
            var groups = new List<(string Title, int[] Cols)>();
            var children = new Dictionary<int, string>();
            // Rule '2' groups box and unit quantity under one header, and adds a price group only
            // if both price columns exist. Rule '3' also needs the total column.
            if (rule == '2' && ib >= 0 && ie >= 0)
            {
                groups.Add(("수량", new[] { ib, ie })); children[ib] = "박스"; children[ie] = "낱개";
                if (dw >= 0 && de >= 0)
                {
                    groups.Add(("단가", new[] { dw, de })); children[dw] = "박스"; children[de] = "낱개";
                }
            }
            else if (rule == '3' && ib >= 0 && ie >= 0 && it2 >= 0)
            {
                groups.Add(("수량", new[] { ib, ie, it2 })); children[ib] = "박스"; children[ie] = "낱개"; children[it2] = "총수량";
            }
            // Any other rule, or missing columns, leaves no groups, so the group header is removed
            // rather than left stale.
            if (groups.Count > 0) GridGroupHeader.Attach(dgv, groups, children);
            else GridGroupHeader.Detach(dgv);
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN2100.ApplyGridGroupHeader", ex); }
    }

    /// <summary>현재 수량 필드에서 앞/뒤로 보이는 수량 필드로 포커스 이동</summary>
    private void FocusQtyNext(Control from, bool back = false)
    {
        // Fixed order of the entry fields; hidden fields are skipped.
        Control[] chain = { txtBoxQty, txtEaQty, txtTotQty, txtBoxGa, txtEaGa };
        int i = Array.IndexOf(chain, from);
        // Controls outside the chain are ignored.
        if (i < 0) return;
        int step = back ? -1 : 1;
        // Steps from the current field in the chosen direction to the first visible one. For
        // example, going forward from box quantity with unit quantity hidden lands on total
        // quantity if it is visible.
        for (int j = i + step; j >= 0 && j < chain.Length; j += step)
        {
            if (chain[j].Visible) { chain[j].Focus(); if (chain[j] is TextBox tb) tb.SelectAll(); return; }
        }
        // If no visible field is left in that direction, focus leaves the chain: back to the item
        // name, or forward to the total amount.
        if (back) { txtJEPUM.Focus(); txtJEPUM.SelectAll(); }
        else { txtHAP.Focus(); txtHAP.SelectAll(); }
    }

    private void Form_Shown(object? sender, EventArgs e)
    {
        _formShown = true;
        // Queued with BeginInvoke, so the column visibility is applied again after the Shown
        // handler finishes and the grid has been laid out.
        BeginInvoke(new Action(ApplyGridQtyRule));
        txtYY.Focus();
    }

    private void Form_FormClosed(object? sender, FormClosedEventArgs e)
    {
        // Settings are not saved while minimized, so a minimized window's size is never stored.
        // The form's tab in the main window is removed whether or not settings are saved.
        if (WindowState != FormWindowState.Minimized)
            SaveSettings();
        (MdiParent as frmMain)?.RemoveMenuTab("FRMDN2100");
    }

    private void Form_Resize(object? sender, EventArgs e)
    {
        // Resize events fired during startup layout or while minimized do not overwrite the saved
        // settings.
        if (!_formShown || WindowState == FormWindowState.Minimized) return;
        SaveSettings();
    }

    /// <summary>
    /// Handles shortcut keys before the focused control sees them. Returning true marks the key as
    /// used. Save (F8) and delete (F11) ask for confirmation first.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        switch (keyData)
        {
            case Keys.F6: ProSearch(); return true;
            case Keys.F7: ProNew(); return true;
            case Keys.F8:
                if (MessageBox.Show("저장 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProSave();
                return true;
            case Keys.F11:
                if (DeleteConfirm.Show("삭제 하겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ProDelete();
                return true;
            case Keys.Escape: Close(); return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    private void InitDefaults()
    {
        // The date is split into three boxes: a four-digit year and two-digit month and day, each
        // padded with zeros.
        var now = DateTime.Now;
        txtYY.Text = now.ToString("yyyy");
        txtMM.Text = now.ToString("MM");
        txtDD.Text = now.ToString("dd");
        cboGUBUN.SelectedIndex = 0;
        cboDANWI.SelectedIndex = 0;
    }

    private void LoadCombos()
    {
        // 일괄단위(cboDanGb) — 8개
        cboDanGb.Items.Clear();
        cboDanGb.Items.AddRange(new object[] { "A", "B", "C", "D", "E", "F", "G", "H" });
        // 구분 — 4개
        cboGUBUN.Items.Clear();
        cboGUBUN.Items.AddRange(new object[] { "매출", "반품", "폐기", "샘플" });
        // 낱개단위 단위(cboDANWI) — 2개
        cboDANWI.Items.Clear();
        cboDANWI.Items.AddRange(new object[] { "EA", "BOX" });

        // Center and department combos load from the WJ010 code table, filtered by codes "M" and
        // "P".
        FillCodeCombo(cboCENTER, "M");
        FillCodeCombo(cboBuse, "P");

        // 영업소: 빈칸 + 영업소 목록
        cboSacd.Items.Clear();
        // A blank first entry means no office is selected. If the query fails, only the blank
        // entry remains and it is still selected.
        cboSacd.Items.Add("");
        try
        {
            using SqlConnection cn = DbHelper.GetMainConnection();
            var rows = cn.Query<(string Code, string Name)>(
                "SELECT sacd_050, sanm_050 FROM WJ050 ORDER BY sanm_050",
                new { S = AppGlobals.SaupCd });
            foreach (var r in rows.AsList())
                cboSacd.Items.Add($"{r.Code} {r.Name}".Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN2100.LoadCombos.sacd", ex); }
        cboSacd.SelectedIndex = 0;
    }

    private void FillCodeCombo(ComboBox cbo, string gubun)
    {
        cbo.Items.Clear();
        // Items have the form "code name", trimmed. SelectByCode is then used to pick an entry by
        // its code.
        cbo.Items.Add("");   // 첫 항목 빈칸
        try
        {
            using SqlConnection cn = DbHelper.GetMainConnection();
            var rows = cn.Query<(string Code, string Name)>(
                "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010=@G ORDER BY code_010",
                new { S = AppGlobals.SaupCd, G = gubun });
            foreach (var r in rows.AsList())
                cbo.Items.Add($"{r.Code} {r.Name}".Trim());
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN2100.FillCodeCombo." + gubun, ex); }
        cbo.SelectedIndex = 0;
    }

    private void date_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter moves year to month to day. Enter on the day box calls ProMaxCust and then moves
        // to the customer.
        if (e.KeyCode != Keys.Enter) return;
        e.SuppressKeyPress = true;

        if (sender == txtYY) { txtMM.Focus(); txtMM.SelectAll(); return; }
        if (sender == txtMM) { txtDD.Focus(); txtDD.SelectAll(); return; }

        ProMaxCust();
        cboCust.Focus();
    }

    private void cboCust_KeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            // Enter and F1 both search. F3 goes back to the day box, and F8 jumps to the cash
            // payment box.
            case Keys.Enter: e.SuppressKeyPress = true; DoCustSearch(); break;
            case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); break;
            case Keys.F3: e.SuppressKeyPress = true; e.Handled = true; txtDD.Focus(); txtDD.SelectAll(); break;
            case Keys.F8: e.SuppressKeyPress = true; e.Handled = true; txtCash.Focus(); txtCash.SelectAll(); break;
        }
    }



    private void btnPickCust_Click(object? sender, EventArgs e) => DoCustSearch();

    private void DoCustSearch()
    {
        string kw = (cboCust.Text ?? "").Trim();
        // The grid is cleared before any check, so even an empty search leaves no lines from the
        // previous customer.
        dgv.Rows.Clear();
        try
        {
            // Shows a warning for an empty name and stops there.
            if (kw.Length == 0) { MessageBox.Show("견적처명을 입력하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); cboCust.Focus(); cboCust.SelectAll(); return; }
            // 팝업 호출 전에 기존 거래처 존재 확인
            CustSearchResult? r = CustExistsForQuote(kw)
                ? CustSearchHelper.Search(kw, "매출처", "중단", this, sacd: Scope.Sacd) : null;
            // The popup opens only if a matching active customer exists. A null result, from no
            // match or from the user cancelling, is treated as a new customer typed by name.
            if (r != null)
            {
                cboCode.Text = r.CustCd;
                cboCust.Text = r.Sangho;
                cboDanGb.Text = string.IsNullOrEmpty(r.SlGb) ? "H" : r.SlGb.Trim();
                SelectByCode(cboCENTER, r.CenterCd);
                _custMg = string.IsNullOrEmpty(r.CustMg) ? "매출처" : r.CustMg.Trim();
                // Any VAT value other than "면세" or "별도", including null, becomes "과세".
                _custVat = r.CtVat == "면세" ? "면세" : r.CtVat == "별도" ? "별도" : "과세";
                SetVatCombo(_custVat);
                _custDanwi = (r.CtDanwi ?? "").Trim();
                lblCustMg.Text = _custMg;
                // Office, department and credit limit come from WJ030 by customer code. A missing
                // row gives nulls, so the combos are set from null and the limit shows 0.
                using (SqlConnection cn = DbHelper.GetMainConnection())
                {
                    var ext = cn.QueryFirstOrDefault<(string? Sacd, string? Buse, decimal? HanKum)>(
                        "SELECT sacd_030, buse_030, hankum_030 FROM WJ030 WHERE custcd_030=@C",
                        new { C = r.CustCd });
                    SelectByCode(cboSacd, ext.Sacd);
                    SelectByCode(cboBuse, ext.Buse);
                    txtHanKum.Text = WonInput.Fmt(ext.HanKum ?? 0m);
                }
            }
            else
            {
                // 신규 거래처 — 거래처 영역만 비움
                cboCode.Text = ""; _custMg = "매출처"; lblCustMg.Text = _custMg;
                // For a new customer only the customer code and type are reset; the typed name
                // stays.
                if (string.IsNullOrEmpty((cboDanGb.Text ?? "").Trim())) cboDanGb.Text = "H";  // 빈값이면 기본 일괄
            }
            // 수금·입금 금액 초기화
            txtCash.Text = ""; txtCard.Text = ""; txtBank.Text = ""; txtHAL.Text = "";
            // Payment and deposit boxes are cleared on every lookup, so amounts never carry over
            // to another customer.
            txtIbAmt.Text = ""; txtIbVat.Text = ""; txtIbHap.Text = "";
            if (string.IsNullOrEmpty((cboDanGb.Text ?? "").Trim())) cboDanGb.Text = "H";
            // ProMaxNo(0) asks for a quote number for the new customer, and then focus moves to
            // item entry.
            ProMaxNo(0);
            txtJEPUM.Focus(); txtJEPUM.SelectAll();
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN2100.DoCustSearch", ex); }
    }

    /// <summary>견적처명 입력 필수 확인. 없으면 경고 후 포커스.</summary>
    private bool RequireCust()
    {
        if (SS(cboCust.Text).Length == 0)
        {
            MessageBox.Show("견적처명을 입력하세요.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            cboCust.Focus(); cboCust.SelectAll();
            return false;
        }
        return true;
    }

    /// <summary>입력한 거래처명·코드가 DB(견적 적용 거래처)에 있는지 조회</summary>
    private bool CustExistsForQuote(string kw)
    {
        // Blank input returns false without a query.
        if (string.IsNullOrWhiteSpace(kw)) return false;
        try
        {
            using SqlConnection cn = DbHelper.GetMainConnection();
            // Matches active sales customers whose code equals the keyword exactly or whose
            // trimmed name contains it. For "abc", the pattern is "%abc%". When the user is
            // scoped, the office filter is added.
            int cnt = cn.ExecuteScalar<int>(
                "SELECT COUNT(*) FROM WJ030 " +
                " WHERE saup_030=@S AND stop_030<>'중단' " +
                "   AND (custgb_030='매출처' OR custgb_030='매출입') " +
                "   AND (custcd_030=@K OR RTRIM(sangho_030) LIKE @KL)" +
                (Scope.HasSacd ? " AND " + Core.Data.ScopeCol.Sacd + "=@SA" : ""),
                new { S = AppGlobals.SaupCd, K = kw.Trim(), KL = "%" + kw.Trim() + "%", SA = Scope.Sacd });
            // A database error is logged and returns false, so DoCustSearch treats the entry as a
            // new customer.
            return cnt > 0;
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN2100.CustExistsForQuote", ex); return false; }
    }

    private void btnQuoteList_Click(object? sender, EventArgs e)
    {
        DateTime date;
        // If the three date boxes do not form a valid yyyyMMdd date, the search popup starts from
        // today.
        if (!DateTime.TryParseExact(Combine(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out date))
            date = DateTime.Today;
        try
        {
            QuoteSearchResult? r = QuoteSearchHelper.Search(date, this);
            // Results with a date that is not 8 characters, an empty name or a zero number are
            // ignored. ApplyPickedQuote relies on the 8-character date when it splits it.
            if (r == null || r.Ymd.Length != 8 || r.Sangho.Length == 0 || r.JunNo == 0) return;
            ApplyPickedQuote(r);
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN2100.btnQuoteList_Click", ex); }
    }

    /// <summary>견적 조회 팝업에서 선택한 견적서 적용:
    /// 견적일자→거래처→견적번호 세팅 후 거래처 기본값 다시 채우기 → 항목 목록 조회.</summary>
    private void ApplyPickedQuote(QuoteSearchResult r)
    {
        // Splits "yyyyMMdd" into the year, month and day boxes.
        txtYY.Text = r.Ymd.Substring(0, 4);
        txtMM.Text = r.Ymd.Substring(4, 2);
        txtDD.Text = r.Ymd.Substring(6, 2);
        ProMaxCust();
        cboCust.Text = r.Sangho;
        cboCode.Text = r.CustCd;
        // ProMaxCust runs before the picked customer is written in, and ClearEntry clears the item
        // row, so no earlier values remain.
        ClearEntry();
        if (r.CustCd.Length > 0)
        {
            try
            {
                using SqlConnection cn = DbHelper.GetMainConnection();
                var ext = cn.QueryFirstOrDefault<(string? SlGb, string? Center, string? CustMg, string? Vat, string? Danwi,
                                                  string? Sacd, string? Buse, decimal? HanKum)>(
                    "SELECT slgb_030, center_030, custmg_030, vat_030, danwi_030, sacd_030, buse_030, hankum_030 FROM WJ030 WHERE custcd_030=@C",
                    new { C = r.CustCd });
                // When no customer row exists, QueryFirstOrDefault returns a tuple with every
                // field null. This check then skips it and keeps the current defaults.
                if (ext.SlGb != null || ext.CustMg != null)
                {
                    cboDanGb.Text = string.IsNullOrEmpty(SS(ext.SlGb)) ? "H" : SS(ext.SlGb);
                    SelectByCode(cboCENTER, ext.Center);
                    _custMg = string.IsNullOrEmpty(SS(ext.CustMg)) ? "매출처" : SS(ext.CustMg);
                    string v = SS(ext.Vat);
                    _custVat = v == "면세" ? "면세" : v == "별도" ? "별도" : "과세";
                    SetVatCombo(_custVat);
                    _custDanwi = SS(ext.Danwi);
                    lblCustMg.Text = _custMg;
                    SelectByCode(cboSacd, ext.Sacd);
                    SelectByCode(cboBuse, ext.Buse);
                    txtHanKum.Text = WonInput.Fmt(ext.HanKum ?? 0m);
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN2100.ApplyPickedQuote", ex); }
        }
        // 일괄단위가 빈값이면 'H'
        if (string.IsNullOrEmpty(SS(cboDanGb.Text))) cboDanGb.Text = "H";
        // The picked number is set before ProSearch, so the search loads that quote's lines.
        ProMaxNo(r.JunNo);
        ProSearch();
        txtJEPUM.Focus();
    }

    private void cboJUNNO_KeyDown(object? sender, KeyEventArgs e)
    {
        // Enter in the quote number box loads that quote and moves to item entry.
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            ProSearch();
            txtJEPUM.Focus();
        }
    }

    private void txtJEPUM_KeyDown(object? sender, KeyEventArgs e)
    {
        switch (e.KeyCode)
        {
            // Enter and F1 both run the item search.
            case Keys.Enter: e.SuppressKeyPress = true; DoJepumSearch(); break;
            case Keys.F1: e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(); break;
        }
    }

    private void btnPickJp_Click(object? sender, EventArgs e) => DoJepumSearch();
}
