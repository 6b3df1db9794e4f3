// Stand-in for the HMI's user and security configuration behind the sign-in services: reads the
// settings file named by ELLELIX_USERS (else ellelix-users.txt beside this assembly). Lines:
//   mode=EAUTH_ELLELIX            the authentication mode (an EAUTHMODE name)
//   user=name;password;domain     one user; the domain may be left empty
// Empty lines and lines starting with # are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using ElleLix.Diagnostics;

namespace ElleLix.Security
{
    /// <summary>One user of the settings file.</summary>
    internal class SecurityUser
    {
        internal string Name;
        internal string Password;
        internal string Domain;
    }

    /// <summary>The settings file, read afresh on each call so a changed file or variable takes effect.</summary>
    internal class SecuritySettings
    {
        internal EAUTHMODE Mode = EAUTHMODE.EOS_AUTH;
        internal List<SecurityUser> Users = new List<SecurityUser>();

        /// <summary>The settings file in use.</summary>
        internal static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("ELLELIX_USERS");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetDirectoryName(typeof(SecuritySettings).Assembly.Location), "ellelix-users.txt");
                }
                return path;
            }
        }

        /// <summary>Reads the settings file; a missing file gives no users.</summary>
        internal static SecuritySettings Load()
        {
            SecuritySettings settings = new SecuritySettings();
            string path = FilePath;
            if (!File.Exists(path))
            {
                Logger.LogWarning("Security settings file not found: " + path);
                return settings;
            }
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.Length == 0 || line.StartsWith("#") || equals < 0)
                {
                    continue;
                }
                string key = line.Substring(0, equals).Trim();
                string value = line.Substring(equals + 1).Trim();
                if (key == "mode")
                {
                    settings.Mode = (EAUTHMODE)Enum.Parse(typeof(EAUTHMODE), value, true);
                }
                else if (key == "user")
                {
                    string[] fields = value.Split(';');
                    settings.Users.Add(new SecurityUser
                    {
                        Name = fields[0].Trim(),
                        Password = fields.Length > 1 ? fields[1] : string.Empty,
                        Domain = fields.Length > 2 ? fields[2].Trim() : string.Empty
                    });
                }
            }
            return settings;
        }

        /// <summary>The first user of that name (ignoring case), or null.</summary>
        internal SecurityUser Find(string name)
        {
            return Users.Find(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
