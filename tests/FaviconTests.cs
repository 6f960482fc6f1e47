/*
 * Runs CreateFavicon.exe over four link folders in a fresh home and checks the icon each one ends
 * with. A local HttpListener plays the sites on two ports. iconserver.py serves the test data
 * folder and is handed to the program as its HTTP proxy. The program is expected to leave a
 * refresh event file in the device's events folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Xunit;

public class FaviconTests
{
    [Fact]
    public void FetchesFromTheIconServerElseTheSiteAndSetsTheRefreshEvent()
    {
        string home = Programs.NewHome();
        string data = Path.Combine(Programs.Bin, "..", "tests", "data");
        string links = Path.Combine(home, ".config", "TelteRex", "Links");
        int sitePort = Programs.FreePort(), proxyPort = Programs.FreePort(), movedPort = Programs.FreePort();
        WriteUrl(Path.Combine(links, "1"), "http://known.example/page.html");
        WriteUrl(Path.Combine(links, "2"), "http://127.0.0.1:" + sitePort + "/index.html");
        WriteUrl(Path.Combine(links, "3"), "http://known.example/");
        // An existing empty icon in folder 3; afterwards the folder must hold exactly one .png.
        File.WriteAllText(Path.Combine(links, "3", "old.png"), "");
        // A site whose icon moved: its favicon.ico answers with a redirect to the icon.
        WriteUrl(Path.Combine(links, "4"), "http://127.0.0.1:" + movedPort + "/");

        HttpListener site = new HttpListener();
        site.Prefixes.Add("http://127.0.0.1:" + sitePort + "/");
        site.Prefixes.Add("http://127.0.0.1:" + movedPort + "/");
        site.Start();
        // One listener answers on both ports, and Serve tells them apart by the request's port.
        // The background thread cannot keep the test process alive.
        new Thread(() => Serve(site, Path.Combine(data, "favicon.ico"), movedPort, "http://127.0.0.1:" + sitePort + "/favicon.ico")) { IsBackground = true }.Start();
        Process proxy = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" --port {1} --folder \"{2}\"",
            Path.Combine(Programs.Bin, "..", "stubs", "IconServer", "iconserver.py"), proxyPort, data)) { UseShellExecute = false, RedirectStandardError = true });
        try
        {
            // Gives the icon server a moment to start listening; no readiness check is made.
            Thread.Sleep(1000);
            Process run = Programs.Start("CreateFavicon.exe", "", home, "http_proxy", "http://127.0.0.1:" + proxyPort);
            Assert.True(run.WaitForExit(60000));

            Assert.True(File.Exists(Path.Combine(links, "1", "known.example.png")));
            Assert.Equal(16, new System.Drawing.Bitmap(Path.Combine(links, "2", "favicon.png")).Width);
            Assert.Equal(16, new System.Drawing.Bitmap(Path.Combine(links, "4", "favicon.png")).Width);
            Assert.Single(Directory.GetFiles(Path.Combine(links, "3")), f => f.EndsWith(".png"));
            Assert.True(File.Exists(Path.Combine(home, ".handheld", "events", "RefreshOTAppsEventName")));
        }
        finally
        {
            Programs.Kill(proxy);
            site.Stop();
        }
    }

    static void WriteUrl(string folder, string url)
    {
        Directory.CreateDirectory(folder);
        // The Internet Shortcut format, with CRLF line ends, holding the link's URL.
        File.WriteAllText(Path.Combine(folder, "link.url"), "[InternetShortcut]\r\nURL=" + url + "\r\n");
    }

    static void Serve(HttpListener site, string icon, int movedPort, string movedTo)
    {
        while (site.IsListening)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = site.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }
            byte[] body = File.ReadAllBytes(icon);
            // Only /favicon.ico is served, and any other path gets an empty 404. On movedPort the
            // same path redirects to sitePort's icon, as link 4 needs.
            if (ctx.Request.Url.AbsolutePath != "/favicon.ico")
            {
                ctx.Response.StatusCode = 404;
                body = new byte[0];
            }
            else if (ctx.Request.Url.Port == movedPort)
            {
                ctx.Response.Redirect(movedTo);
                body = new byte[0];
            }
            // The length is set before writing, so an empty 404 or redirect is sent with a zero
            // length.
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
    }
}
