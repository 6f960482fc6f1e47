// Stand-in for Microsoft.WindowsCE.Forms.Message (not the product's code): a window message as
// MessageWindow.WndProc receives it.
using System;

namespace Microsoft.WindowsCE.Forms
{
    public struct Message
    {
        private IntPtr m_HWnd;
        private int m_Msg;
        private IntPtr m_WParam;
        private IntPtr m_LParam;
        private IntPtr m_Result;

        public static Message Create(IntPtr _HWnd, int _Msg, IntPtr _WParam, IntPtr _LParam)
        {
            Message m = new Message();
            m.m_HWnd = _HWnd;
            m.m_Msg = _Msg;
            m.m_WParam = _WParam;
            m.m_LParam = _LParam;
            return m;
        }

        public IntPtr HWnd
        {
            get { return m_HWnd; }
            set { m_HWnd = value; }
        }

        public int Msg
        {
            get { return m_Msg; }
            set { m_Msg = value; }
        }

        public IntPtr WParam
        {
            get { return m_WParam; }
            set { m_WParam = value; }
        }

        public IntPtr LParam
        {
            get { return m_LParam; }
            set { m_LParam = value; }
        }

        public IntPtr Result
        {
            get { return m_Result; }
            set { m_Result = value; }
        }
    }
}
