/*
 * Each test gets a fresh device folder through HANDHELD_DIR, and each drives one kind of GUI
 * notification end to end. The tray tool is run through python3 by Tray, which returns what the
 * tool prints. Pump polls a condition while dispatching this thread's window messages, so
 * win.dll's messages to a Window, or the service's messages to the main form, are handled between
 * checks. The tests cover a lost-spot bubble answered against the real service, a disconnect
 * bubble, a captive-portal bubble with HTML pages, power-resume notices, and the Invite and web
 * page shell launches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BelraBex;
using CalnoLia.Notification;
using Microsoft.WindowsCE.Forms;
using PelnoDor;
using SolleRio;
using Xunit;

/// <summary>
/// The GUI's notifications: win.dll's bubbles and CalnoLia's TelterexNotification in the
/// shell's tray, answered with the tray tool (stubs/Tray/tray) as a user would; Invite and the web
/// page through the shell's stand-ins (stubs/Shell). Each test has a device of its own.
/// </summary>
[Collection("Handheld")]
public class NotificationTests
{
    /// <summary>
    /// Messages are recorded as int plus text, so WM_COMMAND with WParam 1002 reads "273 1002" in
    /// the assertions.
    /// </summary>
    private const int WM_COMMAND = 0x0111;

    [DllImport("win.dll")]
    private static extern void SetNotifHandler(IntPtr _Hwnd);

    [DllImport("win.dll")]
    private static extern void ShowDisconnectNotif(string _APName);

    [DllImport("win.dll")]
    private static extern void SetPowerNotify(IntPtr _Hwnd);

    [DllImport("win.dll")]
    private static extern void StopPowerNotify();

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder, and the tray,
    /// hwnd, spots.txt and message files it checks start out absent.
    /// </summary>
    public NotificationTests()
    {
        string dir = Path.Combine(Path.GetTempPath(), "notify-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("HANDHELD_DIR", dir);
    }

    /// <summary>
    /// Keeps every message it receives as "Msg WParam" and does nothing else with it, so tests can
    /// compare the whole sequence.
    /// </summary>
    class Window : MessageWindow
    {
        public List<string> Got = new List<string>();

        protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message m)
        {
            Got.Add(m.Msg + " " + m.WParam);
        }
    }

    static string Root
    {
        // TrimEnd is needed for the parent folder: "/x/bin/" gives "/x/bin" and then "/x". Without
        // it, GetDirectoryName would return "/x/bin" itself.
        get { return Path.GetDirectoryName(Programs.Bin.TrimEnd('/')); }
    }

    static string Tray(params string[] _Args)
    {
        // Each argument is quoted, so Tray("press", "1", "left") runs tray "press" "1" "left", and
        // a text with spaces such as "Home & Co" stays one argument.
        ProcessStartInfo info = new ProcessStartInfo("python3", Path.Combine(Root, "stubs/Tray/tray") + " \"" + String.Join("\" \"", _Args) + "\"");
        info.UseShellExecute = false;
        info.RedirectStandardOutput = true;
        using (Process p = Process.Start(info))
        {
            // Output is read to the end before waiting; waiting first could block the child on a
            // full output pipe.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }

    /// <summary>
    /// Up to 1200 rounds of 50 ms, about a minute. It never fails on timeout; each caller asserts
    /// afterwards, or relies on a later check.
    /// </summary>
    static void Pump(Func<bool> _Done)
    {
        for (int i = 0; i < 1200 && !_Done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }
    }

    /// <summary>
    /// The main window with the real service (run by its watchdog, in manual mode, its Internet
    /// check going to a closed port): the spot it joined leaves the radio's range, and the
    /// bubble's Auto key puts the service in automatic mode.
    /// </summary>
    [Fact]
    public void LostSpotBubbleAutoKeyPutsTheServiceInAutoMode()
    {
        string dir = Handheld.DeviceState.Folder;
        string spots = Path.Combine(dir, "spots.txt");
        File.WriteAllText(spots, "Harbour, 02-47-55-49-00-01, -45, open, , 0\nQuay, 02-47-55-49-00-03, -60, open, , 0\n");
        Process watchdog = Programs.StartServiceInManualMode(dir);
        try
        {
            // Waits until the service has written a total of 2 spots, meaning both entries in
            // spots.txt were scanned, before the window opens.
            Pump(delegate
            {
                Util.RegKey values = new Util.RegKey(Microsoft.Win32.Registry.CurrentUser, "Software\\PelbeVik", false);
                int found = values.GetInt(Util.Consts.Reg.TotalAPNum, 0);
                values.Close();
                return 2 == found;
            });
            new TelteRexSmrtPhnFrm().Show();
            TelteRexFormLogic logic = TelteRexFormLogic.UnqInst;
            // The window knows the service's window (the service answered its broadcast).
            System.Reflection.FieldInfo service = typeof(ServiceNotifier).GetField("m_ServiceHWND", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // The hwnd folder is named by window handle, so the file's presence shows that the
            // handle the client stored belongs to a registered window.
            Pump(() => logic.APListView.Items.Count == 2 && File.Exists(Path.Combine(dir, "hwnd", service.GetValue(null).ToString())));
            foreach (ListViewItem row in logic.APListView.Items)
            {
                row.Selected = row.SubItems[1].Text == "Harbour";
            }
            logic.OnConnect();
            // Waits until the service reports Harbour joined and Harbour sits first in the list.
            Pump(() => ServiceQuery.ConnectedSSID == "Harbour" && logic.APListView.Items[0].SubItems[1].Text == "Harbour");

            // Harbour's line is removed so the radio loses the joined spot; the resulting bubble
            // is the tray's first, tray/1.
            File.WriteAllText(spots, "Quay, 02-47-55-49-00-03, -60, open, , 0\n");
            Pump(() => File.Exists(Path.Combine(dir, "tray/1")));
            Assert.Contains("was lost.", Tray("list"));
            // The left key of bubble 1 is the Auto key; the service then has to report automatic
            // mode.
            Tray("press", "1", "left");
            Pump(() => ServiceQuery.IsAutoMode);
            Assert.True(ServiceQuery.IsAutoMode);
            logic.OnQuit(null, EventArgs.Empty);
            Assert.True(watchdog.WaitForExit(15000));
        }
        finally
        {
            // Cleanup runs even on failure: it ends the watchdog and any process whose environment
            // names this test's folder.
            Programs.Kill(watchdog);
            File.Delete(Path.Combine(Programs.Bin, "Sparams.xml"));
            foreach (Process p in Process.GetProcesses())
            {
                try
                {
                    if (File.ReadAllText("/proc/" + p.Id + "/environ").Contains(dir))
                    {
                        Programs.Kill(p);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }

    [Fact]
    public void DisconnectBubbleKeyTurnsWiFiOffThroughTheHandler()
    {
        using (Window handler = new Window())
        {
            SetNotifHandler(handler.Hwnd);
            ShowDisconnectNotif("Home & Co");
            // Shown twice on purpose: the missing "\n2 " line proves that a repeat call does not
            // add a second bubble.
            ShowDisconnectNotif("Home & Co");
            string list = Tray("list");
            Assert.Contains("The connection to Home & Co was lost.", list);
            Assert.Contains("right: Wi-Fi Off (command 1002)", list);
            Assert.DoesNotContain("\n2 ", list);

            // The command, then the shell's word that the bubble closed (WM_NOTIFY from id 1).
            Tray("press", "1", "right");
            Pump(() => handler.Got.Count > 1);
            // 78 is the message the shell sends after the command, with WParam 1 for the bubble's
            // id.
            Assert.Equal(new[] { WM_COMMAND + " 1002", "78 1" }, handler.Got);
            Assert.Equal("no notifications", Tray("list").Trim());
        }
    }

    [Fact]
    public void CaptivePortalPagesAndChosenSpotComeBackAsResponses()
    {
        List<string> responses = new List<string>();
        TelterexNotification bubble = new TelterexNotification();
        bubble.Caption = "Captive portals";
        bubble.LeftSoftKey = new NotificationSoftKey(SoftKeyType.OK, "Connect");
        bubble.RightSoftKey = new NotificationSoftKey(SoftKeyType.Dismiss, "Dismiss");
        // Each response is recorded, and the bubble's text is replaced with a second page, as a
        // caller would do on "Next".
        bubble.ResponseSubmitted += delegate(object _Sender, ResponseSubmittedEventArgs _E)
        {
            responses.Add(_E.Response);
            bubble.Text = "<html><body><form>page 2</form></body></html>";
        };
        bubble.Text = "<html><body><form><input type=\"radio\" name=\"question\" value=3>Cafe</input>"
            + "<input name=\"Next\" type=\"button\" value=\"Next spots >>\"></input></form></body></html>";
        Assert.True(bubble.Visible);
        // The tray lists the radio input as a link carrying its query, "?question=3", next to its
        // label.
        Assert.Contains("link: ?question=3  Cafe", Tray("list"));

        Tray("link", "1", "Next");
        Pump(() => responses.Count == 1);
        Assert.Contains("page 2", Tray("list"));

        // Pressing the left key with form data question=3 submits "?question=3" and closes the
        // bubble.
        Tray("press", "1", "left", "question=3");
        Pump(() => !bubble.Visible);
        Assert.Equal(new[] { "Next", "?question=3" }, responses);
        Assert.Equal("no notifications", Tray("list").Trim());
    }

    [Fact]
    public void PowerResumeTellsTheWindowUntilStopped()
    {
        using (Window handler = new Window())
        {
            SetPowerNotify(handler.Hwnd);
            Assert.Contains("resume sent", Tray("resume"));
            Pump(() => handler.Got.Count > 0);
            StopPowerNotify();
            // Exactly one 1003 command arrived for the first resume; the next check shows no
            // resume is sent after StopPowerNotify.
            Assert.Equal(new[] { WM_COMMAND + " 1003" }, handler.Got);
            Assert.DoesNotContain("resume sent", Tray("resume"));
        }
    }

    [Fact]
    public void InviteAndWebPageOpenInTheShellsPrograms()
    {
        string path = Environment.GetEnvironmentVariable("PATH");
        // Putting stubs/Shell first on PATH makes both calls run the programs there, which write
        // messages.txt and browser.txt in the device folder.
        Environment.SetEnvironmentVariable("PATH", Path.Combine(Root, "stubs/Shell") + ":" + path);
        try
        {
            Util.Globals.SendInviteSms();
            Util.Globals.OpenTelteRexWebPage();
            string messages = Path.Combine(Handheld.DeviceState.Folder, "messages.txt");
            string browser = Path.Combine(Handheld.DeviceState.Folder, "browser.txt");
            Pump(() => File.Exists(messages) && File.Exists(browser));
            Assert.Contains("-service SMS -body Join me on TelteRex", File.ReadAllText(messages));
            Assert.Contains("http://www.vendor-portal.example", File.ReadAllText(browser));
        }
        finally
        {
            // PATH is process-wide, so it is restored even when an assertion fails.
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }
}
