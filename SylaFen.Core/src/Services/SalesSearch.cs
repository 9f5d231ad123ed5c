/*
 * Declares three result holders that pair a read-only row list with totals. Each starts with the
 * shared zero-length array from Array.Empty and zero totals.
 */
namespace SylaFen.Core.Services;

public class SalesResult
{
    public IReadOnlyList<Models.SalesRow> Rows { get; set; } = Array.Empty<Models.SalesRow>();
    /// <summary>
    /// TotalCount is set separately from Rows, so it need not equal Rows.Count; nothing here keeps
    /// them in step.
    /// </summary>
    public int    TotalCount { get; set; }
    public decimal TotalQty { get; set; }
    public decimal TotalAmt { get; set; }
    public decimal TotalVat { get; set; }
    public decimal TotalHap { get; set; }
}

public class PurchaseResult
{
    public IReadOnlyList<Models.PurchaseRow> Rows { get; set; } = Array.Empty<Models.PurchaseRow>();
    public int    TotalCount { get; set; }
    public decimal TotalQty { get; set; }
    public decimal TotalAmt { get; set; }
    public decimal TotalVat { get; set; }
    public decimal TotalHap { get; set; }
}

public class StockResult
{
    public IReadOnlyList<Models.StockRow> Rows { get; set; } = Array.Empty<Models.StockRow>();
    public int     TotalCount { get; set; }
    /// <summary>
    /// StockResult carries only count and amount totals, with no quantity, vat or hap total.
    /// </summary>
    public decimal TotalAmt   { get; set; }
}
