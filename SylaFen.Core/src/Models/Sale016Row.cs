namespace SylaFen.Core.Models;

/// <summary>
/// Row of CarSalesRepository.GetQuarterly, SalesRepository.GetQuarterly; its properties are the column aliases Dapper maps.
/// </summary>
public class Sale016Row
{
    public string? custcd { get; set; }
    public decimal dang { get; set; }
    public decimal m1 { get; set; }
    public decimal m2 { get; set; }
    public decimal m3 { get; set; }
    public decimal mi1 { get; set; }
    public decimal mi2 { get; set; }
    public decimal mi3 { get; set; }
    public decimal midang { get; set; }
    public string? sangho { get; set; }
}
