/*
 * Shows a borderless modal prompt for one line of text, at most 64 characters, and hands it back
 * through IEditBox. Loading the form enables TelteRexFormLogic.InputPnl and closing disables it
 * again, each before the base handler runs. The Connect and Cancel buttons end the dialog through
 * their DialogResult values, so a caller runs ShowDialog and then reads EditText and DialogResult.
 */
using System;

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BelraBex;
using SolleRio;
using CalnoLia.Interfaces;

namespace PelnoDor
{
	internal class PPCEditBoxForm : PPCFormDialog, IEditBox
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label	 PassLabel;
		private System.Windows.Forms.TextBox EditTextBox;
		private System.Windows.Forms.Button	 OKButton;
		private System.Windows.Forms.Button	 ButtonCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public PPCEditBoxForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void OnFormLoad(object sender, EventArgs e)
		{
			// Paired with the disable in OnFormClosing, so the panel is enabled only while this
			// dialog is open.
			TelteRexFormLogic.InputPnl.Enabled = true; 
			base.OnFormLoad (sender, e);
		}

		private void OnFormClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			TelteRexFormLogic.InputPnl.Enabled = false; 
			base.OnFormClosing (sender, e);
		}
		public string EditText
		{
			get
			{
				return EditTextBox.Text;
			}
		}

		public string APName
		{
			get
			{
				return this.Text;
			}
			set
			{
				// The getter returns the whole title, so setting "Home" reads back as "Enter key
				// for: Home", not "Home".
				this.Text = "Enter key for: " + value;
			}

		}
		#region Logic
		private void OnOKButtonClick(object sender, EventArgs e)
		{
		}
		#endregion

		#region Designer generated Code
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
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.PassLabel = new System.Windows.Forms.Label();
			this.EditTextBox = new System.Windows.Forms.TextBox();
			this.OKButton = new System.Windows.Forms.Button();
			this.ButtonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// PassLabel
			// 
			this.PassLabel.Location = new System.Drawing.Point(5, 5);
			this.PassLabel.Name = "PassLabel";
			this.PassLabel.Size = new System.Drawing.Size(203, 20);
			this.PassLabel.Text = "Please enter your password:";
			// 
			// EditTextBox
			// 
			this.EditTextBox.Location = new System.Drawing.Point(5, 28);
			this.EditTextBox.MaxLength = 64;
			this.EditTextBox.Name = "EditTextBox";
			this.EditTextBox.Size = new System.Drawing.Size(232, 21);
			this.EditTextBox.TabIndex = 1;
			// 
			// OKButton
			// 
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKButton.Location = new System.Drawing.Point(85, 55);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(72, 20);
			this.OKButton.TabIndex = 3;
			this.OKButton.Text = "Connect";
			this.OKButton.Click += new System.EventHandler(this.OnOKButtonClick);
			// 
			// ButtonCancel
			// 
			this.ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.ButtonCancel.Location = new System.Drawing.Point(165, 55);
			this.ButtonCancel.Name = "ButtonCancel";
			this.ButtonCancel.Size = new System.Drawing.Size(72, 20);
			this.ButtonCancel.TabIndex = 5;
			this.ButtonCancel.Text = "Cancel";
			// 
			// EditBoxForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 80);
			this.Controls.Add(this.ButtonCancel);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.EditTextBox);
			this.Controls.Add(this.PassLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Location = new System.Drawing.Point(0, 100);
			this.MinimizeBox = false;
			this.Name = "EditBoxForm";
			this.Text = "TelteRex";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
			this.Load += new System.EventHandler(this.OnFormLoad);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnFormClosing);
			
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// These forward to the Form members, so code holding only an IEditBox can parent and show
		/// the dialog.
		/// </summary>
		DialogResult IEditBox.ShowDialog()
		{
			return base.ShowDialog();
		}

		Form IEditBox.Owner
		{
			get
			{
				return base.Owner;
			}
			set
			{
				base.Owner = value;
			}
		}

		/// <summary>
		/// Read-only here; it is set when a button whose DialogResult is OK or Cancel is clicked.
		/// </summary>
		DialogResult IEditBox.DialogResult
		{
			get
			{
				return base.DialogResult ;
			}			
		}


		#endregion
	}
}
