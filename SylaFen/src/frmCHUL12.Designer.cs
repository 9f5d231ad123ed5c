using System.ComponentModel;
using System.Windows.Forms;

namespace SylaFen;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
public partial class frmCHUL12 : Form
{
    // NOTE: 화면은 Designer 없이 코드 생성합니다. (InitializeComponent 은 빈 부분 클래스로 유지)
    // Form overrides dispose to clean up the component list.
    [global::System.Diagnostics.DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components is not null)
            {
                components.Dispose();
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    // Required by the Windows Form Designer
    private System.ComponentModel.IContainer? components;

    [global::System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
        // 디자이너 미사용 - UI 는 InitializeComponent_Impl() 에서 생성합니다.
    }
    private ToolStrip _tsMain;

    private ToolStrip tsMain
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _tsMain;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _tsMain = value;
        }
    }

    private ToolStripButton _btnList;

    private ToolStripButton btnList
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnList;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnList is not null)
            {
                _btnList.Click -= btnList_Click;
            }

            _btnList = value;
            if (_btnList is not null)
            {
                _btnList.Click += btnList_Click;
            }
        }
    }

    private ToolStripButton _btnSearch;

    private ToolStripButton btnSearch
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnSearch;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch is not null)
            {
                _btnSearch.Click -= btnSearch_Click;
            }

            _btnSearch = value;
            if (_btnSearch is not null)
            {
                _btnSearch.Click += btnSearch_Click;
            }
        }
    }

    private ToolStripButton _btnCheckAll;

    private ToolStripButton btnCheckAll
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnCheckAll;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCheckAll is not null)
            {
                _btnCheckAll.Click -= btnCheckAll_Click;
            }

            _btnCheckAll = value;
            if (_btnCheckAll is not null)
            {
                _btnCheckAll.Click += btnCheckAll_Click;
            }
        }
    }

    private ToolStripButton _btnCheckNone;

    private ToolStripButton btnCheckNone
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnCheckNone;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCheckNone is not null)
            {
                _btnCheckNone.Click -= btnCheckNone_Click;
            }

            _btnCheckNone = value;
            if (_btnCheckNone is not null)
            {
                _btnCheckNone.Click += btnCheckNone_Click;
            }
        }
    }

    private ToolStripButton _btnPrint;

    private ToolStripButton btnPrint
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrint;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint is not null)
            {
                _btnPrint.Click -= btnPrint_Click;
            }

            _btnPrint = value;
            if (_btnPrint is not null)
            {
                _btnPrint.Click += btnPrint_Click;
            }
        }
    }

    private ToolStripButton _btnExcel;

    private ToolStripButton btnExcel
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnExcel;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel is not null)
            {
                _btnExcel.Click -= btnExcel_Click;
            }

            _btnExcel = value;
            if (_btnExcel is not null)
            {
                _btnExcel.Click += btnExcel_Click;
            }
        }
    }

    private ToolStripButton _btnSettings;

    private ToolStripButton btnSettings
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnSettings;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSettings is not null)
            {
                _btnSettings.Click -= btnSettings_Click;
            }

            _btnSettings = value;
            if (_btnSettings is not null)
            {
                _btnSettings.Click += btnSettings_Click;
            }
        }
    }

    private ToolStripButton _btnClose;

    private ToolStripButton btnClose
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnClose;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose is not null)
            {
                _btnClose.Click -= btnClose_Click;
            }

            _btnClose = value;
            if (_btnClose is not null)
            {
                _btnClose.Click += btnClose_Click;
            }
        }
    }

    private Panel pnlSearch;

    private TextBox _txtYY;

    private TextBox txtYY
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtYY;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtYY != null)
            {
                _txtYY.KeyDown -= date_KeyDown;
                _txtYY.Enter -= date_Enter;
            }

            _txtYY = value;
            if (_txtYY != null)
            {
                _txtYY.KeyDown += date_KeyDown;
                _txtYY.Enter += date_Enter;
            }
        }
    }

    private TextBox _txtMM;

    private TextBox txtMM
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtMM;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMM != null)
            {
                _txtMM.KeyDown -= date_KeyDown;
                _txtMM.Enter -= date_Enter;
            }

            _txtMM = value;
            if (_txtMM != null)
            {
                _txtMM.KeyDown += date_KeyDown;
                _txtMM.Enter += date_Enter;
            }
        }
    }

    private TextBox _txtDD;

    private TextBox txtDD
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtDD;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtDD != null)
            {
                _txtDD.KeyDown -= date_KeyDown;
                _txtDD.Enter -= date_Enter;
            }

            _txtDD = value;
            if (_txtDD != null)
            {
                _txtDD.KeyDown += date_KeyDown;
                _txtDD.Enter += date_Enter;
            }
        }
    }

    private Button _btnCal;

    private Button btnCal
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnCal;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnCal is not null)
            {
                _btnCal.Click -= btnCal_Click;
            }

            _btnCal = value;
            if (_btnCal is not null)
            {
                _btnCal.Click += btnCal_Click;
            }
        }
    }

    private ComboBox _cboBuse;

    private ComboBox cboBuse
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboBuse;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _cboBuse = value;
        }
    }

    private TextBox _txtStCode;

    private TextBox txtStCode
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtStCode;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtStCode = value;
        }
    }

    private TextBox _txtStCust;

    private TextBox txtStCust
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtStCust;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtStCust is not null)
            {
                _txtStCust.TextChanged -= txtStCust_TextChanged;
                _txtStCust.KeyDown -= txtStCust_KeyDown;
            }

            _txtStCust = value;
            if (_txtStCust is not null)
            {
                _txtStCust.TextChanged += txtStCust_TextChanged;
                _txtStCust.KeyDown += txtStCust_KeyDown;
            }
        }
    }

    private Button _btnPickSt;

    private Button btnPickSt
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnPickSt;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickSt is not null)
            {
                _btnPickSt.Click -= btnPickSt_Click;
            }

            _btnPickSt = value;
            if (_btnPickSt is not null)
            {
                _btnPickSt.Click += btnPickSt_Click;
            }
        }
    }

    private TextBox _txtEdCode;

    private TextBox txtEdCode
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtEdCode;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtEdCode = value;
        }
    }

    private TextBox _txtEdCust;

    private TextBox txtEdCust
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtEdCust;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEdCust is not null)
            {
                _txtEdCust.TextChanged -= txtEdCust_TextChanged;
                _txtEdCust.KeyDown -= txtEdCust_KeyDown;
            }

            _txtEdCust = value;
            if (_txtEdCust is not null)
            {
                _txtEdCust.TextChanged += txtEdCust_TextChanged;
                _txtEdCust.KeyDown += txtEdCust_KeyDown;
            }
        }
    }

    private Button _btnPickEd;

    private Button btnPickEd
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnPickEd;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickEd is not null)
            {
                _btnPickEd.Click -= btnPickEd_Click;
            }

            _btnPickEd = value;
            if (_btnPickEd is not null)
            {
                _btnPickEd.Click += btnPickEd_Click;
            }
        }
    }

    private DataGridView _dgvCust;

    private DataGridView dgvCust
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _dgvCust;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_dgvCust is not null)
            {
                _dgvCust.CellContentClick -= dgvCust_CellContentClick;
                _dgvCust.CurrentCellDirtyStateChanged -= dgvCust_CurrentCellDirtyStateChanged;
                _dgvCust.CellValueChanged -= dgvCust_CellValueChanged;
            }

            _dgvCust = value;
            if (_dgvCust is not null)
            {
                _dgvCust.CellContentClick += dgvCust_CellContentClick;
                _dgvCust.CurrentCellDirtyStateChanged += dgvCust_CurrentCellDirtyStateChanged;
                _dgvCust.CellValueChanged += dgvCust_CellValueChanged;
            }
        }
    }

    private Splitter splitter;

    private DataGridView _dgv;

    private DataGridView dgv
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _dgv;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _dgv = value;
        }
    }

    private StatusStrip stBar;
    private ToolStripStatusLabel lblStatus;
}
