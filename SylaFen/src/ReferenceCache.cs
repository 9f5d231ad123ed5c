/*
 * Loads code/name pairs for combo boxes from the main database with Dapper and keeps them in
 * static in-memory caches, shared by all forms until Clear runs. WJ010 and CAR010 lists share one
 * dictionary with distinct key formats. WJ050 employee lists use one all-sites slot plus a
 * per-site dictionary. Every cache read and write takes a single lock, while the query itself runs
 * outside it.
 */
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen;

/// <summary>
/// 자주 쓰는 참조 콤보 데이터(업무구분·수금지급구분·업무담당)를 앱 생애 동안 메모리에 캐시.
/// 프로그램 실행 중 기초정보가 바뀌는 일은 드물므로 폼마다 DB 를 재조회할 필요가 없음.
/// 기초자료 저장 시 Clear() 로 무효화.
/// </summary>
public static class ReferenceCache
{
    private static readonly object _lock = new();
    private static readonly Dictionary<string, List<(string Code, string Name)>> _wj010 = new();
    private static List<(string Code, string Name)>? _wj050All = null;
    private static readonly Dictionary<string, List<(string Code, string Name)>> _wj050BySaup = new();

    /// <summary>[업무/수금담당/지급담당] 콤보 — useSaup=true: 현재 사업장으로 필터, false: 전체 사업장</summary>
    public static List<(string Code, string Name)> Wj010(string gubun, bool useSaup = true)
    {
        var saup = AppGlobals.SaupCd;
        // The key includes the site code only when filtering by site. For example, gubun "M" with
        // site "01" gives "M|True|01", and gubun "C" unfiltered gives "C|False|".
        string key = $"{gubun}|{useSaup}|{(useSaup ? saup : "")}";
        lock (_lock) { if (_wj010.TryGetValue(key, out var c)) return c; }
        string sql;
        object? p;
        if (useSaup) { sql = "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010=@G ORDER BY code_010"; p = new { S = saup, G = gubun }; }
        else { sql = "SELECT code_010, name_010 FROM WJ010 WHERE gubun_010=@G ORDER BY code_010"; p = new { G = gubun }; }
        var list = LoadList(sql, p);
        // Empty lists, including those from a failed query, are not cached, so the next call
        // queries again. A cached list is handed back as the same instance to every caller with
        // that key.
        if (list.Count > 0) lock (_lock) { _wj010[key] = list; }
        return list;
    }

    /// <summary>보험관리 [보험구분/보험종류] 콤보 — CAR010, 보험 사업장 코드로 필터</summary>
    public static List<(string Code, string Name)> Car010(string gubun)
    {
        var saup = (AppGlobals.CarSaupCD ?? "").Trim();
        // The "CAR010|" prefix keeps these keys apart from WJ010 keys in the shared dictionary,
        // and a null insurance site code becomes an empty string.
        string key = "CAR010|" + gubun + "|" + saup;
        lock (_lock) { if (_wj010.TryGetValue(key, out var c)) return c; }
        var list = LoadList("SELECT code_010, name_010 FROM CAR010 WHERE saup_010=@S AND gubun_010=@G ORDER BY code_010",
            new { S = saup, G = gubun });
        if (list.Count > 0) lock (_lock) { _wj010[key] = list; }
        return list;
    }

    /// <summary>[업무담당] 콤보(WJ050 사원). useSaup=true: 현재 사업장 사원만, false: 전체 사원</summary>
    public static List<(string Code, string Name)> Sawons(bool useSaup = false)
    {
        var saup = AppGlobals.SaupCd;
        lock (_lock)
        {
            // Unlike Wj010, the default here is all sites, and each mode has its own cache slot.
            if (!useSaup && _wj050All != null) return _wj050All;
            if (useSaup && _wj050BySaup.TryGetValue(saup, out var c)) return c;
        }
        string sql; object? p;
        if (useSaup) { sql = "SELECT sacd_050, sanm_050 FROM WJ050 WHERE saup_050=@S ORDER BY sanm_050 ASC"; p = new { S = saup }; }
        else { sql = "SELECT sacd_050, sanm_050 FROM WJ050 ORDER BY sanm_050 ASC"; p = null; }
        var list = LoadList(sql, p);
        if (list.Count > 0) lock (_lock)
        {
            if (useSaup) _wj050BySaup[saup] = list;
            else _wj050All = list;
        }
        return list;
    }

    private static List<(string Code, string Name)> LoadList(string sql, object? prm)
    {
        var list = new List<(string Code, string Name)>();
        try
        {
            using var conn = DbHelper.GetMainConnection();
            // Null columns become empty strings and both values are trimmed. Any exception is
            // logged, and the method returns whatever rows were read before it, possibly none.
            foreach (var r in conn.Query<(string code, string name)>(sql, prm))
                list.Add(((r.code ?? "").Trim(), (r.name ?? "").Trim()));
        }
        catch (Exception ex) { ErrorLogger.Log("ReferenceCache.LoadList", ex); }
        return list;
    }

    /// <summary>콤보박스에 "코드 이름" 항목을 채우고 code→text 맵을 구성</summary>
    public static void FillCombo(ComboBox cbo, Dictionary<string, string> map, List<(string Code, string Name)> list)
    {
        foreach (var (code, name) in list)
        {
            // Trim drops the separator when the code or name is empty. For a repeated code, the
            // item is still added but the map keeps the first text.
            var t = (code + " " + name).Trim();
            cbo.Items.Add(t);
            if (!map.ContainsKey(code)) map.Add(code, t);
        }
    }

    /// <summary>로그인 직후 전부 적재(첫 폼 오픈 지연 제거)</summary>
    public static void Preload()
    {
        try
        {
            Sawons(false);
            Sawons(true);
            Wj010("M");
            Wj010("P");
            Wj010("A");
            Wj010("C", false);
        }
        catch (Exception ex) { ErrorLogger.Log("ReferenceCache.Preload", ex); }
    }

    public static void Clear()
    {
        lock (_lock)
        {
            _wj010.Clear();
            _wj050All = null;
            _wj050BySaup.Clear();
        }
    }
}
