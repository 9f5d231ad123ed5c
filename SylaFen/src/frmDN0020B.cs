/*
 * Defines a Windows Forms editor whose constructor builds the controls, then wires the form's
 * lifecycle, resize, key, rate and navigation handlers, and blocks closing unless
 * ConfirmSalePriceDiscard allows it. The fields hold the toolbar, search panel, list grid, tab
 * pages and the many editing boxes, including eight lettered rate and price boxes per group.
 * Pressing Enter in either purchase-customer name box runs DoBuyerSearch. It checks the typed name
 * in the database, opens the customer search helper, writes the chosen code and name back into a
 * paired box, and moves focus to the next field only when a code came back.
 */
using System;
using System.Windows.Forms;
using ClosedXML.Excel;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen;

namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public partial class frmDN0020B : Form
    {
        private bool _formShown = false;
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0020B";
        private ComboBox cboLabel;
        private Panel pnlDanga;
        public frmDN0020B()
        {
            // Both initialisation calls must run before any handler is attached: txtCust and
            // txtCust1 are subscribed below, and subscribing while they are still null would throw
            // NullReferenceException.
            InitializeComponent();
            InitializeComponent_Impl();
            this.Load += frmDN0020B_Load;
            this.Shown += frmDN0020B_Shown;
            this.FormClosed += frmDN0020B_FormClosed;
            // Closing is cancelled whenever ConfirmSalePriceDiscard returns false, so the form
            // stays open, for example while the user keeps unsaved special prices.
            this.FormClosing += (s, e) => { if (!ConfirmSalePriceDiscard("종료")) e.Cancel = true; };
            this.Resize += frmDN0020B_Resize;
            this.KeyPress += frmDN0020B_KeyPress;
            WireRateEvents();
            WireNavEvents();
            txtCust.KeyDown += txtCust_KeyDown;
            txtCust1.KeyDown += txtCust1_KeyDown;
        }

        private bool _salePriceDirty = false;   // ✅ 특별단가 재계산 후 미저장 플래그
        /// <summary>
        /// Prompt text kept together with _salePriceDirty, asking the user to save the recalculated
        /// special prices with the save button.
        /// </summary>
        private const string SalePriceDirtyMsg =
            "특별단가가 변경되었습니다. [특별단가저장]을 눌러 저장하세요.";

        private bool _codeInvalid = false;

        private TextBox[] _boxArr;
        private TextBox[] _byulArr;
        private TextBox[] _eaArr;
        private TextBox[] _yulArr;
        private TextBox[] _perArr;
        private System.ComponentModel.IContainer components;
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
        private ComboBox _cboCustCd;
        private TextBox _txtCustNm;
        private TextBox _txtCustCd;
        private Button _btnPickCust;
        private ComboBox _cboSearchOrGb;
        private Label lblSrch;
        private Label lblSort1;
        private Label lblStopS;
        private Label lblCustS;
        private Label lblOrGbS;
        private Panel pnlLeft;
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
        /// <summary>
        /// Box prices for tiers a through h; the each-price, rate and percentage groups below use
        /// the same letter suffixes.
        /// </summary>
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
        /// <summary>
        /// The percentage group starts at b, so it has seven boxes against eight in the other tier
        /// groups.
        /// </summary>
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

        /// <summary>
        /// Enter searches using txtCust as the name and txtCode as the code, and on success moves
        /// focus to txtKG. F3 moves focus back to cboLotNm instead.
        /// </summary>
        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // SuppressKeyPress stops Enter from also raising a KeyPress event, so it does not
                // also fire a form-level key handler or beep.
                e.SuppressKeyPress = true;
                DoBuyerSearch(txtCust, txtCode, () => txtKG.Focus());
            }
            else if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                cboLotNm.Focus();
            }
        }

        /// <summary>
        /// Works like txtCust_KeyDown but passes saup "0001" to narrow the search, moves to cboDSNM
        /// on success, and sends F3 back to txtCust.
        /// </summary>
        private void txtCust1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                DoBuyerSearch(txtCust1, txtCode1, () => cboDSNM.Focus(), saup: "0001");
            }
            else if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                txtCust.Focus();
            }
        }

        /// <summary>
        /// Runs a two-stage lookup. First it checks that the exact name exists as a purchase
        /// customer, then it opens the interactive search pre-filled with that name. onOk runs only
        /// when the picked row has a non-blank code. saup defaults to null, so the caller controls
        /// whether the search is narrowed.
        /// </summary>
        private void DoBuyerSearch(TextBox nmBox, TextBox cdBox, Action onOk, string saup = null)
        {
            // Null text is treated as empty and whitespace is trimmed, so a box holding only
            // spaces refocuses and returns without querying.
            string nm = (nmBox.Text ?? "").Trim();
            if (nm.Length == 0) { nmBox.Focus(); return; }
            // Any exception from the existence check, the search helper or onOk is logged under
            // "frmDN0020B.DoBuyerSearch" and swallowed. Focus then stays wherever it was.
            try
            {
                // 1차: DB에서 정확한 명칭 존재 여부 확인
                if (!CustExistsForPurchase(nm, saup))
                {
                    MessageBox.Show("일치하는 매입처를 찾을 수 없습니다.",
                        Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // The code box is cleared so that a code left by an earlier pick does not stay
                    // next to a name that no longer matches.
                    cdBox.Text = "";
                    nmBox.Focus();
                    nmBox.SelectAll();
                    return;
                }

                // 2차: 실제 검색화면 호출
                var r = CustSearchHelper.Search(nm,
                    custGb: "매입처", custStop: "", owner: this, saup: saup);

                if (r == null) return;   // Enter 선택 or Esc/X → Helper 가 내부에서 이미 처리

                // Both boxes are overwritten before the code is validated, so a result with a
                // blank code still replaces the typed name and empties the code box.
                cdBox.Text = r.CustCd;
                nmBox.Text = r.Sangho;

                // For a blank or whitespace code, only the message is shown and onOk is skipped,
                // so focus does not advance.
                if (string.IsNullOrWhiteSpace(r.CustCd))
                {
                    System.Windows.Forms.MessageBox.Show("입력된 매입처 아닙니다.", "확인",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Information);
                }
                else if (onOk != null)
                {
                    onOk();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN0020B.DoBuyerSearch", ex); }
        }

        private string _fdsJpCd = "";

        /// <summary>
        /// Starts with no sorted column (-1) and ascending order.
        /// </summary>
        private int _lastSortCol = -1;
        private bool _lastSortAsc = true;
    }
}
