/*
 * Prints a transaction statement for one customer and slip. GatherPrintData loads the customer
 * header, memo, staff contact and item lines into the _pr* fields, and takes the totals from the
 * screen's text boxes. Pr_PrintPage then draws each sheet as two stacked copies through
 * Pr_DrawOne, which reads those fields and pages through _prLines using _prPageIdx and
 * _prTotalPages. AfterPrint raises the slip's print count and appends a WJ777 history row carrying
 * _prSlHap. GatherPrintData must succeed before printing starts, because the draw methods only
 * read what it stored.
 */
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace SylaFen
{
    public partial class frmDN1200 : Form
    {

        /// <summary>
        /// 인쇄 전 DB 조회 (거래처/메모/담당자/품목).
        /// requireBalhaeng=false: '발행' 조건 없이 조회 허용.
        /// </summary>
        private bool GatherPrintData(string acymd, string custcd, int junno, bool requireBalhaeng = true)
        {
            // Any exception in the gathering is logged and shown to the user, and the method
            // returns false; callers go by that return value.
            try
            {
                // The fields are reset on every call so lines from an earlier print are not
                // carried over. A failure midway can still leave them partly filled.
                _prJunno = junno;
                _prHdr = new PrnHdr(); _prLines = new List<PrnLine>();
                // One connection serves the customer, memo, staff and item queries.
                using (var c = DbHelper.GetMainConnection())
                {
                    // 거래처 ('발행' 지정 거래처만 대상)
                    var hdr = c.QueryFirstOrDefault<CustPrnRow>(
                        @"SELECT TOP 1 c.sangho_030 AS Sangho, c.taxno_030 AS TaxNo, c.name_030 AS Name,
       c.addr11_030 AS Addr, c.upte_030 AS Upte, c.jong_030 AS Jong,
       c.telno1_030 AS Tel1, c.telno2_030 AS Tel2, c.faxno_030 AS Fax, c.sacd_030 AS Sacd, d.name_010 AS CarNm
  FROM " + Tb("WJ030") + @" c LEFT JOIN " + Tb("WJ010") + @" d ON d.saup_010=@S AND d.gubun_010='C' AND d.code_010 = c.car_030
 WHERE c.custcd_030=@C AND c.saup_030=@S" + (requireBalhaeng ? @" AND LTRIM(RTRIM(c.myung_030))=N'발행'" : ""),
                        new { C = custcd, S = SaupOf("WJ030") });
                    // With requireBalhaeng true, a customer whose trimmed myung_030 is not '발행'
                    // yields null here and the method stops. With false, null only means no
                    // customer row, but the same message is shown.
                    if (hdr == null) { MessageBox.Show("거래명세서 발행 대상 거래처가 아닙니다.('발행' 미지정)", Text); return false; }
                    _prHdr.Sangho = SS(hdr.Sangho); _prHdr.TaxNo = SS(hdr.TaxNo); _prHdr.Name = SS(hdr.Name);
                    _prHdr.Addr = SS(hdr.Addr); _prHdr.Upte = SS(hdr.Upte); _prHdr.Jong = SS(hdr.Jong); _prHdr.CarNm = SS(hdr.CarNm);
                    // Both phone numbers are joined with "/" and the outer slashes are trimmed.
                    // For example, Tel1 "02-123" with an empty Tel2 gives "02-123", and two empty
                    // numbers give "".
                    _prHdr.Tel = (SS(hdr.Tel1) + "/" + SS(hdr.Tel2)).Trim('/');
                    _prHdr.Tel1 = SS(hdr.Tel1); _prHdr.Fax = SS(hdr.Fax);
                    // 명세서 메모
                    try
                    {
                        // A missing memo row yields null, which SS turns into "". A failed query
                        // is only logged, and Notice keeps its default.
                        _prHdr.Notice = SS(c.QueryFirstOrDefault<string>(
                            @"SELECT memo_1201 FROM " + Tb("WJ1201") + @" WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J", new { S = SaupOf("WJ1201"), Y = acymd, C = custcd, J = junno }));
                    }
                    catch (Exception ex) { ErrorLogger.Log("frmDN1200.GatherPrintData.Notice", ex); }
                    // 담당자 이름/전화
                    string sacd = SS(hdr.Sacd);
                    // The staff lookup runs only when the customer has a sacd. It queries WJ050
                    // directly with AppGlobals.SaupCd instead of going through Tb/SaupOf.
                    if (sacd.Length > 0)
                    {
                        // When no row matches, the default tuple holds two nulls, which SS turns
                        // into "", so Sanm ends up "".
                        var field = c.QueryFirstOrDefault<(string, string)>(
                            "SELECT sanm_050, telno2_050 FROM WJ050 WHERE saup_050=@S AND sacd_050=@C",
                            new { S = AppGlobals.SaupCd, C = sacd });
                        // Sanm becomes "name/phone", with the slash dropped when either side is
                        // empty.
                        _prHdr.Sanm = (SS(field.Item1) + "/" + SS(field.Item2)).Trim('/');
                    }
                    // 품목 (전체출력이면 당일 전 전표, 아니면 해당 전표만)
                    bool wholeDay = PrintWholeDay;
                    // In whole-day mode the junno filter is dropped and rows are ordered by
                    // numeric slip number, then seq. Lines with zero total quantity are always
                    // excluded.
                    foreach (var r in c.Query<LinePrnRow>(
                        @"SELECT CAST(a.junno_120 AS int) AS JunNo, a.seq_120 AS Seq, b.jejo_020 AS Jejo, b.jpnm_020 AS Jpnm, b.unit_020 AS Unit, b.danwi_020 AS Danwi,
       a.cnt_120 AS Cnt, a.boxqty_120 AS BoxQty, a.eaqty_120 AS EaQty, a.totqty_120 AS TotQty,
       a.sleaga_120 AS EaGa, a.amt_120 AS Amt, a.vat_120 AS Vat, a.hap_120 AS Hap, a.gubun_120 AS Gubun
  FROM " + Tb("WJ120") + @" a INNER JOIN WJ020 b ON b.jpcd_020 = a.jpcd_120
 WHERE a.saup_120=@S AND a.ymd_120=@Y AND a.custcd_120=@C" + (wholeDay ? "" : " AND a.junno_120=@J") + @" AND a.totqty_120<>0 " +
                        (wholeDay ? " ORDER BY CAST(a.junno_120 AS int) ASC, a.seq_120 ASC" : " ORDER BY a.seq_120 ASC"),
                        new { S = SaupOf("WJ120"), Y = acymd, C = custcd, J = junno }))
                    {
                        // Null numbers become 0. In whole-day mode the item name gets a "junno-seq
                        // " prefix, so slip 3, seq 2, item "A" prints as "3-2 A". Gubun is
                        // converted to its screen text, which the "매출" checks below depend on.
                        _prLines.Add(new PrnLine { Seq = r.Seq ?? 0, Jejo = SS(r.Jejo),
                            Jpnm = wholeDay ? (r.JunNo ?? 0) + "-" + (r.Seq ?? 0) + " " + SS(r.Jpnm) : SS(r.Jpnm),
                            Unit = SS(r.Unit), Danwi = SS(r.Danwi), Cnt = r.Cnt ?? 0, BoxQty = r.BoxQty ?? 0, EaQty = r.EaQty ?? 0, TotQty = r.TotQty ?? 0,
                            EaGa = r.EaGa ?? 0, Amt = r.Amt ?? 0, Vat = r.Vat ?? 0, Hap = r.Hap ?? 0, Gubun = GubunToUi(r.Gubun) });
                    }
                }
                // 합계는 화면 값 사용 (전체출력이면 품목 합으로 다시 계산)
                _prJunAmt = ParseN(txtJunJango.Text); _prSlAmt = ParseN(txtIbAmt.Text); _prSlVat = ParseN(txtIbVat.Text);
                // The received amount is cash plus card plus bank, each parsed from its text box.
                _prSlHap = ParseN(txtIbHap.Text); _prIbGum = ParseN(txtCash.Text) + ParseN(txtCard.Text) + ParseN(txtBank.Text);
                _prHalin = ParseN(txtHal.Text); _prHunAmt = ParseN(txtHunJango.Text);
                // Returns are always printed as 0 here.
                _prBpAmt = 0;
                // The sales figure (T_SALE) sums Hap only over lines whose converted Gubun is
                // "매출". This happens in both modes.
                _prSlHap1 = _prLines.Where(x => x.Gubun == "매출").Sum(x => x.Hap);
                // Screen totals describe one slip, so whole-day printing recomputes them from all
                // gathered lines.
                if (PrintWholeDay)
                {
                    _prSlAmt = _prLines.Sum(x => x.Amt); _prSlVat = _prLines.Sum(x => x.Vat); _prSlHap = _prLines.Sum(x => x.Hap);
                    // For example, previous balance 100000 + sales 55000 − received 30000 −
                    // discount 5000 gives a current balance of 120000.
                    _prHunAmt = _prJunAmt + _prSlHap - _prIbGum - _prHalin;
                }
                return true;
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.GatherPrintData", ex); MessageBox.Show("인쇄 데이터 오류: " + ex.Message, Text); return false; }
        }

        /// <summary>
        /// A null-safe trim; null becomes "".
        /// </summary>
        private static string SS(string v) { return (v ?? "").Trim(); }

        /// <summary>
        /// 인쇄 후 처리: 인쇄건수 += 1, 출력 사원 기록(sys_delete=emp_cd), WJ777 출력 이력 추가.
        /// </summary>
        private void AfterPrint(string acymd, string custcd, int junno)
        {
            // Failures here are only logged, so a printed statement is never undone by a
            // bookkeeping error.
            try
            {
                using (var c = DbHelper.GetMainConnection())
                {
                    // A null count is treated as 0 before adding 1. The employee code goes into
                    // sys_delete, and the time is stored as "yyyy-mm-dd hh:mi:ss" text (style 20).
                    // If no matching WJ1201 row exists, nothing changes.
                    c.Execute(@"UPDATE " + Tb("WJ1201") + @" SET prtcnt_1201 = ISNULL(prtcnt_1201,0)+1, sys_delete=@U,
                       sys_update=CONVERT(varchar(50),GETDATE(),20)
                 WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                        new { U = AppGlobals.EmpCd, S = SaupOf("WJ1201"), Y = acymd, C = custcd, J = junno });
                    // The next history seq is per date: the day's maximum plus 1, which is 1 for
                    // the first row of the day.
                    var seq = c.ExecuteScalar<int?>(@"SELECT ISNULL(MAX(seq_777),0)+1 FROM WJ777 WHERE ymd_777=@Y", new { Y = acymd }) ?? 1;
                    // The amount is _prSlHap as left by the last GatherPrintData call.
                    c.Execute(@"INSERT INTO WJ777 (ymd_777,junno_777,seq_777,custcd_777,amt_777) VALUES (@Y,@J,@seq,@C,@A)",
                        new { Y = acymd, J = junno, seq, C = custcd, A = _prSlHap });
                }
            }
            catch (Exception ex) { ErrorLogger.Log("frmDN1200.AfterPrint", ex); }
        }

        // --- 인쇄 방식 선택 다이얼로그: 전부 그리기(백지 A4) / 양식지(연속용지) ---
        // 반환: 0 = 전부 그리기, 1 = 양식지, -1 = 취소
        private int AskPrintMode()
        {
            // Starts at -1, so closing the dialog without pressing a button reports cancel.
            int result = -1;
            using (var dlg = new System.Windows.Forms.Form())
            {
                dlg.Text = "거래명세표 인쇄";
                dlg.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
                dlg.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                dlg.MinimizeBox = false; dlg.MaximizeBox = false; dlg.ShowInTaskbar = false;
                // The fixed client size fits the prompt label and two 150×56 buttons side by side.
                dlg.ClientSize = new Size(360, 130);
                dlg.Font = new System.Drawing.Font("굴림", 10f);
                var lab = new System.Windows.Forms.Label { Text = "인쇄 방식을 선택하세요.", AutoSize = true, Left = 18, Top = 16 };
                var b1 = new System.Windows.Forms.Button { Text = "전부 그리기" + Environment.NewLine + "(백지 A4)", Left = 20, Top = 48, Width = 150, Height = 56,
                                                          FlatStyle = System.Windows.Forms.FlatStyle.Flat, BackColor = Color.FromArgb(0, 100, 180), ForeColor = Color.White };
                var b2 = new System.Windows.Forms.Button { Text = "양식지" + Environment.NewLine + "(연속용지)", Left = 188, Top = 48, Width = 150, Height = 56,
                                                          FlatStyle = System.Windows.Forms.FlatStyle.Flat, BackColor = Color.FromArgb(80, 90, 120), ForeColor = Color.White };
                // Each button records its mode before setting DialogResult, and setting
                // DialogResult closes the modal dialog.
                b1.Click += (s, e) => { result = 0; dlg.DialogResult = System.Windows.Forms.DialogResult.OK; };
                b2.Click += (s, e) => { result = 1; dlg.DialogResult = System.Windows.Forms.DialogResult.OK; };
                dlg.Controls.AddRange(new System.Windows.Forms.Control[] { lab, b1, b2 });
                // Owned by this form so that CenterParent places it over the form. The using block
                // disposes it after it closes.
                dlg.ShowDialog(this);
            }
            return result;
        }

        // 인쇄. 각 페이지를 용지 세로 절반에 2회(상/하 사본) 그림.
        private void Pr_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            var g = e.Graphics;
            // Each copy gets half the physical page height.
            float halfH = e.PageBounds.Height / 2f;
            float formH;
            // Estimates one copy's height as 29.6 lines of 굴림체 9pt plus 2 units of spacing each.
            // This matches lineH in Pr_DrawOne unless a tuning font replaces the data font.
            using (var fMeas = new System.Drawing.Font("굴림체", 9f)) { formH = (fMeas.GetHeight(g) + 2f) * 29.6f; }
            // Centers the copy inside its half. MarginBounds.Top is subtracted because Pr_DrawOne
            // starts drawing at that top. For example, halfH 550 and formH 500 give an offset of
            // 25 − top. A copy taller than its half gets no centering offset.
            float yOff = Math.Max(0f, (halfH - formH) / 2f) - e.MarginBounds.Top;
            // k = 0 is the upper copy and k = 1 is the lower copy. The lower copy also receives
            // the LOW_Y tuning shift.
            for (int k = 0; k < 2; k++)
            {
                // Save/Restore keeps the translate and scale of one copy from building up into the
                // next.
                var st = g.Save();
                try
                {
                    // Moves the lower copy down by half a page, plus the centering offset for both
                    // copies.
                    g.TranslateTransform(0f, k * halfH + yOff);
                    // 하단(k=1) 사본 = 전용 세로 보정(LOW_Y).
                    if (k == 1) g.TranslateTransform(0f, StmtPrintTune.ForPrint(e, _prDrawForm).U("LOW_Y"));
                    // Shrinks the copy uniformly when it is taller than its half. For example,
                    // formH 600 in halfH 550 scales by about 0.917.
                    if (formH > halfH && formH > 0f) { float sc = halfH / formH; g.ScaleTransform(sc, sc); }
                    // Each copy gets its own keep label from PR_KEEP_LABEL.
                    Pr_DrawOne(e, PR_KEEP_LABEL[k], k == 0);
                }
                finally { g.Restore(st); }
            }
            // The index advances once per sheet, after both copies are drawn, so both copies show
            // the same lines and page number.
            _prPageIdx++;
            e.HasMorePages = _prPageIdx < _prTotalPages;
        }

        // 한 장(사본 하나) 그리기
        private void Pr_DrawOne(System.Drawing.Printing.PrintPageEventArgs e, string keepLabel, bool advance)
        {
            var g = e.Graphics;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            var fData = new System.Drawing.Font("굴림체", 9f);
            var formFont = new System.Drawing.Font("굴림", 8f);       // 양식 라벨
            var fTitle = new System.Drawing.Font("굴림", 16f, System.Drawing.FontStyle.Bold);
            var sf = System.Drawing.StringFormat.GenericTypographic;
            // One character cell is the average width of eight digits. All positions use a
            // 118-column grid in these cells.
            float charW = g.MeasureString("00000000", fData, 10000, sf).Width / 8f;   // 굴림체 9pt 한 글자 폭
            // lineH is the basic row unit. The header, table and totals positions are all
            // multiples of it.
            float lineH = fData.GetHeight(g) + 2f;
            // 미세조정 값
            var tn = StmtPrintTune.ForPrint(e, _prDrawForm);
            // The tuning X scale stretches or squeezes every column position.
            charW = charW * tn.XScale;                                 // X축 배율
            var dataOv = tn.DataFont();                                // 값 글꼴 교체
            // A tuning font replaces the data font, and the original is disposed first.
            if (dataOv != null) { fData.Dispose(); fData = dataOv; }
            // The 118-column form is centered horizontally within the margins. When it is wider
            // than the margins, it starts at the left margin.
            float formW = 118f * charW;
            float left = e.MarginBounds.Left + Math.Max(0f, (e.MarginBounds.Width - formW) / 2f);
            float top = e.MarginBounds.Top;
            // Selects this page's slice of lines. For example, page index 1 skips the first
            // LINES_PER_PAGE lines.
            int skip = _prPageIdx * LINES_PER_PAGE;
            var pageLines = _prLines.Skip(skip).Take(LINES_PER_PAGE).ToList();
            // Marks the final page, the only page that gets the totals row.
            bool isLast = _prPageIdx >= _prTotalPages - 1;
            float yHdr = top + lineH;
            // The item area starts nine lines below the header row.
            float yItem0 = yHdr + lineH * 9f;
            // 품목행 간격: ROWGAP=0 → lineH×1.6. 음수=당김 / 양수=벌림.
            float RH = lineH * 1.6f + tn.U("ROWGAP");      // 품목 한 행 높이
            // With lineH 14, a row is 22.4 high and the totals sit 224 + 8.4 below the first item
            // row. The ten-row table matches the ten ruled rows below.
            float ySum = yItem0 + RH * 10f + lineH * 0.6f; // 합계행 위치 (품목 표 아래)
            // 구조별 Y오프셋 (개별 조정값, 0=기본)
            yHdr += tn.U("HDR_Y"); yItem0 += tn.U("ITEM_Y"); ySum += tn.U("SUM_Y");
        // True draws the whole form on blank paper. False draws only the values, for preprinted
        // continuous forms.
        if (_prDrawForm)
        {
            var pen = new System.Drawing.Pen(System.Drawing.Color.Black, 1.2f);
            var penThin = new System.Drawing.Pen(System.Drawing.Color.Black, 0.6f);
            // 제목 가운데 정렬
            string title = "거 래 명 세 표";
            float titleW = g.MeasureString(title, fTitle).Width;
            // The title is centered on column 59, the middle of the grid.
            g.DrawString(title, fTitle, System.Drawing.Brushes.Black, hin(59) - titleW / 2f, top);
            // 공급자/공급받는자 라벨
            g.DrawString("[공급자]", formFont, System.Drawing.Brushes.Black, hin(4), yHdr + lineH * 1.2f);
            g.DrawString(AppGlobals.SaupNm, formFont, System.Drawing.Brushes.Black, hin(4) + charW * 9f, yHdr + lineH * 1.2f);
            g.DrawString("[공급받는자]", formFont, System.Drawing.Brushes.Black, hin(60), yHdr);
            g.DrawString("등록번호", formFont, System.Drawing.Brushes.Black, hin(74), yHdr + lineH * 1.2f);
            g.DrawString("상호", formFont, System.Drawing.Brushes.Black, hin(62), yHdr + lineH * 2.4f);
            g.DrawString("성명", formFont, System.Drawing.Brushes.Black, hin(94), yHdr + lineH * 2.4f);
            g.DrawString("주소", formFont, System.Drawing.Brushes.Black, hin(62), yHdr + lineH * 3.6f);
            g.DrawString("업태", formFont, System.Drawing.Brushes.Black, hin(64), yHdr + lineH * 4.8f);
            g.DrawString("종목", formFont, System.Drawing.Brushes.Black, hin(88), yHdr + lineH * 4.8f);
            // 품목 표 바깥 윤곽선 (굵은 펜) + 행/열 내부 격자 (얇은 펜)
            float tblTop = yItem0 - lineH * 1.4f;
            // The table spans ten item rows, whatever number of lines this page actually has.
            float tblBot = yItem0 + RH * 10f;
            // The outer border runs from column 4 to column 118.
            g.DrawRectangle(pen, hin(4), tblTop, hin(118) - hin(4), tblBot - tblTop);
            // 헤더
            float yh0 = tblTop + lineH * 0.2f;
            g.DrawString("제조", formFont, System.Drawing.Brushes.Black, hin(4) + 2f, yh0);
            g.DrawString("품              명", formFont, System.Drawing.Brushes.Black, hin(15) + 2f, yh0);
            g.DrawString("규격", formFont, System.Drawing.Brushes.Black, hin(51) + 2f, yh0);
            g.DrawString("입수", formFont, System.Drawing.Brushes.Black, hin(64), yh0);
            g.DrawString("박스수", formFont, System.Drawing.Brushes.Black, hin(68), yh0);
            g.DrawString("낱개수", formFont, System.Drawing.Brushes.Black, hin(77), yh0);
            g.DrawString("단가", formFont, System.Drawing.Brushes.Black, hin(86), yh0);
            g.DrawString("금액", formFont, System.Drawing.Brushes.Black, hin(96), yh0);
            g.DrawString("구분", formFont, System.Drawing.Brushes.Black, hin(107), yh0);
            // 헤더 아래 선
            g.DrawLine(pen, hin(4), tblTop + lineH * 1.2f, hin(118), tblTop + lineH * 1.2f);
            // 세로 열 구분선 (얇은 펜) - 표 상하 윤곽과 같은 범위
            foreach (int cx in new[] { 15, 51, 64, 68, 77, 86, 96, 107 })
                g.DrawLine(penThin, hin(cx) - 2f, tblTop, hin(cx) - 2f, tblBot);
            // 품목 간 행 구분선 (얇은 펜) - 표 좌우 윤곽과 같은 범위
            for (int k = 1; k <= 9; k++) { float ry = yItem0 + RH * k; g.DrawLine(penThin, hin(4), ry, hin(118), ry); }
            // 합계행 라벨
            g.DrawString("전잔액", formFont, System.Drawing.Brushes.Black, hin(2), ySum - lineH);
            g.DrawString("매출", formFont, System.Drawing.Brushes.Black, hin(20), ySum - lineH);
            g.DrawString("반품", formFont, System.Drawing.Brushes.Black, hin(32), ySum - lineH);
            g.DrawString("부가세", formFont, System.Drawing.Brushes.Black, hin(46), ySum - lineH);
            g.DrawString("합계", formFont, System.Drawing.Brushes.Black, hin(59), ySum - lineH);
            g.DrawString("입금", formFont, System.Drawing.Brushes.Black, hin(72), ySum - lineH);
            g.DrawString("할인", formFont, System.Drawing.Brushes.Black, hin(86), ySum - lineH);
            g.DrawString("현미수", formFont, System.Drawing.Brushes.Black, hin(100), ySum - lineH);
            // Only the form-drawing branch creates these pens, so they are disposed here.
            pen.Dispose(); penThin.Dispose();
        }
            // 헤더 값
            hio(2, yHdr, Left8(_prHdr.Sanm, 15), "SANM");
            // The date comes from the screen's year/month/day boxes, not from acymd.
            hio(18, yHdr, $"{txtYY.Text} . {txtMM.Text} . {txtDD.Text}    No.{_prJunno}", "YMD");
            hio(82, yHdr + lineH * 1.2f, _prHdr.TaxNo, "TAXNO");
            hio(70, yHdr + lineH * 2.4f, _prHdr.Sangho, "SANGHO");
            hio(102, yHdr + lineH * 2.4f, _prHdr.Name, "NAME");
            hio(70, yHdr + lineH * 3.6f, _prHdr.Addr, "ADDR");
            hio(72, yHdr + lineH * 4.8f, _prHdr.Upte, "UPTE");
            hio(96, yHdr + lineH * 4.8f, _prHdr.Jong, "JONG");

            // 품목 — 거래품목(0)일 때만 단가/금액/구분 표시
            bool mainRows = _prContentMode == 0;
            // Row k sits k row heights below the first item row, nudged down by a tenth of a line.
            for (int k = 0; k < pageLines.Count; k++)
            {
                var ln = pageLines[k];
                float ly = yItem0 + RH * k + lineH * 0.1f;
                // Left8 limits text by display width, not by character count.
                hio(4, ly, Left8(ln.Jejo, 8), "JEJO");
                hio(15, ly, Left8(ln.Jpnm, 34), "JPNM");
                hio(51, ly, Left8(ln.Unit, 11), "UNIT");
                // Quantities are right-aligned to their column, and FmtQ leaves zero quantities
                // blank.
                hip(68, ly, FmtQ(ln.Cnt), "CNT");
                hip(73, ly, FmtQ(ln.BoxQty), "BOX");                           // 박스
                hip(82, ly, FmtQ(ln.EaQty), "EA");                             // 낱개
                // Only content mode 0 prints unit price, Hap and the type. Sales rows leave the
                // type blank, and any other type prints its text.
                if (mainRows)
                {
                    hip(93, ly, FmtN2(ln.EaGa), "GA");
                    hip(106, ly, WonInput.Fmt(ln.Hap), "HAP");
                    hio(107, ly, ln.Gubun == "매출" ? "" : ln.Gubun, "GUBUN");
                }
            }

            // 합계 (최종 페이지)
            if (isLast && _prContentMode != 2)
            {
                // Totals appear only on the last page and never in content mode 2.
                hip(12, ySum, WonInput.Fmt(_prJunAmt), "T_JUN");
                hip(28, ySum, WonInput.Fmt(_prSlHap1), "T_SALE");
                hip(40, ySum, WonInput.Fmt(_prBpAmt), "T_BP");
                hip(56, ySum, WonInput.Fmt(_prSlVat), "T_VAT");
                hip(67, ySum, WonInput.Fmt(_prSlHap), "T_HAP");
                hip(80, ySum, WonInput.Fmt(_prIbGum), "T_IBGUM");
                hip(94, ySum, WonInput.Fmt(_prHalin), "T_HALIN");
                hip(110, ySum, WonInput.Fmt(_prHunAmt), "T_HUN");
            }

            // 페이지 번호
            if (!tn.Off("PAGE")) g.DrawString($"Page {_prPageIdx + 1}/{_prTotalPages}", formFont, System.Drawing.Brushes.Black, hin(118) - charW * 12f + tn.DX("PAGE"), top + tn.DY("PAGE"));
            // 보관용 표기 (상/하)
            if (!string.IsNullOrEmpty(keepLabel) && !tn.Off("KEEP"))
                g.DrawString(keepLabel, formFont, System.Drawing.Brushes.Black, hin(4) + tn.DX("KEEP"), top + tn.DY("KEEP"));

            // The fonts are disposed only after all drawing that uses them, including the local
            // helper calls above.
            fData.Dispose();
            formFont.Dispose();
            fTitle.Dispose();

            // 열 → 좌표, 좌측/우측 정렬 값 (frmDN1200.GatesAndRows의 ColumnX/DrawAt/DrawRight)
            float hin(int col) => left + col * charW;
            // Draws left-aligned text at a grid column. The key lets the tuning settings shift or
            // hide that field.
            void hio(int col, float y, string? txt, string? key)
            {
                // The context is rebuilt on each call, so it always carries the current data font
                // and geometry.
                var a = new CellContext { left = left, charW = charW, tn = tn, g = g, fData = fData, sf = sf };
                DrawAt(col, y, txt, key, ref a);
            }
            // Draws text right-aligned so it ends at the given column, for numeric fields.
            void hip(int rightCol, float y, string? txt, string? key)
            {
                var a = new CellContext { left = left, charW = charW, tn = tn, g = g, fData = fData, sf = sf };
                DrawRight(rightCol, y, txt, key, ref a);
            }
        }

        /// <summary>
        /// A zero becomes blank. Otherwise the value gets grouping and up to two decimals: 1234.5 →
        /// "1,234.5", 3 → "3".
        /// </summary>
        private static string FmtQ(decimal v)
        {
            if (v == 0) return ""; return v.ToString("#,##0.##");
        }
        /// <summary>
        /// Keeps only the digits. Ten digits are split 3-2-5, so "1234567890" → "123-45-67890". Any
        /// other count returns the trimmed input unchanged.
        /// </summary>
        private static string FmtTaxNo(string s)
        {
            s = (s ?? "").Trim();
            if (s.Length == 0) return "";
            var dig = new System.Text.StringBuilder();
            foreach (char ch in s) if (ch >= '0' && ch <= '9') dig.Append(ch);
            string d = dig.ToString();
            return d.Length == 10 ? d.Substring(0, 3) + "-" + d.Substring(3, 2) + "-" + d.Substring(5, 5) : s;
        }
        /// <summary>
        /// Removes every whitespace character, and null becomes "".
        /// </summary>
        private static string NoSpace(string s)
        {
            s = s ?? "";
            var sb = new System.Text.StringBuilder();
            foreach (char ch in s) if (!char.IsWhiteSpace(ch)) sb.Append(ch);
            return sb.ToString();
        }
        /// <summary>
        /// Cuts a string to a width budget. Characters above code 255 count as 2 points and others
        /// as 1. For example, "AB가나" with a budget of 5 gives "AB가", because adding 나 would reach
        /// 6.
        /// </summary>
        private static string Left8(string s, int maxPoints)
        {
            s = s ?? ""; int pt = 0; var sb = new System.Text.StringBuilder();
            // The loop stops at the first character that would exceed the budget, so a wide
            // character is never split.
            foreach (char ch in s) { int w = Microsoft.VisualBasic.Strings.AscW(ch) > 255 ? 2 : 1; if (pt + w > maxPoints) break; sb.Append(ch); pt += w; }
            return sb.ToString();
        }
    }
}
