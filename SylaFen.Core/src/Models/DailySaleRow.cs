namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.GetDailySales; its properties are the column aliases Dapper maps.
/// </summary>
public class DailySaleRow
{
    public string? custcd_030 { get; set; }
    public decimal sale { get; set; }
    public string? sangho_030 { get; set; }
    public string? telno1_030 { get; set; }
    public string? telno2_030 { get; set; }
}
