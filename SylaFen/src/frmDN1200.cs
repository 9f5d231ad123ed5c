/*
 * Sets up the sales-entry form: it wires amount input, loads the form's settings and combos, and
 * then applies the screen-variant flags that hide or lock header controls, receipt boxes and grid
 * columns. It also picks the centre, department and employee codes that are saved. It routes
 * statement and delivery-slip printing to the configured form, and it hands the
 * shipping-instruction sheet a set of callbacks into the form. Form_Load calls ApplyScope last,
 * and ApplyScope reads the flag properties there, so a caller must set those flags before the form
 * loads. The flags change only control visibility, enablement and layout, and the code-choosing
 * helpers read them when a value is needed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;
using ClosedXML.Excel;

namespace SylaFen
{
    // 판매입력(DN1200)
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmDN1200 : Form
    {
        /// <summary>
        /// Set outside this code; ApplyHeaderDateOnly reads it so that date text changes made
        /// before the form is shown do not queue FixDateSync.
        /// </summary>
        private bool _formShown;
        private const int FIX_JUNNO = 1;
        /// <summary>
        /// Under HeaderDateOnly, CenterCd returns this code and ApplyFixCenterBuse selects it in
        /// the combo.
        /// </summary>
        private const string FIX_CENTER = "00";
        /// <summary>
        /// Under HeaderDateOnly, BuseCd returns this code and ApplyFixCenterBuse selects it in the
        /// combo.
        /// </summary>
        private const string FIX_BUSE = "100";
        /// <summary>
        /// The CellBeginEdit handler added under LockConfirmed reads this flag on every edit
        /// attempt, so the lock follows whichever voucher is loaded at that moment.
        /// </summary>
        private bool _junLocked;
        private string _scopeOkCust;
        private bool _scopeOkVal;
        private bool _scopeReloading;
        /// <summary>
        /// Default value of _lockMsg; the edit-cancel handler shows only the first non-empty line
        /// of _lockMsg in the status bar.
        /// </summary>
        private const string LOCKED_MSG = "출고차수가 붙었거나 거래명세서(또는 출고지시서)가 확정된 전표는 수정·추가·삭제할 수 없습니다.";
        private Button _btnNappumSide;
        private Button _btnChulgoSide;
        private Button _btnCal;
        private Label _lbIbBox;
        private Label _lbSlBox;
        private Label _lbCust;
        private Label _lblHunBox;
        private Label _lblHunEa;
        private bool _suppressJun;
        private bool _gridSyncing;
        private bool _gridSyncNow;
        private bool _armClearOnCust;
        private decimal _curEaGa;
        private Label _lblSiga;
        private bool _calFixing;
        private const float HunFontMax = 19f;
        private const float HunFontMin = 9f;
        private const int MEMO_MAX_BYTES = 20;
        private TextBox _txtNotice1;
        private TextBox _txtNotice2;

        private IContainer components;
        private ToolStrip _tsMain;
        private ToolStripButton _btnNappum;
        private ToolStripButton _btnNew;
        private ToolStripButton _btnSave;
        private ToolStripButton _btnDelete;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private Panel pnlSearch;
        private TextBox _txtYY;
        private TextBox _txtMM;
        private TextBox _txtDD;
        private TextBox _txtCustNm;
        private TextBox _txtCustCd;
        private Button _btnPickCust;
        private Button _btnDealList;
        private Button _btnOrderCar;
        private Button _btnUnpubList;
        private Button _btnImportExcel;
        private ComboBox _cboJunNo;
        private TextBox cboChasu;
        private ComboBox _cboCenterCd;
        private ComboBox _cboBuseCd;
        private ComboBox _cboSaCd;
        private ComboBox _cboCarCd;
        private TextBox _txtTelNo1;
        private TextBox _txtTelNo2;
        private TextBox _txtFaxNo;
        private ComboBox _cboMemo;
        private ComboBox _cboMemo1;
        private ComboBox _cboDanGb;
        private Label lblCustMg;
        private TextBox _txtJpNm;
        private TextBox _txtJpCd;
        private TextBox _txtBar;
        private TextBox _txtUnit;
        private TextBox _txtDanwi;
        private TextBox _txtLot;
        private ComboBox _cboGubun;
        private TextBox _txtCnt;
        private ComboBox _cboDanwi;
        private TextBox _txtBoxQty;
        private TextBox _txtEaQty;
        private TextBox _txtTotQty;
        private TextBox _txtIbGa;
        private TextBox _txtSlGa;
        private TextBox _txtEaGa;
        private TextBox _txtAmt;
        private TextBox _txtVat;
        private TextBox _txtHap;
        private TextBox _txtMemo;
        private TextBox txtVatGb;
        private TextBox txtHunBox;
        private TextBox txtHunEa;
        private TextBox txtIbAmt;
        private TextBox txtIbVat;
        private TextBox txtIbHap;
        private TextBox txtJunJango;
        private TextBox txtHunJango;
        private TextBox _txtCash;
        private TextBox _txtCard;
        private TextBox _txtBank;
        private TextBox _txtHal;
        private TextBox txtBill;
        private TextBox txtHanKum;
        private ComboBox _cboPrnChk;
        private Label lblSysIns;
        private Label lblSysUpd;
        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        private const float _prnOffsetX = 0f;
        private const float _prnOffsetY = 0f;
        private const int LINES_PER_PAGE = 10;
        private PrnHdr _prHdr;
        private List<PrnLine> _prLines;
        private decimal _prJunAmt;
        private decimal _prSlAmt;
        private decimal _prSlVat;
        private decimal _prSlHap;
        private decimal _prSlHap1;
        private decimal _prBpAmt;
        private decimal _prIbGum;
        private decimal _prHalin;
        private decimal _prHunAmt;
        private int _prJunno;
        private int _prContentMode;
        private bool _prDrawForm;
        private int _prPageIdx;
        private int _prTotalPages;
        private NapHdr _napHdr;
        private List<NapLine> _napLines;
        private decimal _napTotAmt;
        private decimal _napTotVat;
        private decimal _napTotHap;
        private decimal _napJunMisu;
        private decimal _napSuGum;
        private decimal _napHalin;
        private decimal _napHunMisu;
        private int _napJunno;
        private int _napPageIdx;
        private int _napTotalPages;
        private const int NAP_LINES_PER_PAGE = 15;
        private const float _napOffX = 0f;
        private const float _napOffY = 0f;
        private const float _napScale = 0.97f;

        /// <summary>
        /// The form key chosen for "STMT" is not passed on; DoPrint is called with null for both
        /// the form and the document kind.
        /// </summary>
        private void PrintStmtBySetting()
        {
            SaleDocForms.Selected("STMT");
            DoPrint(null, null);
        }

        /// <summary>
        /// Prints a NAP form through the statement path (DoPrint with the form and "NAP") only when
        /// Find returns an entry whose AsStmt is true. If Find returns null or AsStmt is false, the
        /// ?? false sends it to DoNappumPrint.
        /// </summary>
        private void PrintNapBySetting()
        {
            string form = SaleDocForms.Selected("NAP");
            if (SaleDocForms.Find("NAP", form)?.AsStmt ?? false)
            {
                DoPrint(form, "NAP");
                return;
            }
            DoNappumPrint();
        }

        /// <summary>
        /// Checks the sale date, then the customer, then, in car mode, that the WJ126 table exists,
        /// stopping at the first failure. Only after all three pass does it hand ChulgoSheet a
        /// SaleScreen made of callbacks that read the form's state when called.
        /// </summary>
        private void DoChulgoPrint()
        {
            string ymd = CurAcYmd();
            if (!IsYmd8(ymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return; }
            string cust = txtCustCd.Text.Trim();
            if (cust.Length == 0)
            {
                MessageBox.Show("매출처를 먼저 선택하세요.", Text);
                txtCustNm.Focus();
                return;
            }
            // The car variant needs the WJ126 table, so it is checked before the sheet opens
            // rather than letting a later query fail.
            if (IsCar && !SaleTables.HasTable(Tb("WJ126")))
            {
                MessageBox.Show("차량 출고지시 테이블(" + Tb("WJ126") + ")이 아직 없습니다." + Environment.NewLine
                    + "전산 관리자에게 DB 정리 스크립트(정리_차량매출_테이블.sql) 적용을 요청하세요.",
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // CurJunno, HasLines, SaveLines and SetStatus are lambdas, so the sheet sees the
            // current voucher number, grid rows and status label at the time it calls them, not at
            // the time the sheet opens.
            ChulgoSheet.RunForSale(new ChulgoSheet.SaleScreen
            {
                Owner = this,
                Ymd = ymd,
                CustCd = cust,
                CurJunno = () => (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJunNo.Text ?? "").Trim())),
                HasLines = () => VisibleRowCount() > 0,
                SaveLines = () => SaveGridCore(false),
                ChkSep = ChkSep020,
                Qty = _qtyRule,
                SetStatus = t => lblStatus.Text = t,
                LogTag = LogPgId,
                Car = IsCar
            });
        }

        /// <summary>
        /// frmDN1210 shares frmDN1200's settings key, while any other subclass uses its own type
        /// name. For example, frmDN1210 gives "SOFTWARE\QUATAFEN\SETTINGS\frmDN1200".
        /// </summary>
        private string REG_ROOT => "SOFTWARE\\QUATAFEN\\SETTINGS\\" + (this is frmDN1210 ? "frmDN1200" : GetType().Name);

        /// <summary>영수 입력 잠금(DN1200B): 현금·카드·은행·할인 읽기전용.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool NoReceipt { get; set; }
        /// <summary>확정/출고 전표의 그리드 편집 잠금(DN1200C).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool LockConfirmed { get; set; }
        /// <summary>헤더는 일자만 입력(DN1200D). 전표·단가·조직·메모 콤보와 인쇄조건 잠금, 출고센터·영업부서 고정.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool HeaderDateOnly { get; set; }
        /// <summary>전표번호 콤보 잠금(DN1200D).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool FixJunNo1 { get; set; }
        /// <summary>단가 잠금(DN1200D: 판매단가·금액·부가세·합계 읽기전용).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool LockDanga { get; set; }
        /// <summary>출고센터·사원·영업부서·배송부서 콤보 잠금(DN1200D).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool LockOrgCombos { get; set; }
        /// <summary>주문차량 버튼 숨김(DN1200D).</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool HideOrderCar { get; set; }
        /// <summary>외부 헤더 영역 숨김.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal bool HideExtHeader { get; set; }

        /// <summary>
        /// Trims and upper-cases FixSaleGb and accepts only a single letter from A to H. For
        /// example, " c " gives "C", while "AB", "Z" and null all give "".
        /// </summary>
        private string FixGb
        {
            get
            {
                string g = (FixSaleGb ?? "").Trim().ToUpperInvariant();
                if (g.Length != 1 || "ABCDEFGH".IndexOf(g[0]) < 0) return "";
                return g;
            }
        }

        /// <summary>
        /// With FixGb "C" this gives "판매단가(C)"; when FixGb is empty the parentheses stay empty.
        /// </summary>
        private string FixGbTitle => "판매단가(" + FixGb + ")";

        /// <summary>
        /// Chooses the centre code in priority order: the fixed "00" under HeaderDateOnly, then
        /// HiddenCode when the org combos are hidden, then the combo's selected code.
        /// </summary>
        private string CenterCd()
        {
            if (HeaderDateOnly) return FIX_CENTER;
            return HideOrgCombos ? HiddenCode(cboCenterCd, _centerMap) : CodeOf(cboCenterCd);
        }

        /// <summary>
        /// Uses the same priority as CenterCd: the fixed "100", then HiddenCode, then the selected
        /// code.
        /// </summary>
        private string BuseCd()
        {
            if (HeaderDateOnly) return FIX_BUSE;
            return HideOrgCombos ? HiddenCode(cboBuseCd, _buseMap) : CodeOf(cboBuseCd);
        }

        /// <summary>
        /// Selects the fixed codes in the combos so that what they show matches what CenterCd and
        /// BuseCd return. If either code is missing from its map, the selection cannot show it, so
        /// a warning is added to the status text.
        /// </summary>
        private void ApplyFixCenterBuse()
        {
            if (!HeaderDateOnly) return;
            SelectByCode(cboCenterCd, _centerMap, FIX_CENTER);
            SelectByCode(cboBuseCd, _buseMap, FIX_BUSE);
            if (!_centerMap.ContainsKey(FIX_CENTER) || !_buseMap.ContainsKey(FIX_BUSE))
                lblStatus.Text += "   [코드표에 출고센터 00 또는 영업부서 100 이 없습니다 — 전산 관리자 확인]";
        }

        /// <summary>
        /// Returns the combo's code when one is selected; otherwise it falls back to the first
        /// non-blank key in the map's enumeration order. An empty map or one with only blank keys
        /// gives "".
        /// </summary>
        private static string HiddenCode(ComboBox cbo, Dictionary<string, string> map)
        {
            string cd = CodeOf(cbo);
            if (cd.Length > 0) return cd;
            foreach (string key in map.Keys)
            {
                string k = (key ?? "").Trim();
                if (k.Length > 0) return k;
            }
            return "";
        }

        /// <summary>
        /// Chooses the employee code in priority order: the scope's fixed employee, then
        /// AppGlobals.SaCD when the org combos are hidden (null becomes ""), then the combo's code.
        /// </summary>
        private string SaCdForSave()
        {
            if (Scope.HasSacd) return Scope.Sacd;
            if (HideOrgCombos) return (AppGlobals.SaCD ?? "").Trim();
            return CodeOf(cboSaCd);
        }

        /// <summary>
        /// Each caption label is matched by its text, a left edge within 2 pixels of the combo, and
        /// a position above it. This hides only the caption of that combo, even if the same text
        /// appears elsewhere on the panel.
        /// </summary>
        private void ApplyHideOrgCombos()
        {
            foreach (var (cbo, lblTxt) in new[] { (cboCenterCd, "출고센터"), (cboSaCd, "사원"), (cboBuseCd, "영업부서"), (cboCarCd, "배송부서") })
            {
                foreach (Control c in pnlSearch.Controls)
                    if (c is Label l && l.Text == lblTxt && Math.Abs(l.Left - cbo.Left) <= 2 && l.Top < cbo.Top) l.Visible = false;
                cbo.Visible = false; cbo.TabStop = false;
            }
        }

        /// <summary>
        /// Uses the same A–H single-letter rule as FixGb but returns a char, with '\0' for anything
        /// invalid, e.g. "b" gives 'B' and "" gives '\0'.
        /// </summary>
        private static char GradeChar(string g)
        {
            g = (g ?? "").Trim().ToUpperInvariant();
            if (g.Length != 1 || "ABCDEFGH".IndexOf(g[0]) < 0) return '\0';
            return g[0];
        }

        /// <summary>
        /// Virtual hook that returns null here; derived forms can override it to supply a lock
        /// reason for a given date.
        /// </summary>
        protected virtual string ExtraLockReason(string acymd) => null;

        /// <summary>
        /// Evaluated when the form is constructed, so a caller that wants a different scope must
        /// replace it before Load runs ApplyScope.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal SalesScope Scope { get; set; } = SalesScope.ForUser();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal string FixSaleGb { get; set; } = "";

        private string _fixYmd = "";
        private string _lockMsg = LOCKED_MSG;
        /// <summary>
        /// These boxes are created by field initializers, so they exist before the constructor body
        /// and InitializeComponent run. LockDanga makes txtBoxGa read-only.
        /// </summary>
        private readonly TextBox txtBoxGa = new TextBox();
        private readonly TextBox txtIbBoxGa = new TextBox();
        private readonly TextBox txtSlBoxGa = new TextBox();
        private char _price1 = 'A';
        private char _price2 = 'C';
        /// <summary>
        /// Passed to ChulgoSheet as the quantity rule; ApplyQtyRule runs during Load after the
        /// settings are restored.
        /// </summary>
        private char _qtyRule = '3';
        private readonly List<LayoutSlot> _itemSlots = new List<LayoutSlot>();
        private string _curOrGb = "";
        /// <summary>
        /// The keys are codes: SelectByCode, ContainsKey(FIX_CENTER) and HiddenCode's fallback all
        /// treat them that way.
        /// </summary>
        private Dictionary<string, string> _centerMap = new Dictionary<string, string>();
        private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
        private Dictionary<string, string> _saMap = new Dictionary<string, string>();
        private Dictionary<string, string> _carMap = new Dictionary<string, string>();
        private string _custVat = "";
        private string _custDanwi = "";
        private string _lastSearchKey = "";
        private string _napAcymd = "";

        public frmDN1200()
        {
            // WonInput.Attach needs the designer controls to exist, so both InitializeComponent
            // steps must run before it.
            InitializeComponent();
            InitializeComponent_Impl();
            WonInput.Attach(new[] { txtAmt, txtVat, txtHap, txtCash, txtCard, txtBank, txtHal });
            // Attaches WonInput to grid columns 10 to 12, which are the grid's amount columns.
            WonInput.AttachGrid(dgv, new[] { 10, 11, 12 });
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        /// <summary>
        /// The combos and defaults are set up before ApplyScope, so the scope's locks, fixed values
        /// and hidden controls are applied last and are not undone by the earlier steps.
        /// </summary>
        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            LoadCombos();
            InitDefaults();
            LoadNotice(false);
            ApplyQtyRule();
            ApplyScope();
            // Queued with BeginInvoke so the focus moves after Load returns and the form is on
            // screen.
            BeginInvoke(new Action(() => { txtYY.Focus(); txtYY.SelectAll(); }));
        }

        /// <summary>
        /// Runs the flags in a fixed order. HeaderDateOnly is applied before ApplyExternalLocks,
        /// and ApplyHideExtHeader comes after ApplyHideBillBox so its guard can skip a second
        /// bill-box layout.
        /// </summary>
        protected virtual void ApplyScope()
        {
            if (Scope.HasSacd) cboSaCd.Enabled = false;   // 사원 고정 = 콤보 잠금
            if (Scope.HasFixCust)
            {
                Scope.LockCustInputs(txtCustNm, txtCustCd, new Control[] { btnPickCust });
                // Deferred so the fixed customer is looked up once loading has finished and the
                // controls are populated.
                BeginInvoke(new Action(ScopeLoadFixedCust));   // 로드 완료 후 고정 거래처 조회
            }
            if (NoReceipt)
            {
                foreach (var t in new[] { txtCash, txtCard, txtBank, txtHal })
                    { t.ReadOnly = true; t.TabStop = false; t.BackColor = SystemColors.Control; }
            }
            // The handler is attached only when LockConfirmed is set. It checks _junLocked on each
            // edit attempt, so unlocked vouchers stay editable.
            if (LockConfirmed) dgv.CellBeginEdit += (_, ev) => { if (_junLocked) { ev.Cancel = true; lblStatus.Text = "  " + _lockMsg.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)[0]; } };
            if (HeaderDateOnly) ApplyHeaderDateOnly();
            ApplyExternalLocks();
            ApplyFixSaleGb();
            if (HideOrgCombos) ApplyHideOrgCombos();
            if (HideBillBox) ApplyHideBillBox();
            if (HideExtHeader) ApplyHideExtHeader();
        }

        /// <summary>외부 헤더 숨김: 미결어음·거래/미발행 버튼·단가/차수·조직 콤보·인쇄조건을 숨기고 품목 입력을 정리.</summary>
        private void ApplyHideExtHeader()
        {
            // When HideBillBox is set, ApplyScope has already laid out the row, so this call runs
            // only if it has not.
            if (!HideBillBox) ApplyHideBillBox();          // 미결어음 숨김 + 재배치
            foreach (var c in new Control[] { btnDealList, btnUnpubList }) { c.Visible = false; c.TabStop = false; }
            // Finds the captions of these two controls with the same text-and-position rule as
            // ApplyHideOrgCombos.
            foreach (var (cbo, lblTxt) in new (Control, string)[] { (cboDanGb, "단가"), (cboChasu, "차수") })
            {
                foreach (Control c in pnlSearch.Controls)
                    if (c is Label l && l.Text == lblTxt && Math.Abs(l.Left - cbo.Left) <= 2 && l.Top < cbo.Top) l.Visible = false;
                cbo.Visible = false; cbo.TabStop = false;
            }
            ApplyHideOrgCombos();                              // 출고센터·사원·영업부서·배송부서 숨김
            // 거래처 라벨 = 상호, '전표' 라벨과 콤보는 거래처 칸 오른쪽으로 이동
            if (_lbCust != null) { _lbCust.Text = "상호"; _lbCust.Width = lblCustMg.Right - _lbCust.Left; }
            // This must run before cboJunNo.Left changes, because the label is found by its left
            // edge matching the combo's current left edge.
            foreach (Control c in pnlSearch.Controls)
                if (c is Label l && l.Text == "전표" && Math.Abs(l.Left - cboJunNo.Left) <= 2
                    && l.Top < cboJunNo.Top) l.Left = lblCustMg.Right;
            cboJunNo.Left = lblCustMg.Right;
            PlaceNappumTop();
            // 품목 입력: 바코드·제품코드·단위 읽기전용(포커스는 제품명으로), 그리드는 6·7·8·14 열만 편집
            foreach (var tb in new[] { txtBar, txtJpCd, txtUnit }) { tb.ReadOnly = true; tb.TabStop = false; tb.BackColor = Color.FromArgb(240, 240, 240);
                // Deferred with BeginInvoke so the focus moves to the product name after the
                // current Enter event has finished.
                tb.Enter += (_, _) => BeginInvoke(new Action(() => txtJpNm.Focus())); }
            foreach (DataGridViewColumn col in dgv.Columns)
            {
                // Only columns 6, 7, 8 and 14 stay editable. Columns 0, 2 and 3 become read-only
                // but keep their own background colour.
                bool editable = col.Index == 6 || col.Index == 7 || col.Index == 8 || col.Index == 14;
                col.ReadOnly = !editable;
                if (!editable && col.Index != 0 && col.Index != 2 && col.Index != 3)
                    col.DefaultCellStyle.BackColor = Color.FromArgb(240, 240, 240);
            }
            // Forces the first item, if there is one, before the combo is disabled, so the hidden
            // choice has a fixed value.
            if (cboGubun.Items.Count > 0) cboGubun.SelectedIndex = 0;
            cboGubun.Enabled = false; cboGubun.TabStop = false;
            // 인쇄조건 콤보와 라벨 숨김
            cboPrnChk.Visible = false; cboPrnChk.TabStop = false;
            foreach (Control c in pnlSearch.Controls)
                if (c is Label l && l.Text == "인쇄조건") l.Visible = false;
        }

        /// <summary>미결어음 칸을 숨기고 잔액·입금 칸들을 그 줄 폭에 고르게 재배치.</summary>
        private void ApplyHideBillBox()
        {
            // These nine boxes are spread across the row that runs from the bill box's left edge
            // to the right edge of txtHunJango.
            var cols = new[] { txtJunJango, txtIbAmt, txtIbVat, txtIbHap, txtCash, txtBank, txtCard, txtHal, txtHunJango };
            int rx = txtBill.Left, rw = txtHunJango.Right - rx, by = txtBill.Top;
            var byTb = new Dictionary<TextBox, Label>();
            Label rowHdr = null;
            // A label counts as a column caption when it sits in the 30 pixels above the row and
            // its left edge equals the box's left edge; the "미결어음" label becomes the row header.
            foreach (Control c in pnlSearch.Controls)
                if (c is Label l && l.Bottom <= by && l.Top >= by - 30)
                {
                    if (l.Left == txtBill.Left && l.Text == "미결어음") rowHdr = l;
                    // The ContainsKey check keeps the first matching label for each box.
                    foreach (var t in cols) if (l.Left == t.Left && !byTb.ContainsKey(t)) byTb[t] = l;
                }
            if (rowHdr != null) rowHdr.Visible = false;
            txtBill.Visible = false; txtBill.TabStop = false;
            // Splits the row into equal widths with integer division, e.g. a row 905 wide gives cw
            // 100.
            int k = cols.Length, cw = rw / k;
            for (int i = 0; i < k; i++)
            {
                // The last column takes the remainder, so in the 905 example the first eight boxes
                // are 100 wide and the ninth is 105, ending exactly at the old right edge.
                int lx = rx + i * cw, wdt = i == k - 1 ? rw - cw * (k - 1) : cw;
                cols[i].SetBounds(lx, cols[i].Top, wdt, cols[i].Height);
                if (byTb.TryGetValue(cols[i], out var l)) l.SetBounds(lx, l.Top, wdt, l.Height);
            }
        }

        private void ApplyHeaderDateOnly()
        {
            // Disables every header combo, so only the date boxes stay editable.
            foreach (var cbo in new[] { cboJunNo, cboDanGb, cboCenterCd, cboSaCd, cboBuseCd, cboCarCd, cboMemo, cboMemo1, cboPrnChk })
                { cbo.Enabled = false; cbo.TabStop = false; }
            cboPrnChk.Visible = false;
            foreach (Control c in pnlSearch.Controls)
                if (c is Label l && l.Text == "인쇄조건") l.Visible = false;
            // _btnNappumSide and _btnChulgoSide are checked for null because they are plain fields
            // that this code does not create.
            foreach (var c in new Control[] { btnDealList, btnUnpubList, btnOrderCar, _btnNappumSide, _btnChulgoSide })
                if (c != null) { c.Enabled = false; c.Visible = false; }
            // In this mode the print button only previews the statement, and its text and tooltip
            // say so.
            btnPrint.Text = "명세서보기(F9)";
            btnPrint.ToolTipText = "거래명세서를 화면으로만 봅니다 (인쇄 안 됨)";
            foreach (var item in new ToolStripItem[] { btnPrintSetup, btnExcel }) { item.Enabled = false; item.Available = false; }
            foreach (var tb in new[] { txtYY, txtMM, txtDD })
            {
                // FixDateSync is deferred with BeginInvoke so it runs after the Leave or
                // TextChanged event finishes. TextChanged only queues it once _formShown is true,
                // so date text set during loading is ignored.
                tb.Leave += (_, _) => BeginInvoke(new Action(FixDateSync));
                tb.TextChanged += (_, _) => { if (_formShown) BeginInvoke(new Action(FixDateSync)); };
            }
        }

        private void ApplyExternalLocks()
        {
            var locks = new List<ComboBox>();
            if (FixJunNo1) locks.Add(cboJunNo);
            if (LockDanga) locks.Add(cboDanGb);
            if (LockOrgCombos) locks.AddRange(new[] { cboCenterCd, cboSaCd, cboBuseCd, cboCarCd });
            // Disabling a combo and removing it from the tab order keeps it visible but skips it
            // when tabbing.
            foreach (var cbo in locks) { cbo.Enabled = false; cbo.TabStop = false; }
            if (LockDanga)
            {
                // The price and amount boxes become read-only under LockDanga; txtBoxGa is
                // included even though it is created in code.
                foreach (var tb in new[] { txtBoxGa, txtEaGa, txtAmt, txtVat, txtHap })
                    { tb.ReadOnly = true; tb.BackColor = Color.FromArgb(240, 240, 240); }
                // Each column index is checked against the column count, so a grid with fewer
                // columns skips the missing index instead of throwing.
                foreach (int ci in new[] { 9, 11, 15 })
                    if (ci < dgv.Columns.Count)
                    {
                        dgv.Columns[ci].ReadOnly = true;
                        dgv.Columns[ci].DefaultCellStyle.BackColor = Color.FromArgb(240, 240, 240);
                    }
            }
            // The order-car button is both disabled and hidden, so neither a click nor a keyboard
            // path can reach it.
            if (HideOrderCar) { btnOrderCar.Enabled = false; btnOrderCar.Visible = false; }
        }
    }
}
