namespace Util
{
    /// <summary>
    /// for ManualResetEvent emulation
    /// </summary>
    public enum EventResetMode : int
    {
        /// <summary>
        /// Values follow the order of the framework's EventResetMode for the emulation.
        /// </summary>
        AutoReset = 0,
        ManualReset = 1
    }
}
