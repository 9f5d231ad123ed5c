/*
 * Supplies the overridable hooks, row shapes and drawing helpers that the rest of the frmDN1200
 * partial class relies on. Virtual members such as PickDeal, the reference-price properties, the
 * two save gates and the two cost readers give defaults that a derived form can override, and the
 * cost readers just forward to ReadIbGa and LoadIbGaBatch. The nullable row classes receive Dapper
 * query results, while DangaResult, SaleLine and the Prn/Nap classes hold non-nullable values with
 * empty-string defaults. For printing, CellContext and PageContext bundle the Graphics, fonts and
 * offsets that ColumnX, DrawAt, DrawRight and PageX read, and they are passed by ref so each call
 * does not copy the struct.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core;

namespace SylaFen;

public partial class frmDN1200 : Form
{
    /// <summary>
    /// Opens the shared deal search with this form as its owner and returns whatever
    /// DealSearchHelper.Search returns. The unpublishedOnly flag chooses between the Unpublished
    /// and All list kinds.
    /// </summary>
    protected virtual DealSearchResult PickDeal(string acYmd, bool unpublishedOnly)
    {
        // The customer filter is passed only when Scope.HasFixCust is set, and the
        // SaupOf("WJ1201") value only when IsCar is true. Otherwise each of these arguments is
        // null.
        return DealSearchHelper.Search(acYmd, this,
            unpublishedOnly ? DealListKind.Unpublished : DealListKind.All,
            "",
            Scope.Sacd,
            (Scope.HasFixCust) ? Scope.FixCustCd : null,
            (IsCar) ? SaupOf("WJ1201") : null);
    }

    /// <summary>
    /// Both reference-price codes default to an empty string. A derived form overrides them to
    /// supply its own values.
    /// </summary>
    protected virtual string RefPriceGb1 { get { return ""; } }
    protected virtual string RefPriceGb2 { get { return ""; } }
    /// <summary>
    /// Both reference prices stay visible unless a derived form overrides these flags to return
    /// true.
    /// </summary>
    protected virtual bool HideRefPrice1 { get { return false; } }
    protected virtual bool HideRefPrice2 { get { return false; } }

    /// <summary>
    /// Write permission is granted by default. Overriding this is the hook a derived form uses to
    /// refuse writes.
    /// </summary>
    protected virtual bool CanWriteGate() => true;

    /// <summary>
    /// The default accepts every date. A derived form can override it to add a date-specific
    /// condition on top of the normal save checks.
    /// </summary>
    protected virtual bool ExtraSaveGate(string acymd) => true;

    /// <summary>
    /// Forwards unchanged to ReadIbGa. The ref arguments let the reader overwrite the caller's
    /// ibeaga and boxCnt in place, so an override can take these values from a different source
    /// without any change at the call sites.
    /// </summary>
    protected virtual void ReadCost(SqlConnection cn, SqlTransaction tx, string jpcd, ref decimal ibeaga, ref decimal boxCnt)
        => ReadIbGa(cn, tx, jpcd, ref ibeaga, ref boxCnt);
    /// <summary>
    /// The batch version of ReadCost. It returns one tuple per string key produced by
    /// LoadIbGaBatch, so callers can look values up by key instead of querying once per code.
    /// </summary>
    protected virtual Dictionary<string, (decimal ibeaga, decimal boxCnt)> LoadCostBatch(
        SqlConnection cn, SqlTransaction tx, List<string> jpcds) => LoadIbGaBatch(cn, tx, jpcds);
    private static readonly string[] GUBUN_ITEMS = ["매출", "반품", "선출", "미송", "샘플"];
    private static readonly int[] QtyNavCols = [6, 7, 8, 15, 9];

    /// <summary>
    /// Dapper fills this row by matching its property names to the query's column names. Every
    /// member is nullable so that SQL NULLs map without a conversion error.
    /// </summary>
    private sealed class LineRow
    {
        public string? jpcd { get; set; }
        public string? barcode { get; set; }
        public string? jpnm { get; set; }
        public string? unit { get; set; }
        public string? danwi { get; set; }
        public string? gubun { get; set; }
        public decimal? cnt { get; set; }
        public decimal? boxqty { get; set; }
        public decimal? eaqty { get; set; }
        public decimal? totqty { get; set; }
        public decimal? slboxga { get; set; }
        public decimal? sleaga { get; set; }
        public decimal? amt { get; set; }
        public decimal? vat { get; set; }
        public decimal? hap { get; set; }
        public string? vatgb { get; set; }
        public string? memo { get; set; }
    }
    private sealed class HdrRow
    {
        public string? sacd { get; set; }
        public string? center { get; set; }
        public string? buse { get; set; }
        public int? chasu { get; set; }
    }
    private sealed class MemoRow
    {
        public string? memo { get; set; }
        public string? memo1 { get; set; }
        public string? sys_insert { get; set; }
        public string? sanm { get; set; }
        public string? sys_update { get; set; }
        public string? lstsanm { get; set; }
    }
    private sealed class PayRow
    {
        public decimal? kum { get; set; }
        public decimal? cash { get; set; }
        public decimal? card { get; set; }
        public decimal? bank { get; set; }
        public decimal? halin { get; set; }
    }
    private sealed class CustExtraRow
    {
        public string? buse_030 { get; set; }
        public string? sacd_030 { get; set; }
        public string? car_030 { get; set; }
        public decimal? hankum_030 { get; set; }
        public string? telno1_030 { get; set; }
        public string? telno2_030 { get; set; }
        public string? faxno_030 { get; set; }
        public string? slgb_030 { get; set; }
        public string? custmg_030 { get; set; }
        public string? vat_030 { get; set; }
        public string? danwi_030 { get; set; }
    }
    private sealed class OrderCarRow
    {
        public string? jpcd { get; set; }
        public string? jpnm { get; set; }
        public string? unit { get; set; }
        public string? danwi { get; set; }
        public decimal? cnt { get; set; }
        public decimal? boxqty { get; set; }
        public decimal? eaqty { get; set; }
        public decimal? totqty { get; set; }
        public decimal? eaga { get; set; }
        public decimal? amt { get; set; }
        public decimal? vat { get; set; }
        public decimal? hap { get; set; }
        public string? vatgb { get; set; }
    }
    private sealed class JangoPayRow
    {
        public decimal? jango1 { get; set; }
        public decimal? salePrev { get; set; }
        public decimal? saleCur { get; set; }
        public decimal? kumPrev { get; set; }
        public decimal? halinPrev { get; set; }
        public decimal? kumCur { get; set; }
        public decimal? cashCur { get; set; }
        public decimal? cardCur { get; set; }
        public decimal? bankCur { get; set; }
        public decimal? halinCur { get; set; }
        public decimal? bill { get; set; }
    }
    private sealed class SpecialPriceRow
    {
        public decimal? boxga { get; set; }
        public decimal? eaga { get; set; }
    }
    private sealed class AGaRow
    {
        public decimal? aeaga { get; set; }
        public decimal? aboxga { get; set; }
        public decimal? beaga { get; set; }
        public decimal? ceaga { get; set; }
    }
    private sealed class JaegoRow { public decimal? ibsu { get; set; } public decimal? junea { get; set; } }
    /// <summary>
    /// The resolved pricing result. It uses plain non-nullable fields, so numbers start at 0 and
    /// the two strings start empty, and callers can read them without null checks, unlike the
    /// nullable DangaRow it is filled from.
    /// </summary>
    private sealed class DangaResult
    {
        public decimal EaGa, BoxGa, IbEaGa, BEaGa, CEaGa, P1Box, P1Ea, P2Box, P2Ea;
        public int Cnt060, Cnt061;
        /// <summary>
        /// Initialised to empty strings so a result that never received a lot or code still reads
        /// as "" rather than null.
        /// </summary>
        public string Lot = "", OrGb = "";
    }
    private sealed class DangaRow
    {
        public decimal? aeaga { get; set; }
        public decimal? beaga { get; set; }
        public decimal? ceaga { get; set; }
        public decimal? dangbea { get; set; }
        public decimal? dangbbox { get; set; }
        public decimal? p1box { get; set; }
        public decimal? p1ea { get; set; }
        public decimal? p2box { get; set; }
        public decimal? p2ea { get; set; }
        public decimal? spea { get; set; }
        public decimal? spbox { get; set; }
        public string? lot { get; set; }
        public int? cnt060 { get; set; }
        public int? cnt061 { get; set; }
        public string? orgb { get; set; }
    }
    private sealed class SaveGateRow
    {
        public int? magamAuth { get; set; }
        public int? junsaveAuth { get; set; }
        public int? outsaveAuth { get; set; }
        public int? magam { get; set; }
        public int? prtcnt { get; set; }
    }
    /// <summary>
    /// Declared protected, so derived forms can name this type. Its decimal fields default to 0 and
    /// its string fields to null.
    /// </summary>
    protected sealed class SaleLine
    {
        public string? JpCd, Danwi, Gubun, VatGb, Memo;
        public decimal Cnt, Box, Ea, Tot;
    }

    // 폰트
    private static readonly System.Drawing.Font _lblFont = new("굴림", 9, System.Drawing.FontStyle.Bold);
    /// <summary>
    /// These static fonts are built once for the type and shared by every instance of the form.
    /// </summary>
    private static readonly System.Drawing.Font _tbFont = new("굴림", 10, System.Drawing.FontStyle.Bold);
    private static readonly System.Drawing.Font _miniFont = new("굴림", 8, System.Drawing.FontStyle.Regular);

    /// <summary>
    /// Paints tool strips using the DarkColors palette, which it hands to the professional
    /// renderer's constructor.
    /// </summary>
    private class DarkRenderer : ToolStripProfessionalRenderer
    {
        public DarkRenderer() : base(new DarkColors()) { }
    }
    /// <summary>
    /// The three gradient stops and the border all return the same colour, 51/68/100. A tool strip
    /// therefore paints as one flat fill, and its border blends into it.
    /// </summary>
    private class DarkColors : ProfessionalColorTable
    {
        public override System.Drawing.Color ToolStripGradientBegin => System.Drawing.Color.FromArgb(51, 68, 100);
        public override System.Drawing.Color ToolStripGradientMiddle => System.Drawing.Color.FromArgb(51, 68, 100);
        public override System.Drawing.Color ToolStripGradientEnd => System.Drawing.Color.FromArgb(51, 68, 100);
        public override System.Drawing.Color ToolStripBorder => System.Drawing.Color.FromArgb(51, 68, 100);
    }

    // ===== 인쇄 =====
    private class PrnHdr
    {
        public string Sangho = "", TaxNo = "", Name = "", Addr = "", Upte = "", Jong = "";
        public string Tel = "", CarNm = "", Sanm = "", Tel1 = "", Fax = "", Notice = "";
    }
    private class PrnLine
    {
        public int Seq; public decimal Cnt, BoxQty, EaQty, TotQty, EaGa, Amt, Vat, Hap;
        public string Jejo = "", Jpnm = "", Unit = "", Danwi = "", Gubun = "";
    }
    private sealed class CustPrnRow
    {
        public string? Sangho { get; set; }
        public string? TaxNo { get; set; }
        public string? Name { get; set; }
        public string? Addr { get; set; }
        public string? Upte { get; set; }
        public string? Jong { get; set; }
        public string? Tel1 { get; set; }
        public string? Tel2 { get; set; }
        public string? Fax { get; set; }
        public string? Sacd { get; set; }
        public string? CarNm { get; set; }
    }
    private sealed class LinePrnRow
    {
        public int? JunNo { get; set; }
        public int? Seq { get; set; }
        public string? Jejo { get; set; }
        public string? Jpnm { get; set; }
        public string? Unit { get; set; }
        public string? Danwi { get; set; }
        public decimal? Cnt { get; set; }
        public decimal? BoxQty { get; set; }
        public decimal? EaQty { get; set; }
        public decimal? TotQty { get; set; }
        public decimal? EaGa { get; set; }
        public decimal? Amt { get; set; }
        public decimal? Vat { get; set; }
        public decimal? Hap { get; set; }
        public string? Gubun { get; set; }
    }
    private static readonly string[] PR_KEEP_LABEL = ["공 급 자 보 관 용", "공급받는자 보관용"];

    /// <summary>
    /// Converts a character column into an x position. For example, with left 20 and charW 7.5,
    /// column 4 gives 20 + 4 × 7.5 = 50.
    /// </summary>
    private static float ColumnX(int col, ref CellContext a) => a.left + col * a.charW;
    /// <summary>
    /// Draws text left-aligned at a column, nudged by the tune offsets registered for the key.
    /// </summary>
    private static void DrawAt(int col, float y, string? txt, string? key, ref CellContext a)
    {
        // Nothing is drawn when the text is null or empty, or when the tune reports the key as
        // switched off.
        if (!string.IsNullOrEmpty(txt) && !a.tn.Off(key))
            a.g.DrawString(txt, a.fData, Brushes.Black, ColumnX(col, ref a) + a.tn.DX(key), y + a.tn.DY(key), a.sf);
    }
    /// <summary>
    /// Draws text so that its right edge ends at rightCol, which lines up numbers in a column. An
    /// empty or null string returns before any measuring.
    /// </summary>
    private static void DrawRight(int rightCol, float y, string? txt, string? key, ref CellContext a)
    {
        string s = txt ?? "";
        if (s.Length == 0) return;
        // The 10000 layout width keeps the measurement on one line, so the width is that of the
        // whole string. For example, left 10, charW 6 and rightCol 20 give an x of 130, and a
        // 24-wide string then starts at 106.
        float w = a.g.MeasureString(s, a.fData, 10000, a.sf).Width;
        // The key's DX and DY shift the position only after the right alignment has been applied,
        // so tuning moves the already aligned text.
        if (!a.tn.Off(key)) a.g.DrawString(s, a.fData, Brushes.Black, ColumnX(rightCol, ref a) - w + a.tn.DX(key), y + a.tn.DY(key), a.sf);
    }
    /// <summary>
    /// Scales a point value by K, subtracts the page origin ox and adds the horizontal centring
    /// shift. For example, pt 100, K 2, ox 15 and shift 5 give 200 − 15 + 5 = 190.
    /// </summary>
    private static float PageX(float pt, ref PageContext a) => pt * a.K - a.ox + 0 + a._centerShift;
    private class NapHdr
    {
        public string SupSangho = "", SupTaxNo = "", SupName = "", SupAddr = "", SupUpte = "", SupJong = "", SupBankNo = "";
        public string CustSangho = "", CustTaxNo = "", CustName = "", CustAddr = "", CustUpte = "", CustJong = "", CustTel = "";
        public string EmpNm = "", EmpTel = "", CarNo = "";
    }
    private class NapLine
    {
        public int Seq;
        public decimal Cnt, TotQty, EaGa, Amt, Vat, Hap;
        public string Jpcd = "", Jpnm = "", Unit = "", Origin = "";
    }
    private sealed class NapSupRow
    {
        public string? Sangho { get; set; }
        public string? TaxNo { get; set; }
        public string? Name { get; set; }
        public string? Addr1 { get; set; }
        public string? Addr2 { get; set; }
        public string? Upte { get; set; }
        public string? Jong { get; set; }
        public string? BankNo { get; set; }
    }
    private sealed class NapCustRow
    {
        public string? Sangho { get; set; }
        public string? TaxNo { get; set; }
        public string? Name { get; set; }
        public string? Addr1 { get; set; }
        public string? Addr2 { get; set; }
        public string? Upte { get; set; }
        public string? Jong { get; set; }
        public string? Tel { get; set; }
        public string? Sacd { get; set; }
    }
    private sealed class NapEmpRow
    {
        public string? Sanm { get; set; }
        public string? Tel { get; set; }
        public string? CarNo { get; set; }
    }
    private sealed class NapItemRow
    {
        public int? Seq { get; set; }
        public string? Jpcd { get; set; }
        public string? Jpnm { get; set; }
        public string? Unit { get; set; }
        public string? Origin { get; set; }
        public decimal? Cnt { get; set; }
        public decimal? TotQty { get; set; }
        public decimal? EaGa { get; set; }
        public decimal? Amt { get; set; }
        public decimal? Vat { get; set; }
        public decimal? Hap { get; set; }
    }

    /// <summary>
    /// Per-cell drawing state. DrawAt and DrawRight take it by ref, so the struct, including its
    /// Graphics and font references, is not copied on every call.
    /// </summary>
    private struct CellContext
    {
        public float left;
        public float charW;
        public StmtPrintTune tn;
        public Graphics g;
        public System.Drawing.Font fData;
        public StringFormat sf;
    }

    /// <summary>
    /// Page-level scale, origin and centring offsets, together with the Graphics and StringFormat.
    /// PageX reads only K, ox and _centerShift. The oy and _centerShiftY fields are the vertical
    /// counterparts.
    /// </summary>
    private struct PageContext
    {
        public float K;
        public float ox;
        public float _centerShift;
        public float oy;
        public float _centerShiftY;
        public Graphics g;
        public StringFormat sf;
    }
}
