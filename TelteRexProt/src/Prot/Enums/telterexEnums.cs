/*
 * Defines the protocol's enumerations. Some are plain sequential codes and some are bit masks
 * whose members can be combined with bitwise OR. The explicit underlying types (byte, ushort, int,
 * ulong) fix each value's storage width, and the wrapper and request classes rely on that when
 * they cast through those widths. Members without an explicit value count up from the previous
 * one. For example, ECipher.WPA is 3 and EConnectionType.CABLE_T3 is 10.
 */
namespace Prot.Enums
{
    /// <summary>
    /// Stored in one byte. CT_Cipher wraps it and declares SIZE 1 to match.
    /// </summary>
    public enum ECipher : byte
    {
        NONE = 0,
        ENCRYPTED,
        WEP,
        WPA
    };

    /// <summary>
    /// Bit flags with one bit per member, so they combine. For example, AdapterIsDisabled |
    /// ApIsConnected gives 0x0041. The request classes keep this value in an Int64 field and cast
    /// through UInt64 so the bit pattern is unchanged.
    /// </summary>
    public enum EClientFlags : ulong
    {
        AdapterIsDisabled = 0x0001,
        ServiceIsStopped = 0x0002,
        OtherWiFiManager = 0x0004,
        NoWiFiCard = 0x0008,
        NoApsAroundOrWiFiOff = 0x0010,
        LanIsConnected = 0x0020,
        ApIsConnected = 0x0040,
        UseTodayOrHomePlugIn = 0x0080   
    }

    /// <summary>
    /// Sequential codes from 0 up to 10, stored in one byte.
    /// </summary>
    public enum EConnectionType : byte
	{		
		DIALUP_14_4K=0,
		DIALUP_28_8K ,
		DIALUP_56_6K ,
		ISDN_64K ,
		ISDN_128K ,
		DSL_256K ,
		DSL_512K ,
		DSL_1024K ,
		DSL_2048K ,
		CABLE_T1 ,
		CABLE_T3 ,
	};

    public enum EEncType : int
    {
        eNotEnc = 0,
        eGenEnc = 1,
        eWepEnc = 2,
        eWpaEnc = 3,
        eWpa2Enc = 4
    };

    public enum EFireWallType : int
    {
        eFWSignaling,
        eFWInternetNoWLan ,
        eFWInternetWithWLan ,
        eFWNone
    };

    public enum EGender : int
    {
        eMale = 0,
        eFemale,
        eUnKnown
    };

    public enum EInactivityState : int
    {
        eConNotInit = 0,
        eConActive ,
        eConInactive
    };

    /// <summary>
    /// Mask values with one bit each, so several report kinds can be requested together; NONE means
    /// no bit is set.
    /// </summary>
    public enum ELogReportType : ushort
    {
        REPORT_LOG_MASK_NONE = 0,
        REPORT_LOG_MASK_CRITICAL_CRASH = 0x1,
        REPORT_LOG_MASK_LOG_FILE = 0x2,
        REPORT_LOG_MASK_STATISTICS = 0x4
    }

    /// <summary>
    /// All members up to eNoInformationType (0xF) fit in four bits, and eMaxMappingType (0x10) is
    /// the first value that does not.
    /// </summary>
    public enum EMappingType : byte
    {
        eNotMappedType = 0x0,
        eGPSBackBoneMappedType = 0x1,
        eMMLMappedType = 0x2,
        ePartnerMappedType = 0x3,
        eGPSUserMappedType = 0x4,
        eAutoMappedType = 0x5,
        eNoInformationType = 0xF,
        eMaxMappingType = 0x10
    }

    public enum EMessageItemType : int
    {
        eFriendshipNotSpecified = 0,
        eFriendshipRequest,
        eFriendshipConfirm,
        eFriendshipMutualConfirm,
        eFriendshipDeny,
        eRemoveFriend,
        eMappingRequest,
        eFriendshipLater
    }

    /// <summary>
    /// Apart from NONE, each member is a distinct single bit (0x1, 0x40, 0x80, 0x800), so the
    /// values can be OR-ed together.
    /// </summary>
    public enum EMsrType : int
    {
        MSR_TYPE_NONE = 0,
        MSR_TYPE_DEFAULT_AP = 1,
        MSR_TYPE_LONG_TRIP_MEASURED = 0x40,
        MSR_TYPE_ACCESSIBILITY_STATE_CHANGED = 0x80,
        // turned on if the captive portal page is downloaded from location different than the URL that the user inserted.
        MSR_TYPE_CAPTIVE_PORTAL_DETECTED = 0x800
    }

	public enum EOSVersion : int
	{
		OS_XP = 0,
		OS_VISTA = 1,
		OS_MAC = 2,
		OS_CE = 3,
		OS_Symbian = 4
	};
	
	/// <summary>
	/// The values are spaced apart instead of running sequentially, so code must compare against
	/// the named members rather than assume consecutive numbers.
	/// </summary>
	public enum EPlatform : int
	{
		PC_Laptop = 1,
		PC_Desktop = 100,
		WM_PPC = 1000,
		WM_SmartPhone = 2000,
		SymbianTouch = 10000,
		SymbianNonTouch= 11000,
		IPhone = 30000,
		Ipod = 31000
	};

    /// <summary>
    /// Enum type for friendship status between 2 users.
    /// </summary>
    public enum ERelation : int
    {
        eNoRelationship = 0,
        eFriendshipApproved,
        eFriendshipNotApprovedYet,
        eFriendshipNeedsMyApproval,
        eFriendshipNotApprovedAtAll
    }

    public enum ERouterType : int
    {
        eNetwork,
        eAdHoc,
        eUnKnownNetwork
    };

    public enum EServerType : int
    {
        GateServer = 0,
        LoginServer,
        CommEngineSerer,
        AppServer,
        LogServer,
        CacheServer
    };

    public enum EServiceType : int
    {
        eServiceNone = 0,
        eServiceCaptivePortal
    };

    /// <summary>
    /// Stored in one byte. Update casts to and from this type when it copies flags into
    /// BaseParams.Update.Flags.
    /// </summary>
    public enum EUpdateFlags : byte
    {
        NoUpdate = 0,
        NonCritical = 0x01,
        Critical = 0x02
    };
    //enum EVerUpdateFlags
    public enum EVerUpdateFlags : int
    {
        NO_UPDATE = 0,
        NON_CRITICAL_UPDATE = 0x1,
        CRITICAL_UPDATE = 0x2,
        CLIENT_UPDATE = 0x4,
        DRIVER_UPDATE = 0x8
    };
}
