/*
 * Provides forgiving number helpers, a scalar-query wrapper, a partner-type lookup and registry
 * persistence of the window's bounds. The parse helpers turn null, DBNull and unparsable text into
 * 0 rather than throwing. SaveSettings and RestoreSettings use the same four value names under
 * REG_ROOT, so whatever one writes the other reads back.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Dapper;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen
{
    public partial class frmDN2100 : Form
    {
        // ── 숫자 헬퍼 ───────────────────────────────────────

        /// <summary>숫자 → 천단위 콤마 문자열(0은 공백)</summary>
        private static string FmtN(decimal v)
        {
            // Zero shows as blank so empty cells stay empty; otherwise commas appear with up to
            // two decimals, e.g. 1234.5 becomes "1,234.5".
            if (v == 0) return "";
            return v.ToString("#,##0.##");
        }

        /// <summary>콤마·공백 제거 후 decimal로 변환, 실패 시 0</summary>
        private static decimal ParseN(string s)
        {
            decimal d;
            // Commas are removed before parsing, so " 1,234 " yields 1234, and ParseN reads FmtN's
            // blank back as 0.
            return decimal.TryParse((s ?? "").Replace(",", "").Trim(), out d) ? d : 0;
        }

        /// <summary>문자열 → int 변환, 실패 시 0</summary>
        private static int ToInt(string s) => int.TryParse((s ?? "").Trim(), out var n) ? n : 0;

        /// <summary>object → decimal, DBNull·null·파싱 실패 시 0</summary>
        private static decimal ToDec(object o)
        {
            if (o == null || o == DBNull.Value) return 0;
            // Parses the value's ToString text, so commas are not stripped here as they are in
            // ParseN.
            return decimal.TryParse(o.ToString(), out var d) ? d : 0;
        }

        /// <summary>Dapper ExecuteScalar 래퍼 — null·오류 시 0</summary>
        private static decimal ScalarD(Microsoft.Data.SqlClient.SqlConnection cn, string sql, object param)
        {
            // A missing row, a NULL result and any exception all return 0, so callers cannot tell
            // a failure from a real zero.
            try { return cn.ExecuteScalar<decimal?>(sql, param) ?? 0; }
            catch { return 0; }
        }

        /// <summary>
        /// 거래처(WJ020)의 orgb_020 값이 '시장사입'인지 확인
        /// </summary>
        private static bool IsSijangSaip(string jpcd)
        {
            if (string.IsNullOrWhiteSpace(jpcd)) return false;
            try
            {
                using var cn = DbHelper.GetMainConnection();
                var v = cn.ExecuteScalar<string>(
                    "SELECT orgb_020 FROM WJ020 WHERE jpcd_020=@J",
                    new { J = jpcd.Trim() });
                // A missing row gives null, which becomes "" and so returns false.
                return (v ?? "").Trim() == "시장사입";
            }
            catch (Exception ex)
            {
                // Errors are logged and treated as not matching.
                ErrorLogger.Log("frmDN2100.IsSijangSaip", ex);
                return false;
            }
        }

        // ── 폼 위치·크기 저장/복원 ───────────────────────────

        /// <summary>폼 위치·크기를 레지스트리에 저장</summary>
        private void SaveSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
                if (key == null) return;
                key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
                key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
                key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
                key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
            }
            catch { }
        }

        /// <summary>레지스트리에서 저장된 폼 위치·크기 복원</summary>
        private void RestoreSettings()
        {
            try
            {
                using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
                if (key == null) return;
                // Missing values fall back to 20,20 and 1320×720; width and height are raised to
                // MinimumSize, while position is not checked, and any read error keeps the current
                // bounds.
                SetBounds(
                    Convert.ToInt32(key.GetValue("FORM_LEFT", 20)),
                    Convert.ToInt32(key.GetValue("FORM_TOP", 20)),
                    Math.Max(Convert.ToInt32(key.GetValue("FORM_WIDTH", 1320)), MinimumSize.Width),
                    Math.Max(Convert.ToInt32(key.GetValue("FORM_HEIGHT", 720)), MinimumSize.Height));
            }
            catch { }
        }
    }
}
