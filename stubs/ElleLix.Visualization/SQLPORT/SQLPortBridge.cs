// Stand-in for the graphics host's SQL port helper (ElleLix.Visualization.SQLPORT): there is no
// database browser service here, so no port is found by asking; the ports given as "server,port" are
// kept in an INI-style file (server=port lines) in the temp folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace ElleLix.Visualization.SQLPORT
{
    /// <summary>Finds and remembers the TCP port of a database server.</summary>
    public interface IGetSQLPort
    {
        /// <summary>Asks the server's browser service for its TCP port; 0 when none answers.</summary>
        int GetSQLPort(string server);

        /// <summary>Returns the port remembered for the server; 0 when none is.</summary>
        int ReadPortFromINI(string server);

        /// <summary>Remembers the port of "server,port".</summary>
        void WritePortToINI(string server);
    }

    /// <summary>The port helper.</summary>
    public class SQLPortBridge : IGetSQLPort
    {
        private static string IniFile
        {
            get { return Path.Combine(Path.GetTempPath(), "ellelix-sqlport.ini"); }
        }

        /// <summary>Asks the server's browser service for its TCP port: there is none here, so 0.</summary>
        public int GetSQLPort(string server)
        {
            return 0;
        }

        /// <summary>Returns the port remembered for the server; 0 when none is.</summary>
        public int ReadPortFromINI(string server)
        {
            int port;
            return ReadPorts().TryGetValue(server, out port) ? port : 0;
        }

        /// <summary>Remembers the port of "server,port".</summary>
        public void WritePortToINI(string server)
        {
            int comma = server.LastIndexOf(',');
            int port;
            if (comma < 0 || !int.TryParse(server.Substring(comma + 1), out port))
            {
                return;
            }
            Dictionary<string, int> ports = ReadPorts();
            ports[server.Substring(0, comma)] = port;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in ports)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(IniFile, lines);
        }

        private static Dictionary<string, int> ReadPorts()
        {
            Dictionary<string, int> ports = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(IniFile))
            {
                foreach (string line in File.ReadAllLines(IniFile))
                {
                    int equals = line.LastIndexOf('=');
                    int port;
                    if (equals > 0 && int.TryParse(line.Substring(equals + 1), out port))
                    {
                        ports[line.Substring(0, equals)] = port;
                    }
                }
            }
            return ports;
        }
    }
}
