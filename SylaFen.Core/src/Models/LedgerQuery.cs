namespace SylaFen.Core.Models;

/// <summary>
/// Conditions shared by the ledger, report and summary queries. Dates are 'yyyyMMdd' text and
/// months 'yyyyMM'; an empty filter drops its condition.
/// </summary>
public class LedgerQuery
{
    public string Saup { get; set; } = "";
    public string? StartYmd { get; set; }
    public string? EndYmd { get; set; }
    public string? GiYmd { get; set; }
    public string? Ymd { get; set; }
    public string? Ym { get; set; }
    public string? Ym0 { get; set; }
    public string? Ym1 { get; set; }
    public string? Ym2 { get; set; }
    public string? Ym3 { get; set; }
    public string? CustCd { get; set; }
    public string? CustCdEnd { get; set; }
    public string? Sangho { get; set; }
    public string? LogCust { get; set; }
    public string? JpCd { get; set; }
    public string? JpCdEnd { get; set; }
    public string? Buse { get; set; }
    public string? Car { get; set; }
    public string? Center { get; set; }
    public string? Sacd { get; set; }
    public string? Sort1 { get; set; }
    public string? Sort2 { get; set; }
    public string? Sort3 { get; set; }
    public string? Orgb { get; set; }
    public string? VatGb { get; set; }
    public string? DanGb { get; set; }
    public string? AcctCd { get; set; }
    public string? BillGb { get; set; }
    public string? BillGubun { get; set; }
    public string? BillCheck { get; set; }
    /// <summary>Which bill date is searched: 0 = check date, 2 = issue date, otherwise the bill date.</summary>
    public int BillDateType { get; set; }
    /// <summary>Below-cost filter: 1 = cost at or above price, 2 = no cost entered, ...</summary>
    public int CostFilter { get; set; }
    public int SortLevel { get; set; }
    public int TopN { get; set; }
    public int WeekIdx { get; set; }
    public int PrtChul { get; set; }
    public int Seq { get; set; }
    public bool MisuOnly { get; set; }
    public bool BuyOccurredOnly { get; set; }
    public bool MoveOutBase { get; set; }
    public bool OrgbGroup { get; set; }
    public bool QtyMode { get; set; }
}
