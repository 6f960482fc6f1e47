/*
 * Edits one OTApp's display name, connectivity requirement and close behaviour. Update loads the
 * app, its shortcut icon and current settings into the controls, and Save writes them back and
 * disposes that icon. Update must therefore run before Save and before the panel is painted. The
 * delete button flags the app empty and runs the shared Done action.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Util;
using Microsoft.WindowsCE.Forms;

namespace OneTouch
{
    public class AppOptionsPanel : System.Windows.Forms.UserControl
    {
        OTApp m_CurrOTApp;
        private System.Windows.Forms.Button m_CurrDoneBtn;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label LabelName;
        private System.Windows.Forms.TextBox TextBoxName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox ComboBoxNetwork;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox ComboBoxClose;
        private System.Drawing.Icon m_AppIcon;
        private Microsoft.WindowsCE.Forms.InputPanel InputPanel;
        private System.Windows.Forms.Button m_btnDel;

        public AppOptionsPanel()
        {
            InitializeComponent();
        }

        public void Update(OTApp _OTApp, Button _DoneBtn)
        {
            m_CurrOTApp = _OTApp;
            m_CurrDoneBtn = _DoneBtn;

            m_AppIcon = ShellIcon.GetAdjustedIcon(_OTApp.LnkFullPath);

            TextBoxName.Text = _OTApp.AppName;
            // Combo item positions are matched to enum values by a plain cast, so the items and
            // the enum members must stay in the same order.
            ComboBoxNetwork.SelectedIndex = (int)_OTApp.WaitForInternet;
            ComboBoxClose.SelectedIndex = (int)_OTApp.DisconnectWiFiOption;
        }
        public void Save()
        {
            string name = Globals.RemoveInvalidFileChars(TextBoxName.Text);

            // If nothing is left after stripping invalid file characters, the existing name is
            // kept.
            if (name != string.Empty)
            {
                m_CurrOTApp.AppName = name;
            }
            m_CurrOTApp.WaitForInternet = (EOTNetParams)ComboBoxNetwork.SelectedIndex;
            m_CurrOTApp.DisconnectWiFiOption = (EDisconnectParams)ComboBoxClose.SelectedIndex;

            // OnPaint draws this icon, so Update must load a new one before the panel repaints.
            m_AppIcon.Dispose();
        }
        private void OnEditFocus(object sender, EventArgs e)
        {
            // The soft input panel is shown only while the name box has focus.
            InputPanel.Enabled = true;
        }

        private void OnEditLostFocus(object sender, EventArgs e)
        {
            InputPanel.Enabled = false;
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawIcon(m_AppIcon, 2, 2);
        }

        private void m_btnDel_Click(object sender, EventArgs e)
        {
            m_CurrOTApp.IsEmpty = true;
            // Flags the app empty first, then runs the form-wide Done action.
            ControlForm.DoneBtnPerformClick();
        }
        #region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.LabelName = new System.Windows.Forms.Label();
            this.TextBoxName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.ComboBoxNetwork = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ComboBoxClose = new System.Windows.Forms.ComboBox();
            this.InputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.m_btnDel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // LabelName
            // 
            this.LabelName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.LabelName.Location = new System.Drawing.Point(50, 0);
            this.LabelName.Name = "LabelName";
            this.LabelName.Size = new System.Drawing.Size(49, 24);
            this.LabelName.Text = "Name:";
            // 
            // TextBoxName
            // 
            this.TextBoxName.Location = new System.Drawing.Point(50, 27);
            this.TextBoxName.Name = "TextBoxName";
            this.TextBoxName.Size = new System.Drawing.Size(181, 21);
            this.TextBoxName.TabIndex = 2;
            this.TextBoxName.GotFocus += new System.EventHandler(this.OnEditFocus);
            this.TextBoxName.LostFocus += new System.EventHandler(this.OnEditLostFocus);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(0, 63);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(228, 24);
            this.label1.Text = "This application:";
            // 
            // ComboBoxNetwork
            // 
            this.ComboBoxNetwork.Items.Add("Requires Wi-Fi Connection");
            this.ComboBoxNetwork.Items.Add("Requires GPRS Connection");
            this.ComboBoxNetwork.Items.Add("Requires GPRS first then Wi-Fi");
            this.ComboBoxNetwork.Items.Add("Does not need connectivity");
            this.ComboBoxNetwork.Location = new System.Drawing.Point(50, 90);
            this.ComboBoxNetwork.Name = "ComboBoxNetwork";
            this.ComboBoxNetwork.Size = new System.Drawing.Size(181, 22);
            this.ComboBoxNetwork.TabIndex = 8;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(0, 121);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(228, 24);
            this.label2.Text = "When I close this application:";
            this.label2.Visible = false;
            // 
            // ComboBoxClose
            // 
            this.ComboBoxClose.Items.Add("Turn Wi-Fi Off");
            this.ComboBoxClose.Items.Add("Ask me what to do");
            this.ComboBoxClose.Items.Add("Do nothing");
            this.ComboBoxClose.Location = new System.Drawing.Point(50, 148);
            this.ComboBoxClose.Name = "ComboBoxClose";
            this.ComboBoxClose.Size = new System.Drawing.Size(184, 22);
            this.ComboBoxClose.TabIndex = 11;
            this.ComboBoxClose.Visible = false;
            // 
            // m_btnDel
            // 
            this.m_btnDel.Location = new System.Drawing.Point(50, 195);
            this.m_btnDel.Name = "m_btnDel";
            this.m_btnDel.Size = new System.Drawing.Size(178, 20);
            this.m_btnDel.TabIndex = 15;
            this.m_btnDel.Text = "Delete this button";
            this.m_btnDel.Click += new System.EventHandler(this.m_btnDel_Click);
            // 
            // AppOptionsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.m_btnDel);
            this.Controls.Add(this.ComboBoxClose);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.ComboBoxNetwork);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TextBoxName);
            this.Controls.Add(this.LabelName);
            this.Name = "AppOptionsPanel";
            this.Size = new System.Drawing.Size(234, 250);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.ResumeLayout(false);

        }
		#endregion
        
        #endregion
    }
}
