// STAND-IN (see SqlClient.cs): runs the database's own stored procedures, which db/procedures.sql holds as
//   CREATE PROCEDURE name @p TYPE [= default], ... AS statement; statement; ... GO
// A batch that EXECs one runs in order, statement by statement: an EXEC's arguments bind to the procedure's
// parameters in order (or by name, @p = value), and the body's statements go through TSql.Rewrite like any command,
// in the caller's transaction; db.dbo.name runs on that database's file, by that database's own definition where the
// file names one CREATE PROCEDURE db.dbo.name. A name the file lacks answers 2812.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    internal static class Procedures
    {
        private const RegexOptions IC = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        private static readonly Regex Exec = new Regex(@"^\s*EXEC(UTE)?\s+(@\w+\s*=\s*)?([\w.\[\]]+)(.*)$", IC | RegexOptions.Singleline);
        private static readonly Regex Header = new Regex(@"^\s*CREATE\s+PROC(EDURE)?\s+([\w.\[\]]+)(.*?)\bAS\b", IC | RegexOptions.Singleline);
        /// <summary>
        /// Only name, type and default are read. An OUTPUT marker is skipped, and Run never writes
        /// anything back into the caller's variables, unlike SQL Server output parameters.
        /// </summary>
        private static readonly Regex Param = new Regex(@"@(\w+)\s+\w+(\s*\([^)]*\))?(\s*=\s*('(?:[^']|'')*'|[-\w.]+))?", IC);

        private sealed class Proc
        {
            public List<(string Name, string? Default)> Params = new List<(string, string?)>();
            public List<string> Body = new List<string>();
        }

        private static Dictionary<string, Proc>? _all;
        private static readonly object Gate = new object();

        private static Dictionary<string, Proc> All { get { lock (Gate) return _all ??= Load(); } }

        private static Dictionary<string, Proc> Load()
        {
            var all = new Dictionary<string, Proc>(StringComparer.OrdinalIgnoreCase);
            var path = DataFiles.FindScript("procedures.sql");
            if (path == null) return all;
            foreach (var chunk in Regex.Split(File.ReadAllText(path), @"^[ \t]*GO[ \t]*\r?$", IC | RegexOptions.Multiline))
            {
                var text = string.Join(";", Split(chunk));
                var m = Header.Match(text);
                if (!m.Success) continue;
                var p = new Proc();
                foreach (Match a in Param.Matches(m.Groups[3].Value))
                    p.Params.Add((a.Groups[1].Value, a.Groups[4].Success ? a.Groups[4].Value : null));
                p.Body = Split(text.Substring(m.Length));
                var (db, name) = Name(m.Groups[2].Value);
                all[db == null ? name : db + "." + name] = p;
            }
            return all;
        }

        private static (string? Db, string Proc) Name(string full)
        {
            var parts = full.Replace("[", "").Replace("]", "").Split('.');
            return (parts.Length >= 3 ? parts[0] : null, parts[parts.Length - 1]);
        }

        public static bool IsExec(string statement) => Exec.IsMatch(statement);

        /// <summary>The statements of a batch, split at the semicolons outside quotes, comments dropped.</summary>
        public static List<string> Split(string sql)
        {
            var list = new List<string>();
            var cur = new StringBuilder();
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    int end = sql.IndexOf('\'', i + 1);
                    while (end >= 0 && end + 1 < sql.Length && sql[end + 1] == '\'') end = sql.IndexOf('\'', end + 2);
                    if (end < 0) end = sql.Length - 1;
                    cur.Append(sql, i, end - i + 1);
                    i = end;
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    int end = sql.IndexOf('\n', i);
                    i = end < 0 ? sql.Length : end - 1;
                }
                else if (c == ';') { Add(); }
                else cur.Append(c);
            }
            Add();
            return list;

            void Add()
            {
                var s = cur.ToString().Trim();
                if (s.Length > 0) list.Add(s);
                cur.Clear();
            }
        }

        /// <summary>A batch in runs to execute in order: each EXEC alone, the statements between them together;
        /// null when the batch calls no procedure.</summary>
        public static List<string>? Runs(string sql)
        {
            if (sql.IndexOf("EXEC", StringComparison.OrdinalIgnoreCase) < 0) return null;
            var statements = Split(sql);
            if (!statements.Any(IsExec)) return null;
            var runs = new List<string>();
            var plain = new List<string>();
            foreach (var s in statements)
            {
                if (!IsExec(s)) { plain.Add(s); continue; }
                if (plain.Count > 0) { runs.Add(string.Join(";\n", plain) + ";"); plain.Clear(); }
                runs.Add(s);
            }
            if (plain.Count > 0) runs.Add(string.Join(";\n", plain) + ";");
            return runs;
        }

        /// <summary>Runs one EXEC statement; <paramref name="vars"/> are the caller's variables. Returns the rows changed.</summary>
        public static int Run(SqlConnection cn, SqliteTransaction? tx, string statement, IDictionary<string, object?> vars, int timeout)
        {
            // The optional "@var =" before the procedure name is matched and then dropped. The
            // return status is never stored, whereas SQL Server assigns it to that variable.
            var m = Exec.Match(statement);
            var (db, name) = Name(m.Groups[3].Value);
            if (!All.TryGetValue((db ?? cn.Database) + "." + name, out var proc) && !All.TryGetValue(name, out proc))
                throw new SqlException("Could not find stored procedure '" + m.Groups[3].Value + "'.", 2812, null, cn.DataSource);
            var bound = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
            var args = Args(m.Groups[4].Value);
            // Positional arguments past the last parameter are silently dropped. SQL Server raises
            // a too-many-arguments error instead.
            for (int i = 0; i < args.Count; i++)
            {
                var named = Regex.Match(args[i], @"^@(\w+)\s*=\s*(.+)$", RegexOptions.Singleline);
                if (named.Success) bound[named.Groups[1].Value] = Value(named.Groups[2].Value, vars);
                else if (i < proc.Params.Count) bound[proc.Params[i].Name] = Value(args[i], vars);
            }
            // A parameter with neither an argument nor a default is bound to null here. SQL Server
            // instead fails the call because the parameter was not supplied.
            foreach (var (p, def) in proc.Params)
                if (!bound.ContainsKey(p)) bound[p] = def == null ? null : Value(def, vars);

            // A call into another database opens a separate connection without the caller's
            // transaction, so its changes are not rolled back with it. In SQL Server it stays
            // inside the same transaction.
            if (db != null && !db.Equals(cn.Database, StringComparison.OrdinalIgnoreCase))
            {
                using var other = new SqlConnection(new SqlConnectionStringBuilder(cn.ConnectionString) { InitialCatalog = db }.ConnectionString);
                other.Open();
                return Body(other, null, proc, bound, timeout);
            }
            return Body(cn, tx, proc, bound, timeout);
        }

        private static int Body(SqlConnection cn, SqliteTransaction? tx, Proc proc, Dictionary<string, object?> bound, int timeout)
        {
            int n = 0;
            foreach (var s in proc.Body)
            {
                if (IsExec(s)) { n += Run(cn, tx, s, bound, timeout); continue; }
                using var cmd = SqlCommand.Sqlite(cn, tx, s, bound, timeout);
                try { n += Math.Max(0, cmd.ExecuteNonQuery()); }
                catch (SqliteException ex) { throw SqlCommand.Wrap(ex, cmd.CommandText); }
            }
            return n;
        }

        private static List<string> Args(string text)
        {
            var args = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\'') quoted = !quoted;
                if (quoted) continue;
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ',' && depth == 0) { args.Add(text.Substring(start, i - start).Trim()); start = i + 1; }
            }
            var last = text.Substring(start).Trim();
            if (last.Length > 0 || args.Count > 0) args.Add(last);
            return args;
        }

        private static object? Value(string arg, IDictionary<string, object?> vars)
        {
            arg = arg.Trim();
            if (arg.StartsWith("@")) return vars.TryGetValue(arg.Substring(1), out var v) ? v : null;
            if (arg.StartsWith("N'", StringComparison.OrdinalIgnoreCase)) arg = arg.Substring(1);
            if (arg.StartsWith("'")) return arg.Substring(1, arg.Length - 2).Replace("''", "'");
            if (arg.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return null;
            if (long.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l)) return l;
            if (decimal.TryParse(arg, NumberStyles.Number, CultureInfo.InvariantCulture, out var d)) return d;
            return arg;
        }
    }
}
