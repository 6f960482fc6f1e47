using Comm;

namespace Prot.ServerObjs.Req
{
    /// <summary>
    /// Finds an Access Point in a list by its MAC address
    /// </summary>
    public interface IApFinder
    {
        /// <summary>
        /// Takes the MAC address as raw bytes.
        /// </summary>
        APInfo FindAPInList(byte[] _MacAddr);
    }
}
