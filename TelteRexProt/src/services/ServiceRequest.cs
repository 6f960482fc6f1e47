/*
 * Base for requests in the services layer. Each subclass passes its request ID to the constructor
 * and supplies a server method name and a PrepareReq step. Equality and hashing use only the
 * request ID. GetFlags builds client status flags from Wi-Fi state and a registry setting. Every
 * instance starts with the one static header created for the class.
 */
using System;

using Prot.Enums;
using Util;
using Microsoft.Win32;
using Comm;
using telterex.cl;

namespace services
{
    /// <summary>
    /// Abstract class that represents a service request.
    /// </summary>
    public abstract class ServiceRequest : Service
    {
        #region Class parameters
        private ServiceHeader serviceHeader;
        private int reqID;
        private static ServiceHeader m_UniqueHeader = new ServiceHeader();
        #endregion

        #region Constructor
        public ServiceRequest(CCMPReqIDS _ID)
        {
            this.reqID = (int)_ID;
            serviceHeader = m_UniqueHeader;
        }
        #endregion

        #region Methods
        public abstract string MethodOnServer { get; }

        public abstract void PrepareReq();
        #endregion

        #region Equals, GetHashCode
        /// <summary>
        /// Equality operator for the service request
        /// </summary>
        public override bool Equals(Object obj)
        {
            ServiceRequest other = obj as ServiceRequest;
            if (other == null)
                return false;
            // Two requests with the same ID are equal whatever their prepared content, and
            // GetHashCode returns that ID so that equal requests hash alike.
            return (this.ID == other.ID);
        }

        public override int GetHashCode()
        {
            return (int)this.ID;
        }
        #endregion

        #region Other stuff
        public EClientFlags GetFlags()
        {
            // Flags accumulate by OR from none; with no Wi-Fi card and Wi-Fi off the result is
            // AdapterIsDisabled | NoWiFiCard | NoApsAroundOrWiFiOff.
            EClientFlags clientFlags = (EClientFlags)0;
            try
            {
                if (!WiFiImpl.IsWiFi)
                    clientFlags |= EClientFlags.AdapterIsDisabled | EClientFlags.NoWiFiCard;

                if (!WiFiOnOff.Enabled)
                    clientFlags |= EClientFlags.NoApsAroundOrWiFiOff;

                if (PlatformDetector.IsPocketPC())
                {
                    // OpenSubKey returns null for a missing key, so the next call throws, and the
                    // catch returns the flags set before it.
                    RegistryKey todayKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Today\Items\TelteRex");
                    // GetValue falls back to a boxed 0 when the value is absent, so only a stored
                    // integer 1 adds the plug-in flag.
                    if ((Int32)todayKey.GetValue("Enabled", 0) == 1)
                        clientFlags |= EClientFlags.UseTodayOrHomePlugIn;
                    todayKey.Close();
                }
                else
                {
                    RegistryKey homeKey = Registry.CurrentUser.OpenSubKey(@"ControlPanel\\Home");
                    // A missing Scheme value becomes the text "0", which never starts with the
                    // prefix.
                    string scheme = homeKey.GetValue("Scheme", 0).ToString().ToLower();
                    homeKey.Close();
                    if (scheme.StartsWith("telterex"))
                        clientFlags |= EClientFlags.UseTodayOrHomePlugIn;
                }
            }
            catch
            {
            }

            return clientFlags;
        }
        #endregion

        #region Properties
        public CCMPReqIDS ID
        {
            get { return (CCMPReqIDS)reqID; }
            set { this.reqID = (int)value; }
        }

        public ServiceHeader SrvcHeader
        {
            get { return serviceHeader; }
            set { serviceHeader = value; }
        }
        #endregion
    }
}
