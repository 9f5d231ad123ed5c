/*
 * Carries one stock row with no behaviour. Numbers are nullable decimals and text is nullable, so
 * a column the query leaves NULL or does not return stays null.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Row of StockRepository.GetProcurement; its properties are the column aliases Dapper maps.
/// </summary>
public class ProcurementStockRow
{
    /// <summary>
    /// ProcurementStockResult.TotalAmt is a non-nullable decimal, so any sum of this value into it
    /// needs a rule for null rows.
    /// </summary>
    public decimal? amt { get; set; }
    public decimal? bu { get; set; }
    /// <summary>
    /// A count column is still typed decimal here, not int.
    /// </summary>
    public decimal? cnt { get; set; }
    public string? custcd { get; set; }
    public string? danwi { get; set; }
    public decimal? eaga { get; set; }
    public decimal? eahun { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? lotnm { get; set; }
    public decimal? orqty { get; set; }
    public decimal? sale { get; set; }
    public string? sangho { get; set; }
    public string? telno1 { get; set; }
    public string? telno2 { get; set; }
    public string? unit { get; set; }
}
