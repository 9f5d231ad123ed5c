using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen;

public partial class frmDN1200 : Form
{
	private void AddLbl(Control parent, string text, int x, int y)
	{
		Label Lb = new Label
		{
			Text = text,
			Font = _lblFont,
			AutoSize = false,
			ForeColor = Color.FromArgb(30, 40, 60),
			TextAlign = ContentAlignment.MiddleCenter,
			BackColor = Color.White,
			BorderStyle = BorderStyle.FixedSingle
		};
		// The width is the measured text plus 14 px, so a 40 px caption gives a 54 px label.
		Lb.SetBounds(x, y, TextRenderer.MeasureText(text, _lblFont).Width + 14, 20);
		parent.Controls.Add(Lb);
	}

	/// <summary>
	/// Returns the header label so callers can move or retitle it later. The width is supplied by
	/// the caller rather than measured.
	/// </summary>
	private Label AddHdr(Control parent, string text, int x, int y, int w)
	{
		Label Lb = new Label
		{
			Text = text,
			Font = _lblFont,
			AutoSize = false,
			ForeColor = Color.FromArgb(50, 60, 80),
			TextAlign = ContentAlignment.MiddleCenter,
			BackColor = Color.FromArgb(214, 219, 227),
			BorderStyle = BorderStyle.FixedSingle
		};
		Lb.SetBounds(x, y, w, 22);
		parent.Controls.Add(Lb);
		return Lb;
	}

	private void AddMiniLbl(Control parent, string text, int x, int y)
	{
		Label Lb = new Label
		{
			Text = text,
			Font = _miniFont,
			AutoSize = false,
			ForeColor = Color.FromArgb(40, 50, 70),
			TextAlign = ContentAlignment.MiddleCenter,
			BackColor = Color.White,
			BorderStyle = BorderStyle.FixedSingle
		};
		// Mini labels use 12 px of padding and a fixed 18 px height. They are sized to their text
		// just as AddLbl does.
		Lb.SetBounds(x, y, TextRenderer.MeasureText(text, _miniFont).Width + 12, 18);
		parent.Controls.Add(Lb);
	}

	private static void StyleTb(TextBox tb, int x, int w, int y)
	{
		tb.SetBounds(x, y, w, 24);
		tb.Font = _tbFont;
		tb.BorderStyle = BorderStyle.FixedSingle;
		tb.BackColor = Color.White;
	}

	private static void StyleNum(TextBox tb, int x, int w, int y)
	{
		StyleTb(tb, x, w, y);
		tb.TextAlign = HorizontalAlignment.Right;
	}

	/// <summary>
	/// TabStop is turned off so that Tab skips the box. The pale background marks it as not
	/// editable.
	/// </summary>
	private static void LockBox(TextBox tb)
	{
		tb.ReadOnly = true;
		tb.TabStop = false;
		tb.BackColor = Color.FromArgb(245, 247, 252);
	}

	/// <summary>
	/// This matches LockBox but keeps the right alignment from StyleNum. It is meant for computed
	/// amounts the user cannot type into.
	/// </summary>
	private static void StyleMoney(TextBox tb, int x, int w, int y)
	{
		StyleNum(tb, x, w, y);
		tb.ReadOnly = true;
		tb.BackColor = Color.FromArgb(245, 247, 252);
		tb.TabStop = false;
	}

	private static void StyleCbo(ComboBox cbo, int x, int w, int y, bool editable = false)
	{
		cbo.SetBounds(x, y, w, 24);
		cbo.Font = _tbFont;
		// When not editable, the box uses DropDownList, so the user can only choose an existing
		// item and cannot type free text.
		cbo.DropDownStyle = (editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList);
	}

	/// <summary>
	/// Pick buttons are kept out of the tab order, so keyboard entry flows between the fields
	/// without stopping on them.
	/// </summary>
	private static void StylePick(Button b, int x, int y)
	{
		b.SetBounds(x, y, 30, 24);
		b.FlatStyle = FlatStyle.Flat;
		b.BackColor = Color.FromArgb(60, 80, 120);
		b.ForeColor = Color.White;
		b.TabStop = false;
	}

	private static void StyleFlatBtn(Button b, string text, int x, int y, int w)
	{
		b.SetBounds(x, y, w, 24);
		b.Text = text;
		b.FlatStyle = FlatStyle.Flat;
		b.BackColor = Color.FromArgb(80, 100, 140);
		b.ForeColor = Color.White;
		// A new Font is created on every call and is not disposed here.
		b.Font = new Font("굴림", 9f, FontStyle.Bold);
		b.TabStop = false;
	}

	private void ConfigGrid(DataGridView g, int rowH)
	{
		g.BackgroundColor = Color.White;
		g.BorderStyle = BorderStyle.None;
		g.RowHeadersVisible = false;
		// Users cannot add or delete rows directly. Rows are expected to be added and removed by
		// code only.
		g.AllowUserToAddRows = false;
		g.AllowUserToDeleteRows = false;
		g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		g.MultiSelect = false;
		// The grid as a whole is editable. Individual columns may still be made read-only
		// elsewhere.
		g.ReadOnly = false;
		g.Font = new Font("굴림", 10f, FontStyle.Bold);
		g.GridColor = Color.FromArgb(210, 215, 230);
		// With auto-sizing off, the widths given in NewCol are kept as they are. Content does not
		// widen the columns.
		g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
		// This must be false, or Windows visual styles override the header colours and font set
		// below.
		g.EnableHeadersVisualStyles = false;
		g.ColumnHeadersHeight = 28;
		g.RowTemplate.Height = rowH;
		DataGridViewCellStyle cs = g.ColumnHeadersDefaultCellStyle;
		cs.BackColor = Color.FromArgb(51, 68, 100);
		cs.ForeColor = Color.White;
		cs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
		cs.Alignment = DataGridViewContentAlignment.MiddleCenter;
		g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
	}

	private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
	{
		// Every alignment other than MiddleCenter and MiddleRight, including the top and bottom
		// variants, falls back to MiddleLeft.
		DataGridViewContentAlignment a = DataGridViewContentAlignment.MiddleLeft;
		switch (align)
		{
		case ContentAlignment.MiddleCenter:
			a = DataGridViewContentAlignment.MiddleCenter;
			break;
		case ContentAlignment.MiddleRight:
			a = DataGridViewContentAlignment.MiddleRight;
			break;
		}
		return new DataGridViewTextBoxColumn
		{
			HeaderText = text,
			Width = width,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = a,
				ForeColor = Color.Black
			}
		};
	}

	private DataGridViewComboBoxColumn NewGubunCombo(int width)
	{
		DataGridViewComboBoxColumn c = new DataGridViewComboBoxColumn
		{
			HeaderText = "구분",
			Width = width,
			FlatStyle = FlatStyle.Flat,
			DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton,
			DefaultCellStyle = new DataGridViewCellStyle
			{
				Alignment = DataGridViewContentAlignment.MiddleCenter,
				ForeColor = Color.Black
			}
		};
		// The column accepts only the values in GUBUN_ITEMS. A cell value outside that list raises
		// the grid's DataError event when it is displayed.
		c.Items.AddRange(GUBUN_ITEMS);
		return c;
	}

	private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
	{
		b.Text = txt;
		// AutoSize must be off, or the ToolStrip ignores the fixed 104x32 size on the next line.
		b.AutoSize = false;
		b.Size = new Size(104, 32);
		b.Image = icon;
		b.ImageAlign = ContentAlignment.MiddleLeft;
		b.TextAlign = ContentAlignment.MiddleRight;
		b.BackColor = bg;
		b.ForeColor = Color.White;
		b.Font = new Font("굴림", 10f, FontStyle.Bold);
		// The extra right padding keeps the right-aligned caption off the button edge, leaving the
		// icon on the left.
		b.Padding = new Padding(4, 0, 6, 0);
	}

	private static Image Ic(string letter)
	{
		// The letter is always centred in a fixed 20x20 area anchored at the top-left corner.
		Bitmap bmp = new Bitmap(20, 20);
		using Graphics g = Graphics.FromImage(bmp);
		g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
		using (Font f = new Font("굴림", 10f, FontStyle.Bold))
		{
			using StringFormat sf = new StringFormat
			{
				Alignment = StringAlignment.Center,
				LineAlignment = StringAlignment.Center
			};
			// Text is drawn in white only. The glyph shows against the coloured button background
			// set in SetTsBtn.
			g.DrawString(letter, f, Brushes.White, new RectangleF(0f, 0f, 20f, 20f), sf);
		}
		return bmp;
	}

	[DebuggerNonUserCode]
	protected override void Dispose(bool disposing)
	{
		// The try/finally makes base.Dispose run even if disposing the component container throws.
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
		// Synchronized locks on this form instance for each get and set. The backing field itself
		// carries no other guard.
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

	private ToolStripButton btnNappum
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnNappum;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			// The old control is detached before the new one is stored, so swapping in a
			// replacement never leaves the handler wired to a discarded control or attached twice.
			// The same pattern is used by every event-bearing property below.
			if (_btnNappum != null)
			{
				_btnNappum.Click -= btnNappum_Click;
			}
			_btnNappum = value;
			if (_btnNappum != null)
			{
				_btnNappum.Click += btnNappum_Click;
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
				// All three date boxes, YY, MM and DD, share ymd_KeyDown. Keys are therefore
				// handled the same way in each of them.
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
				// All three customer-name handlers are removed and added together, so the box
				// never ends up with only some of them attached.
				_txtCustNm.KeyDown -= txtCustNm_KeyDown;
				_txtCustNm.TextChanged -= txtCustNm_TextChanged;
				_txtCustNm.Enter -= txtCustNm_Enter;
			}
			_txtCustNm = value;
			if (_txtCustNm != null)
			{
				_txtCustNm.KeyDown += txtCustNm_KeyDown;
				_txtCustNm.TextChanged += txtCustNm_TextChanged;
				_txtCustNm.Enter += txtCustNm_Enter;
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
			// Controls without events store the field directly, since there are no handlers to
			// move across.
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

	private Button btnDealList
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnDealList;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnDealList != null)
			{
				_btnDealList.Click -= btnDealList_Click;
			}
			_btnDealList = value;
			if (_btnDealList != null)
			{
				_btnDealList.Click += btnDealList_Click;
			}
		}
	}

	private Button btnOrderCar
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnOrderCar;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnOrderCar != null)
			{
				_btnOrderCar.Click -= btnOrderCar_Click;
			}
			_btnOrderCar = value;
			if (_btnOrderCar != null)
			{
				_btnOrderCar.Click += btnOrderCar_Click;
			}
		}
	}

	private Button btnUnpubList
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnUnpubList;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnUnpubList != null)
			{
				_btnUnpubList.Click -= btnUnpubList_Click;
			}
			_btnUnpubList = value;
			if (_btnUnpubList != null)
			{
				_btnUnpubList.Click += btnUnpubList_Click;
			}
		}
	}

	private Button btnImportExcel
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _btnImportExcel;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_btnImportExcel != null)
			{
				_btnImportExcel.Click -= btnImportExcel_Click;
			}
			_btnImportExcel = value;
			if (_btnImportExcel != null)
			{
				_btnImportExcel.Click += btnImportExcel_Click;
			}
		}
	}

	private ComboBox cboJunNo
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboJunNo;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			if (_cboJunNo != null)
			{
				// The slip-number combo reacts both to selection changes and to key presses. Both
				// handlers move with the control when it is replaced.
				_cboJunNo.SelectedIndexChanged -= cboJunNo_SelectedIndexChanged;
				_cboJunNo.KeyDown -= cboJunNo_KeyDown;
			}
			_cboJunNo = value;
			if (_cboJunNo != null)
			{
				_cboJunNo.SelectedIndexChanged += cboJunNo_SelectedIndexChanged;
				_cboJunNo.KeyDown += cboJunNo_KeyDown;
			}
		}
	}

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
			_cboCenterCd = value;
		}
	}

	private ComboBox cboBuseCd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboBuseCd;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboBuseCd = value;
		}
	}

	private ComboBox cboSaCd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboSaCd;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboSaCd = value;
		}
	}

	private ComboBox cboCarCd
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboCarCd;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboCarCd = value;
		}
	}

	private TextBox txtTelNo1
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtTelNo1;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_txtTelNo1 = value;
		}
	}

	private TextBox txtTelNo2
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtTelNo2;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_txtTelNo2 = value;
		}
	}

	private TextBox txtFaxNo
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _txtFaxNo;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_txtFaxNo = value;
		}
	}

	private ComboBox cboMemo
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboMemo;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboMemo = value;
		}
	}

	private ComboBox cboMemo1
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboMemo1;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboMemo1 = value;
		}
	}

	private ComboBox cboDanGb
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		get
		{
			return _cboDanGb;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		set
		{
			_cboDanGb = value;
		}
	}
}
