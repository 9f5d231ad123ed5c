/*
 * Plays a login-screen MP3 through Win32 MCI string commands under one fixed alias. Play finds the
 * file, copies it to the temp folder, closes any earlier use of the alias, then opens and plays
 * it. Failures are logged and never thrown. Cleanup closes the same alias, so callers should pair
 * it with Play to stop playback.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SylaFen
{
    /// <summary>
    /// 로그인 화면 배경 음악 재생.
    /// mciSendString — 별도 DLL 불필요, 비동기(repaint 블로킹 없음).
    /// </summary>
    public static class LoginSound
    {
        /// <summary>
        /// Play and Cleanup share this alias. Reopening an alias that is still open fails, which is
        /// why Play closes it first.
        /// </summary>
        private const string ALIAS_NAME = "wjLoginBgm";
        private const string MUSIC_FILENAME = "logosong.mp3";
        private const string DEV_PATH = @"D:\QUATAFEN-SOURCE\프로젝트-C#NET\music";

        /// <summary>temp에 복사해 재생할 파일 이름.</summary>
        private const string TEMP_NAME = "logosong.mp3";

        // ── Win32 MCI ──────────────────────────────────────────
        [DllImport("winmm.dll", CharSet = CharSet.Unicode)]
        private static extern int mciSendString(
            string command, StringBuilder returnString, int returnLength, IntPtr hwndCallback);

        /// <summary>
        /// Converts a nonzero MCI return code into readable text for the log.
        /// </summary>
        [DllImport("winmm.dll", CharSet = CharSet.Unicode)]
        private static extern int mciGetErrorString(
            int errorCode, StringBuilder buffer, int bufferLength);

        /// <summary>
        /// logosong.mp3를 재생한다.
        /// 원본을 temp에 복사 후 MCI로 재생하여 원본 파일이 잠기지 않게 한다.
        /// 배포 폴더 / 개발 폴더 자동 감지.
        /// </summary>
        public static void Play()
        {
            try
            {
                string sourcePath = ResolveSourcePath();
                if (string.IsNullOrEmpty(sourcePath))
                {
                    ErrorLogger.Log("LoginSound.Play", new Exception("음악 파일을 찾을 수 없습니다 (music 폴더 확인)"));
                    return;
                }

                // temp에 복사 — 복사 실패 시 원본으로 재생
                string tempPath = Path.Combine(Path.GetTempPath(), TEMP_NAME);
                // The copy overwrites any earlier temp copy. If copying throws, the source file
                // itself is opened instead.
                try { File.Copy(sourcePath, tempPath, true); } catch { tempPath = sourcePath; }

                // Its return code is ignored because closing an alias that is not open simply
                // reports an error.
                SendCmd($"close {ALIAS_NAME}");
                // The path is quoted so folders with spaces still parse as one MCI argument. A
                // nonzero rc means the open failed and play is skipped.
                int rc = SendCmd($"open \"{tempPath}\" alias {ALIAS_NAME}");
                if (rc != 0)
                {
                    ErrorLogger.Log("LoginSound.Play.open", new Exception($"MCI open 실패 ({rc}): {GetMciError(rc)} / 경로: {tempPath}"));
                    return;
                }

                // Without a wait flag, play returns at once and the music keeps playing in the
                // background.
                int pr = SendCmd($"play {ALIAS_NAME}");
                if (pr != 0)
                    ErrorLogger.Log("LoginSound.Play.play", new Exception($"MCI play 실패 ({pr}): {GetMciError(pr)}"));
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("LoginSound.Play", ex);
            }
        }

        /// <summary>
        /// MCI alias 닫기.
        /// </summary>
        public static void Cleanup()
        {
            try { SendCmd($"close {ALIAS_NAME}"); } catch { }
        }

        // ── MCI helper ─────────────────────────────────────────
        private static int SendCmd(string cmd)
        {
            var sb = new StringBuilder(256);
            // The return buffer is required by the API but its contents are not used.
            return mciSendString(cmd, sb, sb.Capacity, IntPtr.Zero);
        }

        private static string GetMciError(int errorCode)
        {
            var sb = new StringBuilder(256);
            try
            {
                mciGetErrorString(errorCode, sb, sb.Capacity);
                // The API's return value is ignored. An unknown code therefore yields whatever
                // text the buffer holds, possibly empty.
                return sb.ToString().Trim();
            }
            catch
            {
                return $"코드 {errorCode}";
            }
        }

        /// <summary>
        /// 배포 폴더 → 개발 폴더 순으로 소스 파일 탐색.
        /// </summary>
        private static string ResolveSourcePath()
        {
            try
            {
                // The music folder next to the executable is checked first, then the development
                // folder.
                string deployPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "music", MUSIC_FILENAME);
                if (File.Exists(deployPath)) return deployPath;

                string devPath = Path.Combine(DEV_PATH, MUSIC_FILENAME);
                if (File.Exists(devPath)) return devPath;
            }
            catch { }
            // An empty result makes Play log a missing-file error and return.
            return "";
        }
    }
}
