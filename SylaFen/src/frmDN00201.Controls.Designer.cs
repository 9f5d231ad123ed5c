using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace SylaFen
{
	public partial class frmDN00201 : Form
	{
		/// <summary>
		/// Draws a 16x16 printer shape in white on a transparent background, so it only shows
		/// against a dark toolbar. The caller owns the returned bitmap and must dispose it.
		/// </summary>
		private static System.Drawing.Bitmap DrawIcon_Print()
		{
			var bmp = new System.Drawing.Bitmap(16, 16);
			using (var g = System.Drawing.Graphics.FromImage(bmp))
			{
				using (var b = new System.Drawing.SolidBrush(System.Drawing.Color.White))
				{
					// These three rectangles stack top to bottom: the paper feed at rows 1-4, the
					// body at rows 5-10 and the output tray at rows 11-14. Together they fill the
					// full 16-pixel height without overlapping.
					g.FillRectangle(b, 3, 1, 10, 4);
					g.FillRectangle(b, 1, 5, 14, 6);
					g.FillRectangle(b, 4, 11, 8, 4);
				}
			}
			return bmp;
		}
		/// <summary>
		/// Unlike the other icons, this one fills the whole 16x16 square with a solid green. The
		/// white X is drawn on top of it.
		/// </summary>
		private static System.Drawing.Bitmap DrawIcon_Excel()
		{
			var bmp = new System.Drawing.Bitmap(16, 16);
			using (var g = System.Drawing.Graphics.FromImage(bmp))
			{
				g.Clear(System.Drawing.Color.FromArgb(33, 115, 70));
				// If the named font is not installed, GDI+ substitutes another font, and the glyph
				// may then sit differently inside the 16 pixels.
				using (var f = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold))
				{
					g.DrawString("X", f, System.Drawing.Brushes.White, 2, 0);
				}
			}
			return bmp;
		}
		/// <summary>
		/// Draws a white X with a 2-pixel pen from (4,4) to (12,12), leaving a 4-pixel margin on
		/// each side.
		/// </summary>
		private static System.Drawing.Bitmap DrawIcon_Close()
		{
			var bmp = new System.Drawing.Bitmap(16, 16);
			using (var g = System.Drawing.Graphics.FromImage(bmp))
			{
				using (var p = new System.Drawing.Pen(System.Drawing.Color.White, 2))
				{
					// Antialiasing must be set before the lines are drawn, because it only affects
					// drawing that comes after it.
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					g.DrawLine(p, 4, 4, 12, 12);
					g.DrawLine(p, 12, 4, 4, 12);
				}
			}
			return bmp;
		}
		/// <summary>
		/// Returns 0 when the text is null, empty or not a number, so a blank field and a literal 0
		/// give the same result. Parsing uses the current culture's number format.
		/// </summary>
		private static double Val(string s)
		{
			double v = 0d;
			// The success flag is ignored on purpose. On failure TryParse sets v to 0, which is
			// what gets returned.
			double.TryParse(s, out v);
			return v;
		}
		//폼이 구성 요소 목록을 정리하도록 Dispose를 재정의합니다.
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			// The finally block makes sure the base form is still disposed even if disposing the
			// components throws.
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
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
		}
		/// <summary>
		/// The toolbar has no event wiring, so reassigning it needs no unhooking.
		/// </summary>
		private ToolStrip tsMain
		{
			get { return _tsMain; }
			set { _tsMain = value; }
		}
		private ToolStripButton btnSearch
		{
			get { return _btnSearch; }
			// The old control's handler is detached before the new one is attached. Reassigning
			// the same button would otherwise run btnSearch_Click twice per click, and a replaced
			// button would keep calling into this form. The other wired properties below follow
			// the same pattern.
			set
			{
				if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
				_btnSearch = value;
				if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
			}
		}
		private ToolStripButton btnNew
		{
			get { return _btnNew; }
			set
			{
				if (_btnNew != null) _btnNew.Click -= btnNew_Click;
				_btnNew = value;
				if (_btnNew != null) _btnNew.Click += btnNew_Click;
			}
		}
		private ToolStripButton btnSave
		{
			get { return _btnSave; }
			set
			{
				if (_btnSave != null) _btnSave.Click -= btnSave_Click;
				_btnSave = value;
				if (_btnSave != null) _btnSave.Click += btnSave_Click;
			}
		}
		private ToolStripButton btnDelete
		{
			get { return _btnDelete; }
			set
			{
				if (_btnDelete != null) _btnDelete.Click -= btnDelete_Click;
				_btnDelete = value;
				if (_btnDelete != null) _btnDelete.Click += btnDelete_Click;
			}
		}
		private ToolStripButton btnPrint
		{
			get { return _btnPrint; }
			set
			{
				if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
				_btnPrint = value;
				if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
			}
		}
		private ToolStripButton btnExcel
		{
			get { return _btnExcel; }
			set
			{
				if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
				_btnExcel = value;
				if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
			}
		}
		private ToolStripButton btnPrintSetup
		{
			get { return _btnPrintSetup; }
			set
			{
				if (_btnPrintSetup != null) _btnPrintSetup.Click -= btnPrintSetup_Click;
				_btnPrintSetup = value;
				if (_btnPrintSetup != null) _btnPrintSetup.Click += btnPrintSetup_Click;
			}
		}
		private ToolStripButton btnClose
		{
			get { return _btnClose; }
			set
			{
				if (_btnClose != null) _btnClose.Click -= btnClose_Click;
				_btnClose = value;
				if (_btnClose != null) _btnClose.Click += btnClose_Click;
			}
		}
		private TextBox txtSearchNm
		{
			get { return _txtSearchNm; }
			set
			{
				if (_txtSearchNm != null) _txtSearchNm.KeyDown -= txtSearchNm_KeyDown;
				_txtSearchNm = value;
				if (_txtSearchNm != null) _txtSearchNm.KeyDown += txtSearchNm_KeyDown;
			}
		}
		/// <summary>
		/// This code list has no handler of its own. Only the paired name list, cboSNm1, reacts to
		/// a selection change.
		/// </summary>
		private ComboBox cboSCD1
		{
			get { return _cboSCD1; }
			set { _cboSCD1 = value; }
		}
		private ComboBox cboSNm1
		{
			get { return _cboSNm1; }
			set
			{
				if (_cboSNm1 != null) _cboSNm1.SelectedIndexChanged -= cboSNm1_SelectedIndexChanged;
				_cboSNm1 = value;
				if (_cboSNm1 != null) _cboSNm1.SelectedIndexChanged += cboSNm1_SelectedIndexChanged;
			}
		}
		private ComboBox cboStopGb
		{
			get { return _cboStopGb; }
			set { _cboStopGb = value; }
		}
		private TextBox txtCustNm
		{
			get { return _txtCustNm; }
			set
			{
				// Both handlers are removed together and added together, so the name box never
				// ends up with just one of them attached.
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
			get { return _txtCustCd; }
			set
			{
				if (_txtCustCd != null) _txtCustCd.KeyDown -= txtCustCd_KeyDown;
				_txtCustCd = value;
				if (_txtCustCd != null) _txtCustCd.KeyDown += txtCustCd_KeyDown;
			}
		}
		private System.Windows.Forms.Button btnPickCust
		{
			get { return _btnPickCust; }
			set
			{
				if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
				_btnPickCust = value;
				if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
			}
		}
		private ComboBox cboCustCd
		{
			get { return _cboCustCd; }
			set { _cboCustCd = value; }
		}
		private ComboBox cboSearchOrGb
		{
			get { return _cboSearchOrGb; }
			set { _cboSearchOrGb = value; }
		}
		/// <summary>
		/// Only CellClick is handled. Selecting a row with the keyboard does not raise it.
		/// </summary>
		private DataGridView dgv
		{
			get { return _dgv; }
			set
			{
				if (_dgv != null) _dgv.CellClick -= dgv_CellClick;
				_dgv = value;
				if (_dgv != null) _dgv.CellClick += dgv_CellClick;
			}
		}
		private TextBox txtJpCd
		{
			get { return _txtJpCd; }
			set
			{
				if (_txtJpCd != null) _txtJpCd.KeyDown -= txtJpCd_KeyDown;
				_txtJpCd = value;
				if (_txtJpCd != null) _txtJpCd.KeyDown += txtJpCd_KeyDown;
			}
		}
		private ComboBox cboSilsa
		{
			get { return _cboSilsa; }
			set { _cboSilsa = value; }
		}
		private ComboBox cboVat
		{
			get { return _cboVat; }
			set { _cboVat = value; }
		}
		private ComboBox cboStop
		{
			get { return _cboStop; }
			set { _cboStop = value; }
		}
		private ComboBox cboOrGb
		{
			get { return _cboOrGb; }
			set { _cboOrGb = value; }
		}
		private ComboBox cboSuGbCd
		{
			get { return _cboSuGbCd; }
			set { _cboSuGbCd = value; }
		}
		private ComboBox cboSuGbNm
		{
			get { return _cboSuGbNm; }
			set
			{
				if (_cboSuGbNm != null) _cboSuGbNm.SelectedIndexChanged -= cboSuGbNm_SelectedIndexChanged;
				_cboSuGbNm = value;
				if (_cboSuGbNm != null) _cboSuGbNm.SelectedIndexChanged += cboSuGbNm_SelectedIndexChanged;
			}
		}
		/// <summary>
		/// The code/name pairs DSCD/DSNM, JSCD/JSNM, SSCD/SSNM, PCD1/PNm1, PCd2/PNm2 and
		/// LotCd/LotNm all follow the same rule: only the name list is wired.
		/// </summary>
		private ComboBox cboDSCD
		{
			get { return _cboDSCD; }
			set { _cboDSCD = value; }
		}
		private ComboBox cboDSNM
		{
			get { return _cboDSNM; }
			set
			{
				if (_cboDSNM != null) _cboDSNM.SelectedIndexChanged -= cboDSNM_SelectedIndexChanged;
				_cboDSNM = value;
				if (_cboDSNM != null) _cboDSNM.SelectedIndexChanged += cboDSNM_SelectedIndexChanged;
			}
		}
		private ComboBox cboJSCD
		{
			get { return _cboJSCD; }
			set { _cboJSCD = value; }
		}
		private ComboBox cboJSNM
		{
			get { return _cboJSNM; }
			set
			{
				if (_cboJSNM != null) _cboJSNM.SelectedIndexChanged -= cboJSNM_SelectedIndexChanged;
				_cboJSNM = value;
				if (_cboJSNM != null) _cboJSNM.SelectedIndexChanged += cboJSNM_SelectedIndexChanged;
			}
		}
		private ComboBox cboSSCD
		{
			get { return _cboSSCD; }
			set { _cboSSCD = value; }
		}
		private ComboBox cboSSNM
		{
			get { return _cboSSNM; }
			set
			{
				if (_cboSSNM != null) _cboSSNM.SelectedIndexChanged -= cboSSNM_SelectedIndexChanged;
				_cboSSNM = value;
				if (_cboSSNM != null) _cboSSNM.SelectedIndexChanged += cboSSNM_SelectedIndexChanged;
			}
		}
		private ComboBox cboPCD1
		{
			get { return _cboPCD1; }
			set { _cboPCD1 = value; }
		}
		private ComboBox cboPNm1
		{
			get { return _cboPNm1; }
			set
			{
				if (_cboPNm1 != null) _cboPNm1.SelectedIndexChanged -= cboPNm1_SelectedIndexChanged;
				_cboPNm1 = value;
				if (_cboPNm1 != null) _cboPNm1.SelectedIndexChanged += cboPNm1_SelectedIndexChanged;
			}
		}
		private ComboBox cboPCd2
		{
			get { return _cboPCd2; }
			set { _cboPCd2 = value; }
		}
		private ComboBox cboPNm2
		{
			get { return _cboPNm2; }
			set
			{
				if (_cboPNm2 != null) _cboPNm2.SelectedIndexChanged -= cboPNm2_SelectedIndexChanged;
				_cboPNm2 = value;
				if (_cboPNm2 != null) _cboPNm2.SelectedIndexChanged += cboPNm2_SelectedIndexChanged;
			}
		}
		private ComboBox cboLotCd
		{
			get { return _cboLotCd; }
			set { _cboLotCd = value; }
		}
		private ComboBox cboLotNm
		{
			get { return _cboLotNm; }
			set
			{
				if (_cboLotNm != null) _cboLotNm.SelectedIndexChanged -= cboLotNm_SelectedIndexChanged;
				_cboLotNm = value;
				if (_cboLotNm != null) _cboLotNm.SelectedIndexChanged += cboLotNm_SelectedIndexChanged;
			}
		}
		private ComboBox cboLife
		{
			get { return _cboLife; }
			set { _cboLife = value; }
		}
		private ComboBox cboPojang
		{
			get { return _cboPojang; }
			set { _cboPojang = value; }
		}
		private ComboBox cboKeepway1
		{
			get { return _cboKeepway1; }
			set { _cboKeepway1 = value; }
		}
		private ComboBox cboKeepway2
		{
			get { return _cboKeepway2; }
			set { _cboKeepway2 = value; }
		}
		private ComboBox cboCalcul
		{
			get { return _cboCalcul; }
			set { _cboCalcul = value; }
		}
		private ComboBox cboDanGb
		{
			get { return _cboDanGb; }
			set { _cboDanGb = value; }
		}
		/// <summary>
		/// The box barcode button and the unit barcode button below it each have their own separate
		/// handler.
		/// </summary>
		private System.Windows.Forms.Button btnBoxBar
		{
			get { return _btnBoxBar; }
			set
			{
				if (_btnBoxBar != null) _btnBoxBar.Click -= btnBoxBar_Click;
				_btnBoxBar = value;
				if (_btnBoxBar != null) _btnBoxBar.Click += btnBoxBar_Click;
			}
		}
		private System.Windows.Forms.Button btnEaBar
		{
			get { return _btnEaBar; }
			set
			{
				if (_btnEaBar != null) _btnEaBar.Click -= btnEaBar_Click;
				_btnEaBar = value;
				if (_btnEaBar != null) _btnEaBar.Click += btnEaBar_Click;
			}
		}
		private ComboBox cboDsLotCd
		{
			get { return _cboDsLotCd; }
			set { _cboDsLotCd = value; }
		}
		private ComboBox cboDsLotNm
		{
			get { return _cboDsLotNm; }
			set { _cboDsLotNm = value; }
		}
		private System.Windows.Forms.Button btnDangaSearch
		{
			get { return _btnDangaSearch; }
			set
			{
				if (_btnDangaSearch != null) _btnDangaSearch.Click -= btnDangaSearch_Click;
				_btnDangaSearch = value;
				if (_btnDangaSearch != null) _btnDangaSearch.Click += btnDangaSearch_Click;
			}
		}
		private System.Windows.Forms.Button btnDangaSave
		{
			get { return _btnDangaSave; }
			set
			{
				if (_btnDangaSave != null) _btnDangaSave.Click -= btnDangaSave_Click;
				_btnDangaSave = value;
				if (_btnDangaSave != null) _btnDangaSave.Click += btnDangaSave_Click;
			}
		}
		private System.Windows.Forms.Button btnDangaIlgwal
		{
			get { return _btnDangaIlgwal; }
			set
			{
				if (_btnDangaIlgwal != null) _btnDangaIlgwal.Click -= btnDangaIlgwal_Click;
				_btnDangaIlgwal = value;
				if (_btnDangaIlgwal != null) _btnDangaIlgwal.Click += btnDangaIlgwal_Click;
			}
		}
		private ComboBox cboSearchLotCd
		{
			get { return _cboSearchLotCd; }
			set { _cboSearchLotCd = value; }
		}
		private ComboBox cboSearchLotNm
		{
			get { return _cboSearchLotNm; }
			set { _cboSearchLotNm = value; }
		}
		private ComboBox cboSvDsCd
		{
			get { return _cboSvDsCd; }
			set { _cboSvDsCd = value; }
		}
		private ComboBox cboSvDsNm
		{
			get { return _cboSvDsNm; }
			set { _cboSvDsNm = value; }
		}
		private System.Windows.Forms.Button btnDsSearch
		{
			get { return _btnDsSearch; }
			set
			{
				if (_btnDsSearch != null) _btnDsSearch.Click -= btnDsSearch_Click;
				_btnDsSearch = value;
				if (_btnDsSearch != null) _btnDsSearch.Click += btnDsSearch_Click;
			}
		}
		private System.Windows.Forms.Button btnDsAll
		{
			get { return _btnDsAll; }
			set
			{
				if (_btnDsAll != null) _btnDsAll.Click -= btnDsAll_Click;
				_btnDsAll = value;
				if (_btnDsAll != null) _btnDsAll.Click += btnDsAll_Click;
			}
		}
		private System.Windows.Forms.Button btnDsRev
		{
			get { return _btnDsRev; }
			set
			{
				if (_btnDsRev != null) _btnDsRev.Click -= btnDsRev_Click;
				_btnDsRev = value;
				if (_btnDsRev != null) _btnDsRev.Click += btnDsRev_Click;
			}
		}
		private System.Windows.Forms.Button btnDsClear
		{
			get { return _btnDsClear; }
			set
			{
				if (_btnDsClear != null) _btnDsClear.Click -= btnDsClear_Click;
				_btnDsClear = value;
				if (_btnDsClear != null) _btnDsClear.Click += btnDsClear_Click;
			}
		}
		private System.Windows.Forms.Button btnDsIlgwal
		{
			get { return _btnDsIlgwal; }
			set
			{
				if (_btnDsIlgwal != null) _btnDsIlgwal.Click -= btnDsIlgwal_Click;
				_btnDsIlgwal = value;
				if (_btnDsIlgwal != null) _btnDsIlgwal.Click += btnDsIlgwal_Click;
			}
		}
		private System.Windows.Forms.Button btnDsSave
		{
			get { return _btnDsSave; }
			set
			{
				if (_btnDsSave != null) _btnDsSave.Click -= btnDsSave_Click;
				_btnDsSave = value;
				if (_btnDsSave != null) _btnDsSave.Click += btnDsSave_Click;
			}
		}
		private ComboBox cboSearchLotCd1
		{
			get { return _cboSearchLotCd1; }
			set { _cboSearchLotCd1 = value; }
		}
		private ComboBox cboSearchLotNm1
		{
			get { return _cboSearchLotNm1; }
			set { _cboSearchLotNm1 = value; }
		}
		private ComboBox cboSearchLotCd2
		{
			get { return _cboSearchLotCd2; }
			set { _cboSearchLotCd2 = value; }
		}
		private ComboBox cboSearchLotNm2
		{
			get { return _cboSearchLotNm2; }
			set { _cboSearchLotNm2 = value; }
		}
		private System.Windows.Forms.Button btnLotSearch
		{
			get { return _btnLotSearch; }
			set
			{
				if (_btnLotSearch != null) _btnLotSearch.Click -= btnLotSearch_Click;
				_btnLotSearch = value;
				if (_btnLotSearch != null) _btnLotSearch.Click += btnLotSearch_Click;
			}
		}
		private System.Windows.Forms.Button btnLotAll
		{
			get { return _btnLotAll; }
			set
			{
				if (_btnLotAll != null) _btnLotAll.Click -= btnLotAll_Click;
				_btnLotAll = value;
				if (_btnLotAll != null) _btnLotAll.Click += btnLotAll_Click;
			}
		}
		private System.Windows.Forms.Button btnLotRev
		{
			get { return _btnLotRev; }
			set
			{
				if (_btnLotRev != null) _btnLotRev.Click -= btnLotRev_Click;
				_btnLotRev = value;
				if (_btnLotRev != null) _btnLotRev.Click += btnLotRev_Click;
			}
		}
		private System.Windows.Forms.Button btnLotClear
		{
			get { return _btnLotClear; }
			set
			{
				if (_btnLotClear != null) _btnLotClear.Click -= btnLotClear_Click;
				_btnLotClear = value;
				if (_btnLotClear != null) _btnLotClear.Click += btnLotClear_Click;
			}
		}
		private System.Windows.Forms.Button btnLotIlgwal
		{
			get { return _btnLotIlgwal; }
			set
			{
				if (_btnLotIlgwal != null) _btnLotIlgwal.Click -= btnLotIlgwal_Click;
				_btnLotIlgwal = value;
				if (_btnLotIlgwal != null) _btnLotIlgwal.Click += btnLotIlgwal_Click;
			}
		}
		private System.Windows.Forms.Button btnLotSave
		{
			get { return _btnLotSave; }
			set
			{
				if (_btnLotSave != null) _btnLotSave.Click -= btnLotSave_Click;
				_btnLotSave = value;
				if (_btnLotSave != null) _btnLotSave.Click += btnLotSave_Click;
			}
		}
	}
}
