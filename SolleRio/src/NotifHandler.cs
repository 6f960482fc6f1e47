/*
 * Receives window messages and routes WM_COMMAND notifications, keyed by their WParam code, to the
 * Wi-Fi tab of the single form-logic instance.
 */
using Microsoft.WindowsCE.Forms;

namespace SolleRio
{
    class NotifHandler : MessageWindow
    {
        /// <summary>
        /// Codes compared against the WParam of a WM_COMMAND message; any other code is ignored.
        /// </summary>
        const int ConnectMsg = 1001;
        const int WiFiOffMsg = 1002;
        const int PowerOnMsg = 1003;

        const int WmCommand = 0x111;

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WmCommand:
                    switch ((int)m.WParam)
                    {
                        case ConnectMsg:
                            TelteRexFormLogic.UnqInst.m_WiFiTab.LostSignalMode();
                            break;
                        case WiFiOffMsg:
                            TelteRexFormLogic.UnqInst.m_WiFiTab.TurnWiFiOff();
                            break;
                        case PowerOnMsg:
                            TelteRexFormLogic.UnqInst.m_WiFiTab.DeviceWoke();
                            break;
                    }
                    break;
            }
            // Every message, handled or not, is still passed on to the base window procedure.
            base.WndProc(ref m);
        }
    }
}
