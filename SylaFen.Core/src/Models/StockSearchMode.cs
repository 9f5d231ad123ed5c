namespace SylaFen.Core.Models;

/// <summary>
/// What a stock search keeps. The first two values are the indexes of the stock screens' search
/// combo ("전체재고" = items with stock or movement, "거래재고" = items moved on the day); the rest
/// are the choices other stock screens pass, which the repository treats like All.
/// </summary>
public enum StockSearchMode
{
    InOutHasStock = 0,
    InventoryOnly = 1,
    All,
    Proper,
    Discrepancy,
    Soldout,
    Shortage,
    Sonik,
    Exist,
    Transaction,
    FullStock,
    AllProducts,
    InsufficientOnly,
    ByTrade,
    응용모드,
    본사모드,
}
