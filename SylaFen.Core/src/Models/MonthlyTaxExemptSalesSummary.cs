/*
 * Declares seven data classes with no behavior, none of which refers to another. TaxCnt, ExemptCnt
 * and CarQuarterTaxExemptTotalRow.cnt are plain ints that default to 0, while CarShipRow.cnt and
 * every amount are nullable decimals that default to null.
 */
namespace SylaFen.Core.Models;

public class MonthlyTaxExemptSalesSummary
{
    public int TaxCnt { get; set; }
    public decimal? TaxAmt { get; set; }
    public decimal? TaxVat { get; set; }
    /// <summary>
    /// ExemptCnt and ExemptAmt have no vat counterpart, unlike TaxCnt, TaxAmt and TaxVat.
    /// </summary>
    public int ExemptCnt { get; set; }
    public decimal? ExemptAmt { get; set; }
}

public class CarQuarterTaxExemptTotalRow
{
    /// <summary>
    /// gubun is an unchecked string, so nothing here validates any grouping value it holds.
    /// </summary>
    public string? gubun { get; set; }
    public int cnt { get; set; }
    public decimal? amt { get; set; }
    public decimal? vat { get; set; }
}

public class CarQuarterTaxExemptByCustRow
{
    public string? custcd { get; set; }
    public string? sangho { get; set; }
    public decimal? tax { get; set; }
    public decimal? vat { get; set; }
    public decimal? exempt { get; set; }
}

public class CarBatchStatementRow
{
    public string? ymd { get; set; }
    public string? custcd { get; set; }
    public string? sangho { get; set; }
    public decimal? amt { get; set; }
    public decimal? vat { get; set; }
}

public class CarShipRow
{
    public string? lotnm { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? danwi { get; set; }
    public decimal? cnt { get; set; }
    public decimal? boxqty { get; set; }
    public decimal? eaqty { get; set; }
}

public class CarJpPriceRow
{
    public string? ymd { get; set; }
    public string? group { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    /// <summary>
    /// Has only four eaga columns, eagaa to eagad, unlike the eight on JpListRow.
    /// </summary>
    public decimal? eagaa { get; set; }
    public decimal? eagab { get; set; }
    public decimal? eagac { get; set; }
    public decimal? eagad { get; set; }
    public decimal? proa { get; set; }
    public string? u { get; set; }
}

/// <summary>
/// Has the same fields as CarHqReceiptLedgerRow, minus hun.
/// </summary>
public class CarReceiptLedgerRow
{
    public string? ymd { get; set; }
    public string? custcd { get; set; }
    public string? sangho { get; set; }
    public decimal? cash { get; set; }
    public decimal? card { get; set; }
    public decimal? bank { get; set; }
    public decimal? halin { get; set; }
    public decimal? bill { get; set; }
    public string? memo { get; set; }
}
