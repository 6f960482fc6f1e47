// Stand-in for the TelteRex server, gateway + comm server (not the product's code): its command line.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;

namespace TelteRexServer
{
    /// <summary>
    /// TelteRexServer.exe [--port N] [--host ADDRESS] [--url SERVICE_PATH] [--data FOLDER]
    /// Defaults: port 8080, the loopback address, remoting/HessianService, the TelteRexServer folder beside the exe.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] _Args)
        {
            int port = 8080;
            string host = IPAddress.Loopback.ToString();
            string url = "remoting/HessianService";
            string data = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "TelteRexServer");
            for (int i = 0; i < _Args.Length; i += 2)
            {
                switch (i + 1 < _Args.Length ? _Args[i] : "")
                {
                    case "--port": port = int.Parse(_Args[i + 1]); break;
                    case "--host": host = _Args[i + 1]; break;
                    case "--url": url = _Args[i + 1]; break;
                    case "--data": data = _Args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("Usage: TelteRexServer.exe [--port N] [--host ADDRESS] [--url SERVICE_PATH] [--data FOLDER]");
                        return 2;
                }
            }

            Server server = new Server(data, host, port, url);
            server.Start();
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
