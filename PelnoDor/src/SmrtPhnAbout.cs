/*
 * An About dialog that, on load, appends the software version and " Release" to the version label
 * and fills the network card labels from ServiceQuery's adapter name and MAC address. The link
 * label and a menu item both open a web page through Globals.OpenTelteRexWebPage, and the OK menu
 * item closes the form. Callers holding only IAboutDlg reach ShowDialog and Owner, which forward
 * to the Form members.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Util;
using BelraBex;

namespace PelnoDor
{
	/// <summary>
	/// Summary description for SmrtPhnAbout.
	/// </summary>
	public class SmrtPhnAbout : Form, CalnoLia.Interfaces.IAboutDlg
	{
		private MainMenu m_MainMenu;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// These labels are public, so outside code can set them before the dialog is shown, but
		/// Load later overwrites LabelCard and MacInfoLabel.
		/// </summary>
		public System.Windows.Forms.Label  MacInfoLabel;
		public System.Windows.Forms.Label  LabelCard;
		public System.Windows.Forms.Label  CardLabel;
		private System.Windows.Forms.Label LabelVersion;
		private System.Windows.Forms.LinkLabel TelteRexWenLink;
		private System.Windows.Forms.PictureBox PicBoxAppIcon;
		private System.Windows.Forms.Panel m_PnlTop;
		private System.Windows.Forms.MenuItem m_MenuItmOK;
		private System.Windows.Forms.MenuItem m_MenuItmWebSite;
		

		public SmrtPhnAbout()

		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

		private void OnTelteRexLinkClick(object sender, System.EventArgs e)
		{
		}

		private void SmrtPhnAbout_Load(object sender, System.EventArgs e)
		{
			// Appends to the designer text, so the label reads "TelteRex Mobile ", then
			// BaseParams.SWVersion, then " Release".
			LabelVersion.Text = LabelVersion.Text + BaseParams.SWVersion;
			this.LabelVersion.Text += " Release";
			
			// The adapter name and MAC address replace the "Card Type" and "<...>" placeholders
			// set in the designer.
			this.LabelCard.Text = ServiceQuery.AdapterName;
			this.MacInfoLabel.Text = ServiceQuery.AdapterMac;

		}

		private void TelteRexWenLink_Click(object sender, System.EventArgs e)
		{
			Globals.OpenTelteRexWebPage();
		}

		

		private void m_MenuItmWebSite_Click(object sender, System.EventArgs e)
		{
			Globals.OpenTelteRexWebPage();
			// The menu item closes the dialog after opening the site, but the link label leaves it
			// open.
			Close();
		}

		private void m_MenuItmOK_Click(object sender, System.EventArgs e)
		{
			// Closing ends the modal ShowDialog call; no DialogResult is set first.
			Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// InitializeComponent never assigns components, so this check keeps Dispose from
				// throwing.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SmrtPhnAbout));
			this.m_MainMenu = new System.Windows.Forms.MainMenu();
			this.MacInfoLabel = new System.Windows.Forms.Label();
			this.LabelCard = new System.Windows.Forms.Label();
			this.CardLabel = new System.Windows.Forms.Label();
			this.LabelVersion = new System.Windows.Forms.Label();
			this.TelteRexWenLink = new System.Windows.Forms.LinkLabel();
			this.PicBoxAppIcon = new System.Windows.Forms.PictureBox();
			this.m_PnlTop = new System.Windows.Forms.Panel();
			this.m_MenuItmOK = new System.Windows.Forms.MenuItem();
			this.m_MenuItmWebSite = new System.Windows.Forms.MenuItem();
			this.m_PnlTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_MainMenu
			// 
			this.m_MainMenu.MenuItems.Add(this.m_MenuItmOK);
			this.m_MainMenu.MenuItems.Add(this.m_MenuItmWebSite);
			// 
			// MacInfoLabel
			// 
			this.MacInfoLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.MacInfoLabel.Location = new System.Drawing.Point(0, 110);
			this.MacInfoLabel.Name = "MacInfoLabel";
			this.MacInfoLabel.Size = new System.Drawing.Size(176, 20);
			this.MacInfoLabel.Text = "<...>";
			// 
			// LabelCard
			// 
			this.LabelCard.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelCard.Location = new System.Drawing.Point(0, 90);
			this.LabelCard.Name = "LabelCard";
			this.LabelCard.Size = new System.Drawing.Size(176, 20);
			this.LabelCard.Text = "Card Type";
			this.LabelCard.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// CardLabel
			// 
			this.CardLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.CardLabel.Location = new System.Drawing.Point(0, 70);
			this.CardLabel.Name = "CardLabel";
			this.CardLabel.Size = new System.Drawing.Size(176, 20);
			this.CardLabel.Text = "Network Card:";
			this.CardLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// LabelVersion
			// 
			this.LabelVersion.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelVersion.Location = new System.Drawing.Point(0, 44);
			this.LabelVersion.Name = "LabelVersion";
			this.LabelVersion.Size = new System.Drawing.Size(176, 26);
			this.LabelVersion.Text = "TelteRex Mobile ";
			this.LabelVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// TelteRexWenLink
			// 
			this.TelteRexWenLink.Dock = System.Windows.Forms.DockStyle.Top;
			this.TelteRexWenLink.Location = new System.Drawing.Point(0, 130);
			this.TelteRexWenLink.Name = "TelteRexWenLink";
			this.TelteRexWenLink.Size = new System.Drawing.Size(176, 20);
			this.TelteRexWenLink.TabIndex = 17;
			this.TelteRexWenLink.Text = "Go to TelteRex Web site";
			this.TelteRexWenLink.Click += new System.EventHandler(this.TelteRexWenLink_Click);
			// 
			// PicBoxAppIcon
			// 
			this.PicBoxAppIcon.Image = ((System.Drawing.Image)(resources.GetObject("PicBoxAppIcon.Image")));
			this.PicBoxAppIcon.Location = new System.Drawing.Point(3, 2);
			this.PicBoxAppIcon.Name = "PicBoxAppIcon";
			this.PicBoxAppIcon.Size = new System.Drawing.Size(37, 40);
			this.PicBoxAppIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// m_PnlTop
			// 
			this.m_PnlTop.Controls.Add(this.PicBoxAppIcon);
			this.m_PnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_PnlTop.Location = new System.Drawing.Point(0, 0);
			this.m_PnlTop.Name = "m_PnlTop";
			this.m_PnlTop.Size = new System.Drawing.Size(176, 44);
			// 
			// m_MenuItmOK
			// 
			this.m_MenuItmOK.Text = "OK";
			this.m_MenuItmOK.Click += new System.EventHandler(this.m_MenuItmOK_Click);
			// 
			// m_MenuItmWebSite
			// 
			this.m_MenuItmWebSite.Text = "TelteRex Web Site";
			this.m_MenuItmWebSite.Click += new System.EventHandler(this.m_MenuItmWebSite_Click);
			// 
			// SmrtPhnAbout
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.TelteRexWenLink);
			this.Controls.Add(this.MacInfoLabel);
			this.Controls.Add(this.LabelCard);
			this.Controls.Add(this.CardLabel);
			this.Controls.Add(this.LabelVersion);
			this.Controls.Add(this.m_PnlTop);
			this.Menu = this.m_MainMenu;
			this.Name = "SmrtPhnAbout";
			this.Text = "About TelteRex";
			this.Load += new System.EventHandler(this.SmrtPhnAbout_Load);
			this.m_PnlTop.ResumeLayout(false);
			this.ResumeLayout(false);

			
		}
		#endregion

		#region IAboutDlg

		/// <summary>
		/// Forwards the explicit interface call to Form.ShowDialog, so callers holding only
		/// IAboutDlg still get a modal dialog and its result.
		/// </summary>
		System.Windows.Forms.DialogResult CalnoLia.Interfaces.IAboutDlg.ShowDialog() {return this.ShowDialog();}
		/// <summary>
		/// Setting Owner through the interface sets the form's own Owner.
		/// </summary>
		System.Windows.Forms.Form CalnoLia.Interfaces.IAboutDlg.Owner {get{return this.Owner;} set {this.Owner = value;}}

		#endregion

	}
}
