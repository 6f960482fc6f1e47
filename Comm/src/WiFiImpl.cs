using System;
using System.Collections.Generic;
using System.Net;
using Handheld.Radio;
using Util;

namespace Comm
{
    /// <summary>
    /// The handheld's Wi-Fi adapter: presence, name and MAC, scan, association with an access point,
    /// the associated access point and the IP address.
    /// </summary>
    public static class WiFiImpl
    {
        public static bool IsWiFi
        {
            get { return WiFiRadio.Present; }
        }

        /// <summary>
        /// Empty when there is no Wi-Fi card.
        /// </summary>
        public static string AdapterName
        {
            get { return WiFiRadio.AdapterName ?? String.Empty; }
        }

        /// <summary>
        /// The adapter's MAC; the unknown MAC (InitCfg) without a card.
        /// </summary>
        public static byte[] GetAdapterMacAddrOldFrmt()
        {
            return WiFiRadio.AdapterMac ?? BaseParams.InitCfg.UnknownMacAddress;
        }

        /// <summary>
        /// The associated access point's MAC, null when not associated.
        /// </summary>
        public static byte[] GetAssociatedMacAddr()
        {
            Bss bss = WiFiRadio.Associated;
            return bss != null ? bss.Mac : null;
        }

        /// <summary>
        /// As GetAssociatedMacAddr, with the unknown MAC (InitCfg) when not associated.
        /// </summary>
        public static byte[] GetAssociatedMacAddrOldFrmt()
        {
            return GetAssociatedMacAddr() ?? BaseParams.InitCfg.UnknownMacAddress;
        }

        /// <summary>
        /// Empty when not associated.
        /// </summary>
        public static string GetAssociatedSSID()
        {
            Bss bss = WiFiRadio.Associated;
            return bss != null ? bss.Ssid : String.Empty;
        }

        /// <summary>
        /// The adapter's IP address, null while it has none.
        /// </summary>
        public static IPAddress GetIPAddress()
        {
            IPAddress ip = null;
            string ipStr = WiFiRadio.IPAddress;
            if (ipStr != null && !IPAddress.TryParse(ipStr, out ip))
            {
                ip = null;
            }
            return ip;
        }

        /// <summary>
        /// The access points in range now (empty with the radio off), each seen now.
        /// </summary>
        public static List<APInfo> Scan()
        {
            List<APInfo> res = new List<APInfo>();
            foreach (Bss bss in WiFiRadio.Scan())
            {
                res.Add(new APInfo(bss));
            }
            return res;
        }

        /// <summary>
        /// Associates with _AP (by MAC and name), using _AP.Password when it is locked. A key that
        /// worked puts the spot first in the OS's preferred list with that key, as one the product knows.
        /// </summary>
        public static bool Connect(APInfo _AP)
        {
            string key = _AP.Locked ? _AP.Password : String.Empty;
            bool ok = WiFiRadio.Associate(_AP.MacAddr, _AP.Name, key);
            Log.EngineLog("Connect to {0} ({1}): {2}", _AP.Name, _AP.MacAddrStr, ok);
            if (ok && _AP.Locked)
            {
                ZeroConfig.AddKnownSpot(AdapterName, _AP.Name, key);
            }
            return ok;
        }

        public static void Disconnect()
        {
            WiFiRadio.Disassociate();
        }

        /// <summary>
        /// The adapter's power mode: 0 performance, 1 default, 2 power save.
        /// </summary>
        public static void SetPowerMode(int _Mode)
        {
            Log.EngineLog("Power mode {0}", _Mode);
            WiFiRadio.PowerMode = _Mode;
        }
    }

    /// <summary>
    /// The Wi-Fi radio's power.
    /// </summary>
    public static class WiFiOnOff
    {
        public static bool Enabled
        {
            get { return WiFiRadio.On; }
            set
            {
                Log.EngineLog("Wi-Fi radio {0}", value ? "on" : "off");
                WiFiRadio.On = value;
            }
        }
    }
}
