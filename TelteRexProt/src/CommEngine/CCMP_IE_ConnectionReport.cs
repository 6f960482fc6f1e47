/*
 * Fills the connection report element from the live WiFi state: the associated MAC, the current IP
 * or the unresolved placeholder, and an access point looked up through the static ApFinder.
 * ApFinder has to be set beforehand; otherwise the report carries quality 0 and the unknown access
 * point id. The chosen id is also written to Profs.Client, where Header.Prepare reads it.
 */
using System.Net.Sockets;
using System.Net;

using Prot.Enums;
using SolveTo;
using Util;

using Comm;
using CommEngine;

namespace CommEngine
{
	public class CCMP_IE_ConnectionReport : CCMP_IE_Req
	{
        protected int m_ieId;
        protected int m_msgLength;
        protected CT_CnrID m_cnr;
        protected CT_MacAddr m_macAddr;
        protected CT_ConntectionQuality m_connQ;
        protected byte m_roamingReson;
        protected CT_IPAddr m_ipAddr;
        protected CT_IPAddr m_subnet;
        
        public readonly int SIZE;


        public static Prot.ServerObjs.Req.IApFinder ApFinder;

        public override void PrepareIE()
		{
			m_ieId = (int)CCMPIEIDS.CCMP_IE_ID_CONNECT_REPORT;
			m_macAddr = new CT_MacAddr(WiFiImpl.GetAssociatedMacAddrOldFrmt());

			System.Net.IPAddress ipAdr = WiFiImpl.GetIPAddress();
			if (ipAdr != null)
			{
				this.m_ipAddr = new CT_IPAddr(ipAdr.GetAddressBytes());
			}
			else
			{
				this.m_ipAddr = Prot.Profs.Server.UnresolvedIPAddr;
			}

			
            this.m_subnet = Prot.Profs.Server.UnresolvedIPAddr;         

            AccessPoint apToSend = null;
            if (ApFinder != null)
            {
                apToSend = ApFinder.FindAPInList(WiFiImpl.GetAssociatedMacAddr());
            }
			if (apToSend != null)
			{
				// Quality is the strength type times two, so strength type 3 gives 6.
				this.m_connQ = new CT_ConntectionQuality((byte)((byte)apToSend.StrengthType * 2));
				Prot.Profs.Client.CurrAccessPointID = apToSend.CnrID;
			}
			else
			{
				this.m_connQ = new CT_ConntectionQuality(0);
				Prot.Profs.Client.CurrAccessPointID = BaseParams.InitCfg.UnknownAccessPointID;
			}
			// This reads the id back from Profs.Client, so it must follow the branch above that
			// sets it.
			this.m_cnr = new CT_CnrID(Prot.Profs.Client.CurrAccessPointID);
			Log.SrvrLog("cnr:{0} IP:{1}, MAC:{2}", this.m_cnr.Value, this.m_ipAddr.ToString(), this.m_macAddr.ToString());
		}
	}

}
