using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Windows.Forms;

namespace SylaFen.Update
{
    /// <summary>
    /// 부팅 시 업데이트 1회 확인 + 갱신.
    ///
    /// 원칙: 새 버전 안내(변경사항 포함) + 확인창(필수 업데이트면 안내만)을 거치고
    /// 다운로드 무결성(SHA256) 검증 후에만 설치한다(위장/손상 바이너리 설치 방지).
    /// **전 구간 try/catch 로 감싸 실패해도 기존 로그인 흐름으로 진행**(폴백 정책).
    /// </summary>
    public static class UpdateService
    {
        /// <summary>현재 앱 버전(어셈블리 이름의 Version)</summary>
        public static Version CurrentVersion
        {
            get
            {
                var asm = System.Reflection.Assembly.GetExecutingAssembly();
                var v = asm.GetName().Version;
                // Without an assembly version, any parsable manifest version counts as newer.
                return v ?? new Version(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// 로그인 전 1회 호출. 갱신이 진행되어 앱이 교체되면 true 를 반환(호출부는 프로그램 종료).
        /// 매니페스트가 비활성(빈 URL)/무응답/실패/최신이면 false(=정상 흐름 계속, 다시 묻지 않음).
        /// </summary>
        public static bool RunStartupCheckAndMaybeUpdate()
        {
            try
            {
                UpdateManifest? m = Check();
                if (m == null) return false;                 // 비활성/무응답/최신 — 로그인 흐름 계속
                // Being below minVersion forces a mandatory install even if the manifest flag is
                // false.
                bool mandatory = m.Mandatory || IsBelowMinVersion(m);
                string msg =
                    "새 버전이 있습니다.\n\n" +
                    $"    현재 버전 : {CurrentVersion.ToString(3)}\n" +
                    $"    새  버전 : {m.Version}" + (string.IsNullOrWhiteSpace(m.ReleaseDate) ? "" : "  (" + m.ReleaseDate + ")") + "\n\n" +
                    (string.IsNullOrWhiteSpace(m.Notes) ? "" : "[변경사항]\n" + m.Notes + "\n\n") +
                    (mandatory ? "필수 업데이트입니다. 지금 설치합니다." : "지금 업데이트하시겠습니까?");

                // Mandatory only skips the question. Cancelling the download or UAC still returns
                // false, and login continues.
                if (mandatory)
                {
                    MessageBox.Show(msg, "자동 업데이트", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (MessageBox.Show(msg, "자동 업데이트", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                             MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                {
                    return false; // 나중에
                }
                return UpdateInstaller.DownloadVerifyAndSwap(m);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("UpdateService.RunStartupCheck", ex);
                return false; // 폴백
            }
        }

        /// <summary>매니페스트 조회(최신이거나 조회 실패/비활성이면 null)</summary>
        public static UpdateManifest? Check()
        {
            string url = AppConfig.UpdateManifestUrl; // 없으면 빈 값 → 이번 세션 비활성
            if (string.IsNullOrWhiteSpace(url)) return null;
            UpdateManifest? m;
            try
            {
                // The 5 s limit bounds how long startup blocks on the synchronous wait below.
                using var http = new HttpClient { Timeout = System.TimeSpan.FromSeconds(5) };
                // 캐시된 JSON 대신 매번 원본 조회
                http.DefaultRequestHeaders.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue { NoCache = true };
                // 응답 앞에 BOM(\uFEFF)·공백이 붙는 경우가 있어 먼저 정리한다
                string raw = http.GetStringAsync(url).GetAwaiter().GetResult()
                    .TrimStart('\uFEFF', '\u200B').Trim();
                m = JsonSerializer.Deserialize<UpdateManifest>(raw);
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("UpdateService.Check", ex);
                return null; // 네트워크/파싱 실패 → 기존 흐름 폴백
            }
            // A missing version, one not newer, or an empty URL all mean "no update".
            if (m == null || string.IsNullOrWhiteSpace(m.Version)) return null;
            if (!IsNewer(m.Version)) return null; // 이미 최신
            if (string.IsNullOrWhiteSpace(m.Url)) return null;
            return m;
        }

        /// <summary>매니페스트 버전이 현재 버전보다 높으면 true</summary>
        public static bool IsNewer(string manifestVersion)
        {
            return TryParse(manifestVersion, out Version? mv) && mv! > CurrentVersion;
        }

        private static bool IsBelowMinVersion(UpdateManifest m)
        {
            return TryParse(m.MinVersion, out Version? mn) && CurrentVersion < mn!;
        }

        private static bool TryParse(string s, out Version? v)
        {
            v = null;
            if (string.IsNullOrWhiteSpace(s)) return false;
            // "2.3.0-rc1" 같은 접미는 숫자부만 파싱
            string core = s.Split('-', '+')[0].Trim();
            // A single number like "3" fails Version.TryParse, which needs at least major.minor.
            if (System.Version.TryParse(core, out var parsed)) { v = parsed; return true; }
            return false;
        }
    }
}
