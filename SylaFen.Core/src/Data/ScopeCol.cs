namespace SylaFen.Core.Data;

/// <summary>
/// 법인범위 거래처 식별 컬럼: sacd_030 또는 sacdfrn_030
/// </summary>
public static class ScopeCol
{
    private static string _sacd = "sacd_030";
    public static string Sacd
    {
        get => _sacd;
        // Any value other than sacdfrn_030 falls back to sacd_030, so only the two known columns
        // can be set.
        set => _sacd = value == "sacdfrn_030" ? "sacdfrn_030" : "sacd_030";
    }
}
