// Stand-in for Microsoft.WindowsCE.Forms.BalloonChangedEventArgs (not the product's code): a
// notification bubble was shown or dismissed.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public class BalloonChangedEventArgs : EventArgs
    {
        private bool m_Visible;

        public BalloonChangedEventArgs(bool _Visible)
        {
            m_Visible = _Visible;
        }

        public bool Visible
        {
            get { return m_Visible; }
        }
    }
}
