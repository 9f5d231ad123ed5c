namespace SylaFen.Core.Models;

/// <summary>
/// Month total line of the purchase summary; hun is worked out by the repository.
/// </summary>
public class BuyMonthlyTotal
{
    public decimal jun { get; set; }
    public decimal sale { get; set; }
    public decimal bpsale { get; set; }
    public decimal sunsale { get; set; }
    public decimal ibcash { get; set; }
    public decimal ibcard { get; set; }
    public decimal ibbank { get; set; }
    public decimal ibbill { get; set; }
    public decimal slkum { get; set; }
    public decimal halin { get; set; }
    public decimal hun { get; set; }
}
