using Util;

namespace DorneTro
{
	/// <summary>
	/// A log line and the log it was read from, handed to the UI thread.
	/// </summary>
	delegate void DisplayLogInvoker(string _Log, LogType _LogType);
}
