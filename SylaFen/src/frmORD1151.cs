/*
 * Lists order lines from ORD115 for one order date, and optionally for one round (chasu), in a
 * read-only grid with a subtotal row per round and a grand-total row at the end. The date is typed
 * into separate year, month and day boxes. Pressing Enter in the day box refills the round combo
 * from ORD1151 for that date, and picking a round or pressing F6 runs the query. ProSearch builds
 * the SQL, maps the rows with Dapper and inserts subtotals wherever the round changes. Print and
 * Excel export pass the filled grid and the BuildCond text to GridReportHelper, and the window
 * bounds persist in the current-user registry.
 */
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;


namespace SylaFen
{
	[DesignerGenerated]
	public class frmORD1151 : Form
	{
		/// <summary>
		/// Dapper fills these properties by matching column names, so the aliases danwi_115,
		/// eaga_115 and eaqty_115 in ProSearch's CASE expressions must keep these exact names.
		/// Every number is nullable, so a NULL column maps to null instead of failing.
		/// </summary>
		private class OrdLine
		{
			public int? chasu_115 { get; set; }
			public string junno_115 { get; set; }
			public string jpcd_115 { get; set; }
			public string jpnm_020 { get; set; }
			public string unit_020 { get; set; }
			public string danwi_115 { get; set; }
			public decimal? eaga_115 { get; set; }
			public decimal? eaqty_115 { get; set; }
			public decimal? hap_115 { get; set; }
		}

		private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmORD1151";

		private static readonly System.Drawing.Font _lblFont = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);

		private static readonly System.Drawing.Font _tbFont = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);

		/// <summary>
		/// Set only in Form_Shown. Form_Resize checks it so that the SetBounds call in
		/// RestoreSettings and the resizes of first layout during Load do not write bounds back to
		/// the registry before the form is visible.
		/// </summary>
		private bool _formShown;

		/// <summary>
		/// True while LoadChasu rebuilds the combo. Setting SelectedIndex or Text there raises
		/// SelectedIndexChanged, which would otherwise start a ProSearch partway through the
		/// rebuild.
		/// </summary>
		private bool _loadingCbo;

		private ToolStrip _tsMain;

		private ToolStripButton _btnSearch;

		private ToolStripButton _btnPrint;

		private ToolStripButton _btnExcel;

		private ToolStripButton _btnPrintSetup;

		private ToolStripButton _btnClose;

		private Panel pnlSearch;

		private TextBox _txtSTYY;

		private TextBox _txtSTMM;

		private TextBox _txtSTDD;

		private Button _btnStPick;

		private ComboBox _cboChasu;

		private DataGridView _dgv;

		private StatusStrip stBar;

		private ToolStripStatusLabel lblStatus;

		private IContainer components;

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
			// Each setter detaches the handler from the old control before storing the new one,
			// then attaches it to the new control. Because InitializeComponent_Impl assigns
			// through these properties, the assignment is what wires the Click events.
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

		private TextBox txtSTYY
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _txtSTYY;
			}
			// The three date boxes share ymd_KeyDown, for Enter navigation, and txt_Enter, for
			// select-all on focus. The setters of txtSTMM and txtSTDD wire the same pair.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_txtSTYY != null)
				{
					_txtSTYY.KeyDown -= ymd_KeyDown;
					_txtSTYY.Enter -= txt_Enter;
				}
				_txtSTYY = value;
				if (_txtSTYY != null)
				{
					_txtSTYY.KeyDown += ymd_KeyDown;
					_txtSTYY.Enter += txt_Enter;
				}
			}
		}

		private TextBox txtSTMM
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _txtSTMM;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_txtSTMM != null)
				{
					_txtSTMM.KeyDown -= ymd_KeyDown;
					_txtSTMM.Enter -= txt_Enter;
				}
				_txtSTMM = value;
				if (_txtSTMM != null)
				{
					_txtSTMM.KeyDown += ymd_KeyDown;
					_txtSTMM.Enter += txt_Enter;
				}
			}
		}

		private TextBox txtSTDD
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _txtSTDD;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (_txtSTDD != null)
				{
					_txtSTDD.KeyDown -= ymd_KeyDown;
					_txtSTDD.Enter -= txt_Enter;
				}
				_txtSTDD = value;
				if (_txtSTDD != null)
				{
					_txtSTDD.KeyDown += ymd_KeyDown;
					_txtSTDD.Enter += txt_Enter;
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
				_btnStPick = value;
			}
		}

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
				if (_cboChasu != null)
				{
					_cboChasu.SelectedIndexChanged -= cboChasu_SelectedIndexChanged;
				}
				_cboChasu = value;
				if (_cboChasu != null)
				{
					_cboChasu.SelectedIndexChanged += cboChasu_SelectedIndexChanged;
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
		/// InitializeComponent_Impl creates and wires every control. The Load, Shown, FormClosed
		/// and Resize handlers are attached after that, so they can rely on the controls existing.
		/// </summary>
		public frmORD1151()
		{
			InitializeComponent();
			InitializeComponent_Impl();
			base.Load += Form_Load;
			base.Shown += Form_Shown;
			base.FormClosed += Form_FormClosed;
			base.Resize += Form_Resize;
		}

		/// <summary>
		/// The order matters. Today's date must be in the boxes before LoadChasu runs, because
		/// LoadChasu reads the date through OrderYmd to find that day's rounds.
		/// </summary>
		private void Form_Load(object sender, EventArgs e)
		{
			RestoreSettings();
			InitDefaults();
			LoadChasu();
		}

		/// <summary>
		/// Focus is set here rather than in Load because a control cannot reliably take focus until
		/// the form is visible.
		/// </summary>
		private void Form_Shown(object sender, EventArgs e)
		{
			_formShown = true;
			txtSTYY.Focus();
		}

		private void Form_FormClosed(object sender, FormClosedEventArgs e)
		{
			// A minimized window reports the placeholder minimized bounds, so saving then would
			// store a position and size that cannot be restored.
			if (base.WindowState != FormWindowState.Minimized)
				SaveSettings();
			// The as-cast gives null when the form has no MDI parent of type frmMain, and then no
			// tab is removed. The key matches the Tag set in InitializeComponent_Impl.
			var frmMain = base.MdiParent as SylaFen.frmMain;
			frmMain?.RemoveMenuTab("FRMORD1151");
		}

		private void Form_Resize(object sender, EventArgs e)
		{
			if (_formShown && base.WindowState != FormWindowState.Minimized)
			{
				SaveSettings();
			}
		}

		/// <summary>
		/// With KeyPreview on, this runs before the focused control sees the key. F6, F9, F10 and
		/// Esc therefore work from any text box or the grid, and returning true keeps the control
		/// from also handling the key.
		/// </summary>
		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
		{
			if (keyData != Keys.F6)
			{
				if (keyData != Keys.F9)
				{
					if (keyData != Keys.F10)
					{
						if (keyData == Keys.Escape)
						{
							Close();
							return true;
						}
						return base.ProcessCmdKey(ref msg, keyData);
					}
					DoExcel();
					return true;
				}
				DoPrint();
				return true;
			}
			ProSearch();
			return true;
		}

		/// <summary>
		/// Each part is zero-padded by its format string, so a fifth day of a month shows as "05"
		/// in the day box.
		/// </summary>
		private void InitDefaults()
		{
			DateTime now = DateTime.Now;
			txtSTYY.Text = now.ToString("yyyy");
			txtSTMM.Text = now.ToString("MM");
			txtSTDD.Text = now.ToString("dd");
		}

		/// <summary>
		/// Rebuilds the round list for the current date. The first item is always a blank entry,
		/// which ChasuVal reads as 0 and ProSearch treats as all rounds. If the date is not a valid
		/// yyyyMMdd date, no query runs and only the blank entry remains. A database error is
		/// logged and the combo keeps whatever was added before the failure.
		/// </summary>
		private void LoadChasu()
		{
			_loadingCbo = true;
			// The current selection is captured before Clear so that it can be selected again if
			// the new date still has that round.
			string prevChasu = cboChasu.Text ?? "";
			cboChasu.Items.Clear();
			cboChasu.Items.Add("");
			string orderYmd = OrderYmd();
			if (IsYmd8(orderYmd))
			{
				try
				{
					using IDbConnection dbConnection = DbHelper.GetMainConnection();
					// Null rounds are skipped below, so only numeric rounds become items, in
					// ascending order.
					foreach (int? item in dbConnection.Query<int?>("SELECT DISTINCT chasu_1151 FROM ORD1151 WHERE ymd_1151=@Y GROUP BY chasu_1151 ORDER BY chasu_1151", new
					{
						Y = orderYmd
					}).AsList())
					{
						if (item.HasValue)
						{
							cboChasu.Items.Add(item.Value.ToString());
						}
					}
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					ErrorLogger.Log("frmORD1151.LoadChasu", ex);
					ProjectData.ClearProjectError();
				}
			}
			// Selecting the blank item first leaves the combo with a defined selection when the
			// previous round no longer exists. Because the combo is a DropDownList, Text can only
			// select an existing item, which is why Contains is checked first.
			cboChasu.SelectedIndex = 0;
			if (prevChasu.Length > 0 && cboChasu.Items.Contains(prevChasu))
			{
				cboChasu.Text = prevChasu;
			}
			_loadingCbo = false;
		}

		private void cboChasu_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_loadingCbo)
			{
				ProSearch();
			}
		}

		/// <summary>
		/// Checks the date, clears the grid and queries the order lines joined to WJ020 for product
		/// name and spec. The ORDER BY on round then slip number keeps lines of the same round
		/// adjacent, and the subtotal logic below depends on that. The CH parameter is always
		/// passed, but the SQL refers to it only when a round is chosen.
		/// </summary>
		private void ProSearch()
		{
			string ymd = OrderYmd();
			if (!IsYmd8(ymd))
			{
				MessageBox.Show("주문일자를 확인하세요.", base.Text);
				return;
			}
			int chasu = ChasuVal();
			try
			{
				base.Cursor = Cursors.WaitCursor;
				dgv.SuspendLayout();
				dgv.Rows.Clear();
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append("SELECT a.chasu_115, a.junno_115, a.jpcd_115, j.jpnm_020, j.unit_020, ");
				// When boxqty is nonzero, the unit, price and quantity columns all switch to their
				// box values together, so the quantity and price shown are in the same unit.
				// hap_115 is taken as stored in both cases.
				stringBuilder.Append("       CASE WHEN a.boxqty_115<>0 THEN 'BOX' ELSE 'EA' END AS danwi_115, ");
				stringBuilder.Append("       CASE WHEN a.boxqty_115<>0 THEN a.boxga_115 ELSE a.eaga_115 END AS eaga_115, ");
				stringBuilder.Append("       CASE WHEN a.boxqty_115<>0 THEN a.boxqty_115 ELSE a.eaqty_115 END AS eaqty_115, ");
				stringBuilder.Append("       a.hap_115 ");
				stringBuilder.Append("  FROM ORD115 a ");
				stringBuilder.Append("  INNER JOIN WJ020 j ON j.jpcd_020 = a.jpcd_115 ");
				stringBuilder.Append(" WHERE a.ymd_115 = @Y ");
				// ChasuVal returns 0 for the blank item, so with no round chosen the filter is
				// left out and all rounds of the date are returned. Choosing round 2 adds the
				// filter with CH = 2.
				if (chasu != 0)
				{
					stringBuilder.Append(" AND a.chasu_115 = @CH ");
				}
				stringBuilder.Append(" ORDER BY a.chasu_115, a.junno_115 ASC");
				int lineCount = 0;
				decimal subQty = 0m;
				decimal subHap = 0m;
				decimal totQty = 0m;
				decimal totHap = 0m;
				string prevChasu = null;
				using (IDbConnection dbConnection = DbHelper.GetMainConnection())
				{
					foreach (OrdLine item in dbConnection.Query<OrdLine>(stringBuilder.ToString(), new
					{
						Y = ymd,
						CH = chasu
					}).AsList())
					{
						int? chasu_ = item.chasu_115;
						string lineChasu = ((!chasu_.HasValue) ? "" : item.chasu_115.Value.ToString());
						// prevChasu is null only before the first line, so no subtotal is written
						// ahead of the first group. Lines with no round map to "" and form their
						// own group, whose subtotal label is just "차 소계".
						if (prevChasu != null && !string.Equals(prevChasu ?? "", lineChasu ?? ""))
						{
							AddSumRow(prevChasu + "차 소계", subQty, subHap, false);
							subQty = 0m;
							subHap = 0m;
						}
						// A NULL quantity or amount counts as zero in the subtotal and grand
						// total, while FmtQ shows the same cell blank.
						decimal qty = item.eaqty_115.GetValueOrDefault();
						decimal hap = item.hap_115.GetValueOrDefault();
						dgv.Rows.Add(lineChasu, SS(item.junno_115), SS(item.jpcd_115), SS(item.jpnm_020), SS(item.unit_020), SS(item.danwi_115), FmtQ(item.eaqty_115), FmtN(item.eaga_115), WonInput.Fmt(hap));
						// Each line is added to both the running subtotal (subQty/subHap) and the
						// grand total (totQty/totHap). Only the subtotal pair is reset at a round
						// boundary.
						subQty += qty;
						subHap += hap;
						totQty += qty;
						totHap += hap;
						prevChasu = lineChasu;
						lineCount++;
					}
					// The subtotal of the last group is written after the loop because the change
					// test above fires only when a different round arrives. For rounds 1, 1, 2,
					// the subtotal for round 1 is written when the round-2 line arrives, and the
					// subtotal for round 2 and the grand total are written here. With no lines, no
					// summary rows are added.
					if (lineCount > 0)
					{
						AddSumRow(prevChasu + "차 소계", subQty, subHap, false);
						AddSumRow("합계", totQty, totHap, true);
					}
				}
				// The count is formatted with thousands separators, so 1234 lines show as "1,234".
				lblStatus.Text = "  조회 완료 — " + lineCount.ToString("#,##0") + "건  /  주문일 " + ymd + ((chasu != 0) ? ("  /  " + chasu + "차") : "  /  전체차수");
				if (lineCount == 0)
				{
					MessageBox.Show("조건에 해당하는 자료가 없습니다. 차수 확인하세요.", base.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ErrorLogger.Log("frmORD1151.ProSearch", ex);
				MessageBox.Show("조회 오류: " + ex.Message, base.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				ProjectData.ClearProjectError();
			}
			finally
			{
				// Runs on both success and failure, so the grid layout is always resumed and the
				// wait cursor is always cleared.
				dgv.ResumeLayout();
				base.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Adds a summary row as an ordinary grid row. The label goes in the product-name column,
		/// the quantity in the quantity column and the amount in the supply-amount column, with all
		/// other cells blank. Print and export read dgv directly, so these rows appear in their
		/// output. The grand total is shaded cream and subtotals light blue.
		/// </summary>
		private void AddSumRow(string label, decimal qty, decimal hap, bool isTotal)
		{
			// FmtQ2 writes a zero quantity as "0", unlike FmtQ, which leaves line cells blank, so
			// a summary row always shows its figures.
			int index = dgv.Rows.Add("", "", "", label, "", "", FmtQ2(qty), "", FmtN2(hap));
			DataGridViewRow dataGridViewRow = dgv.Rows[index];
			DataGridViewCellStyle defaultCellStyle = dataGridViewRow.DefaultCellStyle;
			defaultCellStyle.BackColor = (isTotal ? Color.FromArgb(255, 245, 220) : Color.FromArgb(232, 240, 252));
			defaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
			defaultCellStyle.ForeColor = Color.Black;
		}

		private void btnSearch_Click(object sender, EventArgs e)
		{
			ProSearch();
		}

		private void btnPrint_Click(object sender, EventArgs e)
		{
			DoPrint();
		}

		private void btnExcel_Click(object sender, EventArgs e)
		{
			DoExcel();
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
		/// Rows.Count includes summary rows. These are added only when at least one line was found,
		/// so a search with no results still leaves the count at 0.
		/// </summary>
		private void DoPrint()
		{
			if (dgv.Rows.Count == 0)
			{
				MessageBox.Show("인쇄할 자료가 없습니다.", base.Text);
				return;
			}
			GridReportHelper.PrintGrid(this, dgv, "주문현황", BuildCond());
		}

		private void DoExcel()
		{
			if (dgv.Rows.Count == 0)
			{
				MessageBox.Show("내보낼 자료가 없습니다.", base.Text);
			}
			else
			{
				GridReportHelper.ExcelExport(this, dgv, "주문현황 " + OrderYmd(), BuildCond());
			}
		}

		/// <summary>
		/// Builds the condition line passed to print and export. It uses the raw box text, not the
		/// padded OrderYmd value, so a month typed as "3" appears as 3 rather than 03. Round 2
		/// reads "차수 : 2차", and the blank item reads "차수 : 전체".
		/// </summary>
		private string BuildCond()
		{
			List<string> list = new List<string>();
			string[] parts = new string[5]
			{
				"주문일 : ",
				txtSTYY.Text,
				"-",
				txtSTMM.Text,
				null
			};
			parts[4] = "-" + txtSTDD.Text;
			list.Add(string.Concat(parts));
			int chasu = ChasuVal();
			list.Add((chasu != 0) ? ("차수 : " + chasu + "차") : "차수 : 전체");
			return "[ " + string.Join("   ", list) + " ]";
		}

		/// <summary>
		/// Enter moves focus from year to month to day and selects the next box's text. From the
		/// day box, Enter reloads the rounds for the newly typed date and focuses the combo. That
		/// reload does not search, because _loadingCbo suppresses the change event.
		/// SuppressKeyPress keeps the Enter key from reaching the text box.
		/// </summary>
		private void ymd_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode != Keys.Return)
			{
				return;
			}
			e.SuppressKeyPress = true;
			TextBox[] boxes = new TextBox[3] { txtSTYY, txtSTMM, txtSTDD };
			int last = boxes.Length - 1;
			for (int i = 0; i <= last; i++)
			{
				if (sender != boxes[i])
				{
					continue;
				}
				if (i + 1 < boxes.Length)
				{
					boxes[i + 1].Focus();
					boxes[i + 1].SelectAll();
				}
				else
				{
					LoadChasu();
					cboChasu.Focus();
				}
				break;
			}
		}

		/// <summary>
		/// SelectAll is posted with BeginInvoke because a mouse click that gives focus places the
		/// caret after Enter fires, which would clear an immediate selection.
		/// </summary>
		private void txt_Enter(object sender, EventArgs e)
		{
			if (!(sender is TextBox tb))
			{
				return;
			}
			BeginInvoke(new Action(delegate
			{
				tb.SelectAll();
			}));
		}

		/// <summary>
		/// Pads each part to its fixed width, so a year of "2025", month "3" and day "5" become
		/// "20250305". An empty box pads to zeros, which IsYmd8 then rejects.
		/// </summary>
		private string OrderYmd()
		{
			return txtSTYY.Text.Trim().PadLeft(4, '0') + txtSTMM.Text.Trim().PadLeft(2, '0') + txtSTDD.Text.Trim().PadLeft(2, '0');
		}

		/// <summary>
		/// A blank or non-numeric text makes TryParse fail, which leaves result at 0, and callers
		/// read 0 as all rounds.
		/// </summary>
		private int ChasuVal()
		{
			int.TryParse((cboChasu.Text ?? "").Trim(), out var result);
			return result;
		}

		private static string SS(string s)
		{
			return (s ?? "").Trim();
		}

		/// <summary>
		/// Accepts exactly eight digits that form a real calendar date in yyyyMMdd order. A month
		/// of 13, or a day beyond the length of its month, fails.
		/// </summary>
		private static bool IsYmd8(string s)
		{
			DateTime result;
			return DateTime.TryParseExact(s, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
		}

		/// <summary>
		/// Null and zero both give an empty cell. Other values show up to two decimals with
		/// grouping, so 1234.5 shows as "1,234.5".
		/// </summary>
		private static string FmtQ(decimal? v)
		{
			decimal d = v.GetValueOrDefault();
			if (!(d == 0m))
			{
				return d.ToString("#,##0.##");
			}
			return "";
		}

		private static string FmtN(decimal? v)
		{
			decimal d = v.GetValueOrDefault();
			if (!(d == 0m))
			{
				return d.ToString("#,##0.##");
			}
			return "";
		}

		private static string FmtQ2(decimal v)
		{
			return v.ToString("#,##0.##");
		}

		private static string FmtN2(decimal v)
		{
			return WonInput.Fmt0(v);
		}

		/// <summary>
		/// CreateSubKey creates the key if it is missing. Any exception is swallowed so that a
		/// registry failure cannot interrupt a resize or the closing of the form.
		/// </summary>
		private void SaveSettings()
		{
			try
			{
				using RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmORD1151");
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
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// When the key is missing, the form keeps the size set in InitializeComponent_Impl. Stored
		/// sizes are clamped to MinimumSize, so a stored width of 800 opens at 900.
		/// </summary>
		private void RestoreSettings()
		{
			try
			{
				using RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmORD1151");
				if (registryKey != null)
				{
					int width = Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1100));
					int height = Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 720));
					int left = Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 60));
					int top = Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 60));
					SetBounds(left, top, Math.Max(width, base.MinimumSize.Width), Math.Max(height, base.MinimumSize.Height));
				}
			}
			catch
			{
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Controls are assigned through the properties so that their event handlers get wired. The
		/// grid is added first and the status bar last. WinForms docks controls in reverse order of
		/// addition, so the status bar, toolbar and search panel take their edges first and the
		/// Fill grid takes only the space that remains.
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
			txtSTYY = new TextBox();
			txtSTMM = new TextBox();
			txtSTDD = new TextBox();
			btnStPick = new Button();
			cboChasu = new ComboBox();
			dgv = new DataGridView();
			stBar = new StatusStrip();
			lblStatus = new ToolStripStatusLabel();
			SuspendLayout();
			this.Text = "주문현황";
			base.Tag = "FRMORD1151";
			BackColor = Color.FromArgb(240, 242, 248);
			base.AutoScaleMode = AutoScaleMode.None;
			base.MinimumSize = new Size(900, 560);
			base.KeyPreview = true;
			base.Size = new Size(1100, 720);
			tsMain.BackColor = Color.FromArgb(51, 68, 100);
			tsMain.GripStyle = ToolStripGripStyle.Hidden;
			tsMain.Renderer = new DarkRenderer();
			SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
			SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
			SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
			SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
			SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
			// The separators split the toolbar into search, output and close groups, and the close
			// button is appended last.
			tsMain.Items.AddRange(new ToolStripItem[6] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator() });
			tsMain.Items.Add(btnClose);
			pnlSearch.Dock = DockStyle.Top;
			pnlSearch.Height = 48;
			pnlSearch.BackColor = SaleReportHelper.PanelBg;
			AddHdr(pnlSearch, "주문일자", 2, 1, 166);
			StyleNum(txtSTYY, 2, 23, 56);
			StyleNum(txtSTMM, 58, 23, 38);
			StyleNum(txtSTDD, 96, 23, 38);
			txtSTYY.TextAlign = HorizontalAlignment.Center;
			txtSTMM.TextAlign = HorizontalAlignment.Center;
			txtSTDD.TextAlign = HorizontalAlignment.Center;
			btnStPick.Text = "📅";
			btnStPick.SetBounds(134, 23, 34, 26);
			btnStPick.FlatStyle = FlatStyle.Flat;
			btnStPick.BackColor = Color.FromArgb(60, 80, 120);
			btnStPick.ForeColor = Color.White;
			btnStPick.Font = new Font("Segoe UI Symbol", 10f);
			btnStPick.Cursor = Cursors.Hand;
			btnStPick.Click += delegate
			{
				SaleReportHelper.ShowDatePicker(btnStPick, txtSTYY, txtSTMM, txtSTDD);
			};
			AddHdr(pnlSearch, "차수", 168, 1, 90);
			StyleCbo(cboChasu, 168, 23, 90);
			pnlSearch.Controls.AddRange(new Control[5] { txtSTYY, txtSTMM, txtSTDD, btnStPick, cboChasu });
			ConfigGrid(dgv);
			dgv.Dock = DockStyle.Fill;
			// The order of these nine columns must match the argument order of dgv.Rows.Add in
			// ProSearch and in AddSumRow, because rows are added by position.
			dgv.Columns.Add(NewCol("차수", 60, ContentAlignment.MiddleCenter));
			dgv.Columns.Add(NewCol("전표번호", 90, ContentAlignment.MiddleCenter));
			dgv.Columns.Add(NewCol("품번", 110, ContentAlignment.MiddleLeft));
			dgv.Columns.Add(NewCol("품명", 240, ContentAlignment.MiddleLeft));
			dgv.Columns.Add(NewCol("규격", 120, ContentAlignment.MiddleLeft));
			dgv.Columns.Add(NewCol("출고단위", 70, ContentAlignment.MiddleCenter));
			dgv.Columns.Add(NewCol("수량", 90, ContentAlignment.MiddleRight));
			dgv.Columns.Add(NewCol("단가", 100, ContentAlignment.MiddleRight));
			dgv.Columns.Add(NewCol("공급가", 120, ContentAlignment.MiddleRight));
			dgv.DefaultCellStyle.ForeColor = Color.Black;
			// Sorting is off so that user sorting cannot move subtotal and total rows away from
			// the lines they sum.
			foreach (DataGridViewColumn col in dgv.Columns)
			{
				col.SortMode = DataGridViewColumnSortMode.NotSortable;
				col.ReadOnly = true;
			}
			stBar.BackColor = Color.FromArgb(51, 68, 100);
			stBar.SizingGrip = false;
			lblStatus.ForeColor = Color.White;
			lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
			lblStatus.AutoSize = true;
			lblStatus.Spring = true;
			lblStatus.TextAlign = ContentAlignment.MiddleLeft;
			stBar.Items.Add(lblStatus);
			Controls.Add(dgv);
			Controls.Add(pnlSearch);
			Controls.Add(tsMain);
			Controls.Add(stBar);
			DateInputFormatter.Attach(txtSTYY, txtSTMM, txtSTDD);
			ResumeLayout(false);
			PerformLayout();
		}

		private void AddLbl(Control parent, string text, int x, int y)
		{
			Label lbl = new Label
			{
				Text = text,
				Font = _lblFont,
				AutoSize = false,
				ForeColor = Color.FromArgb(40, 60, 100),
				TextAlign = ContentAlignment.MiddleCenter,
				BackColor = Color.FromArgb(214, 219, 227),
				BorderStyle = BorderStyle.FixedSingle
			};
			// The width follows the measured text plus 14 pixels of padding, so longer labels
			// widen rather than clip.
			lbl.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
			parent.Controls.Add(lbl);
		}

		private void AddHdr(Control parent, string text, int x, int y, int w)
		{
			Label lbl = new Label
			{
				Text = text,
				Font = _lblFont,
				AutoSize = false,
				ForeColor = Color.FromArgb(50, 60, 80),
				TextAlign = ContentAlignment.MiddleCenter,
				BackColor = Color.FromArgb(214, 219, 227),
				BorderStyle = BorderStyle.FixedSingle
			};
			lbl.SetBounds(x, y, w, 22);
			parent.Controls.Add(lbl);
		}

		private static void StyleNum(TextBox tb, int x, int y, int w)
		{
			tb.SetBounds(x, y, w, 24);
			tb.Font = _tbFont;
			tb.BorderStyle = BorderStyle.FixedSingle;
			tb.BackColor = Color.White;
			tb.TextAlign = HorizontalAlignment.Left;
		}

		private static void StyleCbo(ComboBox cbo, int x, int y, int w)
		{
			cbo.SetBounds(x, y, w, 24);
			cbo.Font = _tbFont;
			// DropDownList stops free typing, so the combo text is always one of the items
			// LoadChasu added.
			cbo.DropDownStyle = ComboBoxStyle.DropDownList;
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
			g.RowTemplate.Height = 24;
			DataGridViewCellStyle columnHeadersDefaultCellStyle = g.ColumnHeadersDefaultCellStyle;
			columnHeadersDefaultCellStyle.BackColor = Color.FromArgb(51, 68, 100);
			columnHeadersDefaultCellStyle.ForeColor = Color.White;
			columnHeadersDefaultCellStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
			columnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
		}

		/// <summary>
		/// Only MiddleCenter and MiddleRight are mapped. Any other alignment falls back to
		/// MiddleLeft for the grid cells.
		/// </summary>
		private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
		{
			DataGridViewContentAlignment dataGridViewContentAlignment = DataGridViewContentAlignment.MiddleLeft;
			switch (align)
			{
			case ContentAlignment.MiddleCenter:
				dataGridViewContentAlignment = DataGridViewContentAlignment.MiddleCenter;
				break;
			case ContentAlignment.MiddleRight:
				dataGridViewContentAlignment = DataGridViewContentAlignment.MiddleRight;
				break;
			}
			return new DataGridViewTextBoxColumn
			{
				HeaderText = text,
				Width = width,
				DefaultCellStyle = new DataGridViewCellStyle
				{
					Alignment = dataGridViewContentAlignment,
					ForeColor = Color.Black
				}
			};
		}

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
		/// The designer container is disposed only on an explicit dispose, and the finally block
		/// ensures the base Form is disposed even if that step throws.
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
}
