/*
 * Shows a daily purchase ledger in a read-only grid, filtered by a date range, an optional
 * cboBuseCd code, a tax class and a supplier. ProSearch builds a LedgerQuery from the inputs. It
 * gets rows from QuatafenApiClient when that client is logged in, otherwise from a local
 * PurchaseService. It then writes each line followed by supplier subtotals, day subtotals and one
 * grand total. Print and Excel export hand the grid, as it is filled, to GridReportHelper together
 * with a period string and a condition string. Window bounds are restored from the registry on
 * Load and saved on resize (only after Shown) and on close. Each control property setter moves its
 * event handlers to the new control, so the assignments in InitializeComponent_Impl are what wire
 * the handlers.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core;
using SylaFen.Core.Data;
using SylaFen.Core.Services;
using SylaFen.Core.Models;
using System;
using System.Windows.Forms;


namespace SylaFen;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmBUY005 : Form
{
	/// <summary>
	/// Row shape with one nullable property per ledger field, so a missing quantity or amount stays
	/// null instead of zero.
	/// </summary>
	private class SaleLine
	{
		public string ymd { get; set; }

		public string custcd_110 { get; set; }

		public string sangho_030 { get; set; }

		public string junno_110 { get; set; }

		public int? seq_110 { get; set; }

		public string jpcd_110 { get; set; }

		public string jpnm_020 { get; set; }

		public string unit_020 { get; set; }

		public string danwi_020 { get; set; }

		public decimal? boxqty_110 { get; set; }

		public decimal? eaqty_110 { get; set; }

		public decimal? totqty_110 { get; set; }

		public decimal? ibeaga_110 { get; set; }

		public decimal? amt_110 { get; set; }

		public decimal? vat_110 { get; set; }

		public decimal? hap_110 { get; set; }

		public string gubun_110 { get; set; }

		public string vatgb_110 { get; set; }

		public string memo_110 { get; set; }
	}

	/// <summary>
	/// SaveSettings and RestoreSettings write the same path as an inline literal rather than
	/// reading this constant, so changing only the constant does not move where settings are
	/// stored.
	/// </summary>
	private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmBUY005";

	/// <summary>
	/// Maps each cboBuseCd display text to its code. LoadCombos fills it and GetBuseCd reads it.
	/// The blank first entry maps to an empty code.
	/// </summary>
	private Dictionary<string, string> _buseMap = new Dictionary<string, string>();

	/// <summary>
	/// Set in Form_Shown. Form_Resize checks it so that resizes during construction and Load,
	/// including RestoreSettings' SetBounds, don't overwrite the saved bounds before the form is on
	/// screen.
	/// </summary>
	private bool _formShown;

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

	private TextBox _txtEdYY;

	private TextBox _txtEdMM;

	private TextBox _txtEdDD;

	private Button _btnStPick;

	private Button _btnEdPick;

	private ComboBox _cboBuseCd;

	private ComboBox _cboVatGb;

	private TextBox _txtCustNm;

	private TextBox _txtCustCd;

	private Button _btnPickCust;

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

	/// <summary>
	/// Every event-bearing control property follows this pattern. The old instance is unhooked and
	/// the new one is hooked, so the click handler always follows whichever button is assigned.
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
			EventHandler clickHandler = btnSearch_Click;
			ToolStripButton btnSearch = _btnSearch;
			if (btnSearch != null)
			{
				btnSearch.Click -= clickHandler;
			}
			_btnSearch = value;
			btnSearch = _btnSearch;
			if (btnSearch != null)
			{
				btnSearch.Click += clickHandler;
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
			EventHandler clickHandler = btnPrint_Click;
			ToolStripButton btnPrint = _btnPrint;
			if (btnPrint != null)
			{
				btnPrint.Click -= clickHandler;
			}
			_btnPrint = value;
			btnPrint = _btnPrint;
			if (btnPrint != null)
			{
				btnPrint.Click += clickHandler;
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
			EventHandler clickHandler = btnExcel_Click;
			ToolStripButton btnExcel = _btnExcel;
			if (btnExcel != null)
			{
				btnExcel.Click -= clickHandler;
			}
			_btnExcel = value;
			btnExcel = _btnExcel;
			if (btnExcel != null)
			{
				btnExcel.Click += clickHandler;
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
			EventHandler clickHandler = btnPrintSetup_Click;
			ToolStripButton btnPrintSetup = _btnPrintSetup;
			if (btnPrintSetup != null)
			{
				btnPrintSetup.Click -= clickHandler;
			}
			_btnPrintSetup = value;
			btnPrintSetup = _btnPrintSetup;
			if (btnPrintSetup != null)
			{
				btnPrintSetup.Click += clickHandler;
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
			EventHandler clickHandler = btnClose_Click;
			ToolStripButton btnClose = _btnClose;
			if (btnClose != null)
			{
				btnClose.Click -= clickHandler;
			}
			_btnClose = value;
			btnClose = _btnClose;
			if (btnClose != null)
			{
				btnClose.Click += clickHandler;
			}
		}
	}

	/// <summary>
	/// The six date boxes share ymd_KeyDown, which moves focus on Enter, and txt_Enter, which
	/// selects all text on focus.
	/// </summary>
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
			KeyEventHandler keyDownHandler = ymd_KeyDown;
			EventHandler enterHandler = txt_Enter;
			TextBox txtStYY = _txtStYY;
			if (txtStYY != null)
			{
				txtStYY.KeyDown -= keyDownHandler;
				txtStYY.Enter -= enterHandler;
			}
			_txtStYY = value;
			txtStYY = _txtStYY;
			if (txtStYY != null)
			{
				txtStYY.KeyDown += keyDownHandler;
				txtStYY.Enter += enterHandler;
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
			KeyEventHandler keyDownHandler = ymd_KeyDown;
			EventHandler enterHandler = txt_Enter;
			TextBox txtStMM = _txtStMM;
			if (txtStMM != null)
			{
				txtStMM.KeyDown -= keyDownHandler;
				txtStMM.Enter -= enterHandler;
			}
			_txtStMM = value;
			txtStMM = _txtStMM;
			if (txtStMM != null)
			{
				txtStMM.KeyDown += keyDownHandler;
				txtStMM.Enter += enterHandler;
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
			KeyEventHandler keyDownHandler = ymd_KeyDown;
			EventHandler enterHandler = txt_Enter;
			TextBox txtStDD = _txtStDD;
			if (txtStDD != null)
			{
				txtStDD.KeyDown -= keyDownHandler;
				txtStDD.Enter -= enterHandler;
			}
			_txtStDD = value;
			txtStDD = _txtStDD;
			if (txtStDD != null)
			{
				txtStDD.KeyDown += keyDownHandler;
				txtStDD.Enter += enterHandler;
			}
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
			KeyEventHandler keyDownHandler = ymd_KeyDown;
			EventHandler enterHandler = txt_Enter;
			TextBox txtEdYY = _txtEdYY;
			if (txtEdYY != null)
			{
				txtEdYY.KeyDown -= keyDownHandler;
				txtEdYY.Enter -= enterHandler;
			}
			_txtEdYY = value;
			txtEdYY = _txtEdYY;
			if (txtEdYY != null)
			{
				txtEdYY.KeyDown += keyDownHandler;
				txtEdYY.Enter += enterHandler;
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
			KeyEventHandler keyDownHandler = ymd_KeyDown;
			EventHandler enterHandler = txt_Enter;
			TextBox txtEdMM = _txtEdMM;
			if (txtEdMM != null)
			{
				txtEdMM.KeyDown -= keyDownHandler;
				txtEdMM.Enter -= enterHandler;
			}
			_txtEdMM = value;
			txtEdMM = _txtEdMM;
			if (txtEdMM != null)
			{
				txtEdMM.KeyDown += keyDownHandler;
				txtEdMM.Enter += enterHandler;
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
			KeyEventHandler keyDownHandler = ymd_KeyDown;
			EventHandler enterHandler = txt_Enter;
			TextBox txtEdDD = _txtEdDD;
			if (txtEdDD != null)
			{
				txtEdDD.KeyDown -= keyDownHandler;
				txtEdDD.Enter -= enterHandler;
			}
			_txtEdDD = value;
			txtEdDD = _txtEdDD;
			if (txtEdDD != null)
			{
				txtEdDD.KeyDown += keyDownHandler;
				txtEdDD.Enter += enterHandler;
			}
		}
	}

	/// <summary>
	/// No handler is attached in this setter, unlike the text box properties.
	/// </summary>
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

	private ComboBox cboVatGb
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

	/// <summary>
	/// Enter and F1 both start a supplier search. Emptying the text also clears txtCustCd.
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
			KeyEventHandler keyDownHandler = txtCustNm_KeyDown;
			EventHandler textChangedHandler = txtCustNm_TextChanged;
			EventHandler enterHandler = txt_Enter;
			TextBox txtCustNm = _txtCustNm;
			if (txtCustNm != null)
			{
				txtCustNm.KeyDown -= keyDownHandler;
				txtCustNm.TextChanged -= textChangedHandler;
				txtCustNm.Enter -= enterHandler;
			}
			_txtCustNm = value;
			txtCustNm = _txtCustNm;
			if (txtCustNm != null)
			{
				txtCustNm.KeyDown += keyDownHandler;
				txtCustNm.TextChanged += textChangedHandler;
				txtCustNm.Enter += enterHandler;
			}
		}
	}

	/// <summary>
	/// Uses ymd_KeyDown rather than a handler of its own. Because this box is last in that
	/// handler's order, Enter here runs ProSearch.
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
			KeyEventHandler keyDownHandler = ymd_KeyDown;
			EventHandler enterHandler = txt_Enter;
			TextBox txtCustCd = _txtCustCd;
			if (txtCustCd != null)
			{
				txtCustCd.KeyDown -= keyDownHandler;
				txtCustCd.Enter -= enterHandler;
			}
			_txtCustCd = value;
			txtCustCd = _txtCustCd;
			if (txtCustCd != null)
			{
				txtCustCd.KeyDown += keyDownHandler;
				txtCustCd.Enter += enterHandler;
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
			EventHandler clickHandler = btnPickCust_Click;
			Button btnPickCust = _btnPickCust;
			if (btnPickCust != null)
			{
				btnPickCust.Click -= clickHandler;
			}
			_btnPickCust = value;
			btnPickCust = _btnPickCust;
			if (btnPickCust != null)
			{
				btnPickCust.Click += clickHandler;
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

	/// <summary>
	/// InitializeComponent is empty, so InitializeComponent_Impl builds the controls.
	/// ApplyGridGroupHeader finds columns by header text, so it must run after the columns have
	/// been added.
	/// </summary>
	public frmBUY005()
	{
		this.FormClosed += new FormClosedEventHandler(Form_FormClosed);
		this.Resize += new EventHandler(Form_Resize);
		this.Load += new EventHandler(Form_Load);
		this.Shown += new EventHandler(Form_Shown);
		InitializeComponent();
		InitializeComponent_Impl();
		ApplyGridGroupHeader(dgv);
	}

	/// <summary>
	/// RestoreSettings runs first, which sets the bounds before the form is shown. LoadCombos then
	/// queries the database, and InitDateInputs sets the default range.
	/// </summary>
	private void Form_Load(object sender, EventArgs e)
	{
		RestoreSettings();
		LoadCombos();
		InitDateInputs();
	}

	/// <summary>
	/// From this point Form_Resize may save bounds. Focus starts on the supplier name.
	/// </summary>
	private void Form_Shown(object sender, EventArgs e)
	{
		_formShown = true;
		txtCustNm.Focus();
	}

	/// <summary>
	/// A minimized window's Left/Top/Width/Height are not its normal bounds, so saving is skipped
	/// in that state. The menu tab key matches this.Tag set in InitializeComponent_Impl.
	/// </summary>
	private void Form_FormClosed(object sender, FormClosedEventArgs e)
	{
		if (WindowState != FormWindowState.Minimized)
			SaveSettings();
		(MdiParent as frmMain)?.RemoveMenuTab("FRMBUY005");
	}

	private void Form_Resize(object sender, EventArgs e)
	{
		if (_formShown && this.WindowState != FormWindowState.Minimized)
		{
			SaveSettings();
		}
	}

	/// <summary>
	/// Escape closes the form, F6 searches, F9 prints and F10 exports. The first branch covers
	/// Escape and F6, because both values are not above F6. Key combinations with a modifier carry
	/// extra bits, so they match none of these and fall through to the base class.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		if (keyData <= Keys.F6)
		{
			if (keyData == Keys.Escape)
			{
				this.Close();
				return true;
			}
			if (keyData == Keys.F6)
			{
				ProSearch();
				return true;
			}
		}
		else if (keyData != Keys.F9)
		{
			if (keyData == Keys.F10)
			{
				GridReportHelper.ExcelExportBuy005(this, dgv, null, "일자별매입원장", BuildPeriodStr(), BuildCustDisplay());
				return true;
			}
		}
		else
		{
			GridReportHelper.PrintBuy005Report(this, dgv, null, "일자별매입원장", BuildPeriodStr(), BuildCustDisplay());
			return true;
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}

	/// <summary>
	/// The start is the first day of the current month and the end is today. Month and day come
	/// from the "MM" and "dd" formats, so they are always two digits.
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
	/// The blank entry is added before the query, so if the database call fails and is logged,
	/// cboBuseCd still holds that one entry. The VAT combo is filled either way. Items are shown as
	/// "code name", trimmed. When two rows give the same display text, both appear in the list but
	/// the map keeps the first code.
	/// </summary>
	private void LoadCombos()
	{
		cboBuseCd.Items.Clear();
		_buseMap.Clear();
		cboBuseCd.Items.Add("");
		_buseMap.Add("", "");
		try
		{
			using (SqlConnection conn = DbHelper.GetMainConnection())
			{
				foreach (var item in conn.Query<(string, string)>("SELECT code_010, name_010 FROM WJ010  WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010", new
				{
					S = AppGlobals.SaupCd
				}).AsList())
				{
					string display = (item.Item1 + " " + item.Item2).Trim();
					cboBuseCd.Items.Add(display);
					if (!_buseMap.ContainsKey(display))
					{
						_buseMap.Add(display, item.Item1);
					}
				}
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmBUY005.LoadCombos", ex);
		}
		cboVatGb.Items.Clear();
		cboVatGb.Items.AddRange(new string[3] { "", "과세", "면세" });
		cboBuseCd.SelectedIndex = 0;
		cboVatGb.SelectedIndex = 0;
	}

	/// <summary>
	/// Looks the selected text up in _buseMap. If it is not found, the code falls back to the text
	/// before the first space, or to the whole text when there is no space. Example: "10 Sales"
	/// gives "10" either way. Blank text gives an empty code.
	/// </summary>
	private string GetBuseCd()
	{
		string selected = (cboBuseCd.Text ?? "").Trim();
		if (selected.Length == 0)
		{
			return "";
		}
		string code;
		if (_buseMap.TryGetValue(selected, out code))
		{
			return code;
		}
		int space = selected.IndexOf(' ');
		if (space <= 0)
		{
			return selected;
		}
		return selected.Substring(0, space);
	}

	/// <summary>
	/// SuppressKeyPress stops Enter or F1 from reaching the box as a character. F1 is also marked
	/// Handled.
	/// </summary>
	private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
	{
		Keys keyCode = e.KeyCode;
		if (keyCode != Keys.Return)
		{
			if (keyCode == Keys.F1)
			{
				e.SuppressKeyPress = true;
				e.Handled = true;
				DoCustSearch();
			}
		}
		else
		{
			e.SuppressKeyPress = true;
			DoCustSearch();
		}
	}

	/// <summary>
	/// ProSearch filters on txtCustCd, so clearing the name also drops a code picked earlier.
	/// </summary>
	private void txtCustNm_TextChanged(object sender, EventArgs e)
	{
		if (txtCustNm.Text.Trim().Length == 0)
		{
			txtCustCd.Text = "";
		}
	}

	private void btnPickCust_Click(object sender, EventArgs e)
	{
		DoCustSearch();
	}

	/// <summary>
	/// An empty keyword only returns focus to the box, without opening the search. A null result
	/// leaves both boxes unchanged. Otherwise the code is set before the name, and setting the name
	/// fires txtCustNm_TextChanged.
	/// </summary>
	private void DoCustSearch()
	{
		string keyword = (txtCustNm.Text ?? "").Trim();
		if (keyword.Length == 0)
		{
			txtCustNm.Focus();
			return;
		}
		try
		{
			CustSearchResult custSearchResult = CustSearchHelper.Search(keyword, "매입처", "", this);
			if (custSearchResult != null)
			{
				txtCustCd.Text = custSearchResult.CustCd;
				txtCustNm.Text = custSearchResult.Sangho;
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmBUY005.DoCustSearch", ex);
		}
	}

	/// <summary>
	/// Each date is built as year + month + day. Month and day are left-padded to two digits, so
	/// month "3" becomes "03". The whole string is then left-padded with zeros to eight characters.
	/// </summary>
	private void ProSearch()
	{
		string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		string buseCd = GetBuseCd();
		string vatGb = (cboVatGb.Text ?? "").Trim();
		string custCd = (txtCustCd.Text ?? "").Trim();
		string saup = AppGlobals.SaupCd;
		try
		{
			this.Cursor = Cursors.WaitCursor;
			dgv.SuspendLayout();
			dgv.Rows.Clear();
			var q = new LedgerQuery
			{
				Saup = saup,
				StartYmd = stYmd,
				EndYmd = edYmd,
				Buse = buseCd,
				VatGb = vatGb,
				CustCd = custCd
			};
			// When logged in, the API call is blocked on with GetAwaiter().GetResult(). Its
			// exception therefore reaches the catch below unwrapped, not as an AggregateException.
			IReadOnlyList<PurchaseRow> rows = ((!QuatafenApiClient.Instance.IsLoggedIn) ? new PurchaseService(new PurchaseRepository(WinFormsDbConnectionProvider.Instance)).GetPurchases(q) : QuatafenApiClient.Instance.GetPurchasesAsync(q).GetAwaiter().GetResult()).Rows;
			// The grid was already cleared above, so an empty result leaves it empty. The finally
			// block still resumes layout and resets the cursor after this return.
			if (rows.Count == 0)
			{
				lblStatus.Text = "  조회 결과 없음";
				MessageBox.Show("조회 데이터가 없습니다.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			// Empty prevYmd and prevCustCd mean no line has been read yet. Index 0 of each array
			// is supply amount, 1 is VAT and 2 is the total.
			string prevYmd = "";
			string prevCustCd = "";
			string custName = "";
			decimal[] custSum = new decimal[3];
			decimal[] daySum = new decimal[3];
			decimal[] totalSum = new decimal[3];
			foreach (PurchaseRow item in rows)
			{
				string ymd = item.ymd;
				string custcd_ = item.custcd_110;
				// Closes the supplier subtotal when either the supplier or the date changes, so
				// one supplier's lines across two days get two subtotals. This must run before the
				// day subtotal so that the last supplier's subtotal sits above its day's total.
				// prevCustCd empty means no line has been seen yet.
				if (prevCustCd.Length > 0 && ((custcd_ ?? "") != (prevCustCd ?? "") || (ymd ?? "") != (prevYmd ?? "")))
				{
					AddCustSubtotal(custName, custSum);
					Array.Clear(custSum, 0, custSum.Length);
				}
				// The day subtotal is labeled with prevYmd, because the current line already
				// belongs to the next day.
				if (prevYmd.Length > 0 && (ymd ?? "") != (prevYmd ?? ""))
				{
					AddDaySubtotal(prevYmd, daySum);
					Array.Clear(daySum, 0, daySum.Length);
				}
				// A date cell or supplier cell is filled only on the first line where its value
				// changes. newCustNm uses the same test as newCustCd, so the name is shown exactly
				// when the code is. A change of date alone prints the date but not the supplier
				// cells, even though a supplier subtotal row was just inserted.
				bool newYmd = (ymd ?? "") != (prevYmd ?? "");
				bool newCustCd = (custcd_ ?? "") != (prevCustCd ?? "");
				bool newCustNm = (custcd_ ?? "") != (prevCustCd ?? "");
				string ymdCell = newYmd ? FormatYmdShort(ymd) : "";
				string custCdCell = (newCustCd ? custcd_ : "");
				string custNmCell = (newCustNm ? (item.sangho_030 ?? "").Trim() : "");
				string junno = (item.junno_110 ?? "").Trim();
				int? seq = item.seq_110;
				string seqCell = seq.HasValue ? seq.Value.ToString() : "";
				string jpcd = (item.jpcd_110 ?? "").Trim();
				string jpnm = (item.jpnm_020 ?? "").Trim();
				string unit = (item.unit_020 ?? "").Trim();
				string danwi = (item.danwi_020 ?? "").Trim();
				string boxqty = FmtN(item.boxqty_110);
				string eaqty = FmtN(item.eaqty_110);
				string totqty = FmtN(item.totqty_110);
				string boxga = FmtN(item.boxga_110);
				string eaga = FmtN(item.ibeaga_110);
				string amt = FmtN(item.amt_110);
				string vat = FmtN(item.vat_110);
				string hap = FmtN(item.hap_110);
				string gubun = (item.gubun_110 ?? "").Trim();
				// A blank gubun or the default "매입" is shown as blank, and likewise a blank vatgb
				// or "과세", so only other values are displayed.
				string gubunCell = ((string.IsNullOrEmpty(gubun) || gubun == "매입") ? "" : gubun);
				string vatgb = (item.vatgb_110 ?? "").Trim();
				string vatgbCell = ((string.IsNullOrEmpty(vatgb) || vatgb == "과세") ? "" : vatgb);
				string memo = (item.memo_110 ?? "").Trim();
				// The 20 values must follow the column order added in InitializeComponent_Impl.
				// junno and seq go into columns 3 and 4, which are hidden.
				dgv.Rows.Add(new object[20]
				{
					ymdCell, custCdCell, custNmCell, junno, seqCell, jpcd, jpnm, unit, danwi, boxqty,
					eaqty, totqty, boxga, eaga, amt, vat, hap, gubunCell, vatgbCell, memo
				});
				// Null amounts count as zero. All three accumulators get the same values: custSum per
				// supplier, daySum per day, totalSum for the grand total.
				decimal lineAmt = item.amt_110.GetValueOrDefault();
				decimal lineVat = item.vat_110.GetValueOrDefault();
				decimal lineHap = item.hap_110.GetValueOrDefault();
				custSum[0] += lineAmt;
				custSum[1] += lineVat;
				custSum[2] += lineHap;
				daySum[0] += lineAmt;
				daySum[1] += lineVat;
				daySum[2] += lineHap;
				totalSum[0] += lineAmt;
				totalSum[1] += lineVat;
				totalSum[2] += lineHap;
				// Null date or supplier values are stored as "", the same as the no-line-yet
				// state.
				prevYmd = ymd ?? "";
				prevCustCd = custcd_ ?? "";
				custName = (item.sangho_030 ?? "").Trim();
			}
			// Flushes the last open groups in the same order as inside the loop: the supplier
			// subtotal, then the day subtotal, then the grand total.
			if (prevCustCd.Length > 0)
			{
				AddCustSubtotal(custName, custSum);
			}
			if (prevYmd.Length > 0)
			{
				AddDaySubtotal(prevYmd, daySum);
			}
			AddGrandTotal(totalSum);
			// The count includes the subtotal and total rows, not only purchase lines.
			lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행";
		}
		catch (Exception ex)
		{
			// Rows added before the failure stay in the grid.
			ErrorLogger.Log("frmBUY005.ProSearch", ex);
			MessageBox.Show("조회 오류: " + ex.Message, this.Text);
		}
		finally
		{
			dgv.ResumeLayout();
			this.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// The name goes in column 2 and the three sums in columns 14–16, under supply amount, VAT and
	/// total. A zero sum shows as blank through FmtN.
	/// </summary>
	private void AddCustSubtotal(string name, decimal[] sum)
	{
		Color color = Color.FromArgb(232, 240, 252);
		int index = dgv.Rows.Add("", "", "[거래처소계] " + name, "", "", "", "", "", "", "", "", "", "", "", FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), "소계", "", "");
		DataGridViewCellStyle defaultCellStyle = dgv.Rows[index].DefaultCellStyle;
		defaultCellStyle.BackColor = color;
		defaultCellStyle.ForeColor = Color.Black;
	}

	/// <summary>
	/// The marker goes in column 0 and the short date in column 2. The row is bold, unlike the
	/// supplier subtotal.
	/// </summary>
	private void AddDaySubtotal(string ymd, decimal[] sum)
	{
		Color color = Color.FromArgb(232, 246, 232);
		int index = dgv.Rows.Add("[일계]", "", FormatYmdShort(ymd), "", "", "", "", "", "", "", "", "", "", "", FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), "일계", "", "");
		DataGridViewCellStyle defaultCellStyle = dgv.Rows[index].DefaultCellStyle;
		defaultCellStyle.BackColor = color;
		defaultCellStyle.Font = global::SylaFen.AppFontManager.GridRowFont(FontStyle.Bold);
		defaultCellStyle.ForeColor = Color.Black;
	}

	/// <summary>
	/// Uses the same columns as the subtotals, with a bold font and its own background.
	/// </summary>
	private void AddGrandTotal(decimal[] sum)
	{
		Color color = Color.FromArgb(255, 245, 220);
		int index = dgv.Rows.Add("[합계]", "", "", "", "", "", "", "", "", "", "", "", "", "", FmtN(sum[0]), FmtN(sum[1]), FmtN(sum[2]), "합계", "", "");
		DataGridViewCellStyle defaultCellStyle = dgv.Rows[index].DefaultCellStyle;
		defaultCellStyle.BackColor = color;
		defaultCellStyle.Font = global::SylaFen.AppFontManager.GridRowFont(FontStyle.Bold);
		defaultCellStyle.ForeColor = Color.Black;
	}

	/// <summary>
	/// Null or shorter-than-eight strings are returned unchanged. Otherwise Strings.Mid, which is
	/// 1-based, takes characters 5–6 and 7–8, so "abcdefgh" becomes "ef-gh".
	/// </summary>
	private static string FormatYmdShort(string ymd)
	{
		if (ymd == null || ymd.Length < 8)
		{
			return ymd;
		}
		return Strings.Mid(ymd, 5, 2) + "-" + Strings.Mid(ymd, 7, 2);
	}

	/// <summary>
	/// Null and zero both return "". Other values get group separators and at most two decimals
	/// with trailing zeros dropped: 1234.5 gives "1,234.5" and 1000 gives "1,000" under a culture
	/// with comma grouping.
	/// </summary>
	private static string FmtN(decimal? v)
	{
		if (v.HasValue && v != 0m)
		{
			return v.Value.ToString("#,##0.##");
		}
		return "";
	}

	/// <summary>
	/// Uses the raw box text without padding, unlike BuildPeriodStr.
	/// </summary>
	private string BuildCond()
	{
		return $"[ 기간: {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}   영업부서: {cboBuseCd.Text}   세구분: {cboVatGb.Text}   매입처: {txtCustNm.Text} ]";
	}

	/// <summary>
	/// Month and day are padded to two digits but the year is not, so year "24" stays "24".
	/// </summary>
	private string BuildPeriodStr()
	{
		string stYY = txtStYY.Text.Trim();
		string stMM = txtStMM.Text.Trim().PadLeft(2, '0');
		string stDD = txtStDD.Text.Trim().PadLeft(2, '0');
		string edYY = txtEdYY.Text.Trim();
		string edMM = txtEdMM.Text.Trim().PadLeft(2, '0');
		string edDD = txtEdDD.Text.Trim().PadLeft(2, '0');
		return $"{stYY}-{stMM}-{stDD} ~ {edYY}-{edMM}-{edDD}";
	}

	/// <summary>
	/// Adds a part only when its input is non-empty and joins the parts with three spaces. With no
	/// filters set, the result is "". The code is shown in parentheses only when the name is also
	/// set.
	/// </summary>
	private string BuildCustDisplay()
	{
		string custNm = (txtCustNm.Text ?? "").Trim();
		string custCd = (txtCustCd.Text ?? "").Trim();
		string buse = (cboBuseCd.Text ?? "").Trim();
		string vatGb = (cboVatGb.Text ?? "").Trim();
		List<string> list = new List<string>();
		if (custNm.Length > 0)
		{
			string item = ((custCd.Length > 0) ? (custNm + " (" + custCd + ")") : custNm);
			list.Add(item);
		}
		if (buse.Length > 0)
		{
			list.Add("영업부서:" + buse);
		}
		if (vatGb.Length > 0)
		{
			list.Add("세:" + vatGb);
		}
		return string.Join("   ", list);
	}

	private void btnSearch_Click(object sender, EventArgs e)
	{
		ProSearch();
	}

	private void btnPrint_Click(object sender, EventArgs e)
	{
		// Prints whatever the grid currently holds, so the report reflects the last search, not
		// the current inputs. The period and condition strings, however, are read from the inputs
		// now.
		GridReportHelper.PrintBuy005Report(this, dgv, null, "일자별매입원장", BuildPeriodStr(), BuildCustDisplay());
	}

	private void btnExcel_Click(object sender, EventArgs e)
	{
		GridReportHelper.ExcelExportBuy005(this, dgv, null, "일자별매입원장", BuildPeriodStr(), BuildCustDisplay());
	}

	private void btnPrintSetup_Click(object sender, EventArgs e)
	{
		AppGlobals.ShowPrinterSetupDialog(this);
	}

	private void btnClose_Click(object sender, EventArgs e)
	{
		this.Close();
	}

	/// <summary>
	/// Enter moves focus to the next box in this fixed order and selects its text. On the last box,
	/// txtCustCd, Enter runs ProSearch instead. txtCustNm has its own KeyDown handler, so it
	/// appears here only as the target after txtEdDD.
	/// </summary>
	private void ymd_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			e.SuppressKeyPress = true;
			TextBox[] order = new TextBox[8] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, txtCustNm, txtCustCd };
			int first = 0;
			int last = order.Length - 1;
			for (int i = first; i <= last; i++)
			{
				if (sender != order[i])
				{
					continue;
				}
				if (sender == txtCustCd)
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
	}

	/// <summary>
	/// SelectAll is queued with BeginInvoke so that it runs after the current focus handling
	/// finishes. That way the mouse click that gave focus does not undo the selection.
	/// </summary>
	private void txt_Enter(object sender, EventArgs e)
	{
		TextBox tb = sender as TextBox;
		if (tb != null)
		{
			this.BeginInvoke((Action)delegate
			{
				tb.SelectAll();
			});
		}
	}

	/// <summary>
	/// CreateSubKey creates the key if it is missing. Any registry exception is swallowed, so a
	/// failed save never interrupts a resize or a close.
	/// </summary>
	private void SaveSettings()
	{
		try
		{
			RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmBUY005");
			try
			{
				if (registryKey == null)
				{
					return;
				}
				registryKey.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
				registryKey.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
				registryKey.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
				registryKey.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
			}
			finally
			{
				if (registryKey != null)
				{
					((IDisposable)registryKey).Dispose();
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// If the key is missing, nothing changes and the 1500×800 size from InitializeComponent_Impl
	/// stays. Each missing value takes its own default. Width and height are raised to at least
	/// MinimumSize (1400×700). A non-numeric value makes Conversions.ToInteger throw, and that
	/// exception is swallowed.
	/// </summary>
	private void RestoreSettings()
	{
		try
		{
			RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmBUY005");
			try
			{
				if (registryKey != null)
				{
					int width = Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1500));
					int height = Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 800));
					int left = Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 60));
					int top = Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 60));
					this.SetBounds(left, top, Math.Max(width, this.MinimumSize.Width), Math.Max(height, this.MinimumSize.Height));
				}
			}
			finally
			{
				if (registryKey != null)
				{
					((IDisposable)registryKey).Dispose();
				}
			}
		}
		catch
		{
		}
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

	/// <summary>
	/// Left empty. All controls are created in InitializeComponent_Impl, which the constructor
	/// calls right after this.
	/// </summary>
	[DebuggerStepThrough]
	private void InitializeComponent()
	{
	}

	/// <summary>
	/// Assigning through the properties rather than the fields is what attaches each control's
	/// event handlers.
	/// </summary>
	private void InitializeComponent_Impl()
	{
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
		txtEdYY = new TextBox();
		txtEdMM = new TextBox();
		txtEdDD = new TextBox();
		btnStPick = new Button();
		btnEdPick = new Button();
		cboBuseCd = new ComboBox();
		cboVatGb = new ComboBox();
		txtCustNm = new TextBox();
		txtCustCd = new TextBox();
		btnPickCust = new Button();
		dgv = new DataGridView();
		stBar = new StatusStrip();
		lblStatus = new ToolStripStatusLabel();
		this.SuspendLayout();
		this.Text = "일자별매입원장";
		this.Tag = "FRMBUY005";
		this.BackColor = Color.FromArgb(240, 242, 248);
		this.AutoScaleMode = AutoScaleMode.None;
		// RestoreSettings clamps saved sizes to this minimum.
		this.MinimumSize = new Size(1400, 700);
		this.KeyPreview = true;
		((Control)this).Size = new Size(1500, 800);
		tsMain.BackColor = Color.FromArgb(51, 68, 100);
		tsMain.GripStyle = ToolStripGripStyle.Hidden;
		tsMain.Renderer = (ToolStripRenderer)new DarkRenderer();
		SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
		SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
		SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
		SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
		SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
		tsMain.Items.AddRange(new ToolStripItem[7]
		{
			(ToolStripItem)btnSearch,
			(ToolStripItem)new ToolStripSeparator(),
			(ToolStripItem)btnPrint,
			(ToolStripItem)btnPrintSetup,
			(ToolStripItem)btnExcel,
			(ToolStripItem)new ToolStripSeparator(),
			(ToolStripItem)btnClose
		});
		pnlSearch.Dock = DockStyle.Top;
		pnlSearch.Height = 48;
		pnlSearch.BackColor = SaleReportHelper.PanelBg;
		SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매입기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
		cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
		cboVatGb.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 462, 1, 23, cboVatGb, 70);
		SaleReportHelper.PlaceCustInline(pnlSearch, "매입처", 532, 1, 23, txtCustNm, txtCustCd, btnPickCust);
		ConfigGrid(dgv);
		dgv.Dock = DockStyle.Fill;
		dgv.Columns.Add(NewCol("일자", 55, ContentAlignment.MiddleCenter));
		dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("상호", 200, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("전표", 80, ContentAlignment.MiddleCenter));
		dgv.Columns.Add(NewCol("순번", 45, ContentAlignment.MiddleCenter));
		dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("품명", 200, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("규격", 70, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("단위", 45, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("박스수", 55, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("낱개수", 55, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("총수량", 60, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("박스가", 75, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("낱개가", 75, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("공급가", 95, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("부가세", 85, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("금액", 100, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("구분", 55, ContentAlignment.MiddleCenter));
		dgv.Columns.Add(NewCol("과세", 55, ContentAlignment.MiddleCenter));
		dgv.Columns.Add(NewCol("참고사항", 120, ContentAlignment.MiddleLeft));
		// Columns 3 and 4 (slip number and sequence) are still filled by ProSearch but not shown.
		// These indexes depend on the order of the Add calls above.
		dgv.Columns[3].Visible = false;
		dgv.Columns[4].Visible = false;
		dgv.DefaultCellStyle.ForeColor = Color.Black;
		// Programmatic sort mode means a header click does not reorder rows, so subtotal rows stay
		// after the lines they sum.
		foreach (DataGridViewColumn column in dgv.Columns)
		{
			column.SortMode = DataGridViewColumnSortMode.Programmatic;
		}
		stBar.BackColor = Color.FromArgb(51, 68, 100);
		stBar.SizingGrip = false;
		lblStatus.ForeColor = Color.White;
		lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
		lblStatus.AutoSize = true;
		lblStatus.Spring = true;
		lblStatus.TextAlign = ContentAlignment.MiddleLeft;
		stBar.Items.Add(lblStatus);
		// dgv is added first so that, docked with Fill, it takes the space left after the
		// later-added panel, tool strip and status bar dock to their edges.
		this.Controls.Add(dgv);
		this.Controls.Add(pnlSearch);
		this.Controls.Add(tsMain);
		this.Controls.Add(stBar);
		DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
		DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	/// <summary>
	/// Finds columns by header text, then groups the adjacent box and piece quantity columns, plus
	/// total quantity if it comes right after, and the adjacent box and piece price columns, each
	/// under a shared top header. With this form's columns, 9–11 form one group and 12–13 the
	/// other. If no pair is adjacent, the header is detached. Failures are only logged.
	/// </summary>
	private static void ApplyGridGroupHeader(DataGridView g)
	{
		try
		{
			int boxIdx = -1;
			int eaIdx = -1;
			int totIdx = -1;
			int unitBoxIdx = -1;
			int unitEaIdx = -1;
			foreach (DataGridViewColumn column in g.Columns)
			{
				string key = (column.HeaderText ?? "").Trim();
				switch (key)
				{
				case "박스수":
					boxIdx = column.Index;
					break;
				case "낱개수":
					eaIdx = column.Index;
					break;
				case "총수량":
				case "수량":
					totIdx = column.Index;
					break;
				case "박스가":
					unitBoxIdx = column.Index;
					break;
				case "낱개가":
					unitEaIdx = column.Index;
					break;
				}
			}
			List<(string, int[])> list = new List<(string, int[])>();
			Dictionary<int, string> subHeaders = new Dictionary<int, string>();
			if (boxIdx >= 0 && eaIdx == boxIdx + 1)
			{
				bool withTot = totIdx == eaIdx + 1;
				list.Add(withTot ? ("수량", new int[3] { boxIdx, eaIdx, totIdx }) : ("수량", new int[2] { boxIdx, eaIdx }));
				subHeaders[boxIdx] = "박스";
				subHeaders[eaIdx] = "낱개";
				if (withTot)
				{
					subHeaders[totIdx] = "총수량";
				}
			}
			if (unitBoxIdx >= 0 && unitEaIdx == unitBoxIdx + 1)
			{
				list.Add(("단가", new int[2] { unitBoxIdx, unitEaIdx }));
				subHeaders[unitBoxIdx] = "박스";
				subHeaders[unitEaIdx] = "낱개";
			}
			if (list.Count > 0)
			{
				GridGroupHeader.Attach(g, list, subHeaders);
			}
			else
			{
				GridGroupHeader.Detach(g);
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmBUY005.ApplyGridGroupHeader", ex);
		}
	}

	/// <summary>
	/// Read-only, full-row, single selection with no user-added or user-deleted rows. The grid is
	/// only ever filled by ProSearch.
	/// </summary>
	private void ConfigGrid(DataGridView g)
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
		g.RowTemplate.Height = 26;
		DataGridViewCellStyle columnHeadersDefaultCellStyle = g.ColumnHeadersDefaultCellStyle;
		columnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
		columnHeadersDefaultCellStyle.ForeColor = Color.White;
		columnHeadersDefaultCellStyle.Font = global::SylaFen.AppFontManager.GridRowFont(FontStyle.Bold);
		columnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
		g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
	}

	/// <summary>
	/// Only MiddleCenter and MiddleRight are mapped. Any other ContentAlignment gives a
	/// left-aligned column.
	/// </summary>
	private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
	{
		DataGridViewContentAlignment alignment = DataGridViewContentAlignment.MiddleLeft;
		switch (align)
		{
		case ContentAlignment.MiddleCenter:
			alignment = DataGridViewContentAlignment.MiddleCenter;
			break;
		case ContentAlignment.MiddleRight:
			alignment = DataGridViewContentAlignment.MiddleRight;
			break;
		}
		DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn
		{
			HeaderText = text,
			Width = width
		};
		col.DefaultCellStyle = new DataGridViewCellStyle
		{
			Alignment = alignment,
			ForeColor = Color.Black
		};
		return col;
	}

	/// <summary>
	/// AutoSize is turned off so every tool-strip button keeps the fixed 110×36 size.
	/// </summary>
	private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
	{
		btn.Text = txt;
		btn.AutoSize = false;
		btn.Size = new Size(110, 36);
		btn.Font = new Font("굴림", 10f, FontStyle.Bold);
		btn.ForeColor = Color.White;
		btn.BackColor = bg;
		btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
	}
}
