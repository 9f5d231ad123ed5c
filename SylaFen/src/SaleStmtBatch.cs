/*
 * Prints sale statements two to a sheet. Each Voucher is built by Load from the customer, line,
 * memo and balance queries, and is drawn once in the upper half and once in the lower half of
 * every printed page, each half with its own keep label. Attach picks the path: form codes "2" and
 * "3", and codes StmtFormSheet handles, load the company row and hand the vouchers to another form
 * class; any other code wires BeginPrint and PrintPage here. BeginPrint flattens the vouchers into
 * (voucher, page index) pairs, so a voucher with 23 lines gives three pages. PrintPage uses one
 * pair per call, and DrawOne lays the statement out in character columns. Vouchers must be filled
 * before printing starts, because the page list is built from them at BeginPrint.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Linq;
using Dapper;
using Microsoft.VisualBasic;

namespace SylaFen;

/// <summary>거래명세표 배치발행.
/// 한 장에 명세표 2장(상단=공급자 보관용 / 하단=공급받는자 보관용)을 배치 발행한다.
/// 다른 양식 코드는 해당 양식 클래스로 넘긴다.</summary>
public sealed class SaleStmtBatch
{
    /// <summary>
    /// Read at BeginPrint to build the page list, or passed unchanged to the other form classes.
    /// </summary>
    public List<Voucher> Vouchers { get; } = new();
    /// <summary>회사정보 테이블(기본 WJ000).</summary>
    public string CompanyTable { get; set; } = "WJ000";
    /// <summary>
    /// Taken from AppGlobals.SaupCd when the object is created, so a later change to that global is
    /// not seen here.
    /// </summary>
    public string CompanyCode { get; set; } = AppGlobals.SaupCd;
    /// <summary>
    /// Also passed to StmtPrintTune.ForPrint whenever tuning values are picked.
    /// </summary>
    public bool DrawForm { get; set; } = true;                          // 틀 그림(true)/틀 비우고 내용만
    /// <summary>
    /// Only 0 prints unit price, amount and the category column for each line. 2 also drops the
    /// totals row on the last page.
    /// </summary>
    public int ContentMode { get; set; }                                // 0=단가·금액 표시 / 그 외=단가·금액 생략(2=합계도 생략)
    public string? FormCode { get; set; }                               // 양식 코드(null이면 선택된 양식)

    /// <summary>
    /// The item table in DrawOne is ruled with literal 10 and 9 rows, so it does not follow this
    /// constant.
    /// </summary>
    public const int LINES_PER_PAGE = 10;

    // 거래처 인적사항
    public sealed class Hdr
    {
        /// <summary>
        /// DrawOne prints Sangho, TaxNo, Name, Addr, Upte, Jong and Sanm. Load fills the rest, but
        /// this class does not draw them.
        /// </summary>
        public string Sangho = "", TaxNo = "", Name = "", Addr = "", Upte = "", Jong = "";
        public string Tel = "", CarNm = "", Sanm = "";
        public string Tel1 = "", Fax = "", Notice = "";   // 전화1·FAX / 특이사항(WJ1201.memo_1201)
    }
    // 명세 한 줄
    public sealed class Line
    {
        public int Seq;
        public string Jejo = "", Jpnm = "", Unit = "", Danwi = "";
        /// <summary>
        /// Quantities and unit price print through FmtQ, so zeros show as blanks. Hap prints
        /// through WonInput.Fmt.
        /// </summary>
        public decimal Cnt, BoxQty, EaQty, TotQty, EaGa, Amt, Vat, Hap;
        /// <summary>
        /// A value of "매출" is drawn blank, so only other categories appear in the column.
        /// </summary>
        public string Gubun = "";
    }
    // 명세서 한 매
    public sealed class Voucher
    {
        public string Ymd = "", CustCd = "";
        public int JunNo;
        public Hdr H = new();
        public List<Line> Lines = new();
        /// <summary>
        /// All set in Load from the balance query and the lines. BpAmt is always 0.
        /// </summary>
        public decimal JunAmt, SlVat, SlHap, SlHap1, BpAmt, IbGum, Halin, HunAmt;
        /// <summary>
        /// Ceiling of line count over ten, never below one: 0 lines give 1 page, 10 give 1, 11 give
        /// 2.
        /// </summary>
        public int Pages => Math.Max(1, (Lines.Count + LINES_PER_PAGE - 1) / LINES_PER_PAGE);
    }

    /// <summary>
    /// The form code is resolved once here, so changing FormCode after Attach does not affect this
    /// document.
    /// </summary>
    public void Attach(PrintDocument doc)
    {
        var form = FormCode ?? SaleDocForms.Selected("STMT");
        if (form == "2" || form == "3" || StmtFormSheet.Handles(form))
        {
            StmtFormVelbelix.Company company;   // 회사정보
            // The connection is opened only for the company row and is closed before the chosen
            // form class attaches.
            using (var cn = DbHelper.GetMainConnection())
                company = StmtFormVelbelix.Company.Load(cn, CompanyTable, CompanyCode);
            if (StmtFormSheet.Handles(form)) { new StmtFormSheet(Vouchers, DrawForm, ContentMode, company, form).Attach(doc); return; }
            if (form == "3") { new StmtFormA5(Vouchers, DrawForm, ContentMode, company).Attach(doc); return; }
            new StmtFormVelbelix(Vouchers, DrawForm, ContentMode, company).Attach(doc);
            return;
        }
        // Rebuilt at every BeginPrint, so printing the same document again starts from the first
        // page with the current Vouchers.
        doc.BeginPrint += (_, _) => { _pages.Clear(); foreach (var v in Vouchers) for (int p = 0; p < v.Pages; p++) _pages.Add(new KeyValuePair<Voucher, int>(v, p)); _pageIdx = 0; };
        doc.PrintPage += PrintPage;
    }

    /// <summary>
    /// One entry per printed sheet: the voucher and its zero-based page index. _pageIdx is the
    /// cursor that PrintPage advances.
    /// </summary>
    private readonly List<KeyValuePair<Voucher, int>> _pages = new();
    private int _pageIdx;
    private void PrintPage(object sender, PrintPageEventArgs e)
    {
        // With no pairs at all, for example no vouchers, the job ends on this call without
        // drawing.
        if (_pageIdx >= _pages.Count) { e.HasMorePages = false; return; }
        var v = _pages[_pageIdx].Key; var pageNo = _pages[_pageIdx].Value;
        var g = e.Graphics;
        // 상/하단은 같은 명세표, 페이지 영역을 정확히 절반씩 사용.
        float halfH = e.PageBounds.Height / 2f;
        float cw;
        // cw estimates the statement height as 29.6 rows of the 9pt data font, each row two units
        // taller than the font height. It drives both centering and shrinking.
        using (var mf = new Font("굴림체", 9f)) cw = (mf.GetHeight(g) + 2f) * 29.6f;
        // 절반 영역 안에서 세로 중앙 정렬.
        float vshift = Math.Max(0f, (halfH - cw) / 2f) - e.MarginBounds.Top;
        // Region 0 is the upper half and region 1 the lower half. Both draw the same voucher page.
        for (int region = 0; region < 2; region++)
        {
            // Saving and restoring the state keeps one region's translate and scale from carrying
            // into the next region.
            var st = g.Save();
            try
            {
                // vshift subtracts MarginBounds.Top because DrawOne starts at that top. For
                // example, halfH 550 and cw 480 put the statement 35 units below the half's top.
                g.TranslateTransform(0f, region * halfH + vshift);
                if (region == 1) g.TranslateTransform(0f, StmtPrintTune.ForPrint(e, DrawForm).U("LOW_Y"));   // 하단 명세표 추가 오프셋(튜닝값)
                // The scale is prepended after the translation, so the region offset itself is not
                // shrunk. For example, cw 600 in a halfH of 550 scales by about 0.917.
                if (cw > halfH && cw > 0) { float s = halfH / cw; g.ScaleTransform(s, s); }   // 명세표가 절반 영역을 넘으면 축소
                // KEEP_LABEL is indexed by region, so the upper copy gets the first label and the
                // lower copy the second.
                DrawOne(e, v, pageNo, KEEP_LABEL[region]);
            }
            finally { g.Restore(st); }
        }
        _pageIdx++;
        // Stays true until the last pair has printed, then ends the job.
        e.HasMorePages = _pageIdx < _pages.Count;
    }

    private static readonly string[] KEEP_LABEL = { "공 급 자 보 관 용", "공급받는자 보관용" };

    // ── 명세표 한 장 그리기 — 좌우는 마진 폭 중앙정렬, 위치는 열(문자폭) 단위 ──
    private void DrawOne(PrintPageEventArgs e, Voucher v, int pageNo, string keepLabel)
    {
        var g = e.Graphics;
        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        var fData = new Font("굴림체", 9f);
        var fLabel = new Font("굴림", 8f);
        var fTitle = new Font("굴림", 16f, FontStyle.Bold);
        var sf = StringFormat.GenericTypographic;
        // charW is the average width of a digit in the data font, measured over eight zeros. Every
        // horizontal position is a column count times this value.
        float charW = g.MeasureString("00000000", fData, 10000, sf).Width / 8f;
        float rowH = fData.GetHeight(g) + 2f;
        var tn = StmtPrintTune.ForPrint(e, DrawForm);
        charW *= tn.XScale;
        var tuned = tn.DataFont();
        // A tuned font replaces the default one after the default is disposed. charW and rowH were
        // already measured from the default 9pt font.
        if (tuned != null) { fData.Dispose(); fData = tuned; }
        // The body spans 118 columns and is centred in the margin width. If it is wider than the
        // margins, it starts at the left margin.
        float bodyW = 118f * charW;
        float left = e.MarginBounds.Left + Math.Max(0f, (e.MarginBounds.Width - bodyW) / 2f);
        float top = e.MarginBounds.Top;
        int pages = v.Pages;
        var lines = v.Lines.Skip(pageNo * LINES_PER_PAGE).Take(LINES_PER_PAGE).ToList();
        bool lastPage = pageNo >= pages - 1;

        float titleY = top;
        float hdrY = top + rowH;
        // Items start nine rows below the header start. Each item row is 1.6 rows tall plus
        // ROWGAP.
        float itemY = hdrY + rowH * 9f;
        float itemH = rowH * 1.6f + tn.U("ROWGAP");
        // Totals sit 0.6 rows below the bottom of the tenth item row, however many lines this page
        // has.
        float sumY = itemY + itemH * 10f + rowH * 0.6f;
        // The tuning offsets are added after the base positions are chained, so HDR_Y moves only
        // the header, not the items or totals.
        hdrY += tn.U("HDR_Y");
        itemY += tn.U("ITEM_Y");
        sumY += tn.U("SUM_Y");

        if (DrawForm)
        {
            var thick = new Pen(Color.Black, 1.2f);
            var thin = new Pen(Color.Black, 0.6f);
            const string title = "거 래 명 세 표";
            float titleW = g.MeasureString(title, fTitle).Width;
            // The title is centred on column 59, halfway across the 118-column body.
            g.DrawString(title, fTitle, Brushes.Black, gx(59) - titleW / 2f, titleY);
            g.DrawString("[공급자]", fLabel, Brushes.Black, gx(4), hdrY + rowH * 1.2f);
            g.DrawString(AppGlobals.SaupNm, fLabel, Brushes.Black, gx(4) + charW * 9f, hdrY + rowH * 1.2f);
            g.DrawString("[공급받는자]", fLabel, Brushes.Black, gx(60), hdrY);
            g.DrawString("등록번호", fLabel, Brushes.Black, gx(74), hdrY + rowH * 1.2f);
            g.DrawString("상호", fLabel, Brushes.Black, gx(62), hdrY + rowH * 2.4f);
            g.DrawString("성명", fLabel, Brushes.Black, gx(94), hdrY + rowH * 2.4f);
            g.DrawString("주소", fLabel, Brushes.Black, gx(62), hdrY + rowH * 3.6f);
            g.DrawString("업태", fLabel, Brushes.Black, gx(64), hdrY + rowH * 4.8f);
            g.DrawString("종목", fLabel, Brushes.Black, gx(88), hdrY + rowH * 4.8f);

            // 품목 표
            float boxTop = itemY - rowH * 1.4f;
            float boxBottom = itemY + itemH * 10f;
            // The box runs from 1.4 rows above the first item row to the bottom of the tenth row.
            // The top 1.2 rows hold the column headings.
            g.DrawRectangle(thick, gx(4), boxTop, gx(118) - gx(4), boxBottom - boxTop);
            float headY = boxTop + rowH * 0.2f;
            g.DrawString("제조", fLabel, Brushes.Black, gx(4) + 2f, headY);
            g.DrawString("품              명", fLabel, Brushes.Black, gx(15) + 2f, headY);
            g.DrawString("규격", fLabel, Brushes.Black, gx(51) + 2f, headY);
            g.DrawString("입수", fLabel, Brushes.Black, gx(64), headY);
            g.DrawString("박스수", fLabel, Brushes.Black, gx(68), headY);
            g.DrawString("낱개수", fLabel, Brushes.Black, gx(77), headY);
            g.DrawString("단가", fLabel, Brushes.Black, gx(86), headY);
            g.DrawString("금액", fLabel, Brushes.Black, gx(96), headY);
            g.DrawString("구분", fLabel, Brushes.Black, gx(107), headY);
            g.DrawLine(thick, gx(4), boxTop + rowH * 1.2f, gx(118), boxTop + rowH * 1.2f);
            // Each separator is drawn two units left of its column start, so text placed at
            // gx(col) clears the line.
            foreach (int col in new[] { 15, 51, 64, 68, 77, 86, 96, 107 })
                g.DrawLine(thin, gx(col) - 2f, boxTop, gx(col) - 2f, boxBottom);
            // Nine inner lines split the ten item rows.
            for (int r = 1; r <= 9; r++)
            {
                float ly = itemY + itemH * r;
                g.DrawLine(thin, gx(4), ly, gx(118), ly);
            }

            // 합계 제목
            g.DrawString("전잔액", fLabel, Brushes.Black, gx(2), sumY - rowH);
            g.DrawString("매출", fLabel, Brushes.Black, gx(20), sumY - rowH);
            g.DrawString("반품", fLabel, Brushes.Black, gx(32), sumY - rowH);
            g.DrawString("부가세", fLabel, Brushes.Black, gx(46), sumY - rowH);
            g.DrawString("합계", fLabel, Brushes.Black, gx(59), sumY - rowH);
            g.DrawString("입금", fLabel, Brushes.Black, gx(72), sumY - rowH);
            g.DrawString("할인", fLabel, Brushes.Black, gx(86), sumY - rowH);
            g.DrawString("현미수", fLabel, Brushes.Black, gx(100), sumY - rowH);
            thick.Dispose();
            thin.Dispose();
        }

        var ymd = v.Ymd ?? "";
        // An eight-character yyyyMMdd value becomes "yyyy . MM . dd". Shorter strings print
        // unchanged.
        var ymdText = ymd.Length >= 8 ? ymd.Substring(0, 4) + " . " + ymd.Substring(4, 2) + " . " + ymd.Substring(6, 2) : ymd;
        // Sanm, which holds the staff name and phone, is cut to 15 width points by Left8.
        TextL(2, hdrY, Left8(v.H.Sanm, 15), "SANM");
        TextL(18, hdrY, ymdText + "    No." + v.JunNo.ToString(), "YMD");
        TextL(82, hdrY + rowH * 1.2f, v.H.TaxNo, "TAXNO");
        TextL(70, hdrY + rowH * 2.4f, v.H.Sangho, "SANGHO");
        TextL(102, hdrY + rowH * 2.4f, v.H.Name, "NAME");
        TextL(70, hdrY + rowH * 3.6f, v.H.Addr, "ADDR");
        TextL(72, hdrY + rowH * 4.8f, v.H.Upte, "UPTE");
        TextL(96, hdrY + rowH * 4.8f, v.H.Jong, "JONG");

        // Only the price, amount and category columns depend on this. Quantities always print.
        bool showAmt = ContentMode == 0;
        for (int i = 0; i < lines.Count; i++)
        {
            var ln = lines[i];
            // The 0.1-row nudge sets the text just below each ruled line.
            float y = itemY + itemH * i + rowH * 0.1f;
            TextL(4, y, Left8(ln.Jejo, 8), "JEJO");
            TextL(15, y, Left8(ln.Jpnm, 34), "JPNM");
            TextL(51, y, Left8(ln.Unit, 11), "UNIT");
            // These columns give the right edge the text ends at, not where it starts.
            TextR(68, y, FmtQ(ln.Cnt), "CNT");
            TextR(73, y, FmtQ(ln.BoxQty), "BOX");
            TextR(82, y, FmtQ(ln.EaQty), "EA");
            if (showAmt)
            {
                TextR(93, y, FmtQ(ln.EaGa), "GA");
                TextR(106, y, WonInput.Fmt(ln.Hap), "HAP");
                TextL(107, y, ln.Gubun == "매출" ? "" : ln.Gubun, "GUBUN");
            }
        }

        // 합계는 마지막 페이지에만
        if (lastPage && ContentMode != 2)
        {
            // Only the last page of a voucher shows totals, so earlier pages of a multi-page
            // voucher leave the row empty.
            TextR(12, sumY, WonInput.Fmt(v.JunAmt), "T_JUN");
            TextR(28, sumY, WonInput.Fmt(v.SlHap1), "T_SALE");
            TextR(40, sumY, WonInput.Fmt(v.BpAmt), "T_BP");
            TextR(56, sumY, WonInput.Fmt(v.SlVat), "T_VAT");
            TextR(67, sumY, WonInput.Fmt(v.SlHap), "T_HAP");
            TextR(80, sumY, WonInput.Fmt(v.IbGum), "T_IBGUM");
            TextR(94, sumY, WonInput.Fmt(v.Halin), "T_HALIN");
            TextR(110, sumY, WonInput.Fmt(v.HunAmt), "T_HUN");
        }

        // Each field can be switched off or moved through its tuning key.
        if (!tn.Off("PAGE"))
            g.DrawString($"Page {pageNo + 1}/{pages}", fLabel, Brushes.Black, gx(118) - charW * 12f + tn.DX("PAGE"), titleY + tn.DY("PAGE"));
        if (!string.IsNullOrEmpty(keepLabel) && !tn.Off("KEEP"))
            g.DrawString(keepLabel, fLabel, Brushes.Black, gx(4) + tn.DX("KEEP"), titleY + tn.DY("KEEP"));

        // The local functions below use fData, so they are only called before this disposal.
        fData.Dispose();
        fLabel.Dispose();
        fTitle.Dispose();

        // Converts a column count to a page x coordinate inside the centred body.
        float gx(int col) => left + col * charW;   // 열 → 좌표

        void TextL(int col, float y, string? txt, string? key = null)
        {
            // Empty or null text is skipped. The key both switches the field off and picks its DX
            // and DY offsets.
            if (!string.IsNullOrEmpty(txt) && !tn.Off(key))
                g.DrawString(txt, fData, Brushes.Black, gx(col) + tn.DX(key), y + tn.DY(key), sf);
        }

        void TextR(int rightCol, float y, string? txt, string? key = null)
        {
            var s = txt ?? "";
            if (s.Length == 0) return;
            // Right alignment: the measured width is subtracted. For example, text 30 units wide
            // at a column x of 500 starts at 470.
            float w = g.MeasureString(s, fData, 10000, sf).Width;
            if (!tn.Off(key))
                g.DrawString(s, fData, Brushes.Black, gx(rightCol) - w + tn.DX(key), y + tn.DY(key), sf);
        }
    }

    // 바이트 폭 기준 자르기(코드 255 초과 문자=2, 그 외=1)
    private static string Left8(string s, int maxPoints)
    {
        s ??= "";
        int take = 0; var sb = new System.Text.StringBuilder();
        foreach (char c in s)
        {
            // Characters above code 255 count as two points, others as one. At the first character
            // that does not fit, the loop stops, dropping everything after it too: with 15 points,
            // seven wide characters use 14 and an eighth is cut.
            int blen = Strings.AscW(c) > 255 ? 2 : 1;
            if (take + blen > maxPoints)
            {
                break;
            }

            sb.Append(c);
            take += blen;
        }
        return sb.ToString();
    }
    /// <summary>
    /// Null becomes an empty string, and every result is trimmed.
    /// </summary>
    private static string SS(string? v) => (v ?? "").Trim();
    // 0이면 빈칸, 아니면 천단위(소수 둘째 자리까지)
    private static string FmtQ(decimal v) => v == 0 ? "" : v.ToString("#,##0.##");

    /// <summary>
    /// Dapper fills these by the AS aliases in the customer query.
    /// </summary>
    private sealed class CustRow
    {
        public string? Sangho { get; set; } public string? TaxNo { get; set; } public string? Name { get; set; }
        public string? Addr { get; set; } public string? Upte { get; set; } public string? Jong { get; set; }
        public string? Tel1 { get; set; } public string? Tel2 { get; set; } public string? Fax { get; set; }
        public string? Sacd { get; set; } public string? CarNm { get; set; }
    }
    /// <summary>
    /// Nullable so that NULL columns can be turned into 0 or an empty string when Lines are built.
    /// </summary>
    private sealed class LineRow
    {
        public int? Seq { get; set; }
        public string? Jejo { get; set; } public string? Jpnm { get; set; } public string? Unit { get; set; } public string? Danwi { get; set; }
        public decimal? Cnt { get; set; } public decimal? BoxQty { get; set; } public decimal? EaQty { get; set; } public decimal? TotQty { get; set; }
        public decimal? EaGa { get; set; } public decimal? Amt { get; set; } public decimal? Vat { get; set; } public decimal? Hap { get; set; }
        public string? Gubun { get; set; }
    }
    /// <summary>
    /// Property names match the column names of the balance query. SUM over no rows gives NULL,
    /// hence the nullable types.
    /// </summary>
    private sealed class JangoRow
    {
        public decimal? jango1 { get; set; }                       // 월초~전일 잔액
        public decimal? salePrev { get; set; }
        public decimal? saleCur { get; set; }
        public decimal? vatCur { get; set; }
        public decimal? kumPrev { get; set; }
        public decimal? halinPrev { get; set; }
        public decimal? kumCur { get; set; }
        public decimal? cashCur { get; set; }
        public decimal? cardCur { get; set; }
        public decimal? bankCur { get; set; }
        public decimal? halinCur { get; set; }
    }

    /// <summary>
    /// Returns null if no customer row passes the filter, which includes myung_030 trimmed equal to
    /// '발행', or if the voucher has no lines with nonzero totqty_120. Otherwise it returns a Voucher
    /// with header, lines and balances filled.
    /// </summary>
    public static Voucher? Load(IDbConnection cn, string saup, string ymd, string custcd, int junno)
    {
        const string sqlCust =
            "SELECT TOP 1 c.sangho_030 AS Sangho, c.taxno_030 AS TaxNo, c.name_030 AS Name,        c.addr11_030 AS Addr, c.upte_030 AS Upte, c.jong_030 AS Jong,        c.telno1_030 AS Tel1, c.telno2_030 AS Tel2, c.faxno_030 AS Fax, c.sacd_030 AS Sacd, d.name_010 AS CarNm " +
            "  FROM WJ030 c LEFT JOIN WJ010 d ON d.saup_010=@S AND d.gubun_010='C' AND d.code_010 = c.car_030 " +
            " WHERE c.custcd_030=@C AND c.saup_030=@S AND LTRIM(RTRIM(c.myung_030))=N'발행'";
        var cr = cn.QueryFirstOrDefault<CustRow>(sqlCust, new { C = custcd, S = saup });
        // Without a customer row, no voucher is built and no further queries run.
        if (cr == null) return null;
        var v = new Voucher { Ymd = ymd, CustCd = custcd, JunNo = junno };
        v.H.Sangho = SS(cr.Sangho); v.H.TaxNo = SS(cr.TaxNo); v.H.Name = SS(cr.Name);
        v.H.Addr = SS(cr.Addr); v.H.Upte = SS(cr.Upte); v.H.Jong = SS(cr.Jong); v.H.CarNm = SS(cr.CarNm);
        // Joins the two numbers with '/' and trims the slashes, so with only Tel2 present the
        // result is just Tel2.
        v.H.Tel = (SS(cr.Tel1) + "/" + SS(cr.Tel2)).Trim('/');
        v.H.Tel1 = SS(cr.Tel1);
        v.H.Fax = SS(cr.Fax);
        // A failing memo lookup is logged and swallowed, leaving Notice empty. The other queries
        // are not guarded, so their errors reach the caller.
        try
        {
            v.H.Notice = SS(cn.QueryFirstOrDefault<string?>(
                "SELECT memo_1201 FROM WJ1201 WHERE saup_1201=@S AND ymd_1201=@Y AND custcd_1201=@C AND junno_1201=@J",
                new { S = saup, Y = ymd, C = custcd, J = junno }));
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("SaleStmtBatch.Load.Notice", ex);
        }
        var sacd = SS(cr.Sacd);
        if (sacd.Length > 0)
        {
            // 담당 영업사원
            var sales = cn.QueryFirstOrDefault<(string? sanm, string? tel2)>(
                "SELECT sanm_050, telno2_050 FROM WJ050 WHERE saup_050=@S AND sacd_050=@C", new { S = saup, C = sacd });
            // If no staff row is found, the tuple is default with both values null, so Sanm ends
            // up empty.
            v.H.Sanm = (SS(sales.sanm) + "/" + SS(sales.tel2)).Trim('/');   // 사원명/전화2
        }

        // 명세 라인 ← WJ120 + WJ020
        const string sqlLine =
            "SELECT a.seq_120 AS Seq, b.jejo_020 AS Jejo, b.jpnm_020 AS Jpnm, b.unit_020 AS Unit, b.danwi_020 AS Danwi, " +
            "       a.cnt_120 AS Cnt, a.boxqty_120 AS BoxQty, a.eaqty_120 AS EaQty, a.totqty_120 AS TotQty, " +
            "       a.sleaga_120 AS EaGa, a.amt_120 AS Amt, a.vat_120 AS Vat, a.hap_120 AS Hap, a.gubun_120 AS Gubun " +
            "  FROM WJ120 a INNER JOIN WJ020 b ON b.jpcd_020 = a.jpcd_120 " +
            " WHERE a.saup_120=@S AND a.ymd_120=@Y AND a.custcd_120=@C AND a.junno_120=@J AND a.totqty_120<>0 " +
            " ORDER BY a.seq_120 ASC";
        // Lines arrive in seq_120 order. Rows with zero totqty_120 are already excluded by the
        // query.
        foreach (var r in cn.Query<LineRow>(sqlLine, new { S = saup, Y = ymd, C = custcd, J = junno }))
            v.Lines.Add(new Line
            {
                Seq = r.Seq ?? 0, Jejo = SS(r.Jejo), Jpnm = SS(r.Jpnm), Unit = SS(r.Unit), Danwi = SS(r.Danwi),
                Cnt = r.Cnt ?? 0, BoxQty = r.BoxQty ?? 0, EaQty = r.EaQty ?? 0, TotQty = r.TotQty ?? 0,
                EaGa = r.EaGa ?? 0, Amt = r.Amt ?? 0, Vat = r.Vat ?? 0, Hap = r.Hap ?? 0, Gubun = SS(r.Gubun),
            });
        // Only vouchers with at least one printable line are returned.
        if (v.Lines.Count == 0) return null;   // 내용 없음

        // 잔액 계산:
        //   전잔액   = 월초~전일 잔액 + 당일 이전 전표 매출 - 이전 전표 입금 - 이전 전표 할인
        //   금회잔액 = 전잔액 + 당 전표 매출 - 당 전표 입금 - 당 전표 할인
        var d = cn.QueryFirstOrDefault<JangoRow>(
            "SELECT j.jango1, s.salePrev, s.saleCur, s.vatCur, " +
            "       p.kumPrev, p.halinPrev, p.kumCur, p.cashCur, p.cardCur, p.bankCur, p.halinCur " +
            "FROM (SELECT SUM((slhap_320+slbphap_320-slcash_320-slcard_320-slbank_320-slbill_320-slhalin_320) - " +
            "                  (ibhap_320+ibbphap_320-ibcash_320-ibcard_320-ibbank_320-ibbill_320-ibhalin_320)) AS jango1 " +
            "        FROM WJ320 WHERE saup_320=@S AND ymd_320>=@MS AND ymd_320<@Y AND custcd_320=@C) j " +
            "CROSS JOIN (SELECT SUM(CASE WHEN junno_120<@J THEN hap_120 ELSE 0 END) AS salePrev, " +
            "                   SUM(CASE WHEN junno_120=@J THEN hap_120 ELSE 0 END) AS saleCur, " +
            "                   SUM(CASE WHEN junno_120=@J THEN vat_120 ELSE 0 END) AS vatCur " +
            "            FROM WJ120 WHERE saup_120=@S AND ymd_120=@Y AND custcd_120=@C) s " +
            "CROSS JOIN (SELECT SUM(CASE WHEN junno_140<@J THEN kum_140   ELSE 0 END) AS kumPrev, " +
            "                   SUM(CASE WHEN junno_140<@J THEN halin_140 ELSE 0 END) AS halinPrev, " +
            "                   SUM(CASE WHEN junno_140=@J THEN kum_140   ELSE 0 END) AS kumCur, " +
            "                   SUM(CASE WHEN junno_140=@J THEN cash_140  ELSE 0 END) AS cashCur, " +
            "                   SUM(CASE WHEN junno_140=@J THEN card_140  ELSE 0 END) AS cardCur, " +
            "                   SUM(CASE WHEN junno_140=@J THEN bank_140  ELSE 0 END) AS bankCur, " +
            "                   SUM(CASE WHEN junno_140=@J THEN halin_140 ELSE 0 END) AS halinCur " +
            "            FROM WJ140 WHERE saup_140=@S AND ymd_140=@Y AND custcd_140=@C) p",
            new { S = saup, MS = ymd.Substring(0, 6) + "00", Y = ymd, C = custcd, J = junno })
            ?? new JangoRow();
        // MS is the first six characters of ymd plus "00", so jango1 sums WJ320 from the month's
        // start up to the day before ymd. For example, jango1 1,000, salePrev 500, kumPrev 300 and
        // halinPrev 0 give 1,200.
        v.JunAmt = (d.jango1 ?? 0) + (d.salePrev ?? 0) - (d.kumPrev ?? 0) - (d.halinPrev ?? 0);     // 전잔액
        v.SlHap  = d.saleCur ?? 0;                                                                   // 매출합
        v.SlVat  = d.vatCur ?? 0;                                                                    // 세액
        // IbGum adds only the cash, card and bank sums. HunAmt below subtracts kumCur instead.
        v.IbGum  = (d.cashCur ?? 0) + (d.cardCur ?? 0) + (d.bankCur ?? 0);                           // 입금
        v.Halin  = d.halinCur ?? 0;                                                                  // 할인
        // The closing balance subtracts kumCur, while IbGum shows cash+card+bank. The two match
        // as the table computes kum_140 as the sum of those three columns.
        v.HunAmt = v.JunAmt + v.SlHap - (d.kumCur ?? 0) - v.Halin;                                   // 금회잔액
        // 매출 구분 라인 합계
        v.SlHap1 = v.Lines.Where(x => x.Gubun == "매출").Sum(x => x.Hap);
        // With BpAmt fixed at 0, the return column in the totals always shows the formatted zero.
        v.BpAmt = 0;                                                                                 // 반품 — 0 고정
        // SlHap1 sums only lines whose Gubun is "매출", while SlHap is the whole hap_120 sum for
        // this voucher, so lines of other categories make the two differ.
        return v;
    }
}
