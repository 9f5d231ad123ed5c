namespace SylaFen.Core.Models;

/// <summary>
/// Month total line of the sales summary; hun is worked out by the repository.
/// </summary>
public class SaleMonthlyTotal
{
    public decimal jun { get; set; }
    public decimal sale { get; set; }
    public decimal bpsale { get; set; }
    public decimal sunsale { get; set; }
    public decimal slcash { get; set; }
    public decimal slcard { get; set; }
    public decimal slbank { get; set; }
    public decimal slbill { get; set; }
    public decimal slkum { get; set; }
    public decimal halin { get; set; }
    public decimal hun { get; set; }
}
