/*
 * Keeps the connection settings as name=value pairs in one static dictionary. Load fills it from
 * App.dat beside the executable or, when that file is absent, from conn_init.dat. Each property
 * reads the dictionary and falls back to its default, so before Load runs every property returns
 * its default. Each setter updates the dictionary and then rewrites the whole of App.dat, so after
 * the first save App.dat takes precedence over conn_init.dat on the next Load.
 */
using System.Text;

namespace SylaFen;

/// <summary>
/// 접속정보(App.dat, 실행파일 옆): 로그인 서버·DB, API 주소, 업데이트 매니페스트 주소, 마지막 로그인.
/// 한 줄에 "이름=값". App.dat 가 없으면 배포용 conn_init.dat(/exportconn 으로 내보낸 것)을 읽는다.
/// 기본값은 이 PC(127.0.0.1)의 로그인 DB.
/// </summary>
public static class AppConfig
{
    private const string FileName = "App.dat";
    private const string InitFileName = "conn_init.dat";
    /// <summary>
    /// Keys compare ordinal-ignore-case, so "ServerIp" and "serverip" in the file name the same
    /// entry, and a later line overwrites an earlier one.
    /// </summary>
    private static readonly Dictionary<string, string> _values = new(StringComparer.OrdinalIgnoreCase);

    private static string Get(string key, string def = "") => _values.TryGetValue(key, out var v) ? v : def;
    private static void Set(string key, string value) => _values[key] = value ?? "";

    public static string ServerIp => Get("ServerIp", "127.0.0.1");
    public static string ServerPort => Get("ServerPort", "1433");
    public static string DbName => Get("DbName", "SylaFenLogin");
    public static bool UseWinAuth => Get("WinAuth") == "1";
    public static string SavedUid => Get("Uid");
    public static string SavedPwd => Get("Pwd");
    public static string ApiBaseUrl => Get("ApiBaseUrl");
    public static bool HasApiUrl => !string.IsNullOrWhiteSpace(ApiBaseUrl);
    /// <summary>업데이트 매니페스트 주소(로컬 파일 또는 이 PC 의 URL). 비어 있으면 업데이트 확인을 하지 않는다.</summary>
    public static string UpdateManifestUrl => Get("UpdateManifestUrl");
    public static string LastCustId => Get("LastCustId");
    public static string LastSaupCd => Get("LastSaupCd");

    /// <summary>접속 실패 진단(LoginDiag)의 인터넷 확인 주소 "ip:port,ip:port". 없으면 null → LoginDiag 기본 목록.
    /// 환경변수 SYLAFEN_LOGIN_PROBES 가 있으면 그 값을 쓴다.</summary>
    public static (string ip, int port)[]? LoginProbes
    {
        get
        {
            // The ?? only falls through when the variable is not set at all: a variable set to an
            // empty string still wins over the file and yields null.
            string raw = Environment.GetEnvironmentVariable("SYLAFEN_LOGIN_PROBES") ?? Get("LoginProbes");
            if (string.IsNullOrWhiteSpace(raw)) return null;
            // Entries are split on ',' or ';' and each is host or host:port; a missing or
            // non-numeric port becomes 53, so "a:80;b" gives (a, 80) and (b, 53).
            return raw.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Trim().Split(':'))
                .Select(p => (p[0], p.Length > 1 && int.TryParse(p[1], out int port) ? port : 53))
                .ToArray();
        }
    }

    /// <summary>로그인 DB(LOG000) 연결 문자열.</summary>
    public static string LoginConnectionString
    {
        get
        {
            // Port 1433 or an empty port is left off the server name; any other port is appended
            // after a comma, so port 1500 gives "host,1500".
            string server = ServerPort == "1433" || string.IsNullOrEmpty(ServerPort) ? ServerIp : ServerIp + "," + ServerPort;
            // With WinAuth=1 the saved user id and password are not put in the string at all.
            string auth = UseWinAuth ? "Integrated Security=True;" : $"User Id={SavedUid};Password={SavedPwd};";
            return $"Server={server};Database={DbName};{auth}TrustServerCertificate=True;Connect Timeout=5;Encrypt=False;Application Name=SylaFen;";
        }
    }

    public static void Load()
    {
        lock (_values)
        {
            // Clearing first means a missing file leaves only defaults, not values kept from an
            // earlier Load.
            _values.Clear();
            string path = Path.Combine(AppContext.BaseDirectory, FileName);
            if (!File.Exists(path)) path = Path.Combine(AppContext.BaseDirectory, InitFileName);
            if (!File.Exists(path)) return;
            try
            {
                foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    int eq = line.IndexOf('=');
                    // eq > 0 skips lines without '=' and lines that start with it; only the first
                    // '=' splits, so a value may itself contain '='.
                    if (eq > 0) _values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
            catch (Exception ex) { ErrorLogger.Log("AppConfig.Load", ex); }
        }
    }

    private static void Save()
    {
        try
        {
            // Save always writes App.dat, even when the values were read from conn_init.dat, and
            // it writes every key held, including keys no property reads.
            lock (_values)
                File.WriteAllLines(Path.Combine(AppContext.BaseDirectory, FileName),
                    _values.Select(kv => kv.Key + "=" + kv.Value), Encoding.UTF8);
        }
        catch (Exception ex) { ErrorLogger.Log("AppConfig.Save", ex); }
    }

    /// <summary>서버설정 저장. 아이디/비밀번호가 빈칸이면 저장된 값을 그대로 둔다.</summary>
    public static void SetServer(string ip, string port, string dbName, string uid, string pwd, bool winAuth)
    {
        Set("ServerIp", ip);
        Set("ServerPort", port);
        Set("DbName", dbName);
        if (!string.IsNullOrEmpty(uid)) Set("Uid", uid);
        if (!string.IsNullOrEmpty(pwd)) Set("Pwd", pwd);
        Set("WinAuth", winAuth ? "1" : "0");
        Save();
    }

    /// <summary>
    /// LastEmpCd has no property of its own and is read only here.
    /// </summary>
    public static (string CustId, string SaupCd, string EmpCd) LoadLastLogin()
        => (Get("LastCustId"), Get("LastSaupCd"), Get("LastEmpCd"));

    public static void SaveLastLogin(string custId, string saupCd, string empCd)
    {
        Set("LastCustId", custId);
        Set("LastSaupCd", saupCd);
        Set("LastEmpCd", empCd);
        Save();
    }

    /// <summary>
    /// Unlike SaveLastLogin, this leaves the stored LastEmpCd unchanged.
    /// </summary>
    public static void SetLastLogin(string custId, string saupCd)
    {
        Set("LastCustId", custId);
        Set("LastSaupCd", saupCd);
        Save();
    }

    public static bool LoadLoginStore() => Get("LoginStore") == "1";

    public static void SaveLoginStore(bool store)
    {
        Set("LoginStore", store ? "1" : "0");
        Save();
    }

    /// <summary>현재 접속정보(서버·DB·인증·API·업데이트 주소)를 다른 PC 배포용 파일로 내보낸다.</summary>
    public static bool ExportInitFile(string path)
    {
        try
        {
            // Only these eight keys are exported, so last-login values and LoginStore stay on this
            // machine; any key not set is written with its property default.
            File.WriteAllLines(path, new[]
            {
                "ServerIp=" + ServerIp, "ServerPort=" + ServerPort, "DbName=" + DbName, "WinAuth=" + (UseWinAuth ? "1" : "0"),
                "Uid=" + SavedUid, "Pwd=" + SavedPwd, "ApiBaseUrl=" + ApiBaseUrl, "UpdateManifestUrl=" + UpdateManifestUrl,
            }, Encoding.UTF8);
            return true;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("AppConfig.ExportInitFile", ex);
            return false;
        }
    }
}
