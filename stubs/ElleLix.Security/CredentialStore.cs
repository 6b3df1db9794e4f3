// Stand-in for the named credential store (CredentialStoreManager): the credentials are the users of
// the security settings file (see SecuritySettings.cs), named by the user name. A user with a domain
// is a Windows credential, one without is a SQL credential.
using System.Collections.Generic;
using System.Security;
using CredentialStoreManager.Common;
using CredentialStoreManager.Interface;
using ElleLix.Security;
using ElleLix.Visualization.GraphicLibraryPublic;

namespace CredentialStoreManager.Common
{
    /// <summary>Kinds of stored credential.</summary>
    public enum CredentialType
    {
        /// <summary>A SQL login: user name and password.</summary>
        SQL,
        /// <summary>A Windows account: domain, user name and password.</summary>
        Windows
    }
}

namespace CredentialStoreManager.Interface
{
    /// <summary>Reads named credentials.</summary>
    public interface ICredentialStore
    {
        /// <summary>Gives the user, domain and password of a named credential; false if there is none.</summary>
        bool GetUserDomainNames(string credentialName, out string userName, out string domainName, out SecureString password, ApplicationType applicationType);

        /// <summary>The names of the credentials of one kind.</summary>
        List<string> GetUserCredentialNames(CredentialType credentialType, IGraphicSite graphicSite);
    }
}

namespace CredentialStoreManager.Logic
{
    /// <summary>The credential store over the security settings file, with the texts the configuration shows.</summary>
    public class CredentialStore : ICredentialStore
    {
        /// <summary>Label of the credentials choice.</summary>
        public static string Credentials
        {
            get { return "Credentials"; }
        }

        /// <summary>Explains the credentials choice.</summary>
        public static string CredentialsInfo
        {
            get { return "Choose a stored credential, or enter a user name and password."; }
        }

        /// <summary>Entry shown when no credential is chosen.</summary>
        public static string NocredentialsSelected
        {
            get { return "<No credentials selected>"; }
        }

        /// <summary>Entry that means: use the user name and password typed in.</summary>
        public static string Useusernamepassword
        {
            get { return "<Use user name and password>"; }
        }

        /// <summary>Placeholder shown in the password box when the password is not saved.</summary>
        public static string dummypassword
        {
            get { return "********"; }
        }

        /// <summary>Warning shown when a stored SQL or Windows account is used for the connection.</summary>
        public static string SQLannWindowsAccountSecurityMessage
        {
            get { return "The connection uses the stored account's user name and password."; }
        }

        /// <summary>Gives the user, domain and password of the user of that name; false if not listed.</summary>
        public bool GetUserDomainNames(string credentialName, out string userName, out string domainName, out SecureString password, ApplicationType applicationType)
        {
            SecurityUser user = SecuritySettings.Load().Find(credentialName);
            userName = string.Empty;
            domainName = string.Empty;
            password = null;
            if (user == null)
            {
                return false;
            }
            userName = user.Name;
            domainName = user.Domain;
            password = new SecureString();
            foreach (char c in user.Password)
            {
                password.AppendChar(c);
            }
            password.MakeReadOnly();
            return true;
        }

        /// <summary>The names of the users with a domain (Windows) or without one (SQL).</summary>
        public List<string> GetUserCredentialNames(CredentialType credentialType, IGraphicSite graphicSite)
        {
            List<string> names = new List<string>();
            foreach (SecurityUser user in SecuritySettings.Load().Users)
            {
                if ((user.Domain.Length > 0) == (credentialType == CredentialType.Windows))
                {
                    names.Add(user.Name);
                }
            }
            return names;
        }
    }
}
