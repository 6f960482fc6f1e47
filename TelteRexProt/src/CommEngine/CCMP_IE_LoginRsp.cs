/*
 * Holds the fields of a login response element: a connection status, two server addresses, a
 * cookie and an identifier. It has no logic of its own, and LoginServiceResponse exposes one
 * instance through its Response property.
 */
using SolveTo;
using CommEngine;
using services;

namespace CommEngine
{
    public class CCMP_IE_LoginRsp
    {
        #region Class parameters
        private int m_ieId;
        private int m_msgLength;
        /// <summary>
        /// Kept as one byte and exposed as ECStatus through ConnStatues, so a status set through
        /// the property keeps only its low 8 bits.
        /// </summary>
        private byte m_connStatues;
        private CT_IPAddr m_commServerIP;
        private CT_IPAddr m_appServerIP;
        private int m_cookie;
        private CT_CnuId m_cnuId;

        public int SIZE;
        /// <summary>
        /// Four bytes, the width of the int cookie field.
        /// </summary>
        public int COOKIE_SIZE = 4;
        #endregion

        #region Constructor
        public CCMP_IE_LoginRsp()
        {
        } 
        #endregion

        #region Properties
        public int IeId
        {
            get { return m_ieId; }
            set { m_ieId = value; }
        }

        public int MsgLength
        {
            get { return m_msgLength; }
            set { m_msgLength = value; }
        }

        public Prot.Enums.ECStatus ConnStatues
        {
            get { return (Prot.Enums.ECStatus)m_connStatues; }
            set { m_connStatues = (byte)value; }
        }

        public CT_IPAddr CommServerIP
        {
            get { return m_commServerIP; }
            set { m_commServerIP = value; }
        }

        public CT_IPAddr AppServerIP
        {
            get { return m_appServerIP; }
            set { m_appServerIP = value; }
        }

        public int Cookie
        {
            get { return m_cookie; }
            set { m_cookie = value; }
        }

        public CT_CnuId CnuId
        {
            get { return m_cnuId; }
            set { m_cnuId = value; }
        }
        #endregion
    }
}
