using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;


namespace SylaFen;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public partial class frmSALE001 : Form
{
	private IContainer components;

	private ToolStrip _tsMain;

	private ToolStripButton _btnSearch;

	private ToolStripButton _btnPrint;

	private ToolStripButton _btnExcel;

	private ToolStripButton _btnPrintSetup;

	private ToolStripButton _btnClose;

	private Panel pnlSearch;

	private TextBox _txtYY;

	private TextBox _txtMM;

	private TextBox _txtDD;

	private Button _btnDatePick;

	private TextBox _txtCustNm;

	private TextBox _txtCustCd;

	private Button _btnPickCust;

	private DataGridView _dgv;

	private DataGridView _dgvHap;

	private Splitter splitter;

	private StatusStrip stBar;

	private ToolStripStatusLabel lblStatus;

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	internal SalesScope Scope { get; set; } = SalesScope.ForUser();

	protected virtual void ApplyScope()
	{
		Scope.LockCustInputs(txtCustNm, txtCustCd, btnPickCust);
	}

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

	private void InitializeComponent_Impl()
	{
		tsMain = new ToolStrip();
		btnSearch = new ToolStripButton();
		btnPrint = new ToolStripButton();
		btnExcel = new ToolStripButton();
		btnPrintSetup = new ToolStripButton();
		btnClose = new ToolStripButton();
		pnlSearch = new Panel();
		txtYY = new TextBox();
		txtMM = new TextBox();
		txtDD = new TextBox();
		btnDatePick = new Button();
		txtCustNm = new TextBox();
		txtCustCd = new TextBox();
		btnPickCust = new Button();
		dgv = new DataGridView();
		dgvHap = new DataGridView();
		splitter = new Splitter();
		stBar = new StatusStrip();
		lblStatus = new ToolStripStatusLabel();
		SuspendLayout();
		base.Text = "매출일보";
		base.Tag = "FRMSALE001";
		BackColor = Color.FromArgb(240, 242, 248);
		base.AutoScaleMode = AutoScaleMode.None;
		MinimumSize = new Size(1100, 700);
		base.KeyPreview = true;
		base.Size = new Size(1300, 800);
		tsMain.BackColor = Color.FromArgb(51, 68, 100);
		tsMain.GripStyle = ToolStripGripStyle.Hidden;
		tsMain.ImageScalingSize = new Size(20, 20);
		tsMain.Renderer = new DarkRenderer();
		SetTsBtn(btnSearch, "조회(F6)", Ic("S"), TbColorSearch);
		SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), TbColorPrint);
		SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), TbColorExcel);
		SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), TbColorPrintSetup);
		SetTsBtn(btnClose, "종료(ESC)", Ic("X"), TbColorClose);
		tsMain.Items.AddRange(new ToolStripItem[7] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });
		pnlSearch.Dock = DockStyle.Top;
		pnlSearch.Height = 48;
		pnlSearch.BackColor = SaleReportHelper.PanelBg;
		SaleReportHelper.PlaceDateInline(pnlSearch, "매출일", 0, 1, 23, txtYY, txtMM, txtDD, btnDatePick);
		SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 152, 1, 23, txtCustNm, txtCustCd, btnPickCust, 260, 60, false);
		ConfigureCommonGrid(dgvHap, 30);
		dgvHap.Dock = DockStyle.Bottom;
		dgvHap.Height = 88;
		dgvHap.Columns.Add(new DataGridViewTextBoxColumn
		{
			HeaderText = "구분",
			Width = 60,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = DataGridViewContentAlignment.MiddleCenter,
				BackColor = Color.FromArgb(230, 235, 248)
			}
		});
		dgvHap.Columns.Add(new DataGridViewTextBoxColumn
		{
			HeaderText = "전미수",
			Width = 130,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = DataGridViewContentAlignment.MiddleRight
			}
		});
		dgvHap.Columns.Add(new DataGridViewTextBoxColumn
		{
			HeaderText = "공급가",
			Width = 130,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = DataGridViewContentAlignment.MiddleRight
			}
		});
		dgvHap.Columns.Add(new DataGridViewTextBoxColumn
		{
			HeaderText = "부가세",
			Width = 110,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = DataGridViewContentAlignment.MiddleRight
			}
		});
		dgvHap.Columns.Add(new DataGridViewTextBoxColumn
		{
			HeaderText = "매출합",
			Width = 130,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = DataGridViewContentAlignment.MiddleRight
			}
		});
		dgvHap.Columns.Add(new DataGridViewTextBoxColumn
		{
			HeaderText = "반품",
			Width = 110,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = DataGridViewContentAlignment.MiddleRight
			}
		});
		dgvHap.Columns.Add(new DataGridViewTextBoxColumn
		{
			HeaderText = "수금",
			Width = 130,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = DataGridViewContentAlignment.MiddleRight
			}
		});
		dgvHap.Columns.Add(new DataGridViewTextBoxColumn
		{
			HeaderText = "할인",
			Width = 110,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = DataGridViewContentAlignment.MiddleRight
			}
		});
		dgvHap.Columns.Add(new DataGridViewTextBoxColumn
		{
			HeaderText = "현미수",
			Width = 140,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = DataGridViewContentAlignment.MiddleRight,
				ForeColor = Color.Black,
				Font = new Font("굴림", 10f, FontStyle.Bold)
			}
		});
		dgvHap.DefaultCellStyle.ForeColor = Color.Black;
		splitter.Dock = DockStyle.Bottom;
		splitter.Height = 4;
		splitter.BackColor = Color.FromArgb(180, 190, 220);
		ConfigureCommonGrid(dgv, 30);
		dgv.Dock = DockStyle.Fill;
		dgv.Columns.Add(NewCol("품번", 80, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("품명", 220, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("규격", 80, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("단위", 70, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("박스수", 60, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("낱개수", 60, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("총수량", 70, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("박스가", 80, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("낱개가", 80, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("금액", 110, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("구분", 60, ContentAlignment.MiddleCenter));
		dgv.Columns.Add(NewCol("과세", 50, ContentAlignment.MiddleCenter));
		dgv.Columns.Add(NewCol("참고사항", 180, ContentAlignment.MiddleRight));
		ApplyQtyGroupHeader(dgv);
		dgv.DefaultCellStyle.ForeColor = Color.Black;
		stBar.BackColor = Color.FromArgb(51, 68, 100);
		stBar.SizingGrip = false;
		lblStatus.ForeColor = Color.White;
		lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
		lblStatus.AutoSize = true;
		lblStatus.Spring = true;
		lblStatus.TextAlign = ContentAlignment.MiddleLeft;
		stBar.Items.Add(lblStatus);
		base.Controls.Add(dgv);
		base.Controls.Add(splitter);
		base.Controls.Add(dgvHap);
		base.Controls.Add(pnlSearch);
		base.Controls.Add(tsMain);
		base.Controls.Add(stBar);
		DateInputFormatter.Attach(txtYY, txtMM, txtDD);
		ResumeLayout(false);
		PerformLayout();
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

	private TextBox txtYY
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtYY;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_txtYY != null)
			{
				_txtYY.KeyDown -= txtYY_KeyDown;
				_txtYY.Enter -= txt_Enter;
			}
			_txtYY = value;
			if (_txtYY != null)
			{
				_txtYY.KeyDown += txtYY_KeyDown;
				_txtYY.Enter += txt_Enter;
			}
		}
	}

	private TextBox txtMM
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtMM;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_txtMM != null)
			{
				_txtMM.KeyDown -= txtMM_KeyDown;
				_txtMM.Enter -= txt_Enter;
			}
			_txtMM = value;
			if (_txtMM != null)
			{
				_txtMM.KeyDown += txtMM_KeyDown;
				_txtMM.Enter += txt_Enter;
			}
		}
	}

	private TextBox txtDD
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtDD;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_txtDD != null)
			{
				_txtDD.KeyDown -= txtDD_KeyDown;
				_txtDD.Enter -= txt_Enter;
			}
			_txtDD = value;
			if (_txtDD != null)
			{
				_txtDD.KeyDown += txtDD_KeyDown;
				_txtDD.Enter += txt_Enter;
			}
		}
	}

	private Button btnDatePick
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnDatePick;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_btnDatePick = value;
		}
	}

	private TextBox txtCustNm
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtCustNm;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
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

	private TextBox txtCustCd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtCustCd;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_txtCustCd != null)
			{
				_txtCustCd.KeyDown -= txtCustCd_KeyDown;
				_txtCustCd.Enter -= txt_Enter;
			}
			_txtCustCd = value;
			if (_txtCustCd != null)
			{
				_txtCustCd.KeyDown += txtCustCd_KeyDown;
				_txtCustCd.Enter += txt_Enter;
			}
		}
	}

	private Button btnPickCust
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnPickCust;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnPickCust != null)
			{
				_btnPickCust.Click -= btnPickCust_Click;
			}
			_btnPickCust = value;
			if (_btnPickCust != null)
			{
				_btnPickCust.Click += btnPickCust_Click;
			}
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
}
