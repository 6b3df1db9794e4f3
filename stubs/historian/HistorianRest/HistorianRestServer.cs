// Stand-in for the historian's REST service (http://host:port/Historian/v1/...): a small
// HttpListener server on loopback that answers from the PostgreSQL database "historian" named by
// ELLELIX_PG. It serves $metadata (the connection test), SystemParameters, ProcessValues (the
// historian's status SysStatusMode: 1 running, 0 read-only), Datadictionary/Event (table
// EventProperty) and Events (view Events) as gzip-compressed BSON SlimEvent pages of PageSize rows,
// newest first, up to $top rows in all, each page but the last with a skip token for the next.
// A $filter (OData: eq ne gt ge lt le, and, or, parentheses, quoted text, numbers, true, false,
// null, datetimeoffset'...') is translated to SQL with its values as parameters. The port is the
// setting ELLELIX_HISTORIAN_REST_PORT, or a free one when it is not set. Credentials are not checked.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Npgsql;

namespace HistorianRest
{
    /// <summary>The historian's REST service on loopback.</summary>
    public sealed class HistorianRestServer : IDisposable
    {
        /// <summary>The environment variable that names the service's port.</summary>
        public const string PortSetting = "ELLELIX_HISTORIAN_REST_PORT";

        private const string Root = "/Historian/v1/";
        private const string EventsSource = "SELECT * FROM Events";
        private const string ParametersSource = "SELECT Name AS \"Name\", Value AS \"Value\" FROM SystemParameter";
        private const string StatusSource = "SELECT 'SysStatusMode'::text AS \"FQN\", v AS \"Value\", v::text AS \"Text\" FROM (SELECT CASE WHEN pg_is_in_recovery() OR current_setting('transaction_read_only') = 'on' THEN 0 ELSE 1 END AS v) s";
        private const string DictionarySource = "SELECT PropertyName AS \"PropertyName\", DisplayName AS \"DisplayName\", Description AS \"Description\", DataType AS \"DataType\" FROM EventProperty";
        /// <summary>
        /// This metadata document declares no entity types and serves only as the connection test,
        /// whereas an OData $metadata document describes the service's entity model.
        /// </summary>
        private const string Metadata = "<?xml version=\"1.0\" encoding=\"utf-8\"?><edmx:Edmx Version=\"4.0\" xmlns:edmx=\"http://docs.oasis-open.org/odata/ns/edmx\"><edmx:DataServices/></edmx:Edmx>";

        private static readonly Regex s_token = new Regex(@"\G\s*((?:datetimeoffset|datetime)?'(?:[^']|'')*'|-?\d+(?:\.\d+)?|[A-Za-z_][A-Za-z0-9_]*|[()])", RegexOptions.IgnoreCase);
        private static readonly Dictionary<string, string> s_operators = new Dictionary<string, string>
        {
            { "eq", "=" }, { "ne", "<>" }, { "gt", ">" }, { "ge", ">=" }, { "lt", "<" }, { "le", "<=" },
        };

        private readonly HttpListener m_listener = new HttpListener();
        private readonly string m_connectionString;

        static HistorianRestServer()
        {
            // Npgsql reads its switches once per process: set them as the other stand-ins do.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
            AppContext.SetSwitch("Npgsql.EnableStoredProcedureCompatMode", true);
        }

        /// <summary>
        /// Starts the service on the port of the setting (or a free one), answering on
        /// "localhost" and on this computer's name when that name is a loopback address.
        /// </summary>
        public HistorianRestServer(int pageSize)
        {
            string port = Environment.GetEnvironmentVariable(PortSetting);
            Port = string.IsNullOrEmpty(port) ? FreePort() : int.Parse(port, CultureInfo.InvariantCulture);
            PageSize = pageSize;
            NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("ELLELIX_PG"));
            builder.Database = "historian";
            m_connectionString = builder.ConnectionString;
            m_listener.Prefixes.Add("http://localhost:" + Port + Root);
            string machine = Dns.GetHostName();
            if (Array.TrueForAll(Dns.GetHostAddresses(machine), IPAddress.IsLoopback))
            {
                m_listener.Prefixes.Add("http://" + machine + ":" + Port + Root);
            }
            m_listener.Start();
            new Thread(Listen) { IsBackground = true, Name = "HistorianRest" }.Start();
        }

        /// <summary>The port the service listens on.</summary>
        public int Port { get; private set; }

        /// <summary>The most events one page of Events holds.</summary>
        public int PageSize { get; private set; }

        /// <summary>The service's address as a REST server name ("localhost:port").</summary>
        public string ServerName
        {
            get { return "localhost:" + Port; }
        }

        /// <summary>Stops the service: later requests are refused.</summary>
        public void Dispose()
        {
            m_listener.Close();
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(delegate { Answer(context); });
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                path = path.StartsWith(Root, StringComparison.OrdinalIgnoreCase) ? path.Substring(Root.Length).TrimEnd('/') : path;
                NameValueCollection query = context.Request.QueryString;
                string[] names;
                if (string.Equals(path, "$metadata", StringComparison.OrdinalIgnoreCase))
                {
                    Write(response, "application/xml", Encoding.UTF8.GetBytes(Metadata));
                }
                else if (string.Equals(path, "SystemParameters", StringComparison.OrdinalIgnoreCase))
                {
                    WriteJson(response, Read(ParametersSource, query["$filter"], null, 0, -1, out names), names);
                }
                else if (string.Equals(path, "ProcessValues", StringComparison.OrdinalIgnoreCase))
                {
                    WriteJson(response, Read(StatusSource, query["$filter"], null, 0, -1, out names), names);
                }
                else if (string.Equals(path, "Datadictionary/Event", StringComparison.OrdinalIgnoreCase))
                {
                    WriteJson(response, Read(DictionarySource, null, null, 0, -1, out names), names);
                }
                else if (string.Equals(path, "Events", StringComparison.OrdinalIgnoreCase)
                    && string.Equals(query["$format"], "slimevent", StringComparison.OrdinalIgnoreCase))
                {
                    int top = string.IsNullOrEmpty(query["$top"]) ? int.MaxValue : int.Parse(query["$top"], CultureInfo.InvariantCulture);
                    int skip = string.IsNullOrEmpty(query["$skiptoken"]) ? 0 : int.Parse(query["$skiptoken"], CultureInfo.InvariantCulture);
                    int take = Math.Max(0, Math.Min(PageSize, top - skip));
                    List<object[]> rows = Read(EventsSource, query["$filter"], "eventtime DESC, id", skip, take + 1, out names);
                    bool more = take > 0 && rows.Count > take;
                    if (more)
                    {
                        rows.RemoveAt(take);
                    }
                    WriteSlimEvent(response, rows, names, more ? (skip + take).ToString(CultureInfo.InvariantCulture) : "");
                }
                else
                {
                    WriteError(response, HttpStatusCode.NotFound, "No resource " + path);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is PostgresException)
            {
                WriteError(response, HttpStatusCode.BadRequest, ex.Message);
            }
            catch (Exception ex)
            {
                WriteError(response, HttpStatusCode.InternalServerError, ex.Message);
            }
        }

        // The rows of the source that the $filter keeps, in the given order, from skip on (at most
        // take rows, or all when take is below 0), and the names of their columns.
        private List<object[]> Read(string source, string filter, string order, int skip, int take, out string[] names)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(m_connectionString))
            {
                connection.Open();
                Dictionary<string, string[]> columns = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
                using (NpgsqlCommand command = new NpgsqlCommand("SELECT * FROM (" + source + ") s LIMIT 0", connection))
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        columns[reader.GetName(i)] = new[] { reader.GetName(i), Regex.Replace(reader.GetDataTypeName(i), @"\(.*\)", "") };
                    }
                }
                using (NpgsqlCommand command = new NpgsqlCommand("", connection))
                {
                    string where = string.IsNullOrWhiteSpace(filter) ? "" : " WHERE " + new FilterTranslator(filter, columns, command).Translate();
                    command.Parameters.AddWithValue("skip", skip);
                    command.Parameters.AddWithValue("take", take);
                    command.CommandText = "SELECT * FROM (" + source + ") s" + where + (order == null ? "" : " ORDER BY " + order)
                        + (take < 0 ? "" : " LIMIT @take") + " OFFSET @skip";
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                    {
                        names = new string[reader.FieldCount];
                        for (int i = 0; i < names.Length; i++)
                        {
                            names[i] = reader.GetName(i);
                        }
                        List<object[]> rows = new List<object[]>();
                        while (reader.Read())
                        {
                            object[] row = new object[names.Length];
                            reader.GetValues(row);
                            rows.Add(row);
                        }
                        return rows;
                    }
                }
            }
        }

        // A JSON answer {"value": [{column: value, ...}, ...]}.
        private static void WriteJson(HttpListenerResponse response, List<object[]> rows, string[] names)
        {
            List<Dictionary<string, object>> value = new List<Dictionary<string, object>>();
            foreach (object[] row in rows)
            {
                Dictionary<string, object> item = new Dictionary<string, object>();
                for (int i = 0; i < names.Length; i++)
                {
                    item[names[i]] = row[i] == DBNull.Value ? null : row[i];
                }
                value.Add(item);
            }
            string json = JsonConvert.SerializeObject(new Dictionary<string, object> { { "value", value } });
            Write(response, "application/json", Encoding.UTF8.GetBytes(json));
        }

        // A SlimEvent page: {header: {Count, skipToken, propertyNames: {name: index}},
        // propertyValues: [{index: value}]} in BSON, gzip-compressed. Nulls are left out; an ID
        // goes as its 16 bytes and a time as UTC.
        private static void WriteSlimEvent(HttpListenerResponse response, List<object[]> rows, string[] names, string skipToken)
        {
            using (MemoryStream body = new MemoryStream())
            {
                using (GZipStream zip = new GZipStream(body, CompressionMode.Compress, true))
                using (BsonWriter writer = new BsonWriter(zip))
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("header");
                    writer.WriteStartObject();
                    writer.WritePropertyName("Count");
                    writer.WriteValue(rows.Count);
                    writer.WritePropertyName("skipToken");
                    writer.WriteValue(skipToken);
                    writer.WritePropertyName("propertyNames");
                    writer.WriteStartObject();
                    for (int i = 0; i < names.Length; i++)
                    {
                        writer.WritePropertyName(names[i].ToLowerInvariant());
                        writer.WriteValue(i);
                    }
                    writer.WriteEndObject();
                    writer.WriteEndObject();
                    writer.WritePropertyName("propertyValues");
                    writer.WriteStartArray();
                    foreach (object[] row in rows)
                    {
                        writer.WriteStartObject();
                        for (int i = 0; i < row.Length; i++)
                        {
                            if (row[i] == DBNull.Value)
                            {
                                continue;
                            }
                            writer.WritePropertyName(i.ToString(CultureInfo.InvariantCulture));
                            if (row[i] is Guid)
                            {
                                writer.WriteValue(((Guid)row[i]).ToByteArray());
                            }
                            else if (row[i] is DateTime)
                            {
                                writer.WriteValue(DateTime.SpecifyKind((DateTime)row[i], DateTimeKind.Utc));
                            }
                            else
                            {
                                writer.WriteValue(row[i]);
                            }
                        }
                        writer.WriteEndObject();
                    }
                    writer.WriteEndArray();
                    writer.WriteEndObject();
                }
                Write(response, "application/octet-stream", body.ToArray());
            }
        }

        private static void WriteError(HttpListenerResponse response, HttpStatusCode status, string message)
        {
            try
            {
                response.StatusCode = (int)status;
                Write(response, "text/plain", Encoding.UTF8.GetBytes(message));
            }
            catch (Exception)
            {
                response.Abort();
            }
        }

        private static void Write(HttpListenerResponse response, string contentType, byte[] body)
        {
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }

        /// <summary>
        /// Translates an OData $filter to a SQL condition on the source's columns (name → real
        /// name and type), adding each value to the command as a parameter cast to its column's
        /// type. "and" binds before "or".
        /// </summary>
        private sealed class FilterTranslator
        {
            private readonly List<string> m_tokens = new List<string>();
            private readonly Dictionary<string, string[]> m_columns;
            private readonly NpgsqlCommand m_command;
            private int m_position;

            public FilterTranslator(string filter, Dictionary<string, string[]> columns, NpgsqlCommand command)
            {
                m_columns = columns;
                m_command = command;
                filter = filter.TrimEnd();
                for (int at = 0; at < filter.Length;)
                {
                    Match token = s_token.Match(filter, at);
                    if (!token.Success)
                    {
                        throw new FormatException("The $filter cannot be read from: " + filter.Substring(at));
                    }
                    m_tokens.Add(token.Groups[1].Value);
                    at += token.Length;
                }
            }

            public string Translate()
            {
                string sql = Or();
                if (m_position < m_tokens.Count)
                {
                    throw new FormatException("The $filter has more than it can read from: " + m_tokens[m_position]);
                }
                return sql;
            }

            private string Or()
            {
                string sql = And();
                while (Accept("or"))
                {
                    sql = "(" + sql + " OR " + And() + ")";
                }
                return sql;
            }

            private string And()
            {
                string sql = Comparison();
                while (Accept("and"))
                {
                    sql = "(" + sql + " AND " + Comparison() + ")";
                }
                return sql;
            }

            private string Comparison()
            {
                if (Accept("("))
                {
                    string inner = Or();
                    if (!Accept(")"))
                    {
                        throw new FormatException("The $filter lacks a ')'.");
                    }
                    return inner;
                }
                string[] column;
                if (!m_columns.TryGetValue(Next(), out column))
                {
                    throw new FormatException("No property " + m_tokens[m_position - 1]);
                }
                string name = "\"" + column[0] + "\"";
                string op;
                if (!s_operators.TryGetValue(Next().ToLowerInvariant(), out op))
                {
                    throw new FormatException("No operator " + m_tokens[m_position - 1]);
                }
                string value = Next();
                if (string.Equals(value, "null", StringComparison.OrdinalIgnoreCase) && (op == "=" || op == "<>"))
                {
                    return name + (op == "=" ? " IS NULL" : " IS NOT NULL");
                }
                string parameter = "p" + m_command.Parameters.Count;
                m_command.Parameters.AddWithValue(parameter, Literal(value));
                return name + " " + op + " CAST(@" + parameter + " AS " + column[1] + ")";
            }

            // The text of a literal: quoted text unquoted, a datetimeoffset as UTC time.
            private static string Literal(string token)
            {
                int quote = token.IndexOf('\'');
                if (quote < 0)
                {
                    if (char.IsLetter(token[0]) && !Regex.IsMatch(token, "^(true|false)$", RegexOptions.IgnoreCase))
                    {
                        throw new FormatException("No value " + token);
                    }
                    return token;
                }
                string text = token.Substring(quote + 1, token.Length - quote - 2).Replace("''", "'");
                if (token.StartsWith("datetimeoffset", StringComparison.OrdinalIgnoreCase))
                {
                    DateTime utc = DateTimeOffset.Parse(text, CultureInfo.InvariantCulture).UtcDateTime;
                    return utc.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
                }
                return text;
            }

            private bool Accept(string token)
            {
                if (m_position < m_tokens.Count && string.Equals(m_tokens[m_position], token, StringComparison.OrdinalIgnoreCase))
                {
                    m_position++;
                    return true;
                }
                return false;
            }

            private string Next()
            {
                if (m_position >= m_tokens.Count)
                {
                    throw new FormatException("The $filter ends too early.");
                }
                return m_tokens[m_position++];
            }
        }
    }
}
