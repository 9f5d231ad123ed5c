using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmDN1205 : Form
    {
        private static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt;
            b.AutoSize = false;
            b.Size = new Size(104, 32);
            b.Image = icon;
            b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }

        private static Image Ic(string letter)
        {
            Bitmap bmp = new Bitmap(20, 20);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (Font f = new Font("굴림", 10f, FontStyle.Bold))
                using (StringFormat sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    g.DrawString(letter, f, Brushes.White, new RectangleF(0, 0, 20, 20), sf);
            }
            return bmp;
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                    components.Dispose();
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
            get => _tsMain;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _tsMain = value;
        }

        private ToolStripButton btnNew
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnNew;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnNew != null)
                    _btnNew.Click -= new EventHandler(btnNew_Click);
                _btnNew = value;
                if (_btnNew != null)
                    _btnNew.Click += new EventHandler(btnNew_Click);
            }
        }

        private ToolStripButton btnSave
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnSave;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSave != null)
                    _btnSave.Click -= new EventHandler(btnSave_Click);
                _btnSave = value;
                if (_btnSave != null)
                    _btnSave.Click += new EventHandler(btnSave_Click);
            }
        }

        private ToolStripButton btnDelete
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnDelete;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDelete != null)
                    _btnDelete.Click -= new EventHandler(btnDelete_Click);
                _btnDelete = value;
                if (_btnDelete != null)
                    _btnDelete.Click += new EventHandler(btnDelete_Click);
            }
        }

        private ToolStripButton btnSearch
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnSearch;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnSearch != null)
                    _btnSearch.Click -= new EventHandler(btnSearch_Click);
                _btnSearch = value;
                if (_btnSearch != null)
                    _btnSearch.Click += new EventHandler(btnSearch_Click);
            }
        }

        private ToolStripButton btnPrint
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPrint;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrint != null)
                    _btnPrint.Click -= new EventHandler(btnPrint_Click);
                _btnPrint = value;
                if (_btnPrint != null)
                    _btnPrint.Click += new EventHandler(btnPrint_Click);
            }
        }

        private ToolStripButton btnExcel
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnExcel;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnExcel != null)
                    _btnExcel.Click -= new EventHandler(btnExcel_Click);
                _btnExcel = value;
                if (_btnExcel != null)
                    _btnExcel.Click += new EventHandler(btnExcel_Click);
            }
        }

        private ToolStripButton btnPrintSetup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPrintSetup;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPrintSetup != null)
                    _btnPrintSetup.Click -= new EventHandler(btnPrintSetup_Click);
                _btnPrintSetup = value;
                if (_btnPrintSetup != null)
                    _btnPrintSetup.Click += new EventHandler(btnPrintSetup_Click);
            }
        }

        private ToolStripButton btnClose
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnClose;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnClose != null)
                    _btnClose.Click -= new EventHandler(btnClose_Click);
                _btnClose = value;
                if (_btnClose != null)
                    _btnClose.Click += new EventHandler(btnClose_Click);
            }
        }

        private TextBox txtYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtYY;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtYY != null)
                    _txtYY.KeyDown -= new KeyEventHandler(ymd_KeyDown);
                _txtYY = value;
                if (_txtYY != null)
                    _txtYY.KeyDown += new KeyEventHandler(ymd_KeyDown);
            }
        }

        private TextBox txtMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtMM;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMM != null)
                    _txtMM.KeyDown -= new KeyEventHandler(ymd_KeyDown);
                _txtMM = value;
                if (_txtMM != null)
                    _txtMM.KeyDown += new KeyEventHandler(ymd_KeyDown);
            }
        }

        private TextBox txtDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtDD;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtDD != null)
                    _txtDD.KeyDown -= new KeyEventHandler(ymd_KeyDown);
                _txtDD = value;
                if (_txtDD != null)
                    _txtDD.KeyDown += new KeyEventHandler(ymd_KeyDown);
            }
        }

        private TextBox txtCustNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtCustNm;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown -= new KeyEventHandler(txtCustNm_KeyDown);
                    _txtCustNm.TextChanged -= new EventHandler(txtCustNm_TextChanged);
                }
                _txtCustNm = value;
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown += new KeyEventHandler(txtCustNm_KeyDown);
                    _txtCustNm.TextChanged += new EventHandler(txtCustNm_TextChanged);
                }
            }
        }

        private TextBox txtCustCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtCustCd;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _txtCustCd = value;
        }

        private Button btnPickCust
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnPickCust;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickCust != null)
                    _btnPickCust.Click -= new EventHandler(btnPickCust_Click);
                _btnPickCust = value;
                if (_btnPickCust != null)
                    _btnPickCust.Click += new EventHandler(btnPickCust_Click);
            }
        }

        private Button btnDealList
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _btnDealList;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnDealList != null)
                    _btnDealList.Click -= new EventHandler(btnDealList_Click);
                _btnDealList = value;
                if (_btnDealList != null)
                    _btnDealList.Click += new EventHandler(btnDealList_Click);
            }
        }

        private ComboBox cboJunNo
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboJunNo;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_cboJunNo != null)
                {
                    _cboJunNo.SelectedIndexChanged -= new EventHandler(cboJunNo_SelectedIndexChanged);
                    _cboJunNo.KeyDown -= new KeyEventHandler(cboJunNo_KeyDown);
                }
                _cboJunNo = value;
                if (_cboJunNo != null)
                {
                    _cboJunNo.SelectedIndexChanged += new EventHandler(cboJunNo_SelectedIndexChanged);
                    _cboJunNo.KeyDown += new KeyEventHandler(cboJunNo_KeyDown);
                }
            }
        }

        private ComboBox cboCenterCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboCenterCd;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboCenterCd = value;
        }

        private ComboBox cboBuseCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboBuseCd;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboBuseCd = value;
        }

        private ComboBox cboSaCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboSaCd;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboSaCd = value;
        }

        private ComboBox cboCarCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboCarCd;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboCarCd = value;
        }

        private TextBox txtTelNo1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtTelNo1;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _txtTelNo1 = value;
        }

        private TextBox txtTelNo2
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtTelNo2;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _txtTelNo2 = value;
        }

        private TextBox txtFaxNo
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtFaxNo;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _txtFaxNo = value;
        }

        private ComboBox cboMemo
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboMemo;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboMemo = value;
        }

        private ComboBox cboDanGb
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboDanGb;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboDanGb = value;
        }

        private TextBox txtJpNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtJpNm;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtJpNm != null)
                    _txtJpNm.KeyDown -= new KeyEventHandler(txtJpNm_KeyDown);
                _txtJpNm = value;
                if (_txtJpNm != null)
                    _txtJpNm.KeyDown += new KeyEventHandler(txtJpNm_KeyDown);
            }
        }

        private TextBox txtJpCd
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtJpCd;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtJpCd != null)
                    _txtJpCd.KeyDown -= new KeyEventHandler(txtJpCd_KeyDown);
                _txtJpCd = value;
                if (_txtJpCd != null)
                    _txtJpCd.KeyDown += new KeyEventHandler(txtJpCd_KeyDown);
            }
        }

        private TextBox txtBar
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtBar;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtBar != null)
                    _txtBar.KeyDown -= new KeyEventHandler(txtBar_KeyDown);
                _txtBar = value;
                if (_txtBar != null)
                    _txtBar.KeyDown += new KeyEventHandler(txtBar_KeyDown);
            }
        }

        private TextBox txtUnit
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtUnit;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _txtUnit = value;
        }

        private TextBox txtDanwi
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtDanwi;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _txtDanwi = value;
        }

        private TextBox txtLot
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtLot;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _txtLot = value;
        }

        private ComboBox cboGubun
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboGubun;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_cboGubun != null)
                    _cboGubun.KeyDown -= new KeyEventHandler(cboGubun_KeyDown);
                _cboGubun = value;
                if (_cboGubun != null)
                    _cboGubun.KeyDown += new KeyEventHandler(cboGubun_KeyDown);
            }
        }

        private TextBox txtCnt
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtCnt;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtCnt != null)
                    _txtCnt.KeyDown -= new KeyEventHandler(txtCnt_KeyDown);
                _txtCnt = value;
                if (_txtCnt != null)
                    _txtCnt.KeyDown += new KeyEventHandler(txtCnt_KeyDown);
            }
        }

        private ComboBox cboDanwi
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _cboDanwi;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _cboDanwi = value;
        }

        private TextBox txtBoxQty
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtBoxQty;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtBoxQty != null)
                    _txtBoxQty.KeyDown -= new KeyEventHandler(txtBoxQty_KeyDown);
                _txtBoxQty = value;
                if (_txtBoxQty != null)
                    _txtBoxQty.KeyDown += new KeyEventHandler(txtBoxQty_KeyDown);
            }
        }

        private TextBox txtEaQty
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtEaQty;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEaQty != null)
                    _txtEaQty.KeyDown -= new KeyEventHandler(txtEaQty_KeyDown);
                _txtEaQty = value;
                if (_txtEaQty != null)
                    _txtEaQty.KeyDown += new KeyEventHandler(txtEaQty_KeyDown);
            }
        }

        private TextBox txtTotQty
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtTotQty;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtTotQty != null)
                    _txtTotQty.KeyDown -= new KeyEventHandler(txtTotQty_KeyDown);
                _txtTotQty = value;
                if (_txtTotQty != null)
                    _txtTotQty.KeyDown += new KeyEventHandler(txtTotQty_KeyDown);
            }
        }

        private TextBox txtIbGa
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtIbGa;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _txtIbGa = value;
        }

        private TextBox txtEaGa
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtEaGa;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEaGa != null)
                    _txtEaGa.KeyDown -= new KeyEventHandler(txtEaGa_KeyDown);
                _txtEaGa = value;
                if (_txtEaGa != null)
                    _txtEaGa.KeyDown += new KeyEventHandler(txtEaGa_KeyDown);
            }
        }

        private TextBox txtAmt
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtAmt;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtAmt != null)
                    _txtAmt.KeyDown -= new KeyEventHandler(txtAmt_KeyDown);
                _txtAmt = value;
                if (_txtAmt != null)
                    _txtAmt.KeyDown += new KeyEventHandler(txtAmt_KeyDown);
            }
        }

        private TextBox txtVat
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtVat;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtVat != null)
                    _txtVat.KeyDown -= new KeyEventHandler(txtVat_KeyDown);
                _txtVat = value;
                if (_txtVat != null)
                    _txtVat.KeyDown += new KeyEventHandler(txtVat_KeyDown);
            }
        }

        private TextBox txtHap
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtHap;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtHap != null)
                    _txtHap.KeyDown -= new KeyEventHandler(txtHap_KeyDown);
                _txtHap = value;
                if (_txtHap != null)
                    _txtHap.KeyDown += new KeyEventHandler(txtHap_KeyDown);
            }
        }

        private TextBox txtMemo
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get => _txtMemo;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtMemo != null)
                    _txtMemo.KeyDown -= new KeyEventHandler(txtMemo_KeyDown);
                _txtMemo = value;
                if (_txtMemo != null)
                    _txtMemo.KeyDown += new KeyEventHandler(txtMemo_KeyDown);
            }
        }
    }
}
