/*
 * Turns window messages from the service into calls on the client's event sinks. Start creates
 * this window, RegisterClient stores the sinks and opens the registry key, and WndProc then routes
 * each incoming message by its number. The two handshake messages hand the service's window handle
 * to ServiceNotifier, Wi-Fi notices go to IWiFiEvents, and server replies go to IServerEvents.
 * Text that a message needs is read from named registry values, while small numbers travel in
 * LParam.
 */
using System;
using Microsoft.WindowsCE.Forms;

namespace BelraBex
{
    #region Internal 
    /// <summary>
    /// This class is for parceling TelteRexService messages into form events.
    /// </summary>
    public class ServiceListner : MessageWindow
    {
        #region Member variables
        /// <summary>
        /// Opened by RegisterClient; it holds the registry values the service writes for messages
        /// that carry text, such as an SSID or an update path.
        /// </summary>
        private ServiceRegKey m_Regkey;
        /// <summary>
        /// When false, cache-update and debug-log messages are dropped without reaching the sinks.
        /// </summary>
        private bool m_ClientInDebugMode;
        private IWiFiEvents m_WiFiEvents;
        /// <summary>
        /// May be null: the server-reply cases test it before calling, unlike the Wi-Fi cases,
        /// which call m_WiFiEvents directly.
        /// </summary>
        private IServerEvents m_ServerEventsHandler;

        #endregion

        #region Member functions
        public void RegisterClient(IWiFiEvents _WiFiEvents, IServerEvents _ServerEventsHandler, bool _ClientInDebugMode)
        {
            m_ClientInDebugMode = _ClientInDebugMode;
            m_WiFiEvents = _WiFiEvents;
            m_ServerEventsHandler = _ServerEventsHandler;

            // Opened writable under the current user, on the same key path that ServiceNotifier
            // writes connect and login data to.
            m_Regkey = new ServiceRegKey(Microsoft.Win32.Registry.CurrentUser, "Software\\PelbeVik", true);
        }

        /// <summary>
        /// Every message that reaches this window passes through here, including ordinary system
        /// messages; those match no case and go on to the base handler.
        /// </summary>
        protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message m)
        {
            string ExMsg = String.Empty;
            // Each message except the debug-log notice is logged by its enum name; a number
            // outside the enum, such as a system message, is logged as the number itself.
            if((int)EServiceMessages.TELTEREX_SERVICE_DEBUG_LOG_MSG != m.Msg)
            {
                Util.Log.GUILog("{0}", ((EServiceMessages)m.Msg).ToString());
            }

            // The switch is skipped until Start has created the notifier, so messages that arrive
            // before then are only logged and passed on.
            if (null != BelraBexMan.ServiceNotifier)
            {
                switch ((EServiceMessages)m.Msg)
                {
                    // messages for bridge
                    case EServiceMessages.TELTEREX_SERVICE_UP_MSG:
                        // SERVICE_UP stores the service's handle from WParam and posts this
                        // window's handle back; SERVICE_HWND below only stores it.
                        BelraBexMan.ServiceNotifier.SetServiceHWND(m.WParam, true);
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_HWND_MSG:
                        BelraBexMan.ServiceNotifier.SetServiceHWND(m.WParam, false);
                        break;

                    // messages for forms
                    case EServiceMessages.TELTEREX_SERVICE_TERMINATED_MSG:
                        m_WiFiEvents.ServiceTerminated();
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_SEEK_DONE_MSG:
                        m_WiFiEvents.SeekModeDone();
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_CACHE_UPDATE_MSG:                        
                        if (m_ClientInDebugMode)
                        {
                            m_WiFiEvents.CacheUpdated();
                        }
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_WIFI_OFF_MSG:
                        m_WiFiEvents.WiFiOff();
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_WIFI_ON_MSG:
                        m_WiFiEvents.WiFiOn();
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_WIFI_DISCONNECT_MSG:
                        m_WiFiEvents.WiFiDisconnect();
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_WIFI_CONNECT_MSG:
                        m_WiFiEvents.WiFiConnect();
                        break;
                    case EServiceMessages.TELTEREX_SERVICE_SCAN_UPDATED_MSG:
                        m_WiFiEvents.ScanUpdated();
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_SEES_ONLY_CP_MSG:
                        m_WiFiEvents.SeeOnlyCP();
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_MANUAL_CONNECT_DONE_MSG:
                        m_WiFiEvents.ManualConnectDone();
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_AUTO_CONNECT_FAILED_MSG:
                        m_WiFiEvents.AutomaticConFailed();
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_ACTIV_SYNC_ON_MSG:
                        m_WiFiEvents.ActivSyncDetected();
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_TRYING_TO_CONNECT_MSG:
                        // The SSID is not in the message; it is read from a registry value, and an
                        // absent value gives an empty string. The text cases below follow the same
                        // pattern with their own value names.
                        ExMsg = m_Regkey.GetStr("TryingToConnect", String.Empty);
                        m_WiFiEvents.TryingToConnect(ExMsg);
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_MAN_TRYING_TO_CONNECT_MSG:
                        ExMsg = m_Regkey.GetStr("ManualTryingToConnect", String.Empty);
                        m_WiFiEvents.ManualTryingToConnect(ExMsg);
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_WIFI_ASSOCIATE_MSG:
                        ExMsg = m_Regkey.GetStr("WiFiAssociated", String.Empty);
                        m_WiFiEvents.WiFiAssociated(ExMsg);
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_VERIFYING_AP_MSG:
                        ExMsg = m_Regkey.GetStr("VerifyingAP", String.Empty);
                        m_WiFiEvents.VerifyingAP(ExMsg);
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_MAN_VERIFYING_AP_MSG:
                        ExMsg = m_Regkey.GetStr("ManualVerifyingAP", String.Empty);
                        m_WiFiEvents.ManualVerifyingAP(ExMsg);
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_MAN_CONNECT_FAILED_MSG:
                        ExMsg = m_Regkey.GetStr("ManualConFailed", String.Empty);
                        m_WiFiEvents.ManualConFailed(ExMsg);
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_DEBUG_LOG_MSG:
                        if (m_ClientInDebugMode)
                        {
                            // The log type travels in the low byte of LParam, matching how
                            // DebugLogAdded packs it.
                            ReadLog((Util.LogType)(byte)m.LParam);
                        }
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_VERSION_UPDATE:
                        ExMsg = m_Regkey.GetStr("UpdatePath", String.Empty);
                        m_WiFiEvents.VersionUpdate(ExMsg);
                        break;

                    // server messages
                    case EServiceMessages.TELTEREX_SERVICE_CLIENT_REG_RES_MSG:
                        if (null != m_ServerEventsHandler)
                        {
                            // Registration counts as successful only when LParam is exactly 1; 0,
                            // 2 or any other value reports failure.
                            m_ServerEventsHandler.ClientRegRes(m.LParam.ToInt32()==1);
                        }
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_LOGIN_RES_MSG:
                        if (null != m_ServerEventsHandler)
                        {
                            // Only the low byte becomes the status, so an LParam of 0x105 gives
                            // status 5.
                            m_ServerEventsHandler.LoginRes((Prot.Enums.ECStatus)(byte)m.LParam.ToInt32());
                        }
                        break;

                    case EServiceMessages.TELTEREX_SERVICE_TOPLOGY_RES_MSG:
                        if (null != m_ServerEventsHandler)
                        {
                            // The user count is truncated to 16 bits: an LParam of 70000 arrives
                            // as 4464.
                            m_ServerEventsHandler.TopologyRes((Int16)m.LParam.ToInt32());
                        }
                        break;
                }
            }

            // Any registry text read above is logged with a "p:" prefix; messages without text
            // leave ExMsg empty and log nothing here.
            if (String.Empty != ExMsg)
            {
                Util.Log.GUILog("p:{0}", ExMsg);
            }

            // Passing every message on keeps default window handling for messages that none of the
            // cases consumes.
            base.WndProc(ref m);
        }

        /// <summary>
        /// Drains one log and forwards each line to DisplayLog; any type other than MainGUI reads
        /// the Service log.
        /// </summary>
        private void ReadLog(Util.LogType _LogType)
        {
            string Msg = String.Empty;
            while (true)
            {
                if (Util.LogType.MainGUI == _LogType)
                {
                    Msg = Util.Log.ReadLog(Util.LogType.MainGUI);
                }
                else
                {
                    Msg = Util.Log.ReadLog(Util.LogType.Service);                    
                }

                // A null line and an empty line both end the loop; lines already forwarded stay
                // delivered.
                if (null == Msg)
                {
                    break;
                }

                if (String.Empty == Msg)
                {
                    return;
                }

                m_WiFiEvents.DisplayLog(Msg, _LogType);
            }
        }
        #endregion

        #region Enums
        /// <summary>
        /// These numbers match the service's posts: members count up from 10001, so VERSION_UPDATE
        /// is 10022, and the server replies restart at 10200.
        /// </summary>
        public enum EServiceMessages
        {
            TELTEREX_SERVICE_UP_MSG = 10001,   
            TELTEREX_SERVICE_HWND_MSG,            
            TELTEREX_SERVICE_TERMINATED_MSG, 
            TELTEREX_SERVICE_SEEK_DONE_MSG,      
            TELTEREX_SERVICE_CACHE_UPDATE_MSG,    
            TELTEREX_SERVICE_WIFI_OFF_MSG,        
            TELTEREX_SERVICE_WIFI_ON_MSG,         
            TELTEREX_SERVICE_WIFI_DISCONNECT_MSG, 
            TELTEREX_SERVICE_WIFI_CONNECT_MSG,    
            TELTEREX_SERVICE_SCAN_UPDATED_MSG,    
            TELTEREX_SERVICE_SEES_ONLY_CP_MSG,    
            TELTEREX_SERVICE_MANUAL_CONNECT_DONE_MSG,
            TELTEREX_SERVICE_AUTO_CONNECT_FAILED_MSG,
            TELTEREX_SERVICE_ACTIV_SYNC_ON_MSG,      
            TELTEREX_SERVICE_TRYING_TO_CONNECT_MSG,   
            TELTEREX_SERVICE_MAN_TRYING_TO_CONNECT_MSG ,
            TELTEREX_SERVICE_WIFI_ASSOCIATE_MSG,        
            TELTEREX_SERVICE_VERIFYING_AP_MSG,          
            TELTEREX_SERVICE_MAN_VERIFYING_AP_MSG ,
            TELTEREX_SERVICE_MAN_CONNECT_FAILED_MSG,
            TELTEREX_SERVICE_DEBUG_LOG_MSG,
            TELTEREX_SERVICE_VERSION_UPDATE,

            TELTEREX_SERVICE_CLIENT_REG_RES_MSG = 10200,
            TELTEREX_SERVICE_LOGIN_RES_MSG,
            TELTEREX_SERVICE_TOPLOGY_RES_MSG
        }
        #endregion
    }
    #endregion
}
