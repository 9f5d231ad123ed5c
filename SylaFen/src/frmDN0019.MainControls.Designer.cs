using System.Drawing;
using System.Windows.Forms;
namespace SylaFen
{
    public partial class frmDN0019 : System.Windows.Forms.Form
    {
        private static Bitmap DrawIcon_Save()
        {
            Bitmap bmp = new(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                using SolidBrush white = new SolidBrush(Color.White);
                g.FillRectangle(white, 2, 2, 12, 12);
                g.FillRectangle(Brushes.DarkBlue, 5, 2, 6, 5);
                g.FillRectangle(Brushes.DarkBlue, 4, 9, 8, 4);
            }
            return bmp;
        }
        private static Bitmap DrawIcon_Delete()
        {
            Bitmap bmp = new(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                using var pen = new Pen(Color.Tomato, 2f);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.DrawLine(pen, 3, 3, 13, 13);
                g.DrawLine(pen, 13, 3, 3, 13);
            }
            return bmp;
        }
        private static Bitmap DrawIcon_Print()
        {
            Bitmap bmp = new(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                using SolidBrush white = new SolidBrush(Color.White);
                g.FillRectangle(white, 3, 1, 10, 4);
                g.FillRectangle(white, 1, 5, 14, 6);
                g.FillRectangle(white, 4, 11, 8, 4);
            }
            return bmp;
        }
        private static Bitmap DrawIcon_Excel()
        {
            Bitmap bmp = new(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.FromArgb(33, 115, 70));
                using Font f = new Font("굴림", 9f, FontStyle.Bold);
                g.DrawString("X", f, Brushes.White, 2, 0);
            }
            return bmp;
        }
        private static Bitmap DrawIcon_Close()
        {
            Bitmap bmp = new(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                using var pen = new Pen(Color.White, 2f);
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.DrawLine(pen, 4, 4, 12, 12);
                g.DrawLine(pen, 12, 4, 4, 12);
            }
            return bmp;
        }
        private static double Val(string s) { double r = 0; double.TryParse(s, out r); return r; }
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is not null)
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
        private ToolStrip _tsMain;

        private ToolStrip tsMain
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _tsMain;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _tsMain = value;
            }
        }

        private ToolStripButton _btnSearch;

        private ToolStripButton btnSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnSearch;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch is not null)
                {
                    _btnSearch.Click -= btnSearch_Click;
                }

                _btnSearch = value;
                if (_btnSearch is not null)
                {
                    _btnSearch.Click += btnSearch_Click;
                }
            }
        }

        private ToolStripButton _btnNew;

        private ToolStripButton btnNew
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnNew;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnNew is not null)
                {
                    _btnNew.Click -= btnNew_Click;
                }

                _btnNew = value;
                if (_btnNew is not null)
                {
                    _btnNew.Click += btnNew_Click;
                }
            }
        }

        private ToolStripButton _btnSave;

        private ToolStripButton btnSave
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnSave;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSave is not null)
                {
                    _btnSave.Click -= btnSave_Click;
                }

                _btnSave = value;
                if (_btnSave is not null)
                {
                    _btnSave.Click += btnSave_Click;
                }
            }
        }

        private ToolStripButton _btnDelete;

        private ToolStripButton btnDelete
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnDelete;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDelete is not null)
                {
                    _btnDelete.Click -= btnDelete_Click;
                }

                _btnDelete = value;
                if (_btnDelete is not null)
                {
                    _btnDelete.Click += btnDelete_Click;
                }
            }
        }

        private ToolStripButton _btnPrint;

        private ToolStripButton btnPrint
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrint;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint is not null)
                {
                    _btnPrint.Click -= btnPrint_Click;
                }

                _btnPrint = value;
                if (_btnPrint is not null)
                {
                    _btnPrint.Click += btnPrint_Click;
                }
            }
        }

        private ToolStripButton _btnExcel;

        private ToolStripButton btnExcel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnExcel;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel is not null)
                {
                    _btnExcel.Click -= btnExcel_Click;
                }

                _btnExcel = value;
                if (_btnExcel is not null)
                {
                    _btnExcel.Click += btnExcel_Click;
                }
            }
        }

        private ToolStripButton _btnPrintSetup;

        private ToolStripButton btnPrintSetup
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrintSetup;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup is not null)
                {
                    _btnPrintSetup.Click -= btnPrintSetup_Click;
                }

                _btnPrintSetup = value;
                if (_btnPrintSetup is not null)
                {
                    _btnPrintSetup.Click += btnPrintSetup_Click;
                }
            }
        }

        private ToolStripButton _btnClose;

        private ToolStripButton btnClose
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnClose;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose is not null)
                {
                    _btnClose.Click -= btnClose_Click;
                }

                _btnClose = value;
                if (_btnClose is not null)
                {
                    _btnClose.Click += btnClose_Click;
                }
            }
        }

        private TextBox _txtSearchNm;

        private TextBox txtSearchNm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtSearchNm;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtSearchNm is not null)
                {
                    _txtSearchNm.KeyDown -= txtSearchNm_KeyDown;
                }

                _txtSearchNm = value;
                if (_txtSearchNm is not null)
                {
                    _txtSearchNm.KeyDown += txtSearchNm_KeyDown;
                }
            }
        }

        private ComboBox _cboSCD1;

        private ComboBox cboSCD1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboSCD1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboSCD1 = value;
            }
        }

        private ComboBox _cboSNm1;

        private ComboBox cboSNm1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboSNm1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboSNm1 is not null)
                {
                    _cboSNm1.SelectedIndexChanged -= cboSNm1_SelectedIndexChanged;
                }

                _cboSNm1 = value;
                if (_cboSNm1 is not null)
                {
                    _cboSNm1.SelectedIndexChanged += cboSNm1_SelectedIndexChanged;
                }
            }
        }

        private ComboBox _cboStopGb;

        private ComboBox cboStopGb
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboStopGb;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboStopGb = value;
            }
        }

        private TextBox _txtCustNm;

        private TextBox txtCustNm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtCustNm;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustNm is not null)
                {
                    _txtCustNm.KeyDown -= txtCustNm_KeyDown;
                    _txtCustNm.TextChanged -= txtCustNm_TextChanged;
                }

                _txtCustNm = value;
                if (_txtCustNm is not null)
                {
                    _txtCustNm.KeyDown += txtCustNm_KeyDown;
                    _txtCustNm.TextChanged += txtCustNm_TextChanged;
                }
            }
        }

        private TextBox _txtCustCd;

        private TextBox txtCustCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtCustCd;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustCd is not null)
                {
                    _txtCustCd.KeyDown -= txtCustCd_KeyDown;
                }

                _txtCustCd = value;
                if (_txtCustCd is not null)
                {
                    _txtCustCd.KeyDown += txtCustCd_KeyDown;
                }
            }
        }

        private Button _btnPickCust;

        private Button btnPickCust
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPickCust;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickCust is not null)
                {
                    _btnPickCust.Click -= btnPickCust_Click;
                }

                _btnPickCust = value;
                if (_btnPickCust is not null)
                {
                    _btnPickCust.Click += btnPickCust_Click;
                }
            }
        }

        private ComboBox _cboCustCd;

        private ComboBox cboCustCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboCustCd;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboCustCd = value;
            }
        }

        private ComboBox _cboSearchOrGb;

        private ComboBox cboSearchOrGb
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboSearchOrGb;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboSearchOrGb = value;
            }
        }

        private DataGridView _dgv;

        private DataGridView dgv
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _dgv;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_dgv is not null)
                {
                    _dgv.CellClick -= dgv_CellClick;
                }

                _dgv = value;
                if (_dgv is not null)
                {
                    _dgv.CellClick += dgv_CellClick;
                }
            }
        }

        private TextBox _txtJpCd;

        private TextBox txtJpCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtJpCd;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_txtJpCd is not null)
                {
                    _txtJpCd.KeyDown -= txtJpCd_KeyDown;
                }

                _txtJpCd = value;
                if (_txtJpCd is not null)
                {
                    _txtJpCd.KeyDown += txtJpCd_KeyDown;
                }
            }
        }

        private ComboBox _cboSilsa;

        private ComboBox cboSilsa
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboSilsa;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboSilsa = value;
            }
        }

        private ComboBox _cboVat;

        private ComboBox cboVat
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboVat;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboVat = value;
            }
        }

        private ComboBox _cboStop;

        private ComboBox cboStop
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboStop;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboStop = value;
            }
        }

        private ComboBox _cboOrGb;

        private ComboBox cboOrGb
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboOrGb;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboOrGb = value;
            }
        }

        private ComboBox _cboSuGbCd;

        private ComboBox cboSuGbCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboSuGbCd;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboSuGbCd = value;
            }
        }

        private ComboBox _cboSuGbNm;

        private ComboBox cboSuGbNm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboSuGbNm;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboSuGbNm is not null)
                {
                    _cboSuGbNm.SelectedIndexChanged -= cboSuGbNm_SelectedIndexChanged;
                }

                _cboSuGbNm = value;
                if (_cboSuGbNm is not null)
                {
                    _cboSuGbNm.SelectedIndexChanged += cboSuGbNm_SelectedIndexChanged;
                }
            }
        }

        private ComboBox _cboDSCD;

        private ComboBox cboDSCD
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboDSCD;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboDSCD = value;
            }
        }

        private ComboBox _cboDSNM;

        private ComboBox cboDSNM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboDSNM;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboDSNM is not null)
                {
                    _cboDSNM.SelectedIndexChanged -= cboDSNM_SelectedIndexChanged;
                }

                _cboDSNM = value;
                if (_cboDSNM is not null)
                {
                    _cboDSNM.SelectedIndexChanged += cboDSNM_SelectedIndexChanged;
                }
            }
        }

        private ComboBox _cboJSCD;

        private ComboBox cboJSCD
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboJSCD;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboJSCD = value;
            }
        }

        private ComboBox _cboJSNM;

        private ComboBox cboJSNM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboJSNM;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboJSNM is not null)
                {
                    _cboJSNM.SelectedIndexChanged -= cboJSNM_SelectedIndexChanged;
                }

                _cboJSNM = value;
                if (_cboJSNM is not null)
                {
                    _cboJSNM.SelectedIndexChanged += cboJSNM_SelectedIndexChanged;
                }
            }
        }

        private ComboBox _cboSSCD;

        private ComboBox cboSSCD
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboSSCD;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboSSCD = value;
            }
        }

        private ComboBox _cboSSNM;

        private ComboBox cboSSNM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboSSNM;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboSSNM is not null)
                {
                    _cboSSNM.SelectedIndexChanged -= cboSSNM_SelectedIndexChanged;
                }

                _cboSSNM = value;
                if (_cboSSNM is not null)
                {
                    _cboSSNM.SelectedIndexChanged += cboSSNM_SelectedIndexChanged;
                }
            }
        }

        private ComboBox _cboPCD1;

        private ComboBox cboPCD1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboPCD1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboPCD1 = value;
            }
        }

        private ComboBox _cboPNm1;

        private ComboBox cboPNm1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboPNm1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboPNm1 is not null)
                {
                    _cboPNm1.SelectedIndexChanged -= cboPNm1_SelectedIndexChanged;
                }

                _cboPNm1 = value;
                if (_cboPNm1 is not null)
                {
                    _cboPNm1.SelectedIndexChanged += cboPNm1_SelectedIndexChanged;
                }
            }
        }

        private ComboBox _cboPCd2;

        private ComboBox cboPCd2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboPCd2;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboPCd2 = value;
            }
        }

        private ComboBox _cboPNm2;

        private ComboBox cboPNm2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboPNm2;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboPNm2 is not null)
                {
                    _cboPNm2.SelectedIndexChanged -= cboPNm2_SelectedIndexChanged;
                }

                _cboPNm2 = value;
                if (_cboPNm2 is not null)
                {
                    _cboPNm2.SelectedIndexChanged += cboPNm2_SelectedIndexChanged;
                }
            }
        }

        private ComboBox _cboLotCd;

        private ComboBox cboLotCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboLotCd;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboLotCd = value;
            }
        }

        private ComboBox _cboLotNm;

        private ComboBox cboLotNm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboLotNm;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboLotNm is not null)
                {
                    _cboLotNm.SelectedIndexChanged -= cboLotNm_SelectedIndexChanged;
                }

                _cboLotNm = value;
                if (_cboLotNm is not null)
                {
                    _cboLotNm.SelectedIndexChanged += cboLotNm_SelectedIndexChanged;
                }
            }
        }

        private ComboBox _cboLife;

        private ComboBox cboLife
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboLife;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboLife = value;
            }
        }

        private ComboBox _cboPojang;

        private ComboBox cboPojang
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboPojang;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboPojang = value;
            }
        }

        private ComboBox _cboKeepway1;

        private ComboBox cboKeepway1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboKeepway1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboKeepway1 = value;
            }
        }

        private ComboBox _cboKeepway2;

        private ComboBox cboKeepway2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboKeepway2;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboKeepway2 = value;
            }
        }

        private ComboBox _cboCalcul;

        private ComboBox cboCalcul
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboCalcul;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboCalcul = value;
            }
        }

        private ComboBox _cboDanGb;

        private ComboBox cboDanGb
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboDanGb;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboDanGb = value;
            }
        }

        private Button _btnBoxBar;

        private Button btnBoxBar
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnBoxBar;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnBoxBar is not null)
                {
                    _btnBoxBar.Click -= btnBoxBar_Click;
                }

                _btnBoxBar = value;
                if (_btnBoxBar is not null)
                {
                    _btnBoxBar.Click += btnBoxBar_Click;
                }
            }
        }

        private Button _btnEaBar;

        private Button btnEaBar
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnEaBar;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnEaBar is not null)
                {
                    _btnEaBar.Click -= btnEaBar_Click;
                }

                _btnEaBar = value;
                if (_btnEaBar is not null)
                {
                    _btnEaBar.Click += btnEaBar_Click;
                }
            }
        }
    }
}
