/*
 * A Windows Forms screen that totals sales per customer over a date range, optionally narrowed by
 * a sales department, a delivery department and a sales-only mode. Form_Load restores the saved
 * window bounds, fills the department combos from table WJ010 and sets both dates to today.
 * ProSearch builds a LedgerQuery, lets SalesScope adjust or reject it, and fetches a Sale002Result
 * either from the local SalesService or from the API client. It then fills the per-customer grid
 * and a two-row totals grid above it. Print and Excel export both work from the filled grid, so a
 * search has to run before either one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmSALE038 : Form
{
	/// <summary>
	/// Draws the toolbar with a color table in which every gradient stop and the border are the
	/// same color, so the strip paints flat in the toolbar's own background color.
	/// </summary>
	private class DarkRenderer : ToolStripProfessionalRenderer
	{
		public DarkRenderer() : base(new DarkColors())
		{
		}
	}

	private class DarkColors : ProfessionalColorTable
	{
		public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);

		public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);

		public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);

		public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
	}

	/// <summary>
	/// The registry subkey under HKEY_CURRENT_USER where SaveSettings and RestoreSettings keep the
	/// window's left, top, width and height.
	/// </summary>
	private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmSALE038";

	/// <summary>
	/// The user-specific sales scope. ProSearch passes each query through it, and BuildCondStr
	/// appends its text to the printed and exported condition line.
	/// </summary>
	private readonly SalesScope Scope = SalesScope.ForUser();

	/// <summary>
	/// Set only in Form_Shown. Until then Form_Resize does not save, so resizes made while the form
	/// is still being built and restored do not overwrite the stored bounds.
	/// </summary>
	private bool _formShown;

	/// <summary>
	/// Maps each combo display text ("code name") to its code. The blank entry maps to "" so that
	/// the empty selection means no filter.
	/// </summary>
	private Dictionary<string, string> _buseMap = new Dictionary<string, string>();

	private Dictionary<string, string> _carMap = new Dictionary<string, string>();

	private IContainer components = null;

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

	private ComboBox _cboCarCd;

	private ComboBox _cboSearch;

	private DataGridView _dgvHap;

	private DataGridView _dgv;

	private StatusStrip stBar;

	private ToolStripStatusLabel lblStatus;

	/// <summary>
	/// The wrapper properties below give synchronized access to their backing fields. The button
	/// and textbox setters unhook their handlers from the old control and hook them onto the new
	/// one, so assigning a control here is what wires its events.
	/// </summary>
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
			if (_btnStPick != null)
			{
				_btnStPick.Click -= btnStPick_Click;
			}
			_btnStPick = value;
			if (_btnStPick != null)
			{
				_btnStPick.Click += btnStPick_Click;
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
			if (_btnEdPick != null)
			{
				_btnEdPick.Click -= btnEdPick_Click;
			}
			_btnEdPick = value;
			if (_btnEdPick != null)
			{
				_btnEdPick.Click += btnEdPick_Click;
			}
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

	private ComboBox cboSearch
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboSearch;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboSearch = value;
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
	/// The lifecycle handlers are attached before the controls are built. InitializeComponent_Impl
	/// then creates every control through the wrapper properties, which wires the control events.
	/// </summary>
	public frmSALE038()
	{
		base.Load += new EventHandler(Form_Load);
		base.Shown += new EventHandler(Form_Shown);
		base.FormClosed += new FormClosedEventHandler(Form_FormClosed);
		base.Resize += new EventHandler(Form_Resize);
		InitializeComponent();
		InitializeComponent_Impl();
	}

	private void Form_Load(object? sender, EventArgs e)
	{
		// Order matters here: the bounds are restored first, the combos are filled next, and the
		// dates are set last. The SetBounds call raises Resize, but _formShown is still false at
		// that point, so nothing is saved.
		RestoreSettings();
		LoadCombos();
		InitDateInputs();
	}

	private void Form_Shown(object? sender, EventArgs e)
	{
		_formShown = true;
		txtStYY.Focus();
	}

	private void Form_FormClosed(object? sender, FormClosedEventArgs e)
	{
		// A minimized window's bounds are skipped, so the stored position and size stay usable
		// when the form is reopened.
		if (base.WindowState != FormWindowState.Minimized)
			SaveSettings();
		(base.MdiParent as frmMain)?.RemoveMenuTab("FRMSALE038");
	}

	private void Form_Resize(object? sender, EventArgs e)
	{
		if (_formShown && base.WindowState != FormWindowState.Minimized)
		{
			SaveSettings();
		}
	}

	/// <summary>
	/// Handles the function keys before the focused control sees them. Returning true consumes the
	/// key, and any key that is not listed falls through to the base class.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		switch (keyData)
		{
		case Keys.F6:
			ProSearch();
			return true;
		case Keys.F9:
			DoPrint();
			return true;
		case Keys.F10:
			DoExcel();
			return true;
		case Keys.Escape:
			Close();
			return true;
		default:
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}

	/// <summary>
	/// Puts today's date into both the start and end fields, so the default search covers a single
	/// day.
	/// </summary>
	private void InitDateInputs()
	{
		DateTime now = DateTime.Now;
		txtStYY.Text = now.ToString("yyyy");
		txtStMM.Text = now.ToString("MM");
		txtStDD.Text = now.ToString("dd");
		txtEdYY.Text = now.ToString("yyyy");
		txtEdMM.Text = now.ToString("MM");
		txtEdDD.Text = now.ToString("dd");
	}

	/// <summary>
	/// Rebuilds both department combos from WJ010 rows of the current business unit: gubun 'P'
	/// fills the sales departments and 'C' fills the delivery departments, each ordered by code.
	/// Each combo, and its map, starts with a blank entry. If the query fails, the error is logged
	/// and the combos keep only that blank entry, so SelectedIndex = 0 is still valid.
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
		try
		{
			using SqlConnection conn = DbHelper.GetMainConnection();
			foreach (var item in conn.Query<(string, string)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='P' ORDER BY code_010", new
			{
				S = AppGlobals.SaupCd
			}).AsList())
			{
				// Trim removes the trailing space when the name is empty. If two rows give the
				// same display text, the first code is kept in the map, but both items are still
				// added to the combo.
				string disp = (item.Item1 + " " + item.Item2).Trim();
				cboBuseCd.Items.Add(disp);
				if (!_buseMap.ContainsKey(disp))
				{
					_buseMap.Add(disp, item.Item1);
				}
			}
			foreach (var carItem in conn.Query<(string, string)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='C' ORDER BY code_010", new
			{
				S = AppGlobals.SaupCd
			}).AsList())
			{
				string carDisp = (carItem.Item1 + " " + carItem.Item2).Trim();
				cboCarCd.Items.Add(carDisp);
				if (!_carMap.ContainsKey(carDisp))
				{
					_carMap.Add(carDisp, carItem.Item1);
				}
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmSALE038.LoadCombos", ex);
		}
		cboBuseCd.SelectedIndex = 0;
		cboCarCd.SelectedIndex = 0;
		// The condition combo has exactly two entries: blank (index 0) and the sales-only option
		// (index 1). ProSearch tests these indexes.
		cboSearch.Items.Clear();
		cboSearch.Items.Add("");
		cboSearch.Items.Add("매출발생");
		cboSearch.SelectedIndex = 0;
	}

	/// <summary>
	/// Turns the combo text back into a code. Blank text gives "". Text found in the map gives its
	/// mapped code. Otherwise the text before the first space is used, so "P01 Seoul" gives "P01",
	/// and text with no space is returned whole.
	/// </summary>
	private string CodeOf(ComboBox cbo, Dictionary<string, string> map)
	{
		string txt = (cbo.Text ?? "").Trim();
		if (txt.Length == 0)
		{
			return "";
		}
		if (map.TryGetValue(txt, out var code))
		{
			return code;
		}
		int p = txt.IndexOf(' ');
		if (p > 0)
		{
			return txt.Substring(0, p);
		}
		return txt;
	}

	/// <summary>
	/// Validates the dates, builds the query, fills the customer grid with the rows that pass the
	/// display test, then adds the daily and monthly total rows. Row counts and totals cover only
	/// the rows that are shown.
	/// </summary>
	private void ProSearch()
	{
		string st = StYmd();
		string ed = EdYmd();
		// Each date is eight digits after padding and must parse exactly as yyyyMMdd, so a day
		// like 31 in a 30-day month is rejected here before any query runs.
		if (!IsYmd8(st) || !IsYmd8(ed))
		{
			MessageBox.Show("조회일자를 확인하세요.", Text);
			return;
		}
		string buse = CodeOf(cboBuseCd, _buseMap);
		string car = CodeOf(cboCarCd, _carMap);
		bool onlySale = cboSearch.SelectedIndex == 1;
		var q = new LedgerQuery
		{
			Saup = AppGlobals.SaupCd,
			StartYmd = st,
			EndYmd = ed,
			Buse = ((buse.Length > 0) ? buse : null),
			Car = ((car.Length > 0) ? car : null),
			BuyOccurredOnly = (cboSearch.SelectedIndex != 0)
		};
		// The scope can change the query or stop the search. When it returns false, nothing is
		// cleared or queried.
		if (!Scope.Apply(q, this, Text))
		{
			return;
		}
		try
		{
			Cursor = Cursors.WaitCursor;
			// Both grids are emptied before fetching. If the fetch throws, the grids stay empty
			// and the finally block still resumes layout and restores the cursor.
			dgv.SuspendLayout();
			dgv.Rows.Clear();
			dgvHap.SuspendLayout();
			dgvHap.Rows.Clear();
			decimal tJun = 0m;
			decimal tSale = 0m;
			decimal tBpsale = 0m;
			decimal tSunsale = 0m;
			decimal tCash = 0m;
			decimal tCard = 0m;
			decimal tBank = 0m;
			decimal tKum = 0m;
			decimal tHalin = 0m;
			decimal tHun = 0m;
			int rows = 0;
			// Uses the local service when the API client is not logged in or when the scope has an
			// SACD value; otherwise the API call is waited on synchronously. Both paths return the
			// same Sale002Result shape.
			Sale002Result wSum = ((!QuatafenApiClient.Instance.IsLoggedIn || Scope.HasSacd) ? new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetSummary(q) : QuatafenApiClient.Instance.GetSaleSummaryAsync(q).GetAwaiter().GetResult());
			foreach (SaleReportRow r in wSum.Rows)
			{
				// Null amounts count as zero, so a customer with no activity of a given kind
				// contributes 0 to the display test and to the totals.
				decimal jun = r.jun.GetValueOrDefault();
				decimal sale = r.sale.GetValueOrDefault();
				decimal bp = r.bpsale.GetValueOrDefault();
				decimal sun = r.sunsale.GetValueOrDefault();
				decimal cash = r.slcash.GetValueOrDefault();
				decimal card = r.slcard.GetValueOrDefault();
				decimal bank = r.slbank.GetValueOrDefault();
				decimal bill = r.slbill.GetValueOrDefault();
				decimal kum = r.slkum.GetValueOrDefault();
				decimal halin = r.halin.GetValueOrDefault();
				decimal hun = r.hun.GetValueOrDefault();
				// In sales-only mode a row needs sales, returns, cash, card, bank, bill or
				// discount activity. Otherwise the prior and current balances also count. For
				// example, a customer with only a prior balance of 500 is listed in the default
				// mode but hidden in sales-only mode.
				bool show = onlySale ? (sale != 0m || bp != 0m || cash != 0m || card != 0m || bank != 0m || bill != 0m || halin != 0m) : (jun != 0m || sale != 0m || bp != 0m || cash != 0m || card != 0m || bank != 0m || bill != 0m || halin != 0m || hun != 0m);
				if (show)
				{
					dgv.Rows.Add((r.custcd ?? "").Trim(), (r.sangho ?? "").Trim(), FmtN(jun), FmtN(sale), FmtN(bp), FmtN(sun), FmtN(cash), FmtN(card), FmtN(bank), FmtN(kum), FmtN(halin), FmtN(hun));
					tJun += jun;
					tSale += sale;
					tBpsale += bp;
					tSunsale += sun;
					tCash += cash;
					tCard += card;
					tBank += bank;
					tKum += kum;
					tHalin += halin;
					tHun += hun;
					rows++;
				}
			}
			// The daily total row is summed here from the displayed rows. The monthly row comes
			// straight from wSum.Monthly and is not affected by the display filter.
			AddHapRow("일계", tJun, tSale, tBpsale, tSunsale, tCash, tCard, tBank, tKum, tHalin, tHun, Color.FromArgb(255, 245, 220));
			SaleMonthlyTotal m = wSum.Monthly;
			AddHapRow("월계", m.jun, m.sale, m.bpsale, m.sunsale, m.slcash, m.slcard, m.slbank, m.slkum, m.halin, m.hun, Color.FromArgb(232, 240, 252));
			lblStatus.Text = $"  조회 완료 — 매출처 {rows:#,##0}곳  /  {st}~{ed}";
			MessageBox.Show("조회 되었습니다.", Text);
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmSALE038.ProSearch", ex);
			MessageBox.Show("조회 오류: " + ex.Message, Text);
		}
		finally
		{
			dgv.ResumeLayout();
			dgvHap.ResumeLayout();
			Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Adds one bold, colored summary row. Rows.Add returns the new row's index, which is used to
	/// style just that row.
	/// </summary>
	private void AddHapRow(string label, decimal jun, decimal sale, decimal bp, decimal sun, decimal cash, decimal card, decimal bank, decimal kum, decimal halin, decimal hun, Color bg)
	{
		int idx = dgvHap.Rows.Add(label, FmtN(jun), FmtN(sale), FmtN(bp), FmtN(sun), FmtN(cash), FmtN(card), FmtN(bank), FmtN(kum), FmtN(halin), FmtN(hun));
		DataGridViewCellStyle st = dgvHap.Rows[idx].DefaultCellStyle;
		st.BackColor = bg;
		st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
		st.ForeColor = Color.Black;
	}

	private void btnStPick_Click(object? sender, EventArgs e)
	{
		SaleReportHelper.ShowDatePicker(btnStPick, txtStYY, txtStMM, txtStDD);
	}

	private void btnEdPick_Click(object? sender, EventArgs e)
	{
		SaleReportHelper.ShowDatePicker(btnEdPick, txtEdYY, txtEdMM, txtEdDD);
	}

	private void btnSearch_Click(object? sender, EventArgs e)
	{
		ProSearch();
	}

	private void btnPrint_Click(object? sender, EventArgs e)
	{
		DoPrint();
	}

	private void btnExcel_Click(object? sender, EventArgs e)
	{
		DoExcel();
	}

	private void btnPrintSetup_Click(object? sender, EventArgs e)
	{
		AppGlobals.ShowPrinterSetupDialog(this);
	}

	private void btnClose_Click(object? sender, EventArgs e)
	{
		Close();
	}

	/// <summary>
	/// Printing and export work from the grid as it is filled, not from a fresh query, so a search
	/// must have produced rows first.
	/// </summary>
	private void DoPrint()
	{
		if (dgv.Rows.Count == 0)
		{
			MessageBox.Show("인쇄할 자료가 없습니다.", Text);
		}
		else
		{
			GridReportHelper.PrintGrid(this, dgv, "매출집계", BuildCondStr());
		}
	}

	private void DoExcel()
	{
		if (dgv.Rows.Count == 0)
		{
			MessageBox.Show("내보낼 자료가 없습니다.", Text);
		}
		else
		{
			GridReportHelper.ExcelExport(this, dgv, "매출집계 " + StYmd() + "~" + EdYmd(), BuildCondStr());
		}
	}

	/// <summary>
	/// Enter moves focus through the six date fields in order, start YY/MM/DD and then end
	/// YY/MM/DD, and selects the next field's text. Enter in the last field moves focus to the
	/// sales department combo. SuppressKeyPress keeps the keystroke from reaching the textbox.
	/// </summary>
	private void ymd_KeyDown(object? sender, KeyEventArgs e)
	{
		if (e.KeyCode != Keys.Return)
		{
			return;
		}
		e.SuppressKeyPress = true;
		TextBox[] seq = new TextBox[6] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
		for (int i = 0; i < seq.Length; i++)
		{
			if (sender == seq[i])
			{
				if (i + 1 < seq.Length)
				{
					seq[i + 1].Focus();
					seq[i + 1].SelectAll();
				}
				else
				{
					cboBuseCd.Focus();
				}
				break;
			}
		}
	}

	private void txt_Enter(object? sender, EventArgs e)
	{
		if (sender is TextBox tb)
		{
			// SelectAll is posted with BeginInvoke so it runs after the focus change has been
			// processed, which keeps a mouse click from immediately replacing the selection with a
			// caret.
			BeginInvoke(new Action(delegate
			{
				tb.SelectAll();
			}));
		}
	}

	/// <summary>
	/// Pads each part with leading zeros, so month "3" and day "7" become "03" and "07". Empty or
	/// non-numeric parts still produce a string, and IsYmd8 then rejects it.
	/// </summary>
	private string StYmd()
	{
		return txtStYY.Text.Trim().PadLeft(4, '0') + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0');
	}

	private string EdYmd()
	{
		return txtEdYY.Text.Trim().PadLeft(4, '0') + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0');
	}

	/// <summary>
	/// Builds the condition line for print and export. The date range and sales department always
	/// appear, the sales department showing fixed wording when blank. The delivery department and
	/// condition appear only when set. The parts are joined with four spaces, and the scope adds
	/// its own text.
	/// </summary>
	private string BuildCondStr()
	{
		List<string> p = new List<string>();
		p.Add("조회구간 : " + StYmd() + " ~ " + EdYmd());
		string t = (cboBuseCd.Text ?? "").Trim();
		p.Add((t.Length > 0) ? ("영업부서 : " + t) : "영업부서 : 전체");
		string c = (cboCarCd.Text ?? "").Trim();
		if (c.Length > 0)
		{
			p.Add("배송부서 : " + c);
		}
		string s = (cboSearch.Text ?? "").Trim();
		if (s.Length > 0)
		{
			p.Add("조건 : " + s);
		}
		return Scope.AppendTo(string.Join("    ", p));
	}

	private static bool IsYmd8(string s)
	{
		return DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var _);
	}

	/// <summary>
	/// Zero shows as an empty cell. Other values get thousands separators and up to two decimals,
	/// so 1234.5 shows as "1,234.5".
	/// </summary>
	private static string FmtN(decimal v)
	{
		if (!(v == 0m))
		{
			return v.ToString("#,##0.##");
		}
		return "";
	}

	/// <summary>
	/// Any registry error is ignored, because saving the window position must not interrupt
	/// resizing or closing.
	/// </summary>
	private void SaveSettings()
	{
		try
		{
			using RegistryKey k = Registry.CurrentUser.CreateSubKey(REG_ROOT);
			if (k != null)
			{
				k.SetValue("FORM_LEFT", base.Left, RegistryValueKind.DWord);
				k.SetValue("FORM_TOP", base.Top, RegistryValueKind.DWord);
				k.SetValue("FORM_WIDTH", base.Width, RegistryValueKind.DWord);
				k.SetValue("FORM_HEIGHT", base.Height, RegistryValueKind.DWord);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Applies bounds only when the key exists; otherwise the designer size is used. Missing values
	/// fall back to 1500x800 at (40,40). Width and height are clamped to MinimumSize, so a stored
	/// width of 900 becomes 1200.
	/// </summary>
	private void RestoreSettings()
	{
		try
		{
			using RegistryKey k = Registry.CurrentUser.OpenSubKey(REG_ROOT);
			if (k != null)
			{
				int w = Conversions.ToInteger(k.GetValue("FORM_WIDTH", 1500));
				int h = Conversions.ToInteger(k.GetValue("FORM_HEIGHT", 800));
				int l = Conversions.ToInteger(k.GetValue("FORM_LEFT", 40));
				int t = Conversions.ToInteger(k.GetValue("FORM_TOP", 40));
				base.SetBounds(l, t, Math.Max(w, MinimumSize.Width), Math.Max(h, MinimumSize.Height));
			}
		}
		catch
		{
		}
	}

	private void InitializeComponent_Impl()
	{
		// Each assignment goes through a wrapper property, so creating a control here also hooks
		// up its Click, KeyDown or Enter handlers.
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
		cboCarCd = new ComboBox();
		cboSearch = new ComboBox();
		dgv = new DataGridView();
		dgvHap = new DataGridView();
		stBar = new StatusStrip();
		lblStatus = new ToolStripStatusLabel();
		this.SuspendLayout();
		this.Text = "매출집계";
		this.Tag = "FRMSALE038";
		this.BackColor = Color.FromArgb(240, 242, 248);
		base.AutoScaleMode = AutoScaleMode.None;
		this.MinimumSize = new Size(1200, 660);
		// KeyPreview lets the form see keys before the focused control does. ProcessCmdKey relies
		// on it for the function keys.
		this.KeyPreview = true;
		this.Size = new Size(1500, 800);
		tsMain.BackColor = Color.FromArgb(51, 68, 100);
		tsMain.GripStyle = ToolStripGripStyle.Hidden;
		tsMain.Renderer = new DarkRenderer();
		SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
		SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
		SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
		SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
		SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
		tsMain.Items.AddRange(new ToolStripItem[7] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });
		pnlSearch.Dock = DockStyle.Top;
		pnlSearch.Height = 48;
		pnlSearch.BackColor = SaleReportHelper.PanelBg;
		// The date range takes the left part of the search panel. The three combos follow at x =
		// 328, 462 and 596, each 134 wide, so each starts where the previous one ends.
		SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
		cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
		cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);
		cboSearch.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "조회조건", 596, 1, 23, cboSearch, 134);
		ConfigGrid(dgvHap);
		dgvHap.Dock = DockStyle.Top;
		// 86 pixels holds the 28-pixel header plus the two 24-pixel summary rows.
		dgvHap.Height = 86;
		// The summary grid has the customer grid's columns minus code and name, with a label
		// column first. AddHapRow depends on this order, as the dgv.Rows.Add call in ProSearch
		// depends on the order below.
		dgvHap.Columns.Add(NewCol("구분", 90, ContentAlignment.MiddleCenter));
		dgvHap.Columns.Add(NewCol("전미수", 120, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("매출", 120, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("반품", 110, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("순매출", 120, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("현금", 110, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("카드", 110, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("은행", 110, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("수금합", 120, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("할인", 110, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("현미수", 130, ContentAlignment.MiddleRight));
		foreach (DataGridViewColumn c in dgvHap.Columns)
		{
			c.SortMode = DataGridViewColumnSortMode.NotSortable;
		}
		dgvHap.DefaultCellStyle.ForeColor = Color.Black;
		dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
		ConfigGrid(dgv);
		dgv.Dock = DockStyle.Fill;
		dgv.Columns.Add(NewCol("코드", 90, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("상호", 220, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("전미수", 110, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("매출", 110, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("반품", 100, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("순매출", 110, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("현금", 100, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("카드", 100, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("은행", 100, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("수금합", 110, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("할인", 100, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("현미수", 120, ContentAlignment.MiddleRight));
		dgv.DefaultCellStyle.ForeColor = Color.Black;
		foreach (DataGridViewColumn c2 in dgv.Columns)
		{
			c2.SortMode = DataGridViewColumnSortMode.NotSortable;
			c2.ReadOnly = true;
		}
		stBar.BackColor = Color.FromArgb(51, 68, 100);
		stBar.SizingGrip = false;
		lblStatus.ForeColor = Color.White;
		lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
		lblStatus.AutoSize = true;
		lblStatus.Spring = true;
		lblStatus.TextAlign = ContentAlignment.MiddleLeft;
		stBar.Items.Add(lblStatus);
		// Docked controls are laid out from the last one added to the first. The status bar
		// therefore takes the bottom, then the toolbar, search panel and summary grid stack from
		// the top, and the customer grid, added first, fills what is left.
		this.Controls.Add(dgv);
		this.Controls.Add(dgvHap);
		this.Controls.Add(pnlSearch);
		this.Controls.Add(tsMain);
		this.Controls.Add(stBar);
		// Attached after the textboxes exist. It receives each date field group as a year, month
		// and day set.
		DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
		DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	/// <summary>
	/// Shared look for both grids: read-only, single full-row selection, no row headers, no
	/// user-added rows, and a header row in the toolbar color.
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
		g.RowTemplate.Height = 24;
		DataGridViewCellStyle st = g.ColumnHeadersDefaultCellStyle;
		st.BackColor = Color.FromArgb(51, 68, 100);
		st.ForeColor = Color.White;
		st.Font = AppFontManager.GridRowFont(FontStyle.Bold);
		st.Alignment = DataGridViewContentAlignment.MiddleCenter;
		g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
	}

	/// <summary>
	/// Only MiddleCenter and MiddleRight are mapped; every other alignment becomes MiddleLeft.
	/// </summary>
	private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
	{
		DataGridViewContentAlignment ga = DataGridViewContentAlignment.MiddleLeft;
		switch (align)
		{
		case ContentAlignment.MiddleCenter:
			ga = DataGridViewContentAlignment.MiddleCenter;
			break;
		case ContentAlignment.MiddleRight:
			ga = DataGridViewContentAlignment.MiddleRight;
			break;
		}
		DataGridViewTextBoxColumn col = new DataGridViewTextBoxColumn();
		col.HeaderText = text;
		col.Width = width;
		col.DefaultCellStyle = new DataGridViewCellStyle
		{
			Alignment = ga,
			ForeColor = Color.Black
		};
		return col;
	}

	/// <summary>
	/// Sets a fixed 110x36 text-only button so all toolbar buttons are the same size whatever their
	/// label length.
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

	/// <summary>
	/// Releases the components container, if any, and always calls the base Dispose even if that
	/// throws.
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
