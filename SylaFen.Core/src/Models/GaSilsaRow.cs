namespace SylaFen.Core.Models;

/// <summary>
/// Row of GaRepository.GetItemSilsa; its properties are the column aliases Dapper maps.
/// </summary>
public class GaSilsaRow
{
    public decimal? bubox { get; set; }
    public decimal? buea { get; set; }
    public string? center { get; set; }
    public decimal? hunbox { get; set; }
    public decimal? hunea { get; set; }
    public string? memo { get; set; }
    public decimal? sbox { get; set; }
    public decimal? sea { get; set; }
    public string? ymd { get; set; }
}
