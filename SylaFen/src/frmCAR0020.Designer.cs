namespace SylaFen
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
    public partial class frmCAR0020 : Form
    {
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

        private SplitContainer split;

        private Panel pnlRight;

        private ComboBox _cboSort1;

        private ComboBox _cboSort2;

        private ComboBox _cboSort3;

        private TextBox _txtKey;

        private ComboBox _cboStop;

        private DataGridView _dgv;

        private Panel pnlLeftTop;

        private TextBox _lblPum;

        private TextBox _txtGa;

        private Button _btnUp;

        private TextBox _txtEaSet;

        private Button _btnSet;

        private Button _btnSaveDanga;

        private DataGridView _dgvCust;

        private StatusStrip stBar;

        private ToolStripStatusLabel lblStatus;

        [DebuggerNonUserCode]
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

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
        }

        private ToolStrip tsMain
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _tsMain;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _tsMain = value;
            }
        }

        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnSearch;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler? handler = new(btnSearch_Click);
                if (_btnSearch != null)
                {
                    _btnSearch.Click -= handler;
                }

                _btnSearch = value;
                if (_btnSearch != null)
                {
                    _btnSearch.Click += handler;
                }
            }
        }

        private ToolStripButton btnNew
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnNew;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler? handler = new(btnNew_Click);
                if (_btnNew != null)
                {
                    _btnNew.Click -= handler;
                }

                _btnNew = value;
                if (_btnNew != null)
                {
                    _btnNew.Click += handler;
                }
            }
        }

        private ToolStripButton btnSave
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnSave;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler? handler = new(btnSave_Click);
                if (_btnSave != null)
                {
                    _btnSave.Click -= handler;
                }

                _btnSave = value;
                if (_btnSave != null)
                {
                    _btnSave.Click += handler;
                }
            }
        }

        private ToolStripButton btnDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnDelete;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler? handler = new(btnDelete_Click);
                if (_btnDelete != null)
                {
                    _btnDelete.Click -= handler;
                }

                _btnDelete = value;
                if (_btnDelete != null)
                {
                    _btnDelete.Click += handler;
                }
            }
        }

        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrint;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler? handler = new(btnPrint_Click);
                if (_btnPrint != null)
                {
                    _btnPrint.Click -= handler;
                }

                _btnPrint = value;
                if (_btnPrint != null)
                {
                    _btnPrint.Click += handler;
                }
            }
        }

        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnExcel;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler? handler = new(btnExcel_Click);
                if (_btnExcel != null)
                {
                    _btnExcel.Click -= handler;
                }

                _btnExcel = value;
                if (_btnExcel != null)
                {
                    _btnExcel.Click += handler;
                }
            }
        }

        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrintSetup;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler? handler = new(btnPrintSetup_Click);
                if (_btnPrintSetup != null)
                {
                    _btnPrintSetup.Click -= handler;
                }

                _btnPrintSetup = value;
                if (_btnPrintSetup != null)
                {
                    _btnPrintSetup.Click += handler;
                }
            }
        }

        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnClose;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler? handler = new(btnClose_Click);
                if (_btnClose != null)
                {
                    _btnClose.Click -= handler;
                }

                _btnClose = value;
                if (_btnClose != null)
                {
                    _btnClose.Click += handler;
                }
            }
        }

        private ComboBox cboSort1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboSort1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler? handler = new(cboSort1_SelectedIndexChanged);
                if (_cboSort1 != null)
                {
                    _cboSort1.SelectedIndexChanged -= handler;
                }

                _cboSort1 = value;
                if (_cboSort1 != null)
                {
                    _cboSort1.SelectedIndexChanged += handler;
                }
            }
        }

        private ComboBox cboSort2
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboSort2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler? handler = new(cboSort2_SelectedIndexChanged);
                if (_cboSort2 != null)
                {
                    _cboSort2.SelectedIndexChanged -= handler;
                }

                _cboSort2 = value;
                if (_cboSort2 != null)
                {
                    _cboSort2.SelectedIndexChanged += handler;
                }
            }
        }

        private ComboBox cboSort3
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboSort3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboSort3 = value;
            }
        }

        private TextBox txtKey
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtKey;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                KeyEventHandler? handler = new(txtKey_KeyDown);
                if (_txtKey != null)
                {
                    _txtKey.KeyDown -= handler;
                }

                _txtKey = value;
                if (_txtKey != null)
                {
                    _txtKey.KeyDown += handler;
                }
            }
        }

        private ComboBox cboStop
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboStop;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboStop = value;
            }
        }

        private DataGridView dgv
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _dgv;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler? handler = new(dgv_CurrentCellChanged);
                if (_dgv != null)
                {
                    _dgv.CurrentCellChanged -= handler;
                }

                _dgv = value;
                if (_dgv != null)
                {
                    _dgv.CurrentCellChanged += handler;
                }
            }
        }

        private TextBox lblPum
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _lblPum;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                KeyEventHandler? keyDownHandler = new(lblPum_KeyDown);
                EventHandler? leaveHandler = new(lblPum_Leave);
                if (_lblPum != null)
                {
                    _lblPum.KeyDown -= keyDownHandler;
                    _lblPum.Leave -= leaveHandler;
                }

                _lblPum = value;
                if (_lblPum != null)
                {
                    _lblPum.KeyDown += keyDownHandler;
                    _lblPum.Leave += leaveHandler;
                }
            }
        }

        private TextBox txtGa
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtGa;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _txtGa = value;
            }
        }

        private Button btnUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnUp;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler? handler = new(btnUp_Click);
                if (_btnUp != null)
                {
                    _btnUp.Click -= handler;
                }

                _btnUp = value;
                if (_btnUp != null)
                {
                    _btnUp.Click += handler;
                }
            }
        }

        private TextBox txtEaSet
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtEaSet;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _txtEaSet = value;
            }
        }

        private Button btnSet
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnSet;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler? handler = new(btnSet_Click);
                if (_btnSet != null)
                {
                    _btnSet.Click -= handler;
                }

                _btnSet = value;
                if (_btnSet != null)
                {
                    _btnSet.Click += handler;
                }
            }
        }

        private Button btnSaveDanga
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnSaveDanga;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler? handler = new(btnSaveDanga_Click);
                if (_btnSaveDanga != null)
                {
                    _btnSaveDanga.Click -= handler;
                }

                _btnSaveDanga = value;
                if (_btnSaveDanga != null)
                {
                    _btnSaveDanga.Click += handler;
                }
            }
        }

        private DataGridView dgvCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _dgvCust;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _dgvCust = value;
            }
        }
    }
}
