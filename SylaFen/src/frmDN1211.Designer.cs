using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmDN1211 : Form
{
    private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
    {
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

    private static Image Ic(string letter)
    {
        var bmp = new Bitmap(20, 20);
        using (var g = Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            using (var f = new Font("굴림", 10f, FontStyle.Bold))
            using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
        }
        return bmp;
    }

    [DebuggerNonUserCode]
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

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    private System.ComponentModel.IContainer components;
    private ToolStrip _tsMain;
    private ToolStripButton _btnNew, _btnSave, _btnDelete, _btnSearch, _btnPrint, _btnExcel, _btnPrintSetup, _btnClose;
    private Panel pnlSearch;
    private TextBox _txtYY, _txtMM, _txtDD, _txtCustNm, _txtCustCd;
    private Button _btnPickCust, _btnDealList;
    private ComboBox _cboJunNo;
    private TextBox cboChasu;
    private ComboBox _cboCenterCd, _cboBuseCd, _cboSaCd, _cboCarCd;
    private TextBox _txtTelNo1, _txtTelNo2, _txtFaxNo;
    private ComboBox _cboMemo, _cboDanGb;
    private Label lblCustMg;
    private TextBox _txtJpNm, _txtJpCd, _txtBar, _txtUnit, _txtDanwi, _txtLot;
    private ComboBox _cboGubun, _cboDanwi;
    private TextBox _txtCnt, _txtBoxQty, _txtEaQty, _txtTotQty, _txtIbGa, _txtEaGa, _txtAmt, _txtVat, _txtHap, _txtMemo;
    private TextBox txtVatGb, txtHunBox, txtHunEa, txtIbAmt, txtIbVat, txtIbHap, txtJunJango, txtHunJango;
    private TextBox _txtCash, _txtCard, _txtBank, _txtHal, txtBill, txtHanKum;
    private ComboBox _cboPrnChk;
    private Label lblSysIns, lblSysUpd;
    private DataGridView _dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    // 거래명세서 인쇄 상태 (frmDN1211.ControlsAndPrint.Designer.cs DoPrint/GatherPrintData/PrintPage)
    private const int PRN_LINES_PER_PAGE = 15;
    private Prn1211Party _prSup, _prBuy;
    private System.Collections.Generic.List<Prn1211Line> _prLns;
    private int _prJunno, _prPageIdx, _prTotalPages;
    private bool _prDrawForm;
    private decimal _prSlHap, _prHalin, _prJunAmt, _prIbGum, _prHunAmt;

    private System.Windows.Forms.ToolStrip tsMain
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _tsMain;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _tsMain = value;
    }

    private ToolStripButton btnNew
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnNew;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnNew != null) _btnNew.Click -= btnNew_Click;
            _btnNew = value;
            if (_btnNew != null) _btnNew.Click += btnNew_Click;
        }
    }

    private ToolStripButton btnSave
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnSave;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSave != null) _btnSave.Click -= btnSave_Click;
            _btnSave = value;
            if (_btnSave != null) _btnSave.Click += btnSave_Click;
        }
    }

    private ToolStripButton btnDelete
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnDelete;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDelete != null) _btnDelete.Click -= btnDelete_Click;
            _btnDelete = value;
            if (_btnDelete != null) _btnDelete.Click += btnDelete_Click;
        }
    }

    private ToolStripButton btnSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnSearch;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
        }
    }

    private ToolStripButton btnPrint
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnPrint;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
        }
    }

    private ToolStripButton btnExcel
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnExcel;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
        }
    }

    private ToolStripButton btnPrintSetup
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnPrintSetup;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }

    private ToolStripButton btnClose
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnClose;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += btnClose_Click;
        }
    }

    private TextBox txtYY
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtYY;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtYY != null) _txtYY.KeyDown -= ymd_KeyDown;
            _txtYY = value;
            if (_txtYY != null) _txtYY.KeyDown += ymd_KeyDown;
        }
    }

    private TextBox txtMM
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtMM;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMM != null) _txtMM.KeyDown -= ymd_KeyDown;
            _txtMM = value;
            if (_txtMM != null) _txtMM.KeyDown += ymd_KeyDown;
        }
    }

    private TextBox txtDD
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtDD;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtDD != null) _txtDD.KeyDown -= ymd_KeyDown;
            _txtDD = value;
            if (_txtDD != null) _txtDD.KeyDown += ymd_KeyDown;
        }
    }

    private TextBox txtCustNm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtCustNm;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustNm != null) { _txtCustNm.KeyDown -= txtCustNm_KeyDown; _txtCustNm.TextChanged -= txtCustNm_TextChanged; }
            _txtCustNm = value;
            if (_txtCustNm != null) { _txtCustNm.KeyDown += txtCustNm_KeyDown; _txtCustNm.TextChanged += txtCustNm_TextChanged; }
        }
    }

    private TextBox txtCustCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtCustCd;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _txtCustCd = value;
    }

    private Button btnPickCust
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnPickCust;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
            _btnPickCust = value;
            if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
        }
    }

    private Button btnDealList
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _btnDealList;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDealList != null) _btnDealList.Click -= btnDealList_Click;
            _btnDealList = value;
            if (_btnDealList != null) _btnDealList.Click += btnDealList_Click;
        }
    }

    private ComboBox cboJunNo
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _cboJunNo;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboJunNo != null) { _cboJunNo.SelectedIndexChanged -= cboJunNo_SelectedIndexChanged; _cboJunNo.KeyDown -= cboJunNo_KeyDown; }
            _cboJunNo = value;
            if (_cboJunNo != null) { _cboJunNo.SelectedIndexChanged += cboJunNo_SelectedIndexChanged; _cboJunNo.KeyDown += cboJunNo_KeyDown; }
        }
    }

    private ComboBox cboCenterCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _cboCenterCd;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _cboCenterCd = value;
    }

    private ComboBox cboBuseCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _cboBuseCd;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _cboBuseCd = value;
    }

    private ComboBox cboSaCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _cboSaCd;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _cboSaCd = value;
    }

    private ComboBox cboCarCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _cboCarCd;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _cboCarCd = value;
    }

    private TextBox txtTelNo1
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtTelNo1;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _txtTelNo1 = value;
    }

    private TextBox txtTelNo2
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtTelNo2;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _txtTelNo2 = value;
    }

    private TextBox txtFaxNo
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtFaxNo;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _txtFaxNo = value;
    }

    private ComboBox cboMemo
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _cboMemo;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _cboMemo = value;
    }

    private ComboBox cboDanGb
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _cboDanGb;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _cboDanGb = value;
    }

    private TextBox txtJpNm
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtJpNm;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtJpNm != null) _txtJpNm.KeyDown -= txtJpNm_KeyDown;
            _txtJpNm = value;
            if (_txtJpNm != null) _txtJpNm.KeyDown += txtJpNm_KeyDown;
        }
    }

    private TextBox txtJpCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtJpCd;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtJpCd != null) _txtJpCd.KeyDown -= txtJpCd_KeyDown;
            _txtJpCd = value;
            if (_txtJpCd != null) _txtJpCd.KeyDown += txtJpCd_KeyDown;
        }
    }

    private TextBox txtBar
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtBar;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtBar != null) _txtBar.KeyDown -= txtBar_KeyDown;
            _txtBar = value;
            if (_txtBar != null) _txtBar.KeyDown += txtBar_KeyDown;
        }
    }

    private TextBox txtUnit
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtUnit;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _txtUnit = value;
    }

    private TextBox txtDanwi
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtDanwi;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _txtDanwi = value;
    }

    private TextBox txtLot
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtLot;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _txtLot = value;
    }

    private ComboBox cboGubun
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _cboGubun;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboGubun != null) _cboGubun.KeyDown -= cboGubun_KeyDown;
            _cboGubun = value;
            if (_cboGubun != null) _cboGubun.KeyDown += cboGubun_KeyDown;
        }
    }

    private TextBox txtCnt
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtCnt;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCnt != null) _txtCnt.KeyDown -= txtCnt_KeyDown;
            _txtCnt = value;
            if (_txtCnt != null) _txtCnt.KeyDown += txtCnt_KeyDown;
        }
    }

    private ComboBox cboDanwi
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _cboDanwi;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _cboDanwi = value;
    }

    private TextBox txtBoxQty
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtBoxQty;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtBoxQty != null) _txtBoxQty.KeyDown -= txtBoxQty_KeyDown;
            _txtBoxQty = value;
            if (_txtBoxQty != null) _txtBoxQty.KeyDown += txtBoxQty_KeyDown;
        }
    }

    private TextBox txtEaQty
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtEaQty;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEaQty != null) _txtEaQty.KeyDown -= txtEaQty_KeyDown;
            _txtEaQty = value;
            if (_txtEaQty != null) _txtEaQty.KeyDown += txtEaQty_KeyDown;
        }
    }

    private TextBox txtTotQty
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtTotQty;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtTotQty != null) _txtTotQty.KeyDown -= txtTotQty_KeyDown;
            _txtTotQty = value;
            if (_txtTotQty != null) _txtTotQty.KeyDown += txtTotQty_KeyDown;
        }
    }

    private TextBox txtIbGa
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtIbGa;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set => _txtIbGa = value;
    }

    private TextBox txtEaGa
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtEaGa;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEaGa != null) _txtEaGa.KeyDown -= txtEaGa_KeyDown;
            _txtEaGa = value;
            if (_txtEaGa != null) _txtEaGa.KeyDown += txtEaGa_KeyDown;
        }
    }

    private TextBox txtAmt
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtAmt;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtAmt != null) _txtAmt.KeyDown -= txtAmt_KeyDown;
            _txtAmt = value;
            if (_txtAmt != null) _txtAmt.KeyDown += txtAmt_KeyDown;
        }
    }

    private TextBox txtVat
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtVat;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtVat != null) _txtVat.KeyDown -= txtVat_KeyDown;
            _txtVat = value;
            if (_txtVat != null) _txtVat.KeyDown += txtVat_KeyDown;
        }
    }

    private TextBox txtHap
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtHap;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtHap != null) _txtHap.KeyDown -= txtHap_KeyDown;
            _txtHap = value;
            if (_txtHap != null) _txtHap.KeyDown += txtHap_KeyDown;
        }
    }

    private TextBox txtMemo
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get => _txtMemo;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMemo != null) _txtMemo.KeyDown -= txtMemo_KeyDown;
            _txtMemo = value;
            if (_txtMemo != null) _txtMemo.KeyDown += txtMemo_KeyDown;
        }
    }
}
