// Stand-in for the handheld's Wi-Fi radio and its driver (a device, not the product's code).
// The access points in range are read from <DeviceState.Folder>/spots.txt, which a user edits while
// it runs, one spot a line:
//     SSID, MAC, signal dBm, open|WEP|WPA|WPA2, key, hidden(0|1)
// e.g. "HomeNet, 00-11-22-33-44-55, -45, WPA, secret123, 0". Lines starting with # are skipped.
// The radio's own state (on/off, association, power mode) is radio.txt and the OS's preferred-networks list is
// preferred.txt, both beside it, so every process on the machine sees the same device.
// system.txt settings: WiFiCard=0 (no card), WiFiAdapterName, WiFiAdapterMac, WiFiIP (the address
// the network hands out while associated, 127.0.0.1 unless set).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Handheld.Radio
{
    /// <summary>One access point as the driver reports it in a scan.</summary>
    public sealed class Bss
    {
        /// <summary>Empty when the spot hides its name.</summary>
        public string Ssid;
        public byte[] Mac;
        /// <summary>Signal in dBm.</summary>
        public int Rssi;
        /// <summary>WEP or WPA privacy on.</summary>
        public bool Privacy;
        /// <summary>"Open", "WPA" or "WPA2".</summary>
        public string Auth;
    }

    /// <summary>One entry of the OS's preferred-networks list.</summary>
    public sealed class PrefNetwork
    {
        public string Ssid;
        public string Key;
    }

    public static class WiFiRadio
    {
        private sealed class Spot
        {
            public string Ssid;
            public byte[] Mac;
            public int Rssi;
            public string Security;
            public string Key;
            public bool Hidden;
        }

        private static readonly object m_Lock = new object();

        private static string FilePath(string _Name)
        {
            return Path.Combine(DeviceState.Folder, _Name);
        }

        public static bool Present
        {
            get { return DeviceState.Get("WiFiCard", "1") != "0"; }
        }

        public static string AdapterName
        {
            get { return Present ? DeviceState.Get("WiFiAdapterName", "WLAN1") : null; }
        }

        public static byte[] AdapterMac
        {
            get { return Present ? ParseMac(DeviceState.Get("WiFiAdapterMac", "00-0C-29-00-00-01")) : null; }
        }

        public static bool On
        {
            get { return Present && ReadState().GetValueOrDefault("Radio", "1") != "0"; }
            set
            {
                lock (m_Lock)
                {
                    Dictionary<string, string> state = ReadState();
                    state["Radio"] = value ? "1" : "0";
                    if (!value)
                    {
                        state.Remove("BSSID");
                    }
                    WriteState(state);
                }
            }
        }

        /// <summary>The adapter's power mode: 0 performance, 1 default (none set), 2 power save.</summary>
        public static int PowerMode
        {
            get { return Int32.Parse(ReadState().GetValueOrDefault("PowerMode", "1"), CultureInfo.InvariantCulture); }
            set
            {
                lock (m_Lock)
                {
                    Dictionary<string, string> state = ReadState();
                    state["PowerMode"] = value.ToString(CultureInfo.InvariantCulture);
                    WriteState(state);
                }
            }
        }

        /// <summary>The spots in range now; empty with the radio off or no card.</summary>
        public static List<Bss> Scan()
        {
            List<Bss> res = new List<Bss>();
            if (!On)
            {
                return res;
            }
            foreach (Spot s in ReadSpots())
            {
                res.Add(ToBss(s, s.Hidden ? "" : s.Ssid));
            }
            return res;
        }

        /// <summary>
        /// Associates with the spot of this MAC (or of this SSID when _Mac is null). A hidden spot needs
        /// its SSID; a locked one its key.
        /// </summary>
        public static bool Associate(byte[] _Mac, string _Ssid, string _Key)
        {
            lock (m_Lock)
            {
                Disassociate();
                if (!On)
                {
                    return false;
                }
                foreach (Spot s in ReadSpots())
                {
                    bool macOk = _Mac == null || SameMac(s.Mac, _Mac);
                    bool ssidOk = String.IsNullOrEmpty(_Ssid) ? (_Mac != null && !s.Hidden) : _Ssid == s.Ssid;
                    if (macOk && ssidOk)
                    {
                        if (s.Security != "OPEN" && s.Key != (_Key ?? ""))
                        {
                            return false;
                        }
                        Dictionary<string, string> state = ReadState();
                        state["BSSID"] = FormatMac(s.Mac);
                        state["SSID"] = s.Ssid;
                        state["Key"] = _Key ?? "";
                        WriteState(state);
                        return true;
                    }
                }
                return false;
            }
        }

        public static void Disassociate()
        {
            lock (m_Lock)
            {
                Dictionary<string, string> state = ReadState();
                if (state.Remove("BSSID"))
                {
                    WriteState(state);
                }
            }
        }

        /// <summary>The spot associated now, or null. Lost when the spot left the file or changed its key.</summary>
        public static Bss Associated
        {
            get
            {
                if (!On)
                {
                    return null;
                }
                Dictionary<string, string> state = ReadState();
                string bssid = state.GetValueOrDefault("BSSID", null);
                if (bssid == null)
                {
                    return null;
                }
                foreach (Spot s in ReadSpots())
                {
                    if (FormatMac(s.Mac) == bssid && s.Ssid == state.GetValueOrDefault("SSID", "") &&
                        (s.Security == "OPEN" || s.Key == state.GetValueOrDefault("Key", "")))
                    {
                        return ToBss(s, s.Ssid);
                    }
                }
                return null;
            }
        }

        /// <summary>The address the network gave while associated, else null.</summary>
        public static string IPAddress
        {
            get { return Associated != null ? DeviceState.Get("WiFiIP", "127.0.0.1") : null; }
        }

        /// <summary>The OS's preferred networks of this adapter, in order; null for another adapter.</summary>
        public static List<PrefNetwork> GetPreferred(string _Adapter)
        {
            if (!Present || _Adapter != AdapterName)
            {
                return null;
            }
            List<PrefNetwork> res = new List<PrefNetwork>();
            string file = FilePath("preferred.txt");
            lock (m_Lock)
            {
                if (File.Exists(file))
                {
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0)
                        {
                            PrefNetwork p = new PrefNetwork();
                            p.Ssid = line.Substring(0, tab);
                            p.Key = line.Substring(tab + 1);
                            res.Add(p);
                        }
                    }
                }
            }
            return res;
        }

        public static bool SetPreferred(string _Adapter, List<PrefNetwork> _List)
        {
            if (!Present || _Adapter != AdapterName)
            {
                return false;
            }
            List<string> lines = new List<string>();
            foreach (PrefNetwork p in _List)
            {
                lines.Add(p.Ssid + "\t" + (p.Key ?? ""));
            }
            lock (m_Lock)
            {
                File.WriteAllLines(FilePath("preferred.txt"), lines.ToArray());
            }
            return true;
        }

        private static Bss ToBss(Spot _Spot, string _Ssid)
        {
            Bss b = new Bss();
            b.Ssid = _Ssid;
            b.Mac = _Spot.Mac;
            b.Rssi = _Spot.Rssi;
            b.Privacy = _Spot.Security != "OPEN";
            b.Auth = (_Spot.Security == "WPA" || _Spot.Security == "WPA2") ? _Spot.Security : "Open";
            return b;
        }

        private static List<Spot> ReadSpots()
        {
            List<Spot> res = new List<Spot>();
            string file = FilePath("spots.txt");
            if (!File.Exists(file))
            {
                return res;
            }
            string[] lines;
            try
            {
                lines = File.ReadAllLines(file);
            }
            catch (IOException)
            {
                return res;
            }
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                // The SSID may hold commas: the other fields are counted from its end.
                string[] f = line.Split(',');
                int extra = Math.Max(0, f.Length - 6);
                try
                {
                    Spot s = new Spot();
                    s.Ssid = String.Join(",", f, 0, extra + 1).Trim();
                    s.Mac = ParseMac(f[extra + 1]);
                    s.Rssi = Int32.Parse(f[extra + 2].Trim(), CultureInfo.InvariantCulture);
                    s.Security = f.Length > extra + 3 ? f[extra + 3].Trim().ToUpperInvariant() : "OPEN";
                    s.Key = f.Length > extra + 4 ? f[extra + 4].Trim() : "";
                    s.Hidden = f.Length > extra + 5 && f[extra + 5].Trim() == "1";
                    res.Add(s);
                }
                catch (Exception)
                {
                    // A line being typed is skipped until it is whole.
                }
            }
            return res;
        }

        private static Dictionary<string, string> ReadState()
        {
            Dictionary<string, string> state = new Dictionary<string, string>();
            string file = FilePath("radio.txt");
            if (File.Exists(file))
            {
                foreach (string line in File.ReadAllLines(file))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        state[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                }
            }
            return state;
        }

        private static void WriteState(Dictionary<string, string> _State)
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in _State)
            {
                lines.Add(kv.Key + "=" + kv.Value);
            }
            File.WriteAllLines(FilePath("radio.txt"), lines.ToArray());
        }

        private static string GetValueOrDefault(this Dictionary<string, string> _Dict, string _Key, string _Def)
        {
            string val;
            return _Dict.TryGetValue(_Key, out val) ? val : _Def;
        }

        private static byte[] ParseMac(string _Mac)
        {
            string hex = _Mac.Trim().Replace("-", "").Replace(":", "");
            byte[] mac = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                mac[i] = Byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
            }
            return mac;
        }

        private static string FormatMac(byte[] _Mac)
        {
            return BitConverter.ToString(_Mac);
        }

        private static bool SameMac(byte[] _A, byte[] _B)
        {
            return FormatMac(_A) == FormatMac(_B);
        }
    }
}
