/*
 * Shows a per-product purchase and sales summary for a date range, filtered by supplier, product
 * and several combo-box codes, with a totals grid under the detail grid. The constructor builds
 * every control in InitializeComponent_Impl, where assigning through the wrapper properties hooks
 * each control's events. Load then restores the saved window bounds, fills the combos from table
 * WJ010 and presets the date boxes. ProSearch reads the filter controls into a LedgerQuery,
 * fetches rows either through local repository classes or through the API client depending on its
 * login state, and fills both grids. Print and Excel export pass the grids' current contents plus
 * text built from the filters to GridReportHelper, and the window bounds are kept under a per-user
 * registry key.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmPBS003 : Form
{
	/// <summary>
	/// Renders the toolstrip with the DarkColors table.
	/// </summary>
	private sealed class DarkRenderer : ToolStripProfessionalRenderer
	{
		public DarkRenderer()
			: base(new DarkColors())
		{
		}
	}

	/// <summary>
	/// Returns one color for gradient begin, middle, end and border, so the toolstrip paints as a
	/// flat band matching the BackColor set on tsMain and stBar.
	/// </summary>
	private sealed class DarkColors : ProfessionalColorTable
	{
		public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);

		public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);

		public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);

		public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
	}

	/// <summary>
	/// Subkey under HKEY_CURRENT_USER where SaveSettings writes and RestoreSettings reads the
	/// form's bounds.
	/// </summary>
	private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmPBS003";

	/// <summary>
	/// Set in Form_Shown; until then Form_Resize does not save, so the SetBounds call made by
	/// RestoreSettings during Load cannot write the bounds back before the form is visible.
	/// </summary>
	private bool _formShown;

	/// <summary>
	/// Maps each Buse combo display text ("code name") to its bare code; filled by LoadCombos, read
	/// by GetBuseCd, and after LoadCombos always holds an "" entry for the blank choice.
	/// </summary>
	private Dictionary<string, string> _buseMap = new Dictionary<string, string>();

	/// <summary>
	/// Same mapping as _buseMap for the Car combo, read by GetCarCd.
	/// </summary>
	private Dictionary<string, string> _carMap = new Dictionary<string, string>();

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

	private TextBox _txtCustNm;

	private TextBox _txtCustCd;

	private Button _btnPickCust;

	private TextBox _txtJpNm;

	private TextBox _txtJpCd;

	private Button _btnPickJp;

	private ComboBox _cboOrGb;

	private ComboBox _cboVatGb;

	private DataGridView _dgv;

	private DataGridView _dgvHap;

	private Splitter splitter;

	private StatusStrip stBar;

	private ToolStripStatusLabel lblStatus;

	/// <summary>
	/// Each wrapper property's accessors carry MethodImplOptions.Synchronized, which locks on the
	/// form instance; apart from that the getters and setters just hold the field.
	/// </summary>
	internal virtual ToolStrip tsMain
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
	/// Setters of event-bearing controls detach the handler from the old control before storing the
	/// new one and attach it afterwards, so reassigning a control never leaves a handler on two
	/// controls or twice on one.
	/// </summary>
	internal virtual ToolStripButton btnSearch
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

	internal virtual ToolStripButton btnPrint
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

	internal virtual ToolStripButton btnExcel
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

	internal virtual ToolStripButton btnPrintSetup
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

	internal virtual ToolStripButton btnClose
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

	/// <summary>
	/// All six date boxes, and both code boxes, share ymd_KeyDown for Enter-to-next-field and
	/// txt_Enter for select-all on focus.
	/// </summary>
	internal virtual TextBox txtStYY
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

	internal virtual TextBox txtStMM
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

	internal virtual TextBox txtStDD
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

	internal virtual Button btnStPick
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

	internal virtual TextBox txtEdYY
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

	internal virtual TextBox txtEdMM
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

	internal virtual TextBox txtEdDD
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

	internal virtual Button btnEdPick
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

	internal virtual ComboBox cboBuseCd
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

	internal virtual ComboBox cboCarCd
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

	/// <summary>
	/// The name box gets its own KeyDown (search on Enter or F1) and TextChanged (clear the code)
	/// handlers instead of ymd_KeyDown.
	/// </summary>
	internal virtual TextBox txtCustNm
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

	internal virtual TextBox txtCustCd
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

	internal virtual Button btnPickCust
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

	internal virtual TextBox txtJpNm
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

	internal virtual TextBox txtJpCd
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

	internal virtual Button btnPickJp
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

	internal virtual ComboBox cboOrGb
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboOrGb;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboOrGb = value;
		}
	}

	internal virtual ComboBox cboVatGb
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboVatGb;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboVatGb = value;
		}
	}

	internal virtual DataGridView dgv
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

	internal virtual DataGridView dgvHap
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

	/// <summary>
	/// Handlers are subscribed before the controls exist; they only fire later, on load, show,
	/// resize or close. InitializeComponent is empty, so InitializeComponent_Impl does all
	/// construction.
	/// </summary>
	public frmPBS003()
	{
		base.Load += Form_Load;
		base.Shown += Form_Shown;
		base.FormClosed += Form_FormClosed;
		base.Resize += Form_Resize;
		InitializeComponent();
		InitializeComponent_Impl();
	}

	/// <summary>
	/// RestoreSettings runs before the window first appears, so the form opens at its saved
	/// position and size; LoadCombos needs the combos that the constructor has already built.
	/// </summary>
	private void Form_Load(object sender, EventArgs e)
	{
		RestoreSettings();
		LoadCombos();
		InitDateInputs();
	}

	/// <summary>
	/// Focus is set here rather than in Load because a control can only take focus once the form is
	/// visible.
	/// </summary>
	private void Form_Shown(object sender, EventArgs e)
	{
		_formShown = true;
		txtCustNm.Focus();
	}

	/// <summary>
	/// Bounds are not saved while minimized, since a minimized window does not report its normal
	/// position and size. The tab keyed by the same string as the form's Tag is then removed when
	/// the MDI parent is a frmMain; otherwise nothing more happens.
	/// </summary>
	private void Form_FormClosed(object sender, FormClosedEventArgs e)
	{
		if (base.WindowState != FormWindowState.Minimized)
			SaveSettings();
		(base.MdiParent as frmMain)?.RemoveMenuTab("FRMPBS003");
	}

	/// <summary>
	/// Persists bounds on every resize after the first show, except while minimized.
	/// </summary>
	private void Form_Resize(object sender, EventArgs e)
	{
		if (_formShown && base.WindowState != FormWindowState.Minimized)
		{
			SaveSettings();
		}
	}

	/// <summary>
	/// Shortcuts are handled at form level whichever control has focus; returning true consumes the
	/// key. F9 and F10 make the same calls as the Print and Excel buttons and output what the grids
	/// currently show without searching again.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		switch (keyData)
		{
		case Keys.F6:
			ProSearch();
			return true;
		case Keys.F9:
			GridReportHelper.PrintSale008Report(this, dgv, dgvHap, "상품매입매출집계", BuildPeriodStr(), BuildOptStr(), false);
			return true;
		case Keys.F10:
			GridReportHelper.ExcelExportSale008(this, dgv, dgvHap, "상품매입매출집계", BuildPeriodStr(), BuildOptStr(), false);
			return true;
		case Keys.Escape:
			Close();
			return true;
		default:
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}

	/// <summary>
	/// Start date is day 01 of the current month and end date is today, e.g. on the 15th the range
	/// covers the 1st through the 15th of that month. Both come from the single DateTime.Now value,
	/// so they cannot straddle a month change.
	/// </summary>
	private void InitDateInputs()
	{
		DateTime now = DateTime.Now;
		DateTime dateTime = new DateTime(now.Year, now.Month, 1);
		txtStYY.Text = dateTime.ToString("yyyy");
		txtStMM.Text = dateTime.ToString("MM");
		txtStDD.Text = "01";
		txtEdYY.Text = now.ToString("yyyy");
		txtEdMM.Text = now.ToString("MM");
		txtEdDD.Text = now.ToString("dd");
	}

	/// <summary>
	/// Each of the three database combos starts with a blank item meaning no filter, and both maps
	/// start with "" mapped to "".
	/// </summary>
	private void LoadCombos()
	{
		cboBuseCd.Items.Clear();
		_buseMap.Clear();
		cboBuseCd.Items.Add("");
		_buseMap.Add("", "");
		cboCarCd.Items.Clear();
		_carMap.Clear();
		cboCarCd.Items.Add("");
		_carMap.Add("", "");
		cboOrGb.Items.Clear();
		cboOrGb.Items.Add("");
		// All three queries share one connection and filter WJ010 by the current AppGlobals.SaupCd
		// and a gubun_010 letter, ordered by code_010. If any query throws, the error is logged
		// and the combos keep whatever items were added before the failure, at least the blank
		// one.
		try
		{
			using (SqlConnection mainConnection = DbHelper.GetMainConnection())
			{
				foreach (var item in mainConnection.Query<(string CD, string NM)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
				{
					// Display text is code and name joined by a space; Trim drops the space when
					// the name is empty, so a bare code maps to itself.
					string buseDisplay = (item.CD + " " + item.NM).Trim();
					cboBuseCd.Items.Add(buseDisplay);
					// When two rows give the same display text, the map keeps the first row's
					// code, though both appear as combo items.
					if (!_buseMap.ContainsKey(buseDisplay))
					{
						_buseMap.Add(buseDisplay, item.CD);
					}
				}
				foreach (var carItem in mainConnection.Query<(string CD, string NM)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
				{
					string carDisplay = (carItem.CD + " " + carItem.NM).Trim();
					cboCarCd.Items.Add(carDisplay);
					if (!_carMap.ContainsKey(carDisplay))
					{
						_carMap.Add(carDisplay, carItem.CD);
					}
				}
				// This list has no map: ProSearch and BuildOptStr use the selected text itself as
				// the filter value.
				foreach (string orGb in mainConnection.Query<string>("SELECT name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'O' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
				{
					cboOrGb.Items.Add(orGb);
				}
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmPBS003.LoadCombos", ex);
		}
		// Tax-type choices are fixed in code rather than loaded; the blank one means no filter.
		cboVatGb.Items.Clear();
		cboVatGb.Items.AddRange(new string[3] { "", "과세", "면세" });
		// Index 0 is the blank item, present in every list even after a failed load, so these
		// assignments stay in range.
		cboBuseCd.SelectedIndex = 0;
		cboCarCd.SelectedIndex = 0;
		cboOrGb.SelectedIndex = 0;
		cboVatGb.SelectedIndex = 0;
	}

	/// <summary>
	/// Turns the selected Buse text into a code: blank gives "", a known display text gives its
	/// mapped code, otherwise the text before the first space is taken, e.g. "A1 North" gives "A1",
	/// and text with no space is returned whole.
	/// </summary>
	private string GetBuseCd()
	{
		string selected = (cboBuseCd.Text ?? "").Trim();
		if (selected.Length == 0)
		{
			return "";
		}
		if (_buseMap.TryGetValue(selected, out string code))
		{
			return code;
		}
		int space = selected.IndexOf(' ');
		if (space > 0)
		{
			return selected.Substring(0, space);
		}
		return selected;
	}

	/// <summary>
	/// Same lookup as GetBuseCd, against _carMap and the Car combo.
	/// </summary>
	private string GetCarCd()
	{
		string selected = (cboCarCd.Text ?? "").Trim();
		if (selected.Length == 0)
		{
			return "";
		}
		if (_carMap.TryGetValue(selected, out string code))
		{
			return code;
		}
		int space = selected.IndexOf(' ');
		if (space > 0)
		{
			return selected.Substring(0, space);
		}
		return selected;
	}

	/// <summary>
	/// Enter and F1 both open the supplier search; SuppressKeyPress keeps the key from reaching the
	/// text box, and F1 is also marked handled.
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
	/// Changing the supplier name also clears its code, so a stale code cannot keep filtering once
	/// the name is changed or gone.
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
	/// With an empty name the search is skipped and focus returns to the name box. A null result,
	/// meaning nothing was chosen, leaves both boxes as they are.
	/// </summary>
	private void DoCustSearch()
	{
		string custNm = (txtCustNm.Text ?? "").Trim();
		if (custNm.Length == 0)
		{
			txtCustNm.Focus();
			return;
		}
		try
		{
			CustSearchResult custSearchResult = CustSearchHelper.Search(custNm, "매입처", "", this, null, null, null, false);
			if (custSearchResult == null)
			{
				return;
			}
			// The name must be set before the code: setting the name fires txtCustNm_TextChanged,
			// which clears txtCustCd, so the reverse order would lose the chosen code.
			txtCustNm.Text = custSearchResult.Sangho;
			txtCustCd.Text = custSearchResult.CustCd;
		}
		catch (Exception ex)
		{
			// Lookup failures are only logged; the user sees no message.
			ErrorLogger.Log("frmPBS003.DoCustSearch", ex);
		}
	}

	/// <summary>
	/// Mirrors txtCustNm_KeyDown for the product name box.
	/// </summary>
	private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
	{
		switch (e.KeyCode)
		{
		case Keys.Return:
			e.SuppressKeyPress = true;
			DoJpSearch();
			break;
		case Keys.F1:
			e.SuppressKeyPress = true;
			e.Handled = true;
			DoJpSearch();
			break;
		}
	}

	/// <summary>
	/// Changing the product name clears the product code for the same reason as the supplier
	/// fields.
	/// </summary>
	private void txtJpNm_TextChanged(object sender, EventArgs e)
	{
		txtJpCd.Text = "";
	}

	private void btnPickJp_Click(object sender, EventArgs e)
	{
		DoJpSearch();
	}

	/// <summary>
	/// Same flow as DoCustSearch, using the product search with every other filter argument left
	/// blank.
	/// </summary>
	private void DoJpSearch()
	{
		string jpNm = (txtJpNm.Text ?? "").Trim();
		if (jpNm.Length == 0)
		{
			txtJpNm.Focus();
			return;
		}
		try
		{
			JepumSearchResult jepumSearchResult = JepumSearchHelper.Search(jpNm, "", "", "", "", "", this, false);
			if (jepumSearchResult == null)
			{
				return;
			}
			// Same ordering rule as in DoCustSearch: the name assignment clears txtJpCd through
			// txtJpNm_TextChanged, so the code is written last.
			txtJpNm.Text = jepumSearchResult.JpNm;
			txtJpCd.Text = jepumSearchResult.JpCd;
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmPBS003.DoJpSearch", ex);
		}
	}

	/// <summary>
	/// Enter moves focus to the next box in a fixed order and selects its text; on txtJpCd it runs
	/// the search instead. Any other key passes through untouched.
	/// </summary>
	private void ymd_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode != Keys.Return)
		{
			return;
		}
		e.SuppressKeyPress = true;
		// Only boxes subscribed to ymd_KeyDown arrive here as senders; txtCustNm and txtJpNm have
		// their own KeyDown handlers, so in this array they act only as focus targets, e.g. Enter
		// in txtEdDD moves to txtCustNm.
		TextBox[] order = new TextBox[10] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd, txtJpNm, txtJpCd };
		for (int i = 0; i <= order.Length - 1; i++)
		{
			if (sender != order[i])
			{
				continue;
			}
			// The final box triggers the search; for any other sender the i + 1 bound keeps the
			// index inside the array.
			if (sender == txtJpCd)
			{
				ProSearch();
			}
			else if (i + 1 < order.Length)
			{
				order[i + 1].Focus();
				order[i + 1].SelectAll();
			}
			break;
		}
	}

	/// <summary>
	/// SelectAll is queued with BeginInvoke so it runs after the focus change has finished; called
	/// directly inside Enter, a mouse click that gave focus could place the caret and drop the
	/// selection.
	/// </summary>
	private void txt_Enter(object sender, EventArgs e)
	{
		if (sender is TextBox tb)
		{
			BeginInvoke(new Action(delegate
			{
				tb.SelectAll();
			}));
		}
	}

	/// <summary>
	/// Filters that are blank after trimming go into LedgerQuery as null, which leaves that field
	/// unrestricted.
	/// </summary>
	private void ProSearch()
	{
		// Year, month and day texts are joined into one yyyyMMdd string with no date validation;
		// month and day are left-padded to two digits, so "2024" + "3" + "5" becomes
		// "20240305".
		string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		// Built the same way as the start date; the outer PadLeft only adds leading zeros when the
		// joined text is under eight characters, e.g. "24" + "03" + "05" becomes "00240305".
		string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		string custCd = txtCustCd.Text.Trim();
		string jpCd = txtJpCd.Text.Trim();
		string buseCd = GetBuseCd();
		string carCd = GetCarCd();
		string orGb = (cboOrGb.Text ?? "").Trim();
		string vatGb = (cboVatGb.Text ?? "").Trim();
		string saupCd = AppGlobals.SaupCd;
		try
		{
			// Both grids are emptied before fetching, so after an error or an empty result no rows
			// from the previous search remain.
			base.Cursor = Cursors.WaitCursor;
			dgv.SuspendLayout();
			dgv.Rows.Clear();
			dgvHap.SuspendLayout();
			dgvHap.Rows.Clear();
			// Running totals for the single dgvHap row; only raw quantities and amounts are
			// summed, never the per-row average prices.
			decimal ibQtySum = default(decimal);
			decimal ibHapSum = default(decimal);
			decimal slQtySum = default(decimal);
			decimal slHapSum = default(decimal);
			LedgerQuery ledgerQuery = new LedgerQuery
			{
				Saup = saupCd,
				StartYmd = stYmd,
				EndYmd = edYmd,
				CustCd = ((custCd.Length > 0) ? custCd : null),
				JpCd = ((jpCd.Length > 0) ? jpCd : null),
				Buse = ((buseCd.Length > 0) ? buseCd : null),
				Car = ((carCd.Length > 0) ? carCd : null),
				Orgb = ((orGb.Length > 0) ? orGb : null),
				VatGb = ((vatGb.Length > 0) ? vatGb : null)
			};
			IReadOnlyList<ProductBuySaleRow> rows;
			// The source depends on the API client's login state: when not logged in, rows come
			// through SalesService and SalesRepository on the local connection provider; when
			// logged in, the API call is awaited synchronously, blocking the UI thread until it
			// completes.
			if (!QuatafenApiClient.Instance.IsLoggedIn)
			{
				rows = new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetProductBuySaleSummaryPbs(ledgerQuery);
			}
			else
			{
				rows = QuatafenApiClient.Instance.GetProductBuySalePbsAsync(ledgerQuery).GetAwaiter().GetResult();
			}
			// The early return still runs the finally block, so layout resumes and the cursor
			// resets.
			if (rows.Count == 0)
			{
				lblStatus.Text = "  조회 결과 없음";
				MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			foreach (ProductBuySaleRow item in rows)
			{
				// Null quantities and amounts count as zero, both in the row and in the totals.
				decimal ibqty = item.ibqty.GetValueOrDefault();
				decimal ibhap = item.ibhap.GetValueOrDefault();
				decimal slqty = item.slqty.GetValueOrDefault();
				decimal slhap = item.slhap.GetValueOrDefault();
				// Average price is amount divided by quantity, rounded to a whole number with
				// decimal.Round's default round-half-to-even rule, e.g. 10000 / 3 = 3333.33 gives
				// 3333 and 5 / 2 = 2.5 gives 2. With zero quantity the amount itself is shown as
				// the price.
				decimal ibDanga = ((ibqty != 0m) ? decimal.Round(ibhap / ibqty, 0) : ibhap);
				decimal slDanga = ((slqty != 0m) ? decimal.Round(slhap / slqty, 0) : slhap);
				// Values follow the order of the nine dgv columns set up in
				// InitializeComponent_Impl; zeros appear as blank cells through FmtN.
				dgv.Rows.Add((item.jpcd ?? "").Trim(), (item.jpnm ?? "").Trim(), (item.unit ?? "").Trim(), FmtN(ibqty), FmtN(ibDanga), FmtN(ibhap), FmtN(slqty), FmtN(slDanga), FmtN(slhap));
				ibQtySum += ibqty;
				ibHapSum += ibhap;
				slQtySum += slqty;
				slHapSum += slhap;
			}
			// Four values matching dgvHap's four columns; since the grid was cleared above, this
			// is its only row, so Rows[0] below is the same totals row.
			dgvHap.Rows.Add(FmtN(ibQtySum), FmtN(ibHapSum), FmtN(slQtySum), FmtN(slHapSum));
			dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
			DataGridViewCellStyle defaultCellStyle = dgvHap.Rows[0].DefaultCellStyle;
			defaultCellStyle.BackColor = Color.FromArgb(255, 245, 220);
			defaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
			defaultCellStyle.ForeColor = Color.Black;
			// The row count uses a thousands separator, e.g. 1234 rows show as "1,234".
			lblStatus.Text = $"  조회 완료 — 상품 {dgv.Rows.Count:#,##0}건 / 기간 {stYmd}~{edYmd}";
		}
		catch (Exception ex)
		{
			// The error is logged and shown with its message; the grids keep any rows added before
			// the failure.
			ErrorLogger.Log("frmPBS003.ProSearch", ex);
			MessageBox.Show("조회 오류: " + ex.Message, Text);
		}
		finally
		{
			// Runs on every path, including the empty-result return and the error path.
			dgv.ResumeLayout();
			dgvHap.ResumeLayout();
			base.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Formats for display with thousands separators and up to two decimals, and turns zero or null
	/// into an empty string, e.g. 1234.567 gives "1,234.57" and 1234.5 gives "1,234.5".
	/// </summary>
	private static string FmtN(decimal? v)
	{
		if (!v.HasValue || v.Value == 0m)
		{
			return "";
		}
		return v.Value.ToString("#,##0.##");
	}

	/// <summary>
	/// Non-nullable overload, the one ProSearch calls, with the same rules.
	/// </summary>
	private static string FmtN(decimal v)
	{
		if (v == 0m)
		{
			return "";
		}
		return v.ToString("#,##0.##");
	}

	/// <summary>
	/// Uses the raw box texts, untrimmed and unpadded, so the report shows the period exactly as
	/// typed, unlike the yyyyMMdd strings ProSearch builds.
	/// </summary>
	private string BuildPeriodStr()
	{
		return $"{txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}";
	}

	/// <summary>
	/// Joins only the non-empty filters with three spaces; supplier and product show their code in
	/// parentheses when one is set, and combos show their full display text. With no filters the
	/// result is "".
	/// </summary>
	private string BuildOptStr()
	{
		List<string> list = new List<string>();
		string custNm = (txtCustNm.Text ?? "").Trim();
		string custCd = (txtCustCd.Text ?? "").Trim();
		string jpNm = (txtJpNm.Text ?? "").Trim();
		string jpCd = (txtJpCd.Text ?? "").Trim();
		if (custNm.Length > 0)
		{
			list.Add((custCd.Length > 0) ? $"매입처 : {custNm} ({custCd})" : ("매입처 : " + custNm));
		}
		if (jpNm.Length > 0)
		{
			list.Add((jpCd.Length > 0) ? $"상품 : {jpNm} ({jpCd})" : ("상품 : " + jpNm));
		}
		if (cboBuseCd.Text.Trim().Length > 0)
		{
			list.Add("영업부서 : " + cboBuseCd.Text);
		}
		if (cboOrGb.Text.Trim().Length > 0)
		{
			list.Add("주문구분 : " + cboOrGb.Text);
		}
		if (cboVatGb.Text.Trim().Length > 0)
		{
			list.Add("과세 : " + cboVatGb.Text);
		}
		return string.Join("   ", list);
	}

	private void btnSearch_Click(object sender, EventArgs e)
	{
		ProSearch();
	}

	/// <summary>
	/// Prints what the grids already hold; no search runs first.
	/// </summary>
	private void btnPrint_Click(object sender, EventArgs e)
	{
		GridReportHelper.PrintSale008Report(this, dgv, dgvHap, "상품매입매출집계", BuildPeriodStr(), BuildOptStr(), false);
	}

	private void btnExcel_Click(object sender, EventArgs e)
	{
		GridReportHelper.ExcelExportSale008(this, dgv, dgvHap, "상품매입매출집계", BuildPeriodStr(), BuildOptStr(), false);
	}

	/// <summary>
	/// Printer setup is delegated to AppGlobals with this form as owner.
	/// </summary>
	private void btnPrintSetup_Click(object sender, EventArgs e)
	{
		AppGlobals.ShowPrinterSetupDialog(this);
	}

	private void btnClose_Click(object sender, EventArgs e)
	{
		Close();
	}

	/// <summary>
	/// Creates the key if absent and writes position and size as DWORDs; any registry error is
	/// swallowed, so closing or resizing never fails on it.
	/// </summary>
	private void SaveSettings()
	{
		try
		{
			using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(REG_ROOT);
			registryKey?.SetValue("FORM_LEFT", base.Left, RegistryValueKind.DWord);
			registryKey?.SetValue("FORM_TOP", base.Top, RegistryValueKind.DWord);
			registryKey?.SetValue("FORM_WIDTH", base.Width, RegistryValueKind.DWord);
			registryKey?.SetValue("FORM_HEIGHT", base.Height, RegistryValueKind.DWord);
		}
		catch
		{
		}
	}

	/// <summary>
	/// Does nothing when the key is absent, leaving the 1500 x 820 size set in
	/// InitializeComponent_Impl. Absent values fall back to the defaults shown, and width and
	/// height are raised to MinimumSize (1400 x 720), e.g. a stored width of 900 becomes 1400; left
	/// and top are not checked. A value that cannot convert throws into the empty catch and the
	/// bounds stay unchanged.
	/// </summary>
	private void RestoreSettings()
	{
		try
		{
			using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(REG_ROOT);
			if (registryKey != null)
			{
				int width = Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1500));
				int height = Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 820));
				int left = Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 60));
				int top = Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 60));
				SetBounds(left, top, Math.Max(width, MinimumSize.Width), Math.Max(height, MinimumSize.Height));
			}
		}
		catch
		{
		}
	}

	private void InitializeComponent_Impl()
	{
		// Controls are created through the wrapper properties, so each assignment also wires that
		// control's events.
		tsMain = new ToolStrip();
		btnSearch = new ToolStripButton();
		btnPrint = new ToolStripButton();
		btnExcel = new ToolStripButton();
		btnPrintSetup = new ToolStripButton();
		btnClose = new ToolStripButton();
		pnlSearch = new Panel();
		txtStYY = new TextBox();
		txtStMM = new TextBox();
		txtStDD = new TextBox();
		btnStPick = new Button();
		txtEdYY = new TextBox();
		txtEdMM = new TextBox();
		txtEdDD = new TextBox();
		btnEdPick = new Button();
		cboBuseCd = new ComboBox();
		cboCarCd = new ComboBox();
		txtCustNm = new TextBox();
		txtCustCd = new TextBox();
		btnPickCust = new Button();
		txtJpNm = new TextBox();
		txtJpCd = new TextBox();
		btnPickJp = new Button();
		cboOrGb = new ComboBox();
		cboVatGb = new ComboBox();
		dgv = new DataGridView();
		dgvHap = new DataGridView();
		splitter = new Splitter();
		stBar = new StatusStrip();
		lblStatus = new ToolStripStatusLabel();
		// Layout is suspended while properties and child controls are set, and resumed once at the
		// end.
		SuspendLayout();
		Text = "상품매입매출집계";
		base.Tag = "FRMPBS003";
		BackColor = Color.FromArgb(240, 242, 248);
		AutoScaleMode = AutoScaleMode.None;
		// RestoreSettings clamps the restored size to this minimum, which is in place before Load
		// runs.
		MinimumSize = new Size(1400, 720);
		base.KeyPreview = true;
		base.Size = new Size(1500, 820);
		tsMain.BackColor = Color.FromArgb(51, 68, 100);
		tsMain.GripStyle = ToolStripGripStyle.Hidden;
		tsMain.ImageScalingSize = new Size(20, 20);
		tsMain.Renderer = new DarkRenderer();
		SetTsBtn(btnSearch, "조회(F6)", Ic("S"), Color.FromArgb(0, 100, 180));
		SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
		SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
		SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb(80, 90, 120));
		SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));
		tsMain.Items.AddRange(new ToolStripItem[7]
		{
			btnSearch,
			new ToolStripSeparator(),
			btnPrint,
			btnPrintSetup,
			btnExcel,
			new ToolStripSeparator(),
			btnClose
		});
		pnlSearch.Dock = DockStyle.Top;
		pnlSearch.Height = 96;
		pnlSearch.BackColor = SaleReportHelper.PanelBg;
		// Placement of the search-panel labels and inputs is delegated to SaleReportHelper.
		SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
		cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
		cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);
		SaleReportHelper.PlaceCustInline(pnlSearch, "매입처", 0, 49, 71, txtCustNm, txtCustCd, btnPickCust, 200, 60, false);
		SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 260, 49, 71, txtJpNm, txtJpCd, btnPickJp, 200, 60, false);
		cboOrGb.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "주문구분", 596, 1, 23, cboOrGb, 134);
		cboVatGb.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 730, 1, 23, cboVatGb, 70);
		// Totals grid: one row, docked at the bottom, with columns that cannot be sorted.
		ConfigGrid(dgvHap, 30);
		dgvHap.Dock = DockStyle.Bottom;
		dgvHap.Height = 60;
		dgvHap.Columns.Add(NewCol("매입수량", 160, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("매입금액", 200, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("매출수량", 160, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("매출금액", 200, ContentAlignment.MiddleRight));
		dgvHap.DefaultCellStyle.ForeColor = Color.Black;
		foreach (DataGridViewColumn column in dgvHap.Columns)
		{
			column.SortMode = DataGridViewColumnSortMode.NotSortable;
		}
		splitter.Dock = DockStyle.Bottom;
		splitter.Height = 4;
		splitter.BackColor = Color.FromArgb(180, 190, 220);
		// Detail grid fills the remaining space; Programmatic sort mode means clicking a header
		// does not sort the rows by itself.
		ConfigGrid(dgv, 28);
		dgv.Dock = DockStyle.Fill;
		dgv.Columns.Add(NewCol("품번", 80, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("품명", 260, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("규격", 90, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("매입수량", 90, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("매입평단가", 100, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("매입금액", 130, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("매출수량", 90, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("매출평단가", 100, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("매출금액", 130, ContentAlignment.MiddleRight));
		dgv.DefaultCellStyle.ForeColor = Color.Black;
		foreach (DataGridViewColumn column2 in dgv.Columns)
		{
			column2.SortMode = DataGridViewColumnSortMode.Programmatic;
		}
		stBar.BackColor = Color.FromArgb(51, 68, 100);
		stBar.SizingGrip = false;
		lblStatus.ForeColor = Color.White;
		lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
		lblStatus.AutoSize = true;
		lblStatus.Spring = true;
		lblStatus.TextAlign = ContentAlignment.MiddleLeft;
		stBar.Items.Add(lblStatus);
		// Docking is resolved from the last-added control backward, so stBar takes the bottom edge
		// first, tsMain and then pnlSearch take the top, dgvHap and the splitter stack above the
		// status bar, and dgv fills what is left.
		base.Controls.Add(dgv);
		base.Controls.Add(splitter);
		base.Controls.Add(dgvHap);
		base.Controls.Add(pnlSearch);
		base.Controls.Add(tsMain);
		base.Controls.Add(stBar);
		DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
		DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
		// Resuming without layout and then calling PerformLayout lays the whole form out once.
		ResumeLayout(performLayout: false);
		PerformLayout();
	}

	/// <summary>
	/// Shared grid look: read-only, single full-row selection, no rows added or deleted by the
	/// user, and the given row height. EnableHeadersVisualStyles is off so the header colors set
	/// below take effect.
	/// </summary>
	private void ConfigGrid(DataGridView g, int rowH)
	{
		g.BackgroundColor = Color.White;
		g.BorderStyle = BorderStyle.None;
		g.RowHeadersVisible = false;
		g.AllowUserToAddRows = false;
		g.AllowUserToDeleteRows = false;
		g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		g.MultiSelect = false;
		g.ReadOnly = true;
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
		g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
	}

	/// <summary>
	/// Only MiddleCenter and MiddleRight map to their grid equivalents; any other ContentAlignment
	/// becomes MiddleLeft. isLabel adds a shaded bold style on top.
	/// </summary>
	private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
	{
		DataGridViewContentAlignment alignment = align switch
		{
			ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter, 
			ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight, 
			_ => DataGridViewContentAlignment.MiddleLeft, 
		};
		DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle
		{
			Alignment = alignment,
			ForeColor = Color.Black
		};
		if (isLabel)
		{
			dataGridViewCellStyle.BackColor = Color.FromArgb(230, 235, 248);
			dataGridViewCellStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
		}
		return new DataGridViewTextBoxColumn
		{
			HeaderText = text,
			Width = width,
			DefaultCellStyle = dataGridViewCellStyle
		};
	}

	/// <summary>
	/// AutoSize is off and the size fixed at 110 x 32, so every toolbar button has the same width
	/// whatever its caption.
	/// </summary>
	private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
	{
		b.Text = txt;
		b.AutoSize = false;
		b.Size = new Size(110, 32);
		b.Image = icon;
		b.ImageAlign = ContentAlignment.MiddleLeft;
		b.TextAlign = ContentAlignment.MiddleRight;
		b.BackColor = bg;
		b.ForeColor = Color.White;
		b.Font = new Font("굴림", 10f, FontStyle.Bold);
		b.Padding = new Padding(4, 0, 8, 0);
	}

	/// <summary>
	/// Draws the letter in white, centered, on a transparent 20 x 20 bitmap matching
	/// tsMain.ImageScalingSize; the bitmap goes back to the caller, which keeps it as the button
	/// image.
	/// </summary>
	private static Image Ic(string letter)
	{
		Bitmap bitmap = new Bitmap(20, 20);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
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

	/// <summary>
	/// Disposes the designer container when present, and calls the base Dispose through finally
	/// even if that throws.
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
	/// Empty; every control is built in InitializeComponent_Impl.
	/// </summary>
	[DebuggerStepThrough]
	private void InitializeComponent()
	{
	}
}
