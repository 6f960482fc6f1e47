/*
 * Builds the client registration request. PrepareReq fills in the software version, the adapter
 * MAC, a device id, the manufacturer and model, the seconds since install, the screen resolution,
 * the client flags, OS information and campaign data, logging each value. The device id and the
 * install age are computed once and cached in static fields, so later requests reuse them. The
 * device id comes from the Windows CE GetDeviceUniqueID call in coredll.dll and is turned into
 * lowercase hex text.
 */
using System;
using System.Text;
using Util;
using System.Runtime.InteropServices;
using System.IO;

namespace telterex.cl
{
    public class ReqRegister : Request
    {
        private Int64 telterexVer;
        private byte[] mac;
        private byte[] uniqId;
        private string manuf;
        private string model;
        private Int32 secSinceInst;
        private Int32 resX;
        private Int32 resY;
        private Int64 flags;
        private OsInfo osInfo;
        private Cmpgn campaign;
        private static string m_UniqueDeviceID;
        /// <summary>
        /// MinValue marks "not computed yet" for GetSecSinceInst.
        /// </summary>
        private static TimeSpan m_secSinceInst = TimeSpan.MinValue;

        public ReqRegister() : base(Prot.Enums.CCMPReqIDS.CCMP_REQ_ID_CLIENT_REG) { }

        //Request override
        public override void PrepareReq()
        {
            this.telterexVer = Prot.Profs.Client.SWVersionAsUInt64;
            Util.Log.SrvrLog("wVer:{0}", this.telterexVer);
            this.mac = Prot.Profs.Client.AdapterMacAddr;
            Util.Log.SrvrLog("mac:{0}", this.mac);
            string s = ReqRegister.GetUniqueDeviceID();
            this.uniqId = new byte[s.Length];
            // The hex id is sent as its ASCII bytes, one byte per hex character, not as the raw
            // device id bytes.
            System.Text.Encoding.ASCII.GetBytes(s, 0, s.Length, this.uniqId, 0);
            Util.Log.SrvrLog("uId:{0}", this.uniqId);
            this.manuf = Util.PlatformDetector.GetManufacturer();
            Util.Log.SrvrLog("manuf:{0}", this.manuf);
            this.model = Util.PlatformDetector.GetDeviceModel();
            Util.Log.SrvrLog("model:{0}", this.model);
            this.secSinceInst = ReqRegister.GetSecSinceInst();
            Util.Log.SrvrLog("secSinceInst:{0}", this.secSinceInst);
            this.resX = BaseParams.InitCfg.ResX;
            Util.Log.SrvrLog("resX:{0}", this.resX);
            this.resY = BaseParams.InitCfg.ResY;
            Util.Log.SrvrLog("resY:{0}", this.resY);
            this.Flags = GetFlags();
            Util.Log.SrvrLog("Flags:{0}", this.Flags);
            this.osInfo = new OsInfo();
            this.campaign = new Cmpgn();
            Util.Log.SrvrLog("Campaign- Chnl:{0},ID:{1}", this.campaign.Channel, campaign.Id);
        }

        public override string MethodOnServer { get { return "telterexClRegister"; } }

        /// <summary>
        /// Measures age as now minus the running executable's last write time. Because the result
        /// is cached on the first call, later calls return the same number of seconds and do not
        /// count up.
        /// </summary>
        private static Int32 GetSecSinceInst()
        {
            if (m_secSinceInst == TimeSpan.MinValue)
            {
                FileInfo fi = new FileInfo(BaseParams.InitCfg.RunningExeFullPath);
                DateTime dtExe = fi.LastWriteTime;
                m_secSinceInst = DateTime.Now - dtExe;
            }
            // Truncates to whole seconds. For example, 90.7 seconds becomes 90.
            return (int)m_secSinceInst.TotalSeconds;
        }

        /// <summary>
        /// The device id is cached, so the native call happens only until it yields a non-empty
        /// string.
        /// </summary>
        public static string GetUniqueDeviceID()
        {
            if (String.IsNullOrEmpty(m_UniqueDeviceID))
            {
                string szApplicationData = "MyAppString";

                // Prepare the application data...
                byte[] baApplicationData = System.Text.Encoding.ASCII.GetBytes(szApplicationData);

                int cbApplicationData = baApplicationData.Length;
                // In/out size for the native call: it starts as the buffer length and is read back
                // afterwards.
                UInt32 cbDeviceIDOutput = 20;
                byte[] deviceIDOutput = new byte[20];

                // The application data bytes and version 1 are passed to the native call, which
                // fills deviceIDOutput.
                GetDeviceUniqueID(baApplicationData, cbApplicationData, 1, deviceIDOutput, ref cbDeviceIDOutput);
                if (cbDeviceIDOutput > 0)
                {
                    // Translate the byte array to a hexadecimal string...
                    System.Text.StringBuilder hex = new System.Text.StringBuilder();
                    // Loops over the whole 20-byte buffer rather than the returned count, so the
                    // string is always 40 hex characters. For example, the byte 0x0A becomes "0a".
                    for (int i = 0; i < deviceIDOutput.Length; i++)
                    {
                        hex.Append(String.Format("{0:x2}", deviceIDOutput[i]));
                    }
                    m_UniqueDeviceID = hex.ToString();
                }
            }
            return m_UniqueDeviceID;
        }
        #region UPROPERITES
      
        /// <summary>
        /// Same UInt64-to-Int64 bit-preserving storage as in ReqConnect.
        /// </summary>
        public Prot.Enums.EClientFlags Flags
        {
            get { return (Prot.Enums.EClientFlags)(UInt64)this.flags; }
            set { this.flags = (Int64)(UInt64)value; }
        }
        #endregion

        [DllImport("coredll.dll")]
        static extern int GetDeviceUniqueID(
            [In, Out] byte[] appdata,
            int cbApplictionData,
            int dwDeviceIDVersion,
            [In, Out] byte[] deviceIDOuput,
            ref uint pcbDeviceIDOutput);
    }
}
