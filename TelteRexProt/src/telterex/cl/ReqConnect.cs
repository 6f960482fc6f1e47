/*
 * Builds the client's connect request. PrepareReq collects the associated access point's BSSID and
 * SSID, the software version, the phone operator name, the client flags and the OneTouch button
 * set, then logs them. The OneTouch buttons come from one numbered subfolder per button, each
 * holding a .lnk or .url file and optionally a .png and a .prm file. The button list is left out
 * (set to null) when it matches the static LastBtnsData, so it is only sent when it has changed.
 * The shown code reads LastBtnsData but never writes it; that is left to callers through the
 * static property.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace telterex.cl
{
    /// <summary>
    /// MethodOnServer names the server method "telterexClConnect", and the base is constructed with
    /// the connect request id.
    /// </summary>
    public class ReqConnect : Request
    {
 
        private byte[] bssid;
        private byte[] ssid;
        private Int64 telterexVer;
        private string cellOperator;
        private Int32 dataChannelMask;
        private Int64 flags;
        private OneTouchBtnData[] oneTouch;
        private OsInfo osInfo;
        /// <summary>
        /// Static, so it is shared by every ReqConnect instance and persists between requests.
        /// </summary>
        private static OneTouchBtnData[] m_lastBtnsData;

        public ReqConnect()
            : base(Prot.Enums.CCMPReqIDS.CCMP_REQ_ID_CON_REQ) { }

        //Request override
        public override void PrepareReq()
        {
            // Uses the older MAC address format from the WiFi layer for the associated access
            // point.
            this.Bssid = Comm.WiFiImpl.GetAssociatedMacAddrOldFrmt();

            // The SSID is converted to the server's encoding before it is stored as bytes.
            this.Ssid = Util.Globals.Cnvrt2SrvrEncoding(Comm.WiFiImpl.GetAssociatedSSID());

            this.TelterexVer = Prot.Profs.Client.SWVersionAsUInt64;

            this.CellOperator = Microsoft.WindowsMobile.Status.SystemState.PhoneOperatorName;

            // Stored through the Flags property, which keeps the bit pattern in the Int64 field.
            this.Flags = GetFlags();

            this.OneTouch = GetOneTouchData();
            // If the button set is the same as the last one recorded, null is sent instead of the
            // full list.
            if (CompareToLastOTDataList(this.OneTouch)) { this.OneTouch = null; }

            this.OsInfo = new OsInfo();
            // The doubled braces print as literal braces, giving "{OT:...}" around the button
            // text. DataChannelMask is not set here, so it logs whatever a caller assigned, or 0.
            Util.Log.SrvrLog("[bssid:{0}][ssid:{1}][telterexVer:{2}][CellOperator:{3}][DataChannelMask:{4}][Flags:{5}]{{OT:{6}}}", bssid, ssid, telterexVer, CellOperator,
                DataChannelMask, this.Flags, OTDataToString());
        }

        public override string MethodOnServer { get { return "telterexClConnect"; } }

        /// <summary>
        /// Compares in order, position by position, so the same buttons in a different order count
        /// as different.
        /// </summary>
        private bool CompareToLastOTDataList(OneTouchBtnData[] lst)
        {
            // Two null lists count as equal, which lets OneTouch stay null when no buttons exist
            // both times.
            if (m_lastBtnsData == null && lst == null) { return true; }
            // Exactly one side null means the lists differ; this also protects the Length reads
            // below from null.
            if ((m_lastBtnsData==null && lst!=null) || (lst==null &&m_lastBtnsData!=null)) { return false;}
            if (lst.Length != m_lastBtnsData.Length) { return false; }
            for (int i = 0; i < lst.Length; i++ )
            {
                if (!OneTouchBtnData.CompareBtnsVal(lst[i], m_lastBtnsData[i])) { return false; }
            }
            return true; 
        }

        /// <summary>
        /// Appends one bracketed entry per button. Two buttons give "[a][b]", and a null list gives
        /// an empty string.
        /// </summary>
        private string OTDataToString()
        {
            string s = "";
            if (this.OneTouch != null)
            {
                foreach(OneTouchBtnData otd in this.OneTouch)
                {
                    s = String.Format("{0}[{1}]", s, otd.ToString()); 
                }
            }
            return s;
        }


        /// <summary>
        /// Asks the shell for the shortcut's target path, read into a 256-character buffer.
        /// </summary>
        private static string GetDataForLnk(FileInfo lnkFile)
        {
            StringBuilder target = new StringBuilder(256);
            Util.NativeMethods.SHGetShortcutTarget(lnkFile.FullName, target, target.Capacity);
            return target.ToString();
        }

        private static string GetDataForUrl(FileInfo urlFile)
        {
            return Util.Globals.ReadUrlFromFile(urlFile);
        }

        /// <summary>
        /// Returns null rather than an empty array when no valid button folder is found.
        /// </summary>
        private static OneTouchBtnData[] GetOneTouchData()
        {
            List<OneTouchBtnData> otdList = new List<OneTouchBtnData>();
            try
            {
                // If reading the root folder fails, the outer catch logs the problem and the
                // result is null.
                DirectoryInfo di = new DirectoryInfo(Util.BaseParams.InitCfg.OneTouchLinksFolder);
                DirectoryInfo[] ids = di.GetDirectories();
                if (ids != null)
                {
                    foreach (DirectoryInfo dir in ids)
                    {
                        try
                        {
                            OneTouchBtnData otd = new OneTouchBtnData();
                            // A folder name that is not an integer throws here, and the per-folder
                            // empty catch skips just that folder.
                            otd.Index = Int32.Parse(dir.Name);
                            bool bValid = false;
                            // A .lnk file takes priority; .url files are only looked for when no
                            // .lnk file exists.
                            FileInfo[] lnkfi = dir.GetFiles("*.lnk");
                            if (lnkfi != null && lnkfi.Length > 0)
                            {
                                otd.LinkName = lnkfi[0].Name;
                                otd.LinkData = ReqConnect.GetDataForLnk(lnkfi[0]);
                                bValid = true;
                            }
                            else
                            {
                                FileInfo[] urlfi = dir.GetFiles("*.url");
                                if (urlfi != null && urlfi.Length > 0)
                                {
                                    otd.LinkName = urlfi[0].Name;
                                    otd.LinkData = ReqConnect.GetDataForUrl(urlfi[0]);
                                    bValid = true;
                                }
                            }
                            // Folders with neither file type are dropped. The .png and .prm files
                            // are optional extras.
                            if (bValid)
                            {
                                FileInfo[] pngFi = dir.GetFiles("*.png");
                                if (pngFi != null && pngFi.Length > 0)
                                {
                                    otd.ImageFileName = pngFi[0].Name;
                                }

                                FileInfo[] prmFi = dir.GetFiles("*.prm");
                                if (prmFi != null && prmFi.Length > 0)
                                {
                                    otd.PrmFileName = prmFi[0].Name;
                                }
                                otdList.Add(otd);
                            }
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                Util.Log.SrvrLog("Problem getting OneTouch data: {0}", ex.Message);
            }
            if (otdList.Count > 0) { return otdList.ToArray(); }
            return null;
        }

        #region UPROPERITES
        public byte[] Bssid
        {
            get { return bssid; }
            set { bssid = value; }

        }
        public byte[] Ssid
        {
            get { return ssid; }
            set { ssid = value; }

        }
        public Int64 TelterexVer
        {
            get { return telterexVer; }
            set { telterexVer = value; }
        }
        public string CellOperator
        {
            get { return cellOperator; }
            set { cellOperator = value; }

        }
        public Int32 DataChannelMask
        {
            get { return dataChannelMask; }
            set { dataChannelMask = value; }

        }
        /// <summary>
        /// Casting through UInt64 keeps every flag bit unchanged in the signed Int64 field. For
        /// example, 0x0041 is stored as 65.
        /// </summary>
        public Prot.Enums.EClientFlags Flags
        {
            get { return (Prot.Enums.EClientFlags)(UInt64)this.flags; }
            set { this.flags = (Int64)(UInt64)value; }
        }

        public OneTouchBtnData[] OneTouch { get { return this.oneTouch; } set { this.oneTouch = value; } }
        public OsInfo OsInfo { get { return this.osInfo; } set { this.osInfo = value; } }
        public static OneTouchBtnData[] LastBtnsData { get { return m_lastBtnsData; } set { m_lastBtnsData = value; } }

        #endregion

    }
}
