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
	private bool _formShown;

	private ToolStrip _tsMain;

	private ToolStripButton _btnSearch;

	private ToolStripButton _btnClose;

	private RichTextBox _rtbTip;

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

	public frmAS0018()
	{
		InitializeComponent();
		InitializeComponent_Impl();
		Load += new EventHandler(frmAS0018_Load);
		Shown += new EventHandler(frmAS0018_Shown);
		Resize += new EventHandler(frmAS0018_Resize);
		FormClosed += new FormClosedEventHandler(frmAS0018_FormClosed);
	}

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
			RegistryKey subKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
			try
			{
				if (subKey == null)
				{
					return;
				}
				int num = RegGetInt(subKey, "FORM_LEFT", 100);
				int num2 = RegGetInt(subKey, "FORM_TOP", 100);
				int num3 = RegGetInt(subKey, "FORM_WIDTH", 900);
				int num4 = RegGetInt(subKey, "FORM_HEIGHT", 650);
				// Stored sizes below the form's MinimumSize of 700x500 fall back to the 900x650
				// default rather than being clamped up to the minimum.
				if (num3 < 700)
				{
					num3 = 900;
				}
				if (num4 < 500)
				{
					num4 = 650;
				}
				Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
				// A left edge past the working width minus 200 pixels would leave too little of
				// the window on screen to grab, so it falls back to 100. With a 1920-wide work
				// area, any stored left above 1720 becomes 100.
				if (num < 0 || num > workingArea.Width - 200)
				{
					num = 100;
				}
				if (num2 < 0 || num2 > workingArea.Height - 200)
				{
					num2 = 100;
				}
				// Bounds are applied before the window state so that a maximized window still has
				// a sensible normal size to restore to.
				SetBounds(num, num2, num3, num4);
				int num5 = RegGetInt(subKey, "FORM_STATE", 0);
				if (num5 == (int)FormWindowState.Maximized)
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
			Exception ex2 = ex;
			ErrorLogger.Log("frmAS0018.RestoreSettings", ex2);
		}
	}

	private void frmAS0018_Resize(object sender, EventArgs e)
	{
		// Resize fires while the constructor and Load set the size and state. Saving is held off
		// until Shown, so the values just read are not written back mid-restore. Minimized sizes
		// are never stored.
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
				// Position and size are written only in the normal state, so a maximized window
				// keeps the last normal bounds in the registry and the next opening restores to
				// those.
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
			Exception ex2 = ex;
			ErrorLogger.Log("frmAS0018.SaveAllSettings", ex2);
		}
	}

	private void ProSearch()
	{
		try
		{
			Cursor = Cursors.WaitCursor;
			// When signed in, the tip comes from the online service and the async call is blocked
			// on synchronously. Otherwise it is read from the local database. The UI thread waits
			// either way, hence the wait cursor.
			string text = (QuatafenApiClient.Instance.IsLoggedIn ? QuatafenApiClient.Instance.GetAsLatestNoticeTipAsync().GetAwaiter().GetResult() : new AsInquiryService(new AsRepository((IDbConnectionProvider)WinFormsDbConnectionProvider.Instance)).GetLatestNoticeTip());
			// A null result shows as an empty box, not an error.
			rtbTip.Text = text?.Trim() ?? "";
		}
		catch (Exception ex)
		{
			Exception ex2 = ex;
			ErrorLogger.Log("frmAS0018.ProSearch", ex2);
			// A failed lookup is both logged and shown to the user. The previous tip text stays in
			// the box.
			MessageBox.Show("조회 오류: " + ex2.Message, "공지사항", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		finally
		{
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

	/// <summary>
	/// These keys are handled here so they work whichever control has focus. KeyPreview is also set
	/// on the form.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		// Escape and F6 are consumed by returning true. Any other key goes on to the base
		// handling.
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
		foreach (ToolStripItem item in tsMain.Items)
		{
			// Each item gets its own Font instance.
			item.Font = new Font(fontName, fontSize, fontStyle);
		}
		// The tip text is drawn 4 points larger than the application font and kept between 9 and
		// 30. A 12pt app font gives 16pt, a 4pt one gives 9pt.
		float num = fontSize + 4f;
		if (num < 9f)
		{
			num = 9f;
		}
		if (num > 30f)
		{
			num = 30f;
		}
		rtbTip.Font = new Font("굴림", num, FontStyle.Bold);
	}

	/// <summary>
	/// Missing or non-numeric values yield the default. Values are parsed from their string form,
	/// so DWord and numeric string values both read.
	/// </summary>
	private int RegGetInt(RegistryKey rk, string name, int defaultVal)
	{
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
		// This tag matches the key that FormClosed passes to RemoveMenuTab on the parent window.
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
		// The fill-docked box is added before the toolbar. Docking is laid out from the last
		// control added, so the toolbar claims the top first and the box fills what remains.
		Controls.Add(rtbTip);
		Controls.Add(tsMain);
		ResumeLayout(false);
		PerformLayout();
	}

	private Image DrawIcon_Search()
	{
		// The bitmap is returned to the caller undisposed, while the Graphics and Pen used to draw
		// it are disposed here.
		Bitmap val = new Bitmap(16, 16);
		Graphics val2 = Graphics.FromImage(val);
		try
		{
			val2.SmoothingMode = SmoothingMode.AntiAlias;
			val2.Clear(Color.Transparent);
			Pen val3 = new Pen(Color.White, 2f);
			try
			{
				val2.DrawEllipse(val3, 1, 1, 9, 9);
				val2.DrawLine(val3, 9, 9, 14, 14);
			}
			finally
			{
				val3?.Dispose();
			}
		}
		finally
		{
			val2?.Dispose();
		}
		return val;
	}

	private Image DrawIcon_Close()
	{
		Bitmap val = new Bitmap(16, 16);
		Graphics val2 = Graphics.FromImage(val);
		try
		{
			val2.SmoothingMode = SmoothingMode.AntiAlias;
			val2.Clear(Color.Transparent);
			Pen val3 = new Pen(Color.White, 2f);
			try
			{
				val2.DrawLine(val3, 3, 3, 13, 13);
				val2.DrawLine(val3, 13, 3, 3, 13);
			}
			finally
			{
				val3?.Dispose();
			}
		}
		finally
		{
			val2?.Dispose();
		}
		return val;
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
}
