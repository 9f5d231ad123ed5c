/*
 * Describes which customers a sales screen may read or write: either those carrying an assigned
 * employee code in the customer master, or one fixed customer. Factory methods build the scope
 * from the login settings. Screens then use Allows or Check for single customers, Apply for query
 * objects, and SqlCustIn or SqlCustSearch to add matching SQL conditions. An Invalid scope carries
 * the placeholder customer "-", so it is not None and it rejects every customer.
 */
using System;
using System.Windows.Forms;

namespace SylaFen
{
    /// <summary>
    /// 영업 화면의 조회·입력 범위 — 담당사원(Sacd) 또는 고정 거래처(FixCustCd).
    /// </summary>
    public sealed class SalesScope
    {
        /// <summary>
        /// Both codes are null, so IsNone is true and Allows passes every customer.
        /// </summary>
        public static readonly SalesScope None = new SalesScope(null, null, null, "");

        public string Sacd { get; }
        public string FixCustCd { get; }
        public string FixCustNm { get; }
        public string Caption { get; }

        private SalesScope(string sacd, string fixCustCd, string fixCustNm, string caption)
        {
            Sacd = sacd;
            FixCustCd = fixCustCd;
            FixCustNm = fixCustNm;
            Caption = caption ?? "";
        }

        public bool HasSacd => Sacd != null;
        public bool HasFixCust => FixCustCd != null;
        public bool IsNone => !HasSacd && !HasFixCust;

        /// <summary>범위가 필요하지만 지정이 안 된 상태 — 모두 거부.</summary>
        public bool Invalid { get; private set; }

        public static SalesScope ForSawon()
        {
            // Current is null for an administrator, which gives None, and "-" when there is no
            // employee code, which matches no customer.
            string sa = SawonScope.Current;
            if (sa == null) return None;
            return new SalesScope(sa, null, null, "담당사원: " + SawonScope.EmpLabel);
        }

        public static SalesScope ForUser()
        {
            // LogScope 2 gets the franchise caption, 1 gets the ordinary employee scope and any
            // other value gets no restriction.
            if (AppGlobals.LogScope == 2)
            {
                string sa = SawonScope.Current;
                return sa != null ? new SalesScope(sa, null, null, "프렌차이즈 담당: " + SawonScope.EmpLabel) : None;
            }
            if (AppGlobals.LogScope != 1) return None;
            return ForSawon();
        }

        public static SalesScope ForLogCust()
        {
            string cd = (AppGlobals.LogCustCd ?? "").Trim();
            string nm = (AppGlobals.LogCustNm ?? "").Trim();
            // With no login customer, an administrator is unrestricted and anyone else gets an
            // Invalid scope.
            if (cd.Length == 0)
            {
                if (SawonScope.IsAdmin) return None;
                return new SalesScope(null, "-", "", "거래처: (지정 안 됨)") { Invalid = true };
            }
            return new SalesScope(null, cd, nm, "거래처: " + (nm.Length > 0 ? nm + "(" + cd + ")" : cd));
        }

        public static SalesScope ForBonCust()
        {
            // Without a head-office setup the scope is Invalid, and DenyMessage reports
            // BonsaDb.Error because the caption starts with 본사코드.
            if (!BonsaDb.IsConfigured)
                return new SalesScope(null, "-", "", "본사코드: (지정 안 됨)") { Invalid = true };
            string cd = BonsaDb.CustCd;
            string nm = BonsaDb.CustNm;
            return new SalesScope(null, cd, nm, "본사코드: " + (nm.Length > 0 ? nm + "(" + cd + ")" : cd));
        }

        public bool Allows(string custCd)
        {
            // Checks run in this order: unrestricted, invalid, blank code, fixed-customer match
            // ignoring case, then a database ownership query for the employee code.
            if (IsNone) return true;
            if (Invalid) return false;
            custCd = (custCd ?? "").Trim();
            if (custCd.Length == 0) return false;
            if (HasFixCust && !string.Equals(custCd, FixCustCd, StringComparison.OrdinalIgnoreCase)) return false;
            if (HasSacd && !SawonScope.Owns(custCd, null, Sacd)) return false;
            return true;
        }

        public string DenyMessage
        {
            get
            {
                if (HasFixCust)
                {
                    if (!Invalid) return "로그인 거래처(" + FixCustCd + ") 자료만 다룰 수 있습니다.";
                    // Invalid scopes pick their message by caption prefix, so the captions set by
                    // the two Invalid factories must keep their prefixes.
                    return Caption.StartsWith("본사코드")
                        ? BonsaDb.Error
                        : "로그인 사원에 거래처가 지정되어 있지 않습니다.(사원등록의 거래처)";
                }
                // Employee scopes word the message according to the login type.
                return AppGlobals.LogScope == 2
                    ? "본인이 프렌차이즈 담당인 거래처가 아닙니다. 담당 거래처만 다룰 수 있습니다."
                    : "본인 담당 매출처가 아닙니다. 담당 거래처만 다룰 수 있습니다.";
            }
        }

        public bool Check(string custCd, IWin32Window owner, string caption = null)
        {
            if (Allows(custCd)) return true;
            MessageBox.Show(owner, DenyMessage, string.IsNullOrEmpty(caption) ? "확인" : caption,
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        /// <summary>부제목 뒤에 범위 표시를 붙인다.</summary>
        public string AppendTo(string sub)
        {
            // Sub text and caption are joined by three spaces, and a blank sub returns the caption
            // alone.
            if (IsNone || Caption.Length == 0) return sub;
            sub = (sub ?? "").Trim();
            return sub.Length != 0 ? sub + "   " + Caption : Caption;
        }

        /// <summary>고정 거래처면 거래처 입력칸을 잠그고 선택 버튼을 숨긴다.</summary>
        public void LockCustInputs(TextBox nameBox, TextBox codeBox, params Control[] pickers)
        {
            if (!HasFixCust) return;
            if (nameBox != null)
            {
                nameBox.Text = FixCustNm ?? "";
                nameBox.ReadOnly = true;
                nameBox.TabStop = false;
            }
            if (codeBox != null)
            {
                // An Invalid scope leaves the code box empty instead of showing the "-"
                // placeholder.
                codeBox.Text = Invalid ? "" : FixCustCd;
                codeBox.ReadOnly = true;
                codeBox.TabStop = false;
            }
            if (pickers != null)
                foreach (var c in pickers)
                    if (c != null) { c.Enabled = false; c.Visible = false; }
        }

        public bool SameAs(SalesScope other)
        {
            // A null other counts as equal only to an unrestricted scope; Caption and Invalid are
            // not compared.
            if (other == null) return IsNone;
            return string.Equals(Sacd, other.Sacd) && string.Equals(FixCustCd, other.FixCustCd);
        }

        public bool Apply(SylaFen.Core.Models.LedgerQuery q, IWin32Window owner, string caption = null)
        {
            // Writes the fixed customer and employee code into the query, then checks the
            // resulting customer. A query with no customer is not checked here.
            if (q == null || IsNone) return true;
            if (Invalid)
            {
                MessageBox.Show(owner, DenyMessage, string.IsNullOrEmpty(caption) ? "확인" : caption,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (HasFixCust) q.CustCd = FixCustCd;
            if (HasSacd) q.Sacd = Sacd;
            return string.IsNullOrEmpty(q.CustCd) || Check(q.CustCd, owner, caption);
        }

        /// <summary>
        /// Same steps as the LedgerQuery overload, applied to a SalesQuery.
        /// </summary>
        public bool Apply(SylaFen.Core.Models.SalesQuery q, IWin32Window owner, string caption = null)
        {
            if (q == null || IsNone) return true;
            if (Invalid)
            {
                MessageBox.Show(owner, DenyMessage, string.IsNullOrEmpty(caption) ? "확인" : caption,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (HasFixCust) q.CustCd = FixCustCd;
            if (HasSacd) q.Sacd = Sacd;
            return string.IsNullOrEmpty(q.CustCd) || Check(q.CustCd, owner, caption);
        }

        /// <summary>담당 거래처 IN 조건(@ScopeSa 파라미터 필요).</summary>
        public string SqlCustIn(string custCol, string saupExpr)
        {
            if (!HasSacd) return "";
            // The column and site expression go into the SQL text as given; only the employee code
            // goes through @ScopeSa, which the caller must bind.
            return " AND " + custCol + " IN (SELECT custcd_030 FROM WJ030 WHERE saup_030=" + saupExpr
                + " AND " + SylaFen.Core.Data.ScopeCol.Sacd + "=@ScopeSa) ";
        }

        /// <summary>거래처 검색용 담당 조건(@ScopeSa 파라미터 필요).</summary>
        public string SqlCustSearch =>
            HasSacd ? " AND " + SylaFen.Core.Data.ScopeCol.Sacd + "=@ScopeSa AND stop_030 <> '중단' " : "";

        /// <summary>
        /// A fixed customer always replaces what was typed.
        /// </summary>
        public string CustFor(string inputCustCd) => HasFixCust ? FixCustCd : inputCustCd;
    }
}
