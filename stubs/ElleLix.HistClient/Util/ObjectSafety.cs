// Stand-in for the historian client utility library (ElleLix.HistClient.Util.ObjectSafety): the
// standard ActiveX IObjectSafety interface and its option flags, so the controls can declare
// themselves safe for scripting.
using System;
using System.Runtime.InteropServices;

namespace ElleLix.HistClient.Util.ObjectSafety
{
    /// <summary>The ActiveX "safe for scripting / initialisation" interface.</summary>
    [ComVisible(true)]
    [Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        /// <summary>Returns the safety options the object supports and has enabled.</summary>
        [PreserveSig]
        int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions);

        /// <summary>Asks the object to enable safety options.</summary>
        [PreserveSig]
        int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions);
    }

    /// <summary>The IObjectSafety option flags.</summary>
    public static class COM_SECURITY
    {
        /// <summary>Safe for untrusted callers (scripting).</summary>
        public const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;

        /// <summary>Safe for untrusted data (initialisation).</summary>
        public const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;
    }
}
