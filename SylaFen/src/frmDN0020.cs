/*
 * Part of an item-maintenance form: handles the constructor's event wiring, F3 back-navigation
 * between input fields, and the Enter-key name search for the two purchase-party fields. The
 * constructor builds the controls first, then attaches load, show, close, resize, key and
 * navigation handlers, including a closing guard tied to unsaved special-price edits. F3
 * navigation keeps a map (_f3Back) from each field to its previous field, and one shared handler
 * looks up the sender and moves focus there. DoBuyerSearch checks that the typed name exists under
 * a given saup code, opens the search helper, writes the chosen code and name back, and hands
 * focus onward through a callback.
 */
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static System.Windows.Forms.LinkLabel;

namespace SylaFen
{
    [DesignerGenerated]
    public partial class frmDN0020 : Form
    {
        private bool _formShown = false;
        /// <summary>
        /// Registry key path under which this form keeps its settings.
        /// </summary>
        private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0020";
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
        private readonly SalesScope Scope = SalesScope.ForUser();
        private string _fdsJpCd = "";
        /// <summary>
        /// Key is the control that receives F3; value is the control that gets focus. BackTo fills
        /// it and F3Back reads it.
        /// </summary>
        private readonly Dictionary<Control, Control> _f3Back = new Dictionary<Control, Control>();
        private readonly TextBox txtDsJp = new TextBox();
        private bool _useBoxGa = true;
        private readonly TextBox txtLotJp = new TextBox();
        private int _lastSortCol = -1;
        private bool _lastSortAsc = true;
        private bool _codeInvalid;
        private Control[] _navOrder;
        private bool _salePriceDirty;
        private const string SalePriceDirtyMsg = "특별단가가 변경되었습니다. [특별단가저장]을 눌러 저장하세요.";
        private System.Windows.Forms.Timer _rowLoadTimer;
        private bool _suppressRowLoad;
        private ComboBatch _comboBatch;
        private TextBox[] _rBoxArr;
        private TextBox[] _rByulArr;
        private TextBox[] _rEaArr;
        private TextBox[] _rYulArr;
        private TextBox[] _rPerArr;
        private TextBox[] _bperArr;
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
        /// <summary>
        /// Both InitializeComponent calls must run before any handler is attached, because the
        /// handlers below attach to controls those calls create; wiring first would hit null
        /// fields.
        /// </summary>
        public frmDN0020()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            WireGridRowNav();
            Load += frmDN0020_Load;
            Shown += frmDN0020_Shown;
            FormClosed += frmDN0020_FormClosed;
            // Cancels the close whenever ConfirmSalePriceDiscard returns false, so the form stays
            // open with its pending special prices.
            FormClosing += (s, e) => { if (!ConfirmSalePriceDiscard("종료")) e.Cancel = true; };
            Resize += frmDN0020_Resize;
            KeyPress += frmDN0020_KeyPress;
            WireNavEvents();
            WireRateEvents();
            txtCust.KeyDown += txtCust_KeyDown;
            txtCust1.KeyDown += txtCust1_KeyDown;
            // F3 wiring comes last, once every target control exists.
            WireF3Back();
        }

        // ── F3 → 이전 입력 칸으로 포커스 되돌리기
        private void WireF3Back()
        {
            // Only four fields use the shared map; txtCust and txtCust1 handle F3 inside their own
            // KeyDown handlers.
            BackTo(txtMEMO, txtCust1);
            BackTo(cboLabel, txtKG);
            BackTo(txtCarName, txtYakName);
            BackTo(txtYakName, txtJPNM);
        }

        /// <summary>
        /// Ignores the pair if either control is null. Removing the handler before adding it means
        /// calling BackTo twice for the same control still leaves only one F3Back subscription. The
        /// indexer replaces an earlier target instead of throwing the way Add would.
        /// </summary>
        private void BackTo(Control from, Control to)
        {
            if (from == null || to == null) return;
            from.KeyDown -= F3Back;
            from.KeyDown += F3Back;
            _f3Back[from] = to;
        }

        /// <summary>
        /// Shared KeyDown handler for every control registered by BackTo. Other keys pass through
        /// untouched.
        /// </summary>
        private void F3Back(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.F3) return;
            // A control with no entry in the map is left alone, so the key behaves normally there.
            if (!_f3Back.TryGetValue(sender as Control, out Control target)) return;
            // Suppressing the key press keeps F3 from reaching the control as input after focus
            // has moved.
            e.SuppressKeyPress = true;
            e.Handled = true;
            FocusBack(target);
        }

        /// <summary>
        /// Silently does nothing when the target is disposed, hidden or disabled, so focus stays on
        /// the current field.
        /// </summary>
        private static void FocusBack(Control c)
        {
            if (c == null || c.IsDisposed || !c.Visible || !c.Enabled) return;
            c.Focus();
            // Selecting the whole text lets the user's next keystrokes replace the old value.
            if (c is TextBox tb) tb.SelectAll();
        }
        /// <summary>
        /// Enter on the buyer name runs the search with saup "0000" and, on success, moves to the
        /// producer name with its text selected. F3 jumps back to cboLabel.
        /// </summary>
        private void txtCust_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                // 매입처 (0000)
                DoBuyerSearch(txtCust, txtCode, () => { txtCust1.Focus(); txtCust1.SelectAll(); }, "0000");
                return;
            }
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                FocusBack(cboLabel);
            }
        }
        /// <summary>
        /// Enter on the producer name runs the same search with saup "0001" and, on success, moves
        /// to the memo. F3 returns to txtCust without selecting its text.
        /// </summary>
        private void txtCust1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                DoBuyerSearch(txtCust1, txtCode1, FocusMemoEnd, "0001");   // 생산자 (0001)
                return;
            }
            if (e.KeyCode == Keys.F3)
            {
                e.SuppressKeyPress = true;
                txtCust.Focus();
            }
        }

        // 생산자 검색 후 비고 칸 끝으로 커서 이동
        private void FocusMemoEnd()
        {
            txtMEMO.Focus();
            txtMEMO.Select(txtMEMO.TextLength, 0);
        }

        // 이름 검색 → 선택값 반영 후 다음 칸. 비어 있으면 코드 클리어 후 다음 칸.
        private void DoBuyerSearch(TextBox nmBox, TextBox cdBox, Action onOk, string saup = null)
        {
            string kw = (nmBox.Text ?? "").Trim();
            // A blank or whitespace-only entry counts as success: for example, "  " trims to "",
            // the code box is cleared and onOk still advances focus.
            if (kw.Length == 0)
            {
                cdBox.Text = "";
                onOk?.Invoke();
                return;
            }

            // Any exception during validation or search is logged and swallowed. The boxes keep
            // whatever was written before the failure, and focus does not move.
            try
            {
                // 0. 법인별 등록 여부 검증 (0000매입처 / 0001생산자)
                if (!CustExistsForPurchase(kw, saup))
                {
                    MessageBox.Show("일치하는 매입처를 찾을 수 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    cdBox.Text = "";
                    nmBox.Focus();
                    nmBox.SelectAll();
                    return;
                }

                // Searches with the typed keyword, the purchase-party label "매입처" and an empty
                // third argument, owned by this form and limited to the saup code.
                CustSearchResult r = CustSearchHelper.Search(kw, "매입처", "", owner: this, saup: saup);
                // A null result leaves both boxes unchanged and does not advance focus.
                if (r == null) return;
                // Both boxes are overwritten with the chosen party, so a partial name is replaced
                // by its full registered name.
                cdBox.Text = r.CustCd;
                nmBox.Text = r.Sangho;
                // A result with a blank code shows a notice and keeps focus here instead of
                // advancing.
                if (string.IsNullOrWhiteSpace(r.CustCd))
                {
                    MessageBox.Show("입력된 매입처 아닙니다.", "확인", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    onOk?.Invoke();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmDN0020.DoBuyerSearch", ex);
            }
        }
    }
}
