namespace SylaFen.Core.Models;

/// <summary>
/// Conditions of the sales line searches. Dates are 'yyyyMMdd' text; an empty filter drops its
/// condition.
/// </summary>
public class SalesQuery
{
    public string Saup { get; set; } = "";
    public string? StartYmd { get; set; }
    public string? EndYmd { get; set; }
    public string? CustCd { get; set; }
    public string? JpCd { get; set; }
    public string? Buse { get; set; }
    public string? Car { get; set; }
    public string? Orgb { get; set; }
    public string? Sacd { get; set; }
    public string? VatGb { get; set; }
}
