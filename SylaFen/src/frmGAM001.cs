using System;

namespace SylaFen
{
    // 본사매입(FRMGAM001) — 로그인 거래처 고정, 본사 DB.
    public class frmGAM001 : frmGA001 { public frmGAM001() { FixLogCust = true; } protected override bool UseBonsa => true; protected override void OnLoad(EventArgs e) { if (GamGuard.NotReady(this)) return; base.OnLoad(e); } protected override void OnShown(EventArgs e) { base.OnShown(e); BuyerTerms.Attach(this); } }

    // 본사매입(FRMGAM005) — 로그인 거래처 고정, 본사 DB.
    public class frmGAM005 : frmGA005 { public frmGAM005() { FixLogCust = true; } protected override bool UseBonsa => true; protected override void OnLoad(EventArgs e) { if (GamGuard.NotReady(this)) return; base.OnLoad(e); } protected override void OnShown(EventArgs e) { base.OnShown(e); BuyerTerms.Attach(this); } }

    // 본사매입(FRMGAM009) — 로그인 거래처 고정, 본사 DB.
    public class frmGAM009 : frmGA009 { public frmGAM009() { FixLogCust = true; } protected override bool UseBonsa => true; protected override void OnLoad(EventArgs e) { if (GamGuard.NotReady(this)) return; base.OnLoad(e); } protected override void OnShown(EventArgs e) { base.OnShown(e); BuyerTerms.Attach(this); } }
}
