// Stand-in for the hessiancsharp library (not the product's code): calls one method of a Hessian service over HTTP.
using System;
using System.IO;
using System.Net;
using System.Reflection;

using hessiancsharp.io;

namespace hessiancsharp.client
{
    /// <summary>
    /// Sends the method's name and arguments and reads its reply as the method's return type. When the server cannot
    /// be reached at all the call gives null and NoInternetSuspected is set; a fault or a bad reply throws.
    /// </summary>
    public class CHessianMethodCaller
    {
        private readonly CHessianProxyFactory m_Factory;
        private readonly Uri m_Uri;
        private bool m_NoInternetSuspected;

        public CHessianMethodCaller(CHessianProxyFactory _Factory, Uri _Uri)
        {
            m_Factory = _Factory;
            m_Uri = _Uri;
        }

        /// <summary>
        /// True when the last call got no answer from the network (no connection, name not resolved, time-out).
        /// </summary>
        public bool NoInternetSuspected
        {
            get { return m_NoInternetSuspected; }
        }

        public object DoHessianMethodCall(MethodInfo _Method, object[] _Args)
        {
            m_NoInternetSuspected = false;

            MemoryStream call = new MemoryStream();
            CHessianOutput output = new CHessianOutput(call);
            output.StartCall(_Method.Name);
            if (_Args != null)
            {
                foreach (object arg in _Args)
                    output.WriteObject(arg);
            }
            output.Complete();

            HttpWebResponse response = null;
            try
            {
                HttpWebRequest req = m_Factory.OpenConnection(m_Uri);
                req.ContentLength = call.Length;
                using (Stream body = req.GetRequestStream())
                    call.WriteTo(body);
                response = (HttpWebResponse)req.GetResponse();
            }
            catch (WebException e)
            {
                response = e.Response as HttpWebResponse;
                if (response == null)
                {
                    m_NoInternetSuspected = true;
                    return null;
                }
                if (response.ContentType != CHessianProxyFactory.ContentType)
                {
                    response.Close();
                    throw new CHessianException(string.Format("{0}: HTTP {1} {2}", m_Uri, (int)response.StatusCode, response.StatusDescription));
                }
            }

            using (response)
            {
                using (Stream reply = response.GetResponseStream())
                    return new CHessianInput(new BufferedStream(reply)).ReadReply(_Method.ReturnType);
            }
        }
    }
}
