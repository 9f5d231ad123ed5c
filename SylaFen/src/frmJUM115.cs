/*
 * Purchase-order entry form. The user sets an order date, picks a supplier and a slip number, and
 * ProSearch reads that slip's lines from WJ115 into the grid. If the slip has no lines, ProSearch
 * fills the grid with the supplier's active products, each with a quantity suggested from stock
 * and sales that ProSearchStock and AccumStock gather from WJ190 and WJ310. Single lines are added
 * through the product search, where ProCurJaego computes the same figures for one centre and
 * leaves them in _lastStock for AddRow to copy. ProSave writes the grid back by row sequence,
 * pricing each line through ProDangaSearch, and then searches again; ProDelete removes the whole
 * slip. _suppressJun keeps code changes to the slip-number combo from starting a search, and the
 * window bounds are kept in the current user's registry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen;

[DesignerGenerated]
public class frmJUM115 : Form
{
	/// <summary>
	/// Receives the single row of ProSearch's TOP 1 header query. Dapper matches the SQL aliases
	/// sacd, center and buse to these property names, so a renamed property stays null unless the
	/// alias is renamed with it.
	/// </summary>
	private sealed class HdrRow
	{
		public string sacd { get; set; }

		public string center { get; set; }

		public string buse { get; set; }
	}

	/// <summary>
	/// One grid line as read by ProSearch's line query, matched by column alias. Quantities are
	/// nullable because the SQL sums give NULL when any part is NULL; FmtN shows such values as
	/// blank.
	/// </summary>
	private sealed class LineRow
	{
		public string jpcd { get; set; }

		public string barcode { get; set; }

		public string jpnm { get; set; }

		public string unit { get; set; }

		public string danwi020 { get; set; }

		public string gubun { get; set; }

		public string danwi115 { get; set; }

		public decimal? junea3 { get; set; }

		public decimal? junea2 { get; set; }

		public decimal? junea1 { get; set; }

		public decimal? junpea { get; set; }

		public decimal? junea { get; set; }

		public decimal? hunea { get; set; }

		public decimal? dangea { get; set; }

		public decimal? soea { get; set; }

		public decimal? orea { get; set; }

		public decimal? outea { get; set; }

		public string outymd { get; set; }

		public decimal? ea { get; set; }

		public string inymd { get; set; }

		public string vatgb { get; set; }

		public string ormemo { get; set; }

		public string outmemo { get; set; }
	}

	/// <summary>
	/// Paints the toolbar with DarkColors so the professional renderer keeps the same dark blue as
	/// tsMain.BackColor.
	/// </summary>
	private sealed class DarkRenderer : ToolStripProfessionalRenderer
	{
		public DarkRenderer()
			: base(new DarkColors())
		{
		}
	}

	/// <summary>
	/// All four overrides return the same colour, so the toolbar background is flat rather than a
	/// gradient.
	/// </summary>
	private sealed class DarkColors : ProfessionalColorTable
	{
		public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);

		public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);

		public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);

		public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
	}

	/// <summary>
	/// Stock and sales totals for one product. AccumStock adds to M3 through DangSale once per
	/// centre, and the callers then derive Avg, So and Ord from those sums. default(StockCalc)
	/// starts every field at zero.
	/// </summary>
	private struct StockCalc
	{
		public decimal M3;

		public decimal M2;

		public decimal M1;

		public decimal Avg;

		public decimal PrevSale;

		public decimal Hun;

		public decimal DangSale;

		public decimal So;

		public decimal Ord;
	}

	/// <summary>
	/// Registry key under HKEY_CURRENT_USER where SaveSettings writes the window bounds and
	/// RestoreSettings reads them back.
	/// </summary>
	private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmJUM115";

	/// <summary>
	/// Stays false until the first Shown event. Until then Form_Resize does not save bounds and
	/// cboJUNNO_SelectedIndexChanged does not search.
	/// </summary>
	private bool _formShown;

	/// <summary>
	/// True while code rewrites cboJUNNO, so the index changes this causes do not start a search.
	/// </summary>
	private bool _suppressJun;

	/// <summary>
	/// Grid column positions in the order InitializeComponent adds the columns. Cells elsewhere are
	/// read by the same literal numbers, for example 15 for the order quantity, 17 for the delivery
	/// date and 19 for the receipt date, so adding a column means updating those numbers too.
	/// </summary>
	private const int G_JPCD = 0;

	private const int G_BAR = 1;

	private const int G_JPNM = 2;

	private const int G_UNIT = 3;

	private const int G_DANWI020 = 4;

	private const int G_GUBUN = 5;

	private const int G_DANWI = 6;

	private const int G_M3 = 7;

	private const int G_M2 = 8;

	private const int G_M1 = 9;

	private const int G_AVG = 10;

	private const int G_PREVSALE = 11;

	private const int G_HUN = 12;

	private const int G_DANGSALE = 13;

	private const int G_SO = 14;

	private const int G_OR = 15;

	private const int G_OUT = 16;

	private const int G_OUTYMD = 17;

	private const int G_IB = 18;

	private const int G_INYMD = 19;

	private const int G_VATGB = 20;

	private const int G_MEMO = 21;

	/// <summary>
	/// Stock figures from the last product search. AddRow copies them into the history columns of
	/// the row it adds, and ClearEntry resets them to zero.
	/// </summary>
	private StockCalc _lastStock;

	private ToolStrip _tsMain;

	private ToolStripButton _btnSearch;

	private ToolStripButton _btnSave;

	private ToolStripButton _btnDelete;

	private ToolStripButton _btnPrint;

	private ToolStripButton _btnExcel;

	private ToolStripButton _btnSettings;

	private ToolStripButton _btnClose;

	private IContainer components;

	private Panel pnlHdr;

	private TextBox _txtYY;

	private TextBox _txtMM;

	private TextBox _txtDD;

	private TextBox _txtCustNm;

	private TextBox _txtCustCd;

	private Button _btnPickCust;

	private ComboBox _cboDanGb;

	private ComboBox _cboJUNNO;

	private ComboBox _cboCENTER;

	private ComboBox _cboBuse;

	private ComboBox _cboSacd;

	private Label lblCustMg;

	private TextBox _txtJpCd;

	private TextBox _txtJEPUM;

	private Button _btnPickJp;

	private TextBox _txtUNIT;

	private TextBox _txtJpDanwi;

	private ComboBox _cboGUBUN;

	private ComboBox _cboDANWI;

	private TextBox _txtSoQty;

	private TextBox _txtOrQty;

	private TextBox _txtVatGb;

	private TextBox _txtMEMO;

	private Button _btnAdd;

	private DataGridView _dgv;

	private StatusStrip stBar;

	private ToolStripStatusLabel lblStatus;

	/// <summary>
	/// Each map goes from a code to its combo text "code name". SelectByCode uses it to select an
	/// item from a code, and CodeOf reverses the step by taking the text before the first space.
	/// </summary>
	private Dictionary<string, string> _centerMap = new Dictionary<string, string>();

	private Dictionary<string, string> _buseMap = new Dictionary<string, string>();

	private Dictionary<string, string> _saMap = new Dictionary<string, string>();

	/// <summary>
	/// Tax type of the last product picked. AddRow reduces it to 과세 or 면세.
	/// </summary>
	private string _jpVatGb = "과세";

	/// <summary>
	/// Shared fonts for captions (AddLbl) and input boxes (StyleTb, StyleCbo); they are static so
	/// every control uses the same instances.
	/// </summary>
	private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);

	private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);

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

	/// <summary>
	/// Each of these designer-style properties removes the click handler from the old control and
	/// attaches it to the new one. Assigning the controls in InitializeComponent is therefore what
	/// wires the events.
	/// </summary>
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
			EventHandler handler = btnSearch_Click;
			ToolStripButton btnSearch = _btnSearch;
			if (btnSearch != null)
			{
				btnSearch.Click -= handler;
			}
			_btnSearch = value;
			btnSearch = _btnSearch;
			if (btnSearch != null)
			{
				btnSearch.Click += handler;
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
			EventHandler handler = btnSave_Click;
			ToolStripButton btnSave = _btnSave;
			if (btnSave != null)
			{
				btnSave.Click -= handler;
			}
			_btnSave = value;
			btnSave = _btnSave;
			if (btnSave != null)
			{
				btnSave.Click += handler;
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
			EventHandler handler = btnDelete_Click;
			ToolStripButton btnDelete = _btnDelete;
			if (btnDelete != null)
			{
				btnDelete.Click -= handler;
			}
			_btnDelete = value;
			btnDelete = _btnDelete;
			if (btnDelete != null)
			{
				btnDelete.Click += handler;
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
			EventHandler handler = btnPrint_Click;
			ToolStripButton btnPrint = _btnPrint;
			if (btnPrint != null)
			{
				btnPrint.Click -= handler;
			}
			_btnPrint = value;
			btnPrint = _btnPrint;
			if (btnPrint != null)
			{
				btnPrint.Click += handler;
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
			EventHandler handler = btnExcel_Click;
			ToolStripButton btnExcel = _btnExcel;
			if (btnExcel != null)
			{
				btnExcel.Click -= handler;
			}
			_btnExcel = value;
			btnExcel = _btnExcel;
			if (btnExcel != null)
			{
				btnExcel.Click += handler;
			}
		}
	}

	private ToolStripButton btnSettings
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnSettings;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler handler = btnSettings_Click;
			ToolStripButton btnSettings = _btnSettings;
			if (btnSettings != null)
			{
				btnSettings.Click -= handler;
			}
			_btnSettings = value;
			btnSettings = _btnSettings;
			if (btnSettings != null)
			{
				btnSettings.Click += handler;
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
			EventHandler handler = btnClose_Click;
			ToolStripButton btnClose = _btnClose;
			if (btnClose != null)
			{
				btnClose.Click -= handler;
			}
			_btnClose = value;
			btnClose = _btnClose;
			if (btnClose != null)
			{
				btnClose.Click += handler;
			}
		}
	}

	/// <summary>
	/// The three date boxes share ymd_KeyDown, which tells them apart by reference.
	/// </summary>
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
			KeyEventHandler keyHandler = ymd_KeyDown;
			TextBox txtYY = _txtYY;
			if (txtYY != null)
			{
				txtYY.KeyDown -= keyHandler;
			}
			_txtYY = value;
			txtYY = _txtYY;
			if (txtYY != null)
			{
				txtYY.KeyDown += keyHandler;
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
			KeyEventHandler keyHandler = ymd_KeyDown;
			TextBox txtMM = _txtMM;
			if (txtMM != null)
			{
				txtMM.KeyDown -= keyHandler;
			}
			_txtMM = value;
			txtMM = _txtMM;
			if (txtMM != null)
			{
				txtMM.KeyDown += keyHandler;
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
			KeyEventHandler keyHandler = ymd_KeyDown;
			TextBox txtDD = _txtDD;
			if (txtDD != null)
			{
				txtDD.KeyDown -= keyHandler;
			}
			_txtDD = value;
			txtDD = _txtDD;
			if (txtDD != null)
			{
				txtDD.KeyDown += keyHandler;
			}
		}
	}

	/// <summary>
	/// Two handlers are wired here: Enter or F1 starts the supplier search, and any text change
	/// clears the supplier code.
	/// </summary>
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
			KeyEventHandler keyHandler = txtCustNm_KeyDown;
			EventHandler handler = txtCustNm_TextChanged;
			TextBox txtCustNm = _txtCustNm;
			if (txtCustNm != null)
			{
				txtCustNm.KeyDown -= keyHandler;
				txtCustNm.TextChanged -= handler;
			}
			_txtCustNm = value;
			txtCustNm = _txtCustNm;
			if (txtCustNm != null)
			{
				txtCustNm.KeyDown += keyHandler;
				txtCustNm.TextChanged += handler;
			}
		}
	}

	/// <summary>
	/// Has no events. Only DoCustSearch fills the code, and txtCustNm_TextChanged and ProDelete
	/// clear it.
	/// </summary>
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
			_txtCustCd = value;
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
			EventHandler handler = btnPickCust_Click;
			Button btnPickCust = _btnPickCust;
			if (btnPickCust != null)
			{
				btnPickCust.Click -= handler;
			}
			_btnPickCust = value;
			btnPickCust = _btnPickCust;
			if (btnPickCust != null)
			{
				btnPickCust.Click += handler;
			}
		}
	}

	private ComboBox cboDanGb
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboDanGb;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboDanGb = value;
		}
	}

	/// <summary>
	/// The editable slip-number combo. Picking from the list searches at once, while Enter after
	/// typing is handled in cboJUNNO_KeyDown.
	/// </summary>
	private ComboBox cboJUNNO
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboJUNNO;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler handler = cboJUNNO_SelectedIndexChanged;
			KeyEventHandler keyHandler = cboJUNNO_KeyDown;
			ComboBox cboJUNNO = _cboJUNNO;
			if (cboJUNNO != null)
			{
				cboJUNNO.SelectedIndexChanged -= handler;
				cboJUNNO.KeyDown -= keyHandler;
			}
			_cboJUNNO = value;
			cboJUNNO = _cboJUNNO;
			if (cboJUNNO != null)
			{
				cboJUNNO.SelectedIndexChanged += handler;
				cboJUNNO.KeyDown += keyHandler;
			}
		}
	}

	private ComboBox cboCENTER
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboCENTER;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboCENTER = value;
		}
	}

	private ComboBox cboBuse
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboBuse;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboBuse = value;
		}
	}

	private ComboBox cboSacd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboSacd;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboSacd = value;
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
			_txtJpCd = value;
		}
	}

	private TextBox txtJEPUM
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtJEPUM;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			KeyEventHandler keyHandler = txtJEPUM_KeyDown;
			TextBox txtJEPUM = _txtJEPUM;
			if (txtJEPUM != null)
			{
				txtJEPUM.KeyDown -= keyHandler;
			}
			_txtJEPUM = value;
			txtJEPUM = _txtJEPUM;
			if (txtJEPUM != null)
			{
				txtJEPUM.KeyDown += keyHandler;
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
			EventHandler handler = btnPickJp_Click;
			Button btnPickJp = _btnPickJp;
			if (btnPickJp != null)
			{
				btnPickJp.Click -= handler;
			}
			_btnPickJp = value;
			btnPickJp = _btnPickJp;
			if (btnPickJp != null)
			{
				btnPickJp.Click += handler;
			}
		}
	}

	private TextBox txtUNIT
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtUNIT;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_txtUNIT = value;
		}
	}

	private TextBox txtJpDanwi
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtJpDanwi;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_txtJpDanwi = value;
		}
	}

	private ComboBox cboGUBUN
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboGUBUN;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboGUBUN = value;
		}
	}

	private ComboBox cboDANWI
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboDANWI;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboDANWI = value;
		}
	}

	private TextBox txtSoQty
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtSoQty;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			KeyEventHandler keyHandler = txtSoQty_KeyDown;
			TextBox txtSoQty = _txtSoQty;
			if (txtSoQty != null)
			{
				txtSoQty.KeyDown -= keyHandler;
			}
			_txtSoQty = value;
			txtSoQty = _txtSoQty;
			if (txtSoQty != null)
			{
				txtSoQty.KeyDown += keyHandler;
			}
		}
	}

	private TextBox txtOrQty
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtOrQty;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			KeyEventHandler keyHandler = txtOrQty_KeyDown;
			TextBox txtOrQty = _txtOrQty;
			if (txtOrQty != null)
			{
				txtOrQty.KeyDown -= keyHandler;
			}
			_txtOrQty = value;
			txtOrQty = _txtOrQty;
			if (txtOrQty != null)
			{
				txtOrQty.KeyDown += keyHandler;
			}
		}
	}

	private TextBox txtVatGb
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtVatGb;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_txtVatGb = value;
		}
	}

	private TextBox txtMEMO
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtMEMO;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			KeyEventHandler keyHandler = txtMEMO_KeyDown;
			TextBox txtMEMO = _txtMEMO;
			if (txtMEMO != null)
			{
				txtMEMO.KeyDown -= keyHandler;
			}
			_txtMEMO = value;
			txtMEMO = _txtMEMO;
			if (txtMEMO != null)
			{
				txtMEMO.KeyDown += keyHandler;
			}
		}
	}

	private Button btnAdd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnAdd;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			EventHandler handler = btnAdd_Click;
			Button btnAdd = _btnAdd;
			if (btnAdd != null)
			{
				btnAdd.Click -= handler;
			}
			_btnAdd = value;
			btnAdd = _btnAdd;
			if (btnAdd != null)
			{
				btnAdd.Click += handler;
			}
		}
	}

	/// <summary>
	/// The Delete key removes the current row from the grid through dgv_KeyDown.
	/// </summary>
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
			KeyEventHandler keyHandler = dgv_KeyDown;
			DataGridView dgv = _dgv;
			if (dgv != null)
			{
				dgv.KeyDown -= keyHandler;
			}
			_dgv = value;
			dgv = _dgv;
			if (dgv != null)
			{
				dgv.KeyDown += keyHandler;
			}
		}
	}

	/// <summary>
	/// InitializeComponent runs first so that every control exists before the lifecycle handlers
	/// that use it are attached.
	/// </summary>
	public frmJUM115()
	{
		InitializeComponent();
		Load += Form_Load;
		Shown += Form_Shown;
		FormClosed += Form_FormClosed;
		Resize += Form_Resize;
	}

	/// <summary>
	/// Order matters. LoadCombos must fill cboGUBUN and cboDANWI before InitDefaults sets
	/// SelectedIndex to 0, which would throw on an empty combo.
	/// </summary>
	private void Form_Load(object sender, EventArgs e)
	{
		RestoreSettings();
		LoadCombos();
		InitDefaults();
	}

	/// <summary>
	/// Focus starts on the year box because Enter moves from there through month, day and supplier
	/// name.
	/// </summary>
	private void Form_Shown(object sender, EventArgs e)
	{
		_formShown = true;
		txtYY.Focus();
	}

	/// <summary>
	/// Bounds are not saved while minimized, because a minimized form does not report its restored
	/// position. The summary procedure then runs for centre "00", and the parent is asked to drop
	/// the menu tab with the same name as this form's Tag.
	/// </summary>
	private void Form_FormClosed(object sender, FormClosedEventArgs e)
	{
		if (base.WindowState != FormWindowState.Minimized)
			SaveSettings();
		try
		{
			using (Microsoft.Data.SqlClient.SqlConnection cn = DbHelper.GetMainConnection())
			{
				// Rebuilds the WJ310 summary for all centres ("00") on close; errors are swallowed
				// so closing never fails.
				cn.Execute("EXEC pg_WJ310_summary @S,@Y,@Ce,@U", new
				{
					S = AppGlobals.SaupCd,
					Y = Combine(),
					Ce = "00",
					U = AppGlobals.EmpCd
				}, commandTimeout: 300);
			}
		}
		catch
		{
		}
		(base.MdiParent as frmMain)?.RemoveMenuTab("FRMJUM115");
	}

	/// <summary>
	/// Saves bounds on every resize after the form is shown, so the last size is kept even if the
	/// form closes while minimized.
	/// </summary>
	private void Form_Resize(object sender, EventArgs e)
	{
		// Size and position are saved only after the first Shown, so layout during load does not
		// overwrite stored bounds.
		if (_formShown && base.WindowState != FormWindowState.Minimized)
		{
			SaveSettings();
		}
	}

	/// <summary>
	/// Function keys do the same things as the toolbar buttons. F6 searches at once; F8, F9 and F10
	/// ask first; F11 confirms through DeleteConfirm. Returning true marks the key as handled, so
	/// the focused control does not also receive it.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		switch (keyData)
		{
		case Keys.F6:
			ProSearch();
			return true;
		case Keys.F8:
			if (MessageBox.Show("저장 하겠습니까?", base.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				ProSave();
			}
			return true;
		case Keys.F9:
			if (MessageBox.Show("출력 하겠습니까?", base.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				DoPrint();
			}
			return true;
		case Keys.F10:
			if (MessageBox.Show("엑셀 변환 하겠습니까?", base.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				DoExcel();
			}
			return true;
		case Keys.F11:
			if (DeleteConfirm.Show("삭제 하겠습니까?", base.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				ProDelete();
			}
			return true;
		case Keys.F12:
			AppGlobals.ShowPrinterSetupDialog(this);
			return true;
		case Keys.Escape:
			Close();
			return true;
		default:
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}

	/// <summary>
	/// Splits today's date into the three boxes, for example 2024, 05 and 03, which Combine joins
	/// back into 20240503.
	/// </summary>
	private void InitDefaults()
	{
		DateTime now = DateTime.Now;
		txtYY.Text = now.ToString("yyyy");
		txtMM.Text = now.ToString("MM");
		txtDD.Text = now.ToString("dd");
		cboGUBUN.SelectedIndex = 0;
		cboDANWI.SelectedIndex = 0;
	}

	/// <summary>
	/// Every combo is cleared together with its map, so running this again leaves no duplicates.
	/// The blank first item is added before the database try block, so SelectedIndex 0 exists even
	/// when the queries fail.
	/// </summary>
	private void LoadCombos()
	{
		cboCENTER.Items.Clear();
		_centerMap.Clear();
		cboBuse.Items.Clear();
		_buseMap.Clear();
		cboSacd.Items.Clear();
		_saMap.Clear();
		cboCENTER.Items.Add("");
		cboBuse.Items.Add("");
		cboSacd.Items.Add("");
		cboDanGb.Items.Clear();
		// The grade letters A to H are the same set DangbCol accepts for price columns.
		cboDanGb.Items.AddRange(new string[9] { "", "A", "B", "C", "D", "E", "F", "G", "H" });
		cboGUBUN.Items.Clear();
		cboGUBUN.Items.AddRange(new string[4] { "매입", "반품", "폐기", "샘플" });
		cboDANWI.Items.Clear();
		cboDANWI.Items.AddRange(new string[2] { "EA", "BOX" });
		try
		{
			using Microsoft.Data.SqlClient.SqlConnection cn = DbHelper.GetMainConnection();
			FillCode(cn, cboCENTER, _centerMap, "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='M' ORDER BY code_010");
			FillCode(cn, cboBuse, _buseMap, "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='P' ORDER BY code_010");
			// Staff are listed by name rather than by code, which is why this list is filled here
			// and not through FillCode; the "code name" text is built the same way.
			List<(string, string)> list = cn.Query<(string, string)>("SELECT sacd_050, sanm_050 FROM WJ050 ORDER BY sanm_050 ASC").AsList();
			foreach (var item in list)
			{
				string display = (item.Item1 + " " + item.Item2).Trim();
				cboSacd.Items.Add(display);
				// If a code appears twice, the map keeps the first display text, but both items
				// stay in the combo.
				if (!_saMap.ContainsKey(item.Item1))
				{
					_saMap.Add(item.Item1, display);
				}
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmJUM115.LoadCombos", ex);
		}
		cboCENTER.SelectedIndex = 0;
		cboBuse.SelectedIndex = 0;
		cboSacd.SelectedIndex = 0;
		cboGUBUN.SelectedIndex = 0;
		cboDANWI.SelectedIndex = 0;
	}

	/// <summary>
	/// Adds one "code name" item per row. A null name leaves only the code after trimming, for
	/// example "01 " becomes "01".
	/// </summary>
	private void FillCode(Microsoft.Data.SqlClient.SqlConnection cn, ComboBox cbo, Dictionary<string, string> map, string sql)
	{
		foreach (var row in cn.Query<(string, string)>(sql).AsList())
		{
			string display = (row.Item1 + " " + row.Item2).Trim();
			cbo.Items.Add(display);
			if (!map.ContainsKey(row.Item1))
			{
				map.Add(row.Item1, display);
			}
		}
	}

	/// <summary>
	/// Selects the combo item for a code: a blank code picks the blank first item, and a known code
	/// picks its mapped "code name" text.
	/// </summary>
	private static void SelectByCode(ComboBox cbo, Dictionary<string, string> map, string code)
	{
		code = (code ?? "").Trim();
		if (code.Length == 0)
		{
			cbo.SelectedIndex = ((cbo.Items.Count > 0) ? 0 : (-1));
		}
		else if (map.TryGetValue(code, out var value))
		{
			cbo.SelectedItem = value;
		}
		else
		{
			// Codes not present in the map are added as raw items so CodeOf still returns them.
			map[code] = code;
			cbo.Items.Add(code);
			cbo.SelectedItem = code;
		}
	}

	/// <summary>
	/// Returns the code part of the combo text, for example "01 본사" gives "01", and blank text
	/// gives "". ProSave stores these codes, so the "code name" item format must be kept.
	/// </summary>
	private static string CodeOf(ComboBox cbo)
	{
		string s = (cbo.Text ?? "").Trim();
		if (s.Length == 0)
		{
			return "";
		}
		// Items are "code name"; the code is the text before the first space, or the whole text
		// when there is no space.
		int pos = s.IndexOf(' ');
		if (pos <= 0)
		{
			return s;
		}
		return s.Substring(0, pos);
	}

	/// <summary>
	/// Enter moves year to month, month to day, and day to the supplier name. SuppressKeyPress
	/// stops the key from reaching the text box.
	/// </summary>
	private void ymd_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode != Keys.Return)
		{
			return;
		}
		e.SuppressKeyPress = true;
		if (ReferenceEquals(sender, txtYY))
		{
			txtMM.Focus();
			txtMM.SelectAll();
		}
		else if (ReferenceEquals(sender, txtMM))
		{
			txtDD.Focus();
			txtDD.SelectAll();
		}
		else
		{
			txtCustNm.Focus();
			txtCustNm.SelectAll();
		}
	}

	/// <summary>
	/// Enter and F1 both open the supplier picker. F1 is also marked Handled so no other handler
	/// acts on it.
	/// </summary>
	private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
	{
		switch (e.KeyCode)
		{
		case Keys.Return:
			e.SuppressKeyPress = true;
			DoCustSearch();
			break;
		case Keys.F1:
			e.SuppressKeyPress = true;
			e.Handled = true;
			DoCustSearch();
			break;
		}
	}

	/// <summary>
	/// Any edit to the name invalidates the code. A name typed without confirming it through the
	/// picker leaves the code empty, and ProSearch and ProSave then refuse to run.
	/// </summary>
	private void txtCustNm_TextChanged(object sender, EventArgs e)
	{
		txtCustCd.Text = "";
	}

	private void btnPickCust_Click(object sender, EventArgs e)
	{
		DoCustSearch();
	}

	/// <summary>
	/// Needs a non-blank name. It clears the grid, opens the supplier picker, fills the header from
	/// the chosen supplier, loads the default staff and department, and rebuilds the slip-number
	/// list.
	/// </summary>
	private void DoCustSearch()
	{
		string name = (txtCustNm.Text ?? "").Trim();
		if (name.Length == 0)
		{
			txtCustNm.Focus();
			return;
		}
		try
		{
			dgv.Rows.Clear();
			// The grid is cleared before the picker opens, so cancelling still leaves an empty
			// grid.
			CustSearchResult cust = CustSearchHelper.Search(name, "매입처", "중단", this);
			if (cust == null)
			{
				return;
			}
			// The name is set before the code because setting the name fires TextChanged, which
			// clears the code; in the other order the code would be lost.
			txtCustNm.Text = cust.Sangho;
			txtCustCd.Text = cust.CustCd;
			// A supplier with no price grade uses grade A.
			cboDanGb.Text = (string.IsNullOrEmpty(cust.IbGb) ? "A" : cust.IbGb.Trim());
			SelectByCode(cboCENTER, _centerMap, cust.CenterCd);
			// The supplier class shown here becomes the product filter in DoJepumSearch unless F5
			// asks for all products.
			lblCustMg.Text = (cust.CustMg ?? "").Trim();
			LoadCustSaBuse(cust.CustCd);
			// Runs after txtCustCd is set, since ProMaxNo reads the supplier code from that box.
			ProMaxNo();
			cboJUNNO.Focus();
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmJUM115.DoCustSearch", ex);
		}
	}

	/// <summary>
	/// Selects the supplier's default staff and department from WJ030. With no row, Dapper returns
	/// a tuple of nulls and SelectByCode selects the blank items.
	/// </summary>
	private void LoadCustSaBuse(string custCd)
	{
		try
		{
			using Microsoft.Data.SqlClient.SqlConnection cn = DbHelper.GetMainConnection();
			(string, string) row = cn.QueryFirstOrDefault<(string, string)>("SELECT sacd_030, buse_030 FROM WJ030 WHERE custcd_030=@C", new
			{
				C = custCd
			});
			SelectByCode(cboSacd, _saMap, row.Item1);
			SelectByCode(cboBuse, _buseMap, row.Item2);
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmJUM115.LoadCustSaBuse", ex);
		}
	}

	/// <summary>
	/// Fills cboJUNNO with the slip numbers already saved for this site, date and supplier. The
	/// list is cleared even when no supplier is set, and the early return still passes through
	/// finally, which clears the flag.
	/// </summary>
	private void ProMaxNo()
	{
		string acYmd = Combine();
		string custCd = txtCustCd.Text.Trim();
		// Rebuilding the list and setting Text would fire SelectedIndexChanged and a search; the
		// flag is cleared in finally so later selections still search.
		_suppressJun = true;
		try
		{
			cboJUNNO.Items.Clear();
			if (custCd.Length == 0)
			{
				return;
			}
			using (Microsoft.Data.SqlClient.SqlConnection cn = DbHelper.GetMainConnection())
			{
				foreach (int junno in cn.Query<int>("SELECT junno_115 FROM WJ115 WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C GROUP BY junno_115 ORDER BY junno_115", new
				{
					S = AppGlobals.SaupCd,
					Y = acYmd,
					C = custCd
				}).AsList())
				{
					cboJUNNO.Items.Add(junno.ToString());
				}
				// The suggested slip number is MAX+1 for this site, date and supplier, or 1 when
				// none exist yet.
				int maxNo = cn.ExecuteScalar<int?>("SELECT MAX(junno_115) FROM WJ115 WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C", new
				{
					S = AppGlobals.SaupCd,
					Y = acYmd,
					C = custCd
				}) ?? 0;
				cboJUNNO.Text = (maxNo + 1).ToString();
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmJUM115.ProMaxNo", ex);
		}
		finally
		{
			_suppressJun = false;
		}
	}

	/// <summary>
	/// Typing into the editable combo does not change its index; only a pick from the list reaches
	/// this handler.
	/// </summary>
	private void cboJUNNO_SelectedIndexChanged(object sender, EventArgs e)
	{
		// Ignores index changes raised while the form loads or while the list is being refilled in
		// code.
		if (_formShown && !_suppressJun)
		{
			ProSearch();
		}
	}

	/// <summary>
	/// Focus moves to the product box in both cases, so Enter always continues to line entry.
	/// </summary>
	private void cboJUNNO_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			e.SuppressKeyPress = true;
			// Val of non-numeric text gives 0, so Enter only searches when a supplier and a
			// nonzero slip number are present.
			if (txtCustCd.Text.Trim().Length > 0 && (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJUNNO.Text ?? "").Trim())) != 0)
			{
				ProSearch();
				txtJEPUM.Focus();
			}
			else
			{
				txtJEPUM.Focus();
			}
		}
	}

	private void btnSearch_Click(object sender, EventArgs e)
	{
		ProSearch();
	}

	/// <summary>
	/// The slip number comes from the combo text through Val and rounding, for example "3" gives 3
	/// and blank gives 0. The supplier is checked before the date, so a missing supplier gets a
	/// message box while a bad date only updates the status bar.
	/// </summary>
	private void ProSearch()
	{
		string acYmd = Combine();
		string custCd = txtCustCd.Text.Trim();
		int junno = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJUNNO.Text ?? "").Trim()));
		if (custCd.Length == 0)
		{
			MessageBox.Show("매입거래처를 먼저 입력하세요.", base.Text);
			txtCustNm.Focus();
			return;
		}
		if (!IsYmd8(acYmd))
		{
			lblStatus.Text = "  발주일을 확인하세요 (YYYY/MM/DD)";
			return;
		}
		try
		{
			Cursor = Cursors.WaitCursor;
			// Layout is suspended while rows are added; the finally block resumes it even if a
			// query fails.
			dgv.SuspendLayout();
			dgv.Rows.Clear();
			// Headers are set before rows are loaded, so both saved slips and new prefills show
			// month labels for this date.
			SetPeriodHeaders(acYmd);
			using Microsoft.Data.SqlClient.SqlConnection cn = DbHelper.GetMainConnection();
			// Header codes are taken from any one line of the slip (TOP 1), since ProSave writes
			// the same centre, department and staff code to every line.
			HdrRow hdrRow = cn.QueryFirstOrDefault<HdrRow>("SELECT TOP 1 sacd_115 AS sacd, center_115 AS center, buse_115 AS buse FROM WJ115 WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C AND junno_115=@J", new
			{
				S = AppGlobals.SaupCd,
				Y = acYmd,
				C = custCd,
				J = junno
			});
			// With no saved line the header combos keep their current selections.
			if (hdrRow != null)
			{
				SelectByCode(cboSacd, _saMap, hdrRow.sacd);
				SelectByCode(cboCENTER, _centerMap, hdrRow.center);
				SelectByCode(cboBuse, _buseMap, hdrRow.buse);
			}
			// Stored quantities are split into box and EA parts and recombined as box*cnt_020+ea.
			// An order saved only in boxes (orbox nonzero, orea zero) shows BOX and the raw box
			// count instead, mirroring ProSave's isEa split.
			List<LineRow> lines = cn.Query<LineRow>("SELECT jpcd_115 AS jpcd, eabarcode_020 AS barcode, jpnm_020 AS jpnm, unit_020 AS unit, danwi_020 AS danwi020, gubun_115 AS gubun,        CASE WHEN orbox_115<>0 AND orea_115=0 THEN 'BOX' ELSE 'EA' END AS danwi115,        (junbox3_115 * cnt_020 + junea3_115) AS junea3,        (junbox2_115 * cnt_020 + junea2_115) AS junea2,        (junbox1_115 * cnt_020 + junea1_115) AS junea1,        (junpbox_115 * cnt_020 + junpea_115) AS junpea,        (junbox_115  * cnt_020 + junea_115)  AS junea,        (hunbox_115  * cnt_020 + hunea_115)  AS hunea,        (dangbox_115 * cnt_020 + dangea_115) AS dangea,        (sobox_115   * cnt_020 + soea_115)   AS soea,        CASE WHEN orbox_115<>0 AND orea_115=0 THEN orbox_115 ELSE (orbox_115 * cnt_020 + orea_115) END AS orea,        (outbox_115  * cnt_020 + outea_115)  AS outea,        outymd_115 AS outymd, (boxqty_115 * cnt_020 + eaqty_115) AS ea, inymd_115 AS inymd,        vat_020 AS vatgb, ormemo_115 AS ormemo, outmemo_115 AS outmemo   FROM WJ115, WJ020  WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C AND junno_115=@J AND jpcd_115=jpcd_020  ORDER BY seq_115 ASC", new
			{
				S = AppGlobals.SaupCd,
				Y = acYmd,
				C = custCd,
				J = junno
			}).AsList();
			// Cells follow the grid columns, and ProSave writes them back to the same WJ115
			// fields: 3, 2 and 1 months to junea3, junea2 and junea1, average to junpea, previous
			// month to junea, stock to hunea, this month to dangea, suggested quantity to soea and
			// order quantity to orea.
			foreach (LineRow line in lines)
			{
				dgv.Rows.Add(new object[]
				{
					SS(line.jpcd),
					SS(line.barcode),
					SS(line.jpnm),
					SS(line.unit),
					SS(line.danwi020),
					SS(line.gubun),
					SS(line.danwi115),
					FmtN(line.junea3),
					FmtN(line.junea2),
					FmtN(line.junea1),
					FmtN(line.junpea),
					FmtN(line.junea),
					FmtN(line.hunea),
					FmtN(line.dangea),
					FmtN(line.soea),
					FmtN(line.orea),
					FmtN(line.outea),
					YmdDash(SS(line.outymd)),
					FmtN(line.ea),
					YmdDash(SS(line.inymd)),
					SS(line.vatgb),
					SS(line.ormemo)
				});
			}
			// No saved lines means a new order. The slip number is cleared under _suppressJun so
			// SelectedIndexChanged does not re-run the search, and the grid is prefilled with
			// suggestions for every active product of the supplier.
			if (lines.Count == 0)
			{
				_suppressJun = true;
				try
				{
					cboJUNNO.Text = "";
				}
				finally
				{
					_suppressJun = false;
				}
				// This uses the still-open connection; ProSearchStock issues several queries per
				// product per centre, so it can be slow on large catalogs.
				ProSearchStock(cn, acYmd, custCd);
				// The row count here is the number of suggested products, not saved lines.
				lblStatus.Text = $"  신규 발주계획 — 상품 {dgv.Rows.Count:#,##0}건  /  {YmdDash(acYmd)}";
			}
			else
			{
				lblStatus.Text = $"  조회 완료 — 발주명세 {lines.Count:#,##0}건  /  {YmdDash(acYmd)}  전표 {junno}";
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmJUM115.ProSearch", ex);
			MessageBox.Show("조회 오류: " + ex.Message, base.Text);
		}
		finally
		{
			dgv.ResumeLayout();
			Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Only the three monthly columns and the previous-month column are relabelled; 평균, 현재고 and
	/// 당월매출 keep fixed headers.
	/// </summary>
	private void SetPeriodHeaders(string acYmd)
	{
		// An invalid date leaves the previous headers; ProSearch has already rejected such dates
		// with IsYmd8.
		if (!DateTime.TryParseExact(acYmd, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var baseDate))
		{
			return;
		}
		// Headers follow AccumStock's month buckets. With an order date in May, the columns read
		// 01, 02, 03 and then "04 매출" for the previous month.
		dgv.Columns[7].HeaderText = baseDate.AddMonths(-4).ToString("MM");
		dgv.Columns[8].HeaderText = baseDate.AddMonths(-3).ToString("MM");
		dgv.Columns[9].HeaderText = baseDate.AddMonths(-2).ToString("MM");
		dgv.Columns[11].HeaderText = baseDate.AddMonths(-1).ToString("MM") + " 매출";
	}

	/// <summary>
	/// Adds one suggested row for each product of the supplier that is not marked 중단, in name
	/// order. Every row starts as 매입 in EA, and the delivery and receipt cells are blank.
	/// </summary>
	private void ProSearchStock(Microsoft.Data.SqlClient.SqlConnection cn, string acYmd, string custCd)
	{
		List<(string, string, string, string, string, string, decimal?)> products = cn.Query<(string, string, string, string, string, string, decimal?)>("SELECT jpcd_020, eabarcode_020, jpnm_020, unit_020, danwi_020, vat_020, cnt_020 FROM WJ020 WHERE custcd_020=@C AND stop_020<>'중단' ORDER BY jpnm_020 ASC", new
		{
			C = custCd
		}).AsList();
		if (products.Count == 0)
		{
			return;
		}
		// Stock and sales are summed over every centre with gubun 'M', so the suggestion covers
		// the whole distributor, not the selected centre.
		List<string> centers = cn.Query<string>("SELECT code_010 FROM WJ010 WHERE gubun_010='M' ORDER BY code_010 ASC").AsList();
		if (centers.Count == 0)
		{
			// If no centre rows exist, centre "00" is used so each product still gets one stock
			// lookup.
			centers.Add("00");
		}
		foreach (var product in products)
		{
			string jpcd = SS(product.Item1);
			// Reset for each product so figures from one product do not carry into the next.
			StockCalc sc = default(StockCalc);
			foreach (string center in centers)
			{
				AccumStock(cn, acYmd, jpcd, SS(center), ref sc);
			}
			// Average of the three full months before the previous month; rounded to whole units,
			// e.g. M3=10, M2=11, M1=13 gives 34/3 = 11.33, shown as 11.
			sc.Avg = Math.Round((sc.M3 + sc.M2 + sc.M1) / 3m, 0);
			// Suggested quantity is previous-month sales minus current stock minus this month's
			// sales so far. For example, PrevSale=120, Hun=30 and DangSale=40 give 50. The result
			// can be negative or zero; FmtN shows zero as blank.
			sc.So = sc.PrevSale - sc.Hun - sc.DangSale;
			// The order quantity starts equal to the suggested quantity; staff edit it in the
			// grid, where only this column is editable.
			sc.Ord = sc.PrevSale - sc.Hun - sc.DangSale;
			// The tax cell takes vat_020 as stored. ProSave charges VAT only when the cell is
			// exactly 과세.
			dgv.Rows.Add(new object[]
			{
				jpcd,
				SS(product.Item2),
				SS(product.Item3),
				SS(product.Item4),
				SS(product.Item5),
				"매입",
				"EA",
				FmtN(sc.M3),
				FmtN(sc.M2),
				FmtN(sc.M1),
				FmtN(sc.Avg),
				FmtN(sc.PrevSale),
				FmtN(sc.Hun),
				FmtN(sc.DangSale),
				FmtN(sc.So),
				FmtN(sc.Ord),
				"",
				"",
				"",
				"",
				SS(product.Item6),
				""
			});
		}
	}

	/// <summary>
	/// Adds this product's figures for one centre into sc. An order date that does not parse throws
	/// inside the try, so the error is logged and nothing is added for that centre.
	/// </summary>
	private void AccumStock(Microsoft.Data.SqlClient.SqlConnection cn, string acYmd, string jpcd, string center, ref StockCalc sc)
	{
		try
		{
			DateTime baseDate = DateTime.ParseExact(acYmd, "yyyyMMdd", CultureInfo.InvariantCulture);
			// For the order date 20240503 these become 20240500, 20240400, 20240100 and 202405.
			string curMonth00 = acYmd.Substring(0, 6) + "00";
			string prevMonth00 = baseDate.AddMonths(-1).ToString("yyyyMM") + "00";
			string fromMonth00 = baseDate.AddMonths(-4).ToString("yyyyMM") + "00";
			string curYm = acYmd.Substring(0, 6);
			// Finds the latest WJ190 date this month strictly before the order date. Dates ending
			// in "00" are month-opening rows, so curMonth00 is the lower bound.
			string baseYmd = SS(cn.ExecuteScalar<string>("SELECT MAX(ymd_190) FROM WJ190 WHERE saup_190=@SAUP AND ymd_190>=@G AND ymd_190<@A AND jpcd_190=@J AND center_190=@Ce", new
			{
				SAUP = AppGlobals.SaupCd,
				G = curMonth00,
				A = acYmd,
				J = jpcd,
				Ce = center
			}));
			// With no WJ190 row this month, the count starts from the month-opening WJ310 balance
			// dated yyyyMM00.
			if (baseYmd.Length == 0)
			{
				baseYmd = curMonth00;
			}
			// A WJ190 date (a real day) gives a counted stock figure, so SUM(silsaea_190) is the
			// base. Otherwise the month-opening WJ310 row supplies the base balance.
			if (!baseYmd.EndsWith("00"))
			{
				sc.Hun += cn.ExecuteScalar<decimal?>("SELECT SUM(silsaea_190) FROM WJ190 WHERE saup_190=@SAUP AND ymd_190=@S AND jpcd_190=@J AND center_190=@Ce", new
				{
					SAUP = AppGlobals.SaupCd,
					S = baseYmd,
					J = jpcd,
					Ce = center
				}) ?? 0m;
			}
			else
			{
				sc.Hun += cn.ExecuteScalar<decimal?>("SELECT SUM(eaibgo_310 + eaibbp_310 - easale_310 - easlbp_310 + eamvibgo_310 - eamvchulgo_310) FROM WJ310 WHERE saup_310=@SAUP AND ymd_310=@S AND jpcd_310=@J AND center_310=@Ce", new
				{
					SAUP = AppGlobals.SaupCd,
					S = baseYmd,
					J = jpcd,
					Ce = center
				}) ?? 0m;
			}
			// Adds net movements (receipts, returns, sales, transfers) after the base date up to
			// and including the order date, giving stock as of the order date.
			sc.Hun += cn.ExecuteScalar<decimal?>("SELECT SUM(eaibgo_310 + eaibbp_310 - easale_310 - easlbp_310 + eamvibgo_310 - eamvchulgo_310) FROM WJ310 WHERE saup_310=@SAUP AND ymd_310>@S AND ymd_310<=@A AND jpcd_310=@J AND center_310=@Ce", new
			{
				SAUP = AppGlobals.SaupCd,
				S = baseYmd,
				A = acYmd,
				J = jpcd,
				Ce = center
			}) ?? 0m;
			// One grouped query covers yyyyMM00 four months back through yyyyMM99 of the order
			// month. The range takes in opening rows and every day, and each yyyyMM bucket below
			// is matched to exactly one column.
			foreach (var row in cn.Query<(string, decimal?)>("SELECT SUBSTRING(ymd_310,1,6) AS ym, SUM(easale_310) AS sale FROM WJ310 WHERE saup_310=@SAUP AND ymd_310>=@F AND ymd_310<=@T AND jpcd_310=@J AND center_310=@Ce GROUP BY SUBSTRING(ymd_310,1,6)", new
			{
				SAUP = AppGlobals.SaupCd,
				F = fromMonth00.Substring(0, 6) + "00",
				T = curYm + "99",
				J = jpcd,
				Ce = center
			}).AsList())
			{
				// For an order date in May 2024: 202405 goes to DangSale, 202404 to PrevSale,
				// 202403 to M1, 202402 to M2 and 202401 to M3. The range ends at yyyyMM99, so
				// current-month rows dated after the order date are also counted in DangSale.
				string ym = SS(row.Item1);
				decimal sale = row.Item2 ?? 0m;
				// The month checks are independent ifs, not else-ifs; each ym can equal only one
				// of the five distinct months, so no sale is counted twice.
				if (ym == curYm)
				{
					sc.DangSale += sale;
				}
				// PrevSale is the month before the order month; M1, M2 and M3 are two, three and
				// four months back, matching the headers set in SetPeriodHeaders.
				if (ym == prevMonth00.Substring(0, 6))
				{
					sc.PrevSale += sale;
				}
				if (ym == baseDate.AddMonths(-2).ToString("yyyyMM"))
				{
					sc.M1 += sale;
				}
				if (ym == baseDate.AddMonths(-3).ToString("yyyyMM"))
				{
					sc.M2 += sale;
				}
				if (ym == baseDate.AddMonths(-4).ToString("yyyyMM"))
				{
					sc.M3 += sale;
				}
			}
		}
		catch (Exception ex)
		{
			// A failure for one product and centre is logged and skipped, so the totals for that
			// product are partial rather than aborting the whole search.
			ErrorLogger.Log("frmJUM115.AccumStock", ex);
		}
	}

	/// <summary>
	/// Enter and F1 search products with the supplier-class filter. F5 searches with a blank class,
	/// so products of any class can be picked.
	/// </summary>
	private void txtJEPUM_KeyDown(object sender, KeyEventArgs e)
	{
		switch (e.KeyCode)
		{
		case Keys.Return:
			e.SuppressKeyPress = true;
			DoJepumSearch();
			break;
		case Keys.F1:
			e.SuppressKeyPress = true;
			e.Handled = true;
			DoJepumSearch();
			break;
		case Keys.F5:
			e.SuppressKeyPress = true;
			e.Handled = true;
			DoJepumSearch(allMaster: true);
			break;
		}
	}

	private void btnPickJp_Click(object sender, EventArgs e)
	{
		DoJepumSearch();
	}

	/// <summary>
	/// Needs both a confirmed supplier code and a keyword; otherwise focus goes to the missing
	/// field. The result fills the entry row and computes stock figures for the chosen product.
	/// </summary>
	private void DoJepumSearch(bool allMaster = false)
	{
		string custCd = txtCustCd.Text.Trim();
		if (custCd.Length == 0)
		{
			txtCustNm.Focus();
			return;
		}
		string keyword = (txtJEPUM.Text ?? "").Trim();
		if (keyword.Length == 0)
		{
			txtJEPUM.Focus();
			return;
		}
		try
		{
			// The price grade is passed through so the picker can show prices for the supplier's
			// grade.
			JepumSearchResult jepum = JepumSearchHelper.Search(keyword, custCd, "매입처", (!allMaster) ? ((lblCustMg.Text ?? "").Trim()) : "", "전체", (cboDanGb.Text ?? "").Trim(), this, false);
			if (jepum == null)
			{
				return;
			}
			txtJpCd.Text = jepum.JpCd ?? "";
			txtJEPUM.Text = jepum.JpNm ?? "";
			txtUNIT.Text = jepum.Unit ?? "";
			// The hidden box holds the product's master unit, which AddRow puts in grid column 4.
			txtJpDanwi.Text = jepum.Danwi ?? "";
			txtJpDanwi.Tag = jepum.EaBarcode ?? "";
			// A blank tax type is treated as taxable; AddRow later reduces any value to 과세 or 면세.
			_jpVatGb = (string.IsNullOrEmpty(jepum.VatGb) ? "과세" : jepum.VatGb.Trim());
			txtVatGb.Text = _jpVatGb;
			// Each pick resets kind and unit to 매입 and EA, so earlier choices do not carry over to
			// a new product.
			cboGUBUN.Text = "매입";
			cboDANWI.Text = "EA";
			// Unlike the new-order prefill, stock here covers only the selected centre, or "00"
			// when none is selected.
			StockCalc stock = ProCurJaego(txtJpCd.Text.Trim(), CodeOf(cboCENTER));
			txtSoQty.Text = FmtN(stock.So);
			txtOrQty.Text = FmtN(stock.Ord);
			// Kept so AddRow can copy the sales history columns into the new row; ClearEntry
			// resets it after each add.
			_lastStock = stock;
			txtOrQty.Focus();
			txtOrQty.SelectAll();
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmJUM115.DoJepumSearch", ex);
		}
	}

	/// <summary>
	/// Computes the same figures as ProSearchStock for one product and one centre, after refreshing
	/// the WJ310 summary. A blank product gives all zeros without touching the database, and an
	/// outer error leaves the zeros or the partial totals in place.
	/// </summary>
	private StockCalc ProCurJaego(string jpcd, string center)
	{
		StockCalc result = default(StockCalc);
		if (jpcd.Length == 0)
		{
			return result;
		}
		if (center.Length == 0)
		{
			center = "00";
		}
		try
		{
			using Microsoft.Data.SqlClient.SqlConnection cn = DbHelper.GetMainConnection();
			try
			{
				// Refreshes the WJ310 summary before reading it; a failure is ignored so the
				// figures fall back to whatever is already summarized.
				cn.Execute("EXEC pg_WJ310_sum @SAUP,@A,@Ce,@J,@U", new
				{
					SAUP = AppGlobals.SaupCd,
					A = Combine(),
					Ce = center,
					J = jpcd,
					U = AppGlobals.EmpCd
				}, commandTimeout: 300);
			}
			catch
			{
			}
			AccumStock(cn, Combine(), jpcd, center, ref result);
			// Same derivations as ProSearchStock, so a line added by hand shows the same kind of
			// figures as a prefilled one.
			result.Avg = Math.Round((result.M3 + result.M2 + result.M1) / 3m, 0);
			result.So = result.PrevSale - result.Hun - result.DangSale;
			result.Ord = result.PrevSale - result.Hun - result.DangSale;
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmJUM115.ProCurJaego", ex);
		}
		return result;
	}

	/// <summary>
	/// The suggested quantity can be edited; Enter moves on to the order quantity.
	/// </summary>
	private void txtSoQty_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			e.SuppressKeyPress = true;
			txtOrQty.Focus();
			txtOrQty.SelectAll();
		}
	}

	/// <summary>
	/// Focus moves to the memo box only when QtyValidator.BlockIfEmpty returns false.
	/// </summary>
	private void txtOrQty_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			e.SuppressKeyPress = true;
			if (!QtyValidator.BlockIfEmpty(this, '1', null, txtOrQty, null))
			{
				txtMEMO.Focus();
			}
		}
	}

	/// <summary>
	/// Enter in the memo box is the last step of the entry row and adds the line.
	/// </summary>
	private void txtMEMO_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			e.SuppressKeyPress = true;
			AddRow();
		}
	}

	private void btnAdd_Click(object sender, EventArgs e)
	{
		AddRow();
	}

	/// <summary>
	/// Checks the product and the order quantity, fills in default kind and unit, and appends a row
	/// with the same cell layout as ProSearch. Rows are only added in the grid here; nothing is
	/// stored until ProSave.
	/// </summary>
	private void AddRow()
	{
		string jpcd = txtJpCd.Text.Trim();
		if (jpcd.Length == 0)
		{
			MessageBox.Show("상품을 먼저 입력하세요.", base.Text);
			txtJEPUM.Focus();
			return;
		}
		string gubun = (cboGUBUN.Text ?? "매입").Trim();
		if (gubun.Length == 0)
		{
			gubun = "매입";
		}
		string danwi = (cboDANWI.Text ?? "EA").Trim();
		if (danwi.Length == 0)
		{
			danwi = "EA";
		}
		// Any value other than 과세, blank included, becomes 면세.
		string vatGb = ((_jpVatGb == "과세") ? "과세" : "면세");
		// If the product was changed without a new search, these figures are the zeros left by
		// ClearEntry.
		StockCalc lastStock = _lastStock;
		decimal soQty = ParseN(txtSoQty.Text);
		decimal orQty = ParseN(txtOrQty.Text);
		// Zero or unparsable quantities are refused, since ProSave skips rows with an order
		// quantity of 0.
		if (orQty == 0m)
		{
			MessageBox.Show("발주량을 입력하세요.", base.Text);
			txtOrQty.Focus();
			txtOrQty.SelectAll();
			return;
		}
		// The EAN barcode is carried in the hidden unit box's Tag from the product search.
		string barcode = SS(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(txtJpDanwi.Tag ?? ""));
		// The suggested quantity is taken from the text box and may differ from the computed
		// value.
		dgv.Rows.Add(new object[]
		{
			jpcd,
			barcode,
			txtJEPUM.Text.Trim(),
			txtUNIT.Text.Trim(),
			txtJpDanwi.Text.Trim(),
			gubun,
			danwi,
			FmtN(lastStock.M3),
			FmtN(lastStock.M2),
			FmtN(lastStock.M1),
			FmtN(lastStock.Avg),
			FmtN(lastStock.PrevSale),
			FmtN(lastStock.Hun),
			FmtN(lastStock.DangSale),
			FmtN(soQty),
			FmtN(orQty),
			"",
			"",
			"",
			"",
			vatGb,
			txtMEMO.Text.Trim()
		});
		// The entry row is cleared and focus returns to the product box, ready for the next line.
		ClearEntry();
		txtJEPUM.Focus();
		lblStatus.Text = $"  추가 — {jpcd}  (행 {dgv.Rows.Count})";
	}

	/// <summary>
	/// The grid does not let users delete rows, so this handler is the only way to remove one.
	/// </summary>
	private void dgv_KeyDown(object sender, KeyEventArgs e)
	{
		// Removes the row only from the grid; the stored line stays until the slip is saved or
		// deleted.
		if (e.KeyCode == Keys.Delete && dgv.CurrentRow != null && !dgv.CurrentRow.IsNewRow)
		{
			dgv.Rows.Remove(dgv.CurrentRow);
		}
	}

	/// <summary>
	/// Also resets _lastStock, so the next AddRow without a new product search copies zeros.
	/// </summary>
	private void ClearEntry()
	{
		txtJpCd.Text = "";
		txtJEPUM.Text = "";
		txtUNIT.Text = "";
		txtJpDanwi.Text = "";
		txtJpDanwi.Tag = "";
		txtSoQty.Text = "";
		txtOrQty.Text = "";
		txtVatGb.Text = "";
		txtMEMO.Text = "";
		cboDANWI.SelectedIndex = 0;
		cboGUBUN.SelectedIndex = 0;
		_lastStock = default(StockCalc);
	}

	private void btnSave_Click(object sender, EventArgs e)
	{
		if (MessageBox.Show("저장 하겠습니까?", base.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
		{
			ProSave();
		}
	}

	/// <summary>
	/// Checks the header and the lock state, gives a new slip number when none is set, then upserts
	/// each grid row by sequence number and deletes stored lines beyond the last row. A successful
	/// save searches again so the grid shows the stored values.
	/// </summary>
	private void ProSave()
	{
		// Commits any edit still open in the order-quantity cell, so ParseN reads the typed value.
		dgv.EndEdit();
		string acYmd = Combine();
		string custCd = txtCustCd.Text.Trim();
		int junno = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJUNNO.Text ?? "").Trim()));
		string center = CodeOf(cboCENTER);
		string buse = CodeOf(cboBuse);
		string sacd = CodeOf(cboSacd);
		// A blank grade stays blank here; DangbCol later treats blank as A.
		string danGb = (cboDanGb.Text ?? "A").Trim().ToUpper();
		if (!IsYmd8(acYmd))
		{
			MessageBox.Show("발주일을 확인하세요.", base.Text);
			return;
		}
		if (custCd.Length == 0)
		{
			MessageBox.Show("매입처를 입력하세요.", base.Text);
			txtCustNm.Focus();
			return;
		}
		if (VisibleRowCount() <= 0)
		{
			MessageBox.Show("저장할 발주 자료가 없습니다.", base.Text);
			return;
		}
		string outYmd = "";
		string inYmd = "";
		// Only the first data row is checked for a delivery or receipt date; the locked state is
		// treated as belonging to the whole slip.
		foreach (DataGridViewRow row in dgv.Rows)
		{
			if (!row.IsNewRow)
			{
				outYmd = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[17].Value ?? "").Trim();
				inYmd = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[19].Value ?? "").Trim();
				break;
			}
		}
		// The delivery date is checked before the receipt date, so a slip with both shows the
		// delivery message.
		if (outYmd.Length > 0)
		{
			MessageBox.Show("이미 납품 확정된 자료입니다. 수정 할 수 없습니다.", base.Text);
			return;
		}
		if (inYmd.Length > 0)
		{
			MessageBox.Show("이미 입고 확정된 자료입니다. 수정 할 수 없습니다.", base.Text);
			return;
		}
		try
		{
			Cursor = Cursors.WaitCursor;
			using (Microsoft.Data.SqlClient.SqlConnection cn = DbHelper.GetMainConnection())
			{
				// Slip 0 (blank or non-numeric) gets a new number MAX+1, written back to the combo
				// so the reload after saving finds it.
				if (junno == 0)
				{
					junno = (cn.ExecuteScalar<int?>("SELECT MAX(junno_115) FROM WJ115 WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C", new
					{
						S = AppGlobals.SaupCd,
						Y = acYmd,
						C = custCd
					}) ?? 0) + 1;
					cboJUNNO.Text = junno.ToString();
				}
				// seq restarts at 1 in grid order and is the row key. Each row first tries an
				// UPDATE of that seq and INSERTs only when no row matched. Saved rows past the new
				// row count are deleted after the loop.
				int seq = 0;
				foreach (DataGridViewRow row in dgv.Rows)
				{
					if (row.IsNewRow)
					{
						continue;
					}
					// seq advances before the zero-quantity skip, so a row with no order quantity
					// leaves a gap in seq instead of shifting later rows onto other keys.
					seq++;
					// Cells are read by column index, matching the layout built in
					// InitializeComponent.
					string jpcd = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[0].Value ?? "").Trim();
					string gubun = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[5].Value ?? "").Trim();
					string danwi = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[6].Value ?? "").Trim();
					string vatGb = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[20].Value ?? "").Trim();
					string omemo = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[21].Value ?? "").Trim();
					string outMemo = "";
					// Any kind other than 반품 is stored as 매입, so 폐기 and 샘플 picked in the entry
					// combo are saved as 매입.
					if (gubun != "반품")
					{
						gubun = "매입";
					}
					if (danwi.Length == 0)
					{
						danwi = "EA";
					}
					// History cells left blank parse as 0.
					decimal m3 = ParseN(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[7].Value));
					decimal m2 = ParseN(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[8].Value));
					decimal m1 = ParseN(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[9].Value));
					decimal avg = ParseN(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[10].Value));
					decimal prevsale = ParseN(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[11].Value));
					decimal hun = ParseN(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[12].Value));
					decimal dangsale = ParseN(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[13].Value));
					decimal so = ParseN(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[14].Value));
					decimal ord = ParseN(Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[15].Value));
					// A zero order quantity deletes whatever line was stored at this seq, so
					// clearing the quantity removes that line on save.
					if (ord == 0m)
					{
						cn.Execute("DELETE FROM WJ115 WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C AND junno_115=@J AND seq_115=@seq", new
						{
							S = AppGlobals.SaupCd,
							Y = acYmd,
							C = custCd,
							J = junno,
							seq = seq
						});
						continue;
					}
					// A pricing failure is rethrown and ends the save at this row, and the catch
					// below shows the error.
					decimal danga = ProDangaSearch(cn, custCd, jpcd, danwi, danGb);
					// Total = quantity × unit price, rounded by QtyRule.Won.
					decimal hap = QtyRule.Won(ord * danga);
					decimal amt;
					decimal vat;
					if (vatGb == "과세")
					{
						// The total is VAT-inclusive: VAT is 10% of the total truncated to won,
						// and the net amount is the rest, e.g. hap=10,999 gives vat=1,099 and
						// amt=9,900.
						vat = Math.Truncate(hap * 0.1m);
						amt = hap - vat;
					}
					else
					{
						vat = 0m;
						amt = hap;
					}
					// EA orders store quantity and price in the ea columns and zero the box
					// columns; any other unit does the reverse. History columns are always stored
					// as EA counts.
					bool isEa = string.Equals(danwi, "EA", StringComparison.OrdinalIgnoreCase);
					// The delivered and shipped quantity fields are set to the order quantity as
					// well. For example BOX, ord 3 and price 12,000 give orbox, outbox and boxqty
					// 3, boxga 12,000 and zero ea columns, so ProSearch shows BOX 3 on reload.
					if (cn.Execute("UPDATE WJ115 SET jpcd_115=@jp, danwi_115=@danwi, junea3_115=@eJ3, junea2_115=@eJ2, junea1_115=@eJ1, junpea_115=@eJp, junea_115=@eJ0, hunea_115=@eHun, dangea_115=@eDang, soea_115=@eSo, orea_115=@eOr, outea_115=@eOr, eaqty_115=@eOr, eaga_115=@eEaGa, junbox3_115=@bJ3, junbox2_115=@bJ2, junbox1_115=@bJ1, junpbox_115=@bJp, junbox_115=@bJ0, hunbox_115=@bHun, dangbox_115=@bDang, sobox_115=@bSo, orbox_115=@bOr, outbox_115=@bOr, boxqty_115=@bOr, boxga_115=@bBoxGa, amt_115=@amt, vat_115=@vat, hap_115=@hap, center_115=@center, vatgb_115=@vatgb, gubun_115=@gubun, buse_115=@buse, sacd_115=@sacd, ormemo_115=@ormemo, outmemo_115=@outmemo, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C AND junno_115=@J AND seq_115=@seq", new
					{
						jp = jpcd,
						danwi = danwi,
						eJ3 = m3,
						eJ2 = m2,
						eJ1 = m1,
						eJp = avg,
						eJ0 = prevsale,
						eHun = hun,
						eDang = dangsale,
						eSo = so,
						eOr = (isEa ? ord : 0m),
						eEaGa = (isEa ? danga : 0m),
						bJ3 = 0m,
						bJ2 = 0m,
						bJ1 = 0m,
						bJp = 0m,
						bJ0 = 0m,
						bHun = 0m,
						bDang = 0m,
						bSo = 0m,
						bOr = (isEa ? 0m : ord),
						bBoxGa = (isEa ? 0m : danga),
						amt = amt,
						vat = vat,
						hap = hap,
						center = center,
						vatgb = vatGb,
						gubun = gubun,
						buse = buse,
						sacd = sacd,
						ormemo = omemo,
						outmemo = outMemo,
						U = AppGlobals.EmpCd,
						S = AppGlobals.SaupCd,
						Y = acYmd,
						C = custCd,
						J = junno,
						seq = seq
					}) <= 0)
					{
						// New lines get dno 'C' and chk 0, and the insert, update and delete times
						// are all set to the current server time.
						cn.Execute("INSERT INTO WJ115 (saup_115,ymd_115,custcd_115,junno_115,dno_115,seq_115,jpcd_115,danwi_115,junea3_115,junea2_115,junea1_115,junpea_115,junea_115,hunea_115,dangea_115,soea_115,orea_115,outea_115,eaqty_115,eaga_115,junbox3_115,junbox2_115,junbox1_115,junpbox_115,junbox_115,hunbox_115,dangbox_115,sobox_115,orbox_115,outbox_115,boxqty_115,boxga_115,amt_115,vat_115,hap_115,center_115,gubun_115,vatgb_115,chk_115,sacd_115,buse_115,ormemo_115,outmemo_115,sys_user,sys_insert,sys_update,sys_delete) VALUES (@S,@Y,@C,@J,'C',@seq,@jp,@danwi,@eJ3,@eJ2,@eJ1,@eJp,@eJ0,@eHun,@eDang,@eSo,@eOr,@eOr,@eOr,@eEaGa,@bJ3,@bJ2,@bJ1,@bJp,@bJ0,@bHun,@bDang,@bSo,@bOr,@bOr,@bOr,@bBoxGa,@amt,@vat,@hap,@center,@gubun,@vatgb,0,@sacd,@buse,@ormemo,@outmemo,@U,CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20),CONVERT(varchar(50),GETDATE(),20))", new
						{
							S = AppGlobals.SaupCd,
							Y = acYmd,
							C = custCd,
							J = junno,
							seq = seq,
							jp = jpcd,
							danwi = danwi,
							eJ3 = m3,
							eJ2 = m2,
							eJ1 = m1,
							eJp = avg,
							eJ0 = prevsale,
							eHun = hun,
							eDang = dangsale,
							eSo = so,
							eOr = (isEa ? ord : 0m),
							eEaGa = (isEa ? danga : 0m),
							bJ3 = 0m,
							bJ2 = 0m,
							bJ1 = 0m,
							bJp = 0m,
							bJ0 = 0m,
							bHun = 0m,
							bDang = 0m,
							bSo = 0m,
							bOr = (isEa ? 0m : ord),
							bBoxGa = (isEa ? 0m : danga),
							amt = amt,
							vat = vat,
							hap = hap,
							center = center,
							gubun = gubun,
							vatgb = vatGb,
							sacd = sacd,
							buse = buse,
							ormemo = omemo,
							outmemo = outMemo,
							U = AppGlobals.EmpCd
						});
					}
				}
				cn.Execute("DELETE FROM WJ115 WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C AND junno_115=@J AND seq_115>@seq", new
				{
					S = AppGlobals.SaupCd,
					Y = acYmd,
					C = custCd,
					J = junno,
					seq = seq
				});
			}
			// The reload uses the number written to cboJUNNO, so a new slip reopens under its
			// assigned number.
			MessageBox.Show("정상적으로 저장되었습니다.", base.Text);
			ProSearch();
			txtCustNm.Focus();
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmJUM115.ProSave", ex);
			MessageBox.Show("저장 오류: " + ex.Message, base.Text);
		}
		finally
		{
			Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Gets the unit price for one product from WJ070, or from WJ020 when WJ070 has no price. Any
	/// error is logged and then rethrown to the caller.
	/// </summary>
	private decimal ProDangaSearch(Microsoft.Data.SqlClient.SqlConnection cn, string cust, string jp, string danwi, string danGb)
	{
		decimal result = default(decimal);
		try
		{
			// Any unit other than EA is priced per box.
			bool isBox = !string.Equals(danwi, "EA", StringComparison.OrdinalIgnoreCase);
			// Only these two fixed column names are ever put into the SQL text.
			string col = (isBox ? "boxga_070" : "eaga_070");
			// The supplier-specific contract price comes first; a missing or zero price falls back
			// to the product's price grade column.
			result = cn.ExecuteScalar<decimal?>("SELECT " + col + " FROM WJ070 WHERE custcd_070=@C AND jpcd_070=@J", new
			{
				C = cust,
				J = jp
			}) ?? 0m;
			if (result == 0m)
			{
				// The column name is built only from the fixed letters A–H, so the SQL text is
				// limited to eaga?_020 or boxga?_020.
				string dangCol = DangbCol(danGb, isBox);
				if (dangCol != null)
				{
					result = cn.ExecuteScalar<decimal?>("SELECT " + dangCol + " FROM WJ020 WHERE jpcd_020=@J", new
					{
						J = jp
					}) ?? 0m;
				}
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmJUM115.ProDangaSearch", ex);
			throw;
		}
		return result;
	}

	/// <summary>
	/// Returns the WJ020 price column for a grade and unit, for example grade C with boxes gives
	/// boxgac_020.
	/// </summary>
	private static string DangbCol(string danGb, bool isBox)
	{
		string grade = (danGb ?? "").Trim().ToUpper();
		// A blank or unknown price grade defaults to A, e.g. "x" gives eagaa_020 for EA.
		if (grade.Length != 1 || "ABCDEFGH".IndexOf(grade) < 0)
		{
			grade = "A";
		}
		return (isBox ? "boxga" : "eaga") + grade.ToLower() + "_020";
	}

	private void btnDelete_Click(object sender, EventArgs e)
	{
		if (DeleteConfirm.Show("삭제 하겠습니까?", base.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
		{
			ProDelete();
		}
	}

	/// <summary>
	/// Uses the same checks as ProSave, and also needs rows in the grid, so a slip must be loaded
	/// before it can be deleted. After the delete the header, grid and entry row are all cleared.
	/// </summary>
	private void ProDelete()
	{
		string acYmd = Combine();
		string custCd = txtCustCd.Text.Trim();
		int junno = (int)Math.Round(Microsoft.VisualBasic.Conversion.Val((cboJUNNO.Text ?? "").Trim()));
		if (!IsYmd8(acYmd) || custCd.Length == 0)
		{
			MessageBox.Show("발주일/매입처를 확인하세요.", base.Text);
			return;
		}
		if (VisibleRowCount() <= 0)
		{
			return;
		}
		string outYmd = "";
		string inYmd = "";
		foreach (DataGridViewRow row in dgv.Rows)
		{
			if (!row.IsNewRow)
			{
				outYmd = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[17].Value ?? "").Trim();
				inYmd = Microsoft.VisualBasic.CompilerServices.Conversions.ToString(row.Cells[19].Value ?? "").Trim();
				break;
			}
		}
		if (outYmd.Length > 0)
		{
			MessageBox.Show("이미 납품 확정된 자료입니다. 삭제 할 수 없습니다.", base.Text);
			return;
		}
		if (inYmd.Length > 0)
		{
			MessageBox.Show("이미 입고 확정된 자료입니다. 삭제 할 수 없습니다.", base.Text);
			return;
		}
		try
		{
			Cursor = Cursors.WaitCursor;
			using (Microsoft.Data.SqlClient.SqlConnection cn = DbHelper.GetMainConnection())
			{
				// Deletes every line of the slip for this site, date, supplier and number. Junno 0
				// matches only lines stored with 0.
				cn.Execute("DELETE FROM WJ115 WHERE saup_115=@S AND ymd_115=@Y AND custcd_115=@C AND junno_115=@J", new
				{
					S = AppGlobals.SaupCd,
					Y = acYmd,
					C = custCd,
					J = junno
				});
			}
			dgv.Rows.Clear();
			txtCustNm.Text = "";
			txtCustCd.Text = "";
			cboDanGb.Text = "";
			cboJUNNO.Text = "";
			SelectByCode(cboCENTER, _centerMap, "");
			SelectByCode(cboSacd, _saMap, "");
			SelectByCode(cboBuse, _buseMap, "");
			ClearEntry();
			MessageBox.Show("삭제 되었습니다.", base.Text);
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmJUM115.ProDelete", ex);
			MessageBox.Show("삭제 오류: " + ex.Message, base.Text);
		}
		finally
		{
			Cursor = Cursors.Default;
		}
	}

	private void btnPrint_Click(object sender, EventArgs e)
	{
		if (MessageBox.Show("출력 하겠습니까?", base.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
		{
			DoPrint();
		}
	}

	/// <summary>
	/// The report title joins the date as yy-MM-dd and the supplier name, for example "발주서
	/// 24-05-03" followed by the name.
	/// </summary>
	private void DoPrint()
	{
		if (VisibleRowCount() <= 0)
		{
			MessageBox.Show("출력할 자료가 없습니다.", base.Text);
		}
		else
		{
			GridReportHelper.PrintGrid(this, dgv, "발주서 " + YmdDash(Combine()) + " " + txtCustNm.Text.Trim());
		}
	}

	private void btnExcel_Click(object sender, EventArgs e)
	{
		if (MessageBox.Show("엑셀 변환 하겠습니까?", base.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
		{
			DoExcel();
		}
	}

	/// <summary>
	/// Uses the same title rule as DoPrint for the exported file.
	/// </summary>
	private void DoExcel()
	{
		if (VisibleRowCount() <= 0)
		{
			MessageBox.Show("내보낼 자료가 없습니다.", base.Text);
		}
		else
		{
			GridReportHelper.ExcelExport(this, dgv, "발주서 " + YmdDash(Combine()) + " " + txtCustNm.Text.Trim());
		}
	}

	/// <summary>
	/// Opens the same printer dialog as F12.
	/// </summary>
	private void btnSettings_Click(object sender, EventArgs e)
	{
		AppGlobals.ShowPrinterSetupDialog(this);
	}

	private void btnClose_Click(object sender, EventArgs e)
	{
		Close();
	}

	private string Combine()
	{
		// Each part is left-padded, e.g. "2024","5","3" gives 20240503. An empty year gives
		// "0000", which fails IsYmd8.
		return txtYY.Text.Trim().PadLeft(4, '0') + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0');
	}

	/// <summary>
	/// Counts rows without the new-row placeholder. Save, delete, print and export all refuse to
	/// run on zero.
	/// </summary>
	private int VisibleRowCount()
	{
		int count = 0;
		foreach (DataGridViewRow row in dgv.Rows)
		{
			if (!row.IsNewRow)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Turns null into "" and trims. Every database string passes through here before reaching a
	/// cell or a comparison.
	/// </summary>
	private static string SS(string s)
	{
		return (s ?? "").Trim();
	}

	/// <summary>
	/// Needs a real calendar date, so 20240230 and 00000000 both fail.
	/// </summary>
	private static bool IsYmd8(string s)
	{
		return DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var _);
	}

	private static string YmdDash(string s)
	{
		s = (s ?? "").Trim();
		if (s.Length == 8 && IsAllDigit(s))
		{
			// yyyyMMdd becomes yy-MM-dd, e.g. 20240503 gives 24-05-03; any other input is returned
			// unchanged.
			return s.Substring(2, 2) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2);
		}
		return s;
	}

	/// <summary>
	/// char.IsDigit also accepts digits from other scripts. An empty string returns false.
	/// </summary>
	private static bool IsAllDigit(string s)
	{
		foreach (char c in s)
		{
			if (!char.IsDigit(c))
			{
				return false;
			}
		}
		return s.Length > 0;
	}

	/// <summary>
	/// Negative values keep their sign, for example -1234 gives "-1,234", so a negative suggested
	/// quantity stays visible.
	/// </summary>
	private static string FmtN(decimal v)
	{
		if (v == 0m)
		{
			return "";
		}
		// Zero is shown as blank, and up to two decimals are kept, e.g. 1234.5 gives 1,234.5.
		return v.ToString("#,##0.##");
	}

	/// <summary>
	/// A null value shows as blank, the same as zero.
	/// </summary>
	private static string FmtN(decimal? v)
	{
		return FmtN(v ?? 0m);
	}

	private static decimal ParseN(string s)
	{
		// Thousands separators are removed before parsing; blank or invalid text counts as 0.
		return decimal.TryParse((s ?? "").Replace(",", "").Trim(), out var result) ? result : 0m;
	}

	/// <summary>
	/// CreateSubKey creates the key on the first save. Registry errors are ignored so that resizing
	/// or closing never fails.
	/// </summary>
	private void SaveSettings()
	{
		try
		{
			using RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
			if (registryKey != null)
			{
				registryKey.SetValue("FORM_LEFT", base.Left, RegistryValueKind.DWord);
				registryKey.SetValue("FORM_TOP", base.Top, RegistryValueKind.DWord);
				registryKey.SetValue("FORM_WIDTH", base.Width, RegistryValueKind.DWord);
				registryKey.SetValue("FORM_HEIGHT", base.Height, RegistryValueKind.DWord);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// When the key is missing the designer size is kept. Missing values fall back to position 0,0
	/// and a size of 1500×820.
	/// </summary>
	private void RestoreSettings()
	{
		try
		{
			using RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
			if (registryKey != null)
			{
				// Stored size is clamped up to MinimumSize; the 1500×820 defaults match the
				// designer size.
				SetBounds(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 0)), Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 0)), Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1500)), base.MinimumSize.Width), Math.Max(Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 820)), base.MinimumSize.Height));
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Disposes the designer component container before the base form is disposed.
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

	/// <summary>
	/// Builds the whole layout in code. The grid is added first and the status bar last; because
	/// WinForms docks in reverse order of addition, the toolbar ends up above the header panel, the
	/// entry panel sits below that, and the grid fills the remaining space.
	/// </summary>
	[DebuggerStepThrough]
	private void InitializeComponent()
	{
		this.tsMain = new System.Windows.Forms.ToolStrip();
		this.btnSearch = new System.Windows.Forms.ToolStripButton();
		this.btnSave = new System.Windows.Forms.ToolStripButton();
		this.btnDelete = new System.Windows.Forms.ToolStripButton();
		this.btnPrint = new System.Windows.Forms.ToolStripButton();
		this.btnExcel = new System.Windows.Forms.ToolStripButton();
		this.btnSettings = new System.Windows.Forms.ToolStripButton();
		this.btnClose = new System.Windows.Forms.ToolStripButton();
		this.pnlHdr = new System.Windows.Forms.Panel();
		this.txtYY = new System.Windows.Forms.TextBox();
		this.txtMM = new System.Windows.Forms.TextBox();
		this.txtDD = new System.Windows.Forms.TextBox();
		this.txtCustNm = new System.Windows.Forms.TextBox();
		this.txtCustCd = new System.Windows.Forms.TextBox();
		this.btnPickCust = new System.Windows.Forms.Button();
		this.cboDanGb = new System.Windows.Forms.ComboBox();
		this.cboJUNNO = new System.Windows.Forms.ComboBox();
		this.cboCENTER = new System.Windows.Forms.ComboBox();
		this.cboBuse = new System.Windows.Forms.ComboBox();
		this.cboSacd = new System.Windows.Forms.ComboBox();
		this.lblCustMg = new System.Windows.Forms.Label();
		this.txtJpCd = new System.Windows.Forms.TextBox();
		this.txtJEPUM = new System.Windows.Forms.TextBox();
		this.btnPickJp = new System.Windows.Forms.Button();
		this.txtUNIT = new System.Windows.Forms.TextBox();
		this.txtJpDanwi = new System.Windows.Forms.TextBox();
		this.cboGUBUN = new System.Windows.Forms.ComboBox();
		this.cboDANWI = new System.Windows.Forms.ComboBox();
		this.txtSoQty = new System.Windows.Forms.TextBox();
		this.txtOrQty = new System.Windows.Forms.TextBox();
		this.txtVatGb = new System.Windows.Forms.TextBox();
		this.txtMEMO = new System.Windows.Forms.TextBox();
		this.btnAdd = new System.Windows.Forms.Button();
		this.dgv = new System.Windows.Forms.DataGridView();
		this.stBar = new System.Windows.Forms.StatusStrip();
		this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
		base.SuspendLayout();
		this.Text = "발주등록";
		base.Tag = "FRMJUM115";
		this.BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		this.MinimumSize = new System.Drawing.Size(1380, 720);
		base.KeyPreview = true;
		base.Size = new System.Drawing.Size(1500, 820);
		this.tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
		this.tsMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
		this.tsMain.ImageScalingSize = new System.Drawing.Size(20, 20);
		this.tsMain.Renderer = new frmJUM115.DarkRenderer();
		SetTsBtn(this.btnSearch, "조회(F6)", Ic("V"), System.Drawing.Color.FromArgb(0, 100, 180));
		SetTsBtn(this.btnSave, "저장(F8)", Ic("S"), System.Drawing.Color.FromArgb(20, 40, 120));
		SetTsBtn(this.btnDelete, "삭제(F11)", Ic("D"), System.Drawing.Color.FromArgb(190, 30, 30));
		SetTsBtn(this.btnPrint, "출력(F9)", Ic("P"), System.Drawing.Color.FromArgb(70, 110, 90));
		SetTsBtn(this.btnExcel, "엑셀(F10)", Ic("E"), System.Drawing.Color.FromArgb(30, 120, 70));
		SetTsBtn(this.btnSettings, "설정(F12)", Ic("T"), System.Drawing.Color.FromArgb(90, 100, 110));
		SetTsBtn(this.btnClose, "종료(ESC)", Ic("X"), System.Drawing.Color.FromArgb(140, 30, 30));
		this.tsMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.btnSearch, this.btnSave, this.btnDelete, new System.Windows.Forms.ToolStripSeparator(), this.btnPrint, this.btnExcel, new System.Windows.Forms.ToolStripSeparator(), this.btnSettings, this.btnClose });
		this.pnlHdr.Dock = System.Windows.Forms.DockStyle.Top;
		this.pnlHdr.Height = 96;
		this.pnlHdr.BackColor = System.Drawing.Color.FromArgb(228, 232, 242);
		this.AddLbl(this.pnlHdr, "발주일", 6, 12);
		StyleNum(this.txtYY, 56, 56, 10);
		StyleNum(this.txtMM, 116, 40, 10);
		StyleNum(this.txtDD, 160, 40, 10);
		this.AddLbl(this.pnlHdr, "매입처", 214, 12);
		StyleTb(this.txtCustNm, 264, 200, 10);
		StyleTb(this.txtCustCd, 468, 90, 10);
		this.txtCustCd.ReadOnly = true;
		this.txtCustCd.BackColor = System.Drawing.Color.FromArgb(238, 240, 246);
		StylePick(this.btnPickCust, 562, 10);
		this.btnPickCust.Text = "…";
		this.AddLbl(this.pnlHdr, "전표", 601, 12);
		StyleCbo(this.cboJUNNO, 644, 70, 10, editable: true);
		this.AddLbl(this.pnlHdr, "단가구분", 728, 12);
		StyleCbo(this.cboDanGb, 797, 60, 10);
		this.AddLbl(this.pnlHdr, "구분", 871, 12);
		this.lblCustMg.SetBounds(914, 10, 110, 24);
		this.lblCustMg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.lblCustMg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		this.lblCustMg.BackColor = System.Drawing.Color.White;
		this.pnlHdr.Controls.AddRange(new System.Windows.Forms.Control[9] { this.txtYY, this.txtMM, this.txtDD, this.txtCustNm, this.txtCustCd, this.btnPickCust, this.cboJUNNO, this.cboDanGb, this.lblCustMg });
		this.AddLbl(this.pnlHdr, "센터", 6, 56);
		StyleCbo(this.cboCENTER, 49, 150, 52);
		this.AddLbl(this.pnlHdr, "영업부서", 213, 56);
		StyleCbo(this.cboBuse, 286, 140, 52);
		this.AddLbl(this.pnlHdr, "사원", 440, 56);
		StyleCbo(this.cboSacd, 483, 140, 52);
		this.pnlHdr.Controls.AddRange(new System.Windows.Forms.Control[3] { this.cboCENTER, this.cboBuse, this.cboSacd });
		System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel
		{
			Dock = System.Windows.Forms.DockStyle.Top,
			Height = 40,
			BackColor = System.Drawing.Color.FromArgb(236, 240, 248)
		};
		this.AddLbl(panel, "상품", 6, 10);
		StyleTb(this.txtJEPUM, 44, 180, 8);
		StyleTb(this.txtJpCd, 228, 80, 8);
		this.txtJpCd.ReadOnly = true;
		this.txtJpCd.BackColor = System.Drawing.Color.FromArgb(238, 240, 246);
		StylePick(this.btnPickJp, 312, 8);
		this.btnPickJp.Text = "…";
		this.AddLbl(panel, "규격", 343, 10);
		StyleTb(this.txtUNIT, 386, 90, 8);
		this.txtUNIT.ReadOnly = true;
		this.txtUNIT.BackColor = System.Drawing.Color.FromArgb(238, 240, 246);
		this.AddLbl(panel, "구분", 490, 10);
		StyleCbo(this.cboGUBUN, 533, 70, 8);
		this.AddLbl(panel, "단위", 617, 10);
		StyleCbo(this.cboDANWI, 660, 60, 8);
		this.AddLbl(panel, "소요량", 734, 10);
		StyleNum(this.txtSoQty, 790, 80, 8);
		this.AddLbl(panel, "발주량", 884, 10);
		StyleNum(this.txtOrQty, 940, 80, 8);
		this.AddLbl(panel, "과세", 1034, 10);
		StyleTb(this.txtVatGb, 1090, 56, 8);
		this.txtVatGb.ReadOnly = true;
		this.txtVatGb.BackColor = System.Drawing.Color.FromArgb(238, 240, 246);
		this.AddLbl(panel, "참고", 1160, 10);
		StyleTb(this.txtMEMO, 1203, 160, 8);
		this.btnAdd.SetBounds(1300, 7, 60, 26);
		this.btnAdd.Text = "추가";
		this.btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.btnAdd.BackColor = System.Drawing.Color.FromArgb(0, 100, 180);
		this.btnAdd.ForeColor = System.Drawing.Color.White;
		panel.Controls.AddRange(new System.Windows.Forms.Control[11]
		{
			this.txtJEPUM, this.txtJpCd, this.btnPickJp, this.txtUNIT, this.cboGUBUN, this.cboDANWI, this.txtSoQty, this.txtOrQty, this.txtVatGb, this.txtMEMO,
			this.btnAdd
		});
		this.txtJpDanwi.Visible = false;
		panel.Controls.Add(this.txtJpDanwi);
		this.ConfigGrid(this.dgv, 24);
		this.dgv.Dock = System.Windows.Forms.DockStyle.Fill;
		this.dgv.Columns.Add(this.NewCol("품번", 70, System.Drawing.ContentAlignment.MiddleLeft));
		this.dgv.Columns.Add(this.NewCol("바코드", 90, System.Drawing.ContentAlignment.MiddleLeft));
		this.dgv.Columns.Add(this.NewCol("품명", 200, System.Drawing.ContentAlignment.MiddleLeft));
		this.dgv.Columns.Add(this.NewCol("규격", 80, System.Drawing.ContentAlignment.MiddleLeft));
		this.dgv.Columns.Add(this.NewCol("단위", 46, System.Drawing.ContentAlignment.MiddleCenter));
		this.dgv.Columns.Add(this.NewCol("구분", 50, System.Drawing.ContentAlignment.MiddleCenter));
		this.dgv.Columns.Add(this.NewCol("관리단위", 56, System.Drawing.ContentAlignment.MiddleCenter));
		this.dgv.Columns.Add(this.NewCol("3개월", 62, System.Drawing.ContentAlignment.MiddleRight));
		this.dgv.Columns.Add(this.NewCol("2개월", 62, System.Drawing.ContentAlignment.MiddleRight));
		this.dgv.Columns.Add(this.NewCol("1개월", 62, System.Drawing.ContentAlignment.MiddleRight));
		this.dgv.Columns.Add(this.NewCol("평균", 62, System.Drawing.ContentAlignment.MiddleRight));
		this.dgv.Columns.Add(this.NewCol("전월매출", 70, System.Drawing.ContentAlignment.MiddleRight));
		this.dgv.Columns.Add(this.NewCol("현재고", 62, System.Drawing.ContentAlignment.MiddleRight));
		this.dgv.Columns.Add(this.NewCol("당월매출", 70, System.Drawing.ContentAlignment.MiddleRight));
		this.dgv.Columns.Add(this.NewCol("소요량", 62, System.Drawing.ContentAlignment.MiddleRight));
		DataGridViewTextBoxColumn colOrder = this.NewCol("발주량", 62, System.Drawing.ContentAlignment.MiddleRight);
		this.dgv.Columns.Add(colOrder);
		this.dgv.Columns.Add(this.NewCol("납품량", 62, System.Drawing.ContentAlignment.MiddleRight));
		this.dgv.Columns.Add(this.NewCol("납품일", 90, System.Drawing.ContentAlignment.MiddleCenter));
		this.dgv.Columns.Add(this.NewCol("입고량", 62, System.Drawing.ContentAlignment.MiddleRight));
		this.dgv.Columns.Add(this.NewCol("입고일", 90, System.Drawing.ContentAlignment.MiddleCenter));
		this.dgv.Columns.Add(this.NewCol("과세", 52, System.Drawing.ContentAlignment.MiddleCenter));
		this.dgv.Columns.Add(this.NewCol("참고사항", 150, System.Drawing.ContentAlignment.MiddleLeft));
		this.dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
		for (int i = 0; i <= this.dgv.Columns.Count - 1; i++)
		{
			this.dgv.Columns[i].SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.dgv.Columns[i].ReadOnly = i != 15;
		}
		this.dgv.ReadOnly = false;
		this.dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
		colOrder.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(255, 248, 225);
		this.stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
		this.stBar.SizingGrip = false;
		this.lblStatus.ForeColor = System.Drawing.Color.White;
		this.lblStatus.Font = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
		this.lblStatus.AutoSize = true;
		this.lblStatus.Spring = true;
		this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.stBar.Items.Add(this.lblStatus);
		base.Controls.Add(this.dgv);
		base.Controls.Add(panel);
		base.Controls.Add(this.pnlHdr);
		base.Controls.Add(this.tsMain);
		base.Controls.Add(this.stBar);
		DateInputFormatter.Attach(this.txtYY, this.txtMM, this.txtDD);
		base.ResumeLayout(false);
		base.PerformLayout();
	}

	/// <summary>
	/// Caption labels are sized from their measured text plus 14 pixels and are not kept in fields.
	/// </summary>
	private void AddLbl(Control parent, string text, int x, int y)
	{
		Label label = new Label
		{
			Text = text,
			Font = _lblFont,
			AutoSize = false,
			ForeColor = Color.FromArgb(50, 60, 80),
			TextAlign = ContentAlignment.MiddleCenter,
			BackColor = Color.FromArgb(214, 219, 227),
			BorderStyle = BorderStyle.FixedSingle
		};
		label.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
		parent.Controls.Add(label);
	}

	/// <summary>
	/// Same style as AddLbl, but with a fixed width and a height of 22.
	/// </summary>
	private void AddHdr(Control parent, string text, int x, int y, int w)
	{
		Label label = new Label
		{
			Text = text,
			Font = _lblFont,
			AutoSize = false,
			ForeColor = Color.FromArgb(50, 60, 80),
			TextAlign = ContentAlignment.MiddleCenter,
			BackColor = Color.FromArgb(214, 219, 227),
			BorderStyle = BorderStyle.FixedSingle
		};
		label.SetBounds(x, y, w, 22);
		parent.Controls.Add(label);
	}

	/// <summary>
	/// The arguments are x, width and y, in that order. The height is fixed at 24.
	/// </summary>
	private static void StyleTb(TextBox tb, int x, int w, int y)
	{
		tb.SetBounds(x, y, w, 24);
		tb.Font = _tbFont;
		tb.BorderStyle = BorderStyle.FixedSingle;
		tb.BackColor = Color.White;
	}

	/// <summary>
	/// Right-aligns the text, used for dates and quantities.
	/// </summary>
	private static void StyleNum(TextBox tb, int x, int w, int y)
	{
		StyleTb(tb, x, w, y);
		tb.TextAlign = HorizontalAlignment.Right;
	}

	/// <summary>
	/// Only cboJUNNO is editable. In the DropDownList combos the text must be one of the items,
	/// which is why SelectByCode adds unknown codes as items.
	/// </summary>
	private static void StyleCbo(ComboBox cbo, int x, int w, int y, bool editable = false)
	{
		cbo.SetBounds(x, y, w, 24);
		cbo.Font = _tbFont;
		cbo.DropDownStyle = (editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList);
	}

	/// <summary>
	/// TabStop is off, so Tab skips the picker buttons, and Enter or F1 in the text boxes opens the
	/// same searches.
	/// </summary>
	private static void StylePick(Button b, int x, int y)
	{
		b.SetBounds(x, y, 30, 24);
		b.FlatStyle = FlatStyle.Flat;
		b.BackColor = Color.FromArgb(60, 80, 120);
		b.ForeColor = Color.White;
		b.TabStop = false;
	}

	/// <summary>
	/// Shared grid styling: header colour, fonts, row height and no user-added or user-deleted
	/// rows.
	/// </summary>
	private void ConfigGrid(DataGridView g, int rowH)
	{
		g.BackgroundColor = Color.White;
		g.BorderStyle = BorderStyle.None;
		g.RowHeadersVisible = false;
		// Rows come only from code, so the IsNewRow checks elsewhere never match a real row.
		g.AllowUserToAddRows = false;
		g.AllowUserToDeleteRows = false;
		g.MultiSelect = false;
		g.Font = new Font("굴림", 10f, FontStyle.Bold);
		g.GridColor = Color.FromArgb(210, 215, 230);
		g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
		g.EnableHeadersVisualStyles = false;
		g.ColumnHeadersHeight = 28;
		g.RowTemplate.Height = rowH;
		DataGridViewCellStyle columnHeadersDefaultCellStyle = g.ColumnHeadersDefaultCellStyle;
		columnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
		columnHeadersDefaultCellStyle.ForeColor = Color.White;
		columnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
		columnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
		g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
	}

	/// <summary>
	/// Maps a ContentAlignment to the grid's cell alignment; anything other than center or right
	/// becomes left.
	/// </summary>
	private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
	{
		DataGridViewContentAlignment cellAlign = DataGridViewContentAlignment.MiddleLeft;
		switch (align)
		{
		case ContentAlignment.MiddleCenter:
			cellAlign = DataGridViewContentAlignment.MiddleCenter;
			break;
		case ContentAlignment.MiddleRight:
			cellAlign = DataGridViewContentAlignment.MiddleRight;
			break;
		}
		return new DataGridViewTextBoxColumn
		{
			HeaderText = text,
			Width = width,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = cellAlign,
				ForeColor = Color.Black
			}
		};
	}

	/// <summary>
	/// Every toolbar button gets the same 108×32 size, with the icon on the left and the text on
	/// the right.
	/// </summary>
	private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
	{
		b.Text = txt;
		b.AutoSize = false;
		b.Size = new Size(108, 32);
		b.Image = icon;
		b.ImageAlign = ContentAlignment.MiddleLeft;
		b.TextAlign = ContentAlignment.MiddleRight;
		b.BackColor = bg;
		b.ForeColor = Color.White;
		b.Font = new Font("굴림", 10f, FontStyle.Bold);
		b.Padding = new Padding(4, 0, 6, 0);
	}

	/// <summary>
	/// Draws one white letter centred on a transparent 20×20 bitmap, the same size as the toolbar's
	/// ImageScalingSize, so the icon is not rescaled.
	/// </summary>
	private static Image Ic(string letter)
	{
		Bitmap bitmap = new Bitmap(20, 20);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
			using Font font = new Font("굴림", 10f, FontStyle.Bold);
			using StringFormat format = new StringFormat
			{
				Alignment = StringAlignment.Center,
				LineAlignment = StringAlignment.Center
			};
			graphics.DrawString(letter, font, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), format);
		}
		return bitmap;
	}
}
