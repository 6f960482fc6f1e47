/*
 * Builds an options page with three groups: a top strip holding a sound check box and a hidden
 * plug-in check box behind a spacer, a GPS check box at a fixed spot, and a panel of three startup
 * choices under a label. The startup choices share one click handler that clears the other two
 * whenever a new one is picked. The tab hands its focus to the first startup choice both when it
 * is built and each time it receives focus. Public properties expose each control so other code
 * can read or set its state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SolleRio;
using BelraBex;

using PelnoDor;

namespace PelnoDor
{
	/// <summary>
	/// Represents the options tab of TelteRex.
	/// </summary>
	public class OptionsTab : UserControl
	{
		#region Fields
		#region Private
		private System.ComponentModel.IContainer components;
		private Panel m_pnlDisableSound;
		private CheckBox m_CheckBoxSounds;
		private CheckBox m_CheckBoxGPS;
		private Panel m_pnlTelterexStrtd;
		private Label m_lblOnTelterexStrtp;
		private SmrtPhnRadioBtn m_rdBtnTurnWiFiOn;
		private SmrtPhnRadioBtn m_rdBtnAskConfirm;
		private SmrtPhnRadioBtn m_rdBtnDoNothing;
		private CheckBox m_CheckBoxTodayPlugIn;
		private System.Windows.Forms.Panel m_PnlSpace;
		#endregion // Private
		#endregion // Fields

		#region Methods
		#region Protected
		protected override void Dispose( bool disposing )
		{
			// InitializeComponent never creates components, so it can be null here.
			if( disposing && (components != null) )
				{
					components.Dispose();
				}
			base.Dispose( disposing );
		}
		#endregion // Protected

		#region Private
		/// <summary>
		/// The 17-pixel spacer docked left indents both check boxes, leaving them 176 - 17 = 159
		/// pixels wide.
		/// </summary>
		private void  InitializeComponent()
		{
			this.m_pnlDisableSound = new System.Windows.Forms.Panel();
			this.m_CheckBoxTodayPlugIn = new System.Windows.Forms.CheckBox();
			this.m_CheckBoxSounds = new System.Windows.Forms.CheckBox();
			this.m_PnlSpace = new System.Windows.Forms.Panel();
			this.m_CheckBoxGPS = new System.Windows.Forms.CheckBox();
			this.m_pnlTelterexStrtd = new System.Windows.Forms.Panel();
			this.m_rdBtnDoNothing = new SmrtPhnRadioBtn();
			this.m_rdBtnAskConfirm = new SmrtPhnRadioBtn();
			this.m_rdBtnTurnWiFiOn = new SmrtPhnRadioBtn();
			this.m_lblOnTelterexStrtp = new System.Windows.Forms.Label();
			this.m_pnlDisableSound.SuspendLayout();
			this.m_pnlTelterexStrtd.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_pnlDisableSound
			// 
			this.m_pnlDisableSound.BackColor = System.Drawing.SystemColors.Control;
			this.m_pnlDisableSound.Controls.Add(this.m_CheckBoxTodayPlugIn);
			this.m_pnlDisableSound.Controls.Add(this.m_CheckBoxSounds);
			this.m_pnlDisableSound.Controls.Add(this.m_PnlSpace);
			this.m_pnlDisableSound.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_pnlDisableSound.Location = new System.Drawing.Point(0, 0);
			this.m_pnlDisableSound.Name = "m_pnlDisableSound";
			this.m_pnlDisableSound.Size = new System.Drawing.Size(176, 48);
			// 
			// m_CheckBoxTodayPlugIn
			// 
			this.m_CheckBoxTodayPlugIn.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));

			this.m_CheckBoxTodayPlugIn.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_CheckBoxTodayPlugIn.Location = new System.Drawing.Point(17, 25);
			this.m_CheckBoxTodayPlugIn.Name = "m_CheckBoxTodayPlugIn";
			this.m_CheckBoxTodayPlugIn.Size = new System.Drawing.Size(159, 25);
			this.m_CheckBoxTodayPlugIn.TabIndex = 6;
			this.m_CheckBoxTodayPlugIn.Text = "TelteRex on Today Screen";
			this.m_CheckBoxTodayPlugIn.Visible = false;
			// 
			// m_CheckBoxSounds
			// 
			this.m_CheckBoxSounds.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));

			this.m_CheckBoxSounds.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_CheckBoxSounds.Location = new System.Drawing.Point(17, 0);
			this.m_CheckBoxSounds.Name = "m_CheckBoxSounds";
			this.m_CheckBoxSounds.Size = new System.Drawing.Size(159, 25);
			this.m_CheckBoxSounds.TabIndex = 5;
			this.m_CheckBoxSounds.Text = "Enable sounds";
			// 
			// m_PnlSpace
			// 
			this.m_PnlSpace.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));

			this.m_PnlSpace.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_PnlSpace.Location = new System.Drawing.Point(0, 0);
			this.m_PnlSpace.Name = "m_PnlSpace";
			this.m_PnlSpace.Size = new System.Drawing.Size(17, 48);
			// 
			// m_CheckBoxGPS
			// 
			this.m_CheckBoxGPS.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));

			this.m_CheckBoxGPS.Location = new System.Drawing.Point(3, 157);
			this.m_CheckBoxGPS.Name = "m_CheckBoxGPS";
			this.m_CheckBoxGPS.Size = new System.Drawing.Size(100, 20);
			this.m_CheckBoxGPS.TabIndex = 4;
			this.m_CheckBoxGPS.Text = "Enable GPS";
			// 
			// m_pnlTelterexStrtd
			// 
			this.m_pnlTelterexStrtd.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));

			this.m_pnlTelterexStrtd.Controls.Add(this.m_rdBtnDoNothing);
			this.m_pnlTelterexStrtd.Controls.Add(this.m_rdBtnAskConfirm);
			this.m_pnlTelterexStrtd.Controls.Add(this.m_rdBtnTurnWiFiOn);
			this.m_pnlTelterexStrtd.Controls.Add(this.m_lblOnTelterexStrtp);
			this.m_pnlTelterexStrtd.Location = new System.Drawing.Point(3, 51);
			this.m_pnlTelterexStrtd.Name = "m_pnlTelterexStrtd";
			this.m_pnlTelterexStrtd.Size = new System.Drawing.Size(170, 108);
			// 
			// m_rdBtnDoNothing
			// 
			this.m_rdBtnDoNothing.AutoCheck = false;
			this.m_rdBtnDoNothing.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));

			this.m_rdBtnDoNothing.Location = new System.Drawing.Point(15, 79);
			this.m_rdBtnDoNothing.Name = "m_rdBtnDoNothing";
			this.m_rdBtnDoNothing.Size = new System.Drawing.Size(152, 22);
			this.m_rdBtnDoNothing.TabIndex = 3;
			this.m_rdBtnDoNothing.Text = "Do nothing";
			// 
			// m_rdBtnAskConfirm
			// 
			this.m_rdBtnAskConfirm.AutoCheck = false;
			this.m_rdBtnAskConfirm.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));

			this.m_rdBtnAskConfirm.Location = new System.Drawing.Point(15, 51);
			this.m_rdBtnAskConfirm.Name = "m_rdBtnAskConfirm";
			this.m_rdBtnAskConfirm.Size = new System.Drawing.Size(152, 22);
			this.m_rdBtnAskConfirm.TabIndex = 2;
			this.m_rdBtnAskConfirm.Text = "Ask for confirmation";
			// 
			// m_rdBtnTurnWiFiOn
			// 
			this.m_rdBtnTurnWiFiOn.AutoCheck = false;
			this.m_rdBtnTurnWiFiOn.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));

			this.m_rdBtnTurnWiFiOn.Location = new System.Drawing.Point(15, 23);
			this.m_rdBtnTurnWiFiOn.Name = "m_rdBtnTurnWiFiOn";
			this.m_rdBtnTurnWiFiOn.Size = new System.Drawing.Size(152, 22);
			this.m_rdBtnTurnWiFiOn.TabIndex = 1;
			this.m_rdBtnTurnWiFiOn.Text = "Turn Wi-Fi on";
			// 
			// m_lblOnTelterexStrtp
			// 
			this.m_lblOnTelterexStrtp.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));

			this.m_lblOnTelterexStrtp.Location = new System.Drawing.Point(3, 5);
			this.m_lblOnTelterexStrtp.Name = "m_lblOnTelterexStrtp";
			this.m_lblOnTelterexStrtp.Size = new System.Drawing.Size(137, 20);
			this.m_lblOnTelterexStrtp.Text = "When TelteRex is started:";
			// 
			// OptionsTab
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(128)), ((System.Byte)(255)));

			this.Controls.Add(this.m_pnlTelterexStrtd);
			this.Controls.Add(this.m_CheckBoxGPS);
			this.Controls.Add(this.m_pnlDisableSound);
			this.Name = "OptionsTab";
			this.Size = new System.Drawing.Size(176, 180);
		
			this.GotFocus += new EventHandler(OptionsTab_GotFocus);
			this.m_pnlDisableSound.ResumeLayout(false);
			this.m_pnlTelterexStrtd.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion // Private

		#region Public
		/// <summary>
		/// Creates the tab and wires its radio buttons.
		/// </summary>
		public OptionsTab()
		{
			InitializeComponent();
			// AutoCheck is off, so a click never toggles a button by itself. This shared handler
			// is the only place here that checks the clicked button and clears the other two.
			m_rdBtnAskConfirm.Click += new EventHandler(RdBtn_Clicked);
			m_rdBtnDoNothing.Click += new EventHandler(RdBtn_Clicked);
			m_rdBtnTurnWiFiOn.Click += new EventHandler(RdBtn_Clicked);
			m_rdBtnTurnWiFiOn.AutoCheck = false;
			m_rdBtnDoNothing.AutoCheck = false;
			m_rdBtnAskConfirm.AutoCheck = false;
			m_rdBtnTurnWiFiOn.Focus();
		}

		/// <summary>
		/// Has a single point of meeting, insures only one radio button is checked at a time
		/// </summary>
		private void RdBtn_Clicked( object sender, EventArgs e )
		{
			SmrtPhnRadioBtn rb = sender as SmrtPhnRadioBtn;
			// Only the three startup buttons are wired to this handler, and any other sender is
			// ignored.
			if( rb == null )
			{
				return;
			}
			// Clicking the checked choice does nothing, so once one is chosen it can be moved but
			// not cleared. None starts checked.
			if( rb.Checked )
			{
				return;
			}
			// The three blocks below each set one button's Checked to whether it is the sender, so
			// the clicked button ends up the only one checked. For example, clicking "Ask for
			// confirmation" while "Turn Wi-Fi on" is checked sets Wi-Fi to false, "Do nothing" to
			// false and "Ask for confirmation" to true.
			if( m_rdBtnTurnWiFiOn == rb )
			{
				m_rdBtnTurnWiFiOn.Checked = true;
			}
			else
			{
				m_rdBtnTurnWiFiOn.Checked = false;
			}
			if( m_rdBtnDoNothing == rb )
			{
				m_rdBtnDoNothing.Checked = true;
			}
			else
			{
				m_rdBtnDoNothing.Checked = false;
			}
			if( m_rdBtnAskConfirm == rb )
			{
				m_rdBtnAskConfirm.Checked = true;
			}
			else
			{
				m_rdBtnAskConfirm.Checked = false;
			}
		}
		#endregion // Public
		#endregion // Methods

		#region Properties
		/// <summary>
		/// Setting any of these properties replaces only the field. The button already placed on
		/// the panel and wired to the click handler stays where it is, while the handler compares
		/// the sender with the new field value.
		/// </summary>
		public SmrtPhnRadioBtn RdBtnDoNothing
		{
			get
			{
				return m_rdBtnDoNothing;
			}
			set
			{
				m_rdBtnDoNothing = value;
			}
		}

		public SmrtPhnRadioBtn RdBtnAskConfirm
		{
			get
			{
				return m_rdBtnAskConfirm;
			}
			set
			{
				m_rdBtnAskConfirm = value;
			}
		}

		public SmrtPhnRadioBtn RdBtnTurnWiFiOn
		{
			get
			{
				return m_rdBtnTurnWiFiOn;
			}
			set
			{
				m_rdBtnTurnWiFiOn = value;
			}
		}
		public Label LblOnTelterexStrtp
		{
			get{return m_lblOnTelterexStrtp;}
			set{m_lblOnTelterexStrtp = value;}
		}

		public Panel PnlTelterexStrtd
		{
			get{return m_pnlTelterexStrtd;}
			set{m_pnlTelterexStrtd = value;}
		}

		/// <summary>
		/// This check box is not docked, so it keeps its fixed location of 3, 157 whatever the
		/// height of the docked top strip.
		/// </summary>
		public CheckBox CheckBoxGPS
		{
			get{return m_CheckBoxGPS;}
			set{m_CheckBoxGPS = value;}
		}

		public CheckBox CheckBoxSounds
		{
			get{return m_CheckBoxSounds;}
			set{m_CheckBoxSounds = value;}
		}

		public Panel PnlDisableSound
		{
			get{return m_pnlDisableSound;}
			set{m_pnlDisableSound = value;}
		}

		/// <summary>
		/// This check box starts hidden, so callers must set Visible before the user can see or
		/// change it.
		/// </summary>
		public CheckBox CheckBoxTodayPlugIn
		{
			get
			{
				return m_CheckBoxTodayPlugIn;
			}
			set
			{
				m_CheckBoxTodayPlugIn = value;
			}
		}
		#endregion

		/// <summary>
		/// Sets the focus on the control. Always when control got focus.
		/// </summary>
		private void OptionsTab_GotFocus( object sender, EventArgs e )
		{
			// Focus is handed on to the first startup choice each time the tab itself receives it.
			m_rdBtnTurnWiFiOn.Focus();
		}
	}
}
