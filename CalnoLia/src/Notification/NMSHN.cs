using System;
using System.Runtime.InteropServices;

namespace CalnoLia.Notification
{
    /// <summary>
    /// Marshalled by field order and size: reordering or resizing a field moves every offset after
    /// it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NMSHN
    {
        // native layout:
        // typedef struct 
        // { 
        //    NMHDR hdr; // hwndFrom is hwnd, code is SHNN_* 
        //    LPARAM lParam; 
        //    DWORD dwReturn; 
        //    union 
        //    { 
        //       LPCTSTR pszLink; 
        //       BOOL fTimeout; 
        //       POINT pt; 
        //    }; 
        // } NMSHN;

        private IntPtr hwndFrom;
        private int idFrom;
        private SHNN code;
        private int lParam;
        private int dwReturn;
        private int union1;
        private int union2;
        public IntPtr HwndFrom { get { return hwndFrom; } set { hwndFrom = value; } }
        public int IdFrom { get { return idFrom; } set { idFrom = value; } }
        /// <summary>
        /// Holds one of the negative SHNN codes.
        /// </summary>
        public SHNN Code { get { return code; } set { code = value; } }
        public int LParam { get { return lParam; } set { lParam = value; } }
        public int DwReturn { get { return dwReturn; } set { dwReturn = value; } }
        public int Union1 { get { return union1; } set { union1 = value; } }
        public int Union2 { get { return union2; } set { union2 = value; } }
    }
}
