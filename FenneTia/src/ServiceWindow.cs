using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.WindowsCE.Forms;
using BelraBex;
using Util;

namespace FenneTia
{
    /// <summary>
    /// The service's window, the mirror of the client's ServiceListner/ServiceNotifier: it answers
    /// the clients' EClientMessages and posts ServiceListner.EServiceMessages to every client that
    /// made itself known. Its messages are handled where Program.Main pumps them; the Wi-Fi work
    /// goes to the Cmm's thread.
    /// </summary>
    internal class ServiceWindow : MessageWindow, ILogEvents
    {
        #region Member variables
        private List<IntPtr> m_Clients = new List<IntPtr>();
        #endregion

        #region Member functions
        [DllImport("coredll.dll")]
        private extern static int PostMessage(IntPtr HWND, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Tells every client that the service is up; each answers with its own window.
        /// </summary>
        public void BroadcastServiceUp()
        {
            PostMessage(ServiceNotifier.HWND_BROADCAST, (uint)ServiceListner.EServiceMessages.TELTEREX_SERVICE_UP_MSG, Hwnd, IntPtr.Zero);
        }

        /// <summary>
        /// True when a client was told.
        /// </summary>
        public bool Notify(ServiceListner.EServiceMessages _Msg, long _LParam)
        {
            lock (m_Clients)
            {
                foreach (IntPtr client in m_Clients)
                {
                    PostMessage(client, (uint)_Msg, Hwnd, (IntPtr)_LParam);
                }
                return m_Clients.Count > 0;
            }
        }

        protected override void WndProc(ref Message m)
        {
            EClientMessages msg = (EClientMessages)m.Msg;
            switch (msg)
            {
                case EClientMessages.TELTEREX_CLIENT_UP_MSG:
                    AddClient(m.WParam);
                    PostMessage(m.WParam, (uint)ServiceListner.EServiceMessages.TELTEREX_SERVICE_HWND_MSG, Hwnd, IntPtr.Zero);
                    // A client that comes up while the service runs reads the lists as they are now
                    // (it may have read them before they were given), and is given the server
                    // session's news.
                    PostMessage(m.WParam, (uint)ServiceListner.EServiceMessages.TELTEREX_SERVICE_SCAN_UPDATED_MSG, Hwnd, IntPtr.Zero);
                    foreach (KeyValuePair<ServiceListner.EServiceMessages, long> news in Engine.ClientNotifier.News)
                    {
                        PostMessage(m.WParam, (uint)news.Key, Hwnd, (IntPtr)news.Value);
                    }
                    break;

                case EClientMessages.TELTEREX_CLIENT_HWND_MSG:
                    AddClient(m.WParam);
                    break;

                case EClientMessages.TELTEREX_CLIENT_QUIT_CLIENT_MSG:
                    lock (m_Clients)
                    {
                        m_Clients.Remove(m.WParam);
                    }
                    Log.EngineLog("Client {0} quit", m.WParam);
                    break;

                case EClientMessages.TELTEREX_CLIENT_QUIT_SERVICE_MSG:
                    Engine.OnQuitService();
                    break;

                default:
                    if ((msg > EClientMessages.TELTEREX_CLIENT_HWND_MSG) && (msg < EClientMessages.TELTEREX_CLIENT_QUIT_SERVICE_MSG))
                    {
                        Engine.Cmm.AddMsg(msg);
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        private void AddClient(IntPtr _Hwnd)
        {
            lock (m_Clients)
            {
                if (!m_Clients.Contains(_Hwnd))
                {
                    m_Clients.Add(_Hwnd);
                }
            }
            Log.EngineLog("Client {0} up", _Hwnd);
        }

        /// <summary>
        /// A line was added to the service's log: debug clients read it.
        /// </summary>
        public void DebugLogAdded(LogType _LogType)
        {
            Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_DEBUG_LOG_MSG, (byte)_LogType);
        }
        #endregion
    }
}
