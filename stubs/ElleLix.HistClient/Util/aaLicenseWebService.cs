// Stand-in for the licence web service (a SOAP server that cannot be had here) and its client in
// the historian client utility library (ElleLix.HistClient.Util): every request is refused, so
// nothing that asks it is licensed.
using ElleLix.Diagnostics;

namespace ElleLix.HistClient.Util
{
    /// <summary>The answer of the licence web service.</summary>
    public enum aaLicenseStatus
    {
        /// <summary>The service was not asked yet.</summary>
        Unknown = 0,
        /// <summary>The service refused the licence.</summary>
        Refused = 1,
        /// <summary>The service granted the licence.</summary>
        Licensed = 2
    }

    /// <summary>Asks the licence web service for the licence of a feature.</summary>
    public static class aaLicenseWebService
    {
        /// <summary>Asks the service at the address for the feature's licence; this stand-in refuses every request.</summary>
        public static aaLicenseStatus CheckOut(string url, string feature)
        {
            Logger.LogWarning("Licence web service '" + url + "' refused the licence of " + feature);
            return aaLicenseStatus.Refused;
        }
    }
}
