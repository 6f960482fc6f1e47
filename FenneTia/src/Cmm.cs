using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.WindowsMobile.Status;
using BelraBex;
using Comm;
using Util;

namespace FenneTia
{
    /// <summary>
    /// The connection manager, on its own thread: handles the clients' Wi-Fi commands, scans every
    /// BaseParams.MinimumTimeBetweenScans ms while the radio is on, gives the list to the clients
    /// when it changed, follows the association, and in auto mode connects to the best spot it
    /// may use, telling the clients each step. The server session (ServerMan) is active while the
    /// device is on a spot; a downloaded update is told to the clients.
    /// </summary>
    public class Cmm : BaseMan
    {
        #region Member variables
        private bool m_AutoMode;
        private bool m_RadioOn;
        private bool m_InCradle = false;
        private string m_ConnectedSSID = String.Empty;
        /// <summary>
        /// The spots (MAC) auto mode failed with; tried again once the scan brings a new spot or a
        /// client asks for a new start (auto mode, restart, repair, Wi-Fi on, device woke).
        /// </summary>
        private List<string> m_FailedSpots = new List<string>();
        /// <summary>
        /// The clients were told that auto mode found nothing to connect to, since the last new round.
        /// </summary>
        private bool m_NoSpotNotified = false;
        /// <summary>
        /// The ServerMan could not reach the server nor the test sites: the connection's Internet is
        /// checked on this thread.
        /// </summary>
        private volatile bool m_CheckInternet = false;
        /// <summary>
        /// The update's version this run knows of: a newer one is told at once.
        /// </summary>
        private long m_UpdateVer = BaseParams.Update.TelterexVer;
        #endregion

        public Cmm()
        {
            SetMode(Engine.GetRegInt(Consts.Reg.AutuMode, 1) == 1);
            m_RadioOn = WiFiOnOff.Enabled;
            Engine.SetReg(Consts.Reg.WiFiState, m_RadioOn ? 1 : 0);
            Engine.SetReg(Consts.Reg.ConSSID, String.Empty);
            EventWaitTimeOut = BaseParams.MinimumTimeBetweenScans;
        }

        #region Member functions
        public void StartCMM()
        {
            Log.EngineLog("CMM start, {0} mode", m_AutoMode ? "auto" : "manual");
            // The server session first: a connection this thread finds activates it.
            Engine.ServerMan.Start();
            Start();
            SignalPendingReq();
        }

        protected override void ProcessMsg()
        {
            while (m_MsgQueue.Count > 0 && !IsStopping)
            {
                HandleClientMsg((EClientMessages)m_MsgQueue.Dequeue());
            }
            if (IsStopping)
            {
                return;
            }
            if (m_CheckInternet)
            {
                m_CheckInternet = false;
                CheckInternetLost();
            }
            NotifyUpdate();

            bool inCradle = SystemState.CradlePresent;
            if (inCradle && !m_InCradle)
            {
                Log.EngineLog("Device in its cradle");
                Engine.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_ACTIV_SYNC_ON_MSG);
            }
            m_InCradle = inCradle;

            CheckRadio();
            if (m_RadioOn && !m_InCradle)
            {
                ScanCycle();
            }
            EventWaitTimeOut = BaseParams.MinimumTimeBetweenScans;
        }

        private void HandleClientMsg(EClientMessages _Msg)
        {
            Log.EngineLog("{0}", _Msg);
            switch (_Msg)
            {
                case EClientMessages.TELTEREX_CLIENT_TURN_WIFI_ON_MSG:
                    WiFiOnOff.Enabled = true;
                    NewRound();
                    break;

                case EClientMessages.TELTEREX_CLIENT_TURN_WIFI_OFF_MSG:
                    WiFiOnOff.Enabled = false;
                    break;

                case EClientMessages.TELTEREX_CLIENT_RESTART_MSG:
                    NewScan();
                    break;

                case EClientMessages.TELTEREX_CLIENT_REPAIR_WIFI_MSG:
                    WiFiOnOff.Enabled = false;
                    WiFiOnOff.Enabled = true;
                    NewScan();
                    break;

                case EClientMessages.TELTEREX_CLIENT_AUTU_MODE_MSG:
                    SetMode(true);
                    NewRound();
                    break;

                case EClientMessages.TELTEREX_CLIENT_MANUAL_MODE_MSG:
                    SetMode(false);
                    break;

                case EClientMessages.TELTEREX_CLIENT_CLEAR_CACHE_MSG:
                    NewRound();
                    Engine.APListMan.ClearCache();
                    Engine.APListMan.Rebuild();
                    Engine.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_CACHE_UPDATE_MSG);
                    break;

                case EClientMessages.TELTEREX_CLIENT_RELOAD_PARAMS_MSG:
                    BaseParams.LoadAll();
                    Engine.SetPowerMode();
                    break;

                case EClientMessages.TELTEREX_CLIENT_DEVICE_WOKE_MSG:
                    NewRound();
                    break;

                case EClientMessages.TELTEREX_CLIENT_MANUAL_CONNECT_MSG:
                    ManualConnect();
                    break;

                case EClientMessages.TELTEREX_CLIENT_SERVER_LOGIN_MSG:
                    ServerLogin();
                    break;

                case EClientMessages.TELTEREX_CLIENT_START_GPS_MSG:
                case EClientMessages.TELTEREX_CLIENT_STOP_GPS_MSG:
                    // The device has no GPS for the service to run.
                    Log.EngineLog("No GPS");
                    break;
            }
        }

        private void NewRound()
        {
            m_FailedSpots.Clear();
            m_NoSpotNotified = false;
        }

        private void SetMode(bool _Auto)
        {
            m_AutoMode = _Auto;
            Engine.SetReg(Consts.Reg.AutuMode, _Auto ? 1 : 0);
            SetManualMode();
        }

        /// <summary>
        /// AutuMode is the mode; ManualMode is set while a connection is held outside auto mode: with
        /// neither, a client shows the device as disconnected.
        /// </summary>
        private void SetManualMode()
        {
            Engine.SetReg(Consts.Reg.ManualMode, (!m_AutoMode && m_ConnectedSSID.Length > 0) ? 1 : 0);
        }

        /// <summary>
        /// Follows the radio's power, whoever changed it.
        /// </summary>
        private void CheckRadio()
        {
            bool on = WiFiOnOff.Enabled;
            if (on != m_RadioOn)
            {
                m_RadioOn = on;
                Engine.SetReg(Consts.Reg.WiFiState, on ? 1 : 0);
                if (!on)
                {
                    Disconnected();
                }
                Engine.Notify(on ? ServiceListner.EServiceMessages.TELTEREX_SERVICE_WIFI_ON_MSG : ServiceListner.EServiceMessages.TELTEREX_SERVICE_WIFI_OFF_MSG);
                // The clients clear their totals on these messages: they are given the list again.
                Engine.APListMan.Rebuild(true);
            }
        }

        /// <summary>
        /// The list again from nothing, after the radio's list had time to fill.
        /// </summary>
        private void NewScan()
        {
            NewRound();
            Engine.APListMan.ClearScan();
            Thread.Sleep(BaseParams.WaitAfterScanClear);
        }

        private void ScanCycle()
        {
            if (Engine.APListMan.Update(WiFiImpl.Scan()))
            {
                NewRound();
            }
            CheckAssociation();
            Engine.APListMan.Rebuild();
            if (m_AutoMode && m_ConnectedSSID.Length == 0)
            {
                AutoConnect();
            }
        }

        /// <summary>
        /// A lost association is a disconnect; one the service did not make (a run before this one)
        /// is taken as the connection, its Internet checked.
        /// </summary>
        private void CheckAssociation()
        {
            string assoc = WiFiImpl.GetAssociatedSSID();
            if (assoc == m_ConnectedSSID)
            {
                return;
            }
            if (m_ConnectedSSID.Length > 0)
            {
                Disconnected();
            }
            if (assoc.Length > 0)
            {
                APInfo ap = Engine.APListMan.FindAPInList(WiFiImpl.GetAssociatedMacAddr());
                if (ap != null)
                {
                    ap.Verified = Engine.WiFiMan.TestInternet();
                }
                Connected(assoc);
            }
        }

        private void Connected(string _SSID)
        {
            Log.EngineLog("Connected to {0}", _SSID);
            m_ConnectedSSID = _SSID;
            m_NoSpotNotified = false;
            Engine.SetReg(Consts.Reg.ConSSID, _SSID);
            SetManualMode();
            Engine.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_WIFI_CONNECT_MSG);
            Engine.ServerMan.SetActiveMode(EActiveMode.REGULAR, "Cmm");
        }

        private void Disconnected()
        {
            if (m_ConnectedSSID.Length > 0)
            {
                Log.EngineLog("Disconnected from {0}", m_ConnectedSSID);
                m_ConnectedSSID = String.Empty;
                Engine.SetReg(Consts.Reg.ConSSID, String.Empty);
                SetManualMode();
                Engine.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_WIFI_DISCONNECT_MSG);
                Engine.ServerMan.SetActiveMode(EActiveMode.NON_ACTIVE, "Cmm");
            }
        }

        private void AutoConnect()
        {
            foreach (APInfo ap in Engine.APListMan.GetCandidates(m_FailedSpots))
            {
                if (IsStopping || m_MsgQueue.Count > 0)
                {
                    return;
                }
                if (ConnectTo(ap, ap.Password, false))
                {
                    return;
                }
                m_FailedSpots.Add(ap.MacAddrStr);
            }
            if (!m_NoSpotNotified)
            {
                m_NoSpotNotified = true;
                if (m_FailedSpots.Count > 0)
                {
                    Log.EngineLog("Auto connect failed");
                    Engine.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_AUTO_CONNECT_FAILED_MSG);
                }
                if (Engine.APListMan.SeesCP())
                {
                    Engine.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_SEES_ONLY_CP_MSG);
                }
            }
        }

        /// <summary>
        /// The spot of MacAddr with Password (both from the registry); an empty key or the one
        /// the lists show for a kept key (InitCfg.UnknownSpotPassword) uses the kept key.
        /// </summary>
        private void ManualConnect()
        {
            string mac = Engine.GetRegStr(Consts.Reg.MacAddrToCon);
            string pswd = Engine.TakeRegStr(Consts.Reg.PasswordToCon);
            APInfo ap = null;
            try
            {
                ap = Engine.APListMan.FindAPInList(Globals.MacAddrStrToByteArray(mac));
            }
            catch (FormatException)
            {
            }
            if (ap == null)
            {
                Log.EngineLog("!*No spot {0}", mac);
                Engine.SetReg(Consts.Reg.ManualConFailed, Engine.APListMan.GivenName(mac));
                Engine.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_MAN_CONNECT_FAILED_MSG);
                return;
            }
            if (pswd.Length == 0 || pswd == BaseParams.InitCfg.UnknownSpotPassword)
            {
                pswd = ap.Password;
            }
            if (!ConnectTo(ap, pswd, true))
            {
                Engine.SetReg(Consts.Reg.ManualConFailed, ap.Name);
                Engine.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_MAN_CONNECT_FAILED_MSG);
            }
        }

        /// <summary>
        /// Trying to connect, associated, verifying, connected: each step in the registry value the
        /// client reads for its message. Auto mode keeps only a spot with Internet; a manual
        /// connection stays once associated (a captive portal waits for the user's log-in).
        /// </summary>
        private bool ConnectTo(APInfo _AP, string _Pswd, bool _Manual)
        {
            string ssid = _AP.Name;
            Disconnected();
            Engine.SetReg(_Manual ? Consts.Reg.ManualTryingToCon : Consts.Reg.AutoTryingToCon, ssid);
            Engine.Notify(_Manual ? ServiceListner.EServiceMessages.TELTEREX_SERVICE_MAN_TRYING_TO_CONNECT_MSG : ServiceListner.EServiceMessages.TELTEREX_SERVICE_TRYING_TO_CONNECT_MSG);

            APInfo withKey = new APInfo();
            withKey.Update(_AP);
            withKey.Password = _Pswd;
            if (!WiFiImpl.Connect(withKey))
            {
                return false;
            }
            if (_AP.Locked)
            {
                _AP.Password = _Pswd;
            }
            _AP.IsCached = true;
            Engine.SetReg(Consts.Reg.WiFiAssociated, ssid);
            Engine.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_WIFI_ASSOCIATE_MSG);

            Engine.SetReg(_Manual ? Consts.Reg.ManualVerifyingAP : Consts.Reg.AutoVerifyingAP, ssid);
            Engine.Notify(_Manual ? ServiceListner.EServiceMessages.TELTEREX_SERVICE_MAN_VERIFYING_AP_MSG : ServiceListner.EServiceMessages.TELTEREX_SERVICE_VERIFYING_AP_MSG);
            WiFiMan.EInetState inet = Engine.WiFiMan.CheckInternet();
            _AP.Verified = (inet == WiFiMan.EInetState.Internet);
            _AP.IsCP = (inet == WiFiMan.EInetState.CaptivePortal);

            if (!_Manual && !_AP.Verified)
            {
                WiFiImpl.Disconnect();
                Engine.APListMan.Rebuild(true);
                return false;
            }
            Connected(ssid);
            // The clients marked the spot's row while connecting: they get the list again.
            Engine.APListMan.Rebuild(true);
            if (_Manual)
            {
                Engine.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_MANUAL_CONNECT_DONE_MSG);
            }
            return true;
        }

        /// <summary>
        /// The account a client chose (UserName, UserPassword in the registry); no name is the guest.
        /// </summary>
        private void ServerLogin()
        {
            string name = Engine.GetRegStr(Consts.Reg.UserNameToCon);
            string pswd = Engine.TakeRegStr(Consts.Reg.UserPasswordToCon);
            if (name.Length == 0)
            {
                name = BaseParams.InitCfg.GuestUserName;
                pswd = BaseParams.InitCfg.GuestPswd;
            }
            Engine.ServerMan.LoginWithDifferentUser(name, pswd);
        }

        /// <summary>
        /// The ServerMan ended a round with the server: after a topology (true) or a request that
        /// failed (false).
        /// </summary>
        public void SignalServerCycleComplete(bool _Success)
        {
            Log.EngineLog("Server cycle {0}", _Success ? "complete" : "failed");
        }

        /// <summary>
        /// The server was not reached and neither was a test site: the connection is checked again.
        /// </summary>
        public void CheckIfInternetLost()
        {
            m_CheckInternet = true;
            SignalPendingReq();
        }

        /// <summary>
        /// The spot the device is on gets its Internet state anew; auto mode leaves a spot without
        /// Internet for the next one, a manual connection stays.
        /// </summary>
        private void CheckInternetLost()
        {
            APInfo ap = Engine.APListMan.FindAPInList(WiFiImpl.GetAssociatedMacAddr());
            if (m_ConnectedSSID.Length == 0 || ap == null)
            {
                return;
            }
            WiFiMan.EInetState inet = Engine.WiFiMan.CheckInternet();
            ap.Verified = (inet == WiFiMan.EInetState.Internet);
            ap.IsCP = (inet == WiFiMan.EInetState.CaptivePortal);
            if (m_AutoMode && !ap.Verified)
            {
                Log.EngineLog("Internet lost on {0}", ap.Name);
                m_FailedSpots.Add(ap.MacAddrStr);
                WiFiImpl.Disconnect();
                Disconnected();
            }
            Engine.APListMan.Rebuild();
        }

        /// <summary>
        /// An update the ServerMan downloaded into the install folder (BaseParams.Update) is told to
        /// the clients, with its path (UpdatePath), then again each SecToShowNotif seconds until
        /// this version runs; a newer version at once. It counts as told once a client heard it.
        /// </summary>
        private void NotifyUpdate()
        {
            if (BaseParams.Update.TelterexVer != m_UpdateVer)
            {
                m_UpdateVer = BaseParams.Update.TelterexVer;
                BaseParams.Update.LastNotifTime = DateTime.MinValue;
            }
            if (BaseParams.Update.UpdateComplete &&
                BaseParams.Update.TelterexVer > Prot.Profs.Client.SWVersionAsUInt64 &&
                (DateTime.Now - BaseParams.Update.LastNotifTime).TotalSeconds >= BaseParams.Update.SecToShowNotif)
            {
                string path = Globals.TelteRexPath(Path.GetFileName(BaseParams.Update.Path));
                Engine.SetReg(Consts.Reg.UpdatePath, path);
                if (Engine.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_VERSION_UPDATE))
                {
                    Log.EngineLog("Update {0} ready: {1}", BaseParams.Update.TelterexVer, path);
                    BaseParams.Update.LastNotifTime = DateTime.Now;
                    BaseParams.Update.Save();
                }
            }
        }
        #endregion
    }
}
