/*
 * Topology request sent to the server method "topology", carrying an array of V3 topology elements
 * and the client IP address as text.
 */
using telterex.cl;
using CommEngine;

namespace services
{
	public class TopologyServiceRequest : ServiceRequest
	{
        #region Class parameters
        private CCMP_IE_TopologyReqV3[] req;
        private string clientIP;
        /// <summary>
        /// Static, so one manager set through TplgyMngr serves every instance.
        /// </summary>
        private static ITopologyMan m_TplgyMngr;
        #endregion

        #region ctor
        public TopologyServiceRequest() 
            : base(Prot.Enums.CCMPReqIDS.CCMP_REQ_ID_TOPOLOGY_REQ)
		{
		}
        #endregion

        #region Properties
        public CCMP_IE_TopologyReqV3[] Req
        {
            get { return req; }
            set { req = value; }
        }

        public string ClientIP
        {
            get { return clientIP; }
            set { clientIP = value; }
        }

        public static ITopologyMan TplgyMngr
        {
            get { return TopologyServiceRequest.m_TplgyMngr; }
            set { TopologyServiceRequest.m_TplgyMngr = value; }
        }

        public override string MethodOnServer
        {
            get { return "topology"; }
        }
        #endregion

        #region Methods
        public override void PrepareReq()
        {
            // With no manager set, req keeps whatever array it already held, which may be null.
            if (m_TplgyMngr != null)
                req = m_TplgyMngr.GetTopologyV3List();

            // The IP is read afresh on each call and stored as a string.
            this.clientIP = Comm.WiFiImpl.GetIPAddress().ToString();

        }
        #endregion
    }
}
