using System;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;

namespace SylaFen
{
public partial class frmDN1211 : Form
{
    #region 행 모델
    private class LineRow
    {
        public string jpcd { get; set; }
        public string barcode { get; set; }
        public string jpnm { get; set; }
        public string unit { get; set; }
        public string danwi { get; set; }
        public string gubun { get; set; }
        public decimal? cnt { get; set; }
        public decimal? boxqty { get; set; }
        public decimal? eaqty { get; set; }
        public decimal? totqty { get; set; }
        public decimal? sleaga { get; set; }
        public decimal? amt { get; set; }
        public decimal? vat { get; set; }
        public decimal? hap { get; set; }
        public string vatgb { get; set; }
        public string memo { get; set; }
    }
    private partial class HdrRow
    {
        public string sacd { get; set; }
        public string center { get; set; }
    }
    #endregion

    #region UI 필드
    private TextBox txtCash { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCash; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtCash != null) { _txtCash.KeyDown -= txtCash_KeyDown; } _txtCash = value; if (_txtCash != null) { _txtCash.KeyDown += txtCash_KeyDown; } } }
    private TextBox txtCard { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtCard; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtCard != null) { _txtCard.KeyDown -= txtCard_KeyDown; } _txtCard = value; if (_txtCard != null) { _txtCard.KeyDown += txtCard_KeyDown; } } }
    private TextBox txtBank { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtBank; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtBank != null) { _txtBank.KeyDown -= txtBank_KeyDown; } _txtBank = value; if (_txtBank != null) { _txtBank.KeyDown += txtBank_KeyDown; } } }
    private TextBox txtHal { [MethodImpl(MethodImplOptions.Synchronized)] get => _txtHal; [MethodImpl(MethodImplOptions.Synchronized)] set { if (_txtHal != null) { _txtHal.KeyDown -= txtHal_KeyDown; } _txtHal = value; if (_txtHal != null) { _txtHal.KeyDown += txtHal_KeyDown; } } }
    private ComboBox cboPrnChk { [MethodImpl(MethodImplOptions.Synchronized)] get => _cboPrnChk; [MethodImpl(MethodImplOptions.Synchronized)] set => _cboPrnChk = value; }
    private DataGridView dgv
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        get => this._dgv;
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
            if (this._dgv != null)
            {
                this._dgv.KeyDown -= new KeyEventHandler(this.dgv_KeyDown);
                this._dgv.CellEndEdit -= new DataGridViewCellEventHandler(this.dgv_CellEndEdit);
                this._dgv.CurrentCellDirtyStateChanged -= new EventHandler(this.dgv_CurrentCellDirtyStateChanged);
                this._dgv.CellValueChanged -= new DataGridViewCellEventHandler(this.dgv_CellValueChanged);
                this._dgv.DataError -= new DataGridViewDataErrorEventHandler(this.dgv_DataError);
            }

            this._dgv = value;
            if (this._dgv != null)
            {
                this._dgv.KeyDown += new KeyEventHandler(this.dgv_KeyDown);
                this._dgv.CellEndEdit += new DataGridViewCellEventHandler(this.dgv_CellEndEdit);
                this._dgv.CurrentCellDirtyStateChanged += new EventHandler(this.dgv_CurrentCellDirtyStateChanged);
                this._dgv.CellValueChanged += new DataGridViewCellEventHandler(this.dgv_CellValueChanged);
                this._dgv.DataError += new DataGridViewDataErrorEventHandler(this.dgv_DataError);
        }
        }
    }

    private static readonly string[] GUBUN_ITEMS = { "매출", "반품", "선출", "미송", "샘플" };
    private static readonly Font _lblFont = new Font("굴림", 9f, FontStyle.Bold);
    private static readonly Font _tbFont = new Font("굴림", 10f, FontStyle.Bold);
    private static readonly Font _miniFont = new Font("굴림", 8f, FontStyle.Regular);
    #endregion

    #region 인쇄 호출부

    private void DoPrint()
    {
        string acymd = CurAcYmd();
        if (!IsYmd8(acymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return; }
        string custcd = txtCustCd.Text.Trim();
        if (custcd.Length == 0) { txtCustNm.Focus(); return; }
        int junno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));

        // 재발행 확인
        if (ScalarI("SELECT prtcnt_1201 FROM WJ1201 WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                new { S = AppGlobals.SaupCd, Y = acymd, C = custcd, J = junno }) >= 1)
        {
            if (!ChkSep020(3)) { MessageBox.Show("거래명세서 발행된 전표입니다. 재발행할 수 없습니다.", Text); return; }
            if (MessageBox.Show("이미 발행된 거래명세서입니다. 재발행하시겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
        }

        int mode = SaleDocForms.IsPrePrinted("STMT") ? 1 : 0;
        if (VisibleRowCount() > 0) SaveGridCore(false);
        junno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));

        if (!GatherPrintData(acymd, custcd, junno)) return;
        if (_prLns == null || _prLns.Count == 0) { MessageBox.Show("인쇄할 명세가 없습니다.", Text); return; }

        _prDrawForm = (mode == 0); // 0=전부 그리기, 1=양식지(거래명세서는 데이터만)
        _prTotalPages = (_prLns.Count + PRN_LINES_PER_PAGE - 1) / PRN_LINES_PER_PAGE;

        var doc = new System.Drawing.Printing.PrintDocument();
        doc.DocumentName = "거래명세서";
        doc.DefaultPageSettings.Landscape = false;
        AppGlobals.ApplyPrinter(doc, this);
        doc.BeginPrint += (s, ev) => { _prPageIdx = 0; };
        SaleDocForms.AttachOffset(doc, "STMT");
        doc.PrintPage += Pr_PrintPage;
        // EndPrint: 미리보기가 아닌 실제 출력 시 발행 횟수 갱신
        doc.EndPrint += (s, ev) => { if (!doc.PrintController.IsPreview) AfterPrint(acymd, custcd, junno); };
        try
        {
            bool printed = SaleDocForms.Output(this, doc, "STMT", "거래명세표 인쇄 미리보기");
            lblStatus.Text = printed ? "  거래명세서 인쇄" : "  인쇄 미리보기";
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1211.DoPrint", ex); MessageBox.Show("인쇄 오류: " + ex.Message, Text); }
    }

    private bool GatherPrintData(string acymd, string custcd, int junno)
    {
        try
        {
            _prJunno = junno;
            _prSup = new Prn1211Party(); _prBuy = new Prn1211Party();
            _prLns = new System.Collections.Generic.List<Prn1211Line>();
            _prBigo = new string[PRN_LINES_PER_PAGE];
            _prNoticeA = ""; _prSaNm = ""; _prNotice1 = (cboMemo.Text ?? "").Trim();

            int seq = 0;
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow) continue;
                string jp = (row.Cells[0].Value?.ToString() ?? "").Trim();
                if (jp.Length == 0) continue;
                decimal box = ParseN(row.Cells[6].Value), ea = ParseN(row.Cells[7].Value), hap = ParseN(row.Cells[12].Value);
                if (box == 0m && ea == 0m && hap == 0m) continue;
                seq++;
                _prLns.Add(new Prn1211Line {
                    Seq = seq, Jpnm = (row.Cells[1].Value?.ToString() ?? "").Trim(), Gyu = (row.Cells[2].Value?.ToString() ?? "").Trim(),
                    Box = box, Ea = ea, Ga = ParseN(row.Cells[9].Value), Amt = ParseN(row.Cells[10].Value), Vat = ParseN(row.Cells[11].Value), Hap = hap,
                    Gubun = (row.Cells[4].Value?.ToString() ?? "").Trim()
                });
            }

            using (var conn = DbHelper.GetMainConnection())
            {
                // 비고(전표공통비고) 15
                var notes = conn.Query<string>("SELECT TOP 15 name_010 FROM WJ010 WHERE gubun_010='R' AND stop_010=0 ORDER BY code_010 ASC").AsList();
                for (int i = 0; i < notes.Count && i < PRN_LINES_PER_PAGE; i++) _prBigo[i] = (notes[i] ?? "").Trim();

                // 공급받는자(거래처)
                var b = conn.QueryFirstOrDefault<Buy1211Row>(
                    "SELECT taxno_030 AS TaxNo, sangho_030 AS Sangho, name_030 AS Name, " +
                    "       addr21_030 AS Addr1, addr22_030 AS Addr2, telno1_030 AS Tel, faxno_030 AS Fax, " +
                    "       sacd_030 AS Sacd, saup_030 AS Saup " +
                    "  FROM WJ030 WHERE custcd_030=@C AND saup_030=@S", new { C = custcd, S = AppGlobals.SaupCd });
                string saup = AppGlobals.SaupCd;
                if (b != null)
                {
                    _prBuy.TaxNo = (b.TaxNo ?? "").Trim(); _prBuy.Sangho = (b.Sangho ?? "").Trim(); _prBuy.Name = (b.Name ?? "").Trim();
                    _prBuy.Addr = ((b.Addr1 ?? "").Trim() + " " + (b.Addr2 ?? "").Trim()).Trim();
                    _prBuy.Tel = (b.Tel ?? "").Trim(); _prBuy.Fax = (b.Fax ?? "").Trim();
                    if (!string.IsNullOrWhiteSpace(b.Saup)) saup = b.Saup.Trim();
                    string sacd = (b.Sacd ?? "").Trim();
                    if (sacd.Length > 0)
                        _prSaNm = (conn.ExecuteScalar<string>("SELECT sanm_050 FROM WJ050 WHERE saup_050=@S AND sacd_050=@C", new { S = saup, C = sacd }) ?? "").Trim();
                }

                // 공급자(자사): WJ000(해당 사업장, 없으면 '0000')
                var s0 = conn.QueryFirstOrDefault<Sup1211Row>(
                    "SELECT sangho_000 AS Sangho, taxno_000 AS TaxNo, name_000 AS Name, " +
                    "       addr1_000 AS Addr1, addr2_000 AS Addr2, telno1_000 AS Tel, faxno_000 AS Fax, bankno_000 AS BankNo " +
                    "  FROM WJ000 WHERE code_000=@C", new { C = saup });
                if (s0 == null)
                    s0 = conn.QueryFirstOrDefault<Sup1211Row>(
                        "SELECT sangho_000 AS Sangho, taxno_000 AS TaxNo, name_000 AS Name, " +
                        "       addr1_000 AS Addr1, addr2_000 AS Addr2, telno1_000 AS Tel, faxno_000 AS Fax, bankno_000 AS BankNo " +
                        "  FROM WJ000 WHERE code_000='0000'");
                if (s0 != null)
                {
                    _prSup.Sangho = (s0.Sangho ?? "").Trim(); _prSup.TaxNo = (s0.TaxNo ?? "").Trim(); _prSup.Name = (s0.Name ?? "").Trim();
                    _prSup.Addr = ((s0.Addr1 ?? "").Trim() + " " + (s0.Addr2 ?? "").Trim()).Trim();
                    _prSup.Tel = (s0.Tel ?? "").Trim(); _prSup.Fax = (s0.Fax ?? "").Trim();
                    if (!string.IsNullOrWhiteSpace(s0.BankNo)) _prNoticeA = "계좌번호 : " + s0.BankNo.Trim();
                }
                if (string.IsNullOrEmpty(_prSup.Sangho)) _prSup.Sangho = (AppGlobals.SaupNm ?? "").Trim();
                if (_prNoticeA.Length == 0) _prNoticeA = (conn.ExecuteScalar<string>("SELECT TOP 1 name_010 FROM WJ010 WHERE gubun_010='A' AND stop_010=0 ORDER BY code_010 DESC") ?? "").Trim();
            }

            _prJunAmt = ParseN(txtJunJango.Text);
            _prSlHap = 0m; foreach (var l in _prLns) _prSlHap += l.Hap;
            _prIbGum = ParseN(txtCash.Text) + ParseN(txtCard.Text) + ParseN(txtBank.Text);
            _prHalin = ParseN(txtHal.Text);
            _prHunAmt = ParseN(txtHunJango.Text);
            return true;
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1211.GatherPrintData", ex); MessageBox.Show("인쇄 데이터 오류: " + ex.Message, Text); return false; }
    }

    // 발행 횟수 갱신
    private void AfterPrint(string acymd, string custcd, int junno)
    {
        try
        {
            using (var conn = DbHelper.GetMainConnection())
                conn.Execute("UPDATE WJ1201 SET prtcnt_1201 = ISNULL(prtcnt_1201,0)+1, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                              "WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                    new { U = AppGlobals.EmpCd, S = AppGlobals.SaupCd, Y = acymd, C = custcd, J = junno });
        }
        catch (Exception ex) { ErrorLogger.Log("frmDN1211.AfterPrint", ex); }
    }

    // 0=전부 그리기, 1=양식지, -1=취소
    private int AskPrintMode()
    {
        int result = -1;
        using (var dlg = new Form())
        {
            dlg.Text = "거래명세서 인쇄";
            dlg.FormBorderStyle = FormBorderStyle.FixedDialog;
            dlg.StartPosition = FormStartPosition.CenterParent;
            dlg.MinimizeBox = false; dlg.MaximizeBox = false; dlg.ShowInTaskbar = false;
            dlg.ClientSize = new Size(360, 130);
            dlg.Font = new Font("굴림", 10f);
            var lbl = new Label { Text = "인쇄 방식을 선택하세요.", AutoSize = true, Left = 18, Top = 16 };
            var btnP = new Button { Text = "전부 그리기" + Environment.NewLine + "(백지 A4)", Left = 20, Top = 48, Width = 150, Height = 56, FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(0, 100, 180), ForeColor = Color.White };
            var btnF = new Button { Text = "양식지" + Environment.NewLine + "(거래명세서 양식)", Left = 188, Top = 48, Width = 150, Height = 56, FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(80, 90, 120), ForeColor = Color.White };
            btnP.Click += (_, __) => { result = 0; dlg.DialogResult = DialogResult.OK; };
            btnF.Click += (_, __) => { result = 1; dlg.DialogResult = DialogResult.OK; };
            dlg.Controls.AddRange(new Control[] { lbl, btnP, btnF });
            dlg.ShowDialog(this);
        }
        return result;
    }

    private void Pr_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
    {
        var g = e.Graphics;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        using var fData = new Font("굴림체", 8.5f);
        using var fLbl = new Font("굴림", 7.5f);
        using var fTitle = new Font("굴림", 13f, FontStyle.Bold);
        var sf = StringFormat.GenericTypographic;

        // 15행 페이지 슬라이스
        int start = _prPageIdx * PRN_LINES_PER_PAGE;
        var pageLines = _prLns.Skip(start).Take(PRN_LINES_PER_PAGE).ToList();
        bool isLastPage = _prPageIdx >= _prTotalPages - 1;

        // 한 장 안에 공급자(위) + 공급받는자(아래) 두 부를 인쇄 가능 영역의 세로 절반씩 배치
        float charW = g.MeasureString("00000000", fData, 10000, sf).Width / 8f;
        float left = e.MarginBounds.Left + Math.Max(0f, (e.MarginBounds.Width - 90 * charW) / 2f);
        left += 0f; // 우측 치우침 보정(0)
        float topMargin = e.MarginBounds.Top;
        float halfH = e.MarginBounds.Height / 2f;

        Pr_DrawCopy(g, sf, fData, fLbl, fTitle, left, topMargin, pageLines, isLastPage, "공급자용");
        Pr_DrawCopy(g, sf, fData, fLbl, fTitle, left, topMargin + halfH, pageLines, isLastPage, "공급받는자용");

        fData.Dispose(); fLbl.Dispose(); fTitle.Dispose();
        _prPageIdx++;
        e.HasMorePages = _prPageIdx < _prTotalPages;
    }

    // 거래명세서 1부(공급자/공급받는자) — baseTop부터 아래로 그림
    private void Pr_DrawCopy(Graphics g, StringFormat sf, Font fData, Font fLbl, Font fTitle,
        float left, float baseTop, System.Collections.Generic.List<Prn1211Line> pageLines, bool isLastPage, string copyTag)
    {
        float charW = g.MeasureString("00000000", fData, 10000, sf).Width / 8f;
        float X(int col) => left + col * charW;
        void drawL(int col, float y, string txt) { if (!string.IsNullOrEmpty(txt)) g.DrawString(txt, fData, Brushes.Black, X(col), y, sf); }
        void drawLbl(int col, float y, string txt) { if (!string.IsNullOrEmpty(txt)) g.DrawString(txt, fLbl, Brushes.Black, X(col), y, sf); }
        void drawR(int rightCol, float y, string txt)
        {
            if (string.IsNullOrEmpty(txt)) return;
            float w = g.MeasureString(txt, fData, 10000, sf).Width;
            g.DrawString(txt, fData, Brushes.Black, X(rightCol) - w, y, sf);
        }

        float rowH = fData.GetHeight(g) + 1f;
        int cRight = 47;
        float titleY = baseTop;
        float headerTop = baseTop + rowH * 1.7f;
        float cusTop = headerTop + rowH * 5.4f;
        float gridHeadY = cusTop + rowH * 1.2f;
        float gridBot = gridHeadY + rowH * 15f;
        float amtRowY = gridBot + rowH * 0.3f;
        float noticeY = amtRowY + rowH * 1.2f;

        if (_prDrawForm)
        {
            var penT = new Pen(Color.Black, 1.2f);   // 표 외곽
            var penC = new Pen(Color.Black, 0.5f);   // 내부 칸선
            string title = "거 래 명 세 서";
            float tw = g.MeasureString(title, fTitle).Width;
            g.DrawString(title, fTitle, Brushes.Black, X(45) - tw / 2f, titleY - rowH * 0.4f);

            // 헤더 박스 (공급받는자 / 공급자)
            g.DrawRectangle(penT, X(0), headerTop, X(90) - X(0), rowH * 5.2f);
            g.DrawLine(penT, X(cRight) - 2f, headerTop, X(cRight) - 2f, headerTop + rowH * 5.2f);
            // 공급받는자 라벨
            drawLbl(1, headerTop + rowH * 0.1f, "[공급받는자]");
            drawLbl(1, headerTop + rowH * 1.2f, "등록번호"); drawLbl(1, headerTop + rowH * 2.2f, "상호"); drawLbl(20, headerTop + rowH * 2.2f, "대표");
            drawLbl(1, headerTop + rowH * 3.2f, "주소"); drawLbl(1, headerTop + rowH * 4.2f, "전화"); drawLbl(33, headerTop + rowH * 4.2f, "팩스");
            // 공급자 라벨
            drawLbl(cRight + 1, headerTop + rowH * 0.1f, "[공급자]");
            drawLbl(cRight + 1, headerTop + rowH * 1.2f, "등록번호"); drawLbl(cRight + 1, headerTop + rowH * 2.2f, "상호"); drawLbl(cRight + 22, headerTop + rowH * 2.2f, "대표");
            drawLbl(cRight + 1, headerTop + rowH * 3.2f, "주소"); drawLbl(cRight + 1, headerTop + rowH * 4.2f, "전화"); drawLbl(cRight + 22, headerTop + rowH * 4.2f, "팩스");

            // 그리드 외곽 + 컬럼 구분선
            float gridHeadBot = gridHeadY + rowH * 15f;
            g.DrawRectangle(penT, X(0), cusTop, X(90) - X(0), gridHeadBot - cusTop);
            g.DrawLine(penT, X(0), gridHeadY, X(90), gridHeadY);
            foreach (int vx in new[] { 3, 24, 34, 39, 45, 52, 60, 67, 75 })
                g.DrawLine(penC, X(vx) - 2f, cusTop, X(vx) - 2f, gridBot);
            float hy = cusTop + rowH * 0.15f;
            drawLbl(0, hy, "순번"); drawLbl(9, hy, "품              명"); drawLbl(24, hy, "규격"); drawLbl(34, hy, "박스수"); drawLbl(39, hy, "낱개수");
            drawLbl(46, hy, "단가"); drawLbl(54, hy, "공급가"); drawLbl(61, hy, "부가세"); drawLbl(69, hy, "금액"); drawLbl(78, hy, "참고사항");

            for (int r = 1; r < PRN_LINES_PER_PAGE; r++)
            {
                float ry = gridHeadY + rowH * r;
                g.DrawLine(penC, X(0), ry, X(90), ry);
            }

            // 전미수/매출합/수금/할인/현미수(하단)
            g.DrawRectangle(penT, X(0), amtRowY - rowH * 0.15f, X(90) - X(0), rowH * 1.15f);
            drawLbl(1, amtRowY, "전미수"); drawLbl(20, amtRowY, "매출합"); drawLbl(40, amtRowY, "수금"); drawLbl(55, amtRowY, "할인"); drawLbl(70, amtRowY, "현미수");

            penT.Dispose(); penC.Dispose();
        }

        // 상단 정보: 전표/일자
        drawL(68, titleY, $"{txtYY.Text}년 {txtMM.Text}월 {txtDD.Text}일  전표:{_prJunno}");

        // 공급받는자(거래처)/공급자(자사)
        drawL(10, headerTop + rowH * 1.2f, _prBuy.TaxNo);
        drawL(9, headerTop + rowH * 2.2f, _prBuy.Sangho); drawL(23, headerTop + rowH * 2.2f, _prBuy.Name);
        drawL(9, headerTop + rowH * 3.2f, SafeText(_prBuy.Addr, 60));
        drawL(9, headerTop + rowH * 4.2f, _prBuy.Tel); drawL(37, headerTop + rowH * 4.2f, _prBuy.Fax);
        drawL(cRight + 10, headerTop + rowH * 1.2f, _prSup.TaxNo);
        drawL(cRight + 9, headerTop + rowH * 2.2f, _prSup.Sangho); drawL(cRight + 25, headerTop + rowH * 2.2f, _prSup.Name);
        drawL(cRight + 9, headerTop + rowH * 3.2f, SafeText(_prSup.Addr, 56));
        drawL(cRight + 9, headerTop + rowH * 4.2f, _prSup.Tel); drawL(cRight + 25, headerTop + rowH * 4.2f, _prSup.Fax);

        // 그리드 데이터
        for (int ri = 0; ri < pageLines.Count; ri++)
        {
            var l = pageLines[ri];
            float ry = gridHeadY + rowH * ri + rowH * 0.1f;
            drawR(3, ry, l.Seq.ToString());
            drawL(3, ry, SafeText(l.Jpnm, 40));
            drawL(24, ry, SafeText(l.Gyu, 18));
            drawR(38, ry, FmtN(l.Box));
            drawR(44, ry, FmtN(l.Ea));
            drawR(51, ry, FmtN2(l.Ga));
            drawR(59, ry, WonInput.Fmt(l.Amt));
            drawR(66, ry, WonInput.Fmt(l.Vat));
            drawR(74, ry, WonInput.Fmt(l.Hap));
            drawL(75, ry, SafeText(_prBigo[ri] ?? "", 28));
        }

        // 합계 (마지막 페이지에서만)
        if (isLastPage)
        {
            drawR(19, amtRowY, WonInput.Fmt(_prJunAmt));
            drawR(39, amtRowY, WonInput.Fmt(_prSlHap));
            drawR(54, amtRowY, WonInput.Fmt(_prIbGum));
            drawR(69, amtRowY, WonInput.Fmt(_prHalin));
            drawR(89, amtRowY, WonInput.Fmt(_prHunAmt));
        }

        string notice = _prNoticeA;
        if (_prNotice1.Length > 0) notice = (notice.Length > 0 ? notice + "   " : "") + _prNotice1;
        drawLbl(0, noticeY, SafeText(notice, 148));
        drawLbl(76, noticeY, $"{copyTag}  Page {_prPageIdx + 1}/{_prTotalPages}");
    }
    #endregion
}
}
