/*
 * Holds the overridable hooks of the sales entry form and prints its delivery note (납품서). The
 * hooks cover table set, company code per table, code lists, customer and product search, notice
 * defaults and display switches, and derived forms replace them. DoNappumPrint checks the date and
 * customer and asks for reissue permission when the slip was already printed. It calls
 * SaveGridCore, then GatherNappumData loads supplier, customer, driver, line items and totals into
 * the shared _nap fields. A PrintDocument then calls Nap_PrintPage once per page, driven by
 * _napPageIdx, and EndPrint calls AfterPrint only when not previewing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic;

namespace SylaFen;


public partial class frmDN1200 : Form
{
    /// <summary>
    /// The table set behind Tb, SaupOf and IsCar; it defaults to SaleTables.Bonsa and derived forms
    /// override it, so most queries here follow the override.
    /// </summary>
    protected virtual SaleTables Tables => SaleTables.Bonsa;
    /// <summary>
    /// Comes from the table set, so a subclass that overrides Tables changes IsCar without
    /// overriding it.
    /// </summary>
    protected bool IsCar => Tables.IsCar;
    protected virtual string Tb(string wj) => Tables.T(wj);
    protected virtual string SaupOf(string wj) => Tables.SaupOf(wj);
    // 이 폼의 실제 이름(파생 폼은 각자)을 돌려준다.
    protected virtual string LogPgId => nameof(frmDN1200);

    // 납품서(거래명세서) 메모1 SELECT 식 — 자동차 테이블에 컬럼이 없으면 빈 문자열(포맷은 유지).
    private string Memo1Col => IsCar && !SaleTables.HasColumn(Tb("WJ1201"), "memo1_1201")
                                   ? "CAST('' AS varchar(100))" : "memo1_1201";
    /// <summary>
    /// Delegates to ReferenceCache.Wj010; useSaup defaults to true when callers omit it.
    /// </summary>
    protected virtual List<(string Code, string Name)> CodeList(string gubun, bool useSaup = true) => ReferenceCache.Wj010(gubun, useSaup);
	// 매출처 검색 = 공용 단일경로(CustSearchHelper.Search).
	protected virtual CustSearchResult SearchCust(string kw) => CustSearchHelper.Search(kw, "매출처", "중단", this, null, Scope.Sacd);

    // 품목검색 — 공용 단일경로(JepumSearchHelper.Search).
    //  · 고정 단가그룹(FixGb)이 있으면 그 그룹 범위에서 검색.
    protected virtual JepumSearchResult SearchJepum(string kw, string custCd, string custMg, string dangb, bool masterFirstForCode)
    {
        // With a fixed price group, the search runs inside a UsePriceGroup scope, passes FixGb as
        // the price group and passes an empty customer group instead of custMg. The using block
        // ends the scope once Search has returned.
        if (FixGb.Length > 0)
        {
            using (JepumSearchHelper.UsePriceGroup(FixGb, FixGbTitle, true))
                return JepumSearchHelper.Search(kw, custCd, "매출처", "", "거래", FixGb, this, masterFirstForCode);
        }
        // Without a fixed group, the customer's group custMg and the caller's dangb decide the
        // search range.
        return JepumSearchHelper.Search(kw, custCd, "매출처", custMg, "거래", dangb, this, masterFirstForCode);
    }
    /// <summary>
    /// Returns null when FixGb is empty; a using statement over a null resource simply skips
    /// Dispose, so callers can wrap it unconditionally.
    /// </summary>
    protected virtual IDisposable SearchPriceScope() => FixGb.Length > 0 ? JepumSearchHelper.UsePriceGroup(FixGb, FixGbTitle, true) : null;

    // 자동차 서브클래스에서 비움.
    protected virtual bool HideOrgCombos => false;

    // 상품을 전표로 불러올 때(EXCEL 불러오기) 허용 여부 — 기본은 모두 허용, 가맹점 주문 화면이 제한한다.
    protected virtual bool ImportJepumAllowed(string jpcd) => true;

    // 분류표시는 DB 저장 원본 그대로(앞뒤 공백만 제거).
    protected virtual string NormCustMg(string mg) => (mg ?? "").Trim();

    // 자동차 서브클래스에서 재활성.
    protected virtual bool SaveSpecialOnGridSave => false;

    /// <summary>
    /// Display and notice switches below all default to off or fixed titles; derived forms override
    /// them.
    /// </summary>
    protected virtual bool HideBillBox => false;

    protected virtual bool NoticeAsTextBox => false;

    protected virtual string Notice1Title => "공지사항(100)";

    protected virtual string Notice2Title => "공지사항(101)";

    /// <summary>
    /// The first default notice is looked up by FIX_BUSE and the second by the code "101".
    /// </summary>
    protected virtual (string, string) DefaultNotices() => (NoticeByCode(FIX_BUSE), NoticeByCode("101"));

    protected virtual bool NoticeDefaultOnClear => false;

    protected virtual bool SaveNotice2 => false;

    // ░░ 납품서(거래명세서) 인쇄 ░░
    private void DoNappumPrint()
    {
        // The date must pass IsYmd8 before anything is queried or saved.
        string acymd = CurAcYmd();
        if (!IsYmd8(acymd)) { MessageBox.Show("매출일이 잘못되었습니다.", Text); return; }
        string custcd = txtCustCd.Text.Trim();
        // An empty customer code sends focus to the name box and returns without a message.
        if (custcd.Length == 0) { txtCustNm.Focus(); return; }
        // Conversion.Val reads the leading number of the combo text, so "" gives 0 and "12" gives
        // 12; Round then turns the double into an int.
        int junno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));

        // A print count of 1 or more marks the slip as already issued. Reissue needs form security
        // right 3, then a Yes answer; either failure returns before saving or printing.
        if (ScalarI("SELECT prtcnt_1201 FROM " + Tb("WJ1201") + " WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J", new { S = SaupOf("WJ1201"), Y = acymd, C = custcd, J = junno }) >= 1)
        {
            // 보안-7 — 거래명세서 재발행 권한 = 폼보안권한3.
            if (!ChkSep020(3)) { MessageBox.Show("거래명세서 발행된 전표입니다. 재발행할 수 없습니다.", Text); return; }
            // Any answer other than Yes cancels the reprint.
            if (MessageBox.Show("이미 발행된 거래명세서입니다. 재발행하시겠습니까?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
        }
        // Gathering reads from the database, so visible rows are saved first, unless the slip is
        // locked.
        if (VisibleRowCount() > 0 && !_junLocked)
            SaveGridCore(false);
        // The slip number is read again after the save, so the number the combo then shows is the
        // one queried, printed and passed to AfterPrint.
        junno = (int)Math.Round(Conversion.Val((cboJunNo.Text ?? "").Trim()));

        if (!GatherNappumData(acymd, custcd, junno))
            return;
        // Second guard; GatherNappumData already shows the same message and returns false on an
        // empty result.
        if (_napLines == null || _napLines.Count == 0) { MessageBox.Show("인쇄할 명세가 없습니다.", Text); return; }
        // Ceiling division. For example, 31 lines at 15 per page give (31 + 14) / 15 = 3 pages.
        _napTotalPages = (_napLines.Count + NAP_LINES_PER_PAGE - 1) / NAP_LINES_PER_PAGE;

        var doc = new System.Drawing.Printing.PrintDocument();
        doc.DocumentName = "거래명세서(납품서)";
        doc.DefaultPageSettings.Landscape = false;
        // With OriginAtMargins false, drawing is relative to the printable area when printing,
        // which is why Nap_PrintPage subtracts the hard margins.
        doc.OriginAtMargins = false;
        AppGlobals.ApplyPrinter(doc, this);
        // A4 용지 선택.
        try
        {
            // Picks the first A4 entry the printer reports; any exception is swallowed and the
            // printer's default paper is kept.
            foreach (System.Drawing.Printing.PaperSize __ps in doc.PrinterSettings.PaperSizes)
            {
                if (__ps.Kind == System.Drawing.Printing.PaperKind.A4) { doc.DefaultPageSettings.PaperSize = __ps; break; }
            }
        }
        catch { }

        // Preview and actual printing each raise BeginPrint, so resetting here makes every run
        // start from page 1.
        doc.BeginPrint += (s, ev) => { _napPageIdx = 0; };
        // 인쇄 폼 옵셋(미리보기=인쇄 동일).
        SaleDocForms.AttachOffset(doc, "NAP");
        // Nap_PrintPage draws one page per call and sets HasMorePages itself.
        doc.PrintPage += Nap_PrintPage;
        // The lambda captures acymd, custcd and the re-read junno.
        doc.EndPrint += (s, ev) =>
        {
            // AfterPrint runs only after real output; closing a preview records nothing.
            if (!doc.PrintController.IsPreview)
                AfterPrint(acymd, custcd, junno);
        };

        try
        {
            // Output's result only chooses the status text: true shows the print label, false the
            // preview label.
            bool ok = SaleDocForms.Output(this, doc, "NAP", "납품서 인쇄 미리보기");
            lblStatus.Text = ok ? "  납품서 인쇄" : "  납품서 인쇄 미리보기";
        }
        catch (Exception ex)
        {
            // Errors from output are logged under this method's name and shown; the status label
            // is left unchanged.
            ErrorLogger.Log(nameof(frmDN1200) + "." + nameof(DoNappumPrint), ex);
            MessageBox.Show("인쇄 오류: " + ex.Message, Text);
        }
    }

    // ── 납품서 데이터 수집 ──
    private bool GatherNappumData(string acymd, string custcd, int junno)
    {
        try
        {
            // All shared print fields are reset first, so data from a previous print cannot leak
            // into this one even if a query fails midway.
            _napJunno = junno;
            _napAcymd = acymd;
            _napHdr = new NapHdr();
            _napLines = new List<NapLine>();

            // One connection serves the supplier, customer, driver and line queries.
            using (SqlConnection conn = DbHelper.GetMainConnection())
            {
                // ① 공급자 — WJ000: 현재 회사 코드로 조회, 없으면 0000(본사).
                {
                    // An empty company code becomes "0000". If the company's own row is missing,
                    // the second query reads the '0000' row. When neither exists, the supplier
                    // fields keep their NapHdr defaults.
                    string corpCode = string.IsNullOrEmpty(SaupOf("WJ000")) ? "0000" : SaupOf("WJ000");
                    NapSupRow cRow = conn.QueryFirstOrDefault<NapSupRow>(
                        "SELECT sangho_000 AS Sangho, taxno_000 AS TaxNo, name_000 AS Name, addr1_000 AS Addr1, addr2_000 AS Addr2, upte_000 AS Upte, jong_000 AS Jong, bankno_000 AS BankNo FROM " + Tb("WJ000") + " WHERE code_000=@C",
                        new { C = corpCode });
                    if (cRow == null && corpCode != "0000")
                        cRow = conn.QueryFirstOrDefault<NapSupRow>(
                            "SELECT sangho_000 AS Sangho, taxno_000 AS TaxNo, name_000 AS Name, addr1_000 AS Addr1, addr2_000 AS Addr2, upte_000 AS Upte, jong_000 AS Jong, bankno_000 AS BankNo FROM " + Tb("WJ000") + " WHERE code_000='0000'");
                    if (cRow != null)
                    {
                        _napHdr.SupSangho = SS(cRow.Sangho);
                        _napHdr.SupTaxNo = SS(cRow.TaxNo);
                        _napHdr.SupName = SS(cRow.Name);
                        // Joins the two address lines with a space and trims, so a blank second
                        // line leaves no trailing space.
                        _napHdr.SupAddr = (SS(cRow.Addr1) + " " + SS(cRow.Addr2)).Trim();
                        _napHdr.SupUpte = SS(cRow.Upte);
                        _napHdr.SupJong = SS(cRow.Jong);
                        _napHdr.SupBankNo = SS(cRow.BankNo);
                    }
                }

                // ② 공급받는자 — WJ030
                {
                    // First looks up the customer by code within this table's company (TOP 1).
                    // Only when that finds nothing does it retry with the customer code alone.
                    NapCustRow cmRow = conn.QueryFirstOrDefault<NapCustRow>(
                        "SELECT TOP 1 sangho_030 AS Sangho, taxno_030 AS TaxNo, name_030 AS Name, addr11_030 AS Addr1, addr12_030 AS Addr2, upte_030 AS Upte, jong_030 AS Jong, telno2_030 AS Tel, sacd_030 AS Sacd"
                        + " FROM " + Tb("WJ030") + " WHERE custcd_030=@C AND saup_030=@S",
                        new { C = custcd, S = SaupOf("WJ030") });
                    // 사업장 조건으로 없으면 거래처코드만으로 재조회.
                    if (cmRow == null)
                        cmRow = conn.QueryFirstOrDefault<NapCustRow>(
                            "SELECT TOP 1 sangho_030 AS Sangho, taxno_030 AS TaxNo, name_030 AS Name, addr11_030 AS Addr1, addr12_030 AS Addr2, upte_030 AS Upte, jong_030 AS Jong, telno2_030 AS Tel, sacd_030 AS Sacd"
                            + " FROM " + Tb("WJ030") + " WHERE custcd_030=@C",
                            new { C = custcd });
                    // sacd stays empty when no customer row was found, which skips the driver
                    // lookup below.
                    string sacd = "";
                    if (cmRow != null)
                    {
                        _napHdr.CustSangho = SS(cmRow.Sangho);
                        _napHdr.CustTaxNo = SS(cmRow.TaxNo);
                        _napHdr.CustName = SS(cmRow.Name);
                        _napHdr.CustAddr = (SS(cmRow.Addr1) + " " + SS(cmRow.Addr2)).Trim();
                        _napHdr.CustUpte = SS(cmRow.Upte);
                        _napHdr.CustJong = SS(cmRow.Jong);
                        _napHdr.CustTel = SS(cmRow.Tel);
                        sacd = SS(cmRow.Sacd);
                    }

                    // Driver, phone and car number come from WJ050 by the customer's sacd. That
                    // query uses the fixed table name and AppGlobals.SaupCd rather than Tb and
                    // SaupOf.
                    if (sacd.Length > 0)
                    {
                        NapEmpRow emp = conn.QueryFirstOrDefault<NapEmpRow>(
                            "SELECT sanm_050 AS Sanm, telno1_050 AS Tel, carno_050 AS CarNo FROM WJ050 WHERE saup_050=@S AND sacd_050=@C",
                            new { S = AppGlobals.SaupCd, C = sacd });
                        if (emp != null)
                        {
                            _napHdr.EmpNm = SS(emp.Sanm);
                            _napHdr.EmpTel = SS(emp.Tel);
                            _napHdr.CarNo = SS(emp.CarNo);
                        }
                    }
                }

                // ③ 라인 아이템 — WJ120 + WJ020 JOIN
                {
                    // Lines come from this slip only, excluding rows whose posno starts with "POS"
                    // and rows with zero total quantity, ordered by seq. The INNER JOIN drops any
                    // line whose jpcd has no WJ020 row.
                    var rows = conn.Query<NapItemRow>(
                        "SELECT a.seq_120 AS Seq, a.jpcd_120 AS Jpcd, b.jpnm_020 AS Jpnm, b.danwi_020 AS Unit, b.origin1_020 AS Origin, b.cnt_020 AS Cnt, a.totqty_120 AS TotQty, a.sleaga_120 AS EaGa, a.amt_120 AS Amt, a.vat_120 AS Vat, a.hap_120 AS Hap"
                        + " FROM " + Tb("WJ120") + " a"
                        + " INNER JOIN WJ020 b ON b.jpcd_020 = a.jpcd_120"
                        + " WHERE a.saup_120=@S AND a.ymd_120=@Y AND a.custcd_120=@C AND a.junno_120=@J"
                        + " AND SUBSTRING(a.posno_120,1,3)<>'POS' AND a.totqty_120<>0 ORDER BY a.seq_120 ASC",
                        new { S = SaupOf("WJ120"), Y = acymd, C = custcd, J = junno });

                    // Null numeric columns become 0, and text columns pass through SS.
                    foreach (NapItemRow row in rows)
                        _napLines.Add(new NapLine
                        {
                            Seq = row.Seq ?? 0,
                            Jpcd = SS(row.Jpcd),
                            Jpnm = SS(row.Jpnm),
                            Unit = SS(row.Unit),
                            Origin = SS(row.Origin),
                            Cnt = row.Cnt ?? 0,
                            TotQty = row.TotQty ?? 0,
                            EaGa = row.EaGa ?? 0,
                            Amt = row.Amt ?? 0,
                            Vat = row.Vat ?? 0,
                            Hap = row.Hap ?? 0
                        });
                }
            }

            // Shows the message here and returns false, so the caller stops without its own
            // message.
            if (_napLines.Count == 0)
            {
                MessageBox.Show("인쇄할 명세가 없습니다.", Text);
                return false;
            }

            // 합계
            _napTotAmt = _napLines.Sum(x => x.Amt);
            // Footer totals are summed from the printed lines, not read from the slip header.
            _napTotVat = _napLines.Sum(x => x.Vat);
            _napTotHap = _napLines.Sum(x => x.Hap);

            // 하단 금액 — 화면 입력값 기준
            _napJunMisu = ParseN(txtJunJango.Text);
            // The footer amounts come from the screen's text boxes, not the database. 수금 is cash +
            // card + bank; for example, 10,000 + 5,000 + 0 gives 15,000.
            _napSuGum = ParseN(txtCash.Text) + ParseN(txtCard.Text) + ParseN(txtBank.Text);
            _napHalin = ParseN(txtHal.Text);
            _napHunMisu = ParseN(txtHunJango.Text);

            return true;
        }
        catch (Exception ex)
        {
            // Query failures are logged, shown, and reported as false so nothing is printed.
            ErrorLogger.Log(nameof(frmDN1200) + "." + nameof(GatherNappumData), ex);
            MessageBox.Show("납품서 데이터 오류: " + ex.Message, Text);
            return false;
        }
    }

    // ── 납품서 페이지 인쇄 이벤트 ──
    private void Nap_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
    {
        System.Drawing.Graphics g = e.Graphics;
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        // Typographic format drops GDI+ padding, so the widths from MeasureString match what
        // DrawString places; DC and DR rely on this for centring and right alignment.
        System.Drawing.StringFormat sf = System.Drawing.StringFormat.GenericTypographic;

        // Fonts and pens are created on every page call and disposed at the end of it.
        var fontBody = new System.Drawing.Font("굴림체", 9f);
        var fontBold0 = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
        var fontBold8 = new System.Drawing.Font("굴림", 8f, System.Drawing.FontStyle.Bold);
        var fontTitle = new System.Drawing.Font("굴림", 17f, System.Drawing.FontStyle.Bold);
        var fontBold10 = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
        var fontSmall = new System.Drawing.Font("굴림", 9f, System.Drawing.FontStyle.Bold);
        var penThick = new System.Drawing.Pen(System.Drawing.Color.Black, 2.4f);
        var penThin = new System.Drawing.Pen(System.Drawing.Color.Black, 0.5f);

        // 좌표 = pt → 인쇄 단위 환산 후 HardMargin 차감.
        float hmX = 0f, hmY = 0f; // printer pad (HardMarginX/Y)
        // A failed hard margin read leaves both offsets at 0.
        try { hmX = e.PageSettings.HardMarginX; hmY = e.PageSettings.HardMarginY; } catch { }
        // 미리보기는 여백 보정값 0.
        if (sender is System.Drawing.Printing.PrintDocument __prev && __prev.PrintController != null && __prev.PrintController.IsPreview) { hmX = 0f; hmY = 0f; }
        float ox = hmX, oy = hmY;
        // Every layout coordinate below is in points and is multiplied by K to get page units.
        float K = 1.3472222f;       // pt → page-unit

        // ── 인쇄 위치 보정 ──
        // 전표 전체를 용지 가로 중앙으로 평행이동한다(글씨 크기·간격 동일).
        float DOC_LEFT_P = 22.9f, DOC_RIGHT_P = 592f;   // 전표 폭(좌측 22.9~우측 592pt)
        // Shifts the slip so its left and right gaps are equal. On A4 (827 units wide), the slip
        // is 569.1 pt × K ≈ 766.7 units wide and the gap is (827 − 766.7) / 2 ≈ 30.15. Subtracting
        // 22.9 × K ≈ 30.85 gives a shift of about −0.7, so x = 22.9 pt lands at 30.15.
        float _centerShift = (e.PageBounds.Width - (DOC_RIGHT_P - DOC_LEFT_P) * K) / 2f - DOC_LEFT_P * K;
        // 세로 보정 — 전표 높이 787pt 기준 용지 중앙에서 상단 여백(36pt)만큼 위로 평행이동.
        float _centerShiftY = (e.PageBounds.Height - 787f * K) / 2f - 36f * K;

        // UX and UY apply scale, hard-margin offset and centring shift together. Every drawing
        // helper converts through them, so the layout arrays stay in points.
        float UX(float pt) => pt * K - ox + 0f + _centerShift;   // x pt → page-unit (HardMargin-relative)
        // On A4 (1169 units high): (1169 − 787 × K) / 2 − 36 × K ≈ 54.37 − 48.5 ≈ 5.87. The title
        // row at 36 pt therefore lands near 54.4 units from the top.
        float UY(float pt) => pt * K - oy + 0f + _centerShiftY;  // y pt

        // ── 선 헬퍼 ──
        void HL(float x1, float x2, float yy, System.Drawing.Pen pen)
            => g.DrawLine(pen, UX(x1), UY(yy), UX(x2), UY(yy));
        // All line helpers take point coordinates.
        void VL(float xx, float y1, float y2, System.Drawing.Pen pen)
            => g.DrawLine(pen, UX(xx), UY(y1), UX(xx), UY(y2));
        void RectP(float x1, float y1, float x2, float y2, System.Drawing.Pen pen)
            => g.DrawRectangle(pen, UX(x1), UY(y1), UX(x2) - UX(x1), UY(y2) - UY(y1));
        // Returns a page-unit y, not points, at which a line of font f sits vertically centred
        // between two point rows. Its result is passed straight as the y of DL, DC and DR.
        float VMid(float topPt, float botPt, System.Drawing.Font f)  // 수직중앙 y(page units)
            => UY(topPt) + ((botPt - topPt) * K - f.GetHeight(g)) / 2f;

        // ── 텍스트 헬퍼 ──
        void DL(string s, System.Drawing.Font f, float xpt, float yy)   // left
        { if (!string.IsNullOrEmpty(s)) g.DrawString(s, f, System.Drawing.Brushes.Black, UX(xpt), yy, sf); }
        // Uses a 100000 layout width so measuring never wraps. The text's horizontal centre then
        // lands on cxpt.
        void DC(string s, System.Drawing.Font f, float cxpt, float yy)  // center at cxpt
        {
            if (string.IsNullOrEmpty(s)) return;
            float w = g.MeasureString(s, f, 100000, sf).Width;
            g.DrawString(s, f, System.Drawing.Brushes.Black, UX(cxpt) - w / 2f, yy, sf);
        }
        // Ends the text exactly at rxpt by subtracting its measured width.
        void DR(string s, System.Drawing.Font f, float rxpt, float yy)  // right-aligned to rxpt
        {
            if (string.IsNullOrEmpty(s)) return;
            float w = g.MeasureString(s, f, 100000, sf).Width;
            g.DrawString(s, f, System.Drawing.Brushes.Black, UX(rxpt) - w, yy, sf);
        }
        // Stacks one character per line, centred as a block. For example, "공급자" is three font
        // heights tall, centred in the 68.2–138.9 pt strip.
        void DVert(string s, System.Drawing.Font f, float cxpt, float topPt, float botPt)
        {
            // 한 글자씩 세로 중앙 배치
            float ch = f.GetHeight(g);
            // An empty string gives totalH 0 and the loop draws nothing.
            float totalH = s.Length * ch;
            float startY = UY(topPt) + ((botPt - topPt) * K - totalH) / 2f;
            for (int i = 0; i < s.Length; i++)
            {
                string c = s[i].ToString();
                float w = g.MeasureString(c, f, 100000, sf).Width;
                g.DrawString(c, f, System.Drawing.Brushes.Black, UX(cxpt) - w / 2f, startY + i * ch, sf);
            }
        }

        // ── 레이아웃 상수 (pt) ──
        float[] X = { 22.9f, 41.2f, 91f, 291.7f, 318.8f, 352.2f, 401.4f, 453.7f, 504.8f, 592f };
        // Horizontal middle of the slip, about 307.45 pt, used for the title.
        float centerX = (X[0] + X[9]) / 2f;
        int startLine = _napPageIdx * NAP_LINES_PER_PAGE;
        var pageLines = _napLines.Skip(startLine).Take(NAP_LINES_PER_PAGE).ToList();
        // Totals, footer amounts and delivery block are drawn only when this is true.
        bool isLastPage = _napPageIdx >= _napTotalPages - 1;

        // ① 타이틀
        DC("납 품 서", fontTitle, centerX, UY(36.0f));

        // ② 납품일자 + No.  (발행 전표의 매출일/전표번호)
        string dYear = _napAcymd.Length >= 8 ? _napAcymd.Substring(0, 4) : txtYY.Text;
        // With a date shorter than 8 characters, the year, month and day fall back to the screen's
        // date boxes.
        string dMonth = _napAcymd.Length >= 8 ? _napAcymd.Substring(4, 2) : txtMM.Text;
        string dDay = _napAcymd.Length >= 8 ? _napAcymd.Substring(6, 2) : txtDD.Text;
        DR($"납품일자 : {dYear}년 {dMonth}월 {dDay}일", fontBold10, X[9], UY(56));
        DL($"No. {_napJunno}", fontBold8, X[0], UY(56.0f));

        // ③ 공급자/공급받는자 박스
        float[] rowTops = { 68.2f, 86.0f, 104.0f, 121.0f, 138.9f };

        // 박스 외곽
        RectP(X[0], 68.2f, X[9], 138.9f, penThick);
        // 행 경계선
        for (int r = 1; r < 4; r++)  // 1~3 (내부)
        {
            // Inner row lines stop at 285 and restart at 306, leaving the receiver's vertical
            // title strip unbroken.
            HL(X[1], 285, rowTops[r], penThin);
            HL(306, X[9], rowTops[r], penThin);
        }
        // 세로분리선 x=41.2
        VL(X[1], 68.2f, 138.9f, penThin);
        // 세로분리선 x=91
        VL(X[2], 68.2f, 138.9f, penThin);
        // 패널 구분 굵은선 x=285
        VL(285, 68.2f, 138.9f, penThick);
        // 패널 구분선 x=306
        VL(306, 68.2f, 138.9f, penThin);
        // 레이블/값 구분 x=356
        VL(356, 68.2f, 138.9f, penThin);
        // 사업자번호 행: y86.0~104.0
        VL(209.0f, rowTops[1], rowTops[2], penThin);
        // Each inner divider pair boxes the right-hand label of the supplier and receiver panels,
        // drawn only on rows 1 and 3.
        VL(242.0f, rowTops[1], rowTops[2], penThin);
        VL(482.3f, rowTops[1], rowTops[2], penThin);
        VL(512.3f, rowTops[1], rowTops[2], penThin);
        // 업태 행: y121.0~138.9
        VL(209.0f, rowTops[3], rowTops[4], penThin);
        VL(242.0f, rowTops[3], rowTops[4], penThin);
        VL(482.3f, rowTops[3], rowTops[4], penThin);
        VL(512.3f, rowTops[3], rowTops[4], penThin);

        // 세로 텍스트 (공급자 / 공급받는자)
        DVert("공급자", fontSmall, (X[0] + 41.2f) / 2f, 68.2f, 138.9f);
        // Centres "공급받는자" at 295.5 pt, between the panel divider lines.
        DVert("공급받는자", fontSmall, (306f + 285f) / 2f, 68.2f, 138.9f);

        // 레이블/값 행 데이터
        // 왼쪽 레이블: 상호 / 사업자번호 / 사업주소 / 업태
        // 오른쪽 레이블: - / 성명 / - / 종목
        string[] labelsLeft = { "상호", "사업자번호", "사업주소", "업태" };
        // A null right label means rows 0 and 2 have no second column, so their values run across
        // the whole panel.
        string[] labelsRight = { null, "성명", null, "종목" };

        string[] supValues = { _napHdr.SupSangho, _napHdr.SupTaxNo, _napHdr.SupAddr, _napHdr.SupUpte };
        string[] supValues2 = { null, _napHdr.SupName, null, _napHdr.SupJong };
        string[] custValues = { _napHdr.CustSangho, _napHdr.CustTaxNo, _napHdr.CustAddr, _napHdr.CustUpte };
        string[] custValues2 = { null, _napHdr.CustName, null, _napHdr.CustJong };

        // Only the business numbers are reformatted before drawing.
        supValues[1] = FmtTaxNo(supValues[1]);
        custValues[1] = FmtTaxNo(custValues[1]);

        // 업태/종목 공백 제거(저장 원문은 그대로)
        supValues[3] = NoSpace(supValues[3]);
        // Spaces are removed only from the printed copy of 업태 and 종목.
        custValues[3] = NoSpace(custValues[3]);
        supValues2[3] = NoSpace(supValues2[3]);
        custValues2[3] = NoSpace(custValues2[3]);

        // Centres for the supplier's left and right labels.
        float labelCX = 66.1f;   // 레이블 중앙 (공급자)
        float labelCX2 = 225.5f; // 오른쪽 레이블 중앙 (공급자)
        // Centres for the receiver's left and right labels.
        float valRL = 331f, valRR = 497.3f;  // 레이블 중앙 (공급받는자)

        for (int r = 0; r < 4; r++)
        {
            // Labels and values get separate y values because the bold 8pt and body 9pt fonts
            // differ in height.
            float rowMidY = VMid(rowTops[r], rowTops[r + 1], fontBold8);
            float dataY = VMid(rowTops[r], rowTops[r + 1], fontBody);

            bool hasRight = labelsRight[r] != null;
            // The receiver value's right edge is 482.3 when the row has a right label, otherwise
            // X[9]. Its centre is then (356 + 482.3) / 2 ≈ 419.2 or (356 + 592) / 2 = 474.
            // Supplier values are left-aligned at 94 instead.
            float valR = hasRight ? 482.3f : X[9];

            // 레이블 (공급자)
            DC(labelsLeft[r], fontBold8, labelCX, rowMidY);
            // 값 (공급자)
            DL(Left8(supValues[r], 52), fontBody, 94.0f, dataY);
            // 레이블 (공급받는자)
            DC(labelsLeft[r], fontBold8, valRL, rowMidY);
            // 값 (공급받는자)
            DC(Left8(custValues[r], 52), fontBody, (356f + valR) / 2f, dataY);

            // Name and item-category values start after their label boxes at 245 and 515.3.
            if (hasRight)
            {
                DC(labelsRight[r], fontBold8, labelCX2, rowMidY);
                DL(Left8(supValues2[r], 12), fontBody, 245f, dataY);
                DC(labelsRight[r], fontBold8, valRR, rowMidY);
                DL(Left8(custValues2[r], 12), fontBody, 515.3f, dataY);
            }
        }

        // ④ 품목 그리드 헤더
        string[] @hdr = { "NO", "코드", "품명", "단위", "수량", "단가", "공급가", "세액", "합계" };
        // Each heading is centred in its column between consecutive X entries.
        float hdrRowMidY = VMid(138.9f, 157.4f, fontBold8);  // 138.9~157.4 중앙
        for (int c = 0; c < @hdr.Length; c++)
            DC(@hdr[c], fontBold8, (X[c] + X[c + 1]) / 2f, hdrRowMidY);

        // ⑤ 품목 행
        float dataTopPt = 157.4f;
        // (677.2 − 157.4) / 15 = 34.653336, so fifteen rows fill the item area.
        float rowHpt = 34.653336f;  // pt per row (15 rows from 157.4 to 677.2)

        // The full grid frame and row lines are drawn on every page, even when the page has fewer
        // lines.
        RectP(X[0], 138.9f, X[9], 677.2f, penThick);
        // 헤더 하단 굵은선
        HL(X[0], X[9], 157.4f, penThick);
        // 행 구분선
        for (int r = 1; r < NAP_LINES_PER_PAGE; r++)
            HL(X[0], X[9], dataTopPt + rowHpt * r, penThin);
        // 열 구분선 (헤더 포함)
        for (int c = 1; c <= 8; c++)
            VL(X[c], 138.9f, 677.2f, penThin);

        // The smaller font is used only for the origin line in each row's lower half.
        var sizeSmall8 = new System.Drawing.Font("굴림체", 8f);

        // Each row's upper half carries number, code, name, unit and amounts; the lower half holds
        // the origin.
        for (int i = 0; i < pageLines.Count; i++)
        {
            NapLine @line = pageLines[i];
            float topPt = dataTopPt + rowHpt * i;
            float midPt = topPt + rowHpt * 0.5f;
            float botPt = topPt + rowHpt;

            float rowYCenter = VMid(topPt, midPt, fontBody);

            // Numbering continues across pages; for example, the first row of page index 1 at 15
            // per page shows 16.
            int seq = startLine + i + 1;
            DC(seq.ToString(), fontBody, (X[0] + X[1]) / 2f, rowYCenter);
            DL(Left8(line.Jpcd, 12), fontBody, X[1] + 3, rowYCenter);
            DL(Left8(line.Jpnm, 40), fontBody, X[2] + 3, rowYCenter);
            DC(Left8(line.Unit, 8), fontBody, (X[3] + X[4]) / 2f, rowYCenter);
            // Numbers are right-aligned 3 pt inside each column's right boundary.
            DR(FmtN(line.TotQty), fontBody, X[5] - 3, rowYCenter);
            DR(FmtN2(line.EaGa), fontBody, X[6] - 3, rowYCenter);
            DR(WonInput.Fmt(line.Amt), fontBody, X[7] - 3, rowYCenter);
            DR(WonInput.Fmt(line.Vat), fontBody, X[8] - 3, rowYCenter);
            DR(WonInput.Fmt(line.Hap), fontBody, X[9] - 3, rowYCenter);

            // Rows with no origin leave the lower half blank.
            if (!string.IsNullOrEmpty(line.Origin))
            {
                float orgY = VMid(midPt, botPt, sizeSmall8);
                DL(Left8(line.Origin, 40), sizeSmall8, X[2] + 8, orgY);
            }
        }
        sizeSmall8.Dispose();

        // 마지막 페이지 전용: 매출합행 + 하단 금액표 + 배송정보 (pt)
        if (isLastPage)
        {
            // 매출합 행 (679~694pt) — 전체 폭 박스, 세로분리선(X6~X8)
            RectP(X[0], 679.0f, X[9], 694.0f, penThick);
            // The sum row has dividers only before the supply, tax and total columns, so "매출합"
            // spans X[0] to X[6].
            for (int c = 6; c <= 8; c++)   // X6~X8 세로분리선 (공급가/세액/합계)
                VL(X[c], 679.0f, 694.0f, penThin);
            var fSum = new System.Drawing.Font("굴림", 10f, System.Drawing.FontStyle.Bold);
            // Label and numbers use different fonts, so each gets its own centred y.
            float sumRowMidY = VMid(679, 694, fSum);
            float sumRowMidY2 = VMid(679, 694, fontBody);
            DC("매출합", fSum, (X[0] + X[6]) / 2f, sumRowMidY);
            fSum.Dispose();
            DR(WonInput.Fmt(_napTotAmt), fontBody, X[7] - 3, sumRowMidY2);
            DR(WonInput.Fmt(_napTotVat), fontBody, X[8] - 3, sumRowMidY2);
            DR(WonInput.Fmt(_napTotHap), fontBody, X[9] - 3, sumRowMidY2);

            // 하단 금액표 (694~712pt) — 4칸
            float[] bx = { X[0], 160.0f, 285.0f, 405.0f, X[9] };
            // Labels start at fixed x positions; each value is right-aligned 5 pt before the next
            // boundary in bx.
            float[] bxLbl = { 41.0f, 176.0f, 297.0f, 414.0f };
            string[] bLbl = { "전미수", "수금", "할인", "현미수" };
            // Order must match bLbl: previous balance, collected, discount, current balance.
            decimal[] bVal = { _napJunMisu, _napSuGum, _napHalin, _napHunMisu };

            RectP(X[0], 694.0f, X[9], 712.0f, penThick);
            for (int c = 1; c < 4; c++)
                VL(bx[c], 694.0f, 712.0f, penThin);

            float lblRowY = VMid(694, 712, fontBold8);
            float valRowY = VMid(694, 712, fontBody);
            for (int c = 0; c < 4; c++)
            {
                DL(bLbl[c], fontBold8, bxLbl[c], lblRowY);
                DR(WonInput.Fmt(bVal[c]), fontBody, bx[c + 1] - 5, valRowY);
            }

            // 배송정보 (718.7~823pt)
            float[] ty = { 718.7f, 736f, 753f, 771f, 788f, 806f, 823f };
            // The delivery block is split into six rows by the ty boundaries.
            RectP(X[0], 718.7f, X[9], 823f, penThick);

            // Five inner lines separate the six rows.
            for (int r = 1; r < 6; r++)
                HL(X[0], X[9], ty[r], penThin);

            // 행0/2/4 세로분리선 (x=263)
            foreach (int i in new[] { 0, 2, 4 })
                VL(263f, ty[i], ty[i + 1], penThin);
            // 행0~5 수직 구분선 (x=90)
            VL(90f, 718.7f, 823f, penThin);
            // 행0/2/4 수직 구분선 (x=346)
            foreach (int i in new[] { 0, 2, 4 })
                VL(346f, ty[i], ty[i + 1], penThin);

            // Bold label y and body value y for row i of the delivery block.
            float rY(int i) => VMid(ty[i], ty[i + 1], fontBold8);
            float rYd(int i) => VMid(ty[i], ty[i + 1], fontBody);

            // 행0: 납품처명(왼쪽) | 납품처연락처(오른쪽)
            DL("납품처명", fontBold8, 26.0f, rY(0));
            // The delivery name repeats the receiver's trade name from the header.
            DL(Left8(_napHdr.CustSangho, 40), fontBody, 95.0f, rYd(0));
            DL("납품처 연락처", fontBold8, 283.0f, rY(0));
            DL(_napHdr.CustTel, fontBody, 349.0f, rYd(0));
            // 행1: 납품처주소(왼쪽)
            DL("납품처주소", fontBold8, 26.0f, rY(1));
            DL(Left8(_napHdr.CustAddr, 120), fontBody, 95.0f, rYd(1));
            // 행2: 배송기사(왼쪽)
            DL("배송기사", fontBold8, 26.0f, rY(2));
            // The driver name is cut to 20 points, while the other fields in this block use
            // fixed lengths or are not cut at all.
            DL(Left8(_napHdr.EmpNm, 20), fontBody, 95.0f, rYd(2));
            // The phone labels sit right of the x = 263 divider, with values after x = 346.
            DL("배송기사 연락처", fontBold8, 279.0f, rY(2));
            DL(_napHdr.EmpTel, fontBody, 349.0f, rYd(2));
            // 행3: 차량번호(왼쪽)
            DL("차량번호", fontBold8, 26.0f, rY(3));
            // Car number and phone values are printed without length limits.
            DL(_napHdr.CarNo, fontBody, 95.0f, rYd(3));
            // 행4: 인수자 / 서명
            DL("인수자", fontBold8, 26.0f, rY(4));
            // Rows 4 (recipient / signature) print labels only, leaving space to sign.
            DL("서명", fontBold8, 300.0f, rY(4));
            // 행5: 참고사항
            DL("참고사항", fontBold8, 26.0f, rY(5));
            // The note row prints the supplier's bank account read from WJ000.
            DL("계좌번호 : " + _napHdr.SupBankNo, fontBody, 95.0f, rYd(5));
        }

        // Releases the fonts and pens created at the top of this call.
        fontBody.Dispose();
        fontBold0.Dispose();
        fontBold8.Dispose();
        fontTitle.Dispose();
        fontBold10.Dispose();
        fontSmall.Dispose();
        penThick.Dispose();
        penThin.Dispose();

        // Advances to the next slice. With 3 pages, the call drawing page index 2 sets the index
        // to 3, and 3 < 3 is false, so printing stops.
        _napPageIdx++;
        e.HasMorePages = _napPageIdx < _napTotalPages;
    }

}
