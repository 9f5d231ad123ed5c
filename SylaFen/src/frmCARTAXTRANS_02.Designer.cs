using System.Drawing;
using System.Windows.Forms;

namespace SylaFen
{
    public partial class frmCARTAXTRANS_02 : Form
    {
        private ToolStrip tsMain;
        private ToolStripButton btnSearch, btnNew, btnSave, btnDelete, btnPrint, btnExcel, btnPrintSetup, btnClose;

        private Panel pnlTop;
        private TextBox txtYY, txtMM;
        private Button btnCal;
        private Button btnSelAll, btnSelNone, btnWebSend, btnWebCancel, btnEmailSend, btnEmailCancel, btnEmailResend, btnDocStatus;

        private DataGridView dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        // 지연생성 공급자 — 확인 실패 시 무효화
        private PopbillTaxHelper.Supplier? _sup;
        // 발행취소 후 팝빌 문서 삭제 실패로 관리번호를 유지한 건수 — 처리 후 안내
        private int _keepNoN = 0;

        private void InitializeComponent_Impl()
        {
            this.tsMain = new ToolStrip();
            this.btnSearch = new ToolStripButton();
            this.btnNew = new ToolStripButton();
            this.btnSave = new ToolStripButton();
            this.btnDelete = new ToolStripButton();
            this.btnPrint = new ToolStripButton();
            this.btnExcel = new ToolStripButton();
            this.btnPrintSetup = new ToolStripButton();
            this.btnClose = new ToolStripButton();

            this.pnlTop = new Panel();
            this.txtYY = new TextBox();
            this.txtMM = new TextBox();
            this.btnCal = new Button();
            this.btnSelAll = new Button();
            this.btnSelNone = new Button();
            this.btnWebSend = new Button();
            this.btnWebCancel = new Button();
            this.btnEmailSend = new Button();
            this.btnEmailCancel = new Button();
            this.btnEmailResend = new Button();
            this.btnDocStatus = new Button();

            this.dgv = new DataGridView();

            this.SuspendLayout();
            this.Text = TITLE;
            this.Tag = PROG_ID;
            this.BackColor = Color.FromArgb(240, 242, 248);
            this.AutoScaleMode = AutoScaleMode.None;
            this.MinimumSize = new Size(1100, 600);
            this.KeyPreview = true;
            this.Size = new Size(1290, 720);

            // ---- 툴스트립 ----
            CarFormHelper.BuildStandardToolbar(tsMain, btnSearch, btnNew, btnSave, btnDelete, btnPrint, btnExcel, btnPrintSetup, btnClose);
            btnSearch.Click += (s, e) => ProSearch();
            btnNew.Click += (s, e) => ProNew();
            btnPrint.Click += (s, e) => DoPrint();
            btnExcel.Click += (s, e) => DoExcel();
            btnPrintSetup.Click += (s, e) => AppGlobals.ShowPrinterSetupDialog(this);
            btnClose.Click += (s, e) => Close();
            btnSave.Enabled = false;   // 이 화면은 저장 없음(팝빌 연동)
            btnDelete.Enabled = false;
            btnSave.ToolTipText = "이 화면은 저장 기능이 없습니다";
            btnDelete.ToolTipText = "이 화면은 삭제 기능이 없습니다";

            // ---- 상단 패널 ----
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 49;
            pnlTop.BackColor = SaleReportHelper.PanelBg;

            int x = 2;
            SaleReportHelper.PlaceMonthInline(pnlTop, "작성월", x, 1, 23, txtYY, txtMM, btnCal);
            btnCal.Click += (s, e) => SaleReportHelper.ShowMonthPicker(btnCal, txtYY, txtMM);
            x += 124;

            // 전체선택/전체해제
            Pair(btnSelAll, "전체선택", btnSelNone, "전체해제", ref x, 96, Color.FromArgb(0, 110, 70), Color.FromArgb(120, 80, 40));

            // 팝빌 동작 — 웹사이트전송/이메일발행=OK 톤, 발행취소/이메일취소=Cancel 톤
            StyleBtn(btnWebSend,       "웹사이트전송",  PbColor);
            StyleBtn(btnEmailSend,     "이메일발행",    PbColor);
            StyleBtn(btnEmailCancel,   "이메일취소",    PbCancelColor);
            StyleBtn(btnWebCancel,     "발행취소",      PbCancelColor);
            // 2줄 레이아웃 — 이후 버튼은 TaxIssueLayout.Put으로 위치 지정
            x = TaxIssueLayout.Place(pnlTop, x, 1, 22, 23, 24, btnWebSend, btnEmailSend, btnEmailCancel, btnWebCancel) + 30;

            // 부가 기능
            StyleBtn(btnEmailResend, "e-mail 재발행", PbColor);
            StyleBtn(btnDocStatus,   "문서상태확인",  PbColor);
            TaxIssueLayout.Put(btnEmailResend, "e-mail 재발행", x,             23, 24);
            TaxIssueLayout.Put(btnDocStatus,   "문서상태확인", x + TaxIssueLayout.BtnW + 4, 23, 24);

            btnSelAll.Click += new EventHandler(this.btnSelAll_Click);
            btnSelNone.Click += new EventHandler(this.btnSelNone_Click);
            btnWebSend.Click += new EventHandler(this.btnWebSend_Click);
            btnWebCancel.Click += new EventHandler(this.btnWebCancel_Click);
            btnEmailSend.Click += new EventHandler(this.btnEmailSend_Click);
            btnEmailCancel.Click += new EventHandler(this.btnEmailCancel_Click);
            btnEmailResend.Click += new EventHandler(this.btnEmailResend_Click);
            btnDocStatus.Click += new EventHandler(this.btnDocStatus_Click);

            pnlTop.Controls.AddRange(new Control[]
            {
                btnSelAll, btnSelNone,
                btnWebSend, btnWebCancel,
                btnEmailSend, btnEmailCancel, btnEmailResend, btnDocStatus
            });

            // ---- 그리드 ----
            CarFormHelper.ConfigureGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgv.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            dgv.CurrentCellDirtyStateChanged += new EventHandler(this.dgv_CurrentCellDirtyStateChanged);

            // 컬럼 20개: 선택 + 표시 14개 + 숨김 5개
            DataGridViewCheckBoxColumn colSel = new DataGridViewCheckBoxColumn
            {
                HeaderText = "선택", Width = 44, SortMode = DataGridViewColumnSortMode.NotSortable
            };
            dgv.Columns.Add(colSel);
            dgv.Columns.Add(Col("등록문서번호", 110, DataGridViewContentAlignment.MiddleCenter));
            dgv.Columns.Add(Col("전송확인", 160, DataGridViewContentAlignment.MiddleLeft));
            dgv.Columns.Add(Col("작성일", 84, DataGridViewContentAlignment.MiddleCenter));
            dgv.Columns.Add(Col("품목명", 160, DataGridViewContentAlignment.MiddleLeft));
            dgv.Columns.Add(Col("공급가", 100, DataGridViewContentAlignment.MiddleRight));
            dgv.Columns.Add(Col("사업자번호", 110, DataGridViewContentAlignment.MiddleCenter));
            dgv.Columns.Add(Col("상호", 180, DataGridViewContentAlignment.MiddleLeft));
            dgv.Columns.Add(Col("대표자", 80, DataGridViewContentAlignment.MiddleLeft));
            dgv.Columns.Add(Col("주소", 260, DataGridViewContentAlignment.MiddleLeft));
            dgv.Columns.Add(Col("업태", 100, DataGridViewContentAlignment.MiddleLeft));
            dgv.Columns.Add(Col("종목", 100, DataGridViewContentAlignment.MiddleLeft));
            dgv.Columns.Add(Col("담당자", 80, DataGridViewContentAlignment.MiddleLeft));
            dgv.Columns.Add(Col("담당전화", 110, DataGridViewContentAlignment.MiddleLeft));
            dgv.Columns.Add(Col("e-mail", 180, DataGridViewContentAlignment.MiddleLeft));
            // 숨김 컬럼
            foreach (string h in new string[] { "팩스", "코드", "전표", "전송번호", "구분" })
            {
                DataGridViewTextBoxColumn c = Col(h, 80, DataGridViewContentAlignment.MiddleLeft);
                c.Visible = false;
                dgv.Columns.Add(c);
            }
            dgv.CellFormatting += (s, e) =>
            {
                if (e.ColumnIndex == G_YMD && e.Value is string v && v.Length == 10)
                {
                    e.Value = v.Substring(2);   // 화면 표시만 YY-MM-DD (DB는 YYYY-MM-DD 유지)
                    e.FormattingApplied = true;
                }
            };

            // ---- 상태줄 ----
            stBar = CarFormHelper.MakeStatusBar(ref lblStatus);

            Controls.Add(dgv);
            Controls.Add(pnlTop);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            DateInputFormatter.Attach(txtYY, txtMM, null);

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private static readonly Color PbColor = Color.FromArgb(70, 90, 130);

        // 2줄 병치 버튼 (위 top, 아래 bottom)
        private static void Pair(Button top, string topText, Button bottom, string bottomText,
            ref int x, int w, Color topBg, Color bottomBg)
        {
            StyleBtn(top, topText, topBg);
            top.SetBounds(x, 1, w, 22);
            StyleBtn(bottom, bottomText, bottomBg);
            bottom.SetBounds(x, 23, w, 24);
            x += w + 4;
        }
        private static readonly Color PbCancelColor = Color.FromArgb(150, 70, 50);

        private static void StyleBtn(Button b, string text, Color bg)
        {
            b.Text = text;
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.BackColor = bg;
            b.ForeColor = Color.White;
            b.Font = new Font("굴림", 9f, FontStyle.Bold);
            b.Cursor = Cursors.Hand;
            b.TabStop = false;
        }

        private static DataGridViewTextBoxColumn Col(string header, int width, DataGridViewContentAlignment align)
        {
            return CarFormHelper.ColTxt(header, width, true, align);
        }
    }
}
