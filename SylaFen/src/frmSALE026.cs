/*
 * Runs the inherited annual product-sales screen for the current site and the user's SalesScope.
 * After load the customer boxes are handed to Scope.LockCustInputs, customer lookups are limited
 * to Scope.Sacd, and each query passes through Scope.Apply before any rows are fetched.
 */
using System;
using System.Collections.Generic;
using SylaFen.Core.Models;

namespace SylaFen
{
    /// <summary>
    /// frmSALE026.cs — 년간품목매출현황
    /// 조회 (SalesService.GetAnnualByProduct /
    /// QuatafenApiClient.GetSaleAnnualByProductAsync), 차량용 frmCARSALE026 과 같은 화면에
    /// 본 사업장·담당 범위(SalesScope)로 조회한다.
    /// </summary>
    public class frmSALE026 : frmCARSALE026
    {
        internal SalesScope Scope { get; set; } = SalesScope.ForUser();

        public frmSALE026() { Tag = "FRMSALE026"; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, so it acts on txtCust and txtCode once the base load
            // handling is done.
            Scope.LockCustInputs(txtCust, txtCode);
        }

        protected override void DoCustSearch()
        {
            // When the scope has a fixed customer, the search is skipped and that customer stays
            // in place.
            if (Scope.HasFixCust) return;
            base.DoCustSearch();
        }

        protected override CarCustResult FindCust(string nm) =>
            CustSearchHelper.Search(nm, "매출처", "", this, null, Scope.Sacd) is { } r
                ? new CarCustResult { Code = r.CustCd, Name = r.Sangho } : null;

        protected override string DbSaup => AppGlobals.SaupCd;

        protected override IReadOnlyList<AnnualSaleRow> FetchRows(LedgerQuery q)
        {
            // If Apply returns false, null is returned and nothing is fetched.
            if (!Scope.Apply(q, this, Text)) return null;
            // Uses the Web API when logged in and the local database otherwise; both calls block
            // until the rows arrive.
            return QuatafenApiClient.Instance.IsLoggedIn
                ? QuatafenApiClient.Instance.GetSaleAnnualByProductAsync(q).GetAwaiter().GetResult()
                : new SylaFen.Core.Services.SalesService(
                        new SylaFen.Core.Data.SalesRepository(
                            (SylaFen.Core.Data.IDbConnectionProvider)WinFormsDbConnectionProvider.Instance))
                      .GetAnnualByProduct(q);
        }
    }
}
