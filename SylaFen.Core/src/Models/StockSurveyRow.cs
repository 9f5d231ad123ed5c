namespace SylaFen.Core.Models;

/// <summary>
/// Row of StockRepository.GetSurvey; its properties are the column aliases Dapper maps.
/// </summary>
public class StockSurveyRow
{
    public decimal? cnt { get; set; }
    public string? danwi { get; set; }
    public decimal? hunea { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? lotnm { get; set; }
    public string? stopgb { get; set; }
    public string? unit { get; set; }
}
