// Stand-in for the hessiancsharp library (not the product's code): opens the HTTP connections of Hessian calls.
using System;
using System.Net;

namespace hessiancsharp.client
{
    public class CHessianProxyFactory
    {
        public const string ContentType = "x-application/hessian";

        /// <summary>
        /// A POST to the service's URL; the caller writes the call into its body.
        /// </summary>
        public HttpWebRequest OpenConnection(Uri _Uri)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(_Uri);
            req.Method = "POST";
            req.ContentType = ContentType;
            req.KeepAlive = false;
            return req;
        }
    }
}
