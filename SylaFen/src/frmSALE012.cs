/*
 * A product purchase and sales summary form: it collects a date range and optional filters,
 * fetches per-product purchase and sales totals, and fills a grid with quantities, average unit
 * prices and amounts, followed by a bold total row. On load, window bounds are read from the
 * current user's registry key, the department and order-type combos are filled from WJ010, and the
 * period defaults to the current month. Supplier and product names become codes through search
 * dialogs, while combo text becomes codes through the two maps. A search goes through the API
 * client when it is logged in and the scope has no Sacd, and through the local sales service
 * otherwise. Print and Excel export both send the grid along with period and option strings built
 * from the current inputs.
 */
using Microsoft.Data.SqlClient;
using Dapper;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

/// <summary>상품매입매출집계 — 품번별 매입/매출 수량·단가·금액 비교.</summary>
[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
public class frmSALE012 : Form
{
	/// <summary>
	/// Subkey under HKEY_CURRENT_USER that SaveSettings writes and RestoreSettings reads; it holds
	/// the window's left, top, width and height.
	/// </summary>
	private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmSALE012";
	/// <summary>
	/// Set only in Form_Shown. Form_Resize checks it, so the SetBounds call in RestoreSettings
	/// during Load does not write bounds back before the form is on screen.
	/// </summary>
	private bool _formShown;

	/// <summary>
	/// Built once for the form. Its Sacd is copied into every query, HasSacd decides whether the
	/// API path may be taken, and AppendTo adds its text to the printed option string.
	/// </summary>
	private readonly SalesScope Scope = SalesScope.ForUser();

	private System.ComponentModel.IContainer components;

	/// <summary>
	/// Backing fields for the controls. The private properties at the end of the class set these
	/// fields and attach or detach event handlers, so code that replaces a control must assign the
	/// property, not the field, or the handlers are lost.
	/// </summary>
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
	private ComboBox _cboOrGb;
	private ComboBox _cboVatGb;
	private TextBox _txtCustNm;
	private TextBox _txtCustCd;
	private Button _btnPickCust;
	private TextBox _txtJpNm;
	private TextBox _txtJpCd;
	private Button _btnPickJp;
	/// <summary>
	/// Read-only badges made by SumBox rather than in the creation block; ProSearch writes the
	/// purchase and sales amount totals here.
	/// </summary>
	private TextBox txtSumIb;
	private TextBox txtSumSl;

	private DataGridView _dgv;

	private StatusStrip stBar;
	private ToolStripStatusLabel lblStatus;

	// 영업/배송 부서 표시명 -> 코드
	private Dictionary<string, string> _buseMap = new Dictionary<string, string>();
	/// <summary>
	/// Works like _buseMap, but for the delivery department combo. LoadCombos rebuilds both maps
	/// and maps the blank first item to an empty code.
	/// </summary>
	private Dictionary<string, string> _carMap = new Dictionary<string, string>();

	/// <summary>
	/// InitializeComponent is empty, so InitializeComponent_Impl creates every control. The event
	/// hooks are added afterwards, and Load then runs against controls that already exist.
	/// </summary>
	public frmSALE012()
	{
		InitializeComponent();
		InitializeComponent_Impl();
		Load += Form_Load;
		Shown += Form_Shown;
		FormClosed += Form_FormClosed;
		Resize += Form_Resize;
	}

	/// <summary>
	/// The order matters: bounds are restored first, then LoadCombos resets every combo to its
	/// blank first item, and InitDate sets the default period last.
	/// </summary>
	private void Form_Load(object sender, EventArgs e)
	{
		RestoreSettings();
		LoadCombos();
		InitDate();
	}

	private void Form_Shown(object sender, EventArgs e)
	{
		_formShown = true;
	}

	/// <summary>
	/// Bounds are skipped when the window is minimized, because the minimized size and position
	/// would otherwise be restored next time. The tab keyed "FRMSALE012", which matches Tag, is
	/// then removed from the MDI parent, but only when that parent is a frmMain.
	/// </summary>
	private void Form_FormClosed(object sender, FormClosedEventArgs e)
	{
		if (base.WindowState != FormWindowState.Minimized)
			SaveSettings();
		(base.MdiParent as frmMain)?.RemoveMenuTab("FRMSALE012");
	}

	/// <summary>
	/// Bounds are written on every resize after the form is shown, unless it is minimized. The
	/// stored size therefore tracks the last normal or maximized size even if closing fails to
	/// save.
	/// </summary>
	private void Form_Resize(object sender, EventArgs e)
	{
		if (_formShown && base.WindowState != FormWindowState.Minimized)
		{
			SaveSettings();
		}
	}

	/// <summary>
	/// Shortcuts: F6 searches, F9 prints, F10 exports to Excel and Escape closes. Returning true
	/// keeps these keys from reaching the focused control, and all other keys go to the base
	/// handling.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		switch (keyData)
		{
		case Keys.F6:
			ProSearch();
			return true;
		case Keys.F9:
			GridReportHelper.PrintSale012Report(this, _dgv, null, "상품매입매출집계", BuildPeriodStr(), BuildOptStr());
			return true;
		case Keys.F10:
			GridReportHelper.ExcelExportSale012(this, _dgv, null, "상품매입매출집계", BuildPeriodStr(), BuildOptStr());
			return true;
		case Keys.Escape:
			Close();
			return true;
		default:
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}

	/// <summary>
	/// The period defaults to the first day of the current month through today, with the year taken
	/// from the month start and two-digit month and day strings. On the first of a month, the start
	/// and end are the same day.
	/// </summary>
	private void InitDate()
	{
		DateTime now = DateTime.Now;
		DateTime monthStart = new DateTime(now.Year, now.Month, 1);
		_txtStYY.Text = monthStart.ToString("yyyy");
		_txtStMM.Text = monthStart.ToString("MM");
		_txtStDD.Text = "01";
		_txtEdYY.Text = now.ToString("yyyy");
		_txtEdMM.Text = now.ToString("MM");
		_txtEdDD.Text = now.ToString("dd");
	}

	/// <summary>
	/// Each combo begins with a blank item that means no filter. If the WJ010 query throws, the
	/// error is only logged, the department and order combos keep just that blank item, and the VAT
	/// combo is still filled below.
	/// </summary>
	private void LoadCombos()
	{
		_cboBuseCd.Items.Clear();
		_buseMap.Clear();
		_cboBuseCd.Items.Add("");
		_buseMap[""] = "";
		_cboCarCd.Items.Clear();
		_carMap.Clear();
		_cboCarCd.Items.Add("");
		_carMap[""] = "";
		_cboOrGb.Items.Clear();
		_cboOrGb.Items.Add("");
		try
		{
			using SqlConnection cn = DbHelper.GetMainConnection();
			foreach (var r in cn.Query<(string code, string nm)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
			{
				// The display text is "code name", trimmed, and is also the map key. For example,
				// code "P01" with a null name gives "P01", because concatenating null adds
				// nothing.
				string text = (r.code + " " + r.nm).Trim();
				_cboBuseCd.Items.Add(text);
				// When two rows produce the same display text, the first row's code is kept; a
				// later duplicate still appears in the list but resolves to the first code.
				if (!_buseMap.ContainsKey(text)) _buseMap[text] = r.code;
			}
			foreach (var r in cn.Query<(string code, string nm)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
			{
				string text = (r.code + " " + r.nm).Trim();
				_cboCarCd.Items.Add(text);
				if (!_carMap.ContainsKey(text)) _carMap[text] = r.code;
			}
			// Order types are listed by name only, and ProSearch sends the selected name itself as
			// Orgb.
			foreach (string row in cn.Query<string>("SELECT name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'O' ORDER BY code_010", new { S = AppGlobals.SaupCd }).AsList())
			{
				_cboOrGb.Items.Add(row);
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmSALE012.LoadCombos", ex);
		}

		_cboVatGb.Items.Clear();
		_cboVatGb.Items.AddRange(new string[3] { "", "과세", "면세" });
		// Setting index 0 after every reload leaves every filter blank.
		_cboBuseCd.SelectedIndex = 0;
		_cboCarCd.SelectedIndex = 0;
		_cboOrGb.SelectedIndex = 0;
		_cboVatGb.SelectedIndex = 0;
	}

	/// <summary>
	/// Turns the sales department combo text into a code: blank gives "", text found in _buseMap
	/// gives the mapped code, and any other text gives everything before the first space, or the
	/// whole text when there is no space. For example, unmapped "A10 본사" yields "A10".
	/// </summary>
	private string GetBuseCd()
	{
		string selected = (_cboBuseCd.Text ?? "").Trim();
		if (selected.Length == 0) return "";
		if (_buseMap.TryGetValue(selected, out var code)) return code;
		int space = selected.IndexOf(' ');
		return (space > 0) ? selected.Substring(0, space) : selected;
	}

	/// <summary>
	/// Uses the same lookup as GetBuseCd, against _carMap and the delivery department combo.
	/// </summary>
	private string GetCarCd()
	{
		string selected = (_cboCarCd.Text ?? "").Trim();
		if (selected.Length == 0) return "";
		if (_carMap.TryGetValue(selected, out var code)) return code;
		int space = selected.IndexOf(' ');
		return (space > 0) ? selected.Substring(0, space) : selected;
	}

	/// <summary>
	/// Enter and F1 both open the supplier search. SuppressKeyPress stops the key from reaching the
	/// textbox, and F1 is also marked Handled.
	/// </summary>
	private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			e.SuppressKeyPress = true;
			DoCustSearch();
		}
		if (e.KeyCode == Keys.F1)
		{
			e.SuppressKeyPress = true;
			e.Handled = true;
			DoCustSearch();
		}
	}

	/// <summary>
	/// Clearing the name also clears the code, so ProSearch stops filtering by supplier. Changing
	/// the text to a different non-empty name leaves the old code in place until a search replaces
	/// it.
	/// </summary>
	private void txtCustNm_TextChanged(object sender, EventArgs e)
	{
		if (_txtCustNm.Text.Trim().Length == 0) _txtCustCd.Text = "";
	}

	private void btnPickCust_Click(object sender, EventArgs e)
	{
		DoCustSearch();
	}

	/// <summary>
	/// An empty name just puts focus back in the field and opens no dialog. A null result, meaning
	/// nothing was picked, leaves both fields as they were. Exceptions are logged without a message
	/// to the user.
	/// </summary>
	private void DoCustSearch()
	{
		string custNm = (_txtCustNm.Text ?? "").Trim();
		if (custNm.Length == 0)
		{
			_txtCustNm.Focus();
			return;
		}
		try
		{
			CustSearchResult custSearchResult = CustSearchHelper.Search(custNm, "매입처", "", this);
			if (custSearchResult != null)
			{
				_txtCustCd.Text = custSearchResult.CustCd;
				// The name is set after the code, which fires txtCustNm_TextChanged; a blank
				// Sangho would therefore clear the code that was just filled in.
				_txtCustNm.Text = custSearchResult.Sangho;
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmSALE012.DoCustSearch", ex);
		}
	}

	/// <summary>
	/// Product name keys work like the supplier name keys: Enter or F1 runs the product search
	/// instead of moving focus.
	/// </summary>
	private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			e.SuppressKeyPress = true;
			DoJepumSearch();
		}
		if (e.KeyCode == Keys.F1)
		{
			e.SuppressKeyPress = true;
			e.Handled = true;
			DoJepumSearch();
		}
	}

	/// <summary>
	/// Clearing the product name drops the product code, so the JpCd filter is no longer sent.
	/// </summary>
	private void txtJpNm_TextChanged(object sender, EventArgs e)
	{
		if (_txtJpNm.Text.Trim().Length == 0) _txtJpCd.Text = "";
	}

	private void btnPickJp_Click(object sender, EventArgs e)
	{
		DoJepumSearch();
	}

	/// <summary>
	/// Works like DoCustSearch, but only the name is passed to JepumSearchHelper.Search; its other
	/// filter arguments are empty strings.
	/// </summary>
	private void DoJepumSearch()
	{
		string jpNm = (_txtJpNm.Text ?? "").Trim();
		if (jpNm.Length == 0)
		{
			_txtJpNm.Focus();
			return;
		}
		try
		{
			JepumSearchResult jepumSearchResult = JepumSearchHelper.Search(jpNm, "", "", "", "", "", this);
			if (jepumSearchResult != null)
			{
				_txtJpCd.Text = jepumSearchResult.JpCd;
				// As with the supplier search, the code is set before the name so the TextChanged
				// handler sees a non-empty name.
				_txtJpNm.Text = jepumSearchResult.JpNm;
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmSALE012.DoJepumSearch", ex);
		}
	}

	/// <summary>
	/// Builds YYYYMMDD strings from the date boxes; for example, month "3" and day "5" pad to "03"
	/// and "05" after the year. The outer PadLeft(8) adds leading zeros only when the year text is
	/// short. Empty filters are sent as null rather than "".
	/// </summary>
	private void ProSearch()
	{
		string startYmd = (_txtStYY.Text.Trim() + _txtStMM.Text.Trim().PadLeft(2, '0') + _txtStDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		string endYmd = (_txtEdYY.Text.Trim() + _txtEdMM.Text.Trim().PadLeft(2, '0') + _txtEdDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		string buseCd = GetBuseCd();
		string carCd = GetCarCd();
		string orGb = (_cboOrGb.Text ?? "").Trim();
		string vatGb = (_cboVatGb.Text ?? "").Trim();
		string custCd = (_txtCustCd.Text ?? "").Trim();
		string jpCd = (_txtJpCd.Text ?? "").Trim();
		string saup = AppGlobals.SaupCd;
		try
		{
			base.Cursor = Cursors.WaitCursor;
			// Layout is suspended while rows are cleared and refilled. The finally block resumes
			// layout and restores the cursor after errors and the no-data return as well.
			_dgv.SuspendLayout();
			_dgv.Rows.Clear();
			LedgerQuery query = new LedgerQuery
			{
				Saup = saup,
				StartYmd = startYmd,
				EndYmd = endYmd,
				Buse = ((buseCd.Length > 0) ? buseCd : null),
				Car = ((carCd.Length > 0) ? carCd : null),
				Orgb = ((orGb.Length > 0) ? orGb : null),
				VatGb = ((vatGb.Length > 0) ? vatGb : null),
				CustCd = ((custCd.Length > 0) ? custCd : null),
				JpCd = ((jpCd.Length > 0) ? jpCd : null)
			};
			// Sacd comes from the user scope and is set on every query, whichever data path is
			// used.
			query.Sacd = Scope.Sacd;

			// The API is used only when the client is logged in and the scope has no Sacd. Running
			// the async call through Task.Run and blocking on GetResult keeps its continuations
			// off the UI thread that is waiting.
			IReadOnlyList<ProductBuySaleRow> rows = (QuatafenApiClient.Instance.IsLoggedIn && !Scope.HasSacd)
				? Task.Run(() => QuatafenApiClient.Instance.GetProductBuySaleAsync(query)).GetAwaiter().GetResult()
				: new SalesService(new SalesRepository(WinFormsDbConnectionProvider.Instance)).GetProductBuySaleSummary(query);
			// Totals are cleared before the empty check, so a search that returns nothing does not
			// leave the previous search's totals on screen.
			txtSumIb.Text = "";
			txtSumSl.Text = "";
			if (rows.Count == 0)
			{
				lblStatus.Text = "  조회 결과 없음";
				MessageBox.Show("조회 데이터가 없습니다.", Text);
				return;
			}
			decimal ibQtySum = 0m;
			decimal ibHapSum = 0m;
			decimal slQtySum = 0m;
			decimal slHapSum = 0m;
			foreach (ProductBuySaleRow item in rows)
			{
				// Null quantities and amounts count as zero, both in their cells and in the
				// running totals.
				decimal ibqty = item.ibqty ?? decimal.Zero;
				decimal ibhap = item.ibhap ?? decimal.Zero;
				decimal slqty = item.slqty ?? decimal.Zero;
				decimal slhap = item.slhap ?? decimal.Zero;
				// The average unit price is the amount divided by the quantity, rounded to a whole
				// number with decimal.Round's default round-half-to-even. For example, 1000/3
				// gives 333 and 5/2 gives 2. A zero quantity gives 0, which FmtN shows as blank.
				decimal ibDanga = (ibqty == decimal.Zero) ? decimal.Zero : decimal.Round(ibhap / ibqty, 0);
				decimal slDanga = (slqty == decimal.Zero) ? decimal.Zero : decimal.Round(slhap / slqty, 0);
				_dgv.Rows.Add((item.jpcd ?? "").Trim(), (item.jpnm ?? "").Trim(), (item.unit ?? "").Trim(), FmtN(ibqty), FmtN(ibDanga), FmtN(ibhap), FmtN(slqty), FmtN(slDanga), FmtN(slhap));
				ibQtySum += ibqty;
				ibHapSum += ibhap;
				slQtySum += slqty;
				slHapSum += slhap;
			}
			// The total row sums the quantities and amounts but leaves both unit price columns
			// empty. Its index is kept for styling, and it always comes after the data rows.
			int totalRow = _dgv.Rows.Add("", "[합계]", "", FmtN(ibQtySum), "", FmtN(ibHapSum), FmtN(slQtySum), "", FmtN(slHapSum));
			txtSumIb.Text = FmtN(ibHapSum);
			txtSumSl.Text = FmtN(slHapSum);
			DataGridViewCellStyle defaultCellStyle = _dgv.Rows[totalRow].DefaultCellStyle;
			defaultCellStyle.BackColor = Color.FromArgb(255, 245, 220);
			defaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
			defaultCellStyle.ForeColor = Color.Black;
			// One is subtracted so the total row is not counted as a product.
			lblStatus.Text = $"  조회 완료 — 상품 {_dgv.Rows.Count - 1:#,##0}개";
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmSALE012.ProSearch", ex);
			MessageBox.Show("조회 오류: " + ex.Message, Text);
		}
		finally
		{
			_dgv.ResumeLayout();
			base.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Builds a read-only, right-aligned, bold badge that Tab skips, used for the two amount
	/// totals.
	/// </summary>
	private static TextBox SumBox(string name)
	{
		return new TextBox
		{
			ReadOnly = true,
			TabStop = false,
			BorderStyle = BorderStyle.FixedSingle,
			BackColor = Color.FromArgb(245, 247, 252),
			ForeColor = Color.Black,
			Font = new Font("굴림", 10f, FontStyle.Bold),
			TextAlign = HorizontalAlignment.Right,
			Name = name
		};
	}

	/// <summary>
	/// Zero is shown as an empty string so empty cells stay blank. Other values get thousands
	/// separators and up to two decimals: 1234.5 gives "1,234.5", 1000 gives "1,000" and 0.004
	/// gives "0".
	/// </summary>
	private static string FmtN(decimal v)
	{
		if (v == decimal.Zero) return "";
		return v.ToString("#,##0.##");
	}

	/// <summary>
	/// Uses the same padding as ProSearch, with dashes, for report headers. It reads the textboxes
	/// when print or export runs, so dates edited after a search change the header but not the
	/// grid.
	/// </summary>
	private string BuildPeriodStr()
	{
		string stYY = _txtStYY.Text.Trim();
		string stMM = _txtStMM.Text.Trim().PadLeft(2, '0');
		string stDD = _txtStDD.Text.Trim().PadLeft(2, '0');
		string edYY = _txtEdYY.Text.Trim();
		string edMM = _txtEdMM.Text.Trim().PadLeft(2, '0');
		string edDD = _txtEdDD.Text.Trim().PadLeft(2, '0');
		return $"{stYY}-{stMM}-{stDD} ~ {edYY}-{edMM}-{edDD}";
	}

	/// <summary>
	/// Builds the option text from display names and combo text, not codes, joined by three spaces,
	/// and leaves out blank filters. For example, supplier "ABC" with code "C001" gives
	/// "매입처:ABC(C001)". The product code is not included.
	/// </summary>
	private string BuildOptStr()
	{
		List<string> list = new List<string>();
		string custNm = (_txtCustNm.Text ?? "").Trim();
		string custCd = (_txtCustCd.Text ?? "").Trim();
		string jpNm = (_txtJpNm.Text ?? "").Trim();
		string buse = (_cboBuseCd.Text ?? "").Trim();
		string car = (_cboCarCd.Text ?? "").Trim();
		string orGb = (_cboOrGb.Text ?? "").Trim();
		string vatGb = (_cboVatGb.Text ?? "").Trim();
		if (custNm.Length > 0) list.Add((custCd.Length > 0) ? $"매입처:{custNm}({custCd})" : ("매입처:" + custNm));
		if (jpNm.Length > 0) list.Add("상품:" + jpNm);
		if (buse.Length > 0) list.Add("영업부서:" + buse);
		if (car.Length > 0) list.Add("배송부서:" + car);
		if (orGb.Length > 0) list.Add("주문:" + orGb);
		if (vatGb.Length > 0) list.Add("세:" + vatGb);
		return Scope.AppendTo(string.Join("   ", list));
	}

	private void btnSearch_Click(object s, EventArgs e)
	{
		ProSearch();
	}

	private void btnPrint_Click(object s, EventArgs e)
	{
		GridReportHelper.PrintSale012Report(this, _dgv, null, "상품매입매출집계", BuildPeriodStr(), BuildOptStr());
	}

	private void btnExcel_Click(object s, EventArgs e)
	{
		GridReportHelper.ExcelExportSale012(this, _dgv, null, "상품매입매출집계", BuildPeriodStr(), BuildOptStr());
	}

	private void btnPrintSetup_Click(object s, EventArgs e)
	{
		AppGlobals.ShowPrinterSetupDialog(this);
	}

	private void btnClose_Click(object s, EventArgs e)
	{
		Close();
	}

	/// <summary>
	/// Enter moves focus along a fixed order. Only the six date boxes, _txtCustCd and _txtJpCd have
	/// this handler attached; the name boxes use their own search handlers. Enter in the last date
	/// box moves to the supplier name, Enter in the supplier code searches and then moves to the
	/// product name, and Enter in the product code searches and stays put because it is last.
	/// </summary>
	private void ymd_KeyDown(object s, KeyEventArgs e)
	{
		if (e.KeyCode != Keys.Return) return;
		e.SuppressKeyPress = true;
		TextBox[] order = new TextBox[10] { _txtStYY, _txtStMM, _txtStDD, _txtEdYY, _txtEdMM, _txtEdDD, _txtCustNm, _txtCustCd, _txtJpNm, _txtJpCd };
		for (int i = 0; i < order.Length; i++)
		{
			if (s != order[i]) continue;
			if (s == _txtCustCd)
			{
				ProSearch();
			}
			if (s == _txtJpCd)
			{
				ProSearch();
			}
			if (i + 1 < order.Length)
			{
				order[i + 1].Focus();
				order[i + 1].SelectAll();
			}
			break;
		}
	}

	/// <summary>
	/// SelectAll is queued with BeginInvoke so it runs after focus handling finishes; a direct call
	/// inside Enter can be undone by the click that gave the box focus.
	/// </summary>
	private void txt_Enter(object s, EventArgs e)
	{
		if (s is TextBox tb)
		{
			BeginInvoke(new Action(delegate { tb.SelectAll(); }));
		}
	}

	// ========== Settings persistence (REG_ROOT) ==========
	private void SaveSettings()
	{
		// CreateSubKey opens the key or creates it, and the four bounds are stored as DWORDs. Any
		// registry error is swallowed, so resizing or closing never fails because of settings.
		try
		{
			using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(REG_ROOT);
			if (registryKey == null) return;
			registryKey.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
			registryKey.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
			registryKey.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
			registryKey.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
		}
		catch { }
	}

	/// <summary>
	/// With no key, the form keeps the size set in InitializeComponent_Impl. Missing values fall
	/// back to 60, 60, 1300 and 800, and width and height are raised to MinimumSize: a stored width
	/// of 900 becomes 1300 and a stored height of 500 becomes 700. Failures are ignored.
	/// </summary>
	private void RestoreSettings()
	{
		try
		{
			using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(REG_ROOT);
			if (registryKey == null) return;
			SetBounds(
				Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 60)),
				Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 60)),
				Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1300)), MinimumSize.Width),
				Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 800)), MinimumSize.Height));
		}
		catch { }
	}

	// ================================================================
	//  UI BUILDER — dark modern style
	// ================================================================
	private void InitializeComponent_Impl()
	{
		// Controls are assigned through the properties, not the fields, so each setter attaches
		// its Click, KeyDown, Enter or TextChanged handlers. The layout code below then uses the
		// fields, which already point to these controls.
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
		cboOrGb = new ComboBox();
		cboVatGb = new ComboBox();
		txtCustNm = new TextBox();
		txtCustCd = new TextBox();
		btnPickCust = new Button();
		txtJpNm = new TextBox();
		txtJpCd = new TextBox();
		btnPickJp = new Button();
		dgv = new DataGridView();
		stBar = new StatusStrip();
		lblStatus = new ToolStripStatusLabel();

		// Layout stays suspended until every control is placed and docked, then one layout pass
		// runs at the end.
		SuspendLayout();
		Text = "상품매입매출집계";
		Tag = "FRMSALE012";
		BackColor = Color.FromArgb(240, 242, 248);
		// Scaling is off, so the fixed pixel positions given to the SaleReportHelper placement
		// calls stay exactly as written.
		AutoScaleMode = AutoScaleMode.None;
		MinimumSize = new Size(1300, 700);
		KeyPreview = true;
		Size = new Size(1400, 800);

		// ---- ToolStrip ----
		tsMain.BackColor = Color.FromArgb(51, 68, 100);
		tsMain.GripStyle = ToolStripGripStyle.Hidden;
		tsMain.Renderer = new DarkRenderer();
		SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
		SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
		SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
		SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
		SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
		// Toolbar order differs from creation order: search, separator, print, printer setup,
		// Excel, separator, close.
		tsMain.Items.AddRange(new ToolStripItem[7]
		{
			btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose
		});

		// ---- pnlSearch (2 rows, single-line each — in one flow) ----
		pnlSearch.Dock = DockStyle.Top;
		pnlSearch.BackColor = SaleReportHelper.PanelBg;

		// row 1: 매출기간(단일) → 영업부서 → 배송부서
		SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23, _txtStYY, _txtStMM, _txtStDD, _txtEdYY, _txtEdMM, _txtEdDD, _btnStPick, _btnEdPick);
		_cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, _cboBuseCd, 134);
		_cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, _cboCarCd, 134);

		// row 2: 매입처 → 상품 (주문구분, 과세 are on row 1)
		SaleReportHelper.PlaceCustInline(pnlSearch, "매입처", 0, 49, 71, _txtCustNm, _txtCustCd, _btnPickCust, 200, 60, false);
		SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 260, 49, 71, _txtJpNm, _txtJpCd, _btnPickJp, 200, 60, false);
		_cboOrGb.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "주문구분", 596, 1, 23, _cboOrGb, 134);
		_cboVatGb.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 730, 1, 23, _cboVatGb, 70);

		// 합계 badges at the right end of row 1
		txtSumIb = SumBox("txtSumIb");
		txtSumSl = SumBox("txtSumSl");
		SaleReportHelper.PlaceInfoInline(pnlSearch, "매입금액", 820, 1, 23, txtSumIb, 140);
		SaleReportHelper.PlaceInfoInline(pnlSearch, "매출금액", 960, 1, 23, txtSumSl, 140);

		// Fixed height that fits both filter rows; controls placed lower would be cut off.
		pnlSearch.Height = 96;

		// ---- DataGridView ----
		ConfigGrid(_dgv);
		_dgv.Dock = DockStyle.Fill;
		_dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
		_dgv.Columns.Add(NewCol("품명", 260, ContentAlignment.MiddleLeft));
		_dgv.Columns.Add(NewCol("규격", 80, ContentAlignment.MiddleLeft));
		_dgv.Columns.Add(NewCol("매입수량", 85, ContentAlignment.MiddleRight));
		_dgv.Columns.Add(NewCol("매입평단가", 95, ContentAlignment.MiddleRight));
		_dgv.Columns.Add(NewCol("매입금액", 110, ContentAlignment.MiddleRight));
		_dgv.Columns.Add(NewCol("매출수량", 85, ContentAlignment.MiddleRight));
		_dgv.Columns.Add(NewCol("매출평단가", 95, ContentAlignment.MiddleRight));
		_dgv.Columns.Add(NewCol("매출금액", 110, ContentAlignment.MiddleRight));
		_dgv.DefaultCellStyle.ForeColor = Color.Black;
		// Programmatic sort mode means header clicks do not re-sort, so the total row stays at the
		// bottom.
		foreach (DataGridViewColumn column in _dgv.Columns)
		{
			column.SortMode = DataGridViewColumnSortMode.Programmatic;
		}

		// ---- StatusStrip ----
		stBar.BackColor = Color.FromArgb(51, 68, 100);
		stBar.SizingGrip = false;
		lblStatus.ForeColor = Color.White;
		lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
		lblStatus.AutoSize = true;
		// Spring lets the status label take the strip's remaining width, keeping its left-aligned
		// text in one place.
		lblStatus.Spring = true;
		lblStatus.TextAlign = ContentAlignment.MiddleLeft;
		stBar.Items.Add(lblStatus);

		// ---- Add (Fill first, then Top docked) ----
		Controls.Add(_dgv);
		Controls.Add(pnlSearch);
		Controls.Add(tsMain);
		Controls.Add(stBar);
		global::SylaFen.DateInputFormatter.Attach(_txtStYY, _txtStMM, _txtStDD);
		global::SylaFen.DateInputFormatter.Attach(_txtEdYY, _txtEdMM, _txtEdDD);
		ResumeLayout(performLayout: false);
		PerformLayout();
	}

	/// <summary>
	/// The grid is read-only with single full-row selection and no user add or delete rows, so its
	/// only rows are the ones ProSearch adds. The alternating row color equals the background, so
	/// rows are not striped.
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
		g.RowTemplate.Height = 28;
		DataGridViewCellStyle columnHeadersDefaultCellStyle = g.ColumnHeadersDefaultCellStyle;
		columnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
		columnHeadersDefaultCellStyle.ForeColor = Color.White;
		columnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
		columnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
		g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
	}

	/// <summary>
	/// Converts a ContentAlignment to the grid's alignment type; only MiddleCenter and MiddleRight
	/// are mapped, and every other value becomes MiddleLeft.
	/// </summary>
	private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
	{
		DataGridViewContentAlignment defaultAlign = DataGridViewContentAlignment.MiddleLeft;
		switch (align)
		{
		case ContentAlignment.MiddleCenter:
			defaultAlign = DataGridViewContentAlignment.MiddleCenter;
			break;
		case ContentAlignment.MiddleRight:
			defaultAlign = DataGridViewContentAlignment.MiddleRight;
			break;
		}
		return new DataGridViewTextBoxColumn
		{
			HeaderText = text,
			Width = width,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = defaultAlign,
				ForeColor = Color.Black
			}
		};
	}

	/// <summary>
	/// AutoSize is turned off so the fixed 110x36 size holds, giving every toolbar button the same
	/// text-only footprint.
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
	/// base.Dispose sits in finally, so the form disposes itself even if disposing the container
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

	/// <summary>
	/// Empty; every control is created in InitializeComponent_Impl.
	/// </summary>
	[DebuggerStepThrough]
	private void InitializeComponent()
	{
	}

	/// <summary>
	/// The toolbar needs no handlers, so this setter only stores the field.
	/// </summary>
	private ToolStrip tsMain
	{
		[CompilerGenerated]
		get => _tsMain;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
		set
		{
			_tsMain = value;
		}
	}

	/// <summary>
	/// Detaches Click from the old button before attaching it to the new one, so replacing the
	/// button never leaves two handlers. The print, Excel, setup and close buttons below follow the
	/// same pattern.
	/// </summary>
	private ToolStripButton btnSearch
	{
		[CompilerGenerated]
		get => _btnSearch;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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
		[CompilerGenerated]
		get => _btnPrint;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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
		[CompilerGenerated]
		get => _btnExcel;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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
		[CompilerGenerated]
		get => _btnPrintSetup;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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
		[CompilerGenerated]
		get => _btnClose;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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
	/// Each date part gets ymd_KeyDown for Enter navigation and txt_Enter for select-on-focus; the
	/// other five date boxes are wired the same way.
	/// </summary>
	private TextBox txtStYY
	{
		[CompilerGenerated]
		get => _txtStYY;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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
		[CompilerGenerated]
		get => _txtStMM;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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
		[CompilerGenerated]
		get => _txtStDD;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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
		[CompilerGenerated]
		get => _txtEdYY;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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
		[CompilerGenerated]
		get => _txtEdMM;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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
		[CompilerGenerated]
		get => _txtEdDD;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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

	/// <summary>
	/// Only stores the button; these setters attach no handler.
	/// </summary>
	private Button btnStPick
	{
		[CompilerGenerated]
		get => _btnStPick;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
		set
		{
			_btnStPick = value;
		}
	}

	private Button btnEdPick
	{
		[CompilerGenerated]
		get => _btnEdPick;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
		set
		{
			_btnEdPick = value;
		}
	}

	/// <summary>
	/// The combo setters only store the field, so changing a selection does not start a search.
	/// </summary>
	private ComboBox cboBuseCd
	{
		[CompilerGenerated]
		get => _cboBuseCd;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
		set
		{
			_cboBuseCd = value;
		}
	}

	private ComboBox cboCarCd
	{
		[CompilerGenerated]
		get => _cboCarCd;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
		set
		{
			_cboCarCd = value;
		}
	}

	private ComboBox cboOrGb
	{
		[CompilerGenerated]
		get => _cboOrGb;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
		set
		{
			_cboOrGb = value;
		}
	}

	private ComboBox cboVatGb
	{
		[CompilerGenerated]
		get => _cboVatGb;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
		set
		{
			_cboVatGb = value;
		}
	}

	/// <summary>
	/// Hooks the search keys, the clearing of the code when the name is emptied, and
	/// select-on-focus. It does not hook ymd_KeyDown, so Enter here searches instead of moving
	/// focus.
	/// </summary>
	private TextBox txtCustNm
	{
		[CompilerGenerated]
		get => _txtCustNm;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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

	/// <summary>
	/// Uses ymd_KeyDown, where Enter runs ProSearch and then moves focus to the product name.
	/// </summary>
	private TextBox txtCustCd
	{
		[CompilerGenerated]
		get => _txtCustCd;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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

	private Button btnPickCust
	{
		[CompilerGenerated]
		get => _btnPickCust;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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

	/// <summary>
	/// Wired the same way as the supplier name: search keys, code clearing and select-on-focus.
	/// </summary>
	private TextBox txtJpNm
	{
		[CompilerGenerated]
		get => _txtJpNm;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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

	/// <summary>
	/// Uses ymd_KeyDown; as the last box in that handler's order, Enter here searches and leaves
	/// focus where it is.
	/// </summary>
	private TextBox txtJpCd
	{
		[CompilerGenerated]
		get => _txtJpCd;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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

	/// <summary>
	/// Same detach-then-attach pattern as btnPickCust, opening the product search on click.
	/// </summary>
	private Button btnPickJp
	{
		[CompilerGenerated]
		get => _btnPickJp;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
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

	/// <summary>
	/// Only stores the grid; its styling and columns are set in InitializeComponent_Impl.
	/// </summary>
	private DataGridView dgv
	{
		[CompilerGenerated]
		get => _dgv;
		[MethodImpl(MethodImplOptions.Synchronized)]
		[CompilerGenerated]
		set
		{
			_dgv = value;
		}
	}
}
