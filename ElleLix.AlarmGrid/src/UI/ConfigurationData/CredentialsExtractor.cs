namespace ElleLix.AlarmGrid.UI.ConfigurationData
{
    using System;
    using System.Collections.Generic;
    using System.Security;
    using ElleLix.AlarmGrid.Common.Log;
    using ElleLix.Visualization.GraphicLibraryPublic;
    using CredentialStoreManager.Common;
    using CredentialStoreManager.Interface;
    using CredentialStoreManager.Logic;



    /// <summary>
    /// Extracts Credentials chosen by user.
    /// </summary>
    public static class CredentialsExtractor
    {
        #region Properties
        /// <summary>
        /// Gets Credentails property from localization manager.
        /// </summary>
        public static string Credentials
        {
            get { return CredentialStore.Credentials; }
        }

        /// <summary>
        /// Gets Credentails info property from localization manager.
        /// </summary>
        public static string CredentialsInfo
        {
            get { return CredentialStore.CredentialsInfo; }
        }

        /// <summary>
        /// Gets value for No Credentail selected.
        /// </summary>
        public static string NocredentialsSelected
        {
            get { return CredentialStore.NocredentialsSelected; }
        }

        /// <summary>
        /// Gets value for UseUsernamepassword.
        /// </summary>
        public static string Useusernamepassword
        {
            get { return CredentialStore.Useusernamepassword; }
        }

        /// <summary>
        /// Gets dummypassword to be used if save password is not used.
        /// </summary>
        public static string dummypassword
        {
            get { return CredentialStore.dummypassword; }
        }

        /// <summary>
        /// Gets Security Message of Sql Account used for Connection for ann windows credentails.
        /// </summary>
        public static string SQLannWindowsAccountSecurityMessage
        {
            get { return CredentialStore.SQLannWindowsAccountSecurityMessage; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets credentials object for a selected credential from Store.
        /// </summary>
        /// <param name="credentialName">Name of the selected credential.</param>
        /// <param name="userName">Username of the credentail.</param>
        /// <param name="password">Secure String password of the crendentail.</param>
        /// <param name="domainName">Domain name of the credentail.</param>
        /// <returns>Bool value whether the credentails where succesfully got from the credential store</returns>
        public static bool GetCredentials(string credentialName, out string userName
            , out SecureString password, out string domainName)
        {
            try
            {
                string msg = "";
                // The application type picks which store is read and which wording the trace
                // message uses.
                ApplicationType type = InTouchApplicationType.GetApplicationType(Graphicsite);

                ICredentialStore credentailStore = new CredentialStore();
                // A credential with a domain name is logged as Windows; one without is logged as
                // SQL.
                var ret = credentailStore.GetUserDomainNames(credentialName, out userName, out domainName, out password, type);
                if (ret)
                {
                    if (type == ApplicationType.InTouch)
                        msg = string.Format("{0} with type {1} has been read from the ElleLix Data Store."
                            , credentialName
                            , string.IsNullOrEmpty(domainName) ? CredentialType.SQL.ToString() : CredentialType.Windows.ToString());
                    else
                        msg = string.Format("{0} with type {1} has been read from the Application Server Named Credential Store."
                            , credentialName
                            , string.IsNullOrEmpty(domainName) ? CredentialType.SQL.ToString() : CredentialType.Windows.ToString());
                    ElleLix.Diagnostics.Logger.LogTrace(msg);
                }

                return ret;
            }
            catch (Exception ex)
            {
                // On any exception the out values are reset to empty strings and a null password,
                // and false is returned.
                Logger.GetLog().Info(
                        string.Format("Method call {0}: {1}", "GetCredentials", ex.Message));

                // Set default Set to all values.
                userName = ""; domainName = ""; password = null;
            }
            return false;
        }

        /// <summary>
        /// Gets the list of SQL type credentails available in the credentail store.
        /// </summary>
        /// <param name="m_graphicSite">Object for the IGraphicSite</param>
        /// <returns>List of SQL type credentails.</returns>
        public static List<string> GetAvailableSqlCredentialNameList(IGraphicSite m_graphicSite)
        {
            try
            {
                // Stores the site for later GetCredentials calls, which use Graphicsite to work
                // out the application type.
                Graphicsite = m_graphicSite;
                ICredentialStore credentailStore = new CredentialStore();
                return credentailStore.GetUserCredentialNames(CredentialType.SQL, m_graphicSite);
            }
            catch (Exception ex)
            {
                Logger.GetLog().Info(
                string.Format("Method call {0}: {1}", "GetAvailableSqlCredentialNameList", ex.Message));
            }

            // Failures give an empty list instead of null, so callers can enumerate the result
            // without checking.
            return new List<string>();
        }

        /// <summary>
        /// Gets the list of Window type credentails available in the credentail store.
        /// </summary>
        /// <param name="m_graphicSite">Object for the IGraphicSite</param>
        /// <returns>List of Window type credentails.</returns>
        public static List<string> GetAvailableWindowCredentialNameList(IGraphicSite m_graphicSite)
        {
            try
            {
                Graphicsite = m_graphicSite;
                ICredentialStore credentailStore = new CredentialStore();
                return credentailStore.GetUserCredentialNames(CredentialType.Windows, Graphicsite);
            }
            catch (Exception ex)
            {
                Logger.GetLog().Info(
                string.Format("Method call {0}: {1}", "GetAvailableWindowCredentialNameList", ex.Message));
            }

            return new List<string>();
        }

        /// <summary>
        /// Check if a credential is actually selected and gets its profile.
        /// </summary>
        /// <param name="Credentails">Name of the credential.</param>
        /// <param name="username">username of the identified credentail</param>
        /// <param name="Password">secure string password of the credentail.</param>
        /// <param name="domain">Domain name of the credentail</param>
        /// <returns>Selected for success, otherwise false.</returns>
        public static bool IsCredentialSelected(string Credentails, out string username,
            out SecureString Password, out string domain)
        {
            // Set defaults in case no crednetial in selected.
            username = ""; Password = null; domain = "";

            // The "use username and password" entry means no stored credential is chosen, so
            // nothing is read from the store.
            if (string.IsNullOrEmpty(Credentails) || Credentails.Equals(Useusernamepassword))
                return false;

            // The out values keep their defaults unless the store lookup fills them.
            return

                GetCredentials(Credentails, out username, out Password, out domain);
        }

        /// <summary>
        /// Check if a credential is actually selected and gets its profile.
        /// </summary>
        /// <param name="Credentails">Name of the credential.</param>
        /// <returns>Selected for success, otherwise false.</returns>
        public static bool IsCredentialSelected(string Credentails)
        {
            // Same test as the overload above, but the store is not read.
            if (string.IsNullOrEmpty(Credentails) || Credentails.Equals(Useusernamepassword))
                return false;

            return true;
        }

        #endregion               

        #region Public Classes

        /// <summary>
        /// Saved creentails Security Types.
        /// </summary>
        public enum SecurityType
        {
            /// <summary>
            /// None of the credentials selected.
            /// </summary>
            NONE = -1,

            /// <summary>
            /// USername and password has been Selected.
            /// </summary>
            Non_Secured = 0,

            /// <summary>
            /// A saved credential has been seleccted.
            /// </summary>
            Secured = 1
        };

        #endregion

        #region Site Properties   
     
        /// <summary>
        /// Gets or sets the current Graphic site 
        /// </summary>
        public static IGraphicSite Graphicsite { get; set; }
        #endregion
    }
}
