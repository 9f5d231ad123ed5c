using System.Windows.Forms;

namespace SylaFen;

public partial class frmSALE014
{
    private System.ComponentModel.IContainer components;

    [System.Diagnostics.DebuggerNonUserCode()]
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

    [System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent() { }

    private ToolStrip _tsMain;
    private ToolStrip tsMain
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _tsMain; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _tsMain = value; }
    }

    private System.Windows.Forms.ToolStripButton _btnSearch;
    private System.Windows.Forms.ToolStripButton _btnPrint;
    private System.Windows.Forms.ToolStripButton _btnExcel;
    private System.Windows.Forms.ToolStripButton _btnPrintSetup;
    private System.Windows.Forms.ToolStripButton _btnClose;
    private System.Windows.Forms.ToolStripButton btnSearch
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnSearch; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
            _btnSearch = value;
            if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
        }
    }

    private System.Windows.Forms.ToolStripButton btnPrint
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnPrint; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
            _btnPrint = value;
            if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
        }
    }

    private System.Windows.Forms.ToolStripButton btnExcel
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnExcel; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
            _btnExcel = value;
            if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
        }
    }

    private System.Windows.Forms.ToolStripButton btnPrintSetup
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnPrintSetup; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
            _btnPrintSetup = value;
            if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
        }
    }

    private System.Windows.Forms.ToolStripButton btnClose
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnClose; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null) _btnClose.Click -= btnClose_Click;
            _btnClose = value;
            if (_btnClose != null) _btnClose.Click += btnClose_Click;
        }
    }

    private System.Windows.Forms.Panel pnlSearch;

    private System.Windows.Forms.TextBox _txtYY;
    private System.Windows.Forms.TextBox _txtMM;
    private System.Windows.Forms.TextBox _txtDD;
    private System.Windows.Forms.Button _btnDatePick;
    private System.Windows.Forms.ComboBox _cboWeek;
    private System.Windows.Forms.ComboBox _cboBuseCd;
    private System.Windows.Forms.TextBox txtYY
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtYY; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtYY != null) { _txtYY.KeyDown -= txtYY_KeyDown; _txtYY.Enter -= txtYY_Enter; }
            _txtYY = value;
            if (_txtYY != null) { _txtYY.KeyDown += txtYY_KeyDown; _txtYY.Enter += txtYY_Enter; }
        }
    }

    private System.Windows.Forms.TextBox txtMM
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtMM; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtMM != null) { _txtMM.KeyDown -= txtMM_KeyDown; _txtMM.Enter -= txtYY_Enter; }
            _txtMM = value;
            if (_txtMM != null) { _txtMM.KeyDown += txtMM_KeyDown; _txtMM.Enter += txtYY_Enter; }
        }
    }

    private System.Windows.Forms.TextBox txtDD
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _txtDD; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtDD != null) { _txtDD.KeyDown -= txtDD_KeyDown; _txtDD.Enter -= txtYY_Enter; }
            _txtDD = value;
            if (_txtDD != null) { _txtDD.KeyDown += txtDD_KeyDown; _txtDD.Enter += txtYY_Enter; }
        }
    }

    private System.Windows.Forms.Button btnDatePick
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _btnDatePick; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _btnDatePick = value; }
    }

    private System.Windows.Forms.ComboBox cboWeek
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboWeek; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _cboWeek = value; }
    }

    private System.Windows.Forms.ComboBox cboBuseCd
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _cboBuseCd; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _cboBuseCd = value; }
    }

    private System.Windows.Forms.TextBox txtHapSale;

    private System.Windows.Forms.DataGridView _dgv;
    private System.Windows.Forms.DataGridView dgv
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get { return _dgv; }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set { _dgv = value; }
    }

    private System.Windows.Forms.StatusStrip stBar;
    private System.Windows.Forms.ToolStripStatusLabel lblStatus;
}
