/*
 * Fetches a site icon for each link folder under the user's roaming TelteRex\Links directory that
 * holds no PNG yet, then signals a named event if anything new was obtained. For each such folder,
 * the first .url file gives a host, and a PNG matching the primary screen's resolution is
 * requested from the icon server into the folder. If that request fails, the host's favicon.ico is
 * downloaded, loaded as an Icon, and redrawn into favicon.png. Errors are swallowed at every
 * level, so a failing folder just yields no icon.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using Util;
using System.Windows.Forms;

namespace CreateFavicon
{
    class Program
    {
        /// <summary>
        /// Base of the icon-server address; GetUrlFavicon appends
        /// "&lt;width&gt;x&lt;height&gt;/&lt;host&gt;.png" to it.
        /// </summary>
        private const string TELTEREX_SITE_ICONS_FOLDER = "http://static.telterex.example/images/external/favicon/";
        
        static void Main(string[] args)
        {
            bool refreshOTApps = false;

            try
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                folder = Path.Combine(folder, "TelteRex");
                folder = Path.Combine(folder, "Links");

                DirectoryInfo d = new DirectoryInfo(folder);

                foreach (DirectoryInfo subFolder in d.GetDirectories())
                {
                    // Any PNG counts, so folders handled by an earlier run are skipped, whether
                    // they got the server's <host>.png or a converted favicon.png.
                    if (!PngExistsIn(subFolder))
                    {
                        Icon ico = null;

                        // found with a null icon means a PNG was already saved by the server
                        // download; a non-null icon came from favicon.ico and still needs
                        // converting.
                        bool found = GetFaviconFromFolder(subFolder, ref ico);
                        if (ico != null)
                        {
                            // write favicon to png file
                            ConvertIconToPng(ico, Path.Combine(subFolder.FullName,"favicon.png"));
                            ico.Dispose();
                            refreshOTApps = true;
                        }
                        else if (found)
                        {
                            refreshOTApps = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Checked outside the try, so folders finished before an exception still trigger the
            // refresh.
            if (refreshOTApps)
            {
                // notify the application to start processing new favicons and refresh
                EventWaitHandle ev = new EventWaitHandle(false, EventResetMode.AutoReset, "RefreshOTAppsEventName");
                ev.Set();
            }
        }

        public static Bitmap GetBitmap(Icon icon)
        {
            // Every pixel is cleared to transparent before drawing, so
            // areas the icon leaves unpainted stay transparent in the PNG.
            Bitmap bmp = new Bitmap(icon.Width, icon.Height);

            // Paint Bitmap (since when transforming Icon around 
            // its lost it's transparency information)
            for (int x = 0; x < icon.Width; x++)
            {
                for (int y = 0; y < icon.Height; y++)
                {
                    bmp.SetPixel(x, y, Color.Transparent);
                }
            }
            // Disposing the Graphics before returning leaves the caller as sole owner of the
            // bitmap; ConvertIconToPng disposes it after saving.
            Graphics g = Graphics.FromImage(bmp);
            g.DrawIcon(icon, 0, 0);
            g.Dispose();

            return bmp;
        }

        public static bool PngExistsIn(DirectoryInfo dir)
        {
            bool exists = false;

            try
            {
                FileInfo[] files = dir.GetFiles("*.png");
                // Any failure while listing, such as a missing or inaccessible folder, leaves
                // exists false.
                if ((files != null) && (files.Length>0))
                {
                    exists = true;
                }
            }
            catch (Exception)
            {
            }
            return exists;
        }
        
        public static void ConvertIconToPng(Icon iconToConvert, string fullPathToSavePng)
        {
            if (iconToConvert == null)
            {
                return;
            }

            using (Bitmap bmp = GetBitmap(iconToConvert))
            {
                bmp.Save(fullPathToSavePng, ImageFormat.Png);
            }
        }
        
        /// <summary>
        /// Try to get favicon, and returns an icon, but if the whole operation returns successfuly true
        /// but no favicon is found, will return success but icon is null
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool GetFaviconFromFolder(DirectoryInfo folder, ref Icon result)
        {
            // Reset first so a caller never keeps a stale icon when this returns false.
            result = null;
            bool ret = false;

            try
            {
                FileInfo[] files = folder.GetFiles("*.url");
                if ((files != null) && (files.Length>0))
                {
                    // Only the first .url file is used; GetFiles does not guarantee an order, so
                    // with several links the choice is not fixed.
                    FileInfo f = files[0];
                    ret = GetUrlFavicon(f,ref result);
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }

        public static string DoHashOnFile(string fullFilePath)
        {
            return "asd67askdh23";
        }

        public static bool SaveHttpResponseToFile(string uri, string fullPathToSave)
        {
            Stream st = null;
            FileStream fs = null;
            bool ret = false;
            try
            {
                HttpWebRequest req = WebRequest.Create(uri) as HttpWebRequest;
                // Redirects are followed, so a site whose favicon.ico moved still gives its icon.
                req.ProtocolVersion = HttpVersion.Version10;
                req.AllowAutoRedirect = true;
                // Timeout is in milliseconds, so this is 15 seconds.
                req.Timeout = 15 * 1000;
                req.UserAgent = "TelteRex Favicon getter";
                WebResponse resp = req.GetResponse();
                
                st = resp.GetResponseStream();
                // FileMode.Create truncates any earlier file at this path.
                fs = new FileStream(fullPathToSave, FileMode.Create, FileAccess.Write);

                int data = 0;

                // Read the entire stream and write it to the response.
                while (data >= 0)
                {
                    // ReadByte returns -1 at end of stream, which ends the loop; every other value
                    // is one byte copied.
                    data = st.ReadByte();
                    if (data >= 0)
                    {
                        fs.WriteByte((byte)data);
                    }
                }
                // Reached only when the whole body was copied; any exception leaves ret false, and
                // both streams are closed either way.
                ret = true;
            }
            catch (Exception)
            {
            }
            
            if (fs != null)
                fs.Close();

            if (st != null)
                st.Close();

            return ret;
        }

        private static string CombineWithinFolder(string folder, string fileName)
        {
            // The trailing separator stops a sibling whose name merely starts with the folder's
            // name, such as Links\ab versus Links\abc, from passing the prefix test.
            string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(folder, fileName));
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("File name does not stay inside the folder.", "fileName");
            }
            return full;
        }

        public static bool GetUrlFavicon(FileInfo urlFile, ref Icon result)
        {
            bool ret = false;
            result = null;

            FileStream fileStreamIcon = null;

            try
            {
                string url = Globals.ReadUrlFromFile(urlFile);
                const string keyUrlHttp = "http://";
                const string keyUrlHttps = "https://";
                if (!url.StartsWith("http"))
                {
                    url = keyUrlHttp + url;
                }

                int pos = url.IndexOf("/", 8, url.Length - 8, StringComparison.OrdinalIgnoreCase);

                if (pos >= 0)
                {
                    url = url.Substring(0, pos);
                }

                string baseUrl = url;

                baseUrl = baseUrl.Replace(keyUrlHttp, "");
                baseUrl = baseUrl.Replace(keyUrlHttps, "");

                // first try with screen res
                const string TELTEREX_FAVICON_URL = @"{0}{1}x{2}/{3}.png";
                string faviconUrl = string.Format(TELTEREX_FAVICON_URL, TELTEREX_SITE_ICONS_FOLDER, Screen.PrimaryScreen.Bounds.Width, Screen.PrimaryScreen.Bounds.Height,baseUrl);
                // Throws if the host would place the file outside the link folder; the catch then
                // returns false.
                string fullPathToSave = CombineWithinFolder(urlFile.DirectoryName, baseUrl + ".png");
                bool responseSuccess = Globals.SaveHttpResponseToFile(faviconUrl, fullPathToSave, BaseParams.UserAgentStringNoCnc); 
                if (!responseSuccess)
                {
                    faviconUrl = String.Format(@"{0}/favicon.ico", url);
                    fullPathToSave = CombineWithinFolder(urlFile.DirectoryName, baseUrl + ".ico");
                    // The fallback uses this class's own downloader rather than the Globals one.
                    if (SaveHttpResponseToFile(faviconUrl,fullPathToSave)) 
                        {
                            fileStreamIcon = new FileStream(fullPathToSave, FileMode.Open, FileAccess.Read);
                            // The stream stays open while the Icon is built and is closed only
                            // after the try; Main disposes the returned icon after writing
                            // favicon.png.
                            result = new Icon(fileStreamIcon);
                            ret = true;
                        }
                }
                else
                {
                    // The PNG is already on disk, so no icon is returned, yet ret is true so Main
                    // still signals a refresh.
                    result = null;
                    ret = true;
                }
            }
            catch(Exception)
            {
            }

            if (fileStreamIcon != null)
                fileStreamIcon.Close();

            return ret;
        }
    }
}
