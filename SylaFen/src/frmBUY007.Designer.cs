using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public partial class frmBUY007 : global::System.Windows.Forms.Form
{
    //폼이 Dispose를 재정의하여 구성 요소 목록을 정리합니다.
    [global::System.Diagnostics.DebuggerNonUserCode]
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

    //Windows Form 디자이너에 필요합니다.
    private global::System.ComponentModel.IContainer components;

    //참고: 다음 프로시저는 Windows Form 디자이너에 필요합니다.
    //수정하려면 Windows Form 디자이너를 사용하십시오.
    //코드 편집기를 사용하여 수정하지 마십시오.
    [global::System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
    }

    private global::System.Windows.Forms.ToolStrip _tsMain;
    private global::System.Windows.Forms.ToolStripButton _btnSearch;
    private global::System.Windows.Forms.ToolStripButton _btnPrint;
    private global::System.Windows.Forms.ToolStripButton _btnExcel;
    private global::System.Windows.Forms.ToolStripButton _btnPrintSetup;
    private global::System.Windows.Forms.ToolStripButton _btnClose;
    private global::System.Windows.Forms.Panel pnlSearch;
    private global::System.Windows.Forms.TextBox _txtStYY;
    private global::System.Windows.Forms.TextBox _txtStMM;
    private global::System.Windows.Forms.TextBox _txtStDD;
    private global::System.Windows.Forms.TextBox _txtEdYY;
    private global::System.Windows.Forms.TextBox _txtEdMM;
    private global::System.Windows.Forms.TextBox _txtEdDD;
    private global::System.Windows.Forms.Button _btnStPick;
    private global::System.Windows.Forms.Button _btnEdPick;
    private global::System.Windows.Forms.TextBox _txtJpNm;
    private global::System.Windows.Forms.TextBox _txtJpCd;
    private global::System.Windows.Forms.Button _btnPickJp;
    private global::System.Windows.Forms.TextBox _txtCustNm;
    private global::System.Windows.Forms.TextBox _txtCustCd;
    private global::System.Windows.Forms.Button _btnPickCust;
    private global::System.Windows.Forms.DataGridView _dgv;
    private global::System.Windows.Forms.StatusStrip stBar;
    private global::System.Windows.Forms.ToolStripStatusLabel lblStatus;

    private global::System.Windows.Forms.ToolStrip tsMain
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

    private global::System.Windows.Forms.ToolStripButton btnSearch
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnSearch;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnSearch != null)
            {
                _btnSearch.Click -= new global::System.EventHandler(btnSearch_Click);
            }
            _btnSearch = value;
            if (_btnSearch != null)
            {
                _btnSearch.Click += new global::System.EventHandler(btnSearch_Click);
            }
        }
    }

    private global::System.Windows.Forms.ToolStripButton btnPrint
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrint;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrint != null)
            {
                _btnPrint.Click -= new global::System.EventHandler(btnPrint_Click);
            }
            _btnPrint = value;
            if (_btnPrint != null)
            {
                _btnPrint.Click += new global::System.EventHandler(btnPrint_Click);
            }
        }
    }

    private global::System.Windows.Forms.ToolStripButton btnExcel
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnExcel;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnExcel != null)
            {
                _btnExcel.Click -= new global::System.EventHandler(btnExcel_Click);
            }
            _btnExcel = value;
            if (_btnExcel != null)
            {
                _btnExcel.Click += new global::System.EventHandler(btnExcel_Click);
            }
        }
    }

    private global::System.Windows.Forms.ToolStripButton btnPrintSetup
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnPrintSetup;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPrintSetup != null)
            {
                _btnPrintSetup.Click -= new global::System.EventHandler(btnPrintSetup_Click);
            }
            _btnPrintSetup = value;
            if (_btnPrintSetup != null)
            {
                _btnPrintSetup.Click += new global::System.EventHandler(btnPrintSetup_Click);
            }
        }
    }

    private global::System.Windows.Forms.ToolStripButton btnClose
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnClose;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnClose != null)
            {
                _btnClose.Click -= new global::System.EventHandler(btnClose_Click);
            }
            _btnClose = value;
            if (_btnClose != null)
            {
                _btnClose.Click += new global::System.EventHandler(btnClose_Click);
            }
        }
    }

    private global::System.Windows.Forms.TextBox txtStYY
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtStYY;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtStYY != null)
            {
                _txtStYY.KeyDown -= new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtStYY.Enter -= new global::System.EventHandler(txt_Enter);
            }
            _txtStYY = value;
            if (_txtStYY != null)
            {
                _txtStYY.KeyDown += new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtStYY.Enter += new global::System.EventHandler(txt_Enter);
            }
        }
    }

    private global::System.Windows.Forms.TextBox txtStMM
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtStMM;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtStMM != null)
            {
                _txtStMM.KeyDown -= new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtStMM.Enter -= new global::System.EventHandler(txt_Enter);
            }
            _txtStMM = value;
            if (_txtStMM != null)
            {
                _txtStMM.KeyDown += new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtStMM.Enter += new global::System.EventHandler(txt_Enter);
            }
        }
    }

    private global::System.Windows.Forms.TextBox txtStDD
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtStDD;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtStDD != null)
            {
                _txtStDD.KeyDown -= new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtStDD.Enter -= new global::System.EventHandler(txt_Enter);
            }
            _txtStDD = value;
            if (_txtStDD != null)
            {
                _txtStDD.KeyDown += new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtStDD.Enter += new global::System.EventHandler(txt_Enter);
            }
        }
    }

    private global::System.Windows.Forms.TextBox txtEdYY
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtEdYY;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEdYY != null)
            {
                _txtEdYY.KeyDown -= new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtEdYY.Enter -= new global::System.EventHandler(txt_Enter);
            }
            _txtEdYY = value;
            if (_txtEdYY != null)
            {
                _txtEdYY.KeyDown += new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtEdYY.Enter += new global::System.EventHandler(txt_Enter);
            }
        }
    }

    private global::System.Windows.Forms.TextBox txtEdMM
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtEdMM;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEdMM != null)
            {
                _txtEdMM.KeyDown -= new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtEdMM.Enter -= new global::System.EventHandler(txt_Enter);
            }
            _txtEdMM = value;
            if (_txtEdMM != null)
            {
                _txtEdMM.KeyDown += new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtEdMM.Enter += new global::System.EventHandler(txt_Enter);
            }
        }
    }

    private global::System.Windows.Forms.TextBox txtEdDD
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtEdDD;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtEdDD != null)
            {
                _txtEdDD.KeyDown -= new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtEdDD.Enter -= new global::System.EventHandler(txt_Enter);
            }
            _txtEdDD = value;
            if (_txtEdDD != null)
            {
                _txtEdDD.KeyDown += new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtEdDD.Enter += new global::System.EventHandler(txt_Enter);
            }
        }
    }

    private global::System.Windows.Forms.Button btnStPick
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnStPick;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _btnStPick = value;
        }
    }

    private global::System.Windows.Forms.Button btnEdPick
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnEdPick;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            _btnEdPick = value;
        }
    }

    private global::System.Windows.Forms.TextBox txtJpNm
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtJpNm;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtJpNm != null)
            {
                _txtJpNm.KeyDown -= new global::System.Windows.Forms.KeyEventHandler(txtJpNm_KeyDown);
                _txtJpNm.TextChanged -= new global::System.EventHandler(txtJpNm_TextChanged);
                _txtJpNm.Enter -= new global::System.EventHandler(txt_Enter);
            }
            _txtJpNm = value;
            if (_txtJpNm != null)
            {
                _txtJpNm.KeyDown += new global::System.Windows.Forms.KeyEventHandler(txtJpNm_KeyDown);
                _txtJpNm.TextChanged += new global::System.EventHandler(txtJpNm_TextChanged);
                _txtJpNm.Enter += new global::System.EventHandler(txt_Enter);
            }
        }
    }

    private global::System.Windows.Forms.TextBox txtJpCd
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtJpCd;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtJpCd != null)
            {
                _txtJpCd.KeyDown -= new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtJpCd.Enter -= new global::System.EventHandler(txt_Enter);
            }
            _txtJpCd = value;
            if (_txtJpCd != null)
            {
                _txtJpCd.KeyDown += new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtJpCd.Enter += new global::System.EventHandler(txt_Enter);
            }
        }
    }

    private global::System.Windows.Forms.Button btnPickJp
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnPickJp;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickJp != null)
            {
                _btnPickJp.Click -= new global::System.EventHandler(btnPickJp_Click);
            }
            _btnPickJp = value;
            if (_btnPickJp != null)
            {
                _btnPickJp.Click += new global::System.EventHandler(btnPickJp_Click);
            }
        }
    }

    private global::System.Windows.Forms.TextBox txtCustNm
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtCustNm;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown -= new global::System.Windows.Forms.KeyEventHandler(txtCustNm_KeyDown);
                _txtCustNm.TextChanged -= new global::System.EventHandler(txtCustNm_TextChanged);
                _txtCustNm.Enter -= new global::System.EventHandler(txt_Enter);
            }
            _txtCustNm = value;
            if (_txtCustNm != null)
            {
                _txtCustNm.KeyDown += new global::System.Windows.Forms.KeyEventHandler(txtCustNm_KeyDown);
                _txtCustNm.TextChanged += new global::System.EventHandler(txtCustNm_TextChanged);
                _txtCustNm.Enter += new global::System.EventHandler(txt_Enter);
            }
        }
    }

    private global::System.Windows.Forms.TextBox txtCustCd
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _txtCustCd;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_txtCustCd != null)
            {
                _txtCustCd.KeyDown -= new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtCustCd.Enter -= new global::System.EventHandler(txt_Enter);
            }
            _txtCustCd = value;
            if (_txtCustCd != null)
            {
                _txtCustCd.KeyDown += new global::System.Windows.Forms.KeyEventHandler(ymd_KeyDown);
                _txtCustCd.Enter += new global::System.EventHandler(txt_Enter);
            }
        }
    }

    private global::System.Windows.Forms.Button btnPickCust
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        get
        {
            return _btnPickCust;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (_btnPickCust != null)
            {
                _btnPickCust.Click -= new global::System.EventHandler(btnPickCust_Click);
            }
            _btnPickCust = value;
            if (_btnPickCust != null)
            {
                _btnPickCust.Click += new global::System.EventHandler(btnPickCust_Click);
            }
        }
    }

    private global::System.Windows.Forms.DataGridView dgv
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
}
