// Stand-in for Microsoft.WindowsMobile.Status (the handheld's state broker), only the members the
// product reads, taken from the device state in ~/.handheld.
using Handheld;

namespace Microsoft.WindowsMobile.Status
{
    public static class SystemState
    {
        /// <summary>Connections up: the cradle's desktop link and the Wi-Fi radio's association.</summary>
        public static int ConnectionsNetworkCount
        {
            get { return (CradlePresent ? 1 : 0) + (Handheld.Radio.WiFiRadio.Associated != null ? 1 : 0); }
        }

        public static string PhoneOperatorName
        {
            get { return DeviceState.Get("PhoneOperatorName", ""); }
        }

        public static bool CradlePresent
        {
            get { return DeviceState.Get("CradlePresent", "0") == "1"; }
        }
    }
}
