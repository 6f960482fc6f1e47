using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

using com.telterex.service;
using CommEngine;
using hessiancsharp.client;
using Prot.Enums;
using services;
using telterex.cl;
using Xunit;

/// <summary>
/// The server session's requests (007) through the Hessian client, against the server stand-in on a free loopback port.
/// </summary>
public class ServerTests : IDisposable
{
    private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "srvtests-" + Guid.NewGuid().ToString("N"));
    private readonly TelteRexServer.Server m_Server;
    private readonly CHessianMethodCaller m_Caller;

    public ServerTests()
    {
        Directory.CreateDirectory(m_Dir);
        File.WriteAllText(Path.Combine(m_Dir, "users.txt"), "guest@mail.example GUEST_PASSWORD\nann@mail.example s3cret\n");
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        m_Server = new TelteRexServer.Server(m_Dir, IPAddress.Loopback.ToString(), port, "remoting/HessianService");
        m_Server.Start();
        m_Caller = new CHessianMethodCaller(new CHessianProxyFactory(),
            new Uri(string.Format("http://{0}:{1}/remoting/HessianService", IPAddress.Loopback, port)));
    }

    public void Dispose()
    {
        m_Server.Stop();
        Directory.Delete(m_Dir, true);
    }

    private object Call(Request _Req)
    {
        return m_Caller.DoHessianMethodCall(typeof(ClientRequestHandler).GetMethod(_Req.MethodOnServer), new object[] { _Req });
    }

    private LoginServiceResponse Login(string _User, string _Pswd)
    {
        LoginServiceRequest req = new LoginServiceRequest();
        req.Req = new CCMP_IE_LoginReq();
        req.Req.UserName = Util.Globals.Cnvrt2SrvrEncoding(_User);
        req.Req.Password = Util.Globals.Cnvrt2SrvrEncoding(_Pswd);
        return (LoginServiceResponse)m_Caller.DoHessianMethodCall(typeof(ClientRequestHandler).GetMethod(req.MethodOnServer), new object[] { req });
    }

    [Fact]
    public void RegisterGivesEachClientANewId()
    {
        ResRegister first = (ResRegister)Call(new ReqRegister());
        ResRegister second = (ResRegister)Call(new ReqRegister());

        Assert.Equal(ECStatus.STATUS_OK, first.Status);
        Assert.NotEqual(0, first.Header.Cnc);
        Assert.NotEqual(first.Header.Cnc, second.Header.Cnc);
    }

    [Fact]
    public void LoginChecksThePassword()
    {
        LoginServiceResponse right = Login("ann@mail.example", "s3cret");
        LoginServiceResponse wrong = Login("ann@mail.example", "guess");

        Assert.Equal(ECStatus.STATUS_OK, right.Response.ConnStatues);
        Assert.Equal(IPAddress.Loopback.GetAddressBytes(), right.Response.CommServerIP.Value);
        Assert.Equal(2, right.Response.CnuId.Value);
        Assert.Equal(ECStatus.STATUS_FAIL, wrong.Response.ConnStatues);
    }
}
