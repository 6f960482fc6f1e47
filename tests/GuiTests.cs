using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BelraBex;
using PelnoDor;
using SolleRio;
using Xunit;

/// <summary>
/// The main window (TelteRexSmrtPhnFrm and its TelteRexFormLogic) in this process, on a device of
/// its own (HANDHELD_DIR), with the real service already running from its watchdog (ElmeNix.exe,
/// which runs PelbeVik.exe), as on a handheld that started it at boot. The service's Internet
/// check goes to a closed local port.
/// </summary>
[Collection("Handheld")]
public class GuiTests : IDisposable
{
    private Process m_Watchdog;
    private TelteRexSmrtPhnFrm m_Form;

    private static TelteRexFormLogic Logic
    {
        get { return TelteRexFormLogic.UnqInst; }
    }

    public GuiTests()
    {
        string dir = Path.Combine(Path.GetTempPath(), "gui-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("HANDHELD_DIR", dir);
        File.WriteAllText(Path.Combine(dir, "spots.txt"), "Harbour, 02-47-55-49-00-01, -45, open, , 0\n" +
            "Mill, 02-47-55-49-00-02, -60, WPA, millkey1, 0\nQuay, 02-47-55-49-00-03, -88, open, , 0\n");
        // No spot known from an earlier run (the service's cache keeps keys).
        File.Delete(Util.Globals.TelteRexDataPath("Cache"));
        Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("Software\\TelteRex", false);
        m_Watchdog = Programs.StartServiceInManualMode(dir);
        // The service gave its first list (the totals follow the lists) before the window opens.
        try
        {
            Until(() => ServiceInt(Util.Consts.Reg.TotalAPNum) == 3);
            StartWindow();
        }
        catch (Exception)
        {
            Dispose();
            throw;
        }
    }

    public void Dispose()
    {
        if (null != m_Form && !m_Form.IsDisposed)
        {
            Logic.OnQuit(null, EventArgs.Empty);
        }
        m_Watchdog.WaitForExit(10000);
        Programs.Kill(m_Watchdog);
        File.Delete(Path.Combine(Programs.Bin, "Sparams.xml"));
        // What the watchdog left running on this test's device (by its id).
        foreach (Process p in Process.GetProcesses())
        {
            try
            {
                if (File.ReadAllText("/proc/" + p.Id + "/environ").Contains(Handheld.DeviceState.Folder))
                {
                    Programs.Kill(p);
                }
            }
            catch (Exception)
            {
            }
        }
    }

    [Fact]
    public void HomeTurnsWiFiOffAndOnAndFollowsTheSpots()
    {
        Until(() => Logic.TotalAPsText.Text == "3 spots, 0 verified");
        Logic.OnWiFiOnOff();
        Until(() => !Handheld.Radio.WiFiRadio.On && !ServiceQuery.WiFiIsOn && Logic.StatusLabelText == "Wi-Fi is off");
        Logic.OnWiFiOnOff();
        Until(() => Handheld.Radio.WiFiRadio.On && ServiceQuery.WiFiIsOn && Logic.StatusLabelText == "Disconnected");
        Logic.OnAutoManual();
        Until(() => ServiceQuery.IsAutoMode && Logic.MenuItmAutoManual.Text == "Switch to Manual");
        Logic.SliderPowerValueChanged(2);
        Assert.Equal(2, new Util.RegKey().GetInt("PowerMode", 1));
        Until(() => Handheld.Radio.WiFiRadio.PowerMode == 2);

        Logic.TabCtl.SelectedIndex = 0;
        // A tap on the slider's left band (its foot shows in a window of any height), then Right:
        // one step on from the tapped level.
        Click(Logic.SliderBtn, Logic.SliderBtn.Width / 6, Logic.SliderBtn.Height - 5);
        Until(() => new Util.RegKey().GetInt("PowerMode", 1) == 0);
        Raise(Logic.SliderBtn, "OnKeyDown", new KeyEventArgs(Keys.Right));
        Assert.Equal(1, new Util.RegKey().GetInt("PowerMode", 1));
        // When the tab itself gets the focus, a tap on another tab still reaches that tab.
        Raise(Find<HomeTab>(m_Form), "OnGotFocus", EventArgs.Empty);
        ClickTab("Spots");
        Until(() => Logic.TabCtl.SelectedIndex == 1);
    }

    [Fact]
    public void TurnWiFiOnAtStartTurnsItOnWhenTheServiceStartsAgain()
    {
        Find<OptionsTab>(m_Form).RdBtnTurnWiFiOn.Checked = true;
        Logic.OnWiFiOnOff();
        Until(() => !Handheld.Radio.WiFiRadio.On);
        Logic.OnQuit(null, EventArgs.Empty);
        Assert.True(m_Watchdog.WaitForExit(15000));
        m_Watchdog = Programs.StartServiceInManualMode(Handheld.DeviceState.Folder);
        Until(() => Handheld.Radio.WiFiRadio.On);
        StartWindow();
    }

    [Fact]
    public void SpotsListSortsAndJoinsALockedSpotWithItsKey()
    {
        Until(() => Logic.APListView.Items.Count == 3);
        Sort("Name");
        Assert.Equal("Quay Poor Open|Mill Very good Locked|Harbour Strong Open", Rows());
        Sort("Name");
        Assert.Equal("Harbour Strong Open|Mill Very good Locked|Quay Poor Open", Rows());
        Logic.OnAPListFilter(Logic.ShowStrongAP, EventArgs.Empty);
        Assert.Equal("Harbour Strong Open|Mill Very good Locked", Rows());

        Select("Mill");
        Answer(() => Logic.OnConnect(), "millkey1");
        Until(() => ServiceQuery.ConnectedSSID == "Mill" && Rows().StartsWith("Mill Very good Key entered|"));
        // The spot is lost.
        File.WriteAllText(Path.Combine(Handheld.DeviceState.Folder, "spots.txt"), "Harbour, 02-47-55-49-00-01, -45, open, , 0\n");
        Until(() => Logic.StatusLabelText == "Disconnected" && Logic.SignalText.Text == "");
        // When the tab itself gets the focus, a tap on another tab still reaches that tab.
        Raise(Find<PelnoDor.SpotsTab>(m_Form), "OnGotFocus", EventArgs.Empty);
        ClickTab("Home");
        Until(() => Logic.TabCtl.SelectedIndex == 0);
    }

    [Fact]
    public void EmptyKeyIsRefusedAndJoinsNothing()
    {
        Until(() => Logic.APListView.Items.Count == 3);
        Select("Mill");
        string message = Answer(() => Logic.OnConnect(), "");
        Assert.Equal("The key cannot be empty.", message);
        Thread.Sleep(1000);
        Assert.Null(Handheld.Radio.WiFiRadio.Associated);
    }

    [Fact]
    public void OptionsAreReadBackAfterCloseWhichLeavesTheServiceRunning()
    {
        // The Settings tab's button tapped twice within its flash gets its frame colour back.
        CalnoLia.SPControls.SPBtn settings = (CalnoLia.SPControls.SPBtn)m_Form.Controls.Find("TabBtn2", true)[0];
        System.Drawing.Color frame = settings.PanelsColor;
        Raise(settings.PicBxIcon, "OnClick", EventArgs.Empty);
        Raise(settings.PicBxIcon, "OnClick", EventArgs.Empty);
        Until(() => settings.PanelsSize == 2);
        Assert.Equal(frame, settings.PanelsColor);
        OptionsTab options = Find<OptionsTab>(m_Form);
        options.CheckBoxSounds.CheckState = CheckState.Checked;
        options.RdBtnAskConfirm.Checked = true;
        Assert.Equal("WLAN1 00-0C-29-00-00-01", Answer(() => Logic.OnAbout(null, EventArgs.Empty), null));
        Logic.OnClose(null, EventArgs.Empty);
        Thread.Sleep(2000);
        Assert.False(m_Watchdog.HasExited);

        StartWindow();
        options = Find<OptionsTab>(m_Form);
        Assert.True(options.CheckBoxSounds.Checked && options.RdBtnAskConfirm.Checked && !options.RdBtnDoNothing.Checked);
        Logic.OnQuit(null, EventArgs.Empty);
        Assert.True(m_Watchdog.WaitForExit(15000));
    }

    private void StartWindow()
    {
        m_Form = new TelteRexSmrtPhnFrm();
        m_Form.Show();
        Until(() => Logic.APListView.Items.Count > 0 && Programs.ServiceKnown());
    }

    /// <summary>
    /// Runs _Action (which opens a dialog) while a timer answers the dialog: the key dialog gets
    /// _Key and OK; a message box or the About box is closed. Returns what the dialog showed.
    /// </summary>
    private string Answer(Action _Action, string _Key)
    {
        string shown = null;
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        timer.Interval = 300;
        timer.Tick += delegate
        {
            foreach (Form dlg in Application.OpenForms)
            {
                if (!dlg.Visible)
                {
                    continue;
                }
                if (dlg is CalnoLia.Interfaces.IEditBox)
                {
                    shown = dlg.Text;
                    Find<TextBox>(dlg).Text = _Key;
                }
                else if (dlg is CalnoLia.Interfaces.IAboutDlg)
                {
                    shown = dlg.Controls.Find("LabelCard", true)[0].Text + " " + dlg.Controls.Find("MacInfoLabel", true)[0].Text;
                }
                else if (dlg.GetType().Name == "MessageBoxForm")
                {
                    // Mono's message box draws its text itself (the field msgbox_text).
                    shown = (string)dlg.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
                }
                else
                {
                    continue;
                }
                dlg.DialogResult = DialogResult.OK;
                return;
            }
        };
        timer.Start();
        _Action();
        timer.Stop();
        return shown;
    }

    private void Sort(string _By)
    {
        foreach (MenuItem item in m_Form.Menu.MenuItems[1].MenuItems)
        {
            foreach (MenuItem sortItem in item.MenuItems)
            {
                if (sortItem.Text.StartsWith(_By))
                {
                    Logic.OnSort(sortItem, EventArgs.Empty);
                }
            }
        }
    }

    private static void Select(string _Name)
    {
        foreach (ListViewItem row in Logic.APListView.Items)
        {
            row.Selected = row.SubItems[1].Text == _Name;
        }
    }

    private static string Rows()
    {
        string rows = "";
        foreach (ListViewItem row in Logic.APListView.Items)
        {
            rows += (rows.Length > 0 ? "|" : "") + row.SubItems[1].Text + " " + row.SubItems[2].Text + " " + row.SubItems[3].Text;
        }
        return rows;
    }

    /// <summary>A tap of the X server's pointer on _Control, _X and _Y from its top left.</summary>
    private static void Click(Control _Control, int _X, int _Y)
    {
        // The window's last changes reach the X server first.
        Application.DoEvents();
        System.Drawing.Point p = _Control.PointToScreen(new System.Drawing.Point(_X, _Y));
        Process.Start("xdotool", string.Format("mousemove {0} {1} click 1", p.X, p.Y)).WaitForExit();
    }

    private static void ClickTab(string _Name)
    {
        foreach (Control tab in ((Control)Logic.TabCtl).Controls)
        {
            if (tab.Text == _Name)
            {
                Click(tab, tab.Width / 2, tab.Height / 2);
            }
        }
    }

    /// <summary>Raises _Control's event as its input would (OnKeyDown, OnGotFocus, OnClick).</summary>
    private static void Raise(Control _Control, string _On, EventArgs _E)
    {
        typeof(Control).GetMethod(_On, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { _E.GetType() }, null).Invoke(_Control, new object[] { _E });
    }

    private static T Find<T>(Control _Parent) where T : Control
    {
        foreach (Control child in _Parent.Controls)
        {
            T found = child as T ?? Find<T>(child);
            if (null != found)
            {
                return found;
            }
        }
        return null;
    }

    private static int ServiceInt(string _Name)
    {
        Util.RegKey key = new Util.RegKey(Microsoft.Win32.Registry.CurrentUser, "Software\\PelbeVik", false);
        int value = key.GetInt(_Name, 0);
        key.Close();
        return value;
    }

    /// <summary>
    /// Pumps this thread's window messages (the service's messages are handled here) until _Cond holds.
    /// </summary>
    private static void Until(Func<bool> _Cond)
    {
        // The last reading decides: the service's files may read empty while it writes them.
        bool held = false;
        for (int i = 0; i < 1500 && !(held = _Cond()); i++)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        Assert.True(held, null == Logic ? "no window" : string.Format("window: '{0}', '{1}', {2}", Logic.StatusLabelText, Logic.TotalAPsText.Text, Rows()));
    }
}
