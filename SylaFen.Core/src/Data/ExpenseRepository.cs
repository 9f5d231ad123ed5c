/*
 * Reads expense entries from WJ200 for one site and date range, optionally narrowed by account
 * code and by manager code, which comes from LedgerQuery.Buse. The per-day method returns entries
 * in date and sequence order with manager and account names looked up in WJ010. The per-account
 * method first computes an opening balance, then per-account totals for the range, both on one
 * connection and with the same filters. The sync wrappers block on the async versions through the
 * thread pool.
 */
using System.Text;
using Dapper;
using Microsoft.Data.SqlClient;
using SylaFen.Core.Models;

namespace SylaFen.Core.Data;

public class ExpenseRepository
{
    private readonly IDbConnectionProvider _db;

    public ExpenseRepository(IDbConnectionProvider db) { _db = db; }

    // ==================== 경비 장부 (전표일별) ====================
    public async Task<IReadOnlyList<ExpenseLedgerRow>> GetExpenseLedgerAsync(LedgerQuery q)
    {
        var sql = new StringBuilder();
        // Reformats the eight-character YYYYMMDD value as YYYY-MM-DD.
        sql.Append("SELECT SUBSTRING(a.ymd_200,1,4)+'-'+SUBSTRING(a.ymd_200,5,2)+'-'+SUBSTRING(a.ymd_200,7,2) AS ymd, ");
        sql.Append("       a.manager_200 AS manager, d.name_010 AS mname, g.name_010 AS gname, ");
        sql.Append("       a.ibgum_200 AS ibgum, a.chulgum_200 AS chulgum, a.bankno_200 AS bankno, a.memo_200 AS memo ");
        sql.Append("  FROM WJ200 a ");
        // Both lookups use WJ010: gubun 'D' gives the manager name and 'G' the account name. They
        // are left joins, so entries without a match keep null names.
        sql.Append("  LEFT JOIN WJ010 d ON d.gubun_010='D' AND d.saup_010=@S AND d.code_010=a.manager_200 ");
        sql.Append("  LEFT JOIN WJ010 g ON g.gubun_010='G' AND g.saup_010=@S AND g.code_010=a.code_200 ");
        // Both ends are inclusive, compared as strings.
        sql.Append(" WHERE a.saup_200=@S AND a.ymd_200>=@ST AND a.ymd_200<=@ED ");
        if (!string.IsNullOrEmpty(q.AcctCd)) sql.Append(" AND a.code_200=@ACCT ");
        if (!string.IsNullOrEmpty(q.Buse)) sql.Append(" AND a.manager_200=@BUSE ");   // 담당(부서) 조건
        sql.Append(" ORDER BY a.ymd_200, a.seq_200 ASC");

        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var rows = await cn.QueryAsync<ExpenseLedgerRow>(sql.ToString(),
            new { S = q.Saup, ST = q.StartYmd, ED = q.EndYmd, ACCT = q.AcctCd, BUSE = q.Buse });
        return rows.AsList();
    }
    public IReadOnlyList<ExpenseLedgerRow> GetExpenseLedger(LedgerQuery q) => Task.Run(() => GetExpenseLedgerAsync(q)).GetAwaiter().GetResult();

    // ==================== 경비 장부 (계정별) ====================
    public async Task<ExpenseAcctSummaryResult> GetExpenseAcctSummaryAsync(LedgerQuery q)
    {
        // Month start with day "00", e.g. YYYYMMDD becomes YYYYMM00. A StartYmd shorter than six
        // characters is used as is. A null one leaves @G null, so the balance query matches no
        // rows.
        string ym = (q.StartYmd??"").Length >= 6 ? q.StartYmd[..6]+"00" : q.StartYmd;
        string wExtra = "";
        if (!string.IsNullOrEmpty(q.AcctCd)) wExtra += " AND code_200=@ACCT ";
        if (!string.IsNullOrEmpty(q.Buse)) wExtra += " AND manager_200=@BUSE ";
        await using var cn = new SqlConnection(_db.GetMainConnectionString());
        var p = new { S=q.Saup, G=ym, ST=q.StartYmd, ED=q.EndYmd, ACCT=q.AcctCd, BUSE=q.Buse };

        // The opening balance covers entries from the month-start value up to the day before
        // StartYmd. SUM returns NULL when no rows match, which becomes 0. Deposits of 500 and
        // withdrawals of 200 give 300.
        var prevBalance = await cn.ExecuteScalarAsync<decimal?>(
            "SELECT SUM(ibgum_200 - chulgum_200) FROM WJ200 WHERE saup_200=@S AND ymd_200>=@G AND ymd_200<@ST " + wExtra, p)
            ?? 0;

        // Like the opening balance, the per-account rows are restricted to site @S; the site
        // also appears in the name join.
        var rows = await cn.QueryAsync<ExpenseAcctRow>(
            "SELECT a.code_200 AS code, c.name_010 AS name, SUM(a.ibgum_200) AS ibgum, SUM(a.chulgum_200) AS chulgum " +
            "  FROM WJ200 a LEFT JOIN WJ010 c ON c.gubun_010='G' AND c.saup_010=@S AND c.code_010=a.code_200 " +
            " WHERE a.saup_200=@S AND a.ymd_200>=@ST AND a.ymd_200<=@ED " + wExtra +
            " GROUP BY a.code_200, c.name_010 ORDER BY a.code_200", p);
        // PrevBalance and Rows are built independently, so Rows can be empty while PrevBalance is
        // non-zero.
        return new ExpenseAcctSummaryResult { PrevBalance = prevBalance, Rows = rows.AsList() };
    }
    public ExpenseAcctSummaryResult GetExpenseAcctSummary(LedgerQuery q)
        => Task.Run(() => GetExpenseAcctSummaryAsync(q)).GetAwaiter().GetResult();
}
