using System;
using System.Collections;
using System.Threading;
using Util;

namespace FenneTia
{
    /// <summary>
    /// A manager that works on its own thread. Messages added from any thread wait in a queue;
    /// the thread runs ProcessMsg when a message or a signal arrives, or when EventWaitTimeOut
    /// milliseconds have passed since it last ran.
    /// </summary>
    public abstract class BaseMan
    {
        #region Member variables
        /// <summary>
        /// Synchronized, so that other threads may add while the manager's thread reads.
        /// </summary>
        protected Queue m_MsgQueue;
        private AutoResetEvent m_PendingReqEvent;
        private Thread m_Thread;
        private volatile bool m_StopReq = false;
        private int m_EventWaitTimeOut = Timeout.Infinite;
        #endregion

        #region Member functions
        protected BaseMan()
        {
            m_MsgQueue = Queue.Synchronized(new Queue());
            m_PendingReqEvent = new AutoResetEvent(false);
        }

        /// <summary>
        /// Queues a message for the manager's thread and wakes it.
        /// </summary>
        public void AddMsg(object _MsgObj)
        {
            lock (m_MsgQueue.SyncRoot)
            {
                AddMsgLogic(_MsgObj);
            }
            SignalPendingReq();
        }

        protected virtual void AddMsgLogic(object _MsgObj)
        {
            m_MsgQueue.Enqueue(_MsgObj);
        }

        /// <summary>
        /// Starts the manager's thread, which handles what was queued before; it waits for a message
        /// or EventWaitTimeOut first. The Engine starts its managers (Cmm.StartCMM).
        /// </summary>
        protected internal virtual void Start()
        {
            m_StopReq = false;
            m_Thread = Globals.StartThread(new ThreadStart(Run), GetType().Name);
        }

        /// <summary>
        /// Handles what is in the queue; runs on the manager's thread only.
        /// </summary>
        protected abstract void ProcessMsg();

        /// <summary>
        /// Wakes the manager's thread now, whatever its time-out.
        /// </summary>
        public void SignalPendingReq()
        {
            m_PendingReqEvent.Set();
        }

        /// <summary>
        /// Ends the manager's thread, waiting up to _WaitMs for the message being handled.
        /// </summary>
        public void StopMan(int _WaitMs)
        {
            m_StopReq = true;
            SignalPendingReq();
            if ((m_Thread != null) && (m_Thread != Thread.CurrentThread))
            {
                m_Thread.Join(_WaitMs);
            }
        }

        private void Run()
        {
            while (!m_StopReq)
            {
                m_PendingReqEvent.WaitOne(m_EventWaitTimeOut, false);
                if (m_StopReq)
                {
                    break;
                }
                try
                {
                    ProcessMsg();
                }
                catch (Exception e)
                {
                    Log.EngineLog(true, "!*{0} Err:{1}", GetType().Name, e.ToString());
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Milliseconds the thread waits before it runs ProcessMsg again without a message; 1 runs
        /// it at once, Timeout.Infinite only on the next message.
        /// </summary>
        protected int EventWaitTimeOut
        {
            get { return m_EventWaitTimeOut; }
            set { m_EventWaitTimeOut = value; }
        }

        public bool IsStopping
        {
            get { return m_StopReq; }
        }
        #endregion
    }
}
