namespace SylaFen.Core.Models;

/// <summary>
/// Row of StockRepository.GetAudit; its properties are the column aliases Dapper maps.
/// </summary>
public class StockAuditRow
{
    public decimal? buamt { get; set; }
    public decimal? buea { get; set; }
    public decimal? cnt { get; set; }
    public string? danwi { get; set; }
    public decimal? hunamt { get; set; }
    public decimal? hunea { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? lotnm { get; set; }
    public decimal? silamt { get; set; }
    public decimal? silea { get; set; }
    public string? unit { get; set; }
}
