using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;


namespace SylaFen
{
    public partial class frmBUY12 : Form
    {
        private IContainer components;

        private ToolStripButton _btnSearch;
        private ToolStripButton _btnPrint;
        private ToolStripButton _btnExcel;
        private ToolStripButton _btnPrintSetup;
        private ToolStripButton _btnClose;
        private TextBox _txtStYY;
        private TextBox _txtStMM;
        private TextBox _txtStDD;
        private TextBox _txtEdYY;
        private TextBox _txtEdMM;
        private TextBox _txtEdDD;
        private Button _btnStPick;
        private Button _btnEdPick;
        private ComboBox _cboBuseCd;
        private ComboBox _cboCarCd;
        private ComboBox _cboOrGb;
        private ComboBox _cboVatGb;
        private TextBox _txtCustNm;
        private TextBox _txtCustCd;
        private Button _btnPickCust;
        private TextBox _txtJpNm;
        private TextBox _txtJpCd;
        private Button _btnPickJp;
        private DataGridView _dgv;

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is not null)
                    components.Dispose();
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

        private ToolStrip tsMain { get; set; }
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
                    _btnSearch.Click -= btnSearch_Click;
                _btnSearch = value;
                if (_btnSearch != null)
                    _btnSearch.Click += btnSearch_Click;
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
                    _btnPrint.Click -= btnPrint_Click;
                _btnPrint = value;
                if (_btnPrint != null)
                    _btnPrint.Click += btnPrint_Click;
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
                    _btnExcel.Click -= btnExcel_Click;
                _btnExcel = value;
                if (_btnExcel != null)
                    _btnExcel.Click += btnExcel_Click;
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
                    _btnPrintSetup.Click -= btnPrintSetup_Click;
                _btnPrintSetup = value;
                if (_btnPrintSetup != null)
                    _btnPrintSetup.Click += btnPrintSetup_Click;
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
                    _btnClose.Click -= btnClose_Click;
                _btnClose = value;
                if (_btnClose != null)
                    _btnClose.Click += btnClose_Click;
            }
        }

        private Panel pnlSearch { get; set; }
        private TextBox txtStYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtStYY;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStYY != null)
                {
                    _txtStYY.KeyDown -= ymd_KeyDown;
                    _txtStYY.Enter -= txt_Enter;
                }

                _txtStYY = value;
                if (_txtStYY != null)
                {
                    _txtStYY.KeyDown += ymd_KeyDown;
                    _txtStYY.Enter += txt_Enter;
                }
            }
        }

        private TextBox txtStMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtStMM;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStMM != null)
                {
                    _txtStMM.KeyDown -= ymd_KeyDown;
                    _txtStMM.Enter -= txt_Enter;
                }

                _txtStMM = value;
                if (_txtStMM != null)
                {
                    _txtStMM.KeyDown += ymd_KeyDown;
                    _txtStMM.Enter += txt_Enter;
                }
            }
        }

        private TextBox txtStDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtStDD;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtStDD != null)
                {
                    _txtStDD.KeyDown -= ymd_KeyDown;
                    _txtStDD.Enter -= txt_Enter;
                }

                _txtStDD = value;
                if (_txtStDD != null)
                {
                    _txtStDD.KeyDown += ymd_KeyDown;
                    _txtStDD.Enter += txt_Enter;
                }
            }
        }

        private TextBox txtEdYY
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtEdYY;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdYY != null)
                {
                    _txtEdYY.KeyDown -= ymd_KeyDown;
                    _txtEdYY.Enter -= txt_Enter;
                }

                _txtEdYY = value;
                if (_txtEdYY != null)
                {
                    _txtEdYY.KeyDown += ymd_KeyDown;
                    _txtEdYY.Enter += txt_Enter;
                }
            }
        }

        private TextBox txtEdMM
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtEdMM;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdMM != null)
                {
                    _txtEdMM.KeyDown -= ymd_KeyDown;
                    _txtEdMM.Enter -= txt_Enter;
                }

                _txtEdMM = value;
                if (_txtEdMM != null)
                {
                    _txtEdMM.KeyDown += ymd_KeyDown;
                    _txtEdMM.Enter += txt_Enter;
                }
            }
        }

        private TextBox txtEdDD
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _txtEdDD;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_txtEdDD != null)
                {
                    _txtEdDD.KeyDown -= ymd_KeyDown;
                    _txtEdDD.Enter -= txt_Enter;
                }

                _txtEdDD = value;
                if (_txtEdDD != null)
                {
                    _txtEdDD.KeyDown += ymd_KeyDown;
                    _txtEdDD.Enter += txt_Enter;
                }
            }
        }

        private Button btnStPick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnStPick;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnStPick != null)
                    _btnStPick.Click -= btnStPick_Click;
                _btnStPick = value;
                if (_btnStPick != null)
                    _btnStPick.Click += btnStPick_Click;
            }
        }

        private Button btnEdPick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnEdPick;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnEdPick != null)
                    _btnEdPick.Click -= btnEdPick_Click;
                _btnEdPick = value;
                if (_btnEdPick != null)
                    _btnEdPick.Click += btnEdPick_Click;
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

        private ComboBox cboVatGb
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _cboVatGb;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _cboVatGb = value;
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
                    _txtCustNm.Enter -= txt_Enter;
                }

                _txtCustNm = value;
                if (_txtCustNm != null)
                {
                    _txtCustNm.KeyDown += txtCustNm_KeyDown;
                    _txtCustNm.TextChanged += txtCustNm_TextChanged;
                    _txtCustNm.Enter += txt_Enter;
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
                    _txtCustCd.KeyDown -= ymd_KeyDown;
                    _txtCustCd.Enter -= txt_Enter;
                }

                _txtCustCd = value;
                if (_txtCustCd != null)
                {
                    _txtCustCd.KeyDown += ymd_KeyDown;
                    _txtCustCd.Enter += txt_Enter;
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
                    _btnPickCust.Click -= btnPickCust_Click;
                _btnPickCust = value;
                if (_btnPickCust != null)
                    _btnPickCust.Click += btnPickCust_Click;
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
                    _txtJpNm.KeyDown -= txtJpNm_KeyDown;
                    _txtJpNm.TextChanged -= txtJpNm_TextChanged;
                    _txtJpNm.Enter -= txt_Enter;
                }

                _txtJpNm = value;
                if (_txtJpNm != null)
                {
                    _txtJpNm.KeyDown += txtJpNm_KeyDown;
                    _txtJpNm.TextChanged += txtJpNm_TextChanged;
                    _txtJpNm.Enter += txt_Enter;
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
                    _txtJpCd.KeyDown -= ymd_KeyDown;
                    _txtJpCd.Enter -= txt_Enter;
                }

                _txtJpCd = value;
                if (_txtJpCd != null)
                {
                    _txtJpCd.KeyDown += ymd_KeyDown;
                    _txtJpCd.Enter += txt_Enter;
                }
            }
        }

        private Button btnPickJp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _btnPickJp;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_btnPickJp != null)
                    _btnPickJp.Click -= btnPickJp_Click;
                _btnPickJp = value;
                if (_btnPickJp != null)
                    _btnPickJp.Click += btnPickJp_Click;
            }
        }

        private Panel pnlGrid { get; set; }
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
                _dgv = value;
            }
        }

        private StatusStrip stBar { get; set; }
        private ToolStripStatusLabel lblStatus { get; set; }
        private void InitializeComponent_Impl()
        {
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtStYY = new TextBox();
            txtStMM = new TextBox();
            txtStDD = new TextBox();
            txtEdYY = new TextBox();
            txtEdMM = new TextBox();
            txtEdDD = new TextBox();
            btnStPick = new Button();
            btnEdPick = new Button();
            cboBuseCd = new ComboBox();
            cboCarCd = new ComboBox();
            cboOrGb = new ComboBox();
            cboVatGb = new ComboBox();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            txtJpNm = new TextBox();
            txtJpCd = new TextBox();
            btnPickJp = new Button();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            SuspendLayout();
            Text = "상품매입매출집계";
            Tag = "FRMBUY12";
            BackColor = Color.FromArgb(240, 242, 248);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            MinimumSize = new Size(1300, 700);
            KeyPreview = true;
            Size = new Size(1400, 800);
            tsMain.BackColor = Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch, "조회(F6)", Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Color.FromArgb(80, 90, 120));
            SetTsBtn(btnClose, "종료(ESC)", Color.FromArgb(180, 60, 60));
            tsMain.Items.AddRange(new ToolStripItem[] { btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose });
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Height = 96;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매입기간", 0, 1, 23, txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
            cboBuseCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "영업부서", 328, 1, 23, cboBuseCd, 134);
            cboCarCd.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "배송부서", 462, 1, 23, cboCarCd, 134);
            SaleReportHelper.PlaceCustInline(pnlSearch, "거래처", 0, 49, 71, txtCustNm, txtCustCd, btnPickCust, 200, 60, false);
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 260, 49, 71, txtJpNm, txtJpCd, btnPickJp, 200, 60, false);
            cboOrGb.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "주문구분", 596, 1, 23, cboOrGb, 134);
            cboVatGb.DropDownStyle = ComboBoxStyle.DropDownList;
            SaleReportHelper.PlaceComboInline(pnlSearch, "과세", 730, 1, 23, cboVatGb, 70);
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("품번", 70, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 260, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 80, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("매입수량", 85, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매입평단가", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매입금액", 110, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출수량", 85, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출평단가", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("매출금액", 110, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.Programmatic;
            stBar.BackColor = Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);
            DateInputFormatter.Attach(txtStYY, txtStMM, txtStDD);
            DateInputFormatter.Attach(txtEdYY, txtEdMM, txtEdDD);
            ResumeLayout(false);
            PerformLayout();
        }

        private void ConfigGrid(DataGridView g)
        {
            g.BackgroundColor = Color.White;
            g.BorderStyle = BorderStyle.None;
            g.RowHeadersVisible = false;
            g.AllowUserToAddRows = false;
            g.AllowUserToDeleteRows = false;
            g.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            g.MultiSelect = false;
            g.ReadOnly = true;
            g.Font = new Font("굴림", 10F, FontStyle.Bold);
            g.GridColor = Color.FromArgb(210, 215, 230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 28;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51, 68, 100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(248, 250, 253);
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var da = align switch
            {
                ContentAlignment.MiddleCenter => DataGridViewContentAlignment.MiddleCenter,
                ContentAlignment.MiddleRight => DataGridViewContentAlignment.MiddleRight,
                _ => DataGridViewContentAlignment.MiddleLeft
            };
            return new DataGridViewTextBoxColumn
            {
                HeaderText = text,
                Width = width,
                DefaultCellStyle = new DataGridViewCellStyle
                {
                    Alignment = da,
                    ForeColor = Color.Black
                }
            };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text = txt;
            btn.AutoSize = false;
            btn.Size = new Size(110, 36);
            btn.Font = new Font("굴림", 10F, FontStyle.Bold);
            btn.ForeColor = Color.White;
            btn.BackColor = bg;
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
        }

        private class DarkRenderer : ToolStripProfessionalRenderer
        {
            public DarkRenderer() : base(new DarkColors())
            {
            }
        }

        private class DarkColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
            public override Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
            public override Color ToolStripBorder => Color.FromArgb(51, 68, 100);
        }
    }
}
