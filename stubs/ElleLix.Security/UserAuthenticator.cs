// Stand-in for the HMI's user authenticator (ElleLix.Security.UserAuthenticatorClass): checks a
// user name and password against the users of the settings file (see SecuritySettings.cs) and
// reports the authentication mode written there. There are no smart cards, so a smart-card log-in
// always fails.
using System;
using System.Runtime.InteropServices;
using ElleLix.Diagnostics;

namespace ElleLix.Security
{
    /// <summary>
    /// Authentication modes. The callers name the OS and ElleLix modes two ways; each pair is one value.
    /// </summary>
    public enum EAUTHMODE
    {
        /// <summary>Operating-system authentication.</summary>
        EOS_AUTH = 0,
        /// <summary>Same as EOS_AUTH.</summary>
        EAUTH_OS = EOS_AUTH,
        /// <summary>ElleLix authentication.</summary>
        EARCH_AUTH = 1,
        /// <summary>Same as EARCH_AUTH.</summary>
        EAUTH_ELLELIX = EARCH_AUTH,
        /// <summary>Smart-card authentication.</summary>
        ESMARTCARD_AUTH = 2,
        /// <summary>The HMI application's own authentication.</summary>
        EAUTH_INTOUCH = 3
    }

    /// <summary>Outcome of a log-in.</summary>
    public enum ELOGIN
    {
        /// <summary>The user is signed in.</summary>
        ELOGIN_OK = 0,
        /// <summary>Unknown user, wrong password or no smart card.</summary>
        ELOGIN_FAILED = 1
    }

    /// <summary>Proof of a successful log-in; null means the log-in failed.</summary>
    public interface ISecurityToken
    {
    }

    /// <summary>The token handed out for a signed-in user.</summary>
    internal class SecurityToken : ISecurityToken
    {
    }

    /// <summary>Signs users in against the settings file.</summary>
    public class UserAuthenticatorClass
    {
        /// <summary>
        /// Signs in userName ("name" or "domain\name") with the password in the unmanaged Unicode
        /// buffer password. Returns a token, or null when the user is not listed or the password is wrong.
        /// </summary>
        public ISecurityToken ChangeLogIn_S(string nodeName, string reserved, string userName, IntPtr password,
            IntPtr reserved1, IntPtr reserved2, out ELOGIN loginStatus, out string loggedInUser)
        {
            string name = userName ?? string.Empty;
            string domain = null;
            int slash = name.IndexOf('\\');
            if (slash >= 0)
            {
                domain = name.Substring(0, slash);
                name = name.Substring(slash + 1);
            }
            string secret = password == IntPtr.Zero ? string.Empty : Marshal.PtrToStringUni(password);

            foreach (SecurityUser user in SecuritySettings.Load().Users)
            {
                if (string.Equals(user.Name, name, StringComparison.OrdinalIgnoreCase)
                    && (domain == null || string.Equals(user.Domain, domain, StringComparison.OrdinalIgnoreCase))
                    && user.Password == secret)
                {
                    loginStatus = ELOGIN.ELOGIN_OK;
                    loggedInUser = user.Domain.Length > 0 ? user.Domain + "\\" + user.Name : user.Name;
                    Logger.LogInfo("Log-in of " + loggedInUser + " succeeded");
                    return new SecurityToken();
                }
            }
            loginStatus = ELOGIN.ELOGIN_FAILED;
            loggedInUser = string.Empty;
            Logger.LogWarning("Log-in of " + userName + " failed");
            return null;
        }

        /// <summary>
        /// Signs in with a smart-card certificate and PIN. There are no smart-card readers, so this
        /// always fails and returns null.
        /// </summary>
        public ISecurityToken SmartCardLogIn_S(string nodeName, string reserved, string certificate, IntPtr userName,
            IntPtr pin, out ELOGIN loginStatus, out string loggedInUser, out string errorText)
        {
            loginStatus = ELOGIN.ELOGIN_FAILED;
            loggedInUser = string.Empty;
            errorText = "No smart card reader is connected.";
            Logger.LogWarning("Smart-card log-in failed: " + errorText);
            return null;
        }

        /// <summary>Gives the authentication mode written in the settings file (EOS_AUTH if none).</summary>
        public void GetAuthenticationMode(string nodeName, out EAUTHMODE mode)
        {
            mode = SecuritySettings.Load().Mode;
        }
    }
}
