/*
 * Declares static P/Invoke entry points into coredll.dll for moving files, resolving shortcut
 * targets, and creating and modifying event handles.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Util
{
    /// <summary>
    /// The OS calls that Util and its users make.
    /// </summary>
    public class NativeMethods
    {
        /// <summary>
        /// SetLastError lets a caller read the failure code with Marshal.GetLastWin32Error after a
        /// false return.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool MoveFile(string lpExistingFileName, string lpNewFileName);

        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        public static extern bool SHGetShortcutTarget(string szShortcut, StringBuilder szTarget, int cbMax);

        /// <summary>
        /// Internal, so only code in this assembly can create events.
        /// </summary>
        [DllImport("coredll.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool bInitialState, string lpName);

        [DllImport("coredll.dll")]
        internal static extern bool EventModify(IntPtr hEvent, int func);
    }
}
