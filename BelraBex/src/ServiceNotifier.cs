/*
 * Sends the client's requests to the service as posted window messages. Handles move through
 * shared state: NotifyServiceOfClient broadcasts the listener's handle, SetServiceHWND stores the
 * service's handle in a static field, and every later request posts to that handle. Requests that
 * need data write it to registry values before posting a bare message number. DebugLogAdded
 * broadcasts log notices that ServiceListner windows read back.
 */
using System;
using System.Runtime.InteropServices;

namespace BelraBex
{
    /// <summary>
    /// This class is for notifying the service, There are 2 ways you can use it.
    /// 1. generate an event. 
    /// 2. Call a static method. e.g. ServiceNotifier.QuitService().
    /// </summary>
    public class ServiceNotifier : Util.ILogEvents
    {
        #region Member variables
        /// <summary>
        /// The standard broadcast handle: a post here goes to every top-level window, which is how
        /// the client reaches the service before it knows the service's handle.
        /// </summary>
        public static IntPtr HWND_BROADCAST = (IntPtr)0xFFFF;

        /// <summary>
        /// Static, so the static request methods share it; it stays zero until SetServiceHWND runs,
        /// and posts made before then don't reach the service window.
        /// </summary>
        static IntPtr m_ServiceHWND = IntPtr.Zero;
        #endregion        

        #region Consructor
        #endregion

        #region Member functions
        [DllImport("coredll.dll")]
        internal extern static int SendMessage(IntPtr HWND, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("coredll.dll")]
        internal extern static int PostMessage(IntPtr HWND, uint Msg, IntPtr wParam, IntPtr lParam);
        
        /// <summary>
        /// Ask the service who it is
        /// </summary>
        internal void NotifyServiceOfClient()
        {
            // The listener's handle travels in wParam so the service can reply straight to it.
            PostMessage(HWND_BROADCAST, (uint)EClientMessages.TELTEREX_CLIENT_UP_MSG,
                BelraBexMan.ServiceListner.Hwnd, IntPtr.Zero);
        }

        public void SetServiceHWND(IntPtr _ServiceHWND, bool _SendMyHwnd)
        {
            m_ServiceHWND = _ServiceHWND;
            // True when the service announced itself on its own, so it learns this client's handle
            // too.
            if(_SendMyHwnd)
            {
                PostMessage(m_ServiceHWND, (uint)EClientMessages.TELTEREX_CLIENT_HWND_MSG,
                    BelraBexMan.ServiceListner.Hwnd, IntPtr.Zero);
            }
        }

        public static void TurnWiFiOn()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_TURN_WIFI_ON_MSG);            
        }

        public static void TurnWiFiOff()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_TURN_WIFI_OFF_MSG);
        }

        public static void Restart()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_RESTART_MSG);
        }

        public static void RepairWiFi()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_REPAIR_WIFI_MSG);
        }

        public static void SetAutoMode()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_AUTU_MODE_MSG);
        }

        public static void SetManualMode()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_MANUAL_MODE_MSG);
        }

        public static void ClearCache()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_CLEAR_CACHE_MSG);
        }

        public static void StartGPS()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_START_GPS_MSG);
        }

        public static void StopGPS()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_STOP_GPS_MSG);
        }

        public static void ReloadParams()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_RELOAD_PARAMS_MSG);
        }

        public static void QuitService()
        {
            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_QUIT_SERVICE_MSG);
        }

        public static void ClientHasQuit()
        {
            // Unlike NotifyService, this passes the listener's handle in wParam so the service can
            // tell which client quit.
            PostMessage(m_ServiceHWND, (uint)EClientMessages.TELTEREX_CLIENT_QUIT_CLIENT_MSG,
                BelraBexMan.ServiceListner.Hwnd, IntPtr.Zero);
        }

        public static void ManualConnect(string _MacAddrStr, string _Password)
        {
            Util.RegKey eKey = new Util.RegKey(Microsoft.Win32.Registry.CurrentUser, "Software\\PelbeVik", true);
            eKey.Set("MacAddr", _MacAddrStr);
            eKey.Set("Password", _Password);
            // The values are written and the key closed before posting, because the message
            // carries zeros in both parameters and the data travels only through these registry
            // values.
            eKey.Close();

            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_MANUAL_CONNECT_MSG);
        }

        public static void GuestLoginToServer()
        {
            // A guest login is a login with an empty user name and an empty password.
            LoginToServer(String.Empty, String.Empty);
        }

        public static void LoginToServer(string _UserName, string _Password)
        {
            Util.RegKey eKey = new Util.RegKey(Microsoft.Win32.Registry.CurrentUser, "Software\\PelbeVik", true);
            eKey.Set("UserName", _UserName);
            eKey.Set("UserPassword", _Password);
            eKey.Close();

            ServiceNotifier.NotifyService(EClientMessages.TELTEREX_CLIENT_SERVER_LOGIN_MSG);
        }

        public static void NotifyService(EClientMessages _ClientMessage)
        {
            // PostMessage queues the message and returns without waiting for the service to handle
            // it.
            PostMessage(m_ServiceHWND, (uint)_ClientMessage, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// A line was added to this client's log: debug clients (DorneTro) read it.
        /// </summary>
        public void DebugLogAdded(Util.LogType _LogType)
        {
            // The log type is packed into the low byte of lParam and broadcast, so every listening
            // window, not only this client's, gets the notice.
            PostMessage(HWND_BROADCAST, (uint)ServiceListner.EServiceMessages.TELTEREX_SERVICE_DEBUG_LOG_MSG, IntPtr.Zero, (IntPtr)(byte)_LogType);
        }
        #endregion
    }
}
