// STAND-IN (see SqlClient.cs): the small, general rule set that turns the T-SQL SylaFen sends
// into SQL that SQLite runs, the T-SQL functions SQLite lacks, and the reader that hands SQLite's
// values back typed as the schema declares them. Grown only as the program's queries need it.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    internal static class TSql
    {
        private const RegexOptions IC = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

        private static readonly (Regex re, string to)[] Rules =
        {
            (new Regex(@"\bSET\s+NOCOUNT\s+(ON|OFF)\s*;?", IC), ""),
            // needed by frmCHUL06 / SalesRepository.GetPurchaseBook: the string-aggregation idiom
            // STUFF((SELECT 'sep' + x FROM ... FOR XML PATH('')), 1, n, '') is SQLite's (SELECT GROUP_CONCAT(x, 'sep') FROM ...)
            (new Regex(@"\bSTUFF\s*\(\s*\(\s*SELECT\s+('(?:[^']|'')*')\s*\+\s*(.+?)\s+FROM\s+(.+?)\s+FOR\s+XML\s+PATH\s*\(\s*''\s*\)\s*\)\s*,\s*1\s*,\s*\d+\s*,\s*''\s*\)", IC | RegexOptions.Singleline), "(SELECT GROUP_CONCAT($2, $1) FROM $3)"),
            (new Regex(@"\bWITH\s*\(\s*(NOLOCK|UPDLOCK|HOLDLOCK)(\s*,\s*(UPDLOCK|HOLDLOCK))*\s*\)|\(\s*NOLOCK\s*\)", IC), ""),
            (new Regex(@"(\[dbo\]|\bdbo)\.", IC), ""),
            (new Regex(@"(?<![\w'])N'", IC), "'"),
            (new Regex(@"\bISNULL\s*\(", IC), "IFNULL("),
            (new Regex(@"\bSCOPE_IDENTITY\s*\(\s*\)|@@IDENTITY\b", IC), "last_insert_rowid()"),
            (new Regex(@"@@ROWCOUNT\b", IC), "changes()"),
            (new Regex(@"\b(LEFT|RIGHT)\s*\((?!\s*(OUTER\s+)?JOIN)", IC), "TSQL_$1("),
            (new Regex(@"\bCONVERT\s*\(\s*([A-Za-z]+\s*(\(\s*(\d+|MAX)\s*(,\s*\d+\s*)?\))?)\s*,", IC), "TSQL_CONVERT('$1',"),
            // CAST(x AS datetime) is a date-time, not SQLite's NUMERIC cast (which makes '2026-03-15 ...' the number 2026)
            (new Regex(@"\bCAST\s*\(\s*((?:[^()']|'(?:[^']|'')*'|\((?:[^()']|'(?:[^']|'')*')*\))+?)\s+AS\s+(SMALLDATETIME|DATETIME2?)\s*\)", IC), "TSQL_CONVERT('$2', $1)"),
            (new Regex(@"\b(DATEADD|DATEDIFF|DATEPART|DATENAME)\s*\(\s*(\w+)\s*,", IC), "TSQL_$1('$2',"),
            (new Regex(@"('(?:[^']|'')*')\s*\+(?!\+)", IC), "$1 ||"),
            (new Regex(@"(?<![+|])\+\s*('(?:[^']|'')*')", IC), "|| $1"),
            // needed by CarSalesRepository.GetStatementSummary: x + CAST(y AS varchar(n)) joins strings
            (new Regex(@"(?<![+|])\+\s*(?=CAST\s*\(\s*[\w.@]+\s+AS\s+N?(VAR)?CHAR\b|TSQL_CONVERT\s*\(\s*'N?(VAR)?CHAR\b)", IC), "|| "),
            (new Regex(@"\bCOL_LENGTH\s*\(\s*([^,()]+?)\s*,\s*([^,()]+?)\s*\)", IC), "(SELECT 1 FROM pragma_table_info($1) WHERE lower(name)=lower($2))"),
            (new Regex(@"\bOBJECT_ID\s*\(\s*([^,()]+?)\s*(,\s*[^,()]+?\s*)?\)", IC), "(SELECT 1 FROM sqlite_master WHERE lower(name)=lower($1))"),
            (new Regex(@"\bOFFSET\s+(\S+)\s+ROWS?\s+FETCH\s+(NEXT|FIRST)\s+(\S+)\s+ROWS?\s+ONLY", IC), "LIMIT $3 OFFSET $1"),
        };

        /// <summary>
        /// A PERCENT after the count is matched but dropped by MoveTop, so TOP 10 PERCENT keeps 10
        /// rows, where SQL Server keeps ten percent of them.
        /// </summary>
        private static readonly Regex Top = new Regex(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*(\(\s*([^()]+?)\s*\)|(\d+|@\w+))(\s+PERCENT)?", IC);
        public static string Rewrite(string sql)
        {
            foreach (var (re, to) in Rules) sql = re.Replace(sql, to);
            sql = MoveTop(sql);
            sql = UnwrapCompoundOperands(sql);
            sql = RewriteCalls(sql, "fnGetSearch", a => a.Count != 3 ? null :
                $"(CASE {a[1]} WHEN '상호' THEN (SELECT sangho_030 FROM WJ030 WHERE saup_030={a[0]} AND custcd_030={a[2]})" +
                $" WHEN '사원명' THEN (SELECT sanm_050 FROM WJ050 WHERE saup_050={a[0]} AND sacd_050={a[2]})" +
                $" WHEN '차량사업장' THEN (SELECT sangho_000 FROM CAR000 WHERE code_000={a[2]})" +
                $" ELSE (SELECT name_010 FROM WJ010 WHERE saup_010={a[0]} AND gubun_010={a[1]} AND code_010={a[2]}) END)");
            // needed by SalesRepository.GetSortSum: fnGetSortNm(saup, kind, sort1, sort2, sort3), the name of a
            // product sort code from WJ021 (대분류명), WJ022 (중분류명, under sort1) or WJ023 (소분류명, under sort1/sort2)
            sql = RewriteCalls(sql, "fnGetSortNm", a => a.Count != 5 ? null :
                $"(CASE {a[1]} WHEN '대분류명' THEN (SELECT name_021 FROM WJ021 WHERE saup_021={a[0]} AND code_021={a[2]})" +
                $" WHEN '중분류명' THEN (SELECT name_022 FROM WJ022 WHERE saup_022={a[0]} AND sort_022={a[2]} AND code_022={a[3]})" +
                $" ELSE (SELECT name_023 FROM WJ023 WHERE saup_023={a[0]} AND sort1_023={a[2]} AND sort2_023={a[3]} AND code_023={a[4]}) END)");
            return sql;
        }

        /// <summary>Replaces each call <c>name(args)</c> by what <paramref name="to"/> makes of its arguments
        /// (split at top-level commas); a null answer leaves the call as it is.
        /// The database's own lookup function fnGetSearch(saup, kind, code) is answered this way from the
        /// code tables: WJ010 (code names by kind), WJ030 ('상호', customer name), WJ050 ('사원명', employee name),
        /// CAR000 ('차량사업장', car business place name).</summary>
        private static string RewriteCalls(string sql, string name, Func<List<string>, string?> to)
        {
            var re = new Regex(@"\b" + name + @"\s*\(", IC);
            int from = 0;
            for (var m = re.Match(sql, from); m.Success; m = re.Match(sql, from))
            {
                var args = new List<string>();
                int depth = 0, start = m.Index + m.Length, i = start;
                bool quoted = false;
                for (; i < sql.Length; i++)
                {
                    char c = sql[i];
                    if (c == '\'') quoted = !quoted;
                    if (quoted) continue;
                    if (c == '(') depth++;
                    else if (c == ')') { if (depth == 0) break; depth--; }
                    else if (c == ',' && depth == 0) { args.Add(sql.Substring(start, i - start).Trim()); start = i + 1; }
                }
                if (i >= sql.Length) break;
                args.Add(sql.Substring(start, i - start).Trim());
                var repl = to(args);
                if (repl == null) { from = i; continue; }
                sql = sql.Substring(0, m.Index) + repl + sql.Substring(i + 1);
                from = m.Index + repl.Length;
            }
            return sql;
        }

        private static readonly Regex SetOp = new Regex(@"^(UNION(\s+ALL)?|EXCEPT|INTERSECT)\b", IC);
        private static readonly Regex SetOpBefore = new Regex(@"\b(UNION(\s+ALL)?|EXCEPT|INTERSECT)\s*$", IC);

        /// <summary><c>(SELECT ...) UNION ALL (SELECT ...)</c> -> <c>SELECT ... UNION ALL SELECT ...</c>: SQLite takes no
        /// parentheses around the operands of a compound select. // needed by CarSalesRepository.GetReceiptLedgerAsync</summary>
        private static string UnwrapCompoundOperands(string sql)
        {
            for (int from = 0; ;)
            {
                var m = Regex.Match(sql.Substring(from), @"\(\s*SELECT\b", IC);
                if (!m.Success) return sql;
                int open = from + m.Index, depth = 0, i = open;
                bool quoted = false;
                for (; i < sql.Length; i++)
                {
                    char c = sql[i];
                    if (c == '\'') quoted = !quoted;
                    if (quoted) continue;
                    if (c == '(') depth++;
                    else if (c == ')' && --depth == 0) break;
                }
                if (i >= sql.Length) return sql;
                string before = sql.Substring(0, open).TrimEnd(), after = sql.Substring(i + 1).TrimStart();
                bool opBefore = SetOpBefore.IsMatch(before), opAfter = SetOp.IsMatch(after);
                bool startBefore = before.Length == 0 || before.EndsWith("(");
                bool endAfter = after.Length == 0 || after.StartsWith(")") || after.StartsWith(";") || Regex.IsMatch(after, @"^ORDER\s+BY\b", IC);
                if ((opAfter && (opBefore || startBefore)) || (opBefore && endAfter))
                {
                    sql = sql.Substring(0, open) + " " + sql.Substring(open + 1, i - open - 1) + " " + sql.Substring(i + 1);
                    from = open;
                }
                else from = open + 1;
            }
        }

        /// <summary><c>SELECT TOP n ...</c> -> <c>SELECT ... LIMIT n</c>, at the end of that select's own level.</summary>
        private static string MoveTop(string sql)
        {
            for (var m = Top.Match(sql); m.Success; m = Top.Match(sql))
            {
                string n = m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value;
                string head = sql.Substring(0, m.Index) + "SELECT" + m.Groups[1].Value;
                int i = m.Index + m.Length, depth = 0;
                bool quoted = false;
                for (; i < sql.Length; i++)
                {
                    char c = sql[i];
                    if (c == '\'') quoted = !quoted;
                    if (quoted) continue;
                    if (c == '(') depth++;
                    else if (c == ')') { if (depth == 0) break; depth--; }
                    else if (c == ';' && depth == 0) break;
                }
                sql = head + sql.Substring(m.Index + m.Length, i - m.Index - m.Length) + " LIMIT " + n + " " + sql.Substring(i);
            }
            return sql;
        }
    }

    internal static class TSqlFunctions
    {
        private static volatile bool _registered;
        private static readonly object Gate = new object();

        /// <summary>Registers the functions once, before any connection opens: an open walks Mono.Data.Sqlite's shared list of them.</summary>
        public static void Register()
        {
            if (_registered) return;
            lock (Gate)
            {
                if (_registered) return;
                foreach (var t in typeof(TSqlFunctions).GetNestedTypes(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
                    if (typeof(SqliteFunction).IsAssignableFrom(t)) SqliteFunction.RegisterFunction(t);
                _registered = true;
            }
        }

        /// <summary>A .NET parameter value as SQLite stores it.</summary>
        public static object ToSqlite(object? v) => v switch
        {
            null => DBNull.Value,
            decimal d => (double)d,
            bool b => b ? 1L : 0L,
            Guid g => g.ToString(),
            Enum e => Convert.ToInt64(e),
            DateTime dt => dt.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
            char ch => ch.ToString(),
            _ => v,
        };

        private static bool Null(object? v) => v == null || v is DBNull;
        private static string Str(object? v) => Null(v) ? "" : Convert.ToString(v, CultureInfo.InvariantCulture) ?? "";

        internal static DateTime? Date(object? v)
        {
            if (Null(v)) return null;
            if (v is DateTime dt) return dt;
            var s = Str(v).Trim();
            string[] fmts = { "yyyyMMdd", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy.MM.dd", "yyyy/MM/dd", "yyyyMMddHHmmss" };
            if (DateTime.TryParseExact(s, fmts, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) return d;
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : (DateTime?)null;
        }

        private static string Stamp(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

        [SqliteFunction(Name = "GETDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
        public sealed class GetDate : SqliteFunction { public override object Invoke(object[] a) => Stamp(DateTime.Now); }

        [SqliteFunction(Name = "SYSDATETIME", Arguments = 0, FuncType = FunctionType.Scalar)]
        public sealed class SysDateTime : SqliteFunction { public override object Invoke(object[] a) => Stamp(DateTime.Now); }

        [SqliteFunction(Name = "NEWID", Arguments = 0, FuncType = FunctionType.Scalar)]
        public sealed class NewId : SqliteFunction { public override object Invoke(object[] a) => Guid.NewGuid().ToString().ToUpperInvariant(); }

        // needed by frmCHUL06 / SalesRepository.GetPurchaseBook: ROUND(x, n, f) with f <> 0 truncates instead of rounding
        [SqliteFunction(Name = "ROUND", Arguments = 3, FuncType = FunctionType.Scalar)]
        public sealed class Round3 : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (Null(a[0])) return DBNull.Value;
                decimal x = Convert.ToDecimal(a[0], CultureInfo.InvariantCulture), p = (decimal)Math.Pow(10, Convert.ToInt32(a[1]));
                return Null(a[2]) || Convert.ToInt32(a[2]) == 0 ? (double)(Math.Round(x * p, MidpointRounding.AwayFromZero) / p) : (double)(Math.Truncate(x * p) / p);
            }
        }

        [SqliteFunction(Name = "LEN", Arguments = 1, FuncType = FunctionType.Scalar)]
        public sealed class Len : SqliteFunction { public override object Invoke(object[] a) => Null(a[0]) ? (object)DBNull.Value : (long)Str(a[0]).TrimEnd(' ').Length; }

        [SqliteFunction(Name = "TSQL_LEFT", Arguments = 2, FuncType = FunctionType.Scalar)]
        public sealed class Left : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (Null(a[0])) return DBNull.Value;
                var s = Str(a[0]); int n = Math.Max(0, Convert.ToInt32(a[1]));
                return n >= s.Length ? s : s.Substring(0, n);
            }
        }

        [SqliteFunction(Name = "TSQL_RIGHT", Arguments = 2, FuncType = FunctionType.Scalar)]
        public sealed class Right : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (Null(a[0])) return DBNull.Value;
                var s = Str(a[0]); int n = Math.Max(0, Convert.ToInt32(a[1]));
                return n >= s.Length ? s : s.Substring(s.Length - n);
            }
        }

        [SqliteFunction(Name = "CHARINDEX", Arguments = -1, FuncType = FunctionType.Scalar)]
        public sealed class CharIndex : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (Null(a[0]) || Null(a[1])) return DBNull.Value;
                int start = a.Length > 2 && !Null(a[2]) ? Math.Max(1, Convert.ToInt32(a[2])) : 1;
                var s = Str(a[1]);
                if (start > s.Length) return 0L;
                // The search always ignores case here, where SQL Server follows the collation of
                // the strings compared.
                return (long)(s.IndexOf(Str(a[0]), start - 1, StringComparison.OrdinalIgnoreCase) + 1);
            }
        }

        [SqliteFunction(Name = "SUBSTRING", Arguments = 3, FuncType = FunctionType.Scalar)]
        public sealed class Substring : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (Null(a[0])) return DBNull.Value;
                var s = Str(a[0]); int from = Convert.ToInt32(a[1]) - 1, len = Convert.ToInt32(a[2]);
                if (from < 0) { len += from; from = 0; }
                if (from >= s.Length || len <= 0) return "";
                return s.Substring(from, Math.Min(len, s.Length - from));
            }
        }

        [SqliteFunction(Name = "YEAR", Arguments = 1, FuncType = FunctionType.Scalar)]
        public sealed class Year : SqliteFunction { public override object Invoke(object[] a) => Date(a[0]) is DateTime d ? d.Year : (object)DBNull.Value; }

        [SqliteFunction(Name = "MONTH", Arguments = 1, FuncType = FunctionType.Scalar)]
        public sealed class Month : SqliteFunction { public override object Invoke(object[] a) => Date(a[0]) is DateTime d ? d.Month : (object)DBNull.Value; }

        [SqliteFunction(Name = "DAY", Arguments = 1, FuncType = FunctionType.Scalar)]
        public sealed class Day : SqliteFunction { public override object Invoke(object[] a) => Date(a[0]) is DateTime d ? d.Day : (object)DBNull.Value; }

        /// <summary>
        /// "dy", "y" and "dayofyear" are mapped to "day", and parts not listed, such as "ms", pass
        /// through unchanged, so the functions below treat them differently from SQL Server.
        /// </summary>
        private static string Part(object p) => Str(p).ToLowerInvariant() switch
        {
            "yy" or "yyyy" or "year" => "year",
            "qq" or "q" or "quarter" => "quarter",
            "mm" or "m" or "month" => "month",
            "dd" or "d" or "day" or "dy" or "y" or "dayofyear" => "day",
            "wk" or "ww" or "week" => "week",
            "dw" or "w" or "weekday" => "weekday",
            "hh" or "hour" => "hour",
            "mi" or "n" or "minute" => "minute",
            "ss" or "s" or "second" => "second",
            _ => Str(p).ToLowerInvariant(),
        };

        [SqliteFunction(Name = "TSQL_DATEADD", Arguments = 3, FuncType = FunctionType.Scalar)]
        public sealed class DateAdd : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (!(Date(a[2]) is DateTime d) || Null(a[1])) return DBNull.Value;
                int n = Convert.ToInt32(a[1]);
                // Any part not matched, including millisecond, adds days here, where SQL Server
                // adds milliseconds and rejects an unknown part.
                d = Part(a[0]) switch
                {
                    "year" => d.AddYears(n), "quarter" => d.AddMonths(3 * n), "month" => d.AddMonths(n),
                    "week" => d.AddDays(7 * n), "hour" => d.AddHours(n), "minute" => d.AddMinutes(n),
                    "second" => d.AddSeconds(n), _ => d.AddDays(n),
                };
                return Stamp(d);
            }
        }

        [SqliteFunction(Name = "TSQL_DATEDIFF", Arguments = 3, FuncType = FunctionType.Scalar)]
        public sealed class DateDiff : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (!(Date(a[1]) is DateTime x) || !(Date(a[2]) is DateTime y)) return DBNull.Value;
                // Hour, minute and second give whole elapsed spans, truncated, where SQL Server
                // counts boundaries crossed: 10:59 to 11:01 gives 0 hours here and 1 in SQL
                // Server. Week and dayofyear fall to the day default, so week counts days.
                return Part(a[0]) switch
                {
                    "year" => (long)(y.Year - x.Year),
                    "quarter" => (long)((y.Year - x.Year) * 4 + (y.Month - 1) / 3 - (x.Month - 1) / 3),
                    "month" => (long)((y.Year - x.Year) * 12 + y.Month - x.Month),
                    "hour" => (long)(y - x).TotalHours,
                    "minute" => (long)(y - x).TotalMinutes,
                    "second" => (long)(y - x).TotalSeconds,
                    _ => (long)(y.Date - x.Date).TotalDays,
                };
            }
        }

        [SqliteFunction(Name = "TSQL_DATEPART", Arguments = 2, FuncType = FunctionType.Scalar)]
        public sealed class DatePart : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (!(Date(a[1]) is DateTime d)) return DBNull.Value;
                // Week, dayofyear and any unmatched part give the day of the month here, where SQL
                // Server gives the week number or the day of the year.
                return Part(a[0]) switch
                {
                    "year" => (long)d.Year, "quarter" => (long)((d.Month - 1) / 3 + 1), "month" => (long)d.Month,
                    "weekday" => (long)d.DayOfWeek + 1, "hour" => (long)d.Hour, "minute" => (long)d.Minute,
                    "second" => (long)d.Second, _ => (long)d.Day,
                };
            }
        }

        /// <summary><c>CONVERT(type, x[, style])</c>: the date styles the program uses, numbers and char(n) cuts.</summary>
        [SqliteFunction(Name = "TSQL_CONVERT", Arguments = -1, FuncType = FunctionType.Scalar)]
        public sealed class ConvertFn : SqliteFunction
        {
            public override object Invoke(object[] a)
            {
                if (Null(a[1])) return DBNull.Value;
                var type = Str(a[0]).Replace(" ", "").ToUpperInvariant();
                int style = a.Length > 2 && !Null(a[2]) ? Convert.ToInt32(a[2]) : 0;
                var m = Regex.Match(type, @"^([A-Z]+)(\((\d+|MAX)(,\d+)?\))?$");
                string baseType = m.Groups[1].Value;
                // A type with no length, such as varchar, is never cut here, where SQL Server's
                // CONVERT to varchar without a length cuts to 30 characters.
                int len = m.Groups[3].Success && int.TryParse(m.Groups[3].Value, out var l) ? l : int.MaxValue;
                switch (baseType)
                {
                    case "DATETIME": case "DATE": case "SMALLDATETIME": case "DATETIME2":
                        return Date(a[1]) is DateTime dd ? (baseType == "DATE" ? dd.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : Stamp(dd)) : (object)DBNull.Value;
                    case "INT": case "BIGINT": case "SMALLINT": case "TINYINT":
                        return Convert.ToInt64(Math.Truncate(Convert.ToDecimal(a[1], CultureInfo.InvariantCulture)));
                    case "DECIMAL": case "NUMERIC": case "MONEY": case "FLOAT": case "REAL":
                        return Convert.ToDouble(a[1], CultureInfo.InvariantCulture);
                }
                string s;
                var date = a[1] is DateTime || (style != 0 && Date(a[1]) != null) ? Date(a[1]) : null;
                if (date is DateTime d)
                {
                    // Style 0 and any style not listed give yyyy-MM-dd HH:mm:ss.fff here, where
                    // SQL Server's style 0 gives the "mon dd yyyy hh:miAM" form.
                    string fmt = style switch
                    {
                        112 => "yyyyMMdd", 23 => "yyyy-MM-dd", 20 or 120 => "yyyy-MM-dd HH:mm:ss", 121 => "yyyy-MM-dd HH:mm:ss.fff",
                        102 => "yyyy.MM.dd", 111 => "yyyy/MM/dd", 108 => "HH:mm:ss", 8 => "HH:mm:ss", 114 => "HH:mm:ss:fff",
                        126 => "yyyy-MM-ddTHH:mm:ss.fff", 12 => "yyMMdd", 11 => "yy/MM/dd", 101 => "MM/dd/yyyy",
                        _ => "yyyy-MM-dd HH:mm:ss.fff",
                    };
                    s = d.ToString(fmt, CultureInfo.InvariantCulture);
                }
                else if (a[1] is double dbl) s = dbl.ToString("0.############", CultureInfo.InvariantCulture);
                else s = Str(a[1]);
                // char(n) is only cut to n here, while SQL Server also pads a shorter char(n)
                // value with spaces up to n.
                return s.Length > len ? s.Substring(0, len) : s;
            }
        }
    }

    /// <summary>SQLite's reader, its values handed back as the column's declared type
    /// (decimal for DECIMAL/MONEY, int for INT, ...). A computed column takes its type from the
    /// first row's value (numbers as decimal, as SQL Server's arithmetic on money columns gives),
    /// and keeps it for the rows after: the first row is read ahead so that this holds before the
    /// caller's first Read (Dapper builds its row mapper then). A column NULL in the first row reports object.</summary>
    internal class TSqlReader : DbDataReader
    {
        private readonly SqliteCommand? _cmd;
        private readonly SqliteDataReader _r;
        private Type?[] _types = Array.Empty<Type?>();
        private bool _onRow, _peeked;

        internal TSqlReader(SqliteCommand cmd, SqliteDataReader r) { _cmd = cmd; _r = r; Describe(); }

        private void Describe()
        {
            _onRow = false;
            _types = new Type?[_r.FieldCount];
            for (int i = 0; i < _types.Length; i++)
            {
                var t = Declared(SafeTypeName(i));
                _types[i] = t == typeof(object) ? null : t;
            }
            _peeked = true;
            _onRow = _r.FieldCount > 0 && _r.Read();
        }

        private Type TypeOf(int i)
        {
            if (_types[i] != null) return _types[i]!;
            if (!_onRow) return typeof(object);
            object v = Raw(i);
            if (v is DBNull) return typeof(object);
            // A computed column of whole numbers, such as a COUNT, is also reported as decimal
            // here, where SqlDataReader gives int.
            return _types[i] = v is long || v is double || v is int || v is decimal ? typeof(decimal) : v.GetType();
        }

        private string SafeTypeName(int i) { try { return _r.GetDataTypeName(i) ?? ""; } catch { return ""; } }

        internal static Type Declared(string name)
        {
            var n = name.ToUpperInvariant();
            if (n.Length == 0) return typeof(object);
            if (n.Contains("BIGINT")) return typeof(long);
            if (n.Contains("BIT")) return typeof(bool);
            if (n.Contains("INT")) return typeof(int);
            if (n.Contains("DEC") || n.Contains("NUMERIC") || n.Contains("MONEY")) return typeof(decimal);
            if (n.Contains("FLOAT") || n.Contains("REAL") || n.Contains("DOUBLE")) return typeof(double);
            if (n.Contains("DATE") || n.Contains("TIME")) return typeof(DateTime);
            if (n.Contains("CHAR") || n.Contains("TEXT") || n.Contains("CLOB")) return typeof(string);
            if (n.Contains("BLOB") || n.Contains("BINARY") || n.Contains("IMAGE")) return typeof(byte[]);
            return typeof(object);
        }

        private object Raw(int i)
        {
            try { return _r.GetValue(i); }
            catch (FormatException) { return _r.GetString(i); }
            catch (InvalidCastException) { return _r.GetString(i); }
        }

        /// <summary>The first column of the current row, as ExecuteScalar hands it back.</summary>
        internal static object Normalize(SqliteDataReader r, int i)
        {
            var t = Declared(r.GetDataTypeName(i) ?? "");
            object v;
            try { v = r.GetValue(i); } catch (FormatException) { v = r.GetString(i); }
            return Coerce(v, t);
        }

        internal static object Coerce(object v, Type t)
        {
            if (v is DBNull || t == typeof(object) || v.GetType() == t) return v;
            try
            {
                if (t == typeof(DateTime)) return TSqlFunctions.Date(v) ?? (object)DBNull.Value;
                if (t == typeof(bool)) return Convert.ToInt64(v, CultureInfo.InvariantCulture) != 0;
                if (t == typeof(string)) return v is double d ? d.ToString("0.############", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture)!;
                if (t == typeof(byte[])) return v is string s ? Encoding.UTF8.GetBytes(s) : v;
                if (v is string str && str.Trim().Length == 0) return DBNull.Value;
                if (t == typeof(int)) return Convert.ToInt32(Convert.ToDecimal(v, CultureInfo.InvariantCulture));
                if (t == typeof(long)) return Convert.ToInt64(Convert.ToDecimal(v, CultureInfo.InvariantCulture));
                return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            { return v; }
        }

        public override object GetValue(int i) => Coerce(Raw(i), TypeOf(i));
        public override Type GetFieldType(int i) => TypeOf(i);
        public override string GetDataTypeName(int i) => SafeTypeName(i);
        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        public override bool Read()
        {
            if (_peeked) { _peeked = false; return _onRow; }
            return _onRow = _r.Read();
        }
        public override bool NextResult() { var ok = _r.NextResult(); if (ok) Describe(); return ok; }
        public override int FieldCount => _r.FieldCount;
        public override string GetName(int i) => _r.GetName(i);
        public override int GetOrdinal(string name) => _r.GetOrdinal(name);
        public override bool IsDBNull(int i) => _r.IsDBNull(i);
        public override bool HasRows => _peeked ? _onRow : _r.HasRows;
        public override bool IsClosed => _r.IsClosed;
        public override int RecordsAffected => _r.RecordsAffected;
        public override int Depth => 0;
        public override object this[int i] => GetValue(i);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override DataTable GetSchemaTable() => _r.GetSchemaTable();
        public override System.Collections.IEnumerator GetEnumerator() => new DbEnumerator(this);

        private T As<T>(int i) => (T)Convert.ChangeType(GetValue(i), typeof(T), CultureInfo.InvariantCulture);
        public override bool GetBoolean(int i) => As<bool>(i);
        public override byte GetByte(int i) => As<byte>(i);
        public override char GetChar(int i) => GetString(i)[0];
        public override DateTime GetDateTime(int i) => TSqlFunctions.Date(Raw(i)) ?? throw new InvalidCastException("not a date");
        public override decimal GetDecimal(int i) => As<decimal>(i);
        public override double GetDouble(int i) => As<double>(i);
        public override float GetFloat(int i) => As<float>(i);
        public override Guid GetGuid(int i) => Guid.Parse(GetString(i));
        public override short GetInt16(int i) => As<short>(i);
        public override int GetInt32(int i) => As<int>(i);
        public override long GetInt64(int i) => As<long>(i);
        public override string GetString(int i) => Convert.ToString(GetValue(i), CultureInfo.InvariantCulture) ?? "";
        public override long GetBytes(int i, long dataOffset, byte[]? buffer, int bufferOffset, int length) => _r.GetBytes(i, dataOffset, buffer, bufferOffset, length);
        public override long GetChars(int i, long dataOffset, char[]? buffer, int bufferOffset, int length) => _r.GetChars(i, dataOffset, buffer, bufferOffset, length);

        public override void Close() { _r.Close(); _cmd?.Dispose(); }
        protected override void Dispose(bool disposing) { if (disposing) Close(); base.Dispose(disposing); }
    }
}
