/*
 * Turns off painting of a control with the Win32 WM_SETREDRAW message during bulk changes, then
 * turns it back on and forces a full repaint. Suspend and Resume are called in pairs on the same
 * control. A per-control depth count in a static dictionary lets the calls nest, and a Disposed
 * handler drops entries for controls that go away while suspended.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SylaFen;

/// <summary>
/// 컨트롤 다시그리기(WM_SETREDRAW) 잠금.
/// 행 일괄 갱신 시 Suspend → 작업 → Resume 으로 깜빡임 제거.
/// </summary>
public static class RedrawLock
{
    const int WM_SETREDRAW = 11;
    const uint RDW_INVALIDATE = 0x0001, RDW_ERASE = 0x0004, RDW_ALLCHILDREN = 0x0080, RDW_UPDATENOW = 0x0100, RDW_FRAME = 0x0400;
    [DllImport("user32.dll", CharSet = CharSet.Auto)] static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    [DllImport("user32.dll")] static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);

    // 컨트롤별 중첩 깊이 — Suspend/Resume 이 중첩돼도 가장 바깥 Resume 에서만 다시 그림
    static readonly Dictionary<Control, int> _depth = new Dictionary<Control, int>();

    public static void Suspend(Control c)
    {
        if (c == null || c.IsDisposed || !c.IsHandleCreated) return;
        try
        {
            int d; _depth.TryGetValue(c, out d);
            // Only the first Suspend (depth 0) sends WM_SETREDRAW with wParam 0. The handler is
            // removed before it is added, so it stays attached once.
            if (d == 0) { SendMessage(c.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero); c.Disposed -= OnDisposed; c.Disposed += OnDisposed; }
            _depth[c] = d + 1;
        }
        catch (Exception ex) { ErrorLogger.Log("RedrawLock.Suspend", ex); }
    }

    public static void Resume(Control c)
    {
        if (c == null) return;
        try
        {
            int d;
            if (!_depth.TryGetValue(c, out d) || d <= 0) return;
            d--;
            // Example: two Suspend calls give depth 2. The first Resume stores 1 and returns; the
            // second reaches here with 0 and repaints.
            if (d > 0) { _depth[c] = d; return; }          // 아직 바깥 중첩 남음
            _depth.Remove(c);
            if (c.IsDisposed || !c.IsHandleCreated) return;
            SendMessage(c.Handle, WM_SETREDRAW, (IntPtr)1, IntPtr.Zero);
            // Turning redraw back on does not repaint by itself, so RedrawWindow invalidates and
            // immediately repaints the control, its children and its frame.
            RedrawWindow(c.Handle, IntPtr.Zero, IntPtr.Zero, RDW_INVALIDATE | RDW_ERASE | RDW_ALLCHILDREN | RDW_FRAME | RDW_UPDATENOW);
        }
        catch (Exception ex) { ErrorLogger.Log("RedrawLock.Resume", ex); }
    }

    static void OnDisposed(object? sender, EventArgs e)     // 닫힌 컨트롤은 더는 Resume 되지 않으므로 정리
    {
        var c = sender as Control;
        if (c != null) _depth.Remove(c);
    }
}
