/*
 * Declares lookup operations keyed by a GaItemQuery rather than the LedgerQuery used by the ledger
 * services. Each is offered as an asynchronous Task-returning method and a synchronous twin with
 * the same result type. Most return read-only row lists, while GetItemInfo and GetItemStock each
 * return one object. GetSortName breaks the query-based pattern: it takes three separate strings
 * and returns a single string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

public interface IGaInquiryService
{
    Task<IReadOnlyList<GaItemListRow>>    GetItemListAsync(GaItemQuery q);
    IReadOnlyList<GaItemListRow>          GetItemList(GaItemQuery q);
    Task<IReadOnlyList<JpListRow>>        GetJpListAsync(GaItemQuery q);
    IReadOnlyList<JpListRow>              GetJpList(GaItemQuery q);
    Task<IReadOnlyList<JpMasterRow>>      GetJpMasterListAsync(GaItemQuery q);
    IReadOnlyList<JpMasterRow>            GetJpMasterList(GaItemQuery q);
    /// <summary>
    /// Returns the same JpListRow type as GetJpList, so both lists can be bound to one row model.
    /// </summary>
    Task<IReadOnlyList<JpListRow>>        GetJpPriceSpecialListAsync(GaItemQuery q);
    IReadOnlyList<JpListRow>              GetJpPriceSpecialList(GaItemQuery q);
    Task<IReadOnlyList<JpPriceChangeRow>> GetJpPriceChangeListAsync(GaItemQuery q);
    IReadOnlyList<JpPriceChangeRow>       GetJpPriceChangeList(GaItemQuery q);
    Task<GaItemInfo>                      GetItemInfoAsync(GaItemQuery q);
    GaItemInfo                            GetItemInfo(GaItemQuery q);
    Task<GaItemStockData>                 GetItemStockAsync(GaItemQuery q);
    GaItemStockData                       GetItemStock(GaItemQuery q);
    Task<IReadOnlyList<GaBuyRow>>         GetItemBuyAsync(GaItemQuery q);
    IReadOnlyList<GaBuyRow>               GetItemBuy(GaItemQuery q);
    Task<IReadOnlyList<GaSaleRow>>        GetItemSaleAsync(GaItemQuery q);
    IReadOnlyList<GaSaleRow>              GetItemSale(GaItemQuery q);
    Task<IReadOnlyList<GaMoveRow>>        GetItemMoveAsync(GaItemQuery q);
    IReadOnlyList<GaMoveRow>              GetItemMove(GaItemQuery q);
    Task<IReadOnlyList<GaSilsaRow>>       GetItemSilsaAsync(GaItemQuery q);
    IReadOnlyList<GaSilsaRow>             GetItemSilsa(GaItemQuery q);
    Task<IReadOnlyList<GaClassHistRow>>   GetItemClassHistAsync(GaItemQuery q);
    IReadOnlyList<GaClassHistRow>         GetItemClassHist(GaItemQuery q);
    /// <summary>
    /// Takes plain strings by position, so swapping s1, s2 and s3 still compiles, and callers must
    /// pass them in the expected order.
    /// </summary>
    Task<string>                          GetSortNameAsync(string s1, string s2, string s3);
    string                                GetSortName(string s1, string s2, string s3);
    /// <summary>
    /// The three class-sort lookups all take a GaItemQuery and return GaCodeNameRow lists, so the
    /// method called, not the query type, decides which level comes back.
    /// </summary>
    Task<IReadOnlyList<GaCodeNameRow>>    GetClassSort1Async(GaItemQuery q);
    IReadOnlyList<GaCodeNameRow>          GetClassSort1(GaItemQuery q);
    Task<IReadOnlyList<GaCodeNameRow>>    GetClassSort2Async(GaItemQuery q);
    IReadOnlyList<GaCodeNameRow>          GetClassSort2(GaItemQuery q);
    Task<IReadOnlyList<GaCodeNameRow>>    GetClassSort3Async(GaItemQuery q);
    IReadOnlyList<GaCodeNameRow>          GetClassSort3(GaItemQuery q);
}
