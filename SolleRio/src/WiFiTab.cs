using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BelraBex;
using Comm;
using SolleRio.Resources;
using static Prot.Profs;
using Util;

using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.Status;

namespace SolleRio
{
    public class WiFiTab
    {
        /// <summary>
        /// Page size of the captive-portal notification: BuildHtml shows buttons firstBtn to
        /// firstBtn + 2, and Previous/Next move the page by this amount.
        /// </summary>
        public const int NUM_OF_HTML_BTNS = 3;

        /// <summary>
        /// Bounds in seconds for the captive-portal throttle: 300 s is 5 minutes and 60 * 60 * 6 =
        /// 21600 s is 6 hours.
        /// </summary>
        public const int MIN_SEC_BTWN_NOTIF = 300;
        public const int MAX_SEC_BTWN_NOTIF = 60 * 60 * 6;

        /// <summary>
        /// Slider positions arrive as ints and are cast directly, so the numeric values must stay
        /// 0, 1, 2; UpdateSliderImage maps 0 to the left image, 1 to center and 2 to right.
        /// </summary>
        public enum ModeOfOperation
        {
            PerformanceMode = 0,
            DefaultMode = 1,
            PowerSaveMode = 2,
        };            


        /// <summary>
        /// Snapshot of a captive spot for the notification: Name is shown as the radio label and
        /// MAC is what ManualConnect receives when it is chosen.
        /// </summary>
        private struct APData  
       {
           public string Name;
           public string MAC;            
       }

        private Bitmap m_SliderCenter = null;
        private Bitmap m_SliderLeft = null;
        private Bitmap m_SliderRight = null;

        private CalnoLia.Notification.TelterexNotification m_CpNotifier = null;
        private CalnoLia.Notification.TelterexNotification m_VerUpdtNotifier = null;
        private string m_verUpdateFullFilePath = null;

        /// <summary>
        /// default(DateTime) is DateTime.MinValue, so the first NotifyAboutCPs call always passes
        /// the throttle check.
        /// </summary>
        private DateTime m_LastCPNotification = default(DateTime);

        /// <summary>
        /// Captive spots offered by the current notification; radio values are absolute indexes
        /// into this list. Null means nothing is on offer, and the response handler then ignores
        /// input.
        /// </summary>
        List<APData> m_HtmlBtnsLst = null;
        /// <summary>
        /// Index in m_HtmlBtnsLst of the first radio button on the page currently shown.
        /// </summary>
        int m_CurrFirstBtn          = 0;

        /// <summary>
        /// Minimum gap between captive-portal notifications, kept between MIN_SEC_BTWN_NOTIF and
        /// MAX_SEC_BTWN_NOTIF by the dismiss and select handlers.
        /// </summary>
        private int m_SecBetweenCPNotif = MIN_SEC_BTWN_NOTIF;
        private Bitmap m_SignalOff;
        private Bitmap m_SignalOn;
        private Bitmap m_AutoConnOn;
        private Bitmap m_AutoConnOff;

        private ModeOfOperation m_PowerOperMode = ModeOfOperation.DefaultMode;

        /// <summary>
        /// Assign through this property rather than the field, because the setter also repaints the
        /// slider to match the new mode.
        /// </summary>
        public ModeOfOperation PowerOperMode
        {
            get { return m_PowerOperMode; }
            set
            {
                m_PowerOperMode = value;                
                UpdateSliderImage();
            }   
        }

        /// <summary>
        /// Runs only while Wi-Fi is off (enabled in SetWifiOffState, disabled in SetWifiOnState)
        /// and every 20000 ms rewrites the "last scan ... ago" text.
        /// </summary>
        private System.Windows.Forms.Timer m_WiFiOffTimer;
        /// <summary>
        /// Set by UpdateTotals and UpdateWiFiOffState; OnWiFiOffTimer measures the elapsed time
        /// from it.
        /// </summary>
        private DateTime m_LastScanTime;        

        /// <summary>
        /// The timer is created disabled and only starts once the off state is shown; images are
        /// loaded before any control shows them, and the login area starts in its logged-out
        /// layout.
        /// </summary>
        public WiFiTab()
        {
            m_WiFiOffTimer = new System.Windows.Forms.Timer();
            m_WiFiOffTimer.Enabled = false;
            m_WiFiOffTimer.Interval = 20000;
            m_WiFiOffTimer.Tick += new EventHandler(OnWiFiOffTimer);

            m_LastCPNotification = default(DateTime);
            m_SecBetweenCPNotif = MIN_SEC_BTWN_NOTIF;            

            InitImages();
            ShowOnlyLoginBtn();
        }

        /// <summary>
        /// Puts the tab into automatic roaming mode when the form loads, through LostSignalMode.
        /// </summary>
        public void FormLoading()
        {
            LostSignalMode();
        }

        /// <summary>
        /// Loads every bitmap from embedded resources. Both icon lists receive the six names in the
        /// same order, so one index selects the same icon in the 16x16 and the 32x32 list.
        /// </summary>
        private void InitImages()
        {

            TelteRexFormLogic.LoadImage(ref m_AutoConnOff, "SolleRio.Images.auto_conn_off.gif");
            TelteRexFormLogic.LoadImage(ref m_SignalOn, "SolleRio.Images.signal_on.gif");
            TelteRexFormLogic.LoadImage(ref m_AutoConnOn, "SolleRio.Images.auto_conn_on.gif");
            TelteRexFormLogic.LoadImage(ref m_SignalOff, "SolleRio.Images.signal_off.gif");
            TelteRexFormLogic.LoadImage(ref m_SliderCenter, "SolleRio.Images.slider_center.gif");
            TelteRexFormLogic.LoadImage(ref m_SliderLeft, "SolleRio.Images.slider_left.gif");
            TelteRexFormLogic.LoadImage(ref m_SliderRight, "SolleRio.Images.slider_right.gif");
            


            // One local is reused as the ref target for every icon load below, and each result is
            // added to its image list right after the load.
            Bitmap image = null;

            TelteRexFormLogic.LoadImage(ref image, "SolleRio.Images.powersave.gif");
            TelteRexFormLogic.UnqInst.WorkBitMap.Image = image;

            //16x16 ICONS
            string[] all16 = 
            { 
                    "Captive16", 
                    "Ver16" , 
                    "Locked16",
                    "FavVer16", 
                    "Open16",  
                    "Fav16" 
            };

            // Example: "Captive16" becomes the resource path "SolleRio.Images.Captive16.png".
            foreach (string imgName in all16)
            {
                string path = "SolleRio.Images." + imgName + ".png";
                TelteRexFormLogic.LoadImage(ref image, path);                
                TelteRexFormLogic.UnqInst.APImgList.Images.Add(image);
            }

            //32x32 ICONS
            string[] all32 = 
            { 
                    "Captive32", 
                    "Ver32" , 
                    "Locked32",
                    "FavVer32", 
                    "Open32",  
                    "Fav32" 
            };

            foreach (string imgName in all32)
            {
                string path = "SolleRio.Images." + imgName + ".png";
                TelteRexFormLogic.LoadImage(ref image, path);                
                TelteRexFormLogic.UnqInst.APLargeImgList.Images.Add(image);
            }

        }

        /// <summary>
        /// Also called directly with a null sender to refresh at once. It writes only when the
        /// totals text is non-empty; Clear(true) empties that text, which keeps this silent while
        /// the radio is turning on.
        /// </summary>
        void OnWiFiOffTimer(object sender, EventArgs e)
        {
            if (TelteRexFormLogic.UnqInst.TotalAPsText.Text != string.Empty)
            {
                TimeSpan span = DateTime.Now.Subtract(m_LastScanTime);

                // Days and hours are folded into minutes. Example: 1 h 5 min 30 s is shown as "65
                // mins 30 secs ago".
                string minAgo = Strings.LastWakeUpAgo + ((int)span.TotalMinutes).ToString() + " mins " + span.Seconds.ToString() + " secs ago";

                TelteRexFormLogic.UnqInst.SignalText.Text = minAgo;
            }
        }

        /// <summary>
        /// Chooses among three views: radio off, connected, or disconnected, using the service's
        /// radio flag and the global connection flag.
        /// </summary>
        public void UpdateAPStatus(APList _SpotsList)
        {
            if (ServiceQuery.WiFiIsOn)
            {
                if (Globals.IsConnected)
                {
                    UpdateConnectedState(_SpotsList);
                }
                else
                {
                    UpdateDisConnectedState(_SpotsList);
                }
            }
            else
            {
                SetWifiOffState();                
            }
           
        }

        /// <summary>
        /// Called when the device turning to the foreground after wakeup
        /// </summary>
        public void DeviceWoke()
        {
            // Clears every notification this program has up when the device comes back to the
            // foreground.
            GUINative.RemoveAllNotifications();
        }

        /// <summary>
        /// The int from the slider is cast unchecked; a value outside 0..2 is still stored and
        /// saved, but matches no case in UpdateSliderImage, so the image stays as it was.
        /// </summary>
        public void SliderPowerValueChanged(int powerMode)
        {
            PowerOperMode = (ModeOfOperation)powerMode;            
            TelteRexFormLogic.UnqInst.SavePowerOptions();            
        }       


        /// <summary>
        /// No default branch: an unlisted mode leaves the current slider background unchanged.
        /// </summary>
        private void UpdateSliderImage()
        {
            switch (m_PowerOperMode)
            {
                case ModeOfOperation.DefaultMode:
                    TelteRexFormLogic.UnqInst.SliderBtn.BckGrndImage = m_SliderCenter;
                    break;
                case ModeOfOperation.PerformanceMode:
                    TelteRexFormLogic.UnqInst.SliderBtn.BckGrndImage = m_SliderLeft;
                    break;
                case ModeOfOperation.PowerSaveMode:
                    TelteRexFormLogic.UnqInst.SliderBtn.BckGrndImage = m_SliderRight;
                    break;
            }
        }

        /// <summary>
        /// A null list refreshes only the counters and the scan timestamp. Any exception is logged
        /// and swallowed, so in that case m_LastScanTime keeps its previous value.
        /// </summary>
        public void UpdateTotals(APList _SpotsList)
        {
            try
            {
                int verifCount = ServiceQuery.NumberOfVerifiedSpots;
                int totalCount = ServiceQuery.TotalNumberOfSpots; 
              
                // The text is just the four parts joined, so spacing must come from the resource
                // strings. Example: 5 total and 2 verified give "5" + SpotsAvail + "2" +
                // InetVerified.
                TelteRexFormLogic.UnqInst.TotalAPsText.Text = String.Format(
                        "{0}{1}{2}{3}", totalCount, 
                                        Strings.SpotsAvail, 
                                        verifCount,
                                        Strings.InetVerified);
                                

                

                if (_SpotsList != null)
                {
                    UpdateAPStatus(_SpotsList);
                }

                // Stamped after the status update; OnWiFiOffTimer reads it to show how long ago
                // this scan happened.
                m_LastScanTime = DateTime.Now;

            }
            catch (Exception exc)
            {
                Log.GUILog(true, "!*{0},{1}", exc.Message, exc.ToString());
            }
                         
        }

        /// <summary>
        /// The label is the status text followed directly by the spot name. A null quality or icon
        /// leaves the previous signal text or icon on screen.
        /// </summary>
        private void UpdateStatusSignalIcon(string apName, string status, string quality, Image icon)
        {
            String FullTxt = String.Format("{0}{1}",
                                status,
                                apName);

            TelteRexFormLogic.UnqInst.StatusLabelText = FullTxt;

            
            if (quality != null)
            {
                UpdateSignal(quality);
            }

            if (icon != null)
            {
                TelteRexFormLogic.UnqInst.SpotIcon.Image = icon;
            }
        }

        /// <summary>
        /// Takes quality and icon from the spots tab's entry for this SSID; when no entry is found
        /// only the status label changes.
        /// </summary>
        private void UpdateStatus(string _SSID, string status)
        {
            string quality = null;
            Image icon = null;
            GUIAPInfo spot = TelteRexFormLogic.UnqInst.m_SpotsTab.GetGUIAPInfo(_SSID);
            if (spot != null)
            {
                quality = spot.m_Quality;
                icon = SpotsTab.GetImage(spot);
                spot = null;
            }

            
            UpdateStatusSignalIcon(_SSID, status, quality, icon);
        }

        /// <summary>
        /// This method and the trying-to-connect and verifying ones differ only in the status
        /// prefix passed to UpdateStatus.
        /// </summary>
        public void AssociatedState(string _SSID)
        {
            UpdateStatus(_SSID, Strings.Associated);
        }        

        private void UpdateSignal(string _Signal)
        {
           TelteRexFormLogic.UnqInst.SignalText.Text = String.Format("{0}{1}", Strings.SignalSpace, _Signal);
        }

        public void TryingToConnectState(string _SSID)
        {
            UpdateStatus(_SSID, Strings.TryingToConnect);
        }         

        public void VerifyingState(string _SSID)
        {
            UpdateStatus(_SSID, Strings.Verifying);
        }
	
        /// <summary>
        /// Only runs while connected; the spot marked as connected in the list provides the label,
        /// signal and icon.
        /// </summary>
        private void UpdateConnectedState(APList _SpotsList)
        {
            // InvalidPos means no connected spot is in the list, so the status fields are cleared.
            int idx = _SpotsList.GetConAPPos();
            if (idx != APList.InvalidPos)
            {
                GUIAPInfo spot = _SpotsList[idx];

                    // Label form is "Name(description)", for example "Cafe(" + GetAPDesc result +
                    // ")".
                    TelteRexFormLogic.UnqInst.StatusLabelText = String.Format("{0}({1})",
                        spot.Name,
                        SpotsTab.GetAPDesc(spot));

                    UpdateSignal(spot.m_Quality);

                    TelteRexFormLogic.UnqInst.SpotIcon.Image = SpotsTab.GetImage(spot);

                spot = null;

            }
            else
            {
                TelteRexFormLogic.UnqInst.SpotIcon.Image = null;
                TelteRexFormLogic.UnqInst.StatusLabelText = String.Empty;
                TelteRexFormLogic.UnqInst.SignalText.Text = String.Empty;
            }
        }
       

        #region control buttons
        /// <summary>
        /// Toggles the roaming mode: when the service reports auto it switches to manual, and any
        /// other state switches to auto.
        /// </summary>
        public void OnAutoManual()
        {
            if (ServiceQuery.IsAutoMode)
            {
                //auto - auto roaming
                NeverRoamMode();
            }
            else
            { ///never
                LostSignalMode();
            }
        }

        /// <summary>
        /// Despite the name, this sets automatic roaming: the button shows the auto-on image, the
        /// service is told, and the menu item gets the AutoManualM text.
        /// </summary>
        public void LostSignalMode()
        {
            TelteRexFormLogic.UnqInst. AutoManualBtn.BckGrndImage = m_AutoConnOn;

            ServiceNotifier.SetAutoMode();            

            TelteRexFormLogic.UnqInst.MenuItmAutoManual.Text = Strings.AutoManualM;
        }

        /// <summary>
        /// Manual mode clears every notification first, then repaints the button and menu and tells
        /// the service.
        /// </summary>
        public void NeverRoamMode()
        {
            GUINative.RemoveAllNotifications();

            TelteRexFormLogic.UnqInst.AutoManualBtn.BckGrndImage = m_AutoConnOff;

            ServiceNotifier.SetManualMode();
            TelteRexFormLogic.UnqInst.MenuItmAutoManual.Text = Strings.AutoManualA;
        }

        public void OnWiFiOnOff()
        {
            if (ServiceQuery.WiFiIsOn)
            {
                TurnWiFiOff();
            }
            else
            {
                TurnWiFiOn();
            }
        }

        /// <summary>
        /// The on view is painted before the service is asked to turn the radio on; turning off
        /// below does the two steps in the opposite order.
        /// </summary>
        public void TurnWiFiOn()
        {
            SetWifiOnState();                       

            ServiceNotifier.TurnWiFiOn();
        }

        /// <summary>
        /// The service is told first, then the off view is painted.
        /// </summary>
        public void TurnWiFiOff()
        {            
            ServiceNotifier.TurnWiFiOff();
            SetWifiOffState();
        }

        /// <summary>
        /// Disables controls that need the radio, leaves the status label showing WiFiIsOff through
        /// Clear(false), and starts the elapsed-time timer.
        /// </summary>
        public void SetWifiOffState()
        {
            GUINative.RemoveAllNotifications();

            TelteRexFormLogic.UnqInst.WiFiOnOffBtn.BckGrndImage = m_SignalOff;


            TelteRexFormLogic.UnqInst.m_SpotsTab.SetWifiOffState();

            TelteRexFormLogic.UnqInst.MenuItemRepair.Enabled = false;
            TelteRexFormLogic.UnqInst.ButtonRefresh.Text = Strings.TurnOnWifi;
            TelteRexFormLogic.UnqInst.AutoManualBtn.Enabled = false;

            TelteRexFormLogic.UnqInst.MenuItmWiFiOnOff.Text = Strings.TurnOnWifi;

            TelteRexFormLogic.UnqInst.MenuItmConnectAP.Enabled = false;
            Clear(false);
           
            // The timer's first tick is 20 s away, so it is also run once here to fill the signal
            // text at once.
            m_WiFiOffTimer.Enabled = true;
            OnWiFiOffTimer(null, EventArgs.Empty);
        }

        /// <summary>
        /// Repaints the auto/manual button only when the service is already in auto mode; when the
        /// cradle is present and the service reports Wi-Fi off for that case, the cradle
        /// notification is shown.
        /// </summary>
        public void SetWifiOnState()
        {
            if (ServiceQuery.IsAutoMode)
            {
                LostSignalMode(); 
            }

            //Determine the scan state based on whether ActiveSync is connected
            if ((SystemState.CradlePresent) && (!ServiceQuery.IsWiFiEnaledInActivSync))
            {
                GUINative.ShowActivSyncNotif();
            }

            // Stops the elapsed-time text before Clear(true) empties the status fields.
            m_WiFiOffTimer.Enabled = false;

            TelteRexFormLogic.UnqInst.WiFiOnOffBtn.BckGrndImage = m_SignalOn;
            TelteRexFormLogic.UnqInst.AutoManualBtn.Enabled = true;
            TelteRexFormLogic.UnqInst.m_SpotsTab.SetWifiOnState();

            TelteRexFormLogic.UnqInst.ButtonRefresh.Text = Strings.RefreshList;

            TelteRexFormLogic.UnqInst.MenuItemRepair.Enabled = true;            
            TelteRexFormLogic.UnqInst.MenuItmWiFiOnOff.Text = Strings.TurnOffWifi;
            // Clear(true) shows TurningWiFiOn and empties the totals text, which also keeps any
            // later OnWiFiOffTimer call from writing.
            Clear(true);


        }

        /// <summary>
        /// Keeps the cradle notification in step with the device: shown while the cradle is present
        /// and the service reports Wi-Fi off for it, removed otherwise.
        /// </summary>
        public void ActivSyncDetectedFunc()
        {
            //Determine the scan state based on whether ActiveSync is connected
            if ((SystemState.CradlePresent) && (!ServiceQuery.IsWiFiEnaledInActivSync))
            {
                GUINative.ShowActivSyncNotif();
            }
            else
            {
                GUINative.RemoveActivSyncNotif();
            }

        }

        /// <summary>
        /// SetWifiOffState ticks once with the old timestamp; UpdateTotals(null) then refills the
        /// counters and stamps the time, and the time is stamped again and ticked so the text
        /// restarts from about "0 mins 0 secs ago".
        /// </summary>
        public void UpdateWiFiOffState()
        {
            SetWifiOffState();
            // With a null list UpdateTotals refreshes the counters only and does not call
            // UpdateAPStatus again.
            UpdateTotals(null);

            m_LastScanTime = DateTime.Now;
            OnWiFiOffTimer(null, EventArgs.Empty);
        }      

        /// <summary>
        /// An empty list shows NoSpots; a non-empty list with neither auto nor manual mode shows
        /// Disconnected; in auto or manual mode with spots present, the fields are left unchanged.
        /// </summary>
        void UpdateDisConnectedState(APList _SpotsList)
        {

            if (_SpotsList.IsEmpty())
            {
                TelteRexFormLogic.UnqInst.SpotIcon.Image = null;
                TelteRexFormLogic.UnqInst.SignalText.Text = string.Empty;
                TelteRexFormLogic.UnqInst.StatusLabelText = Strings.NoSpots;
            }
            else if ((!ServiceQuery.IsAutoMode) && 
                     (!ServiceQuery.IsManualMode))
            {
                TelteRexFormLogic.UnqInst.SpotIcon.Image = null;
                TelteRexFormLogic.UnqInst.SignalText.Text = string.Empty;
                TelteRexFormLogic.UnqInst.StatusLabelText = Strings.Disconnected;
            }

        }

        /// <summary>
        /// Empties icon, label and signal text first, then writes the on or off label.
        /// </summary>
        public void Clear(bool iWiFiONMode)
        {
            TelteRexFormLogic.UnqInst.SpotIcon.Image = null;
            TelteRexFormLogic.UnqInst.StatusLabelText = string.Empty;
            TelteRexFormLogic.UnqInst.SignalText.Text = string.Empty;
            // Only the on branch empties the totals text; in the off view the counts stay visible.
            if (iWiFiONMode)
            {
                TelteRexFormLogic.UnqInst.StatusLabelText = Strings.TurningWiFiOn;
                TelteRexFormLogic.UnqInst.TotalAPsText.Text = string.Empty;
            }
            else
            {
                TelteRexFormLogic.UnqInst.StatusLabelText = Strings.WiFiIsOff;
            }
        }

        #endregion

        #region username/password buttons

        /// <summary>
        /// Enables the input panel while a credential box has focus and rechecks whether Accept may
        /// be used.
        /// </summary>
        public void TxtBxGotFocus()
        {
            TelteRexFormLogic.InputPnl.Enabled = true;
            SetUsrPswdButtons();
        }

        /// <summary>
        /// Accept is enabled only when both the user name and the password are non-empty; the same
        /// check runs on focus, on each text change and on losing focus.
        /// </summary>
        private void SetUsrPswdButtons()
        {
            if ((TelteRexFormLogic.UnqInst.TxtBxPswd.Text == "") ||
                (TelteRexFormLogic.UnqInst.TxtBxUser.Text == ""))
            {
                TelteRexFormLogic.UnqInst.BtnAccept.Enabled = false;
            }
            else
            {
                TelteRexFormLogic.UnqInst.BtnAccept.Enabled = true;
            }
        }

        public void TxtBxTextChanged()
        {
            SetUsrPswdButtons();
        }


        public void TxtBxLostFocus()
        {
            TelteRexFormLogic.InputPnl.Enabled = false;
            SetUsrPswdButtons();
        }


        /// <summary>
        /// The three layouts below are told apart by the text of BtnLogin alone, and
        /// OnBtnLoginClick compares against these exact literals, so they must stay identical.
        /// </summary>
        private void ShowOnlyLoginBtn()
        {
            TelteRexFormLogic.UnqInst.PnlSrvrLogin.Visible  = false;
            TelteRexFormLogic.UnqInst.LabelSrvrData.Visible = true;
            TelteRexFormLogic.UnqInst.BtnAccept.Visible     = false;
            TelteRexFormLogic.UnqInst.BtnLogin.Text         = "Login";
                      
        }

        private void ShowOnlyLogoutBtn()
        {
            TelteRexFormLogic.UnqInst.PnlSrvrLogin.Visible  = false;
            TelteRexFormLogic.UnqInst.LabelSrvrData.Visible = true;
            TelteRexFormLogic.UnqInst.BtnAccept.Visible     = false;
            TelteRexFormLogic.UnqInst.BtnLogin.Text = "Logout";  
        }

        private void ShowLoginPanel()
        {
            TelteRexFormLogic.UnqInst.PnlSrvrLogin.Visible  = true;
            TelteRexFormLogic.UnqInst.LabelSrvrData.Visible = false;
            TelteRexFormLogic.UnqInst.BtnAccept.Visible     = true;
            TelteRexFormLogic.UnqInst.BtnLogin.Text         = "Cancel";  
            TelteRexFormLogic.UnqInst.TxtBxUser.Focus();                        
        }

        
        

       /// <summary>
       /// "Login" opens the credential panel; "Logout" sends a guest login to the server and
       /// returns to the Login layout; "Cancel" closes the panel into Login or Logout depending on
       /// whether the user is a guest.
       /// </summary>
       public void OnBtnLoginClick()
        {
            if (TelteRexFormLogic.UnqInst.BtnLogin.Text == "Login")
            {
                ShowLoginPanel();
            }
            else if (TelteRexFormLogic.UnqInst.BtnLogin.Text == "Logout")
            {
                ServiceNotifier.GuestLoginToServer();
                ShowOnlyLoginBtn();                
            }
            else if (TelteRexFormLogic.UnqInst.BtnLogin.Text == "Cancel")
            {
                if (User.IsGuest)
                {
                    ShowOnlyLoginBtn();
                }
                else
                {
                    ShowOnlyLogoutBtn(); 
                }
            }
        }


       /// <summary>
       /// Hands the typed credentials to the service.
       /// </summary>
       public void BtnAccept_Click()
        {
            //send login authentication to service
            ServiceNotifier.LoginToServer(
                TelteRexFormLogic.UnqInst.TxtBxUser.Text, 
                TelteRexFormLogic.UnqInst.TxtBxPswd.Text);

            // The layout switches to Logout right after the credentials are handed to the service.
            ShowOnlyLogoutBtn();            
        }


        #endregion

        #region notification about CP
        /// <summary>
        /// Notification about spots with captive portal - html file with radio buttons
        /// </summary>
        /// <param name="idx">from 0</param>
        /// <param name="val">should be unique</param>
        /// <param name="name">ssid name</param>
        /// <returns></returns>
        private string CreateHtmlRadioBtnLine(int idx, string val, string name)
        {
            // Only the first line of a page gets a 0 px margin; every later line gets 2 px above
            // and below.
            int lineDist = 2;
            if (idx == 0)
            {
                lineDist = 0;
            }
            // The value is written without quotes and the label is HTML-encoded. Example: idx 1,
            // val "4", name "A&B" gives a list item with margin 2px and value=4 labelled
            // "A&amp;B".
            return String.Format("<li style=\"margin:{0}px 0 {0}px 0\"><input type=\"radio\" name=\"question\" value={1}>{2}</input></li>", lineDist, val, HtmlEncode(name));
        }

        /// <summary>
        /// Returns an empty string for null, otherwise the text with the five HTML-special
        /// characters replaced by entities.
        /// </summary>
        private static string HtmlEncode(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }
            // The ampersand is replaced first so the entities added afterwards are not escaped a
            // second time. Example: "A&B<1>" becomes "A&amp;B&lt;1&gt;".
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&#39;");
        }

        /// <summary>
        /// Collects the captive-portal spots in the spots tab's list order; the result may be empty
        /// but is never null.
        /// </summary>
        private List<APData> BuildHtmlBtnsLst()
        {            
            List<APData> lst = new List<APData>();

            foreach (GUIAPInfo ap in TelteRexFormLogic.UnqInst.m_SpotsTab.SpotsList)
            {
                APData data = new APData();
                data.Name = ap.Name;
                data.MAC  = ap.MacAddrStr;

                if (ap.IsCP)
                {
                    lst.Add(data);
                }
            }

            return lst;
        }

        /// <summary>
        /// Renders one page of radio buttons from firstBtn to lastBtn inclusive, clipped to the
        /// list size, inside a fixed-size scrolling box.
        /// </summary>
        private string BuildHtml(List<APData> btns, int firstBtn, int lastBtn)
        {
            string strHtml = "<html><body>";
            strHtml       += "<form>";
            strHtml       += "<div style=\"width:220px;height:20px;border:1px red solid;overflow-x:hidden;overflow-y:scroll\">";
            strHtml       += "<ul style=\"margin:0 0 0 0\">";

            // Radio values are absolute indexes i, so the response handler can index m_HtmlBtnsLst
            // directly without knowing the page.
            for(int i=firstBtn; (i < btns.Count) && (i <= lastBtn); i++) 
            {
                // Only the page's first entry passes 0, which drops its margin.
                int idx = 1;
                if (i == firstBtn)
                {
                    idx = 0;
                }
                strHtml += CreateHtmlRadioBtnLine(idx, i.ToString(), btns[i].Name);
            }

            strHtml       += "</ul>";
            strHtml       += "</div>";


            // Example: 7 spots with firstBtn 3 and lastBtn 5 show spots 3 to 5 with both buttons;
            // firstBtn 6 and lastBtn 8 show spot 6 and Previous only.
            if (firstBtn > 0)
            {
                strHtml += "<input name=\"Previous\" type=\"button\" value=\"<< Previous spots\"></input>"; 
            }

            if (lastBtn < (btns.Count - 1))
            {
                strHtml += "<input name=\"Next\" type=\"button\" value=\"Next spots >>\"></input>"; 
            }
   
            strHtml += "</form>";
            strHtml += "</body></html>";

            return strHtml;
        }

        /// <summary>
        /// Hides the captive-portal notification if one was ever created; it does nothing before
        /// the first NotifyAboutCPs.
        /// </summary>
        internal void DismissCPNotif()
        {
            if (m_CpNotifier != null)
            {
                m_CpNotifier.Visible = false;
            }
        }

        /// <summary>
        /// The path is stored for the OK handler. The notifier is built and wired once and reused;
        /// a later call hides the existing one before its text is set again.
        /// </summary>
        internal void NotifyVersionUpdate(string updateFilePath)
        {
            m_verUpdateFullFilePath = updateFilePath;

            // Handlers are attached only on creation, so repeated calls never subscribe them
            // twice.
            if (m_VerUpdtNotifier == null)
            {
                m_VerUpdtNotifier = new CalnoLia.Notification.TelterexNotification();
                m_VerUpdtNotifier.Caption = "New TelteRex version ready";
                m_VerUpdtNotifier.LeftSoftKey = new CalnoLia.Notification.NotificationSoftKey(CalnoLia.Notification.SoftKeyType.OK, "OK");
                m_VerUpdtNotifier.RightSoftKey = new CalnoLia.Notification.NotificationSoftKey(CalnoLia.Notification.SoftKeyType.Dismiss, "Dismiss");
                m_VerUpdtNotifier.InitialDuration = 60000;                   

                m_VerUpdtNotifier.LeftSoftKeyClick += new System.EventHandler(m_VerUpdtNotifier_LeftSoftKeyClick);
                m_VerUpdtNotifier.RightSoftKeyClick += new System.EventHandler(VerUpdateNotifier_RightSoftKeyClick);
            }
            else
            {
                m_VerUpdtNotifier.Visible = false;
            }

            m_VerUpdtNotifier.Text = "Install now?";
        }

        /// <summary>
        /// Starts the file at the stored update path with no arguments. The Process object is
        /// disposed right after Start, and any failure is logged rather than thrown.
        /// </summary>
        private void m_VerUpdtNotifier_LeftSoftKeyClick(object sender, EventArgs e)
        {
            try
            {
                System.Diagnostics.ProcessStartInfo ProcStartInfo = new System.Diagnostics.ProcessStartInfo(m_verUpdateFullFilePath, "");
                using (System.Diagnostics.Process proc = new System.Diagnostics.Process())
                {
                    proc.StartInfo = ProcStartInfo;
                    proc.Start();
                }
            }
            catch (Exception exc)
            {
                Log.GUILog("!*{0}", exc.Message);
            }
        }
        /// <summary>
        /// Dismiss only closes the notification; nothing else is done.
        /// </summary>
        private void VerUpdateNotifier_RightSoftKeyClick(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Throttled: a call made less than m_SecBetweenCPNotif seconds after the last one returns
        /// at once. With 300 s, a call 200 s later is dropped and one 300 s later goes on.
        /// </summary>
        internal void NotifyAboutCPs()
        {
            if ((DateTime.Now - m_LastCPNotification).TotalSeconds < m_SecBetweenCPNotif)
            {
                return;
            }
            // The timestamp moves even when no captive spot is found below, so an empty result
            // still uses up the interval.
            m_LastCPNotification = DateTime.Now;

            // Each new notification starts again at the first page.
            m_CurrFirstBtn = 0;

            if (m_CpNotifier == null)
            {
                m_CpNotifier = new CalnoLia.Notification.TelterexNotification();
                m_CpNotifier.Caption = "TelteRex: Captive portals detected";
                m_CpNotifier.LeftSoftKey = new CalnoLia.Notification.NotificationSoftKey(CalnoLia.Notification.SoftKeyType.OK, "Connect");
                m_CpNotifier.RightSoftKey = new CalnoLia.Notification.NotificationSoftKey(CalnoLia.Notification.SoftKeyType.Dismiss, "Dismiss");
                m_CpNotifier.InitialDuration = 60000;               
                    
                m_CpNotifier.ResponseSubmitted += new ResponseSubmittedEventHandler(m_CpNotifier_ResponseSubmitted);
                m_CpNotifier.RightSoftKeyClick += new System.EventHandler(m_CpNotifier_RightSoftKeyClick);
            }
            else
            {
                m_CpNotifier.Visible = false;
            }
                       
        
           
            // When no captive spot is found the list becomes null and the notifier stays hidden,
            // so stale responses are ignored.
            m_HtmlBtnsLst = BuildHtmlBtnsLst();
            if ((m_HtmlBtnsLst != null) && (m_HtmlBtnsLst.Count > 0))
            {
                // The first page covers indexes 0 to NUM_OF_HTML_BTNS - 1, that is 0 to 2.
                m_CpNotifier.Text = BuildHtml(m_HtmlBtnsLst, m_CurrFirstBtn, m_CurrFirstBtn + NUM_OF_HTML_BTNS - 1);       
                m_CpNotifier.Visible = true;
            }
            else
            {
                m_HtmlBtnsLst = null;
            }
            
        }

        /// <summary>
        /// Only dismissing lengthens the interval; choosing a spot in the response handler shortens
        /// it.
        /// </summary>
        private void m_CpNotifier_RightSoftKeyClick(object sender, EventArgs e)
        {
            //dismiss - double seconds
            if (m_SecBetweenCPNotif < MAX_SEC_BTWN_NOTIF)
            {
                // Doubling stops at the maximum. From 300 the steps run 600, 1200, 2400, 4800,
                // 9600, 19200, 21600.
                m_SecBetweenCPNotif = Math.Min(m_SecBetweenCPNotif * 2, MAX_SEC_BTWN_NOTIF);
            }
            
        }

        /// <summary>
        /// Handles the page buttons and radio selections of the captive-portal form; once the list
        /// is null (after a connect or an empty scan) every response is ignored.
        /// </summary>
        private void m_CpNotifier_ResponseSubmitted(object sender, ResponseSubmittedEventArgs e)
        {
            // Set to null after a connection request or when no captive spots were found.
            if (m_HtmlBtnsLst == null)
            {
                return;
            }

            // Previous moves back one page and is clamped at 0; Next adds a page, and BuildHtml
            // shows Next only while more spots remain.
            if (e.Response == "Previous")
            {
                m_CurrFirstBtn = m_CurrFirstBtn - NUM_OF_HTML_BTNS;
                if (m_CurrFirstBtn < 0)
                {
                    m_CurrFirstBtn = 0;
                }                
            }
            // Neither "Previous" nor "Next" starts with "?", so both fall to the re-render branch
            // below.
            if (e.Response == "Next")
            {
                m_CurrFirstBtn = m_CurrFirstBtn + NUM_OF_HTML_BTNS;                
            }

            // A selection arrives as a query string such as "?question=4"; stripping "?" and
            // "question=" leaves "4".
            if (e.Response.StartsWith("?"))
            {
                // Every "?" in the text is removed, not only the first one.
                string str = e.Response.Replace("?", "");
                str = str.Replace("question=", "");

                if ((str != null) && (str != ""))
                {
                    try 
                    {
                        // Choosing a spot halves the interval while it is above the minimum, for
                        // example 1200 becomes 600. This happens before the index is parsed, so it
                        // also takes effect when parsing fails.
                        if (m_SecBetweenCPNotif > MIN_SEC_BTWN_NOTIF)
                        {
                            m_SecBetweenCPNotif = m_SecBetweenCPNotif / 2;
                        }

                        // The parsed index selects from the whole snapshot, not the page: "4"
                        // picks the fifth captive spot found.
                        int idx = int.Parse(str);
                                                
                        // Manual mode is set first, which also removes all notifications, and then
                        // the service is asked to connect to the chosen spot's MAC with an empty
                        // second argument.
                        NeverRoamMode();
                        //select btn: idx connect to ap with mac m_HtmlBtnsLst[idx].MAC (manual connect)
                        ServiceNotifier.ManualConnect(m_HtmlBtnsLst[idx].MAC, string.Empty);
                        // Dropping the list makes any later response a no-op until the next
                        // NotifyAboutCPs builds a new one.
                        m_HtmlBtnsLst.Clear();
                        m_HtmlBtnsLst = null;
                
                    }
                    catch (Exception exc)
                    {
                        // A non-numeric value or an index outside the list ends here and is only
                        // logged; when parsing fails, no connect request is sent.
                        Log.GUILog("!*{0}", exc.Message);
                    }
                }
            }
            else
            {                
                // Any response that is not a selection redraws the page at the current first
                // index, applying a Previous or Next move made above.
                m_CpNotifier.Text = BuildHtml(m_HtmlBtnsLst, m_CurrFirstBtn, m_CurrFirstBtn + NUM_OF_HTML_BTNS - 1);               
            }
        }
        #endregion //notification about CP

    }

}
