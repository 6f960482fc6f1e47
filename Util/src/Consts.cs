/*
 * Defines the string constants the program shares: registry value names and key paths under Reg,
 * and list names under Comon. Each is a literal const, so any assembly that uses one copies its
 * text in at compile time and must be rebuilt if the text changes.
 */
namespace Util
{
    public class Consts
    {
        /// <summary>
        /// Names of registry entries. Manual and automatic variants of a state have separate names,
        /// and the automatic ones carry no prefix in their stored text; for example,
        /// AutoVerifyingAP is stored as "VerifyingAP".
        /// </summary>
        public class Reg //Registry
        {
            public const string ConSSID = "ConnectedSSID";
            public const string ManualConFailed = "ManualConFailed";
            public const string ManualVerifyingAP = "ManualVerifyingAP";
            public const string AutoVerifyingAP = "VerifyingAP";
            public const string WiFiAssociated = "WiFiAssociated";
            public const string ManualTryingToCon = "ManualTryingToConnect";
            public const string AutoTryingToCon = "TryingToConnect";
            public const string UpdatePath = "UpdatePath";
            public const string WiFiState = "WiFiState";
            /// <summary>
            /// These two are subkey paths, with a backslash, unlike the plain value names around
            /// them.
            /// </summary>
            public const string GloabalServiceKey = @"Software\PelbeVik";
            public const string GloabalClientKey = @"Software\TelteRex";
            public const string AdapterName = "AdapterName";
            public const string AdapterMac = "AdapterMac";
            public const string TotalAPWithINet = "TotalAPWithINet";
            public const string TotalOpenAP = "TotalOpenAP";
            public const string TotalCpAP = "TotalCpAP";
            public const string TotalLockedAP = "TotalLockedAP";
            public const string TotalAPNum = "TotalAPNum";
            public const string ActivSyncMode = "ActivSyncMode";
            public const string MacAddrToCon = "MacAddr";
            public const string PasswordToCon = "Password";
            public const string UserNameToCon = "UserName";
            public const string UserPasswordToCon = "UserPassword";
            public const string AutuMode = "AutuMode";
            public const string ManualMode = "ManualMode";
            public const string HasWiFi = "HasWiFi";
        }

        public class Comon
        {
            public const string ConListName = "ConList";
            public const string LockedListName = "LockedList";
        }
    }
}
