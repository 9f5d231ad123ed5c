/*
 * Holds the update manifest read by System.Text.Json, each property bound to a camelCase key
 * through JsonPropertyName; string properties start empty when their key is absent.
 */
using System.Text.Json.Serialization;

namespace SylaFen.Update
{
    /// <summary>
    /// 자동 업데이트 매니페스트 — JSON 응답 형식:
    /// { "version":"2.3.0", "mandatory":false, "releaseDate":"2026-07-14(화) 17:45",
    ///   "notes":"...", "fileName":"SylaFen.exe", "url":".../SylaFen.exe",
    ///   "sha256":"hex(64)", "sizeBytes":70123456, "minVersion":"2.3.0" }
    /// </summary>
    public sealed class UpdateManifest
    {
        [JsonPropertyName("version")] public string Version { get; set; } = "";
        [JsonPropertyName("mandatory")] public bool Mandatory { get; set; }
        [JsonPropertyName("releaseDate")] public string ReleaseDate { get; set; } = "";
        [JsonPropertyName("notes")] public string Notes { get; set; } = "";
        /// <summary>
        /// Used when the key is absent; the installer keeps only the bare file name and falls back
        /// to this name if the value is unusable.
        /// </summary>
        [JsonPropertyName("fileName")] public string FileName { get; set; } = "SylaFen.exe";
        [JsonPropertyName("url")] public string Url { get; set; } = "";
        [JsonPropertyName("sha256")] public string Sha256 { get; set; } = "";
        /// <summary>
        /// Zero when absent, which skips the post-download size check and leaves progress relying
        /// on Content-Length.
        /// </summary>
        [JsonPropertyName("sizeBytes")] public long SizeBytes { get; set; }
        [JsonPropertyName("minVersion")] public string MinVersion { get; set; } = "";
    }
}
