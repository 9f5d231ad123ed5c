/*
 * Appends timestamped lines to daily UTF-8 files in a Logs folder beside the application.
 * Exceptions go to error_yyyyMMdd.log with message and stack trace, and plain messages go to
 * info_yyyyMMdd.log. Any failure while logging is swallowed.
 */
using System;
using System.IO;

namespace SylaFen
{
    public static class ErrorLogger
    {
        private static readonly string _logPath = Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory, "Logs");

        public static void Log(string location, Exception ex)
        {
            try
            {
                Directory.CreateDirectory(_logPath);
                // The file name uses today's date, while each entry carries the current time to
                // the second.
                string filePath = Path.Combine(_logPath, $"error_{DateTime.Today:yyyyMMdd}.log");
                string entry = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] [{location}] {ex.Message}{Environment.NewLine}" +
                               $"  StackTrace: {ex.StackTrace}{Environment.NewLine}";
                File.AppendAllText(filePath, entry, System.Text.Encoding.UTF8);
            }
            catch { /* 로그 실패는 무시 */ }
        }

        public static void LogInfo(string category, string msg)
        {
            try
            {
                Directory.CreateDirectory(_logPath);
                string filePath = Path.Combine(_logPath, $"info_{DateTime.Today:yyyyMMdd}.log");
                string entry = $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] [{category}] {msg}{Environment.NewLine}";
                File.AppendAllText(filePath, entry, System.Text.Encoding.UTF8);
            }
            catch { }
        }
    }
}
