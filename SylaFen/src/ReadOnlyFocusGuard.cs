using System.Drawing;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>
/// 읽기전용(ReadOnly) 입력칸에 탭/엔터로 포커스가 들어가지 않도록 하고,
/// 편집 가능 칸(흰색) ↔ 잠김 칸(연회색)을 색으로 구분합니다.
/// </summary>
/// <remarks>
/// 적용   : ReadOnlyFocusGuard.Attach(form);  → 폼의 모든 TextBox 를 훑어 ReadOnly 칸에 TabStop=false + 색 부여
/// 도중추가: ReadOnlyFocusGuard.Attach(패널); → 새로 만든 Control 에도 재적용 (멱등)
/// </remarks>
public static class ReadOnlyFocusGuard
{
    /// <summary>잠김 칸 배경(연회색)</summary>
    public static readonly Color LockedBack = Color.FromArgb(238, 240, 246);
    /// <summary>입력 가능 칸 배경(흰색)</summary>
    public static readonly Color EditableBack = Color.White;

    // 이동 재귀 방지
    [ThreadStatic] private static bool _moving;

    // ─────────── 공개 진입점 ───────────

    public static void Attach(Control root)
    {
        // Any exception during the walk is logged, not thrown, so a form still opens if coloring
        // fails.
        if (root == null) return;
        try { Walk(root); }
        catch (Exception ex) { ErrorLogger.Log("ReadOnlyFocusGuard.Attach", ex); }
    }

    private static void Walk(Control parent)
    {
        foreach (Control c in parent.Controls)
        {
            // 그리드는 자체 키 처리가 있으므로 건드리지 않음 (셀 이동 보호)
            if (c is DataGridView) continue;

            if (IsInput(c))
            {
                // TabStop is only ever cleared here, never restored for editable boxes;
                // OnReadOnlyChanged handles later changes.
                if (IsLocked(c)) c.TabStop = false;   // 읽기전용 칸은 Tab 순회에서 제외
                ApplyColor(c);

                // Detach-then-attach makes repeated Attach calls on the same controls idempotent.
                c.Enter -= OnEnter;                   // 폼이 여러 번 호출돼도 중복 방지
                c.Enter += OnEnter;

                c.EnabledChanged -= OnStateChanged;   // 비활성칸은 회색으로
                c.EnabledChanged += OnStateChanged;

                if (c is TextBoxBase tb)              // ReadOnly 가 코드/SetLocked 로 바뀌면 즉시 색/탭 갱신
                { tb.ReadOnlyChanged -= OnReadOnlyChanged; tb.ReadOnlyChanged += OnReadOnlyChanged; }
            }

            // ComboBox: 비활성(Enabled=false) 일 때 회색 (ReadOnly 속성은 없음)
            if (c is ComboBox cb)
            {
                if (!cb.Enabled) cb.BackColor = LockedBack;
                cb.EnabledChanged -= OnComboEnabledChanged;
                cb.EnabledChanged += OnComboEnabledChanged;
            }

            // Recurses into panels and group boxes but never into a DataGridView, skipped above.
            if (c.HasChildren) Walk(c);
        }
    }

    // ─────────── 판별/색칠 ───────────

    private static bool IsInput(Control c)
        => c is TextBoxBase || c is NumericUpDown;

    private static bool IsLocked(Control c)
    {
        if (c is TextBoxBase tb) return tb.ReadOnly;
        // NumericUpDown's ReadOnly is read via UpDownBase.
        if (c is NumericUpDown nud) return ((UpDownBase)nud).ReadOnly;
        return false;
    }

    private static void ApplyColor(Control c)
    {
        Color wanted = (IsLocked(c) || !c.Enabled) ? LockedBack : EditableBack;
        // Assigning only on change avoids a needless repaint.
        if (c.BackColor != wanted) c.BackColor = wanted;
    }

    private static void OnReadOnlyChanged(object? sender, EventArgs e)
    {
        // Unlike Walk, this also turns TabStop back on when a box becomes editable.
        if (sender is TextBoxBase tb) { tb.TabStop = !tb.ReadOnly; ApplyColor(tb); }
    }

    private static void OnStateChanged(object? sender, EventArgs e)
    {
        if (sender is Control c) ApplyColor(c);
    }

    private static void OnComboEnabledChanged(object? sender, EventArgs e)
    {
        if (sender is ComboBox cb) cb.BackColor = cb.Enabled ? EditableBack : LockedBack;
    }

    // ─────────── 핵심: 포커스가 잠긴 칸으로 들어오면 방향대로 다음 칸으로 이동 ───────────

    private static void OnEnter(object? sender, EventArgs e)
    {
        // Set while the deferred loop runs, so Enter events raised by its own SelectNextControl
        // calls do not start another move.
        if (_moving) return;
        if (!(sender is Control c) || !IsLocked(c)) return;   // 잠기지 않은 칸은 정상 포커스
        Form? form = c.FindForm();
        if (form == null) return;

        // Shift held at entry is taken to mean Shift+Tab, so skipping continues backwards.
        bool back = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;

        // 포커스 이벤트 처리 도중에 SelectNextControl 을 바로 호출하면 액티브 윈도우/예외 문제가 생기므로
        // 한 틱 뒤(BeginInvoke)에 이동한다.
        form.BeginInvoke(new Action(() =>
        {
            // By the time the posted call runs, the user may already have clicked elsewhere; then
            // nothing moves.
            if (!c.Focused && !c.ContainsFocus) return;   // 이동 대상 칸이 이미 벗어남

            _moving = true;
            try
            {
                Control? from = c;
                // 잠긴 칸을 건너뛰고, 실제로 포커스가 가능한 편집칸을 만날 때까지 (Shift+Tab=이전/Tab=다음, 진행 방향 유지)
                for (int i = 0; i < 200; i++)
                {
                    if (!form.SelectNextControl(from, !back, true, true, true))
                        break;                            // 더 이상 이동 대상 없음 → 포커스는 잠김 칸에 남음

                    Control? nxt = form.ActiveControl;
                    while (nxt is ContainerControl cc && cc.ActiveControl != null) nxt = cc.ActiveControl;

                    // Stops at the first editable or non-input control, or on wrapping back to the
                    // starting box.
                    if (nxt == null || nxt == c || !IsInput(nxt) || !IsLocked(nxt))
                        break;                            // 도달 완료
                    from = nxt;                           // 잠긴 칸 건너뜀 → 계속 진행
                }
            }
            catch (Exception ex) { ErrorLogger.Log("ReadOnlyFocusGuard.OnEnter", ex); }
            finally { _moving = false; }
        }));
    }
}
