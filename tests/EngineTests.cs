using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Xunit;

/// <summary>
/// The service (PelbeVik.exe and its Engine) as a user meets it: started in a home of its own with
/// the radio stand-in's spots, a client of the project's own (bin/EngineClient.exe, BelraBex in
/// another process) giving commands and reading the service's messages and values, the test sites
/// of CfgParams.xml served here. Sparams.xml points the server session at this machine, where some
/// tests run the server stand-in.
/// </summary>
[Collection("Handheld")]
public class EngineTests : IDisposable
{
    const string OriginalList = "OldOpen\t\n";
    readonly string m_Home = Programs.NewHome();
    readonly string m_Device;
    /// <summary>
    /// The install folder's settings that these runs write (the service saves User.xml and
    /// UpdtParams.xml there), as they were before.
    /// </summary>
    readonly Dictionary<string, string> m_BinBefore = new Dictionary<string, string>();
    readonly string m_SrvrData;
    /// <summary>
    /// The file of the service's registry key.
    /// </summary>
    readonly string m_Values;
    readonly int m_SrvrPort;
    TelteRexServer.Server m_Server;
    readonly HttpListener m_Site = new HttpListener();
    /// <summary>
    /// The test sites answer with an error: a spot has no Internet.
    /// </summary>
    volatile bool m_SiteDown = false;
    readonly List<string> m_Lines = new List<string>();
    Process m_Service;
    Process m_Client;

    public EngineTests()
    {
        m_Device = Path.Combine(m_Home, ".handheld");
        m_Values = Path.Combine(m_Home, ".mono/registry/CurrentUser/software/pelbevik/values.xml");
        Directory.CreateDirectory(m_Device);
        File.WriteAllText(Path.Combine(m_Device, "spots.txt"),
            "HomeNet, 00-11-22-33-44-01, -45, WPA, secret123, 0\nCafe, 00-11-22-33-44-02, -62, open, , 0\n" +
            "Library, 00-11-22-33-44-03, -55, open, , 0\nOffice, 00-11-22-33-44-04, -70, WEP, abcde, 0\n");
        File.WriteAllText(Path.Combine(m_Device, "preferred.txt"), OriginalList);
        // The EULA was accepted; the service starts in manual mode.
        SetReg("telterex", "EulaShown", 1);
        SetReg("pelbevik", "AutuMode", 0);

        string site = string.Format("http://127.0.0.1:{0}/", Programs.FreePort());
        m_Site.Prefixes.Add(site);
        m_Site.Start();
        Thread server = new Thread(delegate()
        {
            try
            {
                while (true)
                {
                    HttpListenerResponse res = m_Site.GetContext().Response;
                    res.StatusCode = m_SiteDown ? 500 : 200;
                    res.Close();
                }
            }
            catch (Exception)
            {
            }
        });
        server.IsBackground = true;
        server.Start();
        foreach (string name in new[] { "CfgParams.xml", "Sparams.xml", "User.xml", "UpdtParams.xml" })
        {
            string file = Path.Combine(Programs.Bin, name);
            m_BinBefore[file] = File.Exists(file) ? File.ReadAllText(file) : null;
            File.Delete(file);
        }
        File.WriteAllText(Path.Combine(Programs.Bin, "CfgParams.xml"),
            string.Format("<InitCfg><m_CnnWebSite>{0}</m_CnnWebSite><m_BbcWebSite>{0}</m_BbcWebSite></InitCfg>", site));
        // The update's port travels as an Int16.
        m_SrvrPort = new Random().Next(20000, 32000);
        while (!Programs.IsFree(m_SrvrPort))
        {
            m_SrvrPort++;
        }
        File.WriteAllText(Path.Combine(Programs.Bin, "Sparams.xml"), string.Format("<SrvrMan><m_FixedGatewayIP>{0}</m_FixedGatewayIP>" +
            "<m_FixedGatewayPort>{1}</m_FixedGatewayPort><m_MilliSecRetryTimeOutRegular>1000</m_MilliSecRetryTimeOutRegular></SrvrMan>", IPAddress.Loopback, m_SrvrPort));
        m_SrvrData = Path.Combine(m_Home, "server");
        Directory.CreateDirectory(m_SrvrData);
        File.WriteAllText(Path.Combine(m_SrvrData, "users.txt"), "guest@mail.example GUEST_PASSWORD\nann@mail.example s3cret\n");

        m_Service = Programs.Start("PelbeVik.exe", "", m_Home);
        // Up before the client's watchdog starts its copy: two copies starting at once both end.
        Assert.True(SpinWait.SpinUntil(() => File.ReadAllText(m_Values).Contains("HasWiFi"), 30000));
        StartClient();
    }

    /// <summary>
    /// The client, with its lines from the start.
    /// </summary>
    void StartClient()
    {
        lock (m_Lines)
        {
            m_Lines.Clear();
        }
        ProcessStartInfo client = new ProcessStartInfo("mono", "\"" + Path.Combine(Programs.Bin, "EngineClient.exe") + "\"");
        client.UseShellExecute = false;
        client.RedirectStandardInput = true;
        client.RedirectStandardOutput = true;
        client.WorkingDirectory = Programs.Bin;
        client.EnvironmentVariables["HOME"] = m_Home;
        client.EnvironmentVariables["MONO_IOMAP"] = "all";
        client.EnvironmentVariables.Remove("HANDHELD_DIR");
        Process started = Process.Start(client);
        started.OutputDataReceived += delegate(object _S, DataReceivedEventArgs _E)
        {
            lock (m_Lines)
            {
                if (started == m_Client)
                {
                    m_Lines.Add(_E.Data);
                    Monitor.PulseAll(m_Lines);
                }
            }
        };
        m_Client = started;
        m_Client.BeginOutputReadLine();
        WaitFor("ready");
        // The client started the watchdog: its service ends at once beside this one, and so does it.
        // Else it would stand in for a service a test stops.
        Assert.True(SpinWait.SpinUntil(() => Processes("ElmeNix.exe").Count == 0, 30000));
    }

    public void Dispose()
    {
        foreach (Process p in Processes(""))
        {
            try
            {
                p.Kill();
            }
            catch (Exception)
            {
            }
        }
        m_Site.Stop();
        if (m_Server != null)
        {
            m_Server.Stop();
        }
        foreach (KeyValuePair<string, string> file in m_BinBefore)
        {
            if (file.Value != null)
            {
                File.WriteAllText(file.Key, file.Value);
            }
            else
            {
                File.Delete(file.Key);
            }
        }
    }

    [Fact]
    public void AutoModeConnectsToTheBestOpenSpotAndTellsTheClient()
    {
        Send("auto");
        WaitFor("WiFiConnect");
        // The server session's news (activated on connect) may come between.
        List<string> wifi = m_Lines.FindAll(delegate(string _L) { return _L == null || !_L.StartsWith("ClientRegRes"); });
        Assert.Equal(new[] { "TryingToConnect Library", "WiFiAssociated Library", "VerifyingAP Library", "WiFiConnect" },
            wifi.GetRange(wifi.IndexOf("TryingToConnect Library"), 4));

        Send("values");
        Assert.EndsWith("Adapter=WLAN1 00-0C-29-00-00-01 Total=4 Open=2 Locked=2 CP=0 Verified=1 Connected=Library", WaitFor("values"));
        Send("lists");
        WaitFor("  Office locked");
        Assert.Equal(new[] { "ConList", "  Cafe open", "  Library open verified", "LockedList", "  HomeNet locked", "  Office locked" },
            m_Lines.GetRange(m_Lines.IndexOf("ConList"), 6));
        // Refresh: the client cleared its list for a new one, which comes even when it is the same
        // spots in the same order (the second time).
        WaitFor("ScanUpdated", Send("restart"));
        WaitFor("ScanUpdated", Send("restart"));
    }

    [Fact]
    public void ClearCacheMakesAutoModeTryTheSpotsThatFailedAgain()
    {
        m_SiteDown = true;
        Send("auto");
        WaitFor("AutomaticConFailed");
        m_SiteDown = false;
        WaitFor("WiFiConnect", Send("clearcache"));
    }

    [Fact]
    public void ManualConnectWithAKeyThenQuitPutsTheOriginalListBack()
    {
        Process second = Programs.Start("PelbeVik.exe", "", m_Home);
        Assert.True(second.WaitForExit(20000), "a second copy ends at once");

        Send("connect 00-11-22-33-44-01 wrong");
        WaitFor("ManualConFailed HomeNet");
        Send("connect 00-11-22-33-44-01 secret123");
        WaitFor("ManualConnectDone");
        Assert.Equal("HomeNet\tsecret123\nOldOpen\t\n", Preferred());
        // The key the client handed over is not left in the registry.
        Assert.DoesNotContain("secret123", File.ReadAllText(m_Values));
        // Again to the spot now verified: the client, which marked its row, gets the list again.
        int from = Send("connect 00-11-22-33-44-01");
        WaitFor("ManualConnectDone", from);
        WaitFor("ScanUpdated", from);

        Send("quit");
        WaitFor("ServiceTerminated");
        Assert.True(m_Service.WaitForExit(20000));
        Assert.Equal(OriginalList, Preferred());
    }

    [Fact]
    public void AManualConnectToASpotGoneFromRangeFailsWithItsName()
    {
        File.WriteAllText(Path.Combine(m_Device, "spots.txt"), "HomeNet, 00-11-22-33-44-01, -45, WPA, secret123, 0\n");
        WaitFor("ScanUpdated", m_Lines.Count);
        WaitFor("ManualConFailed Office", Send("connect 00-11-22-33-44-04 abcde"));
    }

    [Fact]
    public void ARunAfterAKilledOneStillRestoresTheFirstOriginalList()
    {
        Send("connect 00-11-22-33-44-01 secret123");
        WaitFor("ManualConnectDone");
        m_Service.Kill();
        Assert.True(m_Service.WaitForExit(20000));

        // As the watchdog does: the next run finds the list the killed one changed.
        m_Service = Programs.Start("PelbeVik.exe", "", m_Home);
        for (int i = 0; i < 30 && !m_Service.HasExited; i++)
        {
            Send("quit");
            m_Service.WaitForExit(1000);
        }
        Assert.True(m_Service.HasExited);
        Assert.Equal(OriginalList, Preferred());
    }

    [Fact]
    public void UninstallPutsTheListBackAndRemovesTheSettings()
    {
        Send("connect 00-11-22-33-44-01 secret123");
        WaitFor("ManualConnectDone");
        // The service ends without restoring the list (killed), as when the device is switched off.
        m_Service.Kill();
        Assert.True(m_Service.WaitForExit(20000));

        // With no Wi-Fi card the list can't be put back: it is kept for the next time.
        string system = Path.Combine(m_Device, "system.txt");
        File.WriteAllText(system, "WiFiCard=0\n");
        Assert.True(Programs.Start("Uninstall.exe", "", m_Home).WaitForExit(30000));
        Assert.True(File.Exists(Path.Combine(m_Home, ".config/TelteRex/PrefSpots/Original.lst")));
        File.Delete(system);

        Process uninstall = Programs.Start("Uninstall.exe", "", m_Home);
        Assert.True(uninstall.WaitForExit(30000));
        Assert.Equal(OriginalList, Preferred());
        Assert.False(Directory.Exists(Path.Combine(m_Home, ".mono/registry/CurrentUser/software/pelbevik")));
        Assert.False(Directory.Exists(Path.Combine(m_Home, ".mono/registry/CurrentUser/software/telterex")));
        Assert.False(Directory.Exists(Path.Combine(m_Home, ".config/TelteRex/PrefSpots")));
    }

    [Fact]
    public void OnASpotTheServerSessionRegistersLogsInAsGuestAndTheTopologyMarksTheSpots()
    {
        StartServer("00-11-22-33-44-02 7 CP NOT_MEASURED Cafe\n00-11-22-33-44-04 9 NONE INTERNET_ACCESS Office\n");
        Send("connect 00-11-22-33-44-03");
        WaitFor("ClientRegRes True");
        WaitFor("LoginRes STATUS_OK");
        WaitFor("TopologyRes 1");
        string records = File.ReadAllText(Path.Combine(m_SrvrData, "server.log"));
        Assert.Contains("telterexClRegister: new client 1", records);
        Assert.Contains("login: client 1 user guest@mail.example: STATUS_OK", records);
        Assert.Contains("telterexClConnect: client 1 user guest@mail.example on spot 00-11-22-33-44-03", records);
        Assert.Contains("[Library 00-11-22-33-44-03 id 10, 1 users, no CP, INTERNET_ACCESS]", records);

        Send("lists");
        WaitFor("  Office");
        Assert.Equal(new[] { "ConList", "  Cafe open cp", "  Library open verified", "LockedList", "  HomeNet locked", "  Office locked verified" },
            m_Lines.GetRange(m_Lines.IndexOf("ConList"), 6));

        // A client that comes up later is given the session's news.
        Send("exit");
        Assert.True(m_Client.WaitForExit(20000));
        StartClient();
        WaitFor("LoginRes STATUS_OK");
        WaitFor("TopologyRes 1");
    }

    [Fact]
    public void AUserLoginSucceedsWithTheRightPasswordAndTheClientHearsOfAWrongOne()
    {
        StartServer("");
        Send("login ann@mail.example s3cret");
        WaitFor("LoginRes STATUS_OK");
        Assert.DoesNotContain("s3cret", File.ReadAllText(m_Values));
        Send("login ann@mail.example guess");
        WaitFor("LoginRes STATUS_FAIL");
        string records = File.ReadAllText(Path.Combine(m_SrvrData, "server.log"));
        Assert.Contains("login: client 1 user ann@mail.example: STATUS_OK (user id 2", records);
        Assert.Contains("login: client 1 user ann@mail.example: STATUS_FAIL", records);
    }

    [Fact]
    public void WithTheServerDownTheServiceRetriesUntilItIsBack()
    {
        Send("connect 00-11-22-33-44-03");
        WaitFor("ClientRegRes True");
        Thread.Sleep(3000);
        Assert.False(m_Service.HasExited);
        StartServer("");
        WaitFor("TopologyRes 1");
    }

    [Fact]
    public void AnUpdateTheServerOffersIsDownloadedAndTheClientsAreTold()
    {
        Directory.CreateDirectory(Path.Combine(m_SrvrData, "updates"));
        File.WriteAllText(Path.Combine(m_SrvrData, "updates/TelteRex_9.9.9.9.cab"), "new version");
        StartServer("");
        string update = Path.Combine(Programs.Bin, "TelteRex_9.9.9.9.cab");
        try
        {
            // Downloaded while no client is up: the client that comes next is told.
            Send("connect 00-11-22-33-44-03");
            WaitFor("ClientRegRes True");
            Send("exit");
            Assert.True(m_Client.WaitForExit(20000));
            Assert.True(SpinWait.SpinUntil(() => File.ReadAllText(m_Values).Contains(update), 30000));
            StartClient();
            Assert.Equal("VersionUpdate " + update, WaitFor("VersionUpdate"));
            Assert.Equal("new version", File.ReadAllText(update));
        }
        finally
        {
            File.Delete(update);
        }
    }

    /// <summary>
    /// The server stand-in on Sparams.xml's port, with these spots in its file.
    /// </summary>
    void StartServer(string _Spots)
    {
        File.WriteAllText(Path.Combine(m_SrvrData, "spots.txt"), _Spots);
        m_Server = new TelteRexServer.Server(m_SrvrData, IPAddress.Loopback.ToString(), m_SrvrPort, "remoting/HessianService");
        m_Server.Start();
    }

    /// <summary>
    /// The processes run with this home (the service, the client, the watchdog the client started)
    /// whose command line holds _Exe.
    /// </summary>
    List<Process> Processes(string _Exe)
    {
        List<Process> res = new List<Process>();
        foreach (string dir in Directory.GetDirectories("/proc"))
        {
            try
            {
                // A process that ended (a zombie) has no command line and no environment to read.
                string cmdline = File.ReadAllText(Path.Combine(dir, "cmdline"));
                if (cmdline.Length > 0 && cmdline.Contains(_Exe) &&
                    File.ReadAllText(Path.Combine(dir, "environ")).Contains("HOME=" + m_Home + "\0"))
                {
                    res.Add(Process.GetProcessById(int.Parse(Path.GetFileName(dir))));
                }
            }
            catch (Exception)
            {
            }
        }
        return res;
    }

    string Preferred()
    {
        return File.ReadAllText(Path.Combine(m_Device, "preferred.txt"));
    }

    void SetReg(string _Key, string _Name, int _Value)
    {
        string dir = Path.Combine(m_Home, ".mono/registry/CurrentUser/software", _Key);
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "values.xml"),
            string.Format("<values><value name=\"{0}\" type=\"int\">{1}</value></values>", _Name, _Value));
    }

    /// <summary>
    /// Sends _Command; returns the number of the client's lines before it.
    /// </summary>
    int Send(string _Command)
    {
        int before;
        lock (m_Lines)
        {
            before = m_Lines.Count;
        }
        m_Client.StandardInput.WriteLine(_Command);
        m_Client.StandardInput.Flush();
        return before;
    }

    /// <summary>
    /// The first line of the client from line _From on that starts with _Start, waiting up to 30 s for it.
    /// </summary>
    string WaitFor(string _Start, int _From = 0)
    {
        DateTime end = DateTime.Now.AddSeconds(30);
        lock (m_Lines)
        {
            while (true)
            {
                int found = m_Lines.FindIndex(_From, delegate(string _L) { return _L != null && _L.StartsWith(_Start); });
                if (found >= 0)
                {
                    return m_Lines[found];
                }
                if (DateTime.Now > end)
                {
                    throw new TimeoutException(_Start + " did not come; client said: " + string.Join(" | ", m_Lines.ToArray()));
                }
                Monitor.Wait(m_Lines, 200);
            }
        }
    }
}
