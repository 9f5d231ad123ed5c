/*
 * A nullable row with no behavior that carries four box/ea decimal pairs (slboxga/sleaga,
 * mst_box/mst_ea, ibboxga/ibeaga, a_box/a_ea). Nothing here converts or relates them.
 */
namespace SylaFen.Core.Models;

public class EventBoxSalesRow
{
    public string? eabarcode { get; set; }
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? unit { get; set; }
    public string? danwi { get; set; }
    public decimal? slboxga { get; set; }
    public decimal? sleaga { get; set; }
    public decimal? mst_box { get; set; }
    public decimal? mst_ea { get; set; }
    public decimal? ibboxga { get; set; }
    public decimal? ibeaga { get; set; }
    public decimal? a_box { get; set; }
    public decimal? a_ea { get; set; }
    public string? custcd { get; set; }
    public string? sangho { get; set; }
}
