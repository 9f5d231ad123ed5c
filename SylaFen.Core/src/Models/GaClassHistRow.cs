namespace SylaFen.Core.Models;

/// <summary>
/// Row of GaRepository.GetItemClassHist; its properties are the column aliases Dapper maps.
/// </summary>
public class GaClassHistRow
{
    public decimal? chk { get; set; }
    public string? s1 { get; set; }
    public string? s2 { get; set; }
    public string? s3 { get; set; }
    public string? supd { get; set; }
    public string? suser { get; set; }
}
