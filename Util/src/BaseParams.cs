/*
 * Holds the program's tunable settings as public fields with built-in defaults, split into
 * singleton groups: the outer class plus the nested SrvrMan, InitCfg, WiFi and Update. Each group
 * is tied to its own XML file path built by Globals.TelteRexPath. Callers read settings through
 * static properties that go to the group's GenericSingleton UniqueInstance, so every reader shares
 * one instance per group. Each group's OnInit calls its Load, which reads the file only when it
 * exists and otherwise leaves the field initializers in force. SaveAll and LoadAll cover the outer
 * class, SrvrMan, InitCfg and WiFi, while Update is saved and loaded only through its own methods.
 */
using System;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;

namespace Util
{
    /// <summary>
    /// Base Params, saved in an xml that reloads when instance is opened 
    /// </summary>
    public class BaseParams : GenericSingleton<BaseParams>
    {
        // if this parameter is false then nothing is written to the logs
        public bool m_LogActivated = false;        
        /// <summary>
        /// Log checks this through ShouldLog on every write, so false silences every log type at
        /// once; the default false holds unless params.xml sets it.
        /// </summary>
        public static bool LogActivated
        {
            get { return GenericSingleton<BaseParams>.UniqueInstance.m_LogActivated; }
        }

        /// <summary>
        /// Stays null until UserAgentStringNoCnc first builds it; after that it is never cleared,
        /// so the text is computed at most once per run.
        /// </summary>
        private static string m_UserAgentString;
        
        // assembly names as they appear at any call to Assembly.Load(<assembly name>)
        public const string m_MainAssemblyName = "PelbeVik";
        /// <summary>
        /// Constants are copied into callers in other assemblies at build time, so changing either
        /// name needs those callers rebuilt too.
        /// </summary>
        public const string m_GUIAssemblyName = "TelteRex"; 
        public static string MainAssemblyName
        {
            get { return m_MainAssemblyName; }
        }
        public static string GUIAssemblyName
        {
            get { return m_GUIAssemblyName; }
        }

        // fields that are defined with defaults in params.xml
        public byte m_IPAddressLength = 4;
        /// <summary>
        /// Size limit in bytes used by Log: a log longer than this is moved aside when a write
        /// session starts, and a write that finds the open file past it restarts the session;
        /// 256000 bytes is 250 KB.
        /// </summary>
        public int m_MaxLogFileLength = 256000;        
        public int m_OpenAPsToTryInSuspend = 2;
        /// <summary>
        /// Six bytes per MAC address; WiFi.m_MacAddrLength is a separate setting with the same
        /// default.
        /// </summary>
        public byte m_MacByteLngth = 6;
        public string m_SSIDExcludeListFileName = "Exclude.dat";
        public int m_MinimumTimeBetweenScans = 500;
        public int m_WaitAfterScanClear = 1200;
        public int m_MaxReasonableAmountOfSpots = 10000;

        public static byte MACByteLngth
        {
            get { return GenericSingleton<BaseParams>.UniqueInstance.m_MacByteLngth; }
        }
        public static byte IPAddressLength
        {
            get { return GenericSingleton<BaseParams>.UniqueInstance.m_IPAddressLength; }
        }
        public static int MaxLogFileLength
        {
            get { return GenericSingleton<BaseParams>.UniqueInstance.m_MaxLogFileLength; }
        }
        public static int OpenAPsToTryInSuspend
        {
            get { return GenericSingleton<BaseParams>.UniqueInstance.m_OpenAPsToTryInSuspend; }
        }
        static Version m_SWVersion = null;
        public static Version SWVersion
        {
            get
            {
                if (m_SWVersion == null)
                {
                    // this command may fail if system is busy. do it only once if you succeed
                    try
                    {
                        m_SWVersion = Assembly.Load(m_MainAssemblyName).GetName().Version;//"TelteRex.exe" assembly name does not work!
                    }
                    catch
                    {
                        return new Version(0, 0, 0, 1);
                    }
                }
                return m_SWVersion;
            }
        }
        static Version m_GUIVersion = null;
        public static Version GUIVersion
        {
            get
            {
                // Same retry-until-success caching as SWVersion, applied to the GUI assembly name.
                if (m_GUIVersion == null)
                {
                    // this command may fail if system is busy. do it only once if you succeed
                    try
                    {
                        m_GUIVersion = Assembly.Load(m_GUIAssemblyName).GetName().Version;
                    }
                    catch
                    {
                        return new Version(0, 0, 0, 1);
                    }
                }
                return m_GUIVersion;
            }
        }
        public static string SSIDExcludeListFileName
        {
            get { return GenericSingleton<BaseParams>.UniqueInstance.m_SSIDExcludeListFileName; }
        }
        public static int MinimumTimeBetweenScans
        {
            get { return GenericSingleton<BaseParams>.UniqueInstance.m_MinimumTimeBetweenScans; }
        }
        public static int MaxReasonableAmountOfSpots
        {
            get { return GenericSingleton<BaseParams>.UniqueInstance.m_MaxReasonableAmountOfSpots; }
        }
        public static int WaitAfterScanClear
        {
            get { return GenericSingleton<BaseParams>.UniqueInstance.m_WaitAfterScanClear; }
        }

        /// <summary>
        /// user agent string built once from version, platform and device info
        /// </summary>
        public static string UserAgentStringNoCnc
        {
            get
            {
                try
                {
                    // Built only while the cache is null. If any step throws, the error is logged
                    // and whatever text was assembled so far is returned, and that partial text
                    // stays cached because the field is already non-null.
                    if (m_UserAgentString == null)
                    {
                        m_UserAgentString = "TelteRex Windows Mobile ";
                        m_UserAgentString += SWVersion.ToString();
                        if (PlatformDetector.IsPocketPC())
                        {
                            m_UserAgentString += ", PocketPC";
                        }
                        else
                        {
                            m_UserAgentString += ", SmartPhone";
                        }
                        m_UserAgentString = m_UserAgentString +
                            ", OS: " + Environment.OSVersion.Version.ToString() +
                            ", Platform: " + Environment.OSVersion.Platform.ToString() +
                            ", Manufacturer: " + PlatformDetector.GetManufacturer() +
                            ", Model: " + PlatformDetector.GetDeviceModel();
                    }
                }
                catch (Exception e)
                {
                    // Goes to the Service log; if no log has been opened yet, EngineLog returns
                    // and the message is dropped.
                    Log.EngineLog(true, "!*Err getin UserAgent:{0}", e.ToString());
                }
                return m_UserAgentString;
            }
        }

        /// <summary>
        /// Writes only the outer group; SaveAll also writes SrvrMan, InitCfg and WiFi.
        /// </summary>
        public static void Save()
        {
            GenericSingleton<BaseParams>.Save(ParamsFileName);
        }
        /// <summary>
        /// When params.xml is absent nothing is read, so the field initializers above remain the
        /// values in use.
        /// </summary>
        public static void Load()
        {
            if (File.Exists(ParamsFileName))
            {
                GenericSingleton<BaseParams>.Load(ParamsFileName);
            }
        }
        public static void SaveAll()
        {
            GenericSingleton<BaseParams>.Save(ParamsFileName);
            SrvrMan.Save();
            InitCfg.Save();
            WiFi.Save();
        }
        public static void LoadAll()
        {
            // Unlike Load, this reads params.xml without first checking that it exists; the nested
            // groups go through their own Load methods, which do check.
            GenericSingleton<BaseParams>.Load(ParamsFileName);
            SrvrMan.Load();
            InitCfg.Load();
            WiFi.Load();
        }
        /// <summary>
        /// Hook that loads params.xml, if present, into this group.
        /// </summary>
        protected override void OnInit()
        {
            Load();
        }

        public class SrvrMan : GenericSingleton<SrvrMan>
        {
            // fields that are defined with defaults in params.xml
            public string m_FixedGatewayIP = "gateway.example";
            public string m_FixedGatewayPort = "80";
            public string m_HessianServiceUrl = "remoting/HessianService";
            /// <summary>
            /// Ten minutes by default; the KeepAliveMaxTime setter can replace it at run time in
            /// the shared instance.
            /// </summary>
            public TimeSpan m_KeepAliveMaxTime = new TimeSpan(0, 10, 0);// ten minute. this peroiod is used to determine success of conenction tp remote machines            
            /// <summary>
            /// 90000 ms is one and a half minutes.
            /// </summary>
            public int m_MilliSecBetweenTplgys = 90000;// = 1:30 min
            public int m_MilliSecRetryTimeOutRegular = 45000;
            /// <summary>
            /// 5000 ms while suspended against 45000 ms in regular mode.
            /// </summary>
            public int m_MilliSecRetryTimeOutSuspend = 5000;
            public int m_MaxTplgyWaitWhileSuspend = 45000;
            public byte m_NumOfTriesWhileSuspend = 2;

            // returned when the gateway host name can not be resolved
            public static readonly IPAddress UnresolvedIP;

            /// <summary>
            /// resolve host name from m_FixedGatewayIP from params.xml to Ipaddress
            /// on pocketpc it does the job for IP too!
            /// </summary>
            public static IPAddress GetFixedGateWayIP()
            {
                Log.SrvrLog("Rslv IPAddress for {0}", GenericSingleton<SrvrMan>.UniqueInstance.m_FixedGatewayIP);
                IPAddress ip = UnresolvedIP;
                // Nothing here catches a DNS failure, so an exception from Dns.GetHostEntry
                // reaches the caller and the second log line is not written.
                IPHostEntry hostEntry = Dns.GetHostEntry(GenericSingleton<SrvrMan>.UniqueInstance.m_FixedGatewayIP);
                if (hostEntry != null && hostEntry.AddressList != null)
                {
                    // Only the first listed address is used; any further addresses are ignored.
                    ip = hostEntry.AddressList[0];
                }
                Log.SrvrLog("Found IP: {0}", ip.ToString());
                return ip;
            }

            #region IParamsFromXml Members
            /// <summary>
            /// Fixed once when SrvrMan's type is initialized, so later changes to what
            /// Globals.TelteRexPath returns do not move this file.
            /// </summary>
            public static readonly string SrvrParamsFileName = Globals.TelteRexPath("Sparams.xml");

            public static void Save()
            {
                GenericSingleton<SrvrMan>.Save(SrvrParamsFileName);
            }

            public static void Load()
            {
                if (File.Exists(SrvrParamsFileName))
                {
                    GenericSingleton<SrvrMan>.Load(SrvrParamsFileName);
                }
            }
            static SrvrMan()
            {
                // Four zero bytes with the last set to 1 give 0.0.0.1. A static readonly field can
                // be assigned only in an initializer or a static constructor, which is why this is
                // done here.
                byte[] bytes = new byte[4];
                bytes[3] = 1;
                UnresolvedIP = new IPAddress(bytes);
            }
            #endregion
            protected override void OnInit()
            {
                Load();
            }
            public static string FixedGatewayIP
            {
                get { return GenericSingleton<SrvrMan>.UniqueInstance.m_FixedGatewayIP; }
            }
            public static string FixedGatewayPort
            {
                get { return GenericSingleton<SrvrMan>.UniqueInstance.m_FixedGatewayPort; }
            }
            public static string HessianServiceUrl
            {
                get { return GenericSingleton<SrvrMan>.UniqueInstance.m_HessianServiceUrl; }
            }
            public static int MilliSecRetryTimeOutRegular
            {
                get { return GenericSingleton<SrvrMan>.UniqueInstance.m_MilliSecRetryTimeOutRegular; }
            }
            public static int MilliSecRetryTimeOutSuspend
            {
                get { return GenericSingleton<SrvrMan>.UniqueInstance.m_MilliSecRetryTimeOutSuspend; }
            }
            public static int MilliSecBetweenTplgys
            {
                get { return GenericSingleton<SrvrMan>.UniqueInstance.m_MilliSecBetweenTplgys; }
                // This setter and the ones below change only the shared in-memory instance; the
                // values reach Sparams.xml only when Save is called.
                set { GenericSingleton<SrvrMan>.UniqueInstance.m_MilliSecBetweenTplgys = value; }
            }
            public static TimeSpan KeepAliveMaxTime
            {
                get { return GenericSingleton<SrvrMan>.UniqueInstance.m_KeepAliveMaxTime; }
                set { GenericSingleton<SrvrMan>.UniqueInstance.m_KeepAliveMaxTime = value; }
            }
            public static byte NumOfTriesWhileSuspend
            {
                get { return GenericSingleton<SrvrMan>.UniqueInstance.m_NumOfTriesWhileSuspend; }
                set { GenericSingleton<SrvrMan>.UniqueInstance.m_NumOfTriesWhileSuspend = value; }
            }
            public static int MaxTplgyWaitWhileSuspend
            {
                get { return GenericSingleton<SrvrMan>.UniqueInstance.m_MaxTplgyWaitWhileSuspend; }
                set { GenericSingleton<SrvrMan>.UniqueInstance.m_MaxTplgyWaitWhileSuspend = value; }
            }
        }// class SrvrMan

        /// <summary>
        /// Although declared after the nested classes, it is initialized along with the outer
        /// class's other statics, before Load or Save can read it.
        /// </summary>
        public static readonly string ParamsFileName = Globals.TelteRexPath("params.xml");

        public class InitCfg : GenericSingleton<InitCfg>
        {
            public int m_UnknownUserID = 0;
            public int m_UnknownClientID = 0;
            public uint m_UnknownAccessPointID = 0;
            public byte[] m_UnknownMacAddress = new byte[6];
            public string m_GuestUserName = "guest@mail.example";
            public string m_GuestPswd = "GUEST_PASSWORD";
            public int m_GuestUserID = -1;
            public string m_CurrUserFileName = "User";
            public string m_TelteRexWebSite = "http://www.site.example/test.html";
            public string m_CnnWebSite = "http://www.cnn.com/";
            public string m_BbcWebSite = "http://www.bbc.com/";
            public string m_UnknownSpotPassword = "14_characters_";
            /// <summary>
            /// Computed from the ApplicationData special folder whenever an instance is
            /// constructed; OneTouchFolderFullPath and TelteRexDataFolderFullPath both build on it.
            /// </summary>
            public string m_AppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            public string m_OneTouchFolderName = "TelteRex OneTouch";
            public string m_TelteRexDataFolderName = "TelteRex";
            public string m_TelteRexLinksFolderName = "Links";

            
            /// <summary>
            /// These statics are evaluated once, when InitCfg's type is initialized, so they
            /// reflect the executing module and the primary screen at that moment.
            /// </summary>
            private static readonly string m_RunningExeFullPath = Assembly.GetExecutingAssembly().ManifestModule.FullyQualifiedName;
            /// <summary>
            /// Directory part of the module path, for example a module at \Program
            /// Files\TelteRex\TelteRex.exe gives \Program Files\TelteRex.
            /// </summary>
            private static readonly string m_TelteRexInstallPath = Path.GetDirectoryName(m_RunningExeFullPath);
            /// <summary>
            /// Captured once, so ResX and ResY do not follow later changes to the screen size.
            /// </summary>
            private static readonly int m_resX = Screen.PrimaryScreen.Bounds.Width;
            private static readonly int m_resY = Screen.PrimaryScreen.Bounds.Height;

            public static uint UnknownAccessPointID
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_UnknownAccessPointID; }
            }
            public static byte[] UnknownMacAddress
            {
                // Returns the instance's own array, so a caller that writes into it changes the
                // value every other reader sees.
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_UnknownMacAddress; }
            }
            public static int UnknownClientID
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_UnknownClientID; }
            }
            public static int GuestUserID
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_GuestUserID; }
            }
            public static int UnknownUserID
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_UnknownUserID; }
            }
            public static string GuestUserName
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_GuestUserName; }
            }
            public static string GuestPswd
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_GuestPswd; }
            }
            public static string CurrUserFileName
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_CurrUserFileName; }
            }
            public static string TelteRexWebSite
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_TelteRexWebSite; }
            }
            public static string CnnWebSite
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_CnnWebSite; }
            }
            public static string BbcWebSite
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_BbcWebSite; }
            }
            public static string UnknownSpotPassword
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_UnknownSpotPassword; }
            }
            public static string AppDataFolder
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_AppDataFolder; }
            }
            public static string OneTouchFolderName
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_OneTouchFolderName; }
            }
            public static string OneTouchFolderFullPath
            {
                // With the defaults this is the ApplicationData folder combined with TelteRex
                // OneTouch.
                get { return Path.Combine(AppDataFolder, OneTouchFolderName); }
            }
            public static string TelteRexDataFolderName
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_TelteRexDataFolderName; }
            }
            public static string TelteRexLinksFolderName
            {
                get { return GenericSingleton<InitCfg>.UniqueInstance.m_TelteRexLinksFolderName; }
            }
            public static string TelteRexDataFolderFullPath
            {
                // With the defaults this is the ApplicationData folder combined with TelteRex.
                get { return Path.Combine(AppDataFolder, TelteRexDataFolderName); }
            }
            /// <summary>
            /// Despite the name this is under the TelteRex data folder, not the OneTouch folder:
            /// AppData\TelteRex\Links with the defaults.
            /// </summary>
            public static string OneTouchLinksFolder
            {
                get { return Path.Combine(TelteRexDataFolderFullPath, TelteRexLinksFolderName); }
            }
            public static string TelteRexInstallPath
            {
                get { return m_TelteRexInstallPath; }
            }
            public static string RunningExeFullPath
            {
                get { return m_RunningExeFullPath; }
            }
            public static int ResX
            {
                get { return m_resX; }
            }
            public static int ResY
            {
                get 
                {
                     return m_resY; }
            }
            #region IParamsFromXml Members
            public static readonly string ClientParamsFileName = Globals.TelteRexPath("CfgParams.xml");

            public static void Load()
            {
                // A missing CfgParams.xml leaves every InitCfg default in place.
                if (File.Exists(ClientParamsFileName))
                {
                    GenericSingleton<InitCfg>.Load(ClientParamsFileName);
                }
            }
            public static void Save()
            {
                GenericSingleton<InitCfg>.Save(ClientParamsFileName);
            }
            #endregion
            protected override void OnInit()
            {
                Load();
            }

        }// class InitCfg 


        public class WiFi : GenericSingleton<WiFi>
        {
            // fields that are defined with defaults in params.xml
            public byte m_MacAddrLength = 6;
            /// <summary>
            /// Eight here, while BaseParams.m_IPAddressLength defaults to 4; the two are
            /// independent settings.
            /// </summary>
            public byte m_IPAddrLength = 8;
            public byte m_SsidLength = 32;

            public static byte MacAddrLength
            {
                get { return GenericSingleton<WiFi>.UniqueInstance.m_MacAddrLength; }
            }
            public static byte IPAddrLength
            {
                get { return GenericSingleton<WiFi>.UniqueInstance.m_IPAddrLength; }
            }
            public static byte SsidLength
            {
                get { return GenericSingleton<WiFi>.UniqueInstance.m_SsidLength; }
            }

            #region IParamsFromXml Members
            public static readonly string WiFiParamsFileName = Globals.TelteRexPath("WParams.xml");

            public static void Load()
            {
                // A missing WParams.xml leaves the three length defaults in place.
                if (File.Exists(WiFiParamsFileName))
                {
                    GenericSingleton<WiFi>.Load(WiFiParamsFileName);
                }
            }
            public static void Save()
            {
                GenericSingleton<WiFi>.Save(WiFiParamsFileName);
            }
            #endregion
            protected override void OnInit()
            {
                Load();
            }
        }// class WiFi


        /// <summary>
        /// Not included in SaveAll or LoadAll, so its state is written and read only through
        /// Update.Save and Update.Load.
        /// </summary>
        public class Update : GenericSingleton<Update>
        {
            // fields that are defined with defaults in params.xml
            public byte m_Flags = 0;
            public long m_TelterexVer = 0;
            public string m_Title = "";
            public string m_Descr = "";
            public string m_Host = "";
            public string m_Path = "";
            public short m_Port = 0;
            public int m_KBytes = 0;
            public bool m_UpdateComplete = false;
            /// <summary>
            /// DateTime.MinValue until a time is stored through LastNotifTime.
            /// </summary>
            public DateTime m_LastNotifTime = DateTime.MinValue;
            /// <summary>
            /// 7 * 24 * 60 * 60 = 604800 seconds, one week; SecToShowNotif has no setter, so only a
            /// loaded UpdtParams.xml can change it.
            /// </summary>
            public uint m_SecToShowNotif = 7 * 24 * 60 * 60;

            public static byte Flags
            {
                get { return GenericSingleton<Update>.UniqueInstance.m_Flags; }
                set { GenericSingleton<Update>.UniqueInstance.m_Flags = value; }
            }
            public static long TelterexVer
            {
                get { return GenericSingleton<Update>.UniqueInstance.m_TelterexVer; }
                set { GenericSingleton<Update>.UniqueInstance.m_TelterexVer = value; }
            }
            public static string Title
            {
                get { return GenericSingleton<Update>.UniqueInstance.m_Title; }
                set { GenericSingleton<Update>.UniqueInstance.m_Title = value; }
            }
            public static string Descr
            {
                get { return GenericSingleton<Update>.UniqueInstance.m_Descr; }
                set { GenericSingleton<Update>.UniqueInstance.m_Descr = value; }
            }
            public static string Host
            {
                get { return GenericSingleton<Update>.UniqueInstance.m_Host; }
                set { GenericSingleton<Update>.UniqueInstance.m_Host = value; }
            }
            public static string Path
            {
                get { return GenericSingleton<Update>.UniqueInstance.m_Path; }
                set { GenericSingleton<Update>.UniqueInstance.m_Path = value; }
            }
            public static short Port
            {
                get { return GenericSingleton<Update>.UniqueInstance.m_Port; }
                set { GenericSingleton<Update>.UniqueInstance.m_Port = value; }
            }
            public static int KBytes
            {
                get { return GenericSingleton<Update>.UniqueInstance.m_KBytes; }
                set { GenericSingleton<Update>.UniqueInstance.m_KBytes = value; }
            }
            public static bool UpdateComplete
            {
                get { return GenericSingleton<Update>.UniqueInstance.m_UpdateComplete; }
                set { GenericSingleton<Update>.UniqueInstance.m_UpdateComplete = value; }
            }
            public static DateTime LastNotifTime
            {
                get { return GenericSingleton<Update>.UniqueInstance.m_LastNotifTime; }
                set { GenericSingleton<Update>.UniqueInstance.m_LastNotifTime = value; }
            }
            public static uint SecToShowNotif
            {
                get { return GenericSingleton<Update>.UniqueInstance.m_SecToShowNotif; }
            }
            
            #region IParamsFromXml Members
            public static readonly string UpdateParamsFileName = Globals.TelteRexPath("UpdtParams.xml");

            public static void Load()
            {
                // A missing UpdtParams.xml leaves the empty and zero defaults in place.
                if (File.Exists(UpdateParamsFileName))
                {
                    GenericSingleton<Update>.Load(UpdateParamsFileName);
                }
            }
            public static void Save()
            {
                GenericSingleton<Update>.Save(UpdateParamsFileName);
            }
            #endregion
            protected override void OnInit()
            {
                Load();
            }
        }// class Update

    }//class BaseParams
}//namespace
