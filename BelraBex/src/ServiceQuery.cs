/*
 * Reads the state the service publishes for the client. Status counters, flags and strings come
 * from registry values through one static key that Init opens and Dispose closes, so every
 * property needs Init first. The access-point lists come from binary files. ReadList tries the
 * read up to three times, collects the decoded entries and only then hands them to an
 * IWiFiListUpdater, reporting whether one pass read the whole file.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace BelraBex
{
    public class ServiceQuery
    {
        #region Variables
        /// <summary>
        /// Shared by all properties; null before Init.
        /// </summary>
        private static ServiceRegKey m_Regkey;
        #endregion

        public static void Init()
        {
            m_Regkey = new ServiceRegKey(Microsoft.Win32.Registry.CurrentUser, "Software\\PelbeVik", true);
        }

        public static void Dispose()
        {
            m_Regkey.Close();
        }

        public static int NumberOfVerifiedSpots
        {
            get
            {
                // Each counter reads 0 when its value is absent.
                return m_Regkey.GetInt("TotalAPWithINet", 0);
            }
        }

        public static int NumberOfOpenSpots
        {
            get
            {
                return m_Regkey.GetInt("TotalOpenAP", 0);
            }
        }

        public static int NumberOfCaptiveSpots
        {
            get
            {
                return m_Regkey.GetInt("TotalCpAP", 0);
            }
        }

        public static int NumberOfLockedSpots
        {
            get
            {
                return m_Regkey.GetInt("TotalLockedAP", 0);
            }
        }

        public static int TotalNumberOfSpots
        {
            get
            {
                return m_Regkey.GetInt("TotalAPNum", 0);
            }
        }

        /// <summary>
        /// Does the device Wi-Fi radio is ON or not.
        /// </summary>
        public static bool WiFiIsOn
        {
            get
            {
                // Each flag is true only for a stored value of exactly 1; 0, 2 or a missing value
                // reads as false.
                return 1==m_Regkey.GetInt("WiFiState", 0);
            }
        }

        public static bool IsAutoMode
        {
            get
            {
                return (1==m_Regkey.GetInt("AutuMode", 0));
            }
        }

        public static bool IsManualMode
        {
            get
            {
                return (1==m_Regkey.GetInt("ManualMode", 0));
            }
        }

        public static bool HasWiFiCard
        {
            get
            {
                return (1==m_Regkey.GetInt("HasWiFi", 0));
            }
        }

        public static bool IsWiFiEnaledInActivSync
        {
            get
            {
                return (1==m_Regkey.GetInt("ActivSyncMode", 0));
            }
        }

        public static string ConnectedSSID
        {
            get
            {
                return m_Regkey.GetStr("ConnectedSSID", String.Empty);
            }
        }

        public static string AdapterName
        {
            get
            {
                return m_Regkey.GetStr("AdapterName", String.Empty);
            }
        }

        public static string AdapterMac
        {
            get
            {
                return m_Regkey.GetStr("AdapterMac", String.Empty);
            }
        }
        #region Public member functions
        public static bool ReadConnectList(IWiFiListUpdater _ListUpdater)
        {
            return ReadList("ConList", _ListUpdater);
        }

        public static bool ReadLockedList(IWiFiListUpdater _ListUpdater)
        {
            return ReadList("LockedList", _ListUpdater);
        }
        #endregion

        #region Private functions
        private static bool ReadList(string _FileName, IWiFiListUpdater _ListUpdater)        
        {
            string Msg = "";
            FileInfo FilePath = new FileInfo(Util.Globals.TelteRexDataPath(_FileName));

            // A missing or empty file empties the caller's list and reports failure without trying
            // to read.
            if ( !FilePath.Exists || (0 == FilePath.Length) )
            {
                _ListUpdater.ClearList();
                return false;
            }


            bool bReadOnce = false;
            const int NUMBER_OF_RETRIES = 3;
            // Up to three passes with a 400 ms pause before the second and third, so at most 800
            // ms of waiting; the loop stops after the first pass that succeeds.
            for (int iRetry = 0; iRetry < NUMBER_OF_RETRIES && !bReadOnce; iRetry++)
            {
                if (0 < iRetry)
                {
                    // sleep if this is a retry
                    System.Threading.Thread.Sleep(400);
                }
                BinaryReader Br = null;
                FileStream fs = null;
                try
                {
                    // ReadWrite sharing lets the file open while another process still has it open
                    // for writing; a read caught mid-write throws and is retried.
                    fs = File.Open(FilePath.FullName, 
                        FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                    Br = new BinaryReader(fs);
                    Msg = "";
                    if (null != Br)
                    {
                        // The file starts with a 32-bit entry count followed by that many APInfo
                        // records; a count of 0 or below reads no records and still counts as
                        // success.
                        int NrPacks = Br.ReadInt32();
                        // Given to the updater once the whole file is read: a read that fails
                        // midway and is made again gives no entry twice.
                        List<Comm.APInfo> Packs = new List<Comm.APInfo>();

                        for (int i = 0; i < NrPacks; i++)
                        {
                            Comm.APInfo Pack = new Comm.APInfo();
                            Pack.Load(Br);
                            // Builds one summary line for the whole file, appending one bracketed
                            // group per entry.
                            Msg = String.Format("{0}<{1},A:{2},L:{3},W:{4},C:{5},H:{6},HP:{7},A:{8},B:{9},S:{10}>", Msg, 
                                Pack.Name, Pack.Age, 
                                Pack.Locked, Pack.IsWEP, 
                                Pack.IsCP, Pack.Hidden, 
                                Pack.HasPassword, Pack.AuthenticateMode,
                                Pack.CanBeAccessed, Pack.Seen);

                            Packs.Add(Pack);
                        }
                        Packs.ForEach(_ListUpdater.UpdateList);
                    }
                    if (String.Empty != Msg)
                    {
                        // Logged only when at least one entry was read.
                        Util.Log.GUILog("Read:{0}", Msg);
                    }
                    bReadOnce = true;
                }
                catch(Exception ex)
                {
                    // A failed pass is logged and the loop tries again; entries read during that
                    // pass are discarded along with the list.
                    Util.Log.GUILog("!*{0}", ex.Message);
                }

                // Reader and stream are closed after every pass, failed or not, so the next pass
                // opens the file afresh.
                if (null != Br)
                {
                    Br.Close();
                }
                if (null != fs)
                {
                    fs.Close();
                }
            }
            // False means all three passes threw an exception.
            return bReadOnce;
        }
        #endregion
    }
}
