namespace SylaFen.Core.Models;

/// <summary>
/// Opening balance plus the daily sales rows of a balance confirmation.
/// </summary>
public class BalanceConfirmData
{
    public decimal OpenBalance { get; set; }
    public List<Row036> Rows { get; set; } = new();
}
