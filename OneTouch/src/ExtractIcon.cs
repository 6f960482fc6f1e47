/*
 * Privately declares the shell's SHGetFileInfo and DestroyIcon from coredll.dll, together with the
 * info structure and flag set they take. The class exposes no public member.
 */
using System;
using System.Runtime.InteropServices;
namespace OneTouch
{
	public class ExtractIcon
    {
        [DllImport("coredll.dll", EntryPoint="SHGetFileInfo", CharSet=CharSet.Auto)]
        private static extern int SHGetFileInfo(string pszPath,
            int dwFileAttributes,
            out SHFILEINFO psfi,
            uint cbfileInfo,
            SHGFI uFlags);
 
        [DllImport("coredll.dll", EntryPoint="DestroyIcon", SetLastError=true)]
        private static extern int DestroyIcon(IntPtr hIcon);
 
        private const int MAX_PATH = 260;
        private const int MAX_TYPE = 80;
 
        /// <summary>
        /// Sequential layout with inline string buffers of MAX_PATH (260) and MAX_TYPE (80)
        /// characters, so Marshal.SizeOf gives the size the native call expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=MAX_PATH)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_TYPE)]
            public string szTypeName;
            /// <summary>
            /// Sets every field to an empty value. The bool argument is not read.
            /// </summary>
            public SHFILEINFO(bool b)
            {
                hIcon = IntPtr.Zero; iIcon = 0; dwAttributes = 0; szDisplayName = ""; szTypeName = "";
            }
 
        };
 
        /// <summary>
        /// The members are combined with bitwise OR. LargeIcon is 0 and adds no bit, so a request
        /// without SmallIcon gets the large icon.
        /// </summary>
        [Flags]
        private enum SHGFI
        {
            Icon = 0x100,
            DisplayName=0x200,
            TypeName=0x400,
            Attributes=0x800,
            IconLocation = 0x1000,
            ExeType=0x2000,
            SysIconIndex = 0x4000,
            LinkOverlay = 0x8000,
            Selected = 0x10000,
            Attr_Specified = 0x20000,

            LargeIcon = 0x0,
            SmallIcon = 0x1,
            OpenIcon = 0x2,
            ShellIconSize = 0x4,
            PIDL = 0x8,
            UseFileAttributes = 0x10,
            AddOverlays= 0x20,
            OverlayIndex = 0x40

        }
    }
}
