/*
 * A modal print dialog that lets the user choose paper orientation, all pages or a page range, and
 * a number of copies. The caller shows it and then reads Result and the value properties. Each of
 * the three buttons stores its Choice in Result and closes the form. Preview and Print both end
 * with DialogResult.OK, so only Result tells them apart. The two page boxes keep From no greater
 * than To. When showOrientation is false, the orientation row is hidden and the rest of the layout
 * moves up.
 */
using SylaFen.Core;

namespace SylaFen;

/// <summary>
/// 용지 방향 + 페이지 범위 + 매수를 한 번에 고르고 "미리보기 / 바로인쇄 / 취소" 로 결정하는 대화상자.
/// </summary>
public sealed class PrintChoiceDialog : Form
{
    public enum Choice { Cancel, Preview, Print }

    private readonly RadioButton _rdoPortrait, _rdoLandscape, _rdoAll, _rdoSome;
    private readonly NumericUpDown _numFrom, _numTo, _numCopies;

    /// <summary>
    /// Cancel is the enum's zero value, so closing from the title bar without a button leaves
    /// Result as Cancel.
    /// </summary>
    public Choice Result { get; private set; }
    public bool Landscape => _rdoLandscape.Checked;
    public bool SomePages => _rdoSome.Checked;
    /// <summary>
    /// FromPage and ToPage return the box values even when "전체" is chosen (both start at 1), so
    /// check SomePages before using them.
    /// </summary>
    public int FromPage => (int)_numFrom.Value;
    public int ToPage => (int)_numTo.Value;
    public int Copies => (int)_numCopies.Value;

    public PrintChoiceDialog(bool landscape, string title, bool showOrientation = true)
    {
        _rdoPortrait = new RadioButton();
        _rdoLandscape = new RadioButton();
        _rdoAll = new RadioButton();
        _rdoSome = new RadioButton();
        _numFrom = new NumericUpDown();
        _numTo = new NumericUpDown();
        _numCopies = new NumericUpDown();

        Text = string.IsNullOrWhiteSpace(title) ? "인쇄" : title;
        Font = new Font("굴림", 10F, FontStyle.Bold);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = false;
        MaximizeBox = false;
        ShowInTaskbar = false;
        KeyPreview = true;
        ClientSize = new Size(360, 228);
        BackColor = Color.FromArgb(240, 242, 248);

        // Builds a fixed 90×30 caption in the left column at x 18; only the y position changes
        // between rows.
        Label Cap(string t, int y) { var l = new Label { Text = t, AutoSize = false, TextAlign = ContentAlignment.MiddleLeft }; l.SetBounds(18, y, 90, 30); return l; }

        // 용지 방향
        var pnlOri = new Panel { BackColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
        pnlOri.SetBounds(110, 14, 232, 32);
        _rdoPortrait.Text = "세로";
        _rdoPortrait.SetBounds(16, 4, 70, 22);
        _rdoLandscape.Text = "가로";
        _rdoLandscape.SetBounds(116, 4, 70, 22);
        pnlOri.Controls.AddRange(new Control[] { _rdoPortrait, _rdoLandscape });
        // Exactly one of the two orientation radios is checked, taken from the landscape argument.
        _rdoLandscape.Checked = landscape;
        _rdoPortrait.Checked = !landscape;

        // 페이지 범위  칸에 들어가면 "페이지" 가 골라지고, "페이지" 를 골라야 칸이 켜진다
        foreach (var n in new[] { _numFrom, _numTo })
        {
            n.Minimum = 1;
            n.Maximum = 9999;
            n.Value = 1;
            n.TextAlign = HorizontalAlignment.Right;
            n.Enabled = false;
            // When a page box takes focus, the "페이지" radio is checked, and that radio's handler
            // enables both boxes.
            n.Enter += (s, e) => _rdoSome.Checked = true;
        }
        var pnlRange = new Panel { BackColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
        pnlRange.SetBounds(110, 54, 232, 62);
        _rdoAll.Text = "전체";
        _rdoAll.SetBounds(16, 4, 80, 22);
        _rdoAll.Checked = true;
        _rdoSome.Text = "페이지";
        _rdoSome.SetBounds(16, 32, 80, 22);
        _numFrom.SetBounds(98, 31, 50, 24);
        var lblTilde = new Label { Text = "~", AutoSize = false, TextAlign = ContentAlignment.MiddleCenter };
        lblTilde.SetBounds(150, 31, 20, 24);
        _numTo.SetBounds(172, 31, 50, 24);
        pnlRange.Controls.AddRange(new Control[] { _rdoAll, _rdoSome, _numFrom, lblTilde, _numTo });
        // The boxes are enabled only while "페이지" is chosen; switching back to "전체" disables them
        // but keeps their values.
        _rdoSome.CheckedChanged += (s, e) =>
        {
            _numFrom.Enabled = _rdoSome.Checked;
            _numTo.Enabled = _rdoSome.Checked;
        };
        // Raising From above To pulls To up with it: From 5 while To is 3 gives To 5. The nested
        // ValueChanged on _numTo then finds From ≤ To and stops, so the two handlers cannot loop.
        _numFrom.ValueChanged += (s, e) => { if (_numTo.Value < _numFrom.Value) _numTo.Value = _numFrom.Value; };
        // This is the mirror rule: lowering To below From pulls From down to match.
        _numTo.ValueChanged += (s, e) => { if (_numFrom.Value > _numTo.Value) _numFrom.Value = _numTo.Value; };

        // Copies are limited to 1–99 and start at 1.
        _numCopies.Minimum = 1;
        _numCopies.Maximum = 99;
        _numCopies.Value = 1;
        _numCopies.TextAlign = HorizontalAlignment.Right;
        _numCopies.SetBounds(110, 126, 70, 26);

        // 버튼
        Button Btn(string text, Color bg, int x, Choice c)
        {
            var b = new Button { Text = text, BackColor = bg, ForeColor = Color.White, FlatStyle = FlatStyle.Flat, Cursor = Cursors.Hand };
            b.FlatAppearance.BorderSize = 0;
            b.SetBounds(x, 172, 104, 38);
            // Result is set before Close so it is already valid when ShowDialog returns.
            b.Click += (s, e) => { Result = c; DialogResult = c == Choice.Cancel ? DialogResult.Cancel : DialogResult.OK; Close(); };
            return b;
        }
        var btnPreview = Btn("미리보기", Color.FromArgb(20, 90, 170), 14, Choice.Preview);
        var btnPrint = Btn("인쇄", Color.FromArgb(100, 110, 120), 128, Choice.Print);
        var btnCancel = Btn("취소", Color.FromArgb(150, 60, 50), 242, Choice.Cancel);
        var lblOri = Cap("용지 방향", 15);

        Controls.AddRange(new Control[]
        {
            lblOri, pnlOri, Cap("페이지", 55), pnlRange, Cap("매수", 124), _numCopies, btnPreview, btnPrint, btnCancel
        });
        // Enter runs Preview. Esc clicks the cancel button, which also sets Result to Cancel.
        AcceptButton = btnPreview;
        CancelButton = btnCancel;

        // 용지 방향을 묻지 않으면 그 줄을 숨기고 나머지를 위로 올린다
        if (!showOrientation)
        {
            lblOri.Visible = false;
            pnlOri.Visible = false;
            // Every other top-level control, including the three buttons, moves up 40 px, the gap
            // between the orientation row (y 14) and the page row (y 54). Children of pnlRange
            // move with their panel, and the client height drops from 228 to 188.
            foreach (Control c in Controls)
                if (!ReferenceEquals(c, lblOri) && !ReferenceEquals(c, pnlOri)) c.Top -= 40;
            ClientSize = new Size(ClientSize.Width, ClientSize.Height - 40);
        }
    }
}
