using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmDN2100 : Form
    {
        // ---- 폼 스타일 헬퍼 ----
        static void StyleMoney(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.White;
            tb.TextAlign = HorizontalAlignment.Right;
        }
        static void StyleSum(TextBox tb, int x, int y, int w)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont;
            tb.BorderStyle = BorderStyle.FixedSingle;
            tb.BackColor = Color.FromArgb(255, 252, 225);
            tb.TextAlign = HorizontalAlignment.Right;
            tb.ReadOnly = true;
        }
        static void StyleCbo(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDownList;
        }
        static void StyleCboEdit(ComboBox cbo, int x, int y, int w)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = ComboBoxStyle.DropDown;
        }
        void ConfigGrid(DataGridView g, int rowH)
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
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }
        DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            DataGridViewContentAlignment a = align switch { ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter, ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight, _ => DataGridViewContentAlignment.MiddleLeft };
            return new DataGridViewTextBoxColumn { HeaderText = text, Width = width, DefaultCellStyle = new DataGridViewCellStyle { Alignment = a, ForeColor = Color.Black } };
        }
        static void SetTsBtn(ToolStripButton b, string txt, Image icon, Color bg)
        {
            b.Text = txt; b.AutoSize = false; b.Size = new Size(96, 32);
            b.Image = icon; b.ImageAlign = ContentAlignment.MiddleLeft;
            b.TextAlign = ContentAlignment.MiddleRight;
            b.BackColor = bg; b.ForeColor = Color.White;
            b.Font = new Font("굴림", 10f, FontStyle.Bold);
            b.Padding = new Padding(4, 0, 6, 0);
        }
        static Image Ic(string letter)
        {
            var bmp = new Bitmap(20, 20);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                using (var f = new Font("굴림", 10f, FontStyle.Bold))
                using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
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
            get => _tsMain;
            set => _tsMain = value;
        }

        private ToolStripButton btnSearch
        {
            get => _btnSearch;
            set
            {
                if (_btnSearch != null) _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null) _btnSearch.Click += btnSearch_Click;
            }
        }

        private ToolStripButton btnNew
        {
            get => _btnNew;
            set
            {
                if (_btnNew != null) _btnNew.Click -= btnNew_Click;
                _btnNew = value;
                if (_btnNew != null) _btnNew.Click += btnNew_Click;
            }
        }

        private ToolStripButton btnSave
        {
            get => _btnSave;
            set
            {
                if (_btnSave != null) _btnSave.Click -= btnSave_Click;
                _btnSave = value;
                if (_btnSave != null) _btnSave.Click += btnSave_Click;
            }
        }

        private ToolStripButton btnDelete
        {
            get => _btnDelete;
            set
            {
                if (_btnDelete != null) _btnDelete.Click -= btnDelete_Click;
                _btnDelete = value;
                if (_btnDelete != null) _btnDelete.Click += btnDelete_Click;
            }
        }

        private ToolStripButton btnTukga
        {
            get => _btnTukga;
            set
            {
                if (_btnTukga != null) _btnTukga.Click -= btnTukga_Click;
                _btnTukga = value;
                if (_btnTukga != null) _btnTukga.Click += btnTukga_Click;
            }
        }

        private ToolStripButton btnPrint
        {
            get => _btnPrint;
            set
            {
                if (_btnPrint != null) _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null) _btnPrint.Click += btnPrint_Click;
            }
        }

        private ToolStripButton btnExcel
        {
            get => _btnExcel;
            set
            {
                if (_btnExcel != null) _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null) _btnExcel.Click += btnExcel_Click;
            }
        }

        private ToolStripButton btnSettings
        {
            get => _btnSettings;
            set
            {
                if (_btnSettings != null) _btnSettings.Click -= btnSettings_Click;
                _btnSettings = value;
                if (_btnSettings != null) _btnSettings.Click += btnSettings_Click;
            }
        }

        private ToolStripButton btnClose
        {
            get => _btnClose;
            set
            {
                if (_btnClose != null) _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null) _btnClose.Click += btnClose_Click;
            }
        }

        private TextBox txtYY
        {
            get => _txtYY;
            set
            {
                if (_txtYY != null) _txtYY.KeyDown -= date_KeyDown;
                _txtYY = value;
                if (_txtYY != null) _txtYY.KeyDown += date_KeyDown;
            }
        }

        private TextBox txtMM
        {
            get => _txtMM;
            set
            {
                if (_txtMM != null) _txtMM.KeyDown -= date_KeyDown;
                _txtMM = value;
                if (_txtMM != null) _txtMM.KeyDown += date_KeyDown;
            }
        }

        private TextBox txtDD
        {
            get => _txtDD;
            set
            {
                if (_txtDD != null) _txtDD.KeyDown -= date_KeyDown;
                _txtDD = value;
                if (_txtDD != null) _txtDD.KeyDown += date_KeyDown;
            }
        }

        private ComboBox cboCust
        {
            get => _cboCust;
            set
            {
                if (_cboCust != null) _cboCust.KeyDown -= cboCust_KeyDown;
                _cboCust = value;
                if (_cboCust != null) _cboCust.KeyDown += cboCust_KeyDown;
            }
        }

        private ComboBox cboCode
        {
            get => _cboCode;
            set => _cboCode = value;
        }

        private Button btnPickCust
        {
            get => _btnPickCust;
            set
            {
                if (_btnPickCust != null) _btnPickCust.Click -= btnPickCust_Click;
                _btnPickCust = value;
                if (_btnPickCust != null) _btnPickCust.Click += btnPickCust_Click;
            }
        }

        private ComboBox cboDanGb
        {
            get => _cboDanGb;
            set => _cboDanGb = value;
        }

        private ComboBox cboJUNNO
        {
            get => _cboJUNNO;
            set
            {
                if (_cboJUNNO != null) _cboJUNNO.KeyDown -= cboJUNNO_KeyDown;
                _cboJUNNO = value;
                if (_cboJUNNO != null) _cboJUNNO.KeyDown += cboJUNNO_KeyDown;
            }
        }

        private ComboBox cboCENTER
        {
            get => _cboCENTER;
            set => _cboCENTER = value;
        }

        private ComboBox cboBuse
        {
            get => _cboBuse;
            set => _cboBuse = value;
        }

        private ComboBox cboSacd
        {
            get => _cboSacd;
            set => _cboSacd = value;
        }

        private TextBox txtJpCd
        {
            get => _txtJpCd;
            set => _txtJpCd = value;
        }

        private TextBox txtJEPUM
        {
            get => _txtJEPUM;
            set
            {
                if (_txtJEPUM != null) _txtJEPUM.KeyDown -= txtJEPUM_KeyDown;
                _txtJEPUM = value;
                if (_txtJEPUM != null) _txtJEPUM.KeyDown += txtJEPUM_KeyDown;
            }
        }

        private Button btnPickJp
        {
            get => _btnPickJp;
            set
            {
                if (_btnPickJp != null) _btnPickJp.Click -= btnPickJp_Click;
                _btnPickJp = value;
                if (_btnPickJp != null) _btnPickJp.Click += btnPickJp_Click;
            }
        }

        private TextBox txtUNIT
        {
            get => _txtUNIT;
            set => _txtUNIT = value;
        }

        private TextBox txtJpDanwi
        {
            get => _txtJpDanwi;
            set => _txtJpDanwi = value;
        }

        private ComboBox cboDANWI
        {
            get => _cboDANWI;
            set => _cboDANWI = value;
        }

        private ComboBox cboGUBUN
        {
            get => _cboGUBUN;
            set => _cboGUBUN = value;
        }

        private TextBox txtCnt
        {
            get => _txtCnt;
            set => _txtCnt = value;
        }

        private TextBox txtBoxQty
        {
            get => _txtBoxQty;
            set
            {
                if (_txtBoxQty != null) _txtBoxQty.KeyDown -= txtBoxQty_KeyDown;
                _txtBoxQty = value;
                if (_txtBoxQty != null) _txtBoxQty.KeyDown += txtBoxQty_KeyDown;
            }
        }

        private TextBox txtEaQty
        {
            get => _txtEaQty;
            set
            {
                if (_txtEaQty != null) _txtEaQty.KeyDown -= txtEaQty_KeyDown;
                _txtEaQty = value;
                if (_txtEaQty != null) _txtEaQty.KeyDown += txtEaQty_KeyDown;
            }
        }

        private TextBox txtTotQty
        {
            get => _txtTotQty;
            set
            {
                if (_txtTotQty != null) _txtTotQty.KeyDown -= txtTotQty_KeyDown;
                _txtTotQty = value;
                if (_txtTotQty != null) _txtTotQty.KeyDown += txtTotQty_KeyDown;
            }
        }

        private TextBox txtIBGa
        {
            get => _txtIBGa;
            set => _txtIBGa = value;
        }

        private TextBox txtBoxGa
        {
            get => _txtBoxGa;
            set
            {
                if (_txtBoxGa != null) _txtBoxGa.KeyDown -= txtBoxGa_KeyDown;
                _txtBoxGa = value;
                if (_txtBoxGa != null) _txtBoxGa.KeyDown += txtBoxGa_KeyDown;
            }
        }

        private TextBox txtEaGa
        {
            get => _txtEaGa;
            set
            {
                if (_txtEaGa != null) _txtEaGa.KeyDown -= txtEaGa_KeyDown;
                _txtEaGa = value;
                if (_txtEaGa != null) _txtEaGa.KeyDown += txtEaGa_KeyDown;
            }
        }

        private TextBox txtAMT
        {
            get => _txtAMT;
            set
            {
                if (_txtAMT != null) _txtAMT.KeyDown -= txtAMT_KeyDown;
                _txtAMT = value;
                if (_txtAMT != null) _txtAMT.KeyDown += txtAMT_KeyDown;
            }
        }

        private TextBox txtVAT
        {
            get => _txtVAT;
            set
            {
                if (_txtVAT != null) _txtVAT.KeyDown -= txtVAT_KeyDown;
                _txtVAT = value;
                if (_txtVAT != null) _txtVAT.KeyDown += txtVAT_KeyDown;
            }
        }
    }
}
