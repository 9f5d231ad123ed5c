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
                EventHandler? value2 = new(btnSearch_Click);
                if (_btnSearch != null)
                {
                    _btnSearch.Click -= value2;
                }

                _btnSearch = value;
                if (_btnSearch != null)
                {
                    _btnSearch.Click += value2;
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
                EventHandler? value2 = new(btnNew_Click);
                if (_btnNew != null)
                {
                    _btnNew.Click -= value2;
                }

                _btnNew = value;
                if (_btnNew != null)
                {
                    _btnNew.Click += value2;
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
                EventHandler? value2 = new(btnSave_Click);
                if (_btnSave != null)
                {
                    _btnSave.Click -= value2;
                }

                _btnSave = value;
                if (_btnSave != null)
                {
                    _btnSave.Click += value2;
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
                EventHandler? value2 = new(btnDelete_Click);
                if (_btnDelete != null)
                {
                    _btnDelete.Click -= value2;
                }

                _btnDelete = value;
                if (_btnDelete != null)
                {
                    _btnDelete.Click += value2;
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
                EventHandler? value2 = new(btnPrint_Click);
                if (_btnPrint != null)
                {
                    _btnPrint.Click -= value2;
                }

                _btnPrint = value;
                if (_btnPrint != null)
                {
                    _btnPrint.Click += value2;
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
                EventHandler? value2 = new(btnExcel_Click);
                if (_btnExcel != null)
                {
                    _btnExcel.Click -= value2;
                }

                _btnExcel = value;
                if (_btnExcel != null)
                {
                    _btnExcel.Click += value2;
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
                EventHandler? value2 = new(btnPrintSetup_Click);
                if (_btnPrintSetup != null)
                {
                    _btnPrintSetup.Click -= value2;
                }

                _btnPrintSetup = value;
                if (_btnPrintSetup != null)
                {
                    _btnPrintSetup.Click += value2;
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
                EventHandler? value2 = new(btnClose_Click);
                if (_btnClose != null)
                {
                    _btnClose.Click -= value2;
                }

                _btnClose = value;
                if (_btnClose != null)
                {
                    _btnClose.Click += value2;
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
                EventHandler? value2 = new(cboSort1_SelectedIndexChanged);
                if (_cboSort1 != null)
                {
                    _cboSort1.SelectedIndexChanged -= value2;
                }

                _cboSort1 = value;
                if (_cboSort1 != null)
                {
                    _cboSort1.SelectedIndexChanged += value2;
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
                EventHandler? value2 = new(cboSort2_SelectedIndexChanged);
                if (_cboSort2 != null)
                {
                    _cboSort2.SelectedIndexChanged -= value2;
                }

                _cboSort2 = value;
                if (_cboSort2 != null)
                {
                    _cboSort2.SelectedIndexChanged += value2;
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
                KeyEventHandler? value2 = new(txtKey_KeyDown);
                if (_txtKey != null)
                {
                    _txtKey.KeyDown -= value2;
                }

                _txtKey = value;
                if (_txtKey != null)
                {
                    _txtKey.KeyDown += value2;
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
                EventHandler? value2 = new(dgv_CurrentCellChanged);
                if (_dgv != null)
                {
                    _dgv.CurrentCellChanged -= value2;
                }

                _dgv = value;
                if (_dgv != null)
                {
                    _dgv.CurrentCellChanged += value2;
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
                KeyEventHandler? value2 = new(lblPum_KeyDown);
                EventHandler? value3 = new(lblPum_Leave);
                if (_lblPum != null)
                {
                    _lblPum.KeyDown -= value2;
                    _lblPum.Leave -= value3;
                }

                _lblPum = value;
                if (_lblPum != null)
                {
                    _lblPum.KeyDown += value2;
                    _lblPum.Leave += value3;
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
                EventHandler? value2 = new(btnUp_Click);
                if (_btnUp != null)
                {
                    _btnUp.Click -= value2;
                }

                _btnUp = value;
                if (_btnUp != null)
                {
                    _btnUp.Click += value2;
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
                EventHandler? value2 = new(btnSet_Click);
                if (_btnSet != null)
                {
                    _btnSet.Click -= value2;
                }

                _btnSet = value;
                if (_btnSet != null)
                {
                    _btnSet.Click += value2;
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
                EventHandler? value2 = new(btnSaveDanga_Click);
                if (_btnSaveDanga != null)
                {
                    _btnSaveDanga.Click -= value2;
                }

                _btnSaveDanga = value;
                if (_btnSaveDanga != null)
                {
                    _btnSaveDanga.Click += value2;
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
