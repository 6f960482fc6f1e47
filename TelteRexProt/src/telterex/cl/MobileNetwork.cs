/*
 * Holds five numeric settings as private fields, each behind a get/set property that stores and
 * returns the value exactly as given, with no range check and zero until set.
 */
namespace telterex.cl
{
    public class MobileNetwork
    {
        /// <summary>
        /// The four short fields hold only -32768 to 32767, so a caller who casts a larger int into
        /// them, unchecked, stores a wrapped value (40000 becomes -25536).
        /// </summary>
        private short pktRetry;
        private short maxTplgySpots;
        private short pktTimeout;
        private short transTimeout;
        private int bgScan;

        public short PktRetry 
        {
            get { return pktRetry; }
            set { pktRetry = value; }
        }

        public short MaxTplgySpots
        {
            get { return maxTplgySpots; }
            set { maxTplgySpots = value; }
        }

        public short PktTimeout
        {
            get { return pktTimeout; }
            set { pktTimeout = value; }
        }

        public short TransTimeout
        {
            get { return transTimeout; }
            set { transTimeout = value; }
        }

        public int BgScan
        {
            get { return bgScan; }
            set { bgScan = value; }
        }
    }
}
