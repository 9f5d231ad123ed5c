/*
 * This screen reuses the DN1200 slip-output screen for the logged-in customer. The constructor
 * sets the lock and hide flags from Scope.HasFixCust. Product searches are wrapped in price scopes
 * taken from the login sale grade. When a customer is fixed, WebCutoff.CheckOrder both gives the
 * lock reason and blocks saving.
 */
using System;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 자사매입 로그인 → 거래전표출력(DN1200). Scope=로그인 거래처, 단가/조직 입력 잠금, 시장사입=0가.
    /// </summary>
    public class frmGA1200 : frmDN1200
    {
        public frmGA1200()
        {
            Scope = SalesScope.ForLogCust();
            NoReceipt = true;
            LockConfirmed = true;
            HeaderDateOnly = false;
            FixSaleGb = "";
            // All these flags follow HasFixCust, so without a fixed customer none of these locks
            // or hides apply.
            FixJunNo1 = Scope.HasFixCust;
            LockDanga = Scope.HasFixCust;
            LockOrgCombos = Scope.HasFixCust;
            HideOrderCar = Scope.HasFixCust;
            HideExtHeader = Scope.HasFixCust; // 확장 헤더 숨김
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // BuyerTerms is attached only after the base OnShown has finished.
            BuyerTerms.Attach(this);
        }

        // 제품 검색 = 로그인 등급 단가 + 정렬1 없음.
        protected override JepumSearchResult SearchJepum(string kw, string custCd, string custMg, string dangb, bool masterFirstForCode)
        {
            // Both scopes stay active for the base search and are disposed in reverse order once
            // it returns.
            using (PopupPriceScope())
            using (JepumSearchHelper.UseSort1(""))
                return base.SearchJepum(kw, custCd, custMg, dangb, masterFirstForCode);
        }

        /// <summary>
        /// ScopePair keeps both scopes alive for the caller's using block and releases them in the
        /// same order as the nested usings above.
        /// </summary>
        protected override IDisposable SearchPriceScope() =>
            new ScopePair(PopupPriceScope(), JepumSearchHelper.UseSort1(""));

        private static IDisposable PopupPriceScope()
        {
            string grade = LogGrade();
            // For example, a login grade of "b " becomes "B", which selects price group B with
            // 판매단가. With no valid grade, the popup shows no price.
            if (grade.Length > 0) return JepumSearchHelper.UsePriceGroup(grade, "판매단가", true);
            return JepumSearchHelper.UseNoPrice();
        }

        // 로그인 판매등급(A~H 한 글자), 아니면 "".
        private static string LogGrade()
        {
            string grade = (AppGlobals.LogSaleGb ?? "").Trim().ToUpperInvariant();
            // For example, " c" passes as "C", while "AB", "Z" or an empty value all return "".
            if (grade.Length != 1 || "ABCDEFGH".IndexOf(grade[0]) < 0) return "";
            return grade;
        }

        protected override bool HideRefPrice1 => true;
        /// <summary>
        /// The second reference price stays hidden when the login has no valid grade or when the
        /// extended header is hidden.
        /// </summary>
        protected override bool HideRefPrice2 => LogGrade().Length == 0 || HideExtHeader;
        protected override string RefPriceGb2 => LogGrade();

        protected override bool ImportJepumAllowed(string jpcd) =>
            FrnJepum.AllowedFor(jpcd, Scope.FixCustCd);

        protected override bool BrowseOnEmptyF5 => true;

        protected override bool PrintWholeDay => Scope.HasFixCust;

        // 주문 마감이면 잠금 사유, 아니면 null.
        protected override string? ExtraLockReason(string acymd)
        {
            if (!Scope.HasFixCust) return null;
            // A failing cutoff lookup is logged and treated as no cutoff, so the slip stays
            // unlocked.
            try { return WebCutoff.CheckOrder(AppGlobals.SaupCd, acymd); }
            catch (System.Exception ex) { ErrorLogger.Log(nameof(frmGA1200) + ".ExtraLockReason", ex); return null; }
        }

        // 주문 마감이면 저장 막음.
        protected override bool ExtraSaveGate(string acymd)
        {
            if (!Scope.HasFixCust) return true;
            string? why;
            try { why = WebCutoff.CheckOrder(AppGlobals.SaupCd, acymd); }
            catch (System.Exception ex) { ErrorLogger.Log(nameof(frmGA1200) + ".ExtraSaveGate", ex); why = null; }
            // A null result means there is no cutoff; otherwise the reason is shown and saving is
            // refused.
            if (why == null) return true;
            MessageBox.Show(this, why, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }
        protected override bool ZeroPriceFor(string orgb) =>
            string.Equals((orgb ?? "").Trim(), "시장사입", System.StringComparison.Ordinal);

        private sealed class ScopePair : IDisposable
        {
            private readonly IDisposable _a;
            private readonly IDisposable _b;

            public ScopePair(IDisposable a, IDisposable b)
            {
                _a = a;
                _b = b;
            }

            public void Dispose()
            {
                // _b is disposed before _a, and a null member is skipped.
                _b?.Dispose();
                _a?.Dispose();
            }
        }
    }

    /// <summary>
    /// 제품 목록(JPLIST03) — 로그인 판매등급으로 등급 고정.
    /// </summary>
    public class frmGAJPLIST03 : frmJPLIST03
    {
        public frmGAJPLIST03()
        {
            // The grade is only trimmed here; it is not upper-cased or checked against A–H as
            // LogGrade does.
            FixGrade = (AppGlobals.LogSaleGb ?? "").Trim();
        }

        protected override string MenuTag => "FRMGAJPLIST03";
    }
}
