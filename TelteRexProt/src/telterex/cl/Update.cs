/*
 * Describes an available update and starts its download. DoUpdate copies the update details into
 * the persisted BaseParams.Update settings and saves them, then runs DoDownload on a background
 * thread. DoDownload reads host, port and path from BaseParams.Update rather than from the Update
 * instance, which is why the settings must be written before the thread starts. The static thread
 * field lets DoUpdate skip a version that is already downloading, or abort it when a different
 * version arrives. DoDownload clears the field when it ends.
 */
using System;
using Prot.Enums;
using Util;
using System.Threading;

namespace telterex.cl
{
    public class Update
    {
        private byte flags;
        private Int64 telterexVer;
        private string title;
        private string descr;
        private string host;
        private string path;
        private Int16 port;
        private Int32 kbytes;
        /// <summary>
        /// Static, so every Update instance sees the same download; null means no download is
        /// running.
        /// </summary>
        private static Thread m_DownloadTrd;

        public EUpdateFlags Flags
        {
            get { return (EUpdateFlags)this.flags; }
            set { this.flags = (Byte)value; }
        }
        public Int64 TelterexVer
        {
            get { return telterexVer; }
            set { telterexVer = value; }
        }
        public string Title
        {
            get { return title; }
            set { title = value; }
        }
        public string Descr
        {
            get { return descr; }
            set { descr = value; }
        }
        public string Host
        {
            get { return host; }
            set { host = value; }
        }
        public string Path
        {
            get { return path; }
            set { path = value; }
        }
        public Int16 Port
        {
            get { return port; }
            set { port = value; }
        }
        public Int32 Kbytes
        {
            get { return kbytes; }
            set { kbytes = value; }
        }

        /// <summary>
        /// Runs on the background thread that DoUpdate starts.
        /// </summary>
        private void DoDownload()
        {
            try
            {
                string url = string.Format("http://{0}:{1}/{2}", BaseParams.Update.Host, BaseParams.Update.Port.ToString(),
                    BaseParams.Update.Path);
                // Saves under the application folder using only the last part of the path. For
                // example, "a/b.cab" becomes "b.cab".
                string filePath = Globals.TelteRexPath(System.IO.Path.GetFileName(BaseParams.Update.Path));
                // Completion is recorded as whatever the save call returns, then saved, so a later
                // DoUpdate can see that the version is fully downloaded.
                BaseParams.Update.UpdateComplete = Globals.SaveHttpResponseToFile(url, filePath, Prot.Profs.UserAgentString);
                BaseParams.Update.Save();
            }
            catch (Exception ex)
            {
                Util.Log.SrvrLog("Err while dnldng: {0}", ex.Message);
            }
            // Cleared even after an exception, so a later DoUpdate can start a new download.
            m_DownloadTrd = null;
        }

        /// <summary>
        /// Does nothing when Flags is NoUpdate. Any exception is logged, not thrown.
        /// </summary>
        public void DoUpdate()
        {
            try
            {
                // The first check returns when this version was already fully downloaded. The
                // later checks handle a download that is still running.
                if (this.Flags != EUpdateFlags.NoUpdate)
                {
                    // if downloaded and complete return
                    if (TelterexVer == BaseParams.Update.TelterexVer && BaseParams.Update.UpdateComplete)
                    {
                        Util.Log.SrvrLog("Ver:{0} already downloaded.", telterexVer);
                        return;
                    }
                    //check if Tread exists
                    if (m_DownloadTrd != null)
                    {
                        //if same version do not start new thread
                        if (this.TelterexVer == BaseParams.Update.TelterexVer)
                        {
                            // BaseParams.Update.TelterexVer holds the version of the running
                            // download, because it is saved before each thread starts.
                            Util.Log.SrvrLog("Ver:{0} is being downloaded.", telterexVer);
                            return;
                        }
                        else //stop thread and start a new one with different file
                        {
                            // A different version replaces the running one, so the old thread is
                            // aborted first.
                            Globals.AbortThread(ref m_DownloadTrd);
                        }
                    }
                    if (!string.IsNullOrEmpty(this.Host))
                    {
                        this.Host = this.Host.Replace("http://", "");
                        this.Host = this.Host.TrimEnd('/');
                    }
                    if (!string.IsNullOrEmpty(this.Path))
                    {
                        // Removes leading slashes, so "/a/b.cab" becomes "a/b.cab" and the URL has
                        // a single slash after the port.
                        this.Path = this.Path.TrimStart('/');
                    }

                    BaseParams.Update.Flags = (Byte)this.Flags;
                    BaseParams.Update.TelterexVer = this.TelterexVer;
                    BaseParams.Update.Title = this.Title;
                    BaseParams.Update.Descr = this.Descr;
                    BaseParams.Update.Host = this.Host;
                    BaseParams.Update.Path = this.Path;
                    BaseParams.Update.Port = this.Port;
                    BaseParams.Update.KBytes = this.Kbytes;
                    // Marked incomplete and saved before the download starts, so an interrupted
                    // download is never seen as finished.
                    BaseParams.Update.UpdateComplete = false;
                    BaseParams.Update.Save();
                    // Started last, after the settings are saved, because DoDownload reads them
                    // from BaseParams.Update.
                    m_DownloadTrd = Globals.StartThread(new System.Threading.ThreadStart(this.DoDownload), "Dnld");
                }
            }
            catch (Exception ex)
            {
                Util.Log.SrvrLog("Err in DoUpdate:{0}", ex.Message);
            }
        }
    }
}
