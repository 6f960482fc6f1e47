using System;

namespace Util
{
    /// <summary>
    /// A named OS event, the emulation of the framework's EventWaitHandle that the handheld lacks.
    /// </summary>
    public class EventWaitHandle
    {
        private const int EVENT_SET = 3;
        private IntPtr m_Handle;

        public EventWaitHandle(bool initialState, EventResetMode mode, string name)
        {
            m_Handle = NativeMethods.CreateEvent(IntPtr.Zero, mode == EventResetMode.ManualReset, initialState, name);
        }

        public bool Set()
        {
            return NativeMethods.EventModify(m_Handle, EVENT_SET);
        }
    }
}
