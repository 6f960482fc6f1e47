using System;
using System.Collections.Generic;
using Comm;
using CommEngine;
using Prot.Enums;
using services;
using SolveTo;
using Util;

namespace FenneTia
{
    /// <summary>
    /// The topology the ServerMan reports: one IE for each spot in range, from the Engine's list. The
    /// spot the device is on is marked MSR_TYPE_DEFAULT_AP; a captive portal is marked as one (the
    /// measurement and the service type); a verified spot reports Internet access.
    /// </summary>
    public class SrvrTopologyMan : ITopologyMan
    {
        public CCMP_IE_TopologyReqV3[] GetTopologyV3List()
        {
            byte[] myMac = WiFiImpl.GetAssociatedMacAddr();
            List<CCMP_IE_TopologyReqV3> res = new List<CCMP_IE_TopologyReqV3>();
            foreach (APInfo ap in Engine.APListMan.GetSeen())
            {
                CCMP_IE_TopologyReqV3 ie = new CCMP_IE_TopologyReqV3();
                ie.IeId = (int)CCMPIEIDS.CCMP_IE_ID_TOPOLOGY_REQ;
                ie.CnrId = new CT_CnrID(ap.CnrID);
                ie.SsId = new CT_SSID(Globals.Cnvrt2SrvrEncoding(ap.Name));
                ie.MacAddr = new CT_MacAddr(ap.MacAddr);
                if ((myMac != null) && ap.Equals(myMac))
                {
                    ie.MeasurmentMask.AddMsrType(EMsrType.MSR_TYPE_DEFAULT_AP);
                }
                if (ap.IsCP)
                {
                    ie.MeasurmentMask.AddMsrType(EMsrType.MSR_TYPE_CAPTIVE_PORTAL_DETECTED);
                    ie.ApServiceType.Value = (byte)EServiceType.eServiceCaptivePortal;
                }
                ie.EncType = new CT_Cipher(!ap.Locked ? ECipher.NONE : (ap.IsWEP ? ECipher.WEP : ECipher.WPA));
                ie.Accessability = new CT_Accessibility(ap.Verified ? EApAccessibilityIds.INTERNET_ACCESS : EApAccessibilityIds.NOT_MEASURED);
                ie.AvgRssi = new CT_Uint32(ap.Rssi);
                res.Add(ie);
            }
            return res.ToArray();
        }

        /// <summary>
        /// The same spots in the IEs of CCMP version 4.
        /// </summary>
        public CCMP_IE_TopologyReqV4[] GetTopologyV4List()
        {
            CCMP_IE_TopologyReqV3[] v3 = GetTopologyV3List();
            CCMP_IE_TopologyReqV4[] res = new CCMP_IE_TopologyReqV4[v3.Length];
            for (int i = 0; i < v3.Length; i++)
            {
                res[i] = new CCMP_IE_TopologyReqV4();
                res[i].IeId = v3[i].IeId;
                res[i].CnrId = v3[i].CnrId;
                res[i].SsId = v3[i].SsId;
                res[i].MacAddr = v3[i].MacAddr;
                res[i].MeasurmentMask = v3[i].MeasurmentMask;
                res[i].ApBand = v3[i].ApBand;
                res[i].EncType = v3[i].EncType;
                res[i].Accessability = v3[i].Accessability;
                res[i].ApServiceType = v3[i].ApServiceType;
                res[i].AvgRssi = v3[i].AvgRssi;
            }
            return res;
        }
    }
}
