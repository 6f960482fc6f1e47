/*
 * Carries the login response ID with the login element, which stays null until it is assigned
 * through Response. Status and header come from the Response base.
 */
using telterex.cl;
using CommEngine;

namespace services
{
    public class LoginServiceResponse : Response
    {
        #region Class parameteres
        private CCMP_IE_LoginRsp m_response;
        #endregion

        #region ctor
        public LoginServiceResponse()
            : base(Prot.Enums.CCMPResIDS.CCMP_RES_ID_LOGIN_RES)
		{
		}
        #endregion

        #region Properties
        public CCMP_IE_LoginRsp Response
        {
            get { return m_response; }
            set { m_response = value; }
        }
        #endregion
    }
}
