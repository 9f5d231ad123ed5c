/*
 * Edits settings stored on this PC for each sale document type: which form code is used, which
 * paper kind is used, and the X/Y print offset in mm for a form. The first combo lists
 * SaleDocForms.Types. Changing it refills the form and kind combos. Selecting a form loads its
 * saved offset into the number boxes. In both the form and kind combos, item 0 means "follow the
 * company setting" and is saved as an empty string. Nothing is written until Save is pressed.
 */
using SylaFen.Core;

namespace SylaFen;

/// <summary>
/// 문서 종류마다 이 컴퓨터의 프린터 용지 특성에 맞는
/// 양식·용지 종류(1 그림양식 / 2 전산폼지)·여백보정을 고른다(운영설정의 기본값은 그대로 둔다).
/// </summary>
public class PrintOffsetDialog : Form
{
    /// <summary>
    /// While true, SaveCur returns at once, so writing loaded offsets into the number boxes can
    /// never count as a save.
    /// </summary>
    private bool _loading;

    private readonly ComboBox _cboType = new();
    private readonly ComboBox _cboForm = new();
    private readonly ComboBox _cboKind = new();
    /// <summary>
    /// Offsets are in mm, range −20 to 20, with 0.5 steps and one decimal place.
    /// </summary>
    private readonly NumericUpDown _numX = new();
    private readonly NumericUpDown _numY = new();

    public PrintOffsetDialog(string? type = null)
    {
        Text = "이 PC 양식·용지·여백보정";
        Font = new Font("굴림", 9F, FontStyle.Bold);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MinimizeBox = false;
        MaximizeBox = false;
        ShowInTaskbar = false;
        ClientSize = new Size(420, 268);
        BackColor = Color.FromArgb(240, 242, 248);

        var lbl = new Label
        {
            Text = "고른 양식·용지·여백이 이 PC 에만 저장됩니다 ('업체 기본 따름' = 운영설정 값).  단위 mm, 오른쪽·아래 = +  /  왼쪽·위 = −",
            AutoSize = false,
            ForeColor = Color.FromArgb(60, 70, 90),
            Font = new Font("굴림", 9F)
        };
        lbl.SetBounds(14, 10, 392, 34);
        AddRow("출력 문서", _cboType, 50);
        AddRow("양식", _cboForm, 82);
        AddRow("용지", _cboKind, 114);
        AddRow("좌우(X) mm", _numX, 146);
        AddRow("상단(Y) mm", _numY, 178);
        _cboType.DropDownStyle = ComboBoxStyle.DropDownList;
        _cboForm.DropDownStyle = ComboBoxStyle.DropDownList;
        _cboKind.DropDownStyle = ComboBoxStyle.DropDownList;
        foreach (var n in new[] { _numX, _numY })
        {
            n.DecimalPlaces = 1;
            n.Increment = 0.5M;
            n.Minimum = -20;
            n.Maximum = 20;
            n.TextAlign = HorizontalAlignment.Right;
        }

        var btnSave = new Button { Text = "저장", BackColor = Color.FromArgb(20, 40, 120), ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
        btnSave.SetBounds(226, 224, 88, 30);
        btnSave.Click += (s, e) => SaveCur(true);
        var btnClose = new Button { Text = "닫기" };
        btnClose.SetBounds(320, 224, 88, 30);
        btnClose.Click += (s, e) => Close();
        Controls.AddRange(new Control[] { lbl, btnSave, btnClose });
        CancelButton = btnClose;

        // The combo index equals the index into SaleDocForms.Types, and CurType depends on this.
        foreach (var t in SaleDocForms.Types)
            _cboType.Items.Add(t.Name);
        // Forms are filled first; setting their SelectedIndex fires LoadCur for the new type. The
        // kind list is filled after that.
        _cboType.SelectedIndexChanged += (s, e) =>
        {
            FillForms();
            FillKinds();
        };
        _cboForm.SelectedIndexChanged += (s, e) => LoadCur();

        // The starting index is the last case-insensitive Key match for the type argument, or 0 if
        // none matches (also when type is null). Setting SelectedIndex fires the handler above,
        // which fills the other combos.
        var start = 0;
        for (var i = 0; i < SaleDocForms.Types.Length; i++)
            if (string.Equals(SaleDocForms.Types[i].Key, type, StringComparison.OrdinalIgnoreCase)) start = i;
        _cboType.SelectedIndex = start;
    }

    private void AddRow(string cap, Control c, int y)
    {
        var lbl = new Label { Text = cap, AutoSize = false, TextAlign = ContentAlignment.MiddleLeft };
        lbl.SetBounds(14, y, 96, 26);
        // The field sits 2 px below the top of its 26 px caption row.
        c.SetBounds(112, y + 2, 296, 24);
        Controls.Add(lbl);
        Controls.Add(c);
    }

    private SaleDocForms.DocType? CurType()
    {
        var i = _cboType.SelectedIndex;
        // Returns null when nothing is selected.
        return i < 0 || i >= SaleDocForms.Types.Length ? null : SaleDocForms.Types[i];
    }

    /// <summary>콤보에서 고른 양식 번호, 첫 항목(업체 기본)이면 "".</summary>
    private string PcCode()
    {
        var t = CurType();
        var i = _cboForm.SelectedIndex;
        // Combo index i maps to t.Forms[i - 1] because item 0 is the company default; index 2, for
        // example, gives Forms[1].Code.
        return t == null || i < 1 || i > t.Forms.Length ? "" : t.Forms[i - 1].Code;
    }

    /// <summary>콤보에서 고른 양식 번호 — 업체 기본이면 운영설정 값으로 푼다.</summary>
    private string CurCode()
    {
        var t = CurType();
        if (t == null || _cboForm.SelectedIndex < 0) return "";
        var pc = PcCode();
        // An empty result, meaning no type or form is selected, makes LoadCur and SaveCur do
        // nothing.
        return pc.Length > 0 ? pc : SaleDocForms.CompanyForm(t.Key);
    }

    private void FillForms()
    {
        var t = CurType();
        _cboForm.Items.Clear();
        if (t == null) return;
        var company = SaleDocForms.CompanyForm(t.Key);
        _cboForm.Items.Add("업체 기본 따름 — 운영설정 " + company + "번 " + SaleDocForms.Find(t.Key, company)?.Title);
        var pc = SaleDocForms.PcForm(t.Key);
        var sel = 0;
        for (var i = 0; i < t.Forms.Length; i++)
        {
            _cboForm.Items.Add(t.Forms[i].Code + "  " + t.Forms[i].Title + "  (이 PC 전용)");
            // The PC's saved form is preselected. If that code is empty or not in the list,
            // selection stays at 0, the company default.
            if (t.Forms[i].Code == pc) sel = i + 1;
        }
        _cboForm.SelectedIndex = sel;
    }

    private void FillKinds()
    {
        var t = CurType();
        _cboKind.Items.Clear();
        if (t == null) return;
        _cboKind.Items.Add("업체 기본 따름 — 운영설정 " + SaleDocForms.KindName(SaleDocForms.CompanyKind(t.Key)));
        _cboKind.Items.Add("1  그림양식 (백지·미리보기)  (이 PC 전용)");
        _cboKind.Items.Add("2  전산폼지 (바로인쇄)  (이 PC 전용)");
        var pc = SaleDocForms.PcKind(t.Key);
        // Stored kind "1" or "2" selects item 1 or 2; any other value selects 0, the company
        // default.
        _cboKind.SelectedIndex = pc == "1" ? 1 : pc == "2" ? 2 : 0;
    }

    private void LoadCur()
    {
        var t = CurType();
        var code = CurCode();
        // With no code resolved, the number boxes keep their previous values.
        if (t == null || code.Length == 0) return;
        SaleDocForms.GetOffsetMm(t.Key, code, out var x, out var y);
        _loading = true;
        // Assigning a value outside −20 to 20 makes NumericUpDown throw
        // ArgumentOutOfRangeException.
        _numX.Value = x;
        _numY.Value = y;
        _loading = false;
    }

    private void SaveCur(bool msg)
    {
        if (_loading) return;
        var t = CurType();
        var code = CurCode();
        if (t == null || code.Length == 0) return;
        // The offset is saved under the resolved code, which may be the company's form, and is
        // written before the form and kind choices. If it fails, nothing else is saved.
        if (!SaleDocForms.SaveOffsetMm(t.Key, code, _numX.Value, _numY.Value))
        {
            MessageBox.Show("여백보정 저장에 실패했습니다.", Text);
            return;
        }
        // Kind combo items 1 and 2 store "1" or "2"; item 0 stores "", meaning follow the company
        // setting.
        var kind = _cboKind.SelectedIndex == 1 ? "1" : _cboKind.SelectedIndex == 2 ? "2" : "";
        // Because || short-circuits, the kind is not saved if saving the form code fails.
        if (!SaleDocForms.SavePcForm(t.Key, PcCode()) || !SaleDocForms.SavePcKind(t.Key, kind))
        {
            MessageBox.Show("사용 양식·용지 저장에 실패했습니다.", Text);
            return;
        }
        if (msg)
            MessageBox.Show($"이 PC 에 저장했습니다.\r\n{t.Name} 사용 양식 = {code}번{(PcCode().Length == 0 ? " (업체 기본)" : "")},  용지 = {SaleDocForms.KindName(SaleDocForms.KindOf(t.Key))}{(kind.Length == 0 ? " (업체 기본)" : "")}" + $"\r\n여백보정 좌우 {_numX.Value:0.0} / 상단 {_numY.Value:0.0} mm",
                Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
}
