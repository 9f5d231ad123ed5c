/*
 * Shows the previous and current month's sales per department side by side, with the difference
 * and percentage change, for the month typed into the year and month boxes. ProSearch reads those
 * boxes, works out the previous month, runs one SQL query through Dapper, and fills the main grid
 * plus a one-row summary grid. Searching, printing, Excel export, printer setup and closing can
 * each be reached from a toolbar button or a function key. The window's position and size are
 * saved under HKCU in the registry and restored on load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Text;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SylaFen;

namespace SylaFen;

[DesignerGenerated]
public partial class frmTEAM03 : Form
{
	/// <summary>
	/// Dapper maps the query's column aliases busecd, busenm, jun and dang onto these properties by
	/// name, so renaming an alias in the SQL leaves the matching property null.
	/// </summary>
	private class GrowthRow
	{
		public string? busecd { get; set; }
		public string? busenm { get; set; }
		public decimal? jun { get; set; }
		public decimal? dang { get; set; }
	}

	private class DarkRenderer : ToolStripProfessionalRenderer
	{
		public DarkRenderer()
			: base(new DarkColors())
		{
		}
	}

	/// <summary>
	/// All four overrides return the same colour, so the toolbar is painted as one flat band rather
	/// than a gradient.
	/// </summary>
	private class DarkColors : ProfessionalColorTable
	{
		public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);

		public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);

		public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);

		public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
	}

	private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmTEAM03";

	/// <summary>
	/// Set only once the form has been shown, so that resizes during loading, including the
	/// SetBounds call in RestoreSettings, do not overwrite the saved bounds.
	/// </summary>
	private bool _formShown;

	public frmTEAM03()
	{
		InitializeComponent();
		// The controls are built here, and each one is assigned through a property whose setter
		// attaches its Click, KeyDown or Enter handler.
		InitializeComponent_Impl();
		base.Load += Form_Load;
		base.Shown += Form_Shown;
		base.FormClosed += Form_FormClosed;
		base.Resize += Form_Resize;
	}

	private void Form_Load(object sender, EventArgs e)
	{
		// Bounds are restored before the date boxes are filled, and the boxes then default to
		// today's year and month.
		RestoreSettings();
		DateTime now = DateTime.Now;
		txtYY.Text = now.ToString("yyyy");
		txtMM.Text = now.ToString("MM");
	}

	private void Form_Shown(object sender, EventArgs e)
	{
		_formShown = true;
		txtYY.Focus();
	}

	private void Form_FormClosed(object sender, FormClosedEventArgs e)
	{
		// A minimized window's bounds are not saved, so the next open does not restore a minimized
		// size. The tab key removed afterwards matches the Tag set in InitializeComponent_Impl.
		if (base.WindowState != FormWindowState.Minimized)
			SaveSettings();
		((base.MdiParent as frmMain))?.RemoveMenuTab("FRMTEAM03");
	}

	private void Form_Resize(object sender, EventArgs e)
	{
		if (_formShown && base.WindowState != FormWindowState.Minimized)
		{
			SaveSettings();
		}
	}

	/// <summary>
	/// KeyPreview is on, so these keys work from any control. Returning true stops the key from
	/// reaching the focused control, and any other key goes to the base handler.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		switch (keyData)
		{
		case Keys.F6:
			ProSearch();
			return true;
		case Keys.F9:
			GridReportHelper.PrintGrid(this, dgv, "팀신장율", BuildCond(), null, null, null, "");
			return true;
		case Keys.F10:
			GridReportHelper.ExcelExport(this, dgv, "팀신장율", BuildCond());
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
	/// Enter in the year box moves to the month box with its text selected, and Enter in the month
	/// box runs the search.
	/// </summary>
	private void ymd_KeyDown(object sender, KeyEventArgs e)
	{
		if (e.KeyCode == Keys.Return)
		{
			// Stops the key press from going on to the text box as a character.
			e.SuppressKeyPress = true;
			if (sender == txtYY)
			{
				txtMM.Focus();
				txtMM.SelectAll();
			}
			else
			{
				ProSearch();
			}
		}
	}

	private void txt_Enter(object sender, EventArgs e)
	{
		if (sender is TextBox tb)
		{
			// The selection is posted with BeginInvoke, so it runs after the Enter event has
			// finished rather than inside it.
			BeginInvoke((MethodInvoker)delegate
			{
				tb.SelectAll();
			});
		}
	}

	private void btnCal_Click(object sender, EventArgs e)
	{
		SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
	}

	/// <summary>
	/// Both grids are cleared and refilled on every call. Per-department rows with no sales in
	/// either month are left out, and a total row is appended to the main grid only when at least
	/// one row was shown.
	/// </summary>
	private void ProSearch()
	{
		string yy = txtYY.Text.Trim().PadLeft(4, '0');
		string mm = txtMM.Text.Trim().PadLeft(2, '0');
		string ymd = yy + mm;
		string preYmd;
		// Conversion.Val gives 0 for text that does not start with a number, and such input falls
		// into the January branch below.
		int yyVal = (int)Math.Round(Conversion.Val(yy));
		int mmVal = (int)Math.Round(Conversion.Val(mm));
		// Example: 2024 and 01 give "202312". 2024 and 05 give "202404", built from the padded
		// year text and the month minus one. A month of 0 is also treated as January.
		if (mmVal <= 1)
		{
			preYmd = (yyVal - 1).ToString("0000") + "12";
		}
		else
		{
			preYmd = yy + (mmVal - 1).ToString("00");
		}
		try
		{
			Cursor = Cursors.WaitCursor;
			dgv.SuspendLayout();
			dgv.Rows.Clear();
			dgvHap.SuspendLayout();
			dgvHap.Rows.Clear();
			decimal sumJun = 0m;
			decimal sumDang = 0m;
			int rowCount = 0;
			// The connection is disposed when the block ends, and that happens on an exception as
			// well.
			using (Microsoft.Data.SqlClient.SqlConnection conn = DbHelper.GetMainConnection())
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("SELECT w.code_010 AS busecd, w.name_010 AS busenm, ");
				sb.Append("       ISNULL(j.amt,0) AS jun, ISNULL(d.amt,0) AS dang ");
				sb.Append("  FROM WJ010 w ");
				sb.Append("  LEFT JOIN ( ");
				sb.Append("      SELECT c.buse_030 AS buse, SUM(t.slhap_320 + t.slbphap_320) AS amt ");
				sb.Append("        FROM WJ320 t, WJ030 c ");
				sb.Append("       WHERE SUBSTRING(t.ymd_320,1,6) = @JUN ");
				// Rows whose seventh and eighth date characters are "00" are left out of both
				// monthly sums.
				sb.Append("         AND SUBSTRING(t.ymd_320,7,2) <> '00' ");
				sb.Append("         AND t.custcd_320 = c.custcd_030 ");
				sb.Append("         AND (c.custgb_030 = '매출처' OR c.custgb_030 = '매출입') ");
				sb.Append("       GROUP BY c.buse_030 ");
				sb.Append("  ) j ON j.buse = w.code_010 ");
				sb.Append("  LEFT JOIN ( ");
				sb.Append("      SELECT c.buse_030 AS buse, SUM(t.slhap_320 + t.slbphap_320) AS amt ");
				sb.Append("        FROM WJ320 t, WJ030 c ");
				sb.Append("       WHERE SUBSTRING(t.ymd_320,1,6) = @DANG ");
				sb.Append("         AND SUBSTRING(t.ymd_320,7,2) <> '00' ");
				sb.Append("         AND t.custcd_320 = c.custcd_030 ");
				sb.Append("         AND (c.custgb_030 = '매출처' OR c.custgb_030 = '매출입') ");
				sb.Append("       GROUP BY c.buse_030 ");
				sb.Append("  ) d ON d.buse = w.code_010 ");
				sb.Append(" WHERE w.gubun_010 = 'N' ");
				sb.Append(" ORDER BY w.code_010");
				// JUN is bound to the previous month and DANG to the selected month, so the jun
				// column holds the previous month's sales and dang the current month's.
				foreach (GrowthRow row in conn.Query<GrowthRow>(sb.ToString(), new { JUN = preYmd, DANG = ymd }).AsList())
				{
					decimal jun = row.jun.GetValueOrDefault();
					decimal dang = row.dang.GetValueOrDefault();
					decimal sini = dang - jun;
					// A department with zero in both months gets no row and is not counted in
					// rowCount or in the sums.
					if (!(jun == 0m) || !(dang == 0m))
					{
						dgv.Rows.Add((row.busecd ?? "").Trim(), (row.busenm ?? "").Trim(), FmtN(jun), FmtN(dang), FmtN(sini), FmtPct(CalcYul(jun, dang)));
						rowCount++;
						sumJun += jun;
						sumDang += dang;
					}
				}
				decimal sumSini = sumDang - sumJun;
				if (rowCount > 0)
				{
					int hapRow = dgv.Rows.Add("", "[합계]", FmtN(sumJun), FmtN(sumDang), FmtN(sumSini), FmtPct(CalcYul(sumJun, sumDang)));
					DataGridViewCellStyle hapStyle = dgv.Rows[hapRow].DefaultCellStyle;
					hapStyle.BackColor = Color.FromArgb(255, 245, 220);
					hapStyle.Font = AppFontManager.GridRowFont(FontStyle.Bold);
					hapStyle.ForeColor = Color.Black;
				}
				// The summary grid always gets exactly one row, at index 0 because the grid was
				// cleared above, even when the query returned nothing, in which case every amount
				// is 0 and the percentage is 100.
				dgvHap.Rows.Add("합계", FmtN(sumJun), FmtN(sumDang), FmtN(sumSini), FmtPct(CalcYul(sumJun, sumDang)));
				DataGridViewCellStyle gs = dgvHap.Rows[0].DefaultCellStyle;
				gs.BackColor = Color.FromArgb(255, 245, 220);
				gs.Font = new Font("굴림", 10f, FontStyle.Bold);
				gs.ForeColor = Color.Black;
			}
			lblStatus.Text = $"  조회 완료 — 전체자료수:{rowCount:#,##0}건   /   매출월 {yy}-{mm}  (전월 {preYmd})";
			MessageBox.Show("조회 되었습니다.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmTEAM03.ProSearch", ex);
			MessageBox.Show("조회 오류: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		finally
		{
			// This runs on success and on failure, so layout is never left suspended and the
			// cursor never stays as the wait cursor.
			dgv.ResumeLayout();
			dgvHap.ResumeLayout();
			Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Example: 1234567.5 gives "1,234,567.5". Up to two decimals are shown, and trailing zeros are
	/// dropped.
	/// </summary>
	private static string FmtN(decimal v)
	{
		return v.ToString("#,##0.##");
	}

	/// <summary>
	/// Uses the same pattern as FmtN and adds no percent sign.
	/// </summary>
	private static string FmtPct(decimal v)
	{
		return v.ToString("#,##0.##");
	}

	/// <summary>
	/// A zero previous month gives 100 instead of a division by zero.
	/// </summary>
	private static decimal CalcYul(decimal jun, decimal dang)
	{
		if (jun == 0m)
		{
			return 100m;
		}
		// Example: jun 200 and dang 250 give 25. jun 300 and dang 100 give -66.666…, which rounds
		// to -66.67.
		return Math.Round(dang / jun * 100m - 100m, 2, MidpointRounding.AwayFromZero);
	}

	private string BuildCond()
	{
		return "매출월 : " + txtYY.Text + "-" + txtMM.Text;
	}

	private void btnSearch_Click(object sender, EventArgs e)
	{
		ProSearch();
	}

	private void btnPrint_Click(object sender, EventArgs e)
	{
		GridReportHelper.PrintGrid(this, dgv, "팀신장율", BuildCond(), null, null, null, "");
	}

	private void btnExcel_Click(object sender, EventArgs e)
	{
		GridReportHelper.ExcelExport(this, dgv, "팀신장율", BuildCond());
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
	/// CreateSubKey creates the key the first time. Any registry error is swallowed, so saving
	/// never interrupts resizing or closing.
	/// </summary>
	private void SaveSettings()
	{
		try
		{
			using RegistryKey regKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmTEAM03");
			if (regKey != null)
			{
				regKey.SetValue("FORM_LEFT", base.Left, RegistryValueKind.DWord);
				regKey.SetValue("FORM_TOP", base.Top, RegistryValueKind.DWord);
				regKey.SetValue("FORM_WIDTH", base.Width, RegistryValueKind.DWord);
				regKey.SetValue("FORM_HEIGHT", base.Height, RegistryValueKind.DWord);
			}
		}
		catch
		{
		}
	}

	private void RestoreSettings()
	{
		try
		{
			using RegistryKey regKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\QUATAFEN\\SETTINGS\\frmTEAM03");
			if (regKey != null)
			{
				// The defaults apply only when the key exists but a value is missing. Width and
				// height are raised to at least MinimumSize (1000×680), but left and top are not
				// checked against the screen.
				SetBounds(Conversions.ToInteger(regKey.GetValue("FORM_LEFT", 60)), Conversions.ToInteger(regKey.GetValue("FORM_TOP", 60)), Math.Max(Conversions.ToInteger(regKey.GetValue("FORM_WIDTH", 1100)), base.MinimumSize.Width), Math.Max(Conversions.ToInteger(regKey.GetValue("FORM_HEIGHT", 780)), base.MinimumSize.Height));
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Builds every control in code and lays out the toolbar, the search panel, the summary grid,
	/// the main grid and the status bar.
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
		btnCal = new Button();
		dgv = new DataGridView();
		dgvHap = new DataGridView();
		stBar = new StatusStrip();
		lblStatus = new ToolStripStatusLabel();
		SuspendLayout();
		Text = "팀신장율";
		base.Tag = "FRMTEAM03";
		BackColor = Color.FromArgb(240, 242, 248);
		base.AutoScaleMode = AutoScaleMode.None;
		MinimumSize = new Size(1000, 680);
		// Lets ProcessCmdKey and the function keys work while a text box or grid has focus.
		base.KeyPreview = true;
		base.Size = new Size(1100, 780);
		tsMain.BackColor = Color.FromArgb(51, 68, 100);
		tsMain.GripStyle = ToolStripGripStyle.Hidden;
		tsMain.ImageScalingSize = new Size(20, 20);
		tsMain.Renderer = new DarkRenderer();
		SetTsBtn(btnSearch, "조회(F6)", Ic("S"), Color.FromArgb(0, 100, 180));
		SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), Color.FromArgb(80, 90, 120));
		SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), Color.FromArgb(0, 130, 80));
		SetTsBtn(btnPrintSetup, "설정(F12)", Ic("P"), Color.FromArgb(80, 90, 120));
		SetTsBtn(btnClose, "종료(ESC)", Ic("X"), Color.FromArgb(180, 60, 60));
		// The toolbar order differs from the order of the SetTsBtn calls, with Print Setup placed
		// before Excel.
		tsMain.Items.AddRange(new ToolStripItem[7] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });
		pnlSearch.Dock = DockStyle.Top;
		pnlSearch.Height = 48;
		pnlSearch.BackColor = SaleReportHelper.PanelBg;
		SaleReportHelper.PlaceMonthInline(pnlSearch, "매출월", 0, 1, 23, txtYY, txtMM, btnCal);
		ConfigGrid(dgvHap, 30);
		dgvHap.Dock = DockStyle.Top;
		dgvHap.Height = 60;
		// A width of 310 equals the main grid's code (70) and name (240) columns, so the summary
		// amounts line up under the main grid's amount columns.
		dgvHap.Columns.Add(NewCol("", 310, ContentAlignment.MiddleCenter, isLabel: true));
		dgvHap.Columns.Add(NewCol("전월매출", 180, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("당월매출", 180, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("신장", 160, ContentAlignment.MiddleRight));
		dgvHap.Columns.Add(NewCol("신장율", 110, ContentAlignment.MiddleRight));
		dgvHap.DefaultCellStyle.ForeColor = Color.Black;
		foreach (DataGridViewColumn col in dgvHap.Columns)
		{
			col.SortMode = DataGridViewColumnSortMode.NotSortable;
		}
		ConfigGrid(dgv, 28);
		dgv.Dock = DockStyle.Fill;
		dgv.Columns.Add(NewCol("코드", 70, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("팀명", 240, ContentAlignment.MiddleLeft));
		dgv.Columns.Add(NewCol("전월매출", 180, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("당월매출", 180, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("신장", 160, ContentAlignment.MiddleRight));
		dgv.Columns.Add(NewCol("신장율", 110, ContentAlignment.MiddleRight));
		dgv.DefaultCellStyle.ForeColor = Color.Black;
		foreach (DataGridViewColumn col2 in dgv.Columns)
		{
			// With Programmatic, clicking a header does not sort by itself, and any sorting has to
			// be done in code.
			col2.SortMode = DataGridViewColumnSortMode.Programmatic;
		}
		stBar.BackColor = Color.FromArgb(51, 68, 100);
		stBar.SizingGrip = false;
		lblStatus.ForeColor = Color.White;
		lblStatus.Font = new Font("굴림", 10f, FontStyle.Bold);
		lblStatus.AutoSize = true;
		lblStatus.Spring = true;
		lblStatus.TextAlign = ContentAlignment.MiddleLeft;
		stBar.Items.Add(lblStatus);
		// The Fill grid is added first and the docked bars after it. WinForms docks in reverse
		// order of addition, so the status bar, toolbar, search panel and summary grid take their
		// edges first and the main grid fills what is left.
		base.Controls.Add(dgv);
		base.Controls.Add(dgvHap);
		base.Controls.Add(pnlSearch);
		base.Controls.Add(tsMain);
		base.Controls.Add(stBar);
		DateInputFormatter.AttachYY(txtYY);
		DateInputFormatter.AttachMM(txtMM);
		ResumeLayout(false);
		PerformLayout();
	}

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
		// Without this, the header colours set below would be ignored in favour of the visual
		// style.
		g.EnableHeadersVisualStyles = false;
		g.ColumnHeadersHeight = 28;
		g.RowTemplate.Height = rowH;
		DataGridViewCellStyle hs = g.ColumnHeadersDefaultCellStyle;
		hs.BackColor = Color.FromArgb(51, 68, 100);
		hs.ForeColor = Color.White;
		hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
		hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
		g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
	}

	private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align, bool isLabel = false)
	{
		DataGridViewContentAlignment dgvAlign = DataGridViewContentAlignment.MiddleLeft;
		// Only MiddleCenter and MiddleRight are mapped, and every other ContentAlignment value
		// becomes MiddleLeft.
		switch (align)
		{
		case ContentAlignment.MiddleCenter:
			dgvAlign = DataGridViewContentAlignment.MiddleCenter;
			break;
		case ContentAlignment.MiddleRight:
			dgvAlign = DataGridViewContentAlignment.MiddleRight;
			break;
		}
		DataGridViewCellStyle cs = new DataGridViewCellStyle
		{
			Alignment = dgvAlign,
			ForeColor = Color.Black
		};
		if (isLabel)
		{
			cs.BackColor = Color.FromArgb(230, 235, 248);
			cs.Font = new Font("굴림", 10f, FontStyle.Bold);
		}
		return new DataGridViewTextBoxColumn
		{
			HeaderText = text,
			Width = width,
			DefaultCellStyle = cs
		};
	}

	/// <summary>
	/// Buttons get a fixed 110×32 size with AutoSize off, so longer labels are clipped rather than
	/// widening the button.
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
	/// Draws the given text in white, centred on a transparent 20×20 bitmap, and uses it as a
	/// toolbar icon.
	/// </summary>
	private static Image Ic(string letter)
	{
		Bitmap bmp = new Bitmap(20, 20);
		using (Graphics g = Graphics.FromImage(bmp))
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
			using Font f = new Font("굴림", 10f, FontStyle.Bold);
			using (StringFormat sf = new StringFormat
			{
				Alignment = StringAlignment.Center,
				LineAlignment = StringAlignment.Center
			})
			{
				g.DrawString(letter, f, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), sf);
				// The Graphics, Font and StringFormat are disposed on the way out, but the bitmap
				// is returned to the caller and stays alive.
				return bmp;
			}
		}
	}
}
