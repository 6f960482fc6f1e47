/*
 * Hosts the OneTouch slot editor: a maximized form with Close, Edit/Done, Help and Invite buttons
 * over four panels that share one area, with one of them shown at a time. All panels read and
 * reorder the static m_OneTouchApps list, which BuildOneTouchForm turns into list view rows.
 * OnToggle steps between the options, control and app-options panels, and it returns from help to
 * whatever panel OnHelp recorded. Pressing Close runs SaveChanges, which writes the current slot
 * order back through OTApp and then signals a named event.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Util;
using System.IO;


namespace OneTouch
{

	public class ControlForm : Form
	{
		private const string OTAppParamsFolder = "\\Application Data\\TelteRex\\LinksParams";
		public static Icon m_DeleteImg;
		public static Icon m_UpImg;
		public static Icon m_DownImg;
		public static Icon m_MoreImg;
		public static Icon m_DeleteNowImg;
		public static Icon m_MoreDisabled;
		public static Icon m_DeleteDisabled;
		public static Icon m_UpDisabled;
		public static Icon m_DownDisabled;
		/// <summary>
		/// Set once by the static constructor to 5 slots when the primary screen is at most 320 px
		/// high, otherwise 14. The panels index m_OneTouchApps as if it holds exactly this many
		/// entries.
		/// </summary>
		public static readonly int MaXOTApps;
		/// <summary>
		/// Shared by every panel. A slot's position in this list is its order, and ControlPanel
		/// moves entries in place.
		/// </summary>
		public static System.Collections.Generic.List<OTApp> m_OneTouchApps;
		/// <summary>
		/// Set by OnHelp and read by OnToggle to choose which panel to show again when help closes,
		/// then both flags are cleared.
		/// </summary>
		private bool m_RestoreControlPanel;
		private bool m_RestoreAppIotionPanel;

        /// <summary>
        /// Assigned first in the constructor so that the static DoneBtnPerformClick can reach the
        /// most recently built form.
        /// </summary>
        public static ControlForm m_currControlForm;
	
		private ControlPanel m_ControlPanel;
		private OptionsPanel m_OptionsPanel;
		private HelpPanel m_HelpPanel;
		private AppOptionsPanel m_AppOptionsPanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button m_btnInvite;
        private System.Windows.Forms.Button ButtonEdit;
		private System.Windows.Forms.Button ButtonClose;
		private System.Windows.Forms.Button ButtonHelp;
		private System.ComponentModel.IContainer components;

		static ControlForm()
		{
			if (Screen.PrimaryScreen.Bounds.Height <= 320)
			{
				MaXOTApps = 5;
			}
			else
			{
				MaXOTApps = 14;
			}
		}
		public ControlForm()
		{
            m_currControlForm = this;
            
            InitializeComponent();

			
			// When a resource is missing or cannot be decoded, LoadImage leaves the static field
			// unchanged, which on the first construction means null.
			LoadImage( ref m_DeleteNowImg, "OneTouch.Images.cancelnow.ico");
			LoadImage( ref m_DeleteImg, "OneTouch.Images.cancel.ico");
			LoadImage( ref m_UpImg, "OneTouch.Images.up.ico");
			LoadImage( ref m_DownImg, "OneTouch.Images.down.ico");
			LoadImage( ref m_MoreImg, "OneTouch.Images.options.ico");
			LoadImage( ref m_MoreDisabled, "OneTouch.Images.optionsDisable.ico");
			LoadImage( ref m_DeleteDisabled, "OneTouch.Images.cancel_disabled.ico");
			LoadImage( ref m_UpDisabled, "OneTouch.Images.up_disabled.ico");
			LoadImage( ref m_DownDisabled, "OneTouch.Images.down_disabled.ico");

			// The list is filled before the panels exist because the ControlPanel constructor
			// builds its list view from it.
			m_OneTouchApps = new System.Collections.Generic.List<OTApp>(); 
			LoadOTApps();

			this.ButtonEdit.Enabled = (m_OneTouchApps.Count != 0);
			this.m_ControlPanel = new ControlPanel();
			this.m_OptionsPanel = new OptionsPanel();
			this.m_HelpPanel = new HelpPanel();
			this.m_AppOptionsPanel = new AppOptionsPanel();

			InitPanel(this.m_ControlPanel);
			InitPanel(this.m_OptionsPanel);
			InitPanel(this.m_HelpPanel);
			InitPanel(this.m_AppOptionsPanel);
			this.m_OptionsPanel.Visible = true;
			this.m_ControlPanel.Visible = false;
			this.m_AppOptionsPanel.Visible = false;

		}
		/// <summary>
		/// With the design sizes (Close at 3,6 and 75x23, Edit at 162, client 240x320), the panel
		/// lands at (3,39), is 237-3+1 = 235 wide and 320-29-15 = 276 high.
		/// </summary>
		private void InitPanel(System.Windows.Forms.UserControl _Panel)
		{
			_Panel.Location = new System.Drawing.Point(this.ButtonClose.Left, this.ButtonClose.Bottom + 10);
			_Panel.Size = new System.Drawing.Size(this.ButtonEdit.Right - this.ButtonClose.Left + 1, this.ClientSize.Height - this.ButtonClose.Bottom - 15);
			_Panel.Visible = false;
			this.Controls.Add(_Panel);
		}

		private void LoadOTApps()
		{
			for(int i = 0; i < MaXOTApps; i++)
			{
				m_OneTouchApps.Add(new OTApp(i));
			}
		}
		/// <summary>
		/// Both the items and the image list are cleared so that each item's ImageIndex points to
		/// its own icon. For slots [A with icon, empty, B without icon, C with icon], A gets index
		/// 0, the empty slot and B get -1, and C gets 1.
		/// </summary>
		public static void BuildOneTouchForm(ListView AppsListView)
		{
			AppsListView.SuspendLayout();
			AppsListView.Items.Clear();
			AppsListView.LargeImageList.Images.Clear();

			ListViewItem item;
			Icon icon;

			foreach (OTApp app in m_OneTouchApps)
			{
                item = new ListViewItem();
				item.Text = app.AppName;
				if (!app.IsEmpty)
				{
					icon = null;
					if(app.LnkFullPath != null)
					{
						icon = ShellIcon.GetAdjustedIcon(app.LnkFullPath);
					}
					if (icon != null)
					{
						AppsListView.LargeImageList.Images.Add(icon);
						item.ImageIndex = AppsListView.LargeImageList.Images.Count - 1;
					}
					else
					{
						item.ImageIndex = -1;
					}
				}
				else
				{
					item.ImageIndex = -1;
				}

				AppsListView.Items.Add(item);
			}
			AppsListView.ResumeLayout();
		}

        private void OnCancel(object sender, EventArgs e)
        {
            SaveChanges();
            Close();
        }

        /// <summary>
        /// Renumbering runs through a clone directory: everything is moved out, each app is given
        /// its position as NewIndex, then moved back under that index. When the move out fails,
        /// the slots stay as they were.
        /// </summary>
        private void SaveChanges()
		{
			OTApp.DeleteCloneDir();
			bool movedOut = OTApp.MoveAllToCloneDir();

			for (int i = 0; i < m_OneTouchApps.Count; i++)
			{
				m_OneTouchApps[i].NewIndex = i;
			}
			// An open app options panel is saved here because closing does not pass through
			// OnToggle, which would otherwise save it.
			if(this.m_AppOptionsPanel.Visible == true)
			{
				this.m_AppOptionsPanel.Save();
			}

			foreach (OTApp app in m_OneTouchApps)
			{
				if (movedOut)
					app.MoveToNewIndexFromCloneDir();
			}
			OTApp.DeleteCloneDir();
			{
				// Sets the named auto-reset event, so one waiter on that name is released each
				// time the form saves.
				Util.EventWaitHandle RefreshEvent = new Util.EventWaitHandle(false, Util.EventResetMode.AutoReset, "RefreshOTAppsEventName");
				RefreshEvent.Set();
			}
		}
		/// <summary>
		/// Acts like pressing Edit/Done on the latest form. It does nothing if no form has been
		/// built.
		/// </summary>
		public static void DoneBtnPerformClick()
		{
			if (m_currControlForm != null)
			{
				m_currControlForm.OnToggle(m_currControlForm, new System.EventArgs());
			}
		}
		/// <summary>
		/// The cases are tested in this order: app options saves and returns to options, help
		/// restores the recorded panel, options switches to control, and anything else switches
		/// control back to options. Afterwards the control list selects the row at the options
		/// list's first selected index, or row 0 when nothing is selected.
		/// </summary>
		private void OnToggle(object sender, EventArgs e)
		{
			if(this.m_AppOptionsPanel.Visible == true)
			{
				this.m_AppOptionsPanel.Save();
				this.m_OptionsPanel.Populate();
				m_OptionsPanel.Visible = true;
				this.m_AppOptionsPanel.Visible = false;

				ButtonEdit.Text = "Edit";
			}
			else if (this.m_HelpPanel.Visible == true)
			{
				this.m_HelpPanel.Visible = false;
				this.m_btnInvite.Visible = true;
				if (m_RestoreAppIotionPanel == true)
				{
					this.m_OptionsPanel.Visible = false;
					this.m_AppOptionsPanel.Visible = true;
					this.ButtonEdit.Text = "Done";
				}
				else
				{
					// Help opened from the control panel restores that panel and leaves the button
					// reading Done.
					this.m_OptionsPanel.Visible =!m_RestoreControlPanel;
					this.m_ControlPanel.Visible = m_RestoreControlPanel;
					if (!this.m_RestoreControlPanel)
					{
						ButtonEdit.Text = "Edit";
					}
				}
				m_RestoreAppIotionPanel = m_RestoreControlPanel = false;
				ButtonHelp.Visible = true;
			}
			else if(m_OptionsPanel.Visible)
			{
				m_OptionsPanel.Visible = false;
                m_ControlPanel.ReBuildList();
				m_ControlPanel.Visible = true;

				ButtonEdit.Text = "Done";
			}
			else
			{
				m_OptionsPanel.Populate();
				m_OptionsPanel.Visible = true;
				m_ControlPanel.Visible = false;

				ButtonEdit.Text = "Edit";

			}
			int iSelected = 0;
			if(m_OptionsPanel.AppsListView.SelectedIndices != null && m_OptionsPanel.AppsListView.SelectedIndices.Count > 0)
			{
				iSelected = m_OptionsPanel.AppsListView.SelectedIndices[0];
			}

			m_ControlPanel.AppsListView.Items[iSelected].Selected = true;
		}

		/// <summary>
		/// _Idx must be a valid index into m_OneTouchApps. The panel receives ButtonEdit so it can
		/// act on it.
		/// </summary>
		public void ShowAppOptionsPanel(int _Idx)
		{
			this.m_AppOptionsPanel.Update(m_OneTouchApps[_Idx], this.ButtonEdit);
			this.m_OptionsPanel.Visible = false;
			this.m_AppOptionsPanel.Visible = true;
			ButtonEdit.Text = "Done";

		}


		/// <summary>
		/// Chooses the help page from the visible panel and then hides every panel. The restore
		/// flags are read from Visible before the hiding step clears them.
		/// </summary>
		private void OnHelp(object sender, EventArgs e)
		{
            string helpPath;
			if (this.m_OptionsPanel.Visible == true)
			{
                helpPath = Util.Globals.TelteRexDataPath("help\\OTOptions.htm");
            }
			else if (this.m_AppOptionsPanel.Visible == true)
			{
                helpPath = Util.Globals.TelteRexDataPath("help\\OTAppOptions.htm");
            }
			else
			{
                helpPath = Util.Globals.TelteRexDataPath("help\\OTControl.htm");
			}
			ButtonHelp.Visible = false;
			// This flag is also true when help was opened from app options, but OnToggle checks
			// m_RestoreAppIotionPanel first, so that case takes priority.
			m_RestoreControlPanel = !this.m_OptionsPanel.Visible;
			m_RestoreAppIotionPanel = this.m_AppOptionsPanel.Visible;
			ButtonEdit.Text = "Done";

			this.m_AppOptionsPanel.Visible =
			this.m_OptionsPanel.Visible =
			this.m_ControlPanel.Visible = false;

			this.m_HelpPanel.Visible = true;
            this.m_btnInvite.Visible = false;
			this.m_HelpPanel.WebBrowse.Navigate(new Uri(helpPath));
		}

		/// <summary>
		/// _ImageName is the full manifest resource name. Any failure is swallowed and _Icon keeps
		/// its prior value, while the stream is closed in every case.
		/// </summary>
		public static void LoadImage(ref Icon _Icon, string _ImageName)
		{
			System.Reflection.Assembly Asm = System.Reflection.Assembly.GetExecutingAssembly();
			Stream iconStream = null;
			
			try
			{
				iconStream = Asm.GetManifestResourceStream(_ImageName);
				if (iconStream != null)
				{
					_Icon = new Icon(iconStream);
				}
			}
			catch(System.Exception)
			{
			}
			finally
			{
				if (iconStream != null)
					iconStream.Close();
			}
		}

        private void m_btnInvite_Click(object sender, EventArgs e)
        {
            Globals.SendInviteSms();
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
            this.ButtonClose = new System.Windows.Forms.Button();
            this.ButtonEdit = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.ButtonHelp = new System.Windows.Forms.Button();
            this.m_btnInvite = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ButtonClose
            // 
            this.ButtonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonClose.Location = new System.Drawing.Point(3, 6);
            this.ButtonClose.Name = "ButtonClose";
            this.ButtonClose.Size = new System.Drawing.Size(75, 23);
            this.ButtonClose.TabIndex = 3;
            this.ButtonClose.Text = "Close";
            this.ButtonClose.Click += new System.EventHandler(this.OnCancel);
            // 
            // ButtonEdit
            // 
            this.ButtonEdit.BackColor = System.Drawing.Color.LimeGreen;
            this.ButtonEdit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonEdit.Location = new System.Drawing.Point(162, 6);
            this.ButtonEdit.Name = "ButtonEdit";
            this.ButtonEdit.Size = new System.Drawing.Size(75, 23);
            this.ButtonEdit.TabIndex = 4;
            this.ButtonEdit.Text = "Organize";
            this.ButtonEdit.Click += new System.EventHandler(this.OnToggle);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(84, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 23);
            this.label1.Text = "One Touch";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ButtonHelp
            // 
            this.ButtonHelp.BackColor = System.Drawing.SystemColors.Window;
            this.ButtonHelp.Location = new System.Drawing.Point(3, 290);
            this.ButtonHelp.Name = "ButtonHelp";
            this.ButtonHelp.Size = new System.Drawing.Size(75, 23);
            this.ButtonHelp.TabIndex = 7;
            this.ButtonHelp.Text = "Help";
            this.ButtonHelp.Click += new System.EventHandler(this.OnHelp);
            // 
            // m_btnInvite
            // 
            this.m_btnInvite.BackColor = System.Drawing.SystemColors.Window;
            this.m_btnInvite.Location = new System.Drawing.Point(162, 290);
            this.m_btnInvite.Name = "m_btnInvite";
            this.m_btnInvite.Size = new System.Drawing.Size(75, 23);
            this.m_btnInvite.TabIndex = 9;
            this.m_btnInvite.Text = "Invite";
            this.m_btnInvite.Click += new System.EventHandler(this.m_btnInvite_Click);
            // 
            // ControlForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.LightSteelBlue;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.Controls.Add(this.m_btnInvite);
            this.Controls.Add(this.ButtonHelp);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ButtonEdit);
            this.Controls.Add(this.ButtonClose);
            this.KeyPreview = true;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "ControlForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

		#endregion
	}
}
