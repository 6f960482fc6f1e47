using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Forms;

using Util;

namespace ElmeNix
{
	class Program
	{
		////////////////////////////////////////
		// External methods
		// Checks whether another instance of this process is already running
	    [DllImport("win.dll", EntryPoint="AMIRunning")]
	    public static extern int AMIRunning(string _APName);

	    static void Main(string[] args)
		{
			Util.MsgBox.ModuleName = "ElmeNix";
			string moduleName = Assembly.GetExecutingAssembly().ManifestModule.Name;
	        int result = AMIRunning(moduleName);

		    // A nonzero result means another instance already runs, so this one exits before
		    // showing anything.
		    if (result != 0)
		    {
		        return;
		    }

			////////////
			// Eula Check
			if(EulaForm.ShouldShow())
			{
				EulaForm Eula = new EulaForm();
				Application.Run(Eula);
				// The closed window's destroy reaches the X server only while messages are pumped.
				Application.DoEvents();
				
				// Checking again after the form closes means closing it without accepting ends the
				// process here.
				if(EulaForm.ShouldShow())
					Globals.KillCurrProcess("Eula", true);
			}
			
			Process process = null;
			string filepath = Globals.TelteRexPath("PelbeVik.exe");
			
			try
			{
	        	// Restart the PelbeVik as long as it ran for at least a minute
	            DateTime start;
	            DateTime end;
				do
				{
	            	start =DateTime.Now;
					process = System.Diagnostics.Process.Start(filepath, String.Empty);
					
					if(null == process)
						break;
					
					process.WaitForExit();			
					process.Dispose();
					
	            	end= DateTime.Now;              
				}
				while( end.Subtract(start).TotalMinutes >= 1 );
			}
			catch (Exception ex)
			{
				Globals.CrashReport(ex, "ElmeNix");
			}
			finally
			{
				// This runs after a crash report too.
				Globals.KillCurrProcess("ElmeNix Main", false);
			}

			return;
		}
		
	}
}
