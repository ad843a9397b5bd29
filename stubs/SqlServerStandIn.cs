// Stands in for SQL Server, which can't be had on this machine.
// A DbProviderFactory ("SqlServerStandIn") whose connection wraps Microsoft.Data.Sqlite on a file
// (connection string "Data Source=/path/file.db"). Commands rewrite the T-SQL this program sends
// (LINQ to SQL's and the controller's own) into SQLite's dialect; the connection registers the
// database functions the program calls, applies schema.sql (from the program's folder) to a
// database that has no tables yet, and enlists by itself in System.Transactions.Transaction.Current.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Transactions;
using Microsoft.Data.Sqlite;
using IsolationLevel = System.Data.IsolationLevel;

namespace SqlServerStandIn
{
    public sealed class StandInFactory : DbProviderFactory
    {
        public static readonly StandInFactory Instance = new StandInFactory();
        public override DbConnection CreateConnection() => new StandInConnection();
        public override DbCommand CreateCommand() => new StandInCommand();
        public override DbParameter CreateParameter() => new SqliteParameter();
    }

    public sealed class StandInConnection : DbConnection
    {
        internal const string DateFormat = "yyyy-MM-dd HH:mm:ss.FFFFFFF";
        internal readonly SqliteConnection Inner = new SqliteConnection();
        internal SqliteTransaction InnerTransaction;     // the open local transaction, if any
        System.Transactions.Transaction enlisted;         // the System.Transactions transaction it serves
        bool open;                                        // open as the program sees it

        // "Data Source=/path/file.db"; not pooled unless it says so (a test may delete the file).
        public override string ConnectionString
        {
            get => Inner.ConnectionString;
            set => Inner.ConnectionString = value == null || value.IndexOf("Pooling", StringComparison.OrdinalIgnoreCase) >= 0
                ? value : new SqliteConnectionStringBuilder(value) { Pooling = false }.ToString();
        }
        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        // LINQ to SQL reads the server's version; SQLite's own would look like SQL Server 2000.
        public override string ServerVersion => "10.00.1600";
        public override ConnectionState State => open ? ConnectionState.Open : ConnectionState.Closed;
        /// <summary>
        /// Switching database always throws here, whereas SqlConnection.ChangeDatabase moves the
        /// open connection to the named database.
        /// </summary>
        public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();

        public override void Open()
        {
            if (open) throw new InvalidOperationException("The connection is already open.");
            var ambient = System.Transactions.Transaction.Current;
            if (Inner.State != ConnectionState.Open)
            {
                Inner.Open();
                RegisterFunctions();
                PrepareDatabase();
            }
            else if (enlisted != null && enlisted != ambient)
                throw new InvalidOperationException("The connection is still enlisted in another transaction.");
            open = true;
            if (ambient != null && enlisted == null) EnlistTransaction(ambient);
        }

        public override void Close()
        {
            open = false;
            if (enlisted != null) return;                 // kept open until the transaction ends
            InnerTransaction?.Dispose();
            InnerTransaction = null;
            Inner.Close();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (enlisted != null) return new StandInTransaction(this, null);   // part of the enlisted one
            if (InnerTransaction != null) throw new InvalidOperationException("A transaction is already open.");
            // Only ReadUncommitted is kept, and every other requested level, ReadCommitted
            // included, becomes Serializable, whereas SQL Server runs the transaction at the level
            // asked for.
            InnerTransaction = Inner.BeginTransaction(
                isolationLevel == IsolationLevel.ReadUncommitted ? IsolationLevel.ReadUncommitted : IsolationLevel.Serializable);
            return new StandInTransaction(this, InnerTransaction);
        }

        protected override DbCommand CreateDbCommand() => new StandInCommand { Connection = this };

        public override void EnlistTransaction(System.Transactions.Transaction transaction)
        {
            if (transaction == null || transaction == enlisted) return;
            if (enlisted != null || InnerTransaction != null) throw new InvalidOperationException("A transaction is already open.");
            BeginDbTransaction(IsolationLevel.Serializable);
            enlisted = transaction;
            transaction.EnlistVolatile(new Enlistment(this), EnlistmentOptions.None);
        }

        void EndEnlistment(bool commit)
        {
            var tx = InnerTransaction;
            InnerTransaction = null;
            enlisted = null;
            try { if (commit) tx?.Commit(); else tx?.Rollback(); }
            finally { tx?.Dispose(); if (!open) Inner.Close(); }
        }

        // Commits in the prepare phase, so that a failing commit aborts the System.Transactions one.
        sealed class Enlistment : IEnlistmentNotification
        {
            readonly StandInConnection c;
            public Enlistment(StandInConnection c) { this.c = c; }
            public void Prepare(PreparingEnlistment e)
            {
                try { c.EndEnlistment(true); e.Prepared(); }
                catch (Exception ex) { e.ForceRollback(ex); }
            }
            public void Commit(System.Transactions.Enlistment e) => e.Done();
            public void Rollback(System.Transactions.Enlistment e)
            {
                if (c.enlisted != null) c.EndEnlistment(false);
                e.Done();
            }
            public void InDoubt(System.Transactions.Enlistment e) => Rollback(e);
        }

        internal void TransactionEnded(SqliteTransaction tx)
        {
            if (InnerTransaction == tx) InnerTransaction = null;
        }

        // A command on the inner connection inside the open transaction (used by the functions too).
        internal SqliteCommand InnerCommand(string sql)
        {
            var cmd = Inner.CreateCommand();
            cmd.CommandText = sql;
            cmd.Transaction = InnerTransaction;
            return cmd;
        }

        // Applies schema.sql to a database without tables and adds the stand-in's own table, whose
        // one row holds the last database timestamp. Only reads when both are there.
        void PrepareDatabase()
        {
            var tables = new List<string>();
            using (var cmd = InnerCommand("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'"))
            using (var reader = cmd.ExecuteReader())
                while (reader.Read()) tables.Add(reader.GetString(0));
            if (tables.Contains("StandInDbts")) return;
            var sql = new StringBuilder();
            var schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql");
            if (tables.Count == 0 && File.Exists(schema)) sql.Append(TSql.Rewrite(File.ReadAllText(schema))).Append(";\n");
            sql.Append("CREATE TABLE IF NOT EXISTS StandInDbts (Value INTEGER NOT NULL);" +
                "INSERT INTO StandInDbts (Value) SELECT 0 WHERE NOT EXISTS (SELECT 1 FROM StandInDbts);");
            using (var tx = Inner.BeginTransaction())
            using (var cmd = Inner.CreateCommand())
            {
                cmd.Transaction = tx;
                cmd.CommandText = sql.ToString();
                cmd.ExecuteNonQuery();
                tx.Commit();
            }
        }

        void RegisterFunctions()
        {
            Inner.CreateFunction("GetDate", () => DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture));
            Inner.CreateFunction("DateAdd", (string unit, double n, DateTime? d) => d == null ? null : DateAdd(unit, n, d.Value).ToString(DateFormat, CultureInfo.InvariantCulture), true);
            Inner.CreateFunction("HrmMiladiToShamsi", (DateTime? d) => d == null ? null : Shamsi(d.Value), true);
            Inner.CreateFunction("utctolocaltime", (DateTime? d) => d == null ? null
                : DateTime.SpecifyKind(d.Value, DateTimeKind.Utc).ToLocalTime().ToString(DateFormat, CultureInfo.InvariantCulture), true);
            Inner.CreateFunction("FnGetStoreID", () =>
            {
                using (var cmd = InnerCommand("SELECT StoreNumber FROM Store WHERE IsLocalStore = 1 LIMIT 1"))
                    return cmd.ExecuteScalar() is object v && v != DBNull.Value ? Convert.ToInt32(v) : (int?)null;
            });
            Inner.CreateFunction("UfnGetNextDBTS", NextDbts);
        }

        // The next database timestamp, kept in a one-row table of the stand-in's own.
        long NextDbts()
        {
            using (var cmd = InnerCommand("UPDATE StandInDbts SET Value = Value + 1;" +
                "SELECT Value FROM StandInDbts;"))
                return Convert.ToInt64(cmd.ExecuteScalar());
        }

        static DateTime DateAdd(string unit, double n, DateTime d)
        {
            switch (unit.ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return d.AddYears((int)n);
                case "month": case "mm": case "m": return d.AddMonths((int)n);
                case "week": case "wk": case "ww": return d.AddDays(7 * (int)n);
                case "day": case "dd": case "d": case "dayofyear": case "dy": case "y": return d.AddDays((int)n);
                case "hour": case "hh": return d.AddHours((int)n);
                case "minute": case "mi": case "n": return d.AddMinutes((int)n);
                case "second": case "ss": case "s": return d.AddSeconds((int)n);
                case "millisecond": case "ms": return d.AddMilliseconds((int)n);
                // Units such as quarter, weekday, microsecond and nanosecond reach this branch and
                // throw, whereas SQL Server's DATEADD accepts them.
                default: throw new ArgumentException("DateAdd: unknown unit " + unit);
            }
        }

        static string Shamsi(DateTime d)
        {
            var pc = new PersianCalendar();
            return $"{pc.GetYear(d):0000}/{pc.GetMonth(d):00}/{pc.GetDayOfMonth(d):00}";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) { Close(); if (enlisted == null) Inner.Dispose(); }
            base.Dispose(disposing);
        }
    }

    public sealed class StandInTransaction : DbTransaction
    {
        readonly StandInConnection connection;
        readonly SqliteTransaction inner;   // null: part of an enlisted System.Transactions transaction

        internal StandInTransaction(StandInConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            this.inner = inner;
        }

        protected override DbConnection DbConnection => connection;
        public override IsolationLevel IsolationLevel => inner?.IsolationLevel ?? IsolationLevel.Serializable;

        public override void Commit()
        {
            if (inner == null) return;
            inner.Commit();
            connection.TransactionEnded(inner);
        }

        public override void Rollback()
        {
            if (inner == null) return;
            inner.Rollback();
            connection.TransactionEnded(inner);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && inner != null) { connection.TransactionEnded(inner); inner.Dispose(); }
            base.Dispose(disposing);
        }
    }

    public sealed class StandInCommand : DbCommand
    {
        readonly SqliteCommand inner = new SqliteCommand();
        StandInConnection connection;

        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get => inner.CommandTimeout; set => inner.CommandTimeout = value; }
        public override CommandType CommandType { get => inner.CommandType; set => inner.CommandType = value; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get => inner.UpdatedRowSource; set => inner.UpdatedRowSource = value; }
        protected override DbConnection DbConnection { get => connection; set => connection = (StandInConnection)value; }
        protected override DbParameterCollection DbParameterCollection => inner.Parameters;
        /// <summary>
        /// The transaction set on a command is stored but never used, and the command runs in
        /// whatever transaction its connection holds, whereas SqlCommand throws when its
        /// transaction is missing or is not the connection's pending local transaction.
        /// </summary>
        protected override DbTransaction DbTransaction { get; set; }   // commands always run in the connection's own

        public override void Cancel() => inner.Cancel();
        /// <summary>
        /// Prepare does nothing here, whereas SqlCommand.Prepare creates a prepared version of the
        /// command on the server.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => inner.CreateParameter();

        SqliteCommand Ready()
        {
            if (connection == null || connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command needs an open connection.");
            inner.Connection = connection.Inner;
            inner.Transaction = connection.InnerTransaction;
            inner.CommandText = TSql.Rewrite(CommandText);
            foreach (SqliteParameter p in inner.Parameters)
            {
                if (p.Value is Guid) p.SqliteType = SqliteType.Text;       // Guids kept as text
                // Decimal values are bound as SQLite REAL, a double, so they can lose digits that
                // SQL Server's decimal type keeps exactly.
                if (p.Value is decimal) p.SqliteType = SqliteType.Real;    // numbers, not text
            }
            return inner;
        }

        public override int ExecuteNonQuery() => Ready().ExecuteNonQuery();
        public override object ExecuteScalar() => Ready().ExecuteScalar();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) =>
            Ready().ExecuteReader(behavior & ~CommandBehavior.CloseConnection);

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }

    // Rewrites the T-SQL this program sends into SQLite's dialect.
    static class TSql
    {
        const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;

        public static string Rewrite(string sql)
        {
            var literals = new List<string>();
            var s = Mask(sql, literals);
            s = Regex.Replace(s, @"\[dbo\]\.|\bdbo\.|\[Common\]\.|\bCommon\.", "", I);
            s = Regex.Replace(s, @"\[(\w+)\]\s*\(", "$1(");
            s = Regex.Replace(s, @"\bN(\u0001\d+\u0001)", "$1");
            s = Regex.Replace(s, @"(\u0001\d+\u0001)\s*\+", "$1 ||");
            s = Regex.Replace(s, @"\+(\s*\u0001\d+\u0001)", "||$1");
            s = Regex.Replace(s, @"\bISNULL\s*\(", "IFNULL(", I);
            s = Regex.Replace(s, @"\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", I);
            s = Regex.Replace(s, @"\bDateAdd\s*\(\s*(\w+)\s*,", "DateAdd('$1',", I);
            s = Regex.Replace(s, @"\b(n?varchar|varbinary)\s*\(\s*max\s*\)", "$1", I);
            s = Regex.Replace(s, @"\[?\bint\]?\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)([^,()]*?)\bPRIMARY\s+KEY(\s+CLUSTERED)?\b",
                "INTEGER$1PRIMARY KEY AUTOINCREMENT", I);
            s = Regex.Replace(s, @"\bPRIMARY\s+KEY\s+(NON)?CLUSTERED\b", "PRIMARY KEY", I);
            s = Convert(s);
            s = Top(s);
            // LINQ to SQL separates statements by a blank line; a blank line inside one statement
            // (before or after UNION ALL, before a comma) stays as it is.
            s = Regex.Replace(s, @"(?<![;,(]\s*)(?<!\b(UNION|ALL|EXCEPT|INTERSECT)\s*)([ \t]*\r?\n)([ \t]*\r?\n)+(?=\s*(SELECT|INSERT|UPDATE|DELETE|CREATE|DECLARE)\b)",
                ";$0", I);
            return Regex.Replace(s, @"\u0001(\d+)\u0001", m => literals[int.Parse(m.Groups[1].Value)]);
        }

        // String literals become \u0001n\u0001 (kept in literals); comments are dropped.
        static string Mask(string sql, List<string> literals)
        {
            var sb = new StringBuilder(sql.Length);
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    int j = i + 1;                                   // '' inside is a quote
                    while (j < sql.Length && !(sql[j] == '\'' && (j + 1 == sql.Length || sql[j + 1] != '\''))) j += sql[j] == '\'' ? 2 : 1;
                    literals.Add(sql.Substring(i, Math.Min(j + 1, sql.Length) - i));
                    sb.Append('\u0001').Append(literals.Count - 1).Append('\u0001');
                    i = j;
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i + 1 < sql.Length && sql[i + 1] != '\n' && sql[i + 1] != '\r') i++;
                }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 1;
                    sb.Append(' ');
                }
                else if (c == '[' || c == '"')
                {
                    int end = sql.IndexOf(c == '[' ? ']' : '"', i + 1);
                    if (end < 0) end = sql.Length - 1;
                    sb.Append(sql, i, end - i + 1);
                    i = end;
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        // Index of the ')' closing the parenthesis opened just before 'from' (or, with stopAtSemicolon,
        // of a ';' outside parentheses), else the text's length.
        static int End(string s, int from, bool stopAtSemicolon)
        {
            for (int depth = 0, i = from; i < s.Length; i++)
                if (s[i] == '(') depth++;
                else if ((s[i] == ')' && depth-- == 0) || (stopAtSemicolon && s[i] == ';' && depth == 0)) return i;
            return s.Length;
        }

        // CONVERT(type, x[, style]) -> CAST(x AS type), innermost (rightmost) first.
        static string Convert(string s)
        {
            var re = new Regex(@"\bCONVERT\s*\(", I | RegexOptions.RightToLeft);
            for (var m = re.Match(s); m.Success; m = re.Match(s))
            {
                int open = m.Index + m.Length, close = End(s, open, false);
                if (close == s.Length) break;
                var args = new List<string>();
                for (int depth = 0, start = open, i = open; i <= close; i++)
                {
                    if (s[i] == '(') depth++;
                    else if (s[i] == ')') depth--;
                    if ((s[i] == ',' && depth == 0) || i == close) { args.Add(s.Substring(start, i - start).Trim()); start = i + 1; }
                }
                if (args.Count < 2) break;
                s = s.Substring(0, m.Index) + "CAST(" + args[1] + " AS " + args[0] + ")" + s.Substring(close + 1);
            }
            return s;
        }

        // SELECT TOP (n) ... -> SELECT ... LIMIT n, at the end of its statement or subquery.
        static string Top(string s)
        {
            var re = new Regex(@"\bTOP\s*(?:\(\s*(\d+)\s*\)|(\d+)\b)", I | RegexOptions.RightToLeft);
            for (var m = re.Match(s); m.Success; m = re.Match(s))
            {
                int end = End(s, m.Index + m.Length, true);
                while (end > m.Index && char.IsWhiteSpace(s[end - 1])) end--;
                var n = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
                s = s.Substring(0, m.Index) + s.Substring(m.Index + m.Length, end - m.Index - m.Length) + " LIMIT " + n + s.Substring(end);
            }
            return s;
        }
    }
}
