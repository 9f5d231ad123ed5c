using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data;
using Dapper;

namespace SylaFen
{
    static class Program
    {
        /// <summary>
        /// 진입점 — 순서: 타입 매핑 → 접속정보(App.dat) → 글꼴 → API 주소 → 프로토콜 등록 → 업데이트 확인 → 로그인.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // 문자열 파라미터는 AnsiString 으로
            Dapper.SqlMapper.AddTypeMap(typeof(string), System.Data.DbType.AnsiString);
            // Must run before the /exportconn branch, because the export writes out the connection
            // settings loaded here.
            AppConfig.Load();

            // 인자 /exportconn: 현재 접속정보를 conn_init.dat 로 내보내고 종료
            var args = Environment.GetCommandLineArgs();
            int exportArg = Array.FindIndex(args, a => string.Equals(a, "/exportconn", StringComparison.OrdinalIgnoreCase)
                                               || string.Equals(a, "--exportconn", StringComparison.OrdinalIgnoreCase));
            if (exportArg >= 0)
            {
                // The argument after /exportconn is taken as the output path. Without one,
                // conn_init.dat is written beside the exe.
                string outPath = (exportArg + 1 < args.Length) ? args[exportArg + 1]
                             : System.IO.Path.Combine(AppContext.BaseDirectory, "conn_init.dat");
                MessageBox.Show(AppConfig.ExportInitFile(outPath)
                    ? "접속정보를 내보냈습니다." + Environment.NewLine + outPath
                    : "내보내기 실패 — Logs 폴더의 오류 기록을 확인하세요.", "SylaFen");
                return;
            }

            // 글꼴 설정 로드
            AppFontManager.Load();

            // Set before the update check and login, so every later client call uses the
            // configured address.
            QuatafenApiClient.Instance.BaseUrl = AppConfig.ApiBaseUrl;

            // quatafen:// 프로토콜 등록(HKCU만 써서 관리자권한 불필요)
            SylaFen.Update.ProtocolRegistrar.EnsureRegistered();

            // 업데이트 적용 직후 재시작(--updated)이면 업데이트 확인을 건너뛴다
            bool justUpdated = Array.Exists(Environment.GetCommandLineArgs(),
                a => string.Equals(a, "--updated", StringComparison.OrdinalIgnoreCase));
            // 개발 실행(경로에 \bin\Debug\|Release\)은 자동 업데이트 우회 — 빌드 즉시 강제종료 방지
            if (!justUpdated && !IsDevRun() && SylaFen.Update.UpdateService.RunStartupCheckAndMaybeUpdate())
                return; // 업데이트로 교체·재시작됨 — 현재 프로세스는 종료

            // 화면 밖에 저장된 창 크기/위치 복구 — 로그인 화면보다 먼저
            FormSizeReset.RunOnce();

            Application.Run(new frmLogin());
            Environment.Exit(0); // 마지막 창 종료 후 남은 스레드가 있어도 프로세스를 끝낸다
        }

        /// <summary>개발 실행(VS F5 / --noupdate): 빌드 즉시 종료당하지 않도록 자동 업데이트를 건너뛴다.</summary>
        private static bool IsDevRun()
        {
            // Any exception counts as a normal run, so auto-update stays on.
            try
            {
                if (Debugger.IsAttached) return true;
                if (Array.Exists(Environment.GetCommandLineArgs(),
                        a => string.Equals(a, "--noupdate", StringComparison.OrdinalIgnoreCase)))
                    return true;
                // The trailing separator lets an exe sitting directly in bin\Debug match the
                // "\bin\Debug\" pattern.
                var dir = (System.IO.Path.GetDirectoryName(Application.ExecutablePath) ?? "") + System.IO.Path.DirectorySeparatorChar;
                string sep = System.IO.Path.DirectorySeparatorChar.ToString();
                return dir.IndexOf(sep + "bin" + sep + "Debug" + sep, StringComparison.OrdinalIgnoreCase) >= 0
                    || dir.IndexOf(sep + "bin" + sep + "Release" + sep, StringComparison.OrdinalIgnoreCase) >= 0;
            }
            catch { return false; }
        }
    }
}
