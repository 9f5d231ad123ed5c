/*
 * Keeps a JSON store next to the executable that holds, per customer and site code, the main
 * database connection settings copied from AppGlobals with the time of the last normal login, plus
 * a queue of pending login-log records. Each public method reads the whole file under one shared
 * lock, and those that change it write it back whole before releasing the lock. Save must run
 * after AppGlobals holds working settings, and TryApply later copies them back when the entry is
 * no older than MaxDays. EnqueueLog queues records during emergency access, and FlushLogs sends
 * them and keeps those that fail.
 */
using System.Text.Json;

namespace SylaFen;

/// <summary>
/// 비상 접속용 캐시(LoginCache.dat, 실행파일 옆): 정상 로그인한 접속사업장/사업장의 메인DB 접속정보와
/// 그 시각을 남겨, 로그인 서버가 불통일 때 마지막 정상 로그인 후 7일까지 그 정보로 접속하게 한다.
/// 비상 접속 중의 로그인 이력은 쌓아 두었다가 로그인 서버가 살아나면 올린다.
/// </summary>
public static class LoginCache
{
    /// <summary>
    /// The check is strictly greater than, so exactly 7.0 days still passes, while 7 days and 1
    /// hour gives 7.04 and is refused.
    /// </summary>
    private const int MaxDays = 7;
    private static readonly object _lock = new();
    private static string FilePath => Path.Combine(AppContext.BaseDirectory, "LoginCache.dat");

    public sealed class Entry
    {
        public string CustId { get; set; } = "";
        public string SaupCd { get; set; } = "";
        public string Uid { get; set; } = "";
        public string Pwd { get; set; } = "";
        public string Database { get; set; } = "";
        public string DataSource { get; set; } = "";
        public string Catalog { get; set; } = "";
        public string Provider { get; set; } = "";
        public string Security { get; set; } = "";
        public DateTime LastOk { get; set; }
    }

    public sealed class PendingLog
    {
        public string CustId { get; set; } = "";
        public string Ip { get; set; } = "";
        public string ComName { get; set; } = "";
        public string EmpCd { get; set; } = "";
    }

    public sealed class Store
    {
        public List<Entry> Entries { get; set; } = new();
        public List<PendingLog> Logs { get; set; } = new();
    }

    private static Store Read()
    {
        try
        {
            // A missing file, a null deserialization result or a read error all give an empty
            // store, so the next Write replaces the file with only the new data.
            if (File.Exists(FilePath))
                return JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store();
        }
        catch (Exception ex) { ErrorLogger.Log("LoginCache.Read", ex); }
        return new Store();
    }

    private static void Write(Store s)
    {
        try { File.WriteAllText(FilePath, JsonSerializer.Serialize(s)); }
        catch (Exception ex) { ErrorLogger.Log("LoginCache.Write", ex); }
    }

    /// <summary>
    /// Both codes match case-insensitively and the first match wins, which is why Save updates an
    /// existing entry instead of adding a second one.
    /// </summary>
    private static Entry? Find(Store s, string custId, string saupCd)
        => s.Entries.Find(e => string.Equals(e.CustId, custId, StringComparison.OrdinalIgnoreCase)
                            && string.Equals(e.SaupCd, saupCd, StringComparison.OrdinalIgnoreCase));

    /// <summary>정상 로그인 직후: 지금 AppGlobals 의 메인DB 접속정보를 기억한다.</summary>
    public static void Save(string custId, string saupCd)
    {
        lock (_lock)
        {
            var s = Read();
            var e = Find(s, custId, saupCd);
            if (e == null) { e = new Entry { CustId = custId, SaupCd = saupCd }; s.Entries.Add(e); }
            e.Uid = AppGlobals.MainDbUid; e.Pwd = AppGlobals.MainDbPwd; e.Database = AppGlobals.MainDbDatabase;
            e.DataSource = AppGlobals.MainDbDataSource; e.Catalog = AppGlobals.MainDbCatalog;
            e.Provider = AppGlobals.MainDbProvider; e.Security = AppGlobals.MainDbSecurity;
            // Uses local time, and TryApply measures its age against local time as well.
            e.LastOk = DateTime.Now;
            Write(s);
        }
    }

    /// <summary>비상 접속: 기억한 접속정보를 AppGlobals 에 채운다. 기록이 없거나 7일이 지났으면 false 와 이유.</summary>
    public static bool TryApply(string custId, string saupCd, out string reason, out DateTime lastOk)
    {
        Entry? e;
        // The lock covers only the read, so the AppGlobals assignments below run outside it.
        lock (_lock) e = Find(Read(), custId, saupCd);
        // Set before the checks, so callers get MinValue when there is no entry and the stored
        // time even when the entry has expired.
        lastOk = e?.LastOk ?? DateTime.MinValue;
        if (e == null) { reason = "이 PC 에서 정상 로그인한 기록이 없습니다."; return false; }
        if ((DateTime.Now - e.LastOk).TotalDays > MaxDays)
        {
            reason = $"마지막 정상 로그인({e.LastOk:yyyy-MM-dd}) 후 {MaxDays}일이 지났습니다.";
            return false;
        }
        AppGlobals.MainDbUid = e.Uid; AppGlobals.MainDbPwd = e.Pwd; AppGlobals.MainDbDatabase = e.Database;
        AppGlobals.MainDbDataSource = e.DataSource; AppGlobals.MainDbCatalog = e.Catalog;
        AppGlobals.MainDbProvider = e.Provider; AppGlobals.MainDbSecurity = e.Security;
        reason = "";
        return true;
    }

    /// <summary>사용 중지된 접속정보는 캐시에서도 지운다.</summary>
    public static void Remove(string custId, string saupCd)
    {
        lock (_lock)
        {
            var s = Read();
            // Removes every case-insensitive match, and rewrites the file only when at least one
            // entry went.
            if (s.Entries.RemoveAll(e => string.Equals(e.CustId, custId, StringComparison.OrdinalIgnoreCase)
                                      && string.Equals(e.SaupCd, saupCd, StringComparison.OrdinalIgnoreCase)) > 0)
                Write(s);
        }
    }

    /// <summary>비상 접속 중의 로그인 이력을 쌓아 둔다.</summary>
    public static void EnqueueLog(string custId, string ip, string comName, string empCd)
    {
        lock (_lock)
        {
            var s = Read();
            s.Logs.Add(new PendingLog { CustId = custId, Ip = ip, ComName = comName, EmpCd = empCd });
            Write(s);
        }
    }

    /// <summary>쌓인 로그인 이력을 로그인DB 로 올린다. 올리지 못한 것은 남긴다.</summary>
    public static void FlushLogs()
    {
        lock (_lock)
        {
            var s = Read();
            // An empty queue returns early, so the file is not rewritten.
            if (s.Logs.Count == 0) return;
            // SaveLoginLog is called once per record in order; records it reports true for are
            // dropped, and false ones stay for the next flush.
            s.Logs.RemoveAll(l => DbHelper.SaveLoginLog(l.CustId, l.Ip, l.ComName, l.EmpCd));
            Write(s);
        }
    }

    /// <summary>로그인 화면이 뜰 때: 기억한 메인DB 로 연결 하나를 미리 열어 둔다.</summary>
    public static void PrewarmMainDb(string custId, string saupCd)
    {
        Entry? e;
        lock (_lock) e = Find(Read(), custId, saupCd);
        if (e == null) return;
        // Builds the connection string straight from the cached entry without changing AppGlobals,
        // so it does not affect a later TryApply.
        DbHelper.Prewarm("메인DB", AppGlobals.BuildMainConnectionString(e.DataSource, e.Database, e.Uid, e.Pwd, e.Security));
    }
}
