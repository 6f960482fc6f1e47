using System;
using System.Collections.Generic;
using System.IO;
using Handheld.Radio;
using Util;

namespace Comm
{
    /// <summary>
    /// Gets the saved networks whose keys the product does not know; false stops the service.
    /// </summary>
    public delegate bool UnknownPasswordsDetectedDlgt(List<AccessPoint> _UnknownPswrds);

    /// <summary>
    /// The preferred-networks list that the OS keeps for the adapter (name + key). The keys the product
    /// set there itself are recorded in the PrefSpots folder (Globals.TelterexPrefSpotsPath).
    /// </summary>
    public static class ZeroConfig
    {
        private static bool m_ShouldStop = false;

        public static event UnknownPasswordsDetectedDlgt UnknownPasswordsDetected;

        /// <summary>
        /// Set once a handler of UnknownPasswordsDetected refused: the service ends.
        /// </summary>
        public static bool ShouldStop
        {
            get { return m_ShouldStop; }
        }

        /// <summary>
        /// Raises UnknownPasswordsDetected with the preferred networks holding a key that the product did
        /// not set; false (and ShouldStop) when the handler refuses.
        /// </summary>
        public static bool CheckPasswordsValidity()
        {
            List<AccessPoint> unknown = new List<AccessPoint>();
            List<APInfo> prefList = GetPrefList(WiFiImpl.AdapterName);
            foreach (APInfo ap in prefList)
            {
                if (ap.HasPassword && GetKnownKey(ap.Name) != ap.Password)
                {
                    unknown.Add(ap);
                }
            }
            bool res = true;
            UnknownPasswordsDetectedDlgt handler = UnknownPasswordsDetected;
            if (unknown.Count > 0 && handler != null)
            {
                Log.EngineLog("{0} saved networks with unknown keys", unknown.Count);
                res = handler(unknown);
            }
            if (!res)
            {
                m_ShouldStop = true;
            }
            return res;
        }

        /// <summary>
        /// The OS's preferred networks of the adapter in order (Name, Password = key, Locked when keyed);
        /// empty for an unknown adapter.
        /// </summary>
        public static List<APInfo> GetPrefList(string _Adapter)
        {
            List<APInfo> res = new List<APInfo>();
            List<PrefNetwork> prefs;
            lock (Globals.ZCLockObject)
            {
                prefs = WiFiRadio.GetPreferred(_Adapter);
            }
            if (prefs != null)
            {
                foreach (PrefNetwork p in prefs)
                {
                    res.Add(new APInfo(p.Ssid, p.Key));
                }
            }
            return res;
        }

        /// <summary>
        /// Replaces the OS's preferred networks with _List (Name and Password of each), e.g. the list got
        /// by GetPrefList at start.
        /// </summary>
        public static bool SetPrefList(string _Adapter, List<APInfo> _List)
        {
            List<PrefNetwork> prefs = new List<PrefNetwork>();
            foreach (APInfo ap in _List)
            {
                PrefNetwork p = new PrefNetwork();
                p.Ssid = ap.Name;
                p.Key = ap.Password;
                prefs.Add(p);
            }
            bool res;
            lock (Globals.ZCLockObject)
            {
                res = WiFiRadio.SetPreferred(_Adapter, prefs);
            }
            Log.EngineLog("Set {0} preferred networks on {1}: {2}", prefs.Count, _Adapter, res);
            return res;
        }

        /// <summary>
        /// Empties the OS's preferred networks of the adapter.
        /// </summary>
        public static bool DirectClearPrefList(string _Adapter)
        {
            return SetPrefList(_Adapter, new List<APInfo>());
        }

        /// <summary>
        /// Puts the network first in the OS's list with this key and records the key as the product's.
        /// </summary>
        internal static void AddKnownSpot(string _Adapter, string _Ssid, string _Key)
        {
            lock (Globals.ZCLockObject)
            {
                List<PrefNetwork> prefs = WiFiRadio.GetPreferred(_Adapter);
                if (prefs == null)
                {
                    return;
                }
                prefs.RemoveAll(delegate(PrefNetwork p) { return p.Ssid == _Ssid; });
                PrefNetwork spot = new PrefNetwork();
                spot.Ssid = _Ssid;
                spot.Key = _Key;
                prefs.Insert(0, spot);
                WiFiRadio.SetPreferred(_Adapter, prefs);
                try
                {
                    File.WriteAllText(KnownKeyPath(_Ssid), _Key);
                }
                catch (Exception)
                {
                }
            }
        }

        private static string GetKnownKey(string _Ssid)
        {
            string path = KnownKeyPath(_Ssid);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        private static string KnownKeyPath(string _Ssid)
        {
            return Globals.TelterexPrefSpotsPath(Globals.RemoveInvalidFileChars(_Ssid) + ".key");
        }
    }
}
