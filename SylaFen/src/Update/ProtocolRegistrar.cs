using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SylaFen.Update
{
    /// <summary>
    /// quatafen:// 프로토콜 핸들러 등록 (HKCU 전용 — 관리자권한 불필요).
    /// 등록값: HKCU\Software\Classes\quatafen\shell\open\command = "<ProcessPath>" "%1".
    /// 변경되면(EXE 이동 등) 시작 시 갱신.
    /// </summary>
    public static class ProtocolRegistrar
    {
        private const string Scheme = "quatafen";

        /// <summary>현재 실행 파일로 핸들러를 등록/갱신한다(이미 같은 값이면 쓰지 않음).</summary>
        public static void EnsureRegistered()
        {
            try
            {
                string exe = Application.ExecutablePath;
                string cmd = "\"" + exe + "\" \"%1\"";

                using var root = Registry.CurrentUser.CreateSubKey(@"Software\Classes\" + Scheme);
                if (root == null) return;
                using (var existing = Registry.CurrentUser.OpenSubKey(@"Software\Classes\" + Scheme + @"\shell\open\command"))
                {
                    if (existing?.GetValue("") is string v && v == cmd) return; // 이미 동일 — 무변경
                }
                root.SetValue("", "URL:Quatafen Protocol");
                root.SetValue("URL Protocol", "");
                using (var icon = root.CreateSubKey("DefaultIcon")) icon?.SetValue("", exe + ",0");
                using (var open = root.CreateSubKey(@"shell\open\command")) open?.SetValue("", cmd);
            }
            catch (Exception ex) { ErrorLogger.Log("ProtocolRegistrar.EnsureRegistered", ex); }
        }
    }
}
