/*
 * Replaces the running executable with a newer build described by an UpdateManifest.
 * DownloadVerifyAndSwap shows the modal DownloadForm, which streams the file into the temp folder
 * and accepts it only after the size and SHA256 checks pass. It then tests the install folder for
 * write access and asks to elevate if that fails. Finally it writes a batch script that waits for
 * this process to end, backs up the target, moves the new file over it and restarts it with
 * --updated. A true result means the script is running and the caller must exit so the file is
 * unlocked.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SylaFen.Update
{
    /// <summary>
    /// 다운로드 + 자기교체.
    ///
    /// [방식] 새 EXE 를 임시폴더로 내려받아 SHA256 검증 →
    /// 짧은 배치파일(%TEMP%, exe 폴더 밖)을 띄워 [이 프로세스 종료 대기 후 원본 .bak 백업 → 기존 exe 와 교체 →
    /// 재시작]한다. exe 폴더에 임시 파일을 놔두지 않는다.
    /// 쓰기 권한이 없으면 관리자 권한(UAC runas)으로 배치를 실행한다.
    /// </summary>
    public static class UpdateInstaller
    {
        /// <summary>UI 스레드에서 호출한다. 성공 시 true(호출부는 프로그램을 종료해야 한다).</summary>
        public static bool DownloadVerifyAndSwap(UpdateManifest m)
        {
            string exeDir = Path.GetDirectoryName(Application.ExecutablePath)
                            ?? AppContext.BaseDirectory;
            // GetFileName drops any directory part of the manifest value, so sub\SylaFen.exe
            // becomes SylaFen.exe and the target stays in the executable's folder.
            string fileName = string.IsNullOrWhiteSpace(m.FileName) ? "SylaFen.exe" : Path.GetFileName(m.FileName);
            if (string.IsNullOrWhiteSpace(fileName) || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || fileName.Contains('%'))
                fileName = "SylaFen.exe"; // 배치에 들어가는 이름 — 경로·따옴표·변수 문자 차단
            string target = Path.Combine(exeDir, fileName);
            string tempNew = Path.Combine(Path.GetTempPath(), $"SylaFen_new_{Guid.NewGuid():N}.exe");

            // 1) exe 폴더 밖(%TEMP%)으로 다운로드 + SHA256 검증 (대용량 대비 프로그레스/취소)
            string? err = null;
            using (var dl = new DownloadForm(m, tempNew))
            {
                // Any result other than OK is a cancel or a failure; the partial download is
                // removed either way, and a message appears only when the form recorded an error.
                if (dl.ShowDialog() != DialogResult.OK)
                {
                    err = dl.ErrorMessage; // null = 사용자 취소
                    TryDelete(tempNew);
                    if (!string.IsNullOrEmpty(err))
                        MessageBox.Show("업데이트 실패: " + err, "자동 업데이트", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            // 2) 쓰기 권한 — exe 폴더(=업데이트 대상 폴더)에 쓸 수 없으면 관리자 권한으로 교체
            bool needAdmin = !CanWrite(exeDir);
            // CanWrite creates and deletes a probe file; any exception counts as no write access
            // and leads to the elevation prompt.
            if (needAdmin)
            {
                var go = MessageBox.Show(
                    "설치 폴더에 쓰기 권한이 없습니다.\n\n폴더: " + exeDir + "\n\n" +
                    "관리자 권한으로 업데이트를 적용할까요?\n" +
                    "(다음에 뜨는 사용자 계정 컨트롤 창에서 [예]를 눌러 주세요)",
                    "자동 업데이트", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                // Declining elevation removes the verified download and returns false, so startup
                // continues without the update.
                if (go != DialogResult.Yes) { TryDelete(tempNew); return false; }
            }

            // 3) 교체 배치 실행 후 자신 종료
            try
            {
                // The current process ID goes into the script so it can poll until this instance
                // has exited and released the executable.
                string bat = WriteSwapper(target, tempNew, Process.GetCurrentProcess().Id);
                var psi = new ProcessStartInfo
                {
                    FileName = "cmd.exe",
                    Arguments = "/c \"\"" + bat + "\"\"", // 경로 공백 대비 이중 따옴표
                    UseShellExecute = true,               // runas 사용을 위해 shell 실행
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                };
                if (needAdmin) psi.Verb = "runas";
                try { Process.Start(psi); }
                catch (Win32Exception we) when (we.NativeErrorCode == 1223) // UAC 취소
                {
                    // Error 1223 is ERROR_CANCELLED, raised when the UAC prompt is declined;
                    // nothing was started, so both the download and the script are removed.
                    TryDelete(tempNew); TryDelete(bat);
                    MessageBox.Show("관리자 권한 요청이 취소되어 업데이트를 적용하지 못했습니다.",
                        "자동 업데이트", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                // True is returned as soon as the script starts; the script keeps waiting for this
                // PID, so the swap happens only after the caller exits.
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("UpdateInstaller.Swap", ex);
                TryDelete(tempNew);
                MessageBox.Show("업데이트 적용 실패: " + ex.Message, "자동 업데이트", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>
        /// 교체 배치 — 대기(tasklist PID) → 1초 여유 → 원본 .bak 백업 → 교체(실패 시 5회 재시도) →
        /// 재시작 → 자기삭제.
        /// </summary>
        private static string WriteSwapper(string target, string newExe, int pid)
        {
            string bat = Path.Combine(Path.GetTempPath(), $"quatafen_upd_{Guid.NewGuid():N}.bat");
            var sb = new StringBuilder();
            sb.AppendLine("@echo off");
            // Code page 65001 makes the console read the UTF-8 bytes written below, so the Korean
            // failure text and non-ASCII paths are interpreted correctly.
            sb.AppendLine("chcp 65001 >nul");
            sb.AppendLine($"set \"TARGET={target}\"");
            sb.AppendLine($"set \"NEWEXE={newExe}\"");
            sb.AppendLine($"set \"PID={pid}\"");
            sb.AppendLine(":wait");
            // find sets errorlevel 0 while the PID still appears in the tasklist output, so the
            // next line sleeps one second and checks again until the process is gone.
            sb.AppendLine("tasklist /FI \"PID eq %PID%\" 2>nul | find \"%PID%\" >nul");
            sb.AppendLine("if not errorlevel 1 ( timeout /t 1 /nobreak >nul & goto wait )");
            sb.AppendLine("timeout /t 1 /nobreak >nul"); // exe 잠금 해제 여유
            sb.AppendLine("copy /y \"%TARGET%\" \"%TARGET%.bak\" >nul 2>&1"); // 원본 백업(롤백용)
            sb.AppendLine("set /a n=0");
            sb.AppendLine(":swap");
            // n counts failed moves with a one-second wait between them; after the fifth failure
            // the script jumps to fail instead of retrying.
            sb.AppendLine("move /y \"%NEWEXE%\" \"%TARGET%\" >nul 2>&1");
            sb.AppendLine("if not errorlevel 1 goto done");
            sb.AppendLine("set /a n+=1");
            sb.AppendLine("if %n% geq 5 goto fail");
            sb.AppendLine("timeout /t 1 /nobreak >nul & goto swap");
            sb.AppendLine(":done");
            // The restarted copy gets --updated so its startup skips the update check instead of
            // offering the same update again.
            sb.AppendLine("start \"\" \"%TARGET%\" --updated");
            // %~f0 expands to the script's own full path, so the batch deletes itself after
            // launching the new executable.
            sb.AppendLine("del \"%~f0\" >nul 2>&1");
            sb.AppendLine("exit /b 0");
            sb.AppendLine(":fail");
            sb.AppendLine("echo 업데이트 적용에 실패했습니다. 프로그램을 다시 실행해 주세요.");
            sb.AppendLine("pause");
            sb.AppendLine("del \"%~f0\" >nul 2>&1");
            File.WriteAllText(bat, sb.ToString(), new UTF8Encoding(false)); // BOM 없음 — @echo/chcp 지시자 깨짐 방지
            return bat;
        }

        private static bool CanWrite(string dir)
        {
            try
            {
                // The GUID in the probe name keeps it from clashing with real files; an exception
                // on either the write or the delete counts as not writable.
                string probe = Path.Combine(dir, $".wjupd_{Guid.NewGuid():N}.tmp");
                File.WriteAllText(probe, "x");
                File.Delete(probe);
                return true;
            }
            catch { return false; }
        }

        private static void TryDelete(string p)
        {
            try { if (File.Exists(p)) File.Delete(p); } catch { }
        }

        /// <summary>
        /// Returns the digest as 64 uppercase hex characters with BitConverter's dashes removed;
        /// the check against the manifest ignores case and trims the manifest value.
        /// </summary>
        public static string Sha256Hex(string path)
        {
            using var sha = SHA256.Create();
            using var fs = File.OpenRead(path);
            return BitConverter.ToString(sha.ComputeHash(fs)).Replace("-", "");
        }

        /// <summary>간단한 모달 진행창 — 다운로드 + (취소)</summary>
        private sealed class DownloadForm : Form
        {
            private readonly UpdateManifest _m;
            private readonly string _dest;
            private readonly ProgressBar _bar;
            private readonly Label _lbl;
            private readonly Button _btnCancel;
            private readonly CancellationTokenSource _cts = new();
            public string? ErrorMessage { get; private set; }

            public DownloadForm(UpdateManifest m, string dest)
            {
                _m = m;
                _dest = dest;
                Text = "자동 업데이트";
                FormBorderStyle = FormBorderStyle.FixedDialog;
                StartPosition = FormStartPosition.CenterScreen;
                // With the control box off the dialog has no close button, so Cancel is the only
                // way to stop the download.
                MinimizeBox = false; MaximizeBox = false; ControlBox = false;
                ClientSize = new System.Drawing.Size(420, 120);
                Font = new System.Drawing.Font("굴림", 9f);

                _lbl = new Label { Left = 16, Top = 16, Width = 388, Height = 34, Text = "새 버전 " + _m.Version + " 다운로드 중..." };
                _bar = new ProgressBar { Left = 16, Top = 54, Width = 388, Height = 22, Minimum = 0, Maximum = 100 };
                _btnCancel = new Button { Left = 328, Top = 84, Width = 76, Height = 26, Text = "취소" };
                // Cancel only signals the token; the pending request, read or write then throws
                // OperationCanceledException, which RunAsync turns into a Cancel result with no
                // error message.
                _btnCancel.Click += (s, e) => { _cts.Cancel(); _btnCancel.Enabled = false; };
                Controls.AddRange(new Control[] { _lbl, _bar, _btnCancel });

                // The download starts once the dialog is visible; ShowDialog returns when RunAsync
                // sets DialogResult and closes the form.
                Shown += async (s, e) => await RunAsync();
            }

            private async Task RunAsync()
            {
                try
                {
                    // With an infinite timeout a large download is never cut off by time; only the
                    // cancellation token stops it.
                    using var http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
                    // ResponseHeadersRead returns as soon as the headers arrive, so the body is
                    // streamed to disk in chunks instead of buffered whole.
                    using var resp = await http.GetAsync(_m.Url, HttpCompletionOption.ResponseHeadersRead, _cts.Token);
                    resp.EnsureSuccessStatusCode();
                    // Content-Length is preferred over the manifest size; if both are missing or
                    // zero, total is 0 and no progress is reported.
                    long total = resp.Content.Headers.ContentLength ?? _m.SizeBytes;
                    using (var src = await resp.Content.ReadAsStreamAsync())
                    using (var dst = new FileStream(_dest, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        var buf = new byte[81920];
                        long read = 0;
                        int n;
                        while ((n = await src.ReadAsync(buf, _cts.Token)) > 0)
                        {
                            await dst.WriteAsync(buf, 0, n, _cts.Token);
                            read += n;
                            // Example: 41,943,040 of 83,886,080 bytes gives 50. The multiply
                            // happens in long before dividing, and SetProgress clamps to 0 to 100
                            // if more bytes arrive than announced.
                            if (total > 0) SetProgress((int)(read * 100 / total), read, total);
                        }
                    }

                    // 무결성 검증 — 위장/손상 EXE 설치 방지
                    if (_m.SizeBytes > 0 && new FileInfo(_dest).Length != _m.SizeBytes)
                        throw new Exception("다운로드 크기가 매니페스트와 다릅니다.");
                    _lbl.Invoke(new Func<string>(() => _lbl.Text = "무결성 검증 중..."));
                    // A manifest without a hash makes the download fail, so an unchecked file is
                    // never accepted.
                    if (string.IsNullOrWhiteSpace(_m.Sha256))
                        throw new Exception("매니페스트에 SHA256 값이 없어 파일을 검증할 수 없습니다.");
                    string got = UpdateInstaller.Sha256Hex(_dest);
                    if (!string.Equals(got, _m.Sha256.Trim(), StringComparison.OrdinalIgnoreCase))
                        throw new Exception("SHA256 불일치 — 파일이 손상되었을 수 있습니다.");

                    DialogResult = DialogResult.OK;
                    Close();
                }
                catch (OperationCanceledException)
                {
                    ErrorMessage = null; // 사용자 취소
                    DialogResult = DialogResult.Cancel;
                    Close();
                }
                catch (Exception ex)
                {
                    ErrorLogger.Log("UpdateInstaller.Download", ex);
                    ErrorMessage = ex.Message;
                    // Abort marks a failure; the caller distinguishes it from a cancel by
                    // ErrorMessage being non-null, not by this value.
                    DialogResult = DialogResult.Abort; // 실패(취소와 구분)
                    Close();
                }
            }

            private void SetProgress(int pct, long read, long total)
            {
                // Progress can arrive while the form is closing; the disposed check and the empty
                // catch keep a late update from breaking the download loop.
                if (IsDisposed) return;
                try
                {
                    _bar.Invoke(new Action(() =>
                    {
                        _bar.Value = Math.Max(0, Math.Min(100, pct));
                        // Sizes use 1,048,576 bytes per MB, so 52,428,800 bytes shows as 50.0.
                        _lbl.Text = $"새 버전 {_m.Version} 다운로드 중...  {read / 1048576.0:0.0} / {total / 1048576.0:0.0} MB ({pct}%)";
                    }));
                }
                catch { }
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing) _cts.Dispose();
                base.Dispose(disposing);
            }
        }
    }
}
