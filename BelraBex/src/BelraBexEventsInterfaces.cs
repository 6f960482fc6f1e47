/*
 * Declares the two callback contracts the bridge uses: IWiFiListUpdater receives access-point
 * entries that ServiceQuery reads from a list file, and IWiFiEvents receives the service's window
 * messages as ServiceListner translates them.
 */
namespace BelraBex
{
    public interface IWiFiListUpdater
    {
        void UpdateList(Comm.APInfo _APInfo);

        void ClearList();
    }
    
    /// <summary>
    /// Forms interested in device wireless events should implement this interface.
    /// </summary>
    public interface IWiFiEvents
    {
        void ScanUpdated();

        void WiFiOff();

        void WiFiOn();

        void WiFiDisconnect();

        void WiFiConnect();

        void SeeOnlyCP();

        void CacheUpdated();

        void ManualConnectDone();

        void AutomaticConFailed();

        void ActivSyncDetected();

        void SeekModeDone();

        void ServiceTerminated();

        /// <summary>
        /// The SSID comes from a registry value the service writes, so it is an empty string when
        /// that value is absent.
        /// </summary>
        void TryingToConnect(string _SSID);

        void ManualTryingToConnect(string _SSID);

        void WiFiAssociated(string _SSID);

        void VerifyingAP(string _SSID);

        void ManualVerifyingAP(string _SSID);

        void ManualConFailed(string _SSID);

        /// <summary>
        /// ServiceListner calls this only in debug mode, once for each line it drains from the log
        /// named by the message.
        /// </summary>
        void DisplayLog(string _Log, Util.LogType _LogType);

        void VersionUpdate(string updateFilePath);

        void ServiceIsUp();
    }
}
