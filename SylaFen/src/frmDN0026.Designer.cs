using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen;

public partial class frmDN0026 : Form
{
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

    private ComboBox _cboEvent;

    private ComboBox _cboSeq;

    private DateTimePicker _dtpStart;

    private DateTimePicker _dtpEnd;

    private Label _lblJPCD;

    private TextBox _txtBar;

    private TextBox _txtJEPUM;

    private TextBox _txtUNIT;

    private TextBox _txtDANWI;

    private ComboBox _cboDANGB;

    private TextBox _txtIbBoxGa;

    private TextBox _txtIbEaGa;

    private TextBox _txtBOXGA;

    private TextBox _txtEAGA;

    private Button _btnAddRow;

    private DataGridView _dgv;

    private StatusStrip stBar;

    private ToolStripStatusLabel lblStatus;

    [System.Diagnostics.DebuggerNonUserCode]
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

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    private ToolStrip tsMain
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _tsMain;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _tsMain = value;
        }
    }

    private ToolStripButton btnSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnSearch;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

    private ToolStripButton btnNew
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnNew;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnNew != null)
            {
                _btnNew.Click -= btnNew_Click;
            }

            _btnNew = value;
            if (_btnNew != null)
            {
                _btnNew.Click += btnNew_Click;
            }
        }
    }

    private ToolStripButton btnSave
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnSave;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSave != null)
            {
                _btnSave.Click -= btnSave_Click;
            }

            _btnSave = value;
            if (_btnSave != null)
            {
                _btnSave.Click += btnSave_Click;
            }
        }
    }

    private ToolStripButton btnDelete
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnDelete;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnDelete != null)
            {
                _btnDelete.Click -= btnDelete_Click;
            }

            _btnDelete = value;
            if (_btnDelete != null)
            {
                _btnDelete.Click += btnDelete_Click;
            }
        }
    }

    private ToolStripButton btnPrint
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrint;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnExcel;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrintSetup;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnClose;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

    private ComboBox cboEvent
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboEvent;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboEvent != null)
            {
                _cboEvent.SelectedIndexChanged -= cboEvent_SelectedIndexChanged;
            }

            _cboEvent = value;
            if (_cboEvent != null)
            {
                _cboEvent.SelectedIndexChanged += cboEvent_SelectedIndexChanged;
            }
        }
    }

    private ComboBox cboSeq
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboSeq;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboSeq != null)
            {
                _cboSeq.SelectedIndexChanged -= cboSeq_SelectedIndexChanged;
            }

            _cboSeq = value;
            if (_cboSeq != null)
            {
                _cboSeq.SelectedIndexChanged += cboSeq_SelectedIndexChanged;
            }
        }
    }

    private DateTimePicker dtpStart
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _dtpStart;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _dtpStart = value;
        }
    }

    private DateTimePicker dtpEnd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _dtpEnd;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _dtpEnd = value;
        }
    }

    private Label lblJPCD
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _lblJPCD;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _lblJPCD = value;
        }
    }

    private TextBox txtBar
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtBar;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtBar = value;
        }
    }

    private TextBox txtJEPUM
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtJEPUM;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtJEPUM != null)
            {
                _txtJEPUM.KeyDown -= txtJEPUM_KeyDown;
            }

            _txtJEPUM = value;
            if (_txtJEPUM != null)
            {
                _txtJEPUM.KeyDown += txtJEPUM_KeyDown;
            }
        }
    }

    private TextBox txtUNIT
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtUNIT;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtUNIT = value;
        }
    }

    private TextBox txtDANWI
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtDANWI;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _txtDANWI = value;
        }
    }

    private ComboBox cboDANGB
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _cboDANGB;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_cboDANGB != null)
            {
                _cboDANGB.SelectedIndexChanged -= cboDANGB_SelectedIndexChanged;
            }

            _cboDANGB = value;
            if (_cboDANGB != null)
            {
                _cboDANGB.SelectedIndexChanged += cboDANGB_SelectedIndexChanged;
            }
        }
    }

    private TextBox txtIbBoxGa
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtIbBoxGa;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtIbBoxGa != null)
            {
                _txtIbBoxGa.Leave -= txtIbBoxGa_Leave;
            }

            _txtIbBoxGa = value;
            if (_txtIbBoxGa != null)
            {
                _txtIbBoxGa.Leave += txtIbBoxGa_Leave;
            }
        }
    }

    private TextBox txtIbEaGa
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtIbEaGa;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtIbEaGa != null)
            {
                _txtIbEaGa.Leave -= txtIbEaGa_Leave;
            }

            _txtIbEaGa = value;
            if (_txtIbEaGa != null)
            {
                _txtIbEaGa.Leave += txtIbEaGa_Leave;
            }
        }
    }

    private TextBox txtBOXGA
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtBOXGA;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtBOXGA != null)
            {
                _txtBOXGA.Leave -= txtBOXGA_Leave;
            }

            _txtBOXGA = value;
            if (_txtBOXGA != null)
            {
                _txtBOXGA.Leave += txtBOXGA_Leave;
            }
        }
    }

    private TextBox txtEAGA
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtEAGA;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEAGA != null)
            {
                _txtEAGA.Leave -= txtEAGA_Leave;
            }

            _txtEAGA = value;
            if (_txtEAGA != null)
            {
                _txtEAGA.Leave += txtEAGA_Leave;
            }
        }
    }

    private Button btnAddRow
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnAddRow;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnAddRow != null)
            {
                _btnAddRow.Click -= btnAddRow_Click;
            }

            _btnAddRow = value;
            if (_btnAddRow != null)
            {
                _btnAddRow.Click += btnAddRow_Click;
            }
        }
    }

    private DataGridView dgv
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _dgv;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_dgv != null)
            {
                _dgv.CurrentCellChanged -= dgv_CurrentCellChanged;
            }

            _dgv = value;
            if (_dgv != null)
            {
                _dgv.CurrentCellChanged += dgv_CurrentCellChanged;
            }
        }
    }
}
