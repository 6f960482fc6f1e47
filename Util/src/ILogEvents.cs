namespace Util
{
    /// <summary>
    /// status logger will implement this
    /// </summary>
    public interface ILogEvents
    {
        /// <summary>
        /// a new debug log was added by debug logger
        /// </summary>
        void DebugLogAdded(LogType _LogType);
    }
}
