namespace Util
{
    /// <summary>
    /// empty implementation of ILogEvents
    /// </summary>
    public class DemiNotif : ILogEvents
    {
        public void DebugLogAdded(LogType _LogType)
        {
        }
    }
}
