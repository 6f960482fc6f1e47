/*
 * Response for a report update, tagged with the connection report response ID, carrying one
 * success flag that is false until set.
 */
using telterex.cl;

namespace services
{
    public class ReportUpdateServiceResponse : Response
    {
        #region class fields
        private bool m_success;
        #endregion

        #region ctor
        public ReportUpdateServiceResponse()
            : base(Prot.Enums.CCMPResIDS.CCMP_RES_ID_CON_REPORT)
        {
        }
        #endregion

        #region Properties
        public bool Success
        {
            get { return m_success; }
            set { m_success = value; }
        }
        #endregion
    }
}
