/*
 * Declares seven data classes with no behavior. Only CarBuy001Result refers to another of them: it
 * bundles detail rows with two CarBuy001HapRow totals. The rest are nullable rows, so unset fields
 * read as null.
 */
namespace SylaFen.Core.Models;

public class MonthlyTaxExemptPurchaseRow
{
    public string? custcd { get; set; }
    public string? sangho { get; set; }
    public decimal? ibamt { get; set; }
    public decimal? ibvat { get; set; }
    public decimal? ibhap { get; set; }
    public decimal? bank { get; set; }
    public decimal? card { get; set; }
}

public class CarHqReceiptLedgerRow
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
    public decimal? hun { get; set; }
}

public class CarSortQtyAmtRow
{
    public string? s1 { get; set; }
    public string? s2 { get; set; }
    public string? sortnm { get; set; }
    public decimal? qty { get; set; }
    public decimal? amt { get; set; }
}

public class CarDailySaleRow
{
    public string? custcd { get; set; }
    public string? sangho { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public decimal? qty { get; set; }
    public decimal? amt { get; set; }
}

public class CarSupplierProfitRow
{
    public string? custcd { get; set; }
    public string? sangho { get; set; }
    public decimal? sale { get; set; }
    public decimal? buy { get; set; }
}

/// <summary>
/// Every field is a non-nullable decimal, so a fresh instance is all zeros and cannot mark a value
/// as missing.
/// </summary>
public class CarBuy001HapRow
{
    public decimal jun { get; set; }
    public decimal amt { get; set; }
    public decimal vat { get; set; }
    public decimal buy { get; set; }
    public decimal bp { get; set; }
    public decimal pay { get; set; }
    public decimal halin { get; set; }
    public decimal hun { get; set; }
}

public class CarBuy001Result
{
    /// <summary>
    /// It is typed as IReadOnlyList but backed by a List and settable, so callers replace the whole
    /// list rather than append through this property.
    /// </summary>
    public IReadOnlyList<SalesRow> Details { get; set; } = new List<SalesRow>();
    /// <summary>
    /// DaySum and MonSum start as new all-zero rows, so readers need no null check unless someone
    /// assigns null.
    /// </summary>
    public CarBuy001HapRow DaySum { get; set; } = new();
    public CarBuy001HapRow MonSum { get; set; } = new();
}
