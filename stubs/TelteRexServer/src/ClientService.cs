// Stand-in for the TelteRex server, gateway + comm server (not the product's code): the client service's logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

using com.telterex.service;
using CommEngine;
using hessiancsharp.util;
using Prot.Enums;
using services;
using SolveTo;
using telterex.cl;

namespace TelteRexServer
{
    /// <summary>
    /// Its files, in the server's folder: users.txt (accounts), spots.txt (an id, captive-portal and accessibility
    /// state per MAC), clients.txt (registered clients), updates/ (files named with the version they hold).
    /// </summary>
    public class ClientService : ClientRequestHandler
    {
        /// <summary>
        /// A client counts as on its spot this long after it last spoke.
        /// </summary>
        private static readonly TimeSpan m_LiveTime = TimeSpan.FromMinutes(10);

        private readonly Server m_Server;
        private readonly string m_DataDir;
        private readonly Dictionary<int, ClientState> m_Clients = new Dictionary<int, ClientState>();
        private readonly Dictionary<string, Spot> m_Spots = new Dictionary<string, Spot>();
        private readonly List<string> m_SpotsHeader = new List<string>();
        private readonly Random m_Random = new Random();

        /// <summary>
        /// The addresses of the request being answered: the client's, and this machine's as the client reached it.
        /// </summary>
        internal IPAddress Caller;
        internal IPAddress Local;

        public ClientService(Server _Server, string _DataDir)
        {
            m_Server = _Server;
            m_DataDir = _DataDir;
            LoadSpots();
        }

        public ResRegister telterexClRegister(ReqRegister req)
        {
            int id = 1;
            string clientsFile = DataFile("clients.txt");
            if (File.Exists(clientsFile))
            {
                foreach (string line in File.ReadAllLines(clientsFile))
                {
                    int used;
                    if (int.TryParse(line.Split(' ')[0], out used) && used >= id)
                        id = used + 1;
                }
            }
            string device = string.Format("{0} {1} {2}", MacText(FieldOf(req, "mac") as byte[]), FieldOf(req, "manuf"), FieldOf(req, "model"));
            File.AppendAllText(clientsFile, id + " " + device + Environment.NewLine);
            Client(id);
            m_Server.Record("telterexClRegister: new client {0} ({1}, version {2}) from {3}", id, device, FieldOf(req, "telterexVer"), Caller);

            ResRegister res = new ResRegister();
            res.Status = ECStatus.STATUS_OK;
            res.Header = new Header();
            res.Header.Cnc = id;
            res.Description = "Registered";
            return res;
        }

        public LoginServiceResponse login(LoginServiceRequest req)
        {
            CCMP_IE_LoginReq ie = req.Req;
            string name = Text(ie.UserName);
            string pswd = Text(ie.Password);
            int clientId = (ie.CncId != null) ? ie.CncId.Value : req.SrvcHeader.CNCID;

            CCMP_IE_LoginRsp rsp = new CCMP_IE_LoginRsp();
            rsp.IeId = (int)CCMPIEIDS.CCMP_IE_ID_LOGIN_RES;
            rsp.ConnStatues = ECStatus.STATUS_USER_DOES_NOT_EXIST;
            int userId = 0;
            foreach (string line in File.ReadAllLines(DataFile("users.txt")))
            {
                string[] parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2 || parts[0].StartsWith("#"))
                    continue;
                userId++;
                if (parts[0] == name)
                {
                    rsp.ConnStatues = (parts[1] == pswd) ? ECStatus.STATUS_OK : ECStatus.STATUS_FAIL;
                    break;
                }
            }

            if (rsp.ConnStatues == ECStatus.STATUS_OK)
            {
                ClientState client = Client(clientId);
                client.UserName = name;
                client.Session = m_Random.Next(1, int.MaxValue);
                if (ie.MacAddr != null && IsMac(ie.MacAddr.Value))
                    client.Spot = SpotOf(ie.MacAddr.Value, ie.SsId == null ? null : ie.SsId.Value).Mac;
                rsp.CommServerIP = new CT_IPAddr(LocalBytes());
                rsp.AppServerIP = new CT_IPAddr(LocalBytes());
                rsp.Cookie = client.Session;
                rsp.CnuId = new CT_CnuId(userId);
            }
            m_Server.Record("login: client {0} user {1}: {2}{3}", clientId, name, rsp.ConnStatues,
                (rsp.ConnStatues == ECStatus.STATUS_OK) ? string.Format(" (user id {0}, session {1}, comm server {2})", userId, rsp.Cookie, rsp.CommServerIP) : "");

            LoginServiceResponse res = new LoginServiceResponse();
            res.Status = rsp.ConnStatues;
            res.Response = rsp;
            return res;
        }

        public ResConnect telterexClConnect(ReqConnect req)
        {
            ClientState client = Client(req.Header.Cnc);
            if (IsMac(req.Bssid))
                client.Spot = SpotOf(req.Bssid, req.Ssid).Mac;
            if (req.OneTouch != null)
                client.Buttons = req.OneTouch;
            m_Server.Record("telterexClConnect: client {0} user {1} on spot {2}, version {3}, flags {4}, {5}", client.Id, client.UserName,
                client.Spot, req.TelterexVer, req.Flags, req.OsInfo);
            if (client.Buttons != null)
            {
                foreach (OneTouchBtnData btn in client.Buttons)
                    m_Server.Record("  OneTouch {0}", btn);
            }

            ResConnect res = new ResConnect();
            res.Status = ECStatus.STATUS_OK;
            res.Description = "Connected";
            res.Update = UpdateFor(req.TelterexVer);
            return res;
        }

        public TopologyServiceResponse topology(TopologyServiceRequest req)
        {
            ClientState client = Client(req.SrvcHeader.CNCID);
            CCMP_IE_TopologyReqV3[] items = req.Req ?? new CCMP_IE_TopologyReqV3[0];
            bool changed = false;
            foreach (CCMP_IE_TopologyReqV3 item in items)
            {
                if (item == null || item.MacAddr == null || !IsMac(item.MacAddr.Value))
                    continue;
                Spot spot = SpotOf(item.MacAddr.Value, item.SsId == null ? null : item.SsId.Value);
                byte[] mask = (item.MeasurmentMask == null) ? null : FieldOf(item.MeasurmentMask, "value") as byte[];
                int msr = (mask != null && mask.Length >= 4) ? BitConverter.ToInt32(mask, 0) : 0;
                if ((msr & (int)EMsrType.MSR_TYPE_DEFAULT_AP) != 0)
                    client.Spot = spot.Mac;
                bool cp = (msr & (int)EMsrType.MSR_TYPE_CAPTIVE_PORTAL_DETECTED) != 0
                    || (item.ApServiceType != null && item.ApServiceType.ServiceType == EServiceType.eServiceCaptivePortal);
                if (cp && !spot.CP)
                {
                    spot.CP = true;
                    changed = true;
                }
                if (item.Accessability != null && item.Accessability.AccessibilityIds != EApAccessibilityIds.NOT_MEASURED
                    && item.Accessability.AccessibilityIds != spot.Access)
                {
                    spot.Access = item.Accessability.AccessibilityIds;
                    changed = true;
                }
            }
            if (changed)
                SaveSpots();

            List<CCMP_IE_TopologyRspV3> rsps = new List<CCMP_IE_TopologyRspV3>();
            StringBuilder report = new StringBuilder();
            foreach (CCMP_IE_TopologyReqV3 item in items)
            {
                if (item == null || item.MacAddr == null || !IsMac(item.MacAddr.Value))
                    continue;
                Spot spot = m_Spots[MacText(item.MacAddr.Value)];
                short users = UsersOn(spot.Mac);
                CCMP_IE_TopologyRspV3 rsp = new CCMP_IE_TopologyRspV3();
                rsp.IeId = (int)CCMPIEIDS.CCMP_IE_ID_TOPOLOGY_RES;
                rsp.CnrId = new CT_CnrID(spot.Id);
                rsp.SsId = item.SsId;
                rsp.MacAddr = item.MacAddr;
                rsp.EncType = item.EncType;
                rsp.ApServiceType = new CT_ApServiceType();
                rsp.ApServiceType.Value = (byte)(spot.CP ? EServiceType.eServiceCaptivePortal : EServiceType.eServiceNone);
                rsp.Accessability = new CT_Uint16((short)((int)spot.Access << 8));
                rsp.ConnectedUsers = new CT_Uint16(users);
                rsp.ExternalIP = new CT_IPAddr(Bytes(Caller));
                rsps.Add(rsp);
                report.AppendFormat(" [{0} {1} id {2}, {3} users, {4}, {5}]", spot.Ssid, spot.Mac, spot.Id, users, spot.CP ? "CP" : "no CP", spot.Access);
            }
            m_Server.Record("topology: client {0} (ip {1}) on spot {2}, {3} spots:{4}", client.Id, req.ClientIP, client.Spot, rsps.Count, report);

            TopologyServiceResponse res = new TopologyServiceResponse();
            res.Status = ECStatus.STATUS_OK;
            res.Rsp = rsps.ToArray();
            return res;
        }

        public ReportUpdateServiceResponse reportUpdate(ReportUpdateServiceRequest req)
        {
            ClientState client = Client(req.SrvcHeader.CNCID);
            CCMP_IE_ConnectionReport rep = req.ConnectionReport;
            CT_MacAddr mac = (rep == null) ? null : FieldOf(rep, "m_macAddr") as CT_MacAddr;
            if (mac != null && IsMac(mac.Value))
                client.Spot = SpotOf(mac.Value, null).Mac;
            CT_ConntectionQuality quality = (rep == null) ? null : FieldOf(rep, "m_connQ") as CT_ConntectionQuality;
            m_Server.Record("reportUpdate: client {0} on spot {1}, quality {2}, ip {3}", client.Id, client.Spot,
                (quality == null) ? 0 : quality.Value, (rep == null) ? null : FieldOf(rep, "m_ipAddr"));

            ReportUpdateServiceResponse res = new ReportUpdateServiceResponse();
            res.Status = ECStatus.STATUS_OK;
            res.Success = true;
            return res;
        }

        /// <summary>
        /// The newest file of the update folder whose name holds a version (a.b.c.d) above the client's.
        /// </summary>
        private Update UpdateFor(long _ClientVer)
        {
            FileInfo best = null;
            Version bestVer = null;
            foreach (FileInfo fi in new DirectoryInfo(DataFile(Server.UpdatesFolder)).GetFiles())
            {
                Match m = Regex.Match(fi.Name, @"(\d+)\.(\d+)\.(\d+)\.(\d+)");
                if (!m.Success)
                    continue;
                Version ver = new Version(m.Value);
                if (VersionAsLong(ver) > _ClientVer && (bestVer == null || ver > bestVer))
                {
                    best = fi;
                    bestVer = ver;
                }
            }
            if (best == null)
                return null;

            Update update = new Update();
            update.Flags = EUpdateFlags.NonCritical;
            update.TelterexVer = VersionAsLong(bestVer);
            update.Title = "TelteRex " + bestVer;
            update.Descr = "TelteRex version " + bestVer + " is available";
            update.Host = Local.ToString();
            update.Port = unchecked((short)m_Server.Port);
            update.Path = Server.UpdatesFolder + "/" + best.Name;
            update.Kbytes = (int)((best.Length + 1023) / 1024);
            m_Server.Record("  update offered: {0} ({1})", update.Path, bestVer);
            return update;
        }

        /// <summary>
        /// The client's way of counting versions (Profs.Client.SWVersionAsUInt64).
        /// </summary>
        private static long VersionAsLong(Version _Ver)
        {
            return _Ver.Major * 1000000000000L + _Ver.Minor * 100000000L + _Ver.Build * 10000L + _Ver.Revision;
        }

        private short UsersOn(string _Mac)
        {
            short users = 0;
            foreach (ClientState c in m_Clients.Values)
            {
                if (c.Spot == _Mac && DateTime.Now - c.LastSeen < m_LiveTime)
                    users++;
            }
            return users;
        }

        private ClientState Client(int _Id)
        {
            ClientState client;
            if (!m_Clients.TryGetValue(_Id, out client))
            {
                client = new ClientState();
                client.Id = _Id;
                m_Clients[_Id] = client;
            }
            client.LastSeen = DateTime.Now;
            return client;
        }

        private Spot SpotOf(byte[] _Mac, byte[] _Ssid)
        {
            string mac = MacText(_Mac);
            Spot spot;
            if (!m_Spots.TryGetValue(mac, out spot))
            {
                spot = new Spot();
                spot.Mac = mac;
                foreach (Spot s in m_Spots.Values)
                    spot.Id = Math.Max(spot.Id, s.Id);
                spot.Id++;
                m_Spots[mac] = spot;
                spot.Ssid = Text(_Ssid);
                SaveSpots();
            }
            else if (_Ssid != null && spot.Ssid != Text(_Ssid))
            {
                spot.Ssid = Text(_Ssid);
                SaveSpots();
            }
            return spot;
        }

        private void LoadSpots()
        {
            string file = DataFile("spots.txt");
            if (!File.Exists(file))
                return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split(new char[] { ' ' }, 5);
                if (line.StartsWith("#") || parts.Length < 4)
                {
                    if (line.StartsWith("#"))
                        m_SpotsHeader.Add(line);
                    continue;
                }
                Spot spot = new Spot();
                spot.Mac = parts[0].ToUpperInvariant();
                spot.Id = long.Parse(parts[1]);
                spot.CP = parts[2].ToUpperInvariant() == "CP";
                spot.Access = (EApAccessibilityIds)Enum.Parse(typeof(EApAccessibilityIds), parts[3], true);
                spot.Ssid = (parts.Length > 4) ? parts[4] : "";
                m_Spots[spot.Mac] = spot;
            }
        }

        private void SaveSpots()
        {
            List<string> lines = new List<string>(m_SpotsHeader);
            foreach (Spot s in m_Spots.Values)
                lines.Add(string.Format("{0} {1} {2} {3} {4}", s.Mac, s.Id, s.CP ? "CP" : "NONE", s.Access, s.Ssid));
            File.WriteAllLines(DataFile("spots.txt"), lines.ToArray());
        }

        private string DataFile(string _Name)
        {
            return Path.Combine(m_DataDir, _Name);
        }

        private byte[] LocalBytes()
        {
            return Bytes(Local);
        }

        private static byte[] Bytes(IPAddress _Addr)
        {
            if (_Addr.IsIPv4MappedToIPv6)
                _Addr = _Addr.MapToIPv4();
            return _Addr.GetAddressBytes();
        }

        /// <summary>
        /// A field the client's classes keep to themselves (the server's copy of the class is the same).
        /// </summary>
        private static object FieldOf(object _Obj, string _Name)
        {
            System.Reflection.FieldInfo fi = CTypes.FieldOf(_Obj.GetType(), _Name);
            return (fi == null) ? null : fi.GetValue(_Obj);
        }

        private static string Text(byte[] _Bytes)
        {
            return (_Bytes == null) ? "" : Encoding.ASCII.GetString(_Bytes).TrimEnd('\0');
        }

        /// <summary>
        /// A MAC of zeros is what a client not on any spot sends.
        /// </summary>
        private static bool IsMac(byte[] _Mac)
        {
            return _Mac != null && Array.Exists(_Mac, b => b != 0);
        }

        private static string MacText(byte[] _Mac)
        {
            return (_Mac == null) ? "-" : BitConverter.ToString(_Mac, 0, Math.Min(_Mac.Length, 6));
        }

        private class ClientState
        {
            public int Id;
            public string UserName;
            public int Session;
            public string Spot;
            public DateTime LastSeen;
            public OneTouchBtnData[] Buttons;
        }

        private class Spot
        {
            public string Mac;
            public long Id;
            public bool CP;
            public EApAccessibilityIds Access;
            public string Ssid;
        }
    }
}
