/*
 * A Windows Forms screen that lists stock-asset rows for a chosen date and logistics center,
 * totals their amounts, and prints or exports the grid. The constructor builds every control in
 * code. Load then restores window bounds from the registry, fills both combos and puts today's
 * date in the three date boxes. A search can start from F6, the toolbar button or Enter in either
 * combo. It builds a StockQuery, fetches rows through the API client when logged in or through the
 * local stock service otherwise, and fills the grid and the total box. Print and Excel export use
 * the grid as last filled plus a condition line read from the current inputs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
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
public class frmSTOCKTT40 : Form
{
	/// <summary>
	/// Registry path under the current user's hive, shared by SaveSettings and RestoreSettings;
	/// changing it means previously saved bounds are no longer found.
	/// </summary>
	private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmSTOCKTT40";

	/// <summary>
	/// Set only in Form_Shown. Form_Resize checks it so that resizes raised while the form is
	/// built, and by RestoreSettings' SetBounds during Load, are not written back to the registry.
	/// </summary>
	private bool _formShown;

	/// <summary>
	/// State that StockQtyColumns.EnsureMode reads and updates by reference; it is null until the
	/// first EnsureMode call in InitializeComponent_Impl.
	/// </summary>
	private bool? _qtyBoxMode;

	private IContainer components;

	/// <summary>
	/// Gets one pair in InitializeComponent_Impl, for the quantity column at index 4. ProSearch
	/// reads _qtyPairs[0], so the list must not be empty by the time a search runs.
	/// </summary>
	private readonly List<StockQtyColumns.Pair> _qtyPairs = new List<StockQtyColumns.Pair>();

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

	private Button _btnCal;

	private ComboBox _cboCenterCd;

	private ComboBox _cboSearch;

	private TextBox txtHapAmt;

	private DataGridView _dgv;

	private StatusStrip stBar;

	private ToolStripStatusLabel lblStatus;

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
	/// The setter detaches Click from the old button before attaching it to the new one, so each
	/// assignment moves the wiring rather than doubling it. InitializeComponent_Impl assigns
	/// through these properties, not the fields, which is what connects the handlers.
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

	/// <summary>
	/// Each date box gets both the Enter-key navigation in ymd_KeyDown and the select-all on focus
	/// in txt_Enter.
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
			if (_txtYY != null)
			{
				_txtYY.KeyDown -= ymd_KeyDown;
				_txtYY.Enter -= txt_Enter;
			}
			_txtYY = value;
			if (_txtYY != null)
			{
				_txtYY.KeyDown += ymd_KeyDown;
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
				_txtMM.KeyDown -= ymd_KeyDown;
				_txtMM.Enter -= txt_Enter;
			}
			_txtMM = value;
			if (_txtMM != null)
			{
				_txtMM.KeyDown += ymd_KeyDown;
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
				_txtDD.KeyDown -= ymd_KeyDown;
				_txtDD.Enter -= txt_Enter;
			}
			_txtDD = value;
			if (_txtDD != null)
			{
				_txtDD.KeyDown += ymd_KeyDown;
				_txtDD.Enter += txt_Enter;
			}
		}
	}

	private Button btnCal
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnCal;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnCal != null)
			{
				_btnCal.Click -= btnCal_Click;
			}
			_btnCal = value;
			if (_btnCal != null)
			{
				_btnCal.Click += btnCal_Click;
			}
		}
	}

	/// <summary>
	/// Both combos share cbo_KeyDown, so Enter in either one runs a search.
	/// </summary>
	private ComboBox cboCenterCd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboCenterCd;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_cboCenterCd != null)
			{
				_cboCenterCd.KeyDown -= cbo_KeyDown;
			}
			_cboCenterCd = value;
			if (_cboCenterCd != null)
			{
				_cboCenterCd.KeyDown += cbo_KeyDown;
			}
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
			if (_cboSearch != null)
			{
				_cboSearch.KeyDown -= cbo_KeyDown;
			}
			_cboSearch = value;
			if (_cboSearch != null)
			{
				_cboSearch.KeyDown += cbo_KeyDown;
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
	/// InitializeComponent is empty, so all controls come from InitializeComponent_Impl. The
	/// lifecycle handlers are attached afterwards; they only fire once the form loads.
	/// </summary>
	public frmSTOCKTT40()
	{
		InitializeComponent();
		InitializeComponent_Impl();
		Load += Form_Load;
		Shown += Form_Shown;
		FormClosed += Form_FormClosed;
		base.Resize += Form_Resize;
	}

	/// <summary>
	/// The date defaults to today, so a search without edits asks for stock as of the current day.
	/// </summary>
	private void Form_Load(object? sender, EventArgs e)
	{
		RestoreSettings();
		LoadCombos();
		DateTime now = DateTime.Now;
		txtYY.Text = now.ToString("yyyy");
		txtMM.Text = now.ToString("MM");
		txtDD.Text = now.ToString("dd");
	}

	private void Form_Shown(object? sender, EventArgs e)
	{
		_formShown = true;
		txtYY.Focus();
	}

	/// <summary>
	/// Bounds are not saved while minimized, since the minimized position and size would be stored.
	/// Only an MDI parent of type frmMain is told to drop the tab keyed by the same string as the
	/// form's Tag.
	/// </summary>
	private void Form_FormClosed(object? sender, FormClosedEventArgs e)
	{
		if (base.WindowState != FormWindowState.Minimized)
			SaveSettings();
		(base.MdiParent as frmMain)?.RemoveMenuTab("FRMSTOCKTT40");
	}

	private void Form_Resize(object? sender, EventArgs e)
	{
		if (_formShown && base.WindowState != FormWindowState.Minimized)
		{
			SaveSettings();
		}
	}

	/// <summary>
	/// With KeyPreview on, these keys act from any focused field. Returning true stops further
	/// handling. The F9, F10 and F12 branches repeat the matching toolbar buttons.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		switch (keyData)
		{
		case Keys.F6:
			ProSearch();
			return true;
		case Keys.F9:
			GridReportHelper.PrintGrid(this, dgv, "재고자산명세서", BuildCond());
			return true;
		case Keys.F10:
			GridReportHelper.ExcelExport(this, dgv, "재고자산명세서", BuildCond());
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

	private void btnCal_Click(object? sender, EventArgs e)
	{
		SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
	}

	/// <summary>
	/// A failed center query is logged and leaves only the "전체" entry, which is then selected.
	/// cboSearch gets a blank entry at index 0 and a trade entry at index 1; ProSearch maps index 1
	/// to ByTrade and anything else to All.
	/// </summary>
	private void LoadCombos()
	{
		cboCenterCd.Items.Clear();
		cboCenterCd.Items.Add("전체");
		try
		{
			using SqlConnection connection = DbHelper.GetMainConnection();
			// Each center appears as "code name". CodeOf later takes the text before the first
			// space back as the code, so a code containing a space would be cut short.
			foreach (var (code, name) in connection.Query<(string, string)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010='M' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
			{
				cboCenterCd.Items.Add((code + " " + name).Trim());
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmSTOCKTT40.LoadCombos", ex);
		}
		if (cboCenterCd.Items.Count > 0)
		{
			cboCenterCd.SelectedIndex = 0;
		}
		cboSearch.Items.Clear();
		cboSearch.Items.AddRange(new string[2] { "", "거래재고" });
		cboSearch.SelectedIndex = 0;
	}

	/// <summary>
	/// Turns combo text into the filter code: "C01 North" gives "C01", "C01" gives "C01", and "전체"
	/// or empty text gives "". An empty Center means no center filter in the query. After Trim the
	/// first space can't be at index 0, so space &lt;= 0 only means there is no space.
	/// </summary>
	private static string CodeOf(ComboBox cbo)
	{
		string text = (cbo.Text ?? "").Trim();
		if (text == "전체")
		{
			return "";
		}
		if (text.Length == 0)
		{
			return "";
		}
		int space = text.IndexOf(' ');
		if (space <= 0)
		{
			return text;
		}
		return text.Substring(0, space);
	}

	/// <summary>
	/// Enter walks year to month to day to the center combo; SuppressKeyPress keeps the key from
	/// reaching the box. The sender matches only one branch, so each press moves one step.
	/// </summary>
	private void ymd_KeyDown(object? sender, KeyEventArgs e)
	{
		if (e.KeyCode != Keys.Return)
		{
			return;
		}
		e.SuppressKeyPress = true;
		if (sender == txtYY)
		{
			txtMM.Focus();
			txtMM.SelectAll();
		}
		if (sender == txtMM)
		{
			txtDD.Focus();
			txtDD.SelectAll();
		}
		if (sender == txtDD)
		{
			cboCenterCd.Focus();
		}
	}

	/// <summary>
	/// SelectAll is posted with BeginInvoke so it runs after the focus change completes; done
	/// directly, a mouse click that focuses the box would place the caret and drop the selection.
	/// </summary>
	private void txt_Enter(object? sender, EventArgs e)
	{
		if (sender is TextBox tb)
		{
			BeginInvoke(new Action(delegate
			{
				tb.SelectAll();
			}));
		}
	}

	private void cbo_KeyDown(object? sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			e.SuppressKeyPress = true;
			ProSearch();
		}
	}

	/// <summary>
	/// Reads the inputs, clears the grid, fetches rows and rebuilds grid and total. Failures are
	/// logged and shown, and the finally block restores layout and cursor either way.
	/// </summary>
	private void ProSearch()
	{
		// The three date boxes are joined and left-padded to eight characters; single-digit months
		// or days are zero-filled per part, so "2024" with "3" and "5" becomes "20240305".
		string asOfYmd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		// Keeps year and month and sets the day to "00": "20240305" gives "20240300". If the date
		// text is not eight characters long, for example a five-digit year giving nine, asOfYmd is
		// passed unchanged.
		string periodStartYmd = ((asOfYmd.Length == 8) ? (asOfYmd.Substring(0, 6) + "00") : asOfYmd);
		string center = CodeOf(cboCenterCd);
		try
		{
			base.Cursor = Cursors.WaitCursor;
			// The quantity column layout is settled before NewRow and Put fill cells against it.
			StockQtyColumns.EnsureMode(dgv, _qtyPairs, ref _qtyBoxMode);
			dgv.SuspendLayout();
			dgv.Rows.Clear();
			int count = 0;
			decimal amtTotal = 0m;
			StockQuery query = new StockQuery
			{
				Saup = AppGlobals.SaupCd,
				AsOfYmd = asOfYmd,
				PeriodStartYmd = periodStartYmd,
				Center = center,
				Mode = ((cboSearch.SelectedIndex == 1) ? StockSearchMode.ByTrade : StockSearchMode.All)
			};
			// When logged in, the API call is awaited synchronously on the UI thread, so the form
			// waits for the reply. Otherwise the local StockService reads through a WinForms
			// connection provider. Any exception from either path lands in the catch below.
			IReadOnlyList<AssetStockRow> rows = ((!QuatafenApiClient.Instance.IsLoggedIn) ? new StockService(new StockRepository(WinFormsDbConnectionProvider.Instance)).GetAsset(query).Rows : QuatafenApiClient.Instance.GetAssetStockAsync(query).GetAwaiter().GetResult()
				.Rows);
			foreach (AssetStockRow item in rows)
			{
				// Null amounts and quantities count as zero, both in the row and in the total.
				decimal amt = item.eaamt ?? 0m;
				decimal eaQty = item.eahun ?? 0m;
				// Cells 0–3 and 5 are set by fixed index. The quantity goes through Put with the
				// pair at column 4, which gets both eahun and cnt.
				object?[] newRow = StockQtyColumns.NewRow(dgv);
				newRow[0] = (item.jpcd ?? "").Trim();
				newRow[1] = (item.jpnm ?? "").Trim();
				newRow[2] = (item.unit ?? "").Trim();
				// "#,##0.##" adds thousands separators and up to two decimals: 1234.5 shows as
				// "1,234.5" and 1000 as "1,000".
				newRow[3] = (item.danga ?? 0m).ToString("#,##0.##");
				StockQtyColumns.Put(newRow, _qtyPairs[0], eaQty, item.cnt ?? 0m);
				newRow[5] = amt.ToString("#,##0.##");
				dgv.Rows.Add(newRow);
				amtTotal += amt;
				count++;
			}
			// The total is summed from the raw decimals, not from the formatted cell text, so
			// rounding in the display does not affect it.
			txtHapAmt.Text = amtTotal.ToString("#,##0.##");
			lblStatus.Text = $"  조회 완료 — {count:#,##0}건   /   조회일 {asOfYmd}";
			if (count == 0)
			{
				MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
		catch (Exception ex)
		{
			// On failure the grid may hold the rows added so far. txtHapAmt keeps its previous
			// value, since it is written only after the loop.
			ErrorLogger.Log("frmSTOCKTT40.ProSearch", ex);
			MessageBox.Show("조회 오류: " + ex.Message, Text);
		}
		finally
		{
			dgv.ResumeLayout();
			base.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Builds the subtitle from the raw box text, so "2024", "3", "5" prints as "2024-3-5" without
	/// padding. The center part appears whenever the combo has text, including "전체"; the mode part
	/// is left out when the blank entry is selected.
	/// </summary>
	private string BuildCond()
	{
		string cond = $"조회일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}";
		string center = (cboCenterCd.Text ?? "").Trim();
		if (center.Length > 0)
		{
			cond = cond + "    물류센터 : " + center;
		}
		string mode = (cboSearch.Text ?? "").Trim();
		if (mode.Length > 0)
		{
			cond = cond + "    조회조건 : " + mode;
		}
		return cond;
	}

	private void btnSearch_Click(object? sender, EventArgs e)
	{
		ProSearch();
	}

	private void btnPrint_Click(object? sender, EventArgs e)
	{
		GridReportHelper.PrintGrid(this, dgv, "재고자산명세서", BuildCond());
	}

	private void btnExcel_Click(object? sender, EventArgs e)
	{
		GridReportHelper.ExcelExport(this, dgv, "재고자산명세서", BuildCond());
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
	/// CreateSubKey creates the key on first save. Values are stored as DWORDs, and any exception
	/// is swallowed so a registry problem never interrupts resizing or closing.
	/// </summary>
	private void SaveSettings()
	{
		try
		{
			using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(REG_ROOT);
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
	/// If the key was never written, OpenSubKey gives null and the 1080×780 size from
	/// InitializeComponent_Impl stays. Missing values fall back to 50, 50, 1080 and 800. Width and
	/// height are raised to MinimumSize: a stored width of 800 becomes 980. Position is not checked
	/// against the screen.
	/// </summary>
	private void RestoreSettings()
	{
		try
		{
			using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(REG_ROOT);
			if (registryKey != null)
			{
				SetBounds(Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 50)), Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 50)), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1080)), MinimumSize.Width), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Controls are assigned through the properties so their event handlers are attached as they
	/// are created.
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
		txtYY = new TextBox();
		txtMM = new TextBox();
		txtDD = new TextBox();
		btnCal = new Button();
		cboCenterCd = new ComboBox();
		cboSearch = new ComboBox();
		txtHapAmt = new TextBox();
		dgv = new DataGridView();
		stBar = new StatusStrip();
		lblStatus = new ToolStripStatusLabel();
		base.SuspendLayout();
		Text = "재고자산명세서";
		// The Tag matches the key passed to RemoveMenuTab on close.
		base.Tag = "FRMSTOCKTT40";
		BackColor = Color.FromArgb(240, 242, 248);
		base.AutoScaleMode = AutoScaleMode.None;
		MinimumSize = new Size(980, 640);
		base.KeyPreview = true;
		base.Size = new Size(1080, 780);
		tsMain.BackColor = Color.FromArgb(51, 68, 100);
		tsMain.GripStyle = ToolStripGripStyle.Hidden;
		tsMain.ShowItemToolTips = false;
		tsMain.ImageScalingSize = new Size(20, 20);
		tsMain.Renderer = new DarkRenderer();
		SetTsBtn(btnSearch, "조회(F6)", Ic("V"), Color.FromArgb(0, 100, 180));
		SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
		SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
		SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), Color.FromArgb(90, 100, 110));
		SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(140, 30, 30));
		tsMain.Items.AddRange(new ToolStripItem[7] { btnSearch, new ToolStripSeparator(), btnPrint, btnExcel, new ToolStripSeparator(), btnPrintSetup, btnClose });
		pnlSearch.Dock = DockStyle.Top;
		pnlSearch.Height = 96;
		pnlSearch.BackColor = SaleReportHelper.PanelBg;
		// The header spans x 2 to 164, over the three date boxes and the calendar button laid out
		// beneath it at y 23.
		AddHdr(pnlSearch, "조회일", 2, 1, 162);
		StyleNum(txtYY, 2, 54, 23);
		StyleNum(txtMM, 56, 36, 23);
		StyleNum(txtDD, 92, 36, 23);
		txtYY.TextAlign = HorizontalAlignment.Center;
		txtMM.TextAlign = HorizontalAlignment.Center;
		txtDD.TextAlign = HorizontalAlignment.Center;
		btnCal.SetBounds(128, 23, 36, 24);
		btnCal.Text = "📅";
		btnCal.Font = new Font("Segoe UI Symbol", 10f);
		btnCal.FlatAppearance.BorderSize = 0;
		btnCal.FlatStyle = FlatStyle.Flat;
		btnCal.BackColor = Color.FromArgb(60, 80, 120);
		btnCal.ForeColor = Color.White;
		btnCal.TabStop = false;
		pnlSearch.Controls.AddRange(new Control[4] { txtYY, txtMM, txtDD, btnCal });
		AddHdr(pnlSearch, "물류센터", 164, 1, 160);
		StyleCbo(cboCenterCd, 164, 160, 23);
		pnlSearch.Controls.Add(cboCenterCd);
		AddHdr(pnlSearch, "조회조건", 2, 49, 130);
		StyleCbo(cboSearch, 2, 130, 71);
		AddHdr(pnlSearch, "재고금액합", 132, 49, 130);
		StyleNum(txtHapAmt, 132, 130, 71);
		txtHapAmt.ReadOnly = true;
		txtHapAmt.BackColor = Color.FromArgb(255, 244, 214);
		pnlSearch.Controls.AddRange(new Control[2] { cboSearch, txtHapAmt });
		ConfigGrid(dgv, 26);
		dgv.Dock = DockStyle.Fill;
		dgv.Columns.Add(NewCol("품번", 90, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("품명", 330, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("규격", 130, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("단가", 90, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("현재고", 95, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("재고금액", 110, ContentAlignment.MiddleRight));
		dgv.DefaultCellStyle.ForeColor = Color.Black;
		// Sorting is turned off for every column added so far.
		foreach (DataGridViewColumn column in dgv.Columns)
		{
			column.SortMode = DataGridViewColumnSortMode.NotSortable;
		}
		// Registers column 4 as the quantity column. EnsureMode then applies its layout before the
		// first search.
		_qtyPairs.Add(StockQtyColumns.AddPair(dgv, 4, "현재고", 72, 66));
		StockQtyColumns.EnsureMode(dgv, _qtyPairs, ref _qtyBoxMode);
		stBar.BackColor = Color.FromArgb(51, 68, 100);
		stBar.SizingGrip = false;
		lblStatus.ForeColor = Color.White;
		lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
		lblStatus.AutoSize = true;
		lblStatus.Spring = true;
		lblStatus.TextAlign = ContentAlignment.MiddleLeft;
		stBar.Items.Add(lblStatus);
		// Docking follows reverse add order. The status bar takes the bottom, the toolbar the top
		// and the search panel sits below it, leaving the grid to fill the rest.
		base.Controls.Add(dgv);
		base.Controls.Add(pnlSearch);
		base.Controls.Add(tsMain);
		base.Controls.Add(stBar);
		DateInputFormatter.Attach(txtYY, txtMM, txtDD);
		base.ResumeLayout(false);
		PerformLayout();
	}

	/// <summary>
	/// The label width follows the measured text plus 14 pixels, unlike AddHdr's fixed width.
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
	/// Header labels are 22 pixels high with a caller-given width. The inputs are placed 22 pixels
	/// lower, directly beneath them.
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

	private static void StyleTb(TextBox tb, int x, int w, int y)
	{
		tb.SetBounds(x, y, w, 24);
		tb.Font = _tbFont;
		tb.BorderStyle = BorderStyle.FixedSingle;
		tb.BackColor = Color.White;
	}

	/// <summary>
	/// Right-aligns the text; the date boxes are re-set to centered after this call.
	/// </summary>
	private static void StyleNum(TextBox tb, int x, int w, int y)
	{
		StyleTb(tb, x, w, y);
		tb.TextAlign = HorizontalAlignment.Right;
	}

	/// <summary>
	/// DropDownList limits the text to one of the items, which is the format CodeOf parses.
	/// </summary>
	private static void StyleCbo(ComboBox cbo, int x, int w, int y)
	{
		cbo.SetBounds(x, y, w, 24);
		cbo.Font = _tbFont;
		cbo.DropDownStyle = ComboBoxStyle.DropDownList;
	}

	/// <summary>
	/// The grid is read-only and users cannot add or delete rows, so its contents come only from
	/// ProSearch.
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
	/// Only MiddleCenter and MiddleRight are mapped; any other ContentAlignment yields MiddleLeft.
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
		return new DataGridViewTextBoxColumn
		{
			HeaderText = text,
			Width = width,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = alignment,
				ForeColor = Color.Black
			}
		};
	}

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
	/// Draws the letter in white, centered on a transparent 20×20 bitmap that matches the toolbar's
	/// ImageScalingSize. The bitmap is returned to the caller, which keeps it as a button image.
	/// </summary>
	private static Image Ic(string letter)
	{
		Bitmap bitmap = new Bitmap(20, 20);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
			using Font font = new Font("굴림", 10f, FontStyle.Bold);
			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Center;
			stringFormat.LineAlignment = StringAlignment.Center;
			using StringFormat format = stringFormat;
			graphics.DrawString(letter, font, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), format);
		}
		return bitmap;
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

	/// <summary>
	/// Uses DarkColors so the toolbar's gradient and border paint in the same navy as
	/// tsMain.BackColor, with no visible gradient.
	/// </summary>
	private class DarkRenderer : ToolStripProfessionalRenderer
	{
		public DarkRenderer()
			: base(new DarkColors())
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
}
