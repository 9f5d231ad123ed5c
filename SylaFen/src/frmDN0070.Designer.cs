namespace SylaFen
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmDN0070 : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        [System.Diagnostics.DebuggerNonUserCode]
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

        private System.Windows.Forms.ToolStrip _tsMain;
        private System.Windows.Forms.ToolStripButton _btnSearch;
        private System.Windows.Forms.ToolStripButton _btnSave;
        private System.Windows.Forms.ToolStripButton _btnDelete;
        private System.Windows.Forms.ToolStripButton _btnPrint;
        private System.Windows.Forms.ToolStripButton _btnExcel;
        private System.Windows.Forms.ToolStripButton _btnPrintSetup;
        private System.Windows.Forms.ToolStripButton _btnClose;
        private System.Windows.Forms.Panel pnlSearch;
        private System.Windows.Forms.TextBox _txtCustCd;
        private System.Windows.Forms.TextBox _txtCustNm;
        private System.Windows.Forms.Button _btnPickCust;
        private System.Windows.Forms.RadioButton _optSortCode;
        private System.Windows.Forms.RadioButton _optSortName;
        private System.Windows.Forms.TextBox _txtNewCd;
        private System.Windows.Forms.TextBox _txtNewNm;
        private System.Windows.Forms.Button _btnPickNewCust;
        private System.Windows.Forms.Button _btnCopyToNew;
        private System.Windows.Forms.Button _btnClearAll;
        private System.Windows.Forms.Label _lblJPCD;
        private System.Windows.Forms.TextBox _txtJEPUM;
        private System.Windows.Forms.TextBox _txtUNIT;
        private System.Windows.Forms.TextBox _txtDANWI;
        private System.Windows.Forms.TextBox _txtBOXGA;
        private System.Windows.Forms.TextBox _txtEAGA;
        private System.Windows.Forms.ComboBox _cboDANGB;
        private System.Windows.Forms.Button _btnAddRow;
        private System.Windows.Forms.DataGridView _dgv;
        private System.Windows.Forms.StatusStrip stBar;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;

        private System.Windows.Forms.ToolStrip tsMain
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _tsMain;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tsMain = value;
            }
        }

        private System.Windows.Forms.ToolStripButton btnSearch
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnSearch;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch is not null)
                    _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch is not null)
                    _btnSearch.Click += btnSearch_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton btnSave
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnSave;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSave is not null)
                    _btnSave.Click -= btnSave_Click;
                _btnSave = value;
                if (_btnSave is not null)
                    _btnSave.Click += btnSave_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton btnDelete
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnDelete;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDelete is not null)
                    _btnDelete.Click -= btnDelete_Click;
                _btnDelete = value;
                if (_btnDelete is not null)
                    _btnDelete.Click += btnDelete_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton btnPrint
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrint;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint is not null)
                    _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint is not null)
                    _btnPrint.Click += btnPrint_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton btnExcel
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnExcel;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel is not null)
                    _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel is not null)
                    _btnExcel.Click += btnExcel_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton btnPrintSetup
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrintSetup;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup is not null)
                    _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup is not null)
                    _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }

        private System.Windows.Forms.ToolStripButton btnClose
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnClose;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose is not null)
                    _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose is not null)
                    _btnClose.Click += btnClose_Click;
            }
        }

        private System.Windows.Forms.TextBox txtCustCd
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtCustCd;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustCd is not null)
                {
                    _txtCustCd.KeyDown -= txtCustCd_KeyDown;
                    _txtCustCd.Leave -= txtCustCd_Leave;
                }

                _txtCustCd = value;
                if (_txtCustCd is not null)
                {
                    _txtCustCd.KeyDown += txtCustCd_KeyDown;
                    _txtCustCd.Leave += txtCustCd_Leave;
                }
            }
        }

        private System.Windows.Forms.TextBox txtCustNm
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtCustNm;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustNm is not null)
                {
                    _txtCustNm.KeyDown -= txtCustNm_KeyDown;
                    _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                }

                _txtCustNm = value;
                if (_txtCustNm is not null)
                {
                    _txtCustNm.KeyDown += txtCustNm_KeyDown;
                    _txtCustNm.TextChanged += txtCustNm_TextChanged;
                }
            }
        }

        private System.Windows.Forms.Button btnPickCust
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPickCust;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickCust is not null)
                    _btnPickCust.Click -= btnPickCust_Click;
                _btnPickCust = value;
                if (_btnPickCust is not null)
                    _btnPickCust.Click += btnPickCust_Click;
            }
        }

        private System.Windows.Forms.RadioButton optSortCode
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _optSortCode;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _optSortCode = value;
            }
        }

        private System.Windows.Forms.RadioButton optSortName
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _optSortName;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _optSortName = value;
            }
        }

        private System.Windows.Forms.TextBox txtNewCd
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtNewCd;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtNewCd is not null)
                    _txtNewCd.Leave -= txtNewCd_Leave;
                _txtNewCd = value;
                if (_txtNewCd is not null)
                    _txtNewCd.Leave += txtNewCd_Leave;
            }
        }

        private System.Windows.Forms.TextBox txtNewNm
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtNewNm;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtNewNm is not null)
                {
                    _txtNewNm.KeyDown -= txtNewNm_KeyDown;
                    _txtNewNm.TextChanged -= txtNewNm_TextChanged;
                }

                _txtNewNm = value;
                if (_txtNewNm is not null)
                {
                    _txtNewNm.KeyDown += txtNewNm_KeyDown;
                    _txtNewNm.TextChanged += txtNewNm_TextChanged;
                }
            }
        }

        private System.Windows.Forms.Button btnPickNewCust
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPickNewCust;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickNewCust is not null)
                    _btnPickNewCust.Click -= btnPickNewCust_Click;
                _btnPickNewCust = value;
                if (_btnPickNewCust is not null)
                    _btnPickNewCust.Click += btnPickNewCust_Click;
            }
        }

        private System.Windows.Forms.Button btnCopyToNew
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnCopyToNew;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnCopyToNew is not null)
                    _btnCopyToNew.Click -= btnCopyToNew_Click;
                _btnCopyToNew = value;
                if (_btnCopyToNew is not null)
                    _btnCopyToNew.Click += btnCopyToNew_Click;
            }
        }

        private System.Windows.Forms.Button btnClearAll
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnClearAll;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClearAll is not null)
                    _btnClearAll.Click -= btnClearAll_Click;
                _btnClearAll = value;
                if (_btnClearAll is not null)
                    _btnClearAll.Click += btnClearAll_Click;
            }
        }

        private System.Windows.Forms.Label lblJPCD
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _lblJPCD;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _lblJPCD = value;
            }
        }

        private System.Windows.Forms.TextBox txtJEPUM
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtJEPUM;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtJEPUM is not null)
                    _txtJEPUM.KeyDown -= txtJEPUM_KeyDown;
                _txtJEPUM = value;
                if (_txtJEPUM is not null)
                    _txtJEPUM.KeyDown += txtJEPUM_KeyDown;
            }
        }

        private System.Windows.Forms.TextBox txtUNIT
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtUNIT;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _txtUNIT = value;
            }
        }

        private System.Windows.Forms.TextBox txtDANWI
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtDANWI;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _txtDANWI = value;
            }
        }

        private System.Windows.Forms.TextBox txtBOXGA
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtBOXGA;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtBOXGA is not null)
                    _txtBOXGA.Leave -= txtBOXGA_Leave;
                _txtBOXGA = value;
                if (_txtBOXGA is not null)
                    _txtBOXGA.Leave += txtBOXGA_Leave;
            }
        }

        private System.Windows.Forms.TextBox txtEAGA
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtEAGA;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEAGA is not null)
                    _txtEAGA.Leave -= txtEAGA_Leave;
                _txtEAGA = value;
                if (_txtEAGA is not null)
                    _txtEAGA.Leave += txtEAGA_Leave;
            }
        }

        private System.Windows.Forms.ComboBox cboDANGB
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboDANGB;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboDANGB = value;
            }
        }

        private System.Windows.Forms.Button btnAddRow
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnAddRow;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnAddRow is not null)
                    _btnAddRow.Click -= btnAddRow_Click;
                _btnAddRow = value;
                if (_btnAddRow is not null)
                    _btnAddRow.Click += btnAddRow_Click;
            }
        }

        private System.Windows.Forms.DataGridView dgv
        {
            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _dgv;
            }

            [System.Diagnostics.DebuggerNonUserCode, System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_dgv is not null)
                {
                    _dgv.CurrentCellChanged -= dgv_CurrentCellChanged;
                    _dgv.CellEndEdit -= dgv_CellEndEdit;
                }

                _dgv = value;
                if (_dgv is not null)
                {
                    _dgv.CurrentCellChanged += dgv_CurrentCellChanged;
                    _dgv.CellEndEdit += dgv_CellEndEdit;
                }
            }
        }
    }
}
