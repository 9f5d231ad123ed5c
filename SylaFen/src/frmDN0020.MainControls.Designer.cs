namespace SylaFen
{
    public partial class frmDN0020 : System.Windows.Forms.Form
    {
        private static System.Drawing.Bitmap DrawIcon_Print()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            using (var brush = new System.Drawing.SolidBrush(System.Drawing.Color.White))
            {
                g.FillRectangle(brush, 3, 1, 10, 4);
                g.FillRectangle(brush, 1, 5, 14, 6);
                g.FillRectangle(brush, 4, 11, 8, 4);
            }

            return bmp;
        }

        private static System.Drawing.Bitmap DrawIcon_Excel()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.Clear(System.Drawing.Color.FromArgb(33, 115, 70));
                using (var font = new System.Drawing.Font("굴림", 9, System.Drawing.FontStyle.Bold))
                {
                    g.DrawString("X", font, System.Drawing.Brushes.White, 2, 0);
                }
            }

            return bmp;
        }

        private static System.Drawing.Bitmap DrawIcon_Close()
        {
            var bmp = new System.Drawing.Bitmap(16, 16);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            using (var pen = new System.Drawing.Pen(System.Drawing.Color.White, 2))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.DrawLine(pen, 4, 4, 12, 12);
                g.DrawLine(pen, 12, 4, 4, 12);
            }

            return bmp;
        }

        private static double Val(string s)
        {
            double result;
            double.TryParse(s, out result);
            return result;
        }

        // Form 재정의는 구성 요소 목록을 정리합니다.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && this.components != null)
                    this.components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Windows Form 디자이너에 필요합니다.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }

        private System.Windows.Forms.ToolStrip tsMain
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

        private System.Windows.Forms.ToolStripButton btnSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnSearch;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ToolStripButton btnNew
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnNew;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ToolStripButton btnSave
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnSave;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ToolStripButton btnDelete
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnDelete;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ToolStripButton btnPrint
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrint;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ToolStripButton btnExcel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnExcel;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ToolStripButton btnPrintSetup
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPrintSetup;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ToolStripButton btnClose
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnClose;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.TextBox txtSearchNm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtSearchNm;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ComboBox cboSCD1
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

        private System.Windows.Forms.ComboBox cboSNm1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboSNm1;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ComboBox cboStopGb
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

        private System.Windows.Forms.TextBox txtCustNm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtCustNm;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.TextBox txtCustCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtCustCd;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.Button btnPickCust
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnPickCust;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ComboBox cboCustCd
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

        private System.Windows.Forms.ComboBox cboSearchOrGb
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

        private System.Windows.Forms.DataGridView dgv
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _dgv;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.TextBox txtJpCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _txtJpCd;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ComboBox cboSilsa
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

        private System.Windows.Forms.ComboBox cboVat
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

        private System.Windows.Forms.ComboBox cboStop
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

        private System.Windows.Forms.ComboBox cboOrGb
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

        private System.Windows.Forms.ComboBox cboSuGbCd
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

        private System.Windows.Forms.ComboBox cboSuGbNm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboSuGbNm;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ComboBox cboDSCD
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

        private System.Windows.Forms.ComboBox cboDSNM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboDSNM;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ComboBox cboJSCD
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

        private System.Windows.Forms.ComboBox cboJSNM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboJSNM;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ComboBox cboSSCD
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

        private System.Windows.Forms.ComboBox cboSSNM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboSSNM;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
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

        private System.Windows.Forms.ComboBox cboPCD1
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

        private System.Windows.Forms.ComboBox cboPNm1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboPNm1;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboPNm1 != null)
                {
                    _cboPNm1.SelectedIndexChanged -= cboPNm1_SelectedIndexChanged;
                }

                _cboPNm1 = value;
                if (_cboPNm1 != null)
                {
                    _cboPNm1.SelectedIndexChanged += cboPNm1_SelectedIndexChanged;
                }
            }
        }

        private System.Windows.Forms.ComboBox cboPCd2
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

        private System.Windows.Forms.ComboBox cboPNm2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboPNm2;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboPNm2 != null)
                {
                    _cboPNm2.SelectedIndexChanged -= cboPNm2_SelectedIndexChanged;
                }

                _cboPNm2 = value;
                if (_cboPNm2 != null)
                {
                    _cboPNm2.SelectedIndexChanged += cboPNm2_SelectedIndexChanged;
                }
            }
        }

        private System.Windows.Forms.ComboBox cboLotCd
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

        private System.Windows.Forms.ComboBox cboLotNm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboLotNm;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_cboLotNm != null)
                {
                    _cboLotNm.SelectedIndexChanged -= cboLotNm_SelectedIndexChanged;
                }

                _cboLotNm = value;
                if (_cboLotNm != null)
                {
                    _cboLotNm.SelectedIndexChanged += cboLotNm_SelectedIndexChanged;
                }
            }
        }

        private System.Windows.Forms.ComboBox cboLife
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

        private System.Windows.Forms.ComboBox cboPojang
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

        private System.Windows.Forms.ComboBox cboKeepway1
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

        private System.Windows.Forms.ComboBox cboKeepway2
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

        private System.Windows.Forms.ComboBox cboCalcul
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

        private System.Windows.Forms.ComboBox cboDanGb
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

        private System.Windows.Forms.Button btnBoxBar
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnBoxBar;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnBoxBar != null)
                {
                    _btnBoxBar.Click -= btnBoxBar_Click;
                }

                _btnBoxBar = value;
                if (_btnBoxBar != null)
                {
                    _btnBoxBar.Click += btnBoxBar_Click;
                }
            }
        }

        private System.Windows.Forms.Button btnEaBar
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _btnEaBar;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnEaBar != null)
                {
                    _btnEaBar.Click -= btnEaBar_Click;
                }

                _btnEaBar = value;
                if (_btnEaBar != null)
                {
                    _btnEaBar.Click += btnEaBar_Click;
                }
            }
        }

        private System.Windows.Forms.ComboBox cboDsLotCd
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboDsLotCd;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboDsLotCd = value;
            }
        }

        private System.Windows.Forms.ComboBox cboDsLotNm
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            get
            {
                return _cboDsLotNm;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                _cboDsLotNm = value;
            }
        }
    }
}
