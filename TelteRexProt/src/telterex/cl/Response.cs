/*
 * Base for responses: it records the response ID given to the constructor, plus a header and a
 * status byte.
 */
using Prot.Enums;

namespace telterex.cl
{
    /// <summary>
    /// Abstract class that represents a Response.
    /// </summary>
    public abstract class Response: Service
    {
        #region Class parameters
        private Header header;
        private int rspID;
        private byte status;
        #endregion

        #region Constructors.
        /// <summary>
        /// Only the ID is set, so Header keeps its default and Status reads as the ECStatus of 0
        /// until assigned.
        /// </summary>
        public Response(CCMPResIDS _ID)
        {
          this.rspID = (int) _ID; 
        }
        #endregion

        #region Properties

        public CCMPResIDS ID
        {
            get { return (CCMPResIDS)rspID; }
            set { this.rspID = (int)value; }
        }

        public Header Header
        {
            get { return header; }
            set { this.header = value; }
        }

        public ECStatus Status
        {
            get { return (ECStatus)status; }
            // Status is stored in one byte, so only the low 8 bits of the enum value survive.
            set { this.status = (byte)value; }
        }
        #endregion

    }
}
