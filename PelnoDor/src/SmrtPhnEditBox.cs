/*
 * Asks the user for an access point key. The caller sets APName to show the access point, shows
 * the form modally, then checks DialogResult and reads EditText. The OK and Cancel menu items set
 * the result and close the form. The three controls dock to the bottom, so the key box sits lowest
 * with the name and the prompt stacked above it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace PelnoDor
{
	/// <summary>
	/// Summary description for SmrtPhnEditBox.
	/// </summary>
	public class SmrtPhnEditBox : Form, CalnoLia.Interfaces.IEditBox
	{
		private MainMenu m_MainMenu;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MenuItem m_menuItmOK;
		private System.Windows.Forms.MenuItem m_MenuItmCancel;
		private System.Windows.Forms.TextBox m_TxtBxKey;
		private System.Windows.Forms.Label m_LblAPName;
		private System.Windows.Forms.Label m_LblDesc;
		
		public SmrtPhnEditBox()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
		}

		#region IEditBox

		public string EditText
		{
			// Returns the typed text even after Cancel, so callers check DialogResult before using
			// it.
			get {return m_TxtBxKey.Text;}
		}
		public string APName
		{
			get {return m_LblAPName.Text;}
			set {m_LblAPName.Text = value;}
		}
		private void m_menuItmOK_Click(object sender, System.EventArgs e)
		{
			// Setting the result before Close lets ShowDialog return OK to the caller.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void m_MenuItmCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		#endregion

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_MainMenu = new System.Windows.Forms.MainMenu();
			this.m_menuItmOK = new System.Windows.Forms.MenuItem();
			this.m_MenuItmCancel = new System.Windows.Forms.MenuItem();
			this.m_TxtBxKey = new System.Windows.Forms.TextBox();
			this.m_LblAPName = new System.Windows.Forms.Label();
			this.m_LblDesc = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_MainMenu
			// 
			this.m_MainMenu.MenuItems.Add(this.m_menuItmOK);
			this.m_MainMenu.MenuItems.Add(this.m_MenuItmCancel);
			// 
			// m_menuItmOK
			// 
			this.m_menuItmOK.Text = "OK";
			this.m_menuItmOK.Click += new System.EventHandler(this.m_menuItmOK_Click);
			// 
			// m_MenuItmCancel
			// 
			this.m_MenuItmCancel.Text = "Cancel";
			this.m_MenuItmCancel.Click += new System.EventHandler(this.m_MenuItmCancel_Click);
			// 
			// m_TxtBxKey
			// 
			this.m_TxtBxKey.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_TxtBxKey.Location = new System.Drawing.Point(0, 158);
			this.m_TxtBxKey.Name = "m_TxtBxKey";
			this.m_TxtBxKey.Size = new System.Drawing.Size(176, 22);
			this.m_TxtBxKey.TabIndex = 0;
			// 
			// m_LblAPName
			// 
			this.m_LblAPName.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_LblAPName.Location = new System.Drawing.Point(0, 136);
			this.m_LblAPName.Name = "m_LblAPName";
			this.m_LblAPName.Size = new System.Drawing.Size(176, 22);
			// 
			// m_LblDesc
			// 
			this.m_LblDesc.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_LblDesc.Location = new System.Drawing.Point(0, 114);
			this.m_LblDesc.Name = "m_LblDesc";
			this.m_LblDesc.Size = new System.Drawing.Size(176, 22);
			this.m_LblDesc.Text = "Enter key for access point:";
			// 
			// SmrtPhnEditBox
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.m_LblDesc);
			this.Controls.Add(this.m_LblAPName);
			this.Controls.Add(this.m_TxtBxKey);
			this.Menu = this.m_MainMenu;
			this.Name = "SmrtPhnEditBox";
			this.Text = "Enter Key";
			this.ResumeLayout(false);

		}

		#endregion

		#region IEditBox

		System.Windows.Forms.DialogResult CalnoLia.Interfaces.IEditBox.ShowDialog() {return this.ShowDialog();}
		System.Windows.Forms.Form CalnoLia.Interfaces.IEditBox.Owner {get{return this.Owner;} set {this.Owner = value;}}
		/// <summary>
		/// Exposed read-only through the interface, so the result comes only from the menu
		/// handlers.
		/// </summary>
		System.Windows.Forms.DialogResult CalnoLia.Interfaces.IEditBox.DialogResult {get{return this.DialogResult;}}
		
		#endregion
		
	}
}
