/*
 * Holds the values of a version 3 topology request element as a plain property bag. Each private
 * field is exposed through a get/set property, with no checks, conversion or serialization here.
 * Apart from the id, the length and the key index, every field starts with a freshly built
 * wrapper. A new request therefore returns a non-null object from each wrapper property until a
 * caller assigns something else. No member depends on another, so fields can be set in any order.
 */
using System;
using System.Net;
using SolveTo;
using Prot.Enums;
using Util;

namespace CommEngine
{
    /// <summary>
    /// A structure representing a Topology request IE according to CCMP Version 3.
    /// </summary>
    public class CCMP_IE_TopologyReqV3
    {
        //Values
        private int m_ieId;
        /// <summary>
        /// Id and length are plain ints that start at zero. Nothing in this class fills them in, so
        /// whoever builds the element has to set both.
        /// </summary>
        private int m_msgLength;
        private CT_CnrID m_cnrId = new CT_CnrID();
        private CT_SSID m_ssId = new CT_SSID();
        private CT_MacAddr m_macAddr = new CT_MacAddr();
        /// <summary>
        /// The parameterless CT_MeasurementType allocates a zero-filled byte array, so no
        /// measurement flag is set until AddMsrType is called on this instance.
        /// </summary>
        private CT_MeasurementType m_measurmentMask = new CT_MeasurementType();
        /// <summary>
        /// The band defaults to the infrastructure network type and the cipher to ECipher.NONE
        /// until a caller replaces them.
        /// </summary>
        private CT_NetworkType m_apBand = new CT_NetworkType(CT_NetworkType.INFRASTRUCTURE);
        private CT_Cipher m_encType = new CT_Cipher(ECipher.NONE);
        /// <summary>
        /// A raw byte starting at zero; nothing here ties it to EncType.
        /// </summary>
        private byte m_keyEncIdx;
        /// <summary>
        /// A CT_Accessibility built without arguments holds 0, so its AccessibilityIds reads back
        /// as id 0.
        /// </summary>
        private CT_Accessibility m_accessability = new CT_Accessibility();
        /// <summary>
        /// A CT_IPAddr built without arguments has no byte array behind it. Its GetHashCode returns
        /// 0, but Value and ToString index that array, so an address must be assigned before either
        /// is read.
        /// </summary>
        private CT_IPAddr m_defaultGw = new CT_IPAddr();
        private CT_IPAddr m_dns = new CT_IPAddr();
        private CT_IPAddr m_subnetMask = new CT_IPAddr();
        private CT_MacAddr m_routerMacAddr = new CT_MacAddr();
        private CT_ApServiceType m_apServiceType = new CT_ApServiceType();
        /// <summary>
        /// TopologyBasicVer and the three reserved values start as default CT_Uint32 instances and
        /// get no other meaning in this class.
        /// </summary>
        private CT_Uint32 m_topologyBasicVer = new CT_Uint32();
        private CT_Uint32 m_reserved2 = new CT_Uint32();
        private CT_Uint32 m_reserved3 = new CT_Uint32();
        private CT_Uint32 m_reserved4 = new CT_Uint32();
        /// <summary>
        /// AvgRssi and RssiVariance are 32-bit wrappers and the next four are 16-bit wrappers; no
        /// units or ranges are enforced here.
        /// </summary>
        private CT_Uint32 m_avgRssi = new CT_Uint32();
        private CT_Uint32 m_rssiVariance = new CT_Uint32();
        private CT_Uint16 m_avgModulation = new CT_Uint16();
        private CT_Uint16 m_avgRetrans = new CT_Uint16();
        private CT_Uint16 m_pingAvgDelay = new CT_Uint16();
        private CT_Uint16 m_pingVariance = new CT_Uint16();
        /// <summary>
        /// The size in bytes of an instance of this structure.
        /// </summary>
        public readonly int SIZE;

        #region Properties
        /// <summary>
        /// Each property returns and stores the field's reference directly. Changing a returned
        /// class-typed wrapper such as a CT_IPAddr therefore changes this request too, and
        /// assigning null replaces the default instance.
        /// </summary>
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

        /// <summary>
        /// Getter/setter for cnrId member.
        /// </summary>
        public SolveTo.CT_CnrID CnrId
        {
            get { return m_cnrId; }
            set { m_cnrId = value; }
        }

        /// <summary>
        /// Getter/setter for ssId member.
        /// </summary>
        public SolveTo.CT_SSID SsId
        {
            get { return m_ssId; }
            set { m_ssId = value; }
        }

        public SolveTo.CT_MacAddr MacAddr 
        {
            get { return m_macAddr; }
            set { m_macAddr = value; }
        }

        public SolveTo.CT_MeasurementType MeasurmentMask 
        {
            get { return m_measurmentMask; }
            set { m_measurmentMask = value; }
        }

        public SolveTo.CT_NetworkType ApBand 
        {
            get { return m_apBand; }
            set { m_apBand = value; }
        }

        public SolveTo.CT_Cipher EncType 
        {
            get { return m_encType; }
            set { m_encType = value; }
        }

        public byte KeyEncIdx 
        {
            get { return m_keyEncIdx; }
            set { m_keyEncIdx = value; }
        }

        public SolveTo.CT_Accessibility Accessability
        {
            get { return m_accessability; }
            set { m_accessability = value; }
        }

        public SolveTo.CT_IPAddr DefaultGw 
        {
            get { return m_defaultGw; }
            set { m_defaultGw = value; }
        }

        public SolveTo.CT_IPAddr Dns
        {
            get { return m_dns; }
            set { m_dns = value; }
        }

        public SolveTo.CT_IPAddr SubnetMask 
        {
            get { return m_subnetMask; }
            set { m_subnetMask = value; }
        }

        public SolveTo.CT_MacAddr RouterMacAddr 
        {
            get { return m_routerMacAddr; }
            set { m_routerMacAddr = value; }
        }

        public SolveTo.CT_ApServiceType ApServiceType 
        {
            get { return m_apServiceType; }
            set { m_apServiceType = value; }
        }

        public SolveTo.CT_Uint32 TopologyBasicVer 
        {
            get { return m_topologyBasicVer; }
            set { m_topologyBasicVer = value; }
        }

        public SolveTo.CT_Uint32 Reserved2 
        {
            get { return m_reserved2; }
            set { m_reserved2 = value; }
        }

        public SolveTo.CT_Uint32 Reserved3 
        {
            get { return m_reserved3; }
            set { m_reserved3 = value; }
        }

        public SolveTo.CT_Uint32 Reserved4 
        {
            get { return m_reserved4; }
            set { m_reserved4 = value; }
        }
        public SolveTo.CT_Uint32 AvgRssi 
        {
            get { return m_avgRssi; }
            set { m_avgRssi = value; }
        }

        public SolveTo.CT_Uint32 RssiVariance 
        {
            get { return m_rssiVariance; }
            set { m_rssiVariance = value; }
        }

        public SolveTo.CT_Uint16 AvgModulation
        {
            get { return m_avgModulation; }
            set { m_avgModulation = value; }
        }

        public SolveTo.CT_Uint16 AvgRetrans
        {
            get { return m_avgRetrans; }
            set { m_avgRetrans = value; }
        }

        public SolveTo.CT_Uint16 PingAvgDelay 
        {
            get { return m_pingAvgDelay; }
            set { m_pingAvgDelay = value; }
        }

        public SolveTo.CT_Uint16 PingVariance 
        {
            get { return m_pingVariance; }
            set { m_pingVariance = value; }
        }
        #endregion
    }

}
