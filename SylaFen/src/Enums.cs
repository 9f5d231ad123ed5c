/*
 * Declares three enumerations with explicit values starting at zero: deal list kinds, login
 * outcomes, and quantity slot positions.
 */
namespace SylaFen
{
    public enum DealListKind
    {
        All = 0,
        Unpublished = 1,
        OrderCar = 2,
        Purchase = 3,
    }

    public enum LoginResult
    {
        Success = 0,
        WrongPassword = 1,
        UserNotFound = 2,
    }

    public enum QtySlot
    {
        BoxQty = 0,
        EaQty = 1,
        TotQty = 2,
        BoxGa = 3,
        EaGa = 4,
        Amt = 5,
        Memo = 6,
    }
}
