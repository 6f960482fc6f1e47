/*
 * Numbers the messages the client posts to the service window through ServiceNotifier, with
 * trailing comments noting each message's payload. The values are shared with the service, so
 * renumbering a member changes what the service receives.
 */
namespace BelraBex
{
    public enum EClientMessages 
    {
        TELTEREX_CLIENT_UP_MSG = 20001,         //ClientHWND
        TELTEREX_CLIENT_HWND_MSG,               // ClientHWND
        TELTEREX_CLIENT_TURN_WIFI_ON_MSG,       // void
        TELTEREX_CLIENT_TURN_WIFI_OFF_MSG,      // void       
        TELTEREX_CLIENT_RESTART_MSG ,           // void                    
        /// <summary>
        /// The explicit value restarts the count: REPAIR is 20007, the members after it run from
        /// 20008 to 20018, and no member takes 20006.
        /// </summary>
        TELTEREX_CLIENT_REPAIR_WIFI_MSG = 20007, // void             
        TELTEREX_CLIENT_AUTU_MODE_MSG,          // void
        TELTEREX_CLIENT_MANUAL_MODE_MSG,        // void
        TELTEREX_CLIENT_CLEAR_CACHE_MSG,        // void 
        TELTEREX_CLIENT_START_GPS_MSG,               // void 
        TELTEREX_CLIENT_STOP_GPS_MSG,                // void 
        TELTEREX_CLIENT_RELOAD_PARAMS_MSG,           // void
        TELTEREX_CLIENT_DEVICE_WOKE_MSG,             // false
        TELTEREX_CLIENT_SERVER_LOGIN_MSG,            // void        
        TELTEREX_CLIENT_MANUAL_CONNECT_MSG,          // void 
        TELTEREX_CLIENT_QUIT_SERVICE_MSG,            // void      
        TELTEREX_CLIENT_QUIT_CLIENT_MSG,             // void                 
    }
}
