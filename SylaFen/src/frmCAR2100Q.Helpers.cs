/*
 * Supplies parsing, query and window-position helpers for the form. The number parsers turn null
 * or unparsable input into zero instead of failing. ScalarD runs a single-value query, and
 * IsSijangSaip reads one WJ020 row and compares its orgb_020 text to a fixed value. SaveSettings
 * and RestoreSettings share the REG_ROOT key under the current user and use the same four value
 * names.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using SylaFen.Contracts;

namespace SylaFen;

public partial class frmCAR2100Q : Form
{
    private static int ToInt(string s)
    {
        // Whitespace is trimmed first, so " 12 " gives 12, while null, "" or "1.5" give 0.
        return int.TryParse((s ?? "").Trim(), out int result) ? result : 0;
    }

    private static decimal ToDec(object o)
    {
        if (o == null || o == DBNull.Value)
        {
            return 0m;
        }
        // Parses the object's text form, so a boxed 3.5 gives 3.5 and "abc" gives 0.
        return decimal.TryParse(o.ToString(), out decimal result) ? result : 0m;
    }

    private static decimal ScalarD(SqlConnection cn, string sql, object param)
    {
        try
        {
            // A NULL or absent result comes back as 0; a query failure is logged and rethrown.
            return cn.ExecuteScalar<decimal?>(sql, param) ?? 0m;
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCAR2100Q.ScalarD", ex);
            throw;
        }
    }

    private static bool IsSijangSaip(string jpcd)
    {
        // Blank codes skip the query and count as not matching.
        if (jpcd == null || jpcd.Trim().Length == 0)
        {
            return false;
        }
        try
        {
            using SqlConnection cn = DbHelper.GetMainConnection();
            string orgb = cn.ExecuteScalar<string>("SELECT orgb_020 FROM WJ020 WHERE jpcd_020=@J", new
            {
                J = jpcd.Trim()
            });
            // Trimming keeps padded stored values matching; a missing row yields null, which is
            // treated as "".
            return (orgb ?? "").Trim() == "시장사입";
        }
        catch (Exception ex)
        {
            ErrorLogger.Log("frmCAR2100Q.IsSijangSaip", ex);
            // A lookup failure is logged and answered as false rather than rethrown.
            return false;
        }
    }

    private void SaveSettings()
    {
        try
        {
            using Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_ROOT);
            // CreateSubKey opens the key or creates it if absent.
            if (registryKey == null)
            {
                return;
            }
            registryKey.SetValue("FORM_LEFT", base.Left, Microsoft.Win32.RegistryValueKind.DWord);
            registryKey.SetValue("FORM_TOP", base.Top, Microsoft.Win32.RegistryValueKind.DWord);
            registryKey.SetValue("FORM_WIDTH", base.Width, Microsoft.Win32.RegistryValueKind.DWord);
            registryKey.SetValue("FORM_HEIGHT", base.Height, Microsoft.Win32.RegistryValueKind.DWord);
        }
        catch
        {
        }
    }

    private void RestoreSettings()
    {
        try
        {
            using Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (registryKey != null)
            {
                // Absent values default to position (20,20) and size 1320x720. Width and height
                // are raised to MinimumSize, so a stored width of 800 with a minimum of 1000 gives
                // 1000; position is not clamped.
                SetBounds(Conversions.ToInteger(registryKey.GetValue("FORM_LEFT", 20)), Conversions.ToInteger(registryKey.GetValue("FORM_TOP", 20)), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_WIDTH", 1320)), MinimumSize.Width), Math.Max(Conversions.ToInteger(registryKey.GetValue("FORM_HEIGHT", 720)), MinimumSize.Height));
            }
        }
        catch
        {
        }
    }
}
