/*
 * Handles keyboard navigation and purchase-customer lookups for a Windows Forms item-maintenance
 * form. The constructor builds the designer controls first and only then attaches handlers,
 * because the wiring methods read those control fields. The shared _f3Back dictionary maps a
 * source control to the control that F3 should return focus to, and the single F3Back handler
 * reads it. The two customer name boxes have their own KeyDown handlers instead. In those, Enter
 * runs DoBuyerSearch, which checks that the typed name exists, fills the paired code box from the
 * lookup result, and then runs a caller-supplied focus action.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen
{
    [DesignerGenerated]
    public partial class frmDN00201 : Form
    {
        private bool _formShown;
        private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmDN00201";
        private ComboBox cboLabel;
        private ComboBox cboFDsLot;
        private ComboBox cboFLot;
        private ComboBox cboFSort1;
        private ComboBox cboFSort2;
        private ComboBox cboFSort3;
        private Label lblFDsLot;
        private Label lblFLot;
        private Label lblFSort1;
        private Label lblFSort2;
        private Label lblFSort3;
        private string _fdsJpCd = "";
        /// <summary>
        /// Maps each control wired by BackTo to its F3 target. The indexer assignment in BackTo
        /// overwrites an existing entry, so a control keeps only its most recent target.
        /// </summary>
        private readonly Dictionary<Control, Control> _f3Back = new Dictionary<Control, Control>();
        private bool _useBoxGa = true;
        private int _lastSortCol = -1; private bool _lastSortAsc = true;
        private bool _codeInvalid = false;
        private bool _salePriceDirty = false;
        private const string SalePriceDirtyMsg = "특별단가가 변경되었습니다. [특별단가저장]을 눌러 저장하세요.";
        private Control[] _navOrder;
        private bool _suppressRowLoad = false;
        private System.Windows.Forms.Timer _rowLoadTimer;
        private ComboBatch _comboBatch;
        private TextBox[] _rBoxArr;
        private TextBox[] _rByulArr;
        private TextBox[] _rEaArr;
        private TextBox[] _rYulArr;
        private TextBox[] _rPerArr;
        private TextBox[] _bperArr;
        //Windows Form 디자이너에 필요합니다.
        private IContainer components;
        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch;
        private ToolStripButton _btnNew;
        private ToolStripButton _btnSave;
        private ToolStripButton _btnDelete;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private Panel pnlSearch;
        private TextBox _txtSearchNm;
        private ComboBox _cboSCD1;
        private ComboBox _cboSNm1;
        private ComboBox _cboStopGb;
        private RadioButton optSortCode;
        private RadioButton optSortName;
        private TextBox _txtCustNm;
        private TextBox _txtCustCd;
        private Button _btnPickCust;
        private ComboBox _cboCustCd;
        private ComboBox _cboSearchOrGb;
        private Label lblSrch;
        private Label lblSort1;
        private Label lblStopS;
        private Label lblCustS;
        private Label lblOrGbS;
        private Panel pnlLeft;
        private Panel pnlCenter;
        private Panel pnlRight;
        private DataGridView _dgv;
        private Splitter splitter;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;
        private TabControl tcMain;
        private TabPage tabBasic;
        private TabPage tabOption;
        private TabPage tabBarcode;
        private TabPage tabSalePrice;
        private TabPage tabBuyPrice;
        private TextBox _txtJpCd;
        private TextBox txtJPNM;
        private TextBox txtYakName;
        private TextBox txtCarName;
        private TextBox txtUNIT;
        private TextBox txtDANWI;
        private TextBox txtBOXCNT;
        private TextBox txtKG;
        private TextBox txtSeq;
        private TextBox txtFmcode;
        private TextBox txtMcCode;
        private TextBox txtCode;
        private TextBox txtCust;
        private TextBox txtMadeCode;
        private TextBox txtMadeCust;
        private ComboBox _cboSilsa;
        private ComboBox _cboVat;
        private ComboBox _cboStop;
        private ComboBox _cboOrGb;
        private ComboBox _cboSuGbCd;
        private ComboBox _cboSuGbNm;
        private ComboBox _cboDSCD;
        private ComboBox _cboDSNM;
        private ComboBox _cboJSCD;
        private ComboBox _cboJSNM;
        private ComboBox _cboSSCD;
        private ComboBox _cboSSNM;
        private ComboBox _cboPCD1;
        private ComboBox _cboPNm1;
        private ComboBox _cboPCd2;
        private ComboBox _cboPNm2;
        private ComboBox _cboLotCd;
        private ComboBox _cboLotNm;
        private TextBox txtOrigin1;
        private TextBox txtOrigin2;
        private TextBox txtLife;
        private ComboBox _cboLife;
        private ComboBox _cboPojang;
        private ComboBox _cboKeepway1;
        private ComboBox _cboKeepway2;
        private TextBox txtCalcul;
        private ComboBox _cboCalcul;
        private TextBox txtBOXGAa;
        private TextBox txtBOXGAb;
        private TextBox txtBOXGAc;
        private TextBox txtBOXGAd;
        private TextBox txtBOXGAe;
        private TextBox txtBOXGAf;
        private TextBox txtBOXGAg;
        private TextBox txtBOXGAh;
        private TextBox txtEAGAa;
        private TextBox txtEAGAb;
        private TextBox txtEAGAc;
        private TextBox txtEAGAd;
        private TextBox txtEAGAe;
        private TextBox txtEAGAf;
        private TextBox txtEAGAg;
        private TextBox txtEAGAh;
        private TextBox txtSuYul;
        private TextBox txtPoint;
        private TextBox txtANCNT;
        private ComboBox _cboDanGb;
        private CheckBox chkGong;
        private CheckBox chkChange;
        private TextBox mskStYmd;
        private TextBox mskEdYmd;
        private TextBox mskdealStYmd;
        private TextBox mskdealEdYmd;
        private TextBox txtLastYmd;
        private TextBox txtBoxBar;
        private Button _btnBoxBar;
        private TextBox txtEaBar;
        private Button _btnEaBar;
        private TextBox txtMEMO;
        private TextBox txtSortJpCd;
        private TextBox txtSortJpNm;
        private TextBox txtCust1;
        private TextBox txtCode1;
        private ComboBox _cboDsLotCd;
        private ComboBox _cboDsLotNm;
        private TextBox txtBYula;
        private TextBox txtBYulb;
        private TextBox txtBYulc;
        private TextBox txtBYuld;
        private TextBox txtBYule;
        private TextBox txtBYulf;
        private TextBox txtBYulg;
        private TextBox txtBYulh;
        private TextBox txtYula;
        private TextBox txtYulb;
        private TextBox txtYulc;
        private TextBox txtYuld;
        private TextBox txtYule;
        private TextBox txtYulf;
        private TextBox txtYulg;
        private TextBox txtYulh;
        private TextBox TxtPerb;
        private TextBox TxtPerc;
        private TextBox TxtPerd;
        private TextBox TxtPere;
        private TextBox TxtPerf;
        private TextBox TxtPerg;
        private TextBox TxtPerh;
        private DataGridView dgvSalePrice;
        private TextBox txtBGa;
        private TextBox txtGa;
        private TextBox txtBoxGa;
        private TextBox txtEaGa;
        private Button _btnDangaSearch;
        private Button _btnDangaSave;
        private Button _btnDangaIlgwal;
        private DataGridView dgvBuyPrice;
        private TabPage tabDsArea;
        private DataGridView dgvOrder;
        private ComboBox _cboSearchLotCd;
        private ComboBox _cboSearchLotNm;
        private ComboBox _cboSvDsCd;
        private ComboBox _cboSvDsNm;
        private Button _btnDsSearch;
        private Button _btnDsAll;
        private Button _btnDsRev;
        private Button _btnDsClear;
        private Button _btnDsIlgwal;
        private Button _btnDsSave;
        private TabPage tabLot;
        private DataGridView dgvLot;
        private ComboBox _cboSearchLotCd1;
        private ComboBox _cboSearchLotNm1;
        private ComboBox _cboSearchLotCd2;
        private ComboBox _cboSearchLotNm2;
        private Button _btnLotSearch;
        private Button _btnLotAll;
        private Button _btnLotRev;
        private Button _btnLotClear;
        private Button _btnLotIlgwal;
        private Button _btnLotSave;

        public frmDN00201()
            : base()
        {
            // Both initializers must run before any wiring below. WireF3Back and the KeyDown
            // subscriptions read the control fields, and any control left null is silently skipped
            // by BackTo.
            this.InitializeComponent();
            this.InitializeComponent_Impl();
            WireGridRowNav();

            Load += frmDN00201_Load;
            Shown += frmDN00201_Shown;
            FormClosed += frmDN00201_FormClosed;
            // Closing is cancelled whenever ConfirmSalePriceDiscard returns false, so the form
            // stays open.
            FormClosing += (s, e) =>
            {
                if (!ConfirmSalePriceDiscard("종료")) e.Cancel = true;
            };
            Resize += frmDN00201_Resize;
            KeyPress += frmDN00201_KeyPress;
            WireNavEvents();
            WireRateEvents();
            // These two boxes handle F3 in their own handlers rather than through the _f3Back map,
            // because Enter also needs per-box lookup settings.
            txtCust.KeyDown += txtCust_KeyDown;
            txtCust1.KeyDown += txtCust1_KeyDown;
            WireF3Back();
        }
        /// <summary>
        /// [F3 이동]
        ///   txtMEMO → txtCust1(현지가래처명)
        ///   cboLabel(품목라벨표기분류) → txtKG(원산지2)
        ///   txtCarName(제조사) → txtYakName(상세약품명)
        ///   txtYakName(상세약품명) → txtJPNM(제품명)
        /// </summary>
        private void WireF3Back()
        {
            // txtYakName is both a target and a source. Pressing F3 in txtCarName moves to
            // txtYakName, and pressing F3 again there moves to txtJPNM, so repeated F3 walks back
            // in steps.
            BackTo(txtMEMO, txtCust1);
            BackTo(cboLabel, txtKG);
            BackTo(txtCarName, txtYakName);
            BackTo(txtYakName, txtJPNM);
        }

        /// <summary>
        /// Does nothing if either control is null, so a missing control leaves no mapping and no
        /// handler.
        /// </summary>
        private void BackTo(Control from, Control to)
        {
            if (from == null || to == null) return;
            // Unsubscribing before subscribing keeps exactly one F3Back subscription per control,
            // even if BackTo runs twice for the same source. Removing a handler that was never
            // added is a no-op.
            from.KeyDown -= F3Back;
            from.KeyDown += F3Back;
            _f3Back[from] = to;
        }

        private void F3Back(object sender, KeyEventArgs e)
        {
            // Only F3 is acted on. Other keys pass through untouched, so any other KeyDown
            // handlers on the same control still see them.
            if (e.KeyCode != Keys.F3) return;
            Control to;
            // Controls without an entry in the map are ignored, which lets F3Back share a
            // signature with ordinary handlers without affecting unmapped controls.
            if (!_f3Back.TryGetValue(sender as Control, out to)) return;
            // Suppressing the key press stops F3 from producing any further key processing on the
            // source control once focus has been moved.
            e.SuppressKeyPress = true;
            e.Handled = true;
            FocusBack(to);
        }

        private static void FocusBack(Control c)
        {
            // A disposed, hidden or disabled target cannot take focus, so the call returns and
            // focus stays on the current control.
            if (c == null || c.IsDisposed || !c.Visible || !c.Enabled) return;
            c.Focus();
            TextBox tb = c as TextBox;
            // Only text boxes get their content selected, so typing replaces the old value. A
            // combo box target just receives focus.
            if (tb != null) tb.SelectAll();
        }

        /// <summary>txtCust KeyDown: Enter(매입처 검색) 또는 F3(→cboLabel)</summary>
        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                // The "0000" argument is passed as saup to both the existence check and the
                // search. On a successful lookup, focus advances with NavNext from txtCust.
                DoBuyerSearch(txtCust, txtCode, () => { NavNext(txtCust); }, "0000");
            }
            else if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                // Goes through FocusBack, so a hidden or disabled cboLabel leaves focus in
                // txtCust.
                FocusBack(cboLabel);
            }
        }

        /// <summary>txtCust1 KeyDown: Enter 또는 F3(→txtCust 매입처)</summary>
        private void txtCust1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                // 현지가래처명 Enter → 매입처코드(CODE1) 반영 후 비고(MEMO) 이동
                DoBuyerSearch(txtCust1, txtCode1, () => { txtMEMO.Focus(); txtMEMO.SelectAll(); }, "0001");
            }
            else if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                // Unlike the txtCust branch, this calls Focus directly. There is no visibility or
                // enabled check, and the text is not selected.
                txtCust.Focus();
            }
        }

        /// <summary>
        /// Enter 매입처 검색.
        /// 매입처(주) → NavNext /  거래처(CUST1) → MEMO
        /// </summary>
        private void DoBuyerSearch(TextBox nmBox, TextBox cdBox, Action onOk, string saup = null)
        {
            // A null Text is treated as empty, and the value is trimmed, so "  abc " searches for
            // "abc".
            string key = (nmBox.Text ?? "").Trim();
            // A blank key runs no lookup, and the code box keeps its previous value.
            if (key.Length == 0) { nmBox.Focus(); return; }
            try
            {
                // 미존재면 메시지 + 텍스트 비우기 + 포커스
                if (!CustExistsForPurchase(key, saup))
                {
                    MessageBox.Show("일치하는 매입처를 찾을 수 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    cdBox.Text = "";
                    nmBox.Focus(); nmBox.SelectAll();
                    return;
                }
                // The category is fixed to "매입처", and saup is forwarded unchanged. The remaining
                // arguments are fixed literals.
                var r = CustSearchHelper.Search(key, "매입처", "", this, saup, null, null, false);
                // A null result means nothing was chosen. Both boxes then keep their current text
                // and focus does not move.
                if (r == null) return;
                // The name box is overwritten with the returned Sangho, so a partial key such as
                // "ab" is replaced by the full name of the matched record.
                cdBox.Text = r.CustCd;
                nmBox.Text = r.Sangho;
                // A result with a blank CustCd shows a message and skips onOk, so focus does not
                // advance even though both boxes were just written.
                if (string.IsNullOrWhiteSpace(r.CustCd))
                    MessageBox.Show("입력된 매입처 아닙니다.", "확인", MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    onOk?.Invoke();
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN00201.DoBuyerSearch", ex); }
        }
    }
}
