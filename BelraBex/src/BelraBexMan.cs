/*
 * Starts the client side of a link with a separate service process and holds the three objects
 * that carry that link. Start launches the service executable when IsProcRunning reports it
 * absent. It then builds the listener window, the notifier and the query object, broadcasts the
 * listener's handle and registers the caller's event sinks. The internal properties let
 * ServiceListner and ServiceNotifier reach each other through this class.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace BelraBex
{
    /// <summary>
    /// This class is to users of the Bridge.
    /// </summary>

    public class BelraBexMan
    {
        #region Member variables
        static ServiceListner m_ServiceListner;
        static ServiceNotifier m_ServiceNotifier ;
        static ServiceQuery m_ServiceQuery;
        #endregion

        #region Member functions
        [DllImport("win.dll")]
        public extern static int IsProcRunning(string _APName);

        /// <summary>
        /// This function kicks off the whole process.
        /// </summary>
        /// <returns>true if the service can be started</returns>
        public static bool Start(IWiFiEvents _WiFiEvents, IServerEvents _ServerEvents, bool _IsDebug)
        {
            Process proc = null;
            bool bStarted = true;
            // A zero from IsProcRunning means the process has to be launched; any other value
            // skips the launch and leaves bStarted true.
            if ( 0 == IsProcRunning("ElmeNix.exe"))
            {                
                string ServiceExeName = Util.Globals.TelteRexPath("ElmeNix.exe");
                try
                {
                    proc = Process.Start(ServiceExeName, String.Empty);
                    proc.Dispose();
                }
                catch(Exception ex)
                {
                    // On a launch failure Start returns false with the exception message logged,
                    // and no bridge objects are created, so the internal properties stay null.
                    bStarted = false;
                    Util.Log.GUILog("!*{0}", ex.Message);
                }
            }

            if (bStarted)
            {
                // The listener is built first because NotifyServiceOfClient broadcasts its window
                // handle through the ServiceListner property.
                m_ServiceListner = new ServiceListner();            
                m_ServiceNotifier = new ServiceNotifier();
                m_ServiceQuery = new ServiceQuery();

                m_ServiceNotifier.NotifyServiceOfClient();
                m_ServiceListner.RegisterClient(_WiFiEvents, _ServerEvents,  _IsDebug);                
                
                // Init opens the registry key that every ServiceQuery property reads, so those
                // properties work only after a successful Start.
                BelraBex.ServiceQuery.Init();
            }

            return bStarted;
        }

        public static void Stop()
        {
            // Stop only closes the ServiceQuery key; the listener window and the notifier are left
            // as they are.
            BelraBex.ServiceQuery.Dispose();
        }

        #endregion

        #region Properties
        internal static ServiceListner ServiceListner
        {
            get
            {
                return m_ServiceListner;
            }
        }

        internal static ServiceNotifier ServiceNotifier
        {
            get
            {
                return m_ServiceNotifier;
            }
        }

        internal static ServiceQuery ServiceQuery
        {
            get
            {
                return m_ServiceQuery;
            }
        }

        #endregion

    }
}
