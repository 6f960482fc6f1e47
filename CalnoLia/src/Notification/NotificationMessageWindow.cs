/*
 * Receives native Windows messages for a set of notifications and turns them into events on the
 * matching TelterexNotification. A WM_NOTIFY message carries an NMSHN structure: its IdFrom picks
 * the notification, and its Code picks the event (balloon shown or dismissed, link selected, or
 * spinner next or previous). A WM_COMMAND message packs the notification id and a soft-key code
 * into its WParam. Every message, handled or not, is then passed on to the base window procedure.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.WindowsCE.Forms;
namespace CalnoLia.Notification
{
    internal class NotificationMessageWindow : MessageWindow
    {
        private const int WM_NOTIFY = 0x004E;
        private const int WM_COMMAND = 0x0111;

        /// <summary>
        /// This holds the same dictionary object the caller passed in, so ids the owner adds later
        /// are seen here; the indexer throws if a message names an id that is absent.
        /// </summary>
        private Dictionary<int, TelterexNotification> m_notifications;

        public NotificationMessageWindow(Dictionary<int, TelterexNotification> notifications)
        {
            m_notifications = notifications;
        }

        /// <summary>
        /// Workhorse function to receive Windows API messages.
        /// </summary>
        /// <param name="m">The message received.</param>
        protected override void WndProc(ref Message m)
        {

            switch (m.Msg)
            {
                case WM_NOTIFY:
                    NMSHN notify = (NMSHN)Marshal.PtrToStructure(m.LParam, typeof(NMSHN));
                    TelterexNotification notification = m_notifications[notify.IdFrom];
                    switch (notify.Code)
                    {
                        case SHNN.DISMISS:
                            notification.OnBalloonChanged(new BalloonChangedEventArgs(false));
                            break;
                        case SHNN.SHOW:
                            notification.OnBalloonChanged(new BalloonChangedEventArgs(true));
                            break;
                        case SHNN.LINKSEL:
                            // For a link selection, Union1 holds a pointer to a Unicode string,
                            // which is read into a managed string and passed on as the response
                            // text.
                            String userData = Marshal.PtrToStringUni((IntPtr)notify.Union1);
                            notification.OnResponseSubmitted(new ResponseSubmittedEventArgs(userData));
                            break;
                        case SHNN.NAVNEXT:
                            notification.OnSpinnerClick(new SpinnerClickEventArgs(true));
                            break;
                        case SHNN.NAVPREV:
                            notification.OnSpinnerClick(new SpinnerClickEventArgs(false));
                            break;
                    }
                    break;
                case WM_COMMAND:
                    // Only the low 16 bits of WParam count. The high byte of those is the
                    // notification id and the low byte is the key code, where 0 means the left
                    // soft key and any other value the right. For example, WParam 0x0301 gives id
                    // 3 and key 1, so the right soft key fires.
                    uint command = (uint)(int)m.WParam & 0xFFFF;
                    int notificationId = (int)command >> 8;
                    byte keyCode = (byte)(command & 0xFF);
                    TelterexNotification wn = m_notifications[notificationId];
                    if (keyCode == 0)
                    {
                        wn.OnLeftSoftKeyClick(EventArgs.Empty);
                    }
                    else
                    {
                        wn.OnRightSoftKeyClick(EventArgs.Empty);
                    }
                    break;
            }
            base.WndProc(ref m);
        }
    }
}
