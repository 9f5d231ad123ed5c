/*
 * Serves item inquiry data by forwarding every call, with its GaItemQuery or three strings,
 * unchanged to GaRepository. Each query has an async method that returns the repository's Task and
 * a synchronous twin that returns the result directly, so callers choose one by context. No state
 * is kept beyond the injected repository. No validation, mapping or exception handling happens
 * here, so any rule on the query's fields is enforced in the repository.
 */
using SylaFen.Core.Data;
using SylaFen.Core.Models;
namespace SylaFen.Core.Services;

public class GaInquiryService : IGaInquiryService
{
    /// <summary>
    /// Sole dependency, set once in the constructor; every method reads through it.
    /// </summary>
    private readonly GaRepository _repo;
    public GaInquiryService(GaRepository repo) { _repo = repo; }

    /// <summary>
    /// List queries each return the repository's read-only row list as is; JpListRow is shared by
    /// the plain and price-special variants, so both yield the same row shape.
    /// </summary>
    public Task<IReadOnlyList<GaItemListRow>> GetItemListAsync(GaItemQuery q)              => _repo.GetItemListAsync(q);
    public IReadOnlyList<GaItemListRow> GetItemList(GaItemQuery q)                         => _repo.GetItemList(q);
    public Task<IReadOnlyList<JpListRow>> GetJpListAsync(GaItemQuery q)                    => _repo.GetJpListAsync(q);
    public IReadOnlyList<JpListRow> GetJpList(GaItemQuery q)                               => _repo.GetJpList(q);
    public Task<IReadOnlyList<JpMasterRow>> GetJpMasterListAsync(GaItemQuery q)            => _repo.GetJpMasterListAsync(q);
    public IReadOnlyList<JpMasterRow> GetJpMasterList(GaItemQuery q)                       => _repo.GetJpMasterList(q);
    public Task<IReadOnlyList<JpListRow>> GetJpPriceSpecialListAsync(GaItemQuery q)        => _repo.GetJpPriceSpecialListAsync(q);
    public IReadOnlyList<JpListRow> GetJpPriceSpecialList(GaItemQuery q)                   => _repo.GetJpPriceSpecialList(q);
    public Task<IReadOnlyList<JpPriceChangeRow>> GetJpPriceChangeListAsync(GaItemQuery q)  => _repo.GetJpPriceChangeListAsync(q);
    public IReadOnlyList<JpPriceChangeRow> GetJpPriceChangeList(GaItemQuery q)             => _repo.GetJpPriceChangeList(q);

    /// <summary>
    /// Per-item detail queries: item info and stock return a single object, while the buy, sale,
    /// move, Silsa and class-history queries return row lists.
    /// </summary>
    public Task<GaItemInfo> GetItemInfoAsync(GaItemQuery q)                   => _repo.GetItemInfoAsync(q);
    public GaItemInfo GetItemInfo(GaItemQuery q)                               => _repo.GetItemInfo(q);
    public Task<GaItemStockData> GetItemStockAsync(GaItemQuery q)             => _repo.GetItemStockAsync(q);
    public GaItemStockData GetItemStock(GaItemQuery q)                         => _repo.GetItemStock(q);
    public Task<IReadOnlyList<GaBuyRow>> GetItemBuyAsync(GaItemQuery q)       => _repo.GetItemBuyAsync(q);
    public IReadOnlyList<GaBuyRow> GetItemBuy(GaItemQuery q)                   => _repo.GetItemBuy(q);
    public Task<IReadOnlyList<GaSaleRow>> GetItemSaleAsync(GaItemQuery q)     => _repo.GetItemSaleAsync(q);
    public IReadOnlyList<GaSaleRow> GetItemSale(GaItemQuery q)                 => _repo.GetItemSale(q);
    public Task<IReadOnlyList<GaMoveRow>> GetItemMoveAsync(GaItemQuery q)     => _repo.GetItemMoveAsync(q);
    public IReadOnlyList<GaMoveRow> GetItemMove(GaItemQuery q)                 => _repo.GetItemMove(q);
    public Task<IReadOnlyList<GaSilsaRow>> GetItemSilsaAsync(GaItemQuery q)   => _repo.GetItemSilsaAsync(q);
    public IReadOnlyList<GaSilsaRow> GetItemSilsa(GaItemQuery q)               => _repo.GetItemSilsa(q);
    public Task<IReadOnlyList<GaClassHistRow>> GetItemClassHistAsync(GaItemQuery q)    => _repo.GetItemClassHistAsync(q);
    public IReadOnlyList<GaClassHistRow> GetItemClassHist(GaItemQuery q)               => _repo.GetItemClassHist(q);
    /// <summary>
    /// Takes three separate strings instead of a GaItemQuery and passes them on in the same order,
    /// so swapping arguments changes the lookup.
    /// </summary>
    public Task<string> GetSortNameAsync(string s1, string s2, string s3)     => _repo.GetSortNameAsync(s1, s2, s3);
    public string GetSortName(string s1, string s2, string s3)                 => _repo.GetSortName(s1, s2, s3);

    /// <summary>
    /// Three parallel code/name lookups with identical signatures, differing only in which
    /// repository method they call.
    /// </summary>
    public Task<IReadOnlyList<GaCodeNameRow>> GetClassSort1Async(GaItemQuery q)  => _repo.GetClassSort1Async(q);
    public IReadOnlyList<GaCodeNameRow> GetClassSort1(GaItemQuery q)              => _repo.GetClassSort1(q);
    public Task<IReadOnlyList<GaCodeNameRow>> GetClassSort2Async(GaItemQuery q)  => _repo.GetClassSort2Async(q);
    public IReadOnlyList<GaCodeNameRow> GetClassSort2(GaItemQuery q)              => _repo.GetClassSort2(q);
    public Task<IReadOnlyList<GaCodeNameRow>> GetClassSort3Async(GaItemQuery q)  => _repo.GetClassSort3Async(q);
    public IReadOnlyList<GaCodeNameRow> GetClassSort3(GaItemQuery q)              => _repo.GetClassSort3(q);
}
