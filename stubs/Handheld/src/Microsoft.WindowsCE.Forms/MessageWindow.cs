// Stand-in for Microsoft.WindowsCE.Forms.MessageWindow (not the product's code): a window that
// other processes of this machine reach with coredll's PostMessage/SendMessage (stubs/coredll/messages.c).
// Its handle is the port of a UDP socket bound on 127.0.0.1 (unique on the machine, nonzero, never
// 0xFFFF = HWND_BROADCAST), registered as the file <handheld folder>/hwnd/<handle> holding the
// process id, so a broadcast finds every window. A datagram is three little-endian 64-bit numbers:
// Msg, WParam, LParam. A background thread receives them and hands each to the thread that made
// the window, where WndProc runs when that thread pumps (Application.Run or Application.DoEvents).
// The shell's WM_NOTIFY (stubs/Tray) carries its NMSHN as data instead: after the three numbers
// come idFrom, code and lParam (64-bit) and the link's UTF-16 text; this window builds the NMSHN
// (hwndFrom, idFrom, code, lParam, dwReturn, then the link pointer in the first 32-bit half of the
// union) in its own memory, passes its address as LParam and frees it after WndProc. The link text
// lies below 2 GB, where the handheld's 32-bit pointers reach.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class MessageWindow : IDisposable
    {
        private const int HWND_BROADCAST = 0xFFFF;
        private const int PACKET_SIZE = 24;
        private const int NOTIFY_SIZE = 48;
        private const int WM_NOTIFY = 0x004E;

        private delegate void DeliverInvoker(Message _Msg, byte[] _Notify);

        [DllImport("libc")]
        private static extern IntPtr mmap(IntPtr _Addr, UIntPtr _Length, int _Prot, int _Flags, int _Fd, IntPtr _Offset);

        [DllImport("libc")]
        private static extern int munmap(IntPtr _Addr, UIntPtr _Length);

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

            string folder = Path.Combine(Handheld.DeviceState.Folder, "hwnd");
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
            byte[] packet = new byte[65536];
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
                if ((PACKET_SIZE != length && length < NOTIFY_SIZE) || m_Disposed)
                {
                    continue;
                }
                Message msg = Message.Create(m_Hwnd, (int)BitConverter.ToInt64(packet, 0),
                    (IntPtr)BitConverter.ToInt64(packet, 8), (IntPtr)BitConverter.ToInt64(packet, 16));
                byte[] notify = null;
                if (length >= NOTIFY_SIZE && WM_NOTIFY == msg.Msg)
                {
                    notify = new byte[length - PACKET_SIZE];
                    Array.Copy(packet, PACKET_SIZE, notify, 0, notify.Length);
                }
                try
                {
                    m_Owner.BeginInvoke(new DeliverInvoker(Deliver), msg, notify);
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        private void Deliver(Message _Msg, byte[] _Notify)
        {
            if (m_Disposed)
            {
                return;
            }
            if (null == _Notify)
            {
                WndProc(ref _Msg);
                return;
            }
            int ptr = IntPtr.Size;
            IntPtr nmshn = Marshal.AllocHGlobal(ptr + 24);
            int linkSize = _Notify.Length - 24 + 2;
            IntPtr link = LowAlloc(linkSize);
            try
            {
                Marshal.WriteIntPtr(nmshn, IntPtr.Zero);
                Marshal.WriteInt32(nmshn, ptr, (int)BitConverter.ToInt64(_Notify, 0));
                Marshal.WriteInt32(nmshn, ptr + 4, (int)BitConverter.ToInt64(_Notify, 8));
                Marshal.WriteInt32(nmshn, ptr + 8, (int)BitConverter.ToInt64(_Notify, 16));
                Marshal.WriteInt32(nmshn, ptr + 12, 0);
                Marshal.WriteInt32(nmshn, ptr + 16, (int)(long)link);
                Marshal.WriteInt32(nmshn, ptr + 20, 0);
                if (IntPtr.Zero != link)
                {
                    Marshal.Copy(_Notify, 24, link, linkSize - 2);
                    Marshal.WriteInt16(link, linkSize - 2, 0);
                }
                _Msg.LParam = nmshn;
                WndProc(ref _Msg);
            }
            finally
            {
                Marshal.FreeHGlobal(nmshn);
                if (IntPtr.Zero != link)
                {
                    munmap(link, (UIntPtr)(ulong)linkSize);
                }
            }
        }

        /// <summary>Memory below 2 GB (read and write, private), or IntPtr.Zero.</summary>
        private static IntPtr LowAlloc(int _Size)
        {
            for (long hint = 0x10000000; hint < 0x70000000; hint += 0x01000000)
            {
                IntPtr p = mmap((IntPtr)hint, (UIntPtr)(ulong)_Size, 3, 0x22, -1, IntPtr.Zero);
                if ((long)p > 0 && (long)p + _Size < 0x7FFFFFFF)
                {
                    return p;
                }
                if ((long)p != -1)
                {
                    munmap(p, (UIntPtr)(ulong)_Size);
                }
            }
            return IntPtr.Zero;
        }
    }
}
