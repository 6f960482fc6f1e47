using System;
using System.Runtime.CompilerServices;
using Util;
using BelraBex;
using PelnoDor;

namespace TelteRex
{
	/// <summary>
	/// Simple entry point for TelteRex phone -- launches the GUI, waits for user to quit from GUI. 
	/// </summary>
	static class TelteRexApp
	{
		[MTAThreadAttribute]
		static void Main(string[] args)
		{
			// Any exception escaping the message loop is reported here, and the finally block
			// still runs, so the service is always told the client quit and the logs are closed.
			try
			{
				Util.MsgBox.ModuleName = "TelteRex";
				Log.Open(true, new ServiceNotifier(), Util.LogType.MainGUI);

				System.Windows.Forms.Application.Run( new TelteRexSmrtPhnFrm() );
			}
			catch(Exception e)
			{
				Globals.CrashReport(e, "TelteRex");
			}
			finally
			{
				//this will shutdown the service session if it's open, then close
				//the client library.
				ServiceNotifier.ClientHasQuit();
				Log.CloseAll();

				// GetCurrentProcess returns a new Process object each call.
				System.Diagnostics.Process.GetCurrentProcess().Dispose();
				System.Diagnostics.Process.GetCurrentProcess().Close();

				// Forces the process to end even if non-background threads are still running.
				Globals.KillCurrProcess("TelteRex Main", false);
			}
		}
	}
}
