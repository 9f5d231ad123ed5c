/*
 * Looks up a business site in one of two tables and returns its details, asking the user to pick
 * when several rows match. Search tries an exact code query for numeric keywords, then a
 * name-contains query. A single hit goes to BuildResult, which re-reads the row to add addresses,
 * and several hits open frmSearchSaup. Every table name passes through SafeTable, so the SQL only
 * ever names one of the two constants.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Dapper;
using SylaFen.Core;

namespace SylaFen
{
    /// <summary>사업장 검색 결과.</summary>
    public class SaupSearchResult
    {
        /// <summary>
        /// BuildResult trims every value here and leaves none null.
        /// </summary>
        public string Code { get; set; }
        public string Sangho { get; set; }
        public string Name { get; set; }
        public string TaxNo { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Upte { get; set; }
        public string Jong { get; set; }
    }

    /// <summary>
    /// Property names match the selected column names so Dapper can map each row; the list query
    /// reads no addresses.
    /// </summary>
    internal class Saup000Row
    {
        public string code_000 { get; set; }
        public string sangho_000 { get; set; }
        public string name_000 { get; set; }
        public string taxno_000 { get; set; }
        public string upte_000 { get; set; }
        public string jong_000 { get; set; }
    }

    /// <summary>
    /// Same mapping plus the two address columns, which are read only for the chosen code.
    /// </summary>
    internal class Saup000DetailRow
    {
        public string code_000 { get; set; }
        public string sangho_000 { get; set; }
        public string name_000 { get; set; }
        public string taxno_000 { get; set; }
        public string addr1_000 { get; set; }
        public string addr2_000 { get; set; }
        public string upte_000 { get; set; }
        public string jong_000 { get; set; }
    }

    /// <summary>
    /// 사업장 검색 — 숫자면 코드로 먼저 찾고, 아니면 상호 LIKE.
    /// 한 건이면 바로 반환, 여러 건이면 선택 팝업.
    /// </summary>
    public class SaupSearchHelper
    {
        public const string TableCar = "CAR000";
        public const string TableWj = "WJ000";

        public static SaupSearchResult Search(string keyword, Form owner = null, string table = TableCar)
        {
            string kw = (keyword ?? "").Trim();
            if (kw.Length == 0) return null;
            // Any table name other than WJ000 becomes CAR000.
            string t = SafeTable(table);
            try
            {
                // A numeric keyword with no code match falls through to the name search, where
                // "123" matches names containing 123.
                if (IsNum(kw))
                {
                    var byCode = QueryList(t, kw, true);
                    if (byCode.Count == 1) return BuildResult(t, byCode[0]);
                    // Several exact-code rows open the popup with the same keyword.
                    if (byCode.Count > 1) return ShowPopup(t, kw, owner);
                }
                var list = QueryList(t, kw, false);
                switch (list.Count)
                {
                    case 0:
                        Warn(owner, "일치하는 사업장을 찾을 수 없습니다.");
                        return null;
                    case 1:
                        return BuildResult(t, list[0]);
                    default:
                        return ShowPopup(t, kw, owner);
                }
            }
            catch (Exception ex)
            {
                // Any query error is logged and shown, and the search returns null, the same as
                // when nothing matches.
                ErrorLogger.Log("SaupSearchHelper.Search", ex);
                Warn(owner, "사업장 조회 중 오류가 발생했습니다.\n\n" + ex.Message);
                return null;
            }
        }

        internal static List<Saup000Row> QueryList(string table, string kw, bool byCode)
        {
            // The name search wraps the keyword in % on both sides so it matches anywhere in the
            // name; results are sorted by name.
            string sql = "SELECT code_000, sangho_000, name_000, taxno_000, upte_000, jong_000 FROM " + SafeTable(table)
                + (byCode ? " WHERE code_000 = @kw" : " WHERE sangho_000 LIKE @kw")
                + " ORDER BY sangho_000 ASC";
            using (var cn = DbHelper.GetMainConnection())
                return cn.Query<Saup000Row>(sql, new { kw = byCode ? kw : "%" + kw + "%" }).AsList();
        }

        internal static SaupSearchResult BuildResult(string table, Saup000Row row)
        {
            var r = new SaupSearchResult
            {
                Code = row.code_000?.Trim() ?? "",
                Sangho = row.sangho_000?.Trim() ?? "",
                Name = row.name_000?.Trim() ?? "",
                TaxNo = row.taxno_000?.Trim() ?? "",
                Upte = row.upte_000?.Trim() ?? "",
                Jong = row.jong_000?.Trim() ?? "",
                Addr1 = "",
                Addr2 = "",
            };
            // Addresses come from a second query by code; if it fails, the list values are kept
            // and the addresses stay empty.
            try
            {
                using (var cn = DbHelper.GetMainConnection())
                {
                    var d = cn.QueryFirstOrDefault<Saup000DetailRow>(
                        "SELECT code_000, sangho_000, name_000, taxno_000, addr1_000, addr2_000, upte_000, jong_000 FROM "
                        + SafeTable(table) + " WHERE code_000 = @c", new { c = r.Code });
                    if (d != null)
                    {
                        // A null detail field keeps the value from the list row, except that
                        // addresses fall back to empty.
                        r.Name = d.name_000?.Trim() ?? r.Name;
                        r.TaxNo = d.taxno_000?.Trim() ?? r.TaxNo;
                        r.Addr1 = d.addr1_000?.Trim() ?? "";
                        r.Addr2 = d.addr2_000?.Trim() ?? "";
                        r.Upte = d.upte_000?.Trim() ?? r.Upte;
                        r.Jong = d.jong_000?.Trim() ?? r.Jong;
                    }
                }
            }
            catch (Exception ex) { ErrorLogger.Log("SaupSearchHelper.BuildResult", ex); }
            return r;
        }

        /// <summary>
        /// Returns whatever frmSearchSaup leaves in SelectedResult once the dialog closes.
        /// </summary>
        private static SaupSearchResult ShowPopup(string table, string kw, Form owner)
        {
            using (var f = new frmSearchSaup(kw, SafeTable(table)))
            {
                if (owner != null) f.ShowDialog(owner);
                else f.ShowDialog();
                return f.SelectedResult;
            }
        }

        /// <summary>허용 테이블만 — WJ000이 아니면 CAR000.</summary>
        internal static string SafeTable(string t) =>
            (t ?? "").Trim().ToUpperInvariant() == TableWj ? TableWj : TableCar;

        /// <summary>
        /// Uses long.TryParse, so a leading sign counts as numeric and digit strings beyond the
        /// long range do not.
        /// </summary>
        private static bool IsNum(string s) => long.TryParse(s, out _);

        private static void Warn(Form owner, string msg)
        {
            // The owner form's title is used as the caption when it has one.
            string caption = owner == null || string.IsNullOrEmpty(owner.Text) ? "사업장 검색" : owner.Text;
            if (owner == null)
            {
                MessageBox.Show(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            MessageBox.Show(owner, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
