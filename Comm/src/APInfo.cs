using System;
using System.Collections;
using System.IO;
using Util;

namespace Comm
{
    /// <summary>
    /// How the access point authenticates: open (also WEP with open authentication) or WPA/WPA2 with a
    /// pre-shared key.
    /// </summary>
    public enum EAuthMode
    {
        Open,
        WPAPSK,
        WPA2PSK
    }

    /// <summary>
    /// An access point with what the product knows of it: lock and key, verified Internet access,
    /// captive portal, cache state. Lives in SmartList/ObjPool and is written to ConList/LockedList.
    /// </summary>
    public class APInfo : AccessPoint
    {
        private bool m_Locked;
        private bool m_IsWEP;
        private bool m_Hidden;
        private EAuthMode m_AuthMode;
        private string m_Password;
        private bool m_Verified;
        private bool m_IsCP;
        private bool m_IsCached;
        private bool m_Seen;
        private int m_Age;
        private bool m_LastVerifiedChanged;
        private bool m_LastCPChanged;

        public APInfo()
        {
            Clear();
        }

        /// <summary>
        /// One spot of a scan: what the radio reports, seen now.
        /// </summary>
        internal APInfo(Handheld.Radio.Bss _Bss)
        {
            Clear();
            SetRadioData(_Bss.Ssid, _Bss.Mac, _Bss.Rssi, _Bss.Privacy, _Bss.Auth);
            m_Seen = true;
        }

        /// <summary>
        /// One entry of the OS's preferred networks: a name and its key, locked when keyed.
        /// </summary>
        internal APInfo(string _Ssid, string _Key)
        {
            Clear();
            m_Name = _Ssid ?? String.Empty;
            Password = _Key;
            m_Locked = HasPassword;
        }

        internal void SetRadioData(string _Ssid, byte[] _Mac, int _Rssi, bool _Privacy, string _Auth)
        {
            m_Name = _Ssid ?? String.Empty;
            m_Hidden = m_Name.Length == 0;
            m_MacAddr = _Mac;
            m_Rssi = _Rssi;
            m_Locked = _Privacy;
            m_AuthMode = _Auth == "WPA" ? EAuthMode.WPAPSK : (_Auth == "WPA2" ? EAuthMode.WPA2PSK : EAuthMode.Open);
            // Privacy without WPA is WEP.
            m_IsWEP = _Privacy && m_AuthMode == EAuthMode.Open;
        }

        public override void Clear()
        {
            m_Name = String.Empty;
            m_MacAddr = null;
            m_Rssi = 0;
            m_CnrID = BaseParams.InitCfg.UnknownAccessPointID;
            m_Locked = false;
            m_IsWEP = false;
            m_Hidden = false;
            m_AuthMode = EAuthMode.Open;
            m_Password = String.Empty;
            m_Verified = false;
            m_IsCP = false;
            m_IsCached = false;
            m_Seen = false;
            m_Age = 0;
            m_LastVerifiedChanged = false;
            m_LastCPChanged = false;
        }

        #region Properties
        /// <summary>
        /// Needs a key: WEP or WPA.
        /// </summary>
        public bool Locked
        {
            get { return m_Locked; }
        }

        public bool IsWEP
        {
            get { return m_IsWEP; }
        }

        /// <summary>
        /// The spot does not broadcast its name.
        /// </summary>
        public bool Hidden
        {
            get { return m_Hidden; }
        }

        public EAuthMode AuthenticateMode
        {
            get { return m_AuthMode; }
        }

        public string Password
        {
            get { return m_Password; }
            set { m_Password = value ?? String.Empty; }
        }

        public bool HasPassword
        {
            get { return m_Password.Length > 0; }
        }

        /// <summary>
        /// The product can connect by itself: open, or locked with a key.
        /// </summary>
        public bool CanBeAccessed
        {
            get { return !m_Locked || HasPassword; }
        }

        /// <summary>
        /// Internet was reached through this spot.
        /// </summary>
        public bool Verified
        {
            get { return m_Verified; }
            set
            {
                if (m_Verified != value)
                {
                    m_LastVerifiedChanged = true;
                }
                m_Verified = value;
            }
        }

        /// <summary>
        /// Captive portal: Internet only after a web log-in.
        /// </summary>
        public bool IsCP
        {
            get { return m_IsCP; }
            set
            {
                if (m_IsCP != value)
                {
                    m_LastCPChanged = true;
                }
                m_IsCP = value;
            }
        }

        public bool IsLastVerifiedChanged
        {
            get { return m_LastVerifiedChanged; }
        }

        public bool IsLastCPChanged
        {
            get { return m_LastCPChanged; }
        }

        /// <summary>
        /// Kept in the engine's cache across scans.
        /// </summary>
        public bool IsCached
        {
            get { return m_IsCached; }
            set { m_IsCached = value; }
        }

        /// <summary>
        /// In range at the last scan.
        /// </summary>
        public bool Seen
        {
            get { return m_Seen; }
            set { m_Seen = value; }
        }

        /// <summary>
        /// Scans since it was last seen.
        /// </summary>
        public int Age
        {
            get { return m_Age; }
            set { m_Age = value; }
        }

        public string MacAddrStr
        {
            get { return Globals.MacAddrByteArrayToMacAddrStr(m_MacAddr); }
        }
        #endregion

        public bool IsStrong()
        {
            return StrengthType >= StrengthType.Good;
        }

        public void ResetLastVerfiedChanged()
        {
            m_LastVerifiedChanged = false;
        }

        public void ResetLastCPChanged(bool _Changed)
        {
            m_LastCPChanged = _Changed;
        }

        /// <summary>
        /// Copies every field of _APInfo and marks this entry valid (kept by SmartList.RemoveInvalid).
        /// </summary>
        public void Update(APInfo _APInfo)
        {
            m_Name = _APInfo.m_Name;
            m_MacAddr = _APInfo.m_MacAddr;
            m_Rssi = _APInfo.m_Rssi;
            m_CnrID = _APInfo.m_CnrID;
            m_Locked = _APInfo.m_Locked;
            m_IsWEP = _APInfo.m_IsWEP;
            m_Hidden = _APInfo.m_Hidden;
            m_AuthMode = _APInfo.m_AuthMode;
            m_Password = _APInfo.m_Password;
            m_Verified = _APInfo.m_Verified;
            m_IsCP = _APInfo.m_IsCP;
            m_IsCached = _APInfo.m_IsCached;
            m_Seen = _APInfo.m_Seen;
            m_Age = _APInfo.m_Age;
            m_LastVerifiedChanged = _APInfo.m_LastVerifiedChanged;
            m_LastCPChanged = _APInfo.m_LastCPChanged;
            base.Update();
        }

        /// <summary>
        /// Takes what the radio reports of this spot from a newer scan (signal, lock, name) and keeps what
        /// the product learnt of it (key, verified, captive portal, server id); seen now, valid.
        /// </summary>
        public void UpdateFromScan(APInfo _Scanned)
        {
            m_Name = _Scanned.m_Name;
            m_MacAddr = _Scanned.m_MacAddr;
            m_Rssi = _Scanned.m_Rssi;
            m_Locked = _Scanned.m_Locked;
            m_IsWEP = _Scanned.m_IsWEP;
            m_Hidden = _Scanned.m_Hidden;
            m_AuthMode = _Scanned.m_AuthMode;
            m_Seen = true;
            m_Age = 0;
            base.Update();
        }

        /// <summary>
        /// Without secret data the key is written as InitCfg.UnknownSpotPassword: a reader learns that
        /// there is a key, not the key.
        /// </summary>
        public override void Save(BinaryWriter _Writer, bool withoutSecretData)
        {
            _Writer.Write(m_Name);
            byte[] mac = m_MacAddr ?? new byte[0];
            _Writer.Write((byte)mac.Length);
            _Writer.Write(mac);
            _Writer.Write(m_Rssi);
            _Writer.Write(m_CnrID);
            _Writer.Write(m_Locked);
            _Writer.Write(m_IsWEP);
            _Writer.Write(m_Hidden);
            _Writer.Write((int)m_AuthMode);
            string pswd = m_Password;
            if (withoutSecretData && HasPassword)
            {
                pswd = BaseParams.InitCfg.UnknownSpotPassword;
            }
            _Writer.Write(pswd);
            _Writer.Write(m_Verified);
            _Writer.Write(m_IsCP);
            _Writer.Write(m_IsCached);
            _Writer.Write(m_Seen);
            _Writer.Write(m_Age);
        }

        /// <summary>
        /// Reads one entry written by Save, replacing every field; a short file throws.
        /// </summary>
        public override bool Load(BinaryReader _Reader)
        {
            Clear();
            m_Name = _Reader.ReadString();
            int macLen = _Reader.ReadByte();
            m_MacAddr = macLen > 0 ? _Reader.ReadBytes(macLen) : null;
            m_Rssi = _Reader.ReadInt32();
            m_CnrID = _Reader.ReadInt64();
            m_Locked = _Reader.ReadBoolean();
            m_IsWEP = _Reader.ReadBoolean();
            m_Hidden = _Reader.ReadBoolean();
            m_AuthMode = (EAuthMode)_Reader.ReadInt32();
            m_Password = _Reader.ReadString();
            m_Verified = _Reader.ReadBoolean();
            m_IsCP = _Reader.ReadBoolean();
            m_IsCached = _Reader.ReadBoolean();
            m_Seen = _Reader.ReadBoolean();
            m_Age = _Reader.ReadInt32();
            base.Update();
            return true;
        }

        /// <summary>
        /// Writes a list the way the clients read ConList/LockedList (BelraBex.ServiceQuery): an Int32
        /// count, then each entry, without secret data unless asked. _FileName is in the data folder
        /// (Consts.Comon.ConListName, LockedListName) unless it is a full path.
        /// </summary>
        public static bool SaveList(string _FileName, ICollection _List, bool _WithoutSecretData = true)
        {
            bool res = false;
            FileStream fs = null;
            string path = Globals.TelteRexDataPath(_FileName);
            try
            {
                // Written aside and put in place whole: a client never reads the list cut short.
                fs = File.Open(path + ".new", FileMode.Create, FileAccess.Write, FileShare.Read);
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(_List.Count);
                foreach (APInfo ap in _List)
                {
                    ap.Save(bw, _WithoutSecretData);
                }
                bw.Flush();
                fs.Close();
                fs = null;
                if (File.Exists(path))
                {
                    File.Replace(path + ".new", path, null);
                }
                else
                {
                    File.Move(path + ".new", path);
                }
                res = true;
            }
            catch (Exception e)
            {
                Log.EngineLog("!*Couldnt save {0}: {1}", _FileName, e.Message);
            }
            if (fs != null)
            {
                fs.Close();
            }
            return res;
        }
    }
}
