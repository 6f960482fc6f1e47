// Stand-in for the TelteRex server, gateway + comm server (not the product's code): Hessian over HTTP.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;

using com.telterex.service;
using hessiancsharp.client;
using hessiancsharp.io;

namespace TelteRexServer
{
    /// <summary>
    /// Answers the ClientRequestHandler methods posted to http://host:port/serviceUrl and serves the update folder's
    /// files at http://host:port/updates/name. Requests are handled one at a time.
    /// </summary>
    public class Server
    {
        public const string UpdatesFolder = "updates";

        private readonly string m_DataDir;
        private readonly string m_ServiceUrl;
        private readonly int m_Port;
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly ClientService m_Service;
        private Thread m_Thread;

        public Server(string _DataDir, string _Host, int _Port, string _ServiceUrl)
        {
            m_DataDir = _DataDir;
            m_Port = _Port;
            m_ServiceUrl = "/" + _ServiceUrl.Trim('/');
            Directory.CreateDirectory(Path.Combine(_DataDir, UpdatesFolder));
            m_Listener.Prefixes.Add(string.Format("http://{0}:{1}/", _Host, _Port));
            m_Service = new ClientService(this, _DataDir);
        }

        public int Port
        {
            get { return m_Port; }
        }

        public void Start()
        {
            m_Listener.Start();
            m_Thread = new Thread(Serve);
            m_Thread.IsBackground = true;
            m_Thread.Start();
            foreach (string prefix in m_Listener.Prefixes)
                Record("Listening on {0} (service {1}), files in {2}", prefix, m_ServiceUrl, m_DataDir);
        }

        public void Stop()
        {
            m_Listener.Close();
        }

        /// <summary>
        /// A line of the server's records: printed and kept in server.log in its folder.
        /// </summary>
        public void Record(string _Format, params object[] _Args)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + string.Format(_Format, _Args);
            lock (this)
            {
                Console.WriteLine(line);
                File.AppendAllText(Path.Combine(m_DataDir, "server.log"), line + Environment.NewLine);
            }
        }

        private void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    break;
                }
                try
                {
                    if (ctx.Request.HttpMethod == "POST" && ctx.Request.Url.AbsolutePath == m_ServiceUrl)
                        AnswerCall(ctx);
                    else if (ctx.Request.HttpMethod == "GET" && ctx.Request.Url.AbsolutePath.StartsWith("/" + UpdatesFolder + "/"))
                        SendUpdateFile(ctx);
                    else
                        ctx.Response.StatusCode = 404;
                }
                catch (Exception e)
                {
                    Record("!Request {0} failed: {1}", ctx.Request.Url, e.Message);
                }
                finally
                {
                    ctx.Response.Close();
                }
            }
        }

        private void AnswerCall(HttpListenerContext _Ctx)
        {
            MemoryStream reply = new MemoryStream();
            CHessianOutput output = new CHessianOutput(reply);
            output.StartReply();
            try
            {
                CHessianInput input = new CHessianInput(new BufferedStream(_Ctx.Request.InputStream));
                string methodName = input.ReadCallStart();
                MethodInfo method = typeof(ClientRequestHandler).GetMethod(methodName);
                if (method == null)
                {
                    Record("!No method {0}", methodName);
                    output.WriteFault("NoSuchMethodException", methodName);
                }
                else
                {
                    ParameterInfo[] pars = method.GetParameters();
                    object[] args = new object[pars.Length];
                    for (int i = 0; i < pars.Length; i++)
                        args[i] = input.ReadObject(pars[i].ParameterType);
                    input.ReadEnd();

                    m_Service.Caller = _Ctx.Request.RemoteEndPoint.Address;
                    m_Service.Local = _Ctx.Request.LocalEndPoint.Address;
                    output.WriteObject(method.Invoke(m_Service, args));
                }
            }
            catch (Exception e)
            {
                Exception inner = (e is TargetInvocationException && e.InnerException != null) ? e.InnerException : e;
                Record("!Fault: {0}: {1}", inner.GetType().Name, inner.Message);
                output.WriteFault(inner is CHessianException ? "ProtocolException" : "ServiceException", inner.Message);
            }
            output.Complete();

            _Ctx.Response.ContentType = CHessianProxyFactory.ContentType;
            _Ctx.Response.ContentLength64 = reply.Length;
            reply.WriteTo(_Ctx.Response.OutputStream);
        }

        private void SendUpdateFile(HttpListenerContext _Ctx)
        {
            string name = Path.GetFileName(Uri.UnescapeDataString(_Ctx.Request.Url.AbsolutePath));
            string path = Path.Combine(Path.Combine(m_DataDir, UpdatesFolder), name);
            if (!File.Exists(path))
            {
                Record("!No update file {0}", name);
                _Ctx.Response.StatusCode = 404;
                return;
            }
            byte[] bytes = File.ReadAllBytes(path);
            _Ctx.Response.ContentType = "application/octet-stream";
            _Ctx.Response.ContentLength64 = bytes.Length;
            _Ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            Record("Update file {0} ({1} bytes) sent to {2}", name, bytes.Length, _Ctx.Request.RemoteEndPoint.Address);
        }
    }
}
