/*
 * Declares callback delegate types for SSID, registration, login and topology results, plus the
 * connection status values.
 */
using System;

namespace SolleRio
{
    internal delegate void StringParameterInvoker(String _SSID);
    public delegate void NullParameterInvoker();
    public delegate void ClientRegResInvoker(Boolean _Success);
    public delegate void SrvLoginResInvoker(Prot.Enums.ECStatus _Status);
    public delegate void SrvTopologyResInvoker(Int16 NumUsrsOnSpot);


    /// <summary>
    /// Explicit values run 0 to 5, from eConWifiIsOff to eCon.
    /// </summary>
    public enum EConStatus
    {
        eConWifiIsOff = 0,
        eConNotCon = 1,
        eConTrying = 2,
        eConAsssoc = 3,
        eConVerf = 4,
        eCon = 5
    }
}
