/*
 * A Windows CE debug form with tabs for a cache list, an application log, a service log and a page
 * of start and stop buttons. The form implements IWiFiEvents and IServerEvents and hands itself to
 * BelraBexMan.Start as the sink for both. Callbacks that change the UI marshal through Invoke with
 * delegates built in the constructor, and the remaining callbacks are empty. The constructor must
 * run its steps in order: register the form, build the controls, create the tab helpers, bind the
 * handlers, create the delegates, then start the bridge. UpdateButtons switches the form's main
 * menu between TelteRexMenu and LogMenu according to the selected tab.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.WindowsCE.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using BelraBex;
using Util;
using Prot.Enums;
using SolleRio;
using ScanUpdatedInvoker = SolleRio.NullParameterInvoker;
using CacheUpdatedInvoker = SolleRio.NullParameterInvoker;


namespace DorneTro
{
	public class DorneTroForm : Form, IWiFiEvents, IServerEvents
	{
        MainMenu TelteRexMenu;
        public TabControl TabControl;
        public MenuItem RightSoftKey;
        public InputPanel InputPanel;
        /// <summary>
        /// The values equal the page indices in the order InitializeComponent adds the pages.
        /// OnTabChanged, OnClear and UpdateButtons compare SelectedIndex with them, so reordering
        /// the pages means changing these values as well.
        /// </summary>
        public enum TelteRexTabs { DebugTab = 0, LogTab = 1, SrvTab=2 }
        public ImageList APImgList;
		private System.ComponentModel.IContainer components;
        public TabPage DebugTab;
        /// <summary>
        /// Native import that takes a process name; ButtonStopWD_Click calls it.
        /// </summary>
        [DllImport("win.dll")]
        public static extern void KillProcess(string _ProcName);
        public ListView CacheListView;
        public ColumnHeader columnHeader1;
        public ColumnHeader columnHeader2;
        public ColumnHeader columnHeader4;
        public ColumnHeader columnHeader5;
        public ColumnHeader columnHeader6;
        public TabPage LogTab;
        public Button ButtonClearCache;
        public Button ButtonPause;
        public ListBox ListBoxLog;
        public ToolBar toolBar1;
        public ToolBar toolBar2;
        public MenuItem MenuItemRepair;

        /// <summary>
        /// Each public callback passes its matching delegate to Invoke, so the method it wraps runs
        /// on the form's UI thread. The fields are null until the constructor assigns them.
        /// </summary>
        DisplayLogInvoker m_DisplayLogFunc;
        ScanUpdatedInvoker m_ScanUpdatedFunc;
        CacheUpdatedInvoker m_CacheUpdatedFunc;
		ClientRegResInvoker m_ClientRegResFunc;
		SrvLoginResInvoker m_SrvLoginResFunc;
        SrvTopologyResInvoker m_SrvTopologyResFunc;
        MenuItem menuItem4;
        MainMenu LogMenu;
        MenuItem ClearMenuItem;


        /// <summary>
        /// DisplayLogFunc sends entries whose LogType is Service to m_LogSrvTab and entries of any
        /// other type to m_LogTab.
        /// </summary>
        public LogTab m_LogSrvTab;
        public LogTab m_LogTab;
        CacheTab m_CacheTab;
        TelteRexTabs m_LastTab;
        /// <summary>
        /// True while TabControl has its full height. OnSipShowing flips it so each show or hide of
        /// the input panel is applied only once.
        /// </summary>
        bool m_NormalSize;
        ColumnHeader columnHeader7;
        public ImageList APLargeImgList;
        public TabPage TabPageSrv;
        public ListBox ListBoxSrvLog;
        public Button ButtonPauseSrvLog;
        TextBox TextBoxSrvLog;
        TextBox TextBoxLog;
        MenuItem MenuItemClose;
        TabPage TabPageMisc;
        public Button ButtonStopSrv;
        public Button ButtonStopWD;
        public Button ButtonStartSrv;
        public Button ButtonStartWD;




		#region Windows CE .NET Designer generated code
	    /// <summary>
	    /// The designer container is disposed only when disposing is true; the base form then
	    /// releases its child controls.
	    /// </summary>
	    protected override void Dispose( bool disposing )
	    {
		    if ( disposing )
		    {
			    if(components != null)
			    {
				    components.Dispose();
			    }
		    }
		    base.Dispose( disposing );
	    }

        /// <summary>
        /// Builds the four pages Dbg, Log, Srv and Misc inside a TabControl that fills the 240x294
        /// client area, plus two main menus, only one of which UpdateButtons assigns at a time. The
        /// clear-cache, pause and Clear handlers are not bound here, because their target objects
        /// are created after this method returns.
        /// </summary>
        void InitializeComponent()
        {
            this.TelteRexMenu = new System.Windows.Forms.MainMenu();
            this.RightSoftKey = new System.Windows.Forms.MenuItem();
            this.MenuItemClose = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.MenuItemRepair = new System.Windows.Forms.MenuItem();
            this.TabControl = new System.Windows.Forms.TabControl();
            this.DebugTab = new System.Windows.Forms.TabPage();
            this.ButtonClearCache = new System.Windows.Forms.Button();
            this.CacheListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.APImgList = new System.Windows.Forms.ImageList();
            this.LogTab = new System.Windows.Forms.TabPage();
            this.ListBoxLog = new System.Windows.Forms.ListBox();
            this.TextBoxLog = new System.Windows.Forms.TextBox();
            this.ButtonPause = new System.Windows.Forms.Button();
            this.TabPageSrv = new System.Windows.Forms.TabPage();
            this.ListBoxSrvLog = new System.Windows.Forms.ListBox();
            this.TextBoxSrvLog = new System.Windows.Forms.TextBox();
            this.ButtonPauseSrvLog = new System.Windows.Forms.Button();
            this.TabPageMisc = new System.Windows.Forms.TabPage();
            this.ButtonStartSrv = new System.Windows.Forms.Button();
            this.ButtonStartWD = new System.Windows.Forms.Button();
            this.ButtonStopSrv = new System.Windows.Forms.Button();
            this.ButtonStopWD = new System.Windows.Forms.Button();
            this.APLargeImgList = new System.Windows.Forms.ImageList();
            this.InputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBar2 = new System.Windows.Forms.ToolBar();
            this.LogMenu = new System.Windows.Forms.MainMenu();
            this.ClearMenuItem = new System.Windows.Forms.MenuItem();
            this.TabControl.SuspendLayout();
            this.DebugTab.SuspendLayout();
            this.LogTab.SuspendLayout();
            this.TabPageSrv.SuspendLayout();
            this.TabPageMisc.SuspendLayout();
            this.SuspendLayout();
            // 
            // TelteRexMenu
            // 
            this.TelteRexMenu.MenuItems.Add(this.RightSoftKey);
            // 
            // RightSoftKey
            // 
            this.RightSoftKey.MenuItems.Add(this.MenuItemClose);
            this.RightSoftKey.MenuItems.Add(this.menuItem4);
            this.RightSoftKey.MenuItems.Add(this.MenuItemRepair);
            this.RightSoftKey.Text = "Menu";
            // 
            // MenuItemClose
            // 
            this.MenuItemClose.Text = "Close";
            this.MenuItemClose.Click += new System.EventHandler(this.OnClose);
            // 
            // menuItem4
            // 
            this.menuItem4.Text = "-";
            // 
            // MenuItemRepair
            // 
            this.MenuItemRepair.Text = "Repair Wifi";
            this.MenuItemRepair.Click += new System.EventHandler(this.OnRepair);
            // 
            // TabControl
            // 
            this.TabControl.Controls.Add(this.DebugTab);
            this.TabControl.Controls.Add(this.LogTab);
			this.TabControl.Controls.Add(this.TabPageSrv);
			this.TabControl.Controls.Add(this.TabPageMisc);
            this.TabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TabControl.Location = new System.Drawing.Point(0, 0);
            this.TabControl.Name = "TabControl";
            this.TabControl.SelectedIndex = 0;
            this.TabControl.Size = new System.Drawing.Size(240, 294);
            this.TabControl.TabIndex = 0;
            this.TabControl.SelectedIndexChanged += new System.EventHandler(this.OnTabChanged);
            // 
            // DebugTab
            // 
            this.DebugTab.AutoScroll = true;
            this.DebugTab.Controls.Add(this.ButtonClearCache);
            this.DebugTab.Controls.Add(this.CacheListView);
            this.DebugTab.Location = new System.Drawing.Point(0, 0);
            this.DebugTab.Name = "DebugTab";
            this.DebugTab.Size = new System.Drawing.Size(240, 271);
            this.DebugTab.Text = "Dbg";
            // 
            // ButtonClearCache
            // 
            this.ButtonClearCache.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ButtonClearCache.Location = new System.Drawing.Point(0, 251);
            this.ButtonClearCache.Name = "ButtonClearCache";
            this.ButtonClearCache.Size = new System.Drawing.Size(240, 20);
            this.ButtonClearCache.TabIndex = 5;
            this.ButtonClearCache.Text = "Clear Cache";
            // 
            // CacheListView
            // 
            this.CacheListView.Columns.Add(this.columnHeader1);
            this.CacheListView.Columns.Add(this.columnHeader2);
            this.CacheListView.Columns.Add(this.columnHeader7);
            this.CacheListView.Columns.Add(this.columnHeader4);
            this.CacheListView.Columns.Add(this.columnHeader5);
            this.CacheListView.Columns.Add(this.columnHeader6);
            this.CacheListView.Dock = System.Windows.Forms.DockStyle.Top;
            this.CacheListView.FullRowSelect = true;
            this.CacheListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.CacheListView.Location = new System.Drawing.Point(0, 0);
            this.CacheListView.Name = "CacheListView";
            this.CacheListView.Size = new System.Drawing.Size(240, 225);
            this.CacheListView.SmallImageList = this.APImgList;
            this.CacheListView.TabIndex = 4;
            this.CacheListView.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Name";
            this.columnHeader1.Width = 60;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "DB";
            this.columnHeader2.Width = 35;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Mac";
            this.columnHeader7.Width = 58;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "C";
            this.columnHeader4.Width = 19;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "T";
            this.columnHeader5.Width = 19;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Age";
            this.columnHeader6.Width = 34;
            // 
            // APImgList
            // 
            this.APImgList.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // LogTab
            // 
            this.LogTab.Controls.Add(this.ListBoxLog);
            this.LogTab.Controls.Add(this.TextBoxLog);
            this.LogTab.Controls.Add(this.ButtonPause);
            this.LogTab.Location = new System.Drawing.Point(0, 0);
            this.LogTab.Name = "LogTab";
            this.LogTab.Size = new System.Drawing.Size(240, 271);
            this.LogTab.Text = "Log";
            // 
            // ListBoxLog
            // 
            this.ListBoxLog.BackColor = System.Drawing.Color.PeachPuff;
            this.ListBoxLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ListBoxLog.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.ListBoxLog.Location = new System.Drawing.Point(0, 0);
            this.ListBoxLog.Name = "ListBoxLog";
            this.ListBoxLog.Size = new System.Drawing.Size(240, 223);
            this.ListBoxLog.TabIndex = 2;
            this.ListBoxLog.SelectedIndexChanged += new System.EventHandler(this.ListBoxLog_SelectedIndexChanged);
            // 
            // TextBoxLog
            // 
            this.TextBoxLog.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.TextBoxLog.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.TextBoxLog.Location = new System.Drawing.Point(0, 232);
            this.TextBoxLog.Name = "TextBoxLog";
            this.TextBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TextBoxLog.Size = new System.Drawing.Size(240, 19);
            this.TextBoxLog.TabIndex = 5;
            // 
            // ButtonPause
            // 
            this.ButtonPause.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ButtonPause.Location = new System.Drawing.Point(0, 251);
            this.ButtonPause.Name = "ButtonPause";
            this.ButtonPause.Size = new System.Drawing.Size(240, 20);
            this.ButtonPause.TabIndex = 1;
            this.ButtonPause.Text = "Pause";
            // 
            // TabPageSrv
            // 
            this.TabPageSrv.Controls.Add(this.ListBoxSrvLog);
            this.TabPageSrv.Controls.Add(this.TextBoxSrvLog);
            this.TabPageSrv.Controls.Add(this.ButtonPauseSrvLog);
            this.TabPageSrv.Location = new System.Drawing.Point(0, 0);
            this.TabPageSrv.Name = "TabPageSrv";
            this.TabPageSrv.Size = new System.Drawing.Size(232, 268);
            this.TabPageSrv.Text = "Srv";
            // 
            // ListBoxSrvLog
            // 
            this.ListBoxSrvLog.BackColor = System.Drawing.Color.PeachPuff;
            this.ListBoxSrvLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ListBoxSrvLog.Font = new System.Drawing.Font("Tahoma", 7F, System.Drawing.FontStyle.Regular);
            this.ListBoxSrvLog.Location = new System.Drawing.Point(0, 0);
            this.ListBoxSrvLog.Name = "ListBoxSrvLog";
            this.ListBoxSrvLog.Size = new System.Drawing.Size(232, 222);
            this.ListBoxSrvLog.TabIndex = 3;
            this.ListBoxSrvLog.SelectedIndexChanged += new System.EventHandler(this.ListBoxSrvLog_SelectedIndexChanged);
            // 
            // TextBoxSrvLog
            // 
            this.TextBoxSrvLog.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.TextBoxSrvLog.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.TextBoxSrvLog.Location = new System.Drawing.Point(0, 229);
            this.TextBoxSrvLog.Name = "TextBoxSrvLog";
            this.TextBoxSrvLog.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TextBoxSrvLog.Size = new System.Drawing.Size(232, 19);
            this.TextBoxSrvLog.TabIndex = 4;
            // 
            // ButtonPauseSrvLog
            // 
            this.ButtonPauseSrvLog.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ButtonPauseSrvLog.Location = new System.Drawing.Point(0, 248);
            this.ButtonPauseSrvLog.Name = "ButtonPauseSrvLog";
            this.ButtonPauseSrvLog.Size = new System.Drawing.Size(232, 20);
            this.ButtonPauseSrvLog.TabIndex = 2;
            this.ButtonPauseSrvLog.Text = "Pause";
            // 
            // TabPageMisc
            // 
            this.TabPageMisc.Controls.Add(this.ButtonStartSrv);
            this.TabPageMisc.Controls.Add(this.ButtonStartWD);
            this.TabPageMisc.Controls.Add(this.ButtonStopSrv);
            this.TabPageMisc.Controls.Add(this.ButtonStopWD);
            this.TabPageMisc.Location = new System.Drawing.Point(0, 0);
            this.TabPageMisc.Name = "TabPageMisc";
            this.TabPageMisc.Size = new System.Drawing.Size(232, 268);
            this.TabPageMisc.Text = "Misc";
            // 
            // ButtonStartSrv
            // 
            this.ButtonStartSrv.Location = new System.Drawing.Point(26, 155);
            this.ButtonStartSrv.Name = "ButtonStartSrv";
            this.ButtonStartSrv.Size = new System.Drawing.Size(181, 20);
            this.ButtonStartSrv.TabIndex = 8;
            this.ButtonStartSrv.Text = "Start Service";
            this.ButtonStartSrv.Click += new System.EventHandler(this.ButtonStartSrv_Click);
            // 
            // ButtonStartWD
            // 
            this.ButtonStartWD.Location = new System.Drawing.Point(26, 112);
            this.ButtonStartWD.Name = "ButtonStartWD";
            this.ButtonStartWD.Size = new System.Drawing.Size(181, 20);
            this.ButtonStartWD.TabIndex = 7;
            this.ButtonStartWD.Text = "Start Watch Dog";
            this.ButtonStartWD.Click += new System.EventHandler(this.ButtonStartWD_Click);
            // 
            // ButtonStopSrv
            // 
            this.ButtonStopSrv.Location = new System.Drawing.Point(26, 56);
            this.ButtonStopSrv.Name = "ButtonStopSrv";
            this.ButtonStopSrv.Size = new System.Drawing.Size(181, 20);
            this.ButtonStopSrv.TabIndex = 6;
            this.ButtonStopSrv.Text = "Stop Service";
            this.ButtonStopSrv.Click += new System.EventHandler(this.ButtonStopSrv_Click);
            // 
            // ButtonStopWD
            // 
            this.ButtonStopWD.Location = new System.Drawing.Point(26, 16);
            this.ButtonStopWD.Name = "ButtonStopWD";
            this.ButtonStopWD.Size = new System.Drawing.Size(181, 20);
            this.ButtonStopWD.TabIndex = 5;
            this.ButtonStopWD.Text = "Stop Watch Dog";
            this.ButtonStopWD.Click += new System.EventHandler(this.ButtonStopWD_Click);
            // 
            // APLargeImgList
            // 
            this.APLargeImgList.ImageSize = new System.Drawing.Size(32, 32);
            // 
            // InputPanel
            // 
            this.InputPanel.EnabledChanged += new System.EventHandler(this.OnSipShowing);
            // 
            // toolBar1
            // 
            this.toolBar1.Name = "toolBar1";
            // 
            // toolBar2
            // 
            this.toolBar2.Name = "toolBar2";
            // 
            // LogMenu
            // 
            this.LogMenu.MenuItems.Add(this.ClearMenuItem);
            // 
            // ClearMenuItem
            // 
            this.ClearMenuItem.Text = "Clear";
            // 
            // DorneTroForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 294);
            // The lists' font for every control: a button 20 pixels high shows no text in a larger one.
            this.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.Controls.Add(this.TabControl);
            this.KeyPreview = true;
            this.Name = "DorneTroForm";
            this.Text = "DorneTro";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.TabControl.ResumeLayout(false);
            this.DebugTab.ResumeLayout(false);
            this.LogTab.ResumeLayout(false);
            this.TabPageSrv.ResumeLayout(false);
            this.TabPageMisc.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Control.Invoke runs the delegate on the thread that owns the form's handle and waits for
        /// it to return, so the caller blocks until the cache list has been refreshed.
        /// </summary>
        public void ScanUpdated()
        {
            Invoke(m_ScanUpdatedFunc, new object[] { });
        }


		/// <summary>
		/// The arguments are packed in the order the DisplayLogInvoker signature expects: the text
		/// first, then the type.
		/// </summary>
		public void DisplayLog(string _Log, LogType _LogType)
		{
			Invoke(m_DisplayLogFunc, new object[] {_Log,_LogType});
		}

		//IWiFiEvents
		public void WiFiOff(){}

		//IWiFiEvents
		public void WiFiOn(){}

		//IWiFiEvents
		public void WiFiDisconnect(){}

		//IWiFiEvents
		public void WiFiConnect(){}

		//IWiFiEvents
		public void SeeOnlyCP(){}

		//IWiFiEvents
        public void CacheUpdated() { Invoke(m_CacheUpdatedFunc, new object[] { }); }

		////////////////////
		//IServerEvents
		//////////////////

		//IServerEvents
		public void ManualConnectDone(){}

		//IServerEvents
		public void AutomaticConFailed(){}

		//IServerEvents
		public void ActivSyncDetected(){}

		//IServerEvents
		public void SeekModeDone(){}

		//IServerEvents
		public void ServiceTerminated(){}


		//IServerEvents
		public void TryingToConnect(string _SSID){}

		//IServerEvents
		public void ManualTryingToConnect(string _SSID) {}

		//IServerEvents
		public void WiFiAssociated(string _SSID){}

		//IServerEvents
		public void VerifyingAP(string _SSID){}

		//IServerEvents
		public void ManualVerifyingAP(string _SSID){}

		//IServerEvents
		public void ManualConFailed(string _SSID){}

        public DorneTroForm()
		{
            // The form registers itself on TelteRexApp before any control exists, so other code
            // can reach the form through TelteRexApp as soon as construction starts.
            TelteRexApp.m_DorneTroForm = this;
            m_NormalSize = true;
            m_LastTab = TelteRexTabs.DebugTab;
            InitializeComponent();
            GUIObj.Init();
			// m_CacheTab and both log tabs must exist before SetEventsHandlers, because their
			// Clear and OnPauseLog methods are bound as click handlers there.
			m_CacheTab = new CacheTab();
			// The last argument matches the tab's index in TelteRexTabs: 1 for Log and 2 for Srv.
			m_LogTab = new LogTab(ButtonPause, ListBoxLog, (int)TelteRexTabs.LogTab);
			m_LogSrvTab = new LogTab(ButtonPauseSrvLog, ListBoxSrvLog, (int)TelteRexTabs.SrvTab);
			SetEventsHandlers();

            // All invoker delegates are created before StartTelteRexMobile, which passes this form
            // to the bridge as its event sink. A callback that arrived earlier would call Invoke
            // with a null delegate.
            m_ScanUpdatedFunc = new ScanUpdatedInvoker(ScanUpdatedFunc);
			m_DisplayLogFunc = new DisplayLogInvoker(DisplayLogFunc);
            // This binds directly to m_CacheTab.Update, so CacheUpdated and ScanUpdated both end
            // in the same cache refresh.
            m_CacheUpdatedFunc = new CacheUpdatedInvoker(m_CacheTab.Update);
			m_ClientRegResFunc = new ClientRegResInvoker(ClientRegResFunc);
			m_SrvLoginResFunc = new SrvLoginResInvoker(SrvrLoginResFunc);
            m_SrvTopologyResFunc = new SrvTopologyResInvoker(SrvTopologyResFunc);
			StartTelteRexMobile();
		}

        private void SetEventsHandlers()
        {
			this.ButtonClearCache.Click  += new System.EventHandler(m_CacheTab.Clear);
			this.ClearMenuItem.Click += new EventHandler(this.OnClear);
			this.ButtonPause.Click  += new System.EventHandler(m_LogTab.OnPauseLog);
			this.ButtonPauseSrvLog.Click  += new System.EventHandler(m_LogSrvTab.OnPauseLog);
        }

		//IServerEvents
		public void ServiceIsUp(){}

		//IServerEvents
		public void ClearList(){}

		/// <summary>
		/// If Start returns false, a "not found" warning is shown and the form quits. If Start
		/// succeeds but no Wi-Fi card is present, VerifyWiFi stops the bridge and the form quits.
		/// Only when both checks pass are the menu and the tabs prepared.
		/// </summary>
		void StartTelteRexMobile()
		{
			// Every failure path ends in OnQuit, which also asks the service to quit and closes
			// the form while it is still being constructed.
			bool result = BelraBexMan.Start(this,this,true);
            if (result)
            {
                // Disabling the panel raises EnabledChanged. Because m_NormalSize is still true,
                // OnSipShowing leaves the height at 294.
                InputPanel.Enabled = false;
                if (VerifyWiFi())
                {
                    UpdateButtons();
                    m_CacheTab.FormLoading();
                    m_LogTab.FormLoading();
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                Util.MsgBox.Warn(DorneTro.Resources.Strings.PelbeVikNotFound);
            }
            if (!result)
            {
                OnQuit(null, EventArgs.Empty);
            }
		}

		/// <summary>
		/// Returns true only when ServiceQuery reports a Wi-Fi card.
		/// </summary>
		bool VerifyWiFi()
		{
		    bool isError = false;
			if (!ServiceQuery.HasWiFiCard)
			{
				// The bridge is stopped here, so OnClosing skips CloseTelteRex when there is no
				// Wi-Fi card.
				CloseTelteRex();
				isError = true;
                Util.MsgBox.Show(DorneTro.Resources.Strings.NoWifiSupport);
			}
		    return !isError;
		} 

		void CloseTelteRex()
		{
			BelraBexMan.Stop();
		}

		/// <summary>
		/// Unlike OnClose, this also tells the background service to quit.
		/// </summary>
		void OnQuit(object sender, System.EventArgs e)
		{
			m_LogTab.FormClosing();
			ServiceNotifier.QuitService();
            DialogResult = DialogResult.OK;
			Close();
		}


		/// <summary>
		/// Closes only this debug form and leaves the background service running.
		/// </summary>
		void OnClose(object sender, System.EventArgs e)
		{
            m_LogTab.FormClosing();
            DialogResult = DialogResult.OK;
			Close();
		}

        /// <summary>
        /// Sends the request to the service and returns without waiting for a result.
        /// </summary>
        void OnRepair(object sender, System.EventArgs e)
        {
            ServiceNotifier.RepairWiFi();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set on the form, so Ctrl+Q reaches this handler whichever control has
            // focus.
            if (e.KeyCode == Keys.Q && e.Control)
            {
                InputPanel.Enabled = false;
                OnQuit(null, EventArgs.Empty);
            }
        }
        

        private void ButtonStopWD_Click(object sender, EventArgs e)
        {
            // Stops the watchdog by executable name through the native KillProcess import.
            KillProcess("ElmeNix.exe");
        }

        private void ButtonStopSrv_Click(object sender, EventArgs e)
        {
            ServiceNotifier.QuitService();
        }

        private void ButtonStartWD_Click(object sender, EventArgs e)
        {
            // The executable path comes from Util.Globals.TelteRexPath and is not checked for
            // existence before the start. A missing file surfaces as either a null result or an
            // exception.
            String wd = Util.Globals.TelteRexPath("ElmeNix.exe");
            try
            {
                // Process.Start can return null without throwing. Disposing the Process object
                // only frees the handle, and the started program keeps running.
                Process p = Process.Start(wd, string.Empty);
                if (p != null)
                {
                    p.Dispose();
                }
                else
                {
                    MsgBox.Warn("Fail to start process");
                }
            }
            catch (Exception ) 
            {
                MsgBox.Warn("Exception");
            }
        }

        /// <summary>
        /// Follows the same pattern as ButtonStartWD_Click for the service executable. Failures are
        /// reported in a message box and are not rethrown.
        /// </summary>
        private void ButtonStartSrv_Click(object sender, EventArgs e)
        {
            String srv = Util.Globals.TelteRexPath("PelbeVik.exe");
            try
            {
                Process p = Process.Start(srv, string.Empty);
                if (p != null)
                {
                    p.Dispose();
                }
                else
                {
                    MsgBox.Warn("Fail to start process");
                }
            }
            catch (Exception )
            {
                MsgBox.Warn("Exception");
            }
        }

        private void OnSipShowing(object sender, EventArgs e)
        {
            // m_NormalSize makes sure each show or hide of the input panel changes the height only
            // once. For example, with an 80 px panel the tab control goes from 294 to 214 and back
            // to 294.
            if (InputPanel.Enabled)
            {
                if (m_NormalSize)
                {
                    m_NormalSize = false;
                    // The panel height is read when the event fires, so the same height must still
                    // be reported when the panel hides for the restore to match.
                    TabControl.Height -= InputPanel.Bounds.Height;
                }
            }
            else
            {
                if (!m_NormalSize)
                {
                    m_NormalSize = true;
                    TabControl.Height += InputPanel.Bounds.Height;
                }
            }
        }

        void OnTabChanged(object sender, EventArgs e)
        {
            // The Misc tab (index 3) has no TelteRexTabs member, so no case below matches and
            // focus is left unchanged.
            m_LastTab = (TelteRexTabs)TabControl.SelectedIndex;
            switch (m_LastTab)
            {
                case TelteRexTabs.LogTab: ListBoxLog.Focus(); break;
                case TelteRexTabs.SrvTab: ListBoxSrvLog.Focus(); break;
                case TelteRexTabs.DebugTab: CacheListView.Focus(); break;
            }
            UpdateButtons();
        }

        /// <summary>
        /// Runs for every path that closes the form. It never sets e.Cancel, so closing always
        /// proceeds.
        /// </summary>
        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ServiceQuery.HasWiFiCard)
            {
                CloseTelteRex();
            }
        }

        public void OnClear(object sender, EventArgs e)
        {
            // Clear exists only in LogMenu, which UpdateButtons shows only on the Log and Srv
            // tabs, so in practice the else branch means the Srv tab.
            if (TabControl.SelectedIndex == (int)TelteRexTabs.LogTab)
            {
                m_LogTab.Clear();
            }
            else
            {
                m_LogSrvTab.Clear();
            }
        }

        /// <summary>
        /// Example: SelectedIndex 0 or 3 keeps TelteRexMenu with its localized "Menu" text, while 1
        /// or 2 swaps in LogMenu, whose only item is Clear.
        /// </summary>
        void UpdateButtons()
        {
            // The default menu is set first and replaced with LogMenu only on the two log tabs.
            Menu = TelteRexMenu;
            RightSoftKey.Enabled = true;
            RightSoftKey.Text = DorneTro.Resources.Strings.Menu;
            if (TabControl.SelectedIndex == (int)TelteRexTabs.LogTab || TabControl.SelectedIndex == (int)TelteRexTabs.SrvTab)
            {
                Menu = LogMenu;
                RightSoftKey.Enabled = true;
            }
        }

		//IServerEvents
		public void ClientRegRes(bool _Success)
		{
			// The boxed bool reaches ClientRegResFunc on the UI thread.
			Invoke(m_ClientRegResFunc, new object[] { _Success });
		}

		//IServerEvents
		public void LoginRes(Prot.Enums.ECStatus _ECStatus)
		{
			Invoke(m_SrvLoginResFunc, new object[] { _ECStatus });
		}

        //IServerEvents
        public void TopologyRes(short _NumUsrsOnSpot)
        {
            Invoke(m_SrvTopologyResFunc, new object[] { _NumUsrsOnSpot });
        }

        //Invokes to UI on UI thread
        public new object Invoke(System.Delegate method, params object[] args)
        {
            return base.Invoke(method, args);
        }
        void ScanUpdatedFunc()
        {
            m_CacheTab.Update();
        }
        
		/// <summary>
		/// Any LogType other than Service, including values added later, goes to the application
		/// log tab.
		/// </summary>
		void DisplayLogFunc(string _Log, LogType _LogType)
		{
			if (_LogType == LogType.Service)
			{
				m_LogSrvTab.Add(_Log);
			}
			else
			{
				m_LogTab.Add(_Log);
			}
		}

		void ClientRegResFunc(bool _Success)
		{
		}

		void SrvrLoginResFunc(Prot.Enums.ECStatus state)
		{
		}

        public void VersionUpdate(String updateFilePath) 
        { 
        }

        void SrvTopologyResFunc(short _NumUsrsOnSpot)
        {
        }

      void ListBoxSrvLog_SelectedIndexChanged(object sender, EventArgs e)
      {
        // SelectedItem can be null when the selection is cleared, for example after the list is
        // emptied. The text box shows the full entry with horizontal scrolling.
        if (ListBoxSrvLog.SelectedItem != null)
        {
          TextBoxSrvLog.Text = ListBoxSrvLog.SelectedItem.ToString();
        }
      }

      /// <summary>
      /// Mirrors the Srv handler for the application log, copying the selected entry into
      /// TextBoxLog.
      /// </summary>
      void ListBoxLog_SelectedIndexChanged(object sender, EventArgs e)
      {
        if (ListBoxLog.SelectedItem != null)
        {
          TextBoxLog.Text = ListBoxLog.SelectedItem.ToString();
        }
      }
    }
}
