using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BelraBex;
using Comm;
using Util;

namespace FenneTia
{
    /// <summary>
    /// The access points the engine knows: those in range at the last scan, and those it learnt
    /// something of (a key, Internet verified, captive portal), kept in its cache across scans and
    /// runs. Rebuild gives them to the clients: ConList (can be connected to: open, or the key is
    /// known), LockedList (the rest), the totals in the registry, SCAN_UPDATED.
    /// </summary>
    public class APListMan : Prot.ServerObjs.Req.IApFinder, IObjCreator
    {
        #region Member variables
        private const int ListSize = 100;
        private SmartList m_APList;
        /// <summary>
        /// What the clients were last given; Rebuild writes only when it differs.
        /// </summary>
        private string m_LastBuilt = null;
        /// <summary>
        /// The spots' names (by MAC) as the clients were given them, those gone from range too.
        /// </summary>
        private Dictionary<string, string> m_GivenNames = new Dictionary<string, string>();
        #endregion

        public APListMan()
        {
            m_APList = new SmartList(ListSize, this);
            LoadCache();
        }

        #region IObjCreator
        public BaseObj CreateNew()
        {
            return new APInfo();
        }
        #endregion

        #region Member functions
        public APInfo FindAPInList(byte[] _MacAddr)
        {
            if (_MacAddr == null)
            {
                return null;
            }
            return m_APList.Find(_MacAddr) as APInfo;
        }

        /// <summary>
        /// Takes a scan: known spots get the radio's news, new ones join; a spot out of range stays
        /// only when cached. True when a spot came that was not in the list.
        /// </summary>
        public bool Update(List<APInfo> _Scan)
        {
            bool newSpot = false;
            lock (m_APList)
            {
                foreach (APInfo ap in m_APList)
                {
                    ap.Seen = false;
                }
                foreach (APInfo scanned in _Scan)
                {
                    APInfo known = FindAPInList(scanned.MacAddr);
                    if (known == null)
                    {
                        known = (APInfo)m_APList.GetNew();
                        known.Update(scanned);
                        newSpot = true;
                    }
                    else
                    {
                        known.UpdateFromScan(scanned);
                    }
                }
                List<APInfo> gone = new List<APInfo>();
                foreach (APInfo ap in m_APList)
                {
                    if (!ap.Seen)
                    {
                        ap.Age++;
                        if (!ap.IsCached)
                        {
                            gone.Add(ap);
                        }
                    }
                }
                foreach (APInfo ap in gone)
                {
                    m_APList.Remove(ap);
                }
            }
            return newSpot;
        }

        /// <summary>
        /// Gives the list to the clients when it changed since they were last given it, or always
        /// when asked: ConList, LockedList, the totals, SCAN_UPDATED; the cache is saved with it.
        /// </summary>
        public void Rebuild(bool _Always = false)
        {
            List<APInfo> conList = new List<APInfo>();
            List<APInfo> lockedList = new List<APInfo>();
            int total = 0, open = 0, locked = 0, cp = 0, inet = 0;
            StringBuilder built = new StringBuilder();
            lock (m_APList)
            {
                foreach (APInfo ap in m_APList)
                {
                    built.AppendFormat("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8};", ap.MacAddrStr, ap.Name, ap.Seen,
                        ap.StrengthType, ap.Locked, ap.HasPassword, ap.Verified, ap.IsCP, ap.IsCached);
                    // A list not given again is the one given last, names and all.
                    m_GivenNames[ap.MacAddrStr] = ap.Name;
                    if (ap.CanBeAccessed)
                    {
                        conList.Add(ap);
                    }
                    else
                    {
                        lockedList.Add(ap);
                    }
                    if (ap.Seen)
                    {
                        total++;
                        if (ap.Locked)
                        {
                            locked++;
                        }
                        else
                        {
                            open++;
                        }
                        if (ap.IsCP)
                        {
                            cp++;
                        }
                        if (ap.Verified)
                        {
                            inet++;
                        }
                    }
                }
                if (!_Always && built.ToString() == m_LastBuilt)
                {
                    return;
                }
                m_LastBuilt = built.ToString();
                APInfo.SaveList(Consts.Comon.ConListName, conList);
                APInfo.SaveList(Consts.Comon.LockedListName, lockedList);
                SaveCache();
            }
            Engine.SetReg(Consts.Reg.TotalAPNum, total);
            Engine.SetReg(Consts.Reg.TotalOpenAP, open);
            Engine.SetReg(Consts.Reg.TotalLockedAP, locked);
            Engine.SetReg(Consts.Reg.TotalCpAP, cp);
            Engine.SetReg(Consts.Reg.TotalAPWithINet, inet);
            Log.EngineLog("List: {0} spots ({1} open, {2} locked, {3} CP, {4} verified), {5} to connect",
                total, open, locked, cp, inet, conList.Count);
            Engine.Notify(ServiceListner.EServiceMessages.TELTEREX_SERVICE_SCAN_UPDATED_MSG);
        }

        /// <summary>
        /// The spots auto mode may connect to, best first: in range, open or with a known key, no
        /// captive portal, not hidden, not failed lately; Internet verified before the rest, then
        /// by signal.
        /// </summary>
        internal List<APInfo> GetCandidates(ICollection<string> _Failed)
        {
            List<APInfo> res = new List<APInfo>();
            lock (m_APList)
            {
                foreach (APInfo ap in m_APList)
                {
                    if (ap.Seen && ap.CanBeAccessed && !ap.IsCP && !ap.Hidden && !_Failed.Contains(ap.MacAddrStr))
                    {
                        res.Add(ap);
                    }
                }
            }
            res.Sort(delegate(APInfo _A, APInfo _B)
            {
                if (_A.Verified != _B.Verified)
                {
                    return _A.Verified ? -1 : 1;
                }
                return _B.Rssi.CompareTo(_A.Rssi);
            });
            return res;
        }

        /// <summary>
        /// The spots in range at the last scan.
        /// </summary>
        internal List<APInfo> GetSeen()
        {
            List<APInfo> res = new List<APInfo>();
            lock (m_APList)
            {
                foreach (APInfo ap in m_APList)
                {
                    if (ap.Seen)
                    {
                        res.Add(ap);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// A spot's verified or captive-portal state changed (the server's topology): a spot learnt
        /// so is kept in the cache; the caller rebuilds the lists once for all.
        /// </summary>
        public void APStateChangedNoRebuild(APInfo _AP)
        {
            lock (m_APList)
            {
                if (_AP.Verified || _AP.IsCP)
                {
                    _AP.IsCached = true;
                }
            }
            Log.EngineLog("{0}: {1}{2}", _AP.Name, _AP.Verified ? "verified" : "not verified", _AP.IsCP ? ", captive portal" : "");
        }

        /// <summary>
        /// True when a spot in range is a captive portal.
        /// </summary>
        internal bool SeesCP()
        {
            lock (m_APList)
            {
                foreach (APInfo ap in m_APList)
                {
                    if (ap.Seen && ap.IsCP)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when a spot of this name is kept with this key.
        /// </summary>
        internal bool KnowsKey(string _Ssid, string _Key)
        {
            lock (m_APList)
            {
                foreach (APInfo ap in m_APList)
                {
                    if (ap.EqualsBySsid(_Ssid) && ap.HasPassword && ap.Password == _Key)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The name a client was given for the spot of this MAC; empty when none.
        /// </summary>
        internal string GivenName(string _MacAddrStr)
        {
            lock (m_APList)
            {
                string name;
                return m_GivenNames.TryGetValue(_MacAddrStr, out name) ? name : String.Empty;
            }
        }

        /// <summary>
        /// A new scan from nothing: the spots in range are forgotten until the radio reports them
        /// again; cached ones stay, out of range. The clients, which clear their list for it, are
        /// given the next one whatever it holds.
        /// </summary>
        internal void ClearScan()
        {
            lock (m_APList)
            {
                m_LastBuilt = null;
            }
            Update(new List<APInfo>());
        }

        /// <summary>
        /// Forgets what was learnt: cached spots out of range go, those in range lose their key,
        /// verified and captive-portal state.
        /// </summary>
        internal void ClearCache()
        {
            lock (m_APList)
            {
                List<APInfo> gone = new List<APInfo>();
                foreach (APInfo ap in m_APList)
                {
                    if (!ap.Seen)
                    {
                        gone.Add(ap);
                    }
                    ap.IsCached = false;
                    ap.Password = String.Empty;
                    ap.Verified = false;
                    ap.IsCP = false;
                    ap.CnrID = BaseParams.InitCfg.UnknownAccessPointID;
                }
                foreach (APInfo ap in gone)
                {
                    m_APList.Remove(ap);
                }
                Globals.DeleteFile(CacheFilePath);
            }
            Log.EngineLog("Cache cleared");
        }

        /// <summary>
        /// The cache: every spot the list holds, keys included (SmartList's file).
        /// </summary>
        internal void SaveCache()
        {
            lock (m_APList)
            {
                try
                {
                    using (BinaryWriter bw = new BinaryWriter(File.Open(CacheFilePath, FileMode.Create, FileAccess.Write)))
                    {
                        m_APList.Save(bw, false);
                    }
                }
                catch (Exception e)
                {
                    Log.EngineLog("!*Couldnt save cache: {0}", e.Message);
                }
            }
        }

        private void LoadCache()
        {
            if (!File.Exists(CacheFilePath))
            {
                return;
            }
            try
            {
                using (BinaryReader br = new BinaryReader(File.OpenRead(CacheFilePath)))
                {
                    m_APList.Load(br);
                }
            }
            catch (Exception e)
            {
                Log.EngineLog("!*Couldnt load cache: {0}", e.Message);
            }
            foreach (APInfo ap in m_APList)
            {
                ap.Seen = false;
            }
            Log.EngineLog("Cache: {0} spots", m_APList.Count);
        }
        #endregion

        #region Properties
        internal static string CacheFilePath
        {
            get { return Globals.TelteRexDataPath("Cache"); }
        }
        #endregion
    }
}
