using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace CalnoLia.SPControls
{
    /// <summary>
    /// This control derives from PictureBox so that it can provide a click event.
    /// </summary>
    public class ClickableImage : PictureBox, ISupportInitialize
    {
        /// <summary>
        /// Click subscribers run in base.OnClick before Clicked is raised; both get the same args.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            // we only have to do this because we need a discernible 
            // ONCLICK event.
            base.OnClick(e);
            if (Clicked != null)
                Clicked(this, e);
        }

        /// <summary>
        /// Happens when an image is "clicked".
        /// </summary>
        public event EventHandler Clicked;
        #region ISupportInitialize Members

        /// <summary>
        /// BeginInit and EndInit are empty, so batching initialization has no effect on this
        /// control.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        #endregion
    }
}
