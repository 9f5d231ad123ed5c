/*
 * Builds the stock-status form's interface in code. The constructor first calls
 * InitializeComponent and then InitializeComponent_Impl, and only after that hooks the form's
 * lifecycle events. InitializeComponent_Impl creates every control and assigns it to the form's
 * properties, whose setters attach the control-level handlers. It then places a tool strip, a
 * two-row search panel laid out with absolute pixel coordinates, a nine-column read-only grid and
 * a status strip. The grid's column positions are referenced by index elsewhere, so
 * SetupBoxEaColumns(5, 6, 7) and the row values written by ProSearch depend on the order in which
 * the columns are added here.
 */
using Microsoft.Win32;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    public partial class frmSTOCKTT04 : Form
    {
        /// <summary>
        /// Order matters: the controls exist only after InitializeComponent_Impl returns, and the
        /// Load, Shown, FormClosed and Resize handlers all read those controls, so they are
        /// subscribed afterwards.
        /// </summary>
        public frmSTOCKTT04() : base()
        {
            InitializeComponent();
            InitializeComponent_Impl();
            Load += Form_Load;
            Shown += Form_Shown;
            FormClosed += Form_FormClosed;
            Resize += Form_Resize;
        }

        private void InitializeComponent_Impl()
        {
            // Each assignment goes through a property setter that detaches handlers from the
            // previous control and attaches them to the new one. This block is therefore where the
            // Click, KeyDown, TextChanged, Enter and CheckedChanged handlers actually get
            // connected.
            tsMain = new ToolStrip();
            btnSearch = new ToolStripButton();
            btnPrint = new ToolStripButton();
            btnExcel = new ToolStripButton();
            btnPrintSetup = new ToolStripButton();
            btnClose = new ToolStripButton();
            pnlSearch = new Panel();
            txtYY = new TextBox();
            txtMM = new TextBox();
            txtDD = new TextBox();
            btnCal = new Button();
            cboCenterCd = new ComboBox();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            cboLot = new ComboBox();
            txtJpNm = new TextBox();
            txtJpCd = new TextBox();
            cboSilsa = new ComboBox();
            cboStop = new ComboBox();
            chkAll = new CheckBox();
            btnPrevDay = new Button();
            btnNextDay = new Button();
            txtHapAmt = new TextBox();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();

            SuspendLayout();

            // ---------------- Form ----------------
            Text = "적정재고현황";
            // The Tag holds the same key that Form_FormClosed passes to RemoveMenuTab on the MDI
            // parent.
            Tag = "FRMSTOCKTT04";
            BackColor = System.Drawing.Color.FromArgb(240, 242, 248);
            AutoScaleMode = AutoScaleMode.None;
            // RestoreSettings also clamps the restored width and height to this minimum, so a
            // saved size can never shrink the form below 1240x680.
            MinimumSize = new Size(1240, 680);
            KeyPreview = true;
            Size = new Size(1320, 800);

            // ---------------- ToolStrip ----------------
            tsMain.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.ShowItemToolTips = false;
            tsMain.ImageScalingSize = new Size(20, 20);
            tsMain.Renderer = new DarkRenderer();

            // The F-key shown in each caption matches the key handled in ProcessCmdKey, which
            // performs the same action as the button.
            SetTsBtn(btnSearch, "조회(F6)", Ic("V"), System.Drawing.Color.FromArgb(0, 100, 180));
            SetTsBtn(btnPrint, "인쇄(F9)", Ic("P"), System.Drawing.Color.FromArgb(80, 90, 120));
            SetTsBtn(btnExcel, "엑셀(F10)", Ic("X"), System.Drawing.Color.FromArgb(0, 130, 80));
            SetTsBtn(btnPrintSetup, "설정(F12)", Ic("T"), System.Drawing.Color.FromArgb(90, 100, 110));
            SetTsBtn(btnClose, "종료(ESC)", Ic("X"), System.Drawing.Color.FromArgb(140, 30, 30));

            tsMain.Items.AddRange(new ToolStripItem[]
            {
                    btnSearch,
                    new ToolStripSeparator(),
                    btnPrint, btnExcel,
                    new ToolStripSeparator(),
                    btnPrintSetup,
                    btnClose
            });

            // ---------------- pnlSearch : X=2, 2행 — 라벨 y1/입력 y23 ----------------
            pnlSearch.Dock = DockStyle.Top;
            // A height of 96 fits both rows: headers sit at y 1 and 49, and inputs sit at y 23 and
            // 71 with a height of 24, so the last row ends at 95.
            pnlSearch.Height = 96;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // ---- 행1 ----
            AddHdr(pnlSearch, "조회일", 2, 1, 162);

            // The three date boxes and the calendar button are placed side by side from x 2 to
            // 164, filling the 162-pixel header above them. StyleNum right-aligns the boxes, and
            // the next lines switch them to centred text.
            StyleNum(txtYY, 2, 54);
            StyleNum(txtMM, 56, 36);
            StyleNum(txtDD, 92, 36);
            txtYY.TextAlign = HorizontalAlignment.Center;
            txtMM.TextAlign = HorizontalAlignment.Center;
            txtDD.TextAlign = HorizontalAlignment.Center;
            btnCal.SetBounds(128, 23, 36, 24);
            btnCal.Text = "\U0001F4C5";   // 📅
            btnCal.Font = new Font("Segoe UI Symbol", 10F);
            btnCal.FlatAppearance.BorderSize = 0;
            btnCal.FlatStyle = FlatStyle.Flat;
            btnCal.BackColor = System.Drawing.Color.FromArgb(60, 80, 120);
            btnCal.ForeColor = System.Drawing.Color.White;
            btnCal.TabStop = false;
            pnlSearch.Controls.AddRange(new Control[]
            {
                    txtYY, txtMM, txtDD, btnCal
            });

            // Each header shares its x position and width with the input block below it, so each
            // block starts where the previous one ends (164 + 150 = 314, 314 + 336 = 650).
            AddHdr(pnlSearch, "물류센터", 164, 1, 150);
            StyleCbo(cboCenterCd, 164, 150);

            AddHdr(pnlSearch, "매입처", 314, 1, 336);
            StyleTb(txtCustNm, 314, 230);
            // txtCustCd holds the supplier code that DoCustSearch fills in. ProSearch filters on
            // this code, not on the name.
            StyleTb(txtCustCd, 544, 76);
            txtCustNm.ImeMode = ImeMode.Hangul;
            StylePick(btnPickCust, 620);
            btnPickCust.Text = "…";
            pnlSearch.Controls.AddRange(new Control[]
            {
                    cboCenterCd, txtCustNm, txtCustCd, btnPickCust
            });

            // ---- 행2 ----
            AddHdr(pnlSearch, "위치", 2, 49, 130);
            AddHdr(pnlSearch, "품명", 132, 49, 306);
            AddHdr(pnlSearch, "실사기준", 438, 49, 86);
            AddHdr(pnlSearch, "중단", 524, 49, 80);

            // Second-row inputs pass y 71, which is the row-2 header at 49 plus its height of 22.
            StyleCbo(cboLot, 2, 130, 71);

            StyleTb(txtJpNm, 132, 200, 71);
            StyleTb(txtJpCd, 332, 106, 71);
            // The product code box is read-only, so it changes only through DoJpSearch or the
            // clearing done in the TextChanged and ProSearch handlers.
            txtJpCd.ReadOnly = true; txtJpCd.TabStop = false;
            txtJpNm.ImeMode = ImeMode.Hangul;

            StyleCbo(cboSilsa, 438, 86, 71);
            StyleCbo(cboStop, 524, 80, 71);

            // The checkbox state selects StockSearchMode in ProSearch. Its CheckedChanged handler
            // re-runs the query once the form has been shown.
            chkAll.SetBounds(608, 72, 92, 22);
            chkAll.Text = "부족재고";
            chkAll.Font = _lblFont;
            chkAll.ForeColor = System.Drawing.Color.FromArgb(50, 60, 80);

            // ← 이전일 / 이후일 → 네비 버튼
            btnPrevDay.SetBounds(704, 71, 76, 24);
            btnPrevDay.Text = "◀ 이전일";
            btnNextDay.SetBounds(784, 71, 76, 24);
            btnNextDay.Text = "이후일 ▶";
            foreach (var nb in new[] { btnPrevDay, btnNextDay })
            {
                nb.FlatStyle = FlatStyle.Flat;
                nb.BackColor = System.Drawing.Color.FromArgb(60, 80, 120);
                nb.ForeColor = System.Drawing.Color.White;
                nb.TabStop = false;
                nb.Font = new Font("굴림", 9F, FontStyle.Bold);
            }

            // 과부족금액 = 조회 결과 과부족금액 합계(읽기전용 표시)
            AddHdr(pnlSearch, "과부족금액", 864, 49, 110);
            // ProSearch writes the formatted total of the buamt values into this box after every
            // successful query.
            StyleNum(txtHapAmt, 864, 110, 71);
            txtHapAmt.ReadOnly = true;
            txtHapAmt.BackColor = System.Drawing.Color.FromArgb(255, 244, 214);

            pnlSearch.Controls.AddRange(new Control[]
            {
                    cboLot, txtJpNm, txtJpCd, cboSilsa, cboStop, chkAll,
                    btnPrevDay, btnNextDay, txtHapAmt
            });

            // ---------------- dgv ----------------
            ConfigGrid(dgv, 26);
            dgv.Dock = DockStyle.Fill;

            // These nine columns must keep this order. ProSearch adds each row as nine positional
            // values, and indices 5 to 7 are the quantity columns that get expanded into box and
            // each columns.
            dgv.Columns.Add(NewCol("품번", 80, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("품명", 300, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격", 110, ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("단위", 66, ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("입수", 52, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("현재고", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("적정재고", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("과부족", 95, ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("과부족금액", 110, ContentAlignment.MiddleRight));
            dgv.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            // 그리드 정렬 불가
            foreach (DataGridViewColumn c in dgv.Columns) c.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 박스/낱개 수량 표시 — ON 시 수량 그룹별 대표 열(현재고/적정재고/과부족)을 박스/낱개 2열로 확장
            SetupBoxEaColumns(5, 6, 7);

            // ---------------- StatusStrip ----------------
            stBar.BackColor = System.Drawing.Color.FromArgb(51, 68, 100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = System.Drawing.Color.White;
            lblStatus.Font = new Font("굴림", 10F, FontStyle.Bold);
            lblStatus.AutoSize = true;
            lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // WinForms docks the last-added control first. So stBar takes the bottom, tsMain the
            // top, pnlSearch the strip under it, and dgv, added first, fills whatever space
            // remains.
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM, txtDD);

            // Layout was suspended while every child was placed. Resuming without an immediate
            // pass and then calling PerformLayout applies docking once, after all controls are in
            // place.
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
