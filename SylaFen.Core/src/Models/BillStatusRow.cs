/*
 * A plain settable row with eleven nullable properties and no behavior, so an unassigned field
 * reads as null.
 */
namespace SylaFen.Core.Models;

public class BillStatusRow
{
    public string? no_150 { get; set; }
    public string? ymd_150 { get; set; }
    public string? pbymd_150 { get; set; }
    public string? chkymd_150 { get; set; }
    /// <summary>
    /// The only numeric field; as a decimal? it keeps null apart from zero.
    /// </summary>
    public decimal? kum_150 { get; set; }
    public string? name_150 { get; set; }
    public string? bank_150 { get; set; }
    public string? jijum_150 { get; set; }
    public string? check_150 { get; set; }
    public string? memo_150 { get; set; }
    public string? sangho { get; set; }
}
