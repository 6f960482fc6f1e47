using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace Util
{
    // This class determines the target platform - Windows Mobile Smartphone vs. Windows Mobile Pocket PC
    // It includes methods to retrieve the platform type and also the OEM model.
    //
    // The methods read system strings by p/invoking to SystemParametersInfo, passing in various actions.
    // These are convenience wrappers around the SDK.
    public class PlatformDetector
    {
        public const string UNKNOWN = "Unknown";
        /// <summary>
        /// Computed once in the static constructor. IsSmartphone is simply its negation.
        /// </summary>
        private static bool m_IsPocketPC;


        // Necessary since normal marshalling does not work, so SystemParametersInfo can return strings
         [DllImport("Coredll.dll", EntryPoint = "SystemParametersInfoW", CharSet=CharSet.Unicode)]
        private static extern int SystemParametersInfo4Strings(uint uiAction, uint uiParam /* aka size */, StringBuilder pvParam, uint fWinIni);

        // To avoid marshalling over and over again.
        static PlatformDetector()
        {
            m_IsPocketPC = InnerIsPocketPC();
        }

        public static bool IsSmartphone()
        {
            return !m_IsPocketPC;
        }        

        public static bool IsPocketPC()
        {
            return m_IsPocketPC;
        }

        private static bool InnerIsPocketPC()
        {
            string sPlatformInfo = PlatformDetector.GetPlatformInfo(SystemParametersInfoActions.SPI_GETPLATFORMTYPE);
            // Exact case-sensitive match. Anything else, including a failed query that reads
            // "Unknown", counts as a smartphone.
            return (String.Compare(sPlatformInfo, "PocketPC") == 0);
        }

        private static string GetPlatformInfo(SystemParametersInfoActions infoType)
        {
            // The capacity is passed as the buffer size, so results must fit in 50 characters.
            StringBuilder sb = new StringBuilder(50);
            if (0 == SystemParametersInfo4Strings((uint)infoType, (uint)sb.Capacity, sb, 0))
            {
                // Failure is reported in the returned text rather than thrown. Callers compare the
                // result against UNKNOWN.
                sb.Insert(0, UNKNOWN);
            }
            return sb.ToString();
        }

        public static string GetOEMInfo()
        {
            return GetPlatformInfo(SystemParametersInfoActions.SPI_GETOEMINFO);
        }

        // You can't get the device model with SystemParametersInfo calls, so you have to go to the registry.
        // Find the value in the registry at:
        // \HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Internet Settings\5.0\User Agent\Templates\Same as Pocket PC::Platform
        public static string GetDeviceModel()
        {
            string sDeviceModel = GetPlatformInfo(SystemParametersInfoActions.SPI_GETPLATFORMNAME);
            // The registry fallback runs only when the system query failed.
            if (sDeviceModel == UNKNOWN)
            {
                try
                {
                    RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\5.0\\User Agent\\Templates\\Same as Pocket PC");
                    // A missing key or value throws NullReferenceException here. The empty catch
                    // swallows it and the result stays UNKNOWN.
                    string platform = (string)key.GetValue("Platform");
                    key.Close();

                    // Empty entries are kept, so "A; B" splits into "A", "", "B". The indexes
                    // below count those empty entries.
                    string[] platformSplit = platform.Split(new char[] { ' ', ';' });
                    // Token 4 is taken as the model. Shorter strings keep UNKNOWN.
                    if (platformSplit != null && platformSplit.Length > 4)
                    {
                        sDeviceModel = platformSplit[4];
                    }
                }
                catch
                {
                }
            }
            return sDeviceModel;
        }

        // You can't get the manufacturer with SystemParametersInfo calls, so you have to go to the registry.
        // Find the value in the registry at:
        // \HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Internet Settings\5.0\User Agent\Templates\Same as Pocket PC::Platform
        public static string GetManufacturer()
        {
            string sManufacturer = GetPlatformInfo(SystemParametersInfoActions.SPI_GETPLATFORMMANUFACTURER);
            if (sManufacturer == UNKNOWN)
            {
                try
                {
                    RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\5.0\\User Agent\\Templates\\Same as Pocket PC");
                    string platform = (string)key.GetValue("Platform");
                    key.Close();

                    string[] platformSplit = platform.Split(new char[] { ' ', ';' });
                    // Token 3 is taken as the manufacturer. Shorter strings keep UNKNOWN.
                    if (platformSplit != null && platformSplit.Length > 3)
                    {
                        sManufacturer = platformSplit[3];
                    }
                }
                catch
                {
                }
            }
            return sManufacturer;            
        }
    }
}
