namespace SylaFen
{
    using System.Diagnostics;
    using System.Windows.Forms;

    public partial class frmDN2000
    {
        // ═══════════════════════════════════════════════════════
        //  WINFORMS DESIGNER FIELDS
        // ═══════════════════════════════════════════════════════
        private System.Windows.Forms.ToolStrip? _tsMain;
        private System.Windows.Forms.ToolStrip? tsMain
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _tsMain;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _tsMain = value;
        }
        private System.Windows.Forms.ToolStripButton? _btnNew;
        private System.Windows.Forms.ToolStripButton? btnNew
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnNew;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _btnNew = value;
        }
        private System.Windows.Forms.ToolStripButton? _btnSave;
        private System.Windows.Forms.ToolStripButton? btnSave
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnSave;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSave is not null) _btnSave.Click -= this.btnSave_Click;
                _btnSave = value;
                if (_btnSave is not null) _btnSave.Click += this.btnSave_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton? _btnDelete;
        private System.Windows.Forms.ToolStripButton? btnDelete
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnDelete;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _btnDelete = value;
        }
        private System.Windows.Forms.ToolStripButton? _btnSearch;
        private System.Windows.Forms.ToolStripButton? btnSearch
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnSearch;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch is not null) _btnSearch.Click -= this.btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch is not null) _btnSearch.Click += this.btnSearch_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton? _btnPrint;
        private System.Windows.Forms.ToolStripButton? btnPrint
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPrint;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set => _btnPrint = value;
        }
        private System.Windows.Forms.ToolStripButton? _btnExcel;
        private System.Windows.Forms.ToolStripButton? btnExcel
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnExcel;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel is not null) _btnExcel.Click -= this.btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel is not null) _btnExcel.Click += this.btnExcel_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton? _btnSettings;
        private System.Windows.Forms.ToolStripButton? btnSettings
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnSettings;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSettings is not null) _btnSettings.Click -= this.btnSettings_Click;
                _btnSettings = value;
                if (_btnSettings is not null) _btnSettings.Click += this.btnSettings_Click;
            }
        }
        private System.Windows.Forms.ToolStripButton? _btnClose;
        private System.Windows.Forms.ToolStripButton? btnClose
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnClose;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose is not null) _btnClose.Click -= this.btnClose_Click;
                _btnClose = value;
                if (_btnClose is not null) _btnClose.Click += this.btnClose_Click;
            }
        }
        private System.Windows.Forms.TextBox? _txtYY;
        private System.Windows.Forms.TextBox? txtYY
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtYY;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtYY is not null) { _txtYY.KeyDown -= this.txtYY_KeyDown; _txtYY.Enter -= this.txtYY_GotFocus; }
                _txtYY = value;
                if (_txtYY is not null) { _txtYY.KeyDown += this.txtYY_KeyDown; _txtYY.Enter += this.txtYY_GotFocus; }
            }
        }
        private System.Windows.Forms.TextBox? _txtMM;
        private System.Windows.Forms.TextBox? txtMM
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtMM;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMM is not null) { _txtMM.KeyDown -= this.txtMM_KeyDown; _txtMM.Enter -= this.txtMM_GotFocus; }
                _txtMM = value;
                if (_txtMM is not null) { _txtMM.KeyDown += this.txtMM_KeyDown; _txtMM.Enter += this.txtMM_GotFocus; }
            }
        }
        private System.Windows.Forms.DataGridView? _dgv;
        private System.Windows.Forms.DataGridView? dgv
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _dgv;
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_dgv is not null) _dgv.CellEndEdit -= this.dgv_CellEndEdit;
                _dgv = value;
                if (_dgv is not null) _dgv.CellEndEdit += this.dgv_CellEndEdit;
            }
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try { if (disposing && components != null) components.Dispose(); }
            finally { base.Dispose(disposing); }
        }

        [DebuggerStepThrough()]
        private void InitializeComponent() { }

        private System.ComponentModel.IContainer? components;
        private System.Windows.Forms.Panel? pnlSearch;
        private System.Windows.Forms.StatusStrip? stBar;
        private System.Windows.Forms.ToolStripStatusLabel? lblStatus;
    }
}
