using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.WindowsCE.Forms;

namespace CalnoLia.Notification
{
    /// <summary>
    /// A shell notification with two soft keys. Every instance gets an id in the table that the
    /// one NotificationMessageWindow routes the shell's messages by (WM_COMMAND for a soft key,
    /// WM_NOTIFY for a bubble shown, dismissed or a link chosen). The shell shows it while Visible;
    /// setting Text puts it up (or changes the one shown), and changes made while it shows reach
    /// the shell at once.
    /// </summary>
    public class TelterexNotification
    {
        private static Dictionary<int, TelterexNotification> m_Notifications = new Dictionary<int, TelterexNotification>();
        private static NotificationMessageWindow m_MsgWindow = null;
        private static int m_NextId = 1;
        // The class of the GUI's notifications in the shell; the id tells them apart.
        private static Guid m_Clsid = new Guid("3b7d9e42-6c15-4a8f-b2e0-51d4c9a7f306");
        private const SHNUM ALL_FIELDS = SHNUM.PRIORITY | SHNUM.DURATION | SHNUM.HTML | SHNUM.TITLE | SHNUM.SOFTKEYCMDS;
        /// <summary>
        /// Set: the notifications play no sound (the shell's SILENT flag).
        /// </summary>
        public static bool Silent = false;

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
            set
            {
                m_Caption = value;
                UpdateShown();
            }
        }

        /// <summary>
        /// The bubble's HTML.
        /// </summary>
        public string Text
        {
            get { return m_Text; }
            set
            {
                m_Text = value;
                if (m_Visible)
                {
                    UpdateShown();
                }
                else
                {
                    Visible = true;
                }
            }
        }

        public NotificationSoftKey LeftSoftKey
        {
            get { return m_LeftSoftKey; }
            set
            {
                m_LeftSoftKey = value;
                UpdateShown();
            }
        }

        public NotificationSoftKey RightSoftKey
        {
            get { return m_RightSoftKey; }
            set
            {
                m_RightSoftKey = value;
                UpdateShown();
            }
        }

        /// <summary>
        /// How long the bubble shows at first, in milliseconds.
        /// </summary>
        public int InitialDuration
        {
            get { return m_InitialDuration; }
            set
            {
                m_InitialDuration = value;
                UpdateShown();
            }
        }

        public bool Visible
        {
            get { return m_Visible; }
            set
            {
                if (value == m_Visible)
                {
                    return;
                }
                if (value)
                {
                    SHNOTIFICATIONDATA data = ShellData();
                    m_Visible = 0 == SHNotificationAdd(ref data);
                }
                else
                {
                    SHNotificationRemove(ref m_Clsid, m_Id);
                    m_Visible = false;
                }
            }
        }

        private void UpdateShown()
        {
            if (m_Visible)
            {
                SHNOTIFICATIONDATA data = ShellData();
                SHNotificationUpdate(ALL_FIELDS, ref data);
            }
        }

        /// <summary>
        /// The shell's answers come to the message window: a soft key's command is the id in the
        /// high byte and the key (0 left, 1 right) in the low one.
        /// </summary>
        private SHNOTIFICATIONDATA ShellData()
        {
            SHNOTIFICATIONDATA data = new SHNOTIFICATIONDATA();
            data.cbStruct = Marshal.SizeOf(typeof(SHNOTIFICATIONDATA));
            data.dwID = m_Id;
            data.npPriority = SHNP.INFORM;
            data.csDuration = m_InitialDuration / 1000;
            data.grfFlags = Silent ? SHNF.SILENT : 0;
            data.clsid = m_Clsid;
            data.hwndSink = m_MsgWindow.Hwnd;
            data.pszHTML = m_Text;
            data.pszTitle = m_Caption;
            data.leftSoftKey = SoftKey(m_LeftSoftKey, 0);
            data.rightSoftKey = SoftKey(m_RightSoftKey, 1);
            return data;
        }

        private SOFTKEYNOTIFY SoftKey(NotificationSoftKey _Key, int _Index)
        {
            SOFTKEYNOTIFY key = new SOFTKEYNOTIFY();
            key.skc.wpCmd = (uint)((m_Id << 8) | _Index);
            if (null != _Key)
            {
                key.pszTitle = _Key.Title;
                key.skc.grfFlags = (uint)_Key.Type;
            }
            return key;
        }

        [DllImport("coredll.dll")]
        private static extern int SHNotificationAdd(ref SHNOTIFICATIONDATA _Data);

        [DllImport("coredll.dll")]
        private static extern int SHNotificationUpdate(SHNUM _Mask, ref SHNOTIFICATIONDATA _Data);

        [DllImport("coredll.dll")]
        private static extern int SHNotificationRemove(ref Guid _Clsid, int _Id);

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
