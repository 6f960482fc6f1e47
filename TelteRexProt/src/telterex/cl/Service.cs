using Prot.Enums;

namespace telterex.cl
{
	public interface Service
    {
        /// <summary>
        /// Header type comes from this namespace, not the services ServiceHeader.
        /// </summary>
        Header Header { get;set; }   

    }//public interface Service
}//namespace telterex
