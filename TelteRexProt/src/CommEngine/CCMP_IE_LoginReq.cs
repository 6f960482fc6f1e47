/*
 * Gathers the values for a login request element from the current client, user and Wi-Fi state,
 * and holds them for whatever serializes the request. PrepareIE is the only step here that fills
 * the fields, so the properties hold their defaults until it runs. Each later call overwrites
 * every field except the message length with fresh values. LoginServiceRequest creates one
 * instance and calls PrepareIE on it from PrepareReq.
 */
using static Prot.Profs;
using SolveTo;
using telterex.cl;
using Util;

namespace CommEngine
{
    public class CCMP_IE_LoginReq:CCMP_IE_Req
    {
        #region Class parameteres
        private int m_ieId;
        private int m_msgLength;
        private CT_CncId m_cncId;
        private CT_CnuId m_cnuId;
        private CT_MacAddr m_macAddr;
        private CT_SSID m_ssId;
        private byte[] m_userName;
        private byte[] m_password;
        #endregion

        #region Methods
        public override void PrepareIE()
        {
            m_ieId = (int)Prot.Enums.CCMPIEIDS.CCMP_IE_ID_LOGIN_REQ;
            m_cncId = new CT_CncId(Client.CurrClientID);
            m_cnuId = new CT_CnuId(User.CurrUserID);
            m_macAddr = new CT_MacAddr(Comm.WiFiImpl.GetAssociatedMacAddrOldFrmt());
            // The SSID, user name and password all go through the same server-encoding helper, so
            // the element carries byte arrays rather than strings.
            m_ssId = new CT_SSID(Globals.Cnvrt2SrvrEncoding(Comm.WiFiImpl.GetAssociatedSSID()));
            m_userName = Globals.Cnvrt2SrvrEncoding(User.CurrUserName);
            m_password = Globals.Cnvrt2SrvrEncoding(User.CurrPswd);
            // Only the two identifiers are logged; the name and password bytes are not.
            Util.Log.SrvrLog("Uid: {0}, Cid: {1}", m_cnuId.Value, m_cncId.Value);
        } 
        #endregion

        #region Properties
        protected int IeId
        {
            get { return m_ieId; }
            set { m_ieId = value; }
        }

        protected int MsgLength
        {
            get { return m_msgLength; }
            set { m_msgLength = value; }
        }

        public CT_CncId CncId
        {
            get { return m_cncId; }
            set { m_cncId = value; }
        }

        public CT_CnuId CnuId
        {
            get { return m_cnuId; }
            set { m_cnuId = value; }
        }

        public CT_MacAddr MacAddr
        {
            get { return m_macAddr; }
            set { m_macAddr = value; }
        }

        public CT_SSID SsId
        {
            get { return m_ssId; }
            set { m_ssId = value; }
        }

        public byte[] UserName
        {
            get { return m_userName; }
            set { m_userName = value; }
        }

        public byte[] Password
        {
            get { return m_password; }
            set { m_password = value; }
        }
        #endregion
    }
}
