using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SylaFen;

namespace SylaFen
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class frmCAR2100Q : System.Windows.Forms.Form
	{
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			// The finally block makes base.Dispose run even if disposing the designer components
			// throws.
			try
			{
				// components stays null when no designer component was created, so the check
				// guards that case. It also skips the release when called from a finalizer
				// (disposing false).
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

		//Windows Form 디자이너에 필요합니다.
		private System.ComponentModel.IContainer components = null;
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{

		}

		#region 입력 폼 스타일 헬퍼(MMM/SSS 공통배경)
		private static void StyleMoney(TextBox tb, int x, int y, int w)
		{
			tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle;
			// Money boxes are right-aligned so that amounts line up by digit.
			tb.BackColor = Color.White; tb.TextAlign = HorizontalAlignment.Right;
		}
		private static void StyleSum(TextBox tb, int x, int y, int w)
		{
			tb.SetBounds(x, y, w, 24); tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle;
			// Sum boxes are read-only and use a pale yellow background, which sets them apart from
			// the white money boxes the user types into.
			tb.BackColor = Color.FromArgb(255, 252, 225); tb.TextAlign = HorizontalAlignment.Right;
			tb.ReadOnly = true;
		}
		private static void StyleCbo(ComboBox cbo, int x, int y, int w)
		{
			cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont;
			// DropDownList only accepts values from the item list, so typed text is never stored.
			cbo.DropDownStyle = ComboBoxStyle.DropDownList;
		}
		/// <summary>코드 콤보(Edit) — 편집형(직접입력 허용).</summary>
		private static void StyleCboEdit(ComboBox cbo, int x, int y, int w)
		{
			cbo.SetBounds(x, y, w, 24); cbo.Font = _tbFont;
			// DropDown accepts typed text, so the combo's Text can hold a value that is not among
			// its items.
			cbo.DropDownStyle = ComboBoxStyle.DropDown;
		}
		#endregion

		private void ConfigGrid(DataGridView g, int rowH)
		{
			g.BackgroundColor = Color.White;
			g.BorderStyle = BorderStyle.None;
			g.RowHeadersVisible = false;
			// The grid is display-only: no add row, no deletion, no in-cell editing, and one full
			// row selected at a time.
			g.AllowUserToAddRows = false;
			g.AllowUserToDeleteRows = false;
			g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			g.MultiSelect = false;
			g.ReadOnly = true;
			g.Font = new Font("굴림", 10f, FontStyle.Bold);
			g.GridColor = Color.FromArgb(210, 215, 230);
			// With auto-sizing off, columns keep the width passed to NewCol.
			g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
			// Header visual styles are turned off so that the custom header back and fore colours
			// below take effect instead of the system theme.
			g.EnableHeadersVisualStyles = false;
			g.ColumnHeadersHeight = 28;
			// The template height only applies to rows added after this call. Rows already in the
			// grid keep their height.
			g.RowTemplate.Height = rowH;
			var hs = g.ColumnHeadersDefaultCellStyle;
			hs.BackColor = Color.FromArgb(51, 68, 100);
			hs.ForeColor = Color.White;
			// The header font comes from AppFontManager and replaces the grid font for the header
			// row only.
			hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
			hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
			g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
		}

		private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
		{
			// Only MiddleRight and MiddleCenter are carried over. Every other ContentAlignment,
			// including the Top and Bottom variants, becomes MiddleLeft.
			var a = align == ContentAlignment.MiddleRight ? DataGridViewContentAlignment.MiddleRight
				  : align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter
				  : DataGridViewContentAlignment.MiddleLeft;
			return new DataGridViewTextBoxColumn
			{
				HeaderText = text,
				Width = width,
				DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black }
			};
		}

		#region 툴바 버튼 / 아이콘 헬퍼
		private System.Windows.Forms.ToolStrip _tsMain;
		private System.Windows.Forms.ToolStrip tsMain
		{
			get { return this._tsMain; }
			set { this._tsMain = value; }
		}

		// Auto-Wired Event Handlers
		private ToolStripButton _btnSearch;
		private ToolStripButton btnSearch
		{
			get { return this._btnSearch; }
			set
			{
				// Unhooking the old button before storing the new one keeps a handler from staying
				// attached to a replaced button. It also keeps btnSearch_Click from firing twice
				// when the same button is assigned again. The other toolbar properties follow the
				// same pattern.
				if (this._btnSearch != null) this._btnSearch.Click -= this.btnSearch_Click;
				this._btnSearch = value;
				if (this._btnSearch != null) this._btnSearch.Click += this.btnSearch_Click;
			}
		}
		private ToolStripButton _btnNew;
		private ToolStripButton btnNew
		{
			get { return this._btnNew; }
			set
			{
				if (this._btnNew != null) this._btnNew.Click -= this.btnNew_Click;
				this._btnNew = value;
				if (this._btnNew != null) this._btnNew.Click += this.btnNew_Click;
			}
		}
		private ToolStripButton _btnSave;
		private ToolStripButton btnSave
		{
			get { return this._btnSave; }
			set
			{
				if (this._btnSave != null) this._btnSave.Click -= this.btnSave_Click;
				this._btnSave = value;
				if (this._btnSave != null) this._btnSave.Click += this.btnSave_Click;
			}
		}
		private ToolStripButton _btnDelete;
		private ToolStripButton btnDelete
		{
			get { return this._btnDelete; }
			set
			{
				if (this._btnDelete != null) this._btnDelete.Click -= this.btnDelete_Click;
				this._btnDelete = value;
				if (this._btnDelete != null) this._btnDelete.Click += this.btnDelete_Click;
			}
		}
		private ToolStripButton _btnTukga;
		private ToolStripButton btnTukga
		{
			get { return this._btnTukga; }
			set
			{
				if (this._btnTukga != null) this._btnTukga.Click -= this.btnTukga_Click;
				this._btnTukga = value;
				if (this._btnTukga != null) this._btnTukga.Click += this.btnTukga_Click;
			}
		}
		private ToolStripButton _btnPrint;
		private ToolStripButton btnPrint
		{
			get { return this._btnPrint; }
			set
			{
				if (this._btnPrint != null) this._btnPrint.Click -= this.btnPrint_Click;
				this._btnPrint = value;
				if (this._btnPrint != null) this._btnPrint.Click += this.btnPrint_Click;
			}
		}
		private ToolStripButton _btnExcel;
		private ToolStripButton btnExcel
		{
			get { return this._btnExcel; }
			set
			{
				if (this._btnExcel != null) this._btnExcel.Click -= this.btnExcel_Click;
				this._btnExcel = value;
				if (this._btnExcel != null) this._btnExcel.Click += this.btnExcel_Click;
			}
		}
		private ToolStripButton _btnSettings;
		private ToolStripButton btnSettings
		{
			get { return this._btnSettings; }
			set
			{
				if (this._btnSettings != null) this._btnSettings.Click -= this.btnSettings_Click;
				this._btnSettings = value;
				if (this._btnSettings != null) this._btnSettings.Click += this.btnSettings_Click;
			}
		}
		private ToolStripButton _btnClose;
		private ToolStripButton btnClose
		{
			get { return this._btnClose; }
			set
			{
				if (this._btnClose != null) this._btnClose.Click -= this.btnClose_Click;
				this._btnClose = value;
				if (this._btnClose != null) this._btnClose.Click += this.btnClose_Click;
			}
		}
		private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
		{
			// AutoSize must be false, or the 96x32 Size is replaced by the size computed from the
			// text and image.
			b.Text = txt; b.AutoSize = false; b.Size = new Size(96, 32); b.Image = icon;
			// The image is placed on the left and the text on the right, both inside the 4px left
			// and 6px right padding.
			b.ImageAlign = ContentAlignment.MiddleLeft; b.TextAlign = ContentAlignment.MiddleRight;
			b.BackColor = bg; b.ForeColor = Color.White;
			b.Font = new Font("굴림", 10f, FontStyle.Bold); b.Padding = new Padding(4, 0, 6, 0);
		}
		/// <summary>
		/// Every call creates a new 20x20 bitmap that the caller owns and never shares. The letter
		/// is drawn in white, so it only shows on a coloured button background such as the one set
		/// by SetTsBtn.
		/// </summary>
		private static Image Ic(string letter)
		{
			var bmp = new Bitmap(20, 20);
			// The Graphics, Font and StringFormat are disposed here. The returned bitmap is not
			// disposed.
			using (Graphics g = Graphics.FromImage(bmp)) { g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias; g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit; using (var f = new Font("굴림", 10f, FontStyle.Bold)) using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center }) g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf); }
			return bmp;
		}
		#endregion

		#region 폼 입력컨트롤 Properties
		private TextBox _txtYY;
		private TextBox txtYY
		{
			get { return this._txtYY; }
			set
			{
				// The year, month and day boxes share the single date_KeyDown handler. That
				// handler receives the particular box as the event sender.
				if (this._txtYY != null) this._txtYY.KeyDown -= this.date_KeyDown;
				this._txtYY = value;
				if (this._txtYY != null) this._txtYY.KeyDown += this.date_KeyDown;
			}
		}
		private TextBox _txtMM;
		private TextBox txtMM
		{
			get { return this._txtMM; }
			set
			{
				if (this._txtMM != null) this._txtMM.KeyDown -= this.date_KeyDown;
				this._txtMM = value;
				if (this._txtMM != null) this._txtMM.KeyDown += this.date_KeyDown;
			}
		}
		private TextBox _txtDD;
		private TextBox txtDD
		{
			get { return this._txtDD; }
			set
			{
				if (this._txtDD != null) this._txtDD.KeyDown -= this.date_KeyDown;
				this._txtDD = value;
				if (this._txtDD != null) this._txtDD.KeyDown += this.date_KeyDown;
			}
		}
		private ComboBox _cboCust;
		private ComboBox cboCust
		{
			get { return this._cboCust; }
			set
			{
				// Only KeyDown is hooked here. Selection changes on the customer combo raise no
				// handler through this property.
				if (this._cboCust != null) this._cboCust.KeyDown -= this.cboCust_KeyDown;
				this._cboCust = value;
				if (this._cboCust != null) this._cboCust.KeyDown += this.cboCust_KeyDown;
			}
		}
		private ComboBox _cboCode;
		private ComboBox cboCode
		{
			get { return this._cboCode; }
			set
			{
				// Assigning this combo hooks no events, so replacing it needs no unhooking.
				this._cboCode = value;
			}
		}
		private Button _btnPickCust;
		private Button btnPickCust
		{
			get { return _btnPickCust; }
			set
			{
				if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
				_btnPickCust = value;
				if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
			}
		}

		private ComboBox _cboDanGb;
		private ComboBox cboDanGb
		{
			get { return this._cboDanGb; }
			set
			{
				// Like cboCode, this combo has no event wired through its property.
				this._cboDanGb = value;
			}
		}

		private ComboBox _cboJUNNO;
		private ComboBox cboJUNNO
		{
			get { return this._cboJUNNO; }
			set
			{
				if (this._cboJUNNO != null) this._cboJUNNO.KeyDown -= this.cboJUNNO_KeyDown;
				this._cboJUNNO = value;
				if (this._cboJUNNO != null) this._cboJUNNO.KeyDown += this.cboJUNNO_KeyDown;
			}
		}
		private ComboBox _cboCENTER;
		private ComboBox cboCENTER
		{
			get { return this._cboCENTER; }
			set { this._cboCENTER = value; }
		}
		private ComboBox _cboBuse;
		private ComboBox cboBuse
		{
			get { return this._cboBuse; }
			set { this._cboBuse = value; }
		}
		private ComboBox _cboSacd;
		private ComboBox cboSacd
		{
			get { return this._cboSacd; }
			set { this._cboSacd = value; }
		}
		private TextBox _txtJpCd;
		private TextBox txtJpCd
		{
			get { return this._txtJpCd; }
			set { this._txtJpCd = value; }
		}
		private TextBox _txtJEPUM;
		private TextBox txtJEPUM
		{
			get { return this._txtJEPUM; }
			set
			{
				if (this._txtJEPUM != null) this._txtJEPUM.KeyDown -= this.txtJEPUM_KeyDown;
				this._txtJEPUM = value;
				if (this._txtJEPUM != null) this._txtJEPUM.KeyDown += this.txtJEPUM_KeyDown;
			}
		}
		private Button _btnPickJp;
		private Button btnPickJp
		{
			get { return _btnPickJp; }
			set
			{
				if (_btnPickJp != null) _btnPickJp.Click -= btnPickJp_Click;
				_btnPickJp = value;
				if (_btnPickJp != null) _btnPickJp.Click += btnPickJp_Click;
			}
		}
		private TextBox _txtUNIT;
		private TextBox txtUNIT
		{
			get { return this._txtUNIT; }
			set { this._txtUNIT = value; }
		}
		private TextBox _txtJpDanwi;
		private TextBox txtJpDanwi
		{
			get { return this._txtJpDanwi; }
			set { this._txtJpDanwi = value; }
		}
		private ComboBox _cboDANWI;
		private ComboBox cboDANWI
		{
			get { return this._cboDANWI; }
			set { this._cboDANWI = value; }
		}
		private ComboBox _cboGUBUN;
		private ComboBox cboGUBUN
		{
			get { return this._cboGUBUN; }
			set { this._cboGUBUN = value; }
		}
		private TextBox _txtCnt;
		private TextBox txtCnt
		{
			get { return this._txtCnt; }
			set { this._txtCnt = value; }
		}
		private TextBox _txtBoxQty;
		private TextBox txtBoxQty
		{
			get { return this._txtBoxQty; }
			set
			{
				// The box and piece quantity, total quantity, price, amount and VAT boxes each
				// hook their own KeyDown handler. Reassigning one moves that handler to the new
				// box.
				if (this._txtBoxQty != null) this._txtBoxQty.KeyDown -= this.txtBoxQty_KeyDown;
				this._txtBoxQty = value;
				if (this._txtBoxQty != null) this._txtBoxQty.KeyDown += this.txtBoxQty_KeyDown;
			}
		}
		private TextBox _txtEaQty;
		private TextBox txtEaQty
		{
			get { return this._txtEaQty; }
			set
			{
				if (this._txtEaQty != null) this._txtEaQty.KeyDown -= this.txtEaQty_KeyDown;
				this._txtEaQty = value;
				if (this._txtEaQty != null) this._txtEaQty.KeyDown += this.txtEaQty_KeyDown;
			}
		}
		private TextBox _txtTotQty;
		private TextBox txtTotQty
		{
			get { return this._txtTotQty; }
			set
			{
				if (this._txtTotQty != null) this._txtTotQty.KeyDown -= this.txtTotQty_KeyDown;
				this._txtTotQty = value;
				if (this._txtTotQty != null) this._txtTotQty.KeyDown += this.txtTotQty_KeyDown;
			}
		}
		private TextBox _txtIBGa;
		private TextBox txtIBGa
		{
			get { return this._txtIBGa; }
			set { this._txtIBGa = value; }
		}
		private TextBox _txtBoxGa;
		private TextBox txtBoxGa
		{
			get { return this._txtBoxGa; }
			set
			{
				if (this._txtBoxGa != null) this._txtBoxGa.KeyDown -= this.txtBoxGa_KeyDown;
				this._txtBoxGa = value;
				if (this._txtBoxGa != null) this._txtBoxGa.KeyDown += this.txtBoxGa_KeyDown;
			}
		}
		private TextBox _txtEaGa;
		private TextBox txtEaGa
		{
			get { return this._txtEaGa; }
			set
			{
				if (this._txtEaGa != null) this._txtEaGa.KeyDown -= this.txtEaGa_KeyDown;
				this._txtEaGa = value;
				if (this._txtEaGa != null) this._txtEaGa.KeyDown += this.txtEaGa_KeyDown;
			}
		}
		private TextBox _txtAMT;
		private TextBox txtAMT
		{
			get { return this._txtAMT; }
			set
			{
				if (this._txtAMT != null) this._txtAMT.KeyDown -= this.txtAMT_KeyDown;
				this._txtAMT = value;
				if (this._txtAMT != null) this._txtAMT.KeyDown += this.txtAMT_KeyDown;
			}
		}
		private TextBox _txtVAT;
		private TextBox txtVAT
		{
			get { return this._txtVAT; }
			set
			{
				if (this._txtVAT != null) this._txtVAT.KeyDown -= this.txtVAT_KeyDown;
				this._txtVAT = value;
				if (this._txtVAT != null) this._txtVAT.KeyDown += this.txtVAT_KeyDown;
			}
		}
		private TextBox txtHAP
		{
			get { return this._txtHAP; }
			set
			{
				if (this._txtHAP != null) this._txtHAP.KeyDown -= this.txtHAP_KeyDown;
				this._txtHAP = value;
				if (this._txtHAP != null) this._txtHAP.KeyDown += this.txtHAP_KeyDown;
			}
		}
		private TextBox txtVatGb
		{
			get { return this._txtVatGb; }
			set { this._txtVatGb = value; }
		}
		private TextBox txtYul
		{
			get { return this._txtYul; }
			set { this._txtYul = value; }
		}
		private TextBox txtMEMO
		{
			get { return this._txtMEMO; }
			set
			{
				if (this._txtMEMO != null) this._txtMEMO.KeyDown -= this.txtMEMO_KeyDown;
				this._txtMEMO = value;
				if (this._txtMEMO != null) this._txtMEMO.KeyDown += this.txtMEMO_KeyDown;
			}
		}
		private Button btnAdd
		{
			get { return this._btnAdd; }
			set
			{
				if (this._btnAdd != null) this._btnAdd.Click -= this.btnAdd_Click;
				this._btnAdd = value;
				if (this._btnAdd != null) this._btnAdd.Click += this.btnAdd_Click;
			}
		}
		private DataGridView dgv
		{
			get { return this._dgv; }
			set
			{
				if (this._dgv != null) this._dgv.KeyDown -= this.dgv_KeyDown;
				this._dgv = value;
				if (this._dgv != null) this._dgv.KeyDown += this.dgv_KeyDown;
			}
		}
		private TextBox txtCash
		{
			get { return this._txtCash; }
			set { this._txtCash = value; }
		}
		private TextBox txtCard
		{
			get { return this._txtCard; }
			set { this._txtCard = value; }
		}
		private TextBox txtBank
		{
			get { return this._txtBank; }
			set { this._txtBank = value; }
		}
		private TextBox txtHAL
		{
			get { return this._txtHAL; }
			set { this._txtHAL = value; }
		}
		private Button btnSugum
		{
			get { return this._btnSugum; }
			set
			{
				if (this._btnSugum != null) this._btnSugum.Click -= this.btnSugum_Click;
				this._btnSugum = value;
				if (this._btnSugum != null) this._btnSugum.Click += this.btnSugum_Click;
			}
		}
		#endregion
	}
}
