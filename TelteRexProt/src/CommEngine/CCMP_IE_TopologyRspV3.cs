/*
 * Holds the values of a version 3 topology response element as get/set properties over private
 * fields, with no parsing, checks or serialization here. Unlike the request class, no field is
 * initialised, so every wrapper property returns null until a caller assigns it, and the int and
 * byte members start at zero. It shares most of the request's network fields and adds values of
 * its own, such as the TCP port, client and external addresses, bandwidth pair, firewall byte and
 * quality counters.
 */
using System;
using System.Net;

using SolveTo;
using Prot.Enums;
using Util;


namespace CommEngine
{
    /// <summary>
    /// A structure representing a Topology response IE according to CCMP Version 3.
    /// </summary>
	public class CCMP_IE_TopologyRspV3
	{
		//Data members
        private int m_ieId;
        /// <summary>
        /// Id and length start at zero and change only through their setters.
        /// </summary>
        private int m_msgLength;
        private CT_CnrID m_cnrId;
        private CT_SSID m_ssId;
        private CT_MacAddr m_macAddr;
        private CT_MeasurementType m_measurmentMask;
        private CT_NetworkType m_networkType;
        private CT_Cipher m_encType;
        private byte m_keyEncIdx;
        /// <summary>
        /// Accessibility is a plain 16-bit wrapper here, not a CT_Accessibility as in the request.
        /// The high-byte id decoding that class offers is not available on this field.
        /// </summary>
        private CT_Uint16 m_accessability;
        private CT_IPAddr m_defaultGw;
        private CT_IPAddr m_dns;
        private CT_IPAddr m_subnetMask;
        private CT_MacAddr m_routerMacAddr;
        private CT_ApServiceType m_apServiceType;
        private CT_Uint32 m_topologyBasicVer;
        private CT_Uint32 m_reserved2;
        private CT_Uint32 m_reserved3;
        private CT_Uint32 m_reserved4;
        /// <summary>
        /// TcpPort, ClientIPAddr, TxBw, RxBw, FirewallCfg, SystemQuality, ConnectedUsers, Stability
        /// and ExternalIP have no counterpart in the request class.
        /// </summary>
        private CT_Uint16 m_tcpPort;
        private CT_IPAddr m_clientIPAddr;
        private CT_Uint32  m_TxBw;
        private CT_Uint32 m_RxBw;
        /// <summary>
        /// A raw byte; no flag meanings are defined in this class.
        /// </summary>
        private byte m_firewallCfg;
        private CT_Uint16 m_systemQuality;
        private CT_Uint16 m_connectedUsers;
        private CT_Uint16 m_stability;
        private CT_IPAddr m_externalIP;
        /// <summary>
        /// The size in bytes of an instance of this structure.
        /// </summary>
        public readonly int SIZE;

        #region Properties
        /// <summary>
        /// Each property stores and returns the field reference as is. Reading an unset wrapper
        /// property gives null, so callers must check it or assign it first.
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

		public SolveTo.CT_MeasurementType  MeasurmentMask 
		{ 
			get { return m_measurmentMask; } 
			set { m_measurmentMask = value; } 
		}

        public SolveTo.CT_NetworkType NetworkType 
		{ 
			get { return m_networkType; } 
			set { m_networkType = value; } 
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

        public SolveTo.CT_Uint16  Accessability 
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

        public SolveTo.CT_IPAddr  SubnetMask 
		{ 
			get { return m_subnetMask; } 
			set { m_subnetMask = value; } 
		}
        public SolveTo.CT_MacAddr  RouterMacAddr 
		{ 
			get { return m_routerMacAddr; } 
			set { m_routerMacAddr = value; } 
		}

        public SolveTo.CT_ApServiceType  ApServiceType 
		{ 
			get { return m_apServiceType; } 
			set { m_apServiceType = value; } 
		}

        public SolveTo.CT_Uint32   TopologyBasicVer 
		{ 
			get { return m_topologyBasicVer; } 
			set { m_topologyBasicVer = value; } 
		}

        public SolveTo.CT_Uint32  Reserved2 
		{ 
			get { return m_reserved2; } 
			set { m_reserved2 = value; } 
		}

        public SolveTo.CT_Uint32  Reserved3 
		{ 
			get { return m_reserved3; } 
			set { m_reserved3 = value; } 
		}

        public SolveTo.CT_Uint32  Reserved4 
		{ 
			get { return m_reserved4; } 
			set { m_reserved4 = value; } 
		}

        public SolveTo.CT_Uint16  TcpPort 
		{ 
			get { return m_tcpPort; } 
			set { m_tcpPort = value; } 
		}

        /// <summary>
        /// ClientIPAddr and ExternalIP are CT_IPAddr, whose ToString reads four bytes. A value
        /// assigned here needs an array of at least four bytes before it is printed.
        /// </summary>
        public SolveTo.CT_IPAddr   ClientIPAddr 
		{ 
			get { return m_clientIPAddr; } 
			set { m_clientIPAddr = value; } 
		}

		public SolveTo.CT_Uint32 TxBw
		{
			get { return m_TxBw; }
			set { m_TxBw = value; }
		}

		public SolveTo.CT_Uint32 RxBw
		{
			get { return m_RxBw; }
			set { m_RxBw = value; }
		}

		public byte FirewallCfg
		{
			get { return m_firewallCfg; }
			set { m_firewallCfg = value; }
		}
        
        public SolveTo.CT_Uint16  SystemQuality 
		{ 
			get { return m_systemQuality; } 
			set { m_systemQuality = value; } 
		}

        public SolveTo.CT_Uint16  ConnectedUsers 
		{ 
			get { return m_connectedUsers; } 
			set { m_connectedUsers = value; } 
		}

        public SolveTo.CT_Uint16  Stability 
		{ 
			get { return m_stability; } 
			set { m_stability = value; } 
		}

		public SolveTo.CT_IPAddr  ExternalIP
		{
			get { return m_externalIP; }
			set { m_externalIP = value; }
		}
		#endregion
    
	}
}
