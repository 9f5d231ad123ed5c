/*
 * Shows the latest notice tip in a read-only rich text box, with a toolbar and keys to refresh it
 * (F6) or close the window (Esc). On load it applies the app font, restores the window's bounds
 * and state from the current-user registry, and then fetches the tip. The tip comes from the API
 * client when the user is logged in, and from a local repository-backed service otherwise. Resize
 * and close write the geometry back to the same key. Resize saves only after the form has been
 * shown, so the bounds set during load are not written back. Closing also asks the MDI parent to
 * remove this form's menu tab.
 */
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SylaFen.Core.Data;
using SylaFen.Core.Services;

namespace SylaFen;

[DesignerGenerated]
public class frmAS0018 : Form
{
	/// <summary>
	/// Set only in the Shown handler. It stops the resize handler from saving while RestoreSettings
	/// is calling SetBounds and setting WindowState during load.
	/// </summary>
	private bool _formShown;

	private ToolStrip _tsMain;

	private ToolStripButton _btnSearch;

	private ToolStripButton _btnClose;

	private RichTextBox _rtbTip;

	/// <summary>
	/// Key path under HKEY_CURRENT_USER that RestoreSettings reads and SaveAllSettings creates and
	/// writes.
	/// </summary>
	private const string REG_ROOT = "SOFTWARE\\QUATAFEN\\SETTINGS\\frmAS0018";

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
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			// Detaches Click from the old button before attaching it to the new one, so replacing
			// the button leaves exactly one handler wired.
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

	private RichTextBox rtbTip
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _rtbTip;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_rtbTip = value;
		}
	}

	/// <summary>
	/// The designer method is empty, so the hand-built layout must run before the event handlers
	/// are attached.
	/// </summary>
	public frmAS0018()
	{
		InitializeComponent();
		InitializeComponent_Impl();
		Load += new EventHandler(frmAS0018_Load);
		Shown += new EventHandler(frmAS0018_Shown);
		Resize += new EventHandler(frmAS0018_Resize);
		FormClosed += new FormClosedEventHandler(frmAS0018_FormClosed);
	}

	/// <summary>
	/// Font comes first so the tip box gets its scaled size, then geometry is restored, then the
	/// first fetch runs.
	/// </summary>
	private void frmAS0018_Load(object sender, EventArgs e)
	{
		ApplyFont();
		RestoreSettings();
		ProSearch();
	}

	private void frmAS0018_Shown(object sender, EventArgs e)
	{
		_formShown = true;
	}

	private void RestoreSettings()
	{
		try
		{
			// OpenSubKey returns null when nothing has been saved yet, and the layout's 900x650
			// default then stays.
			RegistryKey subKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
			try
			{
				if (subKey == null)
				{
					return;
				}
				int left = RegGetInt(subKey, "FORM_LEFT", 100);
				int top = RegGetInt(subKey, "FORM_TOP", 100);
				int width = RegGetInt(subKey, "FORM_WIDTH", 900);
				int height = RegGetInt(subKey, "FORM_HEIGHT", 650);
				// Sizes below the 700x500 minimum fall back to the defaults rather than being
				// clamped, so a stored width of 650 becomes 900, not 700.
				if (width < 700)
				{
					width = 900;
				}
				if (height < 500)
				{
					height = 650;
				}
				// Keeps at least 200 pixels inside the primary screen's working area. For example,
				// on a 1920-wide area, a left of 1800 exceeds 1720 and resets to 100.
				Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
				if (left < 0 || left > workingArea.Width - 200)
				{
					left = 100;
				}
				if (top < 0 || top > workingArea.Height - 200)
				{
					top = 100;
				}
				SetBounds(left, top, width, height);
				// Any stored state other than Maximized, including Minimized, restores as Normal.
				int state = RegGetInt(subKey, "FORM_STATE", 0);
				if (state == (int)FormWindowState.Maximized)
				{
					WindowState = FormWindowState.Maximized;
				}
				else
				{
					WindowState = FormWindowState.Normal;
				}
			}
			finally
			{
				subKey?.Dispose();
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmAS0018.RestoreSettings", ex);
		}
	}

	private void frmAS0018_Resize(object sender, EventArgs e)
	{
		// Skipping the minimized state keeps a minimize from overwriting the saved state.
		if (_formShown && WindowState != FormWindowState.Minimized)
		{
			SaveAllSettings();
		}
	}

	private void frmAS0018_FormClosed(object sender, FormClosedEventArgs e)
	{
		SaveAllSettings();
		(MdiParent as frmMain)?.RemoveMenuTab("FRMAS0018");
	}

	private void SaveAllSettings()
	{
		try
		{
			RegistryKey subKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
			try
			{
				// Bounds are written only in the Normal state, so a maximized window keeps its
				// last normal geometry while the state value is still updated.
				if (WindowState == FormWindowState.Normal)
				{
					subKey.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
					subKey.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
					subKey.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
					subKey.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
				}
				subKey.SetValue("FORM_STATE", (int)WindowState, RegistryValueKind.DWord);
			}
			finally
			{
				subKey?.Dispose();
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmAS0018.SaveAllSettings", ex);
		}
	}

	private void ProSearch()
	{
		try
		{
			Cursor = Cursors.WaitCursor;
			// Waits synchronously on the async call, so the window blocks until it returns.
			// Offline, a new service and repository are built on each call over the shared
			// connection provider.
			string tip = (QuatafenApiClient.Instance.IsLoggedIn ? QuatafenApiClient.Instance.GetAsLatestNoticeTipAsync().GetAwaiter().GetResult() : new AsInquiryService(new AsRepository(WinFormsDbConnectionProvider.Instance)).GetLatestNoticeTip());
			// A null tip shows as empty text.
			rtbTip.Text = tip?.Trim() ?? "";
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmAS0018.ProSearch", ex);
			// On failure the error is logged and shown, and the previous text stays in the box.
			MessageBox.Show("조회 오류: " + ex.Message, "공지사항", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		finally
		{
			// Restores the cursor even when the fetch throws.
			Cursor = Cursors.Default;
		}
	}

	private void btnSearch_Click(object sender, EventArgs e)
	{
		ProSearch();
	}

	private void btnClose_Click(object sender, EventArgs e)
	{
		Close();
	}

	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		// Returning true marks Esc and F6 as handled. All other keys go to the base handler.
		if (keyData != Keys.Escape)
		{
			if (keyData == Keys.F6)
			{
				ProSearch();
				return true;
			}
		}
		else
		{
			Close();
			return true;
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}

	public void ApplyFont()
	{
		string fontName = AppFontManager.FontName;
		float fontSize = AppFontManager.FontSize;
		FontStyle fontStyle = AppFontManager.FontBold ? FontStyle.Bold : FontStyle.Regular;
		// Each toolbar item, separator included, gets its own new Font.
		foreach (ToolStripItem item in tsMain.Items)
		{
			item.Font = new Font(fontName, fontSize, fontStyle);
		}
		// Tip text is 4 points larger than the app font, kept between 9 and 30. App sizes of 4, 12
		// and 28 give 9, 16 and 30.
		float tipSize = fontSize + 4f;
		if (tipSize < 9f)
		{
			tipSize = 9f;
		}
		if (tipSize > 30f)
		{
			tipSize = 30f;
		}
		rtbTip.Font = new Font("굴림", tipSize, FontStyle.Bold);
	}

	private int RegGetInt(RegistryKey rk, string name, int defaultVal)
	{
		// The value is parsed from its string form, so both DWord and numeric string entries are
		// read. Missing or unparsable values return the default.
		object value = rk.GetValue(name);
		if (value == null)
		{
			return defaultVal;
		}
		if (int.TryParse(value.ToString(), out var result))
		{
			return result;
		}
		return defaultVal;
	}

	private void InitializeComponent_Impl()
	{
		tsMain = new ToolStrip();
		btnSearch = new ToolStripButton();
		btnClose = new ToolStripButton();
		rtbTip = new RichTextBox();
		SuspendLayout();
		Text = "공지사항";
		// Same identifier that FormClosed passes to RemoveMenuTab.
		Tag = "FRMAS0018";
		Font = new Font("굴림", 10f, FontStyle.Bold);
		BackColor = Color.FromArgb(240, 242, 248);
		MinimumSize = new Size(700, 500);
		KeyPreview = true;
		ImeMode = ImeMode.Hangul;
		WindowState = FormWindowState.Normal;
		Size = new Size(900, 650);
		tsMain.BackColor = Color.FromArgb(51, 68, 100);
		tsMain.GripStyle = ToolStripGripStyle.Hidden;
		tsMain.Padding = new Padding(2, 0, 0, 0);
		tsMain.ImageScalingSize = new Size(20, 20);
		tsMain.Renderer = new DarkRenderer();
		ToolBarHelper.SetTsBtn(btnSearch, "조회(F6)", DrawIcon_Search(), ToolBarHelper.TbColorSearch);
		ToolBarHelper.SetTsBtn(btnClose, "종료(ESC)", DrawIcon_Close(), ToolBarHelper.TbColorClose);
		btnSearch.BackColor = Color.FromArgb(30, 100, 200);
		btnClose.BackColor = Color.FromArgb(140, 30, 30);
		tsMain.Items.AddRange(new ToolStripItem[3]
		{
			btnSearch,
			new ToolStripSeparator(),
			btnClose
		});
		rtbTip.Dock = DockStyle.Fill;
		rtbTip.Font = new Font("굴림", 14f, FontStyle.Bold);
		rtbTip.ForeColor = Color.FromArgb(0, 0, 0);
		rtbTip.BackColor = Color.White;
		rtbTip.BorderStyle = BorderStyle.None;
		rtbTip.ReadOnly = true;
		rtbTip.ScrollBars = RichTextBoxScrollBars.Vertical;
		rtbTip.Padding = new Padding(10);
		// The fill box is added before the toolbar, so the toolbar docks first at the top and the
		// box takes the remaining area.
		Controls.Add(rtbTip);
		Controls.Add(tsMain);
		ResumeLayout(false);
		PerformLayout();
	}

	/// <summary>
	/// Draws a 16x16 white magnifier on a transparent background: a circle near the top-left with a
	/// handle to the bottom-right. The bitmap goes to the search button.
	/// </summary>
	private Image DrawIcon_Search()
	{
		Bitmap bmp = new Bitmap(16, 16);
		Graphics g = Graphics.FromImage(bmp);
		try
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.Clear(Color.Transparent);
			Pen pen = new Pen(Color.White, 2f);
			try
			{
				g.DrawEllipse(pen, 1, 1, 9, 9);
				g.DrawLine(pen, 9, 9, 14, 14);
			}
			finally
			{
				pen?.Dispose();
			}
		}
		finally
		{
			g?.Dispose();
		}
		return bmp;
	}

	/// <summary>
	/// Draws two crossing white diagonals from (3,3) to (13,13) and from (13,3) to (3,13) for the
	/// close button.
	/// </summary>
	private Image DrawIcon_Close()
	{
		Bitmap bmp = new Bitmap(16, 16);
		Graphics g = Graphics.FromImage(bmp);
		try
		{
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.Clear(Color.Transparent);
			Pen pen = new Pen(Color.White, 2f);
			try
			{
				g.DrawLine(pen, 3, 3, 13, 13);
				g.DrawLine(pen, 13, 3, 3, 13);
			}
			finally
			{
				pen?.Dispose();
			}
		}
		finally
		{
			g?.Dispose();
		}
		return bmp;
	}

	/// <summary>
	/// Disposes the designer container when present, and the finally block always disposes the base
	/// form.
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
