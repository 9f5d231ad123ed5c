using System.ComponentModel;
using System.Diagnostics;

namespace SylaFen
{
    public partial class frmCHUL20 : Form
    {
        [DebuggerNonUserCode()]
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

        private IContainer components;

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        private ToolStrip _tsMain;
        private ToolStrip tsMain
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _tsMain;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _tsMain = value; }
        }

        private ToolStripButton _btnSearch;
        private ToolStripButton btnSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnSearch;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null)
                    _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null)
                    _btnSearch.Click += btnSearch_Click;
            }
        }

        private ToolStripButton _btnPrint;
        private ToolStripButton btnPrint
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPrint;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null)
                    _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null)
                    _btnPrint.Click += btnPrint_Click;
            }
        }

        private ToolStripButton _btnExcel;
        private ToolStripButton btnExcel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnExcel;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null)
                    _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null)
                    _btnExcel.Click += btnExcel_Click;
            }
        }

        private ToolStripButton _btnPrintSetup;
        private ToolStripButton btnPrintSetup
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPrintSetup;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null)
                    _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null)
                    _btnPrintSetup.Click += btnPrintSetup_Click;
            }
        }

        private ToolStripButton _btnClose;
        private ToolStripButton btnClose
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnClose;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null)
                    _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null)
                    _btnClose.Click += btnClose_Click;
            }
        }

        private Panel pnlSearch;
        private TextBox _txtStYY;
        private TextBox txtStYY
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtStYY;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStYY != null)
                {
                    _txtStYY.KeyDown -= ymd_KeyDown;
                    _txtStYY.Enter -= txt_Enter;
                }
                _txtStYY = value;
                if (_txtStYY != null)
                {
                    _txtStYY.KeyDown += ymd_KeyDown;
                    _txtStYY.Enter += txt_Enter;
                }
            }
        }

        private TextBox _txtStMM;
        private TextBox txtStMM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtStMM;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStMM != null)
                {
                    _txtStMM.KeyDown -= ymd_KeyDown;
                    _txtStMM.Enter -= txt_Enter;
                }
                _txtStMM = value;
                if (_txtStMM != null)
                {
                    _txtStMM.KeyDown += ymd_KeyDown;
                    _txtStMM.Enter += txt_Enter;
                }
            }
        }

        private TextBox _txtStDD;
        private TextBox txtStDD
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtStDD;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStDD != null)
                {
                    _txtStDD.KeyDown -= ymd_KeyDown;
                    _txtStDD.Enter -= txt_Enter;
                }
                _txtStDD = value;
                if (_txtStDD != null)
                {
                    _txtStDD.KeyDown += ymd_KeyDown;
                    _txtStDD.Enter += txt_Enter;
                }
            }
        }

        private TextBox _txtEdYY;
        private TextBox txtEdYY
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtEdYY;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdYY != null)
                {
                    _txtEdYY.KeyDown -= ymd_KeyDown;
                    _txtEdYY.Enter -= txt_Enter;
                }
                _txtEdYY = value;
                if (_txtEdYY != null)
                {
                    _txtEdYY.KeyDown += ymd_KeyDown;
                    _txtEdYY.Enter += txt_Enter;
                }
            }
        }

        private TextBox _txtEdMM;
        private TextBox txtEdMM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtEdMM;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdMM != null)
                {
                    _txtEdMM.KeyDown -= ymd_KeyDown;
                    _txtEdMM.Enter -= txt_Enter;
                }
                _txtEdMM = value;
                if (_txtEdMM != null)
                {
                    _txtEdMM.KeyDown += ymd_KeyDown;
                    _txtEdMM.Enter += txt_Enter;
                }
            }
        }

        private TextBox _txtEdDD;
        private TextBox txtEdDD
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtEdDD;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdDD != null)
                {
                    _txtEdDD.KeyDown -= ymd_KeyDown;
                    _txtEdDD.Enter -= txt_Enter;
                }
                _txtEdDD = value;
                if (_txtEdDD != null)
                {
                    _txtEdDD.KeyDown += ymd_KeyDown;
                    _txtEdDD.Enter += txt_Enter;
                }
            }
        }

        private Button _btnStPick;
        private Button btnStPick
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnStPick;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _btnStPick = value; }
        }

        private Button _btnEdPick;
        private Button btnEdPick
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnEdPick;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _btnEdPick = value; }
        }

        private TextBox _txtCustNm;
        private TextBox txtCustNm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtCustNm;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown -= txtCustNm_KeyDown;
                    _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                    _txtCustNm.Enter -= txt_Enter;
                }
                _txtCustNm = value;
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown += txtCustNm_KeyDown;
                    _txtCustNm.TextChanged += txtCustNm_TextChanged;
                    _txtCustNm.Enter += txt_Enter;
                }
            }
        }

        private TextBox _txtCustCd;
        private TextBox txtCustCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _txtCustCd;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustCd != null)
                {
                    _txtCustCd.KeyDown -= ymd_KeyDown;
                    _txtCustCd.Enter -= txt_Enter;
                }
                _txtCustCd = value;
                if (_txtCustCd != null)
                {
                    _txtCustCd.KeyDown += ymd_KeyDown;
                    _txtCustCd.Enter += txt_Enter;
                }
            }
        }

        private Button _btnPickCust;
        private Button btnPickCust
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _btnPickCust;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickCust != null)
                    _btnPickCust.Click -= btnPickCust_Click;
                _btnPickCust = value;
                if (_btnPickCust != null)
                    _btnPickCust.Click += btnPickCust_Click;
            }
        }

        private ComboBox _cboBuse;
        private ComboBox cboBuse
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _cboBuse;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _cboBuse = value; }
        }

        private DataGridView _dgv;
        private DataGridView dgv
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get => _dgv;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set { _dgv = value; }
        }

        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
    }
}
