/*
 * Specializes frmSALE006 with a ForLogCust scope and buyer view, attaching BuyerTerms once the
 * form is shown.
 */
using System;

namespace SylaFen;

public class frmGA006 : frmSALE006
{
    public frmGA006() { Scope = SalesScope.ForLogCust(); }

    protected override bool BuyerView => true;
    protected override string OnlySort1 => UseBonsa ? null : "";

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        // Runs after base.OnShown, so the base form's own shown handling finishes first.
        BuyerTerms.Attach(this);
    }
}
