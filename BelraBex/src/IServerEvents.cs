using System;

namespace BelraBex
{
    #region interface IServerEvents
    /// <summary>
    /// This is the interface for Server events.
    /// </summary>
    public interface IServerEvents
    {
        void ClientRegRes(bool _Success);

        void LoginRes(Prot.Enums.ECStatus _ECStatus);

        /// <summary>
        /// Int16 caps the reported user count at 32767.
        /// </summary>
        void TopologyRes(Int16 _NumUsrsOnSpot);
    }
    #endregion
}
