/*
 * Holds five numeric settings as private fields, each behind a get/set property that stores and
 * returns the value unchanged, with no validation and zero until set.
 */
namespace telterex.cl
{
    public class PcNetwork
    {
        private short pktRetry;
        private short pktTimeout;
        /// <summary>
        /// TplgyInterval and ScanInterval are int, reaching 2147483647, while PktRetry, PktTimeout
        /// and MaxTplgySpots are short and stop at 32767, so a value fitting one may overflow the
        /// other.
        /// </summary>
        private int tplgyInterval;
        private int scanInterval;
        private short maxTplgySpots;

        public short PktRetry 
        {
            get { return pktRetry; }
            set { pktRetry = value; }
        }

        public short PktTimeout
        {
            get { return pktTimeout; }
            set { pktTimeout = value; }
        }

        public int TplgyInterval
        {
            get { return tplgyInterval; }
            set { tplgyInterval = value; }
        }

        public int ScanInterval
        {
            get { return scanInterval; }
            set { scanInterval = value; }
        }

        public short MaxTplgySpots
        {
            get { return maxTplgySpots; }
            set { maxTplgySpots = value; }
        }
    }
}
