/*
 * Declares the private data types the form works with: nullable row classes for looked-up values,
 * small result and print-line holders whose fields start at zero or empty strings, and a toolstrip
 * renderer that paints in one flat dark color. Only the renderer pair has behaviour: DarkRenderer
 * passes a DarkColors table to the professional renderer, which draws from it.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Net.Http;
using System.Net.Http.Json;
using System.Windows.Forms;
using ClosedXML.Excel;
using Dapper;
using ExcelDataReader;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Core;
using XC = ClosedXML.Excel.XLColor;
using Color = System.Drawing.Color;

namespace SylaFen;

public partial class frmDN1211 : Form
{

    private partial class HdrRow
{
    public string? buse { get; set; }
    public int? chasu { get; set; }
}

private class MemoRow
{
    public string? memo { get; set; }
    public string? sys_insert { get; set; }
    public string? sanm { get; set; }
    public string? sys_update { get; set; }
    public string? lstsanm { get; set; }
}

private class PayRow
{
    /// <summary>
    /// Every amount is nullable, so an absent value stays null rather than zero; adding a null
    /// decimal? yields null, so coalesce before summing.
    /// </summary>
    public decimal? kum { get; set; }
    public decimal? cash { get; set; }
    public decimal? card { get; set; }
    public decimal? bank { get; set; }
    public decimal? halin { get; set; }
}

private class CustExtraRow
{
    public string? buse_030 { get; set; }
    public string? sacd_030 { get; set; }
    public string? car_030 { get; set; }
    public decimal? hankum_030 { get; set; }
    public string? telno1_030 { get; set; }
    public string? telno2_030 { get; set; }
    public string? faxno_030 { get; set; }
}

private class SpecialPriceRow
{
    public decimal? boxga { get; set; }
    public decimal? eaga { get; set; }
}

private class AGaRow
{
    public decimal? aeaga { get; set; }
    public decimal? aboxga { get; set; }
}

private class JaegoRow
{
    public decimal? ibsu { get; set; }
    public decimal? junea { get; set; }
}

private class DangaResult
{
    /// <summary>
    /// Plain fields start at 0, so an unset price reads as zero rather than null, unlike the
    /// nullable row classes.
    /// </summary>
    public decimal EaGa;
    public decimal IbEaGa;
}

private class DarkRenderer : ToolStripProfessionalRenderer
{
    /// <summary>
    /// The base renderer takes its colors from the table passed here, so all the dark styling lives
    /// in DarkColors.
    /// </summary>
    public DarkRenderer() : base(new DarkColors()) { }
}

private class DarkColors : ProfessionalColorTable
{
    /// <summary>
    /// Begin, middle and end share one RGB value (51, 68, 100), so the gradient draws as a flat
    /// fill; the border uses it too, so no edge shows.
    /// </summary>
    public override global::System.Drawing.Color ToolStripGradientBegin => Color.FromArgb(51, 68, 100);
    public override global::System.Drawing.Color ToolStripGradientMiddle => Color.FromArgb(51, 68, 100);
    public override global::System.Drawing.Color ToolStripGradientEnd => Color.FromArgb(51, 68, 100);
    public override global::System.Drawing.Color ToolStripBorder => Color.FromArgb(51, 68, 100);
}

    private class Prn1211Party
    {
        /// <summary>
        /// Every field starts as an empty string, so readers never see null here.
        /// </summary>
        public string TaxNo = "";
        public string Sangho = "";
        public string Name = "";
        public string Addr = "";
        public string Tel = "";
        public string Fax = "";
    }

    private class Prn1211Line
    {
        /// <summary>
        /// Numeric fields start at 0, so any value left unset reads as zero.
        /// </summary>
        public int Seq;
        public string Jpnm = "";
        public string Gyu = "";
        public decimal Box;
        public decimal Ea;
        public decimal Ga;
        public decimal Amt;
        public decimal Vat;
        public decimal Hap;
        public string Gubun = "";
    }

    private class Buy1211Row
    {
        /// <summary>
        /// Carries the Prn1211Party fields plus two address parts, Sacd and Saup, all nullable and
        /// so needing null handling when copied across.
        /// </summary>
        public string? TaxNo { get; set; }
        public string? Sangho { get; set; }
        public string? Name { get; set; }
        public string? Addr1 { get; set; }
        public string? Addr2 { get; set; }
        public string? Tel { get; set; }
        public string? Fax { get; set; }
        public string? Sacd { get; set; }
        public string? Saup { get; set; }
    }

    private class Sup1211Row
    {
        public string? Sangho { get; set; }
        public string? TaxNo { get; set; }
        public string? Name { get; set; }
        public string? Addr1 { get; set; }
        public string? Addr2 { get; set; }
        public string? Tel { get; set; }
        public string? Fax { get; set; }
        public string? BankNo { get; set; }
    }
}
