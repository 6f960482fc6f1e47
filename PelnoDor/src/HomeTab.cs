/*
 * A WinForms user control that lays out a status tab. Labels sit at the top, then a server strip
 * that holds a hidden user and password panel and two buttons on the right, then two side-by-side
 * buttons, a tall slider button and a bitmap strip at the bottom. The control has no logic beyond
 * layout: other code reaches the child controls through the properties to fill in text, images and
 * handlers. Focus given to the tab passes on to the slider button, and each resize keeps the left
 * button at about half the width.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using SolleRio;
using BelraBex;


using CalnoLia.SPControls;


namespace PelnoDor
{
	/// <summary>
	/// Represents the connection status tab of TelteRex.
	/// </summary>
	public class HomeTab : UserControl
	{
		#region Fields
		#region Private
		private System.ComponentModel.IContainer components;

		private Label m_LabelSignal;
		private Label m_LabelTotalAP;

		private Panel m_PnlMdl;
		private Label m_LabelSrvrData;
		private SPBtn m_AutoManualBtn;
		private SPBtn m_WiFiOnOffBtn;
		private PictureBox m_pictureBoxWorkBitMap;
		private SPBtn m_SliderBtn;
		/// <summary>
		/// Starts hidden. When shown, it covers m_LabelSrvrData because both fill the same area and
		/// this panel, added first, sits in front.
		/// </summary>
		private Panel m_PnlSrvrLogin;
		private TextBox m_TxtBxPswd;
		private Label m_LblPswd;
		private TextBox m_TxtBxUser;
		private Label m_LblUser;
		private SPBtn m_LblAccept;
		private SPBtn m_LblLogin;
		private Panel m_pnlSrvData;
		private Panel m_pnlInnerSrvr;
		private Panel m_pnlInnerFill;
		private Panel m_pnlInnerSrvrLeft;
		private Panel m_PnlSprtr;
		#endregion // Private
		#endregion // Fields

		#region Methods
		#region Protected
		protected override void Dispose( bool disposing )
		{
			// base.Dispose runs even when components is null, so the child controls are still
			// released.
			if( disposing && (components != null) )
				{
					components.Dispose();
				}
			base.Dispose( disposing );
		}

		#endregion

		#region Private
		/// <summary>
		/// Docking follows reverse add order, so the last control added docks first. m_LabelSignal
		/// takes y 0 to 15, m_PnlMdl 15 to 28 and m_pnlSrvData 28 to 70. The bitmap takes the
		/// bottom 17 pixels (163 to 180), then the slider takes 105 to 163. The left button gets x
		/// 0 to 85, and m_AutoManualBtn fills what is left from x 85.
		/// </summary>
		private void  InitializeComponent()
		{
			this.m_LabelSignal = new System.Windows.Forms.Label();
			this.m_LabelTotalAP = new System.Windows.Forms.Label();
			this.m_PnlMdl = new System.Windows.Forms.Panel();
			this.m_LabelSrvrData = new System.Windows.Forms.Label();
			this.m_pictureBoxWorkBitMap = new System.Windows.Forms.PictureBox();
			this.m_PnlSrvrLogin = new System.Windows.Forms.Panel();
			this.m_pnlInnerFill = new System.Windows.Forms.Panel();
			this.m_TxtBxUser = new System.Windows.Forms.TextBox();
			this.m_TxtBxPswd = new System.Windows.Forms.TextBox();
			this.m_pnlInnerSrvrLeft = new System.Windows.Forms.Panel();
			this.m_LblUser = new System.Windows.Forms.Label();
			this.m_LblPswd = new System.Windows.Forms.Label();
			this.m_pnlSrvData = new System.Windows.Forms.Panel();
			this.m_pnlInnerSrvr = new System.Windows.Forms.Panel();
			this.m_LblAccept = new CalnoLia.SPControls.SPBtn();
			this.m_LblLogin = new CalnoLia.SPControls.SPBtn();
			this.m_PnlSprtr = new System.Windows.Forms.Panel();
			this.m_AutoManualBtn = new CalnoLia.SPControls.SPBtn();
			this.m_WiFiOnOffBtn = new CalnoLia.SPControls.SPBtn();
			this.m_SliderBtn = new CalnoLia.SPControls.SPBtn();
			this.m_PnlMdl.SuspendLayout();
			this.m_PnlSrvrLogin.SuspendLayout();
			this.m_pnlInnerFill.SuspendLayout();
			this.m_pnlInnerSrvrLeft.SuspendLayout();
			this.m_pnlSrvData.SuspendLayout();
			this.m_pnlInnerSrvr.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_LabelSignal
			// 
			this.m_LabelSignal.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(192)), ((System.Byte)(255)));

			this.m_LabelSignal.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_LabelSignal.Location = new System.Drawing.Point(0, 0);
			this.m_LabelSignal.Name = "m_LabelSignal";
			this.m_LabelSignal.Size = new System.Drawing.Size(176, 15);
			this.m_LabelSignal.Text = "Label Signal";
			// 
			// m_LabelTotalAP
			// 
			this.m_LabelTotalAP.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(192)), ((System.Byte)(255)));

			this.m_LabelTotalAP.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_LabelTotalAP.Font = new System.Drawing.Font("Tahoma", 8.0F, System.Drawing.FontStyle.Regular);
			this.m_LabelTotalAP.Location = new System.Drawing.Point(0, 0);
			this.m_LabelTotalAP.Name = "m_LabelTotalAP";
			this.m_LabelTotalAP.Size = new System.Drawing.Size(176, 13);
			this.m_LabelTotalAP.Text = "Label Total AP";
			// 
			// m_PnlMdl
			// 
			this.m_PnlMdl.BackColor = System.Drawing.Color.Transparent;

			this.m_PnlMdl.Controls.Add(this.m_LabelTotalAP);
			this.m_PnlMdl.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_PnlMdl.Location = new System.Drawing.Point(0, 15);
			this.m_PnlMdl.Name = "m_PnlMdl";
			this.m_PnlMdl.Size = new System.Drawing.Size(176, 13);
			// 
			// m_LabelSrvrData
			// 
			this.m_LabelSrvrData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_LabelSrvrData.Font = new System.Drawing.Font("Tahoma", 7.0F, System.Drawing.FontStyle.Regular);
			this.m_LabelSrvrData.Location = new System.Drawing.Point(0, 0);
			this.m_LabelSrvrData.Name = "m_LabelSrvrData";
			this.m_LabelSrvrData.Size = new System.Drawing.Size(109, 42);
		
			// 
			// m_pictureBoxWorkBitMap
			// 
			this.m_pictureBoxWorkBitMap.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_pictureBoxWorkBitMap.Location = new System.Drawing.Point(0, 163);
			this.m_pictureBoxWorkBitMap.Name = "m_pictureBoxWorkBitMap";
			this.m_pictureBoxWorkBitMap.Size = new System.Drawing.Size(176, 17);
			this.m_pictureBoxWorkBitMap.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
		
			// 
			// m_PnlSrvrLogin
			// 
			this.m_PnlSrvrLogin.BackColor = System.Drawing.SystemColors.ActiveCaption;

			this.m_PnlSrvrLogin.Controls.Add(this.m_pnlInnerFill);
			this.m_PnlSrvrLogin.Controls.Add(this.m_pnlInnerSrvrLeft);
			this.m_PnlSrvrLogin.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_PnlSrvrLogin.Location = new System.Drawing.Point(0, 0);
			this.m_PnlSrvrLogin.Name = "m_PnlSrvrLogin";
			this.m_PnlSrvrLogin.Size = new System.Drawing.Size(109, 42);
			this.m_PnlSrvrLogin.Visible = false;
			// 
			// m_pnlInnerFill
			// 
			this.m_pnlInnerFill.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(192)), ((System.Byte)(255)));

			this.m_pnlInnerFill.Controls.Add(this.m_TxtBxUser);
			this.m_pnlInnerFill.Controls.Add(this.m_TxtBxPswd);

			this.m_pnlInnerFill.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_pnlInnerFill.Location = new System.Drawing.Point(35, 0);
			this.m_pnlInnerFill.Name = "m_pnlInnerFill";
			this.m_pnlInnerFill.Size = new System.Drawing.Size(74, 42);
			// 
			// m_TxtBxUser
			// 
			this.m_TxtBxUser.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_TxtBxUser.Font = new System.Drawing.Font("Tahoma", 8.0F, System.Drawing.FontStyle.Regular);
			this.m_TxtBxUser.Location = new System.Drawing.Point(0, 0);
			this.m_TxtBxUser.Name = "m_TxtBxUser";
			this.m_TxtBxUser.Size = new System.Drawing.Size(74, 19);
			this.m_TxtBxUser.TabIndex = 13;
			// 
			// m_TxtBxPswd
			// 
			this.m_TxtBxPswd.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_TxtBxPswd.Font = new System.Drawing.Font("Tahoma", 8.0F, System.Drawing.FontStyle.Regular);
			this.m_TxtBxPswd.Location = new System.Drawing.Point(0, 23);
			this.m_TxtBxPswd.Name = "m_TxtBxPswd";
			this.m_TxtBxPswd.PasswordChar = '*';
			this.m_TxtBxPswd.Size = new System.Drawing.Size(74, 19);
			this.m_TxtBxPswd.TabIndex = 14;
			// 
			// m_pnlInnerSrvrLeft
			// 
			this.m_pnlInnerSrvrLeft.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(192)), ((System.Byte)(255)));

			this.m_pnlInnerSrvrLeft.Controls.Add(this.m_LblUser);
			this.m_pnlInnerSrvrLeft.Controls.Add(this.m_LblPswd);
			this.m_pnlInnerSrvrLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_pnlInnerSrvrLeft.Location = new System.Drawing.Point(0, 0);
			this.m_pnlInnerSrvrLeft.Name = "m_pnlInnerSrvrLeft";
			this.m_pnlInnerSrvrLeft.Size = new System.Drawing.Size(35, 42);
			// 
			// m_LblUser
			// 
			this.m_LblUser.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(192)), ((System.Byte)(255)));

			this.m_LblUser.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_LblUser.Location = new System.Drawing.Point(0, 0);
			this.m_LblUser.Name = "m_LblUser";
			this.m_LblUser.Size = new System.Drawing.Size(35, 19);
			this.m_LblUser.Text = "User:";
			// 
			// m_LblPswd
			// 
			this.m_LblPswd.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(192)), ((System.Byte)(255)));

			this.m_LblPswd.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_LblPswd.Location = new System.Drawing.Point(0, 22);
			this.m_LblPswd.Name = "m_LblPswd";
			this.m_LblPswd.Size = new System.Drawing.Size(35, 20);
			this.m_LblPswd.Text = "Pswd:";
			// 
			// m_pnlSrvData
			// 
			this.m_pnlSrvData.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(192)), ((System.Byte)(255)));

			this.m_pnlSrvData.Controls.Add(this.m_PnlSrvrLogin);
			this.m_pnlSrvData.Controls.Add(this.m_LabelSrvrData);
			this.m_pnlSrvData.Controls.Add(this.m_pnlInnerSrvr);
			this.m_pnlSrvData.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_pnlSrvData.Location = new System.Drawing.Point(0, 28);
			this.m_pnlSrvData.Name = "m_pnlSrvData";
			this.m_pnlSrvData.Size = new System.Drawing.Size(176, 42);
		
			// 
			// m_pnlInnerSrvr
			// 
			this.m_pnlInnerSrvr.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(192)), ((System.Byte)(255)));

			this.m_pnlInnerSrvr.Controls.Add(this.m_LblAccept);
			this.m_pnlInnerSrvr.Controls.Add(this.m_LblLogin);
			this.m_pnlInnerSrvr.Controls.Add(this.m_PnlSprtr);
			this.m_pnlInnerSrvr.Dock = System.Windows.Forms.DockStyle.Right;
			this.m_pnlInnerSrvr.Location = new System.Drawing.Point(109, 0);
			this.m_pnlInnerSrvr.Name = "m_pnlInnerSrvr";
			this.m_pnlInnerSrvr.Size = new System.Drawing.Size(67, 42);
			// 
			// m_LblAccept
			// 
			this.m_LblAccept.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(192)), ((System.Byte)(255)));

			this.m_LblAccept.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_LblAccept.Location = new System.Drawing.Point(6, 23);
			this.m_LblAccept.Name = "m_LblAccept";
			this.m_LblAccept.Size = new System.Drawing.Size(61, 19);
			this.m_LblAccept.TabIndex = 11;
			// 
			// m_LblLogin
			// 
			this.m_LblLogin.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(192)), ((System.Byte)(255)));

			this.m_LblLogin.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_LblLogin.Location = new System.Drawing.Point(6, 0);
			this.m_LblLogin.Name = "m_LblLogin";
			this.m_LblLogin.Size = new System.Drawing.Size(61, 19);
			this.m_LblLogin.TabIndex = 12;
			// 
			// m_PnlSprtr
			// 
			this.m_PnlSprtr.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(192)), ((System.Byte)(255)));

			this.m_PnlSprtr.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_PnlSprtr.Location = new System.Drawing.Point(0, 0);
			this.m_PnlSprtr.Name = "m_PnlSprtr";
			this.m_PnlSprtr.Size = new System.Drawing.Size(6, 42);
			// 
			// m_AutoManualBtn
			// 
			this.m_AutoManualBtn.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_AutoManualBtn.Location = new System.Drawing.Point(85, 70);
			this.m_AutoManualBtn.Name = "m_AutoManualBtn";
			this.m_AutoManualBtn.Size = new System.Drawing.Size(91, 35);
			this.m_AutoManualBtn.TabIndex = 15;
			// 
			// m_WiFiOnOffBtn
			// 
			this.m_WiFiOnOffBtn.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_WiFiOnOffBtn.Location = new System.Drawing.Point(0, 70);
			this.m_WiFiOnOffBtn.Name = "m_WiFiOnOffBtn";
			this.m_WiFiOnOffBtn.Size = new System.Drawing.Size(85, 35);
			this.m_WiFiOnOffBtn.TabIndex = 16;
			// 
			// m_SliderBtn
			// 
			this.m_SliderBtn.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_SliderBtn.Location = new System.Drawing.Point(0, 105);
			this.m_SliderBtn.Name = "m_SliderBtn";
			this.m_SliderBtn.Size = new System.Drawing.Size(176, 58);
			this.m_SliderBtn.TabIndex = 17;
			// 
			// HomeTab
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;

			this.Controls.Add(this.m_AutoManualBtn);
			this.Controls.Add(this.m_WiFiOnOffBtn);
			this.Controls.Add(this.m_SliderBtn);
			this.Controls.Add(this.m_pictureBoxWorkBitMap);
			this.Controls.Add(this.m_pnlSrvData);
			this.Controls.Add(this.m_PnlMdl);
			this.Controls.Add(this.m_LabelSignal);
			this.Name = "HomeTab";
			this.Size = new System.Drawing.Size(176, 180);
			this.Resize += new System.EventHandler(this.HomeTab_Resize);

			this.m_PnlMdl.ResumeLayout(false);
			this.m_PnlSrvrLogin.ResumeLayout(false);
			this.m_pnlInnerFill.ResumeLayout(false);
			this.m_pnlInnerSrvrLeft.ResumeLayout(false);
			this.m_pnlSrvData.ResumeLayout(false);
			this.m_pnlInnerSrvr.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion //Private

		#region Public
		/// <summary>
		/// Creates the tab and its controls.
		/// </summary>
		public HomeTab()
		{
			InitializeComponent();

			// hand the focus to the slider button whenever this tab gets the focus
			this.GotFocus += new EventHandler(HomeTab_GotFocus);
		}

		/// <summary>
		/// Hands the focus to the slider button whenever this tab gets the focus.
		/// </summary>
		private void HomeTab_GotFocus( object sender, EventArgs e )
		{
			m_SliderBtn.Focus();
		}
		#endregion // Public

		#region Properties
		/// <summary>
		/// Gets/sets the m_LabelSignal instance of this tab.
		/// </summary>
		public Label LabelSignal
		{
			get{ return m_LabelSignal;}
			// Assigning only swaps the field: the control already in the layout stays put, and
			// later handlers work on the new instance.
			set{ m_LabelSignal = value;}
		}

		/// <summary>
		/// Gets/sets the m_LabelTotalAP instance of this tab.
		/// </summary>
		public Label LabelTotalAP
		{
			get{ return m_LabelTotalAP;}
			set{ m_LabelTotalAP = value;}
		}

		/// <summary>
		/// Gets/sets the PnlMdl instance of this tab.
		/// </summary>
		public Panel PnlMdl
		{
			get{ return m_PnlMdl;}
			set{ m_PnlMdl = value;}
		}

		/// <summary>
		/// Gets/sets the m_LabelSrvrData instance of this tab.
		/// </summary>
		public Label LabelSrvrData
		{
			get{ return m_LabelSrvrData;}
			set{ m_LabelSrvrData = value;}
		}

		/// <summary>
		/// Gets/sets the m_AutoManualBtn instance of this tab.
		/// </summary>
		public SPBtn AutoManualBtn
		{
			get{return m_AutoManualBtn;}
			set{m_AutoManualBtn = value;}
		}

		/// <summary>
		/// Gets/sets the m_WiFiOnOffBtn instance of this tab.
		/// </summary>
		public SPBtn WiFiOnOffBtn
		{
			get{return m_WiFiOnOffBtn;}
			set{m_WiFiOnOffBtn = value;}
		}

		/// <summary>
		/// Gets/sets the m_pictureBoxWorkBitMap instance of this tab.
		/// </summary>
		public PictureBox PictureBoxWorkBitMap
		{
			get{return m_pictureBoxWorkBitMap;}
			set{m_pictureBoxWorkBitMap = value;}
		}

		/// <summary>
		/// Gets/sets the SliderBtn instance of this tab.
		/// </summary>
		public SPBtn SliderBtn
		{
			get{ return m_SliderBtn;}
			set{ m_SliderBtn = value;}
		}

		#endregion // Properties

		#region Event Handling
		#region Private
		private void HomeTab_Resize(object sender, EventArgs e)
		{
			// Integer division: a width of 176 gives (176-2)/2 = 87, leaving 89 for
			// m_AutoManualBtn. The handler is attached after Size is set, so the designer width of
			// 85 holds until the first resize.
			m_WiFiOnOffBtn.Width = (this.Width- 2 )/ 2;
		}
		#endregion

		#region Public
		/// <summary>
		/// Gets the m_TxtBxPswd instance of this tab.
		/// </summary>
		public TextBox TxtBxPswd
		{
			// Text returns the characters as typed; PasswordChar only masks what is drawn.
			get{ return m_TxtBxPswd;}
		}

		/// <summary>
		/// Gets the LblAccept instance of this tab.
		/// </summary>
		public SPBtn LblAccept
		{
			get{ return m_LblAccept;}
		}

		/// <summary>
		/// Gets the m_LblLogin instance of this tab.
		/// </summary>
		public SPBtn LblLogin
		{
			get{ return m_LblLogin;}
		}

		/// <summary>
		/// Gets the m_PnlSrvrLogin instance of this tab.
		/// </summary>
		public Panel PnlSrvrLogin
		{
			get{ return m_PnlSrvrLogin;}
		}

		/// <summary>
		/// Gets the m_TxtBxUser instance of this tab.
		/// </summary>
		public TextBox TxtBxUser
		{
			get{ return m_TxtBxUser;}
		}
		#endregion
		#endregion // Event Handling

		#endregion //Methods
	}
}
