/*
 * A user control that holds a single WebBrowser docked to fill it, so the browser resizes with the
 * panel. The browser is a public field, so the host sets its content directly. Dispose releases
 * the designer container only when disposing is true.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace OneTouch
{
    public class HelpPanel : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Public field, reached directly by the host.
        /// </summary>
        public WebBrowser WebBrowse;

        public HelpPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.WebBrowse = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // WebBrowse
            // 
            this.WebBrowse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WebBrowse.Location = new System.Drawing.Point(0, 0);
            this.WebBrowse.Name = "WebBrowse";
            this.WebBrowse.Size = new System.Drawing.Size(216, 284);
            // 
            // HelpPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.WebBrowse);
            this.Name = "HelpPanel";
            this.Size = new System.Drawing.Size(216, 284);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
