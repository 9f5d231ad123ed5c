/*
 * Turns a failed database login into a user-facing message with a cause section, a "what to check"
 * list and a target/error-code footer. Explain first looks through the exception chain for a
 * SqlException. Account and database errors are answered directly, and other server errors that
 * are not network codes are reported with the server's text. Remaining failures go through probes
 * in order: the local network, name resolution, internet endpoints (skipped for private servers)
 * and a direct TCP connect to the server port. Each probe blocks the caller for up to about three
 * seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;

namespace SylaFen
{
    /// <summary>접속 실패 시 "원인 / 확인할 것" 안내 문구를 만든다 (로그인 화면 전용).</summary>
    public static class LoginDiag
    {
        public const string TITLE = "접속 실패 - 원인 안내";

        // 인터넷 생존 확인용 - 평소 방화벽에 늘 허용되는 주소(통신사 DNS / 구글 DNS / 클라우드플레어)
        private static readonly (string ip, int port)[] InternetProbes = AppConfig.LoginProbes ?? new[]
        {
            ("168.126.63.1", 53),
            ("8.8.8.8", 53),
            ("1.1.1.1", 443),
        };

        // 서버 문제가 아닌, 인터넷/경로 쪽 연결 오류 코드
        private static readonly HashSet<int> NetErrors = new HashSet<int>
        {
            -2,     // 시간 초과
            -1,     // TCP 연결 실패(원인 불명)
            2,      // 서버 이름을 찾을 수 없음(DNS)
            5,      // 액세스가 거부됨
            26,     // 연결을 열 수 없음
            40,     // 서버 찾기/연결 실패
            53,     // 네트워크에 접근할 수 없음(길 없음)
            64,     // 지정된 대상을 사용할 수 없음
            121,    // 세마포 시간 제한(느린 링크)
            233,    // 원격 호스트가 연결을 닫음
            258,    // 준비 대기 시간 초과
            1225,   // 원격 서버가 연결을 거부함/도달 불가
            10053,  // 연결이 소프트웨어에 중단됨
            10054,  // 원격 호스트가 연결을 강제로 끊음
            10060,  // 연결하지 못함(시간 초과)
            10061,  // 대상 컴퓨터가 연결을 거부함
            10065,  // 호스트에 경로가 없음
            11001,  // 호스트를 찾을 수 없음
            11004,  // 유효한 이름, 요청된 데이터 없음
        };

        /// <summary>
        /// what is the display name placed into every message, and server/port are the connection
        /// settings to probe. Any exception raised during diagnosis is logged and replaced with a
        /// generic message.
        /// </summary>
        public static string Explain(string what, string server, string port, Exception err)
        {
            // Declared outside the try so the catch can still show the error number once it is
            // known. For non-SQL failures it stays empty, and Build then leaves out the " / code"
            // suffix.
            string code = "";
            try
            {
                // The exception chain is searched, so a SqlException wrapped inside another
                // exception still yields its number.
                SqlException sql = FindSql(err);
                if (sql != null)
                {
                    code = "오류코드 " + sql.Number;
                    switch (sql.Number)
                    {
                        case 18452:
                        case 18456:
                        case 18470:
                        case 18488:
                            return Build(what + "에는 연결됐지만, 서버 접속 계정이 맞지 않습니다.",
                                new[] { "서버 접속 계정(아이디·비밀번호) 설정 문제입니다.", "프로그램 관리자에게 연락해 주세요." },
                                what, code);
                        case 4060:
                        case 4064:
                            return Build(what + "에는 연결됐지만, 사용할 데이터베이스를 찾지 못했습니다.",
                                new[] { "서버의 데이터베이스 설정 문제입니다.", "프로그램 관리자에게 연락해 주세요." },
                                what, code);
                    }
                    // Server errors that match neither case above and are not in NetErrors get a
                    // general message with the server text, cut short by Short. Listed network
                    // codes fall through to the probes below.
                    if (!NetErrors.Contains(sql.Number))
                        return Build(what + " 접속 중 오류가 발생했습니다.",
                            new[]
                            {
                                "잠시 후 다시 시도해 주세요.",
                                "계속되면 아래 오류 내용을 프로그램 관리자에게 알려 주세요.",
                                "(" + Short(sql.Message) + ")"
                            }, what, code);
                }
                else if (err is InvalidOperationException && !(err.InnerException is SqlException))
                {
                    // An InvalidOperationException that does not wrap a SqlException is treated as
                    // missing connection settings, and no network probing is done.
                    return Build(what + " 접속 설정이 없습니다.",
                        new[] { "로그인 화면의 서버 설정을 확인하거나 프로그램 관리자에게 연락해 주세요." },
                        what, "");
                }

                // This runs for network-type SQL codes and for any other exception type. It only
                // asks whether some network interface is up.
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    return Build("이 PC의 네트워크 연결이 끊겨 있습니다.",
                        new[]
                        {
                            "랜선이 빠져 있지 않은지, 와이파이가 연결되어 있는지 확인하세요.",
                            "화면 오른쪽 아래 네트워크 아이콘에 X 표시나 느낌표가 있는지 확인하세요."
                        }, what, code);
                }

                // tcpPort comes back as 0 for a named instance without an explicit port. That
                // leaves tcpOk null, which skips the TCP check below.
                ParseServer(server, port, out string host, out int tcpPort);
                IPAddress ip = null;
                // A literal IP skips DNS. An empty host leaves ip null, so the server counts as
                // non-private and the flow ends at the internet check or the final message.
                if (!string.IsNullOrEmpty(host) && !IPAddress.TryParse(host, out ip))
                {
                    ip = Resolve(host);
                    if (ip == null)
                    {
                        // A failed lookup may simply mean there is no internet, so the probes
                        // separate "offline" from "bad server name".
                        if (!InternetOk()) return NoInternet(what, code);
                        return Build(what + "의 주소를 찾을 수 없습니다.",
                            new[]
                            {
                                "인터넷은 정상입니다. 서버 주소 설정 문제이거나 서버 주소(도메인) 장애입니다.",
                                "프로그램 관리자에게 연락해 주세요."
                            }, what, code);
                    }
                }
                // Loopback, private and link-local servers are reached without the internet, so
                // the internet check is skipped for them.
                bool privateNet = ip != null && IsPrivate(ip);

                if (!privateNet && !InternetOk())
                    return NoInternet(what, code);

                // 이제 여기 오는 것 = PC 네트워크·인터넷 정상. 남은 쪽은 사내망 구간 또는 서버 자체.
                bool? tcpOk = ip != null && tcpPort > 0 ? TcpOk(ip, tcpPort, 3000) : (bool?)null;
                // tcpOk is true when the port accepts a connection but the login still failed,
                // which points at the DB service rather than the path. A false or null result
                // falls through.
                if (tcpOk == true)
                {
                    return Build(what + "는 켜져 있지만, DB 서비스가 응답하지 않습니다.",
                        new[]
                        {
                            "서버의 DB 서비스가 멈췄거나 너무 바쁜 상태일 수 있습니다.",
                            "잠시 후 다시 시도하고, 계속되면 프로그램 관리자에게 연락해 주세요."
                        }, what, code);
                }
                if (privateNet)
                {
                    return Build("사내 " + what + "가 응답하지 않습니다.",
                        new[]
                        {
                            "서버 컴퓨터가 켜져 있는지, 사내 네트워크(공유기·허브)가 정상인지 확인하세요.",
                            "다른 PC도 접속이 안 되면 서버 문제, 이 PC만 안 되면 이 PC의 네트워크·방화벽 문제입니다."
                        }, what, code);
                }
                return Build("인터넷은 정상이지만 " + what + "가 응답하지 않습니다.",
                    new[]
                    {
                        "서버 점검 또는 장애일 수 있습니다. 잠시 후 다시 시도해 주세요.",
                        "다른 PC도 같은 증상이면 서버 문제이니 프로그램 관리자에게 연락해 주세요.",
                        "이 PC만 안 되면 백신·방화벽(보안 프로그램)이 접속을 막고 있는지 확인하세요."
                    }, what, code);
            }
            catch (Exception ex)
            {
                // code keeps any error number set before the exception, so the generic message can
                // still show it.
                ErrorLogger.Log("LoginDiag.Explain", ex);
                return Build(what + "에 접속할 수 없습니다.",
                    new[] { "인터넷 연결을 확인하고 잠시 후 다시 시도해 주세요.", "계속되면 프로그램 관리자에게 연락해 주세요." },
                    what, code);
            }
        }

        private static string NoInternet(string what, string code)
        {
            return Build("인터넷 통신이 되지 않습니다.",
                new[]
                {
                    "인터넷 공유기(모뎀)의 전원과 선 연결을 확인하세요.",
                    "인터넷 사이트가 열리는지 확인해 보세요.",
                    "계속되면 통신사(인터넷 회사) 장애일 수 있습니다."
                }, what, code);
        }

        /// <summary>
        /// Example: Build("C", {"a","b"}, "DB", "") gives "[원인]", "C", a blank line, "[확인할 것]", " ·
        /// a", " · b", a blank line, then "(대상: DB)", with no trailing newline.
        /// </summary>
        private static string Build(string cause, string[] todo, string what, string code)
        {
            var sb = new StringBuilder();
            sb.AppendLine("[원인]");
            sb.AppendLine(cause);
            sb.AppendLine();
            sb.AppendLine("[확인할 것]");
            foreach (var t in todo) sb.AppendLine(" · " + t);
            sb.AppendLine();
            sb.Append("(대상: " + what + (string.IsNullOrEmpty(code) ? "" : " / " + code) + ")");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the outermost SqlException in the InnerException chain, or null if there is
        /// none.
        /// </summary>
        private static SqlException FindSql(Exception e)
        {
            var x = e;
            while (x != null)
            {
                if (x is SqlException s) return s;
                x = x.InnerException;
            }
            return null;
        }

        /// <summary>
        /// Examples: "tcp:srv,1500" gives srv and 1500, ignoring port. "srv\INST" with no comma
        /// gives srv and 0. "." with port "" gives localhost and 1433.
        /// </summary>
        private static void ParseServer(string server, string port, out string host, out int tcpPort)
        {
            string s = (server ?? "").Trim();
            if (s.StartsWith("tcp:", StringComparison.OrdinalIgnoreCase)) s = s.Substring(4);
            tcpPort = 1433;
            int comma = s.IndexOf(',');
            if (comma >= 0)
            {
                // If the text after the comma does not parse, TryParse sets tcpPort to 0, which
                // disables the TCP check.
                int.TryParse(s.Substring(comma + 1).Trim(), out tcpPort);
                s = s.Substring(0, comma);
            }
            else if (int.TryParse(port, out int p) && p > 0)
            {
                tcpPort = p;
            }
            int slash = s.IndexOf('\\');
            if (slash >= 0)
            {
                if (comma < 0) tcpPort = 0;   // 명명된 인스턴스의 포트는 알 수 없음
                s = s.Substring(0, slash);
            }
            if (s == "." || s.Equals("(local)", StringComparison.OrdinalIgnoreCase)) s = "localhost";
            host = s.Trim();
        }

        /// <summary>
        /// Waits at most 3000 ms and prefers an IPv4 address over other families. Null means
        /// timeout, lookup failure or no addresses.
        /// </summary>
        private static IPAddress Resolve(string host)
        {
            try
            {
                var t = Dns.GetHostAddressesAsync(host);
                if (!t.Wait(3000)) return null;
                return t.Result.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork)
                       ?? t.Result.FirstOrDefault();
            }
            catch
            {
                return null;   // 이름을 못 찾음
            }
        }

        /// <summary>인터넷 주소 중 하나라도 연결되면 인터넷 정상</summary>
        private static bool InternetOk()
        {
            // The probe list comes from AppConfig.LoginProbes when set, otherwise from the
            // built-in defaults. All probes run in parallel with a 2500 ms connect limit under a
            // shared 3000 ms wait, and one successful probe is enough. Unfinished or faulted
            // tasks, including a bad IP string in config, count as failures.
            var tasks = InternetProbes.Select(p => Task.Run(() =>
                TcpOk(IPAddress.Parse(p.ip), p.port, 2500))).ToArray();
            try { Task.WaitAll(tasks, 3000); } catch { }
            return tasks.Any(t => t.IsCompletedSuccessfully && t.Result);
        }

        /// <summary>
        /// Returns false on timeout, refusal or any exception. The client is disposed right after
        /// the check, so no connection stays open.
        /// </summary>
        private static bool TcpOk(IPAddress ip, int port, int timeoutMs)
        {
            try
            {
                using (var c = new TcpClient(ip.AddressFamily))
                    return c.ConnectAsync(ip, port).Wait(timeoutMs) && c.Connected;
            }
            catch
            {
                return false;   // 시간 초과/거부 - 포트가 닿지 않음
            }
        }

        private static bool IsPrivate(IPAddress ip)
        {
            if (IPAddress.IsLoopback(ip)) return true;   // localhost = 이 PC
            byte[] b = ip.GetAddressBytes();
            if (b.Length != 4) return false;
            return b[0] == 10
                || (b[0] == 172 && b[1] >= 16 && b[1] <= 31)
                || (b[0] == 192 && b[1] == 168)
                || (b[0] == 169 && b[1] == 254);
        }

        /// <summary>
        /// Null becomes "". Line breaks become spaces, and text longer than 150 characters is cut
        /// to 150 plus an ellipsis.
        /// </summary>
        private static string Short(string s)
        {
            s = (s ?? "").Replace("\r", " ").Replace("\n", " ").Trim();
            return s.Length <= 150 ? s : s.Substring(0, 150) + "…";
        }
    }
}
