using Dapper;
using Microsoft.Data.SqlClient;

namespace SylaFen;

/// <summary>로그인 DB(AppConfig.LoginConnectionString)와 메인(업무) DB(AppGlobals.MainDbConnectionString) 연결.
/// Get*Connection 은 열린 연결을 돌려준다(호출자가 Dispose).</summary>
public static class DbHelper
{
    /// <summary>마지막 메인DB 연결 확인(TestMainDB) 실패 원인. 성공하면 null.</summary>
    public static Exception? LastMainDbError { get; private set; }
    /// <summary>마지막 로그인DB 연결 확인(TestLoginDBQuick) 실패 원인. 성공하면 null.</summary>
    public static Exception? LastLoginDbError { get; private set; }

    public static SqlConnection GetMainConnection() => Open(AppGlobals.MainDbConnectionString);

    public static SqlConnection GetLoginConnection() => Open(AppConfig.LoginConnectionString);

    private static SqlConnection Open(string connectionString)
    {
        var cn = new SqlConnection(connectionString);
        try { cn.Open(); }
        catch { cn.Dispose(); throw; }
        return cn;
    }

    /// <summary>메인DB 에 붙어 SELECT 1 이 되는지.</summary>
    public static bool TestMainDB()
    {
        try
        {
            using var cn = GetMainConnection();
            cn.ExecuteScalar<int>("SELECT 1");
            LastMainDbError = null;
            return true;
        }
        catch (Exception ex)
        {
            LastMainDbError = ex;
            ErrorLogger.Log("DbHelper.TestMainDB", ex);
            return false;
        }
    }

    /// <summary>로그인DB 빠른 확인(연결 시간 상한 3초).</summary>
    public static bool TestLoginDBQuick()
    {
        try
        {
            var sb = new SqlConnectionStringBuilder(AppConfig.LoginConnectionString) { ConnectTimeout = 3 };
            using var cn = Open(sb.ConnectionString);
            cn.ExecuteScalar<int>("SELECT 1");
            LastLoginDbError = null;
            return true;
        }
        catch (Exception ex)
        {
            LastLoginDbError = ex;
            ErrorLogger.Log("DbHelper.TestLoginDBQuick", ex);
            return false;
        }
    }

    /// <summary>메인DB 연결 풀을 미리 채운다(실패는 무시).</summary>
    public static void WarmupMainPool()
    {
        if (string.IsNullOrEmpty(AppGlobals.MainDbDataSource)) return;
        Prewarm("메인DB", AppGlobals.MainDbConnectionString);
    }

    /// <summary>연결 하나를 열었다 닫아 첫 접속 지연을 미리 치른다(실패는 기록만).</summary>
    public static void Prewarm(string what, string connectionString)
    {
        try
        {
            using var cn = Open(connectionString);
        }
        catch (Exception ex) { ErrorLogger.LogInfo("PREWARM", what + " 실패: " + ex.Message); }
    }

    /// <summary>로그인 이력을 로그인DB(LOG001)에 남긴다. 실패는 기록만 하고 로그인은 계속된다.</summary>
    public static bool SaveLoginLog(string custId, string ip, string comName, string empCd)
    {
        try
        {
            using var cn = GetLoginConnection();
            cn.Execute("INSERT INTO LOG001 (custid_001, ip_001, comname_001, empcd_001, logdate_001) VALUES (@CustId, @Ip, @ComName, @EmpCd, GETDATE())",
                new { CustId = custId, Ip = ip, ComName = comName, EmpCd = empCd });
            return true;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("DbHelper.SaveLoginLog", ex);
            return false;
        }
    }
}
