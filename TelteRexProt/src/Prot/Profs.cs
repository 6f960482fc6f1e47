/*
 * Keeps the program's persistent client, user and server settings as three nested singletons. Each
 * one exposes its fields through static properties on UniqueInstance and loads from or saves to
 * its own XML file through the base Load and Save. Client and User load their file from OnInit;
 * Server has no OnInit override, so its file is read only through Load, as LoadAll does. LoadAll
 * calls Client, Server and User in that order, and SaveAll does the same but can skip the server
 * file. Other code shares this state directly: the connection report writes the current access
 * point id, and Header.Prepare reads it.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Util;
using Prot.Enums;
using Comm;
using SolveTo;

namespace Prot
{
	public class Profs : GenericSingleton<Profs>
	{
		/// <summary>
		/// The user file name comes from the initial configuration when the singleton is built;
		/// UserProfsFileName appends ".xml" to it.
		/// </summary>
		public string				m_UserFile = BaseParams.InitCfg.CurrUserFileName;

        public static string UserFile
        {
            get { return GenericSingleton<Profs>.UniqueInstance.m_UserFile; }
        }

        public static string UserAgentString
        {
            get
            {
                // Appends the current client id to the base agent string; for example, a client id
                // of 42 adds ", CNC: 42".
                return BaseParams.UserAgentStringNoCnc + ", CNC: " + Client.CurrClientID.ToString();
            }
        }
		//======================
		// Client Profs
		//======================
		public class Client : GenericSingleton<Client>
		{
			/// <summary>
			/// The ids start at the configured unknown values until they are loaded from file or
			/// set. The adapter MAC is read once, when the instance is created, and has no setter.
			/// </summary>
			public int m_CurrClientID = BaseParams.InitCfg.UnknownClientID;
			private long m_CurrAccessPointID = BaseParams.InitCfg.UnknownAccessPointID;
            private byte[] m_AdapterMacAddr = WiFiImpl.GetAdapterMacAddrOldFrmt();
            private int		m_CurrSessionID;

			public static void Load()
			{
				// A missing file is not an error: the defaults from the field initialisers stay in
				// place.
				if (File.Exists(ClientProfsFileName))
				{
					Load(ClientProfsFileName);
				}
			}

			public static void Save()
			{
				Save(ClientProfsFileName);
			}

			public static string ClientProfsFileName = Globals.TelteRexDataPath("Client.xml");

			protected override void OnInit()
			{
				Load();
			}

			public static long CurrAccessPointID
			{
				get { return GenericSingleton<Client>.UniqueInstance.m_CurrAccessPointID; }
				set { GenericSingleton<Client>.UniqueInstance.m_CurrAccessPointID = value; }
			}

			public static byte[] AdapterMacAddr
			{
                get { return GenericSingleton<Client>.UniqueInstance.m_AdapterMacAddr; }
			}

			public static int CurrSessionID
			{
				get
				{
					return GenericSingleton<Client>.UniqueInstance.m_CurrSessionID;
				}
				set
				{
					GenericSingleton<Client>.UniqueInstance.m_CurrSessionID = value;
				}
			}

			public static int CurrClientID
			{
				get
				{
					return GenericSingleton<Client>.UniqueInstance.m_CurrClientID;
				}
				set
				{
					GenericSingleton<Client>.UniqueInstance.m_CurrClientID = value;
				}
			}

			public static long SWVersionAsUInt64
			{
				get
				{
                    return BaseParams.SWVersion.Major * 1000000000000L +
                        BaseParams.SWVersion.Minor * 100000000L +
                        BaseParams.SWVersion.Build * 10000L +
                        BaseParams.SWVersion.Revision;
				}
			}

			public static uint OSVersionAsUInt
			{
				get
				{
					int major = Environment.OSVersion.Version.Major;
					int minor = Environment.OSVersion.Version.Minor;
					int build = Environment.OSVersion.Version.Build;
					int revision = Environment.OSVersion.Version.Revision;
					// One byte per part; the build and the revision keep their low bytes, so 5.2.1235.0
					// (build 0x4D3) gives 0x0502D300.
					return (uint)((major << 24) + (minor << 16) + ((build & 0xFF) << 8) + (revision & 0xFF));
				}
			}
		}
		//======================
		// Client Profs END
		//======================


		//======================
		// User Profs
		//======================

		public class User : GenericSingleton<User>
		{
			public string m_CurrUserName = BaseParams.InitCfg.GuestUserName;
			public string m_CurrPswd = BaseParams.InitCfg.GuestPswd;
			public int m_CurrUserID = BaseParams.InitCfg.GuestUserID;

			public static void Load()
			{
				if (File.Exists(UserProfsFileName))
				{
					Load(UserProfsFileName);
				}
				else
				{
					Log.SrvrLog("File: {0} not exists, not loaded", UserProfsFileName);
				}
			}

			public static void Save()
			{
				Save(UserProfsFileName);
			}

			protected override void OnInit()
			{
				Load();
			}

			public static string CurrUserName
			{
				get
				{
					// The getter logs the cached name, then overwrites it with the CurrUserName
					// value from the registry key. Any exception there is swallowed, and the
					// cached name stays as it was.
					Log.SrvrLog("Usr: {0}", GenericSingleton<User>.UniqueInstance.m_CurrUserName);

                    RegKey key = null;
                    try
                    {
                        key = new RegKey();
                        GenericSingleton<User>.UniqueInstance.m_CurrUserName = key.GetStr("CurrUserName");
                    }
                    catch
                    {
                    }

                    // Close runs after the try only when the key was constructed, so a throwing
                    // GetStr still leaves the key closed.
                    if (key != null)
                    {
                        key.Close();
                    }
					// A null or empty registry value falls back to the guest name, which is also
					// cached in the instance.
					if (GenericSingleton<User>.UniqueInstance.m_CurrUserName == null
						|| GenericSingleton<User>.UniqueInstance.m_CurrUserName == ""
						|| GenericSingleton<User>.UniqueInstance.m_CurrUserName == String.Empty)
					{
						GenericSingleton<User>.UniqueInstance.m_CurrUserName = BaseParams.InitCfg.GuestUserName;
					}
					return GenericSingleton<User>.UniqueInstance.m_CurrUserName;
				}
				set
				{
					Log.SrvrLog("{0} -> {1}", GenericSingleton<User>.UniqueInstance.m_CurrUserName, value);
					// The cached name changes even when the registry write fails, and the next get
					// reads the registry again.
					GenericSingleton<User>.UniqueInstance.m_CurrUserName = value;

                    RegKey key = null;
                    try
                    {
                        key = new RegKey();
                        key.Set("CurrUserName", value);
                    }
                    catch
                    {
                    }
                    if (key != null)
                    {
                       key.Close();
                    }
				}
			}

			public static string CurrPswd
			{
				get
				{
					return GenericSingleton<User>.UniqueInstance.m_CurrPswd;
				}
				set
				{
					GenericSingleton<User>.UniqueInstance.m_CurrPswd = value;
				}
			}


			public static int CurrUserID
			{
				get
				{
					return GenericSingleton<User>.UniqueInstance.m_CurrUserID;
				}
				set
				{
					GenericSingleton<User>.UniqueInstance.m_CurrUserID = value;
				}
			}

			public static string UserProfsFileName
			{
				get
				{
					return Globals.TelteRexPath(Profs.UserFile + ".xml");
				}
			}

			/// <summary>
			/// This goes through the CurrUserName getter, so IsGuest also logs, rereads the
			/// registry and may reset the cached name to the guest.
			/// </summary>
			public static bool IsGuest
			{
				get { return CurrUserName == BaseParams.InitCfg.GuestUserName; }
			}
		}
		//======================
		// User Profs END
		//======================




		//======================
		// Server Profs
		//======================

		public class Server : GenericSingleton<Server>
		{
			/// <summary>
			/// The comm server IP starts as the shared UnresolvedIPAddr instance, which
			/// CurrCommSrvrIP checks for to detect an unset value.
			/// </summary>
			public CT_IPAddr m_CurrCommSrvrIP = UnresolvedIPAddr;
			public string m_CurrPort = BaseParams.SrvrMan.FixedGatewayPort;
			public string m_CurrUrlOnSrvr = BaseParams.SrvrMan.HessianServiceUrl;
			public DateTime m_LastSuccessfulMsgToSrvr = new DateTime();

			public static readonly CT_IPAddr UnresolvedIPAddr = new CT_IPAddr(BaseParams.SrvrMan.UnresolvedIP.GetAddressBytes());
			public CT_IPAddr m_CurrApSrvrIP;


			public static void Load()
			{
				if (File.Exists(SrvrProfsFileName))
				{
					Load(SrvrProfsFileName);
				}
			}

			public static void Save()
			{
				Save(SrvrProfsFileName);
			}

			public static string SrvrProfsFileName = Globals.TelteRexPath("Server.xml");

			public static CT_IPAddr CurrApSrvrIP
			{
				get
				{
					return GenericSingleton<Server>.UniqueInstance.m_CurrApSrvrIP;
				}
				set
				{
					GenericSingleton<Server>.UniqueInstance.m_CurrApSrvrIP = value;
				}
			}

			public static string CurrUrlOnSrvr
			{
				get
				{
					return GenericSingleton<Server>.UniqueInstance.m_CurrUrlOnSrvr;
				}
				set
				{
					GenericSingleton<Server>.UniqueInstance.m_CurrUrlOnSrvr = value;
				}
			}

            public static string CurrPort
            {
                get
                {
                    return GenericSingleton<Server>.UniqueInstance.m_CurrPort;
                }
                set
                {
                    GenericSingleton<Server>.UniqueInstance.m_CurrPort = value;
                }
            }

            public static CT_IPAddr CurrCommSrvrIP
            {
                get
                {
                    // The test is by reference, since == is not overloaded on CT_IPAddr. The fixed
                    // gateway IP is therefore fetched and cached only while the field still holds
                    // the UnresolvedIPAddr instance itself.
                    if (GenericSingleton<Server>.UniqueInstance.m_CurrCommSrvrIP == UnresolvedIPAddr)
                    {
                        GenericSingleton<Server>.UniqueInstance.m_CurrCommSrvrIP = new CT_IPAddr(BaseParams.SrvrMan.GetFixedGateWayIP().GetAddressBytes());
                    }
                    return GenericSingleton<Server>.UniqueInstance.m_CurrCommSrvrIP;
                }
                set
                {
                    GenericSingleton<Server>.UniqueInstance.m_CurrCommSrvrIP = value;
                }
            }

			public static DateTime LastSuccessfulMsgToSrvr
			{
				get
				{
					return GenericSingleton<Server>.UniqueInstance.m_LastSuccessfulMsgToSrvr;
				}
				set
				{
					GenericSingleton<Server>.UniqueInstance.m_LastSuccessfulMsgToSrvr = value;
				}
			}
		}
		//======================
		// Server Profs END
		//======================


		public static void SaveAll(bool saveSrvrData)
		{
			// Client and User are saved on every call; Server only when saveSrvrData is true.
			Client.Save();
            if (saveSrvrData)
			{
				Server.Save();
			}
			User.Save();
		}

		public static void LoadAll()
		{
			Client.Load();
			Server.Load();
			User.Load();
		}
	}
}
