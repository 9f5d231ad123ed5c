/*
 * A plain Dapper target with no logic of its own. Each numeric column lands in a nullable decimal,
 * so a NULL in the result stays null rather than becoming zero, and callers must coalesce before
 * they add these values.
 */
namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetSalePurchaseDailyByCust; its properties are the column aliases Dapper maps.
/// </summary>
public class Pbs001DayRow
{
    public decimal? ibbill_320 { get; set; }
    public decimal? ibbphap_320 { get; set; }
    public decimal? ibcash_320 { get; set; }
    public decimal? ibhalin_320 { get; set; }
    public decimal? ibhap_320 { get; set; }
    public decimal? slbank_320 { get; set; }
    public decimal? slbill_320 { get; set; }
    public decimal? slbphap_320 { get; set; }
    public decimal? slcard_320 { get; set; }
    public decimal? slcash_320 { get; set; }
    public decimal? slhalin_320 { get; set; }
    public decimal? slhap_320 { get; set; }
    /// <summary>
    /// The date stays as the text the query returns; nothing here parses or checks its format.
    /// </summary>
    public string? ymd_320 { get; set; }
}
