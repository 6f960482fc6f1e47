using CommEngine;

namespace services
{
    /// <summary>
    /// Provides topology request lists
    /// </summary>
    public interface ITopologyMan
    {
        /// <summary>
        /// Each list is typed to one topology request version.
        /// </summary>
        CCMP_IE_TopologyReqV3[] GetTopologyV3List();
        CCMP_IE_TopologyReqV4[] GetTopologyV4List();
    }
}
