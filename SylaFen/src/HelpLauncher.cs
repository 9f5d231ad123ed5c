/*
 * Opens the F1 help document for a screen through the shell's default program. The document is a
 * file in the Help folder beside the executable whose name is the program ID, with any extension.
 * When no file is found, the method shows a message. Other errors are only logged.
 */
using System.Diagnostics;

namespace SylaFen;

/// <summary>F1 도움말: 실행파일 옆 Help 폴더의 화면별 문서(프로그램 ID 이름)를 연다.</summary>
public static class HelpLauncher
{
    public static void Open(string progId)
    {
        try
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Help");
            string? file = string.IsNullOrEmpty(progId) || !Directory.Exists(dir) ? null
                : Directory.GetFiles(dir, progId + ".*").FirstOrDefault();
            if (file == null)
            {
                MessageBox.Show("이 화면의 도움말이 없습니다." + (progId.Length > 0 ? " [" + progId + "]" : ""), "도움말",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // UseShellExecute lets the operating system open the document with the program
            // associated with its file type.
            Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
        }
        catch (Exception ex) { ErrorLogger.Log("HelpLauncher.Open", ex); }
    }
}
