/*
 * Collects process-wide helpers: file paths under the install and data folders, deleting files
 * with a fallback rename, crash reports, MAC address conversion, registry checks for Wi-Fi
 * adapters, named thread start and abort, HTTP download to file, and date formatting. The static
 * constructor reads the data folder from BaseParams.InitCfg, so BaseParams must be ready before
 * any member of Globals is first touched. The path helpers create their folders on demand and
 * ignore failures. AbortThread, and any code using ZCLockObject, share one lock object, and
 * AbortThread takes the log lock before it. Most methods catch their own exceptions and either log
 * them or return a fallback value.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Diagnostics = System.Diagnostics;
using System.Globalization;
using Microsoft.Win32;
using System.Resources;
using System.Threading;
using Microsoft.WindowsMobile.Status;
using System.Text;

namespace Util
{
    public class Globals
    {
        static Globals()
        {
            m_TrdCount = 0;
            m_ZCLockObject = new object();
            // The prefs-spot folder is built from this value, so it must be assigned first.
            TelteRexDataFolder = BaseParams.InitCfg.TelteRexDataFolderFullPath;

            TelterexPrefSpotsFolder = Path.Combine(TelteRexDataFolder, "PrefSpots");
        }
        #region consts

        //Registry
        public const string RegTurnOnStartup = "TurnOnStartup";
        public const string RegPromptOnStartup = "PromptOnStartup";
        public const string RegDisableSounds = "DisableSounds";
        public const string RegPowerMode = "PowerMode";

        /// <summary>
        /// The address that OpenTelteRexWebPage passes to the browser.
        /// </summary>
        private const string TelteRexWebPage = "http://www.vendor-portal.example";
        public static string TelterexPrefSpotsFolder;
        #endregion consts

        #region members
        private static string TelteRexDataFolder;
        private static int m_TrdCount;
        private static object m_ZCLockObject;
        #endregion members
        //This will kill the process, user is exiting.
        public static void KillCurrProcess(string callingSource, bool shouldLog)
        {
            if (shouldLog)
            {
                Log.EngineLog("Kill Process cmd from: {0}", callingSource);
            }

            Diagnostics.Process telterexProcess = Diagnostics.Process.GetCurrentProcess();
            // Killing the current process ends it at once, so nothing after this call runs.
            telterexProcess.Kill();
        }

        // get an array of the Mac address, and return a string to put in the registry.
        public static string MacAddrByteArrayToMacAddrStr(byte[] macAddr)
        {
            if (macAddr == null || macAddr.Length == 0)
            {
                macAddr = BaseParams.InitCfg.UnknownMacAddress;
            }
            int macAddrLngth = BaseParams.MACByteLngth;
            if (macAddrLngth > macAddr.Length)
            {
                macAddrLngth = macAddr.Length;
            }

            return BitConverter.ToString(macAddr, 0, macAddrLngth);
        }

        // got a mac address string, and transforms it to an array of bytes.
        public static byte[] MacAddrStrToByteArray(string macAddrStr)
        {
            macAddrStr = macAddrStr.Replace("-", "");
            int macAddrLngth = macAddrStr.Length / 2;
            byte[] macAddr = new byte[macAddrLngth];
            for (int i = 0; i < macAddrLngth; i++)
            {
                byte firstHalfOfByte, secondHalfOfByte;
                firstHalfOfByte = (byte)(byte.Parse(macAddrStr[i * 2].ToString(), NumberStyles.HexNumber) * 16);
                secondHalfOfByte = byte.Parse(macAddrStr[(i * 2) + 1].ToString(), NumberStyles.HexNumber);
                macAddr[i] = (byte)(firstHalfOfByte + secondHalfOfByte);
            }
            return macAddr;
        }

        /// <summary>
        /// Any failure to launch the browser is swallowed, so the caller gets no sign of it.
        /// </summary>
        public static void OpenTelteRexWebPage()
        {
            try
            {
                Diagnostics.Process.Start("IExplore.exe", TelteRexWebPage);
            }
            catch (Exception)
            {
            }
        }

        //Gets a refernece to a thread, kills it and dereferences it
        public static void AbortThread(ref Thread _Thread)
        {
            lock (Log.LockObj)
            {
                lock (m_ZCLockObject)
                {
                    if (_Thread != null)
                    {
                        _Thread.Abort();
                        _Thread = null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the file did not exist or was deleted. If deletion throws, it first
        /// deletes any earlier "&lt;name&gt;REN" file through the same method, then renames the
        /// file to that name and returns MoveFile's result. The recursion can go on to
        /// "&lt;name&gt;RENREN" and so on.
        /// </summary>
        public static bool DeleteFile(string _FileName)
        {
            bool retVal = true;

            if (File.Exists(_FileName))
            {
                try
                {
                    File.Delete(_FileName);
                }
                catch (Exception e)
                {
                    Log.EngineLog("!*Couldnt del:{0} will try renaming,err:{1}", _FileName, e.Message);
                    string renFile = _FileName + "REN";
                    if (DeleteFile(renFile))
                    {
                        retVal = NativeMethods.MoveFile(_FileName, renFile);
                    }

                    Log.EngineLog("*{0}* that renamed to:{1}", retVal, renFile);
                }
            }
            return retVal;
        }

        public static string TelteRexPath(string _File)
        {
            return Path.Combine(BaseParams.InitCfg.TelteRexInstallPath, _File);
        }

        public static string TelteRexDataPath(string _File)
        {
            // If the folder cannot be created, the error is ignored and the path is still
            // returned; a later file operation on it will fail instead.
            if (!Directory.Exists(TelteRexDataFolder))
            {
                try
                {
                    Directory.CreateDirectory(TelteRexDataFolder);
                }
                catch
                {
                }
            }
            return Path.Combine(TelteRexDataFolder, _File);
        }

        public static string TelterexPrefSpotsPath(String _File)
        {
            try//Create the directory for the pref networks
            {
                // CreateDirectory does nothing when the folder already exists, so it runs on every
                // call.
                Directory.CreateDirectory(TelterexPrefSpotsFolder);
            }
            catch{}
            return Path.Combine(TelterexPrefSpotsFolder, _File);
        }

        /// <summary>
        /// Appends a version line, the time, and the exception's message and stack trace to
        /// "&lt;_CrashRes&gt; Crash.txt" in the data folder. If the file has reached
        /// BaseParams.MaxLogFileLength, it is deleted first and started again. Write errors are
        /// ignored. It then shows the crash dialog and returns true only if the user answers Yes.
        /// </summary>
        public static bool CrashReport(Exception e, string _CrashRes)
        {
            // appends the new line in the file instead of overridin the old file.
            string crashFilePath = TelteRexDataPath(_CrashRes + " Crash.txt");
            FileStream crashFile = null;

            try
            {
                FileInfo fileInfo = new FileInfo(crashFilePath);
                if (fileInfo.Exists && fileInfo.Length >= BaseParams.MaxLogFileLength)
                {
                    DeleteFile(crashFilePath);
                }
                crashFile = File.Open(crashFilePath, FileMode.Append, FileAccess.Write);

                // GetBytes never emits a byte order mark, so the true flag has no effect on what
                // is written here.
                UTF8Encoding strEncode = new UTF8Encoding(true);
                byte[] buff = strEncode.GetBytes(string.Format("===Ver: {0}===", BaseParams.SWVersion));
                crashFile.Write(buff, 0, buff.Length);

                buff = strEncode.GetBytes("\r\n" + NowTimeToString() + "\r\n");
                crashFile.Write(buff, 0, buff.Length);

                // No line break is written between the message and the stack trace, so they run
                // together in the file.
                buff = strEncode.GetBytes(e.Message);
                crashFile.Write(buff, 0, buff.Length);

                buff = strEncode.GetBytes(e.StackTrace);
                crashFile.Write(buff, 0, buff.Length);
            }
            catch (Exception)
            {
            }

            if (crashFile != null)
            {
                crashFile.Close();
            }
            bool bIsYes = false;

            // Every dialog result other than Yes, including No, leaves the return value false.
            DialogResult result = MsgBox.Crash(_CrashRes);

            switch (result)
            {
                case DialogResult.Yes:
                    bIsYes = true;
                    break;

                case DialogResult.No:
                    // just quit 
                    break;
            }

            return bIsYes;
        }

        /// <summary>
        /// Two nulls count as equal, and a single null is unequal to anything. Otherwise the arrays
        /// must match in length and in every byte, and the loop stops at the first mismatch.
        /// </summary>
        public static bool IsEqual(byte[] source, byte[] target)
        {
            if (target == null && source == null)
            {
                return true;
            }
            if ((target == null && source != null) || (target != null && source == null))
            {
                return false;
            }
            bool isEqual = true;
            if (target.Length != source.Length)
            {
                isEqual = false;
            }
            else
            {
                for (int i = 0; i < target.Length; i++)
                {
                    if (target[i] != source[i])
                    {
                        isEqual = false;
                        break;
                    }
                }
            }
            return isEqual;
        }

        public static byte[] Cnvrt2SrvrEncoding(string txt)
        {
            // Appends a NUL terminator before encoding, so "ab" becomes {0x61, 0x62, 0x00}.
            // Characters outside ASCII are encoded as '?'.
            return System.Text.Encoding.ASCII.GetBytes(txt + "\0");
        }

        public static bool IsConnected
        {
            get
            {
                // True when the Windows Mobile status API reports at least one network connection.
                return (SystemState.ConnectionsNetworkCount != 0);
            }
        }

        public static string FullDateToString(DateTime dtTime)
        {
            string strDateInfoStr = "NoTime";

            try
            {
                // The invariant format keeps the text the same on every device culture; "NoTime"
                // is returned only if formatting throws.
                strDateInfoStr = dtTime.ToString(DateTimeFormatInfo.InvariantInfo);
            }
            catch
            {
            }

            return strDateInfoStr;
        }

        public static string TimeToString(DateTime dtTime)
        {
            string strDateInfoStr = "NoTime";

            try
            {
                // A 24-hour clock: 1 PM prints as "13".
                strDateInfoStr = dtTime.ToString("HH:mm:ss");
            }
            catch
            {
            }

            return strDateInfoStr;
        }

        public static string NowTimeToString()
        {
            // Uses local time, not UTC.
            return TimeToString(DateTime.Now);
        }

        public static void SendInviteSms()
        {
            try
            {
                Diagnostics.Process message = new Diagnostics.Process();
                // Launching the Invite.lnk shortcut with shell execute lets the shell open
                // whatever it points to; any failure shows a warning instead of throwing.
                string strSmsLink = Globals.TelteRexPath("Invite.lnk");
                Diagnostics.ProcessStartInfo msgInfo = new Diagnostics.ProcessStartInfo(strSmsLink, null);
                msgInfo.UseShellExecute = true;
                message.StartInfo = msgInfo;
                message.Start();
            }
            catch (Exception)
            {
                MsgBox.Warn("Failed to send invitation");
            }
        }

        public static string RemoveInvalidFileChars(string _NewStr)
        {
            string toRetStr = _NewStr;

            // Each of these characters becomes '_', and the result is then trimmed of whitespace;
            // for example, "My:Net? " becomes "My_Net_". A null string throws.
            string invldFileChars = @"\/:*?""<>|^";
            foreach (char character in invldFileChars)
            {
                toRetStr = toRetStr.Replace(character, '_');
            }

            return toRetStr.Trim();
        }

        //NOT returns all network adapters and not the WifCard only.
        public static string[] GetWiFiAdaptersByReg()
        {
            string[] names = null;
            RegistryKey commNames = null;
            
            try
            {
                commNames = Registry.LocalMachine.OpenSubKey("Comm\\");
                // Returns the name of every subkey of HKLM\Comm; on error the failure is logged
                // and null is returned.
                names = commNames.GetSubKeyNames();
            }
            catch (Exception e)
            {
                Log.EngineLog("!*Err in GetWiFiAdaptersByReg: {0}", e.Message);
            }

            if (commNames != null)
            {
                commNames.Close();
            }

            return names;
        }

        /// <summary>
        /// Treats an adapter as Wi-Fi if its Comm key has Wireless set to 1, or if its DisplayName
        /// contains "wireless" in any case. The DisplayName test counts only when the key also has
        /// a Parms subkey. A missing adapter key, or a Wireless value that is not an int, throws,
        /// and the exception is rethrown after the key is closed.
        /// </summary>
        public static bool RegCheckIfAdapterIsWiFi(string adapterName)
        {
            RegistryKey key = null;
            int wireless = 0;
            string displayName = "";
            try
            {
                key = Registry.LocalMachine.OpenSubKey(@"Comm\" + adapterName);
                wireless = (int)key.GetValue("Wireless", 0);
                displayName = key.GetValue("DisplayName", "").ToString();

                //making sure this guy have a Parms key, for the adapter name, else this is not a real wifi card
                RegistryKey parmsKey = key.OpenSubKey("Parms", false);
                if (parmsKey == null)
                {
                    displayName = "";
                }
                else
                {
                    parmsKey.Close();
                }
                key.Close();
            }
            catch (Exception e)
            {
                if (key != null)
                {
                    key.Close();
                }
                throw e;
            }
            if (wireless == 1 || displayName.IndexOf("wireless", 0, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
            return false;
        }

        //return url if file exits else returns null;
        public static string ReadUrlFromFile(FileInfo urlFile)
        {
            string theUrl = null;
            FileStream urlStream = null;
            StreamReader urlReader;
            int startOfUrl;
            try
            {
                urlStream = new FileStream(urlFile.FullName, FileMode.Open, FileAccess.Read);
                urlReader = new StreamReader(urlStream);
                urlReader.ReadLine();
                theUrl = urlReader.ReadLine();
            }
            catch (Exception e)
            {
                Log.EngineLog("ReadUrlFromFile err: {0}", e.Message);
            }

            if (urlStream != null)
            {
                urlStream.Close();
            }
            if (theUrl != null)
            {
                startOfUrl = theUrl.IndexOf("=", 0, StringComparison.OrdinalIgnoreCase);
                if (startOfUrl >= 0)
                {
                    theUrl = theUrl.Substring(startOfUrl + 1);
                }
            }
            return theUrl;
        }
        /// <summary>
        /// This function creates a new thread with a given name, starts it,
        /// and returns the newly created thread.
        /// </summary>
        /// <param name="trdStrt"></param>
        /// <returns></returns>
        public static Thread StartThread(ThreadStart trdStrt, string trdName)
        {
            // Interlocked keeps the counter exact across threads, so each name gets a distinct
            // suffix; for example, the third thread started with the name "Scan" is named "Scan3".
            int trdCount = Interlocked.Increment(ref m_TrdCount);

            Thread retTrd = new Thread(trdStrt);
            retTrd.Name = trdName + trdCount.ToString();
            retTrd.Start();
            return retTrd;
        }

        /// <summary>
        /// Downloads uri with HTTP/1.0, a 15-second timeout and no redirect following, then copies
        /// the body to fullPathToSave in 1024-byte chunks until Read returns 0. It returns true
        /// only after the whole body is written. On failure it logs and returns false, and a partly
        /// written file can remain.
        /// </summary>
        public static bool SaveHttpResponseToFile(string uri, string fullPathToSave, string userAgent)
        {
            System.IO.Stream stream = null;
            System.IO.FileStream fstream = null;
            bool retVal = false;
            int bufSize = 1024;
            try
            {
                System.Net.HttpWebRequest req = System.Net.WebRequest.Create(uri) as System.Net.HttpWebRequest;
                req.ProtocolVersion = System.Net.HttpVersion.Version10;
                req.AllowAutoRedirect = false;
                req.Timeout = 15000;
                req.UserAgent = userAgent;

                System.Net.WebResponse response = req.GetResponse();
                stream = response.GetResponseStream();
                fstream = new System.IO.FileStream(fullPathToSave, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                int n = 1;
                byte[] buffer = new byte[bufSize];
                while (n > 0)
                {
                    n = stream.Read(buffer, 0, bufSize);
                    if (n > 0)
                    {
                        fstream.Write(buffer, 0, n);
                    }
                }
                retVal = true;
            }
            catch (Exception e)
            {
                Log.SrvrLog("Couldnt save {0} to: {1}, err:{2}", uri, fullPathToSave, e.Message);
            }
            if (fstream != null)
            {
                fstream.Close();
            }

            if (stream != null)
            {
                stream.Close();
            }

            return retVal;
        }

        /// <summary>
        /// The same lock object AbortThread takes after the log lock; code that locks both must
        /// take Log.LockObj first.
        /// </summary>
        public static object ZCLockObject
        {
            get
            {
                return m_ZCLockObject;
            }
        }
    } // class ends

    
}
