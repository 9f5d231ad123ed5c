/*
 * Derives from frmSALE008 to show a buyer view scoped by SalesScope.ForLogCust, attaches
 * BuyerTerms once the form is shown, and supplies no ledger program.
 */
using System;

namespace SylaFen {
    public class frmGA008 : frmSALE008 {
        public frmGA008() {
            Scope = SalesScope.ForLogCust();
        }

        protected override bool BuyerView {
            get {
                return true;
            }
        }

        protected override string OnlySort1 {
            get {
                if ( !UseBonsa ) return "";
                return null;                                               // 본사 데이터베이스일때는 구분항목 사용을 막지않음
            }
        }

        protected override void OnShown(EventArgs e) {
            // The base handling runs first, before BuyerTerms.Attach is applied to this form.
            base.OnShown(e);
            BuyerTerms.Attach(this);
        }

        /// <summary>
        /// Both ledger properties return no value: the id is null and the name is empty.
        /// </summary>
        protected override string LedgerProgId {
            get {
                return null;
            }
        }

        protected override string LedgerProgNm {
            get {
                return "";
            }
        }
    }
}
