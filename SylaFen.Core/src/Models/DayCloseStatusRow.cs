/*
 * Uses PascalCase names, unlike the other rows; Magam is an int? and SysUpdate is a string.
 */
namespace SylaFen.Core.Models;

public class DayCloseStatusRow
{
    public string? Ymd { get; set; }
    public int? Magam { get; set; }
    public string? SysUpdate { get; set; }
}
