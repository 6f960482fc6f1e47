// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the handheld's soft keyboard (not the product's
// code): this machine has a real keyboard, so the panel only keeps its state, raises EnabledChanged
// and reports where the keyboard would cover the screen.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : System.ComponentModel.Component
    {
        /// <summary>The handheld's soft keyboard is 80 pixels tall, above a 26-pixel menu bar.</summary>
        private const int PanelHeight = 80;
        private const int MenuHeight = 26;
        private bool m_Enabled;

        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    if (EnabledChanged != null)
                    {
                        EnabledChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public Rectangle Bounds
        {
            get
            {
                Rectangle screen = Screen.PrimaryScreen.Bounds;
                return new Rectangle(0, screen.Height - MenuHeight - PanelHeight, screen.Width, PanelHeight);
            }
        }
    }
}
