/*
 * Holds the client, user, access-point and session identifiers sent with a service call. Prepare
 * fills all four from the current Prot.Profs state. The setters can then override any of them.
 */
namespace services
{
    public class ServiceHeader
    {
        private int m_CNCID;
        private int m_CNUID;
        private long m_CNR;
        private int m_SessionID;

        /// <summary>
        /// Takes a snapshot when called: later changes in Prot.Profs have no effect until Prepare
        /// runs again.
        /// </summary>
        public void Prepare()
        {
            m_CNCID = Prot.Profs.Client.CurrClientID;
            m_CNUID = Prot.Profs.User.CurrUserID;
            m_CNR = Prot.Profs.Client.CurrAccessPointID;
            m_SessionID = Prot.Profs.Client.CurrSessionID;
        }

        #region Members
        public int CNCID
        {
            get{ return m_CNCID;}
            set{m_CNCID = value;}
        }

        public int CNUID
        {
            get{ return m_CNUID;}
            set{m_CNUID = value;}
        }

        /// <summary>
        /// Long-typed because it takes Client.CurrAccessPointID in Prepare.
        /// </summary>
        public long CNR
        {
            get{ return m_CNR;}
            set{m_CNR = value;}
        }

        public int SessionID
        {
            get{ return m_SessionID;}
            set{m_SessionID = value;}
        }
        #endregion
    }
}
