// The client end of EngineTests (test code, not the product's): BelraBex in a process of its own, as
// the GUI uses it. BelraBexMan.Start runs the watchdog, which runs the service. Each event the
// service's messages give is a line on stdout; "ready" once the service's window is known. Each line
// on stdin is a command: auto, manual, on, off, restart, repair, clearcache, connect <mac> [key],
// login <user> [password], guest, values, lists, quit (the service), exit (this client).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BelraBex;

namespace EngineClient
{
    /// <summary>
    /// Turns every callback from BelraBex into one stdout line, which the test side matches by its
    /// start; for example, TryingToConnect("Library") prints "TryingToConnect Library".
    /// </summary>
    class Events : IWiFiEvents, IServerEvents, IWiFiListUpdater
    {
        /// <summary>
        /// Flushes after each line so every event reaches the reading process as soon as it is
        /// written.
        /// </summary>
        static void Out(string _Line) { Console.WriteLine(_Line); Console.Out.Flush(); }
        public void ScanUpdated() { Out("ScanUpdated"); }
        public void WiFiOff() { Out("WiFiOff"); }
        public void WiFiOn() { Out("WiFiOn"); }
        public void WiFiDisconnect() { Out("WiFiDisconnect"); }
        public void WiFiConnect() { Out("WiFiConnect"); }
        public void SeeOnlyCP() { Out("SeeOnlyCP"); }
        public void CacheUpdated() { Out("CacheUpdated"); }
        public void ManualConnectDone() { Out("ManualConnectDone"); }
        public void AutomaticConFailed() { Out("AutomaticConFailed"); }
        public void ActivSyncDetected() { Out("ActivSyncDetected"); }
        public void SeekModeDone() { Out("SeekModeDone"); }
        public void ServiceTerminated() { Out("ServiceTerminated"); }
        public void TryingToConnect(string _SSID) { Out("TryingToConnect " + _SSID); }
        public void ManualTryingToConnect(string _SSID) { Out("ManualTryingToConnect " + _SSID); }
        public void WiFiAssociated(string _SSID) { Out("WiFiAssociated " + _SSID); }
        public void VerifyingAP(string _SSID) { Out("VerifyingAP " + _SSID); }
        public void ManualVerifyingAP(string _SSID) { Out("ManualVerifyingAP " + _SSID); }
        public void ManualConFailed(string _SSID) { Out("ManualConFailed " + _SSID); }
        /// <summary>
        /// Log lines are dropped, so a log entry gives no stdout line.
        /// </summary>
        public void DisplayLog(string _Log, Util.LogType _LogType) { }
        public void VersionUpdate(string updateFilePath) { Out("VersionUpdate " + updateFilePath); }
        public void ServiceIsUp() { Out("ServiceIsUp"); }
        public void ClientRegRes(bool _Success) { Out("ClientRegRes " + _Success); }
        public void LoginRes(Prot.Enums.ECStatus _ECStatus) { Out("LoginRes " + _ECStatus); }
        public void TopologyRes(short _NumUsrsOnSpot) { Out("TopologyRes " + _NumUsrsOnSpot); }
        /// <summary>
        /// One indented line per spot: name, "locked" or "open", then " verified", " cp" and "
        /// unseen" as they apply; an open, verified, seen spot named Library prints "  Library open
        /// verified".
        /// </summary>
        public void UpdateList(Comm.APInfo _AP) { Out(String.Format("  {0} {1}{2}{3}{4}", _AP.Name, _AP.Locked ? "locked" : "open", _AP.Verified ? " verified" : "", _AP.IsCP ? " cp" : "", _AP.Seen ? "" : " unseen")); }
        /// <summary>
        /// Indented like a spot line, so it is read as part of a list.
        /// </summary>
        public void ClearList() { Out("  (empty)"); }
    }

    class Program
    {
        /// <summary>
        /// Shared by the reader thread, which adds lines, and the main loop, which takes them;
        /// every access holds a lock on the queue.
        /// </summary>
        static Queue<string> m_Commands = new Queue<string>();

        static void Main()
        {
            Events events = new Events();
            // Reading stdin on its own thread keeps the main loop free to pump messages while
            // ReadLine blocks.
            Thread reader = new Thread(delegate()
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lock (m_Commands) { m_Commands.Enqueue(line); }
                }
                // When stdin closes, an "exit" is queued so the client still tells the service it
                // quit and stops BelraBex.
                lock (m_Commands) { m_Commands.Enqueue("exit"); }
            });
            // A background thread still blocked in ReadLine does not keep the process alive after
            // Main returns.
            reader.IsBackground = true;
            reader.Start();

            BelraBexMan.Start(events, events, true);
            // The private static m_ServiceHWND holds the service's window; it stays IntPtr.Zero
            // until that window is known.
            FieldInfo serviceHwnd = typeof(ServiceNotifier).GetField("m_ServiceHWND", BindingFlags.NonPublic | BindingFlags.Static);
            bool ready = false;
            while (true)
            {
                // Pumps this thread's messages, through which the service's messages become Events
                // callbacks; each 20 ms turn handles at most one command.
                Application.DoEvents();
                Thread.Sleep(20);
                // "ready" is printed once, on the first turn that finds the window set.
                if (!ready && (IntPtr)serviceHwnd.GetValue(null) != IntPtr.Zero)
                {
                    ready = true;
                    Console.WriteLine("ready");
                }
                string cmd = null;
                // Takes at most one command per turn; with none queued, the loop goes back to
                // pumping.
                lock (m_Commands) { if (m_Commands.Count > 0) cmd = m_Commands.Dequeue(); }
                if (cmd == null)
                {
                    continue;
                }
                // Splits on single spaces: "connect 00-11-22-33-44-01 secret123" gives the MAC in
                // arg[1] and the key in arg[2]; with no third word the key is "".
                string[] arg = cmd.Split(' ');
                // A command matching no case does nothing but flush.
                switch (arg[0])
                {
                    case "auto": ServiceNotifier.SetAutoMode(); break;
                    case "manual": ServiceNotifier.SetManualMode(); break;
                    case "on": ServiceNotifier.TurnWiFiOn(); break;
                    case "off": ServiceNotifier.TurnWiFiOff(); break;
                    case "restart": ServiceNotifier.Restart(); break;
                    case "repair": ServiceNotifier.RepairWiFi(); break;
                    case "clearcache": ServiceNotifier.ClearCache(); break;
                    case "connect": ServiceNotifier.ManualConnect(arg[1], arg.Length > 2 ? arg[2] : ""); break;
                    case "login": ServiceNotifier.LoginToServer(arg[1], arg.Length > 2 ? arg[2] : ""); break;
                    case "guest": ServiceNotifier.GuestLoginToServer(); break;
                    case "quit": ServiceNotifier.QuitService(); break;
                    case "values":
                        // One line that begins with "values", with the fields in a fixed order, so
                        // the reader can match its ending.
                        Console.WriteLine("values HasWiFi={0} WiFiIsOn={1} Auto={2} Manual={3} Adapter={4} {5} Total={6} Open={7} Locked={8} CP={9} Verified={10} Connected={11}",
                            ServiceQuery.HasWiFiCard, ServiceQuery.WiFiIsOn, ServiceQuery.IsAutoMode, ServiceQuery.IsManualMode,
                            ServiceQuery.AdapterName, ServiceQuery.AdapterMac, ServiceQuery.TotalNumberOfSpots, ServiceQuery.NumberOfOpenSpots,
                            ServiceQuery.NumberOfLockedSpots, ServiceQuery.NumberOfCaptiveSpots, ServiceQuery.NumberOfVerifiedSpots, ServiceQuery.ConnectedSSID);
                        break;
                    case "lists":
                        // Each header line is followed by the spot lines that the list read sends
                        // to UpdateList or ClearList.
                        Console.WriteLine("ConList");
                        ServiceQuery.ReadConnectList(events);
                        Console.WriteLine("LockedList");
                        ServiceQuery.ReadLockedList(events);
                        break;
                    case "exit":
                        // "exit" tells the service this client has quit and then ends the client,
                        // while "quit" asks the service to end and the client keeps running.
                        ServiceNotifier.ClientHasQuit();
                        BelraBexMan.Stop();
                        return;
                }
                // Lines written straight to Console.Out here are flushed before the next turn.
                Console.Out.Flush();
            }
        }
    }
}
