/*
 * Builds a per-customer balance report from WJ320 rows joined to WJ030 for one month up to a
 * chosen day, and shows it in a main grid with a one-row total grid beside the filters. On Load it
 * restores the saved window bounds from the current-user registry, fills the two code combos from
 * WJ010 and puts today's date in the date boxes. Search runs from the toolbar or F6 and builds a
 * parameterized SQL query whose optional filters come from the combos. Print and Excel pass both
 * grids, plus period and option strings built from the current inputs, to GridReportHelper. Window
 * bounds are written back on resize once the form has been shown, and on close unless it is
 * minimized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen;

namespace SylaFen;

[DesignerGenerated]
public class frmBUY040 : Form
{
	/// <summary>
	/// Dapper fills each result row into this shape by matching the query's column aliases; hunmisu
	/// is nullable so that a NULL sum can be read without failing.
	/// </summary>
	private class MisuRow
	{
		public string custcd { get; set; }

		public string sangho { get; set; }

		public string busecd { get; set; }

		public string telno1 { get; set; }

		public decimal? hunmisu { get; set; }
	}

	/// <summary>
	/// Key under HKEY_CURRENT_USER that SaveSettings writes the window bounds to and
	/// RestoreSettings reads them from.
	/// </summary>
	private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmBUY040";

	/// <summary>
	/// Becomes true only when Shown fires, so resizes during construction and Load, including the
	/// one RestoreSettings causes, do not write bounds back.
	/// </summary>
	private bool _formShown;

	/// <summary>
	/// Maps each cboBuseCd display string (code and name, trimmed) back to its code; the "" entry
	/// stands for no filter.
	/// </summary>
	private Dictionary<string, string> _buseMap;

	/// <summary>
	/// Same mapping as _buseMap, for cboCarCd.
	/// </summary>
	private Dictionary<string, string> _carMap;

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

	private ComboBox _cboBuseCd;

	private ComboBox _cboCarCd;

	private ComboBox _cboSearch;

	private DataGridView _dgv;

	private DataGridView _dgvHap;

	private StatusStrip stBar;

	private ToolStripStatusLabel lblStatus;

	/// <summary>
	/// The maps must exist before Load fills them; handlers for the toolbar buttons and date boxes
	/// are attached by the property setters when InitializeComponent_Impl assigns the controls.
	/// </summary>
	public frmBUY040()
	{
		_buseMap = new Dictionary<string, string>();
		_carMap = new Dictionary<string, string>();
		InitializeComponent();
		InitializeComponent_Impl();
		this.Load += Form_Load;
		this.Shown += Form_Shown;
		this.FormClosed += new FormClosedEventHandler(Form_FormClosed);
		this.Resize += new EventHandler(Form_Resize);
	}

	/// <summary>
	/// Bounds are restored first, then the combos are filled and their defaults selected, then the
	/// date boxes get today's date.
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

	private void Form_FormClosed(object sender, FormClosedEventArgs e)
	{
		// Bounds of a minimized window are not saved; the FRMBUY040 tab is then removed from the
		// parent only when the MDI parent is a frmMain.
		if (WindowState != FormWindowState.Minimized)
			SaveSettings();
		((this.MdiParent as frmMain) ?? null)?.RemoveMenuTab("FRMBUY040");
	}

	private void Form_Resize(object sender, EventArgs e)
	{
		if (_formShown && this.WindowState != FormWindowState.Minimized)
		{
			SaveSettings();
		}
	}

	/// <summary>
	/// Because the form sees keys here, these shortcuts work whatever control has focus; returning
	/// true stops the key from being processed further.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		if (keyData == Keys.F6)
		{
			ProSearch();
			return true;
		}
		if (keyData == Keys.F9)
		{
			// F9 and F10 call the same helpers as the Print and Excel buttons, with the same title
			// and strings.
			GridReportHelper.PrintBuy040Report(this, dgv, dgvHap, "미지급현황(세무용)", BuildPeriodStr(), BuildOptStr());
			return true;
		}
		if (keyData == Keys.F10)
		{
			GridReportHelper.ExcelExportBuy040(this, dgv, dgvHap, "미지급현황(세무용)", BuildPeriodStr(), BuildOptStr());
			return true;
		}
		if (keyData == Keys.Escape)
		{
			this.Close();
			return true;
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}

	/// <summary>
	/// Year is written with four digits and month and day with two, the same form ProSearch
	/// concatenates.
	/// </summary>
	private void InitDate()
	{
		DateTime now = DateTime.Now;
		txtYY.Text = now.ToString("yyyy");
		txtMM.Text = now.ToString("MM");
		txtDD.Text = now.ToString("dd");
	}

	/// <summary>
	/// Rebuilds both code combos from the current AppGlobals.SaupCd's WJ010 rows, gubun 'P' for
	/// cboBuseCd and 'C' for cboCarCd, each list starting with a blank "no filter" item. If the
	/// query fails the error is logged, the combos keep only the blank item, and cboSearch is still
	/// filled afterwards.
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
			SqlConnection conn = DbHelper.GetMainConnection();
			try
			{
				foreach (var item in conn.Query<(string code_010, string name_010)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'P' ORDER BY code_010", new
				{
					S = AppGlobals.SaupCd
				}).AsList())
				{
					// Trimming means a blank name leaves just the code; a repeated display string
					// is still added to the list, but the map keeps the code of the first one.
					string buseDisplay = (item.code_010 + " " + item.name_010).Trim();
					cboBuseCd.Items.Add(buseDisplay);
					if (!_buseMap.ContainsKey(buseDisplay))
					{
						_buseMap.Add(buseDisplay, item.code_010);
					}
				}
				foreach (var carItem in conn.Query<(string code_010, string name_010)>("SELECT code_010, name_010 FROM WJ010 WHERE saup_010 = @S AND gubun_010 = 'C' ORDER BY code_010", new
				{
					S = AppGlobals.SaupCd
				}).AsList())
				{
					string carDisplay = (carItem.code_010 + " " + carItem.name_010).Trim();
					cboCarCd.Items.Add(carDisplay);
					if (!_carMap.ContainsKey(carDisplay))
					{
						_carMap.Add(carDisplay, carItem.code_010);
					}
				}
			}
			finally
			{
				((IDisposable)conn)?.Dispose();
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmBUY040.LoadCombos", ex);
		}
		cboSearch.Items.Clear();
		// Index 1 is the default; ProSearch adds its HAVING clause only for index 1, so index 0
		// also lists customers whose total is zero.
		cboSearch.Items.AddRange(new string[2] { "", "미지급" });
		cboBuseCd.SelectedIndex = 0;
		cboCarCd.SelectedIndex = 0;
		cboSearch.SelectedIndex = 1;
	}

	/// <summary>
	/// Empty text gives "" (no filter) and a known display string gives its mapped code; otherwise
	/// the text before the first space is used, or the whole text when it has no space, e.g. an
	/// unmapped "A01 X" yields "A01".
	/// </summary>
	private string GetBuseCd()
	{
		string selected = ((cboBuseCd.Text ?? "").Trim() ?? "");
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
		return (selected.Substring(0, space) ?? "");
	}

	/// <summary>
	/// Same resolution as GetBuseCd, against cboCarCd and _carMap.
	/// </summary>
	private string GetCarCd()
	{
		string selected = ((cboCarCd.Text ?? "").Trim() ?? "");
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
		return (selected.Substring(0, space) ?? "");
	}

	/// <summary>
	/// Turns the date boxes into an eight-character range, builds the query with only the filters
	/// in use, and refills both grids from the result.
	/// </summary>
	private void ProSearch()
	{
		// Month and day are padded to two digits ("3" becomes "03"); the left pad to eight
		// characters changes the result only when the year has fewer than four digits.
		string ymd = (txtYY.Text.Trim() + txtMM.Text.Trim().PadLeft(2, '0') + txtDD.Text.Trim().PadLeft(2, '0')).PadLeft(8, '0');
		// Strings.Mid is 1-based, so characters 1 to 6 are year and month, and "00" in place of
		// the day makes the lower bound fall before day 01 of that month.
		string startYmd = (Strings.Mid(ymd, 1, 6) + "00").PadLeft(8, '0');
		string buseCd = GetBuseCd();
		string carCd = GetCarCd();
		StringBuilder stringBuilder = new StringBuilder();
		// The inner query gives one balance per WJ320 row (two amounts added, five subtracted) for
		// customers whose type is one of the two listed; the outer query sums those balances per
		// customer.
		stringBuilder.Append("SELECT custcd, sangho, busecd, telno1, SUM(hunmisu) AS hunmisu FROM ( ");
		stringBuilder.Append("  SELECT c.custcd_030 AS custcd, c.sangho_030 AS sangho, c.buse_030 AS busecd, c.telno1_030 AS telno1, ");
		stringBuilder.Append("         (t.ibhap_320 + t.ibbphap_320 - t.ibcash_320 - t.ibcard_320 - t.ibbank_320 - t.ibbill_320 - t.ibhalin_320) AS hunmisu ");
		stringBuilder.Append("    FROM WJ320 t INNER JOIN WJ030 c ON c.saup_030 = t.saup_320 AND c.custcd_030 = t.custcd_320 ");
		stringBuilder.Append("   WHERE t.saup_320 = @S AND t.ymd_320 BETWEEN @GI AND @AC ");
		stringBuilder.Append("     AND c.custgb_030 IN ('매입처','매출입') ");
		// Filter clauses are appended only for codes that resolved to non-empty text; the
		// parameter object always supplies B and CR either way.
		if (buseCd.Length > 0)
		{
			stringBuilder.Append("    AND c.buse_030 = @B ");
		}
		if (carCd.Length > 0)
		{
			stringBuilder.Append("    AND c.car_030  = @CR ");
		}
		stringBuilder.Append(") aa GROUP BY custcd, sangho, busecd, telno1 ");
		// The test applies to the summed total, so a customer whose row balances cancel out to
		// zero is dropped even when single rows are not zero.
		if (cboSearch.SelectedIndex == 1)
		{
			stringBuilder.Append(" HAVING SUM(hunmisu) <> 0 ");
		}
		stringBuilder.Append(" ORDER BY busecd, custcd ASC");
		try
		{
			this.Cursor = Cursors.WaitCursor;
			dgv.SuspendLayout();
			// Both grids are cleared before querying, so an empty or failed search leaves no stale
			// rows; the outer finally resumes layout and resets the cursor on every path, the
			// early return included.
			dgv.Rows.Clear();
			dgvHap.SuspendLayout();
			dgvHap.Rows.Clear();
			SqlConnection mainConnection = DbHelper.GetMainConnection();
			try
			{
				List<MisuRow> rows = mainConnection.Query<MisuRow>(stringBuilder.ToString(), new
				{
					S = AppGlobals.SaupCd,
					GI = startYmd,
					AC = ymd,
					B = buseCd,
					CR = carCd
				}).AsList();
				// With no rows the method returns before any total row is added, leaving the total
				// grid empty.
				if (rows.Count == 0)
				{
					lblStatus.Text = "  조회 결과 없음";
					MessageBox.Show("조회 데이터가 없습니다.", this.Text);
					return;
				}
				decimal total = default(decimal);
				foreach (MisuRow item in rows)
				{
					// A NULL sum counts as zero both in its cell and in the total.
					decimal hunmisu = item.hunmisu.GetValueOrDefault(0m);
					dgv.Rows.Add((item.custcd ?? "").Trim(), (item.sangho ?? "").Trim(), (item.telno1 ?? "").Trim(), FmtN(hunmisu));
					total += hunmisu;
				}
				// Rows[0] below is this same row, because the grid was cleared above and gets one
				// row per search.
				dgvHap.Rows.Add(FmtN(total));
				dgvHap.Rows[dgvHap.Rows.Count - 1].HeaderCell.Value = "합계";
				DataGridViewCellStyle defaultCellStyle = dgvHap.Rows[0].DefaultCellStyle;
				defaultCellStyle.BackColor = Color.FromArgb(255, 245, 220);
				defaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
				defaultCellStyle.ForeColor = Color.Black;
				lblStatus.Text = $"  조회 완료 — 매입처 {dgv.Rows.Count:#,##0}곳";
			}
			finally
			{
				((IDisposable)mainConnection)?.Dispose();
			}
		}
		catch (Exception ex)
		{
			// Any failure, opening the connection included, is logged and shown; rows added before
			// the exception stay in the grid.
			ErrorLogger.Log("frmBUY040.ProSearch", ex);
			MessageBox.Show("조회 오류: " + ex.Message, this.Text);
		}
		finally
		{
			dgv.ResumeLayout();
			dgvHap.ResumeLayout();
			this.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Zero becomes a blank cell; other values get group separators and at most two decimals in the
	/// current culture, e.g. 1234567.5 gives "1,234,567.5" and -1200 gives "-1,200".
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
	/// Header text for print and Excel: the year as typed, then month and day padded to two digits,
	/// joined with hyphens and not validated.
	/// </summary>
	private string BuildPeriodStr()
	{
		string yy = txtYY.Text.Trim();
		string mm = txtMM.Text.Trim().PadLeft(2, '0');
		string dd = txtDD.Text.Trim().PadLeft(2, '0');
		return $"{yy}-{mm}-{dd}";
	}

	/// <summary>
	/// Uses the combos' display text rather than the resolved codes, lists only the non-empty ones
	/// as label:value pairs separated by three spaces, and returns "" when all are blank.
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
			list.Add("배송:" + car);
		}
		if (searchOpt.Length > 0)
		{
			list.Add("미지급조건:" + searchOpt);
		}
		return string.Join("   ", list);
	}

	private void btnSearch_Click(object s, EventArgs e)
	{
		ProSearch();
	}

	private void btnPrint_Click(object s, EventArgs e)
	{
		GridReportHelper.PrintBuy040Report(this, dgv, dgvHap, "미지급현황(세무용)", BuildPeriodStr(), BuildOptStr());
	}

	private void btnExcel_Click(object s, EventArgs e)
	{
		GridReportHelper.ExcelExportBuy040(this, dgv, dgvHap, "미지급현황(세무용)", BuildPeriodStr(), BuildOptStr());
	}

	private void btnPrintSetup_Click(object s, EventArgs e)
	{
		AppGlobals.ShowPrinterSetupDialog(this);
	}

	private void btnClose_Click(object s, EventArgs e)
	{
		this.Close();
	}

	/// <summary>
	/// Enter in the year or month box moves focus to the next box and selects its text; Enter in
	/// the day box is only suppressed.
	/// </summary>
	private void ymd_KeyDown(object s, KeyEventArgs e)
	{
		if (e.KeyCode != Keys.Return)
		{
			return;
		}
		e.SuppressKeyPress = true;
		TextBox[] order = new TextBox[3] { txtYY, txtMM, txtDD };
		int i = 0;
		int last = order.Length - 1;
		// The loop looks for the sender's index; a sender that is none of the three boxes reaches
		// the break without moving focus.
		while (true)
		{
			if (i <= last)
			{
				if (s != (object)order[i])
				{
					i++;
					continue;
				}
				if (i + 1 < order.Length)
				{
					order[i + 1].Focus();
					order[i + 1].SelectAll();
				}
			}
			break;
		}
	}

	private void txt_Enter(object s, EventArgs e)
	{
		if (s is TextBox tb)
		{
			// SelectAll is posted with BeginInvoke so it runs after focus handling finishes, since
			// a mouse click that gives focus would otherwise reset the selection.
			this.BeginInvoke((Action)delegate
			{
				tb.SelectAll();
			});
		}
	}

	/// <summary>
	/// Writes position and size as DWORD values, creating the key when it is missing; any registry
	/// error is swallowed so resizing and closing go on.
	/// </summary>
	private void SaveSettings()
	{
		try
		{
			RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(REG_ROOT);
			if (registryKey == null)
			{
				return;
			}
			try
			{
				registryKey.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
				registryKey.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
				registryKey.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
				registryKey.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord);
			}
			finally
			{
				((IDisposable)registryKey)?.Dispose();
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Missing values default to 60,60 and 1100x800, and size never drops below MinimumSize, e.g. a
	/// stored width of 900 becomes 1000; with no key nothing changes, and read or conversion errors
	/// are swallowed.
	/// </summary>
	private void RestoreSettings()
	{
		try
		{
			RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(REG_ROOT);
			if (registryKey == null)
			{
				return;
			}
			try
			{
				this.SetBounds(Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 60)), Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 60)), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1100)), this.MinimumSize.Width), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 800)), this.MinimumSize.Height));
			}
			finally
			{
				((IDisposable)registryKey)?.Dispose();
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Controls are created through the properties, whose setters attach the click, KeyDown and
	/// Enter handlers, then styled and placed.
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
		btnDatePick = new Button();
		cboBuseCd = new ComboBox();
		cboCarCd = new ComboBox();
		cboSearch = new ComboBox();
		dgv = new DataGridView();
		dgvHap = new DataGridView();
		stBar = new StatusStrip();
		lblStatus = new ToolStripStatusLabel();
		this.SuspendLayout();
		this.Text = "미지급현황(세무용)";
		this.Tag = "FRMBUY040";
		this.BackColor = Color.FromArgb(240, 242, 248);
		this.AutoScaleMode = AutoScaleMode.None;
		this.MinimumSize = new Size(1000, 700);
		// KeyPreview lets the form receive key events before the focused control.
		this.KeyPreview = true;
		((Control)this).Size = new Size(1100, 800);
		tsMain.BackColor = Color.FromArgb(51, 68, 100);
		tsMain.GripStyle = ToolStripGripStyle.Hidden;
		tsMain.Renderer = new DarkRenderer();
		SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
		SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
		SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
		SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
		SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
		tsMain.Items.AddRange(new ToolStripItem[7]
		{
			btnSearch,
			(ToolStripItem)new ToolStripSeparator(),
			btnPrint,
			btnPrintSetup,
			btnExcel,
			(ToolStripItem)new ToolStripSeparator(),
			btnClose
		});
		pnlSearch.Dock = DockStyle.Top;
		pnlSearch.Height = 48;
		pnlSearch.BackColor = SaleReportHelper.PanelBg;
		SaleReportHelper.PlaceDateInline(pnlSearch, "조회일자", 0, 1, 23, txtYY, txtMM, txtDD, btnDatePick);
		cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 152, 1, 23, cboBuseCd, 134);
		cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 286, 1, 23, cboCarCd, 134);
		cboSearch.DropDownStyle = ComboBoxStyle.DropDownList;
		SaleReportHelper.PlaceComboInline(pnlSearch, "미지급조건", 420, 1, 23, cboSearch, 134);
		ConfigGrid(dgvHap);
		dgvHap.Dock = DockStyle.None;
		dgvHap.ScrollBars = ScrollBars.None;
		dgvHap.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
		dgvHap.ColumnHeadersHeight = 22;
		dgvHap.RowTemplate.Height = 22;
		dgvHap.RowHeadersWidth = 60;
		dgvHap.AllowUserToResizeRows = false;
		// The total grid lives inside the search panel; the Resize handler below keeps it 2 pixels
		// from the panel's right edge and never lets its left go below 0.
		dgvHap.SetBounds(558, 1, 282, 46);
		dgvHap.Columns.Add(NewCol("미지급금", 218, ContentAlignment.MiddleRight));
		foreach (DataGridViewColumn col in dgvHap.Columns)
		{
			col.SortMode = DataGridViewColumnSortMode.NotSortable;
			col.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			col.Resizable = DataGridViewTriState.False;
		}
		dgvHap.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		pnlSearch.Resize += delegate
		{
			dgvHap.Left = Math.Max(0, pnlSearch.ClientSize.Width - dgvHap.Width - 2);
		};
		pnlSearch.Controls.Add(dgvHap);
		dgvHap.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
		ConfigGrid(dgv);
		dgv.Dock = DockStyle.Fill;
		dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("상호", 300, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("전화번호", 140, ContentAlignment.MiddleCenter));
		dgv.Columns.Add(NewCol("미지급금", 170, ContentAlignment.MiddleRight));
		dgv.DefaultCellStyle.ForeColor = Color.Black;
		// Programmatic mode stops header clicks from re-sorting rows automatically.
		foreach (object col in dgv.Columns)
		{
			((DataGridViewColumn)col).SortMode = DataGridViewColumnSortMode.Programmatic;
		}
		stBar.BackColor = Color.FromArgb(51, 68, 100);
		stBar.SizingGrip = false;
		lblStatus.ForeColor = Color.White;
		lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
		lblStatus.AutoSize = true;
		lblStatus.Spring = true;
		lblStatus.TextAlign = ContentAlignment.MiddleLeft;
		stBar.Items.Add(lblStatus);
		// Docked controls are laid out in reverse order of adding, so the status strip and toolbar
		// take their edges first, the search panel sits under the toolbar, and dgv fills what is
		// left.
		this.Controls.Add(dgv);
		this.Controls.Add(pnlSearch);
		this.Controls.Add(tsMain);
		this.Controls.Add(stBar);
		DateInputFormatter.Attach(txtYY, txtMM, txtDD);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	/// <summary>
	/// Shared look for both grids: read-only, single full-row selection, no user-added or deleted
	/// rows, hidden row headers and dark header cells.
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
	/// Only MiddleCenter and MiddleRight are translated; any other alignment falls back to
	/// MiddleLeft.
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

	/// <summary>
	/// AutoSize is turned off so the fixed 110x36 size takes effect.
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
	/// The finally block makes sure the base Dispose runs even if disposing the container throws.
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

	private ToolStrip tsMain
	{
		get
		{
			return _tsMain;
		}
		set
		{
			_tsMain = value;
		}
	}

	/// <summary>
	/// The setter moves the Click handler from the old button to the new one, so reassigning the
	/// control never leaves the handler on both or neither; btnPrint, btnExcel, btnPrintSetup and
	/// btnClose follow the same pattern.
	/// </summary>
	private ToolStripButton btnSearch
	{
		get
		{
			return _btnSearch;
		}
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
		get
		{
			return _btnPrint;
		}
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
		get
		{
			return _btnExcel;
		}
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
		get
		{
			return _btnPrintSetup;
		}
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
		get
		{
			return _btnClose;
		}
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
	/// Each date box setter attaches both ymd_KeyDown and txt_Enter, detaching them from any box it
	/// replaces.
	/// </summary>
	private TextBox txtYY
	{
		get
		{
			return _txtYY;
		}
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
		get
		{
			return _txtMM;
		}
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
		get
		{
			return _txtDD;
		}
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

	private Button btnDatePick
	{
		get
		{
			return _btnDatePick;
		}
		set
		{
			_btnDatePick = value;
		}
	}

	private ComboBox cboBuseCd
	{
		get
		{
			return _cboBuseCd;
		}
		set
		{
			_cboBuseCd = value;
		}
	}

	private ComboBox cboCarCd
	{
		get
		{
			return _cboCarCd;
		}
		set
		{
			_cboCarCd = value;
		}
	}

	private ComboBox cboSearch
	{
		get
		{
			return _cboSearch;
		}
		set
		{
			_cboSearch = value;
		}
	}

	private DataGridView dgv
	{
		get
		{
			return _dgv;
		}
		set
		{
			_dgv = value;
		}
	}

	private DataGridView dgvHap
	{
		get
		{
			return _dgvHap;
		}
		set
		{
			_dgvHap = value;
		}
	}
}
