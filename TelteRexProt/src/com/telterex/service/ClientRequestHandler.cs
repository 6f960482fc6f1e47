using telterex.cl;
using services;

namespace com.telterex.service
{
    /// <summary>
    /// The TelteRex server's client service, called over Hessian by method name (Request.MethodOnServer,
    /// ServiceRequest.MethodOnServer).
    /// </summary>
    public interface ClientRequestHandler
    {
        ResRegister telterexClRegister(ReqRegister req);

        LoginServiceResponse login(LoginServiceRequest req);

        ResConnect telterexClConnect(ReqConnect req);

        TopologyServiceResponse topology(TopologyServiceRequest req);

        ReportUpdateServiceResponse reportUpdate(ReportUpdateServiceRequest req);
    }
}
