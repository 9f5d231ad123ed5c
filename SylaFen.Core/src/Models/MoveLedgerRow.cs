namespace SylaFen.Core.Models;

/// <summary>
/// Row of MoveRepository.GetMoveLedger, MoveRepository.GetMoveLedgerByLocation, MoveRepository.GetMoveProductSummary; its properties are the column aliases Dapper maps.
/// </summary>
public class MoveLedgerRow
{
    public decimal? boxqty { get; set; }
    public string? center { get; set; }
    public string? centernm { get; set; }
    public string? danwi { get; set; }
    public decimal? eaqty { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public decimal? totqty { get; set; }
    public string? unit { get; set; }
    public string? ymd { get; set; }
}
