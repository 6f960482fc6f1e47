namespace SolleRio.Resources
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The GUI's strings, read from Strings.resx (embedded as SolleRio.Resources.Strings.resources).
    /// </summary>
    public class Strings
    {
        private static ResourceManager m_ResourceMan;
        private static CultureInfo m_ResourceCulture;

        internal Strings()
        {
        }

        public static ResourceManager ResourceManager
        {
            get
            {
                if (null == m_ResourceMan)
                {
                    m_ResourceMan = new ResourceManager("SolleRio.Resources.Strings", typeof(Strings).Assembly);
                }
                return m_ResourceMan;
            }
        }

        public static CultureInfo Culture
        {
            get { return m_ResourceCulture; }
            set { m_ResourceCulture = value; }
        }

        public static string Actions
        {
            get { return ResourceManager.GetString("Actions", m_ResourceCulture); }
        }

        public static string Asc
        {
            get { return ResourceManager.GetString("Asc", m_ResourceCulture); }
        }

        public static string Associated
        {
            get { return ResourceManager.GetString("Associated", m_ResourceCulture); }
        }

        public static string AutoManualA
        {
            get { return ResourceManager.GetString("AutoManualA", m_ResourceCulture); }
        }

        public static string AutoManualM
        {
            get { return ResourceManager.GetString("AutoManualM", m_ResourceCulture); }
        }

        public static string Connect
        {
            get { return ResourceManager.GetString("Connect", m_ResourceCulture); }
        }

        public static string Connecting
        {
            get { return ResourceManager.GetString("Connecting", m_ResourceCulture); }
        }

        public static string Connectivity
        {
            get { return ResourceManager.GetString("Connectivity", m_ResourceCulture); }
        }

        public static string Desc
        {
            get { return ResourceManager.GetString("Desc", m_ResourceCulture); }
        }

        public static string Disconnected
        {
            get { return ResourceManager.GetString("Disconnected", m_ResourceCulture); }
        }

        public static string EmptyPassword
        {
            get { return ResourceManager.GetString("EmptyPassword", m_ResourceCulture); }
        }

        public static string Good
        {
            get { return ResourceManager.GetString("Good", m_ResourceCulture); }
        }

        public static string Home
        {
            get { return ResourceManager.GetString("Home", m_ResourceCulture); }
        }

        public static string HotSpotAP
        {
            get { return ResourceManager.GetString("HotSpotAP", m_ResourceCulture); }
        }

        public static string InetVerified
        {
            get { return ResourceManager.GetString("InetVerified", m_ResourceCulture); }
        }

        public static string LastWakeUpAgo
        {
            get { return ResourceManager.GetString("LastWakeUpAgo", m_ResourceCulture); }
        }

        public static string LockedAP
        {
            get { return ResourceManager.GetString("LockedAP", m_ResourceCulture); }
        }

        public static string Low
        {
            get { return ResourceManager.GetString("Low", m_ResourceCulture); }
        }

        public static string Name
        {
            get { return ResourceManager.GetString("Name", m_ResourceCulture); }
        }

        public static string NoSpots
        {
            get { return ResourceManager.GetString("NoSpots", m_ResourceCulture); }
        }

        public static string OpenAP
        {
            get { return ResourceManager.GetString("OpenAP", m_ResourceCulture); }
        }

        public static string Options
        {
            get { return ResourceManager.GetString("Options", m_ResourceCulture); }
        }

        public static string PelbeVikNotFound
        {
            get { return ResourceManager.GetString("PelbeVikNotFound", m_ResourceCulture); }
        }

        public static string Poor
        {
            get { return ResourceManager.GetString("Poor", m_ResourceCulture); }
        }

        public static string Quality
        {
            get { return ResourceManager.GetString("Quality", m_ResourceCulture); }
        }

        public static string RefreshList
        {
            get { return ResourceManager.GetString("RefreshList", m_ResourceCulture); }
        }

        public static string ServerOffline
        {
            get { return ResourceManager.GetString("ServerOffline", m_ResourceCulture); }
        }

        public static string Settings
        {
            get { return ResourceManager.GetString("Settings", m_ResourceCulture); }
        }

        public static string SignalSpace
        {
            get { return ResourceManager.GetString("SignalSpace", m_ResourceCulture); }
        }

        public static string Spots
        {
            get { return ResourceManager.GetString("Spots", m_ResourceCulture); }
        }

        public static string SpotsAvail
        {
            get { return ResourceManager.GetString("SpotsAvail", m_ResourceCulture); }
        }

        public static string Status
        {
            get { return ResourceManager.GetString("Status", m_ResourceCulture); }
        }

        public static string Strong
        {
            get { return ResourceManager.GetString("Strong", m_ResourceCulture); }
        }

        public static string TryingToConnect
        {
            get { return ResourceManager.GetString("TryingToConnect", m_ResourceCulture); }
        }

        public static string TurnOffWifi
        {
            get { return ResourceManager.GetString("TurnOffWifi", m_ResourceCulture); }
        }

        public static string TurnOnWifi
        {
            get { return ResourceManager.GetString("TurnOnWifi", m_ResourceCulture); }
        }

        public static string TurnWiFiOn
        {
            get { return ResourceManager.GetString("TurnWiFiOn", m_ResourceCulture); }
        }

        public static string TurningWiFiOn
        {
            get { return ResourceManager.GetString("TurningWiFiOn", m_ResourceCulture); }
        }

        public static string UnlockedAP
        {
            get { return ResourceManager.GetString("UnlockedAP", m_ResourceCulture); }
        }

        public static string VerifiedAP
        {
            get { return ResourceManager.GetString("VerifiedAP", m_ResourceCulture); }
        }

        public static string Verifying
        {
            get { return ResourceManager.GetString("Verifying", m_ResourceCulture); }
        }

        public static string VeryGood
        {
            get { return ResourceManager.GetString("VeryGood", m_ResourceCulture); }
        }

        public static string WiFiIsOff
        {
            get { return ResourceManager.GetString("WiFiIsOff", m_ResourceCulture); }
        }

        public static string WrongUsrPass
        {
            get { return ResourceManager.GetString("WrongUsrPass", m_ResourceCulture); }
        }
    }
}
