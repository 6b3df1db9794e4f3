// Stand-in for the OpenID Connect client (OidcClientWrapper): connected experience is off and no
// client is signed in, so there is no access token.
namespace OidcClientWrapper
{
    /// <summary>Connected-experience settings.</summary>
    public static class Utils
    {
        /// <summary>Whether connected experience (cloud sign-in) is on: it is off.</summary>
        public static bool IsConnectedExperienceEnabled()
        {
            return false;
        }
    }

    /// <summary>A signed-in OpenID Connect client.</summary>
    public interface IOidcClientWrapper
    {
        /// <summary>The client's access token.</summary>
        string AccessTokenUnSecure { get; }
    }

    /// <summary>Hands out the process's OpenID Connect client.</summary>
    public class OidcClientWrapperFactory
    {
        private static readonly OidcClientWrapperFactory m_instance = new OidcClientWrapperFactory();

        /// <summary>The one factory.</summary>
        public static OidcClientWrapperFactory Instance
        {
            get { return m_instance; }
        }

        /// <summary>The signed-in client: none.</summary>
        public IOidcClientWrapper OidcClientWrapper
        {
            get { return null; }
        }
    }
}
