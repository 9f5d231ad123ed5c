using System.Collections.Generic;
using System.Threading.Tasks;
using SylaFen.Core.Models;

namespace SylaFen.Core.Services;

/// <summary>
/// A/S notices and the branch database connection lists (AS030 and AS040), each as an async and
/// blocking pair.
/// </summary>
public interface IAsInquiryService
{
    Task<string> GetLatestNoticeTipAsync();
    string GetLatestNoticeTip();
    Task<IReadOnlyList<As030Row>> GetBranchDbListAsync();
    IReadOnlyList<As030Row> GetBranchDbList();
    Task<IReadOnlyList<As040Row>> GetBranchConn040Async();
    IReadOnlyList<As040Row> GetBranchConn040();
}
