/*
 * Holds the state of one log: a file stream with a reader and a writer, the log's name, whether it
 * is in write mode, its type, and an optional event handler. The class only has get and set
 * properties over private fields. It opens, closes and checks nothing, so whoever fills it owns
 * the streams and must dispose of them.
 */
using System.IO;

namespace Util
{
    public class LogData
    {
        // Log File Section
        public StreamWriter WriteLog
        {
            get
            {
                return m_WriteLog;
            }
            set
            {
                m_WriteLog = value;
            }
        }
        public StreamReader ReadLog
        {
            get
            {
                return m_ReadLog;
            }
            set
            {
                m_ReadLog = value;
            }
        }
        public FileStream FS
        {
            get
            {
                return m_FS;
            }
            set
            {
                m_FS = value;
            }
        }
        public string LogName
        {
            get
            {
                return m_LogName;
            }
            set
            {
                m_LogName = value;
            }
        }
        public bool WriteMode
        {
            get
            {
                return m_WriteMode;
            }
            set
            {
                m_WriteMode = value;
            }
        }

        public ILogEvents LogEventsHandler
        {
            get
            {
                return m_LogEventsHandler;
            }
            set
            {
                m_LogEventsHandler = value;
            }
        }

        public LogType LogT
        {
            get
            {
                return m_LogT;
            }
            set
            {
                m_LogT = value;
            }
        }

        /// <summary>
        /// The stream references start null and m_WriteMode starts false until a caller sets them.
        /// Nothing here ties WriteLog or ReadLog to FS.
        /// </summary>
        private StreamWriter m_WriteLog = null;
        private StreamReader m_ReadLog = null;
        private FileStream m_FS = null;
        private string m_LogName;
        private bool m_WriteMode;
        private ILogEvents m_LogEventsHandler = null;
        private LogType m_LogT;
    }
}
