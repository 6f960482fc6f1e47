using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>Starts the install folder's programs as a user would, each test with a home of its own.</summary>
static class Programs
{
    public static string Bin
    {
        get { return Path.GetDirectoryName(typeof(Programs).Assembly.Location); }
    }

    public static string NewHome()
    {
        string home = Path.Combine(Path.GetTempPath(), "trx-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        return home;
    }

    public static Process Start(string exe, string args, string home, params string[] env)
    {
        ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + args);
        info.UseShellExecute = false;
        info.WorkingDirectory = Bin;
        info.EnvironmentVariables["HOME"] = home;
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        info.EnvironmentVariables.Remove("HANDHELD_DIR");
        info.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
        for (int i = 0; i + 1 < env.Length; i += 2)
        {
            info.EnvironmentVariables[env[i]] = env[i + 1];
        }
        return Process.Start(info);
    }

    /// <summary>
    /// Starts the watchdog, and so the service, on the device _Dir as a service left in manual mode
    /// (it joins no spot by itself), the EULA accepted; its Internet check and its server session
    /// (Sparams.xml, which the caller deletes) go to a closed local port.
    /// </summary>
    public static Process StartServiceInManualMode(string _Dir)
    {
        File.WriteAllText(Path.Combine(Bin, "Sparams.xml"),
            "<SrvrMan><m_FixedGatewayIP>127.0.0.1</m_FixedGatewayIP><m_FixedGatewayPort>1</m_FixedGatewayPort></SrvrMan>");
        Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("Software\\PelbeVik", false);
        Util.RegKey key = new Util.RegKey(Microsoft.Win32.Registry.CurrentUser, "Software\\PelbeVik", true);
        key.Set(Util.Consts.Reg.AutuMode, 0);
        key.Close();
        key = new Util.RegKey();
        key.Set("EulaShown", true);
        key.Close();
        return Start("ElmeNix.exe", "", Environment.GetEnvironmentVariable("HOME"),
            "HANDHELD_DIR", _Dir, "http_proxy", "http://127.0.0.1:1");
    }

    /// <summary>
    /// This process's client has the service's handle (its answer to the client's broadcast): a
    /// window of another process on this process's device.
    /// </summary>
    public static bool ServiceKnown()
    {
        IntPtr hwnd = (IntPtr)typeof(BelraBex.ServiceNotifier).GetField("m_ServiceHWND", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        string window = Path.Combine(Handheld.DeviceState.Folder, "hwnd", hwnd.ToString());
        return File.Exists(window) && File.ReadAllText(window).Trim() != Process.GetCurrentProcess().Id.ToString();
    }

    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public static bool IsFree(int _Port)
    {
        try
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, _Port);
            l.Start();
            l.Stop();
            return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    public static void Kill(Process p)
    {
        try
        {
            if (!p.HasExited)
            {
                p.Kill();
            }
        }
        catch (InvalidOperationException)
        {
        }
    }
}
