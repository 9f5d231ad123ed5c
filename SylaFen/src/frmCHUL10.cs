/*
 * Stores the window's left, top, width and height as DWORD values under REG_ROOT in
 * HKEY_CURRENT_USER, and restores them at load. Any registry error is swallowed, so saving or
 * restoring never blocks the form.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace SylaFen;

public partial class frmCHUL10 : Form
{
    private void SaveSettings()
    {
        try
        {
            using var key = Registry.CurrentUser.CreateSubKey(REG_ROOT);
            if (key is null) return;
            key.SetValue("FORM_LEFT", Left, RegistryValueKind.DWord);
            key.SetValue("FORM_TOP", Top, RegistryValueKind.DWord);
            key.SetValue("FORM_WIDTH", Width, RegistryValueKind.DWord);
            key.SetValue("FORM_HEIGHT", Height, RegistryValueKind.DWord);
        }
        catch { }
    }

    private void RestoreSettings()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(REG_ROOT);
            if (key is null) return;
            // Missing values fall back to 40, 40 and 1320 × 760. Width and height are raised to
            // MinimumSize, so a stored width of 800 comes back as 1100.
            SetBounds(
                Conversions.ToInteger(key.GetValue("FORM_LEFT", 40)),
                Conversions.ToInteger(key.GetValue("FORM_TOP", 40)),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_WIDTH", 1320)), MinimumSize.Width),
                Math.Max(Conversions.ToInteger(key.GetValue("FORM_HEIGHT", 760)), MinimumSize.Height));
        }
        catch { }
    }
}
