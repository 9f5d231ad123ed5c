/*
 * Verifies an employee login in two steps. LOG000 in the login database yields the target database
 * for the customer ID and prefix path. A connection string built from that row then opens the
 * target database, where SEP010 checks the password. LoginAsync calls the static helpers
 * ParseEmpCd and BuildMainConnectionString in that order.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;
namespace SylaFen.Core.Services;

/// <summary>
/// 본기능 DB를 열기 전 단계로,
/// LOG000(접속정보 DB)에서 본기능 DB 접속문자열을 구성하고,
/// 그 DB에서 SEP010(사원정보)로 비밀번호 검증.
/// </summary>
public class LoginService
{
    private readonly string _loginConnectionString;
    public LoginService(string loginConnectionString)
    {
        _loginConnectionString = loginConnectionString;
    }

    /// <summary>
    /// 로그인 시도
    /// - custId: 접속아이디
    /// - saupCd: 사업장번호
    /// - empCdRaw: QUATAFEN / 1000 / B1000 (첫 글자가 숫자가 아니면 DB 구분)
    /// - password: 사원 비밀번호
    /// 성공하면 Success=true인 LoginContext 반환(MainDb 포함). 실패시 Success=false와 Message.
    /// </summary>
    public async Task<LoginContext?> LoginAsync(string custId, string saupCd, string empCdRaw, string password)
    {
        // The context is created up front so every early return, including the catch block,
        // reports a Message with Success left false.
        var ctx = new LoginContext { CustId = custId, SaupCd = saupCd };

        try
        {
            // 1) ID 파싱: "B1000" → DbGubun=B, EmpCd=1000
            var (dbGubun, empCd) = ParseEmpCd((empCdRaw ?? "").Trim().ToUpper());
            ctx.DbGubun = dbGubun;
            ctx.EmpCd = empCd;

            // 2) LOG000에서 본기능 DB 접속정보 조회
            Log000Row? dbInfo;
            await using (var log = new SqlConnection(_loginConnectionString))
            {
                await log.OpenAsync();
                // The path value is the prefix letter, or "0" when the ID had none, so "B1000"
                // looks up path B and "1000" looks up path 0; only the first matching row is used.
                dbInfo = await log.QueryFirstOrDefaultAsync<Log000Row>(
                    @"SELECT uid_000, pw_000, database_000, provider_000,
                             datasource_000, security_000, catalog_000,
                             stop_000, stop_memo_000
                      FROM LOG000 WHERE custid_000=@CustId AND path_000=@PathVal",
                    new { CustId = custId, PathVal = string.IsNullOrEmpty(dbGubun) ? "0" : dbGubun });
            }

            if (dbInfo == null)
            {
                ctx.Message = "접속 정보를 찾을 수 없습니다. 접속아이디/사업장번호를 확인하세요.";
                return ctx;
            }
            // A stop flag of 1 rejects the login before any connection to the target database is
            // tried.
            if (dbInfo.stop_000 == 1)
            {
                ctx.Message = $"사용이 중지되었습니다. {dbInfo.stop_memo_000}";
                return ctx;
            }

            // 3) 본기능 DB 접속문자열 구성
            var mainConn = BuildMainConnectionString(dbInfo);

            // 4) 본기능 DB에서 SEP010 조회 (비밀번호 검증)
            await using (var main = new SqlConnection(mainConn))
            {
                await main.OpenAsync();
                var emp = await main.QueryFirstOrDefaultAsync(
                    "SELECT empcd, password FROM SEP010 WHERE empcd=@EmpCd",
                    new { EmpCd = empCd });

                if (emp == null) { ctx.Message = "등록되지 않은 사원번호입니다."; return ctx; }
                // The stored password is trimmed but the entered one is not, and the compare is
                // ordinal, so letter case and any trailing space the user types both matter.
                string pwdDb = (emp.password != null) ? Convert.ToString(emp.password).Trim() : "";
                if (string.Compare(password ?? "", pwdDb, StringComparison.Ordinal) != 0)
                {
                    ctx.Message = "사원번호와 비밀번호를 확인해 주십시오.";
                    return ctx;
                }
            }

            // Success and the connection details are set only after the password matches, so
            // failed attempts never carry MainDbConnectionString.
            ctx.Success = true;
            ctx.MainDbConnectionString = mainConn;
            ctx.MainDb = dbInfo;
            ctx.Message = $"{empCd}님 접속을 환영합니다.";
            return ctx;
        }
        catch (Exception ex)
        {
            // Any failure, such as a connection or query error, becomes a message instead of being
            // thrown.
            ctx.Message = "로그인 중 오류: " + ex.Message;
            return ctx;
        }
    }

    /// <summary>첫 글자가 숫자가 아니면 해당 문자가 DbGubun. QUATAFEN 또는 1000이면 DbGubun 없음</summary>
    public static (string dbGubun, string empCd) ParseEmpCd(string rawId)
    {
        // The two literal IDs return unchanged with no prefix; an empty string falls through to
        // the last return as ("", "").
        if (rawId == "QUATAFEN" || rawId == "1000") return ("", rawId);
        // A non-digit first character is split off and the rest is capped at 10 characters, e.g.
        // "B12345678901" gives ("B", "1234567890") and "B" alone gives ("B", "").
        if (rawId.Length > 0 && !char.IsDigit(rawId[0]))
            return (rawId[0].ToString(), rawId.Substring(1, Math.Min(10, rawId.Length - 1)));
        return ("", rawId);
    }

    public static string BuildMainConnectionString(Log000Row r)
    {
        // Security is compared upper-cased, so "sspi" or "true" also picks Windows authentication;
        // null or any other value uses the stored user ID and password.
        var sec = (r.security_000 ?? "").ToUpper();
        if (sec == "SSPI" || sec == "TRUE")
        {
            return $"Server={r.datasource_000};Database={r.database_000};" +
                   $"Integrated Security=True;TrustServerCertificate=True;" +
                   $"Connect Timeout=30;Encrypt=False;Pooling=True;Min Pool Size=2;Max Pool Size=100;" +
                   $"Application Name=SylaFen;";
        }
        // Same server, database, timeout, encryption and pooling settings as the branch above;
        // only the authentication part differs.
        return $"Server={r.datasource_000};Database={r.database_000};" +
               $"User Id={r.uid_000};Password={r.pw_000};" +
               $"TrustServerCertificate=True;Connect Timeout=30;Encrypt=False;Pooling=True;Min Pool Size=2;Max Pool Size=100;Application Name=SylaFen;";
    }
}
