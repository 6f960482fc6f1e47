/*
 * Builds the phone's main window around three tab pages (home, spots, options) and hands nearly
 * all behaviour to a TelteRexFormLogic instance, which gets the controls and menu items it drives
 * when it is constructed. The constructor creates the form logic and lets it load its state. It
 * then adds the tabs, opens on the spots tab, and only after that wires the event handlers, so the
 * first tab selection raises none of them. Most handlers just forward to the form logic. The form
 * itself keeps both soft-key menus in step with the selected tab, copies the Connect and Enter Key
 * items into a Pocket PC context menu, and tracks the power level set with the slider.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using SolleRio;
using SolleRio.Resources;

using CalnoLia.Interfaces;
using CalnoLia.SPControls;
using CalnoLia;
using Util;

namespace PelnoDor
{
    public partial class TelteRexSmrtPhnFrm : Form
    {
        /// <summary>
        /// Tab menu items in the order home, spots, options. A position in this list is compared
        /// with the tab control's SelectedIndex, so the order has to match the integer values the
        /// tabs are added with.
        /// </summary>
        private List<MenuItem> m_TabsMenusLst;
        /// <summary>
        /// Gets every control listed in the constructor and does the real work for nearly all
        /// handlers.
        /// </summary>
        private TelteRexFormLogic m_FormLogic;
        private ImageList m_APImgList;
        private ImageList m_APLargeImgList;
        /// <summary>
        /// Starts as a MainMenu passed to the form logic. On Pocket PC it is replaced by a context
        /// menu attached to the access point list.
        /// </summary>
        private Menu m_APListMenu;
        private SmrtPhnInputPnl m_InputPanel;
        private Label m_MenuItmRefresh_Label;
        /// <summary>
        /// Context menu entries, created only on Pocket PC and null elsewhere. On other platforms
        /// the popup handler that reads them is never attached.
        /// </summary>
        private MenuItem m_CntxtMenuItmConnect;
        private MenuItem m_CntxtMenuItmEnterKey;

        /// <summary>
        /// Power level in the range 0..2, changed by the slider keys and taps.
        /// </summary>
        int m_PwrMode = 1;

        public TelteRexSmrtPhnFrm()
        {
            InitializeComponent();

            TelteRexFormLogic.SetControlToCommonBackColor(m_HomeTb, true);
            TelteRexFormLogic.SetControlToCommonBackColor(m_SpotsTb, true);
            TelteRexFormLogic.SetControlToCommonBackColor(m_OptionsTb, true);

            // Filled in tab-index order, so list index i is the menu item for tab i.
            m_TabsMenusLst = new List<MenuItem>();
            m_TabsMenusLst.Add(m_MenuItmHomeTab);
            m_TabsMenusLst.Add(m_MenuItmSpotsTab);
            m_TabsMenusLst.Add(m_MenuItmOptionsTab);

            m_MenuItmHomeTab.Click += new EventHandler(MenuItmTab_Click);
            m_MenuItmSpotsTab.Click += new EventHandler(MenuItmTab_Click);
            m_MenuItmOptionsTab.Click += new EventHandler(MenuItmTab_Click);

            m_APImgList = new ImageList();
            m_APLargeImgList = new ImageList();
            m_InputPanel = new SmrtPhnInputPnl();
            m_MenuItmRefresh_Label = new Label();

            m_APListMenu = new MainMenu();
      
            // The form logic gets controls from all three tabs, the status strip, both soft-key
            // menus, the startup radio buttons, a dialog factory and the form itself. It has to
            // exist before InitializeForm and before any handler is attached, since every handler
            // calls it.
            m_FormLogic = new TelteRexFormLogic
                (m_APListMenu,
                m_HomeTb.PictureBoxWorkBitMap,
                m_HomeTb.LabelTotalAP,
                m_HomeTb.LabelSignal, 
                m_LabelStatus, m_PicBoxSpotIcon, 
                m_HomeTb.SliderBtn, 
                m_HomeTb.WiFiOnOffBtn,
                m_MenuItemRepair, 
                m_APImgList, 
                m_SpotsTb.APListView, 
                m_OptionsTb.CheckBoxGPS, 
                m_APLargeImgList, 
                m_HomeTb.AutoManualBtn,
                m_HomeTb.TxtBxPswd, 
                m_HomeTb.TxtBxUser, 
                m_HomeTb.LblAccept, 
                m_HomeTb.LblLogin,                 
                m_HomeTb.PnlSrvrLogin,
                m_TabCtlMain,
                m_MenuItemActions,                 
                m_MenuItmRefresh_Label,
                m_MenuItemNameSort, m_MenuItemStatusSort, m_MenuItemQualitySort,
                m_OptionsTb.CheckBoxSounds,
                m_OptionsTb.CheckBoxTodayPlugIn,
                m_mainMenuTelteRex, 
                m_RightSoftKey,
                m_HomeTb.LabelSrvrData,
                m_MenuItmWiFiOnOff,
                m_MenuItmAutoManual,
                m_MenuItmSrvrLogin,
                m_MenuItmSrvrAccept,
                m_MenuItmRefresh,
                m_MenuItemConnectAP,
                m_MenuItemEnterKey,
                m_InputPanel,
                m_OptionsTb.RdBtnTurnWiFiOn, m_OptionsTb.RdBtnAskConfirm, m_OptionsTb.RdBtnDoNothing,
                m_MenuItemStrongAP, m_MenuItemFreeAP,
                new SmrtPhnDlgFactory(),
                this);

            
            // Tab icons are read from TelteRexFormLogic.UnqInst below, so this must run before the
            // tabs are added.
            m_FormLogic.InitializeForm();
            // The slider keys step on from the level the options were loaded with.
            m_PwrMode = (int)m_FormLogic.m_WiFiTab.PowerOperMode;

            //  Initialize the tabs.
            m_TabCtlMain.AddTab((int)TelteRexFormLogic.TelteRexTabs.WiFiTab, Strings.Home, TelteRexFormLogic.UnqInst.HomeTabIcon, m_HomeTb);
            m_TabCtlMain.AddTab((int)TelteRexFormLogic.TelteRexTabs.SpotsTab, Strings.Spots, TelteRexFormLogic.UnqInst.SpotsTabIcon, m_SpotsTb);
            m_TabCtlMain.AddTab((int)TelteRexFormLogic.TelteRexTabs.OptionsTab, Strings.Settings, TelteRexFormLogic.UnqInst.OptionsTabIcon, m_OptionsTb);

            // Only the spots page starts visible. This matches the designer, where Spots View is
            // already checked and the right soft key already holds the Sort By and Show Only
            // entries that BuildRightSoftKey adds for the spots tab.
            m_HomeTb.Visible = false;
            m_OptionsTb.Visible = false;
            m_SpotsTb.Visible = true;
            // Set before SetEventsHandlers runs, so m_TabCtlMain_SelectedIndexChanged does not
            // handle this first selection. For that reason BuildActionMenu is called directly
            // below to give the left soft key its spots layout.
            m_TabCtlMain.SelectedIndex = (int)TelteRexFormLogic.TelteRexTabs.SpotsTab;

            SetEventsHandlers();

            BuildActionMenu();

            // Pocket PC extras are added last, once the list view and the menu items they copy
            // from exist.
            PPCSpecialCode();
        }

        /// <summary>
        /// Adds the parts used only on Pocket PC: a context menu on the access point list and the
        /// Today plug-in option, which stays hidden elsewhere.
        /// </summary>
        private void PPCSpecialCode()
        {
            #region PocketPC specific code
            if (PlatformDetector.IsPocketPC())
            {
                m_APListMenu = new ContextMenu();
                (m_APListMenu as ContextMenu).Popup += new EventHandler(m_APListMenu_Popup);

                // With the menu attached to the list view, a tap-and-hold on the list opens these
                // two entries.
                m_SpotsTb.APListView.ContextMenu = (m_APListMenu as ContextMenu);

                m_CntxtMenuItmConnect = new MenuItem();
                m_CntxtMenuItmEnterKey = new MenuItem();

                m_APListMenu.MenuItems.Add(m_CntxtMenuItmConnect);
                m_APListMenu.MenuItems.Add(m_CntxtMenuItmEnterKey);

                m_CntxtMenuItmConnect.Click += new EventHandler(m_CntxtMenuItmConnect_Click);
                m_CntxtMenuItmEnterKey.Click += new EventHandler(m_CntxtMenuItmEnterKey_Click);

                m_OptionsTb.CheckBoxTodayPlugIn.Visible = true;
            }
            #endregion
        }

        /// <summary>
        /// Copies text and enabled state from the main-menu Connect and Enter Key items each time
        /// the menu opens. The context entries then show whatever the form logic last set on those
        /// items, without the form logic having to update them.
        /// </summary>
        private void m_APListMenu_Popup(object sender, EventArgs e)
        {
            m_CntxtMenuItmConnect.Text = m_MenuItemConnectAP.Text;
            m_CntxtMenuItmConnect.Enabled = m_MenuItemConnectAP.Enabled;
            m_CntxtMenuItmEnterKey.Text = m_MenuItemEnterKey.Text;
            m_CntxtMenuItmEnterKey.Enabled = m_MenuItemEnterKey.Enabled;
        }

        /// <summary>
        /// Both context entries call the same form logic methods as their main-menu counterparts.
        /// </summary>
        private void m_CntxtMenuItmEnterKey_Click(object sender, EventArgs e)
        {
            m_FormLogic.OnEnterKey();
        }

        private void m_CntxtMenuItmConnect_Click(object sender, EventArgs e)
        {
            m_FormLogic.OnConnect();
        }

        /// <summary>
        /// Only selects the tab. Check marks and soft-key menus are updated in
        /// m_TabCtlMain_SelectedIndexChanged.
        /// </summary>
        private void MenuItmTab_Click(object sender, EventArgs e)
        {
            if (sender == m_MenuItmHomeTab) m_TabCtlMain.SelectedIndex = (int)TelteRexFormLogic.TelteRexTabs.WiFiTab;
            else if (sender == m_MenuItmSpotsTab) m_TabCtlMain.SelectedIndex = (int)TelteRexFormLogic.TelteRexTabs.SpotsTab;
            else if (sender == m_MenuItmOptionsTab) m_TabCtlMain.SelectedIndex = (int)TelteRexFormLogic.TelteRexTabs.OptionsTab;
        }

        /// <summary>
        /// Checks only the tab menu item whose list position equals idx and clears the others. With
        /// idx 1, only Spots View stays checked; with an idx outside 0..2, all three are cleared.
        /// </summary>
        private void m_TabCtlMain_SelectedIdxChangedEvnt(int idx)
        {
            for (int i = 0; i < m_TabsMenusLst.Count; i++)
            {
                if (i == idx) m_TabsMenusLst[i].Checked = true;
                else m_TabsMenusLst[i].Checked = false;
            }
        }

        #region Events Handlers

        /// <summary>
        /// Attaches every control and menu handler. The constructor calls it once, after the tabs
        /// are set up; calling it again would make each handler run twice per event.
        /// </summary>
        private void SetEventsHandlers()
        {
            // "Home Tab" Elements
            m_HomeTb.WiFiOnOffBtn.Clicked += new EventHandler(WiFiOnOff_Click);
            m_HomeTb.AutoManualBtn.Clicked += new EventHandler(AutoManual_Click);
            // Both startup radio buttons report to one handler, which reads the chosen option from
            // the form logic. CheckedChanged: Mono raises CheckStateChanged only for a click, not
            // when the options tab sets Checked.
            m_OptionsTb.RdBtnAskConfirm.CheckedChanged += new EventHandler(OnRadioBtnStrtup_Click);
            // The user and password boxes share focus and text handlers. None of them passes the
            // sender on, so the form logic is not told which box changed.
            m_HomeTb.TxtBxPswd.GotFocus += new EventHandler(UserOrPswdTextBox_GotFocus);
            m_HomeTb.TxtBxPswd.LostFocus += new EventHandler(UserOrPswdTextBox_LostFocus);
            m_HomeTb.TxtBxPswd.TextChanged += new EventHandler(UserOrPswdTextBox_TextChanged);
            m_HomeTb.TxtBxUser.TextChanged += new EventHandler(UserOrPswdTextBox_TextChanged);
            m_HomeTb.TxtBxUser.LostFocus+= new EventHandler(UserOrPswdTextBox_LostFocus);
            m_HomeTb.TxtBxUser.GotFocus += new EventHandler(UserOrPswdTextBox_GotFocus);


            // "Options Tab" Elements
            m_OptionsTb.RdBtnTurnWiFiOn.CheckedChanged += new EventHandler(OnRadioBtnStrtup_Click);
            m_OptionsTb.CheckBoxGPS.CheckStateChanged += new EventHandler(m_CheckBoxGPS_CheckStateChanged);
            m_OptionsTb.CheckBoxSounds.CheckStateChanged += new EventHandler(m_CheckBoxSounds_CheckStateChanged);
                                    
            // Menu Items            
            m_MenuItmWiFiOnOff.Click += new EventHandler(WiFiOnOff_Click);
            m_MenuItmAutoManual.Click += new EventHandler(AutoManual_Click);
            m_MenuItmSrvrLogin.Click += new EventHandler(Login_Click);
            m_MenuItmSrvrAccept.Click += new EventHandler(Accept_Click);
            m_MenuItmRefresh.Click += new EventHandler(Refresh_Click);
            // A click on the top-level Actions item itself also runs Connect.
            m_MenuItemActions.Click += new EventHandler(OnConnect);
            
            m_MenuItemQuit.Click += new EventHandler(OnQuit);
            
            m_MenuItemClose.Click += new EventHandler(OnClose);
            m_MenuItemAbout.Click += new EventHandler(OnAbout);
            m_menuItemInvite.Click += new EventHandler(m_menuItemInvite_Click);
            m_MenuItemRepair.Click += new EventHandler(OnRepair);
            
            // "Show Only" submenu elements
            m_MenuItemStrongAP.Click += new EventHandler(OnAPListFilter);
            // Both filter items share OnAPListFilter and pass themselves on as sender.
            m_MenuItemFreeAP.Click += new EventHandler(OnAPListFilter);
            
            // "Sort By" submenu elements
            m_MenuItemStatusSort.Click += new EventHandler(OnSort);
            m_MenuItemQualitySort.Click += new EventHandler(OnSort);
            m_MenuItemNameSort.Click += new EventHandler(OnSort);

            // SpotsTab Element
            m_SpotsTb.APListView.ColumnClick += new ColumnClickEventHandler(OnSort);

            // Form stuff         
            this.Closing += new System.ComponentModel.CancelEventHandler(TelteRexSmrtPhnFrm_Closing);
            // Form-wide keys go to the form logic. The list view and the slider have their own
            // KeyDown handlers below.
            this.KeyDown += new KeyEventHandler(TelteRexSmrtPhnFrm_KeyDown);
           
            m_SpotsTb.APListView.KeyDown += new KeyEventHandler(APListView_KeyDown);

            m_HomeTb.SliderBtn.MouseDown += new System.Windows.Forms.MouseEventHandler(SliderBtn_MouseDown);
            m_HomeTb.SliderBtn.KeyDown += new KeyEventHandler(SliderBtn_KeyDown);

            m_TabCtlMain.SelectedIndexChanged += new EventHandler(m_TabCtlMain_SelectedIndexChanged);
            // Changing the selected access point rebuilds the Actions menu, so the Connect entry
            // is checked again against its current text.
            m_SpotsTb.APListView.SelectedIndexChanged += new EventHandler(APListView_SelectedIndexChanged);
        }
        
        private void APListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            BuildActionMenu();
        }

        /// <summary>
        /// Rebuilds the right soft key from fixed items. The three tab entries come first, then a
        /// separator with Sort By and Show Only on the spots tab only, then the entries every tab
        /// shares. Clearing first keeps items from being added twice.
        /// </summary>
        private void BuildRightSoftKey()
        {
            int selectedIdx = m_TabCtlMain.SelectedIndex;
            
            m_RightSoftKey.MenuItems.Clear();

            m_RightSoftKey.MenuItems.Add(m_MenuItmHomeTab);
            m_RightSoftKey.MenuItems.Add(m_MenuItmSpotsTab);
            m_RightSoftKey.MenuItems.Add(m_MenuItmOptionsTab);
            if (selectedIdx == (int)TelteRexFormLogic.TelteRexTabs.SpotsTab)
            {
                m_RightSoftKey.MenuItems.Add(m_MenuItmSprtrLowMdl);
                m_RightSoftKey.MenuItems.Add(m_MenuItemSortBy);
                m_RightSoftKey.MenuItems.Add(m_MenuItemShowOnly);

            }
            
            m_RightSoftKey.MenuItems.Add(m_MenuItmSprtrTopMdl);
            m_RightSoftKey.MenuItems.Add(m_menuItemInvite);
            m_RightSoftKey.MenuItems.Add(m_MenuItemRepair);
            m_RightSoftKey.MenuItems.Add(m_MenuItmRepairSep);
            m_RightSoftKey.MenuItems.Add(m_MenuItemAbout);
            m_RightSoftKey.MenuItems.Add(m_MenuItmSprtrTop);
            m_RightSoftKey.MenuItems.Add(m_MenuItemClose);
            m_RightSoftKey.MenuItems.Add(m_MenuItemQuit);
        }

        /// <summary>
        /// Rebuilds the left soft key for the selected tab. On the spots tab it is titled
        /// Connectivity and lists Connect, Enter Key and Refresh, leaving Connect out while its
        /// text equals the turn-off-Wi-Fi string. The Wi-Fi toggle appears on every tab, and the
        /// home tab adds Auto/Manual and Server Options, so the options tab shows only the toggle.
        /// </summary>
        private void BuildActionMenu()
        {
            int selectedIdx = m_TabCtlMain.SelectedIndex;
            
            m_MenuItemActions.MenuItems.Clear();
            m_MenuItemActions.Text = Strings.Actions;

            if (selectedIdx == (int)TelteRexFormLogic.TelteRexTabs.SpotsTab)
            {
                m_MenuItemActions.Text = Strings.Connectivity;
                if (m_MenuItemConnectAP.Text != Strings.TurnOffWifi)
                {
                    m_MenuItemActions.MenuItems.Add(m_MenuItemConnectAP);
                }
                m_MenuItemActions.MenuItems.Add(m_MenuItemEnterKey);
                m_MenuItemActions.MenuItems.Add(m_MenuItmRefresh);
            }

            m_MenuItemActions.MenuItems.Add(m_MenuItmWiFiOnOff);
            if (selectedIdx == (int)TelteRexFormLogic.TelteRexTabs.WiFiTab)
            {
                
                m_MenuItemActions.MenuItems.Add(m_MenuItmAutoManual);
                m_MenuItemActions.MenuItems.Add(m_MenuItmSrvrOptions);                
            }
        }
        
        /// <summary>
        /// Both menus are rebuilt for the new tab, the check mark then moves, and the form logic is
        /// told of the change last.
        /// </summary>
        void m_TabCtlMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            BuildRightSoftKey();
            BuildActionMenu();
            m_TabCtlMain_SelectedIdxChangedEvnt(m_TabCtlMain.SelectedIndex);
            OnTabChanged(m_TabCtlMain.SelectedIndex);
        }

        void APListView_KeyDown(object sender, KeyEventArgs e)
        {
            // The Select key runs the same OnConnect as the Connect menu item; other keys are
            // ignored here.
            if (e.KeyData == Keys.Select)
            {
                m_FormLogic.OnConnect();
            }
        }

        void TelteRexSmrtPhnFrm_KeyDown(object sender, KeyEventArgs e)
        {
            m_FormLogic.OnKeyDown(sender, e);
        }

        void TelteRexSmrtPhnFrm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_FormLogic.OnClosing(sender, e);
        }

        void m_menuItemInvite_Click(object sender, EventArgs e)
        {
            Globals.SendInviteSms();
        }

        void m_CheckBoxSounds_CheckStateChanged(object sender, EventArgs e)
        {
            m_FormLogic.OnCheckBoxSoundsClick();
        }

        void m_CheckBoxGPS_CheckStateChanged(object sender, EventArgs e)
        {
            m_FormLogic.OnCheckBoxGPSClick();
        }

        void Accept_Click(object sender, EventArgs e)
        {
            m_FormLogic.BtnAccept_Click();
        }
        
        void UserOrPswdTextBox_TextChanged(object sender, EventArgs e)
        {
            m_FormLogic.UserOrPswdTextBoxTextChanged();
        }

        void UserOrPswdTextBox_LostFocus(object sender, EventArgs e)
        {
            m_FormLogic.UserOrPswdTextBoxLostFocus();
        }

        void UserOrPswdTextBox_GotFocus(object sender, EventArgs e)
        {
            m_FormLogic.UserOrPswdTextBoxGotFocus();
        }

        void Login_Click(object sender, EventArgs e)
        {
            m_FormLogic.OnLogin();
        }

        void OnRadioBtnStrtup_Click(object sender, EventArgs e)
        {
            m_FormLogic.OnRadioBtnStrtupClick();
        }

        void AutoManual_Click(object sender, EventArgs e)
        {
            m_FormLogic.OnAutoManual();
        }

        void WiFiOnOff_Click(object sender, EventArgs e)
        {
            m_FormLogic.OnWiFiOnOff();
        }

        void Refresh_Click(object sender, EventArgs e)
        {
            m_FormLogic.OnRefresh();
        }

        /// <summary>
        /// Steps the power level by changeAmount and wraps it within 0..2. From 2, +1 gives 3,
        /// which becomes 0; from 0, -1 gives -1, which becomes 2. The slider keys pass only +1 or
        /// -1.
        /// </summary>
        private void ChangePowerMode(int changeAmount)
        {
            m_PwrMode += changeAmount;
            if (m_PwrMode < 0) m_PwrMode = 2;
            if (m_PwrMode > 2) m_PwrMode = 0;
            m_FormLogic.SliderPowerValueChanged(m_PwrMode);
        }

        /// <summary>
        /// Right steps the level up and Left steps it down, both with wrap-around; other keys leave
        /// it unchanged.
        /// </summary>
        private void SliderBtn_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Right)
            {
                ChangePowerMode(1);
            }
            if (e.KeyData == Keys.Left)
            {
                ChangePowerMode(-1);
            }
        }

        private void SliderBtn_MouseDown(object sender, MouseEventArgs e)
        {
            // The slider is split into three equal bands and the tapped band is the power level;
            // with a width of 150, barWidth is 50 and a tap at X = 120 gives level 2. The few
            // pixels a width not divisible by three leaves at the right edge count as level 2.
            int barWidth = TelteRexFormLogic.UnqInst.SliderBtn.Bounds.Width / 3;
            m_PwrMode = Math.Min(e.X / barWidth, 2);
            m_FormLogic.SliderPowerValueChanged(m_PwrMode);
        }

        #endregion

        #region FormsMethods

        /// <summary>
        /// Shared by the Sort By items and list column clicks. The sender and event arguments are
        /// passed through unchanged.
        /// </summary>
        protected void OnSort(object sender, EventArgs e)
        {
            m_FormLogic.OnSort(sender, e);
        }

        protected void OnQuit(object sender, EventArgs e)
        {
            m_FormLogic.OnQuit(sender, e);
        }

        protected void OnClose(object sender, EventArgs e)
        {
            m_FormLogic.OnClose(sender, e);
        }

        protected void OnAPListFilter(object sender, EventArgs e)
        {
            m_FormLogic.OnAPListFilter(sender, e);
        }

        protected void OnAbout(object sender, EventArgs e)
        {
            m_FormLogic.OnAbout(sender, e);
        }

        protected void OnRepair(object sender, EventArgs e)
        {
            m_FormLogic.OnRepair(sender, e);
        }

        protected void OnKeyDown(object sender, KeyEventArgs e)
        {
            m_FormLogic.OnKeyDown(sender, e);
        }

        protected void OnSipShowing(object sender, EventArgs e)
        {
            m_FormLogic.OnSipShowing(sender, e);
        }

        /// <summary>
        /// idx is not passed on; the form logic is only told that the tab changed.
        /// </summary>
        protected void OnTabChanged(int idx)
        {            
            m_FormLogic.OnTabChanged();
        }

        /// <summary>
        /// The one public forwarder here, attached to the Actions item's Click in
        /// SetEventsHandlers.
        /// </summary>
        public void OnConnect(object sender, EventArgs e)
        {
            m_FormLogic.OnConnect();
        }

        protected void OnViewSpots(object sender, EventArgs e)
        {
            m_FormLogic.OnViewSpots(sender, e);
        }

        protected void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            m_FormLogic.OnClosing(sender, e);
        }

        protected void UpdateButtons()
        {
            m_FormLogic.UpdateButtons();
        }
        #endregion

    }
}
