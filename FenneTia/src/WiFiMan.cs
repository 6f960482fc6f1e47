using System;
using System.Net;
using Util;

namespace FenneTia
{
    /// <summary>
    /// The Internet check made through the access point the device is on: the test sites of
    /// InitCfg (CnnWebSite, then BbcWebSite) are asked for without following redirects.
    /// </summary>
    public class WiFiMan
    {
        public enum EInetState
        {
            None,
            Internet,
            CaptivePortal
        }

        private const int TestTimeOut = 10000;

        /// <summary>
        /// True when a test site answered.
        /// </summary>
        public bool TestInternet()
        {
            return CheckInternet() == EInetState.Internet;
        }

        /// <summary>
        /// Internet when a test site answers by itself; CaptivePortal when the spot sends the
        /// request elsewhere (a redirect to its log-in page) instead; None when nothing answers.
        /// </summary>
        public EInetState CheckInternet()
        {
            EInetState state = EInetState.None;
            foreach (string site in new string[] { BaseParams.InitCfg.CnnWebSite, BaseParams.InitCfg.BbcWebSite })
            {
                HttpWebResponse res = null;
                try
                {
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(site);
                    req.AllowAutoRedirect = false;
                    req.Timeout = TestTimeOut;
                    req.UserAgent = BaseParams.UserAgentStringNoCnc;
                    res = (HttpWebResponse)req.GetResponse();
                    int status = (int)res.StatusCode;
                    if (status >= 300 && status < 400)
                    {
                        state = EInetState.CaptivePortal;
                    }
                    else
                    {
                        state = EInetState.Internet;
                    }
                }
                catch (Exception e)
                {
                    Log.EngineLog("Test {0}: {1}", site, e.Message);
                }
                if (res != null)
                {
                    res.Close();
                }
                if (state != EInetState.None)
                {
                    break;
                }
            }
            Log.EngineLog("Internet check: {0}", state);
            return state;
        }
    }
}
