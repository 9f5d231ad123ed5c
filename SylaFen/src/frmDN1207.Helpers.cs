/*
 * Small helpers shared by search and save. They build the yyyyMMdd key from the three date boxes,
 * read grid and combo text, parse and format numbers, and cut text to a column length.
 */
using System;
using System.Windows.Forms;

using Microsoft.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using Dapper;

namespace SylaFen
{
    // ===== 헬퍼 =====
    public partial class frmDN1207
    {
        private string CurYmd()
        {
            return txtYY.Text.Trim().PadLeft(4, '0')
                 + txtMM.Text.Trim().PadLeft(2, '0')
                 + txtDD.Text.Trim().PadLeft(2, '0');
        }

        /// <summary>
        /// Counts exactly the rows SnapshotRows keeps: rows that are not the new-row placeholder
        /// and whose first cell (product code) is not blank.
        /// </summary>
        private int VisibleRowCount()
        {
            int n = 0;
            foreach (DataGridViewRow r in dgv.Rows)
            {
                if (r.IsNewRow) continue;
                if (Conversions.ToString(r.Cells[0].Value ?? "").Trim().Length > 0) n++;
            }
            return n;
        }

        private static string CdText(ComboBox cbo)
        {
            // Prefers the selected item. The combos are DropDownList, so Text only matters when
            // nothing is selected.
            return (cbo.SelectedItem ?? cbo.Text ?? "").ToString().Trim();
        }

        private static string SS(string s) { return (s ?? "").Trim(); }

        private static decimal ValD(object o)
        {
            decimal v;
            // Grid cells hold formatted strings, so thousands separators are removed first:
            // "1,200" parses to 1200, while blank or non-numeric text yields 0.
            return decimal.TryParse(Conversions.ToString(o ?? "").Trim().Replace(",", ""), out v) ? v : 0m;
        }

        private static bool IsYmd8(string s)
        {
            DateTime dt;
            return DateTime.TryParseExact(s, "yyyyMMdd",
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out dt);
        }

        private static string YmdDash(string s)
        {
            if (s.Length == 8)
                return s.Substring(2, 2) + "-" + s.Substring(4, 2) + "-" + s.Substring(6, 2);
            return s;
        }

        private static string FmtN(decimal? v)
        {
            decimal d = v ?? 0m;
            // Zero shows as a blank cell. Otherwise up to two decimals are kept, so 1234.5 becomes
            // "1,234.5".
            return d == 0m ? "" : d.ToString("#,##0.##");
        }

        // ===== 저장 관련 =====
        private static string SafeText(string s, int maxLen)
        {
            s = (s ?? "").Trim();
            if (s.Length > maxLen) s = s.Substring(0, maxLen);
            return s;
        }
    }
}
