using System;
using System.Threading;
using System.IO;



namespace Util
{
    /// <summary>
    /// Values index the log array; they must stay 0-based and consecutive below
    /// MAX_VAL_NOT_TO_BE_USED.
    /// </summary>
    public enum LogType : byte
    {
        Server = 0,
        Service = 1,
        MainGUI = 2,
        /// <summary>
        /// Used only as the array size and loop bound, never as a log type.
        /// </summary>
        MAX_VAL_NOT_TO_BE_USED =3
    };
   
    /// <summary>
    /// A log system with a separate log file for each log type.
    /// </summary>
    public class Log
    {
        /// <summary>
        /// One entry per LogType, created on the first Open; the array and its entries are set
        /// without taking LockObj.
        /// </summary>
        private static LogData[] m_logs = null;
        private static object m_lockObj = new object();

        public static object LockObj
        {
            get { return m_lockObj; }
        }

        /// <summary>
        /// starts a write or a read session for the log, according to its mode.
        /// </summary>
        private static void CreateSessions(LogData logDt)
        {
            if (logDt.WriteMode)
            {
                StartWriteLogSession(logDt);
            }
            else
            {
                StartReadLogSession(logDt);
            }
            // Goes through the normal write path, so the header is only written in write mode with
            // logging on and an events handler set.
            LogInternal(false, "-------------------< Starting Log >------------------------------", logDt, null);
            LogInternal(false, "Date: {0}", logDt, Globals.FullDateToString(DateTime.Now));
        }

        /// <summary>
        /// creates a new log system 
        /// </summary>
        public static LogData Open(bool _WriteToLog, ILogEvents _LogEvents, LogType logT)
        {
            // A second Open for the same type, while that log is open, returns the existing log and
            // ignores the new mode and handler.
            if (m_logs == null)
            {
                m_logs = new LogData[(int)LogType.MAX_VAL_NOT_TO_BE_USED];
            }
            if (m_logs[(int)logT] != null && m_logs[(int)logT].FS != null)
            {
                return m_logs[(int)logT];
            }

            LogData newLogDt = new LogData();
            newLogDt.LogEventsHandler = _LogEvents;//log status changes here
            // File name comes from the enum name, for example Server.txt.
            newLogDt.LogName = logT.ToString() + ".txt";
            newLogDt.WriteMode = _WriteToLog;
            newLogDt.LogT = logT;
            m_logs[(int)logT] = newLogDt;
            CreateSessions(newLogDt);
            return newLogDt;
        }

        /// <summary>
        /// restart log session. to be called when file is too big 
        /// </summary>
        private static void RestartSession(LogData logDt)
        {
            // Called from LogInternal while LockObj is held, so the old streams are closed before
            // the file is checked and moved aside.
            StopLogSession(logDt);
            CreateSessions(logDt);
        }

        /// <summary>
        /// starts a session that will write to the log, moves a too big log aside.
        /// </summary>
        private static void StartWriteLogSession(LogData logDt)
        {
            string LogFullFileName = Globals.TelteRexDataPath(logDt.LogName);

            FileInfo tempFileInfo = new FileInfo(LogFullFileName);
            bool shouldCreateNewFileStream = true;

            if (tempFileInfo.Exists)
            {
                if (tempFileInfo.Length > BaseParams.MaxLogFileLength)
                {
                    try
                    {
                        // The move fails if the target exists, so the old backup is deleted first;
                        // only one backup, named like Server.txtOLD.txt, is kept.
                        Globals.DeleteFile(LogFullFileName + "OLD.txt");
                        File.Move(LogFullFileName, LogFullFileName + "OLD.txt");                        
                    }
                    catch 
                    {
                        // If the move fails the big log is deleted instead; if that fails too the
                        // session has no writer and all writes are skipped.
                        if (!Globals.DeleteFile(LogFullFileName))
                        {
                            shouldCreateNewFileStream = false;
                        }
                    }
                }
            }

            if (shouldCreateNewFileStream)
            {
                // tempFileInfo still shows the state from before the move, so after a move Append
                // on the now missing file simply creates it.
                if (tempFileInfo.Exists)
                {
                    logDt.FS = new FileStream(LogFullFileName, FileMode.Append, FileAccess.Write, FileShare.Read);
                }
                else // does not exist
                {
                    logDt.FS = new FileStream(LogFullFileName, FileMode.Create, FileAccess.Write, FileShare.Read);
                }
                logDt.WriteLog = new StreamWriter(logDt.FS);
                // Each line reaches the file right away, so a reader in another process sees it.
                logDt.WriteLog.AutoFlush = true;
            }
            else
            {
                logDt.WriteLog = null;
                logDt.FS = null;
            }
        }

        /// <summary>
        /// starts a session that will read new lines from the end of the log.
        /// </summary>
        private static void StartReadLogSession(LogData logDt)
        {
            string LogFullFileName = Globals.TelteRexDataPath(logDt.LogName);
            // ReadWrite sharing lets the writer in another process keep the file open, and Delete
            // lets it move a too big log aside; the seek to the end means only lines written after
            // this point are read.
            logDt.FS = new FileStream(LogFullFileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            logDt.FS.Seek(new FileInfo(LogFullFileName).Length, SeekOrigin.Begin);
            logDt.ReadLog = new StreamReader(logDt.FS);
        }

        /// <summary>
        /// reads a line from the log
        /// </summary>
        public static string ReadLog(LogType logT)
        {
            if (m_logs == null)
            {
                return String.Empty;
            }
            LogData logDt = m_logs[(int)logT];
            if ((logDt != null) && (logDt.ReadLog != null))
            {
                // Returns null, not String.Empty, when no new line has been written yet.
                return logDt.ReadLog.ReadLine();
            }
            return String.Empty;
        }

        /// <summary>
        /// stops the current session 
        /// </summary>
        private static void StopLogSession(LogData logDt)
        {
            try
            {
                if (logDt == null)
                {
                    return;
                }
                if (logDt.WriteLog != null)
                {
                    logDt.WriteLog.Close();
                    logDt.WriteLog = null;
                }
                if (logDt.ReadLog != null)
                {
                    logDt.ReadLog.Close();
                    logDt.ReadLog = null;
                }
                if (logDt.FS != null)
                {
                    logDt.FS.Close();
                    logDt.FS = null;
                }
            }
            catch (EndOfStreamException) { } //ignore
        }

        /// <summary>
        /// close all of the logs
        /// </summary>
        public static void CloseAll()
        {
            for (int i = 0; i < (int)LogType.MAX_VAL_NOT_TO_BE_USED; i++)
            {
                Close((LogType)i);
            }            
        }

        /// <summary>
        /// close the log session.
        /// </summary>
        public static void Close(LogType logT)
        {
            if (m_logs == null)
            {
                return;
            }
            LogData logDt = m_logs[(int)logT];
            if (logDt != null)
            {
                StopLogSession(logDt);
            }
        }

        /// <summary>
        /// add a "Not Implemented" message to the log
        /// </summary>
        /// <param name="funcName"></param>
        public static void NotImp(string funcName)
        {
            if (BaseParams.LogActivated)
            {
                SrvrLog("Function: {0} not Implemented!", funcName);
            }
        }

        /// <summary>
        /// add str to the log. must open log prior to calling this function!
        /// </summary>
        private static void LogInternal(bool _Assert, string _LogStr, LogData logDt, params object[] args)
        {
            if ((logDt == null) || (_LogStr == null))
            {
                return;
            }
            lock (LockObj)
            {
                //on PocketPC , sometiems getting here with debugLogst == null, 
                //having some problems with it, hance the code wraping
                if (logDt.WriteLog == null)
                {
                    return;
                }
                try
                {
                    //if file is too big, restart the log
                    if (logDt.FS != null)
                    {
                        // Size is checked before each write, so a log grows a little past the
                        // limit before it is restarted.
                        if (logDt.FS.Length > BaseParams.MaxLogFileLength)
                        {
                            RestartSession(logDt);
                        }
                    }
                    string strToWrite;
                    if (args != null)
                    { 
                        strToWrite = String.Format(_LogStr, args);
                    }
                    else
                    {
                        strToWrite = _LogStr;
                    }

                    string threadName = Thread.CurrentThread.Name;
                    if (threadName == null)
                    {
                        threadName = "";
                    }
                    // Line format: thread name, '#', time, '-', text; unnamed threads give a line
                    // that starts with '#'.
                    strToWrite = String.Format("{0}#{1}-{2}", threadName, Globals.NowTimeToString(), strToWrite);
                    if (ShouldLog(logDt))
                    {
                        logDt.WriteLog.WriteLine(strToWrite);
                        // Write errors and handler errors are swallowed by the catch below so
                        // logging never throws to the caller.
                        logDt.LogEventsHandler.DebugLogAdded(logDt.LogT);
                    }
                }
                catch 
                {
                }
            } //lock
        }

        /// <summary>
        /// add str to the debug log. Autofills thread name at the begining of the log line
        /// </summary>
        public static void Write(LogType logT, bool _Assert, string _LogStr, params object[] args)
        {
            if (m_logs == null)
            {
                return;
            }
            LogData logDt = m_logs[(int)logT];
            LogInternal(_Assert, _LogStr, logDt, args);
        }

        /// <summary>
        /// add str to the debug log. Autofills thread name at the begining of the log line
        /// </summary>
        public static void Write(LogType logT, string _LogStr, params object[] args)
        {
            if (m_logs == null)
            {
                return;
            }
            LogData logDt = m_logs[(int)logT];
            LogInternal(false, _LogStr, logDt, args);
        }

        /// <summary>
        /// add str to the debug log. Autofills thread name at the begining of the log line
        /// </summary>
        public static void Write(LogType logT, string _LogStr)
        {
            if (m_logs == null)
            {
                return;
            }
            LogData logDt = m_logs[(int)logT];
            LogInternal(false, _LogStr, logDt, null);
        }
        
        /// <summary>
        /// add str to the debug log. Autofills thread name at the begining of the log line
        /// </summary>
        public static void EngineLog(bool _Assert, string _LogStr, params object[] args)
        {
            if (m_logs == null)
            {
                return;
            }
            LogData logDt = m_logs[(int)LogType.Service];
            LogInternal(_Assert, _LogStr, logDt, args);
        }

        /// <summary>
        /// add str to the debug log. Autofills thread name at the begining of the log line
        /// </summary>
        public static void EngineLog(string _LogStr, params object[] args)
        {
            if (m_logs == null)
            {
                return;
            }
            LogData logDt = m_logs[(int)LogType.Service];
            LogInternal(false, _LogStr, logDt, args);
        }

        /// <summary>
        /// add str to the debug log. Autofills thread name at the begining of the log line
        /// </summary>
        public static void EngineLog(string _LogStr)
        {
            if (m_logs == null)
            {
                return;
            }
            LogData logDt = m_logs[(int)LogType.Service];
            LogInternal(false, _LogStr, logDt, null);
        }

        /// <summary>
        /// add str to the debug log. Autofills thread name at the begining of the log line
        /// </summary>
        public static void SrvrLog(bool _Assert, string _LogStr, params object[] args)
        {
            if (m_logs == null)
            {
                return ;
            }
            LogData logDt = m_logs[(int)LogType.Server];
            LogInternal(_Assert, _LogStr, logDt, args);
        }

        /// <summary>
        /// add str to the log. Autofills thread name at the begining of the log line
        /// </summary>
        public static void SrvrLog(string _LogStr, params object[] args)
        {
            if (m_logs == null)
            {
                return;
            }
            LogData logDt = m_logs[(int)LogType.Server];
            LogInternal(false, _LogStr, logDt, args);
        }

        /// <summary>
        /// add str to the log. Autofills thread name at the begining of the log line
        /// </summary>
        public static void SrvrLog(string _LogStr)
        {
            if (m_logs == null)
            {
                return;
            }
            LogData logDt = m_logs[(int)LogType.Server];
            LogInternal(false, _LogStr, logDt, null);
        }

        /// <summary>
        /// add str to the debug log. Autofills thread name at the begining of the log line
        /// </summary>
        public static void GUILog(bool _Assert, string _LogStr, params object[] args)
        {
            if (m_logs == null)
            {
                return;
            }
            LogData logDt = m_logs[(int)LogType.MainGUI];
            LogInternal(_Assert, _LogStr, logDt, args);
        }

        /// <summary>
        /// add str to the debug log. Autofills thread name at the begining of the log line
        /// </summary>
        public static void GUILog(string _LogStr, params object[] args)
        {
            if (m_logs == null)
            {
                return;
            }
            LogData logDt = m_logs[(int)LogType.MainGUI];
            LogInternal(false, _LogStr, logDt, args);
        }

        /// <summary>
        /// add str to the debug log. Autofills thread name at the begining of the log line
        /// </summary>
        public static void GUILog(string _LogStr)
        {
            if (m_logs == null)
            {
                return;
            }
            LogData logDt = m_logs[(int)LogType.MainGUI];
            LogInternal(false, _LogStr, logDt, null);
        }

        private static bool ShouldLog(LogData logDt)
        {
            // With no events handler the log stays open but nothing is written.
            return (BaseParams.LogActivated && (logDt.LogEventsHandler != null));
        }

        /// <summary>
        /// logs a function that is not supposed to be handling a given type
        /// </summary>
        public static void SrvrLogTNSprtd(string _FuncName, Type _NotSupportedType)
        {
            if (m_logs == null)
            {
                return;
            }
            LogData logDt = m_logs[(int)LogType.Server];
            if ((logDt != null) && ShouldLog(logDt))
            {
                SrvrLog("Function: {0} does not support handling type: {1}", _FuncName, _NotSupportedType);
            }
        }
    }
}
