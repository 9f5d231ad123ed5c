// STAND-IN, not Microsoft's client: SQL Server cannot run on this machine, so this assembly
// (named Microsoft.Data.SqlClient, same namespace) holds only the types and members that
// SylaFen calls and hands the work to SQLite through Mono.Data.Sqlite.
//   Database/Initial Catalog NAME -> NAME.db in $SYLAFEN_DATA (default: data/ beside the exe);
//   a missing file is made from db/schema.sql + db/seed.sql; each command's T-SQL is
//   rewritten by TSql.Rewrite; EXEC runs db/procedures.sql (Procedures.cs); SQLite errors surface as SqlException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace Microsoft.Data.SqlClient
{
    public sealed class SqlConnectionStringBuilder : DbConnectionStringBuilder
    {
        public SqlConnectionStringBuilder() { }
        /// <summary>
        /// Unknown keywords are kept here without complaint, unlike Microsoft.Data.SqlClient's
        /// builder, which throws ArgumentException for a keyword it does not support.
        /// </summary>
        public SqlConnectionStringBuilder(string? connectionString) { ConnectionString = connectionString ?? ""; }

        private string Get(params string[] keys)
        {
            foreach (var k in keys)
                if (TryGetValue(k, out var v) && v != null) return Convert.ToString(v) ?? "";
            return "";
        }
        private void Set(string key, object value, params string[] aliases)
        {
            foreach (var a in aliases) Remove(a);
            this[key] = value;
        }

        public string DataSource { get => Get("Data Source", "Server", "Addr", "Address"); set => Set("Data Source", value, "Server", "Addr", "Address"); }
        public string InitialCatalog { get => Get("Initial Catalog", "Database"); set => Set("Initial Catalog", value, "Database"); }
        public string UserID { get => Get("User ID", "UID", "User"); set => Set("User ID", value, "UID", "User"); }
        public string Password { get => Get("Password", "PWD"); set => Set("Password", value, "PWD"); }
        /// <summary>
        /// Only the exact spellings "True", "true", "SSPI" and "yes" read as true here, so "TRUE"
        /// or "Yes" give false, unlike the real builder, which matches these values regardless of
        /// case.
        /// </summary>
        public bool IntegratedSecurity { get => Get("Integrated Security", "Trusted_Connection") is "True" or "true" or "SSPI" or "yes"; set => Set("Integrated Security", value); }
        public bool PersistSecurityInfo { get => Get("Persist Security Info") is "True" or "true"; set => Set("Persist Security Info", value); }
        public bool Pooling { get => Get("Pooling") is not ("False" or "false"); set => Set("Pooling", value); }
        public bool MultipleActiveResultSets { get => Get("MultipleActiveResultSets") is "True" or "true"; set => Set("MultipleActiveResultSets", value); }
        public bool Encrypt { get => Get("Encrypt") is "True" or "true"; set => Set("Encrypt", value); }
        public bool TrustServerCertificate { get => Get("TrustServerCertificate") is "True" or "true"; set => Set("TrustServerCertificate", value); }
        public int ConnectTimeout { get => int.TryParse(Get("Connect Timeout", "Connection Timeout", "Timeout"), out var t) ? t : 15; set => Set("Connect Timeout", value, "Connection Timeout", "Timeout"); }
        public int MinPoolSize { get => int.TryParse(Get("Min Pool Size"), out var t) ? t : 0; set => Set("Min Pool Size", value); }
        public int MaxPoolSize { get => int.TryParse(Get("Max Pool Size"), out var t) ? t : 100; set => Set("Max Pool Size", value); }
        public string ApplicationName { get => Get("Application Name"); set => Set("Application Name", value); }
    }

    public sealed class SqlException : DbException
    {
        public int Number { get; }
        public string Server { get; }
        /// <summary>
        /// Always 16 in this stub, whatever the error, where the real SqlException reports the
        /// severity class the server sent.
        /// </summary>
        public byte Class { get; } = 16;
        internal SqlException(string message, int number, Exception? inner = null, string server = "")
            : base(message, inner) { Number = number; Server = server; }
    }

    public sealed class SqlConnection : DbConnection
    {
        private SqliteConnection? _inner;
        private string _connectionString = "";

        public SqlConnection() { }
        public SqlConnection(string? connectionString) { _connectionString = connectionString ?? ""; }

        internal SqliteConnection Inner => _inner ?? throw new InvalidOperationException("연결이 열려 있지 않습니다 (ExecuteReader requires an open connection).");

#pragma warning disable CS8765
        /// <summary>
        /// A new string is accepted even while the connection is open, unlike SqlConnection, which
        /// throws InvalidOperationException then.
        /// </summary>
        public override string ConnectionString { get => _connectionString; set => _connectionString = value ?? ""; }
#pragma warning restore CS8765
        public override string Database => new SqlConnectionStringBuilder(_connectionString).InitialCatalog;
        public override string DataSource => new SqlConnectionStringBuilder(_connectionString).DataSource;
        /// <summary>
        /// Reports the SQLite library version, not a SQL Server version string as the real property
        /// does.
        /// </summary>
        public override string ServerVersion => "SQLite " + SqliteConnection.SQLiteVersion + " (SQL Server stand-in)";
        public override ConnectionState State => _inner?.State ?? ConnectionState.Closed;
        public override int ConnectionTimeout => new SqlConnectionStringBuilder(_connectionString).ConnectTimeout;

        /// <summary>
        /// Closes and reopens the connection on the other database's file, where the real method
        /// switches database on the same open session.
        /// </summary>
        public override void ChangeDatabase(string databaseName)
        {
            var b = new SqlConnectionStringBuilder(_connectionString) { InitialCatalog = databaseName };
            bool open = State == ConnectionState.Open;
            Close();
            _connectionString = b.ConnectionString;
            if (open) Open();
        }

        public override void Open()
        {
            if (State == ConnectionState.Open) return;
            TSqlFunctions.Register();
            var name = Database;
            // A missing Initial Catalog is refused here with 4060, where the real client opens the
            // login's default database.
            if (string.IsNullOrWhiteSpace(name))
                throw new SqlException("Cannot open database \"\" requested by the login. The login failed.", 4060);
            string file;
            // A database with no file is created and seeded here, where SQL Server refuses to open
            // a database that does not exist.
            try { file = DataFiles.Ensure(name); }
            catch (Exception ex) when (!(ex is SqlException))
            { throw new SqlException("A network-related or instance-specific error occurred while establishing a connection to SQL Server: " + ex.Message, 53, ex, DataSource); }
            _inner = new SqliteConnection("Data Source=" + file + ";Version=3;DateTimeFormat=ISO8601;");
            try
            {
                _inner.Open();
                using var c = _inner.CreateCommand();
                c.CommandText = "PRAGMA busy_timeout=5000;";
                c.ExecuteNonQuery();
            }
            catch (SqliteException ex) { _inner = null; throw SqlCommand.Wrap(ex, "open"); }
        }

        public override void Close()
        {
            _inner?.Close();
            _inner?.Dispose();
            _inner = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The isolation level asked for is ignored, and SqlTransaction.IsolationLevel always
        /// reports ReadCommitted, unlike the real client, which begins the transaction at the
        /// requested level.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
            => new SqlTransaction(this, Inner.BeginTransaction());

        public new SqlTransaction BeginTransaction() => (SqlTransaction)BeginDbTransaction(IsolationLevel.Unspecified);
        public new SqlTransaction BeginTransaction(IsolationLevel iso) => (SqlTransaction)BeginDbTransaction(iso);

        protected override DbCommand CreateDbCommand() => new SqlCommand { Connection = this };
        public new SqlCommand CreateCommand() => (SqlCommand)CreateDbCommand();

        /// <summary>
        /// Empty bodies: nothing is pooled here, while the real methods empty the connection pools.
        /// </summary>
        public static void ClearAllPools() { }
        public static void ClearPool(SqlConnection connection) { }
    }

    public sealed class SqlTransaction : DbTransaction
    {
        private readonly SqlConnection _connection;
        internal readonly SqliteTransaction Inner;
        internal SqlTransaction(SqlConnection connection, SqliteTransaction inner) { _connection = connection; Inner = inner; }
        public new SqlConnection Connection => _connection;
        protected override DbConnection DbConnection => _connection;
        public override IsolationLevel IsolationLevel => IsolationLevel.ReadCommitted;
        public override void Commit() => Inner.Commit();
        public override void Rollback() => Inner.Rollback();
        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class SqlParameter : DbParameter
    {
        public SqlParameter() { }
        public SqlParameter(string name, object? value) { ParameterName = name; Value = value; }
        /// <summary>
        /// DbType stays String unless set and is never inferred from Value, unlike the real
        /// SqlParameter.
        /// </summary>
        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
#pragma warning disable CS8765
        public override string ParameterName { get; set; } = "";
        public override string SourceColumn { get; set; } = "";
#pragma warning restore CS8765
        public override object? Value { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override int Size { get; set; }
        public override void ResetDbType() => DbType = DbType.String;
    }

    public sealed class SqlParameterCollection : DbParameterCollection
    {
        private readonly List<SqlParameter> _items = new List<SqlParameter>();
        internal IEnumerable<SqlParameter> Items => _items;
        public override int Count => _items.Count;
        public override object SyncRoot => _items;
        public override int Add(object value) { _items.Add((SqlParameter)value); return _items.Count - 1; }
        public SqlParameter AddWithValue(string name, object? value) { var p = new SqlParameter(name, value); _items.Add(p); return p; }
        public override void AddRange(Array values) { foreach (var v in values) Add(v!); }
        public override void Clear() => _items.Clear();
        public override bool Contains(object value) => _items.Contains((SqlParameter)value);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => _items.GetEnumerator();
        public override int IndexOf(object value) => _items.IndexOf((SqlParameter)value);
        public override int IndexOf(string parameterName)
            => _items.FindIndex(p => string.Equals(p.ParameterName.TrimStart('@'), parameterName.TrimStart('@'), StringComparison.OrdinalIgnoreCase));
        public override void Insert(int index, object value) => _items.Insert(index, (SqlParameter)value);
        public override void Remove(object value) => _items.Remove((SqlParameter)value);
        public override void RemoveAt(int index) => _items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => _items.RemoveAt(IndexOf(parameterName));
        protected override DbParameter GetParameter(int index) => _items[index];
        protected override DbParameter GetParameter(string parameterName) => _items[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => _items[index] = (SqlParameter)value;
        protected override void SetParameter(string parameterName, DbParameter value) => _items[IndexOf(parameterName)] = (SqlParameter)value;
    }

    public sealed class SqlCommand : DbCommand
    {
        private readonly SqlParameterCollection _parameters = new SqlParameterCollection();
        public SqlCommand() { }
        public SqlCommand(string commandText, SqlConnection? connection = null, SqlTransaction? transaction = null)
        { CommandText = commandText; Connection = connection; Transaction = transaction; }

#pragma warning disable CS8765
        public override string CommandText { get; set; } = "";
#pragma warning restore CS8765
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new SqlConnection? Connection { get; set; }
        public new SqlTransaction? Transaction { get; set; }
        public new SqlParameterCollection Parameters => _parameters;
        protected override DbConnection? DbConnection { get => Connection; set => Connection = (SqlConnection?)value; }
        protected override DbTransaction? DbTransaction { get => Transaction; set => Transaction = (SqlTransaction?)value; }
        protected override DbParameterCollection DbParameterCollection => _parameters;

        /// <summary>
        /// Both do nothing here, while the real Cancel tries to stop a running command and Prepare
        /// prepares it on the server.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => new SqlParameter();
        public new SqlParameter CreateParameter() => new SqlParameter();

        private string Text => CommandType != CommandType.StoredProcedure ? CommandText
            : "EXEC " + CommandText + string.Join(",", _parameters.Items.Select(p => " @" + p.ParameterName.TrimStart('@') + " = @" + p.ParameterName.TrimStart('@')));

        /// <summary>Runs the batch up to its last run (see Procedures.Runs) and hands that run back as a command,
        /// or null when it is an EXEC; <paramref name="done"/> counts the rows the runs before it changed.</summary>
        private SqliteCommand? Build(out int done)
        {
            var cn = Connection ?? throw new InvalidOperationException("ExecuteReader: Connection property has not been initialized.");
            done = 0;
            var vars = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
            foreach (var p in _parameters.Items) vars[p.ParameterName.TrimStart('@')] = p.Value;
            var runs = Procedures.Runs(Text);
            if (runs == null) return Sqlite(cn, Transaction?.Inner, Text, vars, CommandTimeout);
            for (int i = 0; i < runs.Count; i++)
            {
                if (Procedures.IsExec(runs[i])) { done += Procedures.Run(cn, Transaction?.Inner, runs[i], vars, CommandTimeout); continue; }
                var cmd = Sqlite(cn, Transaction?.Inner, runs[i], vars, CommandTimeout);
                if (i == runs.Count - 1) return cmd;
                using (cmd)
                    try { done += Math.Max(0, cmd.ExecuteNonQuery()); }
                    catch (SqliteException ex) { throw Wrap(ex, cmd.CommandText); }
            }
            return null;
        }

        /// <summary>The SQLite command for T-SQL <paramref name="sql"/>, with the variables it names bound.</summary>
        internal static SqliteCommand Sqlite(SqlConnection cn, SqliteTransaction? tx, string sql, IDictionary<string, object?> vars, int timeout)
        {
            var cmd = cn.Inner.CreateCommand();
            cmd.CommandText = TSql.Rewrite(sql);
            cmd.CommandTimeout = timeout;
            if (tx != null) cmd.Transaction = tx;
            foreach (var v in vars)
            {
                var name = "@" + v.Key;
                if (cmd.CommandText.IndexOf(name, StringComparison.OrdinalIgnoreCase) < 0) continue;
                cmd.Parameters.Add(new SqliteParameter(name, TSqlFunctions.ToSqlite(v.Value)));
            }
            return cmd;
        }

        internal static SqlException Wrap(SqliteException ex, string sql)
        {
            string msg = ex.Message;
            int number = msg.IndexOf("no such table", StringComparison.OrdinalIgnoreCase) >= 0 ? 208
                       : msg.IndexOf("no such column", StringComparison.OrdinalIgnoreCase) >= 0 ? 207
                       : msg.IndexOf("UNIQUE constraint", StringComparison.OrdinalIgnoreCase) >= 0 ? 2627
                       : msg.IndexOf("syntax error", StringComparison.OrdinalIgnoreCase) >= 0 ? 102
                       : 50000;
            return new SqlException(msg + Environment.NewLine + "SQL: " + sql, number, ex);
        }

        public override int ExecuteNonQuery()
        {
            using var cmd = Build(out var done);
            if (cmd == null) return done;
            try { return done + cmd.ExecuteNonQuery(); }
            catch (SqliteException ex) { throw Wrap(ex, cmd.CommandText); }
        }

        public override object? ExecuteScalar()
        {
            using var cmd = Build(out _);
            if (cmd == null) return null;
            try
            {
                using var r = cmd.ExecuteReader();
                do { if (r.FieldCount > 0) return r.Read() ? TSqlReader.Normalize(r, 0) : null; } while (r.NextResult());
                return null;
            }
            catch (SqliteException ex) { throw Wrap(ex, cmd.CommandText); }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var cmd = Build(out _) ?? Sqlite(Connection!, null, "SELECT NULL WHERE 0", new Dictionary<string, object?>(), CommandTimeout);
            // CommandBehavior.CloseConnection is stripped, so closing this reader leaves the
            // connection open, unlike the real client, which closes it with the reader.
            try { return new TSqlReader(cmd, cmd.ExecuteReader(behavior & ~CommandBehavior.CloseConnection)); }
            catch (SqliteException ex) { var err = Wrap(ex, cmd.CommandText); cmd.Dispose(); throw err; }
        }

    }

    /// <summary>Where database files live, and how a missing one is made.</summary>
    internal static class DataFiles
    {
        private static readonly object Gate = new object();

        public static string Folder
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("SYLAFEN_DATA");
                return string.IsNullOrWhiteSpace(env) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data") : env!;
            }
        }

        public static string Ensure(string database)
        {
            var folder = Folder;
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, database + ".db");
            lock (Gate)
            {
                if (File.Exists(file)) return file;
                var tmp = file + ".new";
                if (File.Exists(tmp)) File.Delete(tmp);
                using (var cn = new SqliteConnection("Data Source=" + tmp + ";Version=3;"))
                {
                    cn.Open();
                    foreach (var script in new[] { "schema.sql", "seed.sql" })
                    {
                        var path = FindScript(script);
                        if (path == null) continue;
                        using var cmd = cn.CreateCommand();
                        cmd.CommandText = File.ReadAllText(path);
                        cmd.ExecuteNonQuery();
                    }
                }
                File.Move(tmp, file);
                return file;
            }
        }

        internal static string? FindScript(string name)
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var p = Path.Combine(dir.FullName, "db", name);
                if (File.Exists(p)) return p;
            }
            return null;
        }
    }
}
