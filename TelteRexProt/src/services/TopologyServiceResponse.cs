/*
 * Topology response tagged with the topology response ID, holding an array of V3 topology response
 * elements that stays null until Rsp is assigned.
 */
using telterex.cl;
using CommEngine;

namespace services
{
    public class TopologyServiceResponse : Response
    {
        #region Class parameteres
        private CCMP_IE_TopologyRspV3[] rsp; 
        #endregion

        #region ctor
        public TopologyServiceResponse()
            : base(Prot.Enums.CCMPResIDS.CCMP_RES_ID_TOPOLOGY_RES)
        {
        }
        #endregion

        #region Properties
        public CCMP_IE_TopologyRspV3[] Rsp
        {
            get { return rsp; }
            set { rsp = value; }
        } 
        #endregion
    }
}
