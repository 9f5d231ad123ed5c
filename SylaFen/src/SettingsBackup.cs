using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Win32;

namespace SylaFen
{
    // ════════════════════════════════════════════════════════════════════════════
    // SettingsBackup — 화면 설정(레지스트리) 을 DB 에 백업하고 되돌린다 (방법 2).
    //
    //   이 PC 의 설정 = Registry.CurrentUser\SOFTWARE\QUATAFEN\SETTINGS  (LocalSettings)
    //   서버 사본     = WJ006  (컴퓨터명+윈도사용자 별)
    //
    // 한 줄로 저장한다(스키마 사용자 작성 없음):
    //   [하위경로]\t[값이름]\t[종류 D/Q/S/E/M/B]\t[값]      줄단위, 값은 이스케이프
    //
    // BackupOnExit()  : 종료할 때 한 번. 그리드·창 설정을 DB 로 올린다. (실패해도 종료는 계속)
    // RestoreIfEmpty(): 이 PC 에 설정이 하나도 없으면(새 PC) 가장 최근 백업을 내려 받는다.
    // RestoreFrom()   : '다른 PC 설정 가져오기' 에서 고른 백업으로 이 PC 의 설정을 바꾼다.
    //
    // ▶ 이 기능이 망가져도 업무는 돌아가야 하므로 전부 실패 통과 + ErrorLogger 한 줄.
    // ▶ 값은 내보낸 것만 건드린다.
    // ════════════════════════════════════════════════════════════════════════════
    public static class SettingsBackup
    {
        private const string ROOT = @"SOFTWARE\QUATAFEN\SETTINGS";
        private const string STATE = @"SOFTWARE\QUATAFEN\BACKUP";   // 마지막 백업 해시 (쓰기 최소화)
        private const int EMPTY_KEYS = 5;                         // 이 이하면 '처음 켜진 PC' 로 본다

        public static string PcName
        {
            get { try { return Environment.MachineName ?? ""; } catch { return ""; } }
        }
        public static string WinUser
        {
            get { try { return Environment.UserName ?? ""; } catch { return ""; } }
        }

        // ── 내보내기 ──────────────────────────────────────────────────────────

        public static string Export(out int count)
        {
            // Builds the tab-separated backup text for every value under ROOT and its subkeys;
            // count is the number of lines written. A missing ROOT gives an empty string and a
            // count of zero.
            var sb = new StringBuilder();
            int n = 0;
            using (var root = Registry.CurrentUser.OpenSubKey(ROOT))
            {
                if (root != null) Walk(root, "", sb, ref n);
            }
            count = n;
            return sb.ToString();
        }

        /// <summary>
        /// Writes a key's own values before recursing into subkeys. Path is relative to ROOT, so
        /// the empty path means ROOT itself and child paths join with a backslash, e.g. "GRID\\A".
        /// </summary>
        private static void Walk(RegistryKey k, string path, StringBuilder sb, ref int n)
        {
            foreach (string name in k.GetValueNames())
            {
                string kind, val;
                try
                {
                    // DoNotExpandEnvironmentNames keeps an ExpandString exactly as stored, so a
                    // restore writes back the unexpanded text rather than this PC's expanded
                    // paths.
                    object v = k.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                    switch (k.GetValueKind(name))
                    {
                        case RegistryValueKind.DWord: kind = "D"; val = Convert.ToInt32(v).ToString(CultureInfo.InvariantCulture); break;
                        case RegistryValueKind.QWord: kind = "Q"; val = Convert.ToInt64(v).ToString(CultureInfo.InvariantCulture); break;
                        case RegistryValueKind.ExpandString: kind = "E"; val = Convert.ToString(v); break;
                        // A MultiString is joined with NUL here, and Import splits on NUL again.
                        // Esc turns the NUL into the two characters backslash-zero, so the line
                        // stays plain text.
                        case RegistryValueKind.MultiString: kind = "M"; val = string.Join("\0", (string[])v); break;
                        case RegistryValueKind.Binary: kind = "B"; val = Convert.ToBase64String((byte[])v); break;
                        default: kind = "S"; val = Convert.ToString(v, CultureInfo.InvariantCulture); break;
                    }
                }
                catch { continue; }
                // The kind letter is never escaped because it is always one of D, Q, E, M, B or S.
                sb.Append(Esc(path)).Append('\t').Append(Esc(name)).Append('\t').Append(kind).Append('\t').Append(Esc(val)).Append('\n');
                n++;
            }
            foreach (string sub in k.GetSubKeyNames())
            {
                using (RegistryKey child = k.OpenSubKey(sub))
                    if (child != null) Walk(child, path.Length == 0 ? sub : path + "\\" + sub, sb, ref n);
            }
        }

        // ── 가져오기 ──────────────────────────────────────────────────────────

        /// <summary>
        /// data 의 설정을 이 PC 레지스트리에 쓴다. 읽은 줄 수를 돌려준다.
        /// 주의: 호출자가 창을 닫은 뒤 요청할 것 — 닫힘 이벤트가 다시 백업해 버린다.
        /// </summary>
        public static int Import(string data)
        {
            int n = 0;
            // Each line is one value. Blank lines and lines with fewer than four tab fields are
            // skipped and not counted. Extra fields beyond the fourth are ignored.
            string[] rows = (data ?? "").Split('\n');
            foreach (string line in rows)
            {
                if (line.Length == 0) continue;
                string[] f = line.Split('\t');
                if (f.Length < 4) continue;
                string path = Unesc(f[0]), name = Unesc(f[1]), val = Unesc(f[3]);
                try
                {
                    // CreateSubKey opens the key or creates it, so a path missing on this PC is
                    // built first. Existing values with other names are left alone.
                    using (RegistryKey k = Registry.CurrentUser.CreateSubKey(path.Length == 0 ? ROOT : ROOT + @"\" + path))
                    {
                        switch (f[2])
                        {
                            // Numbers are parsed with the invariant culture to match Export. A bad
                            // number throws, and only that line is logged and skipped.
                            case "D": k.SetValue(name, int.Parse(val, CultureInfo.InvariantCulture), RegistryValueKind.DWord); break;
                            case "Q": k.SetValue(name, long.Parse(val, CultureInfo.InvariantCulture), RegistryValueKind.QWord); break;
                            case "E": k.SetValue(name, val, RegistryValueKind.ExpandString); break;
                            case "M": k.SetValue(name, val.Split('\0'), RegistryValueKind.MultiString); break;
                            case "B": k.SetValue(name, Convert.FromBase64String(val), RegistryValueKind.Binary); break;
                            // Any unknown kind letter, including S, is written back as a plain
                            // string.
                            default: k.SetValue(name, val, RegistryValueKind.String); break;
                        }
                    }
                    // The count only rises after a successful SetValue, so the returned number is
                    // the values actually written.
                    n++;
                }
                catch (Exception ex) { ErrorLogger.Log("SettingsBackup.Import " + path + "\\" + name, ex); }
            }
            return n;
        }

        // 줄바꿈/탭/백슬래시/널 — 값의 줄바꿈이 줄 구분을 깨지 않게 한다.
        private static string Esc(string s)
        {
            // The backslash must be doubled first. Otherwise the backslashes added for tab and
            // newline would be doubled again and come back wrong.
            return (s ?? "").Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\0", "\\0");
        }
        private static string Unesc(string s)
        {
            // Reverses Esc. An unknown pair gives the second character as it is, and a lone
            // trailing backslash is kept.
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char d = s[++i];
                    sb.Append(d == 't' ? '\t' : d == 'n' ? '\n' : d == 'r' ? '\r' : d == '0' ? '\0' : d);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        // 마지막 백업과 같은지 — 종료 때 매번 DB 를 쓰지 않게 한다.
        private static string Hash(string s)
        {
            using (var sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(s ?? "")));
        }

        // ── DB ────────────────────────────────────────────────────────────────

        private static SqlConnection Open()
        {
            // 끊긴 회선에서 창이 멈춰 보이지 않게 — 연결만 짧게 시도한다.
            var sb = new SqlConnectionStringBuilder(AppGlobals.MainDbConnectionString) { ConnectTimeout = 5 };
            var cn = new SqlConnection(sb.ConnectionString);
            cn.Open();
            return cn;
        }

        private static DbString N(string s)
        {
            return new DbString { Value = s ?? "", IsAnsi = false, Length = -1 };
        }

        // ── 종료 때 백업 ──────────────────────────────────────────────────────

        /// <summary>
        /// 지금 설정을 올린다. 같은 키가 있으면 내용만 바꾼다(업서트).
        /// 내용이 직전 백업과 같으면 건너뛴다 — 단, force 면 시각을 갱신한다
        /// (다른 PC 에서 이 PC 의 백업 시각이 오래돼 보이지 않게, 비우기를 했을 때).
        /// </summary>
        public static bool Backup(bool force, out string error)
        {
            error = null;
            try
            {
                // With no data source loaded, nothing is sent, so an unconfigured start cannot
                // overwrite the server copy.
                if (string.IsNullOrEmpty(AppGlobals.MainDbDataSource)) return false;  // 설정을 안 읽은 상태(시연 등) — 덮어쓰지 않는다
                int n;
                string data = Export(out n);
                if (n == 0) return false;                       // 올릴 것이 없으면 쓰지 않는다

                // The hash of the last successful upload is kept under STATE. An unchanged export
                // on a normal exit skips the DB write entirely.
                string hash = Hash(data);
                if (!force)
                {
                    using (RegistryKey st = Registry.CurrentUser.OpenSubKey(STATE))
                        if (string.Equals(Convert.ToString(st?.GetValue("HASH")), hash, StringComparison.Ordinal))
                            return true;                        // 달라진 것이 없다
                }

                using (var cn = Open())
                {
                    // The text goes in as Unicode NVARCHAR(MAX) through N, so Korean names and
                    // long exports are not cut or converted.
                    var p = new { PC = PcName, US = WinUser, V = N(data), C = n, U = AppGlobals.EmpCd ?? "" };
                    // UPDATE 0건이면 INSERT.
                    if (cn.Execute(
                            "UPDATE WJ006 SET value_006=@V, cnt_006=@C, sys_delete=@U, sys_update=CONVERT(varchar(50),GETDATE(),20) " +
                            " WHERE pcnm_006=@PC AND user_006=@US", p, commandTimeout: 15) == 0)
                        cn.Execute(
                            "INSERT INTO WJ006 (pcnm_006, user_006, value_006, cnt_006, sys_user, sys_insert, sys_update, sys_delete) VALUES (@PC, @US, @V, @C, @U, CONVERT(varchar(50),GETDATE(),20), CONVERT(varchar(50),GETDATE(),20), @U)", p, commandTimeout: 15);
                }
                // The hash is stored only after the DB write succeeds. A failed upload is
                // therefore retried at the next exit.
                using (RegistryKey st = Registry.CurrentUser.CreateSubKey(STATE))
                    st.SetValue("HASH", hash);
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("SettingsBackup.Backup", ex);
                // The message assumes the table is missing or the DB is unreachable, but it is set
                // for any exception in the steps above.
                error = "설정 백업 실패 — 설정 백업 테이블(WJ006)이 없거나 DB에 접속할 수 없습니다." + Environment.NewLine + "(sql\\생성_WJ006_설정백업.sql 실행 필요)";
                return false;
            }
        }

        /// <summary>
        /// 종료할 때 한 번. 변하지 않았으면 건너뛰고, 실패해도 종료를 막지 않는다.
        /// 폼이 닫힌 뒤 부르므로 메시지 창을 띄우지 않는다.
        /// </summary>
        public static void BackupOnExit()
        {
            string err;
            // The error text is dropped because no window remains to show it. Backup has already
            // logged the failure.
            Backup(false, out err);
        }

        // ── 처음 켜진 PC 에서 가져오기 ────────────────────────────────────────

        // 이 PC 에 설정 서브키가 거의 없으면(새 PC 는 0~몇 개) '처음 켜진 PC' 로 본다.
        private static int SettingsKeyCount()
        {
            try
            {
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(ROOT))
                    return k == null ? 0 : k.SubKeyCount;
            }
            catch { return 0; }
        }

        /// <summary>
        /// 이 PC 에 설정이 (하나도·거의) 없으면(새 PC) 가장 최근 백업을 내려 받는다.
        /// 이미 이 PC 에 설정이 있으면 아무 일도 하지 않는다.
        /// </summary>
        public static int RestoreIfEmpty()
        {
            try
            {
                if (SettingsKeyCount() >= EMPTY_KEYS) return 0;
                string data;
                // Only backups with this computer name are considered. This Windows user's row
                // sorts first, then any other user's row by newest sys_update.
                using (var cn = Open())
                    data = cn.QueryFirstOrDefault<string>(
                        "SELECT TOP 1 value_006 FROM WJ006" +
                        " WHERE pcnm_006=@PC " +
                        " ORDER BY CASE WHEN user_006=@US THEN 0 ELSE 1 END, sys_update DESC",
                        new { PC = PcName, US = WinUser }, commandTimeout: 15);
                // No row or an empty value means nothing to restore, and this is not treated as an
                // error.
                if (string.IsNullOrEmpty(data)) return 0;
                int n = Import(data);
                ErrorLogger.LogInfo("SETTINGS", $"설정 자동 복원: PC={PcName}, 값 {n}개");
                return n;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("SettingsBackup.RestoreIfEmpty", ex);
                return 0;
            }
        }

        // ── 다른 PC 설정 가져오기(창 용) ──────────────────────────────────────

        public sealed class Row
        {
            public string pcnm { get; set; }
            public string user { get; set; }
            public int cnt { get; set; }
            public string updated { get; set; }
        }

        /// <summary>
        /// On failure, error is set and an empty list is returned. The dialog checks error before
        /// it checks the count.
        /// </summary>
        public static List<Row> List(out string error)
        {
            error = null;
            try
            {
                using (var cn = Open())
                    return cn.Query<Row>(
                        "SELECT pcnm_006 AS pcnm, user_006 AS [user], ISNULL(cnt_006,0) AS cnt," +
                        "       ISNULL(sys_update,'') AS updated  FROM WJ006 ORDER BY pcnm_006, user_006", commandTimeout: 15).AsList();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("SettingsBackup.List", ex);
                error = "설정 백업 테이블(WJ006)을 읽지 못했습니다. sql\\생성_WJ006_설정백업.sql 을 먼저 실행하세요.";
                return new List<Row>();
            }
        }

        /// <summary>지정한 PC·사용자 백업으로 이 PC 의 설정을 바꾼다.</summary>
        public static int RestoreFrom(string pc, string user, out string error)
        {
            error = null;
            try
            {
                string data;
                using (var cn = Open())
                    data = cn.QueryFirstOrDefault<string>(
                        "SELECT value_006 FROM WJ006 WHERE pcnm_006=@PC AND user_006=@US",
                        new { PC = pc, US = user }, commandTimeout: 15);
                // A missing row and an empty value both come back as a message with zero lines
                // imported.
                if (string.IsNullOrEmpty(data)) { error = "백업 내용이 없습니다."; return 0; }
                return Import(data);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("SettingsBackup.RestoreFrom", ex);
                error = "설정을 가져오지 못했습니다: " + ex.Message;
                return 0;
            }
        }
    }
}
