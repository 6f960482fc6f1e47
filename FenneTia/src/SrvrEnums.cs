namespace FenneTia
{
    /// <summary>
    /// How the ServerMan talks to the server: never yet, not now (NON_ACTIVE and below send
    /// nothing), while the device suspends (shorter retries), as usual.
    /// </summary>
    public enum EActiveMode
    {
        NEVER_ACTIVATED,
        NON_ACTIVE,
        SUSPEND,
        REGULAR
    }

    /// <summary>
    /// The steps of the server session, in the order the ServerMan takes them.
    /// </summary>
    public enum ESrvrStatus
    {
        LOAD_PROFILES,
        CLIENT_REG,
        LOGIN_REQ,
        CONNECT_REQ,
        CONNECTED,
        CONNECT_UPDATE
    }
}
