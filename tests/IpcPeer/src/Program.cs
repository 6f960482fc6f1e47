// The other end of IpcTests (test code, not the product's): a window in its own process that
// answers the client's messages as the service does, until the client tells it to quit.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace IpcPeer
{
    class PeerWindow : Microsoft.WindowsCE.Forms.MessageWindow
    {
        [DllImport("coredll.dll")]
        static extern int PostMessage(IntPtr HWND, uint Msg, IntPtr wParam, long lParam);

        public bool Quit;
        private IntPtr m_Client;

        protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message m)
        {
            Console.WriteLine("IpcPeer window {0}: message {1}, WParam {2}", Hwnd, m.Msg, m.WParam);
            switch (m.Msg)
            {
                case 20001: // TELTEREX_CLIENT_UP_MSG, WParam: the client's window
                    m_Client = m.WParam;
                    PostMessage(m_Client, 10002, Hwnd, 0); // TELTEREX_SERVICE_HWND_MSG
                    PostMessage(m_Client, 10007, IntPtr.Zero, 0); // TELTEREX_SERVICE_WIFI_ON_MSG
                    break;
                case 20016: // TELTEREX_CLIENT_MANUAL_CONNECT_MSG, the spot's MAC in the registry
                    RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\PelbeVik");
                    string spot = "spot " + key.GetValue("MacAddr");
                    key.SetValue("ManualTryingToConnect", spot);
                    key.SetValue("ConnectedSSID", spot);
                    key.Close();
                    PostMessage(m_Client, 10016, IntPtr.Zero, 0); // TELTEREX_SERVICE_MAN_TRYING_TO_CONNECT_MSG
                    PostMessage(m_Client, 10201, IntPtr.Zero, 1); // TELTEREX_SERVICE_LOGIN_RES_MSG, STATUS_FAIL
                    break;
                case 20017: // TELTEREX_CLIENT_QUIT_SERVICE_MSG
                    Quit = true;
                    break;
            }
        }
    }

    class Program
    {
        static void Main()
        {
            PeerWindow window = new PeerWindow();
            Console.WriteLine("IpcPeer window {0} up", window.Hwnd);
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!window.Quit && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            window.Dispose();
        }
    }
}
