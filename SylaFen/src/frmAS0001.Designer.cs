using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen;

[DesignerGenerated]
public partial class frmAS0001 : Form
{
    private IContainer components;
    private RadioButton _rdoCust;
    private RadioButton _rdoItem;
    private Button _btnLoadExcel;
    private Button _btnChangeCust;
    private Button _btnChangeItem;
    private Button _btnStopCust;
    private Button _btnStopItem;
    private DateTimePicker _dtpDate;
    private DataGridView _dgv;
    private Panel pnlLeft;
    private Panel pnlRight;
    private Label lblDateHint;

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

    [DebuggerStepThrough]
    private void InitializeComponent()
    {
        this.SuspendLayout();
        this.ClientSize = new System.Drawing.Size(944, 531);
        this.Name = "frmAS0001";
        this.Load += frmAS0001_Load;
        this.FormClosed += frmAS0001_FormClosed;
        this.ResumeLayout(false);
    }

    private RadioButton rdoCust
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _rdoCust; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_rdoCust != null) _rdoCust.CheckedChanged -= rdoCust_CheckedChanged;
            _rdoCust = value;
            if (_rdoCust != null) _rdoCust.CheckedChanged += rdoCust_CheckedChanged;
        }
    }

    private RadioButton rdoItem
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _rdoItem; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set { _rdoItem = value; }
    }

    private Button btnLoadExcel
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _btnLoadExcel; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnLoadExcel != null) _btnLoadExcel.Click -= btnLoadExcel_Click;
            _btnLoadExcel = value;
            if (_btnLoadExcel != null) _btnLoadExcel.Click += btnLoadExcel_Click;
        }
    }

    private Button btnChangeCust
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _btnChangeCust; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnChangeCust != null) _btnChangeCust.Click -= btnChangeCust_Click;
            _btnChangeCust = value;
            if (_btnChangeCust != null) _btnChangeCust.Click += btnChangeCust_Click;
        }
    }

    private Button btnChangeItem
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _btnChangeItem; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnChangeItem != null) _btnChangeItem.Click -= btnChangeItem_Click;
            _btnChangeItem = value;
            if (_btnChangeItem != null) _btnChangeItem.Click += btnChangeItem_Click;
        }
    }

    private Button btnStopCust
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _btnStopCust; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnStopCust != null) _btnStopCust.Click -= btnStopCust_Click;
            _btnStopCust = value;
            if (_btnStopCust != null) _btnStopCust.Click += btnStopCust_Click;
        }
    }

    private Button btnStopItem
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _btnStopItem; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (_btnStopItem != null) _btnStopItem.Click -= btnStopItem_Click;
            _btnStopItem = value;
            if (_btnStopItem != null) _btnStopItem.Click += btnStopItem_Click;
        }
    }

    private DateTimePicker dtpDate
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _dtpDate; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set { _dtpDate = value; }
    }

    private DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get { return _dgv; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set { _dgv = value; }
    }
}
