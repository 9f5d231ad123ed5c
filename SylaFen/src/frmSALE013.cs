/*
 * Shows a sales-ledger report filtered by cost over a date range, with optional department
 * filters, in a read-only grid that can be printed or exported to Excel. On load it restores the
 * saved window bounds, fills the department and condition combos from the database, and defaults
 * the period to the current month up to today. A search (button or F6) builds a LedgerQuery from
 * the inputs, lets Scope adjust or cancel it, then fetches rows through either the API client or
 * the local SalesService and adds two summary rows. Printing and export pass the grid along with
 * period and option strings built from the current inputs. Window bounds are saved to the registry
 * on resize and on close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmSALE013 : Form
{

	/// <summary>
	/// Registry subkey under HKEY_CURRENT_USER that holds the window bounds. SaveSettings and
	/// RestoreSettings write the same path as literals, so a change must be made in all three
	/// places.
	/// </summary>
	private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmSALE013";

	/// <summary>
	/// Stays false until Shown fires, so resizes during construction and the SetBounds call in
	/// RestoreSettings don't write bounds back to the registry before the form is visible.
	/// </summary>
	private bool _formShown;

	/// <summary>
	/// Has no wrapping property and no event hookup; InitializeComponent_Impl assigns the field
	/// directly.
	/// </summary>
	private ComboBox cboCarCd;

	/// <summary>
	/// Stays null unless something assigns it; Dispose checks for null before disposing it.
	/// </summary>
	private System.ComponentModel.IContainer components;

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

	private ComboBox _cboSearch;

	private DataGridView _dgv;

	private StatusStrip stBar;

	private ToolStripStatusLabel lblStatus;

	/// <summary>
	/// Per-user sales scope. It can rewrite or veto a query (Apply), switches the data source
	/// (HasSacd), adds text to the option string (AppendTo), and is handed to the helper that may
	/// hide the department combos.
	/// </summary>
	private readonly SalesScope Scope = SalesScope.ForUser();

	/// <summary>
	/// Maps each department combo display text ("code name") back to its code. The blank entry maps
	/// to "", which means no filter.
	/// </summary>
	private Dictionary<string, string> _buseMap = new Dictionary<string, string>();

	private Dictionary<string, string> _carMap = new Dictionary<string, string>();

	/// <summary>
	/// InitializeComponent is empty, so InitializeComponent_Impl builds the UI. Its property
	/// assignments go through setters that attach Click, KeyDown and Enter handlers as each control
	/// is created.
	/// </summary>
	public frmSALE013()
	{
		InitializeComponent();
		InitializeComponent_Impl();
		base.Load += new EventHandler(Form_Load);
		base.Shown += new EventHandler(Form_Shown);
		base.FormClosed += new FormClosedEventHandler(Form_FormClosed);
		base.Resize += new EventHandler(Form_Resize);
	}

	/// <summary>
	/// Bounds are restored before the first show. Combos and dates are filled here so that a
	/// database failure in LoadCombos is only logged and does not block the form.
	/// </summary>
	private void Form_Load(object sender, EventArgs e)
	{
		RestoreSettings();
		LoadCombos();
		InitDateInputs();
	}

	private void Form_Shown(object sender, EventArgs e)
	{
		_formShown = true;
	}

	/// <summary>
	/// Bounds are skipped while minimized because Left/Top/Width/Height then describe the minimized
	/// window, not its normal size. The MDI tab key must match the Tag set in
	/// InitializeComponent_Impl.
	/// </summary>
	private void Form_FormClosed(object sender, FormClosedEventArgs e)
	{
		if (base.WindowState != FormWindowState.Minimized)
			SaveSettings();
		(base.MdiParent as frmMain)?.RemoveMenuTab("FRMSALE013");
	}

	/// <summary>
	/// Saves on every resize or move-resize once the form has been shown. A minimized state is
	/// ignored for the same reason as on close.
	/// </summary>
	private void Form_Resize(object sender, EventArgs e)
	{
		if (_formShown && base.WindowState != FormWindowState.Minimized)
		{
			SaveSettings();
		}
	}

	/// <summary>
	/// KeyPreview is on, so these keys work from any child control. F9 and F10 repeat the print and
	/// Excel button handlers. Every other key goes to the base implementation.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		switch (keyData)
		{
		case Keys.F6:
			ProSearch();
			return true;
		case Keys.F9:
			GridReportHelper.PrintSale013Report(this, dgv, null, "원가이하매출", BuildPeriodStr(), BuildOptStr());
			return true;
		case Keys.F10:
			GridReportHelper.ExcelExportSale013(this, dgv, null, "원가이하매출", BuildPeriodStr(), BuildOptStr());
			return true;
		case Keys.Escape:
			Close();
			return true;
		default:
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}

	/// <summary>
	/// The start is the first day of the current month and the end is today. The start day is
	/// always "01", whatever the current day is.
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
	/// Each combo starts with a blank entry so that index 0 means no filter. Both department lists
	/// come from the same table and differ only by the gubun_010 value. A display string is "code
	/// name" trimmed. If two rows produce the same display text, the combo lists both but the map
	/// keeps the first code. If the query fails, the error is logged and the combos hold only the
	/// blank entry.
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
			using SqlConnection cn = DbHelper.GetMainConnection();
			foreach (var row in cn.Query<(string code_010, string name_010)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010", new
			{
				S = AppGlobals.SaupCd
			}).AsList())
			{
				string buseDisplay = (row.code_010 + " " + row.name_010).Trim();
				cboBuseCd.Items.Add(buseDisplay);
				if (!_buseMap.ContainsKey(buseDisplay))
				{
					_buseMap.Add(buseDisplay, row.code_010);
				}
			}
			foreach (var carRow in cn.Query<(string code_010, string name_010)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010", new
			{
				S = AppGlobals.SaupCd
			}).AsList())
			{
				string carDisplay = (carRow.code_010 + " " + carRow.name_010).Trim();
				cboCarCd.Items.Add(carDisplay);
				if (!_carMap.ContainsKey(carDisplay))
				{
					_carMap.Add(carDisplay, carRow.code_010);
				}
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmSALE013.LoadCombos", ex);
		}
		// These four items are fixed, and their order matters: ProSearch sends SelectedIndex as
		// CostFilter, so index 0 is the blank item and index 1 is the default chosen below.
		cboSearch.Items.Clear();
		cboSearch.Items.AddRange(new object[4] { "", "원가이하", "원가 0", "불일치자료" });
		cboBuseCd.SelectedIndex = 0;
		cboCarCd.SelectedIndex = 0;
		cboSearch.SelectedIndex = 1;
	}

	/// <summary>
	/// Resolves the selected text through _buseMap first. If the text is not a key there, it falls
	/// back to the part before the first space, so "A01 Sales" gives "A01". Text with no space is
	/// returned whole, and an empty selection returns "" (no filter).
	/// </summary>
	private string GetBuseCd()
	{
		string selected = (cboBuseCd.Text ?? "").Trim();
		if (selected.Length == 0)
		{
			return "";
		}
		if (_buseMap.TryGetValue(selected, out var code))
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
	/// Same resolution as GetBuseCd, but against _carMap and the delivery-department combo.
	/// </summary>
	private string GetCarCd()
	{
		string selected = (cboCarCd.Text ?? "").Trim();
		if (selected.Length == 0)
		{
			return "";
		}
		if (_carMap.TryGetValue(selected, out var code))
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

	private void ProSearch()
	{
		// Dates are sent as concatenated "yyyyMMdd" strings. Month and day are padded to two
		// digits first, so "2025"+"3"+"01" gives "20250301".
		string st = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2, '0') + txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		string ed = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2, '0') + txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		string buseCd = GetBuseCd();
		string carCd = GetCarCd();
		string saup = AppGlobals.SaupCd;
		try
		{
			base.Cursor = Cursors.WaitCursor;
			dgv.SuspendLayout();
			dgv.Rows.Clear();
			// An empty department code becomes null rather than "". The query presumably treats
			// null as no filter.
			LedgerQuery q = new LedgerQuery
			{
				Saup = saup,
				StartYmd = st,
				EndYmd = ed,
				Buse = ((buseCd.Length > 0) ? buseCd.Trim() : null),
				Car = ((carCd.Length > 0) ? carCd.Trim() : null),
				CostFilter = cboSearch.SelectedIndex
			};
			// Scope can veto the query, for example for a user without permission. The early
			// return still runs the finally block, so the grid stays empty and the cursor is
			// reset.
			if (!Scope.Apply(q, this, Text))
			{
				return;
			}
			// The API path is used only when the client is logged in, the scope carries no sacd
			// restriction, and no delivery department is chosen. In every other case the local
			// repository is queried. The async call is waited on synchronously, so the UI thread
			// blocks until it returns.
			IReadOnlyList<Sale013Row> rows = ((QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd && carCd.Length == 0) ? QuatafenApiClient.Instance.GetBelowCostAsync(q).GetAwaiter().GetResult() : new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetBelowCost(q));
			// On no results the grid has already been cleared, so the user sees an empty grid
			// together with the message.
			if (rows.Count == 0)
			{
				lblStatus.Text = "  조회 결과 없음";
				MessageBox.Show("조회 데이터가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			decimal amtSum = 0m;
			decimal vatSum = 0m;
			decimal hapSum = 0m;
			foreach (Sale013Row item in rows)
			{
				string gubun = (item.gubun_120 ?? "").Trim();
				// The gubun cell is left blank when the value is empty or equals the one literal
				// shown, so only other kinds of row are labelled.
				string gubunCell = (string.IsNullOrEmpty(gubun) || gubun == "매출") ? "" : gubun;
				dgv.Rows.Add(FormatYmdShort(item.ymd), (item.custcd_120 ?? "").Trim(), (item.sangho_030 ?? "").Trim(), (item.jpcd_120 ?? "").Trim(), (item.jpnm_020 ?? "").Trim(), (item.unit_020 ?? "").Trim(), (item.danwi_020 ?? "").Trim(), FmtN(item.totqty_120), FmtN(item.ibeaga_120), FmtN(item.sleaga_120), FmtN(item.amt_120), FmtN(item.vat_120), FmtN(item.hap_120), gubunCell);
				// A null amount counts as zero in the sums, while FmtN shows it as a blank cell.
				amtSum += item.amt_120 ?? 0m;
				vatSum += item.vat_120 ?? 0m;
				hapSum += item.hap_120 ?? 0m;
			}
			// The subtotal and total rows hold identical sums. Their label sits in the unit column
			// (index 6) and the sums in the supply, VAT and amount columns (indexes 10 to 12).
			int subtotalRow = dgv.Rows.Add("", "", "", "", "", "", "소계", "", "", "", FmtN(amtSum), FmtN(vatSum), FmtN(hapSum), "");
			DataGridViewCellStyle subtotalStyle = dgv.Rows[subtotalRow].DefaultCellStyle;
			subtotalStyle.BackColor = Color.FromArgb(245, 250, 240);
			subtotalStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
			subtotalStyle.ForeColor = Color.Black;
			int totalRow = dgv.Rows.Add("", "", "", "", "", "", "합계", "", "", "", FmtN(amtSum), FmtN(vatSum), FmtN(hapSum), "");
			DataGridViewCellStyle totalStyle = dgv.Rows[totalRow].DefaultCellStyle;
			totalStyle.BackColor = Color.FromArgb(255, 245, 220);
			totalStyle.Font = new Font("굴림", 10f, FontStyle.Bold);
			totalStyle.ForeColor = Color.Black;
			// The count subtracts the two summary rows just added, so it equals rows.Count.
			lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count - 2:#,##0}건";
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmSALE013.ProSearch", ex);
			MessageBox.Show("조회 오류: " + ex.Message, Text);
		}
		finally
		{
			dgv.ResumeLayout();
			base.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Strings.Mid is 1-based, so "12345678" becomes "56-78", the month and day of a yyyyMMdd
	/// string. Null or text shorter than 8 characters is returned unchanged.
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
	/// Zero and null both show as an empty cell. Up to two decimals are kept and trailing zeros
	/// dropped, so 1234.5 gives "1,234.5" and 1000 gives "1,000".
	/// </summary>
	private static string FmtN(decimal? v)
	{
		if (!v.HasValue || v.Value == 0m)
		{
			return "";
		}
		return v.Value.ToString("#,##0.##");
	}

	private static string FmtN(decimal v)
	{
		if (v == 0m)
		{
			return "";
		}
		return v.ToString("#,##0.##");
	}

	/// <summary>
	/// Builds the report header period as "YYYY-MM-DD ~ YYYY-MM-DD" from the current text boxes.
	/// Unlike ProSearch it does not pad the year, so it reflects what was typed rather than what
	/// was last searched.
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
	/// Includes only non-empty selections, joined by three spaces, then lets Scope append its own
	/// text. With nothing selected, only Scope's output remains.
	/// </summary>
	private string BuildOptStr()
	{
		List<string> list = new List<string>();
		string buse = (cboBuseCd.Text ?? "").Trim();
		string car = (cboCarCd.Text ?? "").Trim();
		string searchOpt = (cboSearch.Text ?? "").Trim();
		if (buse.Length > 0)
		{
			list.Add("영업부서:" + buse);
		}
		if (car.Length > 0)
		{
			list.Add("배송부서:" + car);
		}
		if (searchOpt.Length > 0)
		{
			list.Add("조건:" + searchOpt);
		}
		return Scope.AppendTo(string.Join("   ", list));
	}

	private void btnSearch_Click(object sender, EventArgs e)
	{
		ProSearch();
	}

	private void btnPrint_Click(object sender, EventArgs e)
	{
		GridReportHelper.PrintSale013Report(this, dgv, null, "원가이하매출", BuildPeriodStr(), BuildOptStr());
	}

	private void btnExcel_Click(object sender, EventArgs e)
	{
		GridReportHelper.ExcelExportSale013(this, dgv, null, "원가이하매출", BuildPeriodStr(), BuildOptStr());
	}

	private void btnPrintSetup_Click(object sender, EventArgs e)
	{
		AppGlobals.ShowPrinterSetupDialog(this);
	}

	private void btnClose_Click(object sender, EventArgs e)
	{
		Close();
	}

	/// <summary>
	/// Enter moves focus through the six date boxes in order and selects the next box's text. On
	/// the last box (end day) Enter does nothing more. SuppressKeyPress stops the key from reaching
	/// the TextBox, which would otherwise beep on a single-line box.
	/// </summary>
	private void ymd_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode != Keys.Return)
		{
			return;
		}
		e.SuppressKeyPress = true;
		TextBox[] order = new TextBox[6] { txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD };
		for (int i = 0; i <= order.Length - 1; i++)
		{
			if (sender == order[i])
			{
				if (i + 1 < order.Length)
				{
					order[i + 1].Focus();
					order[i + 1].SelectAll();
				}
				break;
			}
		}
	}

	/// <summary>
	/// SelectAll is deferred with BeginInvoke so it runs after focus processing finishes. Otherwise
	/// the mouse click that gave focus would reset the selection.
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
	/// CreateSubKey creates the key on first save. Any registry error is swallowed, so failing to
	/// save never interrupts a resize or close.
	/// </summary>
	private void SaveSettings()
	{
		try
		{
			using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmSALE013");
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
	/// The defaults apply only when the key exists but a value is missing. With no key, the
	/// 1500x800 size set in InitializeComponent_Impl stays. Size is clamped to MinimumSize, so a
	/// stored width of 1200 becomes 1400. Errors are swallowed.
	/// </summary>
	private void RestoreSettings()
	{
		try
		{
			using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmSALE013");
			if (registryKey != null)
			{
				int width = Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1500));
				int height = Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 800));
				int left = Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 60));
				int top = Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 60));
				SetBounds(left, top, Math.Max(width, base.MinimumSize.Width), Math.Max(height, base.MinimumSize.Height));
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Each assignment below goes through a property setter, so the Click, KeyDown and Enter
	/// handlers are attached as the controls are created. Assigning the fields directly would leave
	/// those controls without handlers.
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
		cboCarCd = new ComboBox();
		cboSearch = new ComboBox();
		dgv = new DataGridView();
		stBar = new StatusStrip();
		lblStatus = new ToolStripStatusLabel();
		this.SuspendLayout();
		this.Text = "원가이하매출";
		// This Tag is the key the MDI parent uses for the menu tab removed in Form_FormClosed.
		this.Tag = "FRMSALE013";
		this.BackColor = Color.FromArgb(240, 242, 248);
		this.AutoScaleMode = AutoScaleMode.None;
		// RestoreSettings clamps restored sizes to this minimum.
		this.MinimumSize = new Size(1400, 700);
		this.KeyPreview = true;
		((Control)this).Size = new Size(1500, 800);
		tsMain.BackColor = Color.FromArgb(51, 68, 100);
		tsMain.GripStyle = ToolStripGripStyle.Hidden;
		tsMain.Renderer = new DarkRenderer();
		SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
		SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
		SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
		SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
		SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
		// The toolbar order differs from the creation order: print setup sits between print and
		// Excel.
		tsMain.Items.AddRange(new ToolStripItem[7] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });
		pnlSearch.Dock = DockStyle.Top;
		pnlSearch.BackColor = SaleReportHelper.PanelBg;
		SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
		cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
		cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);
		// Runs after both department combos are placed, so the helper can hide them and the scope
		// is read lazily through the lambda.
		SaleReportHelper.HideDeptInline(this, () => Scope, pnlSearch, cboBuseCd, cboCarCd);
		cboSearch.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "조회조건", 596, 1, 23, cboSearch, 134);
		pnlSearch.Height = 48;
		ConfigGrid(dgv);
		dgv.Dock = DockStyle.Fill;
		dgv.Columns.Add(NewCol("일자", 55, ContentAlignment.MiddleCenter));
		dgv.Columns.Add(NewCol("코드", 65, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("상호", 180, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("품번", 60, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("품명", 200, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("규격", 70, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("단위", 45, ContentAlignment.MiddleCenter));
		dgv.Columns.Add(NewCol("총수량", 65, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("매입단가", 85, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("매출단가", 85, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("공급가", 100, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("부가세", 90, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("금액", 110, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("구분", 55, ContentAlignment.MiddleCenter));
		dgv.DefaultCellStyle.ForeColor = Color.Black;
		foreach (DataGridViewColumn column in dgv.Columns)
		{
			// Programmatic sort mode means header clicks never reorder rows, so the subtotal and
			// total rows stay at the bottom.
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
		// Docking is laid out in reverse order of addition, so the status bar, toolbar and search
		// panel claim their edges first and the grid, added first, fills the remaining space.
		this.Controls.Add(dgv);
		this.Controls.Add(pnlSearch);
		this.Controls.Add(tsMain);
		this.Controls.Add(stBar);
		// Attached after the date boxes exist.
		DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
		DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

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
		columnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
		columnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
		g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
	}

	/// <summary>
	/// Any alignment other than MiddleCenter or MiddleRight becomes MiddleLeft.
	/// </summary>
	private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
	{
		DataGridViewContentAlignment alignment = align switch
		{
			ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter, 
			ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight, 
			_ => DataGridViewContentAlignment.MiddleLeft, 
		};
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

	/// <summary>
	/// AutoSize is turned off so every toolbar button keeps the fixed 110x36 size regardless of its
	/// label.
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
	/// The base Dispose runs even if disposing components throws.
	/// </summary>
	[System.Diagnostics.DebuggerNonUserCode]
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

	[System.Diagnostics.DebuggerStepThrough]
	private void InitializeComponent()
	{
	}

	/// <summary>
	/// Detaches the handler from the previous button before storing the new one and attaching it.
	/// Reassigning the property therefore neither leaves the old button live nor subscribes twice.
	/// A null value just detaches.
	/// </summary>
	private void SwapClickButton(ref ToolStripButton field, ToolStripButton value, EventHandler handler)
	{
		if (field != null)
		{
			field.Click -= handler;
		}
		field = value;
		if (field != null)
		{
			field.Click += handler;
		}
	}

	/// <summary>
	/// Same swap as SwapClickButton, but moves both the Enter-to-next-box and select-on-focus
	/// handlers to the new date box.
	/// </summary>
	private void SwapDateBox(ref TextBox field, TextBox value)
	{
		if (field != null)
		{
			field.KeyDown -= ymd_KeyDown;
			field.Enter -= txt_Enter;
		}
		field = value;
		if (field != null)
		{
			field.KeyDown += ymd_KeyDown;
			field.Enter += txt_Enter;
		}
	}

	/// <summary>
	/// A plain wrapper with no handler hookup, unlike the button and date-box properties.
	/// </summary>
	private ToolStrip tsMain
	{
		get { return _tsMain; }
		set { _tsMain = value; }
	}

	private ToolStripButton btnSearch
	{
		get { return _btnSearch; }
		set { SwapClickButton(ref _btnSearch, value, btnSearch_Click); }
	}

	private ToolStripButton btnPrint
	{
		get { return _btnPrint; }
		set { SwapClickButton(ref _btnPrint, value, btnPrint_Click); }
	}

	private ToolStripButton btnExcel
	{
		get { return _btnExcel; }
		set { SwapClickButton(ref _btnExcel, value, btnExcel_Click); }
	}

	private ToolStripButton btnPrintSetup
	{
		get { return _btnPrintSetup; }
		set { SwapClickButton(ref _btnPrintSetup, value, btnPrintSetup_Click); }
	}

	private ToolStripButton btnClose
	{
		get { return _btnClose; }
		set { SwapClickButton(ref _btnClose, value, btnClose_Click); }
	}

	private TextBox txtStYY
	{
		get { return _txtStYY; }
		set { SwapDateBox(ref _txtStYY, value); }
	}

	private TextBox txtStMM
	{
		get { return _txtStMM; }
		set { SwapDateBox(ref _txtStMM, value); }
	}

	private TextBox txtStDD
	{
		get { return _txtStDD; }
		set { SwapDateBox(ref _txtStDD, value); }
	}

	private TextBox txtEdYY
	{
		get { return _txtEdYY; }
		set { SwapDateBox(ref _txtEdYY, value); }
	}

	private TextBox txtEdMM
	{
		get { return _txtEdMM; }
		set { SwapDateBox(ref _txtEdMM, value); }
	}

	private TextBox txtEdDD
	{
		get { return _txtEdDD; }
		set { SwapDateBox(ref _txtEdDD, value); }
	}

	private Button btnStPick
	{
		get { return _btnStPick; }
		set { _btnStPick = value; }
	}

	private Button btnEdPick
	{
		get { return _btnEdPick; }
		set { _btnEdPick = value; }
	}

	private ComboBox cboBuseCd
	{
		get { return _cboBuseCd; }
		set { _cboBuseCd = value; }
	}

	private ComboBox cboSearch
	{
		get { return _cboSearch; }
		set { _cboSearch = value; }
	}

	private DataGridView dgv
	{
		get { return _dgv; }
		set { _dgv = value; }
	}
}
