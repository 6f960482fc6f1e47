using services;

namespace CommEngine
{
    /// <summary>
	/// Information element class for a request
	/// </summary>
    public abstract class CCMP_IE_Req
    {
        /// <summary>
        /// Fills the element from current client state just before it is sent.
        /// </summary>
        public abstract void PrepareIE();
    }
}
