using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen;

public partial class frmPRO004
{
	private IContainer components;

	private ToolStrip _tsMain;

	private ToolStripButton _btnSearch;

	private ToolStripButton _btnPrint;

	private ToolStripButton _btnExcel;

	private ToolStripButton _btnPrintSetup;

	private ToolStripButton _btnClose;

	private Panel pnlSearch;

	private TextBox _txtStYY;

	private TextBox _txtStMM;

	private TextBox _txtStDD;

	private Button _btnStPick;

	private TextBox _txtEdYY;

	private TextBox _txtEdMM;

	private TextBox _txtEdDD;

	private Button _btnEdPick;

	private ComboBox _cboBuseCd;

	private ComboBox _cboCarCd;

	private TextBox _txtJpNm;

	private TextBox _txtJpCd;

	private Button _btnPickJp;

	private DataGridView _dgvHap;

	private DataGridView _dgv;

	private StatusStrip stBar;

	private ToolStripStatusLabel lblStatus;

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
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnExcel;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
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
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnPrintSetup;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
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
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnClose;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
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

	private TextBox txtStYY
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtStYY;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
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

	private TextBox txtStMM
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtStMM;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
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

	private TextBox txtStDD
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtStDD;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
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

	private Button btnStPick
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnStPick;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_btnStPick = value;
		}
	}

	private TextBox txtEdYY
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtEdYY;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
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

	private TextBox txtEdMM
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtEdMM;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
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

	private TextBox txtEdDD
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtEdDD;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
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

	private Button btnEdPick
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnEdPick;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_btnEdPick = value;
		}
	}

	private ComboBox cboBuseCd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboBuseCd;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboBuseCd = value;
		}
	}

	private ComboBox cboCarCd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboCarCd;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboCarCd = value;
		}
	}

	private TextBox txtJpNm
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtJpNm;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_txtJpNm != null)
			{
				_txtJpNm.KeyDown -= txtJpNm_KeyDown;
				_txtJpNm.TextChanged -= txtJpNm_TextChanged;
				_txtJpNm.Enter -= txt_Enter;
			}
			_txtJpNm = value;
			if (_txtJpNm != null)
			{
				_txtJpNm.KeyDown += txtJpNm_KeyDown;
				_txtJpNm.TextChanged += txtJpNm_TextChanged;
				_txtJpNm.Enter += txt_Enter;
			}
		}
	}

	private TextBox txtJpCd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtJpCd;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_txtJpCd != null)
			{
				_txtJpCd.KeyDown -= ymd_KeyDown;
				_txtJpCd.Enter -= txt_Enter;
			}
			_txtJpCd = value;
			if (_txtJpCd != null)
			{
				_txtJpCd.KeyDown += ymd_KeyDown;
				_txtJpCd.Enter += txt_Enter;
			}
		}
	}

	private Button btnPickJp
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnPickJp;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnPickJp != null)
			{
				_btnPickJp.Click -= btnPickJp_Click;
			}
			_btnPickJp = value;
			if (_btnPickJp != null)
			{
				_btnPickJp.Click += btnPickJp_Click;
			}
		}
	}

	private DataGridView dgvHap
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _dgvHap;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_dgvHap = value;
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
			_dgv = value;
		}
	}

	/// <summary>
	/// 컨테이너·컨트롤 자원 해제
	/// </summary>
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
}
