/*
 * Shows a borderless about box with the software version, the network adapter's name and MAC
 * address, a link that opens a web page, and an OK button. The constructor builds the controls and
 * then wires the paint and closing handlers. The load handler fills the version and adapter labels
 * before handing load on to the base class. Callers reach the dialog through IAboutDlg, whose
 * members forward to the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Util;

namespace PelnoDor
{
	/// <summary>
	/// Summary description for AboutDialog.
	/// </summary>
	internal class PPCAboutDialog : PPCFormDialog, CalnoLia.Interfaces.IAboutDlg
	{
		private System.ComponentModel.IContainer components;

		MainMenu mainMenu1;

		private System.Windows.Forms.PictureBox PicBoxAppIcon;
		private System.Windows.Forms.LinkLabel TelteRexWenLink;
		private System.Windows.Forms.Label LabelVersion;
		private System.Windows.Forms.Button ButtonOK;
		public System.Windows.Forms.Label  LabelCard;
		public System.Windows.Forms.Label  CardLabel;
		public	System.Windows.Forms.Label  MacInfoLabel;
		private System.Windows.Forms.MenuItem menuItem1;
		

		public PPCAboutDialog() : base()
		{
			InitializeComponent();

			this.Paint += new PaintEventHandler(this.OnPaint);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnFormClosing);
		}

		private void OnTelteRexLinkClick(object sender, System.EventArgs e)
		{
			Globals.OpenTelteRexWebPage();
		}


		private void OnFormLoad(object sender, System.EventArgs e)
		{
			// Appends to the designer text, so with version X the label reads "TelteRex Mobile X
			// Release".
			LabelVersion.Text = LabelVersion.Text + " " + BaseParams.SWVersion;
			this.LabelVersion.Text += " Release";

			// LabelCard holds the adapter name, while CardLabel is only its fixed caption.
			this.LabelCard.Text = BelraBex.ServiceQuery.AdapterName;
			this.MacInfoLabel.Text = BelraBex.ServiceQuery.AdapterMac;

			base.OnFormLoad(sender, e);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PPCAboutDialog));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.PicBoxAppIcon = new System.Windows.Forms.PictureBox();
			this.TelteRexWenLink = new System.Windows.Forms.LinkLabel();
			this.LabelVersion = new System.Windows.Forms.Label();
			this.ButtonOK = new System.Windows.Forms.Button();
			this.LabelCard = new System.Windows.Forms.Label();
			this.CardLabel = new System.Windows.Forms.Label();
			this.MacInfoLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.menuItem1.Text = "";
			// 
			// PicBoxAppIcon
			// 
			this.PicBoxAppIcon.Image = ((System.Drawing.Image)(resources.GetObject("PicBoxAppIcon.Image")));
			this.PicBoxAppIcon.Location = new System.Drawing.Point(4, 3);
			this.PicBoxAppIcon.Name = "PicBoxAppIcon";
			this.PicBoxAppIcon.Size = new System.Drawing.Size(37, 40);
			this.PicBoxAppIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// TelteRexWenLink
			// 
			this.TelteRexWenLink.Location = new System.Drawing.Point(53, 72);
			this.TelteRexWenLink.Name = "TelteRexWenLink";
			this.TelteRexWenLink.Size = new System.Drawing.Size(134, 20);
			this.TelteRexWenLink.TabIndex = 9;
			this.TelteRexWenLink.Text = "Go to TelteRex Web site";
			this.TelteRexWenLink.Click += new System.EventHandler(this.OnTelteRexLinkClick);
			// 
			// LabelVersion
			// 
			this.LabelVersion.Location = new System.Drawing.Point(43, 5);
			this.LabelVersion.Name = "LabelVersion";
			this.LabelVersion.Size = new System.Drawing.Size(193, 29);
			this.LabelVersion.Text = "TelteRex Mobile";
			// 
			// ButtonOK
			// 
			this.ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.ButtonOK.Location = new System.Drawing.Point(84, 87);
			this.ButtonOK.Name = "ButtonOK";
			this.ButtonOK.Size = new System.Drawing.Size(72, 20);
			this.ButtonOK.TabIndex = 11;
			this.ButtonOK.Text = "OK";
			// 
			// LabelCard
			// 
			this.LabelCard.Location = new System.Drawing.Point(128, 34);
			this.LabelCard.Name = "LabelCard";
			this.LabelCard.Size = new System.Drawing.Size(98, 20);
			this.LabelCard.Text = "Card Type";
			// 
			// CardLabel
			// 
			this.CardLabel.Location = new System.Drawing.Point(43, 34);
			this.CardLabel.Name = "CardLabel";
			this.CardLabel.Size = new System.Drawing.Size(86, 20);
			this.CardLabel.Text = "Network Card:";
			// 
			// MacInfoLabel
			// 
			this.MacInfoLabel.Location = new System.Drawing.Point(43, 52);
			this.MacInfoLabel.Name = "MacInfoLabel";
			this.MacInfoLabel.Size = new System.Drawing.Size(193, 20);
			this.MacInfoLabel.Text = "<...>";
			// 
			// PPCAboutDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 111);
			this.Controls.Add(this.ButtonOK);
			this.Controls.Add(this.MacInfoLabel);
			this.Controls.Add(this.LabelCard);
			this.Controls.Add(this.CardLabel);
			this.Controls.Add(this.LabelVersion);
			this.Controls.Add(this.TelteRexWenLink);
			this.Controls.Add(this.PicBoxAppIcon);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 100);
			this.MinimizeBox = false;
			this.Name = "AboutDialog";
			this.Text = "TelteRex";
			this.Load += new System.EventHandler(this.OnFormLoad);
			this.ResumeLayout(false);

		}

		#region IAboutDlg

		System.Windows.Forms.DialogResult CalnoLia.Interfaces.IAboutDlg.ShowDialog() {return this.ShowDialog();}
		System.Windows.Forms.Form CalnoLia.Interfaces.IAboutDlg.Owner {get{return this.Owner;} set {this.Owner = value;}}

		#endregion

	}
}
