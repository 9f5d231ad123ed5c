/*
 * A row of one string and five nullable decimals with no behavior; unset values are null.
 */
namespace SylaFen.Core.Models;

public class CarLedgerPayRow
{
    public string? ymd { get; set; }
    public decimal? slcash { get; set; }
    public decimal? slcard { get; set; }
    public decimal? slbank { get; set; }
    public decimal? slhalin { get; set; }
    public decimal? slbill { get; set; }
}
