using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Microsoft.WindowsMobile.Status;
using BelraBex;
using Comm;
using Util;

namespace FenneTia
{
    /// <summary>
    /// The service's core: finds the Wi-Fi adapter, keeps the OS's original preferred-networks
    /// list, owns the service's window (ServiceWindow), the access-point list (APListMan), the
    /// connection manager's thread (Cmm), the Internet check (WiFiMan) and the server session
    /// (ServerMan, whose news ClientNotifier gives the clients). The state that clients
    /// read is written to HKCU\Software\PelbeVik (Consts.Reg) and to ConList/LockedList.
    /// </summary>
    public static class Engine
    {
        public enum EngineStartErrors
        {
            NoError,
            WIFINotFound,
            ActivSync
        }

        #region Member variables
        /// <summary>
        /// The OS's preferred networks as they were at start, kept in the PrefSpots folder too, so a
        /// later run or Uninstall restores them when this run could not.
        /// </summary>
        private const string OriginalListFileName = "Original.lst";

        private static ServiceWindow m_ServiceWindow;
        private static APListMan m_APListMan;
        private static Cmm m_Cmm;
        private static WiFiMan m_WiFiMan;
        private static ServerMan m_ServerMan;
        private static ClientNotifier m_ClientNotifier;
        private static List<APInfo> m_OriginalList;
        private static string m_AdapterName;
        private static volatile bool m_QuitService = false;
        /// <summary>
        /// The values this process wrote last: a value is written only when it changes.
        /// </summary>
        private static Dictionary<string, object> m_RegValues = new Dictionary<string, object>();
        /// <summary>
        /// The values a client wrote (ServiceNotifier.ManualConnect, LoginToServer, the mode).
        /// </summary>
        private static ServiceRegKey m_ClientValues = new ServiceRegKey(Registry.CurrentUser, Consts.Reg.GloabalServiceKey, false);
        /// <summary>
        /// The window's settings (HKCU\Software\TelteRex, names in Globals).
        /// </summary>
        private static ServiceRegKey m_GUIValues = new ServiceRegKey(Registry.CurrentUser, Consts.Reg.GloabalClientKey, false);
        #endregion

        #region Member functions
        public static EngineStartErrors Start()
        {
            m_ServiceWindow = new ServiceWindow();
            m_ClientNotifier = new ClientNotifier(m_ServiceWindow);
            Log.Open(true, m_ServiceWindow, LogType.Service);
            // Only the service's log is announced: a client reads the service's log for any
            // announcement that is not the GUI's (ServiceListner.ReadLog).
            Log.Open(true, new DemiNotif(), LogType.Server);
            Log.EngineLog("Engine start, ver {0}", BaseParams.SWVersion);

            bool hasWiFi = WiFiImpl.IsWiFi;
            SetReg(Consts.Reg.HasWiFi, hasWiFi ? 1 : 0);
            if (!hasWiFi)
            {
                Log.EngineLog("!*No Wi-Fi adapter");
                return EngineStartErrors.WIFINotFound;
            }
            m_AdapterName = WiFiImpl.AdapterName;
            SetReg(Consts.Reg.AdapterName, m_AdapterName);
            SetReg(Consts.Reg.AdapterMac, Globals.MacAddrByteArrayToMacAddrStr(WiFiImpl.GetAdapterMacAddrOldFrmt()));

            // The service does not manage the Wi-Fi while the device sits in its cradle.
            SetReg(Consts.Reg.ActivSyncMode, 0);
            if (SystemState.CradlePresent)
            {
                Log.EngineLog("!*Device in its cradle");
                return EngineStartErrors.ActivSync;
            }

            KeepOriginalList();

            // The window's choice for the service's start: turn Wi-Fi on, ask first, or leave it.
            if (!WiFiOnOff.Enabled && (m_GUIValues.GetInt(Globals.RegTurnOnStartup, 0) == 1 ||
                (m_GUIValues.GetInt(Globals.RegPromptOnStartup, 0) == 1 && MsgBox.Que("Wi-Fi is off. Turn it on?"))))
            {
                WiFiOnOff.Enabled = true;
            }
            SetPowerMode();

            m_APListMan = new APListMan();
            m_WiFiMan = new WiFiMan();
            m_ServerMan = new ServerMan();
            m_Cmm = new Cmm();

            m_ServiceWindow.BroadcastServiceUp();
            return EngineStartErrors.NoError;
        }

        public static void Stop()
        {
            if (m_Cmm != null)
            {
                m_Cmm.StopMan(10000);
            }
            if (m_ServerMan != null)
            {
                m_ServerMan.StopMan(10000);
            }
            if (m_APListMan != null)
            {
                m_APListMan.SaveCache();
            }
            if (m_ServiceWindow != null)
            {
                Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_TERMINATED_MSG);
                Log.EngineLog("Engine stopped");
                m_ServiceWindow.Dispose();
            }
        }

        /// <summary>
        /// Puts back the OS's preferred networks that this run found at start.
        /// </summary>
        public static void RestoreOriginalList()
        {
            if (m_OriginalList != null)
            {
                if (ZeroConfig.SetPrefList(m_AdapterName, m_OriginalList))
                {
                    Globals.DeleteFile(Globals.TelterexPrefSpotsPath(OriginalListFileName));
                }
                m_OriginalList = null;
            }
        }

        /// <summary>
        /// True when one of the saved networks holds a key that the engine's list does not know.
        /// </summary>
        public static bool CheckForUnknownSpot(List<AccessPoint> _Spots)
        {
            foreach (AccessPoint spot in _Spots)
            {
                APInfo ap = spot as APInfo;
                if (!m_APListMan.KnowsKey(spot.Name, (ap != null) ? ap.Password : String.Empty))
                {
                    Log.EngineLog("Unknown key of {0}", spot.Name);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The OS's original preferred networks back (when a run left them changed) and the
        /// product's own settings removed: its registry keys, the keys it saved, its spot cache.
        /// </summary>
        public static void Uninstall()
        {
            string origFile = Globals.TelterexPrefSpotsPath(OriginalListFileName);
            List<APInfo> original = LoadList(origFile);
            // The PrefSpots folder, the original list in it, stays until the list is put back.
            bool restored = (original == null) || ZeroConfig.SetPrefList(WiFiImpl.AdapterName, original);
            Registry.CurrentUser.DeleteSubKeyTree(Consts.Reg.GloabalServiceKey, false);
            Registry.CurrentUser.DeleteSubKeyTree(Consts.Reg.GloabalClientKey, false);
            try
            {
                if (restored)
                {
                    Directory.Delete(Globals.TelterexPrefSpotsFolder, true);
                }
            }
            catch (Exception)
            {
            }
            Globals.DeleteFile(APListMan.CacheFilePath);
        }

        /// <summary>
        /// The adapter's power mode as the window's slider left it (WiFiTab.ModeOfOperation).
        /// </summary>
        internal static void SetPowerMode()
        {
            WiFiImpl.SetPowerMode(m_GUIValues.GetInt(Globals.RegPowerMode, 1));
        }

        internal static void OnQuitService()
        {
            Log.EngineLog("Quit service requested");
            m_QuitService = true;
        }

        /// <summary>
        /// Posts a service message to every client; true when there was one.
        /// </summary>
        internal static bool Notify(ServiceListner.EServiceMessages _Msg)
        {
            return m_ServiceWindow.Notify(_Msg, 0);
        }

        /// <summary>
        /// Writes a value of HKCU\Software\PelbeVik, from a copy of the key read just before
        /// (OpenServiceKey), so a client's writes in between are kept. When a client wrote the file
        /// from an older copy, the values this process wrote before are written again with it.
        /// </summary>
        internal static void SetReg(string _Name, object _Value)
        {
            lock (m_RegValues)
            {
                object last;
                if (m_RegValues.TryGetValue(_Name, out last) && last.Equals(_Value))
                {
                    return;
                }
                m_RegValues[_Name] = _Value;
                try
                {
                    using (RegistryKey key = OpenServiceKey())
                    {
                        foreach (KeyValuePair<string, object> val in m_RegValues)
                        {
                            if ((val.Key == _Name) || !val.Value.Equals(key.GetValue(val.Key)))
                            {
                                key.SetValue(val.Key, val.Value, (val.Value is int) ? RegistryValueKind.DWord : RegistryValueKind.String);
                            }
                        }
                        key.Flush();
                    }
                }
                catch (Exception e)
                {
                    Log.EngineLog(true, "!*Can't set {0}: {1}", _Name, e.Message);
                }
            }
        }

        /// <summary>
        /// Reads a value that a client wrote (ServiceNotifier.ManualConnect, LoginToServer).
        /// </summary>
        internal static string GetRegStr(string _Name)
        {
            // Under SetReg's lock: the key open here would give SetReg this copy, not a new one.
            lock (m_RegValues)
            {
                return m_ClientValues.GetStr(_Name, String.Empty) ?? String.Empty;
            }
        }

        /// <summary>
        /// Reads a key or a password that a client wrote for one command, and removes it: no
        /// other process finds it in the registry afterwards.
        /// </summary>
        internal static string TakeRegStr(string _Name)
        {
            lock (m_RegValues)
            {
                string val = GetRegStr(_Name);
                try
                {
                    using (RegistryKey key = OpenServiceKey())
                    {
                        key.DeleteValue(_Name, false);
                        key.Flush();
                    }
                }
                catch (Exception e)
                {
                    Log.EngineLog(true, "!*Can't remove {0}: {1}", _Name, e.Message);
                }
                return val;
            }
        }

        internal static int GetRegInt(string _Name, int _Def)
        {
            lock (m_RegValues)
            {
                return m_ClientValues.GetInt(_Name, _Def);
            }
        }

        /// <summary>
        /// HKCU\Software\PelbeVik opened afresh. Mono keeps the key in one file, which a writer
        /// empties and writes whole from its own copy of the key: a copy read while a client
        /// rewrote the file (found empty or cut short, or changed as it was read) would write the
        /// client's values back as they were before. The key is read again until its file stayed
        /// the same while it was read.
        /// </summary>
        private static RegistryKey OpenServiceKey()
        {
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                ".mono/registry/CurrentUser/" + Consts.Reg.GloabalServiceKey.ToLower().Replace('\\', '/') + "/values.xml");
            for (int i = 0; ; i++)
            {
                string before = ReadAll(file);
                RegistryKey key = Registry.CurrentUser.CreateSubKey(Consts.Reg.GloabalServiceKey);
                if (i == 20 || (ReadAll(file) == before && (before.Length == 0 || key.ValueCount > 0)))
                {
                    return key;
                }
                key.Close();
                System.Threading.Thread.Sleep(10);
            }
        }

        private static string ReadAll(string _File)
        {
            try
            {
                return File.ReadAllText(_File);
            }
            catch (IOException)
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// The list left by a run that did not restore it is the original; else the OS's list now.
        /// </summary>
        private static void KeepOriginalList()
        {
            string origFile = Globals.TelterexPrefSpotsPath(OriginalListFileName);
            m_OriginalList = LoadList(origFile);
            if (m_OriginalList == null)
            {
                m_OriginalList = ZeroConfig.GetPrefList(m_AdapterName);
                APInfo.SaveList(origFile, m_OriginalList, false);
            }
            Log.EngineLog("Original list: {0} networks", m_OriginalList.Count);
        }

        private static List<APInfo> LoadList(string _File)
        {
            if (!File.Exists(_File))
            {
                return null;
            }
            List<APInfo> list = new List<APInfo>();
            try
            {
                using (BinaryReader br = new BinaryReader(File.OpenRead(_File)))
                {
                    int count = br.ReadInt32();
                    for (int i = 0; i < count; i++)
                    {
                        APInfo ap = new APInfo();
                        ap.Load(br);
                        list.Add(ap);
                    }
                }
            }
            catch (Exception e)
            {
                Log.EngineLog("!*Couldnt load {0}: {1}", _File, e.Message);
                return null;
            }
            return list;
        }
        #endregion

        #region Properties
        public static bool QuitService
        {
            get { return m_QuitService; }
        }

        public static Cmm Cmm
        {
            get { return m_Cmm; }
        }

        public static APListMan APListMan
        {
            get { return m_APListMan; }
        }

        public static WiFiMan WiFiMan
        {
            get { return m_WiFiMan; }
        }

        public static ServerMan ServerMan
        {
            get { return m_ServerMan; }
        }

        public static ClientNotifier ClientNotifier
        {
            get { return m_ClientNotifier; }
        }
        #endregion
    }
}
