// Stand-in for Microsoft.WindowsCE.Forms.MessageWindow (not the product's code): a window that
// other processes of this machine reach with coredll's PostMessage/SendMessage (stubs/coredll/messages.c).
// Its handle is the port of a UDP socket bound on 127.0.0.1 (unique on the machine, nonzero, never
// 0xFFFF = HWND_BROADCAST), registered as the file <handheld folder>/windows/<handle> holding the
// process id, so a broadcast finds every window. A datagram is three little-endian 64-bit numbers:
// Msg, WParam, LParam. A background thread receives them and hands each to the thread that made
// the window, where WndProc runs when that thread pumps (Application.Run or Application.DoEvents).
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class MessageWindow : IDisposable
    {
        private const int HWND_BROADCAST = 0xFFFF;
        private const int PACKET_SIZE = 24;

        private delegate void DeliverInvoker(Message _Msg);

        private Socket m_Socket;
        private Control m_Owner;
        private IntPtr m_Hwnd;
        private string m_File;
        private volatile bool m_Disposed;

        public MessageWindow()
        {
            // A hidden control whose handle belongs to this thread: its queue is the window's queue.
            m_Owner = new Control();
            IntPtr ownerHandle = m_Owner.Handle;

            m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            m_Socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            int port = ((IPEndPoint)m_Socket.LocalEndPoint).Port;
            if (HWND_BROADCAST == port)
            {
                Socket other = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                other.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                m_Socket.Close();
                m_Socket = other;
                port = ((IPEndPoint)m_Socket.LocalEndPoint).Port;
            }
            m_Hwnd = (IntPtr)port;

            string folder = Path.Combine(Handheld.DeviceState.Folder, "windows");
            Directory.CreateDirectory(folder);
            m_File = Path.Combine(folder, port.ToString());
            // Written aside and renamed, so a reader never sees a half-written entry.
            string temp = m_File + ".new";
            File.WriteAllText(temp, Process.GetCurrentProcess().Id.ToString());
            File.Delete(m_File);
            File.Move(temp, m_File);

            Thread receiver = new Thread(new ThreadStart(Receive));
            receiver.IsBackground = true;
            receiver.Name = "MessageWindow " + port;
            receiver.Start();
        }

        public IntPtr Hwnd
        {
            get { return m_Hwnd; }
        }

        protected virtual void WndProc(ref Message m)
        {
        }

        public void Dispose()
        {
            if (m_Disposed)
            {
                return;
            }
            m_Disposed = true;
            File.Delete(m_File);
            m_Socket.Close();
            m_Owner.Dispose();
        }

        private void Receive()
        {
            byte[] packet = new byte[PACKET_SIZE];
            while (!m_Disposed)
            {
                int length;
                try
                {
                    length = m_Socket.Receive(packet);
                }
                catch (Exception)
                {
                    return;
                }
                if (PACKET_SIZE != length || m_Disposed)
                {
                    continue;
                }
                Message msg = Message.Create(m_Hwnd, (int)BitConverter.ToInt64(packet, 0),
                    (IntPtr)BitConverter.ToInt64(packet, 8), (IntPtr)BitConverter.ToInt64(packet, 16));
                try
                {
                    m_Owner.BeginInvoke(new DeliverInvoker(Deliver), msg);
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        private void Deliver(Message _Msg)
        {
            if (!m_Disposed)
            {
                WndProc(ref _Msg);
            }
        }
    }
}
