namespace SylaFen.Core.Models;

/// <summary>
/// Row of SalesRepository.Reconcile; its properties are the column aliases Dapper maps.
/// </summary>
public class InvoiceReconcileRow
{
    public decimal? bigwase { get; set; }
    public decimal? bisegum { get; set; }
    public string? custcd { get; set; }
    public decimal? gwase { get; set; }
    public decimal? hap { get; set; }
    public string? name { get; set; }
    public string? sangho { get; set; }
    public decimal? segum { get; set; }
    public string? taxno { get; set; }
    public string? telno1 { get; set; }
}
