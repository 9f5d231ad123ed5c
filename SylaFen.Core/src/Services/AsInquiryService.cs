/*
 * Pass-through over AsRepository for the latest notice tip, the As030Row branch DB list and the
 * As040Row branch connection rows. Each is offered as an async and a blocking variant that
 * forwards straight to the repository, with no caching or transformation.
 */
using SylaFen.Core.Data;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

public class AsInquiryService : IAsInquiryService
{
    private readonly AsRepository _repo;
    public AsInquiryService(AsRepository repo) { _repo = repo; }

    public Task<string> GetLatestNoticeTipAsync() => _repo.GetLatestNoticeTipAsync();
    public string GetLatestNoticeTip() => _repo.GetLatestNoticeTip();

    public Task<IReadOnlyList<As030Row>> GetBranchDbListAsync() => _repo.GetBranchDbListAsync();
    public IReadOnlyList<As030Row> GetBranchDbList() => _repo.GetBranchDbList();

    public Task<IReadOnlyList<As040Row>> GetBranchConn040Async() => _repo.GetBranchConn040Async();
    public IReadOnlyList<As040Row> GetBranchConn040() => _repo.GetBranchConn040();
}
