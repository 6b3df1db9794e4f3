// Stand-in for the HMI's login server (ElleLix.Security.LoginServerClass): nobody is signed in to
// a connected (cloud) identity here, so there is no token to hand out.
namespace ElleLix.Security
{
    /// <summary>Kinds of token the login server holds.</summary>
    public enum ETOKEN_TYPE
    {
        /// <summary>An OAuth bearer token.</summary>
        ETT_BEARER = 0
    }

    /// <summary>The login server's token access.</summary>
    public class LoginServerClass
    {
        /// <summary>Sets token to the decrypted token of that kind; there is none, so it becomes null.</summary>
        public void GetDecryptedAIMToken(ETOKEN_TYPE tokenType, ref string token)
        {
            token = null;
        }
    }
}
