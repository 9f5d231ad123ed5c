/*
 * Reuses the whole move-ledger screen under its own id, title and registry key, changing only the
 * data source to the by-location query.
 */
using System.Collections.Generic;
using SylaFen.Core.Models;

namespace SylaFen;

/// <summary>이동원장(제품, 장소별) (MOVE002) — frmMOVE001 의 화면으로 MoveService.GetMoveLedgerByLocation 조회.</summary>
public class frmMOVE002 : frmMOVE001
{
    public frmMOVE002() : base("FRMMOVE002", "이동원장(제품, 장소별)") { }

    /// <summary>
    /// Same login switch as the base Fetch; a null API result becomes an empty list.
    /// </summary>
    protected override IReadOnlyList<MoveLedgerRow> Fetch(LedgerQuery q) =>
        QuatafenApiClient.Instance.IsLoggedIn
            ? QuatafenApiClient.Instance.GetMoveLedgerByLocationAsync(q).GetAwaiter().GetResult() ?? new List<MoveLedgerRow>()
            : new SylaFen.Core.Services.MoveService(
                new SylaFen.Core.Data.MoveRepository(SylaFen.WinFormsDbConnectionProvider.Instance)).GetMoveLedgerByLocation(q);
}
