/*
 * Groups the many fields of one topology request element into one mutable object: identifiers, MAC
 * and IP addresses, typed settings, 32- and 16-bit counters and two double values. It has no
 * behaviour beyond paired getters and setters, and whatever builds or reads the element works
 * through the properties. Fields of class type start out null, so each must be assigned before
 * anything dereferences it. The getters hand back the stored object itself, so changing
 * AvgRssi.Value on the returned wrapper changes this element.
 */
using SolveTo;
using services;

namespace CommEngine
{
    public class CCMP_IE_TopologyReqV4
    {
        #region Members
        private int m_ieId;
        private int m_msgLength;
        private CT_CnrID m_cnrId;
        private CT_SSID m_ssId;
        /// <summary>
        /// MacAddr and RouterMacAddr are separate CT_MacAddr objects, and CT_MacAddr equality
        /// compares their bytes through Util.Globals.IsEqual rather than by reference.
        /// </summary>
        private CT_MacAddr m_macAddr;
        private CT_MeasurementType m_measurmentMask;
        /// <summary>
        /// CT_NetworkType names only INFRASTRUCTURE (0) and ADHOC (1), though its constructor
        /// accepts any byte.
        /// </summary>
        private CT_NetworkType m_apBand;
        private CT_Cipher m_encType;
        private byte m_keyEncIdx;
        private CT_Accessibility m_accessability;
        private CT_IPAddr m_defaultGw;
        private CT_IPAddr m_dns;
        private CT_IPAddr m_subnetMask;
        private CT_MacAddr m_routerMacAddr;
        /// <summary>
        /// CT_ApServiceType holds one byte that its ServiceType property reads as EServiceType.
        /// </summary>
        private CT_ApServiceType m_apServiceType;
        /// <summary>
        /// Each CT_Uint32 here keeps its number in an int field, so Value ranges from int.MinValue
        /// to int.MaxValue.
        /// </summary>
        private CT_Uint32 m_topologyBasicVer;
        /// <summary>
        /// Reserved2 to Reserved4 are stored and exposed like any other field, and nothing in this
        /// class gives them a value.
        /// </summary>
        private CT_Uint32                       m_reserved2;
        private CT_Uint32                       m_reserved3;
        private CT_Uint32                       m_reserved4;
        private CT_Uint32 m_avgRssi;
        private CT_Uint32 m_rssiVariance;
        private CT_Uint16 m_avgModulation;
        private CT_Uint16 m_avgRetrans;
        private CT_Uint16 m_pingAvgDelay;
        private CT_Uint16 m_pingVariance;
        private CT_Uint32 m_locationVer;
        private CT_Uint32 m_mapperVer;
        /// <summary>
        /// The latitude and longitude wrappers get their number only through the CT_Double(double)
        /// constructor.
        /// </summary>
        private CT_Double m_reportedLat;
        private CT_Double m_reportedLong;
        /// <summary>
        /// Stored as one byte and exposed as EMappingType through MappingType, so setting the
        /// property keeps only the low 8 bits of the enum value.
        /// </summary>
        private byte m_MappingType;
        #endregion

        public int SIZE;
        
        #region Properties
        public int IeId
        {
            get { return m_ieId; }
            set { m_ieId = value; }
        }

        public int MsgLength
        {
            get { return m_msgLength; }
            set { m_msgLength = value; }
        }

        public CT_CnrID CnrId
        {
            get { return m_cnrId; }
            set { m_cnrId = value; }
        }

        public CT_SSID SsId
        {
            get { return m_ssId; }
            set { m_ssId = value; }
        }

        public CT_MacAddr MacAddr
        {
            get { return m_macAddr; }
            set { m_macAddr = value; }
        }

        public CT_MeasurementType MeasurmentMask
        {
            get { return m_measurmentMask; }
            set { m_measurmentMask = value; }
        }

        public CT_NetworkType ApBand
        {
            get { return m_apBand; }
            set { m_apBand = value; }
        }

        public CT_Cipher EncType
        {
            get { return m_encType; }
            set { m_encType = value; }
        }

        /// <summary>
        /// The raw byte passes straight through in both directions with no range check.
        /// </summary>
        public byte KeyEncIdx
        {
            get { return m_keyEncIdx; }
            set { m_keyEncIdx = value; }
        }

        public CT_Accessibility Accessability
        {
            get { return m_accessability; }
            set { m_accessability = value; }
        }

        public CT_IPAddr DefaultGw
        {
            get { return m_defaultGw; }
            set { m_defaultGw = value; }
        }

        public CT_IPAddr Dns
        {
            get { return m_dns; }
            set { m_dns = value; }
        }

        public CT_IPAddr SubnetMask
        {
            get { return m_subnetMask; }
            set { m_subnetMask = value; }
        }

        public CT_MacAddr RouterMacAddr
        {
            get { return m_routerMacAddr; }
            set { m_routerMacAddr = value; }
        }

        public CT_ApServiceType ApServiceType
        {
            get { return m_apServiceType; }
            set { m_apServiceType = value; }
        }

        public CT_Uint32 TopologyBasicVer
        {
            get { return m_topologyBasicVer; }
            set { m_topologyBasicVer = value; }
        }

        public CT_Uint32 Reserved2
        {
            get { return m_reserved2; }
            set { m_reserved2 = value; }
        }

        public CT_Uint32 Reserved3
        {
            get { return m_reserved3; }
            set { m_reserved3 = value; }
        }
        public CT_Uint32 Reserved4
        {
            get { return m_reserved4; }
            set { m_reserved4 = value; }
        }

        public CT_Uint32 AvgRssi
        {
            get { return m_avgRssi; }
            set { m_avgRssi = value; }
        }

        public CT_Uint32 RssiVariance
        {
            get { return m_rssiVariance; }
            set { m_rssiVariance = value; }
        }

        public CT_Uint16 AvgModulation
        {
            get { return m_avgModulation; }
            set { m_avgModulation = value; }
        }

        public CT_Uint16 AvgRetrans
        {
            get { return m_avgRetrans; }
            set { m_avgRetrans = value; }
        }

        public CT_Uint16 PingAvgDelay
        {
            get { return m_pingAvgDelay; }
            set { m_pingAvgDelay = value; }
        }

        public CT_Uint16 PingVariance
        {
            get { return m_pingVariance; }
            set { m_pingVariance = value; }
        }

        public CT_Uint32 LocationVer
        {
            get { return m_locationVer; }
            set { m_locationVer = value; }
        }

        public CT_Uint32 MapperVer
        {
            get { return m_mapperVer; }
            set { m_mapperVer = value; }
        }

        public CT_Double ReportedLat
        {
            get { return m_reportedLat; }
            set { m_reportedLat = value; }
        }

        public CT_Double ReportedLong
        {
            get { return m_reportedLong; }
            set { m_reportedLong = value; }
        }

        public Prot.Enums.EMappingType MappingType
        {
            get { return (Prot.Enums.EMappingType)m_MappingType; }
            set { m_MappingType = (byte)value; }
        }
        #endregion
    }
}
