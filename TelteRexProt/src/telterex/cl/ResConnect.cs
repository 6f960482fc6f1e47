/*
 * Connect response tagged with CCMP_RES_ID_CON_RES. It carries a description, a maximum part size
 * and nested network, site, log and update sections. All of these are plain properties, left null
 * or 0 until assigned, and status and header come from the Response base.
 */
using SolveTo;
using Prot.Enums;
using telterex;
using Microsoft.Win32;
using Util;
using services;

namespace telterex.cl
{
    public class ResConnect : Response
    {
        private string description;
        private int maxPartSize;
        private PcNetwork pcNetwork;
        private MobileNetwork mobileNetwork;
        /// <summary>
        /// An array, so it can hold several VerSite entries; it is null until assigned.
        /// </summary>
        private VerSite[] verSite;
        private Log log;
        private Update update;

        public ResConnect() : base(CCMPResIDS.CCMP_RES_ID_CON_RES)
        {
        }

        public int MaxPartSize
        {
            get { return maxPartSize; }
            set { maxPartSize = value; }
        }

        public PcNetwork PcNetwork
        {
            get { return pcNetwork; }
            set { pcNetwork = value; }
        }

        public MobileNetwork MobileNetwork
        {
            get { return mobileNetwork; }
            set { mobileNetwork = value; }
        }

        public VerSite[] VerSite
        {
            get { return verSite; }
            set { verSite = value; }
        }

        public Log Log
        {
            get { return log; }
            set { log = value; }
        }

        public Update Update
        {
            get { return update; }
            set { update = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }
    }
}
