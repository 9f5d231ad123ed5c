namespace SylaFen;

/// <summary>메뉴에 있으나 아직 화면이 없는 프로그램: 프로그램 ID 와 이름만 보여 준다.</summary>
public class frmPlaceholder : Form
{
    public frmPlaceholder(string progId, string progNm)
    {
        Text = progNm;
        ClientSize = new Size(480, 200);
        Controls.Add(new Label
        {
            Dock = DockStyle.Fill,
            TextAlign = ContentAlignment.MiddleCenter,
            Font = new Font("맑은 고딕", 11f),
            Text = $"[{progId}] {progNm}" + Environment.NewLine + Environment.NewLine + "준비 중인 화면입니다.",
        });
    }
}
