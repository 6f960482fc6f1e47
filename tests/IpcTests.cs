using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using BelraBex;
using Xunit;

/// <summary>
/// The client's bridge (BelraBex) and a window in another process (bin/IpcPeer.exe, answering as
/// the service does) exchange window messages through coredll's PostMessage.
/// Each test has a device of its own (HANDHELD_DIR), shared with the peer; in the collection of
/// the tests that set it or start programs found by name on the whole machine (ElmeNix).
/// </summary>
[Collection("Handheld")]
public class IpcTests
{
    public IpcTests()
    {
        string dir = Path.Combine(Path.GetTempPath(), "ipc-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("HANDHELD_DIR", dir);
    }

    class Events : IWiFiEvents, IServerEvents, IWiFiListUpdater
    {
        public List<string> Calls = new List<string>();
        public void ScanUpdated() { Calls.Add("ScanUpdated"); }
        public void WiFiOff() { Calls.Add("WiFiOff"); }
        public void WiFiOn() { Calls.Add("WiFiOn"); }
        public void WiFiDisconnect() { Calls.Add("WiFiDisconnect"); }
        public void WiFiConnect() { Calls.Add("WiFiConnect"); }
        public void SeeOnlyCP() { Calls.Add("SeeOnlyCP"); }
        public void CacheUpdated() { Calls.Add("CacheUpdated"); }
        public void ManualConnectDone() { Calls.Add("ManualConnectDone"); }
        public void AutomaticConFailed() { Calls.Add("AutomaticConFailed"); }
        public void ActivSyncDetected() { Calls.Add("ActivSyncDetected"); }
        public void SeekModeDone() { Calls.Add("SeekModeDone"); }
        public void ServiceTerminated() { Calls.Add("ServiceTerminated"); }
        public void TryingToConnect(string _SSID) { Calls.Add("TryingToConnect " + _SSID); }
        public void ManualTryingToConnect(string _SSID) { Calls.Add("ManualTryingToConnect " + _SSID); }
        public void WiFiAssociated(string _SSID) { Calls.Add("WiFiAssociated " + _SSID); }
        public void VerifyingAP(string _SSID) { Calls.Add("VerifyingAP " + _SSID); }
        public void ManualVerifyingAP(string _SSID) { Calls.Add("ManualVerifyingAP " + _SSID); }
        public void ManualConFailed(string _SSID) { Calls.Add("ManualConFailed " + _SSID); }
        public void DisplayLog(string _Log, Util.LogType _LogType) { Calls.Add("DisplayLog"); }
        public void VersionUpdate(string updateFilePath) { Calls.Add("VersionUpdate"); }
        public void ServiceIsUp() { Calls.Add("ServiceIsUp"); }
        public void ClientRegRes(bool _Success) { Calls.Add("ClientRegRes " + _Success); }
        public void LoginRes(Prot.Enums.ECStatus _ECStatus) { Calls.Add("LoginRes " + _ECStatus); }
        public void TopologyRes(short _NumUsrsOnSpot) { Calls.Add("TopologyRes " + _NumUsrsOnSpot); }
        public void UpdateList(Comm.APInfo _APInfo) { Calls.Add(_APInfo.Name + (_APInfo.Locked ? " locked" : " open")); }
        public void ClearList() { Calls.Add("ClearList"); }
    }

    [Fact]
    public void ClientAndServiceWindowsExchangeMessages()
    {
        string windows = Path.Combine(Handheld.DeviceState.Folder, "hwnd");
        Process peer = Programs.Start("IpcPeer.exe", "", Environment.GetEnvironmentVariable("HOME"), "HANDHELD_DIR", Handheld.DeviceState.Folder);
        try
        {
            // The peer's window is registered before the client's broadcast goes out.
            for (int i = 0; i < 200 && !File.Exists(Path.Combine(windows, PeerHandle(windows, peer.Id))); i++)
            {
                Thread.Sleep(50);
            }
            Events events = new Events();
            Assert.True(BelraBexMan.Start(events, events, false));
            EndStartedWatchdog();

            // The broadcast reached the peer, whose handle came back before its Wi-Fi news.
            Pump(events, 1);
            // The service's handle is known: the client's message reaches it, and the peer's answer
            // names what it wrote in the registry after the client started.
            ServiceNotifier.ManualConnect("00-11-22-33-44-55", "key");
            Pump(events, 3);
            Assert.Equal(new[] { "WiFiOn", "ManualTryingToConnect spot 00-11-22-33-44-55", "LoginRes STATUS_FAIL" }, events.Calls);
            Assert.Equal("spot 00-11-22-33-44-55", ServiceQuery.ConnectedSSID);

            ServiceNotifier.QuitService();
            Assert.True(peer.WaitForExit(10000));
        }
        finally
        {
            Programs.Kill(peer);
        }
    }

    [Fact]
    public void ListSavedByCommIsReadByServiceQuery()
    {
        File.WriteAllText(Path.Combine(Handheld.DeviceState.Folder, "spots.txt"),
            "Cafe, 00-11-22-33-44-01, -50, open, , 0\nHomeNet, 00-11-22-33-44-02, -60, WPA, secret, 0\n");
        Comm.WiFiOnOff.Enabled = true;
        List<Comm.APInfo> scan = Comm.WiFiImpl.Scan();
        Assert.True(Comm.APInfo.SaveList(Util.Consts.Comon.ConListName, scan.FindAll(ap => !ap.Locked)));
        Assert.True(Comm.APInfo.SaveList(Util.Consts.Comon.LockedListName, scan.FindAll(ap => ap.Locked)));

        Events events = new Events();
        Assert.True(ServiceQuery.ReadConnectList(events));
        Assert.True(ServiceQuery.ReadLockedList(events));
        Assert.Equal(new[] { "Cafe open", "HomeNet locked" }, events.Calls);
    }

    static string PeerHandle(string _Windows, int _Pid)
    {
        foreach (string file in Directory.Exists(_Windows) ? Directory.GetFiles(_Windows) : new string[0])
        {
            if (File.ReadAllText(file).Trim() == _Pid.ToString())
            {
                return Path.GetFileName(file);
            }
        }
        return "none";
    }

    /// <summary>
    /// Pumps this thread's window messages until _Count calls came (WndProc runs here).
    /// </summary>
    static void Pump(Events _Events, int _Count)
    {
        for (int i = 0; i < 500 && _Events.Calls.Count < _Count; i++)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// BelraBexMan.Start runs the watchdog (ElmeNix.exe) when none runs; the test ends the one it
    /// started (a child of this process, by its id), before it starts a service of its own.
    /// </summary>
    static void EndStartedWatchdog()
    {
        string self = Process.GetCurrentProcess().Id.ToString();
        foreach (string dir in Directory.GetDirectories("/proc"))
        {
            try
            {
                string stat = File.ReadAllText(Path.Combine(dir, "stat"));
                string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                if (fields[1] == self && File.ReadAllText(Path.Combine(dir, "cmdline")).Contains("ElmeNix.exe"))
                {
                    Process.GetProcessById(int.Parse(Path.GetFileName(dir))).Kill();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
