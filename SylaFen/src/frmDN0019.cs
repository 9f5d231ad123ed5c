/*
 * Drives keyboard navigation on an item-maintenance form, mainly focus moves and resolving the two
 * purchase-customer name boxes. The constructor builds the controls, then attaches load, close,
 * resize and key handlers. F3 moves focus back to a fixed earlier control through the _f3Back map,
 * which BackTo fills and F3Back reads. Enter in txtCust or txtCust1 passes that box and its code
 * box to DoBuyerSearch, which confirms the customer and then runs a callback that moves focus
 * forward.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Dapper;
using SylaFen.Contracts;

namespace SylaFen;

[Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public partial class frmDN0019 : System.Windows.Forms.Form
{
    private bool _formShown;
    private const string REG_ROOT = @"SOFTWARE\QUATAFEN\SETTINGS\frmDN0019";
    private System.Windows.Forms.ComboBox cboLabel;
    private System.Windows.Forms.ComboBox cboFDsLot;
    private System.Windows.Forms.ComboBox cboFLot;
    private System.Windows.Forms.ComboBox cboFSort1;
    private System.Windows.Forms.ComboBox cboFSort2;
    private System.Windows.Forms.ComboBox cboFSort3;
    private System.Windows.Forms.Label lblFDsLot;
    private System.Windows.Forms.Label lblFLot;
    private System.Windows.Forms.Label lblFSort1;
    private System.Windows.Forms.Label lblFSort2;
    private System.Windows.Forms.Label lblFSort3;
    private bool _useBoxGa;
    private bool _codeInvalid;
    private Control[] _navOrder;
    private bool _salePriceDirty;
    private const string SalePriceDirtyMsg = "특별단가가 변경되었습니다. [특별단가저장]을 눌러 저장하세요.";
    private System.Windows.Forms.Timer _rowLoadTimer;
    private bool _suppressRowLoad;
    private ComboBatch _comboBatch;
    private System.Windows.Forms.TextBox[] _rBoxArr;
    private System.Windows.Forms.TextBox[] _rByulArr;
    private System.Windows.Forms.TextBox[] _rEaArr;
    private System.Windows.Forms.TextBox[] _rYulArr;
    private System.Windows.Forms.TextBox[] _rPerArr;
    private System.Windows.Forms.TextBox[] _bperArr;
    private System.Windows.Forms.TextBox[] _txtOld;
    private System.Windows.Forms.TextBox[] _txtOldYul;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel pnlSearch;
    private System.Windows.Forms.RadioButton optSortCode;
    private System.Windows.Forms.RadioButton optSortName;
    private System.Windows.Forms.Label lblSrch;
    private System.Windows.Forms.Label lblSort1;
    private System.Windows.Forms.Label lblStopS;
    private System.Windows.Forms.Label lblCustS;
    private System.Windows.Forms.Label lblOrGbS;
    private System.Windows.Forms.Panel pnlLeft;
    private System.Windows.Forms.Panel pnlCenter;
    private System.Windows.Forms.Panel pnlRight;
    private System.Windows.Forms.Splitter splitter;
    private System.Windows.Forms.StatusStrip stBar;
    private System.Windows.Forms.ToolStripStatusLabel lblStatus;
    private System.Windows.Forms.TabControl tcMain;
    private System.Windows.Forms.TabPage tabBasic;
    private System.Windows.Forms.TabPage tabOption;
    private System.Windows.Forms.TabPage tabBarcode;
    private System.Windows.Forms.TabPage tabSalePrice;
    private System.Windows.Forms.TabPage tabBuyPrice;
    private System.Windows.Forms.TextBox txtJPNM;
    private System.Windows.Forms.TextBox txtYakName;
    private System.Windows.Forms.TextBox txtCarName;
    private System.Windows.Forms.TextBox txtUNIT;
    private System.Windows.Forms.TextBox txtDANWI;
    private System.Windows.Forms.TextBox txtBOXCNT;
    private System.Windows.Forms.TextBox txtKG;
    private System.Windows.Forms.TextBox txtSeq;
    private System.Windows.Forms.TextBox txtFmcode;
    private System.Windows.Forms.TextBox txtMcCode;
    private System.Windows.Forms.TextBox txtCode;
    private System.Windows.Forms.TextBox txtCust;
    private System.Windows.Forms.TextBox txtMadeCode;
    private System.Windows.Forms.TextBox txtMadeCust;
    private System.Windows.Forms.TextBox txtOrigin1;
    private System.Windows.Forms.TextBox txtOrigin2;
    private System.Windows.Forms.TextBox txtLife;
    private System.Windows.Forms.TextBox txtCalcul;
    private System.Windows.Forms.TextBox txtBOXGAa;
    private System.Windows.Forms.TextBox txtBOXGAb;
    private System.Windows.Forms.TextBox txtBOXGAc;
    private System.Windows.Forms.TextBox txtBOXGAd;
    private System.Windows.Forms.TextBox txtBOXGAe;
    private System.Windows.Forms.TextBox txtBOXGAf;
    private System.Windows.Forms.TextBox txtBOXGAg;
    private System.Windows.Forms.TextBox txtBOXGAh;
    private System.Windows.Forms.TextBox txtEAGAa;
    private System.Windows.Forms.TextBox txtEAGAb;
    private System.Windows.Forms.TextBox txtEAGAc;
    private System.Windows.Forms.TextBox txtEAGAd;
    private System.Windows.Forms.TextBox txtEAGAe;
    private System.Windows.Forms.TextBox txtEAGAf;
    private System.Windows.Forms.TextBox txtEAGAg;
    private System.Windows.Forms.TextBox txtEAGAh;
    private System.Windows.Forms.TextBox txtSuYul;
    private System.Windows.Forms.TextBox txtPoint;
    private System.Windows.Forms.TextBox txtANCNT;
    private System.Windows.Forms.CheckBox chkGong;
    private System.Windows.Forms.CheckBox chkChange;
    private System.Windows.Forms.TextBox mskStYmd;
    private System.Windows.Forms.TextBox mskEdYmd;
    private System.Windows.Forms.TextBox mskdealStYmd;
    private System.Windows.Forms.TextBox mskdealEdYmd;
    private System.Windows.Forms.TextBox txtLastYmd;
    private System.Windows.Forms.TextBox txtBoxBar;
    private System.Windows.Forms.TextBox txtEaBar;
    private System.Windows.Forms.TextBox txtMEMO;
    private System.Windows.Forms.TextBox txtSortJpCd;
    private System.Windows.Forms.TextBox txtSortJpNm;
    private System.Windows.Forms.TextBox txtCust1;
    private System.Windows.Forms.TextBox txtCode1;
    private System.Windows.Forms.ComboBox _cboDsLotCd;
    private System.Windows.Forms.ComboBox _cboDsLotNm;
    private System.Windows.Forms.TextBox txtBYula;
    private System.Windows.Forms.TextBox txtBYulb;
    private System.Windows.Forms.TextBox txtBYulc;
    private System.Windows.Forms.TextBox txtBYuld;
    private System.Windows.Forms.TextBox txtBYule;
    private System.Windows.Forms.TextBox txtBYulf;
    private System.Windows.Forms.TextBox txtBYulg;
    private System.Windows.Forms.TextBox txtBYulh;
    private System.Windows.Forms.TextBox txtYula;
    private System.Windows.Forms.TextBox txtYulb;
    private System.Windows.Forms.TextBox txtYulc;
    private System.Windows.Forms.TextBox txtYuld;
    private System.Windows.Forms.TextBox txtYule;
    private System.Windows.Forms.TextBox txtYulf;
    private System.Windows.Forms.TextBox txtYulg;
    private System.Windows.Forms.TextBox txtYulh;
    private System.Windows.Forms.TextBox TxtPerb;
    private System.Windows.Forms.TextBox TxtPerc;
    private System.Windows.Forms.TextBox TxtPerd;
    private System.Windows.Forms.TextBox TxtPere;
    private System.Windows.Forms.TextBox TxtPerf;
    private System.Windows.Forms.TextBox TxtPerg;
    private System.Windows.Forms.TextBox TxtPerh;
    private System.Windows.Forms.DataGridView dgvSalePrice;
    private System.Windows.Forms.TextBox txtBGa;
    private System.Windows.Forms.TextBox txtGa;
    private System.Windows.Forms.TextBox txtBoxGa;
    private System.Windows.Forms.TextBox txtEaGa;
    private System.Windows.Forms.Button _btnDangaSearch;
    private System.Windows.Forms.Button _btnDangaSave;
    private System.Windows.Forms.Button _btnDangaIlgwal;
    private System.Windows.Forms.DataGridView dgvBuyPrice;
    private System.Windows.Forms.TabPage tabDsArea;
    private System.Windows.Forms.DataGridView dgvOrder;
    private System.Windows.Forms.ComboBox _cboSearchLotCd;
    private System.Windows.Forms.ComboBox _cboSearchLotNm;
    private System.Windows.Forms.ComboBox _cboSvDsCd;
    private System.Windows.Forms.ComboBox _cboSvDsNm;
    private System.Windows.Forms.Button _btnDsSearch;
    private System.Windows.Forms.Button _btnDsAll;
    private System.Windows.Forms.Button _btnDsRev;
    private System.Windows.Forms.Button _btnDsClear;
    private System.Windows.Forms.Button _btnDsIlgwal;
    private System.Windows.Forms.Button _btnDsSave;
    private System.Windows.Forms.TabPage tabLot;
    private System.Windows.Forms.DataGridView dgvLot;
    private System.Windows.Forms.ComboBox _cboSearchLotCd1;
    private System.Windows.Forms.ComboBox _cboSearchLotNm1;
    private System.Windows.Forms.ComboBox _cboSearchLotCd2;
    private System.Windows.Forms.ComboBox _cboSearchLotNm2;
    private System.Windows.Forms.Button _btnLotSearch;
    private System.Windows.Forms.Button _btnLotAll;
    private System.Windows.Forms.Button _btnLotRev;
    private System.Windows.Forms.Button _btnLotClear;
    private System.Windows.Forms.Button _btnLotIlgwal;
    private System.Windows.Forms.Button _btnLotSave;
    private readonly SalesScope Scope = SalesScope.ForUser();
    private string _fdsJpCd = "";
    /// <summary>
    /// Maps a control to the control F3 should return focus to. BackTo writes it and F3Back reads
    /// it, so only registered controls react to F3 this way.
    /// </summary>
    private readonly Dictionary<Control, Control> _f3Back = new Dictionary<Control, Control>();
    private readonly System.Windows.Forms.TextBox txtDsJp = new System.Windows.Forms.TextBox();
    private readonly System.Windows.Forms.TextBox txtLotJp = new System.Windows.Forms.TextBox();
    /// <summary>
    /// Starts at -1, which is below any valid grid column index, so no column counts as sorted
    /// until something assigns it.
    /// </summary>
    private int _lastSortCol = -1;
    private bool _lastSortAsc = true;

    public frmDN0019()
    {
        // Both initialisation calls must run before any handler is attached. Fields such as
        // txtCust have no initializer, and subscribing to a null control would throw.
        InitializeComponent();
        InitializeComponent_Impl();
        WireGridRowNav();
        Load    += frmDN0019_Load;
        Shown   += frmDN0019_Shown;
        FormClosed += frmDN0019_FormClosed;
        // Closing is cancelled whenever ConfirmSalePriceDiscard returns false, so the form stays
        // open with its current values.
        FormClosing += (s, e) =>
        {
            if (!ConfirmSalePriceDiscard("종료")) e.Cancel = true;
        };
        Resize  += frmDN0019_Resize;
        KeyPress += frmDN0019_KeyPress;
        WireNavEvents();
        WireRateEvents();
        // The two customer boxes get dedicated handlers instead of BackTo entries, because Enter
        // must also start a lookup there.
        txtCust.KeyDown += txtCust_KeyDown;
        txtCust1.KeyDown += txtCust1_KeyDown;
        WireF3Back();
    }

    private void WireF3Back()
    {
        // Each call registers one F3 pair (from, to): pressing F3 in the first control focuses the
        // second. txtCust and txtCust1 handle F3 in their own handlers and are not registered
        // here.
        BackTo(txtMEMO,   txtCust1);
        BackTo(cboLabel,  txtKG);
        BackTo(txtCarName, txtYakName);
        BackTo(txtYakName, txtJPNM);
    }

    private void BackTo(Control from, Control to)
    {
        // A null control is skipped without error, so it gets no handler and no map entry.
        if (from == null || to == null) return;
        // Removing before adding keeps exactly one F3Back subscription even if the same control is
        // registered twice; otherwise the handler would run twice per key press.
        from.KeyDown -= F3Back;
        from.KeyDown += F3Back;
        // The indexer overwrites an existing entry, so the last registration for a control sets
        // its target.
        _f3Back[from] = to;
    }

    private void F3Back(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        // Only F3 is handled here; all other keys pass through to the control's normal processing.
        if (e.KeyCode != Keys.F3) return;
        if (!(sender is Control c) || !_f3Back.TryGetValue(c, out var target)) return;
        // Suppressing the key press and marking it handled keeps F3 from reaching the control
        // after focus has moved.
        e.SuppressKeyPress = true;
        e.Handled = true;
        FocusBack(target);
    }

    private static void FocusBack(Control c)
    {
        // Focus is skipped for a disposed, hidden or disabled target, since focusing it could fail
        // or leave the caret on an unusable control.
        if (c == null || c.IsDisposed || !c.Visible || !c.Enabled) return;
        c.Focus();
        // Text boxes get their whole content selected, so typing replaces the old value.
        if (c is TextBox tb) tb.SelectAll();
    }

    private void txtCust_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            // Suppressing Enter keeps the key from beeping or reaching the text box while the
            // lookup runs.
            e.SuppressKeyPress = true;
            // Example: typing a name and pressing Enter checks it against the "0000" scope. On
            // success, txtCode holds the code, txtCust holds the confirmed name, and focus moves
            // to txtCust1.
            DoBuyerSearch(txtCust, txtCode, () => { txtCust1.Focus(); txtCust1.SelectAll(); }, "0000");
        }
        else if (e.KeyCode == Keys.F3)
        {
            e.SuppressKeyPress = true;
            // F3 from txtCust goes back to cboLabel with the same visibility checks as the mapped
            // controls.
            FocusBack(cboLabel);
        }
    }

    private void txtCust1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            // Same lookup as txtCust but with the "0001" scope. A confirmed entry sends focus to
            // the end of the memo box.
            DoBuyerSearch(txtCust1, txtCode1, () => FocusMemoEnd(), "0001");
        }
        else if (e.KeyCode == Keys.F3)
        {
            e.SuppressKeyPress = true;
            // Unlike FocusBack, this focuses txtCust directly, with no enabled or visibility check
            // and no text selection.
            txtCust.Focus();
        }
    }

    private void FocusMemoEnd()
    {
        txtMEMO.Focus();
        // The caret goes to the end of the existing memo with nothing selected, so new text is
        // appended instead of replacing the memo.
        txtMEMO.Select(txtMEMO.TextLength, 0);
    }

    // 매입처 찾기: 입력값에 맞는 매입처가 있으면 검색창으로 코드/상호를 확정하고(→onOk), 없으면 안내 후 다시 입력받는다.
    private void DoBuyerSearch(TextBox nmBox, TextBox cdBox, Action onOk, string saup = null)
    {
        // A null Text is treated as empty, and surrounding spaces are trimmed before every check.
        string v = (nmBox.Text ?? "").Trim();
        // Blank input is accepted: the code box is cleared and onOk still runs, so focus moves on
        // without a customer.
        if (v.Length == 0)
        {
            cdBox.Text = "";
            if (onOk != null) onOk();
            return;
        }
        try
        {
            // The existence check runs before the search dialog. An unknown name clears the code
            // and puts the user back in the name box with the text selected, and onOk is not
            // called.
            if (!CustExistsForPurchase(v, saup))
            {
                MessageBox.Show("일치하는 매입처를 찾을 수 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                cdBox.Text = "";
                nmBox.Focus(); nmBox.SelectAll();
                return;
            }
            var r = CustSearchHelper.Search(v, "매입처", "", this, saup, null, null, false);
            // A null result leaves both boxes unchanged and focus where it is; it is the path
            // taken when the search yields nothing to apply.
            if (r == null) return;
            cdBox.Text = r.CustCd;
            nmBox.Text = r.Sangho;
            // When the chosen entry has a blank code, both boxes have already been overwritten.
            // The user gets a message instead of moving on, and onOk is not called.
            if (string.IsNullOrWhiteSpace(r.CustCd)) MessageBox.Show("입력된 매입처 아닙니다.", "확인", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else if (onOk != null) onOk();
        }
        catch (Exception err)
        {
            // Any exception from the check or the search is logged and swallowed. The boxes keep
            // whatever state they had reached and onOk does not run.
            ErrorLogger.Log("frmDN0019.DoBuyerSearch", err);
        }
    }
}
