/*
 * Shows the license text from a file in a read-only box and records acceptance in the user's
 * registry key. OnLoad fills the box, or closes with Cancel if the file is missing. Accept stores
 * a true EulaShown flag and closes with OK, while Decline asks for confirmation before closing
 * with Cancel. ShouldShow reads that flag, so callers can skip the form once it has been accepted.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.IO;

namespace Util
{
	public class EulaForm : System.Windows.Forms.Form
	{

        private System.Windows.Forms.MainMenu EulaMenu;
        private System.Windows.Forms.MenuItem MenuItemDecline;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.TextBox TextBoxEula;
        private string EulaFileName = "EULA.TXT";
        private System.ComponentModel.IContainer components;

		public EulaForm()
		{
		    InitializeComponent();
            // On Pocket PC the designer size of 176x180 is replaced with 240x268, and both scroll
            // bars are turned on for the larger text.
            if (PlatformDetector.IsPocketPC())
            {
                TextBoxEula.ScrollBars = ScrollBars.Both;
                TextBoxEula.Size = new Size(240, 268);
            }	
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.EulaMenu = new System.Windows.Forms.MainMenu();
            this.MenuItemDecline = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.TextBoxEula = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // EulaMenu
            // 
            this.EulaMenu.MenuItems.Add(this.MenuItemDecline);
            this.EulaMenu.MenuItems.Add(this.menuItem2);
            // 
            // MenuItemDecline
            // 
            this.MenuItemDecline.Text = "Decline";
            this.MenuItemDecline.Click += new System.EventHandler(this.OnDecline);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "Accept";
            this.menuItem2.Click += new System.EventHandler(this.OnAccept);
            // 
            // TextBoxEula
            // 
            this.TextBoxEula.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TextBoxEula.Location = new System.Drawing.Point(0, 0);
            this.TextBoxEula.Multiline = true;
            this.TextBoxEula.Name = "TextBoxEula";
            this.TextBoxEula.ReadOnly = true;
            this.TextBoxEula.Size = new System.Drawing.Size(176, 180);
            this.TextBoxEula.TabIndex = 0;
            this.TextBoxEula.Text = "TextBoxEula";
            // 
            // EulaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.TextBoxEula);
            this.Menu = this.EulaMenu;
            this.Name = "EulaForm";
            this.Text = "TelteRex";
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);

        }
        #endregion

        private void OnLoad(object sender, System.EventArgs e)
        {
            // Read the file.
            string _EulaFilePath = Globals.TelteRexPath(EulaFileName);
            String _tStr = String.Empty;
            StreamReader _FileReader = null;
            try
            {
                if (File.Exists(_EulaFilePath))
                {
                    _FileReader = new StreamReader(_EulaFilePath);
                    _tStr = _FileReader.ReadToEnd();
                    TextBoxEula.Text = _tStr;
                }
                else
                {
                    // With no license file there is nothing to accept, so the caller sees Cancel,
                    // the same result as a confirmed decline.
                    DialogResult = DialogResult.Cancel;
                    Close();
                }
            }
            catch (Exception _exc)
            {
                // A read error is only logged; the form stays open, the box keeps its designer
                // placeholder text, and DialogResult is unchanged.
                Log.EngineLog("!*EulaForm OnLoad err: {0}", _exc.Message);
            }
            finally
            {
                if (_FileReader != null)
                {
                    _FileReader.Close();
                }
            }
        }

        private void OnAccept(object sender, System.EventArgs e)
        {
            // RegKey.Set logs failures instead of throwing, so the form still returns OK even when
            // the flag could not be stored.
            DialogResult = DialogResult.OK;
  
            RegKey _RegKey = new RegKey();
            _RegKey.Set("EulaShown", true);
            _RegKey.Close();

            Close();
        }

        private void OnDecline(object sender, System.EventArgs e)
        {
            if (MsgBox.Que("Are you sure? TelteRex will shut down"))
            {
                DialogResult = DialogResult.Cancel;
                Close();
            } 
        }

        public static bool ShouldShow()
        {
            RegKey _RegKey = new RegKey();
            // A missing value reads as false, so this returns true on first run and keeps
            // returning true until Accept has stored EulaShown.
            bool _RetVal = (_RegKey.GetBool("EulaShown", false) == false);
            _RegKey.Close();
            return _RetVal;
        }
	}
}
