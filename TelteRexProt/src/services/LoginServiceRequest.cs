/*
 * Ties the login request ID and the server method name "login" to one login information element,
 * which PrepareReq fills before sending.
 */
using telterex.cl;
using CommEngine;

namespace services
{
	/// <summary>
	/// Class representing the Login request.
	/// </summary>
	public class LoginServiceRequest : ServiceRequest
	{
        #region Class parameters
        private CCMP_IE_LoginReq req;
        #endregion
        
        #region Constructor
        public LoginServiceRequest()
			: base(Prot.Enums.CCMPReqIDS.CCMP_REQ_ID_LOGIN_REQ)
		{
		} 
        #endregion

        #region Methods
        /// <summary>
		/// Prepares the Login information element
		/// </summary>
		public override void PrepareReq()
		{
			// The element is created only once, so a Req assigned from outside is kept, and each
			// call refills it from current state.
			if (req == null)
                req = new CCMP_IE_LoginReq();

			req.PrepareIE();
		}
        #endregion

        #region Properties
        public override string MethodOnServer
        {
            get { return "login"; }
        }

        public CCMP_IE_LoginReq Req
        {
            get { return req; }
            set { req = value; }
        }
        #endregion
    }
}
