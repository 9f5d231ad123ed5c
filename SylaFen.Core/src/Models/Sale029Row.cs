namespace SylaFen.Core.Models;

/// <summary>
/// Row of CarSalesRepository.GetDistributionHistory, SalesRepository.GetDistributionHistory; its properties are the column aliases Dapper maps.
/// </summary>
public class Sale029Row
{
    public string? addr { get; set; }
    public string? custtype { get; set; }
    public string? custupte { get; set; }
    public decimal? kg_020 { get; set; }
    public string? repname { get; set; }
    public string? sangho { get; set; }
    public string? taxno { get; set; }
    public string? telno1 { get; set; }
    public string? telno2 { get; set; }
    public decimal? totqty_120 { get; set; }
    public string? ymd { get; set; }
    public string? zip1 { get; set; }
}
