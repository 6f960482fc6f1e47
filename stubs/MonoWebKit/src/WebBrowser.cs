// Stand-in for the web browser engine that Mono's System.Windows.Forms.WebBrowser loads (not the
// product's code): Mono has no engine here, and with MONO_BROWSER_ENGINE=webkit it loads the
// assembly "mono-webkit" and this class. It shows a local page as plain text: the text of the
// HTML with its tags dropped, headings, paragraphs and list items on lines of their own.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        private TextBox m_View;
        private string m_Url;

        public bool Load(IntPtr handle, int width, int height)
        {
            Control host = Control.FromHandle(handle);
            if (host == null)
            {
                return false;
            }
            m_View = new TextBox();
            m_View.Multiline = true;
            m_View.ReadOnly = true;
            m_View.BorderStyle = BorderStyle.None;
            m_View.BackColor = System.Drawing.Color.White;
            m_View.ScrollBars = ScrollBars.Vertical;
            m_View.Dock = DockStyle.Fill;
            host.Controls.Add(m_View);
            return true;
        }

        /// <summary>The page's text: block ends become line breaks, list items get a dash, tags go, entities are decoded.</summary>
        public static string TextOf(string html)
        {
            string text = Regex.Replace(html, @"<(script|style|head)[^>]*>.*?</\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"\s+", " ");
            text = Regex.Replace(text, @"<li[^>]*>", "\r\n - ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(br|/p|/h\d|/li|/ul|/ol|/div|/tr|/title)[^>]*>", "\r\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(p|h\d)[^>]*>", "\r\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, @"<[^>]*>", ""));
            text = Regex.Replace(text, @"[ \t]*\r\n[ \t]*", "\r\n");
            return Regex.Replace(text, @"(\r\n){3,}", "\r\n\r\n").Trim();
        }

        public void Render(string html)
        {
            if (m_View != null)
            {
                m_View.Text = TextOf(html);
            }
        }

        public void Render(byte[] data)
        {
            Render(System.Text.Encoding.UTF8.GetString(data));
        }

        public void Render(string html, string uri, string contentType)
        {
            m_Url = uri;
            Render(html);
        }

        public void Go(string url)
        {
            m_Url = url;
            Uri uri;
            // Only an existing file named by an absolute file URI is read; any other address, http
            // included, shows a notice, where a real engine fetches it over the network.
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile && File.Exists(uri.LocalPath))
            {
                Render(File.ReadAllText(uri.LocalPath));
            }
            else
            {
                Render("The page " + url + " cannot be shown.");
            }
        }

        public void Go(string url, LoadFlags flags) { Go(url); }
        public void Reload() { if (m_Url != null) Go(m_Url); }
        public void Reload(ReloadOption option) { Reload(); }
        /// <summary>
        /// No history is kept, so Back and Forward return false, where a real engine steps through
        /// the visited pages.
        /// </summary>
        public bool Back() { return false; }
        public bool Forward() { return false; }
        public void Go(int index) { }
        public void Go(int index, bool relative) { }
        public void Home() { }
        public void Stop() { }
        public bool CanGoBack { get { return false; } }
        public bool CanGoForward { get { return false; } }
        public int HistoryCount { get { return m_Url == null ? 0 : 1; } }

        public void Shutdown() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }
        public void Resize(int width, int height) { }
        public void ExecuteScript(string script) { }
        public bool Initialized { get { return m_View != null; } }
        public IWindow Window { get { return null; } }
        public IDocument Document { get { return null; } }
        public bool Offline { get; set; }
        public INavigation Navigation { get { return this; } }

        /// <summary>
        /// None of these events is ever raised here, while a real engine raises load, navigation
        /// and input events as a page loads.
        /// </summary>
        public event AlertEventHandler Alert;
        public event ContextMenuEventHandler ContextMenuShown;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event EventHandler Focus;
        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event LoadCommitedEventHandler LoadCommited;
        public event LoadFinishedEventHandler LoadFinished;
        public event LoadStartedEventHandler LoadStarted;
        public event NodeEventHandler MouseClick;
        public event NodeEventHandler MouseDoubleClick;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseUp;
        public event NavigationRequestedEventHandler NavigationRequested;
        public event ProgressChangedEventHandler ProgressChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event StatusChangedEventHandler StatusChanged;
    }
}
