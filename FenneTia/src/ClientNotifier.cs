using System;
using System.Collections.Generic;
using BelraBex;

namespace FenneTia
{
    /// <summary>
    /// The server session's news for every client (BelraBex.IServerEvents on the service's side): the
    /// service message carries the value in its LParam, as ServiceListner reads it.
    /// </summary>
    public class ClientNotifier : IServerEvents
    {
        private ServiceWindow m_ServiceWindow;
        /// <summary>
        /// The session's news, the last of each kind in the order they came: given to a client
        /// that comes up later, they leave it as they left the clients that heard them all.
        /// </summary>
        private List<KeyValuePair<ServiceListner.EServiceMessages, long>> m_News = new List<KeyValuePair<ServiceListner.EServiceMessages, long>>();

        internal ClientNotifier(ServiceWindow _ServiceWindow)
        {
            m_ServiceWindow = _ServiceWindow;
        }

        /// <summary>
        /// The session is active (true) or not.
        /// </summary>
        public void ClientRegRes(bool _Success)
        {
            Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_CLIENT_REG_RES_MSG, _Success ? 1 : 0);
        }

        public void LoginRes(Prot.Enums.ECStatus _ECStatus)
        {
            Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_LOGIN_RES_MSG, (byte)_ECStatus);
        }

        /// <summary>
        /// How many users the server counts on the spot the device is on.
        /// </summary>
        public void TopologyRes(Int16 _NumUsrsOnSpot)
        {
            Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_TOPLOGY_RES_MSG, _NumUsrsOnSpot);
        }

        internal List<KeyValuePair<ServiceListner.EServiceMessages, long>> News
        {
            get
            {
                lock (m_News)
                {
                    return new List<KeyValuePair<ServiceListner.EServiceMessages, long>>(m_News);
                }
            }
        }

        private void Notify(ServiceListner.EServiceMessages _Msg, long _LParam)
        {
            lock (m_News)
            {
                m_News.RemoveAll(delegate(KeyValuePair<ServiceListner.EServiceMessages, long> _N) { return _N.Key == _Msg; });
                m_News.Add(new KeyValuePair<ServiceListner.EServiceMessages, long>(_Msg, _LParam));
            }
            m_ServiceWindow.Notify(_Msg, _LParam);
        }
    }
}
