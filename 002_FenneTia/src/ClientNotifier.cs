using System;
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

        internal ClientNotifier(ServiceWindow _ServiceWindow)
        {
            m_ServiceWindow = _ServiceWindow;
        }

        /// <summary>
        /// The session is active (true) or not.
        /// </summary>
        public void ClientRegRes(bool _Success)
        {
            m_ServiceWindow.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_CLIENT_REG_RES_MSG, _Success ? 1 : 0);
        }

        public void LoginRes(Prot.Enums.ECStatus _ECStatus)
        {
            m_ServiceWindow.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_LOGIN_RES_MSG, (byte)_ECStatus);
        }

        /// <summary>
        /// How many users the server counts on the spot the device is on.
        /// </summary>
        public void TopologyRes(Int16 _NumUsrsOnSpot)
        {
            m_ServiceWindow.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_TOPLOGY_RES_MSG, _NumUsrsOnSpot);
        }
    }
}
