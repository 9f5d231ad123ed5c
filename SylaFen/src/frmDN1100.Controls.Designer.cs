using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmDN1100 : Form
    {
        // 굴림 고정 라벨 (재고조회 박스)
        private Label NewStockLabel(int x, int y)
        {
            var lb = new Label();
            lb.SetBounds(x, y, 80, 48);
            lb.AutoSize = false;
            lb.BackColor = Color.FromArgb(255, 235, 59);       // 진한 노랑
            lb.BorderStyle = BorderStyle.FixedSingle;
            lb.TextAlign = ContentAlignment.MiddleCenter;
            lb.Font = new Font("굴림", HunFontMax, FontStyle.Bold);
            lb.ForeColor = Color.FromArgb(20, 30, 50);
            lb.Tag = "FIXEDFONT";
            return lb;
        }

        // 글씨가 칸보다 넓으면 들어갈 때까지 글씨 크기를 줄임(박스마다 따로)
        private void ShowStock(Label lb, string text)
        {
            if (lb == null) return;
            try
            {
                string src = (text ?? "").Trim();
                lb.Text = src;
                int avail = lb.ClientSize.Width - 6;

                float size = HunFontMax;
                while (src.Length > 0 && size > 9f)
                {
                    using (Font f = new Font("굴림", size, FontStyle.Bold))
                        if (TextRenderer.MeasureText(src, f).Width <= avail) break;
                    size -= 1f;
                }
                if (Math.Abs(lb.Font.Size - size) > 0.01f || !lb.Font.Bold)
                    lb.Font = new Font("굴림", size, FontStyle.Bold);
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1100.ShowStock", ex); }
        }

        public void ApplyFont()
        {
            FixStockBoxes();
        }

        private void FixStockBoxes()
        {
            Label[] boxes = { _lblHunBox, _lblHunEa };
            foreach (var lb in boxes)
            {
                if (lb == null) continue;
                try
                {
                    if (lb.Height != 48) lb.Height = 48;
                    lb.BackColor = Color.White;
                    lb.TextAlign = ContentAlignment.MiddleCenter;
                    ShowStock(lb, lb.Text);
                }
                catch (Exception ex) { ErrorLogger.Log("frmDN1100.FixStockBoxes", ex); }
            }
        }

        private static void StyleTb(TextBox tb, int x, int w, int y)
        {
            tb.SetBounds(x, y, w, 24);
            tb.Font = _tbFont; tb.BorderStyle = BorderStyle.FixedSingle; tb.BackColor = Color.White;
        }
        private static void StyleNum(TextBox tb, int x, int w, int y)
        {
            StyleTb(tb, x, w, y);
            tb.TextAlign = HorizontalAlignment.Right;
        }
        private static void StyleMoney(TextBox tb, int x, int w, int y)
        {
            StyleNum(tb, x, w, y);
            tb.ReadOnly = true; tb.BackColor = Color.FromArgb(245, 247, 252); tb.TabStop = false;
        }
        private static void StyleCbo(ComboBox cbo, int x, int w, int y, bool editable = false)
        {
            cbo.SetBounds(x, y, w, 24);
            cbo.Font = _tbFont;
            cbo.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
        }
        private static void StylePick(Button b, int x, int y)
        {
            b.SetBounds(x, y, 30, 24);
            b.FlatStyle = FlatStyle.Flat; b.BackColor = Color.FromArgb(60, 80, 120);
            b.ForeColor = Color.White; b.TabStop = false;
        }

        private void ConfigGrid(DataGridView g, int rowH)
        {
            g.BackgroundColor = Color.White; g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false; g.AllowUserToAddRows = false; g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect; g.MultiSelect = false;
            g.ReadOnly = false; g.Font = new Font("굴림", 10f, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false; g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = rowH;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100); hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var a = DataGridViewContentAlignment.MiddleLeft;
            if (align == ContentAlignment.MiddleCenter) a = DataGridViewContentAlignment.MiddleCenter;
            else if (align == ContentAlignment.MiddleRight) a = DataGridViewContentAlignment.MiddleRight;
            var c = new DataGridViewTextBoxColumn() { HeaderText = text, Width = width };
            c.DefaultCellStyle = new DataGridViewCellStyle() { Alignment = a, ForeColor = Color.Black };
            return c;
        }

        private DataGridViewComboBoxColumn NewGubunCombo(int width)
        {
            var c = new DataGridViewComboBoxColumn() { HeaderText = "구분", Width = width, FlatStyle = FlatStyle.Flat, DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton };
            c.DefaultCellStyle = new DataGridViewCellStyle() { Alignment = DataGridViewContentAlignment.MiddleCenter, ForeColor = Color.Black };
            c.Items.AddRange(GUBUN_ITEMS);
            return c;
        }

        // 주 버튼: 글자 + 아이콘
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

        [DebuggerNonUserCode()]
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

        [DebuggerStepThrough()]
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
                    _btnNew.Click -= new EventHandler(btnNew_Click);
                }

                _btnNew = value;
                if (_btnNew != null)
                {
                    _btnNew.Click += new EventHandler(btnNew_Click);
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
                    _btnSave.Click -= new EventHandler(btnSave_Click);
                }

                _btnSave = value;
                if (_btnSave != null)
                {
                    _btnSave.Click += new EventHandler(btnSave_Click);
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
                    _btnDelete.Click -= new EventHandler(btnDelete_Click);
                }

                _btnDelete = value;
                if (_btnDelete != null)
                {
                    _btnDelete.Click += new EventHandler(btnDelete_Click);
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
                    _btnSearch.Click -= new EventHandler(btnSearch_Click);
                }

                _btnSearch = value;
                if (_btnSearch != null)
                {
                    _btnSearch.Click += new EventHandler(btnSearch_Click);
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
                    _btnPrint.Click -= new EventHandler(btnPrint_Click);
                }

                _btnPrint = value;
                if (_btnPrint != null)
                {
                    _btnPrint.Click += new EventHandler(btnPrint_Click);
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
                    _btnExcel.Click -= new EventHandler(btnExcel_Click);
                }

                _btnExcel = value;
                if (_btnExcel != null)
                {
                    _btnExcel.Click += new EventHandler(btnExcel_Click);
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
                    _btnPrintSetup.Click -= new EventHandler(btnPrintSetup_Click);
                }

                _btnPrintSetup = value;
                if (_btnPrintSetup != null)
                {
                    _btnPrintSetup.Click += new EventHandler(btnPrintSetup_Click);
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
                    _btnClose.Click -= new EventHandler(btnClose_Click);
                }

                _btnClose = value;
                if (_btnClose != null)
                {
                    _btnClose.Click += new EventHandler(btnClose_Click);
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
                    _txtYY.KeyDown -= new KeyEventHandler(ymd_KeyDown);
                }

                _txtYY = value;
                if (_txtYY != null)
                {
                    _txtYY.KeyDown += new KeyEventHandler(ymd_KeyDown);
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
                    _txtMM.KeyDown -= new KeyEventHandler(ymd_KeyDown);
                }

                _txtMM = value;
                if (_txtMM != null)
                {
                    _txtMM.KeyDown += new KeyEventHandler(ymd_KeyDown);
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
                    _txtDD.KeyDown -= new KeyEventHandler(ymd_KeyDown);
                }

                _txtDD = value;
                if (_txtDD != null)
                {
                    _txtDD.KeyDown += new KeyEventHandler(ymd_KeyDown);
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
            get
            {
                return _txtCustCd;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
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
                    _btnPickCust.Click -= new EventHandler(btnPickCust_Click);
                }

                _btnPickCust = value;
                if (_btnPickCust != null)
                {
                    _btnPickCust.Click += new EventHandler(btnPickCust_Click);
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
                    _btnDealList.Click -= new EventHandler(btnDealList_Click);
                }

                _btnDealList = value;
                if (_btnDealList != null)
                {
                    _btnDealList.Click += new EventHandler(btnDealList_Click);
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

        private TextBox txtJpNm
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtJpNm;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtJpNm != null)
                {
                    _txtJpNm.KeyDown -= new KeyEventHandler(txtJpNm_KeyDown);
                }

                _txtJpNm = value;
                if (_txtJpNm != null)
                {
                    _txtJpNm.KeyDown += new KeyEventHandler(txtJpNm_KeyDown);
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
                    _txtJpCd.KeyDown -= new KeyEventHandler(txtJpCd_KeyDown);
                }

                _txtJpCd = value;
                if (_txtJpCd != null)
                {
                    _txtJpCd.KeyDown += new KeyEventHandler(txtJpCd_KeyDown);
                }
            }
        }

        private TextBox txtBar
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtBar;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtBar != null)
                {
                    _txtBar.KeyDown -= new KeyEventHandler(txtBar_KeyDown);
                }

                _txtBar = value;
                if (_txtBar != null)
                {
                    _txtBar.KeyDown += new KeyEventHandler(txtBar_KeyDown);
                }
            }
        }

        private TextBox txtUnit
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtUnit;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _txtUnit = value;
            }
        }

        private TextBox txtDanwi
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtDanwi;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _txtDanwi = value;
            }
        }

        private TextBox txtLot
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtLot;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _txtLot = value;
            }
        }

        private ComboBox cboGubun
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboGubun;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_cboGubun != null)
                {
                    _cboGubun.KeyDown -= new KeyEventHandler(cboGubun_KeyDown);
                }

                _cboGubun = value;
                if (_cboGubun != null)
                {
                    _cboGubun.KeyDown += new KeyEventHandler(cboGubun_KeyDown);
                }
            }
        }

    }
}
