using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.FileIO;

namespace SylaFen;

public partial class frmDN0020B : Form
{
	private void EaGa_LostFocus(object sender, EventArgs e)
	{
		try
		{
			TextBox tb = sender as TextBox;
			int idx = Array.IndexOf(_eaArr, tb);
			if (idx < 0)
			{
				return;
			}
			decimal val = NumD(tb.Text);
			tb.Text = FmtV(val, "###,###,##0");
			if (idx == 0)
			{
				if (val != 0m)
				{
					txtYula.Text = FmtV(100m, "###.#0");
				}
				if (NumD(txtBOXGAa.Text) == 0m)
				{
					txtBOXGAa.Text = FmtV(val, "###,###,##0");
				}
				string c1 = (txtCode1.Text ?? "").Trim();
				if (c1 == "90000" || c1 == "")
				{
					txtEAGAh.Text = FmtV(val + Math.Round(val * 0.03m), "###,###,##0");
				}
			}
			else if (val != 0m)
			{
				decimal eaGaA = NumD(txtEAGAa.Text);
				_yulArr[idx].Text = FmtV((val - eaGaA) / val * 100m, "###.#0");
				if (NumD(_boxArr[idx].Text) == 0m)
				{
					_boxArr[idx].Text = FmtV(val, "###,###,##0");
				}
				_perArr[idx].Text = FmtV(val - eaGaA, "###,###,##0");
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmDN0020B.EaGa_LostFocus", ex);
		}
	}

	private void Per_KeyDown(object sender, KeyEventArgs e)
	{
		try
		{
			if (e.KeyCode != Keys.Enter)
			{
				return;
			}
			TextBox tb = sender as TextBox;
			int idx = Array.IndexOf(_perArr, tb);
			if (idx >= 1)
			{
				decimal eaGaB = NumD(txtEAGAb.Text);
				decimal per = NumD(tb.Text);
				if (eaGaB != 0m)
				{
					decimal add = ((idx == 1) ? Math.Truncate(eaGaB * per / 100m) : (eaGaB * per / 100m));
					_eaArr[idx].Text = FmtV(eaGaB + add, "###,###,##0");
				}
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmDN0020B.Per_KeyDown", ex);
		}
	}

	private void RecalcRatesOnLoad()
	{
		if (_boxArr == null)
		{
			return;
		}
		try
		{
			decimal box0 = NumD(txtBOXGAa.Text);
			txtBYula.Text = ((box0 != 0m) ? FmtV(box0 / box0 * 100m, "###,##0.#0") : "");
			for (int i = 1; i <= 7; i++)
			{
				decimal box = NumD(_boxArr[i].Text);
				_byulArr[i].Text = ((box != 0m) ? FmtV((box - box0) / box * 100m, "###,##0.#0") : "");
			}
			decimal ea0 = NumD(txtEAGAa.Text);
			txtYula.Text = ((ea0 != 0m) ? FmtV(ea0 / ea0 * 100m, "###,##0.#0") : "");
			for (int j = 1; j <= 7; j++)
			{
				decimal ea = NumD(_eaArr[j].Text);
				_yulArr[j].Text = ((ea != 0m) ? FmtV((ea - ea0) / ea * 100m, "###,##0.#0") : "");
				_perArr[j].Text = ((ea != 0m) ? FmtV(ea - ea0, "###,###,##0") : "");
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log("frmDN0020B.RecalcRatesOnLoad", ex);
		}
	}

	private static decimal NumD(string s)
	{
		if (string.IsNullOrEmpty(s))
		{
			return 0m;
		}
		if (decimal.TryParse(s.Replace(",", "").Trim(), out var result))
		{
			return result;
		}
		return 0m;
	}

	private static string FmtV(decimal v, string mask)
	{
		return Strings.Format(v, mask);
	}

	private static Label AddLbl(Control parent, string text, int x, int y, int w)
	{
		Label label = new Label
		{
			Text = text,
			Location = new Point(x, y + 1),
			Size = new Size(w, 22),
			TextAlign = ContentAlignment.MiddleRight,
			Font = new Font("굴림", 10f, FontStyle.Bold)
		};
		parent.Controls.Add(label);
		return label;
	}

	private static void SyncComboIndex(ComboBox source, ComboBox target)
	{
		if (source.SelectedIndex >= 0 && source.SelectedIndex < target.Items.Count)
		{
			target.SelectedIndex = source.SelectedIndex;
		}
	}

	private static Bitmap DrawIcon_Search()
	{
		Bitmap bitmap = new Bitmap(16, 16);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			using Pen pen = new Pen(Color.White, 1.5f);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.DrawEllipse(pen, 2, 2, 8, 8);
			graphics.DrawLine(pen, 9, 9, 13, 13);
		}
		return bitmap;
	}

	private static Bitmap DrawIcon_New()
	{
		Bitmap bitmap = new Bitmap(16, 16);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			using Pen pen = new Pen(Color.White, 2f);
			graphics.DrawLine(pen, 8, 3, 8, 13);
			graphics.DrawLine(pen, 3, 8, 13, 8);
		}
		return bitmap;
	}

	private static Bitmap DrawIcon_Save()
	{
		Bitmap bitmap = new Bitmap(16, 16);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			using SolidBrush brush = new SolidBrush(Color.White);
			graphics.FillRectangle(brush, 2, 2, 12, 12);
			graphics.FillRectangle(Brushes.DarkBlue, 5, 2, 6, 5);
			graphics.FillRectangle(Brushes.DarkBlue, 4, 9, 8, 4);
		}
		return bitmap;
	}

	private static Bitmap DrawIcon_Delete()
	{
		Bitmap bitmap = new Bitmap(16, 16);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			using Pen pen = new Pen(Color.Tomato, 2f);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.DrawLine(pen, 3, 3, 13, 13);
			graphics.DrawLine(pen, 13, 3, 3, 13);
		}
		return bitmap;
	}

	private static Bitmap DrawIcon_Print()
	{
		Bitmap bitmap = new Bitmap(16, 16);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			using SolidBrush brush = new SolidBrush(Color.White);
			graphics.FillRectangle(brush, 3, 1, 10, 4);
			graphics.FillRectangle(brush, 1, 5, 14, 6);
			graphics.FillRectangle(brush, 4, 11, 8, 4);
		}
		return bitmap;
	}

	private static Bitmap DrawIcon_Excel()
	{
		Bitmap bitmap = new Bitmap(16, 16);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.Clear(Color.FromArgb(33, 115, 70));
			using Font font = new Font("굴림", 9f, FontStyle.Bold);
			graphics.DrawString("X", font, Brushes.White, 2f, 0f);
		}
		return bitmap;
	}

	private static Bitmap DrawIcon_Close()
	{
		Bitmap bitmap = new Bitmap(16, 16);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			using Pen pen = new Pen(Color.White, 2f);
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.DrawLine(pen, 4, 4, 12, 12);
			graphics.DrawLine(pen, 12, 4, 4, 12);
		}
		return bitmap;
	}

	private static double Val(string s)
	{
		double result = 0.0;
		double.TryParse(s, out result);
		return result;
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

	private ToolStripButton btnNew
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnNew;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnNew != null)
			{
				_btnNew.Click -= btnNew_Click;
			}
			_btnNew = value;
			if (_btnNew != null)
			{
				_btnNew.Click += btnNew_Click;
			}
		}
	}

	private ToolStripButton btnSave
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnSave;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnSave != null)
			{
				_btnSave.Click -= btnSave_Click;
			}
			_btnSave = value;
			if (_btnSave != null)
			{
				_btnSave.Click += btnSave_Click;
			}
		}
	}

	private ToolStripButton btnDelete
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnDelete;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnDelete != null)
			{
				_btnDelete.Click -= btnDelete_Click;
			}
			_btnDelete = value;
			if (_btnDelete != null)
			{
				_btnDelete.Click += btnDelete_Click;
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

	private TextBox txtSearchNm
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtSearchNm;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_txtSearchNm != null)
			{
				_txtSearchNm.KeyDown -= txtSearchNm_KeyDown;
			}
			_txtSearchNm = value;
			if (_txtSearchNm != null)
			{
				_txtSearchNm.KeyDown += txtSearchNm_KeyDown;
			}
		}
	}

	private ComboBox cboSCD1
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboSCD1;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboSCD1 = value;
		}
	}

	private ComboBox cboSNm1
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboSNm1;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_cboSNm1 != null)
			{
				_cboSNm1.SelectedIndexChanged -= cboSNm1_SelectedIndexChanged;
			}
			_cboSNm1 = value;
			if (_cboSNm1 != null)
			{
				_cboSNm1.SelectedIndexChanged += cboSNm1_SelectedIndexChanged;
			}
		}
	}

	private ComboBox cboStopGb
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboStopGb;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboStopGb = value;
		}
	}

	private ComboBox cboCustCd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboCustCd;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboCustCd = value;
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
			if (_txtCustCd != null)
			{
				_txtCustCd.KeyDown -= txtCustCd_KeyDown;
			}
			_txtCustCd = value;
			if (_txtCustCd != null)
			{
				_txtCustCd.KeyDown += txtCustCd_KeyDown;
			}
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

	private ComboBox cboSearchOrGb
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboSearchOrGb;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboSearchOrGb = value;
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
			if (_dgv != null)
			{
				_dgv.CellClick -= dgv_CellClick;
			}
			_dgv = value;
			if (_dgv != null)
			{
				_dgv.CellClick += dgv_CellClick;
			}
		}
	}

	private TextBox txtJpCd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtJpCd;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_txtJpCd != null)
			{
				_txtJpCd.KeyDown -= txtJpCd_KeyDown;
			}
			_txtJpCd = value;
			if (_txtJpCd != null)
			{
				_txtJpCd.KeyDown += txtJpCd_KeyDown;
			}
		}
	}

	private ComboBox cboSilsa
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboSilsa;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboSilsa = value;
		}
	}

	private ComboBox cboVat
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboVat;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboVat = value;
		}
	}

	private ComboBox cboStop
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboStop;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboStop = value;
		}
	}

	private ComboBox cboOrGb
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboOrGb;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboOrGb = value;
		}
	}

	private ComboBox cboSuGbCd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboSuGbCd;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboSuGbCd = value;
		}
	}

	private ComboBox cboSuGbNm
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboSuGbNm;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_cboSuGbNm != null)
			{
				_cboSuGbNm.SelectedIndexChanged -= cboSuGbNm_SelectedIndexChanged;
			}
			_cboSuGbNm = value;
			if (_cboSuGbNm != null)
			{
				_cboSuGbNm.SelectedIndexChanged += cboSuGbNm_SelectedIndexChanged;
			}
		}
	}

	private ComboBox cboDSCD
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboDSCD;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboDSCD = value;
		}
	}

	private ComboBox cboDSNM
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboDSNM;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_cboDSNM != null)
			{
				_cboDSNM.SelectedIndexChanged -= cboDSNM_SelectedIndexChanged;
			}
			_cboDSNM = value;
			if (_cboDSNM != null)
			{
				_cboDSNM.SelectedIndexChanged += cboDSNM_SelectedIndexChanged;
			}
		}
	}

	private ComboBox cboJSCD
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboJSCD;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboJSCD = value;
		}
	}

	private ComboBox cboJSNM
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboJSNM;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_cboJSNM != null)
			{
				_cboJSNM.SelectedIndexChanged -= cboJSNM_SelectedIndexChanged;
			}
			_cboJSNM = value;
			if (_cboJSNM != null)
			{
				_cboJSNM.SelectedIndexChanged += cboJSNM_SelectedIndexChanged;
			}
		}
	}

	private ComboBox cboSSCD
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboSSCD;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboSSCD = value;
		}
	}

	private ComboBox cboSSNM
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboSSNM;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_cboSSNM != null)
			{
				_cboSSNM.SelectedIndexChanged -= cboSSNM_SelectedIndexChanged;
			}
			_cboSSNM = value;
			if (_cboSSNM != null)
			{
				_cboSSNM.SelectedIndexChanged += cboSSNM_SelectedIndexChanged;
			}
		}
	}

	private ComboBox cboPCD1
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboPCD1;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboPCD1 = value;
		}
	}
}
