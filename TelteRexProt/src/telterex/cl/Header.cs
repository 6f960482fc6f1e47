/*
 * Gathers the ids sent with a request. Prepare copies the client, user, access point and session
 * ids from the Profs singletons and picks a platform code, and the properties then expose or
 * override them.
 */
using Util;
using Prot;
using Prot.Enums;
using SolveTo;
using CommEngine;
using Comm;

namespace telterex.cl
{
    public class Header
    {
        private int cnc;
        private int cnu;  
        private long cnr;  
        private int session;
        private int os;

        /// <summary>
        /// Values are copied at call time. Later changes to Profs, such as a new access point id
        /// from a connection report, appear only after Prepare runs again.
        /// </summary>
        public void Prepare()
        {
            cnc = Prot.Profs.Client.CurrClientID;     
            cnu = Prot.Profs.User.CurrUserID;  
            cnr = Prot.Profs.Client.CurrAccessPointID;
            session =Prot.Profs.Client.CurrSessionID;
            // Platform code sent to the server.
            if (PlatformDetector.IsPocketPC())
            {
                os = (int)EPlatform.WM_PPC;
            }
            else
            {
                os = (int)EPlatform.WM_SmartPhone;
            }
        }

        public int Cnc
        {
            get { return cnc; }
            set { cnc = value; }
        }

        public int Cnu
        {
            get { return cnu; }
            set { cnu = value; }
        }

        public long Cnr
        {
            get { return cnr; }
            set { cnr = value; }
        }

        public int Session
        {
            get { return session; }
            set { session = value; }
        }

        public int Os
        {
            get { return os; }
            set { os = value; }
        }
    }
}
