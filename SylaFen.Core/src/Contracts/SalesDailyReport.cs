namespace SylaFen.Contracts;

/// <summary>
/// The '일보' (daily sales) preview of one customer: carried balances, the day's lines and the day
/// and month sums. DaySum and MonthSum stay null when nothing matched.
/// </summary>
public class SalesDailyReport
{
    public string? CustCd { get; set; }
    public decimal PrevCarryover { get; set; }
    public List<SalesDailyDetail> Details { get; set; } = new();
    public SalesDailyHap? DaySum { get; set; }
    public decimal MonthCarryIn { get; set; }
    public SalesDailyHap? MonthSum { get; set; }
}

/// <summary>One WJ120 line of the day, by its column aliases.</summary>
public class SalesDailyDetail
{
    public string? jpcd { get; set; }
    public string? jpnm { get; set; }
    public string? unit { get; set; }
    public string? danwi { get; set; }
    public decimal? boxqty { get; set; }
    public decimal? eaqty { get; set; }
    public decimal? totqty { get; set; }
    public decimal? slboxga { get; set; }
    public decimal? sleaga { get; set; }
    public decimal? amt { get; set; }
    public decimal? vat { get; set; }
    public decimal? hap { get; set; }
    public string? vatgb { get; set; }
    public string? memo { get; set; }
    public string? gubun { get; set; }
}

/// <summary>WJ320 sums of a day or a month, by their column aliases.</summary>
public class SalesDailyHap
{
    public decimal? slamt { get; set; }
    public decimal? slvat { get; set; }
    public decimal? slhap { get; set; }
    public decimal? bphap { get; set; }
    public decimal? ibgum { get; set; }
    public decimal? halin { get; set; }
}
