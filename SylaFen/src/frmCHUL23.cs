/*
 * Shows, for one shipment date, a per-item summary of box and piece quantities in a read-only
 * grid, filtered by department, category and customer. The user can print it as a 출고장 sheet, print
 * it plainly or export it to Excel. Form_Load restores the saved window bounds, fills the
 * department and category combos and puts today's date in the three date boxes; ProSearch then
 * reads the filters from the controls, gets rows from the API client or the local database and
 * appends a total row. ProPrint reuses the grid from the last search but first checks a permission
 * column and the WJ126 issued marker for the chosen round, whose list RefreshChasu rebuilds when
 * the date, department or customer changes. The _loadingCbo flag keeps combo refills from setting
 * off the department handler, and window bounds are written to the current user's registry on
 * resize and on close.
 */
using ClosedXML.Excel;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using SylaFen.Core.Models;
using SylaFen.Core.Services;

namespace SylaFen;

[DesignerGenerated]
public class frmCHUL23 : Form
{
	/// <summary>
	/// Set to true in Form_Shown and never cleared; until then Form_Resize does not save bounds.
	/// </summary>
	private bool _formShown;

	/// <summary>
	/// True while LoadCombos or RefreshChasu is refilling a combo; cboBuse_SelectedIndexChanged
	/// does nothing while it is set.
	/// </summary>
	private bool _loadingCbo;

	private IContainer components;

	/// <summary>
	/// Shared by every instance of the form: header labels use the bold 9-point font and the input
	/// controls use the bold 10-point one.
	/// </summary>
	private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);

	private static readonly Font _ctlFont = new Font("굴림", 10f, FontStyle.Bold);

	/// <summary>
	/// Key under HKEY_CURRENT_USER where SaveSettings writes, and RestoreSettings reads, the
	/// window's left, top, width and height.
	/// </summary>
	private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmCHUL23";

	[field: AccessedThroughProperty("tsMain")]
	private ToolStrip _tsMain;

	[field: AccessedThroughProperty("btnSearch")]
	private ToolStripButton _btnSearch;

	[field: AccessedThroughProperty("btnConfirm")]
	private ToolStripButton _btnConfirm;

	[field: AccessedThroughProperty("btnPrint")]
	private ToolStripButton _btnPrint;

	[field: AccessedThroughProperty("btnExcel")]
	private ToolStripButton _btnExcel;

	[field: AccessedThroughProperty("btnPrintSetup")]
	private ToolStripButton _btnPrintSetup;

	[field: AccessedThroughProperty("btnClose")]
	private ToolStripButton _btnClose;

	private Panel pnlSearch;

	[field: AccessedThroughProperty("txtYY")]
	private TextBox _txtYY;

	[field: AccessedThroughProperty("txtMM")]
	private TextBox _txtMM;

	[field: AccessedThroughProperty("txtDD")]
	private TextBox _txtDD;

	[field: AccessedThroughProperty("btnCal")]
	private Button _btnCal;

	[field: AccessedThroughProperty("cboBuse")]
	private ComboBox _cboBuse;

	[field: AccessedThroughProperty("cboSort")]
	private ComboBox _cboSort;

	[field: AccessedThroughProperty("txtCustNm")]
	private TextBox _txtCustNm;

	private TextBox _txtCustCd;

	[field: AccessedThroughProperty("btnPickCust")]
	private Button _btnPickCust;

	[field: AccessedThroughProperty("cboChasu")]
	private ComboBox _cboChasu;

	[field: AccessedThroughProperty("dgv")]
	private DataGridView _dgv;

	private StatusStrip stBar;

	private ToolStripStatusLabel lblStatus;

	/// <summary>
	/// Each control property wraps its backing field. Where a setter names a handler, it unhooks
	/// the handler from the old control and hooks it to the new one, so assigning a control in
	/// InitializeComponent_Impl is what wires its events. Both accessors lock on the form instance.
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

	private ToolStripButton btnConfirm
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnConfirm;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnConfirm != null)
			{
				_btnConfirm.Click -= btnConfirm_Click;
			}
			_btnConfirm = value;
			if (_btnConfirm != null)
			{
				_btnConfirm.Click += btnConfirm_Click;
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
				_txtYY.KeyDown -= ymd_KeyDown;
			}
			_txtYY = value;
			if (_txtYY != null)
			{
				_txtYY.KeyDown += ymd_KeyDown;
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
			}
			_txtMM = value;
			if (_txtMM != null)
			{
				_txtMM.KeyDown += ymd_KeyDown;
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
			}
			_txtDD = value;
			if (_txtDD != null)
			{
				_txtDD.KeyDown += ymd_KeyDown;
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
			if (_cboBuse != null)
			{
				_cboBuse.SelectedIndexChanged -= cboBuse_SelectedIndexChanged;
			}
			_cboBuse = value;
			if (_cboBuse != null)
			{
				_cboBuse.SelectedIndexChanged += cboBuse_SelectedIndexChanged;
			}
		}
	}

	/// <summary>
	/// No handler is wired here, so changing the category leaves the grid and the round list as
	/// they are until the next search.
	/// </summary>
	private ComboBox cboSort
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboSort;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboSort = value;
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
			}
			_txtCustNm = value;
			if (_txtCustNm != null)
			{
				_txtCustNm.KeyDown += txtCustNm_KeyDown;
				_txtCustNm.TextChanged += txtCustNm_TextChanged;
			}
		}
	}

	/// <summary>
	/// Holds the code of the picked customer. It is read-only on screen, is filled only by
	/// DoCustSearch and is cleared by txtCustNm_TextChanged.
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
	/// The round combo has no handler; its selection is read only when ProPrint checks WJ126.
	/// </summary>
	private ComboBox cboChasu
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboChasu;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboChasu = value;
		}
	}

	/// <summary>
	/// Rows are added only by ProSearch. Its row count, which includes the total row, is the test
	/// used by the print and export buttons.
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
			_dgv = value;
		}
	}

	/// <summary>
	/// InitializeComponent is empty, so InitializeComponent_Impl builds and wires every control;
	/// the form events are hooked after that.
	/// </summary>
	public frmCHUL23()
	{
		InitializeComponent();
		InitializeComponent_Impl();
		base.Load += Form_Load;
		base.Shown += Form_Shown;
		base.FormClosed += Form_FormClosed;
		base.Resize += Form_Resize;
	}

	/// <summary>
	/// Order matters here. Bounds are restored before the form is shown, the combos are filled
	/// while _loadingCbo blocks the department handler, and the date is set last. The round combo
	/// holds only its blank entry until RefreshChasu first runs.
	/// </summary>
	private void Form_Load(object sender, EventArgs e)
	{
		RestoreSettings();
		LoadCombos();
		InitDefaults();
	}

	/// <summary>
	/// From here on resizes are saved, and focus starts in the year box.
	/// </summary>
	private void Form_Shown(object sender, EventArgs e)
	{
		_formShown = true;
		txtYY.Focus();
	}

	private void Form_FormClosed(object sender, FormClosedEventArgs e)
	{
		// Bounds are saved unless the window is minimized. If the MDI parent is a frmMain, it is
		// then asked to drop the tab keyed by the same text as this form's Tag; a form with no
		// such parent skips that call.
		if (base.WindowState != FormWindowState.Minimized)
			SaveSettings();
		(base.MdiParent as frmMain)?.RemoveMenuTab("FRMCHUL23");
	}

	private void Form_Resize(object sender, EventArgs e)
	{
		// Saving is skipped until the form is first shown, so resizes made during layout and
		// restore do not overwrite the stored bounds, and it is also skipped while minimized so
		// that size is never stored.
		if (_formShown && base.WindowState != FormWindowState.Minimized)
		{
			SaveSettings();
		}
	}

	/// <summary>
	/// Escape and F6 are caught here before any child control can handle them.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		// Returning true consumes the key, so no control sees Escape or F6.
		if (keyData == Keys.Escape)
		{
			Close();
			return true;
		}
		if (keyData == Keys.F6)
		{
			ProSearch();
			return true;
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}

	private void InitDefaults()
	{
		// Uses today's date from the local clock, with a four-digit year and two-digit month and
		// day, so Ymd produces for example "20240305" without padding.
		DateTime now = DateTime.Now;
		txtYY.Text = now.ToString("yyyy");
		txtMM.Text = now.ToString("MM");
		txtDD.Text = now.ToString("dd");
	}

	private void LoadCombos()
	{
		// Set so that filling the department combo does not clear the grid or query rounds before
		// a date is set.
		_loadingCbo = true;
		// Each combo begins with a blank entry, which CodeOf turns into "" and so means no filter.
		cboBuse.Items.Clear();
		cboBuse.Items.Add("");
		try
		{
			using SqlConnection conn = DbHelper.GetMainConnection();
			// Department rows are limited to gubun 'P' and the current business code, ordered by
			// code. A failed query is logged and leaves only the blank entry.
			foreach (var item in conn.Query<(string, string)>("SELECT code_010, name_010 FROM WJ010 WHERE gubun_010='P' AND saup_010=@S ORDER BY code_010 ASC", new
			{
				S = AppGlobals.SaupCd
			}).AsList())
			{
				// Items are stored as "code name" and trimmed, so a row with no name is listed as
				// just its code; CodeOf later splits the code back out at the first space.
				cboBuse.Items.Add((item.Item1 + " " + item.Item2).Trim());
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmCHUL23.LoadCombos.Buse", ex);
		}
		// Selecting index 0 while _loadingCbo is set neither runs RefreshChasu nor clears the
		// grid.
		cboBuse.SelectedIndex = 0;
		cboSort.Items.Clear();
		cboSort.Items.Add("");
		try
		{
			using SqlConnection conn = DbHelper.GetMainConnection();
			// Category rows are ordered by name, then by code, and a failure is logged the same
			// way.
			foreach (var item in conn.Query<(string, string)>("SELECT code_021, name_021 FROM WJ021 WHERE saup_021=@S ORDER BY name_021 ASC, code_021 ASC", new
			{
				S = AppGlobals.SaupCd
			}).AsList())
			{
				cboSort.Items.Add((item.Item1 + " " + item.Item2).Trim());
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmCHUL23.LoadCombos.Sort", ex);
		}
		cboSort.SelectedIndex = 0;
		// The round list starts with only the blank entry; RefreshChasu fills it once the date,
		// department or customer changes.
		cboChasu.Items.Clear();
		cboChasu.Items.Add("");
		cboChasu.SelectedIndex = 0;
		_loadingCbo = false;
	}

	/// <summary>
	/// Changing the department makes the shown totals and round list out of date, so both are
	/// reset.
	/// </summary>
	private void cboBuse_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (!_loadingCbo)
		{
			RefreshChasu();
			dgv.Rows.Clear();
		}
	}

	/// <summary>
	/// Rebuilds the round list for the current date, department and customer, newest round first,
	/// with a blank entry at the end. The previous choice is kept when it is still listed;
	/// otherwise the blank entry is selected. _loadingCbo is held for the rebuild so the item
	/// changes do not set off handlers.
	/// </summary>
	private void RefreshChasu()
	{
		_loadingCbo = true;
		// The previous text is read before Clear so that it can be selected again after the
		// rebuild.
		string prevChasu = cboChasu.Text ?? "";
		cboChasu.Items.Clear();
		try
		{
			using SqlConnection conn = DbHelper.GetMainConnection();
			StringBuilder sql = new StringBuilder();
			// The date is always a filter and is not checked with IsYmd8 here; department and
			// customer filters are appended only when their codes are non-empty.
			sql.Append("SELECT DISTINCT chasu_120 FROM WJ120 WHERE ymd_120 = @YMD");
			string buse = CodeOf(cboBuse);
			if (buse.Length > 0)
			{
				sql.Append(" AND buse_120 = @BUSE");
			}
			string custCd = SS(txtCustCd.Text);
			if (custCd.Length > 0)
			{
				sql.Append(" AND custcd_120 = @C");
			}
			sql.Append(" ORDER BY chasu_120 DESC");
			// DISTINCT with descending order lists each round once, newest first.
			foreach (int? chasu in conn.Query<int?>(sql.ToString(), new
			{
				YMD = Ymd(),
				BUSE = buse,
				C = custCd
			}).AsList())
			{
				// A null round from the database is listed as "0".
				cboChasu.Items.Add(chasu.GetValueOrDefault().ToString());
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmCHUL23.RefreshChasu", ex);
		}
		// The blank entry is added after the query even when the query fails, so the combo always
		// has something to select.
		cboChasu.Items.Add("");
		// Example: for rounds 3, 2 and 1 the list becomes "3", "2", "1" and the blank. A previous
		// "2" stays selected, while a previous "5" falls back to the blank at the end.
		int index = cboChasu.Items.IndexOf(prevChasu);
		cboChasu.SelectedIndex = ((index >= 0) ? index : (cboChasu.Items.Count - 1));
		_loadingCbo = false;
	}

	private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
	{
		// Enter and F1 both start a customer search. SuppressKeyPress keeps the key from reaching
		// the text box, and F1 is also marked handled.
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
	/// Any change of the customer name drops the selected customer code, so searches stop filtering
	/// by the old customer.
	/// </summary>
	private void txtCustNm_TextChanged(object sender, EventArgs e)
	{
		txtCustCd.Text = "";
	}

	private void btnPickCust_Click(object sender, EventArgs e)
	{
		DoCustSearch();
	}

	private void DoCustSearch()
	{
		// A blank name does not open the search; it only returns focus to the name box.
		string custNm = (txtCustNm.Text ?? "").Trim();
		if (custNm.Length == 0)
		{
			txtCustNm.Focus();
			return;
		}
		try
		{
			// On a pick, the round list is refreshed before searching so the rounds match the new
			// customer.
			CustSearchResult custSearchResult = CustSearchHelper.Search(custNm, "매출처", "", this);
			if (custSearchResult != null)
			{
				// The name must be set before the code, because setting the name fires
				// txtCustNm_TextChanged, which clears the code; the reverse order would lose the
				// picked code. A null result leaves both boxes and the grid unchanged.
				txtCustNm.Text = custSearchResult.Sangho;
				txtCustCd.Text = custSearchResult.CustCd;
				RefreshChasu();
				ProSearch();
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmCHUL23.DoCustSearch", ex);
		}
	}

	private void btnCal_Click(object sender, EventArgs e)
	{
		// The helper is given the button and the three date boxes; this handler does not refresh
		// the round list itself.
		SaleReportHelper.ShowDatePicker(btnCal, txtYY, txtMM, txtDD);
	}

	private void ymd_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode != Keys.Return)
		{
			return;
		}
		e.SuppressKeyPress = true;
		// Example: Enter in the month box (index 1) focuses and selects the day box. Enter in the
		// day box, or from a sender not in the array (index -1), takes the else branch.
		TextBox[] dateBoxes = new TextBox[3] { txtYY, txtMM, txtDD };
		// Enter moves from year to month to day; Enter on day refreshes the rounds and moves focus
		// to the department combo.
		int index = Array.IndexOf(dateBoxes, sender);
		if (index >= 0 && index < dateBoxes.Length - 1)
		{
			dateBoxes[index + 1].Focus();
			dateBoxes[index + 1].SelectAll();
		}
		else
		{
			RefreshChasu();
			cboBuse.Focus();
		}
	}

	public void ProSearch()
	{
		// An invalid date stops the search before the grid is cleared, so the rows of the last
		// search stay on screen.
		string ymd = Ymd();
		if (!IsYmd8(ymd))
		{
			MessageBox.Show("조회일자를 확인하세요.", Text);
			return;
		}
		// Filters are read from the controls when this runs. The round combo is not part of this
		// query.
		string buse = CodeOf(cboBuse);
		string custCd = SS(txtCustCd.Text);
		string sort1 = CodeOf(cboSort);
		try
		{
			base.Cursor = Cursors.WaitCursor;
			dgv.SuspendLayout();
			dgv.Rows.Clear();
			LedgerQuery q = new LedgerQuery
			{
				Saup = AppGlobals.SaupCd,
				Ymd = ymd,
				Buse = buse,
				CustCd = custCd,
				Sort1 = sort1
			};
			// Totals come from the API when the user is logged in to it, otherwise straight from
			// the local database. The API call is blocked on synchronously on the UI thread.
			IReadOnlyList<ChulQtySummaryRow> rows = ((!QuatafenApiClient.Instance.IsLoggedIn) ? new SalesService(new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance)).GetChulQtySummary(q) : QuatafenApiClient.Instance.GetChulQtySummaryAsync(q).GetAwaiter().GetResult());
			int count = 0;
			decimal boxTotal = 0m;
			decimal eaTotal = 0m;
			foreach (ChulQtySummaryRow item in rows)
			{
				count++;
				// Missing quantities count as 0 in both the row and the running totals.
				decimal boxQty = item.boxqty.GetValueOrDefault(0m);
				decimal eaQty = item.eaqty.GetValueOrDefault(0m);
				// Cells follow the seven columns made in InitializeComponent_Impl: sequence
				// number, item code, item name, boxes, pieces, unit, and an empty last column.
				dgv.Rows.Add(count.ToString(), SS(item.jpcd_120), SS(item.jpnm_020), FmtQ(boxQty), FmtQ(eaQty), SS(item.unit_020), "");
				boxTotal += boxQty;
				eaTotal += eaQty;
			}
			// The bold total row is added only when at least one item was returned. An empty
			// result leaves the grid with no rows, which the print and export buttons then refuse.
			if (count > 0)
			{
				// The total row sums the values shown above it; for example, rows of 2 and 3 boxes
				// give 5. The row counts toward dgv.Rows.Count but not toward count.
				int totalRow = dgv.Rows.Add("", "", "합계", FmtQ(boxTotal), FmtQ(eaTotal), "", "");
				DataGridViewCellStyle totalStyle = dgv.Rows[totalRow].DefaultCellStyle;
				totalStyle.BackColor = Color.FromArgb(220, 226, 240);
				totalStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
			}
			// count excludes the total row, so the status line shows the number of items.
			lblStatus.Text = $"  집계 완료 — {count:#,##0}품목  /  {ymd}";
			if (count == 0)
			{
				MessageBox.Show("조회 데이타가 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
		catch (Exception ex)
		{
			// Rows added before a failure stay in the grid, and finally still resumes layout and
			// resets the cursor.
			ErrorLogger.Log("frmCHUL23.ProSearch", ex);
			MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		finally
		{
			dgv.ResumeLayout();
			base.Cursor = Cursors.Default;
		}
	}

	private void ProPrint()
	{
		// Checks run in this order: a valid date, a non-empty grid from a previous search, then
		// the permission and issued check. The grid is not searched again, so it shows the last
		// search, while the date, department and customer are read from the controls now.
		string ymd = Ymd();
		if (!IsYmd8(ymd))
		{
			MessageBox.Show("조회일자를 확인하세요.", Text);
			return;
		}
		if (dgv.Rows.Count == 0)
		{
			MessageBox.Show("출력할 자료가 없습니다. 먼저 조회하세요.", Text);
			return;
		}
		string buse = CodeOf(cboBuse);
		string custCd = SS(txtCustCd.Text);
		// A blank or non-numeric round reads as 0, so the issued-order lookup then matches only
		// rows whose chasu_126 is 0.
		int chasu = Val0(cboChasu.Text);
		try
		{
			base.Cursor = Cursors.WaitCursor;
			// Users who pass ChkSep020(5) skip the issued-order check entirely; everyone else is
			// blocked when WJ126 already marks this date, department, customer and round as
			// printed (print_126 of 1 or more). No matching row reads as null, which counts as not
			// yet issued.
			if (!ChkSep020(5))
			{
				using SqlConnection conn = DbHelper.GetMainConnection();
				// Rows under the shared '0000' business code also count, so a print recorded under
				// either code blocks a reprint.
				int? printed = conn.ExecuteScalar<int?>("SELECT print_126 FROM WJ126  WHERE saup_126 IN (@SAUP,'0000') AND ymd_126 = @Y AND buse_126 = @B AND custcd_126 = @C AND chasu_126 = @CH", new
				{
					SAUP = AppGlobals.SaupCd,
					Y = ymd,
					B = buse,
					C = custCd,
					CH = chasu
				});
				// ExecuteScalar reads only the first column of the first row, so when rows exist
				// under both business codes only one print_126 is tested. A value of 2 or more
				// blocks the print just as 1 does.
				if (printed.GetValueOrDefault() >= 1)
				{
					MessageBox.Show("이미 출고지시한 자료입니다. 다시 출력 할 수 없습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
			}
			lblStatus.Text = "  출고장 출력 — 출고일 " + ymd;
			// ProPrint already returned on an empty grid, so this check only matters if the grid
			// is emptied in the meantime.
			if (dgv.Rows.Count > 0)
			{
				GridReportHelper.PrintGrid(this, dgv, "출고장", BuildCond());
			}
			// The round list is reloaded after printing so a round recorded by the print shows up.
			RefreshChasu();
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmCHUL23.ProPrint", ex);
			MessageBox.Show("출력 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		finally
		{
			base.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Returns true only when the permission column picked by gubun holds exactly 1 for the current
	/// employee. Two employee codes always pass, an unknown gubun always fails, and any database
	/// error fails closed.
	/// </summary>
	private static bool ChkSep020(int gubun)
	{
		// The ID is trimmed and upper-cased only for this comparison, so "1000 " passes; the query
		// below uses AppGlobals.EmpCd as stored.
		string empCd = AppGlobals.EmpCd.Trim().ToUpper();
		if (empCd == "QUATAFEN" || empCd == "1000")
		{
			return true;
		}
		string column = gubun switch
		{
			1 => "magam_020", 
			2 => "junsave_020", 
			3 => "junprt_020", 
			4 => "outsave_020", 
			5 => "outprt_020", 
			6 => "segum_020", 
			_ => "", 
		};
		if (column.Length == 0)
		{
			return false;
		}
		try
		{
			using SqlConnection conn = DbHelper.GetMainConnection();
			// The column name is spliced into the SQL text, so it must only ever come from the
			// fixed switch above and never from input.
			int? permission = conn.ExecuteScalar<int?>("SELECT " + column + " FROM SEP020 WHERE sacd_020=@C", new
			{
				C = AppGlobals.EmpCd
			});
			// A missing employee row or a null column reads as 0 and fails, and 2 also fails,
			// because only exactly 1 passes.
			return permission.GetValueOrDefault() == 1;
		}
		catch
		{
			return false;
		}
	}

	private void btnSearch_Click(object sender, EventArgs e)
	{
		ProSearch();
	}

	/// <summary>
	/// Only this button runs ProPrint with its issued check, and only after a yes/no prompt.
	/// </summary>
	private void btnConfirm_Click(object sender, EventArgs e)
	{
		if (MessageBox.Show("출고장 출력 하시겠습니까?", "확인", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
		{
			ProPrint();
		}
	}

	/// <summary>
	/// Plain printing goes straight to the grid without the date, permission or issued checks.
	/// </summary>
	private void btnPrint_Click(object sender, EventArgs e)
	{
		if (dgv.Rows.Count == 0)
		{
			MessageBox.Show("인쇄할 자료가 없습니다.", Text);
		}
		else
		{
			GridReportHelper.PrintGrid(this, dgv, "출고장", BuildCond());
		}
	}

	private void btnExcel_Click(object sender, EventArgs e)
	{
		if (dgv.Rows.Count == 0)
		{
			MessageBox.Show("내보낼 자료가 없습니다.", Text);
		}
		else
		{
			// The export title adds the padded date, for example "출고장 20240305".
			GridReportHelper.ExcelExport(this, dgv, "출고장 " + Ymd(), BuildCond());
		}
	}

	private void btnPrintSetup_Click(object sender, EventArgs e)
	{
		AppGlobals.ShowPrinterSetupDialog(this);
	}

	private void btnClose_Click(object sender, EventArgs e)
	{
		Close();
	}

	private string BuildCond()
	{
		// The date is shown as typed and unpadded, so boxes "2024", "3" and "5" give "2024-3-5"
		// while Ymd gives "20240305". Department and category appear only when a code is chosen;
		// the customer name appears whenever its box has text, even if no code was picked.
		List<string> parts = new List<string> { $"출고일 : {txtYY.Text}-{txtMM.Text}-{txtDD.Text}" };
		if (CodeOf(cboBuse).Length > 0)
		{
			parts.Add("영업부서 : " + cboBuse.Text.Trim());
		}
		if (CodeOf(cboSort).Length > 0)
		{
			parts.Add("대분류 : " + cboSort.Text.Trim());
		}
		string custNm = SS(txtCustNm.Text);
		if (custNm.Length > 0)
		{
			parts.Add("매출처 : " + custNm);
		}
		// Parts are joined with three spaces inside brackets, for example "[ 출고일 : 2024-03-05
		// 영업부서 : P01 Sales ]".
		return "[ " + string.Join("   ", parts) + " ]";
	}

	/// <summary>
	/// Joins the three date boxes, month and day padded to two digits, and left-pads the result to
	/// 8 digits. For example "2024"+"3"+"5" gives "20240305".
	/// </summary>
	private string Ymd()
	{
		// A month or day longer than two digits is not cut, so "2024" + "123" + "05" gives the
		// nine-character "202412305", which then fails IsYmd8.
		return (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
	}

	/// <summary>
	/// Takes the code in front of the first space in "code name" text. For example "P01 Sales"
	/// gives "P01", and the blank entry gives "", which means no filter.
	/// </summary>
	private static string CodeOf(ComboBox cbo)
	{
		string text = (cbo.Text ?? "").Trim();
		if (text.Length == 0)
		{
			return "";
		}
		int space = text.IndexOf(' ');
		// The space > 0 test only separates the no-space case, because the text is trimmed first
		// and cannot start with a space.
		return ((space > 0) ? text.Substring(0, space) : text).Trim();
	}

	private static string SS(string? s)
	{
		return (s ?? "").Trim();
	}

	/// <summary>
	/// Example: " 3 " gives 3, while "", "abc" or a number beyond int range gives 0.
	/// </summary>
	private static int Val0(string? s)
	{
		if (!int.TryParse(SS(s), out var result))
		{
			return 0;
		}
		return result;
	}

	private static bool IsYmd8(string s)
	{
		// Requires exactly eight digits that form a real calendar date, so "20240230" is rejected.
		return DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var _);
	}

	/// <summary>
	/// Zero is shown as an empty cell. Otherwise up to two decimals are shown with grouping, so
	/// 1234.5 displays as "1,234.5".
	/// </summary>
	private static string FmtQ(decimal v)
	{
		// The zero test is on the value, so 0.004 is not blank but rounds to "0".
		if (v == 0m)
		{
			return "";
		}
		return v.ToString("#,##0.##");
	}

	private void SaveSettings()
	{
		// CreateSubKey opens the key, or creates it if it is missing, and any registry error is
		// swallowed. Form_Resize calls this on every resize once the form is shown; moving the
		// window alone does not raise Resize, so a new position is stored at the next resize or on
		// close.
		try
		{
			using RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(REG_ROOT);
			if (registryKey == null)
			{
				return;
			}
			registryKey.SetValue("FORM_LEFT", base.Left, RegistryValueKind.DWord);
			registryKey.SetValue("FORM_TOP", base.Top, RegistryValueKind.DWord);
			registryKey.SetValue("FORM_WIDTH", base.Width, RegistryValueKind.DWord);
			registryKey.SetValue("FORM_HEIGHT", base.Height, RegistryValueKind.DWord);
		}
		catch
		{
		}
	}

	private void RestoreSettings()
	{
		try
		{
			using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(REG_ROOT);
			// OpenSubKey gives null when nothing has been saved yet, which keeps the designed
			// bounds. Otherwise each missing value falls back on its own to left 40, top 40, width
			// 1320 and height 760, and a stored width of 900 becomes 1100 from MinimumSize.
			if (registryKey != null)
			{
				// Saved sizes are raised to at least MinimumSize. A bad or missing value is
				// ignored by the empty catch, which leaves the designed bounds in place.
				SetBounds(Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 40)), Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 40)), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1320)), base.MinimumSize.Width), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 760)), base.MinimumSize.Height));
			}
		}
		catch
		{
		}
	}

	private void InitializeComponent_Impl()
	{
		// Controls are assigned through their properties, so each assignment also hooks the event
		// handlers named in those setters.
		tsMain = new ToolStrip();
		btnSearch = new ToolStripButton();
		btnConfirm = new ToolStripButton();
		btnPrint = new ToolStripButton();
		btnExcel = new ToolStripButton();
		btnPrintSetup = new ToolStripButton();
		btnClose = new ToolStripButton();
		pnlSearch = new Panel();
		txtYY = new TextBox();
		txtMM = new TextBox();
		txtDD = new TextBox();
		btnCal = new Button();
		cboBuse = new ComboBox();
		cboSort = new ComboBox();
		txtCustNm = new TextBox();
		txtCustCd = new TextBox();
		btnPickCust = new Button();
		cboChasu = new ComboBox();
		dgv = new DataGridView();
		stBar = new StatusStrip();
		lblStatus = new ToolStripStatusLabel();
		SuspendLayout();
		Text = "출고장";
		// The Tag matches the key that Form_FormClosed passes to RemoveMenuTab.
		base.Tag = "FRMCHUL23";
		BackColor = Color.FromArgb(240, 242, 248);
		// With auto scaling off, the pixel positions below are used exactly as written.
		base.AutoScaleMode = AutoScaleMode.None;
		MinimumSize = new Size(1100, 600);
		base.KeyPreview = true;
		base.Size = new Size(1320, 760);
		tsMain.BackColor = Color.FromArgb(51, 68, 100);
		tsMain.GripStyle = ToolStripGripStyle.Hidden;
		tsMain.Renderer = new DarkRenderer();
		SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
		SetTsBtn(btnConfirm, "출력", Color.FromArgb(20, 40, 120));
		SetTsBtn(btnPrint, "인쇄", Color.FromArgb(80, 90, 120));
		SetTsBtn(btnExcel, "엑셀", Color.FromArgb(0, 130, 80));
		SetTsBtn(btnPrintSetup, "설정", Color.FromArgb(90, 100, 110));
		SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
		tsMain.Items.AddRange(new ToolStripItem[8] { btnSearch, btnConfirm, new ToolStripSeparator(), btnPrint, btnExcel, btnPrintSetup, new ToolStripSeparator(), btnClose });
		pnlSearch.Dock = DockStyle.Top;
		pnlSearch.Height = 48;
		pnlSearch.BackColor = Color.FromArgb(228, 232, 242);
		// Each header label sits at y 1 above its controls at y 23 and spans them. The date header
		// is 156 wide, covering boxes of 50, 36 and 36 plus the 34-wide button, so the next header
		// starts at 2 + 156 = 158.
		AddHdr(pnlSearch, "출고일", 2, 1, 156);
		StyleNum(txtYY, 2, 23, 50);
		StyleNum(txtMM, 52, 23, 36);
		StyleNum(txtDD, 88, 23, 36);
		txtYY.TextAlign = HorizontalAlignment.Center;
		txtMM.TextAlign = HorizontalAlignment.Center;
		txtDD.TextAlign = HorizontalAlignment.Center;
		StylePick(btnCal, 124, 23);
		AddHdr(pnlSearch, "영업부서", 158, 1, 150);
		StyleCbo(cboBuse, 158, 23, 150);
		AddHdr(pnlSearch, "대분류", 308, 1, 150);
		StyleCbo(cboSort, 308, 23, 150);
		// The width of 274 covers the 160-wide name box, the 80-wide code box and the 34-wide
		// button.
		AddHdr(pnlSearch, "매출처", 458, 1, 274);
		StyleTxt(txtCustNm, 458, 23, 160);
		txtCustNm.ImeMode = ImeMode.Hangul;
		StyleTxt(txtCustCd, 618, 23, 80);
		// The code box is read-only, so its value comes only from DoCustSearch.
		txtCustCd.ReadOnly = true;
		txtCustCd.BackColor = Color.FromArgb(235, 235, 235);
		StylePick(btnPickCust, 698, 23);
		// StylePick sets the calendar glyph and its font, so this button's text and font have to
		// be overwritten after that call.
		btnPickCust.Text = "찾기";
		btnPickCust.Font = new Font("굴림", 9f, FontStyle.Bold);
		AddHdr(pnlSearch, "차수", 732, 1, 80);
		StyleCbo(cboChasu, 732, 23, 80);
		// The header labels were already added by AddHdr, so these controls come after them in the
		// panel's collection.
		pnlSearch.Controls.AddRange(new Control[10] { txtYY, txtMM, txtDD, btnCal, cboBuse, cboSort, txtCustNm, txtCustCd, btnPickCust, cboChasu });
		ConfigGrid(dgv);
		dgv.Dock = DockStyle.Fill;
		// Seven columns, 870 pixels wide in all; ProSearch adds cells in this same order.
		dgv.Columns.Add(NewCol("순번", 50, ContentAlignment.MiddleCenter));
		dgv.Columns.Add(NewCol("품번", 130, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("품명", 320, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("박스수", 100, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("낱개수", 100, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("단위", 90, ContentAlignment.MiddleCenter));
		dgv.Columns.Add(NewCol("검수", 80, ContentAlignment.MiddleCenter));
		// This must run after the columns exist, because it finds them by header text.
		ApplyQtyGroupHeader(dgv);
		dgv.DefaultCellStyle.ForeColor = Color.Black;
		foreach (DataGridViewColumn column in dgv.Columns)
		{
			// Sorting is turned off, which keeps the total row last, and every cell is read-only.
			column.SortMode = DataGridViewColumnSortMode.NotSortable;
			column.ReadOnly = true;
		}
		stBar.BackColor = Color.FromArgb(51, 68, 100);
		stBar.SizingGrip = false;
		lblStatus.ForeColor = Color.White;
		lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
		lblStatus.AutoSize = true;
		lblStatus.Spring = true;
		lblStatus.TextAlign = ContentAlignment.MiddleLeft;
		stBar.Items.Add(lblStatus);
		// Docking is laid out from the last-added control back to the first. The status strip and
		// tool strip take the edges, the search panel goes under the tool strip, and the grid,
		// added first, fills what is left.
		base.Controls.Add(dgv);
		base.Controls.Add(pnlSearch);
		base.Controls.Add(tsMain);
		base.Controls.Add(stBar);
		DateInputFormatter.Attach(txtYY, txtMM, txtDD);
		ResumeLayout(performLayout: false);
		PerformLayout();
	}

	/// <summary>
	/// Sizes the label to its measured text plus 14 pixels, at a fixed height of 20, unlike AddHdr,
	/// which takes a width.
	/// </summary>
	private void AddLbl(Control parent, string text, int x, int y)
	{
		Label label = new Label
		{
			Text = text,
			Font = _lblFont,
			AutoSize = false,
			ForeColor = Color.FromArgb(40, 60, 100),
			TextAlign = ContentAlignment.MiddleCenter,
			BackColor = Color.FromArgb(214, 219, 227),
			BorderStyle = BorderStyle.FixedSingle
		};
		label.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
		parent.Controls.Add(label);
	}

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
	/// Sets left alignment; InitializeComponent_Impl centers the date boxes afterwards.
	/// </summary>
	private static void StyleNum(TextBox tb, int x, int y, int w)
	{
		tb.SetBounds(x, y, w, 24);
		tb.Font = _ctlFont;
		tb.BorderStyle = BorderStyle.FixedSingle;
		tb.BackColor = Color.White;
		tb.TextAlign = HorizontalAlignment.Left;
	}

	private static void StyleTxt(TextBox tb, int x, int y, int w)
	{
		tb.SetBounds(x, y, w, 24);
		tb.Font = _ctlFont;
		tb.BorderStyle = BorderStyle.FixedSingle;
		tb.BackColor = Color.White;
	}

	private static void StyleCbo(ComboBox cbo, int x, int y, int w)
	{
		cbo.SetBounds(x, y, w, 24);
		cbo.Font = _ctlFont;
		// DropDownList stops typed text, so Text is always one of the listed items, which is what
		// CodeOf expects.
		cbo.DropDownStyle = ComboBoxStyle.DropDownList;
	}

	private static void StylePick(Button btn, int x, int y)
	{
		btn.Text = "📅";
		btn.SetBounds(x, y, 34, 26);
		btn.FlatStyle = FlatStyle.Flat;
		btn.BackColor = Color.FromArgb(60, 80, 120);
		btn.ForeColor = Color.White;
		btn.Font = new Font("Segoe UI Symbol", 10f, FontStyle.Regular);
		btn.Cursor = Cursors.Hand;
		btn.TabStop = false;
	}

	/// <summary>
	/// Users cannot add or delete rows, and one whole row is selected at a time.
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
		g.Font = new Font("굴림", 10f, FontStyle.Bold);
		g.GridColor = Color.FromArgb(210, 215, 230);
		g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
		g.EnableHeadersVisualStyles = false;
		g.ColumnHeadersHeight = 28;
		g.RowTemplate.Height = 24;
		DataGridViewCellStyle columnHeadersDefaultCellStyle = g.ColumnHeadersDefaultCellStyle;
		columnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
		columnHeadersDefaultCellStyle.ForeColor = Color.White;
		columnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
		columnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
		g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
	}

	/// <summary>
	/// Looks up the quantity and price columns by header text and groups them under a shared header
	/// only when they sit next to each other in display order. Headers this grid lacks stay at -1
	/// and are skipped.
	/// </summary>
	private static void ApplyQtyGroupHeader(DataGridView g)
	{
		// True only when both columns exist and column l is shown immediately to the right of
		// column a.
		bool Adj(int a, int l)
		{
			if (a >= 0 && l >= 0)
			{
				return g.Columns[l].DisplayIndex == g.Columns[a].DisplayIndex + 1;
			}
			return false;
		}
		try
		{
			int boxCol = -1;
			int eaCol = -1;
			int totCol = -1;
			int boxPriceCol = -1;
			int eaPriceCol = -1;
			foreach (DataGridViewColumn column in g.Columns)
			{
				switch ((column.HeaderText ?? "").Trim())
				{
				case "박스수":
					boxCol = column.Index;
					break;
				case "낱개수":
					eaCol = column.Index;
					break;
				case "총수량":
					totCol = column.Index;
					break;
				case "박스가":
					boxPriceCol = column.Index;
					break;
				case "낱개가":
					eaPriceCol = column.Index;
					break;
				}
			}
			List<(string, int[])> groups = new List<(string, int[])>();
			Dictionary<int, string> subHeaders = new Dictionary<int, string>();
			// In this grid 박스수 and 낱개수 are columns 3 and 4, with display indexes 3 and 4, so one
			// two-column 수량 group is made; the other headers are not present here.
			if (Adj(boxCol, eaCol))
			{
				subHeaders[boxCol] = "박스";
				subHeaders[eaCol] = "낱개";
				if (Adj(eaCol, totCol))
				{
					groups.Add(("수량", new int[3] { boxCol, eaCol, totCol }));
					subHeaders[totCol] = "총수량";
				}
				else
				{
					groups.Add(("수량", new int[2] { boxCol, eaCol }));
				}
			}
			if (Adj(boxPriceCol, eaPriceCol))
			{
				groups.Add(("단가", new int[2] { boxPriceCol, eaPriceCol }));
				subHeaders[boxPriceCol] = "박스";
				subHeaders[eaPriceCol] = "낱개";
			}
			// Nothing is attached when no group was found, and any error is logged rather than
			// rethrown.
			if (groups.Count > 0)
			{
				GridGroupHeader.Attach(g, groups, subHeaders);
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmCHUL23.ApplyQtyGroupHeader", ex);
		}
	}

	private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
	{
		// Only center and right alignments are mapped; any other value becomes MiddleLeft.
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

	private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
	{
		btn.Text = txt;
		// AutoSize is off, so every button keeps the fixed 108 by 36 size.
		btn.AutoSize = false;
		btn.Size = new Size(108, 36);
		btn.Font = new Font("굴림", 10f, FontStyle.Bold);
		btn.ForeColor = Color.White;
		btn.BackColor = bg;
		btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
	}

	[DebuggerNonUserCode]
	protected override void Dispose(bool disposing)
	{
		// base.Dispose runs in finally even if disposing components throws.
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
	/// Paints the tool strip with the professional renderer, using the DarkColors table.
	/// </summary>
	private class DarkRenderer : ToolStripProfessionalRenderer
	{
		public DarkRenderer()
			: base(new DarkColors())
		{
		}
	}

	/// <summary>
	/// The gradient stops and the border all use the strip's back color, so the tool strip draws as
	/// one flat color.
	/// </summary>
	private class DarkColors : ProfessionalColorTable
	{
		public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);

		public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);

		public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);

		public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
	}
}
