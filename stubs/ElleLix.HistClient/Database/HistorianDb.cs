// Stand-in for the historian client library's connection layer (ElleLix.HistClient.Database):
// opens Npgsql connections to the PostgreSQL database "historian" named by the environment
// variable ELLELIX_PG, and translates the few T-SQL constructs the given SQL uses (TOP n, [name],
// N'..', alias = expr, Convert(varchar(19),x,120)) before running it on PostgreSQL.
using System;
using System.Collections.Generic;
using System.Data;
using System.Security;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

namespace ElleLix.HistClient.Database
{
    /// <summary>Connections to the historian database and the T-SQL translation.</summary>
    internal static class HistorianDb
    {
        static HistorianDb()
        {
            // Npgsql reads its switches once per process: set them as the connection manager stand-in does.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
            AppContext.SetSwitch("Npgsql.EnableStoredProcedureCompatMode", true);
        }

        /// <summary>
        /// Builds the connection string from ELLELIX_PG with Database=historian. A null user
        /// keeps the user and password of ELLELIX_PG (trusted connection).
        /// </summary>
        public static string ConnectionString(string user, SecureString password, int loginTimeout, int queryTimeout)
        {
            string setting = Environment.GetEnvironmentVariable("ELLELIX_PG");
            if (string.IsNullOrEmpty(setting))
            {
                throw new InvalidOperationException("ELLELIX_PG is not set: no historian database to connect to.");
            }
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(setting);
            builder.Database = "historian";
            if (user != null)
            {
                builder.Username = user;
                builder.Password = ToPlain(password);
            }
            if (loginTimeout > 0)
            {
                builder.Timeout = loginTimeout;
            }
            if (queryTimeout > 0)
            {
                builder.CommandTimeout = queryTimeout;
            }
            return builder.ConnectionString;
        }

        /// <summary>Opens a connection; throws with PostgreSQL's reason when it fails.</summary>
        public static NpgsqlConnection Open(string connectionString)
        {
            NpgsqlConnection connection = new NpgsqlConnection(connectionString);
            try
            {
                connection.Open();
            }
            catch
            {
                connection.Dispose();
                throw;
            }
            return connection;
        }

        /// <summary>Creates a command with the given parameters (@p0, @p1, ...).</summary>
        public static NpgsqlCommand Command(NpgsqlConnection connection, string sql, params object[] values)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
            }
            return command;
        }

        /// <summary>Runs a query and returns its rows in a table.</summary>
        public static DataTable Fill(NpgsqlCommand command, string tableName)
        {
            DataTable table = new DataTable(tableName);
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
                adapter.Fill(table);
            }
            return table;
        }

        private static string ToPlain(SecureString secure)
        {
            if (secure == null)
            {
                return "";
            }
            IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(secure);
            try
            {
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }

        private static readonly Regex s_top = new Regex(@"^(\s*select\s+)top\s+(\d+)\s+", RegexOptions.IgnoreCase);
        private static readonly Regex s_convert = new Regex(@"Convert\s*\(\s*varchar\s*\(\s*19\s*\)\s*,\s*([^,()]+?)\s*,\s*120\s*\)", RegexOptions.IgnoreCase);
        private static readonly Regex s_alias = new Regex(@"^\s*([A-Za-z_][A-Za-z0-9_]*)\s*=(?!=)\s*(.+)$", RegexOptions.Singleline);

        /// <summary>
        /// Translates a T-SQL statement of the given code to PostgreSQL: TOP n becomes LIMIT n,
        /// [name] a quoted lower-case name, N'..' a plain literal, alias = expr in the select list
        /// expr AS alias, and Convert(varchar(19),x,120) to_char(x, 'YYYY-MM-DD HH24:MI:SS').
        /// Text inside string literals is left alone.
        /// </summary>
        public static string Translate(string sql)
        {
            StringBuilder result = new StringBuilder(sql.Length + 16);
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    int end = i + 1;
                    while (end < sql.Length)
                    {
                        if (sql[end] == '\'')
                        {
                            if (end + 1 < sql.Length && sql[end + 1] == '\'')
                            {
                                end += 2;
                                continue;
                            }
                            break;
                        }
                        end++;
                    }
                    result.Append(sql, i, Math.Min(end + 1, sql.Length) - i);
                    i = end + 1;
                }
                else if ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\''
                    && (i == 0 || !(char.IsLetterOrDigit(sql[i - 1]) || sql[i - 1] == '_')))
                {
                    i++;
                }
                else if (c == '[')
                {
                    int end = sql.IndexOf(']', i);
                    if (end < 0)
                    {
                        result.Append(c);
                        i++;
                        continue;
                    }
                    result.Append('"').Append(sql.Substring(i + 1, end - i - 1).ToLowerInvariant()).Append('"');
                    i = end + 1;
                }
                else
                {
                    result.Append(c);
                    i++;
                }
            }

            string text = s_convert.Replace(result.ToString(), "to_char($1, 'YYYY-MM-DD HH24:MI:SS')");
            text = TranslateAliases(text);

            Match top = s_top.Match(text);
            if (top.Success)
            {
                text = top.Groups[1].Value + text.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[2].Value;
            }
            return text;
        }

        // Rewrites "alias = expr" items of the outer select list as "expr AS alias".
        private static string TranslateAliases(string sql)
        {
            Match select = Regex.Match(sql, @"^\s*select\s+(top\s+\d+\s+)?", RegexOptions.IgnoreCase);
            if (!select.Success)
            {
                return sql;
            }
            List<string> items = new List<string>();
            int depth = 0;
            bool inString = false;
            int last = select.Length;
            int i = last;
            for (; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    inString = !inString;
                }
                else if (inString)
                {
                    continue;
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    depth--;
                }
                else if (depth == 0 && c == ',')
                {
                    items.Add(sql.Substring(last, i - last));
                    last = i + 1;
                }
                else if (depth == 0 && string.Compare(sql, i, "from", 0, 4, StringComparison.OrdinalIgnoreCase) == 0
                    && char.IsWhiteSpace(sql[i - 1]) && (i + 4 == sql.Length || !char.IsLetterOrDigit(sql[i + 4])))
                {
                    break;
                }
            }
            items.Add(sql.Substring(last, i - last));
            for (int n = 0; n < items.Count; n++)
            {
                Match alias = s_alias.Match(items[n]);
                if (alias.Success)
                {
                    items[n] = " " + alias.Groups[2].Value.TrimEnd() + " AS " + alias.Groups[1].Value + " ";
                }
            }
            return sql.Substring(0, select.Length) + string.Join(",", items) + sql.Substring(i);
        }
    }
}
