/*
 * Builds the connection report request, sent as "reportUpdate" on the server. The constructor
 * passes the report request id to ServiceRequest, and PrepareReq fills the connection report
 * element, creating one if none was assigned.
 */
using Prot.Enums;
using SolveTo;
using CommEngine;
using Util;
using Comm;
using Prot;

namespace services
{
    public class ReportUpdateServiceRequest : ServiceRequest
    {
        public ReportUpdateServiceRequest() : base(CCMPReqIDS.CCMP_REQ_ID_CON_REPORT)
        {
        }


        private CCMP_IE_ConnectionReport ccmp_ie_connectionReport;
        public CCMP_IE_ConnectionReport ConnectionReport
        {
            get
            {
                return this.ccmp_ie_connectionReport;
            }
            set
            {
                this.ccmp_ie_connectionReport = value;
            }
        }




        public override string MethodOnServer
        {
            get { return "reportUpdate"; }
        }

        public override void PrepareReq()
        {
            if (this.ccmp_ie_connectionReport == null)
            {
                this.ccmp_ie_connectionReport = new CCMP_IE_ConnectionReport();
            }
            // PrepareIE runs on every call, so a reused element is refilled with current values.
            this.ccmp_ie_connectionReport.PrepareIE();
        }
    }
}
