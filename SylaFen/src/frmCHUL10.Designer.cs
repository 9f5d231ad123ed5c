using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public partial class frmCHUL10 : Form
{
    private System.ComponentModel.IContainer components;
    private ToolStrip _tsMain;
    private ToolStripButton _btnSearch;
    private ToolStripButton _btnConfirm;
    private ToolStripButton _btnPrint;
    private ToolStripButton _btnExcel;
    private ToolStripButton _btnPrintSetup;
    private ToolStripButton _btnClose;
    private Panel pnlSearch;
    private TextBox _txtYY;
    private TextBox _txtMM;
    private TextBox _txtDD;
    private Button _btnCal;
    private ComboBox _cboBuse;
    private TextBox _txtCustNm;
    private TextBox _txtCustCd;
    private Button _btnPickCust;
    private ComboBox _cboChasu;
    private Panel pnlVbtn;
    private Button _btnLoad;
    private Button _btnInvert;
    private Button _btnNone;
    private Button _btnAmYes;
    private Button _btnAmNo;
    private Button _btnPmYes;
    private Button _btnPmNo;
    private CheckBox _chkAll;
    private DataGridView _dgvV;
    private DataGridView _dgv;
    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;

    private ToolStrip tsMain
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _tsMain;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _tsMain = value;
    }

    private ToolStripButton btnSearch
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnSearch;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null)
            {
                _btnSearch.Click -= btnSearch_Click;
            }

            _btnSearch = value;
            if (_btnSearch != null)
            {
                _btnSearch.Click += btnSearch_Click;
            }
        }
    }

    private ToolStripButton btnConfirm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnConfirm;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnConfirm != null)
            {
                _btnConfirm.Click -= btnConfirm_Click;
            }

            _btnConfirm = value;
            if (_btnConfirm != null)
            {
                _btnConfirm.Click += btnConfirm_Click;
            }
        }
    }

    private ToolStripButton btnPrint
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPrint;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null)
            {
                _btnPrint.Click -= btnPrint_Click;
            }

            _btnPrint = value;
            if (_btnPrint != null)
            {
                _btnPrint.Click += btnPrint_Click;
            }
        }
    }

    private ToolStripButton btnExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnExcel;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null)
            {
                _btnExcel.Click -= btnExcel_Click;
            }

            _btnExcel = value;
            if (_btnExcel != null)
            {
                _btnExcel.Click += btnExcel_Click;
            }
        }
    }

    private ToolStripButton btnPrintSetup
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPrintSetup;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null)
            {
                _btnPrintSetup.Click -= btnPrintSetup_Click;
            }

            _btnPrintSetup = value;
            if (_btnPrintSetup != null)
            {
                _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }
    }

    private ToolStripButton btnClose
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnClose;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null)
            {
                _btnClose.Click -= btnClose_Click;
            }

            _btnClose = value;
            if (_btnClose != null)
            {
                _btnClose.Click += btnClose_Click;
            }
        }
    }

    private TextBox txtYY
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtYY;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtYY != null)
            {
                _txtYY.KeyDown -= ymd_KeyDown;
            }

            _txtYY = value;
            if (_txtYY != null)
            {
                _txtYY.KeyDown += ymd_KeyDown;
            }
        }
    }

    private TextBox txtMM
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtMM;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMM != null)
            {
                _txtMM.KeyDown -= ymd_KeyDown;
            }

            _txtMM = value;
            if (_txtMM != null)
            {
                _txtMM.KeyDown += ymd_KeyDown;
            }
        }
    }

    private TextBox txtDD
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtDD;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_txtDD != null)
            {
                _txtDD.KeyDown -= ymd_KeyDown;
            }

            _txtDD = value;
            if (_txtDD != null)
            {
                _txtDD.KeyDown += ymd_KeyDown;
            }
        }
    }

    private Button btnCal
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnCal;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCal != null)
            {
                _btnCal.Click -= btnCal_Click;
            }

            _btnCal = value;
            if (_btnCal != null)
            {
                _btnCal.Click += btnCal_Click;
            }
        }
    }

    private ComboBox cboBuse
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _cboBuse;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboBuse != null)
            {
                _cboBuse.SelectedIndexChanged -= cboBuse_SelectedIndexChanged;
            }

            _cboBuse = value;
            if (_cboBuse != null)
            {
                _cboBuse.SelectedIndexChanged += cboBuse_SelectedIndexChanged;
            }
        }
    }

    private TextBox txtCustNm
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtCustNm;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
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
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _txtCustCd;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _txtCustCd = value;
    }

    private Button btnPickCust
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPickCust;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickCust != null)
            {
                _btnPickCust.Click -= btnPickCust_Click;
            }

            _btnPickCust = value;
            if (_btnPickCust != null)
            {
                _btnPickCust.Click += btnPickCust_Click;
            }
        }
    }

    private ComboBox cboChasu
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _cboChasu;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_cboChasu != null)
            {
                _cboChasu.SelectedIndexChanged -= cboChasu_SelectedIndexChanged;
            }

            _cboChasu = value;
            if (_cboChasu != null)
            {
                _cboChasu.SelectedIndexChanged += cboChasu_SelectedIndexChanged;
            }
        }
    }

    private Button btnLoad
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnLoad;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnLoad != null)
            {
                _btnLoad.Click -= btnLoad_Click;
            }

            _btnLoad = value;
            if (_btnLoad != null)
            {
                _btnLoad.Click += btnLoad_Click;
            }
        }
    }

    private Button btnInvert
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnInvert;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnInvert != null)
            {
                _btnInvert.Click -= btnInvert_Click;
            }

            _btnInvert = value;
            if (_btnInvert != null)
            {
                _btnInvert.Click += btnInvert_Click;
            }
        }
    }

    private Button btnNone
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnNone;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnNone != null)
            {
                _btnNone.Click -= btnNone_Click;
            }

            _btnNone = value;
            if (_btnNone != null)
            {
                _btnNone.Click += btnNone_Click;
            }
        }
    }

    private Button btnAmYes
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnAmYes;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnAmYes != null)
            {
                _btnAmYes.Click -= btnAmYes_Click;
            }

            _btnAmYes = value;
            if (_btnAmYes != null)
            {
                _btnAmYes.Click += btnAmYes_Click;
            }
        }
    }

    private Button btnAmNo
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnAmNo;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnAmNo != null)
            {
                _btnAmNo.Click -= btnAmNo_Click;
            }

            _btnAmNo = value;
            if (_btnAmNo != null)
            {
                _btnAmNo.Click += btnAmNo_Click;
            }
        }
    }

    private Button btnPmYes
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPmYes;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPmYes != null)
            {
                _btnPmYes.Click -= btnPmYes_Click;
            }

            _btnPmYes = value;
            if (_btnPmYes != null)
            {
                _btnPmYes.Click += btnPmYes_Click;
            }
        }
    }

    private Button btnPmNo
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _btnPmNo;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPmNo != null)
            {
                _btnPmNo.Click -= btnPmNo_Click;
            }

            _btnPmNo = value;
            if (_btnPmNo != null)
            {
                _btnPmNo.Click += btnPmNo_Click;
            }
        }
    }

    private CheckBox chkAll
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _chkAll;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _chkAll = value;
    }

    private DataGridView dgvV
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _dgvV;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _dgvV = value;
    }

    private DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => _dgv;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set => _dgv = value;
    }

    [DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    [DebuggerStepThrough()]
    private void InitializeComponent()
    {
    }
}
