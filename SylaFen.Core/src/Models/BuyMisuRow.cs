namespace SylaFen.Core.Models;

/// <summary>
/// Row of PurchaseRepository.GetMisu; its properties are the column aliases Dapper maps.
/// </summary>
public class BuyMisuRow
{
    public string? busecd { get; set; }
    public string? busenm { get; set; }
    public string? custcd { get; set; }
    public decimal? hunmisu { get; set; }
    public decimal? hunsale { get; set; }
    public decimal? junmisu { get; set; }
    public decimal? junsale { get; set; }
    public string? sangho { get; set; }
    public string? telno1 { get; set; }
}
