using System;
using System.Collections.Generic;
using Microsoft.WindowsCE.Forms;

namespace CalnoLia.Notification
{
    /// <summary>
    /// A shell notification with two soft keys. Every instance gets an id in the table that the
    /// one NotificationMessageWindow routes the shell's messages by (WM_COMMAND for a soft key,
    /// WM_NOTIFY for a bubble shown, dismissed or a link chosen). Showing the bubble in the shell
    /// (Visible) is not written yet: it belongs to the shell's notifications.
    /// </summary>
    public class TelterexNotification
    {
        private static Dictionary<int, TelterexNotification> m_Notifications = new Dictionary<int, TelterexNotification>();
        private static NotificationMessageWindow m_MsgWindow = null;
        private static int m_NextId = 1;

        private int m_Id;
        private string m_Caption = String.Empty;
        private string m_Text = String.Empty;
        private NotificationSoftKey m_LeftSoftKey;
        private NotificationSoftKey m_RightSoftKey;
        private int m_InitialDuration;
        private bool m_Visible;

        public event EventHandler LeftSoftKeyClick;
        public event EventHandler RightSoftKeyClick;
        public event ResponseSubmittedEventHandler ResponseSubmitted;
        public event EventHandler<BalloonChangedEventArgs> BalloonChanged;
        public event SpinnerClickEventHandler SpinnerClick;

        public TelterexNotification()
        {
            if (null == m_MsgWindow)
            {
                m_MsgWindow = new NotificationMessageWindow(m_Notifications);
            }
            // The soft key command carries the id in one byte.
            m_Id = m_NextId++ & 0xFF;
            m_Notifications[m_Id] = this;
        }

        public string Caption
        {
            get { return m_Caption; }
            set { m_Caption = value; }
        }

        /// <summary>
        /// The bubble's HTML.
        /// </summary>
        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }

        public NotificationSoftKey LeftSoftKey
        {
            get { return m_LeftSoftKey; }
            set { m_LeftSoftKey = value; }
        }

        public NotificationSoftKey RightSoftKey
        {
            get { return m_RightSoftKey; }
            set { m_RightSoftKey = value; }
        }

        /// <summary>
        /// How long the bubble shows at first, in milliseconds.
        /// </summary>
        public int InitialDuration
        {
            get { return m_InitialDuration; }
            set { m_InitialDuration = value; }
        }

        public bool Visible
        {
            get { return m_Visible; }
            set { m_Visible = value; }
        }

        internal void OnLeftSoftKeyClick(EventArgs e)
        {
            if (null != LeftSoftKeyClick)
            {
                LeftSoftKeyClick(this, e);
            }
        }

        internal void OnRightSoftKeyClick(EventArgs e)
        {
            if (null != RightSoftKeyClick)
            {
                RightSoftKeyClick(this, e);
            }
        }

        internal void OnResponseSubmitted(ResponseSubmittedEventArgs e)
        {
            if (null != ResponseSubmitted)
            {
                ResponseSubmitted(this, e);
            }
        }

        internal void OnBalloonChanged(BalloonChangedEventArgs e)
        {
            m_Visible = e.Visible;
            if (null != BalloonChanged)
            {
                BalloonChanged(this, e);
            }
        }

        internal void OnSpinnerClick(SpinnerClickEventArgs e)
        {
            if (null != SpinnerClick)
            {
                SpinnerClick(this, e);
            }
        }
    }
}
