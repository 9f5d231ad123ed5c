/*
 * Looks up codes in WJ010 for the current business unit and one category. A code matches when it
 * equals the keyword exactly or its name contains the keyword. Pick runs the query and then
 * branches. No rows shows a message, one row is used directly, and several rows go to Choose,
 * which builds a grid dialog on the fly. The returned Result has trimmed code and name with
 * Found=true. It has Found=false on a query error, no match or a cancelled choice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dapper;

namespace SylaFen
{
    /// <summary>
    /// 유형코드(WJ010, gubun_010 별 코드·명칭) 찾기 — frmSEG2300 의 유형명 입력(Enter)에서 사용.
    /// 명칭 또는 코드로 찾고, 하나면 바로, 여럿이면 목록에서 골라 돌려준다.
    /// </summary>
    internal static class GanCodeHelper
    {
        internal sealed class Result
        {
            public bool Found { get; set; }
            public string Code { get; set; } = "";
            public string Name { get; set; } = "";
        }

        private sealed class CodeRow
        {
            public string code_010 { get; set; }
            public string name_010 { get; set; }
        }

        /// <summary>gubun 의 코드 중 kw 를 포함하는(또는 코드가 같은) 것을 골라 돌려준다. 없거나 취소면 Found=false.</summary>
        public static Result Pick(string gubun, string kw, IWin32Window owner)
        {
            // A null keyword becomes empty. The LIKE pattern is then "%%", which matches every
            // non-null name, so the whole category is listed.
            kw = (kw ?? "").Trim();
            List<CodeRow> rows;
            try
            {
                using (var con = DbHelper.GetMainConnection())
                    rows = con.Query<CodeRow>(
                        "SELECT code_010, name_010 FROM WJ010 WHERE saup_010=@S AND gubun_010=@G" +
                        " AND (code_010=@K OR name_010 LIKE @L) ORDER BY code_010",
                        new { S = AppGlobals.SaupCd, G = gubun, K = kw, L = "%" + kw + "%" }).AsList();
            }
            catch (Exception ex)
            {
                ErrorLogger.Log("GanCodeHelper.Pick", ex);
                // A database error is only logged, and the caller gets a not-found result with no
                // message box.
                return new Result();
            }
            if (rows.Count == 0)
            {
                MessageBox.Show(owner, "해당 자료가 없습니다.", "유형검색", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return new Result();
            }
            // A single match skips the dialog.
            CodeRow pick = rows.Count == 1 ? rows[0] : Choose(rows, owner);
            if (pick == null) return new Result();
            return new Result { Found = true, Code = (pick.code_010 ?? "").Trim(), Name = (pick.name_010 ?? "").Trim() };
        }

        private static CodeRow Choose(List<CodeRow> rows, IWin32Window owner)
        {
            using (var dlg = new Form { Text = "유형검색", StartPosition = FormStartPosition.CenterParent, Size = new Size(460, 420),
                                        FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, KeyPreview = true })
            {
                var g = new DataGridView
                {
                    Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                    RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false,
                    Font = new Font("굴림", 10f, FontStyle.Bold), BackgroundColor = Color.White
                };
                g.Columns.Add("code", "코드"); g.Columns[0].Width = 80;
                g.Columns.Add("name", "명칭"); g.Columns[1].Width = 340;
                // Grid rows are added in the same order as the list, so CurrentRow.Index maps
                // straight back into rows when a choice is made.
                foreach (var r in rows) g.Rows.Add((r.code_010 ?? "").Trim(), (r.name_010 ?? "").Trim());
                // Row index -1 is the header row and is ignored. Setting DialogResult on a modal
                // form closes it.
                g.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) dlg.DialogResult = DialogResult.OK; };
                dlg.KeyDown += (s, e) =>
                {
                    // KeyPreview sends keys to the form before the grid. SuppressKeyPress stops
                    // Enter from also moving the grid to the next row, so the highlighted row
                    // stays current.
                    if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; dlg.DialogResult = DialogResult.OK; }
                    else if (e.KeyCode == Keys.Escape) dlg.DialogResult = DialogResult.Cancel;
                };
                dlg.Controls.Add(g);
                // Escape, the close box or having no current row all give null.
                if (dlg.ShowDialog(owner) != DialogResult.OK || g.CurrentRow == null) return null;
                return rows[g.CurrentRow.Index];
            }
        }
    }
}
