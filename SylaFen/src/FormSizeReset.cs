/*
 * Deletes saved form position and size values from the per-user subkeys of one HKCU registry key.
 * ClearNow does it right away, and RunOnce does it once per marker value. Both open the root key
 * for writing and pass it to ClearAll, which walks the subkeys and counts what it removes. RunOnce
 * writes the marker after clearing, so later calls return early.
 */
namespace SylaFen;

/// <summary>
/// 레지스트리에 저장된 폼 크기(FORM_WIDTH/HEIGHT)와 위치(FORM_LEFT/TOP) 전체 초기화.
/// 1회 실행 마커(RESET_1024) 기록.
/// </summary>
public static class FormSizeReset
{
    private const string RegRoot = @"SOFTWARE\QUATAFEN\SETTINGS";
    private const string MarkerName = "RESET_1024";
    /// <summary>
    /// RunOnce skips only when the stored marker is at least this value, so raising it makes
    /// clearing run again where the stored marker is lower.
    /// </summary>
    private const int MarkerValue = 3;

    /// <summary>
    /// 레지스트리에 저장된 폼 크기/위치 전체를 지우고 삭제한 값 개수를 반환.
    /// </summary>
    public static int ClearNow()
    {
        try
        {
            using var root = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegRoot, true);
            // A missing root key means nothing is stored, so zero deletions are reported.
            if (root == null) return 0;
            return ClearAll(root);
        }
        catch (System.Exception ex)
        {
            ErrorLogger.Log("FormSizeReset.ClearNow", ex);
            return 0;
        }
    }

    /// <summary>
    /// 사용자별 폼 크기/위치 값(레지스트리의 FORM_LEFT/FORM_TOP/FORM_WIDTH/FORM_HEIGHT)을 1회만 전부 삭제.
    /// </summary>
    public static void RunOnce()
    {
        try
        {
            using var root = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RegRoot, true);
            if (root == null) return;
            object? marker = root.GetValue(MarkerName);
            // A DWord marker comes back as an int; ToString plus TryParse also accepts a string
            // value. A non-numeric marker is treated as absent, so clearing runs.
            if (marker != null && int.TryParse(marker.ToString(), out var v) && v >= MarkerValue) return;
            int cleared = ClearAll(root);
            // ClearAll swallows per-subkey failures, so the marker is written even if some subkeys
            // could not be cleared.
            root.SetValue(MarkerName, MarkerValue, Microsoft.Win32.RegistryValueKind.DWord);
            ErrorLogger.Log("FormSizeReset.RunOnce", new System.Exception($"저장된 폼 크기/위치 {cleared}개 삭제 (1280x768 기준 적용)"));
        }
        catch (System.Exception ex) { ErrorLogger.Log("FormSizeReset.RunOnce", ex); }
    }

    private static readonly string[] SizeKeys = { "FORM_LEFT", "FORM_TOP", "FORM_WIDTH", "FORM_HEIGHT" };

    private static int ClearAll(Microsoft.Win32.RegistryKey root)
    {
        int cleared = 0;
        // Each subkey has its own try/catch, so one subkey that cannot be opened or edited is
        // skipped without stopping the others or adding to the count.
        foreach (var userName in root.GetSubKeyNames())
        {
            try
            {
                using var user = root.OpenSubKey(userName, true);
                if (user == null) continue;
                foreach (var k in SizeKeys)
                {
                    // Only existing values are counted; a subkey holding FORM_WIDTH and
                    // FORM_HEIGHT adds 2.
                    if (user.GetValue(k) != null)
                    {
                        user.DeleteValue(k, false);
                        cleared++;
                    }
                }
            }
            catch { }
        }
        return cleared;
    }
}
