using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DorneTro;
using Xunit;

/// <summary>
/// The debug client's form, as DorneTro.exe runs it, with the service (bin/PelbeVik.exe) on a
/// device of its own (HANDHELD_DIR) holding the radio stand-in's spots.
/// </summary>
[Collection("Handheld")]
public class DorneTroTests : IDisposable
{
    readonly string m_Device = Path.Combine(Path.GetTempPath(), "dorne-tests-" + Guid.NewGuid().ToString("N"));
    readonly string m_Params = Path.Combine(Programs.Bin, "params.xml");
    readonly string m_ParamsBefore;

    public DorneTroTests()
    {
        Directory.CreateDirectory(m_Device);
        Environment.SetEnvironmentVariable("HANDHELD_DIR", m_Device);
        File.WriteAllText(Path.Combine(m_Device, "spots.txt"),
            "Cafe, 00-11-22-33-44-01, -50, open, , 0\nHomeNet, 00-11-22-33-44-02, -60, WPA, secret, 0\n");
        // The service writes its log.
        m_ParamsBefore = File.Exists(m_Params) ? File.ReadAllText(m_Params) : null;
        File.WriteAllText(m_Params, "<BaseParams><m_LogActivated>true</m_LogActivated></BaseParams>");
        File.Delete(Util.Globals.TelteRexDataPath("ConList"));
        // The service starts in manual mode.
        using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\PelbeVik"))
        {
            key.SetValue("AutuMode", 0);
            key.Flush();
        }
    }

    public void Dispose()
    {
        // The service and the watchdog the form started run on this device.
        foreach (string dir in Directory.GetDirectories("/proc"))
        {
            try
            {
                if (File.ReadAllText(Path.Combine(dir, "environ")).Contains("HANDHELD_DIR=" + m_Device + "\0"))
                {
                    Process.GetProcessById(int.Parse(Path.GetFileName(dir))).Kill();
                }
            }
            catch (Exception)
            {
            }
        }
        if (m_ParamsBefore != null)
        {
            File.WriteAllText(m_Params, m_ParamsBefore);
        }
        else
        {
            File.Delete(m_Params);
        }
    }

    [Fact]
    public void ListsTheSpotsClearsTheCacheShowsTheServiceLogAndStopsTheService()
    {
        Process service = Programs.Start("PelbeVik.exe", "", Environment.GetEnvironmentVariable("HOME"), "HANDHELD_DIR", m_Device);
        for (int i = 0; i < 300 && !File.Exists(Util.Globals.TelteRexDataPath("ConList")); i++)
        {
            Thread.Sleep(50);
        }
        DorneTroForm form = new DorneTroForm();
        form.Show();
        Pump(() => form.CacheListView.Items.Count == 2);
        // The form has the service's window (the service's answer to the form's broadcast).
        Pump(() => Programs.ServiceKnown());
        Assert.Equal("Cafe 00-11-22-33-44-01", form.CacheListView.Items[0].Text + " " + form.CacheListView.Items[0].SubItems[2].Text);
        Assert.Equal("HomeNet 00-11-22-33-44-02", form.CacheListView.Items[1].Text + " " + form.CacheListView.Items[1].SubItems[2].Text);

        // Clear Cache: the service clears it, logs it and has the list read again.
        form.ButtonClearCache.PerformClick();
        Pump(() => form.ListBoxSrvLog.Items.Count > 0 && form.ListBoxSrvLog.Items[form.ListBoxSrvLog.Items.Count - 1].ToString().EndsWith("-Cache cleared"));
        Pump(() => form.CacheListView.Items.Count == 2);

        // Repair Wifi: the service turns the radio off, then on again.
        form.MenuItemRepair.PerformClick();
        Pump(() => Logged(form, "-Wi-Fi radio off") >= 0 && Logged(form, "-Wi-Fi radio on") > Logged(form, "-Wi-Fi radio off"));

        // Paused, the service's next lines are not shown.
        form.TabControl.SelectedIndex = 2;
        form.ButtonPauseSrvLog.PerformClick();
        int lines = form.ListBoxSrvLog.Items.Count;
        form.TabControl.SelectedIndex = 0;
        form.ButtonClearCache.PerformClick();
        Pump(() => form.CacheListView.Items.Count == 2);
        Assert.Equal(lines, form.ListBoxSrvLog.Items.Count);

        form.TabControl.SelectedIndex = 3;
        form.ButtonStopSrv.PerformClick();
        Assert.True(service.WaitForExit(15000));
        form.RightSoftKey.MenuItems[0].PerformClick();
        Assert.True(form.IsDisposed);
    }

    /// <summary>The index of the form's last service log line that ends with _End, else -1.</summary>
    static int Logged(DorneTroForm _Form, string _End)
    {
        for (int i = _Form.ListBoxSrvLog.Items.Count - 1; i >= 0; i--)
        {
            if (_Form.ListBoxSrvLog.Items[i].ToString().EndsWith(_End))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Pumps this thread's messages (the form's and its service listener's) until _Done holds.
    /// </summary>
    static void Pump(Func<bool> _Done)
    {
        bool done = false;
        for (int i = 0; i < 500 && !(done = _Done()); i++)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        Assert.True(done);
    }
}
