namespace SylaFen.Core.Models;

/// <summary>
/// Row of GaRepository.GetClassSort1, GaRepository.GetClassSort2, GaRepository.GetClassSort3; its properties are the column aliases Dapper maps.
/// </summary>
public class GaCodeNameRow
{
    public string? code { get; set; }
    public string? name { get; set; }
}
