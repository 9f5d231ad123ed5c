/*
 * Four head-office (본사매입) forms reuse the frmGA003, GA004, GA006 and GA008 screens, with the
 * customer scope set to ForBonCust and UseBonsa switched on. Each form's OnLoad first calls
 * GamGuard.NotReady. When BonsaDb.CheckReady fails, NotReady queues the form's Close and returns
 * true, so base.OnLoad is skipped and the screen never loads.
 */
using System;
using System.Windows.Forms;

namespace SylaFen
{
    // 본사매입 화면 — UseBonsa=true 로 본사 DB 사용.

    internal static class GamGuard
    {
        /// <summary>본사 DB 준비 검사. 준비 안 됐으면 폼을 닫고 true.</summary>
        public static bool NotReady(Form f)
        {
            if (BonsaDb.CheckReady(f, "본사매입")) return false;
            // BeginInvoke posts Close to the message loop, so the form closes only after the
            // current OnLoad has returned, not in the middle of it.
            f.BeginInvoke(new Action(f.Close));
            return true;
        }
    }

    // 본사매입 GA003: 원장 화면은 FRMGAM004.
    public class frmGAM003 : frmGA003
    {
        /// <summary>
        /// Scope is set in the constructor so that it is already in place when OnLoad runs.
        /// </summary>
        public frmGAM003() { Scope = SalesScope.ForBonCust(); }
        protected override bool UseBonsa => true;
        protected override string LedgerProgId => "FRMGAM004";
        protected override void OnLoad(EventArgs e) { if (GamGuard.NotReady(this)) return; base.OnLoad(e); }
    }

    // 본사매입 GA004.
    public class frmGAM004 : frmGA004
    {
        public frmGAM004() { Scope = SalesScope.ForBonCust(); }
        protected override bool UseBonsa => true;
        protected override void OnLoad(EventArgs e) { if (GamGuard.NotReady(this)) return; base.OnLoad(e); }
    }

    // 본사매입 GA006.
    public class frmGAM006 : frmGA006
    {
        public frmGAM006() { Scope = SalesScope.ForBonCust(); }
        protected override bool UseBonsa => true;
        protected override void OnLoad(EventArgs e) { if (GamGuard.NotReady(this)) return; base.OnLoad(e); }
    }

    // 본사매입 GA008.
    public class frmGAM008 : frmGA008
    {
        public frmGAM008() { Scope = SalesScope.ForBonCust(); }
        protected override bool UseBonsa => true;
        protected override void OnLoad(EventArgs e) { if (GamGuard.NotReady(this)) return; base.OnLoad(e); }
    }
}
