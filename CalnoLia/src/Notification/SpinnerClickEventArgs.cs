/*
 * Carries the direction of a spinner press: true for next and false for previous, as set by the
 * notification message window.
 */
using System;

namespace CalnoLia.Notification
{
    public class SpinnerClickEventArgs : EventArgs
    {
        private bool forward;
        public SpinnerClickEventArgs(bool forward)
        {
            this.forward = forward;
        }

        public bool Forward
        {
            get
            {
                return forward;
            }
        }
    }
}
