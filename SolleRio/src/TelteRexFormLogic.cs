/*
 * Runs the main window of a Windows Mobile Wi-Fi client. The constructor receives every control
 * from the form. InitializeForm then shows the EULA if needed, builds the WiFiTab, SpotsTab and
 * OptionsTab helpers, wires the shared key and click handlers, and starts the engine through
 * BelraBexMan. Most engine and server callbacks reach this object through its IWiFiEvents and
 * IServerEvents methods, which hop onto the form's thread via InnerInvoke and call a matching
 * *Func method that updates the tabs and labels. Menu and button handlers forward to the tab
 * helpers, while settings move between controls and the registry through LoadOptions, SaveOptions
 * and SavePowerOptions. The constructor must run before InitializeForm, because it stores the
 * controls and the static instance, input panel and dialog factory that the handlers read.
 */
namespace SolleRio
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Resources;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.WindowsMobile.Status;
    using Microsoft.Win32;
    using Prot.Enums;
    using static Prot.Profs;
    using BelraBex;
    using Util;
    using CalnoLia;
    using CalnoLia.SPControls;
    using CalnoLia.Interfaces;

    /// <summary>
    /// Implements both event interfaces so the engine can report Wi-Fi and server changes directly
    /// to this object. The constructor also publishes the instance through the static UnqInst, so
    /// code without a reference can reach it.
    /// </summary>
    public class TelteRexFormLogic : IWiFiEvents, IServerEvents
    {
        /// <summary>
        /// Shared by every control that SetControlToCommonBackColor recolors. Changing it through
        /// CommonBkColor affects only controls recolored after the change, not ones already
        /// painted.
        /// </summary>
        static private Color m_CommonBkColor = Color.LightCyan;
        static public Color CommonBkColor
        {
            get { return m_CommonBkColor; }
            set { m_CommonBkColor = value; }
        }
        /// <summary>
        /// Static, so one lock covers all instances. InnerInvoke holds it, which makes concurrent
        /// engine threads hand their callbacks to the UI one at a time.
        /// </summary>
        static private object m_InvokeLockObj = new object();
        #region Controls memebers

        public WiFiTab m_WiFiTab = null;
        public SpotsTab m_SpotsTab = null;
        private OptionsTab m_OptionsTab = null;
        /// <summary>
        /// Its window handle is given to GUINative twice: once as the notification target in
        /// InitializeForm and once for power notices in StartTelteRexMobile.
        /// </summary>
        private NotifHandler m_NotifHandler = null;
        /// <summary>
        /// True while the tab control has its full height. OnSipShowing flips it when it shrinks or
        /// restores the tab control, so the height changes only once per input-panel show or hide,
        /// even if the event repeats.
        /// </summary>
        private bool m_NormalSize = true;
        #region EulaForm member
        /// <summary>
        /// Non-null only while the EULA dialog is being shown. HandleEulaResult disposes it and
        /// clears the field.
        /// </summary>
        private EulaForm m_EulaForm = null;
        #endregion EulaForm member
        #region Controls members
        private System.Windows.Forms.Menu m_APListMenu;
        private System.Windows.Forms.PictureBox m_WorkBitMap;
        private System.Windows.Forms.Control m_TotalAPsText;
        private System.Windows.Forms.Control m_SignalText;
        private System.Windows.Forms.Control m_StatusLabel;
        private System.Windows.Forms.PictureBox m_SpotIcon;
        
        private SPBtn m_SliderBtn;
        private SPBtn m_WiFiOnOffBtn;
        private System.Windows.Forms.MenuItem m_MenuItemRepair;
        private System.Windows.Forms.ImageList m_APImgList;
        private System.Windows.Forms.ListView m_APListView;
        private System.Windows.Forms.CheckBox m_CheckBoxGPS;
        private System.Windows.Forms.ImageList m_APLargeImgList;
        private SPBtn m_AutoManualBtn;
        private System.Windows.Forms.TextBox m_TxtBxPswd;
        private System.Windows.Forms.TextBox m_TxtBxUser;
        private SPBtn m_BtnAccept;
        private SPBtn m_BtnLogin;

        private System.Windows.Forms.Panel m_PnlSrvrLogin;        
        private ITabCtl m_TabCtl;        
        private System.Windows.Forms.MenuItem m_MenuItemActions;      
        private System.Windows.Forms.Control m_ButtonRefresh;
        private System.Windows.Forms.MenuItem m_MenuItemNameSort;
        private System.Windows.Forms.MenuItem m_MenuItemStatusSort;
        private System.Windows.Forms.MenuItem m_MenuItemQualitySort;
        private System.Windows.Forms.CheckBox m_CheckBoxSounds;
        private System.Windows.Forms.CheckBox m_CheckBoxTodayPlugIn;
        private MainMenu m_TelteRexMenu;
        private MenuItem m_RightSoftKey;
        private Label m_LabelSrvrData;
        private MenuItem m_MenuItmWiFiOnOff;
        private MenuItem m_MenuItmAutoManual;
        private MenuItem m_MenuItmSrvrLogin;
        private MenuItem m_MenuItmSrvrAccept;
        private MenuItem m_MenuItmRefresh;
        private MenuItem m_MenuItmConnectAP;
        private MenuItem m_MenuItmEnterKeyAP;
        /// <summary>
        /// Static like m_DlgFactory and m_UnqInst, so each new construction overwrites it and every
        /// caller of InputPnl sees the value from the newest instance.
        /// </summary>
        private static IInputPnl m_InputPnl;
        /// <summary>
        /// Stored by SaveOptions as TurnOnStartup and PromptOnStartup. The do-nothing choice has no
        /// registry value of its own and is derived in LoadOptions.
        /// </summary>
        private ICheckAble m_TurnOnStartUp;
        private ICheckAble m_PromptOnStartup;
        private ICheckAble m_DoNothingOnStartup;
        private MenuItem m_ShowStrongAP;
        private MenuItem m_ShowFreeAP;
        private Form m_RunTimeForm;
        private Bitmap m_HomeTabIcon;
        private Bitmap m_SpotsTabIcon;
        private Bitmap m_OptionsTabIcon;
        private static IDialogFactory m_DlgFactory;
        private static TelteRexFormLogic m_UnqInst;
        #endregion Controls members
        #endregion
        #region Initialization
        /// <summary>
        /// Windows CE export. PostMessage queues the message and returns without waiting for
        /// receivers, so the settings broadcast below does not block the UI thread.
        /// </summary>
        [DllImport("coredll.dll")]
        internal extern static int PostMessage(IntPtr HWND, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Order matters here. The EULA is shown modally before anything else is built. The three
        /// tabs must exist before SetEventHandlers and StartTelteRexMobile, since both reach into
        /// them. The notification window is registered with GUINative before the engine is started.
        /// </summary>
        public void InitializeForm()
        {
            m_NormalSize = true;
            ShowEula();
            GUIObj.Init();
            m_WiFiTab = new WiFiTab();
            m_OptionsTab = new OptionsTab();
            m_SpotsTab = new SpotsTab();
            m_NotifHandler = new NotifHandler();
            GUINative.SetNotifHandler(m_NotifHandler.Hwnd);
            SetEventHandlers();
            StartTelteRexMobile();
        }
        /// <summary>
        /// Attaches each handler once. Calling this again would attach every handler a second time,
        /// so each event would run twice. All key-driven controls share Ctrl_KeyDown, so tab
        /// switching and focus movement behave the same on each of them.
        /// </summary>
        private void SetEventHandlers()
        {
            m_APListView.SelectedIndexChanged += new EventHandler(m_APListView_SelectedIndexChanged);
            m_MenuItmConnectAP.Click += new EventHandler(m_MenuItmConnectAP_Click);            
            m_MenuItmEnterKeyAP.Click += new EventHandler(m_MenuItmEnterKeyAP_Click);
            m_BtnLogin.Clicked += new EventHandler(Login_Click);
            m_BtnAccept.Clicked += new EventHandler(Accept_Click);
            
            m_APListView.KeyDown += new KeyEventHandler(Ctrl_KeyDown);
            m_TurnOnStartUp.KeyDown += new KeyEventHandler(Ctrl_KeyDown);
            m_PromptOnStartup.KeyDown +=new KeyEventHandler(Ctrl_KeyDown);
            m_CheckBoxSounds.KeyDown +=new KeyEventHandler(Ctrl_KeyDown);
            m_CheckBoxGPS.KeyDown +=new KeyEventHandler(Ctrl_KeyDown);
            m_DoNothingOnStartup.KeyDown +=new KeyEventHandler(Ctrl_KeyDown);
            m_BtnLogin.KeyDown +=new KeyEventHandler(Ctrl_KeyDown);
            m_BtnAccept.KeyDown +=new KeyEventHandler(Ctrl_KeyDown);
            m_TxtBxPswd.KeyDown +=new KeyEventHandler(Ctrl_KeyDown);
            m_TxtBxUser.KeyDown +=new KeyEventHandler(Ctrl_KeyDown);
            m_AutoManualBtn.KeyDown +=new KeyEventHandler(Ctrl_KeyDown);
            m_WiFiOnOffBtn.KeyDown +=new KeyEventHandler(Ctrl_KeyDown);
            m_SliderBtn.KeyDown +=new KeyEventHandler(Ctrl_KeyDown);
            m_CheckBoxTodayPlugIn.KeyDown+=new KeyEventHandler(Ctrl_KeyDown);
            m_CheckBoxTodayPlugIn.CheckStateChanged+=new EventHandler(m_CheckBoxTodayPlugIn_CheckStateChanged);

            
        }

        /// <summary>
        /// Applies the Today-screen flag the moment the box changes. A non-null Tag means
        /// LoadOptions is setting the box from the registry, and the handler returns so the loaded
        /// value is not written straight back.
        /// </summary>
        private void m_CheckBoxTodayPlugIn_CheckStateChanged(object sender, EventArgs e)
        {
            if (this.m_CheckBoxTodayPlugIn.Tag != null)
            {
                return;
            }
            try
            {
                // Opened with write access. If the key does not exist, OpenSubKey returns null,
                // SetValue then throws, and the catch below only logs it, leaving the box ticked
                // as the user set it.
                Microsoft.Win32.RegistryKey todayKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Today\\Items\\TelteRex", true);
                int val = 0;
                // The value written is 1 when ticked and 0 when not, the same form LoadOptions
                // compares against 1.
                if (m_CheckBoxTodayPlugIn.Checked)
                {
                    val = 1;
                }
                todayKey.SetValue("Enabled", val);
                todayKey.Close();
                const int WM_SETTINGCHANGE = 0x001A;
                const int SPI_SETPLATFORMTYPE = 242;
                // Send a "platform changed" message to get Today to update itself.
                PostMessage(ServiceNotifier.HWND_BROADCAST, WM_SETTINGCHANGE, (System.IntPtr)SPI_SETPLATFORMTYPE, IntPtr.Zero);
            }
            catch (Exception e1)
            {
                Log.EngineLog("!*err:{0}", e1.Message);
            }
        }

        private void Login_Click(object sender, EventArgs e)
        {
            OnLogin();
        }

        private void Accept_Click(object sender, EventArgs e)
        {
            BtnAccept_Click();
        }

        /// <summary>
        /// Left and Right switch tabs for every sender except the slider, on which these keys do
        /// not change tab. Right is matched on KeyData, so a modifier such as Shift stops it from
        /// switching. F17 is matched on KeyCode and switches regardless of modifiers.
        /// </summary>
        private void Ctrl_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender != m_SliderBtn)
            {
                if (e.KeyData == System.Windows.Forms.Keys.Right
                    || e.KeyCode == System.Windows.Forms.Keys.F17)
                {
                    GoTabRight();
                }
                if (e.KeyData == System.Windows.Forms.Keys.Left)
                {
                    GoTabLeft();
                }
            }
            // An ICheckAble sender that is not a Control gets only the tab switching above,
            // because the cast yields null and the handler returns.
            Control ctrl;
            ctrl = sender as Control;
            if (ctrl == null)
            {
                return;
            }
            // Focus moves inside the top-level form: Up goes to the previous tab stop, while Down,
            // Back and Space go to the next one. The trailing arguments restrict the move to tab
            // stops, descend into nested containers, and wrap at either end.
            if (e.KeyCode == Keys.Up) 
            {
                ctrl.TopLevelControl.SelectNextControl(ctrl, false, true, true, true);
            }
            if (e.KeyCode == Keys.Down ||e.KeyCode == Keys.Back || e.KeyCode == Keys.Space)
            {
                ctrl.TopLevelControl.SelectNextControl(ctrl, true, true, true, true);
            }

        }
        private void m_MenuItmEnterKeyAP_Click(object sender, EventArgs e)
        {
            OnEnterKey();
        }
        /// <summary>
        /// Goes through the static instance rather than this. The two are the same object as long
        /// as only one TelteRexFormLogic has been constructed.
        /// </summary>
        private void m_APListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UnqInst.UpdateButtons();
        }        

        private void m_MenuItmConnectAP_Click(object sender, EventArgs e)
        {
            OnConnect();
        }
        #endregion Initialization

        #region Public handlers

        /// <summary>
        /// These public handlers only forward to the tab helper that owns the matching controls.
        /// Each needs InitializeForm to have created the tabs first, since the tab fields start as
        /// null.
        /// </summary>
        public void OnRefresh()
        {
            m_SpotsTab.OnRefresh();
        }
        
        public void OnWiFiOnOff()
        {
            m_WiFiTab.OnWiFiOnOff();
        }

        public void OnAutoManual()
        {
            m_WiFiTab.OnAutoManual();
        }

        public void OnRadioBtnStrtupClick()
        {
            m_OptionsTab.OnRadioBtnStrtupClick();
        }

        public void OnLogin()
        {
            m_WiFiTab.OnBtnLoginClick();
        }

        public void UserOrPswdTextBoxGotFocus()
        {
            m_WiFiTab.TxtBxGotFocus();
        }
        public void UserOrPswdTextBoxLostFocus()
        {
            m_WiFiTab.TxtBxLostFocus();
        }
        public void UserOrPswdTextBoxTextChanged()
        {
            m_WiFiTab.TxtBxTextChanged();
        }
        public void BtnAccept_Click()
        {
            m_WiFiTab.BtnAccept_Click();
        }
        public void OnCheckBoxGPSClick()
        {
            m_OptionsTab.OnCheckBoxGPSClick();
        }
        public void OnCheckBoxSoundsClick()
        {
            m_OptionsTab.OnCheckBoxSoundsClick();
        }
        #endregion
        #region Private Functions
        /// <summary>
        /// Passes this object for both of the first two Start arguments. Only after a successful
        /// start are the input panel hidden, options loaded and Wi-Fi checked. Any failure ends in
        /// OnQuit. The warning box appears only when the engine did not start, not when VerifyWiFi
        /// rejects the device.
        /// </summary>
        private void StartTelteRexMobile()
        {
            bool bSucc = BelraBexMan.Start(this, this, false);
            if (bSucc)
            {
                InputPnl.Enabled = false;
                // Runs before the tabs' FormLoading calls, so the power mode and sort settings it
                // puts into the tabs are already in place when they load.
                LoadOptions();

                if (VerifyWiFi())
                {
                    GUINative.SetPowerNotify(m_NotifHandler.Hwnd);
                    m_SpotsTab.FormLoading();
                    m_WiFiTab.FormLoading();
                    m_OptionsTab.FormLoading();                    
                    // The first scan result is drawn directly on the calling thread, without
                    // InnerInvoke. UpdateButtons then focuses the control of the current tab,
                    // which the constructor set to the spots tab.
                    ScanUpdatedFunc();
                    UpdateButtons();
                }
                else
                {
                    bSucc = false;
                }
            }
            else
            {
                MsgBox.Warn(Resources.Strings.PelbeVikNotFound);
            }
            if (!bSucc)
            {
                OnQuit(null, EventArgs.Empty);
            }
        }
        /// <summary>
        /// EulaForm.ShouldShow decides whether the dialog appears at all. The dialog is owned by
        /// the runtime form and is modal, so InitializeForm waits here until it closes.
        /// </summary>
        private void ShowEula()
        {
            if (EulaForm.ShouldShow())
            {
                m_EulaForm = new EulaForm();
                m_EulaForm.Owner = RunTimeForm;
                DialogResult dlgRes = m_EulaForm.ShowDialog();

                HandleEulaResult(dlgRes);
            }
        }
        /// <summary>
        /// Disposes the closed EULA dialog and drops the reference, so the form is not kept alive
        /// after the EULA step.
        /// </summary>
        private void HandleEulaResult(DialogResult dlgRes)
        {
            m_EulaForm.Dispose();
            m_EulaForm = null;
        }
        /// <summary>
        /// Besides its result, this sets the Wi-Fi tab's on or off state whenever a card is
        /// present. When the radio is off it also clears the totals by passing null instead of a
        /// spots list.
        /// </summary>
        private bool VerifyWiFi()
        {
            bool bRet = false;
            bool bWiFiDev = ServiceQuery.HasWiFiCard;

            if (SystemState.CradlePresent && !bWiFiDev)
            {
                bRet = true;
            }
            else if (bWiFiDev)
            {
                if (ServiceQuery.WiFiIsOn)
                {
                    m_WiFiTab.SetWifiOnState();
                }
                else
                {
                    m_WiFiTab.SetWifiOffState();
                    m_WiFiTab.UpdateTotals(null);
                }
            }
            else
            {//pockev ver, no dock and no Wi-Fi - not supported
                bRet = true;
            }
            // bRet marks an unsupported setup, and the result is its inverse. Only a present Wi-Fi
            // card gives true, whether the radio is on or off. With no card the result is false,
            // cradle or not, and StartTelteRexMobile then quits.
            return !bRet;
        }

        /// <summary>
        /// Stops power notifications, removes every shown notification, and then stops the engine.
        /// It is reached only from OnClosing, and only when a Wi-Fi card is present.
        /// </summary>
        private void CloseTelteRex()
        {
            GUINative.StopPowerNotify();        
            GUINative.RemoveAllNotifications();
            BelraBexMan.Stop();

        }
        #endregion Private Functions

        #region Public memebers
        /// <summary>
        /// Stores every control handed in from the form. Note that _ConnectMenuItem lands in
        /// m_MenuItemActions, while _MenuItmConnectAP is kept separately. Afterwards it publishes
        /// this object as the static instance, selects the spots tab, sets the initial button and
        /// soft-key texts, shows the offline user text, loads the three tab icons and resizes the
        /// slider.
        /// </summary>
        public TelteRexFormLogic(Menu _APListMenu,
                             PictureBox _WorkBitMap,
                             Control _TotalAPsText,
                             Control _SignalText,
                             Control _StatusText,
                             PictureBox _SpotIcon,
                             SPBtn _SliderBtn,
                             SPBtn _WiFiOnOffBtn,
                             MenuItem _MenuItemRepair,
                             ImageList _APImgList,
                             ListView _APListView,
                             CheckBox _CheckBoxGPS,
                             ImageList _APLargeImgList,
                             SPBtn _AutoManualBtn,
                             TextBox _TxtBxPswd,
                             TextBox _TxtBxUser,
                             SPBtn _BtnAccept,
                             SPBtn _BtnLogin,
                             Panel _PnlSrvrLogin,
                             ITabCtl _TabCtl,
                             MenuItem _ConnectMenuItem,
                             Control _ButtonRefresh,
                             MenuItem _MenuItemNameSort,
                             MenuItem _MenuItemStatusSort,
                             MenuItem _MenuItemQualitySort,
                             CheckBox _CheckBoxSounds,
                             CheckBox _CheckBoxTodayPlugIn,
                             MainMenu _TelteRexMenu,
                             MenuItem _RightSoftKey,
                             Label _LabelSrvrData,
                             MenuItem _MenuItmWiFiOnOff,
                             MenuItem _MenuItmAutoManual,
                             MenuItem _MenuItmSrvrLogin,
                             MenuItem _MenuItmSrvrAccept,
                             MenuItem _MenuItmRefresh,
                             MenuItem _MenuItmConnectAP,
                             MenuItem _MenuItmEnterKeyAP,
                             IInputPnl _InputPnl,
                             ICheckAble _TurnOnStartUp,
                             ICheckAble _PromptOnStartup,
                             ICheckAble _DoNothingOnStartup,
                             MenuItem _ShowStrongAP,
                             MenuItem _ShowFreeAP,
                             IDialogFactory _DlgFactory,
                             Form _RunTimeForm)
        {
                  
            m_APListMenu = _APListMenu;
            m_WorkBitMap = _WorkBitMap;
            m_TotalAPsText = _TotalAPsText;
            m_SignalText = _SignalText;
            m_StatusLabel = _StatusText;
            m_SpotIcon = _SpotIcon;
            m_SliderBtn = _SliderBtn;            
            m_WiFiOnOffBtn = _WiFiOnOffBtn;
            m_MenuItemRepair = _MenuItemRepair;
            m_APImgList = _APImgList;            
            m_APListView = _APListView;
            m_CheckBoxGPS = _CheckBoxGPS;
            m_APLargeImgList = _APLargeImgList;
            m_AutoManualBtn = _AutoManualBtn;
            m_TxtBxPswd = _TxtBxPswd;
            m_TxtBxUser = _TxtBxUser;
            m_BtnAccept = _BtnAccept;
            m_BtnLogin = _BtnLogin;
            m_PnlSrvrLogin = _PnlSrvrLogin;
            m_TabCtl = _TabCtl;
            m_MenuItemActions = _ConnectMenuItem;
            m_ButtonRefresh = _ButtonRefresh;
            m_MenuItemNameSort = _MenuItemNameSort;
            m_MenuItemStatusSort = _MenuItemStatusSort;
            m_MenuItemQualitySort = _MenuItemQualitySort;
            m_CheckBoxSounds = _CheckBoxSounds;
            m_CheckBoxTodayPlugIn = _CheckBoxTodayPlugIn;
            m_TelteRexMenu = _TelteRexMenu;            
            m_RightSoftKey = _RightSoftKey;
            m_LabelSrvrData = _LabelSrvrData;
            m_MenuItmWiFiOnOff = _MenuItmWiFiOnOff;
            m_MenuItmAutoManual = _MenuItmAutoManual;
            m_MenuItmSrvrLogin = _MenuItmSrvrLogin;
            m_MenuItmSrvrAccept = _MenuItmSrvrAccept;
            m_MenuItmRefresh = _MenuItmRefresh;
            m_MenuItmConnectAP = _MenuItmConnectAP;
            m_MenuItmEnterKeyAP = _MenuItmEnterKeyAP;
            m_InputPnl = _InputPnl;
            m_TurnOnStartUp = _TurnOnStartUp;
            m_PromptOnStartup = _PromptOnStartup;
            m_DoNothingOnStartup = _DoNothingOnStartup;
            m_ShowStrongAP = _ShowStrongAP;
            m_ShowFreeAP = _ShowFreeAP;
            m_RunTimeForm = _RunTimeForm;
            m_DlgFactory = _DlgFactory;
            
            // A later construction replaces this, so UnqInst, InputPnl and DlgFactory always
            // reflect the newest instance.
            m_UnqInst = this;

            m_TabCtl.SelectedIndex = (int)TelteRexTabs.SpotsTab;
            // With these texts, the login button reads "Cancel" and the accept button reads
            // "Login". SetCurrentOfflineUser then hides the login button, and SetConnectingAsText
            // later relabels it to Login or Logout.
            m_BtnLogin.Text = "Cancel";
            m_BtnAccept.Text = "Login";
            m_RightSoftKey.Text = Resources.Strings.Options;

            // Must come after m_LabelSrvrData and m_BtnLogin are assigned, because it writes
            // through both of them.
            SetCurrentOfflineUser();

            // The names are manifest resource names. If an image is not found, LoadImage leaves
            // the field null and logs nothing, so the matching icon property returns null.
            LoadImage(ref m_HomeTabIcon, "SolleRio.Images.home.png");
            LoadImage(ref m_SpotsTabIcon,"SolleRio.Images.spots.png");
            LoadImage(ref m_OptionsTabIcon, "SolleRio.Images.options.png");

            // The height changes by the gap between 294 and the working-area height. For a working
            // area of 268, it shrinks by 26. For 320, the difference is -26, so the height grows
            // by 26. At exactly 294 it is unchanged.
            m_SliderBtn.Height -= 294 - Screen.PrimaryScreen.WorkingArea.Height;

            Log.GUILog("TelteRexFormLogic started");
        }

        public static TelteRexFormLogic UnqInst
        {
            get { return m_UnqInst; }
        }
        public static IDialogFactory DlgFactory
        {
            get { return TelteRexFormLogic.m_DlgFactory; }
        }
        public static IInputPnl InputPnl
        {
            get { return TelteRexFormLogic.m_InputPnl; }
        }

        public System.Windows.Forms.Form RunTimeForm
        {
            get { return m_RunTimeForm; }
        }
        public Control ButtonRefresh
        {
            get { return m_ButtonRefresh; }
        }

        public ITabCtl TabCtl
        {
            get { return m_TabCtl; }
        }
        #region Property
        public PictureBox WorkBitMap
        {
            get { return m_WorkBitMap; }
        }
        public ImageList APImgList
        {
            get { return m_APImgList; }
        }
        public ImageList APLargeImgList
        {
            get { return m_APLargeImgList; }
        }
        public Control TotalAPsText
        {
            get { return m_TotalAPsText; }
        }
        public Control SignalText
        {
            get { return m_SignalText; }
        }
        public SPBtn SliderBtn
        {
            get { return m_SliderBtn; }
        }
        
        /// <summary>
        /// The setter measures the text with the label's font on a throwaway 1x1 bitmap, because
        /// MeasureString needs a Graphics. While the text is wider than the label, it drops the
        /// last character of the untruncated text and appends "...", then measures again. For
        /// example, "Connected to CafeNet" that overflows slightly can end up as "Connected to
        /// Cafe...". Text that fits is shown unchanged, with no ellipsis.
        /// </summary>
        public string StatusLabelText
        {
            get { return m_StatusLabel.Text; }
            set 
            {
                string tmpText = value;
                string origText = value;
                Bitmap tmpBmp = new Bitmap(1, 1);
                Graphics gr = System.Drawing.Graphics.FromImage(tmpBmp);
                SizeF siz = gr.MeasureString(tmpText, m_StatusLabel.Font);
                while (siz.Width > m_StatusLabel.Width)
                {
                    origText = origText.Substring(0,origText.Length - 1);
                    tmpText = origText + "...";
                    siz = gr.MeasureString(tmpText, m_StatusLabel.Font);
                }
                gr.Dispose();
                tmpBmp.Dispose();
                m_StatusLabel.Text = tmpText;            
            }
        }
        public PictureBox SpotIcon
        {
            get { return m_SpotIcon; }
        }
        public SPBtn AutoManualBtn
        {
            get { return m_AutoManualBtn; }
        }
        public SPBtn WiFiOnOffBtn
        {
            get { return m_WiFiOnOffBtn; }
        }
        public MenuItem MenuItemRepair
        {
            get { return m_MenuItemRepair; }
        }
        public SPBtn BtnAccept
        {
            get { return m_BtnAccept; }
        }
        public SPBtn BtnLogin
        {
            get { return m_BtnLogin; }
        }
        public TextBox TxtBxPswd
        {
            get { return m_TxtBxPswd; }
        }
        public TextBox TxtBxUser
        {
            get { return m_TxtBxUser; }
        }
        public Panel PnlSrvrLogin
        {
            get { return m_PnlSrvrLogin; }
        }
        public ListView APListView
        {
            get { return m_APListView; }
        }
        public MenuItem ShowStrongAP
        {
            get { return m_ShowStrongAP; }
        }
        public MenuItem ShowFreeAP
        {
            get { return m_ShowFreeAP; }
        }
        public Menu APListMenu
        {
            get { return m_APListMenu; }
        }
        public CheckBox CheckBoxGPS
        {
            get { return m_CheckBoxGPS; }
        }
        public MenuItem MenuItmConnectAP
        {
            get { return m_MenuItmConnectAP; }
        }
        public MenuItem MenuItmEnterKeyAP
        {
            get { return m_MenuItmEnterKeyAP; }
        }
        public MenuItem MenuItmWiFiOnOff
        {
            get { return m_MenuItmWiFiOnOff; }
        }
        public MenuItem MenuItmAutoManual
        {
            get { return m_MenuItmAutoManual; }
        }
        public Bitmap OptionsTabIcon
        {
            get { return m_OptionsTabIcon; }
        }
        public Bitmap SpotsTabIcon
        {
            get { return m_SpotsTabIcon; }
        }
        public Bitmap HomeTabIcon
        {
            get { return m_HomeTabIcon; }
        }
        public Label LabelSrvrData
        {
            get { return m_LabelSrvrData; }
        }
        #endregion Property
        #region Pulic nested enums
        /// <summary>
        /// The values are the tab control's page indexes. The constructor, GoTabRight, GoTabLeft,
        /// OnViewSpots and UpdateButtons all rely on the order 0, 1, 2.
        /// </summary>
        public enum TelteRexTabs:int
        {
            WiFiTab = 0,
            SpotsTab = 1,
            OptionsTab = 2
        };
        #endregion Pulic nested enums

        #endregion Public memebers

        #region IWifiEvents memebers
        /// <summary>
        /// Invoke runs the delegate on RunTimeForm's thread and waits until it finishes. Because
        /// the static lock is held meanwhile, callbacks from different engine threads run strictly
        /// one after another. Monitor is reentrant, so a nested call from the thread already
        /// holding the lock does not wait on it. The finally block releases the lock even when the
        /// handler throws.
        /// </summary>
        private void InnerInvoke(Delegate method, params object[] args)
        {
            Monitor.Enter(m_InvokeLockObj);
            try
            {
                this.Invoke(method, args);
            }
            finally
            {
                Monitor.Exit(m_InvokeLockObj);
            }
        }
        /// <summary>
        /// Each interface method below wraps its *Func in a delegate for InnerInvoke, so the state
        /// changes always happen on the form's thread, never on the engine thread that raised the
        /// event.
        /// </summary>
        public void ScanUpdated()
        {
            this.InnerInvoke(new NullParameterInvoker(() => { ScanUpdatedFunc(); }));
        }
        public void WiFiOff()
        {
            this.InnerInvoke(new NullParameterInvoker(() => { WiFiOffFunc(); }));
        }
        public void WiFiOn()
        {
            this.InnerInvoke(new NullParameterInvoker(() => { WiFiOnFunc(); }));
        }
        public void WiFiDisconnect()
        {
            this.InnerInvoke(new NullParameterInvoker(() => { WiFiDisconnectFunc(); }));
        }
        public void WiFiConnect()
        {
            this.InnerInvoke(new NullParameterInvoker(() => { WiFiConnectFunc(); }));
        }
        public void SeeOnlyCP()
        {
            this.InnerInvoke(new NullParameterInvoker(() => { SeeOnlyCPFunc(); }));
        }
        public void VersionUpdate(string updateFilePath)
        {
            // The lambda ignores its own parameter and uses the captured updateFilePath. The value
            // is still passed in args because Invoke must supply one argument per delegate
            // parameter. The SSID, login and topology callbacks below follow the same pattern.
            this.InnerInvoke(new StringParameterInvoker((string updatePath) => { VersionUpdateFunc(updateFilePath); }), updateFilePath);
        }
        public void CacheUpdated()
        {
        }
        public void ManualConnectDone()
        {
            this.InnerInvoke(new NullParameterInvoker(() => { ManualConnectDoneFunc(); }));
        }
        public void AutomaticConFailed()
        {
            this.InnerInvoke(new NullParameterInvoker(() => { AutomaticConFailedFunc(); }));
        }
        public void ActivSyncDetected()
        {
            // Unlike the other callbacks, this one calls straight into the Wi-Fi tab inside the
            // delegate, with no *Func method of its own.
            this.InnerInvoke(new NullParameterInvoker(() => { m_WiFiTab.ActivSyncDetectedFunc(); }));
        }
        public void SeekModeDone()
        {            
            this.InnerInvoke(new NullParameterInvoker(() => { SeekModeDoneFunc(); }));
        }
        public void ServiceTerminated()
        {                               
            this.InnerInvoke(new NullParameterInvoker(() => { ServiceTerminatedFunc(); }));
        }
        public void ServiceIsUp()
        {
        }
        public void TryingToConnect(string _SSID)
        {            
            this.InnerInvoke(new StringParameterInvoker(
                    
                (string s) => { TryingToConnectFunc(_SSID); })
                    , _SSID);            
        }
        public void ManualTryingToConnect(string _SSID)
        {            
            this.InnerInvoke(new StringParameterInvoker(
                (string s) => { ManualTryingToConnectFunc(_SSID); })
                         , _SSID);
        }
        public void WiFiAssociated(string _SSID)
        {
            this.InnerInvoke(new StringParameterInvoker(
                (string s) => { WiFiAssociatedFunc(_SSID); })
                         ,_SSID);            
        }
        public void VerifyingAP(string _SSID)
        {
            this.InnerInvoke(new StringParameterInvoker((string s) => { VerifyingAPFunc(_SSID); }), _SSID);
        }
        public void ManualVerifyingAP(string _SSID)
        {
            this.InnerInvoke(new StringParameterInvoker((string s) => { ManualVerifyingAPFunc(_SSID); })
                             ,_SSID);
        }
        public void ManualConFailed(string _SSID)
        {
            this.InnerInvoke(new StringParameterInvoker((string s) => { ManualConnectFailedFunc(_SSID); })                             
                             ,_SSID);
        }

        public void DisplayLog(string _Log, LogType _LogType)
        {
        }

        #endregion IWifiEvents memebers

        #region IServerEvents memebers
        /// <summary>
        /// Receives the outcome of registering with the server. ClientRegResFunc then shows either
        /// the "Connecting as" text or the offline text.
        /// </summary>
        public void ClientRegRes(bool _Success)
        {
            this.InnerInvoke(new ClientRegResInvoker(

                (bool success) => {ClientRegResFunc(_Success); })
                    , _Success);
        }
        public void LoginRes(ECStatus _ECStatus)
        {
            this.InnerInvoke(new SrvLoginResInvoker(

                (ECStatus state) => { SrvrLoginResFunc(_ECStatus); })
                    , _ECStatus);
        }
        public void TopologyRes(short _NumUsrsOnSpot)
        {
            this.InnerInvoke(new SrvTopologyResInvoker(

                 (short usrsOnSpot) => { SrvTopologyResFunc(_NumUsrsOnSpot); })
                    , _NumUsrsOnSpot);
        }
        #endregion IServerEvents memebers

        /// <summary>
        /// The spots list is refreshed first, because the Wi-Fi tab's totals are computed from
        /// m_SpotsTab.SpotsList.
        /// </summary>
        private void ScanUpdatedFunc()
        {
            Log.GUILog("ScanUpdatedFunc strtd");
            m_SpotsTab.Update();
            m_WiFiTab.UpdateTotals(m_SpotsTab.SpotsList);
        }

        /// <summary>
        /// Marks the connection attempt in two places: the Wi-Fi tab's state and the row for that
        /// SSID, which gets the Connecting text.
        /// </summary>
        private void TryingToConnectFunc(string _SSID)
        {
            m_WiFiTab.TryingToConnectState(_SSID);
            m_SpotsTab.UpdateStatus(_SSID, Resources.Strings.Connecting, true);
        }

        /// <summary>
        /// Manual attempts are shown exactly like automatic ones.
        /// </summary>
        private void ManualTryingToConnectFunc(string _SSID)
        {
            TryingToConnectFunc(_SSID);
        }

        private void VerifyingAPFunc(string _SSID)
        {
            m_WiFiTab.VerifyingState(_SSID);
            m_SpotsTab.UpdateStatus(_SSID, Resources.Strings.Verifying, true);
        }

        /// <summary>
        /// When the engine reports its termination, the whole application is closed through OnQuit.
        /// </summary>
        private void ServiceTerminatedFunc()
        {                                
            OnQuit(null, EventArgs.Empty);
        }

        private void ServiceIsUpFunc()
        {
            ScanUpdatedFunc();
        }

        /// <summary>
        /// A failed manual connection is first shown as a disconnect, then a notification naming
        /// the SSID is raised.
        /// </summary>
        private void ManualConnectFailedFunc(string _SSID)
        {
            WiFiDisconnectFunc();
            GUINative.ShowBadConnectNotif(_SSID);
        }

        /// <summary>
        /// An automatic failure raises only a notification; the tabs are left as they are.
        /// </summary>
        private void AutomaticConFailedFunc()
        {
            GUINative.ShowAutoFailConnect();
        }
        private void SeeOnlyCPFunc()
        {
            m_WiFiTab.NotifyAboutCPs();
        }

        private void VersionUpdateFunc(string updateFilePath)
        {
            m_WiFiTab.NotifyVersionUpdate(updateFilePath);
        }
        private void ManualVerifyingAPFunc(string _SSID)
        {
            m_SpotsTab.SpotsList.Find(_SSID);
            m_WiFiTab.VerifyingState(_SSID);
            m_SpotsTab.UpdateStatus(_SSID, Resources.Strings.Verifying, true);
        }

        /// <summary>
        /// Reloads the spots list, then recomputes the Wi-Fi tab's AP status from that fresh list.
        /// </summary>
        private void ManualConnectDoneFunc()
        {
            m_SpotsTab.Update();
            m_WiFiTab.UpdateAPStatus(m_SpotsTab.SpotsList);
        }

        private void WiFiAssociatedFunc(string _SSID)
        {
            m_WiFiTab.AssociatedState(_SSID);
        }

        private void SeekModeDoneFunc()
        {
            m_WiFiTab.UpdateWiFiOffState();
        }

        /// <summary>
        /// Marks the AP as disconnected in the spots list before the Wi-Fi tab reads its status
        /// from that list.
        /// </summary>
        private void WiFiDisconnectFunc()
        {
            m_SpotsTab.APDisconnected();
            m_WiFiTab.UpdateAPStatus(m_SpotsTab.SpotsList);
        }

        private void WiFiOffFunc()
        {
            m_WiFiTab.SetWifiOffState();
        }
        private void WiFiOnFunc()
        {
            m_WiFiTab.SetWifiOnState();
        }

        /// <summary>
        /// Removes any shown notifications before recording the connection, then updates the status
        /// from the spots list.
        /// </summary>
        private void WiFiConnectFunc()
        {
            GUINative.RemoveAllNotifications();
            m_SpotsTab.APConnected();
            m_WiFiTab.UpdateAPStatus(m_SpotsTab.SpotsList);
        }

        /// <summary>
        /// Reloads the user from storage on every call. A guest is shown as "Guest" with the button
        /// labelled Login. A named user is shown by name with the button labelled Logout. Either
        /// way the button is made visible.
        /// </summary>
        private void SetConnectingAsText()
        {
            User.Load();
            string user = "";
            if (User.IsGuest)
            {
                user = "Guest";
                BtnLogin.Text = "Login";
            }
            else
            {
                user = User.CurrUserName;
                BtnLogin.Text = "Logout";
            }
            m_LabelSrvrData.Text = string.Format("Connecting as {0}", user);
            BtnLogin.Visible = true;
        }

        /// <summary>
        /// Builds the offline text from the same user lookup as SetConnectingAsText, but hides the
        /// login button, since no server session exists yet.
        /// </summary>
        private void SetCurrentOfflineUser()
        {
            User.Load();
            string user = "";
            if (User.IsGuest)
            {
                user = "Guest";
            }
            else
            {
                user = User.CurrUserName;
            }
            m_LabelSrvrData.Text = string.Format("{0} {1}\r\nConnection to TelteRex servers will be attempted once internet will be available.", Resources.Strings.ServerOffline, user);
            BtnLogin.Visible = false;
        }

        /// <summary>
        /// A successful registration moves the label to the connecting text. A failed one falls
        /// back to the offline text.
        /// </summary>
        private void ClientRegResFunc(bool _Success)
        {
            if (_Success)
            {
                SetConnectingAsText();
            }
            else
            {
                SetCurrentOfflineUser();
            }
        }
        /// <summary>
        /// On success the label shows the user, or a guest greeting. On a rejected login, a warning
        /// is shown, a guest login is requested and the connecting text returns. Any other status
        /// just shows the connecting text.
        /// </summary>
        private void SrvrLoginResFunc(ECStatus state)
        {
            switch (state)
            {
                case ECStatus.STATUS_OK:
                    if (User.IsGuest)
                    {
                        m_LabelSrvrData.Text = "Welcome Guest";
                    }
                    else
                    {
                        m_LabelSrvrData.Text = User.CurrUserName;
                    }
                    break;
                case ECStatus.STATUS_FAIL:
                    MsgBox.Warn(Resources.Strings.WrongUsrPass);
                    ServiceNotifier.GuestLoginToServer();                
                    SetConnectingAsText();
                    break;
                default:
                    SetConnectingAsText();
                    break;
            }
            // Tag keeps the base text so SrvTopologyResFunc can rebuild the label from it. Without
            // this, each topology update would append its count onto the previous one.
            m_LabelSrvrData.Tag = m_LabelSrvrData.Text;
        }

        /// <summary>
        /// Example: with Tag "Welcome Guest" and 4 users, the label reads "Welcome Guest, 4 Users
        /// on spot". Any count of 1 or less, including 0 or negative values, reads "1 User on
        /// spot". If no login result has set Tag yet, string.Format renders it as empty, giving ",
        /// 1 User on spot".
        /// </summary>
        private void SrvTopologyResFunc(short _NumUsrsOnSpot)
        {
            if (_NumUsrsOnSpot <= 1)
            {
                m_LabelSrvrData.Text = string.Format("{0}, 1 User on spot", m_LabelSrvrData.Tag);
            }
            else
            {
                m_LabelSrvrData.Text = string.Format("{0}, {1} Users on spot", m_LabelSrvrData.Tag, _NumUsrsOnSpot);
            }
        }
        /// <summary>
        /// Reads every stored option into the controls and tabs. It runs once during startup,
        /// before the tabs' FormLoading.
        /// </summary>
        public void LoadOptions()
        {
            RegKey key = new RegKey();
            try
            {
                Microsoft.Win32.RegistryKey todayKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Today\\Items\\TelteRex");
                // Set before Checked changes, so the CheckStateChanged handler sees a non-null Tag
                // and returns without writing to the registry.
                m_CheckBoxTodayPlugIn.Tag = 0;
                // If the Today key is missing, OpenSubKey returns null and the call throws. If the
                // value is stored as something other than an int, the cast throws. In both cases
                // the catch logs the error and the box keeps its current state.
                m_CheckBoxTodayPlugIn.Checked = ((int)todayKey.GetValue("Enabled", 0) == 1);
                todayKey.Close();
            }
            catch(Exception e)
            {
                Util.Log.EngineLog("!*err:{0}",e.Message);
            }
            // Cleared after the try block, even on failure, so later clicks by the user are
            // written to the registry again.
            m_CheckBoxTodayPlugIn.Tag = null;
            m_TurnOnStartUp.Checked = key.GetBool("TurnOnStartup", false);
            m_PromptOnStartup.Checked = key.GetBool("PromptOnStartup", false);
            // The three startup choices exclude each other: do-nothing is checked when neither
            // stored flag is.
            m_DoNothingOnStartup.Checked = !m_TurnOnStartUp.Checked && !m_PromptOnStartup.Checked;
            m_CheckBoxSounds.Checked = key.GetBool("DisableSounds", false);
            // With no stored value, the power mode defaults to DefaultMode.
            m_WiFiTab.PowerOperMode = (WiFiTab.ModeOfOperation)key.GetInt("PowerMode", (int)WiFiTab.ModeOfOperation.DefaultMode);
            m_ShowStrongAP.Checked = key.GetBool("ShowStongAP", false);
            m_ShowFreeAP.Checked = key.GetBool("ShowFreeAP", false);
            m_SpotsTab.SortDown = key.GetBool("SortOrder", false);
            // The stored int is cast through byte, so only its low eight bits survive. A value
            // that matches none of the three cases below leaves every sort menu item unticked.
            m_SpotsTab.SortType = (APList.SortType)(byte)key.GetInt("SortType", (int)APList.SortType.SortByType);
            switch (m_SpotsTab.SortType)
            {
                case APList.SortType.SortByName:
                    SetSortMenuItem(m_MenuItemNameSort);
                    break;
                case APList.SortType.SortByType:
                    SetSortMenuItem(m_MenuItemStatusSort);
                    break;
                case APList.SortType.SortByQuality:
                    SetSortMenuItem(m_MenuItemQualitySort);
                    break;
            }
            key.Close();
            SetSounds();
        }

        /// <summary>
        /// Appends the suffix to whatever text the item already has, without resetting it first. A
        /// second call on the same item would therefore add a second suffix. OnSort avoids this by
        /// resetting the labels before appending.
        /// </summary>
        private void SetSortMenuItem(MenuItem _MenuItem)
        {
            _MenuItem.Checked = true;
            if (m_SpotsTab.SortDown)
            {
                _MenuItem.Text += Resources.Strings.Asc;
            }
            else
            {
                _MenuItem.Text += Resources.Strings.Desc;
            }
        }
        /// <summary>
        /// Writes the display and startup options, but not the power mode, which SavePowerOptions
        /// stores, nor the Today flag, which is written as soon as it changes. It then reapplies
        /// the sound setting and asks the service to reload its parameters, so both pick up the new
        /// values.
        /// </summary>
        public void SaveOptions()
        {
            RegKey key = new RegKey();
            key.Set("TurnOnStartup", m_TurnOnStartUp.Checked);
            key.Set("PromptOnStartup", m_PromptOnStartup.Checked);
            key.Set("DisableSounds", m_CheckBoxSounds.Checked);
            key.Set("ShowStongAP", m_ShowStrongAP.Checked);
            key.Set("ShowFreeAP", m_ShowFreeAP.Checked);
            key.Set("SortOrder", m_SpotsTab.SortDown);
            key.Set("SortType", (int)m_SpotsTab.SortType);
            key.Close();   
            SetSounds();
            ServiceNotifier.ReloadParams();
        }

        /// <summary>
        /// The notifications (the GUI's and win.dll's) play their sound only with sounds enabled.
        /// </summary>
        private void SetSounds()
        {
            RegKey key = new RegKey();
            // DisableSounds holds the "Enable sounds" box's ticked state: set means sounds on.
            bool silent = !key.GetBool(Globals.RegDisableSounds, false);
            key.Close();
            CalnoLia.Notification.TelterexNotification.Silent = silent;
            GUINative.SetNotifSilent(silent);
        }

        /// <summary>
        /// Kept separate from SaveOptions, so a power-mode change reaches the service without
        /// rewriting the other options.
        /// </summary>
        public void SavePowerOptions()
        {
            RegKey key = new RegKey();
            key.Set("PowerMode", (int)m_WiFiTab.PowerOperMode);
            key.Close();
            ServiceNotifier.ReloadParams();
        }    

        /// <summary>
        /// Resets all three labels and ticks first, so only the chosen item ends up ticked and
        /// carrying a suffix. The suffix is read after Sort runs, so it reflects the order the sort
        /// left in SortDown.
        /// </summary>
        public void OnSort(object sender, EventArgs e)
        {
            MenuItem _SortItem = sender as MenuItem;
            m_MenuItemNameSort.Text = Resources.Strings.Name;            
            m_MenuItemStatusSort.Text = Resources.Strings.Status;            
            m_MenuItemQualitySort.Text = Resources.Strings.Quality;
            m_MenuItemNameSort.Checked = false;
            m_MenuItemStatusSort.Checked = false;
            m_MenuItemQualitySort.Checked = false;

            _SortItem.Checked = true;

            if (_SortItem.Equals(m_MenuItemNameSort))
            {
                m_SpotsTab.Sort(APList.SortType.SortByName);
            }
            else if (_SortItem.Equals(m_MenuItemStatusSort))
            {
                m_SpotsTab.Sort(APList.SortType.SortByType);
            }
            else if (_SortItem.Equals(m_MenuItemQualitySort))
            {
                m_SpotsTab.Sort(APList.SortType.SortByQuality);
            }
            if (m_SpotsTab.SortDown)
            {
                _SortItem.Text += Resources.Strings.Asc;
            }
            else
            {
                _SortItem.Text += Resources.Strings.Desc;
            }
        }

        /// <summary>
        /// Asks the service to quit before closing the form. OnClose below only closes the form,
        /// without calling QuitService.
        /// </summary>
        public void OnQuit(object sender, System.EventArgs e)
        {
            ServiceNotifier.QuitService();
            RunTimeForm.DialogResult = DialogResult.OK;
            RunTimeForm.Close();            
        }
        public void OnClose(object sender, System.EventArgs e)
        {
            RunTimeForm.DialogResult = DialogResult.OK;
            RunTimeForm.Close();                       
        }

        public void OnEnterKey()
        {
            m_SpotsTab.EnterKey();
        }

        /// <summary>
        /// Any sender other than ShowStrongAP toggles ShowFreeAP. Update then reapplies the filters
        /// to the list. The ticks are stored in the registry only by SaveOptions.
        /// </summary>
        public void OnAPListFilter(object sender, System.EventArgs e)
        {
            if (sender.Equals(ShowStrongAP))
            {
                ShowStrongAP.Checked = !ShowStrongAP.Checked;
            }
            else
            { 
                ShowFreeAP.Checked = !ShowFreeAP.Checked;
            }
            m_SpotsTab.Update();                    
        }
        /// <summary>
        /// The dialog comes from the injected factory, is shown modally over the main form, and is
        /// disposed once it returns.
        /// </summary>
        public void OnAbout(object sender, EventArgs e)
        {
            IAboutDlg aboutDlg = DlgFactory.GetNewAboutDlg();
            aboutDlg.Owner = RunTimeForm;
            aboutDlg.ShowDialog();
            aboutDlg.Dispose();
        }

        public void OnRepair(object sender, EventArgs e)
        {
            ServiceNotifier.RepairWiFi();
        }

        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Q && e.Control)
            {// the Ctrl+Q cause closing the application
                // Disables the input panel before quitting, the same as StartTelteRexMobile does
                // at startup.
                InputPnl.Enabled = false;
                OnQuit(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Example: with an input panel 80 high and a tab control 268 high, showing the panel
        /// shrinks the tab control to 188, and hiding it restores 268. m_NormalSize prevents a
        /// second shrink or grow if the same state is reported twice in a row.
        /// </summary>
        public void OnSipShowing(object sender, EventArgs e)
        {
            if (InputPnl.Enabled)
            {
                if (m_NormalSize)
                {
                    m_NormalSize = false;
                    TabCtl.Height -= InputPnl.Bounds.Height;
                }
            }
            else
            {
                if (!m_NormalSize)
                {
                    m_NormalSize = true;
                    TabCtl.Height += InputPnl.Bounds.Height;
                }
            }
        }

        public void OnTabChanged()
        {
            UpdateButtons();
        }

        public void OnConnect()
        {
            m_SpotsTab.QuickMenu();
        }
        
        public void OnViewSpots(object sender, EventArgs e)
        {
            TabCtl.SelectedIndex = (int)TelteRexTabs.SpotsTab;
        }

        /// <summary>
        /// Without a Wi-Fi card, closing skips CloseTelteRex, so the engine stop and notification
        /// cleanup are not run from here.
        /// </summary>
        public void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ServiceQuery.HasWiFiCard)
            {
                CloseTelteRex();
            }
        }        
        public void UpdateButtons()
        {            
            // Indexes are read as TelteRexTabs. Any index other than 0 or 1 is treated as the
            // options tab.
            switch((TelteRexTabs)TabCtl.SelectedIndex)
            {
                case TelteRexTabs.WiFiTab:
                    m_WiFiOnOffBtn.Focus();
                    break;
                case TelteRexTabs.SpotsTab:
                    APListView.Focus();

                    // The list's selection handling runs only when the list has items and Wi-Fi is
                    // on. An empty list or a radio that is off leaves it untouched.
                    if ((APListView.Items.Count > 0)&&(ServiceQuery.WiFiIsOn))
                    {
                        m_SpotsTab.APListSelChanged();
                    }
                    break;
                default:
                    m_CheckBoxSounds.Focus();
                    break;           
            }            
        }

        public void SliderPowerValueChanged(int powerMode)
        {
            m_WiFiTab.SliderPowerValueChanged(powerMode);
        }

        /// <summary>
        /// Delegates to the runtime form's Invoke, which runs the delegate on the UI thread and
        /// blocks the caller until it finishes. InnerInvoke relies on this blocking behaviour.
        /// </summary>
        public object Invoke(Delegate method, params object[] args)
        {
            return this.RunTimeForm.Invoke(method,args);
        }

        public void GoTabRight()
        {
            // The tabs wrap around: from index 2 this goes to 0. This assumes exactly the three
            // tabs in TelteRexTabs.
            if (m_TabCtl.SelectedIndex < (int)TelteRexTabs.OptionsTab)
            {
                ++m_TabCtl.SelectedIndex;
            }
            else
            {
                m_TabCtl.SelectedIndex = (int)TelteRexTabs.WiFiTab;
            }
        }

        /// <summary>
        /// Wraps the other way: from index 0 it jumps to the options tab at index 2.
        /// </summary>
        public void GoTabLeft()
        {
            if (m_TabCtl.SelectedIndex > (int)TelteRexTabs.WiFiTab)
            {
                --m_TabCtl.SelectedIndex;
            }
            else
            {
                m_TabCtl.SelectedIndex = (int)TelteRexTabs.OptionsTab;
            }
        }

        /// <summary>
        /// Recurses into every child when nested is true. Each SPBtn child is handled after its own
        /// subtree has been recolored, so its silver panels and transparent icon replace the common
        /// color just applied to it. The control passed in is never given this SPBtn treatment
        /// itself, and with nested false only that control changes.
        /// </summary>
        public static void SetControlToCommonBackColor(Control ctrl, bool nested)
        {
            ctrl.BackColor = TelteRexFormLogic.CommonBkColor;
            if (nested)
            {
                foreach (Control ctrlChild in ctrl.Controls)
                {
                    SetControlToCommonBackColor(ctrlChild, nested);
                    SPBtn spBtn = ctrlChild as SPBtn;
                    if (spBtn != null)
                    {
                        spBtn.PanelsColor = Color.Silver;
                        spBtn.PicBxIcon.BackColor = Color.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Looks for the resource first in the executing assembly, and if it is not found there, in
        /// the assembly loaded by the name SolleRio. If neither has it, or an error occurs, the ref
        /// bitmap is left as it was and only errors are logged. The finally block closes whichever
        /// stream was opened last.
        /// </summary>
        public static void LoadImage(ref Bitmap _Bitmap, string _ImageName)
        {
            Assembly _ImgAssem;
            Stream _ImgStream = null;
            try
            {
                _ImgAssem = Assembly.GetExecutingAssembly();
                _ImgStream = _ImgAssem.GetManifestResourceStream(_ImageName);
                if (_ImgStream != null)
                {
                    _Bitmap = new Bitmap(_ImgStream);
                }
                else
                {
                    _ImgAssem = Assembly.Load("SolleRio");
                    if (_ImgAssem != null)
                    {
                        _ImgStream = _ImgAssem.GetManifestResourceStream(_ImageName);
                        if (_ImgStream != null)
                        {
                            _Bitmap = new Bitmap(_ImgStream);
                        }                                                
                    }                    
                }                
            }
            catch (Exception e)
            {
                Util.Log.GUILog("!*{0}", e.Message);
            }
            finally
            {
                if (_ImgStream != null)
                {
                    _ImgStream.Close();
                }
            }
        }
    }
}
