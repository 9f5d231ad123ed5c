using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen {
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class frmSALE007 : Form
    {
        private bool _formShown;
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
internal SalesScope Scope { get; set; } = SalesScope.ForUser();
protected virtual void ApplyScope()
{
    // Locks the customer name, code and pick button according to the current scope. Subclasses may
    // override this.
    Scope.LockCustInputs(txtCustNm, txtCustCd, new Control[] { btnPickCust });
}

        private SaleSumPanel _sum;

        private string REG_ROOT => "SOFTWARE\\QUATAFEN\\SETTINGS\\" + GetType().Name;

        #region "폼 수명주기"

        public frmSALE007()
            
        {
            InitializeComponent();
            this.InitializeComponent_Impl();
            // Handlers are attached after the controls are built, so layout during construction
            // does not trigger a save.
            this.Load += Form_Load;
            this.Shown += Form_Shown;
            this.FormClosed += Form_FormClosed;
            this.Resize += Form_Resize;
        }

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
            txtJpNm = new TextBox();
            txtJpCd = new TextBox();
            btnPickJp = new Button();
            txtCustNm = new TextBox();
            txtCustCd = new TextBox();
            btnPickCust = new Button();
            dgv = new DataGridView();
            stBar = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            SuspendLayout();
            
            // Form
            Text= "단품매출원장"; Tag= "FRMSALE007";
            BackColor= Color.FromArgb(240,242,248);
            // Scaling is off, so the fixed pixel positions in the search panel are used as
            // written.
            AutoScaleMode= AutoScaleMode.None;
            MinimumSize= new Size(1300,700);
            
            KeyPreview= true; Size= new Size(1400, 800);

            // 툴바 (상단 고정)
            tsMain.BackColor = Color.FromArgb(51,68,100);
            tsMain.GripStyle = ToolStripGripStyle.Hidden;
            tsMain.Renderer = new DarkRenderer();
            SetTsBtn(btnSearch,    "조회(F6)",  Color.FromArgb(0,100,180));
            SetTsBtn(btnPrint,     "인쇄(F9)", Color.FromArgb(80,90,120));
            SetTsBtn(btnExcel,     "엑셀(F10)",   Color.FromArgb(0,130,80));
            SetTsBtn(btnPrintSetup,"설정(F12)", Color.FromArgb(80,90,120));
            SetTsBtn(btnClose,     "종료(ESC)",  Color.FromArgb(180,60,60));
            tsMain.Items.AddRange(new ToolStripItem[]{
                btnSearch, new ToolStripSeparator(), btnPrint, btnPrintSetup, btnExcel, new ToolStripSeparator(), btnClose});

            // 검색 패널
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.BackColor = SaleReportHelper.PanelBg;

            // 1행 : [매출기간 (입력) ~ (입력)]  상품  매출처
            SaleReportHelper.PlaceDateRangeInline(pnlSearch, "매출기간", 0, 1, 23,
                txtStYY, txtStMM, txtStDD, txtEdYY, txtEdMM, txtEdDD, btnStPick, btnEdPick);
            SaleReportHelper.PlaceCustInline(pnlSearch, "상품", 328, 1, 23,
                txtJpNm, txtJpCd, btnPickJp, 200, 60, false);
            SaleReportHelper.PlaceCustInline(pnlSearch, "매출처", 588, 1, 23,
                txtCustNm, txtCustCd, btnPickCust, 200, 60, false);
            _sum = SaleSumPanel.Place(pnlSearch, 848, 1, 23, 100);
            pnlSearch.Height = 48;

            // 그리드
            ConfigGrid(dgv);
            dgv.Dock = DockStyle.Fill;
            dgv.Columns.Add(NewCol("일자",    55,  ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("코드",    70,  ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("상호",   220,  ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("전표",    80,  ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("순번",    45,  ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품번",    70,  ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("품명",   200,  ContentAlignment.MiddleLeft));
            dgv.Columns.Add(NewCol("규격",    70,  ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("단위",    45,  ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("박스수",  60,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개수",  60,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("총수량",  65,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("박스가",  80,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("낱개가",  80,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("공급가",  95,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("부가세",  85,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("금액",   100,  ContentAlignment.MiddleRight));
            dgv.Columns.Add(NewCol("구분",    55,  ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("과세",    55,  ContentAlignment.MiddleCenter));
            dgv.Columns.Add(NewCol("참고사항",150,  ContentAlignment.MiddleLeft));
            ApplyQtyGroupHeader(dgv);
            // 전표·순번·품번·품명·규격·단위는 숨김
            dgv.Columns[3].Visible = false;
            dgv.Columns[4].Visible = false;
            dgv.Columns[5].Visible = false;
            dgv.Columns[6].Visible = false;
            dgv.Columns[7].Visible = false;
            dgv.Columns[8].Visible = false;
            dgv.DefaultCellStyle.ForeColor = Color.Black;
            foreach (DataGridViewColumn c in dgv.Columns)
                c.SortMode = DataGridViewColumnSortMode.Programmatic;

            // 상태바 (하단 고정)
            stBar.BackColor = Color.FromArgb(51,68,100);
            stBar.SizingGrip = false;
            lblStatus.ForeColor = Color.White;
            lblStatus.Font = new Font("굴림",10f,FontStyle.Bold);
            lblStatus.AutoSize = true; lblStatus.Spring = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            stBar.Items.Add(lblStatus);

            // ★ Dock 추가 순서 = 표시 순서 고정 (Dock 추가 순서가 뒤바뀌지 않도록)
            Controls.Add(dgv);
            Controls.Add(pnlSearch);
            Controls.Add(tsMain);
            Controls.Add(stBar);

            // 년월일 입력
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
            g.Font = new Font("굴림",10f,FontStyle.Bold);
            g.GridColor = Color.FromArgb(210,215,230);
            g.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            g.EnableHeadersVisualStyles = false;
            g.ColumnHeadersHeight = 28;
            g.RowTemplate.Height = 26;
            var hs = g.ColumnHeadersDefaultCellStyle;
            hs.BackColor = Color.FromArgb(51,68,100);
            hs.ForeColor = Color.White;
            hs.Font = AppFontManager.GridRowFont(FontStyle.Bold);
            hs.Alignment = DataGridViewContentAlignment.MiddleCenter;
            g.AlternatingRowsDefaultCellStyle.BackColor = Color.White;
        }

        // 수량(박스·낱개·총수량)과 단가(박스·낱개) 열을 그룹 헤더로 묶음
        private static void ApplyQtyGroupHeader(DataGridView g)
        {
            // Two columns count as adjacent only if both were found and b sits directly after a in
            // display order. Moving a column breaks its group, and that column keeps its original
            // header.
            bool Adj(int a, int b)
                => a >= 0 && b >= 0 && g.Columns[b].DisplayIndex == g.Columns[a].DisplayIndex + 1;
            // Any failure is logged and the grid keeps its plain single-row headers.
            try
            {
                int iB = -1, iP = -1, iT = -1, iAmp = -1, iAmg = -1;
                foreach (DataGridViewColumn c in g.Columns)
                {
                    string h = (c.HeaderText ?? "").Trim();
                    if (h == "박스수") iB = c.Index;
                    else if (h == "낱개수") iP = c.Index;
                    else if (h == "총수량") iT = c.Index;
                    else if (h == "박스가") iAmp = c.Index;
                    else if (h == "낱개가") iAmg = c.Index;
                }
                var groups = new List<(string, int[])>();
                var headers = new Dictionary<int, string>();
                if (Adj(iB, iP))
                {
                    headers[iB] = "박스";
                    headers[iP] = "낱개";
                    // 총수량 joins the quantity group only when it directly follows 낱개수. Otherwise
                    // the group covers just the box and piece columns.
                    if (Adj(iP, iT))
                    {
                        groups.Add(("수량", new int[] { iB, iP, iT }));
                        headers[iT] = "총수량";
                    }
                    else
                        groups.Add(("수량", new int[] { iB, iP }));
                }
                if (Adj(iAmp, iAmg))
                {
                    groups.Add(("단가", new int[] { iAmp, iAmg }));
                    headers[iAmp] = "박스";
                    headers[iAmg] = "낱개";
                }
                // Nothing is attached when no adjacent pair was found.
                if (groups.Count > 0) GridGroupHeader.Attach(g, groups, headers);
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE007.ApplyQtyGroupHeader", ex); }
        }

        private DataGridViewTextBoxColumn NewCol(string text, int width, ContentAlignment align)
        {
            var al = align == ContentAlignment.MiddleRight ? DataGridViewContentAlignment.MiddleRight
                   : align == ContentAlignment.MiddleCenter ? DataGridViewContentAlignment.MiddleCenter
                   : DataGridViewContentAlignment.MiddleLeft;
            return new DataGridViewTextBoxColumn
            {
                HeaderText=text, Width=width,
                DefaultCellStyle=new DataGridViewCellStyle{ Alignment=al, ForeColor=Color.Black }
            };
        }

        private void SetTsBtn(ToolStripButton btn, string txt, Color bg)
        {
            btn.Text=txt; btn.AutoSize=false; btn.Size=new Size(110,36);
            btn.Font=new Font("굴림",10f,FontStyle.Bold);
            btn.ForeColor=Color.White; btn.BackColor=bg;
            btn.DisplayStyle=ToolStripItemDisplayStyle.Text;
        }

        #endregion

        #region "폼 로드"

        private void Form_Load(object sender, EventArgs e)
        {
            RestoreSettings();
            ApplyScope();
            // This always overwrites the date boxes on Load, replacing any dates set before the
            // form loaded.
            InitDateInputs();

        }



        private void Form_Shown(object sender, EventArgs e)
        {
            _formShown = true;
            txtJpNm.Focus();
        }

        private void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The bounds of a minimized window are not its normal size, so they are not saved.
            if (this.WindowState != FormWindowState.Minimized)
                SaveSettings();
            (this.MdiParent as frmMain)?.RemoveMenuTab(AppGlobals.ProgIdOf(this));
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            // Saving waits until the form has been shown. Otherwise the SetBounds in
            // RestoreSettings would fire Resize during Load and write values back before the form
            // is on screen.
            if (!_formShown || this.WindowState == FormWindowState.Minimized) return;
            SaveSettings();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                // These keys are handled before the focused control sees them, so Escape closes
                // the form even while a text box has focus. F1 is not handled here and still
                // reaches the text box handlers.
                case Keys.F6:  ProSearch(); return true;
                case Keys.F9:  GridReportHelper.PrintSale007Report(this, dgv, null, "단품매출원장", BuildPeriodStr(), BuildCustDisplay(), false); return true;
                case Keys.F10: GridReportHelper.ExcelExportSale007(this, dgv, null, "단품매출원장", BuildPeriodStr(), BuildCustDisplay(), false); return true;
                case Keys.Escape: this.Close(); return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region "날짜 입력"

        private void InitDateInputs()
        {
            DateTime dt   = DateTime.Now;
            // The default range runs from the first of the current month to today. For example, on
            // 2024-03-15 it gives 2024-03-01 to 2024-03-15.
            DateTime mFst = new DateTime(dt.Year, dt.Month, 1);
            txtStYY.Text = mFst.ToString("yyyy");
            txtStMM.Text = mFst.ToString("MM");
            txtStDD.Text = "01";
            txtEdYY.Text = dt.ToString("yyyy");
            txtEdMM.Text = dt.ToString("MM");
            txtEdDD.Text = dt.ToString("dd");
        }

        #endregion

        #region "상품 검색"

        private void txtJpNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter: e.SuppressKeyPress = true; DoJepumSearch(); break;
                case Keys.F1:    e.SuppressKeyPress = true; e.Handled = true; DoJepumSearch(); break;
            }
        }

        /// <summary>
        /// Any edit to the product name drops the picked code. ProSearch refuses to run without a
        /// code, so the user has to pick the product again.
        /// </summary>
        private void txtJpNm_TextChanged(object sender, EventArgs e)
        {
            txtJpCd.Text = "";
        }

        private void btnPickJp_Click(object sender, EventArgs e) { DoJepumSearch(); }

        private void DoJepumSearch()
        {
            string q = (txtJpNm.Text ?? "").Trim();
            if (q.Length == 0) { txtJpNm.Focus(); return; }
            try
            {
                JepumSearchResult r = JepumSearchHelper.Search(q, "", "매출처", "", "", "B", this, false);
                // A cancelled search keeps the typed text selected for retyping, and the code
                // stays empty.
                if (r == null) { txtJpNm.SelectAll(); return; }
                // Assigning the name clears txtJpCd through TextChanged, so the code is set
                // second.
                txtJpNm.Text = r.JpNm;
                txtJpCd.Text = r.JpCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE007.DoJepumSearch", ex); }
        }

        #endregion

        #region "고객 검색"

        private void txtCustNm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter: e.SuppressKeyPress = true; DoCustSearch(); break;
                case Keys.F1:    e.SuppressKeyPress = true; e.Handled = true; DoCustSearch(); break;
            }
        }

        /// <summary>
        /// Any edit to the customer name drops the picked code, so a stale code is never sent with
        /// a changed name.
        /// </summary>
        private void txtCustNm_TextChanged(object sender, EventArgs e)
        {
            txtCustCd.Text = "";
        }

        private void btnPickCust_Click(object sender, EventArgs e) { DoCustSearch(); }

        private void DoCustSearch()
        {
            // With a fixed customer the search never opens, so the locked values cannot be
            // replaced.
            if (Scope.HasFixCust) return;
            string q = (txtCustNm.Text ?? "").Trim();
            if (q.Length == 0) { txtCustNm.Focus(); return; }
            try
            {
                CustSearchResult r = CustSearchHelper.Search(q, "매출처", "", this, null, Scope.Sacd, null, false);
                if (r == null) return;
                txtCustNm.Text = r.Sangho;
                txtCustCd.Text = r.CustCd;
            }
            catch (Exception ex) { ErrorLogger.Log("frmSALE007.DoCustSearch", ex); }
        }

        #endregion

        #region "조회"

        private void ProSearch()
        {
            // The date is built from the boxes without validation. For example, "2024", "3", "1"
            // gives "20240301". PadLeft(8) only pads short input, so a year of "24" gives
            // "00240301".
            string stYmd = (txtStYY.Text.Trim() + txtStMM.Text.Trim().PadLeft(2,'0') + txtStDD.Text.Trim().PadLeft(2,'0')).PadLeft(8,'0');
            string edYmd = (txtEdYY.Text.Trim() + txtEdMM.Text.Trim().PadLeft(2,'0') + txtEdDD.Text.Trim().PadLeft(2,'0')).PadLeft(8,'0');
            string jpCd  = (txtJpCd.Text ?? "").Trim();
            string custCd= (txtCustCd.Text ?? "").Trim();

            // A product code is required, which means one must have been picked. The customer code
            // may be empty.
            if (jpCd.Length == 0)
            {
                MessageBox.Show("상품을 입력 후 조회하세요.", this.Text);
                txtJpNm.Focus(); return;
            }

            string saupCd = AppGlobals.SaupCd;

            try
            {
                this.Cursor = Cursors.WaitCursor;
                dgv.SuspendLayout();
                // The grid and summary are cleared before Scope.Apply. If Apply rejects the query,
                // the grid stays empty and the finally block still restores the layout and cursor.
                dgv.Rows.Clear();
                _sum?.Clear();

                var q = new SylaFen.Core.Models.SalesQuery
                {
                    Saup = saupCd, StartYmd = stYmd, EndYmd = edYmd,
                    JpCd = jpCd, CustCd = custCd };
                if (!Scope.Apply(q, this, this.Text)) return;

                var svc = new SylaFen.Core.Services.SalesService(new SylaFen.Core.Data.SalesRepository(WinFormsDbConnectionProvider.Instance));
                // When the API client is logged in, the query goes through it and the UI thread
                // blocks until it completes. Otherwise it goes to the local repository.
                var res = (QuatafenApiClient.Instance.IsLoggedIn
                        ? QuatafenApiClient.Instance.GetSalesByProductAsync(q).GetAwaiter().GetResult()
                        : svc.GetByProduct(q))?.Rows;

                // An empty result leaves the grid empty and shows the message; no subtotal or
                // total rows are added.
                if (res.Count == 0)
                {
                    lblStatus.Text = "  조회 결과 없음";
                    MessageBox.Show("조회 데이터가 없습니다.", this.Text,
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                string lastYmd = "";
                decimal[] daySum    = new decimal[6]; // [0]=박스수 [1]=낱개수 [2]=총수량 [3]=공급가 [4]=부가세 [5]=금액
                decimal[] grandSum  = new decimal[6];

                foreach (var row in res)
                {
                    string ymd = row.ymd ?? "";

                    // 일자 바뀌면 일자소계
                    if (lastYmd.Length > 0 && ymd != lastYmd)
                    {
                        AddDaySubtotal(lastYmd, daySum);
                        for (int k = 0; k < daySum.Length; k++) daySum[k] = 0;
                    }

                    // The date is shown only on the first row of each date group.
                    string dispYmd = (ymd != lastYmd) ? FormatYmdShort(ymd) : "";
                    string gubun = (row.gubun_120 ?? "").Trim();
                    // The default values "매출" and "과세" are blanked, so only exceptions stand out
                    // in these columns.
                    string dispG = (string.IsNullOrEmpty(gubun) || gubun == "매출") ? "" : gubun;
                    string vatgb = (row.vatgb_120 ?? "").Trim();
                    string dispV = (string.IsNullOrEmpty(vatgb) || vatgb == "과세") ? "" : vatgb;

                    dgv.Rows.Add(
                        dispYmd,
                        (row.custcd_120 ?? "").Trim(),                        // 코드
                        (row.sangho_030 ?? "").Trim(),                        // 상호
                        (row.junno_120  ?? "").Trim(),                        // 전표
                        row.seq_120.HasValue ? row.seq_120.Value.ToString() : "", // 순번
                        (row.jpcd_120   ?? "").Trim(),                        // 품번
                        (row.jpnm_020   ?? "").Trim(),                        // 품명
                        (row.unit_020   ?? "").Trim(),                        // 규격
                        (row.danwi_020  ?? "").Trim(),                        // 단위
                        FmtN(row.boxqty_120),                                 // 박스수
                        FmtN(row.eaqty_120),                                  // 낱개수
                        FmtN(row.totqty_120),                                 // 총수량
                        FmtN(row.slboxga_120),                                // 박스가
                        FmtN(row.sleaga_120),                                 // 낱개가
                        FmtN(row.amt_120),                                    // 공급가
                        FmtN(row.vat_120),                                    // 부가세
                        FmtN(row.hap_120),                                    // 금액
                        dispG,                                                // 구분
                        dispV,                                                // 과세
                        (row.memo_120 ?? "").Trim()                           // 참고사항
                    );

                    // Missing amounts count as 0 in the sums, while FmtN shows them blank in the
                    // row.
                    decimal box  = row.boxqty_120 ?? 0;
                    decimal ea   = row.eaqty_120  ?? 0;
                    decimal qty  = row.totqty_120 ?? 0;
                    decimal amt  = row.amt_120    ?? 0;
                    decimal vat  = row.vat_120    ?? 0;
                    decimal hap  = row.hap_120    ?? 0;
                    daySum[0]+=box; daySum[1]+=ea; daySum[2]+=qty;
                    daySum[3]+=amt; daySum[4]+=vat; daySum[5]+=hap;
                    grandSum[0]+=box; grandSum[1]+=ea; grandSum[2]+=qty;
                    grandSum[3]+=amt; grandSum[4]+=vat; grandSum[5]+=hap;
                    // The summary panel receives the raw, untrimmed gubun value, unlike the grid
                    // column.
                    _sum?.Add(row.gubun_120, row.vatgb_120 ?? "", hap);
                    lastYmd = ymd;
                }

                if (lastYmd.Length > 0)
                    AddDaySubtotal(lastYmd, daySum);

                AddTotal(grandSum);
                _sum?.Show();

                // The row count includes the subtotal rows and the total row.
                lblStatus.Text = $"  조회 완료 — {dgv.Rows.Count:#,##0}행  /  상품: {txtJpCd.Text} {txtJpNm.Text}";
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("frmSALE007.ProSearch", ex);
                MessageBox.Show("조회 오류: " + ex.Message, this.Text);
            }
            finally
            {
                // This runs on every exit path inside the try, including the early returns, so
                // SuspendLayout is always matched.
                dgv.ResumeLayout();
                this.Cursor = Cursors.Default;
            }
        }

        private void AddDaySubtotal(string ymd, decimal[] sum)
        {
            // Nine blanks fill columns 0 to 8, with the date in column 0. Unit prices are left
            // blank because a sum of prices has no meaning. "소계" goes in the 구분 column.
            int idx = dgv.Rows.Add(
                FormatYmdShort(ymd), "", "", "", "", "", "", "", "",  // 일자에 날짜, 나머지 빈칸
                FmtN(sum[0]),   // 박스수
                FmtN(sum[1]),   // 낱개수
                FmtN(sum[2]),   // 총수량
                "", "",          // 박스가, 낱개가
                FmtN(sum[3]),   // 공급가
                FmtN(sum[4]),   // 부가세
                FmtN(sum[5]),   // 금액
                "소계", "", ""  // 구분, 과세, 참고사항
            );
            var s = dgv.Rows[idx].DefaultCellStyle;
            s.BackColor = Color.FromArgb(232,240,252);
            s.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            s.ForeColor = Color.Black;
        }

        private void AddTotal(decimal[] sum)
        {
            int idx = dgv.Rows.Add(
                "", "", "", "", "", "", "", "", "",  // 일자·코드·상호·전표·순번·품번·품명·규격·단위 빈칸
                FmtN(sum[0]),   // 박스수
                FmtN(sum[1]),   // 낱개수
                FmtN(sum[2]),   // 총수량
                "", "",          // 박스가, 낱개가
                FmtN(sum[3]),   // 공급가
                FmtN(sum[4]),   // 부가세
                FmtN(sum[5]),   // 금액
                "합계", "", ""  // 구분, 과세, 참고사항
            );
            var s = dgv.Rows[idx].DefaultCellStyle;
            s.BackColor = Color.FromArgb(255,245,220);
            s.Font      = AppFontManager.GridRowFont(FontStyle.Bold);
            s.ForeColor = Color.Black;
        }

        // 일자 표시: Mid(ymd,5,2) + "-" + Mid(ymd,7,2) → "MM-dd"
        private static string FormatYmdShort(string ymd)
        {
            // Input shorter than 8 characters is returned unchanged, including null. Mid is
            // 1-based, so "20240315" becomes "03-15".
            if (ymd == null || ymd.Length < 8) return ymd;
            return Strings.Mid(ymd, 5, 2) + "-" + Strings.Mid(ymd, 7, 2);
        }

        // 0/null → 빈칸, 그 외 #,##0.##
        private static string FmtN(decimal? v)
        {
            // Zero and null both show blank. A value that rounds to zero is not blank: 0.004 shows
            // as "0". For example, 1234.567 shows as "1,234.57" and 1234.5 shows as "1,234.5".
            if (!v.HasValue || v.Value == 0m) return "";
            return v.Value.ToString("#,##0.##");
        }

        #endregion

        #region "조회조건 문자열 빌드"

        private string BuildCond()
        {
            return $"[ 기간: {txtStYY.Text}-{txtStMM.Text}-{txtStDD.Text} ~ {txtEdYY.Text}-{txtEdMM.Text}-{txtEdDD.Text}" +
                   $"   상품: {txtJpCd.Text} {txtJpNm.Text}   매출처: {txtCustNm.Text} ]";
        }

        // 인쇄 헤더용 "yyyy-MM-dd ~ yyyy-MM-dd"
        private string BuildPeriodStr()
        {
            // Month and day are zero-padded but the year is not. For example, "2024", "3", "5"
            // gives "2024-03-05".
            string s1 = txtStYY.Text.Trim();
            string s2 = txtStMM.Text.Trim().PadLeft(2, '0');
            string s3 = txtStDD.Text.Trim().PadLeft(2, '0');
            string e1 = txtEdYY.Text.Trim();
            string e2 = txtEdMM.Text.Trim().PadLeft(2, '0');
            string e3 = txtEdDD.Text.Trim().PadLeft(2, '0');

            return $"{s1}-{s2}-{s3} ~ {e1}-{e2}-{e3}";
        }

        // 인쇄 헤더용 상품·매출처 표시 (상호+코드)
        private string BuildCustDisplay()
            => Scope.AppendTo(BuildCustDisplayCore());

        /// <summary>
        /// The product part is omitted when its name is empty. An empty customer name prints as
        /// "매출처 : 전체". The code in brackets is added only when one was picked.
        /// </summary>
        private string BuildCustDisplayCore()
        {
            var parts = new System.Collections.Generic.List<string>();
            string jpNm   = (txtJpNm.Text ?? "").Trim();
            string jpCd   = (txtJpCd.Text ?? "").Trim();
            string custNm = (txtCustNm.Text ?? "").Trim();
            string custCd = (txtCustCd.Text ?? "").Trim();

            if (jpNm.Length > 0)
                parts.Add(jpCd.Length > 0 ? $"상품 : {jpNm} ({jpCd})" : $"상품 : {jpNm}");

            if (custNm.Length > 0)
                parts.Add(custCd.Length > 0 ? $"매출처 : {custNm} ({custCd})" : $"매출처 : {custNm}");
            else
                parts.Add("매출처 : 전체");

            return string.Join("   ", parts);
        }

        #endregion

        #region "메인에서 호출 / 엑셀"

        public void PreloadAndSearch(string jpcd, string jpnm,
            string stYmd, string edYmd, string custCd = "", string custNm = "")
        {
            // Setting txtJpNm.Text fires txtJpNm_TextChanged, which clears txtJpCd, so the code
            // must be written after the name. The customer pair below follows the same order.
            txtJpNm.Text   = jpnm;
            txtJpCd.Text   = jpcd;
            txtCustNm.Text = custNm;
            txtCustCd.Text = custCd;
            // The customer fields were just overwritten from the parameters, so scope is applied
            // again, but only when it has a fixed customer.
            if (Scope.HasFixCust) ApplyScope();

            // A date shorter than 8 characters leaves the current boxes unchanged. A null date
            // throws here before any search runs.
            if (stYmd.Length >= 8)
            {
                txtStYY.Text = stYmd.Substring(0,4);
                txtStMM.Text = stYmd.Substring(4,2);
                txtStDD.Text = stYmd.Substring(6,2);
            }
            if (edYmd.Length >= 8)
            {
                txtEdYY.Text = edYmd.Substring(0,4);
                txtEdMM.Text = edYmd.Substring(4,2);
                txtEdDD.Text = edYmd.Substring(6,2);
            }
            ProSearch();
        }

        private void btnSearch_Click(object sender, EventArgs e) { ProSearch(); }
        private void btnPrint_Click(object sender, EventArgs e) { GridReportHelper.PrintSale007Report(this, dgv, null, "단품매출원장", BuildPeriodStr(), BuildCustDisplay(), false); }
        private void btnExcel_Click(object sender, EventArgs e) { GridReportHelper.ExcelExportSale007(this, dgv, null, "단품매출원장", BuildPeriodStr(), BuildCustDisplay(), false); }
        private void btnPrintSetup_Click(object sender, EventArgs e) { SylaFen.AppGlobals.ShowPrinterSetupDialog(this); }

        private void btnClose_Click(object sender, EventArgs e) { this.Close(); }

        #endregion

        #region "공용"

        /// <summary>
        /// Enter moves focus forward through this list. Only the date boxes, txtJpCd and txtCustCd
        /// use this handler; the two name boxes open their search dialogs instead. Enter in
        /// txtCustCd runs the search.
        /// </summary>
        private void ymd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter) return;
            e.SuppressKeyPress = true;
            var order = new[]{ txtStYY,txtStMM,txtStDD,txtEdYY,txtEdMM,txtEdDD,txtJpNm,txtJpCd,txtCustNm,txtCustCd };
            for (int i = 0; i < order.Length; i++)
            {
                if (sender != order[i]) continue;
                if (sender == txtCustCd) { ProSearch(); return; }
                if (i + 1 < order.Length) { order[i+1].Focus(); order[i+1].SelectAll(); }
                return;
            }
        }

        private void txt_Enter(object sender, EventArgs e)
        {
            // SelectAll is deferred so it runs after the focus change completes. A mouse click
            // that gives focus would otherwise reset the selection.
            if (sender is TextBox tb) this.BeginInvoke((Action)(() => tb.SelectAll()));
        }

        private void SaveSettings()
        {
            // Bounds are stored per form type under HKCU because REG_ROOT uses GetType().Name.
            // Registry errors are ignored, so a failed save never blocks closing or resizing.
            try { using (var rk = Registry.CurrentUser.CreateSubKey(REG_ROOT))
            { if (rk == null) return;
              rk.SetValue("FORM_LEFT", this.Left, RegistryValueKind.DWord);
              rk.SetValue("FORM_TOP", this.Top, RegistryValueKind.DWord);
              rk.SetValue("FORM_WIDTH", this.Width, RegistryValueKind.DWord);
              rk.SetValue("FORM_HEIGHT", this.Height, RegistryValueKind.DWord); } }
            catch { }
        }

        private void RestoreSettings()
        {
            try { using (var rk = Registry.CurrentUser.OpenSubKey(REG_ROOT))
            { if (rk == null) return;
              int w = Conversions.ToInteger(rk.GetValue("FORM_WIDTH", 1500));
              int hh = Conversions.ToInteger(rk.GetValue("FORM_HEIGHT", 800));
              int l = Conversions.ToInteger(rk.GetValue("FORM_LEFT", 60));
              int t = Conversions.ToInteger(rk.GetValue("FORM_TOP", 60));
              // This runs only when the key exists. Missing values default to 1500×800 at (60,60),
              // and the size is raised to MinimumSize; for example, a stored width of 900 restores
              // as 1300.
              this.SetBounds(l, t, Math.Max(w, this.MinimumSize.Width), Math.Max(hh, this.MinimumSize.Height)); } }
            catch { }
        }

        // ── 컨트롤 참조 ──
        internal ToolStrip tsMain{get=>_tsMain;set{_tsMain=value;}}
        /// <summary>
        /// Each setter moves its event handlers from the old control to the new one, so replacing a
        /// control keeps its events wired.
        /// </summary>
        internal ToolStripButton btnSearch{get=>_btnSearch;set{if(_btnSearch!=null)_btnSearch.Click-=btnSearch_Click;_btnSearch=value;if(_btnSearch!=null)_btnSearch.Click+=btnSearch_Click;}}
        internal ToolStripButton btnPrint{get=>_btnPrint;set{if(_btnPrint!=null)_btnPrint.Click-=btnPrint_Click;_btnPrint=value;if(_btnPrint!=null)_btnPrint.Click+=btnPrint_Click;}}
        internal ToolStripButton btnExcel{get=>_btnExcel;set{if(_btnExcel!=null)_btnExcel.Click-=btnExcel_Click;_btnExcel=value;if(_btnExcel!=null)_btnExcel.Click+=btnExcel_Click;}}
        internal ToolStripButton btnPrintSetup{get=>_btnPrintSetup;set{if(_btnPrintSetup!=null)_btnPrintSetup.Click-=btnPrintSetup_Click;_btnPrintSetup=value;if(_btnPrintSetup!=null)_btnPrintSetup.Click+=btnPrintSetup_Click;}}
        internal ToolStripButton btnClose{get=>_btnClose;set{if(_btnClose!=null)_btnClose.Click-=btnClose_Click;_btnClose=value;if(_btnClose!=null)_btnClose.Click+=btnClose_Click;}}
        internal TextBox txtStYY{get=>_txtStYY;set{if(_txtStYY!=null){_txtStYY.KeyDown-=ymd_KeyDown;_txtStYY.Enter-=txt_Enter;}_txtStYY=value;if(_txtStYY!=null){_txtStYY.KeyDown+=ymd_KeyDown;_txtStYY.Enter+=txt_Enter;}}}
        internal TextBox txtStMM{get=>_txtStMM;set{if(_txtStMM!=null){_txtStMM.KeyDown-=ymd_KeyDown;_txtStMM.Enter-=txt_Enter;}_txtStMM=value;if(_txtStMM!=null){_txtStMM.KeyDown+=ymd_KeyDown;_txtStMM.Enter+=txt_Enter;}}}
        internal TextBox txtStDD{get=>_txtStDD;set{if(_txtStDD!=null){_txtStDD.KeyDown-=ymd_KeyDown;_txtStDD.Enter-=txt_Enter;}_txtStDD=value;if(_txtStDD!=null){_txtStDD.KeyDown+=ymd_KeyDown;_txtStDD.Enter+=txt_Enter;}}}
        internal TextBox txtEdYY{get=>_txtEdYY;set{if(_txtEdYY!=null){_txtEdYY.KeyDown-=ymd_KeyDown;_txtEdYY.Enter-=txt_Enter;}_txtEdYY=value;if(_txtEdYY!=null){_txtEdYY.KeyDown+=ymd_KeyDown;_txtEdYY.Enter+=txt_Enter;}}}
        internal TextBox txtEdMM{get=>_txtEdMM;set{if(_txtEdMM!=null){_txtEdMM.KeyDown-=ymd_KeyDown;_txtEdMM.Enter-=txt_Enter;}_txtEdMM=value;if(_txtEdMM!=null){_txtEdMM.KeyDown+=ymd_KeyDown;_txtEdMM.Enter+=txt_Enter;}}}
        internal TextBox txtEdDD{get=>_txtEdDD;set{if(_txtEdDD!=null){_txtEdDD.KeyDown-=ymd_KeyDown;_txtEdDD.Enter-=txt_Enter;}_txtEdDD=value;if(_txtEdDD!=null){_txtEdDD.KeyDown+=ymd_KeyDown;_txtEdDD.Enter+=txt_Enter;}}}
        internal Button btnStPick{get=>_btnStPick;set{_btnStPick=value;}}
        internal Button btnEdPick{get=>_btnEdPick;set{_btnEdPick=value;}}
        internal TextBox txtJpNm{get=>_txtJpNm;set{if(_txtJpNm!=null){_txtJpNm.KeyDown-=txtJpNm_KeyDown;_txtJpNm.TextChanged-=txtJpNm_TextChanged;_txtJpNm.Enter-=txt_Enter;}_txtJpNm=value;if(_txtJpNm!=null){_txtJpNm.KeyDown+=txtJpNm_KeyDown;_txtJpNm.TextChanged+=txtJpNm_TextChanged;_txtJpNm.Enter+=txt_Enter;}}}
        internal TextBox txtJpCd{get=>_txtJpCd;set{if(_txtJpCd!=null){_txtJpCd.KeyDown-=ymd_KeyDown;_txtJpCd.Enter-=txt_Enter;}_txtJpCd=value;if(_txtJpCd!=null){_txtJpCd.KeyDown+=ymd_KeyDown;_txtJpCd.Enter+=txt_Enter;}}}
        internal Button btnPickJp{get=>_btnPickJp;set{if(_btnPickJp!=null)_btnPickJp.Click-=btnPickJp_Click;_btnPickJp=value;if(_btnPickJp!=null)_btnPickJp.Click+=btnPickJp_Click;}}
        internal TextBox txtCustNm{get=>_txtCustNm;set{if(_txtCustNm!=null){_txtCustNm.KeyDown-=txtCustNm_KeyDown;_txtCustNm.TextChanged-=txtCustNm_TextChanged;_txtCustNm.Enter-=txt_Enter;}_txtCustNm=value;if(_txtCustNm!=null){_txtCustNm.KeyDown+=txtCustNm_KeyDown;_txtCustNm.TextChanged+=txtCustNm_TextChanged;_txtCustNm.Enter+=txt_Enter;}}}
        internal TextBox txtCustCd{get=>_txtCustCd;set{if(_txtCustCd!=null){_txtCustCd.KeyDown-=ymd_KeyDown;_txtCustCd.Enter-=txt_Enter;}_txtCustCd=value;if(_txtCustCd!=null){_txtCustCd.KeyDown+=ymd_KeyDown;_txtCustCd.Enter+=txt_Enter;}}}
        internal Button btnPickCust{get=>_btnPickCust;set{if(_btnPickCust!=null)_btnPickCust.Click-=btnPickCust_Click;_btnPickCust=value;if(_btnPickCust!=null)_btnPickCust.Click+=btnPickCust_Click;}}
        internal DataGridView dgv{get=>_dgv;set{_dgv=value;}}
        private IContainer components;
        #endregion

        #region "dispose"

        [DebuggerNonUserCode()]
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

        // ── 컨트롤 선언 ──
        private ToolStrip _tsMain;
        private ToolStripButton _btnSearch, _btnPrint, _btnExcel, _btnPrintSetup, _btnClose;
        private Panel pnlSearch;
        private TextBox _txtStYY, _txtStMM, _txtStDD, _txtEdYY, _txtEdMM, _txtEdDD;
        private Button _btnStPick, _btnEdPick;
        private TextBox _txtJpNm, _txtJpCd, _txtCustNm, _txtCustCd;
        private Button _btnPickJp, _btnPickCust;
        private DataGridView _dgv;
        private StatusStrip stBar;
        private ToolStripStatusLabel lblStatus;

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
        }
        #endregion

        private class SaleLine
        {
            public string ymd { get; set; }
            public string custcd_120 { get; set; }
            public string sangho_030 { get; set; }
            public string junno_120 { get; set; }
            public int? seq_120 { get; set; }
            public string jpcd_120 { get; set; }
            public string jpnm_020 { get; set; }
            public string unit_020 { get; set; }
            public string danwi_020 { get; set; }
            public decimal? boxqty_120 { get; set; }
            public decimal? eaqty_120 { get; set; }
            public decimal? totqty_120 { get; set; }
            public decimal? sleaga_120 { get; set; }
            public decimal? amt_120 { get; set; }
            public decimal? vat_120 { get; set; }
            public decimal? hap_120 { get; set; }
            public string gubun_120 { get; set; }
            public string vatgb_120 { get; set; }
            public string memo_120 { get; set; }
        }
    }
}
