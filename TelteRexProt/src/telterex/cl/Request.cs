/*
 * Base for requests in the cl namespace, built like ServiceRequest but holding a Header.
 * Subclasses supply an ID, a server method name and PrepareReq. Equality and hashing go by ID
 * alone, and GetFlags collects client status flags from Wi-Fi state and registry settings. Each
 * new instance gets the one static header created for the class until Header is set.
 */
using System;

using Prot.Enums;
using Util;
using Microsoft.Win32;
using Comm;

namespace telterex.cl
{
    /// <summary>
    /// Abstract class that represents a Request.
    /// </summary>
    public abstract class Request: Service
    {
        #region Class parameters
        private Header header;
        private int reqID;
        private static Header m_UniqueHeader = new Header();
        #endregion
        
        #region Constructor
        public Request(CCMPReqIDS _ID)
        {
            this.reqID = (int) _ID;
            header = m_UniqueHeader;
        }
        #endregion

        #region Methods
        public abstract string MethodOnServer{get;}
        
        public abstract void PrepareReq();
        
        #endregion

        #region Equals, GetHashCode
        /// <summary>
        /// Equality operator for the request
        /// </summary>
        public override bool Equals(Object obj)
        {
            Request request = obj as Request;
            // Any object that is not a Request, including null, is unequal, and two Requests match
            // on ID alone, which GetHashCode returns as an int.
            if (request == null)
                return false;
            else
                return (this.ID == request.ID);
        }

        public override int GetHashCode()
        {
            return (int)this.ID;
        }
        #endregion

        #region Other stuff
        public EClientFlags GetFlags()
        {
            // Flags are OR-ed onto an empty set, so the checks below only ever add bits.
            EClientFlags flags = (EClientFlags)0;
            try
            {
                if (!Comm.WiFiImpl.IsWiFi)
                {
                    flags |= EClientFlags.AdapterIsDisabled | EClientFlags.NoWiFiCard;
                }
                if (!WiFiOnOff.Enabled)
                    flags |= EClientFlags.NoApsAroundOrWiFiOff;

                if (PlatformDetector.IsPocketPC())
                {
                    // A missing key yields null, so the following call throws, and the empty catch
                    // returns the flags gathered so far, such as the Wi-Fi bits.
                    RegistryKey keyPock = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Today\Items\TelteRex");
                    // Only a stored integer 1 counts: the default 0 covers an absent value, and a
                    // non-integer value throws into the catch.
                    if ((Int32)keyPock.GetValue("Enabled", 0) == 1)
                        flags |= EClientFlags.UseTodayOrHomePlugIn;
                    keyPock.Close();
                }
                else
                {
                    RegistryKey keyWm = Registry.CurrentUser.OpenSubKey(@"ControlPanel\\Home");
                    // Home screen schemes whose names begin with "telterex" in any case count as
                    // the plug-in being in use.
                    if (keyWm.GetValue("Scheme", 0).ToString().ToLower().StartsWith("telterex"))
                        flags |= EClientFlags.UseTodayOrHomePlugIn;
                    keyWm.Close();
                }
            }
            catch
            {

            }
            
            return flags;
        }

        #endregion

        #region Properties

        public CCMPReqIDS ID
        {
            get { return (CCMPReqIDS)reqID; }
            set { this.reqID = (int)value; }
        }
        
        public Header Header
        {
            get { return header; }
            set { header = value; }
        }
        #endregion
    }
}
