/*
 * Holds the program-wide font settings in static properties, read from and saved to a per-user
 * registry key, and pushes them onto control trees. Load overwrites only the values present in the
 * registry and then drops the cached grid fonts; each setter changes its property and writes it to
 * the registry at once. Apply walks a control and its children replacing fonts, then hands the
 * root to GridRowHeight.Apply. Grid fonts are cached per style, so the cache is cleared whenever
 * the name or size can change.
 */
using Microsoft.Win32;

namespace SylaFen;

/// <summary>
/// 프로그램 글꼴(환경설정): 글씨체·크기·굵게, 글씨만 변경 모드, 그리드 행높이.
/// 레지스트리 HKCU\SOFTWARE\QUATAFEN\SETTINGS 에 저장. 기본값은 환경설정의 [기본값]과 같다(굴림 10pt 굵게).
/// </summary>
public static class AppFontManager
{
    private const string REG_KEY = @"SOFTWARE\QUATAFEN\SETTINGS";
    /// <summary>
    /// Fonts here are shared by every grid that asks for the same style; they are built from the
    /// name and size current at first request.
    /// </summary>
    private static readonly Dictionary<FontStyle, Font> _gridFonts = new();
    private static string[]? _fontNames;

    public static string FontName { get; private set; } = "굴림";
    public static float FontSize { get; private set; } = 10f;
    public static bool FontBold { get; private set; } = true;
    /// <summary>폼/컨트롤 크기 고정 (글씨만 변경).</summary>
    public static bool FontOnlyMode { get; private set; } = true;
    /// <summary>그리드 행높이. 0 = 화면별 기본.</summary>
    public static int GridRowHeight { get; private set; }

    /// <summary>설치된 글씨체 이름(비어 있지 않음).</summary>
    public static string[] FontNames
    {
        get
        {
            if (_fontNames == null)
            {
                // If enumeration throws or returns nothing, the list falls back to the current
                // font name so it is never empty; the result is computed once and then reused.
                try { _fontNames = FontFamily.Families.Select(f => f.Name).ToArray(); }
                catch { _fontNames = Array.Empty<string>(); }
                if (_fontNames.Length == 0) _fontNames = new[] { FontName };
            }
            return _fontNames;
        }
    }

    /// <summary>그리드 글꼴(현재 글씨체·크기에 주어진 스타일).</summary>
    public static Font GridRowFont(FontStyle style)
    {
        lock (_gridFonts)
        {
            if (!_gridFonts.TryGetValue(style, out var f))
                _gridFonts[style] = f = new Font(FontName, FontSize, style);
            return f;
        }
    }

    public static void Load()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(REG_KEY);
            if (key == null) return;
            FontName = key.GetValue("FontName") as string ?? FontName;
            // The size is parsed with the invariant culture, matching Save, so "10.5" reads back
            // the same on a machine that uses a decimal comma; zero or negative sizes keep the
            // current size.
            if (float.TryParse(Convert.ToString(key.GetValue("FontSize"), System.Globalization.CultureInfo.InvariantCulture),
                    System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float size) && size > 0)
                FontSize = size;
            // A missing value keeps the current setting; any stored value other than "1" means
            // off.
            FontBold = Convert.ToString(key.GetValue("FontBold") ?? (FontBold ? "1" : "0")) == "1";
            FontOnlyMode = Convert.ToString(key.GetValue("FontOnly") ?? (FontOnlyMode ? "1" : "0")) == "1";
            // Unlike the other settings, a missing or unparsable row height resets to 0 instead of
            // keeping the current value.
            GridRowHeight = int.TryParse(Convert.ToString(key.GetValue("GridRowHeight")), out int h) ? h : 0;
            ClearFonts();
        }
        catch (Exception ex) { ErrorLogger.Log("AppFontManager.Load", ex); }
    }

    private static void Save(string name, object value)
    {
        try
        {
            using var key = Registry.CurrentUser.CreateSubKey(REG_KEY);
            // Values are stored as invariant-culture strings, so sizes are written with a dot.
            key?.SetValue(name, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? "");
        }
        catch (Exception ex) { ErrorLogger.Log("AppFontManager.Save", ex); }
    }

    private static void ClearFonts() { lock (_gridFonts) _gridFonts.Clear(); }

    public static void SetFont(string name, float size, bool bold)
    {
        if (!string.IsNullOrWhiteSpace(name)) FontName = name;
        if (size > 0) FontSize = size;
        FontBold = bold;
        ClearFonts();
        Save("FontName", FontName);
        Save("FontSize", FontSize);
        Save("FontBold", FontBold ? "1" : "0");
    }

    public static void SetFontOnlyMode(bool fontOnly)
    {
        FontOnlyMode = fontOnly;
        Save("FontOnly", fontOnly ? "1" : "0");
    }

    public static void SetGridRowHeight(int height)
    {
        // Negative heights are clamped to 0, which means each screen's default.
        GridRowHeight = Math.Max(0, height);
        Save("GridRowHeight", GridRowHeight);
    }

    /// <summary>폼(컨트롤)과 그 하위 전체에 현재 글꼴을 적용한다. 글씨만 변경 모드면 폼이 글꼴 따라 커지지 않는다.</summary>
    public static void Apply(Control? root)
    {
        if (root == null || root.IsDisposed) return;
        try
        {
            root.SuspendLayout();
            if (FontOnlyMode && root is ContainerControl cc) cc.AutoScaleMode = AutoScaleMode.None;
            ApplyTree(root);
            root.ResumeLayout(true);
            SylaFen.GridRowHeight.Apply(root);
        }
        catch (Exception ex) { ErrorLogger.Log("AppFontManager.Apply", ex); }
    }

    /// <summary>Tag "FIXEDFONT" 인 컨트롤은 자기 글꼴을 지킨다.</summary>
    private static void ApplyTree(Control c)
    {
        // Children are handled before their parent, and a FIXEDFONT tag protects only that
        // control, not its children.
        foreach (Control child in c.Controls) ApplyTree(child);
        if (c.Tag as string == "FIXEDFONT") return;
        // Keeps the control's other style bits such as italic or underline and sets or clears only
        // the bold bit.
        var style = FontBold ? c.Font.Style | FontStyle.Bold : c.Font.Style & ~FontStyle.Bold;
        c.Font = new Font(FontName, FontSize, style);
        if (c is DataGridView g)
        {
            g.DefaultCellStyle.Font = GridRowFont(style);
            // Column headers always get the bold cached font, whatever FontBold says.
            g.ColumnHeadersDefaultCellStyle.Font = GridRowFont(FontStyle.Bold);
        }
    }
}
