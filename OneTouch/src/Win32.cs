/*
 * Public coredll.dll entry points used by ShellIcon to get a file's shell icon and destroy its
 * handle, plus SHCreateShortcut. The SHGFI constants are ORed into uFlags.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OneTouch
{
	public class Win32
	{
		public const uint SHGFI_ICON = 0x000000100;     // get icon
		/// <summary>
		/// Because this value is zero, SHGFI_ICON on its own already requests the large icon.
		/// </summary>
		public const uint SHGFI_LARGEICON = 0x000000000;    // get large icon
		public const uint SHGFI_SMALLICON = 0x000000001;
		[DllImport("coredll.dll", EntryPoint="SHGetFileInfo", CharSet=CharSet.Auto)]
		public  static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref ShellIcon.SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);

		[DllImport("coredll.dll", EntryPoint="DestroyIcon", SetLastError=true)]
		public static extern int DestroyIcon( IntPtr hIcon);


		[DllImport("coredll.dll", EntryPoint="SHCreateShortcut")]
		public static extern int SHCreateShortcut(string szShortcut, string szTarget);
	}
}
