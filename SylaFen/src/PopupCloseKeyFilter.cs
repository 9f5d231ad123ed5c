namespace SylaFen;

/// <summary>팝업(모달 창)은 어느 컨트롤에 포커스가 있어도 ESC 로 닫는다. 메인창·MDI 화면은 건드리지 않는다.</summary>
public sealed class PopupCloseKeyFilter : IMessageFilter
{
    private const int WM_KEYDOWN = 0x0100;

    public bool PreFilterMessage(ref Message m)
    {
        if (m.Msg != WM_KEYDOWN || (int)m.WParam != (int)Keys.Escape) return false;
        var f = Form.ActiveForm;
        if (f == null || f.IsMdiContainer || f.IsMdiChild || !f.Modal) return false;
        f.DialogResult = DialogResult.Cancel;
        f.Close();
        return true;
    }
}
